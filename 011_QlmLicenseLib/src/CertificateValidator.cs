/*
 * Decides whether a certificate file at a given path is acceptable, returning a bool and passing a
 * formatted message back through the ref string. When enableRevocation is set, it first asks
 * Windows, through TrustVerifier, to verify the file, and later runs the .NET chain check. When
 * the flag is clear, both of those steps are skipped and the certificate is only loaded. The
 * subject name, an algorithm value and an identifier value read from the certificate must then
 * each match one of a fixed set of looked-up strings.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

internal class CertificateValidator
{
    [DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = false)]
    private static extern TrustResult WinVerifyTrust([In] IntPtr windowHandle, [In, MarshalAs(UnmanagedType.LPStruct)] Guid actionId, [In] WinTrustData data);

    /// <summary>
    /// errorMessages is assigned only on failure, so on success it keeps whatever the caller passed
    /// in. A failed native trust check returns at once, before the file is ever loaded as a
    /// certificate.
    /// </summary>
    public static bool CheckCertificateTrust(string pathName, bool enableRevocation, ref string errorMessages)
    {
        bool VerifyLicenseFileIsTrustedResultBool = false;

        if (enableRevocation == true)
        {
            TrustResult trustResult = TrustVerifier.VerifyFileTrust(pathName);
            // Any result other than zero counts as failure, and the message is formatted with both
            // the path and the returned result value.
            if (trustResult != 0)
            {
                errorMessages = string.Format(StringTable.Lookup(83342), pathName, trustResult);
                return false;
            }
        }

        // Constructing X509Certificate2 from the path loads the file, so a file that cannot be
        // read as a certificate makes this line throw rather than return false.
        X509Certificate2 certificate = new X509Certificate2(pathName);
        // Without revocation the chain check is skipped, so the result starts as true and only the
        // field checks below can clear it.
        VerifyLicenseFileIsTrustedResultBool = true;
        if (enableRevocation == true)
        {
            VerifyLicenseFileIsTrustedResultBool = certificate.Verify();
        }

        // The three field checks run independently and do not stop early. A later failing check
        // overwrites an earlier message, so errorMessages names the last mismatch while the result
        // stays false.
        if (VerifyLicenseFileIsTrustedResultBool)
        {
            string subjectName = SubjectNameReader.arma(certificate);
            if (!string.Equals(subjectName, StringTable.Lookup(82979))
                && !string.Equals(subjectName, StringTable.Lookup(83170)))
            {
                errorMessages = string.Format(StringTable.Lookup(83791), pathName);
                VerifyLicenseFileIsTrustedResultBool = false;
            }

            string algorithmValue = StaticHolder288.awdi(certificate);
            if (!string.Equals(algorithmValue, StringTable.Lookup(83730))
                && !string.Equals(algorithmValue, StringTable.Lookup(80118))
                && !string.Equals(algorithmValue, StringTable.Lookup(76184))
                && !string.Equals(algorithmValue, StringTable.Lookup(75820))
                && !string.Equals(algorithmValue, StringTable.Lookup(75795)))
            {
                errorMessages = string.Format(StringTable.Lookup(75972), pathName);
                VerifyLicenseFileIsTrustedResultBool = false;
            }

            string identifierValue = StaticHolder289.awdk(certificate);
            // Unlike the two checks above, which compare case-sensitively, this comparison ignores
            // case.
            if (string.Compare(identifierValue, StringTable.Lookup(75962), true) != 0
                && string.Compare(identifierValue, StringTable.Lookup(75924), true) != 0
                && string.Compare(identifierValue, StringTable.Lookup(76640), true) != 0
                && string.Compare(identifierValue, StringTable.Lookup(76657), true) != 0
                && string.Compare(identifierValue, StringTable.Lookup(76610), true) != 0
                && string.Compare(identifierValue, StringTable.Lookup(76627), true) != 0
                && string.Compare(identifierValue, StringTable.Lookup(76576), true) != 0
                && string.Compare(identifierValue, StringTable.Lookup(76546), true) != 0
                && string.Compare(identifierValue, StringTable.Lookup(74168), true) != 0
                && string.Compare(identifierValue, StringTable.Lookup(74718), true) != 0
                && string.Compare(identifierValue, StringTable.Lookup(72133), true) != 0)
            {
                errorMessages = string.Format(StringTable.Lookup(72100), pathName);
                VerifyLicenseFileIsTrustedResultBool = false;
            }
        }
        else
        {
            // This branch is reached only when certificate.Verify returned false, and in that case
            // the field checks are skipped.
            errorMessages = string.Format(StringTable.Lookup(71784), pathName);
        }
        return VerifyLicenseFileIsTrustedResultBool;
    }
}
