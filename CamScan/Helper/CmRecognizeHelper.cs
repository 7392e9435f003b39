using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IDCardEngine;
using ZXing;

namespace VelraDex.Helper
{
    /// <summary>
    /// 识别: starts the ID-card engine and decodes barcodes with ZXing.Net.
    /// </summary>
    public class CmRecognizeHelper
    {
        /// <summary>
        /// The barcode reader, made on first use and kept until Barcode.UnInitBarcoder.
        /// </summary>
        internal static BarcodeReaderGeneric _reader;

        /// <summary>
        /// Starts the ID-card engine; returns its result (0 started).
        /// </summary>
        public static int cardOCRInitIDCardOCR()
        {
            return IDCardOCREngine.Init();
        }

        /// <summary>
        /// Decodes the first barcode in the picture at path, or only in the box left, top, right,
        /// bottom (pixels) when it is not empty. Returns the text, or "" when none is found.
        /// </summary>
        public static string RecognizeBarcode(string path, int left, int top, int right, int bottom)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                BitmapSource bmp = BitmapDecoder.Create(fs, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames[0];
                if (right > left && bottom > top)
                {
                    bmp = new CroppedBitmap(bmp, new Int32Rect(left, top, right - left, bottom - top));
                }
                bmp = new FormatConvertedBitmap(bmp, PixelFormats.Bgra32, null, 0);
                int stride = bmp.PixelWidth * 4;
                byte[] pixels = new byte[stride * bmp.PixelHeight];
                bmp.CopyPixels(pixels, stride, 0);

                if (_reader == null)
                {
                    _reader = new BarcodeReaderGeneric();
                }
                Result result = _reader.Decode(pixels, bmp.PixelWidth, bmp.PixelHeight, RGBLuminanceSource.BitmapFormat.BGRA32);
                return result == null ? "" : result.Text;
            }
        }
    }

    public class Barcode
    {
        /// <summary>
        /// Lets go of the barcode reader CmRecognizeHelper keeps; the next decode makes a new one.
        /// </summary>
        public void UnInitBarcoder()
        {
            CmRecognizeHelper._reader = null;
        }
    }
}
