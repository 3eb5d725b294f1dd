/*
 * Sets up the OleDbDataAdapter that moves rows between the LicenseKeys database table and the
 * LicenseKeys table of a typed DataSet. InitializeAdapter builds a table mapping for 44 columns
 * and three parameterized commands: an INSERT of 43 columns, and an UPDATE and a DELETE that find
 * the row by its original LicId and by the original value or nullness of 41 other columns. When
 * the adapter's Update runs, it picks the insert, update or delete command from each DataRow's
 * state. It then fills the positional ? placeholders from the row's Current or Original values, so
 * a row changed by another writer since it was read is matched by nothing. No query runs here; the
 * method only configures the adapter, and all three commands take the Connection value read while
 * it runs.
 */
namespace CalneLio.LicenseKeysDsTableAdapters {
    
    
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Builds a new adapter, its table mapping and its three write commands in one pass, and
        /// stores the adapter in the dataAdapter field. The attribute on this line tells a debugger
        /// to treat the method as non-user code, so stepping with Just My Code passes over it.
        /// Calling the method a second time throws away the earlier adapter with its commands and
        /// parameters and builds a fresh set. No SELECT command is assigned in this method, so any
        /// read query must be set up elsewhere before Fill is used.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitializeAdapter() {
            // The adapter is created first because every later step adds a mapping or a command to
            // it. Assigning the field replaces any adapter that was stored there before, so an
            // object that still holds a reference to the old adapter keeps using the old commands.
            this.dataAdapter = new global::System.Data.OleDb.OleDbDataAdapter();
            // The table mapping tells the adapter which DataSet table and columns receive a result
            // set read by Fill. It also tells Update which DataRow column feeds each parameter,
            // because every parameter below names a source column in the DataSet and not in the
            // database.
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            // "Table" is the name DataAdapter.Fill gives to the first result set when no other
            // name is passed. Keeping that name here lets a plain Fill of a DataSet land in
            // LicenseKeys instead of creating a new table called "Table".
            tableMapping.SourceTable = "Table";
            // DataSetTable must match the typed table's name exactly; if the two differ, Fill
            // creates or uses a table with the name given here, and the typed accessors will not
            // see the loaded rows.
            tableMapping.DataSetTable = "LicenseKeys";
            // Every mapping pairs a result-set column with a DataSet column of the same name, so
            // the mapping changes no names. It still controls which columns are kept. LicId is the
            // one column that the UPDATE and DELETE compare without a null test and that the
            // INSERT never sends.
            tableMapping.ColumnMappings.Add("LicId", "LicId");
            tableMapping.ColumnMappings.Add("RmsId", "RmsId");
            tableMapping.ColumnMappings.Add("SiteId", "SiteId");
            tableMapping.ColumnMappings.Add("LicGuId", "LicGuId");
            // LicNumber is mapped here under its own name. The order of these mappings has no
            // effect on the commands, because each parameter looks up its value by source column
            // name and not by position in this list.
            tableMapping.ColumnMappings.Add("LicNumber", "LicNumber");
            tableMapping.ColumnMappings.Add("LicVersion", "LicVersion");
            tableMapping.ColumnMappings.Add("LicMode", "LicMode");
            tableMapping.ColumnMappings.Add("LicType", "LicType");
            // LicDateDeb and LicDateFin come next in the mapping. In the write commands they sit
            // at positions 8 and 9 of the INSERT list and of the UPDATE SET list. Position in this
            // mapping and position in the SQL are independent of each other.
            tableMapping.ColumnMappings.Add("LicDateDeb", "LicDateDeb");
            tableMapping.ColumnMappings.Add("LicDateFin", "LicDateFin");
            tableMapping.ColumnMappings.Add("LicDateUpd", "LicDateUpd");
            tableMapping.ColumnMappings.Add("LicDateVerif", "LicDateVerif");
            // LicLastAction and LicExp are mapped like the rest. Their UPDATE and DELETE
            // parameters still use the Original row version, so an edit to either column in the
            // DataSet is compared against the database using the value that was first loaded.
            tableMapping.ColumnMappings.Add("LicLastAction", "LicLastAction");
            tableMapping.ColumnMappings.Add("LicExp", "LicExp");
            tableMapping.ColumnMappings.Add("LicIdFile", "LicIdFile");
            tableMapping.ColumnMappings.Add("LicInfo1", "LicInfo1");
            tableMapping.ColumnMappings.Add("LicInfo2", "LicInfo2");
            tableMapping.ColumnMappings.Add("LicInfo3", "LicInfo3");
            // SiteLogin, SitePassword and SiteMail start the block of site columns. All three also
            // appear in the optimistic WHERE clauses, so a change to any of them by another writer
            // makes a later update or delete of the same row match zero rows.
            tableMapping.ColumnMappings.Add("SiteLogin", "SiteLogin");
            tableMapping.ColumnMappings.Add("SitePassword", "SitePassword");
            tableMapping.ColumnMappings.Add("SiteMail", "SiteMail");
            tableMapping.ColumnMappings.Add("SiteLicCount", "SiteLicCount");
            tableMapping.ColumnMappings.Add("LicSiteGuId", "LicSiteGuId");
            // SiteType is mapped and is written by INSERT and UPDATE, but it has no Is_Null or
            // Original pair and does not appear in either WHERE clause. A change to SiteType by
            // another writer therefore does not stop an update or delete of that row.
            tableMapping.ColumnMappings.Add("SiteType", "SiteType");
            tableMapping.ColumnMappings.Add("SiteIdDef", "SiteIdDef");
            tableMapping.ColumnMappings.Add("SiteDateDeb", "SiteDateDeb");
            tableMapping.ColumnMappings.Add("SiteDateFin", "SiteDateFin");
            tableMapping.ColumnMappings.Add("SiteTimeRestrict", "SiteTimeRestrict");
            tableMapping.ColumnMappings.Add("SiteLimitValue", "SiteLimitValue");
            tableMapping.ColumnMappings.Add("SiteLimitType", "SiteLimitType");
            // SiteMode appears late in this mapping but eleventh in the INSERT column list and the
            // UPDATE SET list. Because parameters find their values by source column name, the
            // differing positions do not matter here. What matters is that each command's
            // parameter order matches its own SQL text.
            tableMapping.ColumnMappings.Add("SiteMode", "SiteMode");
            tableMapping.ColumnMappings.Add("SiteLastAction", "SiteLastAction");
            tableMapping.ColumnMappings.Add("SiteCltCount", "SiteCltCount");
            // SiteCltCountMNG, like SiteType, is written by INSERT and UPDATE but is left out of
            // both WHERE clauses. It therefore takes no part in the check that the database row
            // still holds the values first read.
            tableMapping.ColumnMappings.Add("SiteCltCountMNG", "SiteCltCountMNG");
            tableMapping.ColumnMappings.Add("SiteCltCountPO", "SiteCltCountPO");
            tableMapping.ColumnMappings.Add("SiteCltCountSUP", "SiteCltCountSUP");
            tableMapping.ColumnMappings.Add("SiteCltCountRES", "SiteCltCountRES");
            tableMapping.ColumnMappings.Add("SiteCltCountDS", "SiteCltCountDS");
            tableMapping.ColumnMappings.Add("SiteCltCountMONO", "SiteCltCountMONO");
            tableMapping.ColumnMappings.Add("SiteCltCountREF", "SiteCltCountREF");
            tableMapping.ColumnMappings.Add("SiteCltCountFF", "SiteCltCountFF");
            tableMapping.ColumnMappings.Add("SiteCltCountNB", "SiteCltCountNB");
            tableMapping.ColumnMappings.Add("SiteCltCountOF", "SiteCltCountOF");
            // SiteCltCountVirtual is the last of the 44 mappings: LicId, the 41 columns that the
            // WHERE clauses compare, and the two that they skip, SiteType and SiteCltCountMNG. A
            // column added to the table later needs a mapping here as well as parameters in each
            // command that should carry it.
            tableMapping.ColumnMappings.Add("SiteCltCountVirtual", "SiteCltCountVirtual");
            // The mapping takes effect only once it is in the adapter's TableMappings. Without
            // this line, Fill would load results into a table named "Table", and Update would look
            // for source columns there instead of in LicenseKeys.
            this.dataAdapter.TableMappings.Add(tableMapping);
            // The delete command is used by the adapter's Update for each DataRow in the Deleted
            // state. A deleted row only has Original values, which is why every parameter of this
            // command reads the Original version.
            this.dataAdapter.DeleteCommand = new global::System.Data.OleDb.OleDbCommand();
            // The command takes the value of the Connection property at the moment this line runs.
            // Each write command repeats the same assignment, so all three share whatever
            // connection object that property returned.
            this.dataAdapter.DeleteCommand.Connection = this.Connection;
            // The DELETE removes a row only if LicId and 41 other columns still hold the values
            // first read. Each "(? = 1 AND col IS NULL) OR (col = ?)" test exists because col =
            // NULL is never true in SQL. When the original RmsId was null, the first ? gets 1, and
            // the test passes only while RmsId is still null. When it was "A1", the first ? gets
            // 0, and the test passes only while RmsId = "A1". Zero matched rows makes Update raise
            // a DBConcurrencyException unless ContinueUpdateOnError is set.
            this.dataAdapter.DeleteCommand.CommandText = "DELETE FROM [LicenseKeys] WHERE (([LicId] = ?)" +
                " AND ((? = 1 AND [RmsId] IS NULL) OR ([RmsId] = ?))" +
                " AND ((? = 1 AND [SiteId] IS NULL) OR ([SiteId] = ?))" +
                " AND ((? = 1 AND [LicGuId] IS NULL) OR ([LicGuId] = ?))" +
                " AND ((? = 1 AND [LicNumber] IS NULL) OR ([LicNumber] = ?))" +
                " AND ((? = 1 AND [LicVersion] IS NULL) OR ([LicVersion] = ?))" +
                " AND ((? = 1 AND [LicMode] IS NULL) OR ([LicMode] = ?))" +
                " AND ((? = 1 AND [LicType] IS NULL) OR ([LicType] = ?))" +
                " AND ((? = 1 AND [LicDateDeb] IS NULL) OR ([LicDateDeb] = ?))" +
                " AND ((? = 1 AND [LicDateFin] IS NULL) OR ([LicDateFin] = ?))" +
                " AND ((? = 1 AND [LicDateUpd] IS NULL) OR ([LicDateUpd] = ?))" +
                " AND ((? = 1 AND [SiteMode] IS NULL) OR ([SiteMode] = ?))" +
                " AND ((? = 1 AND [LicDateVerif] IS NULL) OR ([LicDateVerif] = ?))" +
                " AND ((? = 1 AND [LicLastAction] IS NULL) OR ([LicLastAction] = ?))" +
                " AND ((? = 1 AND [LicExp] IS NULL) OR ([LicExp] = ?))" +
                " AND ((? = 1 AND [LicIdFile] IS NULL) OR ([LicIdFile] = ?))" +
                " AND ((? = 1 AND [SiteDateFin] IS NULL) OR ([SiteDateFin] = ?))" +
                " AND ((? = 1 AND [LicInfo1] IS NULL) OR ([LicInfo1] = ?))" +
                " AND ((? = 1 AND [LicInfo2] IS NULL) OR ([LicInfo2] = ?))" +
                " AND ((? = 1 AND [LicInfo3] IS NULL) OR ([LicInfo3] = ?))" +
                " AND ((? = 1 AND [SiteLogin] IS NULL) OR ([SiteLogin] = ?))" +
                " AND ((? = 1 AND [SitePassword] IS NULL) OR ([SitePassword] = ?))" +
                " AND ((? = 1 AND [SiteMail] IS NULL) OR ([SiteMail] = ?))" +
                " AND ((? = 1 AND [SiteLicCount] IS NULL) OR ([SiteLicCount] = ?))" +
                " AND ((? = 1 AND [LicSiteGuId] IS NULL) OR ([LicSiteGuId] = ?))" +
                " AND ((? = 1 AND [SiteIdDef] IS NULL) OR ([SiteIdDef] = ?))" +
                " AND ((? = 1 AND [SiteDateDeb] IS NULL) OR ([SiteDateDeb] = ?))" +
                " AND ((? = 1 AND [SiteTimeRestrict] IS NULL) OR ([SiteTimeRestrict] = ?))" +
                " AND ((? = 1 AND [SiteLimitValue] IS NULL) OR ([SiteLimitValue] = ?))" +
                " AND ((? = 1 AND [SiteLimitType] IS NULL) OR ([SiteLimitType] = ?))" +
                " AND ((? = 1 AND [SiteCltCount] IS NULL) OR ([SiteCltCount] = ?))" +
                " AND ((? = 1 AND [SiteLastAction] IS NULL) OR ([SiteLastAction] = ?))" +
                " AND ((? = 1 AND [SiteCltCountVirtual] IS NULL) OR ([SiteCltCountVirtual] = ?))" +
                " AND ((? = 1 AND [SiteCltCountPO] IS NULL) OR ([SiteCltCountPO] = ?))" +
                " AND ((? = 1 AND [SiteCltCountOF] IS NULL) OR ([SiteCltCountOF] = ?))" +
                " AND ((? = 1 AND [SiteCltCountSUP] IS NULL) OR ([SiteCltCountSUP] = ?))" +
                " AND ((? = 1 AND [SiteCltCountRES] IS NULL) OR ([SiteCltCountRES] = ?))" +
                " AND ((? = 1 AND [SiteCltCountDS] IS NULL) OR ([SiteCltCountDS] = ?))" +
                " AND ((? = 1 AND [SiteCltCountMONO] IS NULL) OR ([SiteCltCountMONO] = ?))" +
                " AND ((? = 1 AND [SiteCltCountREF] IS NULL) OR ([SiteCltCountREF] = ?))" +
                " AND ((? = 1 AND [SiteCltCountFF] IS NULL) OR ([SiteCltCountFF] = ?))" +
                " AND ((? = 1 AND [SiteCltCountNB] IS NULL) OR ([SiteCltCountNB] = ?)))";
            // CommandType.Text with ? markers means OleDb binds parameters purely by their
            // position in the Parameters collection. The names given to the parameters below are
            // labels only, so their order must follow the ? markers in the SQL text one by one.
            this.dataAdapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            // Original_LicId fills placeholder 1, the plain "[LicId] = ?" test. The arguments are,
            // in order, the name, OleDb type, size 0, Input direction, precision 0, scale 0,
            // source column, row version, null-mapping flag and initial value null. Unlike the
            // other columns, LicId has no null test, so a row whose original LicId was null would
            // match nothing.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicId", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicId", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_RmsId fills placeholder 2. Its true null-mapping flag makes the adapter send
            // 1 when the row's original RmsId is DBNull and 0 otherwise, whatever the column
            // holds. For example, an original of DBNull gives 1, so "1 = 1 AND [RmsId] IS NULL"
            // decides the match.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_RmsId", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RmsId", global::System.Data.DataRowVersion.Original, true, null));
            // Original_RmsId fills placeholder 3, the "[RmsId] = ?" half of the test. When the
            // original is DBNull this comparison can never be true, and the Is_Null test before it
            // decides the match instead. Each later pair uses the same two-parameter pattern for
            // its own column.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_RmsId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RmsId", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteId", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteId", global::System.Data.DataRowVersion.Original, true, null));
            // Original_SiteId fills placeholder 5, after Is_Null_SiteId at 4. With LicId at 1, the
            // k-th compared column in the WHERE clause takes placeholders 2k and 2k+1; SiteId is
            // the second column, so it takes 4 and 5.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteId", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicGuId", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicGuId", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicGuId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicGuId", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicNumber", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicNumber", global::System.Data.DataRowVersion.Original, true, null));
            // Original_LicNumber fills placeholder 9, with Is_Null_LicNumber at 8, since LicNumber
            // is the fourth compared column. Every Is_Null parameter is an Integer carrying 0 or
            // 1, whatever the type of the column it describes.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicNumber", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicNumber", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicVersion", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicVersion", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicVersion", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicVersion", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicMode", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicMode", global::System.Data.DataRowVersion.Original, true, null));
            // Original_LicMode fills placeholder 13, after Is_Null_LicMode at 12. If LicMode was
            // first read as "X" and another writer has since set it to "Y", the test becomes (0 =
            // 1 AND ...) OR ("Y" = "X"). That is false, so the whole DELETE affects no rows.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicMode", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicMode", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicType", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicType", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicType", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicDateDeb", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateDeb", global::System.Data.DataRowVersion.Original, true, null));
            // Original_LicDateDeb fills placeholder 17, after Is_Null_LicDateDeb at 16. The value
            // sent is the row's Original version, so editing LicDateDeb in the DataSet before
            // deleting the row does not change what the DELETE compares against.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicDateDeb", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateDeb", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicDateFin", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateFin", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicDateFin", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateFin", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicDateUpd", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateUpd", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicDateUpd", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateUpd", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteMode fills placeholder 22 and Original_SiteMode 23, because SiteMode is
            // the eleventh compared column in the SQL. Its position comes from the WHERE text, not
            // from the mapping list, where SiteMode appears much later.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteMode", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMode", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteMode", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMode", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicDateVerif", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateVerif", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicDateVerif", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateVerif", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicLastAction", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicLastAction", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicLastAction", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicLastAction", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_LicExp fills placeholder 28 and Original_LicExp 29 on the next line; LicExp
            // is the fourteenth column compared by the DELETE.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicExp", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicExp", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicExp", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicExp", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicIdFile", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicIdFile", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicIdFile", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicIdFile", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteDateFin fills placeholder 32 and Original_SiteDateFin 33. SiteDateFin is
            // the sixteenth compared column, placed in the SQL just after LicIdFile and before
            // LicInfo1.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteDateFin", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateFin", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteDateFin", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateFin", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicInfo1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo1", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicInfo1", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo1", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicInfo2", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo2", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicInfo2", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo2", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_LicInfo3 fills placeholder 38 and Original_LicInfo3 39. LicInfo1 to LicInfo3
            // occupy placeholders 34 to 39 as three consecutive pairs.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicInfo3", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo3", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicInfo3", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo3", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteLogin", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLogin", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteLogin", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLogin", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SitePassword", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SitePassword", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SitePassword", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SitePassword", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteMail fills placeholder 44 and Original_SiteMail 45; SiteMail is the
            // twenty-second compared column.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteMail", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMail", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteMail", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMail", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteLicCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLicCount", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteLicCount", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLicCount", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_LicSiteGuId fills placeholder 48 and Original_LicSiteGuId 49. After
            // LicSiteGuId the SQL goes straight to SiteIdDef, because SiteType, which comes
            // between them in the INSERT list, is not compared.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicSiteGuId", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicSiteGuId", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicSiteGuId", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicSiteGuId", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteIdDef", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteIdDef", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteIdDef", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteIdDef", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteDateDeb", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateDeb", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteDateDeb", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateDeb", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteTimeRestrict fills placeholder 54 and Original_SiteTimeRestrict 55,
            // making it the twenty-seventh compared column.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteTimeRestrict", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteTimeRestrict", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteTimeRestrict", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteTimeRestrict", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteLimitValue", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitValue", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteLimitValue", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitValue", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteLimitType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitType", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteLimitType", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitType", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteCltCount fills placeholder 60 and Original_SiteCltCount 61.
            // SiteLastAction follows at 62 and 63 before the run of SiteCltCount variants starts.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCount", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCount", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCount", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteLastAction", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLastAction", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteLastAction", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLastAction", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteCltCountVirtual fills placeholder 64 and its Original 65. In the WHERE
            // text SiteCltCountVirtual comes before SiteCltCountPO, and SiteCltCountMNG, which
            // comes before Virtual in the SET list, is absent. Moving any pair would shift every
            // placeholder after it.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountVirtual", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountVirtual", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountVirtual", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountVirtual", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountPO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountPO", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountPO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountPO", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountOF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountOF", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountOF", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountOF", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteCltCountSUP fills placeholder 70 and its Original 71; PO and OF occupy
            // 66 to 69 just before it.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountSUP", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountSUP", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountSUP", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountSUP", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountRES", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountRES", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountRES", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountRES", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountDS", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountDS", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountDS", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountDS", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteCltCountMONO fills placeholder 76 and its Original 77, after RES at 72
            // and 73 and DS at 74 and 75.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountMONO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountMONO", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountMONO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountMONO", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountREF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountREF", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountREF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountREF", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountFF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountFF", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountFF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountFF", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteCltCountNB fills placeholder 82 and Original_SiteCltCountNB 83, the last
            // marker in the DELETE. That gives 1 + 41 × 2 = 83 parameters, matching the 83 ?
            // markers. Adding a compared column means adding one test to the SQL and one pair here
            // at the same relative place.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountNB", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountNB", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountNB", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountNB", global::System.Data.DataRowVersion.Original, false, null));
            // The insert command is used for each DataRow in the Added state. Such a row has no
            // Original version, which is why every insert parameter reads the Current version.
            this.dataAdapter.InsertCommand = new global::System.Data.OleDb.OleDbCommand();
            // Like the delete command, this takes the Connection value at this moment, so inserts
            // run on the same connection object as updates and deletes.
            this.dataAdapter.InsertCommand.Connection = this.Connection;
            // The INSERT lists 43 columns and 43 ? markers; LicId is the only mapped column left
            // out, so no LicId value is sent. The text has no statement that returns a key, so
            // nothing in this command writes a database-side LicId back into the DataRow. A later
            // update or delete of that row compares against whatever LicId the row held locally.
            this.dataAdapter.InsertCommand.CommandText = "INSERT INTO [LicenseKeys] ([RmsId], [SiteId], [LicGuId], [LicNumber], [LicVersion], [LicMode], [LicType], " +
                "[LicDateDeb], [LicDateFin], [LicDateUpd], [SiteMode], [LicDateVerif], [LicLastAction], [LicExp], [LicIdFile], " +
                "[SiteDateFin], [LicInfo1], [LicInfo2], [LicInfo3], [SiteLogin], [SitePassword], [SiteMail], [SiteLicCount], " +
                "[LicSiteGuId], [SiteType], [SiteIdDef], [SiteDateDeb], [SiteTimeRestrict], [SiteLimitValue], [SiteLimitType], " +
                "[SiteCltCount], [SiteLastAction], [SiteCltCountMNG], [SiteCltCountVirtual], [SiteCltCountPO], [SiteCltCountOF], " +
                "[SiteCltCountSUP], [SiteCltCountRES], [SiteCltCountDS], [SiteCltCountMONO], [SiteCltCountREF], [SiteCltCountFF], " +
                "[SiteCltCountNB]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, " +
                "?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            // Positional binding applies here too: the k-th parameter added below fills the k-th ?
            // in the VALUES list, so the parameter order must mirror the column list in the INSERT
            // text.
            this.dataAdapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            // RmsId fills placeholder 1 from the row's Current value. Insert parameters have no
            // null-mapping flag, so a DBNull in the row is sent as SQL NULL for that column.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RmsId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RmsId", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteId", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicGuId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicGuId", global::System.Data.DataRowVersion.Current, false, null));
            // LicNumber fills placeholder 4 and LicVersion placeholder 5. Both read the Current
            // value of the row being added.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicNumber", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicNumber", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicVersion", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicMode", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicMode", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicType", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicType", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicDateDeb", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateDeb", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicDateFin", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateFin", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicDateUpd", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateUpd", global::System.Data.DataRowVersion.Current, false, null));
            // SiteMode fills placeholder 11, matching its eleventh place in the INSERT column
            // list; LicDateDeb, LicDateFin and LicDateUpd take 8, 9 and 10 just before it.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteMode", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMode", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicDateVerif", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateVerif", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicLastAction", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicLastAction", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicExp", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicExp", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicIdFile", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicIdFile", global::System.Data.DataRowVersion.Current, false, null));
            // SiteDateFin fills placeholder 16, followed by LicInfo1, LicInfo2 and LicInfo3 at 17,
            // 18 and 19.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteDateFin", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateFin", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicInfo1", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo1", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicInfo2", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo2", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicInfo3", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo3", global::System.Data.DataRowVersion.Current, false, null));
            // SiteLogin fills placeholder 20 and SitePassword 21, with SiteMail and SiteLicCount
            // at 22 and 23.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteLogin", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLogin", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SitePassword", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SitePassword", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteMail", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMail", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteLicCount", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLicCount", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicSiteGuId", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicSiteGuId", global::System.Data.DataRowVersion.Current, false, null));
            // SiteType fills placeholder 25, between LicSiteGuId at 24 and SiteIdDef at 26. It is
            // one of the two columns that the INSERT and UPDATE write but the WHERE clauses never
            // compare.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteType", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteType", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteIdDef", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteIdDef", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteDateDeb", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateDeb", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteTimeRestrict", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteTimeRestrict", global::System.Data.DataRowVersion.Current, false, null));
            // SiteLimitValue fills placeholder 29, with SiteTimeRestrict at 28 and SiteLimitType
            // at 30.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteLimitValue", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitValue", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteLimitType", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitType", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCount", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCount", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteLastAction", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLastAction", global::System.Data.DataRowVersion.Current, false, null));
            // SiteCltCountMNG fills placeholder 33, after SiteLastAction at 32. Like SiteType it
            // is written here but is never compared in a WHERE clause.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountMNG", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountMNG", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountVirtual", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountVirtual", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountPO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountPO", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountOF", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountOF", global::System.Data.DataRowVersion.Current, false, null));
            // SiteCltCountSUP fills placeholder 37; Virtual, PO and OF precede it at 34, 35 and
            // 36.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountSUP", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountSUP", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountRES", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountRES", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountDS", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountDS", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountMONO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountMONO", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountREF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountREF", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountFF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountFF", global::System.Data.DataRowVersion.Current, false, null));
            // SiteCltCountNB fills placeholder 43, the last of the VALUES markers, so the count of
            // insert parameters equals the 43 columns named in the INSERT text.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountNB", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountNB", global::System.Data.DataRowVersion.Current, false, null));
            // The update command is used for each DataRow in the Modified state. It needs both row
            // versions: Current values for the SET list and Original values for the WHERE checks.
            this.dataAdapter.UpdateCommand = new global::System.Data.OleDb.OleDbCommand();
            // The update command is bound to the same Connection value as the other two commands,
            // so all three writes go through one connection object.
            this.dataAdapter.UpdateCommand.Connection = this.Connection;
            // The SET list writes the same 43 columns as the INSERT, in the same order, as
            // placeholders 1 to 43. The WHERE clause then repeats the DELETE's 83 tests as
            // placeholders 44 to 126. An update succeeds only if the stored row still has the
            // values first read. After a successful row update, the adapter by default accepts the
            // changes, so Current becomes Original and a second update of the same row compares
            // against the newly written values.
            this.dataAdapter.UpdateCommand.CommandText = "UPDATE [LicenseKeys] SET [RmsId] = ?, [SiteId] = ?, [LicGuId] = ?, [LicNumber] = ?, [LicVersion] = ?, " +
                "[LicMode] = ?, [LicType] = ?, [LicDateDeb] = ?, [LicDateFin] = ?, [LicDateUpd] = ?, [SiteMode] = ?, " +
                "[LicDateVerif] = ?, [LicLastAction] = ?, [LicExp] = ?, [LicIdFile] = ?, [SiteDateFin] = ?, [LicInfo1] = ?, " +
                "[LicInfo2] = ?, [LicInfo3] = ?, [SiteLogin] = ?, [SitePassword] = ?, [SiteMail] = ?, [SiteLicCount] = ?, " +
                "[LicSiteGuId] = ?, [SiteType] = ?, [SiteIdDef] = ?, [SiteDateDeb] = ?, [SiteTimeRestrict] = ?, " +
                "[SiteLimitValue] = ?, [SiteLimitType] = ?, [SiteCltCount] = ?, [SiteLastAction] = ?, [SiteCltCountMNG] = ?, " +
                "[SiteCltCountVirtual] = ?, [SiteCltCountPO] = ?, [SiteCltCountOF] = ?, [SiteCltCountSUP] = ?, " +
                "[SiteCltCountRES] = ?, [SiteCltCountDS] = ?, [SiteCltCountMONO] = ?, [SiteCltCountREF] = ?, " +
                "[SiteCltCountFF] = ?, [SiteCltCountNB] = ? WHERE (([LicId] = ?)" +
                " AND ((? = 1 AND [RmsId] IS NULL) OR ([RmsId] = ?))" +
                " AND ((? = 1 AND [SiteId] IS NULL) OR ([SiteId] = ?))" +
                " AND ((? = 1 AND [LicGuId] IS NULL) OR ([LicGuId] = ?))" +
                " AND ((? = 1 AND [LicNumber] IS NULL) OR ([LicNumber] = ?))" +
                " AND ((? = 1 AND [LicVersion] IS NULL) OR ([LicVersion] = ?))" +
                " AND ((? = 1 AND [LicMode] IS NULL) OR ([LicMode] = ?))" +
                " AND ((? = 1 AND [LicType] IS NULL) OR ([LicType] = ?))" +
                " AND ((? = 1 AND [LicDateDeb] IS NULL) OR ([LicDateDeb] = ?))" +
                " AND ((? = 1 AND [LicDateFin] IS NULL) OR ([LicDateFin] = ?))" +
                " AND ((? = 1 AND [LicDateUpd] IS NULL) OR ([LicDateUpd] = ?))" +
                " AND ((? = 1 AND [SiteMode] IS NULL) OR ([SiteMode] = ?))" +
                " AND ((? = 1 AND [LicDateVerif] IS NULL) OR ([LicDateVerif] = ?))" +
                " AND ((? = 1 AND [LicLastAction] IS NULL) OR ([LicLastAction] = ?))" +
                " AND ((? = 1 AND [LicExp] IS NULL) OR ([LicExp] = ?))" +
                " AND ((? = 1 AND [LicIdFile] IS NULL) OR ([LicIdFile] = ?))" +
                " AND ((? = 1 AND [SiteDateFin] IS NULL) OR ([SiteDateFin] = ?))" +
                " AND ((? = 1 AND [LicInfo1] IS NULL) OR ([LicInfo1] = ?))" +
                " AND ((? = 1 AND [LicInfo2] IS NULL) OR ([LicInfo2] = ?))" +
                " AND ((? = 1 AND [LicInfo3] IS NULL) OR ([LicInfo3] = ?))" +
                " AND ((? = 1 AND [SiteLogin] IS NULL) OR ([SiteLogin] = ?))" +
                " AND ((? = 1 AND [SitePassword] IS NULL) OR ([SitePassword] = ?))" +
                " AND ((? = 1 AND [SiteMail] IS NULL) OR ([SiteMail] = ?))" +
                " AND ((? = 1 AND [SiteLicCount] IS NULL) OR ([SiteLicCount] = ?))" +
                " AND ((? = 1 AND [LicSiteGuId] IS NULL) OR ([LicSiteGuId] = ?))" +
                " AND ((? = 1 AND [SiteIdDef] IS NULL) OR ([SiteIdDef] = ?))" +
                " AND ((? = 1 AND [SiteDateDeb] IS NULL) OR ([SiteDateDeb] = ?))" +
                " AND ((? = 1 AND [SiteTimeRestrict] IS NULL) OR ([SiteTimeRestrict] = ?))" +
                " AND ((? = 1 AND [SiteLimitValue] IS NULL) OR ([SiteLimitValue] = ?))" +
                " AND ((? = 1 AND [SiteLimitType] IS NULL) OR ([SiteLimitType] = ?))" +
                " AND ((? = 1 AND [SiteCltCount] IS NULL) OR ([SiteCltCount] = ?))" +
                " AND ((? = 1 AND [SiteLastAction] IS NULL) OR ([SiteLastAction] = ?))" +
                " AND ((? = 1 AND [SiteCltCountVirtual] IS NULL) OR ([SiteCltCountVirtual] = ?))" +
                " AND ((? = 1 AND [SiteCltCountPO] IS NULL) OR ([SiteCltCountPO] = ?))" +
                " AND ((? = 1 AND [SiteCltCountOF] IS NULL) OR ([SiteCltCountOF] = ?))" +
                " AND ((? = 1 AND [SiteCltCountSUP] IS NULL) OR ([SiteCltCountSUP] = ?))" +
                " AND ((? = 1 AND [SiteCltCountRES] IS NULL) OR ([SiteCltCountRES] = ?))" +
                " AND ((? = 1 AND [SiteCltCountDS] IS NULL) OR ([SiteCltCountDS] = ?))" +
                " AND ((? = 1 AND [SiteCltCountMONO] IS NULL) OR ([SiteCltCountMONO] = ?))" +
                " AND ((? = 1 AND [SiteCltCountREF] IS NULL) OR ([SiteCltCountREF] = ?))" +
                " AND ((? = 1 AND [SiteCltCountFF] IS NULL) OR ([SiteCltCountFF] = ?))" +
                " AND ((? = 1 AND [SiteCltCountNB] IS NULL) OR ([SiteCltCountNB] = ?)))";
            // As with the other commands, OleDb ignores the parameter names here. The 126
            // parameters below must line up with the 126 ? markers, so the SET ones come first,
            // then Original_LicId, then the 41 Is_Null and Original pairs.
            this.dataAdapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            // RmsId fills SET placeholder 1 from the Current version. The same column later feeds
            // Is_Null_RmsId and Original_RmsId from the Original version, so one DataRow supplies
            // both the new value and the value to check.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RmsId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RmsId", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteId", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicGuId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicGuId", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicNumber", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicNumber", global::System.Data.DataRowVersion.Current, false, null));
            // LicVersion fills SET placeholder 5; the SET positions match the INSERT positions one
            // for one, since both lists name the columns in the same order.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicVersion", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicMode", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicMode", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicType", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicType", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicDateDeb", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateDeb", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicDateFin", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateFin", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicDateUpd", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateUpd", global::System.Data.DataRowVersion.Current, false, null));
            // SiteMode fills SET placeholder 11, as in the INSERT. Its WHERE pair sits much later,
            // at placeholders 65 and 66.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteMode", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMode", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicDateVerif", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateVerif", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicLastAction", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicLastAction", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicExp", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicExp", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicIdFile", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicIdFile", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteDateFin", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateFin", global::System.Data.DataRowVersion.Current, false, null));
            // LicInfo1 fills SET placeholder 17, followed by LicInfo2 at 18 and LicInfo3 at 19.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicInfo1", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo1", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicInfo2", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo2", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicInfo3", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo3", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteLogin", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLogin", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SitePassword", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SitePassword", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteMail", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMail", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteLicCount", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLicCount", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicSiteGuId", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicSiteGuId", global::System.Data.DataRowVersion.Current, false, null));
            // SiteType fills SET placeholder 25. Since SiteType has no WHERE test, an update can
            // overwrite a SiteType value that another writer changed, as long as the compared
            // columns still match.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteType", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteType", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteIdDef", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteIdDef", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteDateDeb", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateDeb", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteTimeRestrict", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteTimeRestrict", global::System.Data.DataRowVersion.Current, false, null));
            // SiteLimitValue fills SET placeholder 29, between SiteTimeRestrict at 28 and
            // SiteLimitType at 30.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteLimitValue", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitValue", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteLimitType", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitType", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCount", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCount", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteLastAction", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLastAction", global::System.Data.DataRowVersion.Current, false, null));
            // SiteCltCountMNG fills SET placeholder 33. Like SiteType, it is overwritten without
            // being checked against the value first read.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountMNG", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountMNG", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountVirtual", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountVirtual", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountPO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountPO", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountOF", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountOF", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountSUP", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountSUP", global::System.Data.DataRowVersion.Current, false, null));
            // SiteCltCountRES fills SET placeholder 38 and SiteCltCountDS 39 on the next line.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountRES", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountRES", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountDS", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountDS", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountMONO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountMONO", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountREF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountREF", global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountFF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountFF", global::System.Data.DataRowVersion.Current, false, null));
            // SiteCltCountNB fills SET placeholder 43, the last SET marker. Every parameter after
            // this one reads the Original version for the WHERE clause.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SiteCltCountNB", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountNB", global::System.Data.DataRowVersion.Current, false, null));
            // Original_LicId fills placeholder 44, the "[LicId] = ?" test. LicId is never in the
            // SET list, so the update cannot change a row's LicId even if the DataRow's Current
            // LicId differs from its Original.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicId", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicId", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_RmsId fills placeholder 45 and Original_RmsId 46. In the UPDATE the k-th
            // compared column takes placeholders 43 + 2k and 44 + 2k; for RmsId, k is 1, giving 45
            // and 46.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_RmsId", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RmsId", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_RmsId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RmsId", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteId", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteId", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteId", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicGuId", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicGuId", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicGuId", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicGuId", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_LicNumber fills placeholder 51 and Original_LicNumber 52, since LicNumber is
            // the fourth compared column: 43 + 8 and 44 + 8.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicNumber", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicNumber", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicNumber", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicNumber", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicVersion", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicVersion", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicVersion", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicVersion", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicMode", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicMode", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicMode", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicMode", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicType", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicType", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicType", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_LicDateDeb fills placeholder 59 and its Original 60. As in the DELETE, the
            // Is_Null flag comes from the Original version, so setting LicDateDeb to null in the
            // DataSet does not change the check.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicDateDeb", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateDeb", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicDateDeb", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateDeb", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicDateFin", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateFin", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicDateFin", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateFin", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicDateUpd", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateUpd", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicDateUpd", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateUpd", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteMode fills placeholder 65 and Original_SiteMode 66; SiteMode is the
            // eleventh compared column, giving 43 + 22 and 44 + 22.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteMode", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMode", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteMode", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMode", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicDateVerif", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateVerif", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicDateVerif", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicDateVerif", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicLastAction", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicLastAction", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicLastAction", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicLastAction", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicExp", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicExp", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicExp", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicExp", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_LicIdFile fills placeholder 73 and its Original 74, the fifteenth compared
            // column.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicIdFile", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicIdFile", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicIdFile", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicIdFile", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteDateFin", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateFin", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteDateFin", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateFin", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicInfo1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo1", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicInfo1", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo1", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_LicInfo2 fills placeholder 79 and its Original 80. LicInfo1 takes 77 and 78
            // just before it, and LicInfo3 takes 81 and 82 after it.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicInfo2", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo2", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicInfo2", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo2", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicInfo3", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo3", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicInfo3", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicInfo3", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteLogin", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLogin", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteLogin", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLogin", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SitePassword", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SitePassword", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SitePassword", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SitePassword", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteMail fills placeholder 87 and Original_SiteMail 88, the twenty-second
            // compared column.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteMail", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMail", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteMail", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteMail", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteLicCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLicCount", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteLicCount", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLicCount", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_LicSiteGuId fills placeholder 91 and its Original 92. The next pair is
            // SiteIdDef at 93 and 94, because SiteType has no pair in this WHERE clause.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_LicSiteGuId", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicSiteGuId", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LicSiteGuId", global::System.Data.OleDb.OleDbType.Char, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LicSiteGuId", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteIdDef", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteIdDef", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteIdDef", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteIdDef", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteDateDeb", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateDeb", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteDateDeb", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteDateDeb", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteTimeRestrict", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteTimeRestrict", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteTimeRestrict", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteTimeRestrict", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteLimitValue fills placeholder 99 and its Original 100; SiteLimitValue is
            // the twenty-eighth compared column.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteLimitValue", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitValue", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteLimitValue", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitValue", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteLimitType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitType", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteLimitType", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLimitType", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCount", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCount", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCount", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteLastAction", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLastAction", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteLastAction", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteLastAction", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteCltCountVirtual fills placeholder 107 and its Original 108. It comes
            // right after SiteLastAction at 105 and 106, with no pair for SiteCltCountMNG between
            // them.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountVirtual", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountVirtual", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountVirtual", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountVirtual", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountPO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountPO", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountPO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountPO", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountOF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountOF", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountOF", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountOF", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountSUP", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountSUP", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountSUP", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountSUP", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteCltCountRES fills placeholder 115 and its Original 116, after SUP at 113
            // and 114.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountRES", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountRES", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountRES", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountRES", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountDS", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountDS", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountDS", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountDS", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountMONO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountMONO", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountMONO", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountMONO", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteCltCountREF fills placeholder 121 and its Original 122; MONO takes 119
            // and 120 just before it.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountREF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountREF", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountREF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountREF", global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountFF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountFF", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountFF", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountFF", global::System.Data.DataRowVersion.Original, false, null));
            // Is_Null_SiteCltCountNB fills placeholder 125 and Original_SiteCltCountNB 126, the
            // last ? in the UPDATE: 43 SET values + 1 + 41 × 2 = 126. If a row's stored values no
            // longer match all of these originals, the update affects no rows and the adapter
            // reports a concurrency failure for that row.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Is_Null_SiteCltCountNB", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountNB", global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SiteCltCountNB", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SiteCltCountNB", global::System.Data.DataRowVersion.Original, false, null));
        }
    }
}
