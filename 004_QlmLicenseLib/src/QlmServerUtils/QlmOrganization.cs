/*
 * Holds one customer organization's details for editing and listing, and matches email addresses
 * against its domain patterns. Names and new IDs are trimmed on the way in and on the way out, and
 * instances sort by name. ConvertToQlmOrganizationInfo copies the shared fields into the library's
 * info type. The QlmContext given to either constructor supplies the connection string that
 * DeleteOrganization uses, and the ConnectionString setter writes to that same context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QlmServerHelper;
using QlmLicenseLib;

using System.Text.RegularExpressions;
using CalneLio.CustomerOrganizationsDSTableAdapters;
using static CalneLio.CustomerOrganizationsDS;
using CalneLio;

namespace QlmServerUtils
{
	public class QlmOrganization(QlmContext qlmContext) : IQlmOrganizationInfo, IComparable
    {
        private const string THIS_MODULE = "QlmOrganization";
        /// <summary>
        /// Contact and organization IDs stay at -1 until a constructor or setter assigns them.
        /// </summary>
        private int organizationID = -1;
        private string organizationNewID; // user has limited control over this and organizationID (new id cannot be null)
        private string organizationName; // user has limited control over this and organizationID (org name cannot be null)
        private int primaryContactID = -1;
        private int secondaryContactID = -1; // User ID of the secondary contact
        private string userGroup;
        private string notes;
        private string domains;
        private bool deleted = false;
        // emails that should be copied in on notifications
        private string primaryContactEmail; // email of the primary contact
        private string secondaryContactEmail; // email of the secondary contact
        private bool selected = false; // organization currently selected or not in gui

        private bool allowOrganizationUsersToAcquireLicenses;
        private readonly QlmContext qlmContext = qlmContext;
        private string connectionString = string.Empty;

        /// <summary>
        /// Fills the core fields only. The new ID, contact emails, Deleted and Selected keep their
        /// defaults and are set through properties.
        /// </summary>
        public QlmOrganization(QlmContext qlmContext, int organizationID, string organizationName,
            int primaryContactID, int secondaryContactID, string userGroup, string notes, string domains, bool allowOrganizationUsersToAcquireLicenses) : this(qlmContext)
        {
            this.organizationID = organizationID;
            this.organizationName = organizationName;
            this.primaryContactID = primaryContactID;
            this.secondaryContactID = secondaryContactID;
            this.userGroup = userGroup;
            this.notes = notes;
            this.domains = domains;
            this.allowOrganizationUsersToAcquireLicenses = allowOrganizationUsersToAcquireLicenses;
        }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public int OrganizationID
        {
            get { return organizationID; }
            set { organizationID = value; }
        }

        /// <summary>
        /// A null or empty value reads as an empty string and any other value is trimmed, so the
        /// getter never returns null. The setter calls Trim on the value, so it needs a non-null
        /// string.
        /// </summary>
        public string OrganizationNewID
        {
            get { if (string.IsNullOrEmpty(organizationNewID)) { return string.Empty; } else { return organizationNewID.Trim(); } }
            set { organizationNewID = value.Trim(); }
        }

        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }

        /// <summary>
        /// Trims and guards against null in the same way as OrganizationNewID, and ToString and
        /// CompareTo rely on this trimmed value.
        /// </summary>
        public string OrganizationName
        {
            get { if (string.IsNullOrEmpty(organizationName)) { return string.Empty; } else { return organizationName.Trim(); } }
            set { organizationName = value.Trim() ; }
        }

        public override string ToString()
        {
            return OrganizationName;
        }

        /// <summary>
        /// Write-only. It stores the value on the shared QlmContext, which DeleteOrganization
        /// reads, and does nothing when no context was given.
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
            get { return userGroup; }
            set { userGroup = value; }
        }

        public string OrganizationNotes
        {
            get { return notes; }
            set { notes = value; }
        }

        public string Domains
        {
            get { return domains; }
            set { domains = value; }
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
            set { allowOrganizationUsersToAcquireLicenses = value; }
        }

        /// <summary>
        /// Deletes by the ID passed in, not by this object's own OrganizationID. A null row count
        /// from the adapter is not greater than zero, so both null and zero rows return false.
        /// </summary>
        public bool DeleteOrganization(int organizationID)
        {
            CustomerOrganizationsTableAdapter is_organizationTA = new();

            // if we were not using the local db, assign the connection string
            if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                // An empty context connection string leaves the adapter on its default connection.
                is_organizationTA.Connection.ConnectionString = qlmContext.ConnectionString;
            }
            CustomerOrganizationsDataTable is_organizationTAble = new();
            long? deletedRows = is_organizationTA.DeleteOrganization(organizationID);
            return deletedRows > 0;
        }

        /// <summary>
        /// Domains holds comma-separated patterns in which % stands for any text. Each pattern is
        /// tested in turn against the trimmed email with case ignored, and the first match returns
        /// true. The result is false when there are no patterns or none match. The email must not
        /// be null once Domains is set.
        /// </summary>
        public bool CheckDomainMatch(string email, bool useContactsToMatchDomain)
        {
            bool foundMatch = false;

            string matchDomains = Domains;
            if (!string.IsNullOrEmpty(matchDomains))
            {
                char[] badiff = [','];
                // Empty and whitespace-only entries are dropped, so each pattern has a character
                // for the first-character test below.
                string[] domainsArray = matchDomains.Split(badiff, System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries);
                email = email.Trim();
                foreach (string next in domainsArray)
                {
                    // Escaping first keeps dots and other regex symbols literal. % is not a regex
                    // symbol, so it survives for the replacement below. For example, "sales%"
                    // becomes "^sales.*", matching any address that starts with sales.
                    string nextDomain = Regex.Escape(next);
                    if (nextDomain.Substring(0, 1) != "%")
                    {
                        // For example, "acme.com" becomes "^acme\.com$", so only the exact text
                        // matches.
                        nextDomain = "^" + nextDomain;
                    }
                    if (!nextDomain.EndsWith("%"))
                    {
                        nextDomain += "$";
                    }
                    // For example, "%@acme.com" becomes ".*@acme\.com$", which matches any address
                    // that ends in that domain.
                    nextDomain = nextDomain.Replace("%", ".*");
                    if (Regex.IsMatch(email, nextDomain, RegexOptions.IgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return foundMatch;
        }

        public int CompareTo(object? other)
        {
            // Orders by the trimmed organization name through Comparer.Default, which compares
            // strings by the current culture. other must not be null.
            return Comparer.Default.Compare(ToString(), other!.ToString());
        }

        // Conversion method
        public QlmLicenseLib.QlmOrganizationInfo ConvertToQlmOrganizationInfo()
            => new()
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
