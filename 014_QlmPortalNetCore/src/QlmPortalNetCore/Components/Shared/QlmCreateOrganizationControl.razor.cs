/*
 * Popup form that creates an organization for the affiliate taken from the cascaded portal
 * session. OnInitialized caches the affiliate ID and its user group, and OnParametersSetAsync
 * rebuilds the contact and user group dropdowns each time IsVisible turns true. The OK button
 * checks the name, resolves the contact e-mails to customer IDs, writes the organization through
 * QlmOrganizationMgr and adds an audit record. The form fields are state shared by the render tree
 * and the handlers; ResetFieldsAsync clears them and raises IsVisibleChanged(false) after a
 * successful OK, a Cancel or a close from inside. Errors are caught and written to the trace log
 * rather than thrown.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Mvc.Rendering;
using QlmPortal;
using QlmPortalNetCore.Services;
using QlmServerHelper;
using QlmServerUtils;
using System.Data;
using System.Linq.Expressions;

namespace QlmPortalNetCore.Components.Shared
{
  /// <summary>
  /// Markup is built in BuildRenderTree instead of a template, so the binding of every editor is
  /// wired by hand through the TextBox, ComboBox and NotesMemo helpers.
  /// </summary>
  public class QlmCreateOrganizationControl : ComponentBase
  {
    #region Private Constants
    private const string PageName = "QlmCreateOrganizationControl";
    #endregion

    #region Injected Services
    /// <summary>
    /// Used only by BuildCustomersListAsync to fetch the affiliate's customer records.
    /// </summary>
    [Inject]
    private CustomerService CustomerService { get; set; }

    /// <summary>
    /// Supplies the connection string, the audit trail manager and the affiliate group lookup used
    /// below.
    /// </summary>
    [Inject]
    private QlmPortalApp PortalApp { get; set; }
    #endregion

    #region Parameters
    /// <summary>
    /// Popup visibility, bound two-way by the consuming page.
    /// </summary>
    [Parameter]
    public bool IsVisible { get; set; }

    /// <summary>
    /// Raised with <c>false</c> when the popup closes from inside
    /// (OK, Cancel or Escape) after the fields have been reset.
    /// </summary>
    [Parameter]
    public EventCallback<bool> IsVisibleChanged { get; set; }

    /// <summary>
    /// Fired after an organization has been successfully created.
    /// </summary>
    [Parameter]
    public EventCallback OnOrganizationCreated { get; set; }

    /// <summary>
    /// Session cascaded from the portal page. Provides UserProfile.AffiliateID
    /// and the user name for the audit trail.
    /// </summary>
    [CascadingParameter(Name = "PortalSession")]
    public QlmPortalSession? PortalSession { get; set; }
    #endregion

    #region Form Fields
    /// <summary>
    /// Required: OnOkClickAsync refuses to create when this is empty or whitespace.
    /// </summary>
    private string OrganizationName { get; set; } = string.Empty;
    /// <summary>
    /// Primary and secondary contacts hold an e-mail chosen from Customers;
    /// CreateNewOrganizationAsync turns each into a customer ID, or leaves -1 when it is blank or
    /// unmatched.
    /// </summary>
    private string? PrimaryContactEmail { get; set; }
    private string? SecondaryContactEmail { get; set; }
    private string? SelectedUserGroup { get; set; }
    private string Domains { get; set; } = string.Empty;
    private string Notes { get; set; } = string.Empty;

    // Dropdown data
    private List<string> Customers { get; set; } = new();
    /// <summary>
    /// Holds the Text of each item that PopulateAffiliates returns; the chosen text is passed on as
    /// the organization's user group name, with "(None)" mapped to empty in OnOkClickAsync.
    /// </summary>
    private List<string> UserGroups { get; set; } = new();
    #endregion

    #region Private Fields
    // AffiliateID read from the session profile in OnInitialized
    private string? _cachedAffiliateID;
    // Affiliate group resolved in OnInitialized
    private QlmUserGroup? _cachedAffiliate;
    // True once the dropdowns have been loaded for the current opening of the popup
    private bool _lastIsVisibleObserved;
    #endregion

    #region Helper: Handle component traces
    /// <summary>
    /// Handle calls on PortalApp
    /// </summary>
    /// <returns>return the initialized PortalApp</returns>
    private QlmPortalApp GetPortalApp()
    {
      // Every use of the app service goes through this accessor, including the fallback group
      // lookups.
      return PortalApp;
    }

    /// <summary>
    /// Logs a trace event for this component.
    /// </summary>
    /// <param name="source">Trace Source</param>
    /// <param name="eventID">Trace Event ID</param>
    /// <param name="type">Event Type</param>
    /// <param name="category">Trace category</param>
    /// <param name="user">User Name</param>
    /// <param name="details">Trace details</param>
    private static void LogEvent(string source, int eventID, QlmPortalApp.EventType type, string category, string user, string details)
    {
      // All traces from this component pass the source QlmPortalControls and an empty user, with a
      // distinct event ID at each call site.
      QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(source, eventID, type, category, user, details);
    }
    #endregion

    #region Life Cycle
    /// <summary>
    /// Runs once per instance, before the first OnParametersSetAsync, so both caches are set (or
    /// left null) before any dropdown is built. The AffiliateID is read only here, so this instance
    /// never sees a later change in the session profile.
    /// </summary>
    protected override void OnInitialized()
    {
      // Any failure here leaves _cachedAffiliate null; BuildUserGroupsList and
      // CreateNewOrganizationAsync then repeat the lookup.
      try
      {
        var app = GetPortalApp();

        // A null session or profile gives a null ID, which BuildCustomersListAsync treats as
        // having no customers.
        _cachedAffiliateID = PortalSession?.UserProfile?.AffiliateID;
        LogEvent("QlmPortalControls", 322, QlmPortalApp.EventType.Verbose, "OnInitialized",
          string.Empty, $"[OnInitialized] Cached AffiliateID: {_cachedAffiliateID}");

        // Cache the affiliate group for UserGroupsList population using cached AffiliateID
        _cachedAffiliate = app.GetCachedUserGroup(_cachedAffiliateID, PortalSession);
      }
      catch (Exception ex)
      {
        // Don't throw - component continues rendering
        LogEvent("QlmPortalControls", 323, QlmPortalApp.EventType.Error, "OnInitialized",
          string.Empty, $"OnInitialized error: {ex.Message}");
      }
    }

    /// <summary>
    /// Loads the dropdown lists once each time the popup opens and clears the
    /// flag again when it closes.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
      // Trace: the popup opens (IsVisible true, flag false), so both lists load and the flag
      // becomes true; further parameter updates while it stays open skip the load; closing sets
      // the flag false, so the next opening loads again.
      if (IsVisible && !_lastIsVisibleObserved)
      {
        // Customers load before groups, and each list is rebuilt from scratch on every opening.
        await BuildCustomersListAsync();
        BuildUserGroupsList();
        _lastIsVisibleObserved = true;
      }
      else if (!IsVisible)
      {
        // Reset here so that the next change of IsVisible from false to true fetches fresh data.
        _lastIsVisibleObserved = false;
      }
    }
    #endregion


    #region Data Initialization
    /// <summary>
    /// Builds list of customers from N3NetCore Email table.
    /// Queries Emails where AffiliateID equals the cached AffiliateID.
    /// </summary>
    private async Task BuildCustomersListAsync()
    {
      // A failure is logged and leaves Customers holding the list from the previous load.
      try
      {
        LogEvent("QlmPortalControls", 353, QlmPortalApp.EventType.Verbose, "BuildCustomersListAsync",
          string.Empty, "Building customers list from N3NetCore Emails...");

        // With no AffiliateID in the session, no customers are loaded
        // instead of running the query with an empty ID.
        if (string.IsNullOrWhiteSpace(_cachedAffiliateID))
        {
          Customers = new List<string>();
          // Requests a render so that both contact combos show the emptied list.
          StateHasChanged();
          return;
        }
        var affiliateIdToUse = _cachedAffiliateID;

        LogEvent("QlmPortalControls", 354, QlmPortalApp.EventType.Operation, "BuildCustomersListAsync",
          string.Empty, $"[BUILD] Using AffiliateID: {affiliateIdToUse}, Cached AffiliateID: {_cachedAffiliateID}");

        // Query all customers for affiliate
        List<CustomerService.CustomerRecord>? allCustomers = await CustomerService.GetAllCustomersAsync(affiliateIdToUse);

        // Extract valid email addresses and sort them
        List<string> emails = allCustomers
          .Where(c => !string.IsNullOrWhiteSpace(c.Email))
          .Select(c => c.Email)
          .Distinct()
          .OrderBy(e => e)
          .ToList();

        Customers = new List<string>(emails);
        StateHasChanged();

        LogEvent("QlmPortalControls", 355, QlmPortalApp.EventType.Operation, "BuildCustomersListAsync",
          string.Empty, $"Populated {emails.Count} email addresses for dropdown");
      }
      catch (Exception ex)
      {
        LogEvent("QlmPortalControls", 356, QlmPortalApp.EventType.Error, "BuildCustomersListAsync",
          string.Empty, $"Error building customers list: {ex.Message}");
      }
    }

    /// <summary>
    /// Builds list of affiliate user groups from WPC_UserGroups.
    /// Uses the affiliate group cached in OnInitialized, or resolves it again when missing.
    /// </summary>
    private void BuildUserGroupsList()
    {
      try
      {
        LogEvent("QlmPortalControls", 324, QlmPortalApp.EventType.Operation, "BuildUserGroupsList",
          string.Empty, "[LIST] Building user groups list");

        // The cached group is preferred. The lookup is repeated only when OnInitialized left it
        // null, and if that lookup fails too, affiliate stays null and PopulateAffiliates still
        // runs.
        QlmUserGroup? affiliate = _cachedAffiliate;
        if (affiliate == null)
        {
          try
          {
            affiliate = GetPortalApp().GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession);
            LogEvent("QlmPortalControls", 325, QlmPortalApp.EventType.Verbose, "BuildUserGroupsList",
              string.Empty, $"[LIST] Affiliate group reloaded for AffiliateID: {_cachedAffiliateID}");
          }
          catch (Exception ex)
          {
            LogEvent("QlmPortalControls", 326, QlmPortalApp.EventType.Warning, "BuildUserGroupsList",
              string.Empty, $"[LIST] GetTempAffiliateRecord reload failed: {ex.Message}");
          }
        }
        else
        {
          LogEvent("QlmPortalControls", 327, QlmPortalApp.EventType.Verbose, "BuildUserGroupsList",
            string.Empty, $"[LIST] Using cached affiliate group for AffiliateID: {_cachedAffiliateID}");
        }

        string errorMsg = string.Empty;

        // Preserve currently selected value before clearing
        string? preserveSelection = SelectedUserGroup;

        QlmPortalApp app = GetPortalApp();
        QlmProducts products = new QlmProducts(app);
        List<SelectListItem> affiliateGroups = new List<SelectListItem>();
        // A non-empty errorMsg is only logged, and whatever items affiliateGroups then holds are
        // still copied.
        products.PopulateAffiliates(affiliateGroups, affiliate, out errorMsg);

        if (!string.IsNullOrEmpty(errorMsg))
        {
          LogEvent("QlmPortalControls", 328, QlmPortalApp.EventType.Warning, "BuildUserGroupsList",
            string.Empty, $"[LIST] PopulateAffiliates failed: {errorMsg}");
        }

        // Clear and populate the UserGroups list from the query result
        UserGroups.Clear();
        // UserGroups is cleared in place and refilled with the item texts only; the item values
        // are not kept.
        foreach (var item in affiliateGroups)
        {
          UserGroups.Add(item.Text);
        }

        LogEvent("QlmPortalControls", 329, QlmPortalApp.EventType.Verbose, "BuildUserGroupsList",
          string.Empty, $"[LIST] Loaded {UserGroups.Count} affiliate groups from cache");

        // Auto-select: restore the preserved selection if it exists in the loaded options.
        // Otherwise pick the first item.
        if (!string.IsNullOrEmpty(preserveSelection) && UserGroups.Contains(preserveSelection))
        {
          // With groups [Gold, Silver], a previous Silver stays selected, while a previous Bronze
          // or null falls to Gold. When the list is empty, SelectedUserGroup is left as it was.
          SelectedUserGroup = preserveSelection;
          LogEvent("QlmPortalControls", 331, QlmPortalApp.EventType.Verbose, "BuildUserGroupsList",
            string.Empty, $"[LIST] Restored preserved selection: {preserveSelection}");
        }
        else if (UserGroups.Count > 0)
        {
          SelectedUserGroup = UserGroups[0];
          LogEvent("QlmPortalControls", 332, QlmPortalApp.EventType.Verbose, "BuildUserGroupsList",
            string.Empty, $"[LIST] Auto-selected first option: {SelectedUserGroup}");
        }

        LogEvent("QlmPortalControls", 333, QlmPortalApp.EventType.Operation, "BuildUserGroupsList",
          string.Empty, $"Loaded {UserGroups.Count} affiliate groups from cache");

        StateHasChanged();
      }
      catch (Exception ex)
      {
        LogEvent("QlmPortalControls", 334, QlmPortalApp.EventType.Error, "BuildUserGroupsList",
          string.Empty, ex.Message);
      }
    }
    #endregion

    #region Organization Creation

    /// <summary>
    /// Validates the form, creates the organization, resets the form and notifies the page.
    /// </summary>
    private async Task OnOkClickAsync()
    {
      // An empty or whitespace name stops here: only a warning is logged, nothing is reset, and
      // the popup stays open with the values entered.
      if (string.IsNullOrWhiteSpace(OrganizationName))
      {
        LogEvent("QlmPortalControls", 358, QlmPortalApp.EventType.Warning, "CreateOrganization",
          string.Empty, "Organization name is required");
        return;
      }

      try
      {
        LogEvent("QlmPortalControls", 359, QlmPortalApp.EventType.Operation, "CreateOrganization",
          string.Empty, $"Creating organization: {OrganizationName}");

        string primaryContact = PrimaryContactEmail ?? string.Empty;
        string secondaryContact = SecondaryContactEmail ?? string.Empty;
        // "(None)" and an empty selection both become an empty group name.
        string userGroup = !string.IsNullOrEmpty(SelectedUserGroup) && SelectedUserGroup != "(None)"
          ? SelectedUserGroup
          : string.Empty;

        // This form always passes false for letting organization users acquire licenses.
        int organizationId = await CreateNewOrganizationAsync(
          OrganizationName,
          primaryContact,
          secondaryContact,
          userGroup,
          Domains,
          Notes,
          allowOrganizationUsersToAcquireLicenses: false);

        // CreateNewOrganizationAsync reports every failure as -1, including exceptions it catches
        // itself. The catch below therefore sees errors from the reset, the page callback or the
        // argument setup.
        if (organizationId != -1)
        {
          LogEvent("QlmPortalControls", 360, QlmPortalApp.EventType.Operation, "CreateOrganization",
            string.Empty, $"Organization created successfully with ID: {organizationId}");

          // The form is reset first, which raises IsVisibleChanged(false), and the page is
          // notified after that. On failure neither happens, so the popup stays open with the
          // user's input.
          await ResetFieldsAsync();
          await OnOrganizationCreated.InvokeAsync();
        }
        else
        {
          LogEvent("QlmPortalControls", 361, QlmPortalApp.EventType.Error, "CreateOrganization",
            string.Empty, "CreateNewOrganizationAsync returned -1 (failed)");
        }
      }
      catch (Exception ex)
      {
        LogEvent("QlmPortalControls", 362, QlmPortalApp.EventType.Error, "CreateOrganization",
          string.Empty, $"Error creating organization: {ex.Message}");
      }
    }

    /// <summary>
    /// Creates a new organization in the portal database through QlmOrganizationMgr
    /// and records it in the audit trail.
    /// </summary>
    /// <returns>Organization ID if successful, -1 if failed</returns>
    private async Task<int> CreateNewOrganizationAsync(string orgName, string primaryContact, string secondaryContact,
      string userGroup, string domains, string notes, bool allowOrganizationUsersToAcquireLicenses)
    {
      // Stays -1 until DbAddOrganization returns an ID, so an exception before that point yields
      // -1. An exception in the audit step after success still returns the new ID, because the ID
      // is stored first.
      int retOrgID = -1;
      try
      {
        LogEvent("QlmPortalControls", 335, QlmPortalApp.EventType.Verbose, "CreateNewOrganizationAsync",
          string.Empty, $"[CREATE_ORG] Creating org {orgName}");

        // Get affiliate group for the e-mail lookups
        QlmUserGroup? affiliate = _cachedAffiliate;
        // -1 is passed as the new organization's ID; the ID used afterwards is the one
        // DbAddOrganization returns.
        int newOrgID = -1;
        int primaryCustomerId = -1;
        int secondaryCustomerId = -1;
        // The context is built from the app's connection string and shared by the manager and the
        // QlmOrganization object.
        var context = new QlmContext(GetPortalApp().connectionString);
        var organizationMgr = new QlmOrganizationMgr(context);

        // Same fallback as in BuildUserGroupsList. The group is passed to QlmEmails for the
        // contact lookups, and a failed lookup leaves it null.
        if (affiliate == null)
        {
          try
          {
            affiliate = GetPortalApp().GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession);
          }
          catch (Exception ex)
          {
            LogEvent("QlmPortalControls", 336, QlmPortalApp.EventType.Warning, "CreateNewOrganizationAsync",
              string.Empty, $"[CREATE_ORG] GetTempAffiliateRecord failed: {ex.Message}");
          }
        }

        // Look up customer record by email if provided.
        if (!string.IsNullOrEmpty(primaryContact))
        {
          LogEvent("QlmPortalControls", 337, QlmPortalApp.EventType.Verbose, "CreateNewOrganizationAsync",
            string.Empty, $"[CREATE_ORG] Looking up primary customer: {primaryContact}");
          QlmEmails primaryContactHandler = new QlmEmails(GetPortalApp(), affiliate);
          DataTable primaryContactRecord = primaryContactHandler.GetEmailRecord(primaryContact);
          // A contact counts only when exactly one row matches. Zero rows, several rows, a null
          // table, or a null or DBNull UserID leave primaryCustomerId at -1, and creation still
          // goes ahead.
          if (primaryContactRecord != null && primaryContactRecord.Rows.Count == 1)
          {
            if (primaryContactRecord.Rows[0]["UserID"] != null && primaryContactRecord.Rows[0]["UserID"] != DBNull.Value)
            {
              // Convert.ToInt32 throws on a non-numeric or out-of-range UserID, which aborts the
              // whole creation through the outer catch.
              primaryCustomerId = Convert.ToInt32(primaryContactRecord.Rows[0]["UserID"]);
              LogEvent("QlmPortalControls", 338, QlmPortalApp.EventType.Verbose, "CreateNewOrganizationAsync",
                string.Empty, $"[CREATE_ORG] Found primary Customer ID: {primaryCustomerId}");
            }
            else
            {
              LogEvent("QlmPortalControls", 339, QlmPortalApp.EventType.Warning, "CreateNewOrganizationAsync",
                string.Empty, $"[CREATE_ORG] Primary contact has no UserID: {primaryContact}");
            }
          }
          else
          {
            LogEvent("QlmPortalControls", 340, QlmPortalApp.EventType.Warning, "CreateNewOrganizationAsync",
              string.Empty, $"[CREATE_ORG] Primary contact {primaryContact} not found or ambiguous (rows={primaryContactRecord?.Rows.Count ?? 0}) — proceeding with 0");
          }
        }

        // Handled the same way as the primary contact. The two lookups are independent, so nothing
        // stops the same e-mail from being given for both.
        if (!string.IsNullOrEmpty(secondaryContact))
        {
          LogEvent("QlmPortalControls", 342, QlmPortalApp.EventType.Verbose, "CreateNewOrganizationAsync",
            string.Empty, $"[CREATE_ORG] Looking up secondary customer: {secondaryContact}");
          QlmEmails secondaryContactHandler = new QlmEmails(GetPortalApp(), affiliate);
          DataTable secondaryContactRecord = secondaryContactHandler.GetEmailRecord(secondaryContact);
          if (secondaryContactRecord != null && secondaryContactRecord.Rows.Count == 1)
          {
            if (secondaryContactRecord.Rows[0]["UserID"] != null && secondaryContactRecord.Rows[0]["UserID"] != DBNull.Value)
            {
              secondaryCustomerId = Convert.ToInt32(secondaryContactRecord.Rows[0]["UserID"]);
              LogEvent("QlmPortalControls", 343, QlmPortalApp.EventType.Verbose, "CreateNewOrganizationAsync",
                string.Empty, $"[CREATE_ORG] Found secondary Customer ID: {secondaryCustomerId}");
            }
            else
            {
              LogEvent("QlmPortalControls", 344, QlmPortalApp.EventType.Warning, "CreateNewOrganizationAsync",
                string.Empty, $"[CREATE_ORG] Secondary contact has no UserID: {secondaryContact}");
            }
          }
          else
          {
            LogEvent("QlmPortalControls", 345, QlmPortalApp.EventType.Warning, "CreateNewOrganizationAsync",
              string.Empty, $"[CREATE_ORG] Secondary contact {secondaryContact} not found or ambiguous (rows={secondaryContactRecord?.Rows.Count ?? 0}) — proceeding with 0");
          }
        }

        LogEvent("QlmPortalControls", 347, QlmPortalApp.EventType.Verbose, "CreateNewOrganizationAsync",
          string.Empty, $"[CREATE_ORG] Final values for '{orgName}' — Primary: {primaryCustomerId}, Secondary: {secondaryCustomerId}, UserGroup: {userGroup}.");

        LogEvent("QlmPortalControls", 349, QlmPortalApp.EventType.Verbose, "CreateNewOrganizationAsync",
          string.Empty, "[CREATE_ORG] Adding organization to database");

        // Create organization using QlmOrganizationMgr with QlmOrganization
        var org = new QlmServerUtils.QlmOrganization(context, newOrgID, orgName, primaryCustomerId, secondaryCustomerId, userGroup, notes, domains, allowOrganizationUsersToAcquireLicenses);
        // DbAddOrganization signals failure by returning -1.
        int orgID = organizationMgr.DbAddOrganization(org);

        if (orgID != -1)
        {
          retOrgID = orgID;

          // The audit record is written only when the app has an audit trail manager; without one,
          // creation still counts as successful.
          var atMgr = GetPortalApp().AuditTrailMgr;
          if (atMgr != null)
          {
            string orgIDStr = Convert.ToString(orgID);
            string atDetails = $"Create Organization : Assigned ID: {orgIDStr}{Environment.NewLine}";
            // Records the session user name, falling back to Administrator when there is no
            // session or profile.
            atMgr.AddAuditTrailRecord(81, "CreateOrganization", atDetails, PortalSession?.UserProfile?.UserName ?? "Administrator");
          }

          LogEvent("QlmPortalControls", 350, QlmPortalApp.EventType.Operation, "CreateNewOrganizationAsync",
            string.Empty, $"[CREATE_ORG] Organization created successfully with ID: {orgID}");
        }
        else
        {
          LogEvent("QlmPortalControls", 351, QlmPortalApp.EventType.Error, "CreateNewOrganizationAsync",
            string.Empty, "[CREATE_ORG] DbAddOrganization returned -1");
        }
      }
      catch (Exception ex)
      {
        LogEvent("QlmPortalControls", 352, QlmPortalApp.EventType.Error, "CreateNewOrganizationAsync",
          string.Empty, $"[CREATE_ORG] Error joining organization: {ex.Message}");
      }
      return retOrgID;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Cancel only resets the form; the IsVisibleChanged(false) raised by ResetFieldsAsync is what
    /// closes the popup.
    /// </summary>
    private async Task OnCancelAsync()
    {
      LogEvent("QlmPortalControls", 357, QlmPortalApp.EventType.Operation, "OnCancel",
        string.Empty, $"Cancel button clicked");

      await ResetFieldsAsync();
    }

    /// <summary>
    /// Resets the form when the popup is closed from inside (e.g. Escape).
    /// </summary>
    private async Task OnVisibleChangedAsync(bool isVisible)
    {
      // Reacts only when the popup reports closing while the parameter still says visible, as with
      // Escape. When the page itself has set IsVisible to false, nothing is reset here.
      if (!isVisible && IsVisible)
      {
        LogEvent("QlmPortalControls", 363, QlmPortalApp.EventType.Verbose, "OnVisibleChanged",
          string.Empty, "Popup closed, resetting fields");
        await ResetFieldsAsync();
      }
    }

    /// <summary>
    /// Clears the form fields and asks the container to close the popup.
    /// </summary>
    private async Task ResetFieldsAsync()
    {
      // Fields are cleared before the page is told to close, so the next opening starts blank;
      // SelectedUserGroup is then set again by BuildUserGroupsList.
      OrganizationName = string.Empty;
      PrimaryContactEmail = null;
      SecondaryContactEmail = null;
      SelectedUserGroup = null;
      Domains = string.Empty;
      Notes = string.Empty;
      // This is the only place the component asks to be closed; StateHasChanged afterwards renders
      // the cleared fields.
      await IsVisibleChanged.InvokeAsync(false);
      StateHasChanged();
    }

    /// <summary>
    /// Localizes a UI string from .resx files.
    /// Falls back to shared QlmPortalResources, then returns key if not found.
    /// </summary>
    private string L(string key)
    {
      try
      {
        string localized = QlmPortalNetCore.Resources.QlmCreateOrganizationControlResources.GetString(key);
        // A string from the control's own resources is used only when it is non-empty and differs
        // from the key. Otherwise, or if that lookup throws, the shared resources are asked. For a
        // key K missing from both, K itself comes back if the shared lookup throws.
        if (!string.IsNullOrEmpty(localized) && localized != key)
          return localized;
      }
      catch { }
      try
      {
        // Fallback to shared resources
        return QlmPortalNetCore.Resources.QlmPortalResources.GetString(key);
      }
      catch { return key; }
    }

    #endregion

    #region Rendering

    /// <summary>
    /// Renders a DevExpress popup whose visibility follows the IsVisible parameter; its own close
    /// requests go to OnVisibleChangedAsync rather than straight to the page.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenComponent<DxPopup>(0);
      builder.AddComponentParameter(1, "Visible", IsVisible);
      builder.AddComponentParameter(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, OnVisibleChangedAsync));
      builder.AddComponentParameter(3, "HeaderText", L("pcCreateOrganization.HeaderText"));
      builder.AddComponentParameter(4, "Width", "500px");
      builder.AddComponentParameter(5, "MinWidth", "450px");
      builder.AddComponentParameter(6, "Height", "550px");
      builder.AddComponentParameter(7, "MaxHeight", "min(600px, 85vh)");
      builder.AddComponentParameter(8, "CloseOnEscape", true);
      // With no close button, the popup closes from inside only through Escape, a successful OK or
      // Cancel.
      builder.AddComponentParameter(9, "ShowCloseButton", false);
      builder.AddComponentParameter(10, "AllowResize", true);
      builder.AddComponentParameter(11, "AllowDrag", true);
      builder.AddComponentParameter(12, "BodyCssClass", "create-organization-popup-body");
      // The element info is ignored. RenderBody serves as the body fragment and is rebuilt on each
      // render, so the editors get the current field values.
      builder.AddAttribute(13, "BodyContentTemplate", (RenderFragment<IPopupElementInfo>)(info => RenderBody));
      builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "create-organization-content");

      builder.OpenElement(2, "div");
      builder.AddAttribute(3, "class", "organization-form-fields");
      RenderFormGroup(builder, 4, "org-name", "Organization.Caption",
        TextBox("org-name", OrganizationName, value => OrganizationName = value, () => OrganizationName));
      // Primary and secondary contacts share the Customers list; only the user group combo sets a
      // list render mode.
      RenderFormGroup(builder, 5, "primary-contact", "PrimaryContact.Caption",
        ComboBox("primary-contact", Customers, PrimaryContactEmail, value => PrimaryContactEmail = value, () => PrimaryContactEmail, null));
      RenderFormGroup(builder, 6, "secondary-contact", "SecondaryContact.Caption",
        ComboBox("secondary-contact", Customers, SecondaryContactEmail, value => SecondaryContactEmail = value, () => SecondaryContactEmail, null));
      RenderFormGroup(builder, 7, "user-group", "UserGroup.Caption",
        ComboBox("user-group", UserGroups, SelectedUserGroup, value => SelectedUserGroup = value, () => SelectedUserGroup, ListRenderMode.Virtual));
      RenderFormGroup(builder, 8, "domains", "Domains.Caption",
        TextBox("domains", Domains, value => Domains = value, () => Domains));
      RenderFormGroup(builder, 9, "notes", "Notes.Caption", NotesMemo());
      builder.CloseElement();

      builder.OpenElement(10, "div");
      builder.AddAttribute(11, "class", "form-buttons");
      builder.OpenComponent<DxButton>(12);
      builder.AddComponentParameter(13, "Text", L("btnOkCreateOrganizationResource.Text"));
      builder.AddComponentParameter(14, "RenderStyle", ButtonRenderStyle.Primary);
      // OK and Cancel have separate handlers, and each closes the popup only through
      // ResetFieldsAsync.
      builder.AddComponentParameter(15, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnOkClickAsync));
      builder.AddComponentParameter(16, "CssClass", "create-org-btn-ok");
      builder.CloseComponent();
      builder.OpenComponent<DxButton>(17);
      builder.AddComponentParameter(18, "Text", L("btnCancelCreateOrganizationResource.Text"));
      builder.AddComponentParameter(19, "RenderStyle", ButtonRenderStyle.Secondary);
      builder.AddComponentParameter(20, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelAsync));
      builder.AddComponentParameter(21, "CssClass", "create-org-btn-cancel");
      builder.CloseComponent();
      builder.CloseElement();

      builder.CloseElement();
    }

    private void RenderFormGroup(RenderTreeBuilder builder, int sequence, string inputId, string captionKey, RenderFragment editor)
    {
      // Each group gets its own region from an outer sequence number (4 to 9 in RenderBody).
      // Numbering restarts at 0 inside a region, so every group can reuse the same inner numbers
      // without breaking render diffing.
      builder.OpenRegion(sequence);
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "form-group");
      builder.OpenElement(2, "label");
      builder.AddAttribute(3, "class", "form-label");
      builder.AddAttribute(4, "for", inputId);
      builder.AddContent(5, L(captionKey));
      builder.AddContent(6, ":");
      builder.CloseElement();
      // The editor is placed inside the group's div, after the label whose for attribute matches
      // the editor's Id.
      builder.AddContent(7, editor);
      builder.CloseElement();
      builder.CloseRegion();
    }

    /// <summary>
    /// The value and setter are captured on each render. TextChanged writes through the setter, and
    /// the expression tells the editor which property it is bound to.
    /// </summary>
    private RenderFragment TextBox(string id, string text, Action<string> setText, Expression<Func<string>> textExpression) => builder =>
    {
      builder.OpenComponent<DxTextBox>(0);
      builder.AddComponentParameter(1, "Id", id);
      builder.AddComponentParameter(2, "CssClass", "form-input");
      builder.AddComponentParameter(3, "Text", text);
      builder.AddComponentParameter(4, "TextChanged", EventCallback.Factory.Create<string>(this, setText));
      builder.AddComponentParameter(5, "TextExpression", textExpression);
      builder.CloseComponent();
    };

    private RenderFragment ComboBox(string id, IEnumerable<string> data, string? value, Action<string> setValue,
      Expression<Func<string?>> valueExpression, ListRenderMode? renderMode) => builder =>
    {
      builder.OpenComponent<DxComboBox<string, string>>(0);
      builder.AddComponentParameter(1, "Data", data);
      builder.AddComponentParameter(2, "Id", id);
      builder.AddComponentParameter(3, "CssClass", "form-input");
      // Typing is off, so the value can only be one of the items in data, or null after the clear
      // button is used.
      builder.AddComponentParameter(4, "AllowUserInput", false);
      builder.AddComponentParameter(5, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
      // Sequence 6 is emitted only when a mode is given; because the numbers are fixed, skipping
      // it keeps the diffing of the other parameters stable.
      if (renderMode.HasValue)
      {
        builder.AddComponentParameter(6, "ListRenderMode", renderMode.Value);
      }
      builder.AddComponentParameter(7, "SearchMode", ListSearchMode.AutoSearch);
      builder.AddComponentParameter(8, "Value", value);
      builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
      builder.AddComponentParameter(10, "ValueExpression", valueExpression);
      builder.CloseComponent();
    };

    /// <summary>
    /// Same binding pattern as TextBox, but bound directly to Notes and showing five rows.
    /// </summary>
    private RenderFragment NotesMemo() => builder =>
    {
      builder.OpenComponent<DxMemo>(0);
      builder.AddComponentParameter(1, "Id", "notes");
      builder.AddComponentParameter(2, "Rows", 5);
      builder.AddComponentParameter(3, "CssClass", "form-input");
      builder.AddComponentParameter(4, "Text", Notes);
      builder.AddComponentParameter(5, "TextChanged", EventCallback.Factory.Create<string>(this, (Action<string>)(value => Notes = value)));
      builder.AddComponentParameter(6, "TextExpression", (Expression<Func<string>>)(() => Notes));
      builder.CloseComponent();
    };

    #endregion
  }
}
