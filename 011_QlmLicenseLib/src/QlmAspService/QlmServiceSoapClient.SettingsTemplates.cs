/*
 * Wraps asynchronous SOAP calls for order counts, offline check-out, audit-trail logging and
 * license settings templates. Each operation comes as a pair of methods. A public overload copies
 * its arguments one-to-one into a freshly built request object, then calls the matching explicit
 * interface member, which hands that object unchanged to the channel that ClientBase supplies. No
 * state is shared between calls beyond that channel, so the calls can be made in any order, and
 * each returned task completes with the channel's response message.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetNonInstalledOrdersCountResponse> GetNonInstalledOrdersCountAsync(QlmSoapHeader QlmSoapHeader, ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate) {
            // The header is carried as a field of the request object alongside the body values. A
            // new object leaves reference fields null, so a wrapper that skipped this assignment
            // would send no header value.
            GetNonInstalledOrdersCountRequest inValue = new GetNonInstalledOrdersCountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.licenseModel = licenseModel;
            inValue.minDate = minDate;
            inValue.maxDate = maxDate;
            // The cast is required because the one-argument request form is implemented explicitly
            // and cannot be reached through the class type. Calling it on this without the cast
            // would not compile.
            return ((QlmServiceSoap)(this)).GetNonInstalledOrdersCountAsync(inValue);
        }
        
        /// <summary>
        /// Advanced browsability hides the request-object form from IntelliSense under default
        /// settings, which points callers toward the parameter overload.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> QlmAspService.QlmServiceSoap.GetNonInstalledOrdersCountExAsync(GetNonInstalledOrdersCountExRequest request) {
            // Channel is the proxy that ClientBase creates. The request passes through with no
            // copying or validation.
            return base.Channel.GetNonInstalledOrdersCountExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> GetNonInstalledOrdersCountExAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            // A null or empty filter is forwarded exactly as given. Nothing is checked on the
            // client side.
            GetNonInstalledOrdersCountExRequest inValue = new GetNonInstalledOrdersCountExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).GetNonInstalledOrdersCountExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckOutForOfflineUsageResponse> QlmAspService.QlmServiceSoap.CheckOutForOfflineUsageAsync(CheckOutForOfflineUsageRequest request) {
            return base.Channel.CheckOutForOfflineUsageAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<CheckOutForOfflineUsageResponse> CheckOutForOfflineUsageAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, System.DateTime offlineExpiryDate) {
            // The expiry date is copied without time-zone conversion, so its DateTimeKind reaches
            // serialization unchanged.
            CheckOutForOfflineUsageRequest inValue = new CheckOutForOfflineUsageRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.offlineExpiryDate = offlineExpiryDate;
            return ((QlmServiceSoap)(this)).CheckOutForOfflineUsageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<LogToAuditTrailResponse> QlmAspService.QlmServiceSoap.LogToAuditTrailAsync(LogToAuditTrailRequest request) {
            // Same forwarding as the other explicit members: the request object goes straight to
            // the channel.
            return base.Channel.LogToAuditTrailAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<LogToAuditTrailResponse> LogToAuditTrailAsync(QlmSoapHeader QlmSoapHeader, string eEventCategory, string eventDescription, string eventOwner, int eventID) {
            // The event ID is copied verbatim, with no range check. Any int value, including zero
            // or a negative number, is sent.
            LogToAuditTrailRequest inValue = new LogToAuditTrailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEventCategory = eEventCategory;
            inValue.eventDescription = eventDescription;
            inValue.eventOwner = eventOwner;
            inValue.eventID = eventID;
            return ((QlmServiceSoap)(this)).LogToAuditTrailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddLicenseSettingsTemplateResponse> QlmAspService.QlmServiceSoap.AddLicenseSettingsTemplateAsync(AddLicenseSettingsTemplateRequest request) {
            return base.Channel.AddLicenseSettingsTemplateAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AddLicenseSettingsTemplateResponse> AddLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, string templateCategory, string licenseInfoXml) {
            // The license info XML travels as a plain string. It is not parsed or checked for
            // well-formedness before sending.
            AddLicenseSettingsTemplateRequest inValue = new AddLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateCategory = templateCategory;
            inValue.licenseInfoXml = licenseInfoXml;
            return ((QlmServiceSoap)(this)).AddLicenseSettingsTemplateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseSettingsTemplateResponse> QlmAspService.QlmServiceSoap.DeleteLicenseSettingsTemplateAsync(DeleteLicenseSettingsTemplateRequest request) {
            return base.Channel.DeleteLicenseSettingsTemplateAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteLicenseSettingsTemplateResponse> DeleteLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID) {
            // Both the name and the numeric ID are always sent. The client does not choose between
            // them, and neither is validated here.
            DeleteLicenseSettingsTemplateRequest inValue = new DeleteLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateID = templateID;
            return ((QlmServiceSoap)(this)).DeleteLicenseSettingsTemplateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseSettingsTemplateResponse> QlmAspService.QlmServiceSoap.UpdateLicenseSettingsTemplateAsync(UpdateLicenseSettingsTemplateRequest request) {
            return base.Channel.UpdateLicenseSettingsTemplateAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateLicenseSettingsTemplateResponse> UpdateLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml) {
            // All five values are copied on every call, and this file has no partial-update form.
            // Compared with the add call, the only extra field is the template ID.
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
