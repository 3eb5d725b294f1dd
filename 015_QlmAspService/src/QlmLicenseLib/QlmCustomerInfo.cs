using QlmLicenseLib.QlmAltWebService;
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
	/// <summary>
	/// Customer contact information. When doing registrations this is 
	/// the typical information needed to manage users.
	/// </summary>
	[Guid("D8F5EE33-ADC1-4191-8346-3360AB1B2FF5")]
	[ProgId("Bratelor.QlmCustomerInfo")]
	[ComVisible(true)]
	[Serializable]
	[ToolboxItem(false)]
	public class QlmCustomerInfo : IQlmCustomerInfo
	{
		/// <summary>
		/// Parameterless constructor leaves every string null and every date at DateTime.MinValue;
		/// OrganizationID reads 0 from the default organization object.
		/// </summary>
		public QlmCustomerInfo()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="QlmCustomerInfo"/> class.
		/// </summary>
		/// <param name="fullName">Name of the full.</param>
		/// <param name="email">The email.</param>
		/// <param name="phone">The phone.</param>
		/// <param name="fax">The fax.</param>
		/// <param name="mobile">The mobile.</param>
		/// <param name="company">The company.</param>
		/// <param name="address1">The address1.</param>
		/// <param name="address2">The address2.</param>
		/// <param name="state">The state.</param>
		/// <param name="country">The country.</param>
		/// <param name="ipAddress">The ip address.</param>
		/// <param name="zip">The zip.</param>
		/// <param name="city">The city.</param>
		/// <param name="notes">The notes.</param>
		/// <param name="createdByAffiliate">The created by affiliate.</param>
		/// <param name="customerID">The customer ID.</param>
		/// <param name="includeInMailList">if set to <c>true</c> [include in mail list].</param>
		/// <param name="privacyConsent">if set to <c>true</c> [privacy consent].</param>
		/// <param name="organizationID">The organization ID.</param>
		/// <param name="loginName">Name of the login.</param>
		/// <param name="userData1">The user data1.</param>
		/// <param name="externalID">The external ID.</param>
		/// <param name="emailDistributionList">The email distribution list.</param>
		public QlmCustomerInfo(string fullName, string email, string phone,
			string fax, string mobile, string company, string address1, string address2, 
			string state, string country, string ipAddress, string zip, string city, 
			string notes, string createdByAffiliate, string customerID,
			bool includeInMailList, bool privacyConsent, int organizationID, string loginName,
			string userData1, string externalID, string emailDistributionList)
		{
			
			this.fullName = fullName;
			// Only the email is trimmed; a null or empty email leaves the field null rather than
			// empty, and all other arguments are stored as given.
			if (!string.IsNullOrEmpty(email))
				this.email = email.Trim();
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
			this.loginName = loginName;
			this.userData1 = userData1;
			this.externalID = externalID;
			this.emailDistributionList = emailDistributionList;
			// Goes through the property because the ID is stored on the organization object, not
			// in a field of this class.
			this.OrganizationID = organizationID;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QlmCustomerInfo"/> class.
		/// </summary>
		/// <param name="dr">The dr.</param>
		public QlmCustomerInfo(DataRow dr)
		{
			// Each column is read only when not DBNull, so a null column leaves the field null.
			// Indexing a column that the table lacks throws, which LoadDataSet turns into a null
			// result.
			if (!dr.IsNull(QlmLicenseAttributes._CustomerFullName)) 
				fullName = dr[QlmLicenseAttributes._CustomerFullName].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerEmail)) 
				email = dr[QlmLicenseAttributes._CustomerEmail].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerPhone)) 
				phone = dr[QlmLicenseAttributes._CustomerPhone].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerFax)) 
				fax = dr[QlmLicenseAttributes._CustomerFax].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerMobile)) 
				mobile = dr[QlmLicenseAttributes._CustomerMobile].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerCompany)) 
				company = dr[QlmLicenseAttributes._CustomerCompany].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerAddress1)) 
				address1 = dr[QlmLicenseAttributes._CustomerAddress1].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerAddress2)) 
				address2 = dr[QlmLicenseAttributes._CustomerAddress2].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerState)) 
				state = dr[QlmLicenseAttributes._CustomerState].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerCountry)) 
				country = dr[QlmLicenseAttributes._CustomerCountry].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerZip)) 
				zip = dr[QlmLicenseAttributes._CustomerZip].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerCity)) 
				city = dr[QlmLicenseAttributes._CustomerCity].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerNote)) 
				notes = dr[QlmLicenseAttributes._CustomerNote].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerCreatedByAffiliate)) 
				createdByAffiliate = dr[QlmLicenseAttributes._CustomerCreatedByAffiliate].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._CustomerID)) 
				customerID = dr[QlmLicenseAttributes._CustomerID].ToString();

			if (!dr.IsNull("IpAddress")) 
				ipAddress = dr["IpAddress"].ToString();

			if (!dr.IsNull(QlmLicenseAttributes._OrganizationID)) 
				OrganizationID = (int)dr[QlmLicenseAttributes._OrganizationID];

			if (!dr.IsNull(QlmLicenseAttributes._CustomerLoginName)) 
				loginName = dr[QlmLicenseAttributes._CustomerLoginName].ToString();
			
			if (!dr.IsNull(QlmLicenseAttributes._CustomerIncludeInMailList)) 
                IncludeInMailList = Convert.ToBoolean(dr[QlmLicenseAttributes._CustomerIncludeInMailList].ToString());

			if (!dr.IsNull(QlmLicenseAttributes._CustomerUserData1)) 
				userData1 = dr[QlmLicenseAttributes._CustomerUserData1].ToString();

			// These two columns go through GetTableString, so a missing or unreadable column
			// yields an empty string instead of throwing.
			externalID = GetTableString(dr, QlmLicenseAttributes._CustomerExternalID);
			emailDistributionList = GetTableString(dr, QlmLicenseAttributes._CustomerEmailDistributionList);
			
			if (!dr.IsNull(QlmLicenseAttributes._VersionCreationDate)) 
				CreationDate = (DateTime)dr[QlmLicenseAttributes._VersionCreationDate];
			
			if (dr.Table.Columns.Contains(QlmLicenseAttributes._VersionModifiedDate) && !dr.IsNull(QlmLicenseAttributes._VersionModifiedDate)) 
				ModifiedDate = (DateTime)dr[QlmLicenseAttributes._VersionModifiedDate];
			
			if (dr.Table.Columns.Contains(QlmLicenseAttributes._PrivacyConsentLastUpdate) && !dr.IsNull(QlmLicenseAttributes._PrivacyConsentLastUpdate)) 
				PrivacyConsentLastUpdate = (DateTime)dr[QlmLicenseAttributes._PrivacyConsentLastUpdate];	
		}

		/// <summary>
		/// Returns an empty string, not null, when the column is absent, null or throws on access;
		/// every exception is swallowed.
		/// </summary>
		private string GetTableString(DataRow dr, string columnName)
		{
			string value = string.Empty;
			try
			{
				// IsNull throws when the column does not exist, which the empty catch turns into
				// the empty default.
				if (!dr.IsNull(columnName))
					value = dr[columnName].ToString();
			}
			catch { }
			return value;
		}


		/// <summary>
		/// Normal copy constructor.
		/// </summary>
		/// <param name="ci">The ci.</param>
		public QlmCustomerInfo(IQlmCustomerInfo ci)
		{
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
			// Writes into this object's own organization, so only the ID is copied, not the
			// source's organization object.
			OrganizationID = ci.OrganizationID;
			loginName = ci.LoginName;
			userData1 = ci.UserData1;
			externalID = ci.ExternalID;
			emailDistributionList = ci.EmailDistributionList;
			creationDate = ci.CreationDate;
			// TransientData and CustomerEvent are not copied and keep their defaults.
			modifiedDate = ci.ModifiedDate;
		}
		/// <summary>
		/// Returns false when the reply is empty, contains a response detail element, or fails to
		/// parse; message then holds the license model text, " - " separator and detail, or the
		/// exception text.
		/// </summary>
		public bool ParseResults(string results, ref string message)
		{
			bool ret = true;	
			message = string.Empty;

			try
			{
				if (!string.IsNullOrEmpty(results))
				{
					XmlDocument doc = new XmlDocument();
					// A null resolver stops LoadXml from fetching external DTDs or entities
					// referenced by the server reply.
					doc.XmlResolver = null;
					doc.LoadXml(results);

					// Without the root response element the method returns true with an empty
					// message and leaves TransientData untouched.
					XmlNode ultimateNode = doc.SelectSingleNode(QlmLicenseAttributes.XmlQlmSerialValidationResponse);
					if (ultimateNode != null)
					{
						XmlNode licenseModelNode = ultimateNode.SelectSingleNode(QlmLicenseAttributes.XmlLicenseModel);
						if (licenseModelNode != null)
						{
							TransientData = licenseModelNode.InnerText;
							message = licenseModelNode.InnerText;
						}
                        XmlNode responseDetailNode = ultimateNode.SelectSingleNode(QlmLicenseAttributes.XmlResponseDetail);
						if (responseDetailNode != null)
						{
							message += QlmLicenseAttributes.StringSpaceDash;
							message += responseDetailNode.InnerText;
							// Any response detail element marks the reply as a failure, even when
							// a license model was also present.
							ret = false;
						}	

						XmlNode errorDetailNode = ultimateNode.SelectSingleNode(QlmLicenseAttributes.XmlErrorDetail);
						if (errorDetailNode != null)
						{
							// Error detail overrides the license model text stored in
							// TransientData above, but does not change the return value or
							// message.
							TransientData = errorDetailNode.InnerText;
						}
					}
				}
				else
				{
					ret = false;
				}
			}
			catch (Exception ex)
			{
                // Appends to whatever message had already been built, and includes the raw reply
                // for diagnosis.
                message += "Failed to parse validation response. Exception message=" + ex.Message + Environment.NewLine + "Validation response="+results;
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Loads data set row as CustomerInfo.
		/// </summary>
		/// <param name="dr">The dr.</param>
		/// <param name="message">Result message</param>
		/// <returns></returns>
		public static IQlmCustomerInfo LoadDataSet(DataRow dr, out string message)
		{
			message = string.Empty;
			// Returns null, never a partial object, when the row cannot be read; callers must
			// check message or null.
			IQlmCustomerInfo retObj = null;
			try
			{
				retObj = new QlmCustomerInfo(dr);
			}
			catch (Exception ex)
			{
				message += "Failed to parse customer info data. Exception message=" + ex.Message;
			}
			return retObj;
		}

		string fullName, email, phone, fax, mobile, company, address1,
			address2, state, country, ipAddress, zip, city, notes, createdByAffiliate, customerID;
		bool includeInMailList;
		bool privacyConsent;
		DateTime privacyConsentLastUpdate;
		DateTime creationDate;
		DateTime modifiedDate;
		string loginName;
		string transientData;
		string userData1;
		string externalID;
		string emailDistributionList;


		/// <summary>
		/// Gets or sets the name of the full.
		/// </summary>
		/// <value>The name of the full.</value>
		public string FullName
		{
			get { return fullName; }
			set { fullName = value; }
		}

		/// <summary>
		/// Gets or sets the email.
		/// </summary>
		/// <value>The email.</value>
		public string Email
		{
			get { return email; }
			set { email = value; }
		}

		/// <summary>
		/// Gets or sets the phone.
		/// </summary>
		/// <value>The phone.</value>
		public string Phone
		{
			get { return phone; }
			set { phone = value; }
		}

		/// <summary>
		/// Gets or sets the fax.
		/// </summary>
		/// <value>The fax.</value>
		public string Fax
		{
			get { return fax; }
			set { fax = value; }
		}

		/// <summary>
		/// Gets or sets the mobile.
		/// </summary>
		/// <value>The mobile.</value>
		public string Mobile
		{
			get { return mobile; }
			set { mobile = value; }
		}

		/// <summary>
		/// Gets or sets the company.
		/// </summary>
		/// <value>The company.</value>
		public string Company
		{
			get { return company; }
			set { company = value; }
		}

		/// <summary>
		/// Gets or sets the address1.
		/// </summary>
		/// <value>The address1.</value>
		public string Address1
		{
			get { return address1; }
			set { address1 = value; }
		}

		/// <summary>
		/// Gets or sets the address2.
		/// </summary>
		/// <value>The address2.</value>
		public string Address2
		{
			get { return address2; }
			set { address2 = value; }
		}

		/// <summary>
		/// Gets or sets the state.
		/// </summary>
		/// <value>The state.</value>
		public string State
		{
			get { return state; }
			set { state = value; }
		}

		/// <summary>
		/// Gets or sets the country.
		/// </summary>
		/// <value>The country.</value>
		public string Country
		{
			get { return country; }
			set { country = value; }
		}

		/// <summary>
		/// Gets or sets the ip address.
		/// </summary>
		/// <value>The ip address.</value>
		public string IpAddress
		{
			get { return ipAddress; }
			set { ipAddress = value; }
		}

		/// <summary>
		/// Gets or sets the zip.
		/// </summary>
		/// <value>The zip.</value>
		public string Zip
		{
			get { return zip; }
			set { zip = value; }
		}

		/// <summary>
		/// Gets or sets the city.
		/// </summary>
		/// <value>The city.</value>
		public string City
		{
			get { return city; }
			set { city = value; }
		}

		/// <summary>
		/// Gets or sets the notes.
		/// </summary>
		/// <value>The notes.</value>
		public string Notes
		{
			get { return notes; }
			set { notes = value; }
		}

		/// <summary>
		/// Gets or sets the created by affiliate.
		/// </summary>
		/// <value>The created by affiliate.</value>
		public string CreatedByAffiliate
		{
			get { return createdByAffiliate; }
			set { createdByAffiliate = value; }
		}

		/// <summary>
		/// Gets or sets the customer ID.
		/// </summary>
		/// <value>The customer ID.</value>
		public string CustomerID
		{
			get { return customerID; }
			set { customerID = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [include in mail list].
		/// </summary>
		/// <value><c>true</c> if [include in mail list]; otherwise, <c>false</c>.</value>
		public bool IncludeInMailList
		{
			set { includeInMailList = value; }
			get { return includeInMailList; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [privacy consent].
		/// </summary>
		/// <value><c>true</c> if [privacy consent]; otherwise, <c>false</c>.</value>
		public bool PrivacyConsent
		{
			get { return privacyConsent; }
			set { privacyConsent = value; }
		}

		/// <summary>
		/// Gets or sets the privacy consent last update.
		/// </summary>
		/// <value>The privacy consent last update.</value>
		public DateTime PrivacyConsentLastUpdate
		{
			set { privacyConsentLastUpdate = value; }
			get { return privacyConsentLastUpdate;}
		}
		
		/// <summary>
		/// Gets or sets the customer event that applies to this registration.
		/// </summary>
		/// <value>The customer event.</value>
		public ECustomerEvent CustomerEvent
		{
			get { return customerEvent; }
			set { customerEvent = value; }
		}

		/// <summary>
		/// Not set by any constructor or copied by the copy constructor; defaults to the enum's
		/// zero value.
		/// </summary>
		private ECustomerEvent customerEvent;

		/// <summary>
		/// Organization Info. Contains the organization that this customer is associated to.
		/// It is not serialized; to set the organization of a customer record, use the OrganizationID property.
		/// </summary>
		/// <value>The organization info.</value>
		[XmlIgnore]
		[JsonIgnore]
		public IQlmOrganizationInfo OrganizationInfo
		{
			get { return organizationInfo; }
			set { organizationInfo = value; }
		}

		/// <summary>
		/// Created eagerly so OrganizationID can be read and written before any organization is
		/// assigned; setting OrganizationInfo to null makes OrganizationID throw.
		/// </summary>
		IQlmOrganizationInfo organizationInfo = new QlmOrganizationInfo();

		/// <summary>
		/// Organization ID
		/// </summary>
		public int OrganizationID
		{
			// Replacing OrganizationInfo changes this value, since the ID lives on that object.
			get { return organizationInfo.ID; }
			set { organizationInfo.ID = value; }
		}
		
		/// <summary>
		/// Gets or sets the creation date.
		/// </summary>
		/// <value>The creation date.</value>
		public DateTime CreationDate
		{
			get { return creationDate; }
			set { creationDate = value; }
		}

		/// <summary>
		/// Gets or sets the modified date.
		/// </summary>
		/// <value>The modified date.</value>
		public DateTime ModifiedDate
		{
			get { return modifiedDate; }
			set { modifiedDate = value; }
		}

		/// <summary>
		/// Gets or sets the name of the login.
		/// </summary>
		/// <value>The name of the login.</value>
		public string LoginName
		{
			get { return loginName; }
			set { loginName = value; }
		}

		/// <summary>
		/// Gets or sets the transient data.
		/// </summary>
		/// <value>The transient data.</value>
		public string TransientData
		{
			get { return transientData; }
			set { transientData = value; }
		}

		/// <summary>
		/// Gets or sets the user data1.
		/// </summary>
		/// <value>The user data1.</value>
		public string UserData1
		{
			get { return userData1; }
			set { userData1 = value; }
		}

		/// <summary>
		/// Gets or sets the external ID which can be used by external applications.
		/// </summary>
		/// <value>The external ID.</value>
		public string ExternalID
		{
			get { return externalID; }
			set { externalID = value; }
		}

		/// <summary>
		/// Gets or sets the email distribution list.
		/// </summary>
		/// <value>The email distribution list.</value>
		public string EmailDistributionList
		{
			get { return emailDistributionList; }
			set { emailDistributionList = value; }
		}

	}
}
