/// <summary>
/// Lazily creates one shared instance on first access to SharedInstance, and forwards key/value
/// pairs to SettingsWriter with the current SettingsContext.
/// </summary>
internal class AppSettings
{
    internal static AppSettings Shared;

    internal static AppSettings SharedInstance
    {
        get
        {
            if (Shared == null)
            {
                Shared = new AppSettings();
            }
            return Shared;
        }
    }

    public static void SetValue(string A_0, string A_1)
    {
        SettingsWriter.Write(SettingsContext.Current(), A_0, A_1);
    }
}
