/*
 * Receives the reply to a vendor download as a timestamp, a string payload and a status string.
 * They are read from one wrapper element in the order lastVendorUpdate, eDataSet, result. The
 * class has no header part and does no checking of its own.
 */
namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadVendorsResponse", WrapperNamespace="http://www.license-service.example/qlmweb", IsWrapped=true)]
    public partial class DownloadVendorsResponse {
        
        /// <summary>
        /// This is a non-nullable DateTime, so an instance built with the parameterless constructor
        /// holds DateTime.MinValue here rather than null.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=0)]
        public System.DateTime lastVendorUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=1)]
        public string eDataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=2)]
        public string result;
        
        public DownloadVendorsResponse() {
        }

        public DownloadVendorsResponse(System.DateTime lastVendorUpdate, string eDataSet, string result) {
            this.lastVendorUpdate = lastVendorUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
}
