using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;

#nullable disable
namespace CalneLio.LicenseInfoDsTableAdapters
{
  [DesignerCategory("code")]
  [ToolboxItem(true)]
  [DataObject(true)]
  [Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  [HelpKeyword("vs.data.TableAdapter")]
  public class qryLicenseInfoTableAdapter : Component
  {
    private OleDbDataAdapter _adapter;
    private OleDbConnection _connection;
    private OleDbCommand[] _commandCollection;
    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    public qryLicenseInfoTableAdapter()
    {
      this.ClearBeforeFill = true;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    private OleDbDataAdapter Adapter
    {
      get
      {
        if (this._adapter == null)
          this.InitAdapter();
        return this._adapter;
      }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    public OleDbConnection Connection
    {
      get
      {
        if (this._connection == null)
          this.InitConnection();
        return this._connection;
      }
      set
      {
        this._connection = value;
        if (this.Adapter.InsertCommand != null)
          this.Adapter.InsertCommand.Connection = value;
        if (this.Adapter.DeleteCommand != null)
          this.Adapter.DeleteCommand.Connection = value;
        if (this.Adapter.UpdateCommand != null)
          this.Adapter.UpdateCommand.Connection = value;
        for (int index = 0; index < this.CommandCollection.Length; ++index)
        {
          if (this.CommandCollection[index] != null)
            this.CommandCollection[index].Connection = value;
        }
      }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    protected OleDbCommand[] CommandCollection
    {
      get
      {
        if (this._commandCollection == null)
          this.InitCommandCollection();
        return this._commandCollection;
      }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    public bool ClearBeforeFill { get; set; }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    private void InitAdapter()
    {
      this._adapter = new OleDbDataAdapter();
      DataTableMapping dataTableMapping = new DataTableMapping();
      dataTableMapping.SourceTable = "Table";
      dataTableMapping.DataSetTable = "qryLicenseInfo";
      dataTableMapping.ColumnMappings.Add("LicenseID", "LicenseID");
      dataTableMapping.ColumnMappings.Add("ActivationKey", "ActivationKey");
      dataTableMapping.ColumnMappings.Add("ProductID", "ProductID");
      dataTableMapping.ColumnMappings.Add("CustomerID", "CustomerID");
      dataTableMapping.ColumnMappings.Add("CustomerOrganizationID", "CustomerOrganizationID");
      dataTableMapping.ColumnMappings.Add("ProductTitle", "ProductTitle");
      dataTableMapping.ColumnMappings.Add("CustomerName", "CustomerName");
      dataTableMapping.ColumnMappings.Add("ProductVersion", "ProductVersion");
      dataTableMapping.ColumnMappings.Add("InitialVersion", "InitialVersion");
      dataTableMapping.ColumnMappings.Add("LicenseTypeValue", "LicenseTypeValue");
      dataTableMapping.ColumnMappings.Add("LicenseTypeName", "LicenseTypeName");
      dataTableMapping.ColumnMappings.Add("Licensee", "Licensee");
      dataTableMapping.ColumnMappings.Add("LicensedPlatform", "LicensedPlatform");
      dataTableMapping.ColumnMappings.Add("IsServerLicense", "IsServerLicense");
      dataTableMapping.ColumnMappings.Add("IsTimeLimited", "IsTimeLimited");
      dataTableMapping.ColumnMappings.Add("EvaluationDays", "EvaluationDays");
      dataTableMapping.ColumnMappings.Add("ExpiryDate", "ExpiryDate");
      dataTableMapping.ColumnMappings.Add("IsLockedByMachineCode", "IsLockedByMachineCode");
      dataTableMapping.ColumnMappings.Add("IsFrozen", "IsFrozen");
      dataTableMapping.ColumnMappings.Add("LockedByMachine", "LockedByMachine");
      dataTableMapping.ColumnMappings.Add("ActivationType", "ActivationType");
      dataTableMapping.ColumnMappings.Add("MaxActivationCount", "MaxActivationCount");
      dataTableMapping.ColumnMappings.Add("UsedActivations", "UsedActivations");
      dataTableMapping.ColumnMappings.Add("SupportUntil", "SupportUntil");
      dataTableMapping.ColumnMappings.Add("CompileDate", "CompileDate");
      dataTableMapping.ColumnMappings.Add("Release", "Release");
      dataTableMapping.ColumnMappings.Add("OfflinePhone", "OfflinePhone");
      dataTableMapping.ColumnMappings.Add("OfflineActivation", "OfflineActivation");
      dataTableMapping.ColumnMappings.Add("CustomerEmail", "CustomerEmail");
      dataTableMapping.ColumnMappings.Add("CustomerPhone", "CustomerPhone");
      dataTableMapping.ColumnMappings.Add("CustomerMobile", "CustomerMobile");
      dataTableMapping.ColumnMappings.Add("AffiliateID", "AffiliateID");
      dataTableMapping.ColumnMappings.Add("AffiliateName", "AffiliateName");
      dataTableMapping.ColumnMappings.Add("SubscriptionType", "SubscriptionType");
      dataTableMapping.ColumnMappings.Add("AdditionalProducts", "AdditionalProducts");
      dataTableMapping.ColumnMappings.Add("RenewLicenseID", "RenewLicenseID");
      dataTableMapping.ColumnMappings.Add("BackupCompanyName", "BackupCompanyName");
      dataTableMapping.ColumnMappings.Add("BackupCustomerName", "BackupCustomerName");
      dataTableMapping.ColumnMappings.Add("BackupCustomerEmail", "BackupCustomerEmail");
      dataTableMapping.ColumnMappings.Add("BackupCustomerPhone", "BackupCustomerPhone");
      dataTableMapping.ColumnMappings.Add("BackupCustomerMobile", "BackupCustomerMobile");
      dataTableMapping.ColumnMappings.Add("BackupCustomerAddress", "BackupCustomerAddress");
      dataTableMapping.ColumnMappings.Add("CustomerCity", "CustomerCity");
      dataTableMapping.ColumnMappings.Add("CustomerCountry", "CustomerCountry");
      dataTableMapping.ColumnMappings.Add("SubscEmailFlag", "SubscEmailFlag");
      dataTableMapping.ColumnMappings.Add("IsBlocked", "IsBlocked");
      dataTableMapping.ColumnMappings.Add("IsForVirtualMachine", "IsForVirtualMachine");
      dataTableMapping.ColumnMappings.Add("AllowRemoteAccess", "AllowRemoteAccess");
      dataTableMapping.ColumnMappings.Add("OrderID", "OrderID");
      dataTableMapping.ColumnMappings.Add("ExtendedSupport", "ExtendedSupport");
      dataTableMapping.ColumnMappings.Add("OrderDate", "OrderDate");
      dataTableMapping.ColumnMappings.Add("RegistrationPlatform", "RegistrationPlatform");
      dataTableMapping.ColumnMappings.Add("RegistrationCountry", "RegistrationCountry");
      this._adapter.TableMappings.Add(dataTableMapping);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    private void InitConnection()
    {
      this._connection = new OleDbConnection();
      this._connection.ConnectionString = ConfigurationSettings.AppSettings["ConnectionStringSql"];
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    private void InitCommandCollection()
    {
      this._commandCollection = new OleDbCommand[15];
      this._commandCollection[0] = new OleDbCommand();
      this._commandCollection[0].Connection = this.Connection;
      this._commandCollection[0].CommandText = "SELECT        lic.LicenseID, lic.ActivationKey, lic.ProductID, lic.CustomerID, lic.CustomerOrganizationID, prod.Title AS ProductTitle, cust.OrganizationName AS CustomerName, \r\n                         lic.ProductVersion, lic.InitialVersion, lic.LicenseType AS LicenseTypeValue, \r\n                         CASE WHEN lic.LicenseType = 0 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 0) WHEN lic.LicenseType = 1 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 1) \r\n                         WHEN lic.LicenseType = 2 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 2) WHEN lic.LicenseType = 3 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 3) END AS LicenseTypeName, \r\n                         cust.OrganizationName AS Licensee, lic.LicensedPlatform, lic.IsServerLicense, lic.IsTimeLimited, lic.EvaluationDays, lic.ExpiryDate, lic.IsLockedByMachineCode, lic.IsFrozen, \r\n                         lic.LockedByMachine, lic.ActivationType, lic.MaxActivationCount, lic.UsedActivations, lic.SupportUntil, prod.CompileDate, prod.Release, cust.OfflinePhone, lic.OfflineActivation, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Email ELSE cust.OtherOrganizationEmail END AS CustomerEmail, CASE WHEN lic.CustomerOrganizationID IS NOT NULL \r\n                         THEN cust.Phone ELSE cust.OtherOrganizationPhone END AS CustomerPhone, CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Mobile \r\n                         ELSE cust.OtherOrganizationMobile END AS CustomerMobile, cust.AffiliateID AS AffiliateID,\r\n                             (SELECT        Affiliate.Name\r\n                               FROM            Affiliate INNER JOIN\r\n                                                         Customer ON Affiliate.AffiliateID = Customer.AffiliateID INNER JOIN\r\n                                                         Licenses ON Customer.CustomerID = Licenses.CustomerID\r\n                               WHERE        (Customer.AffiliateID = cust.AffiliateID) AND (Licenses.CustomerID = lic.CustomerID)) AS AffiliateName, lic.SubscriptionType, prod.AdditionalProducts, \r\n                         lic.RenewLicenseID, cust.BackupCompanyName, cust.BackupCustomerName, cust.BackupCustomerEmail, cust.BackupCustomerPhone, cust.BackupCustomerMobile, cust.BackupCustomerAddress, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.City ELSE cust.OtherOrganizationCity END AS CustomerCity,\r\n                             (SELECT        [Value]\r\n                               FROM            SettingsConfig WHERE StoreNumericValue=1) AS CustomerCountry, cust.SubscEmailFlag, lic.IsBlocked, lic.IsForVirtualMachine, lic.AllowRemoteAccess, \r\n                         lic.OrderID, lic.ExtendedSupport, festOrder.OrderDate, cust.City + ', ' + cust.Country AS RegistrationPlatform, cust.Country AS RegistrationCountry\r\nFROM            Affiliate AS Affi RIGHT OUTER JOIN\r\n                         Customer AS cust ON Affi.AffiliateID = cust.AffiliateID RIGHT OUTER JOIN\r\n                         Licenses AS lic LEFT OUTER JOIN\r\n                         festOrder ON lic.OrderID = festOrder.OrderID LEFT OUTER JOIN\r\n                         FestProducts AS prod ON lic.ProductID = prod.ProductID ON cust.CustomerID = lic.CustomerID\r\nORDER BY lic.LicenseID DESC";
      this._commandCollection[0].CommandType = CommandType.Text;
      this._commandCollection[1] = new OleDbCommand();
      this._commandCollection[1].Connection = this.Connection;
      this._commandCollection[1].CommandText = "[SELECT COUNT(*) FROM Licenses WHERE ([ProductID] = ?) AND ([CustomerID] = ?) AND ([CustomerOrganizationID] = ?) AND (NOT ([ExpiryDate] IS NULL)) AND ([LicenseType] = 0)]";
      this._commandCollection[1].CommandType = CommandType.Text;
      this._commandCollection[2] = new OleDbCommand();
      this._commandCollection[2].Connection = this.Connection;
      this._commandCollection[2].CommandText = "SELECT        lic.LicenseID, lic.ActivationKey, lic.ProductID, lic.CustomerID, lic.CustomerOrganizationID, prod.Title AS ProductTitle, cust.OrganizationName AS CustomerName, \r\n                         lic.ProductVersion, lic.InitialVersion, lic.LicenseType AS LicenseTypeValue, \r\n                         CASE WHEN lic.LicenseType = 0 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 0) WHEN lic.LicenseType = 1 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 1) \r\n                         WHEN lic.LicenseType = 2 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 2) WHEN lic.LicenseType = 3 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 3) END AS LicenseTypeName, \r\n                         cust.OrganizationName AS Licensee, lic.LicensedPlatform, lic.IsServerLicense, lic.IsTimeLimited, lic.EvaluationDays, lic.ExpiryDate, lic.IsLockedByMachineCode, lic.IsFrozen, \r\n                         lic.LockedByMachine, lic.ActivationType, lic.MaxActivationCount, lic.UsedActivations, lic.SupportUntil, prod.CompileDate, prod.Release, cust.OfflinePhone, lic.OfflineActivation, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Email ELSE cust.OtherOrganizationEmail END AS CustomerEmail, CASE WHEN lic.CustomerOrganizationID IS NOT NULL \r\n                         THEN cust.Phone ELSE cust.OtherOrganizationPhone END AS CustomerPhone, CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Mobile \r\n                         ELSE cust.OtherOrganizationMobile END AS CustomerMobile, cust.AffiliateID AS AffiliateID, \r\n                         (SELECT        Affiliate.Name\r\n                               FROM            Affiliate INNER JOIN\r\n                                                         Customer ON Affiliate.AffiliateID = Customer.AffiliateID INNER JOIN\r\n                                                         Licenses ON Customer.CustomerID = Licenses.CustomerID\r\n                               WHERE        (Customer.AffiliateID = cust.AffiliateID) AND (Licenses.CustomerID = lic.CustomerID)) AS AffiliateName, lic.SubscriptionType, prod.AdditionalProducts, \r\n                         lic.RenewLicenseID, cust.BackupCompanyName, cust.BackupCustomerName, cust.BackupCustomerEmail, cust.BackupCustomerPhone, cust.BackupCustomerMobile, cust.BackupCustomerAddress, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.City ELSE cust.OtherOrganizationCity END AS CustomerCity, \r\n                         (SELECT        [Value]\r\n                               FROM            SettingsConfig WHERE StoreNumericValue=1) AS CustomerCountry, cust.SubscEmailFlag, lic.IsBlocked, lic.IsForVirtualMachine, \r\n                         lic.AllowRemoteAccess, lic.OrderID, lic.ExtendedSupport, festOrder.OrderDate, cust.City + ', ' + cust.Country AS RegistrationPlatform, cust.Country AS RegistrationCountry,\r\nCASE WHEN DateDiff (MINUTE,lic.OrderTime,CAST('1/1/1970' AS DateTime)) > 0 THEN SQLUnixMinutesToDateTime (DateDiff (MINUTE,lic.OrderTime,CAST('1/1/1970' AS DateTime))) WHEN lic.OrderTime IS NOT NULL THEN SQLUnixSecondsToDateTime (lic.OrderTime) ELSE null END AS OrderTime\r\nFROM            Affiliate AS Affi RIGHT OUTER JOIN\r\n                         Customer AS cust ON Affi.AffiliateID = cust.AffiliateID RIGHT OUTER JOIN\r\n                         Licenses AS lic LEFT OUTER JOIN\r\n                         festOrder ON lic.OrderID = festOrder.OrderID LEFT OUTER JOIN\r\n                         FestProducts AS prod ON lic.ProductID = prod.ProductID ON cust.CustomerID = lic.CustomerID\r\nWHERE        (lic.CustomerID = ?) AND (lic.CustomerOrganizationID = ?)\r\nORDER BY lic.LicenseID DESC";
      this._commandCollection[2].CommandType = CommandType.Text;
      this._commandCollection[2].Parameters.Add(new OleDbParameter("AffiliateName", OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, "AffiliateName", DataRowVersion.Current, false, (object) null));
      this._commandCollection[3] = new OleDbCommand();
      this._commandCollection[3].Connection = this.Connection;
      this._commandCollection[3].CommandText = "SELECT        lic.LicenseID, lic.ActivationKey, lic.ProductID, lic.CustomerID, lic.CustomerOrganizationID, prod.Title AS ProductTitle, cust.OrganizationName AS CustomerName, \r\n                         lic.ProductVersion, lic.InitialVersion, lic.LicenseType AS LicenseTypeValue, \r\n                         CASE WHEN lic.LicenseType = 0 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 0) WHEN lic.LicenseType = 1 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 1) \r\n                         WHEN lic.LicenseType = 2 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 2) WHEN lic.LicenseType = 3 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 3) END AS LicenseTypeName, \r\n                         cust.OrganizationName AS Licensee, lic.LicensedPlatform, lic.IsServerLicense, lic.IsTimeLimited, lic.EvaluationDays, lic.ExpiryDate, lic.IsLockedByMachineCode, lic.IsFrozen, \r\n                         lic.LockedByMachine, lic.ActivationType, lic.MaxActivationCount, lic.UsedActivations, lic.SupportUntil, prod.CompileDate, prod.Release, cust.OfflinePhone, lic.OfflineActivation, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Email ELSE cust.OtherOrganizationEmail END AS CustomerEmail, CASE WHEN lic.CustomerOrganizationID IS NOT NULL \r\n                         THEN cust.Phone ELSE cust.OtherOrganizationPhone END AS CustomerPhone, CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Mobile \r\n                         ELSE cust.OtherOrganizationMobile END AS CustomerMobile, cust.AffiliateID AS AffiliateID, \r\n                         (SELECT        Affiliate.Name\r\n                               FROM            Affiliate INNER JOIN\r\n                                                         Customer ON Affiliate.AffiliateID = Customer.AffiliateID INNER JOIN\r\n                                                         Licenses ON Customer.CustomerID = Licenses.CustomerID\r\n                               WHERE        (Customer.AffiliateID = cust.AffiliateID) AND (Licenses.CustomerID = lic.CustomerID)) AS AffiliateName, lic.SubscriptionType, prod.AdditionalProducts, \r\n                         lic.RenewLicenseID, cust.BackupCompanyName, cust.BackupCustomerName, cust.BackupCustomerEmail, cust.BackupCustomerPhone, cust.BackupCustomerMobile, cust.BackupCustomerAddress, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.City ELSE cust.OtherOrganizationCity END AS CustomerCity, \r\n                         (SELECT        [Value]\r\n                               FROM            SettingsConfig WHERE StoreNumericValue=1) AS CustomerCountry, cust.SubscEmailFlag, lic.IsBlocked, lic.IsForVirtualMachine, \r\n                         lic.AllowRemoteAccess, lic.OrderID, lic.ExtendedSupport, festOrder.OrderDate, cust.City + ', ' + cust.Country AS RegistrationPlatform, cust.Country AS RegistrationCountry,\r\nCASE WHEN DateDiff (MINUTE, lic.OrderTime, CAST('1/1/1970' AS DateTime)) > 0 THEN SQLUnixMinutesToDateTime (DateDiff (MINUTE, lic.OrderTime, CAST('1/1/1970' AS DateTime))) WHEN lic.OrderTime IS NOT NULL THEN SQLUnixSecondsToDateTime (lic.OrderTime) ELSE null END AS OrderTime\r\nFROM            Affiliate AS Affi RIGHT OUTER JOIN\r\n                         Customer AS cust ON Affi.AffiliateID = cust.AffiliateID RIGHT OUTER JOIN\r\n                         Licenses AS lic LEFT OUTER JOIN\r\n                         festOrder ON lic.OrderID = festOrder.OrderID LEFT OUTER JOIN\r\n                         FestProducts AS prod ON lic.ProductID = prod.ProductID ON cust.CustomerID = lic.CustomerID\r\nWHERE        (cust.Email = ? OR\r\n                         cust.OtherOrganizationEmail = ?) AND (lic.IsBlocked = 0)\r\nORDER BY lic.LicenseID DESC";
      this._commandCollection[3].CommandType = CommandType.Text;
      this._commandCollection[3].Parameters.Add(new OleDbParameter("Email", OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, "Email", DataRowVersion.Current, false, (object) null));
      this._commandCollection[4] = new OleDbCommand();
      this._commandCollection[4].Connection = this.Connection;
      this._commandCollection[4].CommandText = "SELECT        lic.LicenseID, lic.ActivationKey, lic.ProductID, lic.CustomerID, lic.CustomerOrganizationID, prod.Title AS ProductTitle, cust.OrganizationName AS CustomerName, \r\n                         lic.ProductVersion, lic.InitialVersion, lic.LicenseType AS LicenseTypeValue, \r\n                         CASE WHEN lic.LicenseType = 0 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 0) WHEN lic.LicenseType = 1 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 1) \r\n                         WHEN lic.LicenseType = 2 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 2) WHEN lic.LicenseType = 3 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 3) END AS LicenseTypeName, \r\n                         cust.OrganizationName AS Licensee, lic.LicensedPlatform, lic.IsServerLicense, lic.IsTimeLimited, lic.EvaluationDays, lic.ExpiryDate, lic.IsLockedByMachineCode, lic.IsFrozen, \r\n                         lic.LockedByMachine, lic.ActivationType, lic.MaxActivationCount, lic.UsedActivations, lic.SupportUntil, prod.CompileDate, prod.Release, cust.OfflinePhone, lic.OfflineActivation, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Email ELSE cust.OtherOrganizationEmail END AS CustomerEmail, CASE WHEN lic.CustomerOrganizationID IS NOT NULL \r\n                         THEN cust.Phone ELSE cust.OtherOrganizationPhone END AS CustomerPhone, CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Mobile \r\n                         ELSE cust.OtherOrganizationMobile END AS CustomerMobile, cust.AffiliateID AS AffiliateID, \r\n                         (SELECT        Affiliate.Name\r\n                               FROM            Affiliate INNER JOIN\r\n                                                         Customer ON Affiliate.AffiliateID = Customer.AffiliateID INNER JOIN\r\n                                                         Licenses ON Customer.CustomerID = Licenses.CustomerID\r\n                               WHERE        (Customer.AffiliateID = cust.AffiliateID) AND (Licenses.CustomerID = lic.CustomerID)) AS AffiliateName, lic.SubscriptionType, prod.AdditionalProducts, \r\n                         lic.RenewLicenseID, cust.BackupCompanyName, cust.BackupCustomerName, cust.BackupCustomerEmail, cust.BackupCustomerPhone, cust.BackupCustomerMobile, cust.BackupCustomerAddress, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.City ELSE cust.OtherOrganizationCity END AS CustomerCity,\r\n                             (SELECT        [Value]\r\n                               FROM            SettingsConfig WHERE StoreNumericValue=1) AS CustomerCountry, cust.SubscEmailFlag, lic.IsBlocked, lic.IsForVirtualMachine, \r\n                         lic.AllowRemoteAccess, lic.OrderID, lic.ExtendedSupport, festOrder.OrderDate, cust.City + ', ' + cust.Country AS RegistrationPlatform, cust.Country AS RegistrationCountry\r\nFROM            Affiliate AS Affi RIGHT OUTER JOIN\r\n                         Customer AS cust ON Affi.AffiliateID = cust.AffiliateID RIGHT OUTER JOIN\r\n                         Licenses AS lic LEFT OUTER JOIN\r\n                         festOrder ON lic.OrderID = festOrder.OrderID LEFT OUTER JOIN\r\n                         FestProducts AS prod ON lic.ProductID = prod.ProductID ON cust.CustomerID = lic.CustomerID\r\nWHERE        (prod.Title IN (?)) AND (lic.IsBlocked = 0)\r\nORDER BY lic.LicenseID DESC";
      this._commandCollection[4].CommandType = CommandType.StoredProcedure;
      this._commandCollection[4].Parameters.Add(new OleDbParameter("RETURN_VALUE", OleDbType.Integer, int.MaxValue, ParameterDirection.ReturnValue, 10, 255, (string) null, DataRowVersion.Current, false, (object) null));
      this._commandCollection[4].Parameters.Add(new OleDbParameter("@FeatureList", OleDbType.VarWChar, 1073741823, ParameterDirection.Input, 255, 255, (string) null, DataRowVersion.Current, false, (object) null));
      this._commandCollection[5] = new OleDbCommand();
      this._commandCollection[5].Connection = this.Connection;
      this._commandCollection[5].CommandText = "SELECT        lic.LicenseID, lic.ActivationKey, lic.ProductID, lic.CustomerID, lic.CustomerOrganizationID, prod.Title AS ProductTitle, cust.OrganizationName AS CustomerName, \r\n                         lic.ProductVersion, lic.InitialVersion, lic.LicenseType AS LicenseTypeValue, \r\n                         CASE WHEN lic.LicenseType = 0 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 0) WHEN lic.LicenseType = 1 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 1) \r\n                         WHEN lic.LicenseType = 2 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 2) WHEN lic.LicenseType = 3 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 3) END AS LicenseTypeName, \r\n                         cust.OrganizationName AS Licensee, lic.LicensedPlatform, lic.IsServerLicense, lic.IsTimeLimited, lic.EvaluationDays, lic.ExpiryDate, lic.IsLockedByMachineCode, lic.IsFrozen, \r\n                         lic.LockedByMachine, lic.ActivationType, lic.MaxActivationCount, lic.UsedActivations, lic.SupportUntil, prod.CompileDate, prod.Release, cust.OfflinePhone, lic.OfflineActivation, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Email ELSE cust.OtherOrganizationEmail END AS CustomerEmail, CASE WHEN lic.CustomerOrganizationID IS NOT NULL \r\n                         THEN cust.Phone ELSE cust.OtherOrganizationPhone END AS CustomerPhone, CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Mobile \r\n                         ELSE cust.OtherOrganizationMobile END AS CustomerMobile, cust.AffiliateID AS AffiliateID, \r\n                         (SELECT        Affiliate.Name\r\n                               FROM            Affiliate INNER JOIN\r\n                                                         Customer ON Affiliate.AffiliateID = Customer.AffiliateID INNER JOIN\r\n                                                         Licenses ON Customer.CustomerID = Licenses.CustomerID\r\n                               WHERE        (Customer.AffiliateID = cust.AffiliateID) AND (Licenses.CustomerID = lic.CustomerID)) AS AffiliateName, lic.SubscriptionType, prod.AdditionalProducts, \r\n                         lic.RenewLicenseID, cust.BackupCompanyName, cust.BackupCustomerName, cust.BackupCustomerEmail, cust.BackupCustomerPhone, cust.BackupCustomerMobile, cust.BackupCustomerAddress, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.City ELSE cust.OtherOrganizationCity END AS CustomerCity,\r\n                             (SELECT        [Value]\r\n                               FROM            SettingsConfig WHERE StoreNumericValue=1) AS CustomerCountry, cust.SubscEmailFlag, lic.IsBlocked, lic.IsForVirtualMachine, \r\n                         lic.AllowRemoteAccess, lic.OrderID, lic.ExtendedSupport, festOrder.OrderDate, cust.City + ', ' + cust.Country AS RegistrationPlatform, cust.Country AS RegistrationCountry\r\nFROM            Affiliate AS Affi RIGHT OUTER JOIN\r\n                         Customer AS cust ON Affi.AffiliateID = cust.AffiliateID RIGHT OUTER JOIN\r\n                         Licenses AS lic LEFT OUTER JOIN\r\n                         festOrder ON lic.OrderID = festOrder.OrderID LEFT OUTER JOIN\r\n                         FestProducts AS prod ON lic.ProductID = prod.ProductID ON cust.CustomerID = lic.CustomerID WHERE 0=1";
      this._commandCollection[5].CommandType = CommandType.Text;
      this._commandCollection[6] = new OleDbCommand();
      this._commandCollection[6].Connection = this.Connection;
      this._commandCollection[6].CommandText = "DECLARE @TradeLicCount int\r\nDECLARE @TotalLicCount int\r\nSET @TradeLicCount = (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11 AND LicenseType IN(2,3) AND ExpiryDate >= [dbo].[SQLUnixSecondsToDateTime](@LicenseExpCriteria))\r\nSET @TotalLicCount = (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11 AND ExpiryDate >= [dbo].[SQLUnixSecondsToDateTime](@LicenseExpCriteria))\r\nPrint @TradeLicCount\r\nPrint @TotalLicCount\r\n------------------\r\nSELECT  CASE WHEN (@TradeLicCount >= 10 AND @TotalLicCount >= 950)\r\n                   THEN (SELECT COUNT(*) count_of\r\nFROM    Licenses AS Lic\r\nWHERE   (DATEADD(ss, CAST(Lic.ExpiryDate AS bigint), '19700101') >= CONVERT(VARCHAR(10), GETDATE(), 111))\r\n        AND (DATEDIFF(ss, '19700101', Lic.ExpiryDate) != 0)\r\n        AND (lic.ProductID = 1003)\r\n        AND lic.CustomerOrganizationID IN (2048,1024) \r\n        AND CustomerID = 11\r\n)\r\n                   WHEN (@TradeLicCount >= 10 AND @TotalLicCount <= 950)\r\n                   THEN (\r\nSELECT  count(LicenseID) \r\nFROM    Licenses\r\nWHERE   CustomerID = 11\r\n        AND LicenseType IN(2,3)\r\n        AND ExpiryDate >= @LicenseExpCriteria\r\n)\r\n                   WHEN (@TradeLicCount >= 10 AND @TotalLicCount <= 950)\r\n                   THEN (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11 AND ExpiryDate >= @LicenseExpCriteria)\r\n                   ELSE (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11 AND ExpiryDate >= @LicenseExpCriteria)\r\n              END";
      this._commandCollection[6].CommandType = CommandType.Text;
      this._commandCollection[6].Parameters.Add(new OleDbParameter("@LicenseExpCriteria", OleDbType.Date, 8, ParameterDirection.Input, 0, 0, "", DataRowVersion.Current, false, (object) null));
      this._commandCollection[7] = new OleDbCommand();
      this._commandCollection[7].Connection = this.Connection;
      this._commandCollection[7].CommandText = "SELECT        lic.LicenseID, lic.ActivationKey, lic.ProductID, lic.CustomerID, lic.CustomerOrganizationID, prod.Title AS ProductTitle, cust.OrganizationName AS CustomerName, \r\n                         lic.ProductVersion, lic.InitialVersion, lic.LicenseType AS LicenseTypeValue, \r\n                         CASE WHEN lic.LicenseType = 0 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 0) WHEN lic.LicenseType = 1 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 1) \r\n                         WHEN lic.LicenseType = 2 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 2) WHEN lic.LicenseType = 3 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 3) END AS LicenseTypeName, \r\n                         cust.OrganizationName AS Licensee, lic.LicensedPlatform, lic.IsServerLicense, lic.IsTimeLimited, lic.EvaluationDays, lic.ExpiryDate, lic.IsLockedByMachineCode, lic.IsFrozen, \r\n                         lic.LockedByMachine, lic.ActivationType, lic.MaxActivationCount, lic.UsedActivations, lic.SupportUntil, prod.CompileDate, prod.Release, cust.OfflinePhone, lic.OfflineActivation, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Email ELSE cust.OtherOrganizationEmail END AS CustomerEmail, CASE WHEN lic.CustomerOrganizationID IS NOT NULL \r\n                         THEN cust.Phone ELSE cust.OtherOrganizationPhone END AS CustomerPhone, CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Mobile \r\n                         ELSE cust.OtherOrganizationMobile END AS CustomerMobile, cust.AffiliateID AS AffiliateID, \r\n                         (SELECT        Affiliate.Name\r\n                               FROM            Affiliate INNER JOIN\r\n                                                         Customer ON Affiliate.AffiliateID = Customer.AffiliateID INNER JOIN\r\n                                                         Licenses ON Customer.CustomerID = Licenses.CustomerID\r\n                               WHERE        (Customer.AffiliateID = cust.AffiliateID) AND (Licenses.CustomerID = lic.CustomerID)) AS AffiliateName, lic.SubscriptionType, prod.AdditionalProducts, \r\n                         lic.RenewLicenseID, cust.BackupCompanyName, cust.BackupCustomerName, cust.BackupCustomerEmail, cust.BackupCustomerPhone, cust.BackupCustomerMobile, cust.BackupCustomerAddress, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.City ELSE cust.OtherOrganizationCity END AS CustomerCity,\r\n                             (SELECT        [Value]\r\n                               FROM            SettingsConfig WHERE StoreNumericValue=1) AS LicenseInfoCountry, cust.SubscEmailFlag, lic.IsBlocked, lic.IsForVirtualMachine, lic.AllowRemoteAccess, \r\n                         lic.OrderID, lic.ExtendedSupport, festOrder.OrderDate, cust.City + ', ' + cust.Country AS RegistrationPlatform, cust.Country AS RegistrationCountry\r\nFROM            Affiliate AS Affi RIGHT OUTER JOIN\r\n                         Customer AS cust ON Affi.AffiliateID = cust.AffiliateID RIGHT OUTER JOIN\r\n                         Licenses AS lic LEFT OUTER JOIN\r\n                         festOrder ON lic.OrderID = festOrder.OrderID LEFT OUTER JOIN\r\n                         FestProducts AS prod ON lic.ProductID = prod.ProductID ON cust.CustomerID = lic.CustomerID\r\nWHERE        (lic.ActivationKey = ?)";
      this._commandCollection[7].CommandType = CommandType.Text;
      this._commandCollection[7].Parameters.Add(new OleDbParameter("ActivationKey", OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, "ActivationKey", DataRowVersion.Current, false, (object) null));
      this._commandCollection[8] = new OleDbCommand();
      this._commandCollection[8].Connection = this.Connection;
      this._commandCollection[8].CommandText = "SELECT        lic.LicenseID, lic.ActivationKey, lic.ProductID, lic.CustomerID, lic.CustomerOrganizationID, prod.Title AS ProductTitle, cust.OrganizationName AS CustomerName, \r\n                         lic.ProductVersion, lic.InitialVersion, lic.LicenseType AS LicenseTypeValue, \r\n                         CASE WHEN lic.LicenseType = 0 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 0) WHEN lic.LicenseType = 1 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 1) \r\n                         WHEN lic.LicenseType = 2 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 2) WHEN lic.LicenseType = 3 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 3) END AS LicenseTypeName, \r\n                         cust.OrganizationName AS Licensee, lic.LicensedPlatform, lic.IsServerLicense, lic.IsTimeLimited, lic.EvaluationDays, lic.ExpiryDate, lic.IsLockedByMachineCode, lic.IsFrozen, \r\n                         lic.LockedByMachine, lic.ActivationType, lic.MaxActivationCount, lic.UsedActivations, lic.SupportUntil, prod.CompileDate, prod.Release, cust.OfflinePhone, lic.OfflineActivation, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Email ELSE cust.OtherOrganizationEmail END AS CustomerEmail, CASE WHEN lic.CustomerOrganizationID IS NOT NULL \r\n                         THEN cust.Phone ELSE cust.OtherOrganizationPhone END AS CustomerPhone, CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Mobile \r\n                         ELSE cust.OtherOrganizationMobile END AS CustomerMobile, cust.AffiliateID AS AffiliateID, \r\n                         (SELECT        Affiliate.Name\r\n                               FROM            Affiliate INNER JOIN\r\n                                                         Customer ON Affiliate.AffiliateID = Customer.AffiliateID INNER JOIN\r\n                                                         Licenses ON Customer.CustomerID = Licenses.CustomerID\r\n                               WHERE        (Customer.AffiliateID = cust.AffiliateID) AND (Licenses.CustomerID = lic.CustomerID)) AS AffiliateName, lic.SubscriptionType, prod.AdditionalProducts, \r\n                         lic.RenewLicenseID, cust.BackupCompanyName, cust.BackupCustomerName, cust.BackupCustomerEmail, cust.BackupCustomerPhone, cust.BackupCustomerMobile, cust.BackupCustomerAddress, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.City ELSE cust.OtherOrganizationCity END AS CustomerCity,\r\n                             (SELECT        [Value]\r\n                               FROM            SettingsConfig WHERE StoreNumericValue=1) AS CustomerCountry, cust.SubscEmailFlag, lic.IsBlocked,lic.IsForVirtualMachine, lic.AllowRemoteAccess, \r\n                         lic.OrderID, lic.ExtendedSupport, festOrder.OrderDate, cust.City + ', ' + cust.Country AS RegistrationPlatform, cust.Country AS RegistrationCountry\r\nFROM            Affiliate AS Affi RIGHT OUTER JOIN\r\n                         Customer AS cust ON Affi.AffiliateID = cust.AffiliateID RIGHT OUTER JOIN\r\n                         Licenses AS lic LEFT OUTER JOIN\r\n                         festOrder ON lic.OrderID = festOrder.OrderID LEFT OUTER JOIN\r\n                         FestProducts AS prod ON lic.ProductID = prod.ProductID ON cust.CustomerID = lic.CustomerID\r\nWHERE        (lic.CustomerID = ISNULL(?, lic.CustomerID))";
      this._commandCollection[8].CommandType = CommandType.Text;
      this._commandCollection[8].Parameters.Add(new OleDbParameter("CustomerID", OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, "CustomerID", DataRowVersion.Current, false, (object) null));
      this._commandCollection[9] = new OleDbCommand();
      this._commandCollection[9].Connection = this.Connection;
      this._commandCollection[9].CommandText = "SELECT        lic.LicenseID, lic.ActivationKey, lic.ProductID, lic.CustomerID, lic.CustomerOrganizationID, prod.Title AS ProductTitle, cust.OrganizationName AS CustomerName, \r\n                         lic.ProductVersion, lic.InitialVersion, lic.LicenseType AS LicenseTypeValue, \r\n                         CASE WHEN lic.LicenseType = 0 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 0) WHEN lic.LicenseType = 1 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 1) \r\n                         WHEN lic.LicenseType = 2 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 2) WHEN lic.LicenseType = 3 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 3) END AS LicenseTypeName, \r\n                         cust.OrganizationName AS Licensee, lic.LicensedPlatform, lic.IsServerLicense, lic.IsTimeLimited, lic.EvaluationDays, lic.ExpiryDate, lic.IsLockedByMachineCode, lic.IsFrozen, \r\n                         lic.LockedByMachine, lic.ActivationType, lic.MaxActivationCount, lic.UsedActivations, lic.SupportUntil, prod.CompileDate, prod.Release, cust.OfflinePhone, lic.OfflineActivation, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Email ELSE cust.OtherOrganizationEmail END AS CustomerEmail, CASE WHEN lic.CustomerOrganizationID IS NOT NULL \r\n                         THEN cust.Phone ELSE cust.OtherOrganizationPhone END AS CustomerPhone, CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Mobile \r\n                         ELSE cust.OtherOrganizationMobile END AS CustomerMobile, cust.AffiliateID AS AffiliateID,\r\n                         (SELECT        Affiliate.Name\r\n                               FROM            Affiliate INNER JOIN\r\n                                                         Customer ON Affiliate.AffiliateID = Customer.AffiliateID INNER JOIN\r\n                                                         Licenses ON Customer.CustomerID = Licenses.CustomerID\r\n                               WHERE        (Customer.AffiliateID = cust.AffiliateID) AND (Licenses.CustomerID = lic.CustomerID)) AS AffiliateName, lic.SubscriptionType, prod.AdditionalProducts, \r\n                         lic.RenewLicenseID, cust.BackupCompanyName, cust.BackupCustomerName, cust.BackupCustomerEmail, cust.BackupCustomerPhone, cust.BackupCustomerMobile, cust.BackupCustomerAddress, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.City ELSE cust.OtherOrganizationCity END AS CustomerCity,\r\n                             (SELECT        [Value]\r\n                               FROM            SettingsConfig WHERE StoreNumericValue=1) AS LicenseInfoCountry, cust.SubscEmailFlag, lic.IsBlocked, lic.IsForVirtualMachine, lic.AllowRemoteAccess, \r\n                         lic.OrderID, lic.ExtendedSupport, festOrder.OrderDate, cust.City + ', ' + cust.Country AS RegistrationPlatform, cust.Country AS RegistrationCountry\r\nFROM            Affiliate AS Affi RIGHT OUTER JOIN\r\n                         Customer AS cust ON Affi.AffiliateID = cust.AffiliateID RIGHT OUTER JOIN\r\n                         Licenses AS lic LEFT OUTER JOIN\r\n                         festOrder ON lic.OrderID = festOrder.OrderID LEFT OUTER JOIN\r\n                         FestProducts AS prod ON lic.ProductID = prod.ProductID ON cust.CustomerID = lic.CustomerID\r\nWHERE        (lic.CustomerID = ISNULL(?, lic.CustomerID)) AND (lic.CustomerOrganizationID = ISNULL(?, \r\n                         lic.CustomerOrganizationID))";
      this._commandCollection[9].CommandType = CommandType.Text;
      this._commandCollection[9].Parameters.Add(new OleDbParameter("CustomerID", OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, "CustomerID", DataRowVersion.Current, false, (object) null));
      this._commandCollection[9].Parameters.Add(new OleDbParameter("OrganizationID", OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, "OrganizationID", DataRowVersion.Current, false, (object) null));
      this._commandCollection[10] = new OleDbCommand();
      this._commandCollection[10].Connection = this.Connection;
      this._commandCollection[10].CommandText = "DECLARE @TradeLicCount int\r\nDECLARE @TotalLicCount int\r\nSET @TradeLicCount = (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11 AND LicenseType IN(2,3) AND ExpiryDate >= [dbo].[SQLUnixSecondsToDateTime](@LicenseExpCriteria))\r\nSET @TotalLicCount = (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11 AND ExpiryDate >= [dbo].[SQLUnixSecondsToDateTime](@LicenseExpCriteria))\r\nPrint @TradeLicCount\r\nPrint @TotalLicCount\r\n------------------\r\nSELECT  CASE WHEN (@TradeLicCount >= 10 AND @TotalLicCount >= 950)\r\n                   THEN (SELECT COUNT(*) count_of\r\nFROM    Licenses AS Lic\r\nWHERE   (DATEADD(ss, CAST(Lic.ExpiryDate AS bigint), '19700101') >= CONVERT(VARCHAR(10), \r\n        DATEADD(day, -1, ?), 111))\r\n        AND (DATEADD(ss, CAST(Lic.ExpiryDate AS bigint), '19700101') <= CONVERT(VARCHAR(10),\r\n                     ?, \r\n                     111))\r\n        AND (DATEDIFF(ss, '19700101', Lic.ExpiryDate) != 0)\r\n        AND CustomerID = 11\r\n        AND Lic.IsTimeLimited = 1\r\n)\r\n                   WHEN (@TradeLicCount >= 10 AND @TotalLicCount <= 950)\r\n                   THEN (SELECT COUNT(*) count_of\r\nFROM    Licenses AS Lic\r\nWHERE   (DATEADD(ss, CAST(Lic.ExpiryDate AS bigint), '19700101') >= CONVERT(VARCHAR(10), \r\n        DATEADD(day, -1, ?), 111))\r\n        AND (DATEADD(ss, CAST(Lic.ExpiryDate AS bigint), '19700101') <= CONVERT(VARCHAR(10),\r\n                     ?, \r\n                     111))\r\n        AND (DATEDIFF(ss, '19700101', Lic.ExpiryDate) != 0)\r\n        AND CustomerID = 11\r\n        AND Lic.IsTimeLimited = 1\r\n) \r\n                   WHEN (@TradeLicCount >= 10 AND @TotalLicCount <= 950)\r\n                   THEN (\r\nSELECT COUNT(*) count_of\r\nFROM    Licenses AS Lic\r\nWHERE   (DATEADD(ss, CAST(Lic.ExpiryDate AS bigint), '19700101') >= CONVERT(VARCHAR(10), \r\n        DATEADD(day, -1, ?), 111))\r\n        AND (DATEADD(ss, CAST(Lic.ExpiryDate AS bigint), '19700101') <= CONVERT(VARCHAR(10),\r\n                     ?, \r\n                     111))\r\n        AND (DATEDIFF(ss, '19700101', Lic.ExpiryDate) != 0)\r\n        AND CustomerID = 11\r\n        AND Lic.IsTimeLimited = 1)\r\n                   ELSE (SELECT COUNT(*) count_of\r\nFROM    Licenses AS Lic\r\nWHERE   (DATEADD(ss, CAST(Lic.ExpiryDate AS bigint), '19700101') >= CONVERT(VARCHAR(10), \r\n        DATEADD(day, -1, ?), 111))\r\n        AND (DATEADD(ss, CAST(Lic.ExpiryDate AS bigint), '19700101') <= CONVERT(VARCHAR(10),\r\n                     ?, \r\n                     111))\r\n        AND (DATEDIFF(ss, '19700101', Lic.ExpiryDate) != 0)\r\n        AND CustomerID = 11\r\n        AND Lic.IsTimeLimited = 1)\r\n              END";
      this._commandCollection[10].CommandType = CommandType.Text;
      this._commandCollection[10].Parameters.Add(new OleDbParameter("@Fromdate", OleDbType.Date, 8, ParameterDirection.Input, 0, 0, "Fromdate", DataRowVersion.Current, false, (object) null));
      this._commandCollection[10].Parameters.Add(new OleDbParameter("@Todate", OleDbType.Date, 8, ParameterDirection.Input, 0, 0, "Fromdate", DataRowVersion.Current, false, (object) null));
      this._commandCollection[11] = new OleDbCommand();
      this._commandCollection[11].Connection = this.Connection;
      this._commandCollection[11].CommandText = "DECLARE @TradeLicCount int\r\nDECLARE @TotalLicCount int\r\nSET @TradeLicCount = (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11 AND LicenseType IN(2,3))\r\nSET @TotalLicCount = (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11)\r\nPrint @TradeLicCount\r\nPrint @TotalLicCount\r\n------------------\r\nSELECT  CASE WHEN (@TradeLicCount >= 10 AND @TotalLicCount >= 950)\r\n             THEN (SELECT COUNT(*) count_of\r\nFROM Licenses AS Lic\r\nWHERE (DATEDIFF(ss, '19700101', Lic.ExpiryDate) = 0)\r\n      AND (Lic.IsTimeLimited = 0)\r\n      AND (lic.ProductID = 1003)\r\n      AND lic.CustomerOrganizationID IN (2048,1024) \r\n      AND CustomerID = 11)\r\n             WHEN (@TradeLicCount >= 10 AND @TotalLicCount <= 950)\r\n             THEN (SELECT COUNT(*) count_of\r\nFROM Licenses AS Lic\r\nWHERE (DATEDIFF(ss, '19700101', Lic.ExpiryDate) = 0)\r\n      AND (Lic.IsTimeLimited = 0)\r\n      AND CustomerID = 11)\r\n              WHEN (@TradeLicCount >= 10 AND @TotalLicCount <= 950)\r\n              THEN (SELECT COUNT(*) count_of\r\nFROM Licenses AS Lic\r\nWHERE (DATEDIFF(ss, '19700101', Lic.ExpiryDate) = 0)\r\n      AND (Lic.IsTimeLimited = 0)\r\n      AND CustomerID = 11)\r\n              ELSE(SELECT COUNT(*) count_of\r\nFROM Licenses AS Lic\r\nWHERE (DATEDIFF(ss, '19700101', Lic.ExpiryDate) = 0)\r\n      AND (Lic.IsTimeLimited = 0)\r\n      AND CustomerID = 11)\r\n      END";
      this._commandCollection[11].CommandType = CommandType.Text;
      this._commandCollection[11].Parameters.Add(new OleDbParameter("OrderDate", OleDbType.Date, 0, ParameterDirection.Input, 0, 0, "OrderDate", DataRowVersion.Current, false, (object) null));
      this._commandCollection[12] = new OleDbCommand();
      this._commandCollection[12].Connection = this.Connection;
      this._commandCollection[12].CommandText = "SELECT        lic.LicenseID, lic.ActivationKey, lic.ProductID, lic.CustomerID, lic.CustomerOrganizationID, prod.Title AS ProductTitle, cust.OrganizationName AS CustomerName, \r\n                         lic.ProductVersion, lic.InitialVersion, lic.LicenseType AS LicenseTypeValue, \r\n                         CASE WHEN lic.LicenseType = 0 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 0) WHEN lic.LicenseType = 1 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 1) \r\n                         WHEN lic.LicenseType = 2 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 2) WHEN lic.LicenseType = 3 THEN (SELECT Name FROM LicenseType WHERE LicenseTypeValue = 3) END AS LicenseTypeName, \r\n                         cust.OrganizationName AS Licensee, lic.LicensedPlatform, lic.IsServerLicense, lic.IsTimeLimited, lic.EvaluationDays, lic.ExpiryDate, lic.IsLockedByMachineCode, lic.IsFrozen, \r\n                         lic.LockedByMachine, lic.ActivationType, lic.MaxActivationCount, lic.UsedActivations, lic.SupportUntil, prod.CompileDate, prod.Release, cust.OfflinePhone, lic.OfflineActivation, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Email ELSE cust.OtherOrganizationEmail END AS CustomerEmail, CASE WHEN lic.CustomerOrganizationID IS NOT NULL \r\n                         THEN cust.Phone ELSE cust.OtherOrganizationPhone END AS CustomerPhone, CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.Mobile \r\n                         ELSE cust.OtherOrganizationMobile END AS CustomerMobile, cust.AffiliateID AS AffiliateID, \r\n                         (SELECT        Affiliate.Name\r\n                               FROM            Affiliate INNER JOIN\r\n                                                         Customer ON Affiliate.AffiliateID = Customer.AffiliateID INNER JOIN\r\n                                                         Licenses ON Customer.CustomerID = Licenses.CustomerID\r\n                               WHERE        (Customer.AffiliateID = cust.AffiliateID) AND (Licenses.CustomerID = lic.CustomerID)) AS AffiliateName, lic.SubscriptionType, prod.AdditionalProducts, \r\n                         lic.RenewLicenseID, cust.BackupCompanyName, cust.BackupCustomerName, cust.BackupCustomerEmail, cust.BackupCustomerPhone, cust.BackupCustomerMobile, cust.BackupCustomerAddress, \r\n                         CASE WHEN lic.CustomerOrganizationID IS NOT NULL THEN cust.City ELSE cust.OtherOrganizationCity END AS CustomerCity,\r\n                             (SELECT        [Value]\r\n                               FROM            SettingsConfig WHERE StoreNumericValue=1) AS CustomerCountry, cust.SubscEmailFlag, lic.IsBlocked, lic.IsForVirtualMachine, lic.AllowRemoteAccess, \r\n                         lic.OrderID, lic.ExtendedSupport, festOrder.OrderDate, cust.City + ', ' + cust.Country AS RegistrationPlatform, cust.Country AS RegistrationCountry\r\nFROM            Affiliate AS Affi RIGHT OUTER JOIN\r\n                         Customer AS cust ON Affi.AffiliateID = cust.AffiliateID RIGHT OUTER JOIN\r\n                         Licenses AS lic LEFT OUTER JOIN\r\n                         festOrder ON lic.OrderID = festOrder.OrderID LEFT OUTER JOIN\r\n                         FestProducts AS prod ON lic.ProductID = prod.ProductID ON cust.CustomerID = lic.CustomerID\r\nWHERE  (lic.OrderDate >= ISNULL(?, lic.OrderDate))\r\nORDER BY lic.LicenseID DESC";
      this._commandCollection[12].CommandType = CommandType.StoredProcedure;
      this._commandCollection[12].Parameters.Add(new OleDbParameter("RETURN_VALUE", OleDbType.Integer, int.MaxValue, ParameterDirection.ReturnValue, 10, 255, (string) null, DataRowVersion.Current, false, (object) null));
      this._commandCollection[12].Parameters.Add(new OleDbParameter("@TopValue", OleDbType.Integer, int.MaxValue, ParameterDirection.Input, 10, 255, (string) null, DataRowVersion.Current, false, (object) null));
      this._commandCollection[12].Parameters.Add(new OleDbParameter("@CustomerID", OleDbType.Integer, int.MaxValue, ParameterDirection.Input, 10, 255, (string) null, DataRowVersion.Current, false, (object) null));
      this._commandCollection[12].Parameters.Add(new OleDbParameter("@OrganizationID", OleDbType.Integer, int.MaxValue, ParameterDirection.Input, 10, 255, (string) null, DataRowVersion.Current, false, (object) null));
      this._commandCollection[13] = new OleDbCommand();
      this._commandCollection[13].Connection = this.Connection;
      this._commandCollection[13].CommandText = "DECLARE @TradeLicCount int\r\nDECLARE @TotalLicCount int\r\nSET @TradeLicCount = (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11 AND LicenseType IN(2,3))\r\nSET @TotalLicCount = (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11)\r\nPrint @TradeLicCount\r\nPrint @TotalLicCount \r\n------------------\r\nSELECT  CASE WHEN (@TradeLicCount >= 10 AND @TotalLicCount >= 950)\r\n             THEN (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11 AND LicenseType IN(2,3))\r\n             WHEN (@TradeLicCount >= 10 AND @TotalLicCount <= 950)\r\n             THEN (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11 AND LicenseType IN(2,3))\r\n             WHEN (@TradeLicCount >= 10 AND @TotalLicCount <= 950)\r\n             THEN (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11 AND LicenseType IN(2,3))\r\n             ELSE (SELECT count(LicenseID) FROM Licenses WHERE CustomerID = 11)\r\n        END";
      this._commandCollection[13].CommandType = CommandType.Text;
      this._commandCollection[14] = new OleDbCommand();
      this._commandCollection[14].Connection = this.Connection;
      this._commandCollection[14].CommandText = "SELECT        topLicenses=Count(*)\r\n                               FROM            Licenses       INNER JOIN\r\n                         Customer ON Licenses.CustomerID = Customer.CustomerID\r\n         where          (Customer.AffiliateID = ? AND Customer.CustomerID != 11)";
      this._commandCollection[14].CommandType = CommandType.Text;
      this._commandCollection[14].Parameters.Add(new OleDbParameter("@AffiliateID", OleDbType.VarWChar, 32, ParameterDirection.Input, 0, 0, "AffiliateID", DataRowVersion.Current, false, (object) null));
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Fill, true)]
    public virtual int Fill(LicenseInfoDs.qryLicenseInfoDataTable dataTable)
    {
      this.Adapter.SelectCommand = this.CommandCollection[0];
      if (this.ClearBeforeFill)
        dataTable.Clear();
      return this.Adapter.Fill((DataTable) dataTable);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Select, true)]
    public virtual LicenseInfoDs.qryLicenseInfoDataTable GetData()
    {
      this.Adapter.SelectCommand = this.CommandCollection[0];
      LicenseInfoDs.qryLicenseInfoDataTable dataTable = new LicenseInfoDs.qryLicenseInfoDataTable();
      int num = (int) this.Adapter.Fill((DataTable) dataTable);
      return dataTable;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Fill, false)]
    public virtual int FillByAffiliateID(LicenseInfoDs.qryLicenseInfoDataTable dataTable, string AffiliateName)
    {
      this.Adapter.SelectCommand = this.CommandCollection[2];
      if (AffiliateName == null)
        this.Adapter.SelectCommand.Parameters[0].Value = (object) DBNull.Value;
      else
        this.Adapter.SelectCommand.Parameters[0].Value = (object) AffiliateName;
      if (this.ClearBeforeFill)
        dataTable.Clear();
      return this.Adapter.Fill((DataTable) dataTable);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Select, false)]
    public virtual LicenseInfoDs.qryLicenseInfoDataTable GetDataByAffiliateID(string AffiliateName)
    {
      this.Adapter.SelectCommand = this.CommandCollection[2];
      if (AffiliateName == null)
        this.Adapter.SelectCommand.Parameters[0].Value = (object) DBNull.Value;
      else
        this.Adapter.SelectCommand.Parameters[0].Value = (object) AffiliateName;
      LicenseInfoDs.qryLicenseInfoDataTable dataTable = new LicenseInfoDs.qryLicenseInfoDataTable();
      int num = (int) this.Adapter.Fill((DataTable) dataTable);
      return dataTable;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Fill, false)]
    public virtual int FillByEmail(LicenseInfoDs.qryLicenseInfoDataTable dataTable, string Email)
    {
      this.Adapter.SelectCommand = this.CommandCollection[3];
      if (Email == null)
        this.Adapter.SelectCommand.Parameters[0].Value = (object) DBNull.Value;
      else
        this.Adapter.SelectCommand.Parameters[0].Value = (object) Email;
      if (this.ClearBeforeFill)
        dataTable.Clear();
      return this.Adapter.Fill((DataTable) dataTable);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Select, false)]
    public virtual LicenseInfoDs.qryLicenseInfoDataTable GetDataByEmail(string Email)
    {
      this.Adapter.SelectCommand = this.CommandCollection[3];
      if (Email == null)
        this.Adapter.SelectCommand.Parameters[0].Value = (object) DBNull.Value;
      else
        this.Adapter.SelectCommand.Parameters[0].Value = (object) Email;
      LicenseInfoDs.qryLicenseInfoDataTable dataTable = new LicenseInfoDs.qryLicenseInfoDataTable();
      int num = (int) this.Adapter.Fill((DataTable) dataTable);
      return dataTable;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Fill, false)]
    public virtual int FillDataByFeatures(LicenseInfoDs.qryLicenseInfoDataTable dataTable, string FeatureList)
    {
      this.Adapter.SelectCommand = this.CommandCollection[4];
      if (FeatureList == null)
        this.Adapter.SelectCommand.Parameters[1].Value = (object) DBNull.Value;
      else
        this.Adapter.SelectCommand.Parameters[1].Value = (object) FeatureList;
      if (this.ClearBeforeFill)
        dataTable.Clear();
      return this.Adapter.Fill((DataTable) dataTable);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Select, false)]
    public virtual LicenseInfoDs.qryLicenseInfoDataTable GetDataByFeatures(string FeatureList)
    {
      this.Adapter.SelectCommand = this.CommandCollection[4];
      if (FeatureList == null)
        this.Adapter.SelectCommand.Parameters[1].Value = (object) DBNull.Value;
      else
        this.Adapter.SelectCommand.Parameters[1].Value = (object) FeatureList;
      LicenseInfoDs.qryLicenseInfoDataTable dataTable = new LicenseInfoDs.qryLicenseInfoDataTable();
      int num = (int) this.Adapter.Fill((DataTable) dataTable);
      return dataTable;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Select, false)]
    public virtual LicenseInfoDs.qryLicenseInfoDataTable GetEmptyRow()
    {
      this.Adapter.SelectCommand = this.CommandCollection[5];
      LicenseInfoDs.qryLicenseInfoDataTable dataTable = new LicenseInfoDs.qryLicenseInfoDataTable();
      int num = (int) this.Adapter.Fill((DataTable) dataTable);
      return dataTable;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Select, false)]
    public virtual LicenseInfoDs.qryLicenseInfoDataTable GetLicenseInfo(
      string ActivationKey)
    {
      this.Adapter.SelectCommand = this.CommandCollection[7];
      if (ActivationKey == null)
        this.Adapter.SelectCommand.Parameters[0].Value = (object) DBNull.Value;
      else
        this.Adapter.SelectCommand.Parameters[0].Value = (object) ActivationKey;
      LicenseInfoDs.qryLicenseInfoDataTable dataTable = new LicenseInfoDs.qryLicenseInfoDataTable();
      int num = (int) this.Adapter.Fill((DataTable) dataTable);
      return dataTable;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Select, false)]
    public virtual LicenseInfoDs.qryLicenseInfoDataTable GetLicensesByCustomerID(
      int? CustomerID)
    {
      this.Adapter.SelectCommand = this.CommandCollection[8];
      if (CustomerID.HasValue)
        this.Adapter.SelectCommand.Parameters[0].Value = (object) (int) CustomerID.Value;
      else
        this.Adapter.SelectCommand.Parameters[0].Value = (object) DBNull.Value;
      LicenseInfoDs.qryLicenseInfoDataTable dataTable = new LicenseInfoDs.qryLicenseInfoDataTable();
      int num = (int) this.Adapter.Fill((DataTable) dataTable);
      return dataTable;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Select, false)]
    public virtual LicenseInfoDs.qryLicenseInfoDataTable GetLicensesByCustomerIDAndOrganization(
      int? CustomerID,
      int? OrganizationID)
    {
      this.Adapter.SelectCommand = this.CommandCollection[9];
      if (CustomerID.HasValue)
        this.Adapter.SelectCommand.Parameters[0].Value = (object) (int) CustomerID.Value;
      else
        this.Adapter.SelectCommand.Parameters[0].Value = (object) DBNull.Value;
      if (OrganizationID.HasValue)
        this.Adapter.SelectCommand.Parameters[1].Value = (object) (int) OrganizationID.Value;
      else
        this.Adapter.SelectCommand.Parameters[1].Value = (object) DBNull.Value;
      LicenseInfoDs.qryLicenseInfoDataTable dataTable = new LicenseInfoDs.qryLicenseInfoDataTable();
      int num = (int) this.Adapter.Fill((DataTable) dataTable);
      return dataTable;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Select, false)]
    public virtual LicenseInfoDs.qryLicenseInfoDataTable GetRecentOrders(
      DateTime? OrderDate)
    {
      this.Adapter.SelectCommand = this.CommandCollection[11];
      if (OrderDate.HasValue)
        this.Adapter.SelectCommand.Parameters[0].Value = (object) (DateTime) OrderDate.Value;
      else
        this.Adapter.SelectCommand.Parameters[0].Value = (object) DBNull.Value;
      LicenseInfoDs.qryLicenseInfoDataTable dataTable = new LicenseInfoDs.qryLicenseInfoDataTable();
      int num = (int) this.Adapter.Fill((DataTable) dataTable);
      return dataTable;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    [DataObjectMethod(DataObjectMethodType.Select, false)]
    public virtual LicenseInfoDs.qryLicenseInfoDataTable GetTopLicenses(
      int? TopValue,
      int? CustomerID,
      int? OrganizationID)
    {
      this.Adapter.SelectCommand = this.CommandCollection[12];
      if (TopValue.HasValue)
        this.Adapter.SelectCommand.Parameters[1].Value = (object) (int) TopValue.Value;
      else
        this.Adapter.SelectCommand.Parameters[1].Value = (object) DBNull.Value;
      if (CustomerID.HasValue)
        this.Adapter.SelectCommand.Parameters[2].Value = (object) (int) CustomerID.Value;
      else
        this.Adapter.SelectCommand.Parameters[2].Value = (object) DBNull.Value;
      if (OrganizationID.HasValue)
        this.Adapter.SelectCommand.Parameters[3].Value = (object) (int) OrganizationID.Value;
      else
        this.Adapter.SelectCommand.Parameters[3].Value = (object) DBNull.Value;
      LicenseInfoDs.qryLicenseInfoDataTable dataTable = new LicenseInfoDs.qryLicenseInfoDataTable();
      int num = (int) this.Adapter.Fill((DataTable) dataTable);
      return dataTable;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    public virtual int? CountOfPermanentLicensesWithExpiryCriteria()
    {
      OleDbCommand command = this.CommandCollection[1];
      ConnectionState state = command.Connection.State;
      if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
        command.Connection.Open();
      object obj;
      try
      {
        obj = command.ExecuteScalar();
      }
      finally
      {
        if (state == ConnectionState.Closed)
          command.Connection.Close();
      }
      if (obj != null && !object.ReferenceEquals(obj.GetType(), typeof (DBNull)))
        return new int?((int) obj);
      return new int?();
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    public virtual object GetLicenseByDateRangeMsAccess(DateTime? OrderDate)
    {
      OleDbCommand command = this.CommandCollection[6];
      if (OrderDate.HasValue)
        command.Parameters[0].Value = (object) (DateTime) OrderDate.Value;
      else
        command.Parameters[0].Value = (object) DBNull.Value;
      ConnectionState state = command.Connection.State;
      if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
        command.Connection.Open();
      object obj;
      try
      {
        obj = command.ExecuteScalar();
      }
      finally
      {
        if (state == ConnectionState.Closed)
          command.Connection.Close();
      }
      if (obj != null && !object.ReferenceEquals(obj.GetType(), typeof (DBNull)))
        return obj;
      return (object) null;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    public virtual int? GetLicensesByDateRange(DateTime? From, DateTime? To)
    {
      OleDbCommand command = this.CommandCollection[10];
      if (From.HasValue)
        command.Parameters[0].Value = (object) (DateTime) From.Value;
      else
        command.Parameters[0].Value = (object) DBNull.Value;
      if (To.HasValue)
        command.Parameters[1].Value = (object) (DateTime) To.Value;
      else
        command.Parameters[1].Value = (object) DBNull.Value;
      ConnectionState state = command.Connection.State;
      if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
        command.Connection.Open();
      object obj;
      try
      {
        obj = command.ExecuteScalar();
      }
      finally
      {
        if (state == ConnectionState.Closed)
          command.Connection.Close();
      }
      if (obj != null && !object.ReferenceEquals(obj.GetType(), typeof (DBNull)))
        return new int?((int) obj);
      return new int?();
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    public virtual int? GetTotalLicenses()
    {
      OleDbCommand command = this.CommandCollection[13];
      ConnectionState state = command.Connection.State;
      if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
        command.Connection.Open();
      object obj;
      try
      {
        obj = command.ExecuteScalar();
      }
      finally
      {
        if (state == ConnectionState.Closed)
          command.Connection.Close();
      }
      if (obj != null && !object.ReferenceEquals(obj.GetType(), typeof (DBNull)))
        return new int?((int) obj);
      return new int?();
    }

    [DebuggerNonUserCode]
    [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [HelpKeyword("vs.data.TableAdapter")]
    public virtual int? GetTotalLicensesForUserGroup(string AffiliateID)
    {
      OleDbCommand command = this.CommandCollection[14];
      if (AffiliateID == null)
        command.Parameters[0].Value = (object) DBNull.Value;
      else
        command.Parameters[0].Value = (object) AffiliateID;
      ConnectionState state = command.Connection.State;
      if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
        command.Connection.Open();
      object obj;
      try
      {
        obj = command.ExecuteScalar();
      }
      finally
      {
        if (state == ConnectionState.Closed)
          command.Connection.Close();
      }
      if (obj != null && !object.ReferenceEquals(obj.GetType(), typeof (DBNull)))
        return new int?((int) obj);
      return new int?();
    }
  }
}
