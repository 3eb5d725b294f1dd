// Written (session 12, issue 3, branch s12-sync): job 9, a table's rows restored from a backup data set (UpdateDataSetEx,
// as the library's UpdateDataSet and the agent's restore send it) through the written adapters, against the licence server
// started on this machine. Appended (append true), so the test leaves the other rows of the shared tables as they are.
using System;
using System.Data;
using System.IO;
using IsUtils;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class DataSetRestoreTests
    {
        // The rows of a backup (the table as SELECT * hands it, named Table), gzipped, sent through the library's own call.
        private static string Restore(string table, DataTable rows)
        {
            ServerDb.LoadSchema(odbc: true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            var backup = new DataSet();
            backup.Tables.Add(rows);
            var xml = new StringWriter();
            backup.WriteXml(xml, XmlWriteMode.WriteSchema);
            return license.UpdateDataSetEx(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", table,
                IsMiscPT.CompressData(xml.ToString()), true);
        }

        // The Products insert named the column Key (and Queries' separator) bare, a reserved word of MariaDB: every restored
        // product failed with a syntax error.
        [Fact]
        public void RestoredProductIsStored()
        {
            int id = 640000 + Random.Shared.Next(9000);
            var rows = new DataTable("Table");
            rows.Columns.Add("ID", typeof(int));
            rows.Columns.Add("ProductName");
            rows.Columns.Add("Key");
            rows.Rows.Add(id, "Restored " + id, "{K" + id + "}");
            try
            {
                string reply = Restore("Products", rows);
                Assert.True(("{K" + id + "}").Equals(ServerDb.Scalar("SELECT `Key` FROM Products WHERE ID=@id", ("@id", id))), reply);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM Products WHERE ID=@id", ("@id", id));
            }
        }

        // The LicenseKeys (also LicenseKeysHistory, Affiliates) adapter sends each row through the same ODBC parameters, which
        // kept the type of their first value: a key without GenericLicense before one with it failed (Boolean to Char[]).
        [Fact]
        public void RestoredKeysAreEachStored()
        {
            string key = "RST" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var rows = new DataTable("Table");
            rows.Columns.Add("ActivationKey");
            rows.Columns.Add("GenericLicense", typeof(bool));
            rows.Rows.Add(key + "A", DBNull.Value);
            rows.Rows.Add(key + "B", true);
            try
            {
                string reply = Restore("LicenseKeys", rows);
                Assert.True(2L == Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ActivationKey LIKE @k", ("@k", key + "%"))), reply);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ActivationKey LIKE @k", ("@k", key + "%"));
            }
        }
    }
}
