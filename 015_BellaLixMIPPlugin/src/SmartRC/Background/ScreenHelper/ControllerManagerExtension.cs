using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace BellaLix.MIPPlugin.SmartRC.Background.ScreenHelper
{
    /// <summary>
    /// The client's screen numbering: index 0 is the primary screen, then the other screens in
    /// the order the system lists them.
    /// </summary>
    public class ControllerManagerExtension
    {
        private static ControllerManagerExtension _instance;

        public static ControllerManagerExtension Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new ControllerManagerExtension();
                return _instance;
            }
        }

        /// <summary>
        /// An index outside the screens throws ArgumentOutOfRangeException.
        /// </summary>
        internal Rectangle GetBoundsOfScreen(int screenIndex)
        {
            List<System.Windows.Forms.Screen> screens = new List<System.Windows.Forms.Screen>();
            screens.Add(System.Windows.Forms.Screen.PrimaryScreen);
            screens.AddRange(System.Windows.Forms.Screen.AllScreens.Where(s => !s.Primary));
            return screens[screenIndex].Bounds;
        }
    }
}
