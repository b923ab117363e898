namespace ServerCommandService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ServerCommandServiceClient : System.ServiceModel.ClientBase<IServerCommandService>, IServerCommandService {
        
        public ServerCommandServiceClient() {
        }
        
        public ServerCommandServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ServerCommandServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServerCommandServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServerCommandServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int GetVersion() {
            return base.Channel.GetVersion();
        }
        
        public System.Threading.Tasks.Task<int> GetVersionAsync() {
            return base.Channel.GetVersionAsync();
        }
        
        public string GetServerVersion() {
            return base.Channel.GetServerVersion();
        }
        
        public System.Threading.Tasks.Task<string> GetServerVersionAsync() {
            return base.Channel.GetServerVersionAsync();
        }
        
        public ProductInfo GetProductInfo() {
            return base.Channel.GetProductInfo();
        }
        
        public System.Threading.Tasks.Task<ProductInfo> GetProductInfoAsync() {
            return base.Channel.GetProductInfoAsync();
        }
        
        public SystemLicenseInfo GetSystemLicenseInfo() {
            return base.Channel.GetSystemLicenseInfo();
        }
        
        public System.Threading.Tasks.Task<SystemLicenseInfo> GetSystemLicenseInfoAsync() {
            return base.Channel.GetSystemLicenseInfoAsync();
        }
        
        public SmartClientVersion GetSmartClientVersion() {
            return base.Channel.GetSmartClientVersion();
        }
        
        public System.Threading.Tasks.Task<SmartClientVersion> GetSmartClientVersionAsync() {
            return base.Channel.GetSmartClientVersionAsync();
        }
        
        public SmartClientVersion CheckSmartClientVersion(int major, int minor, string revision) {
            return base.Channel.CheckSmartClientVersion(major, minor, revision);
        }
        
        public System.Threading.Tasks.Task<SmartClientVersion> CheckSmartClientVersionAsync(int major, int minor, string revision) {
            return base.Channel.CheckSmartClientVersionAsync(major, minor, revision);
        }
        
        public bool IsOnline() {
            return base.Channel.IsOnline();
        }
        
        public System.Threading.Tasks.Task<bool> IsOnlineAsync() {
            return base.Channel.IsOnlineAsync();
        }
        
        public LoginInfo Login(System.Guid instanceId, string currentToken) {
            return base.Channel.Login(instanceId, currentToken);
        }
        
        public System.Threading.Tasks.Task<LoginInfo> LoginAsync(System.Guid instanceId, string currentToken) {
            return base.Channel.LoginAsync(instanceId, currentToken);
        }
        
        public void Logout(System.Guid instanceId, string currentToken) {
            base.Channel.Logout(instanceId, currentToken);
        }
        
        public System.Threading.Tasks.Task LogoutAsync(System.Guid instanceId, string currentToken) {
            return base.Channel.LogoutAsync(instanceId, currentToken);
        }
        
        public string Authorize(string userDomainName, AuthorizationActionType type) {
            return base.Channel.Authorize(userDomainName, type);
        }
        
        public System.Threading.Tasks.Task<string> AuthorizeAsync(string userDomainName, AuthorizationActionType type) {
            return base.Channel.AuthorizeAsync(userDomainName, type);
        }
        
        public UserInfo GetUserInfo(string token) {
            return base.Channel.GetUserInfo(token);
        }
        
        public System.Threading.Tasks.Task<UserInfo> GetUserInfoAsync(string token) {
            return base.Channel.GetUserInfoAsync(token);
        }
        
        public ConfigurationInfo GetConfiguration(string token) {
            return base.Channel.GetConfiguration(token);
        }
        
        public System.Threading.Tasks.Task<ConfigurationInfo> GetConfigurationAsync(string token) {
            return base.Channel.GetConfigurationAsync(token);
        }
        
        public RecorderInfo[] GetConfigurationRecorders(string token, System.Guid[] recorderIds) {
            return base.Channel.GetConfigurationRecorders(token, recorderIds);
        }
        
        public System.Threading.Tasks.Task<RecorderInfo[]> GetConfigurationRecordersAsync(string token, System.Guid[] recorderIds) {
            return base.Channel.GetConfigurationRecordersAsync(token, recorderIds);
        }
        
        public HardwareInfo[] GetConfigurationHardware(string token, System.Guid[] hardwareIds) {
            return base.Channel.GetConfigurationHardware(token, hardwareIds);
        }
        
        public System.Threading.Tasks.Task<HardwareInfo[]> GetConfigurationHardwareAsync(string token, System.Guid[] hardwareIds) {
            return base.Channel.GetConfigurationHardwareAsync(token, hardwareIds);
        }
        
        public DeviceDisabledInfo[] GetDevicesDisabled(string token) {
            return base.Channel.GetDevicesDisabled(token);
        }
        
        public System.Threading.Tasks.Task<DeviceDisabledInfo[]> GetDevicesDisabledAsync(string token) {
            return base.Channel.GetDevicesDisabledAsync(token);
        }
        
        public System.Collections.DictionaryEntry[] GetVmoServicesList() {
            return base.Channel.GetVmoServicesList();
        }
        
        public System.Threading.Tasks.Task<System.Collections.DictionaryEntry[]> GetVmoServicesListAsync() {
            return base.Channel.GetVmoServicesListAsync();
        }
        
        public ViewGroupInfo[] GetViewGroups(string token) {
            return base.Channel.GetViewGroups(token);
        }
        
        public System.Threading.Tasks.Task<ViewGroupInfo[]> GetViewGroupsAsync(string token) {
            return base.Channel.GetViewGroupsAsync(token);
        }
        
        public ViewGroupInternal GetViewGroupData(string token, System.Guid viewGroupId) {
            return base.Channel.GetViewGroupData(token, viewGroupId);
        }
        
        public System.Threading.Tasks.Task<ViewGroupInternal> GetViewGroupDataAsync(string token, System.Guid viewGroupId) {
            return base.Channel.GetViewGroupDataAsync(token, viewGroupId);
        }
        
        public SetViewGroupDataResultType SetViewGroupData(string token, System.Guid viewGroupId, ViewGroupInternalData viewGroupdata) {
            return base.Channel.SetViewGroupData(token, viewGroupId, viewGroupdata);
        }
        
        public System.Threading.Tasks.Task<SetViewGroupDataResultType> SetViewGroupDataAsync(string token, System.Guid viewGroupId, ViewGroupInternalData viewGroupdata) {
            return base.Channel.SetViewGroupDataAsync(token, viewGroupId, viewGroupdata);
        }
        
        public CustomSettingInternal GetCustomSettingDataGlobal(string token, System.Guid customSettingId) {
            return base.Channel.GetCustomSettingDataGlobal(token, customSettingId);
        }
        
        public System.Threading.Tasks.Task<CustomSettingInternal> GetCustomSettingDataGlobalAsync(string token, System.Guid customSettingId) {
            return base.Channel.GetCustomSettingDataGlobalAsync(token, customSettingId);
        }
        
        public CustomSettingInternal GetCustomSettingDataUser(string token, System.Guid customSettingId) {
            return base.Channel.GetCustomSettingDataUser(token, customSettingId);
        }
        
        public System.Threading.Tasks.Task<CustomSettingInternal> GetCustomSettingDataUserAsync(string token, System.Guid customSettingId) {
            return base.Channel.GetCustomSettingDataUserAsync(token, customSettingId);
        }
        
        public SetCustomSettingResultType SetCustomSettingDataGlobal(string token, System.Guid customSettingId, CustomSettingInternalData customSettingData, bool forceOverride) {
            return base.Channel.SetCustomSettingDataGlobal(token, customSettingId, customSettingData, forceOverride);
        }
        
        public System.Threading.Tasks.Task<SetCustomSettingResultType> SetCustomSettingDataGlobalAsync(string token, System.Guid customSettingId, CustomSettingInternalData customSettingData, bool forceOverride) {
            return base.Channel.SetCustomSettingDataGlobalAsync(token, customSettingId, customSettingData, forceOverride);
        }
        
        public SetCustomSettingResultType SetCustomSettingDataUser(string token, System.Guid customSettingId, CustomSettingInternalData customSettingData, bool forceOverride) {
            return base.Channel.SetCustomSettingDataUser(token, customSettingId, customSettingData, forceOverride);
        }
        
        public System.Threading.Tasks.Task<SetCustomSettingResultType> SetCustomSettingDataUserAsync(string token, System.Guid customSettingId, CustomSettingInternalData customSettingData, bool forceOverride) {
            return base.Channel.SetCustomSettingDataUserAsync(token, customSettingId, customSettingData, forceOverride);
        }
        
        public void EventTrigger(string token, System.Guid eventId) {
            base.Channel.EventTrigger(token, eventId);
        }
        
        public System.Threading.Tasks.Task EventTriggerAsync(string token, System.Guid eventId) {
            return base.Channel.EventTriggerAsync(token, eventId);
        }
        
        public void EventTriggerWithMetadata(string token, System.Guid eventId, KeyValue[] metadata) {
            base.Channel.EventTriggerWithMetadata(token, eventId, metadata);
        }
        
        public System.Threading.Tasks.Task EventTriggerWithMetadataAsync(string token, System.Guid eventId, KeyValue[] metadata) {
            return base.Channel.EventTriggerWithMetadataAsync(token, eventId, metadata);
        }
        
        public AlertOccurrence[] AlertsGetAroundWithSpan(string token, System.Guid[] alertIds, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter) {
            return base.Channel.AlertsGetAroundWithSpan(token, alertIds, centerTime, maxTimeBefore, maxCountBefore, maxTimeAfter, maxCountAfter);
        }
        
        public System.Threading.Tasks.Task<AlertOccurrence[]> AlertsGetAroundWithSpanAsync(string token, System.Guid[] alertIds, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter) {
            return base.Channel.AlertsGetAroundWithSpanAsync(token, alertIds, centerTime, maxTimeBefore, maxCountBefore, maxTimeAfter, maxCountAfter);
        }
        
        public void MatrixMonitorActivateCamera(string token, System.Guid matrixMonitorId, System.Guid deviceId) {
            base.Channel.MatrixMonitorActivateCamera(token, matrixMonitorId, deviceId);
        }
        
        public System.Threading.Tasks.Task MatrixMonitorActivateCameraAsync(string token, System.Guid matrixMonitorId, System.Guid deviceId) {
            return base.Channel.MatrixMonitorActivateCameraAsync(token, matrixMonitorId, deviceId);
        }
        
        public Change[] QueryChanges(string token, System.DateTime changesFrom) {
            return base.Channel.QueryChanges(token, changesFrom);
        }
        
        public System.Threading.Tasks.Task<Change[]> QueryChangesAsync(string token, System.DateTime changesFrom) {
            return base.Channel.QueryChangesAsync(token, changesFrom);
        }
        
        public RecorderInfo QueryRecorderInfo(string token, System.Guid recorderId) {
            return base.Channel.QueryRecorderInfo(token, recorderId);
        }
        
        public System.Threading.Tasks.Task<RecorderInfo> QueryRecorderInfoAsync(string token, System.Guid recorderId) {
            return base.Channel.QueryRecorderInfoAsync(token, recorderId);
        }
        
        public BookmarkReference BookmarkGetNewReference(string token, System.Guid deviceId, bool live) {
            return base.Channel.BookmarkGetNewReference(token, deviceId, live);
        }
        
        public System.Threading.Tasks.Task<BookmarkReference> BookmarkGetNewReferenceAsync(string token, System.Guid deviceId, bool live) {
            return base.Channel.BookmarkGetNewReferenceAsync(token, deviceId, live);
        }
        
        public Bookmark BookmarkCreate(string token, System.Guid deviceId, System.DateTime timeBegin, System.DateTime timeTrigged, System.DateTime timeEnd, string reference, string header, string description) {
            return base.Channel.BookmarkCreate(token, deviceId, timeBegin, timeTrigged, timeEnd, reference, header, description);
        }
        
        public System.Threading.Tasks.Task<Bookmark> BookmarkCreateAsync(string token, System.Guid deviceId, System.DateTime timeBegin, System.DateTime timeTrigged, System.DateTime timeEnd, string reference, string header, string description) {
            return base.Channel.BookmarkCreateAsync(token, deviceId, timeBegin, timeTrigged, timeEnd, reference, header, description);
        }
        
        public Bookmark BookmarkUpdate(string token, System.Guid bookmarkId, System.Guid deviceId, System.DateTime timeBegin, System.DateTime timeTrigged, System.DateTime timeEnd, string reference, string header, string description) {
            return base.Channel.BookmarkUpdate(token, bookmarkId, deviceId, timeBegin, timeTrigged, timeEnd, reference, header, description);
        }
        
        public System.Threading.Tasks.Task<Bookmark> BookmarkUpdateAsync(string token, System.Guid bookmarkId, System.Guid deviceId, System.DateTime timeBegin, System.DateTime timeTrigged, System.DateTime timeEnd, string reference, string header, string description) {
            return base.Channel.BookmarkUpdateAsync(token, bookmarkId, deviceId, timeBegin, timeTrigged, timeEnd, reference, header, description);
        }
        
        public void BookmarkDelete(string token, System.Guid bookmarkId) {
            base.Channel.BookmarkDelete(token, bookmarkId);
        }
        
        public System.Threading.Tasks.Task BookmarkDeleteAsync(string token, System.Guid bookmarkId) {
            return base.Channel.BookmarkDeleteAsync(token, bookmarkId);
        }
        
        public Bookmark BookmarkGet(string token, System.Guid bookmarkId) {
            return base.Channel.BookmarkGet(token, bookmarkId);
        }
        
        public System.Threading.Tasks.Task<Bookmark> BookmarkGetAsync(string token, System.Guid bookmarkId) {
            return base.Channel.BookmarkGetAsync(token, bookmarkId);
        }
        
        public Bookmark[] BookmarkSearchTime(string token, System.DateTime time, TimeDuration timeLimit, int countLimit, MediaDeviceType[] deviceTypes, System.Guid[] optDeviceIds, string[] optUsers, string optSearchStr) {
            return base.Channel.BookmarkSearchTime(token, time, timeLimit, countLimit, deviceTypes, optDeviceIds, optUsers, optSearchStr);
        }
        
        public System.Threading.Tasks.Task<Bookmark[]> BookmarkSearchTimeAsync(string token, System.DateTime time, TimeDuration timeLimit, int countLimit, MediaDeviceType[] deviceTypes, System.Guid[] optDeviceIds, string[] optUsers, string optSearchStr) {
            return base.Channel.BookmarkSearchTimeAsync(token, time, timeLimit, countLimit, deviceTypes, optDeviceIds, optUsers, optSearchStr);
        }
        
        public Bookmark[] BookmarkSearchFromBookmark(string token, System.Guid fromBookmarkId, TimeDuration timeLimit, int countLimit, MediaDeviceType[] deviceTypes, System.Guid[] optDeviceIds, string[] optUsers, string optSearchStr) {
            return base.Channel.BookmarkSearchFromBookmark(token, fromBookmarkId, timeLimit, countLimit, deviceTypes, optDeviceIds, optUsers, optSearchStr);
        }
        
        public System.Threading.Tasks.Task<Bookmark[]> BookmarkSearchFromBookmarkAsync(string token, System.Guid fromBookmarkId, TimeDuration timeLimit, int countLimit, MediaDeviceType[] deviceTypes, System.Guid[] optDeviceIds, string[] optUsers, string optSearchStr) {
            return base.Channel.BookmarkSearchFromBookmarkAsync(token, fromBookmarkId, timeLimit, countLimit, deviceTypes, optDeviceIds, optUsers, optSearchStr);
        }

        public void RegisterIntegration(string token, string instanceId, System.Guid integrationId, string integrationVersion, string integrationName, string manufacturerName)
        {
            base.Channel.RegisterIntegration(token, instanceId, integrationId, integrationVersion, integrationName, manufacturerName);
        }

        public MarkedDataReference MarkedDataGetNewReference(string token, System.Guid[] deviceId, bool live)
        {
            return base.Channel.MarkedDataGetNewReference(token, deviceId, live);
        }

        public System.Threading.Tasks.Task<MarkedDataReference> MarkedDataGetNewReferenceAsync(string token, System.Guid[] deviceId, bool live)
        {
            return base.Channel.MarkedDataGetNewReferenceAsync(token, deviceId, live);
        }
    
        public MarkedDataResult MarkedDataCreate(string token, System.Guid markedDataId, System.Guid[] deviceIds, System.DateTime timeStart, System.DateTime timeTag, System.DateTime timeEnd, string reference, string header, string description, int markedDataType, bool useRetention, System.DateTime retentionExpire, RetentionOption retentionOption)
        {
            return base.Channel.MarkedDataCreate(token, markedDataId, deviceIds, timeStart, timeTag, timeEnd, reference, header, description, markedDataType, useRetention, retentionExpire, retentionOption);
        }

        public System.Threading.Tasks.Task<MarkedDataResult> MarkedDataCreateAsync(string token, System.Guid markedDataId, System.Guid[] deviceIds, System.DateTime timeStart, System.DateTime timeTag, System.DateTime timeEnd, string reference, string header, string description, int markedDataType, bool useRetention, System.DateTime retentionExpire, RetentionOption retentionOption)
        {
            return base.Channel.MarkedDataCreateAsync(token, markedDataId, deviceIds, timeStart, timeTag, timeEnd, reference, header, description, markedDataType, useRetention, retentionExpire, retentionOption);
        }

        public MarkedDataResult MarkedDataUpdate(string token, System.Guid markedDataId, System.Guid[] deviceIds, System.DateTime timeStart, System.DateTime timeTag, System.DateTime timeEnd, string reference, string header, string description, int markedDataType, bool useRetention, System.DateTime retentionExpire, RetentionOption retentionOption)
        {
            return base.Channel.MarkedDataUpdate(token, markedDataId, deviceIds, timeStart, timeTag, timeEnd, reference, header, description, markedDataType, useRetention, retentionExpire, retentionOption);
        }

        public System.Threading.Tasks.Task<MarkedDataResult> MarkedDataUpdateAsync(string token, System.Guid markedDataId, System.Guid[] deviceIds, System.DateTime timeStart, System.DateTime timeTag, System.DateTime timeEnd, string reference, string header, string description, int markedDataType, bool useRetention, System.DateTime retentionExpire, RetentionOption retentionOption)
        {
            return base.Channel.MarkedDataUpdateAsync(token, markedDataId, deviceIds, timeStart, timeTag, timeEnd, reference, header, description, markedDataType, useRetention, retentionExpire, retentionOption);
        }

        public MarkedDataResult[] MarkedDataDelete(string token, System.Guid[] markedDataIds)
        {
            return base.Channel.MarkedDataDelete(token, markedDataIds);
        }

        public System.Threading.Tasks.Task<MarkedDataResult[]> MarkedDataDeleteAsync(string token, System.Guid[] markedDataIds)
        {
            return base.Channel.MarkedDataDeleteAsync(token, markedDataIds);
        }

        public MarkedData MarkedDataGet(string token, System.Guid markedDataId)
        {
            return base.Channel.MarkedDataGet(token, markedDataId);
        }

        public System.Threading.Tasks.Task<MarkedData> MarkedDataGetAsync(string token, System.Guid markedDataId)
        {
            return base.Channel.MarkedDataGetAsync(token, markedDataId);
        }

        public MarkedData[] MarkedDataSearch(string token, System.Guid[] deviceIds, string searchText, string[] users, System.DateTime createdFromTime, System.DateTime createdToTime, System.DateTime markedDataFromTime, System.DateTime markedDataToTime, System.DateTime tagTimeFromTime, System.DateTime tagTimeToTime, System.DateTime retentionExpireFrom, System.DateTime retentionExpireTo, int pageIndex, int pageSize, SortOrderOption sortOrder, bool sortAscending)
        {
            return base.Channel.MarkedDataSearch(token, deviceIds, searchText, users, createdFromTime, createdToTime, markedDataFromTime, markedDataToTime, tagTimeFromTime, tagTimeToTime, retentionExpireFrom, retentionExpireTo, pageIndex, pageSize, sortOrder, sortAscending);
        }

        public System.Threading.Tasks.Task<MarkedData[]> MarkedDataSearchAsync(string token, System.Guid[] deviceIds, string searchText, string[] users, System.DateTime createdFromTime, System.DateTime createdToTime, System.DateTime markedDataFromTime, System.DateTime markedDataToTime, System.DateTime tagTimeFromTime, System.DateTime tagTimeToTime, System.DateTime retentionExpireFrom, System.DateTime retentionExpireTo, int pageIndex, int pageSize, SortOrderOption sortOrder, bool sortAscending)
        {
            return base.Channel.MarkedDataSearchAsync(token, deviceIds, searchText, users, createdFromTime, createdToTime, markedDataFromTime, markedDataToTime, tagTimeFromTime, tagTimeToTime, retentionExpireFrom, retentionExpireTo, pageIndex, pageSize, sortOrder, sortAscending);
        }

        public ClientProfile GetClientProfile(string token, bool withSetting)
        {
            return base.Channel.GetClientProfile(token, withSetting);
        }

        public System.Threading.Tasks.Task<ClientProfile> GetClientProfileAsync(string token, bool withSetting)
        {
            return base.Channel.GetClientProfileAsync(token, withSetting);
        }

        public PresetInfo[] GetPresets(string token, System.Guid deviceId)
        {
            return base.Channel.GetPresets(token, deviceId);
        }

        public System.Threading.Tasks.Task<PresetInfo[]> GetPresetsAsync(string token, System.Guid deviceId)
        {
            return base.Channel.GetPresetsAsync(token, deviceId);
        }

        public void DeletePreset(string token, System.Guid id, System.Guid deviceId)
        {
            base.Channel.DeletePreset(token, id, deviceId);
        }

        public System.Threading.Tasks.Task DeletePresetAsync(string token, System.Guid id, System.Guid deviceId)
        {
            return base.Channel.DeletePresetAsync(token, id, deviceId);
        }

        public void UpdatePresetName(string token, System.Guid id, System.Guid deviceId, string newName)
        {
            base.Channel.UpdatePresetName(token, id, deviceId, newName);
        }

        public System.Threading.Tasks.Task UpdatePresetNameAsync(string token, System.Guid id, System.Guid deviceId, string newName)
        {
            return base.Channel.UpdatePresetNameAsync(token, id, deviceId, newName);
        }

        public void UpdatePresetPosition(string token, System.Guid id, System.Guid deviceId)
        {
            base.Channel.UpdatePresetPosition(token, id, deviceId);
        }

        public System.Threading.Tasks.Task UpdatePresetPositionAsync(string token, System.Guid id, System.Guid deviceId)
        {
            return base.Channel.UpdatePresetPositionAsync(token, id, deviceId);
        }

        public System.Guid CreatePreset(string token, System.Guid deviceId, string name)
        {
            return base.Channel.CreatePreset(token, deviceId, name);
        }

        public System.Threading.Tasks.Task<System.Guid> CreatePresetAsync(string token, System.Guid deviceId, string name)
        {
            return base.Channel.CreatePresetAsync(token, deviceId, name);
        }

        public void OrderPresets(string token, System.Guid deviceId, System.Guid[] ids)
        {
            base.Channel.OrderPresets(token, deviceId, ids);
        }

        public System.Threading.Tasks.Task OrderPresetsAsync(string token, System.Guid deviceId, System.Guid[] ids)
        {
            return base.Channel.OrderPresetsAsync(token, deviceId, ids);
        }
    }
}
