using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;

namespace PelreBex
{
    /// <summary>
    /// Authenticode signature and publisher checks for installer downloads.
    ///
    /// QLM (.NET 10): Win32 wintrust + X509Certificate2. WinVerifyTrust is Windows-only.
    /// </summary>
    public static class IsVerifyTrust
    {
        /// <summary>
        /// Why installer verification failed (for callbacks and scripting).
        /// </summary>
        public enum VerifyFailure
        {
            /// <summary>Verification succeeded.</summary>
            None,
            /// <summary>Installer path missing or not an existing file.</summary>
            FileMissing,
            /// <summary>Authenticode signature did not pass WinVerifyTrust WINTRUST_ACTION_GENERIC_VERIFY_V2.</summary>
            NotTrusted,
            /// <summary>Publisher pinned but neither the signer (leaf) certificate subject nor its simple name equals the pin.</summary>
            PublisherMismatch
        }

        /// <summary>
        /// Returns true when <paramref name="url"/> is an accepted updater download URL:
        /// HTTPS for remote hosts, or a local file URI.
        /// </summary>
        /// <param name="url">Download URL from the update manifest.</param>
        /// <returns>True when HTTPS or local file URL; otherwise false.</returns>
        public static bool IsSecureUpdateUrl(string url)
        {
            // Null, empty or blank input is rejected before it reaches the Uri constructor.
            if (string.IsNullOrWhiteSpace(url))
                return false;

            try
            {
                // The Uri constructor throws on relative or malformed strings, and the catch below
                // turns that into false.
                Uri uri = new Uri(url);

                // Any file-scheme URI is accepted, including a UNC path, with no further check on
                // the host.
                if (uri.IsFile)
                    return true;

                // Every other scheme is refused, so plain http and ftp links return false.
                return string.Equals(uri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// This is the WINTRUST_ACTION_GENERIC_VERIFY_V2 policy GUID that WinVerifyTrust is called
        /// with.
        /// </summary>
        private static readonly Guid AuthenticodeActionId = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");
        /// <summary>
        /// INVALID_HANDLE_VALUE as the window handle tells WinVerifyTrust there is no interactive
        /// user, so it never shows UI.
        /// </summary>
        private static readonly IntPtr InvalidHandleValue = new IntPtr(-1);

        private const uint WtdUiNone = 2u;
        private const uint WtdRevokeWholeChain = 1u;
        private const uint WtdChoiceFile = 1u;
        private const uint WtdStateActionVerify = 1u;
        private const uint WtdStateActionClose = 2u;
        private const uint WtdRevocationCheckChain = 64u;

        /// <summary>
        /// Field order and sizes must match the native WINTRUST_FILE_INFO exactly, because
        /// StructSize is sent to the native side.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct TrustFileInfo
        {
            public uint StructSize;
            [MarshalAs(UnmanagedType.LPWStr)] public string FilePath;
            public IntPtr FileHandle;
            public IntPtr KnownSubject;
        }

        /// <summary>
        /// Field order must match the native WINTRUST_DATA; reordering or dropping a field shifts
        /// every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct TrustData
        {
            public uint StructSize;
            public IntPtr PolicyCallbackData;
            public IntPtr SipClientData;
            public uint UiChoice;
            public uint RevocationChecks;
            public uint UnionChoice;
            public IntPtr FileInfoPointer;
            public uint StateAction;
            public IntPtr StateData;
            public IntPtr UrlReference;
            public uint ProvFlags;
            public uint UiContext;
        }

        /// <summary>
        /// Win32 WinVerifyTrust for WINTRUST_ACTION_GENERIC_VERIFY_V2 only (embedded signer; no UI).
        /// </summary>
        [DllImport("wintrust.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hWnd, [MarshalAs(UnmanagedType.LPStruct)] Guid action, ref TrustData actionData);

        /// <summary>
        /// Returns true if the given file has a trusted Authenticode signature.
        /// Optionally verifies the signer publisher name equals the pinned string.
        /// </summary>
        /// <param name="filePath">Path to the file to inspect (e.g. downloaded client installer).</param>
        /// <param name="pinnedPublisher">Optional leaf certificate subject or simple name that the signer must have; empty skips the publisher check.</param>
        /// <param name="failureReason">If verification fails, reason for the failure (FileMissing, NotTrusted, PublisherMismatch).</param>
        /// <param name="detail">Optional detail: error message for NotTrusted, or pinned publisher for PublisherMismatch.</param>
        /// <returns>True if file is trusted, exists, and any publisher pin matches.</returns>
        public static bool IsFileTrusted(string filePath, string pinnedPublisher, out VerifyFailure failureReason, out string detail)
        {
            failureReason = VerifyFailure.None;
            detail = string.Empty;

            // The file must exist before WinVerifyTrust or the certificate read runs, so a missing
            // file reports FileMissing rather than NotTrusted.
            if (string.IsNullOrWhiteSpace(filePath) || !System.IO.File.Exists(filePath))
            {
                failureReason = VerifyFailure.FileMissing;
                return false;
            }

            // The signature is checked before the publisher, because the subject read below does
            // not validate the chain itself.
            if (!IsAuthenticodeTrusted(filePath, out detail))
            {
                failureReason = VerifyFailure.NotTrusted;
                return false;
            }

            if (!string.IsNullOrWhiteSpace(pinnedPublisher))
            {
                if (!SignerSubjectMatchesPublisher(filePath, pinnedPublisher, out detail))
                {
                    failureReason = VerifyFailure.PublisherMismatch;
                    // This overwrites any exception text from the publisher check, so the caller
                    // always gets the pinned value on mismatch.
                    detail = pinnedPublisher;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true if the file has a valid trusted Authenticode signature (any non-zero status returns false).
        /// </summary>
        /// <param name="filePath">Executable path to verify.</param>
        /// <param name="statusCode">Filled with error detail when verification fails.</param>
        /// <returns>True when WinVerifyTrust returns ERROR_SUCCESS.</returns>
        public static bool IsAuthenticodeTrusted(string filePath, out string statusCode)
        {
            statusCode = string.Empty;
            try
            {
                Guid actionId = AuthenticodeActionId;
                TrustFileInfo fileInfo = new TrustFileInfo
                {
                    StructSize = (uint)Marshal.SizeOf(typeof(TrustFileInfo)),
                    FilePath = filePath,
                    FileHandle = IntPtr.Zero,
                    KnownSubject = IntPtr.Zero
                };
                // The file info is copied to unmanaged memory because TrustData holds it only as a
                // pointer, and the finally block frees it after both calls.
                IntPtr fileInfoPtr = Marshal.AllocHGlobal((int)fileInfo.StructSize);
                try
                {
                    Marshal.StructureToPtr(fileInfo, fileInfoPtr, false);

                    TrustData trustData = new TrustData
                    {
                        StructSize = (uint)Marshal.SizeOf(typeof(TrustData)),
                        PolicyCallbackData = IntPtr.Zero,
                        SipClientData = IntPtr.Zero,
                        UiChoice = WtdUiNone,
                        RevocationChecks = WtdRevokeWholeChain,
                        UnionChoice = WtdChoiceFile,
                        FileInfoPointer = fileInfoPtr,
                        StateAction = WtdStateActionVerify,
                        StateData = IntPtr.Zero,
                        UrlReference = IntPtr.Zero,
                        ProvFlags = WtdRevocationCheckChain,
                        UiContext = 0
                    };

                    // A zero result alone means trusted. Any other status, including a revocation
                    // check that cannot complete, counts as failure.
                    int result = WinVerifyTrust(InvalidHandleValue, actionId, ref trustData);
                    // The second call with the close action releases state from the verify call.
                    // It must run before the file info is freed, and its return value is ignored.
                    trustData.StateAction = WtdStateActionClose;
                    WinVerifyTrust(InvalidHandleValue, actionId, ref trustData);
                    if (result != 0)
                    {
                        statusCode = "WinVerifyTrust failed with code " + result;
                        return false;
                    }
                    return true;
                }
                finally
                {
                    Marshal.FreeHGlobal(fileInfoPtr);
                }
            }
            catch (Exception ex)
            {
                statusCode = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Leaf certificate subject or simple name must equal the pinned string (case-insensitive).
        /// </summary>
        /// <param name="filePath">Signed installer path.</param>
        /// <param name="pinnedPublisher">Required leaf subject or simple name.</param>
        /// <param name="error">Empty when match succeeds; otherwise the pinned publisher or the error message.</param>
        /// <returns>True when the signer subject or simple name equals the pin.</returns>
        public static bool SignerSubjectMatchesPublisher(string filePath, string pinnedPublisher, out string error)
        {
            error = string.Empty;
            try
            {
                // CreateFromSignedFile only pulls the signer certificate out of the file without
                // checking trust, so this is safe to rely on only after IsAuthenticodeTrusted
                // passes.
                using X509Certificate signedCert = X509Certificate.CreateFromSignedFile(filePath);
                using X509Certificate2 cert = new X509Certificate2(signedCert);
                string subject = cert.Subject ?? string.Empty;
                string simpleName = cert.GetNameInfo(X509NameType.SimpleName, false);
                // This is a case-insensitive test of the whole subject or the simple name. For
                // example, pin "Foo Bar" matches subject "CN=Foo Bar, O=Foo"; pin "foo" does not.
                if (string.Equals(subject, pinnedPublisher, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(simpleName, pinnedPublisher, StringComparison.OrdinalIgnoreCase))
                    return true;

                // On mismatch the error holds the pinned value; on an exception it holds the
                // exception message.
                error = pinnedPublisher;
                return false;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
    }
}
