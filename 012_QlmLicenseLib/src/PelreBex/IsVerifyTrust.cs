using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace PelreBex
{
    /// Authenticode verification helpers.
    public static class IsVerifyTrust
    {
        /// <summary>
        /// WinTrust Authenticode failure categories.
        /// </summary>
        public enum VerifyFailure
        {
            /// <summary>Verification passed.</summary>
            None,

            /// <summary>File path is blank or the file does not exist.</summary>
            FileMissing,

            /// <summary>WinTrust / chain verification failed or the file is not trusted.</summary>
            NotTrusted,

            /// <summary>Signer subject or simple name does not equal the pinned publisher.</summary>
            PublisherMismatch
        }

        // Structure definitions here
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WinTrustFileInfo
        {
            /// <summary>
            /// This size is filled in from Marshal.SizeOf, so adding fields here changes the size
            /// WinTrust receives.
            /// </summary>
            public UInt32 StructSize;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string FilePath;

            public IntPtr FileHandle;

            public IntPtr KnownSubject;
        }

        internal struct WinTrustData
        {
            /// <summary>
            /// StructSize lets WinTrust tell which version of the structure it was given, so it
            /// must match the marshalled size.
            /// </summary>
            public uint StructSize;                 // sizeof(WINTRUST_DATA)
            public IntPtr PolicyCallbackData;       // NULL
            public IntPtr SipClientData;            // NULL
            public uint UiChoice;                   // WTD_UI_NONE
            public uint RevocationChecks;           // WTD_REVOKE_WHOLECHAIN
            public uint UnionChoice;                // Specifies which data structure to use
            public IntPtr FileInfoPointer;          // Pointer to WINTRUST_FILE_INFO
            public uint StateAction;                // WTD_STATEACTION_VERIFY, then WTD_STATEACTION_CLOSE
            public IntPtr StateData;                // Should be passed back to WinVerifyTrust for cleanup
            public IntPtr UrlReference;             // reserved = NULL
            public uint ProviderFlags;              // Additional flags
            public uint UiContext;                  // WTD_UICONTEXT_EXECUTE
        }

        // P/Invoke declaration for WinVerifyTrust
        [DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, ref WinTrustData pWVTData);

        /// <summary>
        /// Authenticode-style WinTrust flags (from MSDN constants).
        /// </summary>
        private const uint WTD_UI_NONE = 2;

        private const uint WTD_REVOKE_WHOLECHAIN = 1;
        private const uint WTD_CHOICE_FILE = 1;
        private const uint WTD_STATEACTION_VERIFY = 1;
        private const uint WTD_STATEACTION_CLOSE = 2;
        /// <summary>
        /// This goes in ProviderFlags, while RevocationChecks separately asks for revocation over
        /// the whole chain.
        /// </summary>
        private const uint WTD_REVOCATION_CHECK_CHAIN = 64;

        /// Returns true when url uses https or points to the loopback host.
        /// Missing/empty url returns false.
        public static bool IsSecureUpdateUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return false;
            try
            {
                // Relative or malformed addresses throw here and fall through to false.
                var uri = new Uri(url);
                if (uri.IsLoopback) return true;
                return uri.Scheme.Equals(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase);
            }
            catch { return false; }
        }

        /// <summary>
        /// Checks if a file is trusted (signed with trusted code signing cert)
        /// </summary>
        /// <param name="filePath">Path to the file to verify</param>
        /// <returns>True if file is trusted, false otherwise</returns>
        public static bool IsFileTrusted(string filePath, string pinnedPublisher, out VerifyFailure failureReason,
            out string detail)
        {
            failureReason = VerifyFailure.None;
            detail = string.Empty;
            // A missing file returns FileMissing with an empty detail.
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                failureReason = VerifyFailure.FileMissing;
                return false;
            }

            // The signature chain is checked before the publisher, so a subject is compared only
            // on files WinTrust already accepts.
            if (!IsAuthenticodeTrusted(filePath, out detail))
            {
                failureReason = VerifyFailure.NotTrusted;
                return false;
            }

            // A blank pinned publisher skips the subject check, and any validly signed file is
            // then accepted.
            if (!string.IsNullOrWhiteSpace(pinnedPublisher))
            {
                if (!SignerSubjectMatchesPublisher(filePath, pinnedPublisher, out detail))
                {
                    failureReason = VerifyFailure.PublisherMismatch;
                    // On a mismatch, the pinned publisher replaces any exception message as the
                    // detail, so callers see which publisher was expected.
                    detail = pinnedPublisher;
                    return false;
                }
            }

            return true;
        }

        public static bool IsAuthenticodeTrusted(string filePath, out string statusCode)
        {
            statusCode = string.Empty;
            try
            {
                var actionGuid = WINTRUST_ACTION_GENERIC_VERIFY;
                var fileInfo = new WinTrustFileInfo
                {
                    StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo)),
                    FilePath = filePath,
                    FileHandle = IntPtr.Zero,
                    KnownSubject = IntPtr.Zero
                };
                var fileInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrustFileInfo)));
                var marshalled = false;
                try
                {
                    // fileInfoPtr must stay allocated until both WinVerifyTrust calls have
                    // returned, which is why it is freed only in the finally block.
                    Marshal.StructureToPtr(fileInfo, fileInfoPtr, false);
                    marshalled = true;
                    var trustData = new WinTrustData
                    {
                        StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData)),
                        PolicyCallbackData = IntPtr.Zero,
                        SipClientData = IntPtr.Zero,
                        UiChoice = WTD_UI_NONE,
                        RevocationChecks = WTD_REVOKE_WHOLECHAIN,
                        UnionChoice = WTD_CHOICE_FILE,
                        FileInfoPointer = fileInfoPtr,
                        StateAction = WTD_STATEACTION_VERIFY,
                        UiContext = 0,
                        StateData = IntPtr.Zero,
                        UrlReference = IntPtr.Zero,
                        ProviderFlags = WTD_REVOCATION_CHECK_CHAIN
                    };
                    // The result is kept before the close call reuses trustData, so the close step
                    // cannot overwrite the verification outcome.
                    var result = WinVerifyTrust(INVALID_HANDLE_VALUE, actionGuid, ref trustData);
                    // The close call must always follow the verify call so WinTrust releases the
                    // state it stored in StateData; it runs whether or not verification succeeded.
                    trustData.StateAction = WTD_STATEACTION_CLOSE;
                    WinVerifyTrust(INVALID_HANDLE_VALUE, actionGuid, ref trustData);
                    if (result != 0)
                    {
                        // The HRESULT is shown as unsigned hex, so a result of -1 becomes
                        // "WinVerifyTrust error 0xFFFFFFFF".
                        statusCode = $"WinVerifyTrust error 0x{unchecked((uint)result):X8}";
                        return false;
                    }

                    return true;
                }
                finally
                {
                    if (marshalled)
                    {
                        Marshal.DestroyStructure(fileInfoPtr, typeof(WinTrustFileInfo));
                    }

                    Marshal.FreeHGlobal(fileInfoPtr);
                }
            }
            catch (Exception ex)
            {
                // Marshalling or interop exceptions are reported as untrusted, with the exception
                // message as the status.
                statusCode = ex.Message;
                return false;
            }
        }

        public static bool SignerSubjectMatchesPublisher(string filePath, string pinnedPublisher, out string error)
        {
            error = string.Empty;
            try
            {
                // Reading the certificate from an unsigned file throws, and that ends up as a
                // false result with the exception text.
                using var signedCert = X509Certificate.CreateFromSignedFile(filePath);
                using var cert = new X509Certificate2(signedCert);
                var subject = cert.Subject;
                var simpleName = cert.GetNameInfo(X509NameType.SimpleName, false);
                // The pin must equal, ignoring case, either the whole subject or the signer's
                // simple name: "Example Ltd" matches a subject of "CN=Example Ltd, O=Example Ltd",
                // "example" does not.
                if (!string.Equals(subject, pinnedPublisher, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(simpleName, pinnedPublisher, StringComparison.OrdinalIgnoreCase))
                {
                    error = pinnedPublisher;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The same action GUID must be passed to both the verify and the close calls.
        /// </summary>
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY = new("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        /// <summary>
        /// Passing -1 as the window handle tells WinVerifyTrust there is no interactive user, so it
        /// shows no UI.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new(-1);
    }
}
