using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService;

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[DebuggerStepThrough]
[EditorBrowsable(EditorBrowsableState.Advanced)]
[MessageContract(WrapperName = "CreateActivationKeyWithExpiryDateEx4Response", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class CreateActivationKeyWithExpiryDateEx4Response
{
	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
	public string response;

	public CreateActivationKeyWithExpiryDateEx4Response()
	{
	}

	public CreateActivationKeyWithExpiryDateEx4Response(string response)
	{
		this.response = response;
	}
}
