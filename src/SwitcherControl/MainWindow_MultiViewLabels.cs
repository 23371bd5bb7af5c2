/*
 * Edits the multiview window labels. The label file is read from the switcher as XML into
 * MultiViewLabels, fourteen text boxes show and edit the label texts, and saving rebuilds the XML
 * from the stored windows and writes it back. The save button is enabled only after a complete
 * parse, and it stays disabled from the write until MultiViewLabels_WriteComplete enables it
 * again.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region MultiView Labels

        /// <summary>
        /// Text boxes 1–14 edit the labels of MultiViewLabelsID[0..13]; preview and program (491,
        /// 492) keep the labels read from the switcher.
        /// </summary>
        private TextBox[] MultiViewLabelsText;
        /// <summary>
        /// Defaults for the fourteen text boxes, in their order; it is indexed by text box
        /// position, so it needs at least as many entries as MultiViewLabelsText.
        /// </summary>
        private static readonly string[] MultiViewLabelsDefault = { "IN 1", "IN 2", "IN 3", "IN 4", "IN 5", "IN 6", "IN 7", "IN 8", "IN 9", "IN 10", "IN 11", "IN 12", "MP 1", "MP 2" };

        private void Tab_MultiViewLabels_Init()
        {
            // This order fixes which window each text box edits in Update, Default and Save.
            MultiViewLabelsText = new TextBox[] {
                textBoxMultiViewLabel1, textBoxMultiViewLabel2, textBoxMultiViewLabel3, textBoxMultiViewLabel4,
                textBoxMultiViewLabel5, textBoxMultiViewLabel6, textBoxMultiViewLabel7, textBoxMultiViewLabel8,
                textBoxMultiViewLabel9, textBoxMultiViewLabel10, textBoxMultiViewLabel11, textBoxMultiViewLabel12,
                textBoxMultiViewLabel13, textBoxMultiViewLabel14 };

            animationMultiViewSaving.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Reads the label file (media type 3) from the switcher: one "label" element per window,
        /// its attributes named as the MultiViewLabel fields. Saving is possible only once it has
        /// been parsed, since the file is written back whole.
        /// </summary>
        private void Tab_MultiViewLabels_Update()
        {
            // A fresh array means windows absent from the file are not set here, and Save's
            // initialized filter leaves them out.
            MultiViewLabels_IsXMLParsed = false;
            MultiViewLabels = new MultiViewLabel[MultiViewLabelsID.Length];
            try
            {
                // Any exception from the read, the parse or a missing attribute is caught below,
                // so the flag then stays false.
                byte[] data = Connection.ReadMedia(MediaTypeMultiViewLabels, 0);
                foreach (XElement element in XElement.Parse(Encoding.UTF8.GetString(data)).Elements("label"))
                {
                    // A label whose id sits at position 2 of MultiViewLabelsID fills
                    // MultiViewLabels[2], shown in the third text box; an unknown id is dropped
                    // and is not written back.
                    int index = Array.IndexOf(MultiViewLabelsID, (int)element.Attribute("id"));
                    if (index < 0)
                        continue;
                    // The int casts throw when an attribute is missing, ending the whole parse;
                    // the string casts give null instead.
                    MultiViewLabels[index] = new MultiViewLabel {
                        initialized = true,
                        x = (int)element.Attribute("x"),
                        y = (int)element.Attribute("y"),
                        width = (int)element.Attribute("width"),
                        height = (int)element.Attribute("height"),
                        font_size = (int)element.Attribute("font_size"),
                        label = (string)element.Attribute("label"),
                        font_face = (string)element.Attribute("font_face"),
                        font_weight = (string)element.Attribute("font_weight"),
                        color = (string)element.Attribute("color"),
                        background = (string)element.Attribute("background")
                    };
                }
                // Set only after every element has been read; a parse that fails partway keeps the
                // entries already filled but leaves saving disabled.
                MultiViewLabels_IsXMLParsed = true;
            }
            catch (Exception)
            {
            }

            // Runs after a failed parse too, showing whatever labels were filled before it failed.
            for (int i = 0; i < MultiViewLabelsText.Length; i++)
                MultiViewLabelsText[i].Text = MultiViewLabels[i].label;
            buttonMultiViewSave.IsEnabled = MultiViewLabels_IsXMLParsed;
        }

        private void MultiViewLabels_Button_Default_OnClick(object sender, RoutedEventArgs e)
        {
            // Changes only the text boxes; nothing is sent until Save.
            for (int i = 0; i < MultiViewLabelsText.Length; i++)
                MultiViewLabelsText[i].Text = MultiViewLabelsDefault[i];
        }

        /// <summary>
        /// Writes every window read from the switcher, with the edited texts, as media type 3. The
        /// saving animation shows until MultiViewLabels_WriteComplete.
        /// </summary>
        private void MultiViewLabels_Button_Save_OnClick(object sender, RoutedEventArgs e)
        {
            if ((Connection == null) || (MultiViewLabels_IsXMLParsed == false))
                return;

            for (int i = 0; i < MultiViewLabelsText.Length; i++)
                MultiViewLabels[i].label = MultiViewLabelsText[i].Text;

            // Only windows read from the file are written, in MultiViewLabelsID order, each with
            // the same eleven attributes that were read, so the file is replaced whole.
            var labels = new XElement("labels", MultiViewLabelsID.Select((id, i) => new { id, l = MultiViewLabels[i] }).Where(item => item.l.initialized).Select(item =>
                new XElement("label",
                    new XAttribute("id", item.id), new XAttribute("x", item.l.x), new XAttribute("y", item.l.y),
                    new XAttribute("width", item.l.width), new XAttribute("height", item.l.height), new XAttribute("font_size", item.l.font_size),
                    new XAttribute("label", item.l.label), new XAttribute("font_face", item.l.font_face), new XAttribute("font_weight", item.l.font_weight),
                    new XAttribute("color", item.l.color), new XAttribute("background", item.l.background))));

            // Disabling both buttons keeps out a second save or a defaults reset while the write
            // runs.
            animationMultiViewSaving.Visibility = Visibility.Visible;
            buttonMultiViewSave.IsEnabled = false;
            buttonMultiViewDefault.IsEnabled = false;

            Connection.WriteMedia(MediaTypeMultiViewLabels, 0, Encoding.UTF8.GetBytes(labels.ToString()));
        }

        private void MultiViewLabels_WriteComplete()
        {
            animationMultiViewSaving.Visibility = Visibility.Collapsed;
            // Uses the flag rather than true, so a file left unparsed keeps saving disabled.
            buttonMultiViewSave.IsEnabled = MultiViewLabels_IsXMLParsed;
            buttonMultiViewDefault.IsEnabled = true;
        }
        #endregion
    }
}
