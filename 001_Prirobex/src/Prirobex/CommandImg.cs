/*
 * Handles img tags according to their type value. Setup reads the position, in time and out time
 * once, then picks one branch by exact string match. image and raw-image create UI elements
 * through MgrUI and register them with the script context; background loads a 2D stage image
 * through MgrStage; the four fade types start UI fades. End only checks for the type and logs a
 * warning when it is missing.
 */
namespace Prirobex
{
	using UnityEngine;
	using UnityEngine.UI;
	
	/// <summary>
	/// Command image.
	/// </summary>
	public class CommandImg : CommandBase
	{
		private const string TAG_NAME = "img";

		/// <summary>
		/// Types are compared with Equals, so the case must match exactly.
		/// </summary>
		private static string IMG_TYPE_FADEIN     	= "fadein";
		private static string IMG_TYPE_FADEOUT    	  = "fadeout";
		private static string IMG_TYPE_WHITEIN     = "whitein";
		private static string IMG_TYPE_WHITEOUT    = "whiteout";
		private static string IMG_TYPE_IMAGE     	= "image";
		private static string IMG_TYPE_RAW_IMAGE     	= "raw-image";
		private static string IMG_TYPE_BACKGROUND 	= "background";

		public CommandImg() : base()
		{
		}

		public override string GetTagName()
		{
			return TAG_NAME;
		}

		public override bool Begin(ScriptContext context, CommandElement element)
		{
			string type = string.Empty;
			if(element.GetType(ref type))
			{
				Setup(context, element, type);
			}
			else
			{
				// Without a type nothing is set up, but the base Begin still runs.
				Debug.SysLogWarning("GetType is Disable!!");
			}
			
			return base.Begin(context, element);
		}
		
		public override bool End(ScriptContext context, CommandElement element)
		{
			string type = string.Empty;
			if(element.GetType(ref type))
			{
			}
			else
			{
				Debug.SysLogWarning("GetType is Disable!!");
			}

			return base.End(context, element);
		}

		protected void Setup(ScriptContext context, CommandElement element, string type)
		{
			Vector3 position = Vector3.zero;	/// タグ内で指定可能な位置情報
			string value = string.Empty;
			float inTime = 0f;
			float outTime = 0f;
			// The position is read as a string and split as comma-separated values into a Vector3;
			// without it the element sits at zero.
			if(element.GetPosition(ref value))
			{
				position = (Vector3)StringUtility.SplitCSV<Vector3>(value);
			}
			// The in time is used only by fadein and whitein, and the out time only by fadeout and
			// whiteout.
			if(!element.GetInTime(ref inTime)) inTime = 0f;
			if(!element.GetOutTime(ref outTime)) outTime = 0f;
			
			// Exactly one branch runs per call, and a type matching none of the names does
			// nothing.
			if(type.Equals(IMG_TYPE_IMAGE))
			{
				// An ID, once read, takes precedence; if it is not positive, nothing is created
				// and src is not tried. src is used only when no ID is read.
				if(MgrUI.Instance != null)
				{
					string src = string.Empty;
					int key = 0;
					Image uiImage = null;
					
					// 画像ロード
					if(element.GetID(ref key, MgrUI.Instance.EnumNameToInt))
					{
						if(0 < key)
						{
							uiImage = MgrUI.Instance.CreateImage(
								key, 
								MgrTextScript.Instance.UniquePriority, 
								position);
						}
						
					}
					else if(element.GetSrc(ref src) && !string.IsNullOrEmpty(src))
					{
						uiImage = MgrUI.Instance.CreateImage(
							src, 
							MgrTextScript.Instance.UniquePriority, 
							position);
					}
					
					if(uiImage != null)
					{
						// Only an image that was actually created is added to the context's
						// destroy list.
						context.AddDestroyList(uiImage.gameObject);
					}
				}
			}
			else if(type.Equals(IMG_TYPE_RAW_IMAGE))
			{
				// Follows the same ID-then-src rule as the image branch but creates a RawImage.
				if(MgrUI.Instance != null)
				{
					string src = string.Empty;
					int key = 0;
					RawImage uiRawImage = null;
					
					// 画像ロード
					if(element.GetID(ref key, MgrUI.Instance.EnumNameToInt))
					{
						if(0 < key)
						{
							uiRawImage = MgrUI.Instance.CreateRawImage(
								key, 
								MgrTextScript.Instance.UniquePriority, 
								position);
						}
						
					}
					else if(element.GetSrc(ref src) && !string.IsNullOrEmpty(src))
					{
						uiRawImage = MgrUI.Instance.CreateRawImage(
							src, 
							MgrTextScript.Instance.UniquePriority, 
							position);
					}
					
					if(uiRawImage != null)
					{
						context.AddDestroyList(uiRawImage.gameObject);
					}
				}
			}
			else if(type.Equals(IMG_TYPE_BACKGROUND))
			{
				// Uses MgrStage's name mapping for IDs and, unlike the image branches, registers
				// nothing with the context.
				if(MgrStage.Instance != null)
				{
					string src = string.Empty;
					int key = 0;
					
					// 画像ロード
					if(element.GetID(ref key, MgrStage.Instance.EnumNameToInt))
					{
						if(0 < key)
						{
							MgrStage.Instance.Load2D(key, position);
						}
					}
					else if(element.GetSrc(ref src) && !string.IsNullOrEmpty(src))
					{
						MgrStage.Instance.Load2D(src, position);
					}
				}
			}
			else if(type.Equals(IMG_TYPE_FADEIN))
			{
				MgrUI.Instance.UIFadeInstance.FadeIn(inTime);
			}
			else if(type.Equals(IMG_TYPE_FADEOUT))
			{
				MgrUI.Instance.UIFadeInstance.FadeOut(outTime);
			}
			else if(type.Equals(IMG_TYPE_WHITEIN))
			{
				MgrUI.Instance.UIFadeInstance.WhiteIn(inTime);
			}
			else if(type.Equals(IMG_TYPE_WHITEOUT))
			{
				MgrUI.Instance.UIFadeInstance.WhiteOut(outTime);
			}
		}
	}
}
