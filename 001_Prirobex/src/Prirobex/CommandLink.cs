/*
 * Runs a link tag in one of three modes chosen by rel. Script starts another script through
 * MgrTextScript and waits until that context is gone. Text loads an external file asynchronously
 * into the current context under a hash of the path. Next only sets the manager's RequestPath.
 * Begin picks the mode and calls its begin handler from a static table, and UpdateCoroutine calls
 * the matching update handler; the chosen mode, load hash and target name stay in instance fields
 * between these calls.
 */
namespace Prirobex
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;
	
	/// <summary>
	/// Command link.
	/// リンク先のスクリプトを開始、
	/// または待機するコマンド
	/// href :リンク先のパス
	/// rel  :リンクの種類
	/// 		script	... スクリプトの最後まで走ったら完了
	/// 		text	... 外部テキストを読み込む
	/// 		next	... 次のスクリプトを要求する
	/// </summary>
	public class CommandLink : CommandBase
	{
		public enum LinkType
		{
			Script,
			Text,
			Next
		}
		
		private delegate bool BeginLinkDelegater(ScriptContext context, CommandElement element, string path);
		private delegate bool UpdateLinkDelegater(ScriptContext context);
		
		/// <summary>
		/// Both tables are static, built on first access and shared by all instances.
		/// </summary>
		private static Dictionary<LinkType, BeginLinkDelegater> beginDict_ = null;
		private static Dictionary<LinkType, UpdateLinkDelegater> updateDict_;

		private Dictionary<LinkType, BeginLinkDelegater> BeginLinkDict
		{
			get
			{
				if(beginDict_ == null)
				{
					beginDict_ = new Dictionary<LinkType, BeginLinkDelegater>();
					beginDict_.Add(LinkType.Script, BeginLinkScript);
					beginDict_.Add(LinkType.Text, BeginLinkText);
					beginDict_.Add(LinkType.Next, BeginLinkNext);
				}

				return beginDict_;
			}
		}

		private Dictionary<LinkType, UpdateLinkDelegater> UpdateLinkDict
		{
			get
			{
				if(updateDict_ == null)
				{
					updateDict_ = new Dictionary<LinkType, UpdateLinkDelegater>();
					updateDict_.Add(LinkType.Script, UpdateLinkScript);
					updateDict_.Add(LinkType.Text, UpdateLinkText);
					updateDict_.Add(LinkType.Next, UpdateLinkNext);
				}

				return updateDict_;
			}
		}

		private const string TAG_NAME = "link";
		private const string ELEMENT_NAME_REL = "rel";
		private const string ELEMENT_NAME_HREF = "href";

		private LinkType linkType_;
		private string target_ = string.Empty;
		/// <summary>
		/// -1 means no text load has been started.
		/// </summary>
		private int findHashCode_ = -1;

		/// <summary>
		/// Initializes a new instance of the <see cref="Prirobex.CommandLink"/> class.
		/// </summary>
		public CommandLink() : base()
		{
		}

		private bool BeginLinkScript(ScriptContext context, CommandElement element, string path)
		{
			// A missing manager makes the link fail at once.
			MgrTextScript mgrTextScript = MgrTextScript.NullOrInstance;
			if( mgrTextScript == null )
			{
				return false;
			}
			
			int key = 0;
			if(!element.GetID(ref key, mgrTextScript.EnumNameToInt)) key = 0;
			
			WeakReference weakRef = null;
			// href takes precedence over an ID; with no href and an ID of 0 or less, nothing
			// starts.
			if(!string.IsNullOrEmpty(path))
			{
				weakRef = mgrTextScript.Play(path);
			}
			else if(0 < key)
			{
				weakRef = mgrTextScript.Play(key);
			}
			
			if ( weakRef != null )
			{
				// The link is stored only while the weak reference still points to a live
				// ScriptContext; returning true then lets UpdateCoroutine wait on it.
				ScriptContext link = weakRef.Target as ScriptContext;
				if ( link != null )
				{
					context.Link = weakRef;
					return true;
				}
			}
			
			return false;
		}

		private bool UpdateLinkScript(ScriptContext context)
		{
			// The wait ends once the weak reference no longer yields a ScriptContext, and the link
			// is then dropped.
			ScriptContext link = context.Link.Target as ScriptContext;
			if ( link == null )
			{
				context.Link = null;
				return false;
			}
			return true;
		}

		private bool BeginLinkText(ScriptContext context, CommandElement element, string path)
		{
			target_ = string.Empty;
			// A text link needs both a target attribute and an href; otherwise nothing loads.
			if(!element.HasElementName("target") || string.IsNullOrEmpty(path)) return false;

			target_ = element.GetValue("target") as string;

			// The path's hash code is the key under which the loaded file is stored and later
			// looked up.
			findHashCode_ = path.GetHashCode();

			context.StartLoadAsync(findHashCode_);
			// Kept for the callback, since a later link may change the fields before it runs.
			int hashCode = findHashCode_;
			string target = target_;
			MgrResource.Instance.LoadAsync(path, (UnityEngine.Object res) => {
				context.AddExternalFile(hashCode, target, res);
				target_ = string.Empty;
			}, false);
			
			// Begin returns false for text links whether or not a load started.
			return false;
		}

		private bool UpdateLinkText(ScriptContext context)
		{
			// With no load started there is no wait. Once the file has been added under the hash
			// the wait ends, and until then returning true keeps it going.
			if(findHashCode_ < 0) return false;

			// ロードが完了しているかどうか調べる
			if(context.IsExistExternalFile(findHashCode_)) return false;

			return true;
		}

		private bool BeginLinkNext(ScriptContext context, CommandElement element, string path)
		{
			MgrTextScript mgrTextScript = MgrTextScript.NullOrInstance;
			if( mgrTextScript == null )
			{
				return false;
			}

			int key = 0;
			if(!element.GetID(ref key, mgrTextScript.EnumNameToInt)) key = 0;
			
			if(!string.IsNullOrEmpty(path))
			{
				// href takes precedence; with only a positive ID, the path is looked up through
				// the manager's GetValue.
				mgrTextScript.RequestPath = path;
			}
			else if(0 < key)
			{
				path = mgrTextScript.GetValue(key);
				mgrTextScript.RequestPath = path;
			}
			
			// Next never waits, because both its begin and update handlers return false.
			return false;
		}
		
		private bool UpdateLinkNext(ScriptContext context)
		{
			return false;
		}

		/// <summary>
		/// Gets the name of the tag.
		/// サポートタグの取得
		/// </summary>
		/// <returns>The tag name.</returns>
		public override string GetTagName()
		{
			return TAG_NAME;
		}
		
		private LinkType GetLinkType(CommandElement element)
		{
			// Script is the mode for a missing, empty or unmatched rel.
			LinkType type = LinkType.Script;
			
			if(!element.HasElementName(ELEMENT_NAME_REL))
			{
				return type;
			}
			
			string rel = element.GetValue(ELEMENT_NAME_REL) as string;
			if(string.IsNullOrEmpty(rel))
			{
				return type;
			}
			
			// Matching against the enum names ignores case, e.g. rel="TEXT" selects LinkType.Text.
			string relLower = rel.ToLowerInvariant();
			string[] names = Enum.GetNames(typeof(LinkType));
			int index = Array.FindIndex(
				names,
				(string text) => {
					return string.Equals(text.ToLowerInvariant(), relLower);
				});
			if(index < 0)
			{
				return type;
			}
			else
			{
				// The index found in GetNames lines up with GetValues, because both list the
				// members in the same order.
				Array values = Enum.GetValues(typeof(LinkType));
				type = (LinkType)values.GetValue(index);
				return type;
			}
		}

		/// <summary>
		/// 命令の実行.
		/// 指定されたパス先のスクリプトを生成する
		/// またスクリプト処理の待機と再開を行なう
		/// </summary>
		public override bool Begin(ScriptContext context, CommandElement element)
		{
			// The base Begin runs first, even when context is null.
			base.Begin(context, element);

			if ( context == null )
			{
				return false;
			}
			
			string path = element.GetValue(ELEMENT_NAME_HREF) as string;
			linkType_ = GetLinkType(element);
			
			if(BeginLinkDict.ContainsKey(linkType_))
			{
				BeginLinkDelegater func = BeginLinkDict[linkType_];
				if(func != null)
				{
					// The chosen handler's result becomes Begin's result.
					return func.Invoke(context, element, path);
				}
			}
			
			return false;
		}

		/// <summary>
		/// 指定したリンク先のスクリプトが完了するまで待機する
		/// </summary>
		public override bool UpdateCoroutine(ScriptContext context)
		{
			base.UpdateCoroutine(context);

			// Every mode stops waiting here when the context holds no link; of the three handlers,
			// only the Script handler sets one.
			if ( context == null || context.Link == null )
			{
				return false;
			}

			if(UpdateLinkDict.ContainsKey(linkType_))
			{
				UpdateLinkDelegater func = UpdateLinkDict[linkType_];
				if(func != null)
				{
					return func.Invoke(context);
				}
			}
			
			return false;
		}
	}
}
