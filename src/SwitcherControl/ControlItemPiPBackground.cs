namespace SwitcherControl
{
	/// <summary>
	/// One source in the PiP background list. IsEnabled is false while the other PiP uses it.
	/// </summary>
	public class ControlItemPiPBackground : ControlItem
	{
		public string Text { get; private set; }
		public int Value { get; private set; }

		private bool _isEnabled = true;

		public ControlItemPiPBackground(string text, int value)
		{
			Text = text;
			Value = value;
		}

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { Set(ref _isEnabled, value); }
		}
	}
}
