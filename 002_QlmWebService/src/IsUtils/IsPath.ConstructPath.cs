// Member of IsUtils.IsPath that the vendor managers (QlmServerUtils.QlmVendorsMgr of parts 002, 004, 009, 014) call and
// no file holds, written from their calls: a file name made of a unique stem and its suffixes, e.g.
// ConstructPath("638...", ".vendors", ".xml") gives "638....vendors.xml".
using System.Linq;

namespace IsUtils
{
    public static partial class IsPath
    {
        public static string ConstructPath(string name, params string[] suffixes)
        {
            return string.Join(".", new[] { name }.Concat(suffixes).Where(s => !string.IsNullOrEmpty(s)).Select(s => s.Trim('.')));
        }
    }
}
