namespace MelleVio;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[DebuggerNonUserCode]
internal partial class MelleVioRes
{
    private static global::System.Resources.ResourceManager? iResourceManager;

    private static CultureInfo? iCulture;

    internal MelleVioRes()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager => iResourceManager ?? (iResourceManager = new global::System.Resources.ResourceManager("QlmLicenseLibNet.Resources.MelleVioRes", typeof(MelleVioRes).Assembly));

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo? Culture
    {
        get
        {
            return iCulture;
        }
        set
        {
            iCulture = value;
        }
    }

    internal static string LocalizedText01 => ResourceManager.GetString("RecordExpectedError", iCulture);

    internal static string LocalizedText02 => ResourceManager.GetString("ExpirationDateIsNotValid", iCulture);

    internal static string LocalizedText03 => ResourceManager.GetString("EncryptionKeyExpirationDateInvalid", iCulture);

    internal static string LocalizedText04 => ResourceManager.GetString("EncryptionKeyDateTimeError", iCulture);

    internal static string LocalizedText05 => ResourceManager.GetString("SignOrHardwareIDFailed", iCulture);

    internal static string LocalizedText06 => ResourceManager.GetString("AddBlackListItem", iCulture);

    internal static string LocalizedText07 => ResourceManager.GetString("ESignOrHardwareIDFailed", iCulture);

    internal static string LocalizedText08 => ResourceManager.GetString("EMachineIDInvalid", iCulture);

    internal static string LocalizedText09 => ResourceManager.GetString("EEncMachIDError", iCulture);

    internal static string LocalizedText10 => ResourceManager.GetString("EEncKeyInvalid", iCulture);

    internal static string LocalizedText11 => ResourceManager.GetString("EEncKeyBadFormat", iCulture);

    internal static string LocalizedText12 => ResourceManager.GetString("EEncKeyError", iCulture);

    internal static string LocalizedText13 => ResourceManager.GetString("EVersionDate", iCulture);

    internal static string LocalizedText14 => ResourceManager.GetString("EEncryptionKeyInvalid", iCulture);

    internal static string LocalizedText15 => ResourceManager.GetString("EEncryptionKeyBadFormat", iCulture);

    internal static string LocalizedText16 => ResourceManager.GetString("EEncryptionKeyError", iCulture);

    internal static string LocalizedText17 => ResourceManager.GetString("EMachineIDRevoked", iCulture);

    internal static string LocalizedText18 => ResourceManager.GetString("EMachineIDNotSet", iCulture);

    internal static string LocalizedText19 => ResourceManager.GetString("LocalizedText19", iCulture);

    internal static string LocalizedText20 => ResourceManager.GetString("LocalizedText20", iCulture);

    internal static string LocalizedText21 => ResourceManager.GetString("LocalizedText21", iCulture);

    internal static string LocalizedText22 => ResourceManager.GetString("LocalizedText22", iCulture);

    internal static string LocalizedText23 => ResourceManager.GetString("LocalizedText23", iCulture);
}
