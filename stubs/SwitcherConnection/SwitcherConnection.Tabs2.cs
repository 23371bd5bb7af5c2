// Stand-in for the switcher device and its connection library: the logo settings, the media memory
// (stills and logo slots, written from files, read back as thumbnails) and the remote control
// buttons. The simulated switcher keeps the media in memory; a transfer runs on another thread and
// reports its progress through MemoryIOEvent as the device does.
using System;
using System.Collections.Generic;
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

		public LogoSettings LogoSettings { get; private set; } = new LogoSettings();

		/// <summary>
		/// Media held by the switcher, by media type and slot.
		/// </summary>
		private readonly Dictionary<Tuple<int, int>, byte[]> Media = new Dictionary<Tuple<int, int>, byte[]>();
		private volatile bool MemoryAbortRequested = false;

		/// <summary>
		/// Sends the logo settings to the switcher; the simulated switcher holds them already.
		/// </summary>
		public void UpdateLogoSettings()
		{ }

		/// <summary>
		/// Writes an image file's data into a slot of the given media type (0 stills, 1 logo).
		/// Progress follows as UploadMedia events, ending in Completed or Aborted.
		/// </summary>
		public void UploadMedia(int mediaType, int slot, byte[] data)
		{
			byte[] memory = new byte[data.Length];
			MemoryTransfer(MemoryOperationEventArgs.EventType.UploadMedia, data, memory, () =>
			{
				lock (Media)
					Media[Tuple.Create(mediaType, slot)] = memory;
			});
		}

		/// <summary>
		/// Reads a slot of the given media type; a thumbnail read (4) answers with the still held in
		/// that slot, empty when there is none. Returns the buffer the read fills: it is complete
		/// when DownloadMediaThumbnails (or DownloadMedia) reports Completed.
		/// </summary>
		public byte[] DownloadMedia(int mediaType, int slot)
		{
			byte[] data;
			lock (Media)
				Media.TryGetValue(Tuple.Create((mediaType == MediaTypeReadThumbnail) ? MediaTypeStills : mediaType, slot), out data);
			data = data ?? new byte[0];

			byte[] buffer = new byte[data.Length];
			MemoryTransfer((mediaType == MediaTypeReadThumbnail) ? MemoryOperationEventArgs.EventType.DownloadMediaThumbnails : MemoryOperationEventArgs.EventType.DownloadMedia, data, buffer, null);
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
