/*
 * Uses Outlook automation through NetOffice to list or look up the mail accounts of a profile and
 * to send HTML mail through a chosen account. GetOutlookApp creates one Application on demand and
 * keeps it in a static field. GetAccountData and GetAccounts take that application, store its MAPI
 * namespace in a second shared static field, log on to the named profile and wrap Account objects
 * in OutlookAccountData instances. SendMail creates a mail item from the same application and
 * passes the body through ProcessHTML, which turns embedded base64 image markers into attachments
 * referenced by content id. Errors in the lookups are logged rather than thrown.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;



using NetOffice.OutlookApi;
using NetOffice.OutlookApi.Enums;

using IsUtils;

namespace QlmUtils
{
    /// <summary>
    /// An SoEmailAccount that wraps one Outlook Account; ToString gives its display name.
    /// </summary>
    public class OutlookAccountData : SoEmailAccount
    {
        #region Fields
        //
        private const string ThisClassName = "OutlookAccountData";
        //
        //Create a namespace instance (for the Outlook instance we are going through automation)
        private static _NameSpace m_olSpace;
        //Create an account object to represent the account.
        public Account outlookAccount;
        /// <summary>
        /// Shared by all instances and static methods; once set it is reused and never cleared
        /// here.
        /// </summary>
        private static Application m_MyOutlook;
        #endregion
        #region Constructors
        //
        public OutlookAccountData()
            : base()
        {
            // Marks every instance as an Outlook account in the provider field inherited from
            // SoEmailAccount.
            this.EmailProvider = IsUtils.EmailAccountProvider.OutlookMail;
        }
        #endregion
        #region Public methods
        //
        public override string ToString()
        {
            // An instance with no account attached, such as a freshly constructed one, shows as an
            // empty string.
            string retVal = String.Empty;
            //
            if (outlookAccount != null)
            {
                retVal = outlookAccount.DisplayName;
            }
            //
            return retVal;
        }
        #endregion
        #region Static methods
        //
        public static OutlookAccountData GetAccountData(string outlookProfile, string outlookAccount)
        {
            // Stays null when Outlook or the namespace can't be obtained, no display name matches
            // exactly (the Equals comparison is case-sensitive), or an error occurs; the first
            // match wins.
            OutlookAccountData retVal = null;
            //
            try
            {
                // Reuses the cached Application from GetOutlookApp.
                Application olApp = GetOutlookApp();

                if (olApp != null)
                {
                    //Use outlooks implemantaion to get namespace.
                    m_olSpace = olApp.GetNamespace("MAPI");

                    if (m_olSpace != null)
                    {
                        // Logs on with the profile name, no password, the logon dialog allowed and
                        // no new session.
                        m_olSpace.Logon(outlookProfile, null, true, false);

                        foreach (Account objAccount in m_olSpace.Accounts)
                        {
                            if (objAccount.DisplayName.Equals(outlookAccount))
                            {
                                retVal = new OutlookAccountData();
                                retVal.outlookAccount = objAccount;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is written as an information entry, and null is returned.
                IsApp.m_evtLog.WriteInformation(ex, ThisClassName + ":GetAccountData()", (int)CloseReasonMode.ccrIsBusy, string.Format("4.7.0, {0}", "Connection was timed out"));
            }
            //
            return retVal;
        }
        /// <summary>
        /// Returns one wrapper per account in enumeration order, or null when Outlook is
        /// unavailable; if an error occurs partway through, the array is returned with its
        /// remaining slots still null.
        /// </summary>
        public static OutlookAccountData[] GetAccounts(string outlookProfile)
        {
            int i = 0;
            OutlookAccountData[] retVal = null;
            //
            try
            {
                //
                Application olApp = GetOutlookApp();
                if (olApp != null)
                {
                    //
                    m_olSpace = olApp.GetNamespace("MAPI");
                    //
                    if (m_olSpace != null)
                    {
                        m_olSpace.Logon(outlookProfile, null, true, false);
                        //
                        retVal = new OutlookAccountData[m_olSpace.Accounts.Count];
                        //
                        foreach (Account objAccount in m_olSpace.Accounts)
                        {
                            retVal[i] = new OutlookAccountData();
                            retVal[i].outlookAccount = objAccount;
                            ++i;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, ThisClassName + ":GetAccounts()", (int)CloseReasonMode.ccrIsBusy, string.Format("3.7.0, {0}", "Connection was timed out"));
            }
            //
            return retVal;
        }
        /// <summary>
        /// Sends immediately through the wrapped account; a non-empty from sets the sent-on-behalf
        /// name, and attachments are file paths added in list order.
        /// </summary>
        public void SendMail(string from, string recipient, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            //
            MailItem m_olMail = (MailItem)GetOutlookApp().CreateItem(OlItemType.olMailItem);
            m_olMail.SendUsingAccount = this.outlookAccount;
            if (!String.IsNullOrEmpty(from))
            {
                m_olMail.SentOnBehalfOfName = from;
            }
            m_olMail.To = recipient;
            m_olMail.CC = ccRecipients;
            m_olMail.BCC = bccRecipients;
            m_olMail.Subject = subject;
            // ProcessHTML needs this same item because it adds the inline images to it as
            // attachments and rewrites their markers into cid references that point at them.
            m_olMail.HTMLBody = ProcessHTML(m_olMail, body);
            m_olMail.BodyFormat = OlBodyFormat.olFormatHTML;
            if (attachments != null)
            {
                foreach (string objAttachment in attachments)
                {
                    m_olMail.Attachments.Add(objAttachment);
                }
            }
            //
            m_olMail.Send();
        }
        /// <summary>
        /// If creating the application fails, the error is logged and null is returned; the field
        /// stays null, so the next call tries again.
        /// </summary>
        public static Application GetOutlookApp()
        {
            // This entry is written on every call, including the calls from GetAccounts,
            // GetAccountData and SendMail.
            IsApp.m_evtLog.WriteInformation("Start Scan email: ProcessAccountEmail()", (int)CloseReasonMode.ccrSendEmail, "Start Scan email");
            //
            if (m_MyOutlook == null)
            {
                try
                {
                    //create our application instance
                    m_MyOutlook = new Application();
                }
                catch (Exception ex)
                {
                    IsApp.m_evtLog.WriteException(ex, String.Format("{0}", ex.Message),
                        (int)CloseReasonMode.ccrOutlookNotRunning, "Start Scan email");
                }
            }
            //
            return m_MyOutlook;
        }
        #endregion
        //
        #region Private methods
        //
        private string ProcessHTML(MailItem m_olMail, string htmlText)
        {
            // Repeatedly finds a marker made of the start string, a file name, the end string,
            // base64 data and "[@@end]\"". It writes the decoded data to a temp file, attaches it
            // with a numbered content id and replaces the whole marker with an img tag pointing at
            // "cid:" plus that id. The loop stops when no start string remains, when the end
            // string is missing, or on any error.
            IsApp.m_evtLog.WriteInformation("## ProcessHTML method ##", (int)IsUtils.CloseReasonMode.ccrSendEmail, "ProcessHTML method, Time:");
            //
            string startImageId = "<img src=\"[@@";//image tag start string
            // The marker must carry exactly this trailing control character; if it is absent, the
            // loop breaks and every later marker is left as it was.
            string endImageId = "]\"" + '\u0008';//image tag end string
            string startTag = String.Empty;
            string endTag = String.Empty;
            //
            int pos = 0;
            int pos1 = 0;
            int pos2 = 0;
            // Numbers the temp file, the attachment name and the content id, so each image gets
            // distinct ones.
            int cnt = 1;
            //
            while (pos != -1)
            {
                try
                {
                    // The search always starts at index 0; this works because each handled marker
                    // is removed by the Replace below.
                    pos = htmlText.IndexOf(startImageId);
                    if (pos >= 0)
                    {
                        pos1 = htmlText.IndexOf(endImageId, pos + startImageId.Length);
                        //
                        if (pos1 > 0)
                        {
                            // The start string is 13 characters long, so for a marker at index 0
                            // whose end string is found at 18, this takes Substring(13, 5), the
                            // 5-character file name.
                            startTag = htmlText.Substring(pos + startImageId.Length, (pos1 - (pos + startImageId.Length)));
                            // If "[@@end]\"" is absent, pos2 is -1 and the Substring call throws,
                            // which sends control to the outer catch.
                            pos2 = htmlText.IndexOf("[@@end]\"", pos1 + endImageId.Length);
                            endTag = htmlText.Substring(pos1 + endImageId.Length, (pos2 - (pos1 + endImageId.Length)));
                            string fn = System.IO.Path.GetTempPath() + cnt.ToString() + startTag;
                            // Invalid base64 throws a FormatException here and ends processing
                            // through the outer catch.
                            byte[] mdata = Convert.FromBase64String(endTag);
                            using (System.IO.FileStream fs = new System.IO.FileStream(fn, System.IO.FileMode.Create))
                            {
                                fs.Write(mdata, 0, mdata.Length);
                            }
                            // olByValue stores a copy of the file's contents in the item, so the
                            // temp file can be deleted afterwards.
                            Attachment attachment = m_olMail.Attachments.Add(fn, OlAttachmentType.olByValue, null, "Toast.IMG.File.Name" + cnt.ToString());
                            string contentId = "Toast.IMG.File.CID." + cnt.ToString();
                            // Writes contentId into the attachment's MAPI property through
                            // PropertyAccessor; the rewritten img src refers to it as "cid:" plus
                            // that id.
                            attachment.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E", contentId);
                            // Replace changes every identical occurrence, so repeated copies of
                            // the same marker all point to this one attachment.
                            htmlText = htmlText.Replace(startImageId + startTag + endImageId + endTag + "[@@end]\"", "<img src=\"cid:" + contentId + "\"");
                            try
                            {
                                // A failed delete is only logged; the image stays attached.
                                System.IO.File.Delete(fn);
                            }
                            catch (Exception ex)
                            {
                                IsApp.m_evtLog.WriteException(ex, "## Temp file Failed to Delete: " + fn,
                                (int)IsUtils.CloseReasonMode.ccrSendEmail,
                                "ProcessHTML method, Time:"); ;
                            }
                            cnt++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The returned text keeps the images already converted, and the remaining
                    // markers are left unchanged.
                    IsApp.m_evtLog.WriteException(ex, "## ProcessHTML method error##  ",
                        (int)IsUtils.CloseReasonMode.ccrSendEmail,
                        "ProcessHTML method, Time:"); ;
                    break;
                }
            }
            //
            return htmlText;
            //
            #endregion
        }
    }
}
