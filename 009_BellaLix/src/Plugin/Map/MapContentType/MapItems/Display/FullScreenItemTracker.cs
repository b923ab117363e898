/*
 * Pairs an index with a fullscreen flag; both are set at construction and can be changed
 * afterwards through read-write properties.
 */
using System;

namespace BellaLix.Plugin.Map.MapContentType.MapItems.Display
{
    public class FullScreenItemTracker
    {
        private int _Index;
        private bool _Fullscreen;

        /// <summary>
        /// Neither argument is checked, so any index, including a negative one, is stored as given.
        /// </summary>
        public FullScreenItemTracker(int index, bool fullscreen)
        {
            _Index = index;
            _Fullscreen = fullscreen;
        }

        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        public bool Fullscreen
        {
            get { return _Fullscreen; }
            set { _Fullscreen = value; }
        }
    }
}
