using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;

namespace QlmAspService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetFromFeatures", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetDataSetFromFeaturesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eFeatures;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string licenseInfoXml;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public string featureOperator;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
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
}
