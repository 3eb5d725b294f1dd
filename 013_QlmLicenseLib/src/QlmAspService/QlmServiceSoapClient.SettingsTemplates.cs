/*
 * Makes asynchronous calls to a remote SOAP service: counting non-installed orders, checking out a
 * license for offline use, writing audit entries, managing license settings templates, and asking
 * whether an operation is enabled. Each operation comes as a pair. A public method takes plain
 * arguments, packs them with the caller's header into a request message, and hands that message to
 * an explicit interface implementation, which forwards it unchanged to the WCF channel inherited
 * from ClientBase. These methods keep no state of their own between calls, so the returned task
 * carries whatever the channel produces for that request.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetNonInstalledOrdersCountExResponse> QlmAspService.QlmServiceSoap.GetNonInstalledOrdersCountExAsync(QlmAspService.GetNonInstalledOrdersCountExRequest request) {
            // Explicit implementations are the only members here that touch base.Channel. The
            // attribute marks them as advanced, so editors may hide them from ordinary member
            // lists, but code holding the interface still reaches them.
            return base.Channel.GetNonInstalledOrdersCountExAsync(request);
        }
        
        /// <summary>
        /// The header argument is stored exactly as given, so a null header goes into the request
        /// message without any check at this level.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetNonInstalledOrdersCountExResponse> GetNonInstalledOrdersCountExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFilter) {
            QlmAspService.GetNonInstalledOrdersCountExRequest inValue = new QlmAspService.GetNonInstalledOrdersCountExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            // The cast to the interface is what selects the explicit implementation above. The
            // public overload has a different parameter list, and an explicit implementation
            // cannot be called by name on the class itself, so without the cast this call would
            // not reach the request-object version.
            return ((QlmAspService.QlmServiceSoap)(this)).GetNonInstalledOrdersCountExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CheckOutForOfflineUsageResponse> QlmAspService.QlmServiceSoap.CheckOutForOfflineUsageAsync(QlmAspService.CheckOutForOfflineUsageRequest request) {
            return base.Channel.CheckOutForOfflineUsageAsync(request);
        }
        
        /// <summary>
        /// The expiry date is copied into the message as a DateTime value with no conversion or
        /// check here, so a default DateTime would be sent exactly as it is.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.CheckOutForOfflineUsageResponse> CheckOutForOfflineUsageAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, System.DateTime offlineExpiryDate) {
            QlmAspService.CheckOutForOfflineUsageRequest inValue = new QlmAspService.CheckOutForOfflineUsageRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.offlineExpiryDate = offlineExpiryDate;
            return ((QlmAspService.QlmServiceSoap)(this)).CheckOutForOfflineUsageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.LogToAuditTrailResponse> QlmAspService.QlmServiceSoap.LogToAuditTrailAsync(QlmAspService.LogToAuditTrailRequest request) {
            return base.Channel.LogToAuditTrailAsync(request);
        }
        
        /// <summary>
        /// eventID is an int copied without any range check, so zero or negative values reach the
        /// service unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.LogToAuditTrailResponse> LogToAuditTrailAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEventCategory, string eventDescription, string eventOwner, int eventID) {
            QlmAspService.LogToAuditTrailRequest inValue = new QlmAspService.LogToAuditTrailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEventCategory = eEventCategory;
            inValue.eventDescription = eventDescription;
            inValue.eventOwner = eventOwner;
            inValue.eventID = eventID;
            return ((QlmAspService.QlmServiceSoap)(this)).LogToAuditTrailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddLicenseSettingsTemplateResponse> QlmAspService.QlmServiceSoap.AddLicenseSettingsTemplateAsync(QlmAspService.AddLicenseSettingsTemplateRequest request) {
            return base.Channel.AddLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// licenseInfoXml is passed as a plain string. It is not parsed or validated on this side
        /// before the call, so malformed XML only shows up through the service's response or fault.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AddLicenseSettingsTemplateResponse> AddLicenseSettingsTemplateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTemplateName, string templateCategory, string licenseInfoXml) {
            QlmAspService.AddLicenseSettingsTemplateRequest inValue = new QlmAspService.AddLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateCategory = templateCategory;
            inValue.licenseInfoXml = licenseInfoXml;
            return ((QlmAspService.QlmServiceSoap)(this)).AddLicenseSettingsTemplateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteLicenseSettingsTemplateResponse> QlmAspService.QlmServiceSoap.DeleteLicenseSettingsTemplateAsync(QlmAspService.DeleteLicenseSettingsTemplateRequest request) {
            return base.Channel.DeleteLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// Deletion fills in both a template name and a template ID from the arguments. Nothing in
        /// this method chooses between them; both travel in the same request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteLicenseSettingsTemplateResponse> DeleteLicenseSettingsTemplateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID) {
            QlmAspService.DeleteLicenseSettingsTemplateRequest inValue = new QlmAspService.DeleteLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateID = templateID;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteLicenseSettingsTemplateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateLicenseSettingsTemplateResponse> QlmAspService.QlmServiceSoap.UpdateLicenseSettingsTemplateAsync(QlmAspService.UpdateLicenseSettingsTemplateRequest request) {
            return base.Channel.UpdateLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// Update carries the same fields as add plus the template ID, built in the same pattern. A
        /// field added to the request type only goes out if it is set here before the forwarding
        /// call.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateLicenseSettingsTemplateResponse> UpdateLicenseSettingsTemplateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml) {
            QlmAspService.UpdateLicenseSettingsTemplateRequest inValue = new QlmAspService.UpdateLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateID = templateID;
            inValue.templateCategory = templateCategory;
            inValue.licenseInfoXml = licenseInfoXml;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateLicenseSettingsTemplateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IsOperationEnabledResponse> QlmAspService.QlmServiceSoap.IsOperationEnabledAsync(QlmAspService.IsOperationEnabledRequest request) {
            return base.Channel.IsOperationEnabledAsync(request);
        }
        
        /// <summary>
        /// The task is returned directly without await, so this wrapper adds no continuation and
        /// the caller decides how and when to wait for the response.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IsOperationEnabledResponse> IsOperationEnabledAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFeature) {
            QlmAspService.IsOperationEnabledRequest inValue = new QlmAspService.IsOperationEnabledRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFeature = eFeature;
            return ((QlmAspService.QlmServiceSoap)(this)).IsOperationEnabledAsync(inValue);
        }
    }
}
