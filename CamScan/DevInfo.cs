namespace VelraDex
{
    /// <summary>
    /// 设备信息: device and resolution indexes into their lists, and the photo model.
    /// </summary>
    public class DevInfo
    {
        public int CurDev { get; set; }
        public int CurRes { get; set; }
        public int PhotoModel { get; set; }
    }
}
