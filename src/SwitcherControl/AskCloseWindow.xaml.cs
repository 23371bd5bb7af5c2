using System.Windows;
using System.Windows.Input;

namespace SwitcherControl
{
    /// <summary>
    /// Interaction logic for AskCloseWindow.xaml: asks before the session with the switcher ends.
    /// </summary>
    public partial class AskCloseWindow : Window
    {
        public AskCloseWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True when the user confirms with Yes; No, the close icon and Esc give false.
        /// </summary>
        public static bool Show(Window Owner, string MessageText)
        {
            AskCloseWindow askCloseWindow = new AskCloseWindow();
            askCloseWindow.Owner = Owner;
            askCloseWindow.Message.Text = MessageText;
            if (Owner.GetType() == typeof(MainWindow))
            {
                ((MainWindow)Owner).UI_ScalePopup(askCloseWindow, askCloseWindow.OuterGrid);
            }
            return askCloseWindow.ShowDialog() == true;
        }

        private void ButtonYes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ButtonNo_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = false;
        }

        private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The window has no system title bar, so the strip drags it.
            DragMove();
        }
    }
}
