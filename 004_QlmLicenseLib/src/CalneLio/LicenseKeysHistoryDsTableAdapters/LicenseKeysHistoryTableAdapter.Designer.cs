namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(LicenseKeysHistoryTableAdapter));
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[19];
            this._commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandText = "Mprod0528265.dbo.LicenseKeysHistory_Delete";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[1].Connection = this.Connection;
            this._commandCollection[1].CommandText = "[Mprod0528265].LicenseKeysHistory_GetLKH";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[2] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[2].Connection = this.Connection;
            this._commandCollection[2].CommandText = "Mprod0528265.dbo.LicenseKeysHistory_Get_Top10";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseKey", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpirationDateSave", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ExpirationDateSave", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[3] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[3].Connection = this.Connection;
            this._commandCollection[3].CommandText = "Mprod0528265.dbo.LicenseKeysHistory_GetByID";
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[3].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[4] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[4].Connection = this.Connection;
            this._commandCollection[4].CommandText = "Mprod0528265.dbo.LicenseKeysHistory_GetLatestByLicenseKey";
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[4].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseKey", global::System.Data.OleDb.OleDbType.WChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[5] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[5].Connection = this.Connection;
            this._commandCollection[5].CommandText = "Mprod0528265.dbo.LicenseKeysHistory_Insert";
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ConnectionID", global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ConnectionID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[6] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[6].Connection = this.Connection;
            this._commandCollection[6].CommandText = "Mprod0528265.dbo.LicenseKeysHistory_GetHist";
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseKey", global::System.Data.OleDb.OleDbType.WChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[7] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[7].Connection = this.Connection;
            this._commandCollection[7].CommandText = "Mprod0528265.dbo.LicenseKeysHistory_Update";
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ConnectionID", global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ConnectionID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpirationDateSave", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ExpirationDateSave", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[8] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[8].Connection = this.Connection;
            this._commandCollection[8].CommandText = "Mprod0528265.dbo.LicenseKeysHistory_GetHist_ph";
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[8].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[8].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ConnectionID", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ConnectionID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[9] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[9].Connection = this.Connection;
            this._commandCollection[9].CommandText = "SELECT * FROM dbo.LicenseKeysHistory\r\n" +
"WHERE ( UserName = @LicenseKey)\r\n" +
"order by CreationDate";
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpirationDateSave", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ExpirationDateSave", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Status", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Status", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NumActivations", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NumActivations", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[10].Connection = this.Connection;
            this._commandCollection[10].CommandText = "SELECT        dbo.LicenseKeysHistory.*\r\n" +
"FROM            dbo.LicenseKeysHistory INNER JOIN\r\n" +
"                         (\r\n" +
"                                SELECT MAX(LkID) LkID\r\n" +
"                                FROM (\r\n" +
"                                         SELECT MAX(LkID) LkID, LicenseKey \r\n" +
"                                         FROM dbo.LicenseKeysHistory\r\n" +
"                                         GROUP BY LicenseKey, ConnectionID\r\n" +
"                                     ) LkidTbl\r\n" +
"                                GROUP BY LicenseKey \r\n" +
"                                HAVING      LicenseKey  LIKE ('%' + @LicenseKey) \r\n" +
"                                ) as Temp\r\n" +
"                    ON dbo.LicenseKeysHistory.LkID=Temp.LkID\r\n" +
"where ExpirationDateSave=@ExpirationDateSave\r\n" +
"  and Status=@Status and NumActivations=@NumActivations and LicenseKey  like ('%' + " +
"@LicenseKey)";
            this._commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpirationDateSave", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ExpirationDateSave", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Status", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Status", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NumActivations", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NumActivations", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[11].Connection = this.Connection;
            this._commandCollection[11].CommandText = "INSERT INTO dbo.LicenseKeysHistory(LicenseKey, ExpirationDateTime, IsTimeLimited)\r\n" +
"SELECT L.LicenseKey, dateadd(ss,DurLimitSeconds,isnull(FirstUseDateTime,EnteredI" +
"nDateTime)) as dt, TL.IsTimeLimited as TL\r\n" +
"FROM   dbo.Macecurl__Mergent_LicenseKeys L\r\n" +
"JOIN   dbo.Macecurl__Mergent_LicenseKeysSale S ON  S.LicenseKey = L.LicenseKey\r\n" +
"LEFT JOIN  dbo.Macecurl__Mergent_VTAB8ZLicenseKeys V ON V.LicenseKey = L.LicenseKe" +
"y\r\n" +
"LEFT JOIN  dbo.Macecurl__Mergent_VTABXLicenseKeys W ON W.LicenseKey = L.LicenseKe" +
"y\r\n" +
"left join dbo.Macecurl__Mergent_TimeLimited AS TL on (TL.LicenseKey = L.LicenseKe" +
"y)\r\n" +
"WHERE  ((@@TW = 0) AND (L.UserName = @UserName)) \r\n" +
"    OR ((@@TW = 1) AND (@LK = L.LicenseKey)) \r\n" +
"    OR ((@@TW = 2) AND ((V.LicenseKey IS NOT NULL) OR (W.LicenseKey IS NOT NULL)))";
            this._commandCollection[11].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[12] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[12].Connection = this.Connection;
            this._commandCollection[12].CommandText = resources.GetString("resource.CommandText225");
            this._commandCollection[12].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[13] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[13].Connection = this.Connection;
            this._commandCollection[13].CommandText = resources.GetString("resource.CommandText226");
            this._commandCollection[13].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[14] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[14].Connection = this.Connection;
            this._commandCollection[14].CommandText = resources.GetString("resource.CommandText227");
            this._commandCollection[14].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[15] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[15].Connection = this.Connection;
            this._commandCollection[15].CommandText = resources.GetString("resource.CommandText228");
            this._commandCollection[15].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[16] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[16].Connection = this.Connection;
            this._commandCollection[16].CommandText = resources.GetString("resource.CommandText229");
            this._commandCollection[16].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "UserName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpirationDateSave", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ExpirationDateSave", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_LCID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "C_LCID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_MaxSessions", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_MaxSessions", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_AllowedCalls", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_AllowedCalls", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_AllowRental", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_AllowRental", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_IsValid", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_IsValid", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_MaxUsers", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "C_MaxUsers", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_LicenseName", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "c_LicenseName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_URL", global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, "c_URL", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_IsLocalEx", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_IsLocalEx", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_ExpDatePrd", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "c_ExpDatePrd", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_ShareAppOnLAN", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_ShareAppOnLAN", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ConnectionID", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ConnectionID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ConnectionType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ConnectionType", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_GraceDays", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "C_GraceDays", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Status", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Status", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_NetVer", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "C_NetVer", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_RemLockCode", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "C_RemLockCode", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_LicensedWS", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "C_LicensedWS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_Key", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "C_Key", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsLKHOnly", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IsLKHOnly", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NumActivations", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NumActivations", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_FirstUseDateTime", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "C_FirstUseDateTime", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_LastAccessDateTime", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "C_LastAccessDateTime", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_Locked", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "C_Locked", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_DurLimitMinutes", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "C_DurLimitMinutes", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationIPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationIPAddress", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_Permanently", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_Permanently", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_MaxBadCalls", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_MaxBadCalls", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_UpgradedFrom", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "c_UpgradedFrom", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_BadCalls", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_BadCalls", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_CompanyName", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "c_CompanyName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_MachineName", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "c_MachineName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_IsDowngraded", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_IsDowngraded", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CreationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CreationDate", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[17].Connection = this.Connection;
            this._commandCollection[17].CommandText = resources.GetString("resource.CommandText230");
            this._commandCollection[17].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LicenseKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "LicenseKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "UserName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpirationDateSave", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ExpirationDateSave", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_LCID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "C_LCID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NumActivations", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "NumActivations", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_FirstUseDateTime", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "C_FirstUseDateTime", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_LastAccessDateTime", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "C_LastAccessDateTime", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_MaxSessions", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_MaxSessions", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_AllowedCalls", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_AllowedCalls", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_AllowRental", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_AllowRental", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_IsValid", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_IsValid", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_MaxUsers", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "C_MaxUsers", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_LicenseName", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "c_LicenseName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_URL", global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, "c_URL", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_IsLocalEx", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_IsLocalEx", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_ExpDatePrd", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "c_ExpDatePrd", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_ShareAppOnLAN", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_ShareAppOnLAN", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ConnectionID", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ConnectionID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ConnectionType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ConnectionType", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_GraceDays", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "C_GraceDays", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Status", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Status", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_NetVer", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "C_NetVer", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_Locked", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "C_Locked", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_RemLockCode", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "C_RemLockCode", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_LicensedWS", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "C_LicensedWS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_Key", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "C_Key", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsLKHOnly", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IsLKHOnly", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationIPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationIPAddress", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_Permanently", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_Permanently", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_Activated", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "c_Activated", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_DurLimitMinutes", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "C_DurLimitMinutes", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_BadCalls", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_BadCalls", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_CompanyName", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "c_CompanyName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_MachineName", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "c_MachineName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_UpgradedFrom", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "c_UpgradedFrom", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_MaxBadCalls", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_MaxBadCalls", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_IsDowngraded", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_IsDowngraded", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_LastActivationCode", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "C_LastActivationCode", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("C_ConfirmationEmail", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "C_ConfirmationEmail", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsTermsAccepted", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IsTermsAccepted", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_Demo", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_Demo", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("c_Trial", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "c_Trial", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CreationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CreationDate", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[18] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[18].Connection = this.Connection;
            this._commandCollection[18].CommandText = "SELECT        LkID, CreationDate, UserName, Status, NumActivations, LicenseKey, Expiratio" +
"nDateTime, ExpirationDateSave, ConnectionID, C_LCID, c_MaxSessions, \r\n" +
"                         c_AllowedCalls, c_AllowRental, c_IsValid, c_LicenseName, c_URL, c_IsLocalEx, c_ExpDatePrd, c_ShareAppOnLAN, ConnectionType,C_NetVer,  \r\n" +
"                         C_AllowedIPAddresses, C_Locked, C_RemLockCode, C_LicensedWS, C_Key, IsLKHOnly, C_GraceDays, C_FirstUseDateTime, C_LastAccessDateTim" +
"e, \r\n" +
"                         C_DurLimitMinutes, ActivationIPAddress, c_ProductCode, c_OrderID, c_CompanyName, c_Permanently, c_MachineName, \r\n" +
"                         c_MaxBadCalls, c_CheckSums, c_BadCalls, c_KeySerial, c_IsDowngraded, c_UpgradedFrom, c_Comments, C_LastActivationCode, C_MaxUsers, C_ConfirmationEmail, \r\n" +
"                         c_ClientData, c_LastLock, LastLockUpdateIP, IsTermsAccepted, c_Demo, c_Trial, C_ActivationProvID, C_ActivationProvKey, c_Activated, c_PublisherLicenseID, \r\n" +
"                         c_BadCallMsgCode\r\n" +
"FROM            dbo.LicenseKeysHistory\r\n" +
"WHERE        (LkID = @LkID)";
            this._commandCollection[18].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[18].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LkID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LkID", global::System.Data.DataRowVersion.Current, false, null));
        }
    }
}
