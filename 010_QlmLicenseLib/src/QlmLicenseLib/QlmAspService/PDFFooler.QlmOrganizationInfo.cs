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
	public class QlmOrganizationInfo
	{
		public int OrganizationID
		{
			get
			{
				return this.organizationIDField;
			}
			set
			{
				this.organizationIDField = value;
			}
		}

		public string OrganizationName
		{
			get
			{
				return this.organizationNameField;
			}
			set
			{
				this.organizationNameField = value;
			}
		}

		public string OrganizationNotes
		{
			get
			{
				return this.organizationNotesField;
			}
			set
			{
				this.organizationNotesField = value;
			}
		}

		public int PrimaryContactID
		{
			get
			{
				return this.primaryContactIDField;
			}
			set
			{
				this.primaryContactIDField = value;
			}
		}

		public int SecondaryContactID
		{
			get
			{
				return this.secondaryContactIDField;
			}
			set
			{
				this.secondaryContactIDField = value;
			}
		}

		public string UserGroupID
		{
			get
			{
				return this.userGroupIDField;
			}
			set
			{
				this.userGroupIDField = value;
			}
		}

		public string Domains
		{
			get
			{
				return this.domainsField;
			}
			set
			{
				this.domainsField = value;
			}
		}

		public bool AllowOrganizationUsersToAcquireLicenses
		{
			get
			{
				return this.allowOrganizationUsersToAcquireLicensesField;
			}
			set
			{
				this.allowOrganizationUsersToAcquireLicensesField = value;
			}
		}

		private int organizationIDField;

		private string organizationNameField;

		private string organizationNotesField;

		private int primaryContactIDField;

		private int secondaryContactIDField;

		private string userGroupIDField;

		private string domainsField;

		private bool allowOrganizationUsersToAcquireLicensesField;
	}
}
