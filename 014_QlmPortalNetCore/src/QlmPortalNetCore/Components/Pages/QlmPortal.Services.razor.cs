/*
 * Part of the portal page component. It receives the page's services by injection and offers small
 * lookups: a license-creation check, the mapping of a layout-type key to one of several stored
 * settings, a page size with a fallback, and language-code normalization. ApplyUserCulture picks
 * CurrentLanguage from the account profile, then the request culture, then the thread's UI
 * culture, and accepts a candidate only if ActivationKeys contains it. It logs each step through
 * LogEvent. The IsRenaming flag it sets stops later calls from resolving the language again.
 */
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Localization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QlmPortalNetCore.Services;
using QlmServerHelper;
using QlmServerHelper.Data;
using QlmServerUtils;
using System.Text.Json;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        // Services injection
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private LicenseInfoService LicenseService { get; set; }
        /// <summary>
        /// Several injected properties forward their getter and setter to a backing member, here
        /// CustomerDataService. The injected instance is therefore visible under both names.
        /// </summary>
        [Inject] private CustomerService CustomerService { get => CustomerDataService; set => CustomerDataService = value; }
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IHttpContextAccessor HttpContextAccessor { get; set; }
        [Inject] private UserManager<ApplicationUser> UserManager { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
        [Inject] private GridExportService ExportService { get => ExportService2; set => ExportService2 = value; }
        [Inject] private ApplicationDbContext DbContext { get => DbContext2; set => DbContext2 = value; }
        [Inject] private IServiceScopeFactory ServiceScopeFactory { get; set; }
        [Inject] private ThemeService ThemeService { get => ThemeManager; set => ThemeManager = value; }
        [Inject] private AffiliateService AffiliateService { get => AffiliateDataService; set => AffiliateDataService = value; }
        [Inject] private QlmPortalApp PortalApp { get => AppInstance; set => AppInstance = value; }
        [Inject] private ConcurrentSessionService ConcurrentSession { get => SessionTracker; set => SessionTracker = value; }
        [Inject] private QlmPortalSession PortalSession { get => CurrentSession; set => CurrentSession = value; }
        [Inject] private IServiceProvider ServiceProvider { get => Services; set => Services = value; }
        [Inject] private UserManager<QlmIdentityUser> QlmUserManager { get; set; }
        [Inject] private SignInManager<QlmIdentityUser> QlmSignInManager { get; set; }

        // Can this user create licenses?
        private bool CanCreateLicense
        {
            get
            {
                var session = PortalSession;
                // Both conditions must hold. Because && short-circuits, CanCreateKeys is never
                // called when there is no session or no user profile.
                return session?.UserProfile != null
                    && AffiliateService.CanCreateKeys(PortalSession);
            }
        }

        /// <summary>
        /// Compares layoutType by exact, case-sensitive equality against five resource strings in
        /// order and returns the setting for the first match. Null or unrecognised input falls
        /// through to null.
        /// </summary>
        private string GetLayoutPath(string layoutType)
        {
            if (layoutType == global::ResourceStrings.GetString(166890))
                return DefaultLayoutPath;
            if (layoutType == global::ResourceStrings.GetString(166907))
                return ExportFormat;
            if (layoutType == global::ResourceStrings.GetString(166849))
                return ExportFolder;
            if (layoutType == global::ResourceStrings.GetString(166862))
                return LicenseSortOrder;
            if (layoutType == global::ResourceStrings.GetString(166872))
                return ExportStatusMessage;
            return null;
        }

        /// <summary>
        /// Always returns LicenseSortOrder, the same value GetLayoutPath gives for its fourth key.
        /// </summary>
        private string GetThirdLayoutPath() => LicenseSortOrder;

        /// <summary>
        /// ExportRowLimit is nullable. When it has no value, the page size is the integer that
        /// BlobArrayReader returns for index 148.
        /// </summary>
        private int GetPageSize() => ExportRowLimit.GetValueOrDefault(global::BlobArrayReader.GetInt32(148));

        private string? NormalizeLanguageCode(string? languageCode)
        {
            // The lowered copy is used only for matching. An unmatched code is returned with its
            // original casing.
            var lowered = languageCode?.ToLower();
            if (lowered == global::ResourceStrings.GetString(167407))
                return global::ResourceStrings.GetString(165786);
            if (lowered == global::ResourceStrings.GetString(167383))
                return global::ResourceStrings.GetString(165875);
            if (lowered == global::ResourceStrings.GetString(164553))
                return global::ResourceStrings.GetString(165827);
            // A null code matches none of the three checks and gets the same default that the
            // second mapping returns.
            return languageCode ?? global::ResourceStrings.GetString(165875);
        }

        // Resolves this circuit's UI language from the user's profile, then from the
        // request culture, then from the current UI culture.
        private void ApplyUserCulture()
        {
            // Once IsRenaming is true the method returns immediately, so an already resolved
            // CurrentLanguage is left untouched.
            if (IsRenaming)
                return;

            // Any exception escaping the steps below lands in the outer catch, which logs it and
            // forces the fallback language.
            try
            {
                string? accountLanguage = null;
                // A failure while reading the profile is logged as an error but not rethrown. The
                // method continues with accountLanguage still null and resolves from culture
                // instead.
                try
                {
                    accountLanguage = PortalSession?.UserProfile?.Language;
                    if (!string.IsNullOrEmpty(accountLanguage))
                        LogEvent(global::ResourceStrings.GetString(178917), global::BlobArrayReader.GetInt32(235), QlmPortalApp.EventType.SimpleSuccessEvent, global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179863) + accountLanguage);
                }
                catch (Exception ex)
                {
                    LogEvent(global::ResourceStrings.GetString(178917), global::BlobArrayReader.GetInt32(751), QlmPortalApp.EventType.SimpleErrorEvent, global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179910) + ex.Message);
                }

                // A profile language is accepted only if ActivationKeys contains it, ignoring
                // case.
                if (!string.IsNullOrEmpty(accountLanguage))
                {
                    if (ActivationKeys.Contains(accountLanguage, StringComparer.OrdinalIgnoreCase))
                    {
                        // The value is stored upper-cased. For example, a profile value "fr"
                        // matched against an entry "FR" gives CurrentLanguage "FR".
                        CurrentLanguage = accountLanguage.ToUpper();
                        IsRenaming = global::BlobArrayReader.GetInt32(1) != 0;
                        LogEvent(global::ResourceStrings.GetString(178917), global::BlobArrayReader.GetInt32(752), QlmPortalApp.EventType.SimpleSuccessEvent, global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179752) + CurrentLanguage + global::ResourceStrings.GetString(179834));
                        // Returning here skips the culture lookup and leaves the flag set by the
                        // line above.
                        return;
                    }
                    // An unsupported profile language is logged as an error, and resolution
                    // continues with the culture-based candidates below.
                    LogEvent(global::ResourceStrings.GetString(178917), global::BlobArrayReader.GetInt32(753), QlmPortalApp.EventType.SimpleErrorEvent, global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179832) + accountLanguage + global::ResourceStrings.GetString(179785));
                }

                // Starts from the thread's UI culture, reduced to its upper-cased two-letter ISO
                // name. For example, "en-US" becomes "EN".
                var liveUi = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpper();
                var httpContext = HttpContextAccessor?.HttpContext;
                // Without an HttpContext, the thread culture value above stays as the candidate.
                if (httpContext != null)
                {
                    var cultureFeature = httpContext.Features.Get<IRequestCultureFeature>();
                    // A request culture from the localization feature overrides the thread
                    // culture. For example, "pt-BR" yields "PT".
                    if (cultureFeature?.RequestCulture != null)
                    {
                        liveUi = cultureFeature.RequestCulture.Culture.TwoLetterISOLanguageName.ToUpper();
                        LogEvent(global::ResourceStrings.GetString(178917), global::BlobArrayReader.GetInt32(754), QlmPortalApp.EventType.SavedInformationEvent, global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(180158) + liveUi + global::ResourceStrings.GetString(180200) + cultureFeature.RequestCulture.Culture.Name + global::ResourceStrings.GetString(180222));
                    }
                }

                // The culture candidate gets the same case-insensitive ActivationKeys check as the
                // profile language.
                if (ActivationKeys.Contains(liveUi, StringComparer.OrdinalIgnoreCase))
                {
                    CurrentLanguage = liveUi.ToUpper();
                    LogEvent(global::ResourceStrings.GetString(178917), global::BlobArrayReader.GetInt32(322), QlmPortalApp.EventType.SimpleSuccessEvent, global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(180220) + CurrentLanguage + global::ResourceStrings.GetString(180186));
                }
                else
                {
                    // When no candidate is supported, a fixed resource string becomes the
                    // language.
                    CurrentLanguage = global::ResourceStrings.GetString(179987);
                    LogEvent(global::ResourceStrings.GetString(178917), global::BlobArrayReader.GetInt32(755), QlmPortalApp.EventType.SimpleSuccessEvent, global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(180080) + liveUi + global::ResourceStrings.GetString(177279));
                }
                // Both culture branches end by setting the flag that the guard at the top checks.
                IsRenaming = global::BlobArrayReader.GetInt32(1) != 0;
            }
            catch (Exception ex)
            {
                // Errors here are logged as ErrorEvent, a stronger level than the SimpleErrorEvent
                // used for the profile read.
                LogEvent(global::ResourceStrings.GetString(178917), global::BlobArrayReader.GetInt32(118), QlmPortalApp.EventType.ErrorEvent, global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(179491), global::ResourceStrings.GetString(174567) + ex.Message);
                IsRenaming = global::BlobArrayReader.GetInt32(1) != 0;
                // Uses the same fallback language as the unsupported-culture branch, so
                // CurrentLanguage is never left unset after an exception.
                CurrentLanguage = global::ResourceStrings.GetString(179987);
            }
        }
    }
}
