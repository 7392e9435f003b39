using System;
using System.Collections.Generic;
using System.IO;
using CamScan_Language;
using VelraDex;
using VelraDex.Helper;
using Xunit;

namespace CamScan.Tests
{
    // Jobs 21 and 22: PlanXMLHelper.GetPlanInfo and ReadResolutionHelper.
    public class PlanXMLHelperTests : TempDir
    {
        /// <summary>
        /// Snapshots of the shared statics and HOME, taken before any test changes them, so Dispose
        /// can put them back for the next test class.
        /// </summary>
        private readonly string language = Common.CurrentLanguageFile;
        private readonly bool independent = GlobalHelper.g_isIndependent;
        private readonly string fileSavePath = GlobalHelper.g_FileSavePath;
        private readonly string home = Environment.GetEnvironmentVariable("HOME");

        public PlanXMLHelperTests()
        {
            // On Linux the Documents folder is $HOME/Documents when it exists: give the save-folder
            // fallback a real folder to land on.
            Directory.CreateDirectory(Path.Combine(Dir, "home", "Documents"));
            // MyDocuments now resolves under the test folder, so the Documents fallback never
            // touches the real home.
            Environment.SetEnvironmentVariable("HOME", Path.Combine(Dir, "home"));
        }

        public override void Dispose()
        {
            // Restored before base.Dispose removes the folder, so no later test sees this test's
            // language, save path or a HOME that no longer exists.
            Common.CurrentLanguageFile = language;
            GlobalHelper.g_isIndependent = independent;
            GlobalHelper.g_FileSavePath = fileSavePath;
            Environment.SetEnvironmentVariable("HOME", home);
            base.Dispose();
        }

        /// <summary>
        /// {FOLDER} is replaced by WritePlan. The icon file is deliberately absent so the default
        /// picture is used.
        /// </summary>
        private const string FullPlan = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Plan>
  <TabControl TabSelect=""2""/>
  <State ID=""7"" isSelected=""True"" nSelectedID=""3""/>
  <Tray isSelected=""false""/>
  <CapName CN=""身份证"" EN=""ID card""/>
  <Icon path=""no-such-icon.png""/>
  <CapTips CN=""放入证件"" EN=""Place the card""/>
  <FunType id=""2""/>
  <Dev PhotoModel=""1""/>
  <LeftBordInfo skew=""1"" captureStyle=""2"" exp=""3"" captureSize=""4"" subOff=""True"" IsLeftBoardOpen=""True""
                AutoArea_Top=""10"" AutoArea_Left=""20"" AutoArea_Width=""300"" AutoArea_Height=""200""/>
  <RightBordInfo IsOpenRight=""True""/>
  <Merger CaptureType=""1"" Sec=""3"" Sensitivity=""4"" OpenAF=""1"" MergerType=""0"" FileMergerType=""2""/>
  <SaveFile Folder=""{FOLDER}"" Proix=""DOC_"" Barcode=""1"" SN=""1"" Data=""0"" SaveByPlan=""1""/>
  <RI RcoType=""2"" PassportType=""1"" OcrType=""3"" IsOpenResult=""1""/>
  <ImgPro Type=""1"" Format=""4"" JPGP=""80"" Word=""1"" Font=""2"" Bk=""1"" Noisy=""True"" Distort=""1"" FontHV=""1"" AdjustSkew=""1"" WM=""1"" PDFP=""90""/>
  <ViaMeger IsMeger=""False"" PosType=""2"" X=""10"" Y=""20"" Width=""300"" Height=""200"" SolutionWidth=""1920"" SolutionHeight=""1080""/>
  <VCSI FloatTime=""5"" deploy=""True"" Sound=""True"" CapTip=""True"" ShowModel=""True"" ExitWay=""True""/>
  <Cloud URL=""http://docs"" User=""u"" Password=""p""/>
  <Folder name=""x""/>
  <wm bIsWater=""True"" strWaterWord=""W"" strFontFamily=""Arial"" nRotate=""45"" nPos=""2"" color_R=""1"" color_G=""2"" color_B=""3"" color=""00FF00"" timewater=""True""/>
  <Model value=""False""/>
  <IsShowTray value=""True""/>
</Plan>";

        /// <summary>
        /// The folder goes into the XML attribute unescaped, so it must not contain quotes, &amp;
        /// or &lt;. Each call overwrites the same plan.xml.
        /// </summary>
        private string WritePlan(string folder)
        {
            return Write("plan.xml", FullPlan.Replace("{FOLDER}", folder));
        }

        [Fact]
        public void GetPlanInfo_ReadsEverySection()
        {
            // The CN dictionary makes EffectName and EffectTips take the CN attributes.
            Common.CurrentLanguageFile = "Dictionary_Language_CN.xaml";
            // With the independent flag set and the plan's folder existing (Dir), the plan's own
            // folder is kept.
            GlobalHelper.g_isIndependent = true;
            string path = WritePlan(Dir);

            ButtonInfo b = PlanXMLHelper.GetPlanInfo(path);

            Assert.Equal(path, b.strXMLPath);
            Assert.Equal(2, b.CurSelectTab);
            Assert.Equal((7, 3, true), (b.ID, b.nIsSelectedID, b.IsSelected));
            Assert.Equal(("身份证", "ID card", "身份证"), (b.Name_CN, b.Name_EN, b.EffectName));
            Assert.Equal(("放入证件", "Place the card", "放入证件"), (b.Tips_CN, b.Tips_EN, b.EffectTips));
            Assert.Equal(2, b.FunType);
            Assert.Equal(1, b.DI.PhotoModel);
            Assert.Equal((1, 2, 3, 4, true, true), (b.LBI.Skew, b.LBI.CaptureStyle, b.LBI.Exp, b.LBI.CaptureSize, b.LBI.bSubIsOn, b.LBI.IsLeftBoardOpen));
            // The AutoArea values are read as doubles, so the tuple compares 10d, not 10.
            Assert.Equal((10d, 20d, 300d, 200d), (b.AutoArea_Top, b.AutoArea_Left, b.AutoArea_Width, b.AutoArea_Height));
            Assert.True(b.isOpenRight);
            Assert.Equal((1, 3, 4, 1, 0, 2), (b.MI.CaptureType, b.MI.Sec, b.MI.Sensitivity, b.MI.OpenAF, b.MI.MergerType, b.MI.FileMergeType));
            Assert.Equal((Dir, "DOC_", 1, 1, 0, 1), (b.SI.Folder, b.SI.Prefix, b.SI.Barcode, b.SI.SN, b.SI.Data, b.SI.SaveByPlan));
            Assert.Equal((2, 1, 3, 1), (b.RI.RcoType, b.RI.PassportType, b.RI.OcrType, b.RI.IsOpenResult));
            Assert.Equal((1, 4, 80, 1, 2, 1), (b.IPI.Type, b.IPI.Format, b.IPI.JpgP, b.IPI.Word, b.IPI.Font, b.IPI.Bk));
            Assert.Equal((true, 1, 1, 1, 1, 90), (b.IPI.Noisy, b.IPI.Distort, b.IPI.FontHV, b.IPI.AdjustSkew, b.IPI.WM, b.IPI.PDFP));
            Assert.Equal((false, 2, 10d, 20d, 300d, 200d, 1920, 1080), (b.VI.IsMerge, b.VI.PosType, b.VI.X, b.VI.Y, b.VI.Width, b.VI.Height, b.VI.nResolutionWidth, b.VI.nResolutionHeight));
            Assert.Equal((5, true, true, true, true, true), (b.CSI.nTrayHideTime, b.CSI.bHighProfile, b.CSI.bOpenSound, b.CSI.bCaptureTip, b.CSI.bShowModel, b.CSI.bExitWay));
            Assert.Equal(("http://docs", "u", "p"), (b.LI.Url, b.LI.User, b.LI.Pwd));
            Assert.Equal((true, "W", "Arial", 45, 2), (b.WMINFO.bIsWaterMark, b.WMINFO.Text, b.WMINFO.Font, b.WMINFO.Rotate, b.WMINFO.Pos));
            Assert.Equal(((byte)1, (byte)2, (byte)3, "00FF00", true), (b.WMINFO.Color_R, b.WMINFO.Color_G, b.WMINFO.Color_B, b.WMINFO.Color, b.WMINFO.bRightDownWater));
            Assert.Equal((false, false, true), (b._bOpenModel, b.bResult, b._bIsShowTray));
            // An icon that is not in PlanImgs falls back to the default picture.
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory + "\\PlanImgs\\capDefault.png", b.Path);
        }

        [Fact]
        public void GetPlanInfo_SectionsWithoutAttributes_FallBack()
        {
            // No language is set, but CapName and CapTips lack EN, so the fallbacks apply in
            // either language.
            string path = Write("empty.xml", @"<Plan><State/><CapName CN=""名""/><Icon/><CapTips CN=""提示""/><FunType/><Dev/>
<LeftBordInfo/><Merger/><SaveFile/><RI/><ImgPro/></Plan>");

            ButtonInfo b = PlanXMLHelper.GetPlanInfo(path);

            // Pins the sentinel's value so that a change to SpecialControl fails here and not in
            // every assertion below.
            const int S = GlobalHelper.SpecialControl;
            Assert.Equal(-1000, S);
            Assert.Equal((S, S), (b.FunType, b.DI.PhotoModel));
            Assert.Equal((S, S, S, S), (b.LBI.Skew, b.LBI.CaptureStyle, b.LBI.Exp, b.LBI.CaptureSize));
            Assert.Equal((S, S, S, S, S, S), (b.MI.CaptureType, b.MI.Sec, b.MI.Sensitivity, b.MI.OpenAF, b.MI.MergerType, b.MI.FileMergeType));
            Assert.Equal((S, S, S), (b.SI.Barcode, b.SI.SN, b.SI.Data));
            Assert.Equal((S, S, S), (b.RI.RcoType, b.RI.PassportType, b.RI.OcrType));
            Assert.Equal((S, S, S, S, S, S, S), (b.IPI.Type, b.IPI.Format, b.IPI.JpgP, b.IPI.Word, b.IPI.Font, b.IPI.Bk, b.IPI.Distort));
            Assert.Equal((S, S), (b.IPI.FontHV, b.IPI.AdjustSkew));
            // WM alone falls back to 0; State without attributes is ID 0, unselected.
            Assert.Equal(0, b.IPI.WM);
            Assert.Equal((0, 0, false), (b.ID, b.nIsSelectedID, b.IsSelected));
            // A name or tip needs both CN and EN: the name falls back to "Capture", the tip to the
            // unread English tip.
            Assert.Equal("Capture", b.EffectName);
            // EffectTips takes the English tip, which was never read, so it stays null.
            Assert.Null(b.EffectTips);
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory + "\\PlanImgs\\capDefault.png", b.Path);
            // No ViaMeger: the second camera's picture is merged.
            Assert.True(b.VI.IsMerge);
        }

        [Fact]
        public void GetPlanInfo_EnglishLanguage_TakesEnglishNameAndTip()
        {
            Common.CurrentLanguageFile = "Dictionary_Language_EN.xaml";

            ButtonInfo b = PlanXMLHelper.GetPlanInfo(WritePlan(Dir));

            Assert.Equal("ID card", b.EffectName);
            Assert.Equal("Place the card", b.EffectTips);
        }

        /// <summary>
        /// Row one has no independent flag, so the existing global folder wins even though the plan
        /// folder is missing. Row two has the flag set and no plan folder, so Documents is used.
        /// </summary>
        [Theory]
        [InlineData(false, true, "global")]
        [InlineData(true, false, "documents")]
        public void GetPlanInfo_SaveFolder(bool isIndependent, bool planFolderExists, string expected)
        {
            string planFolder = Path.Combine(Dir, "plan-folder");
            string globalFolder = Path.Combine(Dir, "global-folder");
            Directory.CreateDirectory(globalFolder);
            if (planFolderExists)
            {
                Directory.CreateDirectory(planFolder);
            }
            GlobalHelper.g_isIndependent = isIndependent;
            GlobalHelper.g_FileSavePath = globalFolder;

            ButtonInfo b = PlanXMLHelper.GetPlanInfo(WritePlan(planFolder));

            // This resolves through the HOME set in the constructor. The Exists check makes sure
            // the expected path is the folder created there.
            string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            Assert.True(Directory.Exists(documents));
            Assert.Equal(expected == "global" ? globalFolder : documents, b.SI.Folder);
        }

        [Fact]
        public void ReadResolutionHelper_ReadsEachDevice()
        {
            // VID and PID stay strings, so leading zeros such as 0211 survive. Width and Height
            // come back as ints. List order follows document order.
            string path = Write("DevResInfo.xml", @"<?xml version=""1.0"" encoding=""utf-8""?>
<DevConfig>
  <Dev><VID>0AC8</VID><PID>3610</PID><Width>3264</Width><Height>2448</Height><Type>MJPG</Type></Dev>
  <Dev><VID>1B17</VID><PID>0211</PID><Width>640</Width><Height>480</Height><Type>YUY2</Type></Dev>
</DevConfig>");

            List<DevResInfo> list = PlanXMLHelper.ReadResolutionHelper(path);

            Assert.Equal(2, list.Count);
            Assert.Equal(("0AC8", "3610", 3264, 2448, "MJPG"), (list[0].Dev_VID, list[0].Dev_PID, list[0].Dev_Width, list[0].Dev_Height, list[0].Dev_Type));
            Assert.Equal(("1B17", "0211", 640, 480, "YUY2"), (list[1].Dev_VID, list[1].Dev_PID, list[1].Dev_Width, list[1].Dev_Height, list[1].Dev_Type));
        }

        [Fact]
        public void ReadResolutionHelper_OtherRoot_Throws()
        {
            // The reader looks under a DevConfig root. With any other root it throws
            // NullReferenceException instead of returning an empty list.
            string path = Write("bad.xml", "<Devices><Dev><VID>0AC8</VID></Dev></Devices>");

            Assert.Throws<NullReferenceException>(() => PlanXMLHelper.ReadResolutionHelper(path));
        }
    }
}
