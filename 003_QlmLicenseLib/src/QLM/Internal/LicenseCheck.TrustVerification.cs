using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using QlmLicenseLib;

// ReSharper disable InconsistentNaming

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        private static string cachedComputerId = string.Empty;
        private static string licenseMessageCache = string.Empty;

        public EServerErrorCode ServerErrorCode
        {
            get => lastServerError;
            set => lastServerError = value;
        }

        public bool NoLicenseKeyFound
        {
            // The missing-key state is stored in the same flag as IsFlagged, so setting either one
            // changes the other.
            get => IsFlagged;
            set => IsFlagged = value;
        }
    }
}

#region WinVerifyTrust interop structures

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal class WinTrustFileInfo
{
    public uint StructSize;
    public nint PointerToFile;
    public nint FileHandle;
    public nint KeyHash;

    /// <param name="fileName">Path of file to check</param>
    public WinTrustFileInfo(string fileName)
    {
        // Native code checks this size field, so it must match the marshalled layout of the fields
        // below.
        StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
        FileHandle = nint.Zero;
        KeyHash = nint.Zero;

        // The path is copied to unmanaged memory because the native structure holds a raw pointer
        // rather than a managed string.
        PointerToFile = Marshal.StringToCoTaskMemUni(fileName); // Required
    }
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal class WinTrustData
{
    #region Enums

    /// <summary>
    /// UI choice flags
    /// </summary>
    private enum Choices : uint
    {
        WTD_UI_all = 0x00000001,
        WTD_UI_NONE = 0x00000002
    };

    /// <summary>
    /// Method context flags
    /// </summary>
    private enum ModeContext : uint
    {
        WTD_CHOICE_FILE = 0x00000001
    };

    /// <summary>
    /// Revocation check flags
    /// </summary>
    private enum Revocation : uint
    {
        WTD_REVOKE_NONE = 0x00000000
    }

    /// <summary>
    /// State action flags
    /// </summary>
    private enum StateActions : uint
    {
        WTD_STATEACTION_IGNORE = 0x00000000
    }

    /// <summary>
    /// Flags defining additional verification behaviour above the defaults
    /// </summary>
    private enum FurtherVerification : uint
    {
        WTD_SAFER_FLAG = 0x00000100, // This flag indicates to Wintrust to emulate Software Restriction Policies during verification
        WTD_DISABLE_MD2_MD4 = 0x00002000, // MD2 and MD4 are old and insecure.
    }

    #endregion

    public uint StructSize;    // always sizeof(WinTrustData)
    private nint PolicyCallbackData;   // optional: used to pass data between the app and policy
    private nint SIPClientData;       // optional: used to pass data to the subject interface package
    private Choices UIChoice;
    private Revocation RevocationChecks;
    /// <summary>
    /// Only file subjects are used, so the union pointer that follows always points to a
    /// WinTrustFileInfo.
    /// </summary>
    private readonly ModeContext UnionChoice = ModeContext.WTD_CHOICE_FILE;
    private nint PointerToFileInfo;
    private StateActions StateAction;
    private nint StateData;
    private string URLReference;
    private FurtherVerification ProvFlags;
    private uint UIContext;

    public WinTrustData(string fileName)
    {
        WinTrustFileInfo wtfiData = new WinTrustFileInfo(fileName);

        // The size is taken after layout is fixed; adding, removing or reordering fields changes
        // what native code reads.
        StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData));
        PolicyCallbackData = IntPtr.Zero;
        SIPClientData = IntPtr.Zero;
        // No dialog is shown, so the check can run without an interactive user.
        UIChoice = Choices.WTD_UI_NONE;
        // With the ignore state action, no state data is kept between calls and none has to be
        // closed.
        StateAction = StateActions.WTD_STATEACTION_IGNORE;
        StateData = IntPtr.Zero;
        UIContext = 0;
        URLReference = null;
        // Verification emulates Software Restriction Policies instead of the default behaviour.
        ProvFlags = FurtherVerification.WTD_SAFER_FLAG;

        // Revocation is not checked, so a revoked certificate can still pass this step.
        RevocationChecks = Revocation.WTD_REVOKE_NONE;
        UnionChoice = ModeContext.WTD_CHOICE_FILE;
        // WinVerifyTrust reads the file info through this pointer, so the structure is copied into
        // unmanaged memory before the call.
        PointerToFileInfo = Marshal.AllocHGlobal(Marshal.SizeOf(wtfiData)); // Required
        Marshal.StructureToPtr(wtfiData, PointerToFileInfo, false); // Required
    }
}

#endregion

#region WinVerifyTrust interop

/// <summary>
/// This class wraps "WinVerifyTrust" API interop.
/// </summary>
internal sealed class WinTrust
{
    /// <summary>
    /// INVALID_HANDLE_VALUE, passed as window handle since no interactive user is involved
    /// </summary>
    private static readonly nint MInvalidHandleValue = new IntPtr(-1);

    /// <summary>
    /// The data object is marshalled by reference, so its field order must follow the native layout
    /// exactly.
    /// </summary>
    [DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern WTResult WinVerifyTrust(
        [In] IntPtr hWnd,
        [In, MarshalAs(UnmanagedType.LPStruct)] Guid pgActionId,
        [In] WinTrustData pWinTrustData);

    private WinTrust()
    {
    }

    /// <summary>
    /// Verifies the trust of the signature of the given file
    /// </summary>
    /// <param name="filename">Path to the file</param>
    /// <returns></returns>
    public static WTResult WinVerifyTrustSafe(string filename)
    {
        WinTrustData data = new WinTrustData(filename);
        // The action GUID chooses which verification policy WinVerifyTrust applies to the file.
        Guid id = new Guid(StringTable.jkz(2636));

        WTResult wtResult = WinVerifyTrust(MInvalidHandleValue, id, data);

        return wtResult;
    }
}

#endregion

#region Signature checks

/// <summary>
/// This class checks the signature and the signing certificate of a file.
/// </summary>
internal class SigningInfo
{
    /// <param name="fileName">File to get certificate from</param>
    /// <param name="validate">true: verify the trust of the file and the certificate chain; false: only check the certificate details</param>
    /// <param name="serializableError">message describing why the check failed</param>
    /// <returns>true if the file is signed with an expected certificate</returns>
    public static bool X509Certificate2(string fileName, bool validate, ref string serializableError)
    {
        if (validate)
        {
            WTResult trustResult = WinTrust.WinVerifyTrustSafe(fileName);

            // Any nonzero WinVerifyTrust result means the file is not trusted, so certificate
            // details are never examined for it.
            if (trustResult != 0)
            {
                serializableError = MessageFormatter.lhl(StringTable.jkz(2661), fileName, trustResult);
                return false;
            }
        }

        // Reading the certificate straight from the file gives the signer certificate whose
        // details are checked below.
        X509Certificate2 certificate = new X509Certificate2(fileName);

        // With validate false, no chain verification happens and only subject, issuer and
        // thumbprint decide the result.
        bool valid = true;
        if (validate)
        {
            valid = certificate.Verify();
        }

        if (valid)
        {
            string subject = certificate.Subject;
            // Subject must contain either accepted publisher name; the check runs only after the
            // trust checks succeed or are skipped.
            if (!HostedServerMatcher.nrv(subject, StringTable.jkz(2595)) && !HostedServerMatcher.nrv(subject, StringTable.jkz(3015)))
            {
                // Later failures overwrite serializableError, so only the last failed check is
                // reported, while valid stays false.
                serializableError = StringFormatter2.jtz(StringTable.jkz(3048), fileName);
                valid = false;
            }

            string issuer = certificate.Issuer;
            string[] knownIssuers =
            {
                StringTable.jkz(2989), StringTable.jkz(2886), StringTable.jkz(2937), StringTable.jkz(2861), StringTable.jkz(2244)
            };
            bool issuerKnown = false;
            foreach (string knownIssuer in knownIssuers)
            {
                if (HostedServerMatcher.nrv(issuer, knownIssuer))
                {
                    issuerKnown = true;
                    break;
                }
            }

            if (!issuerKnown)
            {
                serializableError = StringFormatter2.jtz(StringTable.jkz(2293), fileName);
                valid = false;
            }

            // Even a known publisher and issuer are rejected unless the exact certificate
            // thumbprint is listed; the comparison ignores case.
            string thumbprint = certificate.Thumbprint;
            string[] knownThumbprints =
            {
                StringTable.jkz(1728), StringTable.jkz(1788), StringTable.jkz(1686), StringTable.jkz(1720),
                StringTable.jkz(1622), StringTable.jkz(1657), StringTable.jkz(1564), StringTable.jkz(2019),
                StringTable.jkz(1936), StringTable.jkz(15657), StringTable.jkz(15048)
            };
            bool thumbprintKnown = false;
            foreach (string knownThumbprint in knownThumbprints)
            {
                if (CaseInsensitiveMatcher.lkx(thumbprint, knownThumbprint, true) == 0)
                {
                    thumbprintKnown = true;
                    break;
                }
            }

            if (!thumbprintKnown)
            {
                serializableError = StringFormatter2.jtz(StringTable.jkz(15083), fileName);
                valid = false;
            }
        }
        else
        {
            // When chain verification fails, the name checks are skipped and this message is the
            // only one set.
            serializableError = StringFormatter2.jtz(StringTable.jkz(15013), fileName);
        }

        // serializableError is written only on failure; on success the caller's value is left as
        // it was.
        return valid;
    }
}

#endregion
