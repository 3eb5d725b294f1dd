namespace QlmAspService
{
	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="AddOrganization", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class AddOrganizationRequest
	{
		
		[global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
		public QlmOrganizationInfo organizationInfo;

		public AddOrganizationRequest()
		{
		}
		
		public AddOrganizationRequest(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.organizationInfo = organizationInfo;
		}
	}
	
	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="AddOrganizationResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class AddOrganizationResponse
	{
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
		public string response;

		public AddOrganizationResponse()
		{
		}
		
		public AddOrganizationResponse(string response)
		{
			this.response = response;
		}
	}
	
	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="UpdateOrganization", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class UpdateOrganizationRequest
	{
		
		[global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
		public QlmOrganizationInfo organizationInfo;

		public UpdateOrganizationRequest()
		{
		}
		
		public UpdateOrganizationRequest(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.organizationInfo = organizationInfo;
		}
	}
	
	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="UpdateOrganizationResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class UpdateOrganizationResponse
	{
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
		public string response;

		public UpdateOrganizationResponse()
		{
		}
		
		public UpdateOrganizationResponse(string response)
		{
			this.response = response;
		}
	}
	
	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteOrganization", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class DeleteOrganizationRequest
	{
		
		[global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
		public QlmOrganizationInfo organizationInfo;

		public DeleteOrganizationRequest()
		{
		}
		
		public DeleteOrganizationRequest(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.organizationInfo = organizationInfo;
		}
	}
	
	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="DeleteOrganizationResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class DeleteOrganizationResponse
	{
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
		public string response;

		public DeleteOrganizationResponse()
		{
		}
		
		public DeleteOrganizationResponse(string response)
		{
			this.response = response;
		}
	}
	
	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="GetOrganization", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class GetOrganizationRequest
	{
		
		[global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
		public int organizationID;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
		public string organizationName;

		public GetOrganizationRequest()
		{
		}
		
		public GetOrganizationRequest(QlmSoapHeader QlmSoapHeader, int organizationID, string organizationName)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.organizationID = organizationID;
			this.organizationName = organizationName;
		}
	}
	
	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="GetOrganizationResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class GetOrganizationResponse
	{
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
		public QlmOrganizationInfo organizationInfo;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
		public string response;

		public GetOrganizationResponse()
		{
		}
		
		public GetOrganizationResponse(QlmOrganizationInfo organizationInfo, string response)
		{
			this.organizationInfo = organizationInfo;
			this.response = response;
		}
	}
	
	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="UpdatePrivacyConsent", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class UpdatePrivacyConsentRequest
	{
		
		[global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
		public string eCustomerEmail;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
		public bool consent;

		public UpdatePrivacyConsentRequest()
		{
		}
		
		public UpdatePrivacyConsentRequest(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool consent)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eCustomerEmail = eCustomerEmail;
			this.consent = consent;
		}
	}
	
	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="UpdatePrivacyConsentResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class UpdatePrivacyConsentResponse
	{
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
		public string result;

		public UpdatePrivacyConsentResponse()
		{
		}
		
		public UpdatePrivacyConsentResponse(string result)
		{
			this.result = result;
		}
	}

	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="UpdatePrivacyConsentHttp", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class UpdatePrivacyConsentHttpRequest
	{
		
		[global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;
		
		public UpdatePrivacyConsentHttpRequest()
		{
		}
		
		public UpdatePrivacyConsentHttpRequest(QlmSoapHeader QlmSoapHeader)
		{
			this.QlmSoapHeader = QlmSoapHeader;
		}
	}
	
	[global::System.Diagnostics.DebuggerStepThrough]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="UpdatePrivacyConsentHttpResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
	public class UpdatePrivacyConsentHttpResponse
	{
		
		public UpdatePrivacyConsentHttpResponse()
		{
		}
	}
}
