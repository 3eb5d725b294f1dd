/*
 * Manages HTML email templates on the server. It loads them from a folder and moves them between a
 * folder, a System.IO.Packaging package and the EmailTemplates database table. It reads and writes
 * the subject and last-modified date stored inside each template, and it builds and sends
 * templated emails. Sending takes one path: LoadTemplate fetches the text from the database,
 * ExtractSubject splits it into a body and a content template, PrepareEmailFromTemplate fills the
 * content and license placeholders, and SendEmailUtils delivers the message. Packages built from
 * the database hold template text as UTF-16 bytes, and the date stored in a template decides
 * whether unpacking to a folder replaces a file there. Instance state shared across calls is the
 * context, the property manager, the loaded template list and the logging level, which both public
 * send methods overwrite and LogEvent applies as a bit mask.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Text;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;

namespace QlmServerUtils
{
    public partial class QlmEmailTemplatesMgr
    {
        /// <summary>
        /// Used as the file pattern for loading and packaging, and as the suffix
        /// GetEmailTemplatesName trims from database names regardless of case.
        /// </summary>
        const string HTML_EXTENSION = ".html";
        const string CLASS_NAME = "QlmEmailTemplatesMgr";
        const string TEMPLATE_ITEM = "%ItemTemplate%";

        /// <summary>
        /// Bit mask checked by LogEvent. EmailAuthorizationCode and EmailOrderInformation replace
        /// it with their loggingLevel argument before logging, so the most recent send decides
        /// filtering for later calls on this instance.
        /// </summary>
        private int loggingLevel = 3;
        private QlmServerHelper.QlmContext qlmContext = null;
        /// <summary>
        /// Filled by LoadEmailTemplates, which clears it first; the EmailTemplates property hands
        /// out and accepts this list object itself.
        /// </summary>
        private List<QlmEmailTemplate> templates = new List<QlmEmailTemplate>();
        /// <summary>
        /// Default date format, kept unless the constructor receives a non-empty one.
        /// </summary>
        private string emailDateFormat = "dd-MMM-yyyy HH:mm:ss";
        private string templateKey = "";
        /// <summary>
        /// Same text as the literal marker that PrepareEmailFromTemplate replaces in the email body
        /// with the built content.
        /// </summary>
        const string CONTENT_START = "***qlm_content_start***";
        const string CONTENT_END = "***qlm_content_end***";
        const string TABLE_PLACEHOLDER = "***qlm_table***";
        const string TABLE_START = "***qlm_table_start***";
        /// <summary>
        /// Reads sender and mail settings by section and key; created once in the constructor from
        /// the context and cek.
        /// </summary>
        private QlmServerPropertyMgr propertyMgr;

        /// <summary>
        /// qlmContext is kept as given and later supplies the connection string and the HttpContext
        /// for the authorization-code email; a null or empty emailDateFormat keeps the default.
        /// </summary>
        public QlmEmailTemplatesMgr(QlmServerHelper.QlmContext qlmContext, string cek, string emailDateFormat)
        {
            this.propertyMgr = new QlmServerPropertyMgr(qlmContext, cek);
            this.qlmContext = qlmContext;
            if (!String.IsNullOrEmpty(emailDateFormat))
            {
                this.emailDateFormat = emailDateFormat;
            }
        }

        /// <summary>
        /// Rebuilds the in-memory list from every .html file in the folder. Each template takes its
        /// full path as its name and its file name without extension as its type name. It can also
        /// take an optional companion source file in the same folder, named by the type name plus
        /// the suffix from resource string 161. A missing folder leaves the list empty; a file that
        /// fails to read is logged and left out while the rest still load.
        /// </summary>
        public void LoadEmailTemplates(string emailTemplatesFolder)
        {
            string sourcePath = default;
            // Clearing before the existence check means a missing folder or an early failure still
            // empties the list instead of leaving earlier entries in place.
            this.templates.Clear();
            try
            {
                if (Directory.Exists(emailTemplatesFolder))
                {
                    FileInfo[] files = new DirectoryInfo(emailTemplatesFolder).GetFiles("*" + QlmEmailTemplatesMgr.HTML_EXTENSION);
                    if ((files != null))
                    {
                        foreach (FileInfo file in files)
                        {
                            try
                            {
                                QlmEmailTemplate template = new QlmEmailTemplate();
                                template.EmailTemplateName = file.FullName;
                                template.EmailTemplateTypeName = Path.GetFileNameWithoutExtension(file.FullName);
                                sourcePath = Path.Combine(file.DirectoryName, template.EmailTemplateTypeName + ResourceStrings.GetMessage(161));
                                // The companion file is optional; without it EmailTemplateSource
                                // is simply not assigned here.
                                if (File.Exists(sourcePath))
                                {
                                    using (StreamReader reader = File.OpenText(sourcePath))
                                    {
                                        template.EmailTemplateSource = reader.ReadToEnd();
                                    }
                                }
                                using (StreamReader reader = File.OpenText(file.FullName))
                                {
                                    template.EmailTemplate = reader.ReadToEnd();
                                }
                                // The template is added only after both reads succeed, so a
                                // failure in either one skips the whole file.
                                this.templates.Add(template);
                            }
                            catch (Exception exception)
                            {
                                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.LoadEmailTemplates", 10, "Error in loading the email template file.");
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.LoadEmailTemplates", 5, "Error in loading the email template file.");
            }
        }

        /// <summary>
        /// Writes every .html file in folder into a new package at packagePath, replacing any file
        /// already there. Each file becomes a maximum-compression part named after the file, with a
        /// package-level relationship pointing to it. A file that cannot be added is logged and
        /// skipped, and true is still returned; false means the package could not be created or the
        /// folder could not be listed.
        /// </summary>
        public bool PackageEmailTemplates(string packagePath, string folder)
        {
            int count = default;
            bool returnValue = false;
            try
            {
                using (Package package = Package.Open(packagePath, FileMode.Create))
                {
                    string[] files = Directory.GetFiles(folder, ("*" + QlmEmailTemplatesMgr.HTML_EXTENSION));
                    for (count = 0; (count
                                < files.Length); count = (count + 1))
                    {
                        string fileName = files[count];
                        try
                        {
                            // CreatePartUri turns a relative file name into an absolute part URI,
                            // so Welcome.html becomes /Welcome.html, escaping characters a URI
                            // cannot hold; the unpack methods undo this with
                            // Uri.UnescapeDataString.
                            Uri uri = PackUriHelper.CreatePartUri(new Uri(Path.GetFileName(fileName), UriKind.Relative));
                            PackagePart part = package.CreatePart(uri, "", CompressionOption.Maximum);
                            using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read))
                            {
                                fileStream.CopyTo(part.GetStream());
                            }
                            package.CreateRelationship(part.Uri, TargetMode.Internal, "");
                        }
                        catch (Exception exception)
                        {
                            ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.PackageEmailTemplates", 20, "Failed to package email templates.");
                        }
                    }
                    returnValue = true;
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.PackageEmailTemplates", 15, "Failed to package email templates.");
            }
            return returnValue;
        }

        /// <summary>
        /// Builds a package in memory from every row of the EmailTemplates table and returns its
        /// bytes through emailTemplates. Each row becomes a part named by its TemplateType and
        /// holding its Template text encoded as UTF-16, the same encoding
        /// UnpackageEmailTemplates(byte[]) decodes with when it writes rows back. If a failure
        /// occurs before the bytes are taken, emailTemplates keeps the caller's value and false is
        /// returned.
        /// </summary>
        public bool PackageEmailTemplates(ref byte[] emailTemplates)
        {
            PackagePart part = default;
            bool returnValue = false;
            try
            {
                EventLogServiceLib.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter adapter = new EventLogServiceLib.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                // The adapter keeps its built-in connection string unless the context supplies a
                // non-empty one; the same pattern recurs in the other database methods here.
                if ((this.qlmContext != null))
                {
                    if ((String.IsNullOrEmpty(this.qlmContext.ConnectionString) == false))
                    {
                        adapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                    }
                }
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (Package package = Package.Open(memoryStream, FileMode.Create))
                    {
                        foreach (EventLogServiceLib.EmailTemplatesDs.EmailTemplatesRow templateRow in adapter.GetData().Rows)
                        {
                            try
                            {
                                // A TemplateType that cannot form a part URI, or that repeats a
                                // name an earlier row already used, makes part creation throw;
                                // that row is logged and left out of the package.
                                Uri uri = PackUriHelper.CreatePartUri(new Uri(templateRow.TemplateType, UriKind.Relative));
                                part = package.CreatePart(uri, "", CompressionOption.Maximum);
                                new MemoryStream(Encoding.Unicode.GetBytes(templateRow.Template)).CopyTo(part.GetStream());
                                package.CreateRelationship(part.Uri, TargetMode.Internal, "");
                            }
                            catch (Exception exception)
                            {
                                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.PackageEmailTemplates", 30, "Failed to package email templates.");
                            }
                        }
                        returnValue = true;
                    }
                    // ToArray runs only after the package's using block has closed it, because
                    // closing the package writes its parts and content-type data into the stream;
                    // reading the stream earlier would give an incomplete archive.
                    emailTemplates = memoryStream.ToArray();
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.PackageEmailTemplates", 25, "Failed to retrieve email templates from database.");
            }
            return returnValue;
        }

        /// <summary>
        /// Joins the TemplateType of every row from GetDataByTemplateName into one string, ending
        /// each name with a semicolon and removing a trailing .html in any case. Rows Welcome.html,
        /// Order.HTML and Plain give Welcome;Order;Plain;, and an empty table gives an empty string
        /// with true.
        /// </summary>
        public bool GetEmailTemplatesName(out string emailTemplates)
        {
            bool returnValue = false;
            emailTemplates = string.Empty;
            try
            {
                EventLogServiceLib.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter adapter = new EventLogServiceLib.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                if ((this.qlmContext != null))
                {
                    if ((String.IsNullOrEmpty(this.qlmContext.ConnectionString) == false))
                    {
                        adapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                    }
                }
                foreach (EventLogServiceLib.EmailTemplatesDs.EmailTemplatesRow templateRow in adapter.GetDataByTemplateName().Rows)
                {
                    try
                    {
                        string emailTemplate = templateRow.TemplateType;
                        // Only a final .html is trimmed, so Name.html.bak is kept whole while
                        // Order.HTML loses its last five characters and becomes Order.
                        if ((emailTemplate.EndsWith(HTML_EXTENSION, StringComparison.OrdinalIgnoreCase)))
                        {
                            emailTemplate = emailTemplate.Substring(0, (emailTemplate.Length - HTML_EXTENSION.Length));
                        }
                        emailTemplates += (emailTemplate + ";");
                    }
                    catch (Exception exception)
                    {
                        // A row that throws is logged and left out, and later rows are still
                        // listed.
                        ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.GetEmailTemplatesName", 300, "Failed to retrieve all email templates from database.");
                    }
                }
                returnValue = true;
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.GetEmailTemplatesName", 305, "Failed to retrieve email templates from database.");
            }
            return returnValue;
        }

        /// <summary>
        /// Saves the bytes as a file named Extraction inside targetFolder, then unpacks that file
        /// through the path-based overload with targetFolder as the destination. Unlike the other
        /// methods here, it rethrows after logging, so callers receive the exception instead of
        /// false.
        /// </summary>
        public bool UnpackageEmailTemplates(byte[] emailTemplates, string targetFolder, bool serverOverwrite)
        {
            bool returnValue = false;
            try
            {
                string extractionFolder = Path.Combine(targetFolder, "Extraction");
                // WriteAllBytes replaces any earlier Extraction file, and the file stays in the
                // folder afterwards. Its name has no .html extension, so loading or packaging that
                // folder does not pick it up.
                File.WriteAllBytes(extractionFolder, emailTemplates);
                returnValue = this.UnpackageEmailTemplates(extractionFolder, targetFolder, serverOverwrite);
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.UnpackageEmailTemplates(byte[] emailTemplates, string targetFolder, bool serverOverwrite)", 35, "Failed to unpackage email templates.");
                throw exception;
            }
            return returnValue;
        }

        /// <summary>
        /// Writes each part of the package at packagePath into targetFolder, deciding file by file
        /// from the last-modified date stored inside the template. An existing file whose UTC write
        /// time equals that date is left alone. A differing file is kept unless serverOverwrite is
        /// true; in that case it is first copied into targetFolder/Log and then replaced. Failures
        /// inside one part are logged and the loop moves on; true means the package opened and
        /// every part was visited.
        /// </summary>
        public bool UnpackageEmailTemplates(string packagePath, string targetFolder, bool serverOverwrite)
        {
            string filename = default;
            DateTime lastModified = default;
            string subject = default, errorMessage = default;
            bool returnValue = false;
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
                                // Parts with this content type are skipped; the packaging methods
                                // in this class give template parts an empty content type string.
                                if ((String.Equals(part.ContentType, "application/octet-stream")))
                                {
                                    continue;
                                }
                                // The whole part goes into one buffer sized from the stream length
                                // and is later written out unchanged, so the file receives the
                                // part's exact bytes.
                                byte[] buffer = new byte[stream.Length];
                                stream.Read(buffer, 0, ((int)(stream.Length)));
                                stream.Close();
                                filename = Path.Combine(targetFolder, Path.GetFileName(part.Uri.ToString()));
                                filename = Uri.UnescapeDataString(filename);
                                lastModified = DateTime.MinValue;
                                // LoadMetaData sets lastModified to one of three values: today's
                                // date when no subject node is found or parsing fails, the date
                                // stored in the template, or MinValue when a subject node exists
                                // but carries no date. Its return value only decides which log
                                // entry is written here.
                                if ((QlmEmailTemplatesMgr.LoadMetaData(buffer, out subject, out lastModified, out errorMessage)))
                                {
                                    ErrorMgr.LogEvent(String.Format(ResourceStrings.GetMessage(2285), filename, lastModified.ToString(ResourceStrings.GetMessage(2482)), subject), 270, "QlmEmailTemplatesMgr.UnpackageEmailTemplates");
                                }
                                else
                                {
                                    ErrorMgr.LogWarning(String.Format(ResourceStrings.GetMessage(2517), filename, errorMessage), 310, "QlmEmailTemplatesMgr.UnpackageEmailTemplates");
                                }
                                // An existing file is compared by its UTC write time against the
                                // date read from the package copy, and equal times are treated as
                                // the same version, so the part is skipped.
                                if ((File.Exists(filename)))
                                {
                                    DateTime serverModified = File.GetLastWriteTimeUtc(filename);
                                    if ((serverModified == lastModified))
                                    {
                                        ErrorMgr.LogEvent(String.Format(ResourceStrings.GetMessage(2700), filename), 275, "QlmEmailTemplatesMgr.UnpackageEmailTemplates");
                                        continue;
                                    }
                                    if ((serverModified != lastModified))
                                    {
                                        // Without serverOverwrite, a differing file on disk wins
                                        // and the package copy is dropped.
                                        if ((serverOverwrite == false))
                                        {
                                            ErrorMgr.LogEvent(String.Format(ResourceStrings.GetMessage(2802), filename, serverOverwrite), 280, "QlmEmailTemplatesMgr.UnpackageEmailTemplates");
                                            continue;
                                        }
                                    }
                                    ErrorMgr.LogEvent(String.Format("File {0} is different to copy on server. Local: {1}, Server: {2},Overwrite={3}.", filename, serverModified.ToString(ResourceStrings.GetMessage(2482)), lastModified.ToString(ResourceStrings.GetMessage(2482)), serverOverwrite), 290, "QlmEmailTemplatesMgr.UnpackageEmailTemplates");
                                    // Before an existing file is replaced, a copy goes into the
                                    // Log subfolder, created on demand. The copy is named by the
                                    // original base name, the separator from resource string
                                    // 13406, the local time in the format from resource string
                                    // 13634, and the original extension.
                                    string logFolder = Path.Combine(targetFolder, "Log");
                                    bool createFolder = !Directory.Exists(logFolder);
                                    if ((createFolder))
                                    {
                                        Directory.CreateDirectory(logFolder);
                                    }
                                    if ((Directory.Exists(logFolder)))
                                    {
                                        string extension = Path.GetExtension(filename);
                                        string originalFileName = Path.GetFileNameWithoutExtension(filename);
                                        string separator = ResourceStrings.GetMessage(13406);
                                        DateTime now = DateTime.Now;
                                        string newLogFileName = String.Concat(originalFileName, separator, now.ToString(ResourceStrings.GetMessage(13634)), extension);
                                        string logFileName = Path.Combine(logFolder, newLogFileName);
                                        try
                                        {
                                            // File.Copy does not overwrite, so if two backups of
                                            // one file format to the same timestamp, the second
                                            // copy fails; that failure is logged and the
                                            // replacement still goes ahead.
                                            File.Copy(filename, logFileName);
                                        }
                                        catch (Exception exception)
                                        {
                                            ErrorMgr.LogError(exception, ("Could not log old template: " + filename), 285, "QlmEmailTemplatesMgr.UnpackageEmailTemplates");
                                        }
                                    }
                                }
                                // FileMode.Create truncates any existing file, so the part's bytes
                                // fully replace its contents.
                                using (FileStream newStream = new FileStream(filename, FileMode.Create))
                                {
                                    using (BinaryWriter writer = new BinaryWriter(newStream))
                                    {
                                        writer.Write(buffer);
                                    }
                                }
                                // A value of today's date here comes from LoadMetaData finding no
                                // subject node or failing to parse, and in that case the file
                                // keeps the write time it just got. Otherwise the returned date is
                                // stamped on as UTC, so a later unpack of the same package finds
                                // equal times and skips the file.
                                if ((lastModified != DateTime.Today))
                                {
                                    File.SetLastWriteTimeUtc(filename, DateTime.SpecifyKind(lastModified, DateTimeKind.Utc));
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            ErrorMgr.LogError(exception, ResourceStrings.GetMessage(12679), 45, "QlmEmailTemplatesMgr.UnpackageEmailTemplates");
                        }
                    }
                    returnValue = true;
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, ResourceStrings.GetMessage(12679), 40, "QlmEmailTemplatesMgr.UnpackageEmailTemplates");
            }
            return returnValue;
        }

        /// <summary>
        /// Replaces the contents of the EmailTemplates table with the templates in the package
        /// bytes. Each part not typed application/octet-stream becomes one row, keyed by its
        /// unescaped file name. The row holds the subject from the template's metadata, the part's
        /// bytes decoded as UTF-16 text, and the stored last-modified date or null. A part that
        /// fails is logged and not stored; true means the package opened and the loop finished.
        /// </summary>
        public bool UnpackageEmailTemplates(byte[] emailTemplates)
        {
            string filename = default, subject = default;
            DateTime lastModified = default;
            string errorMessage = default;
            bool returnValue = false;
            try
            {
                EventLogServiceLib.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter adapter = new EventLogServiceLib.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                if ((this.qlmContext != null))
                {
                    if ((String.IsNullOrEmpty(this.qlmContext.ConnectionString) == false))
                    {
                        adapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                    }
                }
                // The table is emptied once the package has been opened. Parts that fail to read
                // leave those templates gone.
                using (Package package = Package.Open(new MemoryStream(emailTemplates), FileMode.Open))
                {
                    adapter.DeleteAll();
                    foreach (PackagePart part in package.GetParts())
                    {
                        try
                        {
                            using (Stream stream = part.GetStream())
                            {
                                if ((String.Equals(part.ContentType, "application/octet-stream")))
                                {
                                    continue;
                                }
                                byte[] buffer = new byte[stream.Length];
                                stream.Read(buffer, 0, ((int)(stream.Length)));
                                // Unlike the folder overload, the file name is used alone. A row
                                // whose TemplateType was Welcome.html was packed as /Welcome.html
                                // and comes back under the same key.
                                filename = Path.GetFileName(part.Uri.ToString());
                                filename = Uri.UnescapeDataString(filename);
                                lastModified = DateTime.Today;
                                if ((!QlmEmailTemplatesMgr.LoadMetaData(buffer, out subject, out lastModified, out errorMessage)))
                                {
                                    ErrorMgr.LogWarning(String.Format(ResourceStrings.GetMessage(8309), filename, errorMessage), 315, "QlmEmailTemplatesMgr.UnpackageEmailTemplates");
                                }
                                // Decoding with Encoding.Unicode matches the encoding
                                // PackageEmailTemplates(ref byte[]) used, so a round trip through
                                // a package restores the same text. Parts packed from files are
                                // decoded the same way, whatever encoding the file had.
                                string sourceContent = Encoding.Unicode.GetString(buffer);
                                // A date equal to today or MinValue means no date was found in the
                                // template, so null is stored instead.
                                if ((DateTime.Equals(lastModified, DateTime.Today) || DateTime.Equals(lastModified, DateTime.MinValue)))
                                {
                                    adapter.SetTemplate(filename, subject, sourceContent, (DateTime?)null);
                                }
                                else
                                {
                                    adapter.SetTemplate(filename, subject, sourceContent, (DateTime?)lastModified);
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            ErrorMgr.LogError(exception, ResourceStrings.GetMessage(8523), 55, "QlmEmailTemplatesMgr.UnpackageEmailTemplates");
                        }
                    }
                    returnValue = true;
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, ResourceStrings.GetMessage(8523), 50, "QlmEmailTemplatesMgr.UnpackageEmailTemplates");
            }
            return returnValue;
        }

        /// <summary>
        /// Sends an email built from the named template to the email argument. In the body,
        /// ***ACCESSCODE*** is replaced by the QR code image text when one is given and by
        /// authorizationCode otherwise. The template is prepared with one webhook action carrying
        /// activationKey and the template name. When preparation returns a license row, its columns
        /// also fill placeholders in the subject. Any exception is logged and the result comes back
        /// with result set to false.
        /// </summary>
        public IsUtils.SoSendMailResult EmailAuthorizationCode(string emailTemplate, string email, string activationKey, string authorizationCode, int loggingLevel, string QRCodeImage)
        {
            bool htmlFormat = default;
            string emailSubject = default, templateSource = default, contentTemplate = default, emailBody = default;
            List<Brilanor.WebHookAction> actions = default;
            Brilanor.WebHookAction webhookAction = default;
            EventLogServiceLib.LicenseInfoDs.qryLicenseInfoRow licenseInfoRow = default;
            string emailAuthenticationSource = default, fromName = default;
            IsUtils.SoSendMailResult returnValue = new IsUtils.SoSendMailResult();
            returnValue.result = false;
            try
            {
                // Stored on the instance, so it also governs logging in every later method call
                // until the next send replaces it.
                this.loggingLevel = loggingLevel;
                // Set only for the log message below; LoadTemplate assigns the actual value next.
                htmlFormat = true;
                this.LogEvent("QlmEmailTemplatesMgr.EmailAuthorizationCode", 10, QlmApp.EventType.Information, "Sending Email,", this.GetUser(this.qlmContext.HttpContext), String.Format(ResourceStrings.GetMessage(11160), emailTemplate, htmlFormat.ToString()));
                templateSource = this.LoadTemplate(this.qlmContext.HttpContext, emailTemplate, out htmlFormat, out emailSubject);
                contentTemplate = string.Empty;
                // The text between the subject markers comes back through the out parameter and is
                // used here as the content template, while the remaining text is the body that
                // preparation fills.
                emailBody = this.ExtractSubject(this.qlmContext.HttpContext, templateSource, out contentTemplate);
                actions = new List<Brilanor.WebHookAction>(1);
                webhookAction = new Brilanor.WebHookAction();
                webhookAction.keys = activationKey;
                webhookAction.emailTemplate = emailTemplate;
                webhookAction.sendMail = true;
                actions.Add(webhookAction);
                emailAuthenticationSource = this.PrepareEmailFromTemplate(this.qlmContext.HttpContext, emailBody, contentTemplate, actions, htmlFormat, out licenseInfoRow);
                // The QR image text takes priority; the plain code is used only when the image
                // argument is null or empty.
                if ((String.IsNullOrEmpty(QRCodeImage)))
                {
                    emailAuthenticationSource = emailAuthenticationSource.Replace("***ACCESSCODE***", authorizationCode);
                }
                else
                {
                    emailAuthenticationSource = emailAuthenticationSource.Replace("***ACCESSCODE***", QRCodeImage);
                }
                if ((licenseInfoRow != null))
                {
                    emailSubject = this.ReplaceLicenseInfoPlaceholders(this.qlmContext.HttpContext, licenseInfoRow, licenseInfoRow.Table.Columns, emailSubject);
                }
                string fromAddress = this.propertyMgr.GetProperty(this.qlmContext.HttpContext, ResourceStrings.GetMessage(54312), ResourceStrings.GetMessage(54345), String.Empty);
                // Passing fromAddress as the default makes the display name fall back to the
                // sender address when no name is configured.
                fromName = this.propertyMgr.GetProperty(this.qlmContext.HttpContext, ResourceStrings.GetMessage(54312), ResourceStrings.GetMessage(54520), fromAddress);
                string licenseEmail = String.Empty;
                if ((licenseInfoRow != null))
                {
                    licenseEmail = licenseInfoRow.Email;
                }
                // The recipient is the email argument, and cc and bcc are empty strings.
                returnValue = SendEmailUtils.SendEmail(SendEmailUtils.CreateEmailProvider(this.qlmContext, this.propertyMgr, loggingLevel), this.propertyMgr, this.qlmContext.HttpContext, fromAddress, fromName, email, String.Empty, String.Empty, emailSubject, emailAuthenticationSource, null);
                if ((returnValue.result == false))
                {
                    this.LogEvent("QlmEmailTemplatesMgr.EmailAuthorizationCode", 261, QlmApp.EventType.Error, "Sending Email,", this.GetUser(this.qlmContext.HttpContext), returnValue.errorMessage);
                }
            }
            catch (Exception exception)
            {
                this.LogEvent("QlmEmailTemplatesMgr.EmailAuthorizationCode", 260, QlmApp.EventType.Error, "Sending Email,", this.GetUser(this.qlmContext.HttpContext), ErrorMgr.GetExceptionDetails(exception));
            }
            return returnValue;
        }

        /// <summary>
        /// Sends an email built from a template to the address on the license row that preparation
        /// finds, copying cc and bcc. When emailTemplate is null or empty, the first action with a
        /// non-empty template name supplies it. There is no catch here, so exceptions not handled
        /// inside the helpers reach the caller; a failed send is logged and returned in the result.
        /// </summary>
        public IsUtils.SoSendMailResult EmailOrderInformation(HttpContext context, List<Brilanor.WebHookAction> actions, string emailTemplate, string cc, string bcc, int loggingLevel)
        {
            string emailSubject = default, templateSource = default, contentTemplate = default, emailBody = default;
            EventLogServiceLib.LicenseInfoDs.qryLicenseInfoRow licenseInfoRow = default;
            string emailNotificationSource = default, fromName = default, emailTo = default;
            bool htmlFormat;
            string fromAddress;
            IsUtils.SoSendMailResult returnValue = new IsUtils.SoSendMailResult();
            this.loggingLevel = loggingLevel;
            // Example: with actions whose template names are empty, Renewal and Receipt in that
            // order, the loop picks Renewal and stops.
            if ((String.IsNullOrEmpty(emailTemplate)))
            {
                if ((actions != null))
                {
                    foreach (Brilanor.WebHookAction webhookAction in actions)
                    {
                        if ((String.IsNullOrEmpty(webhookAction.emailTemplate) == false))
                        {
                            emailTemplate = webhookAction.emailTemplate;
                            break;
                        }
                    }
                }
            }
            // Used only in the log line below; LoadTemplate sets the value actually passed on.
            htmlFormat = true;
            this.LogEvent("QlmEmailTemplatesMgr.EmailOrderInformation", 10, QlmApp.EventType.Information, "Order Information", this.GetUser(context), String.Format(ResourceStrings.GetMessage(54725), emailTemplate, htmlFormat.ToString()));
            templateSource = this.LoadTemplate(context, emailTemplate, out htmlFormat, out emailSubject);
            contentTemplate = string.Empty;
            emailBody = this.ExtractSubject(context, templateSource, out contentTemplate);
            emailNotificationSource = this.PrepareEmailFromTemplate(context, emailBody, contentTemplate, actions, htmlFormat, out licenseInfoRow);
            if ((licenseInfoRow != null))
            {
                emailSubject = this.ReplaceLicenseInfoPlaceholders(context, licenseInfoRow, licenseInfoRow.Table.Columns, emailSubject);
            }
            fromAddress = this.propertyMgr.GetProperty(context, ResourceStrings.GetMessage(54768), ResourceStrings.GetMessage(54773), String.Empty);
            fromName = this.propertyMgr.GetProperty(context, ResourceStrings.GetMessage(54768), ResourceStrings.GetMessage(54924), fromAddress);
            emailTo = String.Empty;
            // Without a license row, emailTo stays empty, a warning is logged, and the send is
            // still attempted with no recipient.
            if ((licenseInfoRow != null))
            {
                emailTo = licenseInfoRow.Email;
                this.LogEvent("QlmEmailTemplatesMgr.EmailOrderInformation", 12, QlmApp.EventType.Information, "Order Information", this.GetUser(context), (ResourceStrings.GetMessage(54953) + emailTo));
            }
            else
            {
                this.LogEvent("QlmEmailTemplatesMgr.EmailOrderInformation", 13, QlmApp.EventType.Warning, "Order Information", this.GetUser(context), ResourceStrings.GetMessage(54093));
            }
            returnValue = SendEmailUtils.SendEmail(SendEmailUtils.CreateEmailProvider(this.qlmContext, this.propertyMgr, loggingLevel), this.propertyMgr, context, fromAddress, fromName, emailTo, cc, bcc, emailSubject, emailNotificationSource, null);
            if ((returnValue.result == false))
            {
                this.LogEvent("QlmEmailTemplatesMgr.EmailOrderInformation", 295, QlmApp.EventType.Error, "Order Information", this.GetUser(context), returnValue.errorMessage);
            }
            return returnValue;
        }

        /// <summary>
        /// Returns and replaces the list object itself, so a caller's changes are seen by this
        /// instance. A later LoadEmailTemplates clears and refills whatever list was last assigned.
        /// </summary>
        public List<QlmEmailTemplate> EmailTemplates
        {
            get
            {
                return this.templates;
            }
            set
            {
                this.templates = value;
            }
        }

        /// <summary>
        /// Reads and writes the connection string on the held context; without a context the getter
        /// returns an empty string and the setter does nothing. LogEvent uses this property, while
        /// the other database methods read the context directly.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                if ((this.qlmContext != null))
                {
                    if ((String.IsNullOrEmpty(this.qlmContext.ConnectionString) == false))
                    {
                        return this.qlmContext.ConnectionString;
                    }
                }
                return string.Empty;
            }
            set
            {
                if ((this.qlmContext != null))
                {
                    this.qlmContext.ConnectionString = value;
                }
            }
        }

        /// <summary>
        /// Reads the subject and stored last-modified date from a template in a stream. The subject
        /// node is found with the XPath from resource string 56451, and the date is searched among
        /// its parent's children. Without a subject node, the outputs keep their defaults, an empty
        /// subject and MinValue, and true is returned. A parse failure is logged and gives false
        /// without an error message.
        /// </summary>
        public static bool LoadMetaData(Stream stream, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            bool returnValue = true;
            subject = string.Empty;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;
            try
            {
                HtmlDocument doc = new HtmlDocument();
                doc.Load(stream);
                HtmlNode subjectNode = doc.DocumentNode.SelectSingleNode(ResourceStrings.GetMessage(56451));
                if ((subjectNode != null))
                {
                    subject = subjectNode.InnerText;
                    returnValue = QlmEmailTemplatesMgr.GetLastModified(subjectNode.ParentNode, out modifiedDate, out errorMessage);
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "LoadMetaData(Stream)", 60, "Could not parse email template.");
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Byte-array form used by both unpack methods, differing from the stream form in three
        /// ways. modifiedDate starts as today's date and stays there when no subject node exists. A
        /// subject equal to undefined becomes empty. An exception fills errorMessage. When a
        /// subject node exists, GetLastModified resets the date to MinValue first, so a template
        /// with a subject but no date yields MinValue.
        /// </summary>
        public static bool LoadMetaData(byte[] htmlContent, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            bool returnValue = true;
            errorMessage = string.Empty;
            subject = string.Empty;
            modifiedDate = DateTime.Today;
            try
            {
                HtmlDocument doc = new HtmlDocument();
                MemoryStream stream = new MemoryStream(htmlContent);
                doc.Load(stream);
                HtmlNode subjectNode = doc.DocumentNode.SelectSingleNode(ResourceStrings.GetMessage(56734));
                if ((subjectNode != null))
                {
                    subject = subjectNode.InnerText;
                    if (String.Equals(subject, "undefined"))
                    {
                        subject = string.Empty;
                    }
                    returnValue = QlmEmailTemplatesMgr.GetLastModified(subjectNode.ParentNode, out modifiedDate, out errorMessage);
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "LoadMetaData(byte[])", 255, "Unable to load Email template.");
                returnValue = false;
                errorMessage = ("Unable to load Email template:" + ErrorMgr.GetExceptionDetails(exception));
            }
            return returnValue;
        }

        /// <summary>
        /// Reads the subject and date from a template file on disk, locating the subject with the
        /// XPath from resource string 57117. An empty or undefined subject is replaced by the
        /// file's base name, so templates/Welcome.html with no subject gives Welcome. If loading
        /// throws, errorMessage is set, false is returned, and the base-name fallback is not
        /// reached.
        /// </summary>
        public static bool LoadSubject(string filename, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            bool returnValue = true;
            subject = string.Empty;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;
            try
            {
                HtmlDocument doc = new HtmlDocument();
                doc.Load(filename);
                HtmlNode subjectNode = doc.DocumentNode.SelectSingleNode(ResourceStrings.GetMessage(57117));
                if ((subjectNode != null))
                {
                    subject = subjectNode.InnerText;
                    // The return value reflects only the date lookup; a missing subject node is
                    // not treated as an error.
                    returnValue = QlmEmailTemplatesMgr.GetLastModified(subjectNode.ParentNode, out modifiedDate, out errorMessage);
                }
                if (((String.IsNullOrEmpty(subject) == true)
                            || (String.Equals(subject, "undefined") == true)))
                {
                    subject = Path.GetFileNameWithoutExtension(filename);
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.LoadSubject", 70, "Could not parse email template.");
                errorMessage = ("Could not parse doc." + ErrorMgr.GetExceptionDetails(exception));
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Any exception from building the FileInfo, such as one caused by an invalid path, is
        /// logged and reported as not read-only.
        /// </summary>
        public static bool IsReadOnly(string filename)
        {
            bool returnValue = false;
            try
            {
                return QlmEmailTemplatesMgr.IsReadOnly(new FileInfo(filename));
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.IsReadOnly", 265, "Could not determine read only");
            }
            return returnValue;
        }

        /// <summary>
        /// Decides whether a template counts as read-only: true when the file system marks it so,
        /// otherwise the flag stored in the template itself. A null FileInfo gives false.
        /// </summary>
        public static bool IsReadOnly(System.IO.FileInfo fileInfo)
        {
            bool returnValue = false;
            HtmlNodeCollection nodesWithAttribute;
            try
            {
                if ((fileInfo == null))
                {
                    return false;
                }
                if ((fileInfo.IsReadOnly))
                {
                    return true;
                }
                HtmlDocument doc = new HtmlDocument();
                doc.Load(fileInfo.FullName);
                // The XPath style, relative to the document node, matches only style elements at
                // the top level of the document, not ones nested inside html, head or body.
                nodesWithAttribute = doc.DocumentNode.SelectNodes("style");
                if ((nodesWithAttribute == null))
                {
                    return false;
                }
                foreach (HtmlNode node in nodesWithAttribute)
                {
                    if ((node != null))
                    {
                        HtmlAttribute attribute = node.Attributes["id"];
                        if ((attribute != null))
                        {
                            // Only the first style element whose id equals resource string 49747
                            // is examined. Its file attribute, or class when file is absent, is
                            // parsed as a boolean. A value of True gives true; yes, or a missing
                            // attribute, gives false.
                            if ((String.Equals(attribute.Value, ResourceStrings.GetMessage(49747))))
                            {
                                HtmlAttribute styleAttribute = node.Attributes["file"];
                                if ((styleAttribute == null))
                                {
                                    styleAttribute = node.Attributes["class"];
                                }
                                if ((styleAttribute == null))
                                {
                                    break;
                                }
                                bool.TryParse(styleAttribute.Value, out returnValue);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.IsReadOnly", 266, "Could not determine read only.");
            }
            return returnValue;
        }

        /// <summary>
        /// Splits an email body into header, content and footer using markers from resource
        /// strings. When neither of the two placeholder markers is present, it falls back to a pair
        /// of begin and end markers; when the begin marker is also absent, the whole body becomes
        /// content. Nothing here catches exceptions, so if the placeholder branch finds a marker
        /// missing, Substring throws to the caller, and a null body throws at the first IndexOf.
        /// </summary>
        public static void DeconstructEmail(string body, out string header, out string content, out string footer)
        {
            string placeholder = default;
            int startIndex = default, endIndex = default, contentStart = default, contentEnd = default, footerStart = default;
            header = string.Empty;
            content = string.Empty;
            footer = string.Empty;
            placeholder = ResourceStrings.GetMessage(51507);
            startIndex = body.IndexOf(placeholder);
            if ((startIndex == -1))
            {
                placeholder = ResourceStrings.GetMessage(51576);
                startIndex = body.IndexOf(placeholder);
            }
            if ((startIndex == -1))
            {
                // Example: in a body of length 100 with a begin marker of length 5 at index 10 and
                // an end marker of length 6 at index 80, header is indices 0 to 9, content is
                // Substring(15, 65), covering 15 to 79, and footer starts at 86. Without an end
                // marker, the end is taken as the body length minus the end marker's length, so
                // the footer comes out empty.
                int begin = body.IndexOf(ResourceStrings.GetMessage(51592));
                endIndex = body.IndexOf(ResourceStrings.GetMessage(51600));
                if ((endIndex == -1))
                {
                    endIndex = (body.Length - ResourceStrings.GetMessage(51600).Length);
                }
                if ((begin != -1))
                {
                    header = body.Substring(0, begin);
                    content = body.Substring((begin + ResourceStrings.GetMessage(51592).Length), (endIndex - begin - ResourceStrings.GetMessage(51592).Length));
                    footer = body.Substring((endIndex + ResourceStrings.GetMessage(51600).Length));
                    return;
                }
                content = body;
                return;
            }
            // Every occurrence of the placeholder is removed, and the start is moved back by the
            // placeholder's length, clamped at zero, so the search begins at or before that point
            // in the shortened text.
            body = body.Replace(placeholder, "");
            startIndex = Math.Max(0, startIndex - placeholder.Length);
            contentStart = body.IndexOf(ResourceStrings.GetMessage(51668), startIndex);
            // The first match of marker 51668 at or after the start is passed over by searching
            // again from four characters past it; the second match is where content begins, and
            // header is everything before it.
            contentStart = body.IndexOf(ResourceStrings.GetMessage(51668), (contentStart + 4));
            header = body.Substring(0, contentStart);
            contentEnd = body.IndexOf(ResourceStrings.GetMessage(51648), contentStart);
            // Content runs from that start to five characters past the beginning of the next
            // marker from resource string 51648, and footer runs from the next marker 51675 after
            // that to the end.
            content = body.Substring(contentStart, (contentEnd - contentStart + 5));
            footerStart = body.IndexOf(ResourceStrings.GetMessage(51675), contentEnd);
            footer = body.Substring(footerStart);
        }

        /// <summary>
        /// Among the nodes selected under node by the XPath from resource string 51810, it looks
        /// for the first one with Id LastModified or clsLastModified that has a File or, failing
        /// that, a Class attribute. That value is parsed exactly, using the format from resource
        /// string 64140 and the invariant culture. Nodes with a matching Id but neither attribute
        /// are passed over, and if the selected nodes hold no match, lastModified stays MinValue
        /// with true. Any exception, including a value in another format, is logged and gives false
        /// with errorMessage set.
        /// </summary>
        private static bool GetLastModified(HtmlNode node, out DateTime lastModified, out string errorMessage)
        {
            bool returnValue = true;
            lastModified = DateTime.MinValue;
            errorMessage = string.Empty;
            try
            {
                foreach (HtmlNode htmlNode in node.SelectNodes(ResourceStrings.GetMessage(51810)))
                {
                    HtmlAttribute attribute = htmlNode.Attributes["Id"];
                    if ((attribute != null))
                    {
                        if ((String.Equals(attribute.Value, "LastModified") == false))
                        {
                            if ((String.Equals(attribute.Value, "clsLastModified") == false))
                            {
                                continue;
                            }
                        }
                        attribute = htmlNode.Attributes["File"];
                        if ((attribute == null))
                        {
                            attribute = htmlNode.Attributes["Class"];
                        }
                        if ((attribute != null))
                        {
                            lastModified = DateTime.ParseExact(attribute.Value, ResourceStrings.GetMessage(64140), CultureInfo.InvariantCulture);
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.GetLastModified", 240, "Could not determine last Modified");
                errorMessage = ("Could not determine last Modified" + ErrorMgr.GetExceptionDetails(exception));
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Writes a subject into a template file, records a last-modified date next to it, and
        /// saves the file in place. A date of MinValue is replaced by the current UTC time. Errors
        /// are logged, not thrown; when the subject node from resource string 60052 is missing, the
        /// parent lookup below throws into the catch and the file is not saved.
        /// </summary>
        public static void SaveSubject(string filename, string content, DateTime modifiedDate)
        {
            try
            {
                HtmlDocument doc = new HtmlDocument();
                doc.Load(filename);
                HtmlNode subjectNode = doc.DocumentNode.SelectSingleNode(ResourceStrings.GetMessage(60052));
                if ((subjectNode != null))
                {
                    subjectNode.InnerHtml = content;
                }
                if ((modifiedDate == DateTime.MinValue))
                {
                    modifiedDate = DateTime.UtcNow;
                }
                // Earlier date nodes with either Id are removed first, so the template keeps a
                // single date node, and GetLastModified, which stops at the first match, reads the
                // new one.
                HtmlNodeCollection oldNodes = subjectNode.ParentNode.SelectNodes(ResourceStrings.GetMessage(51810));
                if ((oldNodes != null))
                {
                    foreach (HtmlNode oldNode in oldNodes)
                    {
                        HtmlAttribute oldId = oldNode.Attributes["Id"];
                        if ((oldId != null) && (String.Equals(oldId.Value, "LastModified") || String.Equals(oldId.Value, "clsLastModified")))
                        {
                            oldNode.Remove();
                        }
                    }
                }
                HtmlNode lastModifiedNode = doc.CreateElement(ResourceStrings.GetMessage(38011));
                lastModifiedNode.Attributes.Add("Id", "LastModified");
                lastModifiedNode.Attributes.Add("Value", "Last Modified");
                // The date is written in the round-trip O format, while GetLastModified parses
                // with the format from resource string 64140; the saved date is read back only
                // when the two agree.
                lastModifiedNode.Attributes.Add("File", modifiedDate.ToString("O", CultureInfo.InvariantCulture));
                subjectNode.ParentNode.AppendChild(lastModifiedNode);
                doc.Save(filename);
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.SaveSubject", 230, "Failed to save doc.");
            }
        }

        /// <summary>
        /// Resolves the calling user for log entries, then looks the template up by name.
        /// </summary>
        private string LoadTemplateFromDatabase(HttpContext context, string templateName, out string subject)
        {
            string callingUser = this.GetUser(context);
            return this.LoadTemplateFromDatabase(callingUser, templateName, out subject);
        }

        /// <summary>
        /// Returns the Template text of the first row GetDataByTemplateType gives for templateName.
        /// It returns an empty string when there is no row, when the template is empty, or on
        /// error. The subject is filled only when the text is non-empty. Unlike the other database
        /// methods, it reads qlmContext without a null check, so a missing context ends in the
        /// catch with an empty result.
        /// </summary>
        private string LoadTemplateFromDatabase(string callingUser, string templateName, out string subject)
        {
            EventLogServiceLib.EmailTemplatesDs.EmailTemplatesRow row = default;
            string returnValue = string.Empty;
            subject = string.Empty;
            try
            {
                EventLogServiceLib.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter adapter = new EventLogServiceLib.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                if ((String.IsNullOrEmpty(this.qlmContext.ConnectionString) == false))
                {
                    adapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
                EventLogServiceLib.EmailTemplatesDs.EmailTemplatesDataTable dataTable = adapter.GetDataByTemplateType(templateName);
                if (((dataTable != null)
                            && (dataTable.Rows.Count > 0)))
                {
                    row = ((EventLogServiceLib.EmailTemplatesDs.EmailTemplatesRow)(dataTable.Rows[0]));
                    returnValue = row.Template;
                    if ((String.IsNullOrEmpty(returnValue) == false))
                    {
                        subject = row.Subject;
                        this.LogEvent("QlmEmailTemplatesMgr.LoadTemplate", 15, QlmApp.EventType.Verbose, "Loading template", callingUser, String.Format("Email template '{0}' loaded.", templateName));
                    }
                    else
                    {
                        this.LogEvent("QlmEmailTemplatesMgr.LoadTemplate", 20, QlmApp.EventType.Error, "Loading template", callingUser, String.Format("Email template '{0}' could not be loaded.", templateName));
                    }
                }
                else
                {
                    this.LogEvent("QlmEmailTemplatesMgr.LoadTemplate", 25, QlmApp.EventType.Verbose, "Loading template", callingUser, String.Format("Email template '{0}' was not found.", templateName));
                }
            }
            catch (Exception exception)
            {
                this.LogEvent("QlmEmailTemplatesMgr.LoadTemplate", 30, QlmApp.EventType.Verbose, "Loading template", callingUser, String.Format("Error in LoadTemplate '{0}': {1}'.", templateName, ErrorMgr.GetExceptionDetails(exception)));
            }
            return returnValue;
        }

        /// <summary>
        /// Resolves the calling user from the request for logging, then delegates to the name-based
        /// overload.
        /// </summary>
        public string LoadTemplate(HttpContext context, string emailTemplate, out bool htmlFormat, out string emailSubject)
        {
            string callingUser = this.GetUser(context);
            return this.LoadTemplate(callingUser, emailTemplate, out htmlFormat, out emailSubject);
        }

        /// <summary>
        /// Finds a template in the database by name, using up to two lookups. A name whose
        /// extension differs, in any case, from the one in resource string 40833 is first tried
        /// with that extension appended, and htmlFormat becomes true if text is found. A name that
        /// already carries the extension sets htmlFormat to true without that first lookup. If text
        /// is still empty, the name is tried as given, which leaves htmlFormat unchanged. An empty
        /// final result is logged as an error and returned.
        /// </summary>
        public string LoadTemplate(string callingUser, string emailTemplate, out bool htmlFormat, out string emailSubject)
        {
            string templateName = default;
            string emailAuthenticationSource = String.Empty;
            htmlFormat = false;
            emailSubject = string.Empty;
            try
            {
                if ((String.Compare(Path.GetExtension(emailTemplate), ResourceStrings.GetMessage(40833), true) != 0))
                {
                    templateName = (emailTemplate + ResourceStrings.GetMessage(40833));
                    emailAuthenticationSource = this.LoadTemplateFromDatabase(callingUser, templateName, out emailSubject);
                    if ((String.IsNullOrEmpty(emailAuthenticationSource) == false))
                    {
                        htmlFormat = true;
                    }
                }
                else
                {
                    htmlFormat = true;
                }
                if ((String.IsNullOrEmpty(emailAuthenticationSource)))
                {
                    emailAuthenticationSource = this.LoadTemplateFromDatabase(callingUser, emailTemplate, out emailSubject);
                }
                else
                {
                    // On a first-lookup success, the whole template text is written to the log at
                    // Verbose level.
                    this.LogEvent("QlmEmailTemplatesMgr.LoadTemplate", 35, QlmApp.EventType.Verbose, "Loading template", callingUser, emailAuthenticationSource);
                }
            }
            catch (Exception exception)
            {
                this.LogEvent("QlmEmailTemplatesMgr.LoadTemplate", 45, QlmApp.EventType.Error, "Loading template", callingUser, ErrorMgr.GetExceptionDetails(exception));
            }
            if ((String.IsNullOrEmpty(emailAuthenticationSource)))
            {
                this.LogEvent("QlmEmailTemplatesMgr.LoadTemplate", 195, QlmApp.EventType.Error, "Loading template", callingUser, ("Failed to process email template: " + emailTemplate));
            }
            return emailAuthenticationSource;
        }

        /// <summary>
        /// Splits template text on the marker from resource string 39579. The text between its
        /// first two occurrences comes back through subject, and the body is returned with that
        /// span and both markers replaced by a single marker: for A[M]X[M]B the outputs are X and
        /// A[M]B. With no marker, or only one, the body is returned whole and subject stays empty.
        /// </summary>
        private string ExtractSubject(HttpContext context, string templateSource, out string subject)
        {
            int begin = default, end = default;
            subject = string.Empty;
            string returnValue = string.Empty;
            try
            {
                System.IO.StringReader reader = new System.IO.StringReader(templateSource);
                try
                {
                    string body = reader.ReadToEnd();
                    string placeholder = ResourceStrings.GetMessage(39579);
                    begin = body.IndexOf(placeholder, 0);
                    end = -1;
                    if ((begin == -1))
                    {
                        returnValue = body;
                        this.LogEvent("QlmEmailTemplatesMgr.ExtractSubject", 65, QlmApp.EventType.Information, "Extracting subject from content", this.GetUser(context), ResourceStrings.GetMessage(39797));
                    }
                    else
                    {
                        this.LogEvent("QlmEmailTemplatesMgr.ExtractSubject", 50, QlmApp.EventType.Verbose, "Extracting subject from content", this.GetUser(context), ResourceStrings.GetMessage(39466));
                        end = body.IndexOf(placeholder, (begin + placeholder.Length));
                        if ((end == -1))
                        {
                            returnValue = body;
                            this.LogEvent("QlmEmailTemplatesMgr.ExtractSubject", 60, QlmApp.EventType.Warning, "Extracting subject from content", this.GetUser(context), ResourceStrings.GetMessage(39730));
                        }
                        else
                        {
                            this.LogEvent("QlmEmailTemplatesMgr.ExtractSubject", 55, QlmApp.EventType.Verbose, "Extracting subject from content", this.GetUser(context), ResourceStrings.GetMessage(39700));
                            subject = body.Substring((begin + placeholder.Length), (end - begin - placeholder.Length));
                            returnValue = String.Concat(body.Substring(0, begin), placeholder, body.Substring((end + placeholder.Length)));
                        }
                    }
                }
                finally
                {
                    if ((reader != null))
                        reader.Dispose();
                }
            }
            catch (Exception exception)
            {
                this.LogEvent("QlmEmailTemplatesMgr.ExtractSubject", 70, QlmApp.EventType.Error, "Extracting subject from content", this.GetUser(context), ErrorMgr.GetExceptionDetails(exception));
            }
            this.LogEvent("QlmEmailTemplatesMgr.ExtractSubject", 75, QlmApp.EventType.Verbose, "Extracting subject from content", this.GetUser(context), ("Subject: " + subject));
            return returnValue;
        }

        /// <summary>
        /// Writes one row to the event log table when the event type passes the loggingLevel mask,
        /// meaning every bit set in the type value must also be set in the level. With the default
        /// level 3, type values 1, 2 and 3 pass, 4 does not, and 0 always passes. Every failure,
        /// including a database error, is swallowed so logging cannot interrupt the caller.
        /// </summary>
        private void LogEvent(string source, int eventId, QlmApp.EventType eventType, string title, string user, string message)
        {
            EventLogServiceLib.EventLogDsTableAdapters.EventLogTableAdapter eventLogAdapter = default;
            try
            {
                int eventFilter = (int)eventType;
                if ((this.loggingLevel & eventFilter) == eventFilter)
                {
                    eventLogAdapter = new EventLogServiceLib.EventLogDsTableAdapters.EventLogTableAdapter();
                    if ((String.IsNullOrEmpty(this.ConnectionString) == false))
                    {
                        eventLogAdapter.Connection.ConnectionString = this.ConnectionString;
                    }
                    // The timestamp is UTC, the event type is stored as a short, and the message
                    // passes through EmailSanitizer first.
                    eventLogAdapter.InsertRow(source, eventId, ((short)(eventType)), DateTime.UtcNow, title, user, EmailSanitizer.Sanitize(message));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the authenticated user name or, when that is empty, the remote IP address from
        /// the connection feature. Without a context the result is empty, and with no connection
        /// feature it is null. A missing address or any other exception leaves the empty or null
        /// name already read.
        /// </summary>
        private string GetUser(HttpContext context)
        {
            string returnValue = string.Empty;
            try
            {
                if ((context != null))
                {
                    returnValue = context.User.Identity.Name;
                    if ((String.IsNullOrEmpty(returnValue)))
                    {
                        try
                        {
                            IHttpConnectionFeature connectionFeature = context.Features.Get<IHttpConnectionFeature>();
                            returnValue = ((connectionFeature == null) ? null : connectionFeature.RemoteIpAddress.ToString());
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
            return returnValue;
        }

        /// <summary>
        /// Builds the content through BuildEmailContent from the content template and actions, and
        /// inserts it into the body wherever ***qlm_content_start*** appears, in any case. It then
        /// fills license placeholders when a license row came back. On an exception, the text as
        /// far as it got is returned, and licenseInfoRow stays null unless BuildEmailContent had
        /// already set it.
        /// </summary>
        private string PrepareEmailFromTemplate(HttpContext context, string emailBody, string contentTemplate, List<Brilanor.WebHookAction> actions, bool htmlFormat, out EventLogServiceLib.LicenseInfoDs.qryLicenseInfoRow licenseInfoRow)
        {
            string emailTemplateSource = default;
            licenseInfoRow = null;
            string returnValue = emailBody;
            string callingUser = this.GetUser(context);
            try
            {
                this.LogEvent("QlmEmailTemplatesMgr.PrepareEmailFromTemplate", 200, QlmApp.EventType.Information, "Preparing email from template", callingUser, "Starting");
                emailTemplateSource = this.BuildEmailContent(context, contentTemplate, actions, htmlFormat, out licenseInfoRow);
                returnValue = this.ReplaceString(returnValue, "***qlm_content_start***", emailTemplateSource, StringComparison.CurrentCultureIgnoreCase);
                if ((licenseInfoRow != null))
                {
                    returnValue = this.ReplaceLicenseInfoPlaceholders(context, licenseInfoRow, licenseInfoRow.Table.Columns, returnValue);
                }
            }
            catch (Exception exception)
            {
                this.LogEvent("QlmEmailTemplatesMgr.PrepareEmailFromTemplate", 80, QlmApp.EventType.Error, "Preparing email from template", callingUser, ErrorMgr.GetExceptionDetails(exception));
            }
            return returnValue;
        }

        /// <summary>
        /// Sends one message over SMTP, with the server, user and further settings read from the
        /// property section named by resource string 43024. An empty from is replaced by the
        /// configured default sender before sending. A failed send is logged and returns false,
        /// while an exception is logged and rethrown.
        /// </summary>
        private bool SendEmail(HttpContext context, string from, string fromName, string to, string subject, string body, bool htmlFormat)
        {
            bool returnValue = false;
            string mailMessage = default, errorMessage = default;
            try
            {
                string smtpServer = this.propertyMgr.GetProperty(context, ResourceStrings.GetMessage(43024), ResourceStrings.GetMessage(43071), string.Empty);
                string smtpUser = this.propertyMgr.GetProperty(context, ResourceStrings.GetMessage(43024), ResourceStrings.GetMessage(43076), string.Empty);
                IsUtils.SmtpMailer smtp = new IsUtils.SmtpMailer(fromName, from, smtpServer, this.propertyMgr.GetProperty(context, ResourceStrings.GetMessage(43024), ResourceStrings.GetMessage(87220), 0), this.propertyMgr.GetProperty(context, ResourceStrings.GetMessage(43024), ResourceStrings.GetMessage(87273), false), smtpUser, this.propertyMgr.GetProperty(context, ResourceStrings.GetMessage(43024), ResourceStrings.GetMessage(87271), string.Empty), true);
                // The format takes six arguments in this order: recipient, sender, server, user,
                // the html flag and the body.
                string eventMessage = "Sending email from server '{2}' to '{0}' {1} {3} {4},Timeout {5}";
                string logMessage = String.Format(eventMessage, to, from, smtpServer, smtpUser, htmlFormat.ToString(), body);
                this.LogEvent("QlmEmailTemplatesMgr.SendEmail", 100, QlmApp.EventType.Information, "Sending email", this.GetUser(context), logMessage);
                if ((String.IsNullOrEmpty(from)))
                {
                    from = this.propertyMgr.GetProperty(context, ResourceStrings.GetMessage(43024), ResourceStrings.GetMessage(87443), string.Empty);
                }
                returnValue = smtp.SendMail(from, fromName, to, string.Empty, string.Empty, subject, body, htmlFormat, null, out mailMessage, out errorMessage);
                if ((returnValue == false))
                {
                    this.LogEvent("QlmEmailTemplatesMgr.SendEmail", 220, QlmApp.EventType.Error, "Sending email", this.GetUser(context), errorMessage);
                }
            }
            catch (Exception exception)
            {
                this.LogEvent("QlmEmailTemplatesMgr.SendEmail", 105, QlmApp.EventType.Error, "Sending email", this.GetUser(context), ErrorMgr.GetExceptionDetails(exception));
                throw exception;
            }
            return returnValue;
        }

        /// <summary>
        /// Reads a file as UTF-16 text in 1000-byte chunks, decoding and appending each chunk; 1000
        /// is even, so a full chunk holds whole two-byte code units. A missing file is logged and
        /// gives an empty string, as does a read error.
        /// </summary>
        private string ReadFile(HttpContext context, string filename)
        {
            byte[] bytes = default;
            int count = default;
            string returnValue = String.Empty;
            try
            {
                if ((File.Exists(filename)))
                {
                    using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        bytes = new byte[1000];
                        count = 0;
                        while ((count = stream.Read(bytes, 0, 1000)) != 0)
                        {
                            returnValue += System.Text.Encoding.Unicode.GetString(bytes, 0, count);
                        }
                    }
                }
                else
                {
                    this.LogEvent("QlmEmailTemplatesMgr.ReadFile", 110, QlmApp.EventType.Error, "Reading file", this.GetUser(context), ("Empty filename. "
                                    + ("Cannot load file '"
                                        + (filename + "' to email."))));
                }
            }
            catch (Exception exception)
            {
                this.LogEvent("QlmEmailTemplatesMgr.ReadFile", 115, QlmApp.EventType.Error, "Reading file", this.GetUser(context), ErrorMgr.GetExceptionDetails(exception));
            }
            return returnValue;
        }

        /// <summary>
        /// Replaces every non-overlapping occurrence of oldValue with newValue under the given
        /// comparison, scanning left to right and resuming after each match, so inserted text is
        /// never searched again. Example: with s aXbxc, oldValue x, newValue - and
        /// OrdinalIgnoreCase, matches at 1 and 3 give a-b-c. A null s gives null, an empty oldValue
        /// returns s unchanged, and a null newValue removes the matches. An exception is logged and
        /// s is returned unchanged.
        /// </summary>
        public string ReplaceString(string s, string oldValue, string newValue, System.StringComparison comparisonType)
        {
            int position0 = default, position1 = default;
            System.Text.StringBuilder sb = default;
            try
            {
                if (s == null)
                {
                    return null;
                }
                if ((String.IsNullOrEmpty(oldValue)))
                {
                    return s;
                }
                int length = oldValue.Length;
                position0 = 0;
                position1 = 0;
                sb = new System.Text.StringBuilder();
                position1 = s.IndexOf(oldValue, comparisonType);
                for (; (position1 >= 0)
                            ; position1 = s.IndexOf(oldValue, position0, comparisonType))
                {
                    // Copies the text between the previous match's end and this match, then the
                    // replacement; position0 then points just past the match.
                    sb.Append(s, position0, (position1 - position0));
                    sb.Append(newValue);
                    position0 = (position1 + length);
                }
                sb.Append(s, position0, (s.Length - position0));
            }
            catch (Exception exception)
            {
                this.LogEvent("QlmEmailTemplatesMgr.ReplaceString", 120, QlmApp.EventType.Information, string.Empty, string.Empty, ErrorMgr.GetExceptionDetails(exception));
                return s;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes content into folder under the given name with its extension changed to .html,
        /// replacing any such file; errors are only logged.
        /// </summary>
        private void LogContent(string folder, string filename, string content)
        {
            try
            {
                filename = System.IO.Path.Combine(folder, (System.IO.Path.GetFileNameWithoutExtension(filename) + ".html"));
                using (System.IO.StreamWriter writer = System.IO.File.CreateText(filename))
                {
                    writer.Write(content);
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.LogContent", 245, "Could not log email content.");
            }
        }

        /// <summary>
        /// Reads the .html file with the same directory and base name as filename; a missing file
        /// or an error gives an empty string.
        /// </summary>
        private static string LoadContentFile(string filename)
        {
            string returnValue = string.Empty;
            try
            {
                filename = Path.Combine(Path.GetDirectoryName(filename), (Path.GetFileNameWithoutExtension(filename) + ".html"));
                if ((File.Exists(filename)))
                {
                    using (System.IO.StreamReader reader = System.IO.File.OpenText(filename))
                    {
                        returnValue = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorMgr.LogError(exception, "QlmEmailTemplatesMgr.LoadContentFile", 90, "Could not load email content.");
            }
            return returnValue;
        }

        /// <summary>
        /// Copies source to target in 4096-byte blocks until Read returns 0; neither stream is
        /// closed or rewound.
        /// </summary>
        private static void CopyStream(Stream source, Stream target)
        {
            int count = default;
            byte[] buffer = new byte[4096];
            while (true)
            {
                count = source.Read(buffer, 0, 4096);
                if ((count > 0))
                {
                    target.Write(buffer, 0, count);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Copies the string's UTF-16 chars as raw memory, two bytes each, so ab gives four bytes.
        /// The byte order is the machine's own, which matches Encoding.Unicode on little-endian
        /// hardware.
        /// </summary>
        private static byte[] GetBytes(string value)
        {
            byte[] returnValue = new byte[(value.Length * 2)];
            System.Buffer.BlockCopy(value.ToCharArray(), 0, returnValue, 0, returnValue.Length);
            return returnValue;
        }

        /// <summary>
        /// Reverses GetBytes by copying bytes straight into chars. An even length is required: with
        /// an odd length, the char array holds only Length/2 chars, and BlockCopy throws.
        /// </summary>
        private static string GetString(byte[] bytes)
        {
            char[] chars = new char[(bytes.Length / 2)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
    }
}
