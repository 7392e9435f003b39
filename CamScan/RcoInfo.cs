namespace VelraDex
{
    /// <summary>
    /// 识别信息: RcoType 0 ID card, 2 barcode; IsOpenResult 1 opens the result file.
    /// </summary>
    public class RcoInfo
    {
        public int RcoType { get; set; }
        public int PassportType { get; set; }
        public int OcrType { get; set; }
        public int IsOpenResult { get; set; }
    }
}
