using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace SwitcherControl
{
	/// <summary>
	/// One clip of a playlist: a video file, a network stream or a URL. Durations and positions are
	/// in tenths of a second.
	/// </summary>
	public partial class PlaylistItem : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private int _Duration;
		private int _Index;
		private bool _IsError;
		private bool _CanCue;

		/// <summary>
		/// A file clip, or a stream when the MRL names a protocol (udp://@239.0.0.1:1234).
		/// </summary>
		public PlaylistItem(string name, string mrl, int duration)
		{
			Name = name;
			MRL = mrl;
			_Duration = duration;
			IsStream = mrl.Contains("://");
			ThumbnailFileName = GetThumbnailFileNameFromMRL(mrl);
		}

		/// <summary>
		/// A URL clip, played through the media list player. Duration 0 is filled in when it is added.
		/// </summary>
		public PlaylistItem(string name, int duration, string url) : this(name, url, duration)
		{
			IsStream = true;
			IsURL = true;
		}

		public string Name { get; private set; }
		public string MRL { get; private set; }
		public bool IsStream { get; private set; }
		public bool IsURL { get; private set; }
		public string ThumbnailFileName { get; private set; }

		public int Duration
		{
			get { return _Duration; }
			set { _Duration = value; OnPropertyChanged("Duration"); }
		}

		/// <summary>
		/// Position in its playlist, kept by Playlist.Arrange.
		/// </summary>
		public int Index
		{
			get { return _Index; }
			set { _Index = value; OnPropertyChanged("Index"); }
		}

		/// <summary>
		/// Set when the player failed on this clip; cleared when it is cued again.
		/// </summary>
		public bool IsError
		{
			get { return _IsError; }
			set { _IsError = value; OnPropertyChanged("IsError"); }
		}

		/// <summary>
		/// Set by Playlist.CanCue: the clip can be cued only while the output is on.
		/// </summary>
		public bool CanCue
		{
			get { return _CanCue; }
			set { _CanCue = value; OnPropertyChanged("CanCue"); }
		}

		/// <summary>
		/// Reads a clip written by ToXML. Only Name, MRL and Duration are required; without
		/// Thumbnail the clip gets the one its MRL names, one without folder is in the data folder.
		/// </summary>
		internal PlaylistItem(XmlNode node) : this(node.Attributes["Name"].Value, node.Attributes["MRL"].Value, XmlConvert.ToInt32(node.Attributes["Duration"].Value))
		{
			IsStream = XmlConvert.ToBoolean(Playlist.ReadAttribute(node, "Stream", XmlConvert.ToString(IsStream)));
			IsURL = XmlConvert.ToBoolean(Playlist.ReadAttribute(node, "URL", "false"));
			ThumbnailFileName = Path.Combine(MainWindow.LocalApplicationDataFolder, Playlist.ReadAttribute(node, "Thumbnail", ThumbnailFileName));
		}

		/// <summary>
		/// An export names the thumbnail without its folder (see Playlist.ToXML).
		/// </summary>
		internal void ToXML(XmlTextWriter xmlWriter, bool export)
		{
			xmlWriter.WriteStartElement("Clip");
			xmlWriter.WriteAttributeString("Name", Name);
			xmlWriter.WriteAttributeString("MRL", MRL);
			xmlWriter.WriteAttributeString("Duration", XmlConvert.ToString(Duration));
			xmlWriter.WriteAttributeString("Stream", XmlConvert.ToString(IsStream));
			xmlWriter.WriteAttributeString("URL", XmlConvert.ToString(IsURL));
			xmlWriter.WriteAttributeString("Thumbnail", export ? Path.GetFileName(ThumbnailFileName) : ThumbnailFileName);
			xmlWriter.WriteEndElement();
		}

		internal PlaylistItem Copy()
		{
			PlaylistItem item = (PlaylistItem)MemberwiseClone();
			item.PropertyChanged = null;
			return item;
		}

		/// <summary>
		/// Tells the bound views that the thumbnail file was written again.
		/// </summary>
		internal void UpdateThumbnail()
		{
			OnPropertyChanged("ThumbnailFileName");
			OnPropertyChanged("Thumbnail");
		}

		/// <summary>
		/// The clip's snapshot in the data folder, named after a hash of its MRL so each clip keeps
		/// one thumbnail file.
		/// </summary>
		public static string GetThumbnailFileNameFromMRL(string mrl)
		{
			using (MD5 md5 = MD5.Create())
			{
				return MainWindow.LocalApplicationDataFolder + "clip_" + BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(mrl))).Replace("-", "") + ".png";
			}
		}

		/// <summary>
		/// Tenths of a second as h:mm:ss.t, e.g. 36005 gives 1:00:00.5.
		/// </summary>
		public static string FormatDuration(int duration)
		{
			return string.Format("{0}:{1:00}:{2:00}.{3}", duration / 36000, duration / 600 % 60, duration / 10 % 60, duration % 10);
		}

		public static string EmptyDuration()
		{
			return "-:--:--.-";
		}
	}
}
