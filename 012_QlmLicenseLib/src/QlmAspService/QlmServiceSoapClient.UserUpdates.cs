/*
 * Part of a SOAP client proxy built on ClientBase, covering customer-record updates and
 * activation-key issuing. Each public method takes the operation's fields as separate arguments,
 * copies them one by one into a request message object, and then calls the matching interface
 * method through a cast. That interface method hands the request to the channel that ClientBase
 * manages, and its task completes with the typed response. UpdateUserEx4Async exists here only in
 * the interface form, so callers must build its request object themselves.
 */
namespace QlmAspService {
public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
    /// <summary>
    /// Builds an UpdateUserExRequest from the arguments and sends it. No argument is checked or
    /// changed, so null or empty strings go into the request exactly as given. This is the
    /// UpdateUser field set plus affiliateID.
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
        inValue.affiliateID = affiliateID;
        // The cast is needed because the request-taking overload is an explicit interface
        // implementation. A plain call on this would not reach it, and the only public overload
        // here takes the flattened argument list.
        return ((QlmServiceSoap)(this)).UpdateUserExAsync(inValue);
    }

    /// <summary>
    /// Marked EditorBrowsable Advanced to keep it out of ordinary editor suggestions. As an
    /// explicit implementation, it can only be called through a QlmServiceSoap reference.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<UpdateUserExResponse> QlmServiceSoap.UpdateUserExAsync(UpdateUserExRequest request) {
        // Forwards the request unchanged to the channel ClientBase exposes for this client's
        // endpoint. The returned task is the channel's own, with no extra handling added here.
        return base.Channel.UpdateUserExAsync(request);
    }

    /// <summary>
    /// Copies all twenty-two arguments into an IssueActivationKeyEx5Request. The two DateTime
    /// parameters are value types, so they always carry some value even when the caller means none.
    /// The features array is stored by reference, not copied, so the request and the caller share
    /// one array.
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
        // Sends the request by the same cast-to-interface route as the update methods, since the
        // request-taking overload is reached only through QlmServiceSoap.
        return ((QlmServiceSoap)(this)).IssueActivationKeyEx5Async(inValue);
    }

    /// <summary>
    /// The smallest update variant here, with seventeen arguments and no affiliateID. The Ex, Ex2
    /// and Ex3 methods below repeat these assignments in the same order and each adds fields at the
    /// end, so a change to a shared field must be made in every variant.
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
        return ((QlmServiceSoap)(this)).UpdateUserAsync(inValue);
    }

    /// <summary>
    /// Hidden from ordinary editor suggestions and callable only through the interface, like the
    /// other request-taking overloads.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<UpdateUserResponse> QlmServiceSoap.UpdateUserAsync(UpdateUserRequest request) {
        // Passes the UpdateUserRequest straight to the ClientBase channel.
        return base.Channel.UpdateUserAsync(request);
    }

    /// <summary>
    /// Same fields as UpdateUserExAsync plus the bool privacyConsent. Because it is a value type,
    /// false is sent whenever the caller passes false, with no way to leave it unset.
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
        inValue.privacyConsent = privacyConsent;
        // Sends the filled request through the interface so it reaches the explicit implementation
        // below.
        return ((QlmServiceSoap)(this)).UpdateUserEx2Async(inValue);
    }

    /// <summary>
    /// Explicit interface member, reached only through the cast in the public UpdateUserEx2Async.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<UpdateUserEx2Response> QlmServiceSoap.UpdateUserEx2Async(UpdateUserEx2Request request) {
        // Hands the request to the channel unchanged.
        return base.Channel.UpdateUserEx2Async(request);
    }

    /// <summary>
    /// Adds the int organizationID to the Ex2 field set. As an int it always has a value, so 0 is
    /// sent when the caller passes 0.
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
        inValue.organizationID = organizationID;
        // Routes through the interface so the explicit implementation below does the channel call.
        return ((QlmServiceSoap)(this)).UpdateUserEx3Async(inValue);
    }

    /// <summary>
    /// Explicit interface member used only through the cast in the public UpdateUserEx3Async.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<UpdateUserEx3Response> QlmServiceSoap.UpdateUserEx3Async(UpdateUserEx3Request request) {
        // Forwards the request to the channel with no changes.
        return base.Channel.UpdateUserEx3Async(request);
    }

    /// <summary>
    /// There is no flattened-argument wrapper for this operation. To call it, code must fill an
    /// UpdateUserEx4Request itself and call UpdateUserEx4Async through a QlmServiceSoap reference.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<UpdateUserEx4Response> QlmServiceSoap.UpdateUserEx4Async(UpdateUserEx4Request request) {
        // Passes the caller-built request to the channel as is, so any field the caller left unset
        // goes out at its default value.
        return base.Channel.UpdateUserEx4Async(request);
    }
}
}
