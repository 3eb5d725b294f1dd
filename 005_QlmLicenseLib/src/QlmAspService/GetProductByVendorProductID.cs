using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService
{
    // CODEGEN: Generating message contract since the operation GetProductByVendorProductID has multiple (4) return values.
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetProductByVendorProductID", WrapperNamespace = "http://www.license-service.example/qlmweb", IsWrapped = true)]
    public class GetProductByVendorProductIDRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.license-service.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 0)]
        public string vendorProductID;
        
        public GetProductByVendorProductIDRequest()
        {
        }
        
        public GetProductByVendorProductIDRequest(QlmSoapHeader QlmSoapHeader, string vendorProductID)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.vendorProductID = vendorProductID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetProductByVendorProductIDResponse", WrapperNamespace = "http://www.license-service.example/qlmweb", IsWrapped = true)]
    public class GetProductByVendorProductIDResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 0)]
        public int productID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 1)]
        public int major;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 2)]
        public int minor;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-service.example/qlmweb", Order = 3)]
        public string result;
        
        public GetProductByVendorProductIDResponse()
        {
        }
        
        public GetProductByVendorProductIDResponse(int productID, int major, int minor, string result)
        {
            this.productID = productID;
            this.major = major;
            this.minor = minor;
            this.result = result;
        }
    }
}
