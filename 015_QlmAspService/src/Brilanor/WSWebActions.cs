/*
 * Builds XML replies in memory and defines a plain record for a web hook action and its related
 * actions. IsResult wraps an XmlTextWriter over a MemoryStream: callers open elements and call the
 * Write methods in document order, then call a GetResult variant to flush and decode the stream's
 * bytes into a string. No root element is written automatically, so callers open and close it
 * themselves. The WriteError overloads set a flag that HasErrors exposes. MergeResults copies
 * another result's top-level children into this one as raw text.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using System.IO;

namespace Brilanor
{
    /// <summary>
    /// Holds data only and has no behaviour; sendMail and actionCompleted start false.
    /// </summary>
    public class WebHookAction
    {
        public string name;
        public NameValueCollection Parameters;
        public string urlArgs;
        public bool sendMail = false;
        public string emailTemplate;
        public string keys;
        public string message;
        public string email;
        public string company;
        /// <summary>
        /// Starts as an empty list, so related actions can be added without a null check.
        /// </summary>
        public List<WebHookAction> relatedActions = new List<WebHookAction>();
        public bool actionCompleted = false;
        public WebHookAction() { }
    }
    
    public class IsResult
    {
        XmlTextWriter _writer;
        MemoryStream _stream;
        bool _hasError;
        /// <summary>
        /// Records every tag opened through WriteUniqueStartElement; it is never cleared, so a tag
        /// counts as used for this instance's whole life at any nesting depth.
        /// </summary>
        HashSet<string> _uniqueItem = new HashSet<string>();

        /// <summary>
        /// Writes the XML declaration, keeps the writer's default formatting and uses an encoding
        /// with no byte-order mark.
        /// </summary>
        public IsResult()
        {
            initWriter(true, false, false);
        }

        public IsResult(bool includeProcessingInstruction)
        {
            initWriter(includeProcessingInstruction, false, false);
        }

        public IsResult(bool includeProcessingInstruction, bool noFormatting)
        {
            initWriter(includeProcessingInstruction, noFormatting, false);
        }

        public IsResult(bool includeProcessingInstruction, bool noFormatting, bool writeBOM)
        {
            initWriter(includeProcessingInstruction, noFormatting, writeBOM);
        }

        /// <summary>
        /// Skips initWriter, so no declaration or formatting change is applied; the GetResult
        /// methods read ms, so tw must write into that same stream.
        /// </summary>
        public IsResult(XmlTextWriter tw, MemoryStream ms)
        {
            this._stream = ms;
            this._writer = tw;
        }

        /// <summary>
        /// The includebom flag decides whether the UTF-8 encoding carries a byte-order mark;
        /// GetResult(bool, bool) can strip one later.
        /// </summary>
        private void initWriter(bool doHeader, bool noFormatting, bool includebom)
        {
            System.Text.Encoding encoding;
            _stream = new System.IO.MemoryStream();
            encoding = new UTF8Encoding(includebom);
            _writer = new System.Xml.XmlTextWriter(_stream, encoding);
            if (doHeader)
            {
                _writer.WriteStartDocument();
                // The raw newline puts the first element on its own line after the declaration.
                _writer.WriteRaw("\n");
            }
            if (noFormatting)
            {
                // Any failure while setting these is ignored and the writer keeps its current
                // settings.
                try
                {
                    _writer.Indentation = 0;
                    _writer.Formatting = System.Xml.Formatting.None;
                }
                catch (Exception)
                {
                }
            }
        }

        public bool HasErrors
        {
            get { return _hasError; }
            set { _hasError = value; }
        }

        public virtual bool WriteStartElement(string tag)
        {
            _writer.WriteStartElement(tag);
            return true;
        }

        /// <summary>
        /// Example: the first call with "Customer" opens the element and returns true; a later call
        /// returns false and writes nothing, so the caller must then skip the matching end element.
        /// </summary>
        public virtual bool WriteUniqueStartElement(string tag)
        {
            // used to determine if this common object has already been processed
            if (!_uniqueItem.Contains(tag))
            {
                _writer.WriteStartElement(tag);
                _uniqueItem.Add(tag);
                return true;
            }
            return false;
        }

        public virtual void WriteFullEndElement()
        {
            // An exception, such as one raised when no element is open, is ignored and the newline
            // is skipped as well.
            try
            {
                _writer.WriteFullEndElement();
                _writer.WriteRaw("\n");
            }
            catch { }
        }

        public virtual void WriteString(string str)
        {
            if (str == null)
            {
                str = string.Empty;
            }
            _writer.WriteString(str);
        }

        public virtual void WriteError(string msg)
        {
            _writer.WriteStartElement("Error");
            _writer.WriteString(msg);
            _writer.WriteFullEndElement();
            _writer.WriteRaw("\n");
            _hasError = true;
        }

        public virtual void WriteError(string msg, int errorCode)
        {
            _writer.WriteStartElement("Error");
            _writer.WriteString(msg);
            _writer.WriteFullEndElement();
            _writer.WriteRaw("\n");
            _hasError = true;
            // ErrorCode is written after the closed Error element, as its sibling.
            WriteErrorCode(errorCode);
        }

        public virtual void WriteErrorCode(int errorCode)
        {
            _writer.WriteStartElement("ErrorCode");
            _writer.WriteString(errorCode.ToString());
            _writer.WriteFullEndElement();
            _writer.WriteRaw("\n");
        }

        public virtual void WriteResultCode(int resultCode)
        {
            _writer.WriteStartElement("ResultCode");
            _writer.WriteString(resultCode.ToString());
            _writer.WriteFullEndElement();
            _writer.WriteRaw("\n");
        }

        public virtual void WriteResult(string msg)
        {
            // Null or empty text writes nothing, whereas WriteResultEx still writes an element for
            // an empty string.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            _writer.WriteStartElement("Result");
            _writer.WriteString(msg);
            _writer.WriteFullEndElement();
            _writer.WriteRaw("\n");
        }

        public virtual void WriteResultEx2(string msg, int resultCode)
        {
            // ResultCode is written even when an empty msg causes the Result element to be
            // skipped.
            WriteResult(msg);
            WriteResultCode(resultCode);
        }

        public virtual void WriteAttributeResult(string tag, string attName, string attValue)
        {
            // The base WriteStartElement always returns true, so this branch runs unless an
            // override returns false.
            if (WriteStartElement(tag))
            {
                _writer.WriteAttributeString(attName, attValue);
                _writer.WriteFullEndElement();
                _writer.WriteRaw("\n");
            }
        }

        public virtual void WriteAttribute(string attName, string attValue)
        {
            _writer.WriteAttributeString(attName, attValue);
        }

        public virtual void WriteResultEx(string tag, string msg)
        {
            if (msg == null)
            {
                return;
            }
            _writer.WriteStartElement(tag);
            _writer.WriteString(msg);
            _writer.WriteFullEndElement();
            _writer.WriteRaw("\n");
        }

        public virtual void WriteUniqueResultEx(string tag, string msg)
        {
            if (msg == null)
            {
                return;
            }
            // Shares the set of used tags with WriteUniqueStartElement, so a tag used by either
            // method is skipped by both.
            if (WriteUniqueStartElement(tag))
            {
                _writer.WriteString(msg);
                _writer.WriteFullEndElement();
                _writer.WriteRaw("\n");
            }
        }

        public virtual void WriteWarning(string msg)
        {
            if (msg == null)
            {
                return;
            }
            _writer.WriteStartElement("Warning");
            _writer.WriteString(msg);
            _writer.WriteFullEndElement();
            _writer.WriteRaw("\n");
        }

        public virtual void WriteError(Exception ex, string msg)
        {
            if (msg == null)
            {
                return;
            }
            _writer.WriteStartElement("Error");
            // Example: msg "Load failed" with ex.Message "timeout" gives
            // "QlmAspService.WriteError: Load failed [timeout]".
            _writer.WriteString(string.Format("QlmAspService.WriteError: {0} [{1}]", msg, ex.Message));
            _writer.WriteFullEndElement();
            _writer.WriteRaw("\n");
            _hasError = true;
        }

        public virtual void WriteError(Exception ex, string msg, int errorCode)
        {
            // With a null msg the Error element and the flag are skipped, but ErrorCode is still
            // written.
            WriteError(ex, msg);
            WriteErrorCode(errorCode);
        }

        public virtual void WriteRaw(string msg)
        {
            if (msg == null)
            {
                return;
            }
            _writer.WriteRaw(msg);
        }

        public virtual string GetResult()
        {
            _writer.Flush();
            // GetBuffer can be larger than the data, so Length limits decoding to the bytes
            // written; a byte-order mark, if present, is kept as a leading U+FEFF character.
            string text = Encoding.UTF8.GetString(_stream.GetBuffer(), 0, (int)_stream.Length);
            return text.Trim('\0');
        }

        public virtual string GetResult_ISO()
        {
            _writer.Flush();
            // Decodes each byte as one character, so a multi-byte UTF-8 character shows up as
            // several characters; no null trimming is done here.
            string text = Encoding.GetEncoding("iso8859-1").GetString(_stream.GetBuffer(), 0, (int)_stream.Length);
            return text;
        }

        public virtual string GetResult(bool includeBOM, bool escapeResult)
        {
            byte[] array;
            string text = string.Empty;
            _writer.Flush();
            array = _stream.GetBuffer();
            if (includeBOM)
            {
                text = Encoding.UTF8.GetString(array, 0, (int)_stream.Length);
            }
            else if (array.Length >= 3 && array[0] == 239 && array[1] == 187 && array[2] == 191)
            {
                text = Encoding.UTF8.GetString(array, 3, array.Length - 3);
            }
            else
            {
                text = Encoding.UTF8.GetString(array, 0, (int)_stream.Length);
            }
            if (escapeResult)
            {
                // Removes every double quote, including those around attribute values, so
                // version="1.0" becomes version=1.0.
                text = text.Replace("\"", "");
            }
            // Drops the null characters left by decoding unused buffer capacity.
            text = text.Trim('\0');
            return text;
        }

        public override string ToString()
        {
            // Flushes the writer as a side effect, like every GetResult call.
            return GetResult();
        }

        public void MergeResults(IsResult result)
        {
            try
            {
                // Reads the other result without a byte-order mark so the text parses; any
                // exception is ignored silently.
                string text = result.GetResult(false, false);
                MergeResults(text);
            }
            catch
            {
            }
        }

        public void MergeResults(string sresult)
        {
            try
            {
                // Only the root's direct children are copied and the root itself is dropped; for
                // example, "<Root><A>1</A><B/></Root>" appends "<A>1</A><B />". Text without a
                // single root element fails to parse, and nothing is merged.
                foreach (XElement xElement in XDocument.Parse(sresult).Root.Elements())
                {
                    WriteRaw(xElement.ToString());
                }
            }
            catch
            {
            }
        }

    }
}
