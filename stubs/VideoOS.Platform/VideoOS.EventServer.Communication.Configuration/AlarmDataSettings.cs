// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
namespace VideoOS.EventServer.Communication.Configuration
{
    public class AlarmDataSettings
    {
        public AlarmCategory[] Categories { get; set; }
    }
}
