/*
 * Reads and writes an XML license database stored at dbPath. Each of the four private writers
 * follows the same steps: it opens a LockFileHolder for the license key and loads the document
 * through LicenseDocumentSource.Load. It then finds or creates an element, sets attributes on it
 * and saves back to dbPath. The lock is disposed in a finally block, and any failure is logged and
 * rethrown, so these writers return true or throw. GetDbDataEx1 reads the stored paths, keys and
 * version numbers from one node and reports expected problems through errorMessage; GetDbData
 * hands its work to DbInitChecker.GetDbDataEx1 and drops the version numbers.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace QlmLicenseLib
{
	public partial class QlmFloatingLicenseMgr : QlmFloatingBase
	{
		/// <summary>
		/// Picks the source of the document. If the file named by dbPath plus a resource suffix
		/// exists, it is first copied over dbPath and the document is then loaded through
		/// LicenseDocumentSource.Load. Otherwise dbPath is opened directly through
		/// LicenseFileOpener.
		/// </summary>
		private XmlDocument LoadLicenseDocument()
		{
			string text = StringConcatenator.Concat(this.dbPath, StringResourceLookup.GetString(62014));
			XmlDocument xmlDocument = null;
			bool flag = FileHelper.Exists(text);
			if (flag)
			{
				// The overwrite flag is true, so an existing file at dbPath is replaced before the
				// load below reads it.
				SingletonHolder382.Copy(text, this.dbPath, true);
				xmlDocument = LicenseDocumentSource.Load(this);
			}
			else
			{
				xmlDocument = LicenseFileOpener.Open(this, this.dbPath);
			}
			return xmlDocument;
		}

		/// <summary>
		/// Writes the attribute named computerNode with value node on the element found by the
		/// customerNode query. If no element matches, a new element is appended under the document
		/// root. The method never returns false: it returns true or rethrows.
		/// </summary>
		private bool SetLicenseAttribute(string licenseKey, string customerNode, string computerNode, string node)
		{
			try
			{
				// The lock is taken before the load, so the whole load, modify and save sequence
				// runs under it. The finally below releases it even when the save throws.
				LockFileHolder lockFile = DbConnectionFactory.Open(this.NodeNameBuffer, licenseKey);
				try
				{
					XmlDocument xmlDB = LicenseDocumentSource.Load(this);
					// A null document is turned into an exception, which the outer catch logs and
					// rethrows.
					bool flag = xmlDB == null;
					if (flag)
					{
						throw ExceptionFactory.Create(StringResourceLookup.GetString(52645));
					}
					XmlNode xmlNode = SingletonHolder045.SelectSingleNode(xmlDB, customerNode);
					bool flag2 = xmlNode != null;
					if (flag2)
					{
						XmlAttribute xmlAttribute = null;
						// Any exception from the attribute lookup is treated like a missing
						// attribute: the catch creates and appends a fresh one instead.
						try
						{
							xmlAttribute = SingletonHolder076.GetNamedItem(SingletonHolder075.GetAttributes(xmlNode), computerNode);
							if (xmlAttribute == null)
							{
								xmlAttribute = SingletonHolder289.CreateAttribute(xmlDB, computerNode);
								SingletonHolder285.Append(SingletonHolder075.GetAttributes(xmlNode), xmlAttribute);
							}
						}
						catch
						{
							xmlAttribute = SingletonHolder289.CreateAttribute(xmlDB, computerNode);
							SingletonHolder285.Append(SingletonHolder075.GetAttributes(xmlNode), xmlAttribute);
						}
						if (xmlAttribute != null)
						{
							SingletonHolder077.SetValue(xmlAttribute, node);
						}
					}
					else
					{
						XmlNode documentElement = SingletonHolder242.GetDocumentElement(xmlDB);
						// customerNode is used raw as the lookup query above, but the new
						// element's name is the value returned by AssemblyNameFormatter.Format.
						string text = AssemblyNameFormatter.Format(customerNode);
						XmlElement xmlElement = SingletonHolder085.CreateElement(xmlDB, text);
						XmlAttribute xmlAttribute2 = SingletonHolder289.CreateAttribute(xmlDB, computerNode);
						SingletonHolder077.SetValue(xmlAttribute2, node);
						SingletonHolder285.Append(SingletonHolder075.GetAttributes(xmlElement), xmlAttribute2);
						documentElement.AppendChild(xmlElement);
					}
					// Both branches reach this save, so the document is written whether the
					// element existed or was just created.
					SingletonHolder049.Save(xmlDB, this.dbPath);
				}
				finally
				{
					if (lockFile != null)
					{
						DisposeHelper.Dispose(lockFile);
					}
				}
			}
			catch (Exception ex)
			{
				DiagnosticLogger.WriteLine(1, 45, StringResourceLookup.GetString(52568), ExceptionMessageFormatter.GetMessage(ex));
				// The bare throw keeps the original stack trace after logging. The return true
				// below is reached only when nothing threw.
				throw;
			}
			return true;
		}

		/// <summary>
		/// Applies each LockRecord to the document. Record.Key selects the element, record.Owner
		/// names the attribute and record.Stamp becomes its value. The document is saved once after
		/// all records, under a single lock.
		/// </summary>
		private bool UpdateLicenseValues(string licenseKey, List<LockRecord> customers)
		{
			try
			{
				LockFileHolder lockFile = DbConnectionFactory.Open(this.NodeNameBuffer, licenseKey);
				try
				{
					XmlDocument xmlDB = LicenseDocumentSource.Load(this);
					XmlNode xmlNode = null;
					// The lookup below runs again whenever the record's Key compares unequal to
					// text. When the comparison returns 0, the node found for the previous record
					// is reused.
					string text = string.Empty;
					foreach (LockRecord record in customers)
					{
						bool flag = SingletonHolder167.Compare(record.Key, text) != 0;
						if (flag)
						{
							xmlNode = SingletonHolder045.SelectSingleNode(xmlDB, record.Key);
						}
						// When no node is found, a new element is created for this record under
						// the root. xmlNode is not pointed at that new element.
						if (xmlNode != null)
						{
							XmlAttribute xmlAttribute = null;
							try
							{
								xmlAttribute = SingletonHolder076.GetNamedItem(SingletonHolder075.GetAttributes(xmlNode), record.Owner);
								if (xmlAttribute == null)
								{
									xmlAttribute = SingletonHolder289.CreateAttribute(xmlDB, record.Owner);
									SingletonHolder285.Append(SingletonHolder075.GetAttributes(xmlNode), xmlAttribute);
								}
							}
							catch
							{
								xmlAttribute = SingletonHolder289.CreateAttribute(xmlDB, record.Owner);
								SingletonHolder285.Append(SingletonHolder075.GetAttributes(xmlNode), xmlAttribute);
							}
							if (xmlAttribute != null)
							{
								SingletonHolder077.SetValue(xmlAttribute, record.Stamp);
							}
						}
						else
						{
							XmlNode documentElement = SingletonHolder242.GetDocumentElement(xmlDB);
							string elementName = AssemblyNameFormatter.Format(record.Key);
							XmlElement xmlElement = SingletonHolder085.CreateElement(xmlDB, elementName);
							XmlAttribute xmlAttribute2 = SingletonHolder289.CreateAttribute(xmlDB, record.Owner);
							SingletonHolder077.SetValue(xmlAttribute2, record.Stamp);
							SingletonHolder285.Append(SingletonHolder075.GetAttributes(xmlElement), xmlAttribute2);
							documentElement.AppendChild(xmlElement);
						}
					}
					// With an empty customers list the loop does nothing, and the unchanged
					// document is still saved.
					SingletonHolder049.Save(xmlDB, this.dbPath);
				}
				finally
				{
					if (lockFile != null)
					{
						DisposeHelper.Dispose(lockFile);
					}
				}
			}
			catch (Exception ex)
			{
				DiagnosticLogger.WriteLine(1, 50, StringResourceLookup.GetString(52394), ExceptionMessageFormatter.GetMessage(ex));
				throw;
			}
			return true;
		}

		/// <summary>
		/// Sets every ConfigPair as a Name/Value attribute on the one node selected by
		/// customerNode. If the node is missing, nothing is created or saved, and the method still
		/// returns true.
		/// </summary>
		private bool ApplyLicenseChanges(string licenseKey, string customerNode, List<ConfigPair> values)
		{
			try
			{
				LockFileHolder lockFile = DbConnectionFactory.Open(this.NodeNameBuffer, licenseKey);
				try
				{
					XmlDocument xmlDB = LicenseDocumentSource.Load(this);
					XmlNode xmlNode = SingletonHolder045.SelectSingleNode(xmlDB, customerNode);
					bool flag = xmlNode != null;
					if (flag)
					{
						// For example, pairs (A,1) and (B,2) on a node that already has A give A=1
						// and a newly appended B=2. An empty list saves the document unchanged.
						foreach (ConfigPair pair in values)
						{
							XmlAttribute xmlAttribute = null;
							try
							{
								xmlAttribute = SingletonHolder076.GetNamedItem(SingletonHolder075.GetAttributes(xmlNode), pair.Name);
								if (xmlAttribute == null)
								{
									xmlAttribute = SingletonHolder289.CreateAttribute(xmlDB, pair.Name);
									SingletonHolder285.Append(SingletonHolder075.GetAttributes(xmlNode), xmlAttribute);
								}
							}
							catch
							{
								xmlAttribute = SingletonHolder289.CreateAttribute(xmlDB, pair.Name);
								SingletonHolder285.Append(SingletonHolder075.GetAttributes(xmlNode), xmlAttribute);
							}
							if (xmlAttribute != null)
							{
								SingletonHolder077.SetValue(xmlAttribute, pair.Value);
							}
						}
						SingletonHolder049.Save(xmlDB, this.dbPath);
					}
				}
				finally
				{
					if (lockFile != null)
					{
						DisposeHelper.Dispose(lockFile);
					}
				}
			}
			catch (Exception ex)
			{
				DiagnosticLogger.WriteLine(1, 55, StringResourceLookup.GetString(53209), ExceptionMessageFormatter.GetMessage(ex));
				throw;
			}
			return true;
		}

		/// <summary>
		/// Finds the first node from the resource query whose key attribute matches licenseKey and
		/// writes each pair in lic onto it. If no node matches, nothing is saved, and the method
		/// still returns true.
		/// </summary>
		private bool SyncLicenseNodes(string licenseKey, List<ConfigPair> lic)
		{
			try
			{
				LockFileHolder lockFile = DbConnectionFactory.Open(this.NodeNameBuffer, licenseKey);
				try
				{
					XmlDocument xmlDB = LicenseDocumentSource.Load(this);
					XmlNodeList xmlNodeList = SingletonHolder040.SelectNodes(xmlDB, StringResourceLookup.GetString(53107));
					foreach (XmlNode xmlNode in xmlNodeList)
					{
						bool flag = xmlNode != null;
						if (flag)
						{
							XmlAttribute keyAttribute = SingletonHolder076.GetNamedItem(SingletonHolder075.GetAttributes(xmlNode), StringResourceLookup.GetString(50326));
							// The key attribute's value is compared to licenseKey with the third
							// argument true. Only a result of 0 counts as a match.
							bool flag2 = global::StringComparer.Compare(licenseKey, SingletonHolder277.GetValue(keyAttribute), true) == 0;
							if (flag2)
							{
								foreach (ConfigPair pair in lic)
								{
									XmlAttribute xmlAttribute = null;
									try
									{
										xmlAttribute = SingletonHolder076.GetNamedItem(SingletonHolder075.GetAttributes(xmlNode), pair.Name);
										if (xmlAttribute == null)
										{
											xmlAttribute = SingletonHolder289.CreateAttribute(xmlDB, pair.Name);
											SingletonHolder285.Append(SingletonHolder075.GetAttributes(xmlNode), xmlAttribute);
										}
									}
									catch
									{
										xmlAttribute = SingletonHolder289.CreateAttribute(xmlDB, pair.Name);
										SingletonHolder285.Append(SingletonHolder075.GetAttributes(xmlNode), xmlAttribute);
									}
									if (xmlAttribute != null)
									{
										SingletonHolder077.SetValue(xmlAttribute, pair.Value);
									}
								}
								// The save happens inside the match branch, and the break stops
								// the loop there. Only the first matching node is updated, and any
								// later nodes with the same key are left untouched.
								SingletonHolder049.Save(xmlDB, this.dbPath);
								break;
							}
						}
					}
				}
				finally
				{
					if (lockFile != null)
					{
						DisposeHelper.Dispose(lockFile);
					}
				}
			}
			catch (Exception ex)
			{
				DiagnosticLogger.WriteLine(1, 95, StringResourceLookup.GetString(50353), ExceptionMessageFormatter.GetMessage(ex));
				throw;
			}
			return true;
		}

		/// <summary>
		/// Retrieves the data stored in a Floating License Manager (FLM) database, including the database paths, activation and computer
		/// keys and the computer ID.
		/// </summary>
		/// <param name="dbPathInDb">When this method returns, contains the path to the database file in the encrypted database.</param>
		/// <param name="dbDecryptedPathInDb">When this method returns, contains the path to the decrypted database file in the encrypted database.</param>
		/// <param name="activationKey">When this method returns, contains the activation key.</param>
		/// <param name="computerKey">When this method returns, contains the computer key.</param>
		/// <param name="errorMessage">When this method returns, contains the key of errors if any, otherwise string.empty if OK.</param>
		public override bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out string errorMessage)
		{
			// The version numbers are received only to satisfy the call and are discarded.
			int majorVersion;
			int minorVersion;
			bool result = DbInitChecker.GetDbDataEx1(this, out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out majorVersion, out minorVersion, out errorMessage);
			return result;
		}

		/// <summary>
		/// Retrieves the data stored in a Floating License Manager (FLM) database, including the database paths, activation and computer
		/// keys, the computer ID and the version numbers.
		/// </summary>
		/// <param name="dbPathInDb">When this method returns, contains the path to the database file in the encrypted database.</param>
		/// <param name="dbDecryptedPathInDb">When this method returns, contains the path to the decrypted database file in the encrypted database.</param>
		/// <param name="activationKey">When this method returns, contains the activation key.</param>
		/// <param name="computerKey">When this method returns, contains the computer key.</param>
		/// <param name="errorMessage">When this method returns, contains the key of errors if any, otherwise string.empty if OK.</param>
		public override bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out int majorVersion, out int minorVersion, out string errorMessage)
		{
			// result stays false unless every read in the inner try completes.
			bool result = false;
			errorMessage = string.Empty;
			try
			{
				// All out values get defaults before any check: empty strings for the texts and -1
				// for both version numbers. Every early exit therefore returns assigned values.
				dbPathInDb = string.Empty;
				dbDecryptedPathInDb = string.Empty;
				activationKey = string.Empty;
				computerKey = string.Empty;
				computerID = string.Empty;
				majorVersion = -1;
				minorVersion = -1;
				// An empty dbPath gets the plain not-found text, while a path that does not exist
				// gets the same text formatted with the path.
				bool flag = VersionStringChecker.IsEmpty(this.dbPath);
				if (flag)
				{
					errorMessage = LicenseErrorTexts.GetDbNotFound();
					result = false;
				}
				else
				{
					bool flag2 = !FileHelper.Exists(this.dbPath);
					if (flag2)
					{
						errorMessage = MessageFormatter.Format(LicenseErrorTexts.GetDbNotFound(), this.dbPath);
						result = false;
					}
					else
					{
						XmlDocument xmlDB = LicenseDocumentSource.Load(this);
						bool flag4 = xmlDB == null;
						if (flag4)
						{
							errorMessage = MessageFormatter.Format(DbMissingErrorText.Get(), this.dbPath);
							result = false;
						}
						else
						{
							// If this node is missing, the method returns false with errorMessage
							// still empty.
							XmlNode xmlNode = SingletonHolder045.SelectSingleNode(xmlDB, StringResourceLookup.GetString(51041));
							bool flag5 = xmlNode != null;
							if (flag5)
							{
								try
								{
									dbDecryptedPathInDb = DbValueReader.ReadText(this, xmlNode, StringResourceLookup.GetString(50951));
									dbPathInDb = DbValueReader.ReadText(this, xmlNode, StringResourceLookup.GetString(49538));
									bool flag6 = !VersionStringChecker.IsEmpty(dbPathInDb);
									if (flag6)
									{
										// Only a non-empty stored path is resolved against
										// this.dbPath; an empty one stays empty.
										dbPathInDb = DbPathResolver.Resolve(this, dbPathInDb, this.dbPath);
									}
									activationKey = DbValueReader.ReadText(this, xmlNode, StringResourceLookup.GetString(49571));
									computerKey = DbValueReader.ReadText(this, xmlNode, StringResourceLookup.GetString(49509));
									computerID = DbValueReader.ReadText(this, xmlNode, StringResourceLookup.GetString(49532));
									// -1 is the fallback for both version numbers, the same as the
									// defaults set above.
									majorVersion = DbIntValueReader.ReadInt(this, xmlNode, StringResourceLookup.GetString(49494), -1);
									minorVersion = DbIntValueReader.ReadInt(this, xmlNode, StringResourceLookup.GetString(49483), -1);
									result = true;
								}
								catch (Exception ex)
								{
									// Read errors are logged and not rethrown, so the method
									// returns false. Values read before the failure stay set; for
									// example, if reading computerKey throws, both paths and
									// activationKey keep what was read.
									errorMessage = MessageFormatterEx.Format(DbErrorTextSource.Get(), this.dbPath, ExceptionMessageFormatter.GetMessage(ex));
									DiagnosticLogger.WriteLine(1, 60, StringResourceLookup.GetString(49417), errorMessage);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Failures outside the inner try, such as an error while loading, set errorMessage
				// and are logged, but are then rethrown instead of being reported through the
				// return value.
				errorMessage = MessageFormatterEx.Format(DbFileErrorText.Get(), this.dbPath, ExceptionMessageFormatter.GetMessage(ex));
				DiagnosticLogger.WriteLine(1, 5, StringResourceLookup.GetString(49417), errorMessage);
				throw;
			}
			return result;
		}
	}
}
