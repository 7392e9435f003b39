/*
 * Exposes a native imaging library to managed code as static P/Invoke entry points, so callers can
 * rotate, mirror, resample, draw text or watermarks on, color-correct and save images, either by
 * file path or as raw pixel buffers. Every entry point uses the cdecl convention and CharSet.Auto,
 * so strings and the font face name cross as UTF-16 on Windows. The structs mirror native argument
 * layouts and are copied by value, except where ref lets the native side write results back. The
 * class holds no state; buffer calls work on byte arrays the caller owns.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;

namespace CalriZa
{
    /// <summary>
    /// Nothing here needs an instance; the DLL is loaded on the first call to any extern, so a
    /// missing DLL shows up then as DllNotFoundException, not at startup.
    /// </summary>
    public class GarvetiaImageSDKTool
    {

        /// <summary>
        /// Matches the Win32 font layout: five 4-byte ints, eight bytes, then 32 UTF-16 chars,
        /// giving 20 + 8 + 64 = 92 bytes; FontDialogCalling takes it by ref so the native side can
        /// both read and overwrite it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]

        public struct LOGFONT
        {
            /// <summary>
            /// In Win32 terms, a negative height picks the font by character height, a positive one
            /// by cell height, and zero takes a default size.
            /// </summary>
            public Int32 lfHeight;
            public Int32 lfWidth;
            public Int32 lfEscapement;
            public Int32 lfOrientation;
            /// <summary>
            /// Ranges 0 to 1000, where 400 is normal and 700 is bold.
            /// </summary>
            public Int32 lfWeight;
            /// <summary>
            /// These flag bytes count as set when nonzero.
            /// </summary>
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;
            /// <summary>
            /// The marshaler truncates longer names to fit 32 chars including the terminator, so at
            /// most 31 characters reach native code.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public String lfFaceName;
        };
        /// <summary>
        /// Three bytes in red, green, blue order with no padding, so it occupies 3 bytes.
        /// </summary>
        public struct COLORREF
        {
            public byte red;
            public byte green;
            public byte blue;
        };
        /// <summary>
        /// Callers pass one instance for the X axis and one for the Y axis to the single-text and
        /// watermark calls.
        /// </summary>
        public struct SingleDrawStringPos
        {
            /// <summary>
            /// Marshaled as a 4-byte Win32 BOOL, so the struct is four 4-byte fields, 16 bytes in
            /// all.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool bHorizon;
            public Int32 nPos;
            public Int32 nUnit;
            public float fValue;
        };
        /// <summary>
        /// Two ints, 8 bytes, passed to the flat text and image calls, Watermark_Bits and
        /// TotalProcessor_2013.
        /// </summary>
        public struct FlatDrawStringPos
        {
            public Int32 nSpace;
            public Int32 nRowCount;
        };
        /// <summary>
        /// Byte order is blue, green, red, reserved, so pure red is {0, 0, 255, 0}.
        /// </summary>
        public struct tagRGBQUAD
        {
            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;
        };

        /// <summary>
        /// Takes no arguments; like every entry point here, its bool return crosses as a 4-byte
        /// BOOL.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Setting();
        /// <summary>
        /// These path-based transforms take only the image path and return a bool; SetLastError
        /// isn't requested, so Marshal.GetLastWin32Error carries nothing from them.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool RotateLeft_CGarvetiaImagrSDK_MFC(string pszBuf);
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool RotateRight_CGarvetiaImagrSDK_MFC(string pszBuf);
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Rotate180_CGarvetiaImagrSDK_MFC(string pszBuf);
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Rotate270_CGarvetiaImagrSDK_MFC(string pszBuf);
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Mirro_CGarvetiaImagrSDK_MFC(string pszBuf);
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Flip_CGarvetiaImagrSDK_MFC(string pszBuf);
        /// <summary>
        /// Target width and height are in pixels.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool QuickResample_CGarvetiaImagrSDK_MFC(string pszBuf, int nWidth, int nHeight);
        /// <summary>
        /// Scales by one integer rather than separate width and height.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool QuickResampleByProportion_CGarvetiaImagrSDK_MFC(string pszBuf, int nProportion);
        /// <summary>
        /// Same arguments as QuickResample, through a different native entry point.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool BicuBic2Resample_CGarvetiaImagrSDK_MFC(string pszBuf, int nWidth, int nHeight);
        /// <summary>
        /// The default of 70 is compiled into each call site, so changing it only affects callers
        /// that are rebuilt.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SaveAs_CGarvetiaImagrSDK_MFC(string szImgPath, string szNewImgPath, int nQuality = 70);
        // 画文字的函数
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DrawString_CGarvetiaImagrSDK_MFC(string szImgPath, string szText, LOGFONT font, tagRGBQUAD rgb, float fRotateAngle, int nPointX, int nPointY, int nAlpha);
        // 弹出字体对话框
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool FontDialogCalling_CGarvetiaImagrSDK_MFC(ref LOGFONT font, ref tagRGBQUAD rgb);
        // 单一画字
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SingleDrawString_CGarvetiaImagrSDK_MFC(string szImgPath, string szText, LOGFONT font, tagRGBQUAD rgb, SingleDrawStringPos SinPosX, SingleDrawStringPos SinPosY, float fRotateAngle = 0.0f, int nAlpha = 255);
        // 单一画字 内存图像
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SingleDrawString_Bits_CGarvetiaImagrSDK_MFC(byte[] bits, int nWidth, int nHeight, int nBpp, int Stride, string szText, LOGFONT font, tagRGBQUAD rgb, SingleDrawStringPos SinPosX, SingleDrawStringPos SinPosY, float fRotateAngle = 0.0f, int nAlpha = 255);
        // 雨丝画字
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool FlatDrawString_CGarvetiaImagrSDK_MFC(string szImgPath, string szText, LOGFONT font, tagRGBQUAD rgb, FlatDrawStringPos FlatPos, float fRotateAngle = 0.0f, int nAlpha = 255);
        // 单一画字 图片
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SingleImageDrawString_CGarvetiaImagrSDK_MFC(string szImgPath, string szText, SingleDrawStringPos SinPosX, SingleDrawStringPos SinPosY, float fRotateAngle = 0, int nAlpha = 255);
        // 雨丝画字 图片
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool FlatImageDrawString_CGarvetiaImagrSDK_MFC(string szImgPath, string szText, FlatDrawStringPos FlatPos, float fRotateAngle = 0.0f, int nAlpha = 255);

        /////////////////////////////////////////////////////////////////////////////////////
        // 内存图像函数

        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Flip_Bits_CGarvetiaImagrSDK_MFC(byte[] bits, int nWidth, int nHeight, int nBpp, int Stride);
        /// <summary>
        /// The byte array is pinned for the call and passed as a pointer, so the native side edits
        /// the caller's pixels in place; bAddTime crosses as a 4-byte BOOL.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Watermark_Bits_CGarvetiaImagrSDK_MFC(byte[] bits, int nWidth, int nHeight, int nBpp, int Stride, int nWatermarkStyle, string szText, LOGFONT font, tagRGBQUAD rgb, string szImg, int nPosStyle, SingleDrawStringPos SinPosX, SingleDrawStringPos SinPosY, FlatDrawStringPos FlatPos, bool bAddTime = false, float fRotateAngle = 0.0f, int nAlpha = 255);
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Rotate_Bits_CGarvetiaImagrSDK_MFC(byte[] bits, int nWidth, int nHeight, int nBpp, int Stride, int nRotateStyle);
        /// <summary>
        /// The ref ints let native code write back new dimensions, but the array keeps its managed
        /// length, so the new size must fit the buffer the caller allocated.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AutoSkew_Bits_CGarvetiaImagrSDK_MFC(byte[] bits, ref int nWidth, ref int nHeight, ref int nBpp, ref int Stride);
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AutoColor_Bits_CGarvetiaImagrSDK_MFC(byte[] bits, int nWidth, int nHeight, int nBpp, int Stride);
        /// <summary>
        /// bLow and bHigh each cross as a 4-byte BOOL.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AutoLevels_Bits_CGarvetiaImagrSDK_MFC(byte[] bits, int nWidth, int nHeight, int nBpp, int Stride, bool bLow, bool bHigh);
        /// <summary>
        /// Dimensions are ref here too, so read them back after the call rather than reusing the
        /// values passed in.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ColorFilter_Bits_CGarvetiaImagrSDK_MFC(byte[] bits, ref int nWidth, ref int nHeight, ref int nBpp, ref int Stride, int nColorFilter);
        /// <summary>
        /// The managed array is pinned only for the duration of each call, so the garbage collector
        /// may move it between CreateDibMemory and ReleaseDibMemory.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool CreateDibMemory(byte[] bits, int nWidth, int nHeight, int nBpp);
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReleaseDibMemory(byte[] bits);
        /// <summary>
        /// Native code can't see managed array lengths, so each count must not exceed the length of
        /// the int array paired with it, nProcessorsType for the first and
        /// nRepairDocumentProcessorsType for the second.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool TotalProcessor_2013(string szSrcPath, string szDestPath, int nProcessorsCount, int[] nProcessorsType, int nRotateStyle, string szText_AddText, LOGFONT font_AddText, tagRGBQUAD rgb_AddText, int nPosStyle_AddText, SingleDrawStringPos SinPosX_AddText, SingleDrawStringPos SinPosY_AddText, FlatDrawStringPos FlatPos_AddText, float fRotateAngle_AddText, int nAlpha_AddText, bool bAddTime, string szImg_AddImage, int nPosStyle_AddImage, SingleDrawStringPos SinPosX_AddImage, SingleDrawStringPos SinPosY_AddImage, FlatDrawStringPos FlatPos_AddImage, float fRotateAngle_AddImage, int nAlpha_AddImage, bool bResampleLock, int nResampleWidth, int nResampleHeight, int nRepairDocumentProcessorsCount, int[] nRepairDocumentProcessorsType, int nJpgQuality);
        /// <summary>
        /// The caller must preallocate bits, since native code can't grow a managed array; with
        /// rows Stride bytes apart, a 100×50 image at 24 bpp and a 300-byte stride spans 15000
        /// bytes.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool LoadDibMemory(byte[] bits, ref int nWidth, ref int nHeight, ref int nBpp, ref int Stride, string szImgPath);
        /// <summary>
        /// Unlike SaveAs, nQuality has no default here and must be passed explicitly.
        /// </summary>
        [DllImport("ImagrSDK_MFC.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SaveDibMemory(byte[] bits, int nWidth, int nHeight, int nBpp, int nQuality, string szImgPath);
    }
}
