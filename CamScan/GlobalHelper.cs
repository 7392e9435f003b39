using System.Windows.Controls;
using MToolkit.Controls.VideoManager;

namespace VelraDex
{
    /// <summary>
    /// State shared by the windows. Every field starts empty (null, 0, false); the main window
    /// and the windows it opens fill them in.
    /// </summary>
    public static class GlobalHelper
    {
        public static MainWindow g_main;

        public static VideoControllerWorkspace VideoControl;

        /// <summary>
        /// A plan field holding this value keeps the current global setting (as MainWindow.SpecialControl).
        /// </summary>
        public const int SpecialControl = -1000;

        /// <summary>
        /// 1: timed capture hands its pictures to the merge window first.
        /// </summary>
        public static int _MI_CheckedSelected;

        public static win_FloatTray _Wwin_FloatTray;

        /// <summary>
        /// 手动裁切画布 and 副摄像头画布 of the main window, and the second-camera box scale.
        /// </summary>
        public static Canvas _canvasSD;
        public static Canvas _canvasVcap;
        public static double _vcapWindowScale;

        /// <summary>
        /// Name of the plan button that started the capture; "" for the capture button.
        /// </summary>
        public static string _strCapBtnName;

        /// <summary>
        /// The global save folder a plan saves to outside independent mode.
        /// </summary>
        public static string g_FileSavePath;
        public static bool g_isIndependent;

        /// <summary>
        /// 上次选择的文件夹, written to the settings files.
        /// </summary>
        public static string strSaveImgFolder;

        /// <summary>
        /// The list entry being renamed.
        /// </summary>
        public static Photo RenamePhoto;
    }
}
