/*
 * The "voice" command plays or stops voice audio through MgrVoice when it begins, using in-time as
 * the play time, and forwards preload requests for its element.
 */
using UnityEngine;

namespace Prirobex
{
	public class CommandVoice : CommandBase, ICommandPreload
	{
		public CommandVoice ()
		{
		}

		public override string GetTagName()
		{
			return "voice";
		}
		
		public override bool Begin( ScriptContext context, CommandElement element )
		{
			MgrVoice inst = MgrVoice.Instance;
			float time = 0f;
			if( ! element.GetInTime( ref time ) )
			{
				time = 0f;
			}
			string src = string.Empty;
			if( ! element.GetSrc( ref src ) )
			{
				src = string.Empty;
			}
			int id = 0;
			if( ! element.GetID( ref id, inst.EnumNameToInt ) )
			{
				id = 0;
			}
			// src wins over id, and id counts only above zero; with neither, all voices stop at
			// once. Example: src "x" with id 3 plays the source, while id 3 alone plays by id.
			if( inst != null )
			{
				if( ! string.IsNullOrEmpty( src ) )
				{
					inst.Play( src, time );
				}
				else if( 0 < id )
				{
					inst.Play( id, time );
				}
				else
				{
					inst.StopAll( 0f );
				}
			}
			return base.Begin( context, element );
		}
		
		public void Preload( CommandElement element )
		{
			MgrVoice.Instance.Preload( element );
		}
	}
}
