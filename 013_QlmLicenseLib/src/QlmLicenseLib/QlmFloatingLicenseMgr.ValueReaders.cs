/*
 * Reads and writes the XML lock database at dbPath for the floating license manager.
 * ReadLicenseText calls ReadConfigValue repeatedly, up to as many times as CountEntries finds run
 * records, and sleeps RetryDelay after each failed attempt. The typed readers fetch a node's text
 * by XPath and decrypt it when the caller asks and the license kind is Aes. They then parse the
 * text and fall back to the supplied default on empty text or on any failure. SaveDocument writes
 * a navigator's subtree back over the same file.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib
{
	[ProgId("Bratelor.QlmFloatingLicenseMgr")]
	[Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2")]
	[ComVisible(true)]
	[ToolboxItem(false)]
	public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
		private string ReadLicenseText()
		{
			string sRet = string.Empty;

			// The attempt limit is the run-record count, and CountEntries reloads the file on
			// every loop check. If the file is missing or unreadable, the count is 0, no read is
			// made and an empty string is returned.
			for (int iEncDoc = 0;iEncDoc < CountEntries();iEncDoc++)
			{
				try
				{
					sRet = ReadConfigValue();
					break;
				}
				catch
				{
					// Failures are swallowed here, so if every attempt fails the caller gets an
					// empty string rather than an exception.
					Thread.Sleep (RetryDelay);
				}
			}

			return sRet;
		}

		private int CountEntries()
		{
			int iRecordsDeleted = 0;

			try
			{
				XPathDocument doc = new XPathDocument (dbPath);
				XPathNavigator nav = doc.CreateNavigator();
				XPathNodeIterator iter = nav.Select( "/locks/types/run/runs/run");

				// Counts only nodes under /locks/types/run/runs/run; the code-table nodes read by
				// ReadConfigValue are not counted.
				iRecordsDeleted = iter.Count;
			}
			catch (Exception e)
			{
				Logger3.LogApplicationEvent (1, 90, "QlmFloatingLicenseMgr::ReadKeyForUpdate: can't read key definitions: exception info = ", e.Message);
				iRecordsDeleted = 0;
			}

			return iRecordsDeleted;
		}

		private string ReadConfigValue()
		{
			string sRet = string.Empty;

			try
			{
				XPathDocument doc = new XPathDocument (dbPath);
				XPathNavigator nav = doc.CreateNavigator ();

				XPathNodeIterator nodeIterator =   nav.Select (xplLocksCodeTableCode);
				while (nodeIterator.MoveNext())
				{
					XPathNavigator current = nodeIterator.Current;
					string s = Misc.GetNodeValue (current,xplLocksCodeTableCodeId,string.Empty);
					string sOftenEmpty = Misc.GetNodeValue (current,xplLocksCodeTableCodeOften,string.Empty);

					// Pairs are joined with no separator, so ids "a" and "b" with values "1" and
					// "2" give "a = 1b = 2".
					sRet = string.Concat (sRet, string.Format ("{0} = {1}", s, sOftenEmpty));
				}
			}
			catch (Exception e)
			{
				Logger3.LogApplicationEvent (1, 90, "QlmFloatingLicenseMgr::ReadEncKeyValue: can't read key ID = ", e.Message);
				// The exception is rethrown after logging so that ReadLicenseText can wait and
				// retry.
				throw;
			}

			return sRet;
		}
		
		private void SaveDocument (XPathNavigator nav)
		{
			XmlWriterSettings xws = new XmlWriterSettings ();
			xws.Indent = true;

			// Opening the writer replaces the file at dbPath. It is created outside the try, so if
			// Create throws there is nothing to dispose.
			XmlWriter xw = XmlWriter.Create (dbPath,xws);

			try
			{
				nav.WriteSubtree (xw);
				xw.WriteEndDocument ();
			}
			finally
			{
				if (xw != null)
					((IDisposable)xw).Dispose();
			}
		}
		
		private string GetAttributeValue (XmlNode node, string attrName)
		{
			string s = string.Empty;

			try
			{
				// A null node throws here; the empty catch turns that into an empty result.
				XmlAttribute attr = node.Attributes[attrName];
				if (attr != null)
				{
					s = attr.Value;
				}
			}
			catch { }

			return s;
		}

		private int GetIntAttribute (XmlNode node, string attrName, int id)
		{
			int i = id;

			try
			{
				XmlAttribute attr = node.Attributes[attrName];
				if (attr != null)
				{
					// Text that is not numeric or does not fit an int throws, and the catch keeps
					// the supplied default.
					i = Convert.ToInt32 (attr.Value);
				}
			}
			catch { }
			
			return i;
		}

		private bool ReadBoolValue (XPathNavigator nav,string selExpr,bool bDefault, bool bValReqPostProc)
		{
			bool bRet = bDefault;
			string s = Misc.GetNodeValue (nav,selExpr,string.Empty);
			
			if (!string.IsNullOrEmpty (s))
			{
				try
				{
					// Decryption runs only when both conditions hold; otherwise the raw node text
					// is parsed as stored.
					if (bValReqPostProc == true && licenseValidator.License.Kind == QlmEncryptionAlgorigthm.Aes)
					{
						s = QlmSecurity.DecryptString(this,s);
					}

					bRet = Convert.ToBoolean(s);
				}
				catch{}
			}

			return bRet;
		}

		private DateTime ReadDateValue(XPathNavigator nav,string selExpr,DateTime dtDefault,bool bValReqPostProc)
		{
			DateTime dtRet = dtDefault;
			string s = Misc.GetNodeValue (nav,selExpr,string.Empty);
			
			if (!string.IsNullOrEmpty (s))
			{
				try
				{
					if (bValReqPostProc == true && licenseValidator.License.Kind == QlmEncryptionAlgorigthm.Aes)
					{
						s = QlmSecurity.DecryptString(this,s);
					}
					
					// The text must match the exact format under the invariant culture; any
					// mismatch leaves dtDefault.
					dtRet = DateTime.ParseExact(s, Globals.consntDtShortDateGsFormatParseExactString, CultureInfo.InvariantCulture);
				}
				catch{}
			}

			return dtRet;
		}

		private int ReadIntValue(XPathNavigator nav,string selExpr,int idefault,bool bValReqPostProc)
		{
			int iRet = idefault;
			string s = Misc.GetNodeValue (nav,selExpr,string.Empty);
			
			if (!string.IsNullOrEmpty (s))
			{
				try
				{
					if (bValReqPostProc == true && licenseValidator.License.Kind == QlmEncryptionAlgorigthm.Aes)
					{
						s = QlmSecurity.DecryptString(this,s);
					}

					iRet = Convert.ToInt32 (s);
				}
				catch{}
			}

			return iRet;
		}

		private string ReadStringValue(XPathNavigator nav,string selExpr,string sDefault,bool bValReqPostProc)
		{
			string sRet = sDefault;
			string s = Misc.GetNodeValue (nav,selExpr,string.Empty);
			
			if (!string.IsNullOrEmpty (s))
			{
				try
				{
					if (bValReqPostProc == true && licenseValidator.License.Kind == QlmEncryptionAlgorigthm.Aes)
					{
						s = QlmSecurity.DecryptString(this,s);
					}
				}
				catch
				{

				}

				// This assignment sits outside the try, so if decryption fails the raw stored text
				// is returned instead of sDefault.
				sRet = s;
			}

			return sRet;
		}

		/// <summary>
		/// Holds two text values that are set together in the constructor.
		/// </summary>
		internal class EntryMapping
		{
			public string FirstText;
			public string SecondText;

			public EntryMapping(string firstText, string secondText)
			{
				this.FirstText = firstText;
				this.SecondText = secondText;
			}
		}
	}
}
