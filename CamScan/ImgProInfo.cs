namespace VelraDex
{
    /// <summary>
    /// 图像处理信息. Format is the index into the file-format list (4 is PDF); JpgP is the JPEG
    /// quality handed to the camera.
    /// </summary>
    public class ImgProInfo
    {
        public int Type { get; set; }
        public int Format { get; set; }
        public int JpgP { get; set; }
        public int Word { get; set; }
        public int Font { get; set; }
        public int Bk { get; set; }
        public bool Noisy { get; set; }
        public int Distort { get; set; }
        public int FontHV { get; set; }
        public int AdjustSkew { get; set; }
        public int WM { get; set; }
        public int PDFP { get; set; }
    }
}
