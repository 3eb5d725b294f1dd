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
	public class QlmArguments
	{
		public QlmArgument[] ArgumentList
		{
			get
			{
				return this.argumentListField;
			}
			set
			{
				this.argumentListField = value;
			}
		}

		private QlmArgument[] argumentListField;
	}
}
