/*
 * Builds the content of three popups on this page as Blazor RenderFragments written directly
 * against RenderTreeBuilder: a customer filter builder, a license details panel and an about box.
 * It also defines two small data holder classes. Each fragment reads the page's shared state
 * (CustomerFilterCriteria, SelectedLicenseForInfo, IsFilterPanelOpen, AppVersion, the Show* flags)
 * when the popup renders, not when the method is called. Buttons are wired to page handlers
 * through EventCallback.Factory with this as receiver, so the page re-renders after each click.
 * Every element and raw markup chunk carries the PopupCssScope attribute so the page's scoped CSS
 * rules match content built here. ChartDataPoint holds one chart point and derives a nullable
 * display value and a legend label from its fields.
 */
using System;
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using IsUtils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        // Scoped CSS attribute of this page
        private const string PopupCssScope = "b-jw8ss7ice5";

        /// <summary>
        /// The returned lambda runs on every render of the popup, so the criteria and tab index are
        /// read fresh each time. The sequence numbers are fixed literals, unique within this
        /// builder, which lets Blazor's diff match frames between renders. Renumbering them or
        /// reusing one within the same builder would make the diff pair the wrong nodes.
        /// </summary>
        private RenderFragment RenderFilterBuilderContent(IPopupElementInfo popupElement) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "filter-builder-content");
            builder.AddAttribute(2, "style", "padding: 20px;");
            builder.AddAttribute(3, PopupCssScope);
            builder.OpenComponent<DxFilterBuilder>(4);
            // The criteria goes in as a parameter, and edits come back through
            // OnCustomerFilterCriteriaChanged. Together these two parameters form the component's
            // two-way binding, so the page field stays the single source of the current filter.
            builder.AddComponentParameter(5, "FilterCriteria", CustomerFilterCriteria);
            builder.AddComponentParameter(6, "FilterCriteriaChanged", EventCallback.Factory.Create<CriteriaOperator>(this, OnCustomerFilterCriteriaChanged));
            // The filter builder's field list is supplied as a RenderFragment that emits whatever
            // GetCustomerFilterFields returns. That content is produced again each time the
            // builder renders its fields.
            builder.AddAttribute(7, "Fields", (RenderFragment)(fields => fields.AddContent(8, GetCustomerFilterFields())));
            // Keying the filter builder on ActiveTabIndex makes Blazor treat a tab change as a
            // different component. The old builder is discarded and a new one is created, so no
            // internal editor state carries over from one tab to the next.
            builder.SetKey(ActiveTabIndex);
            // After each render, LicenseFilterBuilder is pointed at the live DxFilterBuilder
            // instance. Because of the key above, a tab change replaces this reference with the
            // newly created instance.
            builder.AddComponentReferenceCapture(9, reference => LicenseFilterBuilder = (DxFilterBuilder)reference);
            builder.CloseComponent();
            // This whitespace-only markup keeps the spacing between the builder and the footer
            // that the template layout produced.
            builder.AddMarkupContent(10, "\r\n                \r\n                ");

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "filter-builder-footer");
            builder.AddAttribute(13, "style", "margin-top: 20px; display: flex; gap: 10px; justify-content: flex-end; border-top: 1px solid rgba(255,255,255,0.06); padding-top: 15px;");
            builder.AddAttribute(14, PopupCssScope);

            builder.OpenComponent<DxButton>(15);
            builder.AddComponentParameter(16, "Text", "Apply Filter");
            builder.AddComponentParameter(17, "RenderStyle", ButtonRenderStyle.Primary);
            // Apply hands the criteria currently held by the page to RefreshFilterAsync. It does
            // not close the popup, so the user can keep refining the filter.
            builder.AddComponentParameter(18, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => RefreshFilterAsync(CustomerFilterCriteria)));
            builder.AddComponentParameter(19, "CssClass", "filter-apply-btn");
            builder.AddComponentParameter(20, "style", "min-width: 100px;");
            builder.CloseComponent();
            builder.AddMarkupContent(21, "\r\n                    ");

            builder.OpenComponent<DxButton>(22);
            builder.AddComponentParameter(23, "Text", "Clear");
            builder.AddComponentParameter(24, "RenderStyle", ButtonRenderStyle.Secondary);
            // Clear is delegated entirely to ResetFiltersAsync. Whatever state that resets is
            // shown here on the next render.
            builder.AddComponentParameter(25, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, ResetFiltersAsync));
            builder.AddComponentParameter(26, "CssClass", "filter-clear-btn");
            builder.AddComponentParameter(27, "style", "min-width: 100px;");
            builder.CloseComponent();
            builder.AddMarkupContent(28, "\r\n                    ");

            builder.OpenComponent<DxButton>(29);
            builder.AddComponentParameter(30, "Text", "Close");
            builder.AddComponentParameter(31, "RenderStyle", ButtonRenderStyle.Secondary);
            // Close only flips ShowCustomerFilterBuilder. CustomerFilterCriteria is left as it is,
            // so reopening the popup shows the last criteria.
            builder.AddComponentParameter(32, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCustomerFilterBuilder = false));
            builder.AddComponentParameter(33, "CssClass", "filter-close-btn");
            builder.AddComponentParameter(34, "style", "min-width: 100px;");
            builder.CloseComponent();

            // Frames must close in reverse order of opening: first the footer div, then the outer
            // content div.
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// SelectedLicenseForInfo is dereferenced without a null check throughout, so it must be
        /// set before this popup renders. IsFilterPanelOpen picks which key goes in the headline
        /// row and whether an extra Activation Key row appears below.
        /// </summary>
        private RenderFragment RenderLicenseInfoContent(IPopupElementInfo popupElement) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "license-info-content");
            builder.AddAttribute(2, "style", "padding: 15px;");
            builder.AddAttribute(3, PopupCssScope);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "style", "margin-bottom: 15px; display: flex; align-items: center;");
            builder.AddAttribute(6, PopupCssScope);
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "style", "font-weight: bold; color: rgba(255,255,255,0.9);");
            builder.AddAttribute(9, PopupCssScope);
            // When the filter panel is open, the headline shows the Computer Key and the
            // Activation Key moves to its own row further down. Otherwise the headline shows the
            // Activation Key and that extra row is omitted.
            builder.AddContent(10, IsFilterPanelOpen ? "Computer Key:" : "Activation Key:");
            // A non-breaking space separates the label from the value, because ordinary trailing
            // whitespace would collapse in HTML.
            builder.AddContent(11, "\u00A0");
            builder.CloseElement();
            builder.AddMarkupContent(12, "\r\n                    ");
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "style", "flex: 1; color: #fff; font-family: monospace; font-size: 13px; user-select: text;");
            builder.AddAttribute(15, PopupCssScope);
            // The value span allows text selection, so the key can also be copied by hand
            // alongside the copy button.
            builder.AddContent(16, IsFilterPanelOpen ? SelectedLicenseForInfo.ComputerKey : SelectedLicenseForInfo.ActivationKey);
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n                    ");
            builder.OpenComponent<DxButton>(18);
            builder.AddComponentParameter(19, "RenderStyle", ButtonRenderStyle.Secondary);
            // CopyKeyToClipboardAsync is a page handler. Which key it copies is decided there, not
            // by the IsFilterPanelOpen choice made here.
            builder.AddComponentParameter(20, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, CopyKeyToClipboardAsync));
            builder.AddComponentParameter(21, "Tooltip", "Copy to clipboard");
            builder.AddComponentParameter(22, "style", "min-width: 32px; padding: 4px; margin-left: 8px; background-color: white;");
            // The nested lambda writes to its own builder, so its sequence numbers form a separate
            // range from the outer builder. The context argument is not read. The icon path goes
            // through ResolveImagePath rather than being used as given.
            builder.AddAttribute(23, "ChildContent", (RenderFragment<RenderFragment>)(context => content =>
            {
                content.OpenElement(24, "ContentTemplate");
                content.AddAttribute(25, "Context", "btnContext");
                content.AddAttribute(26, PopupCssScope);
                content.OpenElement(27, "img");
                content.AddAttribute(28, "src", ResolveImagePath("/images/copy.png"));
                content.AddAttribute(29, "alt", "Copy");
                content.AddAttribute(30, "style", "width: 16px; height: 16px;");
                content.AddAttribute(31, PopupCssScope);
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // The divider is raw markup with the scope attribute written out literally. If
            // PopupCssScope ever changes, every markup string in this file has to change with it,
            // or those elements lose the scoped styles.
            builder.AddMarkupContent(32, "\r\n\r\n                \r\n                <div style=\"border-top: 1px solid rgba(255,255,255,0.15); margin-bottom: 15px;\" b-jw8ss7ice5></div>\r\n\r\n                \r\n                ");

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "style", "display: flex; flex-direction: column; gap: 10px;");
            builder.AddAttribute(35, PopupCssScope);

            // This row exists only in the filter-panel mode, where the headline already shows the
            // Computer Key. It keeps the Activation Key visible in both modes.
            if (IsFilterPanelOpen)
            {
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "style", "display: flex; align-items: center;");
                builder.AddAttribute(38, PopupCssScope);
                builder.AddMarkupContent(39, "<span style=\"font-weight: bold; color: rgba(255,255,255,0.9);\" b-jw8ss7ice5>Activation Key:&nbsp;</span>\r\n                            ");
                builder.OpenElement(40, "span");
                builder.AddAttribute(41, "style", "color: rgba(255,255,255,0.85);");
                builder.AddAttribute(42, PopupCssScope);
                builder.AddContent(43, SelectedLicenseForInfo.ActivationKey);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "style", "display: flex; align-items: center;");
            builder.AddAttribute(46, PopupCssScope);
            builder.AddMarkupContent(47, "<span style=\"font-weight: bold; color: rgba(255,255,255,0.9);\" b-jw8ss7ice5>Computer ID:&nbsp;</span>\r\n                            ");
            builder.OpenElement(48, "span");
            builder.AddAttribute(49, "style", "color: rgba(255,255,255,0.85);");
            builder.AddAttribute(50, PopupCssScope);
            builder.AddContent(51, SelectedLicenseForInfo.ComputerId);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(52, "\r\n\r\n                        ");

            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "style", "display: flex; align-items: center;");
            builder.AddAttribute(55, PopupCssScope);
            builder.AddMarkupContent(56, "<span style=\"font-weight: bold; color: rgba(255,255,255,0.9);\" b-jw8ss7ice5>Number of licenses:&nbsp;</span>\r\n                            ");
            builder.OpenElement(57, "span");
            builder.AddAttribute(58, "style", "color: rgba(255,255,255,0.85);");
            builder.AddAttribute(59, PopupCssScope);
            // Casting to object selects the AddContent overload that renders the value through its
            // string form. The same applies to the other numeric fields below.
            builder.AddContent(60, (object)SelectedLicenseForInfo.NumLicenses);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(61, "\r\n\r\n                        ");

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "style", "display: flex; align-items: center;");
            builder.AddAttribute(64, PopupCssScope);
            builder.AddMarkupContent(65, "<span style=\"font-weight: bold; color: rgba(255,255,255,0.9);\" b-jw8ss7ice5>Available licenses:&nbsp;</span>\r\n                            ");
            builder.OpenElement(66, "span");
            builder.AddAttribute(67, "style", "color: rgba(255,255,255,0.85);");
            builder.AddAttribute(68, PopupCssScope);
            builder.AddContent(69, (object)SelectedLicenseForInfo.AvailableLicenses);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(70, "\r\n\r\n                        ");

            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "style", "display: flex; align-items: center;");
            builder.AddAttribute(73, PopupCssScope);
            builder.AddMarkupContent(74, "<span style=\"font-weight: bold; color: rgba(255,255,255,0.9);\" b-jw8ss7ice5>Floating seats:&nbsp;</span>\r\n                            ");
            builder.OpenElement(75, "span");
            builder.AddAttribute(76, "style", "color: rgba(255,255,255,0.85);");
            builder.AddAttribute(77, PopupCssScope);
            builder.AddContent(78, (object)SelectedLicenseForInfo.FloatingSeats);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(79, "\r\n\r\n                        ");

            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "style", "display: flex; align-items: center;");
            builder.AddAttribute(82, PopupCssScope);
            builder.AddMarkupContent(83, "<span style=\"font-weight: bold; color: rgba(255,255,255,0.9);\" b-jw8ss7ice5>Subscription Expiry Date:&nbsp;</span>\r\n                            ");
            builder.OpenElement(84, "span");
            builder.AddAttribute(85, "style", "color: rgba(255,255,255,0.85);");
            builder.AddAttribute(86, PopupCssScope);
            DateTime? expiryDate = SelectedLicenseForInfo.SubscriptionExpiryDate;
            // A date is shown only when it has a value, is not DateTime.MinValue and is later than
            // IsDate.MinAspValue. Any other case, including null, shows DateTime.MinValue in the
            // same format instead of leaving the span empty. The "/" and "tt" in the format follow
            // the current culture's date separator and AM/PM designators.
            string expiryText = expiryDate.HasValue && expiryDate.Value != DateTime.MinValue && expiryDate.Value > IsDate.MinAspValue
                ? expiryDate.Value.ToString("M/d/yyyy h:mm:ss tt")
                : DateTime.MinValue.ToString("M/d/yyyy h:mm:ss tt");
            builder.AddContent(87, expiryText);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(88, "\r\n\r\n                        ");

            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "style", "display: flex; align-items: center;");
            builder.AddAttribute(91, PopupCssScope);
            builder.AddMarkupContent(92, "<span style=\"font-weight: bold; color: rgba(255,255,255,0.9);\" b-jw8ss7ice5>License Model:&nbsp;</span>\r\n                            ");
            builder.OpenElement(93, "span");
            builder.AddAttribute(94, "style", "color: rgba(255,255,255,0.85);");
            builder.AddAttribute(95, PopupCssScope);
            builder.AddContent(96, SelectedLicenseForInfo.LicenseModel);
            builder.CloseElement();
            builder.CloseElement();

            // This closes the column that holds all the detail rows; the footer is opened next, as
            // a sibling of that column.
            builder.CloseElement();
            builder.AddMarkupContent(97, "\r\n\r\n                ");

            builder.OpenElement(98, "div");
            builder.AddAttribute(99, "class", "license-info-footer");
            builder.AddAttribute(100, "style", "margin-top: 15px; padding-top: 12px; border-top: 1px solid rgba(255,255,255,0.06); display: flex; justify-content: flex-end;");
            builder.AddAttribute(101, PopupCssScope);
            builder.OpenComponent<DxButton>(102);
            builder.AddComponentParameter(103, "Text", "Close");
            builder.AddComponentParameter(104, "RenderStyle", ButtonRenderStyle.Primary);
            // Closing goes through CloseLicenseInfoDialog instead of clearing a flag inline, so
            // any cleanup it does happens on each close.
            builder.AddComponentParameter(105, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, CloseLicenseInfoDialog));
            builder.AddComponentParameter(106, "style", "min-width: 80px;");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        };

        private RenderFragment RenderAboutContent(IPopupElementInfo popupElement) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "about-content");
            builder.AddAttribute(2, "style", "padding: 20px; text-align: center;");
            builder.AddAttribute(3, PopupCssScope);
            builder.OpenElement(4, "img");
            builder.AddAttribute(5, "src", ResolveImagePath("/images/qlmportal.png"));
            builder.AddAttribute(6, "alt", "QLM Portal");
            builder.AddAttribute(7, "style", "max-width: 200px; margin-bottom: 20px;");
            builder.AddAttribute(8, PopupCssScope);
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n                ");
            builder.AddMarkupContent(10, "<h3 style=\"margin: 10px 0; color: rgba(255,255,255,0.9);\" b-jw8ss7ice5>QLM Portal</h3>\r\n                ");
            builder.OpenElement(11, "p");
            builder.AddAttribute(12, "style", "margin: 15px 0; color: rgba(255,255,255,0.7);");
            builder.AddAttribute(13, PopupCssScope);
            builder.AddMarkupContent(14, "<strong b-jw8ss7ice5>Version:</strong> ");
            // AppVersion is rendered as text content, so any markup characters in it are encoded
            // rather than interpreted.
            builder.AddContent(15, AppVersion);
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n                ");
            builder.AddMarkupContent(17, "<p style=\"margin: 15px 0; font-size: 12px; color: rgba(255,255,255,0.6);\" b-jw8ss7ice5>\r\n                    © Northwind Labs. All rights reserved.\r\n                </p>\r\n                ");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "style", "margin-top: 20px; padding-top: 15px; border-top: 1px solid rgba(255,255,255,0.06);");
            builder.AddAttribute(20, PopupCssScope);
            builder.OpenComponent<DxButton>(21);
            builder.AddComponentParameter(22, "Text", "Close");
            builder.AddComponentParameter(23, "RenderStyle", ButtonRenderStyle.Primary);
            // Clearing ShowAbout is the only state change. Because the callback targets this
            // component, the page re-renders and the popup hides.
            builder.AddComponentParameter(24, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowAbout = false));
            builder.AddComponentParameter(25, "style", "min-width: 100px;");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// A plain pair of string properties, each starting as an empty string rather than null.
        /// </summary>
        private class ActivationEntry
        {
            public string LicenseModels
            {
                get
                {
                    return this.licenseModels;
                }
                set
                {
                    this.licenseModels = value;
                }
            }

            public string InstallationDate
            {
                get
                {
                    return this.installationDate;
                }
                set
                {
                    this.installationDate = value;
                }
            }

            // Fields
            private string licenseModels = string.Empty;
            private string installationDate = string.Empty;
        }

        public partial class ChartDataPoint
        {
            /// <summary>
            /// Every property reads and writes its backing field directly. The derived values are
            /// computed in DisplayValue and LegendLabel, further down.
            /// </summary>
            public string Label
            {
                get
                {
                    return this.label;
                }
                set
                {
                    this.label = value;
                }
            }

            public int Value
            {
                get
                {
                    return this.intValue;
                }
                set
                {
                    this.intValue = value;
                }
            }

            public double DoubleValue
            {
                get
                {
                    return this.doubleValue;
                }
                set
                {
                    this.doubleValue = value;
                }
            }

            public double PercentValue
            {
                get
                {
                    return this.percentValue;
                }
                set
                {
                    this.percentValue = value;
                }
            }

            public string Category
            {
                get
                {
                    return this.category;
                }
                set
                {
                    this.category = value;
                }
            }

            public string Color
            {
                get
                {
                    return this.color;
                }
                set
                {
                    this.color = value;
                }
            }

            public int DaysInstalled
            {
                get
                {
                    return this.daysInstalled;
                }
                set
                {
                    this.daysInstalled = value;
                }
            }

            public int DaysUsed
            {
                get
                {
                    return this.daysUsed;
                }
                set
                {
                    this.daysUsed = value;
                }
            }

            /// <summary>
            /// Returns PercentValue unless it equals the value read from
            /// BlobArrayReader.GetDouble(2), in which case it returns null. This lets a consumer of
            /// DisplayValue treat that one value as having nothing to show.
            /// </summary>
            public double? DisplayValue
            {
                get
                {
                    if (this.PercentValue != global::BlobArrayReader.GetDouble(2))
                        return this.PercentValue;
                    return default(double?);
                }
            }

            public string LegendLabel
            {
                get
                {
                    // Combines the integer Value and the Label. For example, Value 12 with Label
                    // "Trial" gives "12: Trial". DoubleValue and PercentValue are not used here.
                    return $"{this.Value}: {this.Label}";
                }
            }

            // Fields
            private string label = string.Empty;
            private int intValue;
            private double doubleValue;
            private double percentValue;
            /// <summary>
            /// Category has no initializer and so starts as null, unlike label and color, which
            /// start as empty strings.
            /// </summary>
            private string category;
            private string color = string.Empty;
            private int daysInstalled;
            private int daysUsed;
        }
    }
}
