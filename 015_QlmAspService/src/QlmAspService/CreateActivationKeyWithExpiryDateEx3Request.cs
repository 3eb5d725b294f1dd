using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System;

namespace QlmAspService;

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[DebuggerStepThrough]
[EditorBrowsable(EditorBrowsableState.Advanced)]
[MessageContract(WrapperName = "CreateActivationKeyWithExpiryDateEx3", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class CreateActivationKeyWithExpiryDateEx3Request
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
	public int numKeysToCreate;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 6)]
	public int quantity;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 7)]
	public int numFloatingSeats;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 8)]
	public bool useMultipleActivationsKey;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 9)]
	public string qlmVersion;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 10)]
	public string vendor;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 11)]
	public string userData1;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 12)]
	public string affiliateID;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 13)]
	public DateTime expiryDate;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 14)]
	public int expiryDuration;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 15)]
	public bool maintenance;

	[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 16)]
	public bool generic;

	public CreateActivationKeyWithExpiryDateEx3Request()
	{
	}

	public CreateActivationKeyWithExpiryDateEx3Request(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic)
	{
		this.QlmSoapHeader = QlmSoapHeader;
		this.eEmail = eEmail;
		this.productID = productID;
		this.majorVersion = majorVersion;
		this.minorVersion = minorVersion;
		this.features = features;
		this.numKeysToCreate = numKeysToCreate;
		this.quantity = quantity;
		this.numFloatingSeats = numFloatingSeats;
		this.useMultipleActivationsKey = useMultipleActivationsKey;
		this.qlmVersion = qlmVersion;
		this.vendor = vendor;
		this.userData1 = userData1;
		this.affiliateID = affiliateID;
		this.expiryDate = expiryDate;
		this.expiryDuration = expiryDuration;
		this.maintenance = maintenance;
		this.generic = generic;
	}
}
