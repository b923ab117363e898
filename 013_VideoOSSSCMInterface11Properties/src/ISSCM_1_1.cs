using System.Collections.Generic;

namespace SSCM.Interface
{
    /// <summary>
    /// Version 1.1 of the manager interface: pages, systems with an id and elements placed on a page.
    /// </summary>
    public interface ISSCM_1_1 : ISSCM_1_0
    {
        ISSCMResult1_0 StartAddPage(string SystemName, string PageName, string FileName, string DownloadPath, IDictionary<string, string> localizedHeaders, string localizedPageName);

        ISSCMResult1_0 StartRemovePage(string SystemName, string PageName);

        ISSCMResult1_0 StartAddElement(string InstallerPath, string UninstallerCommand, string DisplayName, string PageName, string GroupName, string Version, string Language, IDictionary<string, string> localizedgroupnames, IDictionary<string, string> localizedversionnames,
            IDictionary<string, string> localizeddisplaynames, IDictionary<string, string> localizeddescriptions, bool bShowWithAllLanguages);

        ISSCMResult1_0 StartAddSystem(string Id, string DownloadpagePath, string Name);
    }
}
