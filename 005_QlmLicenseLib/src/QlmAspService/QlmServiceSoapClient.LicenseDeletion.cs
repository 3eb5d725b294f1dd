/*
 * Sends license-deletion requests, plus one request that uploads an e-commerce provider XML
 * string, to the remote SOAP service as asynchronous calls. Most operations have two entry points.
 * A public method takes plain arguments and copies them, with the SOAP header, into a request
 * message object. It then casts this instance to the QlmServiceSoap interface to reach an explicit
 * interface implementation, which hands the message to the channel that ClientBase supplies. The
 * returned task comes straight from that channel, so nothing here waits for the reply or inspects
 * its result, and the channel is the only state these methods share.
 */
namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// The Advanced attribute lets editors hide this message-level form from member lists.
        /// Because it is an explicit interface member, code can call it only through a
        /// QlmServiceSoap reference, never through the client type itself.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadECommerceProvidersResponse> QlmServiceSoap.UploadECommerceProvidersAsync(UploadECommerceProvidersRequest request)
        {
            // The request is passed on exactly as received, with no null check or validation, so
            // whatever the caller built is what the channel serializes.
            return base.Channel.UploadECommerceProvidersAsync(request);
        }
        
        /// <summary>
        /// The header goes out inside the request message, next to the XML string, rather than
        /// being set on the client.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadECommerceProvidersResponse> UploadECommerceProvidersAsync(QlmSoapHeader QlmSoapHeader, string eProvidersXml)
        {
            UploadECommerceProvidersRequest inValue = new UploadECommerceProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProvidersXml = eProvidersXml;
            // The cast is required. Explicit interface members are invisible on the class type, so
            // without it no overload would accept the request object and the call would not
            // compile.
            return ((QlmServiceSoap)(this)).UploadECommerceProvidersAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteLicenseResponse> QlmServiceSoap.DeleteLicenseAsync(DeleteLicenseRequest request)
        {
            return base.Channel.DeleteLicenseAsync(request);
        }
        
        /// <summary>
        /// fieldName and eFieldValue are copied unchanged, with no checking or encoding here, and
        /// historyTable is simply carried in the request for the service to act on.
        /// </summary>
        public global::System.Threading.Tasks.Task<DeleteLicenseResponse> DeleteLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool historyTable)
        {
            DeleteLicenseRequest inValue = new DeleteLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteLicenseAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> QlmServiceSoap.DeleteLicenseFromHistoryTableAsync(DeleteLicenseFromHistoryTableRequest request)
        {
            return base.Channel.DeleteLicenseFromHistoryTableAsync(request);
        }
        
        /// <summary>
        /// The activation key and computer ID travel as two separate strings in the request, and
        /// this method neither combines nor checks them.
        /// </summary>
        public global::System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> DeleteLicenseFromHistoryTableAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID)
        {
            DeleteLicenseFromHistoryTableRequest inValue = new DeleteLicenseFromHistoryTableRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> QlmServiceSoap.DeleteLicenseFromHistoryTableExAsync(DeleteLicenseFromHistoryTableExRequest request)
        {
            return base.Channel.DeleteLicenseFromHistoryTableExAsync(request);
        }
        
        /// <summary>
        /// The parameters match the method above, with licenseID added. Being an int, licenseID is
        /// always present in the request, even when it is 0.
        /// </summary>
        public global::System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> DeleteLicenseFromHistoryTableExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, int licenseID)
        {
            DeleteLicenseFromHistoryTableExRequest inValue = new DeleteLicenseFromHistoryTableExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.licenseID = licenseID;
            return ((QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableExAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> QlmServiceSoap.DeleteMultipleActivationsKeyLicenseAsync(DeleteMultipleActivationsKeyLicenseRequest request)
        {
            return base.Channel.DeleteMultipleActivationsKeyLicenseAsync(request);
        }
        
        /// <summary>
        /// The parameter list is identical to DeleteSingleActivationKeyLicenseAsync below. Only the
        /// request type differs, and so does the channel operation it reaches, so mixing up the two
        /// calls still compiles.
        /// </summary>
        public global::System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> DeleteMultipleActivationsKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable)
        {
            DeleteMultipleActivationsKeyLicenseRequest inValue = new DeleteMultipleActivationsKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> QlmServiceSoap.DeleteSingleActivationKeyLicenseAsync(DeleteSingleActivationKeyLicenseRequest request)
        {
            return base.Channel.DeleteSingleActivationKeyLicenseAsync(request);
        }
        
        /// <summary>
        /// Each argument is copied field for field into the request. Passing the header or
        /// computerId as null is not rejected at this point.
        /// </summary>
        public global::System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> DeleteSingleActivationKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable)
        {
            DeleteSingleActivationKeyLicenseRequest inValue = new DeleteSingleActivationKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteSingleActivationKeyLicenseAsync(inValue);
        }
        
        /// <summary>
        /// Like the other explicit members, this one is reachable only after casting the client to
        /// QlmServiceSoap.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseExResponse> QlmServiceSoap.DeleteMultipleActivationsKeyLicenseExAsync(DeleteMultipleActivationsKeyLicenseExRequest request)
        {
            // The channel sends the request and returns its task directly, with no wrapping or
            // error handling in between.
            return base.Channel.DeleteMultipleActivationsKeyLicenseExAsync(request);
        }
    }
}
