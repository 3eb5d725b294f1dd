/*
 * Calls SOAP service operations asynchronously through the WCF channel held by the ClientBase base
 * class. Each operation appears in up to two forms: an explicit interface member that passes a
 * ready-made request object straight to base.Channel, and a public overload that copies its
 * arguments into a new request object and then routes it through that explicit member. Both forms
 * return the channel's Task without awaiting it, so the caller sees the completion, the result and
 * any fault.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {

        /// <summary>
        /// The attribute hides this member from IntelliSense unless advanced members are shown; it
        /// can only be called through a QlmServiceSoap reference anyway, because it is an explicit
        /// interface implementation.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.UsesAdminEncryptionResponse> QlmAspService.QlmServiceSoap.UsesAdminEncryptionAsync(QlmAspService.UsesAdminEncryptionRequest request)
        {
            // Nothing is added or checked here: the request goes to the channel as given,
            // including a null header.
            return base.Channel.UsesAdminEncryptionAsync(request);
        }

        /// <summary>
        /// The SOAP header travels inside the request object, so a caller that needs a header has
        /// to pass it on every call; this overload keeps no header of its own between calls.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UsesAdminEncryptionResponse> UsesAdminEncryptionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eMethodName)
        {
            QlmAspService.UsesAdminEncryptionRequest inValue = new QlmAspService.UsesAdminEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eMethodName = eMethodName;
            // The cast is needed because the request-taking method is an explicit interface member
            // and cannot be named on the class directly; it selects that member, which then calls
            // the channel.
            return ((QlmAspService.QlmServiceSoap)(this)).UsesAdminEncryptionAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.GetFloatingLicenseLocationResponse> QlmAspService.QlmServiceSoap.GetFloatingLicenseLocationAsync(QlmAspService.GetFloatingLicenseLocationRequest request)
        {
            return base.Channel.GetFloatingLicenseLocationAsync(request);
        }

        /// <summary>
        /// Same pattern with one argument: the header and eActivationKey become the request's two
        /// fields.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetFloatingLicenseLocationResponse> GetFloatingLicenseLocationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey)
        {
            QlmAspService.GetFloatingLicenseLocationRequest inValue = new QlmAspService.GetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmAspService.QlmServiceSoap)(this)).GetFloatingLicenseLocationAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.SetFloatingLicenseLocationResponse> QlmAspService.QlmServiceSoap.SetFloatingLicenseLocationAsync(QlmAspService.SetFloatingLicenseLocationRequest request)
        {
            return base.Channel.SetFloatingLicenseLocationAsync(request);
        }

        /// <summary>
        /// eActivationKey and location are copied without checks, so empty or null strings reach
        /// the service as they are.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.SetFloatingLicenseLocationResponse> SetFloatingLicenseLocationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string location)
        {
            QlmAspService.SetFloatingLicenseLocationRequest inValue = new QlmAspService.SetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.location = location;
            return ((QlmAspService.QlmServiceSoap)(this)).SetFloatingLicenseLocationAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.ArchiveLicensesResponse> QlmAspService.QlmServiceSoap.ArchiveLicensesAsync(QlmAspService.ArchiveLicensesRequest request)
        {
            return base.Channel.ArchiveLicensesAsync(request);
        }

        /// <summary>
        /// The eight arguments map one to one onto request fields of the same names;
        /// eActivationKeys is a single string, so however it carries several keys is left to the
        /// caller and the service.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ArchiveLicensesResponse> ArchiveLicensesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate)
        {
            QlmAspService.ArchiveLicensesRequest inValue = new QlmAspService.ArchiveLicensesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKeys = eActivationKeys;
            inValue.revoked = revoked;
            inValue.expiredTrials = expiredTrials;
            inValue.expiredDays = expiredDays;
            inValue.from = from;
            inValue.to = to;
            // from and to are passed unchanged, with no check here that from comes before to;
            // simulate is also forwarded untouched, and the service decides what it means.
            inValue.simulate = simulate;
            return ((QlmAspService.QlmServiceSoap)(this)).ArchiveLicensesAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.UnacrhiveLicensesResponse> QlmAspService.QlmServiceSoap.UnacrhiveLicensesAsync(QlmAspService.UnacrhiveLicensesRequest request)
        {
            return base.Channel.UnacrhiveLicensesAsync(request);
        }

        /// <summary>
        /// Takes only the header and the key string, unlike ArchiveLicensesAsync, which also takes
        /// filters; the method name is spelled as the service contract defines it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UnacrhiveLicensesResponse> UnacrhiveLicensesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKeys)
        {
            QlmAspService.UnacrhiveLicensesRequest inValue = new QlmAspService.UnacrhiveLicensesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKeys = eActivationKeys;
            return ((QlmAspService.QlmServiceSoap)(this)).UnacrhiveLicensesAsync(inValue);
        }

        /// <summary>
        /// This operation is public and takes the request object directly, so the caller builds the
        /// DownloadComputerPropertiesRequest, header included, with no convenience overload in
        /// between.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DownloadComputerPropertiesResponse> DownloadComputerPropertiesAsync(QlmAspService.DownloadComputerPropertiesRequest request)
        {
            return base.Channel.DownloadComputerPropertiesAsync(request);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.UploadComputerPropertiesResponse> QlmAspService.QlmServiceSoap.UploadComputerPropertiesAsync(QlmAspService.UploadComputerPropertiesRequest request)
        {
            return base.Channel.UploadComputerPropertiesAsync(request);
        }

        /// <summary>
        /// ePropertiesXml is sent as a plain string; this client does not parse or check the XML
        /// before it goes on the wire.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadComputerPropertiesResponse> UploadComputerPropertiesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePropertiesXml)
        {
            QlmAspService.UploadComputerPropertiesRequest inValue = new QlmAspService.UploadComputerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadComputerPropertiesAsync(inValue);
        }

        /// <summary>
        /// This operation is reachable only through the interface: cast the client to
        /// QlmServiceSoap and pass a request object built by the caller.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.GetNonInstalledOrdersCountResponse> QlmAspService.QlmServiceSoap.GetNonInstalledOrdersCountAsync(QlmAspService.GetNonInstalledOrdersCountRequest request)
        {
            return base.Channel.GetNonInstalledOrdersCountAsync(request);
        }
    }
}
