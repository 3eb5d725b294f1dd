/*
 * Builds the feature checklist for the license being edited, keeps seat counts in step with user
 * edits, validates the edit model and copies it back onto the license. LoadFeatures finds the
 * license's product through FindProductForLicense, decodes the features string into per-set
 * bitmasks and marks each product feature as selected or not. ValidateModel runs every field
 * check, reports each failure through OnUpdateError and marks the field. ApplyModelToLicense
 * writes Model, the feature selection and the property list onto LicenseToEdit, converting dates
 * to UTC with the portal's time zone. Exceptions in loading, lookup and applying are logged
 * instead of thrown.
 */
using System;
using System.Linq;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using QlmLicenseLib;
using QlmPortalNetCore.Components.Pages;
using QlmServerUtils;

namespace QlmPortalNetCore.Components.Shared
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    public partial class QlmEditLicenseControl : ComponentBase
    {
        /// <summary>
        /// Populates the features list from the license and current features string.
        /// </summary>
        private void LoadFeatures(string featuresString)
        {
            try
            {
                QlmPortal.LogEvent(nameof(QlmEditLicenseControl), 462, QlmApp.EventType.DebugEvent, "PopulateFeatureSelection",
                    "", $"featuresString: {featuresString ?? ""}");

                // Clearing first means a missing product leaves an empty list rather than features
                // left over from an earlier load.
                FeaturesList.Clear();

                QlmProduct product = FindProductForLicense();
                if (product == null)
                {
                    QlmPortal.LogEvent(nameof(QlmEditLicenseControl), 463, QlmApp.EventType.Warning, "PopulateFeatureSelection",
                        "", "product is null, cannot populate features");
                }
                else
                {
                    // Eight all-zero sets are the default, so an empty or null features string
                    // marks no feature as selected.
                    int[] selectedBits = new int[8];
                    if (!string.IsNullOrEmpty(featuresString))
                    {
                        selectedBits = QlmProduct.GetSelectedFeatures(featuresString);
                    }

                    foreach (var feature in product.Features)
                    {
                        int set = feature.Set;
                        // Value carries the set, id and name encoded together by
                        // BuildFeatureString, alongside the display name.
                        string value = QlmProduct.BuildFeatureString(set.ToString(), feature.Id.ToString(), feature.Name);
                        bool isSelected = false;

                        // A feature whose Set falls outside the decoded array stays unselected
                        // instead of raising an index error.
                        if (feature.Set >= 0 && feature.Set < selectedBits.Length)
                        {
                            // Id works as a bit mask inside its set: with selectedBits[1] = 5
                            // (binary 101), features in set 1 with Id 1 or 4 are selected and Id 2
                            // is not.
                            isSelected = (selectedBits[feature.Set] & feature.Id) != 0;
                        }

                        FeaturesList.Add(new FeatureItem
                        {
                            Name = feature.Name,
                            Value = value,
                            IsSelected = isSelected
                        });
                    }

                    QlmPortal.LogEvent(nameof(QlmEditLicenseControl), 464, QlmApp.EventType.DebugEvent, "PopulateFeatureSelection",
                        "", $"Populated {FeaturesList.Count} features from {product.Name}");
                }

                // This re-render also runs when the product is null, so the view shows the emptied
                // list.
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // After an exception the list may hold only the features added before the failure.
                QlmPortal.LogEvent(nameof(QlmEditLicenseControl), 465, QlmApp.EventType.Error, "PopulateFeatureSelection",
                    "", $"Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Matches the product on name plus major and minor version; returns null when there is no
        /// license, no matching product or the lookup throws, logging each case.
        /// </summary>
        private QlmProduct FindProductForLicense()
        {
            try
            {
                if (LicenseToEdit == null)
                {
                    QlmPortal.LogEvent(nameof(QlmEditLicenseControl), 466, QlmApp.EventType.Warning, "showSelectedFeatures", "",
                        "LicenseToEdit is null");
                    return null;
                }

                string productName = LicenseToEdit.ProductName;
                int majorVersion = LicenseToEdit.MajorVersion;
                int minorVersion = LicenseToEdit.MinorVersion;

                QlmProduct product =
                    QlmApp.productMgr.FindProduct(productName, majorVersion, minorVersion);

                if (product == null)
                {
                    QlmPortal.LogEvent(nameof(QlmEditLicenseControl), 467, QlmApp.EventType.Warning, "showSelectedFeatures",
                        "",
                        $"Product '{productName}' version {majorVersion}.{minorVersion}");
                    return null;
                }
                return product;

            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent(nameof(QlmEditLicenseControl), 468, QlmApp.EventType.Error, "showSelectedFeatures", "",
                    ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Called when user checks/unchecks a feature.
        /// </summary>
        private void SetFeatureSelected(FeatureItem item, bool isChecked)
        {
            // Only the item flag changes here; the license's Features string is rewritten later in
            // ApplyModelToLicense, and only when CompareFeatures reports a difference.
            item.IsSelected = isChecked;
        }

        /// <summary>
        /// Sets the number of licenses and shifts AvailableLicenses by the same amount.
        /// </summary>
        private void SetNumLicenses(int newValue)
        {
            // With NumLicenses 10 and AvailableLicenses 3, raising to 12 gives delta 2 and
            // Available 5; lowering to 5 gives delta -5 and Available max(0, -2) = 0.
            int delta = newValue - Model.NumLicenses;

            // Adjust AvailableLicenses by the change in NumLicenses
            if (delta != 0)
            {
                // The clamp keeps Available from going negative, so after a clamped drop, raising
                // the count back does not restore the earlier value.
                Model.AvailableLicenses = Math.Max(0, Model.AvailableLicenses + delta);
            }

            // Set the new NumLicenses value
            Model.NumLicenses = newValue;
        }

        /// <summary>
        /// Validates the model before saving.
        /// </summary>
        private bool ValidateModel()
        {
            bool isValid = true;
        
            // Marks from an earlier run are dropped before checking, and no check returns early,
            // so every bad field is reported and marked in one pass.
            ClearFieldStates();
          
            if (string.IsNullOrWhiteSpace(Model.Email))
            {
                // InvokeAsync is not awaited; messages are raised in the order of the checks.
                OnUpdateError.InvokeAsync("Email is required.");
                MarkField("Email");
                isValid = false;
            }
           
            if (Model.NumLicenses <= 0)
            {
                OnUpdateError.InvokeAsync("Number of Licenses must be greater than zero.");
                MarkField("NumLicenses");
                isValid = false;
            }

            // -1 is accepted as well as zero and above: -1 passes, -2 fails.
            if (Model.FloatingSeats < 0 && Model.FloatingSeats != -1)
            {
                OnUpdateError.InvokeAsync("Floating License Seats must be non-negative.");
                MarkField("FloatingSeats");
                isValid = false;
            }


            if (string.IsNullOrWhiteSpace(Model.LicenseModel))
            {
                OnUpdateError.InvokeAsync("License Model is required.");
                MarkField("LicenseModel");
                isValid = false;
            }

            if (Model.MaxReleasePeriodInDays < 0)
            {
                OnUpdateError.InvokeAsync("Max Release Period must be non-negative.");
                MarkField("MaxReleasePeriodInDays");
                isValid = false;
            }

            if (Model.MaxReleaseCount < 0)
            {
                OnUpdateError.InvokeAsync("Max Release Count must be non-negative.");
                MarkField("MaxReleaseCount");
                isValid = false;
            }

            if (!isValid)
            {
                QlmPortal.LogEvent(nameof(QlmEditLicenseControl), 474, QlmApp.EventType.Error, "OnValidate",
                    "", $"Validation failed for {LicenseToEdit?.ActivationKey}");
                // On failure the view switches to tab 0 and re-renders so the marked fields are
                // shown.
                ActiveTab = 0;
                StateHasChanged();
            }

            return isValid;
        }

        /// <summary>
        /// Copies the model changes back to the LicenseToEdit object.
        /// </summary>
        private void ApplyModelToLicense()
        {
            // Without a license there is nothing to write, and the method returns without logging.
            if (LicenseToEdit == null)
                return;

            try
            {
                QlmPortalApp qlm = GetPortalApp();

                // Basic license information
                LicenseToEdit.Email = Model.Email;
                LicenseToEdit.OrganizationName = Model.Organization;
                // Model dates are taken as times in the portal's time zone and stored as UTC; a
                // null date stays null.
                LicenseToEdit.OrderDate = Model.OrderDate == null ? null : TimeZoneInfo.ConvertTimeToUtc(Model.OrderDate.Value, qlm.TimeZoneInfo); 
                LicenseToEdit.OrderId = Model.OrderID;
                LicenseToEdit.Comment = Model.Comments;
                LicenseToEdit.MaintenanceRenewalDate = Model.MaintenanceRenewalDate == null ? null : TimeZoneInfo.ConvertTimeToUtc(Model.MaintenanceRenewalDate.Value,qlm.TimeZoneInfo);

                LicenseToEdit.NumLicenses = Model.NumLicenses;
                // AvailableLicenses is copied as held in Model after SetNumLicenses adjusted it;
                // it is not recomputed here.
                LicenseToEdit.AvailableLicenses = Model.AvailableLicenses;

                LicenseToEdit.UserGroup = Model.UserGroup;
                LicenseToEdit.ComputerName = Model.ComputerName;

                LicenseToEdit.LicenseModel = Model.LicenseModel;
                LicenseToEdit.FloatingSeats = Model.FloatingSeats;
                LicenseToEdit.FloatingLicenseLocation = Model.FloatingLicenseLocation;

                LicenseToEdit.MaxReleasePeriodInDays = Model.MaxReleasePeriodInDays;
                LicenseToEdit.MaxReleaseCount = Model.MaxReleaseCount;


                LicenseToEdit.Revoked = Model.Revoked;
                LicenseToEdit.GenericLicense = Model.IsGenericLicense;

                LicenseToEdit.UserData = Model.UserData;

                LicenseToEdit.LegacyKey = Model.LegacyKey;
                LicenseToEdit.SubscriptionId = Model.SubscriptionID;

                // Save features
                if (CompareFeatures(out string originalFeatures, out string features))
                {
                    // originalFeatures is not used here; Features is replaced only when
                    // CompareFeatures returns true.
                    LicenseToEdit.Features = features;
                }

                // Save properties
                if (ProductPropertiesList.Any())
                {
                    // The properties are rebuilt from the list and replace the whole serialized
                    // string; with an empty list the existing Properties value is left unchanged.
                    var properties = new QlmProductProperties();
                    foreach (var prop in ProductPropertiesList)
                    {
                        // A blank or whitespace id gets a new GUID, while the type falls back to
                        // "String" only when null or empty, so a type of spaces is kept.
                        var propId = !string.IsNullOrWhiteSpace(prop.PropertyId)? prop.PropertyId :Guid.NewGuid().ToString();
                        var propType = !string.IsNullOrEmpty(prop.PropertyType) ? prop.PropertyType : "String";
                        var qlmProp = properties.AddProductProperty(propId, prop.Category, prop.Name, propType,
                            string.Empty, prop.Value);

                        // ExpiryDate is set only when the item has one; otherwise whatever
                        // AddProductProperty assigned remains.
                        if (prop.ExpiryDate != null)
                        {
                            qlmProp.ExpiryDate = prop.ExpiryDate.Value;
                        }
                    }

                    LicenseToEdit.Properties = properties.Serialize();
                }

                QlmPortal.LogEvent(nameof(QlmEditLicenseControl), 474, QlmApp.EventType.DebugEvent, "SaveEditLicenseModel", "",
                    "Model saved successfully");
            }
            catch (Exception ex)
            {
                // Fields assigned before the exception stay changed on LicenseToEdit, so a failure
                // can leave a partly updated license.
                QlmPortal.LogEvent(nameof(QlmEditLicenseControl), 475, QlmApp.EventType.Error, "SaveEditLicenseModel", "",
                    ex.Message);
            }

        }
    }
}
