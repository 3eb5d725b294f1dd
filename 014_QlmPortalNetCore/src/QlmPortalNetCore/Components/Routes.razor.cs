/*
 * Routes requests to pages in the assembly that contains Program. Each matched route renders
 * through AuthorizeRouteView with MainLayout as the default layout, and a user who fails a page's
 * authorization requirements gets RedirectToLogin instead of the page.
 */
using System;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;

namespace QlmPortalNetCore.Components
{
    public class Routes : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Routing.Router>(0);
            // Only routable components in this assembly are discovered.
            __builder.AddComponentParameter(1, "AppAssembly", RuntimeHelpers.TypeCheck<Assembly>(typeof(Program).Assembly));
            __builder.AddAttribute(2, "Found", new RenderFragment<RouteData>(delegate (RouteData routeData)
            {
                return delegate (RenderTreeBuilder __builder2)
                {
                    __builder2.OpenComponent<AuthorizeRouteView>(3);
                    __builder2.AddComponentParameter(4, "RouteData", RuntimeHelpers.TypeCheck<RouteData>(routeData));
                    // Applies to pages that declare no layout of their own.
                    __builder2.AddComponentParameter(5, "DefaultLayout", RuntimeHelpers.TypeCheck<Type>(typeof(QlmPortalNetCore.Components.Layout.MainLayout)));
                    // The authentication state passed in is not used; every unauthorized case gets
                    // the same redirect component.
                    __builder2.AddAttribute(6, "NotAuthorized", new RenderFragment<AuthenticationState>(delegate (AuthenticationState context)
                    {
                        return delegate (RenderTreeBuilder __builder3)
                        {
                            __builder3.OpenComponent<QlmPortalNetCore.Components.Account.Shared.RedirectToLogin>(7);
                            __builder3.CloseComponent();
                        };
                    }));
                    __builder2.CloseComponent();
                };
            }));
            __builder.CloseComponent();
        }
    }
}
