/*
 * Wraps a native OCR library loaded from IRIS\CmOCRSDK_IRIS.dll. Its static helpers recognise an
 * image file into an RTF document and list the library's languages and output file types. Every
 * native function uses the Cdecl convention and returns an int status, which the helpers treat as
 * success only when it is 0. All three helpers share the static InitResult field: whichever runs
 * first calls CmOCRSDK_Init, and the others reuse that cached status instead of initialising
 * again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;


namespace VelraDex
{
    public class IRISSDKHelper
    {
        #region "dll引用"
        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_Init();

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_UnInit();

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_GetLanguageCount(ref int count);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_GetLanguageName(int index, ref StringBuilder lan);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_GetFileTypeCount(ref int count);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_GetFileTypeName(int index, ref string fileType);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_AddFileToRecognizeList(string filePath);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_ConvertToFile(StringBuilder resultPath, StringBuilder lan);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_GetBarcodeTypeCount(ref int count);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_GetBarcodeName(int index, ref string barCodeLan);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_RecBarcode(int codeIndex, string filePath, ref string result, int resultLength);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_GetQuickMarkTypeCount(ref int count);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_GetQuickMarkName(int index, ref string barCodeLan);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_RecQuickMark(int codeIndex, string filePath, ref string result, int resultLength);

        [DllImport(@"IRIS\CmOCRSDK_IRIS.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CmOCRSDK_GetPreprocessingParameters(ref bool bDeskew, ref bool bDetectTextOrientation, ref bool bSmoothColorImage,
            ref bool bUseFixedThreshold, ref bool ucThreshold, ref bool bPerspectiveCorrection);
        #endregion

        /// <summary>
        /// Cached status of CmOCRSDK_Init: -1 means no attempt yet, 0 means ready, and any other
        /// value is kept so later calls never retry Init; if Init itself returns -1 the next helper
        /// call tries again.
        /// </summary>
        public static int InitResult = -1;

        //方法
        public static string RecognitionToWord(string filePath)
        {
            // The output sits beside the input with the same base name and an .rtf extension, e.g.
            // scan\page1.jpg becomes scan\page1.rtf.
            string rtfPath = System.IO.Path.GetDirectoryName(filePath) + "\\" + System.IO.Path.GetFileNameWithoutExtension(filePath);
            rtfPath = rtfPath + ".rtf";
            try
            {
                if (IRISSDKHelper.InitResult == -1)
                {
                    IRISSDKHelper.InitResult = CmOCRSDK_Init();
                }
                if (IRISSDKHelper.InitResult == 0)
                {
                    // Only a 0 status from queueing the file lets conversion run; any other status
                    // returns an empty string.
                    if (CmOCRSDK_AddFileToRecognizeList(filePath) == 0)
                    {
                        bool isDeskew = true;
                        bool isDTOrientation = true;
                        bool isSmoothColorImage = false;
                        bool isUseFixedThreshold = false;
                        bool threshold = true;
                        bool perspective = true;
                        // The six flags are passed by reference, so the library may overwrite
                        // these starting values; the returned status is ignored and conversion
                        // goes ahead either way.
                        CmOCRSDK_GetPreprocessingParameters(ref isDeskew, ref isDTOrientation, ref isSmoothColorImage, ref isUseFixedThreshold, ref threshold, ref perspective);

                        //执行
                        int result = CmOCRSDK_ConvertToFile(new StringBuilder(rtfPath), new StringBuilder("Simplified chinese+English"));
                        // CmOCRSDK_ConvertToFile writes the result to rtfPath using the combined
                        // Simplified Chinese and English setting, and only a 0 status hands the
                        // path back to the caller.
                        if (result == 0)
                        {
                            return rtfPath;
                        }
                        else
                        {
                            return "";
                        }
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                // Any exception, including a failure to load the native DLL, gives the same empty
                // string as a non-zero status, so callers cannot tell the causes apart.
                return "";
            }

        }
        /// <summary>
        /// Returns the language names the library reports, or an empty list when initialisation
        /// failed or the count is not positive; with no try/catch here, exceptions from the native
        /// calls reach the caller.
        /// </summary>
        public static List<string> GetLanguageList()
        {
            if (IRISSDKHelper.InitResult == -1)
            {
                IRISSDKHelper.InitResult = CmOCRSDK_Init();
            }
            List<string> list = new List<string>();
            if (IRISSDKHelper.InitResult == 0)
            {
                // Starting at -1 means the loop is skipped if the count call leaves the value
                // untouched.
                int count = -1;
                CmOCRSDK_GetLanguageCount(ref count);
                if (count > 0)
                {
                    // Indices run from 1 to count inclusive, e.g. a count of 3 queries 1, 2 and 3.
                    for (int i = 1; i < count + 1; i++)
                    {
                        StringBuilder languageName = new StringBuilder(256);
                        CmOCRSDK_GetLanguageName(i, ref languageName);
                        list.Add(languageName.ToString());
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Same lazy-initialise-then-enumerate pattern as GetLanguageList, but for output file type
        /// names.
        /// </summary>
        public static List<string> GetResultFileTypeList() 
        {
            if (IRISSDKHelper.InitResult == -1)
            {
                IRISSDKHelper.InitResult = CmOCRSDK_Init();
            }
            List<string> list = new List<string>();
            if (IRISSDKHelper.InitResult == 0)
            {
                int count = -1;
                CmOCRSDK_GetFileTypeCount(ref count);
                if (count > 0)
                {
                    for (int i = 1; i < count + 1; i++)
                    {
                        // "None" is the starting value passed by reference; the list receives
                        // whatever string the call leaves in the variable.
                        string fileTypeName = "None";
                        CmOCRSDK_GetFileTypeName(i, ref fileTypeName);
                        list.Add(fileTypeName);
                    }
                }
            }
            return list;
        }    
    
    }
}
