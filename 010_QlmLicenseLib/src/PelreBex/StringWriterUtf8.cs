/*
 * StringWriter over the caller's StringBuilder that reports UTF-8 as its encoding, so writers
 * using it declare UTF-8 instead of UTF-16.
 */
namespace PelreBex
{
    using System.IO;
    using System.Text;

    /// <summary>
    /// Implement UTF-8 StringWriter
    /// </summary>
    public class StringWriterUtf8 : StringWriter
    {
        public StringWriterUtf8(StringBuilder sb) : base(sb)
        {
        }

        public override Encoding Encoding

        {
            get
            {
                return Encoding.UTF8;
            }
        }
    }
}
