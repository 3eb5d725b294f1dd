namespace HtmlAgilityPack
{
    /// <summary>
    /// Computes a 32-bit cyclic redundancy checksum.
    /// </summary>
    /// <exclude />
    [System.Obsolete("This type should not be used; it is intended for internal use in HTML Agility Pack.")]
    [System.CLSCompliant(false)]
    public class Crc32
    {
        /// <summary>
        /// Starts at 0, the default for a uint field, until RunningCrc is set.
        /// </summary>
        private uint runningCrcValue;

        private static uint[] crcTable;

        /// <summary>
        /// Present CRC code value
        /// </summary>
        internal uint RunningCrc
        {
            get
            {
                return runningCrcValue;
            }
            set
            {
                runningCrcValue = value;
            }
        }

        /// <summary>
        /// Adds an integer value, taken as a 16-bit word, to the running CRC.
        /// </summary>
        internal uint UpdateWithInt(int value)
        {
            // In the default unchecked context, the cast keeps only the low 16 bits. For example,
            // 70000 becomes 4464 and -1 becomes 65535.
            return atg.aqmv(this, (ushort)value);
        }

        /// <summary>
        /// Adds a byte to a CRC value using the lookup table.
        /// </summary>
        private static uint UpdateCrc(byte value, uint crc)
        {
            // The index is the low byte of crc XOR the input byte, which the mask keeps within 0
            // to 255. Shifting right by 8 drops the byte just consumed. crcTable must hold 256
            // entries first, or this throws.
            return crcTable[((int)crc ^ value) & 255] ^ crc >> 8;
        }
    }

    /// <summary>
    /// Exception that carries the text encoding to use.
    /// </summary>
    internal class TextEncodingException : System.Exception
    {
        private System.Text.Encoding sourceEncodingValue;

        /// <summary>
        /// No message is passed to the base class, so Message is the default exception text. The
        /// encoding is stored as given, null included.
        /// </summary>
        internal TextEncodingException(System.Text.Encoding encoding)
        {
            sourceEncodingValue = encoding;
        }

        /// <summary>
        /// The encoding to use.
        /// </summary>
        internal System.Text.Encoding SourceEncoding
        {
            get
            {
                return sourceEncodingValue;
            }
        }
    }
}
