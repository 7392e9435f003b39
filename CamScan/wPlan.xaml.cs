/*
 * A WPF dialog lists capture presets as tiles, shows a preview and description for the clicked
 * tile, and lets the user tick up to ten presets for quick selection. The caller passes in two
 * lists: every preset, and the ticked ones. The checkbox handlers change the ticked list and each
 * preset's IsSelected in place, so the caller sees the result through its own list objects and
 * reads IsOK to learn whether OK or Cancel closed the window. Importing copies chosen XML files
 * into the plan folders, then clears both lists and rebuilds them with ReadPlanXML followed by
 * AddItem. ButtonInfo holds one parsed preset, with its localized name and tips and its settings
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.IO;

using CamScan_Language;
using System.Windows.Threading;

namespace VelraDex
{
    /// <summary>
    /// wPlan.xaml 的交互逻辑
    /// </summary>
    public partial class wPlan : Window
    {
        /// <summary>
        /// Every preset shown as a tile. A tile's Tag is its index here, so the list must not be
        /// reordered while the tiles exist.
        /// </summary>
        public List<ButtonInfo> ListBTI;
        /// <summary>
        /// The ticked presets, kept at ten or fewer by both ReadPlanXML and the Checked handler.
        /// Add clears and refills this same list object rather than replacing it, so the caller's
        /// reference stays valid.
        /// </summary>
        public List<ButtonInfo> SelBTI;
        #region
        public bool IsOK = false;
        /// <summary>
        /// Starts as an empty panel with no Tag. AddItem overwrites it with each tile it builds.
        /// </summary>
        StackPanel lastTile = new StackPanel();
        /// <summary>
        /// A one-shot timer shared by every ShowTooltip call. TooltipTimer_Tick stops it after it
        /// hides the tooltip.
        /// </summary>
        DispatcherTimer _tooltipTimer = new DispatcherTimer();
        #endregion
        public wPlan(List<ButtonInfo> listBTI,List<ButtonInfo> selBTI)
        {
            InitializeComponent();
            // The icon comes from a configured file under the application folder. If that file is
            // missing, the window falls back to a bundled icon named by a relative URI.
            string pstrIconPath = AppDomain.CurrentDomain.BaseDirectory + XMLHelper.si.Soft_WindowsIcon;
            if (File.Exists(pstrIconPath))
            {
                this.Icon = new BitmapImage(new Uri(pstrIconPath, UriKind.Absolute));
            }
            else
            {
                this.Icon = new BitmapImage(new Uri("CamScan_ico.ico", UriKind.RelativeOrAbsolute));
            }
            ListBTI = listBTI;
            SelBTI = selBTI;
            // The window binds to the same list that AddItem turns into tiles.
            this.DataContext = ListBTI;
            AddItem();

            if (ListBTI.Count > 0)
            {
                // Invoke is called from the window's own thread, so the preview is filled in
                // before the constructor returns.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    gridGif.Children.Clear();
                    // lastTile is the last tile AddItem built, and its Tag holds that tile's index into
                    // ListBTI, so the preview opens on the last preset in the list. The Count
                    // check keeps this from indexing an empty list, where lastTile would still be the
                    // blank initial panel.
                    GifImage gif = new GifImage() { Source = ListBTI[Convert.ToInt32(lastTile.Tag)].Gif };
                    gridGif.Children.Add(gif);
                    string language = ListBTI[Convert.ToInt32(lastTile.Tag)].strLanguage;
                    // Only the exact Chinese dictionary file name selects the Chinese texts. Any
                    // other value, null included, falls through to English.
                    switch (language)
                    {
                        case "Dictionary_Language_CN.xaml":
                            tbl_CapBtn_Info.Text = ListBTI[Convert.ToInt32(lastTile.Tag)].Tips_CN;
                            lbl_CapBtn_Tip.Content = ListBTI[Convert.ToInt32(lastTile.Tag)].Name_CN;
                            break;
                        default:
                            tbl_CapBtn_Info.Text = ListBTI[Convert.ToInt32(lastTile.Tag)].Tips_EN;
                            lbl_CapBtn_Tip.Content = ListBTI[Convert.ToInt32(lastTile.Tag)].Name_EN;
                            break;
                    }
                }));
            }
            btn_ok.Click += ((a, b) =>
            {
                // IsOK is what the caller reads afterwards: true only after OK, false after
                // Cancel.
                IsOK = true;
                this.Close();
                GC.Collect();
            });
            btn_no.Click += ((a, b) =>
            {
                IsOK = false;
                this.Close();
                GC.Collect();
            });
            // Pressing on grid_move drags the borderless window.
            grid_move.MouseLeftButtonDown += ((a, b) =>
            {
                this.DragMove();
            });
        }
        #region 增加选项
        /// <summary>
        /// Imports one or more preset XML files. Each file is copied both into PlanInfo under the
        /// application folder, which ReadPlanXML scans, and into XMLHelper.strPlanXMLFolderPath.
        /// The lists and tiles are rebuilt only if every chosen file gets through. The first
        /// failure shows a message and returns, which leaves the files processed before it already
        /// copied and the rest of the selection untouched.
        /// </summary>
        public void Add()
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Multiselect = true;
            ofd.Filter = "XML文件|*.xml";
            ofd.RestoreDirectory = true;
            ofd.FilterIndex = 1;
            //打开文件夹路径
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                foreach (string item in ofd.FileNames)
                {
                    // The duplicate test looks only at this PlanInfo copy and matches by file
                    // name. For example, picking scan.xml while PlanInfo\scan.xml exists stops the
                    // whole import.
                    string strXMLPathTemp = AppDomain.CurrentDomain.BaseDirectory + "PlanInfo\\" + Path.GetFileName(item);
                    string strXmlPath = XMLHelper.strPlanXMLFolderPath + "\\" + Path.GetFileName(item);
                    if (File.Exists(strXMLPathTemp))
                    {
                        wMSG wMsg = new wMSG(Application.Current.Resources["string_wPlan_Add"] as string);
                        wMsg.ShowDialog();
                        return;
                    }
                    try
                    {
                        XmlDocument config_doc = new XmlDocument();
                        config_doc.Load(item);
                        //这边检测XML文件是否正确
                        try
                        {
                            // The return values are discarded. These lines only check that the
                            // State, CapName, Icon and Tray elements exist, because indexing a
                            // missing element gives null and the call then throws into the catch
                            // below.
                            config_doc.DocumentElement["State"].HasAttribute("nSelectedID");
                            config_doc.DocumentElement["CapName"].HasAttribute("CN");
                            config_doc.DocumentElement["Icon"].HasAttribute("path");
                            config_doc.DocumentElement["State"].HasAttribute("ID");
                            config_doc.DocumentElement["Tray"].HasAttribute("isSelected");
                            // overwrite is false in both copies. If the second target already
                            // exists, the first copy stays in place and the resulting exception
                            // also lands in the "invalid file" message.
                            File.Copy(item, strXMLPathTemp, false);
                            File.Copy(item, strXmlPath, false);
                        }
                        catch (Exception ex)
                        {
                            wMSG wMsg = new wMSG(Application.Current.Resources["string_wPlan_AddError2"] as string);
                            wMsg.ShowDialog();
                            return;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Reached when Load fails, for example on malformed XML. The message is
                        // followed by the exception text.
                        wMSG wMsg = new wMSG((Application.Current.Resources["string_wPlan_AddError"] as string) + ex.Message);
                        wMsg.ShowDialog();
                        return;
                    }
                }
                // The tiles and both lists are cleared before reloading, because ReadPlanXML and
                // AddItem only append.
                wp_plan.Children.Clear();
                ListBTI.Clear();
                SelBTI.Clear();
                ReadPlanXML();
                AddItem();
            }
        }
        #endregion
        /// <summary>
        /// Builds one ButtonInfo per XML file in PlanInfo and appends it to ListBTI, and also to
        /// SelBTI when it is marked selected. Nothing is cleared here, so callers must empty both
        /// lists first. Each settings group has its own try, so a missing element or attribute
        /// resets only that group to its defaults.
        /// </summary>
        public void ReadPlanXML()
        {
            // Every .xml file in the folder is loaded. Load sits outside any try, so one unreadable
            // plan file aborts the rest of the scan.
            string strPlanInfoFolder = AppDomain.CurrentDomain.BaseDirectory + "\\PlanInfo";
            DirectoryInfo info = new DirectoryInfo(strPlanInfoFolder);
            foreach (FileInfo item in info.GetFiles("*.xml"))
            {
                ButtonInfo bi = new ButtonInfo();
                bi.DI = new DevInfo();
                bi.LBI = new LeftBordInfo();
                bi.MI = new MergerInfo();
                bi.SI = new SaveInfo();
                bi.RI = new RcoInfo();
                bi.IPI = new ImgProInfo();
                XmlDocument config_doc = new XmlDocument();
                config_doc.Load(item.FullName);
                //读取ID
                try
                {
                    // A missing or non-numeric ID becomes 0. Several such files then share ID 0,
                    // and the checkbox handlers, which match by ID, treat them as one.
                    bi.ID = Convert.ToInt32(config_doc.DocumentElement["State"].Attributes["ID"].Value);
                }
                catch (Exception ex)
                {
                    bi.ID = 0;
                }
               
                //读取名称
                try
                {
                    // Setting strLanguage runs the ButtonInfo setter, which already picks
                    // EffectName from the names. Here the names are still unread, so the switch
                    // below assigns it again once they are loaded.
                    bi.strLanguage = Common.CurrentLanguageFile;
                    bi.Name_CN = config_doc.DocumentElement["CapName"].Attributes["CN"].Value;
                    bi.Name_EN = config_doc.DocumentElement["CapName"].Attributes["EN"].Value;
                    switch (bi.strLanguage)
                    {
                        case "Dictionary_Language_CN.xaml":
                            bi.EffectName = bi.Name_CN;
                            break;
                        default:
                            bi.EffectName = bi.Name_EN;
                            break;
                    }
                }
                catch(Exception ex)
                {
                    bi.EffectName = "Capture";
                }

                //读取图片路径
                try
                {
                    // The icon attribute names a file in PlanImgs. A missing file or a missing
                    // attribute both fall back to capDefault.png.
                    string strIcoPath = AppDomain.CurrentDomain.BaseDirectory + "\\PlanImgs\\" + config_doc.DocumentElement["Icon"].Attributes["path"].Value;
                    if (File.Exists(strIcoPath))
                    {
                        bi.Path = strIcoPath;
                    }
                    else
                    {
                        bi.Path = AppDomain.CurrentDomain.BaseDirectory + "\\PlanImgs\\capDefault.png";
                    }
                }
                catch (Exception ex)
                {
                    bi.Path = AppDomain.CurrentDomain.BaseDirectory + "\\PlanImgs\\capDefault.png";
                }

                //读取窗口提示内容
                try
                {
                    // Setting the language again runs the setter now that the names are loaded, so
                    // EffectName and EffectTips are both chosen from the texts read from the file.
                    bi.strLanguage = Common.CurrentLanguageFile;
                    bi.Tips_CN = config_doc.DocumentElement["CapTips"].Attributes["CN"].Value;
                    bi.Tips_EN = config_doc.DocumentElement["CapTips"].Attributes["EN"].Value;
                    switch (bi.strLanguage)
                    {
                        case "Dictionary_Language_CN.xaml":
                            bi.EffectTips = bi.Tips_CN;
                            break;
                        default:
                            bi.EffectTips = bi.Tips_EN;
                            break;
                    }
                }
                catch (Exception ex)
                { }
                //读取FunType
                try
                {
                    // The same pattern holds for every group below: any failed read assigns the
                    // fixed defaults in the catch.
                    bi.FunType = Convert.ToInt32(config_doc.DocumentElement["FunType"].Attributes["id"].Value);
                }
                catch (Exception ex)
                {
                    bi.FunType = 0;
                }
                #region 读取Device信息
                try
                {
                    bi.DI.PhotoModel = Convert.ToInt32(config_doc.DocumentElement["Dev"].Attributes["PhotoModel"].Value);
                }
                catch (Exception ex)
                {
                    bi.DI.PhotoModel = 0;
                }
                #endregion

                #region 读取自动裁切
                try
                {
                    // All four values are reset together. If captureSize is missing, for example,
                    // a skew read as 3 is overwritten with the default 1.
                    bi.LBI.Skew = Convert.ToInt32(config_doc.DocumentElement["LeftBordInfo"].Attributes["skew"].Value);
                    bi.LBI.CaptureStyle = Convert.ToInt32(config_doc.DocumentElement["LeftBordInfo"].Attributes["captureStyle"].Value);
                    bi.LBI.Exp = Convert.ToInt32(config_doc.DocumentElement["LeftBordInfo"].Attributes["exp"].Value);
                    bi.LBI.CaptureSize = Convert.ToInt32(config_doc.DocumentElement["LeftBordInfo"].Attributes["captureSize"].Value);
                }
                catch
                {
                    bi.LBI.Skew = 1;
                    bi.LBI.CaptureStyle = 0;
                    bi.LBI.Exp = 0;
                    bi.LBI.CaptureSize = 0;
                }

                #endregion

                #region 读取合并相关信息
                try
                {
                    // One missing attribute resets all five values. For example, if CaptureType=2
                    // and Sec=8 are read but MergerType is absent, the result is CaptureType 0,
                    // Sec 5, OpenAF 0, MergerType 1 and FileMergeType 0.
                    bi.MI.CaptureType = Convert.ToInt32(config_doc.DocumentElement["Merger"].Attributes["CaptureType"].Value);
                    bi.MI.Sec = Convert.ToInt32(config_doc.DocumentElement["Merger"].Attributes["Sec"].Value);
                    bi.MI.OpenAF = Convert.ToInt32(config_doc.DocumentElement["Merger"].Attributes["OpenAF"].Value.ToLower());
                    bi.MI.MergerType = Convert.ToInt32(config_doc.DocumentElement["Merger"].Attributes["MergerType"].Value);
                    bi.MI.FileMergeType = Convert.ToInt32(config_doc.DocumentElement["Merger"].Attributes["FileMergerType"].Value);
                }
                catch
                {
                    bi.MI.CaptureType = 0;
                    bi.MI.Sec = 5;
                    bi.MI.OpenAF = 0;
                    bi.MI.MergerType = 1;
                    bi.MI.FileMergeType = 0;
                }
                #endregion

                #region 存档信息
                try
                {
                    // Prefix comes from the attribute spelled "Proix", and SN comes from its own
                    // SN element rather than from SaveFile. If any of these five reads fails, all
                    // five get defaults, with the folder defaulting to My Documents.
                    bi.SI.Prefix = config_doc.DocumentElement["SaveFile"].Attributes["Proix"].Value;
                    bi.SI.Barcode = Convert.ToInt32(config_doc.DocumentElement["SaveFile"].Attributes["Barcode"].Value);
                    bi.SI.SN = Convert.ToInt32(config_doc.DocumentElement["SN"].Attributes["id"].Value);
                    bi.SI.Data = Convert.ToInt32(config_doc.DocumentElement["SaveFile"].Attributes["Data"].Value);
                    bi.SI.Folder = config_doc.DocumentElement["SaveFile"].Attributes["Folder"].Value;
                }
                catch (Exception ex)
                {
                    bi.SI.Prefix = "IMG_";
                    bi.SI.Barcode = 0;
                    bi.SI.SN = 0;
                    bi.SI.Data = 0;
                    bi.SI.Folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                }
                #endregion
                #region 读取证件&条码
                try
                {
                    bi.RI.RcoType = Convert.ToInt32(config_doc.DocumentElement["RI"].Attributes["RcoType"].Value);
                    bi.RI.PassportType = Convert.ToInt32(config_doc.DocumentElement["RI"].Attributes["PassportType"].Value);
                    bi.RI.OcrType = Convert.ToInt32(config_doc.DocumentElement["RI"].Attributes["OcrType"].Value);
                }
                catch (Exception ex)
                {
                    bi.RI.RcoType = 0;
                    bi.RI.PassportType = 0;
                    bi.RI.OcrType = 0;
                }
                #endregion
                #region 读取图像增强
                try
                {
                    // The catch is empty, so fields read before a failure keep their parsed values
                    // and the rest keep whatever the new ImgProInfo held.
                    bi.IPI.Type = Convert.ToInt32(config_doc.DocumentElement["ImgPro"].Attributes["Type"].Value);
                    bi.IPI.Format = Convert.ToInt32(config_doc.DocumentElement["ImgPro"].Attributes["Format"].Value);
                    bi.IPI.JpgP = Convert.ToInt32(config_doc.DocumentElement["ImgPro"].Attributes["JPGP"].Value);
                    bi.IPI.Word = Convert.ToInt32(config_doc.DocumentElement["ImgPro"].Attributes["Word"].Value);
                    bi.IPI.Font = Convert.ToInt32(config_doc.DocumentElement["ImgPro"].Attributes["Font"].Value);
                    bi.IPI.Bk = Convert.ToInt32(config_doc.DocumentElement["ImgPro"].Attributes["Bk"].Value);
                    bi.IPI.Noisy = Convert.ToBoolean(config_doc.DocumentElement["ImgPro"].Attributes["Noisy"].Value);
                    bi.IPI.Distort = Convert.ToInt32(config_doc.DocumentElement["ImgPro"].Attributes["Distort"].Value);
                    bi.IPI.FontHV = Convert.ToInt32(config_doc.DocumentElement["ImgPro"].Attributes["FontHV"].Value);
                    bi.IPI.WM = Convert.ToInt32(config_doc.DocumentElement["ImgPro"].Attributes["WM"].Value);
                }
                catch
                {
                }
                #endregion
                #region 读取快速选择按钮选择状态
                try
                {
                    try
                    {
                        // Convert.ToBoolean accepts only "true" or "false", without regard to
                        // case. Any other text, or a missing attribute, counts as not selected.
                        bi.IsSelected = Convert.ToBoolean(config_doc.DocumentElement["State"].Attributes["isSelected"].Value.ToLower());
                    }
                    catch(Exception ex)
                    {
                        bi.IsSelected = false;
                    }
                }
                finally
                {
                    // The inner catch handles every exception, so this runs for each file. A file
                    // marked selected after ten are already collected stays flagged IsSelected but
                    // is not added to SelBTI.
                    if (bi.IsSelected && SelBTI.Count < 10)
                    {
                        SelBTI.Add(bi);
                    }
                }
                #endregion
                // The same object goes into both lists, so ticking or unticking it later changes
                // what both lists see.
                ListBTI.Add(bi);
            }
        }
        /// <summary>
        /// 加载UI功能按钮列表
        /// </summary>
        public void AddItem()
        {
            for (int i = 0; i < ListBTI.Count; i++)
            {
                StackPanel spMain = new StackPanel();
                spMain.Background = (Brush)new BrushConverter().ConvertFromString("#484848");
                spMain.Width = 90;
                spMain.Height = 90;
                spMain.Tag = i;
                spMain.ToolTip = ListBTI[i].EffectTips;
                spMain.Margin = new Thickness(8);
                CheckBox cb = new CheckBox();
                cb.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                cb.SetResourceReference(CheckBox.StyleProperty, "Plan_CheckBox_style");
                cb.Margin = new Thickness(0,0,-3,8);
                cb.Width = 20;
                cb.Height = 20;
                cb.Tag = ListBTI[i].ID;
                // A box starts checked when any selected preset has the same display name, so
                // every tile sharing that name shows as checked. This runs before the Checked
                // handler is attached, so pre-checking does not add the preset to SelBTI a second
                // time.
                for (int j = 0; j < SelBTI.Count; j++)
                {
                    if (ListBTI[i].EffectName == SelBTI[j].EffectName)
                    {
                        cb.IsChecked = true;
                    }
                }
                Image image = new Image();
                image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                image.Width = 30;
                image.Height = 30;
                image.Source = new BitmapImage(new Uri(ListBTI[i].Path, UriKind.RelativeOrAbsolute));
                image.Tag = ListBTI[i].Path;
                image.Margin = new Thickness(0,-5,0,0);
                Label lb = new Label();
                lb.Foreground = System.Windows.Media.Brushes.White;
                lb.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                lb.Content = ListBTI[i].EffectName;
                spMain.Children.Add(cb);
                spMain.Children.Add(image);
                spMain.Children.Add(lb);
                cb.Checked += ((a, b) =>
                    {
                        // Once ten are selected, the box is unchecked again. That fires Unchecked,
                        // which finds no SelBTI entry with this ID to remove, because nothing was
                        // added.
                        if (SelBTI.Count >= 10)
                        {
                            ShowTooltip(Application.Current.Resources["string_Plan_Tips"] as string);
                            cb.IsChecked = false;
                            return;
                        }
                        // Every preset with this ID is added. If two files both fell back to ID 0,
                        // ticking one adds both, and the count can then exceed ten.
                        for (int j = 0; j < ListBTI.Count; j++)
                        {
                            if (Convert.ToInt32(cb.Tag) == ListBTI[j].ID)
                            {
                                SelBTI.Add(ListBTI[j]);
                                ListBTI[j].IsSelected = true;
                            }
                        }
                    });
                cb.Unchecked += ((a, b) =>
                {
                    // Every selected entry with this ID is removed and unflagged.
                    for (int j = 0; j < SelBTI.Count; j++)
                    {
                        if (Convert.ToInt32(cb.Tag) == SelBTI[j].ID)
                        {
                            SelBTI[j].IsSelected = false;
                            SelBTI.RemoveAt(j);
                            // The next item moved into j.
                            j--;
                        }
                    }
                });
                // Each loop pass declares a new spMain, so every handler reads its own tile's
                // index and previews that preset.
                spMain.MouseDown += new MouseButtonEventHandler(delegate(object a, MouseButtonEventArgs b)
                {
                    this.Dispatcher.Invoke(new Action(()=>{
                        gridGif.Children.Clear();
                        GifImage gif = new GifImage() { Source = ListBTI[Convert.ToInt32(spMain.Tag)].Gif };
                        gridGif.Children.Add(gif);
                        string language = ListBTI[Convert.ToInt32(spMain.Tag)].strLanguage;
                        switch (language)
                        {
                            case "Dictionary_Language_CN.xaml":
                                tbl_CapBtn_Info.Text = ListBTI[Convert.ToInt32(spMain.Tag)].Tips_CN;
                                lbl_CapBtn_Tip.Content = ListBTI[Convert.ToInt32(spMain.Tag)].Name_CN;
                                break;
                            default:
                                tbl_CapBtn_Info.Text = ListBTI[Convert.ToInt32(spMain.Tag)].Tips_EN;
                                lbl_CapBtn_Tip.Content = ListBTI[Convert.ToInt32(spMain.Tag)].Name_EN;
                                break;
                        }
                    }));
                });
                wp_plan.Children.Add(spMain);
                lastTile = spMain;
            }
            // If building the import button throws, for example on its image, the grid is left
            // without the button and the tiles stay as built.
            try
            {
                Button btn_add = new Button();
                btn_add.Width = 90;
                btn_add.Height = 90;
                btn_add.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                btn_add.SetResourceReference(Button.StyleProperty, "Button_Plan_Add");
                StackPanel sp_add = new StackPanel();
                sp_add.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                Image img_add = new Image();
                img_add.Width = 30;
                img_add.Height = 30;
                // The image path is absolute, built from the application folder.
                // RelativeOrAbsolute therefore parses it as absolute.
                img_add.Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "PlanImgs\\plan_add.png", UriKind.RelativeOrAbsolute));
                img_add.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                sp_add.Children.Add(img_add);
                btn_add.Content = sp_add;
                btn_add.Click +=((a,b)=>{
                    Add();
                });
                wp_plan.Children.Add(btn_add);
            }
            catch (Exception ex)
            {

            }
        }
        public void SortSelList(ButtonInfo bi, int index)
        {
        }

        #region UI动画
        /// <summary>
        /// Shows a message over the window for two seconds. Calling it again while the message is
        /// visible replaces the text and restarts the two seconds, because the timer is stopped
        /// before its interval is set again.
        /// </summary>
        public void ShowTooltip(string tooltips)
        {
            grid_tooltip.Visibility = Visibility.Visible;
            label_tooltip.Content = tooltips;
            if (grid_tooltip.Visibility == Visibility.Visible)
            {
                _tooltipTimer.Stop();
                _tooltipTimer.Interval = TimeSpan.FromMilliseconds(2000);
                // Attached once, however often the tooltip is shown.
                _tooltipTimer.Tick -= TooltipTimer_Tick;
                _tooltipTimer.Tick += TooltipTimer_Tick;
                _tooltipTimer.Start();
            }
        }

        /// <summary>
        /// Hides the tooltip and stops the timer, so the tick runs once per ShowTooltip call.
        /// </summary>
        private void TooltipTimer_Tick(object sender, EventArgs e)
        {
            grid_tooltip.Visibility = System.Windows.Visibility.Hidden;
            _tooltipTimer.Stop();
        }
        #endregion
    }
    /// <summary>
    /// One capture preset. Its names and tips are kept in both languages. EffectName and EffectTips
    /// hold the copies for the current language, which is what the tiles display and what AddItem
    /// compares when it pre-checks boxes.
    /// </summary>
    public class ButtonInfo
    {
        #region
        public string strXMLPath { get; set; }
        public bool IsEnabled { get { return _isEnabled; } set { _isEnabled = value; } }
        #endregion
        private bool _isEnabled = true;
        private int _nIsSelectedID;
        public bool _bOpenModel = true;

        public int nIsSelectedID { get { return _nIsSelectedID; } set { _nIsSelectedID = value; } }
        private bool _isSelected;
        /// <summary>
        /// 是否打开某个功能
        /// </summary>
        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; } }
        private string _path;

        public string Path { get { return _path; } set { _path = value; } }
        private string _gif;

        public string Gif { get { return _gif; } set { _gif = value; } }
        private string _name_CN;

        public string Name_CN { get { return _name_CN; } set { _name_CN = value; } }
        private string _name_EN;

        public string Name_EN { get { return _name_EN; } set { _name_EN = value; } }
        private string _tips_CN;

        public string Tips_CN { get { return _tips_CN; } set { _tips_CN = value; } }
        private string _tips_EN;

        public string Tips_EN { get { return _tips_EN; } set { _tips_EN = value; } }
        private string _strLanguage;

        public string strLanguage
        {
            get { return _strLanguage; }
            // The texts are copied at the moment of assignment, so names or tips set later do not
            // update EffectName or EffectTips until strLanguage is assigned again. IndexOf must be
            // above 0. For example, in "Dictionary_Language_CN.xaml" the match is at 19, which
            // selects Chinese. A value that begins with "_CN.xaml" gives 0 and selects English.
            set 
            {
                _strLanguage = value;
                if (_strLanguage.IndexOf("_CN.xaml") > 0)
                {
                    EffectName = Name_CN;
                    EffectTips = Tips_CN;
                }
                else
                {
                    EffectName = Name_EN;
                    EffectTips = Tips_EN;
                }
            }
        }
        private string _effectName;

        public string EffectName { get { return _effectName; } set { _effectName = value; } }
        private string _effectTips;

        public string EffectTips { get { return _effectTips; } set { _effectTips = value; } }

        public bool bResult = true;
        private int _id;

        public int ID { get { return _id; } set { _id = value; } }
        private RcoInfo _ri;

        public RcoInfo RI { get { return _ri; } set { _ri = value; } }
        private MergerInfo _mi;

        public MergerInfo MI { get { return _mi; } set { _mi = value; } }
        private SaveInfo _si;

        public SaveInfo SI { get { return _si; } set { _si = value; } }
        private LeftBordInfo _lbi;

        public LeftBordInfo LBI { get { return _lbi; } set { _lbi = value; } }
        private DevInfo _di;

        public DevInfo DI { get { return _di; } set { _di = value; } }
        private ImgProInfo _ipi;

        public ImgProInfo IPI { get { return _ipi; } set { _ipi = value; } }
        private int _funtype;

        public int FunType { get { return _funtype; } set { _funtype = value; } }
        private bool _isTraySelected;

        public bool IsTraySelected { get { return _isTraySelected; } set { _isTraySelected = value; } }

        private int _nTraySelID;

        public int NTraySelID { get { return _nTraySelID; } set { _nTraySelID = value; } }
        private LoginInfo _li;

        public LoginInfo LI { get { return _li; } set { _li = value; } }

        public bool isOpenRight = false;
        private CSystemSetInfo _csi;

        public CSystemSetInfo CSI { get { return _csi; } set { _csi = value; } }
        private VMInfo _vi;

        internal VMInfo VI { get { return _vi; } set { _vi = value; } }
        private WMInfo wminfo;

        public WMInfo WMINFO { get { return wminfo; } set { wminfo = value; } }
        private int _curSelect;

        public int CurSelectTab { get { return _curSelect; } set { _curSelect = value; } }

        public double AutoArea_Top { get; set; }

        public double AutoArea_Left { get; set; }

        public double AutoArea_Width { get; set; }

        public double AutoArea_Height { get; set; }

        /// <summary>
        /// 判断在截图完的时候是否要截图时最小化到托盘
        /// </summary>
        public bool _bIsShowTray;
    }
    /// <summary>
    /// 抓拍合并
    /// </summary>
    public class ACInfo
    {
        /// <summary>
        /// 类型：1--抓拍；2--合并
        /// </summary>
        private int _capturetype;

        /// <summary>
        /// Stored as given. Nothing in this class checks the value against the 1 and 2 codes noted
        /// on the field.
        /// </summary>
        public int CaptureType { get { return _capturetype; } set { _capturetype = value; } }

        private int _sec;

        public int Sec { get { return _sec; } set { _sec = value; } }

        private bool _openaf;

        public bool OpenAf { get { return _openaf; } set { _openaf = value; } }

        /// <summary>
        /// 0--横向；1--纵向
        /// </summary>
        private int _mergertype;

        public int MergerType { get { return _mergertype; } set { _mergertype = value; } }
    }
    /// <summary>
    /// 自动裁切
    /// </summary>
    public class LeftBordInfo
    {
        /// <summary>
        /// ReadPlanXML fills Skew, CaptureStyle, Exp and CaptureSize from the LeftBordInfo
        /// element's skew, captureStyle, exp and captureSize attributes, with defaults 1, 0, 0 and
        /// 0. It does not set bSubIsOn or IsLeftBoardOpen.
        /// </summary>
        private int _skew;

        public int Skew { get { return _skew; } set { _skew = value; } }

        private int _capturestyle;

        public int CaptureStyle { get { return _capturestyle; } set { _capturestyle = value; } }

        private int _exp;

        public int Exp { get { return _exp; } set { _exp = value; } }

        private int _capturesize;

        public int CaptureSize { get { return _capturesize; } set { _capturesize = value; } }
        private bool _bSubIsOn;

        public bool bSubIsOn
        {
            get { return _bSubIsOn; }
            set { _bSubIsOn = value; }
        }


        private bool isLeftBoardOpen;

        public bool IsLeftBoardOpen { get { return isLeftBoardOpen; } set { isLeftBoardOpen = value; } }
    }
}
