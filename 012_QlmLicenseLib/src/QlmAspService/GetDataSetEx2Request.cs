using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;

namespace QlmAspService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetEx2", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetDataSetEx2Request {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string filter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public int maxRecords;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public string distinctFieldValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public string uniqueIDField;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=5)]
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
}
