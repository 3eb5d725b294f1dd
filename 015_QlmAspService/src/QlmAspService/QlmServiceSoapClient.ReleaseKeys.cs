/*
 * Exposes license-service operations on a WCF client as task-returning methods. These include
 * activation-key lookups from an order, user data or legacy key, version and feature queries,
 * several key-release variants, maintenance-plan renewal and a mail-list subscription. Most
 * operations come as a pair: a public overload takes loose arguments, copies them into a new
 * request message and calls the matching explicit interface member. That member hands the message
 * to the channel inherited from ClientBase and returns its task. Arguments pass through unchecked
 * and unchanged, and calls share no state beyond that inherited channel.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// The Advanced setting lets editors that honor it hide this message-based form; as an
        /// explicit interface member it is reachable only through a QlmServiceSoap-typed reference
        /// anyway.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetActivationKeyFromOrderResponse> QlmServiceSoap.GetActivationKeyFromOrderAsync(GetActivationKeyFromOrderRequest request) {
            // The channel's task is returned unawaited, so transport or service faults surface
            // when the caller awaits it, not inside this method.
            return base.Channel.GetActivationKeyFromOrderAsync(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<GetActivationKeyFromOrderResponse> GetActivationKeyFromOrderAsync(QlmSoapHeader QlmSoapHeader, string eOrder) {
            // A fresh request object is built on every call, so concurrent calls never share or
            // overwrite each other's message fields.
            GetActivationKeyFromOrderRequest inValue = new GetActivationKeyFromOrderRequest();
            // The header is stored exactly as passed; nothing here checks it for null or fills in
            // defaults.
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrder = eOrder;
            // The cast is what reaches the explicit member; without it the one-argument call would
            // not compile, because the class type only sees the two-argument overload.
            return ((QlmServiceSoap)(this)).GetActivationKeyFromOrderAsync(inValue);
        }

        /// <summary>
        /// Same message-based forwarding as the order lookup, for the user-data variant.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetActivationKeyFromUserDataResponse> QlmServiceSoap.GetActivationKeyFromUserDataAsync(GetActivationKeyFromUserDataRequest request) {
            return base.Channel.GetActivationKeyFromUserDataAsync(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<GetActivationKeyFromUserDataResponse> GetActivationKeyFromUserDataAsync(QlmSoapHeader QlmSoapHeader, string eUserData) {
            // Identical shape to the order lookup; only the payload field differs, eUserData
            // instead of eOrder.
            GetActivationKeyFromUserDataRequest inValue = new GetActivationKeyFromUserDataRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserData = eUserData;
            return ((QlmServiceSoap)(this)).GetActivationKeyFromUserDataAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetActivationKeyFromLegacyKeyResponse> QlmServiceSoap.GetActivationKeyFromLegacyKeyAsync(GetActivationKeyFromLegacyKeyRequest request) {
            return base.Channel.GetActivationKeyFromLegacyKeyAsync(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<GetActivationKeyFromLegacyKeyResponse> GetActivationKeyFromLegacyKeyAsync(QlmSoapHeader QlmSoapHeader, string eLegacyKey) {
            // The legacy key string is copied as given, so an empty or null value goes out to the
            // service untouched.
            GetActivationKeyFromLegacyKeyRequest inValue = new GetActivationKeyFromLegacyKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLegacyKey = eLegacyKey;
            return ((QlmServiceSoap)(this)).GetActivationKeyFromLegacyKeyAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetLatestEligibleVersionResponse> QlmServiceSoap.GetLatestEligibleVersionAsync(GetLatestEligibleVersionRequest request) {
            return base.Channel.GetLatestEligibleVersionAsync(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<GetLatestEligibleVersionResponse> GetLatestEligibleVersionAsync(QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion) {
            // All five arguments and the header are copied one to one; the ints have no range
            // check here, so a version such as 0.0 or a negative productID is sent unchanged.
            GetLatestEligibleVersionRequest inValue = new GetLatestEligibleVersionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).GetLatestEligibleVersionAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetLatestVersionResponse> QlmServiceSoap.GetLatestVersionAsync(GetLatestVersionRequest request) {
            return base.Channel.GetLatestVersionAsync(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<GetLatestVersionResponse> GetLatestVersionAsync(QlmSoapHeader QlmSoapHeader, int productID, int majorVersion, int minorVersion) {
            // Takes the same product and version numbers as the eligibility query but no
            // activation or computer key.
            GetLatestVersionRequest inValue = new GetLatestVersionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).GetLatestVersionAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetProductFeaturesResponse> QlmServiceSoap.GetProductFeaturesAsync(GetProductFeaturesRequest request) {
            return base.Channel.GetProductFeaturesAsync(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<GetProductFeaturesResponse> GetProductFeaturesAsync(QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int majorVersion, int minorVersion) {
            // Sends both a product name and a productID; this code does not reconcile the two if
            // they disagree.
            GetProductFeaturesRequest inValue = new GetProductFeaturesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).GetProductFeaturesAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ReleaseKeyResponse> QlmServiceSoap.ReleaseKeyAsync(ReleaseKeyRequest request) {
            return base.Channel.ReleaseKeyAsync(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<ReleaseKeyResponse> ReleaseKeyAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID) {
            // First link in a chain where each variant copies every field of the one before, in
            // the same order, and adds one more: Ex adds computerKey, Ex2 logRelease, Ex3
            // useActivationCount, Ex4 adminMode.
            ReleaseKeyRequest inValue = new ReleaseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).ReleaseKeyAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ReleaseKeyExResponse> QlmServiceSoap.ReleaseKeyExAsync(ReleaseKeyExRequest request) {
            return base.Channel.ReleaseKeyExAsync(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<ReleaseKeyExResponse> ReleaseKeyExAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey) {
            // Same three fields as ReleaseKey, plus computerKey.
            ReleaseKeyExRequest inValue = new ReleaseKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            return ((QlmServiceSoap)(this)).ReleaseKeyExAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ReleaseKeyEx2Response> QlmServiceSoap.ReleaseKeyEx2Async(ReleaseKeyEx2Request request) {
            return base.Channel.ReleaseKeyEx2Async(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<ReleaseKeyEx2Response> ReleaseKeyEx2Async(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease) {
            // Adds logRelease to the Ex fields; the flag is copied as a plain bool, so false is
            // sent explicitly rather than omitted.
            ReleaseKeyEx2Request inValue = new ReleaseKeyEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            return ((QlmServiceSoap)(this)).ReleaseKeyEx2Async(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ReleaseKeyEx3Response> QlmServiceSoap.ReleaseKeyEx3Async(ReleaseKeyEx3Request request) {
            return base.Channel.ReleaseKeyEx3Async(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<ReleaseKeyEx3Response> ReleaseKeyEx3Async(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount) {
            // Adds useActivationCount to the Ex2 fields; a call with logRelease true and
            // useActivationCount false still sets both fields on the message.
            ReleaseKeyEx3Request inValue = new ReleaseKeyEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            inValue.useActivationCount = useActivationCount;
            return ((QlmServiceSoap)(this)).ReleaseKeyEx3Async(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ReleaseKeyEx4Response> QlmServiceSoap.ReleaseKeyEx4Async(ReleaseKeyEx4Request request) {
            return base.Channel.ReleaseKeyEx4Async(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<ReleaseKeyEx4Response> ReleaseKeyEx4Async(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode) {
            // The widest release form, carrying all seven values: header, fieldName, eFieldValue,
            // computerID, computerKey and three flags, adminMode being the last.
            ReleaseKeyEx4Request inValue = new ReleaseKeyEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            inValue.useActivationCount = useActivationCount;
            inValue.adminMode = adminMode;
            return ((QlmServiceSoap)(this)).ReleaseKeyEx4Async(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> QlmServiceSoap.RenewMaintenancePlanExAsync(RenewMaintenancePlanExRequest request) {
            return base.Channel.RenewMaintenancePlanExAsync(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> RenewMaintenancePlanExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime renewalDate) {
            // The renewal date is stored as the DateTime it arrives as; no time-zone or Kind
            // conversion happens before it is placed in the message.
            RenewMaintenancePlanExRequest inValue = new RenewMaintenancePlanExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.renewalDate = renewalDate;
            return ((QlmServiceSoap)(this)).RenewMaintenancePlanExAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<SubscribeToMailListResponse> QlmServiceSoap.SubscribeToMailListAsync(SubscribeToMailListRequest request) {
            return base.Channel.SubscribeToMailListAsync(request);
        }
    }
}
