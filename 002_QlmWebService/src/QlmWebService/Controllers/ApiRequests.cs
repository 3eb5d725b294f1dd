// Written for part 002: the request bodies of QlmApiController's routes that no file holds, written
// from the routes' use of them. Each one whose fields the SOAP operation's request class (QlmWebService.Model.SOAP)
// already holds under the same names takes them from it; the ReleaseKey forms hold the fields their routes read
// (each adding to the one before, up to ReleaseKeyEx4's); _EmptyRequest is the body of the routes that read none.
namespace QlmWebService.Controllers
{
    public class _EmptyRequest { }

    public class _ReleaseKeyRequest
    {
        public string fieldName { get; set; }
        public string eFieldValue { get; set; }
        public string computerID { get; set; }
    }
    public class _ReleaseKeyExRequest : _ReleaseKeyRequest { public string computerKey { get; set; } }
    public class _ReleaseKeyEx2Request : _ReleaseKeyExRequest { public bool logRelease { get; set; } }
    public class _ReleaseKeyEx3Request : _ReleaseKeyEx2Request { public bool useActivationCount { get; set; } }
    public class _ReleaseKeyEx4Request : QlmWebService.Model.SOAP.ReleaseKeyEx4Request { }

    public class _UpdateUserRequest : QlmWebService.Model.SOAP.UpdateUserRequest { }
    public class _UpdateUserExRequest : QlmWebService.Model.SOAP.UpdateUserExRequest { }
    public class _UpdateUserEx2Request : QlmWebService.Model.SOAP.UpdateUserEx2Request { }
    public class _UpdateUserEx3Request : QlmWebService.Model.SOAP.UpdateUserEx3Request { }
    public class _SetMaintenancePlanRenewalDateRequest : QlmWebService.Model.SOAP.SetMaintenancePlanRenewalDateRequest { }
    public class _RenewSubscriptionRequest : QlmWebService.Model.SOAP.RenewSubscriptionRequest { public System.DateTime expiryDate { get; set; } }
    public class _RenewSubscriptionExRequest : QlmWebService.Model.SOAP.RenewSubscriptionExRequest { public System.DateTime expiryDate { get; set; } }
    public class _RenewSubscriptionEx2Request : QlmWebService.Model.SOAP.RenewSubscriptionEx2Request { public System.DateTime expiryDate { get; set; } }
    public class _GetProductFeaturesRequest : QlmWebService.Model.SOAP.GetProductFeaturesRequest { }
    public class _GetLicenseFileRequest : QlmWebService.Model.SOAP.GetLicenseFileRequest { }
    public class _GetLatestVersionRequest : QlmWebService.Model.SOAP.GetLatestVersionRequest { }
    public class _GetLatestEligibleVersionRequest : QlmWebService.Model.SOAP.GetLatestEligibleVersionRequest { }
    public class _GetActivationLogRequest : QlmWebService.Model.SOAP.GetActivationLogRequest { }
    public class _GetActivationKeyFromUserDataRequest : QlmWebService.Model.SOAP.GetActivationKeyFromUserDataRequest { }
    public class _GetActivationKeyFromOrderRequest : QlmWebService.Model.SOAP.GetActivationKeyFromOrderRequest { }
    public class _GetActivationKeyFromLegacyKeyRequest : QlmWebService.Model.SOAP.GetActivationKeyFromLegacyKeyRequest { }
    public class _GetActivatedSystemsRequest : QlmWebService.Model.SOAP.GetActivatedSystemsRequest { }
    public class _AnalyticsUpdateInstallExRequest : QlmWebService.Model.SOAP.AnalyticsUpdateInstallExRequest { }
    public class _AddUserRequest : QlmWebService.Model.SOAP.AddUserRequest { }
    public class _AddUserExRequest : QlmWebService.Model.SOAP.AddUserExRequest { }
    public class _AddUserEx2Request : QlmWebService.Model.SOAP.AddUserEx2Request { }
    public class _AddUserEx3Request : QlmWebService.Model.SOAP.AddUserEx3Request { }
}
