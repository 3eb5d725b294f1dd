/*
 * Static file helpers that do nothing unless FileChecker.asko accepts the path; WriteFile then
 * hands both paths to ContentSink, Notifier and FileWriter, in that order.
 */
using System.IO;

namespace HtmlAgilityPack
{
    internal struct FileUtility
    {
        internal static void WriteFile(string sourcePath, string destinationPath)
        {
            if (!FileChecker.asko(sourcePath))
            {
                return;
            }

            ContentSink.asky(DirectoryResolver.asku(destinationPath));
            Notifier.aswm(destinationPath);
            FileWriter.aswo(sourcePath, destinationPath, true);
        }

        internal static void ClearReadOnly(string path)
        {
            if (!FileChecker.asko(path))
            {
                return;
            }

            // Masking with ~ReadOnly keeps the other attributes, so ReadOnly|Archive becomes
            // Archive.
            FileAttributeSetter.asks(path, FileAttributeReader.askq(path) & ~FileAttributes.ReadOnly);
        }
    }
}
