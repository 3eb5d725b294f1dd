/*
 * Static helpers for checking IP strings, comparing dotted version strings, testing bit flags,
 * saving and restoring window geometry in the registry, adjusting the process working set, masking
 * connection-string passwords, deleting directory trees, hashing text with MD5 and listing
 * security products that WMI reports. The methods share no state, so each call stands alone.
 * StoreWindowPosition writes four integers under HKEY_CURRENT_USER, and LoadWindowPosition reads
 * them back through GetIntValue, keeping the caller's values for any that are missing.
 * DetectAntivirusApps runs three WMI queries and passes each record to processAVRecord, which
 * filters it and formats its state through getAntivirusProductStateDetails.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Linq;
using System.Net;
using System.Management;
using System.Collections.Generic;
using Microsoft.Win32;


namespace IsUtils
{
   /// <summary>
   /// Holds only static members; creating an instance gives access to nothing extra.
   /// </summary>
   public class IsMisc
   {
		private const string ClassName = "IsMisc";

		public IsMisc()
      { }
    

      //------------------------------------------------------
      // Check whether the specified string is a valid IP address.
      //------------------------------------------------------
      public static bool IsIPAddress(string strIP)
      { 
         bool res = false;
         // Parse throws on null or malformed input, so the catch turns any failure into false
         // rather than letting it propagate.
         try
         {
            IPAddress addr = IPAddress.Parse(strIP);
            res = true;
         }
         catch 
         {}

         return res;
      } // IsIPAddress

      /// <summary>
      /// Returns a negative, zero or positive difference of the first unequal part, comparing at
      /// most three numeric parts, so "1.2.10" against "1.2.9" gives 10 - 9 = 1.
      /// </summary>
      public static int CompareFileVersion(string ver1, string ver2, char sep)
      {
         string[] pszVer1;
         string[] pszVer2;

         pszVer1 = ver1.Split(sep);
         pszVer2 = ver2.Split(sep);

         int nVer1_0 = 0, nVer1_1 = 0, nVer1_2 = 0;
         int nVer2_0 = 0, nVer2_1 = 0, nVer2_2 = 0;
         // A missing part counts as 0, so "2" and "2.0.0" compare equal, and any part after the
         // third is ignored.
         if (pszVer1.Length > 0)
            nVer1_0 = Int32.Parse(pszVer1[0]);
         if (pszVer2.Length > 0)
            nVer2_0 = Int32.Parse(pszVer2[0]);

         // Returns as soon as a higher part differs, so "2.0" against "1.9.9" gives 2 - 1 = 1
         // without parsing the rest.
         if (nVer1_0 != nVer2_0)
            return nVer1_0 - nVer2_0;

         if (pszVer1.Length > 1)
            nVer1_1 = Int32.Parse(pszVer1[1]);
         if (pszVer2.Length > 1)
            nVer2_1 = Int32.Parse(pszVer2[1]);

         if (nVer1_1 != nVer2_1)
            return nVer1_1 - nVer2_1;

         if (pszVer1.Length > 2)
            nVer1_2 = Int32.Parse(pszVer1[2]);
         if (pszVer2.Length > 2)
            nVer2_2 = Int32.Parse(pszVer2[2]);

         return nVer1_2 - nVer2_2;
      }

      /// <summary>
      /// True when the set bits of one value are all contained in the other, for example 6 and 2 (6
      /// &amp; 2 = 2) gives true, while 5 and 2 (5 &amp; 2 = 0) gives false.
      /// </summary>
      public static bool IsTrue(int nVal1, int nVal2)
      {
         // Zero is a subset of every value, so this guard makes a zero match only another zero,
         // for example 0 and 4 gives false while 0 and 0 gives true.
         if ((nVal1 == 0) || (nVal2 == 0))
         {
            if (nVal1 != nVal2)
               return false;
         }

         if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
            return true;

         return false;
      }

      public static void StoreWindowPosition(string strKey, string strNamePrefix, 
                        int nLeft, int nTop, int nWidth, int nHeight)
      {
		 // Registry.SetValue creates the key if it does not exist and stores each int as a DWORD,
		 // which GetIntValue later reads back as an int.
		 Registry.SetValue(@"HKEY_CURRENT_USER\" + strKey, strNamePrefix + "Left", nLeft);
		 Registry.SetValue(@"HKEY_CURRENT_USER\" + strKey, strNamePrefix + "Width", nWidth);
		 Registry.SetValue(@"HKEY_CURRENT_USER\" + strKey, strNamePrefix + "Height", nHeight);
		 Registry.SetValue(@"HKEY_CURRENT_USER\" + strKey, strNamePrefix + "Top", nTop);
      }

      /// <summary>
      /// Each ref argument acts as both the default and the result, so a value that is not stored
      /// leaves the caller's number unchanged.
      /// </summary>
      public static void LoadWindowPosition(RegistryKey topKey, string strKey, string strNamePrefix,
                  ref int nLeft, ref int nTop, ref int nWidth, ref int nHeight)
      {
         nLeft = GetIntValue(topKey, strKey, strNamePrefix+"Left", nLeft);
         nWidth = GetIntValue(topKey, strKey, strNamePrefix+"Width", nWidth);
         nHeight = GetIntValue(topKey, strKey, strNamePrefix+"Height", nHeight);
         nTop = GetIntValue(topKey, strKey, strNamePrefix+"Top", nTop);
      }

      /// <summary>
      /// Falls back to nDefault when the subkey is absent or the value is stored with a non-integer
      /// type, such as a string.
      /// </summary>
      private static int GetIntValue(RegistryKey topKey, string strKey, string strName, int nDefault)
      {
         // Opens the subkey read-only and disposes it when done; a null key passed to using is
         // allowed.
         using (RegistryKey key = topKey.OpenSubKey(strKey))
         {
            if (key == null)
               return nDefault;

            object val = key.GetValue(strName, nDefault);
            if (val is int)
               return (int)val;

            return nDefault;
         }
      }

      /// <summary>
      /// Sizes are in bytes, and a value of zero or below leaves that bound unchanged. Every
      /// exception is caught and logged, so the caller never learns whether the change took effect.
      /// </summary>
      public static void SetWorkingSet(int lnMinSize, int lnMaxSize)
      {
         try
         {
            Process proc = Process.GetCurrentProcess();
            IsDbg.DbgMsg(String.Format("Process: {0}", proc.ProcessName), 5, "IsMisc");

            if (lnMinSize > 0)
            {	
               proc.MinWorkingSet = new IntPtr(lnMinSize);
            }
            if (lnMaxSize > 0)
            {
               proc.MaxWorkingSet = new IntPtr(lnMaxSize);
            }
         
            IsDbg.DbgMsg(String.Format("Updated working set: {0}", proc.ProcessName), 10, "IsMisc");
         }
         catch (System.PlatformNotSupportedException ex)
         {
            IsDbg.DbgMsg(ex, 15, "IsMisc");
         }
         catch (System.NotSupportedException ex)
         {
            IsDbg.DbgMsg(ex, 20, "IsMisc");
         }
         catch (System.InvalidOperationException ex)
         {
            IsDbg.DbgMsg(ex, 25, "IsMisc");
         }
         catch (System.Exception ex)
         { 
            IsDbg.DbgMsg(ex, 30, "IsMisc"); 
         }
      }

       /// <summary>
       /// Replaces each character of the first "Password=" value with '*' and keeps the string's
       /// length, so "Server=x;Password=abc;User=y" becomes "Server=x;Password=***;User=y". The
       /// match is case-sensitive.
       /// </summary>
       public static string HideConnectionStringPassword(string connectionString)
      {
         string hidePasswordChars = "Password=";
         int nPasswordPos = connectionString.IndexOf(hidePasswordChars);

         if (nPasswordPos == -1)
            return connectionString;

         int nEOFConnectionString = connectionString.IndexOf(';', nPasswordPos);
         int nPosStart, nLenPassword;
         // If no ';' follows, the password runs to the end of the string.
         if (nEOFConnectionString == -1)
         {
            nPosStart = nPasswordPos + hidePasswordChars.Length;
            nLenPassword = connectionString.Length - nPosStart;
         }
         else
         {
            nPosStart = nPasswordPos + hidePasswordChars.Length;
            nLenPassword = nEOFConnectionString - nPosStart;
         }
         StringBuilder hiddenConnectionString = new StringBuilder(connectionString);

         for (int i = nPosStart; i < nPosStart+nLenPassword;i++)
         {
            hiddenConnectionString[i] = '*';
         }

         return hiddenConnectionString.ToString();
      }

      /// <summary>
      /// Deletes subdirectories first, then files, then the directory itself, because Delete
      /// without arguments needs an empty directory.
      /// </summary>
      public static void RecursiveDelete(DirectoryInfo baseDir)
		{
			try
         {
            if ((!baseDir.Exists))
            {
               return; 
            }
            foreach (DirectoryInfo dir in baseDir.GetDirectories())
            {
               RecursiveDelete(dir);
            }
            FileInfo[] files = baseDir.GetFiles();
            foreach (FileInfo file in files)
            {
               // A file that cannot be deleted is skipped; the directory then stays non-empty, its
               // own Delete throws, and the outer catch leaves the rest of the tree in place.
               try
               {
                  file.IsReadOnly = false;
                  file.Delete();
               }
               catch { }
            }
            baseDir.Delete();
         }
         catch { }
      }

		/// <summary>
		/// Hashes the UTF-8 bytes of input and returns the 16-byte digest as 32 lowercase hex
		/// characters.
		/// </summary>
		public static string CalculateMd5Hash(string input)
      {
         Byte[] baseData;
         Byte[] unitData;
         Byte baseByte;
         StringBuilder md5Hash = new StringBuilder();

         using MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();

         baseData = System.Text.Encoding.UTF8.GetBytes(input);
         baseData = md5Hasher.ComputeHash(baseData);
         unitData = baseData;

         int i = 0;
         for (; i < unitData.Length; i++)
         {
            baseByte = unitData[i];
            md5Hash.Append(baseByte.ToString("x2").ToLower());
         }

         return (md5Hash.ToString());
      }

      /// <summary>
      /// Counts records from all three queries, so a firewall or antispyware entry alone also
      /// yields true.
      /// </summary>
      public static bool IsAntivirusInstalled(List<string> filters)
      {
         return DetectAntivirusApps(filters).Count > 0; 
      }

      /// <summary>
      /// Queries the SecurityCenter2 namespace on the local machine for antivirus, antispyware and
      /// firewall products, in that order. Each accepted record becomes a string such as
      /// "FirewallProduct = name state".
      /// </summary>
      public static List<string> DetectAntivirusApps(List<string> filters)
      {
         List<string> list = new List<string>();
         string scope = "\\\\" + Environment.MachineName + "\\root\\SecurityCenter2";

         try
         {
           using (var searcher = new ManagementObjectSearcher(scope, "SELECT * FROM AntivirusProduct"))
           using (ManagementObjectCollection results = searcher.Get())
           {
              foreach (ManagementObject o in results)
              {
                 using (o)
                    IsMisc.processAVRecord(list, "AntivirusProduct", o, filters);
              }
           }

           using (var searcher = new ManagementObjectSearcher(scope, "SELECT * FROM AntiSpywareProduct"))
           using (ManagementObjectCollection results = searcher.Get())
           {
              foreach (ManagementObject o in results)
              {
                 using (o)
                    IsMisc.processAVRecord(list, "AntiSpywareProduct", o, filters);
              }
           }

           using (var searcher = new ManagementObjectSearcher(scope, "SELECT * FROM FirewallProduct"))
           using (ManagementObjectCollection results = searcher.Get())
           {
              foreach (ManagementObject o in results)
              {
                 using (o)
                    IsMisc.processAVRecord(list, "FirewallProduct", o, filters);
              }
           }
         }
         catch (System.Exception ex)
         {
            StdOut.WriteLine(ex.Message);
         }

         return list;
      }

      /// <summary>
      /// A null or empty filter list accepts every record. Otherwise a record is kept when its
      /// displayName contains any filter, ignoring case. A missing displayName is treated as "",
      /// which only an empty filter string matches.
      /// </summary>
      private static void processAVRecord(List<string> result, string product, ManagementObject mo, List<string> filters)
      {
         string displayName;
         string productName = "";
         object pn = mo["displayName"];
         if (pn != null)
            productName = (string)pn;

         bool bFound = true;
         if (filters != null && filters.Count > 0)
         {
            bFound = false;
            string filter;
            foreach (var f in filters)
            {
               filter = f;

               if (productName.ToLower().Contains(filter.ToLower()))
               {
                  bFound = true;
                  break;
               }
            }
         }

         if (!bFound)
            return;

         UInt32 state = (UInt32)mo["productState"];
         string stateDetails = IsMisc.getAntivirusProductStateDetails(state);

         displayName = String.Format("{0} = {1} {2}", product, productName, stateDetails);

         result.Add(displayName);
      }


      /// <summary>
      /// States not listed leave both labels empty, so the result is ", (" followed by the decimal
      /// state and ")". Several listed states share the same labels.
      /// </summary>
      private static string getAntivirusProductStateDetails(UInt32 state)
      {
         string enabled = "";
         string updated = "";

         switch (state)
         {
            case 0x00040000:
               enabled = "Disabled";
               updated = "Up to date";
               break;
            case 0x00040010:
               enabled = "Disabled";
               updated = "Out of date";
               break;
            case 0x00041000:
               enabled = "Enabled";
               updated = "Up to date";
               break;
            case 0x00041010:
               enabled = "Enabled";
               updated = "Out of date";
               break;
            case 0x00042000:
               enabled = "Disabled";
               updated = "Up to date";
               break;
            case 0x00060000:
               enabled = "Disabled";
               updated = "Up to date";
               break;
            case 0x00060010:
               enabled = "Disabled";
               updated = "Out of date";
               break;
            case 0x00060100:
               enabled = "Disabled";
               updated = "Up to date";
               break;
            case 0x00060110:
               enabled = "Disabled";
               updated = "Out of date";
               break;
            case 0x00061000:
               enabled = "Enabled";
               updated = "Up to date";
               break;
            case 0x00061010:
               enabled = "Enabled";
               updated = "Out of date";
               break;
            case 0x00061100:
               enabled = "Enabled";
               updated = "Up to date";
               break;
            case 0x00061110:
               enabled = "Enabled";
               updated = "Out of date";
               break;
            case 0x00071000:
               enabled = "Enabled";
               updated = "Up to date";
               break;
         }

         // The raw state is appended in decimal, so the number is visible even when it has a
         // label.
         return String.Format("{0}, {1} ({2})", enabled, updated, state);
      }

   } // class
} // namespace
