/*
 * Reads and writes the XML settings files behind capture plans. GetPlanInfo loads one plan file
 * into a new ButtonInfo, element by element. saveXML writes the current state of
 * GlobalHelper.g_main back to the last-setting file using the same element and attribute names, so
 * GetPlanInfo can read those groups back. saveSelPlans walks every plan file in the plan folder
 * and rewrites its State selection flags from g_main.SelBTI, matching on each plan's State ID.
 * SaveOpenModelXML writes the Model and IsShowTray flags to a separate file, and
 * ReadResolutionHelper turns a DevConfig file into a list of per-device resolutions.
 */
using CamScan_Language;
using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VelraDex.Helper
{
    /// <summary>
    /// All members are static and the class keeps no state of its own; it reads from and writes to
    /// GlobalHelper.g_main, GlobalHelper flags and the paths held by XMLHelper.
    /// </summary>
    public class PlanXMLHelper
    {
        /// <summary>
        /// Builds a ButtonInfo from the plan file at fileName. Each top-level element is looked up
        /// by name under the root, and each attribute is applied only when present. In several
        /// groups a missing attribute falls back to GlobalHelper.SpecialControl, while a missing
        /// element leaves the whole group as its freshly created object. Load errors and most parse
        /// errors are not caught, so a malformed file or a non-numeric attribute throws to the
        /// caller; only the ViaMeger resolution, Cloud and wm parts catch their own failures.
        /// </summary>
        public static ButtonInfo GetPlanInfo(string fileName)
        {
            ButtonInfo btnInfo = new ButtonInfo();

            // strXMLPath records which file the values below came from.
            btnInfo.strXMLPath = fileName;

            // Every sub-object is created up front, so the code below can assign fields on them
            // without null checks, and a caller gets non-null groups even when the file lacks the
            // matching element.
            btnInfo.DI = new DevInfo();
            btnInfo.LBI = new LeftBordInfo();
            btnInfo.MI = new MergerInfo();
            btnInfo.SI = new SaveInfo();
            btnInfo.RI = new RcoInfo();
            btnInfo.IPI = new ImgProInfo();
            btnInfo.LI = new LoginInfo();
            btnInfo.CSI = new CSystemSetInfo();
            btnInfo.VI = new VMInfo();
            btnInfo.WMINFO = new WMInfo();

            XmlDocument xdl = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the file refers
            // to; the document is parsed from its own contents only.
            xdl.XmlResolver = null;
            // Load throws on a missing file or malformed XML, and nothing here catches it.
            // DocumentElement is used below without a null check, which holds for any document
            // Load accepts, since well-formed XML has a root element.
            xdl.Load(fileName);

           
            #region 加载格式状态

            // The indexer DocumentElement[name] returns the first direct child element with that
            // name, or null, so a missing element simply skips its block.
            if (xdl.DocumentElement["TabControl"] != null )
            {
                if (xdl.DocumentElement["TabControl"].HasAttribute("TabSelect"))
                {
                    // Convert.ToInt32 on a string throws FormatException for text such as "abc"
                    // and OverflowException beyond the int range; either one escapes GetPlanInfo.
                    // CurSelectTab keeps its default when TabControl or TabSelect is absent.
                    btnInfo.CurSelectTab = Convert.ToInt32(xdl.DocumentElement["TabControl"].Attributes["TabSelect"].Value);
                }
            }
            
            //当前方案是否使能选中状态
            if (xdl.DocumentElement["State"] != null)
            {
                if (xdl.DocumentElement["State"].HasAttribute("ID"))
                {
                    // ID is the value saveSelPlans compares against each selected ButtonInfo.ID to
                    // decide which file to mark as selected, so it has to stay an integer
                    // attribute of State.
                    btnInfo.ID = Convert.ToInt32(xdl.DocumentElement["State"].Attributes["ID"].Value);
                }
                else
                {
                    // An absent ID attribute gives 0; an absent State element leaves ID at
                    // whatever ButtonInfo starts with.
                    btnInfo.ID = 0;
                }
            }
            if (xdl.DocumentElement["State"] != null)
            {
                if (xdl.DocumentElement["State"].HasAttribute("nSelectedID"))
                {
                    // nSelectedID is the value saveSelPlans writes back from the matching selected
                    // entry, and 0 is the reset value it writes for plans that are not selected.
                    btnInfo.nIsSelectedID = Convert.ToInt32(xdl.DocumentElement["State"].Attributes["nSelectedID"].Value);
                }
                else
                {
                    btnInfo.nIsSelectedID = 0;
                }
            }            

            //方案名称如果有，显示，没有，查找方案图片显示
            if (xdl.DocumentElement["CapName"] != null)
            {
                // CN and EN must both be present. With only one of them the display name becomes
                // the fixed "Capture", and neither Name_CN nor Name_EN is set.
                if (xdl.DocumentElement["CapName"].HasAttribute("CN") && xdl.DocumentElement["CapName"].HasAttribute("EN"))
                {
                    btnInfo.strLanguage = Common.CurrentLanguageFile;
                    btnInfo.Name_CN = xdl.DocumentElement["CapName"].Attributes["CN"].Value;
                    btnInfo.Name_EN = xdl.DocumentElement["CapName"].Attributes["EN"].Value;
                    // IndexOf must be greater than zero, not just non-negative. For example
                    // "Lang_CN.xaml" gives 4 and picks the CN name. A file named exactly
                    // "_CN.xaml" gives 0 and picks the EN name, as does any file without
                    // "_CN.xaml".
                    if (btnInfo.strLanguage.IndexOf("_CN.xaml") > 0)
                    {
                        btnInfo.EffectName = btnInfo.Name_CN;
                    }
                    else
                    {
                        btnInfo.EffectName = btnInfo.Name_EN;
                    }
                }
                else
                {
                    btnInfo.EffectName = "Capture";
                }
            }

            //加载方案图片，如果没有，使用默认
            if (xdl.DocumentElement["Icon"] != null)
            {
                if (xdl.DocumentElement["Icon"].HasAttribute("path"))
                {
                    // The icon path from the file is taken relative to the PlanImgs folder under
                    // the application base directory. Windows accepts the doubled separator that
                    // appears when BaseDirectory already ends with one.
                    string imgpath = AppDomain.CurrentDomain.BaseDirectory + "\\PlanImgs\\" + xdl.DocumentElement["Icon"].Attributes["path"].Value;

                    if (File.Exists(imgpath))
                    {
                        btnInfo.Path = imgpath;
                    }
                    else
                    {
                        // A named but missing image and an absent path attribute both fall back to
                        // capDefault.png; without an Icon element, Path is not assigned at all.
                        btnInfo.Path = AppDomain.CurrentDomain.BaseDirectory + "\\PlanImgs\\capDefault.png";
                    }
                }
                else
                {
                    btnInfo.Path = AppDomain.CurrentDomain.BaseDirectory + "\\PlanImgs\\capDefault.png";
                }

                // The animated image is optional. Gif is set only when the attribute exists and
                // the file is found under PlanImgs\Gif, and it has no default.
                if (xdl.DocumentElement["Icon"].HasAttribute("gif"))
                {
                    string imgpath = AppDomain.CurrentDomain.BaseDirectory + "\\PlanImgs\\Gif\\" + xdl.DocumentElement["Icon"].Attributes["gif"].Value;
                    if (File.Exists(imgpath))
                    {
                        btnInfo.Gif = imgpath;
                    }
                }                
            }

            //加载方案提示
            if (xdl.DocumentElement["CapTips"] != null)
            {
                // Tips follow the same CN/EN rule as the name, using the same IndexOf test on the
                // language file.
                if (xdl.DocumentElement["CapTips"].HasAttribute("CN") && xdl.DocumentElement["CapTips"].HasAttribute("EN"))
                {
                    btnInfo.strLanguage = Common.CurrentLanguageFile;
                    btnInfo.Tips_CN = xdl.DocumentElement["CapTips"].Attributes["CN"].Value;
                    btnInfo.Tips_EN = xdl.DocumentElement["CapTips"].Attributes["EN"].Value;
                    if (btnInfo.strLanguage.IndexOf("_CN.xaml") > 0)
                    {
                        btnInfo.EffectTips = btnInfo.Tips_CN;
                    }
                    else
                    {
                        btnInfo.EffectTips = btnInfo.Tips_EN;
                    }
                }
                else
                {
                    // On this path Tips_EN has not been assigned by this method, so EffectTips
                    // takes whatever value ButtonInfo starts with for Tips_EN.
                    btnInfo.EffectTips = btnInfo.Tips_EN;
                }
            }

            //加载方案类型
            if (xdl.DocumentElement["FunType"] != null)
            {
                if (xdl.DocumentElement["FunType"].HasAttribute("id"))
                {
                    // FunType, like PhotoModel and the LeftBordInfo integers, gets
                    // GlobalHelper.SpecialControl for an attribute the file does not carry.
                    btnInfo.FunType = Convert.ToInt32(xdl.DocumentElement["FunType"].Attributes["id"].Value);
                }
                else
                {
                    btnInfo.FunType = GlobalHelper.SpecialControl;
                }
            }

            //加载高拍状态
            if (xdl.DocumentElement["Dev"] != null)
            {
                if (xdl.DocumentElement["Dev"].HasAttribute("PhotoModel"))
                {
                    // saveXML writes this attribute from g_main.DVI.PhotoModel, while here it
                    // lands in btnInfo.DI.
                    btnInfo.DI.PhotoModel = Convert.ToInt32(xdl.DocumentElement["Dev"].Attributes["PhotoModel"].Value);
                }
                else
                {
                    btnInfo.DI.PhotoModel = GlobalHelper.SpecialControl;
                }
            }

            //加载左侧状态
            if (xdl.DocumentElement["LeftBordInfo"] != null)
            {
                if (xdl.DocumentElement["LeftBordInfo"].HasAttribute("skew"))
                {
                    btnInfo.LBI.Skew = Convert.ToInt32(xdl.DocumentElement["LeftBordInfo"].Attributes["skew"].Value);
                }
                else
                {
                    btnInfo.LBI.Skew = GlobalHelper.SpecialControl;
                }

                if (xdl.DocumentElement["LeftBordInfo"].HasAttribute("captureStyle"))
                {
                    btnInfo.LBI.CaptureStyle = Convert.ToInt32(xdl.DocumentElement["LeftBordInfo"].Attributes["captureStyle"].Value);
                }
                else
                {
                    btnInfo.LBI.CaptureStyle = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["LeftBordInfo"].HasAttribute("exp"))
                {
                    btnInfo.LBI.Exp = Convert.ToInt32(xdl.DocumentElement["LeftBordInfo"].Attributes["exp"].Value);
                }
                else
                {
                    btnInfo.LBI.Exp = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["LeftBordInfo"].HasAttribute("captureSize"))
                {
                    btnInfo.LBI.CaptureSize = Convert.ToInt32(xdl.DocumentElement["LeftBordInfo"].Attributes["captureSize"].Value);
                }
                else
                {
                    btnInfo.LBI.CaptureSize = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["LeftBordInfo"].HasAttribute("subOff"))
                {
                    // Convert.ToBoolean accepts "True" or "False" in any letter case, which is the
                    // form bool.ToString produces in saveXML; any other text throws
                    // FormatException. When the attribute is absent, bSubIsOn keeps its default
                    // rather than SpecialControl.
                    btnInfo.LBI.bSubIsOn = Convert.ToBoolean(xdl.DocumentElement["LeftBordInfo"].Attributes["subOff"].Value);
                }

                if (xdl.DocumentElement["LeftBordInfo"].HasAttribute("AutoArea_Top"))
                {
                    btnInfo.AutoArea_Top = Convert.ToDouble(xdl.DocumentElement["LeftBordInfo"].Attributes["AutoArea_Top"].Value);
                }

                if (xdl.DocumentElement["LeftBordInfo"].HasAttribute("AutoArea_Left"))
                {
                    btnInfo.AutoArea_Left = Convert.ToDouble(xdl.DocumentElement["LeftBordInfo"].Attributes["AutoArea_Left"].Value);
                }
                if (xdl.DocumentElement["LeftBordInfo"].HasAttribute("AutoArea_Width"))
                {
                    btnInfo.AutoArea_Width = Convert.ToDouble(xdl.DocumentElement["LeftBordInfo"].Attributes["AutoArea_Width"].Value);
                }
                if (xdl.DocumentElement["LeftBordInfo"].HasAttribute("AutoArea_Height"))
                {
                    btnInfo.AutoArea_Height = Convert.ToDouble(xdl.DocumentElement["LeftBordInfo"].Attributes["AutoArea_Height"].Value);
                }

                if (xdl.DocumentElement["LeftBordInfo"].HasAttribute("IsLeftBoardOpen"))
                {
                    btnInfo.LBI.IsLeftBoardOpen = Convert.ToBoolean(xdl.DocumentElement["LeftBordInfo"].Attributes["IsLeftBoardOpen"].Value);
                }
            }

            //加载拼接状态
            if (xdl.DocumentElement["Merger"] != null)
            {
                // Every Merger attribute falls back to SpecialControl. saveXML writes all six, so
                // the fallback only comes into play for files that lack them.
                if (xdl.DocumentElement["Merger"].HasAttribute("CaptureType"))
                {
                    btnInfo.MI.CaptureType = Convert.ToInt32(xdl.DocumentElement["Merger"].Attributes["CaptureType"].Value);
                }
                else
                {
                    btnInfo.MI.CaptureType = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["Merger"].HasAttribute("Sec"))
                {
                    btnInfo.MI.Sec = Convert.ToInt32(xdl.DocumentElement["Merger"].Attributes["Sec"].Value);
                }
                else
                {
                    btnInfo.MI.Sec = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["Merger"].HasAttribute("Sensitivity"))
                {
                    btnInfo.MI.Sensitivity = Convert.ToInt32(xdl.DocumentElement["Merger"].Attributes["Sensitivity"].Value);
                }
                else
                {
                    btnInfo.MI.Sensitivity = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["Merger"].HasAttribute("OpenAF"))
                {
                    btnInfo.MI.OpenAF = Convert.ToInt32(xdl.DocumentElement["Merger"].Attributes["OpenAF"].Value.ToLower());
                }
                else
                {
                    btnInfo.MI.OpenAF = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["Merger"].HasAttribute("MergerType"))
                {
                    btnInfo.MI.MergerType = Convert.ToInt32(xdl.DocumentElement["Merger"].Attributes["MergerType"].Value);
                }
                else
                {
                    btnInfo.MI.MergerType = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["Merger"].HasAttribute("FileMergerType"))
                {
                    // The attribute is spelled FileMergerType in the file but maps to
                    // FileMergeType, the same pairing saveXML uses when writing.
                    btnInfo.MI.FileMergeType = Convert.ToInt32(xdl.DocumentElement["Merger"].Attributes["FileMergerType"].Value);
                }
                else
                {
                    btnInfo.MI.FileMergeType = GlobalHelper.SpecialControl;
                }
            }

            //加载文件存储状态
            if (xdl.DocumentElement["SaveFile"] != null)
            {
                if (xdl.DocumentElement["SaveFile"].HasAttribute("Proix"))
                {
                    // Proix is the attribute name both read and written for the file name prefix,
                    // so both sides must keep this spelling.
                    btnInfo.SI.Prefix = xdl.DocumentElement["SaveFile"].Attributes["Proix"].Value;
                    // Attributes[...].Value is not null for an attribute that HasAttribute found,
                    // so an empty Prefix stays empty. The "IMG_" default only applies on a null.
                    if (btnInfo.SI.Prefix == null)
                    {
                        btnInfo.SI.Prefix = "IMG_";
                    }
                }

                if (xdl.DocumentElement["SaveFile"].HasAttribute("Barcode"))
                {
                    btnInfo.SI.Barcode = Convert.ToInt32(xdl.DocumentElement["SaveFile"].Attributes["Barcode"].Value);
                }
                else
                {
                    btnInfo.SI.Barcode = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["SaveFile"].HasAttribute("SN"))
                {
                    btnInfo.SI.SN = Convert.ToInt32(xdl.DocumentElement["SaveFile"].Attributes["SN"].Value);
                }
                else
                {
                    btnInfo.SI.SN = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["SaveFile"].HasAttribute("Data"))
                {
                    btnInfo.SI.Data = Convert.ToInt32(xdl.DocumentElement["SaveFile"].Attributes["Data"].Value);
                }
                else
                {
                    btnInfo.SI.Data = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["SaveFile"].HasAttribute("Folder"))
                {
                    // The Folder from the file is only a first candidate; the two steps below may
                    // replace it.
                    btnInfo.SI.Folder = xdl.DocumentElement["SaveFile"].Attributes["Folder"].Value;
                }

                // When g_isIndependent is false, the plan's own folder is replaced by the shared
                // g_FileSavePath, whatever the file said.
                if (!GlobalHelper.g_isIndependent)
                {
                    btnInfo.SI.Folder = GlobalHelper.g_FileSavePath;
                }

                // This check runs after the override, so a shared path that does not exist also
                // falls back. For example, a plan whose Folder was deleted from disk saves to the
                // user's Documents folder. A plan without SaveFile never reaches this point and
                // keeps SI's default Folder.
                if (btnInfo.SI.Folder == null || !Directory.Exists(btnInfo.SI.Folder))
                {
                    btnInfo.SI.Folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                }

                if (xdl.DocumentElement["SaveFile"].HasAttribute("SaveByPlan"))
                {
                    // SaveByPlan has no fallback and keeps its default when absent, unlike
                    // Barcode, SN and Data above.
                    btnInfo.SI.SaveByPlan = Convert.ToInt32(xdl.DocumentElement["SaveFile"].Attributes["SaveByPlan"].Value);
                }
            }

            //加载识别状态
            if (xdl.DocumentElement["RI"] != null)
            {
                // RcoType, PassportType and OcrType fall back to SpecialControl; IsOpenResult has
                // no fallback and keeps its default.
                if (xdl.DocumentElement["RI"].HasAttribute("RcoType"))
                {
                    btnInfo.RI.RcoType = Convert.ToInt32(xdl.DocumentElement["RI"].Attributes["RcoType"].Value);
                }
                else
                {
                    btnInfo.RI.RcoType = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["RI"].HasAttribute("PassportType"))
                {
                    btnInfo.RI.PassportType = Convert.ToInt32(xdl.DocumentElement["RI"].Attributes["PassportType"].Value);
                }
                else
                {
                    btnInfo.RI.PassportType = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["RI"].HasAttribute("OcrType"))
                {
                    btnInfo.RI.OcrType = Convert.ToInt32(xdl.DocumentElement["RI"].Attributes["OcrType"].Value);
                }
                else
                {
                    btnInfo.RI.OcrType = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["RI"].HasAttribute("IsOpenResult"))
                {
                    btnInfo.RI.IsOpenResult = Convert.ToInt32(xdl.DocumentElement["RI"].Attributes["IsOpenResult"].Value);
                }
            }

            //加载图形处理状态
            if (xdl.DocumentElement["ImgPro"] != null)
            {
                // saveXML writes all twelve ImgPro attributes, including WM and PDFP, so a file it
                // produced reloads every one of these IPI fields.
                if (xdl.DocumentElement["ImgPro"].HasAttribute("Type"))
                {
                    btnInfo.IPI.Type = Convert.ToInt32(xdl.DocumentElement["ImgPro"].Attributes["Type"].Value);
                }
                else
                {
                    btnInfo.IPI.Type = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["ImgPro"].HasAttribute("Format"))
                {
                    btnInfo.IPI.Format = Convert.ToInt32(xdl.DocumentElement["ImgPro"].Attributes["Format"].Value);
                }
                else
                {
                    btnInfo.IPI.Format = GlobalHelper.SpecialControl;
                }
            
                if (xdl.DocumentElement["ImgPro"].HasAttribute("JPGP"))
                {
                    btnInfo.IPI.JpgP = Convert.ToInt32(xdl.DocumentElement["ImgPro"].Attributes["JPGP"].Value);
                }
                else
                {
                    btnInfo.IPI.JpgP = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["ImgPro"].HasAttribute("Word"))
                {
                    btnInfo.IPI.Word = Convert.ToInt32(xdl.DocumentElement["ImgPro"].Attributes["Word"].Value);
                }
                else
                {
                    btnInfo.IPI.Word = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["ImgPro"].HasAttribute("Font"))
                {
                    btnInfo.IPI.Font = Convert.ToInt32(xdl.DocumentElement["ImgPro"].Attributes["Font"].Value);
                }
                else
                {
                    btnInfo.IPI.Font = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["ImgPro"].HasAttribute("Bk"))
                {
                    btnInfo.IPI.Bk = Convert.ToInt32(xdl.DocumentElement["ImgPro"].Attributes["Bk"].Value);
                }
                else
                {
                    btnInfo.IPI.Bk = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["ImgPro"].HasAttribute("Noisy"))
                {
                    btnInfo.IPI.Noisy = Convert.ToBoolean(xdl.DocumentElement["ImgPro"].Attributes["Noisy"].Value);
                }

                if (xdl.DocumentElement["ImgPro"].HasAttribute("Distort"))
                {
                    btnInfo.IPI.Distort = Convert.ToInt32(xdl.DocumentElement["ImgPro"].Attributes["Distort"].Value);
                }
                else
                {
                    btnInfo.IPI.Distort = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["ImgPro"].HasAttribute("FontHV"))
                {
                    btnInfo.IPI.FontHV = Convert.ToInt32(xdl.DocumentElement["ImgPro"].Attributes["FontHV"].Value);
                }
                else
                {
                    btnInfo.IPI.FontHV = GlobalHelper.SpecialControl;
                }
                if (xdl.DocumentElement["ImgPro"].HasAttribute("AdjustSkew"))
                {
                    btnInfo.IPI.AdjustSkew = Convert.ToInt32(xdl.DocumentElement["ImgPro"].Attributes["AdjustSkew"].Value);
                }
                else
                {
                    btnInfo.IPI.AdjustSkew = GlobalHelper.SpecialControl;
                }                
                if (xdl.DocumentElement["ImgPro"].HasAttribute("WM"))
                {
                    btnInfo.IPI.WM = Convert.ToInt32(xdl.DocumentElement["ImgPro"].Attributes["WM"].Value);
                }
                else
                {
                    // WM falls back to 0 rather than SpecialControl when the attribute is absent.
                    btnInfo.IPI.WM = 0;
                }


                if (xdl.DocumentElement["ImgPro"].HasAttribute("PDFP"))
                {
                    btnInfo.IPI.PDFP = Convert.ToInt32(xdl.DocumentElement["ImgPro"].Attributes["PDFP"].Value);
                }
            }

            //方案使能状态
            if (xdl.DocumentElement["State"] != null)
            {
               
                if (xdl.DocumentElement["State"].HasAttribute("isSelected"))
                {
                    // State is looked up again here. isSelected defaults to false when absent, and
                    // saveSelPlans is what writes this attribute back.
                    btnInfo.IsSelected = Convert.ToBoolean(xdl.DocumentElement["State"].Attributes["isSelected"].Value.ToLower());

                }
                else
                {
                    btnInfo.IsSelected = false;
                }
          
            }

            //右侧存储证件结果
            if (xdl.DocumentElement["RightBordInfo"] != null)
            {
                if (xdl.DocumentElement["RightBordInfo"].HasAttribute("IsOpenRight"))
                {
                    btnInfo.isOpenRight = Convert.ToBoolean(xdl.DocumentElement["RightBordInfo"].Attributes["IsOpenRight"].Value);
                }
            }

            //加载系统设置
            if (xdl.DocumentElement["VCSI"] != null)
            {
                // The VCSI attribute names differ from the field names, for example deploy for
                // bHighProfile and FloatTime for nTrayHideTime. saveXML writes the same names, so
                // renaming one means changing both methods.
                if (xdl.DocumentElement["VCSI"].HasAttribute("deploy"))
                    btnInfo.CSI.bHighProfile = Convert.ToBoolean(xdl.DocumentElement["VCSI"].Attributes["deploy"].Value);
                if (xdl.DocumentElement["VCSI"].HasAttribute("FloatTime"))
                    btnInfo.CSI.nTrayHideTime = Convert.ToInt32(xdl.DocumentElement["VCSI"].Attributes["FloatTime"].Value);
                if (xdl.DocumentElement["VCSI"].HasAttribute("Sound"))
                    btnInfo.CSI.bOpenSound = Convert.ToBoolean(xdl.DocumentElement["VCSI"].Attributes["Sound"].Value);
                if (xdl.DocumentElement["VCSI"].HasAttribute("CapTip"))
                    btnInfo.CSI.bCaptureTip = Convert.ToBoolean(xdl.DocumentElement["VCSI"].Attributes["CapTip"].Value);
                if (xdl.DocumentElement["VCSI"].HasAttribute("ShowModel"))
                    btnInfo.CSI.bShowModel = Convert.ToBoolean(xdl.DocumentElement["VCSI"].Attributes["ShowModel"].Value);
                if (xdl.DocumentElement["VCSI"].HasAttribute("ExitWay"))
                    btnInfo.CSI.bExitWay = Convert.ToBoolean(xdl.DocumentElement["VCSI"].Attributes["ExitWay"].Value);
            }

            //加载多景位置
            btnInfo.VI.IsMerge = true;
            // IsMerge starts as true, so a plan without ViaMeger or without the attribute is
            // treated as merged.
            if (xdl.DocumentElement["ViaMeger"] != null)
            {
                // IsMeger and ViaMeger are the spellings saveXML writes, so they must match there.
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("IsMeger"))
                    btnInfo.VI.IsMerge = Convert.ToBoolean(xdl.DocumentElement["ViaMeger"].Attributes["IsMeger"].Value);
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("PosType"))
                    btnInfo.VI.PosType = Convert.ToInt32(xdl.DocumentElement["ViaMeger"].Attributes["PosType"].Value);
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("X"))
                    btnInfo.VI.X = Convert.ToDouble(xdl.DocumentElement["ViaMeger"].Attributes["X"].Value);
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("Y"))
                    btnInfo.VI.Y = Convert.ToDouble(xdl.DocumentElement["ViaMeger"].Attributes["Y"].Value);
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("Width"))
                    btnInfo.VI.Width = Convert.ToDouble(xdl.DocumentElement["ViaMeger"].Attributes["Width"].Value);
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("Height"))
                    btnInfo.VI.Height = Convert.ToDouble(xdl.DocumentElement["ViaMeger"].Attributes["Height"].Value);
                // The resolution attributes are parsed in their own try blocks. A bad value leaves
                // nResolutionHeight or nResolutionWidth at its previous value without stopping the
                // rest of the load.
                try
                {
                    if (xdl.DocumentElement["ViaMeger"].HasAttribute("SolutionHeight"))
                        btnInfo.VI.nResolutionHeight = Convert.ToInt32(xdl.DocumentElement["ViaMeger"].Attributes["SolutionHeight"].Value);
                }
                catch (Exception)
                {
                }

                try
                {
                    if (xdl.DocumentElement["ViaMeger"].HasAttribute("SolutionWidth"))
                        btnInfo.VI.nResolutionWidth = Convert.ToInt32(xdl.DocumentElement["ViaMeger"].Attributes["SolutionWidth"].Value);
                }
                catch (Exception)
                {
                }
            }

            //加载多景位置
            btnInfo.VI.IsMerge = true;
            if (xdl.DocumentElement["ViaMeger"] != null)
            {
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("IsMeger"))
                    btnInfo.VI.IsMerge = Convert.ToBoolean(xdl.DocumentElement["ViaMeger"].Attributes["IsMeger"].Value);
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("PosType"))
                    btnInfo.VI.PosType = Convert.ToInt32(xdl.DocumentElement["ViaMeger"].Attributes["PosType"].Value);
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("X"))
                    btnInfo.VI.X = Convert.ToDouble(xdl.DocumentElement["ViaMeger"].Attributes["X"].Value);
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("Y"))
                    btnInfo.VI.Y = Convert.ToDouble(xdl.DocumentElement["ViaMeger"].Attributes["Y"].Value);
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("Width"))
                    btnInfo.VI.Width = Convert.ToDouble(xdl.DocumentElement["ViaMeger"].Attributes["Width"].Value);
                if (xdl.DocumentElement["ViaMeger"].HasAttribute("Height"))
                    btnInfo.VI.Height = Convert.ToDouble(xdl.DocumentElement["ViaMeger"].Attributes["Height"].Value);
            }


            try
            {
                // URL, User and Password each sit in their own try, so a failure reading one sets
                // only that field to empty and leaves the others as read.
                if (xdl.DocumentElement["Cloud"] != null)
                {
                    if (xdl.DocumentElement["Cloud"].HasAttribute("URL"))
                    {
                        btnInfo.LI.Url = xdl.DocumentElement["Cloud"].Attributes["URL"].Value;
                    }
                    else
                    {
                        btnInfo.LI.Url = "";
                    }
                }
                
            }
            catch (Exception)
            {
                btnInfo.LI.Url = "";
            }
            try
            {
                if (xdl.DocumentElement["Cloud"] != null)
                {
                    if (xdl.DocumentElement["Cloud"].HasAttribute("User"))
                    {
                        btnInfo.LI.User = xdl.DocumentElement["Cloud"].Attributes["User"].Value;
                    }
                    else
                    {
                        btnInfo.LI.User = "";
                    }
                }
            }
            catch (Exception)
            {
                 btnInfo.LI.User = "";
            }

            try
            {
                if (xdl.DocumentElement["Cloud"] != null)
                {
                    if (xdl.DocumentElement["Cloud"].HasAttribute("Password"))
                    {
                        btnInfo.LI.Pwd = xdl.DocumentElement["Cloud"].Attributes["Password"].Value;
                        // Convert.FromBase64String throws on text that is not base64, and
                        // Unprotect throws when the data was protected for another Windows user.
                        // The empty catch then leaves Pwd as the raw attribute text.
                        try
                        {
                            // saveXML keeps it encrypted for the Windows user; a file written
                            // before that keeps its text as it is.
                            btnInfo.LI.Pwd = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(btnInfo.LI.Pwd), null, DataProtectionScope.CurrentUser));
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        btnInfo.LI.Pwd = "";
                    }
                }
            }
            catch (Exception)
            {
                 btnInfo.LI.Pwd = "";
            }

            try
            {
                if (xdl.DocumentElement["Folder"] != null)
                {
                    xdl.DocumentElement["Folder"].HasAttribute("name");
                }
            }
            catch (Exception)
            {
                
            }

            // Watermark fields are parsed in one try, in this order. A failure, for example a
            // color outside 0 to 255 for ToByte, keeps the fields already set and skips the rest.
            try
            {
                // The colour is kept in two forms, the bytes Color_R, Color_G and Color_B and the
                // free-form Color string; both are read here and both are saved by saveXML.
                if (xdl.DocumentElement["wm"] != null)
                {
                    if (xdl.DocumentElement["wm"].HasAttribute("bIsWater"))
                    {
                        btnInfo.WMINFO.bIsWaterMark = Convert.ToBoolean(xdl.DocumentElement["wm"].Attributes["bIsWater"].Value);
                    }

                    if (xdl.DocumentElement["wm"].HasAttribute("strWaterWord"))
                    {
                        btnInfo.WMINFO.Text = xdl.DocumentElement["wm"].Attributes["strWaterWord"].Value;
                    }

                    if (xdl.DocumentElement["wm"].HasAttribute("strFontFamily"))
                    {
                        btnInfo.WMINFO.Font = xdl.DocumentElement["wm"].Attributes["strFontFamily"].Value;
                    }

                    if (xdl.DocumentElement["wm"].HasAttribute("nRotate"))
                    {
                        btnInfo.WMINFO.Rotate = Convert.ToInt32(xdl.DocumentElement["wm"].Attributes["nRotate"].Value);
                    }

                    if (xdl.DocumentElement["wm"].HasAttribute("nPos"))
                    {
                        btnInfo.WMINFO.Pos = Convert.ToInt32(xdl.DocumentElement["wm"].Attributes["nPos"].Value);
                    }

                    if (xdl.DocumentElement["wm"].HasAttribute("color_R"))
                    {
                        btnInfo.WMINFO.Color_R = Convert.ToByte(xdl.DocumentElement["wm"].Attributes["color_R"].Value);
                    }

                    if (xdl.DocumentElement["wm"].HasAttribute("color_G"))
                    {
                        btnInfo.WMINFO.Color_G = Convert.ToByte(xdl.DocumentElement["wm"].Attributes["color_G"].Value);
                    }

                    if (xdl.DocumentElement["wm"].HasAttribute("color_B"))
                    {
                        btnInfo.WMINFO.Color_B = Convert.ToByte(xdl.DocumentElement["wm"].Attributes["color_B"].Value);
                    }

                    if (xdl.DocumentElement["wm"].HasAttribute("color"))
                    {
                        btnInfo.WMINFO.Color = xdl.DocumentElement["wm"].Attributes["color"].Value;
                    }

                    if (xdl.DocumentElement["wm"].HasAttribute("opacity"))
                    {
                        btnInfo.WMINFO.nOpacity = Convert.ToInt32(xdl.DocumentElement["wm"].Attributes["opacity"].Value);
                    }

                    if (xdl.DocumentElement["wm"].HasAttribute("timewater"))
                    {
                        btnInfo.WMINFO.bRightDownWater = Convert.ToBoolean(xdl.DocumentElement["wm"].Attributes["timewater"].Value);
                    }
                }

            }
            catch (Exception)
            {
                
            }

            //模式
            if (xdl.DocumentElement["Model"] != null)
            {
                if (xdl.DocumentElement["Model"].HasAttribute("value"))
                {
                    // Model and IsShowTray match the elements SaveOpenModelXML writes; saveXML
                    // does not write them.
                    btnInfo._bOpenModel = Convert.ToBoolean(xdl.DocumentElement["Model"].Attributes["value"].Value);
                }
            }

            //透明传图
            if (xdl.DocumentElement["IsShowTray"] != null)
            {
                if (xdl.DocumentElement["IsShowTray"].HasAttribute("value"))
                {
                    // IsShowTray without a value attribute gives false; without the element,
                    // _bIsShowTray keeps its default.
                    btnInfo._bIsShowTray = Convert.ToBoolean(xdl.DocumentElement["IsShowTray"].Attributes["value"].Value);
                }
                else
                {
                    btnInfo._bIsShowTray = false;
                }
                
            }

            // 小结果框模式
            if (xdl.DocumentElement["Model"] != null)
            {
                if (xdl.DocumentElement["Model"].HasAttribute("value"))
                {
                    btnInfo.bResult = Convert.ToBoolean(xdl.DocumentElement["Model"].Attributes["value"].Value);
                }
            }

            #endregion

            // Each call returns a new ButtonInfo, and nothing in GetPlanInfo writes to g_main.
            return  btnInfo;
            
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        public static void saveXML()
        {
            // saveXML only overwrites an existing file at strLastSettingXMLPath; when that file is
            // absent it returns without creating one.
            string strLastSettingPath = XMLHelper.strLastSettingXMLPath;
            if (!File.Exists(strLastSettingPath))
            {
                return;
            }

            // The whole save runs in one try. Any exception before Save, such as a null LI.Pwd
            // reaching Encoding.UTF8.GetBytes, abandons the write and leaves the previous file on
            // disk unchanged.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                //创建类型声明节点  
                XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "GB2312", null);
                // XmlDocument.Save writes the file in the encoding named by this declaration, so
                // the output is GB2312-encoded.
                xmlDoc.AppendChild(node);
                //创建根节点  
                XmlElement root = xmlDoc.CreateElement("LastSetting");
                // The document is rebuilt from scratch, so the saved file holds only the elements
                // appended below. Elements that GetPlanInfo also reads, such as State, CapName,
                // Icon, CapTips, FunType, Model and IsShowTray, are not written here.
                xmlDoc.AppendChild(root);

                //保存 TabControl 状态
                XmlElement tabEle = xmlDoc.CreateElement("TabControl");
                // GlobalHelper.g_main is read without a null check, so it must be set before
                // saveXML is called. Values are written with ToString and read back in GetPlanInfo
                // with the matching Convert call.
                tabEle.SetAttribute("TabSelect", GlobalHelper.g_main.CurSelectTab.ToString());
                root.AppendChild(tabEle);

                //保存选择的高拍方式
                XmlElement devEle = xmlDoc.CreateElement("Dev");
                devEle.SetAttribute("PhotoModel", GlobalHelper.g_main.DVI.PhotoModel.ToString());
                root.AppendChild(devEle);


                //保存左侧相关信息
                XmlElement leftEle = xmlDoc.CreateElement("LeftBordInfo");
                // The LeftBordInfo element is filled from g_main.LeftBorderInfo, and GetPlanInfo
                // reads its integers back into LBI.
                leftEle.SetAttribute("skew", GlobalHelper.g_main.LeftBorderInfo.Skew.ToString());
                leftEle.SetAttribute("captureStyle", GlobalHelper.g_main.LeftBorderInfo.CaptureStyle.ToString());
                leftEle.SetAttribute("exp", GlobalHelper.g_main.LeftBorderInfo.Exp.ToString());
                leftEle.SetAttribute("captureSize", GlobalHelper.g_main.LeftBorderInfo.CaptureSize.ToString());
                leftEle.SetAttribute("subOff", GlobalHelper.g_main.LeftBorderInfo.bSubIsOn.ToString());
                leftEle.SetAttribute("IsLeftBoardOpen", GlobalHelper.g_main.LeftBorderInfo.IsLeftBoardOpen.ToString());

                leftEle.SetAttribute("AutoArea_Top", GlobalHelper.g_main.AutoArea_Top.ToString());
                leftEle.SetAttribute("AutoArea_Left", GlobalHelper.g_main.AutoArea_Left.ToString());
                leftEle.SetAttribute("AutoArea_Width", GlobalHelper.g_main.AutoArea_Width.ToString());
                leftEle.SetAttribute("AutoArea_Height", GlobalHelper.g_main.AutoArea_Height.ToString());

                root.AppendChild(leftEle);

                XmlElement rightEle = xmlDoc.CreateElement("RightBordInfo");
                rightEle.SetAttribute("IsOpenRight", GlobalHelper.g_main.isOpenRight.ToString());               
                root.AppendChild(rightEle);

                //保存融合状态
                XmlElement mergeEle = xmlDoc.CreateElement("Merger");
                mergeEle.SetAttribute("CaptureType", GlobalHelper.g_main.MI.CaptureType.ToString());
                mergeEle.SetAttribute("Sec", GlobalHelper.g_main.MI.Sec.ToString());
                mergeEle.SetAttribute("Sensitivity", GlobalHelper.g_main.MI.Sensitivity.ToString());
                mergeEle.SetAttribute("OpenAF", GlobalHelper.g_main.MI.OpenAF.ToString());
                mergeEle.SetAttribute("MergerType", GlobalHelper.g_main.MI.MergerType.ToString());
                mergeEle.SetAttribute("FileMergerType", GlobalHelper.g_main.MI.FileMergeType.ToString());
                root.AppendChild(mergeEle);

                //文件文件保存状态
                XmlElement saveEle = xmlDoc.CreateElement("SaveFile");
                // A null Folder or Prefix throws and skips the remaining SaveFile attributes. The
                // element is still appended with only the attributes written before the failure.
                try
                {
                    // Folder and Prefix come first, so a null in either one also drops Barcode,
                    // SN, Data and SaveByPlan. GetPlanInfo then loads SpecialControl for the three
                    // numeric ones, and SaveByPlan keeps its default.
                    saveEle.SetAttribute("Folder", GlobalHelper.g_main.SI.Folder.ToString());
                    saveEle.SetAttribute("Proix", GlobalHelper.g_main.SI.Prefix.ToString());
                    saveEle.SetAttribute("Barcode", GlobalHelper.g_main.SI.Barcode.ToString());
                    saveEle.SetAttribute("SN", GlobalHelper.g_main.SI.SN.ToString());
                    saveEle.SetAttribute("Data", GlobalHelper.g_main.SI.Data.ToString());
                    saveEle.SetAttribute("SaveByPlan", GlobalHelper.g_main.SI.SaveByPlan.ToString());
                }
                catch (Exception)
                {
                }
             
                root.AppendChild(saveEle);

                //识别状态
                XmlElement RIEle = xmlDoc.CreateElement("RI");
                RIEle.SetAttribute("RcoType", GlobalHelper.g_main.RI.RcoType.ToString());
                RIEle.SetAttribute("PassportType", GlobalHelper.g_main.RI.PassportType.ToString());
                RIEle.SetAttribute("OcrType", GlobalHelper.g_main.RI.OcrType.ToString());
                RIEle.SetAttribute("IsOpenResult", GlobalHelper.g_main.RI.IsOpenResult.ToString());
                root.AppendChild(RIEle);

                //图形处理
                XmlElement ImgProEle = xmlDoc.CreateElement("ImgPro");
                ImgProEle.SetAttribute("Type", GlobalHelper.g_main.IPI.Type.ToString());
                ImgProEle.SetAttribute("Format", GlobalHelper.g_main.IPI.Format.ToString());
                ImgProEle.SetAttribute("JPGP", GlobalHelper.g_main.IPI.JpgP.ToString());
                ImgProEle.SetAttribute("Word", GlobalHelper.g_main.IPI.Word.ToString());
                ImgProEle.SetAttribute("Font", GlobalHelper.g_main.IPI.Font.ToString());
                ImgProEle.SetAttribute("Bk", GlobalHelper.g_main.IPI.Bk.ToString());
                ImgProEle.SetAttribute("Noisy", GlobalHelper.g_main.IPI.Noisy.ToString());
                ImgProEle.SetAttribute("Distort", GlobalHelper.g_main.IPI.Distort.ToString());
                ImgProEle.SetAttribute("FontHV", GlobalHelper.g_main.IPI.FontHV.ToString());
                ImgProEle.SetAttribute("AdjustSkew", GlobalHelper.g_main.IPI.AdjustSkew.ToString());
                ImgProEle.SetAttribute("WM", GlobalHelper.g_main.IPI.WM.ToString());
                ImgProEle.SetAttribute("PDFP", GlobalHelper.g_main.IPI.PDFP.ToString());

                root.AppendChild(ImgProEle);

                
                //多景拍位置
                XmlElement viaMEle = xmlDoc.CreateElement("ViaMeger");
                // The resolution pair written below is the one GetPlanInfo reads back inside its
                // own try blocks as SolutionWidth and SolutionHeight.
                viaMEle.SetAttribute("IsMeger", GlobalHelper.g_main.VI.IsMerge.ToString());
                viaMEle.SetAttribute("PosType", GlobalHelper.g_main.VI.PosType.ToString());
                viaMEle.SetAttribute("X", GlobalHelper.g_main.VI.X.ToString());
                viaMEle.SetAttribute("Y", GlobalHelper.g_main.VI.Y.ToString());
                viaMEle.SetAttribute("Width", GlobalHelper.g_main.VI.Width.ToString());
                viaMEle.SetAttribute("Height", GlobalHelper.g_main.VI.Height.ToString());


                viaMEle.SetAttribute("SolutionWidth", GlobalHelper.g_main.VI.nResolutionWidth.ToString());
                viaMEle.SetAttribute("SolutionHeight", GlobalHelper.g_main.VI.nResolutionHeight.ToString());


                root.AppendChild(viaMEle);

                ////保存系统设置状态
                XmlElement syssetEle = xmlDoc.CreateElement("VCSI");
                syssetEle.SetAttribute("FloatTime", GlobalHelper.g_main.CSI.nTrayHideTime.ToString());
                syssetEle.SetAttribute("deploy", GlobalHelper.g_main.CSI.bHighProfile.ToString());
                syssetEle.SetAttribute("Sound", GlobalHelper.g_main.CSI.bOpenSound.ToString());
                syssetEle.SetAttribute("CapTip", GlobalHelper.g_main.CSI.bCaptureTip.ToString());
                syssetEle.SetAttribute("ShowModel", GlobalHelper.g_main.CSI.bShowModel.ToString());
                syssetEle.SetAttribute("ExitWay", GlobalHelper.g_main.CSI.bExitWay.ToString());
                root.AppendChild(syssetEle);

                //保存文档管理地址
                XmlElement LoginEle = xmlDoc.CreateElement("Cloud");
                // URL and User are written as plain text; only the password is protected.
                LoginEle.SetAttribute("URL", GlobalHelper.g_main.LI.Url);
                LoginEle.SetAttribute("User", GlobalHelper.g_main.LI.User);
                // The password is written encrypted for the current Windows user (DPAPI), in base64.
                LoginEle.SetAttribute("Password", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(GlobalHelper.g_main.LI.Pwd), null, DataProtectionScope.CurrentUser)));
                root.AppendChild(LoginEle);

                //保存上次选择的文件夹
                XmlElement ImgFolder = xmlDoc.CreateElement("Folder");
                ImgFolder.SetAttribute("name", GlobalHelper.strSaveImgFolder);
                root.AppendChild(ImgFolder);

                //水印属性
                XmlElement wmEle = xmlDoc.CreateElement("wm");
                wmEle.SetAttribute("bIsWater", GlobalHelper.g_main.WMINFO.bIsWaterMark.ToString());
                // Text, Font and Color are converted with ToString, so a null in any of them
                // throws and, through the outer catch, cancels the whole save. bIsWater and
                // timewater are written as True or False.
                wmEle.SetAttribute("strWaterWord", GlobalHelper.g_main.WMINFO.Text.ToString());
                wmEle.SetAttribute("strFontFamily", GlobalHelper.g_main.WMINFO.Font.ToString());
                wmEle.SetAttribute("nRotate", GlobalHelper.g_main.WMINFO.Rotate.ToString());
                wmEle.SetAttribute("nPos", GlobalHelper.g_main.WMINFO.Pos.ToString());                
                wmEle.SetAttribute("color", GlobalHelper.g_main.WMINFO.Color.ToString());
                wmEle.SetAttribute("opacity", GlobalHelper.g_main.WMINFO.nOpacity.ToString());
                wmEle.SetAttribute("color_R", GlobalHelper.g_main.WMINFO.Color_R.ToString());
                wmEle.SetAttribute("color_G", GlobalHelper.g_main.WMINFO.Color_G.ToString());
                wmEle.SetAttribute("color_B", GlobalHelper.g_main.WMINFO.Color_B.ToString());
                wmEle.SetAttribute("timewater", GlobalHelper.g_main.WMINFO.bRightDownWater.ToString()); ;
                root.AppendChild(wmEle);
                


               
                // Save replaces the existing file at strLastSettingPath. It is reached only if
                // every element above was built without an exception.
                xmlDoc.Save(strLastSettingPath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 设置所有方案使能状态
        /// </summary>
        public static void  saveSelPlans()
        {
            // Rewrites the selection flags in every plan file in strPlanXMLFolderPath from
            // g_main.SelBTI. A plan whose State ID equals a selected entry's ID becomes isSelected
            // true with that entry's nIsSelectedID, and every other plan with a State becomes
            // false and 0. A missing folder returns without changes.
            string strPlanXMLFolderPath = XMLHelper.strPlanXMLFolderPath;
            if (!Directory.Exists(strPlanXMLFolderPath))
            {
                return;
            }
            

            DirectoryInfo directoryInfo = new DirectoryInfo(strPlanXMLFolderPath);
            XmlDocument xmlDoc = null;
            // Only files matching *.xml in the top folder are visited. A Load failure on any of
            // them is not caught and stops the remaining files from being processed.
            foreach (FileInfo fileItem in directoryInfo.GetFiles("*.xml"))
            {
                // A new document is created for each file, so no nodes carry over between plans.
                xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileItem.FullName);

                // A plan without State has no ID to select it by: it is left as it is.
                if (xmlDoc.DocumentElement["State"] == null)
                {
                    continue;
                }

                // Reset first so that a plan no longer in SelBTI ends up deselected; SetAttribute
                // adds an attribute the file lacks.
                xmlDoc.DocumentElement["State"].SetAttribute("isSelected", "false");
                xmlDoc.DocumentElement["State"].SetAttribute("nSelectedID", "0");

                // SelBTI is read without a null check, so g_main must hold a list even when
                // nothing is selected. With zero entries the loop is skipped and only the reset
                // values are saved below.
                if (GlobalHelper.g_main.SelBTI.Count  > 0)
                {
                    foreach (ButtonInfo selItem in GlobalHelper.g_main.SelBTI)
                    {

                        try
                        {
                            // A State without a numeric ID throws here, and the catch then marks
                            // the plan as unselected. When several entries share one ID, the last
                            // match sets nSelectedID: entries with ID 3 and nIsSelectedID 1, then
                            // ID 3 and nIsSelectedID 2, leave a plan with ID 3 at nSelectedID 2.
                            if (Convert.ToInt32(xmlDoc.DocumentElement["State"].Attributes["ID"].Value) == selItem.ID)
                            {
                                // Assigning through Attributes[...].Value relies on the reset
                                // above having created both attributes; without it, a file lacking
                                // them would return null here.
                                xmlDoc.DocumentElement["State"].Attributes["isSelected"].Value = "true";
                                xmlDoc.DocumentElement["State"].Attributes["nSelectedID"].Value = selItem.nIsSelectedID.ToString();
                            }
                        }
                        catch (Exception)
                        {
                            xmlDoc.DocumentElement["State"].Attributes["isSelected"].Value = "false";
                        }
                        finally
                        {
                            // The file is saved after each compared entry, whether or not it
                            // matched.
                            xmlDoc.Save(fileItem.FullName);
                        }
                    }
                }
                // This last save covers the case with no selected entries, where only the reset
                // flags need writing.
                xmlDoc.Save(fileItem.FullName);
            }
        }

        /// <summary>
        /// 交付模式保存文件
        /// </summary>
        public static void SaveOpenModelXML()
        {
            try
            {
                // Writes only g_main's Model and IsShowTray flags into
                // cfg\CamScan_cfg\OpenModel.xml under the application directory, replacing the
                // file each time. Any failure, such as a missing cfg\CamScan_cfg folder, is
                // swallowed and nothing is written.
                string strExePath = AppDomain.CurrentDomain.BaseDirectory;
                XmlDocument xmlDoc = new XmlDocument();
                //创建类型声明节点  
                XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "GB2312", null);
                xmlDoc.AppendChild(node);
                //创建根节点  
                XmlElement root = xmlDoc.CreateElement("LastSetting");
                xmlDoc.AppendChild(root);

                //保存模式状态
                XmlElement modelEle = xmlDoc.CreateElement("Model");
                // The root is named LastSetting, like the main settings file, and the element
                // names match those GetPlanInfo reads into _bOpenModel and _bIsShowTray.
                modelEle.SetAttribute("value", GlobalHelper.g_main._bOpenModel.ToString());
                root.AppendChild(modelEle);

                //透明传图
                XmlElement showTrayEle = xmlDoc.CreateElement("IsShowTray");
                showTrayEle.SetAttribute("value", GlobalHelper.g_main._bIsShowTray.ToString());
                root.AppendChild(showTrayEle);
                
                xmlDoc.Save(strExePath + "\\cfg\\CamScan_cfg\\OpenModel.xml");

                Console.Write(xmlDoc.OuterXml);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 读取设备分辨路
        /// </summary>
        /// <param name="xmlpath"></param>
        /// <returns></returns>
        public static List<DevResInfo>  ReadResolutionHelper(string xmlpath)
        {
            // Reads a device resolution table. The root must be an element named DevConfig, and
            // each of its children is one device. Nothing is caught, so a missing file, a
            // different root name or a malformed entry throws to the caller.
            List<DevResInfo> devResInfos = new List<DevResInfo>();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlpath);
            // SelectSingleNode("DevConfig") on the document matches only a root element with that
            // name; any other root yields null, and the loop below then throws.
            XmlNode xn = xmlDoc.SelectSingleNode("DevConfig");
            foreach (XmlNode xmlnode in xn.ChildNodes)
            {
                DevResInfo  devResInfo = new DevResInfo();
                // Every child of DevConfig must be an element, because the cast throws for other
                // node kinds such as an XML comment. Insignificant whitespace is not kept as nodes
                // by default, so formatting whitespace does not count.
                XmlElement xe = (XmlElement)xmlnode;
                XmlNodeList xnList = xe.ChildNodes;
                // Fields are taken by position, not by name: the first five child nodes are VID,
                // PID, width, height and type. For example, an entry whose children hold "1234",
                // "5678", "1920", "1080" and "A" gives Dev_Width 1920 and Dev_Height 1080. With
                // fewer than five children, Item returns null and the access throws.
                devResInfo.Dev_VID = xnList.Item(0).InnerText;
                devResInfo.Dev_PID = xnList.Item(1).InnerText;
                // Width and height must be integer text; anything else throws FormatException and
                // aborts the whole list.
                devResInfo.Dev_Width = Convert.ToInt32(xnList.Item(2).InnerText);
                devResInfo.Dev_Height = Convert.ToInt32(xnList.Item(3).InnerText);
                devResInfo.Dev_Type = xnList.Item(4).InnerText;

                devResInfos.Add(devResInfo);
            }

            // The list follows the document order of the DevConfig children and is empty when
            // DevConfig has none.
            return devResInfos;
        }
    }
}
