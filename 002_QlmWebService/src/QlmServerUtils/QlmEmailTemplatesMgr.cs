/*
 * Manages email templates kept as HTML. It moves them between a folder, the database and zip
 * packages built with System.IO.Packaging, reads the subject and a modified-date meta tag from
 * each template's head, and renders templates into mail. Rendering runs LoadTemplate, then
 * ParseTemplate, which cuts out the repeating section between a pair of %ItemTemplate% tags, then
 * ParseAndReplaceEmail. That method fills one copy of the section per license key through
 * ReplaceItemVariables and then fills the remaining %Column% placeholders from the first license
 * row; the subject gets the same row's values before QlmSendMailUtils sends the message. Shared
 * state is the context (connection string and HttpContext), a property manager for SMTP and
 * key-format settings, and a logging bit mask that the email methods overwrite and LogMessage
 * reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Text;
using System.Globalization;
using System.Data;
using HtmlAgilityPack;
using CalneLio;
using CalneLio.LicenseInfoDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.EmailTemplatesDsTableAdapters;
using QlmProduct = QlmServerUtils.QlmProduct;
using QlmServerHelper;
using Brilanor;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
namespace QlmServerUtils
{
    /// <summary> Provides methods for managing the email templates. </summary>
    public class QlmEmailTemplatesMgr
    {
        #region Constants
        /// <summary> File extension for the email templates.</summary>
        private const string FILE_EXTENSION = ".html";
        /// <summary> Caller name used for logging.</summary>
        private const string CALLER_NAME = "QlmEmailTemplatesMgr";
        /// <summary> Template tag used for detecting item templates.</summary>
        private const string ITEM_TEMPLATE_TAG = "%ItemTemplate%";
        /// <summary>
        /// Supplies the connection string given to each table adapter and the HttpContext used by
        /// EmailAuthorizationCode. Most members test it for null before reading the connection
        /// string, but GetEmailTemplateFromDB and EmailAuthorizationCode read it directly.
        /// </summary>
        private QlmServerHelper.QlmContext m_context;
        //Header tags
        private const string CONTENT_START = "***qlm_content_start***";
        /// <summary>
        /// DeconstructEmail splits a body on CONTENT_START and this end marker; neither marker
        /// appears in the header, content or footer it returns.
        /// </summary>
        private const string CONTENT_END = "***qlm_content_end***";
        private const string TABLE_TAG = "***qlm_table***";
        private const string TABLE_START_TAG = "***qlm_table_start***";
        /// <summary>
        /// Bit mask tested by LogMessage: an event is written only when every bit of its type value
        /// is also set here. EmailAuthorizationCode and EmailOrderInformation overwrite it with
        /// their loggingLevel argument, and that value stays in force for every later call on this
        /// instance.
        /// </summary>
        private int m_loggingLevel = 3;
        /// <summary>
        /// Filled by LoadEmailTemplates from a folder and exposed through EmailTemplates; the
        /// database and package methods neither read nor write this list.
        /// </summary>
        private List<QlmEmailTemplate> m_emailTemplates = new List<QlmEmailTemplate>();
        /// <summary>
        /// Format used for DateTime placeholders in ReplaceVariables. It is applied with the
        /// invariant culture to the date part only, so the time of day never appears in mail. The
        /// constructor replaces it only when given a non-empty format.
        /// </summary>
        private string m_emailDateFormat = "MMMM d, yyyy";
        /// <summary>
        /// Separator for the EnabledFeatures placeholder in ReplaceVariables. When it is non-empty,
        /// each ',' and ';' in the feature list is replaced by it; when it is empty, trailing
        /// separators and spaces are trimmed instead.
        /// </summary>
        private string m_emailNumberDec = "";
        /// <summary>
        /// Read for SMTP settings and license-key group sizes; the same instance is handed to
        /// QlmSendMailUtils whenever mail is sent.
        /// </summary>
        private QlmServerPropertyMgr m_propsMgr;
        #endregion

        #region Public methods and properties

        public QlmEmailTemplatesMgr(QlmContext qlmContext, string cek, string emailDateFormat)
        {
            // The property manager is built from the context and cek before the date format is
            // chosen. A null or empty emailDateFormat keeps the default month-name format.
            m_propsMgr = new QlmServerPropertyMgr(qlmContext, cek);
            m_context = qlmContext;

            if (String.IsNullOrEmpty(emailDateFormat) == false)
                m_emailDateFormat = emailDateFormat;
        }

        /// <summary> Loads the email templates from HTML files in the specified path.</summary>
        /// <param name="emailTemplatesFolder">The folder that holds the email templates to load.</param>
        public void LoadEmailTemplates(string emailTemplatesFolder)
        {
            QlmEmailTemplate emailTemplate;
            string subjectFile;

            // Cleared before the folder is checked, so a missing folder or an outer failure leaves
            // the list empty rather than holding templates from an earlier call.
            m_emailTemplates.Clear();

            try
            {
                if (Directory.Exists(emailTemplatesFolder))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(emailTemplatesFolder);
                    FileInfo[] files = dirInfo.GetFiles(QlmEmailTemplatesMgr.FILE_EXTENSION);
                    if (files != null)
                    {
                        foreach (FileInfo emailTemplateFile in files)
                        {
                            // A failure on one file is logged at this level and that file is left
                            // out; the loop goes on with the remaining files.
                            try
                            {
                                emailTemplate = new QlmEmailTemplate();
                                emailTemplate.FullPath = emailTemplateFile.FullName;
                                emailTemplate.Name = Path.GetFileNameWithoutExtension(emailTemplateFile.FullName);
                                // The subject comes from a .txt file with the same base name in
                                // the same folder. Its whole content, line breaks included,
                                // becomes the Subject, whereas LoadSubjectFromTitle reads only the
                                // first line of the same kind of file.
                                subjectFile = Path.Combine(emailTemplateFile.DirectoryName, emailTemplate.Name + ".txt");
                                if (File.Exists(subjectFile))
                                {
                                    using (StreamReader reader = File.OpenText(subjectFile))
                                    {
                                        emailTemplate.Subject = reader.ReadToEnd();
                                    }
                                }
                                using (StreamReader reader = File.OpenText(emailTemplateFile.FullName))
                                {
                                    // The body is the full HTML text, head included. Subject
                                    // metadata in the title is not separated out here.
                                    emailTemplate.Body = reader.ReadToEnd();
                                }

                                m_emailTemplates.Add(emailTemplate);
                            }
                            catch (Exception ex)
                            {
                                IsUtils.IsApp.WriteException(ex, CALLER_NAME, 10, "LoadEmailTemplates");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, CALLER_NAME, 5, "LoadEmailTemplates");
            }
        }


        /// <summary> Packages the email templates in a xml file.</summary>
        /// <param name="packagePath">The path to the package.</param>
        /// <param name="folder">The folder containing the templates to package.</param>
        /// <returns>true on success</returns>
        public bool PackageEmailTemplates(string packagePath, string folder)
        {
            bool result = false;
            try
            {
                //create the package
                using (System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(packagePath, FileMode.Create))
                {
                    // Only files with the .html extension are packaged; the subject .txt files
                    // that sit beside them are not included in the package.
                    string[] files = System.IO.Directory.GetFiles(folder, "*.html");
                    for (int ndx = 0; ndx < files.Length; ndx++)
                    {
                        string file = files[ndx];
                        try
                        {
                            // The file name is percent-escaped before it becomes a part URI, so
                            // names with spaces or reserved characters still form valid part
                            // names. Both unpack methods call Uri.UnescapeDataString to get the
                            // name back. Example: "Order Receipt.html" becomes the part
                            // "/Order%20Receipt.html" and unpacks to "Order Receipt.html" again.
                            Uri fileUri = PackUriHelper.CreatePartUri(new Uri(Uri.EscapeDataString(Path.GetFileName(file)), UriKind.Relative));
                            // Parts get an empty content type and maximum compression. The
                            // relationship created below ties each part to the package root under
                            // a single relationship type, which the unpack methods do not consult.
                            PackagePart part = package.CreatePart(fileUri, "", CompressionOption.Maximum);

                            //copy file to provider stream
                            using (FileStream content = new FileStream(file, FileMode.Open, FileAccess.Read))
                            {
                                // CopyStream reads the file from its start in 4096-byte blocks
                                // into the part stream.
                                CopyStream(content, part.GetStream());
                            }

                            package.CreateRelationship(part.Uri, TargetMode.Internal, "http://tempuri.org/EmailTemplates");
                        }
                        catch (Exception exc)
                        {
                            IsUtils.IsApp.WriteException(exc, "PackageEmailTemplates", 20, "QlmEmailTemplatesMgr");
                        }
                    }
                    // Set once the loop finishes, so the result is true even when single files
                    // failed and were logged; only a failure to create the package or list the
                    // folder gives false. FileMode.Create replaces any package already at
                    // packagePath.
                    result = true;
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "PackageEmailTemplates", 15, "QlmEmailTemplatesMgr");
            }
            return result;
        }

        /// <summary> Packages the email templates in a xml file.</summary>
        /// <param name="emailTemplates">[Output] The templates inside a package with format: zipped zipped encoded</param>
        /// <returns>true on success</returns>
        public bool PackageEmailTemplates(ref byte[] emailTemplates)
        {
            bool result = false;

            try
            {
                // The adapter keeps its own configured connection string unless the context
                // supplies a non-empty one.
                EmailTemplatesTableAdapter tableAdapter = new EmailTemplatesTableAdapter();
                if (m_context != null)
                    if (string.IsNullOrEmpty(m_context.ConnectionString) == false)
                        tableAdapter.Connection.ConnectionString = m_context.ConnectionString;

                // The package is built entirely in memory; nothing is written to disk by this
                // overload.
                MemoryStream pkgStream = new MemoryStream();

                //create the package
                using (System.IO.Packaging.Package package = Package.Open(pkgStream, FileMode.Create))
                {
                    EmailTemplatesDs.EmailTemplatesDataTable templates = tableAdapter.GetData();
                    // Each stored row becomes one part named after its TemplateName. A name that
                    // is already used makes CreatePart throw; the inner catch logs it and leaves
                    // that row out.
                    foreach (EmailTemplatesDs.EmailTemplatesRow dr in templates.Rows)
                    {
                        try
                        {
                            Uri fileUri = PackUriHelper.CreatePartUri(new Uri(Uri.EscapeDataString(dr.TemplateName), UriKind.Relative));
                            PackagePart part = package.CreatePart(fileUri, "", CompressionOption.Maximum);

                            //copy email template to provider stream
                            CopyStream(new MemoryStream(Encoding.UTF8.GetBytes(dr.EmailBody)), part.GetStream());

                            package.CreateRelationship(part.Uri, TargetMode.Internal, "http://tempuri.org/EmailTemplates");
                        }
                        catch (Exception exc)
                        {
                            IsUtils.IsApp.WriteException(exc, "PackageEmailTemplates", 30, "QlmEmailTemplatesMgr");
                        }
                    }
                    result = true;
                }
                // ToArray runs after the using block, once disposing the package has written the
                // zip directory into the stream; bytes taken inside the block would form an
                // incomplete archive. MemoryStream.ToArray still works after the stream is closed.
                // When an exception occurs before this line, the ref array stays as the caller
                // passed it.
                emailTemplates = pkgStream.ToArray();
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "PackageEmailTemplates", 25, "QlmEmailTemplatesMgr");
            }
            return result;
        }

        /// <summary>Gets the names of the existing email templates</summary>
        /// <param name="emailTemplates">[Output] Names of the existing email templates. Names are separated by commas.</param>
        /// <returns>True on success.</returns>
        public bool GetEmailTemplatesName(out string emailTemplates)
        {
            bool result = false;
            // Starts empty, so a database failure returns false with an empty string.
            emailTemplates = string.Empty;
            try
            {
                EmailTemplatesTableAdapter tableAdapter = new EmailTemplatesTableAdapter();

                if (m_context != null)
                    if (string.IsNullOrEmpty(m_context.ConnectionString) == false)
                        tableAdapter.Connection.ConnectionString = m_context.ConnectionString;

                // Names come from GetEmailTemplatesNames in row order; a trailing .html in any
                // letter case is removed and the names are joined with commas. Example: rows
                // "Welcome.html" and "Receipt.HTML" give "Welcome,Receipt".
                foreach (EmailTemplatesDs.EmailTemplatesRow dr in tableAdapter.GetEmailTemplatesNames().Rows)
                {
                    try
                    {
                        string name = dr.TemplateName;
                        if (name.EndsWith(FILE_EXTENSION, StringComparison.OrdinalIgnoreCase))
                            name = name.Substring(0, name.Length - FILE_EXTENSION.Length);

                        emailTemplates += (emailTemplates.Length == 0) ? name : "," + name;
                    }
                    catch (Exception ex)
                    {
                        IsUtils.IsApp.WriteException(ex, "GetEmailTemplatesName", 300, "QlmEmailTemplatesMgr");
                    }
                }
                // Set after the loop, so rows that failed individually do not make the call fail.
                result = true;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "GetEmailTemplatesName", 305, "QlmEmailTemplatesMgr");
            }

            return result;
        }

        /// <summary> Unpackages a ZIP file with stored templates.</summary>
        /// <param name="emailTemplates">Email templates in a byte[] (zipped zipped encoded)</param>
        /// <param name="targetFolder">The target folder.</param>
        /// <param name="serverOverwrite">true when name and date must exactly match client file to not be saved on the server. False when different dates will be saved on the server.</param>
        /// <returns></returns>
        public bool UnpackageEmailTemplates(byte[] emailTemplates, string targetFolder, bool serverOverwrite)
        {
            bool result = false;
            try
            {
                // The bytes are saved as Templates.htmlx in the target folder, overwriting any
                // earlier copy, and then unpacked by the path overload. The package file stays in
                // the folder afterward.
                string packageFile = Path.Combine(targetFolder, "Templates.htmlx");
                File.WriteAllBytes(packageFile, emailTemplates);

                result = UnpackageEmailTemplates(packageFile, targetFolder, serverOverwrite);
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "UnpackageEmailTemplates", 35, "QlmEmailTemplatesMgr");
                // Unlike most methods in this class, a failure here is logged and then thrown on
                // to the caller.
                throw exc;
            }
            return result;
        }
        /// <summary> Unpackages a xml file with stored templates.</summary>
        /// <param name="packagePath">The path to the package.</param>
        /// <param name="targetFolder">The target folder.</param>
        /// <param name="serverOverwrite">true when name and date must exactly match client file to not be saved on the server. False when different dates will be saved on the server.</param>
        /// <returns>True on success</returns>
        public bool UnpackageEmailTemplates(string packagePath, string targetFolder, bool serverOverwrite)
        {
            bool result = false;
            try
            {
                // Opened with FileMode.Open, so a missing or unreadable package fails the whole
                // call, which then returns false.
                using (System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(packagePath, FileMode.Open))
                {
                    foreach (PackagePart part in package.GetParts())
                    {
                        try
                        {
                            using (System.IO.Stream stream = part.GetStream())
                            {
                                // Parts whose content type is application/xml are skipped; every
                                // other part is treated as a template and written to disk.
                                if (string.Equals(part.ContentType, "application/xml"))
                                {
                                    continue;
                                }

                                // The whole part is read into memory because the same bytes are
                                // parsed for metadata and then written to the target file.
                                byte[] container = new byte[stream.Length];
                                string subject;
                                string errorMessage;
                                DateTime dt;

                                stream.Read(container, 0, (int)stream.Length);
                                stream.Close();

                                // The part URI is unescaped and reduced to its file name, so each
                                // file lands directly in targetFolder under the name it had when
                                // packaged.
                                string partFileName = Path.GetFileName(Uri.UnescapeDataString(part.Uri.ToString()));
                                string fileFullPath = Path.Combine(targetFolder, partFileName);
                                dt = DateTime.MinValue;

                                // dt receives the date from the template's meta tag. When no title
                                // or no date meta is found it stays at a minimum value, and the
                                // file is later written without changing its creation time.
                                if (LoadMetaData(container, out subject, out dt, out errorMessage))
                                {
                                    IsUtils.IsApp.WriteInformation(string.Format("Loaded meta data for {0}, modified: {1}, subject: {2}", fileFullPath, dt.ToString("yyyy-MM-dd HH:mm:ss"), subject), 270, "UnpackageEmailTemplates");
                                }
                                else
                                {
                                    IsUtils.IsApp.WriteError(string.Format("LoadMetaData failed for", fileFullPath, errorMessage), 310, "UnpackageEmailTemplates");
                                }

                                // For an existing file, the server file's creation time is
                                // compared with the package date. Equal dates mean the same
                                // version, so the part is skipped. Different dates lead to an
                                // overwrite only when serverOverwrite is true. A file that does
                                // not yet exist is written without these checks. Example: dates
                                // one second apart with serverOverwrite false skip the part; with
                                // true the old file is backed up and replaced.
                                if (File.Exists(fileFullPath))
                                {
                                    DateTime serverDate = File.GetCreationTime(fileFullPath);
                                    if (serverDate == dt)
                                    {
                                        IsUtils.IsApp.WriteInformation(string.Format("Server time - Client time is ", fileFullPath), 275, "UnpackageEmailTemplates");
                                        continue;
                                    }
                                    if (serverDate != dt)
                                    {
                                        if (serverOverwrite == false)
                                        {
                                            IsUtils.IsApp.WriteInformation(string.Format("Overwrite was set to false and Dates are different, so will not overwrite.", fileFullPath, serverOverwrite), 280, "UnpackageEmailTemplates");
                                            continue;
                                        }
                                    }

                                    string logMsg = "LoadMetaData: {0}, Server dt: {1}, Client dt: {2}, overwrite: {3}";
                                    IsUtils.IsApp.WriteInformation(string.Format(logMsg, fileFullPath, serverDate.ToString("yyyy-MM-dd HH:mm:ss"), dt.ToString("yyyy-MM-dd HH:mm:ss"), serverOverwrite), 290, "UnpackageEmailTemplates");

                                    // Before an overwrite, the current server file is copied into
                                    // the OriginalTemplateVersions subfolder, which is created on
                                    // first use.
                                    string serverPath = Path.Combine(targetFolder, "OriginalTemplateVersions");
                                    if (Directory.Exists(serverPath) == false)
                                    {
                                        Directory.CreateDirectory(serverPath);
                                    }
                                    if (Directory.Exists(serverPath))
                                    {
                                        string extension = Path.GetExtension(fileFullPath);
                                        string name = Path.GetFileNameWithoutExtension(fileFullPath);
                                        string date = DateTime.Now.ToString("yyyyMMddHHmmss");
                                        // The backup name is the base name, an underscore, the
                                        // local time as yyyyMMddHHmmss, and the original
                                        // extension; for example, Welcome.html becomes Welcome_
                                        // followed by fourteen digits and .html. File.Copy does
                                        // not overwrite, so a second backup of the same file
                                        // within one second fails; that failure is logged and the
                                        // new content is still written.
                                        string filename = string.Concat(name, "_", date, extension);
                                        filename = Path.Combine(serverPath, filename);
                                        try
                                        {
                                            File.Copy(fileFullPath, filename);
                                        }
                                        catch (Exception exc)
                                        {
                                            IsUtils.IsApp.WriteException(exc, string.Format("Could not save existing file from server.", fileFullPath), 285, "UnpackageEmailTemplates");
                                        }
                                    }
                                }

                                // FileMode.Create truncates any existing file. The bytes are
                                // written exactly as they came from the package, with no
                                // re-encoding.
                                using (System.IO.FileStream writerFileStream = new System.IO.FileStream(fileFullPath, System.IO.FileMode.Create))
                                {
                                    using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(writerFileStream))
                                    {
                                        writer.Write(container);
                                    }
                                }

                                // Setting the creation time to the package date is what makes a
                                // later import of the same package find equal dates and skip the
                                // file. Dates at or below IsDate.MinSqlValue leave the creation
                                // time as the file system set it.
                                if (dt > IsUtils.IsDate.MinSqlValue)
                                {
                                    File.SetCreationTime(fileFullPath, dt);
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failing part is logged and the loop moves on to the next part.
                            IsUtils.IsApp.WriteException(exc, "PackageEmailTemplates", 45, "QlmEmailTemplatesMgr");
                        }
                    }
                    // True once every part has been visited, whether or not each one was written.
                    result = true;
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "PackageEmailTemplates", 40, "QlmEmailTemplatesMgr");
            }
            return result;
        }

        /// <summary>Unpackages a package in the Database.</summary>
        /// <param name="emailTemplates">Email templates in a byte[] (zipped zipped encoded)</param>
        /// <returns>True on success.</returns>
        public bool UnpackageEmailTemplates(byte[] emailTemplates)
        {
            bool result = false;
            try
            {
                EmailTemplatesTableAdapter tableAdapter = new EmailTemplatesTableAdapter();

                if (m_context != null)
                    if (string.IsNullOrEmpty(m_context.ConnectionString) == false)
                        tableAdapter.Connection.ConnectionString = m_context.ConnectionString;

                // All existing rows are removed once the package is open and its parts are listed,
                // so the table ends up holding only this package's parts. If the package cannot be
                // opened, the stored templates are kept.
                using (System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(new MemoryStream(emailTemplates), FileMode.Open))
                {
                    PackagePartCollection parts = package.GetParts();
                    tableAdapter.DeleteAll();
                    foreach (PackagePart part in parts)
                    {
                        try
                        {
                            using (Stream stream = part.GetStream())
                            {
                                // Relationship parts are recognised by the relationships content
                                // type and skipped, while the file overload tests for
                                // application/xml instead.
                                if (string.Equals(part.ContentType, "application/vnd.openxmlformats-package.relationships+xml"))
                                {
                                    continue;
                                }
                                // The table was already emptied, so a part that fails from here on
                                // is simply absent afterward. Its error is logged and the loop
                                // continues.
                                byte[] container = new byte[stream.Length];
                                string subject;
                                string message;
                                DateTime dt;

                                stream.Read(container, 0, (int)stream.Length);

                                // The file name is taken from the part URI and then unescaped,
                                // which gives back the TemplateName the package was built from,
                                // extension included.
                                string partUri = Path.GetFileName(part.Uri.ToString());
                                partUri = Uri.UnescapeDataString(partUri);
                                // Starts at IsDate.MinSqlValue; LoadMetaData overwrites it, with a
                                // minimum value when the template carries no date.
                                dt = IsUtils.IsDate.MinSqlValue;

                                if (LoadMetaData(container, out subject, out dt, out message) == false)
                                {
                                    IsUtils.IsApp.WriteError(string.Format("LoadMetaData failed for", partUri, message), 315, "UnpackageEmailTemplates");
                                }

                                // The whole part, head included, is decoded as UTF-8 and stored as
                                // the body, while the title text goes separately into the subject.
                                string contents = Encoding.UTF8.GetString(container);

                                // A date above IsDate.MinSqlValue is stored with the row;
                                // otherwise null is passed instead of a date at or below that
                                // bound.
                                if (dt > IsUtils.IsDate.MinSqlValue)
                                {
                                    tableAdapter.AddEmailTemplate(partUri, subject, contents, dt);
                                }
                                else
                                {
                                    tableAdapter.AddEmailTemplate(partUri, subject, contents, null);
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            IsUtils.IsApp.WriteException(exc, "UnpackageEmailTemplates", 55, "QlmEmailTemplatesMgr");
                        }
                    }
                    result = true;
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "UnpackageEmailTemplates", 50, "QlmEmailTemplatesMgr");
            }
            return result;
        }
        /// <summary>Send an email with an authorization code</summary>
        /// <param name="emailTemplate">email template to use.</param>
        /// <param name="email">The recipient to receive the email.</param>
        /// <param name="activationKey">The activation key to send.</param>
        /// <param name="authorizationCode">The authorization code to send.</param>
        /// <param name="loggingLevel">The logging level to use.</param>
        /// <param name="QRCodeImage">The QR code image to insert instead of the authorization code.</param>
        /// <returns>True on success.</returns>
        public IsUtils.SoSendMailResult EmailAuthorizationCode(string emailTemplate,
            string email, string activationKey, string authorizationCode, int loggingLevel, string QRCodeImage)
        {
            // Starts as a failed result, so an exception before SendMail returns this object with
            // result false.
            IsUtils.SoSendMailResult result = new IsUtils.SoSendMailResult();
            result.result = false;

            try
            {
                m_loggingLevel = loggingLevel;

                bool htmlFormat = true;
                LogMessage(CALLER_NAME, 10, QlmApp.EventType.Information, "EmailAuthorizationCode", CallingUser(m_context.HttpContext),
                    string.Format("Email Template: {0}, Mail format HTML: {1}", emailTemplate, htmlFormat.ToString()));

                string emailSubject;

                //Load template from Db by template name
                string template = LoadTemplate(m_context.HttpContext, emailTemplate, out htmlFormat, out emailSubject);

                string itemTemplate = string.Empty;
                // ParseTemplate cuts out the item section between a pair of %ItemTemplate% tags
                // and leaves one tag in its place for ParseAndReplaceEmail to fill.
                string emailBody = ParseTemplate(m_context.HttpContext, template, out itemTemplate);

                List<WebHookAction> actions = new List<WebHookAction>(1);

                // One action carries the activation key, with sendMail set so that
                // ReplaceItemVariables processes it. The key string may hold several keys
                // separated by ';', ',' or a newline, and each found key renders one item.
                WebHookAction action = new WebHookAction();

                action.keys = activationKey;
                action.emailTemplate = emailTemplate;
                action.sendMail = true;

                actions.Add(action);

                CalneLio.LicenseInfoDs.qryLicenseInfoRow firstDbRow;
                string messageBody = ParseAndReplaceEmail(m_context.HttpContext, emailBody, itemTemplate, actions, htmlFormat, out firstDbRow);

                // Only one placeholder is filled. Without an image, %AuthorizationCode% receives
                // the code; with one, %QRCodeImage% receives the image value and the code itself
                // is not inserted. Both replacements are case-sensitive.
                if (string.IsNullOrEmpty(QRCodeImage))
                {
                    messageBody = messageBody.Replace("%AuthorizationCode%", authorizationCode);
                }
                else
                {
                    messageBody = messageBody.Replace("%QRCodeImage%", QRCodeImage);
                }

                // The subject gets the same placeholder values as the body from the first license
                // row found. With no row, the subject keeps its raw placeholders.
                if (firstDbRow != null)
                {
                    emailSubject = ReplaceVariables(m_context.HttpContext, firstDbRow, firstDbRow.Table.Columns, emailSubject);
                }

                // The sender address and display name are read from the smtp server properties.
                string from = m_propsMgr.GetServerProperty(m_context.HttpContext, "smtp", "smtpFrom", string.Empty);
                string displayName = m_propsMgr.GetServerProperty(m_context.HttpContext, "smtp", "smtpFromDisplayName", from);

                QlmSendMailUtils sendUtil = new QlmSendMailUtils(m_context, m_propsMgr, loggingLevel);
                // The message goes to the email argument alone, with empty cc and bcc.
                result = sendUtil.SendMail(m_propsMgr, m_context.HttpContext, from, displayName, email, string.Empty, string.Empty, emailSubject, messageBody, null);
                if (result.result == false)
                {
                    // A send failure is logged with the result's error message and returned to the
                    // caller, not thrown.
                    LogMessage(CALLER_NAME, 261, QlmApp.EventType.Error, "EmailAuthorizationCode", CallingUser(m_context.HttpContext), result.errorMessage);
                }
            }
            catch (Exception ex)
            {
                LogMessage(CALLER_NAME, 260, QlmApp.EventType.Error, "EmailAuthorizationCode", CallingUser(m_context.HttpContext), ex.Message);
            }
            return result;
        }

        /// <summary>Send email containing information about the first order ready to deliver.</summary>
        /// <param name="context">The query context.</param>
        /// <param name="actions">The list of actions.</param>
        /// <param name="emailTemplate">The email template to use.</param>
        /// <param name="cc">Additional recipients which will receive the email.</param>
        /// <param name="bcc">Additional hidden recipients which will receive the email.</param>
        /// <param name="loggingLevel">The logging level to use.</param>
        /// <returns>True on success.</returns>
        public IsUtils.SoSendMailResult EmailOrderInformation(HttpContext context, List<WebHookAction> actions,
            string emailTemplate, string cc, string bcc, int loggingLevel)

        {
            IsUtils.SoSendMailResult result = new IsUtils.SoSendMailResult();
            m_loggingLevel = loggingLevel;

            // When no template name is passed, the first action that names one supplies it.
            // Actions without a name are passed over, and a null list leaves the name empty.
            if (string.IsNullOrEmpty(emailTemplate))
            {
                if (actions != null)
                {
                    foreach (WebHookAction action in actions)
                    {
                        if (string.IsNullOrEmpty(action.emailTemplate) == false)
                        {
                            emailTemplate = action.emailTemplate;
                            break;
                        }
                    }
                }
            }
            bool htmlFormat = true;
            LogMessage(CALLER_NAME, 10, QlmApp.EventType.Information, "EmailOrderInformation", CallingUser(context), string.Format("Email Template: {0}, Mail format HTML: {1}", emailTemplate, htmlFormat.ToString()));

            string emailSubject;
            string template = LoadTemplate(context, emailTemplate, out htmlFormat, out emailSubject);

            string ItemTemplate = string.Empty;
            string emailBody = ParseTemplate(context, template, out ItemTemplate);

            CalneLio.LicenseInfoDs.qryLicenseInfoRow firstDbRow = null;

            string messageBody;
            // ParseAndReplaceEmail renders one item per found key for every action with sendMail
            // set. It also returns the first license row found, which fills the subject and
            // decides the recipient below.
            messageBody = ParseAndReplaceEmail(context, emailBody, ItemTemplate, actions, htmlFormat, out firstDbRow);

            if (firstDbRow != null)
            {
                emailSubject = ReplaceVariables(context, firstDbRow, firstDbRow.Table.Columns, emailSubject);
            }

            string from = m_propsMgr.GetServerProperty(context, "smtp", "smtpFrom", string.Empty);
            string displayName = m_propsMgr.GetServerProperty(context, "smtp", "smtpFromDisplayName", from);

            // The recipient is the Email column of the first license row. With no row the address
            // stays empty, a warning is logged, and SendMail is still called with it. Cc and bcc
            // are passed through as given.
            string toEmail = string.Empty;
            if (firstDbRow != null)
            {
                toEmail = firstDbRow.Email;
                LogMessage(CALLER_NAME, 12, QlmApp.EventType.Information, "EmailOrderInformation", CallingUser(context), "Customer Email: " + toEmail);
            }
            else
            {
                LogMessage(CALLER_NAME, 13, QlmApp.EventType.Warning, "EmailOrderInformation", CallingUser(context), "First DB Row is null.");
            }
            QlmSendMailUtils sendUtil = new QlmSendMailUtils(m_context, m_propsMgr, loggingLevel);
            result = sendUtil.SendMail(m_propsMgr, context, from, displayName, toEmail, cc, bcc, emailSubject, messageBody, null);
            if (result.result == false)
            {
                LogMessage(CALLER_NAME, 295, QlmApp.EventType.Error, "EmailOrderInformation", CallingUser(context), result.errorMessage);
            }


            return result;
        }

        /// <summary>
        /// Gets the email templates.
        /// </summary>
        public List<QlmEmailTemplate> EmailTemplates
        {
            get
            {
                // Returns the live list, so changes made by a caller are seen by this instance.
                return m_emailTemplates;
            }
            set
            {
                m_emailTemplates = value;
            }
        }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Returns the context's connection string, or an empty string when there is no
                // context or it has none. ReplaceItemVariables and LogMessage read the connection
                // string through this property.
                if (m_context != null)
                    if (string.IsNullOrEmpty(m_context.ConnectionString) == false)
                        return m_context.ConnectionString;

                return string.Empty;
            }
            set
            {
                // Writes through to the shared context, so every later adapter in this instance,
                // and in anything else holding the same context, uses the new value. Without a
                // context the value is dropped.
                if (m_context != null)
                    m_context.ConnectionString = value;
            }
        }
        /// <summary>Loads MetaData.</summary>
        /// <param name="stream">The html content.</param>
        /// <param name="subject">[Output] The subject.</param>
        /// <param name="modifiedDate">[Output] The modified date</param>
        /// <param name="errorMessage">[Output] The error messages.</param>
        /// <returns></returns>
        public static bool LoadMetaData(Stream stream, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            // The subject here is the inner text of the whole head element, not just the title.
            // The date search starts at the head's parent element. A document without a head
            // returns true with an empty subject and DateTime.MinValue.
            bool result = true;
            subject = string.Empty;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;

            try
            {
                HtmlDocument htmlDoc = new HtmlDocument();
                htmlDoc.Load(stream);

                HtmlNode headNode = htmlDoc.DocumentNode.SelectSingleNode("//head");
                if ((headNode == null) == false)
                {
                    subject = headNode.InnerText;

                    result = LoadModifiedDate(headNode.ParentNode, out modifiedDate, out errorMessage);
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "LoadMetaData", 60, "QlmEmailTemplatesMgr");
                result = false;
            }

            return result;
        }
        /// <summary>Loads MetaData.</summary>
        /// <param name="htmlContent">The html content.</param>
        /// <param name="subject">[Output] The subject.</param>
        /// <param name="modifiedDate">[Output] The modified date</param>
        /// <param name="errorMessage">[Output] The error messages.</param>
        /// <returns></returns>
        public static bool LoadMetaData(byte[] htmlContent, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            // modifiedDate starts at IsDate.MinSqlValue, but once a title is found
            // LoadModifiedDate resets it to DateTime.MinValue before it searches. Callers compare
            // with MinSqlValue, so both values mean no date.
            bool result = true;

            errorMessage = string.Empty;
            subject = string.Empty;
            modifiedDate = IsUtils.IsDate.MinSqlValue;
            try
            {
                HtmlDocument htmlDoc = new HtmlDocument();
                MemoryStream stream = new MemoryStream(htmlContent);
                htmlDoc.Load(stream);

                // The title's parent is normally the head, so LoadModifiedDate searches the head's
                // meta children. Without a title, neither subject nor date is read and the result
                // stays true.
                HtmlNode headNode = htmlDoc.DocumentNode.SelectSingleNode("//head/title");
                if ((headNode == null) == false)
                {
                    subject = headNode.InnerText;
                    // A title holding only "&nbsp;" counts as an empty subject.
                    if (string.Equals(subject, "&nbsp;"))
                    {
                        subject = string.Empty;
                    }
                    result = LoadModifiedDate(headNode.ParentNode, out modifiedDate, out errorMessage);
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "LoadMetaData", 255, "QlmEmailTemplatesMgr");
                // The message carries the exception text so a caller can report why the template
                // could not be parsed.
                errorMessage = "Error reading template from stream: " + exc.Message;
                result = false;
            }

            return result;
        }

        /// <summary>Loads subject.</summary>
        ///<param name="filename">The name of the file.</param>
        /// <param name="subject">[Output] The subject.</param>
        /// <param name="modifiedDate">[Output] The modified date</param>
        /// <param name="errorMessage">[Output] The error messages.</param>
        /// <returns></returns>
        public static bool LoadSubject(string filename, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            // The result reflects only load errors and the date lookup; a template without any
            // subject still counts as success.
            bool result = true;

            subject = string.Empty;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;

            try
            {
                HtmlDocument htmlDoc = new HtmlDocument();
                // A missing or unreadable file throws here and is reported as false with the
                // exception text.
                htmlDoc.Load(filename);

                HtmlNode headNode = htmlDoc.DocumentNode.SelectSingleNode("//head/title");
                if ((headNode == null) == false)
                {
                    // A title of exactly "&nbsp;" is treated as no subject in the check below, as
                    // in the byte[] overload of LoadMetaData.
                    subject = headNode.InnerText;

                    result = LoadModifiedDate(headNode.ParentNode, out modifiedDate, out errorMessage);
                }

                // When the title gives no subject, the first line of the .txt file beside the
                // template is used.
                if (string.IsNullOrEmpty(subject) || string.Equals(subject, "&nbsp;"))
                {
                    //Head do not contain Subject. Check if Subject is set in the title
                    subject = LoadSubjectFromTitle(filename);
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "LoadSubject", 70, "QlmEmailTemplatesMgr");

                errorMessage = "Error reading template: " + exc.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Determines whether the specified filespec is read only.
        /// </summary>
        /// <param name="filename">The filespec to check.</param>
        /// <returns></returns>
        public static bool IsReadOnly(string filename)
        {
            bool result = false;
            try
            {
                // Errors such as an invalid path are logged and reported as not read-only.
                FileInfo fileInfo = new FileInfo(filename);
                result = IsReadOnly(fileInfo);
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "IsReadOnly", 265, "QlmEmailTemplatesMgr");
            }
            return result;
        }

        /// <summary>
        /// Determines whether the specified FileInfo is read only.
        /// </summary>
        /// <param name="fileInfo">The FileInfo.</param>
        /// <returns></returns>
        public static bool IsReadOnly(FileInfo fileInfo)
        {
            bool result = false;
            HtmlNodeCollection allNodes;

            try
            {
                // A null FileInfo counts as writable, and a file with the read-only attribute
                // counts as read-only without being parsed.
                if (fileInfo == null)
                    return false;

                if (fileInfo.IsReadOnly)
                    return true;

                HtmlDocument htmlDoc = new HtmlDocument();
                htmlDoc.Load(fileInfo.FullName);
                // Otherwise the first element whose id is exactly "ItemTemplate" decides. Its
                // style attribute is parsed as a bool, so only a value of "true", in any letter
                // case, makes the file read-only; any other text, or no style attribute, leaves it
                // writable. Elements after that first match are not examined.
                allNodes = htmlDoc.DocumentNode.SelectNodes("//*");
                if (allNodes == null)
                    return false;

                foreach (HtmlNode node in allNodes)
                {
                    if ((node == null) == false)
                    {
                        HtmlAttribute attr = node.Attributes["id"];
                        if ((attr == null) == false)
                            if (string.Equals(attr.Value, "ItemTemplate"))
                            {
                                attr = node.Attributes["style"];
                                if ((attr == null))
                                {
                                    attr = node.Attributes["style"];
                                }
                                if ((attr == null) == false)
                                {
                                    bool.TryParse(attr.Value, out result);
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
        /// Deconstructs the email.
        /// </summary>
        /// <param name="body">The body.</param>
        /// <param name="header">The header.</param>
        /// <param name="content">The content.</param>
        /// <param name="footer">The footer.</param>
        public static void DeconstructEmail(string body, out string header, out string content, out string footer)
        {
            // Example: "H" + CONTENT_START + "C" + CONTENT_END + "F" gives header "H", content "C"
            // and footer "F". Without the start marker, the whole body becomes the content and the
            // header and footer stay empty. The end marker is searched from the start of the body,
            // so it has to come after the start marker.
            int startIndex;
            int endIndex;
            header = string.Empty;
            content = string.Empty;
            footer = string.Empty;

            //Get header which is everything before the content tag.
            startIndex = body.IndexOf(CONTENT_START);
            endIndex = body.IndexOf(CONTENT_END);
            if (endIndex == -1)
            {
                // When the end tag is missing, the content runs to the end of the text and the
                // footer is empty.
                endIndex = body.Length;
            }
            if (startIndex != -1)
            {
                header = body.Substring(0, startIndex);
                content = body.Substring(startIndex + CONTENT_START.Length, endIndex - startIndex - CONTENT_START.Length);
                // The footer begins right after the end marker; comparing with body.Length tells a
                // found marker apart from the substitute length set above.
                footer = (endIndex < body.Length) ? body.Substring(endIndex + CONTENT_END.Length) : string.Empty;

                return;
            }
            content = body;
        }



        #endregion

        #region Private methods

        /// <summary>
        /// Gets the email template from the database.
        /// </summary>
        /// <param name="context">The query context.</param>
        /// <param name="emailTemplate">The email template name.</param>
        /// <param name="emailSubject">[Output] The email subject.</param>
        /// <returns></returns>
        private string GetEmailTemplateFromDB(HttpContext context, string emailTemplate, out string emailSubject)
        {
            // The caller name is resolved from the HTTP context for the log entries, then the
            // lookup is delegated.
            string callingUser = CallingUser(context);
            return GetEmailTemplateFromDB(callingUser, emailTemplate, out emailSubject);
        }
        /// <summary>
        /// Gets the email template from the database.
        /// </summary>
        /// <param name="callingUser">The name of the calling user.</param>
        /// <param name="emailTemplate">The email template name.</param>
        /// <param name="emailSubject">[Output] The email subject.</param>
        /// <returns></returns>
        private string GetEmailTemplateFromDB(string callingUser, string emailTemplate, out string emailSubject)
        {
            // The lookup uses the exact stored name; callers add ".html" when needed. The first
            // row's body is returned, and its subject is set only when that body is non-empty. No
            // row, or an error, yields empty strings, and those cases are logged at Verbose level.
            string emailBody = string.Empty;
            emailSubject = string.Empty;
            try
            {
                EmailTemplatesTableAdapter tableAdapter = new EmailTemplatesTableAdapter();

                if (string.IsNullOrEmpty(m_context.ConnectionString) == false)
                    tableAdapter.Connection.ConnectionString = m_context.ConnectionString;

                EmailTemplatesDs.EmailTemplatesDataTable dt = tableAdapter.GetEmailTemplate(emailTemplate);
                if (dt != null && dt.Rows.Count > 0)
                {
                    CalneLio.EmailTemplatesDs.EmailTemplatesRow dr = (CalneLio.EmailTemplatesDs.EmailTemplatesRow)dt.Rows[0];
                    emailBody = dr.EmailBody;
                    if (string.IsNullOrEmpty(emailBody) == false)
                    {
                        emailSubject = dr.EmailSubject;

                        LogMessage(CALLER_NAME, 15, QlmApp.EventType.Verbose, "GetEmailTemplateFromDB", callingUser, string.Format("Got email template: {0}", emailTemplate));
                    }
                    else
                    {
                        LogMessage(CALLER_NAME, 20, QlmApp.EventType.Error, "GetEmailTemplateFromDB", callingUser, string.Format("Did not get email template: {0}", emailTemplate));
                    }
                }
                else
                {
                    LogMessage(CALLER_NAME, 25, QlmApp.EventType.Verbose, "GetEmailTemplateFromDB", callingUser, string.Format("Table adapter has 0 row count: {0}", emailTemplate));
                }
            }
            catch (Exception ex)
            {
                LogMessage(CALLER_NAME, 30, QlmApp.EventType.Verbose, "GetEmailTemplateFromDB", callingUser, string.Format("Error getting the email template: {0}, Error: {1}", emailTemplate, ex.Message));
            }
            return emailBody;
        }
        /// <summary>Loads an email template from the database</summary>
        /// <param name="context">The query context.</param>
        /// <param name="emailTemplate">The name of the email template.</param>
        /// <param name="htmlFormat">[Output] Indicates whether the template contains HTML tags.</param>
        /// <param name="emailSubject">[Output] The email subject.</param>
        /// <returns>The template. Empty string when not found.</returns>
        public string LoadTemplate(HttpContext context, string emailTemplate, out bool htmlFormat, out string emailSubject)
        {
            // The caller name is resolved from the HTTP context for the log entries, then the
            // lookup is delegated.
            string callingUser = CallingUser(context);
            return LoadTemplate(callingUser, emailTemplate, out htmlFormat, out emailSubject);
        }
        /// <summary>Loads an email template from the database</summary>
        /// <param name="callingUser">The name of the caller.</param>
        /// <param name="emailTemplate">The name of the email template.</param>
        /// <param name="htmlFormat">[Output] Indicates whether the template contains HTML tags.</param>
        /// <param name="emailSubject">[Output] The email subject.</param>
        /// <returns>The template. Empty string when not found.</returns>
        public string LoadTemplate(string callingUser, string emailTemplate, out bool htmlFormat, out string emailSubject)
        {
            // Example: for "Welcome", the row "Welcome.html" is tried first and, if it has a body,
            // the mail is marked as HTML. If not, "Welcome" is tried as given and htmlFormat stays
            // false. A name already ending in ".html" skips the first lookup, is looked up once as
            // given, and is always treated as HTML.
            string template = string.Empty;
            htmlFormat = false;
            emailSubject = string.Empty;
            try
            {
                // The extension test ignores case, so "Welcome.HTML" counts as already having the
                // extension.
                if (string.Compare(Path.GetExtension(emailTemplate), FILE_EXTENSION, true) != 0)
                {
                    string templateName = emailTemplate + FILE_EXTENSION;
                    template = GetEmailTemplateFromDB(callingUser, templateName, out emailSubject);

                    if (string.IsNullOrEmpty(template) == false)
                    {
                        htmlFormat = true;
                    }
                }
                else
                {
                    htmlFormat = true;
                }

                if (string.IsNullOrEmpty(template))
                {
                    // The subject from this second lookup replaces the one from the first.
                    template = GetEmailTemplateFromDB(callingUser, emailTemplate, out emailSubject);
                }
                else
                {
                    // The found template body is logged in full at Verbose level.
                    LogMessage(CALLER_NAME, 35, QlmApp.EventType.Verbose, "LoadTemplate", callingUser, template);
                }
            }
            catch (Exception ex)
            {
                LogMessage(CALLER_NAME, 45, QlmApp.EventType.Error, "LoadTemplate", callingUser, ex.Message);
            }

            if (string.IsNullOrEmpty(template))
            {
                // A template that is not found is logged as an error and returned as an empty
                // string; callers keep going with it.
                LogMessage(CALLER_NAME, 195, QlmApp.EventType.Error, "LoadTemplate", callingUser, string.Format("Did not find template: {0}", emailTemplate));
            }

            return template;
        }

        /// <summary>
        /// Deconstructs a template into header/body/footer and seperate the repeating content.
        /// </summary>
        /// <param name="context">The query context.</param>
        /// <param name="template">The content of the template.</param>
        /// <param name="ItemTemplate">[Output] The repeating content.</param>
        /// <returns>The template without the item template.</returns>
        private string ParseTemplate(HttpContext context, string template, out string ItemTemplate)
        {
            ItemTemplate = string.Empty;
            string result = string.Empty;
            try
            {
                using (StringReader reader = new StringReader(template))
                {
                    string line = reader.ReadToEnd();

                    // The whole template is searched for a first tag and then for a second tag
                    // after it. Example: "A%ItemTemplate%X%ItemTemplate%B" gives ItemTemplate "X"
                    // and the result "A%ItemTemplate%B"; the single remaining tag marks where the
                    // rendered items go. Matching here is case-sensitive, while
                    // ParseAndReplaceEmail later replaces the tag ignoring case.
                    int startIndex = line.IndexOf(ITEM_TEMPLATE_TAG);
                    int endIndex = -1;
                    if (startIndex != -1)
                    {
                        LogMessage(CALLER_NAME, 50, QlmApp.EventType.Verbose, "ParseTemplate", CallingUser(context), "Found item template.");
                        endIndex = line.IndexOf(ITEM_TEMPLATE_TAG, startIndex + ITEM_TEMPLATE_TAG.Length);
                        if (endIndex != -1)
                        {
                            LogMessage(CALLER_NAME, 55, QlmApp.EventType.Verbose, "ParseTemplate", CallingUser(context), "Found end item template.");
                            ItemTemplate = line.Substring(startIndex + ITEM_TEMPLATE_TAG.Length, endIndex - startIndex - ITEM_TEMPLATE_TAG.Length);
                            result = line.Substring(0, startIndex) + ITEM_TEMPLATE_TAG +
                                             line.Substring(endIndex + ITEM_TEMPLATE_TAG.Length);

                        }
                        else
                        {
                            // With only one tag, the template is returned whole and ItemTemplate
                            // stays empty. Each item then renders as empty text, leaving only the
                            // separators that ReplaceItemVariables adds.
                            result = line;

                            LogMessage(CALLER_NAME, 60, QlmApp.EventType.Warning, "ParseTemplate", CallingUser(context), "Missing end item template.");
                        }
                    }
                    else
                    {
                        // Without a tag nothing repeats, but ParseAndReplaceEmail still fills the
                        // placeholders from the first license row.
                        result = line;

                        LogMessage(CALLER_NAME, 65, QlmApp.EventType.Information, "ParseTemplate", CallingUser(context), "This is a one item template.");
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the result stays empty and ItemTemplate keeps any value already
                // set.
                LogMessage(CALLER_NAME, 70, QlmApp.EventType.Error, "ParseTemplate", CallingUser(context), ex.Message);
            }

            LogMessage(CALLER_NAME, 75, QlmApp.EventType.Verbose, "ParseTemplate", CallingUser(context), string.Format("Item template: {0}", ItemTemplate));

            return result;
        }

        /// <summary>Replaces variables in a template with values from a data row.</summary>
        /// <param name="context">The query context.</param>
        /// <param name="dr">Row containing values.</param>
        /// <param name="dgvcols">Columns which should be replaced.</param>
        /// <param name="message">The message with variables.</param>
        /// <returns>Message with values replaced.</returns>
        public string ReplaceVariables(HttpContext context, DataRow dr, DataColumnCollection dgvcols, string message)
        {
            string result = message;
            char[] delimiters = { ',', ';', ' ' };
            string tmp = string.Empty;

            try
            {
                // The EnabledFeatures column is added to the passed collection. Callers take that
                // collection from the row's own table, so the DataTable gains the column once and
                // later calls find it. The new column defaults to an empty string.
                if (dgvcols != null && dgvcols.Contains("EnabledFeatures") == false)
                {
                    DataColumn col = new DataColumn("EnabledFeatures", tmp.GetType());
                    col.DefaultValue = string.Empty;
                    dgvcols.Add(col);
                }
            }
            catch (Exception ex)
            {
                LogMessage(CALLER_NAME, 235, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex.Message);
            }

            try
            {
                // Enabled features are built from the product id, major and minor version, and the
                // stored feature string through QlmProduct.GetEnabledFeatures, joined with ",". A
                // failure here, such as a missing column, is logged and leaves EnabledFeatures
                // unchanged.
                int productId = (int)dr["ProductID"];
                int majorVersion = Convert.ToInt32(dr["MajorVersion"]);
                int minorVersion = Convert.ToInt32(dr["MinorVersion"]);
                string productFeatures = dr["Features"].ToString();
                // The product list the names come from is loaded here as QlmDbUtils loads it (its other readers load it only when
                // empty, and nothing drops it when a product's features change), again for each row filled.
                QlmDbUtils.LoadProductsFromDB(m_context, QlmApp.productMgr, out _);

                dr["EnabledFeatures"] = QlmProduct.GetEnabledFeatures(productId, majorVersion, minorVersion, productFeatures, ",");
            }
            catch (Exception ex)
            {
                LogMessage(CALLER_NAME, 20, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex.Message);
            }
            StringBuilder logReplaceVars = new StringBuilder();

            // Each column's value replaces every %ColumnName% occurrence, matched case-sensitively
            // by String.Replace. Placeholders without a matching column stay in the text.
            foreach (DataColumn col in dgvcols)
            {
                try
                {
                    string columnName = col.ToString();
                    string parameterName = string.Format("%{0}%", columnName);

                    string variable = dr[columnName].ToString();

                    // A DateTime column's text is parsed back and printed as a date only, in
                    // m_emailDateFormat. A date not after IsDate.MinAspValue counts as unset and
                    // removes the placeholder. An empty cell skips this branch, and the general
                    // branch replaces its placeholder with an empty string.
                    if (col.DataType.ToString() == "System.DateTime" && string.IsNullOrEmpty(variable) == false)
                    {
                        DateTime date = Convert.ToDateTime(variable);

                        if (date > IsUtils.IsDate.MinAspValue)
                        {
                            variable = date.Date.ToString(m_emailDateFormat, CultureInfo.InvariantCulture);
                            parameterName = string.Format("%{0}%", columnName);

                            result = result.Replace(parameterName, variable);
                        }
                        else
                        {
                            result = result.Replace(parameterName, string.Empty);
                        }
                    }
                    else if (columnName == "EnabledFeatures")
                    {
                        // An empty feature list becomes the resource text for no features. When
                        // m_emailNumberDec is empty, trailing ',', ';' and spaces are trimmed, so
                        // "A,B, " becomes "A,B".
                        if (string.IsNullOrEmpty(variable))
                        {
                            variable = QlmServerUtilsResources.Res_NoFeaturesSelected;
                        }
                        else if (string.IsNullOrEmpty(m_emailNumberDec) == false)
                        {
                            variable = variable.Replace(",", m_emailNumberDec);
                            variable = variable.Replace(";", m_emailNumberDec);
                        }
                        else
                        {
                            variable = variable.TrimEnd(delimiters);
                            variable = variable.TrimEnd(delimiters);
                        }

                        // The non-empty test keeps the last-character index valid, since trimming
                        // can leave nothing; a final ';' run and then a ',' run are then trimmed.
                        if (string.IsNullOrEmpty(variable) == false)
                        {
                            if (variable[variable.Length - 1] == ';')
                            {
                                variable = variable.TrimEnd(';');
                            }

                            if (variable[variable.Length - 1] == ',')
                            {
                                variable = variable.TrimEnd(',');
                            }
                        }

                        result = result.Replace(parameterName, variable);
                    }
                    else
                    {
                        //the activation key/license key should be formatted with dashes
                        if (columnName == "ActivationKey" || columnName == "ComputerKey")
                        {
                            // The group sizes are read from the options server properties for each
                            // key column. The key is trimmed and regrouped by FormatLicenseKey
                            // before it is inserted.
                            int groupSize = m_propsMgr.GetServerProperty(context, "options", "licenseKeyFormatGroupSize", 5);
                            int maxGroupSize = m_propsMgr.GetServerProperty(context, "options", "licenseKeyFormatMaxGroupSize", 5);
                            variable = QlmLicenseLib.QlmLicense.FormatLicenseKey(variable.Trim(), groupSize, maxGroupSize);
                        }

                        result = result.Replace(parameterName, variable);
                    }

                    // Replacements are collected for one Verbose entry at the end. A failure on
                    // one column is logged and the rest are still replaced.
                    logReplaceVars.AppendFormat("Replaced {0} with {1}.{2}", parameterName, variable, Environment.NewLine);
                }
                catch (Exception ex)
                {
                    LogMessage(CALLER_NAME, 55, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex.Message);
                }
            }
            LogMessage(CALLER_NAME, 56, QlmApp.EventType.Verbose, "ReplaceVariables", string.Empty, logReplaceVars.ToString());
            return result;
        }

        /// <summary>Parses an email and replaces the item template and the variables with values.</summary>
        /// <param name="context">The query context.</param>
        /// <param name="emailContent">The email content.</param>
        /// <param name="ItemTemplate">The repeating content.</param>
        /// <param name="actions">The list of actions.</param>
        /// <param name="htmlFormat">Indicates whether the template contains HTML tags.</param>
        /// <param name="firstDbRow">[Output] The first row in the dataset.</param>
        /// <returns>The email with values replaced.</returns>
        private string ParseAndReplaceEmail(HttpContext context, string emailContent, string ItemTemplate, List<WebHookAction> actions,
            bool htmlFormat, out CalneLio.LicenseInfoDs.qryLicenseInfoRow firstDbRow)
        {
            // Items are rendered first because the first license row they find supplies the values
            // for placeholders outside the item section.
            firstDbRow = null;
            string result = emailContent;
            string callingUser = CallingUser(context);
            try
            {
                LogMessage(CALLER_NAME, 200, QlmApp.EventType.Information, "ParseAndReplaceEmail", callingUser, "Start");

                string items = ReplaceItemVariables(context, ItemTemplate, actions, htmlFormat, out firstDbRow);
                // The tag is replaced, ignoring case, with the joined items. If the template has
                // no tag, the items are discarded, but the first row still fills the rest of the
                // text.
                result = ReplaceString(result, ITEM_TEMPLATE_TAG, items, StringComparison.OrdinalIgnoreCase);

                if (firstDbRow != null)
                {
                    // Placeholders inside the inserted items were already filled from each item's
                    // own row; this pass fills what remains from the first row.
                    result = ReplaceVariables(context, firstDbRow, firstDbRow.Table.Columns, result);
                }
            }
            catch (Exception ex)
            {
                // On an exception, the text returned holds whatever had been replaced so far, and
                // firstDbRow may already be set.
                LogMessage(CALLER_NAME, 80, QlmApp.EventType.Error, "ParseAndReplaceEmail", callingUser, ex.Message);
            }
            return result;
        }

        /// <summary> Replaces the string s as per oldValue and newValue.</summary>
        /// <param name="s">The s to search through.</param>
        /// <param name="oldValue">The value to search for.</param>
        /// <param name="newValue">The value to replace with.</param>
        /// <param name="comparisonType">Type of StringComparison for the search.</param>
        /// <returns></returns>
        public string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            string result = null;
            int startIndex;
            int startPoint;
            StringBuilder resultBuilder;
            try
            {
                // A null s returns null and an empty oldValue returns s unchanged; any exception
                // returns s as well.
                if (s == null)
                {
                    return null;
                }
                if (String.IsNullOrEmpty(oldValue))
                {
                    result = s;
                    return result;
                }

                int oldValueLength = oldValue.Length;
                startPoint = 0;
                resultBuilder = new StringBuilder();
                startIndex = s.IndexOf(oldValue, comparisonType);

                // The search resumes after each match, so matches never overlap and inserted
                // newValue text is never searched again. Example with OrdinalIgnoreCase:
                // "a%itemtemplate%b" with the item tag gives "a" + newValue + "b". A null newValue
                // appends nothing.
                for (; startIndex >= 0; startIndex = s.IndexOf(oldValue, startPoint, comparisonType))
                {
                    resultBuilder.Append(s, startPoint, startIndex - startPoint);
                    resultBuilder.Append(newValue);
                    startPoint = startIndex + oldValueLength;
                }
                resultBuilder.Append(s, startPoint, s.Length - startPoint);

                result = resultBuilder.ToString();
            }
            catch (Exception exc)
            {
                LogMessage(CALLER_NAME, 120, QlmApp.EventType.Information, "ReplaceString", string.Empty, exc.Message);
                result = s;
            }

            return result;
        }



        /// <summary> Copies the source stream to the target stream.</summary>
        /// <param name="source">The source stream.</param>
        /// <param name="target">The target stream.</param>
        private static void CopyStream(System.IO.Stream source, System.IO.Stream target)
        {
            // Reads 4096-byte blocks until Read returns 0 and writes exactly the count read each
            // time. Neither stream is rewound, flushed or closed here, so the source is read from
            // its current position.
            byte[] buf = new byte[4096];
            int n;
            while ((n = source.Read(buf, 0, 4096)) > 0)
            {
                target.Write(buf, 0, n);
            }
        }
        /// <summary>Converts a string to a byte array. Each character becomes 2 bytes.</summary>
        /// <param name="str">The string to convert.</param>
        /// <returns>A byte array.</returns>
        private static byte[] StringToByteArray(string str)
        {
            // Copies the raw UTF-16 code units in the machine's byte order, two bytes per
            // character; "AB" gives four bytes. This is not a text encoding such as UTF-8, so the
            // result is meant to be read back by ByteArrayToString.
            byte[] outArray = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, outArray, 0, outArray.Length);

            return outArray;
        }
        /// <summary>Converts a byte array to a string. Each 2 bytes becomes 1 character.</summary>
        /// <param name="bytes">The byte array to convert.</param>
        /// <returns>A string.</returns>
        private static string ByteArrayToString(byte[] bytes)
        {
            // The character count is the byte count divided by two, so four bytes give a
            // two-character string.
            char[] outArray = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, outArray, 0, bytes.Length);
            return new string(outArray);
        }

        /// <summary>Replaces item variables in an email template.</summary>
        /// <param name="context">The query context.</param>
        /// <param name="emailTemplate">The email template.</param>
        /// <param name="actions">The list of actions.</param>
        /// <param name="htmlFormat">Indicates whether the template contains HTML tags.</param>
        /// <param name="firstDbRow">[Output] The first row in the dataset.</param>
        /// <returns>Item variables replaced with values. Empty string on error.</returns>
        private string ReplaceItemVariables(HttpContext context, string emailTemplate, List<WebHookAction> actions,
            bool htmlFormat,
            out CalneLio.LicenseInfoDs.qryLicenseInfoRow firstDbRow)
        {
            string callingUser = CallingUser(context);
            string message = string.Empty;
            firstDbRow = null;
            try
            {
                LogMessage(CALLER_NAME, 205, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser, "Start");

                // Actions with sendMail false add nothing, not even a separator. A null list makes
                // the loop throw; the catch logs it and returns the message built so far.
                foreach (WebHookAction action in actions)
                {
                    string tmpMessage = string.Empty;
                    if (action.sendMail)
                    {
                        string keys = action.keys;

                        if (string.IsNullOrEmpty(keys))
                        {
                            LogMessage(CALLER_NAME, 210, QlmApp.EventType.Error, "ReplaceItemVariables", callingUser, "Keys are empty.");
                        }
                        else
                        {
                            LogMessage(CALLER_NAME, 215, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser, string.Format("Keys: {0}", keys));
                        }

                        if (string.IsNullOrEmpty(keys) == false)
                        {
                            char[] delimiters = { ';', '\n', ',' };
                            // Example: "ABC-DEF;GHI" splits into "ABC-DEF" and "GHI"; empty pieces
                            // between adjacent separators are dropped.
                            foreach (string key in keys.Split(delimiters, StringSplitOptions.RemoveEmptyEntries))
                            {
                                // A fresh adapter is created for each key, using the connection
                                // string from ConnectionString when it is set.
                                qryLicenseInfoTableAdapter tableAdapter = new qryLicenseInfoTableAdapter();

                                if (string.IsNullOrEmpty(ConnectionString) == false)
                                    tableAdapter.Connection.ConnectionString = ConnectionString;

                                // Dashes are removed, and so is the literal two-character text of
                                // a backslash followed by n, which is distinct from the real
                                // newline the split already handles. Example: "ABCDE-FGHIJ"
                                // becomes "ABCDEFGHIJ".
                                string strippedKey = key.Replace("-", "");
                                strippedKey = strippedKey.Replace("\\n", "");

                                CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dt = tableAdapter.GetLicenseInfo(strippedKey);
                                LogMessage(CALLER_NAME, 85, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser, string.Format("Querying DB for activation key {0}.", strippedKey));
                                // Only the first matching row is used. Each found key appends one
                                // rendered copy of the item template, and the first row found
                                // across all actions becomes firstDbRow. A key with no row is
                                // logged and contributes nothing.
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    LicenseInfoDs.qryLicenseInfoRow dataRow = (LicenseInfoDs.qryLicenseInfoRow)dt.Rows[0];
                                    LogMessage(CALLER_NAME, 90, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser,
                                        string.Format("Replacing values from database record with {0} columns for item: {1}.",
                                            dataRow.Table.Columns.Count, dataRow.ProductName));
                                    tmpMessage += ReplaceVariables(context, dataRow, dataRow.Table.Columns, emailTemplate);

                                    if (firstDbRow == null)
                                    {
                                        firstDbRow = dataRow;
                                    }
                                }
                                else
                                {
                                    LogMessage(CALLER_NAME, 250, QlmApp.EventType.Error, "ReplaceItemVariables", callingUser,
                                        string.Format("Did not find record for activation key {0} in Db.", strippedKey));
                                }
                            }
                        }

                        // After each mail action, its items are followed by "</br>" in HTML mode
                        // or "\n" otherwise. Two actions therefore give two separators, even when
                        // a key was not found.
                        if (htmlFormat)
                        {
                            message += tmpMessage + "</br>";
                        }
                        else
                        {
                            message += tmpMessage + "\n";
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogMessage(CALLER_NAME, 95, QlmApp.EventType.Error, "ReplaceItemVariables", CallingUser(context), ex.Message);
            }
            return message;
        }

        /// <summary>Sends an email.</summary>
        /// <param name="context">The query context.</param>
        /// <param name="from">The email address to send the mail from.</param>
        /// <param name="fromDisplayName">The display name associated with the email address.</param>
        /// <param name="to">The email address to send the mail to.</param>
        /// <param name="subject">The email subject.</param>
        /// <param name="body">The email body.</param>
        /// <param name="htmlFormat">Indicates if the body contains HTML.</param>
        /// <returns></returns>
        private bool SendMail(HttpContext context, string from, string fromDisplayName, string to, string subject, string body, bool htmlFormat)
        {
            bool result = false;
            try
            {
                // Server, user, port, SSL flag and password are read from the smtp server
                // properties on every call.
                string smtpServer = m_propsMgr.GetServerProperty(context, "smtp", "smtpServer", string.Empty);
                string smtpUser = m_propsMgr.GetServerProperty(context, "smtp", "smtpUser", string.Empty);

                IsUtils.SmtpMailer smtpMailer = new IsUtils.SmtpMailer(fromDisplayName, from,
                                                    smtpServer,
                                                    m_propsMgr.GetServerProperty(context, "smtp", "smtpPort", 0),
                                                    m_propsMgr.GetServerProperty(context, "smtp", "smtpEnableSSL", false),
                                                    smtpUser,
                                                    m_propsMgr.GetServerProperty(context, "smtp", "smtpPassword", string.Empty),
                                                    true);

                string logMsg = "Sending mail to: {0} from {1} using SMTP server {2} with account {3}, HTML: {4}. Body: {5}";
                // The log entry includes the full message body.
                string message = string.Format(logMsg, to, from, smtpServer, smtpUser, htmlFormat.ToString(), body);

                LogMessage(CALLER_NAME, 100, QlmApp.EventType.Information, "SendMail", CallingUser(context), message);

                // An empty sender address falls back to the smtpFrom property for the address
                // passed to SendMail.
                if (string.IsNullOrEmpty(from))
                {
                    from = m_propsMgr.GetServerProperty(context, "smtp", "smtpFrom", string.Empty);
                }

                result = smtpMailer.SendMail(from, fromDisplayName, to, string.Empty, string.Empty, subject, body, htmlFormat, null, out _, out string error);
                if (result == false)
                {
                    LogMessage(CALLER_NAME, 220, QlmApp.EventType.Error, "SendMail", CallingUser(context), error);
                }
            }
            catch (Exception ex)
            {
                LogMessage(CALLER_NAME, 105, QlmApp.EventType.Error, "SendMail", CallingUser(context), ex.Message);
                // After logging, the exception is thrown on to the caller.
                throw ex;
            }
            return result;
        }
        /// <summary>Loads an HTML file</summary>
        /// <param name="context">The query context.</param>
        /// <param name="templateFile">The full path to the file.</param>
        /// <returns>The file content. Empty string when not found.</returns>
        private string LoadTemplate(HttpContext context, string templateFile)
        {
            string template = string.Empty;
            try
            {
                // A missing file or a read failure is logged and gives an empty string.
                // FileShare.Read lets other readers open the file at the same time.
                if (File.Exists(templateFile))
                {
                    using (FileStream fs = new FileStream(templateFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // The decoder keeps its state between chunks, so a character split
                        // across two 1000-byte chunks is decoded whole.
                        Decoder decoder = Encoding.UTF8.GetDecoder();
                        Byte[] buffer = new Byte[1000];
                        int read = 0;
                        while ((read = fs.Read(buffer, 0, 1000)) != 0)
                        {
                            // The array is sized by GetCharCount for exactly this chunk, so no
                            // padding characters are appended.
                            char[] chars = new char[decoder.GetCharCount(buffer, 0, read)];
                            decoder.GetChars(buffer, 0, read, chars, 0);
                            template += new string(chars);
                        }
                    }
                }
                else
                {
                    LogMessage(CALLER_NAME, 110, QlmApp.EventType.Error, "LoadTemplate", CallingUser(context), string.Format("The file {0} does not exist", templateFile));
                }
            }
            catch (Exception ex)
            {
                LogMessage(CALLER_NAME, 115, QlmApp.EventType.Error, "LoadTemplate", CallingUser(context), ex.Message);
            }

            return template;
        }

        #region Logging
        /// <summary>
        /// Logs information in the database.
        /// </summary>
        /// <param name="source">The name of the calling source.</param>
        /// <param name="eventID">The ID of the log event.</param>
        /// <param name="eventType">The event type.</param>
        /// <param name="category">The name of the caller.</param>
        /// <param name="user">The user.</param>
        /// <param name="details">Additional log information.</param>
        private void LogMessage(string source, int eventID, QlmApp.EventType eventType, string category, string user, string details)
        {
            try
            {
                // Example: with m_loggingLevel 3, a type value of 1 or 2 passes, and a value of 4
                // fails because 3 & 4 is 0. A type value of 0 always passes, since any mask ANDed
                // with 0 equals 0.
                int currentType = (int)eventType;

                if ((m_loggingLevel & currentType) == currentType)
                {
                    EventLogTableAdapter tableAdapter = new EventLogTableAdapter();

                    if (string.IsNullOrEmpty(ConnectionString) == false)
                    {
                        tableAdapter.Connection.ConnectionString = ConnectionString;
                    }

                    // The event is stored through a new adapter with the current local time and
                    // trimmed details. Any exception, including one from a null details string, is
                    // swallowed and not passed to the caller.
                    tableAdapter.AddEvent(source, eventID, (short)eventType, DateTime.Now, category, user, details.Trim());
                }
            }
            catch { }
        }
        /// <summary>
        /// Gets the name of the calling user.
        /// </summary>
        /// <param name="context">The query context.</param>
        /// <returns>Current user name or empty string on error.</returns>
        private string CallingUser(HttpContext context)
        {
            // The name comes from the authenticated identity; when it is empty, the remote IP
            // address is used instead. A null context, or any failure, returns whatever had been
            // set, which starts as an empty string.
            string user = string.Empty;

            try
            {
                if (context != null)
                {
                    user = context.User.Identity.Name;
                    if (string.IsNullOrEmpty(user))
                    {
                        try
                        {
                            user = context.Features.Get<IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
                        }
                        catch { }
                    }
                }
            }
            catch { }

            return user;
        }

        #endregion
        #endregion

        #region Read HTML

        /// <summary> Sets the modified date in an email template.</summary>
        /// <param name="headNode">The head node.</param>
        /// <param name="modifiedDate">The modified date.</param>
        /// <param name="errorMessage">[Output] The error message.</param>
        /// <returns>True on success.</returns>
        private static bool LoadModifiedDate(HtmlNode headNode, out DateTime modifiedDate, out string errorMessage)
        {
            // Only meta children of the node passed in are examined. Names "modifiedDate" and
            // "qlm-modifiedDate" match case-sensitively. The content attribute, or else the value
            // attribute, must hold exactly yyyy-MM-dd HH:mm:ss, parsed with the invariant culture.
            // The first matching meta that has either attribute wins. A malformed value gives
            // false with a message, and modifiedDate stays at DateTime.MinValue.
            bool result = true;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;

            try
            {
                HtmlNodeCollection metaNodes = headNode.SelectNodes("meta");
                foreach (HtmlNode node in metaNodes)
                {
                    HtmlAttribute attr = node.Attributes["name"];
                    if ((attr == null) == false)
                    {
                        if (attr.Value == "modifiedDate" || attr.Value == "qlm-modifiedDate")
                        {
                            attr = node.Attributes["content"];
                            if ((attr == null))
                            {
                                attr = node.Attributes["value"];
                            }
                            if ((attr == null) == false)
                            {
                                modifiedDate = DateTime.ParseExact(attr.Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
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

        /// <summary>Uses the HTML title to save the email subject in an HTML file. Headers are preserved.</summary>
        /// <param name="filename">The full path to the file.</param>
        /// <param name="content">The email subject</param>
        /// <param name="modifiedDate">The modified date.</param>
        public static void SaveSubject(string filename, string content, DateTime modifiedDate)
        {
            try
            {
                HtmlDocument htmlDoc = new HtmlDocument();
                htmlDoc.Load(filename);

                HtmlNode titleNode = htmlDoc.DocumentNode.SelectSingleNode("//title");
                if ((titleNode == null) == false)
                {
                    // The subject is set as inner HTML, so markup in content is kept as markup
                    // rather than shown as text.
                    titleNode.InnerHtml = content;
                }

                // A minimum date is replaced by the current local time, so a saved template always
                // carries a usable date.
                if (modifiedDate == DateTime.MinValue)
                {
                    modifiedDate = DateTime.Now;
                }

                HtmlNode headNode = titleNode.ParentNode;

                // The name and format match what LoadModifiedDate reads back. The first date meta
                // element, the one it reads, is updated; a new one is appended only when none exists.
                HtmlNode node = headNode.SelectSingleNode("meta[@name='modifiedDate' or @name='qlm-modifiedDate']");
                if (node == null)
                {
                    node = htmlDoc.CreateElement("meta");
                    node.Attributes.Add("name", "qlm-modifiedDate");
                    headNode.AppendChild(node);
                }
                // content is overwritten in place. LoadModifiedDate reads content before value, so
                // a leftover value attribute on the same element is ignored.
                node.SetAttributeValue("content", modifiedDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));

                // The edited document is saved over the file it was loaded from.
                htmlDoc.Save(filename);
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "SaveSubject", 230, "QlmEmailTemplatesMgr");
            }
        }

        /// <summary>Saves the email body in an HTML file.</summary>
        /// <param name="folder">The full path to the folder the file is in.</param>
        /// <param name="filename">The full path to the file.</param>
        /// <param name="content">The email body.</param>
        private void SaveTemplate(string folder, string filename, string content)
        {
            try
            {
                // Whatever extension filename has, the file is written as the folder plus its base
                // name plus ".html". An existing file is overwritten, and StreamWriter's default
                // UTF-8 encoding matches the UTF-8 decoding in the file overload of LoadTemplate.
                filename = Path.Combine(folder, Path.GetFileNameWithoutExtension(filename) + FILE_EXTENSION);

                using (StreamWriter sw = new StreamWriter(filename))
                {
                    sw.Write(content);
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "SaveTemplate", 245, "QlmEmailTemplatesMgr");
            }
        }

        /// <summary>Gets the email subject from the text file beside the template.</summary>
        /// <param name="filename">The full path to the file.</param>
        /// <returns>The email subject</returns>
        private static string LoadSubjectFromTitle(string filename)
        {
            string subject = string.Empty;

            try
            {
                // The .txt file with the template's base name in the same folder is used. Only its
                // first line becomes the subject, so an empty file gives null from ReadLine and a
                // missing file gives an empty string.
                filename = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + ".txt");

                if (File.Exists(filename))
                {
                    using (System.IO.StreamReader reader = System.IO.File.OpenText(filename))
                    {
                        subject = reader.ReadLine();
                    }
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.WriteException(exc, "LoadSubjectFromTitle", 90, "QlmEmailTemplatesMgr");
            }

            return subject;
        }
        #endregion
    }
}
