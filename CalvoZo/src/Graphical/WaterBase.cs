/*
 * Simulates ripples over a bitmap with two height maps that take turns as the current and the
 * previous frame. PutDrop disturbs the current map. UpdateWavemap computes the next frame into the
 * other map and swaps the two indices. RenderToBitmap then shifts pixels of the source image by
 * the slope of the current map.
 */
using System;
using System.Drawing;

namespace CalvoZo.Graphical
{
	/// <summary>
	/// Summary description for WaterBase.
	/// </summary>
	internal class WaterBase
	{
		private AutoLockBitmap				m_Image							=	null;
		private short[,,]					m_WaveMap						=	null;	
		private short						m_Damping;								//	Damping factor
		private short						m_CT							=	0;		//	Wave map current index
		private short						m_NW;									//	Wave map new index
		private int							xLen							=	0;
		private int							yLen							=	0;
		private bool						m_WavesExist					=	false;

		public WaterBase(Bitmap image, short damping)
		{
			m_Image = new AutoLockBitmap(image);
			m_WaveMap = new short[2, image.Width, image.Height];	

			xLen = image.Width;
			yLen = image.Height;

			m_Damping	=	damping;
			m_CT = 0;
			m_NW = 1;
		}

		public void Test()
		{
			// Example: a width of 5 gives 2 + 1 = 3, and a width of 4 gives 2 + 0 = 2.
			int x_center = m_Image.Width/2 + m_Image.Width%2;
			int y_center = m_Image.Height/2 + m_Image.Height%2;
			m_WaveMap[m_CT, x_center, y_center] = 100;
			for(int i = 0; i < 100; i++)
			{
				UpdateWavemap();
			}
		}

		/// <summary>
		/// Coordinates outside the image make the array access throw IndexOutOfRangeException.
		/// </summary>
		public void PutDrop(int x, int y, short Amplitude)
		{
			m_WaveMap[m_CT,x,y]=Amplitude;
		}

		public void UpdateWavemap()
		{
			short	new_height;

			// Border cells are never recomputed, so they keep whatever value was put there.
			for(int y=1;y<yLen-1;y++)
			{
				for(int x=1;x<xLen-1;x++)
				{
					//	Height change
					new_height = (short)((m_WaveMap[m_CT, x - 1, y] + m_WaveMap[m_CT, x + 1, y] + m_WaveMap[m_CT, x, y - 1] + m_WaveMap[m_CT, x, y + 1]) / 2 - m_WaveMap[m_NW, x, y]);

					//	Damp filter
					if(m_WaveMap[m_NW, x, y] != 0)
						new_height -= (short)(new_height / m_Damping);

					// m_NW still holds the frame before the current one, so it is read first and
					// then overwritten in place. Example: neighbours summing to 100 and a previous
					// value of 10 give 50 - 10 = 40, which damping 4 cuts to 40 - 10 = 30.
					m_WaveMap[m_NW, x, y] = new_height;
				}
			}

			// TIC TOC
			new_height = m_NW; m_NW = m_CT; m_CT = new_height;
		}

		public Bitmap RenderToBitmap()
		{
			Bitmap	new_image	=	new Bitmap(m_Image.Bitmap);
			short dx, dy;
			Color new_color = Color.Empty;

			for(int y=1;y<yLen-1;y++)
			{
				for(int x=1;x<xLen-1;x++)
				{
					new_color = Color.Empty;
					dx = (short)(m_WaveMap[m_CT, x + 1, y] - m_WaveMap[m_CT, x, y]);
					dy = (short)(m_WaveMap[m_CT, x, y + 1] - m_WaveMap[m_CT, x, y]);

					// A pixel is replaced only when the slope is nonzero, dy is negative and the
					// sampled position lies inside the image. For example, dx = 2 and dy = -1 at
					// (10, 10) sample (12, 11).
					if(dx != 0 || dy != 0)
					{
						if(dx < 0)
						{
							if(dy < 0)
							{
								if(x - dx > 0 && y - dy > 0 && x - dx < m_Image.Width && y - dy < m_Image.Height)
									new_color = m_Image.GetPixel(x - dx, y - dy);
								else if(x - dx > 0 && y + dy > 0 && x - dx < m_Image.Width && y + dy < m_Image.Height)
									new_color = m_Image.GetPixel(x - dx, y + dy);
							}
						}
						else
						{
							if(dy < 0)
							{
								if(x + dx > 0 && y - dy > 0 && x + dx < m_Image.Width && y - dy < m_Image.Height)
									new_color = m_Image.GetPixel(x + dx, y - dy);
								else if(x + dx > 0 && y + dy > 0 && x + dx < m_Image.Width && y + dy < m_Image.Height)
									new_color = m_Image.GetPixel(x + dx, y + dy);
							}
						}
					}

					if(new_color != Color.Empty)
						new_image.SetPixel(x, y, new_color);
				}
			}

			return new_image;
		}

		public void PrintWavemap()
		{
			Console.Write("\t");
			for(int x=0;x<m_WaveMap.GetLength(1);x++)
				Console.Write(x.ToString()+"\t");
			Console.WriteLine();
			for(int y=0;y<m_WaveMap.GetLength(2);y++)
			{
				Console.Write(y.ToString()+"\t");
				for(int x=0;x<m_WaveMap.GetLength(1);x++)
					Console.Write(m_WaveMap[m_CT,x,y].ToString()+"\t");
				Console.WriteLine();
			}
		}
	}
}
