/*
 * Decides whether an update location and a downloaded executable may be used. IsSecureUpdateUrl
 * accepts only absolute https URLs or loopback addresses. IsFileTrusted first checks that the file
 * exists. It then asks WinVerifyTrust, through IsAuthenticodeTrusted, whether the file's
 * Authenticode chain validates. Only after that, and only when a publisher is pinned, does it
 * compare the signer certificate's names through SignerSubjectMatchesPublisher. Each check catches
 * its own exceptions and reports failure as a false result plus an out string.
 */
using System;
using System.Runtime.InteropServices;

namespace PelreBex
{
    /// <summary>
    /// Authenticode trust validation (WinVerifyTrust) and update URL checks.
    /// </summary>
    public static class IsVerifyTrust
    {
        /// <summary>
        /// Validate that a candidate URI is an https URL, or one that points
        /// to the local machine.
        /// </summary>
        public static bool IsSecureUpdateUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return false;
            try
            {
                if (!Uri.TryCreate(url, UriKind.Absolute, out var u)) return false;
                if (u.IsLoopback) return true;
                return string.Equals(u.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// These values are written into WinTrustData below and only have meaning at the field
        /// positions from which WinVerifyTrust reads them.
        /// </summary>
        private const uint WTD_UI_NONE = 2;
        private const uint WTD_REVOKE_NONE = 1;
        private const uint WTD_CHOICE_FILE = 1;
        private const uint WTD_STATEACTION_VERIFY = 1;
        private const uint WTD_STATEACTION_CLOSE = 2;
        private const uint WTD_REVOCATION_CHECK_CHAIN = 0x00000040;

        /// <summary>
        /// Parsed from the string table text once, during type initialization; if the text is not a
        /// valid GUID, the failure surfaces as a TypeInitializationException where the field is
        /// first read.
        /// </summary>
        private static readonly Guid VerifyActionId =
            new Guid(StringTable.Lookup(42387));

        /// <summary>
        /// Passed as WinVerifyTrust's window handle; -1 is the documented value meaning no
        /// interactive user, which matches the no-UI choice.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [DllImport("wintrust.dll", ExactSpelling = true, SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd,
                                                 [In] ref Guid pgActionID,
                                                 [In, Out] ref WinTrustData pWVTData);

        /// <summary>
        /// IsAuthenticodeTrusted marshals this into unmanaged memory, where FilePath becomes a
        /// native wide string that has to be released with Marshal.DestroyStructure.
        /// </summary>
        private struct WinTrustFileInfo
        {
            public uint CbStruct;
            [MarshalAs(UnmanagedType.LPWStr)] public string FilePath;
            public IntPtr FileHandle;
            public IntPtr KnownSubject;
        }

        /// <summary>
        /// Marshalled by position, so field order must match the native WINTRUST_DATA layout; by
        /// position, StateData carries the file-info pointer, ProvFlags the state action, UiContext
        /// receives the state handle WinVerifyTrust opens, and UiFlags holds provider flags.
        /// </summary>
        internal struct WinTrustData
        {
            public uint CbStruct;
            public IntPtr PolicyCallbackData;
            public IntPtr SigningCertData;
            public uint UiChoice;            // WTD_UI_*
            public uint RevocationChecks;    // WTD_REVOKE_*
            public uint UnionChoice;         // WTD_CHOICE_*
            public IntPtr StateData;         // WINTRUST_FILE_INFO*
            public uint ProvFlags;           // WTD_STATEACTION_*
            public IntPtr UiContext;
            public IntPtr ReservedPtr;
            public uint UiFlags;
            public uint UiPolicy;
        }

        /// <summary>
        /// Reasons a candidate payload might be rejected.
        /// </summary>
        public enum VerifyFailure
        {
            None = 0,
            FileMissing,
            NotTrusted,
            PublisherMismatch
        }

        /// <summary>
        /// Run WinVerifyTrust on the supplied executable. Returns true only when
        /// the Authenticode chain validates and, when a publisher is given, the
        /// signer's subject or its common name equals it (case-insensitive).
        /// </summary>
        public static bool IsFileTrusted(string filePath, string pinnedPublisher, out VerifyFailure failureReason, out string detail)
        {
            failureReason = VerifyFailure.None;
            detail = string.Empty;

            // A blank or missing path fails before WinVerifyTrust runs, and detail stays empty.
            if (string.IsNullOrWhiteSpace(filePath) || !System.IO.File.Exists(filePath))
            {
                failureReason = VerifyFailure.FileMissing;
                return false;
            }

            // 1) Chain validation
            if (!IsAuthenticodeTrusted(filePath, out string chainDetail))
            {
                failureReason = VerifyFailure.NotTrusted;
                detail = chainDetail;
                return false;
            }

            // 2) Publisher pin
            if (!string.IsNullOrWhiteSpace(pinnedPublisher) &&
                !SignerSubjectMatchesPublisher(filePath, pinnedPublisher, out string pinDetail))
            {
                // Detail carries the pinned name rather than pinDetail, so a certificate read
                // exception's message is not passed on from here.
                failureReason = VerifyFailure.PublisherMismatch;
                detail = pinnedPublisher;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Authenticode "is this Win32-signed file validly signed by a
        /// publisher the local OS trusts?" check.
        /// </summary>
        public static bool IsAuthenticodeTrusted(string filePath, out string statusCode)
        {
            statusCode = string.Empty;
            try
            {
                // Copied into a local because the P/Invoke takes the GUID by ref, and a static
                // readonly field cannot be passed by ref.
                Guid actionId = VerifyActionId;
                WinTrustFileInfo fileInfo = new WinTrustFileInfo
                {
                    CbStruct = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo)),
                    FilePath = filePath,
                    FileHandle = IntPtr.Zero,
                    KnownSubject = IntPtr.Zero
                };

                // The buffer is sized from the managed struct, and the finally block frees it on
                // every path, including exceptions from the verify calls.
                IntPtr fileInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrustFileInfo)));
                bool marshalled = false;
                try
                {
                    Marshal.StructureToPtr(fileInfo, fileInfoPtr, false);
                    // Set only after StructureToPtr succeeds, so DestroyStructure never runs on a
                    // buffer that holds no marshalled string.
                    marshalled = true;

                    var data = new WinTrustData
                    {
                        CbStruct = (uint)Marshal.SizeOf(typeof(WinTrustData)),
                        PolicyCallbackData = IntPtr.Zero,
                        SigningCertData = IntPtr.Zero,
                        UiChoice = WTD_UI_NONE,
                        RevocationChecks = WTD_REVOKE_NONE,
                        UnionChoice = WTD_CHOICE_FILE,
                        StateData = fileInfoPtr,
                        ProvFlags = WTD_STATEACTION_VERIFY,
                        UiContext = IntPtr.Zero,
                        ReservedPtr = IntPtr.Zero,
                        UiFlags = WTD_REVOCATION_CHECK_CHAIN,
                        UiPolicy = 0
                    };

                    // Zero means the signature and chain validated, and any other value is a trust
                    // failure code; because data is passed by ref, the state handle that
                    // WinVerifyTrust opens is written back into it.
                    int verifyResult = WinVerifyTrust(INVALID_HANDLE_VALUE, ref actionId, ref data);
                    // The close action releases that state before the result is examined, so the
                    // handle is freed whether verification passed or failed; the close call's own
                    // return value is ignored.
                    data.ProvFlags = WTD_STATEACTION_CLOSE;
                    WinVerifyTrust(INVALID_HANDLE_VALUE, ref actionId, ref data);
                    if (verifyResult != 0)
                    {
                        // The failure code is prefixed with a string-table text and formatted with
                        // a format string from the table, giving callers diagnostic text instead
                        // of the raw int.
                        statusCode = StringTable.Lookup(44893) + verifyResult.ToString(StringTable.Lookup(42415));
                        return false;
                    }
                    return true;
                }
                finally
                {
                    if (marshalled)
                        Marshal.DestroyStructure(fileInfoPtr, typeof(WinTrustFileInfo));
                    Marshal.FreeHGlobal(fileInfoPtr);
                }
            }
            catch (Exception ex)
            {
                // Marshalling or interop exceptions become a false result, with the exception
                // message as the status.
                statusCode = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Read the signer certificate's Subject and check whether it or its common
        /// name equals the pinned publisher string (case-insensitive).
        /// </summary>
        public static bool SignerSubjectMatchesPublisher(string filePath, string pinnedPublisher, out string error)
        {
            error = string.Empty;
            try
            {
                // CreateFromSignedFile only extracts the signer certificate from the signature
                // without validating it, which is why IsFileTrusted calls this after the chain
                // check.
                using var signedCert = System.Security.Cryptography.X509Certificates.X509Certificate.CreateFromSignedFile(filePath);
                using var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(signedCert);
                var subject = cert.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false) ?? string.Empty;
                // Either name form may match: for subject "CN=Example Signer, O=Example, C=US",
                // both "example signer" and the full distinguished string in any letter case are
                // accepted, but "Example" alone is not.
                if (string.Equals(subject, pinnedPublisher, StringComparison.OrdinalIgnoreCase) || string.Equals(cert.Subject, pinnedPublisher, StringComparison.OrdinalIgnoreCase))
                    return true;

                error = pinnedPublisher; // detail = pinned name (for diagnostics)
                return false;
            }
            catch (Exception ex)
            {
                // An unsigned file or an unreadable certificate throws here and is reported as a
                // mismatch carrying the exception message.
                error = ex.Message;
                return false;
            }
        }
    }
}
