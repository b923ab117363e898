/*
 * Map marker for a view point. Besides the base position and icons it holds a name, an untyped
 * list of items, a view Guid, two optional layouts of different types (CustomViewLayout and
 * CustomLayout) and a display time in seconds. The constructor passes viewPointId to the base as
 * MapItemObjectId and also keeps it in its own field. The ViewPointId setter changes only its own
 * field, so the two ids can differ afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BellaLix.MIPPlugin.SmartControlRoom;
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    public class MapViewPoint : MapObjectItem
    {
        private Guid viewPointId;
        private String viewPointName;
        /// <summary>
        /// The element type is object, so readers must cast, and the list is stored by reference.
        /// </summary>
        private List<object> viewPointItems;
        private int secondsToShow;
        private Guid viewId;
        private CustomViewLayout systemMonitorLayout = null;
        private CustomLayout jleMonitorLayout = null;

        /// <summary>
        /// Uses the base parameterless constructor, so the position is (1,1), the paths, images and
        /// layouts are null, and SecondsToShow is 0.
        /// </summary>
        public MapViewPoint()
        {
        }

        /// <summary>
        /// Both layouts may be null, since nothing here checks them.
        /// </summary>
        public MapViewPoint(
            Guid viewPointId, 
            String name, 
            List<object> vPointItems,
            Guid viewId,
            CustomViewLayout milestoneLayout,
            CustomLayout johnLayMonitorLayout,
            int secondsToShow,
            float posX, 
            float posY, 
            Size size, 
            String iconImagePath, 
            String iconImagePath_inactive)
            : base(
                    viewPointId, 
                    size, 
                    posX, 
                    posY, 
                    iconImagePath, 
                    iconImagePath_inactive)
        {
            this.viewId = viewId;
            this.systemMonitorLayout = milestoneLayout;
            this.jleMonitorLayout = johnLayMonitorLayout;
            this.viewPointId = viewPointId;
            this.viewPointName = name;
            this.viewPointItems = vPointItems;
            this.secondsToShow = secondsToShow;
        }

        public int SecondsToShow
        {
            get { return this.secondsToShow; }
            set { this.secondsToShow = value; }
        }

        public CustomViewLayout SystemMonitorLayout
        {
            get { return this.systemMonitorLayout; }
            set { this.systemMonitorLayout = value; }
        }

        public CustomLayout JohnLayMonitorLayout
        {
            get { return this.jleMonitorLayout; }
            set { this.jleMonitorLayout = value; }
        }

        public Guid ViewPointId
        {
            get { return this.viewPointId; }
            set { this.viewPointId = value; }
        }

        public String ViewPointName
        {
            get { return this.viewPointName; }
            set { this.viewPointName = value; }
        }

        public List<object> ViewPointItem
        {
            get { return this.viewPointItems; }
            set { this.viewPointItems = value; }
        }

        public Guid ViewId
        {
            get { return this.viewId; }
            set { this.viewId = value; }
        }

        
    }
}
