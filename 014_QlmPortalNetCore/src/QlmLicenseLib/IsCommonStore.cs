/*
 * Stores and reads small text payloads as UTF-8 files in a folder resolved per call, with fallback
 * locations. Each public operation first resolves a directory through GetFullPath and then builds
 * the file path with GetFilePath, which maps the file name. GetFullPath uses a rooted folder as
 * given and places a relative one under a system special folder. It falls back to GetCommonFolder
 * when that directory is missing or cannot be created. On Windows, the resolved directory and each
 * written file get an extra access rule added for an identity built from a well-known SID. Most
 * failures are logged through QlmLogEvent and either added to an errorMessage string or turned
 * into an empty or unset result.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using VelroLio;
using VelsaTo;

namespace QlmLicenseLib {
   public partial class IsCommonStore {
      private const string ClassName = "IsCommonStore";

      /// <summary>
      /// Returns the whole file text, or an empty string when the file does not exist or reading
      /// throws, so a caller cannot tell a missing file from an empty one.
      /// </summary>
      public static string ReadData(string folder, string filename) {
         string result = default;
         string folderPath = string.Empty;
         string safeFolder = string.Empty;
         // Path resolution runs outside the try block, so an exception there reaches the caller.
         // Its diagnostic text goes into safeFolder, which is never read, so resolution problems
         // appear only in the event log.
         string path = GetFilePath(GetFullPath(folder, ValueLookup.GetInt32(0) != 0, ref safeFolder), filename);
         try {
            if (File.Exists(path)) {
               string contents = File.ReadAllText(path, Encoding.UTF8);
               QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(13), StringLookup.GetString(464947), string.Format(StringLookup.GetString(464896), path, contents));
               result = contents;
               return result;
            }

            QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(4), ValueLookup.GetInt32(12), StringLookup.GetString(464947), string.Format(StringLookup.GetString(464983), path));
         }
         catch (Exception ex) {
            QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(1), ValueLookup.GetInt32(6), StringLookup.GetString(464947), ex.Message);
         }

         // folderPath is still the empty string set above.
         return folderPath;
      }

      /// <summary>
      /// Writes data as UTF-8, replacing any existing file. The success flag is set only after the
      /// write itself completes. errorMessage works as a running log: it gets the folder and file
      /// names, resolution messages and progress lines even on success, so callers should rely on
      /// the return value rather than on an empty message.
      /// </summary>
      public static bool WriteData(string folder, string filename, string data, out string errorMessage) {
         string array = default;
         string text2 = default;
         string text3 = default;
         bool result = ValueLookup.GetInt32(0) != 0;
         errorMessage = string.Empty;
         try {
            errorMessage += string.Format(StringLookup.GetString(466011), folder, filename);
            array = string.Empty;
            // Resolution asks for the directory to be created when missing. array collects its
            // messages, which are added to errorMessage next.
            string safeFolder = GetFullPath(folder, ValueLookup.GetInt32(1) != 0, ref array);
            errorMessage += array;
            text2 = GetFilePath(safeFolder, filename);
            text3 = string.Format(StringLookup.GetString(466314), text2);
            QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(252), StringLookup.GetString(466374), text3);
            errorMessage += text3;
            try {
               File.WriteAllText(text2, data, Encoding.UTF8);
               text3 = string.Format(StringLookup.GetString(466384), text2);
               QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(1180), StringLookup.GetString(466374), text3);
               errorMessage += text3;
               // Access rules use Windows ACL APIs, so this step is skipped on other systems and
               // the write still counts as done.
               if (System.OperatingSystem.IsWindows()) {
                  try {
                     AddFileSecurity(text2, GetIdentity(), (FileSystemRights)ValueLookup.GetInt32(1253), (AccessControlType)ValueLookup.GetInt32(0), ref errorMessage);
                  }
                  catch (Exception ex) {
                     // AddFileSecurity catches its own exceptions, so this handler is reached
                     // mainly when GetIdentity throws, for example when Translate cannot map the
                     // SID to an account. The retry passes the untranslated SecurityIdentifier
                     // with a different rights value.
                     QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(1), ValueLookup.GetInt32(147), StringLookup.GetString(466374), ex.Message);
                     errorMessage += ex.Message;
                     AddFileSecurity(text2, new SecurityIdentifier((WellKnownSidType)ValueLookup.GetInt32(327), null), (FileSystemRights)ValueLookup.GetInt32(1254), (AccessControlType)ValueLookup.GetInt32(0), ref errorMessage);
                  }
               }

               result = ValueLookup.GetInt32(1) != 0;
            }
            catch (Exception ex2) {
               errorMessage += ex2.Message;
               QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(1), ValueLookup.GetInt32(141), StringLookup.GetString(466374), ex2.Message);
            }
         }
         catch (Exception ex3) {
            // Covers failures in path resolution and message formatting. These are appended but
            // not logged here.
            errorMessage += ex3.Message;
         }

         return result;
      }

      /// <summary>
      /// File.Delete does not throw for a missing file, so clearing an absent file counts as
      /// success. On a failed delete, errorMessage is overwritten, which discards any text gathered
      /// while resolving the path. Resolution runs outside the try block, so its exceptions
      /// propagate.
      /// </summary>
      public static bool ClearData(string folder, string filename, out string errorMessage) {
         bool result = ValueLookup.GetInt32(0) != 0;
         errorMessage = string.Empty;
         string path = GetFilePath(GetFullPath(folder, ValueLookup.GetInt32(1) != 0, ref errorMessage), filename);
         try {
            File.Delete(path);
            result = ValueLookup.GetInt32(1) != 0;
         }
         catch (Exception ex) {
            errorMessage = ex.Message;
            QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(1), ValueLookup.GetInt32(25), StringLookup.GetString(466284), ex.Message);
         }

         return result;
      }

      /// <summary>
      /// Reads the directory's current ACL, adds one rule and writes it back. Errors are appended
      /// and logged, never thrown, so callers continue without the rule. Every call site checks for
      /// Windows before calling.
      /// </summary>
      private static void AddDirectorySecurity(DirectoryInfo dInfo, IdentityReference identity, FileSystemRights Rights, AccessControlType ControlType, ref string errorMessage) {
         try {
            DirectorySecurity accessControl = dInfo.GetAccessControl();
            accessControl.AddAccessRule(new FileSystemAccessRule(identity, Rights, ControlType));
            dInfo.SetAccessControl(accessControl);
         }
         catch (Exception ex) {
            errorMessage += ex.Message;
            QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(1), ValueLookup.GetInt32(271), StringLookup.GetString(466302), ex.Message);
         }
      }

      [SupportedOSPlatform("windows")]
      private static void AddFileSecurity(string FileName, IdentityReference identity, FileSystemRights Rights, AccessControlType ControlType, ref string errorMessage) {
         try {
            FileInfo fileInfo = new FileInfo(FileName);
            FileSecurity accessControl = fileInfo.GetAccessControl();
            accessControl.AddAccessRule(new FileSystemAccessRule(identity, Rights, ControlType));
            fileInfo.SetAccessControl(accessControl);
         }
         catch (Exception ex) {
            errorMessage += ex.Message;
            QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(1), ValueLookup.GetInt32(148), StringLookup.GetString(466563), ex.Message);
         }
      }

      [SupportedOSPlatform("windows")]
      private static IdentityReference GetIdentity() {
         SecurityIdentifier securityIdentifier = new SecurityIdentifier((WellKnownSidType)ValueLookup.GetInt32(327), null);
         return securityIdentifier.Translate(typeof(NTAccount));
      }

      /// <summary>
      /// Returns the directory to use, which may not exist when create is false and no common
      /// fallback exists. Messages from ACL and fallback steps are appended to errorMessage.
      /// </summary>
      private static string GetFullPath(string folder, bool create, ref string errorMessage) {
         DirectoryInfo directoryInfo = default;
         string text = string.Empty;
         if (Path.IsPathRooted(folder)) {
            text = folder;
         }
         else {
            string folderPath = Environment.GetFolderPath((Environment.SpecialFolder)ValueLookup.GetInt32(27));
            if (Directory.Exists(folderPath)) {
               QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(45), StringLookup.GetString(466660), string.Format(StringLookup.GetString(466432), folderPath));
            }
            else {
               QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(4), ValueLookup.GetInt32(735), StringLookup.GetString(466660), string.Format(StringLookup.GetString(466537), folderPath));
            }

            // A relative folder is mapped through getGenericFoldername before it is combined with
            // the special folder path.
            text = Path.Combine(folderPath, getGenericFoldername(folder, (char)ValueLookup.GetInt32(12)));
         }

         if (!Directory.Exists(text)) {
            QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(4), ValueLookup.GetInt32(438), StringLookup.GetString(466660), string.Format(StringLookup.GetString(466526), text));
            directoryInfo = null;
            // When creation fails, the common folder is used instead and directoryInfo stays null,
            // so no directory rule is added for the fallback.
            if (create) {
               try {
                  directoryInfo = Directory.CreateDirectory(text);
               }
               catch {
                  text = GetCommonFolder(folder, create, ref errorMessage);
               }

               if (System.OperatingSystem.IsWindows() && directoryInfo != null) {
                  AddDirectorySecurity(directoryInfo, GetIdentity(), (FileSystemRights)ValueLookup.GetInt32(1253), (AccessControlType)ValueLookup.GetInt32(0), ref errorMessage);
               }
            }
            else {
               // Without create, the common folder replaces the path only if it already exists.
               // Otherwise the missing path is returned, so a later File.Exists check simply
               // fails.
               string text2 = GetCommonFolder(folder, create, ref errorMessage);
               if (Directory.Exists(text2)) {
                  text = text2;
               }
            }
         }
         else {
            // An existing directory has the access rule added again on every resolution, not only
            // when it is created.
            DirectoryInfo directoryInfo2 = new DirectoryInfo(text);
            QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(175), StringLookup.GetString(466660), string.Format(StringLookup.GetString(466869), text));

            if (System.OperatingSystem.IsWindows() && directoryInfo2 != null) {
               QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(409), StringLookup.GetString(466660), string.Format(StringLookup.GetString(466824), text));

               AddDirectorySecurity(directoryInfo2, GetIdentity(), (FileSystemRights)ValueLookup.GetInt32(1253), (AccessControlType)ValueLookup.GetInt32(0), ref errorMessage);
            }
         }

         return text;
      }

      /// <summary>
      /// Tests writability by creating a randomly named file in dirPath. On any failure it rethrows
      /// when throwIfFails is set and otherwise returns the failure flag. Unlike the other members,
      /// this is an instance method.
      /// </summary>
      public bool IsDirectoryWritable(string dirPath, bool throwIfFails = false) {
         try {
            using (FileStream fileStream = File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), ValueLookup.GetInt32(1), (FileOptions)ValueLookup.GetInt32(1255))) {
            }

            return ValueLookup.GetInt32(1) != 0;
         }
         catch {
            if (throwIfFails ? true : false) {
               throw;
            }

            return ValueLookup.GetInt32(0) != 0;
         }
      }

      /// <summary>
      /// Finds a fallback base folder, appends the mapped folder name, and optionally creates the
      /// result. The path is returned even when creation fails.
      /// </summary>
      private static string GetCommonFolder(string folder, bool create, ref string errorMessage) {
         string text = Environment.GetFolderPath((Environment.SpecialFolder)ValueLookup.GetInt32(31));
         // For a null or empty folder, the special folder itself is checked without a subfolder.
         if (!string.IsNullOrEmpty(folder)) {
            text = Path.Combine(text, getGenericFoldername(folder, (char)ValueLookup.GetInt32(12)));
         }

         if (!Directory.Exists(text)) {
            QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(31), StringLookup.GetString(462996), string.Format(StringLookup.GetString(463078), text));
            // When the first candidate is missing, a second special folder becomes the base, and
            // the mapped name is appended again below.
            text = Environment.GetFolderPath((Environment.SpecialFolder)ValueLookup.GetInt32(653));
            if (string.IsNullOrEmpty(text)) {
               // On non-Windows systems an empty result is retried with a folder option. If it is
               // still empty, the home path from QlmPath plus a fixed suffix is used.
               if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                  text = Environment.GetFolderPath((Environment.SpecialFolder)ValueLookup.GetInt32(653), (Environment.SpecialFolderOption)ValueLookup.GetInt32(1256));
                  if (string.IsNullOrEmpty(text)) {
                     text = QlmPath.GetHome() + StringLookup.GetString(462887);
                     QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(179), StringLookup.GetString(462996), string.Format(StringLookup.GetString(462897), text));
                  }
                  else {
                     QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(47), StringLookup.GetString(462996), string.Format(StringLookup.GetString(462897), text));
                  }
               }
            }

            if (!string.IsNullOrEmpty(text)) {
               QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(475), StringLookup.GetString(462996), string.Format(StringLookup.GetString(462897), text));

               text = Path.Combine(text, getGenericFoldername(folder, (char)ValueLookup.GetInt32(12)));
            }
            else {
               // text stays empty here. When create is set, the CreateDirectory call below then
               // throws on the empty path, and that message lands in errorMessage.
               QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(121), StringLookup.GetString(462996), string.Format(StringLookup.GetString(462855)));
            }
         }
         else {
            QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(8), ValueLookup.GetInt32(27), StringLookup.GetString(462996), string.Format(StringLookup.GetString(462897), text));
         }

         // Creation errors are logged and appended but do not stop the path from being returned.
         if (create ? true : false) {
            try {
               Directory.CreateDirectory(text);
            }
            catch (Exception ex) {
               QlmLogEvent.LogEvent((EventLogEntryType)ValueLookup.GetInt32(1), ValueLookup.GetInt32(35), StringLookup.GetString(462996), string.Format(StringLookup.GetString(462913), text, ex.Message));
               errorMessage += ex.Message;
            }
         }

         return text;
      }

      /// <summary>
      /// The file name is mapped through getGenericFilename before it is joined to the folder, so
      /// the name on disk can differ from the name passed in.
      /// </summary>
      private static string GetFilePath(string folder, string filename) {
         return Path.Combine(folder, getGenericFilename(filename, (char)ValueLookup.GetInt32(12)));
      }
   }
}
