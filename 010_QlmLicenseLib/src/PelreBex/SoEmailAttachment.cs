/*
 * Carries one email attachment as a plain data holder: a name, a content type and raw content
 * bytes behind get/set properties that check nothing.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using DevExpress.Data;
using DevExpress.Utils;

namespace PelreBex
{
    public class SoEmailAttachment
    {
        private string name;
        private string contentType;
        private byte[] contentBytes;
        /// <summary>
        /// Public field kept apart from ContentBytes; nothing here fills either one from the other,
        /// so callers must keep them consistent.
        /// </summary>
        public string FilePath;

        public string Name
        {
            get => name;
            set => name = value;
        }

        public string ContentType
        {
            get => contentType;
            set => contentType = value;
        }

        public byte[] ContentBytes
        {
            get => contentBytes;
            set => contentBytes = value;
        }
    }
}
