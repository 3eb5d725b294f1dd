using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;

internal sealed class StringTable
{
	private delegate string StringDecoder(int ident);

	private sealed class StringResources
	{
		private static readonly StringTable.StringDecoder decoder;

		public static readonly StringTable.StringResources Instance;

		private Dictionary<int, string> entries;

		static StringResources()
		{
			StringTable.StringResources.decoder = new StringTable.StringDecoder(StringTable.ApplyKeyMask);
			StringTable.StringResources.Instance = new StringTable.StringResources();
		}

		private StringResources()
		{
			Stream stream = os.aebx(Assembly.GetExecutingAssembly().GetManifestResourceStream(StringTable.StringResources.decoder(0)));
			this.entries = new Dictionary<int, string>();
			long length = stream.Length;
			BinaryReader binaryReader = new BinaryReader(stream);
			while (stream.Position < length)
			{
				this.entries.Add(((int)stream.Position + 1) ^ 31079, binaryReader.ReadString());
			}
		}

		public string GetEntry(int key)
		{
			return this.entries[key];
		}
	}

	public static string Lookup(int ident)
	{
		return StringTable.StringResources.Instance.GetEntry(ident);
	}

	public static string ApplyKeyMask(int w)
	{
		char[] array = "ÈõÑí".ToCharArray();
		int i = array.Length;
		while ((i = i - 1) >= 0)
		{
			array[i] = (char)(array[i] ^ 131 ^ w);
		}
		return new string(array);
	}
}
