/*
 * Holds one customer's contact, consent, organization and audit data behind IQlmCustomerInfo, and
 * fills it from three sources: constructor arguments, a DataRow whose column names come from
 * ResourceStringLookup.jkz, or another IQlmCustomerInfo. The organization is held as its own
 * IQlmOrganizationInfo object, and the OrganizationID property reads and writes through it.
 * LoadDataSet wraps the DataRow constructor so that read errors come back as a null result and a
 * message instead of an exception. ParseResults reads an XML reply into a success flag and a
 * message, and passes parts of the reply to QueueResponseMessage.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;

namespace QlmLicenseLib;

/// <summary>
/// The COM attributes give the class a fixed class ID and ProgId for COM clients, and
/// ToolboxItem(false) keeps it out of the designer toolbox.
/// </summary>
[Serializable]
[ComVisible(true)]
[Guid("D8F5EE33-ADC1-4191-8346-3360AB1B2FF5")]
[ProgId("Bratelor.QlmCustomerInfo")]
[ToolboxItem(false)]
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
    /// DateTime fields that no source sets keep default(DateTime), which is DateTime.MinValue.
    /// </summary>
    private DateTime privacyConsentLastUpdate;
    private DateTime creationDate;
    private DateTime modifiedDate;
    private string loginName;
    private string transientData;
    private string userData1;
    private string externalID;
    private string emailDistributionList;
    /// <summary>
    /// No constructor sets this, so it starts at the enum's zero value until CustomerEvent is
    /// assigned.
    /// </summary>
    private ECustomerEvent customerEvent;
    /// <summary>
    /// The field initializer runs before any constructor body, so the constructors can write
    /// OrganizationInfo.OrganizationID without a null check.
    /// </summary>
    private IQlmOrganizationInfo organizationInfo = new QlmOrganizationInfo();

    /// <summary>
    /// Parameterless constructor that XmlSerializer and COM activation need in order to create the
    /// object; every field keeps its default.
    /// </summary>
    public QlmCustomerInfo()
    {
    }

    public QlmCustomerInfo(string fullName, string email, string phone, string fax,
                           string mobile, string company, string address1, string address2,
                           string state, string country, string ipAddress, string zip,
                           string city, string notes, string createdByAffiliate,
                           string customerID, bool includeInMailList, bool privacyConsent,
                           int organizationID, string loginName,
                           string userData1,
                           string externalID, string emailDistributionList)
    {
        this.fullName = fullName;
        // A null or empty email leaves the field null rather than empty, and any other value is
        // stored in lower case. Only this constructor lowercases; the Email setter and the other
        // constructors store the value as given.
        if (!string.IsNullOrEmpty(email))
            this.email = email.ToLower();
        this.phone = phone;
        this.fax = fax;
        this.mobile = mobile;
        this.company = company;
        this.address1 = address1;
        this.address2 = address2;
        this.state = state;
        this.country = country;
        this.zip = zip;
        this.city = city;
        this.notes = notes;
        this.createdByAffiliate = createdByAffiliate;
        this.customerID = customerID;
        this.includeInMailList = includeInMailList;
        this.privacyConsent = privacyConsent;
        this.ipAddress = ipAddress;
        OrganizationInfo.OrganizationID = organizationID;
        this.loginName = loginName;
        this.userData1 = userData1;
        this.externalID = externalID;
        this.emailDistributionList = emailDistributionList;
    }

    /// <summary>
    /// If a column checked with IsNull is absent from the table, IsNull throws ArgumentException,
    /// which leaves this constructor; LoadDataSet turns that into a null result.
    /// </summary>
    public QlmCustomerInfo(DataRow dr)
    {
        // A field whose column holds DBNull stays null here, unlike the unguarded reads further
        // down.
        if (!dr.IsNull(ResourceStringLookup.jkz(8302)))
            fullName = SafeGetString(dr, ResourceStringLookup.jkz(8302));
        if (!dr.IsNull(ResourceStringLookup.jkz(8200)))
            email = SafeGetString(dr, ResourceStringLookup.jkz(8200));
        if (!dr.IsNull(ResourceStringLookup.jkz(8232)))
            phone = SafeGetString(dr, ResourceStringLookup.jkz(8232));
        if (!dr.IsNull(ResourceStringLookup.jkz(8250)))
            fax = SafeGetString(dr, ResourceStringLookup.jkz(8250));
        if (!dr.IsNull(ResourceStringLookup.jkz(8678)))
            mobile = SafeGetString(dr, ResourceStringLookup.jkz(8678));
        if (!dr.IsNull(ResourceStringLookup.jkz(8608)))
            company = SafeGetString(dr, ResourceStringLookup.jkz(8608));
        if (!dr.IsNull(ResourceStringLookup.jkz(8631)))
            address1 = SafeGetString(dr, ResourceStringLookup.jkz(8631));
        if (!dr.IsNull(ResourceStringLookup.jkz(8513)))
            address2 = SafeGetString(dr, ResourceStringLookup.jkz(8513));
        if (!dr.IsNull(ResourceStringLookup.jkz(19489)))
            state = SafeGetString(dr, ResourceStringLookup.jkz(19489));
        if (!dr.IsNull(ResourceStringLookup.jkz(19780)))
            country = SafeGetString(dr, ResourceStringLookup.jkz(19780));
        if (!dr.IsNull(ResourceStringLookup.jkz(17566)))
            zip = SafeGetString(dr, ResourceStringLookup.jkz(17566));
        if (!dr.IsNull(ResourceStringLookup.jkz(32095)))
            city = SafeGetString(dr, ResourceStringLookup.jkz(32095));
        if (!dr.IsNull(ResourceStringLookup.jkz(32125)))
            notes = SafeGetString(dr, ResourceStringLookup.jkz(32125));
        if (!dr.IsNull(ResourceStringLookup.jkz(32033)))
            createdByAffiliate = SafeGetString(dr, ResourceStringLookup.jkz(32033));
        if (!dr.IsNull(ResourceStringLookup.jkz(31359)))
            customerID = SafeGetString(dr, ResourceStringLookup.jkz(31359));
        if (!dr.IsNull(ResourceStringLookup.jkz(32033)))
            createdByAffiliate = SafeGetString(dr, ResourceStringLookup.jkz(32033));
        if (!dr.IsNull(ResourceStringLookup.jkz(31344)))
            OrganizationInfo.OrganizationID = (int)dr[ResourceStringLookup.jkz(31344)];
        if (!dr.IsNull(ResourceStringLookup.jkz(31251)))
            loginName = SafeGetString(dr, ResourceStringLookup.jkz(31251));
        if (!dr.IsNull(ResourceStringLookup.jkz(31711)))
            TransientData = SafeGetString(dr, ResourceStringLookup.jkz(31711));
        if (!dr.IsNull(ResourceStringLookup.jkz(31697)))
            userData1 = SafeGetString(dr, ResourceStringLookup.jkz(31697));

        // These two reads are not guarded, so a null column or a missing column gives string.Empty
        // rather than null, because SafeGetString returns its empty default in both cases.
        externalID = SafeGetString(dr, ResourceStringLookup.jkz(31730));
        emailDistributionList = SafeGetString(dr, ResourceStringLookup.jkz(31642));
        // ModifiedDate needs the column to exist. The two dates below first check
        // Columns.Contains, so tables without those columns leave them at MinValue.
        bool flag = !dr.IsNull(ResourceStringLookup.jkz(31623));
        if (flag)
            ModifiedDate = (DateTime) dr[ResourceStringLookup.jkz(31623)];
        flag = dr.Table.Columns.Contains(ResourceStringLookup.jkz(31509)) && !dr.IsNull(ResourceStringLookup.jkz(31509));
        if (flag)
            CreationDate = (DateTime) dr[ResourceStringLookup.jkz(31509)];
        flag = dr.Table.Columns.Contains(ResourceStringLookup.jkz(30936)) && !dr.IsNull(ResourceStringLookup.jkz(30936));
        if (flag)
            PrivacyConsentLastUpdate = (DateTime) dr[ResourceStringLookup.jkz(30936)];
    }

    /// <summary>
    /// Converts any non-null value with ToString. Any exception, such as an unknown column name, is
    /// swallowed, so the result is never null: it is either the text or string.Empty.
    /// </summary>
    private string SafeGetString(DataRow dr, string field)
    {
        var s = string.Empty;

        try
        {
            if (!dr.IsNull(field))
                s = dr[field].ToString();
        }
        catch
        {
            // ignored
        }

        return s;
    }

    /// <summary>
    /// Copies from any IQlmCustomerInfo. TransientData and CustomerEvent are left at their
    /// defaults. The organization object is not shared; only its ID is copied
    /// into this instance's own object.
    /// </summary>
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
        // Copies only the ID into this object's own organization instance, so later changes to
        // ci's organization do not reach this object.
        OrganizationInfo.OrganizationID = ci.OrganizationID;
        loginName = ci.LoginName;
        userData1 = ci.UserData1;
        externalID = ci.ExternalID;
        emailDistributionList = ci.EmailDistributionList;
        creationDate = ci.CreationDate;
        modifiedDate = ci.ModifiedDate;
    }

    /// <summary>
    /// Returns true unless the reply has the error child node or parsing fails. Empty input returns
    /// false with an empty message. Well-formed XML without the expected root node returns true
    /// with an empty message.
    /// </summary>
    public bool ParseResults(string results, ref string message)
    {
        var str = true;
        message = string.Empty;
        try
        {
            if (string.IsNullOrEmpty(results))
                return false;

            var xmlDocument = new XmlDocument();
            // Clearing the resolver stops LoadXml from fetching external DTDs or entities that the
            // reply refers to.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(results);
            var xmlNode = xmlDocument.SelectSingleNode(ResourceStringLookup.jkz(29375));
            var flag = xmlNode != null;
            if (flag)
            {
                var xmlNode2 = xmlNode.SelectSingleNode(ResourceStringLookup.jkz(29064));
                var flag2 = xmlNode2 != null;
                if (flag2)
                {
                    // Plain assignment: the message was cleared at the start, so this text becomes
                    // its first part.
                    message = xmlNode2.InnerText;
                    this.QueueResponseMessage(xmlNode2.InnerText);
                }
                var xmlNode3 = xmlNode.SelectSingleNode(ResourceStringLookup.jkz(29057));
                var flag3 = xmlNode3 != null;
                if (flag3)
                {
                    // A separator and then the error node's text are appended after any earlier
                    // message text, and the call is marked as failed.
                    message += ResourceStringLookup.jkz(29087);
                    message += xmlNode3.InnerText;
                    str = false;
                }
                var xmlNode4 = xmlNode.SelectSingleNode(ResourceStringLookup.jkz(29081));
                var flag4 = xmlNode4 != null;
                if (flag4)
                    this.QueueResponseMessage(xmlNode4.InnerText);
            }
        }
        catch (Exception ex)
        {
            // Malformed XML lands here; the error text and the raw input are both appended to the
            // message.
            message += string.Format(ResourceStringLookup.jkz(29078), ex.Message, results);
            str = false;
        }

        return str;
    }

    /// <summary>
    /// Never lets constructor errors escape. On failure it returns null and message holds the
    /// formatted error, so callers must check the result for null before using it.
    /// </summary>
    public static IQlmCustomerInfo LoadDataSet(DataRow dr, out string message)
    {
        message = string.Empty;
        IQlmCustomerInfo result = null;
        try
        {
            result = new QlmCustomerInfo(dr);
        }
        catch (Exception ex)
        {
            message += string.Format(ResourceStringLookup.jkz(28168), ex.Message);
        }

        return result;
    }

    public string FullName
    {
        get => fullName;
        set => fullName = value;
    }

    public string Email
    {
        get => email;
        set => email = value;
    }

    public string Phone
    {
        get => phone;
        set => phone = value;
    }

    public string Fax
    {
        get => fax;
        set => fax = value;
    }

    public string Mobile
    {
        get => mobile;
        set => mobile = value;
    }

    public string Company
    {
        get => company;
        set => company = value;
    }

    public string Address1
    {
        get => address1;
        set => address1 = value;
    }

    public string Address2
    {
        get => address2;
        set => address2 = value;
    }

    public string State
    {
        get => state;
        set => state = value;
    }

    public string Country
    {
        get => country;
        set => country = value;
    }

    public string IpAddress
    {
        get => ipAddress;
        set => ipAddress = value;
    }

    public string Zip
    {
        get => zip;
        set => zip = value;
    }

    public string City
    {
        get => city;
        set => city = value;
    }

    public string Notes
    {
        get => notes;
        set => notes = value;
    }

    public string CreatedByAffiliate
    {
        get => createdByAffiliate;
        set => createdByAffiliate = value;
    }

    public string CustomerID
    {
        get => customerID;
        set => customerID = value;
    }

    public bool IncludeInMailList
    {
        get => includeInMailList;
        set => includeInMailList = value;
    }

    public bool PrivacyConsent
    {
        get => privacyConsent;
        set => privacyConsent = value;
    }

    public DateTime PrivacyConsentLastUpdate
    {
        get => privacyConsentLastUpdate;
        set => privacyConsentLastUpdate = value;
    }

    public ECustomerEvent CustomerEvent
    {
        get => customerEvent;
        set => customerEvent = value;
    }

    /// <summary>
    /// The organization object is left out of XML and JSON serialization, and its ID still goes out
    /// through the OrganizationID property.
    /// </summary>
    [XmlIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public IQlmOrganizationInfo OrganizationInfo
    {
        get => organizationInfo;
        set => organizationInfo = value;
    }

    /// <summary>
    /// Delegates to OrganizationInfo, so if that property was set to null, both the getter and the
    /// setter throw NullReferenceException.
    /// </summary>
    public int OrganizationID
    {
        get => OrganizationInfo.OrganizationID;
        set => OrganizationInfo.OrganizationID = value;
    }

    public DateTime CreationDate
    {
        get => creationDate;
        set => creationDate = value;
    }

    public DateTime ModifiedDate
    {
        get => modifiedDate;
        set => modifiedDate = value;
    }

    public string LoginName
    {
        get => loginName;
        set => loginName = value;
    }

    /// <summary>
    /// Filled only by the DataRow constructor or by this setter; the copy constructor leaves it
    /// null.
    /// </summary>
    public string TransientData
    {
        get => transientData;
        set => transientData = value;
    }

    public string UserData1
    {
        get => userData1;
        set => userData1 = value;
    }

    public string ExternalID
    {
        get => externalID;
        set => externalID = value;
    }

    public string EmailDistributionList
    {
        get => emailDistributionList;
        set => emailDistributionList = value;
    }
}
