/*
 * Adds a lazily loaded thumbnail to a file item. The first read of Thumbnail queues the item with
 * the shared background loader and returns null. Load then runs LoadFile to fill the bitmap, and
 * LoadingComplete publishes the result. Subclasses supply the decoding by overriding LoadFile, and
 * a null result marks the item as an error.
 */
using System.Windows.Media.Imaging;
using System.ComponentModel;

namespace SwitcherControl
{
    public class ListViewItemFileImage : ListViewItemFile
    {

        public ListViewItemFileImage(string path, string fileName) : base(path, fileName) { }

        protected virtual BitmapSource LoadFile() { return null;  }
        private void BackgroundWorker_LoadFile(object sender, DoWorkEventArgs e)
        {
            _Thumbnail = LoadFile();
        }


        private BitmapSource _Thumbnail = null;

        public virtual void Load()
        {
            _Thumbnail = LoadFile();
        }

        public virtual void LoadingComplete()
        {
            // isLoaded is set before notifying, so a binding that re-reads Thumbnail gets the
            // bitmap instead of queuing the item again.
            isLoaded = true;
            if (_Thumbnail == null)
            {
                isError = true;
                OnPropertyChanged("IsError");
            }
            else
            {
                OnPropertyChanged("Thumbnail");
            }
        }

        public BitmapSource Thumbnail
        {
            get
            {
                if (isLoaded) return _Thumbnail;
                if (!isRequested)
                {
                    // Set before queuing, so repeated reads during loading add the item only once.
                    isRequested = true;
                    ListViewItemFileBackgroundLoader.GetBackgroundLoader().Add(this);
                }
                return null;
            }
        }

    }
}
