using System;
using System.Collections.Generic;
using System.IO;
using QlmLicenseLib;
using NetOffice.OutlookApi;
using NetOffice.OutlookApi.Enums;

using m = NetOffice.OutlookApi;
using e = NetOffice.OutlookApi.Enums;

namespace QlmUtils
{
    /// <summary>
    /// This class encapsulates outlook profile account data.
    /// </summary>
    public class OutlookAccountData : SoEmailAccount
    {
        private const string m_source = "OutlookAccountData";
        private static m._NameSpace m_outlookNamespace;

        public m.Account outlookAccount;
        private static m.Application m_outlookApp;

        public OutlookAccountData()
        {
            Provider = IsUtils.EmailAccountProvider.Outlook;
        }

        public override string ToString()
        {
            string acctDescr = "";
            // An object without an account shows as an empty string.
            if (outlookAccount != null)
            {
                acctDescr = Convert.ToString(outlookAccount.Id);
            }

            return acctDescr;
        }

        /// <summary>
        /// Get a profile account data object
        /// </summary>
        /// <param name="outlookProfile">the Outlook profile</param>
        /// <param name="outlookAccount">the email address of the account</param>
        /// <returns>an account data object on success; null otherwise</returns>
        public static OutlookAccountData GetAccountData(string outlookProfile, string outlookAccount)
        {
            OutlookAccountData acctData = null;
            try
            {
                // Reuses the cached Application from GetOutlookApp.
                m.Application outlook = GetOutlookApp();
                if (outlook != null)
                {
                    m_outlookNamespace = outlook.GetNamespace("MAPI");
                    if (m_outlookNamespace != null)
                    {
                        object showDialog = true;
                        object newSession = false;
                        // Logon may show the profile dialog and reuses an existing session rather
                        // than starting a new one.
                        m_outlookNamespace.Logon(outlookProfile, null, showDialog, newSession);

                        m.Accounts accts = m_outlookNamespace.Accounts;
                        foreach (m.Account act in accts)
                        {
                            // Accounts are matched by comparing their Id as a string with the
                            // given value; the first match wins, and null is returned when none
                            // matches.
                            if (Convert.ToString(act.Id) == outlookAccount)
                            {
                                acctData = new OutlookAccountData();
                                acctData.outlookAccount = act;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.m_evtLog.WriteException(ex, "GetAccountData: exception getting profile account", 5, "ProcessQueue");
            }

            return acctData;
        }

        /// <summary>
        /// Get account data for all Outlook accounts for a profile
        /// </summary>
        /// <param name="outlookProfile">the Outlook profile name</param>
        /// <returns>an account data object for every Outlook account</returns>
        public static OutlookAccountData[] GetAccounts(string outlookProfile)
        {
            OutlookAccountData[] acctData = null;
            try
            {
                m.Application outlook = GetOutlookApp();
                if (outlook != null)
                {
                    m_outlookNamespace = outlook.GetNamespace("MAPI");
                    if (m_outlookNamespace != null)
                    {
                        object showDialog = true;
                        object newSession = false;
                        // Logon may show the profile dialog and reuses an existing session rather
                        // than starting a new one.
                        m_outlookNamespace.Logon(outlookProfile, null, showDialog, newSession);

                        // The array is sized from the account count before iterating, so every
                        // slot is filled when the count and enumeration agree.
                        acctData = new OutlookAccountData[m_outlookNamespace.Accounts.Count];

                        int ndx = 0;
                        m.Accounts accts = m_outlookNamespace.Accounts;
                        foreach (m.Account act in accts)
                        {
                            acctData[ndx] = new OutlookAccountData();
                            acctData[ndx].outlookAccount = act;
                            ndx++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the result is null or a partly filled array, depending on where the
                // exception happened.
                IsUtils.IsApp.m_evtLog.WriteException(ex, "GetAccounts: error getting profile accounts", 10, "ProcessQueue");
            }

            return acctData;
        }

        /// <summary>
        /// Send an email message 
        /// </summary>
        /// <param name="from">the sender</param>
        /// <param name="recipient">the email recipient(s) (comma delimited list)</param>
        /// <param name="ccRecipients">the CC recipient(s) (comma delimited list)</param>
        /// <param name="bccRecipients">the BCC recipient(s) (comma delimited list)</param>
        /// <param name="subject">the email subject</param>
        /// <param name="body">the email body text</param>
        /// <param name="attachments">the email attachments</param>
        public void SendMail
        (string from, string recipient, string ccRecipients, 
        string bccRecipients, string subject, string body, 
        List<string> attachments)
        {
            m.MailItem mailItem =
                (m.MailItem)GetOutlookApp().CreateItem(e.OlItemType.olMailItem);

            // The message goes out through the account held by this object; if that is null, the
            // default account is used by Outlook.
            mailItem.SendUsingAccount = outlookAccount;

            // An empty or null sender leaves the message sent as the account itself.
            if (!String.IsNullOrEmpty(from))
                mailItem.SentOnBehalfOfName = from;

            mailItem.To = recipient;

            mailItem.CC = ccRecipients;

            mailItem.BCC = bccRecipients;

            mailItem.Subject = subject;

            // HTMLBody is set from the processed template after images are attached, so the body
            // refers to content ids that already exist on the item.
            mailItem.HTMLBody = ProcessAttachments(mailItem, body);

            mailItem.BodyFormat = m.Enums.OlBodyFormat.olFormatHTML;

            // A null list means no file attachments; each entry is a file path added as a regular
            // attachment.
            if (attachments != null)
            {
                foreach (string attachment in attachments)
                {
                    mailItem.Attachments.Add(attachment);
                }
            }

            mailItem.Send();
        }

        /// <summary>
        /// Returns an Outlook Application automation object.
        /// </summary>
        /// <returns>an Outlook Application automation object</returns>
        public static m.Application GetOutlookApp()
        {
            IsUtils.IsApp.m_evtLog.WriteEntry("GetOutlookApp: ", 195, "ProcessQueue");
            // The instance is created once and cached; if creation throws, it stays null and the
            // next call tries again.
            if (m_outlookApp == null)
            {
                try
                {
                    m_outlookApp = new m.Application();
                }
                catch (Exception ex)
                {
                    IsUtils.IsApp.m_evtLog.WriteException(ex, "GetOutlookApp: exception getting Outlook app object: ", 200, "ProcessQueue");
                }
            }

            return m_outlookApp;
        }

        /// <summary>
        /// Replace embedded image blocks in a notification email template with inline attachments
        /// </summary>
        /// <param name="msgItem">the MailItem object</param>
        /// <param name="templateText">the email messsage body text</param>
        /// <returns>the email message body text with references to the attached images</returns>
        /// <remarks>Each image block holds a file name between the file path tags followed by the base64 image data. The data is saved to a temporary file, attached to the message as an embedded item with a content id, and the block is replaced with a reference to that content id.</remarks>
        private string ProcessAttachments(m.MailItem msgItem, string templateText)
        {
            IsUtils.IsApp.m_evtLog.WriteEntry("ProcessAttachments: ", 190, "ProcessQueue");
            // Create the Attachment to be added. 
            string filePaths = "<filePaths>";
            string pathEnd = "</filePaths>";

            string imageData = null;
            string imageName = null;

            int start = 0;
            int index = 1;
            int end = 0;
            int dataEnd = 0;

            while (start != -1)
            {
                try
                {
                    start = templateText.IndexOf(filePaths);

                    if (start >= 0)
                    {
                        end = templateText.IndexOf(pathEnd, (start + filePaths.Length));

                        // Stops the scan when a start tag has no closing tag after it, so an
                        // unterminated block ends the loop instead of being found again forever.
                        if (end > 0)
                        {
                            imageName = templateText.Substring((start + filePaths.Length), (end - (start + filePaths.Length)));

                            dataEnd = templateText.IndexOf(ResourceStrings.GetMessage(274987), (end + pathEnd.Length));

                            imageData = templateText.Substring((end + pathEnd.Length), (dataEnd - (end + pathEnd.Length)));

                            byte[] decodedBytes = Convert.FromBase64String(imageData);

                            string tempDir = Path.GetFullPath(Path.GetTempPath());
                            // The index keeps the file name unique for each image in the same
                            // message.
                            string tempFile = Path.GetFullPath(tempDir + "ql" + index + ".jpg" + imageName);
                            // Rejects an image name that resolves outside the temporary folder
                            // once combined with the path, for example one containing parent
                            // folder segments.
                            if (!tempFile.StartsWith(tempDir, StringComparison.OrdinalIgnoreCase))
                            {
                                throw new IOException("Image file name resolves outside the temporary folder: " + imageName);
                            }

                            using (FileStream fs = new FileStream(tempFile, FileMode.Create))
                            {
                                fs.Write(decodedBytes, 0, decodedBytes.Length);
                            }

                            // The attachment is added before the temp file is deleted, since the
                            // file must still exist when Outlook reads it.
                            m.Attachment attach = msgItem.Attachments.Add(tempFile, e.OlAttachmentType.olByValue, null, "QL234510jkug1" + index);
                            string fileName = "QL232345Pw271abchQL1" + index;
                            // This sets the content id property on the attachment, so the
                            // reference that replaces the block can point to the embedded image by
                            // that id.
                            attach.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001F", fileName);

                            // Replacing the whole block removes its start tag, so the next IndexOf
                            // finds the following block; if the replace fails to match, the same
                            // block would be found again on every pass.
                            templateText = templateText.Replace(string.Concat(new string[] { filePaths, imageName, pathEnd, imageData, ResourceStrings.GetMessage(274987) }),
                                        string.Concat(ResourceStrings.GetMessage(277555), fileName, ResourceStrings.GetMessage(274987)));

                            // Now delete the temp file because Outlook has copied it.
                            try
                            {
                                File.Delete(tempFile);
                            }
                            catch (Exception ex)
                            {
                                IsUtils.IsApp.m_evtLog.WriteException(ex, "ProcessAttachments: error deleting file: " + tempFile, 95, "ProcessQueue");
                            }
                            index++;
                        }
                        else
                        {
                            start = -1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, such as bad base64 or a missing data end marker making the
                    // length negative, ends the loop, so the rest of the template is returned
                    // unchanged.
                    IsUtils.IsApp.m_evtLog.WriteException(ex, "ProcessAttachments: exception processing attachments: ", 100, "ProcessQueue");
                    start = -1;
                }
            }

            return templateText;
        }

    }
}
