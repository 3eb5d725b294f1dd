using System;
using CalneLio.LicenseKeysDsTableAdapters;
using Xunit;
using ZallaTra;

namespace Qlm.Tests.Server
{
    // ZallaTraFactory's engine is process-wide: tests that set it run one at a time.
    [Collection("ZallaTraEngine")]
    public class LicenseKeysDataTests
    {
        // The licence-key store that issuing, activation and validation read and write: the first commit's Insert, the
        // Fill by activation key and Update of a changed row (its optimistic-concurrency command) on MariaDB over ODBC.
        [Fact]
        public void LicenseKeyIsInsertedReadAndUpdatedByItsAdapter()
        {
            ServerDb.LoadSchema(odbc: true);
            var adapter = new LicenseKeysTableAdapter();
            adapter.Connection.ConnectionString = ServerDb.OdbcConnectionString;
            string key = "T" + Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant();
            DateTime ordered = new DateTime(2024, 1, 2, 3, 4, 5);

            int added = adapter.Insert(key, null, "PC-1", null, 7, "1", "0", ordered, null, null, ordered, 0, "ORD-1", null,
                null, false, false, 0, null, 5, 5, "host1", null, false, null, null, null, null, 0, null, "F1", null, null,
                1L, null, 1L, 0, null, null, null, null, null, null);
            Assert.Equal(1, added);

            var table = adapter.GetDataByActivationKey(key);
            Assert.Single(table.Rows);
            var row = table[0];
            Assert.Equal("PC-1", row.ComputerID);
            Assert.Equal(5, row.AvailableLicenses);
            Assert.Equal(ordered, row.OrderDate);
            Assert.True(row.IsComputerKeyNull());

            row.AvailableLicenses = 4;
            row.ComputerKey = "CK-1";
            Assert.Equal(1, adapter.Update(table));

            var reread = adapter.GetDataByActivationKey(key)[0];
            Assert.Equal(4, reread.AvailableLicenses);
            Assert.Equal("CK-1", reread.ComputerKey);
        }
    }
}
