// Part of the plain stand-in of the Unity engine: cameras, renderers, textures and sprites. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>Pixel formats of a texture.</summary>
	public enum TextureFormat
	{
		RGBA32 = 4,
	}

	/// <summary>How a texture is filtered when scaled.</summary>
	public enum FilterMode
	{
		Point,
		Bilinear,
	}

	/// <summary>A camera. It renders nothing; its settings are kept.</summary>
	public class Camera : Behaviour
	{
		/// <summary>Layers the camera draws.</summary>
		public int cullingMask = -1;
		/// <summary>Half the view height of an orthographic camera.</summary>
		public float orthographicSize = 5f;
		/// <summary>The texture drawn into instead of the screen; null for the screen.</summary>
		public RenderTexture targetTexture;

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get { return Array.Find(FindObjectsOfType<Camera>(), camera => camera.gameObject.tag == "MainCamera"); }
		}

		/// <summary>Draws one frame; the stand-in draws nothing.</summary>
		public void Render()
		{
		}
	}

	/// <summary>Something that draws an object.</summary>
	public class Renderer : Component
	{
		/// <summary>Whether it draws.</summary>
		public bool enabled = true;
	}

	/// <summary>Draws a sprite.</summary>
	public class SpriteRenderer : Renderer
	{
		/// <summary>The sprite drawn.</summary>
		public Sprite sprite;
	}

	/// <summary>Draws a skinned mesh; its blend shape weights are kept.</summary>
	public class SkinnedMeshRenderer : Renderer
	{
		private readonly Dictionary<int, float> blendShapeWeights_ = new Dictionary<int, float>();

		/// <summary>Sets the weight (0 to 100) of the blend shape at index.</summary>
		public void SetBlendShapeWeight(int index, float value)
		{
			blendShapeWeights_[index] = value;
		}

		/// <summary>The weight of the blend shape at index (0 when never set).</summary>
		public float GetBlendShapeWeight(int index)
		{
			float value;
			return blendShapeWeights_.TryGetValue(index, out value) ? value : 0f;
		}
	}

	/// <summary>An image of some size.</summary>
	public class Texture : Object
	{
		/// <summary>Width in pixels.</summary>
		public virtual int width { get; set; }
		/// <summary>Height in pixels.</summary>
		public virtual int height { get; set; }
		/// <summary>How it is filtered when scaled.</summary>
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	/// <summary>A texture in memory. The stand-in keeps its size only: its pixels are blank.</summary>
	public class Texture2D : Texture
	{
		private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
		{
		}

		/// <summary>Copies pixels of the active render texture; nothing is rendered, so they stay blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		/// <summary>Uploads changed pixels; nothing to do here.</summary>
		public void Apply()
		{
		}

		/// <summary>Takes the size from PNG data; false when the data is no PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			// A PNG starts with its signature and then the IHDR chunk: length, type, width, height.
			if(data == null || data.Length < 24) return false;
			for(int i = 0; i < PngSignature.Length; ++i)
			{
				if(data[i] != PngSignature[i]) return false;
			}
			width = ReadBigEndian(data, 16);
			height = ReadBigEndian(data, 20);
			return true;
		}

		/// <summary>A PNG file of the texture's size (transparent black pixels).</summary>
		public byte[] EncodeToPNG()
		{
			var stream = new MemoryStream();
			stream.Write(PngSignature, 0, PngSignature.Length);
			var header = new byte[13];
			WriteBigEndian(header, 0, width);
			WriteBigEndian(header, 4, height);
			header[8] = 8;	// bits per channel
			header[9] = 6;	// RGBA
			WriteChunk(stream, "IHDR", header);
			var pixels = new MemoryStream();
			using(var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				// Each row is a filter byte (0) and four zero bytes per pixel.
				var row = new byte[1 + width * 4];
				for(int y = 0; y < height; ++y)
				{
					zlib.Write(row, 0, row.Length);
				}
			}
			WriteChunk(stream, "IDAT", pixels.ToArray());
			WriteChunk(stream, "IEND", new byte[0]);
			return stream.ToArray();
		}

		private static int ReadBigEndian(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}

		private static void WriteBigEndian(byte[] data, int offset, int value)
		{
			data[offset] = (byte)(value >> 24);
			data[offset + 1] = (byte)(value >> 16);
			data[offset + 2] = (byte)(value >> 8);
			data[offset + 3] = (byte)value;
		}

		/// <summary>Writes one chunk: length, type, data and the CRC-32 of type and data.</summary>
		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			var lengthBytes = new byte[4];
			WriteBigEndian(lengthBytes, 0, data.Length);
			stream.Write(lengthBytes, 0, 4);
			var body = new byte[4 + data.Length];
			for(int i = 0; i < 4; ++i) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			stream.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFFu;
			foreach(byte b in body)
			{
				crc ^= b;
				for(int k = 0; k < 8; ++k)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			var crcBytes = new byte[4];
			WriteBigEndian(crcBytes, 0, (int)~crc);
			stream.Write(crcBytes, 0, 4);
		}
	}

	/// <summary>A texture a camera draws into.</summary>
	public class RenderTexture : Texture
	{
		/// <summary>The render texture that pixels are read from; null for the screen.</summary>
		public static RenderTexture active;

		/// <summary>Frees the texture's memory; nothing to free here.</summary>
		public void Release()
		{
		}
	}

	/// <summary>A part of a texture, drawn as a 2D image.</summary>
	public class Sprite : Object
	{
		/// <summary>The texture the sprite is cut from.</summary>
		public Texture2D texture { get; private set; }
		/// <summary>The part of the texture, in pixels.</summary>
		public Rect rect { get; private set; }

		/// <summary>Makes a sprite of the rect of the texture.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			var sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			if(texture != null) sprite.name = texture.name;
			return sprite;
		}
	}
}
