/*
 * Pairs a screen index with the list of view and layout items tracked for that screen; both are
 * settable, and the list starts empty rather than null.
 */
using System.Collections.Generic;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartRC.Background.ScreenHelper
{
    public class ViewTrackerData
    {
        private int _ScreenIndex = 0;
        private List<ViewAndLayoutItem> _viewItems = new List<ViewAndLayoutItem>();


        public ViewTrackerData(int screen)
        {
            this._ScreenIndex = screen;
        }


        public int ScreenIndex
        {
            get { return _ScreenIndex; }
            set { _ScreenIndex = value; }
        }

        public List<ViewAndLayoutItem> ViewItems
        {
            get { return _viewItems; }
            set { _viewItems = value; }
        }
    }
}
