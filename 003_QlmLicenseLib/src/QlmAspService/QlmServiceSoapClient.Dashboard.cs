/*
 * Asynchronous WCF client calls that upload compressed data sets and read dashboard, customer
 * e-mail and license-schema data from the SOAP service. Most operations have a public overload
 * that copies its arguments, including the QlmSoapHeader, into a new request message. The overload
 * then calls through the QlmServiceSoap interface, so the explicit interface member forwards that
 * message to base.Channel. Two operations take a prepared request directly. No argument is
 * checked, so nulls and any integer values reach the request unchanged.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateDataSetResponse> QlmAspService.QlmServiceSoap.UpdateDataSetAsync(UpdateDataSetRequest request) {
            // The editor attribute hides this explicit member, and it is where the built request
            // leaves the client. The channel's task is returned as is, not awaited here.
            return base.Channel.UpdateDataSetAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateDataSetResponse> UpdateDataSetAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet) {
            // Each call builds a fresh request object, so no message state is shared between
            // calls.
            QlmAspService.UpdateDataSetRequest inValue = new QlmAspService.UpdateDataSetRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            // The cast is required because the explicit member that sends the request cannot be
            // reached through the class type, so without it this line would not compile.
            return ((QlmServiceSoap)(this)).UpdateDataSetAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateDataSetExResponse> QlmAspService.QlmServiceSoap.UpdateDataSetExAsync(UpdateDataSetExRequest request) {
            return base.Channel.UpdateDataSetExAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateDataSetExResponse> UpdateDataSetExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet, bool append) {
            QlmAspService.UpdateDataSetExRequest inValue = new QlmAspService.UpdateDataSetExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            // append is the only field that distinguishes this message from UpdateDataSetRequest.
            // The table name and compressed bytes are copied the same way.
            inValue.append = append;
            return ((QlmServiceSoap)(this)).UpdateDataSetExAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetCustomersEmailsResponse> GetCustomersEmailsAsync(GetCustomersEmailsRequest request) {
            // This member is public rather than explicit, so callers pass a request they built
            // themselves and it goes straight to the channel.
            return base.Channel.GetCustomersEmailsAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardInfoResponse> QlmAspService.QlmServiceSoap.GetDashboardInfoAsync(GetDashboardInfoRequest request) {
            return base.Channel.GetDashboardInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDashboardInfoResponse> GetDashboardInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod) {
            QlmAspService.GetDashboardInfoRequest inValue = new QlmAspService.GetDashboardInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            // Both periods are copied unchanged. For example, GetDashboardInfoAsync(header,
            // search, 30, 60) yields a request with recentOrdersPeriod 30 and
            // upcomingRenewalsPeriod 60, and zero or negative values are not rejected.
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            return ((QlmServiceSoap)(this)).GetDashboardInfoAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardInfoExResponse> QlmAspService.QlmServiceSoap.GetDashboardInfoExAsync(GetDashboardInfoExRequest request) {
            return base.Channel.GetDashboardInfoExAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDashboardInfoExResponse> GetDashboardInfoExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID) {
            QlmAspService.GetDashboardInfoExRequest inValue = new QlmAspService.GetDashboardInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            // affiliateID is the only addition over GetDashboardInfoAsync, and a null argument
            // leaves this field null in the message.
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).GetDashboardInfoExAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardLicenseInfoResponse> QlmAspService.QlmServiceSoap.GetDashboardLicenseInfoAsync(GetDashboardLicenseInfoRequest request) {
            return base.Channel.GetDashboardLicenseInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDashboardLicenseInfoResponse> GetDashboardLicenseInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID) {
            QlmAspService.GetDashboardLicenseInfoRequest inValue = new QlmAspService.GetDashboardLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            // computerKey and computerID are both plain strings set side by side, so swapping the
            // two arguments would not be caught at compile time.
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).GetDashboardLicenseInfoAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardLicenseInfoExResponse> QlmAspService.QlmServiceSoap.GetDashboardLicenseInfoExAsync(GetDashboardLicenseInfoExRequest request) {
            return base.Channel.GetDashboardLicenseInfoExAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDashboardLicenseInfoExResponse> GetDashboardLicenseInfoExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string affiliateID) {
            QlmAspService.GetDashboardLicenseInfoExRequest inValue = new QlmAspService.GetDashboardLicenseInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            // This is the non-Ex message plus affiliateID. The order of assignments does not
            // matter because the message is sent only after every field is set.
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).GetDashboardLicenseInfoExAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetLicenseInfoSchemaResponse> GetLicenseInfoSchemaAsync(GetLicenseInfoSchemaRequest request) {
            // Like GetCustomersEmailsAsync, this takes a ready request and has no convenience
            // overload in this class.
            return base.Channel.GetLicenseInfoSchemaAsync(request);
        }
    }
}
