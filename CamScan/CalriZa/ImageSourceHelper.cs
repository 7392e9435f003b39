using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CalriZa
{
    /// <summary>
    /// Loads pictures for the preview without keeping their files open, and holds the last one
    /// until ReleaseResource.
    /// </summary>
    class ImageSourceHelper
    {
        private BitmapImage _bitmap;

        /// <summary>
        /// Reads the file at path into memory and decodes it to fit within width by height,
        /// keeping its proportions; the file is closed before this returns.
        /// </summary>
        public ImageSource getImage(String path, int width, int height)
        {
            ReleaseResource();
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
            {
                BitmapFrame frame = BitmapFrame.Create(stream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                stream.Position = 0;

                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = stream;
                // Only the side that limits the fit is set; the other follows the proportions.
                if ((long)frame.PixelWidth * height > (long)frame.PixelHeight * width)
                {
                    bitmap.DecodePixelWidth = width;
                }
                else
                {
                    bitmap.DecodePixelHeight = height;
                }
                // OnLoad decodes at EndInit, so the stream can be closed afterwards.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.EndInit();
                bitmap.Freeze();
                _bitmap = bitmap;
            }
            return _bitmap;
        }

        /// <summary>
        /// Lets go of the last loaded picture.
        /// </summary>
        public void ReleaseResource()
        {
            _bitmap = null;
        }
    }
}
