/*
 * Keeps one shared list of monitor control forms behind a lazily created instance, so forms can be
 * registered and later found by view item id. Removing a form also disposes it, so the list owns
 * each form's lifetime until removal.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoom.MapItems.Display.UI
{
    public class MonitorControlFormController
    {
        /// <summary>
        /// Stays null until Instance is first read, then holds the one shared instance.
        /// </summary>
        private static MonitorControlFormController monitorControlFormController = null;

        List<BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI.MonitorControlForm> _MonitorControlsList = new List<BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI.MonitorControlForm>();

        private MonitorControlFormController()
        {
        }

        public static MonitorControlFormController Instance
        {
            get
            {
                if (monitorControlFormController == null)
                {
                    monitorControlFormController = new MonitorControlFormController();
                }

                return monitorControlFormController;
            }
        }
        /// <summary>
        /// Object ile eş olan monitorcontrolform dönülür.
        /// </summary>
        /// <param name="viewId"></param>
        /// <returns></returns>
        public BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI.MonitorControlForm getInstanceOf(String viewId)
        {
            // The lookup is case-insensitive because both ids are lower-cased, and the first match
            // in insertion order wins. It returns null if nothing matches, and a null viewId
            // throws on ToLower.
            foreach (BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI.MonitorControlForm obj in _MonitorControlsList)
            {
                if (viewId.ToLower().Equals(obj.ViewItemId.ToLower()))
                {
                    return obj;
                }
            }

            return null;
        }
        /// <summary>
        /// MonitorControlForm eklenir.
        /// </summary>
        /// <param name="mcf"></param>
        public void addMonitorControl(BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI.MonitorControlForm mcf)
        {
            // The list has no duplicate check, so a form added twice is stored twice.
            _MonitorControlsList.Add(mcf);
        }

        internal void removeMonitorControl(BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI.MonitorControlForm monitorControl)
        {
            _MonitorControlsList.Remove(monitorControl);
            // The form is disposed after removal from the list, so callers must not use it
            // afterward.
            monitorControl.Dispose();
            monitorControl = null;
        }
    }
}
