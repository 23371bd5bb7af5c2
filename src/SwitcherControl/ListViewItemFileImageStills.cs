/*
 * Decodes still images into frozen 240x135 thumbnails for the file list. On any failure it returns
 * null, which the base class treats as an error. Targa files are read through TargaImage,
 * re-encoded as BMP in memory and decoded from that stream. Other formats are decoded by WPF
 * straight from the file path.
 */
using System;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Media;

namespace SwitcherControl
{
    public class ListViewItemFileImageStills : ListViewItemFileImage
    {

        public ListViewItemFileImageStills(string path, string fileName)
            : base(path, fileName) { }

        private const int DecodedStillWidth = 240;
        private const int DecodedStillHeight = 135;

        protected override BitmapSource LoadFile()
        {
            try
            {
                // ToLower makes the extension check case-insensitive, so .TGA also takes this
                // branch.
                if (Path.GetExtension(FullName).ToLower() == ".tga")
                {
                    using (Paloma.TargaImage tgaImage = new Paloma.TargaImage(this.FullName))
                    {

                        using (var ms = new MemoryStream())
                        {
                            tgaImage.Image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                            ms.Position = 0;

                            BitmapImage retval = new BitmapImage();
                            retval.BeginInit();
                            retval.StreamSource = ms;
                            // OnLoad decodes the whole image during EndInit, so the memory stream
                            // can be disposed once this block returns.
                            retval.CacheOption = BitmapCacheOption.OnLoad;
                            // With both width and height set, the image is scaled to exactly
                            // 240x135 and its aspect ratio is not kept.
                            retval.DecodePixelWidth = DecodedStillWidth;
                            retval.DecodePixelHeight = DecodedStillHeight;
                            retval.EndInit();
                            // Freezing makes the bitmap read-only, so a thread other than the one
                            // that created it can use it.
                            retval.Freeze();
                            return retval;
                        }
                    }
                }
                else
                {
                    BitmapImage retval = new BitmapImage();
                    retval.BeginInit();
                    retval.CacheOption = BitmapCacheOption.Default;
                    retval.DecodePixelWidth = DecodedStillWidth;
                    retval.DecodePixelHeight = DecodedStillHeight;
                    // FullName must be an absolute path for UriKind.Absolute; a relative one
                    // throws and ends in the catch.
                    retval.UriSource = new Uri(FullName, UriKind.Absolute);
                    retval.EndInit();
                    retval.Freeze();
                    return retval;
                }
            }
            catch { }
            // Any exception, such as a missing or corrupt file, ends here as null.
            return null;
        }

    }
}
