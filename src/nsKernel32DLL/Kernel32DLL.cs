using System;
using System.Runtime.InteropServices;

namespace nsKernel32DLL
{
	/// <summary>
	/// Calls into kernel32.dll.
	/// </summary>
	public static class Kernel32DLL
	{
		/// <summary>
		/// Copies length bytes from src to dst.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory", SetLastError = false)]
		public static extern void CopyMemory(IntPtr dst, IntPtr src, uint length);
	}
}
