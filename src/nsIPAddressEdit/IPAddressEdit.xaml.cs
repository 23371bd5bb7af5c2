using System.Linq;
using System.Net;
using System.Windows.Controls;
using System.Windows.Input;

namespace nsIPAddressEdit
{
    /// <summary>
    /// Interaction logic for IPAddressEdit.xaml: an IPv4 address in four fields.
    /// </summary>
    public partial class IPAddressEdit : UserControl
    {
        private readonly TextBox[] Fields;

        public IPAddressEdit()
        {
            InitializeComponent();
            Fields = new[] { Field1, Field2, Field3, Field4 };
        }

        /// <summary>
        /// The address as "a.b.c.d" without leading zeros, or "" unless every field holds 0 to 255.
        /// </summary>
        public string GetIPAddress()
        {
            string address = string.Join(".", Fields.Select(field => field.Text));
            if (!IsValid(address)) return "";
            return string.Join(".", Fields.Select(field => byte.Parse(field.Text).ToString()));
        }

        public void SetIPAddress(byte[] address)
        {
            for (int i = 0; i < Fields.Length; i++)
            {
                Fields[i].Text = address[i].ToString();
            }
        }

        public void SetIPAddress(IPAddress address)
        {
            SetIPAddress(address.GetAddressBytes());
        }

        /// <summary>
        /// Moves the keyboard focus to the first field that does not hold 0 to 255.
        /// </summary>
        public void FocusOnEmpty()
        {
            TextBox field = Fields.FirstOrDefault(f => !IsValidField(f.Text));
            if (field != null) field.Focus();
        }

        /// <summary>
        /// Only digits reach a field; a dot moves on to the next field instead.
        /// </summary>
        private void Field_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text == ".") FocusNext((TextBox)sender);
            e.Handled = !e.Text.All(char.IsDigit);
        }

        /// <summary>
        /// A field typed full (three digits) passes the focus on, as the dot does.
        /// </summary>
        private void Field_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var field = (TextBox)sender;
            if (field.IsKeyboardFocused && field.Text.Length == field.MaxLength) FocusNext(field);
        }

        private void FocusNext(TextBox field)
        {
            int index = System.Array.IndexOf(Fields, field);
            if (index < Fields.Length - 1)
            {
                Fields[index + 1].Focus();
                Fields[index + 1].SelectAll();
            }
        }
    }
}
