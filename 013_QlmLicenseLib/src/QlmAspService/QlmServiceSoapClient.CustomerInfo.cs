/*
 * Asynchronous WCF client calls to the QLM SOAP service for illegal-computer handling, generic
 * field enabling, and license-key, analytics, customer and user-data lookups. Some public methods
 * take a ready-made request message and pass it straight to base.Channel. Others take loose
 * parameters and pack them with the SOAP header into a request object. They then call the matching
 * operation through the QlmServiceSoap interface. Every method returns the channel's task without
 * awaiting it.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.ServiceModel;

namespace QlmAspService
{
    public partial class QlmServiceSoapClient : ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// Packs the header and both keys into a ResolveIllegalComputerRequest. The cast on the
        /// return line selects the interface member that takes this request, instead of calling
        /// this parameter overload again.
        /// </summary>
        public Task<ResolveIllegalComputerResponse> ResolveIllegalComputerAsync(QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey)
        {
            ResolveIllegalComputerRequest inValue = new ResolveIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            return ((QlmServiceSoap)this).ResolveIllegalComputerAsync(inValue);
        }

        /// <summary>
        /// Advanced browsability hides this request-message form from default IntelliSense lists.
        /// The method is reachable only through a QlmServiceSoap reference, such as the cast in the
        /// overload below.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<DeleteIllegalComputerResponse> QlmServiceSoap.DeleteIllegalComputerAsync(DeleteIllegalComputerRequest request)
        {
            // Hands the message to the channel that ClientBase creates and returns its task as-is,
            // so faults surface when the caller awaits it.
            return base.Channel.DeleteIllegalComputerAsync(request);
        }

        public Task<DeleteIllegalComputerResponse> DeleteIllegalComputerAsync(QlmSoapHeader QlmSoapHeader, string eId)
        {
            DeleteIllegalComputerRequest inValue = new DeleteIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eId = eId;
            return ((QlmServiceSoap)this).DeleteIllegalComputerAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<EnableGenericResponse> QlmServiceSoap.EnableGenericAsync(EnableGenericRequest request)
        {
            return base.Channel.EnableGenericAsync(request);
        }

        /// <summary>
        /// The enable flag travels as a plain bool beside the field name and value. Nothing here
        /// checks fieldName before sending.
        /// </summary>
        public Task<EnableGenericResponse> EnableGenericAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool enable)
        {
            EnableGenericRequest inValue = new EnableGenericRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.enable = enable;
            return ((QlmServiceSoap)this).EnableGenericAsync(inValue);
        }

        /// <summary>
        /// This lookup and the ones after it expose only the request-message form, so the caller
        /// must build and fill the request.
        /// </summary>
        public Task<GetLicenseKeyInformationResponse> GetLicenseKeyInformationAsync(GetLicenseKeyInformationRequest request)
        {
            return base.Channel.GetLicenseKeyInformationAsync(request);
        }

        public Task<GetLicenseKeyInformationExResponse> GetLicenseKeyInformationExAsync(GetLicenseKeyInformationExRequest request)
        {
            return base.Channel.GetLicenseKeyInformationExAsync(request);
        }

        public Task<GetLicenseInfoResponse> GetLicenseInfoAsync(GetLicenseInfoRequest request)
        {
            return base.Channel.GetLicenseInfoAsync(request);
        }

        public Task<GetActivationLogLicenseInfoResponse> GetActivationLogLicenseInfoAsync(GetActivationLogLicenseInfoRequest request)
        {
            return base.Channel.GetActivationLogLicenseInfoAsync(request);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetAnalyticsInfoResponse> QlmServiceSoap.GetAnalyticsInfoAsync(GetAnalyticsInfoRequest request)
        {
            return base.Channel.GetAnalyticsInfoAsync(request);
        }

        /// <summary>
        /// Uses the same packing as above: the header, eActivationKey and computerID go into one
        /// request, which the explicit interface member then sends.
        /// </summary>
        public Task<GetAnalyticsInfoResponse> GetAnalyticsInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID)
        {
            GetAnalyticsInfoRequest inValue = new GetAnalyticsInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)this).GetAnalyticsInfoAsync(inValue);
        }

        public Task<GetCustomersInfoResponse> GetCustomersInfoAsync(GetCustomersInfoRequest request)
        {
            return base.Channel.GetCustomersInfoAsync(request);
        }

        public Task<GetCustomerInfoResponse> GetCustomerInfoAsync(GetCustomerInfoRequest request)
        {
            return base.Channel.GetCustomerInfoAsync(request);
        }

        public Task<GetCustomerInfoFromActivationKeyResponse> GetCustomerInfoFromActivationKeyAsync(GetCustomerInfoFromActivationKeyRequest request)
        {
            return base.Channel.GetCustomerInfoFromActivationKeyAsync(request);
        }

        /// <summary>
        /// The request reaches the channel unchanged, and the returned task carries the
        /// GetUserDataResponse.
        /// </summary>
        public Task<GetUserDataResponse> GetUserDataAsync(GetUserDataRequest request)
        {
            return base.Channel.GetUserDataAsync(request);
        }
    }
}
