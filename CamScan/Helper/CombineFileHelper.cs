/*
 * Thin wrappers over the toolkit's CombineFile class, which does the actual merging. CombinePDF
 * and CombineTIF queue each input path on a fresh CombineFile in list order and then write one
 * combined file to desFileName. CombineImage merges two images into output. When no output
 * appears, it retries with the two images swapped. If that fails too, it tells the user and moves
 * image1 to output so that a file still exists there.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace VelraDex.Helper
{
    /// <summary>
    /// 合并文件
    /// </summary>
    public static class CombineFileHelper
    {
        /// <summary>
        /// 合并成pdf文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="desFileName"></param>
        /// <param name="pdfQuality"></param>
        public static void CombinePDF(List<string> file, string desFileName, int pdfQuality)
        {
            MToolkit.Controls.VideoManager.CombineFileModel.CombineFile combineFile = new MToolkit.Controls.VideoManager.CombineFileModel.CombineFile();

            // An empty list reaches the combine call with nothing queued.
            foreach (var item in file)
            {
                combineFile.AddFileToPDFList(item);
            }

            combineFile.CombinePDF(desFileName, pdfQuality);
        }

        /// <summary>
        /// 合成tif文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="desFileName"></param>
        public static void CombineTIF(List<string> file, string desFileName)
        {
            MToolkit.Controls.VideoManager.CombineFileModel.CombineFile combineFile = new MToolkit.Controls.VideoManager.CombineFileModel.CombineFile();

            foreach (var item in file)
            {
                combineFile.AddFileToTIFList(item);
            }

            combineFile.CombineTIF(desFileName);
        }

        //单张图像合并
        /// <summary>
        /// 单张图像合并             file2为主图  file1靠下显示
        /// </summary>
        /// <param name="image1"></param>
        /// <param name="image2"></param>
        /// <param name="output"></param>
        /// <param name="type">1代表上下 2代表左右</param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        /// <param name="targetWidth"></param>
        /// <param name="targetHeight"></param>
        public static void CombineImage(string image1, string image2, string output, int type, int offsetX, int offsetY, int targetWidth, int targetHeight)
        {
            MToolkit.Controls.VideoManager.CombineFileModel.CombineFile combineFile = new MToolkit.Controls.VideoManager.CombineFileModel.CombineFile();
            combineFile.ImageMerging(image1, image2, output, type, offsetX, offsetY, targetWidth, targetHeight);

            if (!System.IO.File.Exists(output))
            {
                // Success is judged only by whether output exists; when the first order produced
                // no file, the same merge is tried with image2 first.
                combineFile.ImageMerging(image2, image1, output, type, offsetX, offsetY, targetWidth, targetHeight);
            }

            if (!System.IO.File.Exists(output))
            {
                GlobalHelper.g_main.CaptureTooltip(Application.Current.Resources["string_SubMerge_Fail"] as String, MessageType.Information);
                // Moving removes image1 from its old path, and output then holds only that single
                // image, unmerged.
                if (System.IO.File.Exists(image1))
                {
                    System.IO.File.Move(image1, output);
                }
            }
        }
    }
}
