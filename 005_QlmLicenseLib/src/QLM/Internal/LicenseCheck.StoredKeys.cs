/*
 * Locates a stored license key and clears key stores for LicenseCheck. A key comes first from
 * ComputerKeyResolver, decrypted when it is long enough. If that gives nothing, the per-user and
 * then the per-machine registry subkey are read, and a key found there goes to
 * ComputerKeyStorer.VerifyActivationKey. Key removal switches License.StoreKeysTo between three
 * stores and restores it afterwards. Several public properties read and write private fields
 * (lastCheckTime, LastServerError, IsRevoked) directly.
 */
using System;
using System.Runtime.InteropServices;
using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        private static string ComputerIdentifier = string.Empty;
        private static string blankSuffix = string.Empty;

        /// <summary>
        /// error is reset first, so it stays empty unless VerifyActivationKey writes to it through
        /// the ref argument.
        /// </summary>
        private bool TryValidateLicense(QlmAnalytics anObj, out string error)
        {
            error = string.Empty;
            return ComputerKeyStorer.VerifyActivationKey(anObj, this.ActivationMessage, ref error);
        }

        /// <summary>
        /// Returns the first non-empty key found, or an empty string. error collects the messages
        /// from failed registry reads rather than replacing them.
        /// </summary>
        private string ReadStoredLicenseKey(QlmAnalytics anObj, out string error)
        {
            error = string.Empty;

            string regKeyStr = ComputerKeyResolver.GetIsvKeyDefinedInQlmIsvFiles(anObj, ref error);
            // Decryption is tried only for values longer than 64 characters. A 40-character value
            // skips this block and is returned unchanged below.
            if (string.IsNullOrEmpty(regKeyStr) == false && regKeyStr.Length > 64)
            {
                try
                {
                    // Two decryptions of the same text are tried: one keyed by a password from
                    // anObj's seed, one keyed by machine information. Both use the same
                    // KeyProvider.myArr() argument.
                    string regKeyStrDecrypt = Decryptor.Decrypt(regKeyStr, EncryptionPassword.FromSeed(EncryptionSeed.FromAnalytics(anObj)), KeyProvider.myArr());
                    string regKeyStrDecryptByMachine = Decryptor.Decrypt(regKeyStr, CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineInfo()), KeyProvider.myArr());

                    bool isEncryptedByUK = false;

                    if (string.IsNullOrEmpty(regKeyStrDecrypt) == false)
                    {
                        isEncryptedByUK = true;
                    }

                    // The seed-based result takes precedence, and the machine-based one is used
                    // only when that is empty. If both are empty, or an exception is swallowed
                    // below, regKeyStr keeps its original encrypted text and is returned as is.
                    if (isEncryptedByUK == true)
                    {
                        regKeyStr = regKeyStrDecrypt;
                    }
                    else if (string.IsNullOrEmpty(regKeyStrDecryptByMachine) == false)
                    {
                        regKeyStr = regKeyStrDecryptByMachine;
                    }
                }
                catch
                {
                }
            }

            // A key from the resolver is returned here without the VerifyActivationKey call that
            // registry keys receive at the end.
            if (string.IsNullOrEmpty(regKeyStr) == false)
            {
                return regKeyStr;
            }

            // The registry fallback runs only on Windows. Elsewhere the method returns an empty
            // string when the resolver gave nothing.
            if (!ElevationCheck.IsWindows())
            {
                return string.Empty;
            }

            string qlmRegistry = "Sw" + "are" + "\\" + "QL" + "MLicen" + "seKey";

            /* Per User Assignment of QlmLicense */
            Microsoft.Win32.RegistryKey myLocalMachineRegKey = null;
            // The current user's hive is read first. A failure there is appended to error but does
            // not stop the LocalMachine attempt.
            try
            {
                var hkcu = Microsoft.Win32.Registry.CurrentUser;
                myLocalMachineRegKey = hkcu.OpenSubKey(qlmRegistry);
                if (myLocalMachineRegKey != null)
                {
                    object key = myLocalMachineRegKey.GetValue("LicenseKey");
                    if (key != null)
                    {
                        regKeyStr = key.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                error = error + "Error querying " + qlmRegistry + " : " + ex.Message;
            }

            // The machine-wide hive is read only when the per-user value was missing or empty.
            if (string.IsNullOrEmpty(regKeyStr) == true)
            {
                if (!ElevationCheck.IsWindows())
                {
                    return string.Empty;
                }

                /* Per Machine Assignment of QlmLicense */
                Microsoft.Win32.RegistryKey hklm = null;
                try
                {
                    hklm = Microsoft.Win32.Registry.LocalMachine;
                    myLocalMachineRegKey = hklm.OpenSubKey(qlmRegistry);
                    if (myLocalMachineRegKey != null)
                    {
                        object key = myLocalMachineRegKey.GetValue("LicenseKey");
                        if (key != null)
                        {
                            regKeyStr = key.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The leading space keeps this message apart from the CurrentUser message when
                    // both reads fail.
                    error = error + " Error querying " + qlmRegistry + ": " + ex.Message;
                }
            }

            // The key is returned whether or not verification succeeds; only error can change
            // here.
            if (string.IsNullOrEmpty(regKeyStr) == false)
            {
                ComputerKeyStorer.VerifyActivationKey(anObj, regKeyStr, ref error);
            }
            return regKeyStr;
        }

        /// <summary>
        /// Deletes keys from the file, registry and common-data stores in that order, passing the
        /// license to DeleteKeys with each store selected in turn. An exception stops the remaining
        /// deletions and is swallowed, and finally restores the caller's StoreKeysTo.
        /// </summary>
        internal void ResetLicenseStores()
        {
            EStoreKeysTo s = this.License.StoreKeysTo;
            try
            {
                try
                {
                    this.License.StoreKeysTo = EStoreKeysTo.EFile;
                    LicenseKeyEraser.DeleteKeys(this.License);
                    this.License.StoreKeysTo = EStoreKeysTo.ERegistry;
                    LicenseKeyEraser.DeleteKeys(this.License);
                    this.License.StoreKeysTo = EStoreKeysTo.EFileCommonData;
                    LicenseKeyEraser.DeleteKeys(this.License);
                }
                catch
                {
                }
            }
            finally
            {
                this.License.StoreKeysTo = s;
            }
        }

        /// <summary>
        /// Gets/sets the simulated date and time. This is used to simulate the current date and time for testing purpose.
        /// </summary>
        public DateTime SimulatedDateTime
        {
            get
            {
                // lastCheckTime is also read by PersistSimulatedDate, which treats
                // DateTime.MinValue as no simulated date.
                return lastCheckTime;
            }
            set
            {
                lastCheckTime = value;
            }
        }

        /// <summary>
        /// Matches the single-object signature of a timer callback. It clears activation details,
        /// refreshes license state, then re-runs ManageComponentAndLicense for this machine with
        /// UserDefined binding; ret and error are discarded.
        /// </summary>
        public void QlmTimerEvent(Object stateInfo)
        {
            this.SetActivationDetails(string.Empty, string.Empty, string.Empty);
            this.RefreshLicenseState();
             bool ret = false;
            string error = string.Empty;
            this.ManageComponentAndLicense(MachineIdProvider.GetMachineId(), ELicenseBinding.UserDefined, ref ret, ref error);
        }

        public static int QlmMajorVersion
        {
            get
            {
                int nLockMajorVersion = 0;
                
                    // The major version is the constant QLM_TORBEREL_MAJOR_VERSION, and the minor
                    // version below is always 0.
                    nLockMajorVersion = QLM_TORBEREL_MAJOR_VERSION;
                
                return nLockMajorVersion;
            }
        }

        public static int QlmMinorVersion
        {
            get
            {
                int nLockMinorVersion = 0;
                {
                    nLockMinorVersion = 0;
                }
                return nLockMinorVersion;
            }
        }

        public string QlmCustomerSiteUrl
        {
            get
            {
                // Fixed address, not read from configuration.
                string url = "https://www.licensing-vendor.example/customer_tools/QlmCustomerSite/qlmcustomer.aspx";
                return url;
            }
        }

        /// <summary>
        /// Directs QLM Fingerprint Library to launch a process.
        /// </summary>
        /// <param name="exeFilename">Name of exe file to launch eg "c:\windows\system32\notepad.exe"</param>
        /// <param name="args">Arguments that will be passed to running process</param>
        /// <param name="bWait">True if calling thread should wait for process to end</param>
        /// <param name="elevatedPrivileges">True if elevated privileges are required</param>
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            int result = 0;
            // The result of MyQlmLicense.LaunchProcess for this.License is returned unchanged.
            result = MyQlmLicense.LaunchProcess(this.License, exeFilename, args, bWait, elevatedPrivileges);
            return result;
        }

        /// <summary>
        /// Gets/sets the ServerErrorCode to the specified error.
        /// </summary>
        public EServerErrorCode ServerErrorCode
        {
            get
            {
                // Reads LastServerError directly; the setter writes it with no validation.
                return LastServerError;
            }
            set
            {
                LastServerError = value;
            }
        }

        public bool NoLicenseKeyFound
        {
            get
            {
                // Backed by IsRevoked, so setting either property changes the other.
                return IsRevoked;
            }
            set
            {
                IsRevoked = value;
            }
        }

        /// <summary>
        /// Applies the simulated date and time to the specified license.
        /// </summary>
        /// <param name="qlmLicense">License that receives the simulated date</param>
        private void PersistSimulatedDate(QlmLicense qlmLicense)
        {
            // DateTime.MinValue means no simulated date was set, and the license is then left
            // untouched.
            if (this.lastCheckTime != DateTime.MinValue)
            {
                qlmLicense.SetSimulatedDateTime(this.lastCheckTime);
            }
        }

        private static string ComposeValue(string first, string second)
        {
            // The format string is fetched from ResourceStrings by numeric id and filled with
            // first and second in that order.
            string result = string.Format(ResourceStrings.Get(92129), first, second);
            return result;
        }
    }
}

/// <summary>
/// Sequential Unicode layout: a uint size field followed by three pointer-sized fields, matching a
/// native size-prefixed record.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
class PlatformStruct
{
    private uint dwSize;
    private IntPtr lpFileName;
    private IntPtr hTransaction;
    private IntPtr lpReserved;

    // Constructor
    public PlatformStruct(string fileName)
    {
        
        // dwSize is the marshaled size of this class including padding: 4 + 4 padding + 3×8 = 32
        // bytes in a 64-bit process, and 4 + 3×4 = 16 in a 32-bit one.
        dwSize = (uint)Marshal.SizeOf(typeof(PlatformStruct));
        hTransaction = IntPtr.Zero;
        lpReserved = IntPtr.Zero;
        // The file name is copied into unmanaged memory as a UTF-16 string, and lpFileName holds
        // its address.
        lpFileName = Marshal.StringToHGlobalUni(fileName);
    }
}
