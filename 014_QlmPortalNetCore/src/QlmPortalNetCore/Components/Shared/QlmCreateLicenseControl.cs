/*
 * Code-behind for a Blazor license-creation component. It holds the form model, lookup lists,
 * per-affiliate permission checks and the product-property selection state. On initialization it
 * resolves the affiliate from the cascaded portal session, or builds a session from the HTTP
 * context when none is cascaded. It then logs the outcome and resets the model. Selecting product
 * properties drives a description text, and property edits change the items in place and then
 * request a re-render.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using QlmLicenseLib;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore.Services;
using QlmServerHelper.Data;
using QlmServerUtils;
using System;
using System.Collections.Generic;

namespace QlmPortalNetCore.Components.Shared;
using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;

public partial class QlmCreateLicenseControl : ComponentBase
{
    [Inject] 
    private IJSRuntime JS {  get; set; }

    [Inject]
    private NavigationManager Nav { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    [Inject] 
    private ApplicationDbContext DbContext { get; set; }

    [Inject] 
    private UserManager<ApplicationUser> UserManager { get; set; }

    [Inject]
    private AffiliateService AffiliateService { get; set; }

    [Inject]
    private IServiceScopeFactory ServiceScopeFactory { get; set; }

    /// <summary>
    /// Supplied by an ancestor's cascading value under this name. When it is absent the property
    /// stays null, and OnInitialized builds its own session instead.
    /// </summary>
    [CascadingParameter(Name = "PortalSession")]
    public QlmPortalSession PortalSession { get; set; }

    private bool IsCreateCustomerVisible { get; set; } = false;

    private IJSObjectReference _navModule;

    private readonly ControlState controlState = new();
    private List<QlmLicenseSettingsTemplate> licenseSettingsTemplates;
    private const string ComponentKey = "QlmCreateLicenseControl";
    private bool isDirty;
    /// <summary>
    /// GetPrimaryGrid returns this handle and GetSecondaryGrid returns editedValues. Both are
    /// readonly, so every caller gets the same instance for the component's lifetime.
    /// </summary>
    private readonly GridHandle pendingValues = new();
    private readonly GridHandle editedValues = new();
    private readonly Dictionary<string, string> defaultValues = new();
    private string pendingLicenseKey;
    private string pendingLicenseNote;
    private bool isLoaded2;
    private Dictionary<string, bool> featureEnabled = new();
    private string pendingFilter;
    private string pendingSearch;

    /// <summary>
    /// The property id and the column name vary per call, while the other two entries are fixed
    /// resource-string pairs. A new dictionary is returned on each call.
    /// </summary>
    private Dictionary<string, object> BuildPropertyParameters(ProductPropertyItem item, string col)
    {
        return new Dictionary<string, object>
        {
            [ResourceStrings.GetString(63323)] = item.PropertyId,
            [ResourceStrings.GetString(58809)] = col,
            [ResourceStrings.GetString(58866)] = ResourceStrings.GetString(59108),
            [ResourceStrings.GetString(58913)] = ResourceStrings.GetString(6636)
        };
    }

    [Parameter]
    public bool IsVisible { get; set; } = false;

    [Parameter] public EventCallback<bool> IsVisibleChanged { get; set; }
    [Parameter] public EventCallback OnLicenseCreated { get; set; }
    [Parameter] public EventCallback<List<string>> LicenseKeysCreated { get; set; }
    [Parameter] public EventCallback<string> OnError { get; set; }
    [Inject] private IHttpContextAccessor HttpContextAccessor { get; set; }

    /// <summary>
    /// Each permission check goes to AffiliateService with the current PortalSession on every read.
    /// Nothing is cached, so the rendered UI follows the session at render time.
    /// </summary>
    private bool CanSetExpiryDuration => AffiliateService.CanSetExpiryDuration(PortalSession);
    private bool CanSetExpiryDate => AffiliateService.CanSetExpiryDate(PortalSession);
    private bool CanSetFloatingSeats => AffiliateService.CanSetFloatingSeats(PortalSession);
    private bool CanSetGenericLicense => AffiliateService.CanSetGenericLicense(PortalSession);
    private bool CanSetMaintenancePlan => AffiliateService.CanSetMaintenancePlan(PortalSession);
    private bool CanSetFeatures => AffiliateService.CanSetFeatures(PortalSession);
    private bool CanSetProductProperties => AffiliateService.CanSetProductProperties(PortalSession);
    /// <summary>
    /// When product properties may be edited, grid rows open in a popup edit form; otherwise they
    /// use the inline edit form.
    /// </summary>
    private GridEditMode GetProductEditMode() => CanSetProductProperties ? GridEditMode.PopupEditForm : GridEditMode.EditForm;
    private int ActiveTab { get; set; } = 0;

    private CreateLicenseModel Model { get; set; } = new();
    private string SelectedTemplate { get; set; }
    private List<FeatureItem> FeaturesList { get; set; } = new();
    private bool IsSelectCustomerVisible { get; set; } = false;
    private List<string> Products { get; set; } = new();
    private Dictionary<string, string> ProductValues { get; set; } = new();
    private List<string> Emails { get; set; } = new();
    private List<string> LicenseModels { get; set; } = new();
    private List<string> Organizations { get; set; } = new();
    private List<string> UserGroups { get; set; } = new();
    private List<string> SettingsTemplates { get; set; } = new();
    private List<string> EngineVersions { get; set; } = new();
    private List<ProductPropertyItem> ProductPropertiesList { get; set; } = new();
    /// <summary>
    /// The setter turns null into an empty array, so readers can use Count without a null check,
    /// and every assignment refreshes the description.
    /// </summary>
    private IReadOnlyList<object> SelectedProductProperties
    {
        get => selectedProductProperties;
        set
        {
            selectedProductProperties = value ?? Array.Empty<object>();
            UpdateSelectedPropertyDescription();
        }
    }
    private IReadOnlyList<object> selectedProductProperties;
    private string SelectedPropertyDescription { get; set; }

    private void UpdateSelectedPropertyDescription()
    {
        // A description is shown only when exactly one item is selected and that item is a
        // ProductPropertyItem. With zero items, two or more items, or another type, the
        // description is cleared. A null item description becomes an empty string.
        if (selectedProductProperties != null && selectedProductProperties.Count == 1)
        {
            if (selectedProductProperties[0] is ProductPropertyItem item)
            {
                SelectedPropertyDescription = item.Description ?? string.Empty;
                StateHasChanged();
                return;
            }
        }
        SelectedPropertyDescription = string.Empty;
        StateHasChanged(); 
    }

    private void SelectProductProperty(ProductPropertyItem item)
    {
        // Assigning through the property runs its setter, which already sets the description from
        // this single item.
        SelectedProductProperties = new List<object> { item };
        SelectedPropertyDescription = item.Description ?? string.Empty;
        StateHasChanged();
    }

    /// <summary>
    /// Changes the bound item in place, so anything holding the same object sees the new value once
    /// the component re-renders.
    /// </summary>
    private void SetBoolValue(ProductPropertyItem item, bool newValue)
    {
        item.BoolValue = newValue;
        StateHasChanged();
    }

    private void SetIntValue(ProductPropertyItem item, int newValue)
    {
        item.IntValue = newValue;
        StateHasChanged();
    }

    private string SavedProductSelection { get; set; }
    private string EngineVersion { get; set; }

    private string _cachedAffiliateID { get; set; }
    private QlmUserGroup _cachedAffiliate { get; set; }
    private QlmLicenseModelMgr _licenseModelMgr { get; set; }
    private bool expiryDateDropDownVisible { get; set; }
    private string _visibleFilterDropdown { get; set; }

    private string _licenseSettingsTemplates { get; set; }

    private string _dateFormat { get; set; }

    private bool _userGroupVisible { get; set; } = false;
    private bool _userGroupReadOnly { get; set; } = false;

    private GridHandle GetPrimaryGrid()
    {
        return pendingValues;
    }

    private GridHandle GetSecondaryGrid()
    {
        return editedValues;
    }

    [Inject] 
    private QlmPortalApp PortalApp { get; set; }

    private QlmPortalApp GetPortalApp()
    {
        return PortalApp;
    }

    private static void WriteEvent(string source, int eventID, QlmApp.EventType eventType, string category, string user, string details)
    {
        QlmPortal.LogEvent(source, eventID, eventType, category, user, details);
    }

    /// <summary>
    /// Runs once when the component is created, before its first render, so the affiliate fields
    /// and the model are ready when the markup first reads them.
    /// </summary>
    protected override void OnInitialized()
    {
        // A cascaded session is used directly, and its affiliate and id are cached for later use.
        if (PortalSession != null)
        {
            WriteEvent(nameof(QlmPortalNetCore), 241, QlmApp.EventType.Information, nameof(QlmCreateLicenseControl), "", "OnInitialized called (PortalSession from CascadingValue is not null) PortalSession.UserName=" + PortalSession.UserName + " PortalSession.AffiliateId=" + PortalSession.AffiliateId);
            _cachedAffiliate = PortalSession.GetAffiliate();
            _cachedAffiliateID = PortalSession.AffiliateId;
        }

        // This is a separate check rather than an else branch. It only runs when no session was
        // cascaded, so the two branches never both set the cache.
        if (PortalSession == null)
        {
            // Builds a session from the current HTTP context and user manager. Any exception is
            // logged and swallowed, which leaves both cached affiliate fields unset while
            // initialization goes on.
            try
            {
                var recSession = new QlmPortalSession(HttpContextAccessor, ServiceScopeFactory, UserManager);
                WriteEvent(nameof(QlmPortalNetCore), 242, QlmApp.EventType.Information, nameof(QlmCreateLicenseControl), "", "Indirect create portal session by calling GetOrCreateQlmPortalSession(), UserName =" + recSession.UserName);
                _cachedAffiliate = recSession.GetAffiliate();
                _cachedAffiliateID = recSession.AffiliateId;
            }
            catch (Exception ex)
            {
                WriteEvent(nameof(QlmPortalNetCore), 243, QlmApp.EventType.Error, nameof(QlmCreateLicenseControl), "", "Indirect create failed, error message=" + ex.Message);
            }
        }

        // A fixed format of day, month and four-digit year separated by dots. It is set regardless
        // of the session or culture.
        _dateFormat = "dd.MM.yyyy";

        // Called after the affiliate fields and the date format have been assigned.
        ResetModel();
        // The logged affiliate id is null whenever neither session path managed to set it.
        WriteEvent(nameof(QlmPortalNetCore), 209, QlmApp.EventType.Information, nameof(QlmCreateLicenseControl), "", ResourceStrings.GetString(513) + _cachedAffiliateID);
    }
}
