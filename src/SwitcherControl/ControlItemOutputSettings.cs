using System;

namespace SwitcherControl
{
	/// <summary>
	/// One output of the switcher in the output settings tab. The int properties hold the raw values
	/// of the enums below.
	/// </summary>
	public class ControlItemOutputSettings : ControlItemSetting
	{
		public enum OutputType { SDI, SDI_Extended, HDMI }
		public enum VideoFormatSDI { I720p50 }
		public enum VideoFormatSDIExtended { I1080p30 }
		public enum VideoFormatHDMI { I720p50, I24pSCALED }
		public enum AudioGroup { Pair_1_2, Pair_7_8 }
		public enum AudioDynamic { Range_12dB, Range_Off }

		/// <summary>
		/// VideoFormat value of an HDMI output in 4K mode.
		/// </summary>
		internal const int VideoFormatHDMI4K = 1;

		public class HDMIVideoModeChangedEventArgs : EventArgs
		{
			public int Index { get; private set; }
			public bool Set4K { get; private set; }

			public HDMIVideoModeChangedEventArgs(int index, bool set4K)
			{
				Index = index;
				Set4K = set4K;
			}
		}

		/// <summary>
		/// Raised when an HDMI output's format moves into or out of 4K.
		/// </summary>
		public event EventHandler<HDMIVideoModeChangedEventArgs> HDMIVideoModeChanged;

		public string Name { get; private set; }
		public OutputType Type { get; private set; }

		private int _videoFormat;
		private int _audioGroupPair;
		private int _audioDynamicRange;

		public ControlItemOutputSettings(int index, string name, OutputType type)
			: base(index)
		{
			Name = name;
			Type = type;
		}

		public int VideoFormat
		{
			get { return _videoFormat; }
			set
			{
				bool was4K = _videoFormat == VideoFormatHDMI4K;
				if (Set(ref _videoFormat, value) && Type == OutputType.HDMI && was4K != (value == VideoFormatHDMI4K))
					HDMIVideoModeChanged?.Invoke(this, new HDMIVideoModeChangedEventArgs(Index, !was4K));
			}
		}

		public int AudioGroupPair
		{
			get { return _audioGroupPair; }
			set { Set(ref _audioGroupPair, value); }
		}

		public int AudioDynamicRange
		{
			get { return _audioDynamicRange; }
			set { Set(ref _audioDynamicRange, value); }
		}
	}
}
