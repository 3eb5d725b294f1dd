/*
 * A Blazor popup that lets a portal user pick a new subscription expiry date for the selected
 * license and send it to the license server. OnInitialized seeds the date when the popup starts
 * visible with a license. HandleOkClick validates the date and the license, then calls
 * RenewSubscription synchronously. It closes the popup through ClosePopupAsync before raising the
 * parent's success or error callbacks. RenewSubscription works on the QlmLicense object held by
 * the injected QlmPortalApp: it blanks that object's Version around the server call, restores it
 * afterwards, and writes an audit record on success. Each step is logged through
 * QlmPortal.LogEvent.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using QlmLicenseLib;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore.Resources;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using EventType = QlmServerUtils.QlmApp.EventType;

namespace QlmPortalNetCore.Components.Shared
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    public partial class QlmRenewSubscription : ComponentBase
    {
        /// <summary>
        /// Passed as the first argument to every QlmPortal.LogEvent call in this component.
        /// </summary>
        private const string GccClassName = "QlmRenewSubscription";

        [Parameter]
        public bool IsVisible { get; set; }

        [Parameter]
        public EventCallback<bool> IsVisibleChanged { get; set; }

        /// <summary>
        /// When null, OnInitialized seeds nothing and HandleOkClick reports "No license selected
        /// for renewal." once the date checks pass.
        /// </summary>
        [Parameter]
        public LicenseInfoService.LicenseRecord? SelectedLicense { get; set; }

        [Parameter]
        public EventCallback OnSubscriptionRenewed { get; set; }

        /// <summary>
        /// Receives the server's message text on success and is raised before
        /// OnSubscriptionRenewed, which carries no arguments.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnRenewSuccess { get; set; }

        /// <summary>
        /// Receives user-facing text for date validation failures, a missing license, server
        /// failures and caught exceptions.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnRenewError { get; set; }

        /// <summary>
        /// Read only for the user name written to the audit trail, which falls back to "System"
        /// when the session or profile is absent.
        /// </summary>
        [CascadingParameter(Name = "PortalSession")]
        public QlmPortalSession? PortalSession { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; } = default!;

        [Inject]
        private QlmPortalApp PortalApp { get; set; } = default!;

        private QlmPortalApp GetQlmPortalApp() => PortalApp;

        /// <summary>
        /// Null means no date is chosen; ResetState returns it to null after every close.
        /// </summary>
        private DateTime? ExpiryDate { get; set; }
        private string validationMessage = string.Empty;
        private bool showAlert = false;
        /// <summary>
        /// Set true by either failed date check, and false once both checks pass or on reset.
        /// </summary>
        private bool showValidationError = false;

        protected override void OnInitialized()
        {
            // Once per opening (the page adds the popup when it opens). It ran at every parameter
            // pass, so the page's render for a refusal's error popup re-seeded the date and cleared the mark.
            if (IsVisible && SelectedLicense != null)
            {
                // Log popup open
                QlmPortal.LogEvent(GccClassName, (int)GccEvents.PopUpQlmRenewSubscriptionShown, EventType.Information,
                    GccCategory.UI, "", "Popup opened for license: " + SelectedLicense.ActivationKey + ", Current Expiry: " + (SelectedLicense.SubscriptionExpiryDate?.ToString("yyyy-MM-dd") ?? "N/A"));

                // Initialize expiry date from license or default to 7 days from now
                if (SelectedLicense.SubscriptionExpiryDate.HasValue && SelectedLicense.SubscriptionExpiryDate.Value.Date > DateTime.Today)
                {
                    // Only a date strictly after today is kept, and times are dropped by .Date. An
                    // expiry later today therefore counts as not in the future, and it, like a
                    // past or missing expiry, gets today plus 7 days.
                    ExpiryDate = SelectedLicense.SubscriptionExpiryDate.Value.Date;
                }
                else
                {
                    ExpiryDate = DateTime.Today.AddDays(7);
                }

                // Clears any leftover validation state so a new opening starts without an error
                // mark.
                validationMessage = string.Empty;
                showAlert = false;
                showValidationError = false;
            }
        }

        private async Task HandleOkClick()
        {
            // Wraps the whole flow so an exception from the renewal or from a parent callback is
            // logged, the popup is closed, and the text is passed to OnRenewError.
            try
            {
                // Validate expiry date
                var currentExpiryDate = ExpiryDate;
                if (!currentExpiryDate.HasValue)
                {
                    showValidationError = true;

                    // Log validation error
                    QlmPortal.LogEvent(GccClassName, (int)GccEvents.CertificateFailed, EventType.Warning,
                        GccCategory.UI, "", "Validation failed: No expiry date selected for license: " + SelectedLicense?.ActivationKey);

                    await OnRenewError.InvokeAsync("Please select a valid expiry date.");
                    return;
                }

                // Only dates strictly earlier than today are rejected, so choosing today passes.
                if (currentExpiryDate.Value < DateTime.Today)
                {
                    showValidationError = true;

                    // Log validation error
                    QlmPortal.LogEvent(GccClassName, (int)GccEvents.CertificateFailed, EventType.Warning,
                        GccCategory.UI, "", $"Validation failed: Expiry date {currentExpiryDate.Value:yyyy-MM-dd} is in the past for license: {SelectedLicense?.ActivationKey}");

                    await OnRenewError.InvokeAsync("Expiry date cannot be in the past.");
                    return;
                }

                showValidationError = false;

                // Check if we have a selected license
                if (SelectedLicense == null || string.IsNullOrEmpty(SelectedLicense.ActivationKey))
                {
                    // Log error
                    QlmPortal.LogEvent(GccClassName, (int)GccEvents.RenewMaintenanceFailed, EventType.Warning,
                        GccCategory.UI, "", "No license selected for renewal");

                    // The date checks run first, so with no license and an invalid date the user
                    // sees the date error instead of this one.
                    await OnRenewError.InvokeAsync("No license selected for renewal.");
                    return;
                }

                // Log successful validation and start of renewal
                string expiryDateString = currentExpiryDate?.ToString("yyyy-MM-dd") ?? string.Empty;
                // Two entries are logged before the call: one for the user's request and one for
                // the start of the renewal.
                QlmPortal.LogEvent(GccClassName, (int)GccEvents.RenewMaintenance, EventType.Information,
                    GccCategory.UI, "", $"User initiated subscription renewal for license {SelectedLicense.ActivationKey} with new expiry date: {expiryDateString}");

                QlmPortal.LogEvent(GccClassName, (int)GccEvents.RenewMaintenanceStarted, EventType.Information,
                    GccCategory.UI, "", $"Renewing subscription for license {SelectedLicense.ActivationKey}, new expiry date: {currentExpiryDate.Value:yyyy-MM-dd}");

                // Call the backend to renew the subscription
                bool success = RenewSubscription(SelectedLicense.ActivationKey, currentExpiryDate.Value, out string message);

                // RenewSubscription is synchronous, so the UI thread waits for the server round
                // trip before this point.
                if (success)
                {
                    // Log successful renewal
                    QlmPortal.LogEvent(GccClassName, (int)GccEvents.RenewMaintenanceSuccess, EventType.Information,
                        GccCategory.UI, "", $"Subscription renewed successfully for license {SelectedLicense.ActivationKey}");

                    // The popup closes before the callbacks run, so the parent already sees
                    // IsVisible as false when it shows the result. ResetState has also cleared
                    // ExpiryDate by then.
                    await ClosePopupAsync();
                    await OnRenewSuccess.InvokeAsync(message);
                    // Raised after OnRenewSuccess, letting the parent show the message before it
                    // reacts to the renewal.
                    await OnSubscriptionRenewed.InvokeAsync();
                }
                else
                {
                    // Log failed renewal
                    QlmPortal.LogEvent(GccClassName, (int)GccEvents.RenewMaintenanceFailed, EventType.Error,
                        GccCategory.UI, "", $"Subscription renewal failed for license {SelectedLicense.ActivationKey}");

                    // A failed renewal also closes the popup; the server or exception text goes to
                    // OnRenewError.
                    await ClosePopupAsync();
                    await OnRenewError.InvokeAsync(message);
                }
            }
            catch (Exception ex)
            {
                // Log exception
                QlmPortal.LogEvent(GccClassName, (int)GccEvents.ApplicationExceptionOccurred, EventType.Error,
                    GccCategory.UI, "", $"Exception during subscription renewal: {ex.Message}");

                await ClosePopupAsync();
                await OnRenewError.InvokeAsync($"Exception during subscription renewal: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns true only when the license server reports success and the audit write completes.
        /// Exceptions are caught here, so callers get false with message set to "Exception: " plus
        /// the exception text.
        /// </summary>
        private bool RenewSubscription(string activationKey, DateTime expiryDate, out string message)
        {
            bool result = false;
            message = string.Empty;

            QlmPortal.LogEvent(GccClassName, (int)GccEvents.RenewCallToMaintenanceServerDetails, EventType.Information,
                GccCategory.UI, "", $"About to call RenewSubscription() for activation key: {activationKey}, Expiry date: {expiryDate:yyyy-MM-dd}");

            // Call license server using QlmLicenseLib.dll
            try
            {
                string errorMessage = string.Empty;
                // Moves the expiry to 23:59:59 so the subscription covers the whole chosen day: a
                // chosen day D is sent as D 23:59:59.
                DateTime expiryDateTime = new DateTime(expiryDate.Year, expiryDate.Month, expiryDate.Day, 23, 59, 59);

                // Comes from the injected QlmPortalApp, so the Version change below is visible to
                // any other code holding that same object while the call runs.
                QlmLicense? licenseObject = GetQlmPortalApp().License;
                if (licenseObject == null)
                {
                    message = "License object is not initialized. Please check your server configuration.";

                    // Log error
                    QlmPortal.LogEvent(GccClassName, (int)GccEvents.RenewMaintenanceFailed, EventType.Error,
                        GccCategory.UI, "", "License object is null during renewal");
                    return false;
                }

                // The server call runs with an empty Version; the saved value is put back in the
                // finally block even if the call throws.
                string version = licenseObject.Version;
                licenseObject.Version = String.Empty;

                try
                {
                    QlmPortal.LogEvent(GccClassName, (int)GccEvents.RenewCallToMaintenanceServerStart, EventType.Information,
                        GccCategory.UI, "", $"Calling QlmLicense.RenewSubscription() with activation key: {activationKey}, expiry: {expiryDateTime:yyyy-MM-dd HH:mm:ss}");

                    // The URL comes from the portal app. errorMessage is filled by the library in
                    // both outcomes and is used as the success text as well.
                    if (licenseObject.RenewSubscription(GetQlmPortalApp().webServiceUrl, activationKey, expiryDateTime, out errorMessage))
                    {
                        QlmPortal.LogEvent(GccClassName, (int)GccEvents.RenewCallToMaintenanceServerSuccess, EventType.Information,
                            GccCategory.UI, "", "Subscription renewed successfully: " + errorMessage);

                        message = errorMessage;

                        // The audit record is written only when an audit manager exists; its
                        // absence does not change the result.
                        var audit = GetQlmPortalApp().AuditTrailMgr;
                        if (audit != null)
                        {
                            audit.AddAuditTrailRecord(
                                (int)AuditTrailActionType.RenewSubscription,
                                "License Subscription",
                                errorMessage,
                                PortalSession?.UserProfile?.UserName ?? "System"
                            );
                        }

                        // result becomes true only after the audit write. If AddAuditTrailRecord
                        // throws, the outer catch leaves result false and replaces message with
                        // the exception text.
                        result = true;
                    }
                    else
                    {
                        QlmPortal.LogEvent(GccClassName, (int)GccEvents.RenewCallToMaintenanceServerFailed, EventType.Warning,
                            GccCategory.UI, "", "Server returned failure. Error: " + errorMessage);

                        // Wraps the server's text so the parent's error popup shows it as a server
                        // failure.
                        message = $"Server returned failure: {errorMessage}";
                    }
                }
                finally
                {
                    // Always restore the version in a finally block to ensure it happens
                    licenseObject.Version = version;

                    QlmPortal.LogEvent(GccClassName, (int)GccEvents.RenewCallToMaintenanceServerRetry, EventType.Information,
                        GccCategory.UI, "", $"Version string reset to '{version}'");
                }
            }
            catch (Exception ex)
            {
                // Reached for exceptions from reading the license object, the server call, the
                // Version restore or the audit write.
                message = $"Exception: {ex.Message}";

                // Log exception
                QlmPortal.LogEvent(GccClassName, (int)GccEvents.ExceptionCheckForAvailableUpgradesToServer, EventType.Error,
                    GccCategory.UI, "", message);
            }

            // Logs at most the first 50 characters of the message, so an 80-character message is
            // logged as its first 50; an empty message is logged as "None".
            QlmPortal.LogEvent(GccClassName, (int)GccEvents.PendingPaymentsKeyCount, EventType.Information,
                GccCategory.UI, "", $"RenewSubscription() call completed with result: {result}, Message: {(string.IsNullOrEmpty(message) ? "None" : message.Substring(0, Math.Min(50, message.Length)))}");

            return result;
        }

        /// <summary>
        /// Cancel path: logs the cancellation, then closes the popup the same way a completed
        /// renewal does.
        /// </summary>
        private async Task CloseDialog()
        {
            // Log popup close
            QlmPortal.LogEvent(GccClassName, (int)GccEvents.PopUpQlmRenewSubscriptionClosed, EventType.Information,
                GccCategory.UI, "", "Popup closed - user cancelled, license: " + SelectedLicense?.ActivationKey);

            await ClosePopupAsync();
        }

        private async Task ClosePopupAsync()
        {
            // Updates the local parameter value, then tells the parent so its bound value matches.
            IsVisible = false;
            await IsVisibleChanged.InvokeAsync(IsVisible);
            // Runs after the parent is notified. The date is cleared here and seeded again by
            // OnInitialized when the parent next adds the popup.
            ResetState();
        }

        private void ResetState()
        {
            // validationMessage and showValidationError are cleared together with the date.
            ExpiryDate = null;
            validationMessage = string.Empty;
            showValidationError = false;
        }
    }
}
