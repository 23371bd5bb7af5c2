using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SwitcherControl
{
	/// <summary>
	/// Index of the settings item that was edited, so that only that item is sent to the switcher.
	/// </summary>
	public class SettingModifiedEventArgs : EventArgs
	{
		public int Index { get; private set; }

		public SettingModifiedEventArgs(int index)
		{
			Index = index;
		}
	}

	/// <summary>
	/// Base of the items the window binds to: a property set to a new value notifies its binding.
	/// </summary>
	public abstract class ControlItem : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Stores the value and reports the change. Returns false when the value was already held.
		/// </summary>
		protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;
			field = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			OnModified();
			return true;
		}

		protected virtual void OnModified()
		{ }
	}

	/// <summary>
	/// One settings item of the switcher (an output, an input, a palette entry...). Every edit of a
	/// bound property raises Modified with the item's index.
	/// </summary>
	public abstract class ControlItemSetting : ControlItem
	{
		public int Index { get; private set; }

		public event EventHandler<SettingModifiedEventArgs> Modified;

		protected ControlItemSetting(int index)
		{
			Index = index;
		}

		protected override void OnModified()
		{
			Modified?.Invoke(this, new SettingModifiedEventArgs(Index));
		}
	}
}
