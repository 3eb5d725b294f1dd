/*
 * Part of a WCF SOAP client class whose async methods forward each call to the service channel
 * inherited from ClientBase. Methods with plain parameters pass them straight to base.Channel. The
 * methods that take a QlmSoapHeader first copy their arguments into a request message object, then
 * call the explicit interface implementation. That implementation hands the message to the channel
 * unchanged.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace QlmAspService;

public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
{
    public System.Threading.Tasks.Task<UpdateUserEx4Response> UpdateUserEx4Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, QlmCustomerInfo customerInfo)
    {
        // The header travels inside the request message object, not as a separate argument, so it
        // has to be set on inValue before the call.
        QlmAspService.UpdateUserEx4Request inValue = new QlmAspService.UpdateUserEx4Request();
        inValue.QlmSoapHeader = QlmSoapHeader;
        inValue.ePreviousEmail = ePreviousEmail;
        inValue.customerInfo = customerInfo;
        // Casting this to QlmServiceSoap binds the call to the interface member that takes a
        // request object. Without the cast, the call would bind to a method on the class instead.
        return ((QlmServiceSoap)(this)).UpdateUserEx4Async(inValue);
    }
    
    /// <summary>
    /// Parameterless calls return the channel's Task directly. Faults or timeouts therefore surface
    /// when the caller awaits it.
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
    
    public System.Threading.Tasks.Task<string> ValidateLicenseKeyAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email)
    {
        // All eight strings are passed by position. A swapped argument would still compile but
        // send the wrong field to the service.
        return base.Channel.ValidateLicenseKeyAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email);
    }
    
    public System.Threading.Tasks.Task<string> ValidateLicenseKeyExAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
    {
        // Identical to ValidateLicenseKeyAsync except for the trailing productID, majorVersion,
        // minorVersion, oaep and sign arguments, which are forwarded untouched.
        return base.Channel.ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
    }
    
    public System.Threading.Tasks.Task<string> ValidateLicenseKeyEx2Async(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
    {
        // aLogUserData1 sits between userData1 and affiliateID. Callers upgrading from the Ex
        // overload must insert it there, not append it.
        return base.Channel.ValidateLicenseKeyEx2Async(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
    }

    public System.Threading.Tasks.Task<string> GetLicenseFileAsync(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
    {
        return base.Channel.GetLicenseFileAsync(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, oaep, sign);
    }
    
    /// <summary>
    /// Hidden from IntelliSense as an advanced member. It takes a ready-built request message,
    /// which keeps it apart from the public overload that takes a header.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<ValidateLicenseHttpResponse> QlmAspService.QlmServiceSoap.ValidateLicenseHttpAsync(ValidateLicenseHttpRequest request)
    {
        return base.Channel.ValidateLicenseHttpAsync(request);
    }
    
    public System.Threading.Tasks.Task<ValidateLicenseHttpResponse> ValidateLicenseHttpAsync(QlmSoapHeader QlmSoapHeader)
    {
        QlmAspService.ValidateLicenseHttpRequest inValue = new QlmAspService.ValidateLicenseHttpRequest();
        inValue.QlmSoapHeader = QlmSoapHeader;
        // The cast is required because the request-taking overload exists only as an explicit
        // interface member.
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
    /// RenewSubscription is exposed here only through the interface, so callers must build a
    /// RenewSubscriptionRequest themselves.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<RenewSubscriptionResponse> QlmAspService.QlmServiceSoap.RenewSubscriptionAsync(RenewSubscriptionRequest request)
    {
        return base.Channel.RenewSubscriptionAsync(request);
    }
}
