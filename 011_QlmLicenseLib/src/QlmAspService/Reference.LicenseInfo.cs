namespace QlmAspService {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseKeyInformationEx", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class GetLicenseKeyInformationExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string computerID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public int extendedInformation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=3)]
        public string dataSet;
        
        public GetLicenseKeyInformationExRequest() {
        }
        
        public GetLicenseKeyInformationExRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, int extendedInformation, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
            this.extendedInformation = extendedInformation;
            this.dataSet = dataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseKeyInformationExResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class GetLicenseKeyInformationExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string result;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetLicenseKeyInformationExResponse" /> class.
        /// </summary>
        public GetLicenseKeyInformationExResponse() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetLicenseKeyInformationExResponse" /> class.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="result">The result.</param>
        public GetLicenseKeyInformationExResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    /// <summary>
    /// Class GetLicenseInfoRequest.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseInfo", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class GetLicenseInfoRequest {
        
        /// <summary>
        /// The qlm soap header
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// The field name
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string fieldName;
        
        /// <summary>
        /// The field operator
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string fieldOperator;
        
        /// <summary>
        /// The field value
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public string fieldValue;
        
        /// <summary>
        /// The history table
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=3)]
        public bool historyTable;
        
        /// <summary>
        /// The data set
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=4)]
        public string dataSet;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="GetLicenseInfoRequest" /> class.
        /// </summary>
        public GetLicenseInfoRequest() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetLicenseInfoRequest" /> class.
        /// </summary>
        /// <param name="QlmSoapHeader">The qlm soap header.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="fieldOperator">The field operator.</param>
        /// <param name="fieldValue">The field value.</param>
        /// <param name="historyTable">if set to <c>true</c> [history table].</param>
        /// <param name="dataSet">The data set.</param>
        public GetLicenseInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string fieldOperator, string fieldValue, bool historyTable, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.fieldName = fieldName;
            this.fieldOperator = fieldOperator;
            this.fieldValue = fieldValue;
            this.historyTable = historyTable;
            this.dataSet = dataSet;
        }
    }

    /// <summary>
    /// Class GetLicenseInfoResponse.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseInfoResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class GetLicenseInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string result;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetLicenseInfoResponse" /> class.
        /// </summary>
        public GetLicenseInfoResponse() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetLicenseInfoResponse" /> class.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="result">The result.</param>
        public GetLicenseInfoResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationLogLicenseInfo", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class GetActivationLogLicenseInfoRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string computerID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public string dataSet;
        
        public GetActivationLogLicenseInfoRequest() {
        }
        
        public GetActivationLogLicenseInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
            this.dataSet = dataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationLogLicenseInfoResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class GetActivationLogLicenseInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetActivationLogLicenseInfoResponse() {
        }
        
        public GetActivationLogLicenseInfoResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAnalyticsInfo", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class GetAnalyticsInfoRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAnalyticsInfoResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class GetAnalyticsInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public QlmAspService.AnalyticsInfo ai;
        
        public GetAnalyticsInfoResponse() {
        }
        
        public GetAnalyticsInfoResponse(QlmAspService.AnalyticsInfo ai) {
            this.ai = ai;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomersInfo", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class GetCustomersInfoRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eFieldName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string fieldOperator;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public string fieldValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=3)]
        public string dataSet;
        
        public GetCustomersInfoRequest() {
        }
        
        public GetCustomersInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldOperator, string fieldValue, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFieldName = eFieldName;
            this.fieldOperator = fieldOperator;
            this.fieldValue = fieldValue;
            this.dataSet = dataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomersInfoResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class GetCustomersInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string result;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetCustomersInfoResponse" /> class.
        /// </summary>
        public GetCustomersInfoResponse() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetCustomersInfoResponse" /> class.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="result">The result.</param>
        public GetCustomersInfoResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
}
