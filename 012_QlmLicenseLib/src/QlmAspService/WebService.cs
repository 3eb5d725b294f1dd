using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;
namespace QlmAspService
{
	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[DebuggerStepThrough]
	[MessageContract(WrapperName = "DownloadEmailTemplates", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
	public class DownloadEmailTemplatesRequest
	{
		[MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
		public string eVersion;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
		[XmlElement(DataType = "base64Binary")]
		public byte[] emailTemplates;

		public DownloadEmailTemplatesRequest()
		{
		}

		public DownloadEmailTemplatesRequest(QlmSoapHeader QlmSoapHeader, string eVersion, byte[] emailTemplates)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eVersion = eVersion;
			this.emailTemplates = emailTemplates;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[DebuggerStepThrough]
	[MessageContract(WrapperName = "DownloadEmailTemplatesResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
	public class DownloadEmailTemplatesResponse
	{
		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
		[XmlElement(DataType = "base64Binary")]
		public byte[] emailTemplates;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
		public string result;

		public DownloadEmailTemplatesResponse()
		{
		}

		public DownloadEmailTemplatesResponse(byte[] emailTemplates, string result)
		{
			this.emailTemplates = emailTemplates;
			this.result = result;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[DebuggerStepThrough]
	[MessageContract(WrapperName = "DownloadEmailTemplatesNames", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
	public class DownloadEmailTemplatesNamesRequest
	{
		[MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
		public string eVersion;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
		public string emailTemplatesNames;

		public DownloadEmailTemplatesNamesRequest()
		{
		}

		public DownloadEmailTemplatesNamesRequest(QlmSoapHeader QlmSoapHeader, string eVersion, string emailTemplatesNames)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eVersion = eVersion;
			this.emailTemplatesNames = emailTemplatesNames;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[DebuggerStepThrough]
	[MessageContract(WrapperName = "DownloadEmailTemplatesNamesResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
	public class DownloadEmailTemplatesNamesResponse
	{
		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
		public string emailTemplatesNames;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
		public string result;

		public DownloadEmailTemplatesNamesResponse()
		{
		}

		public DownloadEmailTemplatesNamesResponse(string emailTemplatesNames, string result)
		{
			this.emailTemplatesNames = emailTemplatesNames;
			this.result = result;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	[DebuggerStepThrough]
	[MessageContract(WrapperName = "SendMail", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
	public class SendMailRequest
	{
		[MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
		public string eEmail;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
		public string emailTemplateName;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
		public string activationKey;

		public SendMailRequest()
		{
		}

		public SendMailRequest(QlmSoapHeader QlmSoapHeader, string eEmail, string emailTemplateName, string activationKey)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eEmail = eEmail;
			this.emailTemplateName = emailTemplateName;
			this.activationKey = activationKey;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	[DebuggerStepThrough]
	[MessageContract(WrapperName = "SendMailResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
	public class SendMailResponse
	{
		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
		public string result;

		public SendMailResponse()
		{
		}

		public SendMailResponse(string result)
		{
			this.result = result;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[DebuggerStepThrough]
	[MessageContract(WrapperName = "GetCompressedDataSet", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
	public class GetCompressedDataSetRequest
	{
		[MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
		public string eTable;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
		public string filter;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
		[XmlElement(DataType = "base64Binary")]
		public byte[] compressedDataSet;

		public GetCompressedDataSetRequest()
		{
		}

		public GetCompressedDataSetRequest(QlmSoapHeader QlmSoapHeader, string eTable, string filter, byte[] compressedDataSet)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eTable = eTable;
			this.filter = filter;
			this.compressedDataSet = compressedDataSet;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[DebuggerStepThrough]
	[MessageContract(WrapperName = "GetCompressedDataSetResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
	public class GetCompressedDataSetResponse
	{
		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
		[XmlElement(DataType = "base64Binary")]
		public byte[] compressedDataSet;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
		public string result;

		public GetCompressedDataSetResponse()
		{
		}

		public GetCompressedDataSetResponse(byte[] compressedDataSet, string result)
		{
			this.compressedDataSet = compressedDataSet;
			this.result = result;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[DebuggerStepThrough]
	[MessageContract(WrapperName = "GetCompressedDataSetEx", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
	public class GetCompressedDataSetExRequest
	{
		[MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
		public string eTable;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
		public string filter;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
		public int maxRecords;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 3)]
		[XmlElement(DataType = "base64Binary")]
		public byte[] compressedDataSet;

		public GetCompressedDataSetExRequest()
		{
		}

		public GetCompressedDataSetExRequest(QlmSoapHeader QlmSoapHeader, string eTable, string filter, int maxRecords, byte[] compressedDataSet)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eTable = eTable;
			this.filter = filter;
			this.maxRecords = maxRecords;
			this.compressedDataSet = compressedDataSet;
		}
	}

	[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[DebuggerStepThrough]
	[MessageContract(WrapperName = "GetCompressedDataSetExResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
	public class GetCompressedDataSetExResponse
	{
		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
		[XmlElement(DataType = "base64Binary")]
		public byte[] compressedDataSet;

		[MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
		public string result;

		public GetCompressedDataSetExResponse()
		{
		}

		public GetCompressedDataSetExResponse(byte[] compressedDataSet, string result)
		{
			this.compressedDataSet = compressedDataSet;
			this.result = result;
		}
	}
}
