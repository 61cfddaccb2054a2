/*
 * Handler for the charaPosition tag: with a non-empty key attribute it sets the character position
 * through ScriptConfig by that key, otherwise from the pos and rot attributes, each read as a
 * Vector3.
 */
using UnityEngine;
using Prirobex;

public class CommandCharaPosition : CommandBase
{
	public override string GetTagName() { return "charaPosition"; }
	
	public override bool Begin(ScriptContext context, CommandElement element) {

		var cfg = ScriptConfig.Instance;

		string key = string.Empty;
		if(element.HasElementName("key")){
			key = element.GetValue("key") as string;
		}

		var pos = GetVector("pos", element);
		var rot = GetVector("rot", element);
		// pos and rot are parsed even when a key is set, and are then unused.
		if (string.IsNullOrEmpty(key)) {
			cfg.SetCharaPosition(pos, rot);
		}
		else {
			cfg.SetCharaPosition(key);
		}

		base.Begin(context, element);
		return false;
	}

	/*---- private method ----*/
	Vector3 GetVector(string key, CommandElement element) {
		if (element.HasElementName(key)) {
			var vecStr = element.GetValue(key) as string;
			if (!string.IsNullOrEmpty(vecStr)) {
				return (Vector3)StringUtility.SplitCSV<Vector3>(vecStr);
			}
		}
		// A missing or empty attribute gives Vector3.zero.
		return Vector3.zero;
	}
}
