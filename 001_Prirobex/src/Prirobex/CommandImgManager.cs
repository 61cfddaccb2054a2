/*
 * Keeps tokens for loaded resources. A Token loads and instantiates a resource through
 * MgrResource, either at once, optionally renaming the resulting GameObject, or asynchronously
 * with a callback. Release walks the list backwards, releasing and removing each token, so a
 * removal never shifts an index not yet visited.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Prirobex
{
	public class CommandImgManager : ICommandManager
	{
		public CommandImgManager()
		{
			tokenList_ = new List<Token>();
		}
		
		public void Release()
		{
			for( int i = ( tokenList_.Count - 1 ); 0 <= i; --i )
			{
				tokenList_[i].Release();
				tokenList_.RemoveAt( i );
			}
		}
		
		class Token
		{
			public Token( string path, string name = null )
			{
				path_ = path;
				object_ = MgrResource.Instance.LoadAndInstantiate( path );
				// The name is stored even when the loaded object is not a GameObject; only a
				// GameObject is renamed.
				if( ! string.IsNullOrEmpty( name ) )
				{
					Name = name;
					GameObject inst = object_ as GameObject;
					if( inst != null )
					{
						inst.name = name;
					}
				}
			}
			/// <summary>
			/// The async form stores only the path; the loaded object goes to the callback, not to
			/// object_.
			/// </summary>
			public Token( string path, UnityEngine.Events.UnityAction<Object> callback )
			{
				path_ = path;
				MgrResource.Instance.LoadAndInstantiateAsync( path, callback );
			}
			// パス
			public string Path
			{
				get{ return path_; }
				set{ path_ = value; }
			}

			// 名前
			public string Name
			{
				get{ return name_; }
				set{ name_ = value; }
			}

			public void Release()
			{
			}

			private object object_;
			private string path_ = string.Empty;
			private string name_ = string.Empty;
		}
		private List<Token> tokenList_;
	}
}
