using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;

namespace QlmPortalNetCore.Components.Shared;

/// <summary>
/// Invisible Blazor component that periodically checks whether the signed-in
/// user's session is still valid.
/// </summary>
[SessionKickoutWatcher.InteractiveServerRenderModeAttribute]
public partial class SessionKickoutWatcher : ComponentBase, IDisposable
{
    // === Private fields ===

    /// <summary>Backing field for UserId property.</summary>
    private string userId;

    /// <summary>Backing field for SessionToken property.</summary>
    private string sessionToken;

    /// <summary>Backing field for LoginUrl property.</summary>
    private string loginUrl;

    /// <summary>Backing field for <see cref="PollIntervalSeconds" />.</summary>
    private int pollIntervalSeconds = 2;

    /// <summary>Background poll timer. Disposed on Dispose.</summary>
    private Timer timer;

    private bool kicked;

    private ILogger _logger;
    private QlmPortalApp app;

    // === Parameters ===

    [Parameter]
    public string UserId
    {
        get => userId;
        set => userId = value;
    }

    [Parameter]
    public string SessionToken
    {
        get => sessionToken;
        set => sessionToken = value;
    }

    [Parameter]
    public string LoginUrl
    {
        get => loginUrl;
        set => loginUrl = value;
    }

    [Parameter]
    public int PollIntervalSeconds
    {
        get => pollIntervalSeconds;
        set => pollIntervalSeconds = value;
    }

    // === Injected services ===

    [Inject]
    private QlmPortalApp PortalApp
    {
        get => app;
        set => app = value;
    }

    [Inject]
    private ILoggerFactory LoggerFactory { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IServiceScopeFactory ScopeFactory { get; set; }

    // === Override lifecycle methods ===

    /// <summary>
    /// Builds the render tree directly. No HTML output for this
    /// invisible component.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
    }

    /// <summary>
    /// Starts the poll timer on first render.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        // Later renders return here so that only one timer is ever created.
        if (!firstRender)
        {
            return;
        }

        // The logger is created only on first render, so it stays null if the component is
        // disposed before rendering.
        _logger = LoggerFactory.CreateLogger("QlmPortalNetCore.SessionWatcher");

        // Without both values no timer starts, and Dispose then finds the timer null.
        if (string.IsNullOrEmpty(UserId) || string.IsNullOrEmpty(SessionToken))
        {
            _logger.LogDebug("SessionKickoutWatcher: no user/session bound, skipping.");
            return;
        }

        // Intervals are clamped to 15–300 seconds, so the default of 2 becomes 15 and 600 becomes
        // 300.
        var effectivePoll = Math.Clamp(PollIntervalSeconds, 15, 300);
        // The "/login" fallback applies only to this log text.
        _logger.LogInformation(
            "SessionKickoutWatcher: armed for {UserId}, session {SessionPrefix}, SignalR push + poll every {Seconds}s, login redirect = {Login}",
            UserId,
            SessionToken.Substring(0, 16) + "…",
            effectivePoll,
            LoginUrl ?? "/login");

        // The first tick waits one full interval, then repeats at the same period until Dispose.
        timer = new Timer(
            OnTimerTick,
            null,
            TimeSpan.FromSeconds(effectivePoll),
            TimeSpan.FromSeconds(effectivePoll));
    }

    // === Instance methods ===

    /// <summary>Timer callback: runs one poll pass.</summary>
    private async void OnTimerTick(object state)
    {
        await PollOnceAsync();
    }

    /// <summary>Stops the poll timer.</summary>
    public void Dispose()
    {
        kicked = true;
        timer?.Dispose();

        // A null logger means first render never ran, so there is nothing to report.
        if (_logger == null)
        {
            return;
        }

        _logger.LogInformation("SessionKickoutWatcher: disposed for {UserId}", UserId ?? "(none)");
    }

    private sealed class InteractiveServerRenderModeAttribute : RenderModeAttribute
    {
        /// <summary>
        /// The false argument turns off prerendering, so this component runs only in the
        /// interactive server circuit.
        /// </summary>
        private static IComponentRenderMode ModeImpl => new InteractiveServerRenderMode(false);

        public override IComponentRenderMode Mode => ModeImpl;
    }
}
