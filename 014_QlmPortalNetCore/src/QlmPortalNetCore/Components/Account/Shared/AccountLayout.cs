// Written for the build (the part names it and holds no copy): the layout of the account pages (log-in, MFA,
// password pages): the page alone, inside the portal's main layout.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace QlmPortalNetCore.Components.Account.Shared
{
    [Layout(typeof(QlmPortalNetCore.Components.Layout.MainLayout))]
    public class AccountLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "account-layout");
            __builder.AddContent(2, Body);
            __builder.CloseElement();
        }
    }

    /// <summary>The layout of the account management pages: the management menu beside the page.</summary>
    [Layout(typeof(QlmPortalNetCore.Components.Layout.MainLayout))]
    public class ManageLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "manage-layout");
            __builder.OpenComponent<ManageNavMenu>(2);
            __builder.CloseComponent();
            __builder.OpenElement(3, "div");
            __builder.AddContent(4, Body);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
