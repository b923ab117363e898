/*
 * Pairs one Display.Monitor with a MapViewPoint and a MapPresetCam for a scenario. The constructor
 * stores all three as given with no null checks, and each property can replace its reference
 * later.
 */
namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    public class ScenarioViewMonitor
    {
        private MapViewPoint viewPoint;
        private MapPresetCam presetCam;
        private Display.Monitor scenarioMonitor;

        public ScenarioViewMonitor(Display.Monitor monitor, MapViewPoint viewPoint, MapPresetCam presetCam)
        {
            this.scenarioMonitor = monitor;
            this.viewPoint = viewPoint;
            this.presetCam = presetCam;
        }

        public MapViewPoint ScenarioViewPoint
        {
            get { return this.viewPoint; }
            set { this.viewPoint = value; }
        }

        public MapPresetCam MapPresetCamera
        {
            get { return this.presetCam; }
            set { this.presetCam = value; }
        }

        public Display.Monitor ScenarioMonitor
        {
            get { return this.scenarioMonitor; }
            set { this.scenarioMonitor = value; }
        }
    }
}
