/*
 * Builds and sends an e-mail over SMTP using stored server, port, TLS and logon settings,
 * returning success as a bool and reporting the outcome through out strings rather than
 * exceptions. SendMail parses the sender and the semicolon- or comma-separated recipient lists
 * with ExtractDisplayNameAndEmail, then builds a MimeKit message. For HTML bodies, ProcessHtmlBody
 * turns inline base64 images into linked resources. MailKit then sends the message and its
 * protocol trace is captured. SendMail_Old does the same job with System.Net.Mail, where
 * ProcessMessage, ProcessEmbeddedImages and ProcessImage write inline images to temporary files
 * that are deleted after sending.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using MailKit;
using MailKit.Security;
using MimeKit;
using MimeKit.Utils;

public class SmtpMailer
{
    #region Constructors and Destructors

    /// <summary>
    /// Leaves every setting at its default (null strings, port 0, both flags false), so the
    /// properties must be set before sending.
    /// </summary>
    public SmtpMailer()
    {
    }

    /// <summary>
    /// Only stores the settings; nothing connects until a send method is called.
    /// </summary>
    public SmtpMailer(string username, string userEmail, string smtpServer, int smtpPort, bool smtpRequiresSSL, string logonUser, string logonPassword, bool enabled)
    {
        this.username = username;
        this.userEmail = userEmail;
        this.smtpServer = smtpServer;
        this.smtpPort = smtpPort;
        this.smtpRequiresSSL = smtpRequiresSSL;
        this.logonUser = logonUser;
        this.logonPassword = logonPassword;
        this.enabled = enabled;
    }

    #endregion

    #region Public Properties

    public string LogonPassword
    {
        get { return this.logonPassword; }
        set { this.logonPassword = value; }
    }

    public string LogonUser
    {
        get { return this.logonUser; }
        set { this.logonUser = value; }
    }

    public string UserEmail
    {
        get { return this.userEmail; }
        set { this.userEmail = value; }
    }

    public string SmtpServer
    {
        get { return this.smtpServer; }
        set { this.smtpServer = value; }
    }

    public string UserName
    {
        get { return this.username; }
        set { this.username = value; }
    }

    public int SmtpPort
    {
        get { return this.smtpPort; }
        set { this.smtpPort = value; }
    }

    public bool SmtpRequiresSSL
    {
        get { return this.smtpRequiresSSL; }
        set { this.smtpRequiresSSL = value; }
    }

    public bool Enabled
    {
        get { return this.enabled; }
        set { this.enabled = value; }
    }

    #endregion

    /// <summary>
    /// Connection and logon settings read by both send paths; SendMail authenticates only when
    /// logonUser is non-empty.
    /// </summary>
    string username;
    string userEmail;
    string smtpServer;
    int smtpPort;
    string logonUser;
    string logonPassword;
    bool smtpRequiresSSL;
    bool enabled;

    const string CLASS_NAME = "SoSmtp";
    /// <summary>
    /// Used only by SendMail_Old, which replaces this instance on every call, so the initial client
    /// is never used to send.
    /// </summary>
    System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient();

    /// <summary>
    /// Splits a "Name &lt;address&gt;" string into its two parts, or returns the whole input as the
    /// address with an empty name when there are no angle brackets.
    /// </summary>
    public static (string DisplayName, string Email) ExtractDisplayNameAndEmail( string friendlyEmail )
    {
        try
        {
            // The lazy first group stops before the spaces that precede '<', so "Sales Team
            // <box@host>" gives ("Sales Team", "box@host"); any text after '>' is ignored.
            var match = Regex.Match( friendlyEmail, "(.*?) *<(.*?)>" );
            if ( match.Success )
            {
                return (DisplayName: match.Groups[ 1 ].Value, Email: match.Groups[ 2 ].Value);
            }
            else
            {
                // Input without angle brackets is treated as a bare address, so the caller's
                // fromDisplayName stays in effect.
                return (DisplayName: string.Empty, Email: friendlyEmail);
            }
        }
        catch
        {
            // Regex.Match throws on null input, so a null address lands here and comes back as a
            // null Email with an empty name.
            return (string.Empty, Email: friendlyEmail);
        }
    }

    /// <summary>
    /// Convenience overload that drops the protocol trace.
    /// </summary>
    public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage)
    {
        string protocolLog;
        return SendMail(from, fromDisplayName, to, cc, bcc, subject, body, htmlBody, attachments, out errorMessage, out logMessage, out protocolLog);

    }
    /// <summary>
    /// Returns true only when connect, optional authenticate, send and disconnect all succeed;
    /// errorMessage holds exception details, logMessage the step log and protocolLog the SMTP
    /// conversation.
    /// </summary>
    public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage, out string protocolLog )
    {
        string displayName, email;
        bool outValue = false;
        logMessage = string.Empty;
        errorMessage = string.Empty;
        protocolLog = string.Empty;
        StringBuilder sbLog = new StringBuilder();
        StringBuilder sbProtocolLog = new StringBuilder();

        try
        {
            // The send settings are logged before any work, so even a call that fails early
            // records what it tried to use.
            string logstr = $"Sending email... from = {from} to = {to} SmtpServer = {this.SmtpServer} SmtpPort = {this.SmtpPort} SmtpRequiresSSL = {this.SmtpRequiresSSL} LogonUser= {this.LogonUser}";
            sbLog.Append( logstr );
            sbLog.AppendLine();
            DiagnosticsLogger.Info( logstr );
            // Extract just the name from the display name
            //
            ( displayName, email ) = ExtractDisplayNameAndEmail( from );
            // A display name embedded in the from string takes priority over the fromDisplayName
            // argument.
            if ( !string.IsNullOrEmpty( displayName ) )
            {
                fromDisplayName = displayName;
            }
            //
            var message = new MimeMessage();
            // The address comes from the parsed result, so a from string in "Name <address>" form
            // yields just the address part.
            MailboxAddress from_ = new MailboxAddress( fromDisplayName, email );
            message.From.Add( from_ );
            message.Subject = subject;
            //
            char[] charSeparators = new char[]{';', ','};
            // Only the To list is trimmed of leading and trailing separators; a null to throws
            // here and is reported by the outer catch.
            to = to.Trim(charSeparators);
            string[] arstr = to.Split(charSeparators);
            foreach (string s in arstr)
            {

                // Empty pieces from doubled or trailing separators (for example "a;;b;") are
                // skipped.
                if (!s.Equals(""))
                {
                    ( displayName, email ) = ExtractDisplayNameAndEmail( s );
                    message.To.Add( new MailboxAddress( displayName, email ) );
                }

            }

            // Cc and Bcc are optional; null or empty means no recipients of that kind.
            if (!string.IsNullOrEmpty(cc))
            {
                arstr = cc.Split(charSeparators);
                foreach (string s in arstr)
                {

                    if (!s.Equals(""))
                    {
                        ( displayName, email ) = ExtractDisplayNameAndEmail( s );
                        message.Cc.Add( new MailboxAddress( displayName, email ) );
                    }

                }
            }

            if (!string.IsNullOrEmpty(bcc))
            {
                arstr = bcc.Split(charSeparators);
                foreach (string s in arstr)
                {

                    if (!s.Equals(""))
                    {
                        (displayName, email) = ExtractDisplayNameAndEmail(s);
                        message.Bcc.Add( new MailboxAddress( displayName, email ) );
                    }

                }
            }
            // At least one recipient in any of the three lists is required; otherwise it returns
            // false without contacting the server, and the finally block still fills logMessage.
            if ( (message.To.Count == 0) && (message.Cc.Count == 0) && (message.Bcc.Count == 0) )
            {
                errorMessage = "To/Cc/Bcc: Invalid e-mail addresses, please check again!";
                sbProtocolLog.Append( errorMessage );
                sbProtocolLog.AppendLine();
                InstanceHolder015.Warning( errorMessage );
                logMessage = sbLog.ToString();

                return false;
            }
            var bodyBuilder = new BodyBuilder();
            // HTML bodies go through ProcessHtmlBody so inline data-URI images become linked
            // resources; plain text is used as is.
            if ( htmlBody ) // This is a html mail send
            {
                ProcessHtmlBody( bodyBuilder, body );
            }
            else
                bodyBuilder.TextBody = body;

            // Each entry is a file path; a missing file throws and is reported by the outer catch.
            if (attachments != null)
            {
                foreach (String attachment in attachments)
                {
                    sbLog.AppendFormat("Adding attachment {0}", attachment);
                    sbLog.AppendLine();
                    bodyBuilder.Attachments.Add(attachment);
                }
            }
            //
            message.Body = bodyBuilder.ToMessageBody();

            // Send Email
            //
            sbLog.AppendFormat( "Sending e-mail, HTML Format: {0}", htmlBody );
            sbLog.AppendLine();
            sbLog.Append( "Sending e-mail." );
            sbLog.AppendLine();

            // Holds everything the MailKit ProtocolLogger writes during the SMTP session, so it
            // can be returned as protocolLog.
            var ms = new MemoryStream();
            using ( var client = new MailKit.Net.Smtp.SmtpClient( new ProtocolLogger( ms ) ) )
            {
                try
                {
                    // With SSL required, STARTTLS is demanded; otherwise Auto lets MailKit choose
                    // based on the port and what the server offers.
                    var secureSocketOption = SmtpRequiresSSL ? SecureSocketOptions.StartTls : SecureSocketOptions.Auto;
                    //
                    client.Connect( smtpServer, smtpPort, secureSocketOption );
                    //
                    if ( !string.IsNullOrEmpty(logonUser) )
                        client.Authenticate( this.logonUser, this.logonPassword );
                    // 
                    client.Send( message );
                    // Disconnect(true) sends QUIT so the server closes the session cleanly.
                    client.Disconnect( true );
                    //
                    outValue = true; // Success
                    logstr = "E-mail sent. from = " + from + " to = " + to + " SmtpServer = " + this.smtpServer + " LogonUser= " + this.logonUser + ".";
                    sbLog.Append( logstr );
                    sbLog.AppendLine();
                    DiagnosticsLogger.Info( logstr );
                }
                catch ( Exception ex )
                {
                    // Send-stage failures are caught here instead of the outer catch, so the
                    // protocol trace below is still read and returned; outValue stays false.
                    sbProtocolLog.Append( $"Message: {ex.Message}" );
                    sbProtocolLog.AppendLine();
                    sbProtocolLog.Append( $"Inner exception: {ex.InnerException}" );
                    sbProtocolLog.AppendLine();
                    sbProtocolLog.Append( $"Stack trace: {ex.StackTrace}" );
                    sbProtocolLog.AppendLine();
                    errorMessage = sbProtocolLog.ToString();
                    InstanceHolder077.ShowStackTraceIfNeeded( ex, sbProtocolLog.ToString() );
                }
                //

                ms.Position = 0;
                // The stream is rewound first because the logger left its position at the end; it
                // is read inside the client's using block so the trace is complete whether or not
                // sending succeeded.
                using ( StreamReader reader = new StreamReader( ms ) )
                {
                    string s = reader.ReadToEnd();
                    // The trace is prefixed with a blank line and a "Protocol Log:" header so it
                    // can be appended directly to other log text.
                    protocolLog = "\r\n" + Environment.NewLine + "Protocol Log:\r\n" + s;
                }
                //
            }
        }
        catch ( Exception ex )
        {
            // Catches failures before the SMTP stage, such as null recipients, unreadable
            // attachments or invalid base64 in an inline image; no protocol trace exists in that
            // case.
            sbProtocolLog.Append( $"Message: {ex.Message}" );
            sbProtocolLog.AppendLine();
            sbProtocolLog.Append( $"Inner exception: {ex.InnerException}" );
            sbProtocolLog.AppendLine();
            sbProtocolLog.Append( $"Stack trace: {ex.StackTrace}" );
            sbProtocolLog.AppendLine();
            errorMessage = sbProtocolLog.ToString();
            InstanceHolder077.ShowStackTraceIfNeeded( ex, sbProtocolLog.ToString() );
        }
        finally
        {
            // Runs on every exit, including the early return for missing recipients, so logMessage
            // always reflects the steps taken.
            logMessage = sbLog.ToString();
        }

        return outValue;
    }

    /// <summary> 
    /// Send  the mail message. 
    /// </summary>
    /// <param name="from">The from email address.</param>
    /// <param name="to">The to email address.</param>
    /// <param name="cc">The cc email address.</param>
    /// <param name="bcc">The bcc email address.</param>
    /// <param name="subject">The subject.</param>
    /// <param name="body">The body as html or test.</param>
    /// <param name="htmlBody">Is the body html?</param>
    /// <param name="attachments">The attachments</param>
    /// <param name="errorMessage">The error messages if fails.</param>
    /// <param name="logMessage">The log message.</param>
    /// <returns>Status of operation</returns>
    public bool SendMail_Old(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage)
    {
        // Sends through System.Net.Mail, where addresses are added as raw strings and credentials
        // are always set, even when the logon user is empty.
        MailMessage message;
        NetworkCredential credentials;
        MailAddress fromAddress;
        string[] arstr;

        logMessage = string.Empty;
        errorMessage = string.Empty;
        StringBuilder sbLog = new StringBuilder();

        Boolean outvalue = false;
        try
        {
            string logstr = $"Sending email... from = {from} to = {to} SmtpServer = {this.SmtpServer} SmtpPort = {this.SmtpPort} SmtpRequiresSSL = {this.SmtpRequiresSSL} LogonUser= {this.LogonUser}";
            sbLog.Append(logstr);
            sbLog.AppendLine();
            DiagnosticsLogger.Info(logstr);

            // A fresh client per call, configured entirely from the current property values.
            this.smtpClient = new System.Net.Mail.SmtpClient();
            message = new MailMessage();
            this.smtpClient.Host = this.smtpServer;
            this.smtpClient.Port = this.smtpPort;
            this.smtpClient.EnableSsl = this.smtpRequiresSSL;
            credentials = new NetworkCredential(this.logonUser, this.logonPassword);
            this.smtpClient.UseDefaultCredentials = false;
            this.smtpClient.Credentials = credentials;

            // Unlike SendMail, the from string is passed directly to MailAddress, so the
            // fromDisplayName argument supplies the display name.
            fromAddress = new MailAddress(from, fromDisplayName);
            message.From = fromAddress;
            char[] charSeparators = new char[] { ';', ',' };

            // Allow for multiple 'To'
            //
            arstr = to.Split(charSeparators);
            // Pieces are not trimmed, so they are handed to MailAddressCollection.Add exactly as
            // split.
            foreach (String s in arstr)
            {
                if (!s.Equals(""))
                {
                    message.To.Add(s);
                }
            }

            if (!string.IsNullOrEmpty(cc))
            {
                // allow for multiple
                arstr = cc.Split(charSeparators);
                foreach (String s in arstr)
                {
                    if (!s.Equals(""))
                    {
                        message.CC.Add(s);
                    }
                }
            }

            if (!string.IsNullOrEmpty(bcc))
            {
                arstr = bcc.Split(charSeparators);
                foreach (String s in arstr)
                {
                    if (!s.Equals(""))
                    {
                        message.Bcc.Add(s);
                    }
                }
            }

            message.Subject = subject;
            // The HTML branch leaves Body empty and puts the content in an alternate view built by
            // ProcessMessage.
            message.Body = "";

            List<ImageData> imagesData = null;

            sbLog.AppendFormat("html mail = {0}", htmlBody);
            sbLog.AppendLine();

            // imagesData is created only for HTML, which is what the cleanup code checks before
            // deleting temporary files.
            if (htmlBody)
            {
                imagesData = new List<ImageData>();
                ProcessMessage(message, body, imagesData, sbLog);
            }
            else
            {
                message.BodyEncoding = Encoding.UTF8;
                message.Body = body;
            }

            sbLog.Append("done.");
            sbLog.AppendLine();

            // This inner try exists so a failed attachment or send can release the message and
            // delete temporary image files before the exception is rethrown.
            try
            {
                if (attachments != null)
                {
                    foreach (String attachment in attachments)
                    {
                        sbLog.AppendFormat("Adding attachment {0}", attachment);
                        sbLog.AppendLine();
                        message.Attachments.Add(new Attachment(attachment));
                    }
                }

                this.smtpClient.Send(message);
            }
            catch
            {
                // Disposing the message releases any file handles held by attachments and linked
                // resources, which allows the temporary files to be deleted.
                message.Dispose();
                if (imagesData != null)
                {
                    foreach (ImageData data in imagesData)
                    {
                        try { File.Delete(data.imageFile); } catch { }
                    }
                }
                // Rethrowing sends the failure to the outer catch, which writes it to errorMessage
                // and the log.
                throw;
            }

            // Success is recorded before cleanup, so a later failure to delete a temporary file
            // does not change the result.
            outvalue = true;
            logstr = $"E-mail sent. from = {from} to = {to} SmtpServer = {this.smtpServer} LogonUser= {this.logonUser}";
            sbLog.Append(logstr);
            sbLog.AppendLine();
            DiagnosticsLogger.Info(logstr);
            sbLog.Append("Releasing the message resources.");
            sbLog.AppendLine();

            // Releases attachment file handles on the success path, since the message itself is
            // not disposed here.
            if (message.Attachments != null)
            {
                message.Attachments.Dispose();
            }

            // Linked resources hold open streams on the temporary image files, so they are
            // disposed before those files are deleted below.
            if (message.AlternateViews != null && message.AlternateViews.Count > 0)
            {
                foreach (AlternateView view in message.AlternateViews)
                {
                    if (view.LinkedResources != null)
                    {
                        foreach (LinkedResource resource in view.LinkedResources)
                        {
                            resource.Dispose();
                        }
                        view.LinkedResources.Clear();
                        view.LinkedResources.Dispose();
                    }
                }
                message.AlternateViews.Clear();
            }

            sbLog.Append("Deleting the temporary image files.");
            sbLog.AppendLine();

            // Each file is deleted separately, so a failure on one is reported but does not stop
            // the others.
            if (imagesData != null && imagesData.Count > 0)
            {
                foreach (ImageData imageData in imagesData)
                {
                    try
                    {
                        File.Delete(imageData.imageFile);
                    }
                    catch (Exception ex)
                    {
                        InstanceHolder077.ShowStackTraceIfNeeded(ex, $"Unable to delete the file {imageData.imageFile}");
                    }
                }
                imagesData.Clear();
            }
        }
        catch (Exception ex)
        {
            // errorMessage is captured before the stack trace is added, so the caller sees message
            // and inner exception only, while logMessage and the diagnostic call also get the
            // stack trace.
            sbLog.Append($"Message: {ex.Message}");
            sbLog.AppendLine();
            sbLog.Append($"Inner exception: {ex.InnerException}");
            sbLog.AppendLine();
            errorMessage = sbLog.ToString();
            sbLog.Append($"Stack trace: {ex.StackTrace}");
            sbLog.AppendLine();
            InstanceHolder077.ShowStackTraceIfNeeded(ex, sbLog.ToString());
        }
        finally
        {
            // The full step log is returned on both success and failure.
            logMessage = sbLog.ToString();
        }

        return outvalue;
    }

    /// <summary>
    /// Process the body and add inline attachments
    /// </summary>
    /// <param name="mailMessage"></param>
    /// <param name="body"></param>
    /// <param name="imagesData"></param>
    /// <param name="sbLog"></param>
    public void ProcessMessage(MailMessage mailMessage, string body, List<ImageData> imagesData, StringBuilder sbLog)
    {
        // Rewrites inline data-URI images in the HTML body to cid: references and attaches the
        // matching images to a single HTML alternate view of mailMessage.
        string errorMessage;
        // Image errors are logged but not fatal; the body keeps whatever replacements were made
        // before the error.
        body = ProcessEmbeddedImages(body, imagesData, out errorMessage);
        if (!string.IsNullOrEmpty(errorMessage))
        {
            sbLog.Append(errorMessage);
            sbLog.AppendLine();
        }

        try
        {
            // Alternate view for html content
            //
            AlternateView htmlView = AlternateView.CreateAlternateViewFromString(body, Encoding.UTF8, System.Net.Mime.MediaTypeNames.Text.Html);

            // Only entries that got a linked resource are attached; an entry whose processing
            // failed partway may still hold just a file path.
            foreach (var i in imagesData )
            {
                if ( i.linkedResource != null )
                    htmlView.LinkedResources.Add( i.linkedResource );
            }

            mailMessage.AlternateViews.Add( htmlView );
        }
        catch ( Exception ex )
        {
            sbLog.AppendFormat( "Unable to create the html view: {0}", ex.Message );
        }
    }

    /// <summary>
    /// Process an image
    /// </summary>
    /// <param name="imageFile"></param>
    /// <param name="contentID"></param>
    /// <returns></returns>
    public LinkedResource ProcessImage(string imageFile, string contentID)
    {
        // Wraps a file as an inline resource labelled image/png, whatever its real format, and
        // tags it with the Content-ID that the HTML refers to.
        LinkedResource outValue = new LinkedResource(imageFile, "image/png");
        outValue.ContentId = contentID;
        return outValue;
    }

    /// <summary>
    /// Same as the string overload, but takes the path from ImageData and forces base64 transfer
    /// encoding for the binary image data.
    /// </summary>
    public LinkedResource ProcessImage(ImageData id, string contentID)
    {
        LinkedResource outValue = new LinkedResource(id.imageFile, "image/png");
        outValue.ContentId = contentID;
        outValue.TransferEncoding = System.Net.Mime.TransferEncoding.Base64;
        return outValue;
    }

    /// <summary>
    /// Process embedded images
    /// </summary>
    /// <param name="body"></param>
    /// <param name="imagesData"></param>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    private string ProcessEmbeddedImages(string body, List<ImageData> imagesData, out string errorMessage)
    {
        // Scans for data URIs, decodes each to a temporary file listed in imagesData, and rewrites
        // the body to point at the matching Content-IDs.
        string strData = "data:";
        string strBase64 = ";base64,";
        string datastr = null;
        string format = null;
        //
        int start_index = 0;
        int imageCount = 1;
        int end_index = 0;
        //
        byte[] array = null;
        ImageData imageData = null;
        string fileName = null;
        //
        errorMessage = string.Empty;
        //
        int base64_index = 0;
        try
        {
            // The search restarts from the beginning of the body each time, which works because
            // each processed URI is replaced and no longer contains "data:".
            while (start_index != -1)
            {
                // No "data:" remaining gives -1 and ends the loop.
                start_index = body.IndexOf(strData);
                //
                if (start_index > 0)
                {
                    // The ";base64," marker must follow "data:"; if it is absent, processing stops
                    // and later images are left unchanged.
                    base64_index = body.IndexOf(strBase64, start_index + strData.Length);
                    if (base64_index <= 0)
                    {
                        break;
                    }

                    // this entails
                    //<img src="data:image/jpeg;base64,/9j/4AAQSkZJRgA...
                    //
                    format = body.Substring(start_index + strData.Length, base64_index - (start_index + strData.Length));

                    // The format between "data:" and ";base64," (for example "image/jpeg") is
                    // taken from the body first, and the base64 payload then runs to the next
                    // double quote.
                    end_index = body.IndexOf("\"", base64_index + strBase64.Length);
                    datastr = body.Substring(base64_index + strBase64.Length, end_index - (base64_index + strBase64.Length));

                    // convert data as base64 to byte_array
                    array = Convert.FromBase64String(datastr);

                    // The entry is added before the file is written, so cleanup can find its path
                    // even if a later step throws.
                    imageData = new ImageData();
                    imagesData.Add(imageData);

                    // Create a image temp file
                    fileName = Path.GetRandomFileName() + imageCount.ToString() + "." + format.Substring(format.IndexOf('/') + 1);
                    // The extension is the part of the format after '/', so "image/jpeg" with
                    // count 2 gives a random name ending in "2.jpeg" in the temp folder.
                    imageData.imageFile = Path.Combine(Path.GetTempPath(), fileName);

                    // write as file
                    using (var imageFile = new FileStream(imageData.imageFile, FileMode.Create))
                    {
                        imageFile.Write(array, 0, array.Length);
                    }

                    // Content-IDs are numbered from 1 in order of appearance, giving
                    // "embeddedImage1", "embeddedImage2", and so on.
                    string contentID = "embeddedImage" + imageCount.ToString();

                    // Add LinkedResource
                    LinkedResource lr = ProcessImage(imageData, contentID);
                    if (lr != null)
                    {
                        imageData.linkedResource = lr;
                    }

                    // Replace image source
                    body = body.Replace(strData + format + strBase64 + datastr + "\"", "cid:" + contentID + "\"");

                    // Replacing the whole data URI with its closing quote, for example with
                    // "cid:embeddedImage1\"", ensures the next IndexOf moves on to the next image.
                    imageCount++;
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure, such as invalid base64 or a missing closing quote, ends the scan; the
            // message is added to errorMessage for ProcessMessage to log.
            InstanceHolder077.ShowStackTraceIfNeeded(ex, string.Format("Unable to process the embedded images."));
            errorMessage = errorMessage + ex.Message;
        }

        return body;
    }

    // for Embedded images during sendmails

    private void ProcessHtmlBody(BodyBuilder bodyBuilder, string htmlBody)
    {
        // Replaces each inline base64 image in an HTML body with a MimeKit linked resource and a
        // cid: reference, then sets the result as the builder's HTML body.
        MimeEntity image = null;
        // Group 1 captures the image subtype and group 2 the base64 payload of a double-quoted src
        // attribute; the match is case-insensitive.
        var imgRegex = new Regex(@"<img[^>]+src=""data:image\/([^;]+);base64,([^""]+)""", RegexOptions.IgnoreCase);
        var matches = imgRegex.Matches(htmlBody);

        foreach (Match match in matches)
        {
            // Cuts the full "data:image/...;base64,..." value out of the match: it starts 11
            // characters ("data:image/") before group 1 and ends at the end of group 2, so a match
            // at 10 with group 1 at 30 starts at offset 9 in match.Value.
            var src = match.Value.Substring(match.Groups[1].Index - match.Index - "data:image/".Length, match.Groups[2].Index + match.Groups[2].Length - match.Groups[1].Index + "data:image/".Length);
            if (src.Contains("base64,"))
            {
                // Base64 text contains no commas, so the second element after splitting on ',' is
                // the whole payload; invalid base64 throws to SendMail's outer catch.
                var imageBytes = Convert.FromBase64String(src.Split(new char[] { ',' })[1]);

                // The resource name is made unique from the match position, and a freshly
                // generated message ID serves as the Content-ID.
                image = bodyBuilder.LinkedResources.Add($"image{match.Index}", imageBytes);
                image.ContentId = MimeUtils.GenerateMessageId();

                // Matches were found on the original string, so their indices stay valid while
                // this replacement rewrites the working copy.
                htmlBody = htmlBody.Replace(src, "cid:" + image.ContentId);
            }
        }

        // Set after all replacements so the HTML refers to the linked resources by Content-ID
        // instead of carrying the image data inline.
        bodyBuilder.HtmlBody = htmlBody;
    }

    /// <summary>
    /// Tracks one inline image for the SendMail_Old path: the temporary file to delete after
    /// sending and the linked resource that points at it.
    /// </summary>
    public class ImageData
    {
        public MemoryStream memoryStream;
        public StreamWriter writer;
        public LinkedResource linkedResource;
        public string imageFile;
    }
}
