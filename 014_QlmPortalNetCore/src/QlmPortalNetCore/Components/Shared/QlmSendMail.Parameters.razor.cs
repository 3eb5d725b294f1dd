/*
 * When the component has parameters set while visible, it marks the editor as loading, caches the
 * affiliate user group from the portal session on first use, loads templates if the list is empty,
 * and fills the recipient line from the selected licenses. Each step writes a portal event log
 * entry. A helper method re-renders the component.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using DevExpress.Blazor;
using DevExpress.Blazor.RichEdit;
using QlmPortalNetCore.Services;
using static QlmPortalNetCore.Services.LicenseInfoService;
using EventType = QlmServerUtils.QlmApp.EventType;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmSendMail : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Runs on every parameter update, and does nothing while the dialog is hidden.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (IsVisible)
            {
                _isLoadingEditor = true;

                // The lookup repeats on later updates while both fields stay null, for example
                // when the profile has no affiliate ID and no group is found.
                if (_cachedAffiliate == null && _cachedAffiliateID == null)
                {
                    try
                    {
                        _cachedAffiliateID = PortalSession?.UserProfile?.AffiliateID;
                        _cachedAffiliate = GetPortalApp().GetCachedUserGroup(_cachedAffiliateID, PortalSession);
                        LogPortalEvent("QlmSendMail", BlobArrayReader.GetInt32(12), EventType.Information, ResourceStrings.GetString(106118), "", "Affiliate:" + _cachedAffiliateID);
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and not rethrown, so the dialog still opens without
                        // an affiliate.
                        LogPortalEvent("QlmSendMail", BlobArrayReader.GetInt32(41), EventType.Error, ResourceStrings.GetString(106118), "", ResourceStrings.GetString(106304) + ex.Message);
                    }
                }

                if (Templates.Count == 0)
                {
                    // The empty catch stops a logging failure from blocking the template load.
                    try { LogPortalEvent("QlmSendMail", BlobArrayReader.GetInt32(31), EventType.Information, "בוצע ניסיון בלתי צפוי לההטעין סוגי מכתב", "", ResourceStrings.GetString(102575)); } catch { }
                    LoadTemplates();
                    await CloseSessionAsync();
                }

                if (SelectedLicenses != null && SelectedLicenses.Count > 0)
                {
                    // For example, emails "a", "a", blank and "b" give "a, b", and the log reports
                    // 2 of 3. Duplicates are removed with case-sensitive comparison.
                    var emails = SelectedLicenses.Where(l => !string.IsNullOrWhiteSpace(l.Email)).Select(l => l.Email).Distinct().ToList();
                    ToAddresses = string.Join(", ", emails);
                    LogPortalEvent("QlmSendMail", BlobArrayReader.GetInt32(656), EventType.Information, ResourceStrings.GetString(106118), "", $"התאים ל-{emails.Count} מתוך {SelectedLicenses.Count} רישיונות בטבלה");
                } else {
                    // Clears the recipients so an earlier selection does not carry over.
                    ToAddresses = "";
                }
            }

            await Task.CompletedTask;
        }


        /// <summary>
        /// Re-renders the component, and callers can await it like other async steps.
        /// </summary>
        private async Task SafeStateHasChangedAsync()
        {
            StateHasChanged();
            await Task.CompletedTask;
        }

    }
}
