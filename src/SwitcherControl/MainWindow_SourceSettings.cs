using System;
using System.Linq;
using System.Windows;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Inputs

        private void Tab_SourceSettings_Init()
        {
            // sources tab
        }

        private void Tab_SourceSettings_Update()
        {
            if (Connection != null)
            {
                SourceSettings_ProcessEvents = false;

                // The inputs are copied into a new array, and a Modified handler is added to each.
                // It is removed first, so repeated updates keep one handler an input.
                var inputs = new ControlItemSourceSettings[Connection.NumberOfInputs];
                for (int i = 0; i < Connection.NumberOfInputs; i++)
                    inputs[i] = Connection.Inputs[i];
                for (int i = 0; i < inputs.Length; i++)
                {
                    inputs[i].Modified -= SourceSettings_OnModified;
                    inputs[i].Modified += SourceSettings_OnModified;
                }
                controlInputSettings.ItemsSource = inputs;

                SourceSettings_ProcessEvents = true;
            }
        }

        private void SourceSettings_OnModified(object sender, SettingModifiedEventArgs e)
        {
            // ignore settings modifyed when initializing UI
            if (SourceSettings_ProcessEvents == false)
                return;

            // update 
            if (Connection != null)
            {
                // Only the input named by the event's index is sent.
                Connection.UpdateInputSettings(e.Index);
            }
        }

        #endregion
    }
}
