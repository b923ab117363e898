/*
 * Holds one camera entry for the carousel: its id, display name, platform identifier and how many
 * milliseconds it stays on screen. CarrousselViewer uses MsTimeToShow as its timer interval and,
 * in its constructor, replaces values of zero or less with its default.
 */
using VideoOS.Platform;

namespace SELRANO.Milestone.SmartXDisplay.Carroussel
{
    public class CarrousselItem
    {
        #region Variables & fields

        private int _MsTimeToShow;

        private string _CameraID;

        private string _CameraName;

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned; the viewer's Show skips a
        /// null identifier, so such an item is passed over without loading.
        /// </summary>
        private FQID _CameraFQID;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public CarrousselItem(string cameraID, string cameraName, int msTimeToShow)
        {
            _MsTimeToShow = msTimeToShow;
            _CameraID = cameraID;
            _CameraName = cameraName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Time in milliseconds the camera is shown
        /// </summary>
        public int MsTimeToShow
        {
            get { return _MsTimeToShow; }
            set { _MsTimeToShow = value; }
        }

        public string CameraId
        {
            get { return _CameraID; }
            set { _CameraID = value; }
        }

        public string CameraName
        {
            get { return _CameraName; }
            set { _CameraName = value; }
        }

        public FQID CameraFQID
        {
            get { return _CameraFQID; }
            set { _CameraFQID = value; }
        }

        #endregion
    }
}
