/*
 * Holds a customer's contact, consent, date and identity details, visible to COM and marked
 * serializable. An instance is built empty, from explicit values, from a DataRow whose optional
 * columns are probed first, or as a copy of another IQlmCustomerInfo. The organization lives in an
 * IQlmOrganizationInfo object created with each instance, and OrganizationID reads and writes
 * through it. The constructors fill only its ID. ParseResults reads an XML server reply into
 * CustomerID and a message, and LoadDataSet wraps the DataRow constructor so that a failure
 * becomes a message and a null result.
 */
using System;

using System.Runtime.InteropServices;
using System.Data;
using System.Xml;
using System.Xml.Serialization;


namespace QlmLicenseLib
{
	[Guid("D8F5EE33-ADC1-4191-8346-3360AB1B2FF5")]
	[Serializable]
	[ProgId("Bratelor.QlmCustomerInfo")]
	[ComVisible(true)]
	[System.ComponentModel.ToolboxItem(false)]
	public class QlmCustomerInfo : IQlmCustomerInfo
	{
		private string fullName;

		private string email;

		private string phone;

		private string fax;

		private string mobile;

		private string company;

		private string address1;

		private string address2;

		private string state;

		private string country;

		private string ipAddress;

		private string zip;

		private string city;

		private string notes;

		private string createdByAffiliate;

		private string customerID;

		private bool includeInMailList;

		private bool privacyConsent;

		/// <summary>
		/// The three DateTime fields stay at DateTime.MinValue when no constructor or row supplies
		/// them.
		/// </summary>
		private DateTime privacyConsentLastUpdate;

		private DateTime creationDate;

		private DateTime modifiedDate;

		private string loginName;

		/// <summary>
		/// No constructor sets this, so only the TransientData property writes it.
		/// </summary>
		private string transientData;

		private string userData1;

		private string externalID;

		private string emailDistributionList;

		private ECustomerEvent customerEvent;

		/// <summary>
		/// Created with every instance so that OrganizationID can be read or set right away, and a
		/// new QlmOrganizationInfo starts with ID -1.
		/// </summary>
		private IQlmOrganizationInfo organizationInfo = new QlmOrganizationInfo();

		public QlmCustomerInfo()
		{
		}

		/// <summary>
		/// Only email is trimmed, and only when it is non-empty, so a null or empty email leaves
		/// the field null. The dates are not set here, and organizationID goes into the default
		/// organization object.
		/// </summary>
		public QlmCustomerInfo(string fullName, string email, string phone, string fax, string mobile, string company, string address1, string address2, string state, string country, string ipAddress, string zip, string city, string notes, string createdByAffiliate, string customerID, bool includeInMailList, bool privacyConsent, int organizationID, string loginName, string userData1, string externalID, string emailDistributionList)
		{
			this.fullName = fullName;
			if (!string.IsNullOrEmpty(email))
			{
				this.email = email.Trim();
			}
			this.phone = phone;
			this.fax = fax;
			this.mobile = mobile;
			this.company = company;
			this.address1 = address1;
			this.address2 = address2;
			this.state = state;
			this.country = country;
			this.ipAddress = ipAddress;
			this.zip = zip;
			this.city = city;
			this.notes = notes;
			this.createdByAffiliate = createdByAffiliate;
			this.customerID = customerID;
			this.includeInMailList = includeInMailList;
			this.privacyConsent = privacyConsent;
			this.organizationInfo.OrganizationID = organizationID;
			this.loginName = loginName;
			this.userData1 = userData1;
			this.externalID = externalID;
			this.emailDistributionList = emailDistributionList;
		}

		/// <summary>
		/// DataRow.IsNull(string) throws ArgumentException for a column the row's table lacks.
		/// Every column read here with a bare IsNull check must therefore exist, or construction
		/// fails.
		/// </summary>
		public QlmCustomerInfo(DataRow dr)
		{
			if (!dr.IsNull("FullName"))
			{
				fullName = dr["FullName"].ToString();
			}
			if (!dr.IsNull("Email"))
			{
				email = dr["Email"].ToString();
			}
			if (!dr.IsNull("Phone"))
			{
				phone = dr["Phone"].ToString();
			}
			if (!dr.IsNull("Fax"))
			{
				fax = dr["Fax"].ToString();
			}
			if (!dr.IsNull("Mobile"))
			{
				mobile = dr["Mobile"].ToString();
			}
			if (!dr.IsNull("Company"))
			{
				company = dr["Company"].ToString();
			}
			if (!dr.IsNull("Address1"))
			{
				address1 = dr["Address1"].ToString();
			}
			if (!dr.IsNull("Address2"))
			{
				address2 = dr["Address2"].ToString();
			}
			if (!dr.IsNull("State"))
			{
				state = dr["State"].ToString();
			}
			if (!dr.IsNull("Country"))
			{
				country = dr["Country"].ToString();
			}
			if (!dr.IsNull("Zip"))
			{
				zip = dr["Zip"].ToString();
			}
			if (!dr.IsNull("City"))
			{
				city = dr["City"].ToString();
			}
			if (!dr.IsNull("Notes"))
			{
				notes = dr["Notes"].ToString();
			}
			if (!dr.IsNull("CreatedByAffiliate"))
			{
				createdByAffiliate = dr["CreatedByAffiliate"].ToString();
			}
			if (!dr.IsNull("CustomerID"))
			{
				customerID = dr["CustomerID"].ToString();
			}
			if (!dr.IsNull("CreatedByAffiliate"))
			{
				createdByAffiliate = dr["CreatedByAffiliate"].ToString();
			}
			if (!dr.IsNull("OrganizationID"))
			{
				// The direct cast needs the column to hold a boxed int, and any other type throws
				// InvalidCastException, which LoadDataSet reports as a message.
				organizationInfo.OrganizationID = (int)dr["OrganizationID"];
			}
			if (!dr.IsNull("LoginName"))
			{
				loginName = dr["LoginName"].ToString();
			}
			if (!dr.IsNull("IPAddress"))
			{
				// Goes through the IpAddress property, which stores into the same ipAddress field.
				IpAddress = dr["IPAddress"].ToString();
			}

			if (!dr.IsNull("UserData1"))
			{
				userData1 = dr["UserData1"].ToString();
			}
			// A missing or null ExternalID column gives an empty string rather than null, unlike
			// the bare IsNull reads above.
			externalID = GetRowValue(dr, "ExternalID");
			// IncludeInMailList, PrivacyConsent, ModifiedDate and PrivacyConsentLastUpdate are
			// first checked in Table.Columns, so rows from tables without them still load.
			if (dr.Table.Columns["IncludeInMailList"] != null && !dr.IsNull("IncludeInMailList"))
			{
				// Convert.ToBoolean accepts a bool, a number (non-zero is true) or the text
				// "True"/"False". Other text throws FormatException.
				includeInMailList = Convert.ToBoolean(dr["IncludeInMailList"]);
			}
			if (dr.Table.Columns["PrivacyConsent"] != null && !dr.IsNull("PrivacyConsent"))
			{
				privacyConsent = Convert.ToBoolean(dr["PrivacyConsent"]);
			}
			emailDistributionList = GetRowValue(dr, "EmailDistributionList");

			if (!dr.IsNull("CreationDate"))
			{
				// CreationDate must be a column that exists and holds a DateTime, or the cast
				// throws.
				CreationDate = (DateTime)dr["CreationDate"];
			}
			if (dr.Table.Columns["ModifiedDate"] != null && !dr.IsNull("ModifiedDate"))
			{
				ModifiedDate = (DateTime)dr["ModifiedDate"];
			}
			if (dr.Table.Columns["PrivacyConsentLastUpdate"] != null && !dr.IsNull("PrivacyConsentLastUpdate"))
			{
				PrivacyConsentLastUpdate = (DateTime)dr["PrivacyConsentLastUpdate"];
			}
		}

		/// <summary>
		/// Returns the column's text, or an empty string when the value is null or reading it
		/// throws, for example when the table has no such column.
		/// </summary>
		private string GetRowValue(DataRow dr, string property)
		{
			string result = string.Empty;
			try
			{
				if (!dr.IsNull(property))
				{
					result = dr[property].ToString();
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Copies fields from another customer. TransientData and CustomerEvent are not copied,
		/// and the organization keeps only its id.
		/// </summary>
		public QlmCustomerInfo(IQlmCustomerInfo ci)
		{
			// ci must not be null, since reading its first property would throw
			// NullReferenceException.
			fullName = ci.FullName;
			email = ci.Email;
			phone = ci.Phone;
			fax = ci.Fax;
			mobile = ci.Mobile;
			company = ci.Company;
			address1 = ci.Address1;
			address2 = ci.Address2;
			state = ci.State;
			country = ci.Country;
			ipAddress = ci.IpAddress;
			zip = ci.Zip;
			city = ci.City;
			notes = ci.Notes;
			createdByAffiliate = ci.CreatedByAffiliate;
			customerID = ci.CustomerID;
			includeInMailList = ci.IncludeInMailList;
			privacyConsent = ci.PrivacyConsent;
			privacyConsentLastUpdate = ci.PrivacyConsentLastUpdate;
			organizationInfo.OrganizationID = ci.OrganizationID;
			creationDate = ci.CreationDate;
			modifiedDate = ci.ModifiedDate;
			loginName = ci.LoginName;
			userData1 = ci.UserData1;
			externalID = ci.ExternalID;
			emailDistributionList = ci.EmailDistributionList;
		}

		/// <summary>
		/// Reads a reply whose root is ZenvoTor. It returns false on empty input, bad
		/// XML or an error element. The message joins the result text and the error text with a
		/// space.
		/// </summary>
		public bool ParseResults(string results, ref string message)
		{
			bool result = true;
			// The caller's message is cleared first, so even the empty-input return leaves it
			// empty.
			message = string.Empty;
			try
			{
				if (string.IsNullOrEmpty(results))
				{
					result = false;
					return result;
				}
				// With XmlResolver set to null, LoadXml does not fetch external DTDs or entities.
				XmlDocument xmlDoc = new XmlDocument()
				{
					XmlResolver = null
				};
				xmlDoc.LoadXml(results);
				// A bare name here matches only a root element of that name. A reply with a
				// different root returns true with an empty message and leaves CustomerID
				// unchanged.
				XmlNode xmlNode = (XmlNode)xmlDoc.SelectSingleNode("ZenvoTor");
				if (xmlNode != null)
				{
					XmlNode xmlNode2 = xmlNode.SelectSingleNode("result");
					if (xmlNode2 != null)
					{
						// CustomerID takes the result text first and is overwritten below when a
						// userID element exists.
						CustomerID = xmlNode2.InnerText;
						message = xmlNode2.InnerText;
					}
					XmlNode xmlNode3 = xmlNode.SelectSingleNode("error");
					if (xmlNode3 != null)
					{
						// Example: result "OK" and error "bad key" give "OK bad key", and with no
						// result element the message starts with a space.
						message += " ";
						message += xmlNode3.InnerText;
						result = false;
					}
					XmlNode xmlNode4 = xmlNode.SelectSingleNode("userID");
					if (xmlNode4 != null)
					{
						CustomerID = xmlNode4.InnerText;
					}
				}
			}
			catch (Exception ex)
			{
				message += string.Format("Error parsing results: {0}.", ex.Message, results);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns null with a non-empty message when the DataRow constructor throws, for example
		/// on a missing required column or a wrongly typed OrganizationID or CreationDate. On
		/// success the message stays empty.
		/// </summary>
		public static IQlmCustomerInfo LoadDataSet(DataRow dr, out string message)
		{
			message = string.Empty;
			QlmCustomerInfo result = null;
			try
			{
				result = new QlmCustomerInfo(dr);
			}
			catch (Exception ex)
			{
				message += string.Format("Error parsing data: {0}.", ex.Message);
			}
			return result;
		}

		public string FullName
		{
			get
			{
				return fullName;
			}
			set
			{
				fullName = value;
			}
		}

		public string Email
		{
			get
			{
				return email;
			}
			set
			{
				email = value;
			}
		}

		public string Phone
		{
			get
			{
				return phone;
			}
			set
			{
				phone = value;
			}
		}

		public string Fax
		{
			get
			{
				return fax;
			}
			set
			{
				fax = value;
			}
		}

		public string Mobile
		{
			get
			{
				return mobile;
			}
			set
			{
				mobile = value;
			}
		}

		public string Company
		{
			get
			{
				return company;
			}
			set
			{
				company = value;
			}
		}

		public string Address1
		{
			get
			{
				return address1;
			}
			set
			{
				address1 = value;
			}
		}

		public string Address2
		{
			get
			{
				return address2;
			}
			set
			{
				address2 = value;
			}
		}

		public string State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}

		public string Country
		{
			get
			{
				return country;
			}
			set
			{
				country = value;
			}
		}

		public string IpAddress
		{
			get
			{
				return ipAddress;
			}
			set
			{
				ipAddress = value;
			}
		}

		public string Zip
		{
			get
			{
				return zip;
			}
			set
			{
				zip = value;
			}
		}

		public string City
		{
			get
			{
				return city;
			}
			set
			{
				city = value;
			}
		}

		public string Notes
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

		public string CreatedByAffiliate
		{
			get
			{
				return createdByAffiliate;
			}
			set
			{
				createdByAffiliate = value;
			}
		}

		public string CustomerID
		{
			get
			{
				return customerID;
			}
			set
			{
				customerID = value;
			}
		}

		public bool IncludeInMailList
		{
			get
			{
				return includeInMailList;
			}
			set
			{
				includeInMailList = value;
			}
		}

		public bool PrivacyConsent
		{
			get
			{
				return privacyConsent;
			}
			set
			{
				privacyConsent = value;
			}
		}

		public DateTime PrivacyConsentLastUpdate
		{
			get
			{
				return privacyConsentLastUpdate;
			}
			set
			{
				privacyConsentLastUpdate = value;
			}
		}

		public ECustomerEvent CustomerEvent
		{
			get
			{
				return customerEvent;
			}
			set
			{
				customerEvent = value;
			}
		}

		/// <summary>
		/// Excluded from XML and System.Text.Json serialization, so the organization travels only
		/// as OrganizationID.
		/// </summary>
		[XmlIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public IQlmOrganizationInfo OrganizationInfo
		{
			get
			{
				return organizationInfo;
			}
			set
			{
				organizationInfo = value;
			}
		}

		/// <summary>
		/// Reads and writes the ID inside whatever object OrganizationInfo currently holds, so
		/// replacing OrganizationInfo changes what this returns.
		/// </summary>
		public int OrganizationID
		{
			get
			{
				return organizationInfo.OrganizationID;
			}
			set
			{
				organizationInfo.OrganizationID = value;
			}
		}

		public DateTime CreationDate
		{
			get
			{
				return creationDate;
			}
			set
			{
				creationDate = value;
			}
		}

		public DateTime ModifiedDate
		{
			get
			{
				return modifiedDate;
			}
			set
			{
				modifiedDate = value;
			}
		}

		public string LoginName
		{
			get
			{
				return loginName;
			}
			set
			{
				loginName = value;
			}
		}

		public string TransientData
		{
			get
			{
				return transientData;
			}
			set
			{
				transientData = value;
			}
		}

		public string UserData1
		{
			get
			{
				return userData1;
			}
			set
			{
				userData1 = value;
			}
		}

		public string ExternalID
		{
			get
			{
				return externalID;
			}
			set
			{
				externalID = value;
			}
		}

		public string EmailDistributionList
		{
			get
			{
				return emailDistributionList;
			}
			set
			{
				emailDistributionList = value;
			}
		}
	}
}
