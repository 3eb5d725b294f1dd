/*
 * Forwards proxy, encryption-key and web-service settings to the License object, and ignores them
 * when License is null. ValidateQlmLicense first runs startup validation. If that fails because
 * the key is invalid, it turns off client encryption, rereads the stored keys and checks them on
 * the server. It then restores the encryption settings and validates again. On success it copies
 * license files from a shared source folder into a per-computer product folder.
 */
using System;
using System.IO;

using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
	/// <summary>
	/// These properties have setters only and pass the value to License. When License is null the
	/// value is dropped without error.
	/// </summary>
	public bool UseProxyHost
	{
	    set
	    {
		if (License != null)
		{
		    License.UseProxyHost = value;
		}
	    }
	}
	public string ProxyHost
	{
	    set
	    {
		if (License != null)
		{
		    License.ProxyHost = value;
		}
	    }
	}
	public int ProxyPort
	{
	    set
	    {
		if (License != null)
		{
		    License.ProxyPort = value;
		}
	    }
	}
	public string AdminEncryptionKey
	{
	    set
	    {
		if (License != null)
		{
		    License.AdminEncryptionKey = value;
		}
	    }
	}
	public string DefaultWebServiceUrl
	{
	    get
	    {
		// Yields an empty string, not null, when there is no License.
		return (License != null) ? License.DefaultWebServiceUrl : string.Empty;
	    }
	    set
	    {
		if (License != null)
		{
		    License.DefaultWebServiceUrl = value;
		}
	    }
	}
	public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
	{
	    // Returns null when there is no License, so callers must check the result.
	    return (License == null) ? null : License.GetDashboardLicenseInfo(webServiceUrl, activationKey, computerKey, computerID);
	}
	/// <summary>
	/// Delegates to GetServerInfoEx2. Without a License, every out value is set to an empty string
	/// or DateTime.MinValue and false is returned, so callers may read the outputs either way.
	/// </summary>
	public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
	{
	    bool empty;
	    if (License != null)
	    {
		empty = License.GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys);
	    }
	    else
	    {
		qlmVersion = string.Empty;
		productVersion = string.Empty;
		productLastUpdate = DateTime.MinValue;
		affiliatesLastUpdate = DateTime.MinValue;
		serverLicenseKey = string.Empty;
		portalLicenseKey = string.Empty;
		webServiceVersion = string.Empty;
		empty = false;
		portalLicenseKeys = string.Empty;
	    }
	    return empty;
	}
	public bool ValidateQlmLicense(ref bool needsActivation, ref string strMsg)
	{
	    // Both ref arguments are reset before use, so values passed in by the caller are
	    // discarded.
	    needsActivation = false;
	    strMsg = string.Empty;
	    bool num3 = ValidateLicenseAtStartup(ComputerIdProvider3.GetComputerId(), ELicenseBinding.UserDefined, ref needsActivation, ref strMsg);
	    if (!num3)
	    {
		// Only the invalid-key status starts the recovery path; any other failure is returned
		// unchanged.
		if (License.LicenseStatus == ELicenseStatus.EKeyInvalid)
		{
		    // The four client encryption settings are saved here so both branches below can put
		    // them back after the keys are read with encryption cleared.
		    bool serverNeedsEncryption = License.ServerNeedsEncryption;
		    string encryptionKey = License.ClientEncryptionKey;
		    string initializationVector = License.ClientInitializationVector;
		    QlmEncryptionAlgorigthm encryptionAlgorithm = License.ClientEncryptionAlgorithm;
		    License.ServerNeedsEncryption = false;
		    License.ClientEncryptionKey = string.Empty;
		    License.ClientInitializationVector = string.Empty;
		    License.ClientEncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
		    string activationKey = string.Empty;
		    string computerKey = string.Empty;
		    License.ReadKeys(ref activationKey, ref computerKey);
		    if (!string.IsNullOrEmpty(activationKey))
		    {
			ActivationKey = activationKey;
			string serverMessage = null;
			bool flag2 = ValidateOnServer(MachineNameProvider.GetMachineName(), false, ref serverMessage);
			if (flag2)
			{
			    License.CacheAmendmentFiles();
			}
			// Restoring must happen before ValidateLicense so the local check runs with the
			// original encryption settings.
			License.ServerNeedsEncryption = serverNeedsEncryption;
			License.ClientEncryptionKey = encryptionKey;
			License.ClientInitializationVector = initializationVector;
			License.ClientEncryptionAlgorithm = encryptionAlgorithm;
			num3 = ValidateLicense(ComputerIdProvider3.GetComputerId(), ref strMsg);
			if (num3)
			{
			    // Source is CommonApplicationData\SourceFolder; target is
			    // CommonApplicationData\ProductFolder\computer name.
			    string commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			    string sourceFolder = Path.Combine(commonApplicationData, License.SourceFolder);
			    string targetFolder = Path.Combine(commonApplicationData, License.ProductFolder);
			    targetFolder = Path.Combine(targetFolder, ComputerNameProvider.GetComputerName());
			    // The first two files have their content converted after copying; the last four
			    // are copied as they are. Each target name starts with ProductFolder.
			    ImportLicenseFiles(sourceFolder, targetFolder, StringTable.Lookup(114221), License.ProductFolder + StringTable.Lookup(114183), true);
			    ImportLicenseFiles(sourceFolder, targetFolder, StringTable.Lookup(115280), License.ProductFolder + StringTable.Lookup(114453), true);
			    ImportLicenseFiles(sourceFolder, targetFolder, StringTable.Lookup(119914), License.ProductFolder + StringTable.Lookup(116925), false);
			    ImportLicenseFiles(sourceFolder, targetFolder, StringTable.Lookup(117606), License.ProductFolder + StringTable.Lookup(117538), false);
			    ImportLicenseFiles(sourceFolder, targetFolder, StringTable.Lookup(117499), License.ProductFolder + StringTable.Lookup(118595), false);
			    ImportLicenseFiles(sourceFolder, targetFolder, StringTable.Lookup(118607), License.ProductFolder + StringTable.Lookup(115324), false);
			}
		    }
		    else
		    {
			License.ServerNeedsEncryption = serverNeedsEncryption;
			License.ClientEncryptionKey = encryptionKey;
			License.ClientInitializationVector = initializationVector;
			License.ClientEncryptionAlgorithm = encryptionAlgorithm;
		    }
		}
	    }
	    return num3;
	}
	/// <summary>
	/// Skips a missing source file. File.Copy does not overwrite, so an existing target makes it
	/// throw. The empty catch swallows that and any other error, leaving the target as it was.
	/// </summary>
	private void ImportLicenseFiles(string sourceFolder, string targetFolder, string sourceFileName, string targetFileName, bool convertContent)
	{
	    string targetPath = Path.Combine(targetFolder, targetFileName);
	    string sourcePath = Path.Combine(sourceFolder, sourceFileName);
	    try
	    {
		if (File.Exists(sourcePath))
		{
		    File.Copy(sourcePath, targetPath);
		    if (convertContent)
		    {
			// Conversion rewrites the copied file in place; the source file is not changed.
			string content = File.ReadAllText(targetPath);
			string converted = License.FileConverter.Convert(content, License.FileConverter.Key, Holder099.GetDefault());
			File.WriteAllText(targetPath, converted);
		    }
		}
	    }
	    catch
	    {
	    }
	}
    }
}
