// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace VideoOS.Platform.Util
{
    /// <summary>Address and binding of the Configuration API for a login with an OAuth token.</summary>
    public static class ConfigApiServiceOAuthHelper
    {
        /// <summary>The stand-in's management server answers on its own loopback address.</summary>
        public static Uri CalculateServiceUrl(string address, int port)
        {
            return VideoOS.ConfigurationAPI.ConfigurationApiService.Url;
        }

        public static Binding GetOAuthBinding(bool https)
        {
            BasicHttpBinding binding = new BasicHttpBinding(https ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            return binding;
        }

        /// <summary>Lets the endpoint carry the large configuration answers.</summary>
        public static void ConfigureEndpoint(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                DataContractSerializerOperationBehavior serializer = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (serializer != null)
                    serializer.MaxItemsInObjectGraph = int.MaxValue;
            }
        }
    }
}
