/*
 * Sends license-update, maintenance-plan and subscription-date calls to the SOAP service through
 * the WCF channel inherited from ClientBase. Each operation returns the Task from a call on
 * base.Channel. For most operations an explicit QlmServiceSoap implementation makes that call, and
 * a public overload takes separate arguments, packs them with the caller's QlmSoapHeader into a
 * request object, then casts this to QlmServiceSoap to reach the explicit method. Nothing is
 * awaited here, and the only shared state is the channel owned by ClientBase.
 */
namespace QlmAspService {
    using System;
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// The Advanced editor-browsable state hides this member from IntelliSense lists, so
        /// callers are steered to the overload below that builds the request for them.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseInfoResponse> QlmServiceSoap.UpdateLicenseInfoAsync(UpdateLicenseInfoRequest request) {
            return base.Channel.UpdateLicenseInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateLicenseInfoResponse> UpdateLicenseInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter) {
            // No argument is checked here: a null header or null strings are copied into the
            // request as they are.
            UpdateLicenseInfoRequest inValue = new UpdateLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.xmlData = xmlData;
            inValue.tableName = tableName;
            inValue.filter = filter;
            // The explicit implementation can be called only through the interface type, so
            // without this cast the call would not compile; with it, the call reaches the
            // forwarder above, not this overload.
            return ((QlmServiceSoap)(this)).UpdateLicenseInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseInfoExResponse> QlmServiceSoap.UpdateLicenseInfoExAsync(UpdateLicenseInfoExRequest request) {
            return base.Channel.UpdateLicenseInfoExAsync(request);
        }
        
        /// <summary>
        /// Same packing as UpdateLicenseInfoAsync, plus qlmVersion, which is copied through without
        /// being read or validated.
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
        /// Unlike the Ex variant, this is public and has no argument-based overload, so the caller
        /// must build the request and set its header.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLicenseInfoEx2Response> UpdateLicenseInfoEx2Async(UpdateLicenseInfoEx2Request request) {
            return base.Channel.UpdateLicenseInfoEx2Async(request);
        }
        
        /// <summary>
        /// Also public and takes a ready-built request; the caller supplies every field, header
        /// included.
        /// </summary>
        public System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateResponse> GetMaintenancePlanRenewalDateAsync(GetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateAsync(request);
        }
        
        /// <summary>
        /// Same pass-through as the method above, for a request of the computer-key type.
        /// </summary>
        public System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateByComputerKeyResponse> GetMaintenancePlanRenewalDateByComputerKeyAsync(GetMaintenancePlanRenewalDateByComputerKeyRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateByComputerKeyAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetMaintenancePlanRenewalDateResponse> QlmServiceSoap.SetMaintenancePlanRenewalDateAsync(SetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.SetMaintenancePlanRenewalDateAsync(request);
        }
        
        /// <summary>
        /// The DateTime is stored in the request unchanged; no conversion to another time zone or
        /// format happens in this method.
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
        /// Only the header and activation key are sent, so one call affects the plan tied to that
        /// single key.
        /// </summary>
        public System.Threading.Tasks.Task<CancelMaintenancePlanResponse> CancelMaintenancePlanAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            CancelMaintenancePlanRequest inValue = new CancelMaintenancePlanRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).CancelMaintenancePlanAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> QlmServiceSoap.CancelMaintenancePlanByFilterAsync(CancelMaintenancePlanByFilterRequest request) {
            return base.Channel.CancelMaintenancePlanByFilterAsync(request);
        }
        
        /// <summary>
        /// Identifies plans by the eFilter string instead of by an activation key; the string is
        /// forwarded unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> CancelMaintenancePlanByFilterAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            CancelMaintenancePlanByFilterRequest inValue = new CancelMaintenancePlanByFilterRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).CancelMaintenancePlanByFilterAsync(inValue);
        }
        
        /// <summary>
        /// A public pass-through like the renewal-date getters, with no overload that builds the
        /// request.
        /// </summary>
        public System.Threading.Tasks.Task<GetSubscriptionExpiryDateResponse> GetSubscriptionExpiryDateAsync(GetSubscriptionExpiryDateRequest request) {
            return base.Channel.GetSubscriptionExpiryDateAsync(request);
        }
    }
}
