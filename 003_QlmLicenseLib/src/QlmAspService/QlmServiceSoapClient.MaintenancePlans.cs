/*
 * Client-side WCF proxy calls for feature checks, license info updates and maintenance plan
 * renewal dates and cancellation, each forwarding a request message to the service channel. Most
 * operations come as a pair: an explicit QlmServiceSoap implementation that hands the request
 * object to base.Channel, and a public overload that copies a QlmSoapHeader and plain arguments
 * into a new request and calls that implementation through a cast to the interface. A few
 * operations take the request message directly and skip the packing step. No state is kept between
 * calls beyond the channel that ClientBase manages.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Explicit interface implementation, reachable only through a QlmServiceSoap reference;
        /// the EditorBrowsable Advanced setting can hide it from code completion. The channel's
        /// task is returned as is, not awaited, so the caller owns the wait.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsOperationEnabledResponse> QlmServiceSoap.IsOperationEnabledAsync(IsOperationEnabledRequest request) {
            return base.Channel.IsOperationEnabledAsync(request);
        }
        
        /// <summary>
        /// Packs the header and feature argument into a request message; no argument is checked, so
        /// a null header or string goes into the request unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<IsOperationEnabledResponse> IsOperationEnabledAsync(QlmSoapHeader QlmSoapHeader, string eFeature) {
            IsOperationEnabledRequest inValue = new IsOperationEnabledRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFeature = eFeature;
            // The cast is the only way to reach the explicit implementation above, so this
            // overload and interface callers share one forwarding path to the channel.
            return ((QlmServiceSoap)(this)).IsOperationEnabledAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseInfoResponse> QlmServiceSoap.UpdateLicenseInfoAsync(UpdateLicenseInfoRequest request) {
            return base.Channel.UpdateLicenseInfoAsync(request);
        }
        
        /// <summary>
        /// The five arguments map one to one onto request fields of the same names before the call
        /// is forwarded.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLicenseInfoResponse> UpdateLicenseInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter) {
            UpdateLicenseInfoRequest inValue = new UpdateLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.xmlData = xmlData;
            inValue.tableName = tableName;
            inValue.filter = filter;
            return ((QlmServiceSoap)(this)).UpdateLicenseInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseInfoExResponse> QlmServiceSoap.UpdateLicenseInfoExAsync(UpdateLicenseInfoExRequest request) {
            return base.Channel.UpdateLicenseInfoExAsync(request);
        }
        
        /// <summary>
        /// Differs from UpdateLicenseInfoAsync only by the extra qlmVersion field, copied last into
        /// the request.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLicenseInfoExResponse> UpdateLicenseInfoExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion) {
            UpdateLicenseInfoExRequest inValue = new UpdateLicenseInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.xmlData = xmlData;
            inValue.tableName = tableName;
            inValue.filter = filter;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).UpdateLicenseInfoExAsync(inValue);
        }
        
        /// <summary>
        /// Public and taking the request message directly, so the caller must build and fill the
        /// UpdateLicenseInfoEx2Request itself.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLicenseInfoEx2Response> UpdateLicenseInfoEx2Async(UpdateLicenseInfoEx2Request request) {
            return base.Channel.UpdateLicenseInfoEx2Async(request);
        }
        
        /// <summary>
        /// Same direct forwarding: the caller supplies a complete request, and the channel's task
        /// is passed back without awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateResponse> GetMaintenancePlanRenewalDateAsync(GetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateByComputerKeyResponse> GetMaintenancePlanRenewalDateByComputerKeyAsync(GetMaintenancePlanRenewalDateByComputerKeyRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateByComputerKeyAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetMaintenancePlanRenewalDateResponse> QlmServiceSoap.SetMaintenancePlanRenewalDateAsync(SetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.SetMaintenancePlanRenewalDateAsync(request);
        }
        
        /// <summary>
        /// The DateTime is copied into the request as given; its Kind is not adjusted here, so
        /// serialization sees whatever Kind the caller supplied.
        /// </summary>
        public System.Threading.Tasks.Task<SetMaintenancePlanRenewalDateResponse> SetMaintenancePlanRenewalDateAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime maintenanceRenewalDate) {
            SetMaintenancePlanRenewalDateRequest inValue = new SetMaintenancePlanRenewalDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.maintenanceRenewalDate = maintenanceRenewalDate;
            return ((QlmServiceSoap)(this)).SetMaintenancePlanRenewalDateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CancelMaintenancePlanResponse> QlmServiceSoap.CancelMaintenancePlanAsync(CancelMaintenancePlanRequest request) {
            return base.Channel.CancelMaintenancePlanAsync(request);
        }
        
        /// <summary>
        /// Only the header and activation key go into the cancel request, built the same way as the
        /// other overloads.
        /// </summary>
        public System.Threading.Tasks.Task<CancelMaintenancePlanResponse> CancelMaintenancePlanAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            CancelMaintenancePlanRequest inValue = new CancelMaintenancePlanRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).CancelMaintenancePlanAsync(inValue);
        }
        
        /// <summary>
        /// Reached only through a QlmServiceSoap reference, with a request the caller has already
        /// prepared.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> QlmServiceSoap.CancelMaintenancePlanByFilterAsync(CancelMaintenancePlanByFilterRequest request) {
            return base.Channel.CancelMaintenancePlanByFilterAsync(request);
        }
    }
}
