/*
 * Exposes dashboard and data-set upload operations of the SOAP service as task-returning client
 * calls. Most operations have a public overload with loose parameters, including the
 * QlmSoapHeader, which copies its arguments into a fresh request object. That overload then calls
 * the matching explicit interface method through a cast of this, and that method passes the
 * request to the channel held by ClientBase. GetCustomersEmailsAsync and GetLicenseInfoSchemaAsync
 * take their request object directly instead. No state is kept between calls other than the
 * channel owned by the base class.
 */
namespace QlmAspService
{
    /// <remarks/>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : global::System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {

        /// <summary>
        /// This method is reachable only through a QlmServiceSoap reference. It hands the request
        /// straight to the channel, so the returned task completes or faults with the remote call.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UpdateDataSetResponse> QlmServiceSoap.UpdateDataSetAsync(UpdateDataSetRequest request)
        {
            return base.Channel.UpdateDataSetAsync(request);
        }

        public global::System.Threading.Tasks.Task<UpdateDataSetResponse> UpdateDataSetAsync(QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet)
        {
            // A new request object is built for every call, so concurrent calls never share
            // request state. Arguments, null included, are stored as given with no checking here.
            UpdateDataSetRequest inValue = new UpdateDataSetRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            // The cast is required to reach the explicit interface implementation, since that
            // member is not visible on the class itself and no public overload takes a request
            // object.
            return ((QlmServiceSoap)(this)).UpdateDataSetAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UpdateDataSetExResponse> QlmServiceSoap.UpdateDataSetExAsync(UpdateDataSetExRequest request)
        {
            return base.Channel.UpdateDataSetExAsync(request);
        }

        public global::System.Threading.Tasks.Task<UpdateDataSetExResponse> UpdateDataSetExAsync(QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet, bool append)
        {
            UpdateDataSetExRequest inValue = new UpdateDataSetExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            // The append flag is the only field added over UpdateDataSetAsync and is passed to the
            // service unchanged.
            inValue.append = append;
            return ((QlmServiceSoap)(this)).UpdateDataSetExAsync(inValue);
        }

        /// <summary>
        /// This operation is public and takes a prepared request, so the caller must fill in the
        /// header and every field of GetCustomersEmailsRequest before calling.
        /// </summary>
        public global::System.Threading.Tasks.Task<GetCustomersEmailsResponse> GetCustomersEmailsAsync(GetCustomersEmailsRequest request)
        {
            return base.Channel.GetCustomersEmailsAsync(request);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetDashboardInfoResponse> QlmServiceSoap.GetDashboardInfoAsync(GetDashboardInfoRequest request)
        {
            return base.Channel.GetDashboardInfoAsync(request);
        }

        public global::System.Threading.Tasks.Task<GetDashboardInfoResponse> GetDashboardInfoAsync(QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod)
        {
            GetDashboardInfoRequest inValue = new GetDashboardInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            // Both period values are copied without range checks, so zero or negative numbers
            // reach the service exactly as passed.
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            return ((QlmServiceSoap)(this)).GetDashboardInfoAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetDashboardInfoExResponse> QlmServiceSoap.GetDashboardInfoExAsync(GetDashboardInfoExRequest request)
        {
            return base.Channel.GetDashboardInfoExAsync(request);
        }

        public global::System.Threading.Tasks.Task<GetDashboardInfoExResponse> GetDashboardInfoExAsync(QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID)
        {
            GetDashboardInfoExRequest inValue = new GetDashboardInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            // affiliateID is the only field this request adds over GetDashboardInfoAsync. The
            // remaining arguments are copied in the same order.
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).GetDashboardInfoExAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetDashboardLicenseInfoResponse> QlmServiceSoap.GetDashboardLicenseInfoAsync(GetDashboardLicenseInfoRequest request)
        {
            return base.Channel.GetDashboardLicenseInfoAsync(request);
        }

        public global::System.Threading.Tasks.Task<GetDashboardLicenseInfoResponse> GetDashboardLicenseInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID)
        {
            GetDashboardLicenseInfoRequest inValue = new GetDashboardLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            // The activation key, computer key and computer ID are sent together as given. Nothing
            // here checks that they match or are non-empty.
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).GetDashboardLicenseInfoAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetDashboardLicenseInfoExResponse> QlmServiceSoap.GetDashboardLicenseInfoExAsync(GetDashboardLicenseInfoExRequest request)
        {
            return base.Channel.GetDashboardLicenseInfoExAsync(request);
        }

        public global::System.Threading.Tasks.Task<GetDashboardLicenseInfoExResponse> GetDashboardLicenseInfoExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string affiliateID)
        {
            GetDashboardLicenseInfoExRequest inValue = new GetDashboardLicenseInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            // The affiliateID field is added on top of the fields set by
            // GetDashboardLicenseInfoAsync. Everything else follows the same pattern.
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).GetDashboardLicenseInfoExAsync(inValue);
        }

        /// <summary>
        /// As with GetCustomersEmailsAsync, the caller builds the request, including its header,
        /// and the request goes to the channel with no wrapping.
        /// </summary>
        public global::System.Threading.Tasks.Task<GetLicenseInfoSchemaResponse> GetLicenseInfoSchemaAsync(GetLicenseInfoSchemaRequest request)
        {
            return base.Channel.GetLicenseInfoSchemaAsync(request);
        }
    }
}
