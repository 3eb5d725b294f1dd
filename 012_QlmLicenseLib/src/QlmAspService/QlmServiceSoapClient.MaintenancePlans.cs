/*
 * Part of a SOAP client class that calls a remote licensing service's feature-check, license-info
 * update and maintenance-plan operations. Each operation has an explicit interface method that
 * hands a request object to the channel provided by the ClientBase base class. Most operations
 * also have a public overload that takes loose arguments, packs them into that request object, and
 * routes it through the interface method. The only state used is that base channel, so every call
 * goes out over the same client's endpoint and binding.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Hidden from ordinary IntelliSense by the Advanced setting; it passes the request
        /// unchanged to the channel and returns the channel's task for the service's reply.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsOperationEnabledResponse> QlmServiceSoap.IsOperationEnabledAsync(IsOperationEnabledRequest request) {
            return base.Channel.IsOperationEnabledAsync(request);
        }
        
        /// <summary>
        /// Builds the request from the header and feature value exactly as given, with no null or
        /// empty checks, so validation is left to the service.
        /// </summary>
        public System.Threading.Tasks.Task<IsOperationEnabledResponse> IsOperationEnabledAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFeature) {
            QlmAspService.IsOperationEnabledRequest inValue = new QlmAspService.IsOperationEnabledRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFeature = eFeature;
            // The cast is required because an explicit interface member can only be reached
            // through the interface type; without it this one-argument call would not resolve
            // against the class.
            return ((QlmServiceSoap)(this)).IsOperationEnabledAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoResponse> QlmServiceSoap.UpdateLicenseInfoAsync(QlmAspService.UpdateLicenseInfoRequest request) {
            return base.Channel.UpdateLicenseInfoAsync(request);
        }
        
        /// <summary>
        /// Copies all five arguments into the request field by field; the XML payload, table name
        /// and filter go to the service as raw strings without parsing.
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
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseInfoExResponse> QlmServiceSoap.UpdateLicenseInfoExAsync(UpdateLicenseInfoExRequest request) {
            return base.Channel.UpdateLicenseInfoExAsync(request);
        }
        
        /// <summary>
        /// Same packing as UpdateLicenseInfoAsync with one more argument, qlmVersion, which is
        /// placed in its own request field.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLicenseInfoExResponse> UpdateLicenseInfoExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion) {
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
        /// Unlike the overloads above, this operation is public and only takes a ready-built
        /// request, so callers must fill the header and other fields themselves.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoEx2Response> UpdateLicenseInfoEx2Async(QlmAspService.UpdateLicenseInfoEx2Request request) {
            return base.Channel.UpdateLicenseInfoEx2Async(request);
        }
        
        /// <summary>
        /// Public and request-only as well; the caller builds the request, and the channel's task
        /// is returned directly.
        /// </summary>
        public System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateResponse> GetMaintenancePlanRenewalDateAsync(GetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateAsync(request);
        }
        
        /// <summary>
        /// Public and request-only; it passes the caller's request straight to the channel.
        /// </summary>
        public System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateByComputerKeyResponse> GetMaintenancePlanRenewalDateByComputerKeyAsync(GetMaintenancePlanRenewalDateByComputerKeyRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateByComputerKeyAsync(request);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetMaintenancePlanRenewalDateResponse> QlmServiceSoap.SetMaintenancePlanRenewalDateAsync(SetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.SetMaintenancePlanRenewalDateAsync(request);
        }
        
        /// <summary>
        /// DateTime is a value type, so a renewal date is always sent; a caller that passes
        /// default(DateTime) sends its minimum value rather than no date.
        /// </summary>
        public System.Threading.Tasks.Task<SetMaintenancePlanRenewalDateResponse> SetMaintenancePlanRenewalDateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime maintenanceRenewalDate) {
            QlmAspService.SetMaintenancePlanRenewalDateRequest inValue = new QlmAspService.SetMaintenancePlanRenewalDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.maintenanceRenewalDate = maintenanceRenewalDate;
            return ((QlmAspService.QlmServiceSoap)(this)).SetMaintenancePlanRenewalDateAsync(inValue);
        }
        
        /// <summary>
        /// Forwards the cancel request to the channel without changing it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CancelMaintenancePlanResponse> QlmServiceSoap.CancelMaintenancePlanAsync(CancelMaintenancePlanRequest request) {
            return base.Channel.CancelMaintenancePlanAsync(request);
        }
        
        /// <summary>
        /// Sends only the header and activation key, so the key alone tells the service which plan
        /// to cancel.
        /// </summary>
        public System.Threading.Tasks.Task<CancelMaintenancePlanResponse> CancelMaintenancePlanAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            QlmAspService.CancelMaintenancePlanRequest inValue = new QlmAspService.CancelMaintenancePlanRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmAspService.QlmServiceSoap)(this)).CancelMaintenancePlanAsync(inValue);
        }
        
        /// <summary>
        /// This filter-based cancel can only be called through the interface here, with a request
        /// the caller has built.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> QlmServiceSoap.CancelMaintenancePlanByFilterAsync(CancelMaintenancePlanByFilterRequest request) {
            return base.Channel.CancelMaintenancePlanByFilterAsync(request);
        }
    }
}
