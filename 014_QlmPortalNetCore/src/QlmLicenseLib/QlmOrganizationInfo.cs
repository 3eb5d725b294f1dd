/*
 * Holds an organization's ID, name, notes, domains, contact IDs, user group and
 * license-acquisition flag as plain fields behind get/set properties. The copy constructor copies
 * every field from any IQlmOrganizationInfo and treats a null source as an empty organization.
 * QlmCustomerInfo owns one of these and reads and writes its customer's organization ID through
 * it.
 */
using System;
using System.ComponentModel;
using QlmLicenseLib;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace QlmLicenseLib
{
    /// <summary>
    /// A fixed ProgId and Guid register the class for COM; Serializable lets the runtime serialize
    /// its fields.
    /// </summary>
    [ComVisible(true), ProgId("Bratelor.QlmOrganizationInfo")]
    [Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2")]
    [ToolboxItem(false)]
    [Serializable]
    public class QlmOrganizationInfo : QlmLicenseLib.IQlmOrganizationInfo
    {
        /// <summary>
        /// Starts at -1, not 0, so a default or null-copied instance has ID -1 while the contact
        /// IDs start at 0.
        /// </summary>
        int organizationID = -1;
        string organizationName = null;
        string organizationNotes = null;
        string domains = null;
        int primaryContactID = 0;
        int secondaryContactID = 0;
        string userGroupID = null;
        /// <summary>
        /// Defaults to false, as the strings above default to null.
        /// </summary>
        private bool allowOrganizationUsersToAcquireLicenses;

        //-------------------------------------------------------------------
        public QlmOrganizationInfo()
        {
        }

        //-------------------------------------------------------------------
        public QlmOrganizationInfo(QlmLicenseLib.IQlmOrganizationInfo source)
        {
            // A null source leaves the same state as the default constructor: ID -1, null strings,
            // zero contact IDs and false.
            if (source == null)
            {
                organizationID = -1;
                return;
            }
            // Values are copied into this instance's fields, so later assignments to the source's
            // properties do not reach it.
            organizationID = source.OrganizationID;
            organizationName = source.OrganizationName;
            organizationNotes = source.OrganizationNotes;
            domains = source.Domains;
            primaryContactID = source.PrimaryContactID;
            secondaryContactID = source.SecondaryContactID;
            userGroupID = source.UserGroupID;
            allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
        }

        //-------------------------------------------------------------------
        public int OrganizationID
        {
            get
            {
                return organizationID;
            }
            set
            {
                // No range check: any int, including negatives other than -1, is stored as given.
                organizationID = value;
            }
        }

        //-------------------------------------------------------------------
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

        //-------------------------------------------------------------------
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

        //-------------------------------------------------------------------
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

        //-------------------------------------------------------------------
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

        //-------------------------------------------------------------------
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

        //-------------------------------------------------------------------
        public string Domains
        {
            get
            {
                return domains;
            }
            set
            {
                // Kept as a single string; nothing here splits or checks its format.
                domains = value;
            }
        }

        //-------------------------------------------------------------------
        public bool AllowOrganizationUsersToAcquireLicenses
        {
            get
            {
                return allowOrganizationUsersToAcquireLicenses;
            }
            set
            {
                // A plain flag; nothing in this class acts on it.
                allowOrganizationUsersToAcquireLicenses = value;
            }
        }
    }
}
