// Stand-in for the switcher device (continued): the logo settings, the transfers of the media
// memory (each runs on another thread and reports its progress through MemoryIOEvent, as the device
// does; stills read back as thumbnails) and the remote control buttons.
using System;
using System.Threading;

namespace SwitcherConnection
{
	public partial class MemoryOperationEventArgs
	{
		/// <summary>
		/// Share of the transfer done, 0 to 100.
		/// </summary>
		public int Percent { get; private set; }

		public MemoryOperationEventArgs(EventType type, EventType progressEvent, int percent) : this(type, progressEvent)
		{
			Percent = percent;
		}
	}

	/// <summary>
	/// A button of the switcher's remote control: 1 play/pause, 2 previous, 3 next, 4 and 5 previous
	/// and next playlist, 6 and up a playlist by its switcher button (6 is button 1).
	/// </summary>
	public class RemoteButtonEventArgs : EventArgs
	{
		public int Action { get; private set; }

		public RemoteButtonEventArgs(int action)
		{
			Action = action;
		}
	}

	public partial class SwitcherConnection
	{
		private const int MediaTypeStills = 0;
		private const int MediaTypeReadThumbnail = 4;
		private const int MemoryBlockSize = 0x10000;

#pragma warning disable 67 // raised when a remote control button is pressed; the simulation has no remote
		public event EventHandler<RemoteButtonEventArgs> RemoteButtonPressed;
#pragma warning restore 67

		private static readonly LogoSettings SwitcherLogoSettings = new LogoSettings();

		public LogoSettings LogoSettings { get { return SwitcherLogoSettings; } }

		private volatile bool MemoryAbortRequested = false;

		/// <summary>
		/// Sends the logo settings to the switcher; the simulated switcher holds them already.
		/// </summary>
		public void UpdateLogoSettings()
		{ }

		/// <summary>
		/// Reads a media slot from another thread into the buffer it returns, which is complete
		/// when the read reports Completed. A thumbnail read (4) reads the still held in the slot
		/// and reports DownloadMediaThumbnails; an empty slot gives an empty buffer.
		/// </summary>
		public byte[] BeginReadMedia(int mediaType, int slot)
		{
			bool isThumbnail = (mediaType == MediaTypeReadThumbnail);
			byte[] data = ReadMedia(isThumbnail ? MediaTypeStills : mediaType, slot) ?? new byte[0];
			byte[] buffer = new byte[data.Length];
			MemoryTransfer(isThumbnail ? MemoryOperationEventArgs.EventType.DownloadMediaThumbnails : MemoryOperationEventArgs.EventType.DownloadMedia, data, buffer, null);
			return buffer;
		}

		/// <summary>
		/// Stops the running transfer; it ends with Aborted.
		/// </summary>
		public void AbortMemoryOperation()
		{
			MemoryAbortRequested = true;
		}

		/// <summary>
		/// Copies the data block by block on another thread, reporting each block, then runs done
		/// and reports Completed, or Aborted when AbortMemoryOperation or Stop came first.
		/// </summary>
		private void MemoryTransfer(MemoryOperationEventArgs.EventType type, byte[] source, byte[] destination, Action done)
		{
			MemoryAbortRequested = false;
			ThreadPool.QueueUserWorkItem(state =>
			{
				for (int offset = 0; offset < source.Length; )
				{
					if (MemoryAbortRequested || IsStopped)
					{
						MemoryIOEvent?.Invoke(this, new MemoryOperationEventArgs(type, MemoryOperationEventArgs.EventType.Aborted));
						return;
					}
					int count = Math.Min(MemoryBlockSize, source.Length - offset);
					Array.Copy(source, offset, destination, offset, count);
					offset += count;
					MemoryIOEvent?.Invoke(this, new MemoryOperationEventArgs(type, type, (int)(offset * 100L / source.Length)));
				}
				done?.Invoke();
				MemoryIOEvent?.Invoke(this, new MemoryOperationEventArgs(type, MemoryOperationEventArgs.EventType.Completed, 100));
			});
		}
	}
}
