namespace QlmAspService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "10.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QlmSoapHeader", Namespace="http://licenseserver.example/")]
    [System.Xml.Serialization.XmlSerializerFormatAttribute(SupportFaults=true)]
    public partial class QlmSoapHeader : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string UserNameField;
        
        private string PasswordField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public string UserName {
            get {
                return this.UserNameField;
            }
            set {
                this.UserNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Password {
            get {
                return this.PasswordField;
            }
            set {
                this.PasswordField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadServerProperties", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class DownloadServerPropertiesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://licenseserver.example/")]
        public QlmSoapHeader QlmSoapHeader;
        
        public DownloadServerPropertiesRequest() {
        }
        
        public DownloadServerPropertiesRequest(QlmSoapHeader QlmSoapHeader) {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadServerPropertiesResponse", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class DownloadServerPropertiesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public bool DownloadServerPropertiesResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=1)]
        public string eResponse;
        
        public DownloadServerPropertiesResponse() {
        }
        
        public DownloadServerPropertiesResponse(bool DownloadServerPropertiesResult, string eResponse) {
            this.DownloadServerPropertiesResult = DownloadServerPropertiesResult;
            this.eResponse = eResponse;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadProducts", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class UploadProductsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://licenseserver.example/")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string eProductsXml;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=1)]
        public System.DateTime updatedUtcDate;
        
        public UploadProductsRequest() {
        }
        
        public UploadProductsRequest(QlmSoapHeader QlmSoapHeader, string eProductsXml, System.DateTime updatedUtcDate) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eProductsXml = eProductsXml;
            this.updatedUtcDate = updatedUtcDate;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadProductsResponse", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class UploadProductsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string UploadProductsResult;
        
        public UploadProductsResponse() {
        }
        
        public UploadProductsResponse(string UploadProductsResult) {
            this.UploadProductsResult = UploadProductsResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadQueries", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class UploadQueriesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://licenseserver.example/")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string eQueriesXml;
        
        public UploadQueriesRequest() {
        }
        
        public UploadQueriesRequest(QlmSoapHeader QlmSoapHeader, string eQueriesXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eQueriesXml = eQueriesXml;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadQueriesResponse", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class UploadQueriesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string UploadQueriesResult;
        
        public UploadQueriesResponse() {
        }
        
        public UploadQueriesResponse(string UploadQueriesResult) {
            this.UploadQueriesResult = UploadQueriesResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadServerProperties", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class UploadServerPropertiesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://licenseserver.example/")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string ePropertiesXml;
        
        public UploadServerPropertiesRequest() {
        }
        
        public UploadServerPropertiesRequest(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePropertiesXml = ePropertiesXml;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadServerPropertiesResponse", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class UploadServerPropertiesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string UploadServerPropertiesResult;
        
        public UploadServerPropertiesResponse() {
        }
        
        public UploadServerPropertiesResponse(string UploadServerPropertiesResult) {
            this.UploadServerPropertiesResult = UploadServerPropertiesResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadServerPropertiesEx", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class UploadServerPropertiesExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://licenseserver.example/")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string ePropertiesXml;
        
        public UploadServerPropertiesExRequest() {
        }
        
        public UploadServerPropertiesExRequest(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePropertiesXml = ePropertiesXml;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadServerPropertiesExResponse", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class UploadServerPropertiesExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string UploadServerPropertiesExResult;
        
        public UploadServerPropertiesExResponse() {
        }
        
        public UploadServerPropertiesExResponse(string UploadServerPropertiesExResult) {
            this.UploadServerPropertiesExResult = UploadServerPropertiesExResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetServerProperties", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class SetServerPropertiesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://licenseserver.example/")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string ePropertiesXml;
        
        public SetServerPropertiesRequest() {
        }
        
        public SetServerPropertiesRequest(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePropertiesXml = ePropertiesXml;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetServerPropertiesResponse", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class SetServerPropertiesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public bool SetServerPropertiesResult;
        
        public SetServerPropertiesResponse() {
        }
        
        public SetServerPropertiesResponse(bool SetServerPropertiesResult) {
            this.SetServerPropertiesResult = SetServerPropertiesResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetServerProperty", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class SetServerPropertyRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://licenseserver.example/")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string ePropertyName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=1)]
        public string propertyCategory;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=2)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetServerPropertyResponse", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class SetServerPropertyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public bool SetServerPropertyResult;
        
        public SetServerPropertyResponse() {
        }
        
        public SetServerPropertyResponse(bool SetServerPropertyResult) {
            this.SetServerPropertyResult = SetServerPropertyResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadUserAccounts", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class UploadUserAccountsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://licenseserver.example/")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string eUserAccountsXml;
        
        public UploadUserAccountsRequest() {
        }
        
        public UploadUserAccountsRequest(QlmSoapHeader QlmSoapHeader, string eUserAccountsXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eUserAccountsXml = eUserAccountsXml;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadUserAccountsResponse", WrapperNamespace="http://licenseserver.example/", IsWrapped=true)]
    public partial class UploadUserAccountsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://licenseserver.example/", Order=0)]
        public string UploadUserAccountsResult;
        
        public UploadUserAccountsResponse() {
        }
        
        public UploadUserAccountsResponse(string UploadUserAccountsResult) {
            this.UploadUserAccountsResult = UploadUserAccountsResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "10.0.0.0")]
    public interface QlmServiceSoapChannel : QlmServiceSoap, System.ServiceModel.IClientChannel {
    }
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {

        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadProductsResponse> UploadProductsAsync(QlmSoapHeader QlmSoapHeader, string eProductsXml, System.DateTime updatedUtcDate) {
            UploadProductsRequest inValue = new UploadProductsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductsXml = eProductsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadProductsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadQueriesResponse> QlmServiceSoap.UploadQueriesAsync(UploadQueriesRequest request) {
            return base.Channel.UploadQueriesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadQueriesResponse> UploadQueriesAsync(QlmSoapHeader QlmSoapHeader, string eQueriesXml) {
            UploadQueriesRequest inValue = new UploadQueriesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eQueriesXml = eQueriesXml;
            return ((QlmServiceSoap)(this)).UploadQueriesAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadServerPropertiesResponse> DownloadServerPropertiesAsync(DownloadServerPropertiesRequest request) {
            return base.Channel.DownloadServerPropertiesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadServerPropertiesResponse> QlmServiceSoap.UploadServerPropertiesAsync(UploadServerPropertiesRequest request) {
            return base.Channel.UploadServerPropertiesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadServerPropertiesResponse> UploadServerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadServerPropertiesRequest inValue = new UploadServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).UploadServerPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadServerPropertiesExResponse> QlmServiceSoap.UploadServerPropertiesExAsync(UploadServerPropertiesExRequest request) {
            return base.Channel.UploadServerPropertiesExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadServerPropertiesExResponse> UploadServerPropertiesExAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadServerPropertiesExRequest inValue = new UploadServerPropertiesExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).UploadServerPropertiesExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetServerPropertiesResponse> QlmServiceSoap.SetServerPropertiesAsync(SetServerPropertiesRequest request) {
            return base.Channel.SetServerPropertiesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SetServerPropertiesResponse> SetServerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            SetServerPropertiesRequest inValue = new SetServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).SetServerPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetServerPropertyResponse> QlmServiceSoap.SetServerPropertyAsync(SetServerPropertyRequest request) {
            return base.Channel.SetServerPropertyAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SetServerPropertyResponse> SetServerPropertyAsync(QlmSoapHeader QlmSoapHeader, string ePropertyName, string propertyCategory, string value) {
            SetServerPropertyRequest inValue = new SetServerPropertyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertyName = ePropertyName;
            inValue.propertyCategory = propertyCategory;
            inValue.value = value;
            return ((QlmServiceSoap)(this)).SetServerPropertyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadUserAccountsResponse> QlmServiceSoap.UploadUserAccountsAsync(UploadUserAccountsRequest request) {
            return base.Channel.UploadUserAccountsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadUserAccountsResponse> UploadUserAccountsAsync(QlmSoapHeader QlmSoapHeader, string eUserAccountsXml) {
            UploadUserAccountsRequest inValue = new UploadUserAccountsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccountsXml = eUserAccountsXml;
            return ((QlmServiceSoap)(this)).UploadUserAccountsAsync(inValue);
        }
    }
}
