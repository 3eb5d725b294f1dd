/*
 * Builds XML reply fragments in memory and defines the record that webhook handlers return.
 * IsResult wraps an XmlTextWriter over a MemoryStream, and its write methods add elements, each
 * followed by a raw space. GetResult flushes the writer and decodes the stream, so text can be
 * read while writing goes on. Error writers set HasErrors, a per-instance tag set lets the unique
 * writers emit a tag at most once, and MergeResults copies the top-level children of another
 * result's root into this one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using Microsoft.AspNetCore.Http;
using System.Xml;

namespace Brilanor
{
    /// <summary>
    /// Data carrier filled by webhook handlers; nvc starts null while relatedActions starts as an
    /// empty list that can be appended to without a check.
    /// </summary>
    public class WebHookAction
    {
        public string name;
        public NameValueCollection nvc = null;
        public string urlArgs;
        public bool sendMail = false;
        public string emailTemplate;
        public string keys;
        public string message;
        public string email;
        public string company;
        public bool actionCompleted = false;
        public List<WebHookAction> relatedActions = new List<WebHookAction>();
    }

    public class IsResult
    {
        XmlTextWriter bom = null;
        MemoryStream memoryStream = null;
        bool hasErrors = false;
        /// <summary>
        /// Tags opened through the unique methods of this instance; nothing removes entries, so a
        /// tag stays blocked for the writer's lifetime.
        /// </summary>
        HashSet<string> uniqueTags = new HashSet<string>();

        public IsResult()
        {
            init(true, false, false);
        }

        public IsResult(bool includeProcessingInstruction)
        {
            init(includeProcessingInstruction, false, false);
        }

        public IsResult(bool includeProcessingInstruction, bool noFormatting)
        {
            init(includeProcessingInstruction, noFormatting, false);
        }

        public IsResult(bool includeProcessingInstruction, bool noFormatting, bool writeBOM)
        {
            init(includeProcessingInstruction, noFormatting, writeBOM);
        }

        public IsResult(XmlTextWriter tw, MemoryStream ms)
        {
            // The caller supplies writer and stream; GetResult decodes ms, so output appears only
            // if tw writes into ms. No declaration or formatting setting is applied here.
            memoryStream = ms;
            bom = tw;
        }

        private void init(bool includeProcessingInstruction, bool noFormatting, bool writeBOM)
        {
            memoryStream = new MemoryStream();
            // The flag passed to UTF8Encoding decides whether a BOM is written; WriteStartDocument
            // then emits the XML declaration, followed by a space.
            System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding(writeBOM);

            bom = new XmlTextWriter(memoryStream, UTF8);
            if (includeProcessingInstruction)
            {
                bom.WriteStartDocument();
                bom.WriteRaw(" ");
            }
            // Formatting changes that the writer rejects are ignored and the default formatting
            // stays.
            if (noFormatting)
            {
                try
                {
                    bom.Indentation = 0;
                    bom.Formatting = Formatting.None;
                }
                catch (Exception) { }
            }
        }

        public bool HasErrors
        {
            get { return hasErrors; }
            set { hasErrors = value; }
        }

        public virtual bool WriteStartElement(string tag)
        {
            bom.WriteStartElement(tag);
            return true;
        }

        /// <summary>
        /// Returns false and writes nothing when the tag was already opened through this method,
        /// which lets WriteUniqueResultEx skip its value and end tag.
        /// </summary>
        public virtual bool WriteUniqueStartElement(string tag)
        {
            if (!uniqueTags.Contains(tag))
            {
                bom.WriteStartElement(tag);
                uniqueTags.Add(tag);
                return true;
            }
            else
                return false;
        }

        public virtual void WriteFullEndElement()
        {
            // Exceptions from closing, such as with no element open, are swallowed.
            try
            {
                bom.WriteFullEndElement();
                bom.WriteRaw(" ");
            }
            catch { }
        }

        public virtual void WriteString(string str)
        {
            // Null is written as empty text.
            if (str == null)
                str = string.Empty;

            bom.WriteString(str);
        }

        public virtual void WriteError(string msg)
        {
            bom.WriteStartElement("error");
            bom.WriteValue(msg);
            bom.WriteFullEndElement();
            bom.WriteRaw(" ");
            hasErrors = true;
        }

        /// <summary>
        /// Sets HasErrors, then adds a sibling errorCode; ("Bad key", 5) gives &lt;error&gt;Bad
        /// key&lt;/error&gt; &lt;errorCode&gt;5&lt;/errorCode&gt; with trailing spaces.
        /// </summary>
        public virtual void WriteError(string msg, int errorCode)
        {
            bom.WriteStartElement("error");
            bom.WriteValue(msg);
            bom.WriteFullEndElement();
            bom.WriteRaw(" ");
            hasErrors = true;
            WriteErrorCode(errorCode);
        }

        public virtual void WriteErrorCode(int errorCode)
        {
            bom.WriteStartElement("errorCode");
            bom.WriteValue(errorCode.ToString());
            bom.WriteFullEndElement();
            bom.WriteRaw(" ");
        }

        public virtual void WriteResultCode(int resultCode)
        {
            bom.WriteStartElement("resultCode");
            bom.WriteValue(resultCode.ToString());
            bom.WriteFullEndElement();
            bom.WriteRaw(" ");
        }

        public virtual void WriteResult(string msg)
        {
            // Null or empty messages write nothing, while WriteResultEx skips only null, so an
            // empty string there yields an empty element.
            if (string.IsNullOrEmpty(msg))
                return;
            bom.WriteStartElement("result");
            bom.WriteValue(msg);
            bom.WriteFullEndElement();
            bom.WriteRaw(" ");
        }

        public virtual void WriteResultEx2(string msg, int resultCode)
        {
            WriteResult(msg);
            WriteResultCode(resultCode);
        }

        public virtual void WriteAttributeResult(string tag, string attName, string attValue)
        {
            // The attribute is written only when WriteStartElement, which subclasses may override,
            // returns true.
            if (WriteStartElement(tag))
            {
                bom.WriteAttributeString(attName, attValue);
                bom.WriteFullEndElement();
                bom.WriteRaw(" ");
            }
        }

        public virtual void WriteAttribute(string attName, string attValue)
        {
            bom.WriteAttributeString(attName, attValue);
        }

        public virtual void WriteResultEx(string tag, string msg)
        {
            if (msg == null)
                return;

            bom.WriteStartElement(tag);
            bom.WriteValue(msg);
            bom.WriteFullEndElement();
            bom.WriteRaw(" ");
        }

        public virtual void WriteUniqueResultEx(string tag, string msg)
        {
            if (msg == null)
                return;

            if (WriteUniqueStartElement(tag))
            {
                bom.WriteValue(msg);
                bom.WriteFullEndElement();
                bom.WriteRaw(" ");
            }
        }

        public virtual void WriteWarning(string msg)
        {
            if (msg == null)
                return;

            bom.WriteStartElement("warning");
            bom.WriteValue(msg);
            bom.WriteFullEndElement();
            bom.WriteRaw(" ");
        }

        public virtual void WriteError(Exception ex, string msg)
        {
            // A null msg writes nothing and leaves HasErrors unchanged; otherwise msg and the
            // exception message are joined by a space, giving e.g. "Load failed timeout".
            if (msg == null)
                return;

            bom.WriteStartElement("error");
            bom.WriteValue(string.Format("{0} {1}", msg, ex.Message));
            bom.WriteFullEndElement();
            bom.WriteRaw(" ");
            hasErrors = true;
        }

        public virtual void WriteError(Exception ex, string msg, int errorCode)
        {
            WriteError(ex, msg);
            WriteErrorCode(errorCode);
        }

        public virtual void WriteRaw(string msg)
        {
            if (msg == null)
                return;

            bom.WriteRaw(msg);
        }

        public virtual string GetResult()
        {
            bom.Flush();
            // Decodes the whole stream, including a BOM if one was written, and drops trailing NUL
            // characters.
            return System.Text.Encoding.UTF8.GetString(memoryStream.ToArray(), 0, (int)memoryStream.Length).TrimEnd('\0');
        }

        public virtual string GetResult_ISO()
        {
            bom.Flush();
            return System.Text.Encoding.GetEncoding("Windows-1252").GetString(memoryStream.ToArray(), 0, (int)memoryStream.Length);
        }

        public virtual string GetResult(bool includeBOM, bool escapeResult)
        {
            string result = string.Empty;
            bom.Flush();

            byte[] ba = memoryStream.ToArray();
            if (includeBOM)
                result = System.Text.Encoding.UTF8.GetString(ba, 0, (int)memoryStream.Length);
            else
            {
                // With includeBOM false, the three UTF-8 BOM bytes are skipped when present.
                // escapeResult removes carriage returns only, and trailing NULs are trimmed either
                // way.
                if (ba.Length >= 3 && ba[0] == 0xef && ba[1] == 0xbb && ba[2] == 0xbf) // BOM (Byte Ordering Mark)
                    result = System.Text.Encoding.UTF8.GetString(ba, 3, ba.Length - 3);
                else
                    result = System.Text.Encoding.UTF8.GetString(ba, 0, (int)memoryStream.Length);
            }

            if (escapeResult)
                result = result.Replace("\r", "");

            result = result.TrimEnd('\0');
            return result;
        }

        public override string ToString()
        {
            return GetResult();
        }

        public void MergeResults(IsResult result)
        {
            try
            {
                // The other result is read without its BOM before being parsed.
                string sresult = result.GetResult(false, false);
                MergeResults(sresult);
            }
            catch { }
        }

        public void MergeResults(string sresult)
        {
            try
            {
                // Parsing needs a single root; its children are copied as raw XML in order, and a
                // parse failure is swallowed, so nothing is added.
                var xml = System.Xml.Linq.XDocument.Parse(sresult);
                foreach (var node in xml.Root.Elements())
                {
                    WriteRaw(node.ToString());
                }
            }
            catch { }
        }
    }
}
