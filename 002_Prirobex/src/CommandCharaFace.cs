/*
 * Handler for the charaFace tag: switches GirlAnim to the named state with no transition and sets
 * layer 1 to full weight.
 */
using UnityEngine;
using Prirobex;

public class CommandCharaFace : CommandBase
{
	/*---- protected method ----*/
	public override string GetTagName() { return "charaFace"; }
	
	public override bool Begin(ScriptContext context, CommandElement element) {

		string state = element.GetValue("name") as string;

		SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFade(state, 0);
		SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.SetLayerWeight(1, 1.0f);
		base.Begin(context, element);
		return false;
	}
}
