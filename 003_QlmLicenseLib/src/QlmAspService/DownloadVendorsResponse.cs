namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DownloadVendorsResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadVendorsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public System.DateTime lastVendorUpdate;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string eDataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
        public string result;

        public DownloadVendorsResponse()
        {
        }

        public DownloadVendorsResponse(System.DateTime lastVendorUpdate, string eDataSet, string result)
        {
            this.lastVendorUpdate = lastVendorUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
}
