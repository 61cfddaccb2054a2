/*
 * Advances the script line by line until a line's tag equals jumpTag, then leaves the index one
 * line before it. Empty lines are skipped, and reaching the end logs an error and returns.
 */
using UnityEngine; using Prirobex;

namespace Prirobex
{
	internal static class CommandBaseExtensions
	{
		public static void ScriptJump(this CommandBase self, ScriptContext context, string jumpTag)
		{
			while(true)
			{
				string targetLine = context.CurrentLine;
				string checkTag = string.Empty;
				
				if(!string.IsNullOrEmpty(targetLine))
				{
					checkTag = TextAssetAnalysis.GetTag(ref targetLine);
					
					if(string.Equals(checkTag, jumpTag))
					{
						context.CurrentLineIndex -= 1;
						return;
					}
				}
				
				if(!context.NextLine())
				{
					global::Debug.LogError(string.Format("ScriptJump tag:{0}, Unknown!!", jumpTag));
					return;
				}
			}
		}

	}
}
