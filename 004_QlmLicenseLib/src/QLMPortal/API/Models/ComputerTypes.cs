/*
 * Pairs a computer type's integer ID with its caption text.
 */
#nullable disable

namespace QLMPortal.API.Models
{
    public class ComputerTypes
    {
        public int ComputerTypeID { get; set; }
        public string ComputerTypeCaption { get; set; }
    }
}
