// Part of the plain stand-in of the Unity engine: UI graphics (images, texts). Nothing is drawn; what they show is kept.
using System;

namespace UnityEngine.UI
{
	/// <summary>The vertices a graphic builds to be drawn. Nothing is drawn here, so it holds none.</summary>
	public class VertexHelper
	{
		/// <summary>Removes every vertex.</summary>
		public void Clear()
		{
		}
	}

	/// <summary>Something drawn on a canvas; its object gets a RectTransform.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : MonoBehaviour
	{
		/// <summary>The tint.</summary>
		public Color color = Color.white;

		/// <summary>The graphic's rect transform.</summary>
		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		/// <summary>Builds the vertices that draw the graphic; the stand-in draws nothing.</summary>
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}
	}

	/// <summary>A graphic that a mask can clip.</summary>
	public class MaskableGraphic : Graphic
	{
	}

	/// <summary>Shows a sprite.</summary>
	public class Image : MaskableGraphic
	{
		/// <summary>The sprite shown.</summary>
		public Sprite sprite;
	}

	/// <summary>Shows a texture.</summary>
	public class RawImage : MaskableGraphic
	{
		/// <summary>The texture shown.</summary>
		public Texture texture;
	}

	/// <summary>Shows a text; each new text is printed.</summary>
	public class Text : MaskableGraphic
	{
		private string text_ = string.Empty;

		/// <summary>Size of the characters in pixels.</summary>
		public int fontSize = 14;

		/// <summary>The text shown. Setting a new one prints "[engine] text &lt;object name&gt;: &lt;text&gt;".</summary>
		public string text
		{
			get { return text_; }
			set
			{
				value = value ?? string.Empty;
				if(value == text_) return;
				text_ = value;
				Console.WriteLine("[engine] text " + gameObject.name + ": " + value);
			}
		}

		/// <summary>Width the text needs: its longest line, each character a square of fontSize.</summary>
		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach(string line in text_.Split('\n'))
				{
					longest = Math.Max(longest, line.Length);
				}
				return longest * fontSize;
			}
		}

		/// <summary>Height the text needs: one fontSize per line.</summary>
		public float preferredHeight
		{
			get { return text_.Length == 0 ? 0f : text_.Split('\n').Length * fontSize; }
		}
	}
}
