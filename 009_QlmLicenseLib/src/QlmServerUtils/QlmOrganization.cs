/*
 * Holds one customer organization: its ids, name, primary and secondary contacts, user group,
 * notes, allowed email domains and whether its users may acquire licenses. Most members are plain
 * stored values. DeleteOrganization takes its connection string from the context passed at
 * construction, and the ConnectionString setter writes into that same context. CheckDomainMatch
 * decides from Domains whether an email belongs to the organization, ConvertToQlmOrganizationInfo
 * copies the data into the info type, and CompareTo orders organizations by trimmed name.
 */
using System;
using System.Text.RegularExpressions;
using CalneLio;
using QlmServerHelper;
using QlmLicenseLib;

namespace QlmServerUtils
{
    public class QlmOrganization : IQlmOrganizationInfo, IComparable
    {
        string connectionString = string.Empty;
        private const string THIS_MODULE = "QlmOrganization";
        /// <summary>
        /// Starts at -1 with the context-only constructor.
        /// </summary>
        private int organizationID;
        private string organizationNewID;
        private string organizationName;
        /// <summary>
        /// Contact ids stay -1 unless the full constructor or the setters supply them.
        /// </summary>
        private int primaryContactID = -1;
        private int secondaryContactID = -1;
        private string userGroup;
        private string notes;
        private string domains;
        private bool deleted;
        /// <summary>
        /// The contact emails are set only through their properties; neither constructor nor
        /// ConvertToQlmOrganizationInfo touches them.
        /// </summary>
        private string primaryContactEmail;
        private string secondaryContactEmail;
        private bool selected;
        private bool allowOrganizationUsersToAcquireLicenses;
        private QlmContext qlmContext;
        /// <summary>
        /// Leaves every text field null and the ids at -1, though the trimming getters still return
        /// empty strings for the name and new id.
        /// </summary>
        public QlmOrganization(QlmContext qlmContext)
        {
            this.organizationID = -1;
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Does not set the new id, the contact emails, Deleted or Selected.
        /// </summary>
        public QlmOrganization(QlmContext qlmContext, int organizationID, string organizationName, int primaryContactID, int secondaryContactID, string userGroup, string notes, string domains, bool allowOrganizationUsersToAcquireLicenses)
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

        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                this.selected = value;
            }
        }

        public int OrganizationID
        {
            get
            {
                return this.organizationID;
            }
            set
            {
                this.organizationID = value;
            }
        }
        /// <summary>
        /// The getter trims and maps null to empty, so "  ABC " reads back as "ABC". The setter
        /// trims too, so assigning null throws.
        /// </summary>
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
                organizationNewID = value.Trim();
            }
        }

        public bool Deleted
        {
            get
            {
                return this.deleted;
            }
            set
            {
                this.deleted = value;
            }
        }
        /// <summary>
        /// Follows the same trimming rules as OrganizationNewID, and ToString, and so CompareTo,
        /// use this trimmed name.
        /// </summary>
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
                organizationName = value.Trim();
            }
        }
        public override string ToString()
        {
            return OrganizationName;
        }

        /// <summary>
        /// Write-only: it changes the context's connection string and does nothing when there is no
        /// context.
        /// </summary>
        public string ConnectionString
        {
            set
            {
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
            set
            {
                primaryContactID = value;
            }
        }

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
        public string UserGroupID
        {
            get
            {
                return this.userGroup;
            }
            set
            {
                this.userGroup = value;
            }
        }
        public string OrganizationNotes
        {
            get
            {
                return this.notes;
            }
            set
            {
                this.notes = value;
            }
        }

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
        public string PrimaryContactEmail
        {
            get
            {
                return primaryContactEmail;
            }
            set
            {
                primaryContactEmail = value;
            }
        }

        public string SecondaryContactEmail
        {
            get
            {
                return secondaryContactEmail;
            }
            set
            {
                secondaryContactEmail = value;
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
                this.allowOrganizationUsersToAcquireLicenses = value;
            }
        }

        /// <summary>
        /// Deletes by the id passed in, not this object's OrganizationID, and reports success when
        /// at least one row was affected. The adapter keeps its own default connection unless the
        /// context has a non-empty string.
        /// </summary>
        public bool DeleteOrganization(int organizationID)
        {
            bool retValue = false;
            CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter ta = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

            if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                ta.Connection.ConnectionString = qlmContext.ConnectionString;
            }
            CustomerOrganizationsDS.CustomerOrganizationsDataTable dataTable = new CustomerOrganizationsDS.CustomerOrganizationsDataTable();

            retValue = (ta.DeleteOrganization(organizationID) > 0);

            return retValue;
        }

        /// <summary>
        /// Domains are comma-separated patterns where % is a wildcard; unwildcarded ends are
        /// anchored with ^ and $.
        /// </summary>
        public bool CheckDomainMatch(string email, bool useContactsToMatchDomain)
        {
            bool retValue = false;

            // A null or empty Domains list matches no email.
            string domains = Domains;
            if (!String.IsNullOrEmpty(domains))
            {
                string[] domainArray = domains.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // The email is trimmed only once a domain list exists, and a null email then
                // throws.
                email = email.Trim();

                foreach (string domain in domainArray)
                {
                    string testEmail = Regex.Escape(domain.Trim());
                    // An entry that is blank, such as the space after a trailing comma, is skipped.
                    if (testEmail.Length == 0)
                        continue;
                    if (testEmail.Substring(0, 1) != "%")
                    {
                        testEmail = "^" + testEmail;
                    }
                    // Checks the last character, so a trailing % suppresses the appended $.
                    if (testEmail.Substring(testEmail.Length - 1, 1) != "%")
                    {
                        testEmail += "$";
                    }
                    // Other regex characters in the pattern, such as dots, are escaped and match
                    // only themselves.
                    testEmail = testEmail.Replace("%", ".*");

                    // The first entry that matches decides.
                    if (Regex.IsMatch(email, testEmail, RegexOptions.IgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Comparer.Default compares the two names using the current culture, and a null other
        /// throws.
        /// </summary>
        public int CompareTo(object other)
        {
            return System.Collections.Comparer.Default.Compare(this.ToString(), other.ToString());
        }

        /// <summary>
        /// Copies the trimmed name, ids, notes, group, domains and the acquire flag. The new id,
        /// contact emails, Deleted and Selected are not carried over.
        /// </summary>
        public QlmOrganizationInfo ConvertToQlmOrganizationInfo()
        {
            QlmOrganizationInfo qlmOrganizationInfo = new QlmOrganizationInfo()
            {
                PrimaryContactID = this.PrimaryContactID,
                SecondaryContactID = this.SecondaryContactID,
                OrganizationName = this.OrganizationName,
                OrganizationID = this.OrganizationID,
                OrganizationNotes = this.OrganizationNotes,
                AllowOrganizationUsersToAcquireLicenses = this.AllowOrganizationUsersToAcquireLicenses,
                UserGroupID = this.UserGroupID,
                Domains = this.Domains
            };

            return qlmOrganizationInfo;
        }
    }
}
