/*
 * Holds one camera tile's settings: the camera Guid, the preset, live or playback mode, and border
 * and label styling. The preset is kept both as a Guid and as a name. Reading PresetName looks up
 * the preset by Guid in the VideoOS.Platform configuration. Setting it searches the camera's
 * children for a matching Guid, so the two stay paired where the configuration allows. "FIX"
 * stands for no preset in both directions.
 */
using System;
using System.Drawing;
using System.Linq;
using VideoOS.Platform;

namespace QuadeVik.SmartRCController.ControlItems
{
    public class MapPresetCam
    {
        public const string NOPRESETS = "FIX";
        public const string NOPRESETSTXT = "1. No Movement";

        private Guid camGuid;
        private Guid presetId = Guid.Empty;
        private string _legacyPresetName = string.Empty;
        private bool _showBorder = false;
        private bool _showLabel = false;

        /// <summary>
        /// Style defaults are a red border of size 15 and black text on light grey at size 20,
        /// placed by the "top_left" string. Border and label stay hidden until ShowBorder or
        /// ShowLabel is set.
        /// </summary>
        private Color _BorderColor = Color.Red;
        private int _BorderSize = 15;
        private Color _LabelBackground = Color.LightGray;
        private Color _LabelTextColor = Color.Black;
        private string _LabelAlignement = "top_left";
        private int _LabelFontSize = 20;
        private string _LabelText = string.Empty;

        public bool IsLiveView { get; set; } = true;

        /// <summary>
        /// With only a Guid, PresetName comes entirely from the configuration lookup and reads
        /// "FIX" if that lookup fails.
        /// </summary>
        public MapPresetCam(Guid camGuid, Guid presId)
        {
            this.camGuid = camGuid;
            this.presetId = presId;
        }

        /// <summary>
        /// The camera is assigned first because the PresetName setter can only search for the Guid
        /// once camGuid is set. With the parameterless constructor, setting PresetName before
        /// CameraGuid leaves the Guid empty, and a later CameraGuid change does not retry the
        /// search.
        /// </summary>
        public MapPresetCam(Guid camGuid, string presName)
        {
            this.camGuid = camGuid;
            this.PresetName = presName;
        }

        public MapPresetCam() { }

        public Guid CameraGuid { get => camGuid; set => camGuid = value; }
        public Guid PresetGuid { get => presetId; set => presetId = value; }

        // The preset name is derived from the preset GUID wherever possible,
        // falling back to the stored name.
        public string PresetName
        {
            // Falls back to the stored name when the Guid is empty or the lookup throws or finds
            // nothing. With no stored name it returns "FIX".
            get
            {
                // Prefer ID-based lookup to build the runtime state safely
                if (presetId != Guid.Empty)
                {
                    try
                    {
                        Item preset = VideoOS.Platform.Configuration.Instance.GetItem(presetId, Kind.Preset);
                        if (preset != null) return preset.Name;
                    }
                    catch { }
                }
                return string.IsNullOrEmpty(_legacyPresetName) ? NOPRESETS : _legacyPresetName;
            }
            set
            {
                // Null, empty and "FIX" all store "FIX" and clear the Guid, so PresetName then
                // reads back as "FIX".
                if (string.IsNullOrEmpty(value) || value == NOPRESETS)
                {
                    _legacyPresetName = NOPRESETS;
                    presetId = Guid.Empty;
                    return;
                }

                // A different preset replaces the Guid held for the previous one.
                if (presetId != Guid.Empty && !string.Equals(PresetName, value, StringComparison.OrdinalIgnoreCase))
                {
                    // The comparison uses the current PresetName, which may be the name looked up
                    // in the configuration. With a Guid for "Door", setting "door" keeps the Guid,
                    // while "Gate" clears it and a search by name follows.
                    presetId = Guid.Empty;
                }

                _legacyPresetName = value;

                // Automatically attempt to resolve the name back into the GUID
                if (camGuid != Guid.Empty && presetId == Guid.Empty)
                {
                    // If no child of the camera matches, presetId stays empty and only the name is
                    // kept.
                    TryResolvePresetIdByName(value);
                }
            }
        }

        private void TryResolvePresetIdByName(string name)
        {
            try
            {
                Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(camGuid, Kind.Camera);
                if (camItem != null)
                {
                    // Look among the camera's children for an item with the given name
                    Item preset = camItem.GetChildren().FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                    if (preset != null)
                    {
                        // The first case-insensitive match wins. Exceptions from the configuration
                        // are swallowed and leave presetId empty.
                        presetId = preset.FQID.ObjectId;
                    }
                }
            }
            catch { }
        }

        public int PlaybackLoopTime { get; set; } = 0;
        public DateTime PlaybackTime { get; set; }
        public int ViewIntemIndex { get; set; }

        public bool ShowLabel { get => _showLabel; set => _showLabel = value; }
        public string LabelText { get => _LabelText; set => _LabelText = value; }
        public bool ShowBorder { get => _showBorder; set => _showBorder = value; }

        public Color BorderColor { get => _BorderColor; set => _BorderColor = value; }
        public int BorderSize { get => _BorderSize; set => _BorderSize = value; }
        public Color LabelBackground { get => _LabelBackground; set => _LabelBackground = value; }
        public Color LabelTextColor { get => _LabelTextColor; set => _LabelTextColor = value; }
        public string LabelAlignement { get => _LabelAlignement; set => _LabelAlignement = value; }
        public int LabelFontSize { get => _LabelFontSize; set => _LabelFontSize = value; }
    }
}
