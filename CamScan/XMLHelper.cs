using System;
using System.Xml;

namespace VelraDex
{
    // Soft-info file (strSoftInfoXMLPath): one element per field, the value as its text. A missing
    // element leaves the field null. Soft_WindowsIcon is relative to the program folder.
    //   <SoftInfo>
    //     <Soft_Name1>中文标题前半</Soft_Name1>
    //     <Soft_Name2>中文标题后半</Soft_Name2>
    //     <Soft_Name1_En>English title, first part</Soft_Name1_En>
    //     <Soft_Name2_En>English title, second part</Soft_Name2_En>
    //     <Soft_WindowsIcon>CamScan_ico.ico</Soft_WindowsIcon>
    //   </SoftInfo>
    /// <summary>
    /// The soft-info file read into si, and the paths of the settings and plan files, all under
    /// the program folder's cfg\.
    /// </summary>
    public class XMLHelper
    {
        public static string strSoftInfoXMLPath = AppDomain.CurrentDomain.BaseDirectory + "cfg\\CamScan_cfg\\SoftInfo.xml";
        public static string strLastSettingXMLPath = AppDomain.CurrentDomain.BaseDirectory + "cfg\\CamScan_cfg\\LastSetting.xml";
        public static string strDefaultXMLPath = AppDomain.CurrentDomain.BaseDirectory + "cfg\\CamScan_cfg\\Default.xml";
        public static string strCustomXMLPath = AppDomain.CurrentDomain.BaseDirectory + "cfg\\CamScan_cfg\\Custom.xml";
        /// <summary>
        /// No trailing backslash: callers add "\\" + file name.
        /// </summary>
        public static string strPlanXMLFolderPath = AppDomain.CurrentDomain.BaseDirectory + "cfg\\PlanInfo";

        public static SoftInfo si = new SoftInfo();

        /// <summary>
        /// Reads the soft-info file into a new si. A missing or malformed file throws to the caller.
        /// </summary>
        public static void ReadXML(string path)
        {
            XmlDocument xdl = new XmlDocument();
            xdl.XmlResolver = null;
            xdl.Load(path);

            SoftInfo info = new SoftInfo();
            info.Soft_Name1 = ReadText(xdl, "Soft_Name1");
            info.Soft_Name2 = ReadText(xdl, "Soft_Name2");
            info.Soft_Name1_En = ReadText(xdl, "Soft_Name1_En");
            info.Soft_Name2_En = ReadText(xdl, "Soft_Name2_En");
            info.Soft_WindowsIcon = ReadText(xdl, "Soft_WindowsIcon");
            si = info;
        }

        private static string ReadText(XmlDocument xdl, string name)
        {
            if (xdl.DocumentElement[name] == null)
            {
                return null;
            }
            return xdl.DocumentElement[name].InnerText;
        }
    }

    /// <summary>
    /// 软件信息: the window titles in Chinese and English and the window icon.
    /// </summary>
    public class SoftInfo
    {
        public string Soft_Name1 { get; set; }
        public string Soft_Name2 { get; set; }
        public string Soft_Name1_En { get; set; }
        public string Soft_Name2_En { get; set; }
        public string Soft_WindowsIcon { get; set; }
    }
}
