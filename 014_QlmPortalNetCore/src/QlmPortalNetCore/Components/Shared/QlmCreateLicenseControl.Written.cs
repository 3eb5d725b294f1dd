// Written for part 014: the members of the licence-creation control that its pieces call and no piece holds, from
// their callers. The keys are made by the licence server (QlmLicense.CreateActivationKeyWithExpiryDateEx9 at the
// portal's webServiceUrl, for the product, licence model and user group chosen in the form); the other handlers call the control's own pieces.
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using QlmLicenseLib;
using QlmServerUtils;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmCreateLicenseControl
    {
        /// <summary>The places of the values in the saved create-licence profile: [category, index].</summary>
        private enum CreateLicenseProfileProperties { Category = 0, Index = 1 }

        /// <summary>The event ids of the control's JSON conversions.</summary>
        private enum LogReturnValue { Success = 0, Fail = 1, UnknownError = 2, GeneralException = 3 }

        /// <summary>The texts of the profile-load log lines.</summary>
        private static class QlmResDefault
        {
            public const string LogMessageProfile = "Loading the create-licence profile.";
            public const string LogMessageNotConnected = "No user is connected.";
            public const string LogMessageUserIdMissing = "The user id is missing.";
        }

        private static class QlmPortalPage { }

        /// <summary>The kinds of licence-settings template the form applies (QlmCreateLicenseControl.5): the built
        /// QlmLicense names its LicenseType property so, not a type, and the template holds its kind as its category.</summary>
        private enum TemplateLicenseType { None, SNLMPerpetualLicense, UserLicenseTemplate }

        private static TemplateLicenseType TemplateLicenseTypeOf(QlmLicenseSettingsTemplate template)
            => Enum.TryParse(template?.TemplateCategory, true, out TemplateLicenseType type) ? type : TemplateLicenseType.None;

        /// <summary>The longest trial (days) a key may be made for unless the server allows more than a year.</summary>
        private static class SettingsEntry
        {
            public const int MaxTrialDurationDefaultValue = 365;
        }

        /// <summary>Loads the user's group, whose rights the CanSet* flags read.</summary>
        private void ApplyAffiliateSecuritySettings() => GetPortalApp().GetCachedUserGroup(PortalSession?.UserProfile?.AffiliateID, PortalSession);

        private Task SubmitAsync() => CheckVisibility();
        private Task CreateLicenseAsync() => CreateLicenseKeysAsync();
        private Task LoadProductsAsync() => CreateLicenseKeysAsync();
        private Task InitializeAsync() => LoadLicenseDataAsync();
        private Task HandleKeyDown(KeyboardEventArgs e) => OnKeyUp(e);
        private Task ApplyTemplateAsync(string template) => OnSelectTemplate(template);
        private Task ApplyTemplateAsync2(string template) => OnSelectTemplate(template);
        private void ApplyProductTemplate() => _ = ApplyProductTemplateAsync(Model.Product);
        private Task LoadDefaultsAsync() => LoadProfileAsync();
        private void bb() => RefreshProductProperties();

        /// <summary>The properties grid shows the chosen product's properties with their default values.</summary>
        private void RefreshProductProperties()
        {
            ProductPropertiesList = new List<ProductPropertyItem>();
            QlmProduct product = string.IsNullOrEmpty(Model.Product) ? null : QlmApp.productMgr?.FindProduct(Model.Product);
            if (product?.ProductProperties == null)
                return;
            foreach (IQlmProductProperty p in product.ProductProperties.GetSortedList() ?? Array.Empty<IQlmProductProperty>())
            {
                ProductPropertiesList.Add(new ProductPropertyItem
                {
                    PropertyId = p.ID,
                    Category = p.Category,
                    Name = p.Name,
                    PropertyType = p.Type,
                    IsIntValue = p.Type == "int",
                    Description = p.Help,
                    Value = Convert.ToString(p.PropValue) is { Length: > 0 } v ? v : Convert.ToString(p.DefaultValue),
                });
            }
        }

        /// <summary>After the template's values are set, the form's field marks and messages start afresh.</summary>
        private void UpdateDialogState()
        {
            ResetFieldFlags();
            ClearMessages();
        }
        private void ShowMessage(string message, bool isErrorShown, bool show) => SetMessage(show, message, isErrorShown);

        /// <summary>A template's values (JSON list) become the form's defaults.</summary>
        private Task ApplyTemplateJsonAsync(string json)
        {
            if (TryDeserializeValues(json, out List<object> values) && values.Count > 0)
                ApplyLicenseTemplate(values[0]?.ToString());
            return InvokeAsync(StateHasChanged);
        }

        /// <summary>The user may create keys once the portal knows who they are.</summary>
        private bool y() => PortalSession?.UserProfile != null;

        /// <summary>The affiliate's own limits on the keys: the group's key counts (its CanGenerateKeys, the increase as the
        /// keys to make), and a trial (each model the library calls one) stays within the trial limits.</summary>
        private bool ValidateAffiliate(QlmUserGroup affiliate, string computerID, ELicenseModel licenseModel, int increaseActivations, ref string errorMessage)
        {
            string reason = null;
            if (!Services.AffiliateService.IsAffiliateValid(affiliate, m => reason = m))
            {
                errorMessage = reason;
                return false;
            }
            if (!affiliate.CanGenerateKeys(increaseActivations, licenseModel, out _, out _, out _, out _, out _, out _, out _))
            {
                errorMessage = QlmASPClientResources.Res_NoMoreKeys;
                return false;
            }
            if (QlmLicense.IsLicenseModelTrialLicense(licenseModel))
                return ValidateTrialLimits(affiliate, Model.ExpiresInDays, Model.ExpiryDate ?? DateTime.MinValue, ref errorMessage);
            return true;
        }

        /// <summary>Asks the licence server for the keys the form describes; the keys made go into keys.</summary>
        private bool ab(List<string> keys)
        {
            if (!TryResolveProduct(out QlmProduct product))
                return false;
            ELicenseModel model = (ELicenseModel)(_licenseModelMgr?.FindStatus(Model.LicenseModel ?? string.Empty)?.Id ?? -1);
            if (!ValidateLicenseRequest(AffiliateService.GetCurrentAffiliate(PortalSession), product, Model.NumberOfLicenses, Model.NumberOfActivations, 0, Model.FloatingSeats, Model.Email, string.Empty, model, out _))
                return false;
            var app = GetPortalApp();
            QlmLicense license = app.License;
            license.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.GUID);
            UpdateFeatureString(); // the ticks the chosen product shows (Model.Features kept those of a product chosen before)
            var properties = new QlmLicenseLib.QlmProductProperties(); // the properties grid's values, as edit licence saves them; an empty one as null (the type's empty value: an int 0, as its row's IntValue reads it)
            ProductPropertiesList.ForEach(p => { var q = properties.AddProductProperty(p.PropertyId, p.Category, p.Name, p.PropertyType, string.Empty, p.Value is { Length: > 0 } v ? v : null);
                if (p.ExpiryDate != null) q.ExpiryDate = p.ExpiryDate.Value; });
            license.CreateActivationKeyWithExpiryDateEx9(app.webServiceUrl, Model.Email, QlmProduct.GetSelectedFeatures(Model.Features),
                Math.Max(1, Model.NumberOfLicenses), Math.Max(1, Model.NumberOfActivations), Model.FloatingSeats, Model.NumberOfActivations > 1,
                license.Version, string.Empty, Model.UserData ?? string.Empty,
                _userGroupVisible && !string.IsNullOrEmpty(Model.UserGroup) ? Model.UserGroup : PortalSession?.UserProfile?.AffiliateID ?? string.Empty,
                Model.ExpiryDate ?? DateTime.MinValue, Model.ExpiresInDays, Model.EnableMaintenancePlan ? Model.MaintenancePlanDate ?? DateTime.MinValue : DateTime.MinValue,
                Model.IsGenericLicense, model,
                Model.Comments ?? string.Empty, (QlmAspService.EOrderStatus)(-1), ProductPropertiesList.Count > 0 ? properties.Serialize() : string.Empty, Model.OrderId ?? string.Empty, out string response);
            keys.AddRange(ParseCreatedKeys(response));
            if (keys.Count == 0)
                ShowMessage(response, true, true);
            return keys.Count > 0;
        }

        /// <summary>The keys in the server's answer: the key attributes/elements of its XML, or the answer itself when it is one key.</summary>
        internal static List<string> ParseCreatedKeys(string response)
        {
            var keys = new List<string>();
            if (string.IsNullOrWhiteSpace(response))
                return keys;
            if (response.TrimStart().StartsWith("<"))
            {
                foreach (Match m in Regex.Matches(response, "(?:ActivationKey|key)\\s*=\\s*\"([^\"]+)\"|<(?:ActivationKey|key)>([^<]+)<", RegexOptions.IgnoreCase))
                    keys.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            }
            else if (!response.Contains(' '))
            {
                keys.Add(response.Trim());
            }
            return keys;
        }
    }
}

namespace QlmPortalNetCore.Components.Shared
{
    using DevExpress.Blazor;
    using Microsoft.AspNetCore.Components.Rendering;

    /// <summary>The per-feature and per-cell holders of the properties grid (written).</summary>
    public partial class QlmCreateLicenseControl
    {
        private sealed class FeatureCheckboxContext
        {
            public QlmCreateLicenseControl owner;
            public FeatureItem feature;

            public void SetFeatureSelected(bool isChecked) => owner.SetFeatureSelected(feature, isChecked);
            public void RenderFeatureName(RenderTreeBuilder b) => b.AddContent(0, feature.Name);
        }

        private sealed class CategoryCellContext
        {
            public QlmCreateLicenseControl owner;
            public GridDataColumnCellDisplayTemplateContext cellContext;

            public void RenderCategoryCell(RenderTreeBuilder b) => RenderCell(b, owner, cellContext, ((ProductPropertyItem)cellContext.DataItem).Category);
        }

        private sealed class NameCellContext
        {
            public QlmCreateLicenseControl owner;
            public GridDataColumnCellDisplayTemplateContext cellContext;

            public void RenderPropertyNameCell(RenderTreeBuilder b) => RenderCell(b, owner, cellContext, ((ProductPropertyItem)cellContext.DataItem).Name);
        }

        private sealed class PropertyValueCellContext
        {
            public GridDataColumnCellDisplayTemplateContext cellContext;

            public void RenderPropertyValueCell(RenderTreeBuilder b) => b.AddContent(0, ((ProductPropertyItem)cellContext.DataItem).Value);
        }

        private sealed class ExpiryDateCellEditContext
        {
            public QlmCreateLicenseControl owner;
            public GridDataColumnCellEditTemplateContext cellContext;

            public void RenderExpiryDateEditor(RenderTreeBuilder b)
            {
                var item = (ProductPropertyItem)cellContext.DataItem;
                b.OpenComponent<DxDateEdit<DateTime?>>(0);
                b.AddComponentParameter(1, "Date", item.ExpiryDate);
                b.AddComponentParameter(2, "DateChanged", EventCallback.Factory.Create<DateTime?>(owner, d => item.ExpiryDate = d));
                b.CloseComponent();
            }
        }

        private static void RenderCell(RenderTreeBuilder b, QlmCreateLicenseControl owner, GridDataColumnCellDisplayTemplateContext context, string text)
        {
            var item = (ProductPropertyItem)context.DataItem;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "qlm-cell-display");
            b.AddAttribute(2, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(owner, () => owner.SelectProductProperty(item)));
            b.AddContent(3, text);
            b.CloseElement();
        }
    }
}
