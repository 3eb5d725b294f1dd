/*
 * Holds one email attachment's name, content type, optional raw bytes and file path as plain
 * settable values, with no checks.
 */
using System.Net.Mail;


namespace IsUtils
{
    public class SoEmailAttachment
    {
        string _name;
        string _contentType;
        /// <summary>
        /// May stay null; nothing here requires either these bytes or FilePath to be set.
        /// </summary>
        byte[]? _contentBytes;        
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

        public byte[]? ContentBytes
        {
            get { return _contentBytes; }
            set { _contentBytes = value; }
        }
    }
}
