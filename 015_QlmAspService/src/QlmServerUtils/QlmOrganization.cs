/*
 * Holds one customer organization's details: IDs, name, contact IDs and emails, user group, notes,
 * allowed email domains and a UI selection flag. Name and new-ID text is trimmed when stored and
 * when read, so ToString, sorting and the converted info all see the trimmed form.
 * CheckDomainMatch tests an email against the comma-separated Domains patterns. DeleteOrganization
 * removes a row through the CustomerOrganizations table adapter, using the connection string held
 * on the shared context. ConvertToQlmOrganizationInfo copies the fields into the license library's
 * info type, and instances sort by name through IComparable.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using QlmLicenseLib;

namespace QlmServerUtils
{
    public class QlmOrganization : QlmLicenseLib.IQlmOrganizationInfo, System.IComparable
    {
        private const string THIS_MODULE = "QlmOrganization";
        #region Internal Variables
        private int organizationID;
        private string organizationNewID;
        private string organizationName;
        private string userGroup;
        private string notes;
        private string domains;
        private bool deleted;
        private string primaryContactEmail;
        private string secondaryContactEmail;
        private bool selected;
        /// <summary>
        /// Contact IDs default to -1 unless the full constructor supplies them.
        /// </summary>
        private int primaryContactID = -1;
        private int secondaryContactID = -1;
        private bool allowOrganizationUsersToAcquireLicenses;
        private string connectionString = string.Empty;

        #endregion

        public QlmOrganization(QlmServerHelper.QlmContext qlmContext)
        {
            // organizationID starts at -1, and every other field keeps its default until it is
            // set.
            organizationID = -1;
            this.qlmContext = qlmContext;
        }

        public QlmOrganization(QlmServerHelper.QlmContext qlmContext, int organizationID, string organizationName, int primaryContactID, int secondaryContactID, string userGroup, string notes, string domains, bool allowOrganizationUsersToAcquireLicenses)
        {
            this.organizationID = organizationID;
            this.organizationName = organizationName;
            this.primaryContactID = primaryContactID;
            this.secondaryContactID = secondaryContactID;
            this.userGroup = userGroup;
            this.notes = notes;
            this.domains = domains;
            this.allowOrganizationUsersToAcquireLicenses = allowOrganizationUsersToAcquireLicenses;
            this.qlmContext = qlmContext;
        }

        // Indicates if this item is selected in the UI's
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public int OrganizationID
        {
            get
            {
                return organizationID;
            }
            set { organizationID = value; }
        }

        public string OrganizationNewID
        {
            get
            {
                if (string.IsNullOrEmpty(organizationNewID))
                {
                    return string.Empty;
                }

                return organizationNewID.Trim();
            }
            set
            {
                // Trim is called on value directly, so assigning null throws; the getter turns
                // null or empty into string.Empty.
                organizationNewID = value.Trim();
            }
        }

        public bool Deleted
        {
            get { return this.deleted; }
            set { this.deleted = value; }
        }

        public string OrganizationName
        {
            get
            {
                if (string.IsNullOrEmpty(organizationName))
                {
                    return string.Empty;
                }

                return organizationName.Trim();
            }
            set
            {
                // Follows the same rule as OrganizationNewID: a null name throws here, while a
                // name that was never set reads back as string.Empty.
                organizationName = value.Trim();
            }
        }

        public override string ToString()
        {
            return OrganizationName;
        }

        public string ConnectionString
        {
            set
            {
                // This property is write-only. The value goes onto the context, which
                // DeleteOrganization reads; with no context the value is dropped.
                if (qlmContext != null)
                {
                    qlmContext.ConnectionString = value;
                }
            }
        }

        public int PrimaryContactID
        {
            get
            {
                return primaryContactID;
            }
            set { primaryContactID = value; }
        }

        public int SecondaryContactID
        {
            get
            {
                return secondaryContactID;
            }
            set { secondaryContactID = value; }
        }

        public string UserGroupID
        {
            get
            {
                return userGroup;
            }
            set { userGroup = value; }
        }
        public string OrganizationNotes
        {
            get
            {
                return notes;
            }
            set { notes = value; }
        }
        public string Domains
        {
            get
            {
                return this.domains;
            }
            set { this.domains = value; }
        }
        public string PrimaryContactEmail
        {
            get { return primaryContactEmail; }
            set { primaryContactEmail = value; }
        }

        public string SecondaryContactEmail
        {
            get { return secondaryContactEmail; }
            set { secondaryContactEmail = value; }
        }

        public bool AllowOrganizationUsersToAcquireLicenses
        {
            get { return allowOrganizationUsersToAcquireLicenses; }
            set { allowOrganizationUsersToAcquireLicenses = value;}
        }


        private QlmServerHelper.QlmContext qlmContext;

        /// <summary>
        /// Deletes by the organizationID argument, not by the instance's own OrganizationID.
        /// Returns true only when the adapter reports at least one affected row.
        /// </summary>
        public bool DeleteOrganization(int organizationID)
        {
            CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter da =
                new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

            // if none, then just use the default connection string
            if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                da.Connection.ConnectionString = this.qlmContext.ConnectionString;
            }

            CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable dt = new CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable();
            return (da.DeleteOrganization(organizationID) > 0);
        }

        #region Methods

        public bool CheckDomainMatch(string email, bool useContactsToMatchDomain)
        {
            bool returnValue = false;
            // Check if the email matches one of the domains of this QlmOrganization
            string domains = this.Domains;
            if (!string.IsNullOrEmpty(domains))
            {
                // Check against the QlmOrganization delimiter list for a match (with possible trailing % characters)
                char[] delims = { ',' };
                // Entries are split only on commas. Empty ones are dropped here, and entries made
                // only of spaces are skipped below after trimming.
                string[] domainList = domains.Split(delims, System.StringSplitOptions.RemoveEmptyEntries);
                // Check for and trim white space
                email = email.Trim();
                foreach (string organizationDomain in domainList)
                {
                    // Regex.Escape leaves % untouched, so % survives escaping and acts as the
                    // wildcard. Other regex characters, such as '.', match only themselves.
                    string organizationDomainPattern = Regex.Escape(organizationDomain.Trim());
                    if (organizationDomainPattern.Length == 0)
                    {
                        continue;
                    }
                    if (organizationDomainPattern.Substring(0, 1) != "%")
                    {
                        organizationDomainPattern = "^" + organizationDomainPattern;
                    }
                    if (!organizationDomainPattern.EndsWith("%"))
                    {
                        organizationDomainPattern = organizationDomainPattern + "$";
                    }
                    // Example: "%@example.com" has no leading anchor, gets "$" added and becomes
                    // ".*@example\.com$", so any address ending in "@example.com" matches.
                    organizationDomainPattern = organizationDomainPattern.Replace("%", ".*");

                    if (Regex.IsMatch(email, organizationDomainPattern, RegexOptions.IgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return returnValue;
        }

        #endregion //Methods

        #region IComparable Members

        public int CompareTo(Object other)
        {
            // Comparer.Default compares the two ToString results using the current culture, so
            // ordering is by trimmed organization name. A null other throws.
            return Comparer.Default.Compare(this.ToString(), other.ToString());
        }
        #endregion

        public QlmLicenseLib.QlmOrganizationInfo ConvertToQlmOrganizationInfo()
        {
            // Only the listed fields are copied; Selected, Deleted, OrganizationNewID and the
            // contact emails are not carried over.
            return new QlmLicenseLib.QlmOrganizationInfo
            {
                PrimaryContactID = PrimaryContactID,
                SecondaryContactID = SecondaryContactID,
                OrganizationName = OrganizationName,
                OrganizationID = OrganizationID,
                OrganizationNotes = OrganizationNotes,
                AllowOrganizationUsersToAcquireLicenses = AllowOrganizationUsersToAcquireLicenses,
                UserGroupID = UserGroupID,
                Domains = Domains            
            };
        }
    }
}
