// Stands in for the host SDK (VideoOS.Platform.SDK.Proxy.RecorderServices); written from the calls the plug-ins make.
// The SOAP client of the recording server's command service (recordercommandservice.asmx).
using System;
using System.Web.Services.Protocols;

namespace VideoOS.Platform.SDK.Proxy.RecorderServices
{
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "RecorderCommandServiceSoap", Namespace = "http://videoos.net/2/XProtectCSRecorderCommand")]
    public class RecorderCommandService : SoapHttpClientProtocol
    {
        /// <summary>The camera's live image as JPEG, scaled to width x height.</summary>
        [SoapDocumentMethod("http://videoos.net/2/XProtectCSRecorderCommand/JPEGGetLive", RequestNamespace = "http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace = "http://videoos.net/2/XProtectCSRecorderCommand", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public JPEGData JPEGGetLive(string token, Guid deviceId, int maxWidth, int maxHeight)
        {
            object[] results = this.Invoke("JPEGGetLive", new object[] { token, deviceId, maxWidth, maxHeight });
            return (JPEGData)results[0];
        }
    }
}
