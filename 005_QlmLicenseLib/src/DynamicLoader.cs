/*
 * Resolves a folder path from machine-wide registry values and copies a supplied stream into a
 * file under a root folder. The lookup tries a key built from the current process name, then one
 * built from the executing assembly's version, then a fixed key, reading the same value name each
 * time. The copy step reuses a file that already exists, or else creates the root folder, falling
 * back to a second path if creation throws. Options, the loaded flag and the loaded path are
 * static, so all instances share them.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Versioning;

using Microsoft.Win32;

internal class DynamicLoader
{
	private const string ModuleName = "QlmDynamicLoader";

	private static string lastMessage = string.Empty;

	/// <summary>
	/// Set only after TryWriteFile actually copies the stream; finding an existing file leaves it
	/// unchanged.
	/// </summary>
	private static bool loaded = false;

	private static string loadedPath = string.Empty;

	private static bool withTrustedComputing = true;

	private static bool useDefaultCredentials;

	private static bool checkForUpgrade;

	private static bool silent;

	/// <summary>
	/// This instance constructor writes static fields, so each new instance overwrites the options
	/// seen by every other instance.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public DynamicLoader(bool bWithTrustedComputing, bool bUseDefaultCredentials, bool bCheckForUpgrade, bool bSilent)
	{
		withTrustedComputing = bWithTrustedComputing;
		useDefaultCredentials = bUseDefaultCredentials;
		checkForUpgrade = bCheckForUpgrade;
		silent = bSilent;
		LoaderInitializer.yjy();
		// loadedPath is passed by ref, so this call can replace the shared static string.
		StringResetter.yka(ref loadedPath);
	}

	public string LoadedPath
	{
		get { return DynamicLoader.loadedPath; }
	}

	/// <summary>
	/// The value from rsv is multiplied by 8 and compared with 64; any other result, such as 4 * 8
	/// = 32, selects the second subfolder resource. An empty version returns an empty string
	/// instead of a combined path.
	/// </summary>
	private static string GetBitnessPath(string bstrVersion)
	{
		int iBits = PointerSizeProvider.rsv() * 8;
		bool bIsEmpty = StringChecks.lny(bstrVersion);
		if (bIsEmpty == false)
		{
			if (iBits == 64)
			{
				return PathCombiner.miq(bstrVersion, ResourceStrings.kol(2863));
			}
			else
			{
				return PathCombiner.miq(bstrVersion, ResourceStrings.kol(2803));
			}
		}
		else
		{
			return string.Empty;
		}
	}

	[SupportedOSPlatform("windows")]
	private static string ReadRegisteredPath()
	{
		string bstrFingerPrint = string.Empty;
		Version aRuntimeVersion = AssemblyNameConverter.lys(AssemblyNameReader.lyo(Assembly.GetExecutingAssembly()));

		// The runtime string is formatted from two parts of the executing assembly's version.
		string bstrFrameWork = MessageFormatter3.kxl(ResourceStrings.kol(930), SingletonHolder055.ncm(aRuntimeVersion), SingletonHolder056.nco(aRuntimeVersion));
		string bstrProcess = ProcessNameReader.yaw(CurrentProcessSource.yaq());
		string bstrKey = StringConcatenator.lxc(ResourceStrings.kol(17), bstrProcess);
		bstrFingerPrint = RegistryValueGetter.mis(Microsoft.Win32.Registry.LocalMachine, bstrKey, ResourceStrings.kol(964));
		bool bIsEmpty = StringChecks.lny(bstrFingerPrint);
		// Falls back to the version-keyed lookup only when the process-name lookup returned empty.
		if (bIsEmpty == true)
		{
			bstrKey = StringConcatenator.lxc(ResourceStrings.kol(17), bstrFrameWork);
			bstrFingerPrint = RegistryValueGetter.mis(Microsoft.Win32.Registry.LocalMachine, bstrKey, ResourceStrings.kol(964));
			bool bHasVersion = StringChecks.lny(bstrFingerPrint);
			// bHasVersion is true when the second lookup was also empty, which triggers the read
			// from the fixed key.
			if (bHasVersion == true)
			{
				bstrFingerPrint = RegistryValueGetter.mis(Microsoft.Win32.Registry.LocalMachine, ResourceStrings.kol(836), ResourceStrings.kol(964));
			}
		}
		return bstrFingerPrint;
	}

	/// <summary>
	/// Returns true whenever the registry read does not throw, even if the value read is empty. It
	/// returns false only for an empty process value or a thrown read, and assigns the out path on
	/// every branch.
	/// </summary>
	[SupportedOSPlatform("windows")]
	private static bool TryReadProcessPath(out string bstrPath)
	{
		bool bOk = false;
		string bstrFingerPrint = ProcessNameReader.yav();
		bool bHasFingerPrint = !StringChecks.lny(bstrFingerPrint);
		if (bHasFingerPrint == true)
		{
			try
			{
				string bstrKey = StringConcatenator.lxc(ResourceStrings.kol(17), bstrFingerPrint);
				bstrPath = RegistryValueGetter.mis(Microsoft.Win32.Registry.LocalMachine, bstrKey, ResourceStrings.kol(964));
				bOk = true;
			}
			catch
			{
				bstrPath = string.Empty;
			}
		}
		else
		{
			bstrPath = string.Empty;
		}
		return bOk;
	}

	/// <summary>
	/// Combines the value stored under the resource key with bstrPath through a format resource,
	/// writes the result back under the same key, then logs it.
	/// </summary>
	private static void RegisterPath(string bstrPath)
	{
		string bstrUrl = string.Empty;
		bstrUrl = PathJoiner.lxo(ResourceStrings.kol(804));
		bstrUrl = MessageFormatter.mro(bstrUrl, ResourceStrings.kol(4844), bstrPath);
		RegistryWriter2.ykc(ResourceStrings.kol(804), bstrUrl);
		EventLogger3.qnb(4, 25, ResourceStrings.kol(708), MessageFormatter2.kxh(ResourceStrings.kol(727), bstrUrl));
	}

	/// <summary>
	/// Delete failures are swallowed so the caller carries on.
	/// </summary>
	private static void DeleteIfExists(string bstrHtml)
	{
		bool bHasUrl = FileHelper.kxf(bstrHtml);
		if (bHasUrl == true)
		{
			try
			{
				FileDeleter.mmw(bstrHtml);
			}
			catch { }
		}
	}

	private static bool TryWriteFile(string bstrRootPath, string bstrPath, Stream aHtml, out string bstrUrl, ref string bstrError)
	{
		bool bOk = false;
		bstrUrl = string.Empty;
		try
		{
			bstrUrl = PathCombiner.miq(bstrRootPath, ResourceStrings.kol(4765));
			bool bHasUrl = FileHelper.kxf(bstrUrl);
			// An existing target file counts as success without copying.
			if (bHasUrl == true)
			{
				EventLogger3.qnb(4, 20, ResourceStrings.kol(4781), MessageFormatter2.kxh(ResourceStrings.kol(4673), bstrUrl));
				bOk = true;
			}
			else
			{
				bool bDirectoryExists = DirectoryChecks.lxa(bstrRootPath);
				if (bDirectoryExists == false)
				{
					try
					{
						DirectoryCreator.lxi(bstrRootPath);
					}
					catch
					{
						// If the folder cannot be created, the target moves under bstrPath
						// instead.
						bstrRootPath = bstrPath;
						bstrUrl = PathCombiner.miq(bstrRootPath, ResourceStrings.kol(4765));
					}
				}
				EventLogger3.qnb(4, 30, ResourceStrings.kol(4781), MessageFormatter2.kxh(ResourceStrings.kol(4671), bstrUrl));
				using (Stream aLocal = FileStreamOpener2.lvm(bstrUrl))
				{
					byte[] aBuffer = new byte[4096];
					while (true)
					{
						// Reading stops when the read returns less than 1; a 10000-byte stream is
						// copied as 4096, 4096 and 1808 bytes, then a 0 ends the loop.
						int iTake = StreamReader2.lpq(aHtml, aBuffer, 0, 4096);
						if (iTake < 1)
						{
							break;
						}
						StreamWriter2.mlw(aLocal, aBuffer, 0, iTake);
					}
				}
				loaded = true;
				bOk = true;
			}
		}
		catch (Exception aException)
		{
			// bstrError is passed by ref and appended to, so messages build up across calls, and
			// the method returns false.
			bstrError = StringConcatenator.lxc(bstrError, ExceptionFormatter.mdm(aException));
		}

		return bOk;
	}
}
