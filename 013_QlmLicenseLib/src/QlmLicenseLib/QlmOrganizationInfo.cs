/*
 * Holds one organization's record as plain mutable state: eight private fields, each exposed
 * unchanged through a get/set property of IQlmOrganizationInfo. The class is serializable and
 * COM-visible with a fixed ProgId and Guid, so COM clients can create it as well as .NET code. The
 * copy constructor takes any implementation of the interface and copies every property value into
 * a new instance.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [Serializable]
    [ProgId("Bratelor.QlmOrganizationInfo")]
    [Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmOrganizationInfo : IQlmOrganizationInfo
    {
        /// <summary>
        /// Defaults to -1, while the two contact IDs default to 0.
        /// </summary>
        private int organizationID = -1;
        private string organizationName;
        private string organizationNotes;
        private string domains;
        private int primaryContactID;
        private int secondaryContactID;
        private string userGroupID;
        private bool allowOrganizationUsersToAcquireLicenses = false;

        public QlmOrganizationInfo()
        {
        }

        /// <summary>
        /// Copies member by member. The string fields end up holding the same references as the
        /// source, which is harmless because strings are immutable.
        /// </summary>
        public QlmOrganizationInfo(IQlmOrganizationInfo source)
        {
            // A null source is ignored rather than rejected, so the instance keeps its defaults:
            // ID -1, strings null, contact IDs 0 and flag false.
            if (source == null)
            {
                return;
            }

            this.organizationID = source.OrganizationID;
            this.organizationName = source.OrganizationName;
            this.organizationNotes = source.OrganizationNotes;
            this.domains = source.Domains;
            this.primaryContactID = source.PrimaryContactID;
            this.secondaryContactID = source.SecondaryContactID;
            this.userGroupID = source.UserGroupID;
            this.allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
        }

        #region IQlmOrganizationInfo Members

        /// <summary>
        /// None of these accessors validate input, so null, empty or negative values are stored
        /// exactly as given.
        /// </summary>
        public int OrganizationID
        {
            get { return this.organizationID; }
            set { this.organizationID = value; }
        }

        public string OrganizationName
        {
            get { return this.organizationName; }
            set { this.organizationName = value; }
        }

        public string OrganizationNotes
        {
            get { return this.organizationNotes; }
            set { this.organizationNotes = value; }
        }

        public int PrimaryContactID
        {
            get { return this.primaryContactID; }
            set { this.primaryContactID = value; }
        }

        public int SecondaryContactID
        {
            get { return this.secondaryContactID; }
            set { this.secondaryContactID = value; }
        }

        public string UserGroupID
        {
            get { return this.userGroupID; }
            set { this.userGroupID = value; }
        }

        public string Domains
        {
            get { return this.domains; }
            set { this.domains = value; }
        }

        public bool AllowOrganizationUsersToAcquireLicenses
        {
            get { return this.allowOrganizationUsersToAcquireLicenses; }
            set { this.allowOrganizationUsersToAcquireLicenses = value; }
        }

        #endregion
    }
}
