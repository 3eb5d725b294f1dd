/*
 * Builds image and logo URLs under the application's path base, and opens the license dialogs
 * (create, edit, delete, extend expiry, send mail, options) from the grid selection. The path base
 * comes from the live request when there is one, otherwise from the AppSettings:PathBase setting.
 * Each Begin method checks the selection where its dialog needs one, stores the first selected
 * record or its activation key in a field, sets the dialog's Show flag, and logs the step. Most of
 * them also call StateHasChanged. A missing selection instead sets ErrorMessage and
 * ShowErrorPopup.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using QlmPortalNetCore.Services;
using QlmLicenseLib;
using QlmServerUtils;
using QlmUtils;
using System;
using System.Numerics;
using System.Linq;
using System.Text.Json;
using System.Web;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal  : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Uses the request's path base when a context exists and it yields a value. Otherwise it
        /// uses the raw setting, or "" when neither is there. Unlike the IConfiguration overload,
        /// the setting is passed on without trimming or a leading slash.
        /// </summary>
        private string ResolveImagePath(string relativePath)
        {
            var httpContext = HttpContextAccessor?.HttpContext;
            string pathBase = httpContext?.Request.PathBase.Value
                             ?? Configuration.GetValue<string>("AppSettings:PathBase")
                             ?? "";
            return GetImagePath(relativePath, pathBase);
        }

        /// <summary>
        /// The path base is prefixed only when it is non-empty and the path does not already start
        /// with it. For example, with "/qlm", both "images/a.png" and "/images/a.png" become
        /// "/qlm/images/a.png", and "/qlm/images/a.png" is left as is. The check is a plain prefix
        /// test, so "/qlmx/a.png" is also left unchanged.
        /// </summary>
        public static string GetImagePath(string relativePath, string pathBase)
        {
            try
            {
                if (!string.IsNullOrEmpty(pathBase) && !relativePath.StartsWith(pathBase))
                {
                    // For IIS deployments, we need to check if the path already includes the base
                    // or if we need to prepend the pathBase
                   return pathBase + "/" + relativePath.TrimStart('/');
                }

                return relativePath;
            }
            catch (Exception ex)
            {
                // Any exception, such as a null relativePath with a non-empty base, is logged and
                // the input is returned unchanged.
                LogEvent(
                   "images.GetImagePath",
                    775,
                    QlmApp.EventType.Error,
                    "GetImagePath",
                    "",
                    "GetImagePath error: " + ex.Message);
                return relativePath;
            }
        }

        /// <summary>
        /// The setting is trimmed of slashes and given one leading slash. For example, "qlm/"
        /// becomes "/qlm", while a missing setting or "/" gives "/", which TrimEnd reduces to "",
        /// so no prefix is added.
        /// </summary>
        public static string GetImagePath(string relativePath, IConfiguration configuration)
        {
            // The setting's base with its leading slash, as GetLogoPath takes it.
            string pathBase = ("/" + configuration.GetValue<string>("AppSettings:PathBase")?.Trim('/')).TrimEnd('/');
            return GetImagePath(relativePath, pathBase);
        }

        /// <summary>
        /// The logo starts as the configured loginLogo, or "images/qlmportal.png" when that is
        /// unset. The "portal"/"portalLogo" server property can replace it, and a null anywhere in
        /// that lookup chain keeps the configured value.
        /// </summary>
        public static string GetLogoPath(HttpContext httpContext, IConfiguration configuration)
        {
            // Without a request (a circuit's render), the setting's base with its leading slash, as the start takes it ("qlm" gave
            // the relative "qlm/images/...", which the base element sends to "/qlm/qlm/images/...").
            string pathBase = httpContext?.Request.PathBase.Value ?? ("/" + configuration.GetValue<string>("AppSettings:PathBase")?.Trim('/')).TrimEnd('/');
            try
            {
                // Read from config or DB portal property (returns config default if not found)
                string configLogoPath = configuration["AppSettings:loginLogo"] ?? "images/qlmportal.png";
                string portalProp = GetOrCreateApp()?.spMgr?.GetServerPropertyNow(httpContext, "portal", "portalLogo", configLogoPath)
                    ?? configLogoPath;

                // Absolute URLs (http, https or protocol-relative) and paths already under the
                // base are returned as stored. Anything else gets the base in front, so with base
                // "/qlm", "images/logo.png" becomes "/qlm/images/logo.png".
                if (!string.IsNullOrEmpty(pathBase) &&
                    !portalProp.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
                    !portalProp.StartsWith("https://", StringComparison.OrdinalIgnoreCase) &&
                    !portalProp.StartsWith("//") &&
                    !portalProp.StartsWith(pathBase))
                {
                    portalProp = pathBase + "/" + portalProp;
                }
                return portalProp;
            }
            catch (Exception ex)
            {
                LogEvent(
                   "QlmPortal",
                    8604,
                    QlmApp.EventType.Warning,
                    "GetLogoPath",
                    "",
                    "Error getting logo path: " + ex.Message + ". Using fallback.");
                // The fallback rereads the configured logo and prefixes the base whenever the base
                // is non-empty, without the absolute-URL checks used above.
                string fallback = configuration["AppSettings:loginLogo"] ?? "images/qlmportal.png";
                return string.IsNullOrEmpty(pathBase) ? fallback : pathBase + "/" + fallback;
            }
        }

        private void BeginCreateLicense()
        {
            // Sets CacheExpiry to the current UTC time before the create dialog is shown.
            CacheExpiry = DateTime.UtcNow;

            ShowCreateLicense = true;
            StateHasChanged();
        }

        // Triggered when the user clicks the blue "Edit" text
        private void BeginEditLicense()
        {
            // An empty or null selection shows the localized "please select" message and leaves
            // the edit dialog closed.
            if (SelectedDataItems == null || SelectedDataItems.Count == 0)
            {
                ErrorMessage = GetResourceString("pleaseSelectlicense");
                ShowErrorPopup = true;
                StateHasChanged();
                return;
            }

            // Only the first selected item is edited. The as-cast yields null for an item of
            // another type, which leads to the error branch below.
            LicenseInfoService.LicenseRecord selectedLicense = SelectedDataItems.FirstOrDefault() as LicenseInfoService.LicenseRecord;

            if (selectedLicense != null)
            {
                // The key is stored separately from the record; BeginOptions writes the same
                // field.
                _lastEditedLicenseKey = selectedLicense.ActivationKey;

                SelectedLicenseToEdit = selectedLicense;
                ShowEditLicense = true;
                StateHasChanged();
            }
            else
            {
                ErrorMessage = "Could not find selected license data to edit.";
                ShowErrorPopup = true;
                StateHasChanged();
            }
        }

        private void BeginDeleteLicense()
        {
                    // The click is logged before the selection is checked, so even an empty
                    // selection produces this entry and then the error entry below.
                    LogEvent(
                        "Metadata.OnDeleteLicenseClick",
                        776,
                        QlmApp.EventType.Information,
                        "QlmPortal",
                        "",
                        "DeleteLicense");


            if (SelectedDataItems == null || SelectedDataItems.Count == 0)
            {
                ErrorMessage = GetResourceString("pleaseSelectlicense");
                ShowErrorPopup = true;
                LogEvent(
                    "Metadata.OnDeleteLicenseClick",
                    328,
                    QlmApp.EventType.Error,
                    "QlmPortal",
                    "",
                    "No license selected.");
                return;
            }

            // The dialog flag is set even if the as-cast gives null. This method does not call
            // StateHasChanged.
            SelectedLicenseToDelete = SelectedDataItems.FirstOrDefault() as LicenseInfoService.LicenseRecord;

            ShowDeleteLicense = true;
        }

        // --- EXTEND EXPIRY ACTIONS ---

        // Triggered when user clicks the grid-menu "Extend Expiry" option
        private void BeginExtendExpiry()
        {
            // This early return does not call StateHasChanged, unlike the edit and send-mail
            // checks.
            if (SelectedDataItems == null || SelectedDataItems.Count == 0)
            {
                ErrorMessage = GetResourceString("pleaseSelectlicense");
                ShowErrorPopup = true;
                return;
            }

            // A null record still opens the dialog, and the log line below then shows an empty key
            // through the ?. operator.
            SelectedLicenseToExtend = SelectedDataItems.FirstOrDefault() as LicenseInfoService.LicenseRecord;
            if (SelectedLicenseToExtend != null)
            {
                _lastExtendedLicenseKey = SelectedLicenseToExtend.ActivationKey;
            }

            ShowExtendExpiry = true;
            StateHasChanged();
            LogEvent(
                "Metadata.OnExtendExpiryClick",
                777,
                QlmApp.EventType.Information,
                "OnExtendExpiryClick",
                "",
                "Open Dialog, License: " + SelectedLicenseToExtend?.ActivationKey);
        }

        // --- SEND MAIL ACTIONS ---
        private void BeginSendMail()
        {
            // No single record is picked here; the log counts every selected item.
            if (SelectedDataItems == null || SelectedDataItems.Count == 0)
            {
                ErrorMessage = GetResourceString("pleaseSelectlicense");
                ShowErrorPopup = true;
                StateHasChanged();
                return;
            }

            // Show the recipient/preview dialog
            ShowSendMail = true;
            LogEvent(
                "Customer Info",
                778,
                QlmApp.EventType.Information,
                "Mail Server Send.",
                "",
                $"Open Dialog selected {SelectedDataItems.Count} licenses");
            StateHasChanged();
        }

        // --- END SEND MAIL ACTIONS ---

        private void BeginOptions()
        {
            // Store the currently selected item as the last edited item when opening the popup
            LicenseInfoService.LicenseRecord selectedLicense = SelectedDataItems?.FirstOrDefault() as LicenseInfoService.LicenseRecord;
            // The selection is optional here: the null-conditional access lets Options open with
            // nothing selected, leaving _lastEditedLicenseKey unchanged.
            if (selectedLicense != null)
            {
                _lastEditedLicenseKey = selectedLicense.ActivationKey;
            }

            ShowOptions = true;
            StateHasChanged();
            LogEvent(
                "Metadata.OnOptionsClick",
                779,
                QlmApp.EventType.Information,
                "OnOptionsClick",
                "",
                "Call Options");
        }
    }
}
