/*
 * Keeps HTML email templates on disk, in a database table and in zip-based Open Packaging
 * containers, and builds and sends license emails from them. LoadEmailTemplates fills an in-memory
 * list from a folder, the PackageEmailTemplates overloads write a folder or the table into a
 * package, and the UnpackageEmailTemplates overloads write a package back to a folder or the
 * table. The email methods load a template from the table, split out its content block, fill
 * license tokens and hand the body to QlmLicenseMgrMethods.CreateAndSendEmail. EmQlmContext
 * supplies the connection string and HttpContext, and EmLoggingLevel gates every LogEvent call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
#pragma warning disable IDE1006 // Naming Styles
namespace QlmServerUtils
{
    public partial class QlmEmailTemplatesMgr
    {
        const string EmHtmlFileExtension = ".html";
        const string EmThisClassName = "QlmEmailTemplatesMgr";
        const string EmDefaultItemTemplateTemplateFileName = "%ItemTemplate%";
        /// <summary>
        /// Set once by the constructor. The table-adapter methods copy its ConnectionString into
        /// each new adapter, and the email methods read its HttpContext.
        /// </summary>
        private QlmServerHelper.QlmContext EmQlmContext;
        const string EmContentBlockStart = "***qlm_content_start***";
        const string EmContentBlockEnd = "***qlm_content_end***";
        const string EmTableCommand = "***qlm_table***";
        const string EmTableCommandStart = "***qlm_table_start***";
        /// <summary>
        /// Built in the constructor from the same context and the cek argument. It reads server
        /// properties such as the sender address, the sender name and the SMTP settings.
        /// </summary>
        private QlmServerPropertyMgr EmServerPropertyMgr;
        /// <summary>
        /// Bit mask read by LogEvent, which writes an event only when every bit of the event type's
        /// value is set here. With 3, a type valued 1 is written (3 &amp; 1 = 1) and a type valued
        /// 4 is dropped (3 &amp; 4 = 0). The email methods overwrite it with their loggingLevel
        /// argument, so later calls on the same instance keep that level.
        /// </summary>
        private int EmLoggingLevel = 3;
        /// <summary>
        /// Cleared and refilled by LoadEmailTemplates. The EmailTemplates property exposes and can
        /// replace this same list.
        /// </summary>
        private List<QlmEmailTemplate> EmEmailTemplates = new List<QlmEmailTemplate>();
        /// <summary>
        /// Holds the string-table default unless the constructor receives a non-empty format.
        /// </summary>
        private string EmEmailDateFormat = StringTable.uza(44401);
        private string EmEmailJournalPath = string.Empty;

        #region - - - - Methods - - - -
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="qlmContext">The context holding the connection string used to save the templates in the database</param>
        /// <param name="cek">The CEK</param>
        /// <param name="emailDateFormat">The email date format</param>
        public QlmEmailTemplatesMgr(QlmServerHelper.QlmContext qlmContext, string cek, string emailDateFormat)
        {
            // Server properties are read through this manager, using the same context that
            // supplies the connection string.
            EmServerPropertyMgr = new QlmServerPropertyMgr(qlmContext, cek);
            EmQlmContext = qlmContext;
            // A null or empty argument keeps the default from the field initializer.
            if (!string.IsNullOrEmpty(emailDateFormat)) EmEmailDateFormat = emailDateFormat;
            return;
        }

        /// <summary>
        /// Loads all of the templates in the specified directory.
        /// </summary>
        /// <param name="emailTemplatesFolder">The directory containing the HTML body email templates</param>
        public void LoadEmailTemplates(string emailTemplatesFolder)
        {
            string thumbnailFileName = null;
            // Cleared before any checks, so a missing folder or a failure leaves the list empty
            // rather than holding the previous load.
            EmEmailTemplates.Clear();
            try
            {
                // A folder that doesn't exist raises no error. The method simply returns with the
                // list empty.
                if (Directory.Exists(emailTemplatesFolder))
                {
                    // Only files in the top folder that match the string-table search pattern are
                    // taken, and each match becomes one template.
                    FileInfo[] files = new DirectoryInfo(emailTemplatesFolder).GetFiles(StringTable.uza(53516));
                    if (files != null)
                    {
                        foreach (var file in files)
                        {
                            // Each file has its own try, so a file that can't be read is reported
                            // through ake.xdn with id 10 and skipped while the loop goes on.
                            try
                            {
                                var emailTemplate = new QlmEmailTemplate();
                                emailTemplate.FileName = file.FullName;
                                // The name without its extension is also the base of the companion
                                // thumbnail file looked up in the same directory.
                                emailTemplate.Name = Path.GetFileNameWithoutExtension(file.FullName);
                                // The thumbnail is optional. It is read only when the companion
                                // file exists, and otherwise Thumbnail keeps its default.
                                thumbnailFileName = Path.Combine(file.DirectoryName, emailTemplate.Name + StringTable.uza(53749));
                                if (File.Exists(thumbnailFileName))
                                {
                                    using (StreamReader sr = new StreamReader(thumbnailFileName))
                                    {
                                        emailTemplate.Thumbnail = sr.ReadToEnd();
                                    }
                                }
                                using (StreamReader sr = new StreamReader(file.FullName))
                                {
                                    emailTemplate.Body = sr.ReadToEnd();
                                }
                                // A template is added only after its body has been read, so a
                                // failed read never leaves a half-filled entry.
                                EmEmailTemplates.Add(emailTemplate);
                            }
                            catch (Exception exception)
                            {
                                ake.xdn(exception, StringTable.uza(53752), 10, StringTable.uza(53741));
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // This catch is reached only by failures in Directory.Exists or GetFiles, before
                // any template is added, so the list is empty when it is reported with id 5.
                ake.xdn(exception, StringTable.uza(53752), 5, StringTable.uza(53741));
            }
            return;
        }

        /// <summary>
        /// Packages the email templates into a .QME data package.
        /// </summary>
        /// <param name="packagePath">The output path of the .QME file</param>
        /// <param name="folder">The folder containing the HTML templates</param>
        /// <returns>True if the operation was successful, otherwise false</returns>
        public bool PackageEmailTemplates(string packagePath, string folder)
        {
            int ctr;
            bool ret = false;
            try
            {
                // FileMode.Create replaces any existing package at packagePath. The parts are
                // written out when the using block disposes the package.
                using (var zip = System.IO.Packaging.Package.Open(packagePath, FileMode.Create))
                {
                    // GetFiles without a SearchOption looks only at the top folder, so subfolders
                    // are not packaged.
                    var files = Directory.GetFiles(folder, StringTable.uza(53302));
                    for (ctr = 0; ctr < files.Length; ++ctr)
                    {
                        string file = files[ctr];
                        try
                        {
                            // The path string from GetFiles is used as a relative URI, and
                            // CreatePartUri turns it into the part name. A path that can't form a
                            // valid part URI throws, and the per-file catch skips that file.
                            var uri = System.IO.Packaging.PackUriHelper.CreatePartUri(new Uri(file, UriKind.Relative));
                            // Each part gets the content type from the string table and maximum
                            // compression, so the unpack methods can check this content type when
                            // reading parts back.
                            var part = zip.CreatePart(uri, StringTable.uza(54134), System.IO.Packaging.CompressionOption.Maximum);
                            // The file is opened read-only and its bytes are copied straight into
                            // the part stream without decoding.
                            using (var fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
                                fileStream.CopyTo(part.GetStream());
                            // A package-level relationship to the part is added, using the
                            // relationship type from the string table.
                            zip.CreateRelationship(part.Uri, System.IO.Packaging.TargetMode.Internal, StringTable.uza(54055));
                        }
                        catch (Exception exception)
                        {
                            // A file that fails is reported with id 20 and left out, and the
                            // remaining files are still packaged.
                            ake.xdn(exception, StringTable.uza(54053), 20, StringTable.uza(54047));
                        }
                    }
                    // True means the package was created and the loop finished. It doesn't mean
                    // every file made it in.
                    ret = true;
                }
            }
            catch (Exception exception)
            {
                // A failure to open or create the package file, or to list the folder, gives false
                // and is reported with id 15.
                ake.xdn(exception, StringTable.uza(54053), 15, StringTable.uza(54047));
            }
            return ret;
        }

        /// <summary>
        /// Packages the email templates stored in the database into a byte array.
        /// </summary>
        /// <param name="emailTemplates">An output byte array which is the packaged email templates</param>
        /// <returns>True if the operation is successful, otherwise false</returns>
        public bool PackageEmailTemplates(ref byte[] emailTemplates)
        {
            System.IO.Packaging.PackagePart part = null;
            bool ret = false;
            try
            {
                // A new adapter is made per call. Its connection string is overridden only when
                // the context has a non-empty one, otherwise the adapter keeps its own default.
                var emailTemplatesTableAdapter = new CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                if (EmQlmContext != null)
                {
                    if (!string.IsNullOrEmpty(EmQlmContext.ConnectionString))
                    {
                        emailTemplatesTableAdapter.Connection.ConnectionString = EmQlmContext.ConnectionString;
                    }
                }
                // The package writes into this stream. It is read with ToArray only after the
                // package's using block has closed it, so the output holds the finished container.
                var memoryStream = new MemoryStream();
                using (var zip = System.IO.Packaging.Package.Open(memoryStream, FileMode.Create))
                {
                    // GetData returns every row. Each row becomes one part named by its
                    // TemplateFileName.
                    foreach (CalneLio.EmailTemplatesDs.EmailTemplatesRow emailTemplate in emailTemplatesTableAdapter.GetData().Rows)
                    {
                        try
                        {
                            var uri = System.IO.Packaging.PackUriHelper.CreatePartUri(new Uri(emailTemplate.TemplateFileName, UriKind.Relative));
                            part = zip.CreatePart(uri, StringTable.uza(55335), System.IO.Packaging.CompressionOption.Maximum);
                            // TemplateContent is stored as UTF-8 bytes. The database unpack
                            // overload decodes parts with the same encoding.
                            new MemoryStream(Encoding.UTF8.GetBytes(emailTemplate.TemplateContent)).CopyTo(part.GetStream());
                            zip.CreateRelationship(part.Uri, System.IO.Packaging.TargetMode.Internal, StringTable.uza(54254));
                        }
                        catch (Exception exception)
                        {
                            // A row that can't become a part, for example because its file name
                            // isn't a valid part URI, is reported with id 30 and skipped.
                            ake.xdn(exception, StringTable.uza(55914), 30, StringTable.uza(56617));
                        }
                    }
                    ret = true;
                }
                // If an exception is thrown before this point, the caller's array is left as it
                // was and false is returned.
                emailTemplates = memoryStream.ToArray();
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(55914), 25, StringTable.uza(56617));
            }
            return ret;
        }

        /// <summary>
        /// Gets the file names of the email templates stored in the database.
        /// </summary>
        /// <param name="emailTemplates">An output string of the file names</param>
        /// <returns>True if the operation is successful, otherwise returns false</returns>
        public bool GetEmailTemplatesName(out string emailTemplates)
        {
            bool ret = false;
            // Starts empty, so a table with no rows yields true and an empty string.
            emailTemplates = string.Empty;
            try
            {
                var emailTemplatesTableAdapter = new CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                if (EmQlmContext != null)
                {
                    if (!string.IsNullOrEmpty(EmQlmContext.ConnectionString))
                    {
                        emailTemplatesTableAdapter.Connection.ConnectionString = EmQlmContext.ConnectionString;
                    }
                }
                foreach (CalneLio.EmailTemplatesDs.EmailTemplatesRow emailTemplate in emailTemplatesTableAdapter.GetTemplateNames().Rows)
                {
                    try
                    {
                        var templateFileName = emailTemplate.TemplateFileName;
                        // The string-table suffix is removed from the end of the name, ignoring
                        // case. A name made of "welcome" followed by that suffix becomes
                        // "welcome", and names without the suffix are kept whole.
                        if (templateFileName.EndsWith(StringTable.uza(56409), StringComparison.OrdinalIgnoreCase))
                        {
                            templateFileName = templateFileName.Substring(0, templateFileName.Length - StringTable.uza(56409).Length);
                        }
                        // Each name is followed by the string-table separator, so two names A and
                        // B give A, separator, B, separator, with a trailing separator at the end.
                        emailTemplates = string.Concat(emailTemplates, templateFileName, StringTable.uza(56366));
                    }
                    catch (Exception exception)
                    {
                        // A bad row is reported with id 300 and left out, while the others are
                        // still listed.
                        ake.xdn(exception, StringTable.uza(49720), 300, StringTable.uza(49682));
                    }
                }
                // True once the query has run and every row has been visited, even if some rows
                // were skipped.
                ret = true;
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(49720), 305, StringTable.uza(49682));
            }
            return ret;
        }

        /// <summary>
        /// Unpackages the email templates into the specified directory.
        /// </summary>
        /// <param name="emailTemplates">The email templates contained in a byte array</param>
        /// <param name="targetFolder">The target directory</param>
        /// <param name="serverOverwrite">Overwrite the server's existing file</param>
        /// <returns>True if the operation is successful, otherwise false</returns>
        public bool UnpackageEmailTemplates(byte[] emailTemplates, string targetFolder, bool serverOverwrite)
        {
            bool ret = false;
            try
            {
                // The bytes are written to a file with a fixed name inside the target folder, and
                // the path overload then reads that file as the package.
                string tempFile = Path.Combine(targetFolder, StringTable.uza(50653));
                File.WriteAllBytes(tempFile, emailTemplates);
                ret = UnpackageEmailTemplates(tempFile, targetFolder, serverOverwrite);
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(50200), 35, StringTable.uza(61728));
                // Unlike the other methods, this overload rethrows after reporting with id 35. A
                // missing target folder or a failed write reaches the caller as an exception
                // instead of false.
                throw exception;
            }
            return ret;
        }

        /// <summary>
        /// Unpackages the .QME file to a directory
        /// </summary>
        /// <param name="packagePath">The .QME file path</param>
        /// <param name="targetFolder">The target directory of the output templates</param>
        /// <param name="serverOverwrite">If true, overwrite the server's newer files, otherwise keep them</param>
        /// <returns>True if the package was processed</returns>
        public bool UnpackageEmailTemplates(string packagePath, string targetFolder, bool serverOverwrite)
        {
            string theFile = null;
            DateTime currentTime = DateTime.MinValue;
            string comment = null;
            string detail = null;
            bool ret = false;
            try
            {
                // FileMode.Open requires the package to exist. If it can't be opened, this is
                // reported with id 40 and false is returned.
                using (var package = System.IO.Packaging.Package.Open(packagePath, FileMode.Open))
                {
                    foreach (System.IO.Packaging.PackagePart part in package.GetParts())
                    {
                        try
                        {
                            using (Stream bytesStream = part.GetStream())
                            {
                                // Parts with the string-table content type are skipped. The
                                // continue leaves the using block, so the part stream is still
                                // disposed.
                                if (string.Equals(part.ContentType, StringTable.uza(61725)))
                                {
                                    continue;
                                }
                                // The buffer is sized to the whole part. Read may return fewer
                                // bytes than asked, so the loop keeps reading until the buffer is
                                // full or the stream ends.
                                var bytes = new byte[bytesStream.Length];
                                int offset = 0;
                                int read;
                                while (offset < bytes.Length && (read = bytesStream.Read(bytes, offset, bytes.Length - offset)) > 0)
                                    offset += read;
                                bytesStream.Close();
                                // The part URI is unescaped, and its leading slashes are trimmed
                                // so that Path.Combine treats it as relative to the target folder
                                // and not as a rooted path. For example "/a%20b.html" becomes "a
                                // b.html" inside targetFolder.
                                theFile = Path.Combine(targetFolder, Uri.UnescapeDataString(part.Uri.ToString()).TrimStart('/', '\\'));
                                theFile = QlmFileHelper.CanonicalFilename(theFile);
                                // Any part whose resolved path falls outside targetFolder, such as
                                // one whose name climbs out through "..", is skipped without being
                                // written.
                                if (!IsInsideFolder(targetFolder, theFile))
                                {
                                    continue;
                                }
                                currentTime = DateTime.MinValue;
                                // Whether or not the metadata can be read, the part is still
                                // written. Success is logged with the embedded date and subject,
                                // and failure goes to the warning log with the detail text.
                                if (LoadMetaData(bytes, out comment, out currentTime, out detail))
                                {
                                    Logger.wns(string.Format(StringTable.uza(62599), theFile, currentTime.ToString(StringTable.uza(63282)), comment),
                                        270, StringTable.uza(63280));
                                }
                                else
                                {
                                    Logger2.wtr(string.Format(StringTable.uza(63080), theFile, detail), 310, StringTable.uza(63280));
                                }
                                // An existing file decides the path. If its UTC write time equals
                                // the embedded date, it is skipped as unchanged. If it is newer
                                // and serverOverwrite is false, it is kept. Otherwise it is backed
                                // up and replaced. A part without a date leaves currentTime at
                                // MinValue, so any existing file counts as newer.
                                if (File.Exists(theFile))
                                {
                                    DateTime fileTime = File.GetLastWriteTimeUtc(theFile);
                                    if (fileTime == currentTime)
                                    {
                                        Logger.wns(string.Format(StringTable.uza(62997), theFile), 275, StringTable.uza(63280));
                                        continue;
                                    }
                                    // For example, a file last written at 10:00 UTC and a package
                                    // date of 09:00 skip the part unless serverOverwrite is true.
                                    // A package date of 11:00 always replaces the file.
                                    if (fileTime > currentTime)
                                    {
                                        if (!serverOverwrite)
                                        {
                                            Logger.wns(string.Format(StringTable.uza(63155), theFile, serverOverwrite), 280, StringTable.uza(63280));
                                            continue;
                                        }
                                    }
                                    string Msg = string.Format(StringTable.uza(63871), theFile, fileTime.ToString(StringTable.uza(63282)),
                                        currentTime.ToString(StringTable.uza(63282)), serverOverwrite);
                                    Logger.wns(Msg, 290, StringTable.uza(63280));
                                    // The backup folder sits under the target folder and is
                                    // created on first use. The existence check guards the move
                                    // that follows.
                                    var backupFolder = Path.Combine(targetFolder, StringTable.uza(63990));
                                    if (!Directory.Exists(backupFolder))
                                        Directory.CreateDirectory(backupFolder);
                                    if (Directory.Exists(backupFolder))
                                    {
                                        string extension = Path.GetExtension(theFile);
                                        string fileName = Path.GetFileNameWithoutExtension(theFile);
                                        string separator = StringTable.uza(65461);
                                        DateTime now = DateTime.Now;
                                        // The backup name is the original name, the string-table
                                        // separator, the current local time in the string-table
                                        // format, and the original extension. Files backed up in
                                        // the same second can therefore get the same name if the
                                        // format has no finer unit.
                                        var backupFileName = string.Concat(fileName, separator, now.ToString(StringTable.uza(65124)), extension);
                                        backupFileName = Path.Combine(backupFolder, backupFileName);
                                        try
                                        {
                                            // A failed move is reported with id 285 and doesn't
                                            // stop the part. The write below then overwrites the
                                            // original file in place.
                                            File.Move(theFile, backupFileName);
                                        }
                                        catch (Exception exception)
                                        {
                                            ake.xdn(exception, string.Format(StringTable.uza(65081), theFile), 285, StringTable.uza(63280));
                                        }
                                    }
                                }
                                // FileMode.Create creates the file or truncates an existing one,
                                // and the raw part bytes are written unchanged.
                                using (var fileStream = new FileStream(theFile, FileMode.Create))
                                {
                                    using (var writer = new BinaryWriter(fileStream))
                                    {
                                        writer.Write(bytes);
                                    }
                                }
                                // The embedded UTC date becomes the file's write time. This is the
                                // value the equality check above compares against when the same
                                // package is unpacked again. Parts without a date keep the time of
                                // this write.
                                if (currentTime > DateTime.MinValue)
                                    File.SetLastWriteTime(theFile, currentTime.ToLocalTime());
                            }
                        }
                        catch (Exception exception)
                        {
                            // A part that fails is reported with id 45, and the loop moves on to
                            // the next part.
                            ake.xdn(exception, StringTable.uza(65211), 45, StringTable.uza(63280));
                        }
                    }
                    // True means the package was opened and every part was visited, not that every
                    // part was written.
                    ret = true;
                }
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(65211), 40, StringTable.uza(63280));
            }
            return ret;
        }

        /// <summary>
        /// Unpackages the email templates to a database
        /// </summary>
        /// <param name="emailTemplates">The email templates in a byte array</param>
        /// <returns>True if the operation is successful, otherwise false</returns>
        public bool UnpackageEmailTemplates(byte[] emailTemplates)
        {
            string TemplateFileName = null;
            string subject = null;
            DateTime ModifyDate = DateTime.MinValue;
            string errorMessage = null;
            bool ret = false;
            try
            {
                var emailTemplatesTableAdapter = new CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                if (EmQlmContext != null)
                {
                    if (!string.IsNullOrEmpty(EmQlmContext.ConnectionString))
                    {
                        emailTemplatesTableAdapter.Connection.ConnectionString = EmQlmContext.ConnectionString;
                    }
                }

                // All rows are deleted before the package is opened, so the table is already empty
                // even if the byte array turns out not to be a readable package.
                emailTemplatesTableAdapter.DeleteAllRows();

                using (var zip = System.IO.Packaging.Package.Open(new MemoryStream(emailTemplates), FileMode.Open))
                {
                    foreach (System.IO.Packaging.PackagePart part in zip.GetParts())
                    {
                        try
                        {
                            using (Stream bytesStream = part.GetStream())
                            {
                                // Parts with the string-table content type are skipped, and their
                                // stream is disposed as the using block exits.
                                if (string.Equals(part.ContentType, StringTable.uza(57360)))
                                {
                                    continue;
                                }
                                // The same read loop as the folder overload fills the buffer,
                                // because a single Read may return only part of the data.
                                var bytes = new byte[bytesStream.Length];
                                int offset = 0;
                                int read;
                                while (offset < bytes.Length && (read = bytesStream.Read(bytes, offset, bytes.Length - offset)) > 0)
                                    offset += read;
                                // The unescaped part URI, after CanonicalFilename, becomes the
                                // stored file name. No leading slash is trimmed and no folder
                                // check is made, since nothing is written to disk.
                                TemplateFileName = Uri.UnescapeDataString(part.Uri.ToString());
                                TemplateFileName = QlmFileHelper.CanonicalFilename(TemplateFileName);
                                ModifyDate = DateTime.MinValue;
                                // A template whose metadata can't be read is still inserted after
                                // a warning with id 315. Its subject is whatever LoadMetaData
                                // left, possibly empty.
                                if (!LoadMetaData(bytes, out subject, out ModifyDate, out errorMessage))
                                {
                                    Logger2.wtr(string.Format(StringTable.uza(57551), TemplateFileName, errorMessage), 315, StringTable.uza(58232));
                                }
                                // The bytes are decoded as UTF-8, matching the encoding used when
                                // the database overload of PackageEmailTemplates builds its parts.
                                string content = Encoding.UTF8.GetString(bytes);
                                // A template without a readable date is stored with a null modify
                                // date rather than DateTime.MinValue.
                                if (ModifyDate == DateTime.MinValue)
                                {
                                    emailTemplatesTableAdapter.Insert(TemplateFileName, subject, content, null);
                                }
                                else
                                {
                                    emailTemplatesTableAdapter.Insert(TemplateFileName, subject, content, ModifyDate);
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // A part that fails to insert is reported with id 55. The others are
                            // still inserted into the emptied table.
                            ake.xdn(exception, StringTable.uza(58195), 55, StringTable.uza(58232));
                        }
                    }
                    ret = true;
                }
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(58195), 50, StringTable.uza(58232));
            }
            return ret;
        }

        #region - - - - Email Methods  - - - -
        /// <summary>
        /// Sends an authorization code email using an email template.
        /// </summary>
        /// <param name="emailTemplate">A HTML email template</param>
        /// <param name="email">Email address of the recipient of the authorization code email</param>
        /// <param name="activationKey">The activation key</param>
        /// <param name="authorizationCode">The authorization code</param>
        /// <param name="loggingLevel">The logging level</param>
        /// <param name="QRCodeImage">Optional QR-Code image</param>
        /// <returns>The result of sending the email</returns>
        public IsUtils.SoSendMailResult EmailAuthorizationCode(string emailTemplate, string email, string activationKey, string authorizationCode, int loggingLevel, string QRCodeImage)
        {
            bool htmlFormat = false;
            string subject = null;
            string template = null;
            string content = null;
            string body = null;
            List<Brilanor.WebHookAction> actions = null;
            Brilanor.WebHookAction webHookAction = null;
            CalneLio.LicenseInfoDs.qryLicenseInfoRow Info = null;
            string emailBody = null;
            string fromName = null;
            var ret = new IsUtils.SoSendMailResult();
            ret.result = false;
            try
            {
                // This overwrites the instance-wide level, so it also applies to later LogEvent
                // calls made by other methods on this instance.
                EmLoggingLevel = loggingLevel;
                // The true value is used only for the log message. LoadTemplate sets htmlFormat
                // again through its out parameter.
                htmlFormat = true;
                LogEvent(StringTable.uza(58311), 10, QlmApp.EventType.Information, StringTable.uza(58272), GetCallingUser(EmQlmContext.HttpContext),
                    string.Format(StringTable.uza(58265), emailTemplate, htmlFormat.ToString()));
                template = LoadTemplate(EmQlmContext.HttpContext, emailTemplate, out htmlFormat, out subject);
                content = string.Empty;
                // The template is split into a body and a content block. BuildEmailBody fills the
                // block with license data and puts it back into the body.
                body = SplitTemplateContent(EmQlmContext.HttpContext, template, out content);
                // A single action carries the activation key and the template name, with sendMail
                // set. BuildEmailBody passes it to LoadLicenseInfo, which returns the license row
                // used for the tokens.
                actions = new List<Brilanor.WebHookAction>(1);
                webHookAction = new Brilanor.WebHookAction();
                webHookAction.keys = activationKey;
                webHookAction.emailTemplate = emailTemplate;
                webHookAction.sendMail = true;
                actions.Add(webHookAction);
                emailBody = BuildEmailBody(EmQlmContext.HttpContext, body, content, actions, htmlFormat, out Info);
                // Only one token is filled. With no QR image, the authorization code replaces its
                // token. With an image, the image string replaces the QR token and the code token
                // is left as it is.
                if (string.IsNullOrEmpty(QRCodeImage))
                    emailBody = emailBody.Replace(StringTable.uza(58038), authorizationCode);
                else
                    emailBody = emailBody.Replace(StringTable.uza(58006), QRCodeImage);
                // Subject tokens are filled only when a license row was found. Otherwise the
                // subject stays as stored with the template.
                if (Info != null)
                {
                    subject = ReplaceLicenseInfoTokens(EmQlmContext.HttpContext, Info, Info.Table.Columns, subject);
                }
                // The sender address defaults to empty, and the sender name defaults to that
                // address when its own property isn't set.
                string fromAddress = EmServerPropertyMgr.GetServerProperty(EmQlmContext.HttpContext, StringTable.uza(58745), StringTable.uza(58695), string.Empty);
                fromName = EmServerPropertyMgr.GetServerProperty(EmQlmContext.HttpContext, StringTable.uza(58745), StringTable.uza(58702), fromAddress);
                string licenseEmail = string.Empty;
                if (Info != null)
                {
                    licenseEmail = Info.Email;
                }
                // The recipient is the email argument, with no cc or bcc.
                ret = QlmLicenseMgrMethods.CreateAndSendEmail(
                    QlmLicenseMgrMethods.EmailLogInformation(EmQlmContext, EmServerPropertyMgr, loggingLevel),
                    EmServerPropertyMgr,
                    EmQlmContext.HttpContext,
                    fromAddress,
                    fromName,
                    email,
                    string.Empty,
                    string.Empty,
                    subject,
                    emailBody,
                    null);
                // A send that failed without throwing is logged as an error with id 261. The
                // result, including its error message, is still returned.
                if (!ret.result)
                {
                    LogEvent(StringTable.uza(58311), 261, QlmApp.EventType.Error, StringTable.uza(58272), GetCallingUser(EmQlmContext.HttpContext), ret.errorMessage);
                }
            }
            catch (Exception exception)
            {
                // An exception anywhere above is logged with id 260. The method then returns the
                // result as it stands, which is the initial one with result false if sending never
                // finished.
                LogEvent(StringTable.uza(58311), 260, QlmApp.EventType.Error, StringTable.uza(58272), GetCallingUser(EmQlmContext.HttpContext), exception.Message);
            }
            return ret;
        }

        /// <summary>
        /// Email order information for an order.
        /// </summary>
        /// <param name="context">The http context</param>
        /// <param name="actions">Additional web hook actions</param>
        /// <param name="emailTemplate">An optional email template</param>
        /// <param name="cc">Carbon copy addresses</param>
        /// <param name="bcc">Blind carbon copy addresses</param>
        /// <param name="loggingLevel">The logging level</param>
        /// <returns>SoSendMailResult</returns>
        public IsUtils.SoSendMailResult EmailOrderInformation(Microsoft.AspNetCore.Http.HttpContext context, List<Brilanor.WebHookAction> actions, string emailTemplate, string cc, string bcc, int loggingLevel)
        {
            string subject = null;
            string template = null;
            string content = null;
            string body = null;
            CalneLio.LicenseInfoDs.qryLicenseInfoRow Info = null;
            string emailBody = null;
            string fromName = null;
            string toAddress = null;
            IsUtils.SoSendMailResult ret = new IsUtils.SoSendMailResult();
            EmLoggingLevel = loggingLevel;
            // When no template is given, the first action with a non-empty emailTemplate supplies
            // it. If none has one, LoadTemplate later logs that no template was found and the body
            // is empty.
            if (string.IsNullOrEmpty(emailTemplate))
            {
                if (actions != null)
                {
                    foreach (Brilanor.WebHookAction a in actions)
                    {
                        if (!string.IsNullOrEmpty(a.emailTemplate))
                        {
                            emailTemplate = a.emailTemplate;
                            break;
                        }
                    }
                }
            }
            // This value is only logged. LoadTemplate replaces it with the format found for the
            // template.
            bool htmlFormat = true;
            LogEvent(StringTable.uza(58822), 10, QlmApp.EventType.Information, StringTable.uza(60953), GetCallingUser(context),
                string.Format(StringTable.uza(61139), emailTemplate, htmlFormat.ToString()));
            // The method has no try/catch of its own, so an exception from any of the calls that
            // follow reaches the caller.
            template = LoadTemplate(context, emailTemplate, out htmlFormat, out subject);
            content = string.Empty;
            body = SplitTemplateContent(context, template, out content);
            emailBody = BuildEmailBody(context, body, content, actions, htmlFormat, out Info);
            if (Info != null)
            {
                subject = ReplaceLicenseInfoTokens(context, Info, Info.Table.Columns, subject);
            }

            string fromAddress = EmServerPropertyMgr.GetServerProperty(context, StringTable.uza(61068), StringTable.uza(70029), string.Empty);
            fromName = EmServerPropertyMgr.GetServerProperty(context, StringTable.uza(61068), StringTable.uza(69748), fromAddress);
            toAddress = string.Empty;
            // The recipient is the Email column of the license row. Without a row, a warning with
            // id 13 is logged and the send is still tried with an empty recipient, leaving only cc
            // and bcc.
            if (Info != null)
            {
                toAddress = Info.Email;
                LogEvent(StringTable.uza(58822), 12, QlmApp.EventType.Information, StringTable.uza(60953), GetCallingUser(context), StringTable.uza(69736) + toAddress);
            }
            else
            {
                LogEvent(StringTable.uza(58822), 13, QlmApp.EventType.Warning, StringTable.uza(60953), GetCallingUser(context), StringTable.uza(69672));
            }

            ret = QlmLicenseMgrMethods.CreateAndSendEmail(
                QlmLicenseMgrMethods.EmailLogInformation(EmQlmContext, EmServerPropertyMgr, loggingLevel),
                EmServerPropertyMgr,
                context,
                fromAddress,
                fromName,
                toAddress,
                cc,
                bcc,
                subject,
                emailBody,
                null);
            // A failed send is logged with id 295, and the result is returned either way.
            if (!ret.result)
            {
                LogEvent(StringTable.uza(58822), 295, QlmApp.EventType.Error, StringTable.uza(60953), GetCallingUser(context), ret.errorMessage);
            }
            return ret;
        }
        #endregion - - - - Email Methods - - - -
        #endregion - - - - Methods - - - -
        #region - - - - Properties - -  - -  - -
        /// <summary>
        /// A List&lt;&gt; of the EmailTemplates
        /// </summary>
        public List<QlmEmailTemplate> EmailTemplates
        {
            // The getter returns the live list and not a copy, so a later LoadEmailTemplates
            // clears and refills the same list a caller may hold.
            get { return EmEmailTemplates; }
            set { EmEmailTemplates = value; }
        }
        /// <summary>
        /// The connection string
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // This returns empty when there is no context or the context's string is empty, so
                // callers can use IsNullOrEmpty to decide whether to override an adapter's
                // default.
                if (EmQlmContext != null)
                {
                    if (!string.IsNullOrEmpty(EmQlmContext.ConnectionString))
                        return EmQlmContext.ConnectionString;
                }

                return string.Empty;
            }

            set
            {
                // With no context the assignment is dropped without error. Otherwise it changes
                // the connection string that every later adapter in this class picks up.
                if (EmQlmContext != null)
                    EmQlmContext.ConnectionString = value;
            }
        }
        #endregion - - - - Properties - - - -
        #region - - - - Statics - - - -
        /// <summary>
        /// Load the metadata from an HTML stream
        /// </summary>
        /// <param name="stream">The HTML stream</param>
        /// <param name="subject">The HTML subject</param>
        /// <param name="modifiedDate">The modified date which is in UTC format</param>
        /// <param name="errorMessage">An error message if the method fails</param>
        /// <returns>Returns true if the HTML contains metadata, otherwise false</returns>
        public static bool LoadMetaData(Stream stream, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            // Starts true, so a document without the selected node returns true with an empty
            // subject and MinValue. Only a GetMetaData failure or an exception gives false.
            bool ret = true;
            subject = string.Empty;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;
            try
            {
                var htmlDoc = new HtmlAgilityPack.HtmlDocument();
                // HtmlDocument.Load reads the stream but doesn't close it, so the caller keeps
                // ownership.
                htmlDoc.Load(stream);
                // The string-table XPath selects one node. Its inner text is the subject, and its
                // parent is searched by GetMetaData for the date.
                var headerNode = htmlDoc.DocumentNode.SelectSingleNode(StringTable.uza(70620));
                if (headerNode != null)
                {
                    subject = headerNode.InnerText;
                    ret = GetMetaData(headerNode.ParentNode, out modifiedDate, out errorMessage);
                }
            }
            catch (Exception exception)
            {
                // Unlike the byte-array overload, a failure here leaves errorMessage empty and
                // only reports through ake.xdn.
                ake.xdn(exception, StringTable.uza(70737), 60, StringTable.uza(70669));
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Load the metadata from HTML content
        /// </summary>
        /// <param name="htmlContent">The HTML content</param>
        /// <param name="subject">The output string</param>
        /// <param name="modifiedDate">The modified date which is in UTC format</param>
        /// <param name="errorMessage">The reason for failure if load fails</param>
        /// <returns>True if htmlContent contains metadata contents</returns>
        public static bool LoadMetaData(byte[] htmlContent, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            subject = string.Empty;
            modifiedDate = DateTime.MinValue;
            try
            {
                var htmlDoc = new HtmlAgilityPack.HtmlDocument();
                var mstream = new MemoryStream(htmlContent);
                htmlDoc.Load(mstream);
                // This follows the same steps as the stream overload, but parses from an in-memory
                // copy of the bytes.
                var headerNode = htmlDoc.DocumentNode.SelectSingleNode(StringTable.uza(70843));
                if (headerNode != null)
                {
                    subject = headerNode.InnerText;
                    // A subject equal to the string-table placeholder is cleared, so callers get
                    // an empty subject rather than the placeholder.
                    if (string.Equals(subject, StringTable.uza(70804)))
                        subject = string.Empty;
                    ret = GetMetaData(headerNode.ParentNode, out modifiedDate, out errorMessage);
                }
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(71524), 255, StringTable.uza(71434));
                ret = false;
                // The exception message is appended to a string-table prefix. The unpack methods
                // put this text in their warning logs.
                errorMessage = StringTable.uza(71677) + exception.Message;
            }
            return ret;
        }
        /// <summary>
        /// Loads the subject and metadata from a template
        /// </summary>
        /// <param name="filename">The input file</param>
        /// <param name="subject">The output string</param>
        /// <param name="modifiedDate">The modified date which is in UTC format</param>
        /// <param name="errorMessage">The reason for failure if load fails</param>
        /// <returns>True if successful, otherwise false</returns>
        public static bool LoadSubject(string filename, out string subject, out DateTime modifiedDate, out string errorMessage)
        {
            bool ret = true;
            subject = string.Empty;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;
            try
            {
                var htmlDoc = new HtmlAgilityPack.HtmlDocument();
                htmlDoc.Load(filename);
                var headerNode = htmlDoc.DocumentNode.SelectSingleNode(StringTable.uza(71269));
                if (headerNode != null)
                {
                    subject = headerNode.InnerText;
                    ret = GetMetaData(headerNode.ParentNode, out modifiedDate, out errorMessage);
                }
                // An empty or placeholder subject falls back to the file name with its extension,
                // so "templates/welcome.html" gives "welcome.html". This happens only when no
                // exception was thrown.
                if (string.IsNullOrEmpty(subject) || string.Equals(subject, StringTable.uza(71208)))
                    subject = Path.GetFileName(filename);
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(71187), 70, StringTable.uza(71416));
                errorMessage = StringTable.uza(71379) + exception.Message;
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Check for readonly templates
        /// </summary>
        /// <param name="filename">The template file</param>
        /// <returns>True if the template is read-only, otherwise false</returns>
        public static bool IsReadOnly(string filename)
        {
            var ret = false;
            try
            {
                // Creating the FileInfo can throw on an invalid path. That is reported with id 265
                // and false is returned.
                return IsReadOnly(new FileInfo(filename));
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(71995), 265, StringTable.uza(71968));
            }
            return ret;
        }
        /// <summary>
        /// Check for readonly templates
        /// </summary>
        /// <param name="fileInfo">The file information object</param>
        /// <returns>True if the template is read-only, otherwise false</returns>
        public static bool IsReadOnly(FileInfo fileInfo)
        {
            var ret = false;
            try
            {
                if (fileInfo == null)
                {
                    return false;
                }
                // The file system's read-only flag wins without opening the file. Only writable
                // files have their HTML checked.
                if (fileInfo.IsReadOnly)
                {
                    return true;
                }
                var htmlDoc = new HtmlAgilityPack.HtmlDocument();
                htmlDoc.Load(fileInfo.FullName);
                // SelectNodes returns null when nothing matches, so that case is handled first and
                // means not read-only.
                var nodeList = htmlDoc.DocumentNode.SelectNodes(StringTable.uza(71963));
                if (nodeList == null)
                {
                    return false;
                }

                // The first node whose attribute equals the string-table value decides the result.
                // The loop stops there even when neither of the two value attributes is present,
                // leaving false.
                foreach (var node in nodeList)
                {
                    if (node == null) continue;
                    var attr = node.Attributes[StringTable.uza(71947)];
                    if (attr == null) continue;
                    if (!string.Equals(attr.Value, StringTable.uza(71950))) continue;
                    var attr1 = node.Attributes[StringTable.uza(72185)] ?? node.Attributes[StringTable.uza(72161)];
                    if (attr1 == null) break;
                    // bool.TryParse ignores case and surrounding whitespace, so "True" or " true "
                    // give true. Any other text, such as "yes", sets ret to false.
                    bool.TryParse(attr1.Value, out ret);
                    break;
                }
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(72171), 266, StringTable.uza(72144));
            }
            return ret;
        }
        /// <summary>
        /// Helper to deconstruct an email into relevant parts
        /// </summary>
        /// <param name="body">The email body which needs to be separated into its components</param>
        /// <param name="header">The email header</param>
        /// <param name="content">The email content</param>
        /// <param name="footer">The email footer</param>
        public static void DeconstructEmail(string body, out string header, out string content, out string footer)
        {
            string tableCommand = null;
            int idxTableCommand = 0;
            int idxStartBlock = 0;
            int idxEndBlock = 0;
            int idxRowStart = 0;
            int idxRowEnd = 0;
            int idxFooter = 0;

            header = string.Empty;
            content = string.Empty;
            footer = string.Empty;
            // Two table markers are tried in turn. Only the first occurrence of whichever one is
            // found first is used to pick table mode.
            tableCommand = StringTable.uza(71774);
            idxTableCommand = body.IndexOf(tableCommand);
            if (idxTableCommand == -1)
            {
                tableCommand = StringTable.uza(71777);
                idxTableCommand = body.IndexOf(tableCommand);
            }
            if (idxTableCommand == -1)
            {
                // Without a table marker, the body is split on the start and end block markers.
                // With no start marker, the whole body is the content and the header and footer
                // are empty.
                idxStartBlock = body.IndexOf(StringTable.uza(71850));
                idxEndBlock = body.IndexOf(StringTable.uza(72459));
                // If the end marker is missing, the end is placed one marker length before the end
                // of the body. For a body of 100 characters and a 20-character marker, the content
                // stops at 80 and the footer is empty.
                if (idxEndBlock == -1)
                    idxEndBlock = body.Length - StringTable.uza(72459).Length;
                if (idxStartBlock != -1)
                {
                    header = body.Substring(0, idxStartBlock);
                    content = body.Substring(idxStartBlock + StringTable.uza(71850).Length,
                        idxEndBlock - idxStartBlock - StringTable.uza(71850).Length);
                    footer = body.Substring(idxEndBlock + StringTable.uza(72459).Length);
                    return;
                }
                content = body;
                return;
            }
            // Every occurrence of the table marker is removed. Text before the first occurrence is
            // unchanged, so the index found above still points where the marker stood.
            body = body.Replace(tableCommand, "");
            idxTableCommand -= tableCommand.Length;
            // The row search starts one marker length before that point. The second match, found
            // by searching again four characters past the first, becomes the start of the content,
            // and everything before it is the header.
            idxRowStart = body.IndexOf(StringTable.uza(72676), idxTableCommand);
            idxRowStart = body.IndexOf(StringTable.uza(72676), idxRowStart + 4);
            header = body.Substring(0, idxRowStart);
            idxRowEnd = body.IndexOf(StringTable.uza(72642), idxRowStart);
            // The content runs from the row start to five characters past the row-end match. The
            // footer runs from the next match of the third string to the end.
            content = body.Substring(idxRowStart, idxRowEnd - idxRowStart + 5);
            idxFooter = body.IndexOf(StringTable.uza(72667), idxRowEnd);
            // No exceptions are caught here. A missing row or footer string gives -1 from IndexOf,
            // and Substring then throws to the caller.
            footer = body.Substring(idxFooter);
        }
        /// <summary>
        /// Loads the metadata
        /// </summary>
        /// <param name="htmlNode">The input HtmlNode</param>
        /// <param name="modifiedDate">The modified date which is in UTC format</param>
        /// <param name="errorMessage">The reason for failure if load fails</param>
        /// <returns>True if the metadata could be read</returns>
        private static bool GetMetaData(HtmlAgilityPack.HtmlNode htmlNode, out DateTime modifiedDate, out string errorMessage)
        {
            var ret = true;
            modifiedDate = DateTime.MinValue;
            errorMessage = string.Empty;
            try
            {
                // SelectNodes returns null when nothing matches. The foreach then throws, the
                // catch turns that into false with an error message, so a header without candidate
                // nodes is reported as a failure.
                foreach (var node in htmlNode.SelectNodes(StringTable.uza(72254)))
                {
                    var attr = node.Attributes[StringTable.uza(72438)];
                    if (attr == null) continue;
                    // A node qualifies when its attribute equals either of two string-table
                    // values. Nodes with neither value are passed over.
                    if (!string.Equals(attr.Value, StringTable.uza(66320)))
                    {
                        if (!string.Equals(attr.Value, StringTable.uza(66054))) continue;
                    }
                    // The date comes from the first of two attributes that exists. A qualifying
                    // node with neither attribute doesn't stop the loop, so a later node can still
                    // supply it.
                    attr = node.Attributes[StringTable.uza(66258)] ?? node.Attributes[StringTable.uza(66266)];
                    if (attr != null)
                    {
                        // ParseExact uses the invariant culture and a fixed format. Text in any
                        // other shape throws FormatException and gives false. The first parsed
                        // date ends the search.
                        modifiedDate = DateTime.ParseExact(attr.Value, StringTable.uza(66242), CultureInfo.InvariantCulture);
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(66216), 240, StringTable.uza(69326));
                ret = false;
                errorMessage = StringTable.uza(69281) + exception.Message;
            }
            return ret;
        }
        /// <summary>
        /// Saves metadata modified date and subject
        /// </summary>
        /// <param name="filename">The input HTML file</param>
        /// <param name="content">The subject string</param>
        /// <param name="modifiedDate">The modified date which is set to the current time when not supplied</param>
        public static void SaveSubject(string filename, string content, DateTime modifiedDate)
        {
            try
            {
                var htmlDoc = new HtmlAgilityPack.HtmlDocument();
                htmlDoc.Load(filename);
                var headerNode = htmlDoc.DocumentNode.SelectSingleNode(StringTable.uza(78630));
                if (headerNode != null)
                {
                    // InnerHtml is set, so markup in content is parsed into child nodes rather
                    // than shown as literal text.
                    headerNode.InnerHtml = content;
                }
                // A MinValue date means the current UTC time is stamped.
                if (modifiedDate == DateTime.MinValue)
                    modifiedDate = DateTime.UtcNow;
                var metaNode = htmlDoc.CreateElement(StringTable.uza(78809));
                metaNode.Attributes.Add(StringTable.uza(78812), StringTable.uza(78791));
                // The date is written with the invariant culture. For GetMetaData to read it back,
                // this format and the one it parses with have to agree.
                metaNode.Attributes.Add(StringTable.uza(78770), modifiedDate.ToString(StringTable.uza(78748), CultureInfo.InvariantCulture));
                // The new element is appended as the last child of the header node's parent, and
                // the whole document is saved back over the same file.
                headerNode.ParentNode.AppendChild(metaNode);
                htmlDoc.Save(filename);
            }
            catch (Exception exception)
            {
                // Any failure, including a missing file, is reported with id 230 and the file is
                // left as it was.
                ake.xdn(exception, StringTable.uza(78460), 230, StringTable.uza(78440));
            }
        }
        #endregion - - - - Statics - - - -
        #region - - -  - Template Methods - - -  - -
        /// <summary>
        /// Reads an email template from the database
        /// </summary>
        /// <param name="context">The http context</param>
        /// <param name="templateFileName">Email template file name</param>
        /// <param name="emailSubject">Email subject</param>
        /// <returns>The email template</returns>
        private string GetEmailTemplate(Microsoft.AspNetCore.Http.HttpContext context, string templateFileName, out string emailSubject)
        {
            // The calling user comes from the HTTP context and is used only for log entries.
            string callingUser = GetCallingUser(context);
            return GetEmailTemplate(callingUser, templateFileName, out emailSubject);
        }

        /// <summary>
        /// Reads an email template from the database
        /// </summary>
        /// <param name="callingUser">The calling user</param>
        /// <param name="templateFileName">The template file name</param>
        /// <param name="emailSubject">The email subject</param>
        /// <returns>The email template</returns>
        private string GetEmailTemplate(string callingUser, string templateFileName, out string emailSubject)
        {
            CalneLio.EmailTemplatesDs.EmailTemplatesRow row = null;
            string Html = string.Empty;
            emailSubject = string.Empty;
            try
            {
                var emailTemplateTableAdapter = new CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                // Unlike the public database methods, EmQlmContext is not checked for null here.
                // Only an empty connection string falls back to the adapter's default.
                if (!string.IsNullOrEmpty(EmQlmContext.ConnectionString))
                {
                    emailTemplateTableAdapter.Connection.ConnectionString = EmQlmContext.ConnectionString;
                }
                var dataTable = emailTemplateTableAdapter.GetDataByTemplateFileName(templateFileName);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // Only the first matching row is used, even if several rows share the file
                    // name.
                    row = (CalneLio.EmailTemplatesDs.EmailTemplatesRow)dataTable.Rows[0];
                    Html = row.TemplateContent;
                    if (!string.IsNullOrEmpty(Html))
                    {
                        // The subject is taken from TemplateDescription only when the content is
                        // non-empty. An empty template therefore also returns an empty subject.
                        emailSubject = row.TemplateDescription;
                        LogEvent(StringTable.uza(78340), 15, QlmApp.EventType.Verbose, StringTable.uza(78560), callingUser,
                            string.Format(StringTable.uza(78992), templateFileName));
                    }
                    else
                    {
                        LogEvent(StringTable.uza(78340), 20, QlmApp.EventType.Error, StringTable.uza(78560), callingUser,
                            string.Format(StringTable.uza(80317), templateFileName));
                    }
                }
                else
                {
                    // A missing row is logged only as verbose, not as an error. LoadTemplate
                    // relies on the empty return to try a second name.
                    LogEvent(StringTable.uza(78340), 25, QlmApp.EventType.Verbose, StringTable.uza(78560), callingUser,
                        string.Format(StringTable.uza(79986), templateFileName));
                }
            }
            catch (Exception exception)
            {
                // Failures are swallowed after a verbose log with id 30, and the caller sees an
                // empty template.
                LogEvent(StringTable.uza(78340), 30, QlmApp.EventType.Verbose, StringTable.uza(78560), callingUser,
                    string.Format(StringTable.uza(79945), templateFileName, exception.Message));
            }
            return Html;
        }

        /// <summary>
        /// Load the email template from the database
        /// </summary>
        /// <param name="context">The http context</param>
        /// <param name="emailTemplate">Email template file name</param>
        /// <param name="htmlFormat">Output boolean indicating HTML format</param>
        /// <param name="emailSubject">Email subject</param>
        /// <returns>The email template</returns>
        public string LoadTemplate(Microsoft.AspNetCore.Http.HttpContext context, string emailTemplate, out bool htmlFormat, out string emailSubject)
        {
            string callingUser = GetCallingUser(context);
            return LoadTemplate(callingUser, emailTemplate, out htmlFormat, out emailSubject);
        }

        /// <summary>
        /// Load the email template from the database
        /// </summary>
        /// <param name="callingUser">The calling user</param>
        /// <param name="emailTemplate">Email template file name</param>
        /// <param name="htmlFormat">Output boolean indicating HTML format</param>
        /// <param name="emailSubject">Email subject</param>
        /// <returns>The email template</returns>
        public string LoadTemplate(string callingUser, string emailTemplate, out bool htmlFormat, out string emailSubject)
        {
            string em1 = null;
            string emailFetchBody = string.Empty;
            htmlFormat = false;
            emailSubject = string.Empty;

            try
            {
                // If the name lacks the string-table extension (compared ignoring case), the name
                // with that extension is tried first, and a hit marks the template as HTML. A name
                // that already has the extension is marked HTML before any lookup.
                if (string.Compare(Path.GetExtension(emailTemplate), StringTable.uza(80038), true) != 0)
                {
                    em1 = emailTemplate + StringTable.uza(80038);
                    emailFetchBody = GetEmailTemplate(callingUser, em1, out emailSubject);
                    if (!string.IsNullOrEmpty(emailFetchBody))
                    {
                        htmlFormat = true;
                    }
                }
                else
                {
                    htmlFormat = true;
                }

                // If the first lookup was empty or skipped, the name is looked up exactly as
                // given. So "welcome" tries "welcome" plus the extension, then plain "welcome"
                // with htmlFormat left false.
                if (string.IsNullOrEmpty(emailFetchBody))
                {
                    emailFetchBody = GetEmailTemplate(callingUser, emailTemplate, out emailSubject);
                }
                else
                {
                    // On a hit the whole template text is written to the verbose log.
                    LogEvent(StringTable.uza(80040), 35, QlmApp.EventType.Verbose, StringTable.uza(80697), callingUser, emailFetchBody);
                }
            }
            catch (Exception ex)
            {
                LogEvent(StringTable.uza(80040), 45, QlmApp.EventType.Error, StringTable.uza(80697), callingUser, ex.Message);
            }

            // Whichever path was taken, an empty result is logged as an error with id 195. The
            // caller receives the empty string and must handle it.
            if (string.IsNullOrEmpty(emailFetchBody))
            {
                LogEvent(StringTable.uza(80040), 195, QlmApp.EventType.Error, StringTable.uza(80697), callingUser,
                    string.Format(StringTable.uza(80661), emailTemplate));
            }

            return emailFetchBody;
        }

        /// <summary>
        /// Splits the template into its body and the content block between the content markers.
        /// </summary>
        /// <param name="context">The http context</param>
        /// <param name="template">The email template</param>
        /// <param name="content">The extracted content block</param>
        /// <returns>The template body</returns>
        private string SplitTemplateContent(Microsoft.AspNetCore.Http.HttpContext context, string template, out string content)
        {
            int idxStart = 0;
            int idxEnd = 0;
            content = string.Empty;
            string Html = string.Empty;
            try
            {
                using (StringReader sr = new StringReader(template))
                {
                    string text = sr.ReadToEnd();
                    // The same marker opens and closes the block. The first two occurrences bound
                    // it, and any later ones stay in the returned body.
                    string marker = StringTable.uza(75752);
                    idxStart = text.IndexOf(marker, 0);
                    idxEnd = -1;
                    // With no marker, the whole text is the body and the content stays empty.
                    if (idxStart == -1)
                    {
                        Html = text;
                        LogEvent(StringTable.uza(75720), 65, QlmApp.EventType.Information, StringTable.uza(75683), GetCallingUser(context), StringTable.uza(75307));
                    }
                    else
                    {
                        LogEvent(StringTable.uza(75720), 50, QlmApp.EventType.Verbose, StringTable.uza(75683), GetCallingUser(context), StringTable.uza(75693));
                        idxEnd = text.IndexOf(marker, idxStart + marker.Length);
                        // With only one marker, the text is returned unchanged and the content
                        // stays empty.
                        if (idxEnd == -1)
                        {
                            Html = text;
                            LogEvent(StringTable.uza(75720), 60, QlmApp.EventType.Warning, StringTable.uza(75683), GetCallingUser(context), StringTable.uza(75342));
                        }
                        else
                        {
                            LogEvent(StringTable.uza(75720), 55, QlmApp.EventType.Verbose, StringTable.uza(75683), GetCallingUser(context), StringTable.uza(75364));
                            content = text.Substring(idxStart + marker.Length, idxEnd - idxStart - marker.Length);
                            // One marker is kept where the block stood. For "A M x M B" with
                            // marker M, the content is " x " and the body is "A M B".
                            Html = string.Concat(text.Substring(0, idxStart), marker, text.Substring(idxEnd + marker.Length));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // A null template makes the StringReader constructor throw. That is logged here
                // and an empty body is returned.
                LogEvent(StringTable.uza(75720), 70, QlmApp.EventType.Error, StringTable.uza(75683), GetCallingUser(context), exception.Message);
            }
            // The extracted content is always logged at the verbose level, whether or not the
            // split succeeded.
            LogEvent(StringTable.uza(75720), 75, QlmApp.EventType.Verbose, StringTable.uza(75683), GetCallingUser(context),
                string.Format(StringTable.uza(75494), content));
            return Html;
        }

        /// <summary>
        /// Writes an event to the event log table when the event type is enabled by the logging level
        /// </summary>
        /// <param name="eventCategory">The event category (also called the activity)</param>
        /// <param name="eventId">The event id</param>
        /// <param name="eventType">The event type (Information/warning/error etc)</param>
        /// <param name="requestType">Type of request</param>
        /// <param name="callingUser">The calling user</param>
        /// <param name="message">The message to be logged</param>
        private void LogEvent(string eventCategory, int eventId, QlmApp.EventType eventType,
            string requestType, string callingUser, string message)
        {
            CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventLogTableAdapter = null;
            try
            {
                int level = (int)eventType;
                // All bits of the event type's value must be present in EmLoggingLevel, not just
                // one. A type valued 6 needs both 2 and 4 set.
                if ((EmLoggingLevel & level) != level)
                {
                    return;
                }
                eventLogTableAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                // The ConnectionString property gives empty when there is no context, so the
                // adapter keeps its default in that case.
                if (!string.IsNullOrEmpty(ConnectionString))
                {
                    eventLogTableAdapter.Connection.ConnectionString = ConnectionString;
                }
                // Time is stored in UTC, and the message goes through CaptionNormalizer.vxm before
                // it is inserted.
                eventLogTableAdapter.Insert(eventCategory, eventId, (short)eventType, DateTime.UtcNow, requestType, callingUser,
                    CaptionNormalizer.vxm(message));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the calling user name, or the remote IP address when no user name is available
        /// </summary>
        /// <param name="context">The http context</param>
        /// <returns>The user name or IP address as a string</returns>
        private string GetCallingUser(Microsoft.AspNetCore.Http.HttpContext context)
        {
            string callingUser = string.Empty;
            try
            {
                if (context != null)
                {
                    // The authenticated user's name is preferred. The remote IP is used only when
                    // the name is null or empty.
                    callingUser = context.User.Identity.Name;
                    if (string.IsNullOrEmpty(callingUser))
                    {
                        try
                        {
                            var connectionFeature = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>();
                            // A missing connection feature gives null instead of an empty string.
                            // A null RemoteIpAddress throws, and the inner catch leaves the value
                            // as it was.
                            callingUser = connectionFeature == null ? null : connectionFeature.RemoteIpAddress.ToString();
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

            return callingUser;
        }

        /// <summary>
        /// Builds the email body from the template body and its content block
        /// </summary>
        /// <param name="context">The http context</param>
        /// <param name="body">The template body</param>
        /// <param name="content">The template content block</param>
        /// <param name="actions">The web hook actions</param>
        /// <param name="htmlFormat">True if the template is in HTML format</param>
        /// <param name="licenseInfoRow">The qryLicenseInfo datarow containing the license information</param>
        /// <returns>The HTML body of the email</returns>
        private string BuildEmailBody(Microsoft.AspNetCore.Http.HttpContext context, string body, string content, List<Brilanor.WebHookAction> actions, bool htmlFormat, out CalneLio.LicenseInfoDs.qryLicenseInfoRow licenseInfoRow)
        {
            string licenseContent = null;
            licenseInfoRow = null;
            string outBody = body;
            string callingUser = GetCallingUser(context);

            try
            {
                LogEvent(StringTable.uza(82744), 200, QlmApp.EventType.Information, StringTable.uza(82712), callingUser, StringTable.uza(85766));
                // LoadLicenseInfo renders the content block with the license data for the actions
                // and returns the license row through its out parameter.
                licenseContent = LoadLicenseInfo(context, content, actions, htmlFormat, out licenseInfoRow);
                // The rendered license content replaces every placeholder, ignoring case, through
                // ReplaceString.
                outBody = ReplaceString(outBody, StringTable.uza(85768), licenseContent, StringComparison.CurrentCultureIgnoreCase);
                if (licenseInfoRow != null)
                {
                    // The remaining tokens are filled from the row's columns only when a license
                    // row was found.
                    outBody = ReplaceLicenseInfoTokens(context, licenseInfoRow, licenseInfoRow.Table.Columns, outBody);
                }
            }
            catch (Exception exception)
            {
                // An exception returns the body as far as it got, for example with the content
                // inserted but the tokens not yet replaced.
                LogEvent(StringTable.uza(82744), 80, QlmApp.EventType.Error, StringTable.uza(82712), callingUser, exception.Message);
            }
            return outBody;
        }

        /// <summary>
        /// Sends an email using the SMTP settings of the server
        /// </summary>
        /// <param name="context">The http context</param>
        /// <param name="fromAddress">The sender address</param>
        /// <param name="toAddress">The recipient address</param>
        /// <param name="subject">The email subject</param>
        /// <param name="replyTo">The reply-to address</param>
        /// <param name="body">The email body</param>
        /// <param name="isHtml">True if the body is HTML</param>
        /// <returns>True if the email was sent</returns>
        private bool SendEmail(Microsoft.AspNetCore.Http.HttpContext context, string fromAddress, string toAddress, string subject, string replyTo, string body, bool isHtml)
        {
            bool ret = false;
            string smtpServer;
            string smtpUser;
            string message;
            string errorMessage = null;
            string sendResult = null;
            try
            {
                // The server, user and three more SMTP settings come from one server-property
                // group, with defaults of empty, 0 and false when not set.
                smtpServer = EmServerPropertyMgr.GetServerProperty(context, StringTable.uza(103370), StringTable.uza(103358), string.Empty);
                smtpUser = EmServerPropertyMgr.GetServerProperty(context, StringTable.uza(103370), StringTable.uza(103339), string.Empty);
                IsUtils.SmtpSender smtp = new IsUtils.SmtpSender(toAddress, fromAddress, smtpServer,
                    EmServerPropertyMgr.GetServerProperty(context, StringTable.uza(103370), StringTable.uza(103324), 0),
                    EmServerPropertyMgr.GetServerProperty(context, StringTable.uza(103370), StringTable.uza(103307), false),
                    smtpUser,
                    EmServerPropertyMgr.GetServerProperty(context, StringTable.uza(103370), StringTable.uza(103029), string.Empty),
                    true);
                // The log message includes the full body, so with a permissive logging level every
                // sent email is stored in the event log.
                message = string.Format(StringTable.uza(103008), subject, fromAddress, smtpServer, smtpUser, isHtml.ToString(), body);
                LogEvent(StringTable.uza(102941), 100, QlmApp.EventType.Information, StringTable.uza(103137), GetCallingUser(context), message);
                // An empty sender falls back to another property of the same group. The SmtpSender
                // above was built with the original value, and SendMail gets the fallback.
                if (string.IsNullOrEmpty(fromAddress))
                {
                    fromAddress = EmServerPropertyMgr.GetServerProperty(context, StringTable.uza(103370), StringTable.uza(104577), string.Empty);
                }
                ret = smtp.SendMail(fromAddress, toAddress, subject, string.Empty, string.Empty, replyTo, body, isHtml, null, out sendResult, out errorMessage);
                if (!ret)
                {
                    LogEvent(StringTable.uza(102941), 220, QlmApp.EventType.Error, StringTable.uza(103137), GetCallingUser(context), errorMessage);
                }
            }
            catch (Exception exception)
            {
                LogEvent(StringTable.uza(102941), 105, QlmApp.EventType.Error, StringTable.uza(103137), GetCallingUser(context), exception.Message);
                // The exception is logged with id 105 and rethrown, so the caller must handle it.
                throw exception;
            }
            return ret;
        }

        /// <summary>
        /// Reads a UTF-8 text file
        /// </summary>
        /// <param name="context">The http context</param>
        /// <param name="fileName">The file to read</param>
        /// <returns>The contents of the file</returns>
        private string ReadFileText(Microsoft.AspNetCore.Http.HttpContext context, string fileName)
        {
            byte[] buffer = null;
            int count = 0;
            string text = string.Empty;
            try
            {
                if (File.Exists(fileName))
                {
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // The file is read in 1000-byte chunks. A stateful UTF-8 decoder keeps a
                        // multibyte character split across two chunks and finishes it with the
                        // next chunk.
                        buffer = new byte[1000];
                        Decoder decoder = Encoding.UTF8.GetDecoder();
                        // GetMaxCharCount sizes the char buffer so one chunk can never overflow
                        // it.
                        char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
                        count = 0;
                        while ((count = fileStream.Read(buffer, 0, 1000)) != 0)
                        {
                            int charCount = decoder.GetChars(buffer, 0, count, chars, 0);
                            text = text + new string(chars, 0, charCount);
                        }
                    }
                }
                else
                {
                    // A missing file is logged as an error with id 110 and an empty string is
                    // returned.
                    LogEvent(StringTable.uza(105316), 110, QlmApp.EventType.Error, StringTable.uza(105266), GetCallingUser(context),
                        string.Format(StringTable.uza(105251), fileName));
                }
            }
            catch (Exception exception)
            {
                LogEvent(StringTable.uza(105316), 115, QlmApp.EventType.Error, StringTable.uza(105266), GetCallingUser(context), exception.Message);
            }
            return text;
        }

        /// <summary>
        /// Replace a string using the specified comparison
        /// </summary>
        /// <param name="s">The input string</param>
        /// <param name="oldValue">Old value</param>
        /// <param name="newValue">New value</param>
        /// <param name="comparisonType">The type (ex. ignore case)</param>
        /// <returns>The string with all occurrences replaced</returns>
        public string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            // A null input gives null. An empty oldValue returns the input unchanged, because it
            // would match at every position without moving lookStart forward.
            if (s == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(oldValue))
            {
                return s;
            }

            int len = oldValue.Length;
            int lookStart = 0;
            int found = 0;
            StringBuilder sb = null;

            try
            {
                sb = new StringBuilder();
                // Text between matches is copied and each match is replaced. For "Hello %NAME% and
                // %name%" with "%name%" to "Bob", ignoring case, matches at 6 and 17 give "Hello
                // Bob and Bob".
                found = s.IndexOf(oldValue, comparisonType);
                for (; found >= 0; found = s.IndexOf(oldValue, lookStart, comparisonType))
                {
                    sb.Append(s, lookStart, found - lookStart);
                    sb.Append(newValue);
                    lookStart = found + len;
                }
                // The text after the last match is appended. When the last match ends the string,
                // nothing is added.
                sb.Append(s, lookStart, s.Length - lookStart);
                return sb.ToString();
            }
            catch (Exception exception)
            {
                // An exception returns the input unchanged after an information-level log entry.
                LogEvent(StringTable.uza(105390), 120, QlmApp.EventType.Information, StringTable.uza(105082), string.Empty, exception.Message);
                return s;
            }
        }
        /// <summary>
        /// Save the content to file
        /// </summary>
        /// <param name="templatesFolder">The templates folder</param>
        /// <param name="fileName">The filename</param>
        /// <param name="content">The content</param>
        private void SaveEmailTemplate(string templatesFolder, string fileName, string content)
        {
            try
            {
                // The file name's extension is replaced by the string-table one, and the file is
                // placed in templatesFolder. StreamWriter overwrites any existing file.
                fileName = Path.Combine(templatesFolder, Path.GetFileNameWithoutExtension(fileName) + StringTable.uza(105820));
                using (StreamWriter sw = new StreamWriter(fileName))
                {
                    sw.Write(content);
                }
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(106099), 245, StringTable.uza(105993));
            }
        }
        /// <summary>
        /// Read the contents of the companion file of a template
        /// </summary>
        /// <param name="pqmeFile">The template file</param>
        /// <returns>The content</returns>
        private static string ReadQmEmailImage(string pqmeFile)
        {
            var content = string.Empty;
            try
            {
                // The companion file shares the template's folder and base name and uses the
                // string-table suffix. If it is absent, an empty string is returned.
                pqmeFile = Path.Combine(Path.GetDirectoryName(pqmeFile), Path.GetFileNameWithoutExtension(pqmeFile) + StringTable.uza(106154));
                if (File.Exists(pqmeFile))
                {
                    using (StreamReader sr = new StreamReader(pqmeFile))
                    {
                        content = sr.ReadToEnd();
                    }
                }
            }
            catch (Exception exception)
            {
                ake.xdn(exception, StringTable.uza(98648), 90, StringTable.uza(99790));
            }
            return content;
        }
        /// <summary>
        /// Checks whether a path lies within a folder.
        /// </summary>
        /// <param name="folder">The folder</param>
        /// <param name="path">The path to check</param>
        /// <returns>True if the path is inside the folder</returns>
        private static bool IsInsideFolder(string folder, string path)
        {
            // An empty folder means the current directory. The root always ends with a separator,
            // so "/data/tpl/" doesn't accept "/data/tpl2/a.html".
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!Path.EndsInDirectorySeparator(root))
                root += Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments, so "/data/tpl/../x.html" becomes "/data/x.html"
            // and is rejected.
            string full = Path.GetFullPath(path);
            // The comparison ignores case on Windows and is exact on other systems.
            return full.StartsWith(root, OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }
        /// <summary>
        /// Copies one stream into another.
        /// </summary>
        /// <param name="s">The input stream</param>
        /// <param name="d">The output stream</param>
        private static void CopyStream(Stream s, Stream d)
        {
            var bytes = new byte[4096];
            int cnt = 0;

            // Copying goes in 4096-byte blocks until Read returns 0. The destination is neither
            // flushed nor closed here.
            while ((cnt = s.Read(bytes, 0, 4096)) > 0)
            {
                d.Write(bytes, 0, cnt);
            }
        }

        /// <summary>
        /// Convert a C# string into a byte array
        /// </summary>
        /// <param name="text">The input string</param>
        /// <returns>An output byte array of the input string</returns>
        private static byte[] StringToBytes(String text)
        {
            // Two bytes per char, copied raw from memory in the machine's byte order with no
            // encoding step. "AB" gives 4 bytes.
            var bytes = new byte[text.Length * 2];
            Buffer.BlockCopy(text.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Convert a byte array into a C# string
        /// </summary>
        /// <param name="bytes">The input byte array</param>
        /// <returns>An output string converted from the byte array</returns>
        private static String BytesToString(byte[] bytes)
        {
            // This reverses StringToBytes for even-length arrays, turning each pair of bytes back
            // into one char.
            var chars = new char[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
        #endregion - - -  - Template Methods - - -  - -
    }
}
#pragma warning restore IDE1006 //
