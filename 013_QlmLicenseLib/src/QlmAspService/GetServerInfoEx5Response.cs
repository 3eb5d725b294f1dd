namespace QlmAspService
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ServiceModel;

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetServerInfoEx5Response", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx5Response
    {
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string serverInfoXml;
        
        public GetServerInfoEx5Response()
        {
        }
        
        public GetServerInfoEx5Response(string serverInfoXml)
        {
            this.serverInfoXml = serverInfoXml;
        }
    }
}
