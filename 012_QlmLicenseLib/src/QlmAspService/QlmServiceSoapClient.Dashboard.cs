/*
 * Lets callers invoke the asynchronous SOAP operations of the service contract by passing plain
 * arguments instead of building request messages. Each argument-taking method copies its inputs
 * onto a new request object and calls itself through the QlmServiceSoap interface. That call lands
 * on the matching explicit interface implementation, which hands the request to the channel that
 * ClientBase supplies. Two operations take a caller-built request and go straight to the channel.
 * No method awaits, catches or inspects anything; each returns the channel's task unchanged.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// The explicit implementation can only be reached through a QlmServiceSoap reference, and
        /// the attribute marks it as an advanced member that editors may hide. This keeps the
        /// argument-taking overload as the visible entry point for the operation.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UpdateDataSetResponse> QlmServiceSoap.UpdateDataSetAsync(UpdateDataSetRequest request) {
            return base.Channel.UpdateDataSetAsync(request);
        }
        
        /// <summary>
        /// The header, table name and byte array are assigned to the request exactly as given, with
        /// no null or length checks, so an empty or null array travels on to the channel unchanged.
        /// </summary>
        public global::System.Threading.Tasks.Task<UpdateDataSetResponse> UpdateDataSetAsync(QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet) {
            UpdateDataSetRequest inValue = new UpdateDataSetRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            // The cast is required because the overload that takes an UpdateDataSetRequest is an
            // explicit interface member; without the cast the call has no matching overload on the
            // class.
            return ((QlmServiceSoap)(this)).UpdateDataSetAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UpdateDataSetExResponse> QlmServiceSoap.UpdateDataSetExAsync(UpdateDataSetExRequest request) {
            return base.Channel.UpdateDataSetExAsync(request);
        }
        
        /// <summary>
        /// The flow is the same as UpdateDataSetAsync, with the append flag added to the request.
        /// Either value of the flag is passed through without being interpreted here.
        /// </summary>
        public global::System.Threading.Tasks.Task<UpdateDataSetExResponse> UpdateDataSetExAsync(QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet, bool append) {
            UpdateDataSetExRequest inValue = new UpdateDataSetExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            inValue.append = append;
            return ((QlmServiceSoap)(this)).UpdateDataSetExAsync(inValue);
        }
        
        /// <summary>
        /// Unlike the other operations, this one is public and takes the request directly, so the
        /// caller must create the GetCustomersEmailsRequest and set its header.
        /// </summary>
        public global::System.Threading.Tasks.Task<GetCustomersEmailsResponse> GetCustomersEmailsAsync(GetCustomersEmailsRequest request) {
            return base.Channel.GetCustomersEmailsAsync(request);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetDashboardInfoResponse> QlmServiceSoap.GetDashboardInfoAsync(GetDashboardInfoRequest request) {
            return base.Channel.GetDashboardInfoAsync(request);
        }
        
        /// <summary>
        /// Both period arguments are copied as they are, so zero or negative values reach the
        /// channel without any range check.
        /// </summary>
        public global::System.Threading.Tasks.Task<GetDashboardInfoResponse> GetDashboardInfoAsync(QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod) {
            GetDashboardInfoRequest inValue = new GetDashboardInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            return ((QlmServiceSoap)(this)).GetDashboardInfoAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetDashboardInfoExResponse> QlmServiceSoap.GetDashboardInfoExAsync(GetDashboardInfoExRequest request) {
            return base.Channel.GetDashboardInfoExAsync(request);
        }
        
        /// <summary>
        /// This matches GetDashboardInfoAsync field for field, plus affiliateID; a null affiliateID
        /// is copied like any other value.
        /// </summary>
        public global::System.Threading.Tasks.Task<GetDashboardInfoExResponse> GetDashboardInfoExAsync(QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID) {
            GetDashboardInfoExRequest inValue = new GetDashboardInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).GetDashboardInfoExAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetDashboardLicenseInfoResponse> QlmServiceSoap.GetDashboardLicenseInfoAsync(GetDashboardLicenseInfoRequest request) {
            return base.Channel.GetDashboardLicenseInfoAsync(request);
        }
        
        /// <summary>
        /// The activation key, computer key and computer ID are copied onto the request in that
        /// order, with no format checks.
        /// </summary>
        public global::System.Threading.Tasks.Task<GetDashboardLicenseInfoResponse> GetDashboardLicenseInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID) {
            GetDashboardLicenseInfoRequest inValue = new GetDashboardLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).GetDashboardLicenseInfoAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetDashboardLicenseInfoExResponse> QlmServiceSoap.GetDashboardLicenseInfoExAsync(GetDashboardLicenseInfoExRequest request) {
            return base.Channel.GetDashboardLicenseInfoExAsync(request);
        }
        
        /// <summary>
        /// This extends GetDashboardLicenseInfoAsync with affiliateID and dispatches through the
        /// explicit GetDashboardLicenseInfoExAsync implementation.
        /// </summary>
        public global::System.Threading.Tasks.Task<GetDashboardLicenseInfoExResponse> GetDashboardLicenseInfoExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string affiliateID) {
            GetDashboardLicenseInfoExRequest inValue = new GetDashboardLicenseInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).GetDashboardLicenseInfoExAsync(inValue);
        }
        
        /// <summary>
        /// Like GetCustomersEmailsAsync, this forwards a caller-built request straight to the
        /// channel with no convenience overload.
        /// </summary>
        public global::System.Threading.Tasks.Task<GetLicenseInfoSchemaResponse> GetLicenseInfoSchemaAsync(GetLicenseInfoSchemaRequest request) {
            return base.Channel.GetLicenseInfoSchemaAsync(request);
        }
    }
}
