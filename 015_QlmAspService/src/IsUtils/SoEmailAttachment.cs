/*
 * Holds one email attachment's file path, name, content type and raw bytes, with no checks on any
 * value and no link between the path and the bytes.
 */
using System.Net.Mail;

namespace IsUtils
{
    public class SoEmailAttachment
    {
        private string name;
        private string contentType;
        private byte[] contentBytes;

        public string FilePath;

        public string Name
        {
            get { return this.name; }

            set { this.name = value; }
        }

        public string ContentType
        {
            get { return this.contentType; }

            set { this.contentType = value; }
        }

        /// <summary>
        /// The getter hands back the stored array itself, so any change a caller makes to its
        /// elements also changes this attachment's content.
        /// </summary>
        public byte[] ContentBytes
        {
            get { return this.contentBytes; }

            set { this.contentBytes = value; }
        }
    }
}
