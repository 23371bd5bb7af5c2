namespace SwitcherControl
{
	/// <summary>
	/// One input of the switcher in the source settings tab. Type and HDMIMode apply only to an input
	/// that can be switched between SDI and HDMI.
	/// </summary>
	public class ControlItemSourceSettings : ControlItemSetting
	{
		public enum SourceType { SDI, HDMI }
		public enum VideoFormatSDI { I720pDVENT }
		public enum VideoFormatHDMI { I720pDVENT }
		public enum HDMIStandard { HDMIA, HDMIB }

		public string Name { get; private set; }
		public bool IsSwitchable { get; private set; }

		private int _videoFormat;
		private int _type;
		private int _hdmiMode;

		public ControlItemSourceSettings(int index, string name, bool isSwitchable)
			: base(index)
		{
			Name = name;
			IsSwitchable = isSwitchable;
		}

		public int VideoFormat
		{
			get { return _videoFormat; }
			set { Set(ref _videoFormat, value); }
		}

		public int Type
		{
			get { return _type; }
			set { Set(ref _type, value); }
		}

		public int HDMIMode
		{
			get { return _hdmiMode; }
			set { Set(ref _hdmiMode, value); }
		}
	}
}
