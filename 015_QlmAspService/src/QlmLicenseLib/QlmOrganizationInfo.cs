/*
 * Carries an organization's id, name, notes, domains, two contact ids, user group id and a flag
 * for whether its users may acquire licenses, as plain get/set properties behind
 * IQlmOrganizationInfo. It is serializable and exposed to COM under a fixed ProgId and Guid. Both
 * constructors start from an id of -1 unless a source object supplies one.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace QlmLicenseLib
{
    [Serializable]
    [ProgId("Bratelor.QlmOrganizationInfo")]
    [Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2")]
    [ComVisible(true)]
    [System.ComponentModel.ToolboxItem(false)]
    public class QlmOrganizationInfo : IQlmOrganizationInfo
    {
        /// <summary>
        /// Because the class is [Serializable], these fields, not the properties, make up its
        /// serialized state.
        /// </summary>
        private int organizationID;
        private string organizationName;
        private string organizationNotes;
        private string domains;
        private int primaryContactID;
        private int secondaryContactID;
        private string userGroupID;
        private bool allowOrganizationUsersToAcquireLicenses;

        /// <summary>
        /// Starts the id at -1 rather than 0; the other fields keep their defaults of null, 0 and
        /// false.
        /// </summary>
        public QlmOrganizationInfo()
        {
            organizationID = -1;
        }

        /// <summary>
        /// Copies all eight values from any IQlmOrganizationInfo implementation. A null source does
        /// not throw and gives the same state as the parameterless constructor: id -1 and every
        /// other field at its default.
        /// </summary>
        public QlmOrganizationInfo(IQlmOrganizationInfo source)
        {
            if (source == null)
            {
                organizationID = -1;
            }
            else
            {
                organizationID = source.OrganizationID;
                organizationName = source.OrganizationName;
                domains = source.Domains;
                userGroupID = source.UserGroupID;
                allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
                organizationNotes = source.OrganizationNotes;
                secondaryContactID = source.SecondaryContactID;
                primaryContactID = source.PrimaryContactID;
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
    }
}
