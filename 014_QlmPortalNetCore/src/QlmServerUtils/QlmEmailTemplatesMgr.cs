/*
 * Loads, packages, unpackages and renders email templates, then sends the rendered mail. Templates
 * come from an HTML folder or from a database table. Folders or table rows can be zipped into an
 * Open Packaging Conventions package, and a package can be written back into the table. To send,
 * LoadTemplate fetches a body by name, ParseTemplate cuts out the repeated item section, and
 * ParseAndReplaceEmail fills it once per license key. ReplaceVariables then fills `%Column%`
 * placeholders from license rows, and QlmSendMailUtils sends the result. Every step logs through
 * LogEvent, which is gated by `_loggingLevel`, and most failures are logged and swallowed instead
 * of thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Net.Http;
using System.Text;
using System.Linq;
using System.Globalization;
using System.Data;
using HtmlAgilityPack;
using QlmServerHelper;
using CalneLio;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;

namespace QlmServerUtils
{
    public partial class QlmEmailTemplatesMgr
    {
        /// <summary>
        /// Extension LoadEmailTemplates searches for when it lists a template folder; the subject
        /// is read from a sibling file with the same base name and a .txt extension.
        /// </summary>
        private const string SETTINGS_TYPE = ".html";
        private const string c_ModuleName = "QlmEmailTemplatesMgr";
        /// <summary>
        /// Marker that appears twice in a template: the text between the two markers is the
        /// per-item section repeated for every license key, and one marker is left behind as the
        /// insertion point.
        /// </summary>
        private const string c_ItemTemplate = "%ItemTemplate%";
        private QlmContext _qlmContext = null;
        /// <summary>
        /// Tags DeconstructEmail looks for when it splits a body into header, content and footer.
        /// </summary>
        private const string c_contentStartTag = "***qlm_content_start***";
        private const string c_contentEndTag = "***qlm_content_end***";
        private const string c_contentTable = "***qlm_table***";
        private const string c_contentTableStart = "***qlm_table_start***";
        QlmServerPropertyMgr _qlm;

        /// <summary>
        /// Bitmask tested in LogEvent; an event is stored only when every bit of its event-type
        /// value is also set here. The email methods overwrite it with their loggingLevel argument
        /// before they log anything.
        /// </summary>
        private int _loggingLevel = (int)QlmBaseSettings.LogLevel.Normal;
        /// <summary>
        /// Filled by LoadEmailTemplates and exposed through EmailTemplates; the list is cleared on
        /// each load.
        /// </summary>
        private List<QlmEmailTemplate> _emailTemplates = new List<QlmEmailTemplate>();
        /// <summary>
        /// .NET date format string applied to DateTime columns in ReplaceVariables, using the
        /// invariant culture. With the default "d" a date renders as MM/dd/yyyy.
        /// </summary>
        private string _datetimeFormat = "d";
        /// <summary>
        /// Separator written in place of commas and semicolons in the EnabledFeatures value; when
        /// it is empty, trailing separators are trimmed instead.
        /// </summary>
        private string _featurez = "";


        /// <summary>
        /// `cek` is passed only to the server-property manager, which later supplies the SMTP
        /// sender and license-key grouping settings. A null or empty emailDateFormat keeps the
        /// default "d".
        /// </summary>
        public QlmEmailTemplatesMgr(QlmContext qlmContext, string cek,  string emailDateFormat)
        {
            _qlm = new QlmServerPropertyMgr(qlmContext, cek);
            _qlmContext = qlmContext;
            if (! string.IsNullOrEmpty(emailDateFormat))
            {
                _datetimeFormat = emailDateFormat;
            }        
        }
        #region method list EmailTemplate
        /// <summary>
        /// Rebuilds `_emailTemplates` from every .html file in the folder. Each body is the full
        /// HTML text. The subject is the full contents of a .txt file with the same base name, or
        /// it stays unset when no such file exists. A missing folder leaves the list empty, and a
        /// file that fails to read is logged and skipped while the rest still load.
        /// </summary>
        public void LoadEmailTemplates(string emailTemplatesFolder)
        {
            string TemplateName = null;
            _emailTemplates.Clear();
            try
            {
                if (Directory.Exists(emailTemplatesFolder))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(emailTemplatesFolder);
                    FileInfo[] filesInDir = directoryInfo.GetFiles("*" + SETTINGS_TYPE);
                    if (filesInDir != null)
                    {
                        foreach (FileInfo fileInfo in filesInDir)
                        {
                            try
                            {
                                QlmEmailTemplate qlmEmailTemplate = new QlmEmailTemplate();
                                qlmEmailTemplate.FullPath = fileInfo.FullName;
                                qlmEmailTemplate.Name = Path.GetFileNameWithoutExtension(fileInfo.FullName);
                                // Derives the subject file from the HTML file's name:
                                // folder/Welcome.html pairs with folder/Welcome.txt.
                                TemplateName = Path.Combine(fileInfo.DirectoryName, qlmEmailTemplate.Name + ".txt");
                                if (File.Exists(TemplateName))
                                {
                                    using (StreamReader sr = new StreamReader(TemplateName))
                                    {
                                        qlmEmailTemplate.Subject = sr.ReadToEnd();
                                    }
                                }
                                using (StreamReader sr = new StreamReader(fileInfo.FullName))
                                {
                                    qlmEmailTemplate.Body = sr.ReadToEnd();
                                }
                                _emailTemplates.Add(qlmEmailTemplate);
                            }
                            catch (Exception ex)
                            {
                                IsUtils.IsApp.WriteException(ex, "LoadEmailTemplates (2)", 31, "QlmEmailTemplates");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "LoadEmailTemplates (2)", 36, "QlmEmailTemplates");
            }
        }        

        /// <summary>
        /// Writes every file in the folder whose name matches "*.txt*" into a new package at
        /// packagePath, replacing any existing file there. Each file becomes a maximally compressed
        /// part with an empty content type and a package-level relationship. A file that fails is
        /// logged and left out, and the method still returns true once the package has been
        /// written.
        /// </summary>
        public bool PackageEmailTemplates(string packagePath, string folder)
        {
            bool ret = false;
            try
            {
                using (Package package = Package.Open(packagePath, FileMode.Create))
                {
                    string[] data = Directory.GetFiles(folder, "*.txt*");
                    for (int i = 0; i < data.Length; i++)
                    {
                        string filename = data[i];
                        try
                        {
                            // The part URI is built from the bare file name, so two files with the
                            // same name cannot both be added; CreatePart would throw for the
                            // second and it would be logged and skipped.
                            Uri partUriDocument = PackUriHelper.CreatePartUri(new System.Uri(Path.GetFileName(filename), UriKind.Relative));
                            PackagePart packagePartDocument = package.CreatePart(partUriDocument, "", CompressionOption.Maximum);

                            // The part's stream is written before the relationship is created, so
                            // a file that cannot be opened gets neither a part body nor a
                            // relationship.
                            using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                            {
                                // Copy the data to the Document Part
                                CopyStream(fileStream, packagePartDocument.GetStream());
                            }

                            package.CreateRelationship(packagePartDocument.Uri, TargetMode.Internal, @"http://Quantum_License_Manager.com");
                        }
                        catch (Exception ex)
                        {
                            IsUtils.IsApp.WriteException(ex, "PackageEmailTemplates (2)", 107, "QlmEmailTemplatesMgr");
                        }
                    }
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "PackageEmailTemplates (2)", 238, "QlmEmailTemplatesMgr");
            }
            return ret;
        }

        /// <summary>
        /// Packs every row of the email-template table into an in-memory package. The part name is
        /// the row's TemplateName and the part body is the EmailBody encoded as UTF-8. If a
        /// connection string is configured it overrides the table adapter's default connection. A
        /// row that fails is logged and skipped, as in the folder overload.
        /// </summary>
        public bool PackageEmailTemplates(ref byte[] emailTemplates)
        {
            bool ret = false;
            try
            {
                EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter EmailTemplatesTableAdapter = new EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                if (_qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(_qlmContext.ConnectionString))
                    {
                        EmailTemplatesTableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                    }
                }
                // The stream is read only after the using block disposes the package, because the
                // package finishes writing its zip contents on close; ToArray still works on a
                // closed MemoryStream.
                MemoryStream stream = new MemoryStream();
                using (Package package = Package.Open(stream, FileMode.Create))
                {
                    PackagePart packagePartDocument = null;
                    foreach (EmailTemplatesDs.EmailTemplatesRow dr in EmailTemplatesTableAdapter.GetData().Rows)
                    {
                        try
                        {
                            Uri partUriDocument = PackUriHelper.CreatePartUri(new System.Uri(dr.TemplateName, UriKind.Relative));
                            packagePartDocument = package.CreatePart(partUriDocument, "", CompressionOption.Maximum);

                            CopyStream(new MemoryStream(Encoding.UTF8.GetBytes(dr.EmailBody)), packagePartDocument.GetStream());

                            package.CreateRelationship(packagePartDocument.Uri, TargetMode.Internal, @"http://Quantum_License_Manager.com");
                        }
                        catch (Exception ex)
                        {
                            IsUtils.IsApp.WriteException(ex, "PackageEmailTemplates (3)", 255, "QlmEmailTemplatesMgr");
                        }
                    }
                    ret = true;
                }
                // Runs even when a row failed, so the caller receives whatever parts were written;
                // it is skipped only when an exception escapes the whole block.
                emailTemplates = stream.ToArray();
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "PackageEmailTemplates (3)", 261, "QlmEmailTemplatesMgr");
            }
            return ret;
        }

        /// <summary>
        /// Returns all template names joined with semicolons, each followed by a separator and with
        /// a trailing ".txt" removed case-insensitively. For example, rows "Welcome.txt" and
        /// "Invoice" give "Welcome;Invoice;".
        /// </summary>
        public bool GetEmailTemplatesName(out string emailTemplates)
        {
            bool ret = false;
            emailTemplates = String.Empty;
            try
            {
                EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter EmailTemplatesTableAdapter = new EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                if (_qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(_qlmContext.ConnectionString))
                    {
                        EmailTemplatesTableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                    }
                }
                foreach (EmailTemplatesDs.EmailTemplatesRow dr in EmailTemplatesTableAdapter.GetEmailTemplatesNames().Rows)
                {
                    try
                    {
                        string templateName = dr.TemplateName;
                        if (templateName.EndsWith(".txt", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Cuts exactly the four characters of the suffix, so "Report.TXT"
                            // becomes "Report".
                            templateName = templateName.Substring(0, templateName.Length - ".txt".Length);
                        }
                        emailTemplates += templateName + ";";
                    }
                    catch (Exception ex)
                    {
                        IsUtils.IsApp.WriteException(ex, "GetEmailTemplatesName", 87, "QlmEmailTemplatesMgr");
                    }
                }
                ret = true;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "GetEmailTemplatesName", 279, "QlmEmailTemplatesMgr");
            }
            return ret;
        }

        /// <summary>
        /// Stores the raw package bytes as ETemplate.pack inside targetFolder and hands that path
        /// to the three-argument overload, which does the actual extraction. Any exception is
        /// logged and then rethrown, unlike the other methods here, which return false.
        /// </summary>
        public bool UnpackageEmailTemplates(byte[] emailTemplates, string targetFolder, bool serverOverwrite)
        {
            bool ret = false;
            try
            {
                string emailTemplate = Path.Combine(targetFolder, "ETemplate.pack");
                File.WriteAllBytes(emailTemplate, emailTemplates);
                ret = UnpackageEmailTemplates(emailTemplate, targetFolder, serverOverwrite);
                return ret;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "UnpackageEmailTemplates (1)", 50, "QlmEmailTemplatesMgr");
                throw ex;
            }
        }

        /// <summary>
        /// Replaces the whole email-template table with the parts of the given package. The table
        /// is emptied first and each part is then inserted with its subject and modification date
        /// read from the part's own HTML. A part that fails is logged and skipped. True means the
        /// package could be opened and iterated, not that every part was stored.
        /// </summary>
        public bool UnpackageEmailTemplates(byte[] emailTemplates)
        {
            bool ret = false;
            try
            {
                EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter EmailTemplatesTableAdapter = new EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                if (_qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(_qlmContext.ConnectionString))
                    {
                        EmailTemplatesTableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                    }
                }
                // DeleteAll runs before the package is opened, so if the bytes are not a valid
                // package the exception lands in the outer catch after the rows are already gone.
                EmailTemplatesTableAdapter.DeleteAll();
                using (Package package = Package.Open(new MemoryStream(emailTemplates), FileMode.Open))
                {
                    foreach (PackagePart packagePart in package.GetParts())
                    {
                        try
                        {
                            using (Stream source = packagePart.GetStream())
                            {
                                // Only parts whose content type is not "application/xml" are
                                // stored as templates.
                                if (packagePart.ContentType != "application/xml")
                                {
                                    byte[] fileContent = new byte[source.Length];
                                    // The whole part is read with a single Read call sized to the
                                    // part's reported length.
                                    source.Read(fileContent, 0, (int)source.Length);

                                    string fileName = Path.GetFileName(packagePart.Uri.ToString());
                                    // Part URIs are percent-encoded, so a part for "My
                                    // Template.txt" is named "My%20Template.txt"; decoding
                                    // restores the original name that LoadTemplate later searches
                                    // for.
                                    fileName = System.Web.HttpUtility.UrlDecode(fileName);
                                    DateTime modifiedDateLocal = IsUtils.IsDate.MinSqlValue;
                                    string subject, errorMessage;
                                    // A failed metadata parse is only logged. The body is still
                                    // stored, with whatever subject and date were parsed before
                                    // the failure.
                                    if (LoadMetaData(fileContent, out subject, out modifiedDateLocal, out errorMessage) == false)
                                    {
                                        IsUtils.IsApp.WriteError("MetaData is empty: " + fileName + "," + errorMessage, 81, "QlmEmailTemplatesMgr");
                                    }
                                    string emailBody = Encoding.UTF8.GetString(fileContent);
                                    // A date no later than the SQL minimum means no usable
                                    // modification date was found; this includes the
                                    // DateTime.MinValue set when a title exists but no date meta
                                    // tag does. The row is then stored with a null date.
                                    if (modifiedDateLocal > IsUtils.IsDate.MinSqlValue)
                                    {
                                        EmailTemplatesTableAdapter.AddEmailTemplate(fileName, subject, emailBody, modifiedDateLocal);
                                    }
                                    else
                                    {
                                        EmailTemplatesTableAdapter.AddEmailTemplate(fileName, subject, emailBody, null);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            IsUtils.IsApp.WriteException(ex, "UnpackageEmailTemplates (1)", 98, "QlmEmailTemplatesMgr");
                        }
                    }
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "UnpackageEmailTemplates (1)", 97, "QlmEmailTemplatesMgr");
            }
            return ret;
        }


        /// <summary>
        /// Sends one email for a single activation key. The key is wrapped in a one-item action
        /// list so that it can go through the same template pipeline as order emails. After the
        /// pipeline runs, the authorization-code placeholder is filled, or the QR-code placeholder
        /// when an image string is supplied; only one of the two is ever replaced. The result
        /// reports success or failure; exceptions are logged and reflected as result false.
        /// </summary>
        public IsUtils.SoSendMailResult EmailAuthorizationCode(string emailTemplate, string email, string activationKey, string authorizationCode, int loggingLevel, string QRCodeImage)
        {
            IsUtils.SoSendMailResult res = new IsUtils.SoSendMailResult();
            res.result = false;
            try
            {
                _loggingLevel = loggingLevel;
                Brilanor.WebHookAction action = new Brilanor.WebHookAction();
                action.emailTemplate = emailTemplate;
                List<Brilanor.WebHookAction> actions = new List<Brilanor.WebHookAction>(1);

                bool htmlFormat = true;
                LogEvent(c_ModuleName, 100, QlmApp.EventType.Information, "EmailAuthorizationCode", CallingUser(_qlmContext.HttpContext), string.Format("EmailTemplate: {0}, HtmlFormat: {1}.", emailTemplate, htmlFormat.ToString()));
                // LoadTemplate decides htmlFormat from whether the .txt-named database entry
                // exists, and that flag later chooses the separator between rendered items.
                string emailTemplateFile = LoadTemplate(_qlmContext.HttpContext, emailTemplate, out htmlFormat, out string emailSubject);

                string emailBody = string.Empty;
                string ItemTemplate = string.Empty;
                emailBody = ParseTemplate(_qlmContext.HttpContext, emailTemplateFile, out ItemTemplate);

                action.sendMail = true;
                action.keys = activationKey;
                actions.Add(action);

                // firstDbRow is the license row for the key; it supplies the placeholders in the
                // body's header and footer and in the subject.
                string emailBodyAll = ParseAndReplaceEmail(_qlmContext.HttpContext, emailBody, ItemTemplate, actions, htmlFormat, out CalneLio.LicenseInfoDs.qryLicenseInfoRow firstDbRow);
                if (string.IsNullOrEmpty(QRCodeImage))
                {
                    emailBodyAll = emailBodyAll.Replace("***qlm-authorizationCode***", authorizationCode);
                }
                else
                {
                    emailBodyAll = emailBodyAll.Replace("***qlm-QRCode***", QRCodeImage);
                }

                if (firstDbRow != null)
                {
                    // The subject comes from the database row and can contain the same `%Column%`
                    // placeholders as the body. It is left as stored when the key matched no
                    // license row.
                    emailSubject = ReplaceVariables(_qlmContext.HttpContext, firstDbRow, firstDbRow.Table.Columns, emailSubject);
                }

                // The sender address is the smtp/smtpFrom server property. The display name falls
                // back to that same address when smtpFromDisplayName is not set.
                string smtpServer = _qlm.GetServerProperty(_qlmContext.HttpContext, "smtp", "smtpFrom");
                string displayName = _qlm.GetServerProperty(_qlmContext.HttpContext, "smtp", "smtpFromDisplayName", smtpServer);

                res = new QlmSendMailUtils(_qlmContext, _qlm, loggingLevel).SendMail(_qlm, _qlmContext.HttpContext, smtpServer, displayName, email, "", "", emailSubject, emailBodyAll);                
                if (res.result == false)
                {
                    LogEvent(c_ModuleName, 460, QlmApp.EventType.Information, "EmailAuthorizationCode", CallingUser(_qlmContext.HttpContext), res.errorMessage);
                }
            }
            catch (Exception ex)
            {
                LogEvent(c_ModuleName, 472, QlmApp.EventType.Information, "EmailAuthorizationCode", CallingUser(_qlmContext.HttpContext), ex.Message);
            }
            return res;
        }

        /// <summary>
        /// Renders and sends an order email covering every action whose sendMail flag is set. When
        /// no template name is passed, the first action that names a template supplies it. The
        /// recipient is the Email of the first license row found. If none is found the address
        /// stays empty, a warning is logged, and the send is still attempted.
        /// </summary>
        public IsUtils.SoSendMailResult EmailOrderInformation(HttpContext context, List<Brilanor.WebHookAction> actions, string emailTemplate, string cc, string bcc, int loggingLevel)
        {
            IsUtils.SoSendMailResult res = new IsUtils.SoSendMailResult();
            _loggingLevel = loggingLevel;

            if (string.IsNullOrEmpty(emailTemplate))
            {
                // A null actions list skips template discovery here; later, ReplaceItemVariables
                // catches the failure from iterating null and returns an empty item section.
                if(actions != null)
                    foreach (Brilanor.WebHookAction action in actions) { 
                        if (!string.IsNullOrEmpty(action.emailTemplate))
                        {
                            emailTemplate = action.emailTemplate;
                            break;
                        }
                    }
            }

            bool htmlFormat = true;
            LogEvent(c_ModuleName, 10, QlmApp.EventType.Information, "EmailOrderInformation", CallingUser(context), string.Format("Email Template: {0}, Mail format HTML: {1}", emailTemplate, htmlFormat.ToString()));
            string emailSubject ;
            string emailTemplateFile = LoadTemplate(context, emailTemplate, out htmlFormat, out emailSubject);

            string emailBody = string.Empty;
            string ItemTemplate = string.Empty;
            emailBody = ParseTemplate(context, emailTemplateFile, out ItemTemplate);


            string emailBodyAll = ParseAndReplaceEmail(context, emailBody, ItemTemplate, actions, htmlFormat, out CalneLio.LicenseInfoDs.qryLicenseInfoRow firstDbRow);
            if (firstDbRow != null)
            {
                emailSubject = ReplaceVariables(context, firstDbRow, firstDbRow.Table.Columns, emailSubject);
            }

            string smtpServer = _qlm.GetServerProperty(context, "smtp", "smtpFrom");
            string displayName = _qlm.GetServerProperty(context, "smtp", "smtpFromDisplayName", smtpServer);

            string toEmail = string.Empty;
            // Only the first license row decides the recipient, even when the actions carry keys
            // for several customers.
            if (firstDbRow != null)
            {
                toEmail = firstDbRow.Email;
                LogEvent(c_ModuleName, 12, QlmApp.EventType.Information, "EmailOrderInformation", CallingUser(context), "Customer Email: " + toEmail);
            }
            else
            {
                LogEvent(c_ModuleName, 13, QlmApp.EventType.Warning, "EmailOrderInformation", CallingUser(context), "First DB Row is null.");
            }

            QlmSendMailUtils qMail = new QlmSendMailUtils(_qlmContext, _qlm, loggingLevel);
            // cc and bcc are passed through unchanged; EmailAuthorizationCode passes empty strings
            // in their place.
            res = qMail.SendMail(_qlm, context, smtpServer, displayName, toEmail, cc, bcc, emailSubject, emailBodyAll);
            if (res.result == false)
            {
                LogEvent(c_ModuleName, 295, QlmApp.EventType.Error, "EmailOrderInformation", CallingUser(context), res.errorMessage);
            }
            return res;
        }
        #endregion method list EmailTemplate

        #region public properties
        /// <summary>
        /// Returns the live list, not a copy, so changes the caller makes are visible to this
        /// manager.
        /// </summary>
        public List<QlmEmailTemplate> EmailTemplates
        {
            get { return _emailTemplates; }
            set { _emailTemplates = value; }
        }

        /// <summary>
        /// Reads and writes the connection string held by the shared context, so setting it affects
        /// every adapter created afterwards. It reads as empty and writes are ignored while the
        /// context is null.
        /// </summary>
        public string ConnectionString
        {
            get {
                if(_qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(_qlmContext.ConnectionString))
                    {
                        return _qlmContext.ConnectionString;
                    }
                }
                return string.Empty;
            }
            set {
                if (_qlmContext != null)
                {
                    _qlmContext.ConnectionString = value;
                }
            }
        }
        #endregion public properties

        /// <summary>
        /// Reads the subject from the HTML `&lt;head&gt;&lt;title&gt;` of a stream and the
        /// modification date from the title's parent head. Unlike the byte-array overload, it keeps
        /// a literal "QLM Subject" title, starts the date at DateTime.MinValue and leaves
        /// errorMessage empty on a parse error. A document without a title returns true with an
        /// empty subject.
        /// </summary>
        public static bool LoadMetaData(Stream stream, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            bool ret = true;

            subject = string.Empty;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;
            try
            {
                HtmlAgilityPack.HtmlDocument htmlDoc = new HtmlAgilityPack.HtmlDocument();
                htmlDoc.Load(stream);
                HtmlAgilityPack.HtmlNode head = htmlDoc.DocumentNode.SelectSingleNode("//head/title");
                if (head != null)
                {
                    subject = head.InnerText;
                    ret = LoadModifiedDate(head.ParentNode, out modifiedDate, out errorMessage);
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "LoadMetaData", 401, "QlmEmailTemplatesMgr");
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Byte-array form used by UnpackageEmailTemplates. The date starts at the SQL minimum so
        /// that "no title" and "no date" can be told apart from a real date by a greater-than test.
        /// "QLM Subject" is treated as an unset placeholder and cleared.
        /// </summary>
        public static bool LoadMetaData(byte[] htmlContent, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            bool ret = true;

            subject = string.Empty;
            modifiedDate = IsUtils.IsDate.MinSqlValue;
            errorMessage = string.Empty;
            try
            {
                HtmlAgilityPack.HtmlDocument htmlDoc = new HtmlAgilityPack.HtmlDocument();

                MemoryStream stream = new MemoryStream(htmlContent);
                htmlDoc.Load(stream);

                HtmlAgilityPack.HtmlNode head = htmlDoc.DocumentNode.SelectSingleNode("//head/title");
                if (head != null)
                {
                    subject = head.InnerText;
                    if (subject == "QLM Subject")
                    {
                        subject = string.Empty;
                    }
                    ret = LoadModifiedDate(head.ParentNode, out modifiedDate, out errorMessage);
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "LoadMetaData", 470, "QlmEmailTemplatesMgr");
                errorMessage = "Error parsing HTML: " + ex.Message;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Reads the subject and date from an HTML file. When the title is empty or is the "QLM
        /// Subject" placeholder, the subject falls back to the first line of the matching .txt
        /// file. A parse error sets errorMessage and returns false.
        /// </summary>
        public static bool LoadSubject(string filename, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            bool ret = true;
            subject = string.Empty;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;
            try
            {
                HtmlAgilityPack.HtmlDocument htmlDoc = new HtmlAgilityPack.HtmlDocument();
                htmlDoc.Load(filename);
                HtmlAgilityPack.HtmlNode head = htmlDoc.DocumentNode.SelectSingleNode("//head/title");
                if (head != null)
                {
                    subject = head.InnerText;
                    ret = LoadModifiedDate(head.ParentNode, out modifiedDate, out errorMessage);
                }
                if (string.IsNullOrEmpty(subject) || subject == "QLM Subject")
                {
                    //Load text file
                    subject = ReadTextSubject(filename);
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "LoadSubject", 555, "QlmEmailTemplatesMgr");
                errorMessage = "Error parsing HTML: " + ex.Message;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Wraps the path in a FileInfo; an invalid path is logged and reported as not read-only.
        /// </summary>
        public static bool IsReadOnly(string filename)
        {
            bool ret = false;
            try
            {
                FileInfo fileInfo = new FileInfo(filename);
                return IsReadOnly(fileInfo);
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "IsReadOnly", 564, "QlmEmailTemplatesMgr");
            }
            return ret;
        }

        /// <summary>
        /// A template is read-only when the file system marks it so, or when its metadata paragraph
        /// says so. The metadata paragraph is the first `&lt;p&gt;` directly under html/body with
        /// class "EmailTemplateMetaData". Its qlm-ReadOnly or qlm-readonly attribute is parsed as a
        /// bool, so "true" in any letter case counts. A missing or unparsable value, no such
        /// paragraph, or a load error all give false.
        /// </summary>
        public static bool IsReadOnly(FileInfo fileInfo)
        {
            bool ret = false;
            try
            {
                if (fileInfo == null)
                    return false;

                if (fileInfo.IsReadOnly)
                    return true;

                HtmlAgilityPack.HtmlDocument htmlDoc = new HtmlAgilityPack.HtmlDocument();
                htmlDoc.Load(fileInfo.FullName);
                HtmlAgilityPack.HtmlNodeCollection collection = htmlDoc.DocumentNode.SelectNodes("html/body/p");
                if (collection == null)
                    return false;

                foreach (var p in collection)
                {
                    if (p != null)
                    {
                        HtmlAgilityPack.HtmlAttribute attribute = p.Attributes["class"];
                        if (attribute != null)
                        {
                            if (attribute.Value == "EmailTemplateMetaData")
                            {
                                HtmlAgilityPack.HtmlAttribute attribute1 = p.Attributes["qlm-ReadOnly"];
                                if (attribute1 == null)
                                    attribute1 = p.Attributes["qlm-readonly"];
                                // Only the first metadata paragraph is examined; later ones are
                                // ignored even if the first lacks the attribute.
                                if (attribute1 == null)
                                    break;
                                bool.TryParse(attribute1.Value, out ret);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "IsReadOnly", 3514, "QlmEmailTemplatesMgr");
            }
            return ret;
        }
        /// <summary>
        /// Splits a template body into header, content and footer around the marker tags. With
        /// neither the content start tag nor the table start tag present, the whole body becomes
        /// content and the header and footer stay empty.
        /// </summary>
        public static void DeconstructEmail(string body, out string header, out string content, out string footer)
        {
            #region check template
            string tableStartTag;
            header = string.Empty;
            footer = string.Empty;
            content = string.Empty;
            int ix = body.IndexOf(c_contentStartTag);
            if (ix == -1)
            {
                tableStartTag = "***qlm_table_start***";
                // Table form. For "H***qlm_table_start***C***qlm_content_end***F" both tags are 21
                // characters long, so ix is 1 and ix1 is 23. That gives header "H", content "C"
                // (from index 22, length 1) and footer "F" (from index 44).
                ix = body.IndexOf(tableStartTag);
                int ix1;
                ix1 = body.IndexOf(c_contentEndTag);
                if (ix1 == -1)
                {
                    // Without an end tag, the content is taken to stop 21 characters before the
                    // end of the body, and the footer is the empty substring at the body's end.
                    ix1 = body.Length - c_contentEndTag.Length;
                }

                if (ix != -1)
                {
                    header = body.Substring(0, ix);
                    content = body.Substring(ix + tableStartTag.Length, ix1 - ix - tableStartTag.Length);
                    footer = body.Substring(ix1 + c_contentEndTag.Length);
                    return;
                }

                content = body;
                return;
            }
            else
            {
                // Content-tag form: the start tag is removed from the body first, and the header,
                // content and footer are then cut at positions found by searching for the content
                // end tag.
                body = body.Replace(c_contentStartTag, "");
                ix -= c_contentStartTag.Length;

                int ixStart, ixEnd, ixFooter1;
                ixEnd = body.IndexOf(c_contentEndTag, ix);
                ixStart = body.IndexOf(c_contentEndTag, ixEnd);
                ixFooter1 = body.IndexOf(";***qlm_content_end***", ixStart);

                footer = body.Substring(ixFooter1);

                ixEnd = body.IndexOf(c_contentEndTag, ixEnd + 6);

                content = body.Substring(ixEnd, ixStart - ixEnd + 6);
                header = body.Substring(0, ixEnd);
                return;
            }
            #endregion check template
        }
        #region private methods List EmailTemplate
        /// <summary>
        /// Scans the head's `&lt;meta&gt;` children for the first one named "modifiedDate" or
        /// "qlm-modifiedDate". It reads that element's content attribute, or its value attribute
        /// when content is absent, and parses it as "yyyy-MM-dd HH:mm:ss" in the invariant culture.
        /// This is the same format SaveSubject writes. A parse failure returns false with a
        /// message, and the date stays at DateTime.MinValue when nothing matches.
        /// </summary>
        private static bool LoadModifiedDate(HtmlAgilityPack.HtmlNode headNode, out DateTime modifiedDate, out string errorMessage)
        {
            bool ret = true;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;
            try
            {
                foreach (HtmlNode node in headNode.SelectNodes("meta"))
                {
                    HtmlAttribute attribute = node.Attributes["name"];
                    if (attribute != null)
                    {
                        if (attribute.Value == "modifiedDate" || attribute.Value == "qlm-modifiedDate")
                        {
                            attribute = node.Attributes["content"];
                            if (attribute == null)
                            {
                                attribute = node.Attributes["value"];
                            }
                            if (attribute != null)
                            {
                                modifiedDate = DateTime.ParseExact(attribute.Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "LoadModifiedDate", 240, c_ModuleName);
                ret = false;
                errorMessage = "Error reading modified date: " + ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// Rewrites an HTML template in place. The title's inner HTML is set to the given subject,
        /// and a qlm-modifiedDate meta element is appended to the head, using the current UTC time
        /// when no date is given. Each call appends another meta element, and LoadModifiedDate
        /// reads the first matching one. Errors, including a template without a title, are logged
        /// and the file is left unsaved.
        /// </summary>
        public static void SaveSubject(string filename, string content, DateTime modifiedDate)
        {
            try
            {
                HtmlAgilityPack.HtmlDocument htmlDoc = new HtmlAgilityPack.HtmlDocument();
                htmlDoc.Load(filename);
                HtmlAgilityPack.HtmlNode head = htmlDoc.DocumentNode.SelectSingleNode("//head/title");
                if (head != null)
                {
                    // The subject is assigned as HTML, so markup in it becomes part of the title
                    // element.
                    head.InnerHtml = content;
                }
                if (modifiedDate == DateTime.MinValue)
                {
                    modifiedDate = DateTime.UtcNow;
                }
                HtmlNode newHtmlNode = htmlDoc.CreateElement("meta");
                newHtmlNode.Attributes.Add("name", "qlm-modifiedDate");
                newHtmlNode.Attributes.Add("content", modifiedDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                head.ParentNode.AppendChild(newHtmlNode);
                htmlDoc.Save(filename);
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "SaveSubject", 668, "QlmEmailTemplatesMgr");
            }
        }

        /// <summary>
        /// Resolves the caller name for logging and delegates to the string overload.
        /// </summary>
        private string GetEmailTemplateFromDB(HttpContext context, string emailTemplate, out string emailSubject)
        {
            string callingUser = CallingUser(context);
            return GetEmailTemplateFromDB(callingUser, emailTemplate, out emailSubject);
        }
        /// <summary>
        /// Returns the EmailBody of the first row the table adapter finds for the given name, and
        /// that row's subject, or empty strings when there is no row. The subject is copied only
        /// when the body is non-empty. Database errors are logged and produce an empty result.
        /// </summary>
        private string GetEmailTemplateFromDB(string callingUser, string emailTemplate, out string emailSubject)
        {
            string SettingsXml = string.Empty;
            emailSubject = string.Empty;
            try
            {
                EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter EmailTemplatesTableAdapter = new EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                if (!string.IsNullOrEmpty(_qlmContext.ConnectionString))
                {
                    EmailTemplatesTableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                }
                EmailTemplatesDs.EmailTemplatesDataTable EmailTemplatesDataTable = EmailTemplatesTableAdapter.GetEmailTemplate(emailTemplate);
                if (EmailTemplatesDataTable != null && EmailTemplatesDataTable.Rows.Count > 0)
                {
                    EmailTemplatesDs.EmailTemplatesRow dr = (EmailTemplatesDs.EmailTemplatesRow)EmailTemplatesDataTable.Rows[0];
                    SettingsXml = dr.EmailBody;
                    if (!string.IsNullOrEmpty(SettingsXml))
                    {
                        emailSubject = dr.EmailSubject;
                        LogEvent(c_ModuleName, 271, QlmApp.EventType.WriteFlow, "GetEmailTemplateFromDB", callingUser, string.Format("EmailTemplate {0} loaded from db.", emailTemplate));
                    }
                    else
                    {
                        LogEvent(c_ModuleName, 148, QlmApp.EventType.Information, "GetEmailTemplateFromDB", callingUser, string.Format("Email template {0} is empty.", emailTemplate));
                    }
                }
                else
                {
                    LogEvent(c_ModuleName, 25, QlmApp.EventType.WriteFlow, "GetEmailTemplateFromDB", callingUser, string.Format("Email template:{0} is not in the DB.", emailTemplate));
                }
            }
            catch (Exception ex)
            {
                LogEvent(c_ModuleName, 23, QlmApp.EventType.WriteFlow, "GetEmailTemplateFromDB", callingUser, string.Format("Error loading {0} from the DB: {1}", emailTemplate, ex.Message));
            }
            return SettingsXml;
        }

        /// <summary>
        /// Resolves the caller name for logging and delegates to the string overload.
        /// </summary>
        public string LoadTemplate(HttpContext context, string emailTemplate, out bool htmlFormat, out string emailSubject)
        {
            string callingUser = CallingUser(context);
            return LoadTemplate(callingUser, emailTemplate, out htmlFormat, out emailSubject);
        }

        /// <summary>
        /// Looks a template up by name in the database and reports whether it should be sent as
        /// HTML. A name without a .txt extension is first tried as name + ".txt"; if that entry has
        /// content it is used with htmlFormat true. Otherwise the name is looked up as given with
        /// htmlFormat false. A name that already ends in .txt gets htmlFormat true and is looked up
        /// as given. For example, "Welcome" tries "Welcome.txt" and then "Welcome".
        /// </summary>
        public string LoadTemplate(string callingUser, string emailTemplate, out bool htmlFormat, out string emailSubject)
        {
            string emailTemplateFile = string.Empty;
            htmlFormat = false;
            emailSubject = string.Empty;
            try
            {
                // The extension comparison ignores case, so "Welcome.TXT" takes the second branch.
                if (string.Compare(Path.GetExtension(emailTemplate), ".txt", true) != 0)
                {
                    emailTemplateFile = emailTemplate + ".txt";
                    emailTemplateFile = GetEmailTemplateFromDB(callingUser, emailTemplateFile, out emailSubject);
                    if (string.IsNullOrEmpty(emailTemplateFile))
                    {
                        //Email template is empty. Send email using plain text.
                        htmlFormat = false;
                    }
                    else
                    {
                        //Email template has content. Send email using html format.
                        htmlFormat = true;
                    }
                }
                else
                {
                    htmlFormat = true;
                }

                //If email template in HTML format is empty then try to get the Email template in plain text format.
                if (string.IsNullOrEmpty(emailTemplateFile))
                {
                    // The second lookup can replace the subject from the first lookup with the one
                    // stored under the plain name.
                    emailTemplateFile = GetEmailTemplateFromDB(callingUser, emailTemplate, out emailSubject);
                }
                else
                {
                    LogEvent(c_ModuleName, 150, QlmApp.EventType.WriteFlow, "LoadTemplate", callingUser, emailTemplateFile);
                }
            }
            catch (Exception ex)
            {
                LogEvent(c_ModuleName, 32, QlmApp.EventType.Error, "LoadTemplate", callingUser, ex.Message);
            }

            // An empty result is logged as an error but still returned; callers go on to render
            // and send an empty body.
            if (string.IsNullOrEmpty(emailTemplateFile))
            {
                LogEvent(c_ModuleName, 662, QlmApp.EventType.Error, "LoadTemplate", callingUser, string.Format("Email Template {0} could not be read.", emailTemplate));
            }

            return emailTemplateFile;
        }

        /// <summary>
        /// Separates the per-item section from the rest of the template. For
        /// "H%ItemTemplate%ROW%ItemTemplate%F" the item template is "ROW" and the body becomes
        /// "H%ItemTemplate%F", keeping one marker as the insertion point. With a single marker or
        /// none, the body is the template unchanged and the item template stays empty.
        /// </summary>
        private string ParseTemplate(HttpContext context, string template, out string ItemTemplate)
        {
            ItemTemplate = string.Empty;
            string emailBody = string.Empty;
            try
            {
                using (StringReader sr = new StringReader(template))
                {
                    string emailTemplate = sr.ReadToEnd();
                    int ix = emailTemplate.IndexOf(c_ItemTemplate, 0);
                    int ixClose = -1;
                    if (ix != -1)
                    {
                        LogEvent(c_ModuleName, 50, QlmApp.EventType.Verbose, "ParseTemplate", CallingUser(context), "Found item template.");
                        ixClose = emailTemplate.IndexOf(c_ItemTemplate, ix + c_ItemTemplate.Length);
                        if (ixClose != -1)
                        {
                            LogEvent(c_ModuleName, 55, QlmApp.EventType.Verbose, "ParseTemplate", CallingUser(context), "Found end item template.");
                            // The opening marker is at index 1 and the closing one at 18, so this
                            // reads 3 characters starting at index 15.
                            ItemTemplate = emailTemplate.Substring(ix + c_ItemTemplate.Length, ixClose - ix - c_ItemTemplate.Length);
                            emailBody = emailTemplate.Substring(0, ix) + c_ItemTemplate + emailTemplate.Substring(ixClose + c_ItemTemplate.Length);
                        }
                        else
                        {
                            emailBody = emailTemplate;
                            LogEvent(c_ModuleName, 60, QlmApp.EventType.Warning, "ParseTemplate", CallingUser(context), "Missing end item template.");
                        }
                    }
                    else
                    {
                        emailBody = emailTemplate;
                        LogEvent(c_ModuleName, 65, QlmApp.EventType.Information, "ParseTemplate", CallingUser(context), "This is a one item template.");
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(c_ModuleName, 70, QlmApp.EventType.Error, "ParseTemplate", CallingUser(context), ex.Message);
            }
            LogEvent(c_ModuleName, 75, QlmApp.EventType.Verbose, "ParseTemplate", CallingUser(context), string.Format("Item template: {0}", ItemTemplate));
            return emailBody;
        }

        /// <summary>
        /// Replaces every `%ColumnName%` in message with that column's value from the row.
        /// Placeholders that do not match a column are left untouched, and matching is
        /// case-sensitive. Before the replacement loop it ensures an EnabledFeatures column exists
        /// and fills it from the product, version and features columns. Each column is handled on
        /// its own, so one bad value is logged and the rest are still replaced.
        /// </summary>
        public string ReplaceVariables(HttpContext context, DataRow dr, DataColumnCollection dgvcols, string message)
        {
            string result = message;
            int i = 0;
            char[] trimChars = new char[] { ',', ';', ' ' };
            string property = string.Empty;

            try
            {
                if (dgvcols != null)
                {
                    // Adding the column changes the schema of the row's table, so every row in
                    // that table gets the column, with an empty default, for later calls as well.
                    if (dgvcols.Contains("EnabledFeatures") == false)
                    {
                        DataColumn dataColumn = new DataColumn("EnabledFeatures", property.GetType());
                        dataColumn.DefaultValue = string.Empty;
                        dgvcols.Add(dataColumn);
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(c_ModuleName, 235, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex.Message);
            }
            #region DB quick search
            try
            {
                // The cast requires ProductID to be stored as an int. If this block fails,
                // EnabledFeatures keeps its existing value, which is empty for a newly added
                // column.
                int ProdId = (int)dr["ProductID"];
                int PMajorVersion = Convert.ToInt32(dr["MajorVersion"]);
                int PMinorVersion = Convert.ToInt32(dr["MinorVersion"]);
                string features = dr["Features"].ToString();
                dr["EnabledFeatures"] = QlmProduct.GetEnabledFeatures(ProdId, PMajorVersion, PMinorVersion, features, ",");
            }
            catch (Exception ex)
            {                
                this.LogEvent(c_ModuleName, 20, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex.Message);
            }
            #endregion DB quick search

            // Collects a "Replaced X with Y" line for each column and logs them together at
            // Verbose level after the loop.
            StringBuilder replaceBuilder = new StringBuilder();
            //Parse for external DB fields
            foreach (DataColumn dc in dgvcols)
            {
                try
                {
                    string fieldName = dc.ToString();
                    string findField = $"%{fieldName}%";
                    string fieldValue = dr[fieldName].ToString();
                    #region Format Date
                    // Dates are re-read from their string form and printed with `_datetimeFormat`,
                    // keeping only the date part. Values no later than the ASP minimum date blank
                    // out the placeholder.
                    if (dc.DataType.ToString() == "System.DateTime" && !string.IsNullOrEmpty(fieldValue))
                    {
                        DateTime date;
                        date = Convert.ToDateTime(fieldValue);
                        if (date > IsUtils.IsDate.MinAspValue)
                        {
                            fieldValue = date.Date.ToString(_datetimeFormat, CultureInfo.InvariantCulture);
                            findField = $"%{fieldName}%";
                            result = result.Replace(findField, fieldValue);
                        }
                        else
                        {
                            result = result.Replace(findField, string.Empty);
                        }
                    }
                    #endregion Format Date
                    #region Format Features (enabled features)
                    else if (fieldName == "EnabledFeatures")
                    {
                        // An empty feature list is shown as the localized "no features selected"
                        // text, not as a blank.
                        if (string.IsNullOrEmpty(fieldValue))
                        {
                            fieldValue = QlmServerUtilsResources.Res_NoFeaturesSelected;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(_featurez))
                            {
                                //replace chars from the database with custom spacers
                                fieldValue = fieldValue.Replace(",", _featurez);
                                fieldValue = fieldValue.Replace(";", _featurez);
                            }
                            else
                            {
                                // Trailing commas, semicolons and spaces are stripped, so "A, B, "
                                // becomes "A, B".
                                fieldValue = fieldValue.TrimEnd(trimChars);
                                fieldValue = fieldValue.TrimEnd(trimChars);
                            }
                        }
                        // After the custom-separator replacement a trailing ';' or ',' can remain,
                        // and these checks remove it; the text resource is non-empty, so indexing
                        // its last character is safe.
                        if (!string.IsNullOrEmpty(fieldValue))
                        {
                            if (fieldValue[fieldValue.Length - 1] == ';')
                            {
                                fieldValue = fieldValue.TrimEnd(';');
                            }
                            if (fieldValue[fieldValue.Length - 1] == ',')
                            {
                                fieldValue = fieldValue.TrimEnd(',');
                            }
                        }
                        result = result.Replace(findField, fieldValue);
                    }
                    #endregion Format Features (enabled features)
                    #region Format activation key
                    else
                    {
                        // License keys are regrouped for display by the license library. The group
                        // sizes come from the options/licenseKeyFormatGroupSize and
                        // licenseKeyFormatMaxGroupSize server properties, each defaulting to 5.
                        if (fieldName == "ActivationKey" || fieldName == "ComputerKey")
                        {
                            int licenseKeyFormatGroupSize = _qlm.GetServerProperty(context, "options", "licenseKeyFormatGroupSize", 5);
                            int licenseKeyFormatMaxGroupSize = _qlm.GetServerProperty(context, "options", "licenseKeyFormatMaxGroupSize", 5);
                            fieldValue = QlmLicenseLib.QlmLicense.FormatLicenseKey(fieldValue.Trim(), licenseKeyFormatGroupSize, licenseKeyFormatMaxGroupSize);
                        }
                        //replace values
                        result = result.Replace(findField, fieldValue);
                    }
                    #endregion Format activation key
                    // The logged value is the formatted value. For date columns this line is
                    // reached only after the date branch has already done its replacement.
                    replaceBuilder.AppendFormat("Replaced {0} with {1}.{2}", findField, fieldValue, Environment.NewLine);
                }
                catch (Exception ex)
                {
                    LogEvent(c_ModuleName, 55, QlmApp.EventType.Error, "ReplaceVariables", string.Empty, ex.Message);
                }
                i++;
            }

            LogEvent(c_ModuleName, 56, QlmApp.EventType.Verbose, "ReplaceVariables", string.Empty, replaceBuilder.ToString());

            return result;
        }

        /// <summary>
        /// Writes an event row to the database only when every bit of the event type is set in
        /// `_loggingLevel`. A fresh table adapter is created for each event and uses the configured
        /// connection string when one is present. Details are trimmed. Any failure, including a
        /// database error, is ignored so that logging never interrupts sending.
        /// </summary>
        private void LogEvent(string source, int eventID, QlmApp.EventType eventType, string category, string user, string details)
        {
            try
            {
                int iEvent = (int)eventType;
                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter s_eventLogTableAdapter = null;
                if ((_loggingLevel & iEvent) == iEvent)
                {
                    s_eventLogTableAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    if (!string.IsNullOrEmpty(ConnectionString))
                    {
                        s_eventLogTableAdapter.Connection.ConnectionString = ConnectionString;
                    }
                    s_eventLogTableAdapter.AddEvent(source, eventID, (short)eventType, DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Identifies the caller for log entries: the authenticated user name if there is one,
        /// otherwise the remote IP address of the connection, otherwise an empty string. All errors
        /// are swallowed, so a null context or a missing connection feature gives an empty string.
        /// </summary>
        private string CallingUser(HttpContext context)
        {
            string callingUser = string.Empty;
            try
            {
                if (context != null)
                {
                    callingUser = context.User.Identity.Name;
                    if (string.IsNullOrEmpty(callingUser))
                    {
                        try
                        {
                            IHttpConnectionFeature connection = context.Features.Get<IHttpConnectionFeature>();
                            callingUser = connection?.RemoteIpAddress.ToString();
                        }
                        catch { }
                    }
                }
            }
            catch
            { }
            return callingUser;
        }

        /// <summary>
        /// Builds the final body in two passes. First, every rendered item replaces the
        /// %ItemTemplate% marker, matched case-insensitively. Then the first license row's values
        /// fill the remaining placeholders in the header and footer. Without a license row the
        /// second pass is skipped and header placeholders stay as written. An error returns the
        /// body as it stood before the failing step.
        /// </summary>
        private string ParseAndReplaceEmail(HttpContext context, string emailContent, string ItemTemplate, List<Brilanor.WebHookAction> actions, bool htmlFormat, out CalneLio.LicenseInfoDs.qryLicenseInfoRow firstDbRow)
        {
            firstDbRow = null;
            string emailBodyAll = emailContent;
            string callingUser = CallingUser(context);
            try
            {
                LogEvent(c_ModuleName, 200, QlmApp.EventType.Information, "ParseAndReplaceEmail", callingUser, "Start");
                string emailBody = ReplaceItemVariables(context, ItemTemplate, actions, htmlFormat, out firstDbRow);

                // The item section is inserted before the whole-body pass, so any placeholder left
                // in the rendered items is filled again from the first row.
                emailBodyAll = ReplaceString(emailBodyAll, c_ItemTemplate, emailBody, StringComparison.CurrentCultureIgnoreCase);
                if (firstDbRow != null)
                {
                    emailBodyAll = ReplaceVariables(context, firstDbRow, firstDbRow.Table.Columns, emailBodyAll);
                }
            }
            catch (Exception ex)
            {
                LogEvent(c_ModuleName, 80, QlmApp.EventType.Error, "ParseAndReplaceEmail", callingUser, ex.Message);
            }
            return emailBodyAll;
        }

        /// <summary>
        /// Renders the item template once for each license key found across all actions whose
        /// sendMail flag is set. Output for several keys within one action is concatenated
        /// directly. Each such action's output is followed by "&lt;/br&gt;" in HTML mode or "\n" in
        /// text mode, even when none of its keys was found. The first row found is returned so the
        /// caller can fill the header, footer, subject and recipient.
        /// </summary>
        private string ReplaceItemVariables(HttpContext context, string emailTemplate, List<Brilanor.WebHookAction> actions, bool htmlFormat, out CalneLio.LicenseInfoDs.qryLicenseInfoRow firstDbRow)
        {
            string callingUser = CallingUser(context);
            string emailBodyAll = string.Empty;
            firstDbRow = null;
            try
            {
                LogEvent(c_ModuleName, 205, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser, "Start");
                foreach (Brilanor.WebHookAction action in actions)
                {
                    string emailBody = string.Empty;
                    if (action.sendMail)
                    {
                        string keys = action.keys;
                        if (string.IsNullOrEmpty(keys))
                        {
                            LogEvent(c_ModuleName, 210, QlmApp.EventType.Error, "ReplaceItemVariables", callingUser, "Keys are empty.");
                        }
                        else
                        {
                            LogEvent(c_ModuleName, 215, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser, string.Format("Keys: {0}", keys));
                        }
                        if (!string.IsNullOrEmpty(keys))
                        {
                            // Keys may be separated by semicolons, newlines or commas, and empty
                            // pieces are dropped. For example, "AAAA-BBBB;CCCC" yields "AAAA-BBBB"
                            // and "CCCC", which are then looked up as "AAAABBBB" and "CCCC".
                            char[] separator = { ';', '\n', ',' };
                            foreach (string sKey in keys.Split(separator, StringSplitOptions.RemoveEmptyEntries))
                            {
                                CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter qryLicenseInfoTableAdapter = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
                                if (!string.IsNullOrEmpty(ConnectionString))
                                {
                                    qryLicenseInfoTableAdapter.Connection.ConnectionString = ConnectionString;
                                }
                                string key = sKey.Replace("-", "");
                                // This removes the two-character text backslash-n, not a real
                                // newline; real newlines were already used as separators by the
                                // split.
                                key = key.Replace("\\n", "");

                                // Each key gets its own table adapter and query; only the first
                                // returned row is used.
                                CalneLio.LicenseInfoDs.qryLicenseInfoDataTable qryLicenseInfoDataTable = qryLicenseInfoTableAdapter.GetLicenseInfo(key);
                                LogEvent(c_ModuleName, 85, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser, string.Format("Querying DB for activation key {0}.", key));
                                if (qryLicenseInfoDataTable != null && qryLicenseInfoDataTable.Rows.Count > 0)
                                {
                                    CalneLio.LicenseInfoDs.qryLicenseInfoRow dr = (CalneLio.LicenseInfoDs.qryLicenseInfoRow)qryLicenseInfoDataTable.Rows[0];
                                    LogEvent(c_ModuleName, 90, QlmApp.EventType.Information, "ReplaceItemVariables", callingUser, string.Format("Replacing values from database record with {0} columns for item: {1}.", dr.Table.Columns.Count, dr.ProductName));
                                    emailBody += ReplaceVariables(context, dr, dr.Table.Columns, emailTemplate);
                                    if (firstDbRow == null)
                                    {
                                        firstDbRow = dr;
                                    }
                                }
                                else
                                {
                                    // A key with no matching license is logged with the database
                                    // name and contributes nothing to the body.
                                    LogEvent(c_ModuleName, 250, QlmApp.EventType.Error, "ReplaceItemVariables", callingUser, string.Format("Did not find record for activation key {0} in Db: {1}.", key, qryLicenseInfoTableAdapter.Connection.Database));
                                }
                            }
                        }
                        if (htmlFormat)
                        {
                            emailBodyAll = emailBodyAll + emailBody + "</br>";
                        }
                        else
                        {
                            emailBodyAll = emailBodyAll + emailBody + "\n";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(c_ModuleName, 95, QlmApp.EventType.Error, "ReplaceItemVariables", CallingUser(context), ex.Message);
            }
            return emailBodyAll;
        }

        /// <summary>
        /// Loads email/invoice template files.
        /// </summary>
        /// <param name="templateFile"></param>
        /// <returns></returns>
        private string LoadTemplate(HttpContext context, string templateFile)
        {
            // Reads a template file as UTF-8 in 1000-byte chunks. The Decoder keeps state between
            // reads, so a multibyte character split across two chunks is still decoded correctly.
            // A missing or unreadable file is logged and yields an empty string.
            string template = string.Empty;
            try
            {
                if (File.Exists(templateFile))
                {
                    using (FileStream fs = new FileStream(templateFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        Decoder decoder = new UTF8Encoding().GetDecoder();
                        int read = 0;
                        byte[] buffer = new byte[1000];
                        while ((read = fs.Read(buffer, 0, 1000)) != 0)
                        {
                            char[] chars = new char[decoder.GetCharCount(buffer, 0, read)];
                            decoder.GetChars(buffer, 0, read, chars, 0);
                            template += new string(chars);
                        }
                    }
                }
                else
                {
                    LogEvent(c_ModuleName, 110, QlmApp.EventType.Error, "LoadTemplate", CallingUser(context), string.Format("The file {0} does not exist", templateFile));
                }
            }
            catch (Exception ex)
            {
                LogEvent(c_ModuleName, 115, QlmApp.EventType.Error, "LoadTemplate", CallingUser(context), ex.Message);
            }
            return template;
        }

        /// <summary>
        /// Replaces every occurrence of oldValue using the given comparison, which string.Replace
        /// did not offer for case-insensitive matching. For example, "a%ItemTemplate%b" with
        /// "%itemtemplate%", "X" and an ignore-case comparison gives "aXb". A null s returns null,
        /// and an empty oldValue or no match returns s unchanged.
        /// </summary>
        public string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            try
            {
                if (s == null)
                    return null;

                if (String.IsNullOrEmpty(oldValue))
                    return s;

                int len = oldValue.Length;

                int index = s.IndexOf(oldValue, comparisonType);

                if (index < 0)
                    return s;

                int start = 0;

                StringBuilder sb = new StringBuilder();

                while (index >= 0)
                {
                    sb.Append(s, start, index - start);
                    // A null newValue appends nothing, so matches are simply removed.
                    sb.Append(newValue);

                    // Searching resumes after the replaced text, so occurrences do not overlap and
                    // text inside newValue is never searched.
                    start = index + len;

                    index = s.IndexOf(oldValue, start, comparisonType);
                }

                // Copies the tail that follows the last match.
                sb.Append(s, start, s.Length - start);

                return sb.ToString();
            }
            catch (Exception ex)
            {
                LogEvent(c_ModuleName, 44, QlmApp.EventType.Information, "ReplaceString", string.Empty, ex.Message);
                return s;
            }
        }
        #endregion List EmailTemplate

        #region helper functions
        /// <summary>
        /// Writes content followed by a line break to a .txt file named after the given file's base
        /// name in the given folder, replacing any existing file. Errors are logged.
        /// </summary>
        private void WriteEmailTemplate(string folder, string filename, string content)
        {
            try
            {
                filename = Path.Combine(folder, Path.GetFileNameWithoutExtension(filename) + ".txt");
                using (StreamWriter sw = new StreamWriter(filename))
                {
                    sw.WriteLine(content);
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "WriteEmailTemplate", 629, "QlmEmailTemplates");
            }
        }
        /// <summary>
        /// Returns the first line of the .txt file next to the given file, so folder/Welcome.html
        /// reads folder/Welcome.txt. It returns an empty string when that file is missing and null
        /// when the file is empty.
        /// </summary>
        private static string ReadTextSubject(string filename)
        {
            string subject = string.Empty;
            try
            {
                filename = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + ".txt");
                if (File.Exists(filename))
                {
                    using (StreamReader sr = new StreamReader(filename))
                    {
                        subject = sr.ReadLine();
                    }
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "ReadTextSubject", 641, "QlmBaseSettingsMgr");
            }
            return subject;
        }
        /// <summary>
        /// Copies in 4096-byte blocks until Read returns 0. It neither rewinds the source nor
        /// flushes the target.
        /// </summary>
        private static void CopyStream(Stream source, Stream target)
        {
            byte[] buf = new byte[4096];
            int bytesRead = 0;
            while ((bytesRead = source.Read(buf, 0, 4096)) > 0)
            {
                target.Write(buf, 0, bytesRead);
            }
        }
        // get the raw UTF-16 bytes of a string
        private static byte[] GetStringBytes(string str)
        {
          // Two bytes per char, so "ab" gives 4 bytes; no encoding conversion or byte-order mark
          // is applied.
          byte[] bytes = new byte[str.Length * sizeof(char)];
          System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
          return bytes;
        }
        
        // get the string from its raw UTF-16 bytes
        private static string GetStringFromBytes(byte[] bytes)
        {
          // Inverse of GetStringBytes: 4 bytes give back 2 chars.
          char[] chars = new char[bytes.Length / sizeof(char)];
          System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
          return new string(chars);
        }
        #endregion helper functions
    }
}
