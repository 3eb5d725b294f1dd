/*
 * Signs a file with Authenticode through the Windows Mssign32 signer API and optionally timestamps
 * it, using either a password-protected certificate file or a certificate found by thumbprint in
 * the local certificate stores. Each public entry point builds native structures in unmanaged
 * memory (subject file, signer certificate, signature settings and, for the file path, key
 * provider info) and passes their pointers to SignerSign or SignerSignEx, then to the matching
 * timestamp call when a URL is given. The Create helpers allocate nested blocks with AllocHGlobal,
 * and the Free helpers read the same pointers back to release them in the finally blocks.
 */
namespace IsUtils
{
	using System;
	using System.Runtime.InteropServices;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;
	
	public static class IsSignTool
	{
		#region SignerSign extern
		/// <summary>
		/// Raw Mssign32 and Crypt32 imports; the private wrappers further down turn their nonzero
		/// return codes into exceptions, so the signing methods call those wrappers rather than
		/// these directly.
		/// </summary>
		[DllImport("Mssign32.dll", EntryPoint = "SignerSign", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int SignerSign(
		  IntPtr pSubjectInfo,
		  IntPtr pSignerCert,
		  IntPtr pSignatureInfo,
		  IntPtr pProviderInfo,
		  [MarshalAs(UnmanagedType.LPWStr)] string pwszHttpTimeStamp,
		  IntPtr psRequest,
		  IntPtr pSipData);
		
		[DllImport("Mssign32.dll", EntryPoint = "SignerSignEx", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int SignerSignEx(
		  uint dwFlags,
		  IntPtr pSubjectInfo,
		  IntPtr pSignerCert,
		  IntPtr pSignatureInfo,
		  IntPtr pProviderInfo,
		  [MarshalAs(UnmanagedType.LPWStr)] string pwszHttpTimeStamp,
		  IntPtr psRequest,
		  IntPtr pSipData,
		  out SignerContext pSignerContext);
		
		[DllImport("Mssign32.dll", EntryPoint = "SignerTimeStamp", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int SignerTimeStamp(
		  IntPtr pSubjectInfo,
		  [MarshalAs(UnmanagedType.LPWStr)] string pwszHttpTimeStamp,
		  IntPtr psRequest,
		  IntPtr pSipData);
		
		[DllImport("Mssign32.dll", EntryPoint = "SignerTimeStampEx", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int SignerTimeStampEx(
		  uint dwFlags,
		  IntPtr pSubjectInfo,
		  [MarshalAs(UnmanagedType.LPWStr)] string pwszHttpTimeStamp,
		  IntPtr psRequest,
		  IntPtr pSipData,
		  out SignerContext pSignerContext);
		
		/// <summary>
		/// Returns a native certificate context that Crypt32 owns; FreeCertObject releases it with
		/// CertFreeCertificateContext through the selector's Subject field.
		/// </summary>
		[DllImport("Crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
		private static extern IntPtr CertCreateCertificateContext(
		  int dwCertEncodingType,
		  byte[] pbCertEncoded,
		  int cbCertEncoded);
		
		[DllImport("Crypt32.dll", SetLastError = true)]
		private static extern bool CertFreeCertificateContext(IntPtr pCertContext);
		#endregion
		
		#region Sign with thumbprint/cert
		/// <summary>
		/// Loads the certificate and its private key from certPath with certPassword, signs appPath
		/// with SignerSignEx, then timestamps when timestampUrl is non-empty. Returns true only
		/// when every step finishes without an exception; otherwise returns false with a readable
		/// message in exception, which stays empty on success.
		/// </summary>
		public static bool SignWithCert(string appPath, string certPath, string certPassword, string timestampUrl, out string exception)
		{
			IntPtr assemblyFile = IntPtr.Zero;
			IntPtr machineContext = IntPtr.Zero;
			IntPtr cert = IntPtr.Zero;
			IntPtr providerAndKeyContainer = IntPtr.Zero;
			bool result = false;
			X509Certificate2 certificate = null;
			exception = string.Empty;
			
			try
			{
				certificate = new X509Certificate2(certPath, certPassword);
				cert = CreateCertObject(certificate);
				assemblyFile = CreateSubjectInfoObject(appPath);
				machineContext = CreateSignatureInfoObject();
				// Returns IntPtr.Zero when the certificate has no private key or the key is not
				// CSP based; that zero is passed to SignerSignEx as the provider info unchanged.
				providerAndKeyContainer = CreateProviderAndKeyContainerObject(certificate);
				SignerContext pSignerContext;
				// A nonzero result throws from the wrapper, so timestamping is reached only after
				// a successful signature; the signer context written here is not read afterward.
				SignerSignEx(0, assemblyFile, cert, machineContext, providerAndKeyContainer, out pSignerContext);
				if (!string.IsNullOrEmpty(timestampUrl))
					SignerTimestampEx(0, assemblyFile, timestampUrl, out pSignerContext);
				result = true;
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				// Maps the exception's HRESULT to two specific messages; any other cryptographic
				// error keeps the original exception message.
				int errorHResult = Marshal.GetHRForException(ex);
				if (errorHResult == -2147024810) // wrong password
					exception = string.Format("The entered certificate password is invalid"); 
				else if (errorHResult == -2147024894) // file not found
					exception = string.Format("The file \"{0}\" could not be found", certPath);
				else
					exception = string.Format("Cryptographic exception: \"{0}\"", ex.Message);
			}
			catch (Exception ex)
			{
				// Timestamp failures arrive here as plain exceptions, so their message naming the
				// URL becomes the returned text.
				exception = ex.Message;
			}
			finally
			{
				// Each release is guarded by a zero check because the try block can stop after
				// creating only some objects; if the X509Certificate2 constructor throws, all four
				// pointers are still zero and only the certificate null check applies.
				if (cert != IntPtr.Zero)
				{
					Marshal.DestroyStructure(cert, typeof(SignerCertInfo));
					FreeCertObject(cert);
				}
				if (assemblyFile != IntPtr.Zero)
				{
					Marshal.DestroyStructure(assemblyFile, typeof(SignerSubjectInfo));
					FreeSubjectInfoObject(assemblyFile);
				}
				if (machineContext != IntPtr.Zero)
				{
					Marshal.DestroyStructure(machineContext, typeof(SignatureInfo));
					Marshal.FreeHGlobal(machineContext);
				}
				if (providerAndKeyContainer != IntPtr.Zero)
				{
					Marshal.DestroyStructure(providerAndKeyContainer, typeof(CryptKeyProvInfo));
					FreeProviderInfoObject(providerAndKeyContainer);
				}
				if (certificate != null)
					certificate.Dispose();
			}
			
			return result;
		}
		
		/// <summary>
		/// Same flow as SignWithCert, but the certificate is looked up by thumbprint, signing uses
		/// SignerSign without provider info, and errors reach the caller as exceptions instead of a
		/// result flag.
		/// </summary>
		public static void SignWithThumbprint(string appPath, string thumbprint, string timestampUrl)
		{
			IntPtr cert = IntPtr.Zero;
			IntPtr assemblyFile = IntPtr.Zero;
			IntPtr machineContext = IntPtr.Zero;
			// Stays IntPtr.Zero and is passed as pProviderInfo, so SignerSign gets no explicit key
			// provider information.
			IntPtr certContext = IntPtr.Zero;
			try
			{
				cert = CreateCertObject(thumbprint);
				assemblyFile = CreateSubjectInfoObject(appPath);
				machineContext = CreateSignatureInfoObject();
				SignerSign(assemblyFile, cert, machineContext, certContext);
				if (!string.IsNullOrEmpty(timestampUrl))
					SignerTimestamp(assemblyFile, timestampUrl);
			}
			catch (CryptographicException ex)
			{
				string exception = string.Format("Cryptographic exception: \"{0}\"", ex.Message);
				// A bare throw rethrows the caught exception unchanged, keeping its stack trace.
				throw;
			}
			catch (Exception ex)
			{
				string exception = ex.Message;
				throw;
			}
			finally
			{
				// Same guarded cleanup as SignWithCert, minus the provider block, which this
				// method never allocates.
				if (cert != IntPtr.Zero)
				{
					Marshal.DestroyStructure(cert, typeof(SignerCertInfo));
					FreeCertObject(cert);
				}
				if (assemblyFile != IntPtr.Zero)
				{
					Marshal.DestroyStructure(assemblyFile, typeof(SignerSubjectInfo));
					FreeSubjectInfoObject(assemblyFile);
				}
				if (machineContext != IntPtr.Zero)
				{
					Marshal.DestroyStructure(machineContext, typeof(SignatureInfo));
					Marshal.FreeHGlobal(machineContext);
				}
			}
		}
		
		#endregion
		
		#region Create Signature Objects
		/// <summary>
		/// Builds a SignerSubjectInfo that points at the file to sign and returns it in a new
		/// unmanaged block. Three nested allocations hang off it: the index slot, the UTF-16 path
		/// and the file info struct; FreeSubjectInfoObject releases exactly these plus the outer
		/// block.
		/// </summary>
		private static IntPtr CreateSubjectInfoObject(string pathToAssembly)
		{
			SignerSubjectInfo assemblyStruct = new SignerSubjectInfo();
			IntPtr assemblyPtr = IntPtr.Zero;
	
			assemblyStruct.Size = (uint)Marshal.SizeOf(typeof(SignerSubjectInfo));
			assemblyStruct.IndexPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)));
			Marshal.StructureToPtr(0, assemblyStruct.IndexPointer, false);
			// The choice value tells the API which union member is filled; here it is paired with
			// FileInfo.
			assemblyStruct.SubjectChoice = 1;
			IntPtr fileNamePtr = Marshal.StringToHGlobalUni(pathToAssembly);
			CertStoreInfo fileInfo = new CertStoreInfo();
			fileInfo.Size = (uint)Marshal.SizeOf(typeof(CertStoreInfo));
			// Despite the field name, CertStore receives the path string pointer, and
			// FreeSubjectInfoObject frees the path from this field.
			fileInfo.CertStore = fileNamePtr;
			fileInfo.Policy = IntPtr.Zero;
			assemblyStruct.Subject = new SignerSubjectInfo.SubjectUnion() { FileInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CertStoreInfo))) };
			Marshal.StructureToPtr(fileInfo, assemblyStruct.Subject.FileInfo, false);
			assemblyPtr = Marshal.AllocHGlobal(Marshal.SizeOf(assemblyStruct));
			Marshal.StructureToPtr(assemblyStruct, assemblyPtr, false);
			return assemblyPtr;
		}
		/// <summary>
		/// Strips spaces and upper-cases the thumbprint, so "ab cd Ef" becomes "ABCDEF", then
		/// searches current-user Personal, local-machine Personal, current-user TrustedPublisher
		/// and local-machine TrustedPublisher in that order, returning the first match from the
		/// first store that has one. validOnly is false, so certificates are matched without
		/// validity checks.
		/// </summary>
		private static X509Certificate2 GetCert(string thumbprint)
		{
			try
			{
				string z = thumbprint.Replace(" ", string.Empty).ToUpperInvariant();
				X509Store[] xcsStore = new X509Store[4] {
					new X509Store(StoreName.My, StoreLocation.CurrentUser),
					new X509Store(StoreName.My, StoreLocation.LocalMachine),
					new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser),
					new X509Store(StoreName.TrustedPublisher, StoreLocation.LocalMachine)
				};
				X509Certificate2 certResult = default;
				X509Certificate2Collection matches;
				foreach (X509Store store in xcsStore)
				{
					store.Open(OpenFlags.ReadOnly);
					matches = store.Certificates.Find(X509FindType.FindByThumbprint, z, false);
					if (matches.Count >= 1)
					{
						certResult = matches[0];
						store.Close();
						return certResult;
					}
					else
					{
						store.Close();
					}
				}
				// Reached only when no store matched; the catch below wraps this too, so callers
				// see the message with an "Exception:" prefix.
				throw new Exception(string.Format("Certificate with thumbprint \"{0}\" was not found", thumbprint));
			}
			catch (Exception ex)
			{
				// Every failure, including an invalid store open, is rethrown as a plain Exception
				// carrying only the inner message.
				throw new Exception(string.Format("Exception: \"{0}\"", ex.Message));
			}
		}
		
		/// <summary>
		/// Builds a SignerCertInfo whose union points to a CertSelector holding a native
		/// certificate context created from the certificate's raw encoded bytes. FreeCertObject
		/// releases the returned block, the nested selector and the context.
		/// </summary>
		private static IntPtr CreateCertObject(string thumbprint)
		{
			var cert = GetCert(thumbprint);
			var structCertInfo = new SignerCertInfo();
			structCertInfo.Size = (uint)Marshal.SizeOf(typeof(SignerCertInfo));
			structCertInfo.Choice = 2;
			structCertInfo.Union = new SignerCertInfo.CertUnion() { BlobInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CertSelector))) };
			structCertInfo.StoreHandle = IntPtr.Zero;
			// If CertCreateCertificateContext returns zero, Subject stays zero and FreeCertObject
			// skips freeing the context.
			IntPtr rgbCertEncoded = CertCreateCertificateContext(65537, cert.GetRawCertData(), cert.GetRawCertData().Length);
			CertSelector spcStruct = new CertSelector();
			spcStruct.Size = (uint)Marshal.SizeOf(typeof(CertSelector));
			spcStruct.Subject = rgbCertEncoded;
			spcStruct.Choice = 2;
			spcStruct.StoreHandle = IntPtr.Zero;
			Marshal.StructureToPtr(spcStruct, structCertInfo.Union.BlobInfo, false);
			IntPtr csPointer = Marshal.AllocHGlobal(Marshal.SizeOf(structCertInfo));
			Marshal.StructureToPtr(structCertInfo, csPointer, false);
			return csPointer;
		}
		
		/// <summary>
		/// Same construction as the thumbprint overload, for a certificate the caller already
		/// loaded.
		/// </summary>
		private static IntPtr CreateCertObject(X509Certificate2 cert)
		{
			var structCertInfo = new SignerCertInfo();
			structCertInfo.Size = (uint)Marshal.SizeOf(typeof(SignerCertInfo));
			structCertInfo.Choice = 2;
			structCertInfo.Union = new SignerCertInfo.CertUnion() { BlobInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CertSelector))) };
			structCertInfo.StoreHandle = IntPtr.Zero;
			IntPtr rgbCertEncoded = CertCreateCertificateContext(65537, cert.GetRawCertData(), cert.GetRawCertData().Length);
			CertSelector spcStruct = new CertSelector();
			spcStruct.Size = (uint)Marshal.SizeOf(typeof(CertSelector));
			spcStruct.Subject = rgbCertEncoded;
			spcStruct.Choice = 2;
			spcStruct.StoreHandle = IntPtr.Zero;
			Marshal.StructureToPtr(spcStruct, structCertInfo.Union.BlobInfo, false);
			IntPtr csPointer = Marshal.AllocHGlobal(Marshal.SizeOf(structCertInfo));
			Marshal.StructureToPtr(structCertInfo, csPointer, false);
			return csPointer;
		}
		
		/// <summary>
		/// Fills only the size and hash algorithm; the attribute choice is zero and every attribute
		/// pointer is null. The hash algorithm identifier comes from BlobArrayReader rather than
		/// being written inline.
		/// </summary>
		private static IntPtr CreateSignatureInfoObject()
		{
			var signatureInfo = new SignatureInfo();
			signatureInfo.Size = (uint)Marshal.SizeOf(typeof(SignatureInfo));
			signatureInfo.HashAlgorithm = (uint)BlobArrayReader.GetInt32(1282);
			signatureInfo.AttrChoice = 0;
			signatureInfo.AttrAuthCode = IntPtr.Zero;
			signatureInfo.Authenticated = IntPtr.Zero;
			signatureInfo.Unauthenticated = IntPtr.Zero;
			IntPtr hprov = Marshal.AllocHGlobal(Marshal.SizeOf(signatureInfo));
			Marshal.StructureToPtr(signatureInfo, hprov, false);
			return hprov;
		}
		
		/// <summary>
		/// Describes where the private key lives, taking the container name, provider name and
		/// provider type from the key's CspKeyContainerInfo, with KeySpec fixed at 2. The two
		/// strings are copied to unmanaged memory and freed later by FreeProviderInfoObject.
		/// </summary>
		private static IntPtr CreateProviderAndKeyContainerObject(X509Certificate2 cert)
		{
			if (cert == null || !cert.HasPrivateKey)
				return IntPtr.Zero;
	
			// A key that does not implement ICspAsymmetricAlgorithm (a CNG key) is null here, so
			// SignerSignEx also receives no provider info for it.
			ICspAsymmetricAlgorithm asAlgorithm = cert.PrivateKey as ICspAsymmetricAlgorithm;
	
			if (asAlgorithm == null)
				return IntPtr.Zero;
	
			var providerAndKeyContainerPtr = IntPtr.Zero;
			var providerInfo = new CryptKeyProvInfo();
			providerInfo.Size = (uint)Marshal.SizeOf(typeof(CryptKeyProvInfo));
			providerInfo.KeySpec = 2;
			providerInfo.KeyContainer = new CryptKeyProvInfo.KeyNameUnion() { ContainerName = Marshal.StringToHGlobalUni(asAlgorithm.CspKeyContainerInfo.KeyContainerName) };
			providerInfo.ProviderName = Marshal.StringToHGlobalUni(asAlgorithm.CspKeyContainerInfo.ProviderName);
			providerInfo.ProviderType = (uint)asAlgorithm.CspKeyContainerInfo.ProviderType;
			providerAndKeyContainerPtr = Marshal.AllocHGlobal(Marshal.SizeOf(providerInfo));
			Marshal.StructureToPtr(providerInfo, providerAndKeyContainerPtr, false);
			return providerAndKeyContainerPtr;
		}
		
		/// <summary>
		/// Reads the struct back to recover its nested pointers, frees the index slot, the path
		/// string and the file info block, and frees the outer block last because the nested
		/// pointers are read from it.
		/// </summary>
		private static void FreeSubjectInfoObject(IntPtr ptr)
		{
			var info = (SignerSubjectInfo)Marshal.PtrToStructure(ptr, typeof(SignerSubjectInfo));
			Marshal.FreeHGlobal(info.IndexPointer);
			if (info.Subject.FileInfo != IntPtr.Zero)
			{
				var fileInfo = (CertStoreInfo)Marshal.PtrToStructure(info.Subject.FileInfo, typeof(CertStoreInfo));
				Marshal.FreeHGlobal(fileInfo.CertStore);
				Marshal.FreeHGlobal(info.Subject.FileInfo);
			}
			Marshal.FreeHGlobal(ptr);
		}
		
		/// <summary>
		/// Frees the certificate context with CertFreeCertificateContext rather than FreeHGlobal
		/// because Crypt32 allocated it, then the selector block, then the outer block.
		/// </summary>
		private static void FreeCertObject(IntPtr ptr)
		{
			var info = (SignerCertInfo)Marshal.PtrToStructure(ptr, typeof(SignerCertInfo));
			if (info.Union.BlobInfo != IntPtr.Zero)
			{
				var selector = (CertSelector)Marshal.PtrToStructure(info.Union.BlobInfo, typeof(CertSelector));
				if (selector.Subject != IntPtr.Zero)
					CertFreeCertificateContext(selector.Subject);
				Marshal.FreeHGlobal(info.Union.BlobInfo);
			}
			Marshal.FreeHGlobal(ptr);
		}
		
		/// <summary>
		/// Frees both strings from CreateProviderAndKeyContainerObject before the block that holds
		/// their pointers.
		/// </summary>
		private static void FreeProviderInfoObject(IntPtr ptr)
		{
			var info = (CryptKeyProvInfo)Marshal.PtrToStructure(ptr, typeof(CryptKeyProvInfo));
			Marshal.FreeHGlobal(info.ProviderName);
			Marshal.FreeHGlobal(info.KeyContainer.ContainerName);
			Marshal.FreeHGlobal(ptr);
		}
		#endregion
		
		#region SignerSign
		/// <summary>
		/// Passes no timestamp URL, request or SIP data, so signing and timestamping stay separate
		/// calls. Any nonzero return becomes an exception built from the last Win32 error, which
		/// SetLastError on the import preserves.
		/// </summary>
		private static void SignerSign(IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureInfo, IntPtr pProviderInfo)
		{
			if (SignerSign(pSubjectInfo, pSignerCert, pSignatureInfo, pProviderInfo, null, IntPtr.Zero, IntPtr.Zero) != 0)
				Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
		}
		
		private static void SignerSignEx(uint dwFlags, IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureInfo, IntPtr pProviderInfo, out SignerContext a)
		{
			if (SignerSignEx(dwFlags, pSubjectInfo, pSignerCert, pSignatureInfo, pProviderInfo, null, IntPtr.Zero, IntPtr.Zero, out a) != 0)
				Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
		}
		#endregion
		
		#region SignerTimestamp
		/// <summary>
		/// A failed timestamp throws a plain Exception naming the URL instead of an HRESULT-based
		/// exception.
		/// </summary>
		private static void SignerTimestamp(IntPtr pSubjectInfo, string timestampUrl)
		{
			if (SignerTimeStamp(pSubjectInfo, timestampUrl, IntPtr.Zero, IntPtr.Zero) != 0)
				throw new Exception(string.Format("Failed to timestamp the signed object from the time stamp URL \"{0}\"", timestampUrl));
		}
		
		private static void SignerTimestampEx(uint dwFlags, IntPtr pSubjectInfo, string timestampUrl, out SignerContext a)
		{
			if (SignerTimeStampEx(dwFlags, pSubjectInfo, timestampUrl, IntPtr.Zero, IntPtr.Zero, out a) != 0)
				throw new Exception(string.Format("Failed to extend the time stamp signature from the time stamp URL \"{0}\"", timestampUrl));
		}
		
		#endregion
		
		#region Structs
		
		/// <summary>
		/// Structs use C#'s default sequential layout, so their fields marshal in declared order;
		/// each Size field is set by the Create helpers to Marshal.SizeOf of its struct.
		/// </summary>
		private struct SignerSubjectInfo
		{
			public uint Size;
			public IntPtr IndexPointer;
			public uint SubjectChoice;
			public SubjectUnion Subject;
		
			/// <summary>
			/// Explicit layout with every field at offset 0 makes the members overlap like a native
			/// union; only the member selected by the choice field is meaningful.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			internal struct SubjectUnion
			{
				[FieldOffset(0)]
				public IntPtr FileInfo;
				[FieldOffset(0)]
				public IntPtr BlobInfo;
			}
		}
		
		private struct SignerCertInfo
		{
			public uint Size;
			public uint Choice;
			public CertUnion Union;
			public IntPtr StoreHandle;

			[StructLayout(LayoutKind.Explicit)]
			internal struct CertUnion
			{
				[FieldOffset(0)]
				public IntPtr FileInfo;
				[FieldOffset(0)]
				public IntPtr BlobInfo;
				[FieldOffset(0)]
				public IntPtr StoreInfo;
			}
		}
		
		private struct SignatureInfo
		{
			public uint Size;
			public uint HashAlgorithm;
			public uint AttrChoice;
			public IntPtr AttrAuthCode;
			public IntPtr Authenticated;
			public IntPtr Unauthenticated;
		}
		
		private struct CertStoreInfo
		{
			public uint Size;
			public IntPtr CertStore;
			public IntPtr Policy;
		}
		
		private struct CertSelector
		{
			public uint Size;
			public IntPtr Subject;
			public uint Choice;
			public IntPtr StoreHandle;
		}
		
		/// <summary>
		/// Receives the output of the Ex calls; the methods in this class discard it.
		/// </summary>
		private struct SignerContext
		{
			public uint Size;
			public uint SignerCount;
			public IntPtr Contexts;
		}
		
		private struct CryptKeyProvInfo
		{
			public uint Size;
			public IntPtr ProviderName;
			public uint ProviderType;
			public uint Flags;
			public uint KeySpec;
			public KeyNameUnion KeyContainer;

			/// <summary>
			/// Buffer and ContainerName share one pointer; FreeProviderInfoObject frees it through
			/// ContainerName.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			internal struct KeyNameUnion
			{
				[FieldOffset(0)]
				public IntPtr Buffer;
				[FieldOffset(0)]
				public IntPtr ContainerName;
			}
		}
		#endregion
	}
}
