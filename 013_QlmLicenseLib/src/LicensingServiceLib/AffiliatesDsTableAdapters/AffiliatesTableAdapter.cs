/*
 * Configures an OleDb data adapter that moves rows between one source table and one typed dataset
 * table, using names and command texts fetched by numeric id from StringTable.uza. InitAdapter
 * creates the adapter, registers a table mapping whose column mappings keep each source column
 * name unchanged, then builds a delete, an insert and an update command on the class's Connection.
 * Insert and update read each row's current values; delete and the second half of update read the
 * row's original values, with most columns sent as an is-null flag followed by the value. OleDb
 * binds text-command parameters by position, so the order in which parameters are added is part of
 * the contract with each command text.
 */
namespace LicensingServiceLib.AffiliatesDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Builds the adapter from scratch on every call and reads nothing from any earlier
        /// dataAdapter, so settings or handlers attached to a previous adapter do not carry over.
        /// When DbDataAdapter.Update later runs, it chooses InsertCommand for Added rows,
        /// UpdateCommand for Modified rows and DeleteCommand for Deleted rows. It fills each
        /// parameter from the row column named by the parameter's SourceColumn, in the
        /// DataRowVersion given here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter() {
            // The new adapter replaces any adapter this instance held before. The mapping and the
            // three commands below are all attached to this object, so the field has to be
            // assigned before any of them.
            this.dataAdapter = new global::System.Data.OleDb.OleDbDataAdapter();
            // One mapping ties the source-side table name to the dataset table name and carries
            // the column list. The adapter consults it during Fill and Update to find which
            // DataTable and DataColumn a source name refers to.
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            // The mapping is found by matching this string against the source table name the
            // adapter is working with. When nothing matches, the adapter's MissingMappingAction
            // decides the outcome; its default, Passthrough, uses the source name unchanged.
            tableMapping.SourceTable = StringTable.uza(291734);
            // The dataset-side name comes from a different string id than the source name, so the
            // two names may differ. Rows found through this mapping are read from and written to a
            // table with exactly this name.
            tableMapping.DataSetTable = StringTable.uza(291722);
            // Each column mapping passes the same id for both arguments, so the source column name
            // and the dataset column name are identical and nothing is renamed. The command
            // parameters below name their SourceColumn with these same ids, so each one resolves
            // to a dataset column of that name. Thirty-three columns are mapped in all.
            tableMapping.ColumnMappings.Add(StringTable.uza(248757), StringTable.uza(248757));
            // This column is bound as VarWChar in all three commands. In delete and update it is
            // the first column sent with an is-null flag.
            tableMapping.ColumnMappings.Add(StringTable.uza(248446), StringTable.uza(248446));
            // Insert and update bind this column as LongVarWChar. Neither the delete command nor
            // the original-value half of update sends it, so only its current value ever reaches a
            // parameter.
            tableMapping.ColumnMappings.Add(StringTable.uza(279180), StringTable.uza(279180));
            // This is the first of many columns bound as Boolean when current values are written.
            // The exceptions are the long-text, date and integer columns, which are noted where
            // their parameters are added.
            tableMapping.ColumnMappings.Add(StringTable.uza(248362), StringTable.uza(248362));
            tableMapping.ColumnMappings.Add(StringTable.uza(243251), StringTable.uza(243251));
            tableMapping.ColumnMappings.Add(StringTable.uza(244179), StringTable.uza(244179));
            tableMapping.ColumnMappings.Add(StringTable.uza(239326), StringTable.uza(239326));
            tableMapping.ColumnMappings.Add(StringTable.uza(251069), StringTable.uza(251069));
            tableMapping.ColumnMappings.Add(StringTable.uza(246548), StringTable.uza(246548));
            tableMapping.ColumnMappings.Add(StringTable.uza(254680), StringTable.uza(254680));
            tableMapping.ColumnMappings.Add(StringTable.uza(254639), StringTable.uza(254639));
            tableMapping.ColumnMappings.Add(StringTable.uza(254605), StringTable.uza(254605));
            tableMapping.ColumnMappings.Add(StringTable.uza(248470), StringTable.uza(248470));
            tableMapping.ColumnMappings.Add(StringTable.uza(249145), StringTable.uza(249145));
            tableMapping.ColumnMappings.Add(StringTable.uza(258376), StringTable.uza(258376));
            tableMapping.ColumnMappings.Add(StringTable.uza(258470), StringTable.uza(258470));
            tableMapping.ColumnMappings.Add(StringTable.uza(258127), StringTable.uza(258127));
            tableMapping.ColumnMappings.Add(StringTable.uza(242309), StringTable.uza(242309));
            tableMapping.ColumnMappings.Add(StringTable.uza(243002), StringTable.uza(243002));
            tableMapping.ColumnMappings.Add(StringTable.uza(243038), StringTable.uza(243038));
            // This and the next column are the other two long-text columns. Like the one near the
            // top of the list, they get Current-version parameters only.
            tableMapping.ColumnMappings.Add(StringTable.uza(242970), StringTable.uza(242970));
            tableMapping.ColumnMappings.Add(StringTable.uza(243657), StringTable.uza(243657));
            // Parameter order does not follow mapping order. In every command's parameter list
            // this column comes after the next two mapped columns, so the order of entries in this
            // mapping says nothing about binding positions.
            tableMapping.ColumnMappings.Add(StringTable.uza(243616), StringTable.uza(243616));
            tableMapping.ColumnMappings.Add(StringTable.uza(243178), StringTable.uza(243178));
            tableMapping.ColumnMappings.Add(StringTable.uza(242945), StringTable.uza(242945));
            // The current value of this column is sent as OleDbType.Date, but its original value
            // is sent as DBTimeStamp. If the column's stored type changes, both parameter types
            // have to change with it.
            tableMapping.ColumnMappings.Add(StringTable.uza(243589), StringTable.uza(243589));
            // This is the one column that insert and update bind as Integer. Its original-value
            // parameter is also Integer, so its flag and value parameters differ only in
            // SourceColumnNullMapping.
            tableMapping.ColumnMappings.Add(StringTable.uza(255462), StringTable.uza(255462));
            // This and the next mapped column get no parameter in the delete, insert or update
            // command. Values can reach the dataset through the mapping, but they never travel
            // back through these commands.
            tableMapping.ColumnMappings.Add(StringTable.uza(266689), StringTable.uza(266689));
            tableMapping.ColumnMappings.Add(StringTable.uza(269803), StringTable.uza(269803));
            tableMapping.ColumnMappings.Add(StringTable.uza(269748), StringTable.uza(269748));
            tableMapping.ColumnMappings.Add(StringTable.uza(269712), StringTable.uza(269712));
            tableMapping.ColumnMappings.Add(StringTable.uza(269430), StringTable.uza(269430));
            // This is the last of the thirty-three entries. A new column needs a mapping here and,
            // if it is to be saved, parameters in each command at the position its command text
            // expects.
            tableMapping.ColumnMappings.Add(StringTable.uza(269401), StringTable.uza(269401));
            // The adapter was created just above, so its TableMappings collection is empty before
            // this call and this mapping becomes the only one it holds.
            this.dataAdapter.TableMappings.Add(tableMapping);
            // DbDataAdapter.Update runs this command once for each row whose RowState is Deleted.
            this.dataAdapter.DeleteCommand = new global::System.Data.OleDb.OleDbCommand();
            // Each command is handed the connection object that this.Connection returns at this
            // moment. During Update the adapter opens the connection if it is closed and closes it
            // again afterwards; a connection that was already open is left open.
            this.dataAdapter.DeleteCommand.Connection = this.Connection;
            // The SQL text comes from the string table by id. OleDb ignores parameter names for
            // text commands and binds by position, so the parameters below must be added in the
            // same order as the placeholders in this text. A reordering shifts every later value
            // onto the wrong placeholder without any error.
            this.dataAdapter.DeleteCommand.CommandText = StringTable.uza(246537);
            // CommandType.Text sends the string as a statement, not as a stored procedure or table
            // name.
            this.dataAdapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            // Deleted rows have no current version, so every delete parameter reads
            // DataRowVersion.Original; reading Current from a deleted row would throw
            // DeletedRowInaccessibleException. This first value, at position 0, has no is-null
            // flag beside it, unlike every column that follows in this list.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248792), global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248757), global::System.Data.DataRowVersion.Original, false, null));
            // With SourceColumnNullMapping set to true, the adapter does not send the column's
            // value. It sends 1 when the original value is null and 0 otherwise, which is why this
            // parameter is Integer even though the column is text. Example: an original DBNull
            // gives 1, and an original "abc" gives 0.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248715), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248446), global::System.Data.DataRowVersion.Original, true, null));
            // This is the partner of the flag above: it reads the same source column and version
            // but carries the real value in the column's own type. The relative order of flag and
            // value has to match the command text.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248424), global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248446), global::System.Data.DataRowVersion.Original, false, null));
            // From here each Boolean column adds an Integer flag followed by a Boolean value, both
            // from the original row version. Example: an original false gives the pair (0, false),
            // and an original DBNull gives (1, DBNull).
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248393), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248362), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(284161), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248362), global::System.Data.DataRowVersion.Original, false, null));
            // Positions can be counted from the start of the list. The unpaired value is position
            // 0, the first pair takes 1 and 2, and this pair takes 5 and 6, so the k-th pair sits
            // at 2k-1 and 2k.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243301), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243251), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243386), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243251), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243970), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(244179), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(239147), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(244179), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(239351), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(239326), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(239282), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(239326), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(251124), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(251069), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(252471), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(251069), global::System.Data.DataRowVersion.Original, false, null));
            // Flag and value parameter names use their own string ids, separate from the
            // column-name ids. The update command's original-value half reuses the same ids. OleDb
            // does not bind by these names, but they are how a parameter is found in the
            // collection by name.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(253007), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(246548), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277148), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(246548), global::System.Data.DataRowVersion.Original, false, null));
            // In the delete list this flag is at position 15 and its value at 16. The update
            // command holds the same pair at 46 and 47, 31 places further along.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277029), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254680), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277172), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254680), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277059), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254639), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277967), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254639), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277232), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254605), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277860), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254605), global::System.Data.DataRowVersion.Original, false, null));
            // Because only the original version is read, edits made to a row between loading it
            // and deleting it have no effect on the values this command sends.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277808), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248470), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248567), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248470), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(249199), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(249145), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(249496), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(249145), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258425), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258376), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258332), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258376), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258527), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258470), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258169), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258470), global::System.Data.DataRowVersion.Original, false, null));
            // This pair takes positions 29 and 30 here and positions 60 and 61 in the update
            // command.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258130), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258127), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(254472), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258127), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277401), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242309), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(280856), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242309), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(281002), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243002), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(280695), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243002), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(280620), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243038), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(281156), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243038), global::System.Data.DataRowVersion.Original, false, null));
            // The previous pair was for the last Boolean before the long-text columns, and those
            // columns are passed over here. None of the three long-text columns has an
            // original-value parameter in delete or update.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(291296), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243178), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(291290), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243178), global::System.Data.DataRowVersion.Original, false, null));
            // This pair takes positions 39 and 40 here and positions 70 and 71 in the update
            // command.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(290882), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242945), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(278425), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242945), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(262308), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243616), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(263003), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243616), global::System.Data.DataRowVersion.Original, false, null));
            // The flag for the date column is Integer like the others, but the value parameter
            // beside it is DBTimeStamp. Insert and update send this column's current value as
            // Date.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(264992), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243589), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276920), global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243589), global::System.Data.DataRowVersion.Original, false, null));
            // Both parameters of this pair are Integer. The first has SourceColumnNullMapping true
            // and carries the 0-or-1 flag; the second carries the original integer itself.
            // Example: an original 7 gives (0, 7), and an original DBNull gives (1, DBNull).
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276872), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(255462), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276571), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(255462), global::System.Data.DataRowVersion.Original, false, null));
            // The two mapped columns that no command uses fall between the previous pair and this
            // one, so nothing is sent for them.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276501), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269748), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276493), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269748), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276703), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269712), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(273329), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269712), global::System.Data.DataRowVersion.Original, false, null));
            // This pair takes positions 51 and 52 here and positions 82 and 83 in the update
            // command.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(273283), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269430), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(273851), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269430), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(273506), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269401), global::System.Data.DataRowVersion.Original, true, null));
            // This is the last of 55 delete parameters: one unpaired value plus 27 flag-and-value
            // pairs. If the command reports zero affected rows for a row, DbDataAdapter.Update
            // raises DBConcurrencyException, unless ContinueUpdateOnError is set; in that case the
            // row's RowError is set and processing continues.
            this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(273409), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269401), global::System.Data.DataRowVersion.Original, false, null));
            // Insert runs for rows whose RowState is Added. Added rows have no original version,
            // so every insert parameter reads DataRowVersion.Current.
            this.dataAdapter.InsertCommand = new global::System.Data.OleDb.OleDbCommand();
            this.dataAdapter.InsertCommand.Connection = this.Connection;
            // Positional binding applies here too: the 31 parameters below have to follow the
            // placeholder order of this text.
            this.dataAdapter.InsertCommand.CommandText = StringTable.uza(273605);
            this.dataAdapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            // Each insert parameter is named with the same id as its source column and has no
            // is-null flag, so a null current value goes out as DBNull. The list covers every
            // mapped column except the two that no command uses. It begins with the column the
            // delete command sends without a flag.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248757), global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248757), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248446), global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248446), global::System.Data.DataRowVersion.Current, false, null));
            // The long-text columns are at positions 2, 20 and 21 of this list and are bound as
            // LongVarWChar. The other two text columns use VarWChar.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(279180), global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(279180), global::System.Data.DataRowVersion.Current, false, null));
            // Size, precision and scale are 0 for every parameter, so the size is taken from each
            // value when the command runs. The last constructor argument, the initial Value, is
            // null and is replaced from the row on each execution.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248362), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248362), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243251), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243251), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(244179), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(244179), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(239326), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(239326), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(251069), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(251069), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(246548), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(246548), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(254680), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254680), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(254639), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254639), global::System.Data.DataRowVersion.Current, false, null));
            // This Boolean is at position 11, and it is also at position 11 in the update
            // command's current-value half, because both lists match entry for entry.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(254605), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254605), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248470), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248470), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(249145), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(249145), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258376), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258376), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258470), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258470), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258127), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258127), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(242309), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242309), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243002), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243002), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243038), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243038), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(242970), global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242970), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243657), global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243657), global::System.Data.DataRowVersion.Current, false, null));
            // This is position 22 of the insert list. The next three parameters follow the same
            // column order as the delete command's pairs, not the order of the table mapping.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243178), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243178), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(242945), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242945), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243616), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243616), global::System.Data.DataRowVersion.Current, false, null));
            // This is the only Date binding in the insert list, at position 25. If the column's
            // stored type changes, this binding, the matching update binding and the two
            // DBTimeStamp original-value bindings all need to change together.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243589), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243589), global::System.Data.DataRowVersion.Current, false, null));
            // At position 26, this is the single Integer among the insert parameters. It fills the
            // column whose original value the delete command also binds as Integer.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(255462), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(255462), global::System.Data.DataRowVersion.Current, false, null));
            // The two columns mapped just before this one in the table mapping are skipped here as
            // in the other commands, so the insert never supplies a value for them from the row.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(269748), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269748), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(269712), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269712), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(269430), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269430), global::System.Data.DataRowVersion.Current, false, null));
            // This is the last of 31 insert parameters, at position 30. After a successful insert
            // the adapter calls AcceptChanges on the row by default, copying current values into
            // the original version that later update and delete commands read.
            this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(269401), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269401), global::System.Data.DataRowVersion.Current, false, null));
            // Update runs for rows whose RowState is Modified and is the only command that reads
            // both row versions. The first 31 parameters take current values, and the following 55
            // take original values, 86 in all.
            this.dataAdapter.UpdateCommand = new global::System.Data.OleDb.OleDbCommand();
            this.dataAdapter.UpdateCommand.Connection = this.Connection;
            // Positional binding matters most here because each SourceColumn appears twice, once
            // per version. Swapping the two halves would send old values where new ones are
            // expected and the reverse, with no error raised.
            this.dataAdapter.UpdateCommand.CommandText = StringTable.uza(294253);
            this.dataAdapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            // This half matches the insert command parameter for parameter: same names, types,
            // order and Current version. A change to one list has to be copied to the other.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248757), global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248757), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248446), global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248446), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(279180), global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(279180), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248362), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248362), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243251), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243251), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(244179), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(244179), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(239326), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(239326), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(251069), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(251069), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(246548), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(246548), global::System.Data.DataRowVersion.Current, false, null));
            // This is position 9 in both this half and the insert list.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(254680), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254680), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(254639), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254639), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(254605), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254605), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248470), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248470), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(249145), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(249145), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258376), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258376), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258470), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258470), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258127), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258127), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(242309), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242309), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243002), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243002), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243038), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243038), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(242970), global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242970), global::System.Data.DataRowVersion.Current, false, null));
            // The second and third long-text columns are at positions 20 and 21 here, as in the
            // insert list. Their edited values are written through this half, and no original
            // value follows for them in the second half.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243657), global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243657), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243178), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243178), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(242945), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242945), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243616), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243616), global::System.Data.DataRowVersion.Current, false, null));
            // This current value is bound as Date, while the same column's original value in the
            // second half is bound as DBTimeStamp.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243589), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243589), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(255462), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(255462), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(269748), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269748), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(269712), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269712), global::System.Data.DataRowVersion.Current, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(269430), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269430), global::System.Data.DataRowVersion.Current, false, null));
            // This is the last of the current-value half; the 31 parameters so far occupy
            // positions 0 to 30.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(269401), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269401), global::System.Data.DataRowVersion.Current, false, null));
            // The original-value half starts here and repeats the delete command's 55 parameters
            // exactly, with the same names, types, order and flags, so a change to one list has to
            // be made to the other. Offsets shift by 31: this unpaired value is at position 31,
            // and the k-th flag-and-value pair is at 30+2k and 31+2k.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248792), global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248757), global::System.Data.DataRowVersion.Original, false, null));
            // An edited row still carries its loaded values in the original version, so this flag
            // reflects the value as loaded, not as edited. Example: a column loaded as DBNull and
            // then set to "abc" sends 1 here, while its current-value parameter above carries
            // "abc".
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248715), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248446), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248424), global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248446), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248393), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248362), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(284161), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248362), global::System.Data.DataRowVersion.Original, false, null));
            // This is the third pair, at positions 36 and 37, which matches positions 5 and 6 in
            // the delete list plus the 31-place shift.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243301), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243251), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243386), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243251), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(243970), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(244179), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(239147), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(244179), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(239351), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(239326), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(239282), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(239326), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(251124), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(251069), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(252471), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(251069), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(253007), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(246548), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277148), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(246548), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277029), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254680), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277172), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254680), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277059), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254639), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277967), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254639), global::System.Data.DataRowVersion.Original, false, null));
            // This pair is at positions 50 and 51.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277232), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254605), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277860), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(254605), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277808), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248470), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(248567), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(248470), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(249199), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(249145), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(249496), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(249145), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258425), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258376), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258332), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258376), global::System.Data.DataRowVersion.Original, false, null));
            // This pair is at positions 58 and 59, which match positions 27 and 28 in the delete
            // command.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258527), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258470), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258169), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258470), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(258130), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258127), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(254472), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(258127), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(277401), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242309), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(280856), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242309), global::System.Data.DataRowVersion.Original, false, null));
            // This pair is at positions 64 and 65. The next pair comes after the long-text columns
            // are skipped, as in the delete list.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(281002), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243002), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(280695), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243002), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(280620), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243038), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(281156), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243038), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(291296), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243178), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(291290), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243178), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(290882), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242945), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(278425), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(242945), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(262308), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243616), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(263003), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243616), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(264992), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243589), global::System.Data.DataRowVersion.Original, true, null));
            // The date column's original value goes out as DBTimeStamp at position 75, with its
            // Integer flag at 74.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276920), global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(243589), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276872), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(255462), global::System.Data.DataRowVersion.Original, true, null));
            // The integer sent here at position 77 is the value as loaded or last accepted, not
            // the edited value, which travels at position 26 in the first half.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276571), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(255462), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276501), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269748), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276493), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269748), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(276703), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269712), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(273329), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269712), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(273283), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269430), global::System.Data.DataRowVersion.Original, true, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(273851), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269430), global::System.Data.DataRowVersion.Original, false, null));
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(273506), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269401), global::System.Data.DataRowVersion.Original, true, null));
            // This is the final parameter of 86, at position 85. If this command reports zero
            // affected rows, the adapter produces DBConcurrencyException in the same way as for
            // the delete command. On success the row's changes are accepted unless
            // AcceptChangesDuringUpdate is false.
            this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.uza(273409), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.uza(269401), global::System.Data.DataRowVersion.Original, false, null));
        }
    }
}
