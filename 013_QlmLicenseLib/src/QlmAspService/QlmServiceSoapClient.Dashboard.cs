/*
 * Sends the dashboard, schema, customer-email and dataset-update operations of the SOAP service
 * contract asynchronously. Each overload that takes separate arguments copies them, header
 * included, into a new request object. It then calls the matching explicit interface method
 * through a cast of this. That method hands the request to base.Channel and returns the channel's
 * Task as it is. Methods that already take a request object pass it straight to the channel, and
 * nothing here awaits, catches or keeps state between calls.
 */
namespace QlmAspService {

    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        /// <summary>
        /// Explicit implementation, marked Advanced so editors may hide it; callers normally reach
        /// it through the overload below, which casts this to the interface.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateDataSetExResponse> QlmAspService.QlmServiceSoap.UpdateDataSetExAsync(QlmAspService.UpdateDataSetExRequest request) {
            return base.Channel.UpdateDataSetExAsync(request);
        }

        /// <summary>
        /// compressedDataSet goes through as raw bytes, and this client neither compresses nor
        /// checks it; append is only copied into the request for the service to act on.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateDataSetExResponse> UpdateDataSetExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet, bool append) {
            QlmAspService.UpdateDataSetExRequest inValue = new QlmAspService.UpdateDataSetExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            inValue.append = append;
            // The cast is required because an explicit implementation is reachable only through
            // the interface type, and a bare call by this name would find only this four-argument
            // overload.
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateDataSetExAsync(inValue);
        }

        /// <summary>
        /// Public and not paired with an argument overload, so the caller must build the request
        /// object itself.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetCustomersEmailsResponse> GetCustomersEmailsAsync(QlmAspService.GetCustomersEmailsRequest request) {
            return base.Channel.GetCustomersEmailsAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoResponse> QlmAspService.QlmServiceSoap.GetDashboardInfoAsync(QlmAspService.GetDashboardInfoRequest request) {
            return base.Channel.GetDashboardInfoAsync(request);
        }

        /// <summary>
        /// Both period values are copied with no range or sign check, so zero or negative values
        /// reach the service unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoResponse> GetDashboardInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod) {
            QlmAspService.GetDashboardInfoRequest inValue = new QlmAspService.GetDashboardInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            return ((QlmAspService.QlmServiceSoap)(this)).GetDashboardInfoAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoExResponse> QlmAspService.QlmServiceSoap.GetDashboardInfoExAsync(QlmAspService.GetDashboardInfoExRequest request) {
            return base.Channel.GetDashboardInfoExAsync(request);
        }

        /// <summary>
        /// Same steps as GetDashboardInfoAsync plus affiliateID, which is copied even when null.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoExResponse> GetDashboardInfoExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID) {
            QlmAspService.GetDashboardInfoExRequest inValue = new QlmAspService.GetDashboardInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            inValue.affiliateID = affiliateID;
            return ((QlmAspService.QlmServiceSoap)(this)).GetDashboardInfoExAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoResponse> QlmAspService.QlmServiceSoap.GetDashboardLicenseInfoAsync(QlmAspService.GetDashboardLicenseInfoRequest request) {
            return base.Channel.GetDashboardLicenseInfoAsync(request);
        }

        /// <summary>
        /// No argument is validated on the client: null keys or IDs are copied into the request as
        /// given.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoResponse> GetDashboardLicenseInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID) {
            QlmAspService.GetDashboardLicenseInfoRequest inValue = new QlmAspService.GetDashboardLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            return ((QlmAspService.QlmServiceSoap)(this)).GetDashboardLicenseInfoAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoExResponse> QlmAspService.QlmServiceSoap.GetDashboardLicenseInfoExAsync(QlmAspService.GetDashboardLicenseInfoExRequest request) {
            return base.Channel.GetDashboardLicenseInfoExAsync(request);
        }

        /// <summary>
        /// Adds affiliateID to the fields that GetDashboardLicenseInfoAsync sets, then goes through
        /// the same cast to the interface.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoExResponse> GetDashboardLicenseInfoExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string affiliateID) {
            QlmAspService.GetDashboardLicenseInfoExRequest inValue = new QlmAspService.GetDashboardLicenseInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.affiliateID = affiliateID;
            return ((QlmAspService.QlmServiceSoap)(this)).GetDashboardLicenseInfoExAsync(inValue);
        }

        /// <summary>
        /// This and the two schema calls below share one shape: a caller-built request is forwarded
        /// directly to the channel, and its Task is returned as is.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetLicenseInfoSchemaResponse> GetLicenseInfoSchemaAsync(QlmAspService.GetLicenseInfoSchemaRequest request) {
            return base.Channel.GetLicenseInfoSchemaAsync(request);
        }

        public System.Threading.Tasks.Task<QlmAspService.GetCustomersSchemaResponse> GetCustomersSchemaAsync(QlmAspService.GetCustomersSchemaRequest request) {
            return base.Channel.GetCustomersSchemaAsync(request);
        }

        public System.Threading.Tasks.Task<QlmAspService.GetActivationAttemptsSchemaResponse> GetActivationAttemptsSchemaAsync(QlmAspService.GetActivationAttemptsSchemaRequest request) {
            return base.Channel.GetActivationAttemptsSchemaAsync(request);
        }
    }
}
