namespace QlmAspService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadECommerceProvidersResponse> QlmServiceSoap.UploadECommerceProvidersAsync(UploadECommerceProvidersRequest request) {
            return base.Channel.UploadECommerceProvidersAsync(request);
        }
        
        public System.Threading.Tasks.Task<UploadECommerceProvidersResponse> UploadECommerceProvidersAsync(QlmSoapHeader QlmSoapHeader, string eProvidersXml) {
            UploadECommerceProvidersRequest inValue = new UploadECommerceProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProvidersXml = eProvidersXml;
            return ((QlmServiceSoap)(this)).UploadECommerceProvidersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseResponse> QlmServiceSoap.DeleteLicenseAsync(DeleteLicenseRequest request) {
            return base.Channel.DeleteLicenseAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteLicenseResponse> DeleteLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool historyTable) {
            DeleteLicenseRequest inValue = new DeleteLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteLicenseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> QlmServiceSoap.DeleteLicenseFromHistoryTableAsync(DeleteLicenseFromHistoryTableRequest request) {
            return base.Channel.DeleteLicenseFromHistoryTableAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> DeleteLicenseFromHistoryTableAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            DeleteLicenseFromHistoryTableRequest inValue = new DeleteLicenseFromHistoryTableRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> QlmServiceSoap.DeleteLicenseFromHistoryTableExAsync(DeleteLicenseFromHistoryTableExRequest request) {
            return base.Channel.DeleteLicenseFromHistoryTableExAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> DeleteLicenseFromHistoryTableExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, int licenseID) {
            DeleteLicenseFromHistoryTableExRequest inValue = new DeleteLicenseFromHistoryTableExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.licenseID = licenseID;
            return ((QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> QlmServiceSoap.DeleteMultipleActivationsKeyLicenseAsync(DeleteMultipleActivationsKeyLicenseRequest request) {
            return base.Channel.DeleteMultipleActivationsKeyLicenseAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> DeleteMultipleActivationsKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            DeleteMultipleActivationsKeyLicenseRequest inValue = new DeleteMultipleActivationsKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> QlmServiceSoap.DeleteSingleActivationKeyLicenseAsync(DeleteSingleActivationKeyLicenseRequest request) {
            return base.Channel.DeleteSingleActivationKeyLicenseAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> DeleteSingleActivationKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            DeleteSingleActivationKeyLicenseRequest inValue = new DeleteSingleActivationKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteSingleActivationKeyLicenseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseExResponse> QlmServiceSoap.DeleteMultipleActivationsKeyLicenseExAsync(DeleteMultipleActivationsKeyLicenseExRequest request) {
            return base.Channel.DeleteMultipleActivationsKeyLicenseExAsync(request);
        }
    }
}
