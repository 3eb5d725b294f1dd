/*
 * Forwards the SOAP service's calls for organizations, products, affiliates, user groups, user
 * accounts, queries and the vendor ID to the WCF channel that ClientBase creates for the
 * QlmServiceSoap contract. Methods that take a request object pass it to base.Channel unchanged
 * and return the channel's task without awaiting it. The overloads that take loose arguments pack
 * them into a request object. They then call the matching explicit interface member, which sends
 * that request through the same channel.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {

        /// <summary>
        /// Passes the caller's request through unchanged. The service reply arrives as the task's
        /// result, so nothing here waits for it or inspects it.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadProductsResponse> DownloadProductsAsync(DownloadProductsRequest request)
        {
            return base.Channel.DownloadProductsAsync(request);
        }

        public System.Threading.Tasks.Task<DownloadAffiliatesResponse> DownloadAffiliatesAsync(DownloadAffiliatesRequest request)
        {
            return base.Channel.DownloadAffiliatesAsync(request);
        }

        public System.Threading.Tasks.Task<GetUserGroupResponse> GetUserGroupAsync(GetUserGroupRequest request)
        {
            return base.Channel.GetUserGroupAsync(request);
        }

        public System.Threading.Tasks.Task<DownloadOrganizationsResponse> DownloadOrganizationsAsync(DownloadOrganizationsRequest request)
        {
            return base.Channel.DownloadOrganizationsAsync(request);
        }

        public System.Threading.Tasks.Task<GetOrganizationsResponse> GetOrganizationsAsync(GetOrganizationsRequest request)
        {
            return base.Channel.GetOrganizationsAsync(request);
        }

        /// <summary>
        /// This explicit implementation is reachable only through a QlmServiceSoap reference. The
        /// Advanced editor-browsable state keeps it out of default IntelliSense lists, which leaves
        /// the argument overload below as the usual entry point.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateCustomersOrganizationByDomainResponse> QlmServiceSoap.UpdateCustomersOrganizationByDomainAsync(UpdateCustomersOrganizationByDomainRequest request)
        {
            return base.Channel.UpdateCustomersOrganizationByDomainAsync(request);
        }

        public System.Threading.Tasks.Task<UpdateCustomersOrganizationByDomainResponse> UpdateCustomersOrganizationByDomainAsync(QlmSoapHeader QlmSoapHeader, string eOrganization)
        {
            QlmAspService.UpdateCustomersOrganizationByDomainRequest inValue = new QlmAspService.UpdateCustomersOrganizationByDomainRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            // Casting this to the interface selects the explicit member above rather than calling
            // this overload again, so both entry points end in one channel call.
            return ((QlmServiceSoap)(this)).UpdateCustomersOrganizationByDomainAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateCustomerOrganizationResponse> QlmServiceSoap.UpdateCustomerOrganizationAsync(UpdateCustomerOrganizationRequest request)
        {
            return base.Channel.UpdateCustomerOrganizationAsync(request);
        }

        /// <summary>
        /// Uses the same packing pattern with customerEmail added. The header, organization and
        /// email are sent exactly as given, null included, because nothing here checks them.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateCustomerOrganizationResponse> UpdateCustomerOrganizationAsync(QlmSoapHeader QlmSoapHeader, string eOrganization, string customerEmail)
        {
            QlmAspService.UpdateCustomerOrganizationRequest inValue = new QlmAspService.UpdateCustomerOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            inValue.customerEmail = customerEmail;
            return ((QlmServiceSoap)(this)).UpdateCustomerOrganizationAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateOrganizationContactsResponse> QlmServiceSoap.UpdateOrganizationContactsAsync(UpdateOrganizationContactsRequest request)
        {
            return base.Channel.UpdateOrganizationContactsAsync(request);
        }

        /// <summary>
        /// The two contact IDs are plain ints, so a caller cannot leave either one unset. Whatever
        /// value is passed, zero included, is copied into the request and sent.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateOrganizationContactsResponse> UpdateOrganizationContactsAsync(QlmSoapHeader QlmSoapHeader, string eOrganization, int primaryContactID, int secondaryContactID)
        {
            QlmAspService.UpdateOrganizationContactsRequest inValue = new QlmAspService.UpdateOrganizationContactsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            inValue.primaryContactID = primaryContactID;
            inValue.secondaryContactID = secondaryContactID;
            return ((QlmServiceSoap)(this)).UpdateOrganizationContactsAsync(inValue);
        }

        /// <summary>
        /// Like the other download methods, this is a public pass-through, so callers build the
        /// DownloadUserAccountsRequest themselves.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadUserAccountsResponse> DownloadUserAccountsAsync(DownloadUserAccountsRequest request)
        {
            return base.Channel.DownloadUserAccountsAsync(request);
        }

        public System.Threading.Tasks.Task<DownloadQueriesResponse> DownloadQueriesAsync(DownloadQueriesRequest request)
        {
            return base.Channel.DownloadQueriesAsync(request);
        }

        public System.Threading.Tasks.Task<DownloadQueriesExResponse> DownloadQueriesExAsync(DownloadQueriesExRequest request)
        {
            return base.Channel.DownloadQueriesExAsync(request);
        }

        /// <summary>
        /// As an explicit implementation, this member is reachable only through a QlmServiceSoap
        /// reference. It forwards the request to the channel like the members above.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetVendorIDResponse> QlmServiceSoap.GetVendorIDAsync(GetVendorIDRequest request)
        {
            return base.Channel.GetVendorIDAsync(request);
        }
    }
}
