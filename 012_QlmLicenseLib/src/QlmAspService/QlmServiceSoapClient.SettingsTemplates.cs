/*
 * Provides asynchronous client calls for counting non-installed orders, checking a license out for
 * offline use, writing an audit-trail entry, and adding, deleting or updating license settings
 * templates. Operations come in pairs: a public convenience method copies the SOAP header and its
 * arguments into a request object, and an explicit interface implementation hands that request to
 * the WCF channel inherited from ClientBase. The public method reaches the explicit member by
 * casting this to QlmServiceSoap, so its call goes through base.Channel. The returned Task
 * completes with the typed response when the service replies. None of these methods keep state of
 * their own between calls.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {

        /// <summary>
        /// minDate and maxDate are copied as given, so nothing here checks that minDate precedes
        /// maxDate or converts their DateTimeKind.
        /// </summary>
        public System.Threading.Tasks.Task<GetNonInstalledOrdersCountResponse> GetNonInstalledOrdersCountAsync(QlmSoapHeader QlmSoapHeader, ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate) {
            GetNonInstalledOrdersCountRequest inValue = new GetNonInstalledOrdersCountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.licenseModel = licenseModel;
            inValue.minDate = minDate;
            inValue.maxDate = maxDate;
            // The cast is needed because explicit interface members can only be called through the
            // interface type. The class itself has no public overload that takes a single request
            // object.
            return ((QlmServiceSoap)(this)).GetNonInstalledOrdersCountAsync(inValue);
        }

        /// <summary>
        /// The Advanced editor-browsable state hides this member from IntelliSense in editors that
        /// honour it, which points callers to the public overload with separate parameters.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> QlmServiceSoap.GetNonInstalledOrdersCountExAsync(GetNonInstalledOrdersCountExRequest request) {
            // base.Channel is the proxy created by ClientBase, so the request is serialized and
            // sent here. Faults and communication errors come back through the returned Task.
            return base.Channel.GetNonInstalledOrdersCountExAsync(request);
        }

        /// <summary>
        /// eFilter is forwarded as an opaque string; this client neither parses it nor rejects null
        /// or empty values.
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
        /// offlineExpiryDate is sent exactly as passed. Any DateTimeKind conversion is left to WCF
        /// serialization.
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
        /// The category, description, owner and eventID all pass through unchanged, so any range or
        /// format rules for them are applied only by the service.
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
        /// licenseInfoXml travels as a plain string and is not parsed or checked as XML on this
        /// side.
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
        /// The request carries both the template name and templateID. This client does not pick one
        /// over the other, so the caller supplies both.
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
        /// Every field of the template is set on the request, name and id included, whatever the
        /// caller intends to change.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLicenseSettingsTemplateResponse> UpdateLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml) {
            UpdateLicenseSettingsTemplateRequest inValue = new UpdateLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateID = templateID;
            inValue.templateCategory = templateCategory;
            inValue.licenseInfoXml = licenseInfoXml;
            // The task from the explicit member is returned as is, without awaiting, so exceptions
            // surface only when the caller awaits it.
            return ((QlmServiceSoap)(this)).UpdateLicenseSettingsTemplateAsync(inValue);
        }
    }
}
