using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService
{
    // CODEGEN: Generating message contract since the operation GetDataSet has multiple (2) return values.
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDataSet", WrapperNamespace = "http://www.license-service.example/qlmweb", IsWrapped = true)]
    public class GetDataSetRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.license-service.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 0)]
        public string eTable;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 1)]
        public string filter;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 2)]
        public string dataSet;
        
        public GetDataSetRequest()
        {
        }
        
        public GetDataSetRequest(QlmSoapHeader QlmSoapHeader, string eTable, string filter, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.filter = filter;
            this.dataSet = dataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDataSetResponse", WrapperNamespace = "http://www.license-service.example/qlmweb", IsWrapped = true)]
    public class GetDataSetResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 1)]
        public string result;
        
        public GetDataSetResponse()
        {
        }
        
        public GetDataSetResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
}
