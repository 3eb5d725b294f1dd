/*
 * Exposes the remote QlmServiceSoap contract as asynchronous calls on a WCF ClientBase client.
 * Each method either hands its arguments straight to the shared channel or first packs them into a
 * request object and hands that over. Members with an explicit interface name take a ready-built
 * request and forward it untouched. The public overloads with the same names build the request
 * field by field and then call the channel themselves, not the interface member. Nothing here
 * awaits, checks, retries or keeps state; the only shared state is the channel that the base class
 * manages for this client instance.
 */
using System;

namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {   /// <remarks/>
    /// <summary>
    /// Takes the header plus sixteen customer arguments and sends them as one UpdateUserRequest.
    /// The Ex, Ex2 and Ex3 overloads below repeat this exact list and each appends one more
    /// argument. Fourteen of the sixteen are strings, so swapping two positional arguments, such as
    /// customerCity and customerState, still compiles and sends wrong data. Named arguments avoid
    /// that.
    /// </summary>
    public System.Threading.Tasks.Task<UpdateUserResponse> UpdateUserAsync(
                QlmSoapHeader QlmSoapHeader, 
                string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList)
        {
            // Values go into the request as received. Null, empty or untrimmed strings are not
            // checked or normalized here, so the service alone decides what they mean.
            UpdateUserRequest inValue = new UpdateUserRequest();
            // The order of these assignments does not matter, because nothing is sent until the
            // channel call at the end of the method.
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerName = customerName;
            inValue.customerEmail = customerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            // The channel's task is returned without await, so service faults, timeouts or a
            // faulted channel reach whoever awaits it. Nothing in this method catches them.
            return base.Channel.UpdateUserAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserExResponse> QlmServiceSoap.UpdateUserExAsync(UpdateUserExRequest request)
        {
            // Only callable through a reference typed as QlmServiceSoap, because it is an explicit
            // interface member. The Advanced EditorBrowsable attribute also hides it from default
            // IntelliSense lists. The caller's request is forwarded as is, so any field the caller
            // left unset goes out with its default value.
            return base.Channel.UpdateUserExAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateUserExResponse> UpdateUserExAsync(
                QlmSoapHeader QlmSoapHeader,
                string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID)
        {
            // Same sixteen arguments as UpdateUserAsync, in the same order, with affiliateID
            // appended as the seventeenth.
            UpdateUserExRequest inValue = new UpdateUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerName = customerName;
            inValue.customerEmail = customerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            // affiliateID is the one field this request carries beyond the UpdateUserAsync set.
            inValue.affiliateID = affiliateID;
            return base.Channel.UpdateUserExAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx2Response> QlmServiceSoap.UpdateUserEx2Async(UpdateUserEx2Request request)
        {
            // Forwards a caller-built UpdateUserEx2Request unchanged; reachable only through the
            // interface type.
            return base.Channel.UpdateUserEx2Async(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateUserEx2Response> UpdateUserEx2Async(
                            QlmSoapHeader QlmSoapHeader,
                            string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent)
        {
            // Eighteen arguments after the header: the UpdateUserExAsync list followed by
            // privacyConsent. Two bools now sit near the end (includeInMailList and
            // privacyConsent), and mixing them up compiles silently.
            UpdateUserEx2Request inValue = new UpdateUserEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerName = customerName;
            inValue.customerEmail = customerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            inValue.affiliateID = affiliateID;
            // privacyConsent is sent exactly as passed, so false goes out as an explicit value
            // rather than being left out.
            inValue.privacyConsent = privacyConsent;
            return base.Channel.UpdateUserEx2Async(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx3Response> QlmServiceSoap.UpdateUserEx3Async(UpdateUserEx3Request request)
        {
            // Forwards a caller-built UpdateUserEx3Request unchanged; reachable only through the
            // interface type.
            return base.Channel.UpdateUserEx3Async(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateUserEx3Response> UpdateUserEx3Async(
                QlmSoapHeader QlmSoapHeader,
                string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID)
        {
            // Nineteen arguments after the header: the UpdateUserEx2Async list plus
            // organizationID. Zero or negative organization ids are sent like any other int, with
            // no range check here.
            UpdateUserEx3Request inValue = new UpdateUserEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerName = customerName;
            inValue.customerEmail = customerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            inValue.affiliateID = affiliateID;
            inValue.privacyConsent = privacyConsent;
            // organizationID is the only non-string, non-bool customer field among the
            // loose-argument overloads.
            inValue.organizationID = organizationID;
            return base.Channel.UpdateUserEx3Async(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx4Response> QlmServiceSoap.UpdateUserEx4Async(UpdateUserEx4Request request)
        {
            // Forwards a caller-built UpdateUserEx4Request unchanged; reachable only through the
            // interface type.
            return base.Channel.UpdateUserEx4Async(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateUserEx4Response> UpdateUserEx4Async(
                QlmSoapHeader QlmSoapHeader,
                string ePreviousEmail,
                QlmCustomerInfo customerInfo)
        {
            // Unlike the earlier overloads, this one takes the customer fields as a single
            // QlmCustomerInfo object, and only ePreviousEmail stays a separate argument. A null
            // customerInfo is not rejected here and goes to the channel as given.
            UpdateUserEx4Request inValue = new UpdateUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerInfo = customerInfo;
            return base.Channel.UpdateUserEx4Async(inValue);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task UpdateUserInformationAsync()
        {
            // Part of a group of operations with no parameters and no result value. The task only
            // signals completion or failure of the remote call, so callers learn nothing beyond
            // that.
            return base.Channel.UpdateUserInformationAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task SubscribeToMailListHttpAsync()
        {
            // Parameterless forward; the returned task carries no data.
            return base.Channel.SubscribeToMailListHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task DisableMaintenancePlanNotificationHttpAsync()
        {
            // Parameterless forward; any failure shows up only when the returned task is awaited.
            return base.Channel.DisableMaintenancePlanNotificationHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task UpgradeLicenseAsync()
        {
            // Parameterless forward to the channel operation of the same name.
            return base.Channel.UpgradeLicenseAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task UpdateLicenseHttpAsync()
        {
            // Parameterless forward; nothing is sent from this client except the call itself.
            return base.Channel.UpdateLicenseHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<string> ValidateLicenseKeyAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email)
        {
            // Passes eight strings directly to the channel, with no request wrapper. The string
            // result comes back unparsed, so callers must interpret its contents. All eight slots
            // are strings, so the compiler cannot catch arguments passed in the wrong order.
            return base.Channel.ValidateLicenseKeyAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<string> ValidateLicenseKeyExAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // Appends productID, majorVersion, minorVersion, oaep and sign to the
            // ValidateLicenseKeyAsync list. For example, product 5 at version 2.1 is sent as
            // productID 5, majorVersion 2, minorVersion 1. Passing 1 and 2 in swapped order
            // compiles and asks about version 1.2 instead.
            return base.Channel.ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<string> ValidateLicenseKeyEx2Async(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // aLogUserData1 is inserted right after userData1 rather than at the end. When moving
            // a positional call from the Ex overload to this one, every later string shifts one
            // place: affiliateID goes from seventh to eighth and email from eighth to ninth.
            return base.Channel.ValidateLicenseKeyEx2Async(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<string> GetLicenseFileAsync(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // Uses the key, computer and product/version arguments of ValidateLicenseKeyExAsync
            // without computerName, qlmVersion, userData1, affiliateID or email. The string result
            // is returned as received.
            return base.Channel.GetLicenseFileAsync(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, oaep, sign);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateLicenseHttpResponse> QlmServiceSoap.ValidateLicenseHttpAsync(ValidateLicenseHttpRequest request)
        {
            // Forwards a caller-built ValidateLicenseHttpRequest unchanged; reachable only through
            // the interface type.
            return base.Channel.ValidateLicenseHttpAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ValidateLicenseHttpResponse> ValidateLicenseHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            // The header is the only content of this request. A null header is assigned like any
            // other value and is not checked here.
            ValidateLicenseHttpRequest inValue = new ValidateLicenseHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return base.Channel.ValidateLicenseHttpAsync(inValue);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task ValidateLicenseAsync()
        {
            // Parameterless forward; only completion or failure is reported.
            return base.Channel.ValidateLicenseAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task GetLicenseFileHttpAsync()
        {
            // Parameterless forward to the channel operation of the same name.
            return base.Channel.GetLicenseFileHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task ActivateKeyAsync()
        {
            // Parameterless forward; no arguments are sent from this client.
            return base.Channel.ActivateKeyAsync();
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionResponse> QlmServiceSoap.RenewSubscriptionAsync(RenewSubscriptionRequest request)
        {
            // Forwards a caller-built RenewSubscriptionRequest unchanged; reachable only through
            // the interface type.
            return base.Channel.RenewSubscriptionAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<RenewSubscriptionResponse> RenewSubscriptionAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate)
        {
            // expDate is sent as given, with no conversion to UTC and no adjustment of its Kind.
            // How a local or unspecified DateTime is read depends on serialization and the
            // service.
            RenewSubscriptionRequest inValue = new RenewSubscriptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            return base.Channel.RenewSubscriptionAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionExResponse> QlmServiceSoap.RenewSubscriptionExAsync(RenewSubscriptionExRequest request)
        {
            return base.Channel.RenewSubscriptionExAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<RenewSubscriptionExResponse> RenewSubscriptionExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties)
        {
            // Adds quantity, floating and productProperties to the RenewSubscriptionAsync fields.
            // A quantity of zero or below and an empty productProperties string are not checked
            // here.
            RenewSubscriptionExRequest inValue = new RenewSubscriptionExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            inValue.quantity = quantity;
            inValue.floating = floating;
            inValue.productProperties = productProperties;
            return base.Channel.RenewSubscriptionExAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionEx2Response> QlmServiceSoap.RenewSubscriptionEx2Async(RenewSubscriptionEx2Request request)
        {
            return base.Channel.RenewSubscriptionEx2Async(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<RenewSubscriptionEx2Response> RenewSubscriptionEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties, string qlmVersion)
        {
            // Same as RenewSubscriptionExAsync plus qlmVersion as the last field. Its string
            // format is not checked before sending.
            RenewSubscriptionEx2Request inValue = new RenewSubscriptionEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            inValue.quantity = quantity;
            inValue.floating = floating;
            inValue.productProperties = productProperties;
            inValue.qlmVersion = qlmVersion;
            return base.Channel.RenewSubscriptionEx2Async(inValue);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task RenewSubscriptionHttpAsync()
        {
            // Parameterless forward; the task reports only completion or failure.
            return base.Channel.RenewSubscriptionHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task RenewMaintenancePlanAsync()
        {
            // Parameterless forward to the channel operation of the same name.
            return base.Channel.RenewMaintenancePlanAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task QlmWebHookHandlerAsync()
        {
            // Parameterless forward; nothing from the caller goes into this call.
            return base.Channel.QlmWebHookHandlerAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task EnableMaintenancePlanAsync()
        {
            // Parameterless forward; exceptions surface only through the returned task.
            return base.Channel.EnableMaintenancePlanAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task ReleaseLicenseHttpAsync()
        {
            // Parameterless forward; the task carries no result value.
            return base.Channel.ReleaseLicenseHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task RevokeLicenseHttpAsync()
        {
            // Parameterless forward to the channel operation of the same name.
            return base.Channel.RevokeLicenseHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task GetLatestVersionHttpAsync()
        {
            // Parameterless forward. Unlike GetLatestVersionAsync, it gets no header or version
            // arguments and returns no data.
            return base.Channel.GetLatestVersionHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task GetRecentOrdersHttpAsync()
        {
            // Parameterless forward; any data the operation produces is not exposed through this
            // task.
            return base.Channel.GetRecentOrdersHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task GetLicensesHttpAsync()
        {
            // Parameterless forward; only completion or failure comes back.
            return base.Channel.GetLicensesHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task GetActivationLogHttpAsync()
        {
            // Parameterless forward. It is distinct from GetActivationLogAsync, which takes and
            // returns typed request and response objects.
            return base.Channel.GetActivationLogHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task GetAnalyticsInstallsHttpAsync()
        {
            // Parameterless forward to the channel operation of the same name.
            return base.Channel.GetAnalyticsInstallsHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task RetrieveActivationKeyHttpAsync()
        {
            // Parameterless forward; the returned task has no value.
            return base.Channel.RetrieveActivationKeyHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivationLogResponse> GetActivationLogAsync(GetActivationLogRequest request)
        {
            // Unlike the paired members above, this public method takes the request object itself,
            // so the caller must fill every field, including any header, before calling.
            return base.Channel.GetActivationLogAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivatedSystemsResponse> GetActivatedSystemsAsync(GetActivatedSystemsRequest request)
        {
            // Caller-built request forwarded as is; no fields are added or checked here.
            return base.Channel.GetActivatedSystemsAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetGenericEmailProvidersResponse> GetGenericEmailProvidersAsync(GetGenericEmailProvidersRequest request)
        {
            // Caller-built request forwarded as is; the response object is returned without
            // inspection.
            return base.Channel.GetGenericEmailProvidersAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetBannedEmailProvidersResponse> GetBannedEmailProvidersAsync(GetBannedEmailProvidersRequest request)
        {
            // Caller-built request forwarded as is, in the same way as
            // GetGenericEmailProvidersAsync.
            return base.Channel.GetBannedEmailProvidersAsync(request);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromOrderResponse> QlmServiceSoap.GetActivationKeyFromOrderAsync(GetActivationKeyFromOrderRequest request)
        {
            // Forwards a caller-built GetActivationKeyFromOrderRequest unchanged; reachable only
            // through the interface type.
            return base.Channel.GetActivationKeyFromOrderAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivationKeyFromOrderResponse> GetActivationKeyFromOrderAsync(QlmSoapHeader QlmSoapHeader, string eOrder)
        {
            // Wraps the header and eOrder. eOrder is sent exactly as passed, with no
            // transformation on this side.
            GetActivationKeyFromOrderRequest inValue = new GetActivationKeyFromOrderRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrder = eOrder;
            return base.Channel.GetActivationKeyFromOrderAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromUserDataResponse> QlmServiceSoap.GetActivationKeyFromUserDataAsync(GetActivationKeyFromUserDataRequest request)
        {
            // Forwards a caller-built GetActivationKeyFromUserDataRequest unchanged; reachable
            // only through the interface type.
            return base.Channel.GetActivationKeyFromUserDataAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivationKeyFromUserDataResponse> GetActivationKeyFromUserDataAsync(QlmSoapHeader QlmSoapHeader, string eUserData)
        {
            // Wraps the header and eUserData; an empty or null eUserData is not rejected here.
            GetActivationKeyFromUserDataRequest inValue = new GetActivationKeyFromUserDataRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserData = eUserData;
            return base.Channel.GetActivationKeyFromUserDataAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromLegacyKeyResponse> QlmServiceSoap.GetActivationKeyFromLegacyKeyAsync(GetActivationKeyFromLegacyKeyRequest request)
        {
            // Forwards a caller-built GetActivationKeyFromLegacyKeyRequest unchanged; reachable
            // only through the interface type.
            return base.Channel.GetActivationKeyFromLegacyKeyAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivationKeyFromLegacyKeyResponse> GetActivationKeyFromLegacyKeyAsync(QlmSoapHeader QlmSoapHeader, string eLegacyKey)
        {
            // Wraps the header and eLegacyKey, and sends eLegacyKey as received.
            GetActivationKeyFromLegacyKeyRequest inValue = new GetActivationKeyFromLegacyKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLegacyKey = eLegacyKey;
            return base.Channel.GetActivationKeyFromLegacyKeyAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLatestEligibleVersionResponse> QlmServiceSoap.GetLatestEligibleVersionAsync(GetLatestEligibleVersionRequest request)
        {
            // Forwards a caller-built GetLatestEligibleVersionRequest unchanged; reachable only
            // through the interface type.
            return base.Channel.GetLatestEligibleVersionAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetLatestEligibleVersionResponse> GetLatestEligibleVersionAsync(QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion)
        {
            // Identifies the license by activationKey and computerKey, and the product by id plus
            // major and minor version. All five go into the request in that order of assignment,
            // which does not affect what is sent.
            GetLatestEligibleVersionRequest inValue = new GetLatestEligibleVersionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return base.Channel.GetLatestEligibleVersionAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLatestVersionResponse> QlmServiceSoap.GetLatestVersionAsync(GetLatestVersionRequest request)
        {
            // Forwards a caller-built GetLatestVersionRequest unchanged; reachable only through
            // the interface type.
            return base.Channel.GetLatestVersionAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetLatestVersionResponse> GetLatestVersionAsync(QlmSoapHeader QlmSoapHeader, int productID, int majorVersion, int minorVersion)
        {
            // Unlike GetLatestEligibleVersionAsync, this request carries no key, only the header
            // and the product id and version. For version 3.0 of product 7, that means productID
            // 7, majorVersion 3, minorVersion 0.
            GetLatestVersionRequest inValue = new GetLatestVersionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return base.Channel.GetLatestVersionAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProductFeaturesResponse> QlmServiceSoap.GetProductFeaturesAsync(GetProductFeaturesRequest request)
        {
            // Forwards a caller-built GetProductFeaturesRequest unchanged; reachable only through
            // the interface type.
            return base.Channel.GetProductFeaturesAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetProductFeaturesResponse> GetProductFeaturesAsync(QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int majorVersion, int minorVersion)
        {
            // Sends both eProductName and productID. Nothing here checks that they refer to the
            // same product.
            GetProductFeaturesRequest inValue = new GetProductFeaturesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return base.Channel.GetProductFeaturesAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleaseKeyResponse> QlmServiceSoap.ReleaseKeyAsync(ReleaseKeyRequest request)
        {
            // Forwards a caller-built ReleaseKeyRequest unchanged; reachable only through the
            // interface type.
            return base.Channel.ReleaseKeyAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ReleaseKeyResponse> ReleaseKeyAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID)
        {
            // fieldName is passed as is and eFieldValue carries the value for it, so the two must
            // correspond. The three strings after the header can be swapped without a compile
            // error.
            ReleaseKeyRequest inValue = new ReleaseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            return base.Channel.ReleaseKeyAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleaseKeyExResponse> QlmServiceSoap.ReleaseKeyExAsync(ReleaseKeyExRequest request)
        {
            // Forwards a caller-built ReleaseKeyExRequest unchanged; reachable only through the
            // interface type.
            return base.Channel.ReleaseKeyExAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ReleaseKeyExResponse> ReleaseKeyExAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey)
        {
            // Adds computerKey after computerID to the ReleaseKeyAsync arguments; both are
            // strings, so their order is easy to confuse.
            ReleaseKeyExRequest inValue = new ReleaseKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            return base.Channel.ReleaseKeyExAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleaseKeyEx2Response> QlmServiceSoap.ReleaseKeyEx2Async(ReleaseKeyEx2Request request)
        {
            // Forwards a caller-built ReleaseKeyEx2Request unchanged; reachable only through the
            // interface type.
            return base.Channel.ReleaseKeyEx2Async(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ReleaseKeyEx2Response> ReleaseKeyEx2Async(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease)
        {
            // Adds logRelease to the ReleaseKeyExAsync arguments; false is sent as an explicit
            // value.
            ReleaseKeyEx2Request inValue = new ReleaseKeyEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            return base.Channel.ReleaseKeyEx2Async(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleaseKeyEx3Response> QlmServiceSoap.ReleaseKeyEx3Async(ReleaseKeyEx3Request request)
        {
            // Forwards a caller-built ReleaseKeyEx3Request unchanged; reachable only through the
            // interface type.
            return base.Channel.ReleaseKeyEx3Async(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ReleaseKeyEx3Response> ReleaseKeyEx3Async(
                QlmSoapHeader QlmSoapHeader,
                string fieldName,
                string eFieldValue,
                string computerID,
                string computerKey,
                bool logRelease,
                bool useActivationCount)
        {
            // Adds useActivationCount after logRelease. With two adjacent bools, passing them in
            // swapped order compiles and changes the request.
            ReleaseKeyEx3Request inValue = new ReleaseKeyEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            inValue.useActivationCount = useActivationCount;
            return base.Channel.ReleaseKeyEx3Async(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleaseKeyEx4Response> QlmServiceSoap.ReleaseKeyEx4Async(ReleaseKeyEx4Request request)
        {
            // Forwards a caller-built ReleaseKeyEx4Request unchanged; reachable only through the
            // interface type.
            return base.Channel.ReleaseKeyEx4Async(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ReleaseKeyEx4Response> ReleaseKeyEx4Async(
                QlmSoapHeader QlmSoapHeader,
                string fieldName,
                string eFieldValue,
                string computerID,
                string computerKey,
                bool logRelease,
                bool useActivationCount,
                bool adminMode)
        {
            // Adds adminMode as a third trailing bool after logRelease and useActivationCount, so
            // a positional call such as (…, true, false, true) depends entirely on this order.
            // Named arguments keep the three flags from being mixed up.
            ReleaseKeyEx4Request inValue = new ReleaseKeyEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            inValue.useActivationCount = useActivationCount;
            inValue.adminMode = adminMode;
            return base.Channel.ReleaseKeyEx4Async(inValue);
        }
    }
}
