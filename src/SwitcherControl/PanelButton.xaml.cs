using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace SwitcherControl
{
    /// <summary>
    /// One key of the switcher's control panel: it tells when it is pressed and released, and
    /// shows the lamp state the switcher reports for it.
    /// </summary>
    public partial class PanelButton : Button
    {
        public enum LampState
        {
            Off = 0,
            On = 1,
            Blinking = 2
        }

        /// <summary>
        /// The blink phase shared by all buttons, flipped by the window's timer so they blink in
        /// step.
        /// </summary>
        public static bool GlobalBlinkingState { get; private set; }

        public static void ChangeGlobalBlinkingState()
        {
            GlobalBlinkingState = !GlobalBlinkingState;
        }

        /// <summary>
        /// Code sent to the switcher when the key goes down.
        /// </summary>
        public int KeyCode { get; set; }

        /// <summary>
        /// Code sent when the key comes up; 0 when the key sends nothing on release.
        /// </summary>
        public int ReleaseCode { get; set; }

        /// <summary>
        /// The switcher's lamp number for this key.
        /// </summary>
        public byte LEDCode { get; set; }

        /// <summary>
        /// True from the press until the release.
        /// </summary>
        public bool IsHeld { get; private set; }

        private LampState CurrentState;

        /// <summary>
        /// Raised when the key goes down (Pressed) and comes up again (Released).
        /// </summary>
        public event EventHandler Pressed;
        public event EventHandler Released;

        public PanelButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A blinking lamp takes the current blink phase at once; it then follows the timer.
        /// </summary>
        public void SetLampState(LampState argState)
        {
            CurrentState = argState;
            ShowLamp(argState == LampState.On || (argState == LampState.Blinking && GlobalBlinkingState));
        }

        public void UpdateBlinkingState(bool argState)
        {
            if (CurrentState == LampState.Blinking)
            {
                ShowLamp(argState);
            }
        }

        private void ShowLamp(bool isLit)
        {
            if (isLit)
            {
                Background = Brushes.Red;
            }
            else
            {
                ClearValue(BackgroundProperty);
            }
        }

        /// <summary>
        /// IsPressed follows the mouse and the space key, and drops when the capture is lost, so a
        /// release is always reported.
        /// </summary>
        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPressedChanged(e);
            IsHeld = IsPressed;
            EventHandler handler = IsHeld ? Pressed : Released;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
