using System;
using System.Globalization;
using System.IO.IsolatedStorage;
using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests
{
    /// <summary>
    /// A rule the stored licence keys rest on (IsStore.WriteData, which QlmLicense.StoreKeys calls): the per-user
    /// store is written only when the options ask for it.
    /// </summary>
    public class KeyStoreTests
    {
        [Fact]
        public void MachineOnlyOptionLeavesTheUserStoreUntouched()
        {
            string name = "qlmtest" + Guid.NewGuid().ToString("N");
            IsStore.WriteData(name, "key", EStoreKeysOptions.EStoreKeysPerMachine, out bool _, out bool _, out string _);
            IsolatedStorageFile user = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, null, null);
            Assert.Equal(string.Empty, IsStore.ReadDataFromStore(user, name));
            IsStore.ClearData(name, EStoreKeysOptions.EStoreKeysPerUserAndMachine, out string _);
        }

        // The days-offline check (ValidateLicenseOnServer with the server out of reach): StoreDaysOffline keeps the last
        // date in the "DO" cookie, GetDaysOffline parses it as invariant yyyy-MM-dd HH:mm:ss. Under a culture whose time
        // separator is '.' (da-DK) the date was written 18.05.03, failed to parse, and no day offline was counted.
        [Fact]
        public void DaysOfflineAreCountedUnderTheUsersCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            QlmLicense license = new QlmLicense { GUID = "qlmtest" + Guid.NewGuid().ToString("N"), StoreKeysLocation = EStoreKeysTo.EFile,
                EncryptionAlgorithm = QlmEncryptionAlgorigthm.None };
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("da-DK");
                license.SimulatedDateTime = new DateTime(2026, 12, 1, 18, 5, 3);
                license.StoreDaysOffline(0);
                license.SimulatedDateTime = new DateTime(2026, 12, 4, 18, 5, 3);
                Assert.Equal(3, license.GetDaysOffline());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                IsStore.ClearData(license.GUID + ".DO", EStoreKeysOptions.EStoreKeysPerUserAndMachine, out string _);
            }
        }

        // DeleteKeys (and DeleteAllKeys, the floating validator's DeleteKeys) clears the file store's floating entry too:
        // the floating manager keeps its database location in the cookie "<GUID>.floating", which DeleteKeys looked for
        // under "<GUID>\floating" (the registry's name), so the deleted licence's floating location was still read.
        [Fact]
        public void DeleteKeysRemovesTheStoredFloatingLocation()
        {
            QlmLicense license = new QlmLicense { GUID = "qlmtest" + Guid.NewGuid().ToString("N"), StoreKeysLocation = EStoreKeysTo.EFile,
                EncryptionAlgorithm = QlmEncryptionAlgorigthm.None };
            QlmFloatingLicenseMgr floating = new QlmFloatingLicenseMgr("node1", license);
            string location = string.Empty;
            try
            {
                floating.StoreFloatingLicenseLocation("/srv/floating.xml", out bool _, out bool _, out string _);
                license.DeleteKeys();
                Assert.False(floating.ReadFloatingLicenseLocation(ref location), location);
                floating.StoreFloatingLicenseLocation("/srv/floating.xml", out bool _, out bool _, out string _);
                license.DeleteKeys(out string _);
                Assert.False(floating.ReadFloatingLicenseLocation(ref location), location);
            }
            finally
            {
                IsStore.ClearData(license.GUID + ".floating", EStoreKeysOptions.EStoreKeysPerUserAndMachine, out string _);
            }
        }
    }
}
