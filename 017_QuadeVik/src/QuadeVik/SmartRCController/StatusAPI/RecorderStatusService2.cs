namespace QuadeVik.SmartRCController.StatusAPI {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// Client of the recording server's status service (recorderstatusservice2.asmx): the operations
    /// RecorderStatusRequest calls.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="RecorderStatusService2Soap", Namespace="http://videoos.net/2/XProtectCSRecorderStatus2")]
    public class RecorderStatusService2 : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public RecorderStatusService2(string url) {
            this.Url = url;
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderStatus2/StartStatusSession", RequestNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Guid StartStatusSession(string token) {
            object[] results = this.Invoke("StartStatusSession", new object[] {
                        token});
            return ((System.Guid)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderStatus2/StopStatusSession", RequestNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void StopStatusSession(string token, System.Guid statusSessionId) {
            this.Invoke("StopStatusSession", new object[] {
                        token,
                        statusSessionId});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderStatus2/SubscribeEventStatus", RequestNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SubscribeEventStatus(string token, System.Guid statusSessionId, System.Guid[] eventIds) {
            this.Invoke("SubscribeEventStatus", new object[] {
                        token,
                        statusSessionId,
                        eventIds});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderStatus2/SubscribeDeviceStatus", RequestNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SubscribeDeviceStatus(string token, System.Guid statusSessionId, System.Guid[] deviceIds) {
            this.Invoke("SubscribeDeviceStatus", new object[] {
                        token,
                        statusSessionId,
                        deviceIds});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderStatus2/GetStatus", RequestNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Status GetStatus(string token, System.Guid statusSessionId, int millisecondsTimeout) {
            object[] results = this.Invoke("GetStatus", new object[] {
                        token,
                        statusSessionId,
                        millisecondsTimeout});
            return ((Status)(results[0]));
        }

        public System.IAsyncResult BeginGetStatus(string token, System.Guid statusSessionId, int millisecondsTimeout, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetStatus", new object[] {
                        token,
                        statusSessionId,
                        millisecondsTimeout}, callback, asyncState);
        }

        public Status EndGetStatus(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Status)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderStatus2/GetCurrentDeviceStatus", RequestNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderStatus2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Status GetCurrentDeviceStatus(string token, System.Guid[] deviceIds) {
            object[] results = this.Invoke("GetCurrentDeviceStatus", new object[] {
                        token,
                        deviceIds});
            return ((Status)(results[0]));
        }
    }
}
