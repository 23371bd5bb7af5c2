using System.Collections.Generic;

using System.ComponentModel;

namespace SwitcherControl
{
	public class ListViewItemFileBackgroundLoader
	{
		// A private field to track the busy status
		bool isBusy = false;

		// A private field to track the work queue
		List<ListViewItemFileImage> workQueue = new List<ListViewItemFileImage>();

		private ListViewItemFileImage currentItem;
		/// <summary>
		/// Lazily created and not locked, so GetBackgroundLoader and Add are meant to run on one
		/// thread, such as the UI thread.
		/// </summary>
		private static ListViewItemFileBackgroundLoader backgroundLoader;

		public static ListViewItemFileBackgroundLoader GetBackgroundLoader()
		{
			if (backgroundLoader == null)
			{
				backgroundLoader = new ListViewItemFileBackgroundLoader();
			}
			return backgroundLoader;
		}

		// A method for place file items in the queue for become working
		public void Add(ListViewItemFileImage item)
		{
			// New items go to the front, so the most recently added item is loaded first.
			workQueue.Insert(0, item);
			if (!isBusy)
			{
				Process();
			}
		}

		/// <summary>
		/// Clears only the waiting items; the item already loading still completes.
		/// </summary>
		public void Clear()
		{
			workQueue.Clear();
		}

		private void Process()
		{
			isBusy = true;
			currentItem = workQueue[0];
			workQueue.RemoveAt(0);
			BackgroundWorker bwLoadFile = new BackgroundWorker();
			bwLoadFile.DoWork += Work;
			bwLoadFile.RunWorkerCompleted += WorkComplete;
			bwLoadFile.RunWorkerAsync();
		}

		private void Work(object sender, DoWorkEventArgs e)
		{
			// Runs on a pool thread, so Load must not touch UI objects.
			currentItem.Load();
		}

		/// <summary>
		/// BackgroundWorker raises this on the thread that started it, usually the UI thread. It is
		/// also called if Load throws, so the queue keeps moving.
		/// </summary>
		private void WorkComplete(object sender, RunWorkerCompletedEventArgs e)
		{
			currentItem.LoadingComplete();

			if (workQueue.Count > 0)
			{
				Process();
			}
			else
			{
				isBusy = false;
			}
		}
	}
}
