class AppConstants
{
    /// <summary>
    /// Application name given to OpenConnection; FenriVex grants access per application name, so
    /// changing it needs new authorization.
    /// </summary>
    public static string ProductName = "ZenvoTor";
}
