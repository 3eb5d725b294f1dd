// Written for the build: the file and data-set helpers that part 015's BackupJob calls and no part holds,
// written from its calls: FileIO.Helpers (folder delete, file size for the log, a temporary file), BackupUtils (the
// restore's cancel flag, the files of a backup set) and DataSetUtils (a data set written with its schema, as a file or
// as text, and the text cleaning of cell values before they are written as XML).
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace FileIO
{
	public static class Helpers
	{
		public static void DeleteFolder(string folder, bool recursive)
		{
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, recursive);
			}
		}

		// the size in megabytes, two decimals, as the restore's log shows it
		public static string GetFileSizeInMegabytes(long bytes)
		{
			return (bytes / (1024d * 1024d)).ToString("0.00");
		}

		// a new file name in the temporary folder with the given extension
		public static string GetTempFileName(string extension)
		{
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
		}
	}
}

namespace QlmUIUtils
{
	public static class BackupUtils
	{
		// set by whoever cancels a restore; BackupJob clears it before each table
		public static bool RestoreCancelled { get; set; }

		// the tables of a backup set: the names of the files in its folder
		public static string[] GetFileListing(string backupSet)
		{
			if (!Directory.Exists(backupSet))
			{
				return new string[0];
			}
			string[] files = Directory.GetFiles(backupSet);
			for (int i = 0; i < files.Length; i++)
			{
				files[i] = Path.GetFileName(files[i]);
			}
			Array.Sort(files, StringComparer.OrdinalIgnoreCase);
			return files;
		}
	}

	public static class DataSetUtils
	{
		public static bool WriteDataSetToFile(DataSet ds, string fileName)
		{
			try
			{
				ds.WriteXml(fileName, XmlWriteMode.WriteSchema);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static string SerializeDataSet(DataSet ds)
		{
			using (StringWriter writer = new StringWriter())
			{
				ds.WriteXml(writer, XmlWriteMode.WriteSchema);
				return writer.ToString();
			}
		}

		// drops the characters that XML cannot hold (control characters, lone surrogates)
		public static string SanitizeString(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			StringBuilder sb = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if (char.IsHighSurrogate(c) && i + 1 < value.Length && char.IsLowSurrogate(value[i + 1]))
				{
					sb.Append(c).Append(value[++i]);
				}
				else if (XmlConvert.IsXmlChar(c))
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
