using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;

namespace CalneLio.LicenseKeysDsTableAdapters
{
    public partial class LicenseKeysTableAdapter : Component
    {
        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitializeCommands()
        {
            const string columns = "ActivationCount, ActivationDate, ActivationKey, AffiliateID, AvailableLicenses, BundleID, ClientVersion, Comment, ComputerID, ComputerKey, ComputerName, ComputerType, CreationDate, Disabled, Features, FloatingLicenseLocation, FloatingSeats, GenericLicense, ID, IP_Address, LastAccessedDate, LegacyKey, LicenseModel, MaintenancePlanNotification, MaintenanceRenewalDate, MajorVersion, MaxReleaseCount, MaxReleasePeriodInDays, MinorVersion, NumLicenses, OfflineExpiryDate, OrderDate, OrderID, OrderStatus, OrganizationID, ProductID, Properties, ReceiptID, ReleaseCount, ReleaseDate, SubscriptionDuration, SubscriptionExpiryDate, UserData1, UserID";
            const string selectAll = "SELECT " + columns + " FROM LicenseKeys";

            OleDbCommand CreateCommand(int index, string commandText)
            {
                OleDbCommand newCommand = new OleDbCommand();
                commandArray[index] = newCommand;
                newCommand.Connection = Connection;
                newCommand.CommandText = commandText;
                newCommand.CommandType = CommandType.Text;
                return newCommand;
            }

            void AddParameter(OleDbCommand target, string name, OleDbType type, int size, string sourceColumn, DataRowVersion version = DataRowVersion.Current)
            {
                target.Parameters.Add(new OleDbParameter(name, type, size, ParameterDirection.Input, 0, 0, sourceColumn, version, false, null));
            }

            void AddOriginalActivationKey(OleDbCommand target, int size = 100)
            {
                AddParameter(target, "Original_ActivationKey", OleDbType.VarWChar, size, "ActivationKey", DataRowVersion.Original);
            }

            commandArray = new OleDbCommand[75];
            OleDbCommand command;

            CreateCommand(0, "SELECT        ID, ActivationKey, ComputerKey, ComputerID, UserID, ProductID, MajorVersion, MinorVersion, OrderDate, ActivationDate, LastAccessedDate, CreationDate, ActivationCount, OrderID, Comment, MaintenanceRenewalDate, \r\n                         MaintenancePlanNotification, GenericLicense, ReleaseCount, ReleaseDate, NumLicenses, AvailableLicenses, ComputerName, ClientVersion, Disabled, UserData1, AffiliateID, ReceiptID, SubscriptionExpiryDate, FloatingSeats, \r\n                         FloatingLicenseLocation, Features, IP_Address, Properties, LicenseModel, SubscriptionDuration, OrderStatus, ComputerType, BundleID, LegacyKey, MaxReleaseCount, MaxReleasePeriodInDays, OrganizationID, OfflineExpiryDate                         \r\nFROM            LicenseKeys");

            command = CreateCommand(1, "UPDATE       LicenseKeys\r\nSET                ComputerKey = ?, ComputerID = ?, ComputerName = ?, ActivationCount = ?, AvailableLicenses = ?, UserID = ?, AffiliateID = ?, LastAccessedDate = ?, ActivationDate = ?, IP_Address = ?, ComputerType = ?, MajorVersion = ?, \r\n                         MinorVersion = ?, ClientVersion =?, OfflineExpiryDate=NULL \r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "ComputerKey", OleDbType.VarWChar, 100, "ComputerKey");
            AddParameter(command, "ComputerID", OleDbType.VarWChar, 255, "ComputerID");
            AddParameter(command, "ComputerName", OleDbType.VarWChar, 100, "ComputerName");
            AddParameter(command, "ActivationCount", OleDbType.Integer, 0, "ActivationCount");
            AddParameter(command, "AvailableLicenses", OleDbType.Integer, 0, "AvailableLicenses");
            AddParameter(command, "UserID", OleDbType.Integer, 0, "UserID");
            AddParameter(command, "AffiliateID", OleDbType.VarWChar, 32, "AffiliateID");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "ActivationDate", OleDbType.Date, 0, "ActivationDate");
            AddParameter(command, "IP_Address", OleDbType.VarWChar, 50, "IP_Address");
            AddParameter(command, "ComputerType", OleDbType.Integer, 0, "ComputerType");
            AddParameter(command, "MajorVersion", OleDbType.VarWChar, 50, "MajorVersion");
            AddParameter(command, "MinorVersion", OleDbType.VarWChar, 50, "MinorVersion");
            AddParameter(command, "ClientVersion", OleDbType.VarWChar, 50, "ClientVersion");
            AddOriginalActivationKey(command);

            command = CreateCommand(2, "UPDATE       LicenseKeys\r\nSET                ComputerKey = ?, ComputerID = ?, ComputerName = ?, ActivationCount = ?, AvailableLicenses = ?, UserID = ?, UserData1 = ?, AffiliateID = ?, LastAccessedDate = ?, ActivationDate = ?, IP_Address = ?, ComputerType = ?, \r\n                         MajorVersion = ?, MinorVersion = ?, ClientVersion =?, OfflineExpiryDate=NULL \r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "ComputerKey", OleDbType.VarWChar, 100, "ComputerKey");
            AddParameter(command, "ComputerID", OleDbType.VarWChar, 255, "ComputerID");
            AddParameter(command, "ComputerName", OleDbType.VarWChar, 100, "ComputerName");
            AddParameter(command, "ActivationCount", OleDbType.Integer, 0, "ActivationCount");
            AddParameter(command, "AvailableLicenses", OleDbType.Integer, 0, "AvailableLicenses");
            AddParameter(command, "UserID", OleDbType.Integer, 0, "UserID");
            AddParameter(command, "UserData1", OleDbType.VarWChar, int.MaxValue, "UserData1");
            AddParameter(command, "AffiliateID", OleDbType.VarWChar, 32, "AffiliateID");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "ActivationDate", OleDbType.Date, 0, "ActivationDate");
            AddParameter(command, "IP_Address", OleDbType.VarWChar, 50, "IP_Address");
            AddParameter(command, "ComputerType", OleDbType.Integer, 0, "ComputerType");
            AddParameter(command, "MajorVersion", OleDbType.VarWChar, 50, "MajorVersion");
            AddParameter(command, "MinorVersion", OleDbType.VarWChar, 50, "MinorVersion");
            AddParameter(command, "ClientVersion", OleDbType.VarWChar, 50, "ClientVersion");
            AddOriginalActivationKey(command);

            command = CreateCommand(3, "SELECT COUNT(*) FROM LicenseKeys Where ActivationKey=?");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey");

            command = CreateCommand(4, "UPDATE       LicenseKeys\r\nSET               UserID=? Where ActivationKey=?");
            AddParameter(command, "UserID", OleDbType.Integer, 4, "UserID");
            AddOriginalActivationKey(command);

            command = CreateCommand(5, "UPDATE LicenseKeys SET ComputerKey='',ComputerID='',ComputerName='',LastAccessedDate=?,AvailableLicenses=? WHERE ActivationKey=?");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "AvailableLicenses", OleDbType.Integer, 0, "AvailableLicenses");
            AddOriginalActivationKey(command, 255);

            command = CreateCommand(6, "UPDATE       LicenseKeys\r\nSET                LastAccessedDate = ?, SubscriptionExpiryDate=null, SubscriptionDuration=-1\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(7, "UPDATE       LicenseKeys\r\nSET                LastAccessedDate = ?, MaintenanceRenewalDate=null\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey", DataRowVersion.Original);

            command = CreateCommand(8, "UPDATE       LicenseKeys\r\nSET                ReleaseCount = ReleaseCount -1\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "Original_ActivationKey", OleDbType.WChar, 100, "ActivationKey", DataRowVersion.Original);

            CreateCommand(9, "DELETE from LicenseKeys");

            command = CreateCommand(10, selectAll + " WHERE (ActivationKey = ?)");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 255, "ActivationKey");

            command = CreateCommand(11, selectAll + " WHERE (ActivationKey = ?)");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey");

            command = CreateCommand(12, "SELECT ActivationKey\r\nFROM   LicenseKeys\r\nWHERE (ComputerKey = ? And ComputerID=?)");
            AddParameter(command, "ComputerKey", OleDbType.VarWChar, 100, "ComputerKey");
            AddParameter(command, "ComputerID", OleDbType.VarWChar, 255, "ComputerID");

            command = CreateCommand(13, selectAll + " WHERE (LegacyKey = ?)");
            AddParameter(command, "LegacyKey", OleDbType.VarWChar, 255, "LegacyKey");

            command = CreateCommand(14, selectAll + " WHERE (UserData1 = ?)");
            AddParameter(command, "UserData1", OleDbType.VarWChar, 4000, "UserData1");

            CreateCommand(15, "SELECT COUNT(*) FROM LicenseKeys");

            command = CreateCommand(16, selectAll + " WHERE (OrderID = ?)");
            AddParameter(command, "OrderID", OleDbType.VarWChar, 50, "OrderID");

            command = CreateCommand(17, selectAll + " WHERE (ReceiptID = ?)");
            AddParameter(command, "ReceiptID", OleDbType.WChar, 50, "ReceiptID");

            CreateCommand(18, "SELECT TOP 1 " + columns + " FROM LicenseKeys");

            command = CreateCommand(19, selectAll + " WHERE (LicenseModel = 2) AND (SubscriptionExpiryDate < ?) AND (OrderDate >= ?) AND (OrderDate <= ?) AND (NumLicenses <= 1)");
            AddParameter(command, "SubscriptionExpiryDate", OleDbType.Date, 0, "SubscriptionExpiryDate");
            AddParameter(command, "OrderDate", OleDbType.Date, 0, "OrderDate");
            AddParameter(command, "OrderDate1", OleDbType.Date, 0, "OrderDate");

            CreateCommand(20, "select top 1 rows from sysindexes where id=OBJECT_ID('licensekeys') and indid < 2");

            command = CreateCommand(21, selectAll + " WHERE (UserID = ?) AND (ProductID = ?) AND (Disabled = 0) AND (SubscriptionExpiryDate > ? OR SubscriptionExpiryDate <= ? OR SubscriptionExpiryDate IS NULL)");
            AddParameter(command, "UserID", OleDbType.Integer, 0, "UserID");
            AddParameter(command, "ProductID", OleDbType.Integer, 0, "ProductID");
            AddParameter(command, "SubscriptionExpiryDate", OleDbType.Date, 0, "SubscriptionExpiryDate");
            AddParameter(command, "SubscriptionExpiryDate1", OleDbType.Date, 0, "SubscriptionExpiryDate");

            command = CreateCommand(22, selectAll + " WHERE (ActivationKey = ?)");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey");

            command = CreateCommand(23, selectAll + " WHERE (OrganizationID = ?) AND (ProductID = ?) AND (Disabled = 0) AND (SubscriptionExpiryDate > ? OR SubscriptionExpiryDate IS NULL)");
            AddParameter(command, "OrganizationID", OleDbType.Integer, 0, "OrganizationID");
            AddParameter(command, "ProductID", OleDbType.Integer, 0, "ProductID");
            AddParameter(command, "SubscriptionExpiryDate", OleDbType.Date, 0, "SubscriptionExpiryDate");

            command = CreateCommand(24, selectAll + " WHERE (ActivationKey = ?)");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey");

            command = CreateCommand(25, selectAll + " WHERE (ComputerKey = ?)");
            AddParameter(command, "ComputerKey", OleDbType.WChar, 100, "ComputerKey");

            command = CreateCommand(26, "SELECT LicenseKeys.ActivationCount, LicenseKeys.ActivationDate, LicenseKeys.ActivationKey, LicenseKeys.AffiliateID, LicenseKeys.AvailableLicenses, LicenseKeys.BundleID, LicenseKeys.ClientVersion, LicenseKeys.Comment, LicenseKeys.ComputerID, LicenseKeys.ComputerKey, LicenseKeys.ComputerName, LicenseKeys.ComputerType, LicenseKeys.CreationDate, LicenseKeys.Disabled, LicenseKeys.Features, LicenseKeys.FloatingLicenseLocation, LicenseKeys.FloatingSeats, LicenseKeys.GenericLicense, LicenseKeys.ID, LicenseKeys.IP_Address, LicenseKeys.LastAccessedDate, LicenseKeys.LegacyKey, LicenseKeys.LicenseModel, LicenseKeys.MaintenancePlanNotification, LicenseKeys.MaintenanceRenewalDate, LicenseKeys.MajorVersion, LicenseKeys.MaxReleaseCount, LicenseKeys.MaxReleasePeriodInDays, LicenseKeys.MinorVersion, LicenseKeys.NumLicenses, LicenseKeys.OfflineExpiryDate, LicenseKeys.OrderDate, LicenseKeys.OrderID, LicenseKeys.OrderStatus, LicenseKeys.OrganizationID, LicenseKeys.ProductID, LicenseKeys.Properties, LicenseKeys.ReceiptID, LicenseKeys.ReleaseCount, LicenseKeys.ReleaseDate, LicenseKeys.SubscriptionDuration, LicenseKeys.SubscriptionExpiryDate, LicenseKeys.UserData1, LicenseKeys.UserID FROM LicenseKeys LEFT OUTER JOIN AnalyticsInstalls ON LicenseKeys.ActivationKey = AnalyticsInstalls.ActivationKey WHERE (AnalyticsInstalls.ActivationKey IS NULL) AND (LicenseKeys.OrderDate >= ?) AND (LicenseKeys.OrderDate <= ?) AND (LicenseKeys.LicenseModel = ?)");
            AddParameter(command, "MinOrderDate", OleDbType.DBTimeStamp, 0, "OrderDate");
            AddParameter(command, "MaxOrderDate", OleDbType.DBTimeStamp, 0, "OrderDate");
            AddParameter(command, "LicenseModel", OleDbType.BigInt, 0, "LicenseModel");

            command = CreateCommand(27, "SELECT        Count(*)  FROM   LicenseKeys Left Join AnalyticsInstalls on LicenseKeys.ActivationKey=AnalyticsInstalls.ActivationKey Where \r\nAnalyticsInstalls.ActivationKey is null And LicenseKeys.OrderDate  >=? And LicenseKeys.OrderDate  <=? And LicenseKeys.LicenseModel=?");
            AddParameter(command, "MinOrderDate", OleDbType.Date, 0, "OrderDate");
            AddParameter(command, "MaxOrderDate", OleDbType.Date, 0, "OrderDate");
            AddParameter(command, "LicenseModel", OleDbType.BigInt, 0, "LicenseModel");

            command = CreateCommand(28, selectAll + " WHERE (ActivationKey = ?)");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey");

            command = CreateCommand(29, selectAll + " WHERE (OrderDate >= ?) AND (OrderDate <= ?) AND (Disabled = 1) AND (NumLicenses <= 1)");
            AddParameter(command, "OrderDate", OleDbType.Date, 0, "OrderDate");
            AddParameter(command, "OrderDate1", OleDbType.Date, 0, "OrderDate");

            command = CreateCommand(30, selectAll + " WHERE (ActivationKey = ?)");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey");

            command = CreateCommand(31, selectAll + " WHERE (ComputerKey = ?)");
            AddParameter(command, "ComputerKey", OleDbType.WChar, 100, "ComputerKey");

            command = CreateCommand(32, selectAll + " WHERE (ComputerID = ?) AND (ComputerName = ?) AND (ProductID = ?) AND (LicenseModel = 2) AND (ActivationKey <> ?)");
            AddParameter(command, "ComputerID", OleDbType.VarWChar, 255, "ComputerID");
            AddParameter(command, "ComputerName", OleDbType.VarWChar, 100, "ComputerName");
            AddParameter(command, "ProductID", OleDbType.Integer, 0, "ProductID");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey");

            command = CreateCommand(33, selectAll + " WHERE (ComputerID = ?) AND (ProductID = ?) AND (LicenseModel = 2) AND (ActivationKey <> ?)");
            AddParameter(command, "ComputerID", OleDbType.VarWChar, 255, "ComputerID");
            AddParameter(command, "ProductID", OleDbType.Integer, 0, "ProductID");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey");

            CreateCommand(34, "UPDATE LicenseKeys Set ActivationCount=0 where ActivationCount is NULL");

            CreateCommand(35, "Update LicenseKeys set AffiliateID='None' where AffiliateID is null or AffiliateID=''");

            CreateCommand(36, "update LicenseKeys set CreationDate=OrderDate where CreationDate is null");

            CreateCommand(37, "UPDATE LicenseKeys Set Disabled=0 where Disabled is NULL");

            command = CreateCommand(38, "UPDATE [LicenseKeys] SET [Features]=? Where [ActivationKey]=? and [Features] is null");
            AddParameter(command, "Features", OleDbType.VarWChar, 50, "Features");
            AddOriginalActivationKey(command);

            CreateCommand(39, "UPDATE       LicenseKeys\r\nSET                OrderStatus = 0 where OrderStatus is null");

            command = CreateCommand(40, "INSERT INTO LicenseKeys\r\n                         (ActivationKey, UserID, ProductID, MajorVersion, MinorVersion, OrderDate, LastAccessedDate, CreationDate, OrderID, MaintenanceRenewalDate, GenericLicense, NumLicenses, FloatingSeats, AvailableLicenses, Disabled, \r\n                         UserData1, AffiliateID, ReceiptID, OrderStatus, Comment, SubscriptionExpiryDate, SubscriptionDuration, LicenseModel, Features, MaintenancePlanNotification, Properties, LegacyKey, OrganizationID)\r\nVALUES        (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey");
            AddParameter(command, "UserID", OleDbType.Integer, 0, "UserID");
            AddParameter(command, "ProductID", OleDbType.Integer, 0, "ProductID");
            AddParameter(command, "MajorVersion", OleDbType.VarWChar, 50, "MajorVersion");
            AddParameter(command, "MinorVersion", OleDbType.VarWChar, 50, "MinorVersion");
            AddParameter(command, "OrderDate", OleDbType.Date, 0, "OrderDate");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "CreationDate", OleDbType.Date, 0, "CreationDate");
            AddParameter(command, "OrderID", OleDbType.VarWChar, 50, "OrderID");
            AddParameter(command, "MaintenanceRenewalDate", OleDbType.Date, 0, "MaintenanceRenewalDate");
            AddParameter(command, "GenericLicense", OleDbType.Boolean, 2, "GenericLicense");
            AddParameter(command, "NumLicenses", OleDbType.Integer, 0, "NumLicenses");
            AddParameter(command, "FloatingSeats", OleDbType.Integer, 0, "FloatingSeats");
            AddParameter(command, "AvailableLicenses", OleDbType.Integer, 0, "AvailableLicenses");
            AddParameter(command, "Disabled", OleDbType.Boolean, 2, "Disabled");
            AddParameter(command, "UserData1", OleDbType.VarWChar, int.MaxValue, "UserData1");
            AddParameter(command, "AffiliateID", OleDbType.VarWChar, 32, "AffiliateID");
            AddParameter(command, "ReceiptID", OleDbType.VarWChar, 50, "ReceiptID");
            AddParameter(command, "OrderStatus", OleDbType.Integer, 0, "OrderStatus");
            AddParameter(command, "Comment", OleDbType.VarWChar, 255, "Comment");
            AddParameter(command, "SubscriptionExpiryDate", OleDbType.Date, 0, "SubscriptionExpiryDate");
            AddParameter(command, "SubscriptionDuration", OleDbType.Integer, 0, "SubscriptionDuration");
            AddParameter(command, "LicenseModel", OleDbType.Integer, 0, "LicenseModel");
            AddParameter(command, "Features", OleDbType.VarWChar, 50, "Features");
            AddParameter(command, "MaintenancePlanNotification", OleDbType.Boolean, 2, "MaintenancePlanNotification");
            AddParameter(command, "Properties", OleDbType.VarWChar, int.MaxValue, "Properties");
            AddParameter(command, "LegacyKey", OleDbType.VarWChar, 255, "LegacyKey");
            AddParameter(command, "OrganizationID", OleDbType.Integer, 0, "OrganizationID");

            command = CreateCommand(41, "INSERT INTO LicenseKeys\r\n                         (ActivationKey, UserID, ProductID, MajorVersion, MinorVersion, OrderDate, LastAccessedDate, CreationDate, OrderID, MaintenanceRenewalDate, GenericLicense, NumLicenses, FloatingSeats, AvailableLicenses, Disabled, \r\n                         UserData1, AffiliateID, ReceiptID, OrderStatus, Comment, SubscriptionExpiryDate, SubscriptionDuration, LicenseModel, Features, MaintenancePlanNotification, Properties, LegacyKey, OrganizationID, IP_Address)\r\nVALUES        (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,?)");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey");
            AddParameter(command, "UserID", OleDbType.Integer, 0, "UserID");
            AddParameter(command, "ProductID", OleDbType.Integer, 0, "ProductID");
            AddParameter(command, "MajorVersion", OleDbType.VarWChar, 50, "MajorVersion");
            AddParameter(command, "MinorVersion", OleDbType.VarWChar, 50, "MinorVersion");
            AddParameter(command, "OrderDate", OleDbType.Date, 0, "OrderDate");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "CreationDate", OleDbType.Date, 0, "CreationDate");
            AddParameter(command, "OrderID", OleDbType.VarWChar, 50, "OrderID");
            AddParameter(command, "MaintenanceRenewalDate", OleDbType.Date, 0, "MaintenanceRenewalDate");
            AddParameter(command, "GenericLicense", OleDbType.Boolean, 0, "GenericLicense");
            AddParameter(command, "NumLicenses", OleDbType.Integer, 0, "NumLicenses");
            AddParameter(command, "FloatingSeats", OleDbType.Integer, 0, "FloatingSeats");
            AddParameter(command, "AvailableLicenses", OleDbType.Integer, 0, "AvailableLicenses");
            AddParameter(command, "Disabled", OleDbType.Boolean, 0, "Disabled");
            AddParameter(command, "UserData1", OleDbType.VarWChar, int.MaxValue, "UserData1");
            AddParameter(command, "AffiliateID", OleDbType.VarWChar, 32, "AffiliateID");
            AddParameter(command, "ReceiptID", OleDbType.VarWChar, 50, "ReceiptID");
            AddParameter(command, "OrderStatus", OleDbType.BigInt, 0, "OrderStatus");
            AddParameter(command, "Comment", OleDbType.VarWChar, 4000, "Comment");
            AddParameter(command, "SubscriptionExpiryDate", OleDbType.Date, 0, "SubscriptionExpiryDate");
            AddParameter(command, "SubscriptionDuration", OleDbType.Integer, 0, "SubscriptionDuration");
            AddParameter(command, "LicenseModel", OleDbType.BigInt, 0, "LicenseModel");
            AddParameter(command, "Features", OleDbType.VarWChar, 50, "Features");
            AddParameter(command, "MaintenancePlanNotification", OleDbType.Boolean, 0, "MaintenancePlanNotification");
            AddParameter(command, "Properties", OleDbType.VarWChar, int.MaxValue, "Properties");
            AddParameter(command, "LegacyKey", OleDbType.VarWChar, 255, "LegacyKey");
            AddParameter(command, "OrganizationID", OleDbType.Integer, 0, "OrganizationID");
            AddParameter(command, "IP_Address", OleDbType.VarWChar, 50, "IP_Address");

            command = CreateCommand(42, "UPDATE       LicenseKeys\r\nSET                ComputerKey = '', ComputerID = '', ComputerName = '', ReleaseDate = ?, ReleaseCount = ?, LastAccessedDate = ?, AvailableLicenses = ?, OrderStatus = 8, ActivationCount = 0, ActivationDate = NULL, OfflineExpiryDate = NULL\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "ReleaseDate", OleDbType.Date, 0, "ReleaseDate");
            AddParameter(command, "ReleaseCount", OleDbType.Integer, 0, "ReleaseCount");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "AvailableLicenses", OleDbType.Integer, 0, "AvailableLicenses");
            AddOriginalActivationKey(command);

            command = CreateCommand(43, "UPDATE LicenseKeys SET ReleaseDate=?, ReleaseCount=?, LastAccessedDate=?,OrderStatus=8, ActivationCount=?  WHERE ActivationKey=?");
            AddParameter(command, "ReleaseDate", OleDbType.Date, 0, "ReleaseDate");
            AddParameter(command, "ReleaseCount", OleDbType.Integer, 0, "ReleaseCount");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "ActivationCount", OleDbType.Integer, 0, "ActivationCount");
            AddOriginalActivationKey(command);

            command = CreateCommand(44, "UPDATE LicenseKeys SET ReleaseDate=?, ReleaseCount=?,LastAccessedDate=?, AvailableLicenses=?, OrderStatus=8, ActivationCount=?, ActivationDate=NULL  WHERE ActivationKey=?");
            AddParameter(command, "ReleaseDate", OleDbType.Date, 0, "ReleaseDate");
            AddParameter(command, "ReleaseCount", OleDbType.Integer, 0, "ReleaseCount");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "AvailableLicenses", OleDbType.Integer, 0, "AvailableLicenses");
            AddParameter(command, "ActivationCount", OleDbType.Integer, 0, "ActivationCount");
            AddOriginalActivationKey(command);

            CreateCommand(45, "UPDATE       LicenseKeys\r\nSET                MaintenanceRenewalDate = null\r\nWHERE        MaintenancePlan=0");

            command = CreateCommand(46, "UPDATE LicenseKeys SET Disabled=?,LastAccessedDate=? WHERE ActivationKey=?");
            AddParameter(command, "Disabled", OleDbType.Boolean, 0, "Disabled");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(47, "UPDATE LicenseKeys SET Disabled=?,LastAccessedDate=? WHERE OrderID=?");
            AddParameter(command, "Disabled", OleDbType.Boolean, 0, "Disabled");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "Original_OrderID", OleDbType.VarWChar, 50, "OrderID", DataRowVersion.Original);

            command = CreateCommand(48, "UPDATE LicenseKeys SET Disabled=?,LastAccessedDate=? WHERE ReceiptID=?");
            AddParameter(command, "Disabled", OleDbType.Boolean, 0, "Disabled");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "Original_ReceiptID", OleDbType.VarWChar, 50, "ReceiptID", DataRowVersion.Original);

            command = CreateCommand(49, "UPDATE  LicenseKeys\r\nSET         FloatingLicenseLocation = ?\r\nWHERE   (ActivationKey = ?)");
            AddParameter(command, "FloatingLicenseLocation", OleDbType.VarWChar, 255, "FloatingLicenseLocation");
            AddOriginalActivationKey(command);

            command = CreateCommand(50, "UPDATE       LicenseKeys\r\nSET                MaintenanceRenewalDate = ?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "MaintenanceRenewalDate", OleDbType.Date, 0, "MaintenanceRenewalDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(51, "UPDATE [LicenseKeys] SET OfflineExpiryDate=?, LastAccessedDate=? Where ActivationKey=?");
            AddParameter(command, "OfflineExpiryDate", OleDbType.Date, 0, "OfflineExpiryDate");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(52, "UPDATE       LicenseKeys\r\nSET                Properties = ?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "Properties", OleDbType.VarWChar, int.MaxValue, "Properties");
            AddOriginalActivationKey(command);

            command = CreateCommand(53, "UPDATE       LicenseKeys\r\nSET                UserData1= ?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "UserData1", OleDbType.VarWChar, int.MaxValue, "UserData1");
            AddOriginalActivationKey(command);

            command = CreateCommand(54, "UPDATE       LicenseKeys\r\nSET                ActivationCount = ?, AvailableLicenses = ?, UserID = ?, UserData1 = ?, AffiliateID = ?, ActivationDate = ?, LastAccessedDate = ?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "ActivationCount", OleDbType.Integer, 0, "ActivationCount");
            AddParameter(command, "AvailableLicenses", OleDbType.Integer, 0, "AvailableLicenses");
            AddParameter(command, "UserID", OleDbType.Integer, 0, "UserID");
            AddParameter(command, "UserData1", OleDbType.VarWChar, int.MaxValue, "UserData1");
            AddParameter(command, "AffiliateID", OleDbType.VarWChar, 32, "AffiliateID");
            AddParameter(command, "ActivationDate", OleDbType.Date, 0, "ActivationDate");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(55, "UPDATE       LicenseKeys\r\nSET                ActivationCount = ?, AvailableLicenses = ?, ActivationDate = ?, LastAccessedDate = ?, UserID=?, MajorVersion=?, MinorVersion=?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "ActivationCount", OleDbType.Integer, 0, "ActivationCount");
            AddParameter(command, "AvailableLicenses", OleDbType.Integer, 0, "AvailableLicenses");
            AddParameter(command, "ActivationDate", OleDbType.Date, 0, "ActivationDate");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "UserID", OleDbType.Integer, 0, "UserID");
            AddParameter(command, "MajorVersion", OleDbType.VarWChar, 50, "MajorVersion");
            AddParameter(command, "MinorVersion", OleDbType.VarWChar, 50, "MinorVersion");
            AddOriginalActivationKey(command);

            command = CreateCommand(56, "UPDATE       LicenseKeys\r\nSET                ActivationKey = ?, ProductID = ?, MajorVersion = ?, MinorVersion = ?, LastAccessedDate = ?, Comment = ?, OrderStatus = ?, Features = ?, NumLicenses = ?, AvailableLicenses = ?, SubscriptionExpiryDate = ?, \r\n                         SubscriptionDuration = ?, UserData1 = ?, LicenseModel = ?, Disabled = ?, AffiliateID = ?, FloatingSeats = ?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "ActivationKey", OleDbType.VarWChar, 100, "ActivationKey");
            AddParameter(command, "ProductID", OleDbType.Integer, 0, "ProductID");
            AddParameter(command, "MajorVersion", OleDbType.VarWChar, 50, "MajorVersion");
            AddParameter(command, "MinorVersion", OleDbType.VarWChar, 50, "MinorVersion");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "Comment", OleDbType.VarWChar, 4000, "Comment");
            AddParameter(command, "OrderStatus", OleDbType.BigInt, 0, "OrderStatus");
            AddParameter(command, "Features", OleDbType.VarWChar, 50, "Features");
            AddParameter(command, "NumLicenses", OleDbType.Integer, 0, "NumLicenses");
            AddParameter(command, "AvailableLicenses", OleDbType.Integer, 0, "AvailableLicenses");
            AddParameter(command, "SubscriptionExpiryDate", OleDbType.Date, 0, "SubscriptionExpiryDate");
            AddParameter(command, "SubscriptionDuration", OleDbType.Integer, 0, "SubscriptionDuration");
            AddParameter(command, "UserData1", OleDbType.VarWChar, int.MaxValue, "UserData1");
            AddParameter(command, "LicenseModel", OleDbType.BigInt, 0, "LicenseModel");
            AddParameter(command, "Disabled", OleDbType.Boolean, 0, "Disabled");
            AddParameter(command, "AffiliateID", OleDbType.VarWChar, 32, "AffiliateID");
            AddParameter(command, "FloatingSeats", OleDbType.Integer, 0, "FloatingSeats");
            AddOriginalActivationKey(command);

            command = CreateCommand(57, "UPDATE       LicenseKeys\r\nSET                ActivationCount = ?, ActivationDate = ?, LastAccessedDate = ?, OfflineExpiryDate=NULL \r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "ActivationCount", OleDbType.Integer, 0, "ActivationCount");
            AddParameter(command, "ActivationDate", OleDbType.Date, 0, "ActivationDate");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(58, "UPDATE       LicenseKeys\r\nSET                ActivationCount = ?, ActivationDate = ?, LastAccessedDate = ?, IP_Address = ?, ClientVersion=?, OfflineExpiryDate=NULL, ComputerName=? \r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "ActivationCount", OleDbType.Integer, 0, "ActivationCount");
            AddParameter(command, "ActivationDate", OleDbType.Date, 0, "ActivationDate");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "IP_Address", OleDbType.VarWChar, 50, "IP_Address");
            AddParameter(command, "ClientVersion", OleDbType.VarWChar, 50, "ClientVersion");
            AddParameter(command, "ComputerName", OleDbType.VarWChar, 100, "ComputerName");
            AddOriginalActivationKey(command);

            command = CreateCommand(59, "UPDATE       LicenseKeys\r\nSET                AvailableLicenses = ?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "AvailableLicenses", OleDbType.Integer, 0, "AvailableLicenses");
            AddOriginalActivationKey(command);

            command = CreateCommand(60, "UPDATE       LicenseKeys\r\nSET                ComputerKey = ?, ActivationDate = ?, LastAccessedDate = ?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "ComputerKey", OleDbType.VarWChar, 100, "ComputerKey");
            AddParameter(command, "ActivationDate", OleDbType.Date, 8, "ActivationDate");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 8, "LastAccessedDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(61, "UPDATE       LicenseKeys\r\nSET                ComputerName = ?, LastAccessedDate = ?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "ComputerName", OleDbType.VarWChar, 100, "ComputerName");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 8, "LastAccessedDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(62, "UPDATE       LicenseKeys\r\nSET               UserID=? Where UserID=?");
            AddParameter(command, "UserID", OleDbType.Integer, 0, "UserID");
            AddParameter(command, "Original_UserID", OleDbType.Integer, 0, "UserID", DataRowVersion.Original);

            command = CreateCommand(63, "UPDATE LicenseKeys SET LastAccessedDate = ? where ActivationKey=?\r\n");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(64, "UPDATE [LicenseKeys] SET [LastAccessedDate] = ?, ClientVersion=? Where ActivationKey=?");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "ClientVersion", OleDbType.VarWChar, 50, "ClientVersion");
            AddOriginalActivationKey(command);

            command = CreateCommand(65, "UPDATE       LicenseKeys\r\nSET                LastAccessedDate = ?, MaintenanceRenewalDate = ?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "MaintenanceRenewalDate", OleDbType.Date, 0, "MaintenanceRenewalDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(66, "UPDATE       LicenseKeys\r\nSET                LastAccessedDate = ?, MaintenanceRenewalDate = ?, ReceiptID=? \r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 8, "LastAccessedDate");
            AddParameter(command, "MaintenanceRenewalDate", OleDbType.Date, 8, "MaintenanceRenewalDate");
            AddParameter(command, "ReceiptID", OleDbType.VarWChar, 50, "ReceiptID");
            AddOriginalActivationKey(command);

            command = CreateCommand(67, "UPDATE       LicenseKeys\r\nSET                MaintenancePlanNotification=?\r\nwhere activationkey=?");
            AddParameter(command, "MaintenancePlanNotification", OleDbType.Boolean, 2, "MaintenancePlanNotification");
            AddOriginalActivationKey(command);

            command = CreateCommand(68, "UPDATE       LicenseKeys\r\nSET                LastAccessedDate = ?, MaintenanceRenewalDate = ?, OrderStatus = ?, MaintenancePlanNotification = ?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddParameter(command, "MaintenanceRenewalDate", OleDbType.Date, 0, "MaintenanceRenewalDate");
            AddParameter(command, "OrderStatus", OleDbType.Integer, 0, "OrderStatus");
            AddParameter(command, "MaintenancePlanNotification", OleDbType.Boolean, 2, "MaintenancePlanNotification");
            AddOriginalActivationKey(command);

            command = CreateCommand(69, "UPDATE       LicenseKeys\r\nSET                MaxReleaseCount = ?, MaxReleasePeriodInDays = ?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "MaxReleaseCount", OleDbType.Integer, 0, "MaxReleaseCount");
            AddParameter(command, "MaxReleasePeriodInDays", OleDbType.Integer, 0, "MaxReleasePeriodInDays");
            AddOriginalActivationKey(command);

            command = CreateCommand(70, "UPDATE       LicenseKeys\r\nSET                OrderStatus =?\r\nwhere OrderID=?");
            AddParameter(command, "OrderStatus", OleDbType.Integer, 0, "OrderStatus");
            AddParameter(command, "Original_OrderID", OleDbType.VarWChar, 50, "OrderID", DataRowVersion.Original);

            command = CreateCommand(71, "UPDATE       LicenseKeys\r\nSET                Properties = ? \r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "Properties", OleDbType.VarWChar, int.MaxValue, "Properties");
            AddOriginalActivationKey(command);

            command = CreateCommand(72, "UPDATE       LicenseKeys\r\nSET                SubscriptionExpirydate = ?, MaintenanceRenewalDate=?, LastAccessedDate=?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "SubscriptionExpiryDate", OleDbType.Date, 0, "SubscriptionExpiryDate");
            AddParameter(command, "MaintenanceRenewalDate", OleDbType.Date, 0, "MaintenanceRenewalDate");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(73, "UPDATE       LicenseKeys\r\nSET                SubscriptionDuration = ?, LastAccessedDate=?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "SubscriptionDuration", OleDbType.Integer, 0, "SubscriptionDuration");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddOriginalActivationKey(command);

            command = CreateCommand(74, "UPDATE       LicenseKeys\r\nSET                SubscriptionExpirydate = ?, LastAccessedDate=?\r\nWHERE        (ActivationKey = ?)");
            AddParameter(command, "SubscriptionExpiryDate", OleDbType.Date, 0, "SubscriptionExpiryDate");
            AddParameter(command, "LastAccessedDate", OleDbType.Date, 0, "LastAccessedDate");
            AddOriginalActivationKey(command);
        }
    }
}
