// Replacement for one export of the native image DLL GarvetiaImagrSDK_MFC.dll, which is not shipped:
// RotateLeft_CGarvetiaImagrSDK_MFC turns the picture file at the path 90 degrees to the left in place,
// with WPF's imaging codecs, in the format its extension names. uMerge's Rotate calls it.
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MToolkit.Controls.VideoManager;

namespace GarvetiaImagrSDK_MFC
{
    public static class GarvetiaImagrSDK
    {
        /// <summary>Turns the picture at pszBuf 90 degrees to the left and writes it back; true on success.</summary>
        public static bool RotateLeft_CGarvetiaImagrSDK_MFC(string pszBuf)
        {
            try
            {
                BitmapSource turned = new TransformedBitmap(ImageFile.Load(pszBuf), new RotateTransform(270));
                return ImageFile.Save(turned, pszBuf, 100);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
