/*
 * Passes crop requests for a device straight to the shared video control in GlobalHelper, as
 * automatic cropping or as four explicit edges.
 */
using MToolkit.Controls.VideoManager.Models;

namespace VelraDex.Helper
{
    public class CropAreaHelper
    {
        /// <summary>
        /// CropType defaults to 0 and is handed on unchanged.
        /// </summary>
        public static void AutoCropArea(DeviceType dev, int CropType = 0) 
        {
            GlobalHelper.VideoControl.AutoCrop(dev, CropType);
        }

        public static void CustomCropArea(DeviceType dev, int left, int top, int right, int bottom)
        {
            GlobalHelper.VideoControl.CustomCropArea(dev, left, top, right, bottom);
        }
    }
}
