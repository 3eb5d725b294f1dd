// Written for part 002: adapter members the licence service's pieces call (QlmLicenseService.Downloads/.UserAccounts/.DataSetUpdate/.DatabaseUpgrade.cs) and no
// adapter holds, written from those calls ('?' parameters; the columns are those of QlmServerSchema.mariadb.sql).
using System;
using System.Data;

namespace CalneLio.CommerceProvidersDsTableAdapters
{
    public partial class CommerceProvidersTableAdapter
    {
        public virtual int DeleteAllProviders() => DeleteAll();
    }
}

namespace CalneLio.IllegalComputersDsTableAdapters
{
    public partial class IllegalComputersTableAdapter
    {
        public virtual int DeleteAllComputers() => DeleteAll();
    }
}

namespace CalneLio.CustomersDsTableAdapters
{
    public partial class CustomersTableAdapter
    {
        public virtual CustomersDs.CustomersDataTable GetData() => GetWith<CustomersDs.CustomersDataTable>("");
    }
}

namespace CalneLio.ServerPropertiesDsTableAdapters
{
    public partial class ServerPropertiesTableAdapter
    {
        public virtual int DeleteProperty(string PropertyName) => Execute("DELETE FROM ServerProperties WHERE PropertyName = ?", PropertyName);
        public virtual int UpdatePropertyType(string PropertyType, string PropertyName) => Execute("UPDATE ServerProperties SET PropertyType = ? WHERE PropertyName = ?", PropertyType, PropertyName);
        public virtual int UpdatePropertyName(string NewPropertyName, string PropertyName, string Category) => Execute("UPDATE ServerProperties SET PropertyName = ? WHERE PropertyName = ? AND Category = ?", NewPropertyName, PropertyName, Category);
        public virtual int UpdatePropertyCategory(string NewCategory, string PropertyName, string Category) => Execute("UPDATE ServerProperties SET Category = ? WHERE PropertyName = ? AND Category = ?", NewCategory, PropertyName, Category);
    }
}

namespace CalneLio.QueriesDsTableAdapters
{
    public partial class QueriesTableAdapter
    {
        public virtual QueriesDs.QueriesDataTable GetAllQueries() => GetData();

        /// <summary>The organisation fields ImportQueriesFromXml passes, as it names them (the Queries table holds its own
        /// columns; see the README).</summary>
        public virtual int Insert(int ID, string Name, string Address1, string Address2, string City, bool IsActive, bool IsTrusted,
            string GroupBy1, string GroupBy2, string GroupBy3, string GroupBy4, string GroupBy5)
            => InsertValues("ID,Name,Address1,Address2,City,IsActive,IsTrusted,GroupBy1,GroupBy2,GroupBy3,GroupBy4,GroupBy5",
                ID, Name, Address1, Address2, City, IsActive, IsTrusted, GroupBy1, GroupBy2, GroupBy3, GroupBy4, GroupBy5);
    }
}

namespace CalneLio.LicenseKeysDsTableAdapters
{
    public partial class LicenseKeysTableAdapter
    {
        public int SetCommandTimeout { set { Query.SetCommandTimeout = value; } }
        public virtual int DeleteAll() => Query.DeleteAll();
        public virtual int Update(LicenseKeysDs dataSet) => Update(dataSet.LicenseKeys);
        public virtual int UpdateComputerName(string ComputerName, DateTime? LastAccessedDate, string ActivationKey) => UpdateComputerName(ComputerName, LastAccessedDate ?? DateTime.UtcNow, ActivationKey);
        public virtual int UpdateSubscriptionAndMPExpiryDates(DateTime? SubscriptionExpiryDate, DateTime? MaintenanceRenewalDate, DateTime LastAccessedDate, string ActivationKey)
            => Query.Execute("UPDATE LicenseKeys SET SubscriptionExpiryDate = ?, MaintenanceRenewalDate = ?, LastAccessedDate = ? WHERE ActivationKey = ?", SubscriptionExpiryDate, MaintenanceRenewalDate, LastAccessedDate, ActivationKey);
        public virtual int UpdateSubscriptionExpiryDate(DateTime? SubscriptionExpiryDate, DateTime LastAccessedDate, string ActivationKey)
            => Query.Execute("UPDATE LicenseKeys SET SubscriptionExpiryDate = ?, LastAccessedDate = ? WHERE ActivationKey = ?", SubscriptionExpiryDate, LastAccessedDate, ActivationKey);
        public virtual int InitializeFeatures(string Features, string ActivationKey) => Query.Execute("UPDATE LicenseKeys SET Features = ? WHERE ActivationKey = ?", Features, ActivationKey);
    }
}

namespace CalneLio.LicenseKeysHistoryDsTableAdapters
{
    public partial class LicenseKeysHistoryTableAdapter
    {
        public int SetCommandTimeout { set { Query.SetCommandTimeout = value; } }
        public virtual int DeleteAll() => Query.DeleteAll();
        public virtual int Update(LicenseKeysHistoryDs dataSet) => MainAdapter.Update(dataSet.LicenseKeysHistory);
    }
}

namespace CalneLio.AffiliatesDsTableAdapters
{
    public partial class AffiliatesTableAdapter
    {
        public virtual int Update(AffiliatesDs dataSet) => Adapter.Update(dataSet.Affiliates);
    }
}
