/*
 * Builds an XML response in memory by writing through an XmlTextWriter into a MemoryStream, then
 * decoding those bytes back into a string. The constructors create the stream and writer, or take
 * an existing pair. The write methods emit elements such as Error, ErrorCode, Result, ResultCode
 * and Warning, and many of them add a raw "<do-not-remove />" marker. The Error writers set the
 * HasErrors flag whenever they actually write. GetResult flushes the writer and decodes the
 * stream, and MergeResults copies another result's top-level elements into this one as raw text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace Brilanor
{
    public class IsResult
    {
        public IsResult()
        {
            _tags = new HashSet<string>();
            this.WriteHeader(includeProcessingInstruction: true, noFormatting: false, writeBOM: false);
        }
        public IsResult(bool includeProcessingInstruction)
        {
            _tags = new HashSet<string>();
            this.WriteHeader(includeProcessingInstruction, noFormatting: false, writeBOM: false);
        }
        public IsResult(bool includeProcessingInstruction, bool noFormatting)
        {
            _tags = new HashSet<string>();
            this.WriteHeader(includeProcessingInstruction, noFormatting, writeBOM: false);
        }
        /// <summary>
        /// Holds the tags already opened through WriteUniqueStartElement; the four-argument
        /// constructor depends on this initializer because it does not assign the set itself.
        /// </summary>
        private HashSet<string> _tags = new HashSet<string>();
        public IsResult(bool includeProcessingInstruction, bool noFormatting, bool writeBOM)
        {
            this.WriteHeader(includeProcessingInstruction, noFormatting, writeBOM);
        }
		/// <summary>
		/// Reuses the caller's writer and stream as given, so output goes wherever that writer is
		/// already pointed and no header is written.
		/// </summary>
		public IsResult(System.Xml.XmlTextWriter tw, System.IO.MemoryStream ms)
		{
			this.ms = ms;
			this.tw = tw;
		}
        private void WriteHeader(bool includeProcessingInstruction, bool noFormatting, bool writeBOM)
        {
            Encoding enc;
            this.ms = new System.IO.MemoryStream();
            // writeBOM only decides whether the UTF-8 encoding handed to the writer carries a
            // byte-order-mark preamble.
            enc = new System.Text.UTF8Encoding(writeBOM);
            this.tw = new System.Xml.XmlTextWriter(this.ms, enc);
            if (includeProcessingInstruction)
            {
                this.tw.WriteStartDocument();
                this.tw.WriteRaw("<?Security do-not-remove?>");
            }
            // When noFormatting is false, output is forced to Formatting.None with zero
            // indentation, and any exception from those setters is ignored.
            if (!noFormatting)
            {
                try
                {
                    this.tw.Indentation = 0;
                    this.tw.Formatting = System.Xml.Formatting.None;
                }
                catch (Exception) {}
            }
        }
    public bool HasErrors
		{
			get{ return _error; }
			set{ _error = value;}
		}
		public virtual bool WriteStartElement(string tag)
		{
			this.tw.WriteStartElement(tag);
			return true;
		}
		public virtual bool WriteUniqueStartElement(string tag)
		{
			// A repeated tag writes nothing and returns false, and tags are never removed from the
			// set, so each tag can be opened this way only once per instance.
			if (this._tags.Contains(tag) == true) return false;
			this.tw.WriteStartElement(tag);
			this._tags.Add(tag);
			return true;
		}
		public virtual void WriteFullEndElement()
		{
			try
			{
				// Always writes an explicit closing tag, even for an empty element, then a
				// newline; an exception, such as having no open element, is silently swallowed.
				this.tw.WriteFullEndElement();
				this.tw.WriteRaw("\n");
			}
			catch
			{ }
		}
        public virtual void WriteString(string str)
        {
            // Treats null as empty, so the writer's current element still receives text content.
            if (str == null) str = string.Empty;
            this.tw.WriteString(str);
        }
        public virtual void WriteError(string msg)
		{
			this.tw.WriteStartElement("Error");
            this.tw.WriteValue(msg);
            this._error = true;
            this.tw.WriteRaw("<do-not-remove />");
            this.tw.WriteFullEndElement();
		}
	public virtual void WriteError(string msg, int errorCode)
		{
			this.tw.WriteStartElement("Error");
			WriteErrorCode(errorCode);
            this._error = true;
            this.tw.WriteValue(msg);
			this.tw.WriteRaw("<do-not-remove />");
			this.tw.WriteFullEndElement();
		}
		public virtual void WriteErrorCode(int errorCode)
		{
			this.tw.WriteStartElement("ErrorCode");
            this.tw.WriteValue(errorCode.ToString());
            this.tw.WriteRaw("<do-not-remove />");
            this.tw.WriteFullEndElement();
        }
        public virtual void WriteResultCode(int resultCode)
		{
			this.tw.WriteStartElement("ResultCode");
            this.tw.WriteValue(resultCode.ToString());
            this.tw.WriteRaw("<do-not-remove />");
            this.tw.WriteFullEndElement();
		}
        public virtual void WriteResult(string msg)
        {
            // Skips null or empty text entirely; WriteResultEx2 still writes the ResultCode
            // afterwards.
            if (string.IsNullOrEmpty(msg)) return;
            this.tw.WriteStartElement("Result");
            this.tw.WriteValue(msg);
            this.tw.WriteRaw("<do-not-remove />");
            this.tw.WriteFullEndElement();
        }
        public virtual void WriteResultEx2(string msg, int resultCode)
        {
            WriteResult(msg);
            WriteResultCode(resultCode);
        }
        public virtual void WriteAttributeResult(string tag, string attName, string attValue)
		{
			// The base WriteStartElement always returns true, so this early return only matters
			// when an override returns false.
			if (this.WriteStartElement(tag) == false) return;
            this.tw.WriteAttributeString(attName, attValue);
            this.tw.WriteFullEndElement();
            // The marker is written after the element closes, so it ends up as a sibling rather
            // than inside the element.
            this.tw.WriteRaw("<do-not-remove />");
		}
        public virtual void WriteAttribute(string attName, string attValue)
        {
            this.tw.WriteAttributeString(attName, attValue);
        }
        public virtual void WriteResultEx(string tag, string msg)
        {
            if (msg == null) return;
            this.tw.WriteStartElement(tag);
            this.tw.WriteValue(msg);
            // Unlike the unique variant below, this marker is placed inside the element, before
            // the closing tag.
            this.tw.WriteRaw("<NoTransformOut/>");
            this.tw.WriteFullEndElement();
        }
        public virtual void WriteUniqueResultEx(string tag, string msg)
        {
            if (msg == null) return;
            if (this.WriteUniqueStartElement(tag) == false) return;
            this.tw.WriteValue(msg);
            this.tw.WriteFullEndElement();
            this.tw.WriteRaw("<NoTransformOut/>");
        }
        public virtual void WriteWarning(string msg)
        {
            if (msg == null) return;
            this.tw.WriteStartElement("Warning");
            this.tw.WriteRaw("<do-not-remove />");
            this.tw.WriteValue(msg);
            this.tw.WriteFullEndElement();
        }
        public virtual void WriteError(System.Exception ex, string msg)
        {
            if (msg == null) return;
            this.tw.WriteStartElement("Error");
            this.tw.WriteRaw("<do-not-remove />");
            this._error = true;
            // For example, msg "Save failed" with an exception message "Disk full" produces the
            // text "Save failed (Disk full)".
            this.tw.WriteValue(string.Format("{0} ({1})", msg, ex.Message));
            this.tw.WriteFullEndElement();
        }
		public virtual void WriteError(System.Exception ex, string msg, int errorCode)
		{
			WriteError(ex, msg);
			WriteErrorCode(errorCode);
		}
		public virtual void WriteRaw(string msg)
		{
            if (msg == null) return;
            this.tw.WriteRaw(msg);
        }
		public virtual string GetResult()
		{
            // Flushing first is needed so that buffered writer output reaches the stream before it
            // is read; trailing NUL characters are trimmed from the decoded text.
            this.tw.Flush();
            return System.Text.Encoding.UTF8.GetString(this.ms.ToArray(), 0, (int)this.ms.Length).TrimEnd('\0');
        }
        public virtual string GetResult_ISO()
        {
            this.tw.Flush();
            // Decodes each byte as one Latin-1 character, so multi-byte UTF-8 sequences come out
            // as several characters, and nothing is trimmed here.
            return System.Text.Encoding.GetEncoding("iso-8859-1").GetString(this.ms.ToArray(), 0, (int)this.ms.Length);
        }
        public virtual string GetResult(bool includeBOM, bool escapeResult)
        {
            byte[] bytes;
            string result = string.Empty;
            this.tw.Flush();
            bytes = this.ms.ToArray();
            if (includeBOM)
            {
                result = System.Text.Encoding.UTF8.GetString(bytes, 0, (int)this.ms.Length);
            }
            else
            {
                // 239, 187, 191 are the UTF-8 byte-order mark, so they are skipped when includeBOM
                // is false.
                if (bytes.Length >= 3 && bytes[0] == 239 && bytes[1] == 187 && bytes[2] == 191)
                {
                    result = System.Text.Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
                }
                else
                {
                    result = System.Text.Encoding.UTF8.GetString(bytes, 0, (int)this.ms.Length);
                }
            }
            if (escapeResult)
            {
                // Removes only that exact marker spelling; "<NoTransformOut/>" markers are left in
                // place.
                result = result.Replace("<do-not-remove />", "");
            }
            result = result.TrimEnd('\0');
            return result;
        }
        public override string ToString()
        {
            return this.GetResult();
        }
        public void MergeResults(IsResult result)
		{
			try
			{
				// Reads the other result without a BOM and with its markers kept; any failure,
				// including a parse error, is swallowed, so the merge may add nothing.
				string sresult = result.GetResult(false, false);
				MergeResults(sresult);
			}
			catch
			{
			}
		}

		public void MergeResults(string sresult)
		{
			try
			{
				// Only the direct children of the other document's root are copied; the root's own
				// attributes and any text directly under it are dropped, and the copied elements
				// are written raw without being checked against this writer's state.
				foreach (System.Xml.Linq.XElement xmlElem in XDocument.Parse(sresult).Root.Elements())
				{
					this.WriteRaw(xmlElem.ToString());
				}
			}
			catch
			{ }
		}
		private System.Xml.XmlTextWriter tw;
		private System.IO.MemoryStream ms;
		private bool _error;
    }
}
