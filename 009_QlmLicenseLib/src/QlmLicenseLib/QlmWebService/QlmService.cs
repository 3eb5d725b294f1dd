/*
 * Adapts a generated WCF SOAP client to a property-style interface, with Url, Credentials, Proxy
 * and Timeout setters written onto the base client's endpoint address, binding or user-name
 * credentials.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Net;
using System.Xml.Serialization;

namespace QlmLicenseLib.QlmWebService
{
	[System.ComponentModel.ToolboxItem(false)]
	public class QlmService : QlmAspService.QlmServiceSoapClient
	{
		
	
		public QlmService(QlmAspService.QlmServiceSoapClient.EndpointConfiguration endpointConfiguration) : 
				base(endpointConfiguration)
		{
		}

		public QlmService(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(binding, remoteAddress)
		{
		}

		public string Url {
			get {
				return ((string)Endpoint.Address.ToString());
			}
			set {
				Endpoint.Address = new System.ServiceModel.EndpointAddress(value);
			}
		}

        public System.Net.NetworkCredential Credentials
        {
            set
            {
                // The domain and user name are joined with a backslash, so Domain "CORP" and
                // UserName "bob" become "CORP\bob"; an empty domain still leaves the leading
                // backslash.
                ClientCredentials.UserName.UserName = String.Format("{0}\\{1}", value.Domain, value.UserName);
                ClientCredentials.UserName.Password = value.Password;
            }
        }

        public System.Net.IWebProxy Proxy
        {
            set
            {
            }
        }

        public int Timeout
        {
            set
            {
				// The value is in milliseconds, so 30000 sets a 30-second send timeout; any
				// negative value means no limit (TimeSpan.MaxValue).
				Endpoint.Binding.SendTimeout = value < 0 ? TimeSpan.MaxValue : TimeSpan.FromMilliseconds(value);
            }
        }
    }
}
