/*
 * Client-side calls for the license-update and maintenance-plan operations of a SOAP service,
 * built on WCF's ClientBase. Each operation's request-taking method hands its request object
 * straight to base.Channel, and most also get a public overload that packs a soap header and plain
 * arguments into that request object before routing through the interface. A few operations are
 * exposed publicly only in the request-object form. Nothing is stored here beyond the channel that
 * ClientBase owns, so every call is a separate round trip whose result arrives through the
 * returned task.
 */
namespace QlmAspService
{
    using System.Diagnostics.CodeAnalysis;
    using System.Net.Security;
    using System.ServiceModel;
    using System;


    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap
    {

        /// <summary>
        /// Explicit interface member: it can only be reached through a QlmServiceSoap reference,
        /// which is how the overload below calls it. The attribute hides it from ordinary editor
        /// listings.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.IsOperationEnabledResponse> QlmAspService.QlmServiceSoap.IsOperationEnabledAsync(QlmAspService.IsOperationEnabledRequest request)
        {
            // The request goes out unchanged, with no validation or null check here, so whatever
            // the caller set, including a null header, is what the channel serializes.
            return base.Channel.IsOperationEnabledAsync(request);
        }

        /// <summary>
        /// Convenience form that lets callers pass the header and feature value separately instead
        /// of building IsOperationEnabledRequest themselves.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.IsOperationEnabledResponse> IsOperationEnabledAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFeature)
        {
            QlmAspService.IsOperationEnabledRequest inValue = new QlmAspService.IsOperationEnabledRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFeature = eFeature;
            // The cast to the interface is required: explicit members are not visible on the class
            // itself, so a direct call with inValue would not compile.
            return ((QlmAspService.QlmServiceSoap)(this)).IsOperationEnabledAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoResponse> QlmAspService.QlmServiceSoap.UpdateLicenseInfoAsync(QlmAspService.UpdateLicenseInfoRequest request)
        {
            return base.Channel.UpdateLicenseInfoAsync(request);
        }

        /// <summary>
        /// Each argument is copied into the matching request field. Nothing checks that xmlData,
        /// tableName and filter agree with one another.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoResponse> UpdateLicenseInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter)
        {
            QlmAspService.UpdateLicenseInfoRequest inValue = new QlmAspService.UpdateLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.xmlData = xmlData;
            inValue.tableName = tableName;
            inValue.filter = filter;
            // Same interface hop as in IsOperationEnabledAsync, ending at the explicit member
            // above.
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateLicenseInfoAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoExResponse> QlmAspService.QlmServiceSoap.UpdateLicenseInfoExAsync(QlmAspService.UpdateLicenseInfoExRequest request)
        {
            return base.Channel.UpdateLicenseInfoExAsync(request);
        }

        /// <summary>
        /// Same shape as UpdateLicenseInfoAsync, plus qlmVersion, which is set on the request
        /// exactly as passed.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoExResponse> UpdateLicenseInfoExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion)
        {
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
        /// Unlike its neighbours, this method is public and takes a prebuilt request, so callers
        /// must fill UpdateLicenseInfoEx2Request themselves.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.UpdateLicenseInfoEx2Response> UpdateLicenseInfoEx2Async(QlmAspService.UpdateLicenseInfoEx2Request request)
        {
            return base.Channel.UpdateLicenseInfoEx2Async(request);
        }

        /// <summary>
        /// The renewal date comes back wrapped in the response type, not as a bare DateTime.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.GetMaintenancePlanRenewalDateResponse> GetMaintenancePlanRenewalDateAsync(QlmAspService.GetMaintenancePlanRenewalDateRequest request)
        {
            return base.Channel.GetMaintenancePlanRenewalDateAsync(request);
        }

        /// <summary>
        /// Same pass-through as the previous method, using the ByComputerKey request and response
        /// types.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyResponse> GetMaintenancePlanRenewalDateByComputerKeyAsync(QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest request)
        {
            return base.Channel.GetMaintenancePlanRenewalDateByComputerKeyAsync(request);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.SetMaintenancePlanRenewalDateResponse> QlmAspService.QlmServiceSoap.SetMaintenancePlanRenewalDateAsync(QlmAspService.SetMaintenancePlanRenewalDateRequest request)
        {
            return base.Channel.SetMaintenancePlanRenewalDateAsync(request);
        }

        /// <summary>
        /// The DateTime is stored on the request without conversion, so its Kind is whatever the
        /// caller supplied.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.SetMaintenancePlanRenewalDateResponse> SetMaintenancePlanRenewalDateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime maintenanceRenewalDate)
        {
            QlmAspService.SetMaintenancePlanRenewalDateRequest inValue = new QlmAspService.SetMaintenancePlanRenewalDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.maintenanceRenewalDate = maintenanceRenewalDate;
            return ((QlmAspService.QlmServiceSoap)(this)).SetMaintenancePlanRenewalDateAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.CancelMaintenancePlanResponse> QlmAspService.QlmServiceSoap.CancelMaintenancePlanAsync(QlmAspService.CancelMaintenancePlanRequest request)
        {
            return base.Channel.CancelMaintenancePlanAsync(request);
        }

        /// <summary>
        /// Only the header and activation key are sent; no date or filter accompanies the
        /// cancellation.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.CancelMaintenancePlanResponse> CancelMaintenancePlanAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey)
        {
            QlmAspService.CancelMaintenancePlanRequest inValue = new QlmAspService.CancelMaintenancePlanRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmAspService.QlmServiceSoap)(this)).CancelMaintenancePlanAsync(inValue);
        }

        /// <summary>
        /// As an explicit member, this can only be called by casting the client to QlmServiceSoap
        /// and passing a filled CancelMaintenancePlanByFilterRequest.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.CancelMaintenancePlanByFilterResponse> QlmAspService.QlmServiceSoap.CancelMaintenancePlanByFilterAsync(QlmAspService.CancelMaintenancePlanByFilterRequest request)
        {
            return base.Channel.CancelMaintenancePlanByFilterAsync(request);
        }
    }
}
