/*
 * Authorized debug page that lists the current user's name, identifier, session-token claim and
 * every claim in the principal. BuildRenderTree reads the user from the current HttpContext on
 * each render rather than from component state, so every re-render shows whatever the context
 * holds at that moment. When no context or no authenticated identity is present, it renders a
 * login prompt instead. The refresh button only triggers a re-render, which repeats that lookup.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Security.Claims;
using static QlmServerUtils.QlmApp;
using QlmServerUtils;
using QlmPortalNetCore.Models;
using Microsoft.AspNetCore.Http;

namespace QlmPortalNetCore.Components.Pages;

/// <summary>
/// This class, at a minimum, must be public.
/// </summary>
/// <seealso cref="Microsoft.AspNetCore.Components.ComponentBase" />
[Authorize]
[Route("/session-info")]
public class SessionInfo : ComponentBase
{
    /// <summary>
    /// HttpContext can be null when no request is in progress, and the render path treats that the
    /// same as an unauthenticated user.
    /// </summary>
    [Inject]
    private IHttpContextAccessor HttpContextAccessor { get; set; } = default!;

    /// <summary>
    /// Sequence numbers are fixed literals tied to each call's position, not counters. The renderer
    /// diffs trees by them, so they must stay constant per call site even across branches and loop
    /// iterations.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(2, "Session Information")));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n\r\n");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "style", "padding: 20px; max-width: 800px; margin: 0 auto;");
        builder.AddMarkupContent(6, "<h2>Session Token Information</h2>\r\n    ");
        builder.AddMarkupContent(7, "<p>This page shows your current session token information for debugging.</p>");

        HttpContext? httpContext = HttpContextAccessor.HttpContext;
        // Any null in the chain (context, user or identity) yields false and falls through to the
        // login message.
        if (httpContext?.User?.Identity?.IsAuthenticated ?? false)
        {
            ClaimsPrincipal user = httpContext.User;

            // User information
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "style", "background: #f5f5f5; padding: 15px; border-radius: 5px; margin: 20px 0;");
            builder.AddMarkupContent(10, "<h3>User Information</h3>\r\n            ");
            builder.OpenElement(11, "table");
            builder.AddAttribute(12, "style", "width: 100%; border-collapse: collapse;");

            builder.OpenElement(13, "tr");
            builder.AddAttribute(14, "style", "border-bottom: 1px solid #ddd;");
            builder.AddMarkupContent(15, "<td style=\"padding: 8px; font-weight: bold;\">Username:</td>\r\n                    ");
            builder.OpenElement(16, "td");
            builder.AddAttribute(17, "style", "padding: 8px;");
            // The null-forgiving operator is justified because the check above already proved
            // Identity non-null. Name itself may still be null, in which case the cell renders
            // empty.
            builder.AddContent(18, user.Identity!.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(19, "\r\n                ");

            builder.OpenElement(20, "tr");
            builder.AddAttribute(21, "style", "border-bottom: 1px solid #ddd;");
            builder.AddMarkupContent(22, "<td style=\"padding: 8px; font-weight: bold;\">User ID:</td>\r\n                    ");
            builder.OpenElement(23, "td");
            builder.AddAttribute(24, "style", "padding: 8px;");
            // If the principal has no NameIdentifier claim, the value is null and the cell is left
            // blank rather than failing.
            builder.AddContent(25, user.FindFirst(ClaimTypes.NameIdentifier)?.Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(26, "\r\n                ");

            builder.OpenElement(27, "tr");
            builder.AddAttribute(28, "style", "border-bottom: 1px solid #ddd;");
            builder.AddMarkupContent(29, "<td style=\"padding: 8px; font-weight: bold;\">Session Token (from Cookie):</td>\r\n                    ");
            builder.OpenElement(30, "td");
            builder.AddAttribute(31, "style", "padding: 8px; font-family: 'Courier New', monospace;");
            // An absent SessionToken claim is shown as the literal text NOT FOUND, so a missing
            // token is visible at a glance.
            builder.AddContent(32, user.FindFirst("SessionToken")?.Value ?? "NOT FOUND");
            builder.CloseElement();
            builder.CloseElement();

            // Closes the table, then the grey user-information div, in reverse order of opening.
            builder.CloseElement();
            builder.CloseElement();

            // All claims
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "style", "background: #e8f5e9; padding: 15px; border-radius: 5px; margin: 20px 0;");
            builder.AddMarkupContent(35, "<h3>All Claims</h3>\r\n            ");
            builder.OpenElement(36, "table");
            builder.AddAttribute(37, "style", "width: 100%; border-collapse: collapse;");
            builder.AddMarkupContent(38, "<thead><tr style=\"background: #c8e6c9;\"><th style=\"padding: 8px; text-align: left;\">Claim Type</th>\r\n                        <th style=\"padding: 8px; text-align: left;\">Claim Value</th></tr></thead>\r\n                ");
            builder.OpenElement(39, "tbody");
            // Emits one row per claim in enumeration order. Duplicate claim types appear as
            // separate rows.
            foreach (Claim claim in user.Claims)
            {
                // Every iteration reuses sequence numbers 40 to 48. This is the expected pattern
                // for repeated content, since the numbers identify the code location rather than
                // the row.
                builder.OpenElement(40, "tr");
                builder.AddAttribute(41, "style", "border-bottom: 1px solid #ddd;");
                builder.OpenElement(42, "td");
                builder.AddAttribute(43, "style", "padding: 8px; font-weight: bold;");
                builder.AddContent(44, claim.Type);
                builder.CloseElement();
                builder.AddMarkupContent(45, "\r\n                            ");
                builder.OpenElement(46, "td");
                builder.AddAttribute(47, "style", "padding: 8px; font-family: 'Courier New', monospace; word-break: break-all;");
                builder.AddContent(48, claim.Value);
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes tbody, table and the green claims div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Testing instructions
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "style", "background: #fff3e0; padding: 15px; border-radius: 5px; margin: 20px 0;");
            builder.AddMarkupContent(51, "<h3>Testing Instructions</h3>\r\n            ");
            builder.AddMarkupContent(52, "<ol><li>Open this page in <strong>Browser 1</strong> and note your Session Token</li>\r\n                <li>Open a private/incognito window (<strong>Browser 2</strong>) and login with the same credentials</li>\r\n                <li>Return to <strong>Browser 1</strong> and click \"Refresh Session Info\" below</li>\r\n                <li>You should be <strong>automatically logged out</strong> because the session token changed</li></ol>\r\n            ");
            builder.OpenElement(53, "button");
            builder.AddAttribute(54, "type", "button");
            // Binding the callback with this as receiver makes the component re-render after the
            // handler runs.
            builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshSessionInfo));
            builder.AddAttribute(56, "style", "padding: 10px 20px; background: #4CAF50; color: white; border: none; border-radius: 4px; cursor: pointer; margin-top: 10px;");
            builder.AddMarkupContent(57, "\r\n                Refresh Session Info\r\n            ");
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            // Static markup for the unauthenticated case, with a link to the login page.
            builder.AddMarkupContent(58, "<div style=\"background: #ffebee; padding: 15px; border-radius: 5px; margin: 20px 0;\"><p style=\"color: #c62828; margin: 0;\">You are not authenticated. Please <a href=\"/Account/Login\">login</a>.</p></div>");
        }

        // Closes the outer container div opened at the top; both branches leave it as the only
        // open element.
        builder.CloseElement();
    }

    private void RefreshSessionInfo()
    {
        // Requests a re-render, so BuildRenderTree reads HttpContextAccessor again and shows the
        // current claims and session token.
        StateHasChanged();
    }
}
