/*
 * A WCF client proxy for the license-deletion and provider-upload operations of the SOAP service.
 * Each operation comes as a pair of members. A public overload takes loose arguments, packs them
 * into a request message, and calls the explicit interface member. That member hands the request
 * to the channel held by ClientBase. No state is kept between calls beyond that channel.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// The attribute marks the request-object form as advanced for editor tooling, so callers
        /// normally see the loose-argument overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadECommerceProvidersResponse> QlmAspService.QlmServiceSoap.UploadECommerceProvidersAsync(UploadECommerceProvidersRequest request) {
            // Returns the channel's task without awaiting it, so faults from the service surface
            // when the caller awaits the result rather than here.
            return base.Channel.UploadECommerceProvidersAsync(request);
        }
        
        /// <summary>
        /// The header and XML string are copied into the request unchanged; null values are not
        /// checked here and go out as they are.
        /// </summary>
        public System.Threading.Tasks.Task<UploadECommerceProvidersResponse> UploadECommerceProvidersAsync(QlmSoapHeader QlmSoapHeader, string eProvidersXml) {
            UploadECommerceProvidersRequest inValue = new UploadECommerceProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProvidersXml = eProvidersXml;
            // The cast is needed to reach the explicit interface member, because the class exposes
            // no public one-argument overload of this name. This routes the call through the
            // channel forwarder above.
            return ((QlmServiceSoap)(this)).UploadECommerceProvidersAsync(inValue);
        }
        
        /// <summary>
        /// Forwards the prepared DeleteLicenseRequest straight to the channel; the public overload
        /// below is the usual entry point.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseResponse> QlmAspService.QlmServiceSoap.DeleteLicenseAsync(DeleteLicenseRequest request) {
            return base.Channel.DeleteLicenseAsync(request);
        }
        
        /// <summary>
        /// Packs the field name, the eFieldValue, and the historyTable flag into one request. The
        /// flag is passed through for the service to interpret; this method does not branch on it.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteLicenseResponse> DeleteLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool historyTable) {
            DeleteLicenseRequest inValue = new DeleteLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteLicenseAsync(inValue);
        }
        
        /// <summary>
        /// Forwards a DeleteLicenseFromHistoryTableRequest to the channel and returns the pending
        /// response task.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> QlmAspService.QlmServiceSoap.DeleteLicenseFromHistoryTableAsync(DeleteLicenseFromHistoryTableRequest request) {
            return base.Channel.DeleteLicenseFromHistoryTableAsync(request);
        }
        
        /// <summary>
        /// Pairs eActivationKey with computerID in one request, so the service receives both values
        /// together in a single call.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> DeleteLicenseFromHistoryTableAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            DeleteLicenseFromHistoryTableRequest inValue = new DeleteLicenseFromHistoryTableRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableAsync(inValue);
        }
        
        /// <summary>
        /// Channel forwarder for the Ex form of the history-table deletion, which carries a
        /// licenseID as well.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> QlmAspService.QlmServiceSoap.DeleteLicenseFromHistoryTableExAsync(DeleteLicenseFromHistoryTableExRequest request) {
            return base.Channel.DeleteLicenseFromHistoryTableExAsync(request);
        }
        
        /// <summary>
        /// Same as DeleteLicenseFromHistoryTableAsync, plus licenseID. An int default of zero is
        /// sent as zero, because nothing here rejects or replaces it.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> DeleteLicenseFromHistoryTableExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, int licenseID) {
            DeleteLicenseFromHistoryTableExRequest inValue = new DeleteLicenseFromHistoryTableExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.licenseID = licenseID;
            return ((QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableExAsync(inValue);
        }
        
        /// <summary>
        /// Forwards the multiple-activations delete request to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> QlmAspService.QlmServiceSoap.DeleteMultipleActivationsKeyLicenseAsync(DeleteMultipleActivationsKeyLicenseRequest request) {
            return base.Channel.DeleteMultipleActivationsKeyLicenseAsync(request);
        }
        
        /// <summary>
        /// Builds its request from the same five fields as the single-activation overload further
        /// down. Only the request and response types differ, and those decide which service
        /// operation the channel invokes.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> DeleteMultipleActivationsKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            DeleteMultipleActivationsKeyLicenseRequest inValue = new DeleteMultipleActivationsKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseAsync(inValue);
        }
        
        /// <summary>
        /// Forwards the single-activation delete request to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> QlmAspService.QlmServiceSoap.DeleteSingleActivationKeyLicenseAsync(DeleteSingleActivationKeyLicenseRequest request) {
            return base.Channel.DeleteSingleActivationKeyLicenseAsync(request);
        }
        
        /// <summary>
        /// Copies the header, the field name and value, computerId, and historyTable into the
        /// request, then goes through the interface cast like the other overloads.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> DeleteSingleActivationKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            DeleteSingleActivationKeyLicenseRequest inValue = new DeleteSingleActivationKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteSingleActivationKeyLicenseAsync(inValue);
        }
        
        /// <summary>
        /// Explicit interface member for the Ex multiple-activations delete. It passes the
        /// already-built request to the channel and returns the channel's task as it is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseExResponse> QlmAspService.QlmServiceSoap.DeleteMultipleActivationsKeyLicenseExAsync(DeleteMultipleActivationsKeyLicenseExRequest request) {
            return base.Channel.DeleteMultipleActivationsKeyLicenseExAsync(request);
        }
    }
}
