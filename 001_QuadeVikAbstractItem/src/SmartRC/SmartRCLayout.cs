/*
 * Hold the data of stored video wall layout presets. SmartRCLayout names a preset, points to a
 * platform layout through LayoutId and lists one ViewItemRepType per slot. SmartRCInstance sends
 * LayoutId in its setlayout request and walks ViewItemsDefintion to insert cameras slot by slot.
 */
using System;

namespace QuadeVik.AbstractItem.SmartRC
{
    public class SmartRCLayout
    {
        private string _RCLayoutName = string.Empty;
        /// <summary>
        /// Gets a fresh GUID by default, but the only constructor overwrites it with the id passed
        /// in.
        /// </summary>
        private Guid _RCLayoutID = Guid.NewGuid();
        /// <summary>
        /// Id of the platform layout, sent as layoutid in the setlayout request.
        /// </summary>
        private Guid _LayoutId = Guid.Empty;
        private System.Drawing.Rectangle[] _LayoutRectangles = null;
        /// <summary>
        /// One entry per slot, in slot order: the array index becomes the slot index of the
        /// inserted camera.
        /// </summary>
        private ViewItemRepType[] _ViewItemsDefintion = null;
        private bool _IsDefault = false;

        public override string ToString()
        {
            return _RCLayoutName;
        }

        public SmartRCLayout(string rcLayoutName, Guid rcLayoutID, Guid layoutId, System.Drawing.Rectangle[] layoutRectangles, ViewItemRepType[] viewItemsDefintion, bool isDefault)
        {
            _RCLayoutName = rcLayoutName;
            _RCLayoutID = rcLayoutID;
            _LayoutId = layoutId;
            _LayoutRectangles = layoutRectangles;
            _ViewItemsDefintion = viewItemsDefintion;
            _IsDefault = isDefault;
        }


        public string RCLayoutName
        {
            get { return _RCLayoutName; }
            set { _RCLayoutName = value; }
        }

        public Guid RCLayoutID
        {
            get { return _RCLayoutID; }
            set { _RCLayoutID = value; }
        }

        public Guid LayoutId
        {
            get { return _LayoutId; }
            set { _LayoutId = value; }
        }

        public System.Drawing.Rectangle[] LayoutRectangles
        {
            get { return this._LayoutRectangles; }
            set { this._LayoutRectangles = value; }
        }

        public ViewItemRepType[] ViewItemsDefintion
        {
            get { return this._ViewItemsDefintion; }
            set { this._ViewItemsDefintion = value; }
        }

        public bool IsDefault
        {
            get { return this._IsDefault; }
            set { this._IsDefault = value; }
        }
    }

    public class ViewItemRepType
    {
        public ViewItemRepType(int cameraIndex, RepTypeMode mode)
        {
            _CameraIndex = cameraIndex;
            _Mode = mode;
        }

        public ViewItemRepType(int cameraIndex, RepTypeMode mode, int preEventSeconds, int afterEventSeconds)
        {
            this._CameraIndex = cameraIndex;
            this._Mode = mode;
            this.preEventSeconds = preEventSeconds;
            this.afterEventSeconds = afterEventSeconds;
        }

        /// <summary>
        /// Position in the camera list passed with the command. A slot whose index is past the end
        /// of that list is not filled.
        /// </summary>
        private int _CameraIndex;
        public int CameraIndex
        {
            get { return _CameraIndex; }
            set { _CameraIndex = value; }
        }

        private RepTypeMode _Mode;
        public RepTypeMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        /// <summary>
        /// With the two-argument constructor both values stay at 10, which produces loopsec
        /// "10,10". They are written only for slots whose Mode is play.
        /// </summary>
        private int preEventSeconds = 10;
        public int PreEventSeconds
        {
            get { return preEventSeconds; }
            set { preEventSeconds = value; }
        }

        private int afterEventSeconds = 10;
        public int AfterEventSeconds
        {
            get { return afterEventSeconds; }
            set { afterEventSeconds = value; }
        }
    }
}
