/*
 * Encrypts and decrypts with Rijndael through one lazily built, shared RijndaelManaged set to CBC,
 * PKCS7 padding, a 256-bit key and a 256-bit block, a block twice as wide as standard AES. The key
 * is the UTF-8 bytes of a string, so 32 one-byte characters make the 256-bit key. The Base64
 * methods wrap the byte methods, and any exception there ends as string.Empty.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Prirobex
{
	public static class AESUtility
	{
		private static RijndaelManaged cachedRijndaelManaged_ = null;
		private static RijndaelManaged CachedRijndaelManaged
		{
			get
			{
				if( null == cachedRijndaelManaged_ ) {
					cachedRijndaelManaged_ = new RijndaelManaged();
					cachedRijndaelManaged_.Padding = PaddingMode.PKCS7;            //!< パディング方式
					cachedRijndaelManaged_.Mode = CipherMode.CBC;                //!< 暗号の種類
					cachedRijndaelManaged_.KeySize = 256;                        //!< 鍵のサイズ
					cachedRijndaelManaged_.BlockSize = 256;                        //!< 暗号化するブロックサイズ
					cachedRijndaelManaged_.IV = new byte[cachedRijndaelManaged_.BlockSize / 8];  //!< 初期化ベクトル (zeros, as the server uses)
				}

				return cachedRijndaelManaged_;
			}
		}



		/// <summary> 暗号化 </summary>
		public static byte[] EncryptAes(string key, byte[] data)
		{
			byte[] retText = null;

			// 暗号化インスタンスの生成
			byte[] keys = Encoding.UTF8.GetBytes(key);
			// Sets Key on the shared instance, where it stays for later callers; a key whose UTF-8
			// length is not a legal Rijndael key length makes this setter throw.
			CachedRijndaelManaged.Key = keys;

			using (ICryptoTransform crypto = CachedRijndaelManaged.CreateEncryptor())
			{
				using (MemoryStream ms = new MemoryStream())
				{
					using (CryptoStream cs = new CryptoStream(ms, crypto, CryptoStreamMode.Write))
					{
						// バイナリ形式変換
						cs.Write(data, 0, data.Length);
						// Writes the padded last block, which ToArray would otherwise miss; 13
						// input bytes give 32 output bytes and 32 give 64.
						cs.FlushFinalBlock();
						retText = ms.ToArray();
					}
				}
			}

			return retText;
		}

		/// <summary> 暗号化 </summary>
		public static string EncryptBase64(string key, string text)
		{
			try
			{
				// 暗号化
				byte[] txt = Encoding.UTF8.GetBytes(text);
				byte[] bydata = EncryptAes(key, txt);

				// 文字列にして出力
				return Convert.ToBase64String(bydata);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}

			return string.Empty;
		}

		/// <summary> 複合 </summary>
		public static byte[] DecryptAes(string key, byte[] data)
		{
			// PKCS7 plaintext is shorter than its ciphertext, so the ciphertext length is enough
			// buffer; the read below trims it to the decoded length.
			byte[] retText = new byte[data.Length];

			// 暗号化インスタンスの生成
			byte[] keys = Encoding.UTF8.GetBytes(key);
			byte[] iv = CachedRijndaelManaged.IV;

			// The key goes straight to the decryptor, leaving the shared Key untouched.
			using (ICryptoTransform decryptor = CachedRijndaelManaged.CreateDecryptor(keys, iv))
			{
				using (MemoryStream ms = new MemoryStream(data))
				{
					using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
					{
						// バイナリ形式に変換
						Array.Resize(ref retText, cs.ReadAtLeast(retText, retText.Length, false));
					}
				}
			}

			return retText;
		}

		/// <summary> 複合 </summary>
		public static string DecryptBase64(string key, string base64Text)
		{
			try
			{
				// 暗号化
				byte[] txt = Convert.FromBase64String(base64Text);
				byte[] decodeText = DecryptAes(key, txt);

				// 文字列にして出力
				return Encoding.UTF8.GetString(decodeText);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}

			// Also reached for a wrong key, invalid Base64 or padding that does not check out, so
			// an empty result cannot be told apart from an empty plaintext.
			return string.Empty;
		}
	}
}
