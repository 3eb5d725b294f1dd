/*
 * Sends customer-update and activation-key requests to the SOAP license service through this WCF
 * client, so callers can pass plain arguments instead of building request messages themselves.
 * Each public overload copies its arguments one-to-one into a new request object. It then casts
 * this to QlmServiceSoap to call the matching explicit interface member. That member hands the
 * request straight to base.Channel, which makes the remote call over the binding and endpoint the
 * client was built with. Apart from what ClientBase holds, no state is kept between calls, and no
 * argument is checked or altered on the way.
 */
namespace QlmAspService {
    using System;
    using System.ComponentModel;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.CodeDom.Compiler;
    using System.ServiceModel;


    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// Builds an IssueActivationKeyEx5Request from the twenty-one values after the header and
        /// sends it. Nothing is validated or defaulted here, so a null features array or a default
        /// DateTime is placed on the request exactly as passed.
        /// </summary>
        public System.Threading.Tasks.Task<IssueActivationKeyEx5Response> IssueActivationKeyEx5Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, System.DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            QlmAspService.IssueActivationKeyEx5Request inValue = new QlmAspService.IssueActivationKeyEx5Request();
            // The header travels inside the request object rather than being set on the channel,
            // so each call carries whatever header the caller hands to this overload.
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
            // The cast is needed to select the interface's single-request member, which is how the
            // filled request reaches the service channel. Calling by name on this alone would not
            // pick the interface member.
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyEx5Async(inValue);
        }
        /// <summary>
        /// Explicit implementation of the interface operation. The Advanced browsable state keeps
        /// it out of normal editor completion, so callers see the flat overload first. It adds
        /// nothing and returns the channel's Task directly, so faults and cancellation reach the
        /// caller unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<QlmAspService.UpdateUserResponse> QlmAspService.QlmServiceSoap.UpdateUserAsync(QlmAspService.UpdateUserRequest request)
        {
            // base.Channel is the proxy ClientBase supplies for QlmServiceSoap. The task is
            // returned without await, so this method never looks at the response itself.
            return base.Channel.UpdateUserAsync(request);
        }

        /// <summary>
        /// ePreviousEmail and customerEmail are separate request fields, so passing the same
        /// address for both is accepted here. Any null string argument is put on the request as it
        /// is.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateUserResponse> UpdateUserAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList)
        {
            QlmAspService.UpdateUserRequest inValue = new QlmAspService.UpdateUserRequest();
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
            // Same cast pattern as above. There is no public UpdateUserAsync taking a single
            // UpdateUserRequest, so the call can only resolve through the interface type.
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateUserAsync(inValue);
        }
        /// <summary>
        /// Forwards UpdateUserExRequest unchanged to the channel. This is the member the flat
        /// UpdateUserExAsync overload reaches through its cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<QlmAspService.UpdateUserExResponse> QlmAspService.QlmServiceSoap.UpdateUserExAsync(QlmAspService.UpdateUserExRequest request)
        {
            return base.Channel.UpdateUserExAsync(request);
        }

        /// <summary>
        /// Carries the same customer fields as UpdateUserAsync plus affiliateID, which is set last.
        /// When changing the shared assignments in one wrapper, keep the others in step.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateUserExResponse> UpdateUserExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID)
        {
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
            inValue.affiliateID = affiliateID;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateUserExAsync(inValue);
        }
        /// <summary>
        /// Channel forwarder for UpdateUserEx2Request, reached by the overload below through its
        /// interface cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<QlmAspService.UpdateUserEx2Response> QlmAspService.QlmServiceSoap.UpdateUserEx2Async(QlmAspService.UpdateUserEx2Request request)
        {
            return base.Channel.UpdateUserEx2Async(request);
        }

        /// <summary>
        /// Extends the UpdateUserEx field set with privacyConsent. Because it is a bool, a value is
        /// always sent; this overload has no way to leave it unset.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateUserEx2Response> UpdateUserEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent)
        {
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
            inValue.privacyConsent = privacyConsent;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateUserEx2Async(inValue);
        }
        /// <summary>
        /// Channel forwarder for UpdateUserEx3Request. Like the others, it only returns the
        /// channel's task and adds no handling of its own.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<QlmAspService.UpdateUserEx3Response> QlmAspService.QlmServiceSoap.UpdateUserEx3Async(QlmAspService.UpdateUserEx3Request request)
        {
            return base.Channel.UpdateUserEx3Async(request);
        }

        /// <summary>
        /// Adds organizationID to the UpdateUserEx2 fields. It is an int, so zero or a negative
        /// number is sent as passed, with no range check here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateUserEx3Response> UpdateUserEx3Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID)
        {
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
            // organizationID is assigned after every field the Ex2 overload sets, so the first
            // nineteen assignments match UpdateUserEx2Async line for line.
            inValue.organizationID = organizationID;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateUserEx3Async(inValue);
        }
        /// <summary>
        /// Forwards UpdateUserEx4Request to the channel. Since this member is an explicit
        /// implementation, callers must reach it by casting the client to QlmServiceSoap and
        /// passing a request they have filled themselves.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]

        System.Threading.Tasks.Task<QlmAspService.UpdateUserEx4Response> QlmAspService.QlmServiceSoap.UpdateUserEx4Async(QlmAspService.UpdateUserEx4Request request)
        {
            // The request is not inspected, so a null or partly filled request is handed to the
            // channel exactly as received.
            return base.Channel.UpdateUserEx4Async(request);
        }
    }
}
