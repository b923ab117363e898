// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Client
{
    /// <summary>A page of the Smart Client's settings window (WPF).</summary>
    public abstract class SettingsPanelPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Title { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract System.Windows.Controls.UserControl GenerateUserControl();
        public abstract void CloseUserControl();
        public abstract bool TrySaveChanges(out string errorMessage);

        private readonly System.Collections.Generic.Dictionary<string, string> _properties = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>Reads the properties saved under the Id; false when none were saved.</summary>
        public bool LoadProperties(bool privateSetting)
        {
            System.Xml.XmlNode node = Configuration.Instance.GetOptionsConfiguration(Id, privateSetting);
            foreach (System.Collections.Generic.KeyValuePair<string, string> p in OptionsProperties.Read(node))
                _properties[p.Key] = p.Value;
            return node != null;
        }

        public string GetProperty(string key)
        {
            string value;
            return _properties.TryGetValue(key, out value) ? value : null;
        }

        public void SetProperty(string key, string value)
        {
            _properties[key] = value;
        }

        public void SaveProperties(bool privateSetting)
        {
            Configuration.Instance.SaveOptionsConfiguration(Id, privateSetting, OptionsProperties.Write(_properties));
        }
    }
}
