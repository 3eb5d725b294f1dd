/*
 * Wraps the service's order-count, offline-checkout, audit-trail and license-settings-template
 * operations as task-returning SOAP calls. Each public method copies its arguments, header
 * included, into a new request message. It then passes that message to the matching interface
 * member, which hands it unchanged to the WCF channel that ClientBase holds. No state is kept
 * between calls apart from that base channel. Every result comes back as the full response message
 * type, not as an unwrapped value.
 */
namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        
        /// <summary>
        /// Packs the header, the license model and both date bounds into one request. The bounds
        /// are forwarded exactly as given, with no check that minDate comes before maxDate.
        /// </summary>
        public System.Threading.Tasks.Task<GetNonInstalledOrdersCountResponse> GetNonInstalledOrdersCountAsync(QlmSoapHeader QlmSoapHeader, ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate) {
            GetNonInstalledOrdersCountRequest inValue = new GetNonInstalledOrdersCountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.licenseModel = licenseModel;
            inValue.minDate = minDate;
            inValue.maxDate = maxDate;
            // The cast to the interface is needed because the overload that takes a request is
            // implemented explicitly, so it cannot be called by name on the class itself.
            return ((QlmServiceSoap)(this)).GetNonInstalledOrdersCountAsync(inValue);
        }
        
        /// <summary>
        /// Marked Advanced so that editors hide this message-level overload by default and steer
        /// callers to the parameter-based wrapper below it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> QlmServiceSoap.GetNonInstalledOrdersCountExAsync(GetNonInstalledOrdersCountExRequest request) {
            // Forwards the prebuilt request to the proxy that ClientBase creates for the
            // configured endpoint. The returned task is passed back to the caller without being
            // awaited here.
            return base.Channel.GetNonInstalledOrdersCountExAsync(request);
        }
        
        /// <summary>
        /// Unlike the date-bounded variant, this request carries its whole selection in a single
        /// string, which is passed through untouched.
        /// </summary>
        public System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> GetNonInstalledOrdersCountExAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            GetNonInstalledOrdersCountExRequest inValue = new GetNonInstalledOrdersCountExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).GetNonInstalledOrdersCountExAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckOutForOfflineUsageResponse> QlmServiceSoap.CheckOutForOfflineUsageAsync(CheckOutForOfflineUsageRequest request) {
            // Forwards the checkout request unchanged to the channel. The public wrapper below
            // always builds a fresh request for this call.
            return base.Channel.CheckOutForOfflineUsageAsync(request);
        }
        
        /// <summary>
        /// The activation key, computer ID and expiry date are copied as supplied. No conversion of
        /// the DateTime or its kind happens on this side.
        /// </summary>
        public System.Threading.Tasks.Task<CheckOutForOfflineUsageResponse> CheckOutForOfflineUsageAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, System.DateTime offlineExpiryDate) {
            CheckOutForOfflineUsageRequest inValue = new CheckOutForOfflineUsageRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.offlineExpiryDate = offlineExpiryDate;
            return ((QlmServiceSoap)(this)).CheckOutForOfflineUsageAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<LogToAuditTrailResponse> QlmServiceSoap.LogToAuditTrailAsync(LogToAuditTrailRequest request) {
            // Forwards the audit entry to the channel without waiting for or inspecting the reply.
            return base.Channel.LogToAuditTrailAsync(request);
        }
        
        /// <summary>
        /// eventID is passed as a plain int with no range check. The description and owner strings
        /// go through unchanged, so a null argument stays null in the request.
        /// </summary>
        public System.Threading.Tasks.Task<LogToAuditTrailResponse> LogToAuditTrailAsync(QlmSoapHeader QlmSoapHeader, string eEventCategory, string eventDescription, string eventOwner, int eventID) {
            LogToAuditTrailRequest inValue = new LogToAuditTrailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEventCategory = eEventCategory;
            inValue.eventDescription = eventDescription;
            inValue.eventOwner = eventOwner;
            inValue.eventID = eventID;
            return ((QlmServiceSoap)(this)).LogToAuditTrailAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddLicenseSettingsTemplateResponse> QlmServiceSoap.AddLicenseSettingsTemplateAsync(AddLicenseSettingsTemplateRequest request) {
            // Forwards the add-template message unchanged to the channel.
            return base.Channel.AddLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// The template XML is sent as an ordinary string. It is neither parsed nor validated here,
        /// so malformed XML reaches the service as is.
        /// </summary>
        public System.Threading.Tasks.Task<AddLicenseSettingsTemplateResponse> AddLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, string templateCategory, string licenseInfoXml) {
            AddLicenseSettingsTemplateRequest inValue = new AddLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateCategory = templateCategory;
            inValue.licenseInfoXml = licenseInfoXml;
            return ((QlmServiceSoap)(this)).AddLicenseSettingsTemplateAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseSettingsTemplateResponse> QlmServiceSoap.DeleteLicenseSettingsTemplateAsync(DeleteLicenseSettingsTemplateRequest request) {
            // Forwards the delete-template message unchanged to the channel.
            return base.Channel.DeleteLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// Both the name and the numeric ID are always placed on the request. Which of the two
        /// identifies the template is decided by the service, not by this method.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteLicenseSettingsTemplateResponse> DeleteLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID) {
            DeleteLicenseSettingsTemplateRequest inValue = new DeleteLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateID = templateID;
            return ((QlmServiceSoap)(this)).DeleteLicenseSettingsTemplateAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseSettingsTemplateResponse> QlmServiceSoap.UpdateLicenseSettingsTemplateAsync(UpdateLicenseSettingsTemplateRequest request) {
            // Forwards the update-template message unchanged to the channel.
            return base.Channel.UpdateLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// Takes the same fields as the add call, plus templateID. Every value is copied, so a null
        /// category or XML is sent as null rather than left out.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLicenseSettingsTemplateResponse> UpdateLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml) {
            UpdateLicenseSettingsTemplateRequest inValue = new UpdateLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateID = templateID;
            inValue.templateCategory = templateCategory;
            inValue.licenseInfoXml = licenseInfoXml;
            return ((QlmServiceSoap)(this)).UpdateLicenseSettingsTemplateAsync(inValue);
        }
    }
}
