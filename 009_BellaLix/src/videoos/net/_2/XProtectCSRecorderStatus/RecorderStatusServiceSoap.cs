[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://videoos.net/2/XProtectCSRecorderStatus", ConfigurationName="RecorderStatusServiceSoap")]
public interface RecorderStatusServiceSoap {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://videoos.net/2/XProtectCSRecorderStatus/GetVersion", ReplyAction="*")]
    int GetVersion();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://videoos.net/2/XProtectCSRecorderStatus/StartStatusSession", ReplyAction="*")]
    StartStatusSessionResponse StartStatusSession(StartStatusSessionRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://videoos.net/2/XProtectCSRecorderStatus/StopStatusSession", ReplyAction="*")]
    StopStatusSessionResponse StopStatusSession(StopStatusSessionRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://videoos.net/2/XProtectCSRecorderStatus/SubscribeEventStatus", ReplyAction="*")]
    SubscribeEventStatusResponse SubscribeEventStatus(SubscribeEventStatusRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://videoos.net/2/XProtectCSRecorderStatus/SubscribeDeviceStatus", ReplyAction="*")]
    SubscribeDeviceStatusResponse SubscribeDeviceStatus(SubscribeDeviceStatusRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://videoos.net/2/XProtectCSRecorderStatus/SubscribeConfigurationStatus", ReplyAction="*")]
    SubscribeConfigurationStatusResponse SubscribeConfigurationStatus(SubscribeConfigurationStatusRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://videoos.net/2/XProtectCSRecorderStatus/GetStatus", ReplyAction="*")]
    GetStatusResponse GetStatus(GetStatusRequest request);
}

namespace videoos.net._2.XProtectCSRecorderStatus {

    /// <summary>
    /// <para xml:lang="en">IO state (Activated/Deactivated/NotAvailable)</para>
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="IOState", Namespace="http://videoos.net/2/XProtectCSRecorderStatus")]
    public enum IOState {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Activated = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Deactivated = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotAvailable = 2,
    }
}
