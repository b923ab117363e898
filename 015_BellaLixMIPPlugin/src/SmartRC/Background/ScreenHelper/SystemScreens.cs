/*
 * Maps a screen index to a monitor. ScreenBoundsOf delegates to ControllerManagerExtension, while
 * getScreenByIndex orders Screen.AllScreens left to right, falling back to the primary screen for
 * an out-of-range index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaLix.MIPPlugin.SmartRC.Background.ScreenHelper
{
    public class SystemScreens
    {
        public static Rectangle ScreenBoundsOf(int screenIndex)
        {
            return ControllerManagerExtension.Instance.GetBoundsOfScreen(screenIndex);
        }

        public static Screen getScreenByIndex(int screenIndex)
        {
            Screen[] screens = Screen.AllScreens;
            List<Screen> _sortedList = screens.ToList();
            _sortedList.Sort((screenA, screenB) =>
            {
                // Screens whose X positions differ by less than 100 pixels are treated as one
                // column and ordered top to bottom. For example, screens at X 0 and X 50 compare
                // by Y, while screens at X 0 and X 1920 compare by X.
                if (Math.Abs(screenA.Bounds.X - screenB.Bounds.X) < 100)
                    return screenA.Bounds.Y.CompareTo(screenB.Bounds.Y);
                else
                    return screenA.Bounds.X.CompareTo(screenB.Bounds.X);
            });
            
            if (screenIndex >= 0 && screenIndex < _sortedList.Count)
                return _sortedList[screenIndex];
            else
                return Screen.PrimaryScreen;
        }
    }
}
