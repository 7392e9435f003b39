namespace VelraDex
{
    /// <summary>
    /// Bundles the settings of one capture; it holds the objects given, not copies.
    /// </summary>
    public class ImageProcessInfo
    {
        public LeftBordInfo LeftBordInformation { get; set; }
        public ImgProInfo ImageInformation { get; set; }
        public MergerInfo MergeInformation { get; set; }
        public VMInfo ViceVideoInfo { get; set; }
        public SaveInfo SaveInformation { get; set; }
        public WMInfo WaterMark { get; set; }
        public RcoInfo RcoInformation { get; set; }
        public DevInfo DVI { get; set; }
        /// <summary>
        /// 0：自动裁切   1：照片处理
        /// </summary>
        public int CaptureFunctionType { get; set; }
    }
}
