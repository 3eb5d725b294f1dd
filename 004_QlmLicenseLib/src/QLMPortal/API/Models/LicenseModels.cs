/*
 * Pairs a long identifier with caption text, both freely settable.
 */
namespace QLMPortal.API.Models
{
    public partial class LicenseModels
    {
        public long LicenseModelID { get; set; }

        public string LicenseModelCaption { get; set; }

    }
}
