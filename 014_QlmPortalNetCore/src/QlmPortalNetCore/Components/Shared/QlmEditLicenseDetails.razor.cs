/*
 * Shows a popup form that copies one activation log entry into editable fields and saves them
 * through UpdateActivationLogAsync, reporting the outcome to the parent through callbacks. The
 * parent opens it by setting IsVisible and ActivationLogToEdit, and OnInitialized then fills the
 * fields once through LoadActivationLogData. BuildRenderTree builds the markup by hand, wrapping a
 * DevExpress DxPopup around BuildPopupBody, whose editors write each change back into the private
 * field properties. Clicking update checks the two keys and saves; on success it raises
 * OnUpdateSuccess and OnLicenseDetailsUpdated and then hides the popup. Cancel, the close button
 * and a successful save all end in ResetFormFields. Save errors go to the parent through
 * OnUpdateError, while load errors appear in the popup's own alert through ShowError.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmLicenseLib;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore.Resources;
using QlmPortalNetCore.Services;
using static QlmServerUtils.QlmApp;
using System;
using System.Linq.Expressions;
using System.Security;
using System.Threading.Tasks;
using System.Xml;

namespace QlmPortalNetCore.Components.Shared;
using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;

/// <summary>
/// Popup dialog for editing the details of an activation log entry
/// </summary>
public partial class QlmEditLicenseDetails : ComponentBase
{
    /// <summary>
    /// Source name passed as the first argument to every QlmPortal.LogEvent call in this class, so
    /// its log entries can be traced back to this popup.
    /// </summary>
    private const string COMPONENT_NAME = "QlmEditLicenseDetails";

    /// <summary>
    /// Injected QLM license service
    /// </summary>
    [Inject]
    private LicenseInfoService LicenseService { get; set; } = null!;

    /// <summary>
    /// Injected portal application instance
    /// </summary>
    [Inject]
    private QlmPortalApp PortalApp { get; set; } = null!;

    /// <summary>
    /// Gets the injected portal application instance
    /// </summary>
    private QlmPortalApp GetPortalApp() => PortalApp;

    /// <summary>
    /// Parameter to control popup visibility
    /// </summary>
    [Parameter]
    public bool IsVisible { get; set; } = false;

    /// <summary>
    /// Callback to update parent's visibility state
    /// </summary>
    [Parameter]
    public EventCallback<bool> IsVisibleChanged { get; set; }

    /// <summary>
    /// Activation log entry to edit
    /// </summary>
    [Parameter]
    public ActivationLog? ActivationLogToEdit { get; set; }

    /// <summary>
    /// Callback when license details are updated
    /// </summary>
    [Parameter]
    public EventCallback OnLicenseDetailsUpdated { get; set; }

    /// <summary>
    /// Callback when update succeeds
    /// </summary>
    [Parameter]
    public EventCallback<string> OnUpdateSuccess { get; set; }

    /// <summary>
    /// Callback when update fails
    /// </summary>
    [Parameter]
    public EventCallback<string> OnUpdateError { get; set; }

    /// <summary>
    /// Cascaded portal session for background tasks
    /// </summary>
    [CascadingParameter(Name = "PortalSession")]
    public QlmPortalSession? PortalSession { get; set; }

    // Form fields
    private string ActivationKey { get; set; } = string.Empty;
    /// <summary>
    /// ComputerKey and ComputerID are shown read-only. ComputerKey is also required by
    /// HandleUpdateLicenseDetails and appears in its log messages.
    /// </summary>
    private string ComputerKey { get; set; } = string.Empty;
    private string ComputerID { get; set; } = string.Empty;
    private string ComputerName { get; set; } = string.Empty;
    /// <summary>
    /// Holds the combo box selection as plain text. The default matches the first entry of
    /// ComputerTypeOptions, and ResetFormFields restores it.
    /// </summary>
    private string ComputerType { get; set; } = "Unknown";
    /// <summary>
    /// Bound to a spin editor whose MinValue is 0.
    /// </summary>
    private int ActivationCount { get; set; } = 0;
    private string IPAddress { get; set; } = string.Empty;
    private string UserData { get; set; } = string.Empty;
    private string ClientVersion { get; set; } = string.Empty;
    /// <summary>
    /// Null means no offline expiry is set, and the date editor then shows its NullText.
    /// </summary>
    private DateTime? OfflineExpiryDate { get; set; } = null;
    
    /// <summary>
    /// The alert in BuildPopupBody appears only when statusMessage is non-empty and
    /// hasValidationError is true. ShowError sets both, while LoadActivationLogData and
    /// ResetFormFields clear them.
    /// </summary>
    private string statusMessage = string.Empty;
    private bool hasValidationError = false;

    /// <summary>
    /// Computer type options for the combo box
    /// </summary>
    private readonly string[] ComputerTypeOptions = new[]
    {
        "Unknown",
        "Desktop",
        "Server"
    };

    /// <summary>
    /// Runs once per component instance, so the fields are filled from the parameters present when
    /// the component is first created; later changes to the parameters don't refill them here.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Populate form when popup becomes visible with data
        if (IsVisible && ActivationLogToEdit != null)
        {
            // Once per opening (the page adds the popup when it opens). It ran at every parameter
            // pass, so the page's render for a refusal's error popup refilled the form.
            LoadActivationLogData();
        }
    }

    /// <summary>
    /// Loads data from ActivationLog entry into form fields
    /// </summary>
    private void LoadActivationLogData()
    {
        // An exception while copying the entry is logged and shown in the popup's alert, so it
        // doesn't escape into the rendering pipeline.
        try
        {
            // OnInitialized already checks for null, so this branch only logs if the method is
            // reached some other way.
            if (ActivationLogToEdit == null)
            {
                QlmPortal.LogEvent(COMPONENT_NAME, "LoadActivationLogData", EventType.Warning, "Workstations", "", "No activation log data provided");
                return;
            }

            // Extract data from ActivationLog entry
            ActivationKey = ActivationLogToEdit.ActivationKey ?? string.Empty;
            // Nullable strings on the entry become empty strings, so the text boxes and the
            // required-key checks never receive null.
            ComputerKey = ActivationLogToEdit.ComputerKey ?? string.Empty;
            ComputerID = ActivationLogToEdit.ComputerID ?? string.Empty;
            ComputerName = ActivationLogToEdit.ComputerName ?? string.Empty;
            // The entry's computer type is stored as its name text, while the combo box offers
            // only the three strings in ComputerTypeOptions.
            ComputerType = ActivationLogToEdit.ComputerType.ToString();
            ActivationCount = ActivationLogToEdit.ActivationCount;
            IPAddress = ActivationLogToEdit.IP_Address ?? string.Empty;
            // Of the entry's user data, only UserData1 is loaded into the User data memo.
            UserData = ActivationLogToEdit.UserData1 ?? string.Empty;
            ClientVersion = ActivationLogToEdit.ClientVersion ?? string.Empty;
            
            // Handle DateTime? properly - only set if database has valid Asp.NET compatible value
            if (ActivationLogToEdit.OfflineExpiryDate != DateTime.MinValue && 
                ActivationLogToEdit.OfflineExpiryDate > IsUtils.IsDate.MinAspValue)
            {
                // The date is kept only when both checks pass. For example, a stored
                // DateTime.MinValue fails the first check and goes to the else branch, and so does
                // any value not after IsUtils.IsDate.MinAspValue.
                OfflineExpiryDate = ActivationLogToEdit.OfflineExpiryDate;
            }
            else
            {
                OfflineExpiryDate = null; // Show as "Not Set" 
            }

            // Clear any previous error messages
            statusMessage = string.Empty;

            // Written only after every assignment above has succeeded; an exception before this
            // point skips it and goes to the catch.
            QlmPortal.LogEvent(COMPONENT_NAME, "LoadActivationLogData", EventType.Information, "Workstations", "", "Loaded activation log data for computer key " + ComputerKey + ", computer type " + ComputerType);
            hasValidationError = false;
        }
        catch (Exception ex)
        {
            // Logged here and again inside ShowError, so one load failure produces two error
            // entries.
            QlmPortal.LogEvent(COMPONENT_NAME, "LoadActivationLogData", EventType.Error, "Workstations", "", "Error loading license details: " + ex.Message);
            ShowError("Error loading license details: " + ex.Message);
        }
    }

    /// <summary>
    /// Handles the update license details button click
    /// </summary>
    private async Task HandleUpdateLicenseDetails()
    {
        // Every step runs inside this try, including the parent's callbacks, so an exception from
        // any of them is logged and reported through OnUpdateError.
        try
        {
            QlmPortal.LogEvent(COMPONENT_NAME, "HandleUpdateLicenseDetails", EventType.Information, "Workstations", "", "Updating license details for computer key " + ComputerKey);

            // ActivationKey has no editor in the popup body, so its value comes from the loaded
            // entry. An entry loaded with an empty or whitespace key is refused here.
            if (string.IsNullOrWhiteSpace(ActivationKey))
            {
                // Validation messages go to the parent through OnUpdateError rather than to the
                // popup's own alert, and the popup stays open.
                await OnUpdateError.InvokeAsync("The activation key is required.");
                return;
            }

            // ComputerKey is shown read-only, so this check depends on the value loaded from the
            // entry.
            if (string.IsNullOrWhiteSpace(ComputerKey))
            {
                await OnUpdateError.InvokeAsync("The computer key is required.");
                return;
            }

            // Only a true result closes the popup. On false this method does nothing more, so the
            // form stays open with the user's edits.
            bool updated = await UpdateActivationLogAsync();
            if (updated)
            {
                // The success message goes first, then OnLicenseDetailsUpdated lets the parent
                // react to the change, and HidePopup, which clears the fields, comes last.
                await OnUpdateSuccess.InvokeAsync("License details updated successfully.");
                await OnLicenseDetailsUpdated.InvokeAsync();
                await HidePopup();
            }
        }
        catch (Exception ex)
        {
            // Covers failures in the save and in any of the callbacks above; the popup is not
            // hidden on this path.
            QlmPortal.LogEvent(COMPONENT_NAME, "HandleUpdateLicenseDetails", EventType.Error, "Workstations", "", "Error updating license details: " + ex.Message);
            await OnUpdateError.InvokeAsync("Error updating license details: " + ex.Message);
        }
    }

    /// <summary>
    /// Escapes a value for use inside an XML document
    /// </summary>
    private string EscapeXml(string value)
    {
        // Null or empty input is returned unchanged, so null stays null rather than becoming an
        // empty string.
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        // Replaces <, >, &, " and ' with their XML entities, for example "a<b" becomes "a&lt;b".
        return SecurityElement.Escape(value);
    }

    /// <summary>
    /// Extracts the error message from a server XML response
    /// </summary>
    private string ExtractErrorMessage(string response)
    {
        // Never throws: a parse failure falls through to the catch, which returns the raw
        // response.
        try
        {
            // A null or empty response yields the fixed text "Unknown error".
            if (string.IsNullOrEmpty(response))
            {
                return "Unknown error";
            }

            var document = new XmlDocument();
            // With no resolver set, the parser does not load external DTDs or entities that the
            // response refers to.
            document.XmlResolver = null;
            document.LoadXml(response);

            // The XPath //error matches the first element named error at any depth. For example,
            // <result><error>Key not found</error></result> yields "Key not found".
            XmlNode? errorNode = document.SelectSingleNode("//error");
            if (errorNode != null)
            {
                return errorNode.InnerText;
            }

            // Well-formed XML without an error element is returned whole, markup included.
            return response;
        }
        catch
        {
            // Text that is not well-formed XML is returned exactly as received.
            return response;
        }
    }

    /// <summary>
    /// Handles the cancel button click
    /// </summary>
    private async Task HandleCancel()
    {
        // Takes the same closing path as a successful save, but without any success or update
        // callbacks.
        await HidePopup();
    }

    /// <summary>
    /// Sets the visibility state and updates parent component
    /// </summary>
    private async Task SetIsVisible(bool visible)
    {
        // Called by DxPopup through VisibleChanged, for example when the user clicks the close
        // button. It keeps IsVisible in step with the popup and forwards the value so the parent's
        // bound flag follows.
        IsVisible = visible;
        await IsVisibleChanged.InvokeAsync(visible);
        // Fields are cleared only when hiding, and only after the parent has been notified, so
        // values typed in this session are not left in the fields.
        if (!visible)
        {
            ResetFormFields();
        }
    }

    /// <summary>
    /// Hides the popup, notifies the parent and clears the form
    /// </summary>
    private async Task HidePopup()
    {
        // Does the same as SetIsVisible(false). The cancel and update handlers call it directly
        // instead of going through the popup.
        IsVisible = false;
        await IsVisibleChanged.InvokeAsync(false);
        ResetFormFields();
    }

    /// <summary>
    /// Resets the form to initial empty state
    /// </summary>
    private void ResetFormFields()
    {
        // Restores every field to its declared initial value, including ComputerType "Unknown" and
        // a null expiry date, and clears the alert state. ActivationLogToEdit itself is left as it
        // is.
        ActivationKey = string.Empty;
        ComputerKey = string.Empty;
        IPAddress = string.Empty;
        ClientVersion = string.Empty;
        ActivationCount = 0;
        ComputerID = string.Empty;
        hasValidationError = false;
        OfflineExpiryDate = null;
        ComputerType = "Unknown";
        statusMessage = string.Empty;
        ComputerName = string.Empty;
        UserData = string.Empty;
    }

    /// <summary>
    /// Shows an error message to the user
    /// </summary>
    private void ShowError(string message)
    {
        // Sets both values that the alert condition needs, then asks for a re-render, because this
        // can be called from LoadActivationLogData outside any UI event.
        statusMessage = message;
        hasValidationError = true;
        StateHasChanged();
        QlmPortal.LogEvent(COMPONENT_NAME, "ShowError", EventType.Error, "Workstations", "", message);
    }

    /// <summary>
    /// Shows a success message to the user
    /// </summary>
    private void ShowSuccess(string message)
    {
        // Stores the message, clears hasValidationError, logs the message and re-renders.
        statusMessage = message;
        QlmPortal.LogEvent(COMPONENT_NAME, "ShowSuccess", EventType.Information, "Workstations", "", message);
        hasValidationError = false;
        StateHasChanged();
    }

    /// <summary>
    /// The integer arguments are render-tree sequence numbers. Each call site must keep the same
    /// literal across renders so Blazor's diff can match the frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DxPopup>(0);
        builder.AddComponentParameter(1, "Visible", IsVisible);
        // VisibleChanged sends the popup's own close actions through SetIsVisible, so closing that
        // way also resets the form.
        builder.AddComponentParameter(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, SetIsVisible));
        // The header text is looked up by key in the portal's resource strings.
        builder.AddComponentParameter(3, "HeaderText", QlmPortalResources.GetString("GridViewDetailsResource1.SettingsText.PopupEditFormCaption"));
        builder.AddComponentParameter(4, "Width", "600px");
        builder.AddComponentParameter(5, "MaxHeight", "90vh");
        // With CloseOnOutsideClick set to false, the popup stays open when the user clicks the
        // page behind it.
        builder.AddComponentParameter(6, "CloseOnOutsideClick", false);
        builder.AddComponentParameter(7, "ShowCloseButton", true);
        builder.AddComponentParameter(8, "AllowResize", true);
        builder.AddComponentParameter(9, "AllowDrag", true);
        // The body template ignores its IPopupElementInfo argument and uses BuildPopupBody as the
        // fragment.
        builder.AddAttribute(10, "BodyTemplate", (RenderFragment<IPopupElementInfo>)(info => BuildPopupBody));
        builder.CloseComponent();
        // The style block is added after the popup as raw markup, so its rules are not scoped to
        // this component and apply to matching class names anywhere on the page.
        builder.AddMarkupContent(154, PopupStyles);
    }

    /// <summary>
    /// Renders the popup body with the edit form and footer buttons
    /// </summary>
    private void BuildPopupBody(RenderTreeBuilder builder)
    {
        // Each row pairs a label from the resource strings with an editor whose value, change
        // callback and expression all point at the same field property, so edits are written back
        // through the callback.
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "edit-details-content");

        // Both conditions are required, so a message stored while hasValidationError is false
        // produces no alert.
        if (!string.IsNullOrEmpty(statusMessage) && hasValidationError)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "alert alert-danger");
            builder.AddAttribute(15, "role", "alert");
            builder.AddContent(16, statusMessage);
            builder.CloseElement();
        }

        // Computer key (read-only)
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "form-row");
        builder.OpenElement(19, "label");
        builder.AddAttribute(20, "class", "form-label");
        builder.AddContent(21, QlmPortalResources.GetString("GridViewDataTextColumnResource11.Caption"));
        builder.AddContent(22, ":");
        builder.CloseElement();
        builder.OpenComponent<DxTextBox>(24);
        // ReadOnly stops typing in this box, although the TextChanged binding is still wired to
        // ComputerKey.
        builder.AddComponentParameter(25, "ReadOnly", true);
        builder.AddComponentParameter(26, "CssClass", "form-control readonly-field");
        builder.AddComponentParameter(27, "Text", ComputerKey);
        builder.AddComponentParameter(28, "TextChanged", EventCallback.Factory.Create<string>(this, value => ComputerKey = value));
        // The expression tells the editor which property it edits, as Blazor's binding pattern for
        // input components expects.
        builder.AddComponentParameter(29, "TextExpression", (Expression<Func<string>>)(() => ComputerKey));
        builder.CloseComponent();
        builder.CloseElement();

        // Computer ID (read-only)
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "form-row");
        builder.OpenElement(33, "label");
        builder.AddAttribute(34, "class", "form-label");
        builder.AddContent(35, QlmPortalResources.GetString("GridViewDataTextColumnResource2.Caption"));
        builder.AddContent(36, ":");
        builder.CloseElement();
        builder.OpenComponent<DxTextBox>(38);
        builder.AddComponentParameter(39, "ReadOnly", true);
        builder.AddComponentParameter(40, "CssClass", "form-control readonly-field");
        builder.AddComponentParameter(41, "Text", ComputerID);
        builder.AddComponentParameter(42, "TextChanged", EventCallback.Factory.Create<string>(this, value => ComputerID = value));
        builder.AddComponentParameter(43, "TextExpression", (Expression<Func<string>>)(() => ComputerID));
        builder.CloseComponent();
        builder.CloseElement();

        // Computer name
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "form-row");
        builder.OpenElement(47, "label");
        builder.AddAttribute(48, "class", "form-label");
        builder.AddContent(49, QlmPortalResources.GetString("GridViewDataTextColumnResource12.Caption"));
        builder.AddContent(50, ":");
        builder.CloseElement();
        builder.OpenComponent<DxTextBox>(52);
        builder.AddComponentParameter(53, "CssClass", "form-control");
        builder.AddComponentParameter(54, "Text", ComputerName);
        builder.AddComponentParameter(55, "TextChanged", EventCallback.Factory.Create<string>(this, value => ComputerName = value));
        builder.AddComponentParameter(56, "TextExpression", (Expression<Func<string>>)(() => ComputerName));
        builder.CloseComponent();
        builder.CloseElement();

        // Computer type
        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "form-row");
        builder.OpenElement(60, "label");
        builder.AddAttribute(61, "class", "form-label");
        builder.AddContent(62, QlmPortalResources.GetString("colActivationComputerType.Caption"));
        builder.AddContent(63, ":");
        builder.CloseElement();
        // Strings are used for both the item and the value type, so ComputerType holds the
        // selected option text directly.
        builder.OpenComponent<DxComboBox<string, string>>(65);
        builder.AddComponentParameter(66, "Data", ComputerTypeOptions);
        builder.AddComponentParameter(67, "CssClass", "form-control");
        builder.AddComponentParameter(68, "Value", ComputerType);
        builder.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ComputerType = value));
        builder.AddComponentParameter(70, "ValueExpression", (Expression<Func<string>>)(() => ComputerType));
        builder.CloseComponent();
        builder.CloseElement();

        // Activation count
        builder.OpenElement(72, "div");
        builder.AddAttribute(73, "class", "form-row");
        builder.OpenElement(74, "label");
        builder.AddAttribute(75, "class", "form-label");
        builder.AddContent(76, QlmPortalResources.GetString("GridViewDataSpinEditColumnResource4.Caption"));
        builder.AddContent(77, ":");
        builder.CloseElement();
        builder.OpenComponent<DxSpinEdit<int>>(79);
        // Stops the spinner below zero, matching the count that ResetFormFields restores.
        builder.AddComponentParameter(80, "MinValue", 0);
        builder.AddComponentParameter(81, "CssClass", "form-control");
        builder.AddComponentParameter(82, "Value", ActivationCount);
        builder.AddComponentParameter(83, "ValueChanged", EventCallback.Factory.Create<int>(this, value => ActivationCount = value));
        builder.AddComponentParameter(84, "ValueExpression", (Expression<Func<int>>)(() => ActivationCount));
        builder.CloseComponent();
        builder.CloseElement();

        // IP address
        builder.OpenElement(86, "div");
        builder.AddAttribute(87, "class", "form-row");
        builder.OpenElement(88, "label");
        builder.AddAttribute(89, "class", "form-label");
        builder.AddContent(90, QlmPortalResources.GetString("colIPAddress.Caption"));
        builder.AddContent(91, ":");
        builder.CloseElement();
        builder.OpenComponent<DxTextBox>(93);
        builder.AddComponentParameter(94, "CssClass", "form-control");
        builder.AddComponentParameter(95, "Text", IPAddress);
        builder.AddComponentParameter(96, "TextChanged", EventCallback.Factory.Create<string>(this, value => IPAddress = value));
        builder.AddComponentParameter(97, "TextExpression", (Expression<Func<string>>)(() => IPAddress));
        builder.CloseComponent();
        builder.CloseElement();

        // User data
        builder.OpenElement(99, "div");
        builder.AddAttribute(100, "class", "form-row");
        builder.OpenElement(101, "label");
        builder.AddAttribute(102, "class", "form-label");
        builder.AddContent(103, QlmPortalResources.GetString("GridViewDataMemoColumnResource1.Caption"));
        builder.AddContent(104, ":");
        builder.CloseElement();
        // A five-row memo is used because user data can span several lines.
        builder.OpenComponent<DxMemo>(106);
        builder.AddComponentParameter(107, "Rows", 5);
        builder.AddComponentParameter(108, "CssClass", "form-control");
        builder.AddComponentParameter(109, "Text", UserData);
        builder.AddComponentParameter(110, "TextChanged", EventCallback.Factory.Create<string>(this, value => UserData = value));
        builder.AddComponentParameter(111, "TextExpression", (Expression<Func<string>>)(() => UserData));
        builder.CloseComponent();
        builder.CloseElement();

        // Client version
        builder.OpenElement(113, "div");
        builder.AddAttribute(114, "class", "form-row");
        builder.OpenElement(115, "label");
        builder.AddAttribute(116, "class", "form-label");
        builder.AddContent(117, QlmPortalResources.GetString("GridViewDataTextColumnResource16.Caption"));
        builder.AddContent(118, ":");
        builder.CloseElement();
        builder.OpenComponent<DxTextBox>(120);
        builder.AddComponentParameter(121, "CssClass", "form-control");
        builder.AddComponentParameter(122, "Text", ClientVersion);
        builder.AddComponentParameter(123, "TextChanged", EventCallback.Factory.Create<string>(this, value => ClientVersion = value));
        builder.AddComponentParameter(124, "TextExpression", (Expression<Func<string>>)(() => ClientVersion));
        builder.CloseComponent();
        builder.CloseElement();

        // Offline expiry date
        builder.OpenElement(126, "div");
        builder.AddAttribute(127, "class", "form-row");
        builder.OpenElement(128, "label");
        builder.AddAttribute(129, "class", "form-label");
        builder.AddContent(130, QlmPortalResources.GetString("colActivationOfflineExpiryDate.Caption"));
        builder.AddContent(131, ":");
        builder.CloseElement();
        builder.OpenComponent<DxDateEdit<DateTime?>>(133);
        // This text is shown while OfflineExpiryDate is null, which is how LoadActivationLogData
        // marks dates it treats as not set.
        builder.AddComponentParameter(134, "NullText", "Not set");
        builder.AddComponentParameter(135, "CssClass", "form-control");
        builder.AddComponentParameter(136, "Date", OfflineExpiryDate);
        // Choosing or clearing a date writes a DateTime or null back to OfflineExpiryDate.
        builder.AddComponentParameter(137, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => OfflineExpiryDate = value));
        builder.AddComponentParameter(138, "DateExpression", (Expression<Func<DateTime?>>)(() => OfflineExpiryDate));
        builder.CloseComponent();
        builder.CloseElement();

        // Closes the scrollable content div. The footer below is its sibling, so the buttons stay
        // outside the scrolling area.
        builder.CloseElement();

        // Footer buttons
        builder.OpenElement(140, "div");
        builder.AddAttribute(141, "class", "popup-footer");
        builder.OpenComponent<DxButton>(142);
        builder.AddComponentParameter(143, "Text", QlmPortalResources.GetString("btnUpdateResource.Text"));
        builder.AddComponentParameter(144, "RenderStyle", ButtonRenderStyle.Primary);
        // Runs HandleUpdateLicenseDetails; the mouse event arguments are not used.
        builder.AddComponentParameter(145, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, HandleUpdateLicenseDetails));
        builder.AddComponentParameter(146, "CssClass", "footer-btn update-btn");
        builder.CloseComponent();
        builder.OpenComponent<DxButton>(148);
        builder.AddComponentParameter(149, "Text", QlmPortalResources.GetString("btnCancelResource.Text"));
        builder.AddComponentParameter(150, "RenderStyle", ButtonRenderStyle.Secondary);
        // Runs HandleCancel, which hides the popup and clears the fields without saving.
        builder.AddComponentParameter(151, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancel));
        builder.AddComponentParameter(152, "CssClass", "footer-btn cancel-btn");
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// CSS for the class names set in BuildPopupBody. edit-details-content caps its height at 90vh
    /// minus 200px and scrolls, form-row lays each label and editor out in a flex row, and the
    /// !important rules remove underline, bottom border and shadow from the footer buttons.
    /// </summary>
    private const string PopupStyles =
        "<style>\r\n" +
        "    .edit-details-content {\r\n        padding: 20px;\r\n        max-height: calc(90vh - 200px);\r\n        overflow-y: auto;\r\n    }\r\n    \r\n" +
        "    /* Alert styling - DevExpress handles all colors */\r\n" +
        "    .alert {\r\n        padding: 12px 16px;\r\n        margin-bottom: 16px;\r\n        border-radius: 4px;\r\n        font-size: 14px;\r\n    }\r\n\r\n" +
        "    /* Single column form row */\r\n" +
        "    .form-row {\r\n        display: flex;\r\n        align-items: center;\r\n        gap: 12px;\r\n        margin-bottom: 12px;\r\n    }\r\n\r\n" +
        "    /* Special handling for User Data to align at top */\r\n" +
        "    .form-row:has(.form-control[rows]) {\r\n        align-items: flex-start;\r\n    }\r\n\r\n" +
        "    .form-label {\r\n        font-weight: 500;\r\n        font-size: 13px;\r\n        /* allow wrapping and left-align labels for better localization */\r\n        white-space: normal;\r\n        min-width: 140px;\r\n        text-align: left;\r\n        padding-right: 8px;\r\n    }\r\n\r\n" +
        "    .form-control {\r\n        flex: 1;\r\n        min-width: 0;\r\n    }\r\n\r\n" +
        "    .readonly-field {\r\n        opacity: 0.7;\r\n    }\r\n\r\n" +
        "    .popup-footer {\r\n        display: flex;\r\n        justify-content: flex-end;\r\n        gap: 4px;\r\n        padding: 20px;\r\n        padding-top: 15px;\r\n    }\r\n\r\n" +
        "    .footer-btn {\r\n        min-width: 80px;\r\n        padding: 8px 12px;\r\n        font-size: 14px;\r\n        font-weight: 500;\r\n    }\r\n\r\n" +
        "    /* Remove underline for Link-style DxButton in the footer */\r\n" +
        "    .popup-footer .dx-button,\r\n    .popup-footer .dx-button .dx-button-content,\r\n    .popup-footer .dx-button a,\r\n    .footer-btn {\r\n        text-decoration: none !important;\r\n    }\r\n\r\n" +
        "    .popup-footer .dx-button:hover,\r\n    .popup-footer .dx-button:focus,\r\n    .popup-footer .dx-button a:hover,\r\n    .popup-footer .dx-button a:focus {\r\n        text-decoration: none !important;\r\n    }\r\n\r\n" +
        "    /* Broad override to catch DevExpress link rendering variants */\r\n" +
        "    .popup-footer .update-btn,\r\n    .popup-footer .cancel-btn,\r\n    .popup-footer .update-btn *,\r\n    .popup-footer .cancel-btn * {\r\n        text-decoration: none !important;\r\n        border-bottom: none !important;\r\n        box-shadow: none !important;\r\n    }\r\n" +
        "</style>";
}
