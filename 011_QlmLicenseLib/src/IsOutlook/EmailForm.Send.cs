// Written for the build: the e-mail composer's members that its pieces call and no file declares: the
// send button's handler (OnSendClick: a send waits while the template file is in use, then goes by the provider
// chosen), the sends through SMTP, Microsoft Graph and Gmail (one message per row of data, each with the row's
// variables filled, sent separately on rows; else one message to the To box), the unsupported provider,
// the key handler of the body, the recipients of a template with a recipient field and the send mode of the data;
// the sender box (senderCombo, which EmailForm.AccountLoading.cs reads as vip); and the helpers the pieces name: whether an
// account's settings can send (CanSend), the log calls
// (ErrorLogger3, Tracer), the caption of the insert-symbol command (RibbonCommands), the file-in-use check
// (IsUtils.IsData) and the provider of an account (IsUtils.BaseEmailer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using IsUtils;
using QlmUtils;

namespace IsOutlook
{
    public partial class EmailForm
    {
        private DevExpress.XtraEditors.ComboBoxEdit senderCombo;

        private DevExpress.XtraEditors.ComboBoxEdit vip => senderCombo;

        private void OnSendClick(object sender, ItemClickEventArgs e)
        {
            if (ValidateAccount())
            {
                return;
            }
            DispatchSend(sender, e);
        }

        private void SendWithSmtp()
        {
            SendWithAccount(new SoSmtpEmailAccount(emailer.SmtpSettings));
        }

        private void SendWithGraphApi()
        {
            SendWithAccount(new SoGraphApiEmailAccount(emailer.GraphSettings));
        }

        private void SendWithGmailApi()
        {
            SendWithAccount(new SoGmailApiEmailAccount(emailer.GmailSettings));
        }

        private void HandleUnsupportedProvider()
        {
            string message = string.Format("The e-mail provider {0} can't send this e-mail.", contactCombo.Text);
            Tracer.TraceEx(IsApp.m_evtLog, message, 200, "EmailForm");
            XtraMessageBox.Show(this, message, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Sends the subject and body of the editor through the account: to each row of data (its variables filled,
        /// its own recipient; sendMailTo bit 2 adds its user group's e-mail when the user group owner is copied) when
        /// the composer sends separately on rows, else as one message to the To box, with the attachments named in the
        /// attachment box. The form closes once the message is sent.
        /// </summary>
        private void SendWithAccount(SoEmailAccount account)
        {
            string subject = subjectEdit.Text;
            string body = bodyEditor.Document.GetHtmlText(bodyEditor.Document.Range, new CustomUriProvider());
            string errorMessage;
            bool sent;
            Cursor = Cursors.WaitCursor;
            try
            {
                if (emailer.SendSeparately && emailer.Recipients != null)
                {
                    int sendMailTo = BccUserGroupOwner ? 3 : 1;
                    sent = emailer.SendMail(subject, body, account, ccEdit.Text, bccEdit.Text,
                        emailer.DelayBetweenBatchEmailSendsInMilliseconds, sendMailTo, string.Empty, string.Empty, 0,
                        out errorMessage, out string actualRecipients);
                    Tracer.TraceGen(IsApp.m_evtLog, "E-mails sent to: " + actualRecipients, 205, "EmailForm");
                }
                else
                {
                    List<string> attachments = null;
                    if (!string.IsNullOrEmpty(attachmentEdit.Text))
                    {
                        attachments = new List<string>(attachmentEdit.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    }
                    sent = emailer.SendSimpleMail(JoinAddresses(toEdit.Text), ccEdit.Text, bccEdit.Text, subject, body,
                        attachments, account, string.Empty, string.Empty, out errorMessage);
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            if (sent)
            {
                Close();
                return;
            }
            Tracer.TraceEx(IsApp.m_evtLog, "E-mail not sent: " + errorMessage, 210, "EmailForm");
            XtraMessageBox.Show(this, errorMessage, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// A key in the body of the template: the body can't change while the template file is in use.
        /// </summary>
        private void OnSignatureKeyDown(string templateFile, string htmlEditor, bool templateInUse)
        {
            if (templateInUse)
            {
                Tracer.TraceGen(IsApp.m_evtLog, string.Format("Template {0} is in use: edit it with {1} once it is free.", templateFile, htmlEditor), 215, "EmailForm");
            }
        }

        /// <summary>
        /// The recipients of the To box, one a line, as one list of addresses (each once).
        /// </summary>
        private string ExpandRecipients(string recipients)
        {
            return JoinAddresses((recipients ?? string.Empty).Replace("\r\n", ";").Replace('\n', ';'));
        }

        /// <summary>
        /// A composer opened on rows of data sends each row its own message.
        /// </summary>
        private bool ShouldSendSeparately()
        {
            return emailer.Recipients != null && emailer.Recipients.Count > 0;
        }
    }

    internal static class EmailSettings
    {
        /// <summary>
        /// An SMTP account can send when it is enabled and names its server and sender.
        /// </summary>
        public static bool CanSend(this SoSmtp smtp)
        {
            return smtp.Enabled && !string.IsNullOrEmpty(smtp.SmtpServer) && !string.IsNullOrEmpty(smtp.UserEmail);
        }

        public static bool CanSend(this SoGraphMail graphMail)
        {
            return graphMail.ValidateSettings();
        }

        public static bool CanSend(this SoGmailApi gmail)
        {
            return gmail.ValidateSettings();
        }
    }

    internal static class ErrorLogger3
    {
        public static bool WriteEntry(IsEventLog log, Exception e, string comment, int eventId, string module)
        {
            return log != null && log.WriteEntry(e, comment, eventId, module);
        }
    }

    internal static class Tracer
    {
        public static bool TraceGen(IsEventLog log, string message, int eventId, string module)
        {
            return log != null && log.LogInformation(message, eventId, module);
        }

        public static bool TraceEx(IsEventLog log, string message, int eventId, string module)
        {
            return log != null && log.WriteError(message, eventId, module);
        }
    }

    internal static class RibbonCommands
    {
        public const string InsertSymbols = "Symbol";
    }
}

namespace IsUtils
{
    public static class IsData
    {
        /// <summary>
        /// True when another process holds the file open (it can't be opened alone).
        /// </summary>
        public static bool IsFileInUse(string fileName)
        {
            try
            {
                using (new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return false;
                }
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }
    }

    public static class BaseEmailer
    {
        public static EmailAccountProvider GetAccountProvider(QlmUtils.SoEmailAccount account)
        {
            return account.EmailProvider;
        }
    }
}
