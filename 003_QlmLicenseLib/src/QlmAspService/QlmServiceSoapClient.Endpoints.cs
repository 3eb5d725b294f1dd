/*
 * Maps each endpoint choice of the SOAP client to a WCF binding and a service address, and throws
 * InvalidOperationException for any value outside the two enum members. Both choices use HTTP with
 * cookies allowed and raised message limits; they differ only in SOAP envelope version and resolve
 * to the same address.
 */
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Serialization;

namespace QlmAspService
{
    public partial class QlmServiceSoapClient : ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// Each value needs a matching branch in both lookup methods; a value added here without
        /// those branches throws at run time.
        /// </summary>
        public enum EndpointConfiguration
        {
            QlmServiceSoap,
            QlmServiceSoap12
        }

        private static Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.QlmServiceSoap)
            {
                BasicHttpBinding basicBinding = new BasicHttpBinding();
                // Buffer, reader quotas and received size are all set to their maxima (2147483647
                // is int.MaxValue), so large responses are not rejected by the default limits.
                basicBinding.MaxBufferSize = int.MaxValue;
                basicBinding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
                basicBinding.MaxReceivedMessageSize = 2147483647L;
                basicBinding.AllowCookies = true;
                return basicBinding;
            }

            if (endpointConfiguration == EndpointConfiguration.QlmServiceSoap12)
            {
                CustomBinding customBinding = new CustomBinding();
                TextMessageEncodingBindingElement textElement = new TextMessageEncodingBindingElement();
                // SOAP 1.2 envelope with AddressingVersion.None, so no WS-Addressing headers are
                // written.
                textElement.MessageVersion = MessageVersion.CreateVersion(EnvelopeVersion.Soap12, AddressingVersion.None);
                customBinding.Elements.Add(textElement);
                // WCF requires the transport element to be the last element of a custom binding,
                // so it is added after the encoder.
                HttpTransportBindingElement httpElement = new HttpTransportBindingElement();
                httpElement.AllowCookies = true;
                httpElement.MaxBufferSize = int.MaxValue;
                httpElement.MaxReceivedMessageSize = 2147483647L;
                customBinding.Elements.Add(httpElement);
                return customBinding;
            }

            // Reached only by a value cast from an integer outside the defined members.
            throw new InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }

        private static EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.QlmServiceSoap)
            {
                return new EndpointAddress("https://license-server.example/QlmLicenseServer/qlmservice.asmx");
            }

            if (endpointConfiguration == EndpointConfiguration.QlmServiceSoap12)
            {
                return new EndpointAddress("https://license-server.example/QlmLicenseServer/qlmservice.asmx");
            }

            throw new InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
    }
}
