using System.Diagnostics;

namespace AlneNexUpdateApplication
{
    /// <summary>
    /// The updater runs elevated; the client it restarts must not. The shell (explorer.exe) runs
    /// without elevation, so the client is started through it.
    /// </summary>
    public static class UnelevatedProcessStarter
    {
        public static void StartUnelevated(string exePath)
        {
            Process.Start(new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = "\"" + exePath + "\"",
                UseShellExecute = false
            });
        }
    }
}
