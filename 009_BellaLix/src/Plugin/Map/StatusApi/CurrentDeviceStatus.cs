namespace BellaLix.Plugin.Map.StatusApi {
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.Xml.Schema;
    using System.Web.Services.Protocols;
    using System.ServiceModel;
    

    /// <summary>
    /// <para xml:lang="en">IO state (Activated/Deactivated/NotAvailable)</para>
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    [System.SerializableAttribute()]
    public enum IOState {
        
        /// <remarks/>
        Activated,
        
        /// <remarks/>
        Deactivated,
        
        /// <remarks/>
        NotAvailable,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void GetArchiveStorageStatusCompletedEventHandler(object sender, GetArchiveStorageStatusCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void GetAudioDeviceStatisticsCompletedEventHandler(object sender, GetAudioDeviceStatisticsCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void GetCurrentDeviceStatusCompletedEventHandler(object sender, GetCurrentDeviceStatusCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void GetCurrentHardwareStatusCompletedEventHandler(object sender, GetCurrentHardwareStatusCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void GetMetadataDeviceStatisticsCompletedEventHandler(object sender, GetMetadataDeviceStatisticsCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void GetRecorderStatusCompletedEventHandler(object sender, GetRecorderStatusCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void GetRecordingStorageStatusCompletedEventHandler(object sender, GetRecordingStorageStatusCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void GetStatusCompletedEventHandler(object sender, GetStatusCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void GetVersionCompletedEventHandler(object sender, GetVersionCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void GetVideoDeviceStatisticsCompletedEventHandler(object sender, GetVideoDeviceStatisticsCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void StartStatusSessionCompletedEventHandler(object sender, StartStatusSessionCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void StopStatusSessionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void SubscribeConfigurationStatusCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void SubscribeDeviceStatusCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void SubscribeEventStatusCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.7.3081.0")]
    public delegate void SubscribeHardwareStatusCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
