/*
 * Holds one alert occurrence as plain public fields (id, group, name, time and priority), all set
 * once by the constructor and open to change afterwards.
 */
using System;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
	/// <summary>
	/// Summary description for AlertOccurenceItem.
	/// </summary>
	public class AlertOccurenceItem
	{
	    public Guid AlertId;
	    public string AlertGroup;
	    public string AlertName;
	    public DateTime AlertTime;
        public string AlertPriority;
        
		public AlertOccurenceItem(Guid alertId, string alertGroup, string alertName, DateTime alertTime, string alertPriority)
		{
		    AlertId = alertId;
		    AlertGroup = alertGroup;
		    AlertName = alertName;
		    AlertTime = alertTime;
		    AlertPriority = alertPriority;
        }
	}
}
