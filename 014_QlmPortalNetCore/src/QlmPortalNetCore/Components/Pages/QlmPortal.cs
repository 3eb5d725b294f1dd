/*
 * Renders the license portal page into a Blazor render tree by hand: a header with logo, title,
 * language picker and user menu, then a tab strip whose selected index chooses one of three
 * bodies, then every dialog and popup the page can show. Local helper functions cover the repeated
 * parts (scoped elements, ribbon buttons, loading panels, popups), and each takes a base sequence
 * number and uses fixed offsets from it. The page's own state drives the markup: permission flags
 * decide which ribbon buttons appear, show flags and selected records decide which dialogs exist,
 * and each dialog's callbacks are bound back to page methods through EventCallback.Factory.
 */
using System.Text.Json.Serialization;
using QlmLicenseLib;
using QlmPortalNetCore.Components.Shared;
using QlmPortalNetCore.Models;
using QlmPortalNetCore.Services;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Claims;
using System.Text.Json;

namespace QlmPortalNetCore.Components.Pages
{
    /// <summary>
    /// License portal page with license, customer and analytics tabs, ribbon commands and dialogs.
    /// </summary>
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Blazor's diff matches frames by sequence number, so every call site uses a fixed
        /// literal. Gaps between blocks leave each helper room for its offsets, and a loop body
        /// reuses the same numbers on each pass. The method opens and closes elements in strict
        /// pairs; a missing CloseElement or CloseComponent would nest the rest of the page inside
        /// the wrong parent.
        /// </summary>
        private void RenderPortal(RenderTreeBuilder builder)
        {
            // Every element the page styles gets this valueless attribute so that the page's
            // scoped CSS rules match it. Components such as DevExpress controls are given a
            // CssClass instead.
            const string scope = "b-jw8ss7ice5";
            // Emitted as raw markup, so the scope attribute has to be written into the string
            // itself for the separator style to apply.
            const string separator = "<div class=\"ribbon-separator\" b-jw8ss7ice5></div>";

            // Uses three sequence slots, sequence through sequence+2, so the next call site must
            // start at least three higher. Call 93 uses 93 to 95, and the next starts at 96. It
            // leaves the element open; the caller must close it.
            void OpenScoped(int sequence, string tag, string cssClass)
            {
                builder.OpenElement(sequence, tag);
                builder.AddAttribute(sequence + 1, "class", cssClass);
                builder.AddAttribute(sequence + 2, scope);
            }

            // Uses six slots, sequence through sequence+5. The label is looked up through
            // GetResourceString by key, and the caller's template becomes ChildContent, which is
            // how each button gets its own icon markup.
            void AddRibbonButton(int sequence, string textKey, EventCallback<MouseEventArgs> click, RenderFragment<RenderFragment> content)
            {
                builder.OpenComponent<DxButton>(sequence);
                builder.AddComponentParameter(sequence + 1, "CssClass", "ribbon-btn");
                builder.AddComponentParameter(sequence + 2, "Text", GetResourceString(textKey));
                builder.AddComponentParameter(sequence + 3, "RenderStyle", ButtonRenderStyle.Primary);
                builder.AddComponentParameter(sequence + 4, "Click", click);
                builder.AddAttribute(sequence + 5, "ChildContent", content);
                builder.CloseComponent();
            }

            // Wraps a grid or page fragment so that the overlay shows while work is pending.
            void AddLoadingPanel(int sequence, RenderFragment content)
            {
                builder.OpenComponent<DxLoadingPanel>(sequence);
                // The overlay is shown only while an activation is pending and no popup is open,
                // so it never covers a dialog the user is working in.
                builder.AddComponentParameter(sequence + 1, "Visible", IsActivationPending && !IsAnyPopupOpen);
                builder.AddAttribute(sequence + 2, "ChildContent", content);
                builder.CloseComponent();
            }

            // Uses ten slots, sequence through sequence+9. The popup closes on Escape, has a close
            // button and can be dragged. The plain Action<bool> is wrapped in an EventCallback
            // bound to this page, so the page re-renders after the popup reports a visibility
            // change.
            void AddPopup(int sequence, string headerText, string width, string bodyCssClass, bool visible, Action<bool> visibleChanged, RenderFragment<IPopupElementInfo> body)
            {
                builder.OpenComponent<DxPopup>(sequence);
                builder.AddComponentParameter(sequence + 1, "HeaderText", headerText);
                builder.AddComponentParameter(sequence + 2, "Width", width);
                builder.AddComponentParameter(sequence + 3, "CloseOnEscape", true);
                builder.AddComponentParameter(sequence + 4, "ShowCloseButton", true);
                builder.AddComponentParameter(sequence + 5, "AllowDrag", true);
                builder.AddComponentParameter(sequence + 6, "BodyCssClass", bodyCssClass);
                builder.AddComponentParameter(sequence + 7, "Visible", visible);
                builder.AddComponentParameter(sequence + 8, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visibleChanged));
                builder.AddAttribute(sequence + 9, "BodyContentTemplate", body);
                builder.CloseComponent();
            }

            // Uses twelve slots, sequence through sequence+11: call 2708 covers 2708 to 2719.
            // Width is max-content, held between 600px and 90vw, and height is capped at 700px, so
            // a wide filter tree stays on screen. Unlike AddPopup it sets no AllowDrag.
            void AddFilterPopup(int sequence, string headerText, bool visible, Action<bool> visibleChanged, RenderFragment<IPopupElementInfo> body)
            {
                builder.OpenComponent<DxPopup>(sequence);
                builder.AddComponentParameter(sequence + 1, "HeaderText", headerText);
                builder.AddComponentParameter(sequence + 2, "Width", "max-content");
                builder.AddComponentParameter(sequence + 3, "MinWidth", "600px");
                builder.AddComponentParameter(sequence + 4, "MaxWidth", "90vw");
                builder.AddComponentParameter(sequence + 5, "MaxHeight", "700px");
                builder.AddComponentParameter(sequence + 6, "CloseOnEscape", true);
                builder.AddComponentParameter(sequence + 7, "ShowCloseButton", true);
                builder.AddComponentParameter(sequence + 8, "BodyCssClass", "filter-builder-popup-body");
                builder.AddComponentParameter(sequence + 9, "Visible", visible);
                builder.AddComponentParameter(sequence + 10, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visibleChanged));
                builder.AddAttribute(sequence + 11, "BodyContentTemplate", body);
                builder.CloseComponent();
            }

            // Root container; it stays open through all three tab bodies and is closed only after
            // them, before the dialogs.
            OpenScoped(10, "div", "qlmportal-root");

            // Header with logo, title, language selector and user menu
            OpenScoped(13, "header", "qlmportal-header");
            // The left part of the header holds the logo image and the localized portal title.
            OpenScoped(16, "div", "hdr-left");
            // The image is built inline rather than with OpenScoped because it needs src and alt
            // before its class. It still gets the scope attribute so the hdr-logo rule applies.
            builder.OpenElement(19, "img");
            builder.AddAttribute(20, "src", GetLogoUrl());
            builder.AddAttribute(21, "alt", "QLM");
            builder.AddAttribute(22, "class", "hdr-logo");
            builder.AddAttribute(23, scope);
            builder.CloseElement();
            OpenScoped(25, "span", "hdr-title");
            builder.AddContent(28, GetResourceString("lblQlmPortalResource1.Text"));
            builder.CloseElement();
            builder.CloseElement();

            OpenScoped(30, "div", "hdr-right");
            // The language selector shows CurrentLanguage, offers the strings in ActivationKeys,
            // and passes a new choice to ChangeLanguage2.
            builder.OpenComponent<DxComboBox<string, string>>(33);
            builder.AddComponentParameter(34, "Value", CurrentLanguage);
            builder.AddComponentParameter(35, "Data", ActivationKeys);
            builder.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<string>(this, ChangeLanguage2));
            builder.AddComponentParameter(37, "CssClass", "lang-select");
            builder.AddAttribute(38, "style", "width:80px");
            builder.CloseComponent();

            // The user menu is a dropdown whose items come from BuildSettingsMenu and whose button
            // face comes from BuildUserDisplay.
            builder.OpenComponent<DxDropDownButton>(40);
            builder.AddComponentParameter(41, "SplitButton", "false");
            builder.AddComponentParameter(42, "CssClass", "user-dd");
            builder.AddComponentParameter(43, "RenderStyle", ButtonRenderStyle.Primary);
            builder.AddAttribute(44, "Items", new RenderFragment(BuildSettingsMenu));
            builder.AddAttribute(60, "ChildContent", new RenderFragment<RenderFragment>(BuildUserDisplay));
            builder.CloseComponent();
            builder.CloseElement();
            // Closes hdr-right and then the header element.
            builder.CloseElement();

            // ActivationCount is both the tab strip's active index and the value the branch below
            // tests, so the visible tab and the body always agree. A tab change goes through
            // SelectTabAsync, which re-renders with the new value. A value other than 0, 1 or 2
            // leaves the body empty.
            builder.OpenComponent<DxTabs>(79);
            builder.AddComponentParameter(80, "CssClass", "qlmportal-tabs");
            builder.AddComponentParameter(81, "ActiveTabIndex", ActivationCount);
            builder.AddComponentParameter(82, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, SelectTabAsync));
            builder.AddAttribute(83, "ChildContent", new RenderFragment(BuildRibbonTabs));
            builder.CloseComponent();

            // Index 0 shows the licenses tab: a ribbon, a collapsible filter sidebar and the
            // license grid.
            if (ActivationCount == 0)
            {
                // Licenses tab
                OpenScoped(93, "div", "licenses-layout");
                OpenScoped(96, "section", "license-ribbon");
                OpenScoped(99, "div", "ribbon-group");

                // Each command appears only when its permission flag is true. The blocks are
                // spaced 20 apart, so a hidden button leaves its sequence range unused rather than
                // shifting the ones after it.
                if (CanCreateLicense)
                    AddRibbonButton(102, "RibbonButtonItemResource1.Text", EventCallback.Factory.Create<MouseEventArgs>(this, BeginCreateLicense), BuildAddRibbonButton);
                if (CanActivateLicense)
                    AddRibbonButton(122, "RibbonButtonItemResource2.Text", EventCallback.Factory.Create<MouseEventArgs>(this, LoadLicensesAsync), BuildUploadRibbonButton);
                if (CanDeactivateLicense)
                    AddRibbonButton(142, "RibbonButtonItemResource3.Text", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshLicensesAsync2), BuildRefreshRibbonButton);
                if (CanEditLicense)
                    AddRibbonButton(162, "RibbonButtonItemResource4.Text", EventCallback.Factory.Create<MouseEventArgs>(this, BeginEditLicense), BuildEditRibbonButton);
                if (CanDeleteLicense)
                    AddRibbonButton(182, "RibbonButtonItemResource5.Text", EventCallback.Factory.Create<MouseEventArgs>(this, BeginDeleteLicense), BuildDeleteRibbonButton);
                if (CanRenewSubscription)
                    AddRibbonButton(202, "ribbonButtonRenewSubscription.Text", EventCallback.Factory.Create<MouseEventArgs>(this, BeginExtendExpiry), BuildRenewSubscriptionRibbonButton);

                // The refresh command has no permission check and is always shown.
                AddRibbonButton(222, "RibbonButtonItemResource10.Text", EventCallback.Factory.Create<MouseEventArgs>(this, ProcessQueueAsync), BuildArrowCircleRibbonButton);

                // The export dropdown and the separator after it appear together, only when
                // CanExport is true. The menu items come from BuildRibbonDropDownMenu and the face
                // from BuildSaveRibbonButton.
                if (CanExport)
                {
                    builder.OpenComponent<DxDropDownButton>(242);
                    builder.AddComponentParameter(243, "CssClass", "ribbon-btn");
                    builder.AddComponentParameter(244, "Text", GetResourceString("RibbonDropDownButtonItemResource5.Text"));
                    builder.AddComponentParameter(245, "RenderStyle", ButtonRenderStyle.Primary);
                    builder.AddComponentParameter(246, "IconCssClass", "dx-icon-export");
                    builder.AddAttribute(247, "Items", new RenderFragment(BuildRibbonDropDownMenu));
                    builder.AddAttribute(267, "ChildContent", new RenderFragment<RenderFragment>(BuildSaveRibbonButton));
                    builder.CloseComponent();
                    builder.AddMarkupContent(280, separator);
                }
                // As with export, the send-mail button and its separator appear or vanish as a
                // pair.
                if (CanSendEmail)
                {
                    AddRibbonButton(281, "ribbonButtonSendMail.Text", EventCallback.Factory.Create<MouseEventArgs>(this, BeginSendMail), BuildSendMailRibbonButton);
                    builder.AddMarkupContent(301, separator);
                }

                // The session and restore-layout commands are always present and end the ribbon
                // with a separator.
                AddRibbonButton(302, "RibbonButtonItemResource6.Text", EventCallback.Factory.Create<MouseEventArgs>(this, InitializeSessionAsync), BuildWindowSettingsRibbonButton);
                AddRibbonButton(323, "RibbonButtonItemRestoreCustLayout.Text", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyRestoreLayout), BuildRestoreLayoutRibbonButton);
                builder.AddMarkupContent(343, separator);
                // Closes ribbon-group and then license-ribbon.
                builder.CloseElement();
                builder.CloseElement();

                OpenScoped(345, "section", "licenses-content");
                builder.OpenElement(348, "aside");
                builder.AddAttribute(349, "class", "licenses-sidebar");
                // The sidebar width comes from SidebarWidth in pixels: 250 gives "width: 250px;".
                // The resizer below changes that value.
                builder.AddAttribute(350, "style", "width: " + SidebarWidth.ToString() + "px;");
                builder.AddAttribute(351, scope);

                // Each entry in GridRows renders as one collapsible sidebar group.
                foreach (var group in GridRows)
                {
                    // A new handler is made on each pass, so each header's click delegate is bound
                    // to its own group. Sharing one object across passes would make every header
                    // act on the last group.
                    var groupHandler = new FilterApplier();
                    groupHandler.Page = this;
                    groupHandler.Filter = group;

                    OpenScoped(352, "div", "sb-group");
                    builder.OpenElement(355, "div");
                    builder.AddAttribute(356, "class", "sb-header");
                    builder.AddAttribute<MouseEventArgs>(357, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, groupHandler.ApplyFilter));
                    builder.AddAttribute(358, scope);
                    OpenScoped(359, "span", "triangle");
                    // Cast to MarkupString so the character entity is rendered as a glyph rather
                    // than escaped text. One entity marks a collapsed group, the other an expanded
                    // one.
                    builder.AddContent(362, (MarkupString)(groupHandler.Filter.Collapsed ? "&#9656;" : "&#9662;"));
                    builder.CloseElement();
                    builder.AddContent(364, groupHandler.Filter.Title);
                    builder.CloseElement();

                    // A collapsed group renders no list at all, so its items are absent from the
                    // DOM, not just hidden.
                    if (!groupHandler.Filter.Collapsed)
                    {
                        builder.OpenElement(365, "ul");
                        builder.AddAttribute(366, scope);
                        foreach (var item in groupHandler.Filter.Items)
                        {
                            // One loader per item, for the same reason as the group handler. Owner
                            // links the item back to its group's handler.
                            var itemHandler = new FilterKeyLoader();
                            itemHandler.Owner = groupHandler;
                            itemHandler.Filter = item;

                            builder.OpenElement(367, "li");
                            // The item whose FilterKey equals CustomerCountry is marked active.
                            // When no key matches, every item gets an empty class.
                            builder.AddAttribute(368, "class", CustomerCountry == itemHandler.Filter.FilterKey ? "active" : "");
                            builder.AddAttribute<MouseEventArgs>(369, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, itemHandler.LoadByFilterKeyAsync));
                            builder.AddAttribute(370, scope);
                            // The icon is emitted only when IconPath is non-empty; otherwise the
                            // item shows only its name.
                            if (!string.IsNullOrEmpty(itemHandler.Filter.IconPath))
                            {
                                builder.OpenElement(371, "img");
                                builder.AddAttribute(372, "src", itemHandler.Filter.IconPath);
                                // Adds alt with no text value.
                                builder.AddAttribute(373, "alt");
                                builder.AddAttribute(374, "class", "sidebar-icon");
                                builder.AddAttribute(375, scope);
                                builder.CloseElement();
                            }
                            OpenScoped(376, "span", "item-name");
                            builder.AddContent(379, itemHandler.Filter.DisplayName);
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }

                // The resizer strip starts a sidebar resize on mouse down through
                // StartSidebarResize.
                builder.OpenElement(380, "div");
                builder.AddAttribute(381, "class", "sidebar-resizer");
                builder.AddAttribute<MouseEventArgs>(382, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, StartSidebarResize));
                builder.AddAttribute(383, scope);
                builder.CloseElement();
                // Closes the resizer div and then the aside.
                builder.CloseElement();

                OpenScoped(385, "main", "licenses-grid");
                // While IsChartLoading is true, a banner above the grid reports how many rows are
                // in LicenseData, for example "All 1200 records loaded for grouping. Pagination
                // disabled."
                if (IsChartLoading)
                {
                    OpenScoped(388, "div", "grouping-info");
                    builder.AddMarkupContent(391, "<span class=\"info-icon\" b-jw8ss7ice5>?</span> All ");
                    builder.AddContent(392, LicenseData.Count);
                    builder.AddMarkupContent(393, " records loaded for grouping. Pagination disabled.");
                    builder.CloseElement();
                }
                // The license grid comes from BuildLicenseGrid, wrapped in the shared loading
                // overlay.
                AddLoadingPanel(394, BuildLicenseGrid);
                builder.CloseElement();
                // Closes licenses-grid and licenses-content; the next line closes licenses-layout.
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (ActivationCount == 1)
            {
                // Customers tab
                OpenScoped(830, "div", "licenses-layout");
                // Index 1 shows the customers tab. It reuses the licenses layout classes but has
                // no sidebar.
                OpenScoped(833, "section", "license-ribbon");
                OpenScoped(836, "div", "ribbon-group");

                if (CanCreateCustomer)
                    AddRibbonButton(839, "RibbonButtonItemResource8.Text", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCreateCustomer), CreateAddButtonTemplate);
                // The edit button is gated by the same CanCreateCustomer flag as the create
                // button.
                if (CanCreateCustomer)
                    AddRibbonButton(859, "RibbonButtonItemEditCustomer.Text", EventCallback.Factory.Create<MouseEventArgs>(this, BeginEditSelectedCustomer), CreateEditButtonTemplate);
                // Delete has its own flag, CanDeleteCustomer.
                if (CanDeleteCustomer)
                    AddRibbonButton(879, "RibbonButtonItemResource9.Text", EventCallback.Factory.Create<MouseEventArgs>(this, BeginDeleteSelectedCustomer), CreateDeleteButtonTemplate);

                builder.AddMarkupContent(899, separator);
                // The organizations button has no permission check and sits between two
                // separators.
                AddRibbonButton(900, "RibbonButtonOrganizations.Text", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleOrganizations), CreateOrganizationsButtonTemplate);
                builder.AddMarkupContent(920, separator);
                // Refresh reloads through LoadDataAsync. The column chooser and restore-layout
                // buttons that follow are always shown.
                AddRibbonButton(921, "RibbonButtonItemResource10.Text", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDataAsync), CreateArrowCircleButtonTemplate);
                AddRibbonButton(942, "RibbonButtonItemCustomerCustomize.Text", EventCallback.Factory.Create<MouseEventArgs>(this, OpenColumnChooser), CreateCustomizeButtonTemplate);
                AddRibbonButton(963, "RibbonButtonItemRestoreCustLayout.Text", EventCallback.Factory.Create<MouseEventArgs>(this, HideRestoreCustomers), CreateRestoreLayoutButtonTemplate);
                builder.AddMarkupContent(983, separator);
                builder.CloseElement();
                builder.CloseElement();

                // The inline style sets a single grid column, because this tab has no sidebar to
                // leave room for.
                builder.OpenElement(985, "section");
                builder.AddAttribute(986, "class", "licenses-content");
                builder.AddAttribute(987, "style", "grid-template-columns: 1fr;");
                builder.AddAttribute(988, scope);
                OpenScoped(989, "main", "licenses-grid");
                // The customer grid comes from RenderCustomerGrid inside the same loading overlay
                // as the license grid.
                AddLoadingPanel(992, RenderCustomerGrid);
                builder.CloseElement();
                // Closes licenses-content and then licenses-layout.
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (ActivationCount == 2)
            {
                // Analytics tab
                OpenScoped(1202, "div", "licenses-layout");
                // Index 2 shows analytics: a single-column content area with no ribbon and no
                // sidebar.
                builder.OpenElement(1205, "section");
                builder.AddAttribute(1206, "class", "licenses-content");
                builder.AddAttribute(1207, "style", "grid-template-columns: 1fr;");
                builder.AddAttribute(1208, scope);
                OpenScoped(1209, "main", "licenses-grid");
                OpenScoped(1212, "div", "analytics-container");
                // The analytics content comes from RenderAnalyticsPage, wrapped in the loading
                // overlay.
                AddLoadingPanel(1215, RenderAnalyticsPage);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                // Four closes match the layout, section, main and analytics-container opens.
                builder.CloseElement();
            }
            // Closes the root div. Every dialog below is a sibling after the page layout, whatever
            // tab is active.
            builder.CloseElement();

            // Dialogs
            if (ShowCreateLicense)
            {
                // Built only while ShowCreateLicense is true, so the dialog starts fresh each time
                // it opens. New keys go to ProcessActivationKeysAsync and errors to
                // LogMessageAsync.
                builder.OpenComponent<QlmCreateLicenseControl>(2465);
                builder.AddComponentParameter(2466, "IsVisible", ShowCreateLicense);
                builder.AddComponentParameter(2467, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetShowCreateLicense));
                builder.AddComponentParameter(2468, "LicenseKeysCreated", EventCallback.Factory.Create<List<string>>(this, ProcessActivationKeysAsync));
                builder.AddComponentParameter(2469, "OnError", EventCallback.Factory.Create<string>(this, LogMessageAsync));
                builder.CloseComponent();
            }
            // Requires a selected license as well as the flag, so the edit dialog never receives a
            // null LicenseToEdit. Update results are sent to the page's notify and report
            // handlers.
            if (ShowEditLicense && SelectedLicenseToEdit != null)
            {
                builder.OpenComponent<QlmEditLicenseControl>(2470);
                builder.AddComponentParameter(2471, "IsVisible", ShowEditLicense);
                builder.AddComponentParameter(2472, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetFooterVisibleAsync));
                builder.AddComponentParameter(2473, "LicenseToEdit", SelectedLicenseToEdit);
                builder.AddComponentParameter(2474, "OnLicenseUpdated", EventCallback.Factory.Create(this, SaveSettingsAsync3));
                builder.AddComponentParameter(2475, "OnUpdateSuccess", EventCallback.Factory.Create<string>(this, NotifyAsync));
                builder.AddComponentParameter(2476, "OnUpdateError", EventCallback.Factory.Create<string>(this, ReportAsync));
                builder.CloseComponent();
            }
            // Needs both the show flag and a non-null SelectedLicenseToActivate. Success and error
            // messages go to ShowSuccessAsync and ShowErrorAsync2.
            if (ShowActivateLicense && SelectedLicenseToActivate != null)
            {
                builder.OpenComponent<QlmActivateControl>(2477);
                builder.AddComponentParameter(2478, "IsVisible", ShowActivateLicense);
                builder.AddComponentParameter(2479, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetSidebarVisibleAsync));
                builder.AddComponentParameter(2480, "SelectedLicense", SelectedLicenseToActivate);
                builder.AddComponentParameter(2481, "OnActivated", EventCallback.Factory.Create(this, ConfirmDeleteAsync));
                builder.AddComponentParameter(2482, "OnActivationSuccess", EventCallback.Factory.Create<string>(this, ShowSuccessAsync));
                builder.AddComponentParameter(2483, "OnActivationError", EventCallback.Factory.Create<string>(this, ShowErrorAsync2));
                builder.CloseComponent();
            }
            // Only the license is null-checked; the activation log is passed as
            // _selectedActivationLogInDetail holds it.
            if (ShowDeactivateLicense && SelectedLicenseToDeactivate != null)
            {
                builder.OpenComponent<QlmDeactivateControl>(2484);
                builder.AddComponentParameter(2485, "IsVisible", ShowDeactivateLicense);
                builder.AddComponentParameter(2486, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetMenuVisibleAsync));
                builder.AddComponentParameter(2487, "SelectedLicense", SelectedLicenseToDeactivate);
                builder.AddComponentParameter(2488, "SelectedActivationLog", _selectedActivationLogInDetail);
                builder.AddComponentParameter(2489, "OnDeactivated", EventCallback.Factory.Create(this, RefreshPageAsync));
                builder.AddComponentParameter(2490, "OnDeactivationSuccess", EventCallback.Factory.Create<string>(this, ShowWarningAsync));
                builder.AddComponentParameter(2491, "OnDeactivationError", EventCallback.Factory.Create<string>(this, ShowInfoAsync));
                builder.CloseComponent();
            }
            if (ShowDeleteLicense && SelectedLicenseToDelete != null)
            {
                // The license delete confirmation is a plain popup with a localized header, 500px
                // wide, whose body comes from RenderDeleteLicensePopup.
                AddPopup(2492, GetResourceString("pcConfirmResource1.HeaderText"), "500px", "delete-confirmation-popup-body", ShowDeleteLicense, SetShowDeleteLicense, RenderDeleteLicensePopup);
            }
            if (ShowEditLicenseDetails && SelectedActivationLogToEdit != null)
            {
                // Shown only when an activation log row is selected for editing. After an update,
                // the page reloads through ReloadDataAsync.
                builder.OpenComponent<QlmEditLicenseDetails>(2537);
                builder.AddComponentParameter(2538, "IsVisible", ShowEditLicenseDetails);
                builder.AddComponentParameter(2539, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetDetailsVisibleAsync));
                builder.AddComponentParameter(2540, "ActivationLogToEdit", SelectedActivationLogToEdit);
                builder.AddComponentParameter(2541, "OnLicenseDetailsUpdated", EventCallback.Factory.Create(this, ReloadDataAsync));
                builder.AddComponentParameter(2542, "OnUpdateSuccess", EventCallback.Factory.Create<string>(this, SaveAsync));
                builder.AddComponentParameter(2543, "OnUpdateError", EventCallback.Factory.Create<string>(this, ProcessAsync));
                builder.CloseComponent();
            }
            if (ShowExtendExpiry && SelectedLicenseToExtend != null)
            {
                // Renewal needs a selected license; the dialog reports renewal, success and error
                // through three callbacks.
                builder.OpenComponent<QlmRenewSubscription>(2544);
                builder.AddComponentParameter(2545, "IsVisible", ShowExtendExpiry);
                builder.AddComponentParameter(2546, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetToolbarVisibleAsync));
                builder.AddComponentParameter(2547, "SelectedLicense", SelectedLicenseToExtend);
                builder.AddComponentParameter(2548, "OnSubscriptionRenewed", EventCallback.Factory.Create(this, ExportLicensesAsync));
                builder.AddComponentParameter(2549, "OnRenewSuccess", EventCallback.Factory.Create<string>(this, RefreshAsync));
                builder.AddComponentParameter(2550, "OnRenewError", EventCallback.Factory.Create<string>(this, HandleRenewErrorAsync));
                builder.CloseComponent();
            }
            if (ShowSendMail)
            {
                builder.OpenComponent<QlmSendMail>(2551);
                builder.AddComponentParameter(2552, "IsVisible", ShowSendMail);
                builder.AddComponentParameter(2553, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetHeaderVisibleAsync));
                // Null when SelectedDataItems is null, and an empty list when nothing is selected.
                // Cast throws InvalidCastException if any selected item is not a LicenseRecord.
                List<LicenseInfoService.LicenseRecord> selectedLicenses = SelectedDataItems?.Cast<LicenseInfoService.LicenseRecord>().ToList();
                builder.AddComponentParameter(2554, "SelectedLicenses", selectedLicenses);
                builder.AddComponentParameter(2555, "OnMailSent", EventCallback.Factory.Create(this, ValidateLicenseAsync));
                builder.CloseComponent();
            }
            if (ShowOptions)
            {
                // The options dialog calls RefreshSettingsAsync when the user changes options.
                builder.OpenComponent<QlmPortalOptionsControl>(2556);
                builder.AddComponentParameter(2557, "IsVisible", ShowOptions);
                builder.AddComponentParameter(2558, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetVisibilityAsync2));
                builder.AddComponentParameter(2559, "OnOptionsChanged", EventCallback.Factory.Create(this, RefreshSettingsAsync));
                builder.CloseComponent();
            }

            // The error and success popups are always in the tree, and only their Visible flags
            // change. Error takes sequences 2560 to 2569; success starts at 2586.
            AddPopup(2560, "Error", "500px", "error-popup-body", ShowErrorPopup, SetShowErrorPopup, RenderErrorPopup);
            AddPopup(2586, "Success", "500px", "success-popup-body", ShowSuccessPopup, SetShowSuccessPopup, RenderSuccessPopup);

            if (ShowRestoreLayout)
            {
                // Restores the license layout; confirmation goes to SaveLayoutAsync.
                builder.OpenComponent<QlmRestoreLayout>(2611);
                builder.AddComponentParameter(2612, "IsVisible", ShowRestoreLayout);
                builder.AddComponentParameter(2613, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetSidebarVisibilityAsync));
                builder.AddComponentParameter(2614, "OnRestoreConfirmed", EventCallback.Factory.Create(this, SaveLayoutAsync));
                builder.CloseComponent();
            }
            if (ShowCreateCustomer)
            {
                // Customer creation reports through three callbacks: a created message, an error
                // message and a CreateCustomerResult for HandleCreateResultAsync.
                builder.OpenComponent<QlmCreateCustomerControl>(2615);
                builder.AddComponentParameter(2616, "IsVisible", ShowCreateCustomer);
                builder.AddComponentParameter(2617, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetShowCreateCustomer));
                builder.AddComponentParameter(2618, "OnCustomerCreated", EventCallback.Factory.Create<string>(this, NotifyCustomerCreatedAsync));
                builder.AddComponentParameter(2619, "OnCreateError", EventCallback.Factory.Create<string>(this, ShowErrorAsync));
                builder.AddComponentParameter(2620, "OnCreateResult", EventCallback.Factory.Create<CreateCustomerResult>(this, HandleCreateResultAsync));
                builder.CloseComponent();
            }
            // Needs a selected customer, so the edit dialog never receives a null CustomerToEdit.
            // A successful update refreshes the list through RefreshCustomersAsync.
            if (ShowEditCustomer && SelectedCustomerToEdit != null)
            {
                builder.OpenComponent<QlmEditCustomerControl>(2621);
                builder.AddComponentParameter(2622, "IsVisible", ShowEditCustomer);
                builder.AddComponentParameter(2623, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetShowEditCustomer));
                builder.AddComponentParameter(2624, "CustomerToEdit", SelectedCustomerToEdit);
                builder.AddComponentParameter(2625, "OnCustomerUpdated", EventCallback.Factory.Create(this, RefreshCustomersAsync));
                builder.CloseComponent();
            }
            if (ShowDeleteCustomer && SelectedCustomerToDelete != null)
            {
                // The customer delete confirmation is 400px wide, narrower than the license one,
                // and shares the localized confirm header.
                AddPopup(2626, GetResourceString("pcConfirmResource1.HeaderText"), "400px", "delete-confirmation-popup-body", ShowDeleteCustomer, SetShowDeleteCustomer, RenderDeleteCustomerPopup);
            }
            if (IsCustomerGridBusy)
            {
                // IsCustomerGridBusy both gates this popup and sets its visibility; closing it
                // goes through SetConfirmDeleteVisible.
                AddPopup(2661, "Confirm Delete", "500px", "delete-confirmation-popup-body", IsCustomerGridBusy, SetConfirmDeleteVisible, RenderYesNoConfirmPopup);
            }
            if (ShowChangePassword)
            {
                // The change-password dialog routes its success and error messages to separate
                // page handlers.
                builder.OpenComponent<QlmChangePassword>(2696);
                builder.AddComponentParameter(2697, "IsVisible", ShowChangePassword);
                builder.AddComponentParameter(2698, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetBusyIndicatorAsync));
                builder.AddComponentParameter(2699, "OnSuccess", EventCallback.Factory.Create<string>(this, ShowMessageAsync));
                builder.AddComponentParameter(2700, "OnError", EventCallback.Factory.Create<string>(this, ShowNotificationAsync));
                builder.CloseComponent();
            }
            if (ShowOrganizations)
            {
                builder.OpenComponent<QlmOrganizationsControl>(2701);
                builder.AddComponentParameter(2702, "IsVisible", ShowOrganizations);
                builder.AddComponentParameter(2703, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetVisibilityAsync));
                builder.CloseComponent();
            }
            if (ShowRestoreCustomersLayout)
            {
                // A second QlmRestoreLayout instance for the customers grid. It has its own
                // sequence range and flag, so it never shares state with the license one at 2611.
                builder.OpenComponent<QlmRestoreLayout>(2704);
                builder.AddComponentParameter(2705, "IsVisible", ShowRestoreCustomersLayout);
                builder.AddComponentParameter(2706, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, SetDeleteDialogVisibleAsync));
                builder.AddComponentParameter(2707, "OnRestoreConfirmed", EventCallback.Factory.Create(this, SaveCustomersAsync));
                builder.CloseComponent();
            }
            if (ShowLicenseFilterBuilder)
            {
                // The advanced filter popups are built only while their flags are true. The
                // license popup uses 2708 to 2719 and the customer popup starts at 2755.
                AddFilterPopup(2708, "Advanced Filter - Licenses", ShowLicenseFilterBuilder, SetShowLicenseFilterBuilder, RenderLicenseFilterBuilder);
            }
            if (ShowCustomerFilterBuilder)
            {
                AddFilterPopup(2755, "Advanced Filter - Customers", ShowCustomerFilterBuilder, SetShowCustomerFilterBuilder, RenderFilterBuilderContent);
            }
            if (ShowLicenseInfoPopup && SelectedLicenseForInfo != null)
            {
                // Requires SelectedLicenseForInfo, since RenderLicenseInfoContent renders details
                // of that license.
                AddPopup(2802, "License Information", "500px", "license-info-popup-body", ShowLicenseInfoPopup, SetShowLicenseInfoPopup, RenderLicenseInfoContent);
            }
            if (ShowAbout)
            {
                // The About popup is the last element; it is 400px wide and closes through
                // SetShowAbout.
                AddPopup(2921, "About", "400px", "about-popup-body", ShowAbout, SetShowAbout, RenderAboutContent);
            }
        }
    }
}
