/*
 * Camera preset for a scenario monitor: the camera, a preset name, a quality value, a header
 * colour, and whether to show live video or playback starting at PlayTime with PlaybackLoopTime.
 * The parameterless constructor keeps the defaults, which are Guid.Empty, a null name, quality
 * 100, a black header, live view, loop time 0 and DateTime.MinValue. The full constructor replaces
 * every one of them with its arguments, and no value is range-checked.
 */
using System;
using System.Drawing;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    public class MapPresetCam
    {
        private Guid camGuid;
        private String presetName;
        private int quality = 100;
        private Color headerColor = Color.Black;
        private bool isLiveView = true;
        private int playbackLoopTime = 0;
        private DateTime playTime = DateTime.MinValue;

        public MapPresetCam()
        {
            camGuid = Guid.Empty;
        }

        public MapPresetCam(Guid camGuid, String presName, int quality, Color headerColor, bool isLiveView, DateTime playbackTime, int playLoopTime)
        {
            this.camGuid = camGuid;
            this.presetName = presName;
            this.quality = quality;
            this.headerColor = headerColor;
            this.isLiveView = isLiveView;
            this.playTime = playbackTime;
            this.playbackLoopTime = playLoopTime;
        }

        public Guid CameraGuid
        {
            get { return this.camGuid; }
            set { this.camGuid = value; }
        }

        public String PresetName
        {
            get { return this.presetName; }
            set { this.presetName = value; }
        }

        public int Quality
        {
            get { return this.quality; }
            set { this.quality = value; }
        }
        public Color HeaderColor { get => headerColor; set => headerColor = value; }
        public bool IsLiveView { get => isLiveView; set => isLiveView = value; }
        public int PlaybackLoopTime { get => playbackLoopTime; set => playbackLoopTime = value; }
        public DateTime PlayTime { get => playTime; set => playTime = value; }
    }
}
