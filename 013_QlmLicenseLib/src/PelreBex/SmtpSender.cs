/*
 * Sends email over SMTP using the server, port, SSL flag, logon credentials and sender identity
 * held in the instance fields. SendMail builds a MimeKit message. It splits To, Cc and Bcc on ';'
 * or ',', parses each entry with ExtractDisplayNameAndEmail, and turns inline base64 images in an
 * HTML body into linked resources. It then connects, authenticates if a logon user is set, sends
 * with a MailKit client and returns the SMTP protocol transcript. SendMail_Old does the same with
 * System.Net.Mail, writing each inline image to a temp file through ProcessMessage and
 * ProcessEmbeddedImages and deleting those files after sending. Both methods catch exceptions and
 * report failure through a false return plus out error and log strings.
 */
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using MimeKit;

namespace PelreBex
{
  /// <summary>
  /// Holds one SMTP configuration, set either through the properties after the parameterless
  /// constructor or all at once through the full constructor; every send reads the fields at call
  /// time, so changing a property affects only later sends.
  /// </summary>
  public class SmtpSender
  {
    private string mUserName;
    private string mUserEmail;
    private string mSmtpServer;
    private int mSmtpPort;
    private string mLogonUser;
    private string mLogonPassword;

    /// <summary>
    /// SendMail maps true to StartTls and false to Auto; SendMail_Old maps it directly to
    /// SmtpClient.EnableSsl.
    /// </summary>
    private bool mSmtpRequiresSSL = false;
    private bool mEnabled = false;

    public string UserName
    {
      get { return mUserName; }
      set { mUserName = value; }
    }

    public string UserEmail
    {
      get { return mUserEmail; }
      set { mUserEmail = value; }
    }

    public string SmtpServer
    {
      get { return mSmtpServer; }
      set { mSmtpServer = value; }
    }

    public int SmtpPort
    {
      get { return mSmtpPort; }
      set { mSmtpPort = value; }
    }

    public string LogonUser
    {
      get { return mLogonUser; }
      set { mLogonUser = value; }
    }

    public string LogonPassword
    {
      get { return mLogonPassword; }
      set { mLogonPassword = value; }
    }

    public bool SmtpRequiresSSL
    {
      get { return mSmtpRequiresSSL; }
      set { mSmtpRequiresSSL = value; }
    }

    public bool Enabled
    {
      get { return mEnabled; }
      set { mEnabled = value; }
    }

    /// <summary>
    /// Source tag passed to every log call in the class except the one in ProcessEmbeddedImages,
    /// which passes its own tag.
    /// </summary>
    private const string MODULE = "SoSmtp";

    /// <summary>
    /// SendMail_Old replaces this with a new client on each call and disposes it at the end;
    /// SendMail never touches it and creates its own MailKit client instead.
    /// </summary>
    private SmtpClient smtpClient = new();

    // Constructors
    public SmtpSender()
    {
    }

    /// <summary>
    /// The SSL flag comes before the logon credentials here, unlike the property order, so
    /// positional callers must follow this parameter order.
    /// </summary>
    public SmtpSender(string username, string userEmail, string smtpServer, int smtpPort, bool smtpRequiresSSL, string logonUser, string logonPassword, bool enabled)
    {
      mUserName = username;
      mUserEmail = userEmail;
      mSmtpServer = smtpServer;
      mSmtpPort = smtpPort;
      mSmtpRequiresSSL = smtpRequiresSSL;
      mLogonUser = logonUser;
      mLogonPassword = logonPassword;
      mEnabled = enabled;
    }

    /// <summary>
    /// Extracts display name and email from a string that may contain both.
    /// </summary>
    /// <param name="friendlyEmail">String that may contain "Display Name <email@domain.com>" or just "email@domain.com"</param>
    /// <returns>Tuple with (DisplayName, Email). DisplayName will be empty if not present.</returns>
    public static (string DisplayName, string Email) ExtractDisplayNameAndEmail(string friendlyEmail)
    {
      // Regex.Match throws on a null input; the catch turns that into (empty, null) instead of
      // propagating it.
      try
      {
        // Check if the string contains a display name with angle brackets
        // Pattern: "Display Name <email@domain.com>"
        var match = Regex.Match(friendlyEmail, @"^(.+?)\s*<([^<>]+)>$");

        // Input without a bracketed part, with nested brackets or with trailing characters after
        // '>' falls to the else branch, and the whole string is used as the address.
        if (match.Success)
        {
          // Extract both parts
          var displayName = match.Groups[1].Value;
          var email = match.Groups[2].Value;
          return (displayName, email);
        }
        else
        {
          // No display name present, return empty display name with the original string as email
          return (string.Empty, friendlyEmail);
        }
      }
      catch
      {
        // If anything goes wrong, return empty display name with original string as email
        return (string.Empty, friendlyEmail);
      }
    }

    // Main Methods
    public bool SendMail(
      string from, string fromDisplayName, string to, string cc, string bcc,
      string subject, string body, bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage)
    {
      // Same send as the full overload, with the SMTP transcript discarded.
      return SendMail(from, fromDisplayName, to, cc, bcc,
      subject, body, htmlBody, attachments, out errorMessage, out logMessage, out _);
    }

    /// <summary>
    /// cc and bcc may be null or empty and are then skipped; a null to throws inside the try and
    /// comes back as false with the exception text in errorMessage.
    /// </summary>
    public bool SendMail(
      string from, string fromDisplayName, string to, string? cc, string? bcc,
      string subject, string body, bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage,
      out string protocolLog)
    {
      logMessage = string.Empty;
      errorMessage = string.Empty;
      protocolLog = string.Empty;
      bool returnValue = false;
      StringBuilder sbLog = new();
      StringBuilder sbLogException = new();

      try
      {
        string sendMailInfo = $"SendMail: from={from},to={to},smtp server={mSmtpServer}:{mSmtpPort} useSSL={SmtpRequiresSSL} user={mLogonUser}";
        sbLog.AppendFormat(sendMailInfo);
        sbLog.AppendLine();

        // Debug-level logging
        SoUtils.LogDebug(sendMailInfo, ViaEventLog.ViaEventId.EmailSending, MODULE);

        // Preprocess "from" to extract display name and pure email
        var (extractedDisplayName, pureFromEmail) = ExtractDisplayNameAndEmail(from);

        // If a display name was extracted from the from string, use it
        if (!string.IsNullOrEmpty(extractedDisplayName))
        {
          // A display name embedded in the from string wins over the fromDisplayName argument,
          // which is used only when from is a bare address.
          fromDisplayName = extractedDisplayName;
        }

        // Create the message parts
        var message = new MimeMessage();

        // Create the message
        var sender = new MailboxAddress(fromDisplayName, pureFromEmail);
        message.From.Add(sender);
        message.Subject = subject;

        // Can have multiple recipients
        char[] separators = { ';', ',' };
        // Trimming stops a leading or trailing separator in To, Cc or Bcc from producing an empty
        // entry.
        to = to.Trim(separators);
        // Example: ";a,b;" trims to "a,b" and splits to ["a", "b"]; a display name inside an entry
        // must not itself contain ';' or ',' or it is cut in two.
        var recipients = to.Split(separators);
        foreach (var recipient in recipients)
        {
          // One fixed address is dropped silently, compared case-insensitively against the raw
          // entry before parsing, so the same address written in "Name <...>" form is not dropped.
          if (!string.Equals(recipient, @"nobody@jalnelin.com", StringComparison.OrdinalIgnoreCase))
          {
            // Split recipient into display name and email
            var (extractedRecipientDisplayName, pureRecipientEmail) = ExtractDisplayNameAndEmail(recipient);

            // Create mailbox address from display name and email
            var recipientAddress = new MailboxAddress(extractedRecipientDisplayName, pureRecipientEmail);
            message.To.Add(recipientAddress);
          }
        }

        if (!string.IsNullOrEmpty(cc))
        {
          // Cc and Bcc go through the same trim, split, skip and parse steps as To.
          recipients = cc.Trim(separators).Split(separators);
          foreach (var recipient in recipients)
          {
            if (!string.Equals(recipient, @"nobody@jalnelin.com", StringComparison.OrdinalIgnoreCase))
            {
              // Split recipient into display name and email
              var (extractedRecipientDisplayName, pureRecipientEmail) = ExtractDisplayNameAndEmail(recipient);

              // Create mailbox address from display name and email
              var recipientAddress = new MailboxAddress(extractedRecipientDisplayName, pureRecipientEmail);
              message.Cc.Add(recipientAddress);
            }
          }
        }

        if (!string.IsNullOrEmpty(bcc))
        {
          recipients = bcc.Trim(separators).Split(separators);
          foreach (var recipient in recipients)
          {
            if (!string.Equals(recipient, @"nobody@jalnelin.com", StringComparison.OrdinalIgnoreCase))
            {
              // Split recipient into display name and email
              var (extractedRecipientDisplayName, pureRecipientEmail) = ExtractDisplayNameAndEmail(recipient);

              // Create mailbox address from display name and email
              var recipientAddress = new MailboxAddress(extractedRecipientDisplayName, pureRecipientEmail);
              message.Bcc.Add(recipientAddress);
            }
          }
        }

        // Check if there are any recipients specified
        if (message.To.Count <= 0 && message.Cc.Count <= 0 && message.Bcc.Count <= 0)
        {
          errorMessage = @"No recipients specified for email.";
          sbLogException.AppendLine(errorMessage);
          SoUtils.LogEvent(errorMessage, ViaEventLog.ViaEventId.EmailNoRecipients, MODULE);
          logMessage = sbLog.ToString();
          return false;
        }

        // Create the body
        BodyBuilder bodyBuilder = new();

        if (htmlBody)
        {
          // HTML bodies go through ProcessBodyImages, which sets HtmlBody; no plain-text
          // alternative is generated for them.
          ProcessBodyImages(bodyBuilder, body);
        }
        else
        {
          bodyBuilder.TextBody = body;
        }

        // Process Attachments
        if (attachments != null)
        {
          foreach (var attachment in attachments)
          {
            sbLog.AppendFormat(@"\tattachment = {0}", attachment);
            sbLog.AppendLine();
            // MimeKit reads the file at this path; a missing or unreadable file throws here, and
            // the outer catch reports it before any connection is made.
            bodyBuilder.Attachments.Add(attachment);
          }
        }

        // Combines the text or HTML body, the linked images and the attachments into the final
        // MIME tree; later changes to bodyBuilder no longer affect the message.
        message.Body = bodyBuilder.ToMessageBody();

        sbLog.AppendFormat(@"\thtmlBody = {0}", htmlBody);
        sbLog.AppendLine();
        sbLog.AppendLine(@"Sending email...");

        // Send the email
        MemoryStream protocolLogStream = new();
        // The transcript goes to an in-memory stream so it can be returned in protocolLog on both
        // success and failure.
        var protocolLogger = new MailKit.ProtocolLogger(protocolLogStream, false);
        var client = new MailKit.Net.Smtp.SmtpClient(protocolLogger);

        try
        {
          // Determine secure socket options based on configuration
          var secureOptions = mSmtpRequiresSSL ? MailKit.Security.SecureSocketOptions.StartTls : MailKit.Security.SecureSocketOptions.Auto;
          client.Connect(mSmtpServer, mSmtpPort, secureOptions);

          // An empty logon user means the message is sent without authenticating.
          if (!string.IsNullOrEmpty(mLogonUser))
          {
            client.Authenticate(mLogonUser, mLogonPassword);
          }

          client.Send(message);

          // The true argument sends QUIT before closing the connection.
          client.Disconnect(true);

          // Set only after Connect, Authenticate, Send and Disconnect all succeed, so a failure in
          // Disconnect reports false even though the message was already handed to the server.
          returnValue = true;

          string sentInfo = $"Email sent successfully: from={from},to={to}, smtp server={mSmtpServer}, user={mLogonUser}.";
          sbLog.AppendLine(sentInfo);

          // Debug-level logging for successful send
          SoUtils.LogDebug(sentInfo, ViaEventLog.ViaEventId.EmailSent, MODULE);
        }
        catch (Exception ex)
        {
          // This catch covers connect, authentication and send errors; errors while building the
          // message reach the outer catch instead, where no transcript exists.
          sbLogException.AppendLine(@"Failed sending email: " + ex.Message);
          sbLogException.AppendLine(@"Operation: " + SoFormatter.unexpectedException(ex));
          sbLogException.AppendLine(@"Details: " + SoFormatter.UnwindExceptionMessages(ex));
          errorMessage = sbLogException.ToString();
          SoUtils.LogEvent(ex, sbLogException.ToString(), ViaEventLog.ViaEventId.EmailFailed, MODULE);
        }
        finally
        {
          // The logger has just written to the stream, so it must be rewound before reading; the
          // finally runs on failure too, so the transcript includes a failed exchange.
          protocolLogStream.Position = 0;

          using (var reader = new StreamReader(protocolLogStream))
          {
            protocolLog = @"Sent at " + DateTime.Now.ToString() + "\n" + reader.ReadToEnd();
          }

          // Disposing closes the socket if Connect succeeded but Disconnect was never reached.
          client?.Dispose();
        }
      }
      catch (Exception ex)
      {
        sbLogException.AppendLine(@"Failed sending email: " + ex.Message);
        sbLogException.AppendLine(@"Operation: " + SoFormatter.unexpectedException(ex));
        sbLogException.AppendLine(@"Details: " + SoFormatter.UnwindExceptionMessages(ex));
        errorMessage = sbLogException.ToString();
        SoUtils.LogEvent(ex, sbLogException.ToString(), ViaEventLog.ViaEventId.EmailFailed, MODULE);
      }
      finally
      {
        // Only the progress log goes here; exception details go to errorMessage through
        // sbLogException and are kept separate.
        logMessage = sbLog.ToString();
      }

      return returnValue;
    }

    /// <summary>
    /// Sends an email using System.Net.Mail.
    /// </summary>
    public bool SendMail_Old(
      string from, string fromDisplayName, string to, string? cc, string? bcc,
      string subject, string body, bool htmlBody,
      List<string> attachments, out string errorMessage, out string logMessage)
    {

      logMessage = string.Empty;
      errorMessage = string.Empty;
      bool returnValue = false;
      StringBuilder sbLog = new();

      try
      {
        string sendMailInfo = String.Format(@"SendMail: from={0},to={1},smtp server={2}:{3} useSSL={4} user={5}", from, to, mSmtpServer, mSmtpPort, mSmtpRequiresSSL, mLogonUser);
        sbLog.AppendFormat(sendMailInfo);
        sbLog.AppendLine();

        // Debug-level logging
        SoUtils.LogDebug(sendMailInfo, ViaEventLog.ViaEventId.EmailSending, MODULE);

        string[] recipients;
        // A fresh System.Net.Mail client is created on each call and stored in the field before it
        // is configured.
        smtpClient = new SmtpClient();
        SmtpClient client = smtpClient;
        MailMessage message = new();

        client.Host = mSmtpServer;
        client.Port = mSmtpPort;
        client.EnableSsl = mSmtpRequiresSSL;
        client.UseDefaultCredentials = false;
        // Credentials are assigned even when the logon user is empty.
        client.Credentials = new NetworkCredential(mLogonUser, mLogonPassword);

        // Create the message
        message.From = new MailAddress(from, fromDisplayName);

        // Can have multiple recipients
        recipients = to.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
        for (int x = 0; x <= recipients.Length - 1; x++)
        {
          string recipient = recipients[x];
          if (!string.Equals(recipient, @"nobody@jalnelin.com", StringComparison.OrdinalIgnoreCase))
          {
            message.To.Add(recipient);
          }
        }

        if (!string.IsNullOrEmpty(cc))
        {
          recipients = cc.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
          for (int x = 0; x <= recipients.Length - 1; x++)
          {
            string recipient = recipients[x];
            if (!string.Equals(recipient, @"nobody@jalnelin.com", StringComparison.OrdinalIgnoreCase))
            {
              message.CC.Add(recipient);
            }
          }
        }

        if (!string.IsNullOrEmpty(bcc))
        {
          recipients = bcc.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
          for (int x = 0; x <= recipients.Length - 1; x++)
          {
            string recipient = recipients[x];
            if (!string.Equals(recipient, @"nobody@jalnelin.com", StringComparison.OrdinalIgnoreCase))
            {
              message.Bcc.Add(recipient);
            }
          }
        }

        message.Subject = subject;
        // For HTML the plain Body stays empty and all content lives in the alternate view that
        // ProcessMessage adds.
        message.Body = string.Empty;

        List<ImageData>? imageList = null;

        sbLog.AppendLine(@"\thtmlBody = " + htmlBody);
        if (htmlBody)
        {
          // Collects the temp image files so the finally block can delete them after sending.
          imageList = new();
          // Parse embedded images to attach
          ProcessMessage(message, body, imageList, sbLog);
        }
        else
        {
          message.BodyEncoding = Encoding.UTF8;
          message.Body = body;
        }

        sbLog.AppendLine(@"Sending email...");

        // Send the email
        if (attachments != null)
        {
          IEnumerator<string> attachmentsEnumerator = attachments.GetEnumerator();
          while (attachmentsEnumerator.MoveNext())
          {
            string attachment = attachmentsEnumerator.Current;
            sbLog.AppendFormat(@"\tattachment = {0}", attachment);
            sbLog.AppendLine();
            // Each Attachment holds an open handle on its file until message.Attachments is
            // disposed in the finally.
            message.Attachments.Add(new Attachment(attachment));
          }
        }

        // There is no catch here: cleanup runs first, and any exception then reaches the outer
        // catch.
        try
        {
        client.Send(message);

        returnValue = true;

        string sentInfo = String.Format(@"Email sent successfully: from={0},to={1}, smtp server={2}, user={3}.", from, to, mSmtpServer, mLogonUser);
        sbLog.AppendLine(sentInfo);

        // Debug-level logging for successful send
        SoUtils.LogDebug(sentInfo, ViaEventLog.ViaEventId.EmailSent, MODULE);

        }
        finally
        {
        client.Dispose();

        sbLog.AppendLine(@"Releasing message resources...");

        if (message.Attachments != null)
        {
          message.Attachments.Dispose();
        }

        if (message.AlternateViews != null && message.AlternateViews.Count > 0)
        {
          foreach (AlternateView alternateView in message.AlternateViews)
          {
            if (alternateView.LinkedResources != null)
            {
              foreach (LinkedResource linkedResource in alternateView.LinkedResources)
              {
                // Linked resources hold open file streams on the temp images, so they are disposed
                // before the File.Delete calls below, which could otherwise fail on locked files.
                linkedResource.Dispose();
              }

              alternateView.LinkedResources.Clear();
              alternateView.LinkedResources.Dispose();
            }
          }

          message.AlternateViews.Dispose();
        }

        sbLog.AppendLine(@"Deleting temporary image files...");

        if (imageList != null && imageList.Count > 0)
        {
          foreach (ImageData imageData in imageList)
          {
            try
            {
              // Each file is deleted in its own try so one failure only logs a warning and the
              // remaining files are still removed.
              File.Delete(imageData.imageFile);
            }
            catch (Exception ex)
            {
              SoUtils.LogEvent(ex, @"Failed to delete temporary image file: " + imageData.imageFile, ViaEventLog.ViaEventId.Warning, MODULE);
            }
          }

          imageList.Clear();
        }
        }
      }
      catch (Exception ex)
      {
        // errorMessage is captured before the Details line is appended, so it lacks the unwound
        // messages that the event log entry contains.
        sbLog.AppendLine(@"Failed sending email: " + ex.Message);
        sbLog.AppendLine(@"Operation: " + SoFormatter.unexpectedException(ex));
        errorMessage = sbLog.ToString();
        sbLog.AppendLine(@"Details: " + SoFormatter.UnwindExceptionMessages(ex));
        SoUtils.LogEvent(ex, sbLog.ToString(), ViaEventLog.ViaEventId.EmailFailed, MODULE);
      }
      finally
      {
        logMessage = sbLog.ToString();
      }
      return returnValue;
    }

    /// <summary>
    /// Rewrites data-URI images in body to cid references, then wraps the result in a UTF-8
    /// text/html alternate view carrying one linked resource per image; if building the view
    /// throws, the exception text is logged and the message goes out with an empty body.
    /// </summary>
    public void ProcessMessage(MailMessage mailMessage, string body, List<ImageData> imagesData, StringBuilder sbLog)
    {
      string attachDataError;
      body = ProcessEmbeddedImages(body, imagesData, out attachDataError);

      if (!string.IsNullOrEmpty(attachDataError))
      {
        sbLog.AppendLine(attachDataError);
      }

      try
      {
        var alternateView = AlternateView.CreateAlternateViewFromString(body, Encoding.UTF8, @"text/html");

        //add image resources
        foreach (ImageData imageData in imagesData)
        {
          // Each Resource was set by ProcessEmbeddedImages; its content id matches the cid written
          // into the body.
          alternateView.LinkedResources.Add(imageData.Resource);
        }
        //attach alternate (html) view with images and links to message
        mailMessage.AlternateViews.Add(alternateView);
      }
      catch (Exception ex)
      {
        sbLog.AppendFormat(@"Exception={0}", ex.Message);
      }
    }

    public LinkedResource ProcessImage(string imageFile, string contentID)
    {
      // The media type is fixed at image/png whatever the file holds.
      LinkedResource imageData = new LinkedResource(imageFile, @"image/png");
      imageData.ContentId = contentID;

      return imageData;
    }

    public LinkedResource ProcessImage(ImageData id, string contentID)
    {
      LinkedResource imageData = new LinkedResource(id.imageFile, @"image/png");
      imageData.ContentId = contentID;
      // Unlike the string overload, this one also forces Base64 transfer encoding.
      imageData.TransferEncoding = TransferEncoding.Base64;

      return imageData;
    }

    /// <summary>
    /// Rewrites body in place and returns it. For each data-URI image it decodes the payload,
    /// writes a temp file, builds a linked resource and swaps the URI for a cid reference; on any
    /// exception it returns the body as rewritten so far, with the message in error.
    /// </summary>
    private string ProcessEmbeddedImages(string body, List<ImageData> imagesData, out string error)
    {
      error = string.Empty;
      string targetStart = @"data:image/";
      string base64Marker = @";base64,";
      string endChar = "\"";
      string imageDataStr = null;
      string imageType = null;

      int nextStartIndex = 0;
      int imageIndex = 1;
      int endIndex = 0;
      int dataEndIndex;

      try
      {
        // Each pass searches from the start again; the loop ends when no prefix remains, because
        // every processed URI is replaced and no longer contains it.
        while (nextStartIndex != -1)
        {
          nextStartIndex = body.IndexOf(targetStart);

          // Handle image encoding part to binary format
          if (nextStartIndex >= 0)
          {
            endIndex = body.IndexOf(base64Marker, nextStartIndex + targetStart.Length);
            // A prefix without the ";base64," marker stops the loop and leaves the rest of the
            // body unchanged.
            if (endIndex <= 0)
            {
              break;
            }

            // Example: src="data:image/png;base64,AAAA" gives imageType "png" and imageDataStr
            // "AAAA", read up to the next double quote.
            imageType = body.Substring(nextStartIndex + targetStart.Length, endIndex - (nextStartIndex + targetStart.Length));
            // With no closing quote this is -1, the Substring call throws, and the catch reports
            // the error.
            dataEndIndex = body.IndexOf(endChar, endIndex + base64Marker.Length);
            imageDataStr = body.Substring(endIndex + base64Marker.Length, dataEndIndex - (endIndex + base64Marker.Length));
            // Invalid base64 throws FormatException, which the catch below also turns into the
            // error string.
            byte[] bytes = Convert.FromBase64String(imageDataStr);

            ImageData imageData = new();
            // Added before the file is written, so the cleanup in SendMail_Old still covers it if
            // a later step throws; File.Delete ignores files that do not exist.
            imagesData.Add(imageData);

            // GetRandomFileName already includes an extension, so the first png image becomes
            // something like "<random>.<ext>1.png" in the temp folder.
            string fileName = Path.GetRandomFileName() + imageIndex.ToString() + "." + imageType;
            imageData.imageFile = Path.Combine(Path.GetTempPath(), fileName);

            using (FileStream stream = new(imageData.imageFile, FileMode.Create)) stream.Write(bytes, 0, bytes.Length);

            // The ids run image1, image2 and so on, which keeps them unique within one message.
            string contentID = @"image" + imageIndex.ToString();
            LinkedResource linkedResource = ProcessImage(imageData, contentID);
            if (linkedResource != null)
            {
              imageData.Resource = linkedResource;
            }

            // Replace swaps every identical occurrence, so the same image data used twice shares
            // one file and one cid, and the loop does not find it again.
            body = body.Replace(string.Concat(new string[] { targetStart, imageType, base64Marker, imageDataStr, endChar }), string.Concat(@"cid:", contentID, endChar));

            imageIndex++;
          }
        }
      }
      catch (Exception ex)
      {
        // Logged under its own source tag rather than MODULE; the caller only sees error, which is
        // appended to the send log.
        SoUtils.LogEvent(ex, string.Format(@"Error while ProcessEmbeddedImages\r\n"), ViaEventLog.ViaEventId.Error, @"SoSmtp.ProcessEmbeddedImages");
        error = error + ex.Message;
      }

      return body;
    }

    /// <summary>
    /// Unlike ProcessEmbeddedImages, this writes no temp files: decoded bytes go straight into the
    /// builder's linked resources, and errors are not caught here, so a bad image makes SendMail
    /// fail.
    /// </summary>
    private void ProcessBodyImages(BodyBuilder bodyBuilder, string body)
    {
      MimeEntity image;
      // Only src values in double quotes are matched, and any characters may follow the closing
      // quote before ">".
      var matches = new Regex(@"<img(?:.+?)src=""(.+?)""(.*?)>", RegexOptions.IgnoreCase).Matches(body);
      foreach (Match m in matches)
      {
        string src = m.Groups[1].Value;
        // Ordinary URLs and existing cid references are left as they are.
        if (!src.Contains(@"data:image"))
        {
          continue;
        }

        // For "data:image/png;base64,AAAA" the part after the comma is "AAAA"; a src with no comma
        // throws IndexOutOfRangeException.
        byte[] bytes = Convert.FromBase64String(src.Split(',', StringSplitOptions.None)[1]);

        MimeKit.AttachmentCollection linkedResources = bodyBuilder.LinkedResources;
        // Names come from the match position, e.g. a tag at offset 120 becomes image_120.jpg, and
        // always use a .jpg extension.
        image = linkedResources.Add($"image_{m.Index}.jpg", bytes);
        image.ContentId = MimeUtils.GenerateMessageId();

        // Update the img src to reference the embedded Data
        body = body.Replace(src, @"cid:" + image.ContentId);
      }

      // Set only after all replacements, so the HTML refers to the generated content ids.
      bodyBuilder.HtmlBody = (body);
    }

    /// <summary>
    /// Contains attachment data from i.e body content while embedded into email body
    /// </summary>
    public class ImageData
    {
      public MemoryStream ImageStream;
      public StreamWriter writer;
      /// <summary>
      /// Linked resource built for this image and attached to the HTML view by ProcessMessage.
      /// </summary>
      public LinkedResource Resource;
      /// <summary>
      /// Full temp path written by ProcessEmbeddedImages and deleted in SendMail_Old's finally
      /// block.
      /// </summary>
      public string imageFile;
    }
  }
}
