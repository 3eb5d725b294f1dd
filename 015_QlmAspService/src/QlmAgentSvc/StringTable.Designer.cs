namespace QlmAgentSvc
{
    /// <summary>
    /// Provides access to a fixed set of resource strings.
    /// </summary>
    internal static class StringTable
    {
        internal static string FirstText
        {
            get
            {
                return ResourceStrings.GetMessage
                (
                    21659
                );
            }
        }
        internal static string SecondText
        {
            get
            {
                return ResourceStrings.GetMessage
                (
                    21723
                );
            }
        }
        internal static string ThirdText
        {
            get
            {
                return ResourceStrings.GetMessage
                (
                    21889
                );
            }
        }
        internal static string FourthText
        {
            get
            {
                return ResourceStrings.GetMessage
                (
                    22102
                );
            }
        }
    }
}
