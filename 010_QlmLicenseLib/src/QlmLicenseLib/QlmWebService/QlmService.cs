/*
 * Declares a SOAP client proxy for the QlmServiceSoap binding that adds no web methods beyond its
 * base class.
 */
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

using QlmLicenseLib;

namespace QlmLicenseLib.QlmWebService
{
    /// <summary>
    /// Keeps the proxy out of the designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    [WebServiceBinding(Name = "QlmServiceSoap", Namespace = "http://www.licensevendor.example/qlmweb")]
    public class QlmService : SoapHttpClientProtocol
    {
        public QlmService()
        {
        }
    }
}
