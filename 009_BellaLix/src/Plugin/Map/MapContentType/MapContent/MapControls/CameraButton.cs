using System.Windows.Forms;

using VideoOS.Platform;

namespace BellaLix.Plugin.Map.MapContentType.MapContent.MapControls
{
    /// <summary>
    /// This button is bound to a camera.
    /// </summary>
    public class CameraButton : Button
    {
        /// <summary>
        /// The camera this button stands for; it is released on dispose so the button keeps no
        /// reference to it afterwards.
        /// </summary>
        private Item _Camera = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="camera">Camera for button</param>
        public CameraButton(VideoOS.Platform.Item camera)
            {
            this._Camera = camera;
        }

        /// <summary>
        /// Get/set the camera.
        /// </summary>
        public Item Camera
        {
            get { return _Camera; }
            set { _Camera = value; }
        }
        
        protected override void Dispose(bool disposing)
        {
            // Cleared before the base dispose so the camera item is not held by a disposed
            // control.
            this._Camera = null;
            base.Dispose(disposing);
        }
    }
}
