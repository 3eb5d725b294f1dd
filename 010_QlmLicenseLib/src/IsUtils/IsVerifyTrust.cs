using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace IsUtils
{
	/// <summary>
	/// Verify that a file in on the local computer can be trusted
	/// </summary>
	public static class IsVerifyTrust
	{
		private const uint WTD_UI_NONE = 2u;
		private const uint WTD_REVOKE_WHOLECHAIN = 1u;
		private const uint WTD_CHOICE_FILE = 1u;
		private const uint WTD_STATEACTION_VERIFY = 1u;
		private const uint WTD_STATEACTION_CLOSE = 2u;
		private const uint WTD_REVOCATION_CHECK_CHAIN = 64u;

		/// <summary>
		/// Reasons a file failed trust verification.
		/// </summary>
		public enum VerifyFailure
		{
			None = 0,
			FileMissing = 1,
			NotTrusted = 2,
			PublisherMismatch = 3
		}

		/// <summary>
		/// Accept only HTTPS URLs, apart from exempted ones, for downloads.
		/// </summary>
		public static bool IsSecureUpdateUrl(string url)
		{
			// Null or empty input is rejected without trying to build a Uri.
			if (string.IsNullOrEmpty(url))
				return false;
			try
			{
				// Relative or malformed strings throw here and are caught below as not secure.
				Uri u = new Uri(url, UriKind.Absolute);
				// Exempt addresses pass whatever their scheme, so this check comes before the
				// HTTPS test.
				if (UriChecker.IsExempt(u))
					return true;
				return u.Scheme.Equals(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Verify trust chain and optional Authenticode signer for installer / package paths.
		/// </summary>
		public static bool IsFileTrusted(string filePath, string pinnedPublisher, out VerifyFailure failureReason, out string detail)
		{
			failureReason = VerifyFailure.None;
			detail = string.Empty;
			// Missing files are reported separately so callers can tell absence apart from a bad
			// signature.
			if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
			{
				failureReason = VerifyFailure.FileMissing;
				return false;
			}
			if (!IsAuthenticodeTrusted(filePath, out detail))
			{
				failureReason = VerifyFailure.NotTrusted;
				return false;
			}
			// The publisher check runs only after the chain is trusted, and only when a publisher
			// is pinned.
			if (!string.IsNullOrEmpty(pinnedPublisher))
			{
				if (!SignerSubjectMatchesPublisher(filePath, pinnedPublisher, out detail))
				{
					failureReason = VerifyFailure.PublisherMismatch;
					// On mismatch the detail holds the pinned publisher, replacing the error text
					// from the match check.
					detail = pinnedPublisher;
					return false;
				}
			}
			return true;
		}

		private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 =
			new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");

		private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		// call from outside
		public static bool IsAuthenticodeTrusted(string filePath, out string statusCode)
		{
			statusCode = string.Empty;
			try
			{
				// Guid of checking type
				var guidVerify = WINTRUST_ACTION_GENERIC_VERIFY_V2;

				// descriptor
				TrustFileInfo winTrustFileInfo = new TrustFileInfo();

				// get struct size
				winTrustFileInfo.CbStruct = (uint)Marshal.SizeOf(typeof(TrustFileInfo));

				// path to exe file
				winTrustFileInfo.FilePath = filePath;

				// assign zero to start
				winTrustFileInfo.FileHandle = IntPtr.Zero;

				// assign zero to start
				winTrustFileInfo.KnownSubject = IntPtr.Zero;

				// allocate memory block for the file descriptor
				IntPtr pFileInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(TrustFileInfo)));
				try
				{
					// copy file descriptor to allocated memory
					Marshal.StructureToPtr(winTrustFileInfo, pFileInfo, false);

					// create trust data object
					TrustData winTrustData = new TrustData();

					// get struct size
					winTrustData.CbStruct = (uint)Marshal.SizeOf(typeof(TrustData));

					// assign zero to start
					winTrustData.PolicyCallbackData = IntPtr.Zero;

					// Ignored by WinVerifyTrust()
					winTrustData.SipClientData = IntPtr.Zero;

					// don't display UI
					winTrustData.UiChoice = WTD_UI_NONE;

					// check revocation of the whole chain
					winTrustData.RevocationChecks = WTD_REVOKE_WHOLECHAIN;

					// verify a file
					winTrustData.UnionChoice = WTD_CHOICE_FILE;

					// give implementation a pointer
					winTrustData.FileInfo = pFileInfo;

					// verify the file
					winTrustData.StateAction = WTD_STATEACTION_VERIFY;
					// StateData must start at zero; WinVerifyTrust fills it during verify and the
					// close call releases it.
					winTrustData.StateData = IntPtr.Zero;
					winTrustData.UrlReference = IntPtr.Zero;
					// Together with the whole-chain revocation setting, this asks for revocation
					// checks on every certificate in the chain, which may need network access.
					winTrustData.ProvFlags = WTD_REVOCATION_CHECK_CHAIN;
					winTrustData.UiContext = 0;

					// call WinVerifyTrust in same process
					int result = WinVerifyTrust(INVALID_HANDLE_VALUE, ref guidVerify, ref winTrustData);

					// release the verification state
					winTrustData.StateAction = WTD_STATEACTION_CLOSE;
					// The close call reuses the same struct so the state handle from the verify
					// call is freed; its own result is ignored.
					WinVerifyTrust(INVALID_HANDLE_VALUE, ref guidVerify, ref winTrustData);

					// Any nonzero result counts as untrusted; the hex code is kept so the cause
					// can be looked up.
					if (result != 0)
					{
						// not trusted
						statusCode = string.Concat("from WinVerifyTrust ", result.ToString("X"));
						return false;
					}
					else
					{
						// trusted
						return true;
					}
				}
				finally
				{
					// The unmanaged file descriptor is freed on every path, including early
					// returns and exceptions.
					Marshal.FreeHGlobal(pFileInfo);
				}
			}
			catch (Exception ex)
			{
				statusCode = ExceptionFormatter.GetErrorMessage(ex);
				return false;
			}
		}


		// this is the DLLImport data
		[DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", ExactSpelling = true, CharSet = CharSet.Unicode)]
		private static extern int WinVerifyTrust(
			IntPtr hWnd,
			[In] ref Guid pgActionID,
			[In, Out] ref TrustData pWinTrustData);


		// these declarations have been converted from native to managed code
		private struct TrustFileInfo
		{
			public uint CbStruct;
			/// <summary>
			/// Marshalled as a wide string to match the Unicode import.
			/// </summary>
			[MarshalAs(UnmanagedType.LPWStr)]
			public string FilePath;
			public IntPtr FileHandle;
			public IntPtr KnownSubject;
		}

		/// <summary>
		/// Field order and types must match the native layout exactly, because CbStruct reports
		/// this struct's size to the API.
		/// </summary>
		internal struct TrustData
		{
			public uint CbStruct;
			public IntPtr PolicyCallbackData;
			public IntPtr SipClientData;
			public uint UiChoice;
			public uint RevocationChecks;
			public uint UnionChoice;
			public IntPtr FileInfo;
			public uint StateAction;
			public IntPtr StateData;
			public IntPtr UrlReference;
			public uint ProvFlags;
			public uint UiContext;
		}

        // call from outside
		public static bool SignerSubjectMatchesPublisher(string filePath, string pinnedPublisher, out string error)
		{
			error = string.Empty;
			try
			{
				// This throws when the file carries no signature, and the catch reports that as a
				// mismatch.
				using var signer = System.Security.Cryptography.X509Certificates.X509Certificate.CreateFromSignedFile(filePath);
				using var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(signer);
				string subject = cert.Subject;
				string simpleName = cert.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false);
				// The pin must equal either the whole subject name or the signer's simple name.
				if (string.Equals(subject, pinnedPublisher, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(simpleName, pinnedPublisher, StringComparison.OrdinalIgnoreCase))
					return true;
				error = pinnedPublisher;
				return false;
			}
			catch (Exception ex)
			{
				error = ExceptionFormatter.GetErrorMessage(ex);
				return false;
			}
		}
	}
}
