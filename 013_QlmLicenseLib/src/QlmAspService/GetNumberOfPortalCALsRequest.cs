namespace QlmAspService
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ServiceModel;

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetNumberOfPortalCALs", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetNumberOfPortalCALsRequest
    {
        
        [MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eRequestor;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public int numberOfPortalCALs;
        
        public GetNumberOfPortalCALsRequest()
        {
        }
        
        public GetNumberOfPortalCALsRequest(QlmSoapHeader QlmSoapHeader, string eRequestor, int numberOfPortalCALs)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequestor = eRequestor;
            this.numberOfPortalCALs = numberOfPortalCALs;
        }
    }
}
