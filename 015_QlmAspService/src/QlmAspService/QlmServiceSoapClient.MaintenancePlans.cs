/*
 * Forwards license, audit-trail, settings-template and maintenance-plan operations to the remote
 * SOAP service through the WCF channel that ClientBase<QlmServiceSoap> manages. Most operations
 * come in pairs: a public overload takes loose arguments, copies them into a request object and
 * casts this to QlmServiceSoap to reach the matching explicit interface member, which hands the
 * request to base.Channel. A few operations expose only a public request-taking method that
 * forwards straight to the channel. No state is kept here beyond what ClientBase holds, and every
 * call returns the channel's task without awaiting it.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Copies the header and filter into a new request and dispatches it through the interface
        /// member of the same name, so the request object and the channel call stay in one place.
        /// </summary>
        public System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> GetNonInstalledOrdersCountExAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            GetNonInstalledOrdersCountExRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            // The cast is required because an explicit interface member can only be reached
            // through an interface reference. Without it, the call would bind to this public
            // overload, which takes different arguments.
            return ((QlmServiceSoap)(this)).GetNonInstalledOrdersCountExAsync(inValue);
        }
        
        /// <summary>
        /// EditorBrowsableState.Advanced hides this request-level member from ordinary IntelliSense
        /// lists, so callers mostly see the argument-based overload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckOutForOfflineUsageResponse> QlmServiceSoap.CheckOutForOfflineUsageAsync(CheckOutForOfflineUsageRequest request) {
            // Returns the channel's task directly. Any fault from the service or transport shows
            // up when the caller awaits it, not inside this method.
            return base.Channel.CheckOutForOfflineUsageAsync(request);
        }
        
        /// <summary>
        /// Each of the four arguments is assigned to the request field of matching name. Adding a
        /// field to the request type means adding both a parameter and an assignment here.
        /// </summary>
        public System.Threading.Tasks.Task<CheckOutForOfflineUsageResponse> CheckOutForOfflineUsageAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, System.DateTime offlineExpiryDate) {
            CheckOutForOfflineUsageRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            // The DateTime is copied unchanged. This code applies no time-zone or Kind conversion
            // before the value is sent.
            inValue.offlineExpiryDate = offlineExpiryDate;
            return ((QlmServiceSoap)(this)).CheckOutForOfflineUsageAsync(inValue);
        }
        
        /// <summary>
        /// Request-level audit-trail call, hidden from ordinary editor listings like the other
        /// explicit members.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<LogToAuditTrailResponse> QlmServiceSoap.LogToAuditTrailAsync(LogToAuditTrailRequest request) {
            return base.Channel.LogToAuditTrailAsync(request);
        }
        
        /// <summary>
        /// Builds a LogToAuditTrailRequest from five values, including the integer eventID, which
        /// is passed through with no range check here.
        /// </summary>
        public System.Threading.Tasks.Task<LogToAuditTrailResponse> LogToAuditTrailAsync(QlmSoapHeader QlmSoapHeader, string eEventCategory, string eventDescription, string eventOwner, int eventID) {
            LogToAuditTrailRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEventCategory = eEventCategory;
            inValue.eventDescription = eventDescription;
            inValue.eventOwner = eventOwner;
            inValue.eventID = eventID;
            return ((QlmServiceSoap)(this)).LogToAuditTrailAsync(inValue);
        }
        
        /// <summary>
        /// Request-level forwarder for adding a settings template.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddLicenseSettingsTemplateResponse> QlmServiceSoap.AddLicenseSettingsTemplateAsync(AddLicenseSettingsTemplateRequest request) {
            return base.Channel.AddLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// The licenseInfoXml string is placed into the request as given. This method does not
        /// parse or validate it.
        /// </summary>
        public System.Threading.Tasks.Task<AddLicenseSettingsTemplateResponse> AddLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, string templateCategory, string licenseInfoXml) {
            AddLicenseSettingsTemplateRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateCategory = templateCategory;
            inValue.licenseInfoXml = licenseInfoXml;
            return ((QlmServiceSoap)(this)).AddLicenseSettingsTemplateAsync(inValue);
        }
        
        /// <summary>
        /// Request-level forwarder for deleting a settings template.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseSettingsTemplateResponse> QlmServiceSoap.DeleteLicenseSettingsTemplateAsync(DeleteLicenseSettingsTemplateRequest request) {
            return base.Channel.DeleteLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// Sends both the template name and the numeric templateID. This code does not decide which
        /// one the service uses, and it does not require either one to be set.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteLicenseSettingsTemplateResponse> DeleteLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID) {
            DeleteLicenseSettingsTemplateRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateID = templateID;
            return ((QlmServiceSoap)(this)).DeleteLicenseSettingsTemplateAsync(inValue);
        }
        
        /// <summary>
        /// Request-level forwarder for updating a settings template.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseSettingsTemplateResponse> QlmServiceSoap.UpdateLicenseSettingsTemplateAsync(UpdateLicenseSettingsTemplateRequest request) {
            return base.Channel.UpdateLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// Takes the same fields as the add overload plus templateID, and copies all five into the
        /// request before dispatch.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLicenseSettingsTemplateResponse> UpdateLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml) {
            UpdateLicenseSettingsTemplateRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateID = templateID;
            inValue.templateCategory = templateCategory;
            inValue.licenseInfoXml = licenseInfoXml;
            return ((QlmServiceSoap)(this)).UpdateLicenseSettingsTemplateAsync(inValue);
        }
        
        /// <summary>
        /// Request-level forwarder for the feature check.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsOperationEnabledResponse> QlmServiceSoap.IsOperationEnabledAsync(IsOperationEnabledRequest request) {
            return base.Channel.IsOperationEnabledAsync(request);
        }
        
        /// <summary>
        /// Wraps a single feature string with the header. The response type carries the answer back
        /// to the caller.
        /// </summary>
        public System.Threading.Tasks.Task<IsOperationEnabledResponse> IsOperationEnabledAsync(QlmSoapHeader QlmSoapHeader, string eFeature) {
            IsOperationEnabledRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFeature = eFeature;
            return ((QlmServiceSoap)(this)).IsOperationEnabledAsync(inValue);
        }
        
        /// <summary>
        /// Request-level forwarder for updating license info.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseInfoResponse> QlmServiceSoap.UpdateLicenseInfoAsync(UpdateLicenseInfoRequest request) {
            return base.Channel.UpdateLicenseInfoAsync(request);
        }
        
        /// <summary>
        /// Copies the activation key, the XML payload, a table name and a filter into the request.
        /// None of these strings is checked or escaped here.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLicenseInfoResponse> UpdateLicenseInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter) {
            UpdateLicenseInfoRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.xmlData = xmlData;
            inValue.tableName = tableName;
            inValue.filter = filter;
            return ((QlmServiceSoap)(this)).UpdateLicenseInfoAsync(inValue);
        }
        
        /// <summary>
        /// Request-level forwarder for the Ex variant of the license-info update.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseInfoExResponse> QlmServiceSoap.UpdateLicenseInfoExAsync(UpdateLicenseInfoExRequest request) {
            return base.Channel.UpdateLicenseInfoExAsync(request);
        }
        
        /// <summary>
        /// Matches the UpdateLicenseInfo overload with one extra qlmVersion string. The two
        /// overloads build different request types, so a change to one does not carry over to the
        /// other.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLicenseInfoExResponse> UpdateLicenseInfoExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion) {
            UpdateLicenseInfoExRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.xmlData = xmlData;
            inValue.tableName = tableName;
            inValue.filter = filter;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).UpdateLicenseInfoExAsync(inValue);
        }
        
        /// <summary>
        /// Public and request-only: callers must build UpdateLicenseInfoEx2Request themselves,
        /// because this method adds no argument-based wrapper.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLicenseInfoEx2Response> UpdateLicenseInfoEx2Async(UpdateLicenseInfoEx2Request request) {
            return base.Channel.UpdateLicenseInfoEx2Async(request);
        }
        
        /// <summary>
        /// Request-only forwarder. The caller constructs the request, including its header.
        /// </summary>
        public System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateResponse> GetMaintenancePlanRenewalDateAsync(GetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateAsync(request);
        }
        
        /// <summary>
        /// Request-only forwarder for the renewal-date lookup by computer key, in the same form as
        /// the lookup above.
        /// </summary>
        public System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateByComputerKeyResponse> GetMaintenancePlanRenewalDateByComputerKeyAsync(GetMaintenancePlanRenewalDateByComputerKeyRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateByComputerKeyAsync(request);
        }
        
        /// <summary>
        /// Request-level forwarder for setting a renewal date.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetMaintenancePlanRenewalDateResponse> QlmServiceSoap.SetMaintenancePlanRenewalDateAsync(SetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.SetMaintenancePlanRenewalDateAsync(request);
        }
        
        /// <summary>
        /// Puts the activation key and renewal date into a new request. As with the offline expiry
        /// date, the DateTime is sent without conversion.
        /// </summary>
        public System.Threading.Tasks.Task<SetMaintenancePlanRenewalDateResponse> SetMaintenancePlanRenewalDateAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime maintenanceRenewalDate) {
            SetMaintenancePlanRenewalDateRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.maintenanceRenewalDate = maintenanceRenewalDate;
            return ((QlmServiceSoap)(this)).SetMaintenancePlanRenewalDateAsync(inValue);
        }
        
        /// <summary>
        /// Request-level forwarder for cancelling a plan by activation key.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CancelMaintenancePlanResponse> QlmServiceSoap.CancelMaintenancePlanAsync(CancelMaintenancePlanRequest request) {
            return base.Channel.CancelMaintenancePlanAsync(request);
        }
        
        /// <summary>
        /// Needs only the header and an activation key. A null key is copied into the request as
        /// is.
        /// </summary>
        public System.Threading.Tasks.Task<CancelMaintenancePlanResponse> CancelMaintenancePlanAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            CancelMaintenancePlanRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).CancelMaintenancePlanAsync(inValue);
        }
        
        /// <summary>
        /// Request-level forwarder for cancelling plans selected by a filter.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> QlmServiceSoap.CancelMaintenancePlanByFilterAsync(CancelMaintenancePlanByFilterRequest request) {
            return base.Channel.CancelMaintenancePlanByFilterAsync(request);
        }
        
        /// <summary>
        /// The filter string goes to the service untouched. How many plans it matches depends
        /// entirely on the service.
        /// </summary>
        public System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> CancelMaintenancePlanByFilterAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            CancelMaintenancePlanByFilterRequest inValue = new();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).CancelMaintenancePlanByFilterAsync(inValue);
        }
        
        /// <summary>
        /// Request-only forwarder. The caller supplies the complete request.
        /// </summary>
        public System.Threading.Tasks.Task<GetSubscriptionExpiryDateResponse> GetSubscriptionExpiryDateAsync(GetSubscriptionExpiryDateRequest request) {
            return base.Channel.GetSubscriptionExpiryDateAsync(request);
        }
        
        /// <summary>
        /// Request-only forwarder for downloading products. The caller builds the request.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadProductsResponse> DownloadProductsAsync(DownloadProductsRequest request) {
            return base.Channel.DownloadProductsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadAffiliatesResponse> DownloadAffiliatesAsync(DownloadAffiliatesRequest request) {
            return base.Channel.DownloadAffiliatesAsync(request);
        }
        
        /// <summary>
        /// Request-only forwarder, with the same shape as the download methods around it.
        /// </summary>
        public System.Threading.Tasks.Task<GetUserGroupResponse> GetUserGroupAsync(GetUserGroupRequest request) {
            return base.Channel.GetUserGroupAsync(request);
        }
        
        /// <summary>
        /// Request-only forwarder. The returned task comes straight from the channel.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadOrganizationsResponse> DownloadOrganizationsAsync(DownloadOrganizationsRequest request) {
            return base.Channel.DownloadOrganizationsAsync(request);
        }
    }
}
