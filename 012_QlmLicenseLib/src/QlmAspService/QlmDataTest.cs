/*
 * Defines the wrapped SOAP request and response messages that a WCF client uses to call five
 * operations of a licensing web service: key information, field-based license lookup, activation
 * log information, analytics information and customer lookup. Each request class puts its
 * QlmSoapHeader into the SOAP header. Its other fields go, in their declared Order, inside a
 * wrapper element named after the operation. Each response is read from a wrapper named with a
 * Response suffix. The classes hold no logic: parameterless constructors leave fields unset, and
 * full constructors copy arguments one to one. Four responses return a dataSet and result string
 * pair, while the analytics response returns one AnalyticsInfo object.
 */
#nullable enable
namespace QlmAspService
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over this class's constructors instead of into
    /// them. The same attribute is on every class here.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseKeyInformationEx", WrapperNamespace = "http://www.vendorsite.example/qlmweb", IsWrapped = true)]
    public class GetLicenseKeyInformationExRequest
    {

        /// <summary>
        /// MessageHeader places this object in the SOAP envelope header, not in the wrapped body,
        /// so it takes no part in the body Order numbering.
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.vendorsite.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Order fixes each element's position inside the wrapper: eActivationKey is 0, computerID
        /// 1, extendedInformation 2 and dataSet 3. Renumbering changes the sequence written on the
        /// wire.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 1)]
        public string computerID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 2)]
        public int extendedInformation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 3)]
        public string dataSet;
        
        /// <summary>
        /// Leaves the header and all string fields null and extendedInformation at 0, so a caller
        /// must assign them before the message is sent.
        /// </summary>
        public GetLicenseKeyInformationExRequest() {
        }
        
        public GetLicenseKeyInformationExRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, int extendedInformation, string dataSet) {
            // The parameter shares its name with the field, so the this qualifier is what makes
            // this assignment target the field; without it the parameter would be assigned to
            // itself.
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
            this.extendedInformation = extendedInformation;
            this.dataSet = dataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseKeyInformationExResponse", WrapperNamespace = "http://www.vendorsite.example/qlmweb", IsWrapped = true)]
    public class GetLicenseKeyInformationExResponse
    {
        
        /// <summary>
        /// The response wrapper is read as dataSet at Order 0 followed by result at Order 1.
        /// Element names come from these field names, so renaming a field changes what is matched
        /// on receipt.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 1)]
        public string result;
        
        public GetLicenseKeyInformationExResponse() {
        }
        
        /// <summary>
        /// Copies both strings unchanged, so null arguments stay null.
        /// </summary>
        public GetLicenseKeyInformationExResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseInfo", WrapperNamespace = "http://www.vendorsite.example/qlmweb", IsWrapped = true)]
    public class GetLicenseInfoRequest
    {
        
        /// <summary>
        /// As in every request here, the header object goes into the SOAP header rather than the
        /// body.
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.vendorsite.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// The field name, operator and value travel as three separate strings at Order 0, 1 and 2.
        /// This class neither validates nor combines them.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 0)]
        public string fieldName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 1)]
        public string fieldOperator;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 2)]
        public string fieldValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 3)]
        public bool historyTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 4)]
        public string dataSet;
        
        public GetLicenseInfoRequest() {
        }
        
        /// <summary>
        /// Assigns the six arguments to the fields of the same names. The parameter list follows
        /// the same sequence as the body Order, with the header first.
        /// </summary>
        public GetLicenseInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string fieldOperator, string fieldValue, bool historyTable, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.fieldName = fieldName;
            this.fieldOperator = fieldOperator;
            this.fieldValue = fieldValue;
            this.historyTable = historyTable;
            this.dataSet = dataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseInfoResponse", WrapperNamespace = "http://www.vendorsite.example/qlmweb", IsWrapped = true)]
    public class GetLicenseInfoResponse
    {
        
        /// <summary>
        /// Same dataSet and result shape as the other string-returning responses, read from a
        /// GetLicenseInfoResponse wrapper.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 1)]
        public string result;
        
        public GetLicenseInfoResponse() {
        }
        
        public GetLicenseInfoResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetActivationLogLicenseInfo", WrapperNamespace = "http://www.vendorsite.example/qlmweb", IsWrapped = true)]
    public class GetActivationLogLicenseInfoRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.vendorsite.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Compared with GetLicenseKeyInformationExRequest there is no extendedInformation member,
        /// so dataSet moves up to Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 1)]
        public string computerID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 2)]
        public string dataSet;
        
        public GetActivationLogLicenseInfoRequest() {
        }
        
        /// <summary>
        /// The header parameter again shadows the field, which is why this is used on each
        /// assignment.
        /// </summary>
        public GetActivationLogLicenseInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
            this.dataSet = dataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetActivationLogLicenseInfoResponse", WrapperNamespace = "http://www.vendorsite.example/qlmweb", IsWrapped = true)]
    public class GetActivationLogLicenseInfoResponse
    {
        
        /// <summary>
        /// Read from a GetActivationLogLicenseInfoResponse wrapper in the same dataSet then result
        /// order.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 1)]
        public string result;
        
        public GetActivationLogLicenseInfoResponse() {
        }
        
        public GetActivationLogLicenseInfoResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    /// <summary>
    /// This pair also carries EditorBrowsable Advanced, which lets editors configured to hide
    /// advanced members leave it out of completion lists. It has no effect at run time or on the
    /// wire.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetAnalyticsInfo", WrapperNamespace = "http://www.vendorsite.example/qlmweb", IsWrapped = true)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class GetAnalyticsInfoRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.vendorsite.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// This request has no dataSet member; only the key at Order 0 and the computer id at Order
        /// 1 are sent in the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 1)]
        public string computerID;
        
        public GetAnalyticsInfoRequest() {
        }
        
        public GetAnalyticsInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetAnalyticsInfoResponse", WrapperNamespace = "http://www.vendorsite.example/qlmweb", IsWrapped = true)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class GetAnalyticsInfoResponse
    {
        
        /// <summary>
        /// The whole response body is one AnalyticsInfo element named AnalyticsData, serialized
        /// according to AnalyticsInfo's own contract rather than as strings.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 0)]
        public AnalyticsInfo AnalyticsData;
        
        public GetAnalyticsInfoResponse() {
        }
        
        /// <summary>
        /// Stores the given object reference as is; passing null leaves AnalyticsData null.
        /// </summary>
        public GetAnalyticsInfoResponse(AnalyticsInfo ai) {
            this.AnalyticsData = ai;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetCustomersInfo", WrapperNamespace = "http://www.vendorsite.example/qlmweb", IsWrapped = true)]
    public class GetCustomersInfoRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.vendorsite.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// This member is named eFieldName, unlike fieldName in GetLicenseInfoRequest. Since
        /// element names come from field names, the two requests are not interchangeable on the
        /// wire.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 0)]
        public string eFieldName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 1)]
        public string fieldOperator;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 2)]
        public string fieldValue;
        
        /// <summary>
        /// dataSet is last at Order 3, after the three lookup strings.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 3)]
        public string dataSet;
        
        public GetCustomersInfoRequest() {
        }
        
        /// <summary>
        /// Copies the header and four strings into the matching fields with no checks.
        /// </summary>
        public GetCustomersInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldOperator, string fieldValue, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFieldName = eFieldName;
            this.fieldOperator = fieldOperator;
            this.fieldValue = fieldValue;
            this.dataSet = dataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetCustomersInfoResponse", WrapperNamespace = "http://www.vendorsite.example/qlmweb", IsWrapped = true)]
    public class GetCustomersInfoResponse
    {
        
        /// <summary>
        /// Read from a GetCustomersInfoResponse wrapper as dataSet at Order 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendorsite.example/qlmweb", Order = 1)]
        public string result;
        
        public GetCustomersInfoResponse() {
        }
        
        /// <summary>
        /// Like the other string responses, this constructor only copies both values.
        /// </summary>
        public GetCustomersInfoResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
}
