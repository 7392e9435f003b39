namespace VelraDex
{
    /// <summary>
    /// 系统设置: float-tray hide time, high profile, capture sound, capture tip, show model and
    /// exit way.
    /// </summary>
    public class CSystemSetInfo
    {
        public int nTrayHideTime { get; set; }
        public bool bHighProfile { get; set; }
        public bool bOpenSound { get; set; }
        public bool bCaptureTip { get; set; }
        public bool bShowModel { get; set; }
        public bool bExitWay { get; set; }
    }
}
