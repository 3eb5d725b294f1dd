namespace QlmAspService {

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetUserDataInActivationLogResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class SetUserDataInActivationLogResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string response;
        
        public SetUserDataInActivationLogResponse() {
        }
        
        public SetUserDataInActivationLogResponse(string response) {
            this.response = response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetProductProperties", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetProductPropertiesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;
        
        public GetProductPropertiesRequest() {
        }
        
        public GetProductPropertiesRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetProductPropertiesResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetProductPropertiesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string productProperties;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public string response;
        
        public GetProductPropertiesResponse() {
        }
        
        public GetProductPropertiesResponse(string productProperties, string response) {
            this.productProperties = productProperties;
            this.response = response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetProductProperties", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class SetProductPropertiesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public string productProperties;
        
        public SetProductPropertiesRequest() {
        }
        
        public SetProductPropertiesRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string productProperties) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.productProperties = productProperties;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetProductPropertiesResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class SetProductPropertiesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string response;
        
        public SetProductPropertiesResponse() {
        }
        
        public SetProductPropertiesResponse(string response) {
            this.response = response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpgradeProductProperties", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class UpgradeProductPropertiesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string eFilter;
        
        public UpgradeProductPropertiesRequest() {
        }
        
        public UpgradeProductPropertiesRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFilter) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpgradeProductPropertiesResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class UpgradeProductPropertiesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string response;
        
        public UpgradeProductPropertiesResponse() {
        }
        
        public UpgradeProductPropertiesResponse(string response) {
            this.response = response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetOrder", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetOrderRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string eFilter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public string dataSet;
        
        public GetOrderRequest() {
        }
        
        public GetOrderRequest(string eFilter, string dataSet) {
            this.eFilter = eFilter;
            this.dataSet = dataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetOrderResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetOrderResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public string result;
        
        public GetOrderResponse() {
        }
        
        public GetOrderResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UploadEmailTemplates", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class UploadEmailTemplatesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string eVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] emailTemplates;
        
        public UploadEmailTemplatesRequest() {
        }
        
        public UploadEmailTemplatesRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eVersion, byte[] emailTemplates) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eVersion = eVersion;
            this.emailTemplates = emailTemplates;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UploadEmailTemplatesResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class UploadEmailTemplatesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string result;
        
        public UploadEmailTemplatesResponse() {
        }
        
        public UploadEmailTemplatesResponse(string result) {
            this.result = result;
        }
    }
}
