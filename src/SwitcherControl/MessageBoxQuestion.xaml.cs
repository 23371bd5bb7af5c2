/*
 * Shows a modal yes/no question box, optionally with a cancel button, and returns the choice that
 * closed it. Each static Show overload builds the window, fills in the message and calls
 * ShowDialog, then reads the Result field that a click handler stored just before setting
 * DialogResult, which closes the dialog. One overload scales the popup through MainWindow when the
 * owner is exactly that type; the other places it at a given screen point.
 */
using System.Windows;
using System.Windows.Input;

namespace SwitcherControl
{
    /// <summary>
    /// Interaction logic for MessageBoxQuestion.xaml
    /// </summary>
    public partial class MessageBoxQuestion : Window
    {
        #region Fields

        /// <summary>
        /// Set by whichever handler closes the dialog; if the window closes any other way it keeps
        /// its default enum value, and Show returns that.
        /// </summary>
        private MessageBoxQuestionResult Result;

        #endregion

        public MessageBoxQuestion()
        {
            InitializeComponent();
        }

        public static MessageBoxQuestionResult Show(
            Window Owner,
            string MessageText,
            bool HasCancelButton)
        {
            MessageBoxQuestion messageBoxQuestion = new MessageBoxQuestion();
            messageBoxQuestion.Owner = Owner;
            messageBoxQuestion.Message.Text = MessageText;
            // Exact type comparison, so an owner that is a subclass of MainWindow is not scaled.
            if (Owner.GetType() == typeof(MainWindow))
            {
				((MainWindow)Owner).UI_ScalePopup(messageBoxQuestion, messageBoxQuestion.OuterGrid);
            }
            if (HasCancelButton == true)
            {
                messageBoxQuestion.ButtonCancel.Visibility = Visibility.Visible;
            }
            // Blocks until a handler sets DialogResult, so Result is final when it is read on the
            // next line.
            messageBoxQuestion.ShowDialog();
            return messageBoxQuestion.Result;
        }

        public static MessageBoxQuestionResult Show(
            Window Owner,
            string MessageText,
            bool HasCancelButton,
            Point StartupLocation)
        {
            MessageBoxQuestion messageBoxQuestion = new MessageBoxQuestion();
            messageBoxQuestion.Owner = Owner;
            messageBoxQuestion.Message.Text = MessageText;
            if (HasCancelButton == true)
            {
                messageBoxQuestion.ButtonCancel.Visibility = Visibility.Visible;
            }
            // Manual placement is needed for Left and Top to take effect; this overload does not
            // call the MainWindow scaling step.
            messageBoxQuestion.WindowStartupLocation = WindowStartupLocation.Manual;
            messageBoxQuestion.Left = StartupLocation.X;
            messageBoxQuestion.Top = StartupLocation.Y;
            messageBoxQuestion.ShowDialog();
            return messageBoxQuestion.Result;
        }

        private void ButtonYes_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxQuestionResult.Yes;
            DialogResult = true;
        }

        private void ButtonNo_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxQuestionResult.No;
            DialogResult = true;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxQuestionResult.Cancel;
            DialogResult = true;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The image acts as a close control: it answers Cancel when the Cancel button is shown
            // and No otherwise, so closing this way never counts as Yes.
            if (ButtonCancel.Visibility == Visibility.Visible)
            {
                Result = MessageBoxQuestionResult.Cancel;
            }
            else
            {
                Result = MessageBoxQuestionResult.No;
            }
            DialogResult = true;
        }

        private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
