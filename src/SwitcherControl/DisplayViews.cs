/*
 * Supplies fixed sample collections for image slots, image file lists, output settings and source
 * settings. Each class exposes only an Items getter, and that getter builds a new hard-coded array
 * on every read, with no shared state and no required call order. Slot labels count from one. One
 * slot in each slot set is shown as loading at 80 percent. The settings arrays mix SDI, extended
 * SDI and HDMI entries, so several kinds appear side by side.
 */
using System.Windows;
using System.Windows.Controls;

namespace SwitcherControl
{
	/// <summary>
	/// Sample still-image slots. The class holds no state, so every instance yields the same data.
	/// </summary>
	public class DesignViewMediaStills
	{
		public DesignViewMediaStills()
		{ }

		/// <summary>
		/// Builds ten slots whose index runs 0 to 9 while the label runs "1" to "10", so index 4 is
		/// labelled "5". The array is new on every read, so changes made to it are gone on the next
		/// get.
		/// </summary>
		public ControlItemImageSlot[] Items
		{
			get
			{
				ControlItemImageSlot[] itemSlot = new ControlItemImageSlot[10];
				for (int index = 0; index < 10; ++index)
					itemSlot[index] = new ControlItemImageSlot(index, (index + 1).ToString(), false, false);
				// Only the second slot (index 1) is put into a loading state at 80 percent, so the
				// list shows one in-progress item among finished ones.
				itemSlot[1].IsLoading = true;
				itemSlot[1].LoadPercent = 80;
				return itemSlot;
			}
		}
	}

	/// <summary>
	/// Logo variant of the slot samples: fifteen slots, created with true as the third constructor
	/// argument where the stills set passes false.
	/// </summary>
	public class DesignViewMediaLogo
	{
		public DesignViewMediaLogo()
		{ }

		public ControlItemImageSlot[] Items
		{
			get
			{
				ControlItemImageSlot[] itemSlot = new ControlItemImageSlot[15];
				for (int index = 0; index < 15; ++index)
					itemSlot[index] = new ControlItemImageSlot(index, (index + 1).ToString(), true, false);
				// Here the third slot, index 2, carries the loading state at 80 percent.
				itemSlot[2].IsLoading = true;
				itemSlot[2].LoadPercent = 80;
				return itemSlot;
			}
		}
	}

	public class DesignViewMediaFilesStills
	{
		public DesignViewMediaFilesStills()
		{ }

		/// <summary>
		/// Returns two file entries that share one folder and differ only in file name; the array
		/// is rebuilt on each read.
		/// </summary>
		public ListViewItemFileImageStills[] Items
		{
			get
			{
				ListViewItemFileImageStills[] itemFileImages = new ListViewItemFileImageStills[2];
				itemFileImages[0] = new ListViewItemFileImageStills(@"C:\Projects\CALRENIA\SwitcherControl_CALRENIA-958\SwitcherControl\DesignView", "1920x1080.jpg");
				itemFileImages[1] = new ListViewItemFileImageStills(@"C:\Projects\CALRENIA\SwitcherControl_CALRENIA-958\SwitcherControl\DesignView", "media_789bb9d8.png");
				return itemFileImages;
			}
		}
	}

	public class DesignViewMediaFilesLogo
	{
		public DesignViewMediaFilesLogo()
		{ }

		/// <summary>
		/// Same two-entry shape as the stills file list, built with the logo item type and its own
		/// first file name.
		/// </summary>
		public ListViewItemFileImageLogo[] Items
		{
			get
			{
				ListViewItemFileImageLogo[] itemFileImages = new ListViewItemFileImageLogo[2];
				itemFileImages[0] = new ListViewItemFileImageLogo(@"C:\Projects\CALRENIA\SwitcherControl_CALRENIA-958\SwitcherControl\DesignView", "Animated_PNG_example_bouncing_beach_ball.png");
				itemFileImages[1] = new ListViewItemFileImageLogo(@"C:\Projects\CALRENIA\SwitcherControl_CALRENIA-958\SwitcherControl\DesignView", "media_789bb9d8.png");
				return itemFileImages;
			}
		}
	}

	public class DesignViewControlItemOutputSettings
	{
		public DesignViewControlItemOutputSettings()
		{ }

		/// <summary>
		/// Five output entries: one SDI, one extended SDI and three HDMI. Each enum value is cast
		/// to int because format, audio pair and dynamic range are assigned as plain integers.
		/// </summary>
		public ControlItemOutputSettings[] Items
		{
			get
			{
				ControlItemOutputSettings[] controlItem = new ControlItemOutputSettings[5];

				controlItem[0] = new ControlItemOutputSettings(0, "OUTPUT 1", ControlItemOutputSettings.OutputType.SDI);
				controlItem[0].VideoFormat = (int)ControlItemOutputSettings.VideoFormatSDI.I720p50;
				controlItem[0].AudioGroupPair = (int)ControlItemOutputSettings.AudioGroup.Pair_1_2;
				controlItem[0].AudioDynamicRange = (int)ControlItemOutputSettings.AudioDynamic.Range_12dB;

				// Extended SDI entries take their format from the separate VideoFormatSDIExtended
				// enum, so its numbering need not match the plain SDI enum.
				controlItem[1] = new ControlItemOutputSettings(1, "OUTPUT 2", ControlItemOutputSettings.OutputType.SDI_Extended);
				controlItem[1].VideoFormat = (int)ControlItemOutputSettings.VideoFormatSDIExtended.I1080p30;
				controlItem[1].AudioGroupPair = (int)ControlItemOutputSettings.AudioGroup.Pair_7_8;
				controlItem[1].AudioDynamicRange = (int)ControlItemOutputSettings.AudioDynamic.Range_Off;

				controlItem[2] = new ControlItemOutputSettings(2, "OUTPUT 3", ControlItemOutputSettings.OutputType.HDMI);
				controlItem[2].VideoFormat = (int)ControlItemOutputSettings.VideoFormatHDMI.I720p50;
				controlItem[2].AudioGroupPair = (int)ControlItemOutputSettings.AudioGroup.Pair_7_8;
				controlItem[2].AudioDynamicRange = (int)ControlItemOutputSettings.AudioDynamic.Range_Off;

				controlItem[3] = new ControlItemOutputSettings(3, "OUTPUT 4", ControlItemOutputSettings.OutputType.HDMI);
				controlItem[3].VideoFormat = (int)ControlItemOutputSettings.VideoFormatHDMI.I24pSCALED;
				controlItem[3].AudioGroupPair = (int)ControlItemOutputSettings.AudioGroup.Pair_7_8;
				controlItem[3].AudioDynamicRange = (int)ControlItemOutputSettings.AudioDynamic.Range_Off;

				controlItem[4] = new ControlItemOutputSettings(3, "OUTPUT 5", ControlItemOutputSettings.OutputType.HDMI);
				controlItem[4].VideoFormat = (int)ControlItemOutputSettings.VideoFormatHDMI.I720p50;
				controlItem[4].AudioGroupPair = (int)ControlItemOutputSettings.AudioGroup.Pair_7_8;
				controlItem[4].AudioDynamicRange = (int)ControlItemOutputSettings.AudioDynamic.Range_Off;

				return controlItem;
			}
		}
	}

	public class DesignViewControlItemSourceSettings
	{
		public DesignViewControlItemSourceSettings()
		{ }

		/// <summary>
		/// Five inputs labelled "IN 1" to "IN 5". Only the entries constructed with true as the
		/// third argument also get Type and HDMIMode set.
		/// </summary>
		public ControlItemSourceSettings[] Items
		{
			get
			{
				ControlItemSourceSettings[] controlItemSourceSettings = new ControlItemSourceSettings[5];
				controlItemSourceSettings[0] = new ControlItemSourceSettings(0, "IN 1", false);
				controlItemSourceSettings[0].VideoFormat = (int)ControlItemSourceSettings.VideoFormatSDI.I720pDVENT;
				controlItemSourceSettings[1] = new ControlItemSourceSettings(1, "IN 2", false);
				controlItemSourceSettings[1].VideoFormat = (int)ControlItemSourceSettings.VideoFormatSDI.I720pDVENT;
				controlItemSourceSettings[2] = new ControlItemSourceSettings(2, "IN 3", true);
				controlItemSourceSettings[2].Type = (int)ControlItemSourceSettings.SourceType.SDI;
				controlItemSourceSettings[2].VideoFormat = (int)ControlItemSourceSettings.VideoFormatSDI.I720pDVENT;
				controlItemSourceSettings[2].HDMIMode = (int)ControlItemSourceSettings.HDMIStandard.HDMIA;
				controlItemSourceSettings[3] = new ControlItemSourceSettings(3, "IN 4", true);
				// Input 4 is typed HDMI, so its format comes from VideoFormatHDMI, and its HDMI
				// mode differs from input 3's.
				controlItemSourceSettings[3].Type = (int)ControlItemSourceSettings.SourceType.HDMI;
				controlItemSourceSettings[3].VideoFormat = (int)ControlItemSourceSettings.VideoFormatHDMI.I720pDVENT;
				controlItemSourceSettings[3].HDMIMode = (int)ControlItemSourceSettings.HDMIStandard.HDMIB;
				controlItemSourceSettings[4] = new ControlItemSourceSettings(4, "IN 5", false);
				controlItemSourceSettings[4].VideoFormat = 3;
				return controlItemSourceSettings;
			}
		}
	}
}
