// Written for part 014: members the portal's pieces read on its own services and no piece holds: the browser notice
// the page logs when it restores a layout, and the affiliate ID that stands for "no affiliate" (the default group,
// which gets neither an affiliate nor a product clause in the licence filter).
namespace QlmPortalNetCore.Services
{
    public partial class QlmPortalSession
    {
        public const string kBrowserMsg = "kBrowserMsg";
    }

    public partial class AffiliateService
    {
        public const string DefaultAffiliate = "Default";
    }
}
