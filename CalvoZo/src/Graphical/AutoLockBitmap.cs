/*
 * Wraps a System.Drawing Bitmap and reads or writes its pixels by locking the pixel memory with
 * LockBits and touching the bytes through unsafe pointers. GetPixel and SetRegion each lock only
 * the rectangle they need, pick a bytes-per-pixel width from the pixel format, and unlock before
 * returning. SetPixel and DrawLine both go through SetRegion one pixel at a time. Channels sit in
 * memory in B, G, R order, with alpha fourth where present. SetRegion leaves pixels of indexed
 * formats untouched, and GetPixel returns zero in every channel for them.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace CalvoZo.Graphical
{
	public class AutoLockBitmap
	{
		private Bitmap m_Bitmap;

		/// <summary>
		/// Lets an AutoLockBitmap be passed wherever a Bitmap is expected; a null Value throws when
		/// its Bitmap is read.
		/// </summary>
		public static implicit operator Bitmap(AutoLockBitmap Value)
		{
			return Value.Bitmap;
		}
		public AutoLockBitmap(Bitmap Source)
		{
			m_Bitmap = Source;
		}
		public AutoLockBitmap(int Width, int Height)
		{
			m_Bitmap = new Bitmap(Width, Height);
		}
		public AutoLockBitmap(string Filename)
		{
			m_Bitmap = new Bitmap(Filename);
		}

		public Bitmap Bitmap
		{
			set { m_Bitmap = value; }
			get { return m_Bitmap; }
		}
		public int Width
		{
			get { return m_Bitmap.Width; }
		}
		public int Height
		{
			get { return m_Bitmap.Height; }
		}

		public Color GetPixel(int x, int y)
		{
			unsafe {
				// Locking a 1x1 rectangle at (x, y) makes Scan0 point directly at the requested
				// pixel, so offset 0 reads it.
				BitmapData Data = Bitmap.LockBits(new Rectangle(x, y, 1, 1), ImageLockMode.ReadOnly, Bitmap.PixelFormat);

				int width;
				bool indexed;

				// Bytes per pixel for the direct formats; for example, 24bpp gives 3, so B, G and
				// R are at offsets 0, 1 and 2. Unlisted formats are treated as 4 bytes.
				switch (Bitmap.PixelFormat)
				{
					case PixelFormat.Format24bppRgb:
						width = 3;
						indexed = false;
						break;

					case PixelFormat.Format32bppRgb:
						width = 4;
						indexed = false;
						break;

					case PixelFormat.Format32bppArgb:
						width = 4;
						indexed = false;
						break;

					case PixelFormat.Format1bppIndexed:
						width = 8;
						indexed = true;
						break;

					case PixelFormat.Format4bppIndexed:
						width = 2;
						indexed = true;
						break;

					case PixelFormat.Format8bppIndexed:
						width = 1;
						indexed = true;
						break;

					default:
						width = 4;
						indexed = false;
						break;
				}

				byte R = 0;
				byte G = 0;
				byte B = 0;
				byte A = 0;

				byte* ptr = (byte*)(void*)Data.Scan0;
				if (!indexed)
				{
					B = ptr[(0) * width + 0];
					G = ptr[(0) * width + 1];
					R = ptr[(0) * width + 2];
					// 24bpp pixels have no alpha byte and the fourth byte of 32bpp RGB is unused, so
					// both are opaque.
					if (width > 3 && Bitmap.PixelFormat != PixelFormat.Format32bppRgb)
						A = ptr[(0) * width + 3];
					else
						A = 255;
				}

				// Releases the lock so the bitmap can be locked again by the next call.
				Bitmap.UnlockBits(Data);

				return Color.FromArgb(A, R, G, B);
			}
		}
		public void SetPixel(int x, int y, Color FillColor)
		{
			SetRegion(new Rectangle(x, y, 1, 1), FillColor);
		}
		public void SetRegion(Rectangle Region, Color FillColor)
		{
			unsafe {
				BitmapData Data = Bitmap.LockBits(Region, ImageLockMode.WriteOnly, Bitmap.PixelFormat);

				int width;
				bool indexed;

				switch (Bitmap.PixelFormat)
				{
					case PixelFormat.Format24bppRgb:
						width = 3;
						indexed = false;
						break;

					case PixelFormat.Format32bppRgb:
						width = 4;
						indexed = false;
						break;

					case PixelFormat.Format1bppIndexed:
						width = 8;
						indexed = true;
						break;

					case PixelFormat.Format4bppIndexed:
						width = 2;
						indexed = true;
						break;

					case PixelFormat.Format8bppIndexed:
						width = 1;
						indexed = true;
						break;

					case PixelFormat.Format32bppArgb:
						width = 4;
						indexed = false;
						break;

					default:
						width = 4;
						indexed = false;
						break;
				}

				for (int y = 0; y < Data.Height; y++)
				{
					// Rows are Stride bytes apart, which can exceed the pixel bytes because of
					// padding. For example, a 3-pixel 24bpp row holds 9 bytes but has a stride of
					// 12.
					byte* ptr = (byte*)(void*)Data.Scan0 + y * Data.Stride;
					for (int x = 0; x < Data.Width; x++)
					{
						if (!indexed)
						{
							ptr[(x) * width + 0] = FillColor.B;
							ptr[(x) * width + 1] = FillColor.G;
							ptr[(x) * width + 2] = FillColor.R;
							// Alpha is written for every 4-byte format, including 32bppRgb, where
							// GetPixel ignores that byte.
							if (width > 3)
								ptr[(x) * width + 3] = FillColor.A;
						}
					}
				}

				Bitmap.UnlockBits(Data);
			}
		}
		public void DrawLine(Color DrawColor, int x1, int y1, int x2, int y2)
		{
			int sx = x1;
			int sy = y1;
			// Both ends are drawn. E.g. (0,0) to (3,1) sets (0,0), (1,1), (2,1), (3,1).
			while ((sx != x2) || (sy != y2))
			{
				SetPixel(sx, sy, DrawColor);
				// Both coordinates step toward the target together, so the path runs diagonally
				// until one coordinate matches and then continues straight.
				sx += System.Math.Sign(x2 - sx);
				sy += System.Math.Sign(y2 - sy);
			}
			SetPixel(x2, y2, DrawColor);
		}
	}
}
