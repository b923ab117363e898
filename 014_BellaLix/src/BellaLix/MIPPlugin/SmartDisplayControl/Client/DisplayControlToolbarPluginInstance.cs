/*
 * Toggles the visibility of the shared MonitorControlWindow from a workspace toolbar button and
 * keeps the button title in step with it. Init copies the window's current visibility into
 * _IsActivated, and Activate inverts it and applies the result to the window. Both then call
 * updateEnabledStatus, which picks the title from that flag.
 */
using System;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using System.Windows;
using BellaLix.MIPPlugin.SmartDisplayControl.Display.UI;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Client
{
    public class DisplayControlToolbarPluginInstance : WorkSpaceToolbarPluginInstance
    {
        #region --- PRIVATE VARIABLES ---

        /// <summary>
        /// The Show text is used while _IsActivated is false and the Hide text while it is true, so
        /// the title names the action the next click takes.
        /// </summary>
        private string titleStringActive = " Show Display Control ";
        private string titleStringInactive = " Hide Display Control ";
        private bool _IsActivated = true;

        #endregion --- PRIVATE VARIABLES ---

        public DisplayControlToolbarPluginInstance()
        {

        }

        public override void Activate()
        {
            MonitorControlWindow monitorControlWindow = MonitorControlWindow.GetCurrentInstance;

            if (monitorControlWindow != null)
            {
                // The new state is taken from the window's actual visibility rather than from the
                // flag, so a window shown or hidden elsewhere still toggles the right way. Without
                // a window, the flag and the title stay as they were.
                _IsActivated = monitorControlWindow.Visibility == Visibility.Visible;
                _IsActivated = !_IsActivated;
                if (_IsActivated)
                {
                    monitorControlWindow.Visibility = Visibility.Visible;                    
                }
                else
                {
                    monitorControlWindow.Visibility = Visibility.Hidden;
                }                
            }
            updateEnabledStatus();
        }

        public override void Close()
        {        
        }

        public override void Init(Item window)
        {
            MonitorControlWindow monitorControlWindow = MonitorControlWindow.GetCurrentInstance;

            if (monitorControlWindow != null)
            {
                _IsActivated = monitorControlWindow.Visibility == Visibility.Visible;
            }
            else
            {
                // With no window instance the button starts with the Show title.
                _IsActivated = false;
            }

            updateEnabledStatus();
        }

        private void updateEnabledStatus()
        {
            try
            {
                if (_IsActivated)
                {
                    Title = titleStringInactive;                    
                }
                else
                {
                    Title = titleStringActive;                    
                }
            }
            catch (Exception ex)
            {
                
            }
        }
    }
}
