/*
 * Holds one organization record (ID, name, notes, domains, contact IDs, user group and a
 * license-acquisition flag) as plain properties that COM and .NET callers can read, set or copy
 * from any other IQlmOrganizationInfo.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
   /// <summary>
   /// ComVisible with a fixed ProgId and Guid is how COM clients locate and create this class, so
   /// changing either breaks existing registrations; Serializable lets every field below be
   /// serialized.
   /// </summary>
   [ComVisible(true), Serializable]
   [ProgId("Bratelor.QlmOrganizationInfo"), Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2")]
    [ToolboxItem(false)]
    public class QlmOrganizationInfo : IQlmOrganizationInfo
    {
        private int organizationID;
        private string organizationName;
        private string organizationNotes;
        private string domains;

        private int primaryContactID;
        private int secondaryContactID;
        private string userGroupID;
        private bool allowOrganizationUsersToAcquireLicenses = false;


        /// <summary>
        /// COM creation goes through this public parameterless constructor; organizationID starts
        /// at -1 while the strings stay null, the contact IDs 0 and the flag false.
        /// </summary>
        public QlmOrganizationInfo()
        {
            organizationID = -1;
        }

        /// <summary>
        /// A null source yields the same state as the default constructor; otherwise each interface
        /// property is read once and stored unchecked, so a source with OrganizationID 7 and null
        /// Domains produces a copy holding 7 and null.
        /// </summary>
        public QlmOrganizationInfo(IQlmOrganizationInfo source)
        {
            if (source == null)
                organizationID = -1;
            else
            {
                this.organizationID = source.OrganizationID;
                this.organizationName = source.OrganizationName;
                this.organizationNotes = source.OrganizationNotes;
                this.primaryContactID = source.PrimaryContactID;
                this.secondaryContactID = source.SecondaryContactID;
                this.userGroupID = source.UserGroupID;
                this.domains = source.Domains;
                this.allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
            }
        }

        /// <summary>
        /// Each property below stores and returns its field with no validation, so negative IDs and
        /// null or empty strings pass through unchanged.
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

        /// <summary>
        /// Defaults to false unless it is set here or copied from a source.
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
