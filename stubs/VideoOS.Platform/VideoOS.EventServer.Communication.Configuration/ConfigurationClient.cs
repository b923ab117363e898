// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
// The alarm data settings are the alarmcategory elements (number, name) of Site.xml.
using System.Linq;
using System.Xml.Linq;
using VideoOS.Platform;

namespace VideoOS.EventServer.Communication.Configuration
{
    public class ConfigurationClient
    {
        public AlarmDataSettings GetAlarmDataSettings()
        {
            return new AlarmDataSettings
            {
                Categories = SiteStore.Site.Elements("alarmcategory").Select(e => new AlarmCategory { Number = (int)e.Attribute("number"), Name = (string)e.Attribute("name") }).ToArray()
            };
        }
    }
}
