using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// This class holds information about an organization.
    /// </summary>
    [Serializable]
    [Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    [ProgId("Bratelor.QlmOrganizationInfo")]
    public class QlmOrganizationInfo : IQlmOrganizationInfo
    {
        int organizationID;
        string organizationName;
        string organizationNotes;
        string domains;
        int primaryContactID;
        int secondaryContactID;
        string userGroupID;
        bool allowOrganizationUsersToAcquireLicenses = false;

        /// <summary>
        /// -1 marks an organization that has no ID yet.
        /// </summary>
        public QlmOrganizationInfo()
        {
            organizationID = -1;
        }

        public QlmOrganizationInfo(IQlmOrganizationInfo source)
        {
            // A null source gives the same result as the default constructor, with the ID set to
            // -1.
            if (source == null)
            {
                organizationID = -1;
            }
            else
            {
                this.organizationID = source.OrganizationID;
                this.organizationName = source.OrganizationName;
                this.organizationNotes = source.OrganizationNotes;
                this.domains = source.Domains;
                this.primaryContactID = source.PrimaryContactID;
                this.secondaryContactID = source.SecondaryContactID;
                this.userGroupID = source.UserGroupID;
                // A field-by-field copy from the interface, so any implementation of it can be
                // used as the source.
                this.allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
            }

        }

        /// <summary>
        /// The unique ID of this organization.
        /// </summary>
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
        /// <summary>
        /// The user friendly name for the organization.
        /// </summary>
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
        /// <summary>
        /// Notes for this organization.
        /// </summary>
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
        /// <summary>
        /// The user ID of the primary contact for this organization
        /// </summary>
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
        /// <summary>
        /// The user ID of the secondary contact for this organization
        /// </summary>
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
        /// <summary>
        /// The user group IDs (CSV of numbers) that this organization should be associated with
        /// </summary>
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

        /// <summary>
        /// Whether users associate with this organization can provision their own licenses.
        /// </summary>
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
