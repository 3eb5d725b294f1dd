/*
 * Renders a popup form that collects a new customer's contact details, address and grouping, and
 * sends them to the license server to create the customer. Each time the host shows the control,
 * it reloads its lists: organizations, user groups (the affiliates the signed-in user may pick),
 * countries and states. The chosen country decides which states are offered. OK checks the email,
 * builds a customer record, submits it and reads the new ID from the server reply. The form is
 * then cleared and a close is requested before the outcome goes back to the host through
 * OnCustomerCreated, OnCreateError and OnCreateResult.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using QlmLicenseLib;
using QlmPortalNetCore.Resources;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Components.Shared;

/// <summary>
/// The host owns visibility. The control only reports requested changes through IsVisibleChanged,
/// so the host must pass the new value back into IsVisible for the popup to open or close.
/// </summary>
public class QlmCreateCustomerControl : ComponentBase 
	{
	[Inject] CustomerService CustomerService { get; set; }
	[Inject] IConfiguration Configuration { get; set; }
	[Inject] IHttpContextAccessor HttpContextAccessor { get; set; }
	[Inject] HttpClient HttpClient { get; set; }
	[Inject] IWebHostEnvironment WebHostEnvironment { get; set; }
	[Inject] IJSRuntime JS { get; set; }
	[Inject] QlmPortalApp PortalApp { get; set; }

	/// <summary>
	/// Two-way bound with IsVisibleChanged. While it is false, parameter updates skip all list
	/// loading.
	/// </summary>
	[Parameter] public bool IsVisible { get; set; } = false;
	[Parameter] public EventCallback<bool> IsVisibleChanged { get; set; }
	/// <summary>
	/// Receives the email address of the customer just created. It is read before the form is
	/// cleared.
	/// </summary>
	[Parameter] public EventCallback<string> OnCustomerCreated { get; set; }
	/// <summary>
	/// Fired with an error message when customer creation fails. Pass a handler to control
	/// where the message goes (inline on the portal page, toast on a dialog, etc.).
	/// </summary>
	[Parameter] public EventCallback<string> OnCreateError { get; set; }
	/// <summary>
	/// Fired with a structured result so a hosting popover/dialog can render
	/// an inline status message.
	/// </summary>
	[Parameter] public EventCallback<QlmPortalNetCore.Models.CreateCustomerResult> OnCreateResult { get; set; }

	// The portal session of the current request. Needed to find the current affiliate
	// and the affiliates it may use when selecting a user group.
	[CascadingParameter(Name = "PortalSession")] 
	public QlmPortalSession PortalSession { get; set; }

	private const string CREATE_CUSTOMER_CONTROL_LOG = @"QlmCreateCustomerControl";

	/// <summary>
	/// Attribute name added to every element this class builds by hand, so isolated stylesheet
	/// rules keyed on that attribute still reach those elements.
	/// </summary>
	private const string CssScope = @"b-3w8rq702u0";

	// Track the current Affiliate ID for this request - Will need this frequently
	private string _cachedAffiliateID = null;
	// Track User for this request - will need when we establish the UserGroup 
	private QlmUserGroup _cachedAffiliate = null;

	// Option types read from the configuration at initialization
	private string _sourceCustomerTypes = string.Empty;
	/// <summary>
	/// Both option strings keep their empty defaults unless the configuration supplies a non-empty
	/// value.
	/// </summary>
	private string _addressTypes = string.Empty;

	// Pattern: try the local QlmCreateCustomerControlResources first. If the returned
	// value is empty or the key itself — i.e. the local resource holds no translation
	// for this key — fall back to the shared QlmPortalResources catalog.
	private string Localize(string key)
		{
		// The shared catalog's answer is returned as it is, even when empty. Only an exception
		// from a lookup makes the key itself the result, so in that case the raw key is shown as
		// the label.
		try
			{
			string s = QlmCreateCustomerControlResources.GetString(key);
			if (string.IsNullOrEmpty(s) || s == key)
				{
				// Local control resource doesn't translate this key — fall back to
				// the shared portal resource catalog so we still show a translated
				// label when one exists.
				try
					{
					return QlmPortalResources.GetString(key);
					}
				catch
					{
					return key;
					}
				}
			return s;
			}
		catch
			{
			// The local lookup threw, so the shared catalog is tried with the same key, again
			// falling back to the key itself if that lookup throws too.
			try
				{
				return QlmPortalResources.GetString(key);
				}
			catch
				{
				return key;
				}
			}
		}

	/// <summary>
	/// Forwards to the static logger on the portal page so this control's entries land in the same
	/// log. Each caller passes its own fixed event number.
	/// </summary>
	private static void LogEvent(string source, int eventID, QlmPortalApp.EventType eventType, string category, string user, string details)
		{
		QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(source, eventID, eventType, category, user, details);
		}

	/// <summary>
	/// Backing values for the form fields. Each is bound to its editor through a TextChanged or
	/// ValueChanged callback in RenderBody and reset by ClearAllFields.
	/// </summary>
	private string FullName { get; set; } = string.Empty;
	private string Company { get; set; } = string.Empty;
	private string SelectedOrganization { get; set; }
	private List<string> Organizations { get; set; } = new();
	/// <summary>
	/// Starts with one blank entry, but PopulateUserGroup clears the list and refills it from the
	/// visible affiliates.
	/// </summary>
	private List<string> UserGroups { get; set; } = new List<string>() { @"" };
	private string Email { get; set; } = string.Empty;
	private string EmailDistributionList { get; set; } = string.Empty;
	private string Phone { get; set; } = string.Empty;
	private string Mobile { get; set; } = string.Empty;
	private string Fax { get; set; } = string.Empty;
	private string SelectedUserGroup { get; set; } = @"";
	private string ExternalID { get; set; } = string.Empty;
	private bool IncludeInMailList { get; set; } = false;
	private string Address1 { get; set; } = string.Empty;
	private string Address2 { get; set; } = string.Empty;
	private List<string> Countries { get; set; } = new();

	private string _selectedCountry;

	private string SelectedCountry
		{
		get => _selectedCountry;
		set
			{
			// Only a real change resets the state, so rebinding the same country keeps the chosen
			// state. Setting null, as ClearAllFields does, empties States because
			// GetStatesForCountry returns an empty list for null.
			if (_selectedCountry != value)
				{
				_selectedCountry = value;
				// We need to update the states list to match the country
				SelectedState = null;
				// Update_StateComboBox
				UpdateStateList();
				}
			}
		}

	/// <summary>
	/// Recomputes the state choices for the current country and asks for a render so the state
	/// combo box shows them.
	/// </summary>
	private void UpdateStateList()
		{
		States = GetStatesForCountry(SelectedCountry);
		StateHasChanged();
		}

	private List<string> States { get; set; } = new();
	private string SelectedState { get; set; } = null;

	// States loaded from the settings file
	private List<string> _loadedStates = new List<string>();

	private string City { get; set; } = string.Empty;
	private string Zip { get; set; } = string.Empty;
	private string Notes { get; set; } = string.Empty;
	private string UserData { get; set; } = string.Empty;

	// Track validation results for fields
	private Dictionary<string, bool> ValidationStatus = new Dictionary<string, bool>();

	/// <summary>
	/// Marks a field as failing validation
	/// </summary>
	/// <param name="fieldName">Name of the field</param>
	private void UpdateValidationStatus(string fieldName)
		{
		// Only failures are recorded. A field with no entry counts as valid, and OnOk clears every
		// entry before each attempt.
		ValidationStatus[fieldName] = false;
		}

	/// <summary>
	/// Checks if a field has validation errors
	/// </summary>
	/// <param name="fieldName">Name of the field</param>
	/// <returns>True if field has errors, otherwise false</returns>
	private bool HasValidationError(string fieldName)
		{
		// True only when the field has an entry whose value is false; a field never marked returns
		// false.
		return ValidationStatus.TryGetValue(fieldName, out bool isValid) && !isValid;
		}

	/// <summary>
	/// Clears all validation status
	/// </summary>
	private void ClearValidationStatus()
		{
		ValidationStatus.Clear();
		}

	/// <summary>
	/// Returns "form-control-error" CSS class if the field has validation errors, otherwise empty string
	/// </summary>
	/// <param name="fieldName">Name of the field to check</param>
	/// <returns>CSS class for error styling or empty string</returns>
	private string GetValidationErrorClass(string fieldName)
		{
		// The leading space lets the result be appended straight to a base class: "form-control"
		// plus this gives "form-control form-control-error".
		return HasValidationError(fieldName) ? @" form-control-error" : @"";
		}

	/// <summary>
	/// Holds the last failure text from AddCustomer and is reset at the start of each call. OnOk
	/// reads it to build the error it reports to the host.
	/// </summary>
	private string responseMessage = null;

	/// <summary>
	/// Stores the message and, for errors, raises OnCreateError and OnCreateResult. Each raise has
	/// its own try block, so a throw from the first does not stop the second.
	/// </summary>
	private void ShowStatusMessage(string message, bool isError)
		{
		responseMessage = message;

		// Surface error messages to the calling page via OnCreateError so the
		// host can render them wherever it wants.
		if (isError)
			{
			try
				{
				if (OnCreateError.HasDelegate)
					{
					OnCreateError.InvokeAsync(message);
					}
				}
			catch { }

			// Also fire the structured result so a popover host can render an inline status
			// block.
			try
				{
				if (OnCreateResult.HasDelegate)
					{
					OnCreateResult.InvokeAsync(new QlmPortalNetCore.Models.CreateCustomerResult
						{
						Email = Email,
						Error = message
						});
					}
				}
			catch { }
			}
		}

	/// <summary>
	/// Runs once per component instance. The affiliate fetched here is reused by the list loaders
	/// and the user group rules for the life of the popup. A null session leaves the affiliate ID
	/// null, and that null is still passed to GetCachedUserGroup.
	/// </summary>
	protected override void OnInitialized()
		{
		// Capture the calling affiliate at init
		try
			{
			var app = PortalApp;
			_cachedAffiliateID = PortalSession?.UserProfile?.AffiliateID;
			_cachedAffiliate = app.GetCachedUserGroup(_cachedAffiliateID, PortalSession);
			LogEvent("QlmCreateCustomerControl", 209, QlmPortalApp.EventType.Debug, "Customer Control", "", "QlmCreateCustomerControl OnInitialized!  AffiliateID: " + _cachedAffiliateID);

			// Each option read has its own try block, so a failing lookup leaves just that string
			// at its empty default while the other is still read.
			try
				{
				// get combo box option types from config file AppSettings if poss.
				string sOptionTypes = Configuration[@"QlmPortalOptions:SrcCustomerTypes"];
				if (!string.IsNullOrEmpty(sOptionTypes))
					_sourceCustomerTypes = sOptionTypes;
				}
			catch { }
			try
				{
				string sOptionTypes = Configuration[@"QlmPortalOptions:AddressTypes"];
				if (!string.IsNullOrEmpty(sOptionTypes))
					_addressTypes = sOptionTypes;
				}
			catch { }
			}
		catch (Exception ex)
			{
			// If the affiliate lookup throws, _cachedAffiliate stays null and the list loaders
			// retry the lookup on their own.
			LogEvent("QlmCreateCustomerControl", 210, QlmPortalApp.EventType.Error, "Customer Control", "", "OnInitialized: " + ex.Message);
			}
		}

	/// <summary>
	/// Runs on every parameter update. Each time the host shows the popup, and on any other
	/// parameter change while it is visible, all lists are reloaded; a hidden popup does no
	/// loading.
	/// </summary>
	protected override async Task OnParametersSetAsync()
		{
		if (!IsVisible)
			return;

		await LoadLists();
		}

	private async Task LoadLists()
		{
		try
			{
			// Organizations and user groups come from the portal app synchronously; countries and
			// states are read from files afterwards.
			PopulateOrganizations();
			PopulateUserGroup();

			// Load data in sequence to ensure order
			Countries = await GetCountries();
			_loadedStates = await LoadStates();

			// Runs last, after LoadStates, because for "United States" GetStatesForCountry returns
			// _loadedStates whenever it holds names. A country kept from an earlier opening
			// therefore gets its states from the fresh lists, and SelectedState is left as it was.
			UpdateStateList();
			}
		catch (Exception ex)
			{
			// A throw skips the steps after it; lists loaded before it keep their new contents.
			LogEvent(CREATE_CUSTOMER_CONTROL_LOG, 231, QlmPortalApp.EventType.Error, "Customer Control", "", "Error loading lists: " + ex.Message);
			}
		}

	/// <summary>
	/// Load the organizations visible to the current affiliate, preceded by an empty entry.
	/// </summary>
	private void PopulateOrganizations()
		{
		try
			{
			LogEvent(@"CreateCustomerPanel.cs", 211, QlmPortalApp.EventType.Information, @"CreateCustomerPanel", string.Empty, @"PopulateOrganizations!");

			// Falls back to a fresh lookup when OnInitialized could not cache the affiliate, using
			// an empty ID in place of null. The result is kept only in this local, so
			// _cachedAffiliate stays null.
			QlmUserGroup affiliate = _cachedAffiliate;
			if (affiliate == null)
				{
				try
					{
					QlmPortalApp app = PortalApp;
					string affiliateId = _cachedAffiliateID ?? string.Empty;
					affiliate = app.GetCachedUserGroup(affiliateId, PortalSession);
					}
				catch (Exception ex)
					{
					LogEvent(@"CreateCustomerPanel.cs", 212, QlmPortalApp.EventType.Warning, @"CreateCustomerPanel", string.Empty, @"Could not get cached affiliate: " + ex.Message);
					}
				}

			// Get list of organizations that this affiliate can see
			// Read again at each opening, as the other lists are: the circuit kept the page's first load (another tab's changes unseen).
			List<QlmOrganization> foundOrgs = PortalApp.GetVisibleOrganizations(affiliate, PortalSession, true);

			// Rebuilt in place. The leading blank entry lets the user leave the organization
			// unset.
			Organizations.Clear();
			Organizations.Add(@"");

			if (foundOrgs != null)
				{
				// Sorted by name, and organizations with a blank name are skipped. The logged
				// count subtracts one for the blank entry.
				foreach (var org in foundOrgs.OrderBy(o => o.OrganizationName))
					{
					var orgName = org.OrganizationName;
					if (!string.IsNullOrWhiteSpace(orgName))
						{
						Organizations.Add(orgName);
						}
					}

				LogEvent(@"CreateCustomerPanel.cs", 213, QlmPortalApp.EventType.Debug, @"CreateCustomerPanel", string.Empty, @"Loaded " + (Organizations.Count - 1) + @" organizations");
				}
			else
				{
				LogEvent(@"CreateCustomerPanel.cs", 214, QlmPortalApp.EventType.Debug, @"CreateCustomerPanel", string.Empty, @"No organizations obtained from Portal Options collection (QlmPortalOptions.xml), adding only empty string!");
				}

			// If the selected organization is not in the list, select the empty entry
			if (string.IsNullOrEmpty(SelectedOrganization) || !Organizations.Contains(SelectedOrganization))
				{
				SelectedOrganization = @"";
				}

			// The lists were changed in place, so a render is requested explicitly.
			StateHasChanged();
			}
		catch (Exception ex)
			{
			LogEvent(@"CreateCustomerPanel.cs", 215, QlmPortalApp.EventType.Error, @"CreateCustomerPanel", string.Empty, ex.Message);
			}
		}

	private void PopulateUserGroup()
		{
		try
			{
			LogEvent(@"CreateCustomerPanel.cs", 216, QlmPortalApp.EventType.Information, @"CreateCustomerPanel", string.Empty, @"PopulateUserGroup!");

			// Same fallback as in PopulateOrganizations: the fresh lookup result is used here only
			// and is not stored in _cachedAffiliate.
			QlmUserGroup affiliate = _cachedAffiliate;
			if (affiliate == null)
				{
				try
					{
					QlmPortalApp app = PortalApp;
					string affiliateId = _cachedAffiliateID ?? string.Empty;
					affiliate = app.GetCachedUserGroup(affiliateId, PortalSession);
					}
				catch (Exception ex)
					{
					LogEvent(@"CreateCustomerPanel.cs", 217, QlmPortalApp.EventType.Warning, @"CreateCustomerPanel", string.Empty, @"Could not get cached affiliate for user group setup: " + ex.Message);
					}
				}

			// Capture the selectable affiliates as possible names in the UserGroup
			string messageDetails = string.Empty;
			List<SelectListItem> visibleAffiliates = new List<SelectListItem>();
			QlmPortalApp portalApp = PortalApp;
			// Captured before the list is rebuilt so the earlier choice can be restored if it is
			// still offered.
			string previousUserGroup = SelectedUserGroup;

			// PopulateAffiliates fills visibleAffiliates and returns any remarks through
			// messageDetails, which is logged as a warning when non-empty. Only each item's Text
			// reaches the combo box.
			QlmPortal.QlmProducts productsHelper = new QlmPortal.QlmProducts(portalApp);
			productsHelper.PopulateAffiliates(visibleAffiliates, affiliate, out messageDetails);
			// Log any details we captured...
			if (!string.IsNullOrEmpty(messageDetails))
				{
				LogEvent(@"CreateCustomerPanel.cs", 218, QlmPortalApp.EventType.Warning, @"CreateCustomerPanel", string.Empty, @"Message from PopulateAffiliates(): " + messageDetails);
				}

			// Unlike Organizations, no blank entry is added, so the list holds only what
			// PopulateAffiliates returned.
			UserGroups.Clear();
			foreach (var item in visibleAffiliates)
				{
				// Load the UserGroup with the available affiliate text...
				UserGroups.Add(item.Text);
				}

			// Preferred: route the creating user's own affiliate into the UserGroup field.
			// Otherwise keep the previous selection if it is still in the list, else
			// fall back to the first visible affiliate.
			if (affiliate != null && !string.IsNullOrEmpty(affiliate.AffiliateID)
				&& string.Compare(affiliate.AffiliateID.Trim(), @"", true) != 0)
				{
				// The ID is tested trimmed but assigned untrimmed, even if PopulateAffiliates did
				// not list it. An ID of only spaces fails the test and falls through to the
				// previous choice or the first entry.
				SelectedUserGroup = affiliate.AffiliateID;
				LogEvent(@"CreateCustomerPanel.cs", 219, QlmPortalApp.EventType.Information, @"CreateCustomerPanel", string.Empty, @"Set SelectedUserGroup to Creater's Affiliate: " + affiliate.AffiliateID);
				}
			else if (!string.IsNullOrEmpty(previousUserGroup) && UserGroups.Contains(previousUserGroup))
				{
				SelectedUserGroup = previousUserGroup;
				}
			else if (UserGroups.Count > 0)
				{
				// Reached when the creator has no usable affiliate ID and the previous choice is
				// no longer offered. An empty list leaves SelectedUserGroup unchanged.
				SelectedUserGroup = UserGroups[0];
				}

			LogEvent(@"CreateCustomerPanel.cs", 220, QlmPortalApp.EventType.Debug, @"CreateCustomerPanel", string.Empty, $"UserGroups fetched: {UserGroups.Count}, SelectedUserGroup: {SelectedUserGroup}");

			StateHasChanged();
			}
		catch (Exception ex)
			{
			LogEvent(@"CreateCustomerPanel.cs", 222, QlmPortalApp.EventType.Error, @"CreateCustomerPanel", string.Empty, ex.Message);
			}
		}

	// A user group is accepted when it is empty, one of the affiliates loaded into
	// the UserGroup list, or the creating user's own affiliate.
	private bool IsSelectableUserGroup(string userGroup)
		{
		// Empty means no group, which AddCustomer sends as an empty user group.
		if (string.IsNullOrEmpty(userGroup))
			return true;

		// Example: with UserGroups ["East", "West"], "east" passes here because the comparison
		// ignores case, though not surrounding spaces.
		if (UserGroups.Any(g => string.Equals(g, userGroup, StringComparison.OrdinalIgnoreCase)))
			return true;

		// Trims both sides, since PopulateUserGroup may set SelectedUserGroup to the untrimmed
		// affiliate ID. Only _cachedAffiliate is consulted, not the loaders' fallback lookup.
		string ownAffiliateID = _cachedAffiliate?.AffiliateID;
		return !string.IsNullOrEmpty(ownAffiliateID)
			&& string.Equals(ownAffiliateID.Trim(), userGroup.Trim(), StringComparison.OrdinalIgnoreCase);
		}

	/// <summary>
	/// Hides the clear button when the creator has a non-blank affiliate ID, which
	/// PopulateUserGroup has put into the field. Otherwise the editor's automatic mode applies.
	/// </summary>
	private DataEditorClearButtonDisplayMode GetUserGroupClearButtonMode()
		{
		try
			{
			if (_cachedAffiliate != null && !string.IsNullOrEmpty(_cachedAffiliate.AffiliateID))
				{
				if (string.Compare(_cachedAffiliate.AffiliateID.Trim(), @"", true) != 0)
					return DataEditorClearButtonDisplayMode.Never;
				}

			return DataEditorClearButtonDisplayMode.Auto;
			}
		catch
			{
			return DataEditorClearButtonDisplayMode.Auto;
			}
		}

	/// <summary>
	/// Typing a group name is allowed only for a creator whose non-empty affiliate ID, once
	/// trimmed, differs case-insensitively from the fixed literal below. No affiliate, an empty ID,
	/// a match or an exception all give false.
	/// </summary>
	private bool GetUserGroupAllowUserInput()
		{
		try
			{
			if (_cachedAffiliate != null && !string.IsNullOrEmpty(_cachedAffiliate.AffiliateID))
				{
				if (string.Compare(_cachedAffiliate.AffiliateID.Trim(), @"Admin-....", true) != 0)
					return true;
				}

			return false;
			}
		catch
			{
			return false;
			}
		}

	/// <summary>
	/// Built-in list used when the countries file is missing, unreadable or has no usable names.
	/// The combo box shows it in this order, with "United States" first.
	/// </summary>
	private List<string> GetDefaultCountries()
		{
		return new List<string>()
		{		
			@"United States",
			@"Australia",
			@"Bermuda",
			@"British Indian Ocean",
			@"Canada",			
			@"Cayman Islands",
			@"China",
			@"France",						
			@"Germany",
			@"India",
			@"Indonesia",
			@"Ireland",
			@"Malaysia",
			@"Mexico",
			@"Norway",
			@"Polyenesia",
			@"Puerto Rico",
			@"Singapore",
			@"Spain",
			@"Sri Lanka",
			@"Switzerland",
			@"Taiwan",
			@"Thailand",
			@"United Arab Emirates",
			@"Virgin Islands (U.S.)",
			@"American Samoa",
			@"Antigua and Barbuda",
			@"Argentina",
			@"Bahamas",
			@"Bahrain",
			@"Barbados",
			@"Belgium",		
			@"Bosnia and Herzegovina",
			@"Brazil",
			@"British Virgin Islands",
			@"Canal Zone",
			@"Chile",
			@"Colombia",
			@"Costa Rica",
			@"Czech Republic",
			@"Denmark",
			@"Egypt",
			@"Europe",
			@"Fiji",
			@"Greece",
			@"Hong Kong",
			@"Hungary",
			@"Iran",
			@"Israel",
			@"Italy",
			@"Japan",
		};
		}

	/// <summary>
	/// Built-in states for "United States", used when LoadStates found no names.
	/// </summary>
	private List<string> GetUnitedStatesStates()
		{
		return new List<string> { @"Alabama",   @"Alaska",    @"Arizona",     @"Arkansas",    @"California",  @"Colorado",   @"Connecticut",@"Delaware",   @"Florida",   @"Georgia",
		@"Hawaii",   @"Idaho",     @"Illinois",    @"Indiana",     @"Iowa",        @"Kansas",     @"Kentucky",   @"Louisiana",  @"Maine",     @"Maryland",	    @"Massachusetts",
		@"Michigan", @"Minnesota",  @"Mississippi", @"Missouri",    @"Montana",     @"Nebraska",   @"Nevada",     @"New Hampshire",@"New Jersey",@"New Mexico",
		@"New York", @"North Carolina", @"North Dakota", @"Ohio",   @"Oklahoma",    @"Oregon",     @"Pennsylvania",@"Rhode Island",@"South Carolina",@"South Dakota",
		@"Tennessee",@"Texas",       @"Utah",       @"Vermont",      @"Virginia",    @"Washington",  @"West Virginia",@"Wisconsin", @"Wyoming", };
		}

	/// <summary>
	/// Canada always uses this built-in list; no file is read for it.
	/// </summary>
	private List<string> GetCanadaStatesTerritories()
		{
		return new List<string>
		{
			@"Alberta",
			@"British Columbia",
			@"Manitoba",
			@"New Brunswick",
			@"Newfoundland and Labrador",
			@"Northwest Territories",
			@"Nova Scotia",
			@"Nunavut",
			@"Ontario",
			@"Prince Edward Island",
			@"Quebec",
			@"Saskatchewan",
			@"Yukon"
		};
		}

	/// <summary>
	/// Takes the name attribute of each country element directly under the XML root and drops
	/// missing or blank names.
	/// </summary>
	private async Task<List<string>> GetCountries()
		{
		try
			{
			// The file is looked up under the application's base directory, in an appsettings
			// subfolder.
			string countriesParamsPath = Path.Combine(AppContext.BaseDirectory, @"appsettings", @"appsettings.Countries.xml");

			LogEvent(@"CreateCustomerResource1.resx", 16, QlmPortalApp.EventType.Information, @"CreateCustomerResource1", @"", "Countries file path: " + countriesParamsPath);
			
			if (File.Exists(countriesParamsPath))
				{
				using var countriesFile = File.OpenRead(countriesParamsPath);
				var doc = System.Xml.Linq.XDocument.Load(countriesFile);
				var countriesElement = doc.Root;
				var countryItems = countriesElement?.Elements(@"country")
					.Select(e => e.Attribute(@"name")?.Value)
					.Where(name => !string.IsNullOrWhiteSpace(name))
					.Select(name => name!)
					.ToList() ?? new List<string>();
				LogEvent(@"CreateCustomerResource1.resx", 229, QlmPortalApp.EventType.Information, @"CreateCustomerResource1", @"", $"Loaded {countryItems.Count} countries from file");
				
				// A file with no usable names falls back to the defaults rather than leaving the
				// combo box empty.
				return countryItems.Count > 0 ? countryItems : GetDefaultCountries();
				}
			else
				{
				LogEvent(@"CreateCustomerResource1.resx", 118, QlmPortalApp.EventType.Warning, @"CreateCustomerResource1", @"", $"Countries file not found at {countriesParamsPath}, using defaults");
				return GetDefaultCountries();
				}
			}
		catch (Exception ex)
			{
			LogEvent(@"CreateCustomerResource1.resx", 230, QlmPortalApp.EventType.Error, @"CreateCustomerResource1", @"", @"Error loading countries: " + ex.Message);
			// Parse or file errors also fall back to the defaults, so every path through this
			// method returns a non-empty list.
			return GetDefaultCountries();
			}
		}

	/// <summary>
	/// Matching is exact and case-sensitive, so a typed "united states" gets no states. Any other
	/// country gets an empty list, and the state editor then accepts only typed text.
	/// </summary>
	private List<string> GetStatesForCountry(string country)
		{
		if (string.IsNullOrEmpty(country))
			return new List<string>();

		// States loaded from file if available, otherwise the default list
		if (country == @"United States")
			{
			// Returns the _loadedStates list itself rather than a copy.
			return _loadedStates.Count > 0 ? _loadedStates : GetUnitedStatesStates();
			}
		if (country == @"Canada")
			{
			return GetCanadaStatesTerritories();
			}

		return new List<string>();
		}

	#region LoadingLogic

	/// <summary>
	/// Takes the name attribute of each oag element under the root of appsettings.AccessGroups.xml
	/// and returns those names as the "United States" choices. A missing file or any error gives an
	/// empty list, which GetStatesForCountry treats as a cue to use the built-in list.
	/// </summary>
	private async Task<List<string>> LoadStates()
		{
		try
			{
			string statesPath = Path.Combine(AppContext.BaseDirectory, @"appsettings", @"appsettings.AccessGroups.xml");

			LogEvent(@"CreateCustomerResource1.resx", 232, QlmPortalApp.EventType.Information, @"CreateCustomerResource1", @"", $"UserGroups file path: {statesPath}");
			if (!File.Exists(statesPath))
				{
				LogEvent(@"CreateCustomerResource1.resx", 233, QlmPortalApp.EventType.Warning, @"CreateCustomerResource1", @"", $"UserGroups file not found at {statesPath}, using default");
				return new List<string>();
				}

			using var statesFile = File.OpenRead(statesPath);
			var doc = System.Xml.Linq.XDocument.Load(statesFile);
			var root = doc.Root;
			var states = root?.Elements(@"oag")
				.Select(e => e.Attribute(@"name")?.Value)
				.Where(name => !string.IsNullOrWhiteSpace(name))
				.Select(name => name!)
				.ToList() ?? new List<string>();
			LogEvent(@"CreateCustomerResource1.resx", 234, QlmPortalApp.EventType.Information, @"CreateCustomerResource1", @"", $"Loaded {states.Count} UserGroups from file");

			return states;
			}
		catch (Exception ex)
			{
			LogEvent(@"CreateCustomerResource1.resx", 235, QlmPortalApp.EventType.Error, @"CreateCustomerResource1", @"", @"Error loading UserGroups: " + ex.Message);
			return new List<string>();
			}
		}

	#endregion

	/// <summary>
	/// Resets every form field. SelectedCountry goes through its setter, which also empties States.
	/// SelectedUserGroup is set to a fixed literal, not empty; PopulateUserGroup replaces it on the
	/// next opening when the creator has an affiliate ID or the literal is not in the list.
	/// </summary>
	private void ClearAllFields()
		{
		FullName = string.Empty;
		Company = string.Empty;
		SelectedOrganization = null;
		Email = string.Empty;
		EmailDistributionList = string.Empty;
		Phone = string.Empty;
		Mobile = string.Empty;
		Fax = string.Empty;
		SelectedUserGroup = @"TRUSTED-....";
		ExternalID = string.Empty;
		IncludeInMailList = false;
		Address1 = string.Empty;
		Address2 = string.Empty;
		SelectedCountry = null;
		SelectedState = null;
		City = string.Empty;
		Zip = string.Empty;
		Notes = string.Empty;
		UserData = string.Empty;
		}

	private async Task HandleKeyDown(KeyboardEventArgs e)
		{
		// Enter submits and Escape cancels from anywhere inside the form, because the handler sits
		// on the container div; only a memo keeps Enter for a new line (see RenderTextEditor).
		// PreventDefault is off, so keys still reach the editors.
		if (e.Key == @"Enter")
			{
			// Example: Enter pressed in a single-line box submits the text typed so far, because
			// the editors bind on every input.
			await OnOk();
			}
		else if (e.Key == @"Escape")
			{
			await OnCancel();
			}
		}

	/// <summary>
	/// Only asks the host to hide the popup. The control cannot close itself, because IsVisible is
	/// a parameter.
	/// </summary>
	private async Task CloseOut()
		{
		await IsVisibleChanged.InvokeAsync(false);
		}

	private async Task OnCancel()
		{
		// Fields are cleared before closing so the next opening starts blank.
		ClearAllFields();
		await CloseOut();
		}

	/// <summary>
	/// Handles visibility changes raised by the popup itself, such as its close button or Escape.
	/// Closing clears the form just as Cancel does, then the host is told.
	/// </summary>
	private async Task OnVisibleChanged(bool isVisible)
		{
		if (!isVisible)
			{
			ClearAllFields();
			}

		await IsVisibleChanged.InvokeAsync(isVisible);
		}

	private async Task OnOk()
		{
		// Clearing first means an email fixed since the last attempt loses its error style.
		ClearValidationStatus();

		bool isValid = true;
		// Email is the only required field, and an email of only whitespace counts as missing.
		if (string.IsNullOrWhiteSpace(Email))
			{
			UpdateValidationStatus(@"Email");
			isValid = false;
			}

		if (!isValid)
			{
			// Re-renders so the email editor picks up the error CSS class.
			StateHasChanged();
			LogEvent(@"CreateCustomerResource1.razor", 236, QlmPortalApp.EventType.Error, @"CreateCustomerResource1", @"", @"Validation failed: Email is required");
			return;
			}

		try
			{
			int customerID = await AddCustomer();
			// AddCustomer returns -1 for every failure it handles, so any other number is the new
			// customer's ID.
			if (customerID != -1)
				{
				LogEvent(@"CreateCustomerResource1.razor", 237, QlmPortalApp.EventType.Information, @"CreateCustomerResource1", @"", $"New Customer Created: {customerID}");

				// Copied before ClearAllFields empties Email, so the callback still gets the
				// address.
				string email = Email;
				ClearAllFields();
				// The close is requested before the host is notified, so the host's handler runs
				// with the popup already asked to hide.
				await CloseOut();
				await OnCustomerCreated.InvokeAsync(email);
				}
			else
				{
				LogEvent(@"CreateCustomerResource1.razor", 239, QlmPortalApp.EventType.Error, @"CreateCustomerResource1", @"", @"Customer was not created");

				// AddCustomer leaves responseMessage null when the server accepted the customer
				// but no ID was read from its reply, hence the default text.
				string message = responseMessage ?? @"Unknown error";
				string email = Email;
				ClearAllFields();
				await CloseOut();
				// These raises are awaited, and EventCallback lets them run even when the host
				// passed no handler.
				await OnCreateError.InvokeAsync(message);
				await OnCreateResult.InvokeAsync(new QlmPortalNetCore.Models.CreateCustomerResult
					{
					Email = email,
					Error = message
					});
				}
			}
		catch (Exception ex)
			{
			LogEvent(@"CreateCustomerResource1.razor", 240, QlmPortalApp.EventType.Error, @"CreateCustomerResource1", @"", @"Error in CreateCustomer(): " + ex.Message);
			string email = Email;
			ClearAllFields();
			await CloseOut();

			// Example: if the lookup yields the key itself, "Error creating customer: {0}" is used
			// and a thrown "Timeout" becomes "Error creating customer: Timeout". A translation
			// without {0} is replaced by the bare exception text.
			string message = Localize(@"msgCreateCustomerFailed");
			if (message == @"msgCreateCustomerFailed")
				{
				message = @"Error creating customer: {0}";
				}
			message = message.Contains(@"{0}") ? string.Format(message, ex.Message) : ex.Message;

			await OnCreateError.InvokeAsync(message);
			await OnCreateResult.InvokeAsync(new QlmPortalNetCore.Models.CreateCustomerResult
				{
				Email = email,
				Error = message
				});
			}
		}

	/// <summary>
	/// Returns the new customer ID parsed from the server reply, or -1 when the user group check,
	/// the server call or reply parsing fails. responseMessage holds the reason, except when the
	/// reply was accepted but gave no ID.
	/// </summary>
	private async Task<int> AddCustomer()
		{
		LogEvent(@"CreateCustomerResource1.razor", 223, QlmPortalApp.EventType.Information, @"CreateCustomerResource1", @"", @"Calling AddCustomer()");
		int newCustomerID = -1;
		responseMessage = null;
		try 
			{
			// customerID carries the organization ID sent with the new customer, not the
			// customer's own number; -1 means no organization found yet.
			int customerID = -1;

			// Find the organization ID from the name if selected			
			if (!string.IsNullOrEmpty(SelectedOrganization) && SelectedOrganization != @"")
				{
				// The organisation of exactly the name chosen first (trimmed, case aside, as the manager compares names): the
				// manager's name search takes the first whose name holds the other ("Old Northwind" for "Northwind").
				QlmOrganizationMgr orgMgr = PortalApp.GetOrgMgr(false);
				QlmOrganization? org = orgMgr.Organizations.Find(o => string.Equals(o.OrganizationName, SelectedOrganization.Trim(), StringComparison.OrdinalIgnoreCase)) ?? orgMgr.FindOrganization(-1, SelectedOrganization);
				if (org != null)
					{
					customerID = org.OrganizationID;
					}
				}

			// No organization matched, so the customer-id slot falls back to -2 when the
			// "DraretorHosted" server property says hosted and -1 otherwise. With no HTTP context
			// available, the hosted value -2 is used.
			if (customerID == -1)
				{
				bool isHosted = true;
				HttpContext? httpContext = HttpContextAccessor?.HttpContext;
				if (httpContext != null)
					{
					isHosted = PortalApp.spMgr.GetServerPropertyNow(httpContext, "", @"DraretorHosted", true);
					}

				customerID = isHosted ? -2 : -1;
				}

			// Create customer object with form data	
			string userName = FullName;
			string email = Email;
			string phone = Phone;
			string fax = Fax;
			string mobile = Mobile;
			string company = Company;
			string add1 = Address1;
			string add2 = Address2;
			string state = SelectedState ?? string.Empty;
			string country = SelectedCountry ?? string.Empty;
			string lang = String.Empty;
			string zip = Zip;
			string city = City;
			string notes = Notes;
			// A null or empty selection becomes an empty user group.
			string ug = (!string.IsNullOrEmpty(SelectedUserGroup) && SelectedUserGroup != @"") ? SelectedUserGroup ?? string.Empty : string.Empty;
			// Rejects a group name typed into the combo box that is neither listed nor the
			// creator's own affiliate. The server is not called in that case.
			if (!IsSelectableUserGroup(ug))
				{
				LogEvent(@"CreateCustomerResource1.razor", 241, QlmPortalApp.EventType.Error, @"CreateCustomerResource1", @"", @"User group not in the available affiliates: " + ug);
				responseMessage = @"The selected user group is not available: " + ug;
				return newCustomerID;
				}
			QlmLicenseLib.IQlmCustomerInfo info = new QlmCustomerInfo(userName, email, phone, fax, mobile, company, add1, add2, state, country, lang,
			zip, city, notes, ug, "", IncludeInMailList, true, customerID, "", "", "", "");
			info.ExternalID = ExternalID;
			info.UserData1 = UserData;
			info.EmailDistributionList = EmailDistributionList;
			info.PrivacyConsentLastUpdate = DateTime.MaxValue;

			string licenseResults = string.Empty;
			ILicenseInfo liInfo = new LicenseInfo();
			string errorMsg = string.Empty;

			// Pass data to server API to create customer object
			PortalApp.License.AddUserEx2(PortalApp.webServiceUrl, info, PortalApp.updateExistingCustomer, out licenseResults);
			
			// ParseResults decides success from the reply and fills errorMsg. On success that text
			// becomes the detail of the audit record and the log entry.
			if (PortalApp.License.ParseResults(licenseResults, ref liInfo, ref errorMsg))
				{
				// Add to audit trail
				QlmAuditTrailMgr? atMgr = PortalApp.AuditTrailMgr;
				if (atMgr != null)
					{
					// Audit entries are attributed to the signed-in user name, or "Anonymous" when
					// there is no session or profile.
					atMgr.AddAuditTrailRecord(145, @"Added customer: ", errorMsg, PortalSession?.UserProfile?.UserName ?? @"Anonymous");
					}

				// Parse result XML to get customer ID...
				try 
					{
					System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
					// With no resolver set, external resources referenced in the reply are not
					// fetched while it loads.
					doc.XmlResolver = null;
					doc.LoadXml(licenseResults);
					// The customer ID is read from a userID child of the reply's root element; a
					// missing node leaves newCustomerID at -1.
					System.Xml.XmlNode? node = doc.SelectSingleNode(@"ZenvoTor");
					if (node != null)
						{
						System.Xml.XmlNode? customerIdNode = node.SelectSingleNode(@"userID");
						if (customerIdNode != null)
							{
							string customerIdStr = customerIdNode.InnerText;
							// Non-numeric or out-of-range text throws here and is caught below,
							// again leaving -1 even though the server call succeeded.
							newCustomerID = Convert.ToInt32(customerIdStr);
							}
						}
					}
				catch (Exception ex)
					{
					LogEvent(@"CreateCustomerResource1.razor", 224, QlmPortalApp.EventType.Warning, @"CreateCustomerResource1", @"", @"Error parsing license result: " + ex.Message);
					}

				LogEvent(@"CreateCustomerResource1.razor", 225, QlmPortalApp.EventType.Information, @"CreateCustomerResource1", @"", @"AddUserEx2 result: " + errorMsg);
				}
			else
				{
				LogEvent(@"CreateCustomerResource1.razor", 226, QlmPortalApp.EventType.Error, @"CreateCustomerResource1", @"", @"Error in AddUserEx(): " + errorMsg);
				// Blank server text becomes "Unknown error" so OnOk always has something to
				// report.
				responseMessage = string.IsNullOrWhiteSpace(errorMsg) ? @"Unknown error" : errorMsg;
				}
			}
		catch (Exception ex)
			{
			LogEvent(@"CreateCustomerResource1.razor", 227, QlmPortalApp.EventType.Error, @"CreateCustomerResource1", @"", @"Error in AddCustomer(): " + ex.Message);
			// Exceptions from the organization lookup or the server call become responseMessage
			// and a -1 result instead of reaching OnOk's catch.
			responseMessage = ex.Message;
			}
		finally 
			{
			LogEvent(@"CreateCustomerResource1.razor", 228, QlmPortalApp.EventType.Information, @"CreateCustomerResource1", @"", @"Leaving AddCustomer()");
			}			

		return newCustomerID;	
		}

	/// <summary>
	/// Builds the popup in code. The body comes from RenderBody as its content template, and
	/// visibility changes raised by the popup go through OnVisibleChanged.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
		builder.OpenComponent<DxPopup>(0);
		builder.AddComponentParameter(1, "Visible", IsVisible);
		builder.AddComponentParameter(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, OnVisibleChanged));
		builder.AddComponentParameter(3, "HeaderText", Localize(@"pcCreateCustomerResource1.HeaderText"));
		builder.AddComponentParameter(4, "Width", @"900px");
		builder.AddComponentParameter(5, "MinWidth", @"700px");
		builder.AddComponentParameter(6, "Height", @"700px");
		builder.AddComponentParameter(7, "MaxHeight", @"min(750px, 85vh)");
		builder.AddComponentParameter(8, "CloseOnEscape", true);
		builder.AddComponentParameter(9, "ShowCloseButton", true);
		builder.AddComponentParameter(10, "AllowResize", true);
		builder.AddComponentParameter(11, "AllowDrag", true);
		builder.AddComponentParameter(12, "BodyCssClass", @"create-customer-popup-body");
		// The popup's element info is ignored; every render uses the same RenderBody method.
		builder.AddComponentParameter(13, "BodyContentTemplate", (RenderFragment<IPopupElementInfo>)(info => RenderBody));
		builder.CloseComponent();
		}

	private void RenderBody(RenderTreeBuilder builder)
		{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "create-customer-content");
		builder.AddAttribute(2, "tabindex", "0");
		// The key handler sits on the container so Enter and Escape work from any field, and the
		// tabindex lets the div itself take focus.
		builder.AddAttribute(3, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
		builder.AddEventPreventDefaultAttribute(4, "onkeydown", false);
		builder.AddAttribute(5, CssScope);

		builder.OpenElement(6, "div");
		builder.AddAttribute(7, "class", "customer-form-grid");
		builder.AddAttribute(8, CssScope);

		// Contact information section
		builder.OpenElement(9, "div");
		builder.AddAttribute(10, "class", "form-section");
		builder.AddAttribute(11, CssScope);
		RenderSectionHeader(builder, 12, @"lgCreateCustomersContactInfo.Caption");

		RenderTextEditor<DxTextBox>(builder, 13, @"txtFullNameResource1.Caption", @"form-control", FullName, value => FullName = value, () => FullName);
		RenderTextEditor<DxTextBox>(builder, 14, @"txtCompanyResource1.Caption", @"form-control", Company, value => Company = value, () => Company);

		// Sequence numbers restart inside each region. Without the region, the fixed numbers used
		// inside OpenFormGroup and for the combo box would clash with those of neighbouring
		// fields.
		builder.OpenRegion(15);
		OpenFormGroup(builder, @"ddlOrganizationResource1.Caption");
		// Typing is allowed, so SelectedOrganization can hold a name that is not in the list.
		// AddCustomer looks it up by name and, if nothing matches, falls back to -1 or -2.
		builder.OpenComponent<DxComboBox<string, string>>(10);
		builder.AddComponentParameter(11, "Data", Organizations);
		builder.AddComponentParameter(12, "CssClass", @"form-control");
		builder.AddComponentParameter(13, "AllowUserInput", true);
		builder.AddComponentParameter(14, "ListRenderMode", ListRenderMode.Virtual);
		builder.AddComponentParameter(15, "SearchMode", ListSearchMode.AutoSearch);
		builder.AddComponentParameter(16, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
		builder.AddComponentParameter(17, "NullText", Localize(@"ddlOrganizationResource1.NullText"));
		builder.AddComponentParameter(18, "Value", SelectedOrganization);
		builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedOrganization = value));
		builder.AddComponentParameter(20, "ValueExpression", (Expression<Func<string>>)(() => SelectedOrganization));
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseRegion();

		// Only the email editor gets the validation class, appended after the base class.
		RenderTextEditor<DxTextBox>(builder, 16, @"txtEmailResource1.Caption", @"form-control" + GetValidationErrorClass(@"Email"), Email, value => Email = value, () => Email);
		RenderTextEditor<DxTextBox>(builder, 17, @"txtEmailDistributionListResource1.Caption", @"form-control", EmailDistributionList, value => EmailDistributionList = value, () => EmailDistributionList);
		RenderTextEditor<DxTextBox>(builder, 18, @"txtPhoneResource1.Caption", @"form-control", Phone, value => Phone = value, () => Phone);
		RenderTextEditor<DxTextBox>(builder, 19, @"txtMobileResource1.Caption", @"form-control", Mobile, value => Mobile = value, () => Mobile);
		RenderTextEditor<DxTextBox>(builder, 20, @"txtFaxResource1.Caption", @"form-control", Fax, value => Fax = value, () => Fax);

		builder.OpenRegion(21);
		OpenFormGroup(builder, @"ddlUserGroupResource1.Caption");
		builder.OpenComponent<DxComboBox<string, string>>(10);
		builder.AddComponentParameter(11, "Data", UserGroups);
		builder.AddComponentParameter(12, "CssClass", @"form-control");
		builder.AddComponentParameter(13, "ReadOnly", false);
		builder.AddComponentParameter(14, "NullText", Localize(@"ddlUserGroupResource1.NullText"));
		// The clear button and typing rights depend on the creator's affiliate and are recomputed
		// on each render.
		builder.AddComponentParameter(15, "ClearButtonDisplayMode", GetUserGroupClearButtonMode());
		builder.AddComponentParameter(16, "AllowUserInput", GetUserGroupAllowUserInput());
		builder.AddComponentParameter(17, "Value", SelectedUserGroup);
		builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedUserGroup = value));
		builder.AddComponentParameter(19, "ValueExpression", (Expression<Func<string>>)(() => SelectedUserGroup));
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseRegion();

		RenderTextEditor<DxTextBox>(builder, 22, @"txtExternalIDResource1.Caption", @"form-control", ExternalID, value => ExternalID = value, () => ExternalID);

		builder.OpenRegion(23);
		OpenFormGroup(builder, @"chkMailingListResource1.Text");
		builder.OpenComponent<DxCheckBox<bool>>(10);
		builder.AddComponentParameter(11, "CssClass", @"form-checkbox");
		builder.AddComponentParameter(12, "Checked", IncludeInMailList);
		builder.AddComponentParameter(13, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => IncludeInMailList = value));
		builder.AddComponentParameter(14, "CheckedExpression", (Expression<Func<bool>>)(() => IncludeInMailList));
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseRegion();

		builder.CloseElement();

		// Address section
		builder.OpenElement(24, "div");
		builder.AddAttribute(25, "class", "form-section");
		builder.AddAttribute(26, CssScope);
		RenderSectionHeader(builder, 27, @"lgCreateCustomersAddress.Caption");

		RenderTextEditor<DxTextBox>(builder, 28, @"txtAddress1Resource1.Caption", @"form-control", Address1, value => Address1 = value, () => Address1);
		RenderTextEditor<DxTextBox>(builder, 29, @"txtAddress2Resource1.Caption", @"form-control", Address2, value => Address2 = value, () => Address2);

		builder.OpenRegion(30);
		OpenFormGroup(builder, @"ddlCountriesResource1.Caption");
		builder.OpenComponent<DxComboBox<string, string>>(10);
		builder.AddComponentParameter(11, "Data", Countries);
		builder.AddComponentParameter(12, "CssClass", @"form-control");
		builder.AddComponentParameter(13, "AllowUserInput", true);
		builder.AddComponentParameter(14, "FilteringMode", DataGridFilteringMode.Contains);
		builder.AddComponentParameter(15, "NullText", Localize(@"ddlCountriesResource1.NullText"));
		builder.AddComponentParameter(16, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
		builder.AddComponentParameter(17, "Value", SelectedCountry);
		// Goes through the SelectedCountry setter, so picking a different country clears the state
		// and reloads States.
		builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedCountry = value));
		builder.AddComponentParameter(19, "ValueExpression", (Expression<Func<string>>)(() => SelectedCountry));
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseRegion();

		builder.OpenRegion(31);
		OpenFormGroup(builder, @"ddlStatesResource1.Caption");
		builder.OpenComponent<DxComboBox<string, string>>(10);
		builder.AddComponentParameter(11, "Data", States);
		builder.AddComponentParameter(12, "CssClass", @"form-control");
		builder.AddComponentParameter(13, "AllowUserInput", true);
		builder.AddComponentParameter(14, "FilteringMode", DataGridFilteringMode.Contains);
		builder.AddComponentParameter(15, "NullText", Localize(@"ddlStatesResource1.NullText"));
		builder.AddComponentParameter(16, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
		builder.AddComponentParameter(17, "Value", SelectedState);
		builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedState = value));
		builder.AddComponentParameter(19, "ValueExpression", (Expression<Func<string>>)(() => SelectedState));
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseRegion();

		RenderTextEditor<DxTextBox>(builder, 32, @"txtCityResource1.Caption", @"form-control", City, value => City = value, () => City);
		RenderTextEditor<DxTextBox>(builder, 33, @"txtZipCodeResource1.Caption", @"form-control", Zip, value => Zip = value, () => Zip);
		// A positive row count switches on the memo wrapper in RenderTextEditor, which keeps Enter
		// inside the editor.
		RenderTextEditor<DxMemo>(builder, 34, @"ccMemoNotesResource1.Caption", @"form-control", Notes, value => Notes = value, () => Notes, 3);
		RenderTextEditor<DxMemo>(builder, 35, @"ccUserData1Resource1.Caption", @"form-control", UserData, value => UserData = value, () => UserData, 3);

		builder.CloseElement();
		builder.CloseElement();

		// Footer buttons
		builder.OpenElement(36, "div");
		builder.AddAttribute(37, "class", "popup-footer");
		builder.AddAttribute(38, CssScope);

		builder.OpenComponent<DxButton>(39);
		builder.AddComponentParameter(40, "Text", Localize(@"btnOkCustomerResource1.Text"));
		builder.AddComponentParameter(41, "RenderStyle", ButtonRenderStyle.Primary);
		// OK and Enter share OnOk, so both run the same validation and submit.
		builder.AddComponentParameter(42, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnOk));
		builder.AddComponentParameter(43, "CssClass", @"footer-btn ok-btn");
		builder.CloseComponent();

		builder.OpenComponent<DxButton>(44);
		builder.AddComponentParameter(45, "Text", Localize(@"btnCancelCustomerResource1.Text"));
		builder.AddComponentParameter(46, "RenderStyle", ButtonRenderStyle.Secondary);
		builder.AddComponentParameter(47, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
		builder.AddComponentParameter(48, "CssClass", @"footer-btn cancel-btn");
		builder.CloseComponent();

		builder.CloseElement();
		builder.CloseElement();
		}

	/// <summary>
	/// Draws a localized h6 caption inside its own region so its fixed sequence numbers stay local.
	/// </summary>
	private void RenderSectionHeader(RenderTreeBuilder builder, int sequence, string captionKey)
		{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "h6");
		builder.AddAttribute(1, "class", "section-header");
		builder.AddAttribute(2, CssScope);
		builder.AddContent(3, Localize(captionKey));
		builder.CloseElement();
		builder.CloseRegion();
		}

	// Opens a form-group div with its caption label; the caller closes the div.
	private void OpenFormGroup(RenderTreeBuilder builder, string captionKey)
		{
		// Uses sequence numbers 0 to 7, so each caller works inside its own region and numbers its
		// content from 10 upward.
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "form-group");
		builder.AddAttribute(2, CssScope);
		builder.OpenElement(3, "label");
		builder.AddAttribute(4, "class", "form-label");
		builder.AddAttribute(5, CssScope);
		builder.AddContent(6, Localize(captionKey));
		builder.AddContent(7, ":");
		builder.CloseElement();
		}

	/// <summary>
	/// Renders one caption and editor pair inside a region keyed by sequence. A rows value above
	/// zero marks a memo: it sets Rows and adds the key-trapping wrapper, while zero renders a
	/// plain editor.
	/// </summary>
	private void RenderTextEditor<TEditor>(RenderTreeBuilder builder, int sequence, string captionKey, string cssClass, string text,
		Action<string> setText, Expression<Func<string>> textExpression, int rows = 0) where TEditor : IComponent
		{
		builder.OpenRegion(sequence);
		OpenFormGroup(builder, captionKey);
		if (rows > 0)
			{
			// Enter in a memo starts a new line: the wrapper stops the memo's keys from bubbling up
			// to the form and hands every key but Enter to HandleKeyDown itself.
			builder.OpenElement(17, "div");
			// Escape and other keys are handed to HandleKeyDown here, because stopping propagation
			// below keeps them from reaching the container's handler.
			builder.AddAttribute(18, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => e.Key == @"Enter" ? Task.CompletedTask : HandleKeyDown(e)));
			builder.AddEventStopPropagationAttribute(19, "onkeydown", true);
			}
		builder.OpenComponent<TEditor>(10);
		// The value reaches the setter on every keystroke, so a submit by Enter sees the latest
		// text without the editor losing focus first.
		builder.AddComponentParameter(11, "BindValueMode", BindValueMode.OnInput);
		if (rows > 0)
			{
			builder.AddComponentParameter(12, "Rows", rows);
			}
		builder.AddComponentParameter(13, "CssClass", cssClass);
		builder.AddComponentParameter(14, "Text", text);
		// setText writes the field; the following render passes the new text back in as the
		// editor's Text.
		builder.AddComponentParameter(15, "TextChanged", EventCallback.Factory.Create<string>(this, setText));
		builder.AddComponentParameter(16, "TextExpression", textExpression);
		builder.CloseComponent();
		// The wrapper closes before the form-group div opened by OpenFormGroup, keeping the
		// elements correctly nested.
		if (rows > 0)
			{
			builder.CloseElement();
			}
		builder.CloseElement();
		builder.CloseRegion();
		}

	}
