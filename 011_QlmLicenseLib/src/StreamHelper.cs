using System;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class StreamHelper
{
	internal static Stream ValidateStream(Stream stream)
	{
		bool flag = stream == null;
		if (flag)
		{
			throw new InvalidOperationException(string.Format("{0}", "babel e2"));
		}
		return os.aebx(stream);
	}
}
