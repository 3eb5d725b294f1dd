using System;
using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests.Part001
{
    /// <summary>
    /// The keys a customer's product is sold with: made by the library's own generator (CreateLicenseKeyEx4, as the
    /// licence server issues them) under a test product's own key pair, and checked by ValidateLicenseEx.
    /// The key holds the product ID in two digits (every copy of the engine reads two), so the test product is 42.
    /// </summary>
    public class LicenseKeyTests
    {
        private static QlmLicense Product(string privateKey, string publicKey)
        {
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.DefineProduct(42, "TestProduct", 1, 0, "test-product-key", string.Empty);
            license.PrivateKey = privateKey;
            license.PublicKey = publicKey;
            return license;
        }

        private static string NewKey(out string publicKey)
        {
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out publicKey);
            return Product(privateKey, publicKey).CreateLicenseKeyEx4(DateTime.MinValue, -1, 1,
                MelleVio.ELicenseType.PermanentActivation, string.Empty, new[] { 3, 0, 0, 0 });
        }

        [Fact]
        public void GeneratedActivationKey_Validates_AndAwaitsActivation()
        {
            string key = NewKey(out string publicKey);
            QlmLicense license = Product(string.Empty, publicKey);

            license.ValidateLicenseEx(key, "PC1");

            var status = (int)license.GetStatus();
            Assert.Equal(0, status & (int)MelleVio.ELicenseStatus.EKeyInvalid);
            Assert.NotEqual(0, status & (int)MelleVio.ELicenseStatus.EKeyNeedsActivation);
            Assert.Equal(3, license.Features);
            // A computer-name key with an end date (the generator makes it an EvaluationComputerName key, signed with the
            // machine's name) is read on its machine by ValidateLicense(key), which gave the name to PermanentComputerName alone.
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out publicKey);
            string nameKey = Product(privateKey, publicKey).CreateLicenseKeyEx4(DateTime.Today.AddDays(30), -1, 1,
                MelleVio.ELicenseType.PermanentComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 });
            license = Product(string.Empty, publicKey);
            license.ValidateLicense(nameKey);
            Assert.Equal((int)MelleVio.ELicenseStatus.EKeyDemo, (int)license.GetStatus());
        }

        // ValidateLicenseOnServer checks the key itself first: a trial key in force (EKeyDemo) was refused as not valid.
        [Fact]
        public void TrialKey_PassesTheKeyCheckOfValidateOnServer()
        {
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out string publicKey);
            string key = Product(privateKey, publicKey).CreateLicenseKeyEx4(DateTime.Today.AddDays(30), -1, 1,
                MelleVio.ELicenseType.TrialActivation, string.Empty, new[] { 0, 0, 0, 0 });
            QlmLicense license = Product(string.Empty, publicKey);
            license.ValidateOnServer = true;
            ILicenseInfo info = null;
            license.ValidateLicenseOnServerEx2("http://127.0.0.1:6010/x", key, string.Empty, "PC1", "PC1", false, ref info, out EServerErrorCode code, out string msg);
            Assert.True(code != EServerErrorCode.License_NotValid, msg);
            // A changed key (bit 8) is refused by that check (every numbered copy refuses bits 8, 16, 128 and 256).
            string changed = key.Substring(0, key.Length - 1) + (key[^1] == 'A' ? 'B' : 'A');
            license.ValidateLicenseOnServerEx2("http://127.0.0.1:6010/x", changed, string.Empty, "PC1", "PC1", false, ref info, out code, out msg);
            Assert.True(code == EServerErrorCode.License_NotValid, code + " " + msg);
            // A generic key that the licence allows (AllowGenericKeys) decodes there too, so the server is skipped.
            QlmLicense maker = Product(privateKey, publicKey);
            maker.AllowGenericKeys = license.AllowGenericKeys = true;
            string generic = maker.CreateLicenseKeyEx4(DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentGeneric, string.Empty, new[] { 0, 0, 0, 0 });
            Assert.True(license.ValidateLicenseOnServerEx2("http://127.0.0.1:6010/x", generic, string.Empty, "PC1", "PC1", false, ref info, out code, out msg), msg);
            // A generic key with an end date made for a computer, as the server's renewal of a generic key makes it, is read
            // with its date (the generator signed the computer ID into it, which the reader of a generic key leaves out).
            license.ValidateLicenseEx(maker.CreateLicenseKeyEx4(new DateTime(2031, 11, 20), -1, 1, MelleVio.ELicenseType.PermanentGeneric, "PC1", new[] { 0, 0, 0, 0 }), "PC1");
            Assert.Equal(new DateTime(2031, 11, 20), license.ExpiryDate.Date);
            // A key of the product's earlier key pair (PreviousPublicKeys) decodes there too, so it is not refused.
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out _, out string newPublicKey);
            license.PublicKey = newPublicKey;
            license.PreviousPublicKeys = publicKey;
            license.ValidateLicenseOnServerEx2("http://127.0.0.1:6010/x", key, string.Empty, "PC1", "PC1", false, ref info, out code, out msg);
            Assert.True(code != EServerErrorCode.License_NotValid, msg);
        }

        [Fact]
        public void TamperedKey_IsRefused()
        {
            string key = NewKey(out string publicKey);
            // the key's last character belongs to its signature
            string tampered = key.Substring(0, key.Length - 1) + (key[^1] == 'A' ? 'B' : 'A');
            QlmLicense license = Product(string.Empty, publicKey);

            license.ValidateLicenseEx(tampered, "PC1");

            Assert.NotEqual(0, (int)license.GetStatus() & (int)MelleVio.ELicenseStatus.EKeyInvalid);
            // A trial run 10 days on, then with the clock set back: tampered (EKeyTampered, the bit the wizard and the controls
            // test; the engine's clock check set a bit of its own, 0x1000, so they took the licence for valid).
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out publicKey);
            string trial = Product(privateKey, publicKey).CreateLicenseKeyEx4(DateTime.Today.AddDays(30), -1, 1,
                MelleVio.ELicenseType.TrialActivation, string.Empty, new[] { 0, 0, 0, 0 });
            string guid = "qlmtest" + Guid.NewGuid().ToString("N");
            license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false) { PublicKey = publicKey };
            license.DefineProduct(42, "TestProduct", 1, 0, "test-product-key", guid);
            try
            {
                license.SimulatedDateTime = DateTime.Now.AddDays(10);
                license.ValidateLicenseEx(trial, "PC1");
                license.SimulatedDateTime = DateTime.Now;
                license.ValidateLicenseEx(trial, "PC1");
                Assert.NotEqual(0, (int)license.GetStatus() & (int)MelleVio.ELicenseStatus.EKeyTampered);
            }
            finally
            {
                IsCommonStore.ClearData(guid, "Control1", out _);
                IsCommonStore.ClearData(guid, "Insertable", out _);
                System.IO.Directory.Delete(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), guid), true);
            }
        }
    }
}
