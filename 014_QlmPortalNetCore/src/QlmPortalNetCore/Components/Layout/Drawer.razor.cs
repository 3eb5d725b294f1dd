/*
 * Lays out a sidebar with two nested DevExpress DxDrawer components that share the same width,
 * header, body and footer fragments. The outer one overlaps the page and carries the extra
 * "mobile" class; the inner one shrinks the page content and wraps the caller's DrawerTarget.
 * Their open states are opposites, both driven by the "toggledSidebar" query parameter, so exactly
 * one panel is open at any time and a change in the URL switches between them. Each sidebar
 * fragment is rendered into both panels.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;

namespace QlmPortalNetCore.Components.Layout
{
    public class Drawer : LayoutComponentBase
    {
        /// <summary>
        /// Backing field for ToggledSidebar, filled from the query string.
        /// </summary>
        private bool toggledSidebar;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            // Scope attribute that ties these elements to the component's isolated stylesheet; the
            // shading div inside the inner drawer carries the same attribute.
            __builder.AddAttribute(1, "b-soimslamzz");
            __builder.OpenComponent<DxDrawer>(2);
            __builder.AddComponentParameter(3, "PanelWidth", RuntimeHelpers.TypeCheck<string>(this.Width));
            __builder.AddComponentParameter(4, "CssClass", RuntimeHelpers.TypeCheck<string>(this.CssClass + " mobile"));
            __builder.AddComponentParameter(5, "Mode", RuntimeHelpers.TypeCheck<DrawerMode>(DrawerMode.Overlap));
            // Open only when ToggledSidebar is true. With "?toggledSidebar=true", this overlap
            // panel opens and the inner shrink panel closes.
            __builder.AddComponentParameter(6, "IsOpen", RuntimeHelpers.TypeCheck<bool>(this.ToggledSidebar));
            __builder.AddComponentParameter(7, "HeaderTemplate", this.DrawerHeader);
            __builder.AddComponentParameter(8, "FooterTemplate", this.DrawerFooter);
            // Background shading is turned off on the overlap panel.
            __builder.AddComponentParameter(9, "ApplyBackgroundShading", RuntimeHelpers.TypeCheck<bool>(false));
            __builder.AddComponentParameter(10, "ClosedCssClass", "panel-closed");
            __builder.AddAttribute(11, "BodyTemplate", new RenderFragment(delegate (RenderTreeBuilder __builder2)
            {
                __builder2.AddContent(12, this.DrawerBody);
            }));
            __builder.AddAttribute(13, "TargetContent", new RenderFragment(delegate (RenderTreeBuilder __builder2)
            {
                __builder2.OpenComponent<DxDrawer>(14);
                __builder2.AddComponentParameter(15, "PanelWidth", RuntimeHelpers.TypeCheck<string>(this.Width));
                __builder2.AddComponentParameter(16, "CssClass", RuntimeHelpers.TypeCheck<string>(this.CssClass));
                __builder2.AddComponentParameter(17, "Mode", RuntimeHelpers.TypeCheck<DrawerMode>(DrawerMode.Shrink));
                // The negation keeps this panel open whenever the overlap panel is closed, which
                // is the default when the query parameter is absent.
                __builder2.AddComponentParameter(18, "IsOpen", RuntimeHelpers.TypeCheck<bool>(!this.ToggledSidebar));
                __builder2.AddComponentParameter(19, "HeaderTemplate", this.DrawerHeader);
                __builder2.AddComponentParameter(20, "FooterTemplate", this.DrawerFooter);
                __builder2.AddComponentParameter(21, "OpenCssClass", "panel-open");
                __builder2.AddAttribute(22, "BodyTemplate", new RenderFragment(delegate (RenderTreeBuilder __builder3)
                {
                    __builder3.AddContent(23, this.DrawerBody);
                }));
                __builder2.AddAttribute(24, "TargetContent", new RenderFragment(delegate (RenderTreeBuilder __builder3)
                {
                    __builder3.AddMarkupContent(25, "<div class=\"shading-copy\" b-soimslamzz></div>\r\n                    ");
                    __builder3.AddContent(26, this.DrawerTarget);
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        /// <summary>
        /// Fixed width applied to both panels, so they stay the same size when switching.
        /// </summary>
        private string Width
        {
            get
            {
                return "200px";
            }
        }

        /// <summary>
        /// Base class for both panels; the outer panel appends " mobile" to it.
        /// </summary>
        private string CssClass
        {
            get
            {
                return "sidebar-navmenu";
            }
        }

        /// <summary>
        /// Bound from the query string on each navigation; when the parameter is absent the bool is
        /// false, which shows the inner shrink panel.
        /// </summary>
        [SupplyParameterFromQuery(Name = "toggledSidebar")]
        public bool ToggledSidebar
        {
            get
            {
                return this.toggledSidebar;
            }
            set
            {
                this.toggledSidebar = value;
            }
        }

        [Parameter]
        public RenderFragment DrawerTarget { get; set; }

        [Parameter]
        public RenderFragment DrawerBody { get; set; }

        [Parameter]
        public RenderFragment DrawerHeader { get; set; }

        [Parameter]
        public RenderFragment DrawerFooter { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }
    }
}
