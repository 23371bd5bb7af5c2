using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace SwitcherControl
{
	/// <summary>
	/// A named list of clips with its playout settings and schedule. The library file holds one
	/// Playlist element per playlist; a *.playlist file holds one as its root. Durations and
	/// positions are in tenths of a second.
	/// </summary>
	public partial class Playlist : ICloneable
	{
		public ObservableCollection<PlaylistItem> Items { get; private set; } = new ObservableCollection<PlaylistItem>();
		public string Name { get; set; }
		public bool Loop { get; set; }
		/// <summary>
		/// Index of the switcher button (0..7) that loads this playlist.
		/// </summary>
		public int SwitcherButton { get; set; }
		/// <summary>
		/// The thumbnail file of the clip chosen as the playlist's picture, null if none.
		/// </summary>
		public string ThumbnailFileName { get; private set; }

		/// <summary>
		/// Index of the cued clip in Items, -1 for none.
		/// </summary>
		public int CurrentClipIndex { get; set; } = -1;
		public int CurrentClipPosition { get; set; }

		#region Schedule
		public bool IsScheduledTime { get; set; }
		public DateTime ScheduleStartTime { get; set; }
		public bool _IsScheduledRepeat;
		public int _ScheduleRepeatTimeSec;
		public bool _IsScheduledDaily;
		/// <summary>
		/// Days of a daily schedule: bit0 Monday .. bit6 Sunday.
		/// </summary>
		public int _ScheduleDaysMask;
		public bool _IsDeleteAfterStart;
		#endregion

		public bool _IsSkippedOnPrevNext;

		public Playlist()
		{
			Name = Properties.Resources.String_Newplaylist;
			ScheduleStartTime = DateTime.Today;
		}

		/// <summary>
		/// Reads a playlist written by ToXML. Only the clips' Name, MRL and Duration are required;
		/// a thumbnail without folder is one of the data folder.
		/// </summary>
		public Playlist(XmlNode node)
		{
			Name = node.Attributes["Name"].Value;
			Loop = XmlConvert.ToBoolean(ReadAttribute(node, "Loop", "false"));
			SwitcherButton = XmlConvert.ToInt32(ReadAttribute(node, "SwitcherButton", "0"));
			_IsSkippedOnPrevNext = XmlConvert.ToBoolean(ReadAttribute(node, "SkipOnPrevNext", "false"));
			string thumbnail = ReadAttribute(node, "Thumbnail", null);
			ThumbnailFileName = thumbnail == null ? null : Path.Combine(MainWindow.LocalApplicationDataFolder, thumbnail);

			IsScheduledTime = XmlConvert.ToBoolean(ReadAttribute(node, "StartOn", "false"));
			string start = ReadAttribute(node, "StartTime", null);
			ScheduleStartTime = start == null ? DateTime.Today : DateTime.ParseExact(start, "s", CultureInfo.InvariantCulture);
			_IsScheduledRepeat = XmlConvert.ToBoolean(ReadAttribute(node, "Repeat", "false"));
			_ScheduleRepeatTimeSec = XmlConvert.ToInt32(ReadAttribute(node, "RepeatSeconds", "0"));
			_IsScheduledDaily = XmlConvert.ToBoolean(ReadAttribute(node, "Daily", "false"));
			_ScheduleDaysMask = XmlConvert.ToInt32(ReadAttribute(node, "Days", "0"));
			_IsDeleteAfterStart = XmlConvert.ToBoolean(ReadAttribute(node, "DeleteAfterStart", "false"));

			foreach (XmlNode clipNode in node.SelectNodes("Clip"))
			{
				Items.Add(new PlaylistItem(clipNode));
			}
			Arrange();
		}

		internal static string ReadAttribute(XmlNode node, string name, string defaultValue)
		{
			XmlAttribute attribute = node.Attributes[name];
			return attribute == null ? defaultValue : attribute.Value;
		}

		/// <summary>
		/// Writes the Playlist element. An export (a *.playlist file) names thumbnails without the
		/// folder, so they are found in the data folder of the computer that reads it.
		/// </summary>
		public void ToXML(XmlTextWriter xmlWriter, bool export)
		{
			xmlWriter.WriteStartElement("Playlist");
			xmlWriter.WriteAttributeString("Name", Name);
			xmlWriter.WriteAttributeString("Loop", XmlConvert.ToString(Loop));
			xmlWriter.WriteAttributeString("SwitcherButton", XmlConvert.ToString(SwitcherButton));
			xmlWriter.WriteAttributeString("SkipOnPrevNext", XmlConvert.ToString(_IsSkippedOnPrevNext));
			if (ThumbnailFileName != null)
			{
				xmlWriter.WriteAttributeString("Thumbnail", export ? Path.GetFileName(ThumbnailFileName) : ThumbnailFileName);
			}
			xmlWriter.WriteAttributeString("StartOn", XmlConvert.ToString(IsScheduledTime));
			xmlWriter.WriteAttributeString("StartTime", ScheduleStartTime.ToString("s", CultureInfo.InvariantCulture));
			xmlWriter.WriteAttributeString("Repeat", XmlConvert.ToString(_IsScheduledRepeat));
			xmlWriter.WriteAttributeString("RepeatSeconds", XmlConvert.ToString(_ScheduleRepeatTimeSec));
			xmlWriter.WriteAttributeString("Daily", XmlConvert.ToString(_IsScheduledDaily));
			xmlWriter.WriteAttributeString("Days", XmlConvert.ToString(_ScheduleDaysMask));
			xmlWriter.WriteAttributeString("DeleteAfterStart", XmlConvert.ToString(_IsDeleteAfterStart));
			foreach (PlaylistItem item in Items)
			{
				item.ToXML(xmlWriter, export);
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// A copy with copies of the clips, so playing or editing it leaves this one as it is.
		/// </summary>
		public object Clone()
		{
			Playlist playlist = (Playlist)MemberwiseClone();
			playlist.Items = new ObservableCollection<PlaylistItem>(Items.Select(item => item.Copy()));
			return playlist;
		}

		/// <summary>
		/// Sum of the clips' durations.
		/// </summary>
		public int Duration
		{
			get { return Items.Sum(item => item.Duration); }
		}

		/// <summary>
		/// Time played in the playlist: the clips before the current one and the current clip's
		/// position; 0 with no current clip.
		/// </summary>
		public int PlaylistPosition
		{
			get { return CurrentClipIndex < 0 ? 0 : Items.Take(CurrentClipIndex).Sum(item => item.Duration) + CurrentClipPosition; }
		}

		/// <summary>
		/// True in the second the playlist is due (time is in whole seconds, checked once a second):
		/// at its start time; with repeat, then every _ScheduleRepeatTimeSec seconds; daily, at the
		/// start's time of day on the days of _ScheduleDaysMask from the start on.
		/// </summary>
		public bool CheckSchedule(DateTime time)
		{
			DateTime start = ScheduleStartTime.AddTicks(-(ScheduleStartTime.Ticks % TimeSpan.TicksPerSecond));
			if (!IsScheduledTime || time < start)
			{
				return false;
			}
			if (_IsScheduledRepeat && _ScheduleRepeatTimeSec > 0)
			{
				return (long)(time - start).TotalSeconds % _ScheduleRepeatTimeSec == 0;
			}
			if (_IsScheduledDaily)
			{
				// DayOfWeek counts from Sunday (0); the mask from Monday (bit0).
				return time.TimeOfDay == start.TimeOfDay && (_ScheduleDaysMask & (1 << ((int)time.DayOfWeek + 6) % 7)) != 0;
			}
			return time == start;
		}

		/// <summary>
		/// Clips can be cued only while the output is on.
		/// </summary>
		public void CanCue(bool isOutputActive)
		{
			foreach (PlaylistItem item in Items)
			{
				item.CanCue = isOutputActive;
			}
		}

		#region Item editing
		public void AddItem(PlaylistItem item)
		{
			Edit(() => Items.Add(item));
		}

		public void InsertItem(PlaylistItem item, int index)
		{
			Edit(() => Items.Insert(index, item));
		}

		public void ReplaceItem(int index, PlaylistItem item)
		{
			Edit(() => Items[index] = item);
		}

		public void RemoveItem(int index)
		{
			Edit(() => Items.RemoveAt(index));
		}

		public void MoveItemUp(int index)
		{
			if (index > 0)
			{
				Edit(() => Items.Move(index, index - 1));
			}
		}

		public void MoveItemDown(int index)
		{
			if (index < Items.Count - 1)
			{
				Edit(() => Items.Move(index, index + 1));
			}
		}

		public void SwapItems(int index1, int index2)
		{
			int first = Math.Min(index1, index2);
			int second = Math.Max(index1, index2);
			if (first != second)
			{
				// The first clip goes to the second's place, which moves the second one up to first + 1.
				Edit(() => { Items.Move(first, second); Items.Move(second - 1, first); });
			}
		}

		public void MoveItemToEnd(int index)
		{
			Edit(() => Items.Move(index, Items.Count - 1));
		}

		/// <summary>
		/// Applies a change to Items, keeps CurrentClipIndex on the current clip (-1 once it is
		/// gone) and renumbers the clips.
		/// </summary>
		private void Edit(Action change)
		{
			PlaylistItem currentClip = CurrentClipIndex >= 0 && CurrentClipIndex < Items.Count ? Items[CurrentClipIndex] : null;
			change();
			CurrentClipIndex = currentClip == null ? -1 : Items.IndexOf(currentClip);
			Arrange();
		}

		/// <summary>
		/// Sets each clip's Index to its place in Items.
		/// </summary>
		public void Arrange()
		{
			for (int i = 0; i < Items.Count; i++)
			{
				Items[i].Index = i;
			}
		}
		#endregion

		#region Thumbnails
		public void SetPlaylistThumbnail(PlaylistItem item)
		{
			ThumbnailFileName = item.ThumbnailFileName;
		}

		/// <summary>
		/// Refreshes every clip that shows the thumbnail file just written for item.
		/// </summary>
		public void UpdateThumbnails(PlaylistItem item)
		{
			foreach (PlaylistItem each in Items)
			{
				if (each.ThumbnailFileName == item.ThumbnailFileName)
				{
					each.UpdateThumbnail();
				}
			}
		}
		#endregion
	}
}
