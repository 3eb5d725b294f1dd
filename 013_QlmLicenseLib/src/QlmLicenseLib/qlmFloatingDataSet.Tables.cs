// The parts of the typed floating-licence DataSet that no copy holds, written from their callers
// (QlmFloatingLicenseMgrDb, DbInfoTableAdapter): the DbInfo table's columns and row, the ActivationLog
// table (one row per activated node) and its row.
using System;
using System.Data;

namespace QlmLicenseLib {
    public partial class qlmFloatingDataSet {
        public partial class DbInfoDataTable {
            public DbInfoDataTable() {
                this.TableName = "DbInfo";
                this.Columns.Add("ID", typeof(int));
                this.Columns.Add("DbVersion", typeof(string));
                this.Columns.Add("LastDbUpdate", typeof(DateTime));
                this.Columns.Add("ActivationKey", typeof(string));
                this.Columns.Add("ComputerKey", typeof(string));
                this.Columns.Add("ComputerID", typeof(string));
                this.Columns.Add("DbPath", typeof(string));
                this.Columns.Add("UserData1", typeof(string));
                this.Columns.Add("MajorVersion", typeof(int));
                this.Columns.Add("MinorVersion", typeof(int));
            }

            public int Count {
                get { return this.Rows.Count; }
            }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DbInfoRow(builder);
            }

            protected override Type GetRowType() {
                return typeof(DbInfoRow);
            }
        }

        public partial class DbInfoRow : DataRow {
            internal DbInfoRow(DataRowBuilder rb) : base(rb) {
            }

            public string UserData1 {
                get { return (string)this["UserData1"]; }
            }

            public bool IsUserData1Null() {
                return this.IsNull("UserData1");
            }

            public bool IsMajorVersionNull() {
                return this.IsNull("MajorVersion");
            }

            public bool IsMinorVersionNull() {
                return this.IsNull("MinorVersion");
            }
        }

        public partial class ActivationLogDataTable : DataTable {
            public ActivationLogDataTable() {
                this.TableName = "ActivationLog";
                this.Columns.Add("ComputerName", typeof(string));
                this.Columns.Add("NodeName", typeof(string));
                this.Columns.Add("ActivationDate", typeof(DateTime));
                this.Columns.Add("LastAccessTime", typeof(DateTime));
                this.Columns.Add("Status", typeof(int));
                this.Columns.Add("UserData1", typeof(string));
                this.Columns.Add("Offline", typeof(bool));
                this.Columns.Add("OfflineStartDate", typeof(DateTime));
                this.Columns.Add("OfflineDuration", typeof(int));
            }

            public int Count {
                get { return this.Rows.Count; }
            }

            public DataColumn OfflineDurationColumn {
                get { return this.Columns["OfflineDuration"]; }
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ActivationLogRow(builder);
            }

            protected override Type GetRowType() {
                return typeof(ActivationLogRow);
            }
        }

        public partial class ActivationLogRow {
            private ActivationLogDataTable activationLogTable;

            internal ActivationLogRow(DataRowBuilder rb) : base(rb) {
                this.activationLogTable = (ActivationLogDataTable)this.Table;
            }

            public string ComputerName { get { return (string)this["ComputerName"]; } }
            public string NodeName { get { return (string)this["NodeName"]; } }
            public DateTime ActivationDate { get { return (DateTime)this["ActivationDate"]; } }
            public string UserData1 { get { return (string)this["UserData1"]; } }
            public bool Offline { get { return (bool)this["Offline"]; } }
            public DateTime OfflineStartDate { get { return (DateTime)this["OfflineStartDate"]; } }
            public int OfflineDuration { get { return (int)this["OfflineDuration"]; } }

            public bool IsComputerNameNull() { return this.IsNull("ComputerName"); }
            public bool IsActivationDateNull() { return this.IsNull("ActivationDate"); }
            public bool IsUserData1Null() { return this.IsNull("UserData1"); }
            public bool IsOfflineNull() { return this.IsNull("Offline"); }
            public bool IsOfflineStartDateNull() { return this.IsNull("OfflineStartDate"); }
            public bool IsOfflineDurationNull() { return this.IsNull("OfflineDuration"); }
        }
    }
}
