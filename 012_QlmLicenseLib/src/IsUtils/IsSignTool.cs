/*
 * Signs a file through the native signing API in Mssign32.dll and, when a timestamp URL is given,
 * timestamps it afterwards. Each public method builds four blocks in unmanaged HGLOBAL memory
 * (file subject, signer certificate, signature info and key provider), passes them to a native
 * signing call, reuses the file subject block for the timestamp call, and frees every block it
 * allocated in a finally clause. SignWithCert loads the certificate from a password-protected file
 * and reports failure through its return value and message. SignWithThumbprint finds the
 * certificate by thumbprint in the certificate stores and lets exceptions propagate. The private
 * structs mirror native layouts field by field, and their nested unions overlay pointer fields at
 * offset zero.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace IsUtils
{
    /// <summary>
    /// Holds no state, so calls share nothing; every call allocates and releases its own unmanaged
    /// blocks.
    /// </summary>
    public static class IsSignTool
    {
        /// <summary>
        /// Called only by the four-pointer signing wrapper, which the thumbprint path uses; its int
        /// result is treated as an HRESULT.
        /// </summary>
        [DllImport("Mssign32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SignerSign(
                IntPtr pSignerParams,
                IntPtr pSubjectCertContext,
                IntPtr pSignerCert,
                IntPtr psSignerCertStore,
                string pwszHttpTimeStamp,
                IntPtr pContext,
                IntPtr psRequest);

        /// <summary>
        /// Called only by the flag-taking signing wrapper, which the certificate-file path uses;
        /// the signer context comes back by reference.
        /// </summary>
        [DllImport("Mssign32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SignerSignEx(
            uint dwFlags,
            IntPtr pSignerSubjectInfo,
            IntPtr pSignerCertStoreInfo,
            IntPtr pSignerSpcIndirectDataContentInfo,
            IntPtr pSignerAdditionalStoreInfo,
            string pwszHttpTimeStamp,
            IntPtr pSignerProviderInfo,
            IntPtr psProgress,
            out SignerContext ppSignerContext);

        /// <summary>
        /// Called only by the two-argument timestamp wrapper on the thumbprint path.
        /// </summary>
        [DllImport("Mssign32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SignerTimeStamp(IntPtr pSubject, string psURL, IntPtr psRequest, IntPtr pCtx);

        /// <summary>
        /// Called only by the flag-taking timestamp wrapper on the certificate-file path.
        /// </summary>
        [DllImport("Mssign32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SignerTimeStampEx(
            uint dwFlags,
            IntPtr pSubjectInfo,
            string psTimestampURL,
            IntPtr pSignerProviderInfo,
            IntPtr psProgress,
            out SignerContext ppSignerContext);

        /// <summary>
        /// Creates a native certificate context from encoded certificate bytes; each context
        /// created here must later be passed to CertFreeCertificateContext, which
        /// FreeCertSubjectInfo does.
        /// </summary>
        [DllImport("Crypt32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern IntPtr CertCreateCertificateContext(int dwMsgAndCertEncodingType, byte[] pbCertEncoded, int cbCertEncoded);

        [DllImport("Crypt32.dll", SetLastError = true)]
        private static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        /// <summary>
        /// Returns true only when loading, signing and any requested timestamp all finish without
        /// throwing; otherwise returns false and leaves a message in the out parameter.
        /// </summary>
        public static bool SignWithCert(string appPath, string certPath, string certPassword, string timestampUrl, out string exception)
        {
            // All four pointers start at zero so the finally block frees only what was actually
            // built; if GetAppCertPtr throws, for example, the last two stay zero and are skipped.
            IntPtr psSigner = IntPtr.Zero;
            IntPtr psSignerCertStoreInfo = IntPtr.Zero;
            IntPtr psSignerSpcIndirectDataContentInfo = IntPtr.Zero;
            IntPtr psSignerProviderInfo = IntPtr.Zero;
            // Filled by the signing call and overwritten by the timestamp call; neither value is
            // read afterwards.
            SignerContext ppSignerContext;
            bool signResult = false;

            // Stays empty on success, so callers can read the message without a null check.
            exception = string.Empty;

            // The blocks copy the certificate bytes and key-container strings into their own
            // memory, so disposing the certificate at the end of the try still leaves them valid
            // for the finally block.
            try
            {
                using X509Certificate2 cert = new X509Certificate2(certPath, certPassword);

                psSigner = GetSignerCertPtr(cert);
                psSignerCertStoreInfo = GetAppCertPtr(appPath);
                psSignerSpcIndirectDataContentInfo = GetSignerSPCIndirectDataContentInfoPtr();
                // Zero when the certificate has no CSP private key; the native call then receives
                // a null provider block.
                psSignerProviderInfo = GetSignerSigningCertSHA1HashDataUsingSHA256Ptr(cert);

                // Arguments go in this order: flags, the file subject block, the certificate
                // block, the signature info and the provider block. A nonzero result throws inside
                // the wrapper and lands in one of the catch blocks.
                SafeSignerSignEx(
                    0,
                    psSignerCertStoreInfo,
                    psSigner,
                    psSignerSpcIndirectDataContentInfo,
                    psSignerProviderInfo,
                    out ppSignerContext);

                // Runs only after signing succeeded and reuses the same file subject block; a
                // null, empty or all-blank URL skips timestamping.
                if (!string.IsNullOrWhiteSpace(timestampUrl))
                {
                    SafeTimeStamp(
                        0,
                        psSignerCertStoreInfo,
                        timestampUrl,
                        out ppSignerContext);
                }

                // Reached only when neither native call threw.
                signResult = true;
            }
            catch (CryptographicException ex)
            {
                // This exception type also comes from loading the certificate file; two HResult
                // codes pick specific resource messages, and any other code is wrapped with its
                // own message.
                switch (ex.HResult)
                {
                    case -2147024810:
                        exception = Resources.CertImportErrorPass;
                        break;
                    case -2146885623:
                        // This message names the certificate path the caller passed.
                        exception = Resources.CertImportErrorFormat(certPath);
                        break;
                    default:
                        exception = Resources.CertImportErrorOther(ex.Message);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as a timestamp error or an exception built from a
                // signing HRESULT, keeps its raw message.
                exception = ex.Message;
            }
            finally
            {
                // Each block first goes through DestroyStructure and then through the helper
                // paired with its builder, which reads the struct back to find and free the nested
                // allocations.
                if (psSigner != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(psSigner, typeof(CertSubjectInfo));
                    // Besides the memory, this also releases the native certificate context
                    // created while the block was built.
                    FreeCertSubjectInfo(psSigner);
                }

                if (psSignerCertStoreInfo != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(psSignerCertStoreInfo, typeof(FileSubjectInfo));
                    FreeFileSubjectInfo(psSignerCertStoreInfo);
                }

                if (psSignerSpcIndirectDataContentInfo != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(psSignerSpcIndirectDataContentInfo, typeof(SignatureInfo));
                    // The signature info block has no nested allocations, so a single FreeHGlobal
                    // releases it.
                    Marshal.FreeHGlobal(psSignerSpcIndirectDataContentInfo);
                }

                if (psSignerProviderInfo != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(psSignerProviderInfo, typeof(SignerCert));
                    FreeSignerCert(psSignerProviderInfo);
                }
            }

            return signResult;
        }

        /// <summary>
        /// Thumbprint variant of SignWithCert. It returns nothing: every exception reaches the
        /// caller, so a return means the file was signed.
        /// </summary>
        public static void SignWithThumbprint(string appPath, string thumbprint, string timestampUrl)
        {
            // Zero-initialised for the same reason as in SignWithCert: only blocks that were built
            // get freed.
            IntPtr psSigner = IntPtr.Zero;
            IntPtr psSignerCertStoreInfo = IntPtr.Zero;
            IntPtr psSignerSpcIndirectDataContentInfo = IntPtr.Zero;
            // Built from the store certificate's private key, or zero when it has none.
            IntPtr psSignerProviderInfo = IntPtr.Zero;

            try
            {
                // The thumbprint is looked up here and again for the provider block, and each
                // lookup searches the stores separately.
                psSigner = GetSignerCertPtr(thumbprint);
                psSignerCertStoreInfo = GetAppCertPtr(appPath);
                psSignerSpcIndirectDataContentInfo = GetSignerSPCIndirectDataContentInfoPtr();
                psSignerProviderInfo = GetSignerSigningCertSHA1HashDataUsingSHA256Ptr(GetPendingCertificatesPtr(thumbprint));

                // Uses the native call without flags or an out context; the block order matches
                // the certificate-file path.
                SafeSignerSignEx(
                    psSignerCertStoreInfo,
                    psSigner,
                    psSignerSpcIndirectDataContentInfo,
                    psSignerProviderInfo);

                // As in the other path, a blank URL skips timestamping and the file subject block
                // is reused.
                if (!string.IsNullOrWhiteSpace(timestampUrl))
                {
                    SafeTimeStamp(psSignerCertStoreInfo, timestampUrl);
                }
            }
            catch (CryptographicException)
            {
                // Both handlers rethrow the original exception unchanged, and the finally block
                // still runs before it leaves.
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Same release order as SignWithCert.
                if (psSigner != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(psSigner, typeof(CertSubjectInfo));
                    FreeCertSubjectInfo(psSigner);
                }

                if (psSignerCertStoreInfo != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(psSignerCertStoreInfo, typeof(FileSubjectInfo));
                    FreeFileSubjectInfo(psSignerCertStoreInfo);
                }

                if (psSignerSpcIndirectDataContentInfo != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(psSignerSpcIndirectDataContentInfo, typeof(SignatureInfo));
                    Marshal.FreeHGlobal(psSignerSpcIndirectDataContentInfo);
                }

                if (psSignerProviderInfo != IntPtr.Zero)
                {
                    FreeSignerCert(psSignerProviderInfo);
                }
            }
        }

        /// <summary>
        /// Builds the file subject block from four HGLOBAL allocations (index, file name string,
        /// file info and outer struct); FreeFileSubjectInfo releases them all.
        /// </summary>
        private static IntPtr GetAppCertPtr(string path)
        {
            FileSubjectInfo subjectInfo = new FileSubjectInfo();
            FileInfo2 signerFileInfo = new FileInfo2();
            IntPtr fileNamePtr;
            IntPtr ptr;

            subjectInfo.Size = (uint)Marshal.SizeOf(typeof(FileSubjectInfo));
            // The index is a separately allocated uint holding zero, and the struct stores only
            // its pointer.
            subjectInfo.Index = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)));
            Marshal.WriteInt32(subjectInfo.Index, 0);
            // SubjectChoice is set to 1, and the union below carries FileInfoPtr.
            subjectInfo.SubjectChoice = 1u;

            fileNamePtr = Marshal.StringToHGlobalUni(path);

            signerFileInfo.Size = (uint)Marshal.SizeOf(typeof(FileInfo2));
            signerFileInfo.FileName = fileNamePtr;
            // A zero handle leaves the file name as the only way the file is identified.
            signerFileInfo.FileHandle = IntPtr.Zero;

            subjectInfo.Union = new FileSubjectInfo.FileUnion() { FileInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FileInfo2))) };
            // fDeleteOld is false because the memory was just allocated and holds no earlier
            // structure to release.
            Marshal.StructureToPtr(signerFileInfo, subjectInfo.Union.FileInfoPtr, false);

            ptr = Marshal.AllocHGlobal(Marshal.SizeOf(subjectInfo));
            Marshal.StructureToPtr(subjectInfo, ptr, false);

            return ptr;
        }

        /// <summary>
        /// Searches CurrentUser My, LocalMachine My, CurrentUser TrustedPublisher and LocalMachine
        /// TrustedPublisher in that order and returns the first match. Every failure, including the
        /// not-found exception thrown below and a null thumbprint, is caught and rewrapped through
        /// CertFindError.
        /// </summary>
        private static X509Certificate2 GetPendingCertificatesPtr(string signingCertificateThumbprint)
        {
            X509Store[] stores = new X509Store[]
            {
                new X509Store(StoreName.My, StoreLocation.CurrentUser),
                new X509Store(StoreName.My, StoreLocation.LocalMachine),
                new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser),
                new X509Store(StoreName.TrustedPublisher, StoreLocation.LocalMachine),
            };

            int storePos = 0;
            X509Store store;

            try
            {
                // Spaces are removed, so a thumbprint written as "AB CD EF" is searched as
                // "ABCDEF".
                string certificate = signingCertificateThumbprint.Replace(" ", string.Empty).Trim();

                // The store list is non-empty, so the do-while always searches at least one store.
                do
                {
                    store = stores[storePos];
                    
                    store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadOnly);

                    // With validOnly false, a certificate matches by thumbprint even if it does
                    // not pass validation.
                    X509Certificate2Collection executingCert = store.Certificates.Find(
                        X509FindType.FindByThumbprint,
                        certificate,
                        false);

                    store.Close();

                    if (executingCert.Count > 0)
                    {
                        return executingCert[0];
                    }
                    else
                    {
                        storePos++;
                    }

                }
                while (storePos < stores.Length);

                throw new Exception(Resources.CertFindNoneValid(signingCertificateThumbprint));
            }
            catch (Exception ex)
            {
                throw new Exception(Resources.CertFindError(ex.Message));
            }
        }

        /// <summary>
        /// Builds the certificate block, an outer struct whose union points to a store-info struct
        /// holding a native certificate context made from RawData. FreeCertSubjectInfo releases the
        /// context and both allocations.
        /// </summary>
        private static IntPtr GetSignerCertPtr(X509Certificate2 cert)
        {
            CertSubjectInfo signerCert = new CertSubjectInfo();
            CertStoreInfo signerCertStoreInfo = new CertStoreInfo();
            IntPtr certContextPtr;
            IntPtr certHandle;

            signerCert.Size = (uint)Marshal.SizeOf(typeof(CertSubjectInfo));
            // SubjectChoice is set to 2, and the union carries CertStoreInfoPtr.
            signerCert.SubjectChoice = 2u;
            // The union memory is allocated first and filled once the store info is complete.
            signerCert.Union = new CertSubjectInfo.SubjectUnion() { CertStoreInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CertStoreInfo))) };
            signerCert.Index = IntPtr.Zero;

            certContextPtr = CertCreateCertificateContext(65537, cert.RawData, cert.RawData.Length);

            signerCertStoreInfo.Size = (uint)Marshal.SizeOf(typeof(CertStoreInfo));
            signerCertStoreInfo.SigningCertPtr = certContextPtr;
            signerCertStoreInfo.CertPolicy = 2u;
            // No additional certificate store is passed along with the signing certificate.
            signerCertStoreInfo.CertStore = IntPtr.Zero;
            Marshal.StructureToPtr(signerCertStoreInfo, signerCert.Union.CertStoreInfoPtr, false);

            certHandle = Marshal.AllocHGlobal(Marshal.SizeOf(signerCert));
            Marshal.StructureToPtr(signerCert, certHandle, false);

            return certHandle;
        }

        /// <summary>
        /// Same block as the overload above, except that the certificate comes from the store
        /// search; a failed lookup propagates as the rewrapped exception.
        /// </summary>
        private static IntPtr GetSignerCertPtr(string thumbprint)
        {
            CertSubjectInfo signerCert = new CertSubjectInfo();
            CertStoreInfo signerCertStoreInfo = new CertStoreInfo();
            X509Certificate2 cert;
            IntPtr certContextPtr;
            IntPtr certHandle;

            signerCert.Size = (uint)Marshal.SizeOf(typeof(CertSubjectInfo));
            signerCert.SubjectChoice = 2u;
            signerCert.Union = new CertSubjectInfo.SubjectUnion() { CertStoreInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CertStoreInfo))) };
            signerCert.Index = IntPtr.Zero;

            cert = GetPendingCertificatesPtr(thumbprint);
            certContextPtr = CertCreateCertificateContext(65537, cert.RawData, cert.RawData.Length);

            signerCertStoreInfo.Size = (uint)Marshal.SizeOf(typeof(CertStoreInfo));
            signerCertStoreInfo.SigningCertPtr = certContextPtr;
            signerCertStoreInfo.CertPolicy = 2u;
            signerCertStoreInfo.CertStore = IntPtr.Zero;
            Marshal.StructureToPtr(signerCertStoreInfo, signerCert.Union.CertStoreInfoPtr, false);

            certHandle = Marshal.AllocHGlobal(Marshal.SizeOf(signerCert));
            Marshal.StructureToPtr(signerCert, certHandle, false);

            return certHandle;
        }

        /// <summary>
        /// Builds the signature info block with the hash algorithm id, AttrChoice zero and all
        /// three attribute pointers null; it has no nested allocations.
        /// </summary>
        private static IntPtr GetSignerSPCIndirectDataContentInfoPtr()
        {
            SignatureInfo signatureInfo = new SignatureInfo();

            signatureInfo.Size = (uint)Marshal.SizeOf(typeof(SignatureInfo));
            signatureInfo.HashAlgId = 32772u;
            signatureInfo.AttrChoice = 0u;
            signatureInfo.AuthCodePtr = IntPtr.Zero;
            signatureInfo.AuthenticatedPtr = IntPtr.Zero;
            signatureInfo.UnauthenticatedPtr = IntPtr.Zero;
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(signatureInfo));
            Marshal.StructureToPtr(signatureInfo, ptr, false);

            return ptr;
        }

        /// <summary>
        /// Builds the key provider block from the certificate's CSP key information. It returns
        /// zero for a null certificate, a certificate without a private key, or a key that is not
        /// CSP-based.
        /// </summary>
        private static IntPtr GetSignerSigningCertSHA1HashDataUsingSHA256Ptr(X509Certificate2 cert)
        {
            if (cert == null || !cert.HasPrivateKey)
            {
                return IntPtr.Zero;
            }

            // A private key that does not implement ICspAsymmetricAlgorithm (a CNG key) is null
            // here, so signing receives no provider block for it either.
            ICspAsymmetricAlgorithm privateKey = cert.PrivateKey as ICspAsymmetricAlgorithm;
            if (privateKey == null)
            {
                return IntPtr.Zero;
            }

            SignerCert signerCert = new SignerCert();

            signerCert.Size = (uint)Marshal.SizeOf(typeof(SignerCert));
            // The provider name and key container name are copied into HGLOBAL strings, which
            // FreeSignerCert later releases.
            signerCert.KeyContainerPtr = Marshal.StringToHGlobalUni(privateKey.CspKeyContainerInfo.ProviderName);
            signerCert.KeyFlags = (uint)privateKey.CspKeyContainerInfo.ProviderType;
            // CertChoice is set to 2, and the union carries the key container name through
            // CertPtr.
            signerCert.CertChoice = 2u;
            signerCert.Union = new SignerCert.CertUnion()
            {
                CertPtr = Marshal.StringToHGlobalUni(privateKey.CspKeyContainerInfo.KeyContainerName)
            };

            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(signerCert));
            Marshal.StructureToPtr(signerCert, ptr, false);

            return ptr;
        }

        /// <summary>
        /// Both structs are copied out before anything is freed, so each of the four allocations
        /// from GetAppCertPtr is released exactly once.
        /// </summary>
        private static void FreeFileSubjectInfo(IntPtr ptr)
        {
            FileSubjectInfo info = (FileSubjectInfo)Marshal.PtrToStructure(ptr, typeof(FileSubjectInfo));
            FileInfo2 file = (FileInfo2)Marshal.PtrToStructure(info.Union.FileInfoPtr, typeof(FileInfo2));
            Marshal.FreeHGlobal(file.FileName);
            Marshal.FreeHGlobal(info.Union.FileInfoPtr);
            Marshal.FreeHGlobal(info.Index);
            Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// Reads the store info back to get the native context, releases it, and then frees the two
        /// HGLOBAL blocks.
        /// </summary>
        private static void FreeCertSubjectInfo(IntPtr ptr)
        {
            CertSubjectInfo info = (CertSubjectInfo)Marshal.PtrToStructure(ptr, typeof(CertSubjectInfo));
            CertStoreInfo store = (CertStoreInfo)Marshal.PtrToStructure(info.Union.CertStoreInfoPtr, typeof(CertStoreInfo));
            CertFreeCertificateContext(store.SigningCertPtr);
            Marshal.FreeHGlobal(info.Union.CertStoreInfoPtr);
            Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// Frees the two strings and the outer block allocated by the provider builder.
        /// </summary>
        private static void FreeSignerCert(IntPtr ptr)
        {
            SignerCert info = (SignerCert)Marshal.PtrToStructure(ptr, typeof(SignerCert));
            Marshal.FreeHGlobal(info.KeyContainerPtr);
            Marshal.FreeHGlobal(info.Union.CertPtr);
            Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// Passes a null timestamp URL and zero pointers for the rest, so timestamping is left to a
        /// separate call.
        /// </summary>
        private static void SafeSignerSignEx(IntPtr psSigner, IntPtr psSignerCertStoreInfo, IntPtr psSignerSpcIndirectDataContentInfo, IntPtr psSignerSigningCertSHA1HashDataUsingSHA256)
        {
            int _ret = SignerSign(
                psSigner,
                psSignerCertStoreInfo,
                psSignerSpcIndirectDataContentInfo,
                psSignerSigningCertSHA1HashDataUsingSHA256,
                null,
                IntPtr.Zero,
                IntPtr.Zero);

            if (_ret != 0)
            {
                // The native call returns an HRESULT, and the exception is built from it.
                Marshal.ThrowExceptionForHR(_ret);
            }
        }

        /// <summary>
        /// Same as the overload above, but it also forwards the flags and returns the signer
        /// context.
        /// </summary>
        private static void SafeSignerSignEx(uint dwFlags, IntPtr psSigner, IntPtr psSignerCertStoreInfo, IntPtr psSignerSpcIndirectDataContentInfo, IntPtr psSignerSigningCertSHA1HashDataUsingSHA256, out SignerContext signContext)
        {
            int _ret = SignerSignEx(dwFlags,
                psSigner,
                psSignerCertStoreInfo,
                psSignerSpcIndirectDataContentInfo,
                psSignerSigningCertSHA1HashDataUsingSHA256,
                null,
                IntPtr.Zero,
                IntPtr.Zero,
                out signContext);

            if (_ret != 0)
            {
                Marshal.ThrowExceptionForHR(_ret);
            }
        }

        /// <summary>
        /// Any nonzero result becomes a plain Exception built from the URL, and the native code is
        /// not kept.
        /// </summary>
        private static void SafeTimeStamp(IntPtr psSigner, string timestampUrl)
        {
            int _ret = SignerTimeStamp(psSigner, timestampUrl, IntPtr.Zero, IntPtr.Zero);
            if (_ret != 0)
            {
                throw new Exception(Resources.TimestampError(timestampUrl));
            }
        }

        /// <summary>
        /// Same as the overload above, but it forwards the flags and returns the signer context.
        /// </summary>
        private static void SafeTimeStamp(uint dwFlags, IntPtr psSigner, string timestampUrl, out SignerContext signContext)
        {
            int _ret = SignerTimeStampEx(dwFlags, psSigner, timestampUrl, IntPtr.Zero, IntPtr.Zero, out signContext);
            if (_ret != 0)
            {
                throw new Exception(Resources.TimestampExError(timestampUrl));
            }
        }

        /// <summary>
        /// Fields are laid out in declaration order, so reordering them would change what the
        /// native code reads; Size is filled from Marshal.SizeOf by the builder.
        /// </summary>
        private struct FileSubjectInfo
        {
            public uint Size;
            public IntPtr Index;
            public uint SubjectChoice;
            public FileUnion Union;

            [StructLayout(LayoutKind.Explicit)]
            internal struct FileUnion
            {
                /// <summary>
                /// Both union members share offset zero, so they hold the same pointer; the code
                /// writes only FileInfoPtr.
                /// </summary>
                [FieldOffset(0)]
                public IntPtr FileInfoPtr;
                [FieldOffset(0)]
                public IntPtr RawPtr;
            }
        }

        /// <summary>
        /// Index comes after the union here, unlike in FileSubjectInfo, so each struct keeps its
        /// own field order.
        /// </summary>
        private struct CertSubjectInfo
        {
            public uint Size;
            public uint SubjectChoice;
            public SubjectUnion Union;
            public IntPtr Index;

            [StructLayout(LayoutKind.Explicit)]
            internal struct SubjectUnion
            {
                /// <summary>
                /// All three members overlay one pointer at offset zero; only CertStoreInfoPtr is
                /// written.
                /// </summary>
                [FieldOffset(0)]
                public IntPtr BlobPtr;
                [FieldOffset(0)]
                public IntPtr CertStoreInfoPtr;
                [FieldOffset(0)]
                public IntPtr SignerCertPtr;
            }
        }

        /// <summary>
        /// Its size is taken from Marshal.SizeOf, so added fields change the size the native call
        /// sees.
        /// </summary>
        private struct SignatureInfo
        {
            public uint Size;
            public uint HashAlgId;
            public uint AttrChoice;
            public IntPtr AuthCodePtr;
            public IntPtr AuthenticatedPtr;
            public IntPtr UnauthenticatedPtr;
        }

        private struct FileInfo2
        {
            public uint Size;
            public IntPtr FileName;
            public IntPtr FileHandle;
        }

        /// <summary>
        /// SigningCertPtr holds a context from CertCreateCertificateContext, owned by the
        /// certificate block until it is freed.
        /// </summary>
        private struct CertStoreInfo
        {
            public uint Size;
            public IntPtr SigningCertPtr;
            public uint CertPolicy;
            public IntPtr CertStore;
        }

        /// <summary>
        /// Filled by the native signing and timestamp calls and not read in the shown code.
        /// </summary>
        internal struct SignerContext
        {
            public uint Size;
            public uint BlobSize;
            public IntPtr BlobPtr;
        }

        private struct SignerCert
        {
            public uint Size;
            public IntPtr KeyContainerPtr;
            public uint KeyFlags;
            /// <summary>
            /// Never assigned, so it stays zero.
            /// </summary>
            public uint Reserved;
            public uint CertChoice;
            public CertUnion Union;

            [StructLayout(LayoutKind.Explicit)]
            internal struct CertUnion
            {
                /// <summary>
                /// StoreNamePtr and CertPtr share offset zero; the builder writes CertPtr, and
                /// FreeSignerCert frees it.
                /// </summary>
                [FieldOffset(0)]
                public IntPtr StoreNamePtr;
                [FieldOffset(0)]
                public IntPtr CertPtr;
            }
        }
    }
}
