/*
 * Handler for the charaAnim tag: cross-fades the GirlAnim animator to the state in the name
 * attribute, with a blend measured in fixed time.
 */
using UnityEngine;
using Prirobex;

public class CommandCharaAnimation : CommandBase
{

	/*---- protected method ----*/
	public override string GetTagName() { return "charaAnim"; }
	
	public override bool Begin(ScriptContext context, CommandElement element) {

		string state = (string)element.GetValue("name");

		// Blend of 0.3 seconds unless GetTime replaces it.
		var blend = 0.3f;
		element.GetTime(ref blend);
		SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime(state, blend);
		base.Begin(context, element);
		return false;
	}
}
