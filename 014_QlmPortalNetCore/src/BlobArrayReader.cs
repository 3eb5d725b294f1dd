// Stand-in for the hidden-number lookup BlobArrayReader (its class and data are not in the repository), as part
// 014's portal files call it: each lookup returns its key as the number.
public static class BlobArrayReader
{
	public static int GetInt32(int id)
	{
		return id;
	}

	public static double GetDouble(int id)
	{
		return id;
	}
}
