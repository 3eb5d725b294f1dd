/*
 * Signs an executable in place with Windows Authenticode through the native signer API, taking the
 * certificate either from a password-protected certificate file or from a thumbprint looked up in
 * the local certificate stores. Each public entry point builds native structures in CoTaskMem: a
 * subject block naming the file, a signer-certificate block wrapping a native certificate context,
 * a signature-algorithm block, and optionally a key-provider block. It passes them to the native
 * sign call, then to the timestamp call when a URL is given. Its finally block releases every
 * block through the matching Free helper, which follows the nested pointers the Create helpers
 * stored. SignWithCert reports failure as a false result plus a message, while SignWithThumbprint
 * throws.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Vts;

namespace IsUtils
{
	/// <summary>
	/// Provides code signing via MsSign32.dll and Crypt32.dll.
	/// </summary>
	public static class IsSignTool
	{
		/// <summary>
		/// Raw entry points; the private overloads further down with the same names wrap them, fill
		/// the unused pointer arguments with IntPtr.Zero, and turn a nonzero return into an
		/// exception.
		/// </summary>
		[DllImport("Mssign32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern int SignerSign(
			IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureAlgorithm,
			IntPtr pAdditionalStore, string pwszHttpTimeStamp,
			IntPtr psRequest, IntPtr pCryptoPolicy);

		[DllImport("Mssign32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern int SignerSignEx(
			uint dwFlags, IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureAlgorithm,
			IntPtr pAdditionalStore, string pwszHttpTimeStamp,
			IntPtr psRequest, IntPtr pCryptoPolicy,
			out SignerContext ppSignerContext);

		[DllImport("Mssign32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern int SignerTimeStamp(
			IntPtr pSubjectInfo, string pwszHttpTimeStamp,
			IntPtr psRequest, IntPtr pCryptoPolicy);

		[DllImport("Mssign32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern int SignerTimeStampEx(
			uint dwFlags, IntPtr pSubjectInfo, string pwszHttpTimeStamp,
			IntPtr psRequest, IntPtr pCryptoPolicy,
			out SignerContext ppSignerContext);

		/// <summary>
		/// Builds a native certificate context from encoded certificate bytes; the returned handle
		/// must later be released with CertFreeCertificateContext.
		/// </summary>
		[DllImport("Crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern IntPtr CertCreateCertificateContext(int enc, byte[] pb, int cb);

		[DllImport("Crypt32.dll", SetLastError = true)]
		private static extern bool CertFreeCertificateContext(IntPtr pCertContext);

		/// <summary>
		/// Signs an executable file using a certificate .pfx file.
		/// </summary>
		public static bool SignWithCert(string appPath, string certPath, string certPassword, string timestampUrl, out string exception)
		{
			// Each pointer starts at IntPtr.Zero so the finally block can tell which blocks were
			// allocated before a failure and skip the rest.
			IntPtr pSubjectInfo = IntPtr.Zero;
			IntPtr pSignerCert = IntPtr.Zero;
			IntPtr pSignatureAlgorithm = IntPtr.Zero;
			IntPtr pProviderInfo = IntPtr.Zero;
			SignerContext sInfo = new SignerContext();
			bool res = false;
			X509Certificate2 cert = null;

			try
			{
				// The out message is set first so it is empty on success; each catch branch
				// overwrites it.
				exception = string.Empty;
				cert = new X509Certificate2(certPath, certPassword);
				pSignerCert = CreateSignerCert(cert);
				pSubjectInfo = CreateSubjectInfo(appPath);
				pSignatureAlgorithm = CreateSignatureAlgorithmInfo();
				pProviderInfo = CreateProviderInfo(cert);
				// The provider block may be IntPtr.Zero when the key has no CSP container info,
				// and it is passed on as is.
				SignerSignEx(0, pSubjectInfo, pSignerCert, pSignatureAlgorithm, pProviderInfo, out sInfo);

				// Timestamping reuses the same subject block, so it targets the file that was just
				// signed; an empty or null URL skips it.
				if (string.IsNullOrEmpty(timestampUrl) == false)
					SignerTimeStampEx(0, pSubjectInfo, timestampUrl, out sInfo);

				res = true;
			}
			catch (CryptographicException ex)
			{
				// Two specific HResults get their own messages, one about the password and one
				// naming the certificate path; any other cryptographic error is reported with its
				// own message text.
				switch (ex.HResult)
				{
					case -2147024810:
						exception = IsSr.ProtectedPassword.Format();
						break;
					case -2146885623:
						exception = IsSr.CertSignerProblem_f1.Format(certPath);
						break;
					default:
						exception = IsSr.CertSignerProblem_f1.Format(ex.ExMessage());
						break;
				}
			}
			catch (Exception ex)
			{
				exception = ex.ExMessage();
			}
			finally
			{
				// DestroyStructure runs before the Free helpers, which then read the nested
				// pointers stored in these same blocks and release them together with the outer
				// block.
				if (pSignerCert != IntPtr.Zero)
					Marshal.DestroyStructure(pSignerCert, typeof(CertSubjectInfo));

				if (pSubjectInfo != IntPtr.Zero)
					Marshal.DestroyStructure(pSubjectInfo, typeof(SubjectInfo));

				if (pSignatureAlgorithm != IntPtr.Zero)
					Marshal.DestroyStructure(pSignatureAlgorithm, typeof(SignatureInfo));

				if (pProviderInfo != IntPtr.Zero)
					Marshal.DestroyStructure(pProviderInfo, typeof(KeyProviderInfo));

				FreeSignerCert(pSignerCert);
				FreeSubjectInfo(pSubjectInfo);
				Marshal.FreeCoTaskMem(pSignatureAlgorithm);
				FreeProviderInfo(pProviderInfo);

				// Reset releases the resources held by the loaded certificate object.
				if (cert != null)
					cert.Reset();
			}

			return res;
		}

		/// <summary>
		/// Signs an executable file using the thumbprint of a code signing certificate located on the current machine.
		/// </summary>
		public static void SignWithThumbprint(string appPath, string thumbprint, string timestampUrl)
		{
			IntPtr pSubjectInfo = IntPtr.Zero;
			IntPtr pSignerCert = IntPtr.Zero;
			IntPtr pSignatureAlgorithm = IntPtr.Zero;

			try
			{
				// Certificate lookup failures surface here as a plain Exception from
				// GetCertificateFromThumbprint, so they reach the general catch, not the
				// cryptographic one.
				pSignerCert = CreateSignerCertFromThumbprint(thumbprint);
				pSubjectInfo = CreateSubjectInfo(appPath);
				pSignatureAlgorithm = CreateSignatureAlgorithmInfo();
				// No key-provider block is built on this path; IntPtr.Zero is passed instead.
				SignerSign(pSubjectInfo, pSignerCert, pSignatureAlgorithm, IntPtr.Zero);
				if (!string.IsNullOrEmpty(timestampUrl))
				{
					SignerTimeStamp(pSubjectInfo, timestampUrl);
				}
			}
			catch (CryptographicException ex)
			{
				// Cryptographic errors are rethrown with a method-specific message and the
				// original as inner exception, so callers still catch CryptographicException.
				throw new CryptographicException(IsSr.ThrowWithMethod.Format(ex.ExMessage()), ex);
			}
			catch (Exception ex)
			{
				ex.ExMessage();
				throw;
			}
			finally
			{
				// Cleanup mirrors SignWithCert, minus the provider block that this path never
				// creates.
				if (pSignerCert != IntPtr.Zero)
				{
					Marshal.DestroyStructure(pSignerCert, typeof(CertSubjectInfo));
				}

				if (pSubjectInfo != IntPtr.Zero)
				{
					Marshal.DestroyStructure(pSubjectInfo, typeof(SubjectInfo));
				}

				if (pSignatureAlgorithm != IntPtr.Zero)
				{
					Marshal.DestroyStructure(pSignatureAlgorithm, typeof(SignatureInfo));
				}

				FreeSignerCert(pSignerCert);
				FreeSubjectInfo(pSubjectInfo);
				Marshal.FreeCoTaskMem(pSignatureAlgorithm);
			}
		}

		/// <summary>
		/// Undoes CreateSignerCert: releases the certificate context stored in the nested details
		/// block, then the details block, then the outer block.
		/// </summary>
		private static void FreeSignerCert(IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return;
			CertSubjectInfo info = (CertSubjectInfo)Marshal.PtrToStructure(ptr, typeof(CertSubjectInfo));
			// The nested pointer was set by CreateSignerCert to a SubjectFileDetails block whose
			// FileName field holds the certificate context handle, not a string.
			SubjectFileDetails details = (SubjectFileDetails)Marshal.PtrToStructure(info.SubjectUnion.CertPointer, typeof(SubjectFileDetails));
			if (details.FileName != IntPtr.Zero)
				CertFreeCertificateContext(details.FileName);
			Marshal.FreeCoTaskMem(info.SubjectUnion.CertPointer);
			Marshal.FreeCoTaskMem(ptr);
		}

		/// <summary>
		/// Undoes CreateSubjectInfo: frees the Unicode path string, the file-info block, the index
		/// cell and the outer block.
		/// </summary>
		private static void FreeSubjectInfo(IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return;
			SubjectInfo info = (SubjectInfo)Marshal.PtrToStructure(ptr, typeof(SubjectInfo));
			SubjectFileInfo fileInfo = (SubjectFileInfo)Marshal.PtrToStructure(info.SubjectUnion.FilePointer, typeof(SubjectFileInfo));
			Marshal.FreeCoTaskMem(fileInfo.FileName);
			Marshal.FreeCoTaskMem(info.SubjectUnion.FilePointer);
			Marshal.FreeCoTaskMem(info.IndexPointer);
			Marshal.FreeCoTaskMem(ptr);
		}

		/// <summary>
		/// Undoes CreateProviderInfo by freeing its two Unicode strings and then the block itself.
		/// </summary>
		private static void FreeProviderInfo(IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return;
			KeyProviderInfo info = (KeyProviderInfo)Marshal.PtrToStructure(ptr, typeof(KeyProviderInfo));
			Marshal.FreeCoTaskMem(info.CertPointer);
			Marshal.FreeCoTaskMem(info.KeyProviderUnion.ContainerPointer);
			Marshal.FreeCoTaskMem(ptr);
		}

		// Methods for creating _Signature file memory structures

		private static IntPtr CreateSignatureAlgorithmInfo()
		{
			IntPtr ptr;
			SignatureInfo salgo = new SignatureInfo();
			// The Size field receives the marshaled size of the structure before the structure is
			// copied into native memory.
			salgo.Size = checked((uint)Marshal.SizeOf(typeof(SignatureInfo)));
			salgo.HashAlgorithm = 32772u;
			salgo.Flags = 0u;
			salgo.ReservedPointerOne = IntPtr.Zero;
			salgo.ReservedPointerTwo = IntPtr.Zero;
			salgo.ReservedPointerThree = IntPtr.Zero;
			ptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(salgo));
			Marshal.StructureToPtr(salgo, ptr, false);

			return ptr;
		}

		private static IntPtr CreateSignerCert(X509Certificate2 cert)
		{
			CertSubjectInfo signerCert = new CertSubjectInfo();
			signerCert.Size = checked((uint)Marshal.SizeOf(typeof(CertSubjectInfo)));
			// Choice 2 tells the native call to read the union as a pointer to the certificate
			// details block built below.
			signerCert.SubjectChoice = 2u;
			signerCert.SubjectUnion = new CertSubjectInfo.CertSubjectUnionData { CertPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(SubjectFileDetails))) };
			signerCert.ReservedPointer = IntPtr.Zero;

			SubjectFileDetails storeInfo = new SubjectFileDetails();
			storeInfo.Size = checked((uint)Marshal.SizeOf(typeof(SubjectFileDetails)));
			// The context is built from the certificate's encoded bytes, so only the public
			// certificate travels in this block; the private key is located separately.
			storeInfo.FileName = CertCreateCertificateContext(65537, cert.RawData, cert.RawData.Length);
			storeInfo.Flags = 2u;
			storeInfo.FileHandle = IntPtr.Zero;
			Marshal.StructureToPtr(storeInfo, signerCert.SubjectUnion.CertPointer, false);

			IntPtr res = Marshal.AllocCoTaskMem(Marshal.SizeOf(signerCert));
			Marshal.StructureToPtr(signerCert, res, false);

			return res;
		}

		/// <summary>
		/// Any lookup failure throws before any native memory is allocated here.
		/// </summary>
		private static IntPtr CreateSignerCertFromThumbprint(string thumbprint)
		{
			return CreateSignerCert(GetCertificateFromThumbprint(thumbprint));
		}

		private static IntPtr CreateSubjectInfo(string appPath)
		{
			SubjectInfo info = new SubjectInfo();
			info.Size = checked((uint)Marshal.SizeOf(typeof(SubjectInfo)));
			// The index is a separate four-byte cell that holds zero, and SubjectInfo stores a
			// pointer to it.
			info.IndexPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(uint)));
			Marshal.StructureToPtr(0, info.IndexPointer, false);
			// Choice 1 marks the union as pointing to a file description.
			info.SubjectChoice = 1u;

			// The path is copied as a Unicode string so the native call can open the file by name;
			// the file handle stays zero.
			IntPtr pFile = Marshal.StringToCoTaskMemUni(appPath);
			SubjectFileInfo fileInfo = new SubjectFileInfo();
			fileInfo.Size = checked((uint)Marshal.SizeOf(typeof(SubjectFileInfo)));
			fileInfo.FileName = pFile;
			fileInfo.FileHandle = IntPtr.Zero;
			info.SubjectUnion = new SubjectInfo.SubjectUnionData { FilePointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(SubjectFileInfo))) };
			Marshal.StructureToPtr(fileInfo, info.SubjectUnion.FilePointer, false);

			IntPtr res = Marshal.AllocCoTaskMem(Marshal.SizeOf(info));
			Marshal.StructureToPtr(info, res, false);

			return res;
		}

		/// <summary>
		/// Describes where the certificate's private key lives; it returns IntPtr.Zero when there
		/// is no certificate or no private key.
		/// </summary>
		private static IntPtr CreateProviderInfo(X509Certificate2 cert)
		{
			if (cert == null || !cert.HasPrivateKey)
			{
				return IntPtr.Zero;
			}

			// A private key that does not implement ICspAsymmetricAlgorithm (a CNG key) is null
			// here and also gives IntPtr.Zero.
			ICspAsymmetricAlgorithm key = cert.PrivateKey as ICspAsymmetricAlgorithm;
			if (key == null)
			{
				return IntPtr.Zero;
			}

			KeyProviderInfo info = new KeyProviderInfo();
			info.Size = checked((uint)Marshal.SizeOf(typeof(KeyProviderInfo)));
			// The provider name and the key container name are each copied into CoTaskMem strings,
			// which FreeProviderInfo later frees.
			info.CertPointer = Marshal.StringToCoTaskMemUni(key.CspKeyContainerInfo.ProviderName);
			info.ProviderType = (uint)key.CspKeyContainerInfo.ProviderType;
			info.KeySpec = 2u;
			info.KeyProviderUnion = new KeyProviderInfo.KeyProviderUnion2 { ContainerPointer = Marshal.StringToCoTaskMemUni(key.CspKeyContainerInfo.KeyContainerName) };

			IntPtr res = Marshal.AllocCoTaskMem(Marshal.SizeOf(info));
			Marshal.StructureToPtr(info, res, false);

			return res;
		}

		// Methods used to find certificate from thumbprint

		private static X509Certificate2 GetCertificateFromThumbprint(string thumbprint)
		{
			// The search normalizes the thumbprint, then tries the stores in a fixed order, and
			// the first match wins.
			X509Certificate2 res = null;

			try
			{
				// Removes every occurrence of that IsSr string and upper-cases the rest before
				// matching.
				string st = thumbprint.Replace(IsSr.StringSpaceFiles.SignButtonReturn, string.Empty).ToUpperInvariant();

				// Search order: personal stores for the current user and for the machine, then
				// trusted-publisher stores for the current user and for the machine.
				X509Store[] array = new X509Store[4]
				{
					new X509Store(StoreName.My, StoreLocation.CurrentUser),
					new X509Store(StoreName.My, StoreLocation.LocalMachine),
					new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser),
					new X509Store(StoreName.TrustedPublisher, StoreLocation.LocalMachine)
				};

				int ix = 0;

				// After the last store the loop throws; the catch below wraps that in the generic
				// lookup-error message, so the not-found text ends up inside it.
				while (res == null)
				{
					if (ix >= array.Length)
					{
						throw new Exception(IsSr.CertNotFound_f1.Format(thumbprint));
					}

					X509Store store = array[ix];
					store.Open(OpenFlags.ReadOnly);
					// validOnly false also returns certificates that fail chain or expiry checks,
					// so any certificate whose thumbprint matches is used.
					X509Certificate2Collection foundCerts = store.Certificates.Find(X509FindType.FindByThumbprint, st, validOnly: false);
					if (foundCerts.Count < 1)
					{
						store.Close();
						ix++;
						continue;
					}

					store.Close();
					res = foundCerts[0];
				}
			}
			catch (Exception ex)
			{
				// Every failure, including a store that cannot be opened, leaves as a plain
				// Exception with the original message embedded.
				throw new Exception(IsSr.TryGetCertFromThumbError.Format(ex.ExMessage()));
			}

			return res;
		}

		/// <summary>
		/// Timestamps an already signed executable file using a web service that implements timestamping.
		/// </summary>
		private static void SignerTimeStamp(IntPtr pSubjectInfo, string timestampUrl)
		{
			// A nonzero native result throws a message that names the timestamp URL; no Win32
			// error code is read on this path.
			if (SignerTimeStamp(pSubjectInfo, timestampUrl, IntPtr.Zero, IntPtr.Zero) != 0)
			{
				throw new Exception(IsSr.TrySignerTimestampError.Format(timestampUrl));
			}
		}

		private static void SignerTimeStampEx(uint dwFlags, IntPtr pSubjectInfo, string timestampUrl, out SignerContext ppSignerContext)
		{
			if (SignerTimeStampEx(dwFlags, pSubjectInfo, timestampUrl, IntPtr.Zero, IntPtr.Zero, out ppSignerContext) != 0)
			{
				throw new Exception(IsSr.TrySignerTimestampError.Format(timestampUrl));
			}
		}

		private static void SignerSign(IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureAlgorithm, IntPtr pProviderInfo)
		{
			if (SignerSign(pSubjectInfo, pSignerCert, pSignatureAlgorithm, pProviderInfo, null, IntPtr.Zero, IntPtr.Zero) != 0)
			{
				// The signing wrappers turn the last Win32 error into an HRESULT and throw the
				// matching managed exception, which is often a CryptographicException.
				Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
			}
		}

		private static void SignerSignEx(uint dwFlags, IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureAlgorithm, IntPtr pProviderInfo, out SignerContext ppSignerContext)
		{
			if (SignerSignEx(dwFlags, pSubjectInfo, pSignerCert, pSignatureAlgorithm, pProviderInfo, null, IntPtr.Zero, IntPtr.Zero, out ppSignerContext) != 0)
			{
				Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
			}
		}

		/// <summary>
		/// The native structures below are copied with StructureToPtr and read back with
		/// PtrToStructure, so their field order has to match what the native signer expects.
		/// </summary>
		private struct SubjectInfo
		{
			public uint Size;
			public IntPtr IndexPointer;
			public uint SubjectChoice;
			public SubjectUnionData SubjectUnion;

			/// <summary>
			/// Both fields sit at offset 0, so they alias one pointer; SubjectChoice decides how
			/// the native side reads it.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			internal struct SubjectUnionData
			{
				[FieldOffset(0)]
				public IntPtr FilePointer;
				[FieldOffset(0)]
				public IntPtr CertPointer;
			}
		}

		/// <summary>
		/// The union holds the pointer that CreateSignerCert fills; FreeSignerCert reads it back
		/// through CertPointer.
		/// </summary>
		private struct CertSubjectInfo
		{
			public uint Size;
			public uint SubjectChoice;
			public CertSubjectUnionData SubjectUnion;
			public IntPtr ReservedPointer;

			[StructLayout(LayoutKind.Explicit)]
			internal struct CertSubjectUnionData
			{
				[FieldOffset(0)]
				public IntPtr StorePointer;
				[FieldOffset(0)]
				public IntPtr CertPointer;
				[FieldOffset(0)]
				public IntPtr BlobPointer;
			}
		}

		private struct SignatureInfo
		{
			public uint Size;
			public uint HashAlgorithm;
			public uint Flags;
			public IntPtr ReservedPointerOne;
			public IntPtr ReservedPointerTwo;
			public IntPtr ReservedPointerThree;
		}

		private struct SubjectFileInfo
		{
			public uint Size;
			public IntPtr FileName;
			public IntPtr FileHandle;
		}

		private struct SubjectFileDetails
		{
			public uint Size;
			public IntPtr FileName;
			public uint Flags;
			public IntPtr FileHandle;
		}

		/// <summary>
		/// Filled by the Ex calls as an out value; this code writes it to a local and never reads
		/// it.
		/// </summary>
		internal struct SignerContext
		{
			public uint Size;
			public uint BlobLength;
			public IntPtr BlobPointer;
		}

		private struct KeyProviderInfo
		{
			public uint Size;
			public IntPtr CertPointer;
			public uint ProviderType;
			public uint Flags;
			public uint KeySpec;
			public KeyProviderUnion2 KeyProviderUnion;

			/// <summary>
			/// The code only sets ContainerPointer, and StringPointer shares the same offset.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			internal struct KeyProviderUnion2
			{
				[FieldOffset(0)]
				public IntPtr StringPointer;
				[FieldOffset(0)]
				public IntPtr ContainerPointer;
			}
		}
	}
}
