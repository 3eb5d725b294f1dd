// The table adapter of the floating licence's ActivationLog table (one row per activated node),
// which no copy holds: written from the calls of QlmFloatingLicenseMgrDb, over the OLE DB
// connection that it hands in, with the values passed as parameters.
using System;
using System.Data;
using System.Data.OleDb;

namespace QlmLicenseLib.qlmFloatingDataSetTableAdapters
{
    public partial class ActivationLogTableAdapter : System.ComponentModel.Component
    {
        internal OleDbConnection Connection { get; set; }

        public virtual qlmFloatingDataSet.ActivationLogDataTable DbGetActivationByNodeName(string NodeName)
        {
            return Fill("SELECT * FROM ActivationLog WHERE NodeName = ?", NodeName);
        }

        public virtual qlmFloatingDataSet.ActivationLogDataTable DbGetAllActivations()
        {
            return Fill("SELECT * FROM ActivationLog");
        }

        public virtual int? DbGetActivationCount()
        {
            OleDbCommand command = Command("SELECT COUNT(*) FROM ActivationLog");
            return Run(() => command.ExecuteScalar()) is object value && value != DBNull.Value ? Convert.ToInt32(value) : (int?)null;
        }

        public virtual int DbActivateNetworkLicense(string ComputerName, string NodeName, DateTime ActivationDate, DateTime LastAccessTime, int Status, string UserData1, bool Offline, DateTime OfflineStartDate)
        {
            return Execute("INSERT INTO ActivationLog (ComputerName, NodeName, ActivationDate, LastAccessTime, Status, UserData1, Offline, OfflineStartDate) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                ComputerName, NodeName, ActivationDate, LastAccessTime, Status, UserData1, Offline, OfflineStartDate);
        }

        public virtual int DbUpdateSatus(DateTime ActivationDate, bool Offline, DateTime OfflineStartDate, int OfflineDuration, string NodeName)
        {
            return Execute("UPDATE ActivationLog SET ActivationDate = ?, Offline = ?, OfflineStartDate = ?, OfflineDuration = ? WHERE NodeName = ?",
                ActivationDate, Offline, OfflineStartDate, OfflineDuration, NodeName);
        }

        public virtual int SetOfflineMode(bool Offline, DateTime OfflineStartDate, int OfflineDuration, string NodeName)
        {
            return Execute("UPDATE ActivationLog SET Offline = ?, OfflineStartDate = ?, OfflineDuration = ? WHERE NodeName = ?",
                Offline, OfflineStartDate, OfflineDuration, NodeName);
        }

        public virtual int SetUserData1(string UserData1, string NodeName)
        {
            return Execute("UPDATE ActivationLog SET UserData1 = ? WHERE NodeName = ?", UserData1, NodeName);
        }

        public virtual int DbReleaseNetworkLicense(string NodeName)
        {
            return Execute("DELETE FROM ActivationLog WHERE NodeName = ?", NodeName);
        }

        private OleDbCommand Command(string sql, params object[] values)
        {
            OleDbCommand command = new OleDbCommand(sql, Connection);
            foreach (object value in values)
            {
                command.Parameters.Add(new OleDbParameter { Value = value ?? DBNull.Value });
            }
            return command;
        }

        private qlmFloatingDataSet.ActivationLogDataTable Fill(string sql, params object[] values)
        {
            qlmFloatingDataSet.ActivationLogDataTable dataTable = new qlmFloatingDataSet.ActivationLogDataTable();
            new OleDbDataAdapter(Command(sql, values)).Fill(dataTable);
            return dataTable;
        }

        private int Execute(string sql, params object[] values)
        {
            OleDbCommand command = Command(sql, values);
            return (int)Run(() => command.ExecuteNonQuery());
        }

        // Opens the connection for one command when it is closed, and closes it again after.
        private object Run(Func<object> command)
        {
            bool wasClosed = Connection.State == ConnectionState.Closed;
            if (wasClosed)
            {
                Connection.Open();
            }
            try
            {
                return command();
            }
            finally
            {
                if (wasClosed)
                {
                    Connection.Close();
                }
            }
        }
    }
}
