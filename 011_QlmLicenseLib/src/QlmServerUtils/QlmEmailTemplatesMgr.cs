/*
 * Manages HTML email templates. It loads them from a folder into memory, packs folder files or
 * database rows into a System.IO.Packaging zip, and unpacks such a zip into a folder or into the
 * database table. Subjects and modified dates are read from the HTML head with HtmlAgilityPack:
 * the title element and meta elements. To send a license email, LoadTemplate fetches a database
 * template (trying the ".html" name first), ExtractItemTemplate cuts out the repeated item
 * section, GetAlertActionResult fills placeholders, and Alerts.SendMail delivers the message. The
 * email methods set the shared _loggingLevel, which LogMessages later uses as a bitmask filter for
 * event-log rows.
 */
using HtmlAgilityPack;
using Microsoft.AspNetCore.Http;
using Brilanor;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Text;

namespace QlmServerUtils
{
   public partial class QlmEmailTemplatesMgr
   {
      /// <summary>
      /// Serves two purposes: the file filter in LoadEmailTemplates, and the suffix LoadTemplate
      /// appends when it looks up the HTML variant of a template. LoadTemplate compares it
      /// case-insensitively.
      /// </summary>
      private const string EmailTemplateExtension = ".html";
      /// <summary>
      /// Category written with every LogMessages row, and the logging source used by the static
      /// LoadMetaData(Stream) and ReadMetaDataFile.
      /// </summary>
      private const string ServerDataSource = "QlmEmailTemplatesMgr";
      /// <summary>
      /// Marker that encloses the per-item section of an order template, appearing once before and
      /// once after it. ExtractItemTemplate collapses the pair into one copy, and
      /// GetAlertActionResult then replaces that copy with the generated item rows.
      /// </summary>
      private const string OrderEmailTemplateTemplate = "%ItemTemplate%";
      private QlmServerHelper.QlmContext _ctx;
      /// <summary>
      /// DeconstructEmail splits header, content and footer around this marker and QlmContentEnd
      /// when no table marker is present. LoadMetaData(byte[]) also treats a title containing it as
      /// having no subject.
      /// </summary>
      private const string QlmContentStart = "***qlm_content_start***";
      private const string QlmContentEnd = "***qlm_content_end***";
      /// <summary>
      /// Second-choice table marker in DeconstructEmail, used only when QlmTableStart is not found.
      /// </summary>
      private const string QlmTable = "***qlm_table***";
      /// <summary>
      /// Preferred table marker in DeconstructEmail; the table row search starts from where it was
      /// found.
      /// </summary>
      private const string QlmTableStart = "***qlm_table_start***";
      /// <summary>
      /// Obtained per context and CEK in the constructor; supplies sender addresses and SMTP
      /// settings from the Email group.
      /// </summary>
      private QlmServerPropertyMgr _propertyMgr;
      /// <summary>
      /// Bitmask that LogMessages ANDs with an event type's integer value. EmailAuthorizationCode
      /// and EmailOrderInformation overwrite it with their loggingLevel argument, and the value
      /// persists for later calls on the same instance.
      /// </summary>
      private int _loggingLevel = 3;
      /// <summary>
      /// Filled by LoadEmailTemplates and exposed through EmailTemplates; the property setter can
      /// replace the whole list reference.
      /// </summary>
      private List<QlmEmailTemplate> _emailtemplates = new List<QlmEmailTemplate>();
      /// <summary>
      /// Keeps this default unless the constructor receives a non-empty format.
      /// </summary>
      private string _emailDateFormat = $"yyyy-MM-dd HH:mm:ss";
      /// <summary>
      /// Passed as the last argument to every Utils.Logger.Log call made by instance methods.
      /// </summary>
      private string _lanId = string.Empty;

      /// <summary>
      /// The context is kept for its connection string and HttpContext. A null or empty
      /// emailDateFormat leaves the default format in place.
      /// </summary>
      public QlmEmailTemplatesMgr(QlmServerHelper.QlmContext qlmContext, string cek, string emailDateFormat)
      {
         // The property manager is fetched before the context is stored; both are needed by every
         // email-sending path.
         this._propertyMgr = QlmServerPropertyMgr.Instance(QlmContext: qlmContext, CEK: cek);
         this._ctx = qlmContext;
         // Only a non-empty format replaces the default, so passing null or "" is the same as
         // omitting it.
         if (!String.IsNullOrEmpty(emailDateFormat))
         {
            this._emailDateFormat = emailDateFormat;
         }
      }

      /// <summary>
      /// Reads the email templates from the specified emailTemplatesFolder
      /// </summary>
      /// <param name="emailTemplatesFolder">The name of source folder</param>
      public void LoadEmailTemplates(string emailTemplatesFolder)
      {
         // Declared outside the loop; holds the companion ".xml" path of the template currently
         // being read.
         string metaDataFileName = default;

         // Clearing first makes each call a full reload. A missing folder or a failure while
         // listing it leaves the list empty.
         this._emailtemplates.Clear();

         try
         {
            // A folder that does not exist is not treated as an error: nothing is logged and the
            // list stays empty.
            if (Directory.Exists(emailTemplatesFolder))
            {
               // Only files ending in ".html" are considered; companion ".xml" files are read
               // separately per template.
               FileInfo[] fileInfos = new DirectoryInfo(emailTemplatesFolder).GetFiles($"*{EmailTemplateExtension}");

               if (fileInfos != null)
               {
                  foreach (var fileInfo in fileInfos)
                  {
                     // Each file has its own try, so one unreadable template is logged and skipped
                     // while the rest still load.
                     try
                     {
                        QlmEmailTemplate emailTemplate = new QlmEmailTemplate();

                        emailTemplate.Filename = fileInfo.FullName;
                        // For "C:\t\welcome.html" the name is "welcome", and the metadata file
                        // looked for next is "C:\t\welcome.xml".
                        emailTemplate.Name = Path.GetFileNameWithoutExtension(fileInfo.FullName);

                        // Check for a matching metadata file
                        metaDataFileName = Path.Combine(fileInfo.DirectoryName, emailTemplate.Name + ".xml");

                        // Metadata is optional. Without a companion file, MetaData keeps its
                        // default value.
                        if (File.Exists(metaDataFileName))
                        {
                           using (var str = new StreamReader(metaDataFileName))
                           {
                              emailTemplate.MetaData = str.ReadToEnd();
                           }
                        }

                        // The HTML body is read after the metadata. A failure here drops the whole
                        // template, including metadata already read.
                        using (var str = new StreamReader(fileInfo.FullName))
                        {
                           emailTemplate.Content = str.ReadToEnd();
                        }

                        // Added only after both reads succeed, so the list never holds a
                        // half-loaded template.
                        this._emailtemplates.Add(emailTemplate);
                     }
                     catch (Exception exs)
                     {
                        // Logged and skipped; the outer loop moves on to the next file.
                        Utils.Logger.Log(exs, $"QlmEmailTemplatesMgr.LoadEmailTemplates", 10, this._lanId);
                     }
                  }
               }
            }
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"QlmEmailTemplatesMgr", 5, this._lanId);
         }
      }

      /// <summary>
      /// Package the email templates in the specified folder. The email templates are the html files with an
      /// optional metadata file.
      /// </summary>
      /// <param name="packagePath">Path to a zip file. The metadata and email templates will be zipped in this file</param>
      /// <param name="folder">The name of the folder containing the html email templates</param>
      public bool PackageEmailTemplates(string packagePath, string folder)
      {
         // Becomes true once the loop finishes, even if individual files failed and were only
         // logged.
         bool result = false;

         try
         {
            // FileMode.Create replaces any existing package at packagePath rather than appending
            // to it.
            using (Package package = System.IO.Packaging.Package.Open(packagePath, FileMode.Create))
            {
               // Every file in the folder is taken, whatever its extension; the next lines store
               // each one with the HTML media type.
               string[] files = Directory.GetFiles(folder, "*.*");

               foreach (string file in files)
               {
                  try
                  {
                     // The part name comes from the bare file name, so "folder\welcome.html"
                     // becomes the part "/welcome.html". UnpackageEmailTemplates later turns it
                     // back into a file name.
                     Uri partUri = PackUriHelper.CreatePartUri(new Uri(Path.GetFileName(file), UriKind.Relative));
                     // Maximum compression is chosen per part; this trades CPU time for a smaller
                     // package.
                     PackagePart packagePart = package.CreatePart(partUri, System.Net.Mime.MediaTypeNames.Text.Html, CompressionOption.Maximum);

                     using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
                     {
                        // CopyStream moves the file into the part in 4096-byte blocks.
                        CopyStream(fileStream, packagePart.GetStream());
                     }

                     package.CreateRelationship(packagePart.Uri, TargetMode.Internal, "http://schemas.example/customrelationships/emailtemplate");
                  }
                  catch (Exception ex)
                  {
                     Utils.Logger.Log(ex, $"PackageEmailTemplates", 20, this._lanId);
                  }
               }
               // Set inside the using block. A failure in Open or GetFiles skips it and the method
               // returns false.
               result = true;
            }
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"PackageEmailTemplates", 15, this._lanId);
         }
         return result;
      }

      /// <summary>
      /// Package the email templates in the table QlmEmailTemplates.
      /// </summary>
      /// <param name="emailTemplates">Byte array of the packaged zip file.</param>
      public bool PackageEmailTemplates(ref byte[] emailTemplates)
      {
         // Database variant: every row of the email templates table becomes one HTML part of an
         // in-memory zip, returned through the ref array.
         bool result = false;

         try
         {
            // A new table adapter is created per call. It uses its own configured connection
            // unless the context overrides it below.
            CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter emailTemplatesTableAdapter = new CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();

            // The override happens only when a context exists and its connection string is
            // non-empty.
            if (this._ctx != null)
            {
               // Set the connection string to the one in use by the app.
               if (!String.IsNullOrEmpty(this._ctx.qlmConnectionString)) emailTemplatesTableAdapter.Connection.ConnectionString = this._ctx.qlmConnectionString;
            }

            // Backing store for the package. Its bytes are copied out only after the package has
            // been closed.
            MemoryStream ms = new MemoryStream();

            using (Package package = System.IO.Packaging.Package.Open(ms, FileMode.Create))
            {
               // GetData loads every row at once; each row's Filename becomes a part name and its
               // Content the part body.
               foreach (CalneLio.EmailTemplatesDs.EmailTemplatesRow emailTemplateRow in emailTemplatesTableAdapter.GetData().Rows)
               {
                  try
                  {
                     // Filename must form a valid relative part URI. A row that does not is logged
                     // and left out of the package.
                     Uri partUri = PackUriHelper.CreatePartUri(new Uri(emailTemplateRow.Filename, UriKind.Relative));
                     PackagePart packagePart = package.CreatePart(partUri, System.Net.Mime.MediaTypeNames.Text.Html, CompressionOption.Maximum);

                     // Text content is stored as UTF-8 bytes, matching the UTF-8 decoding in the
                     // database unpack overload.
                     CopyStream(new MemoryStream(Encoding.UTF8.GetBytes(emailTemplateRow.Content)), packagePart.GetStream());

                     package.CreateRelationship(packagePart.Uri, TargetMode.Internal, "http://schemas.example/customrelationships/emailtemplate");
                  }
                  catch (Exception ex)
                  {
                     // Per-row failures are logged and skipped so that the remaining rows are
                     // still packaged.
                     Utils.Logger.Log(ex, $"PackageEmailTemplates", 30, this._lanId);
                  }
               }
               result = true;
            }

            // Runs after the using block has disposed the package, which writes the zip's final
            // structures into the stream. If an exception occurs earlier, emailTemplates keeps its
            // previous value.
            emailTemplates = ms.ToArray();
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"PackageEmailTemplates", 25, this._lanId);
         }
         return result;
      }

      /// <summary>
      /// Fetches the names of the email templates that are stored in the server database
      /// </summary>
      /// <param name="emailTemplates">A string containing all the template names seperated by CRLF</param>
      /// <returns>True if no errors occurred otherwise false.</returns>
      public bool GetEmailTemplatesName(out string emailTemplates)
      {
         // Returns true whenever the table could be read, even if some rows failed.
         bool result = false;
         // Set first so the out value is defined on every path. A failure before the loop yields
         // an empty string.
         emailTemplates = string.Empty;

         try
         {
            CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter emailTemplatesTableAdapter = new CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();

            if (this._ctx != null)
            {
               // Set the connection string to the one in use by the app.
               if (!String.IsNullOrEmpty(this._ctx.qlmConnectionString)) emailTemplatesTableAdapter.Connection.ConnectionString = this._ctx.qlmConnectionString;
            }

            foreach (CalneLio.EmailTemplatesDs.EmailTemplatesRow emailTemplateRow in emailTemplatesTableAdapter.GetData().Rows)
            {
               try
               {
                  string filename = emailTemplateRow.Filename;

                  // Names ending in the enum member name "orderemailtemplatett" (any case) lose
                  // that suffix. For example, "Welcomeorderemailtemplatett" is listed as
                  // "Welcome".
                  if (filename.EndsWith(EmailTemplateTypes.orderemailtemplatett.ToString(), StringComparison.OrdinalIgnoreCase))
                  {
                     // Cuts exactly the suffix length from the end. Names without the suffix pass
                     // through unchanged.
                     filename = filename.Substring(0, filename.Length - EmailTemplateTypes.orderemailtemplatett.ToString().Length);
                  }

                  // Each name, including the last one, is followed by CRLF. An empty table gives
                  // "".
                  emailTemplates = emailTemplates + filename + "\r\n";
               }
               catch (Exception ex)
               {
                  // A failing row, for example one whose Filename cannot be read, is logged and
                  // left out of the list.
                  Utils.Logger.Log(ex, $"GetEmailTemplatesName", 300, this._lanId);
               }
            }
            // Reached after all rows have been tried; row-level failures do not change the result.
            result = true;
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"GetEmailTemplatesName", 305, this._lanId);
         }
         return result;
      }

      /// <summary>
      /// Unpackage the email templates from a byte array.
      /// </summary>
      /// <param name="emailTemplates">The byte array containing the packaged email templates.</param>
      /// <param name="targetFolder">The name of the folder into which the email templates will be installed</param>
      /// <param name="serverOverwrite">Overwrite installed email templates. If true then all templates are overwritten.</param>
      /// <returns>True if no errors occurred otherwise false.</returns>
      public bool UnpackageEmailTemplates(byte[] emailTemplates, string targetFolder, bool serverOverwrite)
      {
         bool result = false;

         try
         {
            // The bytes are written to a file named "EmailTemplates" directly inside targetFolder,
            // replacing any file of that name.
            string emailTemplatesFolder = Path.Combine(targetFolder, "EmailTemplates");
            // WriteAllBytes overwrites an existing file. A failure here is logged and rethrown by
            // the catch below.
            File.WriteAllBytes(emailTemplatesFolder, emailTemplates);
            // The written file is then opened as a package by the path overload. That overload
            // extracts into targetFolder itself and catches its own errors.
            result = UnpackageEmailTemplates(emailTemplatesFolder, targetFolder, serverOverwrite: serverOverwrite);
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"UnpackageEmailTemplates", 35, this._lanId);
            // Unlike the other overloads, this one logs and rethrows, so callers see write
            // failures as exceptions rather than false.
            throw ex;
         }
         return result;
      }

      /// <summary>
      /// Unpackage the email templates from a file.
      /// </summary>
      /// <param name="packagePath">The name of file containing the files to be unpackaged.</param>
      /// <param name="targetFolder">The name of the folder into which the email templates will be installed</param>
      /// <param name="serverOverwrite">Overwrite installed email templates. If true then all templates are overwritten.</param>
      /// <returns>True if no errors occurred otherwise false.</returns>
      public bool UnpackageEmailTemplates(string packagePath, string targetFolder, bool serverOverwrite)
      {
         bool result = false;

         try
         {
            // FileMode.Open requires an existing package; a missing or invalid file is logged
            // below and gives false.
            using (Package package = System.IO.Packaging.Package.Open(packagePath, FileMode.Open))
            {
               foreach (PackagePart packagePart in package.GetParts())
               {
                  try
                  {
                     using (Stream stream = packagePart.GetStream())
                     {
                        // The content-types entry is skipped by a substring test on the part URI.
                        if (packagePart.Uri.ToString().Contains("[Content_Types].xml"))
                        {
                           continue;
                        }

                        // The buffer is sized to the whole part, so each template is held in
                        // memory in full before it is written.
                        byte[] content = new byte[stream.Length];

                        // DateTime.MinValue means "no date known". It survives when the HTML has
                        // no matching meta element or when parsing fails.
                        DateTime packageTemplateModifiedDate = DateTime.MinValue;

                        stream.Read(content, 0, (int)stream.Length);

                        // The part URI is unescaped before the name is taken. For example,
                        // "/My%20Mail.html" becomes "My Mail.html" inside targetFolder.
                        string emailTemplateFileName = Path.GetFileName(Uri.UnescapeDataString(packagePart.Uri.ToString()));
                        string emailTemplateFullName = Path.Combine(targetFolder, emailTemplateFileName);

                        // Metadata failure does not stop installation. It is logged, and the
                        // template installs with whatever subject and date were read.
                        if (LoadMetaData(content, out string emailTemplateSubject, out packageTemplateModifiedDate, out string errorMessage))
                        {
                           Utils.Logger.Log($"UnpackageEmailTemplates - Package Email Template Name ({emailTemplateFullName}), Subject ({emailTemplateSubject}), Version ({packageTemplateModifiedDate:yyyy-MM-dd HH:mm:ss})", 270, this._lanId);
                        }
                        else
                        {
                           Utils.Logger.LogError($"UnpackageEmailTemplates - Package Email Template Name ({emailTemplateFullName}), error ({errorMessage})", 310, this._lanId);
                        }

                        // Only an existing file with the same name triggers the date comparison
                        // and the backup below; new names are always written.
                        if (File.Exists(emailTemplateFullName))
                        {
                           // A template with the same name is already installed.
                           DateTime installedTemplateModifiedDate = File.GetLastWriteTime(emailTemplateFullName);

                           // Exact equality with the file's last write time. Because a successful
                           // install sets the write time to the package date, unpacking the same
                           // package again skips every template.
                           if (installedTemplateModifiedDate == packageTemplateModifiedDate)
                           {
                              Utils.Logger.Log($"UnpackageEmailTemplates - Package Email Template ({emailTemplateFullName}) has the same modified date as the installed template. Skipping Install.", 275, this._lanId);
                              continue;
                           }

                           // A different date, including a package without a date, installs only
                           // when serverOverwrite is true; otherwise the template is skipped.
                           if (installedTemplateModifiedDate != packageTemplateModifiedDate)
                           {
                              if (!serverOverwrite)
                              {
                                 Utils.Logger.Log($"UnpackageEmailTemplates - Package Email Template ({emailTemplateFullName}) differs from the installed template. Overwrite Flag {serverOverwrite}. Skipping Install.", 280, this._lanId);
                                 continue;
                              }
                           }

                           string message = string.Format("Package Email Template ({0}), Installed Date ({1}), Package Date ({2}), Overwrite Flag ({3}). Installing new template.", emailTemplateFullName, installedTemplateModifiedDate.ToString("yyyy-MM-dd HH:mm:ss"), packageTemplateModifiedDate.ToString("yyyy-MM-dd HH:mm:ss"), serverOverwrite);

                           Utils.Logger.Log(message, 290, this._lanId);

                           // Backups go into the "FilterImages" folder under targetFolder, which
                           // is created when missing.
                           string backupFolder = Path.Combine(targetFolder, "FilterImages");

                           // Make sure the backup folder exists
                           if (!Directory.Exists(backupFolder))
                           {
                              // Creation failure throws to the per-part catch, which skips this
                              // template entirely.
                              Directory.CreateDirectory(backupFolder);
                           }

                           if (Directory.Exists(backupFolder))
                           {
                              // Keep a copy of the installed template before it is overwritten
                              string extension = Path.GetExtension(emailTemplateFullName);
                              // The backup name inserts a local timestamp to the second. For
                              // example, "welcome.html" becomes "welcome_yyyyMMddHHmmss.html" with
                              // the digits of the current time.
                              string backupFileName = string.Concat(Path.GetFileNameWithoutExtension(emailTemplateFullName), "_", DateTime.Now.ToString("yyyyMMddHHmmss"), extension);
                              backupFileName = Path.Combine(backupFolder, backupFileName);

                              try
                              {
                                 // File.Copy does not overwrite, so a second backup of the same
                                 // file within one second fails. The failure is logged and
                                 // installation proceeds anyway.
                                 File.Copy(emailTemplateFullName, backupFileName);
                              }
                              catch (Exception exc)
                              {
                                 Utils.Logger.Log(exc, string.Format("UnpackageEmailTemplates - Error copying ({0})", emailTemplateFullName), 285, this._lanId);
                              }
                           }
                        }

                        // FileMode.Create truncates an existing template before the new bytes are
                        // written.
                        using (FileStream fileStream = new FileStream(emailTemplateFullName, FileMode.Create))
                        {
                           using (BinaryWriter binaryWriter = new BinaryWriter(fileStream))
                           {
                              binaryWriter.Write(content);
                           }
                        }

                        // Restoring the packaged date keeps later comparisons at the equality
                        // check working. Without a date, the file keeps the time of this write.
                        if (packageTemplateModifiedDate != DateTime.MinValue)
                        {
                           // Keep the modified date of the packaged template
                           File.SetLastWriteTime(emailTemplateFullName, packageTemplateModifiedDate);
                        }
                     }
                  }
                  catch (Exception ex)
                  {
                     // Per-part failures are logged, and the loop continues with the next part.
                     Utils.Logger.Log(ex, $"UnpackageEmailTemplates", 45, this._lanId);
                  }
               }

               // True once the package opens and all parts have been visited, whatever happened to
               // individual parts.
               result = true;
            }
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"UnpackageEmailTemplates", 40, this._lanId);
         }
         return result;
      }

      /// <summary>
      /// Unpackage the email templates into the server database.
      /// </summary>
      /// <param name="emailTemplates">The byte array containing the compressed email templates.</param>
      /// <returns>True if no errors occurred otherwise false.</returns>
      public bool UnpackageEmailTemplates(byte[] emailTemplates)
      {
         // These locals are reused across loop iterations and filled by LoadMetaData for each
         // part.
         string emailTemplateName = default;
         string emailTemplateSubject = default;
         DateTime emailTemplateModifiedDate = default;
         string errorMessage = default;
         bool result = false;

         try
         {
            CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter emailTemplatesTableAdapter = new CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();

            if (this._ctx != null)
            {
               // Set the connection string to the one in use by the app.
               if (!String.IsNullOrEmpty(this._ctx.qlmConnectionString)) emailTemplatesTableAdapter.Connection.ConnectionString = this._ctx.qlmConnectionString;
            }

            // Runs before the package is opened. A byte array that is not a valid package
            // therefore still leaves the table emptied, and the method returns false.
            emailTemplatesTableAdapter.DeleteAllEmailTemplates();

            // The package is read from the given array through a MemoryStream; nothing is written
            // to disk.
            using (Package package = System.IO.Packaging.Package.Open(new MemoryStream(emailTemplates), FileMode.Open))
            {
               foreach (PackagePart packagePart in package.GetParts())
               {
                  try
                  {
                     using (Stream stream = packagePart.GetStream())
                     {
                        if (packagePart.Uri.ToString().Contains("[Content_Types].xml"))
                        {
                           continue;
                        }

                        byte[] content = new byte[stream.Length];

                        stream.Read(content, 0, (int)stream.Length);

                        // Reset per part so that a date from the previous template cannot be
                        // reused.
                        emailTemplateModifiedDate = DateTime.MinValue;

                        // The name comes from the part URI and is then unescaped. For example,
                        // "/My%20Mail.html" is stored as "My Mail.html".
                        emailTemplateName = Path.GetFileName(packagePart.Uri.ToString());
                        emailTemplateName = Uri.UnescapeDataString(emailTemplateName);

                        // A metadata failure is logged only; the template is still imported with
                        // the subject and date that were obtained.
                        if (!LoadMetaData(content, out emailTemplateSubject, out emailTemplateModifiedDate, out errorMessage))
                        {
                           Utils.Logger.LogError($"UnpackageEmailTemplates - Package Email Template Name ({emailTemplateName}), error ({errorMessage})", 315, this._lanId);
                        }

                        // The part is decoded as UTF-8, matching the encoding used when rows were
                        // packaged.
                        string emailTemplateContent = Encoding.UTF8.GetString(content);

                        // DateTime.MinValue is passed as null so that the row gets no modified
                        // date instead of the minimum date value.
                        if (emailTemplateModifiedDate == DateTime.MinValue)
                        {
                           emailTemplatesTableAdapter.ImportEmailTemplate(emailTemplateName, emailTemplateSubject, emailTemplateContent, null);
                        }
                        else
                        {
                           emailTemplatesTableAdapter.ImportEmailTemplate(emailTemplateName, emailTemplateSubject, emailTemplateContent, emailTemplateModifiedDate);
                        }
                     }
                  }
                  catch (Exception ex)
                  {
                     Utils.Logger.Log(ex, $"UnpackageEmailTemplates", 55, this._lanId);
                  }
               }

               // True once the package opens; row import failures are only logged.
               result = true;
            }
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"UnpackageEmailTemplates", 50, this._lanId);
         }
         return result;
      }

      /// <summary>
      /// Emails an authorization code using the specified email template.
      /// </summary>
      /// <param name="emailTemplate">The name of the email template to use.</param>
      /// <param name="email">The recipient of the email.</param>
      /// <param name="activationKey">The activation key created for the site license.</param>
      /// <param name="authorizationCode">The authorization code created to allow the site license to be activated.</param>
      /// <param name="loggingLevel">The logging level.</param>
      /// <param name="QRCodeImage">The QR code image that replaces the authorization code if specified.</param>
      public IsUtils.SoSendMailResult EmailAuthorizationCode(string emailTemplate, string email, string activationKey, string authorizationCode, int loggingLevel, string QRCodeImage)
      {
         bool htmlFormat;

         string emailSubject;

         string templateContent;

         string itemTemplate;

         string content;

         string emailBody;

         List<WebHookAction> webHookActions;

         WebHookAction webHookAction;

         CalneLio.LicenseInfoDs.qryLicenseInfoRow licenseInfoRow;

         // The result starts as failed, so an exception before SendMail returns a result with
         // result == false.
         IsUtils.SoSendMailResult result = new IsUtils.SoSendMailResult();

         result.result = false;

         try
         {
            // The shared logging level is changed for this call and for later calls on the same
            // instance, since LogMessages reads the field.
            this._loggingLevel = loggingLevel;

            htmlFormat = true;

            // LoadTemplate tries "<name>.html" first and reports through htmlFormat whether HTML
            // content was found.
            templateContent = LoadTemplate(this._ctx.HttpContext, emailTemplate, out htmlFormat, out emailSubject);

            LogMessages("EmailAuthorizationCode", 10, QlmApp.EventType.Information, ServerDataSource, ClientIPAddress(this._ctx.HttpContext), $"EmailAuthorizationCode-Loaded email template {emailTemplate}, html format {htmlFormat}");

            itemTemplate = string.Empty;

            // Splits off the item section between the %ItemTemplate% markers; without a marker
            // pair, itemTemplate stays empty.
            content = ExtractItemTemplate(this._ctx.HttpContext, templateContent, out itemTemplate);

            // One action carries the activation key, the mail flag and the template name, so the
            // item rows and license lookup are built for this single key.
            webHookActions = new List<WebHookAction>(1);
            webHookAction = new WebHookAction();
            webHookAction.keys = activationKey;
            webHookAction.sendMail = true;
            webHookAction.emailTemplate = emailTemplate;
            webHookActions.Add(webHookAction);

            // licenseInfoRow comes back null when no license row was associated with the action;
            // the subject is then left unfilled.
            emailBody = GetAlertActionResult(this._ctx.HttpContext, content, itemTemplate, webHookActions, htmlFormat, out licenseInfoRow);

            // The placeholder text is the ServerKeys value as a string. With a QR image, the QR
            // placeholder is replaced and the authorization-code placeholder stays in the body.
            if (String.IsNullOrEmpty(QRCodeImage))
            {
               emailBody = emailBody.Replace(ServerKeys.AUTHORIZATIONCODE.ToString(), authorizationCode);
            }
            else
            {
               emailBody = emailBody.Replace(ServerKeys.QRCODECID.ToString(), QRCodeImage);
            }

            // Fills the subject's placeholders from the license row, using NumLicenses converted
            // to int.
            if (licenseInfoRow != null)
            {
               emailSubject = LicenseInfo(this._ctx.HttpContext, licenseInfoRow, Convert.ToInt32(licenseInfoRow.NumLicenses), emailSubject);
            }

            // The sender address comes from the Email group setting "EmailFrom", with "" when
            // unset.
            string sender = this._propertyMgr.GetValue(this._ctx.HttpContext, GroupName.Email.ToString(), "EmailFrom", string.Empty);

            // The display name falls back to the sender address when "EmailFromName" is unset.
            string senderName = this._propertyMgr.GetValue(this._ctx.HttpContext, GroupName.Email.ToString(), "EmailFromName", sender);

            // Goes to the given email address only; cc and bcc are empty, and no attachments are
            // passed.
            result = new Alerts(this._ctx, this._propertyMgr, loggingLevel).SendMail(this._propertyMgr, this._ctx.HttpContext, sender, senderName, email, string.Empty, string.Empty, emailSubject, emailBody, null);

            if (!result.result)
            {
               LogMessages("EmailAuthorizationCode", 261, QlmApp.EventType.Error, ServerDataSource, ClientIPAddress(this._ctx.HttpContext), result.errorMessage);
            }
         }
         catch (Exception ex)
         {
            // Exceptions are logged as errors. The returned result is whatever was assigned before
            // the failure.
            LogMessages("EmailAuthorizationCode", 260, QlmApp.EventType.Error, ServerDataSource, ClientIPAddress(this._ctx.HttpContext), ex.Message);
         }

         return result;
      }

      /// <summary>
      /// Emails an Order Summary using the specified email template.
      /// </summary>
      /// <param name="context">The http context of the caller.</param>
      /// <param name="actions">The WebHookActions for this call.</param>
      /// <param name="emailTemplate">The name of the email template to use.</param>
      /// <param name="cc">The cc recipients.</param>
      /// <param name="bcc">The bcc recipients.</param>
      /// <param name="loggingLevel">The logging level.</param>
      public IsUtils.SoSendMailResult EmailOrderInformation(HttpContext context, List<Brilanor.WebHookAction> actions, string emailTemplate, string cc, string bcc, int loggingLevel)
      {
         string emailSubject = default;

         string templateContent = default;

         string itemTemplate = default;

         string content = default;

         CalneLio.LicenseInfoDs.qryLicenseInfoRow licenseInfoRow = default;

         string emailBody = default;

         string sender;

         string senderName;

         string mailTo = default;

         bool htmlFormat;

         IsUtils.SoSendMailResult result = new IsUtils.SoSendMailResult();

         // The logging level is stored before any LogMessages call in this method, so the first
         // log line already uses it.
         this._loggingLevel = loggingLevel;

         // An empty template name falls back to the first action that names a template. With no
         // such action, the name stays empty and the load fails.
         if (string.IsNullOrEmpty(emailTemplate))
         {
            if (actions != null)
            {
               // Use the email template of the first action that has one
               foreach (WebHookAction action in actions)
               {
                  if (!string.IsNullOrEmpty(action.emailTemplate))
                  {
                     emailTemplate = action.emailTemplate;
                     break;
                  }
               }
            }
         }

         // This method has no try block, so any exception from LicenseInfo, the property manager
         // or Alerts.SendMail reaches the caller.
         htmlFormat = true;

         // An empty return means no template was found. Processing continues, and the email body
         // may end up empty.
         templateContent = LoadTemplate(context, emailTemplate, out htmlFormat, out emailSubject);

         LogMessages("EmailOrderInformation", 10, QlmApp.EventType.Information, ServerDataSource, ClientIPAddress(context), $"EmailOrderInformation-Loaded email template {emailTemplate}, html format {htmlFormat}");

         itemTemplate = string.Empty;

         // After extraction, content holds a single marker at the place where GetAlertActionResult
         // inserts the generated item rows.
         content = ExtractItemTemplate(context, templateContent, out itemTemplate);

         // Builds item rows for all actions and fills license placeholders in the body.
         emailBody = GetAlertActionResult(context, content, itemTemplate, actions, htmlFormat, out licenseInfoRow);

         if (licenseInfoRow != null)
         {
            emailSubject = LicenseInfo(context, licenseInfoRow, Convert.ToInt32(licenseInfoRow.NumLicenses), emailSubject);
         }

         sender = this._propertyMgr.GetValue(context, GroupName.Email.ToString(), "EmailFrom", string.Empty);

         senderName = this._propertyMgr.GetValue(context, GroupName.Email.ToString(), "EmailFromName", sender);

         // Cleared before the license check, so without a license row the only recipients are cc
         // and bcc.
         mailTo = string.Empty;

         // The recipient is the email stored on the license row when one was found.
         if (licenseInfoRow != null)
         {
            mailTo = licenseInfoRow.Email;

            LogMessages("EmailOrderInformation", 12, QlmApp.EventType.Information, ServerDataSource, ClientIPAddress(context), "EmailOrderInformation-Site license " + mailTo);
         }
         else
         {
            // Logged as a warning because the mail then has no primary recipient.
            LogMessages("EmailOrderInformation", 13, QlmApp.EventType.Warning, ServerDataSource, ClientIPAddress(context), "EmailOrderInformation-Generic Email");
         }

         // Send the email
         result = new Alerts(this._ctx, this._propertyMgr, loggingLevel).SendMail(this._propertyMgr, context, sender, senderName, mailTo, cc, bcc, emailSubject, emailBody, null);

         // Failures are logged with the mailer's error message and returned to the caller
         // unchanged.
         if (!result.result)
         {
            LogMessages("EmailOrderInformation", 295, QlmApp.EventType.Error, ServerDataSource, ClientIPAddress(context), result.errorMessage);
         }
         return result;
      }

      /// <summary>
      /// Exposes the list filled by LoadEmailTemplates; the setter replaces the reference without
      /// copying it.
      /// </summary>
      public List<QlmEmailTemplate> EmailTemplates
      {
         get
         {
            return this._emailtemplates;
         }
         set
         {
            this._emailtemplates = value;
         }
      }

      /// <summary>
      /// Reads through to the context. It returns "" without a context or with an empty context
      /// string, which tells LogMessages to keep the adapter's own connection.
      /// </summary>
      public string ConnectionString
      {
         get
         {
            if (this._ctx != null)
            {
               if (!String.IsNullOrEmpty(this._ctx.qlmConnectionString)) return this._ctx.qlmConnectionString;
            }
            return String.Empty;
         }

         // Writes into the shared context, so the value changes the connection string for every
         // user of that context. Without a context, the assignment is dropped.
         set
         {
            if (this._ctx != null)
            {
               this._ctx.qlmConnectionString = value;
            }
         }
      }

      /// <summary>
      /// Extracts the subject and the modified date of the email.
      /// </summary>
      /// <param name="stream"></param>
      /// <param name="subject"></param>
      /// <param name="modifiedDate"></param>
      /// <param name="errorMessage"></param>
      /// <returns>True if there were no errors otherwise false.</returns>
      public static bool LoadMetaData(Stream stream, out string subject, out DateTime modifiedDate, out string errorMessage)
      {
         // The subject is the inner text of the head's title. Without a title, the method returns
         // true with an empty subject and DateTime.MinValue.
         bool result = true;
         HtmlNode title;

         modifiedDate = DateTime.MinValue;
         subject = string.Empty;
         errorMessage = string.Empty;

         try
         {
            HtmlDocument document = new HtmlDocument();
            document.Load(stream);
            // XPath "//head/title" finds the first title inside any head element in the document.
            title = document.DocumentNode.SelectSingleNode("//head/title");

            if (title != null)
            {
               subject = title.InnerText;

               // The result reflects only the date lookup, so an unparseable date makes the method
               // return false even though the subject was read.
               result = GetModifiedDate(title.ParentNode, out modifiedDate, out errorMessage);
            }
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"LoadMetaData", 60, ServerDataSource);
            result = false;
         }

         return result;
      }

      /// <summary>
      /// Extracts the subject and the modified date of the email.
      /// </summary>
      /// <param name="htmlContent"></param>
      /// <param name="subject"></param>
      /// <param name="modifiedDate"></param>
      /// <param name="errorMessage"></param>
      /// <returns>True if there were no errors otherwise false.</returns>
      public static bool LoadMetaData(byte[] htmlContent, out string subject, out DateTime modifiedDate, out string errorMessage)
      {
         // Byte-array variant used during unpacking. It also clears placeholder-only subjects and
         // reports error text through errorMessage.
         bool result = true;
         HtmlNode title;

         subject = string.Empty;
         errorMessage = string.Empty;
         modifiedDate = DateTime.MinValue;

         try
         {
            HtmlDocument document = new HtmlDocument();
            Stream stream = new MemoryStream(htmlContent);
            document.Load(stream);
            title = document.DocumentNode.SelectSingleNode("//head/title");

            if (title != null)
            {
               subject = title.InnerText;

               // A title containing the content-start marker is treated as having no real subject,
               // so an empty subject is stored.
               if (subject.Contains(QlmContentStart))
               {
                  subject = string.Empty;
               }

               // GetModifiedDate supplies both the date and any error text. On failure the date
               // stays DateTime.MinValue.
               result = GetModifiedDate(title.ParentNode, out modifiedDate, out errorMessage);
            }
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"LoadMetaData", 255, $"QlmEmailTemplatesMgr.cs-3100");
            result = false;
            // Parse failures of the HTML itself come back prefixed so that callers can log them as
            // they are.
            errorMessage = "LoadMetaData error: " + ex.Message;
         }

         return result;
      }

      /// <summary>
      /// Extracts the subject of the email. If the email has no subject the file name is used.
      /// </summary>
      /// <param name="filename"></param>
      /// <param name="subject"></param>
      /// <param name="modifiedDate"></param>
      /// <param name="errorMessage"></param>
      /// <returns>True if there were no errors otherwise false.</returns>
      public static bool LoadSubject(string filename, out string subject, out DateTime modifiedDate, out string errorMessage)
      {
         // Reads the title from a file on disk. When the title is empty or looks like a
         // placeholder, the file name serves as the subject.
         bool result = true;
         HtmlNode title;

         modifiedDate = DateTime.MinValue;
         subject = string.Empty;
         errorMessage = string.Empty;

         try
         {
            HtmlDocument document = new HtmlDocument();

            // A missing or unreadable file throws into the catch, leaving the subject empty and
            // the result false.
            document.Load(filename);
            title = document.DocumentNode.SelectSingleNode("//head/title");

            if (title != null)
            {
               subject = title.InnerText;

               result = GetModifiedDate(title.ParentNode, out modifiedDate, out errorMessage);
            }

            // Any '%' counts as an unfilled placeholder. For example, a title "%Product% order" in
            // "welcome.html" yields the subject "welcome".
            if (String.IsNullOrEmpty(subject) || subject.Contains("%"))
            {
               subject = Path.GetFileNameWithoutExtension(filename);
            }
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"LoadSubject", 70, $"QlmEmailTemplatesMgr.cs-3200");
            result = false;
            errorMessage = "LoadSubject error: " + ex.Message;
         }

         return result;
      }

      /// <summary>
      /// Checks if the specified file has the read only metadata set which indicates
      /// that the user can't modify it. A server email template is treated as Read Only
      /// </summary>
      /// <param name="filename"></param>
      /// <returns>True if the metadata is present and indicates modifications are not allowed otherwise false.</returns>
      public static bool IsReadOnly(string filename)
      {
         // Any failure, such as an invalid path in the FileInfo constructor, is logged and
         // reported as not read-only.
         bool readOnly = false;

         try
         {
            // Delegates to the FileInfo overload; this catch only sees exceptions from creating
            // the FileInfo.
            return IsReadOnly(new FileInfo(filename));
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"IsReadOnly(filename: string)", 265, $"QlmEmailTemplatesMgr.cs-3235");
         }

         return readOnly;
      }

      /// <summary>
      /// Checks if the specified file has the read only metadata set which indicates
      /// that the user can't modify it. A server email template is treated as Read Only
      /// </summary>
      /// <param name="fileInfo"></param>
      /// <returns>True if the metadata is present and indicates modifications are not allowed otherwise false.</returns>
      public static bool IsReadOnly(FileInfo fileInfo)
      {
         // Defaults to false, so missing metadata or parse errors mean "editable".
         bool readOnly = false;
         HtmlNodeCollection nodes;

         try
         {
            if (fileInfo == null)
            {
               return false;
            }

            // The server check comes first, so server templates return true without the file being
            // parsed.
            if (ServerUtils.IsServerTemplate(fileInfo))
            {
               return true; //Server templates are always read only
            }

            HtmlDocument document = new HtmlDocument();

            document.Load(fileInfo.FullName);

            // Every meta element in the document is examined, not only those in the head.
            nodes = document.DocumentNode.SelectNodes("//meta");

            if (nodes == null)
            {
               return false;
            }

            foreach (HtmlNode node in nodes)
            {
               if (node != null)
               {
                  HtmlAttribute attr = node.Attributes["name"];

                  // The match is a substring of the name attribute, so both "Read Only" and "X
                  // Read Only" count.
                  if (attr != null && attr.Value.Contains("Read Only"))
                  {
                     HtmlAttribute valueAttr = node.Attributes["content"];

                     if (valueAttr == null)
                     {
                        valueAttr = node.Attributes["value"];
                     }

                     // The content attribute is preferred; the value attribute is used only when
                     // content is absent.
                     if (valueAttr != null)
                     {
                        // bool.TryParse accepts "true" or "false" in any case and leaves readOnly
                        // false for any other text, such as "yes".
                        bool.TryParse(valueAttr.Value, out readOnly);
                     }
                     // Only the first meta whose name matches is used, even when it has no value
                     // attribute.
                     break;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"IsReadOnly(fileInfo: FileInfo", 266, $"QlmEmailTemplatesMgr.cs-3265");
         }

         return readOnly;
      }

      /// <summary>
      /// Extracts the content, header and footer from the html.
      /// </summary>
      /// <param name="body"></param>
      /// <param name="header"></param>
      /// <param name="content"></param>
      /// <param name="footer"></param>
      public static void DeconstructEmail(string body, out string header, out string content, out string footer)
      {
         // Splits an email body into header, repeating content and footer. Table markers win over
         // content markers, and without either marker the whole body is content.
         string delimiter = default;

         int pos = default;
         int contentStart = default;
         int contentEnd = default;
         int rowStart = default;
         int rowEnd = default;
         int footerStart = default;

         header = string.Empty;
         content = string.Empty;
         footer = string.Empty;

         // Look for a table marker
         delimiter = QlmTableStart;
         // The table-start marker is searched first; the plain table marker is used only when it
         // is absent.
         pos = body.IndexOf(delimiter);

         if (pos == -1)
         {
            delimiter = QlmTable;
            pos = body.IndexOf(delimiter);
         }

         // Content-marker path. For example, "A***qlm_content_start***B***qlm_content_end***C"
         // gives header "A", content "B" and footer "C".
         if (pos == -1)
         {
            // No table marker, use the content start and end markers
            contentStart = body.IndexOf(QlmContentStart);

            // The first end marker is taken, even if it comes before the start marker.
            contentEnd = body.IndexOf(QlmContentEnd);

            // Without an end marker, the final QlmContentEnd.Length characters stand in for it and
            // are excluded from content. The footer then becomes "".
            if (contentEnd == -1)
            {
               contentEnd = body.Length - QlmContentEnd.Length;
            }

            // Without a start marker, none of the three substrings is taken.
            if (contentStart != -1)
            {
               header = body.Substring(0, contentStart);

               // Content starts just past the start marker and stops just before the end marker.
               content = body.Substring(contentStart + QlmContentStart.Length, contentEnd - contentStart - QlmContentStart.Length);

               // The footer begins after the end marker's full length, so the marker itself
               // appears in none of the three parts.
               footer = body.Substring(contentEnd + QlmContentEnd.Length);

               return;
            }

            // No start marker: header and footer stay "", and the whole body is returned as
            // content.
            content = body;
            return;
         }

         // Every copy of the chosen marker is removed, so none of the three parts contains it.
         body = body.Replace(delimiter, "");

         // After removal, the text that followed the marker now starts at pos. Stepping back by
         // the marker's length moves the row search to start before that point.
         pos -= delimiter.Length;

         // The content is the second row of the table following the marker
         rowStart = body.IndexOf("<tr", pos);
         // The second search starts 4 characters after the first "<tr", so it cannot match that
         // row again. Content is therefore the table's second row, not the first.
         rowStart = body.IndexOf("<tr", rowStart + 4);

         // The header includes everything up to the second row, so it contains the first row as
         // well.
         header = body.Substring(0, rowStart);

         rowEnd = body.IndexOf("</tr>", rowStart);

         // The +5 is the length of "</tr>", so the closing tag is kept in content.
         content = body.Substring(rowStart, rowEnd - rowStart + 5);

         // The footer starts at the next "</table>". Rows after the second one, up to that tag,
         // belong to no part.
         footerStart = body.IndexOf("</table>", rowEnd);

         // Everything from "</table>" to the end of the body becomes the footer.
         footer = body.Substring(footerStart);
      }

      /// <summary>
      /// Reads the email modified date from the email html.
      /// If the email doesn't have the property the date time is set to DateTime.MinValue
      /// </summary>
      /// <param name="headNode">The html node containing the metadata.</param>
      /// <param name="modifiedDate">Email modified date.</param>
      /// <param name="errorMessage">The error message if an error occurred.</param>
      /// <returns>False if error occurred otherwise true</returns>
      private static bool GetModifiedDate(HtmlNode headNode, out DateTime modifiedDate, out string errorMessage)
      {
         // Returns true when no date meta exists; only a failed lookup or parse returns false.
         bool result = true;

         modifiedDate = DateTime.MinValue;

         errorMessage = string.Empty;

         try
         {
            // An XPath starting with "//" is evaluated from the document root, so this searches
            // every meta element in the document, not only those under headNode.
            foreach (HtmlNode node in headNode.SelectNodes("//meta"))
            {
               HtmlAttribute attr = node.Attributes["name"];

               if (attr != null)
               {
                  // Either name is accepted, and matching is by substring. The first matching meta
                  // with a usable attribute decides the date.
                  if (!attr.Value.Contains("QlmLicenseServerModifiedDate"))
                  {
                     if (!attr.Value.Contains("FileModifiedDate"))
                     {
                        continue;
                     }
                  }

                  // The content attribute is preferred over value, as in IsReadOnly.
                  attr = node.Attributes["content"];

                  if (attr == null)
                  {
                     attr = node.Attributes["value"];
                  }

                  if (attr != null)
                  {
                     // The text must match "yyyy-MM-dd HH:mm:ss" exactly. Anything else throws
                     // FormatException, which the catch turns into false with DateTime.MinValue.
                     modifiedDate = DateTime.ParseExact(attr.Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                     // Stops at the first parsed date. A matching meta with neither attribute lets
                     // the loop continue.
                     break;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"GetModifiedDate", 240, $"QlmEmailTemplatesMgr.cs-3360");
            result = false;
            errorMessage = "GetModifiedDate error: " + ex.Message;
         }

         return result;
      }

      /// <summary>
      /// Write the email subject and the modified date to the file metadata
      /// </summary>
      /// <param name="filename"></param>
      /// <param name="content"></param>
      /// <param name="modifiedDate"></param>
      public static void SaveSubject(string filename, string content, DateTime modifiedDate)
      {
         // Loads, edits and saves the file in place; errors are logged and leave the file
         // unchanged.
         try
         {
            HtmlDocument document = new HtmlDocument();

            document.Load(filename);

            HtmlNode title = document.DocumentNode.SelectSingleNode("//head/title");

            if (title != null)
            {
               // InnerHtml parses the subject as markup, so tags in content become elements rather
               // than escaped text.
               title.InnerHtml = content;
            }

            // Without a date, the current local time is stamped instead.
            if (modifiedDate == DateTime.MinValue)
            {
               modifiedDate = System.DateTime.Now;
            }

            // A new FileModifiedDate meta is created on every call, formatted the way
            // GetModifiedDate parses it.
            HtmlNode myNewElement = document.CreateElement("meta");

            myNewElement.Attributes.Add("name", "FileModifiedDate");
            myNewElement.Attributes.Add("content", modifiedDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));

            // The meta is appended to the title's parent, which is normally the head, after its
            // existing children.
            title.ParentNode.AppendChild(myNewElement);

            // Saving overwrites the original file with the edited document.
            document.Save(filename);
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"SaveSubject", 230, $"QlmEmailTemplatesMgr.cs-3410");
         }
      }

      /// <summary>
      /// Loads an email template from the database.
      /// </summary>
      /// <param name="context"></param>
      /// <param name="emailTemplate"></param>
      /// <param name="emailSubject"></param>
      /// <returns>The content of the email template.</returns>
      private string LoadDatabaseTemplate(HttpContext context, string emailTemplate, out string emailSubject)
      {
         // The client address serves as the calling-user label in the event log.
         string callingUser = ClientIPAddress(context);

         return EmailTemplateTemplate(callingUser, emailTemplate, out emailSubject);
      }

      /// <summary>
      /// Loads the content and the subject of an email template from the database.
      /// </summary>
      /// <param name="callingUser"></param>
      /// <param name="emailTemplate"></param>
      /// <param name="emailSubject"></param>
      /// <returns>The content of the email template or an empty string if it was not found.</returns>
      private string EmailTemplateTemplate(string callingUser, string emailTemplate, out string emailSubject)
      {
         // Looks up one template by exact name and returns its content. The subject is set only
         // when the content is non-empty.
         CalneLio.EmailTemplatesDs.EmailTemplatesRow emailTemplatesRow = default;

         string content = string.Empty;

         emailSubject = string.Empty;

         try
         {
            CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter emailTemplatesTableAdapter = new CalneLio.EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();

            // Set the connection string to the one in use by the app.
            if (!String.IsNullOrEmpty(this._ctx.qlmConnectionString)) emailTemplatesTableAdapter.Connection.ConnectionString = this._ctx.qlmConnectionString;

            // GetByName may return several rows; only the first one is used.
            CalneLio.EmailTemplatesDs.EmailTemplatesDataTable emailTemplatesTable = emailTemplatesTableAdapter.GetByName(emailTemplate);

            // A null table or zero rows is logged at Verbose and gives "".
            if ((emailTemplatesTable != null) && emailTemplatesTable.Rows.Count > 0)
            {
               emailTemplatesRow = (CalneLio.EmailTemplatesDs.EmailTemplatesRow)emailTemplatesTable.Rows[0];

               content = emailTemplatesRow.Content;

               // An empty row is logged as an error, and its subject is not returned.
               if (!string.IsNullOrEmpty(content))
               {
                  emailSubject = emailTemplatesRow.Subject;

                  LogMessages("EmailTemplateTemplate", 15, QlmApp.EventType.Verbose, ServerDataSource, callingUser, $"Loaded Order Email Template Success from server database = {emailTemplate}");
               }
               else
               {
                  LogMessages("EmailTemplateTemplate", 20, QlmApp.EventType.Error, ServerDataSource, callingUser, $"Failed to load Order Email Template from server database = {emailTemplate}");
               }
            }
            else
            {
               LogMessages("EmailTemplateTemplate", 25, QlmApp.EventType.Verbose, ServerDataSource, callingUser, $"Failed to load Order Email Template from server database = {emailTemplate}");
            }
         }
         catch (Exception ex)
         {
            // Any exception is logged at Verbose and gives "", so callers cannot tell a failure
            // from a missing template.
            LogMessages("EmailTemplateTemplate", 30, QlmApp.EventType.Verbose, ServerDataSource, callingUser, $"EmailOrderInformation-Failed to load Order Email Template = {emailTemplate}, error = {ex.Message}");
         }

         return content;
      }

      /// <summary>
      /// Loads an email template from the database for use in generating the content of an alert action email.
      /// </summary>
      /// <param name="context"></param>
      /// <param name="emailTemplate"></param>
      /// <param name="htmlFormat"></param>
      /// <param name="emailSubject"></param>
      /// <returns></returns>
      public string LoadTemplate(HttpContext context, string emailTemplate, out bool htmlFormat, out string emailSubject)
      {
         // Context overload: resolves the client address, then uses the name-based loader.
         string callingUser = ClientIPAddress(context);

         return LoadTemplate(callingUser, emailTemplate, out htmlFormat, out emailSubject);
      }

      /// <summary>
      /// Loads an email template from the database. The html version of the template is loaded if it exists.
      /// </summary>
      /// <param name="callingUser"></param>
      /// <param name="emailTemplate"></param>
      /// <param name="htmlFormat">Returns the content of the email is in PlainText or HTML format</param>
      /// <param name="emailSubject"></param>
      /// <returns></returns>
      public string LoadTemplate(string callingUser, string emailTemplate, out bool htmlFormat, out string emailSubject)
      {
         // Holds "<name>.html" when the given name lacks that extension.
         string htmlEmailTemplate = default;
         string content = string.Empty;

         htmlFormat = false;

         emailSubject = string.Empty;

         try
         {
            // Case-insensitive extension test. For "Welcome" it tries "Welcome.html" first; for
            // "Welcome.HTML" it skips that step.
            if (string.Compare(Path.GetExtension(emailTemplate), EmailTemplateExtension, true) != 0)
            {
               // When "Welcome.html" exists with content, htmlFormat becomes true. Otherwise the
               // plain "Welcome" is loaded below and htmlFormat stays false.
               htmlEmailTemplate = emailTemplate + EmailTemplateExtension;

               content = EmailTemplateTemplate(callingUser, htmlEmailTemplate, out emailSubject);

               if (!string.IsNullOrEmpty(content))
               {
                  htmlFormat = true;
               }
            }
            else
            {
               // A name that already ends in ".html" is assumed to be HTML whether or not it is
               // found.
               htmlFormat = true;
            }

            // The fallback overwrites the subject, so the returned subject always comes from the
            // last lookup made.
            if (string.IsNullOrEmpty(content))
            {
               // just load it
               content = EmailTemplateTemplate(callingUser, emailTemplate, out emailSubject);
            }
            else
            {
               // A successful HTML lookup logs the entire template content as a Verbose event.
               LogMessages("LoadTemplate", 35, QlmApp.EventType.Verbose, ServerDataSource, callingUser, content);
            }
         }
         catch (Exception ex)
         {
            LogMessages("LoadTemplate", 45, QlmApp.EventType.Error, ServerDataSource, callingUser, ex.Message);
         }

         // An empty result is logged once more as an error, after any lookup failures already
         // logged.
         if (string.IsNullOrEmpty(content))
         {
            LogMessages("LoadTemplate", 195, QlmApp.EventType.Error, ServerDataSource, callingUser, string.Format("Failed to load the email template = {0}", emailTemplate));
         }

         return content;
      }

      /// <summary>
      /// Extracts the item template that is enclosed by the item template markers from the content.
      /// </summary>
      /// <param name="context"></param>
      /// <param name="content"></param>
      /// <param name="itemTemplate">The extracted item template.</param>
      /// <returns>The content with the item template replaced by a single item template marker.</returns>
      private string ExtractItemTemplate(HttpContext context, string content, out string itemTemplate)
      {
         // Splits the text at the first two %ItemTemplate% markers. For example,
         // "A%ItemTemplate%ROW%ItemTemplate%B" gives itemTemplate "ROW" and returns
         // "A%ItemTemplate%B".
         int startPos = default;
         int endPos = default;

         itemTemplate = string.Empty;

         string result = string.Empty;

         try
         {
            // StringReader throws on null content; the catch logs it and the method returns "".
            using (StringReader reader = new StringReader(content))
            {
               string text = reader.ReadToEnd();

               // Without any marker, the text is returned unchanged and itemTemplate stays "".
               startPos = text.IndexOf(OrderEmailTemplateTemplate, 0);

               endPos = -1;

               if (startPos == -1)
               {
                  result = text;

                  LogMessages("ExtractItemTemplate", 65, QlmApp.EventType.Information, ServerDataSource, ClientIPAddress(context), "ExtractItemTemplate-The template has no item template.");
               }
               else
               {
                  LogMessages("ExtractItemTemplate", 50, QlmApp.EventType.Verbose, ServerDataSource, ClientIPAddress(context), "ExtractItemTemplate-Found the item template start marker.");

                  // The end search starts after the first marker, so the same marker cannot be
                  // found twice.
                  endPos = text.IndexOf(OrderEmailTemplateTemplate, startPos + OrderEmailTemplateTemplate.Length);

                  // A single marker leaves the text unchanged, with no item template.
                  if (endPos == -1)
                  {
                     result = text;

                     LogMessages("ExtractItemTemplate", 60, QlmApp.EventType.Warning, ServerDataSource, ClientIPAddress(context), "ExtractItemTemplate-The item template end marker is missing.");
                  }
                  else
                  {
                     LogMessages("ExtractItemTemplate", 55, QlmApp.EventType.Verbose, ServerDataSource, ClientIPAddress(context), "ExtractItemTemplate-Found the item template end marker.");

                     // The item template is the text strictly between the two markers.
                     itemTemplate = text.Substring(startPos + OrderEmailTemplateTemplate.Length, endPos - startPos - OrderEmailTemplateTemplate.Length);

                     // The two markers and the text between them collapse into one marker, which
                     // GetAlertActionResult later replaces with the generated rows.
                     result = string.Concat(text.Substring(0, startPos), OrderEmailTemplateTemplate, text.Substring(endPos + OrderEmailTemplateTemplate.Length));
                  }
               }
            }
         }
         catch (Exception ex)
         {
            LogMessages("ExtractItemTemplate", 70, QlmApp.EventType.Error, ServerDataSource, ClientIPAddress(context), ex.Message);
         }

         // The extracted item template is logged at Verbose, including when it is empty.
         LogMessages("ExtractItemTemplate", 75, QlmApp.EventType.Verbose, ServerDataSource, ClientIPAddress(context), string.Format("ExtractItemTemplate-Item template = {0}", itemTemplate));

         return result;
      }

      /// <summary>
      /// Writes one event row when the event type passes the logging mask. All errors are
      /// swallowed, so logging can never break an email path.
      /// </summary>
      private void LogMessages(string source, int id, QlmApp.EventType eventType, string category, string callingUser, string message)
      {
         CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventLogTableAdapter = default;

         try
         {
            // The event's integer value must be fully contained in the mask. With mask 3, values
            // 1, 2 and 3 pass ((3 & 2) == 2), while 4 does not ((3 & 4) == 0).
            int eventLevel = (int)eventType;

            // Has the logging level been set to allow this event to be logged?
            if ((this._loggingLevel & eventLevel) == eventLevel)
            {
               eventLogTableAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

               if (!string.IsNullOrEmpty(this.ConnectionString)) eventLogTableAdapter.Connection.ConnectionString = this.ConnectionString;

               // The type is stored as a short with the local time. The message is passed through
               // StringNormalizer.Normalize first.
               eventLogTableAdapter.UpdateQuery(source, id, (short)eventType, DateTime.Now, category, callingUser, StringNormalizer.Normalize(message));
            }
         }
         catch
         {
         }
      }

      /// <summary>
      /// Returns "" for a null context. It prefers the X-Forwarded-For header and falls back to the
      /// connection's remote address.
      /// </summary>
      private string ClientIPAddress(HttpContext context)
      {
         string qlmClientIPAddress = string.Empty;

         try
         {
            if (context != null)
            {
               // The header value is taken whole; with several values, they arrive as one
               // comma-joined string.
               qlmClientIPAddress = context.Request.Headers["X-Forwarded-For"];

               // Only when the header is missing or empty is the connection feature consulted.
               if (string.IsNullOrEmpty(qlmClientIPAddress))
               {
                  try
                  {
                     var con = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>();

                     // A missing feature gives null. A null RemoteIpAddress throws, and the
                     // exception is swallowed, leaving the empty header value.
                     qlmClientIPAddress = con == null ? null : con.RemoteIpAddress.ToString();
                  }
                  catch { }
               }
            }
         }
         catch { }
         // May return "", null or a header string; callers use it only as a log label.
         return qlmClientIPAddress;
      }

      /// <summary>
      /// Builds the alert action results for the email and substitutes them into the content.
      /// </summary>
      /// <param name="context"></param>
      /// <param name="content"></param>
      /// <param name="itemTemplate"></param>
      /// <param name="actions"></param>
      /// <param name="htmlFormat"></param>
      /// <param name="licenseInfoRow">The license info row associated with the alert actions.</param>
      /// <returns>The content with the placeholders replaced.</returns>
      private string GetAlertActionResult(HttpContext context, string content, string itemTemplate, List<Brilanor.WebHookAction> actions, bool htmlFormat, out CalneLio.LicenseInfoDs.qryLicenseInfoRow licenseInfoRow)
      {
         // Produced by AlertActionResultSetup from the item template and the actions.
         string alertActionResult = default;

         // Set before the try so that the out value is defined even when setup throws.
         licenseInfoRow = null;

         string result = content;

         string callingUser = ClientIPAddress(context);

         try
         {
            LogMessages("GetAlertActionResult", 200, QlmApp.EventType.Information, ServerDataSource, callingUser, $"GetAlertActionResult-Build the alert actions results string for email template.");

            // Setup also returns the license row associated with the actions, which drives the
            // placeholder filling below.
            alertActionResult = AlertActionResultSetup(context, itemTemplate, actions, htmlFormat, out licenseInfoRow);

            // The collapsed marker is replaced case-insensitively, including any other copies of
            // the marker in the content.
            result = ReplaceString(result, OrderEmailTemplateTemplate, alertActionResult, StringComparison.CurrentCultureIgnoreCase);

            // License placeholders in the body are filled only when a row was found.
            if (licenseInfoRow != null)
            {
               result = LicenseInfo(context, licenseInfoRow, Convert.ToInt32(licenseInfoRow.NumLicenses), result);
            }
         }
         catch (Exception ex)
         {
            LogMessages("GetAlertActionResult", 80, QlmApp.EventType.Error, ServerDataSource, callingUser, ex.Message);
         }

         // On an exception, the content built so far is returned: the original content, or the
         // version with the marker replaced.
         return result;
      }

      /// <summary>
      /// Sends an email using the SMTP settings of the server.
      /// </summary>
      private bool SendMail(HttpContext context, string sender, string senderName, string mailTo, string subject, string body, bool sendHtml)
      {
         // Sends one mail through SmtpMailer using the Email-group settings, with cc and bcc left
         // empty.
         bool result = false;
         string smtpServer;
         string smtpUser;
         string message;
         string errorMessage = default;
         string sendResult = default;

         try
         {
            // Server and user are read separately because they also appear in the log line below.
            smtpServer = this._propertyMgr.GetValue(context, GroupName.Email.ToString(), "SmtpServer", string.Empty);

            smtpUser = this._propertyMgr.GetValue(context, GroupName.Email.ToString(), "SmtpUser", string.Empty);

            // The port defaults to 0 and SSL to false when unset. The password is read inline and
            // is not included in the log message.
            IsUtils.SmtpMailer smtp = new IsUtils.SmtpMailer(senderName, sender, smtpServer, this._propertyMgr.GetValue(context, GroupName.Email.ToString(), "SmtpPort", 0), this._propertyMgr.GetValue(context, GroupName.Email.ToString(), "SmtpEnableSsl", false), smtpUser, this._propertyMgr.GetValue(context, GroupName.Email.ToString(), "SmtpPassword", string.Empty), true);

            // The log entry records recipient, sender, server, user and HTML flag for each send.
            message = string.Format("SendMail-To ({0}), From ({1}), Server ({2}), User ({3}), HTML ({4})", mailTo, sender, smtpServer, smtpUser, sendHtml);

            LogMessages("SendMail", 100, QlmApp.EventType.Information, ServerDataSource, ClientIPAddress(context), message);

            // An empty sender falls back to "EmailFrom". This applies only to the address passed
            // to Send; the mailer was constructed with the original value.
            if (string.IsNullOrEmpty(sender))
            {
               sender = this._propertyMgr.GetValue(context, GroupName.Email.ToString(), "EmailFrom", string.Empty);
            }

            // SmtpMailer reports failure through the return value and the errorMessage out
            // parameter.
            result = smtp.Send(sender, senderName, mailTo, string.Empty, string.Empty, subject, body, sendHtml, null, out sendResult, out errorMessage);

            if (!result)
            {
               LogMessages("SendMail", 220, QlmApp.EventType.Error, ServerDataSource, ClientIPAddress(context), errorMessage);
            }
         }
         catch (Exception ex)
         {
            LogMessages("SendMail", 105, QlmApp.EventType.Error, ServerDataSource, ClientIPAddress(context), ex.Message);
            // Logs and rethrows, so callers of this helper see exceptions rather than false.
            throw ex;
         }

         return result;
      }

      /// <summary>
      /// Reads the content of the specified file.
      /// </summary>
      private string ReadFile(HttpContext context, string filename)
      {
         // Reads a file as UTF-8 text, returning "" when the file is missing or unreadable.
         byte[] buffer = default;
         int bytesRead = default;
         string content = string.Empty;

         try
         {
            if (File.Exists(filename))
            {
               using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
               {
                  // Reading in 1000-byte blocks bounds each chunk; the file is opened with
                  // FileShare.Read so other readers are not blocked.
                  buffer = new byte[1000];
                  bytesRead = 0;
                  // One Decoder is used for the whole file, so a multi-byte UTF-8 character split
                  // across two blocks is carried over and decoded once.
                  Decoder decoder = Encoding.UTF8.GetDecoder();

                  // The loop ends when Read returns 0 at end of file.
                  while ((bytesRead = fileStream.Read(buffer, 0, 1000)) != 0)
                  {
                     char[] chars = new char[decoder.GetCharCount(buffer, 0, bytesRead)];
                     decoder.GetChars(buffer, 0, bytesRead, chars, 0);
                     // Each block's characters are appended to the accumulated text.
                     content = content + new string(chars);
                  }
               }
            }
            else
            {
               // A missing file is logged as an error, and "" is returned.
               LogMessages("ReadFile", 110, QlmApp.EventType.Error, ServerDataSource, ClientIPAddress(context), string.Format("ReadFile-File not found = {0}", filename));
            }
         }
         catch (Exception ex)
         {
            LogMessages("ReadFile", 115, QlmApp.EventType.Error, ServerDataSource, ClientIPAddress(context), ex.Message);
         }

         return content;
      }

      /// <summary>
      /// Replaces all occurrences of oldValue in s with newValue using the specified comparison.
      /// </summary>
      public string ReplaceString(string s, string oldValue, string newValue, StringComparison comparisonType)
      {
         // Replaces every occurrence of oldValue using the given comparison. For example,
         // "a%X%b%x%" with "%x%" to "1", ignoring case, gives "a1b1".
         int startIndex = default;
         int index = default;
         StringBuilder sb = default;
         int oldValueLength;

         try
         {
            // A null source returns null.
            if (s == null)
            {
               return null;
            }

            // An empty search string would match at every position, so the source is returned
            // unchanged instead.
            if (string.IsNullOrEmpty(oldValue))
            {
               return s;
            }

            oldValueLength = oldValue.Length;

            startIndex = 0;

            index = 0;

            sb = new StringBuilder();

            // The first search starts at position 0; later searches resume after each match.
            index = s.IndexOf(oldValue, comparisonType);

            // The scan continues from startIndex, so text just inserted from newValue is never
            // searched again.
            for (; index >= 0; index = s.IndexOf(oldValue, startIndex, comparisonType))
            {
               // Copies the unchanged text between the previous match and this one.
               sb.Append(s, startIndex, index - startIndex);
               sb.Append(newValue);
               // Skips the whole matched text. Its length is taken from oldValue, which assumes
               // the match has the same length under the chosen comparison.
               startIndex = index + oldValueLength;
            }

            // Appends the remainder after the last match, or the whole string when there was no
            // match.
            sb.Append(s, startIndex, s.Length - startIndex);

            return sb.ToString();
         }
         catch (Exception ex)
         {
            LogMessages("ReplaceString", 120, QlmApp.EventType.Information, ServerDataSource, string.Empty, ex.Message);
            return s;
         }
      }

      /// <summary>
      /// Writes the metadata file of the specified email template.
      /// </summary>
      private void WriteMetaDataFile(string folder, string filename, string content)
      {
         // Writes the companion ".xml" file for a template, overwriting any existing one; errors
         // are only logged.
         StreamWriter writer = default;

         try
         {
            // For folder "T" and file "mail.html", the path becomes "T\mail.xml", whatever folder
            // the file name included.
            filename = Path.Combine(folder, Path.GetFileNameWithoutExtension(filename) + ".xml");

            // StreamWriter creates or truncates the file; the using block that follows closes it.
            writer = new StreamWriter(filename);

            using (writer)
            {
               writer.Write(content);
            }
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"WriteMetaDataFile", 245, this._lanId);
         }
      }

      /// <summary>
      /// Reads the metadata file of the specified email template.
      /// </summary>
      private static string ReadMetaDataFile(string filename)
      {
         // Returns "" when the companion file is missing or unreadable.
         string metaData = string.Empty;

         try
         {
            // The companion file sits next to the template, for example "dir\mail.html" maps to
            // "dir\mail.xml".
            filename = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + ".xml");

            // A missing file is not logged; it simply yields "".
            if (File.Exists(filename))
            {
               using (StreamReader reader = new StreamReader(filename))
               {
                  metaData = reader.ReadToEnd();
               }
            }
         }
         catch (Exception ex)
         {
            Utils.Logger.Log(ex, $"ReadMetaDataFile", 90, ServerDataSource);
         }

         return metaData;
      }

      /// <summary>
      /// Copies everything left in source into destination in 4096-byte blocks. It does not flush
      /// or close either stream.
      /// </summary>
      private static void CopyStream(Stream source, Stream destination)
      {
         int bytesRead = default;
         byte[] buffer = new byte[4096];

         // Stops when Read returns 0, and writes only the bytes actually read.
         while ((bytesRead = source.Read(buffer, 0, 4096)) > 0)
         {
            destination.Write(buffer, 0, bytesRead);
         }
      }

      /// <summary>
      /// Copies the raw UTF-16 code units, two bytes per character, in the machine's byte order.
      /// For example, "hi" becomes 4 bytes.
      /// </summary>
      private static byte[] GetBytes(string text)
      {
         // The byte count is twice the character count, so BlockCopy copies every character.
         byte[] bytes = new byte[text.Length * 2];
         Buffer.BlockCopy(text.ToCharArray(), 0, bytes, 0, bytes.Length);
         return bytes;
      }

      /// <summary>
      /// Reverses GetBytes, turning each pair of bytes into one UTF-16 character.
      /// </summary>
      private static string GetString(byte[] bytes)
      {
         // The character count is half the byte count. For example, 4 bytes give 2 characters.
         char[] chars = new char[bytes.Length / 2];
         Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
         return new string(chars);
      }
   }
}
