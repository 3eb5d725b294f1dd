namespace QlmAspService {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetProductPropertiesResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class SetProductPropertiesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;

        /// <remarks/>
        public SetProductPropertiesResponse() {
        }

        /// <remarks/>
        public SetProductPropertiesResponse(string response) {
            this.response = response;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeProductProperties", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class UpgradeProductPropertiesRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eFilter;

        /// <remarks/>
        public UpgradeProductPropertiesRequest() {
        }

        /// <remarks/>
        public UpgradeProductPropertiesRequest(QlmSoapHeader QlmSoapHeader, string eFilter) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeProductPropertiesResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class UpgradeProductPropertiesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;

        /// <remarks/>
        public UpgradeProductPropertiesResponse() {
        }

        /// <remarks/>
        public UpgradeProductPropertiesResponse(string response) {
            this.response = response;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOrder", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class GetOrderRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eFilter;

        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string dataSet;

        /// <remarks/>
        public GetOrderRequest() {
        }

        /// <remarks/>
        public GetOrderRequest(string eFilter, string dataSet) {
            this.eFilter = eFilter;
            this.dataSet = dataSet;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOrderResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class GetOrderResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;

        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;

        /// <remarks/>
        public GetOrderResponse() {
        }

        /// <remarks/>
        public GetOrderResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadEmailTemplates", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class UploadEmailTemplatesRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] emailTemplates;

        /// <remarks/>
        public UploadEmailTemplatesRequest() {
        }

        /// <remarks/>
        public UploadEmailTemplatesRequest(QlmSoapHeader QlmSoapHeader, string eVersion, byte[] emailTemplates) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eVersion = eVersion;
            this.emailTemplates = emailTemplates;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadEmailTemplatesResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class UploadEmailTemplatesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;

        /// <remarks/>
        public UploadEmailTemplatesResponse() {
        }

        /// <remarks/>
        public UploadEmailTemplatesResponse(string result) {
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadEmailTemplates", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class DownloadEmailTemplatesRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] emailTemplates;

        /// <remarks/>
        public DownloadEmailTemplatesRequest() {
        }

        /// <remarks/>
        public DownloadEmailTemplatesRequest(QlmSoapHeader QlmSoapHeader, string eVersion, byte[] emailTemplates) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eVersion = eVersion;
            this.emailTemplates = emailTemplates;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadEmailTemplatesResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class DownloadEmailTemplatesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] emailTemplates;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;

        /// <remarks/>
        public DownloadEmailTemplatesResponse() {
        }

        /// <remarks/>
        public DownloadEmailTemplatesResponse(byte[] emailTemplates, string result) {
            this.emailTemplates = emailTemplates;
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadEmailTemplatesNames", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class DownloadEmailTemplatesNamesRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string emailTemplatesNames;

        /// <remarks/>
        public DownloadEmailTemplatesNamesRequest() {
        }

        /// <remarks/>
        public DownloadEmailTemplatesNamesRequest(QlmSoapHeader QlmSoapHeader, string eVersion, string emailTemplatesNames) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eVersion = eVersion;
            this.emailTemplatesNames = emailTemplatesNames;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadEmailTemplatesNamesResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class DownloadEmailTemplatesNamesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string emailTemplatesNames;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;

        /// <remarks/>
        public DownloadEmailTemplatesNamesResponse() {
        }

        /// <remarks/>
        public DownloadEmailTemplatesNamesResponse(string emailTemplatesNames, string result) {
            this.emailTemplatesNames = emailTemplatesNames;
            this.result = result;
        }
    }
}
