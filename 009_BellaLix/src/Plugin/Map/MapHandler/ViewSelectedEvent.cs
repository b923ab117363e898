/*
 * Event arguments carrying a view type string, a list of source Guids and a Monitor, all set by
 * the constructor and replaceable later through settable properties.
 */
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using System;
using System.Collections.Generic;

namespace BellaLix.Plugin.Map.MapHandler
{
    public class ViewSelectedEvent : EventArgs
    {
        private List<Guid> selectedSource;
        private Monitor screenIndex;
        private string viewType = string.Empty;

        /// <summary>
        /// The list reference is stored as passed, so later edits to the caller's list show through
        /// SelectedSource.
        /// </summary>
        public ViewSelectedEvent(string type, List<Guid> selected, Monitor screenIndex)
        {
            this.viewType = type;
            this.selectedSource = selected;
            this.screenIndex = screenIndex;
        }

        public string ViewType
        {
            get { return viewType; }
            set { viewType = value; }
        }
        public List<Guid> SelectedSource
        {
            get { return selectedSource; }
            set { selectedSource = value; }
        }
        public Monitor SelectedScreen
        {
            get { return screenIndex; }
            set { screenIndex = value; }
        }
    }
}
