/*
 * Holds one email attachment's name, content type and raw bytes through plain properties that
 * store values unchecked, so null is accepted and the byte array is kept by reference.
 */
namespace PelreBex
{
    public class SoEmailAttachment
    {
        private string _name;
        private string _contentType;
        private byte[] _contentBytes;

        /// <summary>
        /// Public field set apart from the properties; nothing here ties this path to Name or
        /// ContentBytes.
        /// </summary>
        public string FilePath;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ContentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }

        public byte[] ContentBytes
        {
            get { return _contentBytes; }
            set { _contentBytes = value; }
        }
    }
}
