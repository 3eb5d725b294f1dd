// Stand-in for the hidden-string lookup ResourceStrings (its class and data are not in the repository): each lookup
// returns its key as text. Other lookup methods of this class are added here as built files call them.
public static partial class ResourceStrings
{
	public static string Get(int id)
	{
		return id.ToString();
	}

	public static string kol(int id)
	{
		return id.ToString();
	}
}
