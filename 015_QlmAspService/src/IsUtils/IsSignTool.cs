using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace IsUtils {
	public static class IsSignTool {
		#region SignerSign Functions

		/// <summary>
		/// The fields are laid out sequentially, so their declaration order must match the native
		/// order. StructureToPtr copies them in that order, and CbSize tells the native side how
		/// large the structure is.
		/// </summary>
		private struct SignerSubjectInfo {
			public uint CbSize;
			public IntPtr IndexPointer;
			public uint SubjectChoice;
			public SignerSubjectUnion SubjectUnion;

			/// <summary>
			/// Both members sit at offset 0, so the union takes up the space of one pointer. Which
			/// member the native side reads depends on SubjectChoice.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			internal struct SignerSubjectUnion {
				[FieldOffset(0)] public IntPtr FileInfo;
				[FieldOffset(0)] public IntPtr FileInfoAlias;
			}
		}

		private struct SignerCertInfo {
			public uint CbSize;
			public uint CertChoice;
			public SignerCertUnion CertUnion;
			public IntPtr WindowHandle;

			/// <summary>
			/// All three members overlap at offset 0. CertChoice decides which one is read, and
			/// only StoreInfo is ever filled here.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			internal struct SignerCertUnion {
				[FieldOffset(0)] public IntPtr ContextPointer;
				[FieldOffset(0)] public IntPtr StoreInfo;
				[FieldOffset(0)] public IntPtr BlobPointer;
			}
		}

		private struct SignerSignatureInfo {
			public uint CbSize;
			public uint HashAlgorithm;
			public uint AttributeChoice;
			public IntPtr AuthAttributes;
			public IntPtr UnauthAttributes;
			public IntPtr Reserved;
		}

		private struct SignerFileInfo {
			public uint CbSize;
			public IntPtr FileName;
			public IntPtr FileHandle;
		}

		private struct SignerCertStoreInfo {
			public uint CbSize;
			public IntPtr SigningCert;
			public uint CertPolicy;
			public IntPtr CertStore;
		}

		/// <summary>
		/// This is filled in by the Ex entry points through their out parameter. Every call
		/// overwrites the previous value.
		/// </summary>
		internal struct SignerContext {
			public uint CbSize;
			public uint BlobSize;
			public IntPtr BlobPointer;
		}

		private struct SignerProviderInfo {
			public uint CbSize;
			public IntPtr ProviderName;
			public uint ProviderType;
			public uint KeySpec;
			public uint PvkChoice;
			public SignerPvkUnion ProviderUnion;

			[StructLayout(LayoutKind.Explicit)]
			internal struct SignerPvkUnion {
				[FieldOffset(0)] public IntPtr PvkFile;
				[FieldOffset(0)] public IntPtr PrivateKeyInfo;
			}
		}

		/// <summary>
		/// SetLastError lets SignFile and SignFileEx read the Win32 error with
		/// GetHRForLastWin32Error after a nonzero return.
		/// </summary>
		[DllImport("Mssign32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int SignerSign(
			IntPtr pSubjectInfo,
			IntPtr pSigningCert,
			IntPtr pSignatureInfo,
			IntPtr pProviderInfo,
			string? pwszHttpTimeStamp,
			IntPtr psRequest,
			IntPtr pSipData
		);

		[DllImport("Mssign32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int SignerSignEx(
			uint dwFlags,
			IntPtr pSubjectInfo,
			IntPtr pSigningCert,
			IntPtr pSignatureInfo,
			IntPtr pProviderInfo,
			string? pwszHttpTimeStamp,
			IntPtr psRequest,
			IntPtr pSipData,
			out SignerContext pSignerContext
		);

		/// <summary>
		/// The URL is non-nullable here because callers only reach this after a IsNullOrWhiteSpace
		/// check.
		/// </summary>
		[DllImport("Mssign32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int SignerTimeStamp(
			IntPtr pSubjectInfo,
			string pwszHttpTimeStamp,
			IntPtr psRequest,
			IntPtr pSipData
		);

		[DllImport("Mssign32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int SignerTimeStampEx(
			uint dwFlags,
			IntPtr pSubjectInfo,
			string pwszHttpTimeStamp,
			IntPtr psRequest,
			IntPtr pSipData,
			out SignerContext pSignerContext
		);

		[DllImport("Crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern IntPtr CertCreateCertificateContext(
			int dwCertEncodingType,
			byte[] pbCertEncoded,
			int cbCertEncoded
		);

		[DllImport("Crypt32.dll", SetLastError = true)]
		private static extern bool CertFreeCertificateContext(IntPtr pCertContext);

		#endregion

		#region Sign with certificate store

		/// <summary>
		/// Returns true only when signing and the optional timestamp both succeed. Failures are
		/// reported through the exception string instead of being thrown, and that string stays
		/// empty on success.
		/// </summary>
		public static bool SignWithCert(string? appPath, string? certPath, string certPassword, string? timestampUrl, out string exception) {
			// default return value is false
			bool returnValue = false;

			// default exception value is empty
			exception = string.Empty;

			// init these unmanaged pointers to zero
			IntPtr pSigningCert = IntPtr.Zero;
			// Each pointer stays zero until its helper returns, so if a helper throws, the finally
			// block skips the structures that were never built.
			IntPtr pSubjectInfo = IntPtr.Zero;
			IntPtr pSignatureInfo = IntPtr.Zero;
			IntPtr pProviderInfo = IntPtr.Zero;

			// initialize unmanaged signer context to empty
			SignerContext signerContext = new();

			// wrap everything up in a try/catch block
			try {
				// create cert object
				using X509Certificate2 cert = new(certPath, certPassword);

				// make signing cert pointer
				pSigningCert = getSigningCertPointer(cert);

				// make subject info pointer
				pSubjectInfo = getSubjectInfoPointer(appPath);

				// make signature info pointer
				pSignatureInfo = getSignatureInfoPointer();

				// make signing provider pointer
				pProviderInfo = getProviderInfoPointer(cert);

				// sign the file
				SignFileEx(0, pSubjectInfo, pSigningCert, pSignatureInfo, pProviderInfo, out signerContext);

				// do timestamping
				if (!string.IsNullOrWhiteSpace(timestampUrl)) {
					// This reuses the same subject info, so the timestamp lands on the file that
					// was just signed. It must therefore run after SignFileEx, and it overwrites
					// signerContext.
					TimeStampEx(0, pSubjectInfo, timestampUrl, out signerContext);
				}

				// success, everything worked
				returnValue = true;
			} catch (CryptographicException ex) {
				// get HResult
				var HResult = Marshal.GetHRForException(ex);

				// catch bad password exception
				if (HResult == unchecked((int)0x80070056)) {
					// bad password
					exception = string.Format("The-password-entered-for-the-certificate-file-is-incorrect.");
				}
				// catch certificate not found exception
				else if (HResult == unchecked((int)0x80092009)) {
					// certificate not found
					exception = string.Format("Certificate-file-like-('{0}')-was-not-found.(Missing-Private-Key?)", certPath);
				}
				// otherwise get a general error message
				else {
					// general error
					exception = string.Format("Error: {0}", ex.Message);
				}
			} catch (Exception ex) {
				// general error
				exception = ex.Message;
			} finally {
				// release unmanaged structures
				if (pSigningCert != IntPtr.Zero) {
					// This runs whether or not signing succeeded. The zero check covers the case
					// where an earlier step threw.
					Marshal.DestroyStructure(pSigningCert, typeof(SignerCertInfo));
					freeSigningCertPointer(pSigningCert);
				}

				if (pSubjectInfo != IntPtr.Zero) {
					Marshal.DestroyStructure(pSubjectInfo, typeof(SignerSubjectInfo));
					freeSubjectInfoPointer(pSubjectInfo);
				}

				if (pSignatureInfo != IntPtr.Zero) {
					Marshal.DestroyStructure(pSignatureInfo, typeof(SignerSignatureInfo));
					Marshal.FreeHGlobal(pSignatureInfo);
				}

				if (pProviderInfo != IntPtr.Zero) {
					Marshal.DestroyStructure(pProviderInfo, typeof(SignerProviderInfo));
					freeProviderInfoPointer(pProviderInfo);
				}
			}

			// overall success
			return returnValue;
		}

		#endregion

		#region Sign with certificate thumbprint

		/// <summary>
		/// Nothing is returned and every exception reaches the caller, so a return means the file
		/// was signed. No provider info is built, so SignerSign receives a zero provider pointer.
		/// </summary>
		public static void SignWithThumbprint(string? appPath, string thumbprint, string? timestampUrl) {
			// init these unmanaged pointers to zero
			IntPtr pSigningCert = IntPtr.Zero;
			IntPtr pSubjectInfo = IntPtr.Zero;
			IntPtr pSignatureInfo = IntPtr.Zero;
			IntPtr pProviderInfo = IntPtr.Zero;

			// wrap everything up in a try/catch block
			try {
				// get signing cert from the certificate store by thumbprint
				pSigningCert = getCertThumbprintPointer(thumbprint);

				// make subject info pointer
				pSubjectInfo = getSubjectInfoPointer(appPath);

				// make signature info pointer
				pSignatureInfo = getSignatureInfoPointer();

				// sign the file
				SignFile(pSubjectInfo, pSigningCert, pSignatureInfo, pProviderInfo);

				// do timestamping
				if (!string.IsNullOrWhiteSpace(timestampUrl)) {
					// This runs only after SignFile has returned without throwing, and it targets
					// the same subject info.
					TimeStamp(pSubjectInfo, timestampUrl);
				}
			} catch (Exception) {
				// signing errors are reported to the caller
				throw;
			} finally {
				// release unmanaged structures
				if (pSigningCert != IntPtr.Zero) {
					Marshal.DestroyStructure(pSigningCert, typeof(SignerCertInfo));
					freeSigningCertPointer(pSigningCert);
				}

				if (pSubjectInfo != IntPtr.Zero) {
					Marshal.DestroyStructure(pSubjectInfo, typeof(SignerSubjectInfo));
					freeSubjectInfoPointer(pSubjectInfo);
				}

				if (pSignatureInfo != IntPtr.Zero) {
					Marshal.DestroyStructure(pSignatureInfo, typeof(SignerSignatureInfo));
					Marshal.FreeHGlobal(pSignatureInfo);
				}
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// The file info must be copied into its own buffer before the subject info is copied. The
		/// subject info holds only the pointer to that buffer, not the structure itself.
		/// </summary>
		private static IntPtr getSubjectInfoPointer(string? a) {
			// create new unmanaged subject info
			SignerSubjectInfo subjectInfo = new() {
				CbSize = (uint)Marshal.SizeOf(typeof(SignerSubjectInfo)),
				IndexPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)))
			};

			// set index to zero
			Marshal.StructureToPtr(0, subjectInfo.IndexPointer, false);

			// subject is a file
			subjectInfo.SubjectChoice = 1;

			// file name in unmanaged memory
			IntPtr pFileName = Marshal.StringToCoTaskMemUni(a);

			// create new unmanaged file info
			SignerFileInfo fileInfo = new();

			// set file info members
			fileInfo.CbSize = (uint)Marshal.SizeOf(typeof(SignerFileInfo));
			// The file name string is allocated with CoTaskMem, while the structures use HGlobal.
			fileInfo.FileName = pFileName;
			// A zero handle means the file is identified by its name alone.
			fileInfo.FileHandle = IntPtr.Zero;

			// allocate enough unmanaged memory for the file info structure
			subjectInfo.SubjectUnion = new SignerSubjectInfo.SignerSubjectUnion {
				FileInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SignerFileInfo)))
			};

			// copy file info to pointer
			Marshal.StructureToPtr(fileInfo, subjectInfo.SubjectUnion.FileInfo, false);

			// allocate enough unmanaged memory for the subject info structure
			IntPtr pSubjectInfo = Marshal.AllocHGlobal(Marshal.SizeOf(subjectInfo));

			// copy subject info to pointer
			Marshal.StructureToPtr(subjectInfo, pSubjectInfo, false);

			// return pointer
			return pSubjectInfo;
		}

		/// <summary>
		/// Whitespace is removed and the thumbprint uppercased, so "ab cd 12" is searched as
		/// "ABCD12". The four stores are searched in the order listed and the first match wins.
		/// Every failure, including not-found, is rethrown wrapped inside a second message.
		/// </summary>
		private static X509Certificate2 getCertFromCert(string a) {
			// wrap everything in a try/catch block
			try {
				// clean thumbprint
				var thumbprint = Regex.Replace(a, @"\s", string.Empty).ToUpper();

				// cert store locations to search
				var certStoreLocation = new[] {
					new X509Store(StoreName.My, StoreLocation.CurrentUser),
					new X509Store(StoreName.My, StoreLocation.LocalMachine),
					new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser),
					new X509Store(StoreName.TrustedPublisher, StoreLocation.LocalMachine)
				};

				// iterate through cert store locations
				for (int i = 0; i < certStoreLocation.Length; i++) {
					// Each store is opened and closed within the loop iteration, so a match
					// returns only after its store has been closed.
					X509Store userCertStore = certStoreLocation[i];

					// open certificate store with read-only
					userCertStore.Open(OpenFlags.ReadOnly);

					// get certificate collection
					X509Certificate2Collection certCollection = userCertStore.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);

					// close certificate store
					userCertStore.Close();

					// check to see if we found the cert
					if (certCollection.Count >= 1) {
						// If a store holds several matches, only the first is used. The remaining
						// stores are not opened.
						return certCollection[0];
					}
				}

				// not found in any store
				throw new Exception(string.Format("The-specified-certificate-does-not-exist-in-certificate-store. ({0})", a));
			} catch (Exception ex) {
				// throw
				throw new Exception(string.Format("Certificate-file-like-('certPath')-was-not-found.(Missing-Private-Key?) - {0}", ex.Message));
			}
		}

		private static IntPtr getSigningCertPointer(X509Certificate2 a) {
			// create unmanaged signing cert info
			SignerCertInfo signingCert = new();

			// set signing cert members
			signingCert.CbSize = (uint)Marshal.SizeOf(typeof(SignerCertInfo));
			// The CertChoice and CertPolicy values are the same in getSigningCertPointer and
			// getCertThumbprintPointer. Keep the two builders in step.
			signingCert.CertChoice = 2;
			signingCert.CertUnion = new SignerCertInfo.SignerCertUnion {
				StoreInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SignerCertStoreInfo)))
			};
			signingCert.WindowHandle = IntPtr.Zero;

			// create certificate context
			IntPtr pCertContext = CertCreateCertificateContext(65537, a.RawData, a.RawData.Length);

			// create store info
			SignerCertStoreInfo storeInfo = new();

			// set storeInfo properties
			storeInfo.CbSize = (uint)Marshal.SizeOf(typeof(SignerCertStoreInfo));
			// The context is built from the certificate's raw encoded bytes rather than taken from
			// the X509Certificate2 handle.
			storeInfo.SigningCert = pCertContext;
			storeInfo.CertPolicy = 2;
			storeInfo.CertStore = IntPtr.Zero;

			// store certificate store info
			Marshal.StructureToPtr(storeInfo, signingCert.CertUnion.StoreInfo, false);

			// allocate enough unmanaged memory for the signing cert structure
			IntPtr ptrSigningCert = Marshal.AllocHGlobal(Marshal.SizeOf(signingCert));

			// copy struct to pointer
			Marshal.StructureToPtr(signingCert, ptrSigningCert, false);

			// return result
			return ptrSigningCert;
		}

		private static IntPtr getCertThumbprintPointer(string a) {
			// create unmanaged signing cert info
			SignerCertInfo store = new();

			// set store properties
			store.CbSize = (uint)Marshal.SizeOf(typeof(SignerCertInfo));
			// This builds the same structure as getSigningCertPointer, but the certificate comes
			// from the store search.
			store.CertChoice = 2;
			store.CertUnion = new SignerCertInfo.SignerCertUnion {
				StoreInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SignerCertStoreInfo)))
			};
			store.WindowHandle = IntPtr.Zero;

			// get our signing cert by cert thumbprint
			var cert = getCertFromCert(a);

			// create certificate context
			IntPtr pCertContext = CertCreateCertificateContext(65537, cert.RawData, cert.RawData.Length);

			// create store info
			var storeInfo = new SignerCertStoreInfo();

			// set storeInfo properties
			storeInfo.CbSize = (uint)Marshal.SizeOf(typeof(SignerCertStoreInfo));
			storeInfo.SigningCert = pCertContext;
			storeInfo.CertPolicy = 2;
			storeInfo.CertStore = IntPtr.Zero;

			// store certificate store info
			Marshal.StructureToPtr(storeInfo, store.CertUnion.StoreInfo, false);

			// allocate enough unmanaged memory for the signing cert structure
			IntPtr ptrCertStore = Marshal.AllocHGlobal(Marshal.SizeOf(store));

			// copy structure to pointer
			Marshal.StructureToPtr(store, ptrCertStore, false);

			// return pointer
			return ptrCertStore;
		}

		private static IntPtr getSignatureInfoPointer() {
			// create signature info
			SignerSignatureInfo signerInfo = new();

			// set signature info members
			signerInfo.CbSize = (uint)Marshal.SizeOf(typeof(SignerSignatureInfo));
			// Every signature uses this one fixed hash algorithm value. Callers have no way to
			// choose another.
			signerInfo.HashAlgorithm = 32772;
			signerInfo.AttributeChoice = 0;
			signerInfo.AuthAttributes = IntPtr.Zero;
			signerInfo.UnauthAttributes = IntPtr.Zero;
			signerInfo.Reserved = IntPtr.Zero;

			// allocate enough unmanaged memory for the signature info structure
			var SignatureInfoPointer = Marshal.AllocHGlobal(Marshal.SizeOf(signerInfo));

			// copy struct to pointer
			Marshal.StructureToPtr(signerInfo, SignatureInfoPointer, false);

			// return result
			return SignatureInfoPointer;
		}

		/// <summary>
		/// Returns zero when there is no certificate, no private key, or a null key. A zero result
		/// is still passed on to SignFileEx as the provider pointer. A private key that does not
		/// implement ICspAsymmetricAlgorithm (a CNG key) counts as a null key.
		/// </summary>
		private static IntPtr getProviderInfoPointer(X509Certificate2 a) {
			// check cert validity
			if (a == null || !a.HasPrivateKey) {
				// return IntPtr zero
				return IntPtr.Zero;
			}

			// get cert private key
			var privateKey = a.PrivateKey as ICspAsymmetricAlgorithm;

			// check to make sure there is a key
			if (privateKey == null) {
				return IntPtr.Zero;
			}

			// create unmanaged provider info
			SignerProviderInfo info = new();

			// set provider info members
			info.CbSize = (uint)Marshal.SizeOf(typeof(SignerProviderInfo));
			// The provider name and the key container name are both copied to CoTaskMem strings.
			// The container name is what the PrivateKeyInfo member of the union points to when
			// PvkChoice is set.
			info.ProviderName = Marshal.StringToCoTaskMemUni(privateKey.CspKeyContainerInfo.ProviderName);
			info.ProviderType = (uint)privateKey.CspKeyContainerInfo.ProviderType;
			info.PvkChoice = 2;
			info.ProviderUnion = new SignerProviderInfo.SignerPvkUnion {
				PrivateKeyInfo = Marshal.StringToCoTaskMemUni(privateKey.CspKeyContainerInfo.KeyContainerName)
			};

			// allocate enough unmanaged memory for the provider info struct
			var pInfo2 = Marshal.AllocHGlobal(Marshal.SizeOf(info));

			// copy structure object to pointer in memory
			Marshal.StructureToPtr(info, pInfo2, false);

			// return unmanaged pointer
			return pInfo2;
		}

		private static void freeSubjectInfoPointer(IntPtr a) {
			// release the index, the file name, the file info and the structure itself
			var subjectInfo = (SignerSubjectInfo)Marshal.PtrToStructure(a, typeof(SignerSubjectInfo));
			Marshal.FreeHGlobal(subjectInfo.IndexPointer);
			if (subjectInfo.SubjectUnion.FileInfo != IntPtr.Zero) {
				var fileInfo = (SignerFileInfo)Marshal.PtrToStructure(subjectInfo.SubjectUnion.FileInfo, typeof(SignerFileInfo));
				Marshal.FreeCoTaskMem(fileInfo.FileName);
				Marshal.FreeHGlobal(subjectInfo.SubjectUnion.FileInfo);
			}
			Marshal.FreeHGlobal(a);
		}

		private static void freeSigningCertPointer(IntPtr a) {
			// release the certificate context, the store info and the structure itself
			var signingCert = (SignerCertInfo)Marshal.PtrToStructure(a, typeof(SignerCertInfo));
			if (signingCert.CertUnion.StoreInfo != IntPtr.Zero) {
				var storeInfo = (SignerCertStoreInfo)Marshal.PtrToStructure(signingCert.CertUnion.StoreInfo, typeof(SignerCertStoreInfo));
				if (storeInfo.SigningCert != IntPtr.Zero) {
					CertFreeCertificateContext(storeInfo.SigningCert);
				}
				Marshal.FreeHGlobal(signingCert.CertUnion.StoreInfo);
			}
			Marshal.FreeHGlobal(a);
		}

		private static void freeProviderInfoPointer(IntPtr a) {
			// release the provider and key container names and the structure itself
			var info = (SignerProviderInfo)Marshal.PtrToStructure(a, typeof(SignerProviderInfo));
			Marshal.FreeCoTaskMem(info.ProviderName);
			Marshal.FreeCoTaskMem(info.ProviderUnion.PrivateKeyInfo);
			Marshal.FreeHGlobal(a);
		}

		/// <summary>
		/// A nonzero return is converted into an exception built from the last Win32 error, so
		/// callers only need a catch block.
		/// </summary>
		private static void SignFile(IntPtr a, IntPtr b, IntPtr c, IntPtr e) {
			// sign file with unmanaged memory
			var num = SignerSign(a, b, c, e, null, IntPtr.Zero, IntPtr.Zero);

			// throw exception if unsuccessful
			if (num != 0) {
				// throw a specific windows error exception
				Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
			}
		}

		/// <summary>
		/// The signer context is filled in even when the call fails, because it is an out
		/// parameter.
		/// </summary>
		private static void SignFileEx(uint a, IntPtr b, IntPtr c, IntPtr e, IntPtr g, out SignerContext h) {
			// sign file with unmanaged memory
			var num = SignerSignEx(a, b, c, e, g, null, IntPtr.Zero, IntPtr.Zero, out h);

			// throw exception if unsuccessful
			if (num != 0) {
				// throw a specific windows error exception
				Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
			}
		}

		private static void TimeStamp(IntPtr a, string b) {
			// stamp file with unmanaged memory
			var num = SignerTimeStamp(a, b, IntPtr.Zero, IntPtr.Zero);

			// throw exception if unsuccessful
			if (num != 0) {
				// Any nonzero result is reported as a timeout with the URL attached, whatever the
				// actual cause.
				throw new Exception(string.Format("signtool: TimeStamp timed out: {0}\r\n", b));
			}
		}

		private static void TimeStampEx(uint a, IntPtr b, string c, out SignerContext e) {
			// stamp file with unmanaged memory
			var num = SignerTimeStampEx(a, b, c, IntPtr.Zero, IntPtr.Zero, out e);

			// throw exception if unsuccessful
			if (num != 0) {
				// As in TimeStamp, every nonzero result is reported as a timeout for the given
				// URL.
				throw new Exception(string.Format("signtool: TimeStampEx timed out: {0}\r\n", c));
			}
		}

		#endregion
	}
}
