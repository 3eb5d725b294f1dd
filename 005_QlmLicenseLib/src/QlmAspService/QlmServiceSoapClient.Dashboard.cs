/*
 * Exposes the service's data-set upload, dashboard and license-info operations as task-returning
 * calls on the WCF client. Most operations come as a pair: an explicit interface member that hands
 * a request object to the ClientBase channel, and a public overload that builds that request from
 * separate arguments and then calls the explicit member. Arguments are copied into the request
 * unchanged, with no checks, so null or empty values reach the service as given. Service faults
 * and transport errors surface through the returned task.
 */
namespace QlmAspService {
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Xml.Serialization;
    using System.ServiceModel;

    // 
    // Microsoft.Tools.ServiceModel.Svcutil, Version=8.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089
    // Runtime Version:4.0.30319.42000
    // 
    // Changes to this file may cause incorrect behavior and will be lost if
    // the code is regenerated.
    // 

    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// EditorBrowsable Advanced hides this member from default IntelliSense, and because it is
        /// an explicit implementation it can only be called through a QlmServiceSoap reference. It
        /// simply passes the request object to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateDataSetResponse> QlmServiceSoap.UpdateDataSetAsync(UpdateDataSetRequest request) {
            return base.Channel.UpdateDataSetAsync(request);
        }
        
        /// <summary>
        /// Packs the header, table name and compressed bytes into an UpdateDataSetRequest. The cast
        /// on the return line is required because an explicit interface member cannot be called
        /// directly on this.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateDataSetResponse> UpdateDataSetAsync(QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet) {
            UpdateDataSetRequest inValue = new UpdateDataSetRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            // Going through the interface keeps a single path to base.Channel for both the
            // convenience overload and callers that already hold a request object.
            return ((QlmServiceSoap)(this)).UpdateDataSetAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateDataSetExResponse> QlmServiceSoap.UpdateDataSetExAsync(UpdateDataSetExRequest request) {
            return base.Channel.UpdateDataSetExAsync(request);
        }
        
        /// <summary>
        /// Works like UpdateDataSetAsync, except that it also carries the append flag and uses the
        /// Ex request and response types. The flag is only passed along; its meaning is decided by
        /// the service.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateDataSetExResponse> UpdateDataSetExAsync(QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet, bool append) {
            UpdateDataSetExRequest inValue = new UpdateDataSetExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            inValue.append = append;
            return ((QlmServiceSoap)(this)).UpdateDataSetExAsync(inValue);
        }
        
        /// <summary>
        /// Public and not explicit, with no overload that takes separate arguments, so the caller
        /// must build the request, header included.
        /// </summary>
        public System.Threading.Tasks.Task<GetCustomersEmailsResponse> GetCustomersEmailsAsync(GetCustomersEmailsRequest request) {
            return base.Channel.GetCustomersEmailsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardInfoResponse> QlmServiceSoap.GetDashboardInfoAsync(GetDashboardInfoRequest request) {
            return base.Channel.GetDashboardInfoAsync(request);
        }
        
        /// <summary>
        /// The two period values are plain ints sent without range checks. For example, 0 or -5
        /// goes to the service exactly as given, and their units are set by the service contract.
        /// </summary>
        public System.Threading.Tasks.Task<GetDashboardInfoResponse> GetDashboardInfoAsync(QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod) {
            GetDashboardInfoRequest inValue = new GetDashboardInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            return ((QlmServiceSoap)(this)).GetDashboardInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardInfoExResponse> QlmServiceSoap.GetDashboardInfoExAsync(GetDashboardInfoExRequest request) {
            return base.Channel.GetDashboardInfoExAsync(request);
        }
        
        /// <summary>
        /// Same request as GetDashboardInfoAsync plus affiliateID; a null affiliateID is sent as
        /// given.
        /// </summary>
        public System.Threading.Tasks.Task<GetDashboardInfoExResponse> GetDashboardInfoExAsync(QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID) {
            GetDashboardInfoExRequest inValue = new GetDashboardInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).GetDashboardInfoExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardLicenseInfoResponse> QlmServiceSoap.GetDashboardLicenseInfoAsync(GetDashboardLicenseInfoRequest request) {
            return base.Channel.GetDashboardLicenseInfoAsync(request);
        }
        
        /// <summary>
        /// Looks up dashboard license data for one activation key together with a computer key and
        /// computer ID; none of the three strings is checked before sending.
        /// </summary>
        public System.Threading.Tasks.Task<GetDashboardLicenseInfoResponse> GetDashboardLicenseInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID) {
            GetDashboardLicenseInfoRequest inValue = new GetDashboardLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).GetDashboardLicenseInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardLicenseInfoExResponse> QlmServiceSoap.GetDashboardLicenseInfoExAsync(GetDashboardLicenseInfoExRequest request) {
            return base.Channel.GetDashboardLicenseInfoExAsync(request);
        }
        
        /// <summary>
        /// Adds affiliateID to the GetDashboardLicenseInfoAsync fields and sends them in the Ex
        /// request type.
        /// </summary>
        public System.Threading.Tasks.Task<GetDashboardLicenseInfoExResponse> GetDashboardLicenseInfoExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string affiliateID) {
            GetDashboardLicenseInfoExRequest inValue = new GetDashboardLicenseInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).GetDashboardLicenseInfoExAsync(inValue);
        }
        
        /// <summary>
        /// Like GetCustomersEmailsAsync, this is public and takes only a prebuilt request object,
        /// so any header must already be set on it.
        /// </summary>
        public System.Threading.Tasks.Task<GetLicenseInfoSchemaResponse> GetLicenseInfoSchemaAsync(GetLicenseInfoSchemaRequest request) {
            return base.Channel.GetLicenseInfoSchemaAsync(request);
        }
    }
}
