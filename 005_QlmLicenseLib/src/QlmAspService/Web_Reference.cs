/*
 * Defines the request and response message shapes for five service operations named for license,
 * activation-log, analytics, customer-list and single-customer lookups. Each request class carries
 * a QlmSoapHeader sent as a SOAP header, plus query values sent as body elements, and its matching
 * response class holds what comes back. Every contract is wrapped, so the body members travel
 * inside one element named by WrapperName, in the sequence set by each member's Order value. The
 * classes hold no logic and share no state: a caller fills a request, through the full constructor
 * or by setting the public fields after the parameterless one, and then reads the response fields.
 */
namespace QlmAspService {
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseInfo", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetLicenseInfoRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string fieldName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string fieldOperator;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string fieldValue;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        public bool historyTable;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=4)]
        public string dataSet;
        
        /// <remarks/>
        public GetLicenseInfoRequest() {
        }
        
        /// <remarks/>
        public GetLicenseInfoRequest(QlmSoapHeader QlmSoapHeader, string fieldName, string fieldOperator, string fieldValue, bool historyTable, string dataSet) {
            // The full constructor copies each argument into the field of the same name, one to
            // one. The parameterless constructor above leaves the strings null and historyTable
            // false, so a request built that way sends those defaults unless its fields are set
            // afterwards. fieldName, fieldOperator and fieldValue go out as body elements at Order
            // 0, 1 and 2, ahead of historyTable and dataSet.
            this.QlmSoapHeader = QlmSoapHeader;
            this.fieldName = fieldName;
            this.fieldOperator = fieldOperator;
            this.fieldValue = fieldValue;
            // historyTable is the only bool in these contracts; as a value type it has no null
            // state, so it holds false whenever the caller does not set it.
            this.historyTable = historyTable;
            // dataSet is the last body element, at Order 4. The response has its own separate
            // dataSet field, filled from the reply rather than copied from this request.
            this.dataSet = dataSet;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseInfoResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetLicenseInfoResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        /// <remarks/>
        public GetLicenseInfoResponse() {
        }
        
        /// <remarks/>
        public GetLicenseInfoResponse(string dataSet, string result) {
            // Both response members are plain strings read from the reply body, dataSet at Order 0
            // and then result at Order 1. This constructor only assigns them and does no parsing
            // or checking, so it accepts null for either.
            this.dataSet = dataSet;
            // result stays a raw string, so whatever it carries is left for the caller to
            // interpret.
            this.result = result;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationLogLicenseInfo", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetActivationLogLicenseInfoRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eActivationKey;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string computerID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string dataSet;
        
        /// <remarks/>
        public GetActivationLogLicenseInfoRequest() {
        }
        
        /// <remarks/>
        public GetActivationLogLicenseInfoRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string dataSet) {
            // Same header-plus-body layout as the license request, but keyed by eActivationKey and
            // computerID at Order 0 and 1, with dataSet at Order 2 and no flag. Each argument is
            // stored unchanged in its field.
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
            this.dataSet = dataSet;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationLogLicenseInfoResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetActivationLogLicenseInfoResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        /// <remarks/>
        public GetActivationLogLicenseInfoResponse() {
        }
        
        /// <remarks/>
        public GetActivationLogLicenseInfoResponse(string dataSet, string result) {
            // Mirrors the license response: dataSet at Order 0 and result at Order 1, both
            // assigned exactly as given.
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAnalyticsInfo", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetAnalyticsInfoRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eActivationKey;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string computerID;
        
        /// <remarks/>
        public GetAnalyticsInfoRequest() {
        }
        
        /// <remarks/>
        public GetAnalyticsInfoRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            // Unlike the other requests, this one has no dataSet member, so the body holds just
            // eActivationKey and computerID. This class and its response are marked
            // EditorBrowsable Advanced, which lets editors hide them from ordinary member lists
            // without changing how they serialize.
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            // Both arguments go out exactly as passed; nothing here trims, checks or formats them.
            this.computerID = computerID;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAnalyticsInfoResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetAnalyticsInfoResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ai", Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public AnalyticsInfo Analytics;
        
        /// <remarks/>
        public GetAnalyticsInfoResponse() {
        }
        
        /// <remarks/>
        public GetAnalyticsInfoResponse(AnalyticsInfo ai) {
            // The field is named Analytics, but its Name setting makes its body element ai on the
            // wire, and the constructor parameter keeps that wire name. Renaming the field does
            // not change the message, while changing Name changes which reply element is read into
            // it. AnalyticsInfo is the only structured body type here, so the reply element is
            // read as a whole object rather than a string.
            this.Analytics = ai;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomersInfo", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetCustomersInfoRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eFieldName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string fieldOperator;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string fieldValue;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        public string dataSet;
        
        /// <remarks/>
        public GetCustomersInfoRequest() {
        }
        
        /// <remarks/>
        public GetCustomersInfoRequest(QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldOperator, string fieldValue, string dataSet) {
            // The GetCustomersInfo and GetCustomerInfo requests have identical members and
            // constructors. They differ only in WrapperName, which picks the operation element the
            // body is wrapped in, so using the wrong class sends the same values to the other
            // operation.
            this.QlmSoapHeader = QlmSoapHeader;
            // The field-name member here is eFieldName, not fieldName as in the license request.
            // With no Name set, the member name becomes the body element name, so the two
            // spellings are not interchangeable on the wire.
            this.eFieldName = eFieldName;
            this.fieldOperator = fieldOperator;
            this.fieldValue = fieldValue;
            this.dataSet = dataSet;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomersInfoResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetCustomersInfoResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        /// <remarks/>
        public GetCustomersInfoResponse() {
        }
        
        /// <remarks/>
        public GetCustomersInfoResponse(string dataSet, string result) {
            // Same two-string reply shape as the license and activation-log responses, with
            // dataSet ahead of result.
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomerInfo", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetCustomerInfoRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eFieldName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string fieldOperator;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string fieldValue;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        public string dataSet;
        
        /// <remarks/>
        public GetCustomerInfoRequest() {
        }
        
        /// <remarks/>
        public GetCustomerInfoRequest(QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldOperator, string fieldValue, string dataSet) {
            // The fields are assigned in the same order as their Order values, header first. That
            // assignment order has no effect on the message, whose element sequence follows the
            // Order settings alone.
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFieldName = eFieldName;
            this.fieldOperator = fieldOperator;
            this.fieldValue = fieldValue;
            this.dataSet = dataSet;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomerInfoResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetCustomerInfoResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        /// <remarks/>
        public GetCustomerInfoResponse() {
        }
        
        /// <remarks/>
        public GetCustomerInfoResponse(string dataSet, string result) {
            // Like the other responses, this one keeps only what the reply body held and has no
            // link back to the request that produced it.
            this.dataSet = dataSet;
            this.result = result;
        }
    }
}
