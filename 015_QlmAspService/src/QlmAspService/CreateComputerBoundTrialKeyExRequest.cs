using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService;

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[DebuggerStepThrough]
[EditorBrowsable(EditorBrowsableState.Advanced)]
[MessageContract(WrapperName = "CreateComputerBoundTrialKeyEx", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class CreateComputerBoundTrialKeyExRequest
{
	[MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
	public QlmSoapHeader QlmSoapHeader;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
	public string eComputerid;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
	public string computerName;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
	public int productID;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 3)]
	public int majorVersion;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 4)]
	public int minorVersion;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 5)]
	public string email;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 6)]
	public string features;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 7)]
	public string affiliateID;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 8)]
	public string userData1;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 9)]
	public string qlmVersion;

	public CreateComputerBoundTrialKeyExRequest()
	{
	}

	public CreateComputerBoundTrialKeyExRequest(QlmSoapHeader QlmSoapHeader, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion)
	{
		this.QlmSoapHeader = QlmSoapHeader;
		this.eComputerid = eComputerid;
		this.computerName = computerName;
		this.productID = productID;
		this.majorVersion = majorVersion;
		this.minorVersion = minorVersion;
		this.email = email;
		this.features = features;
		this.affiliateID = affiliateID;
		this.userData1 = userData1;
		this.qlmVersion = qlmVersion;
	}
}
