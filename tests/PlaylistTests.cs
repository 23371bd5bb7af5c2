/*
 * Tests the Playlist model's XML round trip, its schedule checks, its item editing and its
 * duration text, plus VideoFiles' extension checks. Read and WriteAndRead build a Playlist from
 * its XML element, as it would be loaded from a file. Order checks that each clip's Index equals
 * its place after every edit. The schedule tests pass fixed DateTimes to CheckSchedule, so no
 * result depends on the clock.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using SwitcherControl;
using Xunit;

namespace SwitcherControl
{
	/// <summary>
	/// The data folder the playlist model names its thumbnails under; the real window is WPF.
	/// </summary>
	public partial class MainWindow
	{
		/// <summary>
		/// The path is the temp folder plus PlayoutHDMI, with a trailing separator.
		/// </summary>
		public static string LocalApplicationDataFolder => Path.Combine(Path.GetTempPath(), "PlayoutHDMI") + Path.DirectorySeparatorChar;
	}
}

public class PlaylistTests
{
	static Playlist Read(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		// SelectSingleNode returns null when the root element is not Playlist.
		return new Playlist(doc.SelectSingleNode("Playlist"));
	}

	/// <summary>
	/// Writes as MainWindow does: the library inside Playlists, an export as the root.
	/// </summary>
	static Playlist WriteAndRead(Playlist playlist, bool export)
	{
		StringWriter text = new StringWriter();
		XmlTextWriter xmlWriter = new XmlTextWriter(text);
		xmlWriter.WriteStartDocument();
		// A library file wraps the playlist in a Playlists element, while an export writes it as
		// the root, which is why the read-back path differs for each.
		if (!export) { xmlWriter.WriteStartElement("Playlists"); }
		playlist.ToXML(xmlWriter, export);
		if (!export) { xmlWriter.WriteEndElement(); }
		xmlWriter.WriteEndDocument();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text.ToString());
		return new Playlist(export ? doc.SelectSingleNode("Playlist") : doc.SelectSingleNode("Playlists").SelectSingleNode("Playlist"));
	}

	/// <summary>
	/// Clip names in order, checking that each clip's Index is its place.
	/// </summary>
	static string Order(Playlist playlist)
	{
		// Each Index is asserted before the names are joined, giving text such as "ABCD".
		for (int i = 0; i < playlist.Items.Count; i++) { Assert.Equal(i, playlist.Items[i].Index); }
		return string.Concat(playlist.Items.Select(item => item.Name));
	}

	[Fact]
	public void LibraryAndExportFiles_KeepEveryValue()
	{
		Playlist playlist = Read("<Playlist Name=\"Evening\"/>");
		playlist.AddItem(new PlaylistItem("Intro", @"C:\clips\intro.mp4", 905));
		playlist.AddItem(new PlaylistItem("Feed", "udp://@239.0.0.1:1234", 36000));
		// This constructor takes the duration second and the URL last, here with a duration of 0.
		playlist.AddItem(new PlaylistItem("URL", 0, "http://example.invalid/live.m3u8"));
		playlist.Loop = true;
		playlist.SwitcherButton = 3;
		playlist._IsSkippedOnPrevNext = true;
		// The playlist's thumbnail comes from the second clip, so the read-back value must equal
		// Items[1].ThumbnailFileName.
		playlist.SetPlaylistThumbnail(playlist.Items[1]);
		playlist.IsScheduledTime = true;
		playlist.ScheduleStartTime = new DateTime(2026, 12, 14, 20, 30, 15);
		playlist._IsScheduledRepeat = true;
		playlist._ScheduleRepeatTimeSec = 5400;
		playlist._IsScheduledDaily = true;
		playlist._ScheduleDaysMask = 0x45;
		playlist._IsDeleteAfterStart = true;

		// The same playlist goes through both the library form and the export form, and each must
		// keep every value.
		foreach (bool export in new[] { false, true })
		{
			Playlist read = WriteAndRead(playlist, export);
			Assert.Equal(("Evening", true, 3, true, playlist.Items[1].ThumbnailFileName),
				(read.Name, read.Loop, read.SwitcherButton, read._IsSkippedOnPrevNext, read.ThumbnailFileName));
			Assert.Equal((true, playlist.ScheduleStartTime, true, 5400, true, 0x45, true),
				(read.IsScheduledTime, read.ScheduleStartTime, read._IsScheduledRepeat, read._ScheduleRepeatTimeSec, read._IsScheduledDaily, read._ScheduleDaysMask, read._IsDeleteAfterStart));
			Assert.Equal(playlist.Items.Select(item => (item.Name, item.MRL, item.Duration, item.IsStream, item.IsURL, item.ThumbnailFileName, item.Index)),
				read.Items.Select(item => (item.Name, item.MRL, item.Duration, item.IsStream, item.IsURL, item.ThumbnailFileName, item.Index)));
		}
		// A file path is neither a stream nor a URL, a udp address is a stream only, and an http
		// address is both.
		Assert.Equal(new[] { (false, false), (true, false), (true, true) }, playlist.Items.Select(item => (item.IsStream, item.IsURL)));
	}

	[Fact]
	public void FileFromElsewhere_NeedsOnlyClipNameMrlAndDuration()
	{
		// The element has no schedule attributes, no clip index and no thumbnail, only a clip's
		// name, MRL and duration.
		Playlist playlist = Read("<Playlist Name=\"Drop\"><Clip Name=\"A\" MRL=\"rtp://@239.1.1.1:5004\" Duration=\"50\"/></Playlist>");

		// The defaults are: not scheduled, no current clip (-1), and the first clip at index 0.
		Assert.Equal((false, -1, 0), (playlist.IsScheduledTime, playlist.CurrentClipIndex, playlist.Items[0].Index));
		// An rtp address counts as a stream but not a URL, and its thumbnail name comes from
		// GetThumbnailFileNameFromMRL.
		Assert.Equal((true, false, PlaylistItem.GetThumbnailFileNameFromMRL("rtp://@239.1.1.1:5004")), (playlist.Items[0].IsStream, playlist.Items[0].IsURL, playlist.Items[0].ThumbnailFileName));
		Assert.DoesNotContain("media_", playlist.Items[0].ThumbnailFileName);
	}

	[Fact]
	public void CheckSchedule_OneTimeStart_IsDueInItsSecondOnly()
	{
		// StartTime is given without StartOn, so scheduling stays off and even the exact start is
		// not due.
		Playlist playlist = Read("<Playlist Name=\"Once\" StartTime=\"2026-12-14T08:00:00\"/>");
		DateTime start = new DateTime(2026, 12, 14, 8, 0, 0);

		Assert.False(playlist.CheckSchedule(start));
		playlist.IsScheduledTime = true;
		// Once scheduling is on, only the start second itself is due, and one second before or
		// after is not.
		Assert.Equal(new[] { false, true, false }, new[] { -1, 0, 1 }.Select(s => playlist.CheckSchedule(start.AddSeconds(s))));
	}

	[Fact]
	public void CheckSchedule_Repeat_IsDueEveryIntervalFromTheStart()
	{
		Playlist playlist = Read("<Playlist Name=\"Loop\" StartOn=\"true\" StartTime=\"2026-12-14T08:00:00\" Repeat=\"true\" RepeatSeconds=\"90\"/>");
		DateTime start = new DateTime(2026, 12, 14, 8, 0, 0);

		// With a 90-second repeat: before the start is not due, 0 and 90 are due, 45 is not, and
		// 86400 is due because it equals 960 intervals.
		Assert.Equal(new[] { false, true, false, true, true }, new[] { -90, 0, 45, 90, 86400 }.Select(s => playlist.CheckSchedule(start.AddSeconds(s))));
	}

	[Fact]
	public void CheckSchedule_Daily_IsDueAtTheStartTimeOnTheMaskedDays()
	{
		// Monday, Wednesday and Sunday (bit0, bit2, bit6); 2026-12-14 is a Monday.
		Playlist playlist = Read("<Playlist Name=\"Daily\" StartOn=\"true\" StartTime=\"2026-12-14T08:00:00\" Daily=\"true\" Days=\"69\"/>");
		DateTime monday = new DateTime(2026, 12, 14, 8, 0, 0);

		// Offsets of -7 (before the start), 0 (Monday), 1 (Tuesday), 2 (Wednesday), 6 (Sunday) and
		// 7 (next Monday) give the expected results on the masked days.
		Assert.Equal(new[] { false, true, false, true, true, true }, new[] { -7, 0, 1, 2, 6, 7 }.Select(d => playlist.CheckSchedule(monday.AddDays(d))));
		// The right day one second past the start time is not due.
		Assert.False(playlist.CheckSchedule(monday.AddDays(2).AddSeconds(1)));
	}

	[Fact]
	public void ItemEditing_KeepsIndexAndTotalsOnTheCurrentClip()
	{
		Playlist playlist = Read("<Playlist Name=\"Edit\"/>");
		foreach (var (name, duration) in new[] { ("A", 100), ("B", 200), ("C", 300), ("D", 400) })
		{
			playlist.AddItem(new PlaylistItem(name, name + ".mp4", duration));
		}
		playlist.CurrentClipIndex = 2;
		playlist.CurrentClipPosition = 50;
		// The durations sum to 1000, and clip C at index 2 with position 50 gives 100 + 200 + 50 =
		// 350.
		Assert.Equal(("ABCD", 1000, 350), (Order(playlist), playlist.Duration, playlist.PlaylistPosition));

		// The clone is edited separately, and the original must keep the order ABCD.
		Playlist copy = (Playlist)playlist.Clone();
		copy.MoveItemDown(0);
		Assert.Equal(("BACD", "ABCD"), (Order(copy), Order(playlist)));

		playlist.MoveItemUp(2);
		// C moves to index 1 and the current clip follows it, so the position becomes 100 + 50 =
		// 150.
		Assert.Equal(("ACBD", 150), (Order(playlist), playlist.PlaylistPosition));
		// Moving up the first clip and moving down the last are expected to change nothing, so the
		// swap alone turns ACBD into DCBA, with C still current at 400 + 50 = 450.
		playlist.MoveItemUp(0);
		playlist.MoveItemDown(3);
		playlist.SwapItems(3, 0);
		Assert.Equal(("DCBA", 450), (Order(playlist), playlist.PlaylistPosition));
		playlist.MoveItemToEnd(0);
		playlist.InsertItem(new PlaylistItem("E", "E.mp4", 1000), 0);
		// D goes to the end and E is inserted first, so the current C sits after E at 1000 + 50 =
		// 1050, and the total is 2000.
		Assert.Equal(("ECBAD", 1050, 2000), (Order(playlist), playlist.PlaylistPosition, playlist.Duration));
		playlist.ReplaceItem(2, new PlaylistItem("F", "F.mp4", 10));
		// Replacing B (200) with F (10) makes the total 2000 - 200 + 10 = 1810, while the current
		// clip is untouched.
		Assert.Equal(("ECFAD", 1050, 1810), (Order(playlist), playlist.PlaylistPosition, playlist.Duration));
		playlist.RemoveItem(1);
		// Removing the current clip clears CurrentClipIndex to -1 and PlaylistPosition to 0.
		Assert.Equal(("EFAD", -1, 0), (Order(playlist), playlist.CurrentClipIndex, playlist.PlaylistPosition));
	}

	[Fact]
	public void FormatDuration_ShowsTenthsOfASecond()
	{
		// Durations are in tenths of a second: 905 is 90.5 s, and 36000 is one hour.
		Assert.Equal(("0:01:30.5", "1:00:00.0"), (PlaylistItem.FormatDuration(905), PlaylistItem.FormatDuration(36000)));
	}

	[Fact]
	public void VideoFiles_TellClipsAndPlaylistsByExtensionInAnyCase()
	{
		// Extensions match in any case, and a .playlist file is not a video file.
		Assert.Equal(new[] { true, true, false, false }, new[] { @"C:\v\intro.mp4", "news.M2TS", "notes.txt", "show.playlist" }.Select(VideoFiles.isVideoFile));
		Assert.Equal(new[] { true, false }, new[] { @"C:\p\Show.PLAYLIST", "show.mp4" }.Select(VideoFiles.isPlaylistFile));
	}
}
