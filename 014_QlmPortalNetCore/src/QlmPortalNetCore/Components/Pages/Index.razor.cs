using System;
using DevExpress.Data.Diagram.Internal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmModels.Authentication;
using QlmModels.Certificates;
using QlmPortalNetCore.Services;
using System.Linq.Expressions;
using System.Net.Security;
using static zenneRix.Lib.Security.SecSpFile;
using static QlmPortalNetCore.Components.QlmPortalGlobalsDeclarations;
using static QlmServerUtils.QlmDocMinder;
using static QlmServerUtils.QlmLogClient;
using static QlmServerUtils.QlmStartup;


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
        string target = new Uri(new Uri(Navigation.BaseUri), ResourceStrings.GetString(76338)).ToString();
        Navigation.NavigateTo(target, false);
    }
}
