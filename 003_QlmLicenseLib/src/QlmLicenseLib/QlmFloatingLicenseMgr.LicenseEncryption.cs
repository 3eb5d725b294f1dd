/*
 * Reports whether the floating license database is activated and valid, and reads, creates and
 * transforms the license XML file at dbPath. GetActivationStatus compares the stored settings with
 * dbPath and turns the result into a QlmActivationStatus and a message. ValidateLicense checks the
 * activationKey, computerKey and computerID fields and, on success, reports the allowed and active
 * license counts. LoadLicenseDocument retries loading and makes a final attempt under a store
 * lock, falling back to an empty document. The field helpers return their input unchanged unless
 * the configured algorithm is Aes, and CreateFloatingLicenseFile repoints dbPath to the file it
 * writes.
 */
using System;
using System.IO;
using System.Xml;

namespace QlmLicenseLib
{
	/// <summary>
	/// QLM License Manager
	/// </summary>
	public partial class QlmFloatingLicenseMgr : QlmFloatingBase
	{
		QlmActivationStatus GetActivationStatus(out string message)
		{
			QlmActivationStatus e;
			string storedPath = null;
			string storedName = null;
			bool ot;

			message = string.Empty;
			e = QlmActivationStatus.Undefined;
			message = string.Empty;

			// ReadDatabaseSettings also overwrites the activationKey, computerKey and computerID
			// fields by ref, so ValidateLicense later sees the values read here.
			ot = ActivationKeyResolver.ReadDatabaseSettings(this, ref storedPath, ref storedName, ref activationKey, ref computerKey, ref computerID, ref message);

			if (ot)
			{
				// Compare returning zero means the stored path matches dbPath; in that case only
				// the file's existence decides between DbValid and DbNotFound.
				if (CaseInsensitiveMatcher.Compare(storedPath, dbPath, true) == 0)
				{
					if (FileChecker.Exists(dbPath))
					{
						e = QlmActivationStatus.DbValid;
					}
					else
					{
						message = StringFormatter2.Format(MessagePrefixProvider.GetText(), dbPath);
						e = QlmActivationStatus.DbNotFound;
					}
				}
				else
				{
					// The paths differ. An empty activation key means no license was stored;
					// otherwise the license belongs to another location, and the message names
					// storedName and dbPath.
					if (StringChecks.IsEmpty(activationKey))
					{
						e = QlmActivationStatus.DbNoLicense;
						message = StringFormatter.Format(NoLicenseMessage.GetText(), ReadOnlySpan<object>.Empty);
					}
					else
					{
						e = QlmActivationStatus.DbPathMismatch;
						message = MessageFormatter.Format(PathMismatchMessage.GetText(), storedName, dbPath);
					}
				}
			}
			else
			{
				// The read failed, so the reader's own message is kept and the missing-database
				// text is appended to it.
				message = StringJoiner.Join(message, StringFormatter2.Format(DatabaseMissingMessage.GetText(), dbPath));

				if (StringChecks.IsEmpty(storedPath))
				{
					e = QlmActivationStatus.DbNotFound;
				}
				else
				{
					// All three values are required. For example, a key and an ID with an empty
					// computerKey gives DbNoLicense, while all three present leaves the status
					// Undefined.
					bool b = StringChecks.IsEmpty(activationKey) || StringChecks.IsEmpty(computerID) || StringChecks.IsEmpty(computerKey);
					if (b)
					{
						e = QlmActivationStatus.DbNoLicense;
					}
					else
					{
						e = QlmActivationStatus.Undefined;
					}
				}
			}
			return e;
		}
		/// <summary>
		/// Validates the license of the current floating license database
		/// </summary>
		/// <param name="totalNumLicenses">Total number of allowed licenses</param>
		/// <param name="numActiveLicenses">Total number of active licenses</param>
		/// <param name="errorMsg">Error Message</param>
		/// <returns>true if it is valid</returns>
		public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
		{
			bool result = false;
			bool bEncrypted;
			bool b;

			errorMsg = string.Empty;
			// The -1 counts mark that no count was obtained, and they stay -1 on every path that
			// returns false.
			totalNumLicenses = -1;
			numActiveLicenses = -1;

			// The early return happens only when both keys are empty. If just one is empty, the
			// validator runs and reports its own error through errorMsg.
			if (StringChecks.IsEmpty(activationKey) && StringChecks.IsEmpty(computerKey))
			{
				errorMsg = StringFormatter.Format(NoLicenseMessage.GetText(), ReadOnlySpan<object>.Empty);
				return false;
			}

			bEncrypted = false;
			b = LicenseKeyValidator.Validate(licenseValidator, activationKey, computerKey, computerID, ref bEncrypted, ref errorMsg);
			if (b)
			{
				// The allowed total comes from the validator's settings, and the active count
				// comes from this database.
				totalNumLicenses = LicenseCountReader.Read(ConfigProvider.GetSettings(licenseValidator));
				numActiveLicenses = ActiveLicenseCounter.Count(this);
				result = true;
			}
			return result;
		}
		private XmlDocument LoadLicenseDocument()
		{
			XmlDocument xmlDocFile = null;
			bool dbMissing;

			// A missing file first gets an empty document, but the loop below still runs and can
			// replace it, even with null.
			dbMissing = !FileChecker.Exists(dbPath);
			if (dbMissing)
			{
				xmlDocFile = LicenseDocumentBuilder.CreateEmpty(this);
			}

			// Each attempt that returns null or throws calls ContextSaver.Save before the next
			// try. If GetCount returns zero, no attempt runs and only the locked attempt below
			// decides.
			for (int i = 0; i < LicenseCounter.GetCount(this); i++)
			{
				try
				{
					xmlDocFile = LicenseDocumentLoader.Load(this, dbPath);
					if (xmlDocFile != null)
					{
						break;
					}
					ContextSaver.Save(ContextProvider2.GetContext(this));
				}
				catch
				{
					ContextSaver.Save(ContextProvider2.GetContext(this));
				}
			}

			if (xmlDocFile == null)
			{
				// The last attempt holds the store lock keyed by dbDigest and _nodeName. The
				// finally block releases it even when Load throws, and that exception then reaches
				// the caller.
				StoreHandle storeLock = StoreLock.Acquire(dbDigest, _nodeName);
				try
				{
					xmlDocFile = LicenseDocumentLoader.Load(this, dbPath);
					if (xmlDocFile == null)
					{
						xmlDocFile = LicenseDocumentBuilder.CreateEmpty(this);
					}
				}
				finally
				{
					if (storeLock != null)
					{
						DisposeHelper.Dispose(storeLock);
					}
				}
			}
			return xmlDocFile;
		}
		private XmlDocument ReadLicenseXml(string path)
		{
			int nBufferSize;
			int nBufferInUse;
			int nRead;
			XmlDocument xDoc = null;
			try
			{
				// FileShare.ReadWrite lets other processes keep the file open for writing while it
				// is read here.
				FileStream fs = FileOpener.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				try
				{
					// The buffer is sized to the length at open time, and the loop reads until
					// that many bytes arrive or the stream ends. For example, 1000 bytes read as
					// 600 and then 400 bring nBufferSize to 0 and end the loop.
					byte[] buffer = new byte[StreamHelper.GetLength(fs)];
					nBufferSize = (int)StreamHelper.GetLength(fs);
					nBufferInUse = 0;
					while (nBufferSize > 0)
					{
						nRead = StreamReadHelper.Read(fs, buffer, nBufferInUse, nBufferSize);
						if (nRead == 0)
						{
							break;
						}
						nBufferInUse += nRead;
						nBufferSize -= nRead;
					}

					MemoryStream ms = Base64Decoder.CreateStream(buffer);
					try
					{
						xDoc = XmlDocumentFactory.Create();
						XmlElementWriter.Load(xDoc, ms);
					}
					finally
					{
						if (ms != null)
						{
							DisposeHelper.Dispose(ms);
						}
					}
				}
				finally
				{
					if (fs != null)
						DisposeHelper.Dispose(fs);
				}
			}
			catch (Exception ex)
			{
				// Any failure while opening, reading, decoding or parsing is reported, and the
				// caller gets null instead of an exception.
				ErrorReporter.Report(1, 25, ResourceStringLookup.GetString(36744), ExceptionDescriber.Describe(ex));
				xDoc = null;
			}
			return xDoc;
		}
		private void WriteXmlAttribute(XmlDocument doc, XmlNode node, string attributeName, string attributeValue)
		{
			try
			{
				// Failures are reported and not thrown, so the node can end up without the
				// attribute.
				XmlAttribute attribute = XmlAttributeFactory.Create(doc, attributeName);
				AttributeValueSetter.SetValue(attribute, attributeValue);
				AttributeCollectionHelper.Append(OwnerDocumentResolver.GetAttributes(node), attribute);
			}
			catch (Exception ex)
			{
				ErrorReporter.Report(1, 30, ResourceStringLookup.GetString(36704), ExceptionDescriber.Describe(ex));
			}
		}
		private string DecryptValue2(string input)
		{
			string result = string.Empty;
			try
			{
				// The input is normalized first. Non-Aes settings return it unchanged, and any
				// exception leaves the result as an empty string.
				input = ServerUrlResolver.Normalize(input);
				bool isAes = AlgorithmResolver.Resolve(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes;
				if (isAes)
				{
					result = ValueCipher.Apply(input, StringJoiner.Join(input, DecryptionKeyProvider.GetKey(KeyBytesProvider.GetBytes())), CipherSaltProvider.GetSalt());
				}
				else
				{
					result = input;
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.Report(1, 35, ResourceStringLookup.GetString(36653), ExceptionDescriber.Describe(ex));
			}
			return result;
		}
		private string DecryptValueWithKey(string input, string key)
		{
			string result;
			// Only the key is normalized. Any exception returns the input unchanged, unlike
			// DecryptValue2, which returns an empty string.
			key = ServerUrlResolver.Normalize(key);
			try
			{
				bool isAes = AlgorithmResolver.Resolve(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes;
				if (isAes)
				{
					result = ValueDecryptor.Apply(input, StringJoiner.Join(key, DecryptionKeyProvider.GetKey(KeyBytesProvider.GetBytes())), CipherSaltProvider.GetSalt());
				}
				else
				{
					result = input;
				}
			}
			catch
			{
				result = input;
			}
			return result;
		}
		private string DecryptFieldValue(string input)
		{
			// There is no exception handling here, so cipher failures reach the caller.
			bool isAes = AlgorithmResolver.Resolve(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes;
			if (isAes == false)
			{
				return input;
			}
			return ValueCipher.Apply(input, DecryptionKeyProvider.GetKey(KeyBytesProvider.GetBytes()), CipherSaltProvider.GetSalt());
		}
		private string EncryptFieldValue(string input)
		{
			// Non-Aes settings return the input as is, and exceptions are not caught.
			bool isAes = AlgorithmResolver.Resolve(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes;
			if (isAes == false)
			{
				return input;
			}
			string sk = ValueDecryptor.Apply(input, DecryptionKeyProvider.GetKey(KeyBytesProvider.GetBytes()), CipherSaltProvider.GetSalt());

			return sk;
		}
		/// <summary>
		/// Creates a floating license file.
		/// </summary>
		/// <param name="file">The license file</param>
		/// <returns>The license document</returns>
		public XmlDocument CreateFloatingLicenseFile(string file)
		{
			XmlDocument doc;
			XmlElement rootDataNode, root;

			doc = XmlDocumentFactory.Create();
			// dbPath is assigned before it is encoded, so both the path attribute and later calls
			// on this instance use the new file.
			dbPath = file;

			root = XmlNodeSelector.CreateElement(doc, ResourceStringLookup.GetString(36337));
			XmlDocumentSaver.AppendChild(doc, root);
			rootDataNode = XmlNodeSelector.CreateElement(doc, ResourceStringLookup.GetString(36347));
			XmlDocumentSaver.AppendChild(root, rootDataNode);
			// Attributes are written on root rather than on rootDataNode, and empty key fields are
			// left out.
			LicenseAttributeWriter.Write(this, doc, root, ResourceStringLookup.GetString(35891), DbPathEncoder.Encode(this, dbPath));

			if (!StringChecks.IsEmpty(activationKey))
			{
				LicenseAttributeWriter.Write(this, doc, root, ResourceStringLookup.GetString(36272), activationKey);
			}
			if (!StringChecks.IsEmpty(computerKey))
			{
				LicenseAttributeWriter.Write(this, doc, root, ResourceStringLookup.GetString(36190), computerKey);
			}
			if (!StringChecks.IsEmpty(computerID))
			{
				LicenseAttributeWriter.Write(this, doc, root, ResourceStringLookup.GetString(35677), computerID);
			}
			try
			{
				// A save failure is reported and rethrown, so the caller gets no document even
				// though dbPath has already changed.
				XmlFileWriter.Save(doc, file);
			}
			catch (Exception ex)
			{
				ErrorReporter.Report(1, 40, ResourceStringLookup.GetString(35698), ExceptionDescriber.Describe(ex));
				throw;
			}
			return doc;
		}
	}
}
