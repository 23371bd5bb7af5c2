// Stand-in for the picture-in-picture objects the switcher's connection library hands out: two PiP
// controls, each with four presets of four windows. A preset is saved to and loaded from a
// *.pip_preset file (XML of its windows).
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace SwitcherConnection
{
	public class PipControl
	{
		public int PresetNo { get; set; }
		public bool Enabled { get; set; }
		/// <summary>
		/// Source shown behind the windows; the two PiPs may not share one while both are enabled.
		/// </summary>
		public int Background { get; set; }
		public PipPreset[] Presets { get; private set; } = Enumerable.Range(0, 4).Select(i => new PipPreset()).ToArray();

		internal PipControl Copy()
		{
			var copy = new PipControl();
			copy.CopyFrom(this);
			return copy;
		}

		internal void CopyFrom(PipControl control)
		{
			PresetNo = control.PresetNo;
			Enabled = control.Enabled;
			Background = control.Background;
			for (int i = 0; i < Presets.Length; i++)
				Presets[i].CopyFrom(control.Presets[i]);
		}
	}

	public class PipPreset
	{
		public PipPresetWindow[] Windows { get; set; } = Enumerable.Range(0, 4).Select(i => new PipPresetWindow()).ToArray();

		public void SaveToFile(string fileName)
		{
			using (var stream = File.Create(fileName))
				new XmlSerializer(typeof(PipPreset)).Serialize(stream, this);
		}

		/// <summary>
		/// A missing file leaves the preset as it is.
		/// </summary>
		public void LoadFromFile(string fileName)
		{
			if (!File.Exists(fileName))
				return;
			using (var stream = File.OpenRead(fileName))
				CopyFrom((PipPreset)new XmlSerializer(typeof(PipPreset)).Deserialize(stream));
		}

		public void CopyFrom(PipPreset preset)
		{
			Windows = preset.Windows.Select(window => window.Copy()).ToArray();
		}
	}

	public partial class PipPresetWindow
	{
		public int Input { get; set; }
		/// <summary>
		/// 0 means no border; BorderWidthPrev keeps the width to restore when the border is turned on.
		/// </summary>
		public int BorderWidth { get; set; }
		public int BorderWidthPrev { get; set; }
		public int BorderPaletteIndex { get; set; }

		internal PipPresetWindow Copy()
		{
			return (PipPresetWindow)MemberwiseClone();
		}
	}
}
