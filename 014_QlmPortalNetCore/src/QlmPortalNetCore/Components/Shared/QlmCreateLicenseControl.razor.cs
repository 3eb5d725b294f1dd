/*
 * A partial Blazor component behind a license-creation form that keeps shared state in Model,
 * FeaturesList and the featureEnabled flag map. Choosing a product writes Model.Product first and
 * then reloads its features. Ticking a feature rewrites Model.Features and pushes it to the
 * secondary grid, and reloading features turns that string back into ticks. IsModelValid flags
 * refused fields for their editors. TryActivateLicense defines the chosen product on the portal's
 * license server, activates a key for a computer ID and returns the resulting computer key.
 */
using DevExpress.Blazor;
using QlmLicenseLib;
using QlmPortal;
using QlmPortalNetCore.Resources;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using QlmUtils;
using System;
using System.Linq;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmCreateLicenseControl
    {
        #region Component Lifecycle

        /// <summary>
        /// Replaces Model with fresh defaults before reloading the lists, because LoadFeatures
        /// reads Model.Product and Model.Features from whatever Model holds at that moment.
        /// </summary>
        private void ResetModel()
        {
            Model = new CreateLicenseModel
            {
                Product = QlmResources.Sh_Select,
                NumberOfLicenses = 1,
                NumberOfActivations = 1,
                FloatingSeats = 0,
                ExpiresInDays = -1,
                LicenseModel = QlmResources.Sh_Standard,
                EnableMaintenancePlan = true,
                MaintenancePlanDate = new DateTime(2099, 12, 31),
                UserGroup = string.Empty
            };
            LoadProducts();
            LoadFeatures();
            LoadLicenseModels();
        }

        /// <summary>
        /// Model.Product must be set before LoadFeatures, which reads it to find the product.
        /// SavedProductSelection keeps the same name, and StateHasChanged re-renders once every
        /// step has run.
        /// </summary>
        private void SetProduct(string productName)
        {
            Model.Product = productName;
            SavedProductSelection = productName;
            LoadFeatures();
            RefreshProductProperties();
            ApplyProductTemplate();
            StateHasChanged();
        }

        #endregion

        #region Product and Features

        /// <summary>
        /// Clears FeaturesList first, so an empty product name, an unknown product or a thrown
        /// exception all leave the list empty or partly filled. Exceptions are logged and not
        /// rethrown, and on that path no re-render is requested.
        /// </summary>
        private void LoadFeatures()
        {
            try
            {
                FeaturesList.Clear();
                var productNameSelected = Model.Product;
                WriteEvent(QlmResources.Hm_AddActKey_btn, BlobArrayReader.GetInt32(246), QlmApp.EventType.Information, QlmResources.Hm_GetProdFeat, "", string.Format(QlmResources.Hm_GetProdFeatMsg2, productNameSelected));
                if (string.IsNullOrEmpty(productNameSelected))
                {
                    StateHasChanged();
                    return;
                }

                var prod = QlmApp.productMgr.FindProduct(productNameSelected);
                if (prod != null)
                {
                    // The form's own copy of the product: a tick is written to the row's FeatureInfo, which in the shared
                    // product showed as ticked in every other user's form (and went into their keys).
                    prod = new QlmProduct(prod, false);
                    // Load features from the product
                    foreach (QlmFeatureInfo featInf in prod.Features)
                    {
                        // The restore step below compares stored pieces against this Value, so how
                        // it is built decides which stored selections can be matched.
                        string featVal = QlmProduct.BuildFeatureString(featInf.Set.ToString(), featInf.Id.ToString(), featInf.Name);
                        // Each item starts ticked or not from the Selected flag on the copied
                        // product's feature.
                        FeaturesList.Add(new FeatureItem
                        {
                            Name = featInf.Name,
                            Value = featVal,
                            IsSelected = featInf.Selected,
                            FeatureInfo = featInf
                        });
                    }
                    WriteEvent(QlmResources.Hm_AddActKey_btn, BlobArrayReader.GetInt32(247), QlmApp.EventType.Information, QlmResources.Hm_GetProdFeat, "", string.Format(QlmResources.Hm_loadProductFeaturesSuccess, productNameSelected, prod.Features.Count));

                    // Restore previously selected features from the model if any
                    if (!string.IsNullOrEmpty(Model.Features))
                    {
                        // Splits the stored feature string (the ticked Values joined, each ending in ';') on ';'
                        // and drops empty pieces. A piece restores a checkbox only if it, with its ';', equals a
                        // feature's Value exactly, and pieces that match nothing are ignored.
                        char[] delimiters = { ';' };
                        var selectedFeatureValues = Model.Features.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                        foreach (var featureValue in selectedFeatureValues)
                        {
                            try
                            {
                                // Only the first item whose Value matches is ticked. For example,
                                // a stored "X;Y;" yields "X" and "Y", which are compared as "X;"
                                // and "Y;". The inner try/catch lets one failing piece be skipped
                                // while the rest still restore.
                                var feature = FeaturesList.FirstOrDefault(f => f.Value == featureValue + ";");
                                if (feature != null)
                                {
                                    feature.IsSelected = true;
                                    if (feature.FeatureInfo != null)
                                    {
                                        // The flag on the FeatureInfo is set along with the item,
                                        // so both places agree on what is ticked.
                                        feature.FeatureInfo.Selected = true;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                }
                else
                {
                    WriteEvent(QlmResources.Hm_AddActKey_btn, BlobArrayReader.GetInt32(248), QlmApp.EventType.Warning, QlmResources.Hm_GetProdFeat, "", QlmResources.Hm_ProdNotFound);
                }

                StateHasChanged();
            }
            catch (Exception ex)
            {
                WriteEvent(QlmResources.Hm_AddActKey_btn, BlobArrayReader.GetInt32(249), QlmApp.EventType.Error, QlmResources.Hm_GetProdFeat, "", ex.Message);
            }
        }

        /// <summary>
        /// Updates the item flag and its FeatureInfo together, then rebuilds the stored string so
        /// Model.Features always follows the checkboxes.
        /// </summary>
        private void SetFeatureSelected(FeatureItem feature, bool isChecked)
        {
            feature.IsSelected = isChecked;
            if (feature.FeatureInfo != null)
            {
                feature.FeatureInfo.Selected = isChecked;
            }
            UpdateFeatureString();
        }

        private void UpdateFeatureString()
        {
            // Values are joined with no separator, in list order. Ticked Values "a;" and "b;" give
            // "a;b;", and nothing ticked gives an empty string.
            var selectedFeatures = FeaturesList.Where(f => f.IsSelected).Select(f => f.Value).ToList();
            Model.Features = string.Join("", selectedFeatures);
            // Pushes the rebuilt string to the secondary grid under a key looked up from
            // ResourceStrings.
            GetSecondaryGrid().SetValue(ResourceStrings.GetString(15364), Model.Features);
        }
        #endregion

        #region Form Validation and State
        private void SetFieldFlag(string fieldName)
        {
            featureEnabled[fieldName] = true;
        }

        /// <summary>
        /// A name that was never flagged reads as false, so flags only ever need adding or
        /// clearing.
        /// </summary>
        private bool HasFieldFlag(string fieldName)
        {
            return featureEnabled.TryGetValue(fieldName, out var touched) && touched == true;
        }

        /// <summary>
        /// Drops every field flag and then calls ClearMessages, which also triggers a re-render.
        /// </summary>
        private void ResetFieldFlags()
        {
            featureEnabled.Clear();
            ClearMessages();
        }

        private void ClearMessages()
        {
            pendingFilter = null;
            pendingSearch = null;
            StateHasChanged();
        }

        /// <summary>
        /// Returns "is-invalid" only for a flagged field, so the editor gets that CSS class after a
        /// failed validation and plain styling otherwise.
        /// </summary>
        private string GetFieldCssClass(string fieldName)
        {
            if (!HasFieldFlag(fieldName))
            {
                return "";
            }
            return "is-invalid";
        }

        /// <summary>
        /// If the resource lookup throws, the key itself is shown as the text.
        /// </summary>
        private string GetResourceString(string key)
        {
            try
            {
                return QlmCreateLicenseControlResources.GetString(key);
            }
            catch
            {
                return key;
            }
        }

        /// <summary>
        /// Clearing first stops flags from an earlier validation from surviving. Licenses and
        /// activations must be at least 1 and floating seats at least 0, so NumberOfLicenses 0 with
        /// FloatingSeats -1 sets two flags and returns false.
        /// </summary>
        private bool IsModelValid()
        {
            // Each field refused is marked for its editor (GetFieldCssClass); before, nothing called SetFieldFlag.
            featureEnabled.Clear();
            if (string.IsNullOrWhiteSpace(Model.Product)) SetFieldFlag("Product");
            if (string.IsNullOrWhiteSpace(Model.LicenseModel)) SetFieldFlag("LicenseModel");
            if (Model.NumberOfLicenses <= 0) SetFieldFlag("NumberOfLicenses");
            if (Model.NumberOfActivations <= 0) SetFieldFlag("NumberOfActivations");
            if (Model.FloatingSeats < 0) SetFieldFlag("FloatingSeats");
            return featureEnabled.Count == 0;
        }

        /// <summary>
        /// A case-insensitive substring test, so "Node-Locked License" matches. A null argument
        /// throws at ToLowerInvariant.
        /// </summary>
        private bool IsSupportedLicenseModel(string licenseModel)
        {
            string modelName = licenseModel.ToLowerInvariant();
            return modelName.Contains("node-locked") || modelName.Contains("metered") || modelName.Contains("lock computer");
        }

        #endregion

        #region Order and License Generation


        /// <summary>
        /// Returns true only when the server's results parse. licenseKey is emptied up front, so
        /// callers get an empty key on any failure, and errorMessage is filled by ParseResults or
        /// by the catch below.
        /// </summary>
        private bool TryActivateLicense(string activationKey, string computerID, string productName, ref string licenseKey, ref string errorMessage)
        {
            bool success = false;
            string result = string.Empty;
            licenseKey = string.Empty;

            // Find product in the portal's QlmLicenseServer instance
            QlmProducts QlmProds = new QlmProducts(GetPortalApp());
            // The product is looked up by its description using the name passed in.
            QlmProduct QlmProduct = QlmProds.FindProductByDescription(productName);

            // Use the cached affiliate, or load it using the cached AffiliateID
            QlmUserGroup QlmUser = _cachedAffiliate;
            // Uses the cached affiliate if there is one, otherwise loads it by the cached ID. A
            // failed load is swallowed and activation goes ahead with an empty user group.
            if (QlmUser == null)
            {
                try
                {
                    QlmUser = GetPortalApp().GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession!);
                }
                catch { }
            }
            string userGrp = QlmUser?.AffiliateID ?? string.Empty;

            // Initialize QlmLicenseServer with the specific product before activation
            if (QlmProduct != null)
            {
                // Runs only when the product was found; otherwise activation goes ahead without
                // defining a product here.
                GetPortalApp().License.DefineProduct(
                    QlmProduct.ID,
                    QlmProduct.Name,
                    QlmProduct.MajorVersion,
                    QlmProduct.MinorVersion,
                    QlmProduct.EncryptionKey,
                    QlmProduct.GUID
                );
            }

            try
            {
                // Perform activation using QlmLicenseServer
                GetPortalApp().License.ActivateLicenseEx(
                    GetPortalApp().webServiceUrl,
                    activationKey,
                    computerID,  // Pass computer ID to lock the license
                    string.Empty,
                    GetPortalApp().defaultQlmVersion,
                    GetPortalApp().placeholderText,
                    userGrp,
                    out result
                );

                // Parse the license information
                ILicenseInfo AddLicInf = new LicenseInfo();
                // ParseResults fills AddLicInf or errorMessage, and the computer key it returns
                // becomes the license key handed back to the caller.
                if (GetPortalApp().License.ParseResults(result, ref AddLicInf, ref errorMessage))
                {
                    licenseKey = AddLicInf.ComputerKey;
                    success = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from activation or parsing becomes the formatted message, is
                // logged as an error, and leaves the method returning false.
                errorMessage = string.Format(QlmASPClientResources.Res_ErrorActivatingLicense, activationKey, computerID, ex.Message);
                WriteEvent(QlmASPClientResources.Res_ActProductKey, BlobArrayReader.GetInt32(261), QlmApp.EventType.Error, QlmASPClientResources.Res_GenerateLicense, "", errorMessage);
            }

            return success;
        }
        #endregion
    }

}
