/*
 * Event handlers and helpers for the main window drive a camera scanner's preview. They react to
 * device changes, device release, resolution changes and camera errors, keep the native crop area
 * matched to an on-screen crop rectangle, and open or close a secondary camera overlay. A
 * device-list change reads brightness and saturation ranges into static fields, clears the
 * previous photo and slider value, then picks manual or automatic cropping from LeftBorderInfo.Exp
 * and Skew. OnResolutionChanged records dPreviewMarginLeft, which the timed and automatic
 * countdown overlays use to line up with the preview. The close button, the release handler and
 * the error handler all shut the secondary camera with the same five steps, and the device
 * handlers wrap control access in Dispatcher.Invoke, which runs the block on the UI thread and
 * waits for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using VelraDex.Helper;
using MToolkit.Controls.Transforms.Models;
using MToolkit.Controls.VideoManager;
using MToolkit.Controls.VideoManager.EventHandlers;
using MToolkit.Controls.VideoManager.Models;
using MToolkit.Controls.VideoManager.SDK;
using System.Threading.Tasks;
using System.Windows.Media.Effects;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Media.Animation;
using System.Security.Policy;
using System.Windows.Controls.Primitives;
namespace VelraDex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged

    {
      

        /// <summary>
        /// Sequential layout keeps the five int fields in declared order, so marshalling copies
        /// them to and from native memory by position; reordering the fields would change which
        /// native value lands in which field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class KeyboardHookStruct
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }
        /// <summary>
        /// rotateMode and RotateMde are separate static fields, each starting at zero; neither is
        /// read or written in the code shown here.
        /// </summary>
        public static int rotateMode = 0;
        public static int RotateMde = 0;
        public static bool codeResult = false;
        public static int touchKeyState = 0;
        public static bool IsFingerUp = true;
        /// <summary>
        /// The five bright* fields are filled by reference from GetVideoParameter in
        /// OnDeviceCollectionChanged (parameter index 0), so they keep their zero defaults until a
        /// device-list change has run.
        /// </summary>
        public static int brightmin = 0;
        public static int brightmax = 0;
        public static int brightlvalue = 0;
        public static int brightldefault = 0;
        public static int brightflag = 0;


        /// <summary>
        /// The five sat* fields are filled the same way as the bright* fields, from parameter index
        /// 3 of the camera.
        /// </summary>
        public static int satmin = 0;
        public static int satmax = 0;
        public static int satlvalue = 0;
        public static int satldefault = 0;
        public static int satflag = 0;
        public static int hKeyBoardHook = 0;

        private static string DoubleCapture_FirstImg = string.Empty;
        public static string BtnName = null;
        /// <summary>
        /// The callback is built once, when the type is initialized, from the static ExitFrame
        /// method.
        /// </summary>
        private static DispatcherOperationCallback exitFrameCallback = new DispatcherOperationCallback(ExitFrame);
        //裁切区域
        private void ResetCropArea()
        {
            // The crop area is set to the whole manual-crop canvas. The int casts truncate, so a
            // canvas 640.7 wide gives a right edge of 640, and before layout ActualWidth and
            // ActualHeight are 0.
            CropAreaHelper.CustomCropArea(DeviceType.Camera, 0, 0, (int)canvas_shoudong.ActualWidth, (int)canvas_shoudong.ActualHeight);
        }

        //删除照片
        private void DeletePhoto()
        {
            // This removes whatever loadingPhoto refers to, with no Contains check, unlike
            // RemoveCurrentPhoto.
            _photos.Remove(loadingPhoto);
        }
        #region 定时拍照
        //开始定时拍照倒计时
private void StartTimedCapture()
        {
            // The countdown overlay is shown and moved to the preview's left offset, which
            // OnResolutionChanged stores in dPreviewMarginLeft.
            uSC.Visibility = Visibility.Visible;

            uSC.Margin = new Thickness(dPreviewMarginLeft, 0, 0, 0);

            // The overlay's count restarts at zero and its label shows the full interval before
            // the helper starts the automatic capture with mi.Sec and the autoCapture callback.
            uSC.Sec = mi.Sec;
            uSC.CurCount = 0;
            uSC.lbl_sc.Content = uSC.Sec.ToString();
            SnapShotHelper.StartAutoCapture(DeviceType.Camera, 1, mi.Sec, autoCapture);
        }
        #endregion

        #region 自动拍照
        //开始自动拍照倒计时
private void StartAutoCaptureCountdown()
        {
            // The capture panel is disabled before the auto-capture overlay appears; this method
            // does not turn it back on.
            sp_cap.IsEnabled = false;
            uAC.lbl_curcount.Content = uAC.CurCount.ToString();

            uAC.Visibility = Visibility.Visible;
            uAC.Margin = new Thickness(dPreviewMarginLeft, 0, 0, 0);
        }
        #endregion
        /// <summary>
        /// 获取预览图分辨率变化事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
private void OnResolutionChanged(object sender, ResolutionChangedEventArgs args)
        {
            // The preview image is sized to the camera's real pixel resolution, and the same
            // values are stored as OriginalWidth and OriginalHeight.
            img_capture_video.Height = args.RealHeight;
            img_capture_video.Width = args.RealWidth;

            OriginalWidth = args.RealWidth;
            OriginalHeight = args.RealHeight;

            // FullImageMode is assigned before WholeViewMode, so the final assignment is always a
            // change from a different mode, whatever mode was active before.
            ViewMode = ViewMode.FullImageMode;

            ViewMode = ViewMode.WholeViewMode;

            // An AutoFocus result of 0 shows the autofocus button; any other return code hides it.
            int nRslt = SnapShotHelper.AutoFocus(DeviceType.Camera, 0);
            if (nRslt == 0)
            {
                btn_AutoFocus.Visibility = Visibility.Visible;
            }
            else
            {
                btn_AutoFocus.Visibility = Visibility.Collapsed;
            }

            //预览图边距
            dPreviewMarginLeft = Canvas.GetLeft(border_Video);
        }

  

        /// <summary>
        /// 设备连接变化事件处理函数
        /// </summary>
private void OnDeviceReleased(object sender, DeviceCollectionChangedEventArgs e)
        {
            // isUninitFinish is set to true here, and OnDeviceCollectionChanged sets it back to
            // false.
            CmRecognizeHelper.cardOCRInitIDCardOCR();
            isUninitFinish = true;

            // Application.Current.Dispatcher.Invoke runs the block on the UI thread and blocks
            // until it finishes, so the crop and capture state is settled when this handler
            // returns.
            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                //关闭辅助摄像头
                if (canvas_vcap.Visibility == Visibility.Visible)
                {
                    // These are the same five secondary-camera shutdown steps as in CloseSubCamera
                    // and OnCameraError, applied only if the overlay is currently visible.
                    _bIsVcapOpen = false;
                    UpdateSubCamera(false);
                    GlobalHelper.VideoControl.StopDeputy();
                    GlobalHelper.VideoControl.DeputyEnable = false;
                    canvas_vcap.Visibility = Visibility.Hidden;
                }

                //自动裁切
                if (LeftBorderInfo.Skew > 0)
                {
                    CropAreaHelper.AutoCropArea(DeviceType.Camera, 0);
                }

                //停止自动拍照或定时拍照
                if (uAC.Visibility == Visibility.Visible)
                {
                    CloseACCapture();
                }
                else if (uSC.Visibility == Visibility.Visible)
                {
                    CloseSCCapture();
                }
            }));
        }

        private void OnDeviceCollectionChanged(object s, DeviceCollectionChangedEventArgs args)
        {
            // This clears the flag that OnDeviceReleased sets, marking the device as initialized
            // again.
            isUninitFinish = false;

            //授权版卡片格式选项是否可选
            if (null != wb)
            {
                this.Dispatcher.Invoke(new Action(delegate
                {
                    wb.radio_PDF.IsEnabled = args.IsCameraLicense;
                    // The chained assignment stores the licence state both in the TIF radio
                    // button's IsEnabled and in isLicense, so isLicense is updated only when wb
                    // exists.
                    isLicense = wb.radio_TIF.IsEnabled = args.IsCameraLicense;
                }));
            }
            //亮度
            GlobalHelper.VideoControl.GetVideoParameter(
         (int)DeviceType.Camera, 0, 0, ref brightmin, ref brightmax, ref brightlvalue, ref brightldefault, ref brightflag);
            //饱和度
            GlobalHelper.VideoControl.GetVideoParameter(
          (int)DeviceType.Camera, 0, 3, ref satmin, ref satmax, ref satlvalue, ref satldefault, ref satflag);
            
            #region 清除上一次页面数据
            // The photo slider and loadingPhoto from the previous session are cleared, each only
            // when its owner is non-null, so a device change does not show stale data.
            if (null != ws)
            {
                this.Dispatcher.Invoke(new Action(delegate
                {
                    ws.u_DevSet.slider_photo.Value = 0;
                }));
            }
            if (null != loadingPhoto)
            {
                this.Dispatcher.Invoke(new Action(delegate
                {
                    // The Contains check means a photo that was already removed does not cause a
                    // second Remove call.
                    if (_photos.Contains(loadingPhoto))
                    {
                        _photos.Remove(loadingPhoto);
                    }
                }));
            }
            #endregion

            //设备未连接
            if (null == GlobalHelper.VideoControl.CurrentDevice)
            {
                this.Dispatcher.Invoke(new Action(delegate
                {
                    canvas_shoudong.Visibility = Visibility.Hidden;
                }));
               
            }
            else//正常显示预览
            {
                //手动裁切
                if (LeftBorderInfo.Exp == 1)
                {
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        rb_shoudong.IsChecked = true;
                        canvas_shoudong.Visibility = Visibility.Visible;
                        //裁切模式
                        switch (LeftBorderInfo.Skew)
                        {
                            //回复原来
                            case 0:
                                break;
                            //单图
                            case 1:
                                CropAreaHelper.CustomCropArea(DeviceType.Camera,
                                    (int)CropAreaOuter.Rect.Left,
                                    (int)CropAreaOuter.Rect.Top,
                                    (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth),
                                    (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
                                CropAreaHelper.AutoCropArea(DeviceType.Camera, LeftBorderInfo.Skew);
                                break;
                            //多图
                            case 2:
                                CropAreaHelper.CustomCropArea(DeviceType.Camera,
                                    (int)CropAreaOuter.Rect.Left,
                                    (int)CropAreaOuter.Rect.Top,
                                    (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth),
                                    (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
                                CropAreaHelper.AutoCropArea(DeviceType.Camera, LeftBorderInfo.Skew);
                                break;
                            default:
                                break;
                        }
                    }));
                }

            }

             //自动裁切
             if (LeftBorderInfo.Skew > 0)
            {
                CropAreaHelper.AutoCropArea(DeviceType.Camera, LeftBorderInfo.Skew);
            }
        }

        /// <summary>
        /// 处理主摄像头错误状态
        /// </summary>
private void OnCameraError(object sender, ErrorEventArgs e)
        {
            // The tooltip is shown on the calling thread. The secondary-camera shutdown goes to a
            // pool task, so only that task, not the caller, waits on Dispatcher.Invoke.
            CaptureTooltip(Application.Current.Resources["string_main_USB_Fail"] as string, MessageType.Information);
            Task.Factory.StartNew(delegate
            {
                this.Dispatcher.Invoke(new Action(delegate
                {
                    _bIsVcapOpen = false;
                    UpdateSubCamera(false);
                    GlobalHelper.VideoControl.StopDeputy();
                    GlobalHelper.VideoControl.DeputyEnable = false;
                    canvas_vcap.Visibility = Visibility.Hidden;

                }));

            });


        }

        private void CropArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // CropAreaOuter.Rect is rebuilt from the content control's canvas position and actual
            // size, so other crop calls that read it get the latest drag or resize.
            CropAreaOuter.Rect = new Rect(
                Canvas.GetLeft(con_shoudong),
                Canvas.GetTop(con_shoudong),
                con_shoudong.ActualWidth,
                con_shoudong.ActualHeight);
            // Right and bottom are passed as left plus width and top plus height, not as width and
            // height.
            CropAreaHelper.CustomCropArea(DeviceType.Camera,
                             (int)CropAreaOuter.Rect.Left,
                             (int)CropAreaOuter.Rect.Top,
                             (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth),
                             (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
        }
        //切换底部状态显示
private void StatusBar_Toggle(object sender, RoutedEventArgs e)
        {

            // new GridLength(31) is a pixel length, and GridLength equality compares both the
            // value and the unit. Any row height other than exactly 31 pixels, including Auto or a
            // star size, falls into the else branch and becomes 31.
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
        }

        #region 辅助摄像头
        //打开辅助摄像头预览
private void OpenSubCamera(object sender, RoutedEventArgs e)
        {
            // Two early exits leave the overlay closed: no secondary device (with a message), or
            // no main preview frame yet (without one).
            if (GlobalHelper.VideoControl.DeputyCollection.Count == 0)
            {
                CaptureTooltip(Application.Current.Resources["string_main_NoSubCamera"] as string, MessageType.Information);
                UpdateSubCamera(false);
                return;
            }
            if (null == img_capture_video.Source)
            {
                UpdateSubCamera(false);
                return;
            }
            if ((LeftBorderInfo.Skew == 2))
            {
                // In multi-image crop mode the secondary camera only opens after confirmation in a
                // dialog. The Closed handler is attached before ShowDialog, so it runs before
                // ShowDialog returns and before the positioning code at the end of the method.
                wAlreadyOpenMulti win = new wAlreadyOpenMulti();

                win.Closed += delegate(object d, EventArgs p)
                {
                    if (win._bIsOK)
                    {
                        // On confirmation, crop mode drops to single-image (Skew 1) and
                        // CaptureStyle is reset to 0 before the overlay is enabled.
                        _leftBorderInfo.Skew = 1;
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            rb_dantucaiqie.IsChecked = true;
                        }));


                        _leftBorderInfo.CaptureStyle = 0;

                        UpdateSubCamera(true);

                        GlobalHelper.VideoControl.DeputyEnable = true;
                        _bIsVcapOpen = true;
                        canvas_vcap.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // On cancel, the radio buttons go back to the Skew value, which the dialog
                        // left unchanged: multi-image crop stays checked.
                        rb_duotucaiqie.IsChecked = true;
                        if (_leftBorderInfo.Skew == 0)
                        {
                            rb_huifumoren.IsChecked = true;
                        }
                        else if (_leftBorderInfo.Skew == 1)
                        {
                            rb_dantucaiqie.IsChecked = true;
                        }
                        UpdateSubCamera(false);
                    }
                };
                win.ShowDialog();
            }
            else
            {
                // deputyLabel is shown while the secondary camera has not yet produced a frame.
                if (null == img_capture_vcapvideo.Source)
                {
                    deputyLabel.Visibility = Visibility.Visible;
                }
                UpdateSubCamera(true);
                GlobalHelper.VideoControl.DeputyEnable = true;
                _bIsVcapOpen = true;
                canvas_vcap.Visibility = Visibility.Visible;

                // The overlay is clamped inside canvas_vcap. For example, with a canvas height of
                // 300, an overlay height of 120 and a top of 250, 370 exceeds 300, so the top
                // becomes 180; the left edge is handled the same way.
                double left = Canvas.GetLeft(con_vcap);
                double top = Canvas.GetTop(con_vcap);
                if (canvas_vcap.ActualHeight < (top + con_vcap.Height))
                {
                    Canvas.SetTop(con_vcap, (canvas_vcap.ActualHeight - con_vcap.Height));
                }

                if (canvas_vcap.ActualWidth < (left + con_vcap.Width))
                {
                    Canvas.SetLeft(con_vcap, (canvas_vcap.ActualWidth - con_vcap.Width));
                }
            }

            // canvas_vcap is placed at the main preview border's top-left corner on every path
            // that reaches this point, including the dialog path.
            double marginleft = Canvas.GetLeft(border_Video);
            double margintop = Canvas.GetTop(border_Video);
            Canvas.SetLeft(canvas_vcap, marginleft);
            Canvas.SetTop(canvas_vcap, margintop);
        }
        //关闭辅助摄像头预览
private void CloseSubCamera(object sender, RoutedEventArgs e)
        {
            // The shutdown order is: clear the open flag, update the sub-camera UI, stop the
            // deputy stream, disable it, then hide the overlay.
            _bIsVcapOpen = false;
            UpdateSubCamera(false);
            GlobalHelper.VideoControl.StopDeputy();
            GlobalHelper.VideoControl.DeputyEnable = false;
            canvas_vcap.Visibility = Visibility.Hidden;
           
        }
        #endregion

        #region 底部工具
      //设置鼠标移上触发的方案
private void SelectFolder_MouseEnter(object sender, MouseEventArgs e)
        {
            // Each folder button has three images: hover, pressed and a separator. The separator
            // is hidden while the pointer is over or pressing the button, and shown again on
            // leave.
            Image_Select_MouseEnter.Visibility = Visibility.Visible;
            Image_Select_MouseDown.Visibility = Visibility.Hidden;
            Image_fengefu.Visibility = Visibility.Hidden;
        }
//设置鼠标移上移开方案
private void SelectFolder_MouseLeave(object sender, MouseEventArgs e)
        {
            Image_Select_MouseEnter.Visibility = Visibility.Hidden;
            Image_Select_MouseDown.Visibility = Visibility.Hidden;
            Image_fengefu.Visibility = Visibility.Visible;
        }
//选择新的保存位置
private void SelectFolder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image_Select_MouseEnter.Visibility = Visibility.Hidden;
            Image_Select_MouseDown.Visibility = Visibility.Visible;
            Image_fengefu.Visibility = Visibility.Hidden;
            // The Windows Forms FolderBrowserDialog is used for folder picking. Only an OK result
            // changes si.Folder and the label; cancelling leaves both unchanged.
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.ShowNewFolderButton = true;
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string strFilePath = fbd.SelectedPath;
                txt_folder.ToolTip = strFilePath;
                si.Folder = strFilePath;
                // Substring from LastIndexOf keeps the final backslash. For example, a last
                // segment "\ScannedDocuments" (17 characters) is longer than 10, so it is shown as
                // "...\ScannedDo..."; "\Scans" becomes "...\Scans". The full path stays in the
                // tooltip.
                string lastPath = strFilePath.Substring(strFilePath.LastIndexOf("\\"));
                if (lastPath.Length > 10)
                {
                    lastPath = "..." + lastPath.Substring(0, 10) + "...";
                }
                else
                {
                    lastPath = "..." + lastPath;
                }

                txt_folder.Content = lastPath;
            }
        }
//设置鼠标移入移出
private void OpenFolder_MouseEnter(object sender, MouseEventArgs e)
        {
            Image_Open_MouseEnter.Visibility = Visibility.Visible;
            Image_Open_MouseDown.Visibility = Visibility.Hidden;
            Image_fengefu.Visibility = Visibility.Hidden;
        }
        //设置鼠标移出移入
private void OpenFolder_MouseLeave(object sender, MouseEventArgs e)
        {
            Image_Open_MouseEnter.Visibility = Visibility.Hidden;
            Image_Open_MouseDown.Visibility = Visibility.Hidden;
            Image_fengefu.Visibility = Visibility.Visible;
        }

        private void OpenFolder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image_Open_MouseEnter.Visibility = Visibility.Hidden;
            Image_Open_MouseDown.Visibility = Visibility.Visible;
            Image_fengefu.Visibility = Visibility.Hidden;
            // The folder is wrapped in quotes so that a path containing spaces reaches
            // explorer.exe as one argument.
            Process.Start("explorer.exe", "\"" + si.Folder + "\"");//打开保存图像的文件夹

        }
        #endregion
        void ResetPhotoSlider()
        {
            // This does the same as the slider reset in OnDeviceCollectionChanged, but without its
            // null check or dispatcher, so ws must already exist and the caller must be on the UI
            // thread.
            ws.u_DevSet.slider_photo.Value = 0;
                                

        }
        void RemoveCurrentPhoto()
        {
            // Contains is checked before Remove, as in OnDeviceCollectionChanged, so a second call
            // does nothing.
            if (_photos.Contains(loadingPhoto))
            {
                _photos.Remove(loadingPhoto);


            }
        }
        void HideManualCrop()
        {
             // This matches the no-device branch of OnDeviceCollectionChanged, without the
             // dispatcher wrapper.
             canvas_shoudong.Visibility = Visibility.Hidden;
        }
        void ShowManualCrop()
        {
            // This repeats the manual-crop branch of OnDeviceCollectionChanged: Skew 0 leaves the
            // crop area as it is, while 1 and 2 set the custom rectangle from CropAreaOuter.Rect
            // and then run AutoCropArea with the same Skew.
            rb_shoudong.IsChecked = true;
            canvas_shoudong.Visibility = Visibility.Visible;
            //裁切模式
            switch (LeftBorderInfo.Skew)
            {
                //回复原来
                case 0:
                    break;
                //单图
                case 1:
                    CropAreaHelper.CustomCropArea(DeviceType.Camera,
                        (int)CropAreaOuter.Rect.Left,
                        (int)CropAreaOuter.Rect.Top,
                        (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth),
                        (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
                    CropAreaHelper.AutoCropArea(DeviceType.Camera, LeftBorderInfo.Skew);
                    break;
                //多图
                case 2:
                    CropAreaHelper.CustomCropArea(DeviceType.Camera,
                        (int)CropAreaOuter.Rect.Left,
                        (int)CropAreaOuter.Rect.Top,
                        (int)(CropAreaOuter.Rect.Left + con_shoudong.ActualWidth),
                        (int)(CropAreaOuter.Rect.Top + con_shoudong.ActualHeight));
                    CropAreaHelper.AutoCropArea(DeviceType.Camera, LeftBorderInfo.Skew);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 计划任务拍照
        /// </summary>
private void DisableCaptureButtons()
        {
            // The capture panel and three buttons are disabled together; this method only disables
            // them and has no matching re-enable.
            sp_cap.IsEnabled = false;
            btn_capture.IsEnabled = false;//14052108 计划任务点拍完之前设置两个按钮不可点击
            btn_moreset.IsEnabled = false;//14052108 计划任务点拍完之前设置两个按钮不可点击
            btn_vSet.IsEnabled = false;

        }
    }
}
