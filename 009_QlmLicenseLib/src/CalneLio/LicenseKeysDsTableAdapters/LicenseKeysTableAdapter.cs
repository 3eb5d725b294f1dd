/*
 * Builds the OLE DB data adapter that moves rows between the dataset's LicenseKeys table and the
 * [LicenseKeys] database table. InitializeAdapter first maps the default result table and its 44
 * columns onto LicenseKeys, then creates DELETE, INSERT and UPDATE commands whose positional ?
 * placeholders are filled from row columns. DELETE and UPDATE find a row by its original ID and
 * also require each compared column to still hold its originally loaded value, with paired IsNull_
 * flags covering null originals. INSERT and the UPDATE SET list write current values, and ID is
 * never written. Each command takes its connection from this.Connection when the method runs.
 */
namespace CalneLio.LicenseKeysDsTableAdapters {

    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {

        /// <summary>
        /// Configures cnt completely: one table mapping, then the delete, insert and update
        /// commands, each with its full parameter list. Parameters are added in exactly the order
        /// their ? placeholders appear in the SQL text, because OLE DB binds placeholders by
        /// position, not by parameter name. Any column added to, removed from or reordered in a
        /// statement must be changed in the same place in its parameter list, or values land in the
        /// wrong columns. It sets no SelectCommand. DebuggerNonUserCode makes a debugger using Just
        /// My Code step over the method instead of into it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitializeAdapter() {
            // cnt is replaced by a new adapter on every call, so anything set on a previous
            // adapter, such as earlier mappings or commands, is dropped rather than merged. All
            // configuration below hangs off this instance, and the commands are useless until the
            // mapping and parameters have been attached to it.
            this.cnt = new System.Data.OleDb.OleDbDataAdapter();
            // A DataTableMapping tells the adapter which DataSet table and columns a result set or
            // an update corresponds to. Without it, Fill would put rows into a table literally
            // named Table, and Update would look for columns under the database names only, which
            // here happen to match the dataset names one for one.
            System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
            // Table is the name DbDataAdapter gives the first result set when Fill is called
            // without a source table name, so this mapping applies to the default fill and update
            // path. A call that passes a different source table name would not use this mapping.
            tableMapping.SourceTable = "Table";
            // Rows read from the default result land in, and rows are written back from, the
            // DataSet table named LicenseKeys. If that dataset table is renamed, this string must
            // change with it or the mapping silently stops matching.
            tableMapping.DataSetTable = "LicenseKeys";
            // Each column mapping pairs the database name with the same dataset name, so no
            // renaming happens; the entries still matter because a missing mapping falls back to
            // the adapter's MissingMappingAction. ID is mapped here but appears in no INSERT
            // column list and no SET clause; it is only read, and used as the Original_ID key in
            // DELETE and UPDATE.
            tableMapping.ColumnMappings.Add("ID", "ID");
            tableMapping.ColumnMappings.Add("ActivationKey", "ActivationKey");
            tableMapping.ColumnMappings.Add("ComputerKey", "ComputerKey");
            tableMapping.ColumnMappings.Add("ComputerID", "ComputerID");
            tableMapping.ColumnMappings.Add("UserID", "UserID");
            tableMapping.ColumnMappings.Add("ProductID", "ProductID");
            tableMapping.ColumnMappings.Add("MajorVersion", "MajorVersion");
            tableMapping.ColumnMappings.Add("MinorVersion", "MinorVersion");
            // OrderDate, like the other date columns mapped here, travels as a DateTime in the
            // dataset. The order of mappings in this list is independent of the order of columns
            // in the SQL statements below, since the adapter matches mappings by name.
            tableMapping.ColumnMappings.Add("OrderDate", "OrderDate");
            tableMapping.ColumnMappings.Add("ActivationDate", "ActivationDate");
            tableMapping.ColumnMappings.Add("LastAccessedDate", "LastAccessedDate");
            tableMapping.ColumnMappings.Add("ActivationCount", "ActivationCount");
            tableMapping.ColumnMappings.Add("OrderID", "OrderID");
            tableMapping.ColumnMappings.Add("Comment", "Comment");
            tableMapping.ColumnMappings.Add("MaintenanceRenewalDate", "MaintenanceRenewalDate");
            tableMapping.ColumnMappings.Add("GenericLicense", "GenericLicense");
            tableMapping.ColumnMappings.Add("ReleaseCount", "ReleaseCount");
            tableMapping.ColumnMappings.Add("ReleaseDate", "ReleaseDate");
            tableMapping.ColumnMappings.Add("NumLicenses", "NumLicenses");
            tableMapping.ColumnMappings.Add("AvailableLicenses", "AvailableLicenses");
            tableMapping.ColumnMappings.Add("ComputerName", "ComputerName");
            tableMapping.ColumnMappings.Add("ClientVersion", "ClientVersion");
            tableMapping.ColumnMappings.Add("Disabled", "Disabled");
            // UserData1 is mapped, inserted and set by UPDATE, but it is not part of any WHERE
            // clause below. A change made to it by someone else therefore does not stop a delete
            // or update of the same row from matching, and the later write simply overwrites it.
            tableMapping.ColumnMappings.Add("UserData1", "UserData1");
            tableMapping.ColumnMappings.Add("AffiliateID", "AffiliateID");
            tableMapping.ColumnMappings.Add("ReceiptID", "ReceiptID");
            tableMapping.ColumnMappings.Add("MaintenancePlanNotification", "MaintenancePlanNotification");
            tableMapping.ColumnMappings.Add("SubscriptionExpiryDate", "SubscriptionExpiryDate");
            tableMapping.ColumnMappings.Add("FloatingSeats", "FloatingSeats");
            tableMapping.ColumnMappings.Add("FloatingLicenseLocation", "FloatingLicenseLocation");
            // CreationDate is mapped here near the end of the list while the SQL statements place
            // it eleventh; that mismatch is harmless because mappings are looked up by name, but
            // parameter order in the commands must follow the SQL text, not this list.
            tableMapping.ColumnMappings.Add("CreationDate", "CreationDate");
            tableMapping.ColumnMappings.Add("IP_Address", "IP_Address");
            tableMapping.ColumnMappings.Add("Features", "Features");
            // Properties, like UserData1, is written by INSERT and UPDATE as LongVarWChar but
            // never compared in a WHERE clause, so concurrent edits to it are not detected by the
            // checks below.
            tableMapping.ColumnMappings.Add("Properties", "Properties");
            tableMapping.ColumnMappings.Add("SubscriptionDuration", "SubscriptionDuration");
            tableMapping.ColumnMappings.Add("ComputerType", "ComputerType");
            tableMapping.ColumnMappings.Add("BundleID", "BundleID");
            tableMapping.ColumnMappings.Add("LegacyKey", "LegacyKey");
            tableMapping.ColumnMappings.Add("MaxReleaseCount", "MaxReleaseCount");
            tableMapping.ColumnMappings.Add("MaxReleasePeriodInDays", "MaxReleasePeriodInDays");
            tableMapping.ColumnMappings.Add("OrganizationID", "OrganizationID");
            tableMapping.ColumnMappings.Add("OfflineExpiryDate", "OfflineExpiryDate");
            tableMapping.ColumnMappings.Add("OrderStatus", "OrderStatus");
            // LicenseModel is the last of the 44 mapped columns: ID, the 41 columns compared in
            // the WHERE clauses, plus UserData1 and Properties. A column missing from this list is
            // handled by the adapter's missing-mapping rules rather than copied straight through.
            tableMapping.ColumnMappings.Add("LicenseModel", "LicenseModel");
            // The mapping is registered before any command is built; the commands only name source
            // columns, and the adapter uses this mapping to turn those names into dataset columns
            // when it reads parameter values during Update.
            this.cnt.TableMappings.Add(tableMapping);

            // DbDataAdapter.Update runs this command once for each row in the Deleted state. Its
            // parameters read the row's Original version, which is the only version a deleted row
            // still has.
            this.cnt.DeleteCommand = new System.Data.OleDb.OleDbCommand();
            // The command receives whatever this.Connection returns at this moment. The delete,
            // insert and update commands are each given it the same way, so all three run on the
            // same connection object.
            this.cnt.DeleteCommand.Connection = this.Connection;
            // Deletes one row by ID, but only if all 41 listed columns still equal their
            // originally loaded values. Each column is tested as ((? = 1 AND col IS NULL) OR (col
            // = ?)): a null original sends 1 to the first placeholder, so only a row still null in
            // that column matches, since col = NULL is never true in SQL. A non-null original
            // sends 0, disabling the first branch and leaving plain equality. If no row matches,
            // zero rows are affected and DbDataAdapter.Update raises DBConcurrencyException unless
            // ContinueUpdateOnError is set.
            this.cnt.DeleteCommand.CommandText = "DELETE FROM [LicenseKeys] WHERE (([ID] = ?) AND ((? = 1 AND [ActivationKey] IS NULL) " +
                    "OR ([ActivationKey] = ?)) AND ((? = 1 AND [ComputerKey] IS NULL) OR ([ComputerKe" +
                    "y] = ?)) AND ((? = 1 AND [ComputerID] IS NULL) OR ([ComputerID] = ?)) AND ((? = " +
                    "1 AND [UserID] IS NULL) OR ([UserID] = ?)) AND ((? = 1 AND [ProductID] IS NULL) " +
                    "OR ([ProductID] = ?)) AND ((? = 1 AND [MajorVersion] IS NULL) OR ([MajorVersion]" +
                    " = ?)) AND ((? = 1 AND [MinorVersion] IS NULL) OR ([MinorVersion] = ?)) AND ((? " +
                    "= 1 AND [OrderDate] IS NULL) OR ([OrderDate] = ?)) AND ((? = 1 AND [ActivationDa" +
                    "te] IS NULL) OR ([ActivationDate] = ?)) AND ((? = 1 AND [LastAccessedDate] IS NU" +
                    "LL) OR ([LastAccessedDate] = ?)) AND ((? = 1 AND [CreationDate] IS NULL) OR ([Cr" +
                    "eationDate] = ?)) AND ((? = 1 AND [ActivationCount] IS NULL) OR ([ActivationCoun" +
                    "t] = ?)) AND ((? = 1 AND [OrderID] IS NULL) OR ([OrderID] = ?)) AND ((? = 1 AND " +
                    "[Comment] IS NULL) OR ([Comment] = ?)) AND ((? = 1 AND [MaintenanceRenewalDate] " +
                    "IS NULL) OR ([MaintenanceRenewalDate] = ?)) AND ((? = 1 AND [MaintenancePlanNotif" +
                    "ication] IS NULL) OR ([MaintenancePlanNotification] = ?)) AND ((? = 1 AND [Generi" +
                    "cLicense] IS NULL) OR ([GenericLicense] = ?)) AND ((? = 1 AND [ReleaseCount] IS " +
                    "NULL) OR ([ReleaseCount] = ?)) AND ((? = 1 AND [ReleaseDate] IS NULL) OR ([Releas" +
                    "eDate] = ?)) AND ((? = 1 AND [NumLicenses] IS NULL) OR ([NumLicenses] = ?)) AND " +
                    "((? = 1 AND [AvailableLicenses] IS NULL) OR ([AvailableLicenses] = ?)) AND ((? =" +
                    " 1 AND [ComputerName] IS NULL) OR ([ComputerName] = ?)) AND ((? = 1 AND [ClientV" +
                    "ersion] IS NULL) OR ([ClientVersion] = ?)) AND ((? = 1 AND [Disabled] IS NULL) OR" +
                    " ([Disabled] = ?)) AND ((? = 1 AND [AffiliateID] IS NULL) OR ([AffiliateID] = ?))" +
                    " AND ((? = 1 AND [ReceiptID] IS NULL) OR ([ReceiptID] = ?)) AND ((? = 1 AND [Subs" +
                    "criptionExpiryDate] IS NULL) OR ([SubscriptionExpiryDate] = ?)) AND ((? = 1 AND " +
                    "[FloatingSeats] IS NULL) OR ([FloatingSeats] = ?)) AND ((? = 1 AND [FloatingLice" +
                    "nseLocation] IS NULL) OR ([FloatingLicenseLocation] = ?)) AND ((? = 1 AND [Featur" +
                    "es] IS NULL) OR ([Features] = ?)) AND ((? = 1 AND [IP_Address] IS NULL) OR ([IP_A" +
                    "ddress] = ?)) AND ((? = 1 AND [LicenseModel] IS NULL) OR ([LicenseModel] = ?)) A" +
                    "ND ((? = 1 AND [SubscriptionDuration] IS NULL) OR ([SubscriptionDuration] = ?)) A" +
                    "ND ((? = 1 AND [OrderStatus] IS NULL) OR ([OrderStatus] = ?)) AND ((? = 1 AND [Co" +
                    "mputerType] IS NULL) OR ([ComputerType] = ?)) AND ((? = 1 AND [BundleID] IS NULL)" +
                    " OR ([BundleID] = ?)) AND ((? = 1 AND [LegacyKey] IS NULL) OR ([LegacyKey] = ?)) " +
                    "AND ((? = 1 AND [MaxReleaseCount] IS NULL) OR ([MaxReleaseCount] = ?)) AND ((? = " +
                    "1 AND [MaxReleasePeriodInDays] IS NULL) OR ([MaxReleasePeriodInDays] = ?)) AND ((" +
                    "? = 1 AND [OrganizationID] IS NULL) OR ([OrganizationID] = ?)) AND ((? = 1 AND [O" +
                    "fflineExpiryDate] IS NULL) OR ([OfflineExpiryDate] = ?)))";
            // CommandType.Text makes the provider treat CommandText as an SQL statement with ?
            // placeholders rather than as a table or stored procedure name.
            this.cnt.DeleteCommand.CommandType = System.Data.CommandType.Text;
            // Feeds the first ? in the WHERE clause. The constructor arguments are: name, provider
            // type, size 0, Input direction, precision 0, scale 0, source column ID, row version
            // Original, sourceColumnNullMapping false, and no fixed value. With sourceColumn and
            // sourceVersion set, the adapter copies the row's original ID into the parameter for
            // each row, so the value argument stays null.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ID", System.Data.DataRowVersion.Original, false, null));
            // sourceColumnNullMapping is true here, which makes the adapter send 1 when the
            // original ActivationKey is DBNull and 0 otherwise, not the column value itself. This
            // is why it is typed Integer even though ActivationKey is text. It fills the ? in (? =
            // 1 AND [ActivationKey] IS NULL), and every IsNull_ parameter in this file follows the
            // same pattern.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ActivationKey", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", System.Data.DataRowVersion.Original, true, null));
            // Carries the original ActivationKey text for the equality branch. Size 0 lets the
            // provider size a VarWChar parameter from the actual string, so no length limit is
            // enforced here. When the original is null this value is DBNull, the equality branch
            // yields unknown, and only the IsNull_ branch can match.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ActivationKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ComputerKey", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", System.Data.DataRowVersion.Original, true, null));
            // The IsNull_/Original_ pairs come in the same column order as the WHERE clause, so
            // column number k in that clause uses placeholders 2k and 2k+1, after Original_ID at
            // position 1. ComputerKey is column 2, so its pair fills positions 4 and 5.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ComputerKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ComputerID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerID", System.Data.DataRowVersion.Original, true, null));
            // ComputerID is sent as text, so the match is on the exact stored string; whether
            // letter case counts depends on the database's comparison rules.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ComputerID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_UserID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "UserID", System.Data.DataRowVersion.Original, true, null));
            // UserID is compared as a 32-bit Integer. If the original row value were larger than
            // Int32 allows, converting it to this parameter would fail before the statement ran.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_UserID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "UserID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ProductID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ProductID", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ProductID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ProductID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MajorVersion", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MajorVersion", System.Data.DataRowVersion.Original, true, null));
            // MajorVersion and MinorVersion are stored and compared as text, not numbers, so a
            // stored 2 and 02 are different values and a row holding one will not match an
            // original holding the other.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MajorVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "MajorVersion", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MinorVersion", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MinorVersion", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MinorVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "MinorVersion", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_OrderDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderDate", System.Data.DataRowVersion.Original, true, null));
            // Original dates in this delete command are typed DBTimeStamp, which carries date and
            // time down to fractions of a second. The comparison is exact equality, so the
            // original must be passed with the same date, time and fraction as stored, or the row
            // is treated as changed.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_OrderDate", System.Data.OleDb.OleDbType.DBTimeStamp, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ActivationDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ActivationDate", System.Data.OleDb.OleDbType.DBTimeStamp, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_LastAccessedDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_LastAccessedDate", System.Data.OleDb.OleDbType.DBTimeStamp, 0, System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_CreationDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "CreationDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_CreationDate", System.Data.OleDb.OleDbType.DBTimeStamp, 0, System.Data.ParameterDirection.Input, 0, 0, "CreationDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ActivationCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", System.Data.DataRowVersion.Original, true, null));
            // ActivationCount shows how the check catches concurrent changes. A row loaded with
            // ActivationCount 3 sends IsNull 0 and Original 3; if another process has since stored
            // 4, [ActivationCount] = 3 is false, the IsNull branch is false, no row is deleted,
            // and the adapter reports a concurrency violation for this row.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ActivationCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_OrderID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderID", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_OrderID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_Comment", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Comment", System.Data.DataRowVersion.Original, true, null));
            // Comment shows the null case. If the loaded Comment was DBNull, IsNull_Comment is 1
            // and Original_Comment is DBNull, so the test becomes (1 = 1 AND [Comment] IS NULL) OR
            // ([Comment] = NULL), which is true only while the stored Comment is still null. Had
            // someone stored abc, the row no longer matches.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_Comment", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Comment", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MaintenanceRenewalDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenanceRenewalDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MaintenanceRenewalDate", System.Data.OleDb.OleDbType.DBTimeStamp, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenanceRenewalDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MaintenancePlanNotification", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanNotification", System.Data.DataRowVersion.Original, true, null));
            // Boolean columns such as MaintenancePlanNotification are compared with an
            // OleDbType.Boolean value; the IsNull_ partner is still Integer, because it carries 1
            // or 0 rather than the flag.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MaintenancePlanNotification", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanNotification", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_GenericLicense", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "GenericLicense", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_GenericLicense", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "GenericLicense", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseCount", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseCount", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ReleaseDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ReleaseDate", System.Data.OleDb.OleDbType.DBTimeStamp, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_NumLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "NumLicenses", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_NumLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "NumLicenses", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_AvailableLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AvailableLicenses", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_AvailableLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AvailableLicenses", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ComputerName", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerName", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ComputerName", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerName", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ClientVersion", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ClientVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_Disabled", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Disabled", System.Data.DataRowVersion.Original, true, null));
            // Disabled is a Boolean column compared like the others, so a row whose Disabled flag
            // was switched after loading will not be deleted by this command.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_Disabled", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "Disabled", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_AffiliateID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_AffiliateID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ReceiptID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ReceiptID", System.Data.DataRowVersion.Original, true, null));
            // ReceiptID and the other identifier columns typed VarWChar are matched as text, with
            // the same exact-string rule as ComputerID.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ReceiptID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ReceiptID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_SubscriptionExpiryDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionExpiryDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_SubscriptionExpiryDate", System.Data.OleDb.OleDbType.DBTimeStamp, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionExpiryDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_FloatingSeats", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingSeats", System.Data.DataRowVersion.Original, true, null));
            // FloatingSeats is a 32-bit Integer count, compared exactly like ActivationCount.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_FloatingSeats", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingSeats", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_FloatingLicenseLocation", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingLicenseLocation", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_FloatingLicenseLocation", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingLicenseLocation", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_Features", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Features", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_Features", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Features", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_IP_Address", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "IP_Address", System.Data.DataRowVersion.Original, true, null));
            // IP_Address is compared as text, so the stored string has to match character for
            // character.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_IP_Address", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "IP_Address", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_LicenseModel", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "LicenseModel", System.Data.DataRowVersion.Original, true, null));
            // LicenseModel is sent as BigInt, a 64-bit integer, matching a long value in the row;
            // its IsNull_ partner is still a 32-bit Integer flag.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_LicenseModel", System.Data.OleDb.OleDbType.BigInt, 0, System.Data.ParameterDirection.Input, 0, 0, "LicenseModel", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_SubscriptionDuration", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionDuration", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_SubscriptionDuration", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionDuration", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_OrderStatus", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderStatus", System.Data.DataRowVersion.Original, true, null));
            // OrderStatus is the other BigInt column; like LicenseModel it must fit in 64 bits
            // when the original value is converted.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_OrderStatus", System.Data.OleDb.OleDbType.BigInt, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderStatus", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ComputerType", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerType", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ComputerType", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerType", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_BundleID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "BundleID", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_BundleID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "BundleID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_LegacyKey", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "LegacyKey", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_LegacyKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "LegacyKey", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MaxReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleaseCount", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MaxReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleaseCount", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MaxReleasePeriodInDays", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleasePeriodInDays", System.Data.DataRowVersion.Original, true, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MaxReleasePeriodInDays", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleasePeriodInDays", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_OrganizationID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", System.Data.DataRowVersion.Original, true, null));
            // OrganizationID is a 32-bit Integer, compared with the same null-or-equal pattern as
            // UserID.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_OrganizationID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_OfflineExpiryDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", System.Data.DataRowVersion.Original, true, null));
            // Final parameter of the delete command. OfflineExpiryDate is column 41 in the WHERE
            // clause, so its pair fills positions 82 and 83, and the list totals 83 parameters,
            // one per ? in the DELETE text. Adding or dropping a compared column means changing
            // both the text and this list together.
            this.cnt.DeleteCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_OfflineExpiryDate", System.Data.OleDb.OleDbType.DBTimeStamp, 0, System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", System.Data.DataRowVersion.Original, false, null));
            // DbDataAdapter.Update runs this command once for each row in the Added state, reading
            // the Current version of the row.
            this.cnt.InsertCommand = new System.Data.OleDb.OleDbCommand();
            // Uses the same connection object as the delete command, taken from this.Connection at
            // the same point.
            this.cnt.InsertCommand.Connection = this.Connection;
            // Lists 43 columns, every mapped column except ID, and 43 placeholders: 5 on the first
            // line, 10 on each of the next three, and 8 on the last. Because ID is never sent, the
            // database must supply it; nothing here reads the new value back into the row. A null
            // current value is sent as DBNull and stored as NULL.
            this.cnt.InsertCommand.CommandText = "INSERT INTO [LicenseKeys] ([ActivationKey], [ComputerKey], [ComputerID], [UserID]" +
                    ", [ProductID], [MajorVersion], [MinorVersion], [OrderDate], [ActivationDate], [L" +
                    "astAccessedDate], [CreationDate], [ActivationCount], [OrderID], [Comment], [Main" +
                    "tenanceRenewalDate], [MaintenancePlanNotification], [GenericLicense], [ReleaseCou" +
                    "nt], [ReleaseDate], [NumLicenses], [AvailableLicenses], [ComputerName], [ClientV" +
                    "ersion], [Disabled], [UserData1], [AffiliateID], [ReceiptID], [SubscriptionExpiry" +
                    "Date], [FloatingSeats], [FloatingLicenseLocation], [Features], [IP_Address], [Pr" +
                    "operties], [LicenseModel], [SubscriptionDuration], [OrderStatus], [ComputerType]" +
                    ", [BundleID], [LegacyKey], [MaxReleaseCount], [MaxReleasePeriodInDays], [Organiza" +
                    "tionID], [OfflineExpiryDate]) VALUES (?, ?, ?, ?, ?," +
                    " ?, ?, ?, ?, ?, ?, ?, ?, ?, ?," +
                    " ?, ?, ?, ?, ?, ?, ?, ?, ?, ?," +
                    " ?, ?, ?, ?, ?, ?, ?, ?, ?, ?," +
                    " ?, ?, ?, ?, ?, ?, ?, ?)";
            // As with delete, the text is run as an SQL statement, and its ? placeholders are
            // bound by position.
            this.cnt.InsertCommand.CommandType = System.Data.CommandType.Text;
            // Insert parameters are in the same order as the column list, one per placeholder,
            // each reading the row's Current version with sourceColumnNullMapping false. The
            // parameter names match the column names only for readability; the provider ignores
            // them when binding ? placeholders.
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ActivationKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ComputerKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ComputerID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerID", System.Data.DataRowVersion.Current, false, null));
            // UserID is the first numeric value sent; its Integer type means the row value must
            // fit in 32 bits.
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("UserID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "UserID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ProductID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ProductID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MajorVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "MajorVersion", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MinorVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "MinorVersion", System.Data.DataRowVersion.Current, false, null));
            // Insert sends dates typed Date, an OLE Automation date value, rather than the
            // DBTimeStamp type used for originals in the delete command. The value is taken from
            // the row's Current version.
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("OrderDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ActivationDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("LastAccessedDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("CreationDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "CreationDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ActivationCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("OrderID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Comment", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Comment", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MaintenanceRenewalDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenanceRenewalDate", System.Data.DataRowVersion.Current, false, null));
            // MaintenancePlanNotification and GenericLicense are written as Boolean values, so the
            // row must hold a bool or DBNull for them.
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MaintenancePlanNotification", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanNotification", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("GenericLicense", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "GenericLicense", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseCount", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ReleaseDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("NumLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "NumLicenses", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("AvailableLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AvailableLicenses", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ComputerName", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerName", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ClientVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Disabled", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "Disabled", System.Data.DataRowVersion.Current, false, null));
            // UserData1 is sent as LongVarWChar, a long Unicode text type, which is suited to text
            // longer than an ordinary VarWChar column holds.
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("UserData1", System.Data.OleDb.OleDbType.LongVarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "UserData1", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("AffiliateID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ReceiptID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ReceiptID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("SubscriptionExpiryDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionExpiryDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("FloatingSeats", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingSeats", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("FloatingLicenseLocation", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingLicenseLocation", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Features", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Features", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IP_Address", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "IP_Address", System.Data.DataRowVersion.Current, false, null));
            // Properties is the other long-text column and is inserted in position 33, between
            // IP_Address and LicenseModel, matching its place in the column list.
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Properties", System.Data.OleDb.OleDbType.LongVarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Properties", System.Data.DataRowVersion.Current, false, null));
            // LicenseModel is inserted as a 64-bit BigInt, the same type used when it is compared
            // in the delete and update WHERE clauses.
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("LicenseModel", System.Data.OleDb.OleDbType.BigInt, 0, System.Data.ParameterDirection.Input, 0, 0, "LicenseModel", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("SubscriptionDuration", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionDuration", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("OrderStatus", System.Data.OleDb.OleDbType.BigInt, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderStatus", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ComputerType", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerType", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("BundleID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "BundleID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("LegacyKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "LegacyKey", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MaxReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleaseCount", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MaxReleasePeriodInDays", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleasePeriodInDays", System.Data.DataRowVersion.Current, false, null));
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("OrganizationID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", System.Data.DataRowVersion.Current, false, null));
            // Last of the 43 insert parameters. If a mapped column is added to the INSERT text,
            // its parameter must be added at the matching position, or every later value shifts
            // one column over.
            this.cnt.InsertCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("OfflineExpiryDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", System.Data.DataRowVersion.Current, false, null));
            // DbDataAdapter.Update runs this command once for each row in the Modified state. It
            // reads both versions of the row: Current for the new values and Original for the
            // concurrency check.
            this.cnt.UpdateCommand = new System.Data.OleDb.OleDbCommand();
            this.cnt.UpdateCommand.Connection = this.Connection;
            // Overwrites all 43 writable columns with current values, then uses the same
            // 83-placeholder WHERE as the delete command, making 126 placeholders in all. So the
            // row is updated only if it still has its original ID and all 41 compared columns
            // still hold their originally loaded values or are still null where the original was
            // null. Zero affected rows makes DbDataAdapter.Update raise DBConcurrencyException
            // unless ContinueUpdateOnError is set.
            this.cnt.UpdateCommand.CommandText = "UPDATE [LicenseKeys] SET [ActivationKey] = ?, [ComputerKey] = ?, [ComputerID] = ?" +
                    ", [UserID] = ?, [ProductID] = ?, [MajorVersion] = ?, [MinorVersion] = ?, [OrderD" +
                    "ate] = ?, [ActivationDate] = ?, [LastAccessedDate] = ?, [CreationDate] = ?, [Ac" +
                    "tivationCount] = ?, [OrderID] = ?, [Comment] = ?, [MaintenanceRenewalDate] = ?, " +
                    "[MaintenancePlanNotification] = ?, [GenericLicense] = ?, [ReleaseCount] = ?, [Re" +
                    "leaseDate] = ?, [NumLicenses] = ?, [AvailableLicenses] = ?, [ComputerName] = ?, " +
                    "[ClientVersion] = ?, [Disabled] = ?, [UserData1] = ?, [AffiliateID] = ?, [Receip" +
                    "tID] = ?, [SubscriptionExpiryDate] = ?, [FloatingSeats] = ?, [FloatingLicenseLoc" +
                    "ation] = ?, [Features] = ?, [IP_Address] = ?, [Properties] = ?, [LicenseModel] =" +
                    " ?, [SubscriptionDuration] = ?, [OrderStatus] = ?, [ComputerType] = ?, [BundleID]" +
                    " = ?, [LegacyKey] = ?, [MaxReleaseCount] = ?, [MaxReleasePeriodInDays] = ?, [Org" +
                    "anizationID] = ?, [OfflineExpiryDate] = ? WHERE (([ID] = ?) AND ((? = 1 AND [Acti" +
                    "vationKey] IS NULL) OR ([ActivationKey] = ?)) AND ((? = 1 AND [ComputerKey] IS NUL" +
                    "L) OR ([ComputerKey] = ?)) AND ((? = 1 AND [ComputerID] IS NULL) OR ([ComputerID]" +
                    " = ?)) AND ((? = 1 AND [UserID] IS NULL) OR ([UserID] = ?)) AND ((? = 1 AND [Prod" +
                    "uctID] IS NULL) OR ([ProductID] = ?)) AND ((? = 1 AND [MajorVersion] IS NULL) OR (" +
                    "[MajorVersion] = ?)) AND ((? = 1 AND [MinorVersion] IS NULL) OR ([MinorVersion] =" +
                    " ?)) AND ((? = 1 AND [OrderDate] IS NULL) OR ([OrderDate] = ?)) AND ((? = 1 AND [A" +
                    "ctivationDate] IS NULL) OR ([ActivationDate] = ?)) AND ((? = 1 AND [LastAccessedDa" +
                    "te] IS NULL) OR ([LastAccessedDate] = ?)) AND ((? = 1 AND [CreationDate] IS NULL) " +
                    "OR ([CreationDate] = ?)) AND ((? = 1 AND [ActivationCount] IS NULL) OR ([Activation" +
                    "Count] = ?)) AND ((? = 1 AND [OrderID] IS NULL) OR ([OrderID] = ?)) AND ((? = 1 AND" +
                    " [Comment] IS NULL) OR ([Comment] = ?)) AND ((? = 1 AND [MaintenanceRenewalDate] IS" +
                    " NULL) OR ([MaintenanceRenewalDate] = ?)) AND ((? = 1 AND [MaintenancePlanNotifica" +
                    "tion] IS NULL) OR ([MaintenancePlanNotification] = ?)) AND ((? = 1 AND [GenericLice" +
                    "nse] IS NULL) OR ([GenericLicense] = ?)) AND ((? = 1 AND [ReleaseCount] IS NULL) OR" +
                    " ([ReleaseCount] = ?)) AND ((? = 1 AND [ReleaseDate] IS NULL) OR ([ReleaseDate] = ?" +
                    ")) AND ((? = 1 AND [NumLicenses] IS NULL) OR ([NumLicenses] = ?)) AND ((? = 1 AND [" +
                    "AvailableLicenses] IS NULL) OR ([AvailableLicenses] = ?)) AND ((? = 1 AND [Computer" +
                    "Name] IS NULL) OR ([ComputerName] = ?)) AND ((? = 1 AND [ClientVersion] IS NULL) OR" +
                    " ([ClientVersion] = ?)) AND ((? = 1 AND [Disabled] IS NULL) OR ([Disabled] = ?)) AN" +
                    "D ((? = 1 AND [AffiliateID] IS NULL) OR ([AffiliateID] = ?)) AND ((? = 1 AND [Recei" +
                    "ptID] IS NULL) OR ([ReceiptID] = ?)) AND ((? = 1 AND [SubscriptionExpiryDate] IS NU" +
                    "LL) OR ([SubscriptionExpiryDate] = ?)) AND ((? = 1 AND [FloatingSeats] IS NULL) OR " +
                    "([FloatingSeats] = ?)) AND ((? = 1 AND [FloatingLicenseLocation] IS NULL) OR ([Floa" +
                    "tingLicenseLocation] = ?)) AND ((? = 1 AND [Features] IS NULL) OR ([Features] = ?))" +
                    " AND ((? = 1 AND [IP_Address] IS NULL) OR ([IP_Address] = ?)) AND ((? = 1 AND [Lice" +
                    "nseModel] IS NULL) OR ([LicenseModel] = ?)) AND ((? = 1 AND [SubscriptionDuration] " +
                    "IS NULL) OR ([SubscriptionDuration] = ?)) AND ((? = 1 AND [OrderStatus] IS NULL) OR" +
                    " ([OrderStatus] = ?)) AND ((? = 1 AND [ComputerType] IS NULL) OR ([ComputerType] = " +
                    "?)) AND ((? = 1 AND [BundleID] IS NULL) OR ([BundleID] = ?)) AND ((? = 1 AND [Legac" +
                    "yKey] IS NULL) OR ([LegacyKey] = ?)) AND ((? = 1 AND [MaxReleaseCount] IS NULL) OR " +
                    "([MaxReleaseCount] = ?)) AND ((? = 1 AND [MaxReleasePeriodInDays] IS NULL) OR ([Max" +
                    "ReleasePeriodInDays] = ?)) AND ((? = 1 AND [OrganizationID] IS NULL) OR ([Organizat" +
                    "ionID] = ?)) AND ((? = 1 AND [OfflineExpiryDate] IS NULL) OR ([OfflineExpiryDate] =" +
                    " ?)))";
            // The update text is also sent as a plain SQL statement with positional placeholders.
            this.cnt.UpdateCommand.CommandType = System.Data.CommandType.Text;
            // The first 43 parameters fill the SET list in its order and read the Current version,
            // so every column is rewritten, including ones that have not changed in the row.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ActivationKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ComputerKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ComputerID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("UserID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "UserID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ProductID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ProductID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MajorVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "MajorVersion", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MinorVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "MinorVersion", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("OrderDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ActivationDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("LastAccessedDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", System.Data.DataRowVersion.Current, false, null));
            // CreationDate is in the SET list like any other column, so this command writes back
            // whatever the row currently holds for it, even if that is unchanged or null.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("CreationDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "CreationDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ActivationCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("OrderID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Comment", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Comment", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MaintenanceRenewalDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenanceRenewalDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MaintenancePlanNotification", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanNotification", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("GenericLicense", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "GenericLicense", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseCount", System.Data.DataRowVersion.Current, false, null));
            // ReleaseDate in the SET list is typed DBTimeStamp, whereas the other dates in this
            // list use Date. The value sent is still the row's current ReleaseDate.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ReleaseDate", System.Data.OleDb.OleDbType.DBTimeStamp, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("NumLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "NumLicenses", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("AvailableLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AvailableLicenses", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ComputerName", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerName", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ClientVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Disabled", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "Disabled", System.Data.DataRowVersion.Current, false, null));
            // UserData1 is set from the current row but, as in delete, has no entry in the WHERE
            // list, so a concurrent change to it is overwritten without a concurrency error.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("UserData1", System.Data.OleDb.OleDbType.LongVarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "UserData1", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("AffiliateID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ReceiptID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ReceiptID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("SubscriptionExpiryDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionExpiryDate", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("FloatingSeats", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingSeats", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("FloatingLicenseLocation", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingLicenseLocation", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Features", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Features", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IP_Address", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "IP_Address", System.Data.DataRowVersion.Current, false, null));
            // Properties is set at position 33 of the SET list and, like UserData1, is not checked
            // in the WHERE clause.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Properties", System.Data.OleDb.OleDbType.LongVarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Properties", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("LicenseModel", System.Data.OleDb.OleDbType.BigInt, 0, System.Data.ParameterDirection.Input, 0, 0, "LicenseModel", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("SubscriptionDuration", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionDuration", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("OrderStatus", System.Data.OleDb.OleDbType.BigInt, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderStatus", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ComputerType", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerType", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("BundleID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "BundleID", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("LegacyKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "LegacyKey", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MaxReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleaseCount", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("MaxReleasePeriodInDays", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleasePeriodInDays", System.Data.DataRowVersion.Current, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("OrganizationID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", System.Data.DataRowVersion.Current, false, null));
            // OfflineExpiryDate closes the SET list at position 43, typed DBTimeStamp like
            // ReleaseDate above. The WHERE parameters start right after it.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("OfflineExpiryDate", System.Data.OleDb.OleDbType.DBTimeStamp, 0, System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", System.Data.DataRowVersion.Current, false, null));
            // Original_ID fills placeholder 44, the [ID] = ? test. It reads the Original version,
            // so if the row's current ID differed from the loaded one, the update would still
            // target the row as it was loaded.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ID", System.Data.DataRowVersion.Original, false, null));
            // From here the IsNull_/Original_ pairs repeat the delete command's WHERE list,
            // shifted by 43. Column k in the WHERE clause uses positions 43 + 2k and 44 + 2k, so
            // ActivationKey (k = 1) fills 45 and 46. Every IsNull_ parameter again sends 1 for a
            // DBNull original and 0 otherwise.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ActivationKey", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ActivationKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ComputerKey", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ComputerKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ComputerID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerID", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ComputerID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_UserID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "UserID", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_UserID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "UserID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ProductID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ProductID", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ProductID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ProductID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MajorVersion", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MajorVersion", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MajorVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "MajorVersion", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MinorVersion", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MinorVersion", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MinorVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "MinorVersion", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_OrderDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderDate", System.Data.DataRowVersion.Original, true, null));
            // Original dates in the update WHERE clause are typed Date, unlike the DBTimeStamp
            // originals in the delete command. Matching is still exact, so the passed date must
            // equal the stored value for the row to be updated.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_OrderDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ActivationDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ActivationDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_LastAccessedDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_LastAccessedDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_CreationDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "CreationDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_CreationDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "CreationDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ActivationCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", System.Data.DataRowVersion.Original, true, null));
            // ActivationCount uses the same concurrency rule as in delete. With original 3 and a
            // stored 4, the WHERE clause fails, no row is updated, and the new SET values are not
            // written.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ActivationCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_OrderID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderID", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_OrderID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_Comment", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Comment", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_Comment", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Comment", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MaintenanceRenewalDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenanceRenewalDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MaintenanceRenewalDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenanceRenewalDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MaintenancePlanNotification", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanNotification", System.Data.DataRowVersion.Original, true, null));
            // Boolean originals use OleDbType.Boolean and are compared for equality with the
            // stored flag, with an Integer IsNull_ flag beside them.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MaintenancePlanNotification", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanNotification", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_GenericLicense", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "GenericLicense", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_GenericLicense", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "GenericLicense", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseCount", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseCount", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ReleaseDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ReleaseDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "ReleaseDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_NumLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "NumLicenses", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_NumLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "NumLicenses", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_AvailableLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AvailableLicenses", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_AvailableLicenses", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AvailableLicenses", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ComputerName", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerName", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ComputerName", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerName", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ClientVersion", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ClientVersion", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_Disabled", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Disabled", System.Data.DataRowVersion.Original, true, null));
            // Disabled is checked in the WHERE clause as well as set, so if another process
            // toggled it after loading, this update is refused rather than reverting the toggle.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_Disabled", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "Disabled", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_AffiliateID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_AffiliateID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ReceiptID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ReceiptID", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ReceiptID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "ReceiptID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_SubscriptionExpiryDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionExpiryDate", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_SubscriptionExpiryDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionExpiryDate", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_FloatingSeats", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingSeats", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_FloatingSeats", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingSeats", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_FloatingLicenseLocation", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingLicenseLocation", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_FloatingLicenseLocation", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "FloatingLicenseLocation", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_Features", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Features", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_Features", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Features", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_IP_Address", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "IP_Address", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_IP_Address", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "IP_Address", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_LicenseModel", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "LicenseModel", System.Data.DataRowVersion.Original, true, null));
            // LicenseModel's original is compared as BigInt, the same type it is written with in
            // position 34 of the SET list.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_LicenseModel", System.Data.OleDb.OleDbType.BigInt, 0, System.Data.ParameterDirection.Input, 0, 0, "LicenseModel", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_SubscriptionDuration", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionDuration", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_SubscriptionDuration", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SubscriptionDuration", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_OrderStatus", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderStatus", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_OrderStatus", System.Data.OleDb.OleDbType.BigInt, 0, System.Data.ParameterDirection.Input, 0, 0, "OrderStatus", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_ComputerType", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerType", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_ComputerType", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "ComputerType", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_BundleID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "BundleID", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_BundleID", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "BundleID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_LegacyKey", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "LegacyKey", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_LegacyKey", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "LegacyKey", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MaxReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleaseCount", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MaxReleaseCount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleaseCount", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_MaxReleasePeriodInDays", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleasePeriodInDays", System.Data.DataRowVersion.Original, true, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_MaxReleasePeriodInDays", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "MaxReleasePeriodInDays", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_OrganizationID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", System.Data.DataRowVersion.Original, true, null));
            // OrganizationID is column 40 in the WHERE list, so its pair takes positions 123 and
            // 124.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_OrganizationID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", System.Data.DataRowVersion.Original, false, null));
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("IsNull_OfflineExpiryDate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", System.Data.DataRowVersion.Original, true, null));
            // Final parameter, at position 126 and matching the last ? in the UPDATE text. After
            // this, cnt holds the mapping and the three commands, all bound to the connection read
            // from this.Connection at the start.
            this.cnt.UpdateCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_OfflineExpiryDate", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", System.Data.DataRowVersion.Original, false, null));
        }
    }
}
