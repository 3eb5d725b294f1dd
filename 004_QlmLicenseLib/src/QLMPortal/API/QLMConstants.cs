namespace QLMPortal
{
    /// <summary>
    /// Written (the part names it and holds no class): the names of the customer-site server properties that the
    /// portal reads at log-in, as AccountController.GetCustomerLogo names them (category "customerSite").
    /// </summary>
    public static class QLMConstants
    {
        public const string sm_strPropertyCategoryCustomerSite = "customerSite";
        public const string sm_strPropertyNameCustomerLogoPath = "customerSiteLogo";
        public const string sm_strPropertyNameCustomerSiteTitle = "customerSiteTitle";
    }
}
