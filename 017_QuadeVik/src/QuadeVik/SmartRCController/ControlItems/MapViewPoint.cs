/*
 * Groups a view point's Guid, name, item list, custom layout and display time in seconds. Because
 * it is a struct, assignment copies it, so a setter called on a copy leaves the original
 * unchanged, while the item list is shared between copies. default(MapViewPoint) has a null name
 * and list and zero seconds.
 */
using System;
using System.Collections.Generic;

namespace QuadeVik.SmartRCController.ControlItems
{
    public struct MapViewPoint
    {
        private Guid viewPointId;
        private string viewPointName;
        private List<Object> viewPointItems;
        private int _SecondsToShow;
        private Layout.CustomViewLayout customLayout;

        public MapViewPoint(Guid id, string name, List<Object> vPointItems, Layout.CustomViewLayout cLayout, int secondsToShow)
        {
            _SecondsToShow = secondsToShow;
            viewPointId = id;
            viewPointName = name;
            viewPointItems = vPointItems;
            customLayout = cLayout;
        }

        public Guid ViewPointId { get => viewPointId; set => viewPointId = value; }
        public string ViewPointName { get => viewPointName; set => viewPointName = value; }
        public List<Object> ViewPointItems { get => viewPointItems; set => viewPointItems = value; }
        public int SecondsToShow { get => _SecondsToShow; set => _SecondsToShow = value; }
        public Layout.CustomViewLayout CustomViewLayout { get => customLayout; set => customLayout = value; }
    }
}
