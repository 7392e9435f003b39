/*
 * Keeps an ordered strip of photo files that the user can reorder, rotate, replace, delete and add
 * to. An ObservableCollection of Photo objects backs the list box, and nSelectIndex holds the
 * working position. The context-menu items and the per-item buttons both set or read that index,
 * then call the shared ToLeft, ToRight, Rotate, Replace and Remove methods. Add and Replace copy
 * the main window's current settings into its capture fields, run its capture, and take the new
 * file out of the main window's own photo collection. Dragging records the pressed index on mouse
 * down, shows a Shadow window while the mouse moves, and reorders on release.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using WinShell;
using static GarvetiaImagrSDK_MFC.GarvetiaImagrSDK;

namespace VelraDex
{
    /// <summary>
    /// uMerge.xaml 的交互逻辑
    /// </summary>
    public partial class uMerge : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Index of the photo pressed at the start of a drag; ChangeItemPos treats it as the source
        /// position.
        /// </summary>
        private int nSelIndex_Move;
        /// <summary>
        /// True from a press on an item image until release or until the mouse leaves the list box;
        /// while true, mouse moves count as dragging.
        /// </summary>
        public bool bIsMouseDown;

        /// <summary>
        /// Floating window shown during a drag; it is non-null only while a drag is in progress,
        /// and each exit path stops its timer and closes it.
        /// </summary>
        private Shadow win_Shadow;
        public wMerge wmerge;



        /// <summary>
        /// Items shown in the strip; every index field in this class refers to positions in this
        /// collection.
        /// </summary>
        public ObservableCollection<Photo> _photos = new ObservableCollection<Photo>();
        /// <summary>
        /// Position the edit operations act on; -1 means none, and each operation returns early in
        /// that case.
        /// </summary>
        public int nSelectIndex = -1;

        public uMerge()
        {
            InitializeComponent();

            this.DataContext = _photos;

            // Leaving the list box cancels a drag without reordering, so a release outside the box
            // cannot move anything.
            listBox.MouseLeave += (a, b) =>
            {
                if (bIsMouseDown)
                {
                    bIsMouseDown = false;
                    if (win_Shadow != null)
                    {
                        win_Shadow.timer.Stop();
                        win_Shadow.Close();
                        win_Shadow = null;
                    }
                }
            };

            // Right-clicking enables the item commands only when something is selected; Add is
            // enabled only when nothing is, so the two groups never apply together.
            listBox.MouseRightButtonUp += (a, b) =>
            {
                int selectedIndex = listBox.SelectedIndex;
                if (selectedIndex == -1)
                {
                    menu_left.IsEnabled = false;
                    menu_right.IsEnabled = false;
                    menu_rotate.IsEnabled = false;
                    menu_replace.IsEnabled = false;
                    menu_delete.IsEnabled = false;
                    menu_add.IsEnabled = true;
                }
                else
                {
                    menu_left.IsEnabled = true;
                    menu_right.IsEnabled = true;
                    menu_rotate.IsEnabled = true;
                    menu_replace.IsEnabled = true;
                    menu_delete.IsEnabled = true;
                    menu_add.IsEnabled = false;
                }
            };

            menu_left.Click += new RoutedEventHandler(menu_left_Click);
            menu_right.Click += new RoutedEventHandler(menu_right_Click);
            menu_rotate.Click += new RoutedEventHandler(menu_rotate_Click);
            menu_replace.Click += new RoutedEventHandler(menu_replace_Click);
            menu_delete.Click += new RoutedEventHandler(menu_delete_Click);
            menu_add.Click += new RoutedEventHandler(menu_add_Click);

            this.listBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBox_SelectionChanged);
            this.listBox.MouseMove += new MouseEventHandler(listBox_MouseMove);
            this.listBox.MouseLeftButtonUp += new MouseButtonEventHandler(listBox_MouseLeftButtonUp);
        }

        /// <summary>
        /// Only non-negative indexes are stored. When the selection is cleared, for example by a
        /// DataContext reset, nSelectIndex keeps the last real selection; Remove sets it to -1
        /// itself.
        /// </summary>
        private void listBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int selectedIndex = listBox.SelectedIndex;

            if (selectedIndex != -1)
            {
                this.nSelectIndex = selectedIndex;
            }
        }

        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bIsMouseDown = true;

            // Records the index of the pressed photo. Release compares it with the index
            // selected then.
            nSelIndex_Move = _photos.IndexOf((Photo)((FrameworkElement)sender).DataContext);
        }

        /// <summary>
        /// The first move after a press opens one Shadow labelled with the dragged photo's name;
        /// later moves only return while the button stays down.
        /// </summary>
        private void listBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (bIsMouseDown)
            {
                if (win_Shadow == null)
                {
                    win_Shadow = new Shadow(_photos[nSelIndex_Move].Name);
                    win_Shadow.Show();
                }
                return;
            }
            else
            {
                bIsMouseDown = false;
                if (win_Shadow != null)
                {
                    win_Shadow.timer.Stop();
                    win_Shadow.Close();
                    win_Shadow = null;
                }
            }
        }

        /// <summary>
        /// Completes a drag: ChangeItemPos moves the pressed item to the index selected at release,
        /// then the shadow window is closed.
        /// </summary>
        private void listBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (bIsMouseDown)
            {
                bIsMouseDown = false;
                if (nSelectIndex >= 0)
                {
                    ChangeItemPos();
                    if (win_Shadow != null)
                    {
                        win_Shadow.timer.Stop();
                        win_Shadow.Close();
                        win_Shadow = null;
                    }
                }
            }

            // With an empty list the binding is reset, so the list box redraws its empty state.
            if (listBox.Items.Count == 0)
            {
                listBox.DataContext = null;
                listBox.DataContext = this._photos;
            }
        }

        private void menu_add_Click(object sender, RoutedEventArgs e)
        {
            Add();
        }

        private void menu_delete_Click(object sender, RoutedEventArgs e)
        {
            Remove();
        }

        private void menu_replace_Click(object sender, RoutedEventArgs e)
        {
            Replace();
        }

        private void menu_rotate_Click(object sender, RoutedEventArgs e)
        {
            Rotate();
        }

        private void menu_right_Click(object sender, RoutedEventArgs e)
        {
            ToRight();
        }

        private void menu_left_Click(object sender, RoutedEventArgs e)
        {
            ToLeft();
        }

        /// <summary>
        /// Runs synchronously on the UI thread through Dispatcher.Invoke, so a call from another
        /// thread waits until the capture and the list update are done.
        /// </summary>
        public void Add()
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                // The main window's current settings are copied into its capture fields before
                // CapturePicture, which runs the capture and returns the saved file paths.
                GlobalHelper.g_main.Capture_IPI = GlobalHelper.g_main.IPI;
                GlobalHelper.g_main.Capture_LBI = GlobalHelper.g_main.LeftBorderInfo;
                GlobalHelper.g_main.Capture_MI = GlobalHelper.g_main.MI;
                GlobalHelper.g_main.Capture_VI = GlobalHelper.g_main.VI;
                GlobalHelper.g_main.Capture_FunType = 0;
                GlobalHelper.g_main.Capture_SI = GlobalHelper.g_main.SI;
                GlobalHelper.g_main.Capture_RI = GlobalHelper.g_main.RI;
                GlobalHelper.g_main.IsPlanCapture = false;
                GlobalHelper._strCapBtnName = "";

                List<string> filePath = GlobalHelper.g_main.CapturePicture();

                // Only the first returned path is used. Its matching entry, if any, is taken out
                // of the main window's collection so the file is listed in this strip instead.
                Photo photo = GlobalHelper.g_main._photos.Where(q => filePath.Count > 0 && q.Path.Equals(filePath[0])).FirstOrDefault();
                GlobalHelper.g_main._photos.Remove(photo);

                if (filePath.Count > 0)
                    _photos.Add(new Photo(filePath[0]));

                // An empty panel with nothing captured has no item to scroll to.
                if (listBox.Items.Count > 0)
                    listBox.ScrollIntoView(listBox.Items[listBox.Items.Count - 1]);
                // Selecting the last item fires SelectionChanged, which makes the new photo the
                // target of later commands; with an empty list this sets -1, which that handler
                // ignores.
                listBox.SelectedIndex = listBox.Items.Count - 1;
            }));
        }

        /// <summary>
        /// Moves the selected photo one place left. Example: at index 2, inserting it at 1 pushes
        /// the old copy to 3, and removing index 3 leaves the photo at 1.
        /// </summary>
        private void ToLeft()
        {
            if (nSelectIndex == -1)
                return;

            Photo photo = _photos[nSelectIndex];

            // The binding is detached while the collection is changed and reattached afterwards,
            // so the list is rebuilt from the final order.
            listBox.DataContext = null;

            if (photo != null && nSelectIndex > 0)
            {
                _photos.Insert(nSelectIndex - 1, photo);
                if (nSelectIndex + 1 > _photos.Count)
                    _photos.RemoveAt(_photos.Count);
                else
                    _photos.RemoveAt(nSelectIndex + 1);
            }
            listBox.DataContext = _photos;
            this.listBox.ScrollIntoView(this.listBox.Items[nSelectIndex]);
        }

        /// <summary>
        /// Moves the selected photo one place right. Example: at index 1 in four items, inserting
        /// at 3 leaves copies at 1 and 3, and removing index 1 leaves it at 2. The last item does
        /// not move.
        /// </summary>
        private void ToRight()
        {
            if (nSelectIndex == -1)
                return;

            Photo photo = _photos[nSelectIndex];

            listBox.DataContext = null;

            if (photo != null && nSelectIndex + 1 < _photos.Count)
            {
                if (nSelectIndex != _photos.Count - 1)
                {
                    _photos.Insert(nSelectIndex + 2, photo);
                    _photos.RemoveAt(nSelectIndex);
                }
                else
                {
                    return;
                }
            }

            listBox.DataContext = _photos;
        }

        /// <summary>
        /// Rotates the image file on disk through the imaging SDK. Only on success is the cached
        /// thumbnail for that path cleared and the photo refreshed so the list shows the rotated
        /// image.
        /// </summary>
        private void Rotate()
        {
            if (nSelectIndex == -1)
                return;

            Photo photo = _photos[nSelectIndex];

            if (photo != null)
            {
                if (RotateLeft_CGarvetiaImagrSDK_MFC(photo.Path))
                {
                    // The converter is only checked for presence under the "fic" resource key; the
                    // cache is cleared through the static method.
                    FileToIcon converter = base.Resources["fic"] as FileToIcon;
                    if (converter != null)
                    {
                        FileToIcon.ClearInstanceCacheStatic(photo.Path);
                        photo.FreshPath();
                    }
                }
            }
        }

        /// <summary>
        /// Captures a new picture and points the selected photo at it, keeping the photo's place in
        /// the strip. Capture settings are prepared the same way as in Add.
        /// </summary>
        private void Replace()
        {
            if (nSelectIndex == -1)
                return;

            Photo photo = _photos[nSelectIndex];
            if (photo != null)
            {
                GlobalHelper.g_main.Capture_IPI = GlobalHelper.g_main.IPI;
                GlobalHelper.g_main.Capture_LBI = GlobalHelper.g_main.LeftBorderInfo;
                GlobalHelper.g_main.Capture_MI = GlobalHelper.g_main.MI;
                GlobalHelper.g_main.Capture_VI = GlobalHelper.g_main.VI;
                GlobalHelper.g_main.Capture_FunType = 0;
                GlobalHelper.g_main.Capture_SI = GlobalHelper.g_main.SI;
                GlobalHelper.g_main.Capture_RI = GlobalHelper.g_main.RI;
                GlobalHelper.g_main.IsPlanCapture = false;
                GlobalHelper._strCapBtnName = "";

                List<string> filePath = GlobalHelper.g_main.CapturePicture();
                // Nothing captured: the photo keeps its file.
                if (filePath.Count == 0)
                    return;

                // As in Add, the new file is removed from the main window's collection so it
                // appears only here.
                Photo mainListPhoto = GlobalHelper.g_main._photos.Where(q => q.Path.Equals(filePath[0])).FirstOrDefault();
                GlobalHelper.g_main._photos.Remove(mainListPhoto);

                // After the path changes, the thumbnail cache for the new path is cleared and the
                // photo refreshed so the list shows the new image.
                photo.Path = filePath[0];

                FileToIcon converter = base.Resources["fic"] as FileToIcon;
                if (converter != null)
                {
                    FileToIcon.ClearInstanceCacheStatic(photo.Path);
                    photo.FreshPath();
                }
            }
        }

        private void Remove()
        {
            if (nSelectIndex == -1)
                return;

            Photo photo = _photos[nSelectIndex];
            if (photo != null)
            {
                this.listBox.DataContext = null;
                // Removes the first occurrence of the selected photo. The rebinding clears the
                // selection, and nSelectIndex with it.
                _photos.Remove(photo);
                nSelectIndex = -1;
                this.listBox.DataContext = this._photos;
            }
        }

        /// <summary>
        /// Moves the dragged item to the drop index. A new Photo with the same path is inserted and
        /// the original removed. Example, from 4 to 1: insert at 1 shifts the original to 5, then
        /// index 5 is removed.
        /// </summary>
        private void ChangeItemPos()
        {
            this.listBox.DataContext = null;

            Photo photo = null;
            if (nSelIndex_Move > nSelectIndex)
            {
                photo = new Photo(this._photos[nSelIndex_Move].Path);
                this._photos.Insert(nSelectIndex, photo);
                this._photos.RemoveAt(nSelIndex_Move + 1);
            }
            else if (nSelIndex_Move < nSelectIndex)
            {
                // Dragging right inserts after the target. Example, from 1 to 3: insert at 4,
                // remove index 1, and the photo ends at 3.
                photo = new Photo(this._photos[nSelIndex_Move].Path);
                this._photos.Insert(nSelectIndex + 1, photo);
                this._photos.RemoveAt(nSelIndex_Move);
            }
            else
            {
                // Same start and drop index: there is no move to make.
                return;
            }

            this.listBox.DataContext = this._photos;
        }

        /// <summary>
        /// The per-item buttons take the target from the clicked element's DataContext, not from
        /// the list selection. If IndexOf does not find the photo it returns -1, and the called
        /// operation then does nothing.
        /// </summary>
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            nSelectIndex = _photos.IndexOf((Photo)((FrameworkElement)sender).DataContext);
            Remove();
        }

        private void buttonLeft_Click(object sender, RoutedEventArgs e)
        {
            nSelectIndex = _photos.IndexOf((Photo)((FrameworkElement)sender).DataContext);
            ToLeft();
        }

        private void buttonRight_Click(object sender, RoutedEventArgs e)
        {
            nSelectIndex = _photos.IndexOf((Photo)((FrameworkElement)sender).DataContext);
            ToRight();
        }

        private void buttonEdit_Click(object sender, RoutedEventArgs e)
        {
            nSelectIndex = _photos.IndexOf((Photo)((FrameworkElement)sender).DataContext);
            Replace();
        }

        private void buttonRotate_Click(object sender, RoutedEventArgs e)
        {
            nSelectIndex = _photos.IndexOf((Photo)((FrameworkElement)sender).DataContext);
            Rotate();
        }

        /// <summary>
        /// Queued with BeginInvoke. It opens the selected photo's file with the shell "open" verb,
        /// and only if the file still exists on disk.
        /// </summary>
        private void listBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                if (this.listBox.SelectedIndex < 0)
                    return;

                if (File.Exists(this._photos[listBox.SelectedIndex].Path))
                    WinShell.API.ShellExecute(IntPtr.Zero, "open", this._photos[listBox.SelectedIndex].Path, "", "", WinShell.ShowCommands.SW_SHOWNORMAL);
            }));
        }
    }
}
