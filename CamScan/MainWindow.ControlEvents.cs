/*
 * Wires every interactive control of the main scanning window in one pass: hover highlights and
 * popups, title-bar buttons, language choice, the plan-button panel, preview zoom and rotation,
 * crop and capture modes, the thumbnail list's context menu, the sub-camera overlay, and the
 * settings dialogs. The handlers share state through window fields: _leftBorderInfo for the chosen
 * modes, VI and the other settings objects, _photos for the thumbnails, and GlobalHelper's static
 * members for the canvases and video control. Several values are read only once here (SelBTI, the
 * AutoArea_ values and VI's box), so they must be loaded before InitEvent runs. The context-menu
 * actions queue their work on the dispatcher. The PDF and TIF merges run on worker threads and
 * post their UI changes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Collections.ObjectModel; //要用到ObservableCollection类引用这个资源
using System.IO;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Media.Effects;
using System.Xaml;
using MToolkit;
using MToolkit.Controls.VideoManager.Models;
using MToolkit.Controls.Transforms.Models;
using MToolkit.Controls.VideoManager;

namespace VelraDex 
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        public void InitEvent()
        {
            // Caps the window at the work area plus 7 pixels in each direction. The maximize
            // handler reads the work area again before maximizing, so a changed work area is
            // picked up at that point.
            this.MaxWidth = SystemParameters.WorkArea.Width + 7;
            this.MaxHeight = SystemParameters.WorkArea.Height + 7;
            // The five settings borders share one hover effect: a silver border while the mouse is
            // over them, transparent once it leaves.
            this.border_dev.MouseEnter += (a, b) =>
            {
                this.border_dev.BorderBrush = Brushes.Silver;
            };
            this.border_dev.MouseLeave += (a, b) =>
            {
                this.border_dev.BorderBrush = Brushes.Transparent;
            };
            this.border_VideoType.MouseEnter += (a, b) =>
            {
                this.border_VideoType.BorderBrush = Brushes.Silver;
            };
            this.border_VideoType.MouseLeave += (a, b) =>
            {
                this.border_VideoType.BorderBrush = Brushes.Transparent;
            };
            this.border_Resolution.MouseEnter += (a, b) =>
            {
                this.border_Resolution.BorderBrush = Brushes.Silver;
            };
            this.border_Resolution.MouseLeave += (a, b) =>
            {
                this.border_Resolution.BorderBrush = Brushes.Transparent;
            };
            this.border_proportion.MouseEnter += (a, b) =>
            {
                this.border_proportion.BorderBrush = Brushes.Silver;
            };
            this.border_proportion.MouseLeave += (a, b) =>
            {
                this.border_proportion.BorderBrush = Brushes.Transparent;
            };
            this.border_fileFormat.MouseEnter += (a, b) =>
            {
                this.border_fileFormat.BorderBrush = Brushes.Silver;
            };
            this.border_fileFormat.MouseLeave += (a, b) =>
            {
                this.border_fileFormat.BorderBrush = Brushes.Transparent;
            };
            // Publishes both overlay canvases and the sub-camera scale of 0.75 through static
            // GlobalHelper fields, where code outside this window can reach them.
            GlobalHelper._canvasSD = this.canvas_shoudong;
            GlobalHelper._canvasVcap = this.canvas_vcap;
            GlobalHelper._vcapWindowScale = 0.75;
            // The thumbnail list binds to _photos. The rename and delete handlers below index
            // _photos with the list's SelectedIndex, which only matches while the list shows
            // _photos in the same order.
            this.listbox_img.DataContext = _photos;

            // Closing the window by any route runs WindowsClosedFun. The close button also sets
            // bIsBtnClose before it makes the same call.
            this.Closed += (a, b) =>
            {
                WindowsClosedFun();
            };
            // The cursor file sits under resource\ico in the program's folder, wherever it is started from.
            this.img_capture_video.Cursor = customHand;
            this.btn_close.Click += (a, b) =>
            {
                bIsBtnClose = true;
                WindowsClosedFun();
            };
            this.btn_min.Click += (a, b) =>
            {
                this.WindowState = WindowState.Minimized;
            };
            // Toggles between Normal and Maximized and swaps the button to the style resource for
            // the other state. If the window is Minimized, neither branch matches and the click
            // does nothing.
            this.btn_max.Click += (a, b) =>
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                    this.btn_max.SetResourceReference(FrameworkElement.StyleProperty, "ButtonStyle_TitleBT_Max");
                }
                else if (this.WindowState == WindowState.Normal)
                {
                    this.MaxWidth = SystemParameters.WorkArea.Width + 7;
                    this.MaxHeight = SystemParameters.WorkArea.Height + 7;
                    this.WindowState = WindowState.Maximized;
                    this.btn_max.SetResourceReference(FrameworkElement.StyleProperty, "ButtonStyle_TitleBT_Normal");
                }
            };
            // Dragging the title bar is handled by grid_title_MouseDown and grid_title_MouseMove,
            // the latter attached further down.
            grid_title.MouseDown += new MouseButtonEventHandler(grid_title_MouseDown);
            //初始化语言   
            if (CamScan_Language.Common.CurrentLanguageFile.IndexOf("_CN.xaml") > 0)
            {
                // IndexOf > 0 means the marker was found after the first character of the file
                // name. A _Spanish.xaml file checks neither button, and any other name falls back
                // to English. These IsChecked assignments run before the Checked handlers below
                // are attached, so startup selection does not call SetLanguage.
                this.rb_SimpleChinese.IsChecked = true;
            }
            else if (CamScan_Language.Common.CurrentLanguageFile.IndexOf("_Spanish.xaml") > 0)
            {
                
            }
            else
            {
                this.rb_English.IsChecked = true;
            }
            // Hovering the language area runs CloseAllPopup and then opens the language popup.
            this.grid_language_set.MouseEnter += (a, b) =>
            {
                CloseAllPopup();
                popup_language.IsOpen = true;
            };
            // Checking Simplified Chinese turns its text black and loads
            // Dictionary_Language_CN.xaml through SetLanguage. The English button below does the
            // same with the EN dictionary.
            this.rb_SimpleChinese.Checked += (a, b) =>
            {
                if (this.rb_SimpleChinese.IsChecked == true)
                {
                    this.rb_SimpleChinese.Foreground = Brushes.Black;
                }
                else
                {
                    this.rb_SimpleChinese.Foreground = Brushes.White;
                }
                this.SetLanguage("Dictionary_Language_CN.xaml");
            };
            this.rb_English.Checked += (a, b) =>
            {
                if (this.rb_English.IsChecked == true)
                {
                    this.rb_English.Foreground = Brushes.Black;
                }
                else
                {
                    this.rb_English.Foreground = Brushes.White;
                }
                this.SetLanguage("Dictionary_Language_EN.xaml");
            };
            grid_title.MouseMove += new MouseEventHandler(grid_title_MouseMove);
            //计划任务按钮
            this.btn_moreset.Click += (a, b) =>
            {
                // wPlan edits copies of the plan button lists. They are written back only when the
                // dialog reports IsOK, and the panel is then rebuilt from wp.SelBTI in the
                // dialog's order, with each position stored from 0.
                wPlan wp = new wPlan(ListBTI, SelBTI);
                wp.Closed += (d, e) =>
                {
                    if (wp.IsOK)
                    {
                        if (wp.SelBTI.Count >= 0)
                        {
                            sp_plan.Children.Clear();
                            _planBt.Clear();
                            for (int x = 0; x < wp.SelBTI.Count; x++)
                            {
                                AddPlanBT(wp.SelBTI[x]);
                                wp.SelBTI[x].nIsSelectedID = x;
                            }
                            ListBTI = wp.ListBTI;
                            SelBTI = wp.SelBTI;
                        }
                    }
                };
                // ShowDialog blocks until wPlan closes, so the Closed handler above has already
                // updated the panel and the lists by the time this returns.
                wp.ShowDialog();
            };
            // At startup the saved SelBTI is sorted by nIsSelectedID, renumbered from 1 in that
            // order, and given one panel button each. Example: stored IDs 5, 2, 9 sort to 2, 5, 9
            // and are renumbered 1, 2, 3. Any exception while sorting or adding shows the
            // string_main_PlanXMLFault message instead.
            try
            {
                if (SelBTI.Count > 0)
                {
                    sp_plan.Children.Clear();
                    SelBTI.Sort((ButtonInfo a, ButtonInfo b) =>
                    {
                        return a.nIsSelectedID.CompareTo(b.nIsSelectedID);
                    });
                    for (int i = 0; i < SelBTI.Count; i++)
                    {
                        SelBTI[i].nIsSelectedID = i + 1;
                        AddPlanBT(SelBTI[i]);
                    }
                }
            }
            catch (System.Exception)
            {
                wMSG m = new wMSG(Application.Current.Resources["string_main_PlanXMLFault"] as string);
                m.ShowDialog();
            }
            con_shoudong.SetValue(Canvas.TopProperty,AutoArea_Top); //根据保存的值设置裁剪框的位置
            con_shoudong.SetValue(Canvas.LeftProperty, AutoArea_Left);
            con_shoudong.Width = AutoArea_Width;                    //根据保存的值设置裁剪框的大小
            con_shoudong.Height = AutoArea_Height;
            btn_right_exp.Click += new RoutedEventHandler(btn_right_exp_Click);
            // Triggers autofocus on video device index 0.
            this.btn_AutoFocus.Click += delegate(object a, RoutedEventArgs b)
            {
                VelraDex.Helper.SnapShotHelper.AutoFocus(DeviceType.Video, 0);
            };
            this.btn_tobig.Click += delegate(object a, RoutedEventArgs b)
            {
                // Each zoom click moves Scale by 0.1, e.g. 1.0 to 1.1. No bound is checked in
                // these handlers.
                this.Scale += 0.1;
            };
            this.btn_tosmall.Click += delegate(object a, RoutedEventArgs b)
            {
                this.Scale -= 0.1;
            };
            this.btn_to11.Click += delegate(object a, RoutedEventArgs b)
            {
                // ViewMode passes through Scale before the target mode. The final assignment is
                // therefore always a change away from Scale, even when the target was already the
                // current mode.
                ViewMode = MToolkit.Controls.Transforms.Models.ViewMode.Scale;
                ViewMode = MToolkit.Controls.Transforms.Models.ViewMode.OeN;
            };
            this.btn_adapt.Click += delegate(object a, RoutedEventArgs b)
            {
                ViewMode = MToolkit.Controls.Transforms.Models.ViewMode.Scale;
                ViewMode = MToolkit.Controls.Transforms.Models.ViewMode.Adapt;
            };
            this.btn_toleft.Click += delegate(object a, RoutedEventArgs b)
            {
                // Rotating left lowers RotateAngle by 90 and counts rotateMode up, wrapping from 4
                // to 0. RotateMde receives rotateMode mapped into 0..3. The right button counts
                // the same field down, so one left click followed by one right click returns to 0.
                RotateAngle -= 90;
                rotateMode++;
                if (rotateMode == 4)
                {
                    rotateMode = 0;
                }
                if (rotateMode < 0)
                {
                    RotateMde = rotateMode + 4;
                }
                else
                {
                    RotateMde = rotateMode;
                }
                // An odd mode is a quarter turn, so the sub-camera canvas takes border_Video's
                // width and height swapped, e.g. 640x480 becomes 480x640. Even modes restore the
                // unswapped size. Either way the canvas is placed at border_Video's top-left.
                if (rotateMode % 2 != 0)
                {
                    this.canvas_vcap.Height = border_Video.Width;
                    this.canvas_vcap.Width = border_Video.Height;
                    var left = Canvas.GetLeft(border_Video);
                    var top = Canvas.GetTop(border_Video);
                    Canvas.SetLeft(this.canvas_vcap, left);
                    Canvas.SetTop(this.canvas_vcap, top);
                }
                else
                {
                    this.canvas_vcap.Width = border_Video.Width;
                    this.canvas_vcap.Height = border_Video.Height;
                    var left = Canvas.GetLeft(border_Video);
                    var top = Canvas.GetTop(border_Video);
                    Canvas.SetLeft(this.canvas_vcap, left);
                    Canvas.SetTop(this.canvas_vcap, top);
                }
                //调整裁剪位置
                var topCon_vcap = Canvas.GetTop(con_vcap) + con_vcap.Height;
                var leftCon_vcap = Canvas.GetLeft(con_vcap) + con_vcap.Width;
                // If the crop box con_vcap now reaches past the resized canvas's bottom or right
                // edge, it is moved back so that its far edge sits on that edge. Example: canvas
                // height 480, box top 400 and height 120 give 520 > 480, so the top becomes 360.
                if(topCon_vcap > canvas_vcap.Height)
                {
                    var maxTop = canvas_vcap.Height - con_vcap.Height;
                    Canvas.SetTop(con_vcap, maxTop);
                }
                if (leftCon_vcap > canvas_vcap.Width)
                {
                    var maxLeft = canvas_vcap.Width - con_vcap.ActualWidth;
                    Canvas.SetLeft(con_vcap, maxLeft);
                }
            };
            this.btn_toright.Click += delegate(object a, RoutedEventArgs b)
            {
                // Mirrors the left rotation: RotateAngle rises by 90 and rotateMode counts down,
                // wrapping from -4 to 0. Negative modes are mapped into 0..3 by adding 4, e.g. -1
                // gives RotateMde 3 and -3 gives 1.
                RotateAngle += 90;
                rotateMode--;
                if (rotateMode == -4)
                {
                    rotateMode = 0;
                }
                if (rotateMode < 0)
                {
                    RotateMde = rotateMode + 4;
                }
                else
                {
                    RotateMde = rotateMode;
                }
                // The same swap of the sub-camera canvas size as for left rotation, decided by
                // whether the mode is odd.
                if (rotateMode % 2 != 0)
                {
                    this.canvas_vcap.Height = border_Video.Width;
                    this.canvas_vcap.Width = border_Video.Height;
                    var left = Canvas.GetLeft(border_Video);
                    var top = Canvas.GetTop(border_Video);
                    Canvas.SetLeft(this.canvas_vcap, left);
                    Canvas.SetTop(this.canvas_vcap, top);
                }
                else
                {
                    this.canvas_vcap.Width = border_Video.Width;
                    this.canvas_vcap.Height = border_Video.Height;
                    var left = Canvas.GetLeft(border_Video);
                    var top = Canvas.GetTop(border_Video);
                    Canvas.SetLeft(this.canvas_vcap, left);
                    Canvas.SetTop(this.canvas_vcap, top);
                }
                //调整裁剪位置
                var topCon_vcap = Canvas.GetTop(con_vcap) + con_vcap.ActualHeight;
                var leftCon_vcap = Canvas.GetLeft(con_vcap) + con_vcap.ActualWidth;
                // Clamps con_vcap into the resized canvas here too, using the box's actual
                // rendered size for the overflow test.
                if (topCon_vcap > canvas_vcap.Height)
                {
                    var maxTop = canvas_vcap.Height - con_vcap.Height;
                    Canvas.SetTop(con_vcap, maxTop);
                }
                if (leftCon_vcap > canvas_vcap.Width)
                {
                    var maxLeft = canvas_vcap.Width - con_vcap.ActualWidth;
                    Canvas.SetLeft(con_vcap, maxLeft);
                }
            };
            // Parses the zoom percentage out of the item's text. It skips the last colon and the
            // character after it (+2), then keeps everything up to the first '%'. Example: text
            // ending in ": 150%" yields "150", so Scale becomes 1.5 and the tooltip shows "150%".
            // Text that is not an integer there makes Convert.ToInt32 throw.
            this.listbox_proportion.SelectionChanged += delegate(object a, SelectionChangedEventArgs b)
            {
                String str = listbox_proportion.SelectedItem.ToString();
                str = str.Substring(str.LastIndexOf(":") + 2);
                String[] parts = str.Split(new char[] { '%' });
                str = parts[0];
                this.Scale = Convert.ToInt32(str) / 100.0;
                ZoomTooltip(str + "%");
            };
            // The autocut, caps, image-processing and sub-camera buttons each open their popup on
            // hover as well as on click, running CloseAllPopup first.
            this.btn_autocut.MouseEnter += delegate(object a, MouseEventArgs b)
            {
                CloseAllPopup();
                this.popup_autocut.IsOpen = true;
            };
            this.btn_autocut.Click += delegate(object a, RoutedEventArgs b)
            {
                CloseAllPopup();
                this.popup_autocut.IsOpen = true;
            };
            this.btn_caps.MouseEnter += delegate(object a, MouseEventArgs b)
            {
                CloseAllPopup();
                this.popup_caps.IsOpen = true;
            };
            this.btn_caps.Click += delegate(object a, RoutedEventArgs b)
            {
                CloseAllPopup();
                this.popup_caps.IsOpen = true;
            };
            this.btn_imgprocess.MouseEnter += delegate(object a, MouseEventArgs b)
            {
                CloseAllPopup();
                this.popup_imgprocess.IsOpen = true;
            };
            this.btn_imgprocess.Click += delegate(object a, RoutedEventArgs b)
            {
                CloseAllPopup();
                this.popup_imgprocess.IsOpen = true;
            };
            this.btn_vis.MouseEnter += delegate(object a, MouseEventArgs b)
            {
                CloseAllPopup();
                this.popup_vcaps.IsOpen = true;
            };
            this.btn_vis.Click += delegate(object a, RoutedEventArgs b)
            {
                CloseAllPopup();
                this.popup_vcaps.IsOpen = true;
            };
            // Every mouse press on the window calls UpdateLeftBord(0), and every mouse move calls
            // UpdateLeftBord(0.5). What the argument does is decided inside that method.
            this.MouseDown += delegate(object a, MouseButtonEventArgs b)
            {
                UpdateLeftBord(0);
            };
            this.MouseMove += delegate(object sender, MouseEventArgs e)
            {
                UpdateLeftBord(0.5);
            };
            // The crop-mode radios store their choice in _leftBorderInfo.Skew: 0 for default, 1
            // for single-image and 2 for multi-image. Each then calls SetAutoCropArea and
            // UpdateAutoCut with the new value.
            this.rb_huifumoren.Checked += delegate(object a, RoutedEventArgs b)
            {
                _leftBorderInfo.Skew = 0;
                SetAutoCropArea();
                UpdateAutoCut(_leftBorderInfo.Skew);
            };
            this.rb_dantucaiqie.Checked += delegate(object a, RoutedEventArgs b)
            {
                // Single-image crop only promotes a PosType of 0 to 1. Any other stored PosType is
                // left as it is.
                if (VI.PosType == 0)
                {
                    VI.PosType = 1;
                }
                _leftBorderInfo.Skew = 1;
                SetAutoCropArea();
                UpdateAutoCut(_leftBorderInfo.Skew);
            };
            this.rb_duotucaiqie.Checked += delegate(object a, RoutedEventArgs b)
            {
                // While multi-capture is open, choosing multi-image crop asks for confirmation
                // first. On cancel, this radio is unchecked and the radio for the previous Skew is
                // checked again, which reruns that radio's handler. If the previous Skew was
                // already 2, no radio is rechecked. SetAutoCropArea and UpdateAutoCut below run
                // after the dialog closes either way.
                if (IsOpenMultiCapture)
                {
                    wAlreadyOpenMulti win = new wAlreadyOpenMulti();
                    win.Closed += delegate(object d, EventArgs e)
                    {
                        if (win._bIsOK)
                        {
                            _leftBorderInfo.Skew = 2;
                            _leftBorderInfo.CaptureStyle = 0;
                            // When the sub-camera is on, multi-image crop switches it off: the
                            // deputy stream is stopped and disabled and its overlay is hidden.
                            if (_leftBorderInfo.bSubIsOn)
                            {
                                _bIsVcapOpen = false;
                                UpdateSubCamera(false);
                                GlobalHelper.VideoControl.StopDeputy();
                                GlobalHelper.VideoControl.DeputyEnable = false;
                                this.canvas_vcap.Visibility = Visibility.Hidden;
                            }
                        }
                        else
                        {
                            this.rb_duotucaiqie.IsChecked = false;
                            if (_leftBorderInfo.Skew == 0) this.rb_huifumoren.IsChecked = true;
                            else if (_leftBorderInfo.Skew == 1) this.rb_dantucaiqie.IsChecked = true;
                        }
                    };
                    win.ShowDialog();
                }
                else
                {
                    _leftBorderInfo.Skew = 2;
                }
                
                SetAutoCropArea();
                UpdateAutoCut(_leftBorderInfo.Skew);
            };
            // Full-frame capture sets Exp 0, allows drag again and hides the manual crop canvas.
            // It then sets the custom crop to the canvas's full size from (0,0), truncated to int
            // (640.6 becomes 640), and applies the auto crop for the current Skew.
            this.rb_quanfumian.Checked += delegate(object a, RoutedEventArgs b)
            {
                this.TransformBehavior.BehaviorAvalible = true;//解除拖拽等效果                
                _leftBorderInfo.Exp = 0;
                UpdateCaps(_leftBorderInfo.Exp);
                this.canvas_shoudong.Visibility = Visibility.Collapsed;
                this.img_capture_video.Cursor = customHand;
                VelraDex.Helper.CropAreaHelper.CustomCropArea(DeviceType.Video, 0, 0, (int)this.canvas_shoudong.ActualWidth, (int)this.canvas_shoudong.ActualHeight);
                VelraDex.Helper.CropAreaHelper.AutoCropArea(DeviceType.Video, _leftBorderInfo.Skew);
            };
            // Manual capture sets Exp 1, stops dragging and shows the crop canvas with a cross
            // cursor. The custom crop is passed as left, top, right and bottom, the last two being
            // the box's size added to CropAreaOuter's corner. Example: corner (50,30) with a
            // 200x100 box gives (50,30,250,130).
            this.rb_shoudong.Checked += delegate(object a, RoutedEventArgs b)
            {
                if (VI.PosType == 0)
                {
                    VI.PosType = 1;
                }
                this.TransformBehavior.BehaviorAvalible = false;//取消拖拽等效果         
                _leftBorderInfo.Exp = 1;
                UpdateCaps(_leftBorderInfo.Exp);
                this.canvas_shoudong.Visibility = Visibility.Visible;
                this.canvas_shoudong.Cursor = Cursors.Cross;
                VelraDex.Helper.CropAreaHelper.CustomCropArea(DeviceType.Video, (int)(CropAreaOuter.Rect.Left), (int)(CropAreaOuter.Rect.Top), (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth), (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
                VelraDex.Helper.CropAreaHelper.AutoCropArea(DeviceType.Video, _leftBorderInfo.Skew);
            };
            // The ID-card option only records Exp 2 and closes the caps popup. It calls neither
            // crop helper.
            this.rb_shenfenzheng.Checked += delegate(object a, RoutedEventArgs b)
            {
                _leftBorderInfo.Exp = 2;
                this.popup_caps.IsOpen = false;
            };
            // The original-photo and document-processing options store CaptureSize 0 or 1 and pass
            // it to UpdateImgprocessBtn.
            this.rb_yuanshizhaopian.Checked += delegate(object a, RoutedEventArgs b)
            {
                _leftBorderInfo.CaptureSize = 0;
                UpdateImgprocessBtn(_leftBorderInfo.CaptureSize);
            };
            this.rb_wendangchuli.Checked += delegate(object a, RoutedEventArgs b)
            {
                _leftBorderInfo.CaptureSize = 1;
                UpdateImgprocessBtn(_leftBorderInfo.CaptureSize);
            };          
            // Opens each selected photo with the shell's "open" verb. The first missing file shows
            // a tooltip and ends the handler, so photos before it are already open and the rest
            // are skipped. Dispatcher.Invoke from the UI thread runs the call at once.
            this.menu_open.Click += delegate(object a, RoutedEventArgs b)
            {
                try
                {
                    if (listbox_img.SelectedItems.Count>0)
                    {
                        foreach (Photo photo in listbox_img.SelectedItems)
                        {
                            if(!File.Exists(photo.Path)){
                                CaptureTooltip(Application.Current.Resources["string_main_OpenPicFault"] as string, MessageType.Information);
                                return;
                            }
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                WinShell.API.ShellExecute(IntPtr.Zero, "open", photo.Path, "", "", WinShell.ShowCommands.SW_SHOWNORMAL);
                            }));
                        }
                    }
                }
                catch (System.Exception)
                {
                    CaptureTooltip(Application.Current.Resources["string_main_OpenPicFault"] as string, MessageType.Information);
                }
            };
            // Queues ListOperation(3) once per selected photo. ListOperation takes no photo
            // argument. A missing file stops the loop, but operations queued before it still run.
            // The success tooltip appears when the loop ends, before any queued operation has run.
            this.menu_copy.Click += delegate(object a, RoutedEventArgs b)
            {
                try
                {
                    foreach (Photo photo in listbox_img.SelectedItems)
                    {
                        if (!File.Exists(photo.Path))
                        {
                            CaptureTooltip(Application.Current.Resources["string_main_CopyFault"] as string, MessageType.Information);
                            return;
                        }
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.ListOperation(3);
                        }));   
                    }
                    CaptureTooltip(Application.Current.Resources["string_main_CopySuccess"] as string, MessageType.Information);
                }
                catch (System.Exception)
                {
                    CaptureTooltip(Application.Current.Resources["string_main_CopyFault"] as string, MessageType.Information);
                }
            };
            // Only the item at SelectedIndex, the first selection, is checked and marked for
            // renaming. It is handed over through GlobalHelper.RenamePhoto with IsEdit set; the
            // rename itself is not done here.
            this.menu_rename.Click += delegate(object a, RoutedEventArgs b)
            {
                if (listbox_img.SelectedItems.Count > 0)
                {
                    if(!File.Exists(_photos[listbox_img.SelectedIndex].Path)){
                        CaptureTooltip(Application.Current.Resources["string_main_NoFile"] as string, MessageType.Information);
                        return;
                    }
                    GlobalHelper.RenamePhoto = _photos[listbox_img.SelectedIndex];
                    GlobalHelper.RenamePhoto.IsEdit = true;
                }
            };
            // Each queued action works on whatever item is selected at the moment it runs, not on
            // the loop's photo. Removing an entry changes the selection, so the next queued action
            // acts on the new selection. If deleting a file throws, the user is told and that entry
            // stays in the list.
            this.menu_delete.Click += delegate(object a, RoutedEventArgs b)
            {
                try
                {
                    // Removals are queued instead of being done inside the loop, so SelectedItems
                    // is not changed while it is being enumerated. One action is queued per
                    // selected item.
                    foreach (Photo photo in listbox_img.SelectedItems)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (listbox_img.SelectedIndex >= 0)
                            {
                                if (File.Exists(_photos[listbox_img.SelectedIndex].Path))
                                {
                                    try
                                    {
                                        File.Delete(_photos[listbox_img.SelectedIndex].Path);
                                        if (_photos.Count >= listbox_img.SelectedIndex - 1)
                                        {
                                            _photos.RemoveAt(listbox_img.SelectedIndex);
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                        CaptureTooltip(Application.Current.Resources["string_main_DeleteFault"] as string, MessageType.Information);
                                    }
                                }
                                else
                                {
                                    if (_photos.Count >= listbox_img.SelectedIndex - 1)
                                    {
                                        _photos.RemoveAt(listbox_img.SelectedIndex);
                                    }
                                }
                            }
                        }));    
                    }
                }
                catch (System.Exception)
                {
                }
            };
            // Queues ListOperation(6) once per selected photo. As with copy, the first missing
            // file shows a tooltip and stops the loop.
            this.menu_property.Click += delegate(object a, RoutedEventArgs b)
            {
                try
                {
                    foreach (Photo photo in listbox_img.SelectedItems)
                    {
                        if (!File.Exists(photo.Path))
                        {
                            CaptureTooltip(Application.Current.Resources["string_main_NoFile"] as string, MessageType.Information);
                            return;
                        }
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.ListOperation(6);
                        }));
                    }
                }
                catch (System.Exception)
                {
                }
            };
            // Queues CompareImage on the dispatcher and returns at once.
            this.menu_contrast.Click += delegate(object a, RoutedEventArgs b)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.CompareImage();
                }));
            };
            //在右键菜单中添加填pdf功能
            this.menu_PDF.Click += delegate(object a, RoutedEventArgs b)
            {
                //多图合成PDF
                List<string> files = new List<string>();
                // Collects the paths of the selected photos that exist, in selection order. Each
                // missing file gets its own tooltip but does not stop the collection. If nothing
                // is left, no merge starts.
                foreach (object p in listbox_img.SelectedItems)
                {
                    Photo photo = p as Photo;
                    if (!File.Exists(photo.Path))
                    {
                        CaptureTooltip(Application.Current.Resources["string_main_NoFile"] as string, MessageType.Information);
                    }
                    else
                    {
                        if (photo != null)
                        {
                            files.Add(photo.Path);
                        }
                    }
                    
                }
                if (files.Count <= 0)
                {
                    return;
                }
                // The merge runs on a new thread so that the window stays responsive. All control
                // changes are posted back through the Dispatcher. The output path is GetFilePath's
                // result with everything from its last dot replaced, e.g. "scan_01.jpg" becomes
                // "scan_01.PDF". A path with no dot makes Substring throw, and that ends in the
                // merge-fault tooltip.
                System.Threading.Thread threadMerge = new System.Threading.Thread(new ThreadStart(delegate()
                    {
                        this.grid_capture_tooltip.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.grid_capture_tooltip.Visibility = Visibility.Visible;
                            this.MergeProcess(Application.Current.Resources["string_main_image_processing"] as string);
                        }));
                        
                        try
                        {
                            string fp = GetFilePath(SI, IPI);
                            string sFilePath = fp.Substring(0, fp.LastIndexOf(".")) + ".PDF";
                            VelraDex.Helper.CombineFileHelper.CombinePDF(files, sFilePath, IPI.PDFP);
                            AddToList(sFilePath);
                        }
                        catch (System.Exception)
                        {
                            // Background priority: shown after the block below has hidden the progress.
                            this.Dispatcher.BeginInvoke(new Action(() => CaptureTooltip(Application.Current.Resources["string_main_MergeFault"] as string, MessageType.Information)), DispatcherPriority.Background);
                        }
                        // Runs after the merge whether it succeeded or threw. It stops and clears
                        // _timerMP if it is set, empties the tooltip label and hides the progress
                        // grid. It is posted after the show action, so the two run in that order.
                        this.grid_capture_tooltip.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (_timerMP != null)
                            {
                                _timerMP.Stop();
                                _timerMP = null;
                            }
                            this.label_capture_tooltip.Content = "";
                            this.grid_capture_tooltip.Visibility = Visibility.Hidden;
                        }));
                    })); 
                    threadMerge.Start();
            };
            // Same flow as the PDF merge, but it writes a multi-image TIF through CombineTIF with
            // no PDF parameters and uses a .TIF extension.
            this.menu_TIF.Click += delegate(object a, RoutedEventArgs b)
            {
                List<string> files = new List<string>();
                foreach (object p in listbox_img.SelectedItems)
                {
                    Photo photo = p as Photo;
                    if (!File.Exists(photo.Path))
                    {
                        CaptureTooltip(Application.Current.Resources["string_main_NoFile"] as string, MessageType.Information);
                    }
                    else
                    {
                        if (photo != null)
                        {
                            files.Add(photo.Path);
                        }
                    }                    
                }
                if (files.Count <= 0)
                {
                    return;
                }
                System.Threading.Thread threadMerge = new System.Threading.Thread(new ThreadStart(delegate()
                {                    
                    this.grid_capture_tooltip.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.grid_capture_tooltip.Visibility = Visibility.Visible;
                        this.MergeProcess(Application.Current.Resources["string_main_image_processing"] as string);
                    }));

                    try
                    {
                        string fp = GetFilePath(SI, IPI);
                        string sFilePath = fp.Substring(0, fp.LastIndexOf(".")) + ".TIF";
                        VelraDex.Helper.CombineFileHelper.CombineTIF(files, sFilePath);

                        AddToList(sFilePath);
                    }
                    catch (System.Exception)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() => CaptureTooltip(Application.Current.Resources["string_main_MergeFault"] as string, MessageType.Information)), DispatcherPriority.Background);
                    }
                    this.grid_capture_tooltip.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (_timerMP != null)
                        {
                            _timerMP.Stop();
                            _timerMP = null;
                        }
                        this.label_capture_tooltip.Content = "";
                        this.grid_capture_tooltip.Visibility = Visibility.Hidden;
                    }));
                }));
                threadMerge.Start();
            };
            // The try only covers queuing the call. An exception thrown inside Print happens later
            // on the dispatcher, outside this handler.
            this.menu_print.Click += delegate(object a, RoutedEventArgs b)
            {
                try
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Print();
                    }));                    
                }
                catch (System.Exception)
                {
                    CaptureTooltip(Application.Current.Resources["string_main_PrintFault"] as string, MessageType.Information);
                }
            };
            // Places the sub-camera crop box from VI's X, Y, Width and Height. Both settings
            // dialogs below repeat this after OK.
            this.con_vcap.Width = VI.Width;
            this.con_vcap.Height = VI.Height;
            Canvas.SetTop(this.con_vcap, VI.Y);
            Canvas.SetLeft(this.con_vcap, VI.X);
            // Closing the sub-camera stops and disables the deputy stream, clears _bIsVcapOpen and
            // checks rb_closeSubCamera.
            this.btn_vClose.Click += delegate(object a, RoutedEventArgs b)
            {
                GlobalHelper.VideoControl.StopDeputy();
                GlobalHelper.VideoControl.DeputyEnable = false;
                _bIsVcapOpen = false;
                this.rb_closeSubCamera.IsChecked = true;
            };
            // The sub-camera overlay's title and settings bars show only while the mouse is over
            // canvas_vcap.
            this.canvas_vcap.MouseEnter += delegate(object a, MouseEventArgs b)
            {
                this.grid_vcap_title.Visibility = Visibility.Visible;
                this.grid_vcap_set.Visibility = Visibility.Visible;
            };
            this.canvas_vcap.MouseLeave += delegate(object a, MouseEventArgs b)
            {
                this.grid_vcap_title.Visibility = Visibility.Hidden;
                this.grid_vcap_set.Visibility = Visibility.Hidden;
            };
            // Saves the current sub-camera frame through SubCaptureImageToFile.
            this.btn_vCapSave.Click += delegate(object a, RoutedEventArgs b)
            {
                SubCaptureImageToFile();
            };
            this.btn_vCapSet.Click += delegate(object a, RoutedEventArgs b)
            {
                // Tab 5 is the sub-camera tab. The dialog receives this window's current settings
                // objects; on OK the second camera's box takes the edited position and size.
                ws = new wSet(5);
                ws.ti_vcap.IsSelected = true;
                ws.VI = this.VI;
                ws.DVI = this.DVI;
                ws.IPI = this.IPI;
                ws.SI = this.SI;
                ws.MI = this.MI;
                ws.RI = this.RI;
                ws.CSI = this.CSI;
                ws.wminfo = this.WMINFO;
                ResetViaPositionText();
                // Unlike the general settings button, nothing is copied back from ws here. After
                // OK the box is resized from this window's own VI.
                ws.ShowDialog();
                if (ws.IsOK)
                {
                    this.con_vcap.Width = VI.Width;
                    this.con_vcap.Height = VI.Height;
                    Canvas.SetTop(this.con_vcap, VI.Y);
                    Canvas.SetLeft(this.con_vcap, VI.X);
                }
            };
            // A left click on the device, resolution, video-type or file-format border opens its
            // popup. The proportion border has a hover effect above but no click handler here.
            this.border_dev.MouseLeftButtonUp += delegate(object a, MouseButtonEventArgs b)
            {
                this.popup_DeviceName.IsOpen = true;
            };
            this.border_Resolution.MouseLeftButtonUp += delegate(object a, MouseButtonEventArgs b)
            {
                this.popup_Resolution.IsOpen = true;
            };
            this.border_VideoType.MouseLeftButtonUp += delegate(object a, MouseButtonEventArgs b)
            {
                this.popup_VideoType.IsOpen = true;
            };
            this.border_fileFormat.MouseLeftButtonUp += delegate(object a, MouseButtonEventArgs b)
            {
                this.popup_FileFormat.IsOpen = true;
            };
            this.btn_vSet.Click += delegate(object a, RoutedEventArgs b)
            {
                // Opens the settings dialog on the last tab used, handing it this window's current
                // settings objects.
                ws = new wSet(CurSelectTab);
                ws.DVI = this.DVI;
                ws.IPI = this.IPI;
                ws.SI = this.SI;
                ws.MI = this.MI;
                ws.RI = this.RI;
                ws.VI = this.VI;
                ws.CSI = this.CSI;
                ws.wminfo = this.WMINFO;
                ResetViaPositionText();
                // The last tab is remembered for the next time the dialog opens. Settings are
                // copied back only when IsOK is set, and from DVI only PhotoModel is taken
                // over.
                ws.Closed += delegate(object d, EventArgs e)
                {
                    CurSelectTab = ws.CurSelect;
                    // Focus returns to the capture button on every close, whether the dialog was
                    // accepted or cancelled.
                    btn_capture.Focus();
                    if (ws.IsOK)
                    {
                        DVI.PhotoModel = ws.DVI.PhotoModel;
                        IPI = ws.IPI;
                        SI = ws.SI;
                        MI = ws.MI;
                        RI = ws.RI;
                        VI = ws.VI;
                        CSI = ws.CSI;
                        WMINFO = ws.wminfo;
                        // The second camera's box takes the edited position and size, as at start.
                        this.con_vcap.Width = VI.Width;
                        this.con_vcap.Height = VI.Height;
                        Canvas.SetTop(this.con_vcap, VI.Y);
                        Canvas.SetLeft(this.con_vcap, VI.X);
                    }
                };
                ws.ShowDialog();
            };
        }
   }
}
