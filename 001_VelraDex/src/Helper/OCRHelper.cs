using IDCardEngine;

namespace VelraDex.Helper
{
    public class OCRHelper
    {
        /// <summary>
        /// Reads the ID card in image and, when the engine recognises it, writes its fields (in the
        /// card's order: name, gender, ethnic group, birthday, address, ID number) to outPath with
        /// ExcelHelper.WriteIDInfo. Returns false when nothing was recognised.
        /// </summary>
        public static bool IDCardOCR(string image, string outPath)
        {
            string[] fields;
            if (IDCardOCREngine.Recognize(image, out fields) != 0)
            {
                return false;
            }
            return ExcelHelper.WriteIDInfo(string.Join("|", fields), outPath);
        }
    }
}
