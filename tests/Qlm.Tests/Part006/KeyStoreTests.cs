using System;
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
    }
}
