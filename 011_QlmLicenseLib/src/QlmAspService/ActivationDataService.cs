#pragma warning disable 1591

namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationLogResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class GetActivationLogResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetActivationLogResponse() {
        }
        
        public GetActivationLogResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivatedSystems", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
	public partial class GetActivatedSystemsRequest
	{
		[System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.license-vendor.example/qlmweb")]
		public QlmAspService.QlmSoapHeader QlmSoapHeader;

		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
		public string eActivationKey;

		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
		public string dataSet;

		public GetActivatedSystemsRequest()
		{
		}

		public GetActivatedSystemsRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string dataSet)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eActivationKey = eActivationKey;
			this.dataSet = dataSet;
		}
	}

	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "GetActivatedSystemsResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
	public partial class GetActivatedSystemsResponse
	{

		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
		public string dataSet;

		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
		public string result;

		public GetActivatedSystemsResponse()
		{
		}

		public GetActivatedSystemsResponse(string dataSet, string result)
		{
			this.dataSet = dataSet;
			this.result = result;
		}
	}
}
