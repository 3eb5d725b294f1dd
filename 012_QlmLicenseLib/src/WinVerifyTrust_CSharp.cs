using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

#region Constants
internal sealed class TrustVerifier
{
    /// <summary>
    /// GUIDs
    /// </summary>
    private const string PGUID7 = "{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}";

    // WINTRUST_ACTION_GENERIC_VERIFY_V2{0xaac56b,0xcd44,0x11d0,{0x8c,0xc2,0x0,0xc0,0x4f,0xc2,0x95,0xee}};

    private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

    //
    // Signature support functions...
    //
    [DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern TrustResult WinVerifyTrust(
        [In]IntPtr p0,
        [In, MarshalAs(UnmanagedType.LPStruct)] Guid p1,
        [In] TrustData p2);
        
    /// <summary>
    /// Returns the raw WinVerifyTrust status; zero means the signature and its chain verified, any
    /// other value is a failure code.
    /// </summary>
    public static TrustResult VerifyFile(string file)
    {
        TrustData trustData = new TrustData(file);

        // This GUID selects the generic Authenticode verification policy named in the comment
        // above.
        Guid WVTPolicyGUID = new Guid(PGUID7);

        // The pseudo-handle value -1 tells WinVerifyTrust there is no interactive window to show
        // prompts on.
        TrustResult retstate = WinVerifyTrust(INVALID_HANDLE_VALUE, WVTPolicyGUID, trustData);
        return retstate;
    }

    private TrustVerifier() { }  // private constructor prevents instantiation 
}
#endregion

/// <summary>
/// This class provides simplified file signature verification services to client applications.
/// The IsTrustedSignature method is passed a path to the file that is to be examined and
/// returns a true value if the file is signed by a trusted certificate or a false response otherwise.
/// </summary>
internal class TrustChecker
{
    [DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern TrustResult WinVerifyTrust(
        [In]IntPtr p0,
        [In, MarshalAs(UnmanagedType.LPStruct)] Guid p1,
        [In] TrustData p2);

    /// <summary>IsTrustedSignature
    /// This class method provides a simple interface to the WinVerify signature checker. The method is
    /// given a path to the file that is to be examined and if valid returns a true response else a false.
    /// </summary>
    /// <param name="filepath">Full path to file to be examined.</param>
    public static bool IsTrustedSignature(string filepath, bool checkCertificateRevocation, ref string errorMessage)
    {
        // WinVerifyTrust must succeed before the certificate is read, so an unsigned or tampered
        // file never reaches the list checks.
        TrustResult retState = TrustVerifier.VerifyFile(filepath);

        bool signed = retState == 0;
        if (!signed)
        {
            errorMessage = string.Format("ProductTrustStatus for file '{0}' is {1}", filepath, retState);
            return false;
        }

        // Builds the signer certificate from the file's embedded signature.
        X509Certificate2 certificate = new X509Certificate2(filepath);

        bool result = true;
        // Verify builds a chain under the default policy, which includes revocation checking; when
        // skipped, the earlier WinVerifyTrust result stands alone.
        if (checkCertificateRevocation)
        {
            result = certificate.Verify();
        }

        // The three checks below all run even after one fails, so errorMessage holds the last
        // failing check's text.
        if (result)
        {
            string subject = certificate.Subject;
            // Contains matches substrings case-sensitively, so a trusted name anywhere in the
            // distinguished name passes.
            if (!subject.Contains("TRUSTED_SUBJECT_1") && !subject.Contains("TRUSTED_SUBJECT_2"))
            {
                errorMessage = string.Format("Certificate subject is not trusted for file '{0}'.", filepath);
                result = false;
            }

            string issuer = certificate.Issuer;
            if (!issuer.Contains("TRUSTED_ISSUER_1") && !issuer.Contains("TRUSTED_ISSUER_2") && !issuer.Contains("TRUSTED_ISSUER_3") && !issuer.Contains("TRUSTED_ISSUER_4") && !issuer.Contains("TRUSTED_ISSUER_5"))
            {
                errorMessage = string.Format("Certificate not issued by QLM for file '{0}'.", filepath);
                result = false;
            }

            string thumbprint = certificate.Thumbprint;
            // The ignoreCase flag lets the thumbprint match in either hex case; it must equal one
            // of the listed values exactly.
            if (string.Compare(thumbprint, "TRUSTED_THUMBPRINT_01", true) != 0
                && string.Compare(thumbprint, "TRUSTED_THUMBPRINT_02", true) != 0
                && string.Compare(thumbprint, "TRUSTED_THUMBPRINT_03", true) != 0
                && string.Compare(thumbprint, "TRUSTED_THUMBPRINT_04", true) != 0
                && string.Compare(thumbprint, "TRUSTED_THUMBPRINT_05", true) != 0
                && string.Compare(thumbprint, "TRUSTED_THUMBPRINT_06", true) != 0
                && string.Compare(thumbprint, "TRUSTED_THUMBPRINT_07", true) != 0
                && string.Compare(thumbprint, "TRUSTED_THUMBPRINT_08", true) != 0
                && string.Compare(thumbprint, "TRUSTED_THUMBPRINT_09", true) != 0
                && string.Compare(thumbprint, "TRUSTED_THUMBPRINT_10", true) != 0
                && string.Compare(thumbprint, "TRUSTED_THUMBPRINT_11", true) != 0)
            {
                errorMessage = string.Format("Certificate thumbprint is not trusted for file '{0}'.", filepath);
                result = false;
            }
        }
        else
        {
            // Here result is already false from Verify, only the message is set.
            errorMessage = string.Format("Certificate cannot be verified for file '{0}'.", filepath);
        }

        return result;
    }

    public TrustChecker()
    {
    }
}
