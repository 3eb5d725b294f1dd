using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.CodeDom.Compiler;

internal class EmbeddedAssemblyResolver
{
	private delegate string NameDecoder(int key);

	private static Assembly embeddedAssembly;

	private static object syncRoot;

	private static int registered;

	private static string[] resourceNames;

	private static EmbeddedAssemblyResolver.NameDecoder nameDecoder;

	static EmbeddedAssemblyResolver()
	{
		EmbeddedAssemblyResolver.syncRoot = new object();
		EmbeddedAssemblyResolver.nameDecoder = new EmbeddedAssemblyResolver.NameDecoder(EmbeddedAssemblyResolver.DecodeName);
	}

	public static void RegisterResolver()
	{
		bool flag = EmbeddedAssemblyResolver.registered == 0;
		if (flag)
		{
			try
			{
				Monitor.Enter(EmbeddedAssemblyResolver.syncRoot);
				bool flag2 = EmbeddedAssemblyResolver.registered == 0;
				if (flag2)
				{
					AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(EmbeddedAssemblyResolver.OnResourceResolve);
					EmbeddedAssemblyResolver.registered = 1;
				}
			}
			finally
			{
				Monitor.Exit(EmbeddedAssemblyResolver.syncRoot);
			}
		}
	}

	public static string DecodeName(int w)
	{
		char[] array = "".ToCharArray();
		int i = array.Length;
		while ((i = i - 1) >= 0)
		{
			array[i] ^= '\u0098';
			array[i] ^= (char)w;
		}
		return new string(array);
	}

	public static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
	{
		return EmbeddedAssemblyResolver.FindAssembly(args.Name);
	}

	private static Assembly FindAssembly(string name)
	{
		bool flag = EmbeddedAssemblyResolver.resourceNames == null;
		if (flag)
		{
			Monitor.Enter(EmbeddedAssemblyResolver.syncRoot);
			try
			{
				bool flag2 = EmbeddedAssemblyResolver.resourceNames == null;
				if (flag2)
				{
					Stream manifestResourceStream = typeof(EmbeddedAssemblyResolver).Assembly.GetManifestResourceStream(EmbeddedAssemblyResolver.nameDecoder(100));
					bool flag3 = manifestResourceStream != null;
					if (flag3)
					{
						EmbeddedAssemblyResolver.embeddedAssembly = EmbeddedAssemblyResolver.LoadEmbeddedAssembly(manifestResourceStream);
					}
				}
			}
			catch
			{
			}
			finally
			{
				Monitor.Exit(EmbeddedAssemblyResolver.syncRoot);
			}
		}
		bool flag4 = EmbeddedAssemblyResolver.resourceNames != null;
		if (flag4)
		{
			string[] array = EmbeddedAssemblyResolver.resourceNames;
			for (int i = 0; i < array.Length; i++)
			{
				string text = array[i];
				bool flag5 = string.Equals(name, text, StringComparison.OrdinalIgnoreCase);
				if (flag5)
				{
					return EmbeddedAssemblyResolver.embeddedAssembly;
				}
			}
		}
		return null;
	}

	private static Assembly LoadEmbeddedAssembly(Stream stream)
	{
		BinaryReader binaryReader = new BinaryReader(os.aebx(stream));
		int count = binaryReader.ReadInt32() ^ 1626892004;
		string[] array = new string[count];
		for (int i = 0; i < count; i++)
		{
			string text = binaryReader.ReadString();
			char[] array2 = new char[text.Length];
			for (int j = 0; j < array2.Length; j++)
			{
				array2[j] = (char)(text[j] ^ 3705);
			}
			array[i] = new string(array2);
		}
		EmbeddedAssemblyResolver.resourceNames = array;
		int length = binaryReader.ReadInt32() ^ 1027225228;
		byte[] buffer = new byte[length];
		binaryReader.Read(buffer, 0, length);
		return Assembly.Load(buffer);
	}
}
