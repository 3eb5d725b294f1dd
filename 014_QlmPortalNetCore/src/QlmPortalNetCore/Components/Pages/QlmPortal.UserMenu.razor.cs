/*
 * Handles the portal page's user menu: counting licenses that match a grid filter, collapsing menu
 * items, opening the about and change-password dialogs, and signing out. CountFilteredLicenses
 * walks a DevExpress criteria object and compares ProductCode values with each record's
 * ProductName in LicenseData. LogoutAsync2 unregisters the session by token, clears cached portal
 * state and writes an audit record. It then forces a full page load of Account/Logout.
 * GetCurrentUserName supplies the name used in those log lines, preferring the portal session over
 * the HTTP principal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;

namespace QlmPortalNetCore.Components.Pages {

    public partial class QlmPortal {        

        /// <summary>
        /// Only two criteria shapes are recognised: one ProductCode equality, or an And group of
        /// them. Any other shape, or any exception, returns the total count, so the method always
        /// returns a number.
        /// </summary>
        private int CountFilteredLicenses(CriteriaOperator criteria) {
            // If no filter criteria or null, return total count
            if (criteria == null || LicenseData == null || LicenseData.Count == 0) {
                // A null LicenseData gives 0 here, as does an empty list.
                return LicenseData?.Count ?? 0;
            }

            try {
                // Extract ProductCode filter from criteria
                var binaryOp = criteria as BinaryOperator;
                if (binaryOp != null && binaryOp.OperatorType == BinaryOperatorType.Equal) {
                    var propOp = binaryOp.LeftOperand as OperandProperty;
                    if (propOp != null && string.Equals(propOp.PropertyName, "ProductCode", StringComparison.OrdinalIgnoreCase)) {
                        var valueOp = binaryOp.RightOperand as OperandValue;
                        if (valueOp != null) {
                            // Single quotes are stripped and the match ignores case, so both 'ABC'
                            // and ABC count records whose ProductName is abc.
                            var productCode = valueOp.Value?.ToString()?.Replace("'", "");
                            return LicenseData.Count(r => string.Equals(r.ProductName, productCode, StringComparison.OrdinalIgnoreCase));
                        }
                    }
                }
                // Handle an And GroupOperator containing ProductCode filters
                var groupOp = criteria as GroupOperator;
                if (groupOp != null && groupOp.OperatorType == GroupOperatorType.And) {
                    // The set ignores case, so ABC and abc in the same group count once.
                    var productCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var operand in groupOp.Operands) {
                        var binOp = operand as BinaryOperator;
                        // Operands that are not ProductCode equalities are skipped rather than
                        // failing the group. For example, ProductCode = 'A' And Status = 1 counts
                        // records named A and ignores the Status term.
                        if (binOp != null && binOp.OperatorType == BinaryOperatorType.Equal) {
                            var propOp = binOp.LeftOperand as OperandProperty;
                            if (propOp != null && string.Equals(propOp.PropertyName, "ProductCode", StringComparison.OrdinalIgnoreCase)) {
                                var valueOp = binOp.RightOperand as OperandValue;
                                if (valueOp != null) {
                                    var code = valueOp.Value?.ToString()?.Replace("'", "");
                                    if (!string.IsNullOrEmpty(code)) productCodes.Add(code);
                                }
                            }
                        }
                    }
                    // If no operand gave a non-empty code, control falls through to the debug log
                    // and the total count.
                    if (productCodes.Count > 0) {
                        // A record counts if its name matches any collected code, so codes A and B
                        // count records named A or B.
                        return LicenseData.Count(r => productCodes.Contains(r.ProductName));
                    }
                }

                // Log unhandled criteria type for debugging
                LogEvent(ClassName, 775, QlmServerUtils.QlmApp.EventType.Debug, MName, "", $"Unhandled criteria type: {criteria.GetType().Name}, returning total count: {LicenseData.Count}");
                return LicenseData.Count;
            }
            catch (Exception ex) {
                LogEvent(ClassName, 776, QlmServerUtils.QlmApp.EventType.Warning, MName, "", $"Error filtering record count: {ex.Message}");
                return LicenseData.Count;
            }
        }

        /// <summary>
        /// The explicit StateHasChanged makes the menu re-render with the flipped state.
        /// </summary>
        private void ToggleCollapsed(CollapsibleItem menuItem) {
            menuItem.Collapsed = !menuItem.Collapsed;
            StateHasChanged();
        }

        private async Task ShowAboutDialog() {
            ShowAbout = true;
            LogEvent(ClassName, 777, QlmServerUtils.QlmApp.EventType.Information, MName, "", GetWorkstationId() + ": App Version: " + AppVersion);
            // InvokeAsync queues the re-render on the component's dispatcher, which keeps the
            // render on the right thread when this runs outside it.
            await InvokeAsync(StateHasChanged);
        }

        private async Task OpenChangePassword() {
            ShowChangePassword = true;
            StateHasChanged();
            // There is no real async work; awaiting a completed task only satisfies the async
            // signature.
            await Task.CompletedTask;
        }

        private async Task LogoutAsync2() {
            string logMessage = string.Empty;

            try {
                var ctx = GetPortalApp();
                if (PortalSession?.UserProfile != null) {
                    // The profile's user name is preferred; otherwise the name comes from the
                    // session or the HTTP principal.
                    logMessage = (PortalSession?.UserProfile?.UserName != null) ? PortalSession.UserProfile.UserName : GetCurrentUserName();
                } else {
                    logMessage = GetCurrentUserName();
                }

                // The live sessions are kept by session token (the sign-ins register it; the user name was passed here,
                // so the session stayed live and the user's next log-on was held as a concurrent one).
                ConcurrentSession.UnregisterSession(PortalSession?.SessionToken);

                LogEvent(ClassName, 90, QlmServerUtils.QlmApp.EventType.Information, MName, "", logMessage + ": " + GetWorkstationId() + ": Exit app from landing page to login page");

                // The cached query and customer filters are cleared only when a refresh was
                // pending, and the flag is reset so this runs once.
                if (IsRefreshPending) {
                    GetPortalApp().CurrentQuery = null;
                    CustomerCity = null;
                    CustomerCountry = null;
                    CacheExpiry = null;
                    IsRefreshPending = false;
                    LogEvent(ClassName, 778, QlmServerUtils.QlmApp.EventType.Information, MName, "", "Cleared cached session variables");
                }

                // These resets leave the portal app with no query and with both license flags
                // false after sign-out.
                ctx.ResetAffiliateGroup();
                ctx.CurrentQuery = null;
                ctx.LicenseValidated = false;
                ctx.PortalLicenseValid = false;

                // The audit write has its own try, so a failure there still lets the group manager
                // be cleared and the exit be logged.
                try {
                    QlmServerUtils.QlmAuditTrailMgr auditTrailMgr = ctx.AuditTrailMgr;
                    if (auditTrailMgr != null) {
                        auditTrailMgr.AddAuditTrailRecord((int)AuditTrailFunction.SYSTEM_LOGOFF, GetWorkstationId(), EntityType.SYSTEM, logMessage);
                    }
                } catch (Exception exc) {
                    LogEvent(ClassName, 777, QlmServerUtils.QlmApp.EventType.Warning, MName, "", GetWorkstationId() + ": Error adding audit trail record: " + exc.Message);
                }
                try { ctx.userGroupMgr = null; } catch { }
                LogEvent(ClassName, 90, QlmServerUtils.QlmApp.EventType.Information, MName, "", logMessage + ": " + GetWorkstationId() + ": Exited app from landing page to login page");
            }
            catch (Exception exc) {
                // The outer catch only logs, so a cleanup failure never blocks the navigation
                // below.
                LogEvent(ClassName, 777, QlmServerUtils.QlmApp.EventType.Error, MName, "", GetWorkstationId() + ": Error logging the user audit trail log file: " + exc.Message);
            }
            // Resolved against BaseUri, under the portal's path base (a leading slash went to the host root, where the
            // sign-in cookie of the base is not sent). This navigation sits outside the try block, so it runs even when
            // the cleanup above throws.
            var targetUri = new Uri(new Uri(NavigationManager.BaseUri), "Account/Logout");
            var targetUriString = targetUri.ToString();
            // forceLoad true makes a real HTTP request instead of client-side routing, so the
            // server's Account/Logout endpoint actually runs.
            Nav.NavigateTo(targetUriString, true);
            await Task.CompletedTask;
        }

        private string GetCurrentUserName() {
            try {
                // The session name is upper-cased, so jsmith is logged as JSMITH.
                if (PortalSession?.UserName is not null)
                    return PortalSession.UserName.ToUpper();

                var httpContext = HttpContextAccessor?.HttpContext;
                var principal = httpContext?.User;
                if (principal?.Identity?.IsAuthenticated == true) {
                    // An authenticated principal with no name still yields UNKNOWN.
                    return (principal.Identity.Name ?? "UNKNOWN").ToUpper();
                }
            }
            catch (Exception ex) {
                LogEvent(ClassName, 779, QlmServerUtils.QlmApp.EventType.Error, MName, "", $"{GetWorkstationId()}: Error getting current user: {ex.Message}");
            }
            // Unauthenticated users and failed lookups both end here.
            return "UNKNOWN";
        }
        /// <summary>
        /// The HttpContext may be null outside a request; it is passed through as it is.
        /// </summary>
        private string GetLogoUrl() {
            var httpContext = HttpContextAccessor?.HttpContext;
            return GetLogoPath(httpContext, Configuration);
        }
    }
}
