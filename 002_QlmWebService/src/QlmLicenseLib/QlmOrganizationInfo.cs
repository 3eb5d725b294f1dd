/*
 * Holds an organization's ID, name, notes, domains, two contact IDs, user group and whether its
 * users may acquire licenses, visible to COM and marked serializable. An ID of -1 marks an
 * organization without an ID. Both the parameterless constructor and the copy constructor given
 * null set it, and every other field keeps its default. Otherwise the copy constructor copies each
 * of the eight properties from the source interface.
 */
using System;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
	[Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2")]
	[Serializable]
	[ProgId("Bratelor.QlmOrganizationInfo")]
	[ComVisible(true)]
	[System.ComponentModel.ToolboxItem(false)]
	public class QlmOrganizationInfo : IQlmOrganizationInfo
	{
		private int organizationID;

		private string organizationName;

		private string organizationNotes;

		private string domains;

		private int primaryContactID;

		private int secondaryContactID;

		private string userGroupID;

		private bool allowOrganizationUsersToAcquireLicenses;

		public QlmOrganizationInfo()
		{
			// -1 rather than 0 marks the missing ID. A QlmCustomerInfo keeps this value until one
			// of its constructors assigns an organization ID.
			organizationID = -1;
		}

		/// <summary>
		/// Copies values rather than keeping the source, so later changes to the source do not
		/// reach this instance.
		/// </summary>
		public QlmOrganizationInfo(IQlmOrganizationInfo source)
		{
			if (source == null)
			{
				organizationID = -1;
				return;
			}
			organizationID = source.OrganizationID;
			organizationName = source.OrganizationName;
			organizationNotes = source.OrganizationNotes;
			domains = source.Domains;
			primaryContactID = source.PrimaryContactID;
			secondaryContactID = source.SecondaryContactID;
			userGroupID = source.UserGroupID;
			allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
		}

		public int OrganizationID
		{
			get
			{
				return organizationID;
			}
			set
			{
				organizationID = value;
			}
		}

		public string OrganizationName
		{
			get
			{
				return organizationName;
			}
			set
			{
				organizationName = value;
			}
		}

		public string OrganizationNotes
		{
			get
			{
				return organizationNotes;
			}
			set
			{
				organizationNotes = value;
			}
		}

		public int PrimaryContactID
		{
			get
			{
				return primaryContactID;
			}
			set
			{
				primaryContactID = value;
			}
		}

		public int SecondaryContactID
		{
			get
			{
				return secondaryContactID;
			}
			set
			{
				secondaryContactID = value;
			}
		}

		public string UserGroupID
		{
			get
			{
				return userGroupID;
			}
			set
			{
				userGroupID = value;
			}
		}

		public string Domains
		{
			get
			{
				return domains;
			}
			set
			{
				domains = value;
			}
		}

		public bool AllowOrganizationUsersToAcquireLicenses
		{
			get
			{
				return allowOrganizationUsersToAcquireLicenses;
			}
			set
			{
				allowOrganizationUsersToAcquireLicenses = value;
			}
		}
	}
}
