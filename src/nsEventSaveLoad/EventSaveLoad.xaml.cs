/*
 * A WPF user control for one numbered slot that saves or recalls an event through a two-step
 * confirmation. Init stores the slot's index, active flag and label, then UpdateControls turns the
 * saving and loading flags into control visibility. Save or Recall enters a mode that hides both
 * buttons and shows the Yes/No prompt. Yes raises Save or Load with the slot index, and No cancels
 * either mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace nsEventSaveLoad
{
    //*****************
    // Individual event control with save and recall buttons; confirmation of event label and save/recall

	public partial class EventSaveLoad : UserControl
	{
		private int     Index;
		private bool    IsActive;
		private string  Label;
		private bool    IsSaving;
		private bool    IsLoading;

        //-------------
        // Constructor

		public EventSaveLoad()
		{
			this.InitializeComponent();
		}

        //---------------------------------------------
        // Initialize with index, active state, and label

		public void Init(int index, bool isActive, string label)
		{
			Index    = index;
			IsActive = isActive;
			Label    = label;

			// The shown number is one-based, so index 2 displays "3".
			TextBlockIndex.Text = (Index + 1).ToString();
			
			if (string.IsNullOrEmpty(label))
			{
				// A null or empty label falls back to a text built from the one-based number, so
				// index 2 becomes "Event 3".
				Label = "Event " + TextBlockIndex.Text;
			}
			
			TextBoxLabelEdit.Text = Label;
			TextBoxLabelView.Text = Label;

			IsSaving = false;
			IsLoading = false;

			UpdateControls();
		}

        //---------------
        // Update controls based on current state

		private void UpdateControls()
		{
			// The editable label box shows only while saving, and the read-only box shows the rest
			// of the time.
			TextBoxLabelEdit.Visibility = IsSaving ? Visibility.Visible : Visibility.Hidden;
			TextBoxLabelView.Visibility = IsSaving ? Visibility.Hidden : Visibility.Visible;

			buttonSave.Visibility       = IsSaving||IsLoading ? Visibility.Hidden : Visibility.Visible;
			buttonRecall.Visibility     = IsSaving||IsLoading ? Visibility.Hidden : Visibility.Visible;

			// Recall stays disabled until the slot is active, either from Init or after a
			// confirmed save.
			buttonRecall.IsEnabled      = IsActive;

			TextBoxAsk.Visibility       = IsSaving||IsLoading ? Visibility.Visible : Visibility.Hidden;
			buttonYes.Visibility        = IsSaving||IsLoading ? Visibility.Visible : Visibility.Hidden;
			buttonNo.Visibility         = IsSaving||IsLoading ? Visibility.Visible : Visibility.Hidden;
		}

        //-----------------------------
        // Save button click - enter save mode

		private void buttonSave_Click(object sender, RoutedEventArgs e)
		{
			// Clicks are ignored while a mode is already on, so one mode can't replace the other.
			if (IsSaving || IsLoading) return;

			IsSaving = true;
			TextBoxAsk.Text = "Save?";

			UpdateControls();

			// Moving focus to the edit box lets the user type the new label at once.
			TextBoxLabelEdit.Focus();
		}

        //---------------------------------
        // Recall button click - enter load mode

		private void buttonRecall_Click(object sender, RoutedEventArgs e)
		{
			if (IsSaving || IsLoading) return;

			IsLoading = true;
			TextBoxAsk.Text = "Recall?";

			UpdateControls();

		}

        //----------
        // Save event

        public class SaveEventArgs : EventArgs
        {
            public int      Index;
            public string   Label;

            public SaveEventArgs(int argIndex, string argLabel)
            {
                Index = argIndex;
                Label = argLabel;
            }
        }

        public event EventHandler<SaveEventArgs> Save;

        protected void OnSave(SaveEventArgs e)
        {
            // Raising the event is skipped when no handler is attached.
            if (Save != null)
            {
                Save(this, e);
            }
        }

        //----------
        // Load event

        public class LoadEventArgs : EventArgs
        {
            public int Index;

            public LoadEventArgs(int argIndex)
            {
                Index = argIndex;
            }
        }

        public event EventHandler<LoadEventArgs> Load;

        protected void OnLoad(LoadEventArgs e)
        {
            if (Load != null)
            {
                Load(this, e);
            }
        }


        //-------------
        // Yes button click - handle according to mode

		private void buttonYes_Click(object sender, RoutedEventArgs e)
		{
			if (IsSaving)
			{
				// Save!
				Label = TextBoxLabelEdit.Text;
				// The label is committed from the edit box before Save is raised, so handlers get
				// the edited text.
				TextBoxLabelView.Text = Label;
                OnSave(new SaveEventArgs(Index, Label));
				// A confirmed save marks the slot active, which enables Recall on the next
				// UpdateControls.
				IsActive = true;
				IsSaving = false;
			}
			else if (IsLoading)
			{
				// Load!
                OnLoad(new LoadEventArgs(Index));
				IsLoading = false;
			}

			// If neither mode is on, Yes only refreshes the controls.
			UpdateControls();
		}


        //--------------------------------
        // No button click - exit any modes

		private void buttonNo_Click(object sender, RoutedEventArgs e)
		{
			IsSaving = false;
			IsLoading = false;

			// Restore original label
			TextBoxLabelEdit.Text = Label;
			// Resetting both boxes from the stored Label discards any edit that was not confirmed.
			TextBoxLabelView.Text = Label;

			UpdateControls();
		}
	}
}
