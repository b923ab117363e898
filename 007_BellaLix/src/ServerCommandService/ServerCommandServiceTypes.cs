namespace ServerCommandService {
    
    // The data types of IServerCommandService. Only the members the callers read are written out;
    // the other types are carried as they come (IExtensibleDataObject keeps what they hold).
    
    [System.Runtime.Serialization.DataContractAttribute(Name="AlertOccurrence", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class AlertOccurrence : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Bookmark", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class Bookmark : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="BookmarkReference", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class BookmarkReference : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Change", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class Change : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientProfile", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class ClientProfile : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationInfo", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class ConfigurationInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomSettingInternal", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class CustomSettingInternal : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CustomSettingInternalData CustomSettingData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomSettingInternalData", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class CustomSettingInternalData : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomSettingDataXml { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceDisabledInfo", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class DeviceDisabledInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="HardwareInfo", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class HardwareInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="KeyValue", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class KeyValue : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="LoginInfo", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class LoginInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Token { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime RegistrationTime { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TimeDuration TimeToLive { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="MarkedData", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class MarkedData : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="MarkedDataReference", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class MarkedDataReference : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="MarkedDataResult", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class MarkedDataResult : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PresetInfo", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class PresetInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ProductInfo", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class ProductInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="RecorderInfo", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class RecorderInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SmartClientVersion", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class SmartClientVersion : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SystemLicenseInfo", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class SystemLicenseInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="TimeDuration", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class TimeDuration : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long MicroSeconds { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="UserInfo", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class UserInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ViewGroupInfo", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class ViewGroupInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ViewGroupInternal", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class ViewGroupInternal : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ViewGroupInternalData", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public partial class ViewGroupInternalData : System.Runtime.Serialization.IExtensibleDataObject {
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="AuthorizationActionType", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public enum AuthorizationActionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Login,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="MediaDeviceType", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public enum MediaDeviceType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Camera,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Microphone,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Speaker,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="RetentionOption", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public enum RetentionOption : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Days,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SetCustomSettingResultType", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public enum SetCustomSettingResultType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SetViewGroupDataResultType", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public enum SetViewGroupDataResultType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="SortOrderOption", Namespace="http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server")]
    public enum SortOrderOption : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Time,
    }
}
