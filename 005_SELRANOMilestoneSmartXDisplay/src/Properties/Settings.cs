using System.Configuration;

namespace SELRANO.Milestone.SmartXDisplay.Properties {
    
    internal sealed partial class Settings {
        
        public Settings() {
            // Mono's settings provider writes a setting that still holds its default value as an
            // empty value; giving every setting its own value before saving writes it as it is.
            this.SettingsSaving += (sender, e) => {
                foreach (SettingsProperty property in this.Properties) {
                    this[property.Name] = this[property.Name];
                }
            };
        }
    }
}
