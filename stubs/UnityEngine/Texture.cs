// Stand-in for the Unity engine: Texture, Texture2D (plain pixel data, nothing is drawn).
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		protected int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		Texture2D() : this(2, 2) { }

		Color[] Pixels { get { if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color[m_Width * m_Height]; return m_Pixels; } }

		/// <summary>
		/// Coordinates outside the texture are always clamped to the edge here, while Unity clamps
		/// or repeats them according to the texture's wrap mode. For example, with width 4, x = 5
		/// reads column 3 here.
		/// </summary>
		public Color GetPixel(int x, int y) { x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); return Pixels[y * m_Width + x]; }
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
		/// <summary>
		/// Does nothing, whereas Unity's Apply uploads the pixel changes to the GPU.
		/// </summary>
		public void Apply() { }
		public bool Resize(int w, int h) { m_Width = w; m_Height = h; m_Pixels = null; return true; }

		// Reads the size from a PNG or JPEG header (pixels are not decoded).
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
			{
				Resize(BE(data, 16), BE(data, 20));
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte m = data[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
								return true;
					}
					i += 2 + ((data[i + 2] << 8) | data[i + 3]);
				}
			}
			return false;
		}
		static int BE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
	}
}
