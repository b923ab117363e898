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

        /// <summary>The page's properties, stored as the options configuration under the page's Id.</summary>
        private System.Collections.Generic.Dictionary<string, string> _properties = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>Reads the stored properties; false when none were saved.</summary>
        public bool LoadProperties(bool privateSetting)
        {
            System.Xml.XmlNode node = Configuration.Instance.GetOptionsConfiguration(Id, privateSetting);
            _properties = OptionsProperties.Read(node);
            return node != null;
        }

        public void SaveProperties(bool privateSetting)
        {
            Configuration.Instance.SaveOptionsConfiguration(Id, privateSetting, OptionsProperties.Write(_properties));
        }

        /// <summary>The property's value, null when it is not there.</summary>
        public string GetProperty(string key)
        {
            string value;
            return _properties.TryGetValue(key, out value) ? value : null;
        }

        public void SetProperty(string key, string value)
        {
            _properties[key] = value;
        }
    }
}
