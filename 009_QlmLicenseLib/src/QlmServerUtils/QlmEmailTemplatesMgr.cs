/*
 * Keeps HTML email templates in a folder, in the email templates table and in OPC zip packages
 * made with System.IO.Packaging, and moves them between the three. The template's head title holds
 * the subject and a modifiedDate meta element holds a timestamp. To send an email, LoadTemplate
 * reads the body from the database and ParseTemplate cuts out the repeated item section between
 * two %ItemTemplate% markers. ParseAndReplaceEmail then fills that section once per activation key
 * from the license record, and ReplaceVariables fills every %ColumnName% placeholder. Both send
 * methods set the shared logLevel mask that LogEvent checks. Most failures are logged and turned
 * into a false or empty result rather than thrown.
 */
using QlmLicenseLib;
using CalneLio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using HtmlAgilityPack;
namespace QlmServerUtils
{
	public class QlmEmailTemplatesMgr
	{
		private const string HtmlExtension = ".html";
		private const string ComponentName = "QlmEmailTemplatesMgr";
		private const string ItemTemplateTag = "%ItemTemplate%";
		/// <summary>
		/// Bit mask that LogEvent tests against the numeric value of each QlmApp.EventType.
		/// EmailAuthorizationCode and EmailOrderInformation replace it with their loggingLevel
		/// argument, so it stays in force for later calls on the same instance.
		/// </summary>
		private int logLevel = 3;
		/// <summary>
		/// Filled by LoadEmailTemplates and exposed through EmailTemplates. The property setter
		/// swaps in the caller's list instead of copying it.
		/// </summary>
		private List<QlmEmailTemplate> templates = new List<QlmEmailTemplate>();
		/// <summary>
		/// Supplies the connection string and the HttpContext. EmailAuthorizationCode and
		/// LoadEmailTemplateFromDB read it without a null check, so they need a context. The other
		/// database methods check it first.
		/// </summary>
		private QlmServerHelper.QlmContext serverContext;
		/// <summary>
		/// Standard .NET date format string. ReplaceVariables applies it to the date part of
		/// DateTime columns with the invariant culture, so the default "d" prints dates as
		/// MM/dd/yyyy.
		/// </summary>
		private string dateFormat = "d";
		/// <summary>
		/// These marker strings are the ones DeconstructEmail searches for. It writes them out as
		/// literals.
		/// </summary>
		private const string ContentStartTag = "***qlm_content_start***";
		private const string ContentEndTag = "***qlm_content_end***";
		private const string TableTag = "***qlm_table***";
		private const string TableStartTag = "***qlm_table_start***";
		/// <summary>
		/// When non-empty, ReplaceVariables puts this in place of every comma and semicolon in the
		/// enabled feature list. When empty, trailing commas, semicolons and spaces are trimmed
		/// instead.
		/// </summary>
		private string featureSeparator = "";
		/// <summary>
		/// Server settings store built from the context and cek. It supplies the SMTP sender, the
		/// SMTP account details and the license key grouping sizes.
		/// </summary>
		private QlmServerPropertyMgr propertyMgr;
		/// <summary>
		/// A null or empty emailDateFormat keeps the default "d".
		/// </summary>
		public QlmEmailTemplatesMgr(QlmServerHelper.QlmContext qlmContext, string cek, string emailDateFormat)
		{
			propertyMgr = new QlmServerPropertyMgr(qlmContext, cek);
			serverContext = qlmContext;
			if (!string.IsNullOrEmpty(emailDateFormat))
			{
				dateFormat = emailDateFormat;
			}
		}
		/// <summary>
		/// The list is cleared first, so a missing folder or an outer failure leaves it empty. Each
		/// .html file becomes one template, and its name is the file name without extension. A file
		/// that cannot be read is logged and skipped, and the remaining files still load.
		/// </summary>
		public void LoadEmailTemplates(string emailTemplatesFolder)
		{
			templates.Clear();
			try
			{
				if (Directory.Exists(emailTemplatesFolder))
				{
					DirectoryInfo directoryInfo = new DirectoryInfo(emailTemplatesFolder);
					FileInfo[] array = directoryInfo.GetFiles("*.html");
					if (array != null)
					{
						FileInfo[] array2 = array;
						foreach (FileInfo fileInfo in array2)
						{
							try
							{
								QlmEmailTemplate qlmEmailTemplate = new QlmEmailTemplate();
								qlmEmailTemplate.FullPath = fileInfo.FullName;
								qlmEmailTemplate.Name = Path.GetFileNameWithoutExtension(fileInfo.FullName);
								// The subject comes from a sibling file with the same base name,
								// so welcome.html pairs with welcome.sub. The whole file is read,
								// including any trailing line break that SaveSubject writes.
								// Without a .sub file the Subject property keeps its default.
								string path = Path.Combine(fileInfo.DirectoryName, qlmEmailTemplate.Name + ".sub");
								if (File.Exists(path))
								{
									using (StreamReader streamReader = new StreamReader(path))
									{
										qlmEmailTemplate.Subject = streamReader.ReadToEnd();
									}
								}
								using (StreamReader streamReader2 = new StreamReader(fileInfo.FullName))
								{
									qlmEmailTemplate.Body = streamReader2.ReadToEnd();
								}
								templates.Add(qlmEmailTemplate);
							}
							catch (Exception ex)
							{
								IsUtils.IsApp.WriteException(ex, "LoadEmailTemplates", 10, "QlmEmailTemplatesMgr");
							}
						}
					}
				}
			}
			catch (Exception ex2)
			{
				IsUtils.IsApp.WriteException(ex2, "LoadEmailTemplates", 5, "QlmEmailTemplatesMgr");
			}
		}
		/// <summary>
		/// FileMode.Create replaces any existing package at packagePath. The method returns true
		/// once the loop finishes, even when some files failed and were left out. A missing folder
		/// makes GetFiles throw after the package file has already been created, and the method
		/// then returns false.
		/// </summary>
		public bool PackageEmailTemplates(string packagePath, string folder)
		{
			bool result = false;
			try
			{
				using (Package package = Package.Open(packagePath, FileMode.Create))
				{
					string[] files = Directory.GetFiles(folder, "*.html");
					foreach (string text in files)
					{
						try
						{
							// Each file's name, without its folder, becomes the part URI, so the
							// name stored in the package is the template's file name.
							Uri uri = PackUriHelper.CreatePartUri(new Uri(Path.GetFileName(text), UriKind.Relative));
							// Every template is stored as a compressed text/html part.
							PackagePart packagePart = package.CreatePart(uri, "text/html", CompressionOption.Normal);
							using (FileStream fileStream = new FileStream(text, FileMode.Open, FileAccess.Read))
							{
								CopyStream(fileStream, packagePart.GetStream());
							}
							package.CreateRelationship(packagePart.Uri, TargetMode.Internal, ".");
						}
						catch (Exception ex2)
						{
							IsUtils.IsApp.WriteException(ex2, "PackageEmailTemplates", 20, "QlmEmailTemplatesMgr");
						}
					}
					result = true;
				}
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "PackageEmailTemplates", 15, "QlmEmailTemplatesMgr");
			}
			return result;
		}
		/// <summary>
		/// Builds the same kind of package as the folder overload, but in memory and from every row
		/// of the email templates table. Each row's TemplateName becomes the part name, and its
		/// body is stored as UTF-8. A row whose name is not a valid part URI is logged and skipped.
		/// </summary>
		public bool PackageEmailTemplates(ref byte[] emailTemplates)
		{
			bool result = false;
			try
			{
				EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter emailTemplatesTableAdapter = new EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
				if (serverContext != null && !string.IsNullOrEmpty(serverContext.ConnectionString))
				{
					emailTemplatesTableAdapter.Connection.ConnectionString = serverContext.ConnectionString;
				}
				MemoryStream memoryStream = new MemoryStream();
				using (Package package = Package.Open((Stream)memoryStream, FileMode.Create))
				{
					EmailTemplatesDs.EmailTemplatesDataTable data = emailTemplatesTableAdapter.GetData();
					foreach (EmailTemplatesDs.EmailTemplatesRow row in data.Rows)
					{
						try
						{
							Uri uri = PackUriHelper.CreatePartUri(new Uri(row.TemplateName, UriKind.Relative));
							PackagePart packagePart = package.CreatePart(uri, "text/html", CompressionOption.Normal);
							CopyStream(new MemoryStream(Encoding.UTF8.GetBytes(row.EmailBody)), packagePart.GetStream());
							package.CreateRelationship(packagePart.Uri, TargetMode.Internal, ".");
						}
						catch (Exception ex2)
						{
							IsUtils.IsApp.WriteException(ex2, "PackageEmailTemplates", 30, "QlmEmailTemplatesMgr");
						}
					}
					// Package only writes its zip structure when it is disposed, so the bytes are
					// copied out after the using block ends. Calling ToArray inside the block
					// would give an incomplete package.
					result = true;
				}
				emailTemplates = memoryStream.ToArray();
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "PackageEmailTemplates", 25, "QlmEmailTemplatesMgr");
			}
			return result;
		}
		/// <summary>
		/// Builds a list where each name ends with a semicolon, with a trailing .html removed
		/// without regard to case. For example, the rows welcome.html and Renew.HTML give
		/// "welcome;Renew;". An empty table gives an empty string and still returns true.
		/// </summary>
		public bool GetEmailTemplatesName(out string emailTemplates)
		{
			bool result = false;
			emailTemplates = string.Empty;
			try
			{
				EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter emailTemplatesTableAdapter = new EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
				if (serverContext != null && !string.IsNullOrEmpty(serverContext.ConnectionString))
				{
					emailTemplatesTableAdapter.Connection.ConnectionString = serverContext.ConnectionString;
				}
				EmailTemplatesDs.EmailTemplatesDataTable emailTemplatesNames = emailTemplatesTableAdapter.GetEmailTemplatesNames();
				foreach (EmailTemplatesDs.EmailTemplatesRow row in emailTemplatesNames.Rows)
				{
					try
					{
						string text = row.TemplateName;
						if (text.EndsWith(".html", StringComparison.OrdinalIgnoreCase))
						{
							text = text.Substring(0, text.Length - ".html".Length);
						}
						emailTemplates = emailTemplates + text + ";";
					}
					catch (Exception ex2)
					{
						IsUtils.IsApp.WriteException(ex2, "GetEmailTemplatesName", 300, "QlmEmailTemplatesMgr");
					}
				}
				result = true;
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "GetEmailTemplatesName", 305, "QlmEmailTemplatesMgr");
			}
			return result;
		}
		/// <summary>
		/// Writes the bytes to emailTemplates.pkg in targetFolder and unpacks that file with the
		/// path overload. The .pkg file stays in the folder. This is the only unpack method that
		/// rethrows after logging, so callers must handle exceptions from it.
		/// </summary>
		public bool UnpackageEmailTemplates(byte[] emailTemplates, string targetFolder, bool serverOverwrite)
		{
			bool result = false;
			try
			{
				string text = Path.Combine(targetFolder, "emailTemplates.pkg");
				File.WriteAllBytes(text, emailTemplates);
				result = UnpackageEmailTemplates(text, targetFolder, serverOverwrite);
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "UnpackageEmailTemplates", 35, "QlmEmailTemplatesMgr");
				throw ex;
			}
			return result;
		}
		/// <summary>
		/// Writes each template part into targetFolder. Whether a file is written depends on the
		/// modified date embedded in the template and the local file's last write time. It returns
		/// true when the package could be opened and walked, even if single parts failed.
		/// </summary>
		public bool UnpackageEmailTemplates(string packagePath, string targetFolder, bool serverOverwrite)
		{
			bool result = false;
			try
			{
				using (Package package = Package.Open(packagePath, FileMode.Open))
				{
					foreach (PackagePart part in package.GetParts())
					{
						try
						{
							using (Stream stream = part.GetStream())
							{
								if (part.ContentType == "application/vnd.openxmlformats-package.relationships+xml")
								{
									continue;
								}
								byte[] array = new byte[stream.Length];
								stream.Read(array, 0, (int)stream.Length);
								stream.Close();
								// UrlDecode reverses the escaping in the part URI, so
								// /my%20template.html becomes my template.html. GetFileName drops
								// the leading slash, which keeps the target inside targetFolder.
								string text = Path.Combine(targetFolder, Path.GetFileName(System.Web.HttpUtility.UrlDecode(part.Uri.ToString())));
								DateTime modifiedDate = DateTime.MinValue;
								// When the head has no title, modifiedDate stays at
								// IsDate.MinSqlValue. When the title is found, ReadModifiedDate
								// resets it to DateTime.MinValue before searching.
								if (LoadMetaData(array, out var subject, out modifiedDate, out var errorMessage))
								{
									IsUtils.IsApp.WriteInformation(string.Format("UnpackageEmailTemplates: File: {0}, qlmModifiedDate: {1}, Subject: {2}", text, modifiedDate.ToString("G"), subject), 270, "QlmEmailTemplatesMgr");
								}
								else
								{
									IsUtils.IsApp.WriteError(string.Format("UnpackageEmailTemplates: Failed to read metadata for file: {0}, Error: {1}", text, errorMessage), 310, "QlmEmailTemplatesMgr");
								}
								if (File.Exists(text))
								{
									DateTime lastWriteTimeUtc = File.GetLastWriteTimeUtc(text);
									// The embedded date carries no time zone, and DateTime
									// comparison ignores Kind, so it is compared as if it were
									// UTC. This matches SaveSubject, which stamps DateTime.UtcNow.
									if (lastWriteTimeUtc == modifiedDate)
									{
										IsUtils.IsApp.WriteInformation(string.Format("UnpackageEmailTemplates: Skipping file: {0} because local and server modified dates match", text), 275, "QlmEmailTemplatesMgr");
										continue;
									}
									// Example: local file written at 10:00 UTC and package date
									// 09:00. With serverOverwrite false the file is skipped. With
									// true it is backed up and replaced. A package date of 11:00
									// replaces the file whatever serverOverwrite is.
									if (lastWriteTimeUtc > modifiedDate && !serverOverwrite)
									{
										IsUtils.IsApp.WriteInformation(string.Format("UnpackageEmailTemplates: Skipping file: {0} because serverOverwrite is {1}.", text, serverOverwrite), 280, "QlmEmailTemplatesMgr");
										continue;
									}
									IsUtils.IsApp.WriteInformation(string.Format("UnpackageEmailTemplates: Processing file: {0}, Local Modified Date: {1}, Server modified date: {2}, Server Overwite: {3}", text, lastWriteTimeUtc.ToString("G"), modifiedDate.ToString("G"), serverOverwrite), 290, "QlmEmailTemplatesMgr");
									string text2 = Path.Combine(targetFolder, "backup");
									if (!Directory.Exists(text2))
									{
										Directory.CreateDirectory(text2);
									}
									if (Directory.Exists(text2))
									{
										string extension = Path.GetExtension(text);
										// The backup name adds a local timestamp to the second,
										// giving welcome-yyyy-MM-dd-HH-mm-ss.html. File.Copy does
										// not overwrite, so a second backup of the same file
										// within one second fails and is logged, but the new
										// content is still written.
										string text3 = Path.GetFileNameWithoutExtension(text) + "-" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + extension;
										text3 = Path.Combine(text2, text3);
										try
										{
											File.Copy(text, text3);
										}
										catch (Exception ex2)
										{
											IsUtils.IsApp.WriteException(ex2, string.Format("UnpackageEmailTemplates: Failed to overwrite file: {0}.", text), 285, "QlmEmailTemplatesMgr");
										}
									}
								}
								// FileMode.Create truncates an existing file, so the part's bytes
								// replace the old content completely.
								using (FileStream output = new FileStream(text, FileMode.Create))
								{
									using (BinaryWriter binaryWriter = new BinaryWriter(output))
									{
										binaryWriter.Write(array);
									}
								}
								// ToLocalTime treats the unspecified-kind date as UTC. The later
								// GetLastWriteTimeUtc then returns the same value, so the next
								// unpack of the same package skips the file as unchanged.
								if (modifiedDate > IsUtils.IsDate.MinSqlValue)
								{
									File.SetLastWriteTime(text, modifiedDate.ToLocalTime());
								}
							}
						}
						catch (Exception ex3)
						{
							IsUtils.IsApp.WriteException(ex3, "UnpackageEmailTemplates", 45, "QlmEmailTemplatesMgr");
						}
					}
					result = true;
				}
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "UnpackageEmailTemplates", 40, "QlmEmailTemplatesMgr");
			}
			return result;
		}
		/// <summary>
		/// Replaces the whole email templates table with the parts of an in-memory package. Each
		/// row gets the decoded part name, the title as subject and the full UTF-8 HTML as body.
		/// </summary>
		public bool UnpackageEmailTemplates(byte[] emailTemplates)
		{
			bool result = false;
			try
			{
				EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter emailTemplatesTableAdapter = new EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
				if (serverContext != null && !string.IsNullOrEmpty(serverContext.ConnectionString))
				{
					emailTemplatesTableAdapter.Connection.ConnectionString = serverContext.ConnectionString;
				}
				// Every stored template is deleted once the package has been opened and its parts
				// listed. If a part fails, the table is left only partly filled.
				using (Package package = Package.Open(new MemoryStream(emailTemplates), FileMode.Open))
				{
					PackagePartCollection parts = package.GetParts();
					emailTemplatesTableAdapter.DeleteAll();
					foreach (PackagePart part in parts)
					{
						try
						{
							using (Stream stream = part.GetStream())
							{
								if (part.ContentType == "application/vnd.openxmlformats-package.relationships+xml")
								{
									continue;
								}
								byte[] array = new byte[stream.Length];
								stream.Read(array, 0, (int)stream.Length);
								string fileName = Path.GetFileName(part.Uri.ToString());
								fileName = System.Web.HttpUtility.UrlDecode(fileName);
								DateTime modifiedDate = IsUtils.IsDate.MinSqlValue;
								if (!LoadMetaData(array, out var subject, out modifiedDate, out var errorMessage))
								{
									IsUtils.IsApp.WriteError(string.Format("UnpackageEmailTemplates: Failed to read metadata for template: {0}, Error: {1}", fileName, errorMessage), 315, "QlmEmailTemplatesMgr");
								}
								string body = Encoding.UTF8.GetString(array);
								// A date not after IsDate.MinSqlValue, such as the
								// DateTime.MinValue left when no modifiedDate meta exists, is
								// stored as null instead.
								if (modifiedDate > IsUtils.IsDate.MinSqlValue)
								{
									emailTemplatesTableAdapter.AddEmailTemplate(fileName, subject, body, modifiedDate);
								}
								else
								{
									emailTemplatesTableAdapter.AddEmailTemplate(fileName, subject, body, null);
								}
							}
						}
						catch (Exception ex)
						{
							IsUtils.IsApp.WriteException(ex, "UnpackageEmailTemplates", 55, "QlmEmailTemplatesMgr");
						}
					}
					result = true;
				}
			}
			catch (Exception ex2)
			{
				IsUtils.IsApp.WriteException(ex2, "UnpackageEmailTemplates", 50, "QlmEmailTemplatesMgr");
			}
			return result;
		}
		/// <summary>
		/// Sends one email for a single activation key. A one-item action list with sendMail set
		/// makes ReplaceItemVariables look up that key's license record and fill the template and
		/// subject from it. Errors are logged and returned as a result with result false.
		/// </summary>
		public IsUtils.SoSendMailResult EmailAuthorizationCode(string emailTemplate, string email, string activationKey, string authorizationCode, int loggingLevel, string QRCodeImage)
		{
			IsUtils.SoSendMailResult soSendMailResult = new IsUtils.SoSendMailResult();
			soSendMailResult.result = false;
			try
			{
				logLevel = loggingLevel;
				bool htmlFormat = true;
				LogEvent("QlmEmailTemplatesMgr", 10, QlmApp.EventType.Information, "EmailAuthorizationCode", GetUsername(serverContext.HttpContext), $"Email Template: {emailTemplate}, Mail format HTML: {htmlFormat}");
				string emailSubject;
				string body = LoadTemplate(serverContext.HttpContext, emailTemplate, out htmlFormat, out emailSubject);
				string itemBody = string.Empty;
				string text = ParseTemplate(serverContext.HttpContext, body, out itemBody);
				List<Brilanor.WebHookAction> list = new List<Brilanor.WebHookAction>(1);
				Brilanor.WebHookAction webHookAction = new Brilanor.WebHookAction();
				webHookAction.keys = activationKey;
				webHookAction.emailTemplate = emailTemplate;
				webHookAction.sendMail = true;
				list.Add(webHookAction);
				string value = ParseAndReplaceEmail(serverContext.HttpContext, text, itemBody, list, htmlFormat, out var dr);
				// Only one of the two extra placeholders is filled. When a QR code image string is
				// given, %QR_Code% is replaced and %AuthorizationCode% stays as it is. Otherwise
				// only %AuthorizationCode% is replaced.
				value = ((!string.IsNullOrEmpty(QRCodeImage)) ? value.Replace("%QR_Code%", QRCodeImage) : value.Replace("%AuthorizationCode%", authorizationCode));
				if (dr != null)
				{
					emailSubject = ReplaceVariables(serverContext.HttpContext, dr, dr.Table.Columns, emailSubject);
				}
				string serverProperty = propertyMgr.GetServerProperty(serverContext.HttpContext, "smtp", "smtpFrom", string.Empty);
				// The display name setting falls back to the smtpFrom address when it is not set.
				string serverProperty2 = propertyMgr.GetServerProperty(serverContext.HttpContext, "smtp", "smtpFromDisplayName", serverProperty);
				QlmSendMailUtils qlmSendMailUtils = new QlmSendMailUtils(serverContext, propertyMgr, loggingLevel);
				soSendMailResult = qlmSendMailUtils.SendMail(propertyMgr, serverContext.HttpContext, serverProperty, serverProperty2, email, string.Empty, string.Empty, emailSubject, value, null);
				if (!soSendMailResult.result)
				{
					LogEvent("QlmEmailTemplatesMgr", 261, QlmApp.EventType.Error, "EmailAuthorizationCode", GetUsername(serverContext.HttpContext), soSendMailResult.errorMessage);
				}
			}
			catch (Exception ex)
			{
				LogEvent("QlmEmailTemplatesMgr", 260, QlmApp.EventType.Error, "EmailAuthorizationCode", GetUsername(serverContext.HttpContext), ex.Message);
			}
			return soSendMailResult;
		}
		/// <summary>
		/// Sends one email covering several order actions. When no template is given, the first
		/// action with a non-empty emailTemplate decides it. There is no try/catch here, so
		/// exceptions from the send step reach the caller.
		/// </summary>
		public IsUtils.SoSendMailResult EmailOrderInformation(HttpContext context, List<Brilanor.WebHookAction> actions, string emailTemplate, string cc, string bcc, int loggingLevel)
		{
			IsUtils.SoSendMailResult result = new IsUtils.SoSendMailResult();
			logLevel = loggingLevel;
			if (string.IsNullOrEmpty(emailTemplate) && actions != null)
			{
				foreach (Brilanor.WebHookAction action in actions)
				{
					if (!string.IsNullOrEmpty(action.emailTemplate))
					{
						emailTemplate = action.emailTemplate;
						break;
					}
				}
			}
			bool htmlFormat = true;
			LogEvent("QlmEmailTemplatesMgr", 10, QlmApp.EventType.Information, "EmailOrderInformation", GetUsername(context), $"Email Template: {emailTemplate}, Mail format HTML: {htmlFormat}");
			string emailSubject;
			string body = LoadTemplate(context, emailTemplate, out htmlFormat, out emailSubject);
			string itemBody = string.Empty;
			string value = ParseTemplate(context, body, out itemBody);
			string value2 = ParseAndReplaceEmail(context, value, itemBody, actions, htmlFormat, out var dr);
			if (dr != null)
			{
				emailSubject = ReplaceVariables(context, dr, dr.Table.Columns, emailSubject);
			}
			string serverProperty = propertyMgr.GetServerProperty(context, "smtp", "smtpFrom", string.Empty);
			string serverProperty2 = propertyMgr.GetServerProperty(context, "smtp", "smtpFromDisplayName", serverProperty);
			string text = string.Empty;
			// The recipient is the email column of the first license record found across all
			// actions. When no key matched, the mail is still handed to SendMail with an empty
			// recipient, after a warning.
			if (dr != null)
			{
				text = dr.Email;
				LogEvent("QlmEmailTemplatesMgr", 12, QlmApp.EventType.Information, "EmailOrderInformation", GetUsername(context), "Customer Email: " + text);
			}
			else
			{
				LogEvent("QlmEmailTemplatesMgr", 13, QlmApp.EventType.Warning, "EmailOrderInformation", GetUsername(context), "First DB Row is null.");
			}
			QlmSendMailUtils qlmSendMailUtils = new QlmSendMailUtils(serverContext, propertyMgr, loggingLevel);
			result = qlmSendMailUtils.SendMail(propertyMgr, context, serverProperty, serverProperty2, text, cc, bcc, emailSubject, value2, null);
			if (!result.result)
			{
				LogEvent("QlmEmailTemplatesMgr", 295, QlmApp.EventType.Error, "EmailOrderInformation", GetUsername(context), result.errorMessage);
			}
			return result;
		}
		public List<QlmEmailTemplate> EmailTemplates
		{
			get
			{
				return templates;
			}
			set
			{
				templates = value;
			}
		}
		/// <summary>
		/// Returns an empty string when there is no context or connection string. The setter writes
		/// into serverContext, so every table adapter this class creates afterwards uses the new
		/// value. Without a context the value is dropped.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				if (serverContext != null && !string.IsNullOrEmpty(serverContext.ConnectionString))
				{
					return serverContext.ConnectionString;
				}
				return string.Empty;
			}
			set
			{
				if (serverContext != null)
				{
					serverContext.ConnectionString = value;
				}
			}
		}
		/// <summary>
		/// Reads the subject from the head title and the modified date from meta elements beside
		/// it. With no title the method returns true, an empty subject and DateTime.MinValue.
		/// Unlike the byte array overload, it neither blanks a whitespace-only title nor sets an
		/// error message when parsing fails.
		/// </summary>
		public static bool LoadMetaData(Stream stream, out string subject, out DateTime modifiedDate, out string errorMessage)
		{
			bool result = true;
			subject = string.Empty;
			modifiedDate = DateTime.MinValue;
			errorMessage = string.Empty;
			try
			{
				HtmlAgilityPack.HtmlDocument htmlDocument = new HtmlAgilityPack.HtmlDocument();
				htmlDocument.Load(stream);
				HtmlAgilityPack.HtmlNode htmlNode = htmlDocument.DocumentNode.SelectSingleNode("//head/title");
				if (htmlNode != null)
				{
					subject = htmlNode.InnerText;
					result = ReadModifiedDate(htmlNode.ParentNode, out modifiedDate, out errorMessage);
				}
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "LoadMetaData", 60, "QlmEmailTemplatesMgr");
				result = false;
			}
			return result;
		}
		/// <summary>
		/// The date starts at IsDate.MinSqlValue, which is what callers see when the head has no
		/// title. Only the exact title text of a line break followed by two tabs counts as empty.
		/// Other whitespace-only titles are kept.
		/// </summary>
		public static bool LoadMetaData(byte[] htmlContent, out string subject, out DateTime modifiedDate, out string errorMessage)
		{
			bool result = true;
			errorMessage = string.Empty;
			subject = string.Empty;
			modifiedDate = IsUtils.IsDate.MinSqlValue;
			try
			{
				HtmlAgilityPack.HtmlDocument htmlDocument = new HtmlAgilityPack.HtmlDocument();
				MemoryStream input = new MemoryStream(htmlContent);
				htmlDocument.Load(input);
				HtmlAgilityPack.HtmlNode htmlNode = htmlDocument.DocumentNode.SelectSingleNode("//head/title");
				if (htmlNode != null)
				{
					subject = htmlNode.InnerText;
					if (subject == "\r\n\t\t")
					{
						subject = string.Empty;
					}
					result = ReadModifiedDate(htmlNode.ParentNode, out modifiedDate, out errorMessage);
				}
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "LoadMetaData", 255, "QlmEmailTemplatesMgr");
				result = false;
				errorMessage = "Error reading metadata: " + ex.Message;
			}
			return result;
		}
		/// <summary>
		/// Loads the file from disk and reads the title and modified date the same way as
		/// LoadMetaData. When the title is missing, empty or only that line-break-and-tabs text,
		/// the first line of the sibling .sub file is used instead.
		/// </summary>
		public static bool LoadSubject(string filename, out string subject, out DateTime modifiedDate, out string errorMessage)
		{
			bool result = true;
			subject = string.Empty;
			modifiedDate = DateTime.MinValue;
			errorMessage = string.Empty;
			try
			{
				HtmlAgilityPack.HtmlDocument htmlDocument = new HtmlAgilityPack.HtmlDocument();
				htmlDocument.Load(filename);
				HtmlAgilityPack.HtmlNode htmlNode = htmlDocument.DocumentNode.SelectSingleNode("//head/title");
				if (htmlNode != null)
				{
					subject = htmlNode.InnerText;
					result = ReadModifiedDate(htmlNode.ParentNode, out modifiedDate, out errorMessage);
				}
				if (string.IsNullOrEmpty(subject) || subject == "\r\n\t\t")
				{
					subject = LoadSubject(filename);
				}
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "LoadSubject", 70, "QlmEmailTemplatesMgr");
				result = false;
				errorMessage = "Error reading subject/modified date: " + ex.Message;
			}
			return result;
		}
		public static bool IsReadOnly(string filename)
		{
			bool result = false;
			try
			{
				FileInfo fileInfo = new FileInfo(filename);
				return IsReadOnly(fileInfo);
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "IsReadOnly", 265, "QlmEmailTemplatesMgr");
				return result;
			}
		}
		/// <summary>
		/// A file counts as read-only when its file attribute says so, or when a head meta named
		/// qlm-readonly has content, or else value, that bool.TryParse accepts as true. The check
		/// ignores case and surrounding whitespace. Only the first such meta is read, and text that
		/// does not parse counts as not read-only.
		/// </summary>
		public static bool IsReadOnly(FileInfo fileInfo)
		{
			bool result = false;
			try
			{
				if (fileInfo == null)
				{
					return false;
				}
				if (fileInfo.IsReadOnly)
				{
					return true;
				}
				HtmlAgilityPack.HtmlDocument htmlDocument = new HtmlAgilityPack.HtmlDocument();
				htmlDocument.Load(fileInfo.FullName);
				HtmlAgilityPack.HtmlNodeCollection htmlNodeCollection = htmlDocument.DocumentNode.SelectNodes("//head/meta");
				if (htmlNodeCollection == null)
				{
					return false;
				}
				foreach (HtmlAgilityPack.HtmlNode item in htmlNodeCollection)
				{
					if (item != null)
					{
						HtmlAgilityPack.HtmlAttribute htmlAttribute = item.Attributes["name"];
						if (htmlAttribute != null && htmlAttribute.Value == "qlm-readonly")
						{
							htmlAttribute = item.Attributes["content"];
							if (htmlAttribute == null)
							{
								htmlAttribute = item.Attributes["value"];
							}
							if (htmlAttribute != null)
							{
								bool.TryParse(htmlAttribute.Value, out result);
							}
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "IsReadOnly", 266, "QlmEmailTemplatesMgr");
			}
			return result;
		}
		/// <summary>
		/// Splits a body into header, repeating content and footer. Table mode starts at
		/// ***qlm_table_start***, or else at ***qlm_table***. Content mode uses the
		/// ***qlm_content_start*** and ***qlm_content_end*** pair. When no marker is present, the
		/// whole body is content and header and footer are empty.
		/// </summary>
		public static void DeconstructEmail(string body, out string header, out string content, out string footer)
		{
			header = string.Empty;
			content = string.Empty;
			footer = string.Empty;
			string text = "***qlm_table_start***";
			int num = body.IndexOf(text);
			if (num == -1)
			{
				text = "***qlm_table***";
				num = body.IndexOf(text);
			}
			if (num == -1)
			{
				int num2 = body.IndexOf("***qlm_content_start***");
				int num3 = body.IndexOf("***qlm_content_end***");
				if (num3 == -1)
				{
					// With no end tag, the content runs to the end of the body and the footer is
					// empty.
					num3 = body.Length;
				}
				if (num2 != -1)
				{
					header = body.Substring(0, num2);
					// Example: "A***qlm_content_start***B***qlm_content_end***C" gives header "A",
					// content "B" and footer "C".
					content = body.Substring(num2 + "***qlm_content_start***".Length, num3 - num2 - "***qlm_content_start***".Length);
					footer = (num3 < body.Length) ? body.Substring(num3 + "***qlm_content_end***".Length) : string.Empty;
				}
				else
				{
					content = body;
				}
				return;
			}
			body = body.Replace(text, "");
			// After removing the tag, the search for the next row begins at the position where
			// the tag used to be.
			int num4 = body.IndexOf("<tr", num);
			// Skipping four characters past the first <tr keeps the first row after the tag in the
			// header and makes the second row the content. The body needs two rows and a closing
			// </table> after the tag; otherwise an index of -1 reaches Substring and the exception
			// goes to the caller. Example:
			// "X<table><tr><th>N</th></tr><tr><td>%N%</td></tr></table>Y" gives content
			// "<tr><td>%N%</td></tr>" and footer "</table>Y".
			num4 = body.IndexOf("<tr", num4 + 4);
			header = body.Substring(0, num4);
			int num5 = body.IndexOf("</tr>", num4);
			// Adding 5 keeps the closing </tr> inside the content.
			content = body.Substring(num4, num5 - num4 + 5);
			int num6 = body.IndexOf("</table>", num5);
			footer = body.Substring(num6);
		}
		/// <summary>
		/// Searches the direct meta children of the given node, normally the head, for the name
		/// modifiedDate or qlm-modifiedDate. It reads the content attribute, or else value, and
		/// parses it exactly as yyyy-MM-dd HH:mm:ss with the invariant culture. The first match
		/// with either attribute wins. No match leaves DateTime.MinValue and returns true.
		/// </summary>
		private static bool ReadModifiedDate(HtmlAgilityPack.HtmlNode node, out DateTime modifiedDate, out string errorMessage)
		{
			bool result = true;
			modifiedDate = DateTime.MinValue;
			errorMessage = string.Empty;
			try
			{
				// HtmlAgilityPack's SelectNodes returns null when nothing matches. A head with no
				// meta element at all therefore ends in the catch block and returns false with an
				// error message. A badly formatted date takes the same path.
				HtmlNodeCollection htmlNodeCollection = node.SelectNodes("meta");
				foreach (HtmlAgilityPack.HtmlNode item in htmlNodeCollection)
				{
					HtmlAgilityPack.HtmlAttribute htmlAttribute = item.Attributes["name"];
					if (htmlAttribute != null)
					{
						if (htmlAttribute.Value == "modifiedDate" || htmlAttribute.Value == "qlm-modifiedDate")
						{
							htmlAttribute = item.Attributes["content"];
							if (htmlAttribute == null)
							{
								htmlAttribute = item.Attributes["value"];
							}
							if (htmlAttribute != null)
							{
								modifiedDate = DateTime.ParseExact(htmlAttribute.Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
								break;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "LoadModifiedDate", 240, "QlmEmailTemplatesMgr");
				result = false;
				errorMessage = "Error reading modified date: " + ex.Message;
			}
			return result;
		}
		/// <summary>
		/// Rewrites the title and the modified date meta of an HTML file in place. The content is
		/// set as inner HTML, so markup in it is kept as markup. The file needs a head title.
		/// Without one, the ParentNode access fails, the exception is logged and nothing is saved.
		/// </summary>
		public static void SaveSubject(string filename, string content, DateTime modifiedDate)
		{
			try
			{
				HtmlAgilityPack.HtmlDocument htmlDocument = new HtmlAgilityPack.HtmlDocument();
				htmlDocument.Load(filename);
				HtmlAgilityPack.HtmlNode htmlNode = htmlDocument.DocumentNode.SelectSingleNode("//head/title");
				if (htmlNode != null)
				{
					htmlNode.InnerHtml = content;
				}
				// DateTime.MinValue means no date was given, so the current UTC time is stamped.
				if (modifiedDate == DateTime.MinValue)
				{
					modifiedDate = DateTime.UtcNow;
				}
				// The first modifiedDate meta element, the one ReadModifiedDate reads, is updated
				// in place. A new one is appended only when none exists.
				HtmlAgilityPack.HtmlNode htmlNode2 = htmlNode.ParentNode.SelectSingleNode("meta[@name='modifiedDate' or @name='qlm-modifiedDate']");
				if (htmlNode2 == null)
				{
					htmlNode2 = htmlDocument.CreateElement("meta");
					htmlNode2.Attributes.Add("name", "modifiedDate");
					htmlNode.ParentNode.AppendChild(htmlNode2);
				}
				// This is the same invariant format that ReadModifiedDate parses, so the date
				// round-trips to the second.
				htmlNode2.SetAttributeValue("content", modifiedDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
				htmlDocument.Save(filename);
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "SaveSubject", 230, "QlmEmailTemplatesMgr");
			}
		}
		private string LoadEmailTemplateFromDB(HttpContext context, string filename, out string subject)
		{
			string callingUser = GetUsername(context);
			return LoadEmailTemplateFromDB(callingUser, filename, out subject);
		}
		/// <summary>
		/// Looks up the template by its exact stored name and uses the first returned row. The
		/// subject is only taken when the body is non-empty. All failures, including exceptions,
		/// are logged as Verbose, so a low logLevel can hide why a template came back empty.
		/// </summary>
		private string LoadEmailTemplateFromDB(string callingUser, string filename, out string subject)
		{
			string result = string.Empty;
			subject = string.Empty;
			try
			{
				EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter emailTemplatesTableAdapter = new EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
				if (!string.IsNullOrEmpty(serverContext.ConnectionString))
				{
					emailTemplatesTableAdapter.Connection.ConnectionString = serverContext.ConnectionString;
				}
				EmailTemplatesDs.EmailTemplatesDataTable emailTemplate = emailTemplatesTableAdapter.GetEmailTemplate(filename);
				if (emailTemplate != null && emailTemplate.Rows.Count > 0)
				{
					EmailTemplatesDs.EmailTemplatesRow emailTemplatesRow = (EmailTemplatesDs.EmailTemplatesRow)emailTemplate.Rows[0];
					result = emailTemplatesRow.EmailBody;
					if (!string.IsNullOrEmpty(result))
					{
						subject = emailTemplatesRow.EmailSubject;
						LogEvent("QlmEmailTemplatesMgr", 15, QlmApp.EventType.Verbose, "GetEmailTemplateFromDB", callingUser, $"Loaded template {filename} from DB");
					}
					else
					{
						LogEvent("QlmEmailTemplatesMgr", 20, QlmApp.EventType.Error, "GetEmailTemplateFromDB", callingUser, $"Found template {filename} in DB but template was empty.");
					}
				}
				else
				{
					LogEvent("QlmEmailTemplatesMgr", 25, QlmApp.EventType.Verbose, "GetEmailTemplateFromDB", callingUser, $"Did not find template {filename} in DB.");
				}
			}
			catch (Exception ex)
			{
				LogEvent("QlmEmailTemplatesMgr", 30, QlmApp.EventType.Verbose, "GetEmailTemplateFromDB", callingUser, $"Exception loading template {filename} from DB. Error: {ex.Message}");
			}
			return result;
		}
		public string LoadTemplate(HttpContext context, string emailTemplate, out bool htmlFormat, out string emailSubject)
		{
			string callingUser = GetUsername(context);
			return LoadTemplate(callingUser, emailTemplate, out htmlFormat, out emailSubject);
		}
		/// <summary>
		/// A name without an .html extension is first looked up with .html added, and then as
		/// given. For example, Welcome tries Welcome.html, then Welcome. A name ending in .html is
		/// looked up once as given. htmlFormat is true for any name ending in .html, or when the
		/// .html-suffixed name was found. A template found under its bare name keeps htmlFormat
		/// false.
		/// </summary>
		public string LoadTemplate(string callingUser, string emailTemplate, out bool htmlFormat, out string emailSubject)
		{
			string text = string.Empty;
			htmlFormat = false;
			emailSubject = string.Empty;
			try
			{
				if (string.Compare(Path.GetExtension(emailTemplate), ".html", ignoreCase: true) != 0)
				{
					string filename = emailTemplate + ".html";
					text = LoadEmailTemplateFromDB(callingUser, filename, out emailSubject);
					if (!string.IsNullOrEmpty(text))
					{
						htmlFormat = true;
					}
				}
				else
				{
					htmlFormat = true;
				}
				if (string.IsNullOrEmpty(text))
				{
					text = LoadEmailTemplateFromDB(callingUser, emailTemplate, out emailSubject);
				}
				else
				{
					// The whole template body is written to the event log at Verbose level.
					LogEvent("QlmEmailTemplatesMgr", 35, QlmApp.EventType.Verbose, "LoadTemplate", callingUser, text);
				}
			}
			catch (Exception ex)
			{
				LogEvent("QlmEmailTemplatesMgr", 45, QlmApp.EventType.Error, "LoadTemplate", callingUser, ex.Message);
			}
			if (string.IsNullOrEmpty(text))
			{
				LogEvent("QlmEmailTemplatesMgr", 195, QlmApp.EventType.Error, "LoadTemplate", callingUser, $"Could not load email template: {emailTemplate}");
			}
			return text;
		}
		/// <summary>
		/// Cuts the item section out of the body and leaves one %ItemTemplate% marker in its place.
		/// Example:
		/// "&lt;p&gt;Hi&lt;/p&gt;%ItemTemplate%&lt;li&gt;%ProductName%&lt;/li&gt;%ItemTemplate%&lt;p&gt;Bye&lt;/p&gt;"
		/// gives itemBody "&lt;li&gt;%ProductName%&lt;/li&gt;" and returns
		/// "&lt;p&gt;Hi&lt;/p&gt;%ItemTemplate%&lt;p&gt;Bye&lt;/p&gt;". With no marker, or only
		/// one, itemBody stays empty and the body is returned unchanged.
		/// </summary>
		private string ParseTemplate(HttpContext context, string value, out string itemBody)
		{
			itemBody = string.Empty;
			string result = string.Empty;
			try
			{
				using (StringReader stringReader = new StringReader(value))
				{
					string value2 = stringReader.ReadToEnd();
					int num = value2.IndexOf("%ItemTemplate%", 0);
					int num2 = -1;
					if (num != -1)
					{
						LogEvent("QlmEmailTemplatesMgr", 50, QlmApp.EventType.Verbose, "ParseTemplate", GetUsername(context), "Found item template.");
						num2 = value2.IndexOf("%ItemTemplate%", num + "%ItemTemplate%".Length);
						if (num2 != -1)
						{
							LogEvent("QlmEmailTemplatesMgr", 55, QlmApp.EventType.Verbose, "ParseTemplate", GetUsername(context), "Found end item template.");
							itemBody = value2.Substring(num + "%ItemTemplate%".Length, num2 - num - "%ItemTemplate%".Length);
							result = value2.Substring(0, num) + "%ItemTemplate%" + value2.Substring(num2 + "%ItemTemplate%".Length);
						}
						else
						{
							result = value2;
							LogEvent("QlmEmailTemplatesMgr", 60, QlmApp.EventType.Warning, "ParseTemplate", GetUsername(context), "Missing end item template.");
						}
					}
					else
					{
						result = value2;
						LogEvent("QlmEmailTemplatesMgr", 65, QlmApp.EventType.Information, "ParseTemplate", GetUsername(context), "This is a one item template.");
					}
				}
			}
			catch (Exception ex)
			{
				LogEvent("QlmEmailTemplatesMgr", 70, QlmApp.EventType.Error, "ParseTemplate", GetUsername(context), ex.Message);
			}
			LogEvent("QlmEmailTemplatesMgr", 75, QlmApp.EventType.Verbose, "ParseTemplate", GetUsername(context), $"Item template: {itemBody}");
			return result;
		}
		/// <summary>
		/// Replaces every %ColumnName% in message with that column's value from dr. Each column is
		/// handled separately, so one failing column is logged and the rest are still replaced.
		/// Matching is case-sensitive here, unlike the item marker in ParseAndReplaceEmail.
		/// </summary>
		public string ReplaceVariables(HttpContext context, DataRow dr, DataColumnCollection dgvcols, string message)
		{
			string result = message;
			char[] trimChars = new char[3]
			{
				',',
				';',
				' '
			};
			string value = string.Empty;
			try
			{
				// The callers pass dr.Table.Columns, so this adds an EnabledFeatures column to the
				// row's own table. The column then exists for the next call on that table.
				if (dgvcols != null && !dgvcols.Contains("EnabledFeatures"))
				{
					DataColumn dataColumn = new DataColumn("EnabledFeatures", value.GetType());
					dataColumn.DefaultValue = string.Empty;
					dgvcols.Add(dataColumn);
				}
			}
			catch (Exception ex4)
			{
				LogEvent("QlmEmailTemplatesMgr", 235, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex4.Message);
			}
			try
			{
				// The direct int cast needs ProductID to hold a boxed int. Any failure here leaves
				// EnabledFeatures at its default empty string, which is later shown as the
				// no-features resource text.
				int productID = (int)dr["ProductID"];
				int majorVersion = Convert.ToInt32(dr["MajorVersion"]);
				int minorVersion = Convert.ToInt32(dr["MinorVersion"]);
				string features = dr["Features"].ToString();
				dr["EnabledFeatures"] = QlmProduct.GetEnabledFeatures(productID, majorVersion, minorVersion, features, ",");
			}
			catch (Exception ex5)
			{
				LogEvent("QlmEmailTemplatesMgr", 20, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex5.Message);
			}
			StringBuilder stringBuilder = new StringBuilder();
			foreach (DataColumn dgvcol in dgvcols)
			{
				try
				{
					string text = dgvcol.ToString();
					string oldValue = $"%{text}%";
					string text2 = dr[text].ToString();
					if (dgvcol.DataType.ToString() == "System.DateTime" && !string.IsNullOrEmpty(text2))
					{
						DateTime dateTime = Convert.ToDateTime(text2);
						// Dates not after IsDate.MinAspValue are treated as unset, and their
						// placeholder is removed instead of being filled.
						if (dateTime > IsUtils.IsDate.MinAspValue)
						{
							text2 = dateTime.Date.ToString(dateFormat, CultureInfo.InvariantCulture);
							oldValue = $"%{text}%";
							result = result.Replace(oldValue, text2);
						}
						else
						{
							result = result.Replace(oldValue, string.Empty);
						}
					}
					else if (text == "EnabledFeatures")
					{
						if (string.IsNullOrEmpty(text2))
						{
							text2 = QlmServerUtilsResources.Res_NoFeaturesSelected;
						}
						else if (!string.IsNullOrEmpty(featureSeparator))
						{
							text2 = text2.Replace(",", featureSeparator);
							text2 = text2.Replace(";", featureSeparator);
						}
						else
						{
							text2 = text2.TrimEnd(trimChars);
							text2 = text2.TrimEnd(trimChars);
						}
						// Example with no featureSeparator: "Pro, Extra; " is trimmed to "Pro,
						// Extra". The checks that follow remove one more trailing semicolon or
						// comma if one is left.
						if (!string.IsNullOrEmpty(text2))
						{
							if (text2[text2.Length - 1] == ';')
							{
								text2 = text2.TrimEnd(';');
							}
							if (text2[text2.Length - 1] == ',')
							{
								text2 = text2.TrimEnd(',');
							}
						}
						result = result.Replace(oldValue, text2);
					}
					else
					{
						if (text == "ActivationKey" || text == "ComputerKey")
						{
							// Activation and computer keys are regrouped with the group sizes from
							// the options settings, 5 and 5 when not set, before they are
							// inserted.
							int serverProperty = propertyMgr.GetServerProperty(context, "options", "licenseKeyFormatGroupSize", 5);
							int serverProperty2 = propertyMgr.GetServerProperty(context, "options", "licenseKeyFormatMaxGroupSize", 5);
							text2 = QlmLicenseLib.QlmLicense.FormatLicenseKey(text2.Trim(), serverProperty, serverProperty2);
						}
						result = result.Replace(oldValue, text2);
					}
					stringBuilder.AppendFormat("Replaced {0} with {1}.{2}", oldValue, text2, Environment.NewLine);
				}
				catch (Exception ex6)
				{
					LogEvent("QlmEmailTemplatesMgr", 55, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex6.Message);
				}
			}
			LogEvent("QlmEmailTemplatesMgr", 56, QlmApp.EventType.Verbose, "ReplaceVariables", string.Empty, stringBuilder.ToString());
			return result;
		}
		/// <summary>
		/// Writes an event only when every bit of the event type's value is set in logLevel. With
		/// logLevel 3, types valued 1, 2 or 3 are written and a type valued 4 is not. Each call
		/// opens a new event log adapter. Every exception, including a null message, is swallowed,
		/// so logging cannot break the caller.
		/// </summary>
		private void LogEvent(string ComponentID, int EventID, QlmApp.EventType SourceEventType, string Function, string Username, string Message)
		{
			try
			{
				int num = (int)SourceEventType;
				if ((logLevel & num) != num)
				{
					return;
				}
				EventLogDsTableAdapters.EventLogTableAdapter eventLogTableAdapter = new EventLogDsTableAdapters.EventLogTableAdapter();
				if (!string.IsNullOrEmpty(ConnectionString))
				{
					eventLogTableAdapter.Connection.ConnectionString = ConnectionString;
				}
				eventLogTableAdapter.AddEvent(ComponentID, EventID, (short)SourceEventType, DateTime.UtcNow, Function, Username, Message.Trim());
			}
			catch
			{
			}
		}
		/// <summary>
		/// Returns the authenticated user name. When that is empty, it returns the remote IP
		/// address as text. It returns an empty string for a null context, and any failure leaves
		/// whatever was found before it.
		/// </summary>
		private static string GetUsername(HttpContext context)
		{
			string text = string.Empty;
			try
			{
				if (context != null)
				{
					text = context.User.Identity.Name;
					if (string.IsNullOrEmpty(text))
					{
						try
						{
							text = context.Features.Get<IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
						}
						catch
						{
						}
					}
				}
			}
			catch
			{
			}
			return text;
		}
		/// <summary>
		/// The item section is expanded first, with each key's own record, and put in place of the
		/// %ItemTemplate% marker whatever its case. The remaining placeholders in the whole message
		/// are then filled from the first record found. dr is null when no key matched, and the
		/// outer placeholders are then left as they are.
		/// </summary>
		private string ParseAndReplaceEmail(HttpContext context, string content, string itemTemplate, List<Brilanor.WebHookAction> orderItems, bool htmlItemTemplate, out LicenseInfoDs.qryLicenseInfoRow dr)
		{
			dr = null;
			string text = content;
			string username = GetUsername(context);
			try
			{
				LogEvent("QlmEmailTemplatesMgr", 200, QlmApp.EventType.Information, "ParseAndReplaceEmail", username, "Start");
				string arg = ReplaceItemVariables(context, itemTemplate, orderItems, htmlItemTemplate, out dr);
				text = ReplaceString(text, "%ItemTemplate%", arg, StringComparison.CurrentCultureIgnoreCase);
				if (dr != null)
				{
					text = ReplaceVariables(context, dr, dr.Table.Columns, text);
				}
			}
			catch (Exception ex)
			{
				LogEvent("QlmEmailTemplatesMgr", 80, QlmApp.EventType.Error, "ParseAndReplaceEmail", username, ex.Message);
			}
			return text;
		}
		/// <summary>
		/// Handles only actions with sendMail set. Each key gets one filled copy of the item HTML,
		/// and a line break follows each action's block: &lt;/br&gt; for HTML templates, a newline
		/// otherwise. Example: keys "AAAA-BBBB;CCCC-DDDD" look up AAAABBBB and CCCCDDDD, join the
		/// two filled copies and add one &lt;/br&gt;. A null action list throws and is logged, and
		/// the method returns an empty string.
		/// </summary>
		private string ReplaceItemVariables(HttpContext context, string itemHtml, List<Brilanor.WebHookAction> orderItems, bool htmlItemTemplate, out LicenseInfoDs.qryLicenseInfoRow dr)
		{
			string username = GetUsername(context);
			string text = string.Empty;
			dr = null;
			try
			{
				LogEvent("QlmEmailTemplatesMgr", 205, QlmApp.EventType.Information, "ReplaceItemVariables", username, "Start");
				foreach (Brilanor.WebHookAction orderItem in orderItems)
				{
					string text2 = string.Empty;
					if (!orderItem.sendMail)
					{
						continue;
					}
					string text3 = orderItem.keys;
					if (string.IsNullOrEmpty(text3))
					{
						LogEvent("QlmEmailTemplatesMgr", 210, QlmApp.EventType.Error, "ReplaceItemVariables", username, "Keys are empty.");
					}
					else
					{
						LogEvent("QlmEmailTemplatesMgr", 215, QlmApp.EventType.Information, "ReplaceItemVariables", username, $"Keys: {text3}");
					}
					if (!string.IsNullOrEmpty(text3))
					{
						char[] separator = new char[3] { ';', '\n', ',' };
						// Keys may be separated by semicolons, line feeds or commas, and empty
						// entries are dropped.
						string[] array = text3.Split(separator, StringSplitOptions.RemoveEmptyEntries);
						string[] array2 = array;
						foreach (string text4 in array2)
						{
							LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter qryLicenseInfoTableAdapter = new LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
							if (!string.IsNullOrEmpty(ConnectionString))
							{
								qryLicenseInfoTableAdapter.Connection.ConnectionString = ConnectionString;
							}
							string key = text4.Replace("-", "");
							// Real line breaks are already separators. This removes the
							// two-character text of a backslash followed by n, which can be left
							// in keys that arrive as escaped text.
							key = key.Replace("\\n", "");
							LicenseInfoDs.qryLicenseInfoDataTable licenseInfo = qryLicenseInfoTableAdapter.GetLicenseInfo(key);
							LogEvent("QlmEmailTemplatesMgr", 85, QlmApp.EventType.Information, "ReplaceItemVariables", username, $"Querying DB for activation key {key}.");
							if (licenseInfo != null && licenseInfo.Rows.Count > 0)
							{
								LicenseInfoDs.qryLicenseInfoRow qryLicenseInfoRow = (LicenseInfoDs.qryLicenseInfoRow)licenseInfo.Rows[0];
								LogEvent("QlmEmailTemplatesMgr", 90, QlmApp.EventType.Information, "ReplaceItemVariables", username, string.Format("Replacing values from database record with {0} columns for item: {1}.", qryLicenseInfoRow.Table.Columns.Count, qryLicenseInfoRow.ProductName));
								text2 += ReplaceVariables(context, qryLicenseInfoRow, qryLicenseInfoRow.Table.Columns, itemHtml);
								// Only the first record found across all actions and keys is
								// returned. The caller uses it for the recipient, the subject and
								// the outer placeholders.
								if (dr == null)
								{
									dr = qryLicenseInfoRow;
								}
							}
							else
							{
								LogEvent("QlmEmailTemplatesMgr", 250, QlmApp.EventType.Error, "ReplaceItemVariables", username, $"Did not find record for activation key {key} in Db: {qryLicenseInfoTableAdapter.Connection.Database}.");
							}
						}
					}
					if (htmlItemTemplate)
					{
						text = text + text2 + "</br>";
					}
					else
					{
						text = text + text2 + "\n";
					}
				}
			}
			catch (Exception ex)
			{
				LogEvent("QlmEmailTemplatesMgr", 95, QlmApp.EventType.Error, "ReplaceItemVariables", GetUsername(context), ex.Message);
			}
			return text;
		}
		/// <summary>
		/// Builds an IsUtils.SmtpMailer from the smtp server, port, SSL, user and password
		/// settings, with port 0 and SSL off as defaults, and sends through it. Exceptions are
		/// logged and rethrown.
		/// </summary>
		private bool SendMail(HttpContext context, string fromEmail, string toEmail, string subject, string ccEmail, string bccEmail, bool htmlFormat)
		{
			bool result = false;
			try
			{
				string serverProperty = propertyMgr.GetServerProperty(context, "smtp", "smtpServer", string.Empty);
				string serverProperty2 = propertyMgr.GetServerProperty(context, "smtp", "smtpUser", string.Empty);
				IsUtils.SmtpMailer smtpMailer = new IsUtils.SmtpMailer(toEmail, fromEmail, serverProperty, propertyMgr.GetServerProperty(context, "smtp", "smtpPort", 0), propertyMgr.GetServerProperty(context, "smtp", "smtpEnableSSL", false), serverProperty2, propertyMgr.GetServerProperty(context, "smtp", "smtpPassword", string.Empty), true);
				string text = string.Format("Sending mail to: {0} from {1} using SMTP server {2} with account {3}, HTML: {4}. Body: {5}", subject, fromEmail, serverProperty, serverProperty2, htmlFormat.ToString(), bccEmail);
				LogEvent("QlmEmailTemplatesMgr", 100, QlmApp.EventType.Information, "SendMail", GetUsername(context), text);
				if (string.IsNullOrEmpty(fromEmail))
				{
					fromEmail = propertyMgr.GetServerProperty(context, "smtp", "smtpFrom", string.Empty);
				}
				result = smtpMailer.SendMail(fromEmail, toEmail, subject, string.Empty, string.Empty, ccEmail, bccEmail, htmlFormat, null, out var _, out var errorMessage);
				if (!result)
				{
					LogEvent("QlmEmailTemplatesMgr", 220, QlmApp.EventType.Error, "SendMail", GetUsername(context), errorMessage);
				}
			}
			catch (Exception ex)
			{
				LogEvent("QlmEmailTemplatesMgr", 105, QlmApp.EventType.Error, "SendMail", GetUsername(context), ex.Message);
				throw ex;
			}
			return result;
		}
		/// <summary>
		/// Reads a template file as UTF-8 in 1000-byte chunks. The single Decoder carries over a
		/// multi-byte character split across two chunks, so such characters decode correctly. A
		/// missing file is logged and gives an empty string.
		/// </summary>
		private string LoadTemplateFromFile(HttpContext context, string emailTemplate)
		{
			string result = string.Empty;
			try
			{
				if (!File.Exists(emailTemplate))
				{
					LogEvent("QlmEmailTemplatesMgr", 110, QlmApp.EventType.Error, "LoadTemplate", GetUsername(context), $"The file {emailTemplate} does not exist");
					return result;
				}
				using (FileStream fileStream = new FileStream(emailTemplate, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					Decoder decoder = Encoding.UTF8.GetDecoder();
					byte[] array = new byte[1000];
					int num = 0;
					while ((num = fileStream.Read(array, 0, 1000)) != 0)
					{
						char[] chars = new char[decoder.GetCharCount(array, 0, num)];
						decoder.GetChars(array, 0, num, chars, 0);
						result += new string(chars);
					}
				}
			}
			catch (Exception ex)
			{
				LogEvent("QlmEmailTemplatesMgr", 115, QlmApp.EventType.Error, "LoadTemplate", GetUsername(context), ex.Message);
			}
			return result;
		}
		/// <summary>
		/// Replaces every occurrence of oldValue using the given comparison. For example,
		/// "a%itemtemplate%b" with "%ItemTemplate%" and "X" under an ignore-case comparison gives
		/// "aXb". The scan resumes after each match, so a newValue that contains oldValue is not
		/// replaced again. A null s returns null.
		/// </summary>
		public string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
		{
			try
			{
				if (s == null)
				{
					return null;
				}
				// An empty oldValue would match at the same index forever, so the string is
				// returned unchanged.
				if (string.IsNullOrEmpty(oldValue))
				{
					return s;
				}
				int length = oldValue.Length;
				int num = 0;
				int num2 = 0;
				StringBuilder stringBuilder = new StringBuilder();
				for (num2 = s.IndexOf(oldValue, comparisonType); num2 >= 0; num2 = s.IndexOf(oldValue, num, comparisonType))
				{
					stringBuilder.Append(s, num, num2 - num);
					stringBuilder.Append(newValue);
					num = num2 + length;
				}
				stringBuilder.Append(s, num, s.Length - num);
				return stringBuilder.ToString();
			}
			catch (Exception ex)
			{
				LogEvent("QlmEmailTemplatesMgr", 120, QlmApp.EventType.Information, "ReplaceString", string.Empty, ex.Message);
			}
			return s;
		}
		/// <summary>
		/// Writes the subject and a line break to a .sub file with the template's base name in
		/// path. LoadSubject reads back only the first line, so a subject with line breaks comes
		/// back cut short.
		/// </summary>
		private void SaveSubject(string path, string filename, string subject)
		{
			try
			{
				filename = Path.Combine(path, Path.GetFileNameWithoutExtension(filename) + ".sub");
				using (StreamWriter streamWriter = new StreamWriter(filename))
				{
					streamWriter.WriteLine(subject);
				}
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "SaveSubject", 245, "QlmEmailTemplatesMgr");
			}
		}
		/// <summary>
		/// Reads the first line of the .sub file beside the given file. A missing file gives an
		/// empty string, and an empty .sub file gives null because ReadLine returns null at the end
		/// of the stream.
		/// </summary>
		private static string LoadSubject(string filename)
		{
			string result = string.Empty;
			try
			{
				filename = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + ".sub");
				if (File.Exists(filename))
				{
					using (StreamReader streamReader = new StreamReader(filename))
					{
						result = streamReader.ReadLine();
					}
				}
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, "LoadSubject", 90, "QlmEmailTemplatesMgr");
			}
			return result;
		}
		/// <summary>
		/// Copies in 4096-byte chunks until Read returns 0. Neither stream is closed here, so the
		/// caller decides when each one is closed.
		/// </summary>
		private static void CopyStream(Stream input, Stream output)
		{
			byte[] array = new byte[4096];
			int count;
			while ((count = input.Read(array, 0, 4096)) > 0)
			{
				output.Write(array, 0, count);
			}
		}
		/// <summary>
		/// Copies the raw UTF-16 code units, two bytes each in machine byte order, so "ab" becomes
		/// four bytes. No text encoding is applied.
		/// </summary>
		private static byte[] GetBytes(string str)
		{
			byte[] array = new byte[str.Length * 2];
			System.Buffer.BlockCopy(str.ToCharArray(), 0, array, 0, array.Length);
			return array;
		}
		/// <summary>
		/// Reverses GetBytes by turning each pair of bytes back into one char, so four bytes give a
		/// two-character string.
		/// </summary>
		private static string GetString(byte[] bytes)
		{
			char[] array = new char[bytes.Length / 2];
			System.Buffer.BlockCopy(bytes, 0, array, 0, bytes.Length);
			return new string(array);
		}
	}
}
