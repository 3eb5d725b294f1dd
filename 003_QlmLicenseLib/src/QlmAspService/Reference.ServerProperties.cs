namespace QlmAspService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadQueries", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public partial class UploadQueriesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eQueriesXml;
        
        public UploadQueriesRequest() {
        }
        
        public UploadQueriesRequest(QlmSoapHeader QlmSoapHeader, string eQueriesXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eQueriesXml = eQueriesXml;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadServerProperties", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public partial class UploadServerPropertiesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string ePropertiesXml;
        
        public UploadServerPropertiesRequest() {
        }
        
        public UploadServerPropertiesRequest(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePropertiesXml = ePropertiesXml;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadServerPropertiesEx", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public partial class UploadServerPropertiesExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string ePropertiesXml;
        
        public UploadServerPropertiesExRequest() {
        }
        
        public UploadServerPropertiesExRequest(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePropertiesXml = ePropertiesXml;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetServerProperties", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public partial class SetServerPropertiesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string ePropertiesXml;
        
        public SetServerPropertiesRequest() {
        }
        
        public SetServerPropertiesRequest(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePropertiesXml = ePropertiesXml;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetServerProperty", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public partial class SetServerPropertyRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string ePropertyName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string propertyCategory;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string value;
        
        public SetServerPropertyRequest() {
        }
        
        public SetServerPropertyRequest(QlmSoapHeader QlmSoapHeader, string ePropertyName, string propertyCategory, string value) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePropertyName = ePropertyName;
            this.propertyCategory = propertyCategory;
            this.value = value;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    public interface QlmServiceSoapChannel : QlmServiceSoap, System.ServiceModel.IClientChannel {
    }
    
}
