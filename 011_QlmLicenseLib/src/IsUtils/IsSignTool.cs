/*
 * Signs a file with Authenticode through the native signing functions in Mssign32.dll, using a
 * certificate loaded from a file with a password or one found by thumbprint in the current-user
 * and local-machine certificate stores. Each public method builds unmanaged structures describing
 * the subject file, the signer certificate and the store policy, plus a CSP provider block in the
 * file mode. It passes them to a native sign call and, if a timestamp URL is given, to a timestamp
 * call on the same subject. A finally block then frees every block through its matching Free
 * helper. SignWithCert reports failure as a false result with a message, while SignWithThumbprint
 * lets exceptions reach the caller.
 */
namespace IsUtils
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Provides methods for Authenticode digital-signing via the Windows mssign32.dll API,
    /// supporting both certificate-file+password and certificate-store thumbprint modes.
    /// </summary>
    public static class IsSignTool
    {
        /// <summary>
        /// Signs the executable at <paramref name="appPath"/> using the certificate file and password,
        /// optionally timestamping via <paramref name="timestampUrl"/>.
        /// </summary>
        public static bool SignWithCert(string appPath, string certPath, string certPassword, string timestampUrl, out string exception)
        {
            // All four pointers start at zero so the finally block can tell which blocks were
            // allocated before a failure and free only those.
            IntPtr intPtr = IntPtr.Zero;
            IntPtr intPtr2 = IntPtr.Zero;
            IntPtr intPtr3 = IntPtr.Zero;
            IntPtr intPtr4 = IntPtr.Zero;
            // Holds whichever native context the last Ex call returned, so the finally block can
            // release it even after a throw.
            SignerContext pSvRet = default;
            bool result = false;
            // The message stays empty on success; each catch below overwrites it and leaves the
            // result false.
            exception = string.Empty;
            try
            {
                using X509Certificate2 cert = new X509Certificate2(certPath, certPassword);
                // Blocks are built in this order; one that throws leaves the later pointers at
                // zero, and cleanup skips them.
                intPtr = GetSignerCertificateBlob(cert);
                intPtr2 = GetProcessBlob(appPath);
                intPtr3 = GetCertStoreInfoBlob();
                intPtr4 = GetProviderBlob(cert);
                // Passes the subject block, the signer block, the store-policy block and the
                // provider block, which is zero when the key is not a CSP key; a nonzero native
                // return becomes an exception here.
                SignEx(0u, intPtr2, intPtr, intPtr3, intPtr4, out pSvRet);
                // The signing context is released right away because pSvRet is reused for the
                // timestamp call below.
                FreeSignerContext(pSvRet);
                // Resetting to default makes the finally call see a zero pointer, so the signing
                // context is not freed a second time.
                pSvRet = default;
                // The timestamp is applied to the file that was just signed, so it must run after
                // the sign call succeeds.
                if (!string.IsNullOrEmpty(timestampUrl))
                {
                    TimeStampEx(0u, intPtr2, timestampUrl, out pSvRet);
                }

                // Only reached when signing and the optional timestamp both returned without
                // throwing.
                result = true;
            }
            catch (CryptographicException ex)
            {
                // Two specific HRESULTs get their own table messages, the second one formatted
                // with the certificate path; any other cryptographic error is reported with the
                // full exception text. Load failures in the X509Certificate2 constructor land here
                // too.
                switch (ex.HResult)
                {
                    case -2147024810:
                        exception = string.Format(StringTable.Lookup(96029));
                        break;
                    case -2146885623:
                        exception = string.Format(StringTable.Lookup(95405), certPath);
                        break;
                    default:
                        exception = string.Format(StringTable.Lookup(91136), ex.ToString());
                        break;
                }
            }
            catch (Exception ex2)
            {
                // Covers the exceptions thrown by the sign and timestamp helpers; the full
                // ToString text, stack trace included, becomes the message.
                exception = ex2.ToString();
            }
            finally
            {
                // Runs on success and on failure; a default context holds a zero pointer and is
                // skipped.
                FreeSignerContext(pSvRet);
                // DestroyStructure runs before each custom free, and each Free helper reads the
                // nested pointers back out of the block, so the outer block is released last.
                if (intPtr != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(intPtr, typeof(SignerSignatureInfo));
                    FreeSignerCertificateBlob(intPtr);
                }

                if (intPtr2 != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(intPtr2, typeof(SignerSubjectInfo));
                    FreeProcessBlob(intPtr2);
                }

                if (intPtr3 != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(intPtr3, typeof(SignerCertStoreInfo));
                    Marshal.FreeHGlobal(intPtr3);
                }

                if (intPtr4 != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(intPtr4, typeof(SignerProviderInfo));
                    FreeProviderBlob(intPtr4);
                }
            }

            return result;
        }

        /// <summary>
        /// Signs the executable at <paramref name="appPath"/> using the certificate with the given
        /// <paramref name="thumbprint"/> from the Windows certificate store, optionally timestamping
        /// via <paramref name="timestampUrl"/>.
        /// </summary>
        public static void SignWithThumbprint(string appPath, string thumbprint, string timestampUrl)
        {
            // Same pointer scheme as SignWithCert, except that no provider block is built in this
            // mode.
            IntPtr intPtr = IntPtr.Zero;
            IntPtr intPtr2 = IntPtr.Zero;
            IntPtr intPtr3 = IntPtr.Zero;
            IntPtr intPtr4 = IntPtr.Zero;
            try
            {
                // A thumbprint that matches no store throws here, before any other block exists,
                // so only this one may need cleanup.
                intPtr = GetSignerCertificateBlobFromStore(thumbprint);
                intPtr2 = GetProcessBlob(appPath);
                intPtr3 = GetCertStoreInfoBlob();
                // The non-Ex sign call returns no context, so the three blocks are the only things
                // to release.
                Sign(intPtr2, intPtr, intPtr3, intPtr4);
                if (!string.IsNullOrEmpty(timestampUrl))
                {
                    TimeStamp(intPtr2, timestampUrl);
                }
            }
            catch (Exception)
            {
                // Rethrowing keeps the original stack; unlike SignWithCert, failures reach the
                // caller as exceptions.
                throw;
            }
            finally
            {
                if (intPtr != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(intPtr, typeof(SignerSignatureInfo));
                    FreeSignerCertificateBlob(intPtr);
                }

                if (intPtr2 != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(intPtr2, typeof(SignerSubjectInfo));
                    FreeProcessBlob(intPtr2);
                }

                if (intPtr3 != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(intPtr3, typeof(SignerCertStoreInfo));
                    Marshal.FreeHGlobal(intPtr3);
                }
            }
        }

        /// <summary>
        /// Builds a subject block whose union points to a file-info block naming appPath;
        /// FreeProcessBlob releases the index cell, the path string, the file-info block and the
        /// outer block.
        /// </summary>
        private static IntPtr GetProcessBlob(string appPath)
        {
            IntPtr intPtr = IntPtr.Zero;
            SignerSubjectInfo v = default;
            // Every Size field holds the marshalled size of its own structure, which native code
            // reads from the block.
            v.Size = (uint)Marshal.SizeOf(typeof(SignerSubjectInfo));
            // A separately allocated four-byte index cell, set to zero below.
            v.IndexPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)));
            Marshal.StructureToPtr(0, v.IndexPointer, fDeleteOld: false);
            v.SubjectChoice = 1u;
            IntPtr fileName = Marshal.StringToHGlobalUni(appPath);
            SignerFileInfo v2 = default;
            v2.Size = (uint)Marshal.SizeOf(typeof(SignerFileInfo));
            v2.FileNamePointer = fileName;
            v2.FileHandle = IntPtr.Zero;
            // The union's file-info member is the one filled, and the pointer is set before v is
            // copied so the copy carries it.
            v.Subject = new SignerSubjectInfo.SubjectUnion
            {
                FileInfoPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SignerFileInfo)))
            };
            Marshal.StructureToPtr(v2, v.Subject.FileInfoPointer, fDeleteOld: false);
            // StructureToPtr copies v as it is at this moment, so the union and index pointer must
            // already be in place.
            intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(v));
            Marshal.StructureToPtr(v, intPtr, fDeleteOld: false);
            return intPtr;
        }

        /// <summary>
        /// Looks the thumbprint up in four stores in a fixed order and returns the first match;
        /// every failure, including not found, is rethrown wrapped in a new Exception with a table
        /// message.
        /// </summary>
        private static X509Certificate2 GetCertFromStore(string thumbprint)
        {
            try
            {
                // Removes each occurrence of a looked-up string from the thumbprint and uppercases
                // it before matching.
                string normalizedThumbprint = thumbprint.Replace(StringTable.Lookup(91698), string.Empty).ToUpperInvariant();
                // Order sets priority: a certificate in the current user's personal store wins
                // over the same thumbprint in the local machine or trusted-publisher stores.
                X509Store[] array = new X509Store[4]
                {
                    new X509Store(StoreName.My, StoreLocation.CurrentUser),
                    new X509Store(StoreName.My, StoreLocation.LocalMachine),
                    new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser),
                    new X509Store(StoreName.TrustedPublisher, StoreLocation.LocalMachine)
                };
                int num = 0;
                X509Store x509Store;
                X509Certificate2Collection x509Certificate2Collection;
                while (true)
                {
                    if (num < array.Length)
                    {
                        x509Store = array[num];
                        x509Store.Open(OpenFlags.ReadOnly);
                        // validOnly false means certificates are matched whether or not they pass
                        // chain and expiry checks.
                        x509Certificate2Collection = x509Store.Certificates.Find(X509FindType.FindByThumbprint, normalizedThumbprint, validOnly: false);
                        x509Store.Close();
                        // The first store with any match ends the search; otherwise num moves to
                        // the next store.
                        if (x509Certificate2Collection.Count >= 1)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Reached only after all four stores have been searched with no match; the
                        // catch below wraps this too.
                        throw new Exception(string.Format(StringTable.Lookup(91707), thumbprint));
                    }

                    num++;
                }

                // With several matches in one store, the first in the collection is used.
                X509Certificate2 result = x509Certificate2Collection[0];
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(StringTable.Lookup(87548), ex.ToString()));
            }
        }

        /// <summary>
        /// Produces a signature-info block whose union points to a blob block holding a native
        /// certificate context built from the certificate's encoded bytes;
        /// FreeSignerCertificateBlob frees the context and both blocks.
        /// </summary>
        private static IntPtr GetSignerCertificateBlob(X509Certificate2 SigningCert)
        {
            IntPtr intPtr = IntPtr.Zero;
            SignerBlobInfo v = default;
            SignerSignatureInfo v2 = default;
            v2.Size = (uint)Marshal.SizeOf(typeof(SignerSignatureInfo));
            // Fixed value sent as the hash algorithm field.
            v2.HashAlgorithm = 2u;
            v2.Attributes = new SignerSignatureInfo.SignatureUnion
            {
                BlobPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SignerBlobInfo)))
            };
            v2.ContextPointer = IntPtr.Zero;
            // The native context is a separate object created from the raw bytes, so it stays
            // usable after the managed certificate is disposed, and it is released with
            // CertFreeCertificateContext during cleanup.
            IntPtr intPtr2 = CertCreateCertificateContext(65537, SigningCert.GetRawCertData(), SigningCert.GetRawCertData().Length);
            v.Size = (uint)Marshal.SizeOf(typeof(SignerBlobInfo));
            v.SignedInfoPointer = intPtr2;
            // Fixed value stored in the blob block's size-named field, not the length of the
            // certificate data.
            v.SignedInfoSize = 2u;
            v.ReservedPointer = IntPtr.Zero;
            // The blob block is written into the memory the union already points to, before the
            // outer block is copied.
            Marshal.StructureToPtr(v, v2.Attributes.BlobPointer, fDeleteOld: false);
            intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(v2));
            Marshal.StructureToPtr(v2, intPtr, fDeleteOld: false);
            return intPtr;
        }

        /// <summary>
        /// Same layout as GetSignerCertificateBlob, with the certificate taken from the stores by
        /// thumbprint, so the same free routine applies.
        /// </summary>
        private static IntPtr GetSignerCertificateBlobFromStore(string thumbprint)
        {
            IntPtr intPtr = IntPtr.Zero;
            SignerBlobInfo v = default;
            SignerSignatureInfo v2 = default;
            v2.Size = (uint)Marshal.SizeOf(typeof(SignerSignatureInfo));
            v2.HashAlgorithm = 2u;
            v2.Attributes = new SignerSignatureInfo.SignatureUnion
            {
                BlobPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SignerBlobInfo)))
            };
            v2.ContextPointer = IntPtr.Zero;
            X509Certificate2 cert = GetCertFromStore(thumbprint);
            IntPtr intPtr2 = CertCreateCertificateContext(65537, cert.GetRawCertData(), cert.GetRawCertData().Length);
            v.Size = (uint)Marshal.SizeOf(typeof(SignerBlobInfo));
            v.SignedInfoPointer = intPtr2;
            v.SignedInfoSize = 2u;
            v.ReservedPointer = IntPtr.Zero;
            Marshal.StructureToPtr(v, v2.Attributes.BlobPointer, fDeleteOld: false);
            intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(v2));
            Marshal.StructureToPtr(v2, intPtr, fDeleteOld: false);
            return intPtr;
        }

        /// <summary>
        /// Builds a store-policy block with a fixed policy value, zero flags and no store handle;
        /// it has no nested allocations, so FreeHGlobal alone releases it.
        /// </summary>
        private static IntPtr GetCertStoreInfoBlob()
        {
            IntPtr intPtr = IntPtr.Zero;
            SignerCertStoreInfo v = default;
            v.Size = (uint)Marshal.SizeOf(typeof(SignerCertStoreInfo));
            v.CertPolicy = 32772u;
            v.Flags = 0u;
            v.CertStoreHandle = IntPtr.Zero;
            v.ReservedHandle = IntPtr.Zero;
            v.ExtraHandle = IntPtr.Zero;
            intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(v));
            Marshal.StructureToPtr(v, intPtr, fDeleteOld: false);
            return intPtr;
        }

        /// <summary>
        /// Describes where the private key lives by CSP provider name, provider type and key
        /// container name; returns zero when there is no usable CSP key.
        /// </summary>
        private static IntPtr GetProviderBlob(X509Certificate2 cert)
        {
            // A certificate without a private key also yields zero, and signing is then called
            // with no provider block.
            if (cert == null || !cert.HasPrivateKey)
            {
                return IntPtr.Zero;
            }

            // A private key that is not a CSP key (a CNG key) is null here, and signing is called
            // with a zero provider pointer for it too.
            ICspAsymmetricAlgorithm cspAsymmetricAlgorithm = cert.PrivateKey as ICspAsymmetricAlgorithm;
            if (cspAsymmetricAlgorithm == null)
            {
                return IntPtr.Zero;
            }

            // Both strings below are separate Unicode allocations that FreeProviderBlob releases
            // along with the block.
            SignerProviderInfo v = default;
            CspKeyContainerInfo cspKeyContainerInfo = cspAsymmetricAlgorithm.CspKeyContainerInfo;
            v.Size = (uint)Marshal.SizeOf(typeof(SignerProviderInfo));
            v.ProviderNamePointer = Marshal.StringToHGlobalUni(cspKeyContainerInfo.ProviderName);
            v.ProviderType = (uint)cspKeyContainerInfo.ProviderType;
            // The union is filled through its provider member, holding the key container name.
            v.PvkChoice = 2u;
            v.Union = new SignerProviderInfo.ProviderUnion
            {
                ProviderPointer = Marshal.StringToHGlobalUni(cspKeyContainerInfo.KeyContainerName)
            };
            SignerProviderInfo v2 = v;
            IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(v2));
            Marshal.StructureToPtr(v2, intPtr, fDeleteOld: false);
            return intPtr;
        }

        /// <summary>
        /// SetLastError on the import makes the last Win32 error available, and a nonzero return is
        /// turned into an exception from that error's HRESULT.
        /// </summary>
        private static void Sign(IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureInfo, IntPtr pProviderInfo)
        {
            if (SignerSign(pSubjectInfo, pSignerCert, pSignatureInfo, pProviderInfo, null, IntPtr.Zero, IntPtr.Zero) != 0)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
        }

        /// <summary>
        /// Same as Sign but also hands back a native context through pSvRet, which the caller must
        /// free with FreeSignerContext.
        /// </summary>
        private static void SignEx(uint dwFlags, IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureInfo, IntPtr pProviderInfo, out SignerContext pSvRet)
        {
            if (SignerSignEx(dwFlags, pSubjectInfo, pSignerCert, pSignatureInfo, pProviderInfo, null, IntPtr.Zero, IntPtr.Zero, out pSvRet) != 0)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
        }

        /// <summary>
        /// A nonzero return throws a generic Exception naming the URL; the native error code is not
        /// part of the message.
        /// </summary>
        private static void TimeStamp(IntPtr pSubjectInfo, string pwszHttpTimestamp)
        {
            int num = SignerTimeStamp(pSubjectInfo, pwszHttpTimestamp, IntPtr.Zero, IntPtr.Zero);
            if (num != 0)
            {
                throw new Exception(string.Format(StringTable.Lookup(87434), pwszHttpTimestamp));
            }
        }

        /// <summary>
        /// As TimeStamp, but the returned context must also be freed by the caller.
        /// </summary>
        private static void TimeStampEx(uint dwFlags, IntPtr pSubjectInfo, string pszHttpTimeStamp, out SignerContext pSvRet)
        {
            int num = SignerTimeStampEx(dwFlags, pSubjectInfo, pszHttpTimeStamp, IntPtr.Zero, IntPtr.Zero, out pSvRet);
            if (num != 0)
            {
                throw new Exception(string.Format(StringTable.Lookup(87176), pszHttpTimeStamp));
            }
        }

        /// <summary>
        /// The file-name argument is passed as null by every caller, as are the SIP and
        /// signature-information pointers.
        /// </summary>
        [DllImport("Mssign32.dll", EntryPoint = "SignerSign", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SignerSign(IntPtr pSubject, IntPtr pSigner, IntPtr pSignerContext, IntPtr pCryptoPolicy, string ppwszFileName, IntPtr pSipData, IntPtr pSignatureInformation);

        [DllImport("Mssign32.dll", EntryPoint = "SignerSignEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SignerSignEx(uint dwFlags, IntPtr pSubject, IntPtr pSigner, IntPtr pSignerContext, IntPtr pCryptoPolicy, string ppwszFileName, IntPtr pSipData, IntPtr pSignatureInformation, out SignerContext pSvRet);

        [DllImport("Mssign32.dll", EntryPoint = "SignerTimeStamp", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SignerTimeStamp(IntPtr pSubjectInfo, string pwszHttpTimestamp, IntPtr pSipData, IntPtr pCryptoPolicy);

        [DllImport("Mssign32.dll", EntryPoint = "SignerTimeStampEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SignerTimeStampEx(uint dwFlags, IntPtr pSubjectInfo, string pwszHttpTimestamp, IntPtr pSipData, IntPtr pCryptoPolicy, out SignerContext pSvRet);

        /// <summary>
        /// Takes the encoding type and the encoded certificate bytes with their length, and returns
        /// a native context pointer.
        /// </summary>
        [DllImport("Crypt32.dll", EntryPoint = "CertCreateCertificateContext", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr CertCreateCertificateContext(int dwCertEncodingType, byte[] pbCertEncoded, int cbCertEncoded);

        [DllImport("Crypt32.dll", EntryPoint = "CertFreeCertificateContext", SetLastError = true)]
        private static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        /// <summary>
        /// Called only from FreeSignerContext, with the pointer read from the out structure.
        /// </summary>
        [DllImport("Mssign32.dll", EntryPoint = "SignerFreeSignerContext", SetLastError = true)]
        private static extern int SignerFreeSignerContext(IntPtr pSignerContext);

        /// <summary>
        /// Copies the structure to unmanaged memory to read its first pointer-sized value; a zero
        /// value means there is nothing to free, so default contexts are skipped.
        /// </summary>
        private static void FreeSignerContext(SignerContext context)
        {
            // The native call stores a context pointer at the start of the out structure.
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SignerContext)));
            try
            {
                Marshal.StructureToPtr(context, buffer, fDeleteOld: false);
                IntPtr pointer = Marshal.ReadIntPtr(buffer);
                if (pointer != IntPtr.Zero)
                {
                    SignerFreeSignerContext(pointer);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Reads the block back to find the nested blob and its certificate context, frees them
        /// from the inside out, and frees the outer block last, while it can still be read.
        /// </summary>
        private static void FreeSignerCertificateBlob(IntPtr pointer)
        {
            SignerSignatureInfo v2 = (SignerSignatureInfo)Marshal.PtrToStructure(pointer, typeof(SignerSignatureInfo));
            if (v2.Attributes.BlobPointer != IntPtr.Zero)
            {
                SignerBlobInfo v = (SignerBlobInfo)Marshal.PtrToStructure(v2.Attributes.BlobPointer, typeof(SignerBlobInfo));
                if (v.SignedInfoPointer != IntPtr.Zero)
                {
                    CertFreeCertificateContext(v.SignedInfoPointer);
                }

                Marshal.FreeHGlobal(v2.Attributes.BlobPointer);
            }

            Marshal.FreeHGlobal(pointer);
        }

        /// <summary>
        /// Frees the index cell, then the path string and file-info block when the union pointer is
        /// set, and the outer block last.
        /// </summary>
        private static void FreeProcessBlob(IntPtr pointer)
        {
            SignerSubjectInfo v = (SignerSubjectInfo)Marshal.PtrToStructure(pointer, typeof(SignerSubjectInfo));
            Marshal.FreeHGlobal(v.IndexPointer);
            if (v.Subject.FileInfoPointer != IntPtr.Zero)
            {
                SignerFileInfo v2 = (SignerFileInfo)Marshal.PtrToStructure(v.Subject.FileInfoPointer, typeof(SignerFileInfo));
                Marshal.FreeHGlobal(v2.FileNamePointer);
                Marshal.FreeHGlobal(v.Subject.FileInfoPointer);
            }

            Marshal.FreeHGlobal(pointer);
        }

        /// <summary>
        /// Frees both provider strings before the block that holds their pointers.
        /// </summary>
        private static void FreeProviderBlob(IntPtr pointer)
        {
            SignerProviderInfo v = (SignerProviderInfo)Marshal.PtrToStructure(pointer, typeof(SignerProviderInfo));
            Marshal.FreeHGlobal(v.ProviderNamePointer);
            Marshal.FreeHGlobal(v.Union.ProviderPointer);
            Marshal.FreeHGlobal(pointer);
        }

        /// <summary>
        /// Field order and types set the unmanaged layout that StructureToPtr writes and native
        /// code reads, so reordering or retyping a field changes what native code sees.
        /// </summary>
        private struct SignerSubjectInfo
        {
            public uint Size;
            /// <summary>
            /// Points to the four-byte index cell allocated in GetProcessBlob.
            /// </summary>
            public nint IndexPointer;
            public uint SubjectChoice;
            public SubjectUnion Subject;

            /// <summary>
            /// All members share offset zero, so the union takes up one pointer and only the member
            /// last written has meaning.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            internal struct SubjectUnion
            {
                [FieldOffset(0)]
                public nint FileInfoPointer;

                [FieldOffset(0)]
                public nint BlobInfoPointer;
            }
        }

        /// <summary>
        /// Passed to the native sign call in the signer-certificate position; its union carries the
        /// pointer to the blob block.
        /// </summary>
        private struct SignerSignatureInfo
        {
            public uint Size;
            public uint HashAlgorithm;
            public SignatureUnion Attributes;
            public nint ContextPointer;

            [StructLayout(LayoutKind.Explicit)]
            internal struct SignatureUnion
            {
                [FieldOffset(0)]
                public nint AttributePointer;

                [FieldOffset(0)]
                public nint BlobPointer;

                [FieldOffset(0)]
                public nint StringPointer;
            }
        }

        /// <summary>
        /// Flat block with no nested allocations.
        /// </summary>
        private struct SignerCertStoreInfo
        {
            public uint Size;
            public uint CertPolicy;
            public uint Flags;
            public nint CertStoreHandle;
            public nint ReservedHandle;
            public nint ExtraHandle;
        }

        /// <summary>
        /// FileHandle stays zero, so the file is identified only by the path string.
        /// </summary>
        private struct SignerFileInfo
        {
            public uint Size;
            public nint FileNamePointer;
            public nint FileHandle;
        }

        /// <summary>
        /// SignedInfoPointer holds the native certificate context that FreeSignerCertificateBlob
        /// releases.
        /// </summary>
        private struct SignerBlobInfo
        {
            public uint Size;
            public nint SignedInfoPointer;
            public uint SignedInfoSize;
            public nint ReservedPointer;
        }

        /// <summary>
        /// Filled by the Ex calls through out parameters; afterwards it is only read to free the
        /// signer context it points to.
        /// </summary>
        internal struct SignerContext
        {
            public uint Size;
            public uint BlobSize;
            public nint BlobPointer;
        }

        /// <summary>
        /// Built only by GetProviderBlob and freed by FreeProviderBlob.
        /// </summary>
        private struct SignerProviderInfo
        {
            public uint Size;
            public nint ProviderNamePointer;
            public uint ProviderType;
            /// <summary>
            /// Never assigned by GetProviderBlob, so it reaches native code as zero.
            /// </summary>
            public uint KeySpec;
            public uint PvkChoice;
            public ProviderUnion Union;

            [StructLayout(LayoutKind.Explicit)]
            internal struct ProviderUnion
            {
                [FieldOffset(0)]
                public nint FilePathPointer;

                [FieldOffset(0)]
                public nint ProviderPointer;
            }
        }
    }
}
