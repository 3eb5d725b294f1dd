/*
 * Holds one organization record (ID, name, notes, domains, primary and secondary contact IDs, user
 * group ID and a license-acquisition flag) as a serializable, COM-visible class. Its properties
 * store and return values exactly as given, with no validation. The copy constructor copies field
 * by field from any IQlmOrganizationInfo implementation.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib;

/// <summary>
/// QlmOrganizationInfo
/// </summary>
[ToolboxItem(false)]
[ComVisible(true)]
[Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2")]
[ProgId("Bratelor.QlmOrganizationInfo")]
[Serializable]
public class QlmOrganizationInfo : IQlmOrganizationInfo
{
    /// <summary>
    /// Starts at -1 from the parameterless constructor and from the copy constructor when the
    /// source is null; any other int can be set later.
    /// </summary>
    private int organizationID;
    private string organizationName;
    private string organizationNotes;
    private string domains;
    private int primaryContactID;
    private int secondaryContactID;
    private string userGroupID;
    /// <summary>
    /// The explicit false matches the bool default, so both constructors leave the flag off unless
    /// a source supplies it.
    /// </summary>
    private bool allowOrganizationUsersToAcquireLicenses = false;

    public QlmOrganizationInfo()
    {
        organizationID = -1;
    }

    /// <summary>
    /// With a null source only the ID is set to -1; strings stay null, contact IDs stay 0 and the
    /// flag stays false, the same as a new empty instance.
    /// </summary>
    public QlmOrganizationInfo(IQlmOrganizationInfo source)
    {
        if (source == null)
        {
            organizationID = -1;
            return;
        }

        // Reads go through the interface getters, so the copy takes whatever values the source's
        // implementation returns; string references are shared, which is harmless because strings
        // are immutable.
        organizationID = source.OrganizationID;
        organizationName = source.OrganizationName;
        organizationNotes = source.OrganizationNotes;
        domains = source.Domains;
        primaryContactID = source.PrimaryContactID;
        secondaryContactID = source.SecondaryContactID;
        userGroupID = source.UserGroupID;
        allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
    }


    /// <summary>
    /// OrganizationID
    /// </summary>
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
    /// OrganizationName
    /// </summary>
    public string OrganizationName
    {
        get
        {
            return organizationName;
        }
        set
        {
            organizationName = value;
        }
    }

    /// <summary>
    /// OrganizationNotes
    /// </summary>
    public string OrganizationNotes
    {
        get
        {
            return organizationNotes;
        }
        set
        {
            organizationNotes = value;
        }
    }

    /// <summary>
    /// PrimaryContactID
    /// </summary>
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

    /// <summary>
    /// SecondaryContactID
    /// </summary>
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

    /// <summary>
    /// UserGroupID
    /// </summary>
    public string UserGroupID
    {
        get
        {
            return userGroupID;
        }
        set
        {
            userGroupID = value;
        }
    }

    /// <summary>
    /// Domains
    /// </summary>
    public string Domains
    {
        get
        {
            return domains;
        }
        // The text is stored whole and never split or parsed.
        set
        {
            domains = value;
        }
    }

    /// <summary>
    /// AllowOrganizationUsersToAcquireLicenses
    /// </summary>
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
}
