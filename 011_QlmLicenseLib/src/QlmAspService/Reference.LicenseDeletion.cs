/*
 * Defines the SOAP request and response messages for the service's license deletion operations,
 * one request and one response class per operation. Each request carries a QlmSoapHeader in the
 * SOAP header and the operation's arguments as body elements in a fixed order. Each response
 * carries a single string named result. The classes have no behaviour: callers fill the public
 * fields, or use the full constructor, and WCF maps them to and from XML wrapped in an element
 * named after the operation.
 */
namespace QlmAspService {
    /// <summary>
    /// Request for DeleteLicense. Because IsWrapped is true, the three body members are written
    /// inside one DeleteLicense element in the service namespace rather than as loose siblings in
    /// the SOAP body.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteLicense", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteLicenseRequest {
        
        /// <summary>
        /// Goes into the SOAP header, not the body, so it sits outside the DeleteLicense wrapper.
        /// The same header type appears on every request in this namespace.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Order fixes the element sequence inside the wrapper: fieldName, then eFieldValue, then
        /// historyTable. Renumbering or reordering changes the XML the server receives, even if the
        /// C# code still compiles.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string fieldName;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string eFieldValue;
        
        /// <summary>
        /// A value type, so an instance built with the empty constructor sends false unless the
        /// caller sets it.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public bool historyTable;

        /// <summary>
        /// Leaves every field at its default (null strings and header, false flag). This lets an
        /// instance be created empty and filled one field at a time.
        /// </summary>
        public DeleteLicenseRequest() {
        }
        
        /// <summary>
        /// Copies each argument into the field of the same name with no checks, so null or empty
        /// strings pass through to the request unchanged.
        /// </summary>
        public DeleteLicenseRequest(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool historyTable) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.fieldName = fieldName;
            this.eFieldValue = eFieldValue;
            this.historyTable = historyTable;
        }
    }
    
    /// <summary>
    /// Reply to DeleteLicense. Its single body member is read from inside a DeleteLicenseResponse
    /// wrapper element.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteLicenseResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteLicenseResponse {
        
        /// <summary>
        /// The whole reply arrives as one string. Any structure inside it is up to the caller to
        /// interpret.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;

        public DeleteLicenseResponse() {
        }
        
        public DeleteLicenseResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// Request for DeleteLicenseFromHistoryTable. It has no field-name or flag parameters: the body
    /// holds only eActivationKey and computerID, in that order.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteLicenseFromHistoryTable", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteLicenseFromHistoryTableRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Element name and position come from this declaration. Renaming the field renames the XML
        /// element, because no Name is given in the attribute.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string computerID;

        public DeleteLicenseFromHistoryTableRequest() {
        }
        
        public DeleteLicenseFromHistoryTableRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
        }
    }
    
    /// <summary>
    /// Reply to DeleteLicenseFromHistoryTable. Like the other responses, it carries only a result
    /// string.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteLicenseFromHistoryTableResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteLicenseFromHistoryTableResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;

        public DeleteLicenseFromHistoryTableResponse() {
        }
        
        public DeleteLicenseFromHistoryTableResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// Request for DeleteLicenseFromHistoryTableEx. It has the same header and first two body
    /// members as DeleteLicenseFromHistoryTableRequest, plus licenseID as the third element.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteLicenseFromHistoryTableEx", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteLicenseFromHistoryTableExRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string computerID;
        
        /// <summary>
        /// An int with no nullable form, so it is always sent. With the empty constructor it goes
        /// out as 0.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public int licenseID;

        public DeleteLicenseFromHistoryTableExRequest() {
        }
        
        public DeleteLicenseFromHistoryTableExRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, int licenseID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
            this.licenseID = licenseID;
        }
    }
    
    /// <summary>
    /// Reply to DeleteLicenseFromHistoryTableEx, wrapped in
    /// DeleteLicenseFromHistoryTableExResponse.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteLicenseFromHistoryTableExResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteLicenseFromHistoryTableExResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;

        public DeleteLicenseFromHistoryTableExResponse() {
        }
        
        public DeleteLicenseFromHistoryTableExResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// Request for DeleteMultipleActivationsKeyLicense. It extends the DeleteLicense shape with
    /// computerId between eFieldValue and historyTable, giving four ordered body members.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteMultipleActivationsKeyLicense", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteMultipleActivationsKeyLicenseRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string fieldName;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string eFieldValue;
        
        /// <summary>
        /// Spelled computerId with a lower-case d, unlike computerID on the history-table requests.
        /// The element name follows the field name, so the two spellings are different XML
        /// elements.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string computerId;
        
        /// <summary>
        /// Order 3 places the flag last. Here it follows computerId, whereas in
        /// DeleteLicenseRequest it is at Order 2.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public bool historyTable;

        public DeleteMultipleActivationsKeyLicenseRequest() {
        }
        
        /// <summary>
        /// Assigns all five values directly, in the same order as the body members.
        /// </summary>
        public DeleteMultipleActivationsKeyLicenseRequest(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.fieldName = fieldName;
            this.eFieldValue = eFieldValue;
            this.computerId = computerId;
            this.historyTable = historyTable;
        }
    }
    
    /// <summary>
    /// Reply to DeleteMultipleActivationsKeyLicense, carrying one result string.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteMultipleActivationsKeyLicenseResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteMultipleActivationsKeyLicenseResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;

        public DeleteMultipleActivationsKeyLicenseResponse() {
        }
        
        public DeleteMultipleActivationsKeyLicenseResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// Request for DeleteSingleActivationKeyLicense. Its header and four body members are laid out
    /// exactly like DeleteMultipleActivationsKeyLicenseRequest; only the wrapper element name
    /// differs, and that name selects the operation.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteSingleActivationKeyLicense", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteSingleActivationKeyLicenseRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string fieldName;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string eFieldValue;
        
        /// <summary>
        /// Uses the same lower-case d spelling as the multiple-activations request, so both
        /// requests send the same element name in this slot.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string computerId;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public bool historyTable;

        public DeleteSingleActivationKeyLicenseRequest() {
        }
        
        /// <summary>
        /// Like the other full constructors, it performs no validation and keeps references to the
        /// strings and header as given.
        /// </summary>
        public DeleteSingleActivationKeyLicenseRequest(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.fieldName = fieldName;
            this.eFieldValue = eFieldValue;
            this.computerId = computerId;
            this.historyTable = historyTable;
        }
    }
    
    /// <summary>
    /// Reply to DeleteSingleActivationKeyLicense, wrapped in
    /// DeleteSingleActivationKeyLicenseResponse.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteSingleActivationKeyLicenseResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteSingleActivationKeyLicenseResponse {
        
        /// <summary>
        /// The only body member. With the empty constructor it stays null until a reply is read
        /// into it.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;

        public DeleteSingleActivationKeyLicenseResponse() {
        }
        
        public DeleteSingleActivationKeyLicenseResponse(string result) {
            this.result = result;
        }
    }
}
