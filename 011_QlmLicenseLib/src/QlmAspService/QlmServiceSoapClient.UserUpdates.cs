/*
 * Client-side wrappers for five SOAP operations: issuing activation keys (Ex5) and four variants
 * of updating a customer record (UpdateUser, Ex, Ex2, Ex3). Each operation has two members. A
 * hidden explicit interface implementation hands a request object to the WCF channel that
 * ClientBase exposes as base.Channel. A public overload takes loose arguments, with the SOAP
 * header first, builds a new request from them, and routes it back through that interface member.
 * The only shared state is the inherited channel, and each call creates its own request object.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {

        /// <summary>
        /// Explicit interface member, hidden from IntelliSense by EditorBrowsable Advanced. It is
        /// the single point where an IssueActivationKeyEx5Request reaches the channel, so both the
        /// public overload and callers holding the interface type end up here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IssueActivationKeyEx5Response> QlmServiceSoap.IssueActivationKeyEx5Async(IssueActivationKeyEx5Request request) {
            return base.Channel.IssueActivationKeyEx5Async(request);
        }

        /// <summary>
        /// Copies every argument unchanged into a fresh request: nothing is validated, defaulted or
        /// trimmed. Null strings, a null features array and default DateTime values are sent
        /// exactly as passed. The features array is assigned by reference, not cloned. The returned
        /// task comes straight from the channel call.
        /// </summary>
        public System.Threading.Tasks.Task<IssueActivationKeyEx5Response> IssueActivationKeyEx5Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, System.DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            QlmAspService.IssueActivationKeyEx5Request inValue = new QlmAspService.IssueActivationKeyEx5Request();
            // The header goes into the request object rather than into a separate parameter. This
            // is how it travels as a SOAP header with this operation.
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
            // The cast is required. The explicit implementation can only be reached through the
            // interface type, and on the class the name resolves only to this many-parameter
            // overload.
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx5Async(inValue);
        }

        /// <summary>
        /// Forwards the prepared UpdateUserRequest to the channel without changing it. The public
        /// UpdateUserAsync overload below funnels into this member through an interface cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserResponse> QlmServiceSoap.UpdateUserAsync(UpdateUserRequest request) {
            return base.Channel.UpdateUserAsync(request);
        }

        /// <summary>
        /// ePreviousEmail and customerEmail are separate fields and are both copied as given. This
        /// method does not compare them, so passing the same address in both is sent unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserResponse> UpdateUserAsync(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList) {
            QlmAspService.UpdateUserRequest inValue = new QlmAspService.UpdateUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            // Stored as its own request field, independent of customerEmail set just below.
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
            // Casting to QlmServiceSoap selects the explicit member above, which performs the
            // actual channel call.
            return ((QlmServiceSoap)(this)).UpdateUserAsync(inValue);
        }

        /// <summary>
        /// Channel pass-through for the UpdateUserEx request, reached from the public overload
        /// through the interface cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserExResponse> QlmServiceSoap.UpdateUserExAsync(UpdateUserExRequest request) {
            return base.Channel.UpdateUserExAsync(request);
        }

        /// <summary>
        /// Takes the same arguments as UpdateUserAsync in the same order, plus a trailing
        /// affiliateID. Every value is copied unchecked into an UpdateUserExRequest.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserExResponse> UpdateUserExAsync(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID) {
            QlmAspService.UpdateUserExRequest inValue = new QlmAspService.UpdateUserExRequest();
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
            // The only field this variant adds over UpdateUserRequest.
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).UpdateUserExAsync(inValue);
        }

        /// <summary>
        /// Channel pass-through for UpdateUserEx2, used by the public overload below through the
        /// interface cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx2Response> QlmServiceSoap.UpdateUserEx2Async(UpdateUserEx2Request request) {
            return base.Channel.UpdateUserEx2Async(request);
        }

        /// <summary>
        /// Takes the UpdateUserExAsync arguments in the same order, plus a trailing privacyConsent
        /// flag. Each Ex level appends exactly one parameter at the end, so existing argument
        /// positions keep their meaning.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserEx2Response> UpdateUserEx2Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent) {
            QlmAspService.UpdateUserEx2Request inValue = new QlmAspService.UpdateUserEx2Request();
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
            // A bool with no null state, so omitting it in a call is impossible and false is sent
            // explicitly.
            inValue.privacyConsent = privacyConsent;
            return ((QlmServiceSoap)(this)).UpdateUserEx2Async(inValue);
        }

        /// <summary>
        /// Channel pass-through for UpdateUserEx3, used by the public overload below through the
        /// interface cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx3Response> QlmServiceSoap.UpdateUserEx3Async(UpdateUserEx3Request request) {
            return base.Channel.UpdateUserEx3Async(request);
        }

        /// <summary>
        /// Takes the UpdateUserEx2Async arguments in the same order, plus a trailing
        /// organizationID. As with the other overloads, values are copied straight into a new
        /// request with no checks.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserEx3Response> UpdateUserEx3Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID) {
            QlmAspService.UpdateUserEx3Request inValue = new QlmAspService.UpdateUserEx3Request();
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
            // organizationID is an int and is sent as given, including zero or negative values,
            // because nothing here checks its range.
            inValue.organizationID = organizationID;
            // Same cast-and-forward step as the other overloads, so every update variant reaches
            // the channel only through its explicit interface member.
            return ((QlmServiceSoap)(this)).UpdateUserEx3Async(inValue);
        }
    }
}
