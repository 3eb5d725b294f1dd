/*
 * Shows a DevExpress popup form that edits one existing customer record and sends the changes to
 * the license server. When the parent makes the popup visible with a CustomerToEdit,
 * OnParametersSetAsync loads the country, state, organization and user-group lists, then copies
 * the record into private fields that the hand-built render tree binds to its editors. Saving
 * checks that Email is filled in and builds a QlmCustomerInfo from the fields. It then calls
 * UpdateUserEx4 keyed by the record's original email, writes an audit entry of old and new values,
 * asks the parent to close the popup and raises OnCustomerUpdated. The affiliate cached in
 * OnInitialized is shared by the organization and user-group loaders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using QlmPortalNetCore.Components.Pages;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using System.Text;
using System.Threading.Tasks;
using DevExpress.Blazor;
using DevExpress.Data;
using JS = Microsoft.JSInterop;
using QlmLicenseLib;
using QlmServerUtils;
using QlmUtils;
using static QlmPortalNetCore.Services.CustomerService;
using Microsoft.AspNetCore.Mvc.Rendering;
using QlmPortalNetCore.Resources;

namespace QlmPortalNetCore.Components.Shared
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    public partial class QlmEditCustomerControl : ComponentBase
    {
        /// <summary>
        /// Source name passed as the first argument of every LogEvent call in this class.
        /// </summary>
        private const string C = nameof(QlmEditCustomerControl);
        /// <summary>
        /// Scope attribute added to each rendered element so the component's isolated CSS rules
        /// match them; since the render tree is built by hand, every element that needs scoped
        /// styles must add it explicitly.
        /// </summary>
        private const string CssScope = "b-bnomiydhd3";

        #region Parameters

        [Inject]
        private IHttpContextAccessor HttpContextAccessor { get; set; } = default!;

        [Inject]
        private IConfiguration Configuration { get; set; } = default!;

        [Inject]
        private QlmPortalApp PortalApp
        {
            get; set;
        } = default!;

        /// <summary>
        /// Supplied by an ancestor under the name PortalSession and may be null, so every use goes
        /// through ?. with a fallback, such as an empty affiliate ID or a resource-string user name
        /// in the audit trail.
        /// </summary>
        [CascadingParameter(Name = "PortalSession")]
        public Services.QlmPortalSession? PortalSession { get; set; }

        [Inject]
        private JS.IJSRuntime JS { get; set; } = default!;

        [Inject]
        private IWebHostEnvironment WebHostEnvironment { get; set; } = default!;

        /// <summary>
        /// Two-way bound with IsVisibleChanged; this component never assigns it and only asks the
        /// parent to change it, while both the popup and the data loading read it.
        /// </summary>
        [Parameter]
        public bool IsVisible { get; set; } = false;

        [Parameter]
        public EventCallback<bool> IsVisibleChanged { get; set; }

        /// <summary>
        /// Record being edited; its values are also the old side of the audit trail, and its Email
        /// is the lookup key for the update, so the form's own Email can be changed.
        /// </summary>
        [Parameter]
        public CustomerRecord? CustomerToEdit { get; set; }

        /// <summary>
        /// Raised only after a successful save and the close request, not on cancel or on failure.
        /// </summary>
        [Parameter]
        public EventCallback OnCustomerUpdated { get; set; }

        #endregion

        #region Private Fields

        // Login-time affiliate cache (resolved in OnInitialized)
        private string? _cachedAffiliateID;
        /// <summary>
        /// Null when the lookup failed or found nothing; LoadOrganizations and LoadUserGroups then
        /// retry the lookup themselves.
        /// </summary>
        private QlmUserGroup? _cachedAffiliate;

        /// <summary>
        /// Form state: each field below is written from CustomerToEdit in LoadCustomerData, updated
        /// by its editor's change callback while typing, and read back by PullFormDataIntoInfo on
        /// save.
        /// </summary>
        private string FullName = string.Empty;
        private string Company = string.Empty;
        private string? SelectedOrganization;
        private string Email = string.Empty;
        private string EmailDistributionList = string.Empty;
        private string Phone = string.Empty;
        private string Mobile = string.Empty;
        private string Fax = string.Empty;
        /// <summary>
        /// Defaults to the demo role name; on save that name is sent as an empty user group, so it
        /// stands for no group.
        /// </summary>
        private string SelectedUserGroup = QlmLiterals.raDemoRoleName;
        private string ExternalID = string.Empty;
        private bool IncludeInMailList = false;
        private string Address1 = string.Empty;
        private string Address2 = string.Empty;
        /// <summary>
        /// Backing field for SelectedCountry; LoadCustomerData writes it directly to skip the
        /// setter's side effects.
        /// </summary>
        private string? _country;
        private string? SelectedCountry
        {
            get => _country;
            set
            {
                // Only a real change reloads States and clears the state, so picking the same
                // country again keeps the chosen state. Example: switching between two countries
                // empties SelectedState even if the new list holds the same state name.
                if (_country != value)
                {
                    _country = value;
                    UpdateStates();
                    SelectedState = null;
                }
            }
        }
        /// <summary>
        /// May hold a value not in States, because the combo box accepts typed input and
        /// LoadCustomerData assigns the stored state without checking the list.
        /// </summary>
        private string? SelectedState { get; set; }
        private string City = string.Empty;
        private string Zip = string.Empty;
        private string Notes = string.Empty;
        private string UserData = string.Empty;

        /// <summary>
        /// Rebuilt by LoadOrganizations, which always puts QlmLiterals.raNone first.
        /// </summary>
        private List<string> Organizations = new List<string>();
        /// <summary>
        /// Starts with only the demo role so the combo box has an entry before LoadUserGroups
        /// replaces the contents.
        /// </summary>
        private List<string> UserGroups = new List<string>() { QlmLiterals.raDemoRoleName };
        private List<string> Countries = new List<string>();
        private List<string> States = new List<string>();
        /// <summary>
        /// Keyed by field name; only true entries count as errors, and the map is cleared at the
        /// start of every save attempt.
        /// </summary>
        private Dictionary<string, bool> _validationErrors = new Dictionary<string, bool>();
        /// <summary>
        /// States read from the XML file, kept so GetStatesForCountry can hand them out without
        /// reading the file again; empty when the file is missing or unreadable.
        /// </summary>
        private List<string> _loadedStates = new List<string>();
        /// <summary>
        /// Both start as resource strings; OnInitialized replaces them with the ProductInformation
        /// settings when those are non-empty.
        /// </summary>
        private string _bizLocation = ResourceStrings.GetString(30549);
        private string _contactSupportLocation = ResourceStrings.GetString(26789);

        // Error management methods
        private void MarkFieldInError(string fieldName)
        {
            // The indexer adds or overwrites, so marking the same field twice leaves one entry.
            _validationErrors[fieldName] = true;
        }

        private bool IsFieldInError(string fieldName)
        {
            // A missing key counts as no error, so fields that were never marked need no entry.
            return _validationErrors.TryGetValue(fieldName, out bool hasError) && hasError;
        }

        private void ClearValidationErrors()
        {
            _validationErrors.Clear();
        }

        private string GetFieldErrorClass(string fieldName)
        {
            // The returned class, or an empty string, is appended by the caller after
            // "form-control ".
            return IsFieldInError(fieldName) ? "field-error" : "";
        }

        #endregion

        #region Computed Properties

        /// <summary>
        /// Zero until LoadCustomerData copies the record's ID; sent as a string in the update call.
        /// </summary>
        private int CustomerID = 0;

        #endregion

        #region Private Methods

        /// <summary>
        /// Enter inside the body saves, except inside a memo field, whose wrapper keeps Enter for a
        /// new line (see MemoEditor). Escape cancels.
        /// </summary>
        private async Task HandleKeyDown(KeyboardEventArgs e)
        {
            // Other keys fall through and do nothing; the body's keydown default is not prevented,
            // so typing still reaches the editors.
            if (e.Key == "Escape")
            {
                await CancelEdit();
            }
            else if (e.Key == "Enter")
            {
                await SaveChanges();
            }
        }

        // ── Access helpers (delegate to PortalApp) ──────────────────────────

        private QlmPortalApp GetApp() => PortalApp;
        /// <summary>
        /// Static so that static members such as LoadStates and ShowErrorMessage can log too; every
        /// argument is forwarded unchanged to QlmPortal.LogEvent.
        /// </summary>
        private static void LogEvent(string source, int eventID, QlmPortalApp.EventType eventType, string category, string user, string details)
            => QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(source, eventID, eventType, category, user, details);
        /// <summary>
        /// A lookup in the customer-control resources that throws, returns an empty string or
        /// returns the key itself falls through to the portal resources; if the portal lookup
        /// throws, the raw key becomes the displayed text.
        /// </summary>
        private string GetLocalizedString(string key)
        {
            // Try customer control resource file first, then main portal resource file
            try
            {
                var customerResult = Resources.QlmCreateCustomerControlResources.GetString(key);
                if (!string.IsNullOrEmpty(customerResult) && customerResult != key)
                    return customerResult;
            }
            catch { }

            // Fall back to main portal resources
            try
            {
                return QlmPortalNetCore.Resources.QlmPortalResources.GetString(key);
            }
            catch
            {
                return key; // Return the key itself if resource not found
            }
        }

        // ── Initialization ──────────────────────────────────────────────────

        protected override void OnInitialized()
        {
            // If the affiliate lookup throws, the outer catch logs it and the configuration reads
            // below are skipped, leaving the resource-string defaults; each configuration read
            // also has its own try, so one failure does not stop the other.
            try
            {
                // Captured once per component instance, since OnInitialized runs only once, so
                // later changes to the session profile are not seen here.
                _cachedAffiliateID = PortalSession?.UserProfile?.AffiliateID;
                _cachedAffiliate = GetApp().GetCachedUserGroup(_cachedAffiliateID, PortalSession);
                // Logged even when the ID is null, in which case the message ends with nothing
                // after the text.
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, "", "Affiliate agent cached: " + _cachedAffiliateID);

                // Read bizLoc from appsettings.json

                try
                {
                    // The colon is the section separator of Microsoft.Extensions.Configuration, so
                    // this reads bizLoc inside the ProductInformation section of any configured
                    // source, such as appsettings.json.
                    var qlmbizLoc = Configuration["ProductInformation:bizLoc"];
                    if (!string.IsNullOrEmpty(qlmbizLoc))
                        _bizLocation = qlmbizLoc;
                }
                catch { }

                try
                {
                    var qlmcontactSupportLoc = Configuration["ProductInformation:contactSupportLoc"];
                    if (!string.IsNullOrEmpty(qlmcontactSupportLoc))
                        _contactSupportLocation = qlmcontactSupportLoc;
                }
                catch { }
            }
            catch (Exception ex) { LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Error, QlmLiterals.QlmInitialize, "", "AE resolution FAILED: " + ex.Message); }
        }

        // ── Lifecycle ───────────────────────────────────────────────────────

        protected override async Task OnParametersSetAsync()
        {
            // Runs each time the parent supplies parameters, including its re-renders; while the
            // popup is open with a record, every such pass reloads the lists and copies the record
            // into the form fields again. Passes that are hidden or have no record leave the
            // fields as they are.
            if (IsVisible && CustomerToEdit != null)
            {
                await LoadCustomerData();
            }
        }

        /// <summary>
        /// Order matters here. _loadedStates must be filled before UpdateStates, so a matching
        /// country gets the file's list. The lists load before the fields, so the loaders' own
        /// selection defaults are then replaced by the record's values. An exception is logged, and
        /// any fields not yet assigned keep their previous values.
        /// </summary>
        private async Task LoadCustomerData()
        {
            try
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, string.Empty, ResourceStrings.GetString(258));

                Countries = await LoadCountries();
                _loadedStates = await LoadStates();
                // Both loaders run before SelectedOrganization and SelectedUserGroup are taken
                // from the record, so their keep-or-reset checks see the previous selections,
                // which the record's values then overwrite.
                LoadOrganizations();
                LoadUserGroups();

                if (CustomerToEdit != null)
                {
                    CustomerID = CustomerToEdit.CustomerID;
                    FullName = CustomerToEdit.FullName ?? string.Empty;
                    Company = CustomerToEdit.Company ?? string.Empty;
                    SelectedOrganization = CustomerToEdit.OrganizationName;
                    Email = CustomerToEdit.Email ?? string.Empty;
                    EmailDistributionList = CustomerToEdit.EmailDistributionList ?? string.Empty;
                    Phone = CustomerToEdit.Phone ?? string.Empty;
                    Mobile = CustomerToEdit.Mobile ?? string.Empty;
                    Fax = CustomerToEdit.Fax ?? string.Empty;
                    // An empty or null group on the record falls back to the demo role, the same
                    // value that is sent back as an empty group on save.
                    SelectedUserGroup = !string.IsNullOrEmpty(CustomerToEdit.CreatedByUserGroup)
                        ? CustomerToEdit.CreatedByUserGroup
                        : QlmLiterals.raDemoRoleName;
                    ExternalID = CustomerToEdit.ExternalID ?? string.Empty;
                    IncludeInMailList = CustomerToEdit.IncludeInMailList;
                    Address1 = CustomerToEdit.Address1 ?? string.Empty;
                    Address2 = CustomerToEdit.Address2 ?? string.Empty;
                    City = CustomerToEdit.City ?? string.Empty;
                    Zip = CustomerToEdit.Zip ?? string.Empty;
                    Notes = CustomerToEdit.Notes ?? string.Empty;
                    UserData = CustomerToEdit.UserData ?? string.Empty;

                    // Assigns the backing field rather than SelectedCountry, because the setter
                    // would clear SelectedState; UpdateStates is called by hand so that States
                    // matches the country before the record's state is set. Example: a record
                    // whose country has no list gets an empty States, while SelectedState still
                    // holds the stored state.
                    _country = CustomerToEdit.Country;
                    UpdateStates();
                    SelectedState = CustomerToEdit.State;
                }

                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, string.Empty, ResourceStrings.GetString(338));
            }
            catch (Exception ex) { LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Error, QlmLiterals.QlmInitialize, "", "Customer data population FAILED: " + ex.Message); }
        }


        /// <summary>
        /// Builds the organization choices for the caller's affiliate. Example: organizations named
        /// Beta, Alpha and an empty name give [raNone, Alpha, Beta] and log "Loaded 2
        /// organizations", which is the count minus the raNone entry. A null list leaves only
        /// raNone, and a selection that is empty or missing from the new list is reset to raNone.
        /// </summary>
        private void LoadOrganizations()
        {
            try
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, string.Empty, ResourceStrings.GetString(748));

                QlmUserGroup? callerAffiliate = _cachedAffiliate;

                // Retries with an empty ID when none was cached; an exception here is logged as a
                // warning, and loading continues with a null affiliate.
                if (callerAffiliate == null) { try { callerAffiliate = GetApp().GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession); } catch (Exception ae) { LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Warning, QlmLiterals.QlmInitialize, string.Empty, "Agent resolution fallback: " + ae.Message); } }
                List<QlmOrganization>? orgList = GetApp().GetVisibleOrganizations(callerAffiliate, PortalSession, false);

                {
                    Organizations.Clear();
                    Organizations.Add(QlmLiterals.raNone);

                    if (orgList != null)
                    {
                        // Sorted by name before blank names are skipped, so every entry after
                        // raNone is in alphabetical order.
                        foreach (var org in orgList.OrderBy(o => o.OrganizationName))
                        {
                            if (!string.IsNullOrWhiteSpace(org.OrganizationName))
                                Organizations.Add(org.OrganizationName);
                        }
                        LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, string.Empty, $"Loaded {Organizations.Count - 1} organizations");
                    }
                    else
                    {
                        LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, string.Empty, "Failed to load organizations");
                    }

                    if (string.IsNullOrEmpty(SelectedOrganization) || !Organizations.Contains(SelectedOrganization))
                    {
                        SelectedOrganization = QlmLiterals.raNone;
                    }
                }

                // Re-renders so the combo box shows the new list; an exception above is logged and
                // leaves Organizations with whatever was added before it.
                StateHasChanged();
            }
            catch (Exception ex)
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Error, QlmLiterals.QlmInitialize, string.Empty, ex.Message);
            }
        }

        /// <summary>
        /// Fills UserGroups from the Text of each entry that PopulateAffiliates adds for the
        /// caller's affiliate. Example: with SelectedUserGroup "X" and groups [A, X], the selection
        /// stays X; with [A, B] it becomes A; with no groups the list is empty and the selection is
        /// left unchanged.
        /// </summary>
        private void LoadUserGroups()
        {
            try
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, string.Empty, "LoadUserGroups called");

                QlmUserGroup? callerAffiliate = _cachedAffiliate;

                if (callerAffiliate == null) { try { callerAffiliate = GetApp().GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession); } catch (Exception ae) { LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Warning, QlmLiterals.QlmInitialize, string.Empty, "Agent resolution fallback: " + ae.Message); } }
                string? lastReason = string.Empty;

                // Capture caller's current selection so re-opening doesn't reset it (in-session safety)
                string currentSelection = SelectedUserGroup;

                QlmPortalApp app = GetApp();
                // The global:: prefix is needed because QlmPortal is aliased at the top of the
                // namespace to the page class in Components.Pages; the products object is built on
                // the app only to reach PopulateAffiliates.
                global::QlmPortal.QlmProducts products = new global::QlmPortal.QlmProducts(app);
                List<SelectListItem> affiliates = new List<SelectListItem>();
                // A non-empty reason is logged as a warning but does not stop the load; any
                // entries that were added are still used.
                products.PopulateAffiliates(affiliates, callerAffiliate, out lastReason);
                if (!string.IsNullOrEmpty(lastReason))
                {
                    LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Warning, QlmLiterals.QlmInitialize, string.Empty, "Failed to get visible user groups: " + lastReason);
                }

                // Clearing also drops the initial demo-role entry, so it stays only when
                // PopulateAffiliates adds it.
                UserGroups.Clear();
                foreach (var group in affiliates)
                {
                    UserGroups.Add(group.Text);
                }

                // Set default selection: preserve caller's choice; otherwise first item
                if (!string.IsNullOrEmpty(currentSelection) && UserGroups.Contains(currentSelection))
                {
                    SelectedUserGroup = currentSelection;
                }
                else if (UserGroups.Count > 0)
                {
                    SelectedUserGroup = UserGroups[0];
                }

                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, string.Empty, $"User groups load completed. Total groups: {UserGroups.Count}");

                StateHasChanged();
            }
            catch (Exception ex)
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Error, QlmLiterals.QlmInitialize, string.Empty, ex.Message);
            }
        }

        // ── Country / State data ────────────────────────────────────────────

        private async Task<List<string>> LoadCountries()
        {
            // Reads country names from the XML file under the app's base directory: each child of
            // the root with the element name from one resource string, taking the value of the
            // attribute named by another. Blank or missing attributes are dropped. A missing file,
            // a file with no usable entries, or any read error falls back to LoadDefaultCountries.
            try
            {
                string filePath = Path.Combine(AppContext.BaseDirectory, "ResFiles", "XmlCountries", "MtfCountries.xml");
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, string.Empty, "Loading countries from: " + filePath);
                if (File.Exists(filePath))
                {
                    XDocument doc = XDocument.Load(filePath);
                    // The ?? turns a missing root into an empty list, which then leads to the
                    // default list below.
                    List<string> countries = doc.Root?.Elements(ResourceStrings.GetString(16015))
                        .Select(e => e.Attribute(ResourceStrings.GetString(27008))?.Value)
                        .Where(name => !string.IsNullOrWhiteSpace(name))
                        .Select(name => name!)
                        .ToList() ?? new List<string>();
                    LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, string.Empty, $"Loaded {countries.Count} countries");
                    // An empty result is not returned, so a file without matching entries still
                    // yields the built-in list.
                    if (countries.Count > 0)
                        return countries;
                }
                else
                {
                    LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Warning, QlmLiterals.QlmInitialize, string.Empty, string.Concat(ResourceStrings.GetString(1360), filePath, ResourceStrings.GetString(15656)));
                }

                return LoadDefaultCountries();
            }
            catch (Exception ex)
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Error, QlmLiterals.QlmInitialize, string.Empty, $"Error loading countries: {ex.Message}");
                return LoadDefaultCountries();
            }
        }

        /// <summary>
        /// Same shape as LoadCountries, with its own file, element and attribute names, but without
        /// a built-in fallback: a missing file or an error returns an empty list, and
        /// GetStatesForCountry then substitutes the built-in list for the matching country.
        /// </summary>
        private static async Task<List<string>> LoadStates()
        {
            try
            {
                string filePath = Path.Combine(AppContext.BaseDirectory, "ResFiles", "XmlStates", "MtfStates.xml");
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, string.Empty, "Loading states from: " + filePath);
                if (File.Exists(filePath))
                {
                    XDocument doc = XDocument.Load(filePath);
                    List<string> states = doc.Root?.Elements(ResourceStrings.GetString(887))
                        .Select(e => e.Attribute(ResourceStrings.GetString(27107))?.Value)
                        .Where(name => !string.IsNullOrWhiteSpace(name))
                        .Select(name => name!)
                        .ToList() ?? new List<string>();
                    LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, string.Empty, $"Loaded {states.Count} states");
                    // Returned even when empty, unlike in LoadCountries.
                    return states;
                }
                else
                {
                    LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Warning, QlmLiterals.QlmInitialize, string.Empty, string.Concat(ResourceStrings.GetString(953), filePath, ResourceStrings.GetString(788)));
                    return new List<string>();
                }
            }
            catch (Exception ex)
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Error, QlmLiterals.QlmInitialize, string.Empty, $"Error loading states: {ex.Message}");
                return new List<string>();
            }
        }

        /// <summary>
        /// Resolves each resource ID in argument order, so the lists below keep the order of their
        /// IDs.
        /// </summary>
        private static List<string> GetStrings(params int[] ids)
        {
            return ids.Select(id => ResourceStrings.GetString(id)).ToList();
        }

        /// <summary>
        /// Built-in list of 51 resource strings, used only when the country file yields nothing or
        /// fails.
        /// </summary>
        private List<string> LoadDefaultCountries()
        {
            return GetStrings(
                15939, 16319, 16280, 16363, 16328, 14126, 10257, 10267, 10337, 10347,
                10349, 10359, 10366, 10305, 10317, 10324, 10700, 10506, 10514, 10522,
                10525, 10597, 10605, 10617, 10567, 10579, 10586, 8355, 8325, 8395,
                8197, 8205, 8218, 8290, 8299, 8304, 8318, 8257, 8583, 22558,
                22624, 22635, 22642, 22595, 22922, 22935, 23008, 23022, 20764, 20818,
                20823);
        }

        /// <summary>
        /// Used only when the state file yielded no entries; 50 resource strings in the order
        /// listed.
        /// </summary>
        private List<string> LoadDefaultStatesForUS()
        {
            return GetStrings(
                21483, 21491, 21498, 21442, 21451, 21462, 21471, 21291, 21269, 21371,
                21315, 21322, 21324, 21333, 21341, 21670, 21673, 21686, 21692, 21638,
                21647, 21657, 21734, 21740, 21752, 21697, 21705, 21718, 21721, 21547,
                21558, 21525, 21574, 21585, 21922, 21927, 22111, 20212, 20161, 20178,
                20189, 20014, 20020, 19972, 19977, 20032, 20405, 20299, 16559, 16514);
        }

        /// <summary>
        /// Ten resource strings; this list is always built from resources, and no file is read for
        /// it.
        /// </summary>
        private List<string> LoadDefaultStatesForCanada()
        {
            return GetStrings(16613, 16581, 16416, 16425, 16443, 16388, 16458, 16775, 16792, 16867);
        }

        // ── Dropdown change handlers ────────────────────────────────────────

        private void UpdateStates()
        {
            // Called from the SelectedCountry setter and from LoadCustomerData; StateHasChanged
            // makes the state combo box render the new list.
            States = GetStatesForCountry(SelectedCountry);
            StateHasChanged();
        }

        /// <summary>
        /// Only two countries get a list, each matched by exact ordinal string comparison with a
        /// resource string. A null, empty or any other country gets an empty list, which leaves the
        /// state box with typed input only. For the first country, the file's states win over the
        /// built-in list when any were loaded; the second always uses its built-in list.
        /// </summary>
        private List<string> GetStatesForCountry(string? country)
        {
            if (string.IsNullOrEmpty(country))
                return new List<string>();

            if (country == ResourceStrings.GetString(21245))
            {
                // Returns the _loadedStates instance itself, so States and _loadedStates then
                // refer to the same list.
                List<string> result2 = (_loadedStates.Count > 0) ? _loadedStates : LoadDefaultStatesForUS();
                return result2;
            }

            if (country == ResourceStrings.GetString(21199))
            {
                return LoadDefaultStatesForCanada();
            }

            return new List<string>();
        }

        // ── Save / Cancel ───────────────────────────────────────────────────

        private async Task SaveChanges()
        {
            // Reached from the OK button and from Enter in the body. Only Email is checked here,
            // and the asterisk on captions is display only. A blank or whitespace Email flags the
            // field, re-renders the form and returns with the popup still open.
            try
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmEnd, string.Empty, ResourceStrings.GetString(1723));

                // Re-validate email before saving
                ClearValidationErrors();
                bool isFormValid = true;

                // Email validation
                if (string.IsNullOrWhiteSpace(Email))
                {
                    MarkFieldInError(QlmLiterals.raEmail);
                    isFormValid = false;
                }

                if (!isFormValid)
                {
                    StateHasChanged();
                    return;
                }

                // The update and the audit record run first and throw on failure, so the catch
                // below leaves the popup open and OnCustomerUpdated is not raised; only after
                // success is the close requested and the parent notified, so that it can refresh
                // its data.
                await PullFormDataIntoInfo();
                await CloseModal();
                await OnCustomerUpdated.InvokeAsync();

                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmEnd, string.Empty, ResourceStrings.GetString(16031));
            }
            catch (Exception ex)
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Error, QlmLiterals.QlmEnd, string.Empty, string.Concat(ResourceStrings.GetString(16084), ex.Message));
                // ShowErrorMessage only logs the text as a warning, so nothing is shown on screen
                // by this call.
                await ShowErrorMessage(string.Concat(ResourceStrings.GetString(16117), ex.Message));
            }
        }

        /// <summary>
        /// Builds the customer info from the form fields, sends it to the license web service and
        /// records the change in the audit trail. Every failure is logged and rethrown to
        /// SaveChanges, and the finally block logs the end whether or not the update succeeded.
        /// </summary>
        private async Task PullFormDataIntoInfo()
        {
            ILicenseInfo? licenseInfo = null;
            string? error = null;
            string message = string.Empty;
            try
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, "", ResourceStrings.GetString(16050));

                // Starts at -1, and a name match replaces it with that organization's ID. With no
                // match, including an empty selection, a server property is read: true gives -2
                // and false leaves -1. Without an HttpContext the flag stays at its default of
                // true, which also gives -2.
                int organizationId = -1;
                if (!string.IsNullOrEmpty(SelectedOrganization))
                {
                    QlmOrganization? organization = GetApp().GetOrgMgr(false).FindOrganization(-1, SelectedOrganization);
                    if (organization != null)
                        organizationId = organization.OrganizationID;
                }

                if (organizationId == -1)
                {
                    HttpContext? httpContext = HttpContextAccessor?.HttpContext;
                    bool serverFlag = true;
                    if (httpContext != null)
                        serverFlag = GetApp().spMgr.GetServerPropertyNow(httpContext, ResourceStrings.GetString(13554), ResourceStrings.GetString(13418), true);
                    organizationId = serverFlag ? -2 : -1;
                }

                // Positional arguments follow QlmCustomerInfo's constructor order, with empty
                // strings where the form has no field. Example: a SelectedUserGroup equal to
                // raDemoRoleName is sent as an empty string, and any other name is sent unchanged.
                var userInfo = new QlmCustomerInfo(
                    FullName,
                    Email,
                    Phone,
                    Fax,
                    Mobile,
                    Company,
                    Address1,
                    Address2,
                    SelectedState ?? string.Empty,
                    SelectedCountry ?? string.Empty,
                    string.Empty,
                    Zip,
                    City,
                    Notes,
                    (SelectedUserGroup != QlmLiterals.raDemoRoleName) ? (SelectedUserGroup ?? string.Empty) : string.Empty,
                    CustomerID.ToString(),
                    IncludeInMailList,
                    true,
                    organizationId,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty
                )
                {
                    EmailDistributionList = EmailDistributionList,
                    UserData1 = UserData,
                    ExternalID = ExternalID,
                    PrivacyConsentLastUpdate = DateTime.MaxValue
                };

                error = string.Empty;
                // The record's original email, not the edited one, identifies the customer, so a
                // changed Email in the form is sent as the new value for that customer; the form
                // value is used as the key only when there is no record.
                string email2 = CustomerToEdit?.Email ?? Email;
                // error receives the service's result text, and ParseResults turns it into
                // licenseInfo and message; a false return is logged and thrown as an exception
                // carrying message.
                GetApp().License.UpdateUserEx4(GetApp().webServiceUrl, email2, userInfo, out error);
                licenseInfo = new LicenseInfo();
                if (!GetApp().License.ParseResults(error, ref licenseInfo, ref message))
                {
                    LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Error, QlmLiterals.QlmInitialize, "", string.Concat(ResourceStrings.GetString(13650), message));
                    throw new Exception(message);
                }

                // When no audit manager is set, the audit record is skipped; the update has
                // already been sent by then.
                QlmAuditTrailMgr? mgr = GetApp().AuditTrailMgr;
                if (mgr != null)
                {
                    StringBuilder sb = new StringBuilder();

                    // A header from a format resource, filled with the original email and a
                    // newline, followed by the per-field text from
                    // PullFormDataIntoInfoGetOldValues.
                    sb.AppendFormat(ResourceStrings.GetString(13697), CustomerToEdit?.Email ?? Email, Environment.NewLine);
                    sb.Append(PullFormDataIntoInfoGetOldValues());

                    // Attributed to the session's user name, or to a resource-string name when
                    // there is no session profile.
                    mgr.AddAuditTrailRecord(BlobArrayReader.GetInt32(145), ResourceStrings.GetString(13804), sb.ToString(), PortalSession?.UserProfile?.UserName ?? ResourceStrings.GetString(13767));
                }

                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, "", string.Concat(ResourceStrings.GetString(13775), message));

            }
            catch (Exception ex)
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Error, QlmLiterals.QlmInitialize, "", string.Concat(ResourceStrings.GetString(14065), ex.Message));
                // The bare throw keeps the original stack trace for the catch in SaveChanges.
                throw;
            }
            finally
            {
                LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Information, QlmLiterals.QlmInitialize, "", ResourceStrings.GetString(14042));
            }

        }

        /// <summary>
        /// Compares the record as it was when the form loaded with the current field values,
        /// passing a label, the old value and the new value to AppendChange for each of 18 fields;
        /// null selections are passed as empty strings. Returns an empty string when no record is
        /// set.
        /// </summary>
        private string PullFormDataIntoInfoGetOldValues()
        {
            if (CustomerToEdit == null)
                return string.Empty;

            StringBuilder sb = new StringBuilder();

            AppendChange(sb, ResourceStrings.GetString(16752), CustomerToEdit.Email, Email);
            AppendChange(sb, ResourceStrings.GetString(17095), CustomerToEdit.EmailDistributionList, EmailDistributionList);
            AppendChange(sb, ResourceStrings.GetString(31364), CustomerToEdit.FullName, FullName);
            AppendChange(sb, ResourceStrings.GetString(31469), CustomerToEdit.Company, Company);
            AppendChange(sb, ResourceStrings.GetString(31436), CustomerToEdit.OrganizationName, SelectedOrganization ?? string.Empty);
            AppendChange(sb, ResourceStrings.GetString(28901), CustomerToEdit.Phone, Phone);
            AppendChange(sb, ResourceStrings.GetString(28870), CustomerToEdit.Mobile, Mobile);
            AppendChange(sb, ResourceStrings.GetString(30443), CustomerToEdit.Address1, Address1);
            AppendChange(sb, ResourceStrings.GetString(30412), CustomerToEdit.City, City);
            AppendChange(sb, ResourceStrings.GetString(30417), CustomerToEdit.Address2, Address2);
            AppendChange(sb, ResourceStrings.GetString(30264), CustomerToEdit.Fax, Fax);
            AppendChange(sb, ResourceStrings.GetString(30268), CustomerToEdit.State, SelectedState ?? string.Empty);
            AppendChange(sb, ResourceStrings.GetString(30239), CustomerToEdit.Country, SelectedCountry ?? string.Empty);
            AppendChange(sb, ResourceStrings.GetString(30317), CustomerToEdit.Notes, Notes);
            AppendChange(sb, ResourceStrings.GetString(30327), CustomerToEdit.ExternalID, ExternalID);
            AppendChange(sb, ResourceStrings.GetString(30624), CustomerToEdit.UserData, UserData);
            AppendChange(sb, ResourceStrings.GetString(30638), CustomerToEdit.IncludeInMailList, IncludeInMailList);
            AppendChange(sb, ResourceStrings.GetString(30598), CustomerToEdit.Zip, Zip);

            return sb.ToString();
        }

        /// <summary>
        /// Closing is all that cancel does; the fields keep their edits until the next load copies
        /// the record into them again.
        /// </summary>
        private async Task CancelEdit()
        {
            await CloseModal();
        }

        /// <summary>
        /// Forwards the popup's own visibility changes, such as its close button or Escape, to the
        /// parent, which owns IsVisible.
        /// </summary>
        private async Task OnVisibleChanged(bool isVisible)
        {
            await IsVisibleChanged.InvokeAsync(isVisible);
        }

        /// <summary>
        /// Asks the parent to hide the popup; IsVisible changes here only when the parent passes
        /// the new value back.
        /// </summary>
        private async Task CloseModal()
        {
            await IsVisibleChanged.InvokeAsync(false);
        }

        /// <summary>
        /// Only logs the message as a warning; the completed task lets callers await it like the
        /// other handlers.
        /// </summary>
        private static async Task ShowErrorMessage(string message)
        {
            LogEvent(C, (int)QlmPortal.QlmLogEvents.CreateCustomerControlLog, QlmPortalApp.EventType.Warning, QlmLiterals.QlmInitialize, string.Empty, message);
            await Task.CompletedTask;
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Built by hand instead of markup, with fixed sequence numbers so the renderer can match
        /// frames between renders. The popup is 900px wide with a 700px minimum, and 700px tall
        /// with a cap at the smaller of 750px and 85% of the viewport height.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxPopup>(0);
            builder.AddComponentParameter(1, "Visible", IsVisible);
            // Binding VisibleChanged to OnVisibleChanged lets the popup's close button and Escape
            // reach the parent.
            builder.AddComponentParameter(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, OnVisibleChanged));
            builder.AddComponentParameter(3, "HeaderText", GetLocalizedString("GridViewCustomersResource1.SettingsText.PopupEditFormCaption"));
            builder.AddComponentParameter(4, "Width", "900px");
            builder.AddComponentParameter(5, "MinWidth", "700px");
            builder.AddComponentParameter(6, "Height", "700px");
            builder.AddComponentParameter(7, "MaxHeight", "min(750px, 85vh)");
            builder.AddComponentParameter(8, "CloseOnEscape", true);
            builder.AddComponentParameter(9, "ShowCloseButton", true);
            builder.AddComponentParameter(10, "AllowResize", true);
            builder.AddComponentParameter(11, "AllowDrag", true);
            builder.AddComponentParameter(12, "BodyCssClass", "edit-customer-popup-body");
            // The popup's IPopupElementInfo argument is ignored, and the RenderPopupBody method
            // group becomes the returned RenderFragment.
            builder.AddAttribute(13, "BodyContentTemplate", (RenderFragment<IPopupElementInfo>)(info => RenderPopupBody));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out a form grid with a contact section and an address section, then a footer with
        /// OK and Cancel, all inside one focusable div that handles keys for the whole body.
        /// </summary>
        private void RenderPopupBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "edit-customer-content");
            // tabindex 0 makes the div focusable, so keydown reaches it even when the focus is on
            // the div itself and not on an editor.
            builder.AddAttribute(2, "tabindex", "0");
            builder.AddAttribute(3, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
            // The default is not prevented, so keys still type into the editors while
            // HandleKeyDown also sees them.
            builder.AddEventPreventDefaultAttribute(4, "onkeydown", false);
            builder.AddAttribute(5, CssScope);

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "customer-form-grid");
            builder.AddAttribute(8, CssScope);

            // Contact information
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "form-section");
            builder.AddAttribute(11, CssScope);
            RenderSectionHeader(builder, 12, GetLocalizedString("lgCreateCustomersContactInfo.Caption"));
            // Each editor fragment captures the field's value at render time; its setter writes
            // the field back, and the next render passes in the new value.
            RenderFormGroup(builder, 13, "txtFullNameResource1.Caption", true, TextBoxEditor("form-control", FullName, value => FullName = value, () => FullName));
            RenderFormGroup(builder, 14, "txtCompanyResource1.Caption", false, TextBoxEditor("form-control", Company, value => Company = value, () => Company));
            RenderFormGroup(builder, 15, "ddlOrganizationResource1.Caption", false, editor =>
            {
                editor.OpenComponent<DxComboBox<string, string>>(0);
                editor.AddComponentParameter(1, "Data", Organizations);
                editor.AddComponentParameter(2, "CssClass", "form-control");
                editor.AddComponentParameter(3, "AllowUserInput", true);
                editor.AddComponentParameter(4, "ListRenderMode", ListRenderMode.Virtual);
                editor.AddComponentParameter(5, "SearchMode", ListSearchMode.AutoSearch);
                editor.AddComponentParameter(6, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                editor.AddComponentParameter(7, "NullText", GetLocalizedString("ddlOrganizationResource1.NullText"));
                editor.AddComponentParameter(8, "Value", SelectedOrganization);
                editor.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedOrganization = value));
                // Value, ValueChanged and ValueExpression together follow Blazor's bind pattern,
                // and the expression names the bound field for forms and validation.
                editor.AddComponentParameter(10, "ValueExpression", (Expression<Func<string?>>)(() => SelectedOrganization));
                editor.CloseComponent();
            });
            // Renders as "form-control field-error" when the field is flagged, and as
            // "form-control " otherwise.
            RenderFormGroup(builder, 16, "txtEmailResource1.Caption", true, TextBoxEditor("form-control " + GetFieldErrorClass("Email"), Email, value => Email = value, () => Email));
            RenderFormGroup(builder, 17, "txtEmailDistributionListResource1.Caption", false, TextBoxEditor("form-control", EmailDistributionList, value => EmailDistributionList = value, () => EmailDistributionList));
            RenderFormGroup(builder, 18, "txtPhoneResource1.Caption", false, TextBoxEditor("form-control", Phone, value => Phone = value, () => Phone));
            RenderFormGroup(builder, 19, "txtMobileResource1.Caption", false, TextBoxEditor("form-control", Mobile, value => Mobile = value, () => Mobile));
            RenderFormGroup(builder, 20, "txtFaxResource1.Caption", false, TextBoxEditor("form-control", Fax, value => Fax = value, () => Fax));
            RenderFormGroup(builder, 21, "ddlUserGroupResource1.Caption", false, editor =>
            {
                editor.OpenComponent<DxComboBox<string, string>>(0);
                editor.AddComponentParameter(1, "Data", UserGroups);
                editor.AddComponentParameter(2, "CssClass", "form-control");
                editor.AddComponentParameter(3, "NullText", GetLocalizedString("ddlUserGroupResource1.NullText"));
                editor.AddComponentParameter(4, "Value", SelectedUserGroup);
                editor.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedUserGroup = value));
                editor.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => SelectedUserGroup));
                editor.CloseComponent();
            });
            RenderFormGroup(builder, 22, "txtExternalIDResource1.Caption", false, TextBoxEditor("form-control", ExternalID, value => ExternalID = value, () => ExternalID));
            RenderFormGroup(builder, 23, "chkMailingListResource1.Text", false, editor =>
            {
                editor.OpenComponent<DxCheckBox<bool>>(0);
                editor.AddComponentParameter(1, "CssClass", "form-checkbox");
                editor.AddComponentParameter(2, "Checked", IncludeInMailList);
                editor.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => IncludeInMailList = value));
                editor.AddComponentParameter(4, "CheckedExpression", (Expression<Func<bool>>)(() => IncludeInMailList));
                editor.CloseComponent();
            });
            builder.CloseElement();

            // Address
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "form-section");
            builder.AddAttribute(26, CssScope);
            RenderSectionHeader(builder, 27, GetLocalizedString("lgCreateCustomersAddress.Caption"));
            RenderFormGroup(builder, 28, "txtAddress1Resource1.Caption", false, TextBoxEditor("form-control", Address1, value => Address1 = value, () => Address1));
            RenderFormGroup(builder, 29, "txtAddress2Resource1.Caption", false, TextBoxEditor("form-control", Address2, value => Address2 = value, () => Address2));
            // The setter goes through SelectedCountry, so choosing a country reloads States and
            // clears SelectedState before the next render.
            RenderFormGroup(builder, 30, "ddlCountriesResource1.Caption", false, FilteringComboBoxEditor(Countries, GetLocalizedString("ddlCountriesResource1.NullText"), SelectedCountry, value => SelectedCountry = value, () => SelectedCountry));
            // Bound to States, which is rebuilt on each change of country.
            RenderFormGroup(builder, 31, "ddlStatesResource1.Caption", false, FilteringComboBoxEditor(States, GetLocalizedString("ddlStatesResource1.NullText"), SelectedState, value => SelectedState = value, () => SelectedState));
            RenderFormGroup(builder, 32, "txtCityResource1.Caption", false, TextBoxEditor("form-control", City, value => City = value, () => City));
            RenderFormGroup(builder, 33, "txtZipCodeResource1.Caption", false, TextBoxEditor("form-control", Zip, value => Zip = value, () => Zip));
            // Notes and user data use MemoEditor so that Enter adds a line instead of saving.
            RenderFormGroup(builder, 34, "ccMemoNotesResource1.Caption", false, MemoEditor(Notes, value => Notes = value, () => Notes));
            RenderFormGroup(builder, 35, "ccUserData1Resource1.Caption", false, MemoEditor(UserData, value => UserData = value, () => UserData));
            builder.CloseElement();

            builder.CloseElement();

            // Footer buttons
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "popup-footer");
            builder.AddAttribute(38, CssScope);
            builder.OpenComponent<DxButton>(39);
            builder.AddComponentParameter(40, "Text", GetLocalizedString("btnOkCustomerResource1.Text"));
            builder.AddComponentParameter(41, "RenderStyle", ButtonRenderStyle.Primary);
            // These buttons call the same handlers that Enter and Escape reach through
            // HandleKeyDown.
            builder.AddComponentParameter(42, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, SaveChanges));
            builder.AddComponentParameter(43, "CssClass", "footer-btn update-btn");
            builder.CloseComponent();
            builder.OpenComponent<DxButton>(44);
            builder.AddComponentParameter(45, "Text", GetLocalizedString("btnCancelCustomerResource1.Text"));
            builder.AddComponentParameter(46, "RenderStyle", ButtonRenderStyle.Secondary);
            builder.AddComponentParameter(47, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, CancelEdit));
            builder.AddComponentParameter(48, "CssClass", "footer-btn cancel-btn");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// OpenRegion gives the header its own sequence space, so the inner numbers start at 0
        /// without clashing with the caller's numbering.
        /// </summary>
        private static void RenderSectionHeader(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "h6");
            builder.AddAttribute(1, "class", "section-header");
            builder.AddAttribute(2, CssScope);
            builder.AddContent(3, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps a caption label and an editor fragment in a region, as RenderSectionHeader does.
        /// Captions are resolved through GetLocalizedString and followed by a colon; required adds
        /// a scoped asterisk span, which is display only and does not validate.
        /// </summary>
        private void RenderFormGroup(RenderTreeBuilder builder, int sequence, string captionKey, bool required, RenderFragment editor)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "class", "form-label");
            builder.AddAttribute(5, CssScope);
            builder.AddContent(6, GetLocalizedString(captionKey));
            builder.AddContent(7, ":");
            if (required)
                builder.AddMarkupContent(8, $"<span class=\"required\" {CssScope}>*</span>");
            builder.CloseElement();
            builder.AddContent(9, editor);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// BindValueMode.OnInput runs the setter on every keystroke, not on blur, so the fields are
        /// already current when Enter in the body saves.
        /// </summary>
        private RenderFragment TextBoxEditor(string cssClass, string value, Action<string> setter, Expression<Func<string>> expression) => builder =>
        {
            builder.OpenComponent<DxTextBox>(0);
            builder.AddComponentParameter(1, "BindValueMode", BindValueMode.OnInput);
            builder.AddComponentParameter(2, "CssClass", cssClass);
            builder.AddComponentParameter(3, "Text", value);
            builder.AddComponentParameter(4, "TextChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddComponentParameter(5, "TextExpression", expression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Example: Escape pressed inside Notes reaches HandleKeyDown once, through this wrapper,
        /// and closes the popup. Without stopPropagation the body's handler would run for it a
        /// second time, and for Enter it would save the form.
        /// </summary>
        private RenderFragment MemoEditor(string value, Action<string> setter, Expression<Func<string>> expression) => builder =>
        {
            // Enter in a memo starts a new line: the wrapper stops the memo's keys from bubbling up to
            // the body and hands every key but Enter to HandleKeyDown itself.
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => e.Key == "Enter" ? Task.CompletedTask : HandleKeyDown(e)));
            builder.AddEventStopPropagationAttribute(9, "onkeydown", true);
            builder.OpenComponent<DxMemo>(0);
            builder.AddComponentParameter(1, "BindValueMode", BindValueMode.OnInput);
            builder.AddComponentParameter(2, "Rows", 3);
            builder.AddComponentParameter(3, "CssClass", "form-control");
            builder.AddComponentParameter(4, "Text", value);
            builder.AddComponentParameter(5, "TextChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddComponentParameter(6, "TextExpression", expression);
            builder.CloseComponent();
            builder.CloseElement();
        };

        /// <summary>
        /// Combo box with Contains filtering and typed input, so a typed value that is not in data
        /// can still reach the setter; the country and state fields both use it.
        /// </summary>
        private RenderFragment FilteringComboBoxEditor(List<string> data, string nullText, string? value, Action<string> setter, Expression<Func<string?>> expression) => builder =>
        {
            builder.OpenComponent<DxComboBox<string, string>>(0);
            builder.AddComponentParameter(1, "Data", data);
            builder.AddComponentParameter(2, "CssClass", "form-control");
            builder.AddComponentParameter(3, "AllowUserInput", true);
            builder.AddComponentParameter(4, "FilteringMode", DataGridFilteringMode.Contains);
            builder.AddComponentParameter(5, "NullText", nullText);
            builder.AddComponentParameter(6, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
            builder.AddComponentParameter(7, "Value", value);
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddComponentParameter(9, "ValueExpression", expression);
            builder.CloseComponent();
        };

        #endregion
    }
}
