/*
 * Signs a file with Authenticode through the native mssign32 signer functions, then optionally
 * timestamps it. Each public entry point builds nested unmanaged structures in HGlobal memory and
 * passes their pointers to the native call: a subject naming the file, a certificate descriptor
 * wrapping a certificate context, signing parameters and, on the file-certificate path, provider
 * details. Signing must run before timestamping, and the structures must outlive both native
 * calls. Each Prepare helper has a matching Free helper that reads the structure back to find and
 * release the nested blocks it allocated, and the callers run these in finally clauses.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace IsUtils
{
    /// <summary>
    /// Holds no fields, so every call allocates and frees its own unmanaged memory and calls share
    /// no state.
    /// </summary>
    public static class IsSignTool
    {
        /// <summary>
        /// Returns an HRESULT where zero is success; SignFile passes a null file name, so the file
        /// to sign comes only from the subject structure.
        /// </summary>
        [DllImport("Mssign32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SignerSign(
            IntPtr pSubjectInfo,
            IntPtr pSigningCert,
            IntPtr pSignerParams,
            IntPtr pReserved,
            string pwszFileName,
            IntPtr pDrInfo,
            IntPtr pPvData);

        /// <summary>
        /// Like SignerSign but takes flags and fills a SignerOutput whose context the caller later
        /// releases through FreeSignerOutput.
        /// </summary>
        [DllImport("Mssign32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SignerSignEx(
            uint flags,
            IntPtr pSubjectInfo,
            IntPtr pSigningCert,
            IntPtr pSignerParams,
            IntPtr pReserved,
            string pwszFileName,
            IntPtr pDrInfo,
            IntPtr pPvData,
            out SignerOutput result);

        /// <summary>
        /// Returns zero on success; TimeStampFile turns any other value into an exception.
        /// </summary>
        [DllImport("Mssign32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SignerTimeStamp(
            IntPtr pSubjectInfo,
            string pszTimestampURL,
            IntPtr pReserved,
            IntPtr pvReserved);

        [DllImport("Mssign32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SignerTimeStampEx(
            uint flags,
            IntPtr pSubjectInfo,
            string pszTimestampURL,
            IntPtr pReserved,
            IntPtr pvReserved,
            out SignerOutput result);

        /// <summary>
        /// Builds a new native certificate context from encoded bytes; FreeCertStruct releases it
        /// with CertFreeCertificateContext.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr CertCreateCertificateContext(
            int dwCertEncodingType,
            byte[] pbCertEncoded,
            int cbCertEncoded);

        /// <summary>
        /// Adds a reference to an existing context, so the later free in FreeCertStruct balances
        /// this reference and not the one held by the X509Certificate2.
        /// </summary>
        [DllImport("Crypt32.dll", SetLastError = true)]
        static extern IntPtr CertDuplicateCertificateContext(IntPtr pCertContext);

        [DllImport("Mssign32.dll", SetLastError = true)]
        static extern int SignerFreeSignerContext(IntPtr pSignerContext);

        [DllImport("Crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        /// <summary>
        /// SubjectIndex points at its own 4-byte block holding zero, and Subject points at a
        /// SignerBlobInfo block; FreeFileStruct frees both.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SubjectInfo
        {
            public uint Size;
            public IntPtr SubjectIndex;
            public uint SubjectChoice;
            public SubjectUnion Subject;

            /// <summary>
            /// Both members sit at offset 0, so a pointer written through one is read back through
            /// the other.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            internal struct SubjectUnion
            {
                [FieldOffset(0)]
                public IntPtr SignerFileInfo;
                [FieldOffset(0)]
                public IntPtr SignerFileInfoPointer;
            }
        }

        /// <summary>
        /// Both Prepare methods set HashAlgorithm to 2, and Attribute then carries a pointer to a
        /// separately allocated CertStoreInfo block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SignatureInfo
        {
            public uint Size;
            public uint HashAlgorithm;
            public AttributeUnion Attribute;
            public IntPtr Reserved;

            [StructLayout(LayoutKind.Explicit)]
            internal struct AttributeUnion
            {
                [FieldOffset(0)]
                public IntPtr RawPointer;
                [FieldOffset(0)]
                public IntPtr CertStoreInfo;
                [FieldOffset(0)]
                public IntPtr Handle;
            }
        }

        /// <summary>
        /// Passed as the third native argument; the Prepare method sets only Size, the algorithm id
        /// and zero flags, leaving all three handles Zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SignerContext
        {
            public uint Size;
            public uint HashAlgorithmId;
            public uint Flags;
            public IntPtr SignerCertHandle;
            public IntPtr ProviderHandle;
            public IntPtr KeyHandle;
        }

        /// <summary>
        /// FileName is a Unicode string from StringToHGlobalUni that FreeFileStruct frees before
        /// freeing this block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SignerBlobInfo
        {
            public uint Size;
            public IntPtr FileName;
            public IntPtr Reserved;
        }

        /// <summary>
        /// CertStoreHandle receives a certificate context pointer from either Prepare method, and
        /// FreeCertStruct frees it as a certificate context.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CertStoreInfo
        {
            public uint Size;
            public IntPtr CertStoreHandle;
            public uint CertPolicy;
            public IntPtr Reserved;
        }

        /// <summary>
        /// Filled by the Ex calls; FreeSignerOutput reads its first pointer-sized bytes and frees
        /// them as a signer context when non-zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SignerOutput
        {
            public uint Size;
            public uint Version;
            public IntPtr Pointer;
        }

        /// <summary>
        /// Built only for a CSP key; ProviderName and the union's KeyPointer are HGlobal Unicode
        /// strings that FreeProviderStruct frees.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SignerProviderInfo
        {
            public uint Size;
            public IntPtr ProviderName;
            public uint ProviderType;
            public uint KeySpec;
            public uint PvkChoice;
            public ProviderUnion Union;

            [StructLayout(LayoutKind.Explicit)]
            internal struct ProviderUnion
            {
                [FieldOffset(0)]
                public IntPtr RawPointer;
                [FieldOffset(0)]
                public IntPtr KeyPointer;
            }
        }

        /// <summary>
        /// Never throws: returns true once signing and any timestamp finish, otherwise false with a
        /// message in exception. A blank or whitespace timestampUrl skips the timestamp step. The
        /// certificate is loaded from a file with its password, and its private key, when it is a
        /// CSP key, is passed as provider details.
        /// </summary>
        public static bool SignWithCert(string appPath, string certPath, string certPassword, string timestampUrl, out string exception)
        {
            // All pointers start as Zero, so the finally clause frees only blocks that were
            // allocated before a failure.
            IntPtr pSignerCert = IntPtr.Zero;
            IntPtr pFileInfo = IntPtr.Zero;
            IntPtr pSignerParams = IntPtr.Zero;
            IntPtr pProviderInfo = IntPtr.Zero;

            SignerOutput signResult = new SignerOutput();
            bool result = false;
            X509Certificate2 certObj = null;

            try
            {
                // The out parameter is set first so the success path returns an empty message;
                // each catch overwrites it.
                exception = string.Empty;

                // 1. 加载证书并准备证书结构体
                certObj = new X509Certificate2(certPath, certPassword);
                // The certificate's encoded bytes are copied into a new native context,
                // independent of certObj's own handle.
                pSignerCert = PrepareCertStruct(certObj);

                // 2. 准备文件信息结构体
                pFileInfo = PrepareFileStruct(appPath);

                // 3. 准备签名参数
                pSignerParams = PrepareParamsStruct();
                // Zero when the certificate has no private key or the key is not a CSP key; the
                // native call then gets no provider details.
                pProviderInfo = PrepareProviderStruct(certObj);

                // 4. 执行签名
                SignFileEx(0, pFileInfo, pSignerCert, pSignerParams, pProviderInfo, out signResult);
                // The signing context is freed immediately and signResult zeroed, so the finally
                // clause does not free it again; the timestamp call may then refill it.
                FreeSignerOutput(signResult);
                signResult = new SignerOutput();

                // 5. 执行时间戳 (如果存在)
                if (!string.IsNullOrWhiteSpace(timestampUrl))
                {
                    // The same subject structure used for signing is passed again, so the
                    // timestamp is applied to the file that was just signed. It reuses signResult
                    // as its output once the signing call's context has been freed.
                    TimeStampFileEx(0, pFileInfo, timestampUrl, out signResult);
                }

                // 如果执行到这里没有抛出异常，说明签名成功
                result = true;
            }
            catch (CryptographicException ce)
            {
                // Example: HResult 0x80092009 yields the corrupted-certificate message naming
                // certPath; 0x80070056 yields an empty message while result is still false; any
                // other code yields the general message with ce.Message.
                var errorCode = ce.HResult;
                // The unchecked cast is needed because these hex literals exceed int.MaxValue.
                if (errorCode == unchecked((int)0x80070056))
                    exception = "";
                else if (errorCode == unchecked((int)0x80092009))
                    exception = string.Format("证书数据无效或已损坏: {0}！\r\n请确认证书文件的数据完整性。", certPath);
                else
                    exception = string.Format("数字签名过程中发生错误: {0}", ce.Message);

                result = false;
            }
            catch (Exception ex)
            {
                // 处理其他异常
                exception = ex.Message;

                result = false;
            }
            finally
            {
                // FreeCertStruct, FreeFileStruct and FreeProviderStruct read each structure back
                // to reach its nested pointers, so they must run before the outer block is freed,
                // which they do last.
                if (pSignerCert != IntPtr.Zero) { Marshal.DestroyStructure(pSignerCert, typeof(SignatureInfo)); FreeCertStruct(pSignerCert); }
                if (pFileInfo != IntPtr.Zero) { Marshal.DestroyStructure(pFileInfo, typeof(SubjectInfo)); FreeFileStruct(pFileInfo); }
                if (pSignerParams != IntPtr.Zero) { Marshal.DestroyStructure(pSignerParams, typeof(SignerContext)); Marshal.FreeHGlobal(pSignerParams); }
                if (pProviderInfo != IntPtr.Zero) { Marshal.DestroyStructure(pProviderInfo, typeof(SignerProviderInfo)); FreeProviderStruct(pProviderInfo); }
                // Frees the timestamp context if one was written; a zeroed signResult reads as
                // Zero and frees nothing.
                FreeSignerOutput(signResult);
                // Reset releases the certificate object's resources once all native structures
                // that used its data are gone.
                if (certObj != null) certObj.Reset();
            }

            return result;
        }

        /// <summary>
        /// Throws instead of reporting status, and uses the non-Ex calls, so there is no
        /// SignerOutput to free. The certificate comes from the Windows stores by thumbprint, and
        /// pProviderInfo stays Zero, so no provider details are passed.
        /// </summary>
        public static void SignWithThumbprint(string appPath, string thumbprint, string timestampUrl)
        {
            IntPtr pSignerCert = IntPtr.Zero;
            IntPtr pFileInfo = IntPtr.Zero;
            IntPtr pSignerParams = IntPtr.Zero;
            IntPtr pProviderInfo = IntPtr.Zero;

            try
            {
                pSignerCert = PrepareCertStructByThumbprint(thumbprint);

                pFileInfo = PrepareFileStruct(appPath);
                pSignerParams = PrepareParamsStruct();

                // pProviderInfo is still Zero here, and it is passed as the native provider
                // argument.
                SignFile(pFileInfo, pSignerCert, pSignerParams, pProviderInfo);

                if (!string.IsNullOrWhiteSpace(timestampUrl))
                {
                    // Reuses the subject structure built for signing, so the timestamp targets the
                    // same file.
                    TimeStampFile(pFileInfo, timestampUrl);
                }
            }
            catch (CryptographicException ce)
            {
                // Wraps the error with the general prefix and keeps the original as the inner
                // exception.
                throw new CryptographicException(string.Format("数字签名过程中发生错误: {0}", ce.Message), ce);
            }
            catch (Exception ex)
            {
                // 处理其他异常
                _ = ex.Message;
                // A bare throw rethrows with the original stack trace.
                throw;
            }
            finally
            {
                // No provider block is freed because this path never allocates one.
                if (pSignerCert != IntPtr.Zero) { Marshal.DestroyStructure(pSignerCert, typeof(SignatureInfo)); FreeCertStruct(pSignerCert); }
                if (pFileInfo != IntPtr.Zero) { Marshal.DestroyStructure(pFileInfo, typeof(SubjectInfo)); FreeFileStruct(pFileInfo); }
                if (pSignerParams != IntPtr.Zero) { Marshal.DestroyStructure(pSignerParams, typeof(SignerContext)); Marshal.FreeHGlobal(pSignerParams); }
            }
        }

        /// <summary>
        /// Allocates four blocks: the subject, its 4-byte index set to zero, the file info, and the
        /// Unicode file name. The caller owns the returned pointer and releases all of them through
        /// FreeFileStruct.
        /// </summary>
        static IntPtr PrepareFileStruct(string fileName)
        {
            SubjectInfo subjectInfo = new SubjectInfo
            {
                Size = (uint)Marshal.SizeOf(typeof(SubjectInfo)),
                SubjectIndex = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)))
            };
            // An int zero fills the slot sized for a uint; both are 4 bytes.
            Marshal.StructureToPtr<int>(0, subjectInfo.SubjectIndex, false);
            subjectInfo.SubjectChoice = 1; // SIGNER_SUBJECT_FILE

            SignerBlobInfo fileInfo = new SignerBlobInfo
            {
                Size = (uint)Marshal.SizeOf(typeof(SignerBlobInfo)),
                FileName = Marshal.StringToHGlobalUni(fileName),
                Reserved = IntPtr.Zero
            };

            subjectInfo.Subject = new SubjectInfo.SubjectUnion
            {
                SignerFileInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SignerBlobInfo)))
            };
            // fDeleteOld is false because the target block was just allocated and holds no
            // previous structure.
            Marshal.StructureToPtr(fileInfo, subjectInfo.Subject.SignerFileInfo, false);

            // The outer copy embeds the nested pointers by value, so freeing stays the job of
            // FreeFileStruct.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(subjectInfo));
            Marshal.StructureToPtr(subjectInfo, ptr, false);
            return ptr;
        }

        /// <summary>
        /// Removes spaces from the thumbprint (for example "AB CD 12" becomes "ABCD12") and
        /// searches the personal and trusted-publisher stores, current user before local machine;
        /// the first store with a match wins. validOnly is false, so certificates that fail
        /// validation still match. Any failure, including not found, is rethrown as a plain
        /// Exception with the general prefix, without an inner exception.
        /// </summary>
        static X509Certificate2 GetCertificateByThumbprint(string thumbprint)
        {
            try
            {
                string sha1 = thumbprint.Replace(" ", "");
                var store = new X509Store[]
                {
                    new X509Store(StoreName.My, StoreLocation.CurrentUser),
                    new X509Store(StoreName.My, StoreLocation.LocalMachine),
                    new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser),
                    new X509Store(StoreName.TrustedPublisher, StoreLocation.LocalMachine),
                };

                X509Store x509store = null;
                X509Certificate2Collection col = null;
                int xy;
                // xy is declared outside the loop so that xy equal to store.Length afterwards
                // means no store matched.
                for (xy = 0; xy < store.Length; xy++)
                {
                    x509store = store[xy];
                    // Each store is opened read-only and closed right after the search, before the
                    // count is checked.
                    x509store.Open(OpenFlags.ReadOnly);

                    col = x509store.Certificates.Find(X509FindType.FindByThumbprint, sha1, false);
                    x509store.Close();
                    if (col.Count >= 1)
                        break;
                }

                if (xy >= store.Length) throw (new Exception(string.Format("直接签名错误: 找不到指定的证书 '{0}' 用于签名!", thumbprint)));

                // When several certificates match, the first is used.
                return col[0];
            }
            catch (Exception ex)
            {
                throw (new Exception(string.Format("数字签名过程中发生错误: {0}", ex.Message)));
            }
        }

        /// <summary>
        /// Returns a descriptor whose nested CertStoreInfo block holds a new certificate context;
        /// FreeCertStruct frees the context, the nested block and the outer block.
        /// </summary>
        static IntPtr PrepareCertStruct(X509Certificate2 cert)
        {
            SignatureInfo signerCert = new SignatureInfo
            {
                Size = (uint)Marshal.SizeOf(typeof(SignatureInfo)),
                HashAlgorithm = 2, // SIGNER_CERT_STORE
                Attribute = new SignatureInfo.AttributeUnion
                {
                    CertStoreInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CertStoreInfo)))
                },
                Reserved = IntPtr.Zero
            };

            // If creation fails the handle is Zero, and FreeCertStruct then skips freeing it.
            IntPtr pCertContext = CertCreateCertificateContext(0x00010001, cert.RawData, cert.RawData.Length); // X509_ASN_ENCODING | PKCS_7_ASN_ENCODING

            CertStoreInfo storeInfo = new CertStoreInfo
            {
                Size = (uint)Marshal.SizeOf(typeof(CertStoreInfo)),
                CertStoreHandle = pCertContext,
                CertPolicy = 2, // SIGNER_CERT_POLICY_CHAIN
                Reserved = IntPtr.Zero
            };
            Marshal.StructureToPtr(storeInfo, signerCert.Attribute.CertStoreInfo, false);

            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(signerCert));
            Marshal.StructureToPtr(signerCert, ptr, false);
            return ptr;
        }

        /// <summary>
        /// Same layout as PrepareCertStruct, except that the context is found in the certificate
        /// stores by thumbprint.
        /// </summary>
        static IntPtr PrepareCertStructByThumbprint(string thumbprint)
        {
            SignatureInfo signerCert = new SignatureInfo
            {
                Size = (uint)Marshal.SizeOf(typeof(SignatureInfo)),
                HashAlgorithm = 2, // SIGNER_CERT_STORE
                Attribute = new SignatureInfo.AttributeUnion
                {
                    CertStoreInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CertStoreInfo)))
                },
                Reserved = IntPtr.Zero
            };

            // Throws when no store holds the thumbprint, and the exception propagates to
            // SignWithThumbprint.
            X509Certificate2 cert = GetCertificateByThumbprint(thumbprint);
            IntPtr pCertContext = CertDuplicateCertificateContext(cert.Handle);

            CertStoreInfo storeInfo = new CertStoreInfo
            {
                Size = (uint)Marshal.SizeOf(typeof(CertStoreInfo)),
                CertStoreHandle = pCertContext,
                CertPolicy = 2, // SIGNER_CERT_POLICY_CHAIN
                Reserved = IntPtr.Zero
            };
            Marshal.StructureToPtr(storeInfo, signerCert.Attribute.CertStoreInfo, false);

            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(signerCert));
            Marshal.StructureToPtr(signerCert, ptr, false);
            return ptr;
        }

        /// <summary>
        /// A single block with no nested pointers, so callers release it with FreeHGlobal directly.
        /// </summary>
        static IntPtr PrepareParamsStruct()
        {
            SignerContext sigInfo = new SignerContext
            {
                Size = (uint)Marshal.SizeOf(typeof(SignerContext)),
                HashAlgorithmId = 0x8004, // CALG_SHA1
                Flags = 0,
                SignerCertHandle = IntPtr.Zero,
                ProviderHandle = IntPtr.Zero,
                KeyHandle = IntPtr.Zero
            };

            IntPtr pa = Marshal.AllocHGlobal(Marshal.SizeOf(sigInfo));

            Marshal.StructureToPtr(sigInfo, pa, false);

            return pa;
        }

        /// <summary>
        /// Returns Zero for a null certificate, one without a private key, or a non-CSP key.
        /// Otherwise it records the key container's provider name, provider type and container
        /// name; KeySpec is left at 0.
        /// </summary>
        static IntPtr PrepareProviderStruct(X509Certificate2 cert)
        {
            if (cert == null || !cert.HasPrivateKey)
                return IntPtr.Zero;

            // A key of another kind than a CSP key (a CNG key) is null here, so signing also runs
            // without provider details for it.
            ICspAsymmetricAlgorithm key = cert.PrivateKey as ICspAsymmetricAlgorithm;
            if (key == null)
                return IntPtr.Zero;

            SignerProviderInfo providerInfo = new SignerProviderInfo
            {
                Size = (uint)Marshal.SizeOf(typeof(SignerProviderInfo)),
                ProviderName = Marshal.StringToHGlobalUni(key.CspKeyContainerInfo.ProviderName),
                ProviderType = (uint)key.CspKeyContainerInfo.ProviderType,
                PvkChoice = 2, // PVK_TYPE_KEYCONTAINER
                Union = new SignerProviderInfo.ProviderUnion
                {
                    KeyPointer = Marshal.StringToHGlobalUni(key.CspKeyContainerInfo.KeyContainerName)
                }
            };

            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(providerInfo));
            Marshal.StructureToPtr(providerInfo, ptr, false);
            return ptr;
        }

        /// <summary>
        /// Frees from the inside out: the certificate context, then the CertStoreInfo block, then
        /// the descriptor.
        /// </summary>
        private static void FreeCertStruct(IntPtr ptr)
        {
            SignatureInfo signerCert = Marshal.PtrToStructure<SignatureInfo>(ptr);
            if (signerCert.Attribute.CertStoreInfo != IntPtr.Zero)
            {
                CertStoreInfo storeInfo = Marshal.PtrToStructure<CertStoreInfo>(signerCert.Attribute.CertStoreInfo);
                if (storeInfo.CertStoreHandle != IntPtr.Zero) CertFreeCertificateContext(storeInfo.CertStoreHandle);
                Marshal.FreeHGlobal(signerCert.Attribute.CertStoreInfo);
            }
            Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// Frees the file name, the file info block, the index block and the subject block,
        /// innermost first; the index is freed without a Zero check.
        /// </summary>
        private static void FreeFileStruct(IntPtr ptr)
        {
            SubjectInfo subjectInfo = Marshal.PtrToStructure<SubjectInfo>(ptr);
            if (subjectInfo.Subject.SignerFileInfo != IntPtr.Zero)
            {
                SignerBlobInfo fileInfo = Marshal.PtrToStructure<SignerBlobInfo>(subjectInfo.Subject.SignerFileInfo);
                Marshal.FreeHGlobal(fileInfo.FileName);
                Marshal.FreeHGlobal(subjectInfo.Subject.SignerFileInfo);
            }
            Marshal.FreeHGlobal(subjectInfo.SubjectIndex);
            Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// The native Ex calls write a signer context pointer at the start of the out structure;
        /// it is freed here.
        /// </summary>
        private static void FreeSignerOutput(SignerOutput output)
        {
            // The structure is copied into unmanaged memory so its leading bytes can be read as a
            // pointer, whatever its field layout.
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SignerOutput)));
            try
            {
                Marshal.StructureToPtr(output, buffer, false);
                IntPtr context = Marshal.ReadIntPtr(buffer);
                // A zeroed SignerOutput frees nothing, so calling this again on a reset value does
                // nothing.
                if (context != IntPtr.Zero) SignerFreeSignerContext(context);
            }
            finally
            {
                // The buffer is freed even if the native free throws.
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Called only with a non-Zero pointer, which PrepareProviderStruct returns after
        /// allocating both strings.
        /// </summary>
        private static void FreeProviderStruct(IntPtr ptr)
        {
            SignerProviderInfo providerInfo = Marshal.PtrToStructure<SignerProviderInfo>(ptr);
            Marshal.FreeHGlobal(providerInfo.ProviderName);
            Marshal.FreeHGlobal(providerInfo.Union.KeyPointer);
            Marshal.FreeHGlobal(ptr);
        }

        static void SignFile(IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureInfo, IntPtr pProviderInfo)
        {
            // A non-zero return is the failure HRESULT and is turned into an exception directly.
            // The last Win32 error is not consulted, since the call need not set it.
            int hr = SignerSign(pSubjectInfo, pSignerCert, pSignatureInfo, pProviderInfo, null, IntPtr.Zero, IntPtr.Zero);
            if (hr != 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
        }

        /// <summary>
        /// Behaves like SignFile but also returns the native output, whose context the caller must
        /// free with FreeSignerOutput even on success.
        /// </summary>
        static void SignFileEx(uint flags, IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureInfo, IntPtr pProviderInfo, out SignerOutput signerContext)
        {
            int hr = SignerSignEx(flags, pSubjectInfo, pSignerCert, pSignatureInfo, pProviderInfo, null, IntPtr.Zero, IntPtr.Zero, out signerContext);
            if (hr != 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
        }

        /// <summary>
        /// Any non-zero return becomes a plain Exception naming only the URL, so the HRESULT is not
        /// kept.
        /// </summary>
        static void TimeStampFile(IntPtr pSubjectInfo, string timestampUrl)
        {
            if (SignerTimeStamp(pSubjectInfo, timestampUrl, IntPtr.Zero, IntPtr.Zero) != 0)
            {
                throw (new Exception(string.Format("添加时间戳失败: {0}", timestampUrl)));
            }
        }

        /// <summary>
        /// Its failure is a plain Exception, not a CryptographicException, so in SignWithCert it
        /// reaches the general catch and its message becomes the returned text.
        /// </summary>
        static void TimeStampFileEx(uint flags, IntPtr pSubjectInfo, string timestampUrl, out SignerOutput signerContext)
        {
            if (SignerTimeStampEx(flags, pSubjectInfo, timestampUrl, IntPtr.Zero, IntPtr.Zero, out signerContext) != 0)
            {
                throw (new Exception(string.Format("添加时间戳失败: {0}", timestampUrl)));
            }
        }
    }
}
