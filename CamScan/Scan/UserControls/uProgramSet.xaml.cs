/*
 * Settings window that hosts four panels (device, save, image processing and merge) and exposes
 * each panel's settings object through a pass-through property, so the window keeps no copy of its
 * own. Back and Forward step through the tabs. The default button reloads the default XML into
 * GlobalHelper.g_main and then hands g_main's four objects to the panels. Save builds a fresh XML
 * document from the four objects plus CurSelect, overwrites the custom settings file, and closes
 * the window only if that succeeded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using VelraDex;
using System.Windows.Threading;

namespace Scan.UserControls
{
    /// <summary>
    /// uProgramSet.xaml 的交互逻辑
    /// </summary>
    public partial class uProgramSet : Window
    {
        /// <summary>
        /// Get and set both go straight to u_DevSet, so a read returns whatever that panel
        /// currently holds.
        /// </summary>
        public DevInfo DVI
        {
            set
            {
                u_DevSet.DVI = value;
            }
            get
            {
                return u_DevSet.DVI;
            }
        }
        /// <summary>
        /// Forwards to u_SaveSet in the same way as DVI.
        /// </summary>
        public SaveInfo SI
        {
            set
            {
                u_SaveSet.SI = value;
            }
            get
            {
                return u_SaveSet.SI;
            }
        }
        /// <summary>
        /// Forwards to u_ImgProSet in the same way as DVI.
        /// </summary>
        public ImgProInfo IPI
        {
            set
            {
                u_ImgProSet.IPI = value;
            }
            get
            {
                return u_ImgProSet.IPI;
            }
        }
        /// <summary>
        /// Forwards to u_MergeSet in the same way as DVI.
        /// </summary>
        public MergerInfo MI
        {
            set
            {
                u_MergeSet.MI = value;
            }
            get
            {
                return u_MergeSet.MI;
            }
        }
        /// <summary>
        /// Stored only so SaveXML_Cust can write it as the TabSelect attribute; it is 0 until a
        /// caller sets it.
        /// </summary>
        private int _curSelect;
        public int CurSelect
        {
            get
            {
                return _curSelect;
            }
            set
            {
                _curSelect = value;
            }
        }

        public uProgramSet()
        {
            InitializeComponent();
            exitButton.Click += (sender, e) =>
            {
                this.Close();
            };
            this.window_load.MouseLeftButtonDown += (sender, e) =>
            {
                // DragMove lets the user move the window by holding the left button on
                // window_load.
                this.DragMove();
            };
            Back_button.Click += (sender, e) =>
                {
                    // Steps one tab back; the first tab stays where it is.
                    if (tabControl_switch.SelectedIndex > 0)
                        tabControl_switch.SelectedIndex -= 1;
                };
            Forward_button.Click += (sender, e) =>
            {
                // Steps one tab forward; the last tab stays where it is.
                if (tabControl_switch.SelectedIndex < tabControl_switch.Items.Count - 1)
                    tabControl_switch.SelectedIndex += 1;
            };
            btn_set_default.Click += (sender, e) =>
                {
                    // readXML runs first so that SetDefault copies whatever g_main holds after
                    // reading the default file.
                    GlobalHelper.g_main.readXML(XMLHelper.strDefaultXMLPath);
                    SetDefault();
                };
            saveButton.Click += (sender, e) =>
            {
                // Stays open when saving failed, so the edits are not lost.
                if (SaveXML_Cust())
                    this.Close();
            };
            
        }
        /// <summary>
        /// Assigns g_main's current settings objects to the four panels, replacing whatever the
        /// panels held.
        /// </summary>
        void SetDefault()
        {
            u_DevSet.DVI = GlobalHelper.g_main.DVI;
            u_ImgProSet.IPI = GlobalHelper.g_main.IPI;
            u_MergeSet.MI = GlobalHelper.g_main.MI;
            u_SaveSet.SI = GlobalHelper.g_main.SI;
        }
        /// <summary>
        /// Writes the current tab values to the custom settings file, replacing it whole; any error
        /// aborts the write, is shown to the user and returns false.
        /// </summary>
        public bool SaveXML_Cust()
        {
            try
            {

                XmlDocument xDoc = new XmlDocument();
                // XmlDocument.Save writes the file in the encoding named in this declaration.
                XmlDeclaration xDec = xDoc.CreateXmlDeclaration("1.0", "GB2312", null);
                xDoc.AppendChild(xDec);

                // Children follow in this order: TabControl, Dev, Merger, SaveFile, ImgPro,
                // Folder. A reader must match the attribute names exactly as spelled here, which
                // differ from some property names.
                XmlElement rootNode = xDoc.CreateElement("LastSetting");
                xDoc.AppendChild(rootNode);

                XmlElement tp = xDoc.CreateElement("TabControl");
                tp.SetAttribute("TabSelect", CurSelect.ToString());
                rootNode.AppendChild(tp);

                XmlElement dp = xDoc.CreateElement("Dev");
                // Every value is stored as its ToString text, so the reader has to parse that same
                // text form back.
                dp.SetAttribute("PhotoModel", DVI.PhotoModel.ToString());
                rootNode.AppendChild(dp);

                XmlElement mp = xDoc.CreateElement("Merger");
                mp.SetAttribute("CaptureType", MI.CaptureType.ToString());
                mp.SetAttribute("Sec", MI.Sec.ToString());
                mp.SetAttribute("Sensitivity", MI.Sensitivity.ToString());
                mp.SetAttribute("OpenAF", MI.OpenAF.ToString());
                mp.SetAttribute("MergerType", MI.MergerType.ToString());
                mp.SetAttribute("FileMergerType", MI.FileMergeType.ToString());
                rootNode.AppendChild(mp);

                XmlElement sfp = xDoc.CreateElement("SaveFile");
                // If any SaveFile attribute throws (for example a null member), the exception is
                // swallowed. The element is still appended with only the attributes set before the
                // failure, and saving continues.
                try
                {
                    sfp.SetAttribute("Folder", SI.Folder.ToString());
                    sfp.SetAttribute("Proix", SI.Prefix.ToString());
                    sfp.SetAttribute("Barcode", SI.Barcode.ToString());
                    sfp.SetAttribute("SN", SI.SN.ToString());
                    sfp.SetAttribute("Data", SI.Data.ToString());
                    sfp.SetAttribute("SaveByPlan", SI.SaveByPlan.ToString());
                }
                catch (Exception e1)
                {
                }
                rootNode.AppendChild(sfp);

                XmlElement ipp = xDoc.CreateElement("ImgPro");
                ipp.SetAttribute("Type", IPI.Type.ToString());
                ipp.SetAttribute("Format", IPI.Format.ToString());
                ipp.SetAttribute("JPGP", IPI.JpgP.ToString());
                ipp.SetAttribute("Word", IPI.Word.ToString());
                ipp.SetAttribute("Font", IPI.Font.ToString());
                ipp.SetAttribute("Bk", IPI.Bk.ToString());
                ipp.SetAttribute("Noisy", IPI.Noisy.ToString());
                ipp.SetAttribute("Distort", IPI.Distort.ToString());
                ipp.SetAttribute("FontHV", IPI.FontHV.ToString());
                ipp.SetAttribute("AdjustSkew", IPI.AdjustSkew.ToString());
                ipp.SetAttribute("WM", IPI.WM.ToString());
                ipp.SetAttribute("PDFP", IPI.PDFP.ToString());
                rootNode.AppendChild(ipp);

                XmlElement Folder = xDoc.CreateElement("Folder");
                // Takes its value from the global GlobalHelper.strSaveImgFolder rather than
                // SI.Folder; both values end up in the file.
                Folder.SetAttribute("name", GlobalHelper.strSaveImgFolder);
                rootNode.AppendChild(Folder);

                // Overwrites the whole file. If this throws, the outer catch shows the message and
                // returns false, so the window stays open.
                xDoc.Save(XMLHelper.strCustomXMLPath);
                Console.Write(xDoc.OuterXml);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            
        }

    }
}
