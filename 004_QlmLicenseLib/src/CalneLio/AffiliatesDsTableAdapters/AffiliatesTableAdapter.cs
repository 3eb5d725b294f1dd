/*
 * Builds the sixteen OleDb commands that this table adapter keeps for the Affiliates table and
 * stores them under fixed indexes 0 to 15 of _commandCollection. The set holds two full-row
 * deletes, two inserts, two full-row updates, four SELECTs over the whole column list, two SELECTs
 * of AFFIL_ID alone, and four narrow updates that change COMMENTS across the table or one or two
 * columns of a single row. The deletes and the full updates match the row by its key and by the
 * values other columns held when it was loaded. Every statement uses positional "?" placeholders,
 * so the order of the Parameters.Add calls decides which value lands in which column.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.CodeDom.Compiler;

namespace CalneLio.AffiliatesDsTableAdapters {
    #pragma warning disable 1591
    
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// DebuggerNonUserCode makes the debugger step over this method by default, and
        /// GeneratedCode tags it with the name of the typed-dataset designer tool that produced it.
        /// Neither attribute changes what the method does at run time.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            // The array is sized for exactly sixteen commands, and this method fills every slot
            // from 0 to 15. Adding a query at index 16 without growing this size throws
            // IndexOutOfRangeException. Because the array is created fresh on each call, calling
            // the method again drops the command objects from an earlier call, together with any
            // parameter values or settings placed on them.
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[16];
            // Slot 0 is a full-row delete of one Affiliates row. No parameters are attached to it
            // in this method, so its placeholders have no values until parameters are added to its
            // collection.
            this._commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            // The command takes whatever the Connection property returns at this moment. Creating
            // the command does not open that connection. A direct ExecuteNonQuery on a closed
            // connection throws, while DataAdapter Fill and Update open and close a closed
            // connection themselves.
            this._commandCollection[0].Connection = this.Connection;
            // The WHERE clause has 91 placeholders: the key, then a flag and a value for each of
            // the other 45 columns. The clause for a column reads ((? = 1 AND [col] IS NULL) OR
            // ([col] = ?)), because in SQL NULL = NULL is not true. For DELETED loaded as null,
            // the flag is 1 and the first branch matches the still-null column. For DELETED loaded
            // as 3, the flag is 0 and only DELETED = 3 matches. If the stored value changed after
            // loading, neither branch holds, nothing is deleted and the affected count is 0. NAME
            // is not in the clause, so a change to NAME alone does not stop the delete.
            this._commandCollection[0].CommandText = @"DELETE FROM [Affiliates] WHERE (([AFFIL_ID] = ?) AND ((? = 1 AND [DELETED] IS NULL) OR
                        ([DELETED] = ?)) AND ((? = 1 AND [ACTIVE_STATUS] IS NULL) OR
                        ([ACTIVE_STATUS] = ?)) AND ((? = 1 AND [LAST_DOWNLOAD] IS NULL) OR
                        ([LAST_DOWNLOAD] = ?)) AND ((? = 1 AND [LAST_DOWNLOAD_ATTEMPT] IS NULL) OR
                        ([LAST_DOWNLOAD_ATTEMPT] = ?)) AND ((? = 1 AND [TIME_LEFT_TO_DOWNLOAD] IS NULL) OR
                        ([TIME_LEFT_TO_DOWNLOAD] = ?)) AND ((? = 1 AND [TIME_TILL_NEXT_DOWNLOAD] IS NULL) OR
                        ([TIME_TILL_NEXT_DOWNLOAD] = ?)) AND ((? = 1 AND [COMMENTS] IS NULL) OR
                        ([COMMENTS] = ?)) AND ((? = 1 AND [LAST_ERROR] IS NULL) OR
                        ([LAST_ERROR] = ?)) AND ((? = 1 AND [USE_SILENT_MODE] IS NULL) OR
                        ([USE_SILENT_MODE] = ?)) AND ((? = 1 AND [USE_SSL_CONNECTION] IS NULL) OR
                        ([USE_SSL_CONNECTION] = ?)) AND ((? = 1 AND [AUTO_START_VPN_CONNECTION] IS NULL) OR
                        ([AUTO_START_VPN_CONNECTION] = ?)) AND ((? = 1 AND [RETRY_CONNECTIONS_COUNT] IS NULL) OR
                        ([RETRY_CONNECTIONS_COUNT] = ?)) AND ((? = 1 AND [RETRY_DELAY_INTERVAL_SECONDS] IS NULL) OR
                        ([RETRY_DELAY_INTERVAL_SECONDS] = ?)) AND ((? = 1 AND [SMB_SHARE_TYPE] IS NULL) OR
                        ([SMB_SHARE_TYPE] = ?)) AND ((? = 1 AND [SMB_FORCE_PWD_AUTH] IS NULL) OR
                        ([SMB_FORCE_PWD_AUTH] = ?)) AND ((? = 1 AND [EXPECT_POSITIVE_CONFIRMATION] IS NULL) OR
                        ([EXPECT_POSITIVE_CONFIRMATION] = ?)) AND ((? = 1 AND [ENABLE_FRAGMENTATION] IS NULL) OR
                        ([ENABLE_FRAGMENTATION] = ?)) AND ((? = 1 AND [MAXIMAL_MESSAGE_SIZE] IS NULL) OR
                        ([MAXIMAL_MESSAGE_SIZE] = ?)) AND ((? = 1 AND [NTLM_USERNAME] IS NULL) OR
                        ([NTLM_USERNAME] = ?)) AND ((? = 1 AND [NTLM_PASSWORD] IS NULL) OR
                        ([NTLM_PASSWORD] = ?)) AND ((? = 1 AND [NTLM_PASWORD_CONFIGURED] IS NULL) OR
                        ([NTLM_PASWORD_CONFIGURED] = ?)) AND ((? = 1 AND [NTLM_USE_AUTH_2] IS NULL) OR
                        ([NTLM_USE_AUTH_2] = ?)) AND ((? = 1 AND [NTLM_USE_ANONYMOUS] IS NULL) OR
                        ([NTLM_USE_ANONYMOUS] = ?)) AND ((? = 1 AND [NTLM_USE_KEY_EXCHANGE] IS NULL) OR
                        ([NTLM_USE_KEY_EXCHANGE] = ?)) AND ((? = 1 AND [NTLM_USE_SPECIFIED_DOMAIN] IS NULL) OR
                        ([NTLM_USE_SPECIFIED_DOMAIN] = ?)) AND ((? = 1 AND [NTLM_SPECIFIED_DOMAIN] IS NULL) OR
                        ([NTLM_SPECIFIED_DOMAIN] = ?)) AND ((? = 1 AND [NTLM_PREVENT_DESCONNECT] IS NULL) OR
                        ([NTLM_PREVENT_DESCONNECT] = ?)) AND ((? = 1 AND [DELIVERY_FAILURE_RECIPIENT] IS NULL) OR
                        ([DELIVERY_FAILURE_RECIPIENT] = ?)) AND ((? = 1 AND [DELETE_FILES_AFTER_PROCESSING] IS NULL) OR
                        ([DELETE_FILES_AFTER_PROCESSING] = ?)) AND ((? = 1 AND [DIRECT_CONNECT_VIA_BCC] IS NULL) OR
                        ([DIRECT_CONNECT_VIA_BCC] = ?)) AND ((? = 1 AND [BCC_USE_TCP_TIMEOUT] IS NULL) OR
                        ([BCC_USE_TCP_TIMEOUT] = ?)) AND ((? = 1 AND [BCC_TIMEOUT_SEC] IS NULL) OR
                        ([BCC_TIMEOUT_SEC] = ?)) AND ((? = 1 AND [BCC_SSL_METHOD] IS NULL) OR
                        ([BCC_SSL_METHOD] = ?)) AND ((? = 1 AND [BCC_MONITOR_FOR_TIMEOUT] IS NULL) OR
                        ([BCC_MONITOR_FOR_TIMEOUT] = ?)) AND ((? = 1 AND [BCC_KEEP_ALIVE] IS NULL) OR
                        ([BCC_KEEP_ALIVE] = ?)) AND ((? = 1 AND [BCC_TIMEOUT_ATTEMPTS] IS NULL) OR
                        ([BCC_TIMEOUT_ATTEMPTS] = ?)) AND ((? = 1 AND [BCC_DELAY_BETWEEN_ATTEMPTS] IS NULL) OR
                        ([BCC_DELAY_BETWEEN_ATTEMPTS] = ?)) AND ((? = 1 AND [POLLING_PRECISION_SEC] IS NULL) OR
                        ([POLLING_PRECISION_SEC] = ?)) AND ((? = 1 AND [GATHER_STATISTICS] IS NULL) OR
                        ([GATHER_STATISTICS] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM] IS NULL) OR
                        ([AFFL_CHECKSUM] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM_BITS] IS NULL) OR
                        ([AFFL_CHECKSUM_BITS] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM_UWB_MN] IS NULL) OR
                        ([AFFL_CHECKSUM_UWB_MN] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM_UWB_MX] IS NULL) OR
                        ([AFFL_CHECKSUM_UWB_MX] = ?)) AND ((? = 1 AND [AFFL_CRT_THUMBPRINT] IS NULL) OR
                        ([AFFL_CRT_THUMBPRINT] = ?)))";
            // CommandType.Text makes the provider run CommandText as a SQL statement, not as a
            // table name or a stored procedure name. Every command in this method is set the same
            // way.
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            // Slot 1 inserts a single row, giving a value for each column named in its column
            // list.
            this._commandCollection[1] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[1].Connection = this.Connection;
            // The column list and the VALUES list pair up by position: the first "?" feeds
            // AFFIL_ID, the second NAME, and so on along the list. The SQL is split across
            // concatenated constant literals, and C# joins constant concatenations into one
            // string. Breaks inside names such as LAST_D + OWNLOAD therefore do not reach the
            // statement. A changed column name must be edited across the split, not just in one
            // fragment.
            this._commandCollection[1].CommandText = "INSERT INTO [Affiliates] ([AFFIL_ID], [NAME], [DELETED], [ACTIVE_STATUS], [LAST_D" +
                "OWNLOAD], [LAST_DOWNLOAD_ATTEMPT], [TIME_LEFT_TO_DOWNLOAD], [TIME_TILL_NEXT_DOWN" +
                "LOAD], [COMMENTS], [LAST_ERROR], [USE_SILENT_MODE], [USE_SSL_CONNECTION], [AUTO_" +
                "START_VPN_CONNECTION], [RETRY_CONNECTIONS_COUNT], [RETRY_DELAY_INTERVAL_SECONDS]" +
                ", [SMB_SHARE_TYPE], [SMB_FORCE_PWD_AUTH], [EXPECT_POSITIVE_CONFIRMATION], [ENABL" +
                "E_FRAGMENTATION], [MAXIMAL_MESSAGE_SIZE], [NTLM_USERNAME], [NTLM_PASSWORD], [NTL" +
                "M_PASWORD_CONFIGURED], [NTLM_USE_AUTH_2], [NTLM_USE_ANONYMOUS], [NTLM_USE_KEY_EX" +
                "CHANGE], [NTLM_USE_SPECIFIED_DOMAIN], [NTLM_SPECIFIED_DOMAIN], [NTLM_PREVENT_DESC" +
                "ONNECT], [DELIVERY_FAILURE_RECIPIENT], [DELETE_FILES_AFTER_PROCESSING], [DIRECT_" +
                "CONNECT_VIA_BCC], [BCC_USE_TCP_TIMEOUT], [BCC_TIMEOUT_SEC], [BCC_SSL_METHOD], [BC" +
                "C_MONITOR_FOR_TIMEOUT], [BCC_KEEP_ALIVE], [BCC_TIMEOUT_ATTEMPTS], [BCC_DELAY_BET" +
                "WEEN_ATTEMPTS], [POLLING_PRECISION_SEC], [GATHER_STATISTICS], [AFFL_CHECKSUM], [" +
                "AFFL_CHECKSUM_BITS], [AFFL_CHECKSUM_UWB_MN], [AFFL_CHECKSUM_UWB_MX], [AFFL_CRT_TH" +
                "UMBPRINT]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?" +
                ", ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?" +
                ", ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // The OleDbParameter arguments are, in order: name, provider type, size, direction,
            // precision, scale, source column, source row version, source-column null mapping and
            // initial value. VarWChar with size 32 declares AFFIL_ID as Unicode text of up to 32
            // characters. With a source column and DataRowVersion.Current, a DataAdapter copies
            // the row's present AFFIL_ID into this parameter when it runs the command for that
            // row. Input direction means values only flow to the database. Precision and scale
            // stay 0 because they apply to decimal types, not to text or integers.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFIL_ID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AFFIL_ID", global::System.Data.DataRowVersion.Current, false, null));
            // NAME is added second so that it fills the second VALUES placeholder, matching its
            // second place in the column list. Its declared size of 50 Unicode characters differs
            // from the key's 32.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NAME", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "NAME", global::System.Data.DataRowVersion.Current, false, null));
            // BigInt is a 64-bit signed integer, so the DELETED value travels as a long. Size 0 is
            // accepted here because fixed-width types take their length from the type itself. The
            // null-mapping argument is false, so an adapter copies the column's value into this
            // parameter and not a 1-or-0 null flag.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DELETED", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DELETED", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ACTIVE_STATUS", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ACTIVE_STATUS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LAST_DOWNLOAD", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LAST_DOWNLOAD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LAST_DOWNLOAD_ATTEMPT", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LAST_DOWNLOAD_ATTEMPT", global::System.Data.DataRowVersion.Current, false, null));
            // A size of 0x7fffffff is Int32.MaxValue, the largest value the Size property can
            // hold. The declared length of this text therefore sets no practical bound, and any
            // limit comes from the provider or the column definition.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("TIME_LEFT_TO_DOWNLOAD", global::System.Data.OleDb.OleDbType.VarWChar, 0x7fffffff, global::System.Data.ParameterDirection.Input, 0, 0, "TIME_LEFT_TO_DOWNLOAD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("TIME_TILL_NEXT_DOWNLOAD", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "TIME_TILL_NEXT_DOWNLOAD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("COMMENTS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "COMMENTS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LAST_ERROR", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LAST_ERROR", global::System.Data.DataRowVersion.Current, false, null));
            // OleDbType.Boolean carries a .NET bool. A true or false value in the row is sent as
            // the provider's boolean type, and a DBNull value in the row is passed on as a
            // database NULL.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("USE_SILENT_MODE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "USE_SILENT_MODE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("USE_SSL_CONNECTION", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "USE_SSL_CONNECTION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AUTO_START_VPN_CONNECTION", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AUTO_START_VPN_CONNECTION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RETRY_CONNECTIONS_COUNT", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RETRY_CONNECTIONS_COUNT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RETRY_DELAY_INTERVAL_SECONDS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RETRY_DELAY_INTERVAL_SECONDS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SMB_SHARE_TYPE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SMB_SHARE_TYPE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SMB_FORCE_PWD_AUTH", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SMB_FORCE_PWD_AUTH", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EXPECT_POSITIVE_CONFIRMATION", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EXPECT_POSITIVE_CONFIRMATION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ENABLE_FRAGMENTATION", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ENABLE_FRAGMENTATION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MAXIMAL_MESSAGE_SIZE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MAXIMAL_MESSAGE_SIZE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USERNAME", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USERNAME", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_PASSWORD", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_PASSWORD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_PASWORD_CONFIGURED", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_PASWORD_CONFIGURED", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_AUTH_2", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_AUTH_2", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_ANONYMOUS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_ANONYMOUS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_KEY_EXCHANGE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_KEY_EXCHANGE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_SPECIFIED_DOMAIN", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_SPECIFIED_DOMAIN", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_SPECIFIED_DOMAIN", global::System.Data.OleDb.OleDbType.VarWChar, 0x7fffffff, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_SPECIFIED_DOMAIN", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_PREVENT_DESCONNECT", global::System.Data.OleDb.OleDbType.VarWChar, 0x7fffffff, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_PREVENT_DESCONNECT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DELIVERY_FAILURE_RECIPIENT", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DELIVERY_FAILURE_RECIPIENT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DELETE_FILES_AFTER_PROCESSING", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DELETE_FILES_AFTER_PROCESSING", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DIRECT_CONNECT_VIA_BCC", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DIRECT_CONNECT_VIA_BCC", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_USE_TCP_TIMEOUT", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_USE_TCP_TIMEOUT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_TIMEOUT_SEC", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_TIMEOUT_SEC", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_SSL_METHOD", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_SSL_METHOD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_MONITOR_FOR_TIMEOUT", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_MONITOR_FOR_TIMEOUT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_KEEP_ALIVE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_KEEP_ALIVE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_TIMEOUT_ATTEMPTS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_TIMEOUT_ATTEMPTS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_DELAY_BETWEEN_ATTEMPTS", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_DELAY_BETWEEN_ATTEMPTS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("POLLING_PRECISION_SEC", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "POLLING_PRECISION_SEC", global::System.Data.DataRowVersion.Current, false, null));
            // Integer is a 32-bit signed type, narrower than the BigInt used for the 64-bit
            // columns. A value for GATHER_STATISTICS has to fit in the Int32 range to be carried
            // by this parameter.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("GATHER_STATISTICS", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "GATHER_STATISTICS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM_BITS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM_BITS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM_UWB_MN", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM_UWB_MN", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM_UWB_MX", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM_UWB_MX", global::System.Data.DataRowVersion.Current, false, null));
            // Slot 2 is the first of three command objects, slots 2, 3 and 5, that share the same
            // SELECT text.
            this._commandCollection[2] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[2].Connection = this.Connection;
            // The SELECT names every column of the table and has neither WHERE nor ORDER BY. It
            // returns every Affiliates row, in whatever order the database produces, and an empty
            // table gives an empty result, not an error. Its column list follows the same order as
            // the insert and update statements, so the readers' ordinals line up with those lists.
            this._commandCollection[2].CommandText = "SELECT AFFIL_ID, NAME, DELETED, ACTIVE_STATUS, LAST_DOWNLOAD, LAST_DOWNLOAD_ATTEMP" +
                "T, TIME_LEFT_TO_DOWNLOAD, TIME_TILL_NEXT_DOWNLOAD, COMMENTS, LAST_ERROR, USE_SILE" +
                "NT_MODE, USE_SSL_CONNECTION, AUTO_START_VPN_CONNECTION, RETRY_CONNECTIONS_COUNT," +
                " RETRY_DELAY_INTERVAL_SECONDS, SMB_SHARE_TYPE, SMB_FORCE_PWD_AUTH, EXPECT_POSITIV" +
                "E_CONFIRMATION, ENABLE_FRAGMENTATION, MAXIMAL_MESSAGE_SIZE, NTLM_USERNAME, NTLM_" +
                "PASSWORD, NTLM_PASWORD_CONFIGURED, NTLM_USE_AUTH_2, NTLM_USE_ANONYMOUS, NTLM_USE_" +
                "KEY_EXCHANGE, NTLM_USE_SPECIFIED_DOMAIN, NTLM_SPECIFIED_DOMAIN, NTLM_PREVENT_DESC" +
                "ONNECT, DELIVERY_FAILURE_RECIPIENT, DELETE_FILES_AFTER_PROCESSING, DIRECT_CONNECT" +
                "_VIA_BCC, BCC_USE_TCP_TIMEOUT, BCC_TIMEOUT_SEC, BCC_SSL_METHOD, BCC_MONITOR_FOR_T" +
                "IMEOUT, BCC_KEEP_ALIVE, BCC_TIMEOUT_ATTEMPTS, BCC_DELAY_BETWEEN_ATTEMPTS, POLLING_" +
                "PRECISION_SEC, GATHER_STATISTICS, AFFL_CHECKSUM, AFFL_CHECKSUM_BITS, AFFL_CHECKSU" +
                "M_UWB_MN, AFFL_CHECKSUM_UWB_MX, AFFL_CRT_THUMBPRINT FROM Affiliates";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFIL_ID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AFFIL_ID", global::System.Data.DataRowVersion.Current, false, null));
            // Slot 3 is a separate command object over the same full-table query. Parameters,
            // timeouts or transactions set on one of these objects stay on that object and do not
            // reach the others.
            this._commandCollection[3] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[3].Connection = this.Connection;
            this._commandCollection[3].CommandText = "SELECT AFFIL_ID, NAME, DELETED, ACTIVE_STATUS, LAST_DOWNLOAD, LAST_DOWNLOAD_ATTEMP" +
                "T, TIME_LEFT_TO_DOWNLOAD, TIME_TILL_NEXT_DOWNLOAD, COMMENTS, LAST_ERROR, USE_SILE" +
                "NT_MODE, USE_SSL_CONNECTION, AUTO_START_VPN_CONNECTION, RETRY_CONNECTIONS_COUNT," +
                " RETRY_DELAY_INTERVAL_SECONDS, SMB_SHARE_TYPE, SMB_FORCE_PWD_AUTH, EXPECT_POSITIV" +
                "E_CONFIRMATION, ENABLE_FRAGMENTATION, MAXIMAL_MESSAGE_SIZE, NTLM_USERNAME, NTLM_" +
                "PASSWORD, NTLM_PASWORD_CONFIGURED, NTLM_USE_AUTH_2, NTLM_USE_ANONYMOUS, NTLM_USE_" +
                "KEY_EXCHANGE, NTLM_USE_SPECIFIED_DOMAIN, NTLM_SPECIFIED_DOMAIN, NTLM_PREVENT_DESC" +
                "ONNECT, DELIVERY_FAILURE_RECIPIENT, DELETE_FILES_AFTER_PROCESSING, DIRECT_CONNECT" +
                "_VIA_BCC, BCC_USE_TCP_TIMEOUT, BCC_TIMEOUT_SEC, BCC_SSL_METHOD, BCC_MONITOR_FOR_T" +
                "IMEOUT, BCC_KEEP_ALIVE, BCC_TIMEOUT_ATTEMPTS, BCC_DELAY_BETWEEN_ATTEMPTS, POLLING_" +
                "PRECISION_SEC, GATHER_STATISTICS, AFFL_CHECKSUM, AFFL_CHECKSUM_BITS, AFFL_CHECKSU" +
                "M_UWB_MN, AFFL_CHECKSUM_UWB_MX, AFFL_CRT_THUMBPRINT FROM Affiliates";
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[3].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFIL_ID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AFFIL_ID", global::System.Data.DataRowVersion.Original, false, null));
            // Slot 4 is the full-row update, and no parameters are attached to it in this method.
            this._commandCollection[4] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[4].Connection = this.Connection;
            // The SET list assigns all 46 columns, the key included, and is followed by the same
            // 91-placeholder WHERE clause as the delete in slot 0, 137 placeholders in all. SET
            // values come first in column order, then the old key, then a flag-and-value pair per
            // remaining column. A key change can go through this statement because SET writes the
            // new AFFIL_ID while WHERE compares the old one. For example, a row loaded as A1 and
            // edited to B2 is found by A1 and stored as B2. NAME is not checked in WHERE, so a
            // concurrent edit to NAME alone does not make the update miss.
            this._commandCollection[4].CommandText = @"UPDATE [Affiliates] SET [AFFIL_ID] = ?, [NAME] = ?, [DELETED] = ?, [ACTIVE_STATUS] = ?, [LAST_DOWNLOAD] = ?, [LAST_DOWNLOAD_ATTEMPT] = ?, [TIME_LEFT_TO_DOWNLOAD] = ?, [TIME_TILL_NEXT_DOWNLOAD] = ?, [COMMENTS] = ?, [LAST_ERROR] = ?, [USE_SILENT_MODE] = ?, [USE_SSL_CONNECTION] = ?, [AUTO_START_VPN_CONNECTION] = ?, [RETRY_CONNECTIONS_COUNT] = ?, [RETRY_DELAY_INTERVAL_SECONDS] = ?, [SMB_SHARE_TYPE] = ?, [SMB_FORCE_PWD_AUTH] = ?, [EXPECT_POSITIVE_CONFIRMATION] = ?, [ENABLE_FRAGMENTATION] = ?, [MAXIMAL_MESSAGE_SIZE] = ?, [NTLM_USERNAME] = ?, [NTLM_PASSWORD] = ?, [NTLM_PASWORD_CONFIGURED] = ?, [NTLM_USE_AUTH_2] = ?, [NTLM_USE_ANONYMOUS] = ?, [NTLM_USE_KEY_EXCHANGE] = ?, [NTLM_USE_SPECIFIED_DOMAIN] = ?, [NTLM_SPECIFIED_DOMAIN] = ?, [NTLM_PREVENT_DESCONNECT] = ?, [DELIVERY_FAILURE_RECIPIENT] = ?, [DELETE_FILES_AFTER_PROCESSING] = ?, [DIRECT_CONNECT_VIA_BCC] = ?, [BCC_USE_TCP_TIMEOUT] = ?, [BCC_TIMEOUT_SEC] = ?, [BCC_SSL_METHOD] = ?, [BCC_MONITOR_FOR_TIMEOUT] = ?, [BCC_KEEP_ALIVE] = ?, [BCC_TIMEOUT_ATTEMPTS] = ?, [BCC_DELAY_BETWEEN_ATTEMPTS] = ?, [POLLING_PRECISION_SEC] = ?, [GATHER_STATISTICS] = ?, [AFFL_CHECKSUM] = ?, [AFFL_CHECKSUM_BITS] = ?, [AFFL_CHECKSUM_UWB_MN] = ?, [AFFL_CHECKSUM_UWB_MX] = ?, [AFFL_CRT_THUMBPRINT] = ? WHERE ([AFFIL_ID] = ?) AND ((? = 1 AND [DELETED] IS NULL) OR
                        ([DELETED] = ?)) AND ((? = 1 AND [ACTIVE_STATUS] IS NULL) OR
                        ([ACTIVE_STATUS] = ?)) AND ((? = 1 AND [LAST_DOWNLOAD] IS NULL) OR
                        ([LAST_DOWNLOAD] = ?)) AND ((? = 1 AND [LAST_DOWNLOAD_ATTEMPT] IS NULL) OR
                        ([LAST_DOWNLOAD_ATTEMPT] = ?)) AND ((? = 1 AND [TIME_LEFT_TO_DOWNLOAD] IS NULL) OR
                        ([TIME_LEFT_TO_DOWNLOAD] = ?)) AND ((? = 1 AND [TIME_TILL_NEXT_DOWNLOAD] IS NULL) OR
                        ([TIME_TILL_NEXT_DOWNLOAD] = ?)) AND ((? = 1 AND [COMMENTS] IS NULL) OR
                        ([COMMENTS] = ?)) AND ((? = 1 AND [LAST_ERROR] IS NULL) OR
                        ([LAST_ERROR] = ?)) AND ((? = 1 AND [USE_SILENT_MODE] IS NULL) OR
                        ([USE_SILENT_MODE] = ?)) AND ((? = 1 AND [USE_SSL_CONNECTION] IS NULL) OR
                        ([USE_SSL_CONNECTION] = ?)) AND ((? = 1 AND [AUTO_START_VPN_CONNECTION] IS NULL) OR
                        ([AUTO_START_VPN_CONNECTION] = ?)) AND ((? = 1 AND [RETRY_CONNECTIONS_COUNT] IS NULL) OR
                        ([RETRY_CONNECTIONS_COUNT] = ?)) AND ((? = 1 AND [RETRY_DELAY_INTERVAL_SECONDS] IS NULL) OR
                        ([RETRY_DELAY_INTERVAL_SECONDS] = ?)) AND ((? = 1 AND [SMB_SHARE_TYPE] IS NULL) OR
                        ([SMB_SHARE_TYPE] = ?)) AND ((? = 1 AND [SMB_FORCE_PWD_AUTH] IS NULL) OR
                        ([SMB_FORCE_PWD_AUTH] = ?)) AND ((? = 1 AND [EXPECT_POSITIVE_CONFIRMATION] IS NULL) OR
                        ([EXPECT_POSITIVE_CONFIRMATION] = ?)) AND ((? = 1 AND [ENABLE_FRAGMENTATION] IS NULL) OR
                        ([ENABLE_FRAGMENTATION] = ?)) AND ((? = 1 AND [MAXIMAL_MESSAGE_SIZE] IS NULL) OR
                        ([MAXIMAL_MESSAGE_SIZE] = ?)) AND ((? = 1 AND [NTLM_USERNAME] IS NULL) OR
                        ([NTLM_USERNAME] = ?)) AND ((? = 1 AND [NTLM_PASSWORD] IS NULL) OR
                        ([NTLM_PASSWORD] = ?)) AND ((? = 1 AND [NTLM_PASWORD_CONFIGURED] IS NULL) OR
                        ([NTLM_PASWORD_CONFIGURED] = ?)) AND ((? = 1 AND [NTLM_USE_AUTH_2] IS NULL) OR
                        ([NTLM_USE_AUTH_2] = ?)) AND ((? = 1 AND [NTLM_USE_ANONYMOUS] IS NULL) OR
                        ([NTLM_USE_ANONYMOUS] = ?)) AND ((? = 1 AND [NTLM_USE_KEY_EXCHANGE] IS NULL) OR
                        ([NTLM_USE_KEY_EXCHANGE] = ?)) AND ((? = 1 AND [NTLM_USE_SPECIFIED_DOMAIN] IS NULL) OR
                        ([NTLM_USE_SPECIFIED_DOMAIN] = ?)) AND ((? = 1 AND [NTLM_SPECIFIED_DOMAIN] IS NULL) OR
                        ([NTLM_SPECIFIED_DOMAIN] = ?)) AND ((? = 1 AND [NTLM_PREVENT_DESCONNECT] IS NULL) OR
                        ([NTLM_PREVENT_DESCONNECT] = ?)) AND ((? = 1 AND [DELIVERY_FAILURE_RECIPIENT] IS NULL) OR
                        ([DELIVERY_FAILURE_RECIPIENT] = ?)) AND ((? = 1 AND [DELETE_FILES_AFTER_PROCESSING] IS NULL) OR
                        ([DELETE_FILES_AFTER_PROCESSING] = ?)) AND ((? = 1 AND [DIRECT_CONNECT_VIA_BCC] IS NULL) OR
                        ([DIRECT_CONNECT_VIA_BCC] = ?)) AND ((? = 1 AND [BCC_USE_TCP_TIMEOUT] IS NULL) OR
                        ([BCC_USE_TCP_TIMEOUT] = ?)) AND ((? = 1 AND [BCC_TIMEOUT_SEC] IS NULL) OR
                        ([BCC_TIMEOUT_SEC] = ?)) AND ((? = 1 AND [BCC_SSL_METHOD] IS NULL) OR
                        ([BCC_SSL_METHOD] = ?)) AND ((? = 1 AND [BCC_MONITOR_FOR_TIMEOUT] IS NULL) OR
                        ([BCC_MONITOR_FOR_TIMEOUT] = ?)) AND ((? = 1 AND [BCC_KEEP_ALIVE] IS NULL) OR
                        ([BCC_KEEP_ALIVE] = ?)) AND ((? = 1 AND [BCC_TIMEOUT_ATTEMPTS] IS NULL) OR
                        ([BCC_TIMEOUT_ATTEMPTS] = ?)) AND ((? = 1 AND [BCC_DELAY_BETWEEN_ATTEMPTS] IS NULL) OR
                        ([BCC_DELAY_BETWEEN_ATTEMPTS] = ?)) AND ((? = 1 AND [POLLING_PRECISION_SEC] IS NULL) OR
                        ([POLLING_PRECISION_SEC] = ?)) AND ((? = 1 AND [GATHER_STATISTICS] IS NULL) OR
                        ([GATHER_STATISTICS] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM] IS NULL) OR
                        ([AFFL_CHECKSUM] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM_BITS] IS NULL) OR
                        ([AFFL_CHECKSUM_BITS] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM_UWB_MN] IS NULL) OR
                        ([AFFL_CHECKSUM_UWB_MN] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM_UWB_MX] IS NULL) OR
                        ([AFFL_CHECKSUM_UWB_MX] = ?)) AND ((? = 1 AND [AFFL_CRT_THUMBPRINT] IS NULL) OR
                        ([AFFL_CRT_THUMBPRINT] = ?)))";
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[5] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[5].Connection = this.Connection;
            // This text matches slots 2 and 3 character for character. Slot 5 gets no parameters
            // here, which fits a statement with no placeholders.
            this._commandCollection[5].CommandText = "SELECT AFFIL_ID, NAME, DELETED, ACTIVE_STATUS, LAST_DOWNLOAD, LAST_DOWNLOAD_ATTEMP" +
                "T, TIME_LEFT_TO_DOWNLOAD, TIME_TILL_NEXT_DOWNLOAD, COMMENTS, LAST_ERROR, USE_SILE" +
                "NT_MODE, USE_SSL_CONNECTION, AUTO_START_VPN_CONNECTION, RETRY_CONNECTIONS_COUNT," +
                " RETRY_DELAY_INTERVAL_SECONDS, SMB_SHARE_TYPE, SMB_FORCE_PWD_AUTH, EXPECT_POSITIV" +
                "E_CONFIRMATION, ENABLE_FRAGMENTATION, MAXIMAL_MESSAGE_SIZE, NTLM_USERNAME, NTLM_" +
                "PASSWORD, NTLM_PASWORD_CONFIGURED, NTLM_USE_AUTH_2, NTLM_USE_ANONYMOUS, NTLM_USE_" +
                "KEY_EXCHANGE, NTLM_USE_SPECIFIED_DOMAIN, NTLM_SPECIFIED_DOMAIN, NTLM_PREVENT_DESC" +
                "ONNECT, DELIVERY_FAILURE_RECIPIENT, DELETE_FILES_AFTER_PROCESSING, DIRECT_CONNECT" +
                "_VIA_BCC, BCC_USE_TCP_TIMEOUT, BCC_TIMEOUT_SEC, BCC_SSL_METHOD, BCC_MONITOR_FOR_T" +
                "IMEOUT, BCC_KEEP_ALIVE, BCC_TIMEOUT_ATTEMPTS, BCC_DELAY_BETWEEN_ATTEMPTS, POLLING_" +
                "PRECISION_SEC, GATHER_STATISTICS, AFFL_CHECKSUM, AFFL_CHECKSUM_BITS, AFFL_CHECKSU" +
                "M_UWB_MN, AFFL_CHECKSUM_UWB_MX, AFFL_CRT_THUMBPRINT FROM Affiliates";
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            // Slot 6 is a second full-row delete. Unlike slot 0, it gets its key parameter
            // attached in this method.
            this._commandCollection[6] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[6].Connection = this.Connection;
            // The statement is written as concatenated regular literals with explicit \r\n and
            // runs of spaces, not as a verbatim string. Line breaks and indentation are only
            // whitespace to SQL, so this text matches the same rows as slot 0 for the same values.
            // Its placeholders follow the same order: the key, then a flag and a value per column
            // from DELETED to AFFL_CRT_THUMBPRINT.
            this._commandCollection[6].CommandText = "DELETE FROM [Affiliates] WHERE (([AFFIL_ID] = ?) AND ((? = 1 AND [DELETED] IS NULL" +
                ") OR\r\n                        ([DELETED] = ?)) AND ((? = 1 AND [ACTIVE_STATUS" +
                "] IS NULL) OR\r\n                        ([ACTIVE_STATUS] = ?)) AND ((? = 1 A" +
                "ND [LAST_DOWNLOAD] IS NULL) OR\r\n                        ([LAST_DOWNLOAD] = ?))" +
                " AND ((? = 1 AND [LAST_DOWNLOAD_ATTEMPT] IS NULL) OR\r\n                        ([" +
                "LAST_DOWNLOAD_ATTEMPT] = ?)) AND ((? = 1 AND [TIME_LEFT_TO_DOWNLOAD] IS NULL) OR" +
                "\r\n                        ([TIME_LEFT_TO_DOWNLOAD] = ?)) AND ((? = 1 AND [TIME" +
                "_TILL_NEXT_DOWNLOAD] IS NULL) OR\r\n                        ([TIME_TILL_NEXT_DOWNLO" +
                "AD] = ?)) AND ((? = 1 AND [COMMENTS] IS NULL) OR\r\n                        ([COMM" +
                "ENTS] = ?)) AND ((? = 1 AND [LAST_ERROR] IS NULL) OR\r\n                        ([LAST_" +
                "ERROR] = ?)) AND ((? = 1 AND [USE_SILENT_MODE] IS NULL) OR\r\n                      " +
                "  ([USE_SILENT_MODE] = ?)) AND ((? = 1 AND [USE_SSL_CONNECTION] IS NULL) OR\r\n    " +
                "                    ([USE_SSL_CONNECTION] = ?)) AND ((? = 1 AND [AUTO_START_VPN_CON" +
                "NECTION] IS NULL) OR\r\n                        ([AUTO_START_VPN_CONNECTION] = ?)) A" +
                "ND ((? = 1 AND [RETRY_CONNECTIONS_COUNT] IS NULL) OR\r\n                        ([RE" +
                "TRY_CONNECTIONS_COUNT] = ?)) AND ((? = 1 AND [RETRY_DELAY_INTERVAL_SECONDS] IS NULL" +
                ") OR\r\n                        ([RETRY_DELAY_INTERVAL_SECONDS] = ?)) AND ((? = 1 AN" +
                "D [SMB_SHARE_TYPE] IS NULL) OR\r\n                        ([SMB_SHARE_TYPE] = ?))" +
                " AND ((? = 1 AND [SMB_FORCE_PWD_AUTH] IS NULL) OR\r\n                        ([SMB_FOR" +
                "CE_PWD_AUTH] = ?)) AND ((? = 1 AND [EXPECT_POSITIVE_CONFIRMATION] IS NULL) OR\r\n    " +
                "                    ([EXPECT_POSITIVE_CONFIRMATION] = ?)) AND ((? = 1 AND [ENABLE_FR" +
                "AGMENTATION] IS NULL) OR\r\n                        ([ENABLE_FRAGMENTATION] = ?)) AND" +
                " ((? = 1 AND [MAXIMAL_MESSAGE_SIZE] IS NULL) OR\r\n                        ([MAXIMAL_MESS" +
                "AGE_SIZE] = ?)) AND ((? = 1 AND [NTLM_USERNAME] IS NULL) OR\r\n                     " +
                "   ([NTLM_USERNAME] = ?)) AND ((? = 1 AND [NTLM_PASSWORD] IS NULL) OR\r\n            " +
                "            ([NTLM_PASSWORD] = ?)) AND ((? = 1 AND [NTLM_PASWORD_CONFIGURED] IS NU" +
                "LL) OR\r\n                        ([NTLM_PASWORD_CONFIGURED] = ?)) AND ((? = 1 AND [" +
                "NTLM_USE_AUTH_2] IS NULL) OR\r\n                        ([NTLM_USE_AUTH_2] = ?)) AND" +
                " ((? = 1 AND [NTLM_USE_ANONYMOUS] IS NULL) OR\r\n                        ([NTLM_USE_ANO" +
                "NYMOUS] = ?)) AND ((? = 1 AND [NTLM_USE_KEY_EXCHANGE] IS NULL) OR\r\n                 " +
                "       ([NTLM_USE_KEY_EXCHANGE] = ?)) AND ((? = 1 AND [NTLM_USE_SPECIFIED_DOMAIN] I" +
                "S NULL) OR\r\n                        ([NTLM_USE_SPECIFIED_DOMAIN] = ?)) AND ((? = 1 A" +
                "ND [NTLM_SPECIFIED_DOMAIN] IS NULL) OR\r\n                        ([NTLM_SPECIFIED_D" +
                "OMAIN] = ?)) AND ((? = 1 AND [NTLM_PREVENT_DESCONNECT] IS NULL) OR\r\n              " +
                "          ([NTLM_PREVENT_DESCONNECT] = ?)) AND ((? = 1 AND [DELIVERY_FAILURE_RECIPI" +
                "ENT] IS NULL) OR\r\n                        ([DELIVERY_FAILURE_RECIPIENT] = ?)) AND (" +
                "(? = 1 AND [DELETE_FILES_AFTER_PROCESSING] IS NULL) OR\r\n                        ([D" +
                "ELETE_FILES_AFTER_PROCESSING] = ?)) AND ((? = 1 AND [DIRECT_CONNECT_VIA_BCC] IS NUL" +
                "L) OR\r\n                        ([DIRECT_CONNECT_VIA_BCC] = ?)) AND ((? = 1 AND [BCC" +
                "_USE_TCP_TIMEOUT] IS NULL) OR\r\n                        ([BCC_USE_TCP_TIMEOUT] = ?))" +
                " AND ((? = 1 AND [BCC_TIMEOUT_SEC] IS NULL) OR\r\n                        ([BCC_TIMEOUT" +
                "_SEC] = ?)) AND ((? = 1 AND [BCC_SSL_METHOD] IS NULL) OR\r\n                        (" +
                "[BCC_SSL_METHOD] = ?)) AND ((? = 1 AND [BCC_MONITOR_FOR_TIMEOUT] IS NULL) OR\r\n   " +
                "                     ([BCC_MONITOR_FOR_TIMEOUT] = ?)) AND ((? = 1 AND [BCC_KEEP_ALI" +
                "VE] IS NULL) OR\r\n                        ([BCC_KEEP_ALIVE] = ?)) AND ((? = 1 AND [" +
                "BCC_TIMEOUT_ATTEMPTS] IS NULL) OR\r\n                        ([BCC_TIMEOUT_ATTEMPTS] = " +
                "?)) AND ((? = 1 AND [BCC_DELAY_BETWEEN_ATTEMPTS] IS NULL) OR\r\n                     " +
                "   ([BCC_DELAY_BETWEEN_ATTEMPTS] = ?)) AND ((? = 1 AND [POLLING_PRECISION_SEC] IS NUL" +
                "L) OR\r\n                        ([POLLING_PRECISION_SEC] = ?)) AND ((? = 1 AND [GATHE" +
                "R_STATISTICS] IS NULL) OR\r\n                        ([GATHER_STATISTICS] = ?)) AND (" +
                "(? = 1 AND [AFFL_CHECKSUM] IS NULL) OR\r\n                        ([AFFL_CHECKSUM] = ?)" +
                ") AND ((? = 1 AND [AFFL_CHECKSUM_BITS] IS NULL) OR\r\n                        ([AFFL_CHEC" +
                "KSUM_BITS] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM_UWB_MN] IS NULL) OR\r\n                " +
                "        ([AFFL_CHECKSUM_UWB_MN] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM_UWB_MX] IS NULL)" +
                " OR\r\n                        ([AFFL_CHECKSUM_UWB_MX] = ?)) AND ((? = 1 AND [AFFL_CRT" +
                "_THUMBPRINT] IS NULL) OR\r\n                        ([AFFL_CRT_THUMBPRINT] = ?))))";
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            // The source column is the key, read from the original version of that field.
            // This lets the delete find the row by the key it had when loaded, even after the key
            // field was edited.
            this._commandCollection[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFIL_ID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AFFIL_ID", global::System.Data.DataRowVersion.Original, false, null));
            // Slot 7 reads the full column list for one key.
            this._commandCollection[7] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[7].Connection = this.Connection;
            // Unlike slots 2, 3 and 5, this SELECT ends in WHERE (AFFIL_ID = ?), so it returns
            // only rows whose AFFIL_ID equals the bound value. An unknown key yields an empty
            // result, not an exception. If the bound value is DBNull, the comparison AFFIL_ID =
            // NULL is never true and no row comes back.
            this._commandCollection[7].CommandText = "SELECT AFFIL_ID, NAME, DELETED, ACTIVE_STATUS, LAST_DOWNLOAD, LAST_DOWNLOAD_ATTEMP" +
                "T, TIME_LEFT_TO_DOWNLOAD, TIME_TILL_NEXT_DOWNLOAD, COMMENTS, LAST_ERROR, USE_SILE" +
                "NT_MODE, USE_SSL_CONNECTION, AUTO_START_VPN_CONNECTION, RETRY_CONNECTIONS_COUNT," +
                " RETRY_DELAY_INTERVAL_SECONDS, SMB_SHARE_TYPE, SMB_FORCE_PWD_AUTH, EXPECT_POSITIV" +
                "E_CONFIRMATION, ENABLE_FRAGMENTATION, MAXIMAL_MESSAGE_SIZE, NTLM_USERNAME, NTLM_" +
                "PASSWORD, NTLM_PASWORD_CONFIGURED, NTLM_USE_AUTH_2, NTLM_USE_ANONYMOUS, NTLM_USE_" +
                "KEY_EXCHANGE, NTLM_USE_SPECIFIED_DOMAIN, NTLM_SPECIFIED_DOMAIN, NTLM_PREVENT_DESC" +
                "ONNECT, DELIVERY_FAILURE_RECIPIENT, DELETE_FILES_AFTER_PROCESSING, DIRECT_CONNECT" +
                "_VIA_BCC, BCC_USE_TCP_TIMEOUT, BCC_TIMEOUT_SEC, BCC_SSL_METHOD, BCC_MONITOR_FOR_T" +
                "IMEOUT, BCC_KEEP_ALIVE, BCC_TIMEOUT_ATTEMPTS, BCC_DELAY_BETWEEN_ATTEMPTS, POLLING_" +
                "PRECISION_SEC, GATHER_STATISTICS, AFFL_CHECKSUM, AFFL_CHECKSUM_BITS, AFFL_CHECKSU" +
                "M_UWB_MN, AFFL_CHECKSUM_UWB_MX, AFFL_CRT_THUMBPRINT FROM Affiliates WHERE (AFFIL_" +
                "ID = ?)";
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            // The statement filters on AFFIL_ID and binds a text parameter sourced from AFFIL_ID.
            // Because binding is positional, whatever value sits in this single
            // parameter is what gets compared with AFFIL_ID.
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFIL_ID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AFFIL_ID", global::System.Data.DataRowVersion.Current, false, null));
            // Slot 8 reads keys only.
            this._commandCollection[8] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[8].Connection = this.Connection;
            // Selecting just AFFIL_ID lists or counts the stored keys without pulling the wide
            // settings columns. With no WHERE clause, every row contributes one value, and an
            // empty table gives an empty result.
            this._commandCollection[8].CommandText = "SELECT AFFIL_ID FROM Affiliates";
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[9] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[9].Connection = this.Connection;
            // Slot 9 holds the same statement as slot 8 but is a distinct command object. Settings
            // or parameters later put on one of them leave the other unchanged.
            this._commandCollection[9].CommandText = "SELECT AFFIL_ID FROM Affiliates";
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[10] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[10].Connection = this.Connection;
            // This UPDATE has no WHERE clause, so running it writes the single bound value into
            // COMMENTS on every row, and the reported affected count equals the number of rows in
            // the table. No parameter is attached in this method, so its one placeholder has no
            // value until a parameter is added.
            this._commandCollection[10].CommandText = "UPDATE Affiliates SET COMMENTS = ?";
            this._commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            // Slot 11 carries the same full-row UPDATE text as slot 4, but its parameters are
            // built here.
            this._commandCollection[11] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[11].Connection = this.Connection;
            // The SET side takes the new value of each column in the listed order, starting with
            // AFFIL_ID. The WHERE side then takes the old key and a flag-and-value pair per
            // remaining column, in the same order as the delete. Edits to either list must keep
            // both lists and the parameter order in step, since nothing here matches values to
            // columns by name.
            this._commandCollection[11].CommandText = @"UPDATE [Affiliates] SET [AFFIL_ID] = ?, [NAME] = ?, [DELETED] = ?, [ACTIVE_STATUS] = ?, [LAST_DOWNLOAD] = ?, [LAST_DOWNLOAD_ATTEMPT] = ?, [TIME_LEFT_TO_DOWNLOAD] = ?, [TIME_TILL_NEXT_DOWNLOAD] = ?, [COMMENTS] = ?, [LAST_ERROR] = ?, [USE_SILENT_MODE] = ?, [USE_SSL_CONNECTION] = ?, [AUTO_START_VPN_CONNECTION] = ?, [RETRY_CONNECTIONS_COUNT] = ?, [RETRY_DELAY_INTERVAL_SECONDS] = ?, [SMB_SHARE_TYPE] = ?, [SMB_FORCE_PWD_AUTH] = ?, [EXPECT_POSITIVE_CONFIRMATION] = ?, [ENABLE_FRAGMENTATION] = ?, [MAXIMAL_MESSAGE_SIZE] = ?, [NTLM_USERNAME] = ?, [NTLM_PASSWORD] = ?, [NTLM_PASWORD_CONFIGURED] = ?, [NTLM_USE_AUTH_2] = ?, [NTLM_USE_ANONYMOUS] = ?, [NTLM_USE_KEY_EXCHANGE] = ?, [NTLM_USE_SPECIFIED_DOMAIN] = ?, [NTLM_SPECIFIED_DOMAIN] = ?, [NTLM_PREVENT_DESCONNECT] = ?, [DELIVERY_FAILURE_RECIPIENT] = ?, [DELETE_FILES_AFTER_PROCESSING] = ?, [DIRECT_CONNECT_VIA_BCC] = ?, [BCC_USE_TCP_TIMEOUT] = ?, [BCC_TIMEOUT_SEC] = ?, [BCC_SSL_METHOD] = ?, [BCC_MONITOR_FOR_TIMEOUT] = ?, [BCC_KEEP_ALIVE] = ?, [BCC_TIMEOUT_ATTEMPTS] = ?, [BCC_DELAY_BETWEEN_ATTEMPTS] = ?, [POLLING_PRECISION_SEC] = ?, [GATHER_STATISTICS] = ?, [AFFL_CHECKSUM] = ?, [AFFL_CHECKSUM_BITS] = ?, [AFFL_CHECKSUM_UWB_MN] = ?, [AFFL_CHECKSUM_UWB_MX] = ?, [AFFL_CRT_THUMBPRINT] = ? WHERE ([AFFIL_ID] = ?) AND ((? = 1 AND [DELETED] IS NULL) OR
                        ([DELETED] = ?)) AND ((? = 1 AND [ACTIVE_STATUS] IS NULL) OR
                        ([ACTIVE_STATUS] = ?)) AND ((? = 1 AND [LAST_DOWNLOAD] IS NULL) OR
                        ([LAST_DOWNLOAD] = ?)) AND ((? = 1 AND [LAST_DOWNLOAD_ATTEMPT] IS NULL) OR
                        ([LAST_DOWNLOAD_ATTEMPT] = ?)) AND ((? = 1 AND [TIME_LEFT_TO_DOWNLOAD] IS NULL) OR
                        ([TIME_LEFT_TO_DOWNLOAD] = ?)) AND ((? = 1 AND [TIME_TILL_NEXT_DOWNLOAD] IS NULL) OR
                        ([TIME_TILL_NEXT_DOWNLOAD] = ?)) AND ((? = 1 AND [COMMENTS] IS NULL) OR
                        ([COMMENTS] = ?)) AND ((? = 1 AND [LAST_ERROR] IS NULL) OR
                        ([LAST_ERROR] = ?)) AND ((? = 1 AND [USE_SILENT_MODE] IS NULL) OR
                        ([USE_SILENT_MODE] = ?)) AND ((? = 1 AND [USE_SSL_CONNECTION] IS NULL) OR
                        ([USE_SSL_CONNECTION] = ?)) AND ((? = 1 AND [AUTO_START_VPN_CONNECTION] IS NULL) OR
                        ([AUTO_START_VPN_CONNECTION] = ?)) AND ((? = 1 AND [RETRY_CONNECTIONS_COUNT] IS NULL) OR
                        ([RETRY_CONNECTIONS_COUNT] = ?)) AND ((? = 1 AND [RETRY_DELAY_INTERVAL_SECONDS] IS NULL) OR
                        ([RETRY_DELAY_INTERVAL_SECONDS] = ?)) AND ((? = 1 AND [SMB_SHARE_TYPE] IS NULL) OR
                        ([SMB_SHARE_TYPE] = ?)) AND ((? = 1 AND [SMB_FORCE_PWD_AUTH] IS NULL) OR
                        ([SMB_FORCE_PWD_AUTH] = ?)) AND ((? = 1 AND [EXPECT_POSITIVE_CONFIRMATION] IS NULL) OR
                        ([EXPECT_POSITIVE_CONFIRMATION] = ?)) AND ((? = 1 AND [ENABLE_FRAGMENTATION] IS NULL) OR
                        ([ENABLE_FRAGMENTATION] = ?)) AND ((? = 1 AND [MAXIMAL_MESSAGE_SIZE] IS NULL) OR
                        ([MAXIMAL_MESSAGE_SIZE] = ?)) AND ((? = 1 AND [NTLM_USERNAME] IS NULL) OR
                        ([NTLM_USERNAME] = ?)) AND ((? = 1 AND [NTLM_PASSWORD] IS NULL) OR
                        ([NTLM_PASSWORD] = ?)) AND ((? = 1 AND [NTLM_PASWORD_CONFIGURED] IS NULL) OR
                        ([NTLM_PASWORD_CONFIGURED] = ?)) AND ((? = 1 AND [NTLM_USE_AUTH_2] IS NULL) OR
                        ([NTLM_USE_AUTH_2] = ?)) AND ((? = 1 AND [NTLM_USE_ANONYMOUS] IS NULL) OR
                        ([NTLM_USE_ANONYMOUS] = ?)) AND ((? = 1 AND [NTLM_USE_KEY_EXCHANGE] IS NULL) OR
                        ([NTLM_USE_KEY_EXCHANGE] = ?)) AND ((? = 1 AND [NTLM_USE_SPECIFIED_DOMAIN] IS NULL) OR
                        ([NTLM_USE_SPECIFIED_DOMAIN] = ?)) AND ((? = 1 AND [NTLM_SPECIFIED_DOMAIN] IS NULL) OR
                        ([NTLM_SPECIFIED_DOMAIN] = ?)) AND ((? = 1 AND [NTLM_PREVENT_DESCONNECT] IS NULL) OR
                        ([NTLM_PREVENT_DESCONNECT] = ?)) AND ((? = 1 AND [DELIVERY_FAILURE_RECIPIENT] IS NULL) OR
                        ([DELIVERY_FAILURE_RECIPIENT] = ?)) AND ((? = 1 AND [DELETE_FILES_AFTER_PROCESSING] IS NULL) OR
                        ([DELETE_FILES_AFTER_PROCESSING] = ?)) AND ((? = 1 AND [DIRECT_CONNECT_VIA_BCC] IS NULL) OR
                        ([DIRECT_CONNECT_VIA_BCC] = ?)) AND ((? = 1 AND [BCC_USE_TCP_TIMEOUT] IS NULL) OR
                        ([BCC_USE_TCP_TIMEOUT] = ?)) AND ((? = 1 AND [BCC_TIMEOUT_SEC] IS NULL) OR
                        ([BCC_TIMEOUT_SEC] = ?)) AND ((? = 1 AND [BCC_SSL_METHOD] IS NULL) OR
                        ([BCC_SSL_METHOD] = ?)) AND ((? = 1 AND [BCC_MONITOR_FOR_TIMEOUT] IS NULL) OR
                        ([BCC_MONITOR_FOR_TIMEOUT] = ?)) AND ((? = 1 AND [BCC_KEEP_ALIVE] IS NULL) OR
                        ([BCC_KEEP_ALIVE] = ?)) AND ((? = 1 AND [BCC_TIMEOUT_ATTEMPTS] IS NULL) OR
                        ([BCC_TIMEOUT_ATTEMPTS] = ?)) AND ((? = 1 AND [BCC_DELAY_BETWEEN_ATTEMPTS] IS NULL) OR
                        ([BCC_DELAY_BETWEEN_ATTEMPTS] = ?)) AND ((? = 1 AND [POLLING_PRECISION_SEC] IS NULL) OR
                        ([POLLING_PRECISION_SEC] = ?)) AND ((? = 1 AND [GATHER_STATISTICS] IS NULL) OR
                        ([GATHER_STATISTICS] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM] IS NULL) OR
                        ([AFFL_CHECKSUM] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM_BITS] IS NULL) OR
                        ([AFFL_CHECKSUM_BITS] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM_UWB_MN] IS NULL) OR
                        ([AFFL_CHECKSUM_UWB_MN] = ?)) AND ((? = 1 AND [AFFL_CHECKSUM_UWB_MX] IS NULL) OR
                        ([AFFL_CHECKSUM_UWB_MX] = ?)) AND ((? = 1 AND [AFFL_CRT_THUMBPRINT] IS NULL) OR
                        ([AFFL_CRT_THUMBPRINT] = ?)))";
            this._commandCollection[11].CommandType = global::System.Data.CommandType.Text;
            // These parameters read DataRowVersion.Current. When an adapter runs this command for
            // a modified row, the SET side therefore receives the values as edited in memory, not
            // those read from the database.
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFIL_ID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AFFIL_ID", global::System.Data.DataRowVersion.Current, false, null));
            // NAME keeps its 50-character size here as in the insert. A value accepted by one
            // command is then not refused by the other because of a different declared width.
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NAME", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "NAME", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DELETED", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DELETED", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ACTIVE_STATUS", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ACTIVE_STATUS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LAST_DOWNLOAD", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LAST_DOWNLOAD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LAST_DOWNLOAD_ATTEMPT", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LAST_DOWNLOAD_ATTEMPT", global::System.Data.DataRowVersion.Current, false, null));
            // The unbounded Unicode size matches the TIME_LEFT_TO_DOWNLOAD parameter of the insert
            // in slot 1. The two commands accept the same lengths for this field.
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("TIME_LEFT_TO_DOWNLOAD", global::System.Data.OleDb.OleDbType.VarWChar, 0x7fffffff, global::System.Data.ParameterDirection.Input, 0, 0, "TIME_LEFT_TO_DOWNLOAD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("TIME_TILL_NEXT_DOWNLOAD", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "TIME_TILL_NEXT_DOWNLOAD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("COMMENTS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "COMMENTS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LAST_ERROR", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LAST_ERROR", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("USE_SILENT_MODE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "USE_SILENT_MODE", global::System.Data.DataRowVersion.Current, false, null));
            // USE_SSL_CONNECTION is added after USE_SILENT_MODE, so it lands in the "?" of its
            // own column. Because binding is purely positional, moving an Add call
            // moves the value to another column.
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("USE_SSL_CONNECTION", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "USE_SSL_CONNECTION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AUTO_START_VPN_CONNECTION", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AUTO_START_VPN_CONNECTION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RETRY_CONNECTIONS_COUNT", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RETRY_CONNECTIONS_COUNT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RETRY_DELAY_INTERVAL_SECONDS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RETRY_DELAY_INTERVAL_SECONDS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SMB_SHARE_TYPE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SMB_SHARE_TYPE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SMB_FORCE_PWD_AUTH", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SMB_FORCE_PWD_AUTH", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EXPECT_POSITIVE_CONFIRMATION", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EXPECT_POSITIVE_CONFIRMATION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ENABLE_FRAGMENTATION", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ENABLE_FRAGMENTATION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MAXIMAL_MESSAGE_SIZE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MAXIMAL_MESSAGE_SIZE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USERNAME", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USERNAME", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_PASSWORD", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_PASSWORD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_PASWORD_CONFIGURED", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_PASWORD_CONFIGURED", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_AUTH_2", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_AUTH_2", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_ANONYMOUS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_ANONYMOUS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_KEY_EXCHANGE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_KEY_EXCHANGE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_SPECIFIED_DOMAIN", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_SPECIFIED_DOMAIN", global::System.Data.DataRowVersion.Current, false, null));
            // NTLM_SPECIFIED_DOMAIN and NTLM_PREVENT_DESCONNECT are both declared as Unicode text
            // with the Int32.MaxValue size, the same as in the insert parameters of slot 1.
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_SPECIFIED_DOMAIN", global::System.Data.OleDb.OleDbType.VarWChar, 0x7fffffff, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_SPECIFIED_DOMAIN", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_PREVENT_DESCONNECT", global::System.Data.OleDb.OleDbType.VarWChar, 0x7fffffff, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_PREVENT_DESCONNECT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DELIVERY_FAILURE_RECIPIENT", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DELIVERY_FAILURE_RECIPIENT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DELETE_FILES_AFTER_PROCESSING", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DELETE_FILES_AFTER_PROCESSING", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DIRECT_CONNECT_VIA_BCC", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DIRECT_CONNECT_VIA_BCC", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_USE_TCP_TIMEOUT", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_USE_TCP_TIMEOUT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_TIMEOUT_SEC", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_TIMEOUT_SEC", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_SSL_METHOD", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_SSL_METHOD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_MONITOR_FOR_TIMEOUT", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_MONITOR_FOR_TIMEOUT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_KEEP_ALIVE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_KEEP_ALIVE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_TIMEOUT_ATTEMPTS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_TIMEOUT_ATTEMPTS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_DELAY_BETWEEN_ATTEMPTS", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_DELAY_BETWEEN_ATTEMPTS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("POLLING_PRECISION_SEC", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "POLLING_PRECISION_SEC", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("GATHER_STATISTICS", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "GATHER_STATISTICS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM_BITS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM_BITS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM_UWB_MN", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM_UWB_MN", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM_UWB_MX", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM_UWB_MX", global::System.Data.DataRowVersion.Current, false, null));
            // This trailing COMMENTS parameter differs from the others. It is ANSI VarChar instead
            // of Unicode VarWChar, has a size of 1024, reads the Original row version and names no
            // source column. With no source column, an adapter has no DataTable column to copy
            // into it, so its value comes only from what is assigned to it directly.
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("COMMENTS", global::System.Data.OleDb.OleDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Original, false, null));
            // Slot 12 inserts a row and then reads it back in the same command.
            this._commandCollection[12] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[12].Connection = this.Connection;
            // The text is a batch: an INSERT of the full column list, then a SELECT of the same
            // columns filtered by AFFIL_ID. The key placeholder of the SELECT comes after every
            // VALUES placeholder in the positional order. When an adapter runs such a command for
            // an added row, the returned row can refresh the DataRow with the values as they were
            // stored.
            this._commandCollection[12].CommandText = @"INSERT INTO [Affiliates] ([AFFIL_ID], [NAME], [DELETED], [ACTIVE_STATUS], [LAST_DOWNLOAD], [LAST_DOWNLOAD_ATTEMPT], [TIME_LEFT_TO_DOWNLOAD], [TIME_TILL_NEXT_DOWNLOAD], [COMMENTS], [LAST_ERROR], [USE_SILENT_MODE], [USE_SSL_CONNECTION], [AUTO_START_VPN_CONNECTION], [RETRY_CONNECTIONS_COUNT], [RETRY_DELAY_INTERVAL_SECONDS], [SMB_SHARE_TYPE], [SMB_FORCE_PWD_AUTH], [EXPECT_POSITIVE_CONFIRMATION], [ENABLE_FRAGMENTATION], [MAXIMAL_MESSAGE_SIZE], [NTLM_USERNAME], [NTLM_PASSWORD], [NTLM_PASWORD_CONFIGURED], [NTLM_USE_AUTH_2], [NTLM_USE_ANONYMOUS], [NTLM_USE_KEY_EXCHANGE], [NTLM_USE_SPECIFIED_DOMAIN], [NTLM_SPECIFIED_DOMAIN], [NTLM_PREVENT_DESCONNECT], [DELIVERY_FAILURE_RECIPIENT], [DELETE_FILES_AFTER_PROCESSING], [DIRECT_CONNECT_VIA_BCC], [BCC_USE_TCP_TIMEOUT], [BCC_TIMEOUT_SEC], [BCC_SSL_METHOD], [BCC_MONITOR_FOR_TIMEOUT], [BCC_KEEP_ALIVE], [BCC_TIMEOUT_ATTEMPTS], [BCC_DELAY_BETWEEN_ATTEMPTS], [POLLING_PRECISION_SEC], [GATHER_STATISTICS], [AFFL_CHECKSUM], [AFFL_CHECKSUM_BITS], [AFFL_CHECKSUM_UWB_MN], [AFFL_CHECKSUM_UWB_MX], [AFFL_CRT_THUMBPRINT]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?); SELECT AFFIL_ID, NAME, DELETED, ACTIVE_STATUS, LAST_DOWNLOAD, LAST_DOWNLOAD_ATTEMPT, TIME_LEFT_TO_DOWNLOAD, TIME_TILL_NEXT_DOWNLOAD, COMMENTS, LAST_ERROR, USE_SILENT_MODE, USE_SSL_CONNECTION, AUTO_START_VPN_CONNECTION, RETRY_CONNECTIONS_COUNT, RETRY_DELAY_INTERVAL_SECONDS, SMB_SHARE_TYPE, SMB_FORCE_PWD_AUTH, EXPECT_POSITIVE_CONFIRMATION, ENABLE_FRAGMENTATION, MAXIMAL_MESSAGE_SIZE, NTLM_USERNAME, NTLM_PASSWORD, NTLM_PASWORD_CONFIGURED, NTLM_USE_AUTH_2, NTLM_USE_ANONYMOUS, NTLM_USE_KEY_EXCHANGE, NTLM_USE_SPECIFIED_DOMAIN, NTLM_SPECIFIED_DOMAIN, NTLM_PREVENT_DESCONNECT, DELIVERY_FAILURE_RECIPIENT, DELETE_FILES_AFTER_PROCESSING, DIRECT_CONNECT_VIA_BCC, BCC_USE_TCP_TIMEOUT, BCC_TIMEOUT_SEC, BCC_SSL_METHOD, BCC_MONITOR_FOR_TIMEOUT, BCC_KEEP_ALIVE, BCC_TIMEOUT_ATTEMPTS, BCC_DELAY_BETWEEN_ATTEMPTS, POLLING_PRECISION_SEC, GATHER_STATISTICS, AFFL_CHECKSUM, AFFL_CHECKSUM_BITS, AFFL_CHECKSUM_UWB_MN, AFFL_CHECKSUM_UWB_MX, AFFL_CRT_THUMBPRINT FROM Affiliates WHERE (AFFIL_ID = ?)";
            this._commandCollection[12].CommandType = global::System.Data.CommandType.Text;
            // The parameters follow slot 1 in type, size and order. They read the Current version,
            // which is the one an added row has, since a newly added DataRow has no Original
            // version.
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFIL_ID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AFFIL_ID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NAME", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "NAME", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DELETED", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DELETED", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ACTIVE_STATUS", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ACTIVE_STATUS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LAST_DOWNLOAD", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LAST_DOWNLOAD", global::System.Data.DataRowVersion.Current, false, null));
            // LAST_DOWNLOAD_ATTEMPT is added between LAST_DOWNLOAD and TIME_LEFT_TO_DOWNLOAD.
            // Every later value therefore binds to the "?" of its own column.
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LAST_DOWNLOAD_ATTEMPT", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LAST_DOWNLOAD_ATTEMPT", global::System.Data.DataRowVersion.Current, false, null));
            // The unbounded Unicode size here matches the same column in slots 1 and 11, so all
            // three commands accept the same text lengths for TIME_LEFT_TO_DOWNLOAD.
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("TIME_LEFT_TO_DOWNLOAD", global::System.Data.OleDb.OleDbType.VarWChar, 0x7fffffff, global::System.Data.ParameterDirection.Input, 0, 0, "TIME_LEFT_TO_DOWNLOAD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("TIME_TILL_NEXT_DOWNLOAD", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "TIME_TILL_NEXT_DOWNLOAD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("COMMENTS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "COMMENTS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LAST_ERROR", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LAST_ERROR", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("USE_SILENT_MODE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "USE_SILENT_MODE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("USE_SSL_CONNECTION", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "USE_SSL_CONNECTION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AUTO_START_VPN_CONNECTION", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AUTO_START_VPN_CONNECTION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RETRY_CONNECTIONS_COUNT", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RETRY_CONNECTIONS_COUNT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RETRY_DELAY_INTERVAL_SECONDS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RETRY_DELAY_INTERVAL_SECONDS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SMB_SHARE_TYPE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SMB_SHARE_TYPE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SMB_FORCE_PWD_AUTH", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SMB_FORCE_PWD_AUTH", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EXPECT_POSITIVE_CONFIRMATION", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EXPECT_POSITIVE_CONFIRMATION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ENABLE_FRAGMENTATION", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ENABLE_FRAGMENTATION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MAXIMAL_MESSAGE_SIZE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MAXIMAL_MESSAGE_SIZE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USERNAME", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USERNAME", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_PASSWORD", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_PASSWORD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_PASWORD_CONFIGURED", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_PASWORD_CONFIGURED", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_AUTH_2", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_AUTH_2", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_ANONYMOUS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_ANONYMOUS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_KEY_EXCHANGE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_KEY_EXCHANGE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_SPECIFIED_DOMAIN", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_SPECIFIED_DOMAIN", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_SPECIFIED_DOMAIN", global::System.Data.OleDb.OleDbType.VarWChar, 0x7fffffff, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_SPECIFIED_DOMAIN", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_PREVENT_DESCONNECT", global::System.Data.OleDb.OleDbType.VarWChar, 0x7fffffff, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_PREVENT_DESCONNECT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DELIVERY_FAILURE_RECIPIENT", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DELIVERY_FAILURE_RECIPIENT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DELETE_FILES_AFTER_PROCESSING", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DELETE_FILES_AFTER_PROCESSING", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DIRECT_CONNECT_VIA_BCC", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DIRECT_CONNECT_VIA_BCC", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_USE_TCP_TIMEOUT", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_USE_TCP_TIMEOUT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_TIMEOUT_SEC", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_TIMEOUT_SEC", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_SSL_METHOD", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_SSL_METHOD", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_MONITOR_FOR_TIMEOUT", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_MONITOR_FOR_TIMEOUT", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_KEEP_ALIVE", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_KEEP_ALIVE", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_TIMEOUT_ATTEMPTS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_TIMEOUT_ATTEMPTS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("BCC_DELAY_BETWEEN_ATTEMPTS", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "BCC_DELAY_BETWEEN_ATTEMPTS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("POLLING_PRECISION_SEC", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "POLLING_PRECISION_SEC", global::System.Data.DataRowVersion.Current, false, null));
            // GATHER_STATISTICS is again a 32-bit Integer, the same type it has in slots 1 and 11.
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("GATHER_STATISTICS", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "GATHER_STATISTICS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM_BITS", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM_BITS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM_UWB_MN", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM_UWB_MN", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AFFL_CHECKSUM_UWB_MX", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AFFL_CHECKSUM_UWB_MX", global::System.Data.DataRowVersion.Current, false, null));
            // As in slot 11, an ANSI VarChar COMMENTS parameter of size 1024 reading the Original
            // version and naming no source column closes the list. Its value is whatever is
            // assigned to it directly.
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("COMMENTS", global::System.Data.OleDb.OleDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Original, false, null));
            // Slot 13 is a narrow update of two columns on a single row.
            this._commandCollection[13] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[13].Connection = this.Connection;
            // Only SMB_SHARE_TYPE and NTLM_USE_AUTH_2 change, on rows whose AFFIL_ID equals the
            // third placeholder. There is no check against the loaded values of other columns, so
            // it overwrites whatever the two columns hold now. A key not in the table makes it
            // affect 0 rows without raising an error.
            this._commandCollection[13].CommandText = "UPDATE Affiliates SET SMB_SHARE_TYPE = ?, NTLM_USE_AUTH_2 = ? WHERE (AFFIL_ID = ?" +
                ")";
            this._commandCollection[13].CommandType = global::System.Data.CommandType.Text;
            // The first parameter fills the first "?" (SMB_SHARE_TYPE) and is labelled
            // and sourced as SMB_SHARE_TYPE. The name plays no part in binding.
            this._commandCollection[13].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SMB_SHARE_TYPE", global::System.Data.OleDb.OleDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "SMB_SHARE_TYPE", global::System.Data.DataRowVersion.Current, false, null));
            // The second parameter fills the NTLM_USE_AUTH_2 placeholder and takes the row's
            // Current value, so an adapter sends the edited setting. Size 8 is the byte width of a
            // 64-bit integer.
            this._commandCollection[13].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NTLM_USE_AUTH_2", global::System.Data.OleDb.OleDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "NTLM_USE_AUTH_2", global::System.Data.DataRowVersion.Current, false, null));
            // The key reads the Original version, so the update still reaches the stored row after
            // AFFIL_ID was edited in memory. For example, a row loaded as A1 and changed to B2 is
            // matched by A1. The Original_ prefix is only a label, because binding is positional.
            this._commandCollection[13].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AFFIL_ID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AFFIL_ID", global::System.Data.DataRowVersion.Original, false, null));
            // Slot 14 sets COMMENTS on a single row, but only when a second condition also holds.
            this._commandCollection[14] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[14].Connection = this.Connection;
            // COMMENTS changes only when EXPECT_POSITIVE_CONFIRMATION equals the second value and
            // AFFIL_ID equals the third. If either differs, the statement matches nothing and
            // reports 0 affected rows instead of failing. For example, a row A1 whose
            // EXPECT_POSITIVE_CONFIRMATION is 1, updated with 0 and A1, keeps its old COMMENTS. A
            // DBNull second value never matches, because NULL comparisons are not true.
            this._commandCollection[14].CommandText = "UPDATE Affiliates SET COMMENTS = ? WHERE (EXPECT_POSITIVE_CONFIRMATION = ?) AND" +
                " (AFFIL_ID = ?)";
            this._commandCollection[14].CommandType = global::System.Data.CommandType.Text;
            // The comment is bound as text from the COMMENTS field, with no fixed width limit.
            this._commandCollection[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("COMMENTS", global::System.Data.OleDb.OleDbType.VarWChar, 0x7fffffff, global::System.Data.ParameterDirection.Input, 0, 0, "COMMENTS", global::System.Data.DataRowVersion.Current, false, null));
            // The filter value is a 32-bit Integer taken from the Current version. An adapter
            // therefore compares the stored column with the value as edited in memory, not as it
            // was loaded.
            this._commandCollection[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EXPECT_POSITIVE_CONFIRMATION", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EXPECT_POSITIVE_CONFIRMATION", global::System.Data.DataRowVersion.Current, false, null));
            // As in slot 13, the key comes from the Original version, so a row whose AFFIL_ID was
            // edited in memory is still found by the key it was loaded with.
            this._commandCollection[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AFFIL_ID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AFFIL_ID", global::System.Data.DataRowVersion.Original, false, null));
            // Slot 15 follows the shape of slot 13 for a different pair of columns.
            this._commandCollection[15] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[15].Connection = this.Connection;
            // Only USE_SSL_CONNECTION and ENABLE_FRAGMENTATION change, on rows whose AFFIL_ID
            // equals the third placeholder. Other columns are not compared, so the two values are
            // written over whatever the row holds now. A key not in the table affects 0 rows.
            this._commandCollection[15].CommandText = "UPDATE Affiliates SET USE_SSL_CONNECTION = ?, ENABLE_FRAGMENTATION = ? WHERE (AF" +
                "FIL_ID = ?)";
            this._commandCollection[15].CommandType = global::System.Data.CommandType.Text;
            // The first two parameters follow the SET order, USE_SSL_CONNECTION then
            // ENABLE_FRAGMENTATION, each as a 64-bit integer from the Current version. Swapping
            // these two Add calls would write each value into the other column, because binding
            // goes by position.
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("USE_SSL_CONNECTION", global::System.Data.OleDb.OleDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "USE_SSL_CONNECTION", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ENABLE_FRAGMENTATION", global::System.Data.OleDb.OleDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ENABLE_FRAGMENTATION", global::System.Data.DataRowVersion.Current, false, null));
            // The key parameter reads the Original version, as in slots 13 and 14, so it matches
            // the stored row even after AFFIL_ID was edited in memory.
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AFFIL_ID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "AFFIL_ID", global::System.Data.DataRowVersion.Original, false, null));
        }
    }
}
#pragma warning restore 1591
