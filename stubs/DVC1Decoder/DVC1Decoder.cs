// Stand-in for the native video decoder nsDVC1Decoder.DVC1Decoder (a device codec library that no
// package registry serves). It decodes nothing: each frame gives a blank RGB24 picture of the size
// that the frame header states.
using System;
using System.Runtime.InteropServices;

namespace nsDVC1Decoder
{
	public class DVC1Decoder : IDisposable
	{
		private IntPtr _image = IntPtr.Zero;
		private int _imageSize;

		/// <summary>
		/// Header byte 4 is the capture size: 0x01 1920x1080, 0x02 3840x2160. On true, image points to
		/// a top-down RGB24 buffer of width*height*3 bytes owned by the decoder, valid until the next call.
		/// </summary>
		public bool Decode(byte[] frame, int size, ref IntPtr image)
		{
			if (frame == null || size < 32 || size > frame.Length)
			{
				return false;
			}

			int width, height;
			if (frame[4] == 0x01)
			{
				width = 1920;
				height = 1080;
			}
			else if (frame[4] == 0x02)
			{
				width = 3840;
				height = 2160;
			}
			else
			{
				return false;
			}

			int imageSize = width * height * 3;
			if (_imageSize != imageSize)
			{
				Free();
				_image = Marshal.AllocHGlobal(imageSize);
				_imageSize = imageSize;
				Marshal.Copy(new byte[imageSize], 0, _image, imageSize);
			}

			image = _image;
			return true;
		}

		public void Dispose()
		{
			Free();
		}

		private void Free()
		{
			if (_image != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_image);
				_image = IntPtr.Zero;
				_imageSize = 0;
			}
		}
	}
}
