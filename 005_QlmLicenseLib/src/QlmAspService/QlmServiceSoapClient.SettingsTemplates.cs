/*
 * Wraps asynchronous service operations for order counts, offline check-out, audit logging and
 * license settings templates. Each public method copies its loose arguments, including the
 * QlmSoapHeader, into a new request object. It then calls through the QlmServiceSoap view of the
 * client, where the explicit interface members hand that request unchanged to the channel supplied
 * by ClientBase and return its task. No state is kept here apart from the inherited channel, so
 * any call order comes from the base class.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Builds the request from the license model and the minDate–maxDate range as given;
        /// nothing checks the range here, so a minDate later than maxDate is sent as is.
        /// </summary>
        public System.Threading.Tasks.Task<GetNonInstalledOrdersCountResponse> GetNonInstalledOrdersCountAsync(QlmSoapHeader QlmSoapHeader, ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate) {
            GetNonInstalledOrdersCountRequest inValue = new GetNonInstalledOrdersCountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.licenseModel = licenseModel;
            inValue.minDate = minDate;
            inValue.maxDate = maxDate;
            // Casting to QlmServiceSoap selects the interface member that takes the request object
            // instead of this overload, so the call does not recurse into itself.
            return ((QlmServiceSoap)(this)).GetNonInstalledOrdersCountAsync(inValue);
        }
        
        /// <summary>
        /// Hidden from editor completion in the default view so callers see the flat-argument
        /// overload; that overload reaches this member through its cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> QlmServiceSoap.GetNonInstalledOrdersCountExAsync(GetNonInstalledOrdersCountExRequest request) {
            // Forwards the request to the channel unchanged; the returned task completes when the
            // channel's operation does.
            return base.Channel.GetNonInstalledOrdersCountExAsync(request);
        }
        
        /// <summary>
        /// The eFilter string is passed through without parsing, so its format is left entirely to
        /// the service.
        /// </summary>
        public System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> GetNonInstalledOrdersCountExAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            GetNonInstalledOrdersCountExRequest inValue = new GetNonInstalledOrdersCountExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).GetNonInstalledOrdersCountExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckOutForOfflineUsageResponse> QlmServiceSoap.CheckOutForOfflineUsageAsync(CheckOutForOfflineUsageRequest request) {
            return base.Channel.CheckOutForOfflineUsageAsync(request);
        }
        
        /// <summary>
        /// Sends the activation key, computer ID and offlineExpiryDate together; the date keeps
        /// whatever DateTimeKind the caller gave it, since no conversion happens here.
        /// </summary>
        public System.Threading.Tasks.Task<CheckOutForOfflineUsageResponse> CheckOutForOfflineUsageAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, System.DateTime offlineExpiryDate) {
            CheckOutForOfflineUsageRequest inValue = new CheckOutForOfflineUsageRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.offlineExpiryDate = offlineExpiryDate;
            return ((QlmServiceSoap)(this)).CheckOutForOfflineUsageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<LogToAuditTrailResponse> QlmServiceSoap.LogToAuditTrailAsync(LogToAuditTrailRequest request) {
            return base.Channel.LogToAuditTrailAsync(request);
        }
        
        /// <summary>
        /// eventID is copied as an int with no range check, so zero or negative values are sent
        /// unchanged.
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddLicenseSettingsTemplateResponse> QlmServiceSoap.AddLicenseSettingsTemplateAsync(AddLicenseSettingsTemplateRequest request) {
            return base.Channel.AddLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// licenseInfoXml travels as a plain string and is not parsed before sending, so malformed
        /// XML can only be rejected by the service.
        /// </summary>
        public System.Threading.Tasks.Task<AddLicenseSettingsTemplateResponse> AddLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, string templateCategory, string licenseInfoXml) {
            AddLicenseSettingsTemplateRequest inValue = new AddLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateCategory = templateCategory;
            inValue.licenseInfoXml = licenseInfoXml;
            return ((QlmServiceSoap)(this)).AddLicenseSettingsTemplateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseSettingsTemplateResponse> QlmServiceSoap.DeleteLicenseSettingsTemplateAsync(DeleteLicenseSettingsTemplateRequest request) {
            return base.Channel.DeleteLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// Carries both eTemplateName and templateID; neither is checked here, so which one
        /// identifies the template is up to the service.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteLicenseSettingsTemplateResponse> DeleteLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID) {
            DeleteLicenseSettingsTemplateRequest inValue = new DeleteLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateID = templateID;
            return ((QlmServiceSoap)(this)).DeleteLicenseSettingsTemplateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseSettingsTemplateResponse> QlmServiceSoap.UpdateLicenseSettingsTemplateAsync(UpdateLicenseSettingsTemplateRequest request) {
            return base.Channel.UpdateLicenseSettingsTemplateAsync(request);
        }
        
        /// <summary>
        /// Sends the same identifying pair as the delete call plus the category and XML; every
        /// field is set on each call, so a null argument goes out as null.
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
