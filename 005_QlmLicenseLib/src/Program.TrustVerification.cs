/*
 * Checks whether a file has an acceptable Authenticode signature by combining a Windows trust
 * check with matching fields of the signer's certificate. WinTrustData builds the marshalled
 * request and TrustVerifier sends it to WinVerifyTrust with the generic verification action.
 * SignatureVerifier.IsTrustedSignature can run that call and a certificate chain check, then
 * compares the signer's issuer, subject and thumbprint against lists of resource strings. It
 * returns a boolean, and on failure the ref message holds the reason.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// With sequential layout, the field order is the native layout that WinVerifyTrust reads, so
/// reordering or retyping fields makes the native side read the wrong values.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal class WinTrustData
{
    private uint cbStruct;
    private IntPtr _PolicyCallbackData;
    private IntPtr _SIPClientData;
    private UIChoice _UIChoice;
    private UIContext _RevocationChecks;
    private RevocationChecks _UnionChoice;
    private IntPtr _FileInfoPtr;
    private UnionChoice _StateAction;
    private IntPtr _StateData;
    private string _URLReference;
    private StateAction _ProvFlags;
    private ProviderFlags _UIContext;

    // Constructor.
    public WinTrustData(string FileName)
    {
        PlatformStruct fileInfo;

        // The size is taken from the marshalled managed layout, so the native side sees a struct
        // size that matches these fields.
        cbStruct = (uint)Marshal.SizeOf(typeof(WinTrustData));
        _PolicyCallbackData = IntPtr.Zero;
        _SIPClientData = IntPtr.Zero;
        _UIChoice = UIChoice.None;
        _RevocationChecks = UIContext.None;
        _UnionChoice = RevocationChecks.File;
        _StateAction = UnionChoice.Ignore;
        _StateData = IntPtr.Zero;
        _URLReference = null;
        _ProvFlags = StateAction.SaferFlag;
        _UIContext = ProviderFlags.Execute;

        // The file info is copied into unmanaged memory because the struct holds only a pointer to
        // it. fDeleteOld is false because the newly allocated block holds nothing to release.
        fileInfo = new PlatformStruct(FileName);
        _FileInfoPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(PlatformStruct)));
        Marshal.StructureToPtr(fileInfo, _FileInfoPtr, false);
    }
}

internal sealed class TrustVerifier
{
    /// <summary>
    /// This action GUID selects the generic Authenticode verification policy.
    /// </summary>
    private const string WINTRUST_ACTION_GENERIC_VERIFY_V2 = "{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}";

    [DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern TrustResult WinVerifyTrust([In] IntPtr hWnd, [In, MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, [In] WinTrustData pWinTrustData);

    /// <summary>
    /// Builds a request for the given path and returns the raw WinVerifyTrust status, where zero
    /// means the file's signature is trusted.
    /// </summary>
    public static TrustResult VerifyFileTrust(string FileName)
    {
        var trustData = new WinTrustData(FileName);
        var guidAction = new Guid(WINTRUST_ACTION_GENERIC_VERIFY_V2);
        return WinVerifyTrust(INVALID_HANDLE_VALUE, guidAction, trustData);
    }

    private TrustVerifier() { }

    private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
}

internal class SignatureVerifier
{
    [DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern TrustResult WinVerifyTrust([In] IntPtr hWnd, [In, MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, [In] WinTrustData pWinTrustData);

    // Verifies the signature of a PE file.
    public static bool IsTrustedSignature(string fileName, bool verifyTrust, ref string outMessage)
    {
        bool isSigned;

        // When verifyTrust is false, both the Windows trust check and the chain check are skipped,
        // and only the certificate's fields decide the result.
        if (verifyTrust)
        {
            TrustResult certificateResult = TrustVerifier.VerifyFileTrust(fileName);

            // Any nonzero status fails early, with the path and the status code formatted into the
            // message.
            if (certificateResult != 0)
            {
                outMessage = string.Format(ResourceStrings.GetString(22254), fileName, certificateResult);
                return false;
            }
        }

        // Reads the signer certificate from the file.
        X509Certificate2 cert = new X509Certificate2(fileName);

        isSigned = true;
        if (verifyTrust)
        {
            isSigned = cert.Verify();
        }

        // All three checks below run. Each failure overwrites outMessage, so the last failing
        // check supplies the message. For example, a matching issuer with a wrong subject and a
        // wrong thumbprint reports the thumbprint message.
        if (isSigned)
        {
            string issuer = cert.Issuer;
            // The issuer, and the subject below, must equal one listed string exactly, including
            // case.
            if (!string.Equals(issuer, ResourceStrings.GetString(22196))
                && !string.Equals(issuer, ResourceStrings.GetString(12226)))
            {
                outMessage = string.Format(ResourceStrings.GetString(12255), fileName);
                isSigned = false;
            }

            string subject = cert.Subject;
            if (!string.Equals(subject, ResourceStrings.GetString(12105))
                && !string.Equals(subject, ResourceStrings.GetString(11954))
                && !string.Equals(subject, ResourceStrings.GetString(11876))
                && !string.Equals(subject, ResourceStrings.GetString(11798))
                && !string.Equals(subject, ResourceStrings.GetString(10550)))
            {
                outMessage = string.Format(ResourceStrings.GetString(10424), fileName);
                isSigned = false;
            }

            string thumbprint = cert.Thumbprint;
            // The thumbprint comparison ignores case, so hex digits in either case match.
            if (string.Compare(thumbprint, ResourceStrings.GetString(10356), true) != 0
                && string.Compare(thumbprint, ResourceStrings.GetString(10250), true) != 0
                && string.Compare(thumbprint, ResourceStrings.GetString(10270), true) != 0
                && string.Compare(thumbprint, ResourceStrings.GetString(10297), true) != 0
                && string.Compare(thumbprint, ResourceStrings.GetString(10976), true) != 0
                && string.Compare(thumbprint, ResourceStrings.GetString(9655), true) != 0
                && string.Compare(thumbprint, ResourceStrings.GetString(9268), true) != 0
                && string.Compare(thumbprint, ResourceStrings.GetString(10197), true) != 0
                && string.Compare(thumbprint, ResourceStrings.GetString(10056), true) != 0
                && string.Compare(thumbprint, ResourceStrings.GetString(15731), true) != 0
                && string.Compare(thumbprint, ResourceStrings.GetString(13665), true) != 0)
            {
                outMessage = string.Format(ResourceStrings.GetString(13312), fileName);
                isSigned = false;
            }
        }
        else
        {
            // Reached only when verifyTrust is set and the chain check fails.
            outMessage = string.Format(ResourceStrings.GetString(14282), fileName);
        }

        // On success, outMessage keeps whatever value the caller passed in.
        return isSigned;
    }

    public SignatureVerifier() { }
}
