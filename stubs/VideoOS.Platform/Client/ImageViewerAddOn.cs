// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Client
{
    /// <summary>
    /// The client's handle on one camera tile: which camera, where it is shown, its events and the
    /// WPF elements plug-ins lay over it (kept as plain objects: WPF does not load under Mono).
    /// </summary>
    public class ImageViewerAddOn
    {
        private readonly Dictionary<Guid, object> _activeElements = new Dictionary<Guid, object>();

        internal ImageViewerAddOn(FQID cameraFQID, WindowInformation windowInformation)
        {
            CameraFQID = cameraFQID;
            WindowInformation = windowInformation;
        }

        public FQID CameraFQID { get; private set; }
        public WindowInformation WindowInformation { get; private set; }

        public event EventHandler<PassRequestEventArgs> StartLiveEvent;
        public event EventHandler<PassRequestEventArgs> StopLiveEvent;
        public event EventHandler CloseEvent;
        public event EventHandler PropertyChangedEvent;
        public event EventHandler UserControlSizeOrLocationChangedEvent;
        public event EventHandler<ImageDisplayedEventArgs> ImageDisplayedEvent;

        public Guid ActiveElementsOverlayAdd(List<System.Windows.FrameworkElement> elements, ActiveElementsOverlayRenderParameters renderParameters)
        {
            Guid id = Guid.NewGuid();
            lock (_activeElements)
                _activeElements[id] = elements;
            return id;
        }

        public void ActiveElementsOverlayRemove(Guid id)
        {
            lock (_activeElements)
                _activeElements.Remove(id);
        }
    }
}
