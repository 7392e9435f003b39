/*
 * Keeps static settings for which file extensions count as images or documents. It builds a
 * comma-separated list from the enabled groups and checks a path's extension against the image
 * list. Defaults turn images on and documents off.
 */
using System;
using System.IO;
using System.Linq;

namespace VelraDex
{
    class ListFilesFilter
    {

        /// <summary>
        /// Runs once before any member is first used, so the getters never see unset lists.
        /// </summary>
        static ListFilesFilter()
        {
            ImageFilesFilter = ".jpg,.jpeg,.png,.gif,.bmp,.tif";
            DocFilesFilter = ".docx,.pdf,.txt";
            ImageEnable = true;
            DocFilesEnable = false;
            FolderEnable = false;
        }

        /// <summary>
        /// 过滤项
        /// </summary>
        public static string FilesFilter
        {
            get
            {
                string filter = "";
                if (ImageEnable)
                {
                    filter += ImageFilesFilter;
                }
                if(DocFilesEnable)
                    filter += (filter == "" ? "" : ",") + DocFilesFilter;
                return filter;
            }
        }

        public static bool IsImage(string szImg)
        {
            FileInfo fInfo = new FileInfo(szImg);
            if (fInfo == null)
                return false;
            // The extension keeps its dot and case, so "a.JPG" gives ".JPG", which matches ".jpg"
            // because the comparison ignores case.
            string extension = fInfo.Extension;
            if (ImageFilesFilter.Split(',').Contains(extension, StringComparer.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public static string ImageFilesFilter { get; set; }
        public static string DocFilesFilter { get; set; }

        public static bool ImageEnable { get; set; }

        public static bool DocFilesEnable { get; set; }
        public static bool FolderEnable { get; set; }

    }
}
