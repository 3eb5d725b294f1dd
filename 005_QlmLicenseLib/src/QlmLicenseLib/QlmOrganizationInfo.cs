/*
 * Holds one organization record as a mutable, serializable object that COM clients can also
 * create. The default constructor and the copy constructor from any IQlmOrganizationInfo both
 * start the ID at -1 unless a source supplies one. Every property is a plain get/set over its own
 * field, with no validation or side effects. Callers can therefore fill an instance field by field
 * or clone another implementation in a single step.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// IQlmOrganizationInfo implementation
    /// </summary>
    [Serializable()]
    [ProgId("Bratelor.QlmOrganizationInfo")]
    [Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmOrganizationInfo : IQlmOrganizationInfo
    {
        /// <summary>
        /// Both constructors set this to -1 when there is no source; otherwise it holds whatever
        /// integer is assigned, including zero or negatives.
        /// </summary>
        private int organizationID;
        private string organizationName;
        private string organizationNotes;
        /// <summary>
        /// Kept as one unparsed string, so any list format or separator is left entirely to
        /// callers.
        /// </summary>
        private string domains;
        private int primaryContactID;
        private int secondaryContactID;
        /// <summary>
        /// Unlike the integer contact IDs this is a string, stored and returned as given, including
        /// null.
        /// </summary>
        private string userGroupID;
        private bool allowOrganizationUsersToAcquireLicenses = false;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public QlmOrganizationInfo()
        {
            // Only the ID is set here; the strings stay null, both contact IDs stay 0 and the flag
            // stays false.
            this.organizationID = -1;
        }

        /// <summary>
        /// copy constructor.
        /// </summary>
        /// <param name="source">Source</param>
        public QlmOrganizationInfo(IQlmOrganizationInfo source)
        {
            // A null source gives exactly the same state as the default constructor, so callers
            // can pass a possibly missing record without checking it.
            if (source == null)
            {
                this.organizationID = -1;
            }
            else
            {
                // Each source property is read once and stored. Since every field is an int, a
                // bool or an immutable string, later changes to the source do not show up in this
                // copy.
                this.organizationID = source.OrganizationID;
                this.organizationName = source.OrganizationName;
                this.organizationNotes = source.OrganizationNotes;
                this.primaryContactID = source.PrimaryContactID;
                this.secondaryContactID = source.SecondaryContactID;
                this.domains = source.Domains;
                this.userGroupID = source.UserGroupID;
                // Overwrites the field initializer, so a copied instance takes the source's value
                // rather than false.
                this.allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
            }
        }

        /// <summary>
        /// OrganizationID
        /// </summary>
        /// <returns>Integer</returns>
        public int OrganizationID
        {
            get
            {
                return this.organizationID;
            }

            set
            {
                // Accepts any value without checks, so an ID can be reset to -1 after
                // construction.
                this.organizationID = value;
            }
        }

        /// <summary>
        /// Organization's name
        /// </summary>
        public string OrganizationName
        {
            get
            {
                return this.organizationName;
            }

            set
            {
                this.organizationName = value;
            }
        }

        /// <summary>
        /// Organization's notes
        /// </summary>
        public string OrganizationNotes
        {
            get
            {
                return this.organizationNotes;
            }

            set
            {
                this.organizationNotes = value;
            }
        }

        /// <summary>
        /// Primary Conact ID
        /// </summary>
        public int PrimaryContactID
        {
            get
            {
                return this.primaryContactID;
            }

            set
            {
                this.primaryContactID = value;
            }
        }

        /// <summary>
        /// Secondary Contact ID
        /// </summary>
        public int SecondaryContactID
        {
            get
            {
                return this.secondaryContactID;
            }

            set
            {
                this.secondaryContactID = value;
            }
        }

        /// <summary>
        /// User Group ID
        /// </summary>
        public string UserGroupID
        {
            get
            {
                return this.userGroupID;
            }

            set
            {
                this.userGroupID = value;
            }
        }

        /// <summary>
        /// Domains
        /// </summary>
        public string Domains
        {
            get
            {
                return this.domains;
            }

            set
            {
                this.domains = value;
            }
        }

        /// <summary>
        /// Should this organization's users be allowed to acquire licenses?
        /// </summary>
        public bool AllowOrganizationUsersToAcquireLicenses
        {
            get
            {
                return this.allowOrganizationUsersToAcquireLicenses;
            }

            set
            {
                // A plain assignment with nothing else updated, so the new value only takes effect
                // where other code reads this property.
                this.allowOrganizationUsersToAcquireLicenses = value;
            }
        }
    }
}
