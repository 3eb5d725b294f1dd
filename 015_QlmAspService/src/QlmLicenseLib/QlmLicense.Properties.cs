/*
 * Part of QlmLicense holding its configurable settings, the background validation timer, gzip and
 * XML helpers, and the mapping from license model to license type. The setters for
 * ValidateOnServer, QlmTimerFrequency and QlmTimerDelayStart call RestartQlmTimer only when the
 * value actually changes, and it rebuilds the timer from those three fields. The compression
 * helpers all funnel through CopyStream, with UTF-8 on the text side. Both license-type methods
 * split on engine version: engines below 7.5.15 get a coarse permanent-or-trial answer, newer
 * engines a distinct type per model.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Reflection;
using System.Threading;
using System.Net.Mail;
using System.Text;
using Microsoft.Win32;
using System.IO.Compression;
using System.Security.Cryptography;
using MimeKit;

namespace QlmLicenseLib
{
	#region QlmLicense Class
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region Private Data Members
		private bool IsValidationAvailable
		{
			get
			{
				return true;
			}
		}

		private bool IsTimerAvailable
		{
			get
			{
				return true;
			}
		}

		private bool CanRunLicenseCheck()
		{
			return true;
		}

		private bool CanRefreshLicense()
		{
			return true;
		}

		/// <summary>
		/// True when the network license manager's settings dictionary holds the "licenseskey"
		/// entry.
		/// </summary>
		private bool IsNetLicenseFlagSet
		{
			get
			{


				if (netLicenseMgr.LicenceSettingsDictionary.ContainsKey ("licenseskey") == false)
				{
					return false;
				}
				return true;
			}
		}
		#endregion

		#region Public Properties

		public ELicenseEngineLibrary LicenseEngineLibrary
		{
			get
			{
				return licenseEngineLibrary;
			}
			set
			{
				licenseEngineLibrary = ELicenseEngineLibrary.DotNet;
			}
		}

		public string ProductName
		{
			get
			{
				return productName;
			}
			set
			{
				productName = value;
			}
		}

		public string SdkLicense
		{
			set
			{
				// Dashes are stripped so a key typed in groups matches its plain form, e.g.
				// "ABC-DEF" is stored as "ABCDEF"; null or empty is stored unchanged.
				if (!string.IsNullOrEmpty (value))
				{
					sdkLicense = value.Replace ("-", "");
				}
				else
				{
					// blank out the string if value is NULL
					sdkLicense = value;
				}
			}
		}

		public string ComputerIdentifier
		{
			get
			{
				return computerID;
			}
			set
			{
				computerID = value;
			}
		}

		public int MaxDaysOffline
		{
			get
			{
				return maxDaysOffline;
			}
			set
			{
				maxDaysOffline = value;
			}
		}

		public int MaxDaysOfflineDuringTrial
		{
			get
			{
				return maxDaysOfflineDuringTrial;
			}
			set
			{
				maxDaysOfflineDuringTrial = value;
			}
		}

		public bool MaxDaysOfflineTimerEnabled
		{
			get
			{
				return maxDaysOfflineTimerEnabled;
			}
			set
			{
				maxDaysOfflineTimerEnabled = value;
			}
		}

		public EOfflinePeriodExceededAction OfflinePeriodExceededAction
		{
			get
			{
				return offlinePeriodExceededAction;
			}
			set
			{
				offlinePeriodExceededAction = value;
			}
		}

		public bool ValidateOnServer
		{
			get
			{
				return validateOnServer;
			}
			set
			{
				// Restarting only on a real change avoids tearing down and recreating the timer
				// when the same value is set again.
				if (validateOnServer != value)
				{
					validateOnServer = value;
					this.RestartQlmTimer ();
				}
			}
		}

		public bool PublishAnalytics
		{
			get
			{
				return publishAnalytics;
			}
			set
			{
				publishAnalytics = value;
			}
		}

		public bool DownloadLicenseFile
		{
			get
			{
				return downloadLicenseFile;
			}
			set
			{
				downloadLicenseFile = value;
			}
		}

		public bool DownloadProductProperties
		{
			get
			{
				return downloadProductProperties;
			}
			set
			{
				downloadProductProperties = value;
			}
		}

		public string RsaPublicKey
		{
			get
			{
				return rsaPublicKey;
			}
			set
			{
				rsaPublicKey = value;
			}
		}
		public string PreviousRsaPublicKeys
		{
			get
			{
				return previousRsaPublicKeys;
			}
			set
			{
				previousRsaPublicKeys = value;
			}
		}
		public string PreviousPublicKeys
		{
			get
			{
				return previousPublicKeys;
			}
			set
			{
				previousPublicKeys = value;
			}
		}

		public bool ValidateDllIntegrity
		{
			get
			{
				return validateIntegrity;
			}
			set
			{
				validateIntegrity = value;
			}
		}

		public string ApplicationVersion
		{
			get
			{

				// An explicitly set version always wins; the entry assembly's version is only a
				// fallback.
				if (!string.IsNullOrEmpty (applicationVersion))
				{
					return applicationVersion;
				}

				try
				{
					// GetEntryAssembly can return null, for instance when the process was started
					// by unmanaged code, so each level is checked before use.
					Assembly asm = Assembly.GetEntryAssembly ();
					if (asm != null)
					{
						AssemblyName asmName = asm.GetName ();
						if (asmName != null)
						{
							if (asmName.Version != null)
							{
								return asmName.Version.ToString ();
							}
						}
					}

				}
				catch (Exception ex)
				{
					// A failure is logged with code 640 and falls through to return the stored
					// field, which is null or empty at that point.
					WriteErrorInternal (EEventType.Error, 640, "ApplicationVersion", "ApplicationVersion " + ex.Message);
				}
				return applicationVersion;
			}
			set
			{
				applicationVersion = value;
			}
		}

		/// <summary>
		/// Reinterprets the raw bytes as in-memory chars, two bytes per char, without any text
		/// decoding, so the buffer is expected to hold an even byte count.
		/// </summary>
		private string BytesToCharString(byte[] buffer)
		{
			char[] cc = new char[buffer.Length / sizeof (char)];
			System.Buffer.BlockCopy (buffer, 0, cc, 0, buffer.Length);
			return new string (cc);
		}

		private void CopyStream(Stream srcStream, Stream destStream) 
		{ 
			byte[] buffer;
			int bytesRead; 
			buffer = new byte[4096];  
			// Copies in 4096-byte chunks until Read returns 0, which marks the end of the source
			// stream.
			while ((bytesRead = srcStream.Read(buffer, 0, buffer.Length)) > 0)  
				destStream.Write(buffer, 0, bytesRead); 
		} 

		/// <summary>
		/// Reads the whole gzip stream into buffer, growing it as needed, and returns the number of
		/// bytes filled; bytes past that count are unused space.
		/// </summary>
		private static int DecompressIntoBuffer(GZipStream srcStream, ref byte[] buffer)
		{
			int bytesTotal = 0;
			int bytesRead = 0;
			int localBufferSize = buffer.Length;
			// Each read asks for up to 100 bytes at the current end, so the incoming buffer needs
			// room for at least 100 bytes before the first read.
			while ((bytesRead = srcStream.Read (buffer, bytesTotal, 100)) > 0)
			{
				bytesTotal = bytesTotal + bytesRead;
				// The buffer doubles once fewer than 100 free bytes remain; e.g. starting at 256,
				// after two full reads the total is 200, 300 >= 256, so it grows to 512.
				if (bytesTotal + 100 >= localBufferSize)
				{
					localBufferSize = (localBufferSize * 2);
					Array.Resize (ref buffer, localBufferSize);
				}
			}
			return bytesTotal;
		}



		private void DecompressFile (string srcFile, string destFile)
		{
			using (FileStream fs = new FileStream (srcFile, FileMode.Open, FileAccess.Read))
			{
				// The destination file is created or truncated; the gzip stream is disposed before
				// the output stream so all decompressed data is written before the file closes.
				using (FileStream outStream = new FileStream (destFile, FileMode.Create, FileAccess.Write))
				{
					using (GZipStream cs = new GZipStream (fs, CompressionMode.Decompress))
					{
						CopyStream (cs, outStream);
					}
				}
			}
		}

		private DataSet ParseXmlToDataSet (string licenseFile)
		{

			XmlParserContext context = null;
			XmlTextReader reader = null;
			NameTable nt = new NameTable ();
			var nsManager = new XmlNamespaceManager (nt);

			// Registers the "fn" prefix in the parser context so documents using that prefix parse
			// without declaring it themselves.
			nsManager.AddNamespace ("fn", "http://www.w3.org/2005/xpath-functions");
			context = new XmlParserContext (null, nsManager, null, XmlSpace.None);
			reader = new XmlTextReader (licenseFile, XmlNodeType.Document, context);
			// With no resolver, external DTDs and entities referenced by the file are not fetched
			// while reading.
			reader.XmlResolver = null;
			DataSet xmldata = new DataSet ();
			// Auto mode lets DataSet infer the schema from the document when none is embedded.
			xmldata.ReadXml (reader, XmlReadMode.Auto);
			return xmldata;
		}

		private string DecompressBytesToString (byte [] data)
		{
			using (MemoryStream msCompressed = new MemoryStream (data))
			{
				using (MemoryStream msUncompressed = new MemoryStream ())
				{
					using (GZipStream gz = new GZipStream (msCompressed, CompressionMode.Decompress))
					{
						CopyStream (gz, msUncompressed);
					}
					// Decompressed bytes are read as UTF-8, matching CompressStringToBytes.
					return Encoding.UTF8.GetString (msUncompressed.ToArray ());
				}
			}
		}
		private byte [] CompressStringToBytes (string data)
		{
			using (MemoryStream msSource = new MemoryStream (Encoding.UTF8.GetBytes (data)))
			{
				using (MemoryStream msCompressed = new MemoryStream ())
				{
					// The gzip stream must be disposed before ToArray so its final block and
					// footer are flushed; ToArray still works after the inner MemoryStream is
					// closed by that dispose.
					using (GZipStream gz = new GZipStream (msCompressed, CompressionMode.Compress))
					{
						CopyStream (msSource, gz);
					}
					return msCompressed.ToArray ();
				}
			}
		}

		private string DecodeMultibyteText (string text)
		{
			byte [] bytes = null;
			// A UTF-8 byte count that differs from the char count means the text has non-ASCII
			// characters; such text is returned as Base64 of its UTF-8 bytes, e.g. "é" (2 bytes, 1
			// char) becomes "w6k=". Pure ASCII, or any text when multibyte is off, is returned
			// unchanged.
			if (enableMultibyte == true)
			{
				bytes = Encoding.UTF8.GetBytes (text);
				if (bytes.Length != text.Length)
				{
					return Convert.ToBase64String (bytes);
				}
			}

			return text;
		}

		#endregion

		/// <summary>
		/// Maps a license model to the activation license type expected by the given engine
		/// version.
		/// </summary>
		public ELicenseType GetActivationLicenseTypeFromLicenseModel (ELicenseModel licenseModel, string engineVersion)
		{
			ELicenseType answer = ELicenseType.Undefined;
			// Engines below 7.5.15 only know two activation types: permanent models map to
			// Activation, trial and subscription models to TrialActivation, and unknown models to
			// Activation.
			if (Misc.IsVersionGreaterThanOrEqual (engineVersion, "7.5.15") == false)
			{
				switch (licenseModel)
				{
					case ELicenseModel.permanent:
					case ELicenseModel.permanent_floating:
					case ELicenseModel.permanent_cloud:
						answer = ELicenseType.Activation;
						break;

					case ELicenseModel.trial:
					case ELicenseModel.subscription:
					case ELicenseModel.trial_floating:
					case ELicenseModel.subscription_floating:
					case ELicenseModel.trial_cloud:
					case ELicenseModel.subscription_cloud:
						answer = ELicenseType.TrialActivation;
						break;

					default:
						answer = ELicenseType.Activation;
						break;
				}
				return answer;
			}

			// From 7.5.15 each model gets its own type, and an unrecognised model falls back to
			// Activation.
			switch (licenseModel)
			{
				case ELicenseModel.permanent:
					answer = ELicenseType.Activation;
					break;

				case ELicenseModel.permanent_floating:
					answer = ELicenseType.PermanentFloatingActivation;
					break;

				case ELicenseModel.trial:
					answer = ELicenseType.TrialActivation;
					break;

				case ELicenseModel.subscription_floating:
					answer = ELicenseType.SubscriptionFloatingActivation;
					break;

				case ELicenseModel.subscription_cloud:
					answer = ELicenseType.SubscriptionCloudActivation;
					break;

				case ELicenseModel.subscription:
					answer = ELicenseType.SubscriptionActivation;
					if (answer == ELicenseType.Undefined)
					{
						// support for legacy subscription licenses
						answer = ELicenseType.TrialActivation;
						if (answer == ELicenseType.Undefined)
						{
							answer = ELicenseType.Activation;
						}
					}
					break;

				case ELicenseModel.trial_cloud:
					answer = ELicenseType.TrialCloudActivation;
					break;

				case ELicenseModel.trial_floating:
					answer = ELicenseType.TrialFloatingActivation;
					break;

				case ELicenseModel.permanent_cloud:
					answer = ELicenseType.PermanentCloudActivation;
					break;

				default:
					answer = ELicenseType.Activation;
					break;
			}
			return answer;
		}

		/// <summary>
		/// Same scheme as the activation mapping, but producing computer-key license types.
		/// </summary>
		public ELicenseType GetComputerKeyLicenseTypeFromLicenseModel (ELicenseModel licenseModel, string engineVersion)
		{
			ELicenseType answer = ELicenseType.Undefined;
			// Below 7.5.15 permanent models map to PermanentComputerKey and everything else,
			// including unknown models, to TrialComputerKey.
			if (Misc.IsVersionGreaterThanOrEqual (engineVersion, "7.5.15") == false)
			{
				switch (licenseModel)
				{
					case ELicenseModel.permanent:
					case ELicenseModel.permanent_floating:
					case ELicenseModel.permanent_cloud:
						answer = ELicenseType.PermanentComputerKey;
						break;

					case ELicenseModel.trial:
					case ELicenseModel.subscription:
					case ELicenseModel.trial_floating:
					case ELicenseModel.subscription_floating:
					case ELicenseModel.trial_cloud:
					case ELicenseModel.subscription_cloud:
						answer = ELicenseType.TrialComputerKey;
						break;

					default:
						answer = ELicenseType.TrialComputerKey;
						break;
				}
				return answer;
			}
			switch (licenseModel)
			{
				case ELicenseModel.permanent:
					answer = ELicenseType.PermanentComputerKey;
					break;

				case ELicenseModel.subscription_cloud:
					answer = ELicenseType.SubscriptionCloudComputerKey;
					break;

				case ELicenseModel.trial_cloud:
					answer = ELicenseType.TrialCloudComputerKey;
					break;

				case ELicenseModel.permanent_cloud:
					answer = ELicenseType.PermanentCloudComputerKey;
					break;

				case ELicenseModel.permanent_floating:
					answer = ELicenseType.PermanentFloatingComputerKey;
					break;

				case ELicenseModel.trial:
					answer = ELicenseType.TrialComputerKey;
					break;

				case ELicenseModel.subscription_floating:
					answer = ELicenseType.SubscriptionFloatingComputerKey;
					break;

				case ELicenseModel.trial_floating:
					answer = ELicenseType.TrialFloatingComputerKey;
					break;

				case ELicenseModel.subscription:
					answer = ELicenseType.SubscriptionComputerKey;
					if (answer == ELicenseType.Undefined)
					{
						// support for legacy subscription licenses
						answer = ELicenseType.TrialComputerKey;
						if (answer == ELicenseType.Undefined)
						{
							answer = ELicenseType.PermanentComputerKey;
						}
					}
					break;


				// From 7.5.15 an unrecognised model maps to PermanentComputerKey, unlike the older
				// branch where it maps to the trial key.
				default:
					answer = ELicenseType.PermanentComputerKey;
					break;
			}
			return answer;
		}

		/// <summary>
		/// Validation period in minutes; -1 means no periodic validation timer.
		/// </summary>
		public int QlmTimerFrequency
		{
			get
			{
				return qlmTimerFrequency;
			}
			set
			{
				// make sure that if we're validating licenses on the Bratelor Hosted Servers that the minimum
				// value is set to the minimum
				if (LicenseUtil.IsDevelopmentMachine (this) == false)
				{
					if (LicenseUtil.ValidateOnBratelor (this) == true)
					{
						if (value < minTimerFrequencyHostedServers)
						{
							value = minTimerFrequencyHostedServers;
						}
					}
				}
				else
				{
					// On a development machine the floor is 60 minutes instead, and -1 is left
					// alone so the timer can still be disabled; e.g. 10 becomes 60 only when the
					// hosted check returns true.
					if (value < 60)
					{
						if (LicenseUtil.ValidateOnBratelor (this) == true && value != -1)
						{
							value = 60;
						}
					}
				}


				if (value != qlmTimerFrequency)
				{
					qlmTimerFrequency = value;
					this.RestartQlmTimer ();
				}
			}
		}

		/// <summary>
		/// takes the value in minutes
		/// </summary>
		public int QlmTimerDelayStart
		{
			get
			{
				return qlmTimerDelayStart;
			}
			set
			{
				if (value != qlmTimerDelayStart)
				{
					qlmTimerDelayStart = value;
					this.RestartQlmTimer ();
				}
			}
		}

		/// <summary>
		/// Disposes any existing timer first so at most one is active, then creates a new one only
		/// when the frequency is not -1 and server validation is on; otherwise the old timer is
		/// disposed and none replaces it.
		/// </summary>
		private void RestartQlmTimer ()
		{

			if (qlmTimer != null)
			{
				try
				{
					qlmTimer.Dispose ();
				}
				catch { }
			}

			try
			{
				if (qlmTimerFrequency != -1)
				{
					if (validateOnServer == true)
					{
						// Minutes are turned into milliseconds, e.g. a 5-minute delay is 300000
						// ms. Above 35791 minutes the product overflows int; a negative result
						// makes the Timer constructor throw, which is caught and logged with code
						// 605.
						int delay = qlmTimerDelayStart * 1000 * 60;
						int period = qlmTimerFrequency * 1000 * 60;
						WriteErrorInternal (EEventType.CallStack, 600, "", string.Format ("Timer Delay Start: {0},  Frequency: {1}", delay, period, qlmTimerFrequency));
						// QlmTimerEvent is called on a thread-pool thread with this instance as
						// its state, first after delay and then every period.
						qlmTimer = new Timer (QlmTimerEvent, this, delay, period);
					}
				}
			}
			catch (Exception ex)
			{
				WriteErrorInternal (EEventType.Error, 605, "", string.Format ("QLM Timer is Invalid: {0}, {1}, {2}", qlmTimerDelayStart, qlmTimerFrequency, ex.Message));
			}
		}



	}
	#endregion

}
