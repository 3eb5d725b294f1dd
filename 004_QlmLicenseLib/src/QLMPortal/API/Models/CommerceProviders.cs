/*
 * Holds one commerce provider's connection and credential settings as plain settable properties
 * with no logic; nullable annotations are off, so any string here may be null without compiler
 * warnings.
 */
#nullable disable

namespace QLMPortal.API.Models
{
    public class CommerceProviders
    {
        public string Name { get; set; }
        public string Class { get; set; }
        public string Dll { get; set; }
        public string User { get; set; }
        public string Pwd { get; set; }
        /// <summary>
        /// An int? rather than a bool, so an unset value stays null, distinct from zero.
        /// </summary>
        public int? PwdEncrypted { get; set; }
        public bool? Enabled { get; set; }
        public string Url { get; set; }
        public string ApiKey { get; set; }
        public string SharedKey { get; set; }
        public string QlmActivationKey { get; set; }
        public string QlmComputerKey { get; set; }
    }
}
