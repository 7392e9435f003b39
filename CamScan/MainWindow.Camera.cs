/*
 * Wires the main window's camera view when it loads. It creates the shared
 * VideoControllerWorkspace, subscribes to its resolution, device-change and error events, and
 * restores the crop mode, file format, save folder and second-camera state from saved settings. A
 * background thread polls the current device's snap state every 100 ms; on a press it either
 * brings the hidden window back or runs a capture on a worker task that returns to the UI thread
 * through the Dispatcher. The isUninitFinish flag links the device events and that thread: it is
 * set while devices are torn down, which pauses polling, and cleared once the new device set
 * arrives. Mouse handlers on the preview let the user drag a manual crop box, whose bounds are
 * kept in CropAreaOuter.Rect and sent to CropAreaHelper as left, top, right and bottom.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelraDex.Helper;
using MToolkit.Controls.VideoManager.Models;
using MToolkit.Controls.VideoManager.SDK;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Collections.Generic;
using MToolkit.Controls.VideoManager.EventHandlers;
using System.Threading.Tasks;
using MToolkit.Controls.VideoManager;
using System.Diagnostics;
using MToolkit.Controls.Transforms.Models;
using Microsoft.Win32;
using WinShell;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using Newtonsoft.Json;

namespace VelraDex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {

        #region Event Method
        /// <summary>
        /// Runs once the window has loaded, when named controls and their actual sizes exist. The
        /// order matters: the workspace must exist before any handler attaches to it, and
        /// CropAreaOuter.Rect is filled before the saved Skew mode pushes it to the crop helper
        /// near the end.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // GlobalHelper.VideoControl is shared state read by every handler below and by the
            // touch-key thread, so it is assigned before anything subscribes.
            GlobalHelper.VideoControl = new VideoControllerWorkspace();
            // The window binds to the workspace, while TransController and the proportion label
            // keep the window itself as their source so they bind to its own properties.
            DataContext = GlobalHelper.VideoControl;
            TransController.DataContext = this;
            lb_proportion.DataContext = this;
            GlobalHelper.VideoControl.InitializeDeviceCollection();

            // clickHandler is static, so ClickExecute is attached to the type rather than to this
            // workspace instance.
            VideoControllerWorkspace.clickHandler += ClickExecute;

            GlobalHelper.VideoControl.InitializedBeeBird();
            // Reads the brightness (parameter index 0) and saturation (index 3) minimum, maximum,
            // current value, default and flag into window fields through ref. The same two reads
            // run again after each device collection change, so these fields are refreshed for the
            // new device then.
            GlobalHelper.VideoControl.GetVideoParameter(0, 0, 0, ref brightmin, ref brightmax, ref brightlvalue, ref brightldefault, ref brightflag);
            GlobalHelper.VideoControl.GetVideoParameter(0, 0, 3, ref satmin, ref satmax, ref satlvalue, ref satldefault, ref satflag);

            // Fires when the stream reports its real size. The preview image takes that size, and
            // OriginalWidth and OriginalHeight store it.
            GlobalHelper.VideoControl.ResolutionChanged += (s, args) =>
            {
                img_capture_video.Height = args.RealHeight;
                img_capture_video.Width = args.RealWidth;
                OriginalWidth = args.RealWidth;
                OriginalHeight = args.RealHeight;

                // ViewMode ends as None. Passing through Vertical first means the final assignment
                // is always a change from a different value, even when the mode was already None.
                ViewMode = ViewMode.Vertical;
                ViewMode = ViewMode.None;

                // Only a return of 0 from AutoFocus shows the focus button; any other code
                // collapses it, so the button's visibility is decided again on every resolution
                // change.
                int nRslt = SnapShotHelper.AutoFocus(DeviceType.A_Type_Video);
                if (nRslt == 0)
                {
                    btn_AutoFocus.Visibility = Visibility.Visible;
                }
                else
                {
                    btn_AutoFocus.Visibility = Visibility.Collapsed;
                }
                // dPreviewMarginLeft records the preview border's Canvas left after this resize.
                dPreviewMarginLeft = Canvas.GetLeft(border_Video);
            };

            // Raised before the device set is replaced. Setting isUninitFinish makes the touch-key
            // thread skip its polls until DeviceCollectionChanged clears the flag again. The UI
            // work goes through Dispatcher.Invoke, so it runs on the UI thread whichever thread
            // raises the event.
            GlobalHelper.VideoControl.OnDeviceCollectionChanging += (a, b) =>
            {
                CmRecognizeHelper.cardOCRInitIDCardOCR();
                isUninitFinish = true;
                Application.Current.Dispatcher.Invoke(() =>
                    {
                        // If the second-camera overlay is showing, it is closed with the same
                        // steps the close radio button and the error handler use: clear the flag,
                        // show the button as closed, stop the deputy and hide the overlay.
                        if (canvas_vcap.Visibility == Visibility.Visible)
                        {
                            _bIsVcapOpen = false;
                            UpdateSubCamera(false);//按钮置灰且状态为关闭
                            GlobalHelper.VideoControl.StopDeputy();//真正的停止副机
                            GlobalHelper.VideoControl.DeputyEnable = false;//停副机在停一次多余
                            canvas_vcap.Visibility = Visibility.Hidden;
                        }
                        // With a crop mode active (Skew 1 or 2), the automatic crop area is sent
                        // again for the main video device; this overload is called without a Skew
                        // argument.
                        if (LeftBorderInfo.Skew > 0)
                        {
                            CropAreaHelper.AutoCropArea(DeviceType.A_Type_Video);
                        }
                        // Only one capture panel is closed here: the AC panel wins when both are
                        // visible.
                        if (uAC.Visibility == Visibility.Visible)
                        {
                            CloseACCapture();
                        }
                        else if (uSC.Visibility == Visibility.Visible)
                        {
                            CloseSCCapture();
                        }
                    }
                );
            };

            // Raised once the new device set is in place; clearing isUninitFinish lets the
            // touch-key thread resume polling.
            GlobalHelper.VideoControl.DeviceCollectionChanged += (s, args) =>
            {
                isUninitFinish = false;
                // The event's license flag enables or disables the PDF and TIF radio buttons
                // reached through wb and is also stored in isLicense; when wb is null, neither
                // happens.
                if (wb != null)
                {
                    wb.Dispatcher.Invoke(() =>
                     {
                         wb.radio_PDF.IsEnabled = args.IsCameraLicense;
                         wb.radio_TIF.IsEnabled = isLicense = args.IsCameraLicense;
                     });
                }
                GlobalHelper.VideoControl.GetVideoParameter(0, 0, 0, ref brightmin, ref brightmax, ref brightlvalue, ref brightldefault, ref brightflag);
                GlobalHelper.VideoControl.GetVideoParameter(0, 0, 3, ref satmin, ref satmax, ref satlvalue, ref satldefault, ref satflag);
                // The slider reached through ws is reset to 0, using that slider's own Dispatcher.
                if (ws != null)
                {

                    ws.u_DevSet.slider_photo.Dispatcher.Invoke(() =>
                     {
                         ws.u_DevSet.slider_photo.Value = 0;
                     });
                }

                // The check and the removal both run on the window's Dispatcher, so _photos is
                // changed on the UI thread.
                if (loadingPhoto != null)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // The placeholder photo loadingPhoto is removed from the list when the device
                        // changes.
                        if (_photos.Contains(loadingPhoto))
                        {
                            _photos.Remove(loadingPhoto);
                        }

                    });
                }

                // With no current device, the manual crop overlay is hidden. Otherwise, if manual
                // crop (Exp 1) is the saved mode, its radio button is checked again, the overlay
                // is shown and, for Skew 1 or 2, the existing rectangle is sent before the
                // automatic crop.
                if (GlobalHelper.VideoControl.CurrentDevice == null)
                {
                    canvas_shoudong.Dispatcher.Invoke(() =>
                    {
                        canvas_shoudong.Visibility = Visibility.Hidden;
                    });
                }
                else if (LeftBorderInfo.Exp == 1)
                {
                    rb_shoudong.Dispatcher.Invoke(() =>
                     {
                         rb_shoudong.IsChecked = true;
                         canvas_shoudong.Visibility = Visibility.Visible;
                         switch (LeftBorderInfo.Skew)
                         {
                             case 0:
                                 break;
                             case 1:
                                 // CustomCropArea receives left, top, right and bottom; right and
                                 // bottom are the rectangle's origin plus con_shoudong's actual
                                 // size. Example: a Rect at (40, 30) with a 200 × 100 box gives
                                 // 40, 30, 240, 130, and the int casts drop any fractional pixels.
                                 CropAreaHelper.CustomCropArea(DeviceType.A_Type_Video,
                                     (int)CropAreaOuter.Rect.Left,
                                     (int)CropAreaOuter.Rect.Top,
                                     (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth),
                                     (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
                                 CropAreaHelper.AutoCropArea(DeviceType.A_Type_Video, LeftBorderInfo.Skew);
                                 break;
                             case 2:
                                 CropAreaHelper.CustomCropArea(DeviceType.A_Type_Video,
                                     (int)CropAreaOuter.Rect.Left,
                                     (int)CropAreaOuter.Rect.Top,
                                     (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth),
                                     (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
                                 CropAreaHelper.AutoCropArea(DeviceType.A_Type_Video, LeftBorderInfo.Skew);
                                 break;
                         }
                     });
                }
                // This runs after the manual branch, so with Exp 1 and Skew 1 or 2, AutoCropArea
                // is called a second time with the same Skew.
                if (LeftBorderInfo.Skew > 0)
                {
                    CropAreaHelper.AutoCropArea(DeviceType.A_Type_Video, LeftBorderInfo.Skew);
                }
            };

            // On a device error, a tooltip is shown and then the second camera is shut down. The
            // shutdown is queued on a pool task that invokes straight back onto the UI thread, so
            // the controls are changed there.
            GlobalHelper.VideoControl.OnError += (a, b) =>
            {
                CaptureTooltip(Application.Current.Resources["string_main_USB_Fail"] as string, MessageType.Information);
                Task.Factory.StartNew(() =>
                {
                    this.Dispatcher.Invoke(() =>
                        {
                            _bIsVcapOpen = false;
                            UpdateSubCamera(false);//按钮置灰且状态为关闭
                            GlobalHelper.VideoControl.StopDeputy();//真正的停止副机
                            GlobalHelper.VideoControl.DeputyEnable = false;//停副机在停一次多余
                            canvas_vcap.Visibility = Visibility.Hidden;
                        }
                    );
                });

            };

            // Starts the polling thread, which reads GlobalHelper.VideoControl and so needs it to
            // be assigned already.
            TouchKey();

            SetTouchKeyTimer();

            // Whenever the manual crop box changes size, CropAreaOuter.Rect is rebuilt from the
            // box's canvas position and actual size and sent to the crop helper. Because
            // ActualWidth and ActualHeight update only after layout, this handler delivers the
            // final size at the end of a drag.
            con_shoudong.SizeChanged += (a, b) =>
            {
                CropAreaOuter.Rect = new Rect(Canvas.GetLeft(con_shoudong), Canvas.GetTop(con_shoudong), con_shoudong.ActualWidth, con_shoudong.ActualHeight);
                CropAreaHelper.CustomCropArea(DeviceType.A_Type_Video,
                    (int)CropAreaOuter.Rect.Left,
                    (int)CropAreaOuter.Rect.Top,
                    (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth),
                    (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
            };

            this.Topmost = false;
            // Space and Return are caught at the window before child controls see them; see
            // MainWindow_PreviewKeyDown.
            PreviewKeyDown += MainWindow_PreviewKeyDown;

            // The saved format index selects the list entry. The label shows the item text after
            // its last colon, skipping the colon and one space. Example: an item whose ToString()
            // is 'ListBoxItem: PDF' gives 'PDF'. Without a colon, LastIndexOf returns -1, so only
            // the first character is dropped.
            listbox_FileFormat.SelectedIndex = ipi.Format;
            string strSelectItem = listbox_FileFormat.SelectedItem.ToString();
            strSelectItem = strSelectItem.Substring(strSelectItem.LastIndexOf(":") + 2);
            lb_fileFormat.Content = strSelectItem;

            // Changing the choice updates the label the same way, writes the index back to
            // ipi.Format and closes the popup.
            listbox_FileFormat.SelectionChanged += (a, b) =>
            {
                strSelectItem = listbox_FileFormat.SelectedItem.ToString();
                strSelectItem = strSelectItem.Substring(strSelectItem.LastIndexOf(":") + 2);
                lb_fileFormat.Content = strSelectItem;
                ipi.Format = listbox_FileFormat.SelectedIndex;
                popup_FileFormat.IsOpen = false;
            };

            // Toggles status bar row 3 between 31 pixels and 0 and swaps the two arrow images. The
            // check compares GridLength values, so any height other than exactly 31 pixels,
            // including 0, Auto or star, takes the show branch.
            btn_StatusBar_Visibility.Click += (a, b) =>
            {
                GridLength glMax = new GridLength(31);
                GridLength glMin = new GridLength(0);
                if (grid_main.RowDefinitions[3].Height == glMax)
                {
                    img_StatusBar1.Visibility = Visibility.Collapsed;
                    img_StatusBar2.Visibility = Visibility.Visible;
                    grid_main.RowDefinitions[3].Height = glMin;
                }
                else
                {
                    img_StatusBar1.Visibility = Visibility.Visible;
                    img_StatusBar2.Visibility = Visibility.Collapsed;
                    grid_main.RowDefinitions[3].Height = glMax;
                }
            };

            txt_folder.Content = SI.Folder;
            // Opening the second camera needs at least one deputy device and an image on the main
            // preview; otherwise UpdateSubCamera(false) returns the button to the closed state and
            // nothing else changes.
            rb_openSubCamera.Checked += (a, b) =>
            {
                if (GlobalHelper.VideoControl.DeputyCollection.Count == 0)
                {
                    CaptureTooltip(Application.Current.Resources["string_main_NoSubCamera"] as string, MessageType.Information);
                    UpdateSubCamera(false);
                    return;
                }

                if (img_capture_video.Source == null)
                {
                    UpdateSubCamera(false);
                    return;
                }

                if (LeftBorderInfo.Skew == 2)//判断现在开启的是否为多图双面才需要吐出窗口
                {
                    // ShowDialog is modal and its Closed handler has run by the time it returns,
                    // so the overlay positioning after this branch sees the state the user chose.
                    wAlreadyOpenMulti win = new wAlreadyOpenMulti();
                    win.Closed += (d, p) =>
                    {
                        if (win._bIsOK)
                        {
                            // Accepting switches to single-image crop (Skew 1) with CaptureStyle 0
                            // through the backing field _leftBorderInfo, then enables the deputy
                            // and shows the overlay.
                            _leftBorderInfo.Skew = 1;
                            this.Dispatcher.Invoke(() =>
                                {
                                    rb_dantucaiqie.IsChecked = true;
                                });
                            _leftBorderInfo.CaptureStyle = 0;
                            UpdateSubCamera(true);//按钮置灰且状态为开启
                            GlobalHelper.VideoControl.DeputyEnable = true;
                            _bIsVcapOpen = true;
                            canvas_vcap.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // If the user cancels, the second camera stays closed and the radio
                            // button for the current Skew, multi-image crop, stays checked.
                            rb_duotucaiqie.IsChecked = true;
                            if (_leftBorderInfo.Skew == 0)
                            {
                                rb_huifumoren.IsChecked = true;
                            }
                            else if(_leftBorderInfo.Skew == 1)
                            {
                                rb_dantucaiqie.IsChecked = true;
                            }
                            UpdateSubCamera(false);//按钮置灰且状态为关闭
                        }
                    };
                    win.ShowDialog();
                }
                else
                {
                    // If the deputy has not produced a frame yet, deputyLabel is shown over the
                    // empty box.
                    if(img_capture_vcapvideo.Source==null)
                    {
                        deputyLabel.Visibility = Visibility.Visible;
                    }
                        UpdateSubCamera(true);//按钮置灰且状态为开启
                        GlobalHelper.VideoControl.DeputyEnable = true;
                        _bIsVcapOpen = true;
                        canvas_vcap.Visibility = Visibility.Visible;

                    // Keeps the second-camera box inside its canvas by pulling it back from the
                    // bottom and right edges. Example: canvas 600 high, box top 550 and height 120
                    // gives 670 > 600, so top becomes 480. The top and left edges are not clamped.
                    double cnvsOnMainCameraLeftValue = Canvas.GetLeft(con_vcap);
                    double cnvsOnMainCameraTopValue = Canvas.GetTop(con_vcap);

                    if (canvas_vcap.ActualHeight < cnvsOnMainCameraTopValue + con_vcap.Height)
                    {
                        Canvas.SetTop(con_vcap, canvas_vcap.ActualHeight - con_vcap.Height);
                    }
                    if (canvas_vcap.ActualWidth < cnvsOnMainCameraLeftValue + con_vcap.Width)
                    {
                        Canvas.SetLeft(con_vcap, canvas_vcap.ActualWidth - con_vcap.Width);
                    }
                }

                // In both branches, the overlay canvas is moved to the main preview border's
                // position, so the second-camera box sits over the main image.
                double leftvalue = Canvas.GetLeft(border_Video);
                double topvalue = Canvas.GetTop(border_Video);
                Canvas.SetLeft(canvas_vcap, leftvalue);
                Canvas.SetTop(canvas_vcap, topvalue);
            };

            // Closing the second camera runs the same four steps used on device change and on
            // error.
            rb_closeSubCamera.Checked += (a, b) =>
            {
                _bIsVcapOpen = false;
                UpdateSubCamera(false);//按钮置灰且状态为关闭
                GlobalHelper.VideoControl.StopDeputy();//真正的停止副机
                GlobalHelper.VideoControl.DeputyEnable = false;//停副机在停一次多余
                canvas_vcap.Visibility = Visibility.Hidden;
            };

            // The full save path goes into the tooltip and a shortened name into the label: the
            // text from the last backslash, cut to 10 characters with dots around it. Example:
            // C:\Data\ScannedDocuments gives \ScannedDocuments (17 characters), shown as
            // ...\ScannedDo...; \Docs becomes ...\Docs.
            string originalStr = si.Folder;
            txt_folder.ToolTip = originalStr;

            string showStr = originalStr.Substring(originalStr.LastIndexOf(@"\"));
            if (showStr.Length > 10)
            {
                showStr = "..." + showStr.Substring(0, 10) + "...";
            }
            else
            {
                showStr = "..." + showStr;
            }
            txt_folder.Content = showStr;

            // Hover and press swap the button images and hide the separator image while the
            // pointer is over the grid; leaving restores the separator.
            grid_Select.MouseEnter += (a, b) =>
            {
                Image_Select_MouseEnter.Visibility = Visibility.Visible;
                Image_Select_MouseDown.Visibility = Visibility.Hidden;
                Image_fengefu.Visibility = Visibility.Hidden;
            };
            grid_Select.MouseLeave += (a, b) =>
            {
                Image_Select_MouseEnter.Visibility = Visibility.Hidden;
                Image_Select_MouseDown.Visibility = Visibility.Hidden;
                Image_fengefu.Visibility = Visibility.Visible;
            };
            grid_Select.MouseLeftButtonDown += (a, b) =>
            {
                Image_Select_MouseEnter.Visibility = Visibility.Hidden;
                Image_Select_MouseDown.Visibility = Visibility.Visible;
                Image_fengefu.Visibility = Visibility.Hidden;

                // On OK, the chosen path is stored in si.Folder and shown with the same shortening
                // used at load; on cancel, nothing changes.
                System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                fbd.ShowNewFolderButton = true;
                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string originalStr2 = fbd.SelectedPath;
                    txt_folder.ToolTip = originalStr2;
                    si.Folder = originalStr2;
                    string showStr2 = originalStr2.Substring(originalStr2.LastIndexOf(@"\"));
                    if (showStr2.Length > 10)
                    {
                        showStr2 = "..." + showStr2.Substring(0, 10) + "...";
                    }
                    else
                    {
                        showStr2 = "..." + showStr2;
                    }
                    txt_folder.Content = showStr2;
                }
            };

            grid_Open.MouseEnter += (a, b) =>
            {
                Image_Open_MouseEnter.Visibility = Visibility.Visible;
                Image_Open_MouseDown.Visibility = Visibility.Hidden;
                Image_fengefu.Visibility = Visibility.Hidden;
            };

            grid_Open.MouseLeave += (a, b) =>
            {
                Image_Open_MouseEnter.Visibility = Visibility.Hidden;
                Image_Open_MouseDown.Visibility = Visibility.Hidden;
                Image_fengefu.Visibility = Visibility.Visible;
            };

            grid_Open.MouseLeftButtonDown += (a, b) =>
            {
                Image_Open_MouseEnter.Visibility = Visibility.Hidden;
                Image_Open_MouseDown.Visibility = Visibility.Visible;
                Image_fengefu.Visibility = Visibility.Hidden;
                // Process.Start passes si.Folder as the Explorer argument, so the current save
                // folder opens.
                System.Diagnostics.Process.Start(@"explorer.exe", si.Folder);
            };

            // CropAreaOuter.Rect is taken from the manual box before the switch below sends it to
            // CustomCropArea for Skew 1 and 2; with other Exp values, the rectangle keeps whatever
            // it already held.
            if (LeftBorderInfo.Exp == 1)
            {
                CropAreaOuter.Rect = new Rect(Canvas.GetLeft(con_shoudong), Canvas.GetTop(con_shoudong), con_shoudong.ActualWidth, con_shoudong.ActualHeight);
            }

            // The saved Skew picks the crop: 0 sends nothing, while 1 and 2 send the manual
            // rectangle and then the automatic crop with that Skew. Other values fall through with
            // no case.
            switch (LeftBorderInfo.Skew)
            {
                case 0:
                    break;
                case 1:
                    CropAreaHelper.CustomCropArea(DeviceType.A_Type_Video,
                        (int)CropAreaOuter.Rect.Left,
                        (int)CropAreaOuter.Rect.Top,
                        (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth),
                        (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
                    CropAreaHelper.AutoCropArea(DeviceType.A_Type_Video, LeftBorderInfo.Skew);
                    break;
                case 2:
                    CropAreaHelper.CustomCropArea(DeviceType.A_Type_Video,
                        (int)CropAreaOuter.Rect.Left,
                        (int)CropAreaOuter.Rect.Top,
                        (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth),
                        (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
                    CropAreaHelper.AutoCropArea(DeviceType.A_Type_Video, LeftBorderInfo.Skew);
                    break;
                
            }

            // Restores the saved second-camera choice. With no deputy devices, checking the close
            // button raises its Checked handler, which stops the deputy and hides the overlay.
            // Otherwise the deputy is enabled and the waiting label is shown.
            if (rb_openSubCamera.IsChecked == true)
            {
                if (GlobalHelper.VideoControl.DeputyCollection.Count == 0)
                {
                    rb_closeSubCamera.IsChecked = true;
                }
                else
                {
                    _bIsVcapOpen = true;
                    GlobalHelper.VideoControl.DeputyEnable = true;
                    deputyLabel.Visibility = Visibility.Visible;
                }
            }
            else
            {
                _bIsVcapOpen = false;
                GlobalHelper.VideoControl.DeputyEnable = false;
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// Space or Return calls the capture button's click handler unless capture is disabled or
        /// the selected photo is being edited. e.Handled is set only when the capture runs, so in
        /// the skipped cases the key still reaches the focused control. btn_max is made
        /// non-focusable on every Space or Return, before either check.
        /// </summary>
        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Space || e.Key == Key.Return))
            {
                btn_max.Focusable = false;
                if (btn_capture.IsEnabled == false)
                {

                    return;
                }

                if (listbox_img.SelectedItem != null && (listbox_img.SelectedItem as Photo).IsEdit == true)
                {

                    return;
                }

                btn_capture_Click(this, new RoutedEventArgs());
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only hides the capture background grid.
        /// </summary>
        public void ShowBKWithoutCapture()
        {
            grid_capture_BK.Visibility = Visibility.Hidden;
        }
        #endregion

        #region Initialize touch screen

        /// <summary>
        /// 新线程来检查触控信号
        /// 初始化创建信号
        /// </summary>
        private void TouchKey()
        {
            // The thread loops forever and wakes every 100 ms. It needs a device key: the current
            // device's key or, while the window is hidden and no device is reported, the last key
            // seen; with neither (-1), the poll is skipped. A snap state of 1 counts as a press.
            _threadTouchKey = new Thread(() =>
            {

                /// 纪录上一次的摄像头
                int nPreDev = -1;

                while (true)
                {
                    int nSleepTime = 100;
                    Thread.Sleep(nSleepTime);
                    if (isUninitFinish)
                    {
                        continue;
                    }

                    int nCurDev = -1;
                    // Visibility is read through Dispatcher.Invoke because this is a worker
                    // thread, and WPF dependency properties can only be read on the UI thread.
                    if (GlobalHelper.VideoControl.CurrentDevice != null)
                    {
                        nCurDev = GlobalHelper.VideoControl.CurrentDevice.Key;
                        nPreDev = nCurDev;
                    }

                    //隐藏过后的时候无法直接获取 _device
                    else if (this.Dispatcher.Invoke(() => this.Visibility) == System.Windows.Visibility.Hidden)
                    {
                        nCurDev = nPreDev;
                    }

                    if (-1 == nCurDev)
                    {
                        continue;
                    }

                    /// 摄像头屏蔽了的话获取不到信号
                    IsTouchKeyAnswered = false;
                    // IsTouchKeyAnswered is false exactly while GetSnapState is running, so code
                    // on other threads can tell whether the last query has returned.
                    touchKeyState = GlobalHelper.VideoControl.GetSnapState(nCurDev);
                    IsTouchKeyAnswered = true;

                    System.Console.WriteLine(touchKeyState.ToString());
                    // A press while the window is hidden only restores it from the float tray and
                    // activates it. The loop then waits for the state to leave 1, so that same
                    // press does not also start a capture.
                    if (touchKeyState == 1)
                    {
                        //悬浮扫描件，提示用户抓拍一次
                        if (this.Dispatcher.Invoke(() => this.Visibility) == System.Windows.Visibility.Hidden)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                w_floatTray.HideTray_ShowMain();
                                this.Activate();
                            });

                            //等待信号放下之后再执行 (on this thread, so the window keeps responding)
                            while (touchKeyState == 1)
                            {
                                Thread.Sleep(nSleepTime);
                                touchKeyState = GlobalHelper.VideoControl.GetSnapState(nCurDev);
                            }
                        }
                        else
                        {
                                // A press with the window visible captures with the first SelBTI
                                // entry's settings; with SelBTI empty, nothing happens. The whole
                                // decision runs synchronously on the UI thread through Invoke.
                                this.Dispatcher.Invoke(() =>
                                {
                                    if (SelBTI.Count >= 1)
                                    {
                                        Capture_IPI = SelBTI[0].IPI;
                                        Capture_LBI = SelBTI[0].LBI;
                                        Capture_MI = SelBTI[0].MI;
                                        Capture_FunType = SelBTI[0].FunType;
                                        Capture_SI = SelBTI[0].SI;

                                        /// 无论抓拍不抓拍先设置默认值
                                        IsPlanCapture = false;
                                        // IsPlanCapture and _strCapBtnName are reset before
                                        // SetPlanCaptureParameter, so values from an earlier press
                                        // remain only if that call sets them again.
                                        GlobalHelper._strCapBtnName = "";
                                        SetPlanCaptureParameter(SelBTI[0]);

                                        // These returns leave only the Invoke lambda; the wait for
                                        // key release below still runs. A disabled capture button
                                        // blocks the press unless CaptureStyle is 1, and a visible
                                        // AC or SC panel always blocks it.
                                        if (btn_capture.IsEnabled == false && Capture_LBI.CaptureStyle != 1)
                                        {
                                            return;
                                        }

                                        if (uAC.Visibility == Visibility.Visible || uSC.Visibility == Visibility.Visible)
                                        {
                                            return;
                                        }

                                        //预览控件要添加一个预览照片
                                        if (Capture_LBI.CaptureStyle == 0)
                                        {
                                            // Only CaptureStyle 0 adds a preview picture to the
                                            // preview control before capturing.
                                            SetPreviewPicture();
                                        }


                                        // The capture runs on a pool task so the UI thread stays
                                        // free. The buttons are disabled first so no second
                                        // capture starts from the UI; CapturePicture then runs on
                                        // the task thread, and its file paths are handed back to
                                        // the UI thread.
                                        Task.Factory.StartNew(() =>
                                        {
                                            this.Dispatcher.Invoke(() =>
                                            {
                                                foreach (var item in _planBt)
                                                {
                                                    item.IsEnabled = false;
                                                }
                                                btn_moreset.IsEnabled = false;
                                                btn_capture.IsEnabled = false;
                                            });

                                            List<string> filePathCollection = CapturePicture();

                                            this.Dispatcher.Invoke(() =>
                                            {
                                                // After each capture, the crop radio button for the
                                                // current Skew is checked again and the automatic
                                                // crop area is applied again. Fun gets the files
                                                // only when at least one path came back.
                                                switch (LeftBorderInfo.Skew)
                                                {
                                                    case 0:
                                                        rb_quanfumian.IsChecked = true;
                                                        break;
                                                    case 1:
                                                        rb_dantucaiqie.IsChecked = true;
                                                        break;
                                                    case 2:
                                                        rb_duotucaiqie.IsChecked = true;
                                                        break;
                                                }
                                                SetAutoCropArea();
                                                if (filePathCollection.Count > 0)
                                                {
                                                    Fun(filePathCollection, Capture_FunType);
                                                }
                                            });

                                            this.Dispatcher.Invoke(() =>
                                            {
                                                // With CaptureStyle 1 and a combined image present,
                                                // every button stays disabled except the first plan
                                                // button. With CaptureStyle 1 and no combined image,
                                                // or any other style, all are enabled again.
                                                if (Capture_LBI.CaptureStyle == 1 && img_combine.Source != null)
                                                {
                                                    foreach (var item in _planBt)
                                                    {
                                                        item.IsEnabled = false;
                                                    }
                                                    btn_moreset.IsEnabled = false;
                                                    btn_capture.IsEnabled = false;
                                                    _planBt[0].IsEnabled = true;
                                                }
                                                else if (Capture_LBI.CaptureStyle == 1 && img_combine.Source == null)
                                                {
                                                    foreach (var item in _planBt)
                                                    {
                                                        item.IsEnabled = true;
                                                    }
                                                    btn_moreset.IsEnabled = true;
                                                    btn_capture.IsEnabled = true;
                                                }
                                                else
                                                {
                                                    foreach (var item in _planBt)
                                                    {
                                                        item.IsEnabled = true;
                                                    }
                                                    btn_moreset.IsEnabled = true;
                                                    btn_capture.IsEnabled = true;
                                                }
                                            });
                                        });
                                    }

                                });
                                // Waits for the key to be released, polling at the same 100 ms, so
                                // holding the key gives one capture per press. The capture task
                                // may still be running while this loop polls.
                                while (touchKeyState == 1)
                                {
                                    Thread.Sleep(nSleepTime);
                                    touchKeyState = GlobalHelper.VideoControl.GetSnapState(nCurDev);
                                }
                        }
                    }
                }
            });
            _threadTouchKey.Start();
        }

        #endregion

        #region Manual Cropping
        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">事件参数</param>
        private void grid_capture_video_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // _pointDownInImg is taken relative to canvas_shoudong, the same space MouseMove
                // uses. Outside manual crop (Exp not 1), a press only changes the cursor; in
                // manual crop, Init4Line prepares the four guide lines.
                _pointDownInImg = e.GetPosition(canvas_shoudong);
                if (LeftBorderInfo.Exp != 1)
                {
                    img_capture_video.Cursor = cursorFist;
                }
                else
                {
                    Init4Line();
                }

                // _isMouseDown gates MouseMove, so a drag counts only after a left press on this
                // grid.
                _isMouseDown = true;
            }
        }


        /// <summary>
        /// 鼠标左键拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grid_capture_video_MouseMove(object sender, MouseEventArgs e)
        {
            // The box is drawn only in manual crop, after a press on this grid, with the left
            // button still down.
            if (LeftBorderInfo.Exp != 1)
            {
                return;
            }
            if (!_isMouseDown)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point pointMouseMove = e.GetPosition(canvas_shoudong);
                if (LeftBorderInfo.Exp == 1)
                {
                    //确定4条线中4个起始点
                    _lineBC.X1 = _lineAB.X2 = _lineBC.X2 = _lineCD.X1 = pointMouseMove.X;
                    // Only the moving corner's coordinates are written here. AB.X1 and DA.Y2 are
                    // not written here, so they act as the fixed corner.
                    _lineCD.Y1 = _lineCD.Y2 = _lineBC.Y2 = _lineBC.Y2 = _lineDA.Y1 = pointMouseMove.Y;

                }

                //利用4个起始点创建一个矩形
                if (_lineAB != null || _lineBC != null || _lineCD != null || _lineDA != null)
                {
                    // The box spans the absolute distance between the fixed and moving
                    // coordinates, with its top and left at the smaller value, so dragging up or
                    // left also works. Example: fixed X 300 and mouse X 120 gives BC.X1 < AB.X1,
                    // so the width is 180 and left is 120.
                    if (grid_capture_video.Children.Contains(_lineAB)
                        || grid_capture_video.Children.Contains(_lineBC)
                        || grid_capture_video.Children.Contains(_lineCD)
                        || grid_capture_video.Children.Contains(_lineDA))
                    {
                        canvas_shoudong.Visibility = Visibility.Visible;
                        if (_lineDA.Y2 >= _lineDA.Y1)
                        {
                            con_shoudong.Height = _lineDA.Y2 - _lineDA.Y1;
                            Canvas.SetTop(con_shoudong, _lineDA.Y1);
                        }
                        else if (_lineDA.Y2 < _lineDA.Y1)
                        {
                            con_shoudong.Height = _lineDA.Y1 - _lineDA.Y2;
                            Canvas.SetTop(con_shoudong, _lineDA.Y2);
                        }
                        if (_lineBC.X1 >= _lineAB.X1)
                        {
                            con_shoudong.Width = _lineBC.X1 - _lineAB.X1;
                            Canvas.SetLeft(con_shoudong, _lineAB.X1);
                        }

                        else if (_lineBC.X1 < _lineAB.X1)
                        {
                            con_shoudong.Width = _lineAB.X1 - _lineBC.X1;
                            Canvas.SetLeft(con_shoudong, _lineBC.X1);
                        }
                    }
                }

                // ActualWidth and ActualHeight reflect the last layout pass, so right after a new
                // Width or Height this rect can lag by one move. The SizeChanged handler set at
                // load rebuilds it and sends it to CropAreaHelper once layout catches up.
                CropAreaOuter.Rect = new Rect(Canvas.GetLeft(con_shoudong), Canvas.GetTop(con_shoudong), con_shoudong.ActualWidth, con_shoudong.ActualHeight);
            }

        }

        /// <summary>
        /// 鼠标左键松开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grid_capture_video_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing ends the drag. In manual crop, the four guide lines are removed and set to
            // null, so MouseMove's Children check fails until the next press; con_shoudong keeps
            // its size and remains the crop box.
            _isMouseDown = false;
            if (LeftBorderInfo.Exp != 1)
            {
                img_capture_video.Cursor = customHand;
            }
            else
            {
                grid_capture_video.Children.Remove(_lineAB);
                grid_capture_video.Children.Remove(_lineBC);
                grid_capture_video.Children.Remove(_lineCD);
                grid_capture_video.Children.Remove(_lineDA);

                _lineAB = null;
                _lineBC = null;
                _lineCD = null;
                _lineDA = null;
            }
        }
        #endregion
    }
}
