// Stand-in for Paloma.TargaImage, the TGA reader of an outside library that no package registry
// serves. It hands the decoding on to the Pfim package and gives the picture as a System.Drawing
// bitmap: 32 bpp ARGB where the file has alpha, so a logo keeps its transparency.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Paloma
{
	public class TargaImage : IDisposable
	{
		private Bitmap _Image;

		/// <summary>
		/// The decoded picture, top row first whichever corner the file starts from.
		/// </summary>
		public Bitmap Image
		{
			get { return _Image; }
		}

		/// <summary>
		/// Reads the TGA file at path: true colour, colour-mapped or black and white, uncompressed or
		/// run-length encoded. A file that cannot be read or decoded throws.
		/// </summary>
		public TargaImage(string path)
		{
			using (Pfim.IImage tga = Pfim.Pfim.FromFile(path))
			{
				PixelFormat format;
				switch (tga.Format)
				{
					case Pfim.ImageFormat.Rgb8: format = PixelFormat.Format8bppIndexed; break;
					case Pfim.ImageFormat.R5g5b5: format = PixelFormat.Format16bppRgb555; break;
					case Pfim.ImageFormat.R5g5b5a1: format = PixelFormat.Format16bppArgb1555; break;
					case Pfim.ImageFormat.Rgb24: format = PixelFormat.Format24bppRgb; break;
					case Pfim.ImageFormat.Rgba32: format = PixelFormat.Format32bppArgb; break;
					default: throw new NotSupportedException("TGA pixel format " + tga.Format);
				}

				_Image = new Bitmap(tga.Width, tga.Height, format);
				if (format == PixelFormat.Format8bppIndexed)
				{
					// Black and white: the byte is the grey level.
					ColorPalette palette = _Image.Palette;
					for (int i = 0; i < 256; i++)
						palette.Entries[i] = Color.FromArgb(i, i, i);
					_Image.Palette = palette;
				}

				// Pfim gives the rows top-down in the byte order of the bitmap formats above. A
				// colour-mapped image comes out with longer rows than its Stride states, so the row
				// length is taken from the data; a run-length encoded file stored top row first
				// comes out with unpadded rows in a buffer padded at its end.
				int rowLength = tga.Width * System.Drawing.Image.GetPixelFormatSize(format) / 8;
				bool isUnpadded = (tga is Pfim.Targa targa) && targa.Header.IsCompressed && (targa.Header.Orientation == Pfim.TargaHeader.TargaOrientation.TopLeft);
				int sourceStride = isUnpadded ? rowLength : tga.DataLen / tga.Height;
				BitmapData bits = _Image.LockBits(new Rectangle(0, 0, tga.Width, tga.Height), ImageLockMode.WriteOnly, format);
				for (int y = 0; y < tga.Height; y++)
					Marshal.Copy(tga.Data, y * sourceStride, bits.Scan0 + y * bits.Stride, rowLength);
				_Image.UnlockBits(bits);
			}
		}

		public void Dispose()
		{
			_Image?.Dispose();
		}
	}
}
