using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService
{
    // CODEGEN: Generating message contract since the operation GetDataSetFromFeatures has multiple (2) return values.
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDataSetFromFeatures", WrapperNamespace = "http://www.license-service.example/qlmweb", IsWrapped = true)]
    public class GetDataSetFromFeaturesRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.license-service.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 0)]
        public string eFeatures;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 1)]
        public string licenseInfoXml;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 2)]
        public string featureOperator;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 3)]
        public string dataSet;
        
        public GetDataSetFromFeaturesRequest()
        {
        }
        
        public GetDataSetFromFeaturesRequest(QlmSoapHeader QlmSoapHeader, string eFeatures, string licenseInfoXml, string featureOperator, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFeatures = eFeatures;
            this.licenseInfoXml = licenseInfoXml;
            this.featureOperator = featureOperator;
            this.dataSet = dataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDataSetFromFeaturesResponse", WrapperNamespace = "http://www.license-service.example/qlmweb", IsWrapped = true)]
    public class GetDataSetFromFeaturesResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 1)]
        public string result;
        
        public GetDataSetFromFeaturesResponse()
        {
        }
        
        public GetDataSetFromFeaturesResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
}
