using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using MToolkit.Controls.VideoManager.Models;
using Scan.UserControls;
using VelraDex.Helper;

namespace VelraDex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region 图片列表操作
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SHObjectProperties(IntPtr hwnd, uint shopObjectType, string pszObjectName, string pszPropertyPage);
        private const uint SHOP_FILEPATH = 0x2;

        /// <summary>
        /// Acts on every selected file of listbox_img: 3 copies them to the clipboard as a file drop
        /// list, 6 opens their shell property sheets. The menu handlers queue one call per selected
        /// file; copying again gives the same clipboard, and the shell keeps one property sheet per
        /// file, so a repeated call brings the open sheet forward.
        /// </summary>
        public void ListOperation(int nOperation)
        {
            StringCollection files = new StringCollection();
            foreach (Photo photo in listbox_img.SelectedItems)
            {
                files.Add(photo.Path);
            }
            switch (nOperation)
            {
                case 3: //复制
                    Clipboard.SetFileDropList(files);
                    break;
                case 6: //属性
                    foreach (string file in files)
                    {
                        SHObjectProperties(new WindowInteropHelper(this).Handle, SHOP_FILEPATH, file, null);
                    }
                    break;
            }
        }

        /// <summary>
        /// 图片对比: the selected pictures (the menu allows at most six) side by side in one window,
        /// one row for up to three, two rows for more.
        /// </summary>
        public void CompareImage()
        {
            UniformGrid grid = new UniformGrid();
            grid.Rows = listbox_img.SelectedItems.Count > 3 ? 2 : 1;
            foreach (Photo photo in listbox_img.SelectedItems)
            {
                Image img = new Image();
                img.Source = LoadBitmap(photo.Path);
                img.Margin = new Thickness(2);
                grid.Children.Add(img);
            }
            Window win = new Window();
            win.Title = menu_contrast.Header as string;
            win.Content = grid;
            win.Owner = this;
            win.WindowState = WindowState.Maximized;
            win.Show();
        }

        /// <summary>
        /// Prints the selected pictures, one page each, scaled to the page. Print runs queued after
        /// the menu click, so its own failures are reported here.
        /// </summary>
        public void Print()
        {
            try
            {
                PrintDialog pd = new PrintDialog();
                if (pd.ShowDialog() != true)
                {
                    return;
                }
                FixedDocument doc = new FixedDocument();
                foreach (Photo photo in listbox_img.SelectedItems)
                {
                    Image img = new Image();
                    img.Source = LoadBitmap(photo.Path);
                    img.Width = pd.PrintableAreaWidth;
                    img.Height = pd.PrintableAreaHeight;
                    FixedPage page = new FixedPage();
                    page.Width = pd.PrintableAreaWidth;
                    page.Height = pd.PrintableAreaHeight;
                    page.Children.Add(img);
                    PageContent content = new PageContent();
                    content.Child = page;
                    doc.Pages.Add(content);
                }
                pd.PrintDocument(doc.DocumentPaginator, this.Title);
            }
            catch (Exception)
            {
                CaptureTooltip(Application.Current.Resources["string_main_PrintFault"] as string, MessageType.Information);
            }
        }

        /// <summary>
        /// Loads the whole file at once (OnLoad), so the picture does not keep the file locked and
        /// it can still be renamed or deleted from the list.
        /// </summary>
        private static BitmapImage LoadBitmap(string path)
        {
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.UriSource = new Uri(path, UriKind.Absolute);
            bi.EndInit();
            return bi;
        }

        /// <summary>
        /// 命名规则: opens the program settings window on its save tab with this window's settings
        /// objects; its tabs edit them, and what it holds when it closes is taken back.
        /// </summary>
        private void menu_namerule_Click(object sender, RoutedEventArgs e)
        {
            uProgramSet ups = new uProgramSet();
            ups.DVI = this.DVI;
            ups.IPI = this.IPI;
            ups.SI = this.SI;
            ups.MI = this.MI;
            ups.CurSelect = CurSelectTab;
            ups.ti_save.IsSelected = true;
            ups.ShowDialog();
            DVI.PhotoModel = ups.DVI.PhotoModel;
            IPI = ups.IPI;
            SI = ups.SI;
            MI = ups.MI;
        }
        #endregion

        #region 副头
        /// <summary>
        /// 副头截图: saves the second camera's frame under the next file name and lists it. A failed
        /// capture shows the sub-capture fault and steps the serial back, as GetPictures does.
        /// </summary>
        private void SubCaptureImageToFile()
        {
            string fp = GetFilePath(SI, IPI);
            CaptureSound();
            if (GlobalHelper.VideoControl.SnapshotCapture(DeviceType.SubVideo, fp, IPI.JpgP) == 0)
            {
                AddToList(fp);
            }
            else
            {
                CaptureTooltip(Application.Current.Resources["string_main_SubCaptureFault"] as string, 1);
                imgIndex--;
            }
        }

        /// <summary>
        /// Copies the second camera's box position and size into VI before the settings dialog
        /// shows them (the box is restored from VI at start).
        /// </summary>
        private void ResetViaPositionText()
        {
            VI.X = Canvas.GetLeft(con_vcap);
            VI.Y = Canvas.GetTop(con_vcap);
            VI.Width = con_vcap.Width;
            VI.Height = con_vcap.Height;
        }
        #endregion

        #region 裁切
        /// <summary>
        /// Hands the device the crop area of the current settings: the manual box when Exp is 1,
        /// otherwise the whole canvas, then the auto crop mode of Skew (0 default, 1 single, 2 multi).
        /// </summary>
        private void SetAutoCropArea()
        {
            if (LeftBorderInfo.Exp == 1)
            {
                CropAreaHelper.CustomCropArea(DeviceType.Video, (int)CropAreaOuter.Rect.Left, (int)CropAreaOuter.Rect.Top, (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth), (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
            }
            else
            {
                CropAreaHelper.CustomCropArea(DeviceType.Video, 0, 0, (int)canvas_shoudong.ActualWidth, (int)canvas_shoudong.ActualHeight);
            }
            CropAreaHelper.AutoCropArea(DeviceType.Video, LeftBorderInfo.Skew);
        }

        /// <summary>
        /// 0 shows the default option, 1 single-image crop and 2 multi-image crop on btn_autocut. Any
        /// other value falls back to the default.
        /// </summary>
        private void UpdateAutoCut(int skew)
        {
            switch (skew)
            {
                case 1:
                    {
                        btn_autocut_text.Text = rb_dantucaiqie_text.Text; //单图裁切
                        btn_autocut_img.Source = rb_dantucaiqie_img.Source;
                        break;
                    }
                case 2:
                    {
                        btn_autocut_text.Text = rb_duotucaiqie_text.Text; //多图裁切
                        btn_autocut_img.Source = rb_duotucaiqie_img.Source;
                        break;
                    }
                default:
                    {
                        btn_autocut_text.Text = rb_huifumoren_text.Text; //恢复默认
                        btn_autocut_img.Source = rb_huifumoren_img.Source;
                        break;
                    }
            }
        }

        /// <summary>
        /// Four zero-length guide lines at the press point, in grid_capture_video. Dragging moves
        /// the corner C to the mouse (grid_capture_video_MouseMove); A stays at the press point.
        /// </summary>
        private void Init4Line()
        {
            _lineAB = NewCropLine();
            _lineBC = NewCropLine();
            _lineCD = NewCropLine();
            _lineDA = NewCropLine();
        }

        private Line NewCropLine()
        {
            Line line = new Line();
            line.X1 = line.X2 = _pointDownInImg.X;
            line.Y1 = line.Y2 = _pointDownInImg.Y;
            line.Stroke = Brushes.Red;
            line.StrokeThickness = 1;
            grid_capture_video.Children.Add(line);
            return line;
        }
        #endregion

        #region 左右侧栏
        /// <summary>
        /// Column 0 of grid_main is the left bar. Unless it is fixed, the bar opens while the mouse
        /// is over it and closes dSec seconds after the mouse moves off it (0: at once, on a click).
        /// </summary>
        private void UpdateLeftBord(double dSec)
        {
            if (bLeftIsFix)
            {
                return;
            }
            if (Mouse.GetPosition(grid_main).X <= leftBordLength.Value)
            {
                _CloseLeftBordTimer.Stop();
                OpenLeftBord();
            }
            else if (!_CloseLeftBordTimer.IsEnabled)
            {
                _CloseLeftBordTimer = new DispatcherTimer();
                _CloseLeftBordTimer.Interval = TimeSpan.FromSeconds(dSec);
                _CloseLeftBordTimer.Tick += (a, b) =>
                {
                    _CloseLeftBordTimer.Stop();
                    grid_main.ColumnDefinitions[0].Width = new GridLength(0);
                };
                _CloseLeftBordTimer.Start();
            }
        }

        private void OpenLeftBord()
        {
            grid_main.ColumnDefinitions[0].Width = leftBordLength;
        }

        /// <summary>
        /// true pins the left bar (it no longer closes by itself), false lets it close again.
        /// </summary>
        private void FixLeft(bool bFix)
        {
            bLeftIsFix = bFix;
            if (bFix)
            {
                _CloseLeftBordTimer.Stop();
            }
        }

        /// <summary>
        /// Switches the picture list (the last column of grid_main) between shown and hidden. The
        /// constructor flips the loaded isOpenRight once before its call, so the saved state is
        /// what shows at start.
        /// </summary>
        private void UpdateRightBord()
        {
            isOpenRight = !isOpenRight;
            grid_main.ColumnDefinitions[2].Width = isOpenRight ? rightListLength : new GridLength(0);
        }

        private void btn_right_exp_Click(object sender, RoutedEventArgs e)
        {
            UpdateRightBord();
        }
        #endregion

        #region 标题栏
        private void grid_title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && this.WindowState == WindowState.Normal)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Dragging the title of the maximised window restores it under the mouse and moves it on.
        /// </summary>
        private void grid_title_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && this.WindowState == WindowState.Maximized)
            {
                Point p = e.GetPosition(this);
                double dRate = p.X / this.ActualWidth;
                this.WindowState = WindowState.Normal;
                this.btn_max.SetResourceReference(FrameworkElement.StyleProperty, "ButtonStyle_TitleBT_Max");
                this.Left = SystemParameters.WorkArea.Left + p.X - this.RestoreBounds.Width * dRate;
                this.Top = SystemParameters.WorkArea.Top;
                this.DragMove();
            }
        }
        #endregion

        #region 相机按键
        /// <summary>
        /// The camera's own capture button: captures as the capture button does, when it is enabled.
        /// The SDK may raise it off the UI thread.
        /// </summary>
        private void ClickExecute()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (btn_capture.IsEnabled)
                {
                    btn_capture_Click(this, new RoutedEventArgs());
                }
            }));
        }

        /// <summary>
        /// 触控信号监视: the touch-key thread (TouchKey) clears IsTouchKeyAnswered while it waits in
        /// GetSnapState and sets it when the read comes back. No read back over two ticks means no
        /// camera signal (none there, or a shielded one); the tip is shown once, as a window so it
        /// is seen in tray mode too, and again only after reads have come back.
        /// </summary>
        private void SetTouchKeyTimer()
        {
            bool bLastAnswered = true;
            TouchKeyTimer = new DispatcherTimer();
            TouchKeyTimer.Interval = TimeSpan.FromSeconds(1);
            TouchKeyTimer.Tick += (a, b) =>
            {
                if (IsTouchKeyAnswered)
                {
                    wtpNoCamera = null;
                }
                else if (!bLastAnswered && wtpNoCamera == null && !isUninitFinish)
                {
                    wtpNoCamera = new win_Tip(Application.Current.Resources["string_main_USB_Fail"] as string);
                    wtpNoCamera.Show();
                }
                bLastAnswered = IsTouchKeyAnswered;
            };
            TouchKeyTimer.Start();
        }
        #endregion

        /// <summary>
        /// Ends the rename menu_rename starts (GlobalHelper.RenamePhoto): the box's own entry (a box
        /// an earlier rename left open included) takes the typed name in its own folder.
        /// </summary>
        private void txt_rename_LostFocus(object sender, RoutedEventArgs e)
        {
            Photo photo = ((TextBox)sender).DataContext as Photo;
            if (photo == null || !photo.IsEdit)
            {
                return;
            }
            photo.IsEdit = false;
            GlobalHelper.RenamePhoto = null;
            string strName = ((TextBox)sender).Text.Trim();
            if (strName.Length == 0 || strName == photo.Name)
            {
                return;
            }
            try
            {
                string strNewPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(photo.Path), strName);
                System.IO.File.Move(photo.Path, strNewPath);
                photo.Path = strNewPath;
                photo.Name = strName;
            }
            catch (Exception ex)
            {
                CaptureTooltip(ex.Message, MessageType.Information);
            }
        }
    }
}
