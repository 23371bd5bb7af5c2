using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Drawing;

using System.Runtime.InteropServices;
using System.Windows.Forms;
using NLog;

using System.Threading;

namespace SwitcherControl
{
	internal class HDMIOutput
	{
		/// <summary>
		/// Working Design - Configuration PC as HDMI Output
		/// There are two design options for HDMI Output
		/// A. Extend desktop to secondary monitor(s)
		/// Advantages,
		/// 1. Encoding/Streaming can run in the background while Decoding Or playing UI at same time (Decoding and rendering/Playback are a single operation for GPUs and are not schedulable)
		/// 2. Can control monitor mode without cycling desktop modes
		/// Disadvantages,
		/// 1. UI must be created fullscreen on a display outside of the working desktop area.
		/// 2. Desktop modes will cycle when playing back fast frame rate video (>30 fps) which will flash control window
		/// 
		/// B. Clone desktop to secondary monitor(s)
		/// Advantages,
		/// 1. UI can be seen on either monitor as a window
		/// Disadvantages
		/// 1. Encoding/Streaming and Decoding/Playback can not run simultaneously as desktop is clone of current UI
		/// 
		/// This code is predicated on op. A as streaming will need to run while playback of fast frame rate video (>30fps) is on
		/// </summary>

		public Rectangle DisplayRect
		{
			get { return _DisplayRect; }
		}

		string PrimaryDisplayDeviceName = string.Empty;
		string SecondaryDisplayDeviceName = string.Empty;
		Rectangle _DisplayRect = new Rectangle();
		bool IsOn = false;
		Logger Logger = LogManager.GetCurrentClassLogger();

		public HDMIOutput()
		{
		}

		public bool On(string SecondaryMonitorDeviceName, int nWidth, int nHeight, int nOutputFreq)
		{
			// Any previous mode is restored and both device names are cleared first, so each call
			// starts from scratch and a failed call leaves the output off.
			Off();

			Logger.Info("On()");

			// Secondaries are listed only if they offer some mode at nWidth x nHeight with 32 bpp;
			// the refresh rate is not part of this filter.
			DisplayConfiguration dispCfg = new DisplayConfiguration(nWidth, nHeight, 32);
			if (!string.IsNullOrEmpty(dispCfg.PrimaryDevice.DeviceName) && dispCfg.SecondaryDevices.Count > 0)
			{
				if (string.IsNullOrEmpty(SecondaryMonitorDeviceName))
				{
					this.SecondaryDisplayDeviceName = dispCfg.SecondaryDevices[0].DeviceName; // for now use first secondary display
				}
				else
				{
					// If the requested name matches no listed secondary, the name stays empty and
					// the DISPLAY2 default below is used instead.
					foreach (DisplayConfiguration.DisplayDevice secondaryDevice in dispCfg.SecondaryDevices)
					{
						if (SecondaryMonitorDeviceName == secondaryDevice.DeviceName)
						{
							this.SecondaryDisplayDeviceName = secondaryDevice.DeviceName; // match to the secondary display provided 
							break;
						}
					}
				}

				this.PrimaryDisplayDeviceName = dispCfg.PrimaryDevice.DeviceName;
			}
			else if (dispCfg.IsCloneModeActive)
			{
				// With no listed secondary but clone mode active, the topology is switched to
				// extended; any exception is swallowed and the device names then fall back to the
				// defaults below.
				try
				{
					// Switch the display topology to extended mode (SDC_TOPOLOGY_EXTEND | SDC_APPLY)
					SetDisplayConfig(0, IntPtr.Zero, 0, IntPtr.Zero, 0x00000084);
				}
				catch
				{
				}
			}

			if (string.IsNullOrEmpty(this.PrimaryDisplayDeviceName))
			{
				// Default names used when enumeration found nothing usable, for example straight
				// after leaving clone mode.
				this.PrimaryDisplayDeviceName = "\\\\.\\DISPLAY1";
			}

			if (string.IsNullOrEmpty(this.SecondaryDisplayDeviceName))
			{
				this.SecondaryDisplayDeviceName = "\\\\.\\DISPLAY2";
			}

			SetDisplayConfiguration(true, nWidth, nHeight, nOutputFreq);

			// True only when the secondary reached the requested mode and was found in
			// Screen.AllScreens.
			return this.IsOn;
		}

		/// <summary>
		/// Restores the secondary without a requested mode only if On succeeded; the names are
		/// cleared either way.
		/// </summary>
		public void Off()
		{
			if (IsOn)
			{
				Logger.Info("Off()");
				SetDisplayConfiguration(false);
				IsOn = false;
			}

			PrimaryDisplayDeviceName = string.Empty;
			SecondaryDisplayDeviceName = string.Empty;
		}

		/// <summary>
		/// Set=false keeps the secondary's size and only places it beside the primary. Returns
		/// false at the first failing step and leaves IsOn unchanged.
		/// </summary>
		bool SetDisplayConfiguration(bool Set, int nWidth = 0, int nHeight = 0, int nFreq = 0)
		{
			Logger.Info("SetDisplayConfiguration({0}, {1}, {2}, {3})", Set, nWidth, nHeight, nFreq);
			Logger.Info("SetDisplayConfiguration({0}, {1})", PrimaryDisplayDeviceName, SecondaryDisplayDeviceName);

			// Get Primary Display device settings
			DEVMODE devPrimary = new DEVMODE();
			devPrimary.dmSize = (short)Marshal.SizeOf(devPrimary);
			if (!EnumDisplaySettings(PrimaryDisplayDeviceName, ENUM_CURRENT_SETTINGS, ref devPrimary))
			{
				Logger.Error("EnumDisplaySettings(1) failed");
				return false;
			}

			// Check need to modify Secondary Display
			bool ModifySecondary = true;

			DEVMODE devSecondary = new DEVMODE();
			devSecondary.dmSize = (short)Marshal.SizeOf(devSecondary);
			if (Set && EnumDisplaySettings(SecondaryDisplayDeviceName, ENUM_CURRENT_SETTINGS, ref devSecondary))
			{
				Logger.Info("EnumDisplaySettings(2) = {0}, {1}, {2}, {3}", devSecondary.dmPelsWidth, devSecondary.dmPelsHeight, devSecondary.dmBitsPerPel, devSecondary.dmDisplayFrequency);

				// When the secondary already runs the exact mode, the staging steps are skipped
				// and only the verification below runs.
				if (devSecondary.dmPelsWidth == nWidth && devSecondary.dmPelsHeight == nHeight && devSecondary.dmBitsPerPel == 32 && devSecondary.dmDisplayFrequency == nFreq)
				{
					ModifySecondary = false;
				}
			}

			// Change the Display settings
			if (ModifySecondary)
			{
				/// 1. Stage the new desired mode of the primary display.
				// Need to set the position even if we are sure we don't want to move the screen
				// Otherwise we end up with both screens offset - that makes a lot of stuff fail afterwards
				devPrimary.dmFields = DM.Position | DM.BitsPerPixel | DM.PelsWidth | DM.PelsHeight;
				// The primary is pinned at the origin so the secondary's position can be computed
				// from its width.
				devPrimary.dmPosition.x = 0;
				devPrimary.dmPosition.y = 0;

				DISP_CHANGE err = ChangeDisplaySettingsEx(PrimaryDisplayDeviceName, ref devPrimary, IntPtr.Zero, ChangeDisplaySettingsFlags.CDS_UPDATEREGISTRY | ChangeDisplaySettingsFlags.CDS_NORESET, IntPtr.Zero);

				Logger.Info("ChangeDisplaySettingsEx(1) = {0}", err);

				if (err != DISP_CHANGE.Successful)
				{
					return false;
				}

				/// 2. Stage the new desired mode of the secondary display.
				devSecondary = new DEVMODE();
				devSecondary.dmSize = (short)Marshal.SizeOf(devSecondary);
				if (Set)
				{
					// If a mode has been specified then set the fields for the values
					devSecondary.dmFields = DM.Position | DM.BitsPerPixel | DM.PelsWidth | DM.PelsHeight | DM.DisplayFlags | DM.DisplayFrequency;
					devSecondary.dmBitsPerPel = 32;
					devSecondary.dmPelsWidth = nWidth;
					devSecondary.dmPelsHeight = nHeight;
					// The secondary sits directly to the right of the primary, for example at
					// x=1920 when the primary is 1920 wide.
					devSecondary.dmPosition.x = devPrimary.dmPelsWidth;
					devSecondary.dmPosition.y = 0;
					devSecondary.dmDisplayFrequency = nFreq;

					// Rates below 50 Hz are requested as interlaced.
					if (nFreq < 50)
					{
						devSecondary.dmDisplayFlags |= DM.Interlaced; // this field is used as a flag to indicate to the display driver that this mode should be an interlaced mode
					}
				}
				else
				{
					// If no mode has been specified, them we just want the secondary display to be at the secondary position, not changing its size at all
					devSecondary.dmFields = DM.Position | DM.PelsWidth | DM.PelsHeight;
				}


				///
				///
				///
				/// Zalman TR1000W HDMI monitor
				/// The first attempt to change display mode yields
				/// ChangeDisplaySettingsEx(1) = Successful
				/// EnumDisplaySettings(1) = 1920, 1080, 32, 60
				/// ChangeDisplaySettingsEx(2) = BadMode
				/// The second attempt succeeds so we should put in a loop to try to change to the display mode a couple of times
				/// before falling back to the primary display only mode
				///
				/// The hope is that the device is just waking up and will change mode.

				Thread.Sleep(500);

				/// 3. Now commit the staged desired mode of the secondary display
				err = ChangeDisplaySettingsEx(SecondaryDisplayDeviceName, ref devSecondary, IntPtr.Zero, ChangeDisplaySettingsFlags.CDS_UPDATEREGISTRY | ChangeDisplaySettingsFlags.CDS_NORESET, IntPtr.Zero);

				Logger.Info("ChangeDisplaySettingsEx(2) = {0}", err);

				// A driver may refuse the interlaced flag, so the same mode is tried once more as
				// progressive.
				if (err == DISP_CHANGE.BadMode && nFreq < 50)
				{
					// Try again without the interlaced flag
					devSecondary.dmFields &= ~DM.DisplayFlags;
					devSecondary.dmDisplayFlags = 0;

					err = ChangeDisplaySettingsEx(SecondaryDisplayDeviceName, ref devSecondary, IntPtr.Zero, ChangeDisplaySettingsFlags.CDS_UPDATEREGISTRY | ChangeDisplaySettingsFlags.CDS_NORESET, IntPtr.Zero);

					Logger.Info("ChangeDisplaySettingsEx(3) = {0}", err);
				}

				// Both displays are only staged with CDS_NORESET at this point; a failure here
				// returns before the staged changes are applied.
				if (err != DISP_CHANGE.Successful)
				{
					return false;
				}

				/// 4. Now write the registry
				err = ChangeDisplaySettingsEx(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ChangeDisplaySettingsFlags.CDS_NONE, IntPtr.Zero);

				Logger.Info("ChangeDisplaySettingsEx(4) = {0}", err);

				if (err != DISP_CHANGE.Successful)
				{
					return false;
				}

				/// 5. Start new simultaneous desktop
				if (Set)
				{
					// we need to set the DISPLAY_DEVIC_ATTACHED_TO_DESKTOP flag for the monitor
					// I don't understand this anymore since that device is already attached to the desktop...
					// It stopped working in the meantime so we need to do it again!
					err = ChangeDisplaySettingsEx(SecondaryDisplayDeviceName, ref devSecondary, IntPtr.Zero, ChangeDisplaySettingsFlags.CDS_UPDATEREGISTRY, IntPtr.Zero);

					Logger.Info("ChangeDisplaySettingsEx(5) = {0}", err);

					if (err != DISP_CHANGE.Successful)
					{
						return false;
					}
				}
			}

			// Runs even when no change was needed, because DisplayRect and IsOn are only set here.
			if (Set)
			{
				// Verify that the secondary display has taken the requested mode
				devSecondary = new DEVMODE();
				devSecondary.dmSize = (short)Marshal.SizeOf(devSecondary);

				if (EnumDisplaySettings(SecondaryDisplayDeviceName, ENUM_CURRENT_SETTINGS, ref devSecondary))
				{
					Logger.Info("EnumDisplaySettings(3) = {0}, {1}, {2}, {3}", devSecondary.dmPelsWidth, devSecondary.dmPelsHeight, devSecondary.dmBitsPerPel, devSecondary.dmDisplayFrequency);

					// A mismatched rate only counts as failure when 32 bpp is reported, so a
					// driver reporting a different depth passes on size alone.
					if (devSecondary.dmPelsWidth != nWidth ||
						devSecondary.dmPelsHeight != nHeight ||
						(devSecondary.dmBitsPerPel == 32 && devSecondary.dmDisplayFrequency != nFreq)
						)
					{
						return false;
					}

					// Gives the desktop time to settle before Screen.AllScreens is read.
					Thread.Sleep(1000);
				}

				// Get the screen from .NET Framework
				foreach (Screen screen in Screen.AllScreens)
				{
					// Compares by prefix, since a Screen device name may carry extra characters
					// after the adapter name.
					if (screen.DeviceName.Length >= SecondaryDisplayDeviceName.Length)
					{
						Logger.Info("AllScreens = {0}", screen.DeviceName.Substring(0, SecondaryDisplayDeviceName.Length));

						if (screen.DeviceName.Substring(0, SecondaryDisplayDeviceName.Length) == SecondaryDisplayDeviceName)
						{
							// Retrieve screen dimensions
							_DisplayRect = screen.WorkingArea;

							Logger.Info("DisplayScreen = {0},{1} {2}x{3}", _DisplayRect.Left, _DisplayRect.Top, _DisplayRect.Width, _DisplayRect.Height);

							IsOn = true;
							break;
						}
					}
				}

				if (!IsOn)
				{
					return false;
				}
			}

			return true;
		}

		const int ENUM_CURRENT_SETTINGS = -1;
		const int ENUM_REGISTRY_SETTINGS = -2;

		public class DisplayConfiguration
		{
			public readonly DisplayDevice PrimaryDevice = new DisplayDevice();
			public readonly List<DisplayDevice> SecondaryDevices = new List<DisplayDevice>();
			public readonly bool IsCloneModeActive;

			/// <summary>
			/// A zero for any required value accepts every mode for that field.
			/// </summary>
			public DisplayConfiguration(int nRequiredWidth = 0, int nRequiredHeight = 0, int nRequiredBPP = 0, int nRequiredFreq = 0)
			{
				uint AdapterIndex = 0;

				while (true)
				{
					// Include information which adapter is connected to which display
					DISPLAY_DEVICE dd = new DISPLAY_DEVICE();
					dd.cb = Marshal.SizeOf(dd);
					if (!EnumDisplayDevices(IntPtr.Zero, AdapterIndex, ref dd, 0))
						break;

					// Mirroring drivers are skipped so they are never chosen as primary or
					// secondary.
					if ((dd.StateFlags & DisplayDeviceStateFlags.MirroringDriver) != DisplayDeviceStateFlags.MirroringDriver) // Skip Microsoft RDP Mirroring Driver 0x8 STATE_DISPLAY_DEVICE_MIRRORING_DRIVER
					{
						if (string.IsNullOrEmpty(PrimaryDevice.DeviceName) &&
							(dd.StateFlags & (DisplayDeviceStateFlags.AttachedToDesktop | DisplayDeviceStateFlags.PrimaryDevice)) ==
							(DisplayDeviceStateFlags.AttachedToDesktop | DisplayDeviceStateFlags.PrimaryDevice)
							)
						{
							PrimaryDevice.DeviceName = dd.DeviceName;
							PrimaryDevice.DeviceDescription = dd.DeviceString;
						}

						string MonitorName = null;

						UInt32 DisplayIndex = 0;
						while (true)
						{
							DISPLAY_DEVICE ddMon = new DISPLAY_DEVICE();
							ddMon.cb = Marshal.SizeOf(ddMon);
							if (!EnumDisplayDevices(dd.DeviceName, DisplayIndex, ref ddMon, 0))
								break;

							if (string.IsNullOrEmpty(MonitorName))
							{
								MonitorName = ddMon.DeviceString;
							}
							else if ((dd.StateFlags & (DisplayDeviceStateFlags.AttachedToDesktop | DisplayDeviceStateFlags.PrimaryDevice)) ==
								(DisplayDeviceStateFlags.AttachedToDesktop | DisplayDeviceStateFlags.PrimaryDevice)
								)
							{
								IsCloneModeActive = true;
							}

							DisplayIndex++;
						}

						if (!string.IsNullOrEmpty(MonitorName))
						{
							// An adapter with no monitor never gets here, so it is neither primary
							// nor secondary.
							if ((dd.StateFlags & DisplayDeviceStateFlags.PrimaryDevice) == DisplayDeviceStateFlags.PrimaryDevice)
							{
								if (string.IsNullOrEmpty(PrimaryDevice.MonitorDescription))
								{
									PrimaryDevice.MonitorDescription = MonitorName;
								}
							}
							else
							{
								bool AddSecondary = false;

								int modeNum = 0;
								while (true)
								{
									DEVMODE dm = new DEVMODE();
									dm.dmSize = (short)Marshal.SizeOf(dm);
									dm.dmDriverExtra = 0;
									// EnumDisplaySettings returns false past the last mode index,
									// which ends this loop.
									if (!EnumDisplaySettings(dd.DeviceName, modeNum, ref dm))
										break;
									{
										if ((nRequiredWidth == 0 || nRequiredWidth == dm.dmPelsWidth) &&
											(nRequiredHeight == 0 || nRequiredHeight == dm.dmPelsHeight) &&
											(nRequiredBPP == 0 || nRequiredBPP == dm.dmBitsPerPel) &&
											(nRequiredFreq == 0 || nRequiredFreq == dm.dmDisplayFrequency)
											)
										{
											AddSecondary = true;
											break;
										}
									}

									modeNum++;
								}

								if (AddSecondary)
								{
									SecondaryDevices.Add(new DisplayDevice(dd.DeviceName, dd.DeviceString, MonitorName));
								}
							}
						}
					}

					AdapterIndex++;
				}
			}

			public struct DisplayDevice
			{
				public string DeviceName;
				public string DeviceDescription;
				public string MonitorDescription;

				public DisplayDevice(string _DeviceName, string _DeviceDescription, string _MonitorDescription)
				{
					DeviceName = _DeviceName;
					DeviceDescription = _DeviceDescription;
					MonitorDescription = _MonitorDescription;
				}
			}
		}

		#region ------------- DLL interop
		[DllImport("user32.dll", CallingConvention = CallingConvention.Winapi)]
		static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

		[DllImport("user32.dll", CallingConvention = CallingConvention.Winapi)]
		static extern bool EnumDisplayDevices(IntPtr lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

		[DllImport("user32.dll", CallingConvention = CallingConvention.Winapi)]
		static extern bool EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);

		[Flags()]
		public enum ChangeDisplaySettingsFlags : uint
		{
			CDS_NONE = 0,
			CDS_UPDATEREGISTRY = 0x00000001,
			CDS_TEST = 0x00000002,
			CDS_FULLSCREEN = 0x00000004,
			CDS_GLOBAL = 0x00000008,
			CDS_SET_PRIMARY = 0x00000010,
			CDS_VIDEOPARAMETERS = 0x00000020,
			CDS_ENABLE_UNSAFE_MODES = 0x00000100,
			CDS_DISABLE_UNSAFE_MODES = 0x00000200,
			CDS_RESET = 0x40000000,
			CDS_RESET_EX = 0x20000000,
			CDS_NORESET = 0x10000000
		}

		[DllImport("user32.dll", CallingConvention = CallingConvention.Winapi)]
		static extern DISP_CHANGE ChangeDisplaySettingsEx(
				 string lpszDeviceName,
				 ref DEVMODE lpDevMode,
				 IntPtr hwnd,
				 ChangeDisplaySettingsFlags dwflags,
				 IntPtr lParam);

		[DllImport("user32.dll", CallingConvention = CallingConvention.Winapi)]
		static extern DISP_CHANGE ChangeDisplaySettingsEx(
				 IntPtr lpszDeviceName,
				 IntPtr lpDevMode,
				 IntPtr hwnd,
				 ChangeDisplaySettingsFlags dwflags,
				 IntPtr lParam);

		[DllImport("user32.dll", CallingConvention = CallingConvention.Winapi)]
		static extern uint SetDisplayConfig(
				 UInt32 numPathArrayElements,
				 IntPtr pathArray,
				 UInt32 numModeInfoArrayElements,
				 IntPtr modeInfoArray,
				 UInt32 Flags);

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		struct DISPLAY_DEVICE
		{
			[MarshalAs(UnmanagedType.U4)]
			public int cb;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string DeviceName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string DeviceString;
			[MarshalAs(UnmanagedType.U4)]
			public DisplayDeviceStateFlags StateFlags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string DeviceID;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string DeviceKey;
		}

		/// <summary>
		/// The offsets follow the native ANSI DEVMODE layout; the display fields at 44 to 59
		/// overlay the printer fields, so only one set is meaningful.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, CharSet = CharSet.Ansi)]
		struct DEVMODE
		{
			public const int CCHDEVICENAME = 32;
			public const int CCHFORMNAME = 32;
			[FieldOffset(0)]
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
			public string dmDeviceName;
			[FieldOffset(32)]
			public Int16 dmSpecVersion;
			[FieldOffset(34)]
			public Int16 dmDriverVersion;
			[FieldOffset(36)]
			public Int16 dmSize;
			[FieldOffset(38)]
			public Int16 dmDriverExtra;
			[FieldOffset(40)]
			public DM dmFields;

			[FieldOffset(44)]
			Int16 dmOrientation;
			[FieldOffset(46)]
			Int16 dmPaperSize;
			[FieldOffset(48)]
			Int16 dmPaperLength;
			[FieldOffset(50)]
			Int16 dmPaperWidth;
			[FieldOffset(52)]
			Int16 dmScale;
			[FieldOffset(54)]
			Int16 dmCopies;
			[FieldOffset(56)]
			Int16 dmDefaultSource;
			[FieldOffset(58)]
			Int16 dmPrintQuality;

			[FieldOffset(44)]
			public POINTL dmPosition;
			[FieldOffset(52)]
			public Int32 dmDisplayOrientation;
			[FieldOffset(56)]
			public Int32 dmDisplayFixedOutput;

			[FieldOffset(60)]
			public short dmColor;
			[FieldOffset(62)]
			public short dmDuplex;
			[FieldOffset(64)]
			public short dmYResolution;
			[FieldOffset(66)]
			public short dmTTOption;
			[FieldOffset(68)]
			public short dmCollate;
			[FieldOffset(72)]
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
			public string dmFormName;
			[FieldOffset(102)]
			public Int16 dmLogPixels;
			[FieldOffset(104)]
			public Int32 dmBitsPerPel;
			[FieldOffset(108)]
			public Int32 dmPelsWidth;
			[FieldOffset(112)]
			public Int32 dmPelsHeight;
			/// <summary>
			/// dmDisplayFlags and dmNup share offset 116, as in the native union.
			/// </summary>
			[FieldOffset(116)]
			public DM dmDisplayFlags;
			[FieldOffset(116)]
			public Int32 dmNup;
			[FieldOffset(120)]
			public Int32 dmDisplayFrequency;
		}

		[StructLayout(LayoutKind.Sequential)]
		struct POINTL
		{
			public Int32 x;
			public Int32 y;
		}

		[Flags]
		enum DM : int
		{
			Orientation = 0x00000001,
			PaperSize = 0x00000002,
			Interlaced = 0x00000002,
			PaperLength = 0x00000004,
			PaperWidth = 0x00000008,
			Scale = 0x00000010,
			Position = 0x00000020,
			NUP = 0x00000040,
			DisplayOrientation = 0x00000080,
			Copies = 0x00000100,
			DefaultSource = 0x00000200,
			PrintQuality = 0x00000400,
			Color = 0x00000800,
			Duplex = 0x00001000,
			YResolution = 0x00002000,
			TTOption = 0x00004000,
			Collate = 0x00008000,
			FormName = 0x00010000,
			LogPixels = 0x00020000,
			BitsPerPixel = 0x00040000,
			PelsWidth = 0x00080000,
			PelsHeight = 0x00100000,
			DisplayFlags = 0x00200000,
			DisplayFrequency = 0x00400000,
			ICMMethod = 0x00800000,
			ICMIntent = 0x01000000,
			MediaType = 0x02000000,
			DitherType = 0x04000000,
			PanningWidth = 0x08000000,
			PanningHeight = 0x10000000,
			DisplayFixedOutput = 0x20000000
		}

		[Flags]
		enum DisplayDeviceStateFlags : int
		{
			AttachedToDesktop = 0x00000001,
			MultiDriver = 0x00000002,
			PrimaryDevice = 0x00000004,
			MirroringDriver = 0x00000008,
			VGACompatible = 0x00000010,
			Removable = 0x00000020,
			ModesPruned = 0x08000000,
			Remote = 0x04000000,
			Disconnect = 0x02000000
		}

		enum DISP_CHANGE : int
		{
			Successful = 0,
			Restart = 1,
			Failed = -1,
			BadMode = -2,
			NotUpdated = -3,
			BadFlags = -4,
			BadParam = -5,
			BadDualView = -6
		}
		#endregion
	}
}
