/*
 * Holds one customer organization's record in memory and converts it for the licensing library.
 * Most properties just store values, while the name properties trim on both get and set and turn
 * null into an empty string. The QlmContext given to the constructors supplies the connection
 * string that DeleteOrganization uses and that the ConnectionString setter overwrites.
 * CheckDomainMatch tests an email against the Domains patterns, and CompareTo orders organizations
 * by name through ToString.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace QlmServerUtils
{
	/// <summary>
	/// Contains the organization object and associated methods
	/// </summary>
    public class QlmOrganization : QlmLicenseLib.IQlmOrganizationInfo, IComparable
    {
        private const string THIS_MODULE = "QlmOrganization";

        /// <summary>
        /// -1 stays until an ID is supplied; the one-argument constructor leaves this and both
        /// contact IDs at -1.
        /// </summary>
        private int organizationID = -1;
        private string organizationNewID = null;
        private string organizationName = null;
        private int primaryContactID = -1;
        private int secondaryContactID = -1;
        private string userGroup = null;
        private string notes = null;
        private string domains = null;
        private bool deleted = false;
        private string primaryContactEmail = null;
        private string secondaryContactEmail = null;
        private bool selected = false;
        private bool allowOrganizationUsersToAcquireLicenses = false;
        private string connectionString = string.Empty;

        /// <summary>
        /// May be null; DeleteOrganization then keeps the table adapter's built-in connection and
        /// the ConnectionString setter does nothing.
        /// </summary>
        private QlmServerHelper.QlmContext qlmContext=null;

        public QlmOrganization(QlmServerHelper.QlmContext qlmContext)
        {
            organizationID = -1;
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Deleted, Selected, OrganizationNewID and both contact emails keep their defaults here
        /// and are set only through their properties.
        /// </summary>
        public QlmOrganization(QlmServerHelper.QlmContext qlmContext, int organizationID,
                                string organizationName,
                                int primaryContactID,
                                int secondaryContactID,
                                string userGroup,
                                string notes,
                                string domains,
                                bool allowOrganizationUsersToAcquireLicenses)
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
				return selected;
			}
			set
			{
				selected=value;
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
			    organizationID=value;
			}
        }

		public string OrganizationNewID
		{
			get
			{
				// Reads never return null, only an empty or trimmed string; the setter also calls
				// Trim, so it needs a non-null value.
				if (organizationNewID == null)
				{
					return string.Empty;
				}
				else
				{
                    return organizationNewID.Trim();
				}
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
				deleted=value;
			}
        }

		public string OrganizationName
		{
			get
			{
				if (organizationName == null)
				{
                    return string.Empty;
                }
                else
                {
                    return organizationName.Trim();
                }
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

        public string ConnectionString
        {
            // Write-only: the value goes to the context, not to the connectionString field, and is
            // dropped when there is no context.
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
                 primaryContactEmail=value;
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
        /// Deletes by the ID passed in, not by this object's OrganizationID; the context's
        /// connection string is used only when the context exists and the string is non-empty.
        /// </summary>
        public bool DeleteOrganization(int organizationID)
        {
            long result=0;

            CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter custOrgTableAdapter =
                                new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

            if (qlmContext!=null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                custOrgTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }

            CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable table = 
                new CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable();
            result = custOrgTableAdapter.DeleteOrganization(organizationID);

            // The adapter reports the affected row count, so false means no row had that ID.
            return result > 0;
        }

        /// <summary>
        /// Domains is a comma-separated list of patterns in which '%' is a wildcard. Every other
        /// character stands for itself and case is ignored, as in the LIKE of UpdateOrganizationByDomain, but for '_'
        /// (any one character in LIKE, itself here).
        /// </summary>
        public bool CheckDomainMatch(string email, bool useContactsToMatchDomain)
        {
            bool retVal = false;

            string customerDomains = Domains;

            // With no Domains nothing can match and the result is false.
            if(!string.IsNullOrEmpty(customerDomains))
            {
                char[] cs=new char[]{','};

                // Entries are trimmed, so "a.com, b.com" works; dropping empty entries keeps
                // Substring(0,1) below from running on a zero-length item.
                string[] cParts=customerDomains.Split(cs, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

                email=email.Trim();
                foreach(var item in cParts)
                {
                    string pattern = Regex.Escape(item);
                    // A pattern is anchored at each end that does not start or end with '%'. For
                    // example, "%@acme.org" becomes ".*@acme\.org$", and "sales%" becomes
                    // "^sales.*".
                    if (pattern.Substring(0, 1) != "%")
                    {
                        pattern = "^" + pattern;
                    }
                    if (pattern.Substring(pattern.Length - 1, 1) != "%")
                    {
                        pattern = pattern + "$";
                    }
                    pattern = pattern.Replace("%", ".*");
                    // The first matching entry returns true and later entries are not tried.
                    if (Regex.IsMatch(email, pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
                    {
                        return true;
                    }
                }
            }
            return retVal;
        }

        public int CompareTo(object other)
        {
            // Comparer.Default compares the two names by the current culture's rules; other must
            // not be null, since its ToString is called.
            return Comparer.Default.Compare(this.ToString(), other.ToString());
        }

        public QlmLicenseLib.QlmOrganizationInfo ConvertToQlmOrganizationInfo()
        {
            // Carries over the IDs, name, notes, user group, domains and license flag; Selected,
            // Deleted, OrganizationNewID and the contact emails are not copied.
            QlmLicenseLib.QlmOrganizationInfo ownerOrg = new QlmLicenseLib.QlmOrganizationInfo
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
            return ownerOrg;
        }
    }
}
