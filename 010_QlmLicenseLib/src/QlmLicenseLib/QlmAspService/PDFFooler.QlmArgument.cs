using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace QlmLicenseLib.QlmAspService
{
	[GeneratedCode("wsdl", "4.8.3928.0")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	[Serializable]
	[XmlType(Namespace = "http://www.license-service.example/qlmweb")]
	public class QlmArgument
	{
		public string Name
		{
			get
			{
				return this.nameField;
			}
			set
			{
				this.nameField = value;
			}
		}

		public string Type
		{
			get
			{
				return this.typeField;
			}
			set
			{
				this.typeField = value;
			}
		}

		public string Value
		{
			get
			{
				return this.valueField;
			}
			set
			{
				this.valueField = value;
			}
		}

		private string nameField;

		private string typeField;

		private string valueField;
	}
}
