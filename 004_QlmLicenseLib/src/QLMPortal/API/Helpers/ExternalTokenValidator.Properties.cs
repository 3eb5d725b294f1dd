namespace QLMPortal.API.Helpers
{
    /// <summary>
    /// Written (the validator names them and no file holds them): the server properties that hold the client ids
    /// the external sign-in tokens must be issued for, under their category.
    /// </summary>
    public partial class ExternalTokenValidator
    {
        private const string SERVERCONNECTION = "serverConnection";

        /// <summary>The address of an outside sign-in service: the APPSettings entry of that name where one is set (a
        /// run points it at this machine), else the provider's own address.</summary>
        private string Url(string setting, string providerAddress)
        {
            string configured = _configuration?["APPSettings:" + setting];
            return string.IsNullOrEmpty(configured) ? providerAddress : configured;
        }

        private static class PropertyNames
        {
            public const string AzureClientId = "azureClientId";
            public const string AppleClientId = "appleClientId";
            public const string GoogleClientId = "googleClientId";
            public const string GoogleWebClientId = "googleWebClientId";
        }
    }
}
