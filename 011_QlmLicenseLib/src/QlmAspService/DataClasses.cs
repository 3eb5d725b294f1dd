namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTableDataForBackup", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetTableDataForBackupRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string filter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public int maxRecords;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] compressedDataSet;
        
        public GetTableDataForBackupRequest() {
        }
        
        public GetTableDataForBackupRequest(QlmSoapHeader QlmSoapHeader, string eTable, string filter, int maxRecords, byte[] compressedDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.filter = filter;
            this.maxRecords = maxRecords;
            this.compressedDataSet = compressedDataSet;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTableDataForBackupResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetTableDataForBackupResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] compressedDataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        public GetTableDataForBackupResponse() {
        }
        
        public GetTableDataForBackupResponse(byte[] compressedDataSet, string result) {
            this.compressedDataSet = compressedDataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetFromFeatures", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetDataSetFromFeaturesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eFeatures;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string licenseInfoXml;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string featureOperator;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetFromFeaturesResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetDataSetFromFeaturesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        public GetDataSetFromFeaturesResponse() {
        }
        
        public GetDataSetFromFeaturesResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSet", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetDataSetRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string filter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetDataSetResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        public GetDataSetResponse() {
        }
        
        public GetDataSetResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetEx", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetDataSetExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string filter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public int maxRecords;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetExResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetDataSetExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        public GetDataSetExResponse() {
        }
        
        public GetDataSetExResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetEx2", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetDataSetEx2Request {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string filter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public int maxRecords;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        public string distinctFieldValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=4)]
        public string uniqueIDField;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=5)]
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetEx2Response", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetDataSetEx2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        public GetDataSetEx2Response() {
        }
        
        public GetDataSetEx2Response(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
}
