using System.IO;
using System.Text;

// ReSharper disable once CheckNamespace
namespace IsUtils {
	/// <summary>
	/// StringWriterUtf8 is used as a replacement for StringWriter in that it will write UTF-8 encoded instead of UTF-16.
	/// </summary>
    public class StringWriterUtf8 : StringWriter{
        /// <summary>
        /// Constructor for StringWriterUtf8
        /// </summary>
        /// <param name="sb">StringBuilder used as buffer</param>
        public StringWriterUtf8(StringBuilder sb) : base(sb) {}
		
        /// <summary>
        /// Override for the encoding property to return UTF8 Encoding
        /// </summary>
        public override Encoding Encoding => Encoding.UTF8;
    }
}
