namespace ServerCommandService {
    
    /// <summary>
    /// The contract of the management server's ServerCommandService as its client class
    /// (ServerCommandServiceClient) calls it.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://videoos.net/2/XProtectCSServerCommand", ConfigurationName="ServerCommandService.IServerCommandService")]
    public interface IServerCommandService {
        
        [System.ServiceModel.OperationContractAttribute()]
        int GetVersion();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<int> GetVersionAsync();
        
        [System.ServiceModel.OperationContractAttribute()]
        string GetServerVersion();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<string> GetServerVersionAsync();
        
        [System.ServiceModel.OperationContractAttribute()]
        ProductInfo GetProductInfo();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<ProductInfo> GetProductInfoAsync();
        
        [System.ServiceModel.OperationContractAttribute()]
        SystemLicenseInfo GetSystemLicenseInfo();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<SystemLicenseInfo> GetSystemLicenseInfoAsync();
        
        [System.ServiceModel.OperationContractAttribute()]
        SmartClientVersion GetSmartClientVersion();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<SmartClientVersion> GetSmartClientVersionAsync();
        
        [System.ServiceModel.OperationContractAttribute()]
        SmartClientVersion CheckSmartClientVersion(int major, int minor, string revision);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<SmartClientVersion> CheckSmartClientVersionAsync(int major, int minor, string revision);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool IsOnline();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<bool> IsOnlineAsync();
        
        [System.ServiceModel.OperationContractAttribute()]
        LoginInfo Login(System.Guid instanceId, string currentToken);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<LoginInfo> LoginAsync(System.Guid instanceId, string currentToken);
        
        [System.ServiceModel.OperationContractAttribute()]
        void Logout(System.Guid instanceId, string currentToken);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task LogoutAsync(System.Guid instanceId, string currentToken);
        
        [System.ServiceModel.OperationContractAttribute()]
        string Authorize(string userDomainName, AuthorizationActionType type);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<string> AuthorizeAsync(string userDomainName, AuthorizationActionType type);
        
        [System.ServiceModel.OperationContractAttribute()]
        UserInfo GetUserInfo(string token);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<UserInfo> GetUserInfoAsync(string token);
        
        [System.ServiceModel.OperationContractAttribute()]
        ConfigurationInfo GetConfiguration(string token);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<ConfigurationInfo> GetConfigurationAsync(string token);
        
        [System.ServiceModel.OperationContractAttribute()]
        RecorderInfo[] GetConfigurationRecorders(string token, System.Guid[] recorderIds);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<RecorderInfo[]> GetConfigurationRecordersAsync(string token, System.Guid[] recorderIds);
        
        [System.ServiceModel.OperationContractAttribute()]
        HardwareInfo[] GetConfigurationHardware(string token, System.Guid[] hardwareIds);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<HardwareInfo[]> GetConfigurationHardwareAsync(string token, System.Guid[] hardwareIds);
        
        [System.ServiceModel.OperationContractAttribute()]
        DeviceDisabledInfo[] GetDevicesDisabled(string token);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<DeviceDisabledInfo[]> GetDevicesDisabledAsync(string token);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Collections.DictionaryEntry[] GetVmoServicesList();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<System.Collections.DictionaryEntry[]> GetVmoServicesListAsync();
        
        [System.ServiceModel.OperationContractAttribute()]
        ViewGroupInfo[] GetViewGroups(string token);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<ViewGroupInfo[]> GetViewGroupsAsync(string token);
        
        [System.ServiceModel.OperationContractAttribute()]
        ViewGroupInternal GetViewGroupData(string token, System.Guid viewGroupId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<ViewGroupInternal> GetViewGroupDataAsync(string token, System.Guid viewGroupId);
        
        [System.ServiceModel.OperationContractAttribute()]
        SetViewGroupDataResultType SetViewGroupData(string token, System.Guid viewGroupId, ViewGroupInternalData viewGroupdata);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<SetViewGroupDataResultType> SetViewGroupDataAsync(string token, System.Guid viewGroupId, ViewGroupInternalData viewGroupdata);
        
        [System.ServiceModel.OperationContractAttribute()]
        CustomSettingInternal GetCustomSettingDataGlobal(string token, System.Guid customSettingId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<CustomSettingInternal> GetCustomSettingDataGlobalAsync(string token, System.Guid customSettingId);
        
        [System.ServiceModel.OperationContractAttribute()]
        CustomSettingInternal GetCustomSettingDataUser(string token, System.Guid customSettingId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<CustomSettingInternal> GetCustomSettingDataUserAsync(string token, System.Guid customSettingId);
        
        [System.ServiceModel.OperationContractAttribute()]
        SetCustomSettingResultType SetCustomSettingDataGlobal(string token, System.Guid customSettingId, CustomSettingInternalData customSettingData, bool forceOverride);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<SetCustomSettingResultType> SetCustomSettingDataGlobalAsync(string token, System.Guid customSettingId, CustomSettingInternalData customSettingData, bool forceOverride);
        
        [System.ServiceModel.OperationContractAttribute()]
        SetCustomSettingResultType SetCustomSettingDataUser(string token, System.Guid customSettingId, CustomSettingInternalData customSettingData, bool forceOverride);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<SetCustomSettingResultType> SetCustomSettingDataUserAsync(string token, System.Guid customSettingId, CustomSettingInternalData customSettingData, bool forceOverride);
        
        [System.ServiceModel.OperationContractAttribute()]
        void EventTrigger(string token, System.Guid eventId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task EventTriggerAsync(string token, System.Guid eventId);
        
        [System.ServiceModel.OperationContractAttribute()]
        void EventTriggerWithMetadata(string token, System.Guid eventId, KeyValue[] metadata);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task EventTriggerWithMetadataAsync(string token, System.Guid eventId, KeyValue[] metadata);
        
        [System.ServiceModel.OperationContractAttribute()]
        AlertOccurrence[] AlertsGetAroundWithSpan(string token, System.Guid[] alertIds, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<AlertOccurrence[]> AlertsGetAroundWithSpanAsync(string token, System.Guid[] alertIds, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter);
        
        [System.ServiceModel.OperationContractAttribute()]
        void MatrixMonitorActivateCamera(string token, System.Guid matrixMonitorId, System.Guid deviceId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task MatrixMonitorActivateCameraAsync(string token, System.Guid matrixMonitorId, System.Guid deviceId);
        
        [System.ServiceModel.OperationContractAttribute()]
        Change[] QueryChanges(string token, System.DateTime changesFrom);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<Change[]> QueryChangesAsync(string token, System.DateTime changesFrom);
        
        [System.ServiceModel.OperationContractAttribute()]
        RecorderInfo QueryRecorderInfo(string token, System.Guid recorderId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<RecorderInfo> QueryRecorderInfoAsync(string token, System.Guid recorderId);
        
        [System.ServiceModel.OperationContractAttribute()]
        BookmarkReference BookmarkGetNewReference(string token, System.Guid deviceId, bool live);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<BookmarkReference> BookmarkGetNewReferenceAsync(string token, System.Guid deviceId, bool live);
        
        [System.ServiceModel.OperationContractAttribute()]
        Bookmark BookmarkCreate(string token, System.Guid deviceId, System.DateTime timeBegin, System.DateTime timeTrigged, System.DateTime timeEnd, string reference, string header, string description);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<Bookmark> BookmarkCreateAsync(string token, System.Guid deviceId, System.DateTime timeBegin, System.DateTime timeTrigged, System.DateTime timeEnd, string reference, string header, string description);
        
        [System.ServiceModel.OperationContractAttribute()]
        Bookmark BookmarkUpdate(string token, System.Guid bookmarkId, System.Guid deviceId, System.DateTime timeBegin, System.DateTime timeTrigged, System.DateTime timeEnd, string reference, string header, string description);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<Bookmark> BookmarkUpdateAsync(string token, System.Guid bookmarkId, System.Guid deviceId, System.DateTime timeBegin, System.DateTime timeTrigged, System.DateTime timeEnd, string reference, string header, string description);
        
        [System.ServiceModel.OperationContractAttribute()]
        void BookmarkDelete(string token, System.Guid bookmarkId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task BookmarkDeleteAsync(string token, System.Guid bookmarkId);
        
        [System.ServiceModel.OperationContractAttribute()]
        Bookmark BookmarkGet(string token, System.Guid bookmarkId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<Bookmark> BookmarkGetAsync(string token, System.Guid bookmarkId);
        
        [System.ServiceModel.OperationContractAttribute()]
        Bookmark[] BookmarkSearchTime(string token, System.DateTime time, TimeDuration timeLimit, int countLimit, MediaDeviceType[] deviceTypes, System.Guid[] optDeviceIds, string[] optUsers, string optSearchStr);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<Bookmark[]> BookmarkSearchTimeAsync(string token, System.DateTime time, TimeDuration timeLimit, int countLimit, MediaDeviceType[] deviceTypes, System.Guid[] optDeviceIds, string[] optUsers, string optSearchStr);
        
        [System.ServiceModel.OperationContractAttribute()]
        Bookmark[] BookmarkSearchFromBookmark(string token, System.Guid fromBookmarkId, TimeDuration timeLimit, int countLimit, MediaDeviceType[] deviceTypes, System.Guid[] optDeviceIds, string[] optUsers, string optSearchStr);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<Bookmark[]> BookmarkSearchFromBookmarkAsync(string token, System.Guid fromBookmarkId, TimeDuration timeLimit, int countLimit, MediaDeviceType[] deviceTypes, System.Guid[] optDeviceIds, string[] optUsers, string optSearchStr);
        
        [System.ServiceModel.OperationContractAttribute()]
        void RegisterIntegration(string token, string instanceId, System.Guid integrationId, string integrationVersion, string integrationName, string manufacturerName);
        
        [System.ServiceModel.OperationContractAttribute()]
        MarkedDataReference MarkedDataGetNewReference(string token, System.Guid[] deviceId, bool live);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<MarkedDataReference> MarkedDataGetNewReferenceAsync(string token, System.Guid[] deviceId, bool live);
        
        [System.ServiceModel.OperationContractAttribute()]
        MarkedDataResult MarkedDataCreate(string token, System.Guid markedDataId, System.Guid[] deviceIds, System.DateTime timeStart, System.DateTime timeTag, System.DateTime timeEnd, string reference, string header, string description, int markedDataType, bool useRetention, System.DateTime retentionExpire, RetentionOption retentionOption);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<MarkedDataResult> MarkedDataCreateAsync(string token, System.Guid markedDataId, System.Guid[] deviceIds, System.DateTime timeStart, System.DateTime timeTag, System.DateTime timeEnd, string reference, string header, string description, int markedDataType, bool useRetention, System.DateTime retentionExpire, RetentionOption retentionOption);
        
        [System.ServiceModel.OperationContractAttribute()]
        MarkedDataResult MarkedDataUpdate(string token, System.Guid markedDataId, System.Guid[] deviceIds, System.DateTime timeStart, System.DateTime timeTag, System.DateTime timeEnd, string reference, string header, string description, int markedDataType, bool useRetention, System.DateTime retentionExpire, RetentionOption retentionOption);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<MarkedDataResult> MarkedDataUpdateAsync(string token, System.Guid markedDataId, System.Guid[] deviceIds, System.DateTime timeStart, System.DateTime timeTag, System.DateTime timeEnd, string reference, string header, string description, int markedDataType, bool useRetention, System.DateTime retentionExpire, RetentionOption retentionOption);
        
        [System.ServiceModel.OperationContractAttribute()]
        MarkedDataResult[] MarkedDataDelete(string token, System.Guid[] markedDataIds);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<MarkedDataResult[]> MarkedDataDeleteAsync(string token, System.Guid[] markedDataIds);
        
        [System.ServiceModel.OperationContractAttribute()]
        MarkedData MarkedDataGet(string token, System.Guid markedDataId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<MarkedData> MarkedDataGetAsync(string token, System.Guid markedDataId);
        
        [System.ServiceModel.OperationContractAttribute()]
        MarkedData[] MarkedDataSearch(string token, System.Guid[] deviceIds, string searchText, string[] users, System.DateTime createdFromTime, System.DateTime createdToTime, System.DateTime markedDataFromTime, System.DateTime markedDataToTime, System.DateTime tagTimeFromTime, System.DateTime tagTimeToTime, System.DateTime retentionExpireFrom, System.DateTime retentionExpireTo, int pageIndex, int pageSize, SortOrderOption sortOrder, bool sortAscending);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<MarkedData[]> MarkedDataSearchAsync(string token, System.Guid[] deviceIds, string searchText, string[] users, System.DateTime createdFromTime, System.DateTime createdToTime, System.DateTime markedDataFromTime, System.DateTime markedDataToTime, System.DateTime tagTimeFromTime, System.DateTime tagTimeToTime, System.DateTime retentionExpireFrom, System.DateTime retentionExpireTo, int pageIndex, int pageSize, SortOrderOption sortOrder, bool sortAscending);
        
        [System.ServiceModel.OperationContractAttribute()]
        ClientProfile GetClientProfile(string token, bool withSetting);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<ClientProfile> GetClientProfileAsync(string token, bool withSetting);
        
        [System.ServiceModel.OperationContractAttribute()]
        PresetInfo[] GetPresets(string token, System.Guid deviceId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<PresetInfo[]> GetPresetsAsync(string token, System.Guid deviceId);
        
        [System.ServiceModel.OperationContractAttribute()]
        void DeletePreset(string token, System.Guid id, System.Guid deviceId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task DeletePresetAsync(string token, System.Guid id, System.Guid deviceId);
        
        [System.ServiceModel.OperationContractAttribute()]
        void UpdatePresetName(string token, System.Guid id, System.Guid deviceId, string newName);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task UpdatePresetNameAsync(string token, System.Guid id, System.Guid deviceId, string newName);
        
        [System.ServiceModel.OperationContractAttribute()]
        void UpdatePresetPosition(string token, System.Guid id, System.Guid deviceId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task UpdatePresetPositionAsync(string token, System.Guid id, System.Guid deviceId);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid CreatePreset(string token, System.Guid deviceId, string name);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<System.Guid> CreatePresetAsync(string token, System.Guid deviceId, string name);
        
        [System.ServiceModel.OperationContractAttribute()]
        void OrderPresets(string token, System.Guid deviceId, System.Guid[] ids);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task OrderPresetsAsync(string token, System.Guid deviceId, System.Guid[] ids);
    }
}
