using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService;

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[DebuggerStepThrough]
[EditorBrowsable(EditorBrowsableState.Advanced)]
[MessageContract(WrapperName = "CreateActivationKeyFromArgs", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class CreateActivationKeyFromArgsRequest
{
	[MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
	public QlmSoapHeader QlmSoapHeader;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
	public string eEmail;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
	public QlmArguments qlmArguments;

	public CreateActivationKeyFromArgsRequest()
	{
	}

	public CreateActivationKeyFromArgsRequest(QlmSoapHeader QlmSoapHeader, string eEmail, QlmArguments qlmArguments)
	{
		this.QlmSoapHeader = QlmSoapHeader;
		this.eEmail = eEmail;
		this.qlmArguments = qlmArguments;
	}
}
