/*
 * Holds the state and event wiring for a Blazor panel that edits or creates a license. The fields
 * keep the edit model, the feature and product-property rows for the grids, the lists behind the
 * pick lists, a feature selection map and the last error text. The nested classes shape that data:
 * a flat license record, and property rows that store every value as a string and parse it on
 * demand. The rest are one-line handlers, so the markup can bind plain method groups. Value
 * setters write one property of Model each, and the RunOperation methods turn a parameterless
 * click into a filter toggle or a column action with fixed arguments.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;

namespace QlmPortalNetCore.Components.Shared
{
    /// <summary>
    /// Panel for editing or creating a license.
    /// </summary>
    public partial class QlmEditLicenseControl : ComponentBase
    {
        /// <summary>
        /// Blazor sets this by dependency injection after construction, so it can't be read in a
        /// constructor; null! only silences the nullable warning.
        /// </summary>
        [Inject] private IConfiguration Configuration { get; set; } = null!;

        #region Model Properties
        /// <summary>
        /// Starts as a new instance, so fields hold the class defaults (for example EngineVersion
        /// "1.0.0") until they are replaced.
        /// </summary>
        private EditLicenseModel editModel = new EditLicenseModel();
        private List<FeatureItem> featureItems = new List<FeatureItem>();
        private List<ProductPropertyItem> productProperties = new List<ProductPropertyItem>();
        /// <summary>
        /// Array.Empty gives a shared empty array, so the initial state allocates nothing and is
        /// never null.
        /// </summary>
        private IReadOnlyList<object> productProperties2 = Array.Empty<object>();
        private string pendingText = string.Empty;
        private List<string> licenseModels = new List<string>();
        private List<string> organizations = new List<string>();
        private List<string> excludedFeatures = new List<string>();
        private List<string> emails = new List<string>();
        /// <summary>
        /// Two fixed labels are ready from construction; nothing in this code adds to them.
        /// </summary>
        private List<string> defaultLabels = new List<string>
        {
            "Subscription Order",
            "Customer Order"
        };
        private string lastError = string.Empty;
        /// <summary>
        /// The default comparer is ordinal and case-sensitive, so "Feature" and "feature" would be
        /// separate entries.
        /// </summary>
        private Dictionary<string, bool> featureSelectionMap = new Dictionary<string, bool>();

        /// <summary>
        /// Model for editing license properties
        /// </summary>
        public class EditLicenseModel
        {
            /// <summary>
            /// Strings default to empty rather than null, so bound text inputs never receive null;
            /// the numeric fields start at zero.
            /// </summary>
            public string ActivationKey { get; set; } = string.Empty;
            public string ComputerKey { get; set; } = string.Empty;
            public string ComputerID { get; set; } = string.Empty;
            public string ComputerName { get; set; } = string.Empty;
            public string LicenseModel { get; set; } = string.Empty;
            /// <summary>
            /// Nullable dates let a date input show blank for "not set" instead of
            /// DateTime.MinValue.
            /// </summary>
            public DateTime? OrderDate { get; set; }
            public DateTime? MaintenanceRenewalDate { get; set; }
            public string OrderID { get; set; } = string.Empty;
            public string SubscriptionID { get; set; } = string.Empty;
            public string EngineVersion { get; set; } = "1.0.0";
            public string Email { get; set; } = string.Empty;
            public string Organization { get; set; } = string.Empty;
            public string UserGroup { get; set; } = string.Empty;
            public bool Revoked { get; set; } = false;
            public int NumLicenses { get; set; }
            public int AvailableLicenses { get; set; }
            public int FloatingSeats { get; set; }
            public int ActivationCount { get; set; }
            public int MaxReleaseCount { get; set; }
            public int MaxReleasePeriodInDays { get; set; }
            public string UserData { get; set; } = string.Empty;
            public string Comments { get; set; } = string.Empty;
            public bool IsGenericLicense { get; set; } = false;
            public string FloatingLicenseLocation { get; set; } = string.Empty;
            public string LegacyKey { get; set; } = string.Empty;
        }

        /// <summary>
        /// Represents a feature with name and value
        /// </summary>
        public partial class FeatureItem
        {
            /// <summary>
            /// Only Value is declared here; the partial class can be extended elsewhere in the
            /// project.
            /// </summary>
            public string Value { get; set; } = string.Empty;
        }

        /// <summary>
        /// Represents a product property for DataGrid display
        /// </summary>
        public class ProductPropertyItem
        {
            /// <summary>
            /// Each row keeps its value as text in Value, and the typed views below read and write
            /// that same string.
            /// </summary>
            public string Category { get; set; } = string.Empty;      // Category
            public string Name { get; set; } = string.Empty;          // Property name
            public string Value { get; set; } = string.Empty;         // Property value
            public DateTime? ExpiryDate { get; set; }                   // Expiration date
            public string Description { get; set; } = string.Empty;   // Description
            public string PropertyId { get; set; } = string.Empty;    // Technical ID
            /// <summary>
            /// PropertyType, IsBoolValue and IsIntValue are independent here, so setting one does
            /// not update the others.
            /// </summary>
            public string PropertyType { get; set; } = "String";  // Type (Boolean, Integer, String)
            public bool IsBoolValue { get; set; } = false;
            public bool IsIntValue { get; set; } = false;
            public bool BoolValue
            {
                // bool.TryParse ignores case, so "True" and "true" give true, while "", "1" or
                // "yes" all give false.
                get => bool.TryParse(Value, out bool result) && result;
                // Writes "True" or "False", which the getter reads back unchanged.
                set => Value = value.ToString();
            }
            public int IntValue
            {
                // Unparseable or out-of-range text reads as 0: "12" gives 12, but "" and
                // "99999999999" both give 0, the same as a stored 0.
                get => int.TryParse(Value, out int result) ? result : 0;
                set => Value = value.ToString();
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Returns the callback's task, so the caller can await the parent's handling of the new
        /// visibility.
        /// </summary>
        private Task NotifyVisibleChanged(bool visible) => IsVisibleChanged.InvokeAsync(visible);

        // Wrapper methods to avoid lambdas with IValueChanged in Razor files
        private void SetActiveTab(int __value) => ActiveTab = __value;
        /// <summary>
        /// Each setter assigns the incoming value to Model as-is, with no trimming or validation,
        /// so empty input is stored as empty.
        /// </summary>
        private void SetActivationKey(string __value) => Model.ActivationKey = __value;
        private void SetComputerKey(string __value) => Model.ComputerKey = __value;
        private void SetComputerID(string __value) => Model.ComputerID = __value;
        private void SetComputerName(string __value) => Model.ComputerName = __value;
        private void SetLicenseModel(string __value) => Model.LicenseModel = __value;
        /// <summary>
        /// Routes date picker changes through SetOrderDate so they get the same handling as other
        /// order-date changes; a cleared picker passes null.
        /// </summary>
        private void SetOrderDate2(DateTime? newDate) => SetOrderDate(newDate);
        private void SetMaintenanceRenewalDate2(DateTime? newDate) => SetMaintenanceRenewalDate(newDate);
        private void SetOrderID(string __value) => Model.OrderID = __value;
        private void SetSubscriptionID(string __value) => Model.SubscriptionID = __value;

        /// <summary>
        /// Awaiting the call lets Blazor see when the update has finished and lets any exception
        /// reach the event handler.
        /// </summary>
        private async Task ApplyKeyAsync(string newValue)
        {
            await ApplyEngineVersion(newValue);
        }
        private void SetRevoked(bool __value) => Model.Revoked = __value;
        private void SetActiveTabIndex(int value) => SetNumLicenses(value);
        private void SetAvailableLicenses(int __value) => Model.AvailableLicenses = __value;
        private void SetFloatingSeats(int __value) => Model.FloatingSeats = __value;
        private void SetActivationCount(int __value) => Model.ActivationCount = __value;
        private void SetMaxReleaseCount(int __value) => Model.MaxReleaseCount = __value;
        private void SetMaxReleasePeriodInDays(int __value) => Model.MaxReleasePeriodInDays = __value;
        private void SetUserGroup(string __value) => Model.UserGroup = __value;
        private void SetOrganization(string __value) => Model.Organization = __value;
        private void SetEmail(string __value) => Model.Email = __value;
        private void SetUserData(string __value) => Model.UserData = __value;
        private void SetComments(string __value) => Model.Comments = __value;
        private void SetIsGenericLicense(bool __value) => Model.IsGenericLicense = __value;
        private void SetFloatingLicenseLocation(string __value) => Model.FloatingLicenseLocation = __value;
        private void SetLegacyKey(string __value) => Model.LegacyKey = __value;
        /// <summary>
        /// Replaces the whole selection reference rather than changing the existing list.
        /// </summary>
        private void SetSelectedProductProperties(IReadOnlyList<object> __value) => SelectedProductProperties = __value;
        /// <summary>
        /// Each RunOperation method takes no parameters, so markup can bind a click to it directly;
        /// the first argument chooses the action and the second is its label.
        /// </summary>
        private void RunOperation1() => ToggleFilterDropdown("Category");
        private void RunOperation2() => ApplyColumnFilter("Edit", "License Properties");
        private void RunOperation3() => ApplyColumnFilter("Paste", "Value");
        private void RunOperation4() => ApplyColumnFilter("Description", "Property Description");
        private void RunOperation5() => ApplyColumnFilter("Category", "Category");
        private void RunOperation6() => ApplyColumnFilter("Name", "Name");
        private void RunOperation7() => ApplyColumnFilter("Type", "Type");
        private void RunOperation8() => ToggleFilterDropdown("Name");
        private void RunOperation9() => ApplyColumnFilter("Edit", "Edit Row");
        private void RunOperation10() => ApplyColumnFilter("New", "New Row");
        private void RunOperation11() => ApplyColumnFilter("Delete", "Delete Row");
        private void RunOperation12() => ApplyColumnFilter("DeleteAll", "Delete All Rows");
        private void RunOperation13() => ApplyColumnFilter("Export", "Export to CSV...");
        private void RunOperation14() => ApplyColumnFilter("Copy", "Copy Row");
        /// <summary>
        /// Toggles the filter dropdown for the column keyed by this name.
        /// </summary>
        private void RunOperation15() => ToggleFilterDropdown("Resolve");
        /// <summary>
        /// The conversion and archive actions pass an empty label.
        /// </summary>
        private void RunOperation16() => ApplyColumnFilter("Convert", string.Empty);
        private void RunOperation17() => ApplyColumnFilter("ConvertToLC", string.Empty);
        private void RunOperation18() => ApplyColumnFilter("ConvertToMC", string.Empty);
        private void RunOperation19() => ApplyColumnFilter("ConvertFromMC", string.Empty);
        private void RunOperation20() => ApplyColumnFilter("Archive", string.Empty);
        private void RunOperation21() => ToggleFilterDropdown("ExpiryDate");
        /// <summary>
        /// Undo and Discard use the same ApplyColumnFilter path as the grid actions and differ only
        /// by key and label.
        /// </summary>
        private void RunOperation22() => ApplyColumnFilter("Undo", "Undo Changes");
        private void RunOperation23() => ApplyColumnFilter("Discard", "Discard All");
        /// <summary>
        /// Stores the description of the selected property; the value is kept without checks.
        /// </summary>
        private void SetSelectedPropertyDescription(string __value) => SelectedPropertyDescription = __value;
        private void SetIsSelectCustomerVisible(bool __value) => IsSelectCustomerVisible = __value;
        #endregion
    }
}
