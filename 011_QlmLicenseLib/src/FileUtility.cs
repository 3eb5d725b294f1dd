/// <summary>
/// Clears only the read-only flag on a path, keeping other attributes unchanged.
/// </summary>
internal struct FileUtility
{
	internal static void ClearReadOnlyAttribute(string path)
	{
		if (!Holder048.aeyr(path))
		{
			return;
		}
		FileAttributeSetter.almb(path, FileAttributeReader.allz(path) & ~System.IO.FileAttributes.ReadOnly);
	}
}
