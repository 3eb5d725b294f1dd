/*
 * Holds one email attachment's name, content type, bytes and file path as plain settable values,
 * with no validation or loading between them.
 */
using System.Data.OleDb;
namespace IsUtils
{
    public class SoEmailAttachment
    {
        public string Name
        {
            get { return sSingularName; }
            set { sSingularName = value; }
        }
        public string ContentType
        {
            get { return sConentType; }
            set { sConentType = value; }
        }
        public byte[] ContentBytes
        {
            get { return sContentBytes; }
            set { sContentBytes = value; }
        }
        /// <summary>
        /// Public field, separate from ContentBytes; nothing here reads the file at this path.
        /// </summary>
        public string FilePath;
        string sSingularName;
        string sConentType;
        byte[] sContentBytes;
    }
}
