/*
 * Declares helper types for the main window: colour pairs for audio level meters, and structs that
 * bundle the controls of one audio mixer channel, one picture-in-picture window or one multiview
 * label. It also declares a per-camera controller for PTZ cameras. That controller reads its
 * stored settings at construction from a '#'-separated list of ';'-separated records, switches
 * between its live control and its configuration panel, and can turn its settings back into one
 * record. A connection state enum and a struct laid out like the Win32 SHFILEINFO structure for
 * interop complete the set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Effects;

using NLog;
using System.Windows.Threading;
using System.Runtime.InteropServices;


using SwitcherControl.Properties;


namespace SwitcherControl
{
	public partial class MainWindow : Window
	{
		#region AudioLevelMeterColor Static Properties

		/// <summary>
		/// Each meter colour comes in a dark inactive form and a bright active form, so unlit
		/// segments stay visible in a dimmed tone of the same hue.
		/// </summary>
		private static readonly Color AudioLevelMeterColorInactiveGreen = Color.FromRgb(0x1E, 0x3C, 0x1E);
		private static readonly Color AudioLevelMeterColorActiveGreen = Colors.LimeGreen;
		private static readonly Color AudioLevelMeterColorInactiveYellow = Color.FromRgb(0x3C, 0x3C, 0x1E);
		private static readonly Color AudioLevelMeterColorActiveYellow = Colors.Yellow;
		private static readonly Color AudioLevelMeterColorInactiveRed = Color.FromRgb(0x3C, 0x14, 0x14);
		private static readonly Color AudioLevelMeterColorActiveRed = Colors.Red;

		#endregion

		#region AudioMixer Struct

		/// <summary>
		/// Groups the controls of one mixer channel, including separate left and right level
		/// rectangles, so a channel can be handled as one value. As a struct it is copied on
		/// assignment, but its fields still refer to the same controls.
		/// </summary>
		private struct AudioMixer
		{
			public TextBlock Source;
			public Slider Slider;
			public Rectangle LevelL;
			public Rectangle LevelR;
			public TextBlock Value;
			public Grid Label;

			public AudioMixer(TextBlock argSource, Slider argSlider, Rectangle argLevelL, Rectangle argLevelR, TextBlock argValue, Grid argLabel)
			{
				this.Source = argSource;
				this.Slider = argSlider;
				this.LevelL = argLevelL;
				this.LevelR = argLevelR;
				this.Value = argValue;
				this.Label = argLabel;
			}
		}

		#endregion

		#region PipWindow Struct

		private struct PipWindow
		{
			public CheckBox Enabled;
			public TextBlock InputLabel;
			public ComboBox Input;
			public CheckBox Border;
			public Slider BorderWidth;
			public TextBlock BorderColorLabel;
			public ComboBox BorderColor;
			public Image Locked;
			public Grid Box;
			public Grid Title;
			public CheckBox Crop;

			public PipWindow(
				CheckBox argEnabled, TextBlock argInputLabel, ComboBox argInput, 
				CheckBox argBorder, Slider argBorderWidth, TextBlock argBorderColorLabel, ComboBox argBorderColor, 
				Image argLocked, Grid argBox, Grid argTitle, CheckBox argCrop
			)
			{
				Enabled = argEnabled;
				InputLabel = argInputLabel;
				Input = argInput;
				Border = argBorder;
				BorderWidth = argBorderWidth;
				BorderColorLabel = argBorderColorLabel;
				BorderColor = argBorderColor;
				Locked = argLocked;
				Box = argBox;
				Title = argTitle;
				Crop = argCrop;
			}
		}

		#endregion

		/// <summary>
		/// Ties one camera's live control, its configure button and its configure panel to the
		/// window; Index picks which stored record it reads.
		/// </summary>
		private class PTZCameraControl
		{
			private readonly MainWindow Owner;

			public int Index;

			private bool IsActive = false;
			private string CameraIPAddress = "";
			private int CameraViscaAddress = 0;

			public nsPTZControl.PTZControl Control;
			public Button ButtonConfigure;
			public nsPTZConfigure.PTZConfigure Configure;

			public PTZCameraControl(MainWindow argOwner, int argIndex, nsPTZControl.PTZControl argControl, Button argButtonConfigure, nsPTZConfigure.PTZConfigure argConfigure)
			{
				Owner = argOwner;
				Index = argIndex;
				Control = argControl;
				ButtonConfigure = argButtonConfigure;
				Configure = argConfigure;

				// Every instance hooks the same owner handlers, so those handlers serve all
				// cameras.
				ButtonConfigure.Click += Owner.PTZ_Button_Configure_OnClick;
				Configure.Cancel += Owner.PTZ_Configure_OnCancel;
				Configure.Save += Owner.PTZ_Configure_OnSave;

				// Example: with PTZConfig "1;A;2#0;;0", index 0 becomes active with address "A"
				// and value 2, and index 1 becomes inactive with an empty address and 0. An empty
				// setting or a missing index gives inactive, empty and 0, because TryParse leaves
				// 0 when it fails. Only the exact text "1" activates the camera.
				IsActive = GetCfg(0).Equals("1");
				CameraIPAddress = GetCfg(1);
				Int32.TryParse(GetCfg(2), out CameraViscaAddress);

				Control.Visibility = IsActive ? Visibility.Visible : Visibility.Hidden;
			}

			private string GetCfg(int fieldIndex)
			{
				string[] records = Settings.Default.PTZConfig.Split('#');
				if ((records == null) || (Index >= records.Length))
					return "";
				string[] fields = records[Index].Split(';');
				if ((fields == null) || (fieldIndex >= fields.Length))
					return "";
				return fields[fieldIndex];
			}

			/// <summary>
			/// Writes the same three ';'-separated fields that GetCfg reads, with no '#' separator
			/// added between records.
			/// </summary>
			public string PutCfg()
			{
				return (IsActive ? "1" : "0") + ";" + CameraIPAddress + ";" + CameraViscaAddress.ToString();
			}

			public void ConfigureStart()
			{
				// Stops the live connection and closes any open panel before the panel is filled
				// and opened, so the control and the panel are not shown together.
				Stop();
				Control.Visibility = Visibility.Hidden;
				ButtonConfigure.Visibility = Visibility.Hidden;
				Configure.IsActive = IsActive;
				Configure.CameraIPAddress = CameraIPAddress;
				Configure.CameraViscaAddress = CameraViscaAddress;
				Configure.Open();
			}

			public void ConfigureEnd(bool save)
			{
				ButtonConfigure.Visibility = Visibility.Visible;
				// On cancel the panel's values are dropped, and the previous settings decide the
				// control's visibility and whether it restarts.
				if (save)
				{
					IsActive = Configure.IsActive;
					CameraIPAddress = Configure.CameraIPAddress;
					CameraViscaAddress = Configure.CameraViscaAddress;
				}
				Control.Visibility = IsActive ? Visibility.Visible : Visibility.Hidden;
				Start();
			}

			public void Start()
			{
				if (IsActive)
					Control.Start(CameraIPAddress, CameraViscaAddress + 1);
			}

			public void Stop()
			{
				Configure.Close();
				Control.Stop();
			}

		}

		private enum ConnectionState
		{
			ReadyToConnect,
			Connecting,
			Connected,
			Error
		}

		private struct MultiViewLabel
		{
			public bool initialized;
			public int x;
			public int y;
			public int width;
			public int height;
			public int font_size;
			public string label;
			public string font_face;
			public string font_weight;
			public string color;
			public string background;
		}

		private struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			/// <summary>
			/// ByValTStr embeds fixed-length character buffers of 260 and 80, so the marshalled
			/// layout matches the Win32 structure.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}
	}
}
