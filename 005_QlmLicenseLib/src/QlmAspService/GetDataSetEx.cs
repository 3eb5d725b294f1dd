using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService
{
    // CODEGEN: Generating message contract since the operation GetDataSetEx has multiple (2) return values.
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDataSetEx", WrapperNamespace = "http://www.license-service.example/qlmweb", IsWrapped = true)]
    public class GetDataSetExRequest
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
        public string dataSet;
        
        public GetDataSetExRequest()
        {
        }
        
        public GetDataSetExRequest(QlmSoapHeader QlmSoapHeader, string eTable, string filter, int maxRecords, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.filter = filter;
            this.maxRecords = maxRecords;
            this.dataSet = dataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDataSetExResponse", WrapperNamespace = "http://www.license-service.example/qlmweb", IsWrapped = true)]
    public class GetDataSetExResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 1)]
        public string result;
        
        public GetDataSetExResponse()
        {
        }
        
        public GetDataSetExResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
}
