/*
 * Loads the signed-in user's saved grid and layout profile from the database into the page's
 * fields, creating and saving a default profile when none exists. It also advances a page counter
 * on scroll, toggles the activation and error popups, and saves grid layouts as JSON when the grid
 * auto-saves. The settings load and the layout save log any exception instead of rethrowing it.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using DevExpress.Blazor;
using Microsoft.EntityFrameworkCore;
using QlmServerHelper.Data;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        private async Task LoadUserSettingsAsync()
        {
            try
            {
                // Get current User
                var user = HttpContextAccessor?.HttpContext?.User;
                if (user != null && user.Identity != null && user.Identity.IsAuthenticated)
                {
                    var userId = UserManager.GetUserId(user);

                    // A null or empty id ends the load with no field changed and nothing logged.
                    if (string.IsNullOrEmpty(userId))
                    {
                        return; // User not found
                    }

                    // This is set before the database is read, so it keeps the user id even if the
                    // read below throws.
                    LicenseDateFilter = userId;

                    // Read Setting from DB
                    var qlmProfiles = DbContext.QlmProfiles;
                    // Without an OrderBy, if several rows share this user id, which one is
                    // returned is not defined.
                    var QlmProfile = await qlmProfiles.FirstOrDefaultAsync(b => b.UserId == userId);
                    if (QlmProfile == null)
                    {
                        // No setting saved -> create a default record
                        QlmProfile = new QlmProfile();
                        QlmProfile.UserId = userId;
                        QlmProfile.LastModified = DateTime.UtcNow;

                        // The record is saved at once so the next load finds it. Fields applied
                        // below then take whatever defaults a new QlmProfile carries.
                        await DbContext.QlmProfiles.AddAsync(QlmProfile);

                        await DbContext.SaveChangesAsync();
                        LogEvent("QlmPortal", (int)QlmServerUtils.QlmApp.EventType.INFORMATION, QlmServerUtils.QlmApp.EventType.INFORMATION, "Setting", "", $"Reset Called By: {userId}");
                    }

                    // Apply Setting
                    DefaultLayoutPath = QlmProfile.ClientLayoutLicenses;
                    ExportFormat = QlmProfile.ClientLayoutCustomers;
                    ExportFolder = QlmProfile.ClientLayoutSplitter;
                    ExportStatusMessage = QlmProfile.LayoutAnalyticsGrid;
                    LicenseSortOrder = QlmProfile.ClientLayoutLicenseDetails;
                    ExportRowLimit = QlmProfile.PageSize;

                    if (!string.IsNullOrEmpty(ExportFolder))
                    {
                        int qlmPageSize;
                        // Only an integer from 20 to 80 inclusive changes SidebarWidth. For
                        // example, "35" sets it to 35, while "90" or "abc" leaves it unchanged.
                        if (Int32.TryParse(ExportFolder, out qlmPageSize) && qlmPageSize >= 20 && qlmPageSize <= 80)
                        {
                            SidebarWidth = qlmPageSize;
                            LogEvent("QlmPortal", (int)QlmServerUtils.QlmApp.EventType.INFORMATION, QlmServerUtils.QlmApp.EventType.INFORMATION, "Setting", "", $"Hard-Code Page Size: {SidebarWidth}");
                        }
                    }

                    LicenseProductFilter = QlmProfile.ClientFilterLicenses;
                    LicenseTypeFilter = QlmProfile.ClientFilterCustomers;

                    // Only the string lengths are logged, with null counted as 0, not the setting
                    // contents.
                    LogEvent("QlmPortal", (int)QlmServerUtils.QlmApp.EventType.INFORMATION, QlmServerUtils.QlmApp.EventType.INFORMATION, "Setting", "",
                        $"Load grid Setting: User = {userId}. Length: Layout = {(DefaultLayoutPath == null ? 0 : DefaultLayoutPath.Length)}, Filter = {(LicenseProductFilter == null ? 0 : LicenseProductFilter.Length)}; Customer Layout = {(ExportFormat == null ? 0 : ExportFormat.Length)}, Filter = {(LicenseTypeFilter == null ? 0 : LicenseTypeFilter.Length)}");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so fields assigned before the failure
                // keep their new values.
                LogEvent("QlmPortal", (int)QlmServerUtils.QlmApp.EventType.ERROR, QlmServerUtils.QlmApp.EventType.ERROR, "Settings", "", $"Exception: {ex.Message}");
            }

        }

        private async Task OnTotalPagesScrollhandler()
        {
            // With TotalPages = 5 the counter stops at 4. With TotalPages of 1 or less it never
            // moves, but the page still re-renders.
            if (ActivationSlotsUsed < TotalPages - 1)
            {
                ActivationSlotsUsed++;
                await AuthenticateAsync();
            }

            StateHasChanged();
        }

        public async Task ShowActivateLicensePopUp(bool show)
        {
            ShowActivateLicense = show;

            // Clearing the selection on hide means a reopened popup starts with no license chosen.
            if (show == false)
            {
                SelectedLicenseToActivate = null;
            }

            StateHasChanged();
        }

        public async Task ShowError(string errorMessage)
        {
            ErrorMessage = errorMessage;

            // A null or empty message is stored, but no popup is shown and nothing is logged.
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                ShowErrorPopup = true;
                StateHasChanged();

                LogEvent("QlmPortal", (int)QlmServerUtils.QlmApp.EventType.ERROR, QlmServerUtils.QlmApp.EventType.ERROR, "Error", "", $"{errorMessage}");
            }
        }

        private async Task OnGridLayoutAutoSaving(GridPersistentLayoutEventArgs e)
        {
            try
            {
                // A failure in serializing or saving skips the "Layout saved" log and is logged as
                // an error instead.
                string layoutJson = JsonSerializer.Serialize(e.Layout);
                await SaveLayoutJsonAsync(layoutJson);

                LogEvent("QlmPortal", (int)QlmServerUtils.QlmApp.EventType.INFORMATION, QlmServerUtils.QlmApp.EventType.INFORMATION, "Layout", "", "Layout saved");
            }
            catch (Exception ex)
            {
                LogEvent("QlmPortal", (int)QlmServerUtils.QlmApp.EventType.ERROR, QlmServerUtils.QlmApp.EventType.ERROR, "Layout", "", $"Exception: {ex.Message}");
            }
        }
    }
}
