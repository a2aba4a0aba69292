using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace CalvoZo.Graphical
{
    public static class Imaging
    {
        #region Enumerations

        /// <summary>
        /// Contains the image formats that can be recognized by TRImaging. This only recognizes the format based on the 
        /// file header, and does not guarantee that the file itself is not corrupted. Also, files are only recognized
        /// based on the bytes in the file header which are not zero.
        /// </summary>
        public enum TRImageFormat : uint
        {
            /// <summary>
            /// Indicates that the format is a Bitmap
            /// </summary>
            Bmp = 0x00004D42,

            /// <summary>
            /// Indicates that the TIFF format, "Intel ordering" is used.
            /// </summary>
            TiffFormatII = 0x002A4949,

            /// <summary>
            /// Indicates that the TIFF format, "Motorola ordering" is used.
            /// </summary>
            TiffFormatMM = 0x2A004D4D,

            /// <summary>
            /// Indicates that the format is a jpeg image.
            /// </summary>
            Jpeg = 0x0000D8FF,

            /// <summary>
            /// Indicates that the format is a png image.
            /// </summary>
            Png = 0x474E5089,

            /// <summary>
            /// Indicates that the format is a gif image.
            /// </summary>
            Gif = 0x00464947,

            /// <summary>
            /// Indicates that the format is a wmf image.
            /// </summary>
            Wmf = 0x9AC6CDD7,

            /// <summary>
            /// Indicates that the format is a emf image.
            /// </summary>
            Emf = 0x00000001,

            /// <summary>
            /// Indicates that the format is unrecognized.
            /// </summary>
            Unknown = 0x00000000
        }

        #endregion

        /// <summary>
        /// Tests if the .NET Framework supports the image format indicated by the file header data.
        /// </summary>
        /// <param name="dataHeader">A binary representation of the file header of the image whose format is in question.</param>
        /// <returns>true if the image is supported by the .NET Framework, otherwise false.</returns>
        public static bool FormatIsNetSupported(byte[] dataHeader)
        {
            TRImageFormat format = GetImageFormat(dataHeader);
            return FormatIsNetSupported(format);
        }

        /// <summary>
        /// Tests if the .NET Framework supports the image format indicated by the file at the specified physical path.
        /// </summary>
        /// <param name="filePath">The physical path to the image.</param>
        /// <returns>true if the image is supported by the .NET Framework, otherwise false.</returns>
        public static bool FormatIsNetSupported(string filePath)
        {
            TRImageFormat format = GetImageFormat(filePath);
            return FormatIsNetSupported(format);
        }

        /// <summary>
        /// Tests if the .NET Framework supports the specified image format.
        /// </summary>
        /// <param name="format">The image format to test.</param>
        /// <returns>true if the image is supported by the .NET Framework, otherwise false.</returns>
        public static bool FormatIsNetSupported(TRImageFormat format)
        {
            switch (format)
            {
                // Tiff is grouped with Unknown here, so callers treat both byte orders as
                // unsupported even when a file is recognised.
                case TRImageFormat.Unknown:
                case TRImageFormat.TiffFormatMM:
                case TRImageFormat.TiffFormatII:
                    // Treated as not supported by the .NET Framework
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Determines the image format from the binary data in the provided byte array.
        /// </summary>
        /// <param name="headerData">The binary data of the image from which the image format will be determined.</param>
        /// <returns>A TRImageFormat value indicating the type of the image.</returns>
        public static TRImageFormat GetImageFormat(byte[] headerData)
        {
            // Formats are tried in the enum's declared order (sorted by unsigned value), and the
            // first match wins, so a pattern with more zero bytes can shadow a more specific one
            // that is tested later.
            Array values = Enum.GetValues(typeof(TRImageFormat));
            foreach (uint test in values)
            {
                // Test all possible formats, and return one that matches
                if (test != (uint)TRImageFormat.Unknown)
                {
                    bool bMatches = true;
                    // On little-endian hardware these are the signature bytes in file order; a
                    // zero byte here is a wildcard, so Bmp needs only two leading bytes to match.
                    byte[] bytes = BitConverter.GetBytes(test);
                    // A header shorter than four bytes never matches anything and yields Unknown,
                    // and so does a null header, which throws here instead.
                    if (bytes.Length <= headerData.Length)
                    {
                        for (int i = 0; i < bytes.Length; i++)
                        {
                            if (bytes[i] != 0x00 /* ignore zeros, as they are not significant */ &&
                                bytes[i] != headerData[i])
                            {
                                // Clearing bMatches marks a mismatch; the format is returned only
                                // when it stays true.
                                bMatches = false;
                                break;
                            }
                        }

                        // We're out of the loop, so we should be valid
                        if (bMatches)
                        {
                            // This round-trips the numeric value through its name to get the enum
                            // value; a value declared under two names would resolve to only one of
                            // them.
                            return (TRImageFormat)Enum.Parse(typeof(TRImageFormat), Enum.GetName(typeof(TRImageFormat), test));
                        }
                    }
                }
            }
            return TRImageFormat.Unknown;
        }

        /// <summary>
        /// Determines the image format from the file at the specified physical location. 
        /// </summary>
        /// <param name="filePath">The physical location of the image from which the image format will be determined.</param>
        /// <returns>A TRImageFormat value indicating the type of the image.</returns>
        public static TRImageFormat GetImageFormat(string filePath)
        {
            // Four bytes cover the widest signature; if the file is shorter, the unread bytes stay
            // zero and only the all-zero wildcard bytes can still match.
            byte[] bData = new byte[4];
            
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The count returned by Read is ignored, so a short read leaves trailing zeros in
                // the buffer rather than failing.
                fs.Read(bData, 0, bData.Length);
            }

            return GetImageFormat(bData);
        }

        /// <summary>
        /// Recolors each pixel in the image to black or white, thus resulting in a black and white image.
        /// </summary>
        /// <param name="image">The image on which to apply this effect.</param>
        /// <param name="Cutoff">The RGB value below which a pixel will be made black (in a 0-255 light-dark scale).</param>
        public static void BlackAndWhite(Bitmap image, byte Cutoff)
        {
            // The wrapper is never disposed here, so when the pixels are written back depends on
            // AutoLockBitmap itself.
            BlackAndWhite(new AutoLockBitmap(image), Cutoff);
        }

        /// <summary>
        /// Recolors each pixel in the image to black or white, thus resulting in a black and white image.
        /// </summary>
        /// <param name="image">The image on which to apply this effect.</param>
        /// <param name="Cutoff">The RGB value below which a pixel will be made black (in a 0-255 light-dark scale).</param>
        public static void BlackAndWhite(AutoLockBitmap image, byte Cutoff)
        {
            Color px;

            for (int j = 0; j < image.Bitmap.Height; j++)
            {
                for (int i = 0; i < image.Bitmap.Width; i++)
                {
                    px = image.GetPixel(i, j);
                    // Average the RGB values to get where it falls in the light-dark scale
                    if ((px.B + px.G + px.R) / 3 < Cutoff)
                    {
                        image.SetPixel(i, j, Color.Black);
                    }
                    else
                    {
                        image.SetPixel(i, j, Color.White);
                    }
                }
            }
        }

        /// <summary>
        /// Inverts all pixels in the specified image.
        /// </summary>
        /// <param name="image">The image on which to apply this effect.</param>
        public static void Negative(Bitmap image)
        {
            Negative(new AutoLockBitmap(image));
        }

        /// <summary>
        /// Inverts all pixels in the specified image.
        /// </summary>
        /// <param name="image">The image on which to apply this effect.</param>
        public static void Negative(AutoLockBitmap image)
        {
            Color px;

            for (int j = 0; j < image.Bitmap.Height; j++)
            {
                for (int i = 0; i < image.Bitmap.Width; i++)
                {
                    px = image.GetPixel(i, j);
                    // FromArgb with three arguments sets alpha to 255, so any transparency in the
                    // source is lost; the same holds for the other effects.
                    image.SetPixel(i, j, Color.FromArgb(255 - px.R, 255 - px.G, 255 - px.B));
                }
            }
        }

        /// <summary>
        /// Removes all color information from the picture.
        /// </summary>
        /// <param name="image">The image on which to apply this effect.</param>
        public static void GreyScale(Bitmap image)
        {
            GreyScale(new AutoLockBitmap(image));
        }

        /// <summary>
        /// Removes all color information from the picture.
        /// </summary>
        /// <param name="image">The image on which to apply this effect.</param>
        public static void GreyScale(AutoLockBitmap image)
        {
            byte grey;
            Color orig;

            for (int j = 0; j < image.Bitmap.Height; j++)
            {
                for (int i = 0; i < image.Bitmap.Width; i++)
                {
                    orig = image.GetPixel(i, j);
                    // Average the RGB values to get where it falls in the light-dark scale
                    grey = (byte)((orig.B + orig.G + orig.R) / 3);
                    image.SetPixel(i, j, Color.FromArgb(grey, grey, grey));
                }
            }
        }

        /// <summary>
        /// Alters all pixels in the image to be darker or lighter by a specified value.
        /// </summary>
        /// <param name="image">The image on which to apply this effect.</param>
        /// <param name="Value">A value from -128 to 127. A value less than 0 will lighten the image, while anything more
        /// will darken the image.</param>
        public static void Darken(Bitmap image, sbyte Value)
        {
            Darken(new AutoLockBitmap(image), Value);
        }

        /// <summary>
        /// Alters all pixels in the image to be darker or lighter by a specified value.
        /// </summary>
        /// <param name="image">The image on which to apply this effect.</param>
        /// <param name="Value">A value from -128 to 127. A value less than 0 will lighten the image, while anything more
        /// will darken the image.</param>
        public static void Darken(AutoLockBitmap image, sbyte Value)
        {
            Color Orig;

            for (int j = 0; j < image.Bitmap.Height; j++)
            {
                for (int i = 0; i < image.Bitmap.Width; i++)
                {
                    Orig = image.GetPixel(i, j);
                    byte R = 0, G = 0, B = 0;
                    // The subtraction is done as int, so it cannot wrap; a negative Value lightens
                    // the pixel, e.g. R 250 with Value -10 gives 260, which is clamped to 255.
                    if (Orig.R - Value < 0)
                    {
                        R = 0;
                    }
                    else if (Orig.R - Value > 255)
                    {
                        R = 255;
                    }
                    else
                    {
                        R = (byte)(Orig.R - Value);
                    }
                    if (Orig.G - Value < 0)
                    {
                        G = 0;
                    }
                    else if (Orig.G - Value > 255)
                    {
                        G = 255;
                    }
                    else
                    {
                        G = (byte)(Orig.G - Value);
                    }
                    if (Orig.B - Value < 0)
                    {
                        B = 0;
                    }
                    else if (Orig.B - Value > 255)
                    {
                        B = 255;
                    }
                    else
                    {
                        B = (byte)(Orig.B - Value);
                    }

                    image.SetPixel(i, j, Color.FromArgb(R, G, B));
                }
            }
        }

        /// <summary>
        /// "Overlays" the specified image with the specified Red, Green, and Blue values. The value is added to that pixel's RGB
        /// values, so to lighten the image, use a positive value and to make it darker use a negative value.
        /// </summary>
        /// <param name="image">The image on which to apply this effect.</param>
        /// <param name="Red">The value to add to the red color of each pixel. Valid values are in the range of -255 to 255.
        /// If the final color value exceeds 255 or is less than 0, it will be given a value of 255 or 0, respectively.</param>
        /// <param name="Green">The value to add to the green color of each pixel. Valid values are in the range of -255 to 255.
        /// If the final color value exceeds 255 or is less than 0, it will be given a value of 255 or 0, respectively.</param>
        /// <param name="Blue">The value to add to the blue color of each pixel. Valid values are in the range of -255 to 255.
        /// If the final color value exceeds 255 or is less than 0, it will be given a value of 255 or 0, respectively.</param>
        public static void Overlay(Bitmap image, int Red, int Green, int Blue)
        {
            Overlay(new AutoLockBitmap(image), Red, Green, Blue);
        }

        /// <summary>
        /// "Overlays" the specified image with the specified Red, Green, and Blue values. The value is added to that pixel's RGB
        /// values, so to lighten the image, use a positive value and to make it darker use a negative value.
        /// </summary>
        /// <param name="image">The image on which to apply this effect.</param>
        /// <param name="Red">The value to add to the red color of each pixel. Valid values are in the range of -255 to 255.
        /// If the final color value exceeds 255 or is less than 0, it will be given a value of 255 or 0, respectively.</param>
        /// <param name="Green">The value to add to the green color of each pixel. Valid values are in the range of -255 to 255.
        /// If the final color value exceeds 255 or is less than 0, it will be given a value of 255 or 0, respectively.</param>
        /// <param name="Blue">The value to add to the blue color of each pixel. Valid values are in the range of -255 to 255.
        /// If the final color value exceeds 255 or is less than 0, it will be given a value of 255 or 0, respectively.</param>
        public static void Overlay(AutoLockBitmap image, int Red, int Green, int Blue)
        {
            for (int j = 0; j < image.Bitmap.Height; j++)
            {
                for (int i = 0; i < image.Bitmap.Width; i++)
                {
                    AddToPixel(image, i, j, Red, Green, Blue);
                }
            }
        }

        /// <summary>
        /// "Overlays" the specified image with the specified image. The pixel values are added together.
        /// </summary>
        /// <param name="image">The image on which to apply this effect.</param>
        /// <param name="OverlayImage">The image with which to overlay this effect. The images should be the same size;
        /// any excess pixels will be ignored in the smaller image.</param>
        public static void Overlay(AutoLockBitmap image, AutoLockBitmap OverlayImage)
        {
            // Only the overlapping rectangle is processed; pixels outside the smaller of the two
            // images are left unchanged.
            int Width = image.Width < OverlayImage.Width ? image.Width : OverlayImage.Width;
            int Height = image.Height < OverlayImage.Height ? image.Height : OverlayImage.Height;

            Color Overlay;

            for (int j = 0; j < Height; j++)
            {
                for (int i = 0; i < Width; i++)
                {
                    Overlay = OverlayImage.GetPixel(i, j);
                    // Adding overlay channels can only brighten or saturate the pixel, since the
                    // overlay values are 0..255.
                    AddToPixel(image, i, j, Overlay.R, Overlay.G, Overlay.B);
                }
            }
        }

        /// <summary>
        /// Each channel is clamped on its own to 0..255, e.g. 200 + 100 gives 255 and 30 - 50 gives
        /// 0.
        /// </summary>
        private static void AddToPixel(AutoLockBitmap image, int x, int y, int Red, int Green, int Blue)
        {
            Color Orig = image.GetPixel(x, y);

            // We must make sure we don't exceed 0-255
            int R = 0, G = 0, B = 0;
            // Red
            if (Orig.R + Red < 0)
            {
                R = 0;
            }
            else if (Orig.R + Red > 255)
            {
                R = 255;
            }
            else
            {
                R = Orig.R + Red;
            }

            // Green
            if (Orig.G + Green < 0)
            {
                G = 0;
            }
            else if (Orig.G + Green > 255)
            {
                G = 255;
            }
            else
            {
                G = Orig.G + Green;
            }

            // Blue
            if (Orig.B + Blue < 0)
            {
                B = 0;
            }
            else if (Orig.B + Blue > 255)
            {
                B = 255;
            }
            else
            {
                B = Orig.B + Blue;
            }

            image.SetPixel(x, y, Color.FromArgb(R, G, B));
        }   
    }
}
