/*
 * Fills the license-creation dialog's Model from the string entries in defaultValues when the
 * action is createLicense. Each entry is parsed on its own, and one that is missing or fails to
 * parse leaves the current field unchanged. It then may switch the selected product, stage merged
 * product properties in pendingLicenseKey and pendingLicenseNote, and reload features, properties
 * and dialog state to match. A second method puts the model's order, contact, count and expiry
 * fields back to fixed starting values, and a third splits SelectedTemplate into a value and an
 * integer count.
 */
namespace QlmPortalNetCore.Components.Shared;

using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using DevExpress.Blazor;
using QlmLicenseLib;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Logging;
using QlmPortalNetCore.Services;
using QlmServerUtils;

/// <summary>
/// Blazor component for creating a single license via the portal dialog.
/// </summary>
public partial class QlmCreateLicenseControl : ComponentBase
{
    /// <summary>
    /// Applies the default values to the model for the given action.
    /// </summary>
    /// <param name="action">The requested action.</param>
    /// <param name="product">The selected product.</param>
    private void ApplyTemplateValues(string action, QlmProduct product)
    {
        try
        {
            // Only the createLicense action, compared without regard to case, applies defaults.
            // Any other action, including null, returns without touching the model.
            bool isCreateLicenseAction = string.Equals(action, "createLicense", StringComparison.OrdinalIgnoreCase);
            if (!isCreateLicenseAction)
            {
                return;
            }

            // Numeric defaults are applied only when present and parseable as int. For example, a
            // numberOfActivations value of "abc" keeps the previous activation count.
            if (defaultValues.TryGetValue("numberOfActivations", out string numberOfActivationsValue))
            {
                if (int.TryParse(numberOfActivationsValue, out int numberOfActivations))
                {
                    Model.NumberOfActivations = numberOfActivations;
                }
            }

            if (defaultValues.TryGetValue("numberOfLicenses", out string numberOfLicensesValue))
            {
                if (int.TryParse(numberOfLicensesValue, out int numberOfLicenses))
                {
                    Model.NumberOfLicenses = numberOfLicenses;
                }
            }

            if (defaultValues.TryGetValue("seats", out string floatingSeatsValue))
            {
                if (int.TryParse(floatingSeatsValue, out int floatingSeats))
                {
                    Model.FloatingSeats = floatingSeats;
                }
            }

            // bool.TryParse accepts "true" or "false" in any case. Text such as "1" or "yes"
            // fails, so IsGenericLicense keeps its value.
            if (defaultValues.TryGetValue("isGenericLicense", out string isGenericLicenseValue))
            {
                if (bool.TryParse(isGenericLicenseValue, out bool isGenericLicense))
                {
                    Model.IsGenericLicense = isGenericLicense;
                }
            }

            if (defaultValues.TryGetValue("userData", out string userDataValue))
            {
                Model.UserData = userDataValue;
            }

            if (defaultValues.TryGetValue("comments", out string commentsValue))
            {
                Model.Comments = commentsValue;
            }

            // Sets both the day count and a derived expiry date. A value of 30 gives today plus 30
            // days, while 0 or a negative number clears the date.
            if (defaultValues.TryGetValue("expiresInDays", out string expiresInDaysValue))
            {
                if (int.TryParse(expiresInDaysValue, out int expiresInDays))
                {
                    Model.ExpiresInDays = expiresInDays;

                    if (expiresInDays > 0)
                    {
                        Model.ExpiryDate = DateTime.Today.AddDays(expiresInDays);
                    }
                    else
                    {
                        Model.ExpiryDate = null;
                    }
                }
            }

            // This is read after expiresInDays, so a parseable expiryDate replaces the date
            // derived above. Dates at or before the fixed cutoff clear the expiry instead.
            if (defaultValues.TryGetValue("expiryDate", out string expiryDateValue))
            {
                if (DateTime.TryParse(expiryDateValue, out DateTime expiryDate))
                {
                    if (expiryDate > new DateTime(2013, 1, 1))
                    {
                        Model.ExpiryDate = expiryDate;
                    }
                    else
                    {
                        Model.ExpiryDate = null;
                    }
                }
            }

            if (defaultValues.TryGetValue("licenseModel", out string licenseModelValue))
            {
                Model.LicenseModel = licenseModelValue;
            }

            if (defaultValues.TryGetValue("enableMaintenance", out string enableMaintenanceValue))
            {
                if (bool.TryParse(enableMaintenanceValue, out bool enableMaintenance))
                {
                    Model.EnableMaintenancePlan = enableMaintenance;
                }
            }

            // The affiliateID entry sets UserGroup only when it has non-whitespace text.
            if (defaultValues.TryGetValue("affiliateID", out string userGroupValue))
            {
                if (!string.IsNullOrWhiteSpace(userGroupValue))
                {
                    Model.UserGroup = userGroupValue;
                }
            }

            // product1 keeps the requested product so the productProperties step can check it is
            // still the selected one. productSwitched tells that step to look the product up again
            // instead of using the parameter.
            string product1 = null;
            bool productSwitched = false;
            if (defaultValues.TryGetValue("product", out string productValue) && !string.IsNullOrWhiteSpace(productValue))
            {
                product1 = productValue;
                // A switch happens only when the requested product differs from the current one
                // and is listed in Products. The grid, features and product properties are then
                // reloaded for the new product; otherwise a warning event is written and the model
                // keeps its product.
                if (!string.Equals(Model.Product, product1, StringComparison.OrdinalIgnoreCase))
                {
                    WriteEvent("UpdatePortalSettings.ProcessRequest", 5, QlmApp.EventType.Information, "Redirect", "", string.Format("Property 'product' for Redirect ignored, remains: {0}", product1));

                    if (Products.Contains(product1))
                    {
                        Model.Product = product1;
                        productSwitched = true;
                        GetPrimaryGrid().SetValue("product", product1);
                        LoadFeatures();
                        RefreshProductProperties();
                    }
                    else
                    {
                        WriteEvent("UpdatePortalSettings.ProcessRequest", 6, QlmApp.EventType.Warning, "Redirect", "", string.Format("Property 'product' for Redirect ignored, remains: {0}", product1));
                    }
                }
            }
            else
            {
                WriteEvent("UpdatePortalSettings.ProcessRequest", 7, QlmApp.EventType.Information, "Redirect", string.Empty, string.Format("Property 'product' for Redirect ignored: {0}", string.Empty));
            }

            // The features string goes to both the secondary grid and the model, so both hold the
            // same text.
            if (defaultValues.TryGetValue("features", out string featuresValue))
            {
                if (!string.IsNullOrWhiteSpace(featuresValue))
                {
                    GetSecondaryGrid().SetValue("featuresValue", featuresValue);
                    Model.Features = featuresValue;
                }
            }

            if (defaultValues.TryGetValue("licenseFile", out string licenseTextValue))
            {
                if (!string.IsNullOrWhiteSpace(licenseTextValue))
                {
                    SetEngineVersion(licenseTextValue);
                }
            }

            // A non-blank email is set on the model, but it is added to Emails only while that
            // list is empty. A list that already has entries is left as it is.
            if (defaultValues.TryGetValue("email", out string emailValue))
            {
                if (!string.IsNullOrWhiteSpace(emailValue))
                {
                    bool emailExists = Emails.Any(x => string.Equals(x, emailValue, StringComparison.OrdinalIgnoreCase));
                    if (Emails.Count == 0 && !emailExists)
                    {
                        Emails.Add(emailValue);
                    }

                    Model.Email = emailValue;
                }
            }

            // Follows the same rule as email: the organization is added to Organizations only when
            // that list is empty, and it is always set on the model when non-blank.
            if (defaultValues.TryGetValue("organization", out string organizationValue))
            {
                if (!string.IsNullOrWhiteSpace(organizationValue))
                {
                    bool organizationExists = Organizations.Any(x => string.Equals(x, organizationValue, StringComparison.OrdinalIgnoreCase));
                    if (Organizations.Count == 0 && !organizationExists)
                    {
                        Organizations.Add(organizationValue);
                    }

                    Model.Organization = organizationValue;
                }
            }

            if (defaultValues.TryGetValue("orderIdentifier", out string orderValue))
            {
                Model.OrderId = orderValue;
            }

            // Supplied properties are used only when the requested product is the one now
            // selected. The product's stored properties are copied through Serialize, and the
            // supplied ones are merged over them with the flag set to true. The result is staged
            // in pendingLicenseKey and pendingLicenseNote rather than applied to the model.
            if (defaultValues.TryGetValue("productProperties", out string productPropertiesValue))
            {
                if (!string.IsNullOrWhiteSpace(productPropertiesValue))
                {
                    string currentSelectedProductId = Model.Product;
                    if (!string.IsNullOrEmpty(product1) && string.Equals(product1, currentSelectedProductId, StringComparison.OrdinalIgnoreCase))
                    {
                        if (product == null || productSwitched)
                        {
                            product = QlmApp.productMgr.FindProduct(currentSelectedProductId);
                        }

                        if (product != null && product.ProductProperties != null && product.ProductProperties.Properties != null && product.ProductProperties.Properties.Count > 0)
                        {
                            try
                            {
                                var mergedProductProperties = new global::QlmLicenseLib.QlmProductProperties(product.ProductProperties.Serialize());
                                var sourceProductProperties = new global::QlmLicenseLib.QlmProductProperties();
                                sourceProductProperties.Deserialize(productPropertiesValue);
                                mergedProductProperties.MergeProperties(sourceProductProperties, true);
                                pendingLicenseKey = currentSelectedProductId;
                                pendingLicenseNote = mergedProductProperties.Serialize();
                            }
                            catch (Exception ex)
                            {
                                WriteEvent("UpdatePortalSettings.ProcessRequest", 10, QlmApp.EventType.Warning, "Redirect", string.Empty, "Error accessing product properties: " + ex.Message);
                            }
                        }
                    }
                    else
                    {
                        // Reached when no product was requested or the requested one did not end
                        // up selected.
                        WriteEvent("UpdatePortalSettings.ProcessRequest", 11, QlmApp.EventType.Information, "Redirect", string.Empty, "Login as admin to edit product properties: " + currentSelectedProductId);
                    }
                }
            }

            // When nothing chose a product, the first entry of Products becomes the selection; an
            // empty list leaves it blank.
            if (string.IsNullOrWhiteSpace(Model.Product))
            {
                if (Products.Count > 0)
                {
                    Model.Product = Products[0];
                }
            }

            // License models are loaded only when the list is empty. A requested model not in the
            // list is then replaced by the first one, while an empty list keeps the requested
            // value.
            if (LicenseModels.Count == 0)
            {
                LoadLicenseModels();
            }

            if (string.IsNullOrEmpty(Model.LicenseModel) == false)
            {
                if (LicenseModels.Contains(Model.LicenseModel) == false)
                {
                    if (LicenseModels.Count > 0)
                    {
                        Model.LicenseModel = LicenseModels[0];
                    }
                }
            }

            if (product == null)
            {
                if (!string.IsNullOrWhiteSpace(Model.Product))
                {
                    product = QlmApp.productMgr.FindProduct(Model.Product);
                }
            }

            // The refresh runs after every field is set, so features, product properties, dialog
            // state and affiliate defaults reflect the final product. StateHasChanged asks Blazor
            // to re-render.
            LoadFeatures();
            RefreshProductProperties();
            UpdateDialogState();
            LoadAffiliateDefaults();
            StateHasChanged();
            WriteEvent("UpdatePortalSettings.ProcessRequest", 13, QlmApp.EventType.Information, "Redirect", string.Empty, "Redirect processed.");
        }
        catch (Exception ex)
        {
            // Any exception is logged as an error event. Fields set before the failure stay
            // changed, so the model can be partly updated.
            WriteEvent("UpdatePortalSettings.ProcessRequest", 12, QlmApp.EventType.Error, "Redirect", string.Empty, "Error occurred: " + ex.Message);
        }
    }

    /// <summary>
    /// Resets dialog values to their default state.
    /// </summary>
    private void ResetModelFromAffiliate()
    {
        // If the affiliate lookup throws, the catch below swallows it and none of the model fields
        // are reset.
        try
        {
            QlmUserGroup affiliateProps = _cachedAffiliate;
            if (affiliateProps == null)
            {
                // When nothing is cached, the lookup uses the cached affiliate ID, with null
                // replaced by an empty string.
                string affiliateId = _cachedAffiliateID ?? string.Empty;
                affiliateProps = GetPortalApp().GetCachedUserGroup(affiliateId, this.PortalSession);
            }

            // Starting values are one activation, one license and no floating seats. ExpiresInDays
            // is -1 with no expiry date, which matches ApplyTemplateValues treating a non-positive
            // day count as no expiry.
            Model.OrderId = string.Empty;
            Model.Organization = null;
            Model.Email = null;
            Model.UserData = string.Empty;
            Model.NumberOfActivations = 1;
            Model.ExpiresInDays = -1;
            Model.ExpiryDate = null;
            Model.IsGenericLicense = false;
            Model.Comments = string.Empty;
            Model.FloatingSeats = 0;
            Model.NumberOfLicenses = 1;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Parses the selected template into its value and a count.
    /// </summary>
    /// <returns>A list containing the first template value and the count.</returns>
    private List<object> ParseTemplateSelection()
    {
        List<object> parsedTemplate;

        try
        {
            // A null or empty selection returns null, and so does any exception below.
            if (string.IsNullOrEmpty(SelectedTemplate))
            {
                return null;
            }

            // When the selection deserializes to at least two items, item 0 is kept and item 1 is
            // parsed as int. For example, items "Basic" and "3" give the list "Basic", 3. A
            // non-integer second item makes int.Parse throw, so the method returns null.
            if (TryDeserializeValues(SelectedTemplate, out List<object> propertyItems)
                && propertyItems != null
                && propertyItems.Count > 1)
            {
                int numberOfServices = int.Parse(propertyItems[1].ToString());
                parsedTemplate = new List<object>() { propertyItems[0], numberOfServices };
            }
            else
            {
                // Any other selection, including one that deserializes to a single item, is
                // returned whole with a count of 0.
                parsedTemplate = new List<object>() { SelectedTemplate, 0 };
            }
        }
        catch (Exception)
        {
            parsedTemplate = null;
        }

        return parsedTemplate;
    }
}
