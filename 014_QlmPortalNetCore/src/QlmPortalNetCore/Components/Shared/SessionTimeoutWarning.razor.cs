/*
 * Shows a modal warning one minute before the configured session timeout and logs the user out if
 * they do not respond. OnInitialized arms a one-shot warning timer. When it fires, the popup
 * becomes visible and a one-second countdown timer ticks the shared countdown field down from 60,
 * re-rendering through InvokeAsync. Clicking OK stops both timers, shows a browser alert and
 * re-arms the warning timer by calling OnInitialized again. Reaching zero instead writes an audit
 * record and forces a full reload to Account/Logout, and DisposeAsync disposes both timers with
 * the component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using DevExpress.Blazor;
using QlmPortalNetCore.Services;
using System;
using System.Threading.Tasks;
using QlmServerUtils;
using QlmUtils;
using IsUtils;

namespace QlmPortalNetCore.Components.Shared;

public class SessionTimeoutWarning : ComponentBase, IAsyncDisposable
{
    [Inject]
    private QlmPortalApp PortalApp { get; set; }

    [Inject]
    private SessionConfigurationService SessionConfig { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [CascadingParameter(Name = "PortalSession")]
    public QlmPortalSession PortalSession { get; set; }

    private bool showWarning = false;
    /// <summary>
    /// Seconds left once the warning shows; FormatTime renders it, and each warning resets it to
    /// 60, matching the one-minute lead subtracted in OnInitialized.
    /// </summary>
    private int countdown = 60;
    private System.Timers.Timer warningTimer;
    private System.Timers.Timer countdownTimer;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The popup's visibility is bound to showWarning through Visible and VisibleChanged;
        // Escape and the close button are turned off, leaving the OK button as the dismissal the
        // markup offers.
        builder.OpenComponent<DxPopup>(0);
        builder.AddComponentParameter(1, "HeaderText", "Session Expiring");
        builder.AddComponentParameter(2, "Width", "400px");
        builder.AddComponentParameter(3, "CloseOnEscape", false);
        builder.AddComponentParameter(4, "ShowCloseButton", false);
        builder.AddComponentParameter(5, "BodyCssClass", "session-timeout-popup-body");
        builder.AddComponentParameter(6, "Visible", showWarning);
        builder.AddComponentParameter(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, OnVisibleChanged));
        builder.AddComponentParameter(8, "BodyContentTemplate", (RenderFragment<IPopupElementInfo>)(context => content =>
        {
            content.OpenElement(9, "div");
            content.AddAttribute(10, "class", "session-timeout-content");
            content.AddMarkupContent(11, "<p class=\"timeout-message\">Your session is about to expire!</p>");
            content.OpenElement(12, "div");
            content.AddAttribute(13, "class", "timeout-countdown");
            // Read on every render, so each countdown tick that triggers StateHasChanged updates
            // the displayed time.
            content.AddContent(14, FormatTime(countdown));
            content.CloseElement();
            content.AddMarkupContent(16, "<p class=\"timeout-instruction\">Click OK to continue your session.</p>");
            content.OpenElement(17, "div");
            content.AddAttribute(18, "class", "timeout-buttons");
            content.OpenComponent<DxButton>(19);
            content.AddComponentParameter(20, "Text", "OK");
            content.AddComponentParameter(21, "RenderStyle", ButtonRenderStyle.Primary);
            content.AddComponentParameter(22, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, ExtendSession));
            content.AddComponentParameter(23, "CssClass", "timeout-ok-btn");
            content.CloseComponent();
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(25, "<style>\n    .session-timeout-popup-body {\n        padding: 20px;\n        text-align: left !important;\n    }\n\n    .session-timeout-popup-body * {\n        text-align: left !important;\n    }\n\n    .session-timeout-content {\n        text-align: left !important;\n        display: block !important;\n    }\n\n    .timeout-message {\n        font-size: 14px;\n        margin: 0 0 16px 0;\n        line-height: 1.4;\n        text-align: left !important;\n        display: block !important;\n    }\n\n    .timeout-countdown {\n        padding: 12px 16px;\n        border-radius: 3px;\n        font-size: 14px;\n        font-weight: normal;\n        font-family: 'Segoe UI', Arial, sans-serif;\n        margin: 0 0 16px 0;\n        border: 1px solid var(--dx-color-border);\n        background-color: var(--dx-color-bg-alt);\n        text-align: left !important;\n        display: block !important;\n    }\n\n    .timeout-instruction {\n        font-size: 14px;\n        margin: 0 0 20px 0;\n        text-align: left !important;\n        display: block !important;\n    }\n\n    .timeout-buttons {\n        display: flex;\n        justify-content: center;\n        text-align: center !important;\n    }\n\n    .timeout-ok-btn {\n        min-width: 100px;\n    }\n</style>");
    }

    private void OnVisibleChanged(bool value)
    {
        showWarning = value;
    }

    protected override void OnInitialized()
    {
        // With a 20-minute timeout this is 19 * 60 * 1000 = 1,140,000 ms. SessionTimeoutMinutes
        // must be at least 2, because System.Timers.Timer rejects an interval of zero or less.
        int warningTime = (SessionConfig.SessionTimeoutMinutes - 1) * 60 * 1000; // warn when one minute is left

        warningTimer = new System.Timers.Timer(warningTime);
        // One-shot, so the warning fires once per arming; ExtendSession re-arms it by calling
        // OnInitialized again.
        warningTimer.AutoReset = false;
        warningTimer.Elapsed += OnWarningTimerElapsed;
        warningTimer.Start();
    }

    /// <summary>
    /// Runs on a thread-pool thread rather than the renderer's context, so the re-render is
    /// marshalled through InvokeAsync.
    /// </summary>
    private void OnWarningTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        showWarning = true;
        countdown = 60;

        // Start countdown timer
        countdownTimer = new System.Timers.Timer(1000);
        // AutoReset keeps its default of true here, so this handler fires every second until the
        // timer is stopped.
        countdownTimer.Elapsed += OnCountdownTimerElapsed;
        countdownTimer.Start();

        InvokeAsync(StateHasChanged);
    }

    private void OnCountdownTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        countdown--;

        if (countdown <= 0)
        {
            // Stopped at zero (it ran on: the log-out repeated each second until the circuit ended)
            countdownTimer?.Stop();
            // LogoutUser navigates, so it is run through InvokeAsync on the renderer's context
            // rather than directly on the timer thread.
            InvokeAsync(LogoutUser);
        }
        else
        {
            InvokeAsync(StateHasChanged);
        }
    }

    private async Task ExtendSession()
    {
        // Stop timers (before the alert, which waits for the user: the countdown went on and logged the user out)
        warningTimer?.Stop();
        countdownTimer?.Stop();
        try
        {
            // The alert waits until the user dismisses it; any failure of the JS call is swallowed
            // so that the warning is still hidden and the timer re-armed below.
            await JS.InvokeVoidAsync("alert", "Your session has been extended!");
        }
        catch
        {
        }
        showWarning = false;

        // Restart the main warning timer by reinitializing (stopped again: an OK clicked twice restarts it
        // twice, and the first restart's timer ran on: its countdown, which no later OK stopped, logged the user out)
        warningTimer?.Stop();
        OnInitialized();

        // Called directly because a Click EventCallback already runs on the renderer's context.
        StateHasChanged();
    }

    private void LogoutUser()
    {
        // Try audit trail safely
        try
        {
            // The audit record with code 110 is written only when both the audit manager and a
            // user profile are present; any exception is swallowed so a failed audit write does
            // not block the logout navigation below.
            if (PortalApp?.AuditTrailMgr != null && PortalSession?.UserProfile != null)
            {
                PortalApp.AuditTrailMgr.AddAuditTrailRecord(110, 
                    Resource.ResourceManager.GetStringValue("AUDIT_TRAIL_LOGOUT"),
                    Resource.ResourceManager.GetStringValue("AUDIT_PORTAL_UI"),
                    PortalSession?.UserProfile?.UserName ?? "Unknown User");
            }
        }
        catch { }

        // Resolved against BaseUri so the path still works when the app is hosted under a
        // sub-path; forceLoad makes a full browser request, so the server-side logout endpoint
        // handles it instead of client-side routing.
        var targetLogoutUri = new Uri(new Uri(NavigationManager.BaseUri), "Account/Logout").ToString();
        NavigationManager.NavigateTo(targetLogoutUri, forceLoad: true);
    }

    private string FormatTime(int seconds)
    {
        var minutes = seconds / 60;
        var remainingSeconds = seconds % 60;
        // For example, 60 gives 1:00 and 45 gives 0:45.
        return $"{minutes:0}:{remainingSeconds:00}";
    }

    /// <summary>
    /// Disposing the timers keeps their Elapsed handlers from firing against a component that has
    /// left the page.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        // Dispose timers
        warningTimer?.Dispose();

        countdownTimer?.Dispose();
    }
}
