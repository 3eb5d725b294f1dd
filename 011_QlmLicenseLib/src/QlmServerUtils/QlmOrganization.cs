/*
 * Holds one customer organization in memory (IDs, name, contact IDs and e-mails, user group,
 * notes, a comma-separated domain list and flags) and exposes it through the organization info
 * interface. The QlmContext given to a constructor is kept and shared: the ConnectionString setter
 * writes into it, and DeleteOrganization reads it to point its table adapter at the database.
 * CheckDomainMatch tests an e-mail against the domain list, CompareTo orders organizations by
 * trimmed name, and ConvertToQlmOrganizationInfo copies the values into a QlmOrganizationInfo.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio.CustomerOrganizationsDSTableAdapters;

namespace QlmServerUtils
{
	/// <summary>
	/// Summary description for QlmOrganization.
	/// </summary>
	public class QlmOrganization : IQlmOrganizationInfo, IComparable
	{
		const string THIS_MODULE = "QlmOrganization";
		/// <summary>
		/// Stays -1 until the full constructor or the property sets it.
		/// </summary>
		private int organizationID = -1;
		private string organizationNewID;
        private string organizationName;
        private int primaryContactID = -1;
        private int secondaryContactID = -1;
        private string userGroup;
        private string notes;
        private string domains;
        private bool deleted = false;
        private string primaryContactEmail = null;
        private string secondaryContactEmail = null;
        private string connectionString = string.Empty;
        private bool selected = false;
        private bool allowOrganizationUsersToAcquireLicenses = false;
        private QlmContext qlmContext;


        /// <summary>
        /// Only the context is set, so IDs stay -1, flags false and the other strings null; the
        /// name and new ID getters turn that null into an empty string.
        /// </summary>
        public QlmOrganization(QlmContext qlmContext)
        {
	        organizationID = -1;
            this.qlmContext = qlmContext;
        }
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
		/// The getter maps a null or empty value to an empty string and trims the rest; the setter
		/// trims on the way in, so it needs a non-null value.
		/// </summary>
		public string OrganizationNewID 
		{
			get
			{
				if (string.IsNullOrEmpty(organizationNewID) == true)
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
		        return deleted;
	        }
	        set
	        {
		        deleted = value;
	        }
        }
	    public string OrganizationName
	    {
		    get
		    {
			    if (string.IsNullOrEmpty(organizationName) == true)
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
		/// <summary>
		/// The trimmed name is also the sort key used by CompareTo.
		/// </summary>
		public override string ToString()
		{
			return this.OrganizationName;
		}
		/// <summary>
		/// Write-only: the value goes into the shared QlmContext, so it changes the connection used
		/// by DeleteOrganization and any other holder of that context; with no context the value is
		/// dropped.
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
        /// Deletes the row whose ID is passed in, which need not be this object's OrganizationID.
        /// The adapter keeps its own connection string unless the context supplies a non-empty one.
        /// Returns true when at least one row is reported deleted, so an unknown ID gives false.
        /// </summary>
        public bool DeleteOrganization(int organizationID)
        {
            CustomerOrganizationsTableAdapter customerOrganizationAdapter = new CustomerOrganizationsTableAdapter();
            if (qlmContext != null && string.IsNullOrEmpty(qlmContext.ConnectionString) == false)
            {
                customerOrganizationAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }

            CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable organizationTable = new CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable();
            long rowCount = customerOrganizationAdapter.DeleteOrganization(organizationID);
            return (rowCount > 0);
        }
        public bool CheckDomainMatch(string email, bool useContactsToMatchDomain) {
            bool result = false;
            string domains = this.Domains;
            if (string.IsNullOrEmpty(domains) == false) {
                char[] delimiters = new char[] { ',' };
                string[] domainList = domains.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                email = email.Trim();
                foreach (string domain in domainList) {
                    string domainTuneUp = Regex.Escape(domain.Trim());
                    // Entries are trimmed, so a list such as "a, b" gives "b"; a blank entry is
                    // skipped, as Substring(0, 1) needs a non-empty one.
                    if (domainTuneUp.Length == 0) {
                        continue;
                    }
                    if (domainTuneUp.Substring(0, 1) != "%") {
                        domainTuneUp = "^" + domainTuneUp;
                    }
                    // This checks the last character, so a pattern ending in "%" gets no "$".
                    if (domainTuneUp.Substring(domainTuneUp.Length - 1, 1) != "%") {
                        domainTuneUp = domainTuneUp + "$";
                    }
                    // Other characters are escaped, so "." in a domain matches only a dot.
                    domainTuneUp = domainTuneUp.Replace("%", ".*");
                    // The match is case-insensitive.
                    if (Regex.IsMatch(email, domainTuneUp, RegexOptions.IgnoreCase) == true) {
                        return true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Compares the ToString text of both objects through Comparer.Default, which compares
        /// strings by the current culture; for an organization that text is its trimmed name, and
        /// other must be non-null.
        /// </summary>
        public int CompareTo(object other)
		{
			return Comparer.Default.Compare(this.ToString(), other.ToString());
		}
		/// <summary>
		/// Copies the IDs, name, notes, user group, domains and the license flag;
		/// OrganizationNewID, Deleted, Selected and the contact e-mails are not carried over. The
		/// name comes through its getter, so it arrives trimmed and never null.
		/// </summary>
		public QlmOrganizationInfo ConvertToQlmOrganizationInfo()
		{
            QlmOrganizationInfo organizationInfo = new QlmLicenseLib.QlmOrganizationInfo()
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
            return organizationInfo;
         }
    }
}
