// Stand-in for the native ID-card OCR engine behind OCRHelper and CmRecognizeHelper: no package
// served here reads ID cards, so this engine starts and always reports that it recognised nothing,
// and the program's own failure path runs.
namespace IDCardEngine
{
    public static class IDCardOCREngine
    {
        /// <summary>Starts the engine: 0 when started.</summary>
        public static int Init()
        {
            return 0;
        }

        /// <summary>
        /// Reads the ID card in the picture: 0 with fields in ID-card order (name, gender, ethnic group,
        /// birthday, address, ID number) when recognised, else non-zero with fields null. The stand-in
        /// recognises nothing: always 1.
        /// </summary>
        public static int Recognize(string imagePath, out string[] fields)
        {
            fields = null;
            return 1;
        }
    }
}
