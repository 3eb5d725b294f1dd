/*
 * Shows a popup dialog that releases (deactivates) one license activation, either after the user
 * types a deactivation code or by skipping that step. The page supplies the license record and,
 * for multi-seat licenses, the chosen activation log entry. The injected portal app provides the
 * license object that performs the release and the audit trail manager. A pressed button runs
 * VerifyAndReleaseLicense, which sets a saving flag that shows the loading panel and disables the
 * buttons. It then picks the computer ID and key, calls ReleaseLicense, parses the XML result and
 * reports the outcome only through the callbacks. The parent owns visibility: every close,
 * including a successful one, goes back through IsVisibleChanged.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmLicenseLib;
using QlmPortalNetCore.Resources;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore.Services;
using static QlmServerUtils.QlmApp;

namespace QlmPortalNetCore.Components.Shared;

public class QlmDeactivateControl : ComponentBase
{
    // Constants
    private const string QLM_LOG = nameof(QlmDeactivateControl);
    /// <summary>
    /// Added to every element this component renders, so that styles keyed on this attribute match.
    /// The asterisk markup repeats the same value literally, so both must change together.
    /// </summary>
    private const string SCOPE_ATTRIBUTE = "b-c9oe213kuy";

    // Private fields
    private string _deactivationCode = string.Empty;
    /// <summary>
    /// True while a release is running; it drives the loading panel and the Enabled state of all
    /// three buttons.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Set when the verify button is pressed with an empty code; it adds the invalid-field class to
    /// the text box.
    /// </summary>
    private bool _isDeactivationCodeInvalid;

    // Cascading parameters
    [CascadingParameter(Name = "PortalSession")]
    public QlmPortalSession PortalSession { get; set; } = default!;

    [Inject]
    private QlmPortalApp PortalApp { get; set; } = default!;

    private QlmPortalApp Get_PortalApp() => PortalApp;

    // Localization
    private static string GetString(string key)
    {
        // A result equal to the key is treated as not found, so lookup falls through this
        // control's resources, then the shared resources.
        var val = QlmDeactivateControlResources.GetString(key);
        if (val == key)
            val = SharedResources.GetString(key);
        // If neither source has the key, two known keys are swapped for another key name, returned
        // as text without another lookup. Any other missing key comes back unchanged, e.g.
        // "Msg_InvalidLicenseFile" returns "Msg_InvalidLicenseFile".
        if (val == key)
            val = key == "Msg_ToDeactivateLicenseSuccSub2Msg" ? "Msg_ToDeactivatedLicenseSuccessfully"
                : key == "Msg_ToGenerateLicenseDeactivationErrSubMsg" ? "Msg_ToGenerateLicenseDeactivationError"
                : key;
        return val;
    }

    // Parameters
    [Parameter] public bool IsVisible { get; set; } = false;
    /// <summary>
    /// The component never sets IsVisible itself; it only asks the parent through this callback,
    /// both on cancel and after a successful release.
    /// </summary>
    [Parameter] public EventCallback<bool> IsVisibleChanged { get; set; }
    /// <summary>
    /// Required for any release; when null, VerifyAndReleaseLicense reports an invalid license file
    /// and does nothing else.
    /// </summary>
    [Parameter] public LicenseInfoService.LicenseRecord? SelectedLicense { get; set; }
    /// <summary>
    /// Only read when the license has more than one seat; it then supplies the computer ID and key
    /// to release.
    /// </summary>
    [Parameter] public ActivationLog? SelectedActivationLog { get; set; }
    [Parameter] public EventCallback OnDeactivated { get; set; }
    [Parameter] public EventCallback<string> OnDeactivationSuccess { get; set; }
    [Parameter] public EventCallback<string> OnDeactivationError { get; set; }

    // Page state
    private string DeactivationCode { get => _deactivationCode; set => _deactivationCode = value; }

    /// <summary>
    /// Once per opening (the page adds the dialog when it opens). It ran at every parameter pass, so
    /// the page's render for a refused release's error popup cleared the typed code and the marker.
    /// </summary>
    protected override void OnInitialized()
    {
        // Resets the code and the invalid marker only when a license is supplied; with no license,
        // the earlier values stay.
        if (SelectedLicense != null)
        {
            DeactivationCode = string.Empty;
            _isDeactivationCodeInvalid = false;
        }
    }

    /// <summary>
    /// Bound to the text box. The marker clears as soon as real text is typed, but typing only
    /// spaces leaves it set.
    /// </summary>
    private void OnDeactivationCodeChanged(string value)
    {
        DeactivationCode = value;
        if (!string.IsNullOrWhiteSpace(value))
            _isDeactivationCodeInvalid = false;
    }

    private Task OnVisibleChanged(bool visible)
    {
        // Passes the popup's own visibility change, such as its close button, straight to the
        // parent.
        return IsVisibleChanged.InvokeAsync(visible);
    }

    private async Task OnCancel()
    {
        // Only logs and asks the parent to hide the popup. The typed code is not cleared here.
        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 428, EventType.Info, nameof(OnCancel), "", "Deactivation cancelled for license: " + SelectedLicense?.ActivationKey);
        await IsVisibleChanged.InvokeAsync(false);
    }

    private async Task OnReleaseWithoutVerification()
    {
        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 431, EventType.Info, nameof(OnReleaseWithoutVerification), "", "Releasing license without verification: " + SelectedLicense?.ActivationKey);
        // Shares the whole release path with the verify button and needs no typed code.
        await VerifyAndReleaseLicense(true);
    }

    private async Task OnVerifyAndRelease()
    {
        // A code that is empty or only whitespace stops here: the field is marked invalid and no
        // release is attempted.
        if (string.IsNullOrWhiteSpace(DeactivationCode))
        {
            _isDeactivationCodeInvalid = true;
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 429, EventType.Warning, nameof(OnVerifyAndRelease), "", "Deactivation code not provided for license: " + SelectedLicense?.ActivationKey);
            return;
        }

        _isDeactivationCodeInvalid = false;
        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 430, EventType.Info, nameof(OnVerifyAndRelease), "", "Calling VerifyAndReleaseLicense() for license: " + SelectedLicense?.ActivationKey);
        await VerifyAndReleaseLicense(false);
    }

    private async Task VerifyAndReleaseLicense(bool skipVerification)
    {
        // Initial check before async work
        if (SelectedLicense == null)
        {
            // Checked before the saving flag is set, so this early return leaves the buttons
            // enabled and shows no loading panel.
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 432, EventType.Warning, nameof(VerifyAndReleaseLicense), "", "SelectedLicense is null at start");
            await OnDeactivationError.InvokeAsync(GetString("Msg_InvalidLicenseFile"));
            return;
        }

        _isSaving = true;
        // Renders the loading panel and disabled buttons before any release work starts.
        StateHasChanged();

        // Gives the renderer a chance to send that render before the synchronous ReleaseLicense
        // call below blocks this method.
        await Task.Yield();

        try
        {
            // Determine computer ID and key from license or activation log
            string computerId;
            string computerKey;

            // Null or at most one seat uses the computer stored on the license record itself. For
            // example, NumLicenses 5 needs the selected activation log entry instead.
            if (SelectedLicense.NumLicenses == null || SelectedLicense.NumLicenses <= 1)
            {
                // Missing values become empty strings rather than null before being passed to
                // ReleaseLicense.
                computerId = SelectedLicense.ComputerId ?? string.Empty;
                computerKey = SelectedLicense.ComputerKey ?? string.Empty;
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 433, EventType.Info, nameof(VerifyAndReleaseLicense), "", 
                    $"Using license - NumLicenses: {SelectedLicense.NumLicenses}, Computer ID: {computerId}");
            }
            else
            {
                if (SelectedActivationLog != null)
                {
                    computerId = SelectedActivationLog.ComputerID ?? string.Empty;
                    computerKey = SelectedActivationLog.ComputerKey ?? string.Empty;
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 434, EventType.Info, nameof(VerifyAndReleaseLicense), "", 
                        $"Using activation log - Computer ID: {computerId}, Key: {computerKey}");
                }
                else
                {
                    // With several seats and no activation log entry, the release cannot tell
                    // which computer to free. The return still passes through finally, which
                    // clears the saving flag.
                    await OnDeactivationError.InvokeAsync(GetString("Msg_InvalidActivationLogFile"));
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 435, EventType.Warning, nameof(VerifyAndReleaseLicense), "", 
                        $"SelectedActivationLog is null for multi-license scenario (NumLicenses: {SelectedLicense.NumLicenses})");
                    return;
                }
            }

            // Get license object from portal app
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 437, EventType.Info, nameof(VerifyAndReleaseLicense), "", 
                $"Calling ReleaseLicense - ActivationKey: {SelectedLicense.ActivationKey}, ComputerId: {computerId}, SkipVerification: {skipVerification}");
                
            // Without a license object, the user gets a fixed English message rather than a
            // resource string.
            var license = Get_PortalApp()?.License;
            if (license == null)
            {
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 439, EventType.Error, nameof(VerifyAndReleaseLicense), "", "License object is null from portal app");
                await OnDeactivationError.InvokeAsync("The license object is not available.");
                return;
            }
            
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 440, EventType.Success, nameof(VerifyAndReleaseLicense), "", 
                $"Executing ReleaseLicense for key: {SelectedLicense.ActivationKey}, computerId: {computerId}, skipVerification: {skipVerification}");
            
            // The release is logged either way (the flag here is logRelease; skipVerification went there: a verified release logged none)
            license.ReleaseLicense(string.Empty, SelectedLicense.ActivationKey ?? string.Empty,
                computerId, computerKey, true, false, out string xmlRes);

            // ParseResults fills strErr and the LicenseInfo object from the XML returned by
            // ReleaseLicense. Its boolean result alone decides success or failure below.
            string strErr = string.Empty;
            ILicenseInfo li = new LicenseInfo();
            if (license.ParseResults(xmlRes, ref li, ref strErr))
            {
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 442, EventType.Success, nameof(VerifyAndReleaseLicense), "", "License deactivated successfully: " + SelectedLicense.ActivationKey);
                
                // Runs in its own try, so an audit failure is only logged as a warning and the
                // release is still reported as successful.
                try
                {
                    var app = Get_PortalApp();
                    var auditMgr = app?.AuditTrailMgr;
                    if (auditMgr != null)
                    {
                        // Records strErr as the detail text. When no session or user profile is
                        // available, the user name recorded is "X".
                        auditMgr.AddAuditTrailRecord((int)QlmUtils.QlmSettings.AuditTrailEvent.DeactivateLicense, QLM_LOG, strErr, PortalSession?.UserProfile?.UserName ?? "X");
                        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 443, EventType.Success, nameof(VerifyAndReleaseLicense), "", $"Audit trail recorded for license: {SelectedLicense.ActivationKey}");
                    }
                }
                catch (Exception ex)
                {
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 444, EventType.Warning, nameof(VerifyAndReleaseLicense), "", $"Error adding audit trail record: {ex.Message}");
                }
                
                // The activation key and computer ID become format arguments 0 and 1 of the
                // success message.
                string activationKey = SelectedLicense.ActivationKey ?? string.Empty;
                string infoMsg = string.Format(GetString("Msg_ToDeactivateLicenseSuccSub2Msg"), activationKey, computerId);
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 445, EventType.Info, nameof(VerifyAndReleaseLicense), "", "Deactivation completed for license: " + SelectedLicense.ActivationKey);
                
                // Close dialog and show success message
                await IsVisibleChanged.InvokeAsync(false);
                await OnDeactivationSuccess.InvokeAsync(infoMsg);
                await OnDeactivated.InvokeAsync();
            }
            else
            {
                // The failure text from ParseResults is inserted as argument 0 of the error
                // message. The popup stays open, so the user can retry.
                await OnDeactivationError.InvokeAsync(string.Format(GetString("Msg_LicenseDeactivationErrSubMsg"), strErr));
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 446, EventType.Error, nameof(VerifyAndReleaseLicense), "", "ReleaseLicense failed: " + strErr);
            }
        }
        catch (Exception ex)
        {
            // Catches exceptions from the release, the parsing and the success callbacks. The same
            // formatted message goes to the error callback and to the log.
            string errMsg = string.Format(GetString("Msg_LicenseDeactivationErrSubMsg2"), ex.Message);
            await OnDeactivationError.InvokeAsync(errMsg);
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 447, EventType.Error, nameof(VerifyAndReleaseLicense), "", "Error deactivating license: " + ex.Message);
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QLM_LOG, 68, EventType.Error, nameof(VerifyAndReleaseLicense), "", errMsg);
        }
        finally
        {
            // Runs after every path past the first check, including early returns and exceptions,
            // so the buttons always become usable again.
            _isSaving = false;
            StateHasChanged();
        }
    }

    // Layout
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals that Blazor uses to match elements between renders.
        // They must stay constant for each call site and must not be generated at run time.
        builder.OpenComponent<DxPopup>(0);
        builder.AddComponentParameter(1, "Visible", IsVisible);
        // The popup reports its close button through this callback. Escape does not close it
        // because CloseOnEscape is false.
        builder.AddComponentParameter(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, OnVisibleChanged));
        builder.AddComponentParameter(3, "HeaderText", QlmDeactivateControlResources.GetString("Res_DeactivateLicense_Header"));
        builder.AddComponentParameter(4, "Width", "600px");
        builder.AddComponentParameter(5, "MinWidth", "500px");
        builder.AddComponentParameter(6, "MinHeight", "290px");
        builder.AddComponentParameter(7, "MaxHeight", "300px");
        builder.AddComponentParameter(8, "CloseOnEscape", false);
        builder.AddComponentParameter(9, "ShowCloseButton", true);
        builder.AddComponentParameter(10, "AllowDrag", true);
        builder.AddComponentParameter(11, "AllowResize", true);
        // The popup element info is ignored; the body is the same for every call.
        builder.AddAttribute(12, "BodyTemplate", (RenderFragment<IPopupElementInfo>)(info => BuildBody));
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "style", "position: relative; min-height: 200px;");
        builder.AddAttribute(15, SCOPE_ATTRIBUTE);
        builder.OpenComponent<DxLoadingPanel>(16);
        // Covers the form while _isSaving is true. The outer div's relative position and minimum
        // height give the panel an area to shade.
        builder.AddComponentParameter(17, "Visible", _isSaving);
        builder.AddComponentParameter(18, "IndicatorAreaVisible", true);
        builder.AddComponentParameter(19, "ApplyBackgroundShading", true);
        builder.AddAttribute(20, "ChildContent", (RenderFragment)BuildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "deactivate-content");
        builder.AddAttribute(23, SCOPE_ATTRIBUTE);
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "deactivate-caption");
        builder.AddAttribute(26, SCOPE_ATTRIBUTE);
        builder.OpenElement(27, "p");
        builder.AddAttribute(28, SCOPE_ATTRIBUTE);
        // Instruction text above the form, read straight from this control's resources without the
        // shared-resource fallback.
        builder.AddContent(29, QlmDeactivateControlResources.GetString("lblVerifyCodeRes.Text"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(30, "\r\n\r\n                ");
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "form-row-horizontal");
        builder.AddAttribute(33, SCOPE_ATTRIBUTE);
        builder.OpenElement(34, "label");
        builder.AddAttribute(35, "class", "form-label-inline");
        builder.AddAttribute(36, SCOPE_ATTRIBUTE);
        builder.AddContent(37, QlmDeactivateControlResources.GetString("txtVerifyCodeRes.Caption"));
        builder.AddMarkupContent(38, "<span class=\"required-asterisk\" b-c9oe213kuy>*</span>");
        builder.CloseElement();
        builder.AddMarkupContent(39, "\r\n                    ");
        builder.OpenComponent<DxTextBox>(40);
        // Shows DeactivationCode, and each change comes back through OnDeactivationCodeChanged, so
        // the field and the property stay in step.
        builder.AddComponentParameter(41, "Text", DeactivationCode);
        builder.AddComponentParameter(42, "TextChanged", EventCallback.Factory.Create<string>(this, OnDeactivationCodeChanged));
        // Appends invalid-field only while the marker is set. Otherwise a trailing space is left
        // in the class list, which has no effect.
        builder.AddComponentParameter(43, "CssClass", "form-control-inline " + (_isDeactivationCodeInvalid ? "invalid-field" : ""));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(44, "\r\n\r\n            \r\n            ");
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "popup-footer");
        builder.AddAttribute(47, SCOPE_ATTRIBUTE);
        builder.OpenComponent<DxButton>(48);
        builder.AddComponentParameter(49, "Text", QlmDeactivateControlResources.GetString("btnReleaseVerifySkipRes.Text"));
        builder.AddComponentParameter(50, "RenderStyle", ButtonRenderStyle.Secondary);
        builder.AddComponentParameter(51, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnReleaseWithoutVerification));
        // All three buttons are disabled while a release runs, which blocks a second release and a
        // cancel mid-call.
        builder.AddComponentParameter(52, "Enabled", !_isSaving);
        builder.AddComponentParameter(53, "CssClass", "footer-btn skip-btn");
        builder.CloseComponent();
        builder.AddMarkupContent(54, "\r\n                ");
        builder.OpenComponent<DxButton>(55);
        builder.AddComponentParameter(56, "Text", QlmDeactivateControlResources.GetString("btnReleaseVerifyOkRes.Text"));
        builder.AddComponentParameter(57, "RenderStyle", ButtonRenderStyle.Primary);
        // Unlike the skip button, this path first requires a typed code.
        builder.AddComponentParameter(58, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnVerifyAndRelease));
        builder.AddComponentParameter(59, "Enabled", !_isSaving);
        builder.AddComponentParameter(60, "CssClass", "footer-btn ok-btn");
        builder.CloseComponent();
        builder.AddMarkupContent(61, "\r\n                ");
        builder.OpenComponent<DxButton>(62);
        builder.AddComponentParameter(63, "Text", QlmDeactivateControlResources.GetString("btnReleaseVerifyCancelRes.Text"));
        builder.AddComponentParameter(64, "RenderStyle", ButtonRenderStyle.Secondary);
        // Cancel only asks the parent to hide the popup; it does not stop a release already
        // running.
        builder.AddComponentParameter(65, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
        builder.AddComponentParameter(66, "Enabled", !_isSaving);
        builder.AddComponentParameter(67, "CssClass", "footer-btn cancel-btn");
        builder.CloseComponent();
        builder.CloseElement();
    }
}
