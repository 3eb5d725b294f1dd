namespace QLMPortal.API.Helpers
{
    /// <summary>
    /// Written (the validator names them and no file holds them): the server properties that hold the client ids
    /// the external sign-in tokens must be issued for, under their category.
    /// </summary>
    public partial class ExternalTokenValidator
    {
        private const string SERVERCONNECTION = "serverConnection";

        private static class PropertyNames
        {
            public const string AzureClientId = "azureClientId";
            public const string AppleClientId = "appleClientId";
            public const string GoogleClientId = "googleClientId";
            public const string GoogleWebClientId = "googleWebClientId";
        }
    }
}
