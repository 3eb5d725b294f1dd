// Written for part 002: the child elements of the server's replies under the names the client
// library reads them (the reply elements sweep), against the licence server started on this machine behind its licence
// check (the test's own call), arguments plain.
using System;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class ReplyElementNamesTests
    {
        // Validate (the library's ValidateLicenseOnServer steps): a computer the illegal-computer list holds for the key
        // comes back to the library with its server error code, which decides whether the client deletes its keys. The
        // server wrote the code as error_code; every reader (ParseResults, LoadLicenseXml, the library's own error reply)
        // reads errorCode, so the code stayed NoError.
        [Fact]
        public void IllegalComputerCodeReachesTheLibrary()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", key = "ILLEGAL" + Guid.NewGuid().ToString("N");
            ServerDb.Scalar("INSERT INTO IllegalComputers (UserID, ActivationKey, ComputerKey, ComputerID, ComputerName, LastAccessedDate, Reason) " +
                "VALUES (-1, @k, '', 'PC-STOLEN', 'stolen', NOW(), 'test')", ("@k", key));
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            license.IsIllegalComputerEx3(url, key, string.Empty, "PC-STOLEN", "stolen", "6.0.00", false, QlmAspService.EComputerType.None, "1.0", out string reply);
            ILicenseInfo info = new LicenseInfo();
            string message = string.Empty;

            Assert.False(license.ParseResults(reply, ref info, ref message), reply);
            Assert.Equal(EServerErrorCode.License_Illegal, info.ServerErrorCode);

            // A computer the list does not hold, with no computer key yet, is not refused as illegal (the
            // listing's empty key matched it, so lifting a computer's listing did not help while another stood).
            license.IsIllegalComputerEx3(url, key, string.Empty, "PC-OTHER", "other", "6.0.00", false, QlmAspService.EComputerType.None, "1.0", out reply);
            info = new LicenseInfo();
            license.ParseResults(reply, ref info, ref message);
            Assert.NotEqual(EServerErrorCode.License_Illegal, info.ServerErrorCode);
        }

        // Upgrades (job 6): the version a key's maintenance plan entitles it to (the newest version released before its
        // renewal date) comes back to the library's GetEligibleVersion. The server wrote it as currentVersion; every copy
        // of ParseResults and LicenseInfo read eligibleVersion, so the library's answer was always empty.
        [Fact]
        public void EligibleVersionReachesTheLibrary()
        {
            ServerDb.LoadSchema(odbc: true);
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            int product = RestRoutesTests.NewProduct();
            ServerDb.Scalar("UPDATE Products SET IncludeInCheckForUpdates=1 WHERE ID=@p", ("@p", product));
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", key = "ELIGIBLE" + Guid.NewGuid().ToString("N");
            ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, ProductID, MaintenanceRenewalDate) VALUES (@k, @p, '2030-01-01')", ("@k", key), ("@p", product));
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            string eligible = license.GetEligibleVersion(url, key, string.Empty, product, 1, 0, out _, out _, out _, out string reply);

            Assert.True(eligible == "1v0", reply);
            // The SOAP address asks for the product and version the caller names, as the REST address does.
            string soapEligible = license.GetEligibleVersion(factory.ClientOptions.BaseAddress.ToString(), key, string.Empty, product, 1, 0,
                out _, out _, out _, out string soapReply);
            Assert.True(soapEligible == "1v0", soapReply);
        }
    
        // Job 8 over REST: an organisation read through the library's GetOrganization keeps its user group and
        // its members' right to acquire licences (the SOAP reply carries both); the REST reply left both out, so the library
        // read an empty group and no right. The organisation list (GetOrganizations, posted as the library posts it) holds
        // it: its given SQL reads the table Organizations, which the schema did not hold, so every list was empty.
        [Fact]
        public void OrganizationsGroupAndRightReachTheLibrary()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            int id = 812_300_000 + Random.Shared.Next(1_000_000);
            ServerDb.Scalar("INSERT INTO CustomerOrganizations (OrganizationID, OrganizationName, UserGroupID, AllowOrganizationUsersToAcquireLicenses) " +
                "VALUES (@i, @n, 'Resellers', 1)", ("@i", id), ("@n", "Org" + id));
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            try
            {
                IQlmOrganizationInfo org = license.GetOrganization(url, id, "Org" + id);

                Assert.Equal("Resellers", org.UserGroupID);
                Assert.True(org.AllowOrganizationUsersToAcquireLicenses);
                using var http = new System.Net.Http.HttpClient();
                string list = http.PostAsync(url + "/GetOrganizations", new System.Net.Http.StringContent("{\"eFilter\":\"OrganizationID=" + id + "\"}",
                    System.Text.Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
                Assert.Contains("&lt;OrganizationName&gt;Org" + id + "&lt;/OrganizationName&gt;", list);

                // A name of 8 letters or more finds the organisation whose name holds it, not one whose
                // name it holds ("Org<id> Two" gave "Org<id>").
                ServerDb.Scalar("INSERT INTO CustomerOrganizations (OrganizationID, OrganizationName) VALUES (@i + 1, @n)", ("@i", id), ("@n", "Org" + id + " Two"));
                Assert.Equal(id + 1, license.GetOrganization(url, -1, "Org" + id + " Two").OrganizationID);
                // A name holding a quote is found (its quotes were doubled for SQL before the compare).
                ServerDb.Scalar("INSERT INTO CustomerOrganizations (OrganizationID, OrganizationName) VALUES (@i + 2, @n)", ("@i", id), ("@n", "O'Reilly" + id));
                Assert.Equal(id + 2, license.GetOrganization(url, -1, "O'Reilly" + id)?.OrganizationID);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM CustomerOrganizations WHERE OrganizationID IN (@i, @i + 1, @i + 2)", ("@i", id));
            }
        }

        // An organisation list the database cannot read (a filter on a column it does not hold) is answered as an error,
        // not as an empty list.
        [Fact]
        public void UnreadOrganizationsListIsAnError()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            using var http = new System.Net.Http.HttpClient();
            string list = http.PostAsync(url + "/GetOrganizations", new System.Net.Http.StringContent("{\"eFilter\":\"NoSuchColumn=1\"}",
                System.Text.Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("Res_GetOrganizationsFailed", list);
        }
    }
}
