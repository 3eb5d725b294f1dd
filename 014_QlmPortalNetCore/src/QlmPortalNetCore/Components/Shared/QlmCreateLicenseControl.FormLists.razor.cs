/*
 * Fills the dropdown data for the license-creation form (products, user groups, organizations,
 * emails) and handles small form actions such as setting or clearing the expiry date. The product,
 * user-group and organization loaders each follow the same path. They take the affiliate group
 * from _cachedAffiliate, or look it up by _cachedAffiliateID through the portal app. They ask the
 * portal layer for items, rebuild the bound lists, and keep a previous Model selection only when
 * it still appears in the rebuilt list. LoadProducts calls LoadFeatures once products exist. Every
 * loader catches its exceptions and records them through WriteEvent instead of rethrowing, so a
 * failed load leaves the form in whatever state the lists had reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Rendering;
using DevExpress.Blazor;
using QlmLicenseLib;
using QlmPortal;
using QlmPortalNetCore.Services;
using QlmPortalNetCore.Helpers;

namespace QlmPortalNetCore.Components.Shared;

public partial class QlmCreateLicenseControl : ComponentBase
{
    // ===== Methods =====

    private void SetExpiryToday()
    {
        // DateTime.Today is the local date at midnight, so the stored expiry carries no
        // time-of-day part.
        Model.ExpiryDate = DateTime.Today;
        StateHasChanged();
    }

    private void ClearExpiryDate()
    {
        // Null leaves the license with no expiry date set, as opposed to a date in the past.
        Model.ExpiryDate = null;
        StateHasChanged();
    }

    /// <summary>
    /// Reloads the email list and then puts back the email the user had, but only if that address
    /// is still in the reloaded list.
    /// </summary>
    private void UpdateEmailSelection()
    {
        try
        {
            WriteEvent("E12.0 AfterRender - Email Selection",
                999,
                QlmServerUtils.QlmApp.EventType.DebugInformation,
                "QlmCreateLicenseControl.UpdateEmailSelection",
                "",
                "Starting email post-processing");
            
            // Captured before LoadEmails runs, so the earlier choice can be compared against the
            // fresh list afterwards.
            string? saveEmail = Model.Email;
            
            // Enable email autofill mode after form population
            PortalSession.OptimizeEmailLoading = false;
            
            // OptimizeEmailLoading is false only while this call runs and is set back to true
            // after it. If LoadEmails throws, control jumps to the catch and the flag stays false.
            LoadEmails();

            // An empty or missing earlier email is not restored, and neither is one absent from
            // Emails. In those cases Model.Email keeps whatever value it has after LoadEmails.
            if (!String.IsNullOrEmpty(saveEmail))
            {
                if (Emails.Contains(saveEmail))
                {
                    Model.Email = saveEmail;
                }
            }
            
            // Disable email autofill mode after form population
            PortalSession.OptimizeEmailLoading = true;

            StateHasChanged();
        }
        catch (Exception ex)
        {
            WriteEvent("E12.0 AfterRender - Email Selection",
                22100,
                QlmServerUtils.QlmApp.EventType.Error,
                "QlmCreateLicenseControl.UpdateEmailSelection",
                "",
                ex.Message);
        }
    }

    /// <summary>
    /// Only ever sets the picker visible; despite the name, nothing here hides it again.
    /// </summary>
    private void ToggleCustomerSelection()
    {
        IsSelectCustomerVisible = true;
        StateHasChanged();
    }

    /// <summary>
    /// Whitespace-only or empty input is ignored, so Model.Email and Emails stay unchanged.
    /// </summary>
    private void SelectEmail(string selectedEmail)
    {
        if (!String.IsNullOrWhiteSpace(selectedEmail))
        {
            Model.Email = selectedEmail;
            
            // Add email to list if not already present (for programmatic selections)
            if (!Emails.Contains(selectedEmail))
            {
                // Adding the value keeps the selected email present among the dropdown's options,
                // so the bound control can display it.
                Emails.Add(selectedEmail);
            }
            
            StateHasChanged();
        }
    }

    private void LoadProducts()
    {
        try
        {
            WriteEvent("E10 PopulateProducts",
                999,
                QlmServerUtils.QlmApp.EventType.DebugInformation,
                "QlmCreateLicenseControl.LoadProducts",
                "",
                $"IsPostBack: {false}"
            );
            
            // Products load once. A second call returns here without reloading or calling
            // LoadFeatures, so Products must be emptied before a reload can happen.
            if (Products.Count > 0)
            {
                return;
            }
            
            string status = string.Empty;
            
            // Look up the affiliate group if not already cached
            QlmServerUtils.QlmUserGroup? affiliate = _cachedAffiliate;
            // The looked-up group is held only in this local variable, so while _cachedAffiliate
            // is null every call repeats the lookup. If the lookup throws, affiliate stays null
            // and products are still populated with a null affiliate.
            if (affiliate == null)
            {
                WriteEvent("E10 PopulateProducts",
                    999,
                    QlmServerUtils.QlmApp.EventType.DebugInformation,
                    "QlmCreateLicenseControl.LoadProducts",
                    "",
                    "Calling GetResellerFromID"
                );
                
                try
                {
                    QlmPortalApp resellerApp = GetPortalApp();
                    // A null affiliate ID is passed on as an empty string.
                    string resellerId = _cachedAffiliateID ?? string.Empty;
                    affiliate = resellerApp.GetCachedUserGroup(resellerId, PortalSession);
                }
                catch (Exception exGetReseller)
                {
                    WriteEvent("E10 PopulateProducts",
                        22000,
                        QlmServerUtils.QlmApp.EventType.Error,
                        "QlmCreateLicenseControl.LoadProducts",
                        "",
                        $"Exception: {exGetReseller.Message}"
                    );
                }
            }
            
            QlmPortalApp app = GetPortalApp();
            
            List<SelectListItem> itemsProduct = new List<SelectListItem>();
            List<SelectListItem> itemsPlatform = new List<SelectListItem>();
            
            QlmPortal.QlmProducts products = new QlmPortal.QlmProducts(app);
            // PopulateProducts fills both lists in place and reports problems through status
            // rather than by throwing. The platform list is built here but not used afterwards in
            // this method.
            products.PopulateProducts(itemsProduct, itemsPlatform,
            affiliate, PortalSession?.UserProfile, out status);
            
            if (!String.IsNullOrEmpty(status))
            {
                WriteEvent("E10 PopulateProducts",
                    999,
                    QlmServerUtils.QlmApp.EventType.DebugInformation,
                    "QlmCreateLicenseControl.LoadProducts",
                    "",
                    "Status message: " + status
                );
            }
            
            // Both collections are cleared before refilling so no entry from an earlier load
            // survives.
            Products.Clear();
            ProductValues.Clear();
            
            foreach (var item in itemsProduct)
            {
                Products.Add(item.Text);
                // ProductValues maps display text to item value. If two items share a text,
                // Products holds that text twice while the map keeps only the later value.
                ProductValues[item.Text] = item.Value;
            }
            
            // Sorting happens after the map is built, so only the display order changes; the
            // text-to-value lookup is unaffected.
            Products.Sort(NaturalStringComparer.Instance);
            
            WriteEvent("E10 PopulateProducts",
                999,
                QlmServerUtils.QlmApp.EventType.DebugInformation,
                "QlmCreateLicenseControl.LoadProducts",
                "",
                $"Total Products.Count: {Products.Count}"
            );
            
            // A saved selection that is still offered wins over the current Model value, and
            // SavedProductSelection stays as it is.
            if (!String.IsNullOrEmpty(SavedProductSelection) && Products.Contains(SavedProductSelection))
            {
                Model.Product = SavedProductSelection;
                WriteEvent("E10 PopulateProducts",
                    999,
                    QlmServerUtils.QlmApp.EventType.DebugInformation,
                    "QlmCreateLicenseControl.LoadProducts",
                    "",
                    "Restoring " + SavedProductSelection
                );
            }
            else if (Products.Count > 0)
            {
                // Only set to first product if we don't have a saved selection
                if (String.IsNullOrEmpty(Model.Product) || !Products.Contains(Model.Product))
                {
                    // Example: with Products ["A","B"], a saved value of "C" and Model.Product
                    // "B", the model keeps "B". If Model.Product were "Z", it would become "A".
                    Model.Product = Products[0];
                }
                // The chosen product is recorded so that a later load prefers it.
                SavedProductSelection = Model.Product;
            }
            
            if (Products.Count > 0)
            {
                // Features depend on the selected product, so they load only after Model.Product
                // has been settled.
                LoadFeatures();
            }
            else
            {
                WriteEvent("E10 PopulateProducts",
                    999,
                    QlmServerUtils.QlmApp.EventType.DebugInformation,
                    "QlmCreateLicenseControl.LoadProducts",
                    "",
                    "Products.Count is 0"
                );
            }
        }
        catch (Exception ex)
        {
            WriteEvent("E10 PopulateProducts",
                22000,
                QlmServerUtils.QlmApp.EventType.Error,
                "QlmCreateLicenseControl.LoadProducts",
                "",
                ex.Message
            );
        }
    }

    private void LoadUserGroups()
    {
        try
        {
            WriteEvent("E11 PopulateUserGroups",
                999,
                QlmServerUtils.QlmApp.EventType.DebugInformation,
                "QlmCreateLicenseControl.LoadUserGroups",
                String.Empty,
                "PopulateUserGroups() called"
            );
            
            // Look up the affiliate group if not already cached
            QlmServerUtils.QlmUserGroup? affiliate = _cachedAffiliate;
            // Same lookup as in LoadProducts. Here a failure is logged at debug level and the
            // method carries on with a null affiliate.
            if (affiliate == null)
            {
                try
                {
                    QlmPortalApp resellerApp = GetPortalApp();
                    string resellerId = _cachedAffiliateID ?? string.Empty;
                    affiliate = resellerApp.GetCachedUserGroup(resellerId, PortalSession);
                }
                catch (Exception exGetAffiliate)
                {
                    WriteEvent("E11 PopulateUserGroups",
                        999,
                        QlmServerUtils.QlmApp.EventType.DebugInformation,
                        "QlmCreateLicenseControl.LoadUserGroups",
                        String.Empty,
                        $"Exception: {exGetAffiliate.Message}"
                    );
                }
            }
            
            string status = string.Empty;
            
            QlmPortalApp app = GetPortalApp();
            QlmPortal.QlmProducts products = new QlmPortal.QlmProducts(app);
            List<SelectListItem> itemsUserGroupCorp = new List<SelectListItem>();
            // Read before the list is rebuilt, so it can be checked against the new list below.
            string? saveUserGroup = Model.UserGroup;
            
            // Only the Text of each item reaches UserGroups; item values are dropped.
            products.PopulateAffiliates(itemsUserGroupCorp,
            affiliate, out status);
            
            if (!String.IsNullOrEmpty(status))
            {
                WriteEvent("E11 PopulateUserGroups",
                    999,
                    QlmServerUtils.QlmApp.EventType.DebugInformation,
                    "QlmCreateLicenseControl.LoadUserGroups",
                    String.Empty,
                    $"Status: {status}"
                );
            }
            
            UserGroups.Clear();
            
            foreach (var item in itemsUserGroupCorp)
            {
                UserGroups.Add(item.Text);
            }
            
            // If the earlier group is missing from the new list, this block leaves Model.UserGroup
            // untouched rather than clearing it.
            if (!String.IsNullOrEmpty(saveUserGroup))
            {
                if (UserGroups.Contains(saveUserGroup))
                {
                    Model.UserGroup = saveUserGroup;
                }
            }

            // Override UserGroup dropdown and visibility based on reseller group data
            if (affiliate != null)
            {
                // String.Compare with true ignores case, so " NONE " counts as "none" once
                // trimmed. A real affiliate ID such as " Acme " is trimmed to "Acme". The dropdown
                // is then locked and hidden even if "Acme" is not in the list, in which case
                // Model.UserGroup is not changed.
                if (!String.IsNullOrEmpty(affiliate.AffiliateID)
                    && String.Compare(affiliate.AffiliateID.Trim(), "none", true) != 0)
                {
                    if (UserGroups.Contains(affiliate.AffiliateID.Trim()))
                    {
                        Model.UserGroup = affiliate.AffiliateID.Trim();
                    }
                    // A whitespace-only AffiliateID also lands in this branch: it is not empty,
                    // and its trimmed form "" differs from "none".
                    _userGroupReadOnly = true;
                    _userGroupVisible = false;
                }
                else if (!String.IsNullOrEmpty(affiliate.AffiliateID))
                {
                    // This check is always true when reached, because the branch above already
                    // took every non-empty ID whose trimmed form is not "none". A null affiliate
                    // or an empty AffiliateID changes neither flag.
                    if (String.Compare(affiliate.AffiliateID.Trim(), "none", true) == 0)
                    {
                        _userGroupReadOnly = false;
                        _userGroupVisible = true;
                    }
                }
            }
            
            WriteEvent("E11 PopulateUserGroups",
                999,
                QlmServerUtils.QlmApp.EventType.DebugInformation,
                "QlmCreateLicenseControl.LoadUserGroups",
                String.Empty,
                $"UserGroups.Count={UserGroups.Count}"
            );
            StateHasChanged();
        }
        catch (Exception ex)
        {
            WriteEvent("E11 PopulateUserGroups",
                22000,
                QlmServerUtils.QlmApp.EventType.Error,
                "QlmCreateLicenseControl.LoadUserGroups",
                String.Empty,
                ex.Message
            );
        }
    }

    private void LoadOrganizations()
    {
        try
        {
            WriteEvent("E12 PopulateAvailableOrganizations",
                999,
                QlmServerUtils.QlmApp.EventType.DebugInformation,
                "QlmCreateLicenseControl.LoadOrganizations",
                String.Empty,
                "_cachedAffiliateID"
            );
            
            // Look up the affiliate group if not already cached
            QlmServerUtils.QlmUserGroup? affiliate = _cachedAffiliate;
            if (affiliate == null)
            {
                try
                {
                    QlmPortalApp resellerApp = GetPortalApp();
                    string resellerId = _cachedAffiliateID ?? string.Empty;
                    // A failure here is logged at debug level and the method still asks for
                    // visible organizations, passing a null affiliate.
                    affiliate = resellerApp.GetCachedUserGroup(resellerId, PortalSession);
                }
                catch (Exception exGetReseller)
                {
                    WriteEvent("E12 PopulateAvailableOrganizations",
                        22000,
                        QlmServerUtils.QlmApp.EventType.DebugInformation,
                        "QlmCreateLicenseControl.LoadOrganizations",
                        String.Empty,
                        $"Exception: {exGetReseller.Message}"
                    );
                    // Continue to GetVisibleOrganizations even if GetResellerFromID failed
                }
            }
            
            // The trailing false is passed through unchanged. What it selects depends on
            // GetVisibleOrganizations.
            List<QlmServerUtils.QlmOrganization>? organizations = GetPortalApp().GetVisibleOrganizations(affiliate, PortalSession, false);
            
            Organizations.Clear();
            if (organizations != null)
            {
                // The sort uses the default string ordering on OrganizationName and runs before
                // blank names are filtered out. Blank names never reach Organizations, though they
                // take part in the sort.
                foreach (var org in organizations.OrderBy(o => o.OrganizationName))
                {
                    string name = org.OrganizationName;
                    if (!String.IsNullOrWhiteSpace(name))
                        Organizations.Add(name);
                }
                // These informational entries reuse code 22000 with the DebugInformation type, so
                // they share a code with the error entries below.
                WriteEvent("E12 PopulateAvailableOrganizations",
                    22000,
                    QlmServerUtils.QlmApp.EventType.DebugInformation,
                    "QlmCreateLicenseControl.LoadOrganizations",
                    String.Empty,
                    $"Organizations loaded: {Organizations.Count}");
            }
            else
            {
                WriteEvent("E12 PopulateAvailableOrganizations",
                    22000,
                    QlmServerUtils.QlmApp.EventType.DebugInformation,
                    "QlmCreateLicenseControl.LoadOrganizations",
                    String.Empty,
                    "GetVisibleOrganizations returned null");
            }
            
            // Validate organizationID is valid for this user
            if (Organizations.Count == 0)
            {
                // With nothing to choose from, any earlier organization is dropped, including when
                // GetVisibleOrganizations returned null.
                Model.Organization = null;
            }
            else if (!string.IsNullOrEmpty(Model.Organization) && !Organizations.Contains(Model.Organization))
            {
                // Specified organization not found in available organizations, clear it
                Model.Organization = null;
            }
            
            // Runs on every successful load, even when neither the list nor the model changed.
            StateHasChanged();
        }
        catch (Exception ex)
        {
            WriteEvent("E12 PopulateAvailableOrganizations",
                22000,
                QlmServerUtils.QlmApp.EventType.Error,
                "QlmCreateLicenseControl.LoadOrganizations",
                String.Empty,
                ex.Message
            );
        }
    }
}
