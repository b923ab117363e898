/*
 * Groups an image path, an image layout string and a CameraLabel with a display index. All of them
 * are plain settable properties.
 */
using System;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public class LabelViewer
    {
        private CameraLabel _Label;
        private String _ImgPath;
        private String _ImgLayout;

        /// <summary>
        /// Starts at -1, the same as CarrousselViewer's index. Only the DisplayIndex setter changes
        /// it.
        /// </summary>
        private int displayIndex = -1;

        public LabelViewer(String imgPath, String imgLayout, CameraLabel label)
        {
            _Label = label;
            _ImgPath = imgPath;
            _ImgLayout = imgLayout;
        }

        public CameraLabel Label
        {
            get { return _Label; }
            set { _Label = value; }
        }

        public String ImgPath
        {
            get { return _ImgPath; }
            set { _ImgPath = value; }
        }
        
        public String ImgLayout
        {
            get { return _ImgLayout; }
            set { _ImgLayout = value; }
        }

        public int DisplayIndex
        {
            get { return displayIndex; }
            set { displayIndex = value; }
        }
    }
}
