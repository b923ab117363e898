// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace VideoOS.Platform.Util
{
    /// <summary>Sends an OAuth token as "Authorization: Bearer" on every call the endpoint makes.</summary>
    public class AddTokenBehavior : IEndpointBehavior, IClientMessageInspector
    {
        private readonly string _token;

        public AddTokenBehavior(string token)
        {
            _token = token;
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            object property;
            HttpRequestMessageProperty http = request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property) ? (HttpRequestMessageProperty)property : new HttpRequestMessageProperty();
            http.Headers["Authorization"] = "Bearer " + _token;
            request.Properties[HttpRequestMessageProperty.Name] = http;
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState) { }
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }
        public void Validate(ServiceEndpoint endpoint) { }
    }
}
