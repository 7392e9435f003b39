using IDCardEngine;

namespace VelraDex.Helper
{
    public class OCRHelper
    {
        /// <summary>
        /// Reads the ID card in image and, when the engine recognises it, writes its fields (in the
        /// card's order: name, gender, ethnic group, birthday, address, ID number) to outPath with
        /// ExcelHelper.WriteIDInfo. Returns false when nothing was recognised, after telling the
        /// user (string_main_OCR_Fail), as the barcode path does; the caller goes on without a sheet.
        /// </summary>
        public static bool IDCardOCR(string image, string outPath)
        {
            string[] fields;
            if (IDCardOCREngine.Recognize(image, out fields) != 0)
            {
                GlobalHelper.g_main.CaptureTooltip(System.Windows.Application.Current.Resources["string_main_OCR_Fail"] as string, MessageType.Information);
                return false;
            }
            return ExcelHelper.WriteIDInfo(string.Join("|", fields), outPath);
        }
    }
}
