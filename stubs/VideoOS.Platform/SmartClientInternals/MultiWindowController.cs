// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
using System.Linq;
using System.Windows.Forms;

namespace VideoOS.Platform.SmartClientInternals
{
    /// <summary>The client's screens: the primary one and the others, as the display reports them.</summary>
    internal class MultiWindowController
    {
        internal ClientScreen PrimaryScreen
        {
            get { return new ClientScreen(Screen.PrimaryScreen, 0); }
        }

        internal object[] SecondaryScreens
        {
            get { return Screen.AllScreens.Where(s => !s.Primary).Select((s, i) => (object)new ClientScreen(s, i + 1)).ToArray(); }
        }
    }
}
