/*
 * Forwards license-deletion and e-commerce-provider upload calls to a WCF SOAP channel, one
 * asynchronous operation at a time. Each operation has an explicit QlmServiceSoap implementation
 * that passes a request message straight to base.Channel. All but the last operation here also
 * have a public overload that takes loose arguments, copies them into a new request message and
 * sends it back through the explicit implementation. No method awaits or inspects the result, so
 * the returned Task, and any fault it carries, comes directly from the channel. The only state the
 * calls share is what ClientBase itself holds.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        
        #region QlmServiceSoap.UploadECommerceProvidersAsync
        /// <summary>
        /// Advanced browsability hides this message-shaped member from ordinary IntelliSense
        /// listings so callers see the flattened overload instead; it changes nothing at run time.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadECommerceProvidersResponse> QlmAspService.QlmServiceSoap.UploadECommerceProvidersAsync(UploadECommerceProvidersRequest request) {
            // base.Channel is the proxy ClientBase builds for QlmServiceSoap, and the request is
            // handed on as given, header included.
            return base.Channel.UploadECommerceProvidersAsync(request);
        }
        
        /// <summary>
        /// Both arguments are copied unchanged into a fresh request, so a null header or null XML
        /// string is passed along as null rather than being rejected here.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadECommerceProvidersResponse> UploadECommerceProvidersAsync(QlmSoapHeader QlmSoapHeader, string eProvidersXml) {
            UploadECommerceProvidersRequest inValue = new UploadECommerceProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProvidersXml = eProvidersXml;
            // The cast is required because an explicit interface member cannot be called through a
            // class-typed reference; without it no single-request overload exists on the class and
            // the call would not compile.
            return ((QlmAspService.QlmServiceSoap)(this)).UploadECommerceProvidersAsync(inValue);
        }
        #endregion
        
        #region QlmServiceSoap.DeleteLicenseAsync
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteLicenseResponse> QlmAspService.QlmServiceSoap.DeleteLicenseAsync(DeleteLicenseRequest request) {
            return base.Channel.DeleteLicenseAsync(request);
        }
        
        /// <summary>
        /// Each argument lands in the request field of the same name, so the header travels inside
        /// the message object and every call carries whatever header the caller passes, unchecked.
        /// </summary>
        public global::System.Threading.Tasks.Task<DeleteLicenseResponse> DeleteLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool historyTable) {
            DeleteLicenseRequest inValue = new DeleteLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.historyTable = historyTable;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteLicenseAsync(inValue);
        }
        #endregion
        
        #region QlmServiceSoap.DeleteLicenseFromHistoryTableAsync
        /// <summary>
        /// Hidden from normal listings for the same reason as the other message-shaped members, and
        /// behaves identically: one request in, the channel's Task out.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> QlmAspService.QlmServiceSoap.DeleteLicenseFromHistoryTableAsync(DeleteLicenseFromHistoryTableRequest request) {
            return base.Channel.DeleteLicenseFromHistoryTableAsync(request);
        }
        
        /// <summary>
        /// Only the key, the computer identifier and the header make up the payload for this
        /// operation.
        /// </summary>
        public global::System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> DeleteLicenseFromHistoryTableAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            DeleteLicenseFromHistoryTableRequest inValue = new DeleteLicenseFromHistoryTableRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableAsync(inValue);
        }
        #endregion
        
        #region QlmServiceSoap.DeleteLicenseFromHistoryTableExAsync
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> QlmAspService.QlmServiceSoap.DeleteLicenseFromHistoryTableExAsync(DeleteLicenseFromHistoryTableExRequest request) {
            return base.Channel.DeleteLicenseFromHistoryTableExAsync(request);
        }
        
        /// <summary>
        /// Differs from the overload above only by the extra licenseID, which is copied as is, so
        /// zero or negative values reach the service untouched.
        /// </summary>
        public global::System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> DeleteLicenseFromHistoryTableExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, int licenseID) {
            DeleteLicenseFromHistoryTableExRequest inValue = new DeleteLicenseFromHistoryTableExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.licenseID = licenseID;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableExAsync(inValue);
        }
        #endregion
        
        #region QlmServiceSoap.DeleteMultipleActivationsKeyLicenseAsync
        /// <summary>
        /// The response type is fixed by the interface, so the channel's Task is returned without
        /// conversion.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> QlmAspService.QlmServiceSoap.DeleteMultipleActivationsKeyLicenseAsync(DeleteMultipleActivationsKeyLicenseRequest request) {
            return base.Channel.DeleteMultipleActivationsKeyLicenseAsync(request);
        }
        
        /// <summary>
        /// Shares its exact parameter list with the single-activation overload below; only the
        /// request and response types differ, so calling the wrong one compiles but invokes a
        /// different service operation.
        /// </summary>
        public global::System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> DeleteMultipleActivationsKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            DeleteMultipleActivationsKeyLicenseRequest inValue = new DeleteMultipleActivationsKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseAsync(inValue);
        }
        #endregion
        
        #region QlmServiceSoap.DeleteSingleActivationKeyLicenseAsync
        /// <summary>
        /// Passes the request object straight to the channel, like every explicit member in this
        /// class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> QlmAspService.QlmServiceSoap.DeleteSingleActivationKeyLicenseAsync(DeleteSingleActivationKeyLicenseRequest request) {
            return base.Channel.DeleteSingleActivationKeyLicenseAsync(request);
        }
        
        /// <summary>
        /// Same five fields, same order, as the multiple-activations overload; computerId and
        /// historyTable are copied without any check.
        /// </summary>
        public global::System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> DeleteSingleActivationKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            DeleteSingleActivationKeyLicenseRequest inValue = new DeleteSingleActivationKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteSingleActivationKeyLicenseAsync(inValue);
        }
        #endregion
        
        #region QlmServiceSoap.DeleteMultipleActivationsKeyLicenseExAsync
        /// <summary>
        /// Reachable only through a QlmServiceSoap-typed reference, because explicit
        /// implementations do not appear on the class; the caller must build the request object
        /// itself.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseExResponse> QlmAspService.QlmServiceSoap.DeleteMultipleActivationsKeyLicenseExAsync(DeleteMultipleActivationsKeyLicenseExRequest request) {
            // The request is forwarded unchanged, so every field the caller leaves unset keeps its
            // default value.
            return base.Channel.DeleteMultipleActivationsKeyLicenseExAsync(request);
        }
        #endregion
    }
}
