using System.Text;
using MToolkit.Controls.VideoManager.Models;
using MToolkit.Controls.VideoManager.SDK;

namespace VelraDex.Helper
{
    /// <summary>
    /// Each method passes straight through to GlobalHelper.VideoControl for the given device.
    /// </summary>
    public class SnapShotHelper
    {
        /// <summary>
        /// filePath comes in holding the target path; the picture is written there, its format
        /// taken from the extension, the JPEG quality from ImageInformation.JpgP and the processing
        /// mode (0 original photo, 1 document) from LeftBordInformation.CaptureSize. Returns 0 on
        /// success. The camera writes one file at the path it is given, so filePath keeps that path
        /// (a camera that writes several leaves them joined by ';').
        /// </summary>
        public static int SnapshotCapture(DeviceType dev, ImageProcessInfo imgInfo, StringBuilder filePath)
        {
            return GlobalHelper.VideoControl.SnapshotCapture(dev, filePath.ToString(), imgInfo.ImageInformation.JpgP, imgInfo.LeftBordInformation.CaptureSize);
        }

        /// <summary>
        /// 0 when the device is there and focused.
        /// </summary>
        public static int AutoFocus(DeviceType dev, int mode = 0)
        {
            return GlobalHelper.VideoControl.AutoFocus(dev, mode);
        }

        /// <summary>
        /// type 1 timed (value = seconds), 0 auto (value = sensitivity); handler gets the state.
        /// </summary>
        public static void StartAutoCapture(DeviceType dev, int type, int value, AutoCaptureHandler handler)
        {
            GlobalHelper.VideoControl.StartAutoCapture(dev, type, value, handler);
        }

        public static void StopAutoCapture(DeviceType dev)
        {
            GlobalHelper.VideoControl.StopAutoCapture(dev);
        }
    }
}
