using System;
using System.Collections;
using System.IO;
using System.Xml;
using IsUtils;
using QlmLicenseLib;

namespace QlmServerUtils
{
	public class WebServiceProfileMgr
	{
		private const string elSection = "WebServiceProfileMgr";
		public delegate void WebServiceProfileUpdatedEventHandler(WebServiceProfile profile);
		public static event WebServiceProfileUpdatedEventHandler OnWebServiceProfileUpdated;

		private ArrayList m_arrWebServiceProfiles = new ArrayList();
		private readonly object _thisLock = new object();  // For protecting m_arrWebServiceProfiles

		public ArrayList WebServiceProfiles
		{
			get
			{
				lock (_thisLock)
				{
					return new ArrayList(m_arrWebServiceProfiles);
				}
			}
		}

		private static string DataEncryptionKey = "S3cR3Tk3Y";

		public static void WebServiceProfileUpdated(WebServiceProfile profile)
		{
			if (OnWebServiceProfileUpdated != null)
			{
				OnWebServiceProfileUpdated(profile);
			}
		}

		public void Add(WebServiceProfile wsp)
		{
			lock (_thisLock)
			{
				m_arrWebServiceProfiles.Add(wsp);
			}
		}

		public void Remove(string profileName)
		{
			try
			{
				if (String.IsNullOrEmpty(profileName))
					return;

				profileName = profileName.Trim();

				lock (_thisLock)
				{
					for (int iIndex = m_arrWebServiceProfiles.Count - 1; iIndex >= 0; iIndex--)
					{
						if (String.Compare(((WebServiceProfile)m_arrWebServiceProfiles[iIndex]).Name, profileName, StringComparison.OrdinalIgnoreCase) == 0)
						{
							m_arrWebServiceProfiles.RemoveAt(iIndex);
							return;
						}
					}
				}

			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteException(e, String.Format("WebServiceProfileMgr.Remove exception when removing '{0}'", profileName));
			}
		}


		public WebServiceProfile Find(string profileName)
		{
			try
			{
				if (String.IsNullOrEmpty(profileName))
					return null;

				profileName = profileName.Trim();

				lock (_thisLock)
				{
					foreach (WebServiceProfile wsp in m_arrWebServiceProfiles)
					{
						if (String.Compare(wsp.Name, profileName, StringComparison.OrdinalIgnoreCase) == 0)
							return wsp;
					}
				}
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteException(e, String.Format("WebServiceProfileMgr.Find exception when finding '{0}'", profileName));
			}

			return null;
		}

		public bool FixEmailTemplatesPath(WebServiceProfile wsp)
		{
			bool result = false;

			try
			{
				if ( ! String.IsNullOrEmpty(wsp.EmailTemplatesFolder) &&
						   ( Directory.Exists(Path.GetDirectoryName(wsp.EmailTemplatesFolder)) && // Path based and root exists
							 Directory.Exists(wsp.EmailTemplatesFolder) ) ) // Entire folder path exists
				{
					return result;
				}

				// Path doesn't exist
				string folder = Path.GetFileName(wsp.EmailTemplatesFolder);

				// Only send name is there
				if (String.IsNullOrEmpty(folder) || String.Compare(folder, "Default", StringComparison.OrdinalIgnoreCase) == 0)
				{
					folder = String.Format("Templates_{0}", wsp.Name);
				}

				wsp.EmailTemplatesFolder = Path.Combine(IsApp.UserDir, folder);
				System.IO.Directory.CreateDirectory(wsp.EmailTemplatesFolder);

				result = true;
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteException(e, String.Format("WebServiceProfileMgr.FixEmailTemplatesPath for '{0}', exception {1}", wsp.Name, e.Message));
			}

			return result;
		}

		public bool FixProductsFilePath(WebServiceProfile wsp)
		{
			bool result = false;

			try
			{
				if ( ! String.IsNullOrEmpty(wsp.ProductsFile) &&
					Directory.Exists(Path.GetDirectoryName(wsp.ProductsFile))) // Path based and root exists
					return result;

				wsp.ProductsFile = Path.Combine(IsApp.UserDir, Path.GetFileName(wsp.ProductsFile));
				result = true;
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteException(e, String.Format("WebServiceProfileMgr.FixProductsFilePath for '{0}', exception {1}", wsp.Name, e.Message));
			}

			return result;
		}

		public bool FixQueriesFilePath(WebServiceProfile wsp)
		{
			bool result = false;

			try
			{
				if (!String.IsNullOrEmpty(wsp.QueriesFile) &&
					Directory.Exists(Path.GetDirectoryName(wsp.QueriesFile))) // Path based and root exists
					return result;

				string file = Path.GetFileName(wsp.QueriesFile);
				if (String.IsNullOrEmpty(file))
				{
					file = String.Format("Queries_{0}.xml", wsp.Name);
				}

				wsp.QueriesFile = Path.Combine(IsApp.UserDir, file);
				result = true;
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteException(e, String.Format("WebServiceProfileMgr.FixQueriesFilePath for '{0}', exception {1}", wsp.Name, e.Message));
			}

			return result;
		}

		public bool Load()
		{
			string filename = Path.Combine(IsApp.UserDir, IsConst.QlmServerWebServiceProfileMgrFile);
			return Load(filename, true);
		}

		public bool Load(string filename, bool createEmailTemplateFolder)
		{
			bool result = false;

#if !APP_RELEASE
			IsApp.m_evtLog.WriteInformation(String.Format("WebServiceProfileMgr.Load({0})", filename));
#endif

			if ( ! File.Exists(filename))
			{
				IsApp.m_evtLog.WriteError(String.Format("WebServiceProfileMgr.Load, file '{0}' doesn't exist", filename));
				return result;
			}
			try
			{
				ArrayList arrWSP = new ArrayList();

				string strAnonSamPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Anonymous SA\Templates");
				bool bDirtyWSPMgr = false;
				bool bLoadError = false;

				XmlDocument xml = new XmlDocument();
				xml.Load(filename);

				foreach (XmlNode node in xml.SelectNodes("WebServiceProfileMgr/WebServiceProfiles/WebServiceProfile"))
				{
					try
					{
						WebServiceProfile wsp = new WebServiceProfile();

						wsp.Name = IsXmlUtils.GetNodeInnerText(node, "Name");
						wsp.Guid = IsXmlUtils.GetNodeInnerText(node, "Guid");

						if (String.IsNullOrEmpty(wsp.Guid))
						{
							wsp.Guid = Guid.NewGuid().ToString();
							bDirtyWSPMgr = true;
						}

						wsp.Url = IsXmlUtils.GetNodeInnerText(node, "Url");
						wsp.PortalLicenseKey = IsXmlUtils.GetNodeInnerText(node, "PortalLicenseKey");
						wsp.PortalLicenseKeys = IsXmlUtils.GetNodeInnerText(node, "PortalLicenseKeys");
                        wsp.DisasterRecoveryUrl = IsXmlUtils.GetNodeInnerText(node, "DisasterRecoveryUrl");

						string usePrimarySite = IsXmlUtils.GetNodeInnerText(node, "UsePrimarySite");
						if (!String.IsNullOrEmpty(usePrimarySite))
						{
							try { wsp.UsePrimarySite = Convert.ToBoolean(usePrimarySite); }
							catch (Exception) { }
						}

						wsp.DbEngine = IsXmlUtils.GetNodeInnerText(node, "DbEngine");
						wsp.CommunicationEncryptionKey = IsXmlUtils.GetNodeInnerText(node, "EncryptionKey");

						string adminKey = IsXmlUtils.GetNodeInnerText(node, "AdminEncryptionKey");
						if (String.IsNullOrEmpty(adminKey))
						{
							adminKey = wsp.CommunicationEncryptionKey;
						}
						wsp.AdminEncryptionKey = adminKey;

						string DataEncryptionKeyEncoded = IsXmlUtils.GetNodeInnerText(node, "DataEncryptionKeyEncoded"); // 3.5.0.3 Encoded
						wsp.DataEncryptionKey = QlmMFAUtils.DecryptKey(DataEncryptionKeyEncoded, DataEncryptionKey); // 3.5.0.3 Encoded

						wsp.ProductsFile = IsXmlUtils.GetNodeInnerText(node, "ProductsFilePath");
						if (String.IsNullOrEmpty(wsp.ProductsFile)) // 3.5.1.0
							wsp.ProductsFile = "Products.xml";

						if (String.IsNullOrEmpty(Path.GetDirectoryName(wsp.ProductsFile)))   // Just name of file
						{
							wsp.ProductsFile = Path.Combine(IsApp.UserDir, wsp.ProductsFile);
						}
						else
						{
							wsp.ProductsFile = Environment.ExpandEnvironmentVariables(wsp.ProductsFile);

							if (!File.Exists(wsp.ProductsFile)) // fix if path doesn't exist
							{
								bDirtyWSPMgr = (bDirtyWSPMgr | FixProductsFilePath(wsp));
							}
						}

						wsp.QueriesFile = IsXmlUtils.GetNodeInnerText(node, "QueriesFilePath");
						if (String.IsNullOrEmpty(wsp.QueriesFile)) // 3.5.1.0
							wsp.QueriesFile = "Queries.xml";

						if (String.IsNullOrEmpty(Path.GetDirectoryName(wsp.QueriesFile)))   // Just name of file
						{
							wsp.QueriesFile = Path.Combine(IsApp.UserDir, wsp.QueriesFile);
						}
						else
						{
							wsp.QueriesFile = Environment.ExpandEnvironmentVariables(wsp.QueriesFile);

							if (!File.Exists(wsp.QueriesFile)) // fix if path doesn't exist
							{
								bDirtyWSPMgr = (bDirtyWSPMgr | FixQueriesFilePath(wsp));
							}
						}

						wsp.WSCredentials.User = IsXmlUtils.GetNodeInnerText(node, "WSUser");

						string sWSPassword = IsXmlUtils.GetNodeInnerText(node, "WSPassword");
						if (!String.IsNullOrEmpty(sWSPassword))
						{
							if (!String.IsNullOrEmpty(IsApp.ISGUIDE))
							{
								wsp.WSCredentials.Password = IsLangResource.SetResource(sWSPassword, IsApp.ISGUIDE, System.Text.Encoding.Unicode)
;							}
						}

						wsp.WSCredentials.Domain = IsXmlUtils.GetNodeInnerText(node, "WSDomain");
						
                        

						string sqlDateFieldFormat = IsXmlUtils.GetNodeInnerText(node, "SQLDateFieldFormat");
						if (!String.IsNullOrEmpty(sqlDateFieldFormat))
						{
							wsp.SQLSettings.sqlDateFieldFormat = sqlDateFieldFormat;
						}

						string sqlDateTimeFormat = IsXmlUtils.GetNodeInnerText(node, "SQLDateTimeFormat");
						if (!String.IsNullOrEmpty(sqlDateTimeFormat))
						{
							wsp.SQLSettings.sqlDateTimeFormat = sqlDateTimeFormat;
						}

						string sqlDateValueFormat = IsXmlUtils.GetNodeInnerText(node, "SQLDateValueFormat");
						if (!String.IsNullOrEmpty(sqlDateValueFormat))
						{
							wsp.SQLSettings.sqlDateValueFormat = sqlDateValueFormat;
						}

						string dbEngine = IsXmlUtils.GetNodeInnerText(node, "SQLDBEngineProvider");
						if (!String.IsNullOrEmpty(dbEngine))
						{
							wsp.SQLSettings.dbEngine = dbEngine;
						}

						string authentication = IsXmlUtils.GetNodeInnerText(node, "Authentication");
						if (!String.IsNullOrEmpty(authentication))
						{
							wsp.WSCredentials.Authentication = (EWebAuthentication)Convert.ToInt32(authentication);
						}
						else
						{
							wsp.WSCredentials.Authentication = EWebAuthentication.Windows;
						}

						wsp.DbServer = IsXmlUtils.GetNodeInnerText(node, "DbServer");
						wsp.DbUser = IsXmlUtils.GetNodeInnerText(node, "DbUser");

						string sDBPassword = IsXmlUtils.GetNodeInnerText(node, "DbPassword");
						if ( ! String.IsNullOrEmpty(sDBPassword))
						{
							if (!String.IsNullOrEmpty(IsApp.ISGUIDE))
							{
								wsp.DbPassword = IsLangResource.SetResource(sDBPassword, IsApp.ISGUIDE, System.Text.Encoding.Unicode)
;							}
						}
						wsp.DbName = IsXmlUtils.GetNodeInnerText(node, "DbName");


						wsp.CustomerPortalAPIUrl = IsXmlUtils.GetNodeInnerText(node, "CustomerPortalAPIUrl");
						wsp.CustomerPortalAppUrl = IsXmlUtils.GetNodeInnerText(node, "CustomerPortalAppUrl");
						wsp.CustomerSiteUrl = IsXmlUtils.GetNodeInnerText(node, "CustomerSiteUrl");
						wsp.FacebookAppID = IsXmlUtils.GetNodeInnerText(node, "FacebookAppID");
						wsp.GoogleClientID = IsXmlUtils.GetNodeInnerText(node, "GoogleClientID");
						wsp.AzureClientID = IsXmlUtils.GetNodeInnerText(node, "AzureClientID");

						string sDebugLevel = IsXmlUtils.GetNodeInnerText(node, "DebugLevel");
						if (!String.IsNullOrEmpty(sDebugLevel))
						{
							try { wsp.LoggingLevel = Convert.ToInt32(sDebugLevel); }
							catch (Exception) { }
						}

						string enabled = IsXmlUtils.GetNodeInnerText(node, "Enabled");
						if (!String.IsNullOrEmpty(enabled))
						{
							try { wsp.Enabled = Convert.ToBoolean(enabled); }
							catch (Exception) { }
						}
						else
						{
							wsp.Enabled = true;
						}

						string licenseKeyFormatGroupSize = IsXmlUtils.GetNodeInnerText(node, "LicenseKeyFormatGroupSize");
						if ( ! String.IsNullOrEmpty(licenseKeyFormatGroupSize))
						{
							try { wsp.LicenseKeyFormatGroupSize = Convert.ToInt32(licenseKeyFormatGroupSize); }
							catch (Exception) { }
						}
						string licenseKeyFormatMaxGroupSize = IsXmlUtils.GetNodeInnerText(node, "LicenseKeyFormatMaxGroupSize");
						if (!String.IsNullOrEmpty(licenseKeyFormatMaxGroupSize))
						{
							try { wsp.LicenseKeyFormatMaxGroupSize = Convert.ToInt32(licenseKeyFormatMaxGroupSize); }
							catch (Exception) { }
						}
						string deleteLogsAfterXDays = IsXmlUtils.GetNodeInnerText(node, "DeleteLogsAfterXDays");
						if (!String.IsNullOrEmpty(deleteLogsAfterXDays))
						{
							try { wsp.DeleteLogsAfterXDays = Convert.ToInt32(deleteLogsAfterXDays); }
							catch (Exception) { }
						}

						wsp.EmailTemplatesFolder = IsXmlUtils.GetNodeInnerText(node, "EmailTemplatesFolder");
						if (String.IsNullOrEmpty(wsp.EmailTemplatesFolder))
						{
							wsp.EmailTemplatesFolder = strAnonSamPath;
						}

						if (String.IsNullOrEmpty(Path.GetDirectoryName(wsp.EmailTemplatesFolder)))  // Path is only the name of the folder
						{
							wsp.EmailTemplatesFolder = Path.Combine(IsApp.UserDir, wsp.EmailTemplatesFolder);
						}
						else
						{
							wsp.EmailTemplatesFolder = Environment.ExpandEnvironmentVariables(wsp.EmailTemplatesFolder);

							if (!Directory.Exists(wsp.EmailTemplatesFolder) && createEmailTemplateFolder) // create if it doesn't exist
							{
								bDirtyWSPMgr = bDirtyWSPMgr | FixEmailTemplatesPath(wsp);
							}
						}


                        string recaptchaSecretKey = IsXmlUtils.GetNodeInnerText(node, "RecaptchaSecretKey");
                        if (!String.IsNullOrEmpty(recaptchaSecretKey))
                        {
                            try { wsp.RecaptchaSecretKey = IsLangResource.SetResource(recaptchaSecretKey, IsApp.ISGUIDE, System.Text.Encoding.Unicode); }
                            catch (Exception) { }
                        }

                        string recaptchaSiteKey = IsXmlUtils.GetNodeInnerText(node, "RecaptchaSiteKey");
                        if (!String.IsNullOrEmpty(recaptchaSiteKey))
                        {
                            try { wsp.RecaptchaSiteKey = IsLangResource.SetResource(recaptchaSiteKey, IsApp.ISGUIDE, System.Text.Encoding.Unicode); }
                            catch (Exception) { }
                        }

						// Set web service profile

						if (wsp == null)
							Console.WriteLine("Error in WebServiceProfileMgr.Load(), wsp is NULL");

						arrWSP.Add(wsp);
					}
					catch (Exception e)
					{
						bLoadError = true;
						IsApp.m_evtLog.WriteException(e, String.Format("WebServiceProfileMgr.Load exception when loading {0} profile, {1}", node.Name, e.Message));
					}
				}

				lock (_thisLock)
				{
					m_arrWebServiceProfiles = arrWSP;
				}

				if (bDirtyWSPMgr && !bLoadError && String.Compare(Path.GetFullPath(filename), Path.GetFullPath(Path.Combine(IsApp.UserDir, IsConst.QlmServerWebServiceProfileMgrFile)), StringComparison.OrdinalIgnoreCase) == 0) // save changes to webservice profile mgr
				{
					Save(); // 3.5.1.4
				}

				result = true;
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteException(e, String.Format("QlmWebServiceProfileMgr.Load, can't read XML file '{0}'", filename));
			}

			return result;
		}

		public bool Save()
		{
			bool result = false;
			string filename = Path.Combine(IsApp.UserDir, IsConst.QlmServerWebServiceProfileMgrFile);

			string backupFile;
			IsPath.BackupFile(filename, @".\backup", out backupFile);

			string qlmDocsRootFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			qlmDocsRootFolder = Path.Combine(qlmDocsRootFolder, @"Anonymous SA").ToLower();

			ArrayList arrWSP;
			lock( _thisLock)
			{
				arrWSP = new ArrayList(m_arrWebServiceProfiles);
			}

			XmlTextWriter xw = null;
			try
			{
				xw = new XmlTextWriter(filename, System.Text.Encoding.UTF8);

				xw.Formatting = Formatting.Indented;

				xw.WriteProcessingInstruction("xml", "version=\"1.0\" ");
				xw.WriteStartElement("WebServiceProfileMgr");
				xw.WriteAttributeString("lastModified", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
				xw.WriteStartElement("WebServiceProfiles");

				foreach (WebServiceProfile wsp in arrWSP)
				{
					xw.WriteStartElement("WebServiceProfile");
					xw.WriteStartElement("Name");
					xw.WriteString(wsp.Name);
					xw.WriteFullEndElement();


					xw.WriteStartElement("Guid");
					if (String.IsNullOrEmpty(wsp.Guid))
					{
						wsp.Guid = Guid.NewGuid().ToString();
					}
					xw.WriteString(wsp.Guid);

					xw.WriteFullEndElement();


					xw.WriteStartElement("Url");
					xw.WriteString(wsp.Url);
					xw.WriteFullEndElement();

					xw.WriteStartElement("PortalLicenseKey");
					xw.WriteString(wsp.PortalLicenseKey);
					xw.WriteFullEndElement();

					xw.WriteStartElement("PortalLicenseKeys");
					xw.WriteString(wsp.PortalLicenseKeys);
					xw.WriteFullEndElement();

					xw.WriteStartElement("DisasterRecoveryUrl");
					xw.WriteString(wsp.DisasterRecoveryUrl);
					xw.WriteFullEndElement();

					xw.WriteStartElement("UsePrimarySite");
					xw.WriteString(wsp.UsePrimarySite.ToString());
					xw.WriteFullEndElement();

					xw.WriteStartElement("DbEngine");
					xw.WriteString(wsp.DbEngine);
					xw.WriteFullEndElement();


					xw.WriteStartElement("EncryptionKey");
					xw.WriteString(wsp.CommunicationEncryptionKey);
					xw.WriteFullEndElement();

					xw.WriteStartElement("AdminEncryptionKey");
					xw.WriteString(wsp.AdminEncryptionKey);
					xw.WriteFullEndElement();

					//
					//  Encryption keys are not encoded for backward compatability
					//
					xw.WriteStartElement("DataEncryptionKeyEncoded"); // 3.5.0.3 encoded
					string encodedDataKey = QlmMFAUtils.EncryptKey(wsp.DataEncryptionKey, DataEncryptionKey);  // 3.5.0.3 encoded
					if (encodedDataKey != null)  // 3.5.0.3 encoded
						xw.WriteString(encodedDataKey);  // 3.5.0.3 encoded
					else
						xw.WriteString(wsp.DataEncryptionKey);  // 3.5.0.3 encoded

					xw.WriteFullEndElement();

					string productsFile = wsp.ProductsFile.ToLower();
					if (String.Compare(productsFile, 0, qlmDocsRootFolder, 0, qlmDocsRootFolder.Length, StringComparison.OrdinalIgnoreCase) == 0)
					{ // Replace qlmDocsRootFolder to make it portable
						productsFile = wsp.ProductsFile.Remove(0, qlmDocsRootFolder.Length);
						productsFile = productsFile.Insert(0, @"C:\ProgramData\Anonymous SA");
					}
					else
					{ // Just makes debugging easier
						System.Console.WriteLine(qlmDocsRootFolder);
					}
					if (!productsFile.Contains("%ProgramData%\\QlmLicenseManager"))
					{ // Just makes debugging easier
						System.Console.WriteLine(qlmDocsRootFolder);
					}
					xw.WriteStartElement("ProductsFilePath");
					xw.WriteString(productsFile);
					xw.WriteFullEndElement();


					string queriesFile = wsp.QueriesFile.ToLower();
					if (String.Compare(queriesFile, 0, qlmDocsRootFolder, 0, qlmDocsRootFolder.Length, StringComparison.OrdinalIgnoreCase) == 0)
					{ // Replace qlmDocsRootFolder to make it portable
						queriesFile = wsp.QueriesFile.Remove(0, qlmDocsRootFolder.Length);
						queriesFile = queriesFile.Insert(0, @"C:\ProgramData\Anonymous SA");
					}
					xw.WriteStartElement("QueriesFilePath");
					xw.WriteString(queriesFile);
					xw.WriteFullEndElement();

					if (wsp.WSCredentials != null)
					{
						if (!String.IsNullOrEmpty(wsp.WSCredentials.User))
						{
							xw.WriteStartElement("WSUser");
							xw.WriteString(wsp.WSCredentials.User);
							xw.WriteFullEndElement();
						}

						if (!String.IsNullOrEmpty(wsp.WSCredentials.Password))
						{
							if (!String.IsNullOrEmpty(IsApp.ISGUIDE))
							{
								xw.WriteStartElement("WSPassword");
								xw.WriteString(IsLangResource.GetResource(wsp.WSCredentials.Password, IsApp.ISGUIDE, System.Text.Encoding.Unicode)
);
								xw.WriteFullEndElement();
							}
						}

						if (!String.IsNullOrEmpty(wsp.WSCredentials.Domain))
						{
							xw.WriteStartElement("WSDomain");
							xw.WriteString(wsp.WSCredentials.Domain);
							xw.WriteFullEndElement();
						}

						xw.WriteStartElement("Authentication");
						xw.WriteString(Convert.ToInt32(wsp.WSCredentials.Authentication).ToString());
						xw.WriteFullEndElement();
					}

					xw.WriteStartElement("DbServer");

					{
						xw.WriteString(wsp.DbServer);
						xw.WriteFullEndElement();

						xw.WriteStartElement("DbUser");
						xw.WriteString(wsp.DbUser);
						xw.WriteFullEndElement();

						if (!String.IsNullOrEmpty(wsp.DbPassword))
						{
							if (!String.IsNullOrEmpty(IsApp.ISGUIDE))
							{
								xw.WriteStartElement("DbPassword");
								xw.WriteString(IsLangResource.GetResource(wsp.DbPassword, IsApp.ISGUIDE, System.Text.Encoding.Unicode)
);
								xw.WriteFullEndElement();
							}
						}

						xw.WriteStartElement("DbName");
						xw.WriteString(wsp.DbName);
						xw.WriteFullEndElement();

						xw.WriteStartElement("SQLDateFieldFormat");
						xw.WriteString(wsp.SQLSettings.sqlDateFieldFormat);
						xw.WriteFullEndElement();

						xw.WriteStartElement("SQLDateTimeFormat");
						xw.WriteString(wsp.SQLSettings.sqlDateTimeFormat);
						xw.WriteFullEndElement();

						xw.WriteStartElement("SQLDateValueFormat");
						xw.WriteString(wsp.SQLSettings.sqlDateValueFormat);
						xw.WriteFullEndElement();

						xw.WriteStartElement("SQLDBEngineProvider");
						xw.WriteString(wsp.SQLSettings.dbEngine);
						xw.WriteFullEndElement();

					}

					xw.WriteStartElement("CustomerPortalAPIUrl");
					xw.WriteString(wsp.CustomerPortalAPIUrl);
					xw.WriteFullEndElement();

					xw.WriteStartElement("CustomerPortalAppUrl");
					xw.WriteString(wsp.CustomerPortalAppUrl);
					xw.WriteFullEndElement();

					xw.WriteStartElement("CustomerSiteUrl");
					xw.WriteString(wsp.CustomerSiteUrl);
					xw.WriteFullEndElement();

					xw.WriteStartElement("FacebookAppID");
					xw.WriteString(wsp.FacebookAppID);
					xw.WriteFullEndElement();

					xw.WriteStartElement("GoogleClientID");
					xw.WriteString(wsp.GoogleClientID);
					xw.WriteFullEndElement();

					xw.WriteStartElement("AzureClientID");
					xw.WriteString(wsp.AzureClientID);
					xw.WriteFullEndElement();

					xw.WriteStartElement("DebugLevel");
					xw.WriteString(wsp.LoggingLevel.ToString());
					xw.WriteFullEndElement();

					xw.WriteStartElement("Enabled");
					xw.WriteString(wsp.Enabled.ToString());
					xw.WriteFullEndElement();

					xw.WriteStartElement("LicenseKeyFormatGroupSize");
					xw.WriteString(wsp.LicenseKeyFormatGroupSize.ToString());
					xw.WriteFullEndElement();

					xw.WriteStartElement("LicenseKeyFormatMaxGroupSize");
					xw.WriteString(wsp.LicenseKeyFormatMaxGroupSize.ToString());
					xw.WriteFullEndElement();

					xw.WriteStartElement("DeleteLogsAfterXDays");
					xw.WriteString(wsp.DeleteLogsAfterXDays.ToString());
					xw.WriteFullEndElement();


					string emailTemplatesFolder = wsp.EmailTemplatesFolder.ToLower();
					if (String.Compare(emailTemplatesFolder, 0, qlmDocsRootFolder, 0, qlmDocsRootFolder.Length, StringComparison.OrdinalIgnoreCase) == 0)
					{ // Replace qlmDocsRootFolder to make it portable
						emailTemplatesFolder = wsp.EmailTemplatesFolder.Remove(0, qlmDocsRootFolder.Length);
						emailTemplatesFolder = emailTemplatesFolder.Insert(0, @"C:\ProgramData\Anonymous SA");
					}

					xw.WriteStartElement("EmailTemplatesFolder");
					xw.WriteString(emailTemplatesFolder);
					xw.WriteFullEndElement();


					xw.WriteStartElement("RecaptchaSecretKey");
					if (!String.IsNullOrEmpty(wsp.RecaptchaSecretKey))
					{
						try { xw.WriteString(IsLangResource.GetResource(wsp.RecaptchaSecretKey, IsApp.ISGUIDE, System.Text.Encoding.Unicode)); }
						catch (Exception) { }
					}
					xw.WriteFullEndElement();

					xw.WriteStartElement("RecaptchaSiteKey");
					if (!String.IsNullOrEmpty(wsp.RecaptchaSiteKey))
					{
						try { xw.WriteString(IsLangResource.GetResource(wsp.RecaptchaSiteKey, IsApp.ISGUIDE, System.Text.Encoding.Unicode)); }
						catch (Exception) { }
					}
					xw.WriteFullEndElement();

					xw.WriteFullEndElement();
				}

				xw.WriteFullEndElement(); // End WebServiceProfiles
				xw.WriteFullEndElement(); // End WebServiceProfileMgr
				xw.Close();
				result = true;
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteException(e, String.Format("WebServiceProfileMgr.Save() cannot create file '{0}'", filename));
			}
			finally
			{
				if (xw != null)
					xw.Close();
			}

			return result;
		}
	}
}
