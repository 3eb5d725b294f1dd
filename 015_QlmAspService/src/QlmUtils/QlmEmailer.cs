/*
 * Sends license-related emails built from data rows through an SMTP, Microsoft Graph, Gmail API or
 * Outlook account. The SendMail overloads feed SendMailToRecipients. When the body has no content
 * tags, it sends one mail per row and skips repeats through m_sentRecipients. When the body has
 * content tags, it groups the rows and sends one mail per group through SendAggregateMail, which
 * repeats a detail section for each row. Every path ends in SendSimpleMail, which validates the To
 * address, dispatches on the account type and records the outcome in SoSendMailResult. Dgvrows and
 * Dgvcols must be set before batch sends or placeholder processing. Failures are logged through
 * AppLogger and, when ShowMessageBoxes is on, shown in message boxes owned by the parent control.
 */
namespace QlmUtils {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;
    using System.Windows.Forms;
    using IsUtils;
    using QlmServerUtils;
    public partial class QlmEmailer {
        /// <summary>
        /// The content start and end tags mark a body as a grouped template whose rows share one
        /// mail; EmailContainsSpecialTags treats the presence of either tag as enough.
        /// </summary>
        private const string m_contentStartTag = "***qlm_content_start***";

        private const string m_contentEndTag = "***qlm_content_end***";

        /// <summary>
        /// The table tags are tested by EmailTemplateHasTable, which returns true when either one
        /// appears anywhere in the body.
        /// </summary>
        private const string m_tableStartTag = "***qlm_table_start***";

        private const string m_tableEndTag = "***qlm_table***";

        private const string m_className = "QlmEmailer";

        /// <summary>
        /// When true, send and bookkeeping failures are also shown as modal message boxes owned by
        /// m_parent; when false they only go to the log, and every constructor except the
        /// parameterless one sets it false.
        /// </summary>
        private bool m_ShowMessageBoxes;
        public bool ShowMessageBoxes {
            get {
                return m_ShowMessageBoxes;
            }
            set {
                m_ShowMessageBoxes = value;
            }
        }

        /// <summary>
        /// Holds the outcome of the latest SendSimpleMail call: it is reset at the start, then set
        /// field by field (SMTP, Outlook) or replaced by the object the Graph or Gmail sender
        /// returns.
        /// </summary>
        private SoSendMailResult m_soSendMailResult = new();
        public SoSendMailResult SoSendMailResult {
            get {
                return m_soSendMailResult;
            }
            set {
                m_soSendMailResult = value;
            }
        }

        /// <summary>
        /// Rows that drive a batch: each row supplies the recipient, team address, activation key
        /// and template values. SendMailToRecipients sends nothing while this is null or empty.
        /// </summary>
        private List<DataRow> m_dgvrows;
        public List<DataRow> Dgvrows {
            get {
                return m_dgvrows;
            }
            set {
                m_dgvrows = value;
            }
        }

        /// <summary>
        /// Duplicate guard for the per-row batch, keyed on trimmed recipient plus activation key
        /// (see EmailAlreadySent); it is cleared at the start of each per-row run and replaced
        /// wholesale by AlreadySendTo.
        /// </summary>
        private System.Collections.Hashtable m_sentRecipients = new();
        /// <summary>
        /// Columns whose field names become ***field*** placeholders in ProcessVariables; that
        /// method's loop throws if this is still null.
        /// </summary>
        private List<DataColumn> m_dgvcols;
        public List<DataColumn> Dgvcols {
            get {
                return m_dgvcols;
            }
            set {
                m_dgvcols = value;
            }
        }

        private MailProcessor m_MailProcessor;
        public MailProcessor MailProcessor {
            get {
                return m_MailProcessor;
            }
            set {
                m_MailProcessor = value;
            }
        }

        private MailData m_md = new();
        public MailData Md {
            get {
                return m_md;
            }
            set {
                m_md = value;
            }
        }

        private CancellationTokenSource m_cts;
        public CancellationTokenSource Cts {
            get {
                return m_cts;
            }
            set {
                m_cts = value;
            }
        }

        private CancellationToken m_ctsToken;
        public CancellationToken CancellationToken {
            get {
                return m_ctsToken;
            }
            set {
                m_ctsToken = value;
            }
        }

        private string m_templatesFolder = string.Empty;
        public string TemplatesFolder {
            get {
                return m_templatesFolder;
            }
            set {
                m_templatesFolder = value;
            }
        }

        private string m_templateDocument = string.Empty;
        public string TemplateDocument {
            get {
                return m_templateDocument;
            }
            set {
                m_templateDocument = value;
            }
        }

        private SmtpMailer m_soSmtp;
        public SmtpMailer SoSmtp {
            get {
                return m_soSmtp;
            }
            set {
                m_soSmtp = value;
            }
        }

        private SoGraphMail m_soGraphMail;
        public SoGraphMail SoGraphMail {
            get {
                return m_soGraphMail;
            }
            set {
                m_soGraphMail = value;
            }
        }

        private SoGmailApi m_soGmail;
        public SoGmailApi SoGmail {
            get {
                return m_soGmail;
            }
            set {
                m_soGmail = value;
            }
        }

        /// <summary>
        /// Owner window for message boxes; only the Control constructor assigns it, so instances
        /// built with the other constructors leave it null.
        /// </summary>
        private Control m_parent;

        private int m_LicenseKeyFormatGroupSize = 5;
        public int LicenseKeyFormatGroupSize {
            get {
                return m_LicenseKeyFormatGroupSize;
            }
            set {
                m_LicenseKeyFormatGroupSize = value;
            }
        }

        private int m_LicenseKeyFormatGroupMaxSize = 5;
        public int LicenseKeyFormatMaxGroupSize {
            get {
                return m_LicenseKeyFormatGroupMaxSize;
            }
            set {
                m_LicenseKeyFormatGroupMaxSize = value;
            }
        }

        private bool m_RecipientsFromData = true;
        public bool RecipientsFromData {
            get {
                return m_RecipientsFromData;
            }
            set {
                m_RecipientsFromData = value;
            }
        }

        /// <summary>
        /// Format applied to DateTime column values in ProcessVariables; the constructors replace
        /// it only with a non-empty argument.
        /// </summary>
        private string m_EmailDateFormat = "dd-MMM-yyyy";
        public string EmailDateFormat {
            get {
                return m_EmailDateFormat;
            }
            set {
                m_EmailDateFormat = value;
            }
        }

        private string m_FeaturesSeparator = string.Empty;
        public string FeaturesSeparator {
            get {
                return m_FeaturesSeparator;
            }
            set {
                m_FeaturesSeparator = value;
            }
        }

        private string m_ProductPropertiesFileName = "ProductProperties.xml";
        public string ProductPropertiesFileName {
            get {
                return m_ProductPropertiesFileName;
            }
            set {
                m_ProductPropertiesFileName = value;
            }
        }

        private QlmUserGroupMgr m_userMgr;
        public QlmUserGroupMgr UserGroupMgr {
            get {
                return m_userMgr;
            }
            set {
                m_userMgr = value;
            }
        }

        private int m_delayBetweenBatchEmailSendsInMilliseconds;
        public int DelayBetweenBatchEmailSendsInMilliseconds {
            get {
                return m_delayBetweenBatchEmailSendsInMilliseconds;
            }
            set {
                m_delayBetweenBatchEmailSendsInMilliseconds = value;
            }
        }

        private DataSet m_dsCustomerEmails;
        public DataSet DsCustomerEmails {
            get {
                return m_dsCustomerEmails;
            }
            set {
                m_dsCustomerEmails = value;
            }
        }

        /// <summary>
        /// Leaves every field at its initializer, with m_parent null and ShowMessageBoxes false.
        /// </summary>
        public QlmEmailer() {
        }
        /// <summary>
        /// Repeats the initializer defaults, so an instance built for a window starts in the same
        /// state as with the other constructors, then records the owner window.
        /// </summary>
        public QlmEmailer(Control parent) {
            m_ShowMessageBoxes = false;

            m_soSendMailResult = new SoSendMailResult();

            m_sentRecipients = new Hashtable();

            m_md = new MailData();

            m_templatesFolder = string.Empty;
            m_templateDocument = string.Empty;

            this.m_LicenseKeyFormatGroupSize = 5;
            this.m_LicenseKeyFormatGroupMaxSize = 5;

            this.m_RecipientsFromData = true;
            this.m_EmailDateFormat = "dd-MMM-yyyy";

            this.m_FeaturesSeparator = string.Empty;

            this.m_ProductPropertiesFileName = "ProductProperties.xml";

            m_parent = parent;
        }

        /// <summary>
        /// Stores the row and column sets, templates folder, the three account configurations and
        /// the mail processor; a null or empty emailDateFormat keeps the default format.
        /// </summary>
        public QlmEmailer(List<DataRow> dgvrows, List<DataColumn> dgvcols,
                                 string templatesFolder,
                                 SmtpMailer soSmtp, SoGraphMail soGraphMail, SoGmailApi soGmail, MailProcessor mailProcessor,
                                 bool bccUserGroupOwner, bool sendOnePerCustomer, string emailDateFormat) {
            m_ShowMessageBoxes = false;

            m_soSendMailResult = new SoSendMailResult();

            m_sentRecipients = new Hashtable();

            m_md = new MailData();

            m_templatesFolder = string.Empty;
            m_templateDocument = string.Empty;

            this.m_LicenseKeyFormatGroupSize = 5;
            this.m_LicenseKeyFormatGroupMaxSize = 5;

            this.m_RecipientsFromData = true;
            this.m_EmailDateFormat = "dd-MMM-yyyy";

            this.m_FeaturesSeparator = string.Empty;

            this.m_ProductPropertiesFileName = "ProductProperties.xml";

            try {
                Dgvrows = dgvrows;
                this.TemplatesFolder = templatesFolder;
                this.Dgvcols = dgvcols;

                this.SoSmtp = soSmtp;
                this.SoGraphMail = soGraphMail;
                this.SoGmail = soGmail;

                this.MailProcessor = mailProcessor;
                if (!string.IsNullOrEmpty(emailDateFormat)) {
                    this.EmailDateFormat = emailDateFormat;
                }
            }
            catch (Exception ex) {
                // A failure while storing is logged with tag QlmEmailer-1 and rethrown, so the
                // caller gets no instance.
                AppLogger.appEvtLogger(IsApp.m_evtLog, ex, "IsUtils.QlmEmailer: QlmEmailer-1: ", 5, m_className);
                throw ex;
            }
        }

        /// <summary>
        /// Variant for simple sends: it stores only the templates folder, the account
        /// configurations and the date format. No rows are attached, so the batch overloads send
        /// nothing until Dgvrows is set.
        /// </summary>
        public QlmEmailer(string recipients, string templatesFolder,
                                     SmtpMailer soSmtp, SoGraphMail soGraphMail, SoGmailApi soGmail, string emailDateFormat) {
            m_ShowMessageBoxes = false;

            m_soSendMailResult = new SoSendMailResult();

            m_sentRecipients = new Hashtable();

            m_md = new MailData();

            m_templatesFolder = string.Empty;
            m_templateDocument = string.Empty;

            this.m_LicenseKeyFormatGroupSize = 5;
            this.m_LicenseKeyFormatGroupMaxSize = 5;

            this.m_RecipientsFromData = true;
            this.m_EmailDateFormat = "dd-MMM-yyyy";

            this.m_FeaturesSeparator = string.Empty;

            this.m_ProductPropertiesFileName = "ProductProperties.xml";

            try {
                this.TemplatesFolder = templatesFolder;

                this.SoSmtp = soSmtp;
                this.SoGraphMail = soGraphMail;
                this.SoGmail = soGmail;

                if (!string.IsNullOrEmpty(emailDateFormat)) {
                    this.EmailDateFormat = emailDateFormat;
                }
            }
            catch (Exception ex) {
                AppLogger.appEvtLogger(IsApp.m_evtLog, ex, "IsUtils.QlmEmailer: QlmEmailer-2: ", 10, m_className);
                throw ex;
            }
        }

        /// <summary>
        /// Batch send with explicit CC and BCC. It uses no delay and sendMailTo 1, so each row's
        /// own email and team email are used, and no aggregation flags; the error text and actual
        /// recipient list are discarded.
        /// </summary>
        public bool SendMail(string subject, string body, SoEmailAccount accountData, string ccRecipients, string bccRecipients) {
            string errorMessage;
            string actualRecipients;

            return SendMailToRecipients(ccRecipients, bccRecipients, subject, body, accountData, 0, 1, string.Empty, string.Empty, 0, out errorMessage, out actualRecipients);
        }

        /// <summary>
        /// Full batch overload: every option passes straight to SendMailToRecipients, and the out
        /// values report the last send error and the addresses actually used.
        /// </summary>
        public bool SendMail(string subject, string body, SoEmailAccount accountData, string ccRecipients, string bccRecipients, int delayBetweenBatchEmailSendsInMilliseconds, int sendMailTo, string emailFrom, string emailFromDisplayName, int aggregateEmails, out string errorMessage, out string actualRecipients) {
            return SendMailToRecipients(ccRecipients, bccRecipients, subject, body, accountData, delayBetweenBatchEmailSendsInMilliseconds, sendMailTo, emailFrom, emailFromDisplayName, aggregateEmails, out errorMessage, out actualRecipients);
        }

        /// <summary>
        /// Same as the first overload but with no extra CC or BCC addresses.
        /// </summary>
        public bool SendMail(string subject, string body, SoEmailAccount accountData) {
            string errorMessage;
            string actualRecipients;

            return SendMailToRecipients(string.Empty, string.Empty, subject, body, accountData, 0, 1, string.Empty, string.Empty, 0, out errorMessage, out actualRecipients);
        }

        /// <summary>
        /// One-off send that needs no instance setup: it builds a temporary emailer from the
        /// application-wide account settings, picks an account and sends once, logging failures
        /// instead of throwing them.
        /// </summary>
        public static void SendMail(string recipients, string subject, string content, string emailDateFormat, EmailAccountProvider emailProvider) {
            try {
                QlmEmailer qlmEmailer = new(recipients, "", IsApp.soSmtp, IsApp.soGraphMail, IsApp.soGmail, emailDateFormat) {
                    ShowMessageBoxes = false
                };

                // Graph is used only when requested and its client secret validates, and Gmail
                // only when requested and its credential path validates; every other case,
                // including a failed check, falls back to the SMTP account.
                SoEmailAccount accountData = null;
                if (emailProvider == EmailAccountProvider.MicrosoftGraphApi) {
                    if (IsApp.soGraphMail != null && GraphMailApi.ValidClientSecret(IsApp.soGraphMail)) {
                        accountData = EmailManager.fromGraphMailApi(IsApp.soGraphMail);
                    }
                }
                else if (emailProvider == EmailAccountProvider.GmailApi) {
                    if (IsApp.soGmail != null && GmailApi.ValidCredentialPath(IsApp.soGmail)) {
                        accountData = EmailManager.fromGmailApi(IsApp.soGmail);
                    }
                }

                if (accountData == null) {
                    accountData = EmailManager.fromSmtp(IsApp.soSmtp);
                }
                string errorMessage = string.Empty;
                // The content goes out as given, with no row values merged, and the result and
                // error text are not passed back to the caller.
                qlmEmailer.SendSimpleMail(recipients, string.Empty, string.Empty, subject, content, null, accountData, string.Empty, string.Empty, out errorMessage);
            }
            catch (Exception ex) {
                AppLogger.appEvtLogger(IsApp.m_evtLog, ex, 5570, "SendMail");
            }
        }

        /// <summary>
        /// Final send step for every path in this class: it checks the To address, then dispatches
        /// on accountData.type(), and returns true only when the chosen provider reports success.
        /// </summary>
        public bool SendSimpleMail(string recipient, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments, SoEmailAccount accountData, string emailFrom, string emailFromDisplayName, out string errorMessage) {
            string actualRecipient;
            bool result = false;

            errorMessage = string.Empty;
            m_soSendMailResult.Reset();

            try {
                AppLogger.appEvtLogger(IsApp.m_evtLog, "Send simple email1:  *** Attempting to send email ***", 15, "IsUtils.QlmEmailer: SendSimpleMail:");

                if (string.IsNullOrEmpty(recipient)) {
                    if (string.IsNullOrEmpty(ccRecipients)) {
                        errorMessage = "Recipient email address is empty";
                        return false;
                    }
                    recipient = ccRecipients;
                    ccRecipients = string.Empty;
                }

                // A null accountData makes this call throw, and the outer catch turns that into a
                // false result carrying the exception text.
                if (accountData.type() == EmailAccountProvider.Smtp) {
                    AppLogger.appEvtLogger(IsApp.m_evtLog, "Send simple email2:  *** Email type is Smtp ***", 20, "IsUtils.QlmEmailer: SendSimpleMail:");

                    SoSmtpEmailAccount soSmtpEmailAccount = (SoSmtpEmailAccount)accountData;
                    // For SMTP, an empty sender address or display name is taken from the
                    // account's own settings.
                    if (string.IsNullOrEmpty(emailFrom)) {
                        emailFrom = soSmtpEmailAccount.soSmtp.emailFrom;
                    }
                    if (string.IsNullOrEmpty(emailFromDisplayName)) {
                        emailFromDisplayName = soSmtpEmailAccount.soSmtp.emailDisplayName;
                    }
                    result = SendMail(soSmtpEmailAccount.soSmtp, emailFrom, emailFromDisplayName, recipient, ccRecipients, bccRecipients, subject, body, true, attachments, out errorMessage, out actualRecipient);
                    m_soSendMailResult.result = result;
                    m_soSendMailResult.errorMessage = errorMessage;
                    // A failure logs actualRecipient, the value reported back by the SMTP send.
                    if (result == false) {
                        AppLogger.appEvtLogger(IsApp.m_evtLog, actualRecipient, 25, "IsUtils.QlmEmailer: SendSimpleMail:");
                        if (m_ShowMessageBoxes) {
                            MessageBox.Show(this.m_parent, errorMessage, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
                else if (accountData.type() == EmailAccountProvider.MicrosoftGraphApi) {
                    AppLogger.appEvtLogger(IsApp.m_evtLog, "Send simple email3:  *** Email type is Microsoft Graph ***", 30, "IsUtils.QlmEmailer: SendSimpleMail:");

                    // Graph and Gmail always send from the address configured on the account; the
                    // emailFrom and display name arguments are not used on these branches.
                    SoGraphApiEmailAccount soGraphApiEmailAccount = (SoGraphApiEmailAccount)accountData;
                    try {
                        // The provider's result object replaces m_soSendMailResult, and result and
                        // errorMessage are read back from it.
                        m_soSendMailResult = GraphMailApi.Send(soGraphApiEmailAccount.soGraphMail, GraphMailApi.emailFrom(soGraphApiEmailAccount.soGraphMail), recipient, ccRecipients, bccRecipients, subject, body, attachments);
                        result = m_soSendMailResult.result;
                        if (m_soSendMailResult.result == false) {
                            errorMessage = m_soSendMailResult.errorMessage;
                        }
                    }
                    catch (Exception ex) {
                        // An exception here leaves result false and m_soSendMailResult in its
                        // reset state; only errorMessage carries the exception text.
                        errorMessage = ex.ToString();
                        AppLogger.appEvtLogger(IsApp.m_evtLog, ex.ToString(), 206, "IsUtils.QlmEmailer: SendSimpleMail:");
                        if (m_ShowMessageBoxes) {
                            MessageBox.Show(this.m_parent, ex.ToString(), IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
                else if (accountData.type() == EmailAccountProvider.GmailApi) {
                    AppLogger.appEvtLogger(IsApp.m_evtLog, "AccountData", 31, "IsUtils.QlmEmailer: SendSimpleMail:");

                    SoGmailApiEmailAccount soGmailApiEmailAccount = (SoGmailApiEmailAccount)accountData;
                    try {
                        // Same pattern as Graph: the Gmail sender's result object becomes
                        // m_soSendMailResult.
                        m_soSendMailResult = GmailApi.Send(soGmailApiEmailAccount.soGmail, GmailApi.emailFrom(soGmailApiEmailAccount.soGmail), recipient, ccRecipients, bccRecipients, subject, body, attachments);
                        result = m_soSendMailResult.result;
                        if (m_soSendMailResult.result == false) {
                            errorMessage = m_soSendMailResult.errorMessage;
                        }
                    }
                    catch (Exception ex) {
                        errorMessage = ex.ToString();
                        AppLogger.appEvtLogger(IsApp.m_evtLog, ex.ToString(), 206, "IsUtils.QlmEmailer: SendSimpleMail:");
                        if (m_ShowMessageBoxes) {
                            MessageBox.Show(this.m_parent, ex.ToString(), IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
                else {
                    // Any other account type goes through the Outlook overload, which casts
                    // accountData to OutlookAccountData.
                    AppLogger.appEvtLogger(IsApp.m_evtLog, "Email error", 35, "IsUtils.QlmEmailer: SendSimpleMail:");

                    result = SendMail(recipient, ccRecipients, bccRecipients, subject, body, attachments, accountData, emailFrom, out errorMessage);
                    m_soSendMailResult.result = result;
                    m_soSendMailResult.errorMessage = errorMessage;
                }
            }
            catch (Exception ex) {
                // The outer catch covers the address check, the casts and the SMTP branch; it
                // records the failure in both the result object and errorMessage, and only
                // errorMessage gets the prefix.
                m_soSendMailResult.result = false;

                m_soSendMailResult.errorMessage = ex.ToString();
                errorMessage = "Error sending email: " + ex.ToString();
                if (m_ShowMessageBoxes) {
                    MessageBox.Show(this.m_parent, errorMessage, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                AppLogger.appEvtLogger(IsApp.m_evtLog, errorMessage, 40, "IsUtils.QlmEmailer: SendSimpleMail:");
            }
            return result;
        }

        /// <summary>
        /// Joins two semicolon-separated address lists. The existing list first passes through
        /// TrimSemicolons, and if that leaves it empty, the new list is returned unchanged.
        /// </summary>
        public static string AppendRecipients(string recipients, string newrecipients) {
            string a = QlmEmailer.TrimSemicolons(recipients);
            if (string.IsNullOrEmpty(a)) {
                a = newrecipients;
            }
            else if (!string.IsNullOrEmpty(newrecipients)) {
                char c = a[^1];
                if (c != ';') {
                    a += ";";
                }
                a += newrecipients;
            }
            return a;
        }

        /// <summary>
        /// Drives a batch over m_dgvrows. It returns true when there are no rows. On the per-row
        /// path it returns false if any row's send failed, and errorMessage then holds the last
        /// failure.
        /// </summary>
        private bool SendMailToRecipients(string ccRecipients, string bccRecipients, string subject, string body, SoEmailAccount accountData, int delayBetweenBatchEmailSendsInMilliseconds, int sendMailTo, string emailFrom, string emailFromDisplayName, int aggregateEmails, out string errorMessage, out string actualRecipients) {
            bool result = true;
            errorMessage = string.Empty;
            actualRecipients = string.Empty;

            if (m_dgvrows != null && m_dgvrows.Count > 0) {
                // Bodies with content tags go to grouped sending, where rows share one mail; that
                // path leaves result true and errorMessage empty, and it does not apply the batch
                // delay.
                if (EmailContainsSpecialTags(body)) {
                    AggregateEmails(string.Empty, ccRecipients, bccRecipients, subject, body, accountData, sendMailTo, aggregateEmails, out actualRecipients);
                }
                else {
                    // Clearing first means duplicates are detected only within this run, not
                    // against earlier batches.
                    m_sentRecipients.Clear();

                    foreach (var dr in m_dgvrows) {
                        string activationKey = string.Empty;
                        string recipient = string.Empty;
                        string teamRecipients = string.Empty;
                        try {
                            List<string> attachments = new List<string>();
                            activationKey = GetDataRowValue(dr, QlmConstants.ProductKeys_ActivationKeyField);
                            // Bit 1 of sendMailTo selects the row's own email and team email. With
                            // that bit clear, recipient stays empty, so SendSimpleMail can only
                            // address the CC list.
                            if ((sendMailTo & 1) == 1) {
                                recipient = GetDataRowValue(dr, QlmConstants.ProductKeys_EmailField);
                                teamRecipients = GetDataRowValue(dr, QlmConstants.ProductKeys_TeamEmailField);
                            }
                            // The key is recipient plus activation key, so one address can receive
                            // one mail per license but never twice for the same license in one
                            // run; an empty recipient is never treated as already sent.
                            if (!EmailAlreadySent(recipient, activationKey, false)) {
                                MailProcessorCallbackArgs ef = new MailProcessorCallbackArgs();
                                AppLogger.appEvtLogger(IsApp.m_evtLog, $"Building email subject for license {activationKey}", 45, "IsUtils.QlmEmailer: HandleEmailContentTagsForSpecialTable:");
                                // The subject is filled with sendMailTo 0 and no callback args, so
                                // only the body fill can record extra CC addresses in ef.
                                string mailSubject = QlmEmailerUtils.GetMailContentsWithLicenseKey(this, dr, subject, attachments, 0, null);
                                AppLogger.appEvtLogger(IsApp.m_evtLog, $"Building email body for license {activationKey}", 50, "IsUtils.QlmEmailer: HandleEmailContentTagsForSpecialTable:");
                                string mailBody = QlmEmailerUtils.GetMailContentsWithLicenseKey(this, dr, body, attachments, sendMailTo, ef);
                                // Must follow the body fill, because it reads ef, which that call
                                // may populate; it then merges in the row's team addresses.
                                string ccList = AddAdditionalCcRecipients(ccRecipients, sendMailTo, ef, teamRecipients);
                                AppLogger.appEvtLogger(IsApp.m_evtLog, $"Sending email for license {activationKey} to {recipient}, cc: {ccRecipients}", 55, "IsUtils.QlmEmailer: HandleEmailContentTagsForSpecialTable:");

                                bool sent = SendSimpleMail(recipient, ccList, bccRecipients, mailSubject, mailBody, attachments, accountData, emailFrom, emailFromDisplayName, out string sendError);
                                if (!sent) {
                                    errorMessage = sendError;
                                }
                                // One failed row makes the batch result false, but later rows are
                                // still sent.
                                result &= sent;
                                actualRecipients = BuildActualRecipientsList(actualRecipients.TrimEnd(), recipient + "; " + ccList);

                                // The delay blocks the calling thread between sends, including
                                // after the last row.
                                if (delayBetweenBatchEmailSendsInMilliseconds > 0) {
                                    Thread.Sleep(delayBetweenBatchEmailSendsInMilliseconds);
                                }
                            }
                            else {
                                AppLogger.appEvtLogger(IsApp.m_evtLog, $"Email for license {activationKey} and contact {recipient} already sent earlier", 60, "IsUtils.QlmEmailer: HandleEmailContentTagsForSpecialTable:");
                            }
                        }
                        catch (Exception Ex) {
                            // A row that throws is logged and skipped and does not change result.
                            AppLogger.appEvtLogger(IsApp.m_evtLog, Ex, $"Adding to Recepients: {recipient} {activationKey} failed", 65, "IsUtils.QlmEmailer: HandleEmailContentTagsForSpecialTable:");
                        }
                    }
                }
            }
            return result;
        }

        private string BuildActualRecipientsList(string actualRecipients, string newRecipients) {
            if (!string.IsNullOrEmpty(actualRecipients)) {
                char c = actualRecipients[actualRecipients.Length - 1];
                if (c != ';' && c != ',') {
                    actualRecipients += ";";
                }
            }
            return actualRecipients + newRecipients;
        }

        /// <summary>
        /// Outlook send: with an empty To address it returns false and leaves the error empty.
        /// Otherwise it casts accountData to OutlookAccountData and sends, and it returns true only
        /// when no exception occurs.
        /// </summary>
        private bool SendMail(string recipient, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments, SoEmailAccount accountData, string emailFrom, out string errorMessage) {
            bool result = false;
            errorMessage = string.Empty;

            try {
                AppLogger.appEvtLogger(IsApp.m_evtLog, "Send email:  *** Attempting to send email through Outlook ***", 70, "IsUtils.QlmEmailer: SendMail:");
                if (recipient.Length == 0) {
                    return false;
                }
                AppLogger.appEvtLogger(IsApp.m_evtLog, "Send email:  *** Email type is Outlook ***", 75, "IsUtils.QlmEmailer: SendMail:");

                // A non-Outlook account makes this cast throw, and the catch reports that as a
                // send error.
                OutlookAccountData outlookAccountData = (OutlookAccountData)accountData;
                AppLogger.appEvtLogger(IsApp.m_evtLog, string.Format("Sending email from {0} to {1}, cc: {2}, bcc: {3}", emailFrom, recipient, ccRecipients, bccRecipients), 80, "IsUtils.QlmEmailer: SendMail:");
                outlookAccountData.SendMail(emailFrom, recipient, ccRecipients, bccRecipients, subject, body, attachments);
                result = true;
            }
            catch (Exception ex) {
                // The error text holds both the exception and its inner exception.
                errorMessage = string.Format("Error sending email: {0} {1}", ex.ToString(), ex.InnerException);
                if (m_ShowMessageBoxes) {
                    MessageBox.Show(this.m_parent, errorMessage, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                AppLogger.appEvtLogger(IsApp.m_evtLog, errorMessage, 85, "IsUtils.QlmEmailer: SendMail:");
            }
            return result;
        }

        /// <summary>
        /// This method aggregates all emails to the same customer
        /// </summary>
        /// <param name="dgvrows"></param>
        /// <returns></returns>
        public Hashtable AggregateEmailToSameCustomer(List<DataRow> dgvrows) {
            string message = string.Empty;
            Hashtable h = new();

            // Rows are grouped by the exact Email field text, so differences in case or spacing
            // make separate groups, and rows lacking that column share the empty-string group.
            foreach (DataRow dr in dgvrows) {
                try {
                    string emailTo = GetDataRowValue(dr, QlmConstants.ProductKeys_EmailField);
                    if (h.ContainsKey(emailTo)) {
                        ((List<DataRow>)h[emailTo]).Add(dr);
                    }
                    else {
                        List<DataRow> hrow = new();
                        hrow.Add(dr);
                        h[emailTo] = hrow;
                    }
                }
                catch (Exception Ex) {
                    AppLogger.appEvtLogger(IsApp.m_evtLog, Ex, $"Adding to Recepients: {message} failed", 90, "IsUtils.QlmEmailer: AggregateEmailToSameCustomer:");
                }
            }
            // Each value is a List<DataRow> in row order; the Hashtable keeps no order among
            // groups.
            return h;
        }

        /// <summary>
        /// Builds group keys from flag bits: bit 8 adds Email, bit 2 adds Company, bit 1 adds
        /// TeamEmail, and any of bits 4, 2 or 1 adds ProductVersionNumber.
        /// </summary>
        public Hashtable AggregateEmails(List<DataRow> dgvrows, int aggregateEmails) {
            Hashtable h = new();

            List<string> fields = new();

            if ((aggregateEmails & 8) == 8) {
                fields.Add(QlmConstants.ProductKeys_EmailField);
            }

            if ((aggregateEmails & 2) == 2) {
                fields.Add(QlmConstants.ProductKeys_CompanyField);
            }

            if ((aggregateEmails & 1) == 1) {
                fields.Add(QlmConstants.ProductKeys_TeamEmailField);
            }

            // So flag 4 alone groups by version only, and flag 8 alone groups by email without
            // version. For example, 10 (8|2) uses Email, Company and version, in that order.
            if (((aggregateEmails & 4) == 4) ||
                ((aggregateEmails & 2) == 2) ||
                ((aggregateEmails & 1) == 1)) {
                fields.Add(QlmConstants.ProductKeys_ProductVersionNumberField);
            }

            foreach (DataRow dr in dgvrows) {
                try {
                    string message = string.Empty;
                    foreach (string field in fields) {
                        message += GetDataRowValue(dr, field);
                    }

                    if (h.ContainsKey(message)) {
                        ((List<DataRow>)h[message]).Add(dr);
                    }
                    else {
                        List<DataRow> hrow = new();
                        hrow.Add(dr);
                        h[message] = hrow;
                    }
                }
                catch (Exception Ex) {
                    AppLogger.appEvtLogger(IsApp.m_evtLog, Ex, "Adding to Recepients failed", 95, "IsUtils.QlmEmailer: AggregateEmails:");
                }
            }

            return h;
        }

        /// <summary>
        /// Grouped send for templates with content tags: it chooses a grouping, then sends one mail
        /// per group through SendAggregateMail.
        /// </summary>
        public void AggregateEmails(string recipients, string ccRecipients, string bccRecipients, string subject, string body, SoEmailAccount accountData, int sendMailTo, int aggregateEmails, out string actualRecipients) {
            Hashtable h = null;
            actualRecipients = string.Empty;

            // Explicit aggregation flags take priority; otherwise bit 1 of sendMailTo groups rows
            // by customer email; with neither, h stays null.
            if (aggregateEmails != 0) {
                h = AggregateEmails(m_dgvrows, aggregateEmails);
            }
            else if ((sendMailTo & 1) == 1) {
                h = AggregateEmailToSameCustomer(m_dgvrows);
            }

            // With no grouping, or no groups produced, one mail covering all of m_dgvrows goes to
            // the given recipients and CC list.
            if (h == null || h.Count == 0) {
                SendAggregateMail(m_dgvrows, recipients, ccRecipients, bccRecipients, subject, body, accountData, sendMailTo, out actualRecipients);

                return;
            }

            foreach (DictionaryEntry entry in h) {
                List<DataRow> entryRows = (List<DataRow>)entry.Value;
                string teamRecipients = string.Empty;
                string userRecipients = string.Empty;
                if (entryRows.Count <= 0) {
                    continue;
                }
                // With bit 1 set, the group's first row decides the To address and adds its team
                // addresses to the caller's CC list; the other rows' addresses are not used.
                if ((sendMailTo & 1) == 1) {
                    recipients = GetDataRowValue(entryRows[0], QlmConstants.ProductKeys_EmailField);
                    teamRecipients = GetDataRowValue(entryRows[0], QlmConstants.ProductKeys_TeamEmailField);
                    userRecipients = AddEmailAddress(ccRecipients, teamRecipients);
                }
                // The out value of SendAggregateMail is the group's recipient list, whatever the
                // variable name; the lists from all groups are joined into actualRecipients.
                SendAggregateMail(entryRows, recipients, userRecipients, bccRecipients, subject, body, accountData, sendMailTo, out var errorMessage);
                actualRecipients = BuildActualRecipientsList(actualRecipients, errorMessage);
            }
        }

        /// <summary>
        /// Builds one mail for a set of rows from a body split into top, detail and bottom
        /// sections; the detail section is repeated once per row between a top and a bottom filled
        /// from the first row.
        /// </summary>
        private void SendAggregateMail(List<DataRow> rows, string recipients, string ccRecipients, string bccRecipients, string subject, string body, SoEmailAccount accountData, int sendMailTo, out string actualRecipients) {
            string topContent;
            string detailContent;
            string bottomContent;
            string errorMessage;
            actualRecipients = string.Empty;

            QlmEmailerUtils.SplitMailContent(body, out topContent, out detailContent, out bottomContent);
            DataRow dr = null;
            string content = string.Empty;
            string ccList = ccRecipients;

            if (rows.Count > 0) {
                dr = rows[0];
                MailProcessorCallbackArgs ef = new MailProcessorCallbackArgs();
                // The top section and the subject use the first row; only the top fill receives
                // ef, so any extra CC addresses come from it.
                content = QlmEmailerUtils.GetMailContentsWithLicenseKey(this, dr, topContent, null, sendMailTo, ef);
                ccList = AddAdditionalCcRecipients(ccList, sendMailTo, ef, string.Empty);
                subject = QlmEmailerUtils.GetMailContentsWithLicenseKey(this, dr, subject, null, 0, null);
            }
            else {
                // With no rows, the top section is sent unfilled and the subject is left
                // unchanged.
                content = topContent;
            }

            List<string> attachments = new();
            // Attachments collected while filling each row's detail accumulate into one list; a
            // row whose fill throws is logged and adds no detail.
            foreach (DataRow dr1 in rows) {
                try {
                    content += QlmEmailerUtils.GetMailContentsWithLicenseKey(this, dr1, detailContent, attachments, sendMailTo, null);
                }
                catch (Exception Ex) {
                    AppLogger.appEvtLogger(IsApp.m_evtLog, Ex, "Building content failed", 100, "IsUtils.QlmEmailer: SendAggregateMail:");
                }
            }

            // These branches only log the account type; the actual dispatch happens in
            // SendSimpleMail.
            if (accountData.type() == EmailAccountProvider.Smtp) {
                AppLogger.appEvtLogger(IsApp.m_evtLog, "Send aggregate email:  *** Email type is Smtp ***", 105, "IsUtils.QlmEmailer: SendAggregateMail:");
            }
            else if (accountData.type() == EmailAccountProvider.MicrosoftGraphApi) {
                AppLogger.appEvtLogger(IsApp.m_evtLog, "Send aggregate email:  *** Email type is Microsoft Graph ***", 110, "IsUtils.QlmEmailer: SendAggregateMail:");
            }
            else {
                AppLogger.appEvtLogger(IsApp.m_evtLog, "Send aggregate email:  *** Email type is other ***", 115, "IsUtils.QlmEmailer: SendAggregateMail:");
            }

            // When m_dgvrows has rows, the bottom section is filled from dr, the first row;
            // otherwise it is appended as is.
            if (m_dgvrows.Count > 0) {
                content += QlmEmailerUtils.GetMailContentsWithLicenseKey(this, dr, bottomContent, null, sendMailTo, null);
            }
            else {
                content += bottomContent;
            }

            // The send result and error are not checked, so the recipient list is reported whether
            // or not the mail went out.
            SendSimpleMail(recipients, ccList, bccRecipients, subject, content, attachments, accountData, string.Empty, string.Empty, out errorMessage);
            actualRecipients += BuildActualRecipientsList(recipients, ccList);
        }

        /// <summary>
        /// Plain substring search, so a tag anywhere in the text counts; a null body throws.
        /// </summary>
        public bool EmailContainsSpecialTags(string body) {
            if (body.IndexOf(m_contentStartTag) != -1 || body.IndexOf(m_contentEndTag) != -1) {
                return true;
            }
            return false;
        }

        public bool EmailTemplateHasTable(string body) {
            if (body.IndexOf(m_tableStartTag) != -1 || body.IndexOf(m_tableEndTag) != -1) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the cell as text. DBNull becomes an empty string, and a missing column or any
        /// other failure also yields an empty string instead of throwing.
        /// </summary>
        public string GetDataRowValue(DataRow dr, string field) {
            try {
                return dr[field].ToString();
            }
            catch {
            }
            return string.Empty;
        }

        /// <summary>
        /// Merges CC lists through AddEmailAddress in a fixed order: the caller's list, then the
        /// user group email when bit 2 of sendMailTo is set, then CC addresses recorded in ef, then
        /// additionalRecipients.
        /// </summary>
        private string AddAdditionalCcRecipients(string recipients, int sendMailTo, MailProcessorCallbackArgs ef, string additionalRecipients) {
            string newRecipients = recipients;
            if (ef != null) {
                if ((sendMailTo & 2) == 2 && !string.IsNullOrEmpty(ef.userGroupEmail)) {
                    newRecipients = AddEmailAddress(newRecipients, ef.userGroupEmail);
                }
                if (!string.IsNullOrEmpty(ef.ccRecipients)) {
                    newRecipients = AddEmailAddress(newRecipients, ef.ccRecipients);
                }
            }
            newRecipients = AddEmailAddress(newRecipients, additionalRecipients);
            return newRecipients;
        }

        /// <summary>
        /// Replaces the ***field*** placeholder of each column in m_dgvcols with the matching grid
        /// cell value.
        /// </summary>
        public string ProcessVariables(DataGridViewRow dgvr, string message) {
            string newMessage = message;

            foreach (DataColumn dgvc in m_dgvcols) {
                string dataColumnValueToFind = string.Empty;
                string dataColumnValueToReplace = string.Empty;
                try {
                    string colName = QlmConstants.GetDataColumn_Field(dgvc);
                    dataColumnValueToFind = "***" + colName + "***";
                    dataColumnValueToReplace = GetColumnValue(dgvr, colName);
                    // A value is reformatted with EmailDateFormat only when the column type is
                    // DateTime and the text parses; otherwise the raw text is used.
                    if (dgvc.DataType == typeof(DateTime) && DateTime.TryParse(dataColumnValueToReplace, out var date)) {
                        dataColumnValueToReplace = date.ToString(EmailDateFormat);
                    }
                    // Replace is case-sensitive and replaces every occurrence; a column whose
                    // lookup throws is logged, and its placeholder is left in place.
                    newMessage = newMessage.Replace(dataColumnValueToFind, dataColumnValueToReplace);
                }
                catch (Exception Ex) {
                    AppLogger.appEvtLogger(IsApp.m_evtLog, Ex, $"Processing variables: {dataColumnValueToFind} {dataColumnValueToReplace} failed", 120, "IsUtils.QlmEmailer: ProcessVariables:");
                }
            }
            return newMessage;
        }

        /// <summary>
        /// Check-and-mark: the first call for a key records it and returns false, and later calls
        /// with the same key return true until m_sentRecipients is cleared or replaced.
        /// </summary>
        public bool EmailAlreadySent(string recipient, string activationKey, bool sendOneEmailPerCustomer) {
            bool emailAlreadySent = false;
            string emailSentHashItem = string.Empty;
            if (string.IsNullOrEmpty(recipient)) {
                return false;
            }
            if (sendOneEmailPerCustomer) {
                emailSentHashItem = recipient.Trim();
            }
            else {
                emailSentHashItem = recipient.Trim() + activationKey.Trim();
            }
            try {
                if (string.IsNullOrEmpty(emailSentHashItem)) {
                    return false;
                }
                if (m_sentRecipients.ContainsKey(emailSentHashItem)) {
                    emailAlreadySent = true;
                }
                else {
                    m_sentRecipients[emailSentHashItem] = 1;
                }
            }
            catch (Exception Ex) {
                // A failure here, such as a null activation key, is reported, and the email is
                // treated as not yet sent.
                string message = "Error validating if email has already been sent: " + Ex.Message;
                if (m_ShowMessageBoxes) {
                    MessageBox.Show(this.m_parent, message, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                AppLogger.appEvtLogger(IsApp.m_evtLog, message, 130, "IsUtils.QlmEmailer: EmailAlreadySent:");
            }
            return emailAlreadySent;
        }

        /// <summary>
        /// Resets the duplicate table to the addresses in a comma- or semicolon-separated list,
        /// dropping the earlier recipient-plus-key entries, and returns the distinct trimmed
        /// addresses, each followed by "; ".
        /// </summary>
        private string AlreadySendTo(string recipients) {
            string sentRecipients = string.Empty;
            try {
                char[] chList = new char[2] {
                    ',',
                    ';'
                };
                string[] listOfRecipients = recipients.Split(chList, StringSplitOptions.RemoveEmptyEntries);
                m_sentRecipients = new Hashtable(listOfRecipients.Length);

                foreach (string actualRecipient in listOfRecipients) {
                    if (!m_sentRecipients.ContainsKey(actualRecipient.Trim())) {
                        m_sentRecipients[actualRecipient.Trim()] = 1;
                    }
                }
                foreach (DictionaryEntry sentRecipient in m_sentRecipients) {
                    sentRecipients += sentRecipient.Key?.ToString();
                    sentRecipients += "; ";
                }
            }
            catch (Exception Ex) {
                // On failure, whatever part of the list was built so far is returned.
                string message = "Error retrieving recipients who have already been sent the email: " + Ex.Message;
                if (m_ShowMessageBoxes) {
                    MessageBox.Show(this.m_parent, message, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                AppLogger.appEvtLogger(IsApp.m_evtLog, message, 135, "IsUtils.QlmEmailer: AlreadySendTo:");
            }
            return sentRecipients;
        }
    }
}
