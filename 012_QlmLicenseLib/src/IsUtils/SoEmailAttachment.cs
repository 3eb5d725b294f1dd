/*
 * Holds one email attachment as plain data (name, content type, raw bytes and a file path), with
 * no checks on any value.
 */
namespace IsUtils
{
    public class SoEmailAttachment
    {
        private string msFileName;
        private string msContentType;
        private byte[] mbyContent;
        /// <summary>
        /// A separate public field; setting it does not change Name, nor the reverse.
        /// </summary>
        public string FilePath;
       
        public string Name
        {
            get
            {
                return this.msFileName;
            }
            set
            {
                this.msFileName = value;
            }
        }
        public string ContentType
        {
            get
            {
                return this.msContentType;
            }
            set
            {
                this.msContentType = value;
            }
        }
        /// <summary>
        /// Stores and returns the same array, so a caller's later edits to it show here.
        /// </summary>
        public byte[] ContentBytes
        {
            get
            {
                return this.mbyContent;
            }
            set
            {
                this.mbyContent = value;
            }
        }
    }
}
