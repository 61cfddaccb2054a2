/*
 * Converts between BitArray, byte arrays and hexadecimal text, two characters per byte. ToString
 * goes through ToBytes, which sizes its buffer with GetArraySize. ToBitArray(string) parses the
 * text into bytes and passes them to ToBitArray(byte[]). Empty input gives null or an empty string
 * rather than an empty result.
 */
using System.Collections;

namespace Prirobex {
	public sealed class BitArrayUtility {
		/// <summary>
		/// BitArray配列のサイズを型ごとに取得
		/// </summary>
		/// <param name="bitArray">ビット配列.</param>
		/// <param name="type">型名.</param>
		public static int GetArraySize(BitArray bitArray, System.Type type) {

			// Bits to whole bytes, rounded down: 64 bits give 8, and 20 bits give 2.
			var size = bitArray.Length >> 3;

			if(type == typeof(byte) || type == typeof(char)) {
				return size;
			} else
			if(type == typeof(short) || type == typeof(ushort)) {
				// Two bytes per element, so 8 bytes give 4.
				return size >> 1;
			} else
			if(type == typeof(int) || type == typeof(uint) || type == typeof(float)) {
				return size >> 2;
			} else
			if(type == typeof(double) || type == typeof(long)) {
				return size >> 3;
			}

			// Any other type, such as bool, counts as zero elements.
			return 0;
		}

		/// <summary>
		/// ビット配列を文字列へ変換
		/// </summary>
		/// <param name="bitArray">ビット配列.</param>
		public static string ToString(BitArray bitArray) {
			var bytes = BitArrayUtility.ToBytes(bitArray);

			if(bytes != null && 0 < bytes.Length) {
				var text = string.Empty;
				for(int i = 0; i < bytes.Length; ++i) {
					// Bytes 0x0A and 0xFF give "0AFF", in uppercase.
					text += string.Format("{0:X2}", bytes[i]);
				}

				return text;
			}

			return string.Empty;
		}

		/// <summary>
		/// ビット配列をバイト配列へ変換
		/// </summary>
		/// <param name="bitArray">ビット配列.</param>
		public static byte[] ToBytes(BitArray bitArray) {
			var size = GetArraySize(bitArray, typeof(byte));
			// Fewer than eight bits give size 0, so null is returned.
			if(0 < size) {
				var bytes = new byte[size];
				bitArray.CopyTo(bytes, 0);

				return bytes;
			}
			return null;
		}

		/// <summary>
		/// 文字列をビット配列へ変換
		/// </summary>
		/// <param name="text">16進数がならんだ16進数文字列限定.</param>
		public static BitArray ToBitArray(string text) {
			if(string.IsNullOrEmpty(text) == false) {
				//16進数個のペアの文字数になるので、半分 = 2文字で１バイトの数を使います
				var size = text.Length >> 1;
				var bytes = new byte[size];
				// Halving the length drops an odd last character: "ABC" gives the single byte
				// 0xAB.
				for(int i = 0; i < size; ++i) {
					if(string.IsNullOrEmpty(text)) {
						bytes[i] = 0;
					} else {
						var sub = text.Substring(0, 2);
						text = text.Substring(2);

						// A pair that is not hex, such as "G1", becomes 0, and parsing goes on
						// with the next pair.
						if(byte.TryParse(sub, System.Globalization.NumberStyles.HexNumber, null, out bytes[i]) == false) {
							bytes[i] = 0;
						}
					}
				}
				return BitArrayUtility.ToBitArray(bytes);
			}

			return null;
		}

		/// <summary>
		/// バイト配列をビット配列へ変換
		/// </summary>
		/// <param name="data">バイトで構成された元データ.</param>
		public static BitArray ToBitArray(byte[] data) {
			if(data != null && 0 < data.Length) {
				var bitArray = new BitArray(data);

				return bitArray;
			}
			return null;
		}
	}

}
