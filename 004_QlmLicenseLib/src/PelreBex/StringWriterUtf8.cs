/*
 * Writes text into a caller's StringBuilder while reporting UTF-8 as its encoding, so XML writers
 * using it declare utf-8.
 */
using System.Text;
using System.IO;

namespace PelreBex
{
    public class StringWriterUtf8 : StringWriter
    {
        public StringWriterUtf8(StringBuilder sb) : base(sb)
        { }

        public override Encoding Encoding
        {

            get { return Encoding.UTF8; }
        }
    }
}
