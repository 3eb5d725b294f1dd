/*
 * Writes text into a caller-supplied StringBuilder while reporting UTF-8, not StringWriter's
 * default UTF-16, as its encoding.
 */
using System.IO;
using System.Text;

namespace IsUtils
{
    public class StringWriterUtf8 : StringWriter
    {
        public StringWriterUtf8(StringBuilder sb)
            : base(sb)
        {
        }

        public override Encoding Encoding
        {
            // Only the reported encoding changes; the text itself still accumulates in the
            // StringBuilder unchanged.
            get { return Encoding.UTF8; }
        }
    }
}
