/*
 * Sets up the licence-creation form of a Blazor component and fills it with defaults. On
 * initialization, when a session with a user profile exists, affiliate security settings are
 * applied and then affiliate defaults are written into Model: expiry, maintenance plan, floating
 * seats, generic licence and expiry date, each guarded by a Can* flag. Picking a licence template
 * clears defaultValues and refills it, either through ApplyTemplateValues or by parsing the
 * template's LicenseInfo XML into keys named cpCreateLicenseDefault*. A small filter-dropdown
 * helper keeps the one open column name in _visibleFilterDropdown.
 */
using System.ComponentModel.DataAnnotations;
using System.Xml;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Sections;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Session;
using QlmLicenseLib;
using QlmPortalNetCore.Models;
using QlmPortalNetCore.Services;
using QlmServerUtils;

#pragma warning disable BL0005 // Component parameter should not be set outside of its component. Currently needed for fine Role behavior.
namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmCreateLicenseControl : ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            // Task.Delay(0) returns a task that has already completed, so this await does not
            // yield and the rest of the method continues at once.
            await Task.Delay(0).ConfigureAwait(false);
            // The model is OnInitialized's ResetModel, once per opening (the page adds the form when it
            // opens); a bare model here dropped its product, counts and licence model.
            try
            {
                // The log records whether PortalSession is null and the user name, which helps
                // trace why the defaults below were or were not applied.
                WriteEvent(nameof(QlmCreateLicenseControl), 1202, QlmServerUtils.QlmApp.EventType.Verbose, "OnParametersSetAsync", string.Empty, $"Called2: {PortalSession is null} : {PortalSession?.UserProfile?.UserName}.");
                // Without a session and user profile, both steps are skipped and Model keeps
                // whatever values it already holds.
                if (PortalSession != null && PortalSession.UserProfile != null)
                {
                    // This runs before LoadAffiliateDefaults so that whatever it changes is in
                    // place before the Can* properties are read there.
                    this.ApplyAffiliateSecuritySettings();
                    LoadAffiliateDefaults();
                }

            }
            catch (Exception ex)
            {
                // Any failure is logged as Critical and swallowed, so the component still renders
                // with the Model as it stood when the exception was thrown.
                WriteEvent(nameof(QlmCreateLicenseControl), 1306, QlmServerUtils.QlmApp.EventType.Critical, "OnParametersSetAsync", string.Empty, "Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Each section runs only when its Can* flag allows it, and writes or clears one part of
        /// Model. The expiry-duration, generic-licence and expiry-date sections have their own try
        /// blocks. An exception in the maintenance-plan section reaches the outer catch, so the
        /// later sections and StateHasChanged are skipped.
        /// </summary>
        private void LoadAffiliateDefaults()
        {
            try
            {
                if (CanSetExpiryDuration)
                {
                    WriteEvent(nameof(QlmCreateLicenseControl), 1206, QlmServerUtils.QlmApp.EventType.Verbose, "OnParametersSetAsync", string.Empty, $"Evaluating default expiry duration.");
                    // A missing cached affiliate is only logged; the service is still asked for a
                    // default using PortalSession.
                    if (_cachedAffiliate == null)
                    {
                        WriteEvent(nameof(QlmCreateLicenseControl), 1209, QlmServerUtils.QlmApp.EventType.Verbose, "OnParametersSetAsync", string.Empty, $"User is not Affiliate.");
                    }
                    try
                    {
                        long defaultExpiry = AffiliateService.GetDefaultExpiryDuration(PortalSession);
                        // A negative result leaves Model.ExpiresInDays unchanged, while zero is
                        // applied. For example, 30 sets ExpiresInDays to 30.
                        if (defaultExpiry >= 0)
                        {
                            Model.ExpiresInDays = (int)defaultExpiry;
                            WriteEvent(nameof(QlmCreateLicenseControl), 1216, QlmServerUtils.QlmApp.EventType.Verbose, "OnParametersSetAsync", string.Empty, $"Default expiry: {defaultExpiry}");
                        }
                    }
                    catch (Exception ex1)
                    {
                        WriteEvent(nameof(QlmCreateLicenseControl), 1220, QlmServerUtils.QlmApp.EventType.Warning, "OnParametersSetAsync", string.Empty, ex1.Message);
                    }
                }

                if (CanSetMaintenancePlan)
                {
                    if (_cachedAffiliate == null)
                    {
                        WriteEvent(nameof(QlmCreateLicenseControl), 1229, QlmServerUtils.QlmApp.EventType.Verbose, "OnParametersSetAsync", string.Empty, $"User is not Affiliate. Using default settings.");
                    }
                    // The service decides whether the plan starts enabled; the flag is written to
                    // Model before the duration is checked.
                    bool enableMaint = AffiliateService.GetMaintenancePlanEnabledByDefault(PortalSession);
                    Model.EnableMaintenancePlan = enableMaint;
                    if (enableMaint)
                    {
                        long defaultMaintDurationD = AffiliateService.GetDefaultMaintenancePlanDuration(PortalSession);
                        WriteEvent(nameof(QlmCreateLicenseControl), 1239, QlmServerUtils.QlmApp.EventType.Verbose, "OnParametersSetAsync", string.Empty, $"Default Plan: {defaultMaintDurationD}");
                        // A duration of zero or less switches the plan off again but leaves
                        // MaintenancePlanDate as it was, unlike the else branch below, which also
                        // clears the date.
                        if (defaultMaintDurationD > 0)
                        {
                            // The date is counted from the server's local time. For example, a
                            // duration of 365 gives a date one year from now.
                            Model.MaintenancePlanDate = DateTime.Now.AddDays(defaultMaintDurationD);
                        }
                        else
                        {
                            Model.EnableMaintenancePlan = false;
                        }
                    }
                    else
                    {
                        Model.EnableMaintenancePlan = false;
                        Model.MaintenancePlanDate = null;
                        WriteEvent(nameof(QlmCreateLicenseControl), 1255, QlmServerUtils.QlmApp.EventType.Warning, "OnParametersSetAsync", string.Empty, $"Affiliate does not allow Maintenance Plan.");
                    }
                }

                // When floating seats are allowed, this block does nothing and the existing
                // FloatingSeats value is kept.
                if (!CanSetFloatingSeats)
                {
                    Model.FloatingSeats = 0;
                    WriteEvent(nameof(QlmCreateLicenseControl), 1264, QlmServerUtils.QlmApp.EventType.Warning, "OnParametersSetAsync", string.Empty, "Affiliate is not allowed to make Floating Licenses");
                }

                if (!CanSetGenericLicense)
                {
                    try
                    {
                        Model.IsGenericLicense = false;
                        WriteEvent(nameof(QlmCreateLicenseControl), 1276, QlmServerUtils.QlmApp.EventType.Warning, "OnParametersSetAsync", string.Empty, "Disabled Generic License Option.");
                    }
                    catch (Exception ex17)
                    {
                        WriteEvent(nameof(QlmCreateLicenseControl), 1280, QlmServerUtils.QlmApp.EventType.Warning, "OnParametersSetAsync", string.Empty, ex17.Message);
                    }
                }


                // The expiry date is nulled only when it cannot be set; otherwise the existing
                // value stays.
                if (!CanSetExpiryDate)
                {
                    try
                    {
                        Model.ExpiryDate = null;
                        WriteEvent(nameof(QlmCreateLicenseControl), 1291, QlmServerUtils.QlmApp.EventType.Warning, "OnParametersSetAsync", string.Empty, "Disabled Expiry Date.");
                    }
                    catch (Exception ex18)
                    {
                        WriteEvent(nameof(QlmCreateLicenseControl), 1295, QlmServerUtils.QlmApp.EventType.Warning, "OnParametersSetAsync", string.Empty, ex18.Message);
                    }
                }                           
                // Re-renders the component so the form shows the Model values changed above.
                StateHasChanged();
            }
            catch (Exception ex)
            {
                WriteEvent(nameof(QlmCreateLicenseControl), 1306, QlmServerUtils.QlmApp.EventType.Critical, "OnParametersSetAsync", string.Empty, "Error: " + ex.Message);
            }
        }

        /// <summary>
        /// The handler ignores sender and e and applies whatever SelectedTemplate currently holds;
        /// nothing is awaited, so it runs synchronously.
        /// </summary>
        protected async void LicenseSettingsTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            ApplyLicenseTemplate(SelectedTemplate);
        }

        private void ApplyLicenseTemplate(string templateName)
        {
            // A blank name returns before defaultValues is cleared, so the earlier defaults stay
            // in place.
            if (string.IsNullOrWhiteSpace(templateName))
                return;

            // Template names are matched case-insensitively, and the first match wins when names
            // repeat.
            var template = licenseSettingsTemplates
                .FirstOrDefault(t =>
                    string.Equals(
                        t.TemplateName,
                        templateName,
                        StringComparison.OrdinalIgnoreCase));

            if (template == null)
            {
                WriteEvent(nameof(QlmPortalPage), 3328, QlmServerUtils.QlmApp.EventType.Verbose, "LoadTemplateDefaults", string.Empty, $"Template '{templateName}' not found.");
                // An unknown name also leaves defaultValues untouched, because the clear below has
                // not run yet.
                return;
            }

            try
            {
                // clear existing defaults
                defaultValues.Clear();

                // Pull values from template fields
                switch (TemplateLicenseTypeOf(template))
                {
                    // Node-locked perpetual templates take their values from ApplyTemplateValues
                    // under a fixed key instead of from LicenseInfo.
                    case TemplateLicenseType.SNLMPerpetualLicense:
                        ApplyTemplateValues("QlmCreateLicense_NodeLocked", null);
                        break;
                    // Template types other than the two handled cases leave defaultValues empty
                    // after the clear.
                    case TemplateLicenseType.UserLicenseTemplate:
                        PopulateDefaultsFromLicenseInfo(template.LicenseInfo);
                        break;
                }
            }
            catch (Exception ex)
            {
                WriteEvent(nameof(QlmCreateLicenseControl), 3383, QlmServerUtils.QlmApp.EventType.Critical, "LoadTemplateDefaults", string.Empty, $"Error loading default values: {ex.Message}");
            }
        
        }
        /// <summary>
        /// Reads every element of the LicenseInfo XML into a case-insensitive name/value map, then
        /// copies only the known keys into defaultValues. Blank input, or XML that fails to parse,
        /// leaves defaultValues as the caller left it, which is empty after ApplyLicenseTemplate's
        /// clear.
        /// </summary>
        private void PopulateDefaultsFromLicenseInfo(string licenseInfoXml)
        {
            if (string.IsNullOrWhiteSpace(licenseInfoXml))
            {
                WriteEvent(nameof(QlmCreateLicenseControl), 1240, QlmServerUtils.QlmApp.EventType.Verbose, "PopulateDefaultsFromLicenseInfo", string.Empty, "Empty LicenseInfo.");
                return;
            }

            try
            {
                var xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the XML are not fetched
                // while it loads.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(licenseInfoXml);

                var attrs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                var nodes = xmlDoc.SelectNodes("//*");

                if (nodes != null)
                {
                    foreach (XmlNode node in nodes)
                    {
                        if (node.NodeType != XmlNodeType.Element)
                            continue;

                        // Handle <param Name="Key" Value="Val"/> pattern
                        var nameAttr = node.Attributes?["Name"]?.Value ?? node.Attributes?["Key"]?.Value;
                        var valueAttr = node.Attributes?["Value"]?.Value;

                        if (!string.IsNullOrWhiteSpace(nameAttr))
                        {
                            // A blank Value attribute falls back to the element's text, so <param
                            // Name="Comment">hi</param> stores Comment = hi.
                            var val = !string.IsNullOrWhiteSpace(valueAttr) ? valueAttr : node.InnerText;
                            if (!string.IsNullOrWhiteSpace(val)) attrs[nameAttr.Trim()] = val.Trim();
                        }

                        // Handle <Key>Val</Key> pattern
                        if (!string.IsNullOrWhiteSpace(node.Name))
                        {
                            // The element name is also stored with its text, so
                            // <Features>3</Features> stores Features = 3. A parent's InnerText
                            // joins the text of all its descendants, so that combined text is
                            // stored under the parent's own name.
                            var innerText = node.InnerText;
                            if (!string.IsNullOrWhiteSpace(innerText))
                            {
                                attrs[node.Name.Trim()] = innerText.Trim();
                            }
                        }
                    }
                }

                // Apply extracted attributes to session defaults
                var mappings = new[]
                {
                        ("ProductName", "cpCreateLicenseDefaultProductName"),
                        ("Features", "cpCreateLicenseDefaultFeatures"),
                        ("ClientVersion", "cpCreateLicenseDefaultClientVersion"),
                        ("UserEmail", "cpCreateLicenseDefaultUserEmail"),
                        ("UserOrganizationName", "cpCreateLicenseDefaultUserOrganizationName"),
                        ("OrderID", "cpCreateLicenseDefaultOrderID"),
                        ("NumLicenses", "cpCreateLicenseDefaultNumLicenses"),
                        ("NewFloatingSeats", "cpCreateLicenseDefaultNewFloatingSeats"),
                        ("FloatingSeats", "cpCreateLicenseDefaultFloatingSeats"),
                        ("GenericLicense", "cpCreateLicenseDefaultGenericLicense"),
                        ("UserData", "cpCreateLicenseDefaultUserData"),
                        ("Comment", "cpCreateLicenseDefaultComment"),
                        ("Duration", "cpCreateLicenseDefaultDuration"),
                        ("ExpiryDate", "cpCreateLicenseDefaultExpiryDate"),
                        ("LicenseModel", "cpCreateLicenseDefaultLicenseModel"),
                        ("EnableMaintenancePlan", "cpCreateLicenseDefaultEnableMaintenancePlan"),
                        ("AffiliateID", "cpCreateLicenseDefaultAffiliateID"),
                        ("ProductProperties", "cpCreateLicenseDefaultProductProperties")
                    };

                // Keys not listed in mappings are dropped; because the lookup ignores case, a
                // "productname" element still fills the ProductName default.
                foreach (var (xmlAttr, sessionKey) in mappings)
                {
                    if (attrs.TryGetValue(xmlAttr, out var val) && !string.IsNullOrEmpty(val))
                    {
                        defaultValues[sessionKey] = val;
                    }
                }
                // The logged count is the total number of entries in defaultValues after the copy.
                WriteEvent(nameof(QlmCreateLicenseControl), 1245, QlmServerUtils.QlmApp.EventType.Verbose, "PopulateDefaultsFromLicenseInfo", string.Empty, $"Extracted {defaultValues.Count} defaults from template.");
            }
            catch (Exception ex)
            {
                WriteEvent(nameof(QlmCreateLicenseControl), 1250, QlmServerUtils.QlmApp.EventType.Warning, "PopulateDefaultsFromLicenseInfo", string.Empty, "XML parse error: " + ex.Message);
            }
        }

        #region DIV Filter plugin

        private void ToggleFilterDropdown(string columnName)
        {
            // Clicking the open column closes it and clicking another switches to that one, so at
            // most one dropdown is open at a time.
            _visibleFilterDropdown = _visibleFilterDropdown == columnName ? null : columnName;
            StateHasChanged();
        }

        private bool IsFilterDropdownVisible(string columnName)
        {
            return _visibleFilterDropdown == columnName;
        }

        private void ApplyColumnFilter(string columnName, string value)
        {
            // The dropdown is closed before the re-render, so it disappears as soon as a value is
            // picked.
            _visibleFilterDropdown = null;
            WriteEvent(nameof(QlmCreateLicenseControl), 1231, QlmServerUtils.QlmApp.EventType.Verbose, "ApplyColumnFilter", string.Empty, $"Column: {value} to {columnName}.");

            StateHasChanged();
        }
        #endregion

    }
}
