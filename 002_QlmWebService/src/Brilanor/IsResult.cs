/*
 * Builds an XML response text in memory: each write method appends to one XmlTextWriter that
 * writes into a MemoryStream. Callers open elements, add text or attributes and close them in
 * document order, then read the accumulated UTF-8 text through GetResult. The error writers also
 * set the HasErrors flag. The unique writers record tag names so a tag opens once per instance.
 * MergeResults copies another result's root children into this one as raw XML.
 */
namespace Brilanor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using System.IO;
    using System.Text;

    public partial class IsResult
    {
        /// <summary>
        /// Writer and stream used by every method; GetResult flushes the writer before reading the
        /// stream's bytes.
        /// </summary>
        XmlTextWriter tw;
        MemoryStream ms;
        bool hasErrors;
        /// <summary>
        /// Tag names already opened through WriteUniqueStartElement; entries are never removed, so
        /// each tag opens at most once for the life of the instance.
        /// </summary>
        HashSet<string> uniqueElements = new HashSet<string>();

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

        /// <summary>
        /// The UTF-8 encoding emits a byte order mark only when writeBOM is true; the optional XML
        /// declaration is followed by a raw newline so the first element starts on its own line.
        /// </summary>
        void init(bool includeProcessingInstruction, bool noFormatting, bool writeBOM)
        {
            Encoding outputEnc = null;

            this.ms = new MemoryStream();
            outputEnc = new UTF8Encoding(writeBOM);
            this.tw = new XmlTextWriter(this.ms, outputEnc);
            if (includeProcessingInstruction)
            {
                tw.WriteStartDocument();
                tw.WriteRaw("\n");
            }
            if (!noFormatting)
            {
                // Any exception from the formatting change is discarded, so construction goes on
                // with the writer's existing settings.
                try
                {
                    tw.Indentation = 0;
                    tw.Formatting = System.Xml.Formatting.None;
                }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Wraps a writer and stream made elsewhere without running init, so no declaration or
        /// formatting change is applied; GetResult reads ms, so tw must write into that same
        /// stream.
        /// </summary>
        public IsResult(XmlTextWriter tw, MemoryStream ms)
        {
            this.ms = ms;
            this.tw = tw;
        }

        public bool HasErrors
        {
            set { hasErrors = value; }
            get { return hasErrors; }
        }
        public virtual bool WriteStartElement(string tag)
        {
            tw.WriteStartElement(tag);
            return true;
        }

        /// <summary>
        /// Returns false and writes nothing when the tag was opened before, so callers should write
        /// content and close only on true; opening "key" twice yields one start tag.
        /// </summary>
        public virtual bool WriteUniqueStartElement(string tag)
        {
            if (!uniqueElements.Contains(tag))
            {
                tw.WriteStartElement(tag);
                uniqueElements.Add(tag);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Writes an explicit end tag even for an empty element, then a newline; exceptions, such
        /// as no element being open, are discarded.
        /// </summary>
        public virtual void WriteFullEndElement()
        {
            try
            {
                tw.WriteFullEndElement();
                tw.WriteRaw("\n");
            }
            catch { }
        }

        public virtual void WriteString(string str)
        {
            if (str == null)
                str = String.Empty;

            tw.WriteString(str);
        }

        public virtual void WriteError(string msg)
        {
            tw.WriteStartElement("error");
            tw.WriteString(msg);
            tw.WriteFullEndElement();
            tw.WriteRaw("\n");
            hasErrors = true;
        }

        /// <summary>
        /// Writes an error element followed by a separate errorCode sibling: message "bad key" with
        /// code 3 gives &lt;error&gt;bad key&lt;/error&gt; then
        /// &lt;errorCode&gt;3&lt;/errorCode&gt;.
        /// </summary>
        public virtual void WriteError(string msg, int errorCode)
        {
            tw.WriteStartElement("error");
            tw.WriteString(msg);
            tw.WriteFullEndElement();
            tw.WriteRaw("\n");
            hasErrors = true;
            WriteErrorCode(errorCode);
        }

        public virtual void WriteErrorCode(int errorCode)
        {
            tw.WriteStartElement("errorCode"); // the element every reader reads (ParseResults, LoadLicenseXml)
            tw.WriteString(Convert.ToString(errorCode));
            tw.WriteFullEndElement();
            tw.WriteRaw("\n");
        }

        public virtual void WriteResultCode(int resultCode)
        {
            tw.WriteStartElement("result_code");
            tw.WriteString(Convert.ToString(resultCode));
            tw.WriteFullEndElement();
            tw.WriteRaw("\n");
        }

        /// <summary>
        /// Null or empty messages write nothing, unlike WriteResultEx, which still writes an
        /// element for an empty string.
        /// </summary>
        public virtual void WriteResult(string msg)
        {
            if (msg == null || msg.Length == 0)
                return;
            tw.WriteStartElement("result");
            tw.WriteString(msg);
            tw.WriteFullEndElement();
            tw.WriteRaw("\n");
        }
        /// <summary>
        /// The result code element is written even when WriteResult skipped an empty message.
        /// </summary>
        public virtual void WriteResultEx2(string msg, int resultCode)
        {
            WriteResult(msg);
            WriteResultCode(resultCode);
        }

        /// <summary>
        /// WriteStartElement here always returns true, but an override that returns false skips the
        /// attribute and the end tag.
        /// </summary>
        public virtual void WriteAttributeResult(string tag, string attName, string attValue)
        {
            if (!WriteStartElement(tag)) return;
            tw.WriteAttributeString(attName, attValue);
            tw.WriteFullEndElement();
            tw.WriteRaw("\n");
        }

        /// <summary>
        /// Only valid directly after a start element, before any content is written into it.
        /// </summary>
        public virtual void WriteAttribute(string attName, string attValue)
        {
            tw.WriteAttributeString(attName, attValue);
        }

        public virtual void WriteResultEx(string tag, string msg)
        {
            if (msg == null)
                return;
            tw.WriteStartElement(tag);
            tw.WriteString(msg);
            tw.WriteFullEndElement();
            tw.WriteRaw("\n");
        }
        public virtual void WriteUniqueResultEx(string tag, string msg)
        {
            if (msg == null)
                return;
            if (WriteUniqueStartElement(tag))
            {
                tw.WriteString(msg);
                tw.WriteFullEndElement();
                tw.WriteRaw("\n");
            }
        }

        public virtual void WriteWarning(string msg)
        {
            if (msg == null)
                return;
            tw.WriteStartElement("warning");
            tw.WriteString(msg);
            tw.WriteFullEndElement();
            tw.WriteRaw("\n");
        }

        /// <summary>
        /// Message and exception text are joined into one string; WriteString escapes it, so
        /// "&lt;p&gt;" appears as escaped text rather than markup. A null message writes nothing
        /// and leaves HasErrors unchanged.
        /// </summary>
        public virtual void WriteError(Exception ex, string msg)
        {
            if (msg == null)
                return;
            tw.WriteStartElement("error");
            tw.WriteString(msg + "<p>E=" + ex);
            tw.WriteFullEndElement();
            tw.WriteRaw("\n");
            hasErrors = true;
        }
        public virtual void WriteError(Exception ex, string msg, int errorCode)
        {
            WriteError(ex, msg);
            WriteErrorCode(errorCode);
        }

        /// <summary>
        /// Text goes out unescaped, so the caller must pass well-formed XML for the result to
        /// parse.
        /// </summary>
        public virtual void WriteRaw(string msg)
        {
            if (msg == null)
                return;
            tw.WriteRaw(msg);
        }

        /// <summary>
        /// GetBuffer returns the stream's whole backing array, so only the first Length bytes are
        /// decoded, and NUL characters are then trimmed from both ends.
        /// </summary>
        public virtual string GetResult()
        {

            tw.Flush();
            return System.Text.Encoding.UTF8.GetString(ms.GetBuffer(), 0, (int)ms.Length).Trim('\0');
        }

        public virtual string GetResult_ISO()
        {

            tw.Flush();
            return System.Text.Encoding.GetEncoding("utf-8").GetString(ms.GetBuffer(), 0, (int)ms.Length);
        }

        /// <summary>
        /// With includeBOM false, a leading UTF-8 byte order mark (bytes EF BB BF) is skipped by
        /// decoding from offset 3.
        /// </summary>
        public virtual string GetResult(bool includeBOM, bool escapeResult)
        {
            String s;
            tw.Flush();
            byte[] bytes = ms.GetBuffer();
            if (includeBOM)
            {
                s = System.Text.Encoding.UTF8.GetString(bytes, 0, (int)ms.Length);
            }
            else
            {
                if (bytes.Length >= 3 && bytes[0] == 239 && bytes[1] == 187 && bytes[2] == 191)
                {
                    // if originally encoded with BOM, offset by 3 bytes to remove encoding information
                    s = System.Text.Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
                }
                else
                {
                    s = System.Text.Encoding.UTF8.GetString(bytes, 0, (int)ms.Length);
                }
            }
            if (escapeResult)
            {
                // When escapeResult is set, every "&amp;" sequence is removed from the text rather
                // than turned back into "&".
                s = s.Replace("&amp;", "");
            }
            // Removes NUL characters decoded from zero bytes in the buffer.
            s = s.Trim('\0');
            return s;
        }

        public override string ToString()
        {
            return GetResult();
        }

        /// <summary>
        /// Reads the other result without byte order mark or escaping and passes the text to the
        /// string overload; any exception is discarded, leaving this result unchanged.
        /// </summary>
        public void MergeResults(IsResult result)
        {

            try
            {
                String sresult = result.GetResult(false, false);
                this.MergeResults(sresult);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Appends each direct child of the parsed root as raw XML and drops the root:
        /// &lt;r&gt;&lt;a/&gt;&lt;b&gt;1&lt;/b&gt;&lt;/r&gt; appends &lt;a /&gt; and
        /// &lt;b&gt;1&lt;/b&gt;. If parsing fails nothing is written; elements appended before a
        /// later failure stay.
        /// </summary>
        public void MergeResults(string sresult)
        {

            try
            {
                using (IEnumerator<XElement> ieresult = XDocument.Parse(sresult).Root.Elements().GetEnumerator())
                {
                    while (ieresult.MoveNext())
                    {
                        XElement var = ieresult.Current;
                        WriteRaw(var.ToString());
                    }
                }
            }
            catch
            {
            }
        }
    }
}
