/*
 * Decides whether a file's signature is acceptable, returning true or false and writing a
 * formatted reason into the ref string when a check fails. When bParseCertData is set, the
 * operating system's trust check runs first through TrustVerifier, then the certificate's own
 * trust is tested; when it is clear, both are skipped. The certificate read from the file must
 * then have a subject containing one of two expected strings, an issuer containing one of five,
 * and a thumbprint equal, ignoring case, to one of eleven configured values.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

internal class SignatureChecker
{
    [DllImport("wintrust.dll", ExactSpelling = true, SetLastError = false, CharSet = CharSet.Unicode, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
    private static extern TrustResult WinVerifyTrust(
        IntPtr hwnd,
        [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID,
        WinTrustData pWinTrustData
        );

    public static bool IsTrustedSignature(string fileName, bool bParseCertData, ref string sIssueProfile)
    {
        bool retVal = false;

        if (bParseCertData)
        {
            TrustResult eSig = TrustVerifier.VerifyFileTrust(fileName);


            // Any result other than ERROR_SUCCESS stops here, before the certificate is read; the
            // message is formatted with the file name and the result value.
            if (eSig != TrustResult.ERROR_SUCCESS)
            {
                sIssueProfile = String.Format(LicGenCommandLineExtender.sBcProfileHdrWinVerifyTrustFailed, fileName, eSig);
                return false;
            }
        }

        X509Certificate2 x509V2 = SignedCertificates.CreateOfFile(fileName);

        // Starts true so that, with bParseCertData false, the certificate trust test is skipped
        // and only the subject, issuer and thumbprint checks decide.
        retVal = true;

        if (bParseCertData)
        {
            retVal = SignedCertificates.IsTrusted( x509V2 );
        }

        if (retVal)
        {
            string sSubject = SignedCertificates.GetSubject( x509V2 );
            // A substring test, so a subject with other fields around an expected string still
            // matches.
            bool bImgSubjRetVal = ( sSubject.Contains( LicGenCommandLineExtender.sBcProfileSubjSign1 ) ) || ( sSubject.Contains( LicGenCommandLineExtender.sBcProfileSubjSign2 ) );

            if ( !( bImgSubjRetVal ) )
            {
                sIssueProfile = String.Format( LicGenCommandLineExtender.sBcProfileHdrImgSubjValidationFailed, fileName );
                retVal = false;
            }

            // The subject, issuer and thumbprint checks all run even after one fails, so
            // sIssueProfile ends up holding the message of the last failing check.
            string sIssuer = SignedCertificates.GetIssuer( x509V2 );
            bool bImagIssRetVal =  ( sIssuer.Contains( LicGenCommandLineExtender.sBcProfileSignHasp ) ) || ( sIssuer.Contains( LicGenCommandLineExtender.sBcProfileSignGardevioLtd ) ) || ( sIssuer.Contains( LicGenCommandLineExtender.sBcProfileSignMicrosoft ) )
                                        || ( sIssuer.Contains( LicGenCommandLineExtender.sBcProfileSignDepID ) ) || ( sIssuer.Contains( LicGenCommandLineExtender.sBcProfileSignProd ) );

            if ( !( bImagIssRetVal ) )
            {
                sIssueProfile = String.Format( LicGenCommandLineExtender.sBcProfileHdrImgIssrValidationFailed, fileName);
                retVal = false;
            }

            string sThumbprint = SignedCertificates.GetThumbprint( x509V2 );
            // String.Compare with ignoreCase true, so a thumbprint in lower-case hex still equals
            // an upper-case configured value.
            bool bThumbRetVal = ( String.Compare( sThumbprint, LicGenCommandLineExtender.sBcProfileThumb01, true ) == 0 ) || ( String.Compare( sThumbprint, LicGenCommandLineExtender.sBcProfileThumb02, true ) == 0 )
                                        || ( String.Compare( sThumbprint, LicGenCommandLineExtender.sBcProfileThumb03, true ) == 0 ) || ( String.Compare( sThumbprint, LicGenCommandLineExtender.sBcProfileThumb04, true ) == 0 )
                                        || ( String.Compare( sThumbprint, LicGenCommandLineExtender.sBcProfileThumb05, true ) == 0 ) || ( String.Compare( sThumbprint, LicGenCommandLineExtender.sBcProfileThumb06, true ) == 0 )
                                        || ( String.Compare( sThumbprint, LicGenCommandLineExtender.sBcProfileThumb07, true ) == 0 ) || ( String.Compare( sThumbprint, LicGenCommandLineExtender.sBcProfileThumb08, true ) == 0 )
                                        || ( String.Compare( sThumbprint, LicGenCommandLineExtender.sBcProfileThumb09, true ) == 0 ) || ( String.Compare( sThumbprint, LicGenCommandLineExtender.sBcProfileThumb10, true ) == 0 )
                                        || ( String.Compare( sThumbprint, LicGenCommandLineExtender.sBcProfileThumb11, true ) == 0 );

            if ( !( bThumbRetVal ) )
            {
                sIssueProfile = String.Format( LicGenCommandLineExtender.sBcProfileHdrImgThumbValidationFailed, fileName );
                retVal = false;
            }
        }
        else
        {
            // Reached only when bParseCertData was set and the certificate trust test failed;
            // retVal stays false.
            sIssueProfile = String.Format( LicGenCommandLineExtender.sBcProfileHdrGenCertValidationFailed, fileName );
        }
        return retVal;
    }

}
