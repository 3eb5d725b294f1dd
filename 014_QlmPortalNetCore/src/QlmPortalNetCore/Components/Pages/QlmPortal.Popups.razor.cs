/*
 * Builds the body content of the portal page's popups as render fragments: confirmations for
 * deleting a license or a customer, error and success messages, a yes/no prompt and the license
 * filter builder. Small setters store visibility and busy flags and captured component references.
 * Each fragment reads component state such as the selected license or customer, the messages and
 * the filter criteria when it renders, so that state must be set before its popup is shown.
 * Buttons use EventCallback with this component as the receiver, so the page re-renders after each
 * handler finishes. The filter builder is keyed on FilterPanelWidth, and SetFilterBuilder receives
 * each new instance.
 */
namespace QlmPortalNetCore.Components.Pages {
    using System;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.JSInterop;
    using QlmPortalNetCore;
    using QlmPortalNetCore.Components;
    using QlmPortalNetCore.Components.Layout;
    using QlmPortalNetCore.Resources;
    using QlmPortalNetCore.Services;
    using DevExpress.Blazor;
    
    
    public partial class QlmPortal : Microsoft.AspNetCore.Components.ComponentBase, System.IAsyncDisposable {
        
        /// <summary>
        /// Flips IsExporting, so true becomes false and false becomes true. Two calls in a row
        /// restore the starting value.
        /// </summary>
        private void ToggleExpanded() {
            IsExporting = (IsExporting == false);
        }
        
        /// <summary>
        /// Assigns IsExporting directly. Unlike ToggleExpanded, calling it again with the same
        /// value leaves the flag unchanged.
        /// </summary>
        private void SetExpanded(bool __value) {
            IsExporting = __value;
        }
        
        /// <summary>
        /// Passes newValue to SetInstallationDateAsync and returns that task as is, so the caller
        /// awaits the same work and sees any exception it throws.
        /// </summary>
        private System.Threading.Tasks.Task ApplyTextAsync(string newValue) {
            return SetInstallationDateAsync(newValue);
        }
        
        /// <summary>
        /// Stores the list reference it is given. Nothing is copied here, so later changes to that
        /// list show through SelectedDataViewItems, and a null argument is stored as null.
        /// </summary>
        private void SetSelectedDataViewItems(System.Collections.Generic.IReadOnlyList<object> __value) {
            SelectedDataViewItems = __value;
        }
        
        /// <summary>
        /// Casts the object to DxGrid before storing it. Any other type throws
        /// InvalidCastException, while null passes through and leaves CustomerGrid null.
        /// </summary>
        private void SetDataGrid(object __value) {
            CustomerGrid = ((DevExpress.Blazor.DxGrid)(__value));
        }
        
        /// <summary>
        /// Stores the visibility value passed in, so whatever raises it can open or close the
        /// create-license view by passing true or false.
        /// </summary>
        private void SetShowCreateLicense(bool visible) {
            ShowCreateLicense = visible;
        }
        
        private void SetShowDeleteLicense(bool __value) {
            ShowDeleteLicense = __value;
        }
        
        /// <summary>
        /// Returns a fragment for the delete-license confirmation: a message naming the selected
        /// key, plus confirm and cancel buttons, all inside a loading panel. The fragment reads
        /// state each time it renders, not when this method is called.
        /// </summary>
        private Microsoft.AspNetCore.Components.RenderFragment RenderDeleteLicensePopup(DevExpress.Blazor.IPopupElementInfo a) {
            return (__builder3) => {
                // The integer given to each builder call is a sequence number. The render tree
                // diff matches frames across renders by these numbers, so within a fragment they
                // must stay fixed and rise in source order. Moving calls without renumbering them
                // can make the diff match the wrong frames.
                __builder3.OpenElement(2502, "div");
                __builder3.AddAttribute(2503, "style", "position: relative; min-height: 150px;");
                // Adds the scoped CSS attribute that ties these elements to the component's
                // isolated styles. Without it the delete-confirmation classes would not pick up
                // those rules.
                __builder3.AddAttribute(2504, "b-jw8ss7ice5");
                __builder3.OpenComponent<DevExpress.Blazor.DxLoadingPanel>(2505);
                // The loading panel shows while IsDeactivated is true. The confirm and cancel
                // buttons below are disabled under the same condition, so neither can be clicked
                // again while the panel covers the dialog.
                __builder3.AddComponentParameter(2506, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsDeactivated));
                __builder3.AddComponentParameter(2507, "IndicatorAreaVisible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.AddComponentParameter(2508, "ApplyBackgroundShading", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                // The message and buttons are the loading panel's ChildContent, so the shading and
                // indicator draw over them rather than beside them.
                __builder3.AddAttribute(2509, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenElement(2510, "div");
                    __builder4.AddAttribute(2511, "class", "delete-confirmation-content");
                    __builder4.AddAttribute(2512, "b-jw8ss7ice5");
                    __builder4.OpenElement(2513, "p");
                    __builder4.AddAttribute(2514, "style", "font-size: 14px; margin-bottom: 20px; line-height: 1.5; white-space: pre-wrap;");
                    __builder4.AddAttribute(2515, "b-jw8ss7ice5");
                    // The resource text is cast to MarkupString, so it is emitted as raw HTML and
                    // any tags in it take effect. Only the activation key is HtmlEncoded before it
                    // replaces {0}. Then the backslash-escaped quotes \' and \" in the text become
                    // plain quotes. For example, "Delete {0}?" with key A<B renders as Delete
                    // <strong>A&lt;B</strong>?. HtmlEncode turns quotes in the key into entities,
                    // so the quote unescaping only changes the resource text.
                    // SelectedLicenseToDelete must be set before this popup renders, because its
                    // ActivationKey is read with no null check.
                    __builder4.AddContent(2516, ((Microsoft.AspNetCore.Components.MarkupString)(GetResourceString("lblConfirmDelete2.Text").Replace("{0}", ("<strong>" + (System.Net.WebUtility.HtmlEncode(SelectedLicenseToDelete.ActivationKey) + "</strong>"))).Replace("\\\'", "\'").Replace("\\\"", "\""))));
                    __builder4.CloseElement();
                    __builder4.AddMarkupContent(2517, "\r\n                        ");
                    __builder4.OpenElement(2518, "div");
                    __builder4.AddAttribute(2519, "class", "delete-confirmation-buttons");
                    __builder4.AddAttribute(2520, "style", "display: flex; gap: 10px; justify-content: center;");
                    __builder4.AddAttribute(2521, "b-jw8ss7ice5");
                    __builder4.OpenComponent<DevExpress.Blazor.DxButton>(2522);
                    // Button captions are resource lookups, so they follow the same localization
                    // as the confirmation text above.
                    __builder4.AddComponentParameter(2523, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GetResourceString("btnConfirmOkResource1.Text")));
                    __builder4.AddComponentParameter(2524, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Primary));
                    // Confirm runs LoadLicensesAsync2. Because this component is the receiver, the
                    // page re-renders after the returned task completes, and IsDeactivated changes
                    // made in the handler then show in the panel and the buttons.
                    __builder4.AddComponentParameter(2525, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => LoadLicensesAsync2())));
                    // Enabled is the negation of IsDeactivated: false while the panel is visible
                    // and true otherwise.
                    __builder4.AddComponentParameter(2526, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsDeactivated == false));
                    __builder4.AddComponentParameter(2527, "CssClass", "delete-confirm-btn");
                    __builder4.AddComponentParameter(2528, "style", "min-width: 80px;");
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(2529, "\r\n                            ");
                    __builder4.OpenComponent<DevExpress.Blazor.DxButton>(2530);
                    __builder4.AddComponentParameter(2531, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GetResourceString("btnConfirmCancelResource1.Text")));
                    __builder4.AddComponentParameter(2532, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Secondary));
                    // Cancel runs CloseDeleteDialog. It is disabled with the confirm button, so a
                    // pending operation cannot be dismissed halfway.
                    __builder4.AddComponentParameter(2533, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => CloseDeleteDialog())));
                    __builder4.AddComponentParameter(2534, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsDeactivated == false));
                    __builder4.AddComponentParameter(2535, "CssClass", "delete-cancel-btn");
                    __builder4.AddComponentParameter(2536, "style", "min-width: 80px;");
                    __builder4.CloseComponent();
                    __builder4.CloseElement();
                    __builder4.CloseElement();
                }));
                // Close calls must mirror the open calls in reverse order: the loading panel
                // component first, then the outer div. A missing or misordered close leaves the
                // render tree unbalanced.
                __builder3.CloseComponent();
                __builder3.CloseElement();
            };
        }
        
        /// <summary>
        /// Stores the error popup's visibility.
        /// </summary>
        private void SetShowErrorPopup(bool __value) {
            ShowErrorPopup = __value;
        }
        
        /// <summary>
        /// Returns a fragment with ErrorMessage in a paragraph and a single Ok button.
        /// </summary>
        private Microsoft.AspNetCore.Components.RenderFragment RenderErrorPopup(DevExpress.Blazor.IPopupElementInfo a) {
            return (__builder3) => {
                __builder3.OpenElement(2570, "div");
                __builder3.AddAttribute(2571, "class", "error-message-content");
                __builder3.AddAttribute(2572, "b-jw8ss7ice5");
                __builder3.OpenElement(2573, "p");
                __builder3.AddAttribute(2574, "b-jw8ss7ice5");
                // ErrorMessage is passed as a plain string, so it is HTML-encoded. Any markup in
                // it shows as literal text, unlike the MarkupString messages in the delete
                // dialogs.
                __builder3.AddContent(2575, ErrorMessage);
                __builder3.CloseElement();
                __builder3.AddMarkupContent(2576, "\r\n            ");
                __builder3.OpenElement(2577, "div");
                __builder3.AddAttribute(2578, "class", "error-popup-footer");
                __builder3.AddAttribute(2579, "b-jw8ss7ice5");
                __builder3.OpenComponent<DevExpress.Blazor.DxButton>(2580);
                // The caption is the fixed text Ok, not a resource lookup, so it does not change
                // with localization.
                __builder3.AddComponentParameter(2581, "Text", "Ok");
                __builder3.AddComponentParameter(2582, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Primary));
                // Ok runs LoadSettingsAsync2, and the page re-renders after that call completes.
                __builder3.AddComponentParameter(2583, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => LoadSettingsAsync2())));
                __builder3.AddComponentParameter(2584, "CssClass", "error-ok-btn");
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
            };
        }
        
        /// <summary>
        /// Stores the success popup's visibility.
        /// </summary>
        private void SetShowSuccessPopup(bool __value) {
            ShowSuccessPopup = __value;
        }
        
        /// <summary>
        /// Mirrors the error popup: SuccessMessage as encoded text and one Ok button.
        /// </summary>
        private Microsoft.AspNetCore.Components.RenderFragment RenderSuccessPopup(DevExpress.Blazor.IPopupElementInfo a) {
            return (__builder3) => {
                __builder3.OpenElement(2596, "div");
                __builder3.AddAttribute(2597, "class", "success-message-content");
                __builder3.AddAttribute(2598, "b-jw8ss7ice5");
                __builder3.OpenElement(2599, "p");
                __builder3.AddAttribute(2600, "b-jw8ss7ice5");
                __builder3.AddContent(2601, SuccessMessage);
                __builder3.CloseElement();
                __builder3.AddMarkupContent(2602, "\r\n            ");
                __builder3.OpenElement(2603, "div");
                __builder3.AddAttribute(2604, "class", "success-popup-footer");
                __builder3.AddAttribute(2605, "b-jw8ss7ice5");
                __builder3.OpenComponent<DevExpress.Blazor.DxButton>(2606);
                __builder3.AddComponentParameter(2607, "Text", "Ok");
                __builder3.AddComponentParameter(2608, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Primary));
                // Ok runs RefreshPortalAsync, so dismissing the success message is tied to that
                // refresh.
                __builder3.AddComponentParameter(2609, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RefreshPortalAsync())));
                __builder3.AddComponentParameter(2610, "CssClass", "success-ok-btn");
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
            };
        }
        
        /// <summary>
        /// Stores the create-customer visibility flag.
        /// </summary>
        private void SetShowCreateCustomer(bool v) {
            ShowCreateCustomer = v;
        }
        
        /// <summary>
        /// Stores the edit-customer visibility flag.
        /// </summary>
        private void SetShowEditCustomer(bool v) {
            ShowEditCustomer = v;
        }
        
        /// <summary>
        /// Stores the delete-customer visibility flag.
        /// </summary>
        private void SetShowDeleteCustomer(bool __value) {
            ShowDeleteCustomer = __value;
        }
        
        /// <summary>
        /// Returns the delete-customer confirmation fragment. It has the same layout as the license
        /// version, but no loading panel and no Enabled bindings, so its buttons stay clickable at
        /// all times.
        /// </summary>
        private Microsoft.AspNetCore.Components.RenderFragment RenderDeleteCustomerPopup(DevExpress.Blazor.IPopupElementInfo a) {
            return (__builder3) => {
                __builder3.OpenElement(2636, "div");
                __builder3.AddAttribute(2637, "class", "delete-confirmation-content");
                __builder3.AddAttribute(2638, "b-jw8ss7ice5");
                __builder3.OpenElement(2639, "p");
                __builder3.AddAttribute(2640, "style", "font-size: 14px; margin-bottom: 20px; line-height: 1.5; white-space: pre-wrap;");
                __builder3.AddAttribute(2641, "b-jw8ss7ice5");
                // Built like the license message, but it uses lblConfirmResource1.Text and puts
                // the HtmlEncoded Email of SelectedCustomerToDelete in bold in place of {0}.
                // SelectedCustomerToDelete is read with no null check, so it must be set before
                // this renders.
                __builder3.AddContent(2642, ((Microsoft.AspNetCore.Components.MarkupString)(GetResourceString("lblConfirmResource1.Text").Replace("{0}", ("<strong>" + (System.Net.WebUtility.HtmlEncode(SelectedCustomerToDelete.Email) + "</strong>"))).Replace("\\\'", "\'").Replace("\\\"", "\""))));
                __builder3.CloseElement();
                __builder3.AddMarkupContent(2643, "\r\n                ");
                __builder3.OpenElement(2644, "div");
                __builder3.AddAttribute(2645, "class", "delete-confirmation-buttons");
                __builder3.AddAttribute(2646, "style", "display: flex; gap: 10px; justify-content: center;");
                __builder3.AddAttribute(2647, "b-jw8ss7ice5");
                __builder3.OpenComponent<DevExpress.Blazor.DxButton>(2648);
                __builder3.AddComponentParameter(2649, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GetResourceString("btnConfirmOkResource1.Text")));
                __builder3.AddComponentParameter(2650, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Primary));
                // Confirm runs LoadCustomersAsync2. Nothing here disables the button while that
                // task runs.
                __builder3.AddComponentParameter(2651, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => LoadCustomersAsync2())));
                __builder3.AddComponentParameter(2652, "CssClass", "delete-confirm-btn");
                __builder3.AddComponentParameter(2653, "style", "min-width: 80px;");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(2654, "\r\n                    ");
                __builder3.OpenComponent<DevExpress.Blazor.DxButton>(2655);
                __builder3.AddComponentParameter(2656, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GetResourceString("btnConfirmCancelResource1.Text")));
                __builder3.AddComponentParameter(2657, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Secondary));
                // Cancel runs ResetDeleteCustomer, not a plain visibility setter, so dismissing
                // also goes through that method.
                __builder3.AddComponentParameter(2658, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ResetDeleteCustomer())));
                __builder3.AddComponentParameter(2659, "CssClass", "delete-cancel-btn");
                __builder3.AddComponentParameter(2660, "style", "min-width: 80px;");
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
            };
        }
        
        /// <summary>
        /// Despite the name, this assigns IsCustomerGridBusy, so whatever binds here drives that
        /// flag directly.
        /// </summary>
        private void SetConfirmDeleteVisible(bool __value) {
            IsCustomerGridBusy = __value;
        }
        
        /// <summary>
        /// Returns a yes/no prompt fragment whose message text is CustomerSearchText.
        /// </summary>
        private Microsoft.AspNetCore.Components.RenderFragment RenderYesNoConfirmPopup(DevExpress.Blazor.IPopupElementInfo a) {
            return (__builder3) => {
                __builder3.OpenElement(2671, "div");
                __builder3.AddAttribute(2672, "class", "delete-confirmation-content");
                __builder3.AddAttribute(2673, "b-jw8ss7ice5");
                __builder3.OpenElement(2674, "p");
                __builder3.AddAttribute(2675, "style", "font-size: 14px; margin-bottom: 20px; line-height: 1.5;");
                __builder3.AddAttribute(2676, "b-jw8ss7ice5");
                // CustomerSearchText is added as encoded text, so any markup in it shows
                // literally.
                __builder3.AddContent(2677, CustomerSearchText);
                __builder3.CloseElement();
                __builder3.AddMarkupContent(2678, "\r\n                ");
                __builder3.OpenElement(2679, "div");
                __builder3.AddAttribute(2680, "class", "delete-confirmation-buttons");
                __builder3.AddAttribute(2681, "style", "display: flex; gap: 10px; justify-content: center;");
                __builder3.AddAttribute(2682, "b-jw8ss7ice5");
                __builder3.OpenComponent<DevExpress.Blazor.DxButton>(2683);
                __builder3.AddComponentParameter(2684, "Text", "Yes");
                __builder3.AddComponentParameter(2685, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Primary));
                // Yes runs ReloadSettingsAsync, and the page re-renders after it completes.
                __builder3.AddComponentParameter(2686, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ReloadSettingsAsync())));
                __builder3.AddComponentParameter(2687, "CssClass", "delete-confirm-btn");
                __builder3.AddComponentParameter(2688, "style", "min-width: 80px;");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(2689, "\r\n                    ");
                __builder3.OpenComponent<DevExpress.Blazor.DxButton>(2690);
                __builder3.AddComponentParameter(2691, "Text", "No");
                __builder3.AddComponentParameter(2692, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Secondary));
                // No runs ResetState.
                __builder3.AddComponentParameter(2693, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ResetState())));
                __builder3.AddComponentParameter(2694, "CssClass", "delete-cancel-btn");
                __builder3.AddComponentParameter(2695, "style", "min-width: 80px;");
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
            };
        }
        
        /// <summary>
        /// Stores the license filter builder's visibility. HideLicenseFilterBuilder sets the same
        /// flag to false.
        /// </summary>
        private void SetShowLicenseFilterBuilder(bool __value) {
            ShowLicenseFilterBuilder = __value;
        }
        
        /// <summary>
        /// Returns the license filter popup body: a DxFilterBuilder bound to
        /// FilterPanelSortCriteria, followed by Apply, Clear and Close buttons.
        /// </summary>
        private Microsoft.AspNetCore.Components.RenderFragment RenderLicenseFilterBuilder(DevExpress.Blazor.IPopupElementInfo a) {
            return (__builder3) => {
                __builder3.OpenElement(2720, "div");
                __builder3.AddAttribute(2721, "class", "filter-builder-content");
                __builder3.AddAttribute(2722, "style", "padding: 20px;");
                __builder3.AddAttribute(2723, "b-jw8ss7ice5");
                __builder3.OpenComponent<DevExpress.Blazor.DxFilterBuilder>(2724);
                // The builder gets FilterPanelSortCriteria on every render, so a change made to
                // that field elsewhere resets what the builder shows.
                __builder3.AddComponentParameter(2725, "FilterCriteria", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Data.Filtering.CriteriaOperator>(FilterPanelSortCriteria));
                // Criteria edited in the builder come back through
                // HandleLicenseFilterBuilderChanged.
                __builder3.AddComponentParameter(2726, "FilterCriteriaChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<DevExpress.Data.Filtering.CriteriaOperator>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DevExpress.Data.Filtering.CriteriaOperator>(this, (HandleLicenseFilterBuilderChanged))));
                __builder3.AddAttribute(2727, "Fields", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    // The builder's field list is whatever GetLicenseFilterFields returns,
                    // rendered as the Fields content.
                    __builder4.AddContent(2728, GetLicenseFilterFields());
                }));
                // Keying on FilterPanelWidth makes the renderer discard and recreate the builder
                // whenever that value changes, not update it in place. Any state held only inside
                // the old instance is lost.
                __builder3.SetKey(FilterPanelWidth);
                // Sends the builder instance to SetFilterBuilder after each render that creates
                // it, including each recreation caused by the key above.
                __builder3.AddComponentReferenceCapture(2729, SetFilterBuilder);
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(2730, "\r\n                \r\n                ");
                __builder3.OpenElement(2731, "div");
                __builder3.AddAttribute(2732, "class", "filter-builder-footer");
                __builder3.AddAttribute(2733, "style", "margin-top: 20px; display: flex; gap: 10px; justify-content: flex-end; border-top: 1px solid rgba(255,255,255,0.06); padding-top: 15px;");
                __builder3.AddAttribute(2734, "b-jw8ss7ice5");
                __builder3.OpenComponent<DevExpress.Blazor.DxButton>(2735);
                __builder3.AddComponentParameter(2736, "Text", "Apply Filter");
                __builder3.AddComponentParameter(2737, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Primary));
                // Apply passes the value that FilterPanelSortCriteria holds at click time. The
                // builder's edits reach it only through the changed callback above.
                __builder3.AddComponentParameter(2738, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ApplyLicenseFilter(FilterPanelSortCriteria))));
                __builder3.AddComponentParameter(2739, "CssClass", "filter-apply-btn");
                __builder3.AddComponentParameter(2740, "style", "min-width: 100px;");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(2741, "\r\n                    ");
                __builder3.OpenComponent<DevExpress.Blazor.DxButton>(2742);
                __builder3.AddComponentParameter(2743, "Text", "Clear");
                __builder3.AddComponentParameter(2744, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Secondary));
                // Clear runs ClearLicenseFilter.
                __builder3.AddComponentParameter(2745, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ClearLicenseFilter())));
                __builder3.AddComponentParameter(2746, "CssClass", "filter-clear-btn");
                __builder3.AddComponentParameter(2747, "style", "min-width: 100px;");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(2748, "\r\n                    ");
                __builder3.OpenComponent<DevExpress.Blazor.DxButton>(2749);
                __builder3.AddComponentParameter(2750, "Text", "Close");
                __builder3.AddComponentParameter(2751, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Secondary));
                // Close only hides the popup through HideLicenseFilterBuilder. It neither applies
                // nor clears the criteria.
                __builder3.AddComponentParameter(2752, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => HideLicenseFilterBuilder())));
                __builder3.AddComponentParameter(2753, "CssClass", "filter-close-btn");
                __builder3.AddComponentParameter(2754, "style", "min-width: 100px;");
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
            };
        }
        
        /// <summary>
        /// Casts the captured reference to DxFilterBuilder. Another type throws
        /// InvalidCastException.
        /// </summary>
        private void SetFilterBuilder(object __value) {
            FilterPanelBuilder = ((DevExpress.Blazor.DxFilterBuilder)(__value));
        }
        
        /// <summary>
        /// Does the same as the Apply button: it passes the current FilterPanelSortCriteria to
        /// ApplyLicenseFilter and returns that task.
        /// </summary>
        private System.Threading.Tasks.Task ApplyFilterAsync2() {
            return ApplyLicenseFilter(FilterPanelSortCriteria);
        }
        
        /// <summary>
        /// Sets ShowLicenseFilterBuilder to false. It does not touch FilterPanelSortCriteria, so
        /// the criteria are still there when the popup is reopened.
        /// </summary>
        private void HideLicenseFilterBuilder() {
            ShowLicenseFilterBuilder = false;
        }
        
        /// <summary>
        /// Stores the customer filter builder's visibility flag.
        /// </summary>
        private void SetShowCustomerFilterBuilder(bool __value) {
            ShowCustomerFilterBuilder = __value;
        }
    }
}
