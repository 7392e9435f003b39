using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using CamScan_Language;
using MToolkit.Controls.VideoManager.Models;
using VelraDex.Helper;

namespace VelraDex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region 配置读取与保存
        /// <summary>
        /// Runs in the constructor before InitEvent: the settings (last settings, else the custom,
        /// else the default file), the open-model file, and the plans of the plan folder into
        /// ListBTI, the selected ones (at most ten, as wPlan allows) also into SelBTI. Then the left
        /// bar shows the loaded LeftBorderInfo.
        /// </summary>
        public void Load()
        {
            string[] strSettingFiles = { XMLHelper.strLastSettingXMLPath, XMLHelper.strCustomXMLPath, XMLHelper.strDefaultXMLPath };
            foreach (string strFile in strSettingFiles)
            {
                if (!File.Exists(strFile))
                {
                    continue;
                }
                try
                {
                    readXML(strFile);
                    break;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog("读取配置文件出错：" + strFile + " " + ex.Message);
                }
            }

            //交付模式、透明传图 (written by PlanXMLHelper.SaveOpenModelXML)
            string strOpenModelPath = AppDomain.CurrentDomain.BaseDirectory + "\\cfg\\CamScan_cfg\\OpenModel.xml";
            if (File.Exists(strOpenModelPath))
            {
                try
                {
                    ButtonInfo biModel = PlanXMLHelper.GetPlanInfo(strOpenModelPath);
                    _bOpenModel = biModel._bOpenModel;
                    _bIsShowTray = biModel._bIsShowTray;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog("读取OpenModel出错：" + ex.Message);
                }
            }

            //方案 (the files PlanXMLHelper.saveSelPlans writes the selection into)
            if (Directory.Exists(XMLHelper.strPlanXMLFolderPath))
            {
                foreach (string strPlan in Directory.GetFiles(XMLHelper.strPlanXMLFolderPath, "*.xml"))
                {
                    try
                    {
                        ButtonInfo bi = PlanXMLHelper.GetPlanInfo(strPlan);
                        ListBTI.Add(bi);
                        if (bi.IsSelected && SelBTI.Count < 10)
                        {
                            SelBTI.Add(bi);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteErrorLog("读取方案出错：" + strPlan + " " + ex.Message);
                    }
                }
            }

            // The radio buttons' handlers are wired later (InitEvent, MainWindow_Loaded), so the
            // buttons and their texts are set here directly.
            switch (LeftBorderInfo.Skew)
            {
                case 1:
                    rb_dantucaiqie.IsChecked = true;
                    break;
                case 2:
                    rb_duotucaiqie.IsChecked = true;
                    break;
                default:
                    rb_huifumoren.IsChecked = true;
                    break;
            }
            UpdateAutoCut(LeftBorderInfo.Skew);
            // Exp 1 (manual) is checked by DeviceCollectionChanged once a camera is there, which
            // runs the manual-crop handler.
            if (LeftBorderInfo.Exp == 0)
            {
                rb_quanfumian.IsChecked = true;
            }
            else if (LeftBorderInfo.Exp == 2)
            {
                rb_shenfenzheng.IsChecked = true;
            }
            UpdateCaps(LeftBorderInfo.Exp);
            if (LeftBorderInfo.CaptureSize == 1)
            {
                rb_wendangchuli.IsChecked = true;
            }
            else
            {
                rb_yuanshizhaopian.IsChecked = true;
            }
            UpdateImgprocessBtn(LeftBorderInfo.CaptureSize);
            // MainWindow_Loaded keeps a saved open second camera only when one is connected.
            UpdateSubCamera(LeftBorderInfo.bSubIsOn);
        }

        /// <summary>
        /// Reads one settings file (the LastSetting layout saveXML writes) into the window's
        /// settings objects. A missing or malformed file throws to the caller.
        /// </summary>
        public void readXML(string strXMLPath)
        {
            // GetPlanInfo puts the global save folder in place of a file's own folder outside
            // independent mode; the settings file holds that global folder.
            XmlDocument xdl = new XmlDocument();
            xdl.XmlResolver = null;
            xdl.Load(strXMLPath);
            if (xdl.DocumentElement["SaveFile"] != null && xdl.DocumentElement["SaveFile"].HasAttribute("Folder"))
            {
                GlobalHelper.g_FileSavePath = xdl.DocumentElement["SaveFile"].Attributes["Folder"].Value;
            }

            ButtonInfo bi = PlanXMLHelper.GetPlanInfo(strXMLPath);
            CurSelectTab = bi.CurSelectTab;
            dvi.PhotoModel = bi.DI.PhotoModel;
            _leftBorderInfo = bi.LBI;
            // A file without the crop box keeps the box set in the constructor.
            if (bi.AutoArea_Width > 0 && bi.AutoArea_Height > 0)
            {
                AutoArea_Top = bi.AutoArea_Top;
                AutoArea_Left = bi.AutoArea_Left;
                AutoArea_Width = bi.AutoArea_Width;
                AutoArea_Height = bi.AutoArea_Height;
            }
            isOpenRight = bi.isOpenRight;
            mi = bi.MI;
            si = bi.SI;
            ri = bi.RI;
            ipi = bi.IPI;
            _vi = bi.VI;
            _csi = bi.CSI;
            _li = bi.LI;
            wminfo = bi.WMINFO;
        }

        /// <summary>
        /// Called by the title-bar close button (bIsBtnClose set) and by the Closed event. The
        /// button only closes the window; its Closed event then comes back here once to save the
        /// settings, stop the camera and end the program (the touch-key thread never ends by itself).
        /// </summary>
        public void WindowsClosedFun()
        {
            if (bIsBtnClose)
            {
                bIsBtnClose = false;
                this.Close();
                return;
            }
            // The crop box and the second camera's box are restored from these at start.
            AutoArea_Top = Canvas.GetTop(con_shoudong);
            AutoArea_Left = Canvas.GetLeft(con_shoudong);
            AutoArea_Width = con_shoudong.Width;
            AutoArea_Height = con_shoudong.Height;
            ResetViaPositionText();
            PlanXMLHelper.saveXML();
            try
            {
                PlanXMLHelper.saveSelPlans();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("保存方案选择出错：" + ex.Message);
            }
            PlanXMLHelper.SaveOpenModelXML();
            if (GlobalHelper.VideoControl != null)
            {
                SnapShotHelper.StopAutoCapture(DeviceType.MainCamera);
                GlobalHelper.VideoControl.StopDeputy();
                GlobalHelper.VideoControl.DeputyEnable = false;
            }
            UnhookWindowsHookEx(hKeyBoardHook);
            Environment.Exit(0);
        }
        #endregion

        #region 文件与列表
        /// <summary>
        /// Extension per index of listbox_FileFormat (JPG, BMP, TIF, PNG, PDF). A PDF capture is
        /// taken as JPG; the callers make the PDF from it under the same name.
        /// </summary>
        private static readonly string[] strFormatExt = { ".jpg", ".bmp", ".tif", ".png", ".jpg" };

        /// <summary>
        /// The next free file name in the save folder: prefix, the date and time when Data is on,
        /// then "_" and a number: the serial imgIndex when SN is on (the callers step it back after
        /// a failed capture), else the first free one. The name ends in "_&lt;n&gt;" as the
        /// multi-crop renames expect. A plan button's capture goes to a sub-folder named after the
        /// plan when the save settings' SaveByPlan is on. A barcode name is given after the
        /// capture (GetPictures).
        /// </summary>
        public string GetFilePath(SaveInfo saveInfo, ImgProInfo imgProInfo)
        {
            string strFolder = saveInfo.Folder;
            if (SI.SaveByPlan == 1 && IsPlanCapture && !string.IsNullOrEmpty(GlobalHelper._strCapBtnName))
            {
                strFolder = strFolder + "\\" + GlobalHelper._strCapBtnName;
            }
            Directory.CreateDirectory(strFolder);

            string strName = saveInfo.Prefix;
            if (saveInfo.Data == 1)
            {
                strName += DateTime.Now.ToString("yyyyMMddHHmmss");
            }
            if (!strName.EndsWith("_"))
            {
                strName += "_";
            }
            string strExt = strFormatExt[imgProInfo.Format];

            int n = (saveInfo.SN == 1) ? imgIndex : 1;
            string strPath = strFolder + "\\" + strName + n + strExt;
            // Free in every extension: a merged PDF/TIF takes the same name with its own one.
            while (Directory.EnumerateFiles(strFolder, strName + n + ".*").Any())
            {
                n++;
                strPath = strFolder + "\\" + strName + n + strExt;
            }
            if (saveInfo.SN == 1)
            {
                imgIndex = n + 1;
            }
            return strPath;
        }

        public void AddToList(string strPath)
        {
            AddToList(new Photo(strPath));
        }

        /// <summary>
        /// Adds the entry from any thread, in place of the loading placeholder loadingPhoto, and selects it
        /// (the list's SelectionChanged shows its size).
        /// </summary>
        public void AddToList(Photo photo)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // A double capture's two clicks each put loadingPhoto in the list.
                while (_photos.Contains(loadingPhoto))
                {
                    _photos.Remove(loadingPhoto);
                }
                _photos.Add(photo);
                listbox_img.SelectedItem = photo;
                listbox_img.ScrollIntoView(photo);
            }));
        }

        /// <summary>
        /// 拍照后处理: funType 0 is a plain capture (the capture button) with no after-capture work.
        /// Otherwise Capture_RI decides: barcodes (RcoType 2) are read from each file into
        /// TempBarCode, and OCRPicture writes them to a CSV per file; the ID card and the rest go
        /// to OCRPicture with all files.
        /// </summary>
        public void Fun(List<string> files, int funType)
        {
            if (funType == 0 || files.Count == 0)
            {
                return;
            }
            if (Capture_RI.RcoType == 2)
            {
                foreach (string file in files)
                {
                    TempBarCode = new List<string>();
                    try
                    {
                        string code = CmRecognizeHelper.RecognizeBarcode(file, 0, 0, 0, 0);
                        if (code.Length > 0)
                        {
                            TempBarCode.Add(code);
                        }
                    }
                    catch (Exception)
                    {
                        // Not a picture (e.g. a merged PDF): no code.
                    }
                    TempBarCodeResult = TempBarCode.Count > 0;
                    OCRPicture(new List<string> { file });
                }
            }
            else
            {
                OCRPicture(files);
            }
        }
        #endregion

        #region 方案按钮
        /// <summary>
        /// A plan button in sp_plan (kept in _planBt): captures with the plan as Ctrl+1 does, as
        /// a plan capture (IsPlanCapture, GlobalHelper._strCapBtnName) for GetFilePath.
        /// </summary>
        public void AddPlanBT(ButtonInfo bi)
        {
            StackPanel sp = new StackPanel();
            Image img = new Image();
            img.Width = 30;
            img.Height = 30;
            img.Source = new BitmapImage(new Uri(bi.Path ?? AppDomain.CurrentDomain.BaseDirectory + "\\PlanImgs\\capDefault.png", UriKind.RelativeOrAbsolute));
            TextBlock tb = new TextBlock();
            tb.Text = bi.EffectName;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            sp.Children.Add(img);
            sp.Children.Add(tb);
            Button bt = new Button();
            bt.Content = sp;
            bt.ToolTip = bi.EffectTips;
            bt.Margin = new Thickness(2);
            bt.Click += (a, b) =>
            {
                IsPlanCapture = false;
                GlobalHelper._strCapBtnName = "";
                if (!SetPlanCaptureParameter(bi))
                {
                    return;
                }
                if (!btn_capture.IsEnabled && Capture_LBI.CaptureStyle != 1)
                {
                    return;
                }
                if (uAC.Visibility == Visibility.Visible || uSC.Visibility == Visibility.Visible)
                {
                    return;
                }
                IsPlanCapture = true;
                GlobalHelper._strCapBtnName = bi.EffectName;
                if (Capture_LBI.CaptureStyle == 0)
                {
                    SetPreviewPicture();
                }
                Task.Factory.StartNew(() =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (Button item in _planBt)
                        {
                            item.IsEnabled = false;
                        }
                        btn_moreset.IsEnabled = false;
                        btn_capture.IsEnabled = false;
                    }));
                    List<string> filePathCollection = CapturePicture();
                    this.Dispatcher.Invoke(new Action(() =>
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
                    }));
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Between the two shots of a double capture only this plan's button is on.
                        bool bEnable = !(Capture_LBI.CaptureStyle == 1 && img_combine.Source != null);
                        foreach (Button item in _planBt)
                        {
                            item.IsEnabled = bEnable;
                        }
                        btn_moreset.IsEnabled = bEnable;
                        btn_capture.IsEnabled = bEnable;
                        bt.IsEnabled = true;
                    }));
                });
            };
            sp_plan.Children.Add(bt);
            _planBt.Add(bt);
        }
        #endregion

        #region 提示、声音、语言
        public void CaptureTooltip(string strTip, MessageType type)
        {
            CaptureTooltip(strTip, (int)type);
        }

        /// <summary>
        /// Shows strTip in grid_capture_tooltip for two seconds, from any thread. Anything but
        /// MessageType.Information (e.g. 1, a capture that could not be made) shows in red.
        /// </summary>
        public void CaptureTooltip(string strTip, int nType)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (nType == (int)MessageType.Information)
                {
                    label_capture_tooltip.ClearValue(Control.ForegroundProperty);
                }
                else
                {
                    label_capture_tooltip.Foreground = Brushes.Red;
                }
                ShowTooltip(strTip, _capTipTimer);
            }));
        }

        /// <summary>
        /// Shows the zoom level in grid_capture_tooltip for two seconds (UI thread).
        /// </summary>
        public void ZoomTooltip(string strTip)
        {
            label_capture_tooltip.ClearValue(Control.ForegroundProperty);
            ShowTooltip(strTip, _zoomTimer);
        }

        private void ShowTooltip(string strTip, DispatcherTimer timer)
        {
            _capTipTimer.Stop();
            _zoomTimer.Stop();
            label_capture_tooltip.Content = strTip;
            grid_capture_tooltip.Visibility = Visibility.Visible;
            timer.Interval = TimeSpan.FromSeconds(2);
            timer.Tick -= Tooltip_Tick;
            timer.Tick += Tooltip_Tick;
            timer.Start();
        }

        private void Tooltip_Tick(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            // MergeProcess keeps the tooltip while its own timer runs.
            if (_timerMP == null)
            {
                grid_capture_tooltip.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 拍照声音 (CSI.bOpenSound), played on its own thread.
        /// </summary>
        public void CaptureSound()
        {
            if (!CSI.bOpenSound)
            {
                return;
            }
            _threadSound = new Thread(() =>
            {
                SystemSounds.Asterisk.Play();
            });
            _threadSound.IsBackground = true;
            _threadSound.Start();
        }

        /// <summary>
        /// Swaps the language dictionary merged by App, then the title and the plan buttons follow.
        /// </summary>
        public void SetLanguage(string strLanguageFile)
        {
            ResourceDictionary rdOld = Application.Current.Resources.MergedDictionaries.FirstOrDefault(d => d.Source != null && d.Source.OriginalString == Common.CurrentLanguageFile);
            if (rdOld != null)
            {
                Application.Current.Resources.MergedDictionaries.Remove(rdOld);
            }
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(strLanguageFile, UriKind.Relative) });
            Common.CurrentLanguageFile = strLanguageFile;

            bool bCN = strLanguageFile == "Dictionary_Language_CN.xaml";
            this.tb_title.Text = bCN ? XMLHelper.si.Soft_Name1 : XMLHelper.si.Soft_Name1_En;
            this.tb_t.Text = bCN ? XMLHelper.si.Soft_Name2 : XMLHelper.si.Soft_Name2_En;
            this.Title = this.tb_title.Text + this.tb_t.Text;

            // The left bar's buttons hold copies of their chosen options' texts.
            UpdateAutoCut(LeftBorderInfo.Skew);
            UpdateCaps(LeftBorderInfo.Exp);
            UpdateImgprocessBtn(LeftBorderInfo.CaptureSize);
            btn_vis_Txt.Text = LeftBorderInfo.bSubIsOn ? rb_开启副头_text.Text : rb_关闭副头_text.Text;

            // ButtonInfo.strLanguage picks the name and tips; a plan without names keeps its own.
            foreach (ButtonInfo bi in ListBTI.Concat(SelBTI))
            {
                if (bi.Name_CN != null && bi.Name_EN != null)
                {
                    bi.strLanguage = strLanguageFile;
                }
            }
            sp_plan.Children.Clear();
            _planBt.Clear();
            foreach (ButtonInfo bi in SelBTI)
            {
                AddPlanBT(bi);
            }
        }

        public void CloseAllPopup()
        {
            popup_autocut.IsOpen = false;
            popup_caps.IsOpen = false;
            popup_imgprocess.IsOpen = false;
            popup_vcaps.IsOpen = false;
            popup_language.IsOpen = false;
            popup_proportion.IsOpen = false;
            popup_DeviceName.IsOpen = false;
            popup_Resolution.IsOpen = false;
            popup_VideoType.IsOpen = false;
            popup_FileFormat.IsOpen = false;
        }
        #endregion

        #region 工具
        public void RaisePropertyChanged(string strPropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }

        /// <summary>
        /// Lets the dispatcher process what is queued (e.g. repaint) before going on.
        /// </summary>
        public void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, exitFrameCallback, frame);
            Dispatcher.PushFrame(frame);
        }

        public static object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            return null;
        }

        /// <summary>
        /// Runs a batch file without a window and waits for it, if it exists.
        /// </summary>
        public void ExecuteBat(string strBatPath)
        {
            if (!File.Exists(strBatPath))
            {
                return;
            }
            Process proc = new Process();
            proc.StartInfo.FileName = "cmd.exe";
            proc.StartInfo.Arguments = "/c \"" + strBatPath + "\"";
            proc.StartInfo.WorkingDirectory = Path.GetDirectoryName(strBatPath);
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = true;
            proc.Start();
            proc.WaitForExit();
        }
        #endregion
    }
}
