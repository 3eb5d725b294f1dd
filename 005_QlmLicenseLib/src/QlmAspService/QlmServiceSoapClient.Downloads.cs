/*
 * Gives callers asynchronous access to remote SOAP operations by passing request messages to the
 * WCF channel that the ClientBase base class holds. Two kinds of method work together here. Direct
 * methods hand a ready-made request object straight to base.Channel and return its task.
 * Convenience overloads take a QlmSoapHeader plus plain values, copy them into a new request
 * object, and then call the interface method, which in turn forwards to the channel.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// The cast to QlmServiceSoap makes the call resolve to the interface method that takes the
        /// request object, not back to this overload. No argument is checked, so null header or
        /// filter values go into the request unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> CancelMaintenancePlanByFilterAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            CancelMaintenancePlanByFilterRequest inValue = new CancelMaintenancePlanByFilterRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).CancelMaintenancePlanByFilterAsync(inValue);
        }

        /// <summary>
        /// The request is passed on untouched and nothing is awaited here. Faults or channel errors
        /// therefore show up when the caller awaits the returned task, not when this method
        /// returns.
        /// </summary>
        public System.Threading.Tasks.Task<GetSubscriptionExpiryDateResponse> GetSubscriptionExpiryDateAsync(GetSubscriptionExpiryDateRequest request) {
            return base.Channel.GetSubscriptionExpiryDateAsync(request);
        }

        public System.Threading.Tasks.Task<DownloadProductsResponse> DownloadProductsAsync(DownloadProductsRequest request) {
            return base.Channel.DownloadProductsAsync(request);
        }

        public System.Threading.Tasks.Task<DownloadAffiliatesResponse> DownloadAffiliatesAsync(DownloadAffiliatesRequest request) {
            return base.Channel.DownloadAffiliatesAsync(request);
        }

        public System.Threading.Tasks.Task<GetUserGroupResponse> GetUserGroupAsync(GetUserGroupRequest request) {
            return base.Channel.GetUserGroupAsync(request);
        }

        public System.Threading.Tasks.Task<DownloadOrganizationsResponse> DownloadOrganizationsAsync(DownloadOrganizationsRequest request) {
            return base.Channel.DownloadOrganizationsAsync(request);
        }

        public System.Threading.Tasks.Task<GetOrganizationsResponse> GetOrganizationsAsync(GetOrganizationsRequest request) {
            return base.Channel.GetOrganizationsAsync(request);
        }

        /// <summary>
        /// This method is an explicit interface implementation, so it is reachable only through a
        /// QlmServiceSoap reference. The attribute also keeps it out of default IntelliSense
        /// listings, which steers callers toward the overload below.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateCustomersOrganizationByDomainResponse> QlmServiceSoap.UpdateCustomersOrganizationByDomainAsync(UpdateCustomersOrganizationByDomainRequest request) {
            return base.Channel.UpdateCustomersOrganizationByDomainAsync(request);
        }
        
        /// <summary>
        /// Only the header and organization value are set on the request. Any other fields of
        /// UpdateCustomersOrganizationByDomainRequest keep their default values.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateCustomersOrganizationByDomainResponse> UpdateCustomersOrganizationByDomainAsync(QlmSoapHeader QlmSoapHeader, string eOrganization) {
            UpdateCustomersOrganizationByDomainRequest inValue = new UpdateCustomersOrganizationByDomainRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            return ((QlmServiceSoap)(this)).UpdateCustomersOrganizationByDomainAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateCustomerOrganizationResponse> QlmServiceSoap.UpdateCustomerOrganizationAsync(UpdateCustomerOrganizationRequest request) {
            return base.Channel.UpdateCustomerOrganizationAsync(request);
        }
        
        /// <summary>
        /// customerEmail is copied as is, with no format check, so validation is left to the
        /// service.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateCustomerOrganizationResponse> UpdateCustomerOrganizationAsync(QlmSoapHeader QlmSoapHeader, string eOrganization, string customerEmail) {
            UpdateCustomerOrganizationRequest inValue = new UpdateCustomerOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            inValue.customerEmail = customerEmail;
            return ((QlmServiceSoap)(this)).UpdateCustomerOrganizationAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateOrganizationContactsResponse> QlmServiceSoap.UpdateOrganizationContactsAsync(UpdateOrganizationContactsRequest request) {
            return base.Channel.UpdateOrganizationContactsAsync(request);
        }
        
        /// <summary>
        /// Both contact IDs are sent exactly as given. No range check is done here, so zero or
        /// negative values reach the service unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateOrganizationContactsResponse> UpdateOrganizationContactsAsync(QlmSoapHeader QlmSoapHeader, string eOrganization, int primaryContactID, int secondaryContactID) {
            UpdateOrganizationContactsRequest inValue = new UpdateOrganizationContactsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            inValue.primaryContactID = primaryContactID;
            inValue.secondaryContactID = secondaryContactID;
            return ((QlmServiceSoap)(this)).UpdateOrganizationContactsAsync(inValue);
        }

        /// <summary>
        /// Same pass-through as the other Download methods: the caller builds the whole request,
        /// including its header.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadUserAccountsResponse> DownloadUserAccountsAsync(DownloadUserAccountsRequest request) {
            return base.Channel.DownloadUserAccountsAsync(request);
        }

        /// <summary>
        /// Returns the channel's task directly, so cancellation and timeouts follow the binding
        /// settings of this client instance.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadQueriesResponse> DownloadQueriesAsync(DownloadQueriesRequest request) {
            return base.Channel.DownloadQueriesAsync(request);
        }
    }
}
