namespace VelraDex
{
    /// <summary>
    /// 副摄像头框: picture-in-picture or two files, the box's position type, place and size on
    /// the preview, and the second camera's resolution.
    /// </summary>
    public class VMInfo
    {
        public bool IsMerge { get; set; }
        public int PosType { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public int nResolutionWidth { get; set; }
        public int nResolutionHeight { get; set; }
    }
}
