/*
 * Builds an XML reply in memory: an XmlTextWriter writes into a MemoryStream, and the Write
 * methods add elements such as result, error, warning and code, each closed element followed by
 * RsysUtils.QlmLineEnding. HasErrors records whether any error element was written through the
 * WriteError overloads. GetResult and its variants flush the writer and decode the buffered bytes
 * into a string. MergeResults copies the child elements of another reply's root into this one.
 * WebHookAction is a separate data holder with a list of related actions.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Brilanor
{
	public class WebHookAction
	{
		public string name;
		public NameValueCollection nvc;
		public string urlArgs;
		public bool sendMail;
		public string emailTemplate;
		public string keys;
		public string message;
		public string email;
		public string company;
		public bool actionCompleted;
		/// <summary>
		/// Starts empty, so callers can add to it without a null check.
		/// </summary>
		public List<WebHookAction> relatedActions = new List<WebHookAction>();
	}
	public class IsResult
	{
		#region Private Members

		/// <summary>
		/// Writes into b; both are created together by Initialize or supplied by the caller.
		/// </summary>
		private XmlTextWriter mw;
		private MemoryStream b;
		private bool HasErrorsX = false;
		/// <summary>
		/// Tags already opened through WriteUniqueStartElement on this instance; tags opened by
		/// WriteStartElement are not recorded here.
		/// </summary>
		private HashSet<string> uniqueElements = new HashSet<string>();

		#endregion

		#region Constructors

        public IsResult()
        {
            Initialize(true, false, false);
        }

		public IsResult(bool includeProcessingInstruction)
		{
			Initialize(includeProcessingInstruction, false, false);
		}

        public IsResult(bool includeProcessingInstruction, bool noFormatting)
        {
            Initialize(includeProcessingInstruction, noFormatting, false);
        }

		public IsResult(bool includeProcessingInstruction, bool noFormatting, bool writeBOM)
		{
			Initialize(includeProcessingInstruction, noFormatting, writeBOM);
		}  

		/// <summary>
		/// Uses the caller's writer and stream as given. No declaration, formatting or encoding
		/// setup is applied.
		/// </summary>
		public IsResult(XmlTextWriter tw, MemoryStream ms)
		{
			b = ms;
			mw = tw;
		}
		#endregion

		#region Private Methods
        private void Initialize(bool includeProcessingInstruction, bool noFormatting, bool writeBOM)
		{
            Encoding encoding;

            b = new MemoryStream();

			// The flag decides whether the encoding carries a UTF-8 byte-order mark preamble.
			// GetResult(false, …) strips those three bytes if they appear.
			encoding = new System.Text.UTF8Encoding(writeBOM);

			mw = new XmlTextWriter(b,encoding);

			// Starts the document and puts the declaration text in as raw output, ahead of any
			// element.
			if(includeProcessingInstruction)
			{
				mw.WriteStartDocument();
				mw.WriteRaw("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
			}

            if (noFormatting)
            {
                // Any exception while switching off formatting is ignored, and the writer keeps
                // its previous settings.
                try
                {
                    mw.Indentation = 0;
                    mw.Formatting = Formatting.None;
                }
                catch
                {
                }
            }
		}
        #endregion

		#region Public Properties
		public bool HasErrors
		{
			get { return HasErrorsX; }
			set { HasErrorsX = value; }
		}
		#endregion

		#region Public Methods

		public virtual bool WriteStartElement(string tag)
		{
			mw.WriteStartElement(tag);
			return true;
		}

        /// <summary>
        /// Returns false and writes nothing if the tag was opened here before. The caller must
        /// close the element only when true comes back.
        /// </summary>
        public virtual bool WriteUniqueStartElement(string tag)
        {
            if (uniqueElements.Contains(tag) == false)
            {
                uniqueElements.Add(tag);
                mw.WriteStartElement(tag);
                return true;
            }
            return false;
        }

        public virtual void WriteFullEndElement()
        {
            // Any exception here, such as one from closing with no element open, is ignored, and
            // then the line ending is not written either.
            try
            {
                mw.WriteFullEndElement();
                mw.WriteRaw(RsysUtils.QlmLineEnding);
            }
            catch
            {
            }
        }

        public virtual void WriteString(string str)
        {
            // A null becomes empty text, so the open element still gets a text node.
            if (str == null)
            {
                str = String.Empty;
            }

            mw.WriteString(str);
        }

        public virtual void WriteError(string msg)
        {
            mw.WriteStartElement("error");
            mw.WriteValue(msg);
            mw.WriteFullEndElement();
			mw.WriteRaw(RsysUtils.QlmLineEnding);
			HasErrorsX = true;
        }

        /// <summary>
        /// The code is nested inside the error ahead of the text, for example
        /// &lt;error&gt;&lt;code&gt;5&lt;/code&gt;msg&lt;/error&gt;.
        /// </summary>
        public virtual void WriteError(string msg, int errorCode)
        {
            mw.WriteStartElement("error");
            WriteErrorCode(errorCode);
            mw.WriteValue(msg);
            mw.WriteFullEndElement();
			mw.WriteRaw(RsysUtils.QlmLineEnding);
			HasErrorsX = true;
        }

        public virtual void WriteErrorCode(int errorCode)
        {
            mw.WriteStartElement("code");
            mw.WriteValue(errorCode.ToString());
            mw.WriteFullEndElement();
			mw.WriteRaw(RsysUtils.QlmLineEnding);
        }

        public virtual void WriteResultCode(int resultCode)
        {
            mw.WriteStartElement("code");
            mw.WriteValue(resultCode.ToString());
            mw.WriteFullEndElement();
            mw.WriteRaw(RsysUtils.QlmLineEnding);
        }

        public virtual void WriteResult(string msg)
        {
            // Both null and empty text are skipped here, whereas WriteResultEx skips only null and
            // writes an empty element for "".
            if(string.IsNullOrEmpty(msg))
            {
                return;
            }

            mw.WriteStartElement("result");
            mw.WriteValue(msg);
            mw.WriteFullEndElement();
			mw.WriteRaw(RsysUtils.QlmLineEnding);
        }

        public virtual void WriteResultEx2(string msg, int resultCode)
        {
            WriteResult(msg);
            WriteResultCode(resultCode);
        }

        public virtual void WriteAttributeResult(string tag, string attName, string attValue)
        {
            // WriteStartElement always returns true, so the element is always written.
            if (WriteStartElement(tag))
            {
                mw.WriteAttributeString(attName, attValue);
                mw.WriteFullEndElement();
                mw.WriteRaw(RsysUtils.QlmLineEnding);
            }
        }

        /// <summary>
        /// Valid only straight after a start element, before any content is written into it.
        /// </summary>
        public virtual void WriteAttribute(string attName, string attValue)
        {
            mw.WriteAttributeString(attName, attValue);
        }

        public virtual void WriteResultEx(string tag, string msg)
        {
            if(msg == null)
            {
                return;
            }

            mw.WriteStartElement(tag);
            mw.WriteValue(msg);
            mw.WriteFullEndElement();
			mw.WriteRaw(RsysUtils.QlmLineEnding);
        }

        public virtual void WriteUniqueResultEx(string tag, string msg)
        {
            if (msg == null)
            {
                return;
            }

            if(WriteUniqueStartElement(tag))
            {
                mw.WriteValue(msg);
                mw.WriteFullEndElement();
                mw.WriteRaw(RsysUtils.QlmLineEnding);
            }
        }

        public virtual void WriteWarning(string msg)
        {
            if(msg == null)
            {
                return;
            }
            mw.WriteStartElement("warning");
            mw.WriteValue(msg);
            mw.WriteFullEndElement();
			mw.WriteRaw(RsysUtils.QlmLineEnding);
        }

        public virtual void WriteError(Exception ex, string msg)
        {
            // A null message writes nothing, and HasErrors stays unchanged.
            if (msg == null)
            {
                return;
            }
            mw.WriteStartElement("error");
            mw.WriteValue(string.Format("{0}: ({1})", msg, ex.Message));
            mw.WriteFullEndElement();
			mw.WriteRaw(RsysUtils.QlmLineEnding);
			HasErrorsX = true;
        }

        /// <summary>
        /// Unlike WriteError(msg, code), the code element here follows the closed error element as
        /// its sibling.
        /// </summary>
        public virtual void WriteError(Exception ex, string msg, int errorCode)
        {
            WriteError(ex, msg);
            WriteErrorCode(errorCode);
        }

        public virtual void WriteRaw(string msg)
        {
            if(msg == null)
            {
                return;
            }

            mw.WriteRaw(msg);
        }

        public virtual string GetResult()
        {
            mw.Flush();

            // Decodes the whole buffer, so a byte-order mark, if written, stays at the front as
            // U+FEFF. Trailing NUL characters are trimmed.
            return UTF8Encoding.UTF8.GetString(b.ToArray(), 0, (int)b.Length).TrimEnd('\0');
        }

        public virtual string GetResult_ISO()
        {
            mw.Flush();
            // Reads every byte as one Latin-1 character, so a multi-byte UTF-8 character such as é
            // (C3 A9) comes out as "Ã©". NULs are not trimmed.
            return System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(b.ToArray(), 0, (int)b.Length);
        }

        public virtual string GetResult(bool includeBOM, bool escapeResult)
        {
            byte[] buf;
            string s = string.Empty;

            mw.Flush();
            buf = b.ToArray();

            if (includeBOM)
            {
                s = UTF8Encoding.UTF8.GetString(buf, 0, (int)b.Length);
            }
            else
            {
                // Skips the UTF-8 byte-order mark EF BB BF. A buffer starting EF BB BF 3C is
                // decoded from offset 3, giving "<…".
                if (buf.Length >= 3 && buf[0] == 0xef && buf[1] == 0xbb && buf[2] == 0xbf)
                {
                    s = UTF8Encoding.UTF8.GetString(buf, 3, buf.Length - 3);
                }
                else
                {
                    s = UTF8Encoding.UTF8.GetString(buf, 0, (int)b.Length);
                }
            }

            if (escapeResult)
            {
                // Removes only the QlmLineEnding sequences added after closed elements. Other
                // whitespace stays.
                s = s.Replace(RsysUtils.QlmLineEnding, "");
            }

            s = s.TrimEnd('\0');
            return s;
        }

		/// <summary>
		/// Flushes the writer as a side effect, like GetResult.
		/// </summary>
		public override string ToString()
		{
			return GetResult();
		}

		public void MergeResults(IsResult result)
		{
			try
			{
				// Takes the other reply without its byte-order mark so that it parses as XML.
				string str = result.GetResult(false, false);
				MergeResults(str);
			}
			catch
			{
			}
		}

		public void MergeResults(string sresult)
		{
			try
			{
				// Only the direct children of the root are copied, and the root itself is dropped.
				// If parsing fails, nothing is merged and no error is reported.
				XElement sr = XDocument.Parse(sresult).Root;
				foreach (XElement e in sr.Elements())
				{
					// Raw copies do not pass through uniqueElements, and merged error elements do
					// not set HasErrors.
					WriteRaw(e.ToString());
				}
			}
			catch
			{
			}
		}
        #endregion
	}

}
