/*
 * Sends an HTML e-mail through the Gmail API. It builds a System.Net.Mail message, converts it to
 * MIME with MimeKit, base64url-encodes it and posts it with users.messages.send for "me". SendMail
 * picks the path on each call: a service-account credential that impersonates SenderEmail, or an
 * interactive OAuth user credential whose token is cached under the Documents folder. Credentials
 * come either from a JSON file or from an ID/secret pair, and the ClientID and ClientSecret
 * setters rebuild the OAuth client secrets. Errors from the Gmail call are written into the
 * returned result, but errors from building the message are thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Util.Store;

using MimeKit;

using Newtonsoft.Json;

namespace IsUtils;

public class SoGmailApi
{
  #region Private fields

  private string mCredentialsFile;
  private bool mUseServiceAccount;
  private ClientSecrets mClientSecrets;
  private GmailCredentials mGmailCredentials;
  /// <summary>
  /// Only the send scope is requested, so the OAuth token obtained here allows sending and nothing
  /// more.
  /// </summary>
  private string[] mScopes = new [] { Google.Apis.Gmail.v1.GmailService.Scope.GmailSend };
  private string mApplicationName = "SmartOffice";

  private string mClientId = "";
  private string mClientSecret = "";
  private string mSenderAddress = "";
  private ImagesEmbedding mImageHandling = ImagesEmbedding.InlineContentId;
  #endregion // Private fields

  #region Public static fields

  public static string GMAIL_API = "Gmail API";
  public static string GMAIL_API_CLIENT_ID = "Client ID";
  public static string GMAIL_API_CLIENT_SECRET = "Client Secret";
  public static string GMAIL_API_SENDER_EMAIL = "Sendeer email";
  public static string GMAIL_API_IMAGE_HANLDING = "Images handling";
  public static string GMAIL_API_USE_SERVICE_ACCOUNT = "Use service account";
  #endregion // Public static fields

  #region Constructor

  /// <summary>
  /// Without a path, both credential objects stay null and SenderEmail stays empty, so both must be
  /// set before the matching send path can work.
  /// </summary>
  public SoGmailApi(string credentialsFile, bool useServiceAccount)
  {
    mCredentialsFile = credentialsFile;
    mUseServiceAccount = useServiceAccount;

    if (!string.IsNullOrWhiteSpace(credentialsFile))
    {
      if (useServiceAccount)
      {
        using (var stream = new StreamReader(credentialsFile))
        {
          string item = stream.ReadToEnd();
          // The JSON must hold the service account's e-mail and private key, which
          // SendMailFromService reads as ClientEmail and PrivateKey.
          this.mGmailCredentials = JsonConvert.DeserializeObject<GmailCredentials>(item);
        }
      }
      else
      {
        using (var stream = new FileStream(credentialsFile, FileMode.Open, FileAccess.Read))
        {
          // An OAuth client secrets file is expected here; only its Secrets part is kept for
          // RetrieveCredential.
          this.mClientSecrets = GoogleClientSecrets.FromStream(stream).Secrets;
        }
      }
    }
  }

  public SoGmailApi(string clientID, string clientSecret, string senderAddress, bool useServiceAccount, ImagesEmbedding imageHandling)
  {
    this.mUseServiceAccount = useServiceAccount;

    // Trim is called on every argument, so null for any of the three strings throws here.
    this.mClientId = clientID.Trim();
    this.mClientSecret = clientSecret.Trim();
    this.mSenderAddress = senderAddress.Trim();
    this.mImageHandling = imageHandling;
    if (useServiceAccount)
    {
      // The ID is the service account's e-mail and the secret its private key, the ClientEmail
      // and PrivateKey that SendMailFromService reads from this object.
      this.mGmailCredentials = new GmailCredentials();
      this.mGmailCredentials.ClientEmail = this.mClientId;
      this.mGmailCredentials.PrivateKey = this.mClientSecret;
    }
    // The OAuth secrets are built even for a service account, so UseServiceAccount can later be
    // switched off without new input.
    var secret = new Google.Apis.Auth.OAuth2.ClientSecrets();
    secret.ClientId = this.mClientId;
    secret.ClientSecret = this.mClientSecret;

    this.mClientSecrets = secret;
  }
  #endregion // Constructor

  #region Public methods

  public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments  )
  {
    if (this.mUseServiceAccount)
    {
      return this.SendMailFromService(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments);
    }
    else
    {
      // Blocks until the async send finishes; the awaits inside use ConfigureAwait(false), so
      // their continuations do not need the caller's context while it waits.
      return SendMailOAuth(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments).Result;
    }
  }

  public static string RemoveBom(string body)
  {
    var b1 = Encoding.UTF8.GetBytes(body);
    var b2 = Encoding.UTF8.GetPreamble();
    if (b1.Length >= b2.Length && b1[0] == b2[0] && b1[1] == b2[1] && b1[2] == b2[2])
    {
      body = Encoding.UTF8.GetString(b1, 3, b1.Length - 3);
    }

    return body;
  }

  /// <summary>
  ///    Posílání emailu přes Service acount
  /// </summary>
  public SoSendMailResult SendMailFromService(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
  {
    SoSendMailResult result = new SoSendMailResult();
    result.errorMessage = string.Empty;
    result.result = false;

    body = SoGmailApi.RemoveBom(body);
    using MailMessage oMessage = new MailMessage();
    oMessage.Body = body;
    oMessage.IsBodyHtml = true;
    // Address parsing and attachment loading happen before the try block, so a malformed address
    // or a missing attachment file throws out of this method instead of filling errorMessage.
    oMessage.From = new MailAddress(fromEmail);
    oMessage.Subject = subject;

    if (attachments != null)
    {
      foreach (string attachment in attachments)
      {
        oMessage.Attachments.Add(new Attachment(attachment));
      }
    }

    // Save cc and bcc recipients in the mailmessage object.
    char[] delimiters = new char[] { ';', ',' };
    // Each list is split on ';' and ',' with empty entries dropped, and entries are not trimmed.
    // An entry equal to "anonymus", ignoring case, is skipped. The To list is split without a null
    // check, while CC and BCC are skipped when blank.
    string[] recipient = null;
    string address = null;
    int emailOk = 0;

    // TO
    recipient = recipients.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
    for (emailOk = 0; emailOk < recipient.Length; emailOk++)
    {
      address = recipient[emailOk];
      if (string.Compare(address, "anonymus", true) != 0)
      {
        oMessage.To.Add(new MailAddress(address));
      }
    }

    // CC
    if (!string.IsNullOrWhiteSpace(ccRecipients))
    {
      recipient = ccRecipients.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
      for (emailOk = 0; emailOk < recipient.Length; emailOk++)
      {
        address = recipient[emailOk];
        if (string.Compare(address, "anonymus", true) != 0)
        {
          oMessage.CC.Add(new MailAddress(address));
        }
      }
    }

    // BCC
    if (!string.IsNullOrWhiteSpace(bccRecipients))
    {
      recipient = bccRecipients.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
      for (emailOk = 0; emailOk < recipient.Length; emailOk++)
      {
        address = recipient[emailOk];
        if (string.Compare(address, "anonymus", true) != 0)
        {
          oMessage.Bcc.Add(new MailAddress(address));
        }
      }
    }

    // The conversion keeps Bcc addresses in the MIME headers; Gmail reads the recipients from the
    // raw message.
    MimeMessage SendMessage = MimeKit.MimeMessage.CreateFromMailMessage(oMessage);

    Google.Apis.Gmail.v1.Data.Message MyMessage = new Google.Apis.Gmail.v1.Data.Message();
    // Gmail's Raw field takes the whole RFC 822 text in URL-safe base64, which ToBase64 produces.
    MyMessage.Raw = this.ToBase64(SendMessage.ToString());

    try
    {
      ServiceAccountCredential.Initializer ServiceInitializer = new ServiceAccountCredential.Initializer(mGmailCredentials.ClientEmail);
      // User makes the service account act for this mailbox, so "me" in the send call refers to
      // SenderEmail. This requires domain-wide delegation on the Google side.
      ServiceInitializer.User = mSenderAddress;
      ServiceInitializer.Scopes = new[] { Google.Apis.Gmail.v1.GmailService.Scope.GmailSend };
      // FromPrivateKey parses the PEM private key text kept in mGmailCredentials.
      ServiceAccountCredential credential = new ServiceAccountCredential(ServiceInitializer.FromPrivateKey(mGmailCredentials.PrivateKey));

      // The token is fetched up front so that a refused authorization fails here with a clear
      // message instead of during the send.
      if (!credential.RequestAccessTokenAsync(CancellationToken.None).Result)
      {
        throw new Exception("Nelze vytvořit instanci pro autorizaci");
      }

      // Create Gmail API service
      Google.Apis.Services.BaseClientService.Initializer initializer = new Google.Apis.Services.BaseClientService.Initializer();
      initializer.HttpClientInitializer = credential;
      initializer.ApplicationName = mApplicationName;
      var service = new Google.Apis.Gmail.v1.GmailService(initializer);

      // Send message
      Google.Apis.Gmail.v1.Data.Message gMessage = service.Users.Messages.Send(MyMessage, "me").Execute();

      // Success means at least one returned label does not start with "Error:". For
      // ["Error:A","Error:B"] the result is false with "Error:A;Error:B;". A reply without labels
      // leaves the result false with an empty message.
      if (gMessage.LabelIds.Count > 0)
      {
        string lastError = string.Empty;
        foreach (string labId in gMessage.LabelIds)
        {
          if (labId.StartsWith("Error:") == false)
          {
            result.errorMessage = string.Empty;
            result.result = true;
            break;
          }
          lastError = lastError + labId + ";";
        }

        if (result.result == false)
        {
          result.errorMessage = lastError;
          result.result = false;
        }
      }
    }
    catch (Exception ex)
    {
      // Any failure inside the try, including the explicit throw above, becomes text in
      // errorMessage; the inner exception text is appended as well.
      result.errorMessage = ex.ToString();
      Exception inner = ex.InnerException;
      string s1 = (inner == null) ? string.Empty : inner.ToString();
      if (string.IsNullOrWhiteSpace(s1) == false)
      {
        result.errorMessage = result.errorMessage + " Inner:" + ex.InnerException.ToString();
      }
    }

    return result;
  }

  /// <summary>
  ///    Odesílání emailu přes přihlašovací OAuth
  /// </summary>
  public async Task<SoSendMailResult> SendMailOAuth(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
  {
    SoSendMailResult result = new SoSendMailResult();
    result.errorMessage = string.Empty;
    result.result = false;

    // Same effect as RemoveBom, done on the character: U+FEFF is one UTF-16 char, so dropping the
    // first char removes it.
    if (body.StartsWith("\uFEFF", StringComparison.Ordinal))
    {
      body = body.Substring(1);
    }
    using MailMessage oMessage = new MailMessage();
    oMessage.Body = body;
    oMessage.IsBodyHtml = true;
    oMessage.From = new MailAddress(fromEmail);
    oMessage.Subject = subject;

    if (attachments != null)
    {
      foreach (string attachment in attachments)
      {
        oMessage.Attachments.Add(new Attachment(attachment));
      }
    }

    char[] delimiters = new char[] { ';', ',' };

    string[] recipient = null;
    string address = null;
    int emailOk = 0;

    // TO
    recipient = recipients.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
    for (emailOk = 0; emailOk < recipient.Length; emailOk++)
    {
      address = recipient[emailOk];
      if (string.Compare(address, "anonymus", true) != 0)
      {
        oMessage.To.Add(new MailAddress(address));
      }
    }

    // CC
    if (string.IsNullOrWhiteSpace(ccRecipients) == false)
    {
      recipient = ccRecipients.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
      for (emailOk = 0; emailOk < recipient.Length; emailOk++)
      {
        address = recipient[emailOk];
        if (string.Compare(address, "anonymus", true) != 0)
        {
          oMessage.CC.Add(new MailAddress(address));
        }
      }
    }

    // BCC
    if (string.IsNullOrWhiteSpace(bccRecipients) == false)
    {
      recipient = bccRecipients.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
      for (emailOk = 0; emailOk < recipient.Length; emailOk++)
      {
        address = recipient[emailOk];
        if (string.Compare(address, "anonymus", true) != 0)
        {
          oMessage.Bcc.Add(new MailAddress(address));
        }
      }
    }

    MimeMessage SendMessage = MimeKit.MimeMessage.CreateFromMailMessage(oMessage);

    Google.Apis.Gmail.v1.Data.Message MyMessage = new Google.Apis.Gmail.v1.Data.Message();
    MyMessage.Raw = this.ToBase64(SendMessage.ToString());

    try
    {
      // Waits at most 60 seconds for the user to grant consent; a timeout returns null and is
      // turned into the exception below.
      var credential = await RetrieveCredential(this.mClientSecrets, this.mScopes, TimeSpan.FromSeconds(60)).ConfigureAwait(false);

      if (credential == null)
      {
        throw new Exception("Nelze vytvořit instanci pro autorizaci");
      }

      // Create Gmail API service
      Google.Apis.Services.BaseClientService.Initializer initializer = new Google.Apis.Services.BaseClientService.Initializer();
      initializer.HttpClientInitializer = credential;
      initializer.ApplicationName = mApplicationName;
      var service = new Google.Apis.Gmail.v1.GmailService(initializer);

      // Send message
      Google.Apis.Gmail.v1.Data.Message gMessage = service.Users.Messages.Send(MyMessage, "me").Execute();

      if (gMessage.LabelIds.Count > 0)
      {
        string lastError = string.Empty;
        foreach (string labId in gMessage.LabelIds)
        {
          if (labId.StartsWith("Error:") == false)
          {
            result.errorMessage = string.Empty;
            result.result = true;
            break;
          }

          lastError = lastError + labId + ";";
        }
        if (result.result == false)
        {
          result.errorMessage = lastError;
          result.result = false;
        }
      }
    }
    catch (Exception ex)
    {
      // Unlike SendMailFromService, only the outer exception text is stored here.
      result.errorMessage = ex.ToString();
    }

    return result;
  }

  public bool ValidateSettings()
  {
    // Only the ID and secret are checked, so an instance built from a credentials file reports
    // false even when its file loaded.
    if ((string.IsNullOrWhiteSpace(this.mClientId)) || (string.IsNullOrWhiteSpace(this.mClientSecret)))
    {
      return false;
    }

    return true;
  }

  private string ToBase64(string input)
  {
    // Turns standard base64 into base64url without padding. For example, the bytes of "??>" encode
    // as "Pz8+" and are returned as "Pz8-".
    return Convert.ToBase64String(Encoding.UTF8.GetBytes(input)).Replace("+", "-").Replace("/", "_").Replace("=", "");
  }
  #endregion // Public methods

  #region Private methods

  private static async Task<UserCredential> RetrieveCredential(ClientSecrets ClientSecret, string[] scopes, TimeSpan timeout)
  {
    using CancellationTokenSource cts = new CancellationTokenSource();
    // The token cancels AuthorizeAsync when the timeout passes, which ends up in the
    // OperationCanceledException handler below.
    cts.CancelAfter(timeout);

    try
    {
      // The stored token lives in Documents\GmailApiCredentials under the key "user", so once
      // consent has been given, later calls reuse or refresh it without opening a browser.
      var credPath = Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
      credPath = Path.Combine(credPath, "GmailApiCredentials");
      // The trailing null passes no code receiver, which leaves the library's default receiver in
      // charge of the consent prompt.
      return await GoogleWebAuthorizationBroker.AuthorizeAsync(
        ClientSecret
        , scopes
        , "user"
        , cts.Token
        , new FileDataStore(credPath, true), null).ConfigureAwait(false);
    }
    catch (OperationCanceledException)
    {
      // Only a timeout is caught here; any other authorization error propagates to the catch block
      // in SendMailOAuth.
      Console.WriteLine("Timed out. Consent is needed to authorize this application.");
      return null;
    }
  }
  #endregion // Private methods

  #region Public attributes (properties)

  public string ClientID
  {
    get
    {
      return mClientId;
    }
    set
    {
      // Each setter rebuilds the secrets from both current values, so ClientID and ClientSecret
      // can be set in either order. The service-account e-mail and key are not updated by these
      // setters.
      mClientId = value.Trim();
      var secret = new Google.Apis.Auth.OAuth2.ClientSecrets();
      secret.ClientId = mClientId;
      secret.ClientSecret = mClientSecret;

      this.mClientSecrets = secret;
    }
  }

  public string ClientSecret
  {
    get
    {
      return mClientSecret;
    }
    set
    {
      mClientSecret = value.Trim();
      var secret = new Google.Apis.Auth.OAuth2.ClientSecrets();
      secret.ClientId = mClientId;
      secret.ClientSecret = mClientSecret;

      this.mClientSecrets = secret;
    }
  }

  public string SenderEmail
  {
    get
    {
      return mSenderAddress;
    }
    set
    {
      // This address is the impersonated user in SendMailFromService and must be set for that
      // path.
      mSenderAddress = value.Trim();
    }
  }

  public ImagesEmbedding ImageHandling
  {
    get
    {
      return mImageHandling;
    }
    set
    {
      mImageHandling = value;
    }
  }

  public string CredentialsFile
  {
    get
    {
      return mCredentialsFile;
    }
    set
    {
      // The file is always read as OAuth client secrets, whatever UseServiceAccount says, and the
      // service-account credentials are left as they were.
      mCredentialsFile = value;
      if (string.IsNullOrWhiteSpace(mCredentialsFile) == false)
      {
        using (var stream = new FileStream(mCredentialsFile, FileMode.Open, FileAccess.Read))
        {
          this.mClientSecrets = GoogleClientSecrets.FromStream(stream).Secrets;
        }
      }
    }
  }

  public bool UseServiceAccount
  {
    get
    {
      return mUseServiceAccount;
    }
    set
    {
      // Only the flag changes; SendMail reads it on each call to pick the send path.
      mUseServiceAccount = value;
    }
  }

  #endregion // Public attributes (properties)
}
