namespace QlmAspService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetProductInfo", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public partial class GetProductInfoRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eProductName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public int major;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=3)]
        public int minor;
        
        public GetProductInfoRequest() {
        }
        
        public GetProductInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int major, int minor) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eProductName = eProductName;
            this.productID = productID;
            this.major = major;
            this.minor = minor;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetProductInfoResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public partial class GetProductInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public GetProductInfoResponse() {
        }
        
        public GetProductInfoResponse(string result) {
            this.result = result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateDataSet", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public partial class UpdateDataSetRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] compressedDataSet;
        
        public UpdateDataSetRequest() {
        }
        
        public UpdateDataSetRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.compressedDataSet = compressedDataSet;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateDataSetResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public partial class UpdateDataSetResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string result;

        public UpdateDataSetResponse() {
        }

        public UpdateDataSetResponse(string result) {
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateDataSetEx", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public partial class UpdateDataSetExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] compressedDataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public bool append;
        
        public UpdateDataSetExRequest() {
        }
        
        public UpdateDataSetExRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet, bool append) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.compressedDataSet = compressedDataSet;
            this.append = append;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateDataSetExResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public partial class UpdateDataSetExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public UpdateDataSetExResponse() {
        }
        
        public UpdateDataSetExResponse(string result) {
            this.result = result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetCustomersEmails", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public partial class GetCustomersEmailsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string filter;
        
        public GetCustomersEmailsRequest() {
        }
        
        public GetCustomersEmailsRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, string filter) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.filter = filter;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetCustomersEmailsResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public partial class GetCustomersEmailsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetCustomersEmailsResponse() {
        }
        
        public GetCustomersEmailsResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDashboardInfo", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public partial class GetDashboardInfoRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eCustomSearch;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public int recentOrdersPeriod;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public int upcomingRenewalsPeriod;
        
        public GetDashboardInfoRequest() {
        }
        
        public GetDashboardInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eCustomSearch = eCustomSearch;
            this.recentOrdersPeriod = recentOrdersPeriod;
            this.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDashboardInfoResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public partial class GetDashboardInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public GetDashboardInfoResponse() {
        }
        
        public GetDashboardInfoResponse(string result) {
            this.result = result;
        }
    }
}
