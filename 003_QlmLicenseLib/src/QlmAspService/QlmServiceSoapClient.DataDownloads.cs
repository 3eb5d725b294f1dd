#pragma warning disable 1591

namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Copies the SOAP header and filter into a new request object. Casting to QlmServiceSoap
        /// makes the call bind to the interface method that takes the request, not back to this
        /// overload, which prevents infinite recursion.
        /// </summary>
        public System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> CancelMaintenancePlanByFilterAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            CancelMaintenancePlanByFilterRequest inValue = new CancelMaintenancePlanByFilterRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).CancelMaintenancePlanByFilterAsync(inValue);
        }
        
        /// <summary>
        /// Pure pass-through. Nothing is validated here, so a null or incomplete request goes to
        /// the channel as given, and any fault surfaces through the returned task.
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
        /// Explicit interface implementation, reachable only through a QlmServiceSoap reference.
        /// The attribute hides it from normal IntelliSense so callers tend to use the
        /// header-plus-argument overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateCustomersOrganizationByDomainResponse> QlmAspService.QlmServiceSoap.UpdateCustomersOrganizationByDomainAsync(UpdateCustomersOrganizationByDomainRequest request) {
            return base.Channel.UpdateCustomersOrganizationByDomainAsync(request);
        }
        
        /// <summary>
        /// Builds the request from the header and organization string, then reaches the explicit
        /// implementation above through the interface cast. Dropping the cast would resolve to this
        /// same overload.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateCustomersOrganizationByDomainResponse> UpdateCustomersOrganizationByDomainAsync(QlmSoapHeader QlmSoapHeader, string eOrganization) {
            UpdateCustomersOrganizationByDomainRequest inValue = new UpdateCustomersOrganizationByDomainRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            return ((QlmServiceSoap)(this)).UpdateCustomersOrganizationByDomainAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateCustomerOrganizationResponse> QlmAspService.QlmServiceSoap.UpdateCustomerOrganizationAsync(UpdateCustomerOrganizationRequest request) {
            return base.Channel.UpdateCustomerOrganizationAsync(request);
        }
        
        /// <summary>
        /// Same pattern with a third field. Each argument is copied as is, so null strings are sent
        /// unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateCustomerOrganizationResponse> UpdateCustomerOrganizationAsync(QlmSoapHeader QlmSoapHeader, string eOrganization, string customerEmail) {
            UpdateCustomerOrganizationRequest inValue = new UpdateCustomerOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            inValue.customerEmail = customerEmail;
            return ((QlmServiceSoap)(this)).UpdateCustomerOrganizationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateOrganizationContactsResponse> QlmAspService.QlmServiceSoap.UpdateOrganizationContactsAsync(UpdateOrganizationContactsRequest request) {
            return base.Channel.UpdateOrganizationContactsAsync(request);
        }
        
        /// <summary>
        /// Both contact IDs are plain ints copied without range checks. Any value, including zero
        /// or negative numbers, goes to the service and is left for it to interpret.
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
        /// Forwards directly to the channel like the other download operations; the awaited task
        /// yields the service's response object.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadUserAccountsResponse> DownloadUserAccountsAsync(DownloadUserAccountsRequest request) {
            return base.Channel.DownloadUserAccountsAsync(request);
        }

        public System.Threading.Tasks.Task<DownloadQueriesResponse> DownloadQueriesAsync(DownloadQueriesRequest request){
            return base.Channel.DownloadQueriesAsync(request);
        }
    }
}
#pragma warning restore 1591
