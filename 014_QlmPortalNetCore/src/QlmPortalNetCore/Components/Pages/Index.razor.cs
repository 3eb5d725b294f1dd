/*
 * Root-route component that renders only a page title and, as soon as it initializes, sends the
 * browser to a path taken from the resource strings and resolved against the app's base address.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmPortalNetCore.Services;
using System.Linq.Expressions;
using System.Net.Security;


namespace QlmPortalNetCore.Components.Pages;

/// <summary>
/// This class, minimally, must be public.
/// </summary>
/// <seealso cref="Microsoft.AspNetCore.Components.ComponentBase" />
[Route("/")]
public class Index : ComponentBase
{
    [Inject]
    private NavigationManager Navigation { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(2, "QLM Portal")));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // A relative resource value is resolved under the app's base address, so an app hosted
        // under a sub-path stays within that sub-path.
        string target = new Uri(new Uri(Navigation.BaseUri), ResourceStrings.GetString(76338)).ToString();
        Navigation.NavigateTo(target, false);
    }
}
