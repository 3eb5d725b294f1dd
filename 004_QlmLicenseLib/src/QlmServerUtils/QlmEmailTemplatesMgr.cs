/*
 * Manages HTML email templates: it loads them from a folder into a list, moves them between a
 * folder, the database and Open Packaging Convention packages, and builds and sends emails from
 * them. Packaging stores each file or database row as a text/html part; unpackaging reads each
 * such part's title as the subject and a modified-date meta tag, then writes files or refills the
 * database table. Sending runs LoadTemplate, ParseTemplate, ParseAndReplaceEmail and
 * ReplaceVariables in that order, then hands the body to QlmSendMailUtils. These methods share the
 * QlmContext connection string, the property manager and the loggingLevel mask, which each send
 * call overwrites.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Globalization;
using System.Data;
using HtmlAgilityPack;
using IsUtils;
using Brilanor;
using CalneLio;
using CalneLio.LicenseInfoDsTableAdapters;
using CalneLio.EmailTemplatesDsTableAdapters;
using QlmServerHelper;
using QlmLicenseLib;
using Microsoft.AspNetCore.Http;
namespace QlmServerUtils
{
    /// <summary>
    /// This class provides management of email templates in the database.
    /// </summary>
    public class QlmEmailTemplatesMgr
    {
        /// <summary>
        /// Suffix that GetEmailTemplatesName strips, compared case-insensitively, from database
        /// template names before listing them.
        /// </summary>
        const string emailTemplatesExtension = ".html";
        /// <summary>
        /// Source name passed to IsApp logging, and used as the event source by the
        /// logMessageAndEvent calls that pass it.
        /// </summary>
        const string logName = "QlmEmailTemplatesMgr";

        /// <summary>
        /// Supplies the connection string for every table adapter and the HttpContext that
        /// EmailAuthorizationCode uses; the ConnectionString property reads and writes through it.
        /// </summary>
        private QlmServerHelper.QlmContext qlmContext;

        const string databaseVariableStartTag = "***qlm_content_start***";
        const string databaseVariableEndTag = "***qlm_content_end***";
        const string databaseTableVariable = "***qlm_table***";
        const string databaseTableVariableStart = "***qlm_table_start***";

        /// <summary>
        /// Reads server settings from the "smtp" group (sender, server, port, account) and the
        /// "options" group (license key grouping); it is built once in the constructor.
        /// </summary>
        QlmServerPropertyMgr propertyMgr;

        /// <summary>
        /// Marks both the start and the end of the repeated per-item block; after ParseTemplate, a
        /// single copy of the tag stays behind as the placeholder for the filled items.
        /// </summary>
        const string itemTemplateTag = "%ItemTemplate%";

        /// <summary>
        /// Bit mask checked by logMessageAndEvent: an event is stored only when every bit of its
        /// type value is set here. EmailAuthorizationCode and EmailOrderInformation overwrite it
        /// with their own argument, so the value lasts for later calls on the same instance.
        /// </summary>
        private int loggingLevel = 3;
        /// <summary>
        /// Filled by LoadEmailTemplates and exposed or replaced through the EmailTemplates
        /// property; the database methods do not use it.
        /// </summary>
        private List<QlmEmailTemplate> emailTemplates = new List<QlmEmailTemplate>();
        /// <summary>
        /// Format that ReplaceVariables applies to the date part of DateTime columns, always with
        /// the invariant culture; the default gives month, day and year separated by dots.
        /// </summary>
        private string emailDateFormat = "MM.dd.yyyy";
        /// <summary>
        /// Nothing in this class assigns it, so it stays empty and ReplaceVariables takes the
        /// trimming path for EnabledFeatures; when it is non-empty, every comma and semicolon in
        /// the feature list becomes this separator.
        /// </summary>
        private string multiValueSeparator="";

        /// <summary>
        /// QlmTemplateMgr class constructor.
        /// </summary>
        /// <param name="qlmContext">the QLM context</param>
        /// <param name="cek">key passed to the server property manager</param>
        /// <param name="emailDateFormat">format used for dates in emails</param>
        public QlmEmailTemplatesMgr(QlmServerHelper.QlmContext qlmContext, string cek, string emailDateFormat)
        {
            // The property manager receives the context and the cek value; it is created before
            // the context is stored in the field.
            propertyMgr = new QlmServerPropertyMgr(qlmContext, cek);

            this.qlmContext = qlmContext;
            // A null or empty format keeps the default held in the field.
            if (!string.IsNullOrEmpty(emailDateFormat))
            {
                this.emailDateFormat = emailDateFormat;
            }
        }

        /// <summary>
        /// Initialize email templates from the specified folder.
        /// </summary>
        public void LoadEmailTemplates(string emailTemplatesFolder)
        {
            string metaDataTemplateFile;

            // Clearing first makes each call a full reload, so a missing or unreadable folder
            // leaves the list empty rather than stale.
            emailTemplates.Clear();

            try
            {
                // A folder that does not exist raises no error and simply leaves the list empty.
                if (Directory.Exists(emailTemplatesFolder))
                {
                    DirectoryInfo dir = new DirectoryInfo(emailTemplatesFolder);
                    // get files
                    FileInfo[] emailTemplateFiles = dir.GetFiles("*.html");
                    if (emailTemplateFiles != null)
                    {
                        // The companion metadata files also end in .html, so they match this
                        // filter and are loaded as templates of their own too.
                        foreach (FileInfo file in emailTemplateFiles)
                        {
                            try
                            {
                                // first determine if this email file has a metadata file associated with it
                                QlmEmailTemplate emailTemplate = new QlmEmailTemplate();

                                emailTemplate.Name = Path.GetFileNameWithoutExtension(file.FullName);
                                // The companion file sits in the same folder and its name is built
                                // from the template name plus a fixed suffix.
                                metaDataTemplateFile = Path.Combine(file.DirectoryName, emailTemplate.Name + HttpUtility.UrlDecode("%5f") + "meta" + HttpUtility.UrlDecode("%2e") + "html");
                                emailTemplate.FullPath = file.FullName;

                                // The whole text of the companion file becomes the subject;
                                // without such a file, Subject keeps whatever QlmEmailTemplate
                                // starts with.
                                if (File.Exists(metaDataTemplateFile))
                                {
                                    using (StreamReader subjectSreader = new StreamReader(metaDataTemplateFile))
                                    {
                                        emailTemplate.Subject = subjectSreader.ReadToEnd();
                                    }
                                }

                                using (StreamReader reader = new StreamReader(file.FullName))
                                {
                                    emailTemplate.Body = reader.ReadToEnd();
                                }

                                emailTemplates.Add(emailTemplate);

                            }
                            catch (Exception ex)
                            {
                                // A failure on one file is logged and the loop moves on, so the
                                // remaining templates still load.
                                IsApp.WriteException(ex, "LoadEmailTemplates", 10, logName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "LoadEmailTemplates", 5, logName);
            }
        }

        /// <summary>
        /// Writes every .html file in the folder into a new package at packagePath; FileMode.Create
        /// replaces any existing package there.
        /// </summary>
        public bool PackageEmailTemplates(string packagePath, string folder)
        {
            bool isSuccess;

            isSuccess = false;

            try
            {
                using (Package package = Package.Open(packagePath, FileMode.Create))
                {
                    string[] filenames = Directory.GetFiles(folder, "*.html");

                    for (int i = 0; i < filenames.Length; i++)
                    {
                        string filename = filenames[i];

                        try
                        {
                            // The part URI is built from the path string returned by GetFiles,
                            // treated as a relative URI.
                            Uri uriFile = PackUriHelper.CreatePartUri(new Uri(filename, UriKind.Relative));
                            // The text/html content type matters: the unpack methods only extract
                            // parts with exactly this type.
                            PackagePart partFile = package.CreatePart(uriFile, System.Net.Mime.MediaTypeNames.Text.Html, CompressionOption.Maximum);

                            using (FileStream inFile = new FileStream(filename, FileMode.Open, FileAccess.Read))
                            {
                                // Copies the file bytes into the part's stream in 4096-byte chunks
                                // until the file is exhausted.
                                CopyStream(inFile, partFile.GetStream());
                                inFile.Close();
                            }

                            package.CreateRelationship(partFile.Uri, TargetMode.Internal, "http://schemas.qlm.example/package/relationships/email");
                        }
                        catch (Exception ex)
                        {
                            // A failing file is logged and left out, and packaging goes on with
                            // the next file.
                            IsApp.WriteException(ex, "PackageEmailTemplates", 20, logName);
                        }
                    }

                    // Set once the loop ends, so the result is true even when some files were
                    // skipped; it stays false only when the package itself could not be created or
                    // written.
                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "PackageEmailTemplates", 15, logName);
            }

            return isSuccess;
        }

        /// <summary>
        /// Builds an in-memory package holding one part per row of the email templates table and
        /// returns its bytes through the ref argument; on failure, the array the caller passed is
        /// left unchanged.
        /// </summary>
        public bool PackageEmailTemplates(ref byte[] emailTemplates)
        {
            bool isSuccess;

            isSuccess = false;

            try
            {
                // The adapter keeps its built-in connection unless the context supplies a
                // non-empty connection string.
                EmailTemplatesTableAdapter emailTemplatesAdapter = new EmailTemplatesTableAdapter();

                // make sure that the connection string has been properly asigned
                if (qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
                    {
                        emailTemplatesAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    }
                }

                // The stream is read only after the using block, because the package writes its
                // content into the stream when it is disposed.
                MemoryStream ms = new MemoryStream();

                using (Package package = Package.Open(ms, FileMode.Create))
                {
                    foreach (EmailTemplatesDs.EmailTemplatesRow template in emailTemplatesAdapter.GetData().Rows)
                    {
                        try
                        {
                            Uri uriFile = PackUriHelper.CreatePartUri(new Uri(template.TemplateName, UriKind.Relative));
                            PackagePart partFile = package.CreatePart(uriFile, System.Net.Mime.MediaTypeNames.Text.Html, CompressionOption.Maximum);
                            // Only the body is stored, encoded as UTF-8; the subject travels
                            // inside the HTML title, which is where the unpack methods read it
                            // from.
                            CopyStream(new MemoryStream(Encoding.UTF8.GetBytes(template.EmailBody)), partFile.GetStream());
                            package.CreateRelationship(partFile.Uri, TargetMode.Internal, "http://schemas.qlm.example/package/relationships/email");
                        }
                        catch (Exception ex)
                        {
                            // A row that cannot be packaged, for example because of a duplicate
                            // part name, is logged and skipped.
                            IsApp.WriteException(ex, null, 30, logName);
                        }
                    }

                    isSuccess = true;
                }

                // ToArray still works on a MemoryStream that the package has closed, so the full
                // package bytes are returned.
                emailTemplates = ms.ToArray();
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, null, 25, logName);
            }

            return isSuccess;
        }

        /// <summary>
        /// Returns the template names as one semicolon-terminated string: rows named "Welcome.html"
        /// and "Renewal" give "Welcome;Renewal;". An empty table gives an empty string and still
        /// returns true.
        /// </summary>
        public bool GetEmailTemplatesName(out string emailTemplates)
        {
            bool isSuccess;

            isSuccess = false;
            emailTemplates = string.Empty;

            try
            {
                EmailTemplatesTableAdapter emailTemplatesAdapter = new EmailTemplatesTableAdapter();

                // make sure that the connection string has been properly asigned
                if (qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
                    {
                        emailTemplatesAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    }
                }

                foreach (EmailTemplatesDs.EmailTemplatesRow template in emailTemplatesAdapter.GetEmailTemplatesNames().Rows)
                {
                    try
                    {
                        string templateName = template.TemplateName;

                        // Only a trailing ".html" in any letter case is removed, so "Offer.HTML"
                        // becomes "Offer".
                        if (templateName.EndsWith(emailTemplatesExtension, StringComparison.OrdinalIgnoreCase))
                        {
                            templateName = templateName.Substring(0, templateName.Length - emailTemplatesExtension.Length);
                        }

                        emailTemplates += templateName + ";";
                    }
                    catch (Exception ex)
                    {
                        // A row that fails is logged and left out of the list.
                        IsApp.WriteException(ex, null, 300, logName);
                    }
                }

                isSuccess = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, null, 305, logName);
            }

            return isSuccess;
        }

        /// <summary>
        /// Writes the bytes to emailtemplates.qpz inside the target folder and unpacks from that
        /// file; the file remains there afterwards. Unlike the other methods here, this one logs an
        /// exception and then rethrows it to the caller.
        /// </summary>
        public bool UnpackageEmailTemplates(byte[] emailTemplates, string targetFolder, bool serverOverwrite)
        {
            bool isSuccess = false;
            try
            {
                // A package from an earlier call with the same target folder is overwritten, since
                // WriteAllBytes replaces the file.
                string filename = Path.Combine(targetFolder, "emailtemplates.qpz");
                File.WriteAllBytes(filename, emailTemplates);
                isSuccess = UnpackageEmailTemplates(filename, targetFolder, serverOverwrite);
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, null, 35, logName);

                throw ex;
            }

            return isSuccess;
        }


        /// <summary>
        /// Extracts every text/html part into targetFolder and lets the metadata dates decide which
        /// local files to replace. A file that is replaced is first copied to a Backup subfolder,
        /// and the written file gets the modified date from the metadata.
        /// </summary>
        public bool UnpackageEmailTemplates(string packagePath, string targetFolder, bool serverOverwrite)
        {
            FileStream outFile;
            string targetPath;

            bool isSuccess = false;

            try
            {
                using (Package package = Package.Open(packagePath, FileMode.Open))
                {
                    foreach (PackagePart part in package.GetParts())
                    {
                        try
                        {
                            using (Stream source = part.GetStream())
                            {
                                // Parts with any other content type are skipped silently.
                                if (part.ContentType == System.Net.Mime.MediaTypeNames.Text.Html)
                                {
                                    // The whole part is read at once into a buffer sized from the
                                    // stream length.
                                    byte[] content = new byte[source.Length];
                                    string subject;
                                    DateTime modifiedDate;
                                    string errorMessage;

                                    // Part URIs escape characters such as spaces (%20), so the
                                    // name is URL-decoded; Path.GetFileName then keeps the file
                                    // placed directly in targetFolder.
                                    string partFileName = HttpUtility.UrlDecode(Path.GetFileName(part.Uri.ToString()));
                                    targetPath = Path.Combine(targetFolder, Path.GetFileName(partFileName));
                                    source.Read(content, 0, (int)source.Length);
                                    source.Close();

                                    // Overwritten by LoadMetaData: it ends as MinSqlValue when the
                                    // part has no title, and as MinValue when there is a title but
                                    // no readable date.
                                    modifiedDate = DateTime.MinValue;

                                    // A false result is only logged; the file is still considered
                                    // for copying with whatever date was read.
                                    if (LoadMetaData(content, out subject, out modifiedDate, out errorMessage))
                                    {
                                        IsApp.WriteInformation(String.Format("Reading template file from server: {0}, subject: {1}, modifiesDate: {2}", targetPath, modifiedDate.ToString("yyyy-MM-dd HH:mm:ss"), subject), 270, logName);
                                    }
                                    else
                                    {
                                        IsApp.WriteError(String.Format("Could not read metadata for template file from server: {0}, error message: {1}", targetPath, errorMessage), 310, logName);
                                    }

                                    // The local file's UTC write time is compared with the
                                    // metadata date. Because the write-time step below sets the
                                    // file to that same instant, unpacking the same package twice
                                    // finds equal dates and copies nothing the second time.
                                    if (File.Exists(targetPath))
                                    {
                                        DateTime downloadedDate = File.GetLastWriteTimeUtc(targetPath);

                                        if (downloadedDate == modifiedDate)
                                        {
                                            IsApp.WriteInformation(String.Format("Not copying template file {0} from server because local file has same modified date.", targetPath), 275, logName);

                                            continue;
                                        }
                                        else if (downloadedDate > modifiedDate)
                                        {
                                            if (!serverOverwrite)
                                            {
                                                IsApp.WriteInformation(String.Format("Not copying template file {0} from server because local file is more recent and server overwrite is {1}.", targetPath, serverOverwrite), 280, logName);

                                                continue;
                                            }
                                        }

                                        IsApp.WriteInformation(String.Format("About to overwrite template file {0} that has modified date {1} having the one from the server with modified date {2}, serverOverwrite: {3}", targetPath, downloadedDate.ToString("yyyy-MM-dd HH:mm:ss"), modifiedDate.ToString("yyyy-MM-dd HH:mm:ss"), serverOverwrite), 290, logName);

                                        // move existing files to back folder
                                        string backFolder = Path.Combine(targetFolder, "Backup");

                                        if (!Directory.Exists(backFolder))
                                        {
                                            Directory.CreateDirectory(backFolder);
                                        }

                                        if (Directory.Exists(backFolder))
                                        {
                                            string extension = Path.GetExtension(targetPath);

                                            // The backup name adds "_Downloaded_" and a timestamp
                                            // to the base name, keeping the extension, so repeated
                                            // downloads do not collide unless they fall in the
                                            // same second.
                                            string downloadedFilename = Path.GetFileNameWithoutExtension(targetPath) + "_Downloaded_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + extension;
                                            downloadedFilename = Path.Combine(backFolder, downloadedFilename);
                                            try
                                            {
                                                // File.Copy does not overwrite; if the copy fails,
                                                // the error is logged and the local file is still
                                                // replaced.
                                                File.Copy(targetPath, downloadedFilename);
                                            }
                                            catch (Exception ex)
                                            {
                                                IsApp.WriteException(ex, string.Format("Could not create downloaded back file for {0}.", targetPath), 285, logName);
                                            }
                                        }
                                    }

                                    // FileMode.Create truncates an existing file; the BinaryWriter
                                    // disposes the FileStream when it closes.
                                    outFile = new FileStream(targetPath, FileMode.Create);
                                    using (BinaryWriter writer = new BinaryWriter(outFile))
                                    {
                                        writer.Write(content);
                                    }

                                    // The write time is set only for a real date. With no date,
                                    // the file keeps the current time, so the next comparison
                                    // finds the local file newer than MinValue and keeps it unless
                                    // serverOverwrite is set.
                                    if (modifiedDate > IsDate.MinSqlValue)
                                    {
                                        File.SetLastWriteTime(targetPath, modifiedDate.ToLocalTime());
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A part that fails to extract is logged and the other parts still go
                            // on.
                            IsApp.WriteException(ex, null, 45, logName);
                        }
                    }

                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, null, 40, logName);
            }

            return isSuccess;
        }


        /// <summary>
        /// Replaces the whole email templates table with the parts of an in-memory package: each
        /// text/html part becomes one row, with its name, title subject, full HTML body and
        /// modified date.
        /// </summary>
        public bool UnpackageEmailTemplates(byte[] emailTemplates)
        {
            bool isSuccess;

            isSuccess = false;

            try
            {
                EmailTemplatesTableAdapter emailTemplatesAdapter = new EmailTemplatesTableAdapter();

                // make sure that the connection string has been properly asigned
                if (qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
                    {
                        emailTemplatesAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    }
                }

                // Runs before the package is opened, so the table is emptied even when the bytes
                // cannot be read as a package.
                emailTemplatesAdapter.DeleteAll();

                using (Package package = Package.Open(new MemoryStream(emailTemplates), FileMode.Open))
                {
                    foreach (PackagePart part in package.GetParts())
                    {
                        try
                        {
                            using (Stream source = part.GetStream())
                            {
                                if (part.ContentType == System.Net.Mime.MediaTypeNames.Text.Html)
                                {
                                    byte[] content = new byte[source.Length];
                                    string templateName;
                                    string emailBody;
                                    string subject;
                                    DateTime modifiedDate;
                                    string errorMessage;

                                    source.Read(content, 0, (int)source.Length);

                                    templateName = Path.GetFileName(part.Uri.ToString());

                                    // Undoes the escaping in the pack URI so that the stored name
                                    // matches the original file name, such as "Order
                                    // Receipt.html".
                                    templateName = HttpUtility.UrlDecode(templateName);
                                    modifiedDate = IsDate.MinSqlValue;

                                    // A metadata failure is only logged; the row is still added,
                                    // with whatever subject and date were read.
                                    if (!LoadMetaData(content, out subject, out modifiedDate, out errorMessage))
                                    {
                                        IsApp.WriteError(String.Format("Could not read metadata for file {0}, error message: {1}", templateName, errorMessage), 315, logName);
                                    }


                                    // The stored body is the full HTML document, including the
                                    // head that holds the subject and date metadata.
                                    emailBody = Encoding.UTF8.GetString(content);

                                    // Both MinValue (a title but no date) and MinSqlValue (no
                                    // title) pass this test, so a null date is stored instead of
                                    // an out-of-range one.
                                    if (modifiedDate <= IsDate.MinSqlValue)
                                    {
                                        emailTemplatesAdapter.AddEmailTemplate(templateName, subject, emailBody, null);
                                    }
                                    else
                                    {
                                        emailTemplatesAdapter.AddEmailTemplate(templateName, subject, emailBody, modifiedDate);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            IsApp.WriteException(ex, null, 55, logName);
                        }
                    }

                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, null, 50, logName);
            }

            return isSuccess;
        }


        /// <summary>
        /// Sends one authorization email for a single activation key. The key is wrapped in one
        /// action so that the order pipeline fills the template, and %QRCodeImage% is replaced
        /// last.
        /// </summary>
        public SoSendMailResult EmailAuthorizationCode(string emailTemplate, string email, string activationKey, string authorizationCode, int loggingLevel, string QRCodeImage)
        {
            SoSendMailResult result = new SoSendMailResult();
            // Overwrites the shared mask, so logging for the rest of this instance's life follows
            // this caller's level.
            this.loggingLevel = loggingLevel;

            result.result = false;

            try
            {
                string validatedEmailTemplate;
                bool htmlFormat;
                string emailSubject;
                string ItemTemplate;
                string ItemsText;
                string emailContent;
                string directMailHost;
                string testMailFrom;
                LicenseInfoDs.qryLicenseInfoRow dr;
                WebHookAction ai;
                List<WebHookAction> actions;

                // This value only feeds the log line below; LoadTemplate sets the real format.
                htmlFormat = true;

                logMessageAndEvent("QlmEmailTemplatesMgr", 10, QlmApp.EventType.Information, "EmailAuthorizationCode", CallingUser(qlmContext.HttpContext), String.Format("Email Template: {0}, Mail format HTML: {1}",
                                                                                                emailTemplate, htmlFormat.ToString()));

                validatedEmailTemplate = LoadTemplate(qlmContext.HttpContext, emailTemplate, out htmlFormat, out emailSubject);

                ItemTemplate = string.Empty;

                ItemsText = ParseTemplate(qlmContext.HttpContext, validatedEmailTemplate, out ItemTemplate);

                // ReplaceItemVariables skips actions whose sendMail is false, so the flag must be
                // set for the key to be filled in.
                actions = new List<WebHookAction>(1);

                ai = new WebHookAction();
                ai.keys = activationKey;
                ai.emailTemplate = emailTemplate;
                ai.sendMail = true;

                actions.Add(ai);
                emailContent = ParseAndReplaceEmail(qlmContext.HttpContext, ItemsText, ItemTemplate, actions, htmlFormat, out dr);

                // A QR code image, when one is given, replaces the placeholder; otherwise the
                // authorization code text takes its place.
                if (string.IsNullOrEmpty(QRCodeImage))
                {
                    emailContent = emailContent.Replace("%QRCodeImage%", authorizationCode);
                }
                else {
                    emailContent = emailContent.Replace("%QRCodeImage%", QRCodeImage);
                }

                // The subject is filled from the first license row; without a row, any %Column%
                // tokens in it are sent as they are.
                if (dr != null)
                {
                    emailSubject = ReplaceVariables(qlmContext.HttpContext, dr, dr.Table.Columns, emailSubject);
                }

                // The sender address comes from smtpFrom, and the display name falls back to that
                // address when smtpFromDisplayName is not set.
                directMailHost = propertyMgr.GetServerProperty(qlmContext.HttpContext, "smtp", "smtpFrom", "");
                testMailFrom = propertyMgr.GetServerProperty(qlmContext.HttpContext, "smtp", "smtpFromDisplayName", directMailHost);

                QlmSendMailUtils qlmSendMail = new QlmSendMailUtils(qlmContext, propertyMgr, loggingLevel);
                // The mail result replaces the default result; if an exception occurs before this
                // line, the method returns the default with result false.
                result = qlmSendMail.SendMail(propertyMgr, qlmContext.HttpContext, directMailHost, testMailFrom, email, "", "", emailSubject, emailContent, null );

                if(!result.result)
                {
                    logMessageAndEvent("QlmEmailTemplatesMgr", 261, QlmApp.EventType.Error, "EmailAuthorizationCode", CallingUser(qlmContext.HttpContext), result.errorMessage);
                }
            }
            catch (Exception ex)
            {
                logMessageAndEvent("QlmEmailTemplatesMgr", 260, QlmApp.EventType.Error, "EmailAuthorizationCode", CallingUser(qlmContext.HttpContext), ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Sends an order summary for the given actions. The recipient is the customer email on the
        /// license row of the first key that is found, and cc and bcc are passed through unchanged.
        /// </summary>
        public SoSendMailResult EmailOrderInformation(HttpContext context, List<WebHookAction> actions, string emailTemplate, string cc, string bcc, int loggingLevel)
        {
            SoSendMailResult result = new SoSendMailResult();

            this.loggingLevel = loggingLevel;
            LicenseInfoDs.qryLicenseInfoRow dr;

            // Get the first email template. We will assume that the first template is 
            // the one describing the customer's order
            if (string.IsNullOrEmpty(emailTemplate) && actions != null)
            {
                foreach (WebHookAction action in actions)
                {
                    if (!string.IsNullOrEmpty(action.emailTemplate))
                    {
                        emailTemplate = action.emailTemplate;
                        break;
                    }
                }
            }

            bool htmlFormat = true;
            string emailSubject;

            logMessageAndEvent("QlmEmailTemplatesMgr", 10, QlmApp.EventType.Information, "EmailOrderInformation", CallingUser(context), String.Format("Email Template: {0}, Mail format HTML: {1}",
                                                                                                emailTemplate, htmlFormat.ToString()));

            string validatedEmailTemplate = LoadTemplate(context, emailTemplate, out htmlFormat, out emailSubject);

            string ItemTemplate = string.Empty;

            string ItemsText = ParseTemplate(context, validatedEmailTemplate, out ItemTemplate);

            // Despite its name, this holds the entire filled email body.
            string referenceNumber = ParseAndReplaceEmail(context, ItemsText, ItemTemplate, actions, htmlFormat, out dr);

            if (dr != null)
            {
                emailSubject = ReplaceVariables(context, dr, dr.Table.Columns, emailSubject);
            }

            string directMailHost = propertyMgr.GetServerProperty(context, "smtp" , "smtpFrom", "");
            string testMailFrom = propertyMgr.GetServerProperty(context, "smtp" , "smtpFromDisplayName", directMailHost);

            // To send emails to test user.
            string targetMail = string.Empty;
            // Without a license row, the target address stays empty and the mail is still handed
            // to SendMail.
            if (dr != null)
            {
                targetMail = dr.Email;
                logMessageAndEvent("QlmEmailTemplatesMgr", 12, QlmApp.EventType.Information, "EmailOrderInformation", CallingUser(context), "Customer Email: " + targetMail);
            }
            else
            {
                logMessageAndEvent("QlmEmailTemplatesMgr", 13, QlmApp.EventType.Warning, "EmailOrderInformation", CallingUser(context), "First DB Row is null.");
            }

            QlmSendMailUtils qlmSendMail = new QlmSendMailUtils(qlmContext, propertyMgr, loggingLevel);
            result = qlmSendMail.SendMail(propertyMgr, context, directMailHost, testMailFrom, targetMail, cc, bcc, emailSubject, referenceNumber, null);

            if(!result.result)
            {
                logMessageAndEvent("QlmEmailTemplatesMgr", 295, QlmApp.EventType.Error, "EmailOrderInformation", CallingUser(context), result.errorMessage);
            }
            return result;
        }

        /// <summary>
        /// Email templates collection.
        /// </summary>
        public List<QlmEmailTemplate> EmailTemplates
        {
            // Setting swaps the list reference; a later LoadEmailTemplates then clears and refills
            // the list that was assigned.
            set { emailTemplates = value; }
            get { return emailTemplates; }
        }

        #region Database Operations

        public string ConnectionString
        {
            // Writes into the shared context, which every adapter created afterwards uses; without
            // a context the value is dropped.
            set { if (qlmContext != null) { qlmContext.ConnectionString = value; } }
            // Returns an empty string rather than null when there is no context or no connection
            // string.
            get { if (qlmContext != null) { if (!string.IsNullOrEmpty(qlmContext.ConnectionString)) { return qlmContext.ConnectionString; } } return string.Empty; }
        }

        #endregion
        #region HTML Helper functions

        /// <summary>
        /// Stream version of the metadata reader: the title text becomes the subject exactly as
        /// written, and the date comes from LoadModifiedDate. Unlike the byte-array version, it
        /// defaults the date to MinValue, keeps an "Enter Title" subject and leaves errorMessage
        /// empty when an exception occurs.
        /// </summary>
        public static bool LoadMetaData(System.IO.Stream stream, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            bool result = true;

            subject = string.Empty;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;

            try
            {
                HtmlDocument html = new HtmlDocument();
                html.Load(stream);
                // The absolute XPath requires an html element with head and title children;
                // without a title the result is true, with an empty subject and the default date.
                HtmlNode node = html.DocumentNode.SelectSingleNode("/html/head/title");

                if (node != null)
                {
                    subject = node.InnerText;
                    // The overall result is the date reader's result, so a title without any meta
                    // tags in the head gives false.
                    result = LoadModifiedDate(node.ParentNode, out modifiedDate, out errorMessage);
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "LoadMetaData", 60, logName);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Indicates whether the email template has metaData
        /// </summary>
        /// <param name="htmlContent">the template content</param>
        /// <param name="subject">returns the email subject</param>
        /// <param name="modifiedDate">the modified date</param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool LoadMetaData(byte[] htmlContent, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            bool result = true;

            subject = string.Empty;
            errorMessage = string.Empty;
            modifiedDate = IsDate.MinSqlValue;

            try
            {
                HtmlDocument html = new HtmlDocument();
                MemoryStream s = new MemoryStream(htmlContent);
                html.Load(s);
                HtmlNode node = html.DocumentNode.SelectSingleNode("/html/head/title");

                if (node != null)
                {
                    subject = node.InnerText;

                    // "Enter Title" is treated as a placeholder and yields an empty subject.
                    if (subject == "Enter Title")
                    {
                        subject = string.Empty;
                    }

                    // Once a title exists, LoadModifiedDate resets the date to MinValue before it
                    // searches.
                    result = LoadModifiedDate(node.ParentNode, out modifiedDate, out errorMessage);
                }
            }
            catch (Exception ex)
            {
                // The message is written under the name LoadSubject, and errorMessage carries the
                // exception text back to the callers that log it.
                IsApp.WriteException(ex, "LoadSubject", 255, logName);
                errorMessage = string.Concat("LoadSubject failed: ", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Reads the subject and date from an HTML file on disk. When the title is empty or the
        /// placeholder, the subject comes from the companion _subject.txt file through
        /// ReadQlmSubject instead.
        /// </summary>
        public static bool LoadSubject(string filename, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            bool result = true;

            errorMessage = string.Empty;
            subject = string.Empty;
            modifiedDate = DateTime.MinValue;

            try
            {
                HtmlDocument html = new HtmlDocument();
                html.Load(filename);
                HtmlNode node = html.DocumentNode.SelectSingleNode("/html/head/title");

                if (node != null)
                {
                    subject = node.InnerText;
                    result = LoadModifiedDate(node.ParentNode, out modifiedDate, out errorMessage);
                }

                if (string.IsNullOrEmpty(subject) || subject == "Enter Title")
                {
                    // This fallback also runs when the file has no title, in which case the date
                    // stays MinValue.
                    subject = ReadQlmSubject(filename);
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "LoadSubject", 70, logName);
                errorMessage = string.Concat("LoadSubject failed: ", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Indicates whether passed in file is read only. A template is read only when it has the following tag inserted.
        /// <meta name="isReadOnly" content="true" />
        /// in the head section of the html file.
        /// </summary>
        /// <param name="filename">filename, including path</param>
        /// <returns></returns>
        public static bool IsReadOnly(string filename)
        {
            bool result = false;

            try
            {
                // An invalid path makes the FileInfo constructor throw; the catch then returns
                // false.
                return IsReadOnly(new FileInfo(filename));
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "LoadSubject", 265, "IsReadOnly");
            }

            return result;
        }

        /// <summary>
        /// Indicates whether passed in file is read only. A template is read only when it has the following tag inserted.
        /// <meta name="isReadOnly" content="true" />
        /// in the head section of the html file.
        /// </summary>
        /// <param name="fileInfo">file info object</param>
        /// <returns></returns>
        public static bool IsReadOnly(FileInfo fileInfo)
        {
            bool isReadOnly = false;

            try
            {
                if (fileInfo == null)
                {
                    return false;
                }

                // also check for read only attribute using operating system attributes
                if (fileInfo.IsReadOnly)
                {
                    return true;
                }

                HtmlDocument html = new HtmlDocument();
                html.Load(fileInfo.FullName);
                HtmlNodeCollection nodes = html.DocumentNode.SelectNodes("/html/head/meta");

                // HtmlAgilityPack returns null rather than an empty collection when nothing
                // matches.
                if (nodes == null)
                {
                    return false;
                }

                foreach (HtmlNode node in nodes)
                {
                    if (node == null)
                    {
                        continue;
                    }

                    HtmlAttribute nameAttribute = node.Attributes["name"];

                    if (nameAttribute == null)
                    {
                        continue;
                    }

                    // The name match is case-sensitive: "isreadonly" is ignored.
                    if (nameAttribute.Value != "isReadOnly")
                    {
                        continue;
                    }

                    HtmlAttribute contentAttribute = node.Attributes["content"];

                    if (contentAttribute == null)
                    {
                        contentAttribute = node.Attributes["value"];
                    }

                    if (contentAttribute != null)
                    {
                        // TryParse accepts "true" or "false" in any letter case; any other text
                        // leaves the flag false.
                        bool.TryParse(contentAttribute.Value, out isReadOnly);
                    }

                    // Only the first isReadOnly tag is considered, even when it has no usable
                    // value.
                    break;
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "LoadSubject", 266, "IsReadOnly");
            }

            return isReadOnly;
        }

        /// <summary>
        /// Splits an HTML body into header, content and footer text. The first marker string is
        /// searched for and, if it is absent, "&lt;body". A match is removed from the text, the
        /// header ends just before the second "&lt;div" after it, and the footer starts at
        /// "&lt;/html".
        /// </summary>
        public static void DeconstructEmail(string body, out string header, out string content, out string footer)
        {
            string bodyTag;

            header = String.Empty;
            content = String.Empty;
            footer = String.Empty;

            bodyTag = "<\ufeff\ufeff\ufeff$\ufeff";
            int index = body.IndexOf(bodyTag);

            if (index == -1)
            {
                bodyTag = "<body";
                index = body.IndexOf(bodyTag);
            }

            if (index != -1)
            {
                // Replace removes every occurrence of the tag, and the search start is moved back
                // by the tag length from where the first occurrence was.
                body = body.Replace(bodyTag, "");
                index -= bodyTag.Length;
                const string lookForStart = "<div";
                int indexStart = body.IndexOf(lookForStart, index);
                // Tracing "<html><body><div id=a><div id=b>x</div></div></body></html>": with
                // "<body" removed, the header is "<html><div id=a>", the content runs from "<div
                // id=b>" through the first five characters of "</body", and the footer is
                // "</html>".
                indexStart = body.IndexOf(lookForStart, indexStart + 4);
                header = body.Substring(0, indexStart);
                const string lookForEnd = "</body";
                int indexEnd = body.IndexOf(lookForEnd, indexStart);
                content = body.Substring(indexStart, indexEnd - indexStart + 5);
                int indexEnd1 = body.IndexOf("</html", indexEnd);
                footer = body.Substring(indexEnd1);
            }
            else
            {
                // Reached only when neither marker was found, so this search for "<body" also
                // fails and the whole body becomes the content, with empty header and footer.
                const string lookFor = "<body";
                index = body.IndexOf(lookFor);
                int indexEnd = body.IndexOf("</html");

                if (indexEnd == -1)
                {
                    indexEnd = body.Length - "</html".Length;
                }

                if (index != -1)
                {
                    header = body.Substring(0, index);
                    content = body.Substring(index + lookFor.Length, indexEnd - index - lookFor.Length);
                    footer = body.Substring(indexEnd + "</html".Length);
                }
                else
                {
                    content = body;
                }
            }
        }

        /// <summary>
        /// Loads the modified date from the meta header section of the HTML meta data.
        /// </summary>
        /// <param name="headNode">a meta node head</param>
        /// <param name="modifiedDate">output modifiedDate</param>
        private static bool LoadModifiedDate(HtmlNode headNode, out DateTime modifiedDate, out string errorMessage)
        {
            bool result = true;

            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;

            // go through the different fields searching for name="modifiedDate"
            try
            {
                foreach (HtmlNode node in headNode.SelectNodes("meta"))
                {
                    HtmlAttribute attrib = node.Attributes["name"];

                    if (attrib != null)
                    {
                        // Both spellings are accepted, and the first matching tag that has a value
                        // stops the search.
                        if (attrib.Value == "modifiedDate" || attrib.Value == "qlm-modifiedDate")
                        {
                            attrib = node.Attributes["content"];

                            if (attrib == null)
                            {
                                attrib = node.Attributes["value"];
                            }

                            if (attrib != null)
                            {
                                // The invariant culture and fixed pattern match the format
                                // SaveSubject writes; a single-digit month or a T separator fails
                                // to parse.
                                modifiedDate = DateTime.ParseExact(attrib.Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "LoadModifiedDate", 240, "QlmEmailTemplatesMgr");

                result = false;
                errorMessage = "Error reading modified date: " + ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Saves the Qlm email subject to the html document
        /// </summary>
        /// <param name="filename">HTML filename</param>
        /// <param name="content">new subject</param>
        /// <param name="modifiedDate">modified date</param>
        public static void SaveSubject(string filename, string content, DateTime modifiedDate)
        {
            try
            {
                HtmlDocument html = new HtmlDocument();
                html.Load(filename);
                HtmlNode node = html.DocumentNode.SelectSingleNode("/html/head/title");

                if (node != null)
                {
                    node.InnerHtml = content;
                }

                // MinValue means no date was given, so the current UTC time is stamped instead.
                if (modifiedDate == DateTime.MinValue)
                {
                    modifiedDate = DateTime.UtcNow;
                }

                // A new tag is appended on every call and earlier ones stay; LoadModifiedDate
                // reads the first matching tag in document order.
                HtmlNode meta = html.CreateElement("meta");
                meta.Attributes.Add("name", "qlm-modifiedDate");
                meta.Attributes.Add("content", modifiedDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                // Depends on the title node found above; a file without /html/head/title ends in
                // the catch and is not saved.
                node.ParentNode.AppendChild(meta);
                html.Save(filename);
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "SaveSubject", 230, "QlmEmailTemplatesMgr");
            }
        }

        #endregion
        #region Loading Email from Database

        /// <summary>
        /// Resolves the calling user from the request, for logging, and then performs the database
        /// lookup.
        /// </summary>
        private string GetEmailTemplateFromDB(HttpContext context, string emailTemplate, out string emailSubject)
        {
            string callingUser;

            callingUser = CallingUser(context);

            return GetEmailTemplateFromDB(callingUser, emailTemplate, out emailSubject);
        }

        /// <summary>
        /// Looks up a template by exact name and returns the body of the first matching row. The
        /// subject is set only when the body is non-empty; a missing row or any error returns an
        /// empty string.
        /// </summary>
        private string GetEmailTemplateFromDB(string callingUser, string emailTemplate, out string emailSubject)
        {
            string result = string.Empty;

            emailSubject = string.Empty;

            try
            {

                EmailTemplatesTableAdapter template = new EmailTemplatesTableAdapter();

                // Unlike the packaging methods, this one reads qlmContext without a null check.
                if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
                {
                    template.Connection.ConnectionString = qlmContext.ConnectionString;
                }

                EmailTemplatesDs.EmailTemplatesDataTable templateDataTable = template.GetEmailTemplate(emailTemplate);


                if (templateDataTable != null && templateDataTable.Rows.Count > 0)
                {
                    EmailTemplatesDs.EmailTemplatesRow dr = (EmailTemplatesDs.EmailTemplatesRow)templateDataTable.Rows[0];
                    result = dr.EmailBody;

                    if (string.IsNullOrEmpty(result))
                    {
                        logMessageAndEvent("QlmEmailTemplatesMgr", 20, QlmApp.EventType.Error, "GetEmailTemplateFromDB", callingUser, string.Format("Email template {0} has empty contents.", emailTemplate));
                    }
                    else
                    {
                        emailSubject = dr.EmailSubject;

                        logMessageAndEvent("QlmEmailTemplatesMgr", 15, QlmApp.EventType.Verbose, "GetEmailTemplateFromDB", callingUser, string.Format("Email template {0} found.", emailTemplate));
                    }
                }
                else
                {
                    logMessageAndEvent("QlmEmailTemplatesMgr", 25, QlmApp.EventType.Verbose, "GetEmailTemplateFromDB", callingUser, string.Format("Email template {0} not found.", emailTemplate));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged at Verbose level, so whether they are recorded depends on the
                // loggingLevel mask.
                logMessageAndEvent("QlmEmailTemplatesMgr", 30, QlmApp.EventType.Verbose, "GetEmailTemplateFromDB", callingUser, string.Format("Could not load email template {0} due to this error: {1}.", emailTemplate, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Resolves the calling user from the request, for logging, and delegates to the string
        /// version.
        /// </summary>
        public string LoadTemplate(HttpContext context, string emailTemplate, out bool htmlFormat, out string emailSubject)
        {
            string result = string.Empty;
            string callingUser;

            callingUser = CallingUser(context);

            result = LoadTemplate(callingUser, emailTemplate, out htmlFormat, out emailSubject);

            return result;
        }


        /// <summary>
        /// Finds a template by name in the database. "Welcome" is first tried as "Welcome.html",
        /// which gives HTML format when found; otherwise it is tried as "Welcome" with plain-text
        /// format. A name that already ends in .html in any case is marked HTML and looked up
        /// unchanged.
        /// </summary>
        public string LoadTemplate(string callingUser, string emailTemplate, out bool htmlFormat, out string emailSubject)
        {
            string result = string.Empty;

            htmlFormat = false;
            emailSubject = string.Empty;

            try
            {
                string formatedEmailTemplate;

                if (string.Compare(Path.GetExtension(emailTemplate), ".html", true) == 0)
                {
                    htmlFormat = true;
                }
                else
                {
                    formatedEmailTemplate = emailTemplate + ".html";
                    result = GetEmailTemplateFromDB(callingUser, formatedEmailTemplate, out emailSubject);
                    if (!string.IsNullOrEmpty(result))
                    {
                        htmlFormat = true;
                    }
                }
                
                if (string.IsNullOrEmpty(result))
                {
                    // Reached when the name has the .html extension or the .html lookup found
                    // nothing; the format flag is not changed here.
                    result = GetEmailTemplateFromDB(callingUser, emailTemplate, out emailSubject);
                }
                else
                {
                    // Logs the full template body at Verbose level.
                    logMessageAndEvent("QlmEmailTemplatesMgr", 35, QlmApp.EventType.Verbose, "LoadTemplate", callingUser, result);
                }
            }
            catch (Exception ex)
            {
                logMessageAndEvent("QlmEmailTemplatesMgr", 45, QlmApp.EventType.Error, "LoadTemplate", callingUser, ex.Message);
            }

            if (string.IsNullOrEmpty(result))
            {
                logMessageAndEvent("QlmEmailTemplatesMgr", 195, QlmApp.EventType.Error, "LoadTemplate", callingUser, string.Format("Could not find email template {0}.", emailTemplate));
            }

            return result;
        }

        /// <summary>
        /// Cuts the block between the first two %ItemTemplate% tags out of the template.
        /// "A%ItemTemplate%&lt;tr&gt;%ProductName%&lt;/tr&gt;%ItemTemplate%B" yields the item
        /// "&lt;tr&gt;%ProductName%&lt;/tr&gt;" and returns "A%ItemTemplate%B". With no tag, or no
        /// closing tag, the text is returned unchanged and the item stays empty.
        /// </summary>
        private string ParseTemplate(HttpContext context, string template, out string ItemTemplate)
        {
            ItemTemplate = string.Empty;
            string result = string.Empty;
            try
            {
                using (StringReader reader = new StringReader(template))
                {
                    // Read the text document, line by line
                    string text = reader.ReadToEnd();
                    //
                    // get the table from the variables template
                    //
                    int index = text.IndexOf(itemTemplateTag, 0);
                    // Any tags after the second one are left in the returned text as they are.
                    int indexEnd = -1;
                    if (index != -1)
                    {
                        logMessageAndEvent(logName, 50, QlmApp.EventType.Verbose, "ParseTemplate", CallingUser(context), "Found item template.");
                        indexEnd = text.IndexOf(itemTemplateTag, index + itemTemplateTag.Length);
                        if (indexEnd != -1)
                        {
                            logMessageAndEvent(logName, 55, QlmApp.EventType.Verbose, "ParseTemplate", CallingUser(context), "Found end item template.");
                            ItemTemplate = text.Substring(index + itemTemplateTag.Length, indexEnd - index - itemTemplateTag.Length);
                            result = text.Substring(0, index) + itemTemplateTag + text.Substring(indexEnd + itemTemplateTag.Length);
                        }
                        else
                        {
                            result = text;
                            logMessageAndEvent(logName, 60, QlmApp.EventType.Warning, "ParseTemplate", CallingUser(context), "Missing end item template.");
                        }
                    }
                    else
                    {
                        result = text;
                        logMessageAndEvent(logName, 65, QlmApp.EventType.Information, "ParseTemplate", CallingUser(context), "This is a one item template.");
                    }
                }
            }
            catch (Exception ex)
            {
                // A null template makes the reader throw; it ends here, and the result is empty.
                logMessageAndEvent(logName, 70, QlmApp.EventType.Error, "ParseTemplate", CallingUser(context), ex.Message);
            }

            logMessageAndEvent(logName, 75, QlmApp.EventType.Verbose, "ParseTemplate", CallingUser(context), String.Format("Item template: {0}", ItemTemplate));
            return result;
        }
        #endregion

        /// <summary>
        /// Replaces every %Column% token in the message with the value of that column in the row,
        /// and returns the new text. Dates, the derived EnabledFeatures list and license keys are
        /// formatted first; tokens with no matching column stay in the text.
        /// </summary>
        public string ReplaceVariables(HttpContext context, DataRow dr, DataColumnCollection dgvcols, string message)
        {
            string result = message;
            int j = 0;
            char[] trimCommand = new char[] { ',', ';', ' ' };
            string strFeature = string.Empty;

            try
            {
                if (dgvcols != null)
                {
                    // Adds EnabledFeatures to the row's table when it is missing, so the column,
                    // and its token, exists for this row and every later row of the same table.
                    if (!dgvcols.Contains("EnabledFeatures"))
                    {
                        DataColumn column = new DataColumn("EnabledFeatures", strFeature.GetType());
                        column.DefaultValue = string.Empty;
                        dgvcols.Add(column);
                    }
                }
            }
            catch (Exception ex)
            {
                logMessageAndEvent(logName, 235, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex.Message);
            }

            try
            {
                // The direct int cast needs ProductID to be stored as an int; any failure here is
                // logged and EnabledFeatures keeps its empty default, which later becomes the "no
                // features" text.
                int productId = (int)dr["ProductID"];
                int majorVersion = Convert.ToInt32(dr["MajorVersion"]);
                int minorVersion = Convert.ToInt32(dr["MinorVersion"]);
                string features = dr["Features"].ToString();
                dr["EnabledFeatures"] = QlmProduct.GetEnabledFeatures(productId, majorVersion, minorVersion, features, ",");
            }
            catch (Exception ex)
            {
                logMessageAndEvent(logName, 20, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex.Message);
            }

            StringBuilder log = new StringBuilder();

            // The replacement is ordinal and case-sensitive, one pass per column, so %productname%
            // is not matched by a ProductName column.
            foreach (DataColumn dgvc in dgvcols)
            {
                try
                {
                    string col = dgvc.ToString();
                    string dgVar = string.Format("%{0}%", col);
                    string val = dr[col].ToString();
                    // A DBNull value gives an empty string, which skips date formatting and
                    // replaces the token with empty text in the last branch.
                    if (dgvc.DataType.ToString() == "System.DateTime" && !string.IsNullOrEmpty(val))
                    {
                        DateTime dt = Convert.ToDateTime(val);

                        // we do not want to show a default empty date as this is very confusing
                        // by default SQL Server changes an empty date to 1/1/1900. Anything after
                        // this date is a valid date (a valid date has been stored in the database)
                        if (dt > IsDate.MinAspValue)
                        {
                            // Only the date part is shown, in emailDateFormat with the invariant
                            // culture, so a time of day is never printed.
                            val = dt.Date.ToString(emailDateFormat, CultureInfo.InvariantCulture);
                            dgVar = string.Format("%{0}%", col);
                            result = result.Replace(dgVar, val);
                        }
                        else
                        {
                            result = result.Replace(dgVar, string.Empty);
                        }
                    }
                    else if (col == "EnabledFeatures")
                    {
                        // An empty feature list shows the resource text instead of nothing.
                        if (string.IsNullOrEmpty(val))
                        {
                            val = QlmServerUtilsResources.Res_NoFeaturesSelected;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(multiValueSeparator))
                            {
                                val = val.Replace(",", multiValueSeparator);
                                val = val.Replace(";", multiValueSeparator);
                            }
                            else
                            {
                                // Trims trailing commas, semicolons and spaces, so "Pro, Sync, "
                                // becomes "Pro, Sync".
                                val = val.TrimEnd(trimCommand);
                                val = val.TrimEnd(trimCommand);
                            }
                        }

                        // Checks the last character once more for a separator; by this point the
                        // trimming above has already removed any trailing one.
                        if (!string.IsNullOrEmpty(val))
                        {
                            if (val[val.Length - 1] == ';')
                            {
                                val = val.TrimEnd(';');
                            }
                            if (val[val.Length - 1] == ',')
                            {
                                val = val.TrimEnd(',');
                            }
                        }

                        result = result.Replace(dgVar, val);
                    }
                    else
                    {
                        // License keys are trimmed and regrouped with the options group sizes,
                        // both of which default to 5, before they are inserted.
                        if (col == "ActivationKey" || col == "ComputerKey")
                        {
                            int groupSize = propertyMgr.GetServerProperty(context, "options", "licenseKeyFormatGroupSize", 5);
                            int maxGroupSize = propertyMgr.GetServerProperty(context, "options", "licenseKeyFormatMaxGroupSize", 5);
                            val = QlmLicenseLib.QlmLicense.FormatLicenseKey(val.Trim(), groupSize, maxGroupSize);
                        }

                        result = result.Replace(dgVar, val);
                    }

                    // Every replacement, key values included, is collected and written as one
                    // Verbose event after the loop.
                    log.AppendFormat("Replaced {0} with {1}.{2}", dgVar, val, Environment.NewLine);
                }
                catch (Exception ex)
                {
                    logMessageAndEvent(logName, 55, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex.Message);
                }

                j++;
            }

            logMessageAndEvent(logName, 56, QlmApp.EventType.Verbose, "ReplaceVariables", string.Empty, log.ToString());

            return result;
        }

        /// <summary>
        /// Writes an event row only when the mask contains all the bits of the type. With a level
        /// of 3, a type whose value is 4 gives 3 &amp; 4 = 0 and is dropped. Any failure while
        /// logging is swallowed, so logging never stops the caller.
        /// </summary>
        private void logMessageAndEvent(string source, int eventID, QlmApp.EventType t, string category, string user, string details)
        {
            try
            {
                int eventType = (int)t;

                if ((loggingLevel & eventType) != eventType)
                {
                    return;
                }

                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventLogTableAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

                if (!string.IsNullOrEmpty(ConnectionString))
                {
                    eventLogTableAdapter.Connection.ConnectionString = ConnectionString;
                }

                // The timestamp is UTC; null details throw here and are swallowed by the empty
                // catch.
                eventLogTableAdapter.AddEvent(source, eventID, (short)t, DateTime.UtcNow, category, user, details.Trim());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Names the requester for logging: the authenticated user name, otherwise the remote IP
        /// address, otherwise empty. Every failure along the way is ignored.
        /// </summary>
        private string CallingUser(HttpContext context)
        {
            string result = string.Empty;

            try
            {
                if (context != null)
                {
                    result = context.User.Identity.Name;
                    if (string.IsNullOrEmpty(result))
                    {
                        try
                        {
                            // When the connection feature or its address is missing, this line
                            // yields null or throws into the inner catch, so the result can end up
                            // null.
                            result = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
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
            return result;
        }

        /// <summary>
        /// Fills the item block once per license key, puts the joined items where the
        /// %ItemTemplate% tag stands (case-insensitive), and then fills the rest of the template
        /// from the first license row. The out row lets callers fill the subject and address the
        /// mail.
        /// </summary>
        private string ParseAndReplaceEmail(HttpContext context, string emailContent, string ItemTemplate, List<WebHookAction> actions, bool htmlFormat, out LicenseInfoDs.qryLicenseInfoRow dr)
        {
            dr = null;

            string result = emailContent;
            string callingUser;

            callingUser = CallingUser(context);

            try
            {
                logMessageAndEvent("QlmEmailTemplatesMgr", 200, QlmApp.EventType.Information, "ParseAndReplaceEmail", callingUser, "Start");

                string ItemsEmailText = ReplaceItemVariables(context, ItemTemplate, actions, htmlFormat, out dr);

                // A one-item template has no tag left, so this replace changes nothing and only
                // the row variables below apply.
                result = ReplaceString(result, itemTemplateTag, ItemsEmailText, StringComparison.CurrentCultureIgnoreCase);

                if (dr != null)
                {
                    // Without any license row, the template keeps all of its %Column% tokens.
                    result = ReplaceVariables(context, dr, dr.Table.Columns, result);
                }

            }
            catch (Exception ex)
            {
                logMessageAndEvent("QlmEmailTemplatesMgr", 80, QlmApp.EventType.Error, "ParseAndReplaceEmail", callingUser, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// For each action flagged sendMail, splits its keys on ';', ',' and newlines, looks up
        /// each key, and appends the item template filled from that key's row. It returns the
        /// joined text and sets dr to the first row found across all actions.
        /// </summary>
        private string ReplaceItemVariables(HttpContext context, string emailTemplate, List<WebHookAction> actions, bool htmlFormat, out LicenseInfoDs.qryLicenseInfoRow dr)
        {
            string callingUser = CallingUser(context);

            string result = string.Empty;
            dr = null;


            try
            {
                logMessageAndEvent("QlmEmailTemplatesMgr", 205, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser, "Start");
                foreach (WebHookAction wha in actions)
                {
                    string emailText = string.Empty;
                    if (wha.sendMail)
                    {
                        string keys = wha.keys;

                        if (string.IsNullOrEmpty(keys))
                        {
                            logMessageAndEvent("QlmEmailTemplatesMgr", 210, QlmApp.EventType.Error, "ReplaceItemVariables", callingUser, "Keys are empty.");
                        }
                        else
                        {
                            logMessageAndEvent("QlmEmailTemplatesMgr", 215, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser, String.Format("Keys: {0}", keys));
                        }

                        if (!string.IsNullOrEmpty(keys))
                        {
                            // "A-1;B-2,C-3" yields three keys; RemoveEmptyEntries drops the gaps
                            // left by doubled separators.
                            string[] acKeys = keys.Split(new char[] { ';', '\n', ',' }, StringSplitOptions.RemoveEmptyEntries);

                            foreach (string key in acKeys)
                            {
                                CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter QlmLicenseInfo = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
                                if (!string.IsNullOrEmpty(ConnectionString))
                                {
                                    QlmLicenseInfo.Connection.ConnectionString = ConnectionString;
                                }

                                // Dashes are removed before the lookup, so "ABC-DEF" is queried as
                                // "ABCDEF"; the second Replace removes a literal backslash
                                // followed by n.
                                string newkey = key.Replace("-", "");
                                newkey = newkey.Replace("\\n", "");

                                LicenseInfoDs.qryLicenseInfoDataTable tableQlmLicenseInfo = QlmLicenseInfo.GetLicenseInfo(newkey);
                                logMessageAndEvent("QlmEmailTemplatesMgr", 85, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser, String.Format("Querying DB for activation key {0}.", newkey));
                                if (tableQlmLicenseInfo != null && tableQlmLicenseInfo.Rows.Count > 0)
                                {
                                    LicenseInfoDs.qryLicenseInfoRow dr0 = (LicenseInfoDs.qryLicenseInfoRow)tableQlmLicenseInfo.Rows[0];

                                    logMessageAndEvent("QlmEmailTemplatesMgr", 90, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser, String.Format("Replacing values from database record with {0} columns for item: {1}.", dr0.Table.Columns.Count, dr0.ProductName));
                                    // ReplaceVariables adds EnabledFeatures to this row's table
                                    // the first time it is called for that table.
                                    emailText += ReplaceVariables(context, dr0, dr0.Table.Columns, emailTemplate);

                                    if (dr == null)
                                    {
                                        dr = dr0;
                                    }
                                }
                                else
                                {
                                    logMessageAndEvent("QlmEmailTemplatesMgr", 250, QlmApp.EventType.Error, "ReplaceItemVariables", callingUser, String.Format("Did not find record for activation key {0} in Db: {1}.", newkey, QlmLicenseInfo.Connection.Database));
                                }
                            }
                        }

                        // Each action's text ends with a break tag in HTML mode or a newline in
                        // plain text, even when none of its keys were found.
                        if (htmlFormat)
                        {
                            result = result + emailText + @"</br>";
                        }
                        else
                        {
                            result = result + emailText + "\n";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logMessageAndEvent("QlmEmailTemplatesMgr", 95, QlmApp.EventType.Error, "ReplaceItemVariables", CallingUser(context), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Builds an SMTP client from the "smtp" server properties and sends one mail. A false
        /// result is logged with the library's message, and an exception is logged and rethrown.
        /// </summary>
        private bool SendMail(HttpContext context, string from, string fromDisplayName, string to, string subject, string body, bool htmlFormat)
        {
            bool result = false;

            try
            {
                string host = propertyMgr.GetServerProperty(context, "smtp" , "smtpServer", "");
                string userName = propertyMgr.GetServerProperty(context, "smtp", "smtpUser", "");

                SoSmtp so = new SoSmtp(fromDisplayName,
                    from,
                    host,
                    propertyMgr.GetServerProperty(context, "smtp", "smtpPort", 0),
                    propertyMgr.GetServerProperty(context, "smtp", "smtpEnableSSL", false),
                    userName,
                    propertyMgr.GetServerProperty(context, "smtp", "smtpPassword", ""),
                    true);

                // The log line includes the whole message body.
                string mailMessage = String.Format("Sending mail to: {0} from {1} using SMTP server {2} with account {3}, HTML: {4}. Body: {5}", to, from, host, userName, htmlFormat.ToString(), body);
                logMessageAndEvent("QlmEmailTemplatesMgr", 100, QlmApp.EventType.Information, "SendMail", CallingUser(context), mailMessage);

                // The fallback sender is applied after the SMTP client has already been built with
                // the original from value.
                if (string.IsNullOrEmpty(from))
                {
                    from = propertyMgr.GetServerProperty(context, "smtp", "smtpFrom", "");
                }

                string msgFromLibrary;
                string sendLog;
                result = so.SendMail(from, fromDisplayName, to, string.Empty, string.Empty, subject, body, htmlFormat, null, out sendLog, out msgFromLibrary);

                if (!result)
                {
                    logMessageAndEvent("QlmEmailTemplatesMgr", 220, QlmApp.EventType.Error, "SendMail", CallingUser(context), msgFromLibrary);
                }
            }
            catch (Exception ex)
            {
                logMessageAndEvent("QlmEmailTemplatesMgr", 105, QlmApp.EventType.Error, "SendMail", CallingUser(context), ex.Message);
                throw ex;
            }

            return result;
        }


        /// <summary>
        /// Reads a template file from disk as UTF-8 and returns its text; a missing file or a read
        /// error returns an empty string after logging.
        /// </summary>
        private string LoadTemplate(HttpContext context, string templateFile)
        {
            string result = string.Empty;

            try
            {

                if (File.Exists(templateFile))
                {
                    // The file is read in chunks of 1000 bytes and decoded as UTF-8; the decoder
                    // keeps a character split between two chunks.
                    using (FileStream SourceStream = new FileStream(templateFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        Decoder decoder = new UTF8Encoding().GetDecoder();  // Convert the bytes read to characters

                        // Byte array to hold what we get from the file when we call Read
                        byte[] ReadBuffer = new byte[1000];
                        int BytesRead = 0;      // the number of bytes read from call to call

                        // call read with the size of the byte array, when you get back 0 you are finished
                        while ((BytesRead = SourceStream.Read(ReadBuffer, 0, 1000)) != 0)
                        {
                            // Get the chars from the stream
                            char[] chars = new char[decoder.GetCharCount(ReadBuffer, 0, BytesRead)];
                            decoder.GetChars(ReadBuffer, 0, BytesRead, chars, 0);
                            // Each chunk is appended as soon as it is decoded; bytes of a
                            // character that is split across chunks stay in the decoder until the
                            // next read.
                            result += new string(chars);
                        }
                    }
                }
                else
                {
                    logMessageAndEvent("QlmEmailTemplatesMgr", 110, QlmApp.EventType.Error, "LoadTemplate", CallingUser(context), String.Format("The file {0} does not exist", templateFile));
                }
            }
            catch (Exception ex)
            {
                logMessageAndEvent("QlmEmailTemplatesMgr", 115, QlmApp.EventType.Error, "LoadTemplate", CallingUser(context), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Replaces every occurrence of oldValue using the given comparison, scanning left to right
        /// without overlap and never rescanning inserted text. "a%itemtemplate%b" with
        /// "%ItemTemplate%" and "X", ignoring case, gives "aXb". A null s returns null and an empty
        /// oldValue returns s unchanged.
        /// </summary>
        public string ReplaceString(string s, string oldValue, string newValue,
               StringComparison comparisonType)
        {
            try
            {
                if (s != null)
                {
                    if (!string.IsNullOrEmpty(oldValue))
                    {
                        int previousindex;
                        int index;
                        int strlen = oldValue.Length;
                        StringBuilder sb = new StringBuilder();

                        previousindex = s.IndexOf(oldValue, comparisonType);
                        index = 0;

                        while (previousindex >= 0)
                        {
                            sb.Append(s.Substring(index, previousindex - index));
                            sb.Append(newValue);

                            index = previousindex + strlen;
                            previousindex = s.IndexOf(oldValue, index, comparisonType);
                        }

                        // not found anymore, add the remainder of the string

                        sb.Append(s.Substring(index, s.Length - index));
                        return sb.ToString();
                    }
                    else
                    {
                        return s;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // On error the original string is returned unchanged.
                logMessageAndEvent(logName, 120, QlmApp.EventType.Information, "ReplaceString", string.Empty, ex.Message);
            }
            return s;
        }

        #region Read/Write file functions

        /// <summary>
        /// Writes the subject as the single line of "&lt;name&gt;_subject.txt" in the given folder;
        /// ReadQlmSubject reads that first line back, so the newline written here drops out.
        /// </summary>
        private void WriteQlmSubject(string folder, string filename, string content)
        {
            StreamWriter sw = null;

            try
            {
                filename = Path.Combine(folder, Path.GetFileNameWithoutExtension(filename) + "_subject.txt");
                sw = new StreamWriter(filename);
                sw.WriteLine(content);
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "WriteQlmSubject", 245, logName);
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Looks for "&lt;name&gt;_subject.txt" beside the template and returns its first line, or
        /// an empty string when the file is missing.
        /// </summary>
        private static string ReadQlmSubject(string filename)
        {
            string result = string.Empty;

            try
            {
                filename = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + "_subject.txt");
                if (File.Exists(filename))
                {
                    using (StreamReader r = new StreamReader(filename))
                    {
                        result = r.ReadLine();
                    }
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "ReadQlmSubject", 90, logName);
            }

            return result;
        }

        #endregion

        ////////////////////////////////////////////////////////////////////////////////////////
        // copies the contents of input to output.
        private static void CopyStream(Stream source, Stream target)
        {
            // Copies in 4096-byte chunks until Read returns 0; neither stream is flushed or closed
            // here.
            byte[] buf = new byte[4096];
            int bytesRead;

            while ((bytesRead = source.Read(buf, 0, 4096)) > 0)
            {
                target.Write(buf, 0, bytesRead);
            }
        }

        ////////////////////////////////////////////////////////////////////////////////////////
        // Converts a string to a byte-array
        static byte[] StrToByteArray(string str)
        {
            // Copies the raw UTF-16 code units, two bytes per character in the machine's byte
            // order; ByteArrayToStr performs the reverse copy.
            byte[] bytes = new byte[str.Length * 2];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        ////////////////////////////////////////////////////////////////////////////////////////
        // Converts a byte-array to a string
        static string ByteArrayToStr(byte[] bytes)
        {
            // Each pair of bytes becomes one character.
            char[] chars = new char[bytes.Length / 2];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
    }
}
