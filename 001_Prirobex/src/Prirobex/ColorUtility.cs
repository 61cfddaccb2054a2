/*
 * Builds UnityEngine Color values from a 24-bit RGB integer or a hex string such as "#FF8000",
 * dividing each channel byte by 255. Alpha is 1, passed in, or copied from an existing color. The
 * string forms drop everything up to and including the first "#", parse the rest as hex, and fall
 * back to 0, which is black.
 */
using System;
using UnityEngine;

namespace Prirobex {
	/// <summary>
	/// UnityEngine.Colorのユーティリティ
	/// </summary>
	public sealed class ColorUtility {
		/// <summary>
		/// 16進数を符号付き32ビットRGB整数値からColorへ変換
		/// </summary>
		/// <param name="rgb">符号付き32ビットRGB整数値.</param>
		public static Color GetColorFromHexadecimal(int rgb) {
			//16進数なので桁が大きい数の整数を使う
			int r = (rgb & 0xFF0000) >> 16;
			// For 0xFF8000, r is 255, this g is 128 and b is 0; bits above the low 24 are masked
			// away.
			int g = (rgb & 0x00FF00) >> 8;
			int b = (rgb & 0x0000FF) >> 0;

			var color = new Color(r / 255f, g / 255f, b / 255f, 1f);

			return color;
		}

		public static Color GetColorFormHexadecimal(int rgb, float a) {
			var color = ColorUtility.GetColorFromHexadecimal(rgb);
			color.a = a;

			return color;
		}

		public static Color GetColorFromHexadecimal(int rgb, float a) {
			//16進数なので桁が大きい数の整数を使う
			int r = (rgb & 0xFF0000) >> 16;
			int g = (rgb & 0x00FF00) >> 8;
			int b = (rgb & 0x0000FF) >> 0;

			var color = new Color(r / 255f, g / 255f, b / 255f, a);

			return color;
		}

		public static Color GetColorFromHexadecimal(string text) {
			return GetColorFromHexadecimal(GetIntFromHexadecimal(text), 1f);
		}

		public static int GetIntFromHexadecimal(string text) {
			var trimString = "#";
			// Only the first "#" is looked for, and any text before it is discarded too: "ab#10"
			// becomes "10".
			var index = text.IndexOf(trimString);
			if (0 <= index) {
				text = text.Substring(index + trimString.Length);
			}

			if(string.IsNullOrEmpty(text)) {
				Debug.SysLogWarning("text null or Empty!!");
				return 0;
			}
			//16進数なので桁が大きい数の整数を使う
			int rgb = 0;
			if(int.TryParse(text, System.Globalization.NumberStyles.HexNumber, null, out rgb)) {
				return rgb;
			}
			
			// Text that is not hex, or too long for an int such as nine hex digits, returns 0.
			return 0;
		}

		public static Color GetColor(string text, Color src) {

			var rgb = GetIntFromHexadecimal(text);
			var a = src.a;

			var color = GetColorFromHexadecimal(rgb, a);

			return color;
		}

		public static Color GetColor(Color src, float a) {
			var color = new Color(src.r, src.g, src.b, a);

			return color;
		}
	}
}
