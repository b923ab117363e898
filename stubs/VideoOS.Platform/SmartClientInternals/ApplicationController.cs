// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VideoOS.Platform.Client;

namespace VideoOS.Platform.SmartClientInternals
{
    /// <summary>
    /// The client application's state: its configuration (views), the selected view, the hotspot
    /// camera, the view layouts it offers and the server configuration cache.
    /// </summary>
    internal class ApplicationController
    {
        internal object PrivacyMaskManager { get; } = new object();
        internal SystemInformation SystemInformation { get; } = new SystemInformation();
        internal ClientConfiguration Configuration { get; } = new ClientConfiguration();

        /// <summary>The view of the main window: the first view of the view groups.</summary>
        internal ClientView SelectedView
        {
            get { return Configuration.ViewGroupManager.GetAllViews().Cast<ClientView>().FirstOrDefault(); }
        }

        internal HotspotCamera HotspotCamera { get; private set; }

        public void UpdateHotspotCamera(ControllerManager controllerManager, HotspotCamera camera)
        {
            HotspotCamera = camera;
        }

        /// <summary>The grid layouts 1x1, 2x2, 3x3 and 4x4 on the 1000x1000 view area.</summary>
        internal List<ViewLayoutInfo> ViewLayouts
        {
            get
            {
                List<ViewLayoutInfo> layouts = new List<ViewLayoutInfo>();
                for (int n = 1; n <= 4; n++)
                {
                    Rectangle[] cells = new Rectangle[n * n];
                    for (int i = 0; i < cells.Length; i++)
                        cells[i] = new Rectangle(i % n * 1000 / n, i / n * 1000 / n, 1000 / n, 1000 / n);
                    layouts.Add(new ViewLayoutInfo { CustomId = new Guid(n, 0, 0, new byte[8]), DisplayName = n + "x" + n, ViewLayoutArray = cells });
                }
                return layouts;
            }
        }
    }
}
