/*
 * Forwards license operations to a SOAP service through the WCF channel held by ClientBase,
 * returning the channel's task without awaiting it, so results and faults reach the caller only
 * through that task. Most methods pass their arguments straight to the matching channel call. The
 * header-carrying operations take two steps: a public overload packs the SOAP header and body
 * values into a request message, then calls the explicit interface member, which hands that
 * message to the channel.
 */
namespace QlmAspService
{
    using System;
    using System.ComponentModel;
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// The parameterless operations send no arguments and return a plain Task, so finishing the
        /// task is the only outcome the caller sees.
        /// </summary>
        public System.Threading.Tasks.Task UpgradeLicenseAsync()
        {
            return base.Channel.UpgradeLicenseAsync();
        }

        public System.Threading.Tasks.Task UpdateLicenseHttpAsync()
        {
            return base.Channel.UpdateLicenseHttpAsync();
        }

        /// <summary>
        /// The service's string reply is returned unparsed; any decoding or checking of it is left
        /// to the caller.
        /// </summary>
        public System.Threading.Tasks.Task<string> ValidateLicenseKeyAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email)
        {
            return base.Channel.ValidateLicenseKeyAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email);
        }

        /// <summary>
        /// Adds the product ID, the major and minor version, and the oaep and sign flags to the
        /// basic validation call, all forwarded unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<string> ValidateLicenseKeyExAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return base.Channel.ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
        }

        /// <summary>
        /// Differs from the Ex call only by aLogUserData1, placed right after userData1; arguments
        /// are passed by position, so their order must match the channel method's.
        /// </summary>
        public System.Threading.Tasks.Task<string> ValidateLicenseKeyEx2Async(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return base.Channel.ValidateLicenseKeyEx2Async(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
        }

        public System.Threading.Tasks.Task<string> GetLicenseFileAsync(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return base.Channel.GetLicenseFileAsync(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, oaep, sign);
        }

        /// <summary>
        /// Explicit member that takes the whole request message; the EditorBrowsable attribute
        /// hides it from normal editor listings in favour of the header-only overload.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateLicenseHttpResponse> QlmAspService.QlmServiceSoap.ValidateLicenseHttpAsync(QlmAspService.ValidateLicenseHttpRequest request)
        {
            return base.Channel.ValidateLicenseHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.ValidateLicenseHttpResponse> ValidateLicenseHttpAsync(QlmAspService.QlmSoapHeader QlmSoapHeader)
        {
            // Only the header is filled in; this operation has no body fields to set.
            QlmAspService.ValidateLicenseHttpRequest inValue = new QlmAspService.ValidateLicenseHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            // The cast is needed because an explicit interface member cannot be called through the
            // class type, and no public overload accepts the request object.
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateLicenseHttpAsync(inValue);
        }

        public System.Threading.Tasks.Task ValidateLicenseAsync()
        {
            return base.Channel.ValidateLicenseAsync();
        }

        public System.Threading.Tasks.Task GetLicenseFileHttpAsync()
        {
            return base.Channel.GetLicenseFileHttpAsync();
        }
        
        public System.Threading.Tasks.Task ActivateKeyAsync()
        {
            return base.Channel.ActivateKeyAsync();
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.RenewSubscriptionResponse> QlmAspService.QlmServiceSoap.RenewSubscriptionAsync(QlmAspService.RenewSubscriptionRequest request)
        {
            return base.Channel.RenewSubscriptionAsync(request);
        }
        
        /// <summary>
        /// Copies the header, encrypted activation key and new expiry date into one request message
        /// before sending it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.RenewSubscriptionResponse> RenewSubscriptionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate)
        {
            QlmAspService.RenewSubscriptionRequest inValue = new QlmAspService.RenewSubscriptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            return ((QlmAspService.QlmServiceSoap)(this)).RenewSubscriptionAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.RenewSubscriptionExResponse> QlmAspService.QlmServiceSoap.RenewSubscriptionExAsync(QlmAspService.RenewSubscriptionExRequest request)
        {
            return base.Channel.RenewSubscriptionExAsync(request);
        }
        
        /// <summary>
        /// Extends the renewal with quantity, the floating flag and the product properties string,
        /// each copied onto the request the same way.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.RenewSubscriptionExResponse> RenewSubscriptionExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties)
        {
            QlmAspService.RenewSubscriptionExRequest inValue = new QlmAspService.RenewSubscriptionExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            inValue.quantity = quantity;
            inValue.floating = floating;
            inValue.productProperties = productProperties;
            // Routes through the explicit member for the same reason as the other wrappers, so the
            // request always reaches the channel by one path.
            return ((QlmAspService.QlmServiceSoap)(this)).RenewSubscriptionExAsync(inValue);
        }
    }
}
