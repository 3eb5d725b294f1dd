using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;

namespace QlmAspService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTableDataForBackupResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetTableDataForBackupResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] compressedDataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetTableDataForBackupResponse() {
        }
        
        public GetTableDataForBackupResponse(byte[] compressedDataSet, string result) {
            this.compressedDataSet = compressedDataSet;
            this.result = result;
        }
    }
}
