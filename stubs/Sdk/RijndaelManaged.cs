// Stand-in for RijndaelManaged of the engine's Mono class library (System.Security.Cryptography): it takes
// the 256-bit block that the framework's AESUtility asks for, which .NET's own refuses. The cipher is handed
// on to BouncyCastle's Rijndael engine. Being in the global namespace, it is found before the one .NET has.
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

/// <summary>Rijndael in CBC mode with PKCS7 padding, with a block of 128, 192 or 256 bits.</summary>
public class RijndaelManaged
{
	private byte[] iv_;

	public PaddingMode Padding { get; set; }
	public CipherMode Mode { get; set; }
	public int KeySize { get; set; }
	public int BlockSize { get; set; } = 128;
	public byte[] Key { get; set; }

	/// <summary>The initial vector: a random one until one is set.</summary>
	public byte[] IV
	{
		get { return iv_ ?? (iv_ = RandomNumberGenerator.GetBytes(BlockSize / 8)); }
		set { iv_ = value; }
	}

	public ICryptoTransform CreateEncryptor()
	{
		return new Transform(true, Key, IV, BlockSize);
	}

	public ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
	{
		return new Transform(false, key, iv, BlockSize);
	}

	/// <summary>One encryption or decryption, block by block.</summary>
	private class Transform : ICryptoTransform
	{
		private readonly PaddedBufferedBlockCipher cipher_;

		public Transform(bool encrypt, byte[] key, byte[] iv, int blockSize)
		{
			// A vector shorter than the block is refused, as the engine's own does.
			if (iv.Length < blockSize / 8)
				throw new CryptographicException("The initial vector is shorter than the block.");
			byte[] fullIv = new byte[blockSize / 8];
			Array.Copy(iv, fullIv, fullIv.Length);
			cipher_ = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(blockSize)), new Pkcs7Padding());
			cipher_.Init(encrypt, new ParametersWithIV(new KeyParameter(key), fullIv));
			InputBlockSize = OutputBlockSize = blockSize / 8;
		}

		public int InputBlockSize { get; }
		public int OutputBlockSize { get; }
		public bool CanTransformMultipleBlocks { get { return true; } }
		public bool CanReuseTransform { get { return false; } }

		public int TransformBlock(byte[] input, int offset, int count, byte[] output, int outputOffset)
		{
			return cipher_.ProcessBytes(input, offset, count, output, outputOffset);
		}

		public byte[] TransformFinalBlock(byte[] input, int offset, int count)
		{
			byte[] output = new byte[cipher_.GetOutputSize(count)];
			int length = cipher_.ProcessBytes(input, offset, count, output, 0);
			length += cipher_.DoFinal(output, length);
			Array.Resize(ref output, length);
			return output;
		}

		public void Dispose()
		{
		}
	}
}
