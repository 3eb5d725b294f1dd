/*
 * Client-side wrappers for a group of user-update SOAP operations. Each public overload copies its
 * arguments one by one into a new request object, then casts `this` to the QlmServiceSoap
 * interface. That cast reaches the explicitly implemented member for the request type, which hands
 * the same request to Channel and returns its task without awaiting it. The parameterless methods
 * at the end skip the request object and call Channel directly.
 */
namespace QlmAspService
{
    public partial class QlmServiceSoapClient
    {
        /// <summary>
        /// Builds an UpdateUserRequest from the header and the sixteen customer values. No argument
        /// is checked, so a null string or header is stored in the request as given.
        /// </summary>
        public global::System.Threading.Tasks.Task<UpdateUserResponse> UpdateUserAsync(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList)
        {
            // A fresh request per call means no state is shared between concurrent calls on the
            // same client.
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
            // The cast is needed because the request-taking overload is an explicit interface
            // member, which is only reachable through a QlmServiceSoap reference. This overload
            // and that member share a name but differ in parameters, so the cast selects the
            // interface version rather than recursing.
            global::System.Threading.Tasks.Task<UpdateUserResponse> task = ((QlmAspService.QlmServiceSoap)(this)).UpdateUserAsync(inValue);
            return task;
        }

        /// <summary>
        /// Advanced browsability only hides this member from some editor completion lists; it does
        /// not change how it can be called.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserExResponse> QlmAspService.QlmServiceSoap.UpdateUserExAsync(UpdateUserExRequest request)
        {
            // Passes the caller's request object to the channel unchanged. Completion, results and
            // faults of the remote call all arrive through the returned task.
            global::System.Threading.Tasks.Task<UpdateUserExResponse> task = Channel.UpdateUserExAsync(request);
            return task;
        }

        /// <summary>
        /// Takes the same fields as UpdateUserAsync plus affiliateID, and fills an
        /// UpdateUserExRequest in the same order.
        /// </summary>
        public global::System.Threading.Tasks.Task<UpdateUserExResponse> UpdateUserExAsync(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID)
        {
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
            // affiliateID is the only field that this request adds over UpdateUserRequest.
            inValue.affiliateID = affiliateID;
            // Dispatches to the explicit member at the interface declaration above, which forwards
            // straight to Channel.UpdateUserExAsync.
            global::System.Threading.Tasks.Task<UpdateUserExResponse> task = ((QlmAspService.QlmServiceSoap)(this)).UpdateUserExAsync(inValue);
            return task;
        }

        /// <summary>
        /// Same forwarding shape as UpdateUserExAsync, typed to the Ex2 request and response pair.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx2Response> QlmAspService.QlmServiceSoap.UpdateUserEx2Async(UpdateUserEx2Request request)
        {
            global::System.Threading.Tasks.Task<UpdateUserEx2Response> task = Channel.UpdateUserEx2Async(request);
            return task;
        }

        /// <summary>
        /// Adds privacyConsent to the UpdateUserEx fields. For example, a call with privacyConsent
        /// true and includeInMailList false stores both flags unchanged in the request, which then
        /// travels through the explicit member to Channel.UpdateUserEx2Async.
        /// </summary>
        public global::System.Threading.Tasks.Task<UpdateUserEx2Response> UpdateUserEx2Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent)
        {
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
            // Every field is copied before the request leaves this method, so the order of the
            // assignments has no effect.
            inValue.privacyConsent = privacyConsent;
            global::System.Threading.Tasks.Task<UpdateUserEx2Response> task = ((QlmAspService.QlmServiceSoap)(this)).UpdateUserEx2Async(inValue);
            return task;
        }

        /// <summary>
        /// Forwards an UpdateUserEx3Request to the channel without inspecting or changing it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx3Response> QlmAspService.QlmServiceSoap.UpdateUserEx3Async(UpdateUserEx3Request request)
        {
            global::System.Threading.Tasks.Task<UpdateUserEx3Response> task = Channel.UpdateUserEx3Async(request);
            return task;
        }

        /// <summary>
        /// Extends the Ex2 parameter list with an int organizationID. Because the value is an int,
        /// it cannot be null and is sent exactly as given, including zero or negative numbers.
        /// </summary>
        public global::System.Threading.Tasks.Task<UpdateUserEx3Response> UpdateUserEx3Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID)
        {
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
            // organizationID is the only field added over UpdateUserEx2Request.
            inValue.organizationID = organizationID;
            global::System.Threading.Tasks.Task<UpdateUserEx3Response> task = ((QlmAspService.QlmServiceSoap)(this)).UpdateUserEx3Async(inValue);
            return task;
        }

        /// <summary>
        /// Forwards an UpdateUserEx4Request to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx4Response> QlmAspService.QlmServiceSoap.UpdateUserEx4Async(UpdateUserEx4Request request)
        {
            global::System.Threading.Tasks.Task<UpdateUserEx4Response> task = Channel.UpdateUserEx4Async(request);
            return task;
        }

        /// <summary>
        /// Unlike the earlier overloads, this one takes the customer details as a single
        /// QlmCustomerInfo value instead of separate arguments. Only the header, ePreviousEmail and
        /// that value are set on the request.
        /// </summary>
        public global::System.Threading.Tasks.Task<UpdateUserEx4Response> UpdateUserEx4Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, QlmCustomerInfo customerInfo)
        {
            UpdateUserEx4Request inValue = new UpdateUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            // customerInfo is assigned as passed, with no null check and no field-by-field copy in
            // this method.
            inValue.customerInfo = customerInfo;
            // As with the other overloads, the cast routes the call through the explicit member so
            // that it reaches Channel.UpdateUserEx4Async.
            global::System.Threading.Tasks.Task<UpdateUserEx4Response> task = ((QlmAspService.QlmServiceSoap)(this)).UpdateUserEx4Async(inValue);
            return task;
        }

        /// <summary>
        /// Calls the channel directly with no arguments, no header and no request wrapper. It
        /// returns a plain Task, so the caller gets completion or a fault but no result value.
        /// </summary>
        public global::System.Threading.Tasks.Task UpdateUserInformationAsync()
        {
            return Channel.UpdateUserInformationAsync();
        }

        /// <summary>
        /// Forwards to the channel in the same way as UpdateUserInformationAsync, with no arguments
        /// and no result value.
        /// </summary>
        public global::System.Threading.Tasks.Task SubscribeToMailListHttpAsync()
        {
            return Channel.SubscribeToMailListHttpAsync();
        }

        /// <summary>
        /// Also forwards with no arguments and returns the channel's task unchanged for the caller
        /// to await.
        /// </summary>
        public global::System.Threading.Tasks.Task DisableMaintenancePlanNotificationHttpAsync()
        {
            return Channel.DisableMaintenancePlanNotificationHttpAsync();
        }
    }
}
