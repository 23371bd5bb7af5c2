using System.Windows.Controls;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Logo

        /// <summary>
        /// The canvas has its size from the layout. Its logo selectors are bound to the logo slots
        /// in Tab_Media_Init.
        /// </summary>
        private void Tab_Logo_Init()
        {
            CanvasLogo.Initialize();

            CanvasLogo.MoveComplete += Logo_OnMoveComplete;
            CanvasLogo.ActiveChanged += Logo_OnActiveChanged;
        }

        /// <summary>
        /// Positions the boxes from the device's logo settings. Positions the canvas rejects are
        /// replaced by its defaults, which are sent back to the device.
        /// </summary>
        private void Tab_Logo_Update()
        {
            if (Connection == null)
                return;

            Tab_Logo_ProcessEvents = false;

            CurrentLogoSettings = Connection.LogoSettings;
            if (!CanvasLogo.FromSettings(CurrentLogoSettings))
            {
                CanvasLogo.ToSettings(CurrentLogoSettings);
                Connection.UpdateLogoSettings();
            }

            ComboBoxLogo1Selection.SelectedIndex = CurrentLogoSettings.Logos[0].Slot;
            ComboBoxLogo2Selection.SelectedIndex = CurrentLogoSettings.Logos[1].Slot;

            Tab_Logo_ProcessEvents = true;
        }

        private void Logo_ComboBox_LogoSelection_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Connection == null || CurrentLogoSettings == null || !Tab_Logo_ProcessEvents)
                return;

            var comboBox = (ComboBox)sender;
            // As with the source stills, clearing the combo is not sent.
            if (comboBox.SelectedIndex == -1)
                return;

            CurrentLogoSettings.Logos[(comboBox == ComboBoxLogo1Selection) ? 0 : 1].Slot = comboBox.SelectedIndex;
            Connection.UpdateLogoSettings();
        }

        private void Logo_OnMoveComplete(object sender, LogoCanvas.MoveCompleteEventArgs e)
        {
            if (Connection == null || CurrentLogoSettings == null || !Tab_Logo_ProcessEvents)
                return;

            CanvasLogo.ToSettings(CurrentLogoSettings);
            Connection.UpdateLogoSettings();
        }

        /// <summary>
        /// Selecting logo 1 or 2 on the canvas moves the focus to its slot selector; the third box,
        /// the clock, has none.
        /// </summary>
        private void Logo_OnActiveChanged(object sender, LogoCanvas.ActiveChangedEventArgs e)
        {
            if (e.ActiveIndex == 0)
                ComboBoxLogo1Selection.Focus();
            else if (e.ActiveIndex == 1)
                ComboBoxLogo2Selection.Focus();
        }

        #endregion
    }
}
