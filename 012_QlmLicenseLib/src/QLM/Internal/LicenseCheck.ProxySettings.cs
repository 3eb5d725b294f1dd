/*
 * Forwards proxy, admin-key and web-service-URL values to the License object, and wraps dashboard
 * and server-info queries so that they return empty defaults when License is null.
 * ValidateQlmLicense validates once through InstanceHolder367. If that fails and the status is
 * EKeyInvalid, it blanks four key-storage settings, reads the stored keys, runs
 * InstanceHolder356.Execute, restores the settings and validates again through InstanceHolder373.
 * After a successful retry it copies six files from one CommonApplicationData folder to another
 * through CopyLicenseFiles, encrypting two of them.
 */
using System;

namespace QLM.Internal;

public partial class LicenseCheck
{
    /// <summary>
    /// Write-only, like the other setters here; when License is null the value is dropped without
    /// error.
    /// </summary>
    public bool UseProxyHost {
        set {
            if (this.License is not null)
                UseProxyHostWriter.Write(License, value);
        }
    }
    /// <summary>
    /// The host string goes through LicenseInstallIdWriter.Write, and the port below through
    /// LicenseFailureRecorder.Record; these properties only pass values on.
    /// </summary>
    public string ProxyHost {
        set {
            if (this.License is not null)
                LicenseInstallIdWriter.Write(License, value);
        }
    }
    public int ProxyPort {
        set {
            if (this.License is not null)
                LicenseFailureRecorder.Record(License, value);
        }
    }
    public string AdminEncryptionKey {
        set {
            if (this.License is not null)
                InstanceHolder364.SetAdminEncryptionKey(License, value);
        }
    }

    public string DefaultWebServiceUrl {
        // Yields string.Empty, never null, when no License exists; otherwise the value comes from
        // ComputerIdResolver2.Resolve.
        get { return this.License is not null ? ComputerIdResolver2.Resolve(License) : string.Empty; }
        set {
            if (this.License is not null)
                LicenseWebServiceUrlWriter.Write(License, value);
        }
    }

    /// <summary>
    /// Returns null when License is null, so callers must check before use.
    /// </summary>
    public QlmLicenseLib.IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID) {
        QlmLicenseLib.IDashboardLicenseInfo adlk = null;

        if (License is not null)
            adlk = InstanceHolder365.GetDashboardLicenseInfo(License, webServiceUrl, activationKey, computerKey, computerID);
        return adlk;
    }

    public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion,
        out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey,
        out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys) {
        bool yep = false;

        if (this.License is not null)
            yep = License.GetServerInfoEx(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate,
                out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys);
        else {
            // Every out parameter must be assigned on this path too: strings become string.Empty
            // and dates DateTime.MinValue, and the method returns false.
            qlmVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            webServiceVersion = string.Empty;
            portalLicenseKeys = string.Empty;
        }

        return yep;
    }

    public bool ValidateQlmLicense(ref bool needsActivation, ref string strMsg) {
        bool yep = false,
            savedFileFlag = false;
        string savedFolder = null,
            savedFilename = null;
        QlmLicenseLib.QlmEncryptionAlgorigthm ea = default;

        // Incoming values of both ref arguments are discarded before the first attempt.
        needsActivation = false;
        strMsg = string.Empty;

        yep = InstanceHolder367.ValidateLicense(this, InstanceHolder339.GetIdentifier(),
            QlmLicenseLib.ELicenseBinding.UserDefined, ref needsActivation, ref strMsg);

        if (!yep) {
            // The fallback runs only for EKeyInvalid; any other failed status returns false
            // straight away.
            if (SelfHolder502.GetStatus(this.License) == QlmLicenseLib.ELicenseStatus.EKeyInvalid) {
                // These four settings are saved so they can be put back on both branches below.
                savedFileFlag = LicenseFileChecker.Check(this.License);
                savedFolder = InstanceHolder368.GetStoreKeysFolder(this.License);
                savedFilename = InstanceHolder369.GetStoreKeysFilename(this.License);
                ea = InstanceHolder370.GetEncryptionAlgorithm(this.License);

                // Until the restore further down, the License holds the blank values, so any new
                // early exit added in between would leave them blank.
                LicenseFileFlagWriter.Write(this.License, false);
                StoreKeysFolderWriter.Write(this.License, string.Empty);
                StoreKeysFilenameWriter.Write(this.License, string.Empty);
                EncryptLicenseKeysWriter.Write(this.License, QlmLicenseLib.QlmEncryptionAlgorigthm.None);

                string storedKey = string.Empty;
                string storedValue = string.Empty;
                SelfHolder528.ReadKeys(this.License, ref storedKey, ref storedValue);

                // With no stored key the retry is skipped, the settings are restored and the
                // result stays false.
                if (!BlankChecks.IsBlank(storedKey)) {
                    string response = null;

                    InstanceHolder371.Apply(this, storedKey);
                    // InstanceHolder372.Apply runs only when Execute returns true; the response
                    // string is not examined here.
                    if (InstanceHolder356.Execute(this, SelfHolder516.GetValue(), false, ref response)) {
                        InstanceHolder372.Apply(this.License);
                    }

                    // restore original values
                    LicenseFileFlagWriter.Write(this.License, savedFileFlag);
                    StoreKeysFolderWriter.Write(this.License, savedFolder);
                    StoreKeysFilenameWriter.Write(this.License, savedFilename);
                    EncryptLicenseKeysWriter.Write(this.License, ea);

                    // The final result comes from this second check, which takes no binding or
                    // needsActivation argument, so needsActivation keeps the value set by the
                    // first attempt.
                    yep = InstanceHolder373.ValidateLicense(this, InstanceHolder339.GetIdentifier(), ref strMsg);

                    if (yep) {
                        // Source is CommonApplicationData combined with LicenseFolderResolver's
                        // folder; destination is CommonApplicationData, then GetName, then
                        // GetSubfolder, combined in that order.
                        string commonFolder = InstanceHolder374.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                        string sourceFolder = SelfHolder145.Combine(commonFolder, LicenseFolderResolver.Resolve(this.License));
                        string destinationFolder = SelfHolder145.Combine(commonFolder, SelfHolder531.GetName(this.License));
                        destinationFolder = SelfHolder145.Combine(destinationFolder, InstanceHolder375.GetSubfolder());

                        // Each destination file name joins GetName with a suffix; only the first
                        // two copies pass true and are encrypted.
                        CopyLicenseFiles(sourceFolder, destinationFolder, StringTable.Resolve(23315),
                            StringJoiner.Join(SelfHolder531.GetName(this.License), StringTable.Resolve(23164)), true);
                        CopyLicenseFiles(sourceFolder, destinationFolder, StringTable.Resolve(24382),
                            StringJoiner.Join(SelfHolder531.GetName(this.License), StringTable.Resolve(22901)), true);
                        CopyLicenseFiles(sourceFolder, destinationFolder, StringTable.Resolve(22621),
                            StringJoiner.Join(SelfHolder531.GetName(this.License), StringTable.Resolve(23321)), false);
                        CopyLicenseFiles(sourceFolder, destinationFolder, StringTable.Resolve(22889),
                            StringJoiner.Join(SelfHolder531.GetName(this.License), StringTable.Resolve(23027)), false);
                        CopyLicenseFiles(sourceFolder, destinationFolder, StringTable.Resolve(23659),
                            StringJoiner.Join(SelfHolder531.GetName(this.License), StringTable.Resolve(23625)), false);
                        CopyLicenseFiles(sourceFolder, destinationFolder, StringTable.Resolve(23768),
                            StringJoiner.Join(SelfHolder531.GetName(this.License), StringTable.Resolve(24378)), false);
                    }
                }
                else {
                    // restore original values
                    LicenseFileFlagWriter.Write(this.License, savedFileFlag);
                    StoreKeysFolderWriter.Write(this.License, savedFolder);
                    StoreKeysFilenameWriter.Write(this.License, savedFilename);
                    EncryptLicenseKeysWriter.Write(this.License, ea);
                }
            }
        }

        return yep;
    }

    /// <summary>
    /// Does nothing when the source file is missing, and returns normally whatever happens, because
    /// any exception from the copy, read, encryption or write is caught and ignored.
    /// </summary>
    private void CopyLicenseFiles(string sourceFolder, string destinationFolder, string sourceFile, string destinationFile, bool encrypt) {
        string contents, encrypted;
        string destinationPath = SelfHolder145.Combine(destinationFolder, destinationFile);
        string sourcePath = SelfHolder145.Combine(sourceFolder, sourceFile);
        try {
            if (SelfHolder1752.Exists(sourcePath)) {
                // The copy comes first, then the destination file is read back and overwritten in
                // place, so the source file is not modified.
                InstanceHolder377.Copy(sourcePath, destinationPath);

                if (encrypt) {
                    contents = InstanceHolder378.ReadAllText(destinationPath);
                    // Settings are fetched from the License twice, once for the encryption call
                    // and once to derive the text encoding.
                    encrypted = InstanceHolder381.Encrypt(InstanceHolder379.GetSettings(this.License), contents,
                        InstanceHolder380.GetEncoding(InstanceHolder379.GetSettings(this.License)), SelfHolder535.GetValue());
                    SelfHolder307.WriteAllText(destinationPath, encrypted);
                }
            }
        }
        catch { }
    }
}
