using System;
using System.Globalization;

namespace BellaLix.MIPPlugin.SmartRC.Client
{
    /// <summary>
    /// The settings of one special play view item, as the controller inserts them: CameraId,
    /// PreviewType, PlayTime, loopSecondsBefore, loopSecondsAfter, looptext (and AlarmId).
    /// </summary>
    public class SpecialPlayViewItemManager : VideoOS.Platform.Client.ViewItemManager
    {
        public SpecialPlayViewItemManager()
            : base("SpecialPlayViewItemManager")
        {
        }

        public event EventHandler PropertyChangedEvent;
        public event EventHandler PropertiesReady;

        public Guid CameraId { get; private set; }
        public PreviewType PreviewType { get; private set; }
        public DateTime PlayTime { get; private set; }
        public int LoopSecondsBefore { get; private set; }
        public int LoopSecondsAfter { get; private set; }
        public string LoopText { get; private set; }

        public override void PropertiesLoaded()
        {
            Guid cameraId;
            CameraId = Guid.TryParse(GetProperty("CameraId"), out cameraId) ? cameraId : Guid.Empty;
            PreviewType previewType;
            PreviewType = Enum.TryParse(GetProperty("PreviewType") ?? "", true, out previewType) ? previewType : PreviewType.live;
            DateTime playTime;
            PlayTime = DateTime.TryParse(GetProperty("PlayTime") ?? "", CultureInfo.CurrentCulture, DateTimeStyles.None, out playTime) ? playTime : DateTime.Now;
            int seconds;
            LoopSecondsBefore = int.TryParse(GetProperty("loopSecondsBefore"), out seconds) ? seconds : 0;
            LoopSecondsAfter = int.TryParse(GetProperty("loopSecondsAfter"), out seconds) ? seconds : 0;
            LoopText = GetProperty("looptext") ?? string.Empty;
            PropertiesReady?.Invoke(this, EventArgs.Empty);
        }

        public override VideoOS.Platform.Client.ViewItemWpfUserControl GenerateViewItemWpfUserControl()
        {
            return new SpecialPlayViewItemWpfUserControl(this);
        }

        /// <summary>
        /// Called by the control when it closes for good.
        /// </summary>
        public void FinalClose()
        {
            PropertyChangedEvent = null;
            PropertiesReady = null;
        }
    }
}
