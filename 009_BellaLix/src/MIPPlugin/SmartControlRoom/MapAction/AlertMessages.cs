/*
 * A single shared relay passes alert notifications to subscribers through three events: alert
 * configuration, alert state and alert playback. Static entry points wrap their arguments in
 * event-argument objects and raise the event on the client UI thread through
 * ClientControl.CallOnUiThread. Nothing is raised when an event has no subscribers. Close drops
 * the shared instance, so the next Instance read starts with none.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Client;

using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapHandler;

using BellaLix.MIPPlugin.SmartControlRoom.Logging;

namespace BellaLix.MIPPlugin.SmartControlRoom.MapAction
{

    public class AlertMessages
    {
        /// <summary>
        /// Created on the first read of Instance and replaced only after Close.
        /// </summary>
        private static AlertMessages alertMessagesInstance = null;

        public event IncomingAlertConfigHandler incomingAlertConfigHandler;
        public event IncomingAlertHandler incomingAlertHandler;
        public event IncomingAlertPlaybackHandler incomingAlertPlaybackHandler;

        private AlertMessages()
        {
        }

        public static AlertMessages Instance
        {
            get
            {
                if (alertMessagesInstance == null)
                {
                    alertMessagesInstance = new AlertMessages();
                }
                return alertMessagesInstance;
            }
        }

        private void sendAlertConfig(List<Guid> alertGuids, bool isEventServerVersion)
        {
            if (this.incomingAlertConfigHandler != null)
            {
                // The call is moved onto the UI thread so that subscribers can touch WPF or Forms
                // controls directly.
                ClientControl.Instance.CallOnUiThread(delegate
                {
                    this.incomingAlertConfigHandler(this, new IncomingAlertConfigEvents(alertGuids, isEventServerVersion));
                });

            }
        }

        public static void sendAlertConfig(List<Guid> alertList)
        {
            // The public path always passes true for isEventServerVersion.
            Instance.sendAlertConfig(alertList, true);
        }

        private void sendAlertData(Guid typ, int state, string sourceReason)
        {
            if (this.incomingAlertHandler != null)
            {
                ClientControl.Instance.CallOnUiThread(delegate
                {
                    // A log line is written only when a subscriber exists and the logger's
                    // DebugMode is on.
                    Logging.Logging.Instance.printOut("AlertMessages: sendAlertData typ:" + typ.ToString() + " state:" + state.ToString(), false);
                    this.incomingAlertHandler(this, new IncomingAlertEvents(typ, state, sourceReason));
                });
            }
        }

        public static void sendAlertAction(Guid typ, int state, string sourceReason)
        {
            Instance.sendAlertData(typ, state, sourceReason);
        }



        private void sendAlertPlaybackData(bool isBrowsePlayback, AlertOccurenceItem alertItem, string alertState)
        {
            if (this.incomingAlertPlaybackHandler != null)
            {
                ClientControl.Instance.CallOnUiThread(delegate
                {
                    this.incomingAlertPlaybackHandler(this, new IncomingAlertPlaybackEvent(isBrowsePlayback, alertItem, alertState));
                });
            }
        }

        public static void sendAlertPlaybackAction(bool isBrowsePlayback, Guid alertId, string alertGroup, string alertName, DateTime alertTime, string alertPriority, string alertState)
        {
            // The separate alert fields are packed into one AlertOccurenceItem, while the state
            // travels next to it in the event.
            Instance.sendAlertPlaybackData(isBrowsePlayback, new AlertOccurenceItem(alertId, alertGroup, alertName, alertTime, alertPriority), alertState);
        }


        public void Close()
        {
            // Subscribers stay on the old instance, and a later Instance read creates a fresh one
            // with no handlers.
            alertMessagesInstance = null;
        }
    }
}
