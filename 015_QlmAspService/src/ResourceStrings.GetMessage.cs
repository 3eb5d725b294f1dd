// Part 015's piece of the hidden-string lookup stand-in ResourceStrings (see 005_QlmLicenseLib/src/ResourceStrings.cs):
// ResourceStrings.GetMessage(n), as part 015's files call it, returns its key as text.
public static partial class ResourceStrings
{
	public static string GetMessage(int id)
	{
		return id.ToString();
	}
}
