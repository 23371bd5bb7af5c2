/*
 * Checks that the output and source settings objects raise Modified with their own index only on a
 * real change, and that an HDMI output reports 4K only when its format crosses into or out of 4K.
 */
using System.Collections.Generic;
using SwitcherControl;
using Xunit;

public class ControlItemSettingsTests
{
	[Fact]
	public void EditingASettingRaisesModifiedWithItsIndex()
	{
		var indexes = new List<int>();
		var output = new ControlItemOutputSettings(4, "OUTPUT 5", ControlItemOutputSettings.OutputType.SDI);
		var input = new ControlItemSourceSettings(7, "IN 8", true);
		output.Modified += (sender, e) => indexes.Add(e.Index);
		input.Modified += (sender, e) => indexes.Add(e.Index);

		output.AudioGroupPair = (int)ControlItemOutputSettings.AudioGroup.Pair_7_8;
		input.HDMIMode = (int)ControlItemSourceSettings.HDMIStandard.HDMIB;
		// Assigning HDMIMode the value it already holds must raise nothing, so index 7 appears
		// once in the expected list.
		input.HDMIMode = (int)ControlItemSourceSettings.HDMIStandard.HDMIB;

		Assert.Equal(new[] { 4, 7 }, indexes);
	}

	[Fact]
	public void HDMIOutputReports4KOnlyWhenEnteringOrLeavingIt()
	{
		var changes = new List<(int, bool)>();
		var hdmi = new ControlItemOutputSettings(3, "OUTPUT 4", ControlItemOutputSettings.OutputType.HDMI);
		hdmi.HDMIVideoModeChanged += (sender, e) => changes.Add((e.Index, e.Set4K));

		// Of these three format changes, only two cross the 4K boundary, giving one true and then
		// one false for index 3.
		hdmi.VideoFormat = 1;
		hdmi.VideoFormat = 2;
		hdmi.VideoFormat = 0;

		Assert.Equal(new[] { (3, true), (3, false) }, changes);
	}
}
