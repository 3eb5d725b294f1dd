/*
 * Forwards asynchronous service calls from a client proxy to the channel that ClientBase provides.
 * Most methods hand their arguments straight to base.Channel and return its Task without awaiting
 * it. UpdateUserEx4Async and ValidateLicenseHttpAsync first pack loose arguments into a request
 * object. They then reach the request-based overload by casting this to QlmServiceSoap. For
 * ValidateLicenseHttpAsync, that overload passes the request on to the channel.
 */
namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// Copies the header, the previous email and the customer info into a single request object
        /// before the call.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserEx4Response> UpdateUserEx4Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, QlmCustomerInfo customerInfo)
        {
            UpdateUserEx4Request inValue = new UpdateUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerInfo = customerInfo;
            // The request overload is an explicit interface member, so it can only be called
            // through the interface type. Without this cast the call would not compile.
            return ((QlmServiceSoap)(this)).UpdateUserEx4Async(inValue);
        }

        /// <summary>
        /// The channel's Task is returned as is, so any channel fault surfaces only when the caller
        /// awaits it.
        /// </summary>
        public System.Threading.Tasks.Task UpdateUserInformationAsync()
        {
            return base.Channel.UpdateUserInformationAsync();
        }

        public System.Threading.Tasks.Task SubscribeToMailListHttpAsync()
        {
            return base.Channel.SubscribeToMailListHttpAsync();
        }

        public System.Threading.Tasks.Task DisableMaintenancePlanNotificationHttpAsync()
        {
            return base.Channel.DisableMaintenancePlanNotificationHttpAsync();
        }

        public System.Threading.Tasks.Task UpgradeLicenseAsync()
        {
            return base.Channel.UpgradeLicenseAsync();
        }

        public System.Threading.Tasks.Task UpdateLicenseHttpAsync()
        {
            return base.Channel.UpdateLicenseHttpAsync();
        }

        /// <summary>
        /// The arguments go over in this exact order and the service's string reply comes back
        /// unparsed. Since all of them are strings, swapping two of them would still compile.
        /// </summary>
        public System.Threading.Tasks.Task<string> ValidateLicenseKeyAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email)
        {
            return base.Channel.ValidateLicenseKeyAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email);
        }

        /// <summary>
        /// The product, version and oaep/sign values are passed through unchanged; nothing is
        /// checked before the call.
        /// </summary>
        public System.Threading.Tasks.Task<string> ValidateLicenseKeyExAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return base.Channel.ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
        }

        /// <summary>
        /// Unlike the Ex variant, aLogUserData1 sits between userData1 and affiliateID. Because
        /// both neighbours are also strings, a misordered argument would go unnoticed at compile
        /// time.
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
        /// The attribute hides this member from the default editor completion lists. Callers
        /// normally use the header-only overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateLicenseHttpResponse> QlmServiceSoap.ValidateLicenseHttpAsync(ValidateLicenseHttpRequest request)
        {
            return base.Channel.ValidateLicenseHttpAsync(request);
        }

        /// <summary>
        /// Wraps the header in a request and dispatches it through the explicit overload above.
        /// </summary>
        public System.Threading.Tasks.Task<ValidateLicenseHttpResponse> ValidateLicenseHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            ValidateLicenseHttpRequest inValue = new ValidateLicenseHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateLicenseHttpAsync(inValue);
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

        /// <summary>
        /// Being explicit, this member can be called only through a QlmServiceSoap reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionResponse> QlmServiceSoap.RenewSubscriptionAsync(RenewSubscriptionRequest request)
        {
            return base.Channel.RenewSubscriptionAsync(request);
        }
    }
}
