/*
 * Exposes asynchronous calls to the QLM SOAP service for downloading products, affiliates,
 * organizations, user accounts and queries, and for updating customer organizations and contacts.
 * Methods that take a request object pass it straight to the ClientBase channel and return its
 * task unchanged. Overloads that take a QlmSoapHeader plus plain values first fill a new request
 * object. They then call the matching QlmServiceSoap interface method on this instance, so both
 * routes end in the same channel call. The header travels inside each request, so callers supply
 * it on every call.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// Wraps the header and filter in a new CancelMaintenancePlanByFilterRequest. Casting to
        /// QlmServiceSoap sends it through this class's interface implementation, not through
        /// Channel directly.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.CancelMaintenancePlanByFilterResponse> CancelMaintenancePlanByFilterAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFilter) {
            QlmAspService.CancelMaintenancePlanByFilterRequest inValue = new QlmAspService.CancelMaintenancePlanByFilterRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmAspService.QlmServiceSoap)(this)).CancelMaintenancePlanByFilterAsync(inValue);
        }
        
        /// <summary>
        /// Forwards a prebuilt request to the channel unchanged, so the caller must already have
        /// set its header and fields.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetSubscriptionExpiryDateResponse> GetSubscriptionExpiryDateAsync(QlmAspService.GetSubscriptionExpiryDateRequest request) {
            return base.Channel.GetSubscriptionExpiryDateAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.DownloadProductsResponse> DownloadProductsAsync(QlmAspService.DownloadProductsRequest request) {
            return base.Channel.DownloadProductsAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.DownloadAffiliatesResponse> DownloadAffiliatesAsync(QlmAspService.DownloadAffiliatesRequest request) {
            return base.Channel.DownloadAffiliatesAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetUserGroupResponse> GetUserGroupAsync(QlmAspService.GetUserGroupRequest request) {
            return base.Channel.GetUserGroupAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.DownloadOrganizationsResponse> DownloadOrganizationsAsync(QlmAspService.DownloadOrganizationsRequest request) {
            return base.Channel.DownloadOrganizationsAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetOrganizationsResponse> GetOrganizationsAsync(QlmAspService.GetOrganizationsRequest request) {
            return base.Channel.GetOrganizationsAsync(request);
        }
        
        /// <summary>
        /// This explicit interface implementation is reachable only through a QlmServiceSoap
        /// reference, which is how the overload below reaches it. The attribute lets code
        /// completion hide it, so callers normally see the parameter-list overload instead.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateCustomersOrganizationByDomainResponse> QlmAspService.QlmServiceSoap.UpdateCustomersOrganizationByDomainAsync(QlmAspService.UpdateCustomersOrganizationByDomainRequest request) {
            return base.Channel.UpdateCustomersOrganizationByDomainAsync(request);
        }
        
        /// <summary>
        /// Builds the request from the header and organization, then routes it through the explicit
        /// implementation above. This keeps a single path from both overloads to the channel.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateCustomersOrganizationByDomainResponse> UpdateCustomersOrganizationByDomainAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrganization) {
            QlmAspService.UpdateCustomersOrganizationByDomainRequest inValue = new QlmAspService.UpdateCustomersOrganizationByDomainRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateCustomersOrganizationByDomainAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateCustomerOrganizationResponse> QlmAspService.QlmServiceSoap.UpdateCustomerOrganizationAsync(QlmAspService.UpdateCustomerOrganizationRequest request) {
            return base.Channel.UpdateCustomerOrganizationAsync(request);
        }
        
        /// <summary>
        /// Follows the same pattern with the customer email added. Null values are copied into the
        /// request as they are, since nothing here checks them.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateCustomerOrganizationResponse> UpdateCustomerOrganizationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrganization, string customerEmail) {
            QlmAspService.UpdateCustomerOrganizationRequest inValue = new QlmAspService.UpdateCustomerOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            inValue.customerEmail = customerEmail;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateCustomerOrganizationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateOrganizationContactsResponse> QlmAspService.QlmServiceSoap.UpdateOrganizationContactsAsync(QlmAspService.UpdateOrganizationContactsRequest request) {
            return base.Channel.UpdateOrganizationContactsAsync(request);
        }
        
        /// <summary>
        /// Passes both contact IDs as given; no check here that they differ or are positive.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateOrganizationContactsResponse> UpdateOrganizationContactsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrganization, int primaryContactID, int secondaryContactID) {
            QlmAspService.UpdateOrganizationContactsRequest inValue = new QlmAspService.UpdateOrganizationContactsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            inValue.primaryContactID = primaryContactID;
            inValue.secondaryContactID = secondaryContactID;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateOrganizationContactsAsync(inValue);
        }
        
        /// <summary>
        /// Like the other download methods, this is a plain pass-through, so the returned task
        /// completes or faults with the channel call itself.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DownloadUserAccountsResponse> DownloadUserAccountsAsync(QlmAspService.DownloadUserAccountsRequest request) {
            return base.Channel.DownloadUserAccountsAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.DownloadQueriesResponse> DownloadQueriesAsync(QlmAspService.DownloadQueriesRequest request) {
            return base.Channel.DownloadQueriesAsync(request);
        }
    }
}
