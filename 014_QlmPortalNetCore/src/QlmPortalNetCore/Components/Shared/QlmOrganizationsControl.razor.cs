/*
 * Drives a popup that lists the organizations visible to the current affiliate in a DevExpress
 * grid and lets the user create, edit and delete them. When the parent makes the popup visible and
 * nothing is loaded yet, OnParametersSetAsync checks the portal license and calls
 * LoadOrganizations. LoadOrganizations fetches organizations from the portal app, resolves contact
 * emails with a single dataset query and maps each result to an OrganizationRecord. The create,
 * edit and delete popups are driven by the Show* flags, and a create, an update or a successful
 * delete reloads the list; after an edit, the grid selection is restored by id. Failures are
 * logged, and failed user actions are surfaced through ErrorMessage and the error popup, while
 * closing is reported to the parent through IsVisibleChanged.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using QlmLicenseLib;
using QlmServerUtils;
using QlmPortalNetCore.Services;
using QlmPortalNetCore.Resources;

namespace QlmPortalNetCore.Components.Shared;

public partial class QlmOrganizationsControl : ComponentBase
{
    /// <summary>
    /// Interpolating nameof gives the class name as a compile-time constant string; the log calls
    /// below pass the same text as a literal source.
    /// </summary>
    private const string CONTROL_NAME = $"{nameof(QlmOrganizationsControl)}";

    #region Injected Services

    /// <summary>
    /// Used here only for the delete call; creating and editing are left to the child popups.
    /// </summary>
    [Inject]
    private OrganizationService OrganizationService { get; set; } = default!;

    /// <summary>
    /// Resolves the current affiliate from the cascaded session, which decides which organizations
    /// are listed.
    /// </summary>
    [Inject]
    private AffiliateService AffiliateService { get; set; } = default!;

    /// <summary>
    /// Supplies the license check, the organization lookup, the license web service used for the
    /// email query and the audit trail manager.
    /// </summary>
    [Inject]
    private QlmPortalApp PortalApp { get; set; } = default!;

    [Inject]
    private IConfiguration Configuration { get; set; } = default!;

    #endregion

    #region Parameters

    /// <summary>
    /// Two-way bound with IsVisibleChanged: this control never sets IsVisible itself, it only asks
    /// the parent to change it.
    /// </summary>
    [Parameter]
    public bool IsVisible { get; set; }

    [Parameter]
    public EventCallback<bool> IsVisibleChanged { get; set; }

    /// <summary>
    /// Cascaded by the name "PortalSession" and may be null; it is passed to the affiliate and
    /// organization lookups and supplies the audit trail user name.
    /// </summary>
    [CascadingParameter(Name = "PortalSession")]
    public QlmPortalSession? PortalSession { get; set; }

    #endregion

    #region State Variables

    /// <summary>
    /// Null until the grid has rendered and been attached, which is why ShowColumnChooserPopup
    /// checks it first.
    /// </summary>
    private IGrid? grid;

    /// <summary>
    /// True while LoadOrganizations runs, so the markup can show a loading state.
    /// </summary>
    private bool IsLoading { get; set; } = false;
    /// <summary>
    /// An empty list is what triggers loading in OnParametersSetAsync, so an affiliate with no
    /// organizations gets a fresh load each time parameters are set while the popup is visible.
    /// </summary>
    private List<OrganizationService.OrganizationRecord> Organizations { get; set; } = new();
    /// <summary>
    /// Filled by the grid with plain objects; edit and delete use only the first item, and only if
    /// it is an OrganizationRecord.
    /// </summary>
    private IReadOnlyList<object> SelectedOrganizations { get; set; } = Array.Empty<object>();
    /// <summary>
    /// Starts at 10, one of the PageSizeOptions values offered to the user.
    /// </summary>
    private int CurrentPageSize { get; set; } = 10;
    private List<int> PageSizeOptions { get; set; } = new() { 8, 10, 15, 20, 25, 50, 100 };

    private bool ShowCreateOrganization { get; set; } = false;
    private bool ShowEditOrganization { get; set; } = false;
    /// <summary>
    /// The record handed to the edit popup while ShowEditOrganization is true; cleared once an
    /// update completes.
    /// </summary>
    private OrganizationService.OrganizationRecord? SelectedOrganizationToEdit { get; set; } = null;
    /// <summary>
    /// Set when the edit popup opens and consumed and cleared by RestorePreviousSelection after the
    /// reload that follows an update.
    /// </summary>
    private int? PreviouslySelectedOrganizationId { get; set; } = null;

    private bool ShowDeleteOrganization { get; set; } = false;
    /// <summary>
    /// The record awaiting confirmation; DeleteOrganization does nothing while this is null.
    /// </summary>
    private OrganizationService.OrganizationRecord? SelectedOrganizationToDelete { get; set; } = null;

    /// <summary>
    /// Shown together with ErrorMessage, which must be set first so the popup opens with the right
    /// text.
    /// </summary>
    private bool ShowErrorPopup { get; set; } = false;
    private string ErrorMessage { get; set; } = string.Empty;

    #endregion

    /// <summary>
    /// Gets the QlmPortalApp instance from the injected service
    /// </summary>
    private QlmPortalApp GetPortalApp()
    {
        return PortalApp;
    }

    /// <summary>
    /// Logs an event through the QlmPortal page logger
    /// </summary>
    private static void LogEvent(string source, int eventID, QlmPortalApp.EventType type, string category, string user, string details)
    {
        // Forwards to the portal page's static logger, so every entry from this control lands in
        // the same log.
        Pages.QlmPortal.LogEvent(source, eventID, type, category, user, details);
    }

    #region Lifecycle Methods

    /// <summary>
    /// Runs every time the parent passes parameters. It loads only when the popup is visible and
    /// the list is empty, so reopening after a close keeps the earlier list. An invalid license
    /// returns without loading, which leaves the list empty, so the check repeats on the next
    /// parameter set. Exceptions are logged and swallowed so that rendering continues.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (IsVisible && Organizations.Count == 0)
        {
            try
            {
                LogEvent("QlmOrganizationsControl", 601, QlmPortalApp.EventType.Information, "OnParametersSetAsync", "", "Popup visible without loaded organizations");
                if (!PortalApp.IsLicenseValid)
                {
                    LogEvent("QlmOrganizationsControl", 602, QlmPortalApp.EventType.Warning, "OnParametersSetAsync", "", "License not valid");
                    return;
                }
                LogEvent("QlmOrganizationsControl", 603, QlmPortalApp.EventType.Information, "OnParametersSetAsync", "", "Loading organizations");
                await LoadOrganizations();
            }
            catch (Exception ex)
            {
                LogEvent("QlmOrganizationsControl", 604, QlmPortalApp.EventType.Error, "OnParametersSetAsync", "", $"Error: {ex.Message}");
            }
        }
    }

    #endregion

    #region Organization Loading

    /// <summary>
    /// Sets IsLoading and re-renders before the synchronous fetch so the loading state is visible.
    /// If anything throws, Organizations keeps its previous contents and only a log entry is
    /// written. The finally block always clears IsLoading and re-renders.
    /// </summary>
    private async Task LoadOrganizations()
    {
        LogEvent("QlmOrganizationsControl", 580, QlmPortalApp.EventType.Information, "LoadOrganizations", "", "Starting");
        IsLoading = true;
        StateHasChanged();

        try
        {
            // The affiliate may be null; the log then shows "NULL", and the null is still passed
            // on to GetVisibleOrganizations.
            var affiliate = AffiliateService.GetCurrentAffiliate(PortalSession);
            LogEvent("QlmOrganizationsControl", 581, QlmPortalApp.EventType.Information, "LoadOrganizations", "", $"Affiliate: {affiliate?.AffiliateID ?? "NULL"}");

            var orgs = PortalApp.GetVisibleOrganizations(affiliate, PortalSession, true);

            // Resolve contact emails from the contact user IDs
            Dictionary<int, string> contactEmailCache = BuildContactEmailCache(orgs);

            // Null text fields become empty strings. A contact email from the cache wins over the
            // email stored on the organization. For example, PrimaryContactID 12 with a cache
            // entry for 12 takes the cached email, while an id of 40 with no entry falls back to
            // o.PrimaryContactEmail, or to an empty string if that is null.
            Organizations = orgs.Select(o => new OrganizationService.OrganizationRecord
            {
                OrganizationID = o.OrganizationID,
                OrganizationName = o.OrganizationName ?? string.Empty,
                PrimaryContactID = o.PrimaryContactID,
                PrimaryContactEmail = contactEmailCache.TryGetValue(o.PrimaryContactID, out var primaryEmail) ? primaryEmail : (o.PrimaryContactEmail ?? string.Empty),
                SecondaryContactID = o.SecondaryContactID,
                SecondaryContactEmail = contactEmailCache.TryGetValue(o.SecondaryContactID, out var secondaryEmail) ? secondaryEmail : (o.SecondaryContactEmail ?? string.Empty),
                UserGroupID = o.UserGroupID ?? string.Empty,
                Domains = o.Domains ?? string.Empty,
                Notes = o.OrganizationNotes ?? string.Empty,
                AllowOrganizationUsersToAcquireLicenses = o.AllowOrganizationUsersToAcquireLicenses
            }).ToList();

            LogEvent("QlmOrganizationsControl", 582, QlmPortalApp.EventType.Information, "LoadOrganizations", "", $"Loaded {Organizations.Count} organizations, CanSeeAll={affiliate?.CanSeeAllOrganizations}");
            LogEvent("QlmOrganizationsControl", 582, QlmPortalApp.EventType.Information, "LoadOrganizations", "", "Completed");
        }
        catch (Exception ex)
        {
            LogEvent("QlmOrganizationsControl", 583, QlmPortalApp.EventType.Error, "LoadOrganizations", "", $"Exception: {ex.Message}");
        }
        finally
        {
            IsLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Builds a cache of contact user IDs to their email addresses.
    /// Queries the License dataset via GetDataSetEx with SQL.
    /// </summary>
    private Dictionary<int, string> BuildContactEmailCache(List<QlmOrganization> organizations)
    {
        // Never throws: on any error it logs a warning and returns whatever entries were added
        // before the failure, possibly none, and the mapping then falls back to the stored emails.
        var cache = new Dictionary<int, string>();

        List<int> contactIds;
        try
        {
            // Takes both contact ids from every organization, keeps ids of zero or more and
            // removes repeats. For example, organizations with contacts (5, -1) and (5, 7) give
            // [5, 7].
            contactIds = organizations.SelectMany(o => new[] { o.PrimaryContactID, o.SecondaryContactID }).Where(id => id >= 0).Distinct().ToList();
            if (contactIds.Count == 0)
            {
                LogEvent("QlmOrganizationsControl", 557, QlmPortalApp.EventType.Information, "BuildContactEmailCache", "", "No contact IDs to resolve");
                return cache;
            }
            LogEvent("QlmOrganizationsControl", 558, QlmPortalApp.EventType.Information, "BuildContactEmailCache", "", $"Resolving {contactIds.Count} contact IDs");

            QlmPortalApp qlmLicenseObj = GetPortalApp();
            // The ids are joined with commas, for example "5,7", and placed into the IN list of
            // the query below.
            string strOrgIDs = string.Join(",", contactIds);
            // Returns one row per listed user, pairing the UserID with the CompanyEmail of the
            // contact linked through Users.SiblingID. Only users whose user group joins to an
            // Organizations row are returned.
            string strSql = @"
SELECT 
	Users.UserID,
	Contacts.CompanyEmail
FROM UserGroups
INNER JOIN Organizations ON UserGroups.UserGroupID = Organizations.OrganizationID
INNER JOIN Users ON UserGroups.UserGroupID = Users.UserGroupID
INNER JOIN Contacts ON Contacts.ContactID = Users.SiblingID
WHERE Users.UserID IN (" + strOrgIDs + @")";
            string strXmlResult = String.Empty;
            string strResponse = string.Empty;
            // The result comes back as XML in strXmlResult; strResponse is not examined here.
            qlmLicenseObj.License.GetDataSetEx(qlmLicenseObj.webServiceUrl, "qlmOrganization", strSql, ref strXmlResult, out strResponse);

            // An empty result leaves the cache empty, so every record uses its stored email.
            if (!string.IsNullOrEmpty(strXmlResult))
            {
                DataSet resultDs = new DataSet();
                using (StringReader sr = new StringReader(strXmlResult))
                {
                    // ReadXml builds the tables and their columns from the XML itself, so the
                    // column names used below must match the query's select list.
                    resultDs.ReadXml(sr);
                }

                // Only the first table is read.
                if (resultDs.Tables.Count > 0 && resultDs.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in resultDs.Tables[0].Rows)
                    {
                        // Rows with a null id or email are skipped. If a user id appears in more
                        // than one row, the last row's email is kept.
                        if (row["UserID"] != DBNull.Value && row["CompanyEmail"] != DBNull.Value)
                        {
                            int userId = Convert.ToInt32(row["UserID"]);
                            string email = row["CompanyEmail"]?.ToString() ?? string.Empty;
                            cache[userId] = email;
                        }
                    }
                }
            }
            LogEvent("QlmOrganizationsControl", 559, QlmPortalApp.EventType.Information, "BuildContactEmailCache", "", $"Built contact email cache with {cache.Count} entries via GetDataSetEx");
        }
        catch (Exception ex)
        {
            LogEvent("QlmOrganizationsControl", 560, QlmPortalApp.EventType.Warning, "BuildContactEmailCache", "", $"Error: {ex.Message}");
        }

        return cache;
    }

    #endregion

    #region Create Organization

    /// <summary>
    /// Only raises the flag; the create popup does the creation and reports back through
    /// OnOrganizationCreated.
    /// </summary>
    private void OpenCreateOrganizationPopup()
    {
        LogEvent("QlmOrganizationsControl", 561, QlmPortalApp.EventType.Information, "OpenCreateOrganizationPopup", "", "Opening create organization popup");
        ShowCreateOrganization = true;
        StateHasChanged();
    }

    /// <summary>
    /// Keeps the flag in step when the create popup closes itself, so that the next open is seen as
    /// a change.
    /// </summary>
    private async Task OnCreateOrganizationVisibleChanged(bool isVisible)
    {
        LogEvent("QlmOrganizationsControl", 585, QlmPortalApp.EventType.Information, "OnCreateOrganizationVisibleChanged", "", $"Create organization popup visible: {isVisible}");
        ShowCreateOrganization = isVisible;
        StateHasChanged();
    }

    /// <summary>
    /// Reloads so the new organization appears; the current grid selection is left as it is.
    /// </summary>
    private async Task OnOrganizationCreated()
    {
        await LoadOrganizations();
        LogEvent("QlmOrganizationsControl", 596, QlmPortalApp.EventType.Information, "OnOrganizationCreated", "", "Organizations reloaded after create");
    }

    #endregion

    #region Edit Organization

    /// <summary>
    /// Requires a selection. Without one, it sets a localized error, re-renders and opens the error
    /// popup instead of the editor.
    /// </summary>
    private void OpenEditOrganizationPopup()
    {
        if (SelectedOrganizations == null || SelectedOrganizations.Count == 0)
        {
            ErrorMessage = GetLocalizedString("ErrorSelectOrganization");
            LogEvent("QlmOrganizationsControl", 585, QlmPortalApp.EventType.Warning, "OpenEditOrganizationPopup", "", "No organizations selected");
            StateHasChanged();
            ShowErrorPopup = true;
            return;
        }

        // The as cast turns a selected object that is not an OrganizationRecord into null, which
        // gets the same error as an empty selection.
        var selectedOrg = SelectedOrganizations.FirstOrDefault() as OrganizationService.OrganizationRecord;
        if (selectedOrg == null)
        {
            ErrorMessage = GetLocalizedString("ErrorSelectOrganization");
            LogEvent("QlmOrganizationsControl", 586, QlmPortalApp.EventType.Warning, "OpenEditOrganizationPopup", "", "Invalid selection - cannot find OrganizationRecord");
            StateHasChanged();
            ShowErrorPopup = true;
            return;
        }

        // Store the previously selected organization ID
        PreviouslySelectedOrganizationId = selectedOrg.OrganizationID;
        // The id is kept rather than the record because the reload builds new record objects, so
        // the selection can only be matched again by id.
        LogEvent("QlmOrganizationsControl", 587, QlmPortalApp.EventType.Information, "OpenEditOrganizationPopup", "", $"Opening edit popup for organization: {selectedOrg.OrganizationName}");
        ShowEditOrganization = true;
        SelectedOrganizationToEdit = selectedOrg;
        StateHasChanged();
    }

    /// <summary>
    /// Mirrors the create handler: the edit popup reports its own closing, and the flag follows it.
    /// </summary>
    private async Task OnEditOrganizationVisibleChanged(bool isVisible)
    {
        LogEvent("QlmOrganizationsControl", 593, QlmPortalApp.EventType.Information, "OnEditOrganizationVisibleChanged", "", $"Edit organization popup visible: {isVisible}");
        ShowEditOrganization = isVisible;
        StateHasChanged();
    }

    /// <summary>
    /// Closes the editor and clears its record before reloading. The selection is restored only
    /// after the reload because RestorePreviousSelection searches the new Organizations list.
    /// Errors are logged and not shown to the user.
    /// </summary>
    private async Task OnOrganizationUpdated()
    {
        LogEvent("QlmOrganizationsControl", 597, QlmPortalApp.EventType.Information, "OnOrganizationUpdated", "", "Organization updated");
        try
        {
            ShowEditOrganization = false;
            SelectedOrganizationToEdit = null;
            await LoadOrganizations();
            LogEvent("QlmOrganizationsControl", 598, QlmPortalApp.EventType.Information, "OnOrganizationUpdated", "", "Organizations reloaded after update");

            // Restore the previously selected organization
            RestorePreviousSelection();
            LogEvent("QlmOrganizationsControl", 599, QlmPortalApp.EventType.Information, "OnOrganizationUpdated", "", "Update handling completed");
        }
        catch (Exception ex)
        {
            LogEvent("QlmOrganizationsControl", 600, QlmPortalApp.EventType.Error, "OnOrganizationUpdated", "", $"Error: {ex.Message}");
        }
    }

    /// <summary>
    /// If the edited organization is still listed, the selection is replaced with its new record
    /// instance. If it is missing, the old selection stays and a warning is logged. The stored id
    /// is cleared in both cases so a later update cannot reuse it.
    /// </summary>
    private void RestorePreviousSelection()
    {
        if (PreviouslySelectedOrganizationId.HasValue)
        {
            LogEvent("QlmOrganizationsControl", 588, QlmPortalApp.EventType.Information, "OnOrganizationUpdated", "", $"Restoring previously selected organization ID: {PreviouslySelectedOrganizationId.Value}");

            var organizationToSelect = Organizations.FirstOrDefault(o => o.OrganizationID == PreviouslySelectedOrganizationId.Value);
            if (organizationToSelect != null)
            {
                SelectedOrganizations = new object[] { organizationToSelect };
                LogEvent("QlmOrganizationsControl", 589, QlmPortalApp.EventType.Information, "OnOrganizationUpdated", "", $"Successfully restored selection to: {organizationToSelect.OrganizationName}");
                StateHasChanged();
            }
            else
            {
                LogEvent("QlmOrganizationsControl", 590, QlmPortalApp.EventType.Warning, "OnOrganizationUpdated", "", $"Could not find organization with ID: {PreviouslySelectedOrganizationId.Value}");
            }

            // Clear the stored selection
            PreviouslySelectedOrganizationId = null;
        }
    }

    #endregion

    #region Delete Organization

    /// <summary>
    /// Applies the same selection checks as the edit path, but uses the delete-specific error text.
    /// </summary>
    private void OpenDeleteConfirmationPopup()
    {
        if (SelectedOrganizations == null || SelectedOrganizations.Count == 0)
        {
            ErrorMessage = GetLocalizedString("ErrorSelectOrganizationToDelete");
            LogEvent("QlmOrganizationsControl", 591, QlmPortalApp.EventType.Warning, "OpenDeleteConfirmationPopup", "", "No organizations selected");
            StateHasChanged();
            ShowErrorPopup = true;
            return;
        }

        var selectedOrg = SelectedOrganizations.FirstOrDefault() as OrganizationService.OrganizationRecord;
        if (selectedOrg == null)
        {
            ErrorMessage = GetLocalizedString("ErrorSelectOrganizationToDelete");
            LogEvent("QlmOrganizationsControl", 592, QlmPortalApp.EventType.Warning, "OpenDeleteConfirmationPopup", "", "Invalid selection - cannot find OrganizationRecord");
            StateHasChanged();
            ShowErrorPopup = true;
            return;
        }

        SelectedOrganizationToDelete = selectedOrg;
        LogEvent("QlmOrganizationsControl", 593, QlmPortalApp.EventType.Information, "OpenDeleteConfirmationPopup", "", $"Opening delete confirmation for organization: {selectedOrg.OrganizationName}");
        ShowDeleteOrganization = true;
        StateHasChanged();
    }

    /// <summary>
    /// On success, the audit entry is written inside its own try, so an audit failure cannot stop
    /// the cleanup. The popup, the target and the grid selection are then cleared, since the
    /// selected record no longer exists, and the list is reloaded. A false result or an exception
    /// closes the confirmation, clears the target and opens the error popup instead.
    /// </summary>
    private async Task DeleteOrganization()
    {
        if (SelectedOrganizationToDelete == null) return;

        try
        {
            LogEvent("QlmOrganizationsControl", 594, QlmPortalApp.EventType.Information, "DeleteOrganization", "", $"Attempting to delete organization: Name={SelectedOrganizationToDelete.OrganizationName}, ID={SelectedOrganizationToDelete.OrganizationID}");

            bool deleted = await OrganizationService.DeleteOrganizationAsync(SelectedOrganizationToDelete.OrganizationID);

            if (deleted)
            {
                LogEvent("QlmOrganizationsControl", 595, QlmPortalApp.EventType.Information, "DeleteOrganization", "", $"Successfully deleted organization: {SelectedOrganizationToDelete.OrganizationName}");
                // Log to audit trail
                try
                {
                    var qlmLicenseObj = PortalApp;
                    var auditTrailMgr = qlmLicenseObj?.AuditTrailMgr;
                    if (auditTrailMgr != null)
                    {
                        // The detail has three lines: an action line, the organization id and a
                        // fixed "[Blazor Portal]" label in the name position.
                        string strChangeDetail = "Deleted Organization" + System.Environment.NewLine + "Organization ID: " + SelectedOrganizationToDelete.OrganizationID.ToString() + System.Environment.NewLine + "Organization Name: [Blazor Portal]";
                        // The entry is attributed to the session user's name, or to "[Blazor
                        // Portal]" when the session or its profile is null.
                        auditTrailMgr.AddAuditTrailRecord((int)QlmDatabaseUtils.QlmAuditEntryType.DeleteOrganization, "Deleted Organization", strChangeDetail, this.PortalSession?.UserProfile?.UserName ?? "[Blazor Portal]");
                        LogEvent("QlmOrganizationsControl", 596, QlmPortalApp.EventType.Information, "DeleteOrganization", "", $"Recorded audit trail for organization deletion: ID={SelectedOrganizationToDelete.OrganizationID}");
                    }
                }
                catch (Exception ex)
                {
                    LogEvent("QlmOrganizationsControl", 596, QlmPortalApp.EventType.Error, "DeleteOrganization", "", $"Error recording audit trail: {ex.Message}");
                }
                ShowDeleteOrganization = false;

                SelectedOrganizationToDelete = null;
                SelectedOrganizations = Array.Empty<object>();
                await LoadOrganizations();
            }
            else
            {
                LogEvent("QlmOrganizationsControl", 597, QlmPortalApp.EventType.Error, "DeleteOrganization", "", $"Delete returned false for: {SelectedOrganizationToDelete.OrganizationName}");
                // The localized error template is filled with the confirm dialog's header text
                // with every "?" removed. In the exception branch below, the exception message is
                // used instead.
                ErrorMessage = string.Format(GetLocalizedString("ErrorDeleteOrganization"), GetLocalizedString("pcConfirmAction.HeaderText").Replace("?", ""));
                ShowDeleteOrganization = false;
                SelectedOrganizationToDelete = null;
                ShowErrorPopup = true;
            }
        }
        catch (Exception ex)
        {
            LogEvent("QlmOrganizationsControl", 598, QlmPortalApp.EventType.Error, "DeleteOrganization", "", $"Error deleting organization: {ex.Message}");
            ErrorMessage = string.Format(GetLocalizedString("ErrorDeleteOrganization"), ex.Message);
            ShowDeleteOrganization = false;
            SelectedOrganizationToDelete = null;
            ShowErrorPopup = true;
        }
    }

    /// <summary>
    /// Clears the target along with the flag so that a stale record cannot be deleted later.
    /// </summary>
    private void CancelDeleteOrganization()
    {
        ShowDeleteOrganization = false;
        SelectedOrganizationToDelete = null;
        LogEvent("QlmOrganizationsControl", 571, QlmPortalApp.EventType.Information, "CancelDeleteOrganization", "", "Delete organization cancelled");
        StateHasChanged();
    }

    #endregion

    #region Toolbar Actions

    /// <summary>
    /// Does nothing before the grid reference exists. Any error from the grid is logged rather than
    /// thrown.
    /// </summary>
    private void ShowColumnChooserPopup()
    {
        try
        {
            if (grid != null)
            {
                grid.ShowColumnChooser();
                LogEvent("QlmOrganizationsControl", 599, QlmPortalApp.EventType.Information, "ShowColumnChooserPopup", "", "Column chooser opened");
            }
        }
        catch (Exception ex)
        {
            LogEvent("QlmOrganizationsControl", 600, QlmPortalApp.EventType.Error, "ShowColumnChooserPopup", "", $"Error opening column chooser: {ex.Message}");
        }
    }

    #endregion

    #region Popup Handlers

    /// <summary>
    /// Closes the popup the same way as a visibility change from the popup itself.
    /// </summary>
    private async Task OnCloseButtonClick()
    {
        LogEvent("QlmOrganizationsControl", 584, QlmPortalApp.EventType.Information, "OnCloseButtonClick", "", "Close button clicked");
        await CloseOrganizationsPopup();
    }

    /// <summary>
    /// Rejects zero and negative sizes. Any positive value is accepted, even one that is not in
    /// PageSizeOptions. The await on a completed task only satisfies the async signature.
    /// </summary>
    private async Task SetPageSize(int newSize)
    {
        if (newSize <= 0)
        {
            LogEvent("QlmOrganizationsControl", 594, QlmPortalApp.EventType.Warning, "SetPageSize", "", $"Invalid page size: {newSize}");
            return;
        }
        LogEvent("QlmOrganizationsControl", 595, QlmPortalApp.EventType.Information, "SetPageSize", "", $"Changing page size from {CurrentPageSize} to {newSize}");
        CurrentPageSize = newSize;
        StateHasChanged();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Acts only when the popup reports itself hidden while the parameter still says visible. This
    /// avoids telling the parent again after the parent has already closed it.
    /// </summary>
    private async Task VisibilityChanged(bool isVisible)
    {
        if (!isVisible && IsVisible)
        {
            LogEvent("QlmOrganizationsControl", 605, QlmPortalApp.EventType.Information, "VisibilityChanged", "", "Organizations popup closed");
            await CloseOrganizationsPopup();
        }
    }

    /// <summary>
    /// Asks the parent to set IsVisible to false. The loaded list is kept, so reopening the popup
    /// does not trigger a reload.
    /// </summary>
    private async Task CloseOrganizationsPopup()
    {
        LogEvent("QlmOrganizationsControl", 579, QlmPortalApp.EventType.Information, "CloseOrganizationsPopup", "", "Closing organizations popup");
        await IsVisibleChanged.InvokeAsync(false);
        StateHasChanged();
    }

    /// <summary>
    /// Hides the error popup; ErrorMessage is left as it is until the next error overwrites it.
    /// </summary>
    private void CloseErrorPopup()
    {
        LogEvent("QlmOrganizationsControl", 572, QlmPortalApp.EventType.Information, "CloseErrorPopup", "", "Closing error popup");
        ShowErrorPopup = false;
        StateHasChanged();
    }

    #endregion

    #region Localization

    /// <summary>
    /// Looks first in this control's resources and accepts a value only if it is non-empty and
    /// differs from the key, because a value equal to the key is treated as not found. Otherwise it
    /// returns the portal-wide resource without checking it for empty. If that lookup throws, the
    /// key itself is returned. For example, a key missing from the control's resources comes from
    /// QlmPortalResources.
    /// </summary>
    protected string GetLocalizedString(string key)
    {
        try
        {
            // First try to get from QlmOrganizationsControlResources
            string? localizedValue = QlmOrganizationsControlResources.GetString(key);
            if (!string.IsNullOrEmpty(localizedValue) && localizedValue != key)
            {
                LogEvent("QlmOrganizationsControl", 575, QlmPortalApp.EventType.Information, "GetLocalizedString", "", $"Key {key} resolved from QlmOrganizationsControlResources");
                return localizedValue;
            }
        }
        catch (Exception ex)
        {
            LogEvent("QlmOrganizationsControl", 576, QlmPortalApp.EventType.Warning, "GetLocalizedString", "", $"Error reading key {key} from QlmOrganizationsControlResources: {ex.Message}");
        }

        try
        {
            // If not found, try QlmPortalResources as fallback
            string? fallbackValue = QlmPortalResources.GetString(key);
            LogEvent("QlmOrganizationsControl", 603, QlmPortalApp.EventType.Information, "GetLocalizedString", "", $"Key {key} resolved from QlmPortalResources");
            return fallbackValue;
        }
        catch (Exception ex)
        {
            LogEvent("QlmOrganizationsControl", 604, QlmPortalApp.EventType.Warning, "GetLocalizedString", "", $"Error reading key {key} from QlmPortalResources: {ex.Message}");
            return key;
        }
    }

    #endregion
}
