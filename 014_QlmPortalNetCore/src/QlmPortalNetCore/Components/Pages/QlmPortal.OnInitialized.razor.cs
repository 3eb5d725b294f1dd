/*
 * Runs the portal component's one-time startup and fills its state from session, configuration,
 * browser storage, query string, license and database. It returns early, with no setup, when the
 * request path is under "/QlmPortals". The steps run in a fixed order: profile and settings, saved
 * theme, culture, user and affiliate, direct-link context, access and license gates, product load,
 * counts and layouts, the current query, user-group permissions, and finally a date-based license
 * query that feeds the grid. A QlmException is shown through LogErrorAsync. Any other exception is
 * logged and then shown with a generic message.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using QlmPortalNetCore.Services;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        protected override async Task OnInitializedAsync()
        {
            try
            {
                var httpContext = HttpContextAccessor?.HttpContext;
                // The match is by path segment and ignores case, so "/qlmportals/x" returns early
                // but "/QlmPortalsX" does not.
                if (httpContext != null && httpContext.Request.Path.StartsWithSegments("/QlmPortals", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // The profile is created with new, so it is never null and the else branch runs
                // only when PortalSession is null.
                var profile = new BlazorWebProfile(HttpContextAccessor?.HttpContext, DbContext, ServiceScopeFactory, UserManager);
                if (PortalSession != null && profile != null)
                {
                    PortalSession.UserProfile = profile;
                    LogEvent(_LogCategory, 671, QlmServerUtils.QlmApp.EventType.Information, _LogCode, "", $"Session for user: {PortalSession.UserName} with AffiliateId: {PortalSession.AffiliateId}");
                }
                else
                {
                    LogEvent(_LogCategory, 978, QlmServerUtils.QlmApp.EventType.Error, _LogCode, "", "UserProfile:null");
                }
                LogEvent(_LogCategory, 92, QlmServerUtils.QlmApp.EventType.Information, _LogCode, "", $"QlmPortal.OnAfterRenderAsync");

                IsSaving = false;
                // The context comes from the httpContext captured above, which may be null here;
                // it is reused later for the account manager and the product load.
                var qlmContext = GetPortalApp().GetQlmContext(httpContext);
                LoadConfiguration();
                GetPortalApp().RefreshServerSettings(true, PortalSession);

                try
                {
                    // Read persisted theme preference from localStorage
                    var savedTheme = await JS.InvokeAsync<string>("localStorage.getItem", "qlmportal-theme");
                    // Only values that parse to an integer from 0 to 4 are applied. For example,
                    // "3" sets ActivationCount to 3, while "7" or "abc" leaves it unchanged. JS
                    // interop failures are swallowed so startup continues.
                    if (!string.IsNullOrEmpty(savedTheme) && int.TryParse(savedTheme, out var themeIndex) && themeIndex >= 0 && themeIndex <= 4)
                    {
                        ActivationCount = themeIndex;
                        LogEvent(_LogCategory, 979, QlmServerUtils.QlmApp.EventType.Information, _LogCode, "", $"Applied saved theme index: {themeIndex}");
                    }
                }
                catch (JSDisconnectedException)
                {
                    // Circuit reconnected - JS not yet available
                }
                catch (Exception)
                {
                    // Circuit may have disconnected or JS not ready yet; proceed without saved theme preference
                }

                // The user culture is skipped while a rename is in progress.
                if (!IsRenaming) { ApplyUserCulture(); }

                // The same userID is used for the affiliate reload and later for the cached
                // user-group lookup.
                var userID = await ResolveUserKeyAsync();
                await ReloadAffiliateAsync(userID, false);
                LogPortalOpened();

                if (httpContext != null)
                {
                    // The "ctx" value is read from the HTTP request first. If it is empty, the
                    // NavigationManager URI is parsed as a fallback, and a parse failure is only
                    // logged as a warning.
                    CurrentUserName = httpContext.Request.Query["ctx"].ToString() ?? string.Empty;
                    if (string.IsNullOrEmpty(CurrentUserName))
                    {
                        try
                        {
                            var uri = Nav.ToAbsoluteUri(Nav.Uri);
                            var queryValues = QueryHelpers.ParseQuery(uri.Query);
                            if (queryValues.TryGetValue("ctx", out var ctxValues) && ctxValues.Count > 0)
                            {
                                CurrentUserName = ctxValues[0] ?? string.Empty;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogEvent(_LogCategory, 980, QlmServerUtils.QlmApp.EventType.Warning, _LogCode, "", "Failed to read direct link context: " + ex.Message);
                        }
                    }
                    if (!string.IsNullOrEmpty(CurrentUserName))
                    {
                        LogEvent(_LogCategory, 981, QlmServerUtils.QlmApp.EventType.Information, _LogCode, "", "Direct link context: " + CurrentUserName);
                    }
                }

                var licenseAccess = await CheckAccessAsync();
                // When access is denied, initialization stops here, so the license check, data
                // load and StateHasChanged at the end never run.
                if (!licenseAccess)
                {
                    return;
                }

                var qlmIdentityUserManager = new QlmServerUtils.QlmIdentityUserManager(QlmUserManager, QlmSignInManager, ServiceProvider);
                var qlmUserAccountsMgr = new QlmServerUtils.QlmUserAccountsMgr(qlmContext, 0, 3, qlmIdentityUserManager);
                // On failure, LicenseValidated is cleared and a default message is used if none
                // was returned. The error is logged and shown, then initialization stops.
                var (isValid, licenseError) = await GetPortalApp().CheckLicense(PortalSession, qlmUserAccountsMgr, qlmIdentityUserManager);
                if (!isValid)
                {
                    GetPortalApp().LicenseValidated = false;
                    if (string.IsNullOrEmpty(licenseError))
                    {
                        licenseError = "License validation failed.";
                    }
                    LogEvent(_LogCategory, 247, QlmServerUtils.QlmApp.EventType.Error, _LogCode, "", $"License validation failed: {licenseError}");
                    await LogErrorAsync(licenseError);
                    return;
                }

                var error = string.Empty;
                // The logging level is copied into a type-level field on QlmDbUtils before
                // products load, so it affects every later use of that field.
                QlmServerUtils.QlmDbUtils.loggingLevel = QlmServerUtils.QlmUserGroupMgr.loggingLevel;
                // Load problems come back through the out parameter. They are logged as a warning
                // and do not stop initialization.
                QlmServerUtils.QlmDbUtils.LoadProductsFromDB(qlmContext, QlmServerUtils.QlmApp.productMgr, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    LogEvent(_LogCategory, 673, QlmServerUtils.QlmApp.EventType.Warning, _LogCode, "", $"LoadProductsFromDB error: {error}");
                }

                LogConfigurationSection();
                FilterPanelText = await ReadRequestPathAsync();
                RecordCount = await CountRecordsAsync();
                // Both license-id fields start from the same record count.
                PendingLicenseId = RecordCount;
                ThreadLicenseId = RecordCount;
                await ReloadLayoutsAsync();

                try
                {
                    // If the app object is already disposed, the exception is ignored and both
                    // customer-id fields keep their previous values.
                    PendingCustomerId = GetPortalApp().OrganizationID;
                    ThreadCustomerId = PendingCustomerId;
                }
                catch (ObjectDisposedException)
                {
                }

                // There are three cases. With no current query and no direct-link context, a query
                // is fetched and stored on the app. With an existing query, the customer fields
                // are filled only if either one is empty. With no query but a ctx value, nothing
                // changes.
                if (GetPortalApp().CurrentQuery == null && string.IsNullOrEmpty(CurrentUserName))
                {
                    var isQuery = await GetQueryAsync();
                    if (isQuery != null)
                    {
                        GetPortalApp().CurrentQuery = isQuery;
                        CustomerCountry = isQuery.Name;
                        CustomerCity = isQuery.Name;
                    }
                }
                else if (GetPortalApp().CurrentQuery != null)
                {
                    if (string.IsNullOrEmpty(CustomerCountry) || string.IsNullOrEmpty(CustomerCity))
                    {
                        CustomerCountry = GetPortalApp().CurrentQuery.Name;
                        CustomerCity = GetPortalApp().CurrentQuery.Name;
                    }
                }

                var userGroup = GetPortalApp().GetCachedUserGroup(userID, PortalSession);
                if (userGroup != null)
                {
                    // The flag is set from CanSetProductProperties only when a user group is
                    // found; otherwise it keeps its current value.
                    IsDeleting = userGroup.CanSetProductProperties;
                }

                LogInitializationOnce();
                // One generated command, built from the app's SQL date format, drives both the
                // count stored in ActivationAttempts and the row query stored in LicenseData.
                var sqlCommand = await FormatDateForSearchAsync(GetPortalApp().SqlDateFormat, true);
                ActivationAttempts = await LicenseService.ExecuteCountAsync(sqlCommand);
                var records = await LicenseService.ExecuteQueryAsync(sqlCommand);
                LicenseData = records;
                LicenseEditorState = $"LoadingLicenseData with SQL command: {sqlCommand} -> LicenseData.Count: {LicenseData.Count}";

                if (LicenseData != null && LicenseData.Count > 0)
                {
                    // Enabled features are populated only when at least one license row came back.
                    PopulateEnabledFeatures(LicenseData);
                    LogEvent(_LogCategory, 982, QlmServerUtils.QlmApp.EventType.SuccessAudit, _LogCode, "", $"PopulateEnabledFeatures for {LicenseData.Count} licenses");
                }

                // These final steps run only on the full success path: the grid refreshes, the
                // pending flag clears and a re-render is requested.
                await RefreshGridAsync2();
                IsActivationPending = false;
                StateHasChanged();
            }
            catch (QlmServerUtils.QlmException qlmEx)
            {
                // Known QLM errors are shown with their own message and are not written to the
                // event log here.
                await LogErrorAsync(qlmEx.Message);
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged under event 93 and then shown to the user with the
                // exception message appended.
                LogEvent(_LogCategory, 93, QlmServerUtils.QlmApp.EventType.Error, _LogCode, "", $"OnInitializedAsync exception: {ex.Message}");
                await LogErrorAsync("An unexpected error occurred. Please contact the system administrator if this error persists. Exception message: " + ex.Message);
            }
        }
    }
}
