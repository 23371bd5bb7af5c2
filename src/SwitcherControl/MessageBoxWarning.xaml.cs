/*
 * Shows a modal warning with a single acknowledgement and no return value. Show builds the window,
 * scales it through MainWindow when the owner is exactly that type, and blocks in ShowDialog until
 * the OK button or the image sets DialogResult.
 */
using System.Windows;
using System.Windows.Input;

namespace SwitcherControl
{
    /// <summary>
    /// Interaction logic for MessageBoxWarning.xaml
    /// </summary>
    public partial class MessageBoxWarning : Window
    {
        public MessageBoxWarning()
        {
            InitializeComponent();
        }

        public static void Show(Window Owner, string MessageText)
        {
            MessageBoxWarning messageBoxWarning = new MessageBoxWarning();
            messageBoxWarning.Owner = Owner;
            messageBoxWarning.Message.Text = MessageText;
            if (Owner.GetType() == typeof(MainWindow))
            {
				((MainWindow)Owner).UI_ScalePopup(messageBoxWarning, messageBoxWarning.OuterGrid);
            }
            messageBoxWarning.ShowDialog();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Clicking the image closes the dialog the same way as OK.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Lets the user move the borderless window by dragging this panel.
        /// </summary>
        private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }

}
