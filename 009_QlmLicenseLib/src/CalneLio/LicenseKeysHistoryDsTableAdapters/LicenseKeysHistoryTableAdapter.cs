/*
 * Builds the fixed set of OLE DB commands this adapter runs against the LicenseKeysHistory table,
 * stored by slot in one command array that every query method indexes into. The commands read
 * whole rows or a key's rows, count a key's history rows with optional release-date and computer
 * filters, and delete all rows, one row by ID or rows matching a key and computer. Others fill
 * null columns with fixed values, insert a new history row in one of two column layouts, and clear
 * renewal dates. InitializeCommands must run before any slot is used. Parameters are bound by
 * position, so each parameter list follows the order of its SQL placeholders.
 */
namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Creates the command array and fills every slot from 0 to 18 with a text command on the
        /// adapter's Connection, plus its positional parameters. Nothing is executed here; each
        /// command only holds SQL and parameter definitions until a caller sets the values and runs
        /// it. The slot numbers are the only link between a command and the code that runs it, so
        /// reordering or inserting slots shifts every index that code relies on.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitializeCommands() {
            // The array holds exactly 19 commands, slots 0 to 18, and each of them is assigned
            // below. Adding a command means raising this size; otherwise writing slot 19 throws
            // IndexOutOfRangeException.
            this.commandCollection = new global::System.Data.OleDb.OleDbCommand[19];
            this.commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            // Each command takes the value of Connection at the moment this method runs. Every
            // slot below does the same, so all of them share one connection object.
            this.commandCollection[0].Connection = this.Connection;
            // Slot 0 reads the listed columns of every row, with no WHERE clause and no ORDER BY,
            // so row order is left to the database. LicenseKeysHistory has LicenseModel and
            // OrderStatus columns, which slots 16 and 17 write, but this list does not include
            // them.
            this.commandCollection[0].CommandText = "SELECT ID, ActivationKey, ComputerKey, ComputerID, UserID, ProductID, MajorVersio" +
                "n, MinorVersion, OrderDate, ActivationDate, LastAccessedDate, CreationDate, Acti" +
                "vationCount, OrderID, Comment, MaintenanceRenewalDate, MaintenancePlanNotificati" +
                "on, GenericLicense, ReleaseCount, ReleaseDate, NumLicenses, AvailableLicenses, C" +
                "omputerName, ClientVersion, Disabled, UserData1, AffiliateID, ReceiptID, Subscri" +
                "ptionExpiryDate, FloatingSeats, FloatingLicenseLocation, Properties, IP_Address," +
                " Features, ComputerType, SubscriptionDuration, BundleID, LegacyKey, MaxReleaseCo" +
                "unt, MaxReleasePeriodInDays, OrganizationID, OfflineExpiryDate FROM LicenseKeysH" +
                "istory";
            // CommandType.Text sends CommandText as a SQL statement, not as a stored procedure or
            // table name. Every slot in this method uses Text.
            this.commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[1] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[1].Connection = this.Connection;
            // Slot 1 has no WHERE clause and no parameters, so running it removes every row in the
            // table.
            this.commandCollection[1].CommandText = "DELETE FROM [LicenseKeysHistory]";
            this.commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[2] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[2].Connection = this.Connection;
            // Both conditions must hold, so only rows matching this key on this computer are
            // removed. Other rows with the same key but a different ComputerID stay. The two '?'
            // markers are filled in the order the parameters are added below.
            this.commandCollection[2].CommandText = "DELETE FROM [LicenseKeysHistory] WHERE (ActivationKey=? And ComputerID=?)";
            this.commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            // SourceVersion Original matters only when a DataAdapter fills this parameter from a
            // DataRow. In that case it takes the value as first loaded, not an edited one. When a
            // caller sets the value directly, the version has no effect. The size of 100 matches
            // the ActivationKey length used in every other slot.
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            // ComputerID is added second because it fills the second '?'. Swapping these two lines
            // would compare the key against ComputerID.
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this.commandCollection[3] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[3].Connection = this.Connection;
            // Slot 3 deletes by ID, so at most the rows sharing that one ID value are removed. A
            // missing ID deletes nothing and is not an error.
            this.commandCollection[3].CommandText = "DELETE FROM [LicenseKeysHistory] WHERE (ID=?)";
            this.commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            // Integer is a fixed-length type, so the size of 0 does not limit the value. The same
            // holds for every Integer, Date and Boolean parameter in this method.
            this.commandCollection[3].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            this.commandCollection[4] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[4].Connection = this.Connection;
            // Slot 4 returns every row for one activation key, with columns listed alphabetically
            // and no ORDER BY. OfflineExpiryDate, which slot 0 reads, is not in this list.
            this.commandCollection[4].CommandText = "SELECT ActivationCount, ActivationDate, ActivationKey, AffiliateID, AvailableLic" +
                "enses, BundleID, ClientVersion, Comment, ComputerID, ComputerKey, ComputerName, " +
                "ComputerType, CreationDate, Disabled, Features, FloatingLicenseLocation, Floatin" +
                "gSeats, GenericLicense, ID, IP_Address, LastAccessedDate, LegacyKey, Maintenance" +
                "PlanNotification, MaintenanceRenewalDate, MajorVersion, MaxReleaseCount, MaxRele" +
                "asePeriodInDays, MinorVersion, NumLicenses, OrderDate, OrderID, OrganizationID, " +
                "ProductID, Properties, ReceiptID, ReleaseCount, ReleaseDate, SubscriptionDuratio" +
                "n, SubscriptionExpiryDate, UserData1, UserID FROM LicenseKeysHistory WHERE (Acti" +
                "vationKey = ?)";
            this.commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            // The single parameter fills the one '?' in the WHERE clause. It is declared as WChar,
            // while the ActivationKey parameters in the other slots use VarWChar.
            this.commandCollection[4].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.WChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[5] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[5].Connection = this.Connection;
            // Slot 5 counts a key's rows whose ReleaseDate is strictly later than the given date.
            // Rows with a null ReleaseDate never count, because comparing NULL yields unknown.
            // Example: rows released on days 1, 5 and 10, with a cutoff of day 5, give a count of
            // 1, since day 5 is not greater than day 5.
            this.commandCollection[5].CommandText = "SELECT        COUNT(*) \r\nFROM            LicenseKeysHistory\r\nWHERE        (Acti" +
                "vationKey = ?) and (ReleaseDate > ?)\r\n";
            this.commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            // Parameter order follows the placeholders: key first, then the cutoff date.
            this.commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            // The cutoff is passed as an OLE DB Date value, so the comparison is done on dates,
            // not on text.
            this.commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ReleaseDate", global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ReleaseDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[6] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[6].Connection = this.Connection;
            // Slot 6 counts all history rows for one key regardless of dates or computers, and
            // returns 0 for an unknown key rather than no row.
            this.commandCollection[6].CommandText = "SELECT        COUNT(*) \r\nFROM            LicenseKeysHistory\r\nWHERE        (Acti" +
                "vationKey = ?)\r\n";
            this.commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.WChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[7] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[7].Connection = this.Connection;
            // Slot 7 narrows slot 5 to one computer. Example: if a key has rows after the cutoff
            // on computers A, A and B, slot 5 returns 3 while this returns 2 for ComputerID A.
            this.commandCollection[7].CommandText = "SELECT        COUNT(*) \r\nFROM            LicenseKeysHistory\r\nWHERE        (Acti" +
                "vationKey = ?) and (ReleaseDate > ?) and (ComputerID=?)\r\n";
            this.commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ReleaseDate", global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ReleaseDate", global::System.Data.DataRowVersion.Current, false, null));
            // ComputerID is the third placeholder, after the key and the cutoff date, and must
            // stay last in this list.
            this.commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[8] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[8].Connection = this.Connection;
            // Slot 8 returns a few columns of a key's rows released after the cutoff, oldest
            // release first because of ORDER BY ReleaseDate asc. Example: release dates 10, 3 and
            // 7 with a cutoff of 2 come back as 3, 7, 10. Null release dates are left out, as in
            // slot 5.
            this.commandCollection[8].CommandText = "SELECT ID, ActivationKey, ComputerKey, ComputerID, ComputerName,  ReleaseDate, " +
                "Disabled FROM LicenseKeysHistory WHERE        (ActivationKey = ?) and (Releas" +
                "eDate > ?) Order By ReleaseDate asc";
            this.commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[8].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            // This Date parameter has size 0 where slots 5 and 7 use 8. Because Date is
            // fixed-length, both declare the same value.
            this.commandCollection[8].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ReleaseDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ReleaseDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[9] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[9].Connection = this.Connection;
            // Slot 9 finds rows for the same computer ID, computer name and product whose
            // LicenseModel is 2 but whose ActivationKey differs from the one passed. The value 2
            // is written into the SQL, so callers cannot change it. Example: key K on computer C
            // for product 5 matches another key's model-2 row for C and product 5, but never K's
            // own rows.
            this.commandCollection[9].CommandText = "SELECT        ComputerID, ComputerName, Disabled, LicenseModel, ProductID, MaintenanceRenewalDate, SubscriptionExpiryDate, OrderDate, ActivationDate, LastAccessedDate, CreationDate\r\n" +
                "FROM            LicenseKeysHistory\r\n" +
                "WHERE        (ComputerID = ?) AND (ComputerName = ?) AND (ProductID = ?) AND (LicenseModel = 2) AND (ActivationKey <> ?)";
            this.commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            // The four parameters are added in the order of the four '?' markers: ComputerID,
            // ComputerName, ProductID, then the key to exclude.
            this.commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            // ProductID is bound as an integer. The string values around it are compared as text.
            this.commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ProductID", global::System.Data.DataRowVersion.Current, false, null));
            // This key is used with <>, so it is the key to leave out, not the one to find.
            this.commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[10] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[10].Connection = this.Connection;
            // Slot 10 is slot 9 without the ComputerName test, so it matches a superset of slot
            // 9's rows. It also returns ReleaseDate, which slot 9 does not select.
            this.commandCollection[10].CommandText = "SELECT        ComputerID, ComputerName, Disabled, LicenseModel, ProductID, OrderDate, ActivationDate, LastAccessedDate, MaintenanceRenewalDate, SubscriptionExpiryDate, ReleaseDate, CreationDate\r\n" +
                "FROM            LicenseKeysHistory\r\n" +
                "WHERE        (ComputerID = ?) AND (ProductID = ?) AND (LicenseModel = 2) AND (ActivationKey <> ?)";
            // With ComputerName gone, the placeholders are ComputerID, ProductID and the excluded
            // key, and the three parameters below follow that order.
            this.commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ProductID", global::System.Data.DataRowVersion.Current, false, null));
            // As in slot 9, rows with this ActivationKey are the ones excluded.
            this.commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[11] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[11].Connection = this.Connection;
            // Slots 11 to 15 and 18 take no parameters and act on the whole table. Each of slots
            // 11, 12, 14 and 15 rewrites only rows still holding the null (or empty) value it
            // looks for, so a second run finds nothing left to change.
            this.commandCollection[11].CommandText = "UPDATE LicenseKeysHistory Set ActivationCount=0 where ActivationCount is NULL";
            this.commandCollection[11].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[12] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[12].Connection = this.Connection;
            // Both null and the empty string become the literal 'None'. Example: rows with
            // AffiliateID null, '' and 'X' end as 'None', 'None' and 'X'.
            this.commandCollection[12].CommandText = "Update LicenseKeysHistory set AffiliateID=\'None\' where AffiliateID is null or Af" +
                "filiateID=\'\'";
            // Slot 12, like the other fill-in commands, is plain text with no parameters to bind.
            this.commandCollection[12].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[13] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[13].Connection = this.Connection;
            // CreationDate is copied from the same row's OrderDate. If OrderDate is also null,
            // CreationDate stays null and the row still matches on the next run.
            this.commandCollection[13].CommandText = "Update LicenseKeysHistory set CreationDate=OrderDate where CreationDate is null";
            this.commandCollection[13].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[14] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[14].Connection = this.Connection;
            // Rows with no Disabled value get 0, leaving rows that already hold a value untouched.
            this.commandCollection[14].CommandText = "UPDATE LicenseKeysHistory Set Disabled=0 where Disabled is NULL";
            this.commandCollection[14].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[15] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[15].Connection = this.Connection;
            // Only null OrderStatus values become 0. Existing statuses of any value are kept.
            this.commandCollection[15].CommandText = "UPDATE       LicenseKeysHistory\r\nSET                OrderStatus = 0 where Order" +
                "Status is null";
            this.commandCollection[15].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[16] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[16].Connection = this.Connection;
            // Slot 16 inserts one history row. ID is not in the column list. The columns that slot
            // 17 adds but this one lacks (MaintenancePlanNotification, BundleID, LegacyKey,
            // MaxReleaseCount, MaxReleasePeriodInDays, OrganizationID) get whatever the table
            // supplies for omitted columns. The parameters below are added in the same order as
            // this column list, which the positional binding requires.
            this.commandCollection[16].CommandText = "INSERT INTO LicenseKeysHistory\r\n" +
                "                         (ActivationKey, ComputerKey, ComputerID, UserID, OrderDate, ActivationDate, LastAccessedDate, CreationDate, ActivationCount, OrderID, Comment, MaintenanceRenewalDate, GenericLicense, ReleaseCount, \r\n" +
                "                         ReleaseDate, NumLicenses, AvailableLicenses, ComputerName, ClientVersion, UserData1, AffiliateID, ReceiptID, OrderStatus, ProductID, MajorVersion, MinorVersion, Disabled, SubscriptionExpiryDate, \r\n" +
                "                         IP_Address, SubscriptionDuration, LicenseModel, Features, FloatingSeats, FloatingLicenseLocation, Properties, ComputerType, OfflineExpiryDate)\r\n" +
                "VALUES        (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,?)";
            this.commandCollection[16].CommandType = global::System.Data.CommandType.Text;
            // The first parameter binds the first column, ActivationKey, and each following line
            // binds the next column in the list.
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            // Dates are bound as OLE DB Date. A null date needs DBNull.Value as the parameter
            // value for the column to be stored as NULL.
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrderDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrderDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CreationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CreationDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrderID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "OrderID", global::System.Data.DataRowVersion.Current, false, null));
            // Comment allows up to 4000 characters, the largest fixed size among these parameters.
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Comment", global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, "Comment", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MaintenanceRenewalDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenanceRenewalDate", global::System.Data.DataRowVersion.Current, false, null));
            // Boolean parameters carry size 2, and this type is used for the flag columns
            // GenericLicense and Disabled in this slot.
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("GenericLicense", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "GenericLicense", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ReleaseCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ReleaseCount", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ReleaseDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ReleaseDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NumLicenses", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NumLicenses", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AvailableLicenses", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AvailableLicenses", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            // A size of 2147483647 (int.MaxValue) sets no practical length limit on UserData1.
            // Properties uses the same size.
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserData1", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AffiliateID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ReceiptID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ReceiptID", global::System.Data.DataRowVersion.Current, false, null));
            // OrderStatus is written here, although slot 0 does not read it back.
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrderStatus", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrderStatus", global::System.Data.DataRowVersion.Current, false, null));
            // ProductID is the 24th value in this slot, while slot 17 binds it 5th. A caller
            // filling both slots by position must follow each slot's own order.
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ProductID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MajorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "MajorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MinorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "MinorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Disabled", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Disabled", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SubscriptionExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SubscriptionExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SubscriptionDuration", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SubscriptionDuration", global::System.Data.DataRowVersion.Current, false, null));
            // LicenseModel is stored as an integer. Slots 9 and 10 later select rows where this
            // column equals 2.
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseModel", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseModel", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Features", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Features", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("FloatingSeats", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "FloatingSeats", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("FloatingLicenseLocation", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "FloatingLicenseLocation", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Properties", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Properties", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null));
            // OfflineExpiryDate is the last column and therefore the last parameter. New columns
            // must be appended in both places at the same position.
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OfflineExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[17].Connection = this.Connection;
            // Slot 17 is a wider insert that also writes MaintenancePlanNotification, BundleID,
            // LegacyKey, MaxReleaseCount, MaxReleasePeriodInDays and OrganizationID. Its column
            // order differs from slot 16: ProductID and the version columns follow UserID, and
            // Disabled follows ClientVersion. The parameters below repeat this order exactly.
            this.commandCollection[17].CommandText = "INSERT INTO LicenseKeysHistory\r\n" +
                "                         (ActivationKey, ComputerKey, ComputerID, UserID, ProductID, MajorVersion, MinorVersion, OrderDate, ActivationDate, LastAccessedDate, CreationDate, ActivationCount, OrderID, Comment, MaintenanceRenewalDate, \r\n" +
                "                         GenericLicense, ReleaseCount, ReleaseDate, NumLicenses, AvailableLicenses, ComputerName, ClientVersion, Disabled, UserData1, AffiliateID, ReceiptID, OrderStatus, IP_Address, SubscriptionDuration, \r\n" +
                "                         MaintenancePlanNotification, SubscriptionExpiryDate, FloatingSeats, FloatingLicenseLocation, Properties, Features, LicenseModel, ComputerType, BundleID, LegacyKey, MaxReleaseCount, MaxReleasePeriodInDays, \r\n" +
                "                         OrganizationID, OfflineExpiryDate)\r\n" +
                "VALUES        (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,?)";
            this.commandCollection[17].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            // Here ProductID is the fifth placeholder, right after UserID.
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ProductID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MajorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "MajorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MinorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "MinorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrderDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrderDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CreationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CreationDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrderID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "OrderID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Comment", global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, "Comment", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MaintenanceRenewalDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenanceRenewalDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("GenericLicense", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "GenericLicense", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ReleaseCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ReleaseCount", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ReleaseDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ReleaseDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NumLicenses", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NumLicenses", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AvailableLicenses", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AvailableLicenses", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            // Disabled comes after ClientVersion in this slot, matching its place in the column
            // list.
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Disabled", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Disabled", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserData1", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AffiliateID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ReceiptID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ReceiptID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrderStatus", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrderStatus", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SubscriptionDuration", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SubscriptionDuration", global::System.Data.DataRowVersion.Current, false, null));
            // MaintenancePlanNotification is written only by this slot, as a Boolean between
            // SubscriptionDuration and SubscriptionExpiryDate.
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MaintenancePlanNotification", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanNotification", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SubscriptionExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SubscriptionExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("FloatingSeats", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "FloatingSeats", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("FloatingLicenseLocation", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "FloatingLicenseLocation", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Properties", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Properties", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Features", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Features", global::System.Data.DataRowVersion.Current, false, null));
            // LicenseModel is bound after Features here, while slot 16 binds it before Features.
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseModel", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseModel", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null));
            // BundleID and LegacyKey are text columns of 50 and 255 characters that slot 16 does
            // not set.
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BundleID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "BundleID", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LegacyKey", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "LegacyKey", global::System.Data.DataRowVersion.Current, false, null));
            // MaxReleaseCount and MaxReleasePeriodInDays are integers bound in that order, just
            // before OrganizationID.
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MaxReleaseCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaxReleaseCount", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MaxReleasePeriodInDays", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaxReleasePeriodInDays", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", global::System.Data.DataRowVersion.Current, false, null));
            // OfflineExpiryDate closes the list, as in slot 16.
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OfflineExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[18] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[18].Connection = this.Connection;
            // Slot 18 clears MaintenanceRenewalDate on every row whose MaintenancePlan equals 0.
            // Rows with a null MaintenancePlan do not match, because NULL = 0 is unknown, so they
            // keep their date.
            this.commandCollection[18].CommandText = "UPDATE       LicenseKeysHistory\r\nSET                MaintenanceRenewalDate =" +
                " null\r\nWHERE        MaintenancePlan=0";
            // Slot 18 is the last slot, so the whole array is filled once this line runs.
            this.commandCollection[18].CommandType = global::System.Data.CommandType.Text;
        }
    }
}
