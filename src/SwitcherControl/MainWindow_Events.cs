/*
 * Ties the eight event-memory controls to the switcher. Each control gets its list position as its
 * memory number, and its Save and Load requests reach Connection only while a connection exists.
 */
using nsEventSaveLoad;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Events

        private void Tab_Events_Init()
        {
            Events.Add(Event1);
            Events.Add(Event2);
            Events.Add(Event3);
            Events.Add(Event4);
            Events.Add(Event5);
            Events.Add(Event6);
            Events.Add(Event7);
            Events.Add(Event8);

            for (int i = 0; i < Events.Count; i++)
            {
                // Every memory starts inactive with an empty label until Tab_Events_Update has
                // read the switcher.
                Events[i].Init(i, false, "");
                Events[i].Save += Events_OnSave;
                Events[i].Load += Events_OnLoad;
            }
        }

        /// <summary>
        /// An event memory is active once the switcher holds a save in it; its label comes from
        /// the switcher too.
        /// </summary>
        private void Tab_Events_Update()
        {
            for (int i = 0; i < Events.Count; i++)
            {
                // Calls Connection directly, so Connection must be set before this runs. A null
                // label leaves the memory inactive.
                string label = Connection.GetEventLabel(i);
                Events[i].Init(i, label != null, label);
            }
        }

        private void Events_OnSave(object sender, EventSaveLoad.SaveEventArgs e)
        {
            if (Connection != null)
            {
                // e.Index is the number the control was given in Init, which is its position in
                // Events.
                Connection.SaveEvent(e.Index, e.Label);
            }
        }

        private void Events_OnLoad(object sender, EventSaveLoad.LoadEventArgs e)
        {
            if (Connection != null)
            {
                Connection.LoadEvent(e.Index);
            }
        }
        #endregion
    }
}
