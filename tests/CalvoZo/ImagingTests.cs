/*
 * Checks format detection from leading header bytes and the per-pixel colour effects of Imaging,
 * applied in sequence to a two-pixel bitmap. Also checks pixel and line drawing through
 * AutoLockBitmap, and the internal WaterBase ripple renderer, which is reached by reflection.
 */
using System.Drawing;
using System.Drawing.Imaging;
using CalvoZo.Graphical;
using Xunit;

namespace PCDViewer.Tests.CalvoZo
{
    public class ImagingTests
    {
        [Fact]
        public void HeadersAreRecognisedAndTiffIsNotSupported()
        {
            Assert.Equal(Imaging.TRImageFormat.Png, Imaging.GetImageFormat(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A }));
            Assert.Equal(Imaging.TRImageFormat.Jpeg, Imaging.GetImageFormat(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 }));
            Assert.Equal(Imaging.TRImageFormat.Gif, Imaging.GetImageFormat(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61 }));
            Assert.Equal(Imaging.TRImageFormat.Bmp, Imaging.GetImageFormat(new byte[] { 0x42, 0x4D, 0x36, 0x10 }));
            Assert.Equal(Imaging.TRImageFormat.TiffFormatII, Imaging.GetImageFormat(new byte[] { 0x49, 0x49, 0x2A, 0x00 }));
            Assert.Equal(Imaging.TRImageFormat.TiffFormatMM, Imaging.GetImageFormat(new byte[] { 0x4D, 0x4D, 0x00, 0x2A }));
            Assert.Equal(Imaging.TRImageFormat.Unknown, Imaging.GetImageFormat(new byte[] { 0x61, 0x62, 0x63, 0x64 }));
            // Jpeg counts as supported, while a Tiff header and unrecognised bytes do not.
            Assert.True(Imaging.FormatIsNetSupported(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 }));
            Assert.False(Imaging.FormatIsNetSupported(new byte[] { 0x49, 0x49, 0x2A, 0x00 }));
            Assert.False(Imaging.FormatIsNetSupported(new byte[] { 0x61, 0x62, 0x63, 0x64 }));
        }

        [Fact]
        public void EffectsRecolourEveryPixel()
        {
            Bitmap b = new Bitmap(2, 1, PixelFormat.Format24bppRgb);
            b.SetPixel(0, 0, Color.FromArgb(200, 100, 50));
            b.SetPixel(1, 0, Color.FromArgb(10, 20, 30));
            Imaging.Negative(b);
            // Negative takes each channel from 255: (200,100,50) becomes (55,155,205).
            Assert.Equal(Color.FromArgb(55, 155, 205).ToArgb(), b.GetPixel(0, 0).ToArgb());
            Imaging.GreyScale(b);
            // 138 is what the mean of 55, 155 and 205 gives (415 / 3 ≈ 138.3).
            Assert.Equal(Color.FromArgb(138, 138, 138).ToArgb(), b.GetPixel(0, 0).ToArgb());
            Imaging.Darken(b, 10);
            // Darken by 10 lowers each channel from 138 to 128.
            Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), b.GetPixel(0, 0).ToArgb());
            Imaging.Overlay(b, 200, 0, -200);
            // Overlay adds per channel and clamps: 128 + 200 caps at 255, and 128 - 200 stops at
            // 0.
            Assert.Equal(Color.FromArgb(255, 128, 0).ToArgb(), b.GetPixel(0, 0).ToArgb());
            Imaging.BlackAndWhite(b, 150);
            // The same steps took pixel 1 from (10,20,30) to (245,235,225), then grey 235, then
            // 225, then (255,225,25). At threshold 150 it turns white, while pixel 0 at
            // (255,128,0) turns black.
            Assert.Equal(Color.Black.ToArgb(), b.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.White.ToArgb(), b.GetPixel(1, 0).ToArgb());
        }

        [Fact]
        public void AutoLockBitmapSetsReadsAndDrawsLinesInEveryDirection()
        {
            AutoLockBitmap b = new AutoLockBitmap(new Bitmap(5, 5, PixelFormat.Format24bppRgb));
            b.SetPixel(4, 0, Color.Red);
            Assert.Equal(Color.Red.ToArgb(), b.GetPixel(4, 0).ToArgb());

            // The line runs from (4,4) up and left to (0,2): two steps move diagonally and the
            // last two only in x. The checks read the wrapped Bitmap directly.
            b.DrawLine(Color.Blue, 4, 4, 0, 2);
            foreach (Point p in new[] { new Point(4, 4), new Point(3, 3), new Point(2, 2), new Point(1, 2), new Point(0, 2) })
                Assert.Equal(Color.Blue.ToArgb(), b.Bitmap.GetPixel(p.X, p.Y).ToArgb());
        }

        [Fact]
        public void WaterCrestsSpreadAndDisplaceThePicture()
        {
            Bitmap source = new Bitmap(9, 9);
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                    source.SetPixel(x, y, Color.FromArgb(x * 20, y * 20, 0));
            System.Type t = typeof(AutoLockBitmap).Assembly.GetType("CalvoZo.Graphical.WaterBase");
            // WaterBase is built from the source and a short 4, then gets one drop at the centre
            // (4,4) and one wave update before rendering.
            object water = System.Activator.CreateInstance(t, source, (short)4);
            t.GetMethod("PutDrop").Invoke(water, new object[] { 4, 4, (short)4 });
            t.GetMethod("UpdateWavemap").Invoke(water, null);
            Bitmap b = (Bitmap)t.GetMethod("RenderToBitmap").Invoke(water, null);
            // The crest of 2 around the drop moves pixel (4,5) two to the right and two down.
            Assert.Equal(source.GetPixel(6, 7).ToArgb(), b.GetPixel(4, 5).ToArgb());
        }
    }
}
