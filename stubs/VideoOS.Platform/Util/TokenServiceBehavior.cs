// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace VideoOS.Platform.Util
{
    /// <summary>Puts the TokenHelper's current token into a "Token" header of every call the endpoint makes.</summary>
    public class TokenServiceBehavior : IEndpointBehavior, IClientMessageInspector
    {
        private readonly TokenHelper _tokenHelper;

        public TokenServiceBehavior(TokenHelper tokenHelper)
        {
            _tokenHelper = tokenHelper;
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.ClientMessageInspectors.Add(this);
        }

        public object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            request.Headers.Add(MessageHeader.CreateHeader("Token", "http://videoos.net/2/XProtectCSServerCommand", _tokenHelper.GetToken() ?? ""));
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState) { }
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }
        public void Validate(ServiceEndpoint endpoint) { }
    }
}
