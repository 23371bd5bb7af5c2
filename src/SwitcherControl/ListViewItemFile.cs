/*
 * Holds a file's folder and name for display in a list. It raises change notifications so bound
 * views refresh when subclasses update the item's state.
 */
using System.ComponentModel;

namespace SwitcherControl
{
    public class ListViewItemFile : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string _Path;
        private string _FileName;
        /// <summary>
        /// The load-state flags are protected so subclasses can set them; only isError is exposed,
        /// and only for reading.
        /// </summary>
        protected bool isRequested = false;
        protected bool isLoaded = false;
        protected bool isError = false;

        public ListViewItemFile(string path, string fileName)
        {
            _Path = path;
            _FileName = fileName;
        }

        /// <summary>
        /// Joins the two parts with a backslash, so path C:\stills and name a.png give
        /// C:\stills\a.png; a path that already ends in a backslash gets it doubled.
        /// </summary>
        public string FullName { get { return _Path + @"\" + _FileName; } }
        public string Label { get { return _FileName; } }
        public bool IsError { get { return isError; } }
    }
}
