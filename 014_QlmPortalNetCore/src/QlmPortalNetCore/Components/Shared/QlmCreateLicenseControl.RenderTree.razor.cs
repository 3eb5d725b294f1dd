/*
 * Builds the create-license dialog as hand-written render-tree code: a draggable, resizable
 * DevExpress popup whose body holds a row of six tab headers, the selected tab's content under a
 * loading panel, and a footer with two buttons and a settings-template picker. Two sibling dialogs
 * for picking and creating a customer are rendered next to the popup. Most editors read their
 * value from Model or component fields and write back through a setter passed as an EventCallback,
 * so the tree is rebuilt from that state after each change. ActiveTab is shared by the tab strip
 * and the tab-content switch. Helpers take a base sequence number and add fixed offsets, so
 * callers leave gaps between them.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmPortalNetCore.Components.Pages;

namespace QlmPortalNetCore.Components.Shared
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    public partial class QlmCreateLicenseControl : ComponentBase
    {
        /// <summary>
        /// Emits three root-level components at sequences 0, 20 and 30. The customer pickers are
        /// always part of the tree, and their IsVisible flags decide whether they show. Sequence
        /// numbers must stay constant for each code location so Blazor's diff can match old and new
        /// frames, so gaps must be kept when parameters are added.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxPopup>(0);
            builder.AddComponentParameter(1, "Visible", IsVisible);
            // Binds Visible two ways: the popup reports closing through NotifyVisibleChangedAsync,
            // for example from Escape or the close button enabled below, instead of changing
            // IsVisible itself.
            builder.AddComponentParameter(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, NotifyVisibleChangedAsync));
            builder.AddComponentParameter(3, "HeaderText", GetResourceString("pcCreateLicenseResource1.HeaderText"));
            builder.AddComponentParameter(4, "Width", "850px");
            // MaxWidth caps the popup at 95 percent of the viewport or 1200px, whichever is
            // smaller, and MinWidth keeps it at least 750px while resizing.
            builder.AddComponentParameter(5, "MaxWidth", "min(95vw, 1200px)");
            builder.AddComponentParameter(6, "MinWidth", "750px");
            builder.AddComponentParameter(7, "Height", "800px");
            builder.AddComponentParameter(8, "CloseOnEscape", true);
            builder.AddComponentParameter(9, "ShowCloseButton", true);
            builder.AddComponentParameter(10, "AllowResize", true);
            builder.AddComponentParameter(11, "AllowDrag", true);
            builder.AddComponentParameter(12, "BodyCssClass", "create-license-popup-body");
            // The popup passes element info to the body template, and the lambda ignores it, so
            // the body always renders the same RenderPopupBody fragment.
            builder.AddComponentParameter(13, "BodyContentTemplate", (RenderFragment<IPopupElementInfo>)(info => RenderPopupBody));
            builder.CloseComponent();

            builder.OpenComponent<QlmSelectCustomerControl>(20);
            // The picker reports the chosen customer as a string to SelectEmail, and closing it
            // goes back through SetIsSelectCustomerVisible so the flag stays in sync.
            builder.AddComponentParameter(21, "OnCustomerSelected", EventCallback.Factory.Create<string>(this, SelectEmail));
            builder.AddComponentParameter(22, "IsVisible", IsSelectCustomerVisible);
            builder.AddComponentParameter(23, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetIsSelectCustomerVisible));
            builder.CloseComponent();

            builder.OpenComponent<QlmCreateCustomerControl>(30);
            // A newly created customer is reported by its string value through OnCustomerCreated, a refusal to the form's OnError.
            builder.AddComponentParameter(31, "OnCustomerCreated", EventCallback.Factory.Create<string>(this, OnCustomerCreated));
            builder.AddComponentParameter(32, "IsVisible", IsCreateCustomerVisible);
            builder.AddComponentParameter(33, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetIsCreateCustomerVisible));
            builder.AddComponentParameter(34, "OnCreateError", OnError);
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the popup body in three stacked parts: tab strip, tab content and footer. The
        /// outer div receives keyboard events for the whole body.
        /// </summary>
        private void RenderPopupBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "create-license-content");
            // A tabindex of 0 makes the div focusable, so its onkeydown handler can receive keys
            // typed while focus is inside the dialog.
            builder.AddAttribute(2, "tabindex", "0");
            builder.AddAttribute(3, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
            // Passing false leaves the browser's default key behaviour in place, so HandleKeyDown
            // observes keys without blocking typing or tab navigation in the editors.
            builder.AddEventPreventDefaultAttribute(4, "onkeydown", false);

            builder.OpenComponent<DxTabs>(5);
            builder.AddComponentParameter(6, "CssClass", "create-license-tabs");
            // ActiveTabIndex is bound two ways with SetActiveTab. The same ActiveTab value later
            // picks the content in RenderActiveTab, so header order and switch cases must match.
            builder.AddComponentParameter(7, "ActiveTabIndex", ActiveTab);
            builder.AddComponentParameter(8, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, SetActiveTab));
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderTabHeaders);
            builder.CloseComponent();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "tab-content");
            builder.OpenComponent<DxLoadingPanel>(12);
            // The loading panel and both footer buttons read the same isLoaded2 flag, so the
            // buttons are disabled exactly while the panel shading is visible.
            builder.AddComponentParameter(13, "Visible", isLoaded2);
            builder.AddComponentParameter(14, "IndicatorAreaVisible", true);
            builder.AddComponentParameter(15, "ApplyBackgroundShading", true);
            builder.AddComponentParameter(16, "ChildContent", (RenderFragment)RenderActiveTab);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "popup-footer");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "footer-left");

            builder.OpenComponent<DxButton>(24);
            builder.AddComponentParameter(25, "Text", GetResourceString("btnCreateLicenseOkResource1.Text"));
            builder.AddComponentParameter(26, "RenderStyle", ButtonRenderStyle.Primary);
            builder.AddComponentParameter(27, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, LoadProductsAsync));
            // Enabled is the negation of the loading panel's Visible flag, which prevents a second
            // click while work is in progress.
            builder.AddComponentParameter(28, "Enabled", !isLoaded2);
            builder.AddComponentParameter(29, "CssClass", "footer-btn ok-btn");
            builder.CloseComponent();

            builder.OpenComponent<DxButton>(30);
            builder.AddComponentParameter(31, "Text", GetResourceString("btnCreateLicenseCancelResource1.Text"));
            builder.AddComponentParameter(32, "RenderStyle", ButtonRenderStyle.Secondary);
            builder.AddComponentParameter(33, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
            builder.AddComponentParameter(34, "Enabled", !isLoaded2);
            builder.AddComponentParameter(35, "CssClass", "footer-btn cancel-btn");
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "footer-right");
            builder.OpenElement(42, "span");
            builder.AddAttribute(43, "class", "settings-label");
            builder.AddContent(44, GetResourceString("Label.SettingsTemplates"));
            builder.CloseElement();

            builder.OpenComponent<DxComboBox<string, string>>(46);
            builder.AddComponentParameter(47, "Data", SettingsTemplates);
            builder.AddComponentParameter(48, "Value", SelectedTemplate);
            // A template chosen here goes to ExecuteProductActionAsync, and Value shows
            // SelectedTemplate. If SelectedTemplate is null, the NullText prompt is displayed
            // instead.
            builder.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<string>(this, ExecuteProductActionAsync));
            builder.AddComponentParameter(50, "CssClass", "settings-combo");
            builder.AddComponentParameter(51, "NullText", GetResourceString("ComboBox.SelectTemplate"));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Tabs are added in the order General, Features, User Data, Comments, Advanced,
        /// Properties, which gives indexes 0 to 5 matching the cases in RenderActiveTab. Each
        /// RenderTab call uses two sequence numbers, so the base values step by two.
        /// </summary>
        private void RenderTabHeaders(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "Tabs");
            RenderTab(builder, 1, "tabPageGeneral.Text");
            RenderTab(builder, 3, "tabPageFeatures.Text");
            RenderTab(builder, 5, "tabPageUserData.Text");
            RenderTab(builder, 7, "tabPageComments.Text");
            RenderTab(builder, 9, "tabPageAdvanced.Text");
            RenderTab(builder, 11, "clTabPageProperties.Text");
            builder.CloseElement();
        }

        /// <summary>
        /// Uses sequence for the DxTab and sequence + 1 for its Text parameter. For example, base 5
        /// uses 5 and 6, so the next tab must start at 7 or higher.
        /// </summary>
        private void RenderTab(RenderTreeBuilder builder, int sequence, string resourceKey)
        {
            builder.OpenComponent<DxTab>(sequence);
            builder.AddComponentParameter(sequence + 1, "Text", GetResourceString(resourceKey));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders only the content of the selected tab. An ActiveTab value outside 0 to 5 matches
        /// no case and leaves the loading panel empty.
        /// </summary>
        private void RenderActiveTab(RenderTreeBuilder builder)
        {
            switch (ActiveTab)
            {
                case 0:
                    RenderGeneralTab(builder);
                    break;
                case 1:
                    RenderFeaturesTab(builder);
                    break;
                case 2:
                    // The User Data and Comments tabs share one memo helper. Their base sequences,
                    // 100 and 200, are far enough apart that the helper's ten offsets never
                    // overlap.
                    RenderMemoTab(builder, 100, "userdata-tab", Model.UserData, SetUserData, () => Model.UserData);
                    break;
                case 3:
                    RenderMemoTab(builder, 200, "comments-tab", Model.Comments, SetComments, () => Model.Comments);
                    break;
                case 4:
                    RenderAdvancedTab(builder);
                    break;
                case 5:
                    RenderPropertiesTab(builder);
                    break;
            }
        }

        /// <summary>
        /// Uses up to four sequence numbers (sequence to sequence + 3), so callers space labels
        /// four apart, for example 12 followed by the editor at 16. The colon is a separate content
        /// frame, added only when withColon is true.
        /// </summary>
        private void RenderFormLabel(RenderTreeBuilder builder, int sequence, string cssClass, string resourceKey, bool withColon)
        {
            builder.OpenElement(sequence, "label");
            builder.AddAttribute(sequence + 1, "class", cssClass);
            builder.AddContent(sequence + 2, GetResourceString(resourceKey));
            if (withColon)
            {
                builder.AddContent(sequence + 3, ":");
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a clickable 24x24 image as a span with an onclick handler, and uses ten sequence
        /// numbers from sequence to sequence + 9. The image URL is resolved through
        /// QlmPortal.GetImagePath with the component's Configuration.
        /// </summary>
        private void RenderIconButton(RenderTreeBuilder builder, int sequence, string title, string imagePath, string altText, Action onClick)
        {
            builder.OpenElement(sequence, "span");
            builder.AddAttribute(sequence + 1, "class", "icon-btn");
            builder.AddAttribute(sequence + 2, "title", title);
            builder.AddAttribute(sequence + 3, "style", "cursor:pointer;");
            // Wraps the parameterless Action as a MouseEventArgs callback, so the click's event
            // data is dropped and the component re-renders after onClick runs.
            builder.AddAttribute(sequence + 4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.OpenElement(sequence + 5, "img");
            builder.AddAttribute(sequence + 6, "src", QlmPortal.GetImagePath(imagePath, Configuration));
            builder.AddAttribute(sequence + 7, "alt", altText);
            builder.AddAttribute(sequence + 8, "width", "24");
            builder.AddAttribute(sequence + 9, "height", "24");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Each field is one form-row div with its own block of sequence numbers. The CSS class of
        /// a validated field is extended by GetFieldCssClass with that field's name, so a field
        /// renamed in validation also needs its name changed here.
        /// </summary>
        private void RenderGeneralTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "general-tab");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "form-row");
            RenderFormLabel(builder, 12, "form-label required", "LayoutItemResource1.Caption", true);
            builder.OpenComponent<DxComboBox<string, string>>(16);
            builder.AddComponentParameter(17, "Data", Products);
            builder.AddComponentParameter(18, "Value", Model.Product);
            builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, OnOrganizationChanged));
            builder.AddComponentParameter(20, "autofocus", "true");
            builder.AddComponentParameter(21, "CssClass", "form-control " + GetFieldCssClass("Product"));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "form-row");
            RenderFormLabel(builder, 32, "form-label required", "LayoutItemResource2.Caption", true);
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "input-with-icons");
            builder.AddAttribute(38, "style", "display:flex; align-items:center; gap:6px;");
            builder.OpenComponent<DxComboBox<string, string>>(39);
            builder.AddComponentParameter(40, "Data", Emails);
            // AllowUserInput lets the user type an address that is not in Emails. Virtual list
            // rendering and auto-search keep a long email list usable.
            builder.AddComponentParameter(41, "AllowUserInput", true);
            builder.AddComponentParameter(42, "ListRenderMode", ListRenderMode.Virtual);
            builder.AddComponentParameter(43, "SearchMode", ListSearchMode.AutoSearch);
            builder.AddComponentParameter(44, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
            builder.AddComponentParameter(45, "CssClass", "form-control " + GetFieldCssClass("Email"));
            builder.AddComponentParameter(46, "style", "flex:1;");
            builder.AddComponentParameter(47, "Value", Model.Email);
            builder.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, SetEmail));
            builder.AddComponentParameter(49, "ValueExpression", (Expression<Func<string>>)(() => Model.Email));
            builder.CloseComponent();
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "icon-group");
            builder.AddAttribute(52, "style", "display:flex; gap:6px;");
            // The three icon buttons start at 53, 63 and 73, ten apart, because each
            // RenderIconButton call uses ten sequence numbers.
            RenderIconButton(builder, 53, "View contact", "/images/user_view_24x24.png", "View contact", ToggleCustomerSelection);
            RenderIconButton(builder, 63, "Refresh", "/images/arrow_circle2_24x24.png", "Refresh", UpdateEmailSelection);
            RenderIconButton(builder, 73, "Create new customer", "/images/plus24x24.png", "Create customer", ShowCreateCustomer);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "form-row");
            RenderFormLabel(builder, 92, "form-label required", "LayoutItemResource3.Caption", true);
            builder.OpenComponent<DxSpinEdit<int>>(96);
            // A minimum of 1 means the spinner cannot go below one license, while floating seats
            // further down allow 0.
            builder.AddComponentParameter(97, "MinValue", 1);
            builder.AddComponentParameter(98, "CssClass", "form-control " + GetFieldCssClass("NumberOfLicenses"));
            builder.AddComponentParameter(99, "Value", Model.NumberOfLicenses);
            builder.AddComponentParameter(100, "ValueChanged", EventCallback.Factory.Create<int>(this, SetNumberOfLicenses));
            builder.AddComponentParameter(101, "ValueExpression", (Expression<Func<int>>)(() => Model.NumberOfLicenses));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "form-row");
            RenderFormLabel(builder, 112, "form-label required", "LayoutItemResource4.Caption", true);
            builder.OpenComponent<DxSpinEdit<int>>(116);
            builder.AddComponentParameter(117, "MinValue", 1);
            builder.AddComponentParameter(118, "CssClass", "form-control " + GetFieldCssClass("NumberOfActivations"));
            builder.AddComponentParameter(119, "Value", Model.NumberOfActivations);
            builder.AddComponentParameter(120, "ValueChanged", EventCallback.Factory.Create<int>(this, SetNumberOfActivations));
            builder.AddComponentParameter(121, "ValueExpression", (Expression<Func<int>>)(() => Model.NumberOfActivations));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", "form-row");
            RenderFormLabel(builder, 132, "form-label", "LayoutItemResource13.Caption", true);
            builder.OpenComponent<DxSpinEdit<int>>(136);
            builder.AddComponentParameter(137, "MinValue", 0);
            builder.AddComponentParameter(138, "Enabled", CanSetFloatingSeats);
            builder.AddComponentParameter(139, "CssClass", "form-control " + GetFieldCssClass("FloatingSeats"));
            builder.AddComponentParameter(140, "Value", Model.FloatingSeats);
            builder.AddComponentParameter(141, "ValueChanged", EventCallback.Factory.Create<int>(this, SetFloatingSeats));
            builder.AddComponentParameter(142, "ValueExpression", (Expression<Func<int>>)(() => Model.FloatingSeats));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(150, "div");
            builder.AddAttribute(151, "class", "form-row");
            RenderFormLabel(builder, 152, "form-label", "LayoutItemResource6.Caption", true);
            // Model stores "no expiry" as -1, and the editor shows it as an empty field: -1
            // becomes null, and NullText is empty. For example, ExpiresInDays 30 shows 30, and -1
            // shows blank. SetExpiresInDays receives the nullable value coming back from the
            // editor.
            int? expiresInDays = Model.ExpiresInDays != -1 ? Model.ExpiresInDays : (int?)null;
            builder.OpenComponent<DxSpinEdit<int?>>(156);
            builder.AddComponentParameter(157, "Value", expiresInDays);
            builder.AddComponentParameter(158, "ValueChanged", EventCallback.Factory.Create<int?>(this, SetExpiresInDays));
            builder.AddComponentParameter(159, "MinValue", (int?)0);
            builder.AddComponentParameter(160, "Enabled", CanSetExpiryDuration);
            builder.AddComponentParameter(161, "CssClass", "form-control " + GetFieldCssClass("ExpiresInDays"));
            builder.AddComponentParameter(162, "NullText", "");
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(170, "div");
            builder.AddAttribute(171, "class", "form-row");
            RenderFormLabel(builder, 172, "form-label", "LayoutItemResource7.Caption", true);
            builder.OpenElement(176, "div");
            builder.AddAttribute(177, "style", "display: flex; gap: 5px; align-items: flex-start;");
            builder.OpenComponent<DxDateEdit<DateTime?>>(178);
            builder.AddComponentParameter(179, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
            builder.AddComponentParameter(180, "Enabled", CanSetExpiryDate);
            builder.AddComponentParameter(181, "CssClass", "form-control " + GetFieldCssClass("ExpiryDate"));
            builder.AddComponentParameter(182, "style", "flex: 1;");
            builder.AddComponentParameter(183, "Date", Model.ExpiryDate);
            builder.AddComponentParameter(184, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, SetExpiryDate));
            builder.AddComponentParameter(185, "DateExpression", (Expression<Func<DateTime?>>)(() => Model.ExpiryDate));
            builder.CloseComponent();
            // The separate clear button uses the same CanSetExpiryDate flag as the date editor, so
            // both are enabled or disabled together.
            builder.OpenComponent<DxButton>(186);
            builder.AddComponentParameter(187, "Text", GetResourceString("dateEditExpiryDateResource1.CalendarProperties.ClearButtonText"));
            builder.AddComponentParameter(188, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, ClearExpiryDate));
            builder.AddComponentParameter(189, "RenderStyle", ButtonRenderStyle.Secondary);
            builder.AddComponentParameter(190, "Enabled", CanSetExpiryDate);
            builder.AddComponentParameter(191, "style", "min-width: 70px;");
            builder.AddComponentParameter(192, "IconCssClass", "dx-icon-clear");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "form-row");
            RenderFormLabel(builder, 202, "form-label", "LayoutItemOrderID.Caption", true);
            builder.OpenComponent<DxTextBox>(206);
            // OnInput mode sends each keystroke to SetOrderId instead of waiting for the box to
            // lose focus.
            builder.AddComponentParameter(207, "BindValueMode", BindValueMode.OnInput);
            builder.AddComponentParameter(208, "CssClass", "form-control");
            builder.AddComponentParameter(209, "Text", Model.OrderId);
            builder.AddComponentParameter(210, "TextChanged", EventCallback.Factory.Create<string>(this, SetOrderId));
            builder.AddComponentParameter(211, "TextExpression", (Expression<Func<string>>)(() => Model.OrderId));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(220, "div");
            builder.AddAttribute(221, "class", "form-row");
            RenderFormLabel(builder, 222, "form-label", "LayoutItemResource8.Caption", true);
            builder.OpenComponent<DxComboBox<string, string>>(226);
            builder.AddComponentParameter(227, "Data", LicenseModels);
            builder.AddComponentParameter(228, "CssClass", "form-control " + GetFieldCssClass("LicenseModel"));
            builder.AddComponentParameter(229, "Value", Model.LicenseModel);
            builder.AddComponentParameter(230, "ValueChanged", EventCallback.Factory.Create<string>(this, SetLicenseModel));
            builder.AddComponentParameter(231, "ValueExpression", (Expression<Func<string>>)(() => Model.LicenseModel));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(240, "div");
            builder.AddAttribute(241, "class", "form-row");
            RenderFormLabel(builder, 242, "form-label", "pcSelectCustomerOrganization.Caption", true);
            builder.OpenComponent<DxComboBox<string, string>>(246);
            builder.AddComponentParameter(247, "Data", Organizations);
            builder.AddComponentParameter(248, "CssClass", "form-control");
            builder.AddComponentParameter(249, "ListRenderMode", ListRenderMode.Virtual);
            builder.AddComponentParameter(250, "SearchMode", ListSearchMode.AutoSearch);
            builder.AddComponentParameter(251, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
            builder.AddComponentParameter(252, "Value", Model.Organization);
            builder.AddComponentParameter(253, "ValueChanged", EventCallback.Factory.Create<string>(this, SetOrganization));
            builder.AddComponentParameter(254, "ValueExpression", (Expression<Func<string>>)(() => Model.Organization));
            builder.CloseComponent();
            builder.CloseElement();

            // The user-group row is added only when _userGroupVisible is true. Its sequence
            // numbers 260 to 272 are not used by any other row, so showing or hiding it does not
            // disturb how the rows after it are matched.
            if (_userGroupVisible)
            {
                builder.OpenElement(260, "div");
                builder.AddAttribute(261, "class", "form-row");
                RenderFormLabel(builder, 262, "form-label", "LayoutItemCreateAffiliate.Caption", true);
                builder.OpenComponent<DxComboBox<string, string>>(266);
                builder.AddComponentParameter(267, "Data", UserGroups);
                builder.AddComponentParameter(268, "ReadOnly", _userGroupReadOnly);
                builder.AddComponentParameter(269, "CssClass", "form-control");
                builder.AddComponentParameter(270, "Value", Model.UserGroup);
                builder.AddComponentParameter(271, "ValueChanged", EventCallback.Factory.Create<string>(this, SetUserGroup));
                builder.AddComponentParameter(272, "ValueExpression", (Expression<Func<string>>)(() => Model.UserGroup));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(280, "div");
            builder.AddAttribute(281, "class", "form-row");
            RenderFormLabel(builder, 282, "form-label", "chkMaintenancePlanResource1.Text", true);
            builder.OpenElement(286, "div");
            builder.AddAttribute(287, "class", "maintenance-plan-row");
            builder.OpenComponent<DxCheckBox<bool>>(288);
            builder.AddComponentParameter(289, "Enabled", CanSetMaintenancePlan);
            builder.AddComponentParameter(290, "CssClass", "maintenance-checkbox");
            builder.AddComponentParameter(291, "Checked", Model.EnableMaintenancePlan);
            builder.AddComponentParameter(292, "CheckedChanged", EventCallback.Factory.Create<bool>(this, SetEnableMaintenancePlan));
            builder.AddComponentParameter(293, "CheckedExpression", (Expression<Func<bool>>)(() => Model.EnableMaintenancePlan));
            builder.CloseComponent();
            builder.OpenComponent<DxDateEdit<DateTime?>>(294);
            // The date editor is usable only when the maintenance checkbox is ticked and
            // CanSetMaintenancePlan allows changes. Unticking the checkbox disables the date but
            // leaves MaintenancePlanDate unchanged in Model.
            builder.AddComponentParameter(295, "Enabled", Model.EnableMaintenancePlan && CanSetMaintenancePlan);
            builder.AddComponentParameter(296, "CssClass", "form-control maintenance-date");
            builder.AddComponentParameter(297, "Date", Model.MaintenancePlanDate);
            builder.AddComponentParameter(298, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, SetMaintenancePlanDate));
            builder.AddComponentParameter(299, "DateExpression", (Expression<Func<DateTime?>>)(() => Model.MaintenancePlanDate));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderFeaturesTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "features-tab");
            // An empty FeaturesList renders a localized "no features" paragraph instead of the
            // list.
            if (FeaturesList.Count > 0)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "features-list");
                foreach (FeatureItem feature in FeaturesList)
                {
                    // A new context object is created for each feature so that its checkbox
                    // callback and label fragment refer to that feature and not to the loop
                    // variable. The same sequence numbers 4 to 11 are reused in every iteration,
                    // and with no key set, Blazor matches the items by position.
                    FeatureCheckboxContext checkboxContext = new FeatureCheckboxContext();
                    checkboxContext.owner = this;
                    checkboxContext.feature = feature;
                    builder.OpenElement(4, "div");
                    // Adds the "selected" class when the feature is chosen. Otherwise an empty
                    // string is appended, which leaves a trailing space in the class list.
                    builder.AddAttribute(5, "class", "feature-item " + (feature.IsSelected ? "selected" : ""));
                    builder.OpenComponent<DxCheckBox<bool>>(6);
                    builder.AddComponentParameter(7, "Checked", feature.IsSelected);
                    builder.AddComponentParameter(8, "CheckedChanged", EventCallback.Factory.Create<bool>(this, checkboxContext.SetFeatureSelected));
                    builder.AddComponentParameter(9, "Enabled", CanSetFeatures);
                    builder.AddComponentParameter(10, "CssClass", "feature-checkbox");
                    builder.AddComponentParameter(11, "ChildContent", (RenderFragment)checkboxContext.RenderFeatureName);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(12, "p");
                builder.AddContent(13, GetResourceString("Message.NoFeaturesAvailable"));
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps a full-width DxMemo that sends every keystroke through setText. It uses ten
        /// sequence numbers, from sequence to sequence + 9. textExpression tells the editor which
        /// Model property it is bound to.
        /// </summary>
        private void RenderMemoTab(RenderTreeBuilder builder, int sequence, string cssClass, string text, Action<string> setText, Expression<Func<string>> textExpression)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", cssClass);
            builder.OpenComponent<DxMemo>(sequence + 2);
            builder.AddComponentParameter(sequence + 3, "BindValueMode", BindValueMode.OnInput);
            builder.AddComponentParameter(sequence + 4, "Rows", 20);
            builder.AddComponentParameter(sequence + 5, "CssClass", "large-memo-field");
            builder.AddComponentParameter(sequence + 6, "style", "width: 100%; height: 500px;");
            builder.AddComponentParameter(sequence + 7, "Text", text);
            builder.AddComponentParameter(sequence + 8, "TextChanged", EventCallback.Factory.Create<string>(this, setText));
            builder.AddComponentParameter(sequence + 9, "TextExpression", textExpression);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderAdvancedTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "advanced-tab");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "form-row");
            RenderFormLabel(builder, 4, "form-label", "lblEngineVersionResource1.Caption", false);
            builder.OpenComponent<DxComboBox<string, string>>(8);
            builder.AddComponentParameter(9, "Data", EngineVersions);
            builder.AddComponentParameter(10, "Value", EngineVersion);
            // EngineVersion supplies the shown value, and a selection is passed to
            // SetCustomerName.
            builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, SetCustomerName));
            builder.AddComponentParameter(12, "CssClass", "form-control");
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "form-row");
            RenderFormLabel(builder, 22, "form-label", "lblGenericResource1.Caption", false);
            builder.OpenComponent<DxCheckBox<bool>>(26);
            builder.AddComponentParameter(27, "Enabled", CanSetGenericLicense);
            builder.AddComponentParameter(28, "CssClass", "form-checkbox");
            builder.AddComponentParameter(29, "Checked", Model.IsGenericLicense);
            builder.AddComponentParameter(30, "CheckedChanged", EventCallback.Factory.Create<bool>(this, SetIsGenericLicense));
            builder.AddComponentParameter(31, "CheckedExpression", (Expression<Func<bool>>)(() => Model.IsGenericLicense));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Shows product properties in a multi-select grid, with a read-only memo below it for the
        /// description of the selected property.
        /// </summary>
        private void RenderPropertiesTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "product-properties-tab");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "product-properties-content");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "grid-container-wrapper qlm-grid-root");
            builder.OpenComponent<DxGrid>(6);
            builder.AddComponentParameter(7, "Data", ProductPropertiesList);
            builder.AddComponentParameter(8, "CssClass", "product-properties-grid");
            builder.AddComponentParameter(9, "ShowFilterRow", true);
            builder.AddComponentParameter(10, "FilterMenuButtonDisplayMode", GridFilterMenuButtonDisplayMode.Always);
            builder.AddComponentParameter(11, "ShowGroupPanel", true);
            builder.AddComponentParameter(12, "PagerVisible", false);
            builder.AddComponentParameter(13, "VirtualScrollingEnabled", true);
            builder.AddComponentParameter(14, "VerticalScrollBarMode", ScrollBarMode.Auto);
            builder.AddComponentParameter(15, "style", "height: 300px;");
            // GetProductEditMode decides how the grid edits rows. The value column's edit template
            // below is used when a row enters edit mode.
            builder.AddComponentParameter(16, "EditMode", GetProductEditMode());
            // Rows are identified by PropertyId, so selection and editing follow that key rather
            // than the row's position.
            builder.AddComponentParameter(17, "KeyFieldName", "PropertyId");
            builder.AddComponentParameter(18, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddComponentParameter(19, "SelectedDataItems", SelectedProductProperties);
            // Selected rows are held in SelectedProductProperties and replaced through
            // SetSelectedProductProperties each time the user changes the selection.
            builder.AddComponentParameter(20, "SelectedDataItemsChanged", EventCallback.Factory.Create<IReadOnlyList<object>>(this, SetSelectedProductProperties));
            builder.AddComponentParameter(21, "Columns", (RenderFragment)RenderPropertyColumns);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "description-section");
            RenderFormLabel(builder, 32, "description-label", "PropMemo1Resource1.Caption", true);
            builder.OpenComponent<DxMemo>(36);
            builder.AddComponentParameter(37, "Rows", 5);
            builder.AddComponentParameter(38, "CssClass", "description-memo");
            builder.AddComponentParameter(39, "ReadOnly", true);
            builder.AddComponentParameter(40, "Text", SelectedPropertyDescription);
            builder.AddComponentParameter(41, "TextChanged", EventCallback.Factory.Create<string>(this, SetSelectedPropertyDescription));
            builder.AddComponentParameter(42, "TextExpression", (Expression<Func<string>>)(() => SelectedPropertyDescription));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Defines four columns whose widths add up to 100 percent (25, 25, 30, 20). Each cell
        /// template creates a small context object that holds the grid's cell context, and usually
        /// the component too, and returns one of its render methods as the cell fragment.
        /// </summary>
        private void RenderPropertyColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxGridDataColumn>(0);
            builder.AddComponentParameter(1, "FieldName", "Category");
            builder.AddComponentParameter(2, "Caption", GetResourceString("colCategory.Caption"));
            builder.AddComponentParameter(3, "Width", "25%");
            builder.AddComponentParameter(4, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(cellContext =>
            {
                CategoryCellContext categoryCell = new CategoryCellContext();
                categoryCell.owner = this;
                categoryCell.cellContext = cellContext;
                return categoryCell.RenderCategoryCell;
            }));
            builder.CloseComponent();

            builder.OpenComponent<DxGridDataColumn>(10);
            builder.AddComponentParameter(11, "FieldName", "Name");
            builder.AddComponentParameter(12, "Caption", GetResourceString("colName.Caption"));
            builder.AddComponentParameter(13, "Width", "25%");
            builder.AddComponentParameter(14, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(cellContext =>
            {
                NameCellContext nameCell = new NameCellContext();
                nameCell.owner = this;
                nameCell.cellContext = cellContext;
                return nameCell.RenderPropertyNameCell;
            }));
            builder.CloseComponent();

            builder.OpenComponent<DxGridDataColumn>(20);
            builder.AddComponentParameter(21, "FieldName", "Value");
            builder.AddComponentParameter(22, "Caption", GetResourceString("colValue.Caption"));
            builder.AddComponentParameter(23, "Width", "30%");
            // The value column's display context gets only the cell context and no reference to
            // the component, unlike the other column templates.
            builder.AddComponentParameter(24, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(cellContext =>
            {
                PropertyValueCellContext valueCell = new PropertyValueCellContext();
                valueCell.cellContext = cellContext;
                return valueCell.RenderPropertyValueCell;
            }));
            // The edit template gets both the component and the grid's edit context, so the editor
            // it builds can work with the row being edited.
            builder.AddComponentParameter(25, "CellEditTemplate", (RenderFragment<GridDataColumnCellEditTemplateContext>)(editContext =>
            {
                EditTemplateClosure valueEditor = new EditTemplateClosure();
                valueEditor.Owner = this;
                valueEditor.EditContext = editContext;
                return valueEditor.BuildEditTemplate;
            }));
            builder.CloseComponent();

            builder.OpenComponent<DxGridDataColumn>(30);
            builder.AddComponentParameter(31, "FieldName", "ExpiryDate");
            builder.AddComponentParameter(32, "Caption", GetResourceString("colExpiryDate.Caption"));
            builder.AddComponentParameter(33, "Width", "20%");
            builder.AddComponentParameter(34, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(cellContext =>
            {
                DisplayTemplateClosure expiryCell = new DisplayTemplateClosure();
                expiryCell.Owner = this;
                expiryCell.DisplayContext = cellContext;
                return expiryCell.BuildDisplayTemplate;
            }));
            // The expiry column pairs a generic display template with its own date editor context.
            // Both receive the component as well as the grid context.
            builder.AddComponentParameter(35, "CellEditTemplate", (RenderFragment<GridDataColumnCellEditTemplateContext>)(editContext =>
            {
                ExpiryDateCellEditContext expiryEditor = new ExpiryDateCellEditContext();
                expiryEditor.owner = this;
                expiryEditor.cellContext = editContext;
                return expiryEditor.RenderExpiryDateEditor;
            }));
            builder.CloseComponent();
        }
    }
}
