using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System;

namespace QlmAspService;

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[DebuggerStepThrough]
[EditorBrowsable(EditorBrowsableState.Advanced)]
[MessageContract(WrapperName = "CreateActivationKeyWithExpiryDateEx2", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class CreateActivationKeyWithExpiryDateEx2Request
{
	[MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
	public QlmSoapHeader QlmSoapHeader;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
	public string eEmail;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
	public int productID;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
	public int majorVersion;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 3)]
	public int minorVersion;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 4)]
	public string features;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 5)]
	public int quantity;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 6)]
	public bool useMultipleActivationsKey;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 7)]
	public string qlmVersion;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 8)]
	public string vendor;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 9)]
	public string userData1;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 10)]
	public string affiliateID;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 11)]
	public DateTime expiryDate;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 12)]
	public int expiryDuration;

	public CreateActivationKeyWithExpiryDateEx2Request()
	{
	}

	public CreateActivationKeyWithExpiryDateEx2Request(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
	{
		this.QlmSoapHeader = QlmSoapHeader;
		this.eEmail = eEmail;
		this.productID = productID;
		this.majorVersion = majorVersion;
		this.minorVersion = minorVersion;
		this.features = features;
		this.quantity = quantity;
		this.useMultipleActivationsKey = useMultipleActivationsKey;
		this.qlmVersion = qlmVersion;
		this.vendor = vendor;
		this.userData1 = userData1;
		this.affiliateID = affiliateID;
		this.expiryDate = expiryDate;
		this.expiryDuration = expiryDuration;
	}
}
