/*
 * Loads an animated logo from the item's file in the background on the first read of its
 * animation, then notifies bindings. The Animation getter starts one worker and returns null
 * meanwhile. The worker stores the logo in a shared field, and completion marks the item loaded
 * and raises IsError or Animation so the view reads again.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;

namespace SwitcherControl {
    public class ListViewItemFileAnimatedLogo : ListViewItemFile
    {
        private NsAnimatedLogo.AnimatedLogo _AnimatedLogo = null;


        public ListViewItemFileAnimatedLogo(String path, String fileName) : base(path, fileName)
        {

        }

        public NsAnimatedLogo.AnimatedLogo AnimatedLogo
        {
            get { return _AnimatedLogo; }
        }

        private NsAnimatedLogo.AnimatedLogo LoadFile()
        {
            this._AnimatedLogo = new NsAnimatedLogo.AnimatedLogo(FullName, 256, 128, 195);

            return _AnimatedLogo;
        }

        private void BackgroundWorker_LoadFile(object sender, DoWorkEventArgs e)
        {
            _AnimatedLogo = LoadFile();
        }

        /// <summary>
        /// A failed load, including a constructor exception caught by the worker, leaves the field
        /// null and becomes the error state.
        /// </summary>
        private void BackgroundWorker_LoadingComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            this.isLoaded = true;
            
            if (_AnimatedLogo == null) {
                this.isError = true;
                this.OnPropertyChanged("IsError");
            }
            else
                this.OnPropertyChanged("Animation");
        }

        public NsAnimatedLogo.AnimationFramesSequence Animation
        {
            get
            {
                // Once loaded, a null logo yields null here and is never retried.
                if (isLoaded) {
                    return _AnimatedLogo?.GetAnimationFramesSequence();
                }
                else
                {
                    // Only the first read before loading starts a worker; later reads just get
                    // null.
                    if (!isRequested)
                    {
                        isRequested = true;

                        BackgroundWorker bw = new BackgroundWorker();

                        bw.DoWork += new DoWorkEventHandler(BackgroundWorker_LoadFile);

                        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_LoadingComplete);

                        bw.RunWorkerAsync();
                    }

                    return null;
                }
            }

        }
    }
}
