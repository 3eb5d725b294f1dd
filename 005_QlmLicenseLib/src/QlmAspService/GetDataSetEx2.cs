using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService
{
    // CODEGEN: Generating message contract since the operation GetDataSetEx2 has multiple (2) return values.
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDataSetEx2", WrapperNamespace = "http://www.license-service.example/qlmweb", IsWrapped = true)]
    public class GetDataSetEx2Request
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.license-service.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 0)]
        public string eTable;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 1)]
        public string filter;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 2)]
        public int maxRecords;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 3)]
        public string distinctFieldValue;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 4)]
        public string uniqueIDField;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 5)]
        public string dataSet;
        
        public GetDataSetEx2Request()
        {
        }
        
        public GetDataSetEx2Request(QlmSoapHeader QlmSoapHeader, string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, string dataSet)
        {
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
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDataSetEx2Response", WrapperNamespace = "http://www.license-service.example/qlmweb", IsWrapped = true)]
    public class GetDataSetEx2Response
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 1)]
        public string result;
        
        public GetDataSetEx2Response()
        {
        }
        
        public GetDataSetEx2Response(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
}
