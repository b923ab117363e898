/*
 * Declares the calls a client makes to add or remove install elements and systems, suppress or
 * show the manager, report finished commands, set an application name and get a culture; most
 * return an ISSCMResult1_0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SSCM.Interface
{
    public interface ISSCM_1_0
    {
        ISSCMResult1_0 StartRemoveElement(string InstallerPath, string GroupName, string Version, string Language);

        ISSCMResult1_0 StartRemoveSystem(string Name);

        /// <summary>
        /// Each dictionary gives localized text for the group name, version or display name passed
        /// earlier in plain form.
        /// </summary>
        ISSCMResult1_0 StartAddElement(string InstallerPath, string UninstallerCommand, string DisplayName, string GroupName, string Version, string Language, IDictionary<string, string> localizedGroupnames, IDictionary<string, string> localizedVersionnames,
            IDictionary<string, string> localizeddisplaynames, bool bShowWithAllLanguages);

        ISSCMResult1_0 StartAddSystem(string DownloadpagePath, string Name);

        ISSCMResult1_0 StartSuppress();

        ISSCMResult1_0 ShowManager();

        /// <summary>
        /// Takes a command identifier of the kind an ISSCMResult1_0 carries, together with a status
        /// string.
        /// </summary>
        ISSCMResult1_0 ActionDone(string CommandId, string Status);

        void SetApplicatinName(string ApplicationName);

        CultureInfo GetCulture();
    }
}
