/*
 * WPF multi-value converter that turns a file path into a small thumbnail ImageSource. Missing
 * files and the pdf, txt, docx, rtf and csv types are swapped for bundled icons from the Format
 * folder. Gif files use a tmp.jpg preview from the Personal folder when one exists. The chosen
 * image is shrunk with System.Drawing, encoded as PNG in memory and decoded into a BitmapImage; on
 * failure the error is logged and Format_Null.png is converted instead.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WinShell;

namespace VelraDex
{
    [ValueConversion(typeof(string), typeof(ImageSource))]
    class PathToIcon : IMultiValueConverter
    {
        /// <summary>
        /// Shared by all instances and cleared on each Convert call, so it holds at most one entry,
        /// and the Clear keeps Add from throwing on a repeated path.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, ImageSource> iconDic = new System.Collections.Generic.Dictionary<string, ImageSource>();

        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only values[0] is used; a null first value throws here, outside the try block.
            string strImagePath = values[0].ToString();
            string strGifPreviewPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\tmp.jpg";
            if (!File.Exists(strImagePath))
            {
                strImagePath = AppDomain.CurrentDomain.BaseDirectory + "\\Format\\Format_Null.png";
            }

            // These checks see the path after the existence test, so a missing file is already
            // Format_Null.png and falls through to plain image loading.
            if (Path.GetExtension(strImagePath).ToLower().Contains("pdf"))
            {
                strImagePath = AppDomain.CurrentDomain.BaseDirectory + "\\Format\\Format_pdf.png";
            }
            else if (Path.GetExtension(strImagePath).ToLower().Contains("txt"))
            {
                strImagePath = AppDomain.CurrentDomain.BaseDirectory + "\\Format\\Format_Txt.png";
            }
            else if (Path.GetExtension(strImagePath).ToLower().Contains("docx"))
            {
                strImagePath = AppDomain.CurrentDomain.BaseDirectory + "\\Format\\Format_doc.png";
            }
            else if (Path.GetExtension(strImagePath).ToLower().Contains("rtf"))
            {
                strImagePath = AppDomain.CurrentDomain.BaseDirectory + "\\Format\\Format_Rtf.png";
            }
            else if (Path.GetExtension(strImagePath).ToLower().Contains("csv"))
            {
                strImagePath = AppDomain.CurrentDomain.BaseDirectory + "\\Format\\Format_csv.png";
            }
            else if (Path.GetExtension(strImagePath).ToLower().Contains("gif"))
            {
                if (File.Exists(strGifPreviewPath)) strImagePath = strGifPreviewPath;
                else strImagePath = AppDomain.CurrentDomain.BaseDirectory + "\\Format\\Format_Gif.png";
            }


            iconDic.Clear();
            try
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(strImagePath))
                {
                    int wid = 0; int heig = 0;
                    // Images wider than 1.2:1 get width 120, others height 100, with integer
                    // scaling, e.g. 1600x900 becomes 120x67 and 800x1000 becomes 80x100.
                    if ((image.Width / (double)image.Height) > 1.2)
                    {
                        wid = 120;
                        heig = image.Height * 120 / image.Width;
                    }
                    else
                    {
                        heig = 100;
                        wid = image.Width * 100 / image.Height;
                    }

                    // The abort callback always returns false and no callback data is passed.
                    System.Drawing.Image thumbnail = image.GetThumbnailImage(wid, heig, () => false, IntPtr.Zero);

                    using (MemoryStream stream = new MemoryStream())
                    {
                        thumbnail.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                        BitmapImage icns = new BitmapImage();
                        icns.BeginInit();
                        icns.StreamSource = stream;
                        // The PNG is decoded at 100 pixels wide with proportional height; OnLoad
                        // reads the whole stream during EndInit, so the using block can dispose it
                        // afterwards.
                        icns.DecodePixelWidth = 100;
                        icns.CacheOption = BitmapCacheOption.OnLoad;
                        icns.EndInit();
                        iconDic.Add(strImagePath, icns);
                        thumbnail.Dispose();
                        return iconDic[strImagePath];
                    }
                }
            }
            catch (Exception ex)
            {
                // Recovery repeats the thumbnail steps on Format_Null.png but stores it under the
                // failed path's key; an exception here reaches the binding.
                LogHelper.WriteErrorLog("图像转换器出错：" + ex.Message);
                System.Drawing.Image image = System.Drawing.Image.FromFile(AppDomain.CurrentDomain.BaseDirectory + "\\Format\\Format_Null.png");
                try
                {
                    // One third of the icon's width with the aspect ratio kept, e.g. 300x240 gives
                    // 100x80.
                    int wid = image.Width / 3;
                    int heig = wid * image.Height / image.Width;

                    System.Drawing.Image thumbnail = image.GetThumbnailImage(wid, heig, () => false, IntPtr.Zero);

                    using (MemoryStream stream = new MemoryStream())
                    {
                        thumbnail.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                        BitmapImage icns = new BitmapImage();
                        icns.BeginInit();
                        icns.StreamSource = stream;
                        icns.DecodePixelWidth = 100;
                        icns.CacheOption = BitmapCacheOption.OnLoad;
                        icns.EndInit();
                        iconDic.Add(strImagePath, icns);
                        thumbnail.Dispose();
                        return iconDic[strImagePath];
                    }
                }
                finally
                {
                    // Disposed in finally because this image is not in a using block.
                    image.Dispose();
                }
            }
        }

        /// <summary>
        /// Picks a fixed height of 100 when width / height exceeds 1.2, else a fixed width of 120;
        /// width / height is integer division, e.g. 250x100 gives 2, and a height of 0 throws
        /// DivideByZeroException.
        /// </summary>
        private static Size FitMethod(int width, int height)
        {
            Size size = new Size();

            double scale = width / height;
            double wideRatio = 1.2;
            if (scale > wideRatio)
            {
                double sca = height / 100.0;
                int wid = (int)(width / sca);
                size.Width = wid;
                size.Height = 100;
            }
            else
            {
                double sca = width / 120.0;
                int high = (int)(height / sca);
                size.Width = 120;
                size.Height = high;
            }

            return size;
        }
        

        /// <summary>
        /// The converter is one-way; any two-way binding that writes back gets
        /// NotImplementedException.
        /// </summary>
        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
