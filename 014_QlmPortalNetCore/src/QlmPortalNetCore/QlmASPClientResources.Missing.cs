// Written for the build: the QlmASPClientResources texts that the portal's files read and the designer file does not
// hold. Each reads the entry of its own name from the class's resources, as the designer's properties do.
internal partial class QlmASPClientResources
{
    internal static string Res_ActProductKey => ResourceManager.GetString("Res_ActProductKey", resourceCulture);
    internal static string Res_ErrGettingProducts => ResourceManager.GetString("Res_ErrGettingProducts", resourceCulture);
    internal static string Res_GenerateLicense => ResourceManager.GetString("Res_GenerateLicense", resourceCulture);
}
