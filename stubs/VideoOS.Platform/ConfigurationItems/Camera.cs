// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
using System;
using System.Linq;

namespace VideoOS.Platform.ConfigurationItems
{
    /// <summary>
    /// A camera's configuration, read from the site item: presets are its child items of kind Preset,
    /// the shortcut its property Shortcut, Enabled its property Enabled (default true).
    /// </summary>
    public class Camera
    {
        public Camera(FQID fqid)
        {
            Item item = Configuration.Instance.GetItem(fqid.ObjectId, Kind.Camera);
            if (item == null)
                throw new ArgumentException("No camera " + fqid.ObjectId);
            Id = item.FQID.ObjectId.ToString();
            Name = item.Name;
            string value;
            Enabled = !item.Properties.TryGetValue("Enabled", out value) || bool.Parse(value);
            foreach (Item preset in item.GetChildren().Where(c => c.FQID.Kind == Kind.Preset))
                PtzPresetFolder.PtzPresets.Add(new PtzPreset { Id = preset.FQID.ObjectId.ToString(), Name = preset.Name });
            ClientSettingsFolder.ClientSettings.Add(new ClientSettings { Shortcut = item.Properties.TryGetValue("Shortcut", out value) ? int.Parse(value) : 0 });
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public bool Enabled { get; private set; }
        public PtzPresetFolder PtzPresetFolder { get; } = new PtzPresetFolder();
        public ClientSettingsFolder ClientSettingsFolder { get; } = new ClientSettingsFolder();
    }
}
