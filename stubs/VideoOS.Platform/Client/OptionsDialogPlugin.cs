// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Client
{
    /// <summary>A page of the Smart Client's options dialog.</summary>
    public abstract class OptionsDialogPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract OptionsDialogUserControl GenerateUserControl();
        public abstract bool SaveChanges();

        public virtual string GetLastSaveError()
        {
            return "";
        }

        /// <summary>The page's properties, stored as the options configuration under the page's Id.</summary>
        protected Dictionary<string, string> _properties = new Dictionary<string, string>();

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
