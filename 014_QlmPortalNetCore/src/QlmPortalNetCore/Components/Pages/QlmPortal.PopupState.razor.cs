/*
 * Holds the popup, selection, paging and permission state of the QlmPortal component as private
 * properties. Most of them have no storage of their own and read and write another member of the
 * partial class, so setting one also changes that member and anything else that uses it.
 * IsAnyPopupOpen and IsLicenseGridEnabled combine the individual popup flags into two checks. Each
 * permission is granted when no user profile is loaded; otherwise AffiliateService decides. Two
 * helpers build a version label and strip the query string from the address, reporting through
 * LogEvent.
 */
using Microsoft.AspNetCore.Components;
using QlmLicenseLib;
using QlmPortalNetCore.Services;
using static QlmServerUtils.QlmApp;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase
    {
        /// <summary>
        /// GetValueOrDefault gives 0 when ThreadLicenseId has no value, so callers always get an
        /// int.
        /// </summary>
        public static int GetSafeUserType() => ThreadLicenseId.GetValueOrDefault();
        /// <summary>
        /// Same pattern for ThreadCustomerId: 0 when it has no value.
        /// </summary>
        public static int GetSafeOrganizationID() => ThreadCustomerId.GetValueOrDefault();

        // -- License Filter Builder --------------------------------------------
        private bool ShowLicenseFilterBuilder { get => IsLicenseUpgradable; set => IsLicenseUpgradable = value; }
        // -- Customer Pagination -----------------------------------------------
        private int CurrentCustomerPageSize
        {
            // The customer page size is stored in DefaultPageSize2.
            get => DefaultPageSize2;
            set => DefaultPageSize2 = value;
        }
        private int CurrentCustomerPageIndex
        {
            // The customer page index is stored in ExpiringCount.
            get => ExpiringCount;
            set => ExpiringCount = value;
        }

        /// <summary>
        /// Never below 1. A page size of 0 gives 1 instead of dividing. An empty list counts as one
        /// record, so 0 records at size 20 gives 1 page; 45 records at size 20 gives ceil(2.25) =
        /// 3.
        /// </summary>
        private int CustomerTotalPages =>
            CurrentCustomerPageSize == 0
                ? 1
                : (int)Math.Ceiling(
                    (double)Math.Max(1, customerRecords.Count) / CurrentCustomerPageSize);

        // Selection wrapper — GridSelectionMode.Multiple requires SelectedDataItems
        // So we track the "primary" selection separately and use a shim
        private IReadOnlyList<object> SelectedDataItems
        {
            // Returns SelectedRows unchanged; the setter keeps SelectedRow in step with its first
            // item.
            get => SelectedRows;
            set
            {
                // Only the first item of each list is compared, by reference, so a reordered list
                // with the same first row counts as no change.
                var newItem = SelectedRows?.FirstOrDefault();
                var incomingItem = value?.FirstOrDefault();

                // When the first row stays the same, the cached activation detail is kept. A
                // change from a row to null, or from null to a row, also counts.
                if (!ReferenceEquals(newItem, incomingItem))
                {
                    _selectedActivationLogInDetail = null; // re-fetch activation details for new row
                    // Logs the type names of the previous and incoming first items, or "null".
                    LogEvent(EVENT_LOG_SELECTION, EVENT_POPUP_EDIT_LICENSE,
                        EventType.Information, "_selectedLicense changed", "",
                        $"newItem={newItem?.GetType().Name ?? "null"} currentItem={incomingItem?.GetType().Name ?? "null"}");
                }

                // Assigned only after the comparison, which needs the old SelectedRows.
                // SelectedRow becomes null when value is null or empty.
                SelectedRows = value;
                SelectedRow = incomingItem;
            }
        }

        // -- Popup Control Properties ------------------------------------------

        private bool IsAnyPopupOpen =>
            ShowCreateLicense
            || ShowEditLicense
            || ShowActivateLicense
            || ShowDeactivateLicense
            || ShowDeleteLicense
            || ShowExtendExpiry
            || ShowSendMail
            || ShowEditLicenseDetails
            || ShowCreateCustomer
            || ShowEditCustomer
            || ShowDeleteCustomer
            || ShowOrganizations
            || ShowRestoreCustomersLayout
            || ShowOptions
            || ShowLicenseFilterBuilder
            || ShowCustomerFilterBuilder
            || ShowRestoreLayout
            || ShowChangePassword
            || ShowLicenseInfoPopup
            || ShowAbout;

        /// <summary>
        /// True while none of the license popups is open.
        /// </summary>
        private bool IsLicenseGridEnabled =>
            !(ShowCreateLicense
            || ShowEditLicense
            || ShowDeleteLicense
            || ShowActivateLicense
            || ShowDeactivateLicense
            || ShowExtendExpiry
            || ShowSendMail
            || ShowLicenseFilterBuilder
            || ShowRestoreLayout
            || ShowEditLicenseDetails);
        /// <summary>
        /// This popup flag and each one below store their value in another member of the class.
        /// Changing that member opens or closes the popup and affects IsAnyPopupOpen and
        /// IsLicenseGridEnabled.
        /// </summary>
        private bool ShowCreateLicense { get => cos; set => cos = value; }
        private bool ShowEditLicense { get => IsMoving; set => IsMoving = value; }
        #region Edit License
        /// <summary>
        /// Unlike the flags, the selected-record properties are auto-properties with their own
        /// storage.
        /// </summary>
        private LicenseInfoService.LicenseRecord? SelectedLicenseToEdit { get; set; }
        #endregion

        #region Activate License
        /// <summary>
        /// The activate popup flag is stored in IsImporting.
        /// </summary>
        private bool ShowActivateLicense { get => IsImporting; set => IsImporting = value; }
        private LicenseInfoService.LicenseRecord? SelectedLicenseToActivate { get; set; }
        #endregion

        #region Deactivate License
        /// <summary>
        /// The deactivate popup flag is stored in IsValidating.
        /// </summary>
        private bool ShowDeactivateLicense { get => IsValidating; set => IsValidating = value; }
        private LicenseInfoService.LicenseRecord? SelectedLicenseToDeactivate { get; set; }
        /// <summary>
        /// Shown after a deactivation, with the text held in DeactivationInfoMessage.
        /// </summary>
        private bool ShowDeactivationInfo { get => IsRegistering; set => IsRegistering = value; }
        /// <summary>
        /// Shares storage with ExportFileName, so writing either one overwrites the other.
        /// </summary>
        private string DeactivationInfoMessage { get => ExportFileName; set => ExportFileName = value; }
        #endregion

        #region Delete License
        /// <summary>
        /// The delete popup flag is stored in IsActivated.
        /// </summary>
        private bool ShowDeleteLicense { get => IsActivated; set => IsActivated = value; }
        private LicenseInfoService.LicenseRecord? SelectedLicenseToDelete { get; set; }
        #endregion

        #region Edit License Details
        /// <summary>
        /// The popup that edits a single activation log entry.
        /// </summary>
        private bool ShowEditLicenseDetails { get => IsTrialActive; set => IsTrialActive = value; }
        /// <summary>
        /// The activation log entry being edited is stored in ActivationLogEntry.
        /// </summary>
        private ActivationLog? SelectedActivationLogToEdit { get => ActivationLogEntry; set => ActivationLogEntry = value; }
        #endregion

        // Selected log in the grid (drives the grid detail)
        private ActivationLog? _selectedActivationLogInDetail { get => LastActivationLogEntry; set => LastActivationLogEntry = value; }

        #region Extend Expiry
        /// <summary>
        /// The extend-expiry popup flag is stored in IsOfflineMode.
        /// </summary>
        private bool ShowExtendExpiry { get => IsOfflineMode; set => IsOfflineMode = value; }
        private LicenseInfoService.LicenseRecord? SelectedLicenseToExtend { get; set; }
        #endregion

        #region Send Mail
        /// <summary>
        /// The send-mail popup flag is stored in IsSyncPending.
        /// </summary>
        private bool ShowSendMail { get => IsSyncPending; set => IsSyncPending = value; }
        #endregion

        #region Options Popup
        /// <summary>
        /// The options popup flag is stored in IsSyncComplete.
        /// </summary>
        private bool ShowOptions { get => IsSyncComplete; set => IsSyncComplete = value; }
        #endregion

        #region Error Display

        /// <summary>
        /// The error popup is not part of IsAnyPopupOpen or IsLicenseGridEnabled.
        /// </summary>
        private bool ShowErrorPopup { get => IsLicenseExpired; set => IsLicenseExpired = value; }
        /// <summary>
        /// The error text shares storage with LicenseOwnerEmail.
        /// </summary>
        private string ErrorMessage { get => LicenseOwnerEmail; set => LicenseOwnerEmail = value; }
        #endregion

        #region Success Display
        /// <summary>
        /// The success popup is also left out of both aggregate checks.
        /// </summary>
        private bool ShowSuccessPopup { get => IsLicenseTransferable; set => IsLicenseTransferable = value; }
        /// <summary>
        /// The success text shares storage with LicenseTransferTarget.
        /// </summary>
        private string SuccessMessage { get => LicenseTransferTarget; set => LicenseTransferTarget = value; }
        #endregion

        // -- View State ---------------------------------------------------

        private string CurrentLanguage
        {
            // The language shares storage with ActivationKeyFilter, so changing the language
            // replaces that value.
            get => ActivationKeyFilter;
            set
            {
                ActivationKeyFilter = value;
            }
        }
        /// <summary>
        /// A null session or a session without a profile grants the right. Otherwise
        /// AffiliateService answers for this session. The properties below follow the same rule.
        /// </summary>
        private bool CanEditLicense => PortalSession?.UserProfile == null 
            || AffiliateService.CanEditLicense(PortalSession);
        private bool CanActivateLicense => PortalSession?.UserProfile == null 
            || AffiliateService.CanActivateKeys(PortalSession);
        private bool CanDeactivateLicense => PortalSession?.UserProfile == null 
            || AffiliateService.CanReleaseKeys(PortalSession);
        private bool CanDeleteLicense => PortalSession?.UserProfile == null 
            || AffiliateService.CanDeleteKeys(PortalSession);
        private bool CanSendEmail => PortalSession?.UserProfile == null 
            || AffiliateService.CanSendMail(PortalSession);
        private bool CanExport => PortalSession?.UserProfile == null
            || AffiliateService.CanExportKeys(PortalSession);
        private bool CanRenewSubscription => PortalSession?.UserProfile == null
            || AffiliateService.CanRenewSubscription(PortalSession);
        private bool CanCreateCustomer => PortalSession?.UserProfile == null
            || AffiliateService.CanCreateCustomers(PortalSession);
        private bool CanDeleteCustomer => PortalSession?.UserProfile == null
            || AffiliateService.CanDeleteCustomers(PortalSession);
        private bool CanViewAnalytics => PortalSession?.UserProfile == null
            || AffiliateService.CanViewAnalytics(PortalSession);

        /// <summary>
        /// The license grid page size is stored in ActivationSlotsTotal.
        /// </summary>
        private int CurrentPageSize { get => ActivationSlotsTotal; set => ActivationSlotsTotal = value; }
        /// <summary>
        /// ActivationAttempts is the item count here. A count of 0 or less gives 0 pages; 45 items
        /// at size 20 give ceil(2.25) = 3.
        /// </summary>
        private int TotalPages => ActivationAttempts <= 0 ? 0 : (int)Math.Ceiling((double)ActivationAttempts / CurrentPageSize);

        /// <summary>
        /// The restore-layout popup flag is stored in IsLicenseSuspended; change-password and about
        /// follow the same pattern.
        /// </summary>
        private bool ShowRestoreLayout { get => IsLicenseSuspended; set => IsLicenseSuspended = value; }
        private bool ShowChangePassword { get => IsLicenseRevoked; set => IsLicenseRevoked = value; }
        private bool ShowAbout { get => IsLicenseReactivated; set => IsLicenseReactivated = value; }

        /// <summary>
        /// Recomputed on every read from the assembly that contains QlmPortal.
        /// </summary>
        private string AppVersion
        {
            get
            {
                try
                {
                    var assembly = typeof(QlmPortal).Assembly;
                    var version = assembly?.GetName().Version;
                    // Yields "Version " followed by Version.ToString(). A missing version falls
                    // through to the empty result.
                    if (version != null)
                        return "Version " + version.ToString();
                }
                catch (Exception ex)
                {
                    // Failures are logged under id 757 and the property then returns an empty
                    // string instead of throwing.
                    LogEvent("AppVersion", 757, EventType.Error, "Version unavailable", "", "Could not read the version: " + ex.Message);
                }
                return string.Empty;
            }
        }

        // -- Last handled license keys -------------------------------------
        private string _lastActivatedLicenseKey { get => ThemeName; set => ThemeName = value; }
        /// <summary>
        /// The last deactivated, edited and extended keys share storage with ThemeColor, LayoutKey
        /// and LayoutName.
        /// </summary>
        private string _lastDeactivatedLicenseKey { get => ThemeColor; set => ThemeColor = value; }
        private string _lastEditedLicenseKey { get => LayoutKey; set => LayoutKey = value; }
        private string _lastExtendedLicenseKey { get => LayoutName; set => LayoutName = value; }

        // Removes the query string from the current address without reloading the page.
        private void NormalizeNavigationUri()
        {
            try
            {
                // Nav.Uri is absolute, so it can be parsed directly.
                var uri = new Uri(Nav.Uri);
                // With no query there is nothing to strip, so the method returns without
                // navigating or logging.
                if (string.IsNullOrEmpty(uri.Query))
                    return;

                // Keeps scheme, authority and path, and drops the query and any fragment.
                var cleanUri = uri.GetLeftPart(UriPartial.Path);
                // forceLoad false navigates inside the running app without a full reload. replace
                // true overwrites the current history entry, so Back does not return to the
                // address with the query.
                Nav.NavigateTo(cleanUri, forceLoad: false, replace: true);
                LogEvent("Navigation", 758, EventType.Information, "Query string removed", "", "Removed query: " + uri.Query);
            }
            catch (Exception ex)
            {
                // Parsing or navigation errors are logged under id 759 and not rethrown.
                LogEvent("Navigation", 759, EventType.Error, "Query string removed", "", "Could not remove the query string: " + ex.Message);
            }
        }
    }
}
