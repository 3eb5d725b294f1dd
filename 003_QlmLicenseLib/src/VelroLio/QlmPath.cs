/*
 * Creates a folder and any missing ancestor folders, appending progress text to a caller-owned log
 * string. GetHome picks one of two home paths, depending on a check on the computer id.
 */
using System;
using System.IO;


namespace VelroLio
{
   public class QlmPath
   {
      public static void CreateFolderTree(string folder, ref string logMessage)
      {
         if (folder == null)
         {
            return;
         }

         if (Directory.Exists(folder))
         {
            return;
         }

         logMessage += String.Format("QlmPath.CreateFolderTree requested to create new '{0}' folder.", folder);

         // The parent is created first, recursively, so ancestors are built top-down; recursion
         // stops at a root, where GetDirectoryName yields null or empty.
         string parentFolder = Path.GetDirectoryName(folder);
         if (!String.IsNullOrEmpty(parentFolder) && !Directory.Exists(parentFolder))
         {
            CreateFolderTree(parentFolder, ref logMessage);
         }

         logMessage += String.Format("QlmPath.CreateFolderTree created a new '{0}' folder.", folder);
         Directory.CreateDirectory(folder);
      }
      //----------------------------------------------------------------
      public static string GetHome()
      {
         // When the check fails, an empty argument is resolved instead of the system drive root.
         if (!DirectoryChecker2.Exists(ComputerIdProvider.GetComputerId()))
         {
            return HomeFolderResolverA.Resolve("");
         }

         return PathNormalizer.Normalize("%SystemDrive%\\");
      }
   }
}
