namespace VelraDex
{
    /// <summary>
    /// 拼接信息. Starts at the values wPlan.ReadPlanXML falls back to: CaptureType 0 (0 auto,
    /// 1 timed), Sec 5, OpenAF 0, MergerType 1, FileMergeType 0 (0 none, 1 PDF, 2 TIF).
    /// </summary>
    public class MergerInfo
    {
        public int CaptureType { get; set; }

        private int _sec = 5;
        public int Sec { get { return _sec; } set { _sec = value; } }

        public int Sensitivity { get; set; }
        public int OpenAF { get; set; }

        private int _mergerType = 1;
        public int MergerType { get { return _mergerType; } set { _mergerType = value; } }

        public int FileMergeType { get; set; }
    }
}
