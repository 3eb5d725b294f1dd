/*
 * Builds parts of the QlmPortal page's ribbon and user header with Blazor's RenderTreeBuilder.
 * There are two kinds of builder. Methods that take a RenderTreeBuilder write frames straight into
 * the caller's tree: the settings menu items, the ribbon tabs and the ribbon drop-down items.
 * Methods that return a RenderFragment hand back a delegate that writes its frames later, when
 * Blazor renders the template holding it. Captions come from GetResourceString and icon paths from
 * ResolveImagePath, both at render time. Menu items bind their Click parameter to handlers on this
 * component, and each ribbon button draws an icon followed by a caption span.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        /// <summary>
        /// Passes newLang, null included, straight to ChangeLanguage and adds no handling of its
        /// own.
        /// </summary>
        private void ChangeLanguage2(string? newLang)
        {
            ChangeLanguage(newLang);
        }

        /// <summary>
        /// Writes four DxDropDownButtonItem components into the builder it is given, so the caller
        /// must invoke it while its builder is positioned inside the drop-down's item content.
        /// Items appear in the order they are written here: options, change password, about, sign
        /// out.
        /// </summary>
        private void BuildSettingsMenu(RenderTreeBuilder __builder3)
        {
            
            // The first argument of each call is the frame's sequence number. Blazor's diff
            // matches frames across renders by it, so each call site keeps a fixed number, and
            // here they rise from 45 to 59 with none reused. Renumbering or duplicating them can
            // make the diff rebuild items instead of updating them.
            __builder3.OpenComponent<DxDropDownButtonItem>(45);
            // The caption is fetched on every render rather than cached, so the item shows
            // whatever GetResourceString returns at that moment. TypeCheck only pins the
            // argument's static type to System.String and passes the value through unchanged.
            __builder3.AddComponentParameter(46, "Text", 
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("settingsMenuItem.Text")));
            // EventCallback.Factory.Create binds BeginOptions with this component as the receiver.
            // After the handler completes, Blazor re-renders this component without any explicit
            // StateHasChanged call here.
            __builder3.AddComponentParameter(47, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, BeginOptions)));
            __builder3.CloseComponent();
            // This whitespace is emitted as raw markup between items and holds no elements. It
            // only reproduces spacing in the rendered HTML.
            __builder3.AddMarkupContent(48, "\r\n                    ");
            __builder3.OpenComponent<DxDropDownButtonItem>(49);
            __builder3.AddComponentParameter(50, "Text", 
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("changePasswordMenuItem.Text")));
            // OpenChangePassword is bound the same way as BeginOptions, so this component
            // re-renders after it runs.
            __builder3.AddComponentParameter(51, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OpenChangePassword)));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(52, "\r\n                        ");
            __builder3.OpenComponent<DxDropDownButtonItem>(53);
            __builder3.AddComponentParameter(54, "Text", 
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("aboutMenuItem.Text")));
            // Clicking the about item calls ShowAboutDialog on this component.
            __builder3.AddComponentParameter(55, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowAboutDialog)));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(56, "\r\n                    ");
            __builder3.OpenComponent<DxDropDownButtonItem>(57);
            __builder3.AddComponentParameter(58, "Text", 
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("signoutMenuItem.Text")));
            // LogoutAsync2 is bound the same way as the other items. For an asynchronous handler,
            // the re-render that follows waits for the returned task.
            __builder3.AddComponentParameter(59, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, LogoutAsync2)));
            __builder3.CloseComponent();
            
        }
        /// <summary>
        /// Returns a delegate instead of writing frames at once, so GetAvatarText and
        /// GetCurrentUserName run each time the fragment is rendered, not when this method is
        /// called. The context argument is not read.
        /// </summary>
        private RenderFragment BuildUserDisplay(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                // The resulting markup is a user-display div containing an avatar div with its
                // text span, then a display-name span, then a chevron SVG. Each OpenElement pairs
                // with a later CloseElement, and a missing close would nest everything that
                // follows inside this div.
                __builder3.OpenElement(61, "div");
                __builder3.AddAttribute(62, "class", "user-display");
                // The bare b- attribute lets this component's scoped CSS match the element. Any
                // element written without it will not pick up the user-display, user-avatar or
                // related rules.
                __builder3.AddAttribute(63, "b-jw8ss7ice5");
                __builder3.OpenElement(64, "div");
                __builder3.AddAttribute(65, "class", "user-avatar");
                __builder3.AddAttribute(66, "b-jw8ss7ice5");
                __builder3.OpenElement(67, "span");
                __builder3.AddAttribute(68, "class", "user-avatar-text");
                __builder3.AddAttribute(69, "b-jw8ss7ice5");
                // AddContent with a string adds a text node, so characters such as angle brackets
                // in the avatar text are shown literally rather than parsed as HTML.
                __builder3.AddContent(70, GetAvatarText());
                __builder3.CloseElement();
                // These two closes end the avatar span and then the avatar div, so the name span
                // that follows sits beside the avatar inside user-display.
                __builder3.CloseElement();
                __builder3.AddMarkupContent(71, "\r\n                        ");
                __builder3.OpenElement(72, "span");
                __builder3.AddAttribute(73, "class", "user-display-name");
                __builder3.AddAttribute(74, "b-jw8ss7ice5");
                // The user name is also added as text, not markup, so it is encoded the same way
                // as the avatar text.
                __builder3.AddContent(75, GetCurrentUserName());
                __builder3.CloseElement();
                __builder3.AddMarkupContent(76, "\r\n                        ");
                // The dropdown arrow is fixed markup inserted raw, and it carries the scope
                // attribute on both svg and path so scoped styles still reach it. The 12 by 12
                // viewBox fits a chevron path from 2.5 to 9.5 across and 4.5 to 8 down.
                __builder3.AddMarkupContent(77, "<svg class=\"user-dropdown-arrow\" width=\"12\" height=\"12\" viewBox=\"0 0 12 12\" fill=\"currentColor\" b-jw8ss7ice5><path d=\"M2.5 4.5L6 8L9.5 4.5\" stroke=\"currentColor\" stroke-width=\"1.5\" fill=\"none\" stroke-linecap=\"round\" stroke-linejoin=\"round\" b-jw8ss7ice5></path></svg>");
                // Closes the outer user-display div opened first in this fragment.
                __builder3.CloseElement();
            };
        }
        /// <summary>
        /// Writes the ribbon's tabs directly into the caller's builder: two DxTab components
        /// always, and a third only when CanViewAnalytics is true. All of them are wrapped in an
        /// element named Tabs.
        /// </summary>
        private void BuildRibbonTabs(RenderTreeBuilder __builder3)
        {
            // OpenElement writes a plain element with this tag name, not a component, and the
            // CloseElement after the tabs ends it.
            __builder3.OpenElement(84, "Tabs");
            __builder3.AddAttribute(85, "b-jw8ss7ice5");
            __builder3.OpenComponent<DxTab>(86);
            __builder3.AddComponentParameter(87, "Text", 
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("RibbonTabResource1.Text")));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(88, "\r\n            ");
            __builder3.OpenComponent<DxTab>(89);
            __builder3.AddComponentParameter(90, "Text", 
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("RibbonTabResource2.Text")));
            __builder3.CloseComponent();
            // When CanViewAnalytics is false, the frames numbered 91 and 92 are simply absent.
            // Because the diff matches by sequence number, flipping the flag from false to true
            // inserts only the third tab and keeps the first two, numbered 86 and 89, as they
            // were.
            if(CanViewAnalytics)
            {
                __builder3.OpenComponent<DxTab>(91);
                __builder3.AddComponentParameter(92, "Text", 
                Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("RibbonTabResource4.Text")));
                __builder3.CloseComponent();
            }
            __builder3.CloseElement();
        }
        /// <summary>
        /// Returns the fragment drawn inside the add button: a ContentTemplate element wrapping a
        /// ribbon-btn-content div that holds the plus icon and its caption. The context parameter
        /// is not used, and the text and image path are resolved each time the fragment renders.
        /// </summary>
        private RenderFragment BuildAddRibbonButton(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                // The outer element uses the tag ContentTemplate and is closed by the last of the
                // three CloseElement calls at the end.
                __builder3.OpenElement(108, "ContentTemplate");
                __builder3.AddAttribute(109, "b-jw8ss7ice5");
                __builder3.OpenElement(110, "div");
                __builder3.AddAttribute(111, "class", "ribbon-btn-content");
                __builder3.AddAttribute(112, "b-jw8ss7ice5");
                __builder3.OpenElement(113, "img");
                // The fixed relative path goes through ResolveImagePath, which produces the src
                // actually emitted. Every ribbon icon in this code is resolved the same way.
                __builder3.AddAttribute(114, "src", ResolveImagePath("/images/plus.png"));
                // Adds alt without a value. An image whose alt is present but empty is treated as
                // decorative, and the caption span that follows carries the label.
                __builder3.AddAttribute(115, "alt");
                __builder3.AddAttribute(116, "class", "ribbon-icon");
                __builder3.AddAttribute(117, "b-jw8ss7ice5");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(118, "\r\n                                    ");
                __builder3.OpenElement(119, "span");
                __builder3.AddAttribute(120, "b-jw8ss7ice5");
                // The caption is a text node inside its own span, looked up under
                // RibbonButtonItemResource1.Text.
                __builder3.AddContent(121, GetResourceString("RibbonButtonItemResource1.Text"));
                __builder3.CloseElement();
                // The first close ends the ribbon-btn-content div and the second ends the
                // ContentTemplate element. The img and span are already closed by then.
                __builder3.CloseElement();
                __builder3.CloseElement();
                
            };
        }
        /// <summary>
        /// Same layout as the add button, with the cloud upload icon and the
        /// RibbonButtonItemResource2.Text caption. Its sequence numbers run from 128 to 141.
        /// </summary>
        private RenderFragment BuildUploadRibbonButton(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                __builder3.OpenElement(128, "ContentTemplate");
                __builder3.AddAttribute(129, "b-jw8ss7ice5");
                __builder3.OpenElement(130, "div");
                __builder3.AddAttribute(131, "class", "ribbon-btn-content");
                __builder3.AddAttribute(132, "b-jw8ss7ice5");
                __builder3.OpenElement(133, "img");
                __builder3.AddAttribute(134, "src", ResolveImagePath("/images/cloud_upload.png"));
                __builder3.AddAttribute(135, "alt");
                __builder3.AddAttribute(136, "class", "ribbon-icon");
                __builder3.AddAttribute(137, "b-jw8ss7ice5");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(138, "\r\n                                    ");
                __builder3.OpenElement(139, "span");
                __builder3.AddAttribute(140, "b-jw8ss7ice5");
                __builder3.AddContent(141, GetResourceString("RibbonButtonItemResource2.Text"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                
            };
        }
        /// <summary>
        /// Same layout, with the cloud refresh icon and the RibbonButtonItemResource3.Text caption,
        /// numbered from 148 to 161.
        /// </summary>
        private RenderFragment BuildRefreshRibbonButton(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                __builder3.OpenElement(148, "ContentTemplate");
                __builder3.AddAttribute(149, "b-jw8ss7ice5");
                __builder3.OpenElement(150, "div");
                __builder3.AddAttribute(151, "class", "ribbon-btn-content");
                __builder3.AddAttribute(152, "b-jw8ss7ice5");
                __builder3.OpenElement(153, "img");
                __builder3.AddAttribute(154, "src", ResolveImagePath("/images/cloud_refresh.png"));
                __builder3.AddAttribute(155, "alt");
                __builder3.AddAttribute(156, "class", "ribbon-icon");
                __builder3.AddAttribute(157, "b-jw8ss7ice5");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(158, "\r\n                                    ");
                __builder3.OpenElement(159, "span");
                __builder3.AddAttribute(160, "b-jw8ss7ice5");
                __builder3.AddContent(161, GetResourceString("RibbonButtonItemResource3.Text"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                
            };
        }
        /// <summary>
        /// Same layout, with the edit icon and the RibbonButtonItemResource4.Text caption, numbered
        /// from 168 to 181. The numbers overlap no other frame in this fragment, which is all the
        /// diff requires.
        /// </summary>
        private RenderFragment BuildEditRibbonButton(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                __builder3.OpenElement(168, "ContentTemplate");
                __builder3.AddAttribute(169, "b-jw8ss7ice5");
                __builder3.OpenElement(170, "div");
                __builder3.AddAttribute(171, "class", "ribbon-btn-content");
                __builder3.AddAttribute(172, "b-jw8ss7ice5");
                __builder3.OpenElement(173, "img");
                __builder3.AddAttribute(174, "src", ResolveImagePath("/images/edit.png"));
                __builder3.AddAttribute(175, "alt");
                __builder3.AddAttribute(176, "class", "ribbon-icon");
                __builder3.AddAttribute(177, "b-jw8ss7ice5");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(178, "\r\n                                    ");
                __builder3.OpenElement(179, "span");
                __builder3.AddAttribute(180, "b-jw8ss7ice5");
                __builder3.AddContent(181, GetResourceString("RibbonButtonItemResource4.Text"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                
            };
        }
        /// <summary>
        /// Same layout, with the delete icon and the RibbonButtonItemResource5.Text caption,
        /// numbered from 188 to 201.
        /// </summary>
        private RenderFragment BuildDeleteRibbonButton(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                __builder3.OpenElement(188, "ContentTemplate");
                __builder3.AddAttribute(189, "b-jw8ss7ice5");
                __builder3.OpenElement(190, "div");
                __builder3.AddAttribute(191, "class", "ribbon-btn-content");
                __builder3.AddAttribute(192, "b-jw8ss7ice5");
                __builder3.OpenElement(193, "img");
                __builder3.AddAttribute(194, "src", ResolveImagePath("/images/delete.png"));
                __builder3.AddAttribute(195, "alt");
                __builder3.AddAttribute(196, "class", "ribbon-icon");
                __builder3.AddAttribute(197, "b-jw8ss7ice5");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(198, "\r\n                                    ");
                __builder3.OpenElement(199, "span");
                __builder3.AddAttribute(200, "b-jw8ss7ice5");
                __builder3.AddContent(201, GetResourceString("RibbonButtonItemResource5.Text"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                
            };
        }
        /// <summary>
        /// Same layout, with the calendar icon and the caption under
        /// ribbonButtonRenewSubscription.Text rather than a numbered RibbonButtonItemResource key.
        /// </summary>
        private RenderFragment BuildRenewSubscriptionRibbonButton(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                __builder3.OpenElement(208, "ContentTemplate");
                __builder3.AddAttribute(209, "b-jw8ss7ice5");
                __builder3.OpenElement(210, "div");
                __builder3.AddAttribute(211, "class", "ribbon-btn-content");
                __builder3.AddAttribute(212, "b-jw8ss7ice5");
                __builder3.OpenElement(213, "img");
                __builder3.AddAttribute(214, "src", ResolveImagePath("/images/calendar_1_new.png"));
                __builder3.AddAttribute(215, "alt");
                __builder3.AddAttribute(216, "class", "ribbon-icon");
                __builder3.AddAttribute(217, "b-jw8ss7ice5");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(218, "\r\n                                    ");
                __builder3.OpenElement(219, "span");
                __builder3.AddAttribute(220, "b-jw8ss7ice5");
                __builder3.AddContent(221, GetResourceString("ribbonButtonRenewSubscription.Text"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                
            };
        }
        /// <summary>
        /// Same layout, with the circular arrow icon and the RibbonButtonItemResource10.Text
        /// caption. Only the whitespace between image and span differs from the other buttons.
        /// </summary>
        private RenderFragment BuildArrowCircleRibbonButton(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                __builder3.OpenElement(228, "ContentTemplate");
                __builder3.AddAttribute(229, "b-jw8ss7ice5");
                __builder3.OpenElement(230, "div");
                __builder3.AddAttribute(231, "class", "ribbon-btn-content");
                __builder3.AddAttribute(232, "b-jw8ss7ice5");
                __builder3.OpenElement(233, "img");
                __builder3.AddAttribute(234, "src", ResolveImagePath("/images/arrow_circle2.png"));
                __builder3.AddAttribute(235, "alt");
                __builder3.AddAttribute(236, "class", "ribbon-icon");
                __builder3.AddAttribute(237, "b-jw8ss7ice5");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(238, "\r\n                                ");
                __builder3.OpenElement(239, "span");
                __builder3.AddAttribute(240, "b-jw8ss7ice5");
                __builder3.AddContent(241, GetResourceString("RibbonButtonItemResource10.Text"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                
            };
        }
        /// <summary>
        /// Writes five DxDropDownButtonItem components into the caller's builder, numbered 248 to
        /// 266. Each item takes its caption from a RibbonDropDownButtonItemResource key and its
        /// Click from a handler on this component. Keys 1, 2, 3, 4 and 6 are used here, and key 5
        /// supplies the caption in BuildSaveRibbonButton.
        /// </summary>
        private void BuildRibbonDropDownMenu(RenderTreeBuilder __builder4)
        {
            __builder4.OpenComponent<DxDropDownButtonItem>(248);
            __builder4.AddComponentParameter(249, "Text", 
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("RibbonDropDownButtonItemResource1.Text")));
            // CheckLicenseAsync3 is bound to this component like every other Click here, so the
            // component re-renders once the handler finishes.
            __builder4.AddComponentParameter(250, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CheckLicenseAsync3)));
            __builder4.CloseComponent();
            __builder4.AddMarkupContent(251, "\r\n                                ");
            __builder4.OpenComponent<DxDropDownButtonItem>(252);
            __builder4.AddComponentParameter(253, "Text", 
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("RibbonDropDownButtonItemResource2.Text")));
            // The second item calls LoadUserProfileAsync when clicked.
            __builder4.AddComponentParameter(254, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, LoadUserProfileAsync)));
            __builder4.CloseComponent();
            __builder4.AddMarkupContent(255, "\r\n                                ");
            __builder4.OpenComponent<DxDropDownButtonItem>(256);
            __builder4.AddComponentParameter(257, "Text", 
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("RibbonDropDownButtonItemResource3.Text")));
            // The third item calls ApplyThemeAsync when clicked.
            __builder4.AddComponentParameter(258, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ApplyThemeAsync)));
            __builder4.CloseComponent();
            __builder4.AddMarkupContent(259, "\r\n                                ");
            __builder4.OpenComponent<DxDropDownButtonItem>(260);
            __builder4.AddComponentParameter(261, "Text", 
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("RibbonDropDownButtonItemResource4.Text")));
            // The fourth item calls NotifyUserAsync when clicked.
            __builder4.AddComponentParameter(262, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, NotifyUserAsync)));
            __builder4.CloseComponent();
            __builder4.AddMarkupContent(263, "\r\n                                ");
            __builder4.OpenComponent<DxDropDownButtonItem>(264);
            __builder4.AddComponentParameter(265, "Text", 
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetResourceString("RibbonDropDownButtonItemResource6.Text")));
            // The fifth and last item uses the resource key numbered 6 and calls
            // ResetFiltersAsync2.
            __builder4.AddComponentParameter(266, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ResetFiltersAsync2)));
            __builder4.CloseComponent();
        }
        /// <summary>
        /// Returns the save button's content. Unlike the other ribbon buttons, its top element is
        /// the ribbon-btn-content div itself with no ContentTemplate wrapper, so it needs only two
        /// closes at the end. It shows the floppy drive icon and the
        /// RibbonDropDownButtonItemResource5.Text caption.
        /// </summary>
        private RenderFragment BuildSaveRibbonButton(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                __builder3.OpenElement(268, "div");
                __builder3.AddAttribute(269, "class", "ribbon-btn-content");
                __builder3.AddAttribute(270, "b-jw8ss7ice5");
                __builder3.OpenElement(271, "img");
                __builder3.AddAttribute(272, "src", ResolveImagePath("/images/floppy_drive.png"));
                __builder3.AddAttribute(273, "alt");
                __builder3.AddAttribute(274, "class", "ribbon-icon");
                __builder3.AddAttribute(275, "b-jw8ss7ice5");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(276, "\r\n                                    ");
                __builder3.OpenElement(277, "span");
                __builder3.AddAttribute(278, "b-jw8ss7ice5");
                __builder3.AddContent(279, GetResourceString("RibbonDropDownButtonItemResource5.Text"));
                __builder3.CloseElement();
                // This single close ends the outer div, since the img and span were closed
                // earlier.
                __builder3.CloseElement();
                
            };
        }
        /// <summary>
        /// Same ContentTemplate layout as the add button, with the outgoing mail icon and the
        /// ribbonButtonSendMail.Text caption. Its sequence numbers run from 287 to 300.
        /// </summary>
        private RenderFragment BuildSendMailRibbonButton(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                __builder3.OpenElement(287, "ContentTemplate");
                __builder3.AddAttribute(288, "b-jw8ss7ice5");
                __builder3.OpenElement(289, "div");
                __builder3.AddAttribute(290, "class", "ribbon-btn-content");
                __builder3.AddAttribute(291, "b-jw8ss7ice5");
                __builder3.OpenElement(292, "img");
                __builder3.AddAttribute(293, "src", ResolveImagePath("/images/mail_out_light.png"));
                __builder3.AddAttribute(294, "alt");
                __builder3.AddAttribute(295, "class", "ribbon-icon");
                __builder3.AddAttribute(296, "b-jw8ss7ice5");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(297, "\r\n                                    ");
                __builder3.OpenElement(298, "span");
                __builder3.AddAttribute(299, "b-jw8ss7ice5");
                __builder3.AddContent(300, GetResourceString("ribbonButtonSendMail.Text"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                
            };
        }
        /// <summary>
        /// Same layout, with the window gear icon and the RibbonButtonItemResource6.Text caption,
        /// numbered from 308 to 321.
        /// </summary>
        private RenderFragment BuildWindowSettingsRibbonButton(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                __builder3.OpenElement(308, "ContentTemplate");
                __builder3.AddAttribute(309, "b-jw8ss7ice5");
                __builder3.OpenElement(310, "div");
                __builder3.AddAttribute(311, "class", "ribbon-btn-content");
                __builder3.AddAttribute(312, "b-jw8ss7ice5");
                __builder3.OpenElement(313, "img");
                __builder3.AddAttribute(314, "src", ResolveImagePath("/images/window_gear.png"));
                __builder3.AddAttribute(315, "alt");
                __builder3.AddAttribute(316, "class", "ribbon-icon");
                __builder3.AddAttribute(317, "b-jw8ss7ice5");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(318, "\r\n                                ");
                __builder3.OpenElement(319, "span");
                __builder3.AddAttribute(320, "b-jw8ss7ice5");
                __builder3.AddContent(321, GetResourceString("RibbonButtonItemResource6.Text"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                
            };
        }
        /// <summary>
        /// Same layout, with the layout icon and the RibbonButtonItemRestoreCustLayout.Text
        /// caption, numbered from 329 to 342. This is the last ribbon button built in this code.
        /// </summary>
        private RenderFragment BuildRestoreLayoutRibbonButton(RenderFragment context)
        {
            return delegate(RenderTreeBuilder __builder3)
            {
                __builder3.OpenElement(329, "ContentTemplate");
                __builder3.AddAttribute(330, "b-jw8ss7ice5");
                __builder3.OpenElement(331, "div");
                __builder3.AddAttribute(332, "class", "ribbon-btn-content");
                __builder3.AddAttribute(333, "b-jw8ss7ice5");
                __builder3.OpenElement(334, "img");
                __builder3.AddAttribute(335, "src", ResolveImagePath("/images/layout.png"));
                __builder3.AddAttribute(336, "alt");
                __builder3.AddAttribute(337, "class", "ribbon-icon");
                __builder3.AddAttribute(338, "b-jw8ss7ice5");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(339, "\r\n                                ");
                __builder3.OpenElement(340, "span");
                __builder3.AddAttribute(341, "b-jw8ss7ice5");
                __builder3.AddContent(342, GetResourceString("RibbonButtonItemRestoreCustLayout.Text"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                
            };
        }
    }
}
