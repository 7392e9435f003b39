/*
 * Reacts to global keyboard shortcuts and keeps the main window's capture controls in step with
 * the chosen settings. InstallKeyBoardHook registers KeyboardHookProc as a low-level hook. Ctrl+1,
 * Ctrl+2 and Ctrl+3 then either switch between the tray window and the main window or start a
 * capture with the matching entry of SelBTI. A capture calls SetPlanCaptureParameter to merge that
 * plan's settings with the current global ones into the Capture_* fields, runs CapturePicture on a
 * worker task and hands the files to Fun on the UI thread. The other helpers mirror radio-button
 * choices onto dropdown buttons, show the selected file's size, merge captured files, estimate
 * JPEG size, read registry values and load the device resolution list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;
using VelraDex;
using VelraDex.Helper;
using MToolkit.Controls.VideoManager;
using MToolkit.Controls.Transforms;
using Keys = System.Windows.Forms.Keys;

namespace VelraDex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Copies the text and icon of the selected capture-area radio button onto btn_caps, so the
        /// dropdown button shows the current choice. nCaps 0 picks rb_quanfumian and 1 picks
        /// rb_shoudong.
        /// </summary>
        private void UpdateCaps(int nCaps)
        {
            switch (nCaps)
            {
                case 0:
                    {
                        btn_caps_text.Text = rb_quanfumian_text.Text; //全幅
                        btn_caps_img.Source = rb_quanfumian_img.Source;
                        break;
                    }
                case 1:
                    {
                        btn_caps_text.Text = rb_shoudong_text.Text; //手动截取
                        btn_caps_img.Source = rb_shoudong_img.Source;
                        break;
                    }
                // Any value other than 0 or 1, for example 5 or -1, is shown as the same choice as
                // 0.
                default:
                    {
                        btn_caps_text.Text = rb_quanfumian_text.Text; //全幅
                        btn_caps_img.Source = rb_quanfumian_img.Source;
                        break;
                    }
            }

        }

        /// <summary>
        /// Does the same mirroring for the image-processing dropdown. 0 shows rb_yuanshizhaopian, 1
        /// shows rb_wendangchuli, and every other value falls back to the look for 0.
        /// </summary>
        private void UpdateImgprocessBtn(int nCaptureSize)
        {
            switch (nCaptureSize)
            {
                case 0: //原始照片
                    {
                        btn_imgprocess_Txt.Text = rb_yuanshizhaopian_text.Text;
                        btn_imgprocess_Img.Source = rb_yuanshizhaopian_img.Source;
                        break;
                    }
                case 1: //文档处理
                    {
                        btn_imgprocess_Txt.Text = rb_wendangchuli_text.Text;
                        btn_imgprocess_Img.Source = rb_wendangchuli_img.Source;
                        break;
                    }
                default: //原始照片
                    {
                        btn_imgprocess_Txt.Text = rb_yuanshizhaopian_text.Text;
                        btn_imgprocess_Img.Source = rb_yuanshizhaopian_img.Source;
                        break;
                    }

            }

        }

        /// <summary>
        /// Turns the second-camera view on or off and keeps the icon, label, radio buttons, popup
        /// and stored state in agreement. bOpen is written to _leftBorderInfo.bSubIsOn last, so the
        /// stored value matches the state just applied.
        /// </summary>
        private void UpdateSubCamera(bool bOpen)
        {
            if (bOpen == true)
            {
                img_sub.Source = img_OpenSub.Source;
                btn_vis_Txt.Text = rb_开启副头_text.Text;
                rb_openSubCamera.IsChecked = true;
                canvas_vcap.Visibility = Visibility.Visible;
                grid_vcap_title.Visibility = Visibility.Visible;
                grid_vcap_set.Visibility = Visibility.Visible;
            }
            else
            {
                // Only the icon swap is guarded. An error there is shown in a message box, and the
                // remaining closing steps still run.
                try
                {
                    img_sub.Source = img_CloseSub.Source;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                btn_vis_Txt.Text = rb_关闭副头_text.Text;
                rb_closeSubCamera.IsChecked = true;
                // Hidden, not Collapsed, keeps the layout space of these panels, so the
                // surrounding layout does not shift when the view is turned back on.
                canvas_vcap.Visibility = Visibility.Hidden;
                grid_vcap_title.Visibility = Visibility.Hidden;
                grid_vcap_set.Visibility = Visibility.Hidden;
            }

            // The popup is closed in both branches, so choosing either option dismisses the menu.
            popup_vcaps.IsOpen = false;
            _leftBorderInfo.bSubIsOn = bOpen;
        }

        /// <summary>
        /// Shows the pixel size and file size of the single selected item in listbox_img. The size
        /// label is hidden when nothing or several items are selected, or when the file type has no
        /// size display.
        /// </summary>
        private void SetPicSize()
        {
            try
            {
                // The work is queued on the window's dispatcher and runs later on the UI thread,
                // so the method returns before the label changes.
                Dispatcher.BeginInvoke(() =>
                {
                    if (listbox_img.SelectedIndex < 0 || listbox_img.SelectedItems.Count > 1)
                    {
                        text_size.Visibility = Visibility.Hidden;
                        tb_size.Text = "";
                        return;
                    }
                    // _photos must be in the same order as the list box items, because
                    // SelectedIndex is used directly as the index into it.
                    String strpath = _photos[listbox_img.SelectedIndex].Path;
                    if (File.Exists(strpath))
                    {
                        // Lowercasing makes ".JPG" and ".Png" match. Extensions such as ".jpeg" or
                        // ".tiff" are not listed and fall to the branch that hides the label.
                        String extension = Path.GetExtension(strpath).ToLower();
                        if (extension == ".jpg" || extension == ".bmp" || extension == ".tif" || extension == ".png")
                        {

                            FileInfo filInfo = new FileInfo(strpath);
                            // Integer division truncates to whole kilobytes: a 2,500-byte file
                            // gives 2 and a 900-byte file gives 0.
                            long fileLength = filInfo.Length / 1024;
                            Bitmap bitmap = null;
                            try
                            {
                                // The image is decoded only to read its width and height, and it
                                // is disposed right after the label is filled.
                                bitmap = new Bitmap(strpath); //读取的图像模糊（先用别的打开图像，关闭后再读取），就是图像本身就是模糊的。
                            }
                            catch (Exception)
                            {
                                // If the image fails to decode, the label is not hidden and keeps
                                // what it showed for the previous selection.
                                return;
                            }
                            text_size.Visibility = Visibility.Visible;
                            // For a 1920 by 1080 image of 350,000 bytes, the label reads
                            // "1920X1080 ; 341Kb".
                            tb_size.Text = (bitmap.Width).ToString() + "X" + (bitmap.Height).ToString() + " ; " + (fileLength).ToString() + "Kb";
                            bitmap.Dispose();


                        }
                        else if (extension == ".pdf" || extension == ".csv" || extension == ".rtf")
                        {
                            // These document types get only the file size, with a leading space,
                            // because no pixel size applies.
                            FileInfo filInfo = new FileInfo(strpath);
                            long fileLength = filInfo.Length / 1024;
                            text_size.Visibility = Visibility.Visible;
                            tb_size.Text = " " + (fileLength).ToString() + "Kb";
                        }
                        else
                        {
                            text_size.Visibility = Visibility.Hidden;
                            tb_size.Text = "";
                        }

                    }
                    else
                    {
                        // A path that no longer exists on disk, such as a file deleted outside the
                        // program, also hides the size label.
                        text_size.Visibility = Visibility.Hidden;
                        tb_size.Text = "";
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 多图合并
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="mi"></param>
        /// <param name="listFilePath"></param>
        /// <returns></returns>
        public List<String> MultiCaptureImgPro(String strFilePath, MergerInfo mi, List<String> listFilePath)
        {
            // 文件合并
            if (mi.FileMergeType != 0)
            {
                // 生成为PDF
                if (mi.FileMergeType == 1)
                {
                    // The PDF name comes from the first input, not from strFilePath:
                    // "D:\scan\a_001.jpg" becomes "D:\scan\a_001.PDF". The PDF setting passed in
                    // is the global IPI.PDFP.
                    strFilePath = listFilePath[0].Substring(0, listFilePath[0].LastIndexOf(".")) + ".PDF";
                    CombineFileHelper.CombinePDF(listFilePath, strFilePath, IPI.PDFP);
                }
                else if (mi.FileMergeType == 2)
                {
                    // The TIF name is strFilePath with its extension replaced, so "D:\scan\a.jpg"
                    // becomes "D:\scan\a.TIF".
                    strFilePath = strFilePath.Substring(0, strFilePath.LastIndexOf(".")) + ".TIF";
                    CombineFileHelper.CombineTIF(listFilePath, strFilePath);
                }

                // 删除合并前的文件
                foreach (String file in listFilePath)
                {
                    // A file that cannot be deleted is skipped. The returned list still contains
                    // only the merged file, which is kept when it has an input's name (a .tif
                    // input merged into .TIF; Windows names are case-insensitive).
                    if (string.Equals(file, strFilePath, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                // The caller's own list object is emptied and refilled with the single merged
                // path. The caller therefore sees the change even if it ignores the return value.
                listFilePath.Clear();
                listFilePath.Add(strFilePath);
            }
            // When FileMergeType is 0, the list comes back untouched and no file is deleted.
            return listFilePath;
        }
        /// <summary>
        /// Builds the Capture_* settings for one capture from a plan button. A field whose plan
        /// value equals SpecialControl takes the current global value instead (from IPI, RI,
        /// LeftBorderInfo, MI, SI or DVI), so a plan only needs to set the values it overrides.
        /// Returns true when every group is built. On an exception it shows the exception text and
        /// returns false, and any Capture_* fields already assigned keep their new values.
        /// </summary>
        public bool SetPlanCaptureParameter(ButtonInfo btnInfo)
        {
            try
            {
                //拍摄参数
                ImgProInfo imgproinfo = new ImgProInfo();
                // Example: if btnInfo.IPI.Word equals SpecialControl, Word copies IPI.Word. Any
                // other value, including 0, is used as given.
                imgproinfo.Word = (btnInfo.IPI.Word == SpecialControl) ? IPI.Word : btnInfo.IPI.Word;
                imgproinfo.WM = (btnInfo.IPI.WM == SpecialControl) ? IPI.WM : btnInfo.IPI.WM;
                imgproinfo.Type = (btnInfo.IPI.Type == SpecialControl) ? IPI.Type : btnInfo.IPI.Type;
                // Noisy, and PDFP below, are never taken from the plan; they always follow the
                // global IPI.
                imgproinfo.Noisy = IPI.Noisy;
                imgproinfo.JpgP = (btnInfo.IPI.JpgP == SpecialControl) ? IPI.JpgP : btnInfo.IPI.JpgP;
                imgproinfo.Format = (btnInfo.IPI.Format == SpecialControl) ? IPI.Format : btnInfo.IPI.Format;
                imgproinfo.FontHV = (btnInfo.IPI.FontHV == SpecialControl) ? IPI.FontHV : btnInfo.IPI.FontHV;
                imgproinfo.Font = (btnInfo.IPI.Font == SpecialControl) ? IPI.Font : btnInfo.IPI.Font;
                imgproinfo.Distort = (btnInfo.IPI.Distort == SpecialControl) ? IPI.Distort : btnInfo.IPI.Distort;
                imgproinfo.Bk = (btnInfo.IPI.Bk == SpecialControl) ? IPI.Bk : btnInfo.IPI.Bk;
                imgproinfo.AdjustSkew = (btnInfo.IPI.AdjustSkew == SpecialControl) ? IPI.AdjustSkew : btnInfo.IPI.AdjustSkew;
                imgproinfo.PDFP = IPI.PDFP;
                Capture_IPI = imgproinfo;

                RcoInfo rcoinfo = new RcoInfo();
                rcoinfo.RcoType = ((btnInfo.RI.RcoType == SpecialControl) ? RI.RcoType : btnInfo.RI.RcoType);
                rcoinfo.PassportType = ((btnInfo.RI.PassportType == SpecialControl) ? RI.PassportType : btnInfo.RI.PassportType);
                Capture_RI = rcoinfo;

                //获取左边栏的信息
                LeftBordInfo leftbordinfo = new LeftBordInfo();
                // Only CaptureSize, CaptureStyle, Exp and Skew are filled in. Other LeftBordInfo
                // members keep whatever a new instance starts with.
                leftbordinfo.CaptureSize = ((btnInfo.LBI.CaptureSize == SpecialControl) ? LeftBorderInfo.CaptureSize : btnInfo.LBI.CaptureSize);
                leftbordinfo.CaptureStyle = ((btnInfo.LBI.CaptureStyle == SpecialControl) ? LeftBorderInfo.CaptureStyle : btnInfo.LBI.CaptureStyle);
                leftbordinfo.Exp = ((btnInfo.LBI.Exp == SpecialControl) ? LeftBorderInfo.Exp : btnInfo.LBI.Exp);
                leftbordinfo.Skew = ((btnInfo.LBI.Skew == SpecialControl) ? LeftBorderInfo.Skew : btnInfo.LBI.Skew);

                Capture_LBI = leftbordinfo;

                //合并参数
                MergerInfo mergerinfo = new MergerInfo();
                mergerinfo.CaptureType = ((btnInfo.MI.CaptureType == SpecialControl) ? MI.CaptureType : btnInfo.MI.CaptureType);
                mergerinfo.FileMergeType = ((btnInfo.MI.FileMergeType == SpecialControl) ? MI.FileMergeType : btnInfo.MI.FileMergeType);
                mergerinfo.MergerType = ((btnInfo.MI.MergerType == SpecialControl) ? MI.MergerType : btnInfo.MI.MergerType);
                mergerinfo.OpenAF = ((btnInfo.MI.OpenAF == SpecialControl) ? MI.OpenAF : btnInfo.MI.OpenAF);
                mergerinfo.Sec = ((btnInfo.MI.Sec == SpecialControl) ? MI.Sec : btnInfo.MI.Sec);
                mergerinfo.Sensitivity = ((btnInfo.MI.Sensitivity == SpecialControl) ? MI.Sensitivity : btnInfo.MI.Sensitivity);
                Capture_MI = mergerinfo;

                // FunType has no global counterpart here, so SpecialControl becomes 0.
                Capture_FunType = ((btnInfo.FunType == SpecialControl) ? 0 : btnInfo.FunType);

                // Video settings are not merged per plan; the current VI object is assigned as it
                // is.
                Capture_VI = VI;

                //保存参数
                SaveInfo saveInfo = new SaveInfo();
                // Prefix uses null, not SpecialControl, to mean "use the global value". An empty
                // string from the plan is therefore kept as an empty prefix.
                saveInfo.Prefix = (btnInfo.SI.Prefix == null) ? SI.Prefix : btnInfo.SI.Prefix;
                saveInfo.Barcode = ((btnInfo.SI.Barcode == SpecialControl) ? SI.Barcode : btnInfo.SI.Barcode);
                saveInfo.Data = ((btnInfo.SI.Data == SpecialControl) ? SI.Data : btnInfo.SI.Data);
                saveInfo.SN = ((btnInfo.SI.SN == SpecialControl) ? SI.SN : btnInfo.SI.SN);
                // The save folder always comes from the global SI, so every plan saves into the
                // same folder.
                saveInfo.Folder = SI.Folder;
                Capture_SI = saveInfo;


                //设备通道
                DevInfo devinfo = new DevInfo();
                // Device, resolution and photo mode follow the same fallback rule, using the
                // global DVI.
                devinfo.CurDev = (btnInfo.DI.CurDev == SpecialControl) ? DVI.CurDev : btnInfo.DI.CurDev;
                devinfo.CurRes = (btnInfo.DI.CurRes == SpecialControl) ? DVI.CurRes : btnInfo.DI.CurRes;
                devinfo.PhotoModel = ((btnInfo.DI.PhotoModel == SpecialControl) ? DVI.PhotoModel : btnInfo.DI.PhotoModel);
                Capture_DI = devinfo;
                
                return true;
            }
            catch (Exception exs)
            {
                MessageBox.Show(exs.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads one value from HKEY_LOCAL_MACHINE and returns it as text, or returns "" on any
        /// failure.
        /// </summary>
        public string GetValueRegEdit(string path, string name)
        {
            try
            {
                // A missing key makes OpenSubKey return null, so the next line throws and the
                // catch turns that into "". On success, the using block closes the key.
                using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(path))
                {
                    // A missing value name makes GetValue return null, so ToString throws and the
                    // result is also "". A DWORD value of 16 comes back as "16".
                    return subKey.GetValue(name).ToString();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>  
        /// 截获键盘 
        /// </summary>  
        private void InstallKeyBoardHook()
        {
            // The hook is installed only while hKeyBoardHook is 0. A failed SetWindowsHookEx
            // returns 0, so a later call tries again.
            if (hKeyBoardHook == 0)
            {
                // The delegate is kept in a field because native code holds only a function
                // pointer to it. A delegate referenced nowhere else could be garbage-collected
                // while the hook is still registered.
                KeyboardHookProcedure = new HookProc(KeyboardHookProc);
                Process curProcess = Process.GetCurrentProcess();
                ProcessModule curModule = curProcess.MainModule;
                // WH_KEYBOARD_LL with thread id 0 makes the hook system-wide, so the shortcuts
                // also work when another application has focus. The module handle of the running
                // executable is passed as the hook's module.
                hKeyBoardHook = SetWindowsHookEx(
                    WH_KEYBOARD_LL,
                    KeyboardHookProcedure,
                    GetModuleHandle(curModule.ModuleName),
                    0);
            }
        }

        //捕获键盘KeyboardHook 
        private int KeyboardHookProc(int nCode, int wParam, IntPtr lParam)
        {
            // Low-level keyboard hook callback. A nonzero return keeps the key from reaching other
            // applications, and CallNextHookEx's result lets it through. Ctrl+1 to Ctrl+3 return 1
            // (or -1), so these combinations are consumed even when no capture happens.
            if ((nCode >= 0) && (wParam == WM_KEYDOWN) || (wParam == WM_SYSKEYDOWN))
            {
                // In a low-level keyboard hook, lParam points to the key event data; only vkCode
                // is read from it.
                KeyboardHookStruct kbhs = (KeyboardHookStruct)Marshal.PtrToStructure(lParam, typeof(KeyboardHookStruct));
                // The virtual-key code is cast to the Windows Forms Keys enum so it can be
                // compared with Keys.D1 and the other digit keys.
                Keys keyCode = (Keys)kbhs.vkCode;//keyCode

                //Ctrl+1组合键
                if (System.Windows.Forms.Control.ModifierKeys == Keys.Control && keyCode == Keys.D1) 
                {
                    // The modifier test uses equality, so it matches only when Ctrl is the sole
                    // modifier; Ctrl+Shift+1 or Ctrl+Alt+1 do not match. timerHotKey is a
                    // one-second lock shared by Ctrl+1, Ctrl+2 and Ctrl+3. The first press creates
                    // and starts it, and any of these shortcuts pressed while it exists returns 1
                    // at once.
                    if (timerHotKey == null)
                    {
                        timerHotKey = new System.Windows.Threading.DispatcherTimer();
                        timerHotKey.Interval = TimeSpan.FromMilliseconds(1000);
                        //循环间隔自定义
                        timerHotKey.Tick += new EventHandler(delegate(object q, EventArgs r)
                        {
                            // The tick stops the timer and sets the field back to null. This
                            // releases the lock, so a press one second later is handled again.
                            timerHotKey.Stop();
                            timerHotKey = null;
                        });
                        timerHotKey.Start();
                    }
                    else
                    {
                        //无法重复激活热键
                        return 1;
                    }

                    // In tray mode the shortcut only brings the floating tray window forward and,
                    // if the tray is not yet shown, hides the main window. No capture is started.
                    if (GlobalHelper.g_main._bIsShowTray)
                    {
                        // BeginInvoke runs Activate on the tray window's dispatcher without
                        // blocking the hook callback.
                        w_floatTray.Dispatcher.BeginInvoke(() =>
                        {
                            w_floatTray.Activate();
                        });

                        //隐藏全部，显示悬浮窗(隐藏到桌面)
                        if (!win_FloatTray.bTrayState)
                        {
                            // Switching to the tray is queued on the main window's dispatcher.
                            // bTrayState is set again after ShowTray_HideMain, which has already
                            // set it.
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ShowTray_HideMain();

                                win_FloatTray.bTrayState = true;
                            }));
                        }
                    }
                    else if (this.Visibility == Visibility.Hidden)
                    {
                        // When the main window is hidden outside tray mode, the press restores the
                        // window instead of capturing. A capture needs another press after the
                        // one-second lock ends.
                        w_floatTray.HideTray_ShowMain();

                        this.Activate();
                    }
                    else
                    {
                        // Ctrl+1 uses the first selected plan. With an empty SelBTI nothing is
                        // captured, but the key is still consumed.
                        if (SelBTI.Count >= 1)
                        {
                            // SetPlanCaptureParameter, called just below, replaces these direct
                            // copies with merged objects. The copies remain only if that call
                            // fails partway.
                            Capture_IPI = SelBTI[0].IPI;
                            Capture_LBI = SelBTI[0].LBI;
                            Capture_MI = SelBTI[0].MI;
                            Capture_FunType = SelBTI[0].FunType;
                            Capture_SI = SelBTI[0].SI;
                            IsPlanCapture = false;
                            GlobalHelper._strCapBtnName = "";

                            SetPlanCaptureParameter(SelBTI[0]);

                            // While btn_capture is disabled, the capture is refused with -1,
                            // except when the plan's CaptureStyle is 1.
                            if (!btn_capture.IsEnabled && Capture_LBI.CaptureStyle != 1)
                            {
                                return -1;
                            }

                            //设置界面图片活动
                            if (this.uAC.Visibility == Visibility.Visible || this.uSC.Visibility == Visibility.Visible)
                            {
                                // No capture starts while uAC or uSC is shown.
                                return -1;
                            }

                            //原始照片
                            if (Capture_LBI.CaptureStyle == 0)
                            {
                                // For CaptureStyle 0, the preview is refreshed before the capture
                                // starts, still on the hook's thread.
                                SetPreviewPicture();
                            }

                            // The capture runs on a worker task so the hook callback can return
                            // quickly. UI changes inside the task go through Dispatcher.Invoke,
                            // which waits until the UI thread has run them.
                            Task.Factory.StartNew(() =>
                            {
                                // The plan buttons, btn_moreset and btn_capture are disabled
                                // first, so no click can start a second capture while
                                // CapturePicture runs.
                                this.Dispatcher.Invoke(() =>
                                {
                                    foreach (Button item in _planBt)
                                    {
                                        item.IsEnabled = false;
                                    }
                                    btn_moreset.IsEnabled = false;
                                    btn_capture.IsEnabled = false;
                                });
                                // CapturePicture runs on the worker thread, and the list of saved
                                // files it returns drives the next step.
                                List<string> filePathCollection = CapturePicture();

                                this.Dispatcher.Invoke(() =>
                                {

                                    // The crop radio button follows the global
                                    // LeftBorderInfo.Skew, not the plan's Capture_LBI, so after a
                                    // plan capture the radio buttons show the global setting.
                                    // Values other than 0, 1 and 2 leave them unchanged.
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

                                    // Fun is called only when at least one file came back; an
                                    // empty list skips processing.
                                    if (filePathCollection.Count > 0)
                                    {
                                        Fun(filePathCollection, Capture_FunType);
                                    }
                                });

                                this.Dispatcher.Invoke(() =>
                                {
                                    // For CaptureStyle 1 with an image still in img_combine, every
                                    // button stays disabled except the plan button that started
                                    // the capture, _planBt[0] for Ctrl+1. In every other case all
                                    // the buttons are enabled again.
                                    if (Capture_LBI.CaptureStyle == 1 && img_combine.Source != null)
                                    {
                                        foreach (Button item in _planBt)
                                        {
                                            item.IsEnabled = false;
                                        }
                                        btn_moreset.IsEnabled = false;
                                        btn_capture.IsEnabled = false;
                                        _planBt[0].IsEnabled = true;
                                    }
                                    else if (Capture_LBI.CaptureStyle == 1 && img_combine.Source == null)
                                    {
                                        foreach (Button item in _planBt)
                                        {
                                            item.IsEnabled = true;
                                        }
                                        btn_moreset.IsEnabled = true;
                                        btn_capture.IsEnabled = true;
                                    }
                                    else
                                    {
                                        foreach (Button item in _planBt)
                                        {
                                            item.IsEnabled = true;
                                        }
                                        btn_moreset.IsEnabled = true;
                                        btn_capture.IsEnabled = true;
                                    }
                                });
                            });
                        }
                    }
                    // A press that passes the lock and the early -1 checks ends here with 1,
                    // including the tray, restore and no-plan cases. The key therefore does not
                    // reach other applications.
                    return 1;
                }
                else if (System.Windows.Forms.Control.ModifierKeys == Keys.Control && keyCode == Keys.D2) 
                {
                    // Ctrl+2 repeats the Ctrl+1 steps with index 1. It needs at least two selected
                    // plans in SelBTI, and in the CaptureStyle 1 case it keeps _planBt[1] enabled.
                    if (timerHotKey == null)
                    {
                        timerHotKey = new System.Windows.Threading.DispatcherTimer();
                        timerHotKey.Interval = TimeSpan.FromMilliseconds(1000);
                        //循环间隔自定义
                        timerHotKey.Tick += new EventHandler(delegate(object s, EventArgs args)
                        {
                            timerHotKey.Stop();
                            timerHotKey = null;
                        });
                        timerHotKey.Start();
                    }
                    else
                    {
                        //无法重复激活热键
                        return 1;
                    }

                    if (GlobalHelper.g_main._bIsShowTray)
                    {
                        w_floatTray.Dispatcher.BeginInvoke(() =>
                        {
                            w_floatTray.Activate();
                        });

                        //隐藏全部，显示悬浮窗(隐藏到桌面)
                        if (!win_FloatTray.bTrayState)
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ShowTray_HideMain();

                                win_FloatTray.bTrayState = true;
                            }));
                        }
                    }
                    else if (this.Visibility == Visibility.Hidden)
                    {
                        w_floatTray.HideTray_ShowMain();

                        this.Activate();
                    }
                    else
                    {
                        // With fewer than two selected plans, the press does nothing but is still
                        // consumed.
                        if (SelBTI.Count >= 2)
                        {
                            Capture_IPI = SelBTI[1].IPI;
                            Capture_LBI = SelBTI[1].LBI;
                            Capture_MI = SelBTI[1].MI;
                            Capture_FunType = SelBTI[1].FunType;
                            Capture_SI = SelBTI[1].SI;
                            IsPlanCapture = false;
                            GlobalHelper._strCapBtnName = "";

                            SetPlanCaptureParameter(SelBTI[1]);

                            if (!btn_capture.IsEnabled && Capture_LBI.CaptureStyle != 1)
                            {
                                return -1;
                            }
                            //设置界面图片活动
                            if (this.uAC.Visibility == Visibility.Visible || this.uSC.Visibility == Visibility.Visible)
                            {
                                return -1;
                            }
                            //原始照片
                            if (Capture_LBI.CaptureStyle == 0)
                            {
                                SetPreviewPicture();
                            }

                            Task.Factory.StartNew(() =>
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    foreach (Button item in _planBt)
                                    {
                                        item.IsEnabled = false;
                                    }
                                    btn_moreset.IsEnabled = false;
                                    btn_capture.IsEnabled = false;
                                });
                                List<string> filePathCollection = CapturePicture();

                                this.Dispatcher.Invoke(() =>
                                {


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
                                    if (Capture_LBI.CaptureStyle == 1 && img_combine.Source != null)
                                    {
                                        foreach (Button item in _planBt)
                                        {
                                            item.IsEnabled = false;
                                        }
                                        btn_moreset.IsEnabled = false;
                                        btn_capture.IsEnabled = false;
                                        _planBt[1].IsEnabled = true;
                                    }
                                    else if (Capture_LBI.CaptureStyle == 1 && img_combine.Source == null)
                                    {
                                        foreach (Button item in _planBt)
                                        {
                                            item.IsEnabled = true;
                                        }
                                        btn_moreset.IsEnabled = true;
                                        btn_capture.IsEnabled = true;
                                    }
                                    else
                                    {
                                        foreach (Button item in _planBt)
                                        {
                                            item.IsEnabled = true;
                                        }
                                        btn_moreset.IsEnabled = true;
                                        btn_capture.IsEnabled = true;
                                    }
                                });

                            });
                        }


                    }
                    return 1;
                }
                else if (System.Windows.Forms.Control.ModifierKeys == Keys.Control&& keyCode == Keys.D3) 
                {
                    // Ctrl+3 follows the same steps with index 2. It needs at least three entries
                    // in SelBTI and uses _planBt[2] in the CaptureStyle 1 case.
                    if (timerHotKey == null)
                    {
                        timerHotKey = new System.Windows.Threading.DispatcherTimer();
                        timerHotKey.Interval = TimeSpan.FromMilliseconds(1000);
                        //循环间隔自定义
                        timerHotKey.Tick += new EventHandler(delegate(object s, EventArgs args)
                        {
                            timerHotKey.Stop();
                            timerHotKey = null;
                        });
                        timerHotKey.Start();
                    }
                    else
                    {
                        //无法重复激活热键
                        return 1;
                    }

                    if (GlobalHelper.g_main._bIsShowTray)
                    {
                        w_floatTray.Dispatcher.BeginInvoke(() =>
                        {
                            w_floatTray.Activate();
                        });

                        //隐藏全部，显示悬浮窗(隐藏到桌面)
                        if (!win_FloatTray.bTrayState)
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ShowTray_HideMain();

                                win_FloatTray.bTrayState = true;
                            }));
                        }
                    }
                    else if (this.Visibility == Visibility.Hidden)
                    {
                        w_floatTray.HideTray_ShowMain();

                        this.Activate();
                    }
                    else
                    {
                        if (SelBTI.Count >= 3)
                        {
                            Capture_IPI = SelBTI[2].IPI;
                            Capture_LBI = SelBTI[2].LBI;
                            Capture_MI = SelBTI[2].MI;
                            Capture_FunType = SelBTI[2].FunType;
                            Capture_SI = SelBTI[2].SI;
                            IsPlanCapture = false;
                            GlobalHelper._strCapBtnName = "";

                            SetPlanCaptureParameter(SelBTI[2]);

                            if (!btn_capture.IsEnabled && Capture_LBI.CaptureStyle != 1)
                            {
                                return -1;
                            }

                            //设置界面图片活动
                            if (this.uAC.Visibility == Visibility.Visible || this.uSC.Visibility == Visibility.Visible)
                            {
                                return -1;
                            }

                            //原始照片
                            if (Capture_LBI.CaptureStyle == 0)
                            {
                                SetPreviewPicture();
                            }

                            Task.Factory.StartNew(() =>
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    foreach (Button item in _planBt)
                                    {
                                        item.IsEnabled = false;
                                    }
                                    btn_moreset.IsEnabled = false;
                                    btn_capture.IsEnabled = false;
                                });
                                List<string> filePathCollection = CapturePicture();

                                this.Dispatcher.Invoke(() =>
                                {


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
                                    if (Capture_LBI.CaptureStyle == 1 && img_combine.Source != null)
                                    {
                                        foreach (Button item in _planBt)
                                        {
                                            item.IsEnabled = false;
                                        }
                                        btn_moreset.IsEnabled = false;
                                        btn_capture.IsEnabled = false;
                                        _planBt[2].IsEnabled = true;
                                    }
                                    else if (Capture_LBI.CaptureStyle == 1 && img_combine.Source == null)
                                    {
                                        foreach (Button item in _planBt)
                                        {
                                            item.IsEnabled = true;
                                        }
                                        btn_moreset.IsEnabled = true;
                                        btn_capture.IsEnabled = true;
                                    }
                                    else
                                    {
                                        foreach (Button item in _planBt)
                                        {
                                            item.IsEnabled = true;
                                        }
                                        btn_moreset.IsEnabled = true;
                                        btn_capture.IsEnabled = true;
                                    }
                                });

                            });
                        }

                    }

                    return 1;
                }
                else if (System.Windows.Forms.Control.ModifierKeys == Keys.Control && keyCode == Keys.D0) 
                {
                    // Ctrl+0 restores from the tray when _bOpenModel is off or the window is
                    // hidden, and always activates the window. It then goes on to the next hook, so
                    // the key still reaches other applications.
                    if (!GlobalHelper.g_main._bOpenModel || this.Visibility == Visibility.Hidden)
                    {
                        GlobalHelper._Wwin_FloatTray.HideTray_ShowMain();
                    }
                    Activate();
                }
            }
            // Key-ups, keys without a matching shortcut, and Ctrl+0 reach this call, which passes
            // the event on to the next hook so other applications still receive it.
            return CallNextHookEx(hKeyBoardHook, nCode, wParam, lParam);
        }  

        /// <summary>
        /// Estimates a JPEG size in kilobytes from the current camera resolution and a percentage
        /// ratio: ratio / 100 × height × width × 0.6853739, divided by 1000.
        /// </summary>
        public static double GetJPGSize(double ratio)
        {
            // Example: ratio 80 at 1920 by 1080 gives 0.8 × 2,073,600 × 0.6853739 ≈ 1,136,953, so
            // the method returns about 1137.
            double size = ((ratio / 100.0) * GlobalHelper.VideoControl.CurrentResolution.Height * GlobalHelper.VideoControl.CurrentResolution.Width * 0.6853739);
            // This divides by 1000, while SetPicSize divides file lengths by 1024, so the two
            // kilobyte figures use different units.
            return size / 1000.0;  // Kb
        }

        public void ShowTray_HideMain()
        {
            // 隐藏主界面，显示悬浮窗 (win_FloatTray.HideTray_ShowMain 的反向操作)
            win_FloatTray.bTrayState = true;
            // Hide keeps the main window object alive, so HideTray_ShowMain can show it again
            // later.
            this.Hide();
            w_floatTray.Show();
        }

        public bool ReadResolution()
        {
            // The path is built from the application folder, so the file is found next to the
            // executable whatever the working directory is.
            String xmlPath = AppDomain.CurrentDomain.BaseDirectory + "\\cfg\\CamScan_cfg\\DevResInfo.xml";
            if (!File.Exists(xmlPath))
            {
                // A missing file returns false and leaves _listDevRes as it was.
                return false;
            }
            // Once the file exists, the old list is cleared before parsing. A parse error
            // therefore leaves _listDevRes empty instead of holding the previous entries.
            _listDevRes.Clear();
            try
            {
                // The cleared list object is replaced by the list the helper returns.
                _listDevRes = PlanXMLHelper.ReadResolutionHelper(xmlPath);

                return true;
            }
            catch (Exception ex)
            {
                // The error is logged and false is returned, so no exception reaches the caller.
                LogHelper.WriteErrorLog("读取设备VID PID 分辨率出错，错误信息：" + ex.Message);
                return false;
            }
        }
    }
}
