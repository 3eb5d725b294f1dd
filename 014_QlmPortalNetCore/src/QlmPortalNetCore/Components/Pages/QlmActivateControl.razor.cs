/*
 * Runs a Blazor popup that takes a selected license, lets the user edit its computer details and
 * activates it on the license server through the portal app's shared License object, optionally
 * sending the license file and product properties file to the browser. On first initialization it
 * caches the session's affiliate and loads machine types; when it is created visible with a
 * license, it loads products and emails and copies the license's values into the form fields. OK
 * runs ValidateFormWeb, then a per-customer key limit query when the email differs from the
 * license's, then one of three activation paths chosen by the two download checkboxes. Results
 * reach the parent through the OnActivationError, OnActivationSuccess, OnActivated and
 * IsVisibleChanged callbacks, while form errors go through SetMessage. The busy flag set by
 * OnOkClick disables inputs and buttons and blocks keyboard shortcuts until activation ends, and
 * nearly every step writes an audit event through LogAuditTrailEvent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.JSInterop;
using QlmLicenseLib;
using QlmPortalNetCore.Helpers;
using QlmPortalNetCore.Resources;

namespace QlmPortalNetCore.Components.Pages;

/// <summary>
/// Popup that activates a license key for a computer and can download
/// the resulting license file and product properties file.
/// </summary>
public class QlmActivateControl : ComponentBase
{
    [Inject]
    private Microsoft.AspNetCore.Http.IHttpContextAccessor HttpContextAccessor { get; set; } = null!;
    [Inject]
    private IJSRuntime JS { get; set; } = null!;
    [Inject]
    private QlmPortalApp PortalApp { get; set; } = null!;
    /// <summary>
    /// Every later call in this file goes through this wrapper rather than the property, including
    /// the null check in ActivateLicense.
    /// </summary>
    private QlmPortalApp GetPortalApp() => PortalApp;
    [Inject]
    private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; } = null!;
    /// <summary>
    /// Supplies the user profile (affiliate ID, user name) and the HTTP session the email loader
    /// needs; it may be null, and most reads use null-conditional access, with RefreshEmails as the
    /// exception that relies on it being set.
    /// </summary>
    [CascadingParameter(Name = "PortalSession")]
    public QlmPortalNetCore.Services.QlmPortalSession? PortalSession { get; set; }
    /// <summary>
    /// Two-way bound with IsVisibleChanged: the popup writes false here on OK success or Cancel and
    /// then raises IsVisibleChanged so the parent can update its own copy.
    /// </summary>
    [Parameter]
    public bool IsVisible { get; set; } = false;
    [Parameter]
    public EventCallback<bool> IsVisibleChanged { get; set; }

    /// <summary>
    /// Source of the initial form values and of the product filter in LoadProducts; when null,
    /// OnInitializedAsync returns before filling anything.
    /// </summary>
    [Parameter]
    public QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord? SelectedLicense { get; set; }
    /// <summary>
    /// Raised last on a successful activation, after IsVisibleChanged and OnActivationSuccess, and
    /// never on failure.
    /// </summary>
    [Parameter]
    public EventCallback OnActivated { get; set; }
    /// <summary>
    /// Receives the license key text that ActivateLicense extracted from the server response.
    /// </summary>
    [Parameter]
    public EventCallback<string> OnActivationSuccess { get; set; }
    /// <summary>
    /// Receives a translated or raw error text for every failed activation path except form
    /// validation, which shows its message through SetMessage instead.
    /// </summary>
    [Parameter]
    public EventCallback<string> OnActivationError { get; set; }
    private string ActivationKey { get; set; } = string.Empty;
    private string Email { get; set; } = string.Empty;
    private string ComputerId { get; set; } = string.Empty;
    private string ComputerName { get; set; } = string.Empty;
    /// <summary>
    /// Starting value used until OnInitializedAsync copies the license's type or its own fallback;
    /// ActivateLicense later parses this text as an EComputerType member name.
    /// </summary>
    private string ComputerType { get; set; } = ResourceStrings.GetString(73500);
    private string Product { get; set; } = string.Empty;
    /// <summary>
    /// Default is one of the two entries in AvailableEngineVersions, so the engine version combo
    /// opens with an item already chosen.
    /// </summary>
    private string EngineVersion { get; set; } = ResourceStrings.GetString(69803);
    private string UserData { get; set; } = string.Empty;

    /// <summary>
    /// Filled by LoadEmails, which replaces the whole list, and extended by OnInitializedAsync with
    /// the license's email when that is missing from it.
    /// </summary>
    private List<string> AvailableEmails = new List<string>();
    /// <summary>
    /// Enum member names of EComputerType, or five fixed resource texts if enumerating fails.
    /// </summary>
    private List<string> AvailableMachineTypes = new List<string>();
    /// <summary>
    /// Display texts shown in the product combo; each one must have an entry in ProductValues for
    /// ActivateLicense to resolve the product key it stands for.
    /// </summary>
    private List<string> AvailableProducts = new List<string>();
    /// <summary>
    /// Maps a product display text to the value passed to FindProductByDescription; a text missing
    /// here is looked up by itself.
    /// </summary>
    private Dictionary<string, string> ProductValues = new Dictionary<string, string>();
    /// <summary>
    /// The engine version combo offers only these two fixed entries.
    /// </summary>
    private List<string> AvailableEngineVersions = new List<string>(){ ResourceStrings.GetString(70034), ResourceStrings.GetString(69803) };
    private bool DownloadLicenseFile { get; set; }
    private bool DownloadProductProperties { get; set; }

    /// <summary>
    /// Taken from the session's user profile in OnInitialized and reused as the affiliate ID for
    /// lookups and activation.
    /// </summary>
    private string? _cachedAffiliateID = null;
    /// <summary>
    /// Affiliate user group found at initialization; null when the lookup failed or found nothing,
    /// in which case LoadProducts, LoadEmails and ValidateMaxLicensesPerCustomer each retry the
    /// lookup on their own.
    /// </summary>
    private QlmServerUtils.QlmUserGroup? _cachedAffiliate = null;
    private string _message = string.Empty;
    private bool _isError = false;
    /// <summary>
    /// Zero shows the activation form fields, any other value shows the advanced download
    /// checkboxes; validation failures and Cancel set it back to zero.
    /// </summary>
    private int _activeTabIndex;
    /// <summary>
    /// True only while OnOkClick runs; it shows the loading panel, makes inputs read-only, disables
    /// both buttons and makes HandleKeyDown ignore keys.
    /// </summary>
    private bool _isBusy;
    /// <summary>
    /// Field name to flag; a field counts as flagged only when its key is present with the value
    /// false, which is what SetModified stores.
    /// </summary>
    private Dictionary<string, bool> _modified = new Dictionary<string, bool>();

    /// <summary>
    /// Write audit trail event to log.
    /// </summary>
    private static void LogAuditTrailEvent(string source, int eventID,
        QlmServerUtils.QlmApp.EventType eventType, string category, string user, string details)
    {
        // The user argument is an empty string in every call from this file, so these audit
        // entries carry no user name; the named user is recorded only through AuditTrailMgr after
        // successful activations.
        QlmPortal.LogEvent(source, eventID, eventType, category, user, details);
    }

    /// <summary>
    /// Marks a field as invalid for styling; despite the name, nothing here tracks edits, only
    /// validation failures.
    /// </summary>
    private void SetModified(string fieldName)
        => _modified[fieldName] = false;
    /// <summary>
    /// True only for fields that ValidateFormWeb flagged in its latest run, because the dictionary
    /// is cleared at the start of each validation.
    /// </summary>
    private bool IsModified(string fieldName)
        => _modified.TryGetValue(fieldName, out bool value) && !value;
    private void ClearModifiedFields()
        => _modified.Clear();
    /// <summary>
    /// Returns a resource text for a flagged field and an empty string otherwise.
    /// </summary>
    private string ShowReadOnly(string fieldName)
        => (IsModified(fieldName)) ? ResourceStrings.GetString(101221) : "";

    /// <summary>
    /// Keyboard shortcuts for the popup: one configured key value runs OK and another runs Cancel,
    /// compared by exact text against e.Key.
    /// </summary>
    private async Task HandleKeyDown(KeyboardEventArgs e)
    {
        // Ignoring keys while busy stops a second activation from starting while the first is
        // still waiting on the server.
        if (_isBusy)
        {
            return;
        }

        if (e.Key == ResourceStrings.GetString(99587))
        {
            await OnOkClick();
        }
        else if (e.Key == ResourceStrings.GetString(113595))
        {
            await OnCancelClick();
        }
    }

    /// <summary>
    /// Runs before OnInitializedAsync; whatever it caches here is what LoadProducts and LoadEmails
    /// use first.
    /// </summary>
    protected override void OnInitialized()
    {
        try
        {
            // Null when there is no session or profile; the log line below then shows only the
            // prefix text.
            _cachedAffiliateID = PortalSession?.UserProfile?.AffiliateID;

            LogAuditTrailEvent(ResourceStrings.GetString(98490), BlobArrayReader.GetInt32(209), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(98511), "", ResourceStrings.GetString(98345) + _cachedAffiliateID);
            // If this throws, the catch logs it and _cachedAffiliate stays null, so later loaders
            // fall back to their own lookups.
            _cachedAffiliate = GetPortalApp().GetCachedUserGroup(_cachedAffiliateID, PortalSession);
        }
        catch (Exception exc)
        {
            LogAuditTrailEvent(ResourceStrings.GetString(98490), BlobArrayReader.GetInt32(210), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(98511), "", ResourceStrings.GetString(111091) + exc.Message);
        }

        // Runs outside the try so the machine type list is filled even when the affiliate lookup
        // failed.
        LoadComputerTypes();
    }

    protected override async Task OnInitializedAsync()
    {
        // Blazor runs this once per component instance, so a popup created hidden or without a
        // license keeps the empty defaults even if those parameters change later.
        if (SelectedLicense == null || !IsVisible)
        {
            return;
        }

        // Products are loaded before emails and before the license values are copied, because the
        // check below decides whether the license's product text must be appended to the loaded
        // list.
        if (AvailableProducts.Count == 0)
        {
            LoadProducts();
        }

        if (AvailableEmails.Count == 0)
        {
            LoadEmails();
        }

        // Once per opening (the page adds the popup when it opens). It ran at every parameter pass, so the
        // page's render for a refusal's error popup put the licence's values back over what was typed.
        ActivationKey = SelectedLicense.ActivationKey ?? string.Empty;
        Email = SelectedLicense.Email ?? string.Empty;
        ComputerId = SelectedLicense.ComputerId ?? string.Empty;
        ComputerName = SelectedLicense.ComputerName ?? string.Empty;
        // A license with no computer type gets a fixed fallback text, which ActivateLicense parses
        // as an enum member name.
        ComputerType = SelectedLicense.ComputerType ?? ResourceStrings.GetString(110881);
        UserData = SelectedLicense.UserData ?? string.Empty;
        // Builds the display text from name and versions joined by two resource separators; for
        // example name Pro, major 5 and minor 0 give Pro, the first separator, 5, the second
        // separator, 0. It must match an item text from LoadProducts for the ProductValues lookup
        // in ActivateLicense to find the product key.
        Product = SelectedLicense.ProductName + ResourceStrings.GetString(111298) + SelectedLicense.MajorVersion + ResourceStrings.GetString(111307) + SelectedLicense.MinorVersion;

        // Make sure the selected license's email and product can be shown in the combo boxes
        if (!string.IsNullOrEmpty(Email))
        {
            // Without this, a combo bound to a value outside its data list could show no selection
            // even though Email holds a value.
            if (!AvailableEmails.Contains(Email))
            {
                AvailableEmails.Add(Email);
            }
        }

        if (!string.IsNullOrEmpty(Product))
        {
            // Appended after LoadProducts sorted the list, so this entry sits at the end; mapping
            // the text to itself makes ActivateLicense search for the product by this display
            // text.
            if (!AvailableProducts.Contains(Product))
            {
                AvailableProducts.Add(Product);
                ProductValues[Product] = Product;
            }
        }

        LogAuditTrailEvent(ResourceStrings.GetString(111305), BlobArrayReader.GetInt32(693), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(111324), "", ResourceStrings.GetString(111148) + Product + ResourceStrings.GetString(111121) + AvailableProducts.Count + ResourceStrings.GetString(111502) + AvailableEmails.Count);
    }

    /// <summary>
    /// Fills AvailableProducts and ProductValues from the portal's product catalogue as seen by the
    /// affiliate and the user's profile, keeping only the selected license's product when it has an
    /// ID. Errors are logged and leave whatever the lists held when the exception occurred.
    /// </summary>
    private void LoadProducts()
    {
        try
        {
            LogAuditTrailEvent(ResourceStrings.GetString(111254), BlobArrayReader.GetInt32(278), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(111341), "", ResourceStrings.GetString(111296));

            // Loads once per instance. Later calls keep the first list, including any product
            // OnInitializedAsync added.
            if (AvailableProducts.Count > 0)
            {
                LogAuditTrailEvent(ResourceStrings.GetString(111254), BlobArrayReader.GetInt32(259), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(111341), "", ResourceStrings.GetString(108581) + AvailableProducts.Count + ResourceStrings.GetString(108665));
                return;
            }

            string error = string.Empty;
            QlmServerUtils.QlmUserGroup? affiliate = _cachedAffiliate;
            // A failed retry is logged and the code carries on with a null affiliate, which
            // PopulateProducts receives as is; LoadEmails instead stops on the same failure.
            if (affiliate == null)
            {
                LogAuditTrailEvent(ResourceStrings.GetString(111254), BlobArrayReader.GetInt32(231), QlmServerUtils.QlmApp.EventType.warning, ResourceStrings.GetString(111341), "", ResourceStrings.GetString(108627));
                try
                {
                    affiliate = GetPortalApp().GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession);
                }
                catch (Exception exc)
                {
                    LogAuditTrailEvent(ResourceStrings.GetString(111254), BlobArrayReader.GetInt32(236), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(111341), "", ResourceStrings.GetString(108942) + exc.Message);
                }
            }

            global::QlmPortal.QlmProducts products = new global::QlmPortal.QlmProducts(GetPortalApp());
            List<SelectListItem> items = new List<SelectListItem>();
            List<SelectListItem> items2 = new List<SelectListItem>();
            // Fills the first list with product entries whose Value is a description that
            // FindProductByDescription can resolve; only the first list is read below.
            products.PopulateProducts(items, items2, affiliate, PortalSession?.UserProfile, out error);
            // A reported error is only logged; whatever items were filled are still processed.
            if (!string.IsNullOrEmpty(error))
            {
                LogAuditTrailEvent(ResourceStrings.GetString(111254), BlobArrayReader.GetInt32(279), QlmServerUtils.QlmApp.EventType.warning, ResourceStrings.GetString(111341), "", ResourceStrings.GetString(109033) + error);
            }

            // Zero means no filtering: with no selected license, or a license with product ID 0,
            // every product found is offered.
            int productID = SelectedLicense?.ProductID ?? 0;
            // Cleared just before rebuilding so the two collections stay in step: every text added
            // below gets exactly one ProductValues entry.
            AvailableProducts.Clear();
            ProductValues.Clear();
            LogAuditTrailEvent(ResourceStrings.GetString(111254), BlobArrayReader.GetInt32(237), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(111341), "", ResourceStrings.GetString(109006) + productID);
            foreach (SelectListItem item in items)
            {
                QlmServerUtils.QlmProduct product = products.FindProductByDescription(item.Value);
                // Items whose description resolves to no product are dropped silently.
                if (product != null)
                {
                    // For example, with productID 7, an item whose product has ID 7 is added and
                    // one with ID 3 is only logged as skipped.
                    if (productID == 0 || product.ID == productID)
                    {
                        // Several items can share the same product ID, for instance different
                        // version texts of one product, and all of them pass the filter.
                        AvailableProducts.Add(item.Text);
                        ProductValues[item.Text] = item.Value;
                        LogAuditTrailEvent(ResourceStrings.GetString(111254), BlobArrayReader.GetInt32(240), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(111341), "", ResourceStrings.GetString(108845) + item.Text + ResourceStrings.GetString(108875) + product.ID + ResourceStrings.GetString(106531));
                    }
                    else
                    {
                        LogAuditTrailEvent(ResourceStrings.GetString(111254), BlobArrayReader.GetInt32(239), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(111341), "", ResourceStrings.GetString(106546) + item.Text + ResourceStrings.GetString(108875) + product.ID + ResourceStrings.GetString(106523) + productID);
                    }
                }
            }

            LogAuditTrailEvent(ResourceStrings.GetString(111254), BlobArrayReader.GetInt32(280), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(111341), "", ResourceStrings.GetString(106804) + AvailableProducts.Count + ResourceStrings.GetString(108049) + productID + ResourceStrings.GetString(108107));
            // Only the display list is sorted; ProductValues is keyed by text, so its order does
            // not matter.
            AvailableProducts.Sort(NaturalStringComparer.Instance);
        }
        catch (Exception exc)
        {
            LogAuditTrailEvent(ResourceStrings.GetString(111254), BlobArrayReader.GetInt32(283), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(111341), "", exc.Message);
            LogAuditTrailEvent(ResourceStrings.GetString(111254), BlobArrayReader.GetInt32(679), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(111341), "", ResourceStrings.GetString(108345) + exc.Message);
        }
    }

    /// <summary>
    /// Rebuilds the machine type list from the EComputerType enum on each call, in the order
    /// Enum.GetValues returns, which is ascending by underlying value.
    /// </summary>
    private void LoadComputerTypes()
    {
        try
        {
            LogAuditTrailEvent(ResourceStrings.GetString(121380), BlobArrayReader.GetInt32(571), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(121354), "", ResourceStrings.GetString(121372));

            AvailableMachineTypes.Clear();
            Array types = Enum.GetValues(typeof(QlmAspService.EComputerType));
            foreach (QlmAspService.EComputerType type in types)
            {
                // ToString gives the member name, which is the text Enum.Parse in ActivateLicense
                // turns back into the enum value.
                AvailableMachineTypes.Add(type.ToString());
            }

            LogAuditTrailEvent(ResourceStrings.GetString(121380), BlobArrayReader.GetInt32(680), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(121354), "", ResourceStrings.GetString(121471) + AvailableMachineTypes.Count + ResourceStrings.GetString(121437));
        }
        catch (Exception exc)
        {
            LogAuditTrailEvent(ResourceStrings.GetString(121380), BlobArrayReader.GetInt32(681), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(121354), "", ResourceStrings.GetString(121781) + exc.Message);
            // Replaces the list object entirely, so any names added before the exception are
            // discarded in favour of these five fixed texts.
            AvailableMachineTypes = new List<string>() { ResourceStrings.GetString(121845), ResourceStrings.GetString(121792), ResourceStrings.GetString(121637), ResourceStrings.GetString(121644), ResourceStrings.GetString(121655) };
        }
    }

    /// <summary>
    /// Sets the busy flag first so HandleKeyDown and the disabled buttons stop a second click from
    /// starting another activation.
    /// </summary>
    private async Task OnOkClick()
    {
        _isBusy = true;
        StateHasChanged();
        // StateHasChanged only queues a render; yielding lets that render with the loading panel
        // and disabled controls reach the browser before ActivateLicense starts its blocking
        // server calls.
        await Task.Yield();

        try
        {
            (bool success, _, string licenseKey) = await ActivateLicense();
            // On failure the popup stays open with the user's input intact, because errors were
            // already sent through OnActivationError inside ActivateLicense.
            if (success)
            {
                IsVisible = false;
                // The parent learns the popup closed before it hears about the success, so its
                // handlers see the hidden state.
                await IsVisibleChanged.InvokeAsync(IsVisible);
                await OnActivationSuccess.InvokeAsync(licenseKey);
                await OnActivated.InvokeAsync();
            }
        }
        finally
        {
            // Runs even if ActivateLicense or a callback throws, so the form never stays locked.
            _isBusy = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Performs the whole activation and returns whether it succeeded, the computer key and the
    /// license key. Each failure sends one error through OnActivationError, except form validation,
    /// which uses SetMessage; unexpected exceptions are caught at the end and reported the same
    /// way.
    /// </summary>
    private async Task<(bool success, string computerKey, string licenseKey)> ActivateLicense()
    {
        bool activated = false;
        string computerKey = string.Empty;
        string licenseKey = string.Empty;
        string message = string.Empty;
        QlmPortalApp portalApp = GetPortalApp();
        QlmAspService.EComputerType computerType = default;

        try
        {
            if (portalApp == null)
            {
                // With no portal app there is nothing to activate against, so the error goes out
                // before any validation or logging.
                await OnActivationError.InvokeAsync(T(ResourceStrings.GetString(101845)));
                return (false, computerKey, licenseKey);
            }

            LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(96), QlmServerUtils.QlmApp.EventType.info, ResourceStrings.GetString(98521), "", ResourceStrings.GetString(98521));

            // Validation failures already show their message and switch to the first tab, so this
            // path returns without raising OnActivationError.
            if (!ValidateFormWeb())
            {
                return (activated, computerKey, licenseKey);
            }

            QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
            string computerId = ComputerId;
            string activationKey = ActivationKey;
            string productKey = string.Empty;

            // Map the selected product text to its product key
            try
            {
                // The lookup translates the combo's display text into the value
                // FindProductByDescription expects; a text not in the map, such as a hand-typed
                // one, is used as is.
                if (!string.IsNullOrEmpty(Product) && ProductValues.TryGetValue(Product, out string? value))
                {
                    productKey = value;
                    LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(683), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(98521), "", ResourceStrings.GetString(98331) + productKey);
                }
                else
                {
                    productKey = Product;
                    LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(684), QlmServerUtils.QlmApp.EventType.warning, ResourceStrings.GetString(98521), "", ResourceStrings.GetString(98374) + productKey);
                }
            }
            catch (Exception exc)
            {
                LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(685), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(98521), "", ResourceStrings.GetString(98712) + exc.Message);
                // Falling back to the display text lets FindProductByDescription still try to
                // match it.
                productKey = Product;
            }

            global::QlmPortal.QlmProducts products = new global::QlmPortal.QlmProducts(GetPortalApp());
            QlmServerUtils.QlmProduct product = products.FindProductByDescription(productKey);

            // Stops before any server call when neither the mapped key nor the raw text names a
            // known product.
            if (product == null)
            {
                // The format's placeholder receives the product key that failed to resolve.
                string error = string.Format(T(ResourceStrings.GetString(98760)), (object)productKey);
                LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(112), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(98521), "", error);
                await OnActivationError.InvokeAsync(error);
                return (false, computerKey, licenseKey);
            }

            string email = string.Empty;
            try
            {
                email = Email;
            }
            catch { }

            string licenseEmail = string.Empty;
            string submittedEmail = email;
            if (SelectedLicense != null)
            {
                licenseEmail = SelectedLicense.Email ?? string.Empty;
            }

            // A new email for this license must respect the per-customer key limit
            if (!string.IsNullOrEmpty(submittedEmail) && submittedEmail != licenseEmail
                && !ValidateMaxLicensesPerCustomer(email, product.ID, activationKey, 1, ref message))
            {
                LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(686), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(98521), "", message);
                await OnActivationError.InvokeAsync(message);
                return (false, computerKey, licenseKey);
            }

            string computerName = string.Empty;
            try
            {
                computerName = ComputerName;
            }
            catch { }

            try
            {
                // Enum.Parse accepts a member name exactly as cased or a numeric text; any other
                // text, or null, throws and lands on the enum's default value.
                computerType = (QlmAspService.EComputerType)Enum.Parse(typeof(QlmAspService.EComputerType), ComputerType);
            }
            catch
            {
                computerType = default;
            }

            // This resource value is the fallback only if reading EngineVersion throws; otherwise
            // it is replaced on the next line.
            string engineVersion = ResourceStrings.GetString(100054);
            try
            {
                engineVersion = EngineVersion;
            }
            catch { }

            string userData = string.Empty;
            try
            {
                userData = UserData;
            }
            catch { }

            // Affiliate: the session's affiliate, else the license's user group, else the default user group
            string affiliateID = string.Empty;
            try
            {
                // The cached session affiliate wins whenever it is non-empty; the license's user
                // group is used only when the session has none.
                affiliateID = _cachedAffiliateID ?? string.Empty;
                if (string.IsNullOrEmpty(affiliateID))
                {
                    if (SelectedLicense != null && !string.IsNullOrEmpty(SelectedLicense.UserGroup))
                    {
                        affiliateID = SelectedLicense.UserGroup;
                    }
                    else
                    {
                        // An empty ID asks the portal for its default group; a null result leaves
                        // affiliateID empty.
                        QlmServerUtils.QlmUserGroup userGroup = GetPortalApp().GetCachedUserGroup(string.Empty, PortalSession);
                        if (userGroup != null)
                        {
                            affiliateID = userGroup.AffiliateID;
                        }
                    }
                }
            }
            catch { }

            bool downloadLicenseFile = DownloadLicenseFile;
            bool downloadProductProperties = DownloadProductProperties;
            string response = string.Empty;

            // The shared License object must describe this product, with its encryption key and
            // GUID, before any activation or parse call, since those calls run against whatever
            // product was defined last.
            GetPortalApp().License.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.GUID);
            // The format gets major then minor version; for example major 5 and minor 0 give both
            // numbers placed into the resource format text.
            GetPortalApp().License.ApplicationVersion = string.Format(ResourceStrings.GetString(100246), (object)product.MajorVersion, (object)product.MinorVersion);

            // The checkboxes pick one of three paths: license file requested, which may also fetch
            // product properties; product properties only; or neither, which just activates.
            if (downloadLicenseFile)
            {
                // The return value is not used (false: the call failed, its error in the response); success is decided only by ParseResults.
                GetPortalApp().License.ValidateAndActivateLicenseOnServer(GetPortalApp().webServiceUrl,
                        activationKey,
                        email,
                        string.Empty,
                        computerId,
                        computerName,
                        engineVersion,
                        userData,
                        affiliateID,
                        default(QlmAspService.EComputerType),
                        out response);
                {
                    // On success ParseResults leaves the license key in message and fills
                    // licenseInfo; on failure message holds the server's error text.
                    if (GetPortalApp().License.ParseResults(response, ref licenseInfo, ref message))
                    {
                        licenseKey = message;
                        // Records the activation against the session user, or a fixed resource
                        // name when there is no profile.
                        GetPortalApp().AuditTrailMgr.AddAuditTrailRecord(BlobArrayReader.GetInt32(188),
                            ResourceStrings.GetString(100343),
                            licenseKey,
                            PortalSession?.UserProfile?.UserName ?? ResourceStrings.GetString(100130));
                        computerKey = licenseInfo.ComputerKey ?? string.Empty;

                        // The full server response text, not only the key, becomes the content of
                        // the downloaded license file.
                        await HandleLicenseFileDownload(response, GetPortalApp().defaultLicenseFile);
                        LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(687), QlmServerUtils.QlmApp.EventType.info, ResourceStrings.GetString(98521), "", ResourceStrings.GetString(100103));

                        if (downloadProductProperties)
                        {
                            // Reuses the response variable for the properties call's raw output,
                            // which is not read afterwards in this branch.
                            string productProperties = GetPortalApp().License.GetProductProperties(GetPortalApp().webServiceUrl, activationKey, out response);
                            if (!string.IsNullOrEmpty(productProperties))
                            {
                                await HandleProductPropertiesFileDownload(productProperties, GetPortalApp().defaultProductPropertiesFile);
                                LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(212), QlmServerUtils.QlmApp.EventType.info, ResourceStrings.GetString(98521), "", ResourceStrings.GetString(114628));
                            }
                        }

                        // Set after both downloads, whose own failures are caught and shown
                        // through SetMessage inside the download helpers, so a failed download
                        // does not undo the activation result.
                        activated = true;
                    }
                    else
                    {
                        // The error goes to the parent in translated form, while the log keeps the
                        // raw server response.
                        string error = TranslateServerError(message);
                        await OnActivationError.InvokeAsync(error);
                        LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(688), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(98521), "", ResourceStrings.GetString(114460) + response);
                        activated = false;
                    }
                }
            }
            else if (downloadProductProperties)
            {
                // Same activation call as the plain path; the only difference is that product
                // properties are fetched and downloaded after a successful parse.
                GetPortalApp().License.ActivateLicenseForUserEx(GetPortalApp().webServiceUrl,
                    activationKey,
                    email,
                    computerId,
                    computerName,
                    engineVersion,
                    userData,
                    affiliateID,
                    computerType,
                    out response);

                if (GetPortalApp().License.ParseResults(response, ref licenseInfo, ref message))
                {
                    licenseKey = message;
                    GetPortalApp().AuditTrailMgr.AddAuditTrailRecord(BlobArrayReader.GetInt32(550),
                        ResourceStrings.GetString(114558),
                        licenseKey,
                        PortalSession?.UserProfile?.UserName ?? ResourceStrings.GetString(100130));
                    computerKey = licenseInfo.ComputerKey ?? string.Empty;
                    // Marked activated before fetching properties, so an empty or failed
                    // properties download still counts as success.
                    activated = true;

                    string productProperties = GetPortalApp().License.GetProductProperties(GetPortalApp().webServiceUrl, activationKey, out response);
                    if (!string.IsNullOrEmpty(productProperties))
                    {
                        await HandleProductPropertiesFileDownload(productProperties, GetPortalApp().defaultProductPropertiesFile);
                        LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(689), QlmServerUtils.QlmApp.EventType.info, ResourceStrings.GetString(98521), "", ResourceStrings.GetString(114628));
                    }
                }
                else
                {
                    string error = TranslateServerError(message);
                    await OnActivationError.InvokeAsync(error);
                    LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(211), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(98521), "", ResourceStrings.GetString(114460) + response);
                    activated = false;
                }
            }
            else
            {
                GetPortalApp().License.ActivateLicenseForUserEx(GetPortalApp().webServiceUrl,
                    activationKey,
                    email,
                    computerId,
                    computerName,
                    engineVersion,
                    userData,
                    affiliateID,
                    computerType,
                    out response);

                if (GetPortalApp().License.ParseResults(response, ref licenseInfo, ref message))
                {
                    licenseKey = message;
                    // When the first parse gave a non-empty value, the response is parsed again
                    // and the first list item's value, if any, replaces the license key; only the
                    // item list of this second parse is read.
                    if (!string.IsNullOrEmpty(message))
                    {
                        bool parsed = false;
                        QlmLicenseLib.ResultDataMgr results = QlmLicenseLib.QlmLicense.ParseAllResults(response,
                            string.Empty,
                            string.Empty,
                            true,
                            out string parseError,
                            ref parsed);

                        if (results.ListItems.Count > 0)
                        {
                            licenseKey = results.ListItems[0].ItemValue;
                        }
                    }

                    GetPortalApp().AuditTrailMgr.AddAuditTrailRecord(BlobArrayReader.GetInt32(15),
                        ResourceStrings.GetString(110801),
                        licenseKey,
                        PortalSession?.UserProfile?.UserName ?? ResourceStrings.GetString(100130));
                    computerKey = licenseInfo.ComputerKey ?? string.Empty;
                    activated = true;
                }
                else
                {
                    string error = TranslateServerError(message);
                    await OnActivationError.InvokeAsync(error);
                    LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(109), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(98521), "", ResourceStrings.GetString(114460) + response);
                    activated = false;
                }
            }
        }
        catch (Exception ex)
        {
            // Covers exceptions from any server, parse or database call above; the parent gets the
            // raw exception text without translation.
            await OnActivationError.InvokeAsync(ex.Message);
            LogAuditTrailEvent(ResourceStrings.GetString(101686), BlobArrayReader.GetInt32(111), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(98521), "", ex.Message);
            return (false, computerKey, licenseKey);
        }

        return (activated, computerKey, licenseKey);
    }

    /// <summary>
    /// Turns known server error texts into translated messages by looking for marker substrings in
    /// a fixed order, and returns the server text unchanged when none match. Null or empty input
    /// comes back as is.
    /// </summary>
    private string TranslateServerError(string serverError)
    {
        if (string.IsNullOrEmpty(serverError))
        {
            return serverError;
        }

        // This case needs both markers and a regex match; its two capture groups fill the two
        // placeholders of the translated format. If the markers are present but the regex does not
        // match, the checks below still run.
        if (serverError.Contains(ResourceStrings.GetString(122022)) && serverError.Contains(ResourceStrings.GetString(122043)))
        {
            Match match = Regex.Match(serverError, ResourceStrings.GetString(122085));
            if (match.Success)
            {
                string first = match.Groups[1].Value;
                string second = match.Groups[2].Value;
                return string.Format(T(ResourceStrings.GetString(121945)), (object)first, (object)second);
            }
        }

        // Checked in order, so a text carrying more than one marker gets the message of the first
        // check it meets.
        if (serverError.Contains(ResourceStrings.GetString(119588)))
        {
            return T(ResourceStrings.GetString(120009));
        }

        if (serverError.Contains(ResourceStrings.GetString(119911)))
        {
            return T(ResourceStrings.GetString(119934));
        }

        return serverError;
    }

    /// <summary>
    /// Checks the required fields, flags each failing one through SetModified and keeps the message
    /// of the first failure only. On any failure it shows that message, switches to the first tab
    /// where the fields live, and returns false; ComputerName and UserData are never checked.
    /// </summary>
    private bool ValidateFormWeb()
    {
        // Flags from a previous attempt are dropped first, so fields corrected since then lose
        // their invalid style.
        this.ClearModifiedFields();
        bool isValid = true;
        string message = "";

        // Validate ActivationKey
        if (string.IsNullOrWhiteSpace(ActivationKey))
        {
            this.SetModified(ResourceStrings.GetString(120143));
            isValid = false;
            // The first failure sets message without a guard; every later check fills it only when
            // it is still empty, so the activation key message takes priority.
            message = T(ResourceStrings.GetString(120482));
        }

        // Validate Email
        string email = Email?.Trim() ?? string.Empty;
        if (string.IsNullOrWhiteSpace(email))
        {
            this.SetModified(ResourceStrings.GetString(120522));
            isValid = false;
            if (string.IsNullOrEmpty(message))
            {
                message = T(ResourceStrings.GetString(120524));
            }
        }
        else if (!string.Equals(email, ResourceStrings.GetString(120357), StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                var address = new System.Net.Mail.MailAddress(email);
                if (address.Address != email)
                {
                    this.SetModified(ResourceStrings.GetString(120522));
                    isValid = false;
                    if (string.IsNullOrEmpty(message))
                    {
                        message = T(ResourceStrings.GetString(120366));
                    }
                }
            }
            catch
            {
                this.SetModified(ResourceStrings.GetString(120522));
                isValid = false;
                if (string.IsNullOrEmpty(message))
                {
                    message = T(ResourceStrings.GetString(120366));
                }
            }
        }

        // Validate Product
        if (string.IsNullOrWhiteSpace(Product))
        {
            this.SetModified(ResourceStrings.GetString(120831));
            isValid = false;
            if (string.IsNullOrEmpty(message))
            {
                message = T(ResourceStrings.GetString(120773));
            }
        }

        // Validate ComputerId
        if (string.IsNullOrWhiteSpace(ComputerId))
        {
            this.SetModified(ResourceStrings.GetString(120608));
            isValid = false;
            if (string.IsNullOrEmpty(message))
            {
                message = T(ResourceStrings.GetString(118403));
            }
        }

        // Validate ComputerType
        if (string.IsNullOrWhiteSpace(ComputerType))
        {
            this.SetModified(ResourceStrings.GetString(118512));
            isValid = false;
            if (string.IsNullOrEmpty(message))
            {
                message = T(ResourceStrings.GetString(118481));
            }
        }

        // Validate EngineVersion
        if (string.IsNullOrWhiteSpace(EngineVersion))
        {
            this.SetModified(ResourceStrings.GetString(118328));
            isValid = false;
            if (string.IsNullOrEmpty(message))
            {
                message = T(ResourceStrings.GetString(118394));
            }
        }

        // All failing fields stay flagged even though only one message is shown.
        if (!isValid)
        {
            SetMessage(message, true);
            // Returning to the first tab puts the flagged fields in view, since the advanced tab
            // holds only the checkboxes.
            _activeTabIndex = 0;
            StateHasChanged();
        }

        return isValid;
    }

    /// <summary>
    /// Validates that generating the specified number of activation keys for an email
    /// and product will not exceed the affiliate's maximum keys per customer.
    /// </summary>
    /// <param name="email">Email address of the customer</param>
    /// <param name="productID">Product ID</param>
    /// <param name="activationKey">Activation key used to narrow the count</param>
    /// <param name="numKeysToCreate">Number of new keys to create</param>
    /// <param name="errorMessage">Error message if validation fails</param>
    /// <returns>True if validation passes, false if the limit would be exceeded</returns>
    protected bool ValidateMaxLicensesPerCustomer(string email, int productID, string activationKey, int numKeysToCreate, ref string errorMessage)
    {
        // Starts false, so if the email is empty and no limit applies, no query runs and the
        // method returns false.
        bool isValid = false;
        System.Data.Common.DbConnection? connection = null;
        QlmServerUtils.QlmUserGroup? affiliate = null;

        errorMessage = string.Empty;
        affiliate = _cachedAffiliate;
        // Opened before the limit check so the finally block closes it on every exit, including
        // the early return for an unlimited affiliate.
        connection = OpenProductLicenseConnection(GetPortalApp().connectionString);

        if (affiliate == null)
        {
            try
            {
                affiliate = GetPortalApp().GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession);
            }
            catch (Exception exc)
            {
                LogAuditTrailEvent(ResourceStrings.GetString(116364), BlobArrayReader.GetInt32(273), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(116449), "", ResourceStrings.GetString(116416) + exc.Message);
            }
        }

        try
        {
            // With no affiliate the limit stays at -1, so a missing or unresolved affiliate means
            // no limit.
            long maxKeys = -1L;
            if (affiliate != null)
            {
                maxKeys = affiliate.MaxKeysPerCustomer;
            }

            // -1 means unlimited
            if (maxKeys == -1L)
            {
                return true;
            }

            string filter = "";
            if (!string.IsNullOrEmpty(email))
            {
                email = email.Trim();

                var syntax = ZallaTra.ZallaTraFactory.SqlSyntax.SqlServer;
                // The lower-cased configured syntax is compared to one resource value: a match
                // keeps SqlServer syntax, anything else switches to the generic Sql syntax.
                if (GetPortalApp().sqlSyntax.ToLower() != ResourceStrings.GetString(116272))
                {
                    syntax = ZallaTra.ZallaTraFactory.SqlSyntax.Sql;
                }

                var sqlBuilder = new ZallaTra.WelteVik(syntax);
                // Each condition pairs a column resource with its value, a shared operator
                // resource and an SQL type; when an activation key is given, a third condition on
                // it is added with one extra resource argument.
                sqlBuilder.AddWhereEntry(ResourceStrings.GetString(116276), productID.ToString(), ResourceStrings.GetString(116226), ZallaTra.WelteVik.SqlType.SqlInt);
                sqlBuilder.AddWhereEntry(ResourceStrings.GetString(116241), email, ResourceStrings.GetString(116226), ZallaTra.WelteVik.SqlType.SqlNVarChar);
                if (!string.IsNullOrEmpty(activationKey))
                {
                    sqlBuilder.AddWhereEntry(ResourceStrings.GetString(116251), activationKey, ResourceStrings.GetString(116226), ZallaTra.WelteVik.SqlType.SqlNVarChar, ResourceStrings.GetString(116343));
                }

                string whereClause = sqlBuilder.GetWhereClause();
                filter = ResourceStrings.GetString(128655) + whereClause;

                // Count the existing keys
                System.Data.Common.DbCommand command = ZallaTra.ZallaTraFactory.CreateCommand(connection);
                command.CommandType = CommandType.Text;
                // The command text is a fixed prefix, the built filter and a fixed suffix, with
                // the result read as a single scalar count.
                command.CommandText = ResourceStrings.GetString(116288) + filter + ResourceStrings.GetString(128651);

                object result = command.ExecuteScalar();
                int count = 0;
                // A null or DBNull result counts as zero existing keys.
                if (result != null && result != DBNull.Value)
                {
                    count = Convert.ToInt32(result);
                }

                // Check if adding new keys would exceed limit
                if (count + numKeysToCreate > maxKeys)
                {
                    // The message names the email and the limit, not the current count.
                    errorMessage = string.Format(T(ResourceStrings.GetString(128663)), (object)email, (object)maxKeys.ToString());
                    isValid = false;
                }
                else
                {
                    isValid = true;
                }
            }
        }
        catch (Exception exc)
        {
            LogAuditTrailEvent(ResourceStrings.GetString(116364), BlobArrayReader.GetInt32(272), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(116449), "", exc.Message);
            // Any query or connection error blocks the activation rather than letting it through.
            return false;
        }
        finally
        {
            if (connection != null)
            {
                connection.Close();
            }
        }

        return isValid;
    }

    /// <summary>
    /// Creates a connection for the given string and opens it. If the factory returns null, null
    /// comes back; if Open throws, the error is logged and the created but unopened connection is
    /// still returned.
    /// </summary>
    private System.Data.Common.DbConnection? OpenProductLicenseConnection(string connectionString)
    {
        System.Data.Common.DbConnection? connection = null;

        try
        {
            connection = ZallaTra.ZallaTraFactory.CreateConnection(connectionString);
            if (connection != null)
            {
                connection.Open();
            }
        }
        catch (Exception exc)
        {
            LogAuditTrailEvent(ResourceStrings.GetString(125118), BlobArrayReader.GetInt32(141), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(125665), string.Empty, exc.Message);
        }

        return connection;
    }

    /// <summary>
    /// Stores the text and error flag and logs them as a failure or an informational event
    /// depending on the flag, then requests a render.
    /// </summary>
    private void SetMessage(string msg, bool isError)
    {
        _message = msg;
        _isError = isError;
        if (isError)
        {
            LogAuditTrailEvent(ResourceStrings.GetString(125683), BlobArrayReader.GetInt32(228), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(72811), "", msg);
        }
        else
        {
            LogAuditTrailEvent(ResourceStrings.GetString(125683), BlobArrayReader.GetInt32(333), QlmServerUtils.QlmApp.EventType.info, ResourceStrings.GetString(72811), "", msg);
        }

        StateHasChanged();
    }

    /// <summary>
    /// Leaves _isBusy untouched, because the Cancel button and the key shortcut are both blocked
    /// while an activation runs.
    /// </summary>
    private async Task OnCancelClick()
    {
        // Resets the first tab for the next time the popup opens; the field values are reloaded
        // then by OnInitializedAsync.
        IsVisible = false;
        _activeTabIndex = 0;
        await IsVisibleChanged.InvokeAsync(IsVisible);
    }

    /// <summary>
    /// Returns a new snapshot of the current form values for the parent; strings and booleans are
    /// copied by value, so later edits in the popup do not change it.
    /// </summary>
    public ActivationData GetActivationData()
    {
        return new ActivationData()
        {
            ActivationKey = ActivationKey,
            Email = Email,
            ComputerId = ComputerId,
            ComputerName = ComputerName,
            ComputerType = ComputerType,
            EngineVersion = EngineVersion,
            UserData = UserData,
            DownloadLicenseFile = DownloadLicenseFile,
            DownloadProductProperties = DownloadProductProperties
        };
    }

    /// <summary>
    /// Replaces AvailableEmails with the addresses visible to the affiliate in the current session.
    /// It stops early, keeping the old list, when the affiliate retry throws or when there is no
    /// session or HTTP session; other errors are caught and logged.
    /// </summary>
    private void LoadEmails()
    {
        try
        {
            LogAuditTrailEvent(ResourceStrings.GetString(73125), BlobArrayReader.GetInt32(289), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(73144), "", ResourceStrings.GetString(73199));

            QlmServerUtils.QlmUserGroup? affiliate = _cachedAffiliate;
            if (affiliate == null)
            {
                LogAuditTrailEvent(ResourceStrings.GetString(73125), BlobArrayReader.GetInt32(290), QlmServerUtils.QlmApp.EventType.warning, ResourceStrings.GetString(73144), "", ResourceStrings.GetString(73201));
                try
                {
                    affiliate = GetPortalApp().GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession);
                }
                catch (Exception exc)
                {
                    LogAuditTrailEvent(ResourceStrings.GetString(73125), BlobArrayReader.GetInt32(291), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(73144), "", ResourceStrings.GetString(73002) + exc.Message);
                    return;
                }
            }

            string error = string.Empty;
            global::QlmPortal.QlmEmails emails = new global::QlmPortal.QlmEmails(GetPortalApp(), affiliate);
            // The check comes after the loader object is built, but before any addresses are
            // requested, because LoadEmailAddresses works through the session.
            if (PortalSession == null || PortalSession.GetHttpSession() == null)
            {
                LogAuditTrailEvent(ResourceStrings.GetString(73125), BlobArrayReader.GetInt32(484), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(73144), "", ResourceStrings.GetString(72965));
                return;
            }

            // The new list replaces the old one, so an email that OnInitializedAsync appended
            // remains only if the loader returns it again.
            AvailableEmails = emails.LoadEmailAddresses(affiliate, null, PortalSession, out error);
            if (!string.IsNullOrEmpty(error))
            {
                LogAuditTrailEvent(ResourceStrings.GetString(73125), BlobArrayReader.GetInt32(292), QlmServerUtils.QlmApp.EventType.warning, ResourceStrings.GetString(73144), "", ResourceStrings.GetString(73059) + error);
            }

            LogAuditTrailEvent(ResourceStrings.GetString(73125), BlobArrayReader.GetInt32(293), QlmServerUtils.QlmApp.EventType.success, ResourceStrings.GetString(73144), "", ResourceStrings.GetString(73026) + AvailableEmails.Count + ResourceStrings.GetString(73034) + PortalSession.OptimizeEmailLoading);

            // Needed when the refresh icon triggers the reload, so the combo shows the new list.
            StateHasChanged();
        }
        catch (Exception exc)
        {
            LogAuditTrailEvent(ResourceStrings.GetString(73125), BlobArrayReader.GetInt32(295), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(73144), "", exc.Message);
        }
    }

    /// <summary>
    /// Reloads emails with the session's OptimizeEmailLoading turned off, then turns it back on.
    /// LoadEmails catches its own errors, so the flag is restored unless PortalSession itself is
    /// null, which throws here and is shown through SetMessage.
    /// </summary>
    private void RefreshEmails()
    {
        try
        {
            LogAuditTrailEvent(ResourceStrings.GetString(73403), BlobArrayReader.GetInt32(682), QlmServerUtils.QlmApp.EventType.info, ResourceStrings.GetString(73452), "", ResourceStrings.GetString(73267));

            PortalSession!.OptimizeEmailLoading = false;
            LoadEmails();
            PortalSession.OptimizeEmailLoading = true;
        }
        catch (Exception exc)
        {
            LogAuditTrailEvent(ResourceStrings.GetString(73403), BlobArrayReader.GetInt32(573), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(73452), "", ResourceStrings.GetString(73235) + exc.Message);
            SetMessage(string.Format(T(ResourceStrings.GetString(73705)), (object)exc.Message), true);
        }
    }

    /// <summary>
    /// Sends the text to the browser as a file through a JavaScript function: the text is UTF-8
    /// encoded and then Base64 encoded, so "abc" becomes "YWJj". Empty content is only logged, and
    /// failures are shown through SetMessage without affecting the activation result.
    /// </summary>
    private async Task HandleLicenseFileDownload(string fileContents, string fileName)
    {
        try
        {
            if (string.IsNullOrEmpty(fileContents))
            {
                LogAuditTrailEvent(ResourceStrings.GetString(99802), BlobArrayReader.GetInt32(690), QlmServerUtils.QlmApp.EventType.warning, ResourceStrings.GetString(99589), "", ResourceStrings.GetString(99682));
                return;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(fileContents);
            string base64 = Convert.ToBase64String(bytes);
            // The three arguments are the Base64 data, the file name and a third fixed resource
            // value, in that order.
            await JS.InvokeVoidAsync(ResourceStrings.GetString(99650), new object[] { base64, fileName, ResourceStrings.GetString(99669) });
            LogAuditTrailEvent(ResourceStrings.GetString(99802), BlobArrayReader.GetInt32(691), QlmServerUtils.QlmApp.EventType.info, ResourceStrings.GetString(99589), "", ResourceStrings.GetString(99881) + fileName + ResourceStrings.GetString(99944));
        }
        catch (Exception exc)
        {
            LogAuditTrailEvent(ResourceStrings.GetString(99802), BlobArrayReader.GetInt32(692), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(99589), "", ResourceStrings.GetString(100261) + exc.Message);

            SetMessage(string.Format(T(ResourceStrings.GetString(100138)), (object)exc.Message), true);
        }
    }

    /// <summary>
    /// Same steps as the license file download, with its own JavaScript function, third argument,
    /// log IDs and error text.
    /// </summary>
    private async Task HandleProductPropertiesFileDownload(string fileContents, string fileName)
    {
        try
        {
            if (string.IsNullOrEmpty(fileContents))
            {
                LogAuditTrailEvent(ResourceStrings.GetString(114034), BlobArrayReader.GetInt32(213), QlmServerUtils.QlmApp.EventType.warning, ResourceStrings.GetString(114336), "", ResourceStrings.GetString(114311));
                return;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(fileContents);
            string base64 = Convert.ToBase64String(bytes);
            await JS.InvokeVoidAsync(ResourceStrings.GetString(114418), new object[] { base64, fileName, ResourceStrings.GetString(114373) });
            LogAuditTrailEvent(ResourceStrings.GetString(114034), BlobArrayReader.GetInt32(214), QlmServerUtils.QlmApp.EventType.info, ResourceStrings.GetString(114336), "", ResourceStrings.GetString(114184) + fileName + ResourceStrings.GetString(114293));
        }
        catch (Exception exc)
        {
            LogAuditTrailEvent(ResourceStrings.GetString(114034), BlobArrayReader.GetInt32(215), QlmServerUtils.QlmApp.EventType.fail, ResourceStrings.GetString(114336), "", ResourceStrings.GetString(114267) + exc.Message);

            SetMessage(string.Format(T(ResourceStrings.GetString(114657)), (object)exc.Message), true);
        }
    }

    /// <summary>
    /// Looks a key up in the control's resources first and falls back to the portal's resources; a
    /// lookup that returns the key itself counts as missing. For example,
    /// T("tabPageActivateAL.Text") returns the control's text if it has one, otherwise the
    /// portal's, otherwise the key text itself.
    /// </summary>
    private string T(string key)
    {
        // First try QlmActivateControlResources
        string result = QlmPortalNetCore.Resources.QlmActivateControlResources.GetString(key);

        // If not found, try QlmPortalResources
        if (result == key)
        {
            result = QlmPortalNetCore.Resources.QlmPortalResources.GetString(key);
        }

        return result;
    }

    /// <summary>
    /// Builds the popup: a two-tab strip, a loading panel wrapping either the form fields or the
    /// download checkboxes, and a footer with OK and Cancel. The integer sequence numbers must stay
    /// fixed and unique within each builder, because Blazor diffs renders by them.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<DevExpress.Blazor.DxPopup>(0);
        __builder.AddComponentParameter(1, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsVisible));
        // Closing through the popup's own close button reaches the parent via OnVisibleChanged
        // without changing IsVisible locally.
        __builder.AddComponentParameter(2, "VisibleChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, new System.Func<bool, global::System.Threading.Tasks.Task>(OnVisibleChanged))));
        __builder.AddComponentParameter(3, "HeaderText", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(T("pcActivateLicenseResource1.HeaderText")));
        __builder.AddComponentParameter(4, "Width", (object)"600px");
        __builder.AddComponentParameter(5, "MinWidth", (object)"500px");
        __builder.AddComponentParameter(6, "Height", (object)"570px");
        __builder.AddComponentParameter(7, "MaxHeight", (object)"min(700px, 90vh)");
        // Outside clicks cannot dismiss the popup; only the close button, Cancel or a successful
        // OK hide it.
        __builder.AddComponentParameter(8, "CloseOnOutsideClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(9, "ShowCloseButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(10, "AllowResize", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(11, "AllowDrag", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(12, "BodyCssClass", (object)"activate-popup-body");
        // The body is a template the popup invokes with its element info, which this content does
        // not read.
        __builder.AddAttribute(13, "BodyTemplate", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment<DevExpress.Blazor.IPopupElementInfo>((DevExpress.Blazor.IPopupElementInfo context) => {
            return new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                __builder2.OpenElement(14, "div");
                __builder2.AddAttribute(15, "class", "activate-popup-content");
                __builder2.AddAttribute(16, "tabindex", "0");
                // Key presses anywhere inside the focusable content div go to HandleKeyDown.
                __builder2.AddAttribute<Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(17, "onkeydown", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>((object)this, new System.Func<Microsoft.AspNetCore.Components.Web.KeyboardEventArgs, global::System.Threading.Tasks.Task>(HandleKeyDown)));
                // Default handling stays on, so keys still type into the inputs while
                // HandleKeyDown watches them.
                Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventPreventDefaultAttribute(__builder2, 18, "onkeydown", false);
                // This scope attribute is what Blazor's isolated CSS selectors match, so each
                // styled element carries it.
                __builder2.AddAttribute(19, "b-hjkdi4ezym");
                __builder2.OpenComponent<DevExpress.Blazor.DxTabs>(20);
                __builder2.AddComponentParameter(21, "CssClass", (object)"activate-tabs");
                __builder2.AddComponentParameter(22, "ActiveTabIndex", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(_activeTabIndex));
                // Tab clicks write _activeTabIndex through SetActiveTabIndex, which picks the
                // content rendered below.
                __builder2.AddComponentParameter(23, "ActiveTabIndexChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>((object)this, new System.Action<int>(SetActiveTabIndex), _activeTabIndex))));
                __builder2.AddAttribute(24, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                    __builder3.OpenElement(25, "Tabs");
                    __builder3.AddAttribute(26, "b-hjkdi4ezym");
                    __builder3.OpenComponent<DevExpress.Blazor.DxTab>(27);
                    __builder3.AddComponentParameter(28, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(T("tabPageActivateAL.Text")));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(29, "\r\n                    ");
                    __builder3.OpenComponent<DevExpress.Blazor.DxTab>(30);
                    __builder3.AddComponentParameter(31, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(T("tabPageAdvancedAL.Text")));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                } ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(32, "\r\n\r\n            \r\n            ");
                __builder2.OpenElement(33, "div");
                __builder2.AddAttribute(34, "class", "activate-content");
                __builder2.AddAttribute(35, "b-hjkdi4ezym");
                __builder2.OpenComponent<DevExpress.Blazor.DxLoadingPanel>(36);
                // Covers the content with a shaded indicator while activation runs.
                __builder2.AddComponentParameter(37, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_isBusy));
                __builder2.AddComponentParameter(38, "IndicatorAreaVisible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.AddComponentParameter(39, "ApplyBackgroundShading", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.AddAttribute(40, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                    // The first tab renders the form and returns; any other index falls through to
                    // the checkboxes.
                    if (_activeTabIndex == 0)
                    {
                        __builder3.OpenElement(41, "div");
                        __builder3.AddAttribute(42, "class", "form-row-horizontal");
                        __builder3.AddAttribute(43, "b-hjkdi4ezym");
                        __builder3.OpenElement(44, "label");
                        __builder3.AddAttribute(45, "class", "form-label-inline");
                        __builder3.AddAttribute(46, "b-hjkdi4ezym");
                        __builder3.AddContent(47, T("LayoutItemResource1.Caption"));
                        __builder3.AddContent(48, ":");
                        __builder3.AddMarkupContent(49, "<span class=\"required\" b-hjkdi4ezym>*</span>");
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(50, "\r\n                            ");
                        __builder3.OpenComponent<DevExpress.Blazor.DxTextBox>(51);
                        // Always read-only, so the key the user activates is the one copied from
                        // the selected license.
                        __builder3.AddComponentParameter(52, "ReadOnly", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        // Adds the invalid style only while ValidateFormWeb has this field name
                        // flagged.
                        __builder3.AddComponentParameter(53, "CssClass", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("form-control-inline " + (IsModified("ActivationKey") ? "is-invalid" : "")));
                        __builder3.AddComponentParameter(54, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ActivationKey));
                        __builder3.AddComponentParameter(55, "TextChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, new System.Action<string>(SetActivationKey), ActivationKey))));
                        __builder3.AddComponentParameter(56, "TextExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>((System.Linq.Expressions.Expression<System.Func<string>>)(() => ActivationKey)));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                        __builder3.OpenElement(57, "div");
                        __builder3.AddAttribute(58, "class", "form-row-horizontal");
                        __builder3.AddAttribute(59, "b-hjkdi4ezym");
                        __builder3.OpenElement(60, "label");
                        __builder3.AddAttribute(61, "class", "form-label-inline");
                        __builder3.AddAttribute(62, "b-hjkdi4ezym");
                        __builder3.AddContent(63, T("LayoutItemResource2.Caption"));
                        __builder3.AddContent(64, ":");
                        __builder3.AddMarkupContent(65, "<span class=\"required\" b-hjkdi4ezym>*</span>");
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(66, "\r\n                            ");
                        __builder3.OpenElement(67, "div");
                        __builder3.AddAttribute(68, "class", "input-with-icons");
                        __builder3.AddAttribute(69, "b-hjkdi4ezym");
                        // Email combo over AvailableEmails, bound two-way to Email through
                        // SetEmail, with virtual list rendering and automatic search.
                        global::__Blazor.QlmPortalNetCore.Components.Pages.QlmActivateControl.ActivateControlBuilders.CreateDxComboBox_0<string, string>(__builder3, 70, 71, AvailableEmails, 72, true, 73, _isBusy, 74, DevExpress.Blazor.ListRenderMode.Virtual, 75, DevExpress.Blazor.ListSearchMode.AutoSearch, 76, DevExpress.Blazor.DataEditorClearButtonDisplayMode.Auto, 77, "form-control-inline " + (IsModified("Email") ? "is-invalid" : ""), 78, Email, 79, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, new System.Action<string>(SetEmail), Email)), 80, (System.Linq.Expressions.Expression<System.Func<string>>)(() => Email));
                        __builder3.AddMarkupContent(81, "\r\n                                ");
                        __builder3.OpenElement(82, "span");
                        __builder3.AddAttribute(83, "class", "icon-btn");
                        __builder3.AddAttribute(84, "title", T("pcActivateLicenseResource1.RefreshButtonImage.ToolTip"));
                        // The refresh icon reloads the email list from the server without the
                        // session's email-loading optimization.
                        __builder3.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(85, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new System.Action(RefreshEmails)));
                        __builder3.AddAttribute(86, "b-hjkdi4ezym");
                        __builder3.OpenElement(87, "img");
                        __builder3.AddAttribute(88, "src", QlmPortal.GetImagePath("/images/arrow_circle2.png", Configuration));
                        __builder3.AddAttribute(89, "alt", T("pcActivateLicenseResource1.RefreshButtonImage.AlternateText"));
                        __builder3.AddAttribute(90, "b-hjkdi4ezym");
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                        __builder3.OpenElement(91, "div");
                        __builder3.AddAttribute(92, "class", "form-row-horizontal");
                        __builder3.AddAttribute(93, "b-hjkdi4ezym");
                        __builder3.OpenElement(94, "label");
                        __builder3.AddAttribute(95, "class", "form-label-inline");
                        __builder3.AddAttribute(96, "b-hjkdi4ezym");
                        __builder3.AddContent(97, T("LayoutItemResource3.Caption"));
                        __builder3.AddContent(98, ":");
                        __builder3.AddMarkupContent(99, "<span class=\"required\" b-hjkdi4ezym>*</span>");
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(100, "\r\n                            ");
                        __builder3.OpenComponent<DevExpress.Blazor.DxTextBox>(101);
                        // OnInput updates ComputerId on every keystroke instead of when the box
                        // loses focus.
                        __builder3.AddComponentParameter(102, "BindValueMode", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.BindValueMode>(DevExpress.Blazor.BindValueMode.OnInput));
                        // Text inputs turn read-only during activation so the values being sent
                        // cannot change.
                        __builder3.AddComponentParameter(103, "ReadOnly", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_isBusy));
                        __builder3.AddComponentParameter(104, "CssClass", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("form-control-inline " + (IsModified("ComputerId") ? "is-invalid" : "")));
                        __builder3.AddComponentParameter(105, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ComputerId));
                        __builder3.AddComponentParameter(106, "TextChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, new System.Action<string>(SetComputerId), ComputerId))));
                        __builder3.AddComponentParameter(107, "TextExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>((System.Linq.Expressions.Expression<System.Func<string>>)(() => ComputerId)));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                        __builder3.OpenElement(108, "div");
                        __builder3.AddAttribute(109, "class", "form-row-horizontal");
                        __builder3.AddAttribute(110, "b-hjkdi4ezym");
                        __builder3.OpenElement(111, "label");
                        __builder3.AddAttribute(112, "class", "form-label-inline");
                        __builder3.AddAttribute(113, "b-hjkdi4ezym");
                        // No required marker here, matching ValidateFormWeb, which never checks
                        // the computer name.
                        __builder3.AddContent(114, T("LayoutItemResource4.Caption"));
                        __builder3.AddContent(115, ":");
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(116, "\r\n                            ");
                        __builder3.OpenComponent<DevExpress.Blazor.DxTextBox>(117);
                        __builder3.AddComponentParameter(118, "BindValueMode", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.BindValueMode>(DevExpress.Blazor.BindValueMode.OnInput));
                        __builder3.AddComponentParameter(119, "ReadOnly", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_isBusy));
                        __builder3.AddComponentParameter(120, "CssClass", (object)"form-control-inline");
                        __builder3.AddComponentParameter(121, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ComputerName));
                        __builder3.AddComponentParameter(122, "TextChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, new System.Action<string>(SetComputerName), ComputerName))));
                        __builder3.AddComponentParameter(123, "TextExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>((System.Linq.Expressions.Expression<System.Func<string>>)(() => ComputerName)));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                        __builder3.OpenElement(124, "div");
                        __builder3.AddAttribute(125, "class", "form-row-horizontal");
                        __builder3.AddAttribute(126, "b-hjkdi4ezym");
                        __builder3.OpenElement(127, "label");
                        __builder3.AddAttribute(128, "class", "form-label-inline");
                        __builder3.AddAttribute(129, "b-hjkdi4ezym");
                        __builder3.AddContent(130, T("LayoutItemResource9.Caption"));
                        __builder3.AddContent(131, ":");
                        __builder3.AddMarkupContent(132, "<span class=\"required\" b-hjkdi4ezym>*</span>");
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(133, "\r\n                            ");
                        // Machine type combo over AvailableMachineTypes, bound to ComputerType
                        // through SetComputerType.
                        global::__Blazor.QlmPortalNetCore.Components.Pages.QlmActivateControl.ActivateControlBuilders.CreateDxComboBox_1<string, string>(__builder3, 134, 135, AvailableMachineTypes, 136, _isBusy, 137, "form-control-inline " + (IsModified("ComputerType") ? "is-invalid" : ""), 138, ComputerType, 139, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, new System.Action<string>(SetComputerType), ComputerType)), 140, (System.Linq.Expressions.Expression<System.Func<string>>)(() => ComputerType));
                        __builder3.CloseElement();
                        __builder3.OpenElement(141, "div");
                        __builder3.AddAttribute(142, "class", "form-row-horizontal");
                        __builder3.AddAttribute(143, "b-hjkdi4ezym");
                        __builder3.OpenElement(144, "label");
                        __builder3.AddAttribute(145, "class", "form-label-inline");
                        __builder3.AddAttribute(146, "b-hjkdi4ezym");
                        __builder3.AddContent(147, T("LayoutItemResource5.Caption"));
                        __builder3.AddContent(148, ":");
                        __builder3.AddMarkupContent(149, "<span class=\"required\" b-hjkdi4ezym>*</span>");
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(150, "\r\n                            ");
                        // Product combo over AvailableProducts; the selected display text is later
                        // mapped through ProductValues.
                        global::__Blazor.QlmPortalNetCore.Components.Pages.QlmActivateControl.ActivateControlBuilders.CreateDxComboBox_2<string, string>(__builder3, 151, 152, AvailableProducts, 153, _isBusy, 154, "form-control-inline " + (IsModified("Product") ? "is-invalid" : ""), 155, Product, 156, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, new System.Action<string>(SetProduct), Product)), 157, (System.Linq.Expressions.Expression<System.Func<string>>)(() => Product));
                        __builder3.CloseElement();
                        __builder3.OpenElement(158, "div");
                        __builder3.AddAttribute(159, "class", "form-row-horizontal");
                        __builder3.AddAttribute(160, "b-hjkdi4ezym");
                        __builder3.OpenElement(161, "label");
                        __builder3.AddAttribute(162, "class", "form-label-inline");
                        __builder3.AddAttribute(163, "b-hjkdi4ezym");
                        __builder3.AddContent(164, T("LayoutItemResource6.Caption"));
                        __builder3.AddMarkupContent(165, "<span class=\"required\" b-hjkdi4ezym>*</span>");
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(166, "\r\n                            ");
                        // Engine version combo limited to the two fixed entries of
                        // AvailableEngineVersions.
                        global::__Blazor.QlmPortalNetCore.Components.Pages.QlmActivateControl.ActivateControlBuilders.CreateDxComboBox_3<string, string>(__builder3, 167, 168, AvailableEngineVersions, 169, _isBusy, 170, "form-control-inline " + (IsModified("EngineVersion") ? "is-invalid" : ""), 171, EngineVersion, 172, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, new System.Action<string>(SetEngineVersion), EngineVersion)), 173, (System.Linq.Expressions.Expression<System.Func<string>>)(() => EngineVersion));
                        __builder3.CloseElement();
                        __builder3.OpenElement(174, "div");
                        __builder3.AddAttribute(175, "class", "form-row-horizontal");
                        __builder3.AddAttribute(176, "b-hjkdi4ezym");
                        __builder3.OpenElement(177, "label");
                        __builder3.AddAttribute(178, "class", "form-label-inline");
                        __builder3.AddAttribute(179, "b-hjkdi4ezym");
                        __builder3.AddContent(180, T("LayoutItemResource8.Caption"));
                        __builder3.AddContent(181, ":");
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(182, "\r\n                            ");
                        // Three-row free-text box for UserData, optional and passed unchanged to
                        // the activation call.
                        __builder3.OpenComponent<DevExpress.Blazor.DxMemo>(183);
                        __builder3.AddComponentParameter(184, "BindValueMode", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.BindValueMode>(DevExpress.Blazor.BindValueMode.OnInput));
                        __builder3.AddComponentParameter(185, "Rows", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
                        __builder3.AddComponentParameter(186, "ReadOnly", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_isBusy));
                        __builder3.AddComponentParameter(187, "CssClass", (object)"form-control-inline");
                        __builder3.AddComponentParameter(188, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(UserData));
                        __builder3.AddComponentParameter(189, "TextChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, new System.Action<string>(SetUserData), UserData))));
                        __builder3.AddComponentParameter(190, "TextExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>((System.Linq.Expressions.Expression<System.Func<string>>)(() => UserData)));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                        // Ends the form tab here, so the checkboxes below render only on the other
                        // tab.
                        return;
                    }
                    __builder3.OpenElement(191, "div");
                    __builder3.AddAttribute(192, "class", "advanced-checkbox-container");
                    __builder3.AddAttribute(193, "b-hjkdi4ezym");
                    __builder3.OpenElement(194, "div");
                    __builder3.AddAttribute(195, "class", "feature-item");
                    __builder3.AddAttribute(196, "b-hjkdi4ezym");
                    // Checkbox enabled only when not busy, bound to DownloadLicenseFile, which
                    // makes ActivateLicense take the license file path.
                    global::__Blazor.QlmPortalNetCore.Components.Pages.QlmActivateControl.ActivateControlBuilders.CreateDxCheckBox_4<bool>(__builder3, 197, 198, !_isBusy, 199, "advanced-checkbox", 200, DownloadLicenseFile, 201, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, new System.Action<bool>(SetDownloadLicenseFile), DownloadLicenseFile)), 202, (System.Linq.Expressions.Expression<System.Func<bool>>)(() => DownloadLicenseFile), 203, new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.AddContent(204, T("liLicenseFile.Text"));
                    } ));
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(205, "\r\n                            ");
                    __builder3.OpenElement(206, "div");
                    __builder3.AddAttribute(207, "class", "feature-item");
                    __builder3.AddAttribute(208, "b-hjkdi4ezym");
                    // Bound to DownloadProductProperties; on its own it selects the
                    // properties-only path, and together with the license file box it adds a
                    // properties download after the license file.
                    global::__Blazor.QlmPortalNetCore.Components.Pages.QlmActivateControl.ActivateControlBuilders.CreateDxCheckBox_5<bool>(__builder3, 209, 210, !_isBusy, 211, "advanced-checkbox", 212, DownloadProductProperties, 213, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, new System.Action<bool>(SetDownloadProductProperties), DownloadProductProperties)), 214, (System.Linq.Expressions.Expression<System.Func<bool>>)(() => DownloadProductProperties), 215, new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.AddContent(216, T("liProductPropertiesFile.Text"));
                    } ));
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                } ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(217, "\r\n\r\n            \r\n            ");
                __builder2.OpenElement(218, "div");
                __builder2.AddAttribute(219, "class", "popup-footer");
                __builder2.AddAttribute(220, "b-hjkdi4ezym");
                __builder2.OpenComponent<DevExpress.Blazor.DxButton>(221);
                __builder2.AddComponentParameter(222, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(T("btnActivetLicenseOkResource1.Text")));
                __builder2.AddComponentParameter(223, "RenderStyle", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Primary));
                // OK runs the whole activation through OnOkClick.
                __builder2.AddComponentParameter(224, "Click", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new System.Func<global::System.Threading.Tasks.Task>(OnOkClick))));
                // Both footer buttons are disabled while busy, matching the key shortcut guard.
                __builder2.AddComponentParameter(225, "Enabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!_isBusy));
                __builder2.AddComponentParameter(226, "CssClass", (object)"footer-btn ok-btn");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(227, "\r\n                ");
                __builder2.OpenComponent<DevExpress.Blazor.DxButton>(228);
                __builder2.AddComponentParameter(229, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(T("btnActivateLicenseCancelResource1.Text")));
                __builder2.AddComponentParameter(230, "RenderStyle", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Secondary));
                __builder2.AddComponentParameter(231, "Click", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new System.Func<global::System.Threading.Tasks.Task>(OnCancelClick))));
                __builder2.AddComponentParameter(232, "Enabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!_isBusy));
                __builder2.AddComponentParameter(233, "CssClass", (object)"footer-btn cancel-btn");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
            } );
        } ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Forwards the popup's own visibility change to the parent without updating IsVisible, so the
    /// parent's binding decides the next value.
    /// </summary>
    private Task OnVisibleChanged(bool visible) => IsVisibleChanged.InvokeAsync(visible);
    private void SetActiveTabIndex(int value) => _activeTabIndex = value;
    /// <summary>
    /// Each setter below is the write-back target of one two-way bound input in BuildRenderTree.
    /// </summary>
    private void SetActivationKey(string value) => ActivationKey = value;
    private void SetEmail(string value) => Email = value;
    private void SetComputerId(string value) => ComputerId = value;
    private void SetComputerName(string value) => ComputerName = value;
    private void SetComputerType(string value) => ComputerType = value;
    private void SetProduct(string value) => Product = value;
    private void SetEngineVersion(string value) => EngineVersion = value;
    private void SetUserData(string value) => UserData = value;
    private void SetDownloadLicenseFile(bool value) => DownloadLicenseFile = value;
    private void SetDownloadProductProperties(bool value) => DownloadProductProperties = value;

    /// <summary>
    /// Plain data carrier returned by GetActivationData; its defaults apply only to instances
    /// created elsewhere, since GetActivationData sets every property.
    /// </summary>
    public class ActivationData
    {
        public string ActivationKey { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string ComputerId { get; set; } = string.Empty;
        public string ComputerName { get; set; } = string.Empty;
        public string ComputerType { get; set; } = ResourceStrings.GetString(101376);
        public string EngineVersion { get; set; } = ResourceStrings.GetString(101808);
        public string UserData { get; set; } = string.Empty;
        public bool DownloadLicenseFile { get; set; } = false;
        public bool DownloadProductProperties { get; set; } = false;
    }
}
