/*
 * Lets callers invoke operations of a SOAP licensing service with plain arguments instead of
 * building message objects. Each operation comes as a pair of members. A public method copies its
 * parameters one-to-one onto a new request object. It then casts this client to QlmServiceSoap and
 * calls the explicit interface member, which hands the request to the WCF channel and returns that
 * task. The only state involved is the channel held by ClientBase, and the UpdateUser variants
 * differ only in the trailing fields they add.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {

        /// <summary>
        /// EditorBrowsableState.Advanced hides this member from IntelliSense in editors that filter
        /// advanced members. As an explicit interface implementation it can only be called through
        /// a QlmServiceSoap reference, which is how the public overload below reaches it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IssueActivationKeyEx5Response> QlmServiceSoap.IssueActivationKeyEx5Async(IssueActivationKeyEx5Request request) {
            // This does no work of its own: the request goes to the contract proxy that ClientBase
            // holds. Nothing here catches errors, so faults and transport failures reach the
            // caller unchanged.
            return base.Channel.IssueActivationKeyEx5Async(request);
        }
        
        /// <summary>
        /// No argument is checked. Null strings, a null features array and default DateTime values
        /// are copied as given and serialized into the message. Two parameters are easy to confuse:
        /// expiryDate is a DateTime, while expiryDuration is a separate int field.
        /// </summary>
        public System.Threading.Tasks.Task<IssueActivationKeyEx5Response> IssueActivationKeyEx5Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, System.DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            IssueActivationKeyEx5Request inValue = new IssueActivationKeyEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.maintenancePlanExpiryDate = maintenancePlanExpiryDate;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            inValue.comment = comment;
            inValue.licenseModel = licenseModel;
            inValue.productProperties = productProperties;
            // The cast is needed because the explicit member is not visible on the class type.
            // Without it, this call would not compile against the one-argument signature. With it,
            // every call still takes the single path through the channel forwarding above.
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx5Async(inValue);
        }
        
        /// <summary>
        /// This is the same forwarding pattern as the key-issuing pair. The request object arrives
        /// already filled, so any field left unset keeps its default when sent.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserResponse> QlmServiceSoap.UpdateUserAsync(UpdateUserRequest request) {
            return base.Channel.UpdateUserAsync(request);
        }
        
        /// <summary>
        /// ePreviousEmail is a separate field from customerEmail, so one request carries both the
        /// old and the new address. Every string goes over unchanged, nulls included.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserResponse> UpdateUserAsync(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList) {
            UpdateUserRequest inValue = new UpdateUserRequest();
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
            // Routing through the interface cast keeps one place that touches base.Channel for
            // this operation.
            return ((QlmServiceSoap)(this)).UpdateUserAsync(inValue);
        }
        
        /// <summary>
        /// This forwards the extended update request to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserExResponse> QlmServiceSoap.UpdateUserExAsync(UpdateUserExRequest request) {
            return base.Channel.UpdateUserExAsync(request);
        }
        
        /// <summary>
        /// The parameter list matches the plain UpdateUser overload, with affiliateID added as the
        /// last argument. Positional callers moving up from UpdateUserAsync only need to append one
        /// string.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserExResponse> UpdateUserExAsync(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID) {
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
            // affiliateID is the one field this request has beyond UpdateUserRequest. The rest of
            // the field copying is identical to the earlier overload.
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).UpdateUserExAsync(inValue);
        }
        
        /// <summary>
        /// This forwards the Ex2 request to the channel without inspecting it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx2Response> QlmServiceSoap.UpdateUserEx2Async(UpdateUserEx2Request request) {
            return base.Channel.UpdateUserEx2Async(request);
        }
        
        /// <summary>
        /// This overload extends the Ex form with a final bool, privacyConsent. Because it is a
        /// non-nullable bool, false is always sent when the caller means "not given". The request
        /// cannot express an unknown value.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserEx2Response> UpdateUserEx2Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent) {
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
            // privacyConsent is copied last, matching its position as the last parameter.
            inValue.privacyConsent = privacyConsent;
            return ((QlmServiceSoap)(this)).UpdateUserEx2Async(inValue);
        }
        
        /// <summary>
        /// This forwards the Ex3 request to the channel without inspecting it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx3Response> QlmServiceSoap.UpdateUserEx3Async(UpdateUserEx3Request request) {
            return base.Channel.UpdateUserEx3Async(request);
        }
        
        /// <summary>
        /// This overload extends Ex2 with an int organizationID at the end. Passing 0 sends 0
        /// unchanged, since nothing here treats any number specially.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserEx3Response> UpdateUserEx3Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID) {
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
            // organizationID is the only field set here that the Ex2 request lacks.
            inValue.organizationID = organizationID;
            return ((QlmServiceSoap)(this)).UpdateUserEx3Async(inValue);
        }
        
        /// <summary>
        /// Only the request-object form of this operation appears here. Callers holding a
        /// QlmServiceSoap reference build an UpdateUserEx4Request themselves and pass it in.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx4Response> QlmServiceSoap.UpdateUserEx4Async(UpdateUserEx4Request request) {
            // The filled request is handed straight to the channel, and the returned task is the
            // caller's only way to observe completion or failure.
            return base.Channel.UpdateUserEx4Async(request);
        }
    }
}
