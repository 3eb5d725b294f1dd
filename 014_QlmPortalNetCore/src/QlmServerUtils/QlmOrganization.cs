/*
 * Holds one customer organization's record (name, user-typed ID, contacts, user group, notes and
 * allowed email domains) and exposes it through the organization-info interface. The QlmContext
 * given at construction supplies the connection string for DeleteOrganization and receives values
 * from the ConnectionString setter. CheckDomainMatch decides whether an email belongs to the
 * organization from its domain patterns, CompareTo orders organizations by trimmed name, and
 * ConvertToQlmOrganizationInfo copies some fields into a plain info object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QlmLicenseLib;
using System.Text.RegularExpressions;

namespace QlmServerUtils
{
    public class QlmOrganization: IQlmOrganizationInfo, IComparable
    {

        #region Member variables
        private const string THIS_MODULE = "QlmOrganization";

        private int organizationID;
        private string organizationNewID; // codes the user creates
        private string organizationName;
        /// <summary>
        /// Contact IDs stay at -1 until set; the context-only constructor leaves them at -1 and
        /// also sets organizationID to -1.
        /// </summary>
        private int primaryContactID = -1;
        private int secondaryContactID = -1;
        private string userGroup;
        private string notes;
        private string domains;
        private bool deleted;
        private string primaryContactEmail;
        private string secondaryContactEmail;
        private bool selected;
        private bool allowOrganizationUsersToAcquireLicenses;
        /// <summary>
        /// The object passed to the constructor, not created here; it may be null, which both
        /// DeleteOrganization and the ConnectionString setter check for.
        /// </summary>
        QlmServerHelper.QlmContext qlmContext;

        string connectionString = string.Empty;
        
        #endregion Member variables

        #region Constructors
        public QlmOrganization(QlmServerHelper.QlmContext qlmContext)
        {
            this.organizationID = -1;
            this.qlmContext = qlmContext;
        }
        public QlmOrganization(QlmServerHelper.QlmContext qlmContext, int organizationID, string organizationName,
            int primaryContactID, int secondaryContactID, 
            string userGroup, string notes, string domains, bool allowOrganizationUsersToAcquireLicenses)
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
        #endregion Constructors

        #region Public methods
        /// <summary>
        /// This flag is used to determine if this organization should be included in certain portal operations
        /// </summary>
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
            }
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
        /// <summary>
        /// A null or empty value reads back as an empty string and other values are trimmed, so the
        /// getter never returns null; the setter trims as well, so assigning null throws.
        /// </summary>
        public string OrganizationNewID
        {
            get
            {
                if (string.IsNullOrEmpty(organizationNewID))
                    return string.Empty;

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
                return deleted;
            }
            set
            {
                deleted = value;
            }
        }

        /// <summary>
        /// Follows the same null and trimming rules as OrganizationNewID.
        /// </summary>
        public string OrganizationName
        {
            get
            {
                if (string.IsNullOrEmpty(organizationName))
                    return string.Empty;

                return organizationName.Trim();
            }
            set
            {
                organizationName = value.Trim();
            }
        }
        /// <summary>
        /// Returns the trimmed name, which CompareTo uses as the sort key.
        /// </summary>
        public override string ToString()
        {
            return OrganizationName;
        }
        public string ConnectionString
        {
            // Write-only: the value is stored in the context rather than in this object, and it is
            // dropped when the context is null.
            set
            {
                if (qlmContext != null)
                    qlmContext.ConnectionString = value;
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
                return userGroup; 
            }
            set
            {
                userGroup = value;
            }
        }

        public string OrganizationNotes
        {
            get
            {
                return notes;
            }
            set
            {
                notes = value;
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
                allowOrganizationUsersToAcquireLicenses = value;
            }
        }

        /// <summary>
        /// Deletes by the organizationID argument, not this object's own ID, using the context's
        /// connection string when one is set and the adapter's default otherwise; returns true when
        /// at least one row was affected.
        /// </summary>
        public bool DeleteOrganization(int organizationID)
        {
            CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter customerOrganizationsTableAdapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
            if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                customerOrganizationsTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

            CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable customerOrganizationDataTable = new CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable();

            long i = customerOrganizationsTableAdapter.DeleteOrganization(organizationID);
            
            return (i > 0);

        }

        /// <summary>
        /// Domains is a comma-separated list of patterns in which % is a wildcard and every other
        /// character is literal; a pattern without a leading or trailing % is anchored at that end.
        /// The first pattern to match, ignoring case, returns true, and an empty Domains or no
        /// match gives false.
        /// </summary>
        public bool CheckDomainMatch(string email, bool useContactsToMatchDomain)
        {
            bool matched = false;
            string orgDomains = this.Domains;
            if (!string.IsNullOrEmpty(orgDomains))
            {

                char[] delimiters = new char[] { ',' };
                // RemoveEmptyEntries drops entries between adjacent commas, but entries made only
                // of spaces survive the split and become empty after trimming.
                string[] domains = orgDomains.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                // email must not be null once Domains is non-empty, because it is trimmed here.
                email = email.Trim();

                foreach (string domain in domains)
                {
                    // Escaping first makes dots and other regex characters literal; % is not a
                    // regex metacharacter, so it survives Regex.Escape and is still there for the
                    // replacement below.
                    string s = Regex.Escape(domain.Trim());
                    // A blank entry is skipped, so both Substring calls always have a character
                    // to read.
                    if (s.Length == 0)
                        continue;
                    if (s.Substring(0, 1) != "%")
                        s = "^" + s;
                    if (s.Substring(s.Length - 1, 1) != "%")
                        s = s + "$";
                    s = s.Replace("%", ".*");
                    if (Regex.IsMatch(email, @s, RegexOptions.IgnoreCase))
                        return true;
                }
            }

            return matched;
        }


        /// <summary>
        /// Orders by ToString, the trimmed organization name, using the culture-sensitive string
        /// comparison of Comparer.Default; other must not be null.
        /// </summary>
        public int CompareTo(object other)
        {
            return Comparer.Default.Compare(this.ToString(), other.ToString());
        }
        /// <summary>
        /// Only the listed fields are copied; OrganizationNewID, Deleted, Selected and both contact
        /// emails are not carried over.
        /// </summary>
        public QlmOrganizationInfo ConvertToQlmOrganizationInfo()
        {
            return new QlmOrganizationInfo()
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

        }

        #endregion Public methods
    }
}
