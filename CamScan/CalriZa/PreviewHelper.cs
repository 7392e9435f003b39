/*
 * Keeps one shared preview image for the app as static state: a path, the image built from it at a
 * fixed 300 by 300 size, and a selected item index. Setting CurrentPreviewImagePath rebuilds the
 * image at once through the single ImageSourceHelper. ClearResource calls that helper's
 * ReleaseResource and drops the cached image, so ImageSourcePreview reads null until the path is
 * set or FreshPreview runs.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalriZa
{
    class PreviewHelper
    {
        private static String _defaultPreviewImagePath = "SyvolioBatchProcessorPreview\\SyvolioBatchProcessorPreview.jpg";
        /// <summary>
        /// Starts equal to the default path, so FreshPreview called before any path is set asks the
        /// helper for the default image.
        /// </summary>
        private static String _currentPreviewImagePath = "SyvolioBatchProcessorPreview\\SyvolioBatchProcessorPreview.jpg";
        private static System.Windows.Media.ImageSource _imageSourcePreview;
        private static ImageSourceHelper _imageSourceHelper = new ImageSourceHelper();

        private static int _defaultPreviewWidth = 300;
        private static int _defaultPreviewHeight = 300;

        private static int _selectItemIndex = 0;
        public static ImageSource ImageSourcePreview
        {
            get { return _imageSourcePreview; }
            set { _imageSourcePreview = value; }
        }

        public static string CurrentPreviewImagePath
        {
            get { return _currentPreviewImagePath; }
            set 
            {
                if (File.Exists(value))
                {
                    _currentPreviewImagePath = value;
                }
                else
                {
                    //文件不存在，则显示以默认为预览
                    _currentPreviewImagePath = _defaultPreviewImagePath;
                }
                // The image is rebuilt on every set, even when the same path is assigned again.
                _imageSourcePreview = _imageSourceHelper.getImage(_currentPreviewImagePath, 
                                                    _defaultPreviewWidth, _defaultPreviewHeight);
            }
        }

        public static ImageSourceHelper ImageSourcePreviewHelper
        {
            get { return _imageSourceHelper; }
        }

        public static int SelectItemIndex
        {
            get { return _selectItemIndex; }
            set { _selectItemIndex = value; }
        }

        public static ImageSource FreshPreview()
        {
            // Unlike the setter, this does no existence check: it reuses the last accepted path,
            // which either existed when it was set or is the default.
            _imageSourcePreview = _imageSourceHelper.getImage(_currentPreviewImagePath,
                                                _defaultPreviewWidth, _defaultPreviewHeight);
            return _imageSourcePreview;
        }


        public static void ClearResource()
        {
            _imageSourceHelper.ReleaseResource();
            if (_imageSourcePreview != null)
            {
                _imageSourcePreview = null;
            }
        }
    }
}
