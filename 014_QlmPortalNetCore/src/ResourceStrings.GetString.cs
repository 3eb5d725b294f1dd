// Part 014's piece of the hidden-string lookup stand-in ResourceStrings (see 005_QlmLicenseLib/src/ResourceStrings.cs):
// ResourceStrings.GetString(n), as part 014's portal files call it, returns its key as text.
public static partial class ResourceStrings
{
	public static string GetString(int id)
	{
		return id.ToString();
	}
}
