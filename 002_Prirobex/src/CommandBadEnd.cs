/*
 * Handler for the BadEnd tag: applies the config's bad-end setting, then runs the base begin step
 * and returns false.
 */
using UnityEngine;
using Prirobex;

public class CommandBadEnd : CommandBase
{
	/*---- protected method ----*/
	public override string GetTagName() { return "BadEnd"; }
	public override bool Begin(ScriptContext context, CommandElement element) {
		SingletonMonoBehaviour<ScriptConfig>.Instance.BadEndSetting();
		base.Begin(context, element);
		return false;
	}
}
