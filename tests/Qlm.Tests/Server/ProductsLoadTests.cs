using System;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class ProductsLoadTests
    {
        // The server's product list, which key issuing and validation look products up in: QlmDbUtils loads the
        // Products table from MariaDB into a QlmProductMgr, and the product is found by its id and version.
        [Fact]
        public void ProductsAreLoadedFromTheDatabaseAndFoundByIdAndVersion()
        {
            ServerDb.LoadSchema(odbc: true);
            int id = 100000 + Random.Shared.Next(900000);
            ServerDb.Scalar("INSERT INTO Products (ID, ProductName, Major, Minor, GUID, PuK) VALUES (@id, @name, '2', '1', @guid, 'PUBLIC-KEY')",
                ("@id", id), ("@name", "Demo " + id), ("@guid", Guid.NewGuid().ToString()));

            var mgr = new QlmProductMgr();
            Assert.True(QlmDbUtils.LoadProductsFromDB(new QlmContext(ServerDb.OdbcConnectionString), mgr, false, out string error), error);

            QlmProduct product = mgr.FindProduct(id, 2, 1);
            Assert.NotNull(product);
            Assert.Equal("Demo " + id, product.Name);
            Assert.Equal("PUBLIC-KEY", product.PublicKey);
            Assert.Null(mgr.FindProduct(id, 3, 0));
        }

        // A product's earlier keys keep the date they were rolled over on when a server under a culture of another
        // calendar (ar-SA, Umm al-Qura) saves them: the date was written in that calendar and read back invariant.
        [Fact]
        public void PreviousKeysKeepTheirRotationDateUnderAnotherCalendar()
        {
            var rotated = new DateTime(2024, 5, 3, 14, 7, 9, DateTimeKind.Utc);
            var keys = new QlmKeysManager();
            keys.PreviousEccKeys.Add(new QlmKeyPair("PUBLIC-KEY", string.Empty, rotated));
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ar-SA");
            string saved;
            try { saved = keys.SerializePreviousEncryptionKeys(true, false, false); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

            QlmKeyPair read = Assert.Single(new QlmKeysManager().DeserializePreviousEncryptionKeys(saved));
            Assert.Equal("PUBLIC-KEY", read.Puk);
            Assert.Equal(rotated, read.RotationDate.ToUniversalTime());
        }

        // A data set that could not be checked (the framework assembly the check runs through is not found here) is
        // not reported valid: it was, with only the message saying so.
        [Fact]
        public void DataSetThatCouldNotBeCheckedIsNotReportedValid()
        {
            Assert.False(QlmDbUtils.ValidateDataSet(new System.Data.DataSet(), out string result));
            Assert.NotEmpty(result);
        }
    }
}
