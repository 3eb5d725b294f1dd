/*
 * Helper methods for a license-editing Blazor component. They compare a license's stored feature
 * string with the features ticked in the form, track the chosen customer email and product
 * property, keep at most one column-filter dropdown open, and fill the user-group and organization
 * lists. CompareFeatures gets its new value from JoinSelectedFeatureNames, which turns the
 * selected feature IDs into a string through the portal app's License object. Both list loaders
 * use the cached affiliate or look it up by its cached ID, query the portal app, rebuild the bound
 * list and then request a re-render. The feature and loading methods log exceptions instead of
 * throwing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Rendering;
using QlmLicenseLib;
using QlmServerUtils;
using QlmPortal;
using QlmPortalNetCore.Services;
using QlmPortalNetCore.Components.Pages;

namespace QlmPortalNetCore.Components.Shared
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;

    public partial class QlmEditLicenseControl : ComponentBase
    {
        /// <summary>
        /// Returns true only when the selected features differ from the stored ones. If an
        /// exception is caught, it returns false, so callers treat a failure as no change, and the
        /// out values keep whatever was set before the failure.
        /// </summary>
        private bool CompareFeatures(out string oldFeatures, out string newFeatures)
        {
            bool result = false;
            newFeatures = string.Empty;
            oldFeatures = string.Empty;

            try
            {
                // A null license or null Features counts as empty, so a license without features
                // and an empty selection compare as unchanged.
                oldFeatures = LicenseToEdit?.Features ?? string.Empty;
                newFeatures = JoinSelectedFeatureNames();
                // The comparison ignores case, so a stored "abc" against a new "ABC" gives false
                // and nothing is treated as changed.
                result = !string.Equals(newFeatures, oldFeatures, StringComparison.OrdinalIgnoreCase);
                QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 481, QlmApp.EventType.Debug, "EditLicense", "", $"UpdateFeatures Changed={result} Old='{oldFeatures}' New='{newFeatures}'");
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 294, QlmApp.EventType.Error, "EditLicense", "", ex.Message);
            }

            return result;
        }

        private string JoinSelectedFeatureNames()
        {
            string udpatedFeatures = string.Empty;

            try
            {
                // If FeaturesList is null, the exception is caught below and the result is an
                // empty string.
                var selectedFeatures = FeaturesList.Where(f => f.IsSelected).ToList();
                if (selectedFeatures.Any())
                {
                    // The IDs are joined with no separator, so selected IDs "A" and "B" are passed
                    // on as "AB".
                    string featureIds = string.Join("", selectedFeatures.Select(f => f.FeatureId));
                    int[] featureIdsArray = QlmProduct.GetSelectedFeatures(featureIds);
                    udpatedFeatures = this.GetPortalApp().License.ConvertFeaturesToString(featureIdsArray);
                    QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 482, QlmApp.EventType.Debug, "EditLicense", "", $"UpdateFeatures: {udpatedFeatures}");
                }
                else
                {
                    // No selection and a caught failure both give an empty string, so callers
                    // cannot tell the two apart.
                    udpatedFeatures = string.Empty;
                }
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 276, QlmApp.EventType.Error, "EditLicense", "", ex.Message);
                udpatedFeatures = string.Empty;
            }

            return udpatedFeatures;
        }

        private void ShowSelectCustomer()
        {
            IsSelectCustomerVisible = true;
            StateHasChanged();
        }

        /// <summary>
        /// A blank or whitespace selection is ignored, so the existing email is kept and no
        /// re-render happens.
        /// </summary>
        private void SetEmailFromSelection(string selectedEmail)
        {
            if (!string.IsNullOrWhiteSpace(selectedEmail))
            {
                Model.Email = selectedEmail;
                StateHasChanged();
            }
        }
        
        /// <summary>
        /// A description is shown only when productProperties2 holds exactly one entry and that
        /// entry is a ProductPropertyItem. Zero entries, several entries or another type clear it.
        /// Both paths re-render so the shown text matches.
        /// </summary>
        private void RefreshPropertyDescription()
        {
            if (productProperties2 != null && productProperties2.Count == 1)
            {
                ProductPropertyItem? selectedItem = productProperties2[0] as ProductPropertyItem;

                if (selectedItem != null)
                {
                    SelectedPropertyDescription = selectedItem.Description ?? string.Empty;
                    StateHasChanged();
                    return;
                }
            }

            SelectedPropertyDescription = string.Empty;
            StateHasChanged();
        }

        /// <summary>
        /// Replaces the selection with a one-item list, so only one property is ever selected here,
        /// and its description is shown at once.
        /// </summary>
        private void SelectProductProperty(ProductPropertyItem item)
        {
            SelectedProductProperties = new List<object> { item };
            SelectedPropertyDescription = item.Description ?? string.Empty;
            StateHasChanged();
        }

        /// <summary>
        /// Falls back to "category_name" when the id is blank. For example, a null id with category
        /// "Net" and name "Port" gives "Net_Port". Null parts interpolate as empty, so when all
        /// three are null the result is "_".
        /// </summary>
        private static string ResolvePropertyId(string? id, string? category, string? name)
        {
            if (!string.IsNullOrWhiteSpace(id))
            {
                return id;
            }
            return $"{category}_{name}";
        }
        
        /// <summary>
        /// These attributes are spread onto a column button. The inline onclick stops the click
        /// from bubbling to parent elements, and the title shows the property id.
        /// </summary>
        private Dictionary<string, object> BuildColumnData(ProductPropertyItem item, string col)
        {
            return new Dictionary<string, object>
            {
                ["title"] = item.PropertyId,
                ["data-column"] = col,
                ["onclick"] = "event.stopPropagation();",
                ["type"] = "button"
            };
        }

        /// <summary>
        /// Only one dropdown name is stored, so opening one column closes any other, and clicking
        /// the open column again closes it.
        /// </summary>
        private void ToggleFilterDropdown(string columnName)
        {
            if (_visibleFilterDropdown == columnName)
            {
                _visibleFilterDropdown = null;
            }
            else
            {
                _visibleFilterDropdown = columnName;
            }
            StateHasChanged();
        }

        private bool IsFilterDropdownOpen(string columnName)
        {
            return _visibleFilterDropdown == columnName;
        }

        /// <summary>
        /// Closing the dropdown and re-rendering is the only effect here.
        /// </summary>
        private void ApplyColumnFilter(string columnName, string value)
        {
            _visibleFilterDropdown = null;
            StateHasChanged();
        }

        private void LoadUserGroups()
        {
            try
            {
                QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 216, QlmApp.EventType.Information, "EditLicense", "", "auto-loading userGroups (wait-free background)");

                // When the lookup below fails, affiliate stays null and null is passed on to the
                // population call.
                QlmUserGroup? affiliate = _cachedAffiliate;
                if (affiliate == null)
                {
                    try
                    {
                        var sysdb = this.GetPortalApp();
                        affiliate = sysdb.GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession);
                    }
                    catch (Exception exAff)
                    {
                        QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 217, QlmApp.EventType.Warning, "EditLicense", "", $"UpdateUserGroupList: Exception occured retrieving Affiliate - {exAff.Message}");
                    }
                }

                string failureReason = string.Empty;
                var clsProducts = new QlmProducts(this.GetPortalApp());
                var userGroupsList = new List<SelectListItem>();
                
                // The list is still rebuilt when failureReason is set, using whatever entries were
                // added, and the failure is only logged as a warning.
                clsProducts.PopulateAffiliates(userGroupsList, affiliate, out failureReason);

                if (!string.IsNullOrEmpty(failureReason))
                {
                    QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 218, QlmApp.EventType.Warning, "EditLicense", "", $"UpdateUserGroupList: Exception occured populating User Groups - {failureReason}");
                }
                
                // Only each item's display text is kept, and the SelectListItem values are
                // dropped.
                UserGroups.Clear();
                foreach (var group in userGroupsList)
                {
                    UserGroups.Add(group.Text);
                }
                
                QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 220, QlmApp.EventType.Debug, "EditLicense", "", $"background auto-load completed. Total Groups: {UserGroups.Count}");
                StateHasChanged();
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 222, QlmApp.EventType.Error, "EditLicense", "", ex.Message);
            }
        }

        private void LoadOrganizations()
        {
            try
            {
                QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 211, QlmApp.EventType.Information, "EditLicense", "", "auto-loading Organizations listing (wait-free background)");

                // Same affiliate fallback as in LoadUserGroups: the cached object first, then a
                // lookup by cached ID, with null kept on failure.
                QlmUserGroup? affiliate = _cachedAffiliate;
                if (affiliate == null)
                {
                    try
                    {
                        var sysdb = this.GetPortalApp();
                        affiliate = sysdb.GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession);
                    }
                    catch (Exception exAff)
                    {
                        QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 212, QlmApp.EventType.Warning, "EditLicense", "", $"UpdateOrganizationList: Exception occured retrieving Affiliate - {exAff.Message}");
                    }
                }

                var clsOrgs = this.GetPortalApp().GetVisibleOrganizations(affiliate, PortalSession, false);
                
                Organizations.Clear();
                // The leading empty entry gives a no-organization choice, which is why the success
                // log subtracts one from the count.
                Organizations.Add(string.Empty);

                if (clsOrgs != null)
                {
                    // Names are sorted, and blank or whitespace names are skipped, so they never
                    // show as empty choices after the first entry.
                    foreach (var org in clsOrgs.OrderBy(o => o.OrganizationName))
                    {
                        var orgName = org.OrganizationName;
                        if (!string.IsNullOrWhiteSpace(orgName))
                        {
                            Organizations.Add(orgName);
                        }
                    }
                    QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 213, QlmApp.EventType.Debug, "EditLicense", "", $"background auto-load success. Total Orgs: {Organizations.Count - 1}");
                }
                else
                {
                    // A null result leaves only the empty entry in the list, but the component
                    // still re-renders.
                    QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 214, QlmApp.EventType.Debug, "EditLicense", "", "background auto-load completed but no organizations were returned.");
                }
                
                StateHasChanged();
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent("EditLicense-clsEditLicenseControl", 215, QlmApp.EventType.Error, "EditLicense", "", ex.Message);
            }
        }
    }
}
