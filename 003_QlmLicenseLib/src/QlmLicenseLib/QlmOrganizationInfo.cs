/*
 * A COM-visible, serializable data holder for an organization record: an ID, name, notes, primary
 * and secondary contact IDs, a user group ID, domains and a flag on acquiring licenses. Each
 * property reads or writes its private field with no checks. The copy constructor reads every
 * value from another IQlmOrganizationInfo, and both constructors fall back to an ID of -1 when
 * there is nothing to copy.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace QlmLicenseLib
{
    /// <summary>
    /// The fixed Guid and ProgId are the identity COM clients use to find this class, so changing
    /// them changes how callers create it.
    /// </summary>
    [ComVisible(true)]
    [ProgId("Bratelor.QlmOrganizationInfo")]
    [ToolboxItem(false)]
    [Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2"), Serializable]
    public class QlmOrganizationInfo : IQlmOrganizationInfo
    {   
        public QlmOrganizationInfo()
        {
            // Only the ID gets -1 here; the other numbers keep their default of 0.
            organizationID = -1;
        }

        public QlmOrganizationInfo(IQlmOrganizationInfo source)
        {
            // A null source leaves the object in the same state as the parameterless constructor.
            if (source == null)
                organizationID = -1;
            else
            {
                // Each value is read once through the interface, so later assignments on the
                // source do not reach this object.
                organizationID = source.OrganizationID;
                organizationName = source.OrganizationName;
                organizationNotes = source.OrganizationNotes;
                primaryContactID = source.PrimaryContactID;
                domains = source.Domains;
                secondaryContactID = source.SecondaryContactID;
                userGroupID = source.UserGroupID;
                allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
            }
        }

        public int OrganizationID
        {
            get { return organizationID; }
            set { organizationID = value; }
        }

        public string OrganizationName
        {
            get { return organizationName; }
            set { organizationName = value; }
        }

        public string OrganizationNotes
        {
            get { return organizationNotes; }
            set { organizationNotes = value; }
        }

        public int PrimaryContactID
        {
            get { return primaryContactID; }
            set { primaryContactID = value; }
        }

        public int SecondaryContactID
        {
            get { return secondaryContactID; }
            set { secondaryContactID = value; }
        }

        public string UserGroupID
        {
            get { return userGroupID; }
            set { userGroupID = value; }
        }

        /// <summary>
        /// Domains is kept as one string and is not split or checked here.
        /// </summary>
        public string Domains
        {
            get { return domains; }
            set { domains = value; }
        }

        public bool AllowOrganizationUsersToAcquireLicenses
        {
            get { return allowOrganizationUsersToAcquireLicenses; }
            set { allowOrganizationUsersToAcquireLicenses = value; }
        }

        private int organizationID;
        private string organizationName;
        private string organizationNotes;
        private string domains;
        private bool allowOrganizationUsersToAcquireLicenses = false;
        private int primaryContactID;
        private int secondaryContactID;
        private string userGroupID;
    }
}
