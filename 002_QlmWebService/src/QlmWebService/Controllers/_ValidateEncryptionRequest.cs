/*
 * Carries two independent strings, eCommunicationEncryptionKey and eAdminEncryptionKey, each a
 * plain get/set over its own field.
 */
namespace QlmWebService.Controllers
{
    public class _ValidateEncryptionRequest
    {
        private string eCommunicationEncryptionKeyField;

        /// <summary>
        /// Both strings are held exactly as set; this type neither compares them nor checks their
        /// length.
        /// </summary>
        private string eAdminEncryptionKeyField;

        public string eCommunicationEncryptionKey
        {
            get
            {
                return this.eCommunicationEncryptionKeyField;
            }
            set
            {
                this.eCommunicationEncryptionKeyField = value;
            }
        }

        public string eAdminEncryptionKey
        {
            get
            {
                return this.eAdminEncryptionKeyField;
            }
            set
            {
                this.eAdminEncryptionKeyField = value;
            }
        }
    }
}
