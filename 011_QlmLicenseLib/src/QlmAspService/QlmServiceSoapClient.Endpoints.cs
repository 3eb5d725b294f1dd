/*
 * Supplies the transport settings for a SOAP client with two endpoint choices, SOAP 1.1 over a
 * basic HTTP binding and SOAP 1.2 over a custom binding, and adds a Task-based way to open the
 * channel. GetBindingForEndpoint and GetEndpointAddress each map an EndpointConfiguration value to
 * its part of the endpoint and throw InvalidOperationException for any other value.
 */
namespace QlmAspService
{
    public partial class QlmServiceSoapClient : global::System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {

        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            // Open is reached through the ICommunicationObject interface and its Begin/End pair is
            // wrapped by FromAsync, so the task completes when EndOpen returns and faults if
            // EndOpen throws.
            return System.Threading.Tasks.Task.Factory.FromAsync(((global::System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((global::System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static global::System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.QlmServiceSoap))
            {
                global::System.ServiceModel.BasicHttpBinding result = new global::System.ServiceModel.BasicHttpBinding();
                // The buffer, the received-message size (2147483647 equals int.MaxValue) and the
                // reader quotas are all set to their maximum, so large replies are not cut off by
                // the default limits.
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = global::System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                // Allowing cookies keeps cookies set by the server and sends them on later calls
                // made through this binding.
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.QlmServiceSoap12))
            {
                global::System.ServiceModel.Channels.CustomBinding result = new global::System.ServiceModel.Channels.CustomBinding();
                global::System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new global::System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                // SOAP 1.2 envelopes are sent without WS-Addressing headers.
                textBindingElement.MessageVersion = global::System.ServiceModel.Channels.MessageVersion.CreateVersion(global::System.ServiceModel.EnvelopeVersion.Soap12, global::System.ServiceModel.Channels.AddressingVersion.None);
                // The encoding element is added before the transport element because a custom
                // binding needs its transport element last.
                result.Elements.Add(textBindingElement);
                global::System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new global::System.ServiceModel.Channels.HttpTransportBindingElement();
                httpBindingElement.AllowCookies = true;
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            // Any value outside the two enum members, such as an integer cast to
            // EndpointConfiguration, ends here.
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static global::System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.QlmServiceSoap))
            {
                return new global::System.ServiceModel.EndpointAddress("http://activator.qlicense.support/qlmservice.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.QlmServiceSoap12))
            {
                // Both configurations use the same address, so only the binding differs between
                // them.
                return new global::System.ServiceModel.EndpointAddress("http://activator.qlicense.support/qlmservice.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }

        public enum EndpointConfiguration
        {
            QlmServiceSoap,
            QlmServiceSoap12,
        }
    }
}
