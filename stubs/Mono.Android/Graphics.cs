// Stand-in for the Android platform: Android.Graphics (colours, typefaces and bitmaps as plain data; nothing is drawn).
using System;
using System.Globalization;
using System.Threading.Tasks;
using Android.Content.Res;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int mArgb;

		public Color(int argb) { mArgb = argb; }

		public static Color Black { get { return new Color(unchecked((int)0xFF000000)); } }
		public static Color White { get { return new Color(unchecked((int)0xFFFFFFFF)); } }
		public static Color Red { get { return new Color(unchecked((int)0xFFFF0000)); } }
		public static Color Gray { get { return new Color(unchecked((int)0xFF808080)); } }
		public static Color DarkGray { get { return new Color(unchecked((int)0xFFA9A9A9)); } }
		public static Color LightGray { get { return new Color(unchecked((int)0xFFD3D3D3)); } }

		public static Color Argb(int alpha, int red, int green, int blue) { return new Color((alpha & 255) << 24 | (red & 255) << 16 | (green & 255) << 8 | (blue & 255)); }
		public static Color Rgb(int red, int green, int blue) { return Argb(255, red, green, blue); }

		/// <summary>"#RRGGBB" or "#AARRGGBB"; anything else throws, as on Android.</summary>
		public static Color ParseColor(string colorString)
		{
			if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9))
			{
				uint value = uint.Parse(colorString.Substring(1), NumberStyles.HexNumber);
				if (colorString.Length == 7) value |= 0xFF000000;
				return new Color(unchecked((int)value));
			}
			throw new ArgumentException("Unknown color");
		}

		public int ToArgb() { return mArgb; }
		public override string ToString() { return "#" + mArgb.ToString("X8"); }
	}

	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

	public class Typeface : Java.Lang.Object
	{
		Typeface(string name) { Name = name; }

		/// <summary>The asset the typeface was made from.</summary>
		public string Name { get; private set; }

		/// <summary>Opens the asset (so a missing font fails as on Android); the font itself is not read.</summary>
		public static Typeface CreateFromAsset(AssetManager mgr, string path)
		{
			using (mgr.Open(path)) { }
			return new Typeface(path);
		}
	}

	public class Paint : Java.Lang.Object
	{
	}

	/// <summary>A bitmap of the given size whose pixels are all transparent black (nothing is ever drawn).</summary>
	public class Bitmap : Java.Lang.Object
	{
		public enum Config { Argb8888 = 5 }

		Bitmap(int width, int height) { Width = width; Height = height; }

		public int Width { get; private set; }
		public int Height { get; private set; }
		public int RowBytes { get { return Width * 4; } }
		public int ByteCount { get { return RowBytes * Height; } }

		public static Bitmap CreateBitmap(Bitmap source) { return new Bitmap(source.Width, source.Height); }
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
		{
			if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
				throw new ArgumentException("x + width must be <= bitmap.width()");
			return new Bitmap(width, height);
		}

		public Bitmap Copy(Config config, bool isMutable) { return new Bitmap(Width, Height); }

		public void CopyPixelsToBuffer(Java.Nio.Buffer dst) { ((Java.Nio.ByteBuffer)dst).Put(new byte[ByteCount]); }

		internal static Bitmap Decode(byte[] data, int offset, int length)
		{
			if (data == null || length < 24) return null;
			if (data[offset] == 0x89 && data[offset + 1] == 'P' && data[offset + 2] == 'N' && data[offset + 3] == 'G')
				return new Bitmap(BigEndian(data, offset + 16), BigEndian(data, offset + 20));
			if (data[offset] == 'G' && data[offset + 1] == 'I' && data[offset + 2] == 'F')
				return new Bitmap(data[offset + 6] | data[offset + 7] << 8, data[offset + 8] | data[offset + 9] << 8);
			if (data[offset] == 0xFF && data[offset + 1] == 0xD8)
				return new Bitmap(1, 1);
			return null;
		}

		static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
	}

	public static class BitmapFactory
	{
		/// <summary>Reads the size of a PNG or GIF (a JPEG gives 1x1); other bytes give null, as an undecodable image does.</summary>
		public static Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length)
		{
			return Task.Run(() => Bitmap.Decode(data, offset, length));
		}
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	public abstract class Shape : Java.Lang.Object
	{
	}
}
