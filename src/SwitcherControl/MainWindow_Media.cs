using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Media

        /// <summary>
        /// Image files offered for the stills and for the logos; logos need a format with alpha.
        /// </summary>
        private static readonly string[] TabMedia_FilterExtStills = new string[] { ".tga", ".png", ".bmp", ".jpg", ".jpeg" };
        private static readonly string[] TabMedia_FilterExtLogo = new string[] { ".tga", ".png" };

        /// <summary>
        /// The slot being written and the file written to it, while an upload runs.
        /// </summary>
        private ControlItemImageSlot TabMedia_UploadSlot = null;
        private ListViewItemFileImage TabMedia_UploadFile = null;

        private void Tab_Media_Init()
        {
            for (int i = 0; i < MediaSlotsStills.Length; i++)
                MediaSlotsStills[i] = new ControlItemImageSlot(i, (i + 1).ToString(), false, false);

            for (int i = 0; i < MediaSlotsLogo.Length; i++)
                MediaSlotsLogo[i] = new ControlItemImageSlot(i, (i + 1).ToString(), true, false);

            controlMediaStills.ItemsSource = MediaSlotsStills;
            controlMediaLogo.ItemsSource = MediaSlotsLogo;
            // Tab_Logo_Init runs before the slots exist, so the logo selectors are bound here.
            ComboBoxLogo1Selection.ItemsSource = MediaSlotsLogo;
            ComboBoxLogo2Selection.ItemsSource = MediaSlotsLogo;

            TabMedia_UpdateThumbnailButtons();
        }

        /// <summary>
        /// Fills the folder tree with the drives. A folder's subfolders are read when it is first
        /// expanded.
        /// </summary>
        private void Tab_Media_Loaded()
        {
            treeFolders.Items.Clear();
            foreach (string drive in Directory.GetLogicalDrives())
                treeFolders.Items.Add(TabMedia_CreateFolderNode(drive));
        }

        /// <summary>
        /// A new session knows none of the slots' images until they are written or read back.
        /// </summary>
        private void Tab_Media_Update()
        {
            foreach (ControlItemImageSlot slot in MediaSlotsStills.Concat(MediaSlotsLogo))
            {
                slot.IsLoading = false;
                slot.Thumbnail = null;
            }

            TabMedia_UploadSlot = null;
            TabMedia_IsLoadingThumbnails = false;
            TabMedia_HaveMissingThumbnails = true;
            TabMedia_UpdateThumbnailButtons();
        }

        private TreeViewItem TabMedia_CreateFolderNode(string path)
        {
            var item = new TreeViewItem();
            item.Header = TabMedia_GetDisplayName(path);
            item.Tag = path;
            item.Items.Add(TabMedia_TreeFolders_DummyNode);
            item.Expanded += TabMedia_TreeFolders_OnExpanded;
            return item;
        }

        /// <summary>
        /// The name the shell shows for a folder or drive (for example "Local Disk (C:)").
        /// </summary>
        private static string TabMedia_GetDisplayName(string path)
        {
            SHFILEINFO info;
            if (SHGetFileInfo(path, 0, out info, (uint)Marshal.SizeOf(typeof(SHFILEINFO)), SHGFI_DISPLAYNAME) != 0 && !string.IsNullOrEmpty(info.szDisplayName))
                return info.szDisplayName;
            return path;
        }

        private void TabMedia_TreeFolders_OnExpanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles to the parent folders too; only a node still holding the dummy is
            // read.
            var item = (TreeViewItem)sender;
            if (item.Items.Count != 1 || item.Items[0] != TabMedia_TreeFolders_DummyNode)
                return;

            item.Items.Clear();
            try
            {
                foreach (string folder in Directory.GetDirectories((string)item.Tag))
                {
                    if ((new DirectoryInfo(folder).Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                        item.Items.Add(TabMedia_CreateFolderNode(folder));
                }
            }
            catch
            {
                // A drive without a medium or a folder without access shows no subfolders.
            }
        }

        private void TabMedia_TreeFolders_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item = e.NewValue as TreeViewItem;
            _TabMedia_SelectedPath = (item != null) ? (string)item.Tag : null;
            TabMedia_UpdateFileList();
        }

        /// <summary>
        /// Lists the image files of the selected folder in the file list of the shown tab (the
        /// stills tab first, the logo tab second). Thumbnails load in the background as the list
        /// shows them.
        /// </summary>
        private void TabMedia_UpdateFileList()
        {
            bool isLogo = (TabControlMedia.SelectedIndex == 1);
            _TabMedia_FilterExt = isLogo ? TabMedia_FilterExtLogo : TabMedia_FilterExtStills;

            ListViewItemFileBackgroundLoader.GetBackgroundLoader().Clear();
            TabMedia_SelectedItem = null;
            TabMedia_SelectedIndex = -1;

            var files = new List<ListViewItemFileImage>();
            if (_TabMedia_SelectedPath != null)
            {
                try
                {
                    string folder = _TabMedia_SelectedPath.TrimEnd('\\');
                    foreach (string file in Directory.GetFiles(_TabMedia_SelectedPath).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                    {
                        if (!_TabMedia_FilterExt.Contains(Path.GetExtension(file).ToLower()))
                            continue;
                        if (isLogo)
                            files.Add(new ListViewItemFileImageLogo(folder, Path.GetFileName(file)));
                        else
                            files.Add(new ListViewItemFileImageStills(folder, Path.GetFileName(file)));
                    }
                }
                catch
                {
                    // An unreadable folder lists no files.
                }
            }

            listFilesStills.ItemsSource = isLogo ? null : files;
            listFilesLogo.ItemsSource = isLogo ? files : null;
        }

        private void TabMedia_ListFiles_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = (ListView)sender;
            TabMedia_SelectedItem = list.SelectedItem as ListViewItemFile;
            TabMedia_SelectedIndex = list.SelectedIndex;
        }

        private void TabMedia_TabControlMedia_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection changes of the lists inside the tabs bubble up to here as well.
            if (e.OriginalSource != TabControlMedia)
                return;

            TabMedia_UpdateFileList();
        }

        private void TabMedia_ListMediaStills_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TabMedia_Upload(controlMediaStills.SelectedItem as ControlItemImageSlot, MediaTypeStills);
        }

        private void TabMedia_ListMediaLogo_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TabMedia_Upload(controlMediaLogo.SelectedItem as ControlItemImageSlot, MediaTypeLogo);
        }

        /// <summary>
        /// Writes the selected file into the slot. One transfer runs at a time; the slot shows its
        /// progress until the device reports the end.
        /// </summary>
        private void TabMedia_Upload(ControlItemImageSlot slot, int mediaType)
        {
            var file = TabMedia_SelectedItem as ListViewItemFileImage;
            if (Connection == null || slot == null || file == null || TabMedia_UploadSlot != null || TabMedia_IsLoadingThumbnails)
                return;
            if ((file is ListViewItemFileImageLogo) != (mediaType == MediaTypeLogo))
                return;

            byte[] data;
            try
            {
                data = File.ReadAllBytes(file.FullName);
            }
            catch
            {
                return;
            }

            TabMedia_UploadSlot = slot;
            TabMedia_UploadFile = file;
            slot.LoadPercent = 0;
            slot.IsLoading = true;
            TabMedia_UpdateThumbnailButtons();

            Connection.WriteMedia(mediaType, slot.Index, data);
        }

        private void TabMedia_MemoryOperationEvent(SwitcherConnection.MemoryOperationEventArgs e)
        {
            if (TabMedia_UploadSlot == null)
                return;

            switch (e.ProgressEvent)
            {
                case SwitcherConnection.MemoryOperationEventArgs.EventType.Completed:
                case SwitcherConnection.MemoryOperationEventArgs.EventType.Aborted:
                    if (e.ProgressEvent == SwitcherConnection.MemoryOperationEventArgs.EventType.Completed)
                        TabMedia_UploadSlot.Thumbnail = TabMedia_UploadFile.Thumbnail;
                    TabMedia_UploadSlot.IsLoading = false;
                    TabMedia_UploadSlot = null;
                    TabMedia_UploadFile = null;
                    TabMedia_UpdateThumbnailButtons();
                    break;

                default:
                    TabMedia_UploadSlot.LoadPercent = e.Percent;
                    break;
            }
        }

        /// <summary>
        /// Reads the stills' thumbnails from the device one slot after the other.
        /// </summary>
        private void TabMedia_Button_Thumbnails_Load_OnClick(object sender, RoutedEventArgs e)
        {
            if (Connection == null || TabMedia_IsLoadingThumbnails || TabMedia_UploadSlot != null)
                return;

            TabMedia_IsLoadingThumbnails = true;
            TabMedia_LoadingThumbnailsStep = 0;
            TabMedia_UpdateThumbnailButtons();
            TabMedia_LoadingThumbnailsBuf = Connection.BeginReadMedia(MediaTypeReadThumbnail, TabMedia_LoadingThumbnailsStep);
        }

        /// <summary>
        /// Aborts the running read and ends the loading here, so that a read which completes
        /// before the abort reaches it starts no next one.
        /// </summary>
        private void TabMedia_Button_Thumbnails_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            if (Connection != null && TabMedia_IsLoadingThumbnails)
            {
                Connection.AbortMemoryOperation();
                TabMedia_LoadThumbnails_Complete(false);
            }
        }

        /// <summary>
        /// One thumbnail read has ended. After a complete read the next slot is read; after the
        /// last one, or an aborted read, the loading ends.
        /// </summary>
        private void TabMedia_LoadThumbnails_Complete(bool isCompleted)
        {
            if (!TabMedia_IsLoadingThumbnails)
                return;

            if (isCompleted)
            {
                MediaSlotsStills[TabMedia_LoadingThumbnailsStep].Thumbnail = TabMedia_DecodeThumbnail(TabMedia_LoadingThumbnailsBuf);
                TabMedia_LoadingThumbnailsStep++;

                if (Connection != null && TabMedia_LoadingThumbnailsStep < MediaSlotsStills.Length)
                {
                    TabMedia_LoadingThumbnailsBuf = Connection.BeginReadMedia(MediaTypeReadThumbnail, TabMedia_LoadingThumbnailsStep);
                    return;
                }

                TabMedia_HaveMissingThumbnails = (TabMedia_LoadingThumbnailsStep < MediaSlotsStills.Length);
            }

            TabMedia_IsLoadingThumbnails = false;
            TabMedia_LoadingThumbnailsBuf = null;
            TabMedia_UpdateThumbnailButtons();
        }

        /// <summary>
        /// An empty slot answers with no data and gets no thumbnail. WPF has no Targa codec, so
        /// data it cannot read is taken for a TGA still and decoded through Paloma.TargaImage,
        /// which reads a file, as BMP.
        /// </summary>
        private static BitmapSource TabMedia_DecodeThumbnail(byte[] data)
        {
            if (data == null || data.Length == 0)
                return null;

            try
            {
                return TabMedia_DecodeThumbnail(new MemoryStream(data));
            }
            catch
            {
            }

            string fileName = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(fileName, data);
                using (var tgaImage = new Paloma.TargaImage(fileName))
                using (var ms = new MemoryStream())
                {
                    tgaImage.Image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    ms.Position = 0;
                    return TabMedia_DecodeThumbnail(ms);
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        private static BitmapSource TabMedia_DecodeThumbnail(Stream stream)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.DecodePixelWidth = 240;
            image.EndInit();
            image.Freeze();
            return image;
        }

        private void TabMedia_UpdateThumbnailButtons()
        {
            buttonMediaThumbnailsLoad.IsEnabled = TabMedia_HaveMissingThumbnails && (TabMedia_UploadSlot == null);
            buttonMediaThumbnailsLoad.Visibility = TabMedia_IsLoadingThumbnails ? Visibility.Collapsed : Visibility.Visible;
            buttonMediaThumbnailsCancel.Visibility = TabMedia_IsLoadingThumbnails ? Visibility.Visible : Visibility.Collapsed;
            animationMediaThumbnailsLoad.Visibility = TabMedia_IsLoadingThumbnails ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion
    }
}
