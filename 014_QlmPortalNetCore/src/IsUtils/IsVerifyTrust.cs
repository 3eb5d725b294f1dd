/*
 * Checks whether a file carries a valid Authenticode signature by calling WinVerifyTrust through
 * P/Invoke, and optionally whether the signing certificate's subject or simple name equals an
 * expected publisher string. IsFileTrusted chains the checks in order (file exists, signature
 * verifies, publisher matches only when a pin is given), stops at the first failure and reports it
 * as a VerifyFailure plus a detail string. IsAuthenticodeTrusted copies a file-info struct into
 * unmanaged memory, points the trust data at it, makes a verify call followed by a close call on
 * the same data, then frees the memory. IsSecureUpdateUrl is an independent check on a URL's
 * scheme, and the class keeps no state beyond constants.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace IsUtils
{
    /// <summary>
    /// Authenticode 서명 검증.
    ///
    /// wintrust.dll의 WinVerifyTrust WINTRUST_ACTION_GENERIC_VERIFY_V2 호출로
    /// 파일의 서명 만료/게시자 위조 여부를 확인한다. 정책 판단은 호출부에서 하고,
    /// 본 클래스는 "서명이 실제로 유효한가/게시자가 맞는가"라는 원시 판정만 제공한다.
    /// </summary>
    public static class IsVerifyTrust
    {
        // WINTRUST_ACTION_GENERIC_VERIFY_V2 = {00AAC56B-CD44-11d0-8CC2-00C04FC295EE}
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
        /// <summary>
        /// Passed as the window handle to WinVerifyTrust; together with WTD_UI_NONE this keeps the
        /// check free of any user prompt.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1); // INVALID_HANDLE_VALUE 캐스트

        // WinVerifyTrust 반환: 0 = 정상. 그 외는 HRESULT.
        [DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int WinVerifyTrust(IntPtr hwnd, Guid pgActionID, ref WinTrustData pWinTrustData);

        /// <summary>
        /// Field values for WinTrustData taken from WinTrust.h: no UI, revocation checked across
        /// the whole chain, a file as the subject, and the verify/close state actions that must be
        /// used as a pair.
        /// </summary>
        private const uint WTD_UI_NONE = 2;
        private const uint WTD_REVOKE_WHOLECHAIN = 1;
        private const uint WTD_CHOICE_FILE = 1;
        private const uint WTD_STATEACTION_VERIFY = 1;
        private const uint WTD_STATEACTION_CLOSE = 2;
        private const uint WTD_REVOCATION_CHECK_CHAIN = 0x40;

        /// <summary>
        /// Reported through IsFileTrusted's out parameter; None is left only when that method
        /// returns true.
        /// </summary>
        public enum VerifyFailure
        {
            None = 0,            // 유효
            FileMissing,         // 파일 없음
            NotTrusted,          // 신뢰 불가(서명 만료/위조/미서명 등)
            PublisherMismatch    // 게시자 불일치
        }

        /// <summary>다운로드 URL이 HTTPS인지 판정한다.</summary>
        public static bool IsSecureUpdateUrl(string url)
        {
            // Null, empty or whitespace-only input is never treated as secure.
            if (string.IsNullOrWhiteSpace(url)) return false;
            try
            {
                // A relative or malformed string makes the Uri constructor throw, which the catch
                // turns into false; for example "update.exe" yields false.
                var uri = new Uri(url);
                // Absolute local paths such as "C:\dir\setup.exe" parse as file URIs and pass
                // here, leaving the file to the signature check.
                if (uri.IsFile) return true; // 로컬 경로는 서명으로 커버한다.
                return string.Equals(uri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase);
            }
            catch { return false; }
        }

        /// <summary>
        /// Authenticode 파일 서명 판정.
        /// pinnedPublisher가 있으면 서명 주체 또는 단순 이름이 해당 문자열과 같아야 유효로 본다.
        /// </summary>
        public static bool IsFileTrusted(string filePath, string pinnedPublisher, out VerifyFailure failureReason, out string detail)
        {
            // Both out values are set up front so every return path leaves them defined; on
            // success detail stays empty.
            failureReason = VerifyFailure.None;
            detail = "";

            // A missing file returns FileMissing with an empty detail, before any native call is
            // made.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                failureReason = VerifyFailure.FileMissing;
                return false;
            }

            // On failure detail holds either the hex status from WinVerifyTrust or an exception
            // message.
            if (!IsAuthenticodeTrusted(filePath, out detail))
            {
                failureReason = VerifyFailure.NotTrusted;
                return false;
            }

            // 게시자 기대값이 설정돼 있으면 서명 주체 또는 단순 이름이 그 문자열과 같은지 확인한다.
            if (!string.IsNullOrEmpty(pinnedPublisher)
                && !SignerSubjectMatchesPublisher(filePath, pinnedPublisher, out detail))
            {
                failureReason = VerifyFailure.PublisherMismatch;
                // The matcher's own error text, including any exception message, is replaced by
                // the pinned publisher, so the caller sees the expected value rather than the
                // cause.
                detail = pinnedPublisher;
                return false;
            }

            return true;
        }

        /// <summary>WinVerifyTrust로 Authenticode 서명을 검증한다. 실패 시 상태 코드를 반환한다.</summary>
        public static bool IsAuthenticodeTrusted(string filePath, out string statusCode)
        {
            statusCode = "";

            try
            {
                var guid = WINTRUST_ACTION_GENERIC_VERIFY_V2;

                WinTrustFileInfo fileInfo = new WinTrustFileInfo();
                fileInfo.FilePath     = filePath;
                fileInfo.FileHandle   = IntPtr.Zero;
                fileInfo.KnownSubject = IntPtr.Zero;
                // WINTRUST_FILE_INFO must carry its own marshaled size in cbStruct.
                fileInfo.Size         = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));

                // WinTrustData.FileInfo is a raw pointer, so the struct is marshaled into
                // unmanaged memory that the finally block releases on every path.
                IntPtr pFileDataMem = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrustFileInfo)));
                try
                {
                    Marshal.StructureToPtr(fileInfo, pFileDataMem, false);

                    WinTrustData wintrustData = new WinTrustData();
                    wintrustData.Size                  = (uint)Marshal.SizeOf(typeof(WinTrustData));
                    wintrustData.PolicyCallbackData    = IntPtr.Zero;
                    wintrustData.SipClientData         = IntPtr.Zero;
                    wintrustData.FileInfo              = pFileDataMem;
                    // Tells WinVerifyTrust that FileInfo points to a WINTRUST_FILE_INFO rather
                    // than a catalog, blob or other union member.
                    wintrustData.UnionChoice           = WTD_CHOICE_FILE;
                    wintrustData.UIChoice              = WTD_UI_NONE;
                    wintrustData.RevocationChecks      = WTD_REVOKE_WHOLECHAIN;
                    wintrustData.StateAction           = WTD_STATEACTION_VERIFY;
                    wintrustData.StateData             = IntPtr.Zero;
                    wintrustData.UrlReference          = IntPtr.Zero;
                    wintrustData.ProviderFlags         = WTD_REVOCATION_CHECK_CHAIN;
                    wintrustData.UIContext             = 0;

                    // Zero means the signature and chain verified; any other value is an HRESULT
                    // describing the failure.
                    int rtn = WinVerifyTrust(INVALID_HANDLE_VALUE, guid, ref wintrustData);

                    // The close call releases the state data the verify call stored in StateData;
                    // it runs before either return, and its own result is ignored.
                    wintrustData.StateAction = WTD_STATEACTION_CLOSE;
                    WinVerifyTrust(INVALID_HANDLE_VALUE, guid, ref wintrustData);

                    if (rtn == 0)
                    {
                        return true;
                    }

                    // The HRESULT is printed as eight hex digits of its two's-complement value,
                    // for example rtn = -1 gives "Not Trusted : 0xFFFFFFFF".
                    statusCode = "Not Trusted : 0x" + rtn.ToString("X8");
                    return false;
                }
                finally
                {
                    Marshal.FreeHGlobal(pFileDataMem);
                }
            }
            catch (Exception ex)
            {
                // Marshaling or loading failures, such as wintrust.dll not being available, end
                // here with the exception message as the status.
                statusCode = ex.Message;
                return false;
            }
        }

        /// <summary>서명된 파일에서 서명 주체를 읽어 기대 게시자 문자열과의 일치 여부를 판정한다.</summary>
        public static bool SignerSubjectMatchesPublisher(string filePath, string pinnedPublisher, out string error)
        {
            error = "";

            try
            {
                // Reads the signer certificate from the file's Authenticode signature; an unsigned
                // file makes this throw, which the catch reports as a mismatch with the exception
                // message.
                using var signedCert = X509Certificate.CreateFromSignedFile(filePath);
                // The X509Certificate2 wrapper is needed for GetNameInfo; both objects are
                // disposed when the method leaves.
                using var cert = new X509Certificate2(signedCert);

                string subject = cert.Subject;
                // Subject is the full distinguished name such as "CN=Foo, O=Foo", while the simple
                // name is usually just the CN value such as "Foo", so either form of pin can
                // match.
                string simpleName = cert.GetNameInfo(X509NameType.SimpleName, false);
                // This is a case-insensitive test of the whole subject or the simple name, so a
                // pin of "abc" does not match "CN=XABCY".
                if (string.Equals(subject, pinnedPublisher, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(simpleName, pinnedPublisher, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                // On a mismatch the error carries the expected publisher, not the subject that was
                // found.
                error = pinnedPublisher;
                return false;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        // ==============================================================
        // WinVerifyTrust P/Invoke
        // ==============================================================

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WinTrustFileInfo
        {
            /// <summary>
            /// Field order and types must match WINTRUST_FILE_INFO, since sequential layout maps
            /// them one to one in declaration order.
            /// </summary>
            public uint   Size;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string FilePath;
            /// <summary>
            /// Left zero so WinVerifyTrust opens the file by the path itself.
            /// </summary>
            public IntPtr FileHandle;
            public IntPtr KnownSubject;
        }

        // WINTRUST_DATA (WinTrust.h).
        [StructLayout(LayoutKind.Sequential)]
        private struct WinTrustData
        {
            /// <summary>
            /// Layout must match WINTRUST_DATA field by field; Size is filled with the marshaled
            /// size of this struct.
            /// </summary>
            public uint   Size;
            public IntPtr PolicyCallbackData;
            public IntPtr SipClientData;
            public uint   UIChoice;
            public uint   RevocationChecks;
            public uint   UnionChoice;
            public IntPtr FileInfo;          // union { pFile | pCatalog | pBlob | pApp }
            public uint   StateAction;
            /// <summary>
            /// Set by the verify call and consumed by the close call, which is why the same struct
            /// instance is reused between the two calls.
            /// </summary>
            public IntPtr StateData;
            public IntPtr UrlReference;
            public uint   ProviderFlags;
            public uint   UIContext;
        }
    }
}
