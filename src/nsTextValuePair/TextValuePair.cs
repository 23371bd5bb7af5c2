/*
 * Pairs a display string with an integer value, and finds the text for a value with a linear scan
 * where the first match wins.
 */
using System.Collections.ObjectModel;

namespace nsTextValuePair
{
    public class TextValuePair
    {
        public string Text { get; set; }
        public int Value { get; set; }

        public TextValuePair(string argText, int argValue)
        {
            this.Text = argText;
            this.Value = argValue;
        }

        public static string GetTextByValue(ObservableCollection<TextValuePair> list, int value)
        {
            foreach (var item in list)
            {
                if (item.Value == value)
                {
                    return item.Text;
                }
            }
            // Returns an empty string when no item has the value, including for an empty list.
            return "";
        }
    }
}
