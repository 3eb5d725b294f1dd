/*
 * Holds part of a Blazor component that gathers the values for a new license. Small handlers each
 * write one edited value into the Model object or into a component property, or pass it on to
 * another member, so every change goes through a single method. Nested types carry the data:
 * CreateLicenseModel holds the license fields, FeatureItem and ProductPropertyItem describe single
 * rows, and ControlState and GridHandle are string-keyed stores whose keys ignore case.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using QlmLicenseLib;
using QlmServerUtils;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmCreateLicenseControl : ComponentBase
    {
        /// <summary>
        /// True when the organization's name equals Model.Organization under an ordinal comparison
        /// that ignores case, so "North" matches "NORTH". Two null names also count as a match,
        /// because string.Equals treats null and null as equal.
        /// </summary>
        private bool IsOrganizationMatch(QlmOrganization organization)
        {
            return string.Equals(organization.OrganizationName, Model.Organization, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the task from IsVisibleChanged.InvokeAsync, so a caller that awaits it waits for
        /// that handler to finish.
        /// </summary>
        private Task NotifyVisibleChangedAsync(bool visible)
        {
            return IsVisibleChanged.InvokeAsync(visible);
        }

        private void SetActiveTab(int value)
        {
            ActiveTab = value;
        }

        /// <summary>
        /// Does not store the organization. It passes the new value straight to SetProduct, which
        /// is defined elsewhere in this component.
        /// </summary>
        private void OnOrganizationChanged(string newValue)
        {
            SetProduct(newValue);
        }

        private void SetEmail(string value)
        {
            Model.Email = value;
        }

        private void SetNumberOfLicenses(int value)
        {
            Model.NumberOfLicenses = value;
        }

        private void SetNumberOfActivations(int value)
        {
            Model.NumberOfActivations = value;
        }

        private void SetFloatingSeats(int value)
        {
            Model.FloatingSeats = value;
        }

        /// <summary>
        /// A cleared input arrives as null and is stored as -1, because ExpiresInDays is a plain
        /// int. For example, null becomes -1 and 30 stays 30.
        /// </summary>
        private void SetExpiresInDays(int? newValue)
        {
            Model.ExpiresInDays = newValue.GetValueOrDefault(-1);
        }

        private void SetExpiryDate(DateTime? value)
        {
            Model.ExpiryDate = value;
        }

        private void SetOrderId(string value)
        {
            Model.OrderId = value;
        }

        private void SetLicenseModel(string value)
        {
            Model.LicenseModel = value;
        }

        private void SetOrganization(string value)
        {
            Model.Organization = value;
        }

        private void SetUserGroup(string value)
        {
            Model.UserGroup = value;
        }

        private void SetEnableMaintenancePlan(bool value)
        {
            Model.EnableMaintenancePlan = value;
        }

        private void SetMaintenancePlanDate(DateTime? value)
        {
            Model.MaintenancePlanDate = value;
        }

        private void SetUserData(string value)
        {
            Model.UserData = value;
        }

        private void SetComments(string value)
        {
            Model.Comments = value;
        }

        /// <summary>
        /// Does not touch the model here. It only forwards the value to SetEngineVersion.
        /// </summary>
        private void SetCustomerName(string newValue)
        {
            SetEngineVersion(newValue);
        }

        private void SetIsGenericLicense(bool value)
        {
            Model.IsGenericLicense = value;
        }

        private void SetSelectedProductProperties(IReadOnlyList<object> value)
        {
            SelectedProductProperties = value;
        }

        private void SetSelectedPropertyDescription(string value)
        {
            SelectedPropertyDescription = value;
        }

        /// <summary>
        /// Runs ApplyTemplateAsync through ComponentBase.InvokeAsync, so the template is applied on
        /// the component's renderer dispatcher rather than on whichever thread raised the action.
        /// The returned task finishes when ApplyTemplateAsync does.
        /// </summary>
        private Task ExecuteProductActionAsync(string value)
        {
            return InvokeAsync(() => ApplyTemplateAsync(value));
        }

        private void SetIsSelectCustomerVisible(bool value)
        {
            IsSelectCustomerVisible = value;
        }

        private void SetIsCreateCustomerVisible(bool value)
        {
            IsCreateCustomerVisible = value;
        }

        /// <summary>
        /// A property bag whose keys ignore case, so "Width" and "width" address the same entry.
        /// </summary>
        private sealed class ControlState
        {
            private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Returns the same dictionary every time, not a copy, so edits by any caller are seen
            /// by all others.
            /// </summary>
            public Dictionary<string, object> JSProperties
            {
                get { return properties; }
            }
        }

        /// <summary>
        /// Mutable field set edited by the setters above. Product, LicenseModel and Features start
        /// as empty strings, the other strings and dates start as null, and the numbers start at 0.
        /// </summary>
        public class CreateLicenseModel
        {
            private string product = string.Empty;
            private string email;
            private int numberOfLicenses;
            private int numberOfActivations;
            private int floatingSeats;
            /// <summary>
            /// Holds -1 when SetExpiresInDays received no value. Otherwise it holds the number of
            /// days that was entered.
            /// </summary>
            private int expiresInDays;
            private DateTime? expiryDate;
            private string orderId;
            private string licenseModel = string.Empty;
            private string organization;
            private string userGroup;
            private bool enableMaintenancePlan;
            private DateTime? maintenancePlanDate;
            private string features = string.Empty;
            private string userData;
            private string comments;
            private bool isGenericLicense;

            public string Product
            {
                get { return product; }
                set { product = value; }
            }

            public string Email
            {
                get { return email; }
                set { email = value; }
            }

            public int NumberOfLicenses
            {
                get { return numberOfLicenses; }
                set { numberOfLicenses = value; }
            }

            public int NumberOfActivations
            {
                get { return numberOfActivations; }
                set { numberOfActivations = value; }
            }

            public int FloatingSeats
            {
                get { return floatingSeats; }
                set { floatingSeats = value; }
            }

            public int ExpiresInDays
            {
                get { return expiresInDays; }
                set { expiresInDays = value; }
            }

            public DateTime? ExpiryDate
            {
                get { return expiryDate; }
                set { expiryDate = value; }
            }

            public string OrderId
            {
                get { return orderId; }
                set { orderId = value; }
            }

            public string LicenseModel
            {
                get { return licenseModel; }
                set { licenseModel = value; }
            }

            public string Organization
            {
                get { return organization; }
                set { organization = value; }
            }

            public string UserGroup
            {
                get { return userGroup; }
                set { userGroup = value; }
            }

            public bool EnableMaintenancePlan
            {
                get { return enableMaintenancePlan; }
                set { enableMaintenancePlan = value; }
            }

            public DateTime? MaintenancePlanDate
            {
                get { return maintenancePlanDate; }
                set { maintenancePlanDate = value; }
            }

            public string Features
            {
                get { return features; }
                set { features = value; }
            }

            public string UserData
            {
                get { return userData; }
                set { userData = value; }
            }

            public string Comments
            {
                get { return comments; }
                set { comments = value; }
            }

            public bool IsGenericLicense
            {
                get { return isGenericLicense; }
                set { isGenericLicense = value; }
            }
        }

        /// <summary>
        /// One feature row. Name and Value start empty, IsSelected starts false, and FeatureInfo
        /// stays null until it is assigned.
        /// </summary>
        public class FeatureItem
        {
            private string name = string.Empty;
            private string value = string.Empty;
            private bool isSelected;
            private QlmFeatureInfo featureInfo;

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public string Value
            {
                get { return this.value; }
                set { this.value = value; }
            }

            public bool IsSelected
            {
                get { return isSelected; }
                set { isSelected = value; }
            }

            public QlmFeatureInfo FeatureInfo
            {
                get { return featureInfo; }
                set { featureInfo = value; }
            }
        }

        /// <summary>
        /// One product property row whose text Value can also be read as a bool or an int,
        /// depending on which of IsBoolValue or IsIntValue is set.
        /// </summary>
        public class ProductPropertyItem
        {
            private string category = string.Empty;
            private string name = string.Empty;
            private string value = string.Empty;
            private DateTime? expiryDate;
            private string description = string.Empty;
            private string propertyId = string.Empty;
            /// <summary>
            /// The default type text comes from the resource table under this key, not from a
            /// literal.
            /// </summary>
            private string propertyType = ResourceStrings.GetString(60193);
            private bool isBoolValue;
            private bool isIntValue;

            public string Category
            {
                get { return category; }
                set { category = value; }
            }

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public string Value
            {
                get { return this.value; }
                set { this.value = value; }
            }

            public DateTime? ExpiryDate
            {
                get { return expiryDate; }
                set { expiryDate = value; }
            }

            public string Description
            {
                get { return description; }
                set { description = value; }
            }

            public string PropertyId
            {
                get { return propertyId; }
                set { propertyId = value; }
            }

            public string PropertyType
            {
                get { return propertyType; }
                set { propertyType = value; }
            }

            public bool IsBoolValue
            {
                get { return isBoolValue; }
                set { isBoolValue = value; }
            }

            public bool IsIntValue
            {
                get { return isIntValue; }
                set { isIntValue = value; }
            }

            /// <summary>
            /// Only has an effect when IsBoolValue is true. Otherwise the getter returns false and
            /// the setter leaves Value unchanged.
            /// </summary>
            public bool BoolValue
            {
                get
                {
                    if (IsBoolValue)
                    {
                        // A null Value reads as false rather than throwing in Equals.
                        string text = Value;
                        if (text == null)
                        {
                            return false;
                        }
                        // True only if the text equals resource string 60354, ignoring case.
                        return text.Equals(ResourceStrings.GetString(60354), StringComparison.OrdinalIgnoreCase);
                    }
                    return false;
                }
                set
                {
                    if (IsBoolValue)
                    {
                        // Writes bool.ToString(), which gives "True" or "False". The getter reads
                        // this back as true only when it matches the resource string above,
                        // ignoring case.
                        Value = value.ToString();
                    }
                }
            }

            /// <summary>
            /// Reads Value as an integer only when IsIntValue is set. For example, "42" gives 42,
            /// while "abc", a null value or a flag that is off all give 0.
            /// </summary>
            public int IntValue
            {
                get
                {
                    if (IsIntValue && int.TryParse(Value, out int result))
                    {
                        return result;
                    }
                    return 0;
                }
                // Like BoolValue, the setter is ignored unless IsIntValue is true. Then -5 is
                // stored as the text "-5".
                set
                {
                    if (IsIntValue)
                    {
                        Value = value.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// A key-value store whose keys ignore case. A null or empty string is never stored as a
        /// value.
        /// </summary>
        private sealed class GridHandle
        {
            private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Returns false and sets value to null when the key is missing, including after
            /// SetValue removed it.
            /// </summary>
            public bool TryGetValue(string key, out object value)
            {
                return values.TryGetValue(key, out value);
            }

            public void SetValue(string key, object value)
            {
                // A null value or an empty string removes the entry instead of storing it. For
                // example, after SetValue("Name", "x") and then SetValue("NAME", ""),
                // TryGetValue("name") returns false.
                if (value == null || (value is string text && string.IsNullOrEmpty(text)))
                {
                    values.Remove(key);
                    return;
                }
                // The indexer adds the key or overwrites it, so setting the same key twice keeps
                // only the later value.
                values[key] = value;
            }
        }
    }
}
