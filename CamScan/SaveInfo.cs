using System;

namespace VelraDex
{
    /// <summary>
    /// 存档信息. Folder starts as the user's Documents folder and Prefix as "IMG_"; Barcode, SN,
    /// Data and SaveByPlan are 0 (off) or 1 (on).
    /// </summary>
    public class SaveInfo
    {
        private string _folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        public string Folder { get { return _folder; } set { _folder = value; } }

        private string _prefix = "IMG_";
        public string Prefix { get { return _prefix; } set { _prefix = value; } }

        public int Barcode { get; set; }
        public int SN { get; set; }
        public int Data { get; set; }
        public int SaveByPlan { get; set; }
    }
}
