namespace QlmAspService {
    using System.Diagnostics;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetDataSetFromFeatures", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetDataSetFromFeaturesRequest {
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eFeatures;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string licenseInfoXml;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string featureOperator;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public string dataSet;

        public GetDataSetFromFeaturesRequest() {
        }

        public GetDataSetFromFeaturesRequest(QlmSoapHeader QlmSoapHeader, string eFeatures, string licenseInfoXml, string featureOperator, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFeatures = eFeatures;
            this.licenseInfoXml = licenseInfoXml;
            this.featureOperator = featureOperator;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetDataSetFromFeaturesResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetDataSetFromFeaturesResponse {
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;

        public GetDataSetFromFeaturesResponse() {
        }

        public GetDataSetFromFeaturesResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetDataSet", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetDataSetRequest {
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eTable;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string filter;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string dataSet;

        public GetDataSetRequest() {
        }

        public GetDataSetRequest(QlmSoapHeader QlmSoapHeader, string eTable, string filter, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.filter = filter;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetDataSetResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetDataSetResponse {
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;

        public GetDataSetResponse() {
        }

        public GetDataSetResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetDataSetEx", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetDataSetExRequest {
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eTable;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string filter;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public int maxRecords;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public string dataSet;

        public GetDataSetExRequest() {
        }

        public GetDataSetExRequest(QlmSoapHeader QlmSoapHeader, string eTable, string filter, int maxRecords, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.filter = filter;
            this.maxRecords = maxRecords;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetDataSetExResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetDataSetExResponse {
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;

        public GetDataSetExResponse() {
        }

        public GetDataSetExResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetDataSetEx2", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetDataSetEx2Request {
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eTable;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string filter;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public int maxRecords;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public string distinctFieldValue;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
        public string uniqueIDField;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
        public string dataSet;

        public GetDataSetEx2Request() {
        }

        public GetDataSetEx2Request(QlmSoapHeader QlmSoapHeader, string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.filter = filter;
            this.maxRecords = maxRecords;
            this.distinctFieldValue = distinctFieldValue;
            this.uniqueIDField = uniqueIDField;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetDataSetEx2Response", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetDataSetEx2Response {
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;

        public GetDataSetEx2Response() {
        }

        public GetDataSetEx2Response(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetProductByVendorProductID", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetProductByVendorProductIDRequest {
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string vendorProductID;

        public GetProductByVendorProductIDRequest() {
        }

        public GetProductByVendorProductIDRequest(QlmSoapHeader QlmSoapHeader, string vendorProductID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.vendorProductID = vendorProductID;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="GetProductByVendorProductIDResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetProductByVendorProductIDResponse {
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public int productID;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public int major;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public int minor;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public string result;

        public GetProductByVendorProductIDResponse() {
        }

        public GetProductByVendorProductIDResponse(int productID, int major, int minor, string result) {
            this.productID = productID;
            this.major = major;
            this.minor = minor;
            this.result = result;
        }
    }
}
