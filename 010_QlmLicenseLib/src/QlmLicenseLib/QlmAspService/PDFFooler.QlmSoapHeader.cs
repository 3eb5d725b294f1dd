using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace QlmLicenseLib.QlmAspService
{
	[GeneratedCode("wsdl", "4.8.3928.0")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	[Serializable]
	[XmlRoot(Namespace = "http://www.license-service.example/qlmweb", IsNullable = false)]
	[XmlType(Namespace = "http://www.license-service.example/qlmweb")]
	public class QlmSoapHeader : SoapHeader
	{
		public string CultureName
		{
			get
			{
				return this.cultureNameField;
			}
			set
			{
				this.cultureNameField = value;
			}
		}

		public string User
		{
			get
			{
				return this.userField;
			}
			set
			{
				this.userField = value;
			}
		}

		public string Password
		{
			get
			{
				return this.passwordField;
			}
			set
			{
				this.passwordField = value;
			}
		}

		public int UtcOffset
		{
			get
			{
				return this.utcOffsetField;
			}
			set
			{
				this.utcOffsetField = value;
			}
		}

		[XmlAnyAttribute]
		public XmlAttribute[] AnyAttr
		{
			get
			{
				return this.anyAttrField;
			}
			set
			{
				this.anyAttrField = value;
			}
		}

		private string cultureNameField;

		private string userField;

		private string passwordField;

		private int utcOffsetField;

		private XmlAttribute[] anyAttrField;
	}
}
