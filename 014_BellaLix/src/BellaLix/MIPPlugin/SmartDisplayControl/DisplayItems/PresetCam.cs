/*
 * Holds a camera Guid, a preset name, a quality number and a header color as a mutable record. The
 * parameterless constructor leaves an empty Guid, a null name, quality 100 and a black header. The
 * other constructor sets all four values as given, without checks.
 */
using System;
using System.Drawing;

namespace BellaLix.MIPPlugin.SmartDisplayControl.DisplayItems
{
    public class PresetCam
    {
        #region --- PRIVATE VARIABLES ---

        private Guid camGuid;
        private string presetName;
        private int quality = 100;
        private Color headerColor = Color.Black;
      
        #endregion --- PRIVATE VARIABLES ---

        #region --- CONSTRUTOR---

        public PresetCam()
        {
            camGuid = Guid.Empty;
        }

        public PresetCam(Guid camGuid, string presName, int quality, Color headerColor)
        {
            this.camGuid = camGuid;
            this.presetName = presName;
            this.quality = quality;
            this.headerColor = headerColor;
        }

        #endregion

        #region --- GETTER / SETTER PROPERTIES ---
        public Guid CameraGuid { get => camGuid; set => camGuid = value; }
        public string PresetName { get => presetName; set => presetName = value; }
        public int Quality { get => quality; set => quality = value; }
        public Color HeaderColor { get => headerColor; set => headerColor = value; }

        #endregion
    }
}
