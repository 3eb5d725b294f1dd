/*
 * Exposes the license object's settings for key storage, encryption, registry access, debugging
 * and web-service calls as read/write properties. Most of them read or assign a private field of
 * the partial class with no checks, so a value takes effect only when other QlmLicense members
 * read that field. Nothing here enforces an order between setting these properties and using the
 * license.
 */
namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, System.IDisposable
{
    /// <summary>
    /// The key is stored exactly as given, so null or empty strings are not rejected when it is
    /// assigned.
    /// </summary>
    public string EncryptionKey
    {
        get
        {
            return encryptionKey;
        }
        set
        {
            encryptionKey = value;
        }
    }

    public bool VerifyTrust
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    public bool LimitTerminalServerInstances
    {
        get
        {
            return limitTerminalServerInstances;
        }
        set
        {
            limitTerminalServerInstances = value;
        }
    }

    public bool FavorMachineLevelLicenseKey
    {
        get
        {
            return favorMachineLevelLicenseKey;
        }
        set
        {
            favorMachineLevelLicenseKey = value;
        }
    }

    public bool ReadPreviousVersionKeys
    {
        get
        {
            return readPreviousVersionKeys;
        }
        set
        {
            readPreviousVersionKeys = value;
        }
    }

    public bool ReadIsLicensePathFromRegistry
    {
        get
        {
            return readIsLicensePathFromRegistry;
        }
        set
        {
            readIsLicensePathFromRegistry = value;
        }
    }

    /// <summary>
    /// The storage location and the options in the next property live in separate fields, so
    /// changing one leaves the other as it was.
    /// </summary>
    public EStoreKeysTo StoreKeysLocation
    {
        get
        {
            return storeKeysTo;
        }
        set
        {
            storeKeysTo = value;
        }
    }

    /// <summary>
    /// Any value of the enum type is accepted, including an integer cast to the enum that matches
    /// no named member.
    /// </summary>
    public EStoreKeysOptions StoreKeysOptions
    {
        get
        {
            return storeKeysOption;
        }
        set
        {
            storeKeysOption = value;
        }
    }

    public bool DebugMode
    {
        get
        {
            return debugMode;
        }
        set
        {
            debugMode = value;
        }
    }

    /// <summary>
    /// Being internal, only code in this assembly can read or replace the web service helper, and
    /// the getter returns whichever instance was assigned last.
    /// </summary>
    internal QlmWebServiceUtils WebServiceUtils
    {
        get
        {
            return wsUtils;
        }
        set
        {
            wsUtils = value;
        }
    }

    public bool Write32bitRegistryEntries
    {
        get
        {
            return write32bitRegistryEntries;
        }
        set
        {
            write32bitRegistryEntries = value;
        }
    }

    /// <summary>
    /// The format string is not parsed or tested when it is assigned.
    /// </summary>
    public string PingDateFormat
    {
        get
        {
            return pingDateFormat;
        }
        set
        {
            pingDateFormat = value;
        }
    }

    public string OverrideKeyStoreRegistry
    {
        get
        {
            return overrideKeyStoreRegistry;
        }
        set
        {
            overrideKeyStoreRegistry = value;
        }
    }

    public QlmEncryptionAlgorigthm EncryptionAlgorithm
    {
        get
        {
            return encryptionAlgorithm;
        }
        set
        {
            encryptionAlgorithm = value;
        }
    }

    /// <summary>
    /// No range check is made, so zero or negative counts are stored as given.
    /// </summary>
    public int ExeWrapperShowWizardBeforeExpiry
    {
        get
        {
            return exeWrapperShowWizardBeforeExpiry;
        }
        set
        {
            exeWrapperShowWizardBeforeExpiry = value;
        }
    }

    public bool EnableSoapExtension
    {
        get
        {
            return enableSoapExtension;
        }
        set
        {
            enableSoapExtension = value;
        }
    }
}
