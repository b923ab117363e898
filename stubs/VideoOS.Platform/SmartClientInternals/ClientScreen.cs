// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
using System.Windows.Forms;

namespace VideoOS.Platform.SmartClientInternals
{
    /// <summary>One screen of the client: the system screen and the name the client shows.</summary>
    internal class ClientScreen
    {
        internal ClientScreen(Screen screen, int index)
        {
            Screen = screen;
            DisplayName = index == 0 ? "Primary Screen" : "Screen " + (index + 1);
        }

        internal Screen Screen { get; private set; }
        internal string DisplayName { get; private set; }
    }
}
