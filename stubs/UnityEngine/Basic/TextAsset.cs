// Part of the plain stand-in of the Unity engine: a text or binary file loaded as an asset.
using System.Text;

namespace UnityEngine
{
	/// <summary>The content of a .txt/.json/.bytes/.csv resource.</summary>
	public class TextAsset : Object
	{
		private readonly byte[] bytes_;

		/// <summary>An asset holding bytes under a name.</summary>
		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			bytes_ = bytes;
		}

		/// <summary>The content as UTF-8 text (a leading byte order mark dropped).</summary>
		public string text
		{
			get
			{
				int skip = bytes_.Length >= 3 && bytes_[0] == 0xEF && bytes_[1] == 0xBB && bytes_[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(bytes_, skip, bytes_.Length - skip);
			}
		}

		/// <summary>The raw content.</summary>
		public byte[] bytes { get { return bytes_; } }

		public override string ToString()
		{
			return text;
		}
	}
}
