/*
 * A SOAP client for license features, license data updates and maintenance-plan renewal dates and
 * cancellation. Every call ends at base.Channel, the proxy that ClientBase creates, which sends
 * the request message and returns a task that completes with the typed response. Most operations
 * come in pairs. A hidden explicit interface method forwards a request object to the channel. A
 * public overload builds that request from separate arguments and sends it back through the
 * interface method. The channel is the only shared state.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Explicit implementations like this are hidden from IntelliSense by the Advanced
        /// attribute and can be called only through a QlmServiceSoap reference, so the convenience
        /// overload below is the usual entry point.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IsOperationEnabledResponse> QlmAspService.QlmServiceSoap.IsOperationEnabledAsync(QlmAspService.IsOperationEnabledRequest request) {
            return base.Channel.IsOperationEnabledAsync(request);
        }
        
        /// <summary>
        /// The header travels as the SOAP header and eFeature as the body value. The cast to
        /// QlmServiceSoap is required because the explicit method cannot be called on the class
        /// directly. Arguments are copied into the request without checks, so nulls reach the
        /// service unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IsOperationEnabledResponse> IsOperationEnabledAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFeature) {
            QlmAspService.IsOperationEnabledRequest inValue = new QlmAspService.IsOperationEnabledRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFeature = eFeature;
            return ((QlmAspService.QlmServiceSoap)(this)).IsOperationEnabledAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoResponse> QlmAspService.QlmServiceSoap.UpdateLicenseInfoAsync(QlmAspService.UpdateLicenseInfoRequest request) {
            return base.Channel.UpdateLicenseInfoAsync(request);
        }
        
        /// <summary>
        /// Same build-then-forward pattern with five values. The request is new on each call, so
        /// concurrent calls never share message objects.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoResponse> UpdateLicenseInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter) {
            QlmAspService.UpdateLicenseInfoRequest inValue = new QlmAspService.UpdateLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.xmlData = xmlData;
            inValue.tableName = tableName;
            inValue.filter = filter;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateLicenseInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoExResponse> QlmAspService.QlmServiceSoap.UpdateLicenseInfoExAsync(QlmAspService.UpdateLicenseInfoExRequest request) {
            return base.Channel.UpdateLicenseInfoExAsync(request);
        }
        
        /// <summary>
        /// Identical to UpdateLicenseInfoAsync except for the extra qlmVersion field, which is also
        /// copied without validation.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoExResponse> UpdateLicenseInfoExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion) {
            QlmAspService.UpdateLicenseInfoExRequest inValue = new QlmAspService.UpdateLicenseInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.xmlData = xmlData;
            inValue.tableName = tableName;
            inValue.filter = filter;
            inValue.qlmVersion = qlmVersion;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateLicenseInfoExAsync(inValue);
        }
        
        /// <summary>
        /// This operation is public and takes the request object directly, so the caller must fill
        /// every field of UpdateLicenseInfoEx2Request before the call.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoEx2Response> UpdateLicenseInfoEx2Async(QlmAspService.UpdateLicenseInfoEx2Request request) {
            return base.Channel.UpdateLicenseInfoEx2Async(request);
        }
        
        /// <summary>
        /// Public pass-through, so the caller builds GetMaintenancePlanRenewalDateRequest. The
        /// renewal date comes back in the response, not as a return value of this method.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetMaintenancePlanRenewalDateResponse> GetMaintenancePlanRenewalDateAsync(QlmAspService.GetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateAsync(request);
        }
        
        /// <summary>
        /// Works like the method above, but its request type is specific to lookups by computer
        /// key.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyResponse> GetMaintenancePlanRenewalDateByComputerKeyAsync(QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateByComputerKeyAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.SetMaintenancePlanRenewalDateResponse> QlmAspService.QlmServiceSoap.SetMaintenancePlanRenewalDateAsync(QlmAspService.SetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.SetMaintenancePlanRenewalDateAsync(request);
        }
        
        /// <summary>
        /// maintenanceRenewalDate is a value type, so a date is always sent. It is passed as given,
        /// with no time-zone or Kind conversion in this method.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.SetMaintenancePlanRenewalDateResponse> SetMaintenancePlanRenewalDateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime maintenanceRenewalDate) {
            QlmAspService.SetMaintenancePlanRenewalDateRequest inValue = new QlmAspService.SetMaintenancePlanRenewalDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.maintenanceRenewalDate = maintenanceRenewalDate;
            return ((QlmAspService.QlmServiceSoap)(this)).SetMaintenancePlanRenewalDateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CancelMaintenancePlanResponse> QlmAspService.QlmServiceSoap.CancelMaintenancePlanAsync(QlmAspService.CancelMaintenancePlanRequest request) {
            return base.Channel.CancelMaintenancePlanAsync(request);
        }
        
        /// <summary>
        /// Needs only the header and activation key; the request object is built and routed through
        /// the interface method like the other overloads.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.CancelMaintenancePlanResponse> CancelMaintenancePlanAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            QlmAspService.CancelMaintenancePlanRequest inValue = new QlmAspService.CancelMaintenancePlanRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmAspService.QlmServiceSoap)(this)).CancelMaintenancePlanAsync(inValue);
        }
        
        /// <summary>
        /// Because this is an explicit implementation, callers must hold a QlmServiceSoap reference
        /// to reach it and must build the filter request themselves.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CancelMaintenancePlanByFilterResponse> QlmAspService.QlmServiceSoap.CancelMaintenancePlanByFilterAsync(QlmAspService.CancelMaintenancePlanByFilterRequest request) {
            return base.Channel.CancelMaintenancePlanByFilterAsync(request);
        }
    }
}
