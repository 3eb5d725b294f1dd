/*
 * Holds one customer organization's record in memory, implementing IQlmOrganizationInfo, with a
 * QlmContext whose connection string DeleteOrganization uses to reach the database. Name and
 * new-ID values are trimmed on the way in and out, and ToString and CompareTo both rely on the
 * trimmed name, so sorting orders organizations by name. CheckDomainMatch tests an email against
 * the comma-separated Domains patterns, and ConvertToQlmOrganizationInfo copies most fields into a
 * QlmOrganizationInfo.
 */
using QlmCommonLib.Utilities;
using QlmLicenseLib;
using CalneLio;
using System;
using System.Text.RegularExpressions;

namespace QlmServerUtils
{
    public class QlmOrganization : IQlmOrganizationInfo, IComparable
    {
        #region Initialization

        private const String THIS_MODULE = "QlmOrganization";

        private int organizationID;
        private String organizationNewID;
        private string organizationName;
        /// <summary>
        /// Both contact IDs start at -1, and the one-argument constructor leaves them there.
        /// </summary>
        private int primaryContactID = -1;
        private int secondaryContactID = -1;
        private string userGroup;
        private string notes;
        private string domains;
        private Boolean deleted;

        private string primaryContactEmail;
        private string secondaryContactEmail;
        private Boolean selected;
        private bool allowOrganizationUsersToAcquireLicenses;

        /// <summary>
        /// May be null; DeleteOrganization and the ConnectionString setter check for that before
        /// reading or writing its connection string.
        /// </summary>
        private QlmServerHelper.QlmContext qlmContext = null;
        private String connectionString = string.Empty;

        /// <summary>
        /// Creates an organization with ID -1 and only the context set.
        /// </summary>
        public QlmOrganization(QlmServerHelper.QlmContext qlmContext)
        {
            this.organizationID = -1;
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Sets the stored fields but not OrganizationNewID, Deleted, Selected or the two contact
        /// emails, which keep their defaults.
        /// </summary>
        public QlmOrganization(QlmServerHelper.QlmContext qlmContext, int organizationID, string organizationName, int primaryContactID, int secondaryContactID
            , String userGroup, String notes, String domains, Boolean allowOrganizationUsersToAcquireLicenses)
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

        public Boolean Selected
        {
            get { return this.selected; }
            set { this.selected = value; }
        }

        #endregion

        #region Properties

        #region Support for IQlmOrganizationInfo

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
        /// Reads trim the value and map null to an empty string. The setter trims too, so assigning
        /// null throws NullReferenceException.
        /// </summary>
        public String OrganizationNewID
        {
            get
            {
                return this.organizationNewID == null
                    ? string.Empty
                    : this.organizationNewID.Trim();
            }
            set
            {
                this.organizationNewID = value.Trim();
            }
        }

        public Boolean Deleted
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
        /// Follows the same trimming rule as OrganizationNewID, and ToString and CompareTo use this
        /// trimmed value.
        /// </summary>
        public string OrganizationName
        {
            get
            {
                return (this.organizationName == null ? string.Empty : this.organizationName.Trim());
            }
            set
            {
                this.organizationName = value.Trim();
            }
        }
        public override string ToString()
        {
            return this.OrganizationName;
        }

        /// <summary>
        /// Write-only: forwards the value to the shared context, which DeleteOrganization reads.
        /// The value is ignored when there is no context.
        /// </summary>
        public string ConnectionString
        {
            set
            {
                if (this.qlmContext != null)
                    this.qlmContext.ConnectionString = value;
            }
        }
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
        /// <summary>
        /// Holds comma-separated entries in which % is a wildcard; CheckDomainMatch interprets
        /// them.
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
        /// Neither constructor sets the contact emails, and ConvertToQlmOrganizationInfo does not
        /// copy them.
        /// </summary>
        public string PrimaryContactEmail
        {
            get
            {
                return this.primaryContactEmail;
            }
            set
            {
                this.primaryContactEmail = value;
            }
        }
        public string SecondaryContactEmail
        {
            get
            {
                return this.secondaryContactEmail;
            }
            set
            {
                this.secondaryContactEmail = value;
            }
        }
        public bool AllowOrganizationUsersToAcquireLicenses
        {
            get
            {
                return this.allowOrganizationUsersToAcquireLicenses;
            }
            set
            {
                this.allowOrganizationUsersToAcquireLicenses = value;
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// Deletes by the given ID, not this object's OrganizationID, using a new adapter. The
        /// context's connection string replaces the adapter default only when it is non-empty, and
        /// the result is true when at least one row was affected.
        /// </summary>
        public Boolean DeleteOrganization(int organizationID)
        {
            CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter adapter =
                new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
            if (this.qlmContext != null && !string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                adapter.Connection.ConnectionString = this.qlmContext.ConnectionString;

            return adapter.DeleteOrganization(organizationID) > 0;
        }
        /// <summary>
        /// Returns true at the first Domains entry that matches the whole email, ignoring case. An
        /// empty Domains gives false.
        /// </summary>
        public Boolean CheckDomainMatch(String email, Boolean useContactsToMatchDomain)
        {
            Boolean domainMatchesOrganization = false;

            String _domains = this.Domains;
            if (!String.IsNullOrEmpty(_domains))
            {
                char[] delimiters = { ',' };
                String[] theDomains = _domains.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                // email must be non-null whenever Domains has text, or Trim throws.
                email = email.Trim();
                foreach (var item in theDomains)
                {
                    // Regex.Escape escapes dots and other metacharacters but leaves %, so %
                    // survives to become the wildcard below.
                    String item1 = Regex.Escape(item.Trim());
                    // Entries are trimmed, so "a.com, b.com" yields "b.com"; a blank entry is
                    // skipped.
                    if (item1.Length == 0)
                    {
                        continue;
                    }
                    if (item1.Substring(0, 1) != "%")
                    {
                        item1 = "^" + item1;
                    }
                    if (item1.Substring((item1.Length - 1), 1) != "%")
                    {
                        item1 += "$";
                    }
                    item1 = item1.Replace("%", ".*");
                    if (Regex.IsMatch(email, item1, RegexOptions.IgnoreCase))
                    {
                        return true;
                    }
                }
            }

            // Reached only when no entry matched, so the value is still false.
            return domainMatchesOrganization;
        }

        /// <summary>
        /// Orders by the string forms of both objects using Comparer.Default, which compares
        /// strings with the current culture. A null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(object other)
        {
            return System.Collections.Comparer.Default.Compare(this.ToString(), other.ToString());
        }

        /// <summary>
        /// Copies eight fields; OrganizationNewID, Deleted, Selected and the contact emails are not
        /// carried over.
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

    }
}
