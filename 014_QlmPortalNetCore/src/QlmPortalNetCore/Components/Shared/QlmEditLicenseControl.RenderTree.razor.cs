/*
 * Builds the license-editing popup by hand with RenderTreeBuilder: a DevExpress popup holding six
 * tabs (general fields, features, user data, comments, advanced, product properties) with Update
 * and Cancel buttons, plus a customer-picker component rendered beside it. Only the tab matching
 * ActiveTab is built. Each editor reads a Model property and reports edits through a setter
 * wrapped in an EventCallback bound to this component, so handling an edit also re-renders the
 * popup. Small editor factories return RenderFragments that RenderFormRow places under a localized
 * label, and the properties grid hands its filter, display and edit cells to per-cell template
 * objects.
 */
using DevExpress.Blazor;
using DevExpress.XtraRichEdit;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QlmPortalNetCore;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore.Components.Shared;
using QlmPortalNetCore.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Linq.Expressions;
using System.Text.Json;

namespace QlmPortalNetCore.Components.Shared
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    public partial class QlmEditLicenseControl : ComponentBase
    {
        #region Inner Classes

        /// <summary>
        /// Internal class used to store feature items for the multi-select checkbox display
        /// </summary>
        public partial class FeatureItem
        {
            /// <summary>
            /// Nullable id and name of one feature; IsSelected both checks its box in the features
            /// tab and adds the "selected" CSS class to its row.
            /// </summary>
            public string? FeatureId { get; set; }
            public string? Name { get; set; }
            public bool IsSelected { get; set; }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Added as a valueless attribute to every element rendered here, so the selectors of the
        /// component's scoped stylesheet match this hand-built markup. Elements that lack it are
        /// not styled by those selectors.
        /// </summary>
        private const string CssScope = "b-22z10ndf5j";
        /// <summary>
        /// Default layout for RenderFormRow: a fixed 200px label column, with the editor taking the
        /// remaining width.
        /// </summary>
        private const string FormRowStyle = "display: grid; grid-template-columns: 200px 1fr; gap: 8px; align-items: center;";
        /// <summary>
        /// Stacks the form rows of each general-tab column vertically, 12px apart.
        /// </summary>
        private const string FormColumnStyle = "display: flex; flex-direction: column; gap: 12px;";

        /// <summary>
        /// Renders two siblings at the top level: the edit popup and the customer picker. The
        /// picker sits outside the popup body, so its visibility is driven only by
        /// IsSelectCustomerVisible and does not depend on the active tab.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxPopup>(0);
            builder.AddComponentParameter(1, "Visible", IsVisible);
            // The two-way pair Visible/VisibleChanged lets the popup's close button and Escape key
            // report back through NotifyVisibleChanged, so IsVisible stays in step with what the
            // user sees.
            builder.AddComponentParameter(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, NotifyVisibleChanged));
            builder.AddComponentParameter(3, "HeaderText", QlmPortalResources.GetString("GridViewLicsResource1.SettingsText.PopupEditFormCaption"));
            builder.AddComponentParameter(4, "Width", "1100px");
            builder.AddComponentParameter(5, "MinWidth", "900px");
            builder.AddComponentParameter(6, "Height", "670px");
            // The height is capped at the smaller of 750px and 85% of the viewport; on an
            // 800px-tall window 85vh is 680px, so the cap becomes 680px and the 670px height still
            // fits.
            builder.AddComponentParameter(7, "MaxHeight", "min(750px, 85vh)");
            builder.AddComponentParameter(8, "CloseOnEscape", true);
            builder.AddComponentParameter(9, "ShowCloseButton", true);
            builder.AddComponentParameter(10, "AllowResize", true);
            builder.AddComponentParameter(11, "AllowDrag", true);
            builder.AddComponentParameter(12, "BodyCssClass", "edit-license-popup-body");
            // The popup info argument is ignored; the body is always RenderBody.
            builder.AddComponentParameter(13, "BodyContentTemplate", (RenderFragment<IPopupElementInfo>)(info => RenderBody));
            builder.CloseComponent();

            builder.OpenComponent<QlmSelectCustomerControl>(14);
            // A customer chosen in the picker comes back as a string to SetEmailFromSelection,
            // while the email row's button opens the picker through ShowSelectCustomer.
            builder.AddComponentParameter(15, "OnCustomerSelected", EventCallback.Factory.Create<string>(this, SetEmailFromSelection));
            builder.AddComponentParameter(16, "IsVisible", IsSelectCustomerVisible);
            builder.AddComponentParameter(17, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetIsSelectCustomerVisible));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the popup body in order: the tab strip, the content of the active tab, then the
        /// footer buttons, all inside one focusable div that receives keyboard events.
        /// </summary>
        private void RenderBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "edit-license-content");
            // A tabindex makes the div focusable, so HandleKeyDown gets key presses even when no
            // editor inside has focus.
            builder.AddAttribute(2, "tabindex", "0");
            builder.AddAttribute(3, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
            // Default browser handling is explicitly kept, so typing into the editors still works
            // while HandleKeyDown also sees each key.
            builder.AddEventPreventDefaultAttribute(4, "onkeydown", false);
            builder.AddAttribute(5, CssScope);

            builder.OpenComponent<DxTabs>(6);
            builder.AddComponentParameter(7, "CssClass", "edit-license-tabs");
            builder.AddComponentParameter(8, "ActiveTabIndex", ActiveTab);
            // Clicking a tab reports its index to SetActiveTab, and the chain below builds the
            // matching content from ActiveTab.
            builder.AddComponentParameter(9, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, SetActiveTab));
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)RenderTabs);
            builder.CloseComponent();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "tab-content");
            builder.AddAttribute(13, CssScope);
            // The branch indexes must match the order of the tabs in RenderTabs: 0 General, 1
            // Features, 2 User Data, 3 Comments, 4 Advanced, 5 Properties. Any other ActiveTab
            // value leaves the tab-content div empty. Each branch opens its own region so the
            // helper it calls can number its frames from 0 without clashing with sequence numbers
            // used here.
            if (ActiveTab == 0)
            {
                builder.OpenRegion(14);
                RenderGeneralTab(builder);
                builder.CloseRegion();
            }
            else if (ActiveTab == 1)
            {
                builder.OpenRegion(15);
                RenderFeaturesTab(builder);
                builder.CloseRegion();
            }
            else if (ActiveTab == 2)
            {
                builder.OpenRegion(16);
                // User Data and Comments share one memo renderer; only the wrapper class, the
                // bound Model property and its setter differ.
                RenderMemoTab(builder, "userdata-tab", Model.UserData, SetUserData, () => Model.UserData);
                builder.CloseRegion();
            }
            else if (ActiveTab == 3)
            {
                builder.OpenRegion(17);
                RenderMemoTab(builder, "comments-tab", Model.Comments, SetComments, () => Model.Comments);
                builder.CloseRegion();
            }
            else if (ActiveTab == 4)
            {
                builder.OpenRegion(18);
                RenderAdvancedTab(builder);
                builder.CloseRegion();
            }
            else if (ActiveTab == 5)
            {
                builder.OpenRegion(19);
                RenderPropertiesTab(builder);
                builder.CloseRegion();
            }
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "popup-footer");
            builder.AddAttribute(22, CssScope);
            builder.OpenComponent<DxButton>(23);
            builder.AddComponentParameter(24, "Text", QlmPortalResources.GetString("btnUpdateResource.Text"));
            builder.AddComponentParameter(25, "RenderStyle", ButtonRenderStyle.Primary);
            // The Update button's click goes to InitializeAsync and the Cancel button's click to
            // InitializeAsync2.
            builder.AddComponentParameter(26, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, InitializeAsync));
            builder.AddComponentParameter(27, "CssClass", "footer-btn update-btn");
            builder.CloseComponent();
            builder.OpenComponent<DxButton>(28);
            builder.AddComponentParameter(29, "Text", QlmPortalResources.GetString("btnCancelResource.Text"));
            builder.AddComponentParameter(30, "RenderStyle", ButtonRenderStyle.Secondary);
            builder.AddComponentParameter(31, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, InitializeAsync2));
            builder.AddComponentParameter(32, "CssClass", "footer-btn cancel-btn");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Adds one DxTab per content branch in RenderBody. Each tab has its own region because
        /// RenderTab numbers its frames from 0, and the region sequences 2 to 7 keep the six tabs
        /// apart.
        /// </summary>
        private void RenderTabs(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "Tabs");
            builder.AddAttribute(1, CssScope);
            RenderTab(builder, 2, "tabPageGeneral.Text");
            RenderTab(builder, 3, "tabPageFeatures.Text");
            RenderTab(builder, 4, "tabPageUserData.Text");
            RenderTab(builder, 5, "tabPageUserComments.Text");
            RenderTab(builder, 6, "tabPageUserAdvanced.Text");
            RenderTab(builder, 7, "tabPageProperties.Text");
            builder.CloseElement();
        }

        /// <summary>
        /// The caption is looked up in the resource strings each time the tabs render.
        /// </summary>
        private static void RenderTab(RenderTreeBuilder builder, int sequence, string textKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DxTab>(0);
            builder.AddComponentParameter(1, "Text", QlmPortalResources.GetString(textKey));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a labelled row holding one editor
        /// </summary>
        private static void RenderFormRow(RenderTreeBuilder builder, int sequence, string captionKey, RenderFragment editor, string rowClass = "form-row", string? style = FormRowStyle)
        {
            // A region lets every row number its frames from 0, so the same helper can be called
            // many times within one parent.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", rowClass);
            if (style != null)
            {
                builder.AddAttribute(2, "style", style);
            }
            builder.AddAttribute(3, CssScope);
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, "class", "form-label");
            builder.AddAttribute(6, CssScope);
            builder.AddContent(7, QlmPortalResources.GetString(captionKey));
            builder.AddContent(8, ":");
            builder.CloseElement();
            builder.AddContent(9, editor);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Splits the general fields into two equal grid columns: identity and order fields on the
        /// left, counts, limits, group, organization and email on the right.
        /// </summary>
        private void RenderGeneralTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "general-tab");
            builder.AddAttribute(2, "style", "display: grid; grid-template-columns: 1fr 1fr; column-gap: 20px; align-items: start; padding-top: 25px; padding-bottom: 25px;");
            builder.AddAttribute(3, CssScope);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "form-column");
            builder.AddAttribute(6, "style", FormColumnStyle);
            builder.AddAttribute(7, CssScope);
            // Activation key, computer key and computer ID are shown read-only; the next rows
            // switch to editable boxes.
            RenderFormRow(builder, 8, "LayoutItemActivationKey.Caption", ReadOnlyTextBox(Model.ActivationKey, SetActivationKey, () => Model.ActivationKey));
            RenderFormRow(builder, 9, "LayoutItemComputerKey.Caption", ReadOnlyTextBox(Model.ComputerKey, SetComputerKey, () => Model.ComputerKey));
            RenderFormRow(builder, 10, "LayoutItemComputerID.Caption", ReadOnlyTextBox(Model.ComputerID, SetComputerID, () => Model.ComputerID));
            RenderFormRow(builder, 11, "LayoutItemComputerName.Caption", EditableTextBox(Model.ComputerName, SetComputerName, () => Model.ComputerName));
            RenderFormRow(builder, 12, "LayoutItemLicenseModel.Caption", ComboBox(LicenseModels, "form-control " + GetFieldMessage("LicenseModel"), Model.LicenseModel, SetLicenseModel, () => Model.LicenseModel));
            // The order date shows a 12-hour time with an AM/PM designator, while the maintenance
            // renewal date below shows the date only. Both editors allow null values and have no
            // value expression.
            RenderFormRow(builder, 13, "LayoutItemOrderDate.Caption", DateEdit(Model.OrderDate, SetOrderDate2, "M/d/yyyy h:mm:ss tt"));
            RenderFormRow(builder, 14, "LayoutItemMaintenanceRenewalDate.Caption", DateEdit(Model.MaintenanceRenewalDate, SetMaintenanceRenewalDate2, "M/d/yyyy"));
            RenderFormRow(builder, 15, "LayoutItemOrderID.Caption", EditableTextBox(Model.OrderID, SetOrderID, () => Model.OrderID));
            RenderFormRow(builder, 16, "LayoutItemReceiptID.Caption", EditableTextBox(Model.SubscriptionID, SetSubscriptionID, () => Model.SubscriptionID));
            // Engine version is built inline rather than with ComboBox because its change handler
            // is ApplyKeyAsync and no ValueExpression is passed.
            RenderFormRow(builder, 17, "LayoutItemEngineVersion.Caption", editor =>
            {
                editor.OpenComponent<DxComboBox<string, string>>(0);
                editor.AddComponentParameter(1, "Data", EngineVersions);
                editor.AddComponentParameter(2, "Value", Model.EngineVersion);
                editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, ApplyKeyAsync));
                editor.AddComponentParameter(4, "CssClass", "form-control");
                editor.CloseComponent();
            });
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "form-column");
            builder.AddAttribute(20, "style", FormColumnStyle);
            builder.AddAttribute(21, CssScope);
            RenderFormRow(builder, 22, "LayoutItemRevoked.Caption", editor =>
            {
                editor.OpenComponent<DxCheckBox<bool>>(0);
                // The revoke checkbox can be toggled only when CanRevokeKeys is true; otherwise it
                // just shows Model.Revoked.
                editor.AddComponentParameter(1, "Enabled", CanRevokeKeys);
                editor.AddComponentParameter(2, "CssClass", "form-checkbox");
                editor.AddComponentParameter(3, "Checked", Model.Revoked);
                editor.AddComponentParameter(4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, SetRevoked));
                editor.AddComponentParameter(5, "CheckedExpression", (Expression<Func<bool>>)(() => Model.Revoked));
                editor.CloseComponent();
            });
            RenderFormRow(builder, 23, "LayoutItemNumLicenses.Caption", editor =>
            {
                // The number-of-licenses spinner has a minimum of 1, and its changes go to
                // SetActiveTabIndex.
                editor.OpenComponent<DxSpinEdit<int>>(0);
                editor.AddComponentParameter(1, "Value", Model.NumLicenses);
                editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<int>(this, SetActiveTabIndex));
                editor.AddComponentParameter(3, "MinValue", 1);
                editor.AddComponentParameter(4, "CssClass", "form-control " + GetFieldMessage("NumLicenses"));
                editor.CloseComponent();
            });
            RenderFormRow(builder, 24, "LayoutItemAvailableLicenses.Caption", SpinEdit(0, "form-control", Model.AvailableLicenses, SetAvailableLicenses, () => Model.AvailableLicenses));
            // Floating seats is the only spinner here that accepts -1; available licenses,
            // activation count and the release limits stop at 0.
            RenderFormRow(builder, 25, "LayoutItemFloatingSeats.Caption", SpinEdit(-1, "form-control " + GetFieldMessage("FloatingSeats"), Model.FloatingSeats, SetFloatingSeats, () => Model.FloatingSeats));
            RenderFormRow(builder, 26, "LayoutItemActivationCount.Caption", SpinEdit(0, "form-control", Model.ActivationCount, SetActivationCount, () => Model.ActivationCount));
            RenderFormRow(builder, 27, "LayoutItemMaxReleaseCount.Caption", SpinEdit(0, "form-control " + GetFieldMessage("MaxReleaseCount"), Model.MaxReleaseCount, SetMaxReleaseCount, () => Model.MaxReleaseCount));
            RenderFormRow(builder, 28, "LayoutItemMaxReleasePeriodInDays.Caption", SpinEdit(0, "form-control " + GetFieldMessage("MaxReleasePeriodInDays"), Model.MaxReleasePeriodInDays, SetMaxReleasePeriodInDays, () => Model.MaxReleasePeriodInDays));
            RenderFormRow(builder, 29, "LayoutItemUserGroup.Caption", ComboBox(UserGroups, "form-control", Model.UserGroup, SetUserGroup, () => Model.UserGroup));
            // Organization must be picked from the list because user input is off; the email box
            // below allows free text, so an address not yet in Emails can be typed.
            RenderFormRow(builder, 30, "RibbonTabResource3.Text", SearchComboBox(Organizations, false, "form-control", Model.Organization, SetOrganization, () => Model.Organization));
            RenderFormRow(builder, 31, "LayoutItemEmail.Caption", editor =>
            {
                editor.OpenElement(0, "div");
                editor.AddAttribute(1, "class", "email-field-container");
                editor.AddAttribute(2, CssScope);
                // The email box and the picker button share one container, so the picker sits on
                // the same form row as the field it fills.
                editor.AddContent(3, SearchComboBox(Emails, true, "form-control email-combobox " + GetFieldMessage("Email"), Model.Email, SetEmail, () => Model.Email));
                editor.OpenComponent<DxButton>(4);
                editor.AddComponentParameter(5, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, ShowSelectCustomer));
                editor.AddComponentParameter(6, "RenderStyle", ButtonRenderStyle.Secondary);
                editor.AddComponentParameter(7, "CssClass", "select-customer-btn");
                // The button's content is always the icon; the fragment argument passed by
                // DxButton is ignored.
                editor.AddComponentParameter(8, "ChildContent", (RenderFragment<RenderFragment>)(content => RenderSelectCustomerIcon));
                editor.CloseComponent();
                editor.CloseElement();
            }, "form-row email-row");
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderSelectCustomerIcon(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "img");
            // The icon path is resolved through QlmPortal.GetImagePath with this component's
            // Configuration rather than used as a literal URL.
            builder.AddAttribute(1, "src", QlmPortal.GetImagePath("/images/user_view_24x24.png", Configuration));
            builder.AddAttribute(2, "alt", "Select Customer");
            builder.AddAttribute(3, "class", "select-customer-icon");
            builder.AddAttribute(4, CssScope);
            builder.CloseElement();
        }

        private void RenderFeaturesTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "features-tab");
            builder.AddAttribute(2, CssScope);
            // With no features only a fixed message is shown, so the empty list case renders no
            // checkboxes.
            if (FeaturesList.Count > 0)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "features-list");
                builder.AddAttribute(5, CssScope);
                foreach (var feature in FeaturesList)
                {
                    // A fresh scope object per feature lets its checkbox callback and label refer
                    // to that feature rather than to the loop variable. Each iteration reuses
                    // sequence numbers 6 to 13 and no key is set, so rows are matched by position
                    // when the list is re-rendered.
                    var scope = new FeatureItemScope { control = this, feature = feature };
                    builder.OpenElement(6, "div");
                    // Unselected rows get a trailing space in the class value; only selected rows
                    // gain the "selected" class.
                    builder.AddAttribute(7, "class", "feature-item " + (feature.IsSelected ? "selected" : ""));
                    builder.AddAttribute(8, CssScope);
                    builder.OpenComponent<DxCheckBox<bool>>(9);
                    builder.AddComponentParameter(10, "Checked", feature.IsSelected);
                    builder.AddComponentParameter(11, "CheckedChanged", EventCallback.Factory.Create<bool>(this, scope.SetFeatureChecked));
                    builder.AddComponentParameter(12, "CssClass", "feature-checkbox");
                    builder.AddComponentParameter(13, "ChildContent", (RenderFragment)scope.BuildFeatureLabel);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(14, "p");
                builder.AddAttribute(15, CssScope);
                builder.AddContent(16, "No features available for this product.");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Shared by User Data and Comments. The memo shows value, and every edit goes through
        /// setter.
        /// </summary>
        private void RenderMemoTab(RenderTreeBuilder builder, string tabClass, string value, Action<string> setter, Expression<Func<string>> expression)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", tabClass);
            builder.AddAttribute(2, CssScope);
            builder.OpenComponent<DxMemo>(3);
            // OnInput mode sends each keystroke to the setter instead of waiting for the memo to
            // lose focus.
            builder.AddComponentParameter(4, "BindValueMode", BindValueMode.OnInput);
            builder.AddComponentParameter(5, "Rows", 20);
            builder.AddComponentParameter(6, "CssClass", "large-memo-field");
            builder.AddComponentParameter(7, "style", "width: 100%;");
            builder.AddComponentParameter(8, "Text", value);
            builder.AddComponentParameter(9, "TextChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddComponentParameter(10, "TextExpression", expression);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Rows here pass style: null, so they skip the 200px label grid and fall back to the row
        /// class styling; the two text boxes stretch to full width.
        /// </summary>
        private void RenderAdvancedTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "advanced-tab");
            builder.AddAttribute(2, CssScope);
            RenderFormRow(builder, 3, "LayoutItemGenericLicense.Caption", editor =>
            {
                editor.OpenComponent<DxCheckBox<bool>>(0);
                editor.AddComponentParameter(1, "CssClass", "form-checkbox");
                editor.AddComponentParameter(2, "Checked", Model.IsGenericLicense);
                editor.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, SetIsGenericLicense));
                editor.AddComponentParameter(4, "CheckedExpression", (Expression<Func<bool>>)(() => Model.IsGenericLicense));
                editor.CloseComponent();
            }, style: null);
            RenderFormRow(builder, 4, "LayoutItemFloatingLicenseLocation.Caption", EditableTextBox(Model.FloatingLicenseLocation, SetFloatingLicenseLocation, () => Model.FloatingLicenseLocation, "width: 100%;"), style: null);
            RenderFormRow(builder, 5, "GridViewDataTextColumnResource15.Caption", EditableTextBox(Model.LegacyKey, SetLegacyKey, () => Model.LegacyKey, "width: 100%;"), style: null);
            builder.CloseElement();
        }

        /// <summary>
        /// Shows the product properties grid above a read-only memo. Rows selected in the grid flow
        /// out through SetSelectedProductProperties, and the memo shows
        /// SelectedPropertyDescription.
        /// </summary>
        private void RenderPropertiesTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "product-properties-tab");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "product-properties-content");
            builder.AddAttribute(5, CssScope);

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "grid-container-wrapper qlm-grid-root");
            builder.AddAttribute(8, CssScope);
            builder.OpenComponent<DxGrid>(9);
            builder.AddComponentParameter(10, "Data", ProductPropertiesList);
            builder.AddComponentParameter(11, "CssClass", "product-properties-grid");
            builder.AddComponentParameter(12, "ShowFilterRow", true);
            builder.AddComponentParameter(13, "ShowGroupPanel", true);
            builder.AddComponentParameter(14, "PagerVisible", false);
            // Virtual scrolling with the pager hidden keeps all rows in one scrolling list inside
            // the fixed 300px height.
            builder.AddComponentParameter(15, "VirtualScrollingEnabled", true);
            builder.AddComponentParameter(16, "VerticalScrollBarMode", ScrollBarMode.Auto);
            builder.AddComponentParameter(17, "style", "height: 300px;");
            // Cell-level editing needs KeyFieldName to tell rows apart; rows are identified by
            // their PropertyId.
            builder.AddComponentParameter(18, "EditMode", GridEditMode.EditCell);
            builder.AddComponentParameter(19, "KeyFieldName", "PropertyId");
            builder.AddComponentParameter(20, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddComponentParameter(21, "SelectedDataItems", SelectedProductProperties);
            builder.AddComponentParameter(22, "SelectedDataItemsChanged", EventCallback.Factory.Create<IReadOnlyList<object>>(this, SetSelectedProductProperties));
            builder.AddComponentParameter(23, "Columns", (RenderFragment)RenderPropertyColumns);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "description-section");
            builder.AddAttribute(26, CssScope);
            builder.OpenElement(27, "label");
            builder.AddAttribute(28, "class", "description-label");
            builder.AddAttribute(29, CssScope);
            builder.AddContent(30, "Description:");
            builder.CloseElement();
            builder.OpenComponent<DxMemo>(31);
            // The memo is read-only but still binds its text through
            // SetSelectedPropertyDescription and a TextExpression.
            builder.AddComponentParameter(32, "Rows", 5);
            builder.AddComponentParameter(33, "CssClass", "description-memo");
            builder.AddComponentParameter(34, "ReadOnly", true);
            builder.AddComponentParameter(35, "Text", SelectedPropertyDescription);
            builder.AddComponentParameter(36, "TextChanged", EventCallback.Factory.Create<string>(this, SetSelectedPropertyDescription));
            builder.AddComponentParameter(37, "TextExpression", (Expression<Func<string>>)(() => SelectedPropertyDescription));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Defines four columns whose widths add up to 100% (25 + 25 + 30 + 20). Category and Name
        /// get custom filter and display cells only; Value and ExpiryDate also get custom edit
        /// cells.
        /// </summary>
        private void RenderPropertyColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxGridDataColumn>(0);
            builder.AddComponentParameter(1, "FieldName", "Category");
            builder.AddComponentParameter(2, "Caption", QlmPortalResources.GetString("GridViewDataTextColumnResourceCategory.Caption"));
            builder.AddComponentParameter(3, "Width", "25%");
            builder.AddComponentParameter(4, "FilterRowCellTemplate", (RenderFragment<GridDataColumnFilterRowCellTemplateContext>)(context =>
            {
                // Each time the grid asks for a cell, a new template object captures this
                // component as Owner plus that cell's context, and its render method becomes the
                // cell's fragment.
                var template = new CategoryFilterCellTemplate { Owner = this, FilterContext = context };
                return template.RenderFilterCell;
            }));
            builder.AddComponentParameter(5, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(context =>
            {
                var template = new CategoryCellScope { Owner = this, DisplayContext = context };
                return template.RenderDisplayCell;
            }));
            builder.CloseComponent();

            builder.OpenComponent<DxGridDataColumn>(6);
            builder.AddComponentParameter(7, "FieldName", "Name");
            builder.AddComponentParameter(8, "Caption", QlmPortalResources.GetString("GridViewDataTextColumnResourceName.Caption"));
            builder.AddComponentParameter(9, "Width", "25%");
            builder.AddComponentParameter(10, "FilterRowCellTemplate", (RenderFragment<GridDataColumnFilterRowCellTemplateContext>)(context =>
            {
                var template = new NameFilterCellTemplate { Owner = this, FilterContext = context };
                return template.RenderFilterCell;
            }));
            builder.AddComponentParameter(11, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(context =>
            {
                var template = new NameCellScope { Owner = this, DisplayContext = context };
                return template.RenderDisplayCell;
            }));
            builder.CloseComponent();

            builder.OpenComponent<DxGridDataColumn>(12);
            builder.AddComponentParameter(13, "FieldName", "Value");
            builder.AddComponentParameter(14, "Caption", QlmPortalResources.GetString("GridViewDataTextColumnResourceValue.Caption"));
            builder.AddComponentParameter(15, "Width", "30%");
            builder.AddComponentParameter(16, "FilterRowCellTemplate", (RenderFragment<GridDataColumnFilterRowCellTemplateContext>)(context =>
            {
                var template = new FilterCellTemplate { Owner = this, FilterContext = context };
                return template.RenderFilterCell;
            }));
            builder.AddComponentParameter(17, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(context =>
            {
                var template = new CellDisplayTemplate { Owner = this, DisplayContext = context };
                return template.RenderCellDisplay;
            }));
            builder.AddComponentParameter(18, "CellEditTemplate", (RenderFragment<GridDataColumnCellEditTemplateContext>)(context =>
            {
                var template = new PropertyEditCellTemplate { Owner = this, EditContext = context };
                return template.RenderEditCell;
            }));
            builder.CloseComponent();

            builder.OpenComponent<DxGridDataColumn>(19);
            builder.AddComponentParameter(20, "FieldName", "ExpiryDate");
            builder.AddComponentParameter(21, "Caption", QlmPortalResources.GetString("colEditLicenseLicenseProductPropertyExpiryDate.Caption"));
            builder.AddComponentParameter(22, "Width", "20%");
            builder.AddComponentParameter(23, "FilterRowCellTemplate", (RenderFragment<GridDataColumnFilterRowCellTemplateContext>)(context =>
            {
                var template = new ExpiryDateFilterCellTemplate { Owner = this, FilterContext = context };
                return template.RenderFilterCell;
            }));
            builder.AddComponentParameter(24, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(context =>
            {
                var template = new ExpiryCellScope { Owner = this, DisplayContext = context };
                return template.RenderDisplayCell;
            }));
            builder.AddComponentParameter(25, "CellEditTemplate", (RenderFragment<GridDataColumnCellEditTemplateContext>)(context =>
            {
                var template = new ExpiryDateEditCellTemplate { Owner = this, EditContext = context };
                return template.RenderEditCell;
            }));
            builder.CloseComponent();
        }

        #endregion

        #region Editors

        /// <summary>
        /// Shows value read-only, but still wires TextChanged to setter and passes the value
        /// expression, so it uses the same binding pattern as the editable box.
        /// </summary>
        private RenderFragment ReadOnlyTextBox(string value, Action<string> setter, Expression<Func<string>> expression) => builder =>
        {
            builder.OpenComponent<DxTextBox>(0);
            builder.AddComponentParameter(1, "ReadOnly", true);
            builder.AddComponentParameter(2, "CssClass", "form-control readonly-field");
            builder.AddComponentParameter(3, "Text", value);
            builder.AddComponentParameter(4, "TextChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddComponentParameter(5, "TextExpression", expression);
            builder.CloseComponent();
        };

        /// <summary>
        /// The optional style is forwarded only when given, and OnInput mode calls setter on every
        /// keystroke.
        /// </summary>
        private RenderFragment EditableTextBox(string value, Action<string> setter, Expression<Func<string>> expression, string? style = null) => builder =>
        {
            builder.OpenComponent<DxTextBox>(0);
            builder.AddComponentParameter(1, "BindValueMode", BindValueMode.OnInput);
            builder.AddComponentParameter(2, "CssClass", "form-control");
            if (style != null)
            {
                builder.AddComponentParameter(3, "style", style);
            }
            builder.AddComponentParameter(4, "Text", value);
            builder.AddComponentParameter(5, "TextChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddComponentParameter(6, "TextExpression", expression);
            builder.CloseComponent();
        };

        /// <summary>
        /// A plain dropdown over data whose selection goes to setter. cssClass lets callers add the
        /// class returned by GetFieldMessage for that field.
        /// </summary>
        private RenderFragment ComboBox(IEnumerable<string> data, string cssClass, string value, Action<string> setter, Expression<Func<string>> expression) => builder =>
        {
            builder.OpenComponent<DxComboBox<string, string>>(0);
            builder.AddComponentParameter(1, "Data", data);
            builder.AddComponentParameter(2, "CssClass", cssClass);
            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddComponentParameter(5, "ValueExpression", expression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Virtual list rendering and automatic search handle long lists such as organizations and
        /// emails, and the clear button appears automatically. AllowUserInput is passed only when
        /// true, so otherwise the combo box keeps its default.
        /// </summary>
        private RenderFragment SearchComboBox(IEnumerable<string> data, bool allowUserInput, string cssClass, string value, Action<string> setter, Expression<Func<string>> expression) => builder =>
        {
            builder.OpenComponent<DxComboBox<string, string>>(0);
            builder.AddComponentParameter(1, "Data", data);
            if (allowUserInput)
            {
                builder.AddComponentParameter(2, "AllowUserInput", true);
            }
            builder.AddComponentParameter(3, "ListRenderMode", ListRenderMode.Virtual);
            builder.AddComponentParameter(4, "SearchMode", ListSearchMode.AutoSearch);
            builder.AddComponentParameter(5, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
            builder.AddComponentParameter(6, "CssClass", cssClass);
            builder.AddComponentParameter(7, "Value", value);
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddComponentParameter(9, "ValueExpression", expression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Binds a nullable date through Date/DateChanged only; no expression is passed, so unlike
        /// the other editors this one has no value expression.
        /// </summary>
        private RenderFragment DateEdit(DateTime? value, Action<DateTime?> setter, string displayFormat) => builder =>
        {
            builder.OpenComponent<DxDateEdit<DateTime?>>(0);
            builder.AddComponentParameter(1, "Date", value);
            builder.AddComponentParameter(2, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, setter));
            builder.AddComponentParameter(3, "DisplayFormat", displayFormat);
            builder.AddComponentParameter(4, "CssClass", "form-control");
            builder.CloseComponent();
        };

        /// <summary>
        /// The caller sets the lower bound, so each count field can choose 0 or -1 as its minimum
        /// while sharing one spinner setup.
        /// </summary>
        private RenderFragment SpinEdit(int minValue, string cssClass, int value, Action<int> setter, Expression<Func<int>> expression) => builder =>
        {
            builder.OpenComponent<DxSpinEdit<int>>(0);
            builder.AddComponentParameter(1, "MinValue", minValue);
            builder.AddComponentParameter(2, "CssClass", cssClass);
            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<int>(this, setter));
            builder.AddComponentParameter(5, "ValueExpression", expression);
            builder.CloseComponent();
        };

        #endregion
    }
}
