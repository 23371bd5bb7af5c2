/*
 * Loads an image file and returns it as a frozen 256x128 Bgra32 bitmap. TGA files are read through
 * TargaImage and re-encoded to PNG. Other files are decoded by WPF from their path. The pixels are
 * then converted to Bgra32 and copied into the top-left corner of a fixed-size canvas. Any
 * exception makes the result null.
 */
using System;
using System.Linq;
using System.IO;
using Paloma;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace SwitcherControl
{
    public class ListViewItemFileImageLogo : ListViewItemFileImage
    {
        public ListViewItemFileImageLogo(string path, string fileName)
            : base(path, fileName)
        {
        }

        protected override BitmapSource LoadFile()
        {
            try
            {
                BitmapImage src = null;

                if (System.IO.Path.GetExtension(this.FullName).ToLower() == ".tga")
                {
                    using (var tgaObject = new TargaImage(this.FullName))
                    {
                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                        {
                            // WPF cannot decode the TargaImage bitmap directly, so it is
                            // re-encoded as PNG into memory first.
                            tgaObject.Image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                            ms.Position = 0;

                            src = new BitmapImage();
                            src.BeginInit();
                            src.StreamSource = ms;
                            // OnLoad makes EndInit read the whole stream right away, which is
                            // required because the MemoryStream is disposed when its using block
                            // ends.
                            src.CacheOption = BitmapCacheOption.OnLoad;
                            src.EndInit();
                        }
                    }
                }
                else
                {
                    src = new BitmapImage();
                    src.BeginInit();
                    src.CacheOption = BitmapCacheOption.Default;
                    src.UriSource = new Uri(this.FullName, UriKind.Absolute);
                    src.EndInit();
                }

                var convertedImage = new FormatConvertedBitmap();
                convertedImage.BeginInit();
                convertedImage.Source = src;
                convertedImage.DestinationFormat = PixelFormats.Bgra32;
                convertedImage.EndInit();

                // Four bytes per Bgra32 pixel, so a 300-pixel-wide image has a stride of 1200.
                int nStride = convertedImage.PixelWidth * 4;
                var pixels = new byte[convertedImage.PixelHeight * nStride];
                convertedImage.CopyPixels(pixels, nStride, 0);

                WriteableBitmap bmp = new WriteableBitmap(256, 128, 96, 96, PixelFormats.Bgra32, null);
                // The written region is clipped to 256x128 while the source stride stays the full
                // row width, so rows past 256 pixels are skipped correctly. Smaller images leave
                // the rest of the canvas at its initial zeroed, transparent pixels.
                bmp.WritePixels(new Int32Rect(0, 0, Math.Min(256, convertedImage.PixelWidth), Math.Min(128, convertedImage.PixelHeight)), pixels, nStride, 0);

                // Freezing lets the bitmap be used from threads other than the one that created
                // it.
                bmp.Freeze();
                return bmp;
            }
            catch
            {
            }

            return null;
        }
    }
}
