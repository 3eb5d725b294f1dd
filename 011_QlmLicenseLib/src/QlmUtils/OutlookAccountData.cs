/*
 * Wraps Outlook mail accounts so mail can be sent through an Outlook application instance via
 * NetOffice. Static fields hold a lazily created Outlook application and the most recent MAPI
 * namespace, and every instance shares them. GetAccounts and GetAccountData log on to a profile
 * and wrap its accounts, and SendMail builds a mail item on the wrapped account. Before sending,
 * inline base64 PNG images in the HTML body become attachments referenced by cid, so the body and
 * its attachments must be built on the same item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;
using NetOffice.OutlookApi;
using NetOffice.OutlookApi.Enums;
using QlmServerUtils;

namespace QlmUtils
{
	public class OutlookAccountData : SoEmailAccount
	{
		private const string ClassName = "OutlookAccountData";

		/// <summary>
		/// Set by GetAccounts or GetAccountData; SendMail sends through this account and ToString
		/// shows its display name.
		/// </summary>
		public Account outlookAccount;

		/// <summary>
		/// Overwritten by every GetAccounts or GetAccountData call, so it holds the namespace of
		/// the profile logged on last.
		/// </summary>
		private static _NameSpace m_OutlookApiNs;
		/// <summary>
		/// Created once by GetOutlookApp and reused by every later call and every instance.
		/// </summary>
		private static Application m_OutlookApp;

		#region Methods

		public OutlookAccountData()
		{
			base.EmailProvider = IsUtils.EmailAccountProvider.Outlook;
		}

		public override string ToString()
		{
			if(this.outlookAccount != null)
				return this.outlookAccount.DisplayName;

			return String.Empty;
		}
		#endregion

		#region Instance Methods
		/// <summary>
		/// Returns null in four cases: Outlook or the namespace cannot be obtained, no account's
		/// display name equals outlookAccount exactly (case-sensitive), or an exception is logged.
		/// The first matching account wins.
		/// </summary>
		public static OutlookAccountData GetAccountData(string outlookProfile, string outlookAccount)
		{
			OutlookAccountData nAccountData = null;

			try
			{
				// Reuses the shared instance from GetOutlookApp.
				Application nApp = OutlookAccountData.GetOutlookApp();

				if(nApp == null)
				{
					return nAccountData;
				}

				m_OutlookApiNs = nApp.GetNamespace("MAPI");

				if(m_OutlookApiNs == null)
				{
					return nAccountData;
				}

				// The third and fourth arguments are Outlook's show-dialog and new-session flags.
				m_OutlookApiNs.Logon(outlookProfile, null, true, false);

				foreach(Account nOutlookAccount in m_OutlookApiNs.Accounts)
				{
					if(nOutlookAccount.DisplayName == outlookAccount)
					{
						nAccountData = new OutlookAccountData();

						nAccountData.outlookAccount = nOutlookAccount;

						break;
					}
				}
			}
			catch(System.Exception nEx)
			{
				String nsError = QlmExceptionManager.GetNSErrorString("No Profile Error", 5, nEx, IsUtils.IsApp.m_evtLog, "OutlookAccountData");
			}

			return nAccountData;
		}

		public static OutlookAccountData[] GetAccounts(string outlookProfile)
		{
			OutlookAccountData[] nOlAccounts = null;

			int nCnt = 0;

			try
			{
				Application nApp = OutlookAccountData.GetOutlookApp();

				if(nApp == null)
				{
					return nOlAccounts;
				}

				m_OutlookApiNs = nApp.GetNamespace("MAPI");

				if(m_OutlookApiNs == null)
				{
					return nOlAccounts;
				}

				m_OutlookApiNs.Logon(outlookProfile, null, true, false);

				// The array is sized to the account count before it is filled. If an exception
				// stops the loop, the partly filled array is returned with null entries at its
				// end.
				nOlAccounts = new OutlookAccountData[m_OutlookApiNs.Accounts.Count];
				nCnt = 0;

				foreach(Account nOutlookAccount in m_OutlookApiNs.Accounts)
				{
					nOlAccounts[nCnt] = new OutlookAccountData();

					nOlAccounts[nCnt].outlookAccount = nOutlookAccount;

					nCnt++;
				}
			}
			catch(System.Exception nEx)
			{
				QlmExceptionManager.LogApplicationError("No Profiles Error", 10, nEx, IsUtils.IsApp.m_evtLog, "OutlookAccountData");
			}

			return nOlAccounts;
		}

		public void SendMail(string from, string recipient, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
		{
			// This method has no exception handling, so failures from Outlook reach the caller.
			MailItem oMailItem = (MailItem)GetOutlookApp().CreateItem(OlItemType.olMailItem);

			oMailItem.SendUsingAccount = this.outlookAccount;

			if(!String.IsNullOrEmpty(from))
			{
				oMailItem.SentOnBehalfOfName = from;
			}

			oMailItem.To = recipient;
			oMailItem.CC = ccRecipients;
			oMailItem.BCC = bccRecipients;
			oMailItem.Subject = subject;
			// The item must exist before this call because images are added to its attachments
			// while the body is rewritten.
			oMailItem.HTMLBody = AddImagesToBody(oMailItem, body);
			oMailItem.BodyFormat = OlBodyFormat.olFormatHTML;

			if(attachments != null)
			{
				foreach(string attachmentPath in attachments)
				{
					oMailItem.Attachments.Add(attachmentPath);
				}
			}

			oMailItem.Send();
		}

		/// <summary>
		/// Logs a trace on each call. If creation fails, the error is logged, null is returned, and
		/// the next call tries again.
		/// </summary>
		public static Application GetOutlookApp()
		{
			QlmExceptionManager.LogApplicationTrace("Active Outlook App Trace: 2", IsUtils.IsApp.m_evtLog, 195, "OutlookAccountData");

			if(m_OutlookApp == null)
			{
				try
				{
					m_OutlookApp = new NetOffice.OutlookApi.Application();
				}
				catch(System.Exception nEx)
				{
					QlmExceptionManager.LogApplicationError("Active Outlook App Error: 2", 200, nEx, IsUtils.IsApp.m_evtLog, "OutlookAccountData");
				}
			}

			return m_OutlookApp;
		}

		/// <summary>
		/// Repeats until no marker is found past position zero or an exception ends the loop. That
		/// exception is logged, and the body as rewritten so far is returned.
		/// </summary>
		private string AddImagesToBody(MailItem mailitem, string bodytext)
		{
			QlmExceptionManager.LogApplicationTrace("Add Images Start", IsUtils.IsApp.m_evtLog, 190, "OutlookAccountData");
			int iEmbedCnt = 1;
			int iTextPos = 0;
			String strSRCString = @"src=""data:image/png;base64,";
			String strSRCTextEnd = "";
			String strImageType = null;
			String strImageData = null;
			int iImageTypeEndPos = 0;

			try
			{
				while(true)
				{
					iTextPos = bodytext.IndexOf(strSRCString);

					if(iTextPos <= 0)
					{
						break;
					}

					iImageTypeEndPos = bodytext.IndexOf(strSRCTextEnd, iTextPos + strSRCString.Length);

					if(iImageTypeEndPos <= 0)
					{
						break;
					}

					strImageType = bodytext.Substring(iTextPos + strSRCString.Length, iImageTypeEndPos - (iTextPos + strSRCString.Length));

					int iImageDataEndPos = bodytext.IndexOf(@"""", iImageTypeEndPos + strSRCTextEnd.Length);

					strImageData = bodytext.Substring(iImageTypeEndPos + strSRCTextEnd.Length, iImageDataEndPos - (iImageTypeEndPos + strSRCTextEnd.Length));

					byte[] decodedBytes = Convert.FromBase64String(strImageData);

					String strImgFileName = Path.GetTempPath() + "QLM_EMBED_IMG_" + iEmbedCnt + ".png" + strImageType;

					using(FileStream outFile = new FileStream(strImgFileName, FileMode.Create))
					{
						outFile.Write(decodedBytes, 0, decodedBytes.Length);
						outFile.Close();
					}

					// Add attachment
					Attachment attach = mailitem.Attachments.Add(strImgFileName, (object)OlAttachmentType.olByValue, null, @"<img src=""cid:QlmImage" + iEmbedCnt);
					// The same counter-based id is set on the attachment and written into the
					// body, which keeps the two linked. The first image becomes cid:QlmImage1 and
					// the second cid:QlmImage2.
					String strIDString = "QlmImage" + iEmbedCnt;
					PropertyAccessor oAccessor = attach.PropertyAccessor;
					oAccessor.SetProperty(@"http://schemas.microsoft.com/mapi/proptag/0x3712001E", strIDString);

					// Replace swaps every copy of this exact data URI. Repeated identical images
					// therefore share one attachment, and the next search finds the next remaining
					// image.
					bodytext = bodytext.Replace(strSRCString + strImageType + strSRCTextEnd + strImageData + @"""", @"src=""cid:" + strIDString + @"""");

					try
					{
						// The attachment was added by value, so the temporary file is deleted. A
						// failed delete is logged and the loop goes on.
						File.Delete(strImgFileName);
					}
					catch(System.Exception nEx)
					{
						QlmExceptionManager.LogApplicationError(String.Format("Delete Embedded Image Error: {0}", strImgFileName), 95, nEx, IsUtils.IsApp.m_evtLog, "OutlookAccountData");
					}

					iEmbedCnt++;
				} // Loop
			}
			catch(System.Exception nEx)
			{
				QlmExceptionManager.LogApplicationError("Embed Img Error", 100, nEx, IsUtils.IsApp.m_evtLog, "OutlookAccountData");
			}

			return bodytext;
		}
		#endregion
	}
}
