/*
 * Partial WCF SOAP client for the QlmServiceSoap contract, derived from ClientBase. Its methods
 * take two forms. Request-object methods hand the request straight to base.Channel and return the
 * channel's Task without awaiting it. Convenience overloads copy a QlmSoapHeader and plain
 * arguments into a new request wrapper, then call the interface method taking that wrapper. No
 * state is kept between calls beyond what ClientBase holds.
 */
namespace QlmAspService {
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.Threading.Tasks;
    using System.ComponentModel;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Builds a CancelMaintenancePlanByFilterRequest from the header and filter string. The
        /// values are copied as given, with no checks, so a null header or filter goes into the
        /// request unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> CancelMaintenancePlanByFilterAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            CancelMaintenancePlanByFilterRequest inValue = new CancelMaintenancePlanByFilterRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            // The cast to QlmServiceSoap picks the interface overload that takes the request
            // object, not this two-argument overload.
            return ((QlmServiceSoap)(this)).CancelMaintenancePlanByFilterAsync(inValue);
        }

        /// <summary>
        /// Pass-through: the request is not inspected. The caller observes completion and results
        /// through the returned Task.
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
        /// The attribute hides it from ordinary IntelliSense listings, so callers see the flattened
        /// overload below instead.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateCustomersOrganizationByDomainResponse> QlmServiceSoap.UpdateCustomersOrganizationByDomainAsync(UpdateCustomersOrganizationByDomainRequest request) {
            return base.Channel.UpdateCustomersOrganizationByDomainAsync(request);
        }
        
        /// <summary>
        /// Wraps the header and organization value into the request type. It then routes through
        /// the explicit implementation above, which forwards to the channel.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateCustomersOrganizationByDomainResponse> UpdateCustomersOrganizationByDomainAsync(QlmSoapHeader QlmSoapHeader, string eOrganization) {
            UpdateCustomersOrganizationByDomainRequest inValue = new UpdateCustomersOrganizationByDomainRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            // Without the cast the call would not resolve, because the explicit implementation is
            // not a public member of the class.
            return ((QlmServiceSoap)(this)).UpdateCustomersOrganizationByDomainAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation paired with the three-argument overload below. It forwards the
        /// request to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateCustomerOrganizationResponse> QlmServiceSoap.UpdateCustomerOrganizationAsync(UpdateCustomerOrganizationRequest request) {
            return base.Channel.UpdateCustomerOrganizationAsync(request);
        }
        
        /// <summary>
        /// The organization and customer email are placed in separate request fields. Swapping the
        /// two string arguments would compile but send mismatched values.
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
        /// Both contact IDs are plain ints and are copied without range checks. For example,
        /// passing 5 and 0 sends exactly 5 and 0 in the request.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateOrganizationContactsResponse> UpdateOrganizationContactsAsync(QlmSoapHeader QlmSoapHeader, string eOrganization, int primaryContactID, int secondaryContactID) {
            UpdateOrganizationContactsRequest inValue = new UpdateOrganizationContactsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            inValue.primaryContactID = primaryContactID;
            inValue.secondaryContactID = secondaryContactID;
            // Dispatches through the interface so the explicit
            // UpdateOrganizationContactsAsync(request) sends the built request over the channel.
            return ((QlmServiceSoap)(this)).UpdateOrganizationContactsAsync(inValue);
        }
        
        /// <summary>
        /// Pass-through to the channel. The request object is built by the caller and passed on
        /// without inspection.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadUserAccountsResponse> DownloadUserAccountsAsync(DownloadUserAccountsRequest request) {
            return base.Channel.DownloadUserAccountsAsync(request);
        }
        
        /// <summary>
        /// Last channel pass-through in this part of the class. It returns the channel's Task
        /// directly, without awaiting it.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadQueriesResponse> DownloadQueriesAsync(DownloadQueriesRequest request) {
            return base.Channel.DownloadQueriesAsync(request);
        }
    }
}
