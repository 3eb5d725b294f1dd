namespace CalneLio.AnalyticsInstallsDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public partial class AnalyticsInstallsTableAdapter : global::System.ComponentModel.Component {
        
        private global::System.Data.OleDb.OleDbConnection connection;

        private global::System.Data.OleDb.OleDbCommand[] commands;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitializeConnection() {
            this.connection = new global::System.Data.OleDb.OleDbConnection();
            this.connection.ConnectionString = global::CalneLio.Properties.Settings.Default.QLMAppConnString;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitializeCommands() {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(AnalyticsInstallsTableAdapter));
            this.commands = new global::System.Data.OleDb.OleDbCommand[18];
            this.commands[0] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[0].Connection = this.Connection;
            this.commands[0].CommandText = resources.GetString("AnalyticsInstallsTableAdapter._commandCollection0.CommandText");
            this.commands[0].CommandType = global::System.Data.CommandType.Text;
            this.commands[1] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[1].Connection = this.Connection;
            this.commands[1].CommandText = "INSERT INTO `Installs` (`InstallId`, `InstallDate`, `DisplayName`, `WindowsVersio" +
                "n`, `Country`, `UsageLimit`) VALUES (?, ?, ?, ?, ?, ?)";
            this.commands[1].CommandType = global::System.Data.CommandType.Text;
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallId", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallId", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallDate", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "InstallDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UpdateDate", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "UpdateDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DisplayName", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "DisplayName", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("WindowsVersion", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "WindowsVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UsageLimit", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "UsageLimit", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column8", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Column8", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallEmail", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "InstallEmail", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("QuerySource", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "QuerySource", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Comments", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Comments", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column12", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Column12", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column13", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Column13", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column14", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Column14", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductKey", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ProductKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[2].Connection = this.Connection;
            this.commands[2].CommandText = @"INSERT INTO `Installs` (`DisplayName`, `InstallId`, `InstallDate`, `UpdateDate`, `WindowsVersion`, `Country`, `ProductKey`, `UsageLimit`) VALUES (?, ?, ?, ?, ?, ?, ?, ?);
SELECT InstallId, InstallDate, DisplayName, WindowsVersion, Country, ProductKey, UpdateDate, UsageLimit FROM Installs WHERE (InstallId = ?)";
            this.commands[2].CommandType = global::System.Data.CommandType.Text;
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallId", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallId", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallDate", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "InstallDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UpdateDate", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "UpdateDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DisplayName", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "DisplayName", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("WindowsVersion", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "WindowsVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UsageLimit", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "UsageLimit", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column8", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Column8", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallEmail", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "InstallEmail", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("QuerySource", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "QuerySource", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Comments", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Comments", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column12", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Column12", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column13", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Column13", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column14", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Column14", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductKey", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ProductKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column16", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Column16", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column17", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Column17", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column18", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Column18", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[3] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[3].Connection = this.Connection;
            this.commands[3].CommandText = resources.GetString("AnalyticsInstallsTableAdapter._commandCollection1.CommandText");
            this.commands[3].CommandType = global::System.Data.CommandType.Text;
            this.commands[3].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallId", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallId", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[4] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[4].Connection = this.Connection;
            this.commands[4].CommandText = "SELECT COUNT(*) FROM `Installs` WHERE (`InstallId` = ?)";
            this.commands[4].CommandType = global::System.Data.CommandType.Text;
            this.commands[5] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[5].Connection = this.Connection;
            this.commands[5].CommandText = @"SELECT Installs.InstallId, Installs.InstallDate, Installs.DisplayName, Installs.WindowsVersion, Installs.Country, Installs.ProductKey, Installs.UpdateDate, Installs.UsageLimit, Installs.InstallEmail, Installs.QuerySource, Installs.Comments, COUNT(Analytics.SerialNumber) AS ActiveKeyCount, COUNT(LapsedKeys.SerialNumber) AS LapsedKeyCount, 0 AS LifetimeKeyCount
FROM Analytics ON  INNER JOIN LapsedKeys ON  RIGHT JOIN
   InstallsLEFT JOIN OrdererLicense ON InstallsOrdererLicense.InstallId
 = OrdererLicense.InstallId ON AnalyticsSubset.ProductKey = OrdererLicense.ProductKey ON OrdererLicenseSubset.ProductKey = LapsedKeys.ProductKey
GROUP BY Installs.InstallId, Installs.InstallDate
";
            this.commands[5].CommandType = global::System.Data.CommandType.Text;
            this.commands[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallId", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallId", global::System.Data.DataRowVersion.Original, false, null));
            this.commands[6] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[6].Connection = this.Connection;
            this.commands[6].CommandText = "SELECT InstallId FROM Installs WHERE (InstallId = ?) GROUP BY InstallId";
            this.commands[6].CommandType = global::System.Data.CommandType.Text;
            this.commands[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column8", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Column8", global::System.Data.DataRowVersion.Original, false, null));
            this.commands[7] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[7].Connection = this.Connection;
            this.commands[7].CommandText = "dbo.GetInstallTableData";
            this.commands[7].CommandType = global::System.Data.CommandType.StoredProcedure;
            this.commands[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RETURN_VALUE", global::System.Data.OleDb.OleDbType.Integer, 2147483647, global::System.Data.ParameterDirection.ReturnValue, 10, 255, null, global::System.Data.DataRowVersion.Current, false, null));
            this.commands[8] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[8].Connection = this.Connection;
            this.commands[8].CommandText = @"SELECT Installs.InstallId, Installs.InstallDate, Installs.DisplayName, Installs.WindowsVersion, Installs.Country, Installs.ProductKey, Installs.UpdateDate, Installs.UsageLimit, Installs.InstallEmail, Installs.QuerySource, Installs.Comments, 0 AS ActiveKeyCount, 0 AS LapsedKeyCount, COUNT(OrdererLicense.IssueDate) AS LifetimeKeyCount
FROM   Installs LEFT OUTER JOIN
             OrdererLicense ON Installs.InstallId = OrdererLicense.InstallId
GROUP BY Installs.InstallId, Installs.InstallDate, Installs.DisplayName, Installs.WindowsVersion, Installs.Country, Installs.ProductKey, 
             Installs.UpdateDate, Installs.UsageLimit, Installs.InstallEmail, Installs.QuerySource, Installs.Comments";
            this.commands[8].CommandType = global::System.Data.CommandType.Text;
            this.commands[9] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[9].Connection = this.Connection;
            this.commands[9].CommandText = "SELECT InstallId, WindowsVersion FROM Installs";
            this.commands[9].CommandType = global::System.Data.CommandType.Text;
            this.commands[10] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[10].Connection = this.Connection;
            this.commands[10].CommandText = "SELECT InstallId, InstallDate, DisplayName, WindowsVersion, Country, ProductKey, " +
                "UpdateDate, UsageLimit, InstallEmail, QuerySource, Comments FROM Installs WHERE" +
                " (InstallId = ?)";
            this.commands[10].CommandType = global::System.Data.CommandType.Text;
            this.commands[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallId", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallId", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[11] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[11].Connection = this.Connection;
            this.commands[11].CommandText = @"SELECT Installs.InstallId, Installs.InstallDate, Installs.DisplayName, Installs.WindowsVersion, Installs.Country, Installs.ProductKey, Installs.UpdateDate, Installs.UsageLimit, Installs.InstallEmail, Installs.QuerySource, Installs.Comments
FROM Installs LEFT JOIN Orderer ON
Installs.InstallId = Orderer.InstallId
WHERE Orderer.OrdererId IS NULL and Installs.InstallEmail = ? and Installs.QuerySource = ?";
            this.commands[11].CommandType = global::System.Data.CommandType.Text;
            this.commands[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallEmail", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("QuerySource", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[12] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[12].Connection = this.Connection;
            this.commands[12].CommandText = "IF EXISTS\r\n(SELECT * FROM Installs\r\nWHERE (InstallEmail is null or\r\nInstallEmail =" +
                " \'\') and (ProductKey is not null))\r\nUPDATE Installs\r\nset InstallEmail = ?\r\nWH" +
                "ERE InstallId = ?";
            this.commands[12].CommandType = global::System.Data.CommandType.Text;
            this.commands[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UpdateDate", global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, "UpdateDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstallId", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallId", global::System.Data.DataRowVersion.Original, false, null));
            this.commands[13] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[13].Connection = this.Connection;
            this.commands[13].CommandText = @"UPDATE            Installs
SET                 InstallDate = ?, DisplayName = ?, WindowsVersion = ?, Country = ?, ProductKey = ?, UpdateDate = ?, UsageLimit = ?, InstallEmail = ?, QuerySource = ?, Comments = ?
WHERE        (InstallId = ?)";
            this.commands[13].CommandType = global::System.Data.CommandType.Text;
            this.commands[14] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[14].Connection = this.Connection;
            this.commands[14].CommandText = @"SELECT Installs.InstallId, Installs.InstallDate, Installs.DisplayName, Installs.WindowsVersion, Installs.Country, Installs.ProductKey, Installs.UpdateDate, Installs.UsageLimit, Installs.InstallEmail, Installs.QuerySource, Installs.Comments
FROM Installs LEFT JOIN OrdererLicense ON
Installs.InstallId = OrdererLicense.InstallId
WHERE OrdererLicense.OrdererId IS NULL and InstallEmail = ? and QuerySource = ? and UpdateDate<?
UpdateDate<?
UpdateDate<?
UpdateDate<?
ORDER BY UpdateDate DESC";
            this.commands[14].CommandType = global::System.Data.CommandType.Text;
            this.commands[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallEmail", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "InstallEmail", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("QuerySource", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "QuerySource", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstallId", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallId", global::System.Data.DataRowVersion.Original, false, null));
            this.commands[15] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[15].Connection = this.Connection;
            this.commands[15].CommandText = "UPDATE Installs\r\nset InstallEmail = ?, QuerySource = ?\r\nWHERE InstallId = ?";
            this.commands[15].CommandType = global::System.Data.CommandType.Text;
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallDate", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "InstallDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UpdateDate", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "UpdateDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DisplayName", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "DisplayName", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("WindowsVersion", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "WindowsVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UsageLimit", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "UsageLimit", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallEmail", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "InstallEmail", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("QuerySource", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "QuerySource", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Comments", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Comments", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column12", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Column12", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column13", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Column13", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column14", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Column14", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductKey", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ProductKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstallId", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallId", global::System.Data.DataRowVersion.Original, false, null));
            this.commands[16] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[16].Connection = this.Connection;
            this.commands[16].CommandText = @"IF EXISTS (SELECT InstallId FROM Installs WHERE (InstallId = ?)) UPDATE Installs SET InstallDate = ?, DisplayName = ?,
WindowsVersion = ?, Country = ?, ProductKey = ?, UpdateDate = ?, UsageLimit = ?, InstallEmail = ?, QuerySource = ?, Comments = ? WHERE (InstallId = ?) 
ELSE INSERT INTO Installs(InstallId, InstallDate, DisplayName, WindowsVersion, Country, ProductKey, UpdateDate, UsageLimit, InstallEmail, QuerySource, Comments) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?);";
            this.commands[16].CommandType = global::System.Data.CommandType.Text;
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallDate", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "InstallDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UpdateDate", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "UpdateDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DisplayName", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "DisplayName", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("WindowsVersion", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "WindowsVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UsageLimit", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "UsageLimit", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallEmail", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "InstallEmail", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("QuerySource", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "QuerySource", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Comments", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Comments", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column12", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Column12", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column13", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Column13", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column14", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Column14", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductKey", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ProductKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column16", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Column16", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Param1", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Column16", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column17", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Column17", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Param2", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Column17", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Column18", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Column18", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Param3", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Column18", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstallId", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallId", global::System.Data.DataRowVersion.Original, false, null));
            this.commands[17] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[17].Connection = this.Connection;
            this.commands[17].CommandText = "DELETE FROM `Installs` WHERE (`ProductKey` = ?) AND (`InstallId` = ?)";
            this.commands[17].CommandType = global::System.Data.CommandType.Text;
            this.commands[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductKey", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ProductKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstallId", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallId", global::System.Data.DataRowVersion.Original, false, null));
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
    }
}

#pragma warning restore 1591
