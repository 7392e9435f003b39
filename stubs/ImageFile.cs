// Part of the document camera SDK stand-in: reads and writes picture files with WPF's imaging
// codecs (used by the virtual camera's capture and by CombineFile's merging).
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace MToolkit.Controls.VideoManager
{
    internal static class ImageFile
    {
        /// <summary>Reads the first frame fully, so the file is not kept open.</summary>
        public static BitmapSource Load(string path)
        {
            return BitmapFrame.Create(new Uri(Path.GetFullPath(path)), BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.OnLoad);
        }

        /// <summary>The encoder the extension names (jpg/jpeg at quality 1..100, png, bmp, tif/tiff); null for any other.</summary>
        public static BitmapEncoder EncoderFor(string path, int quality)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg": return new JpegBitmapEncoder { QualityLevel = Math.Clamp(quality, 1, 100) };
                case ".png": return new PngBitmapEncoder();
                case ".bmp": return new BmpBitmapEncoder();
                case ".tif":
                case ".tiff": return new TiffBitmapEncoder();
                default: return null;
            }
        }

        /// <summary>Writes the picture in the format the extension names; false when it names none.</summary>
        public static bool Save(BitmapSource image, string path, int quality)
        {
            BitmapEncoder encoder = EncoderFor(path, quality);
            if (encoder == null)
            {
                return false;
            }
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                encoder.Save(fs);
            }
            return true;
        }
    }
}
