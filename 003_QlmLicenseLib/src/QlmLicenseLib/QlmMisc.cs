/*
 * Helpers for a licensing library. On Windows, they grant and check access rights for the
 * "Everyone" account on a shared application-data folder, and they print the result to the
 * console. They also read XML attributes with a fallback value and build a sorted, de-duplicated
 * list of country names. Deactivation codes are made by MD5-hashing an activation key, a computer
 * ID, another key and a timestamp. A code is verified by recomputing it for a few candidate dates
 * and comparing.
 */
using System;
using System.IO;
using System.Globalization;
using System.Net.Security;
using System.Collections.Generic;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Security.Permissions;
using System.Runtime.InteropServices;

using System.Xml;
using System.Text;

namespace QlmLicenseLib
{
public class QlmMisc
{
  /// <summary>
  /// Extra country names merged into the result of GetCountries. Several names appear twice here,
  /// and some are also produced from culture data, but the Contains check in GetCountries keeps
  /// each name only once.
  /// </summary>
  private static String[] m_Countries = { "Albania",
                                  "Algeria",
                                  "Angola",
                                  "Argentina",
                                  "Aruba",
                                  "Aruba",
                                  "Australia",
                                  "Austria",
                                  "Canada",
                                  "France",
                                  "French Polynesia",
                                  "Germany",
                                  "Greece",
                                  "Hong Kong",
                                  "Indonesia",
                                  "Japan",
                                  "Luxembourg",
                                  "Macau",
                                  "Malawi",
                                  "Mexico",
                                  "Monaco",
                                  "Netherlands",
                                  "New Zealand",
                                  "Philippines",
                                  "Romania",
                                  "Russia",
                                  "Serbia and Montenegro",
                                  "Singapore",
                                  "Slovakia",
                                  "Slovenia",
                                  "Spain",
                                  "Taiwan",
                                  "Tunisia",
                                  "United Kingdom",
                                  "United States",
                                  "Afghanistan",
                                  "Albania",
                                  "Algeria",
                                  "American Samoa",
                                  "Andorra",
                                  "Angola",
                                  "Anguilla",
                                  "Antarctica",
                                  "Antigua And Barbuda",
                                  "Antilles, Netherlands",
                                  "Argentina"
                                  };

    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public static void FixRSAPermissions()
  {
      // The folder is found by combining the machine-wide application data folder with a fixed
      // subfolder name. AreRSAPermissionsOk builds the same path the same way.
      string sExecutableFilesDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      sExecutableFilesDir = Path.Combine(sExecutableFilesDir, "quick-license-manager");
      bool blnKeyExists = Directory.Exists(sExecutableFilesDir);
      if (blnKeyExists)
      {   
            DirectoryInfo dInfo = new DirectoryInfo(sExecutableFilesDir);
            string sErr = string.Empty;
            FileSystemRights rights = new FileSystemRights();
            // The rights are combined with bitwise OR. They allow listing, creating files,
            // appending data, and reading or writing attributes and permissions; they do not grant
            // deleting or taking ownership.
            rights = (FileSystemRights.AppendData | 
                        FileSystemRights.CreateFiles | 
                        FileSystemRights.ListDirectory | 
                        FileSystemRights.ReadAttributes |
                        FileSystemRights.ReadExtendedAttributes | 
                        FileSystemRights.ReadPermissions | 
                        FileSystemRights.WriteAttributes |
                        FileSystemRights.WriteExtendedAttributes);

            // InheritanceFlags.None and PropagationFlags.None make the new rule apply to the
            // folder itself, not to the files or subfolders under it.
            bool ret = QlmMisc.AddDirectorySecurity(dInfo, @"Everyone", rights, InheritanceFlags.None, PropagationFlags.None, 
              AccessControlType.Allow, ref sErr); 
            if (!ret)
            {
              Console.WriteLine(sErr);
            }
            else
            {
              Console.WriteLine("All RSA Key permissions seem ok...");
            }
      }
      else
      {
        Console.WriteLine("RSA Key does not exist ({0}).", sExecutableFilesDir);
      }
  }

  [System.Runtime.Versioning.SupportedOSPlatform("windows")]
  public static Boolean AreRSAPermissionsOk()
  {
    Boolean ret = false;    
    string sExecutableFilesDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
    sExecutableFilesDir = Path.Combine(sExecutableFilesDir, "quick-license-manager");
    bool blnKeyExists = Directory.Exists(sExecutableFilesDir);
    if (blnKeyExists)
    {   
          DirectoryInfo dInfo = new DirectoryInfo(sExecutableFilesDir);
          string sErr = string.Empty;
          // A true result only means that some rule names "Everyone"; which rights it grants are
          // not compared.
          ret = CheckDirectorySecurity(dInfo, @"Everyone", ref sErr); 
    }
    else
    {
      Console.WriteLine("RSA Key does not exist ({0}).", sExecutableFilesDir);
    }
    return ret;
  }

  // returns value of formerly typed attribute as a string, or the provided Default if none found
  public static String GetStringAttribute(XmlNode xmlNode, String strAttribute, String strDefault)
  {    
    String ret = strDefault;
    try
    {
      // An XmlNode that is not an element has a null Attributes collection. Indexing it throws,
      // and the empty catch then leaves the default in place.
      if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
      {   
        ret = xmlNode.Attributes[strAttribute]!.Value!;
      }  
    }
    catch { }

    return ret;   
  }

  public static List<String> GetCountries()
  {
    List<String> list = new List<String>(); 
    CultureInfo[] cultures = null; 
    try
    {
      // SpecificCultures is used because RegionInfo needs a culture with a region. Names that
      // RegionInfo still rejects are skipped by the inner catch.
      cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);  
      for (int i = 0; i < cultures.Length; i++)
      {
        CultureInfo culture = cultures[i];
        try
        {
          RegionInfo region = new RegionInfo(culture.Name);
          // Many cultures share one region, so the English region name is added only on its first
          // occurrence.
          if (!list.Contains(region.EnglishName)) list.Add(region.EnglishName);
        }
        catch { }
      }
      foreach (String c in m_Countries) if (!list.Contains(c)) list.Add(c);
      // The list is sorted with the default culture-sensitive string comparison. If any step
      // throws, the outer catch returns whatever was collected so far, possibly unsorted.
      list.Sort();

      foreach (String s in list) Console.WriteLine(s);
    }
    catch { }
    return list;
  }

  [System.Runtime.Versioning.SupportedOSPlatform("windows")]
  public static bool AddDirectorySecurity(DirectoryInfo dInfo, string account, FileSystemRights rights, InheritanceFlags inheritanceFlags, 
                                          PropagationFlags propagationFlags, AccessControlType controlType, ref string errorMessage)
  {
    bool ret = false;
    try
    {
      DirectorySecurity dSecurity = dInfo.GetAccessControl();
      // The rule is added to the security descriptor read from disk. Nothing changes on disk until
      // SetAccessControl writes it back.
      dSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, inheritanceFlags, propagationFlags, controlType));
      dInfo.SetAccessControl(dSecurity);
      ret = true;
    }
    catch (Exception e)
    {
      // Error text is appended, not assigned, so a caller can gather messages from several calls
      // in one string.
      errorMessage += e.ToString();
    }
    return(ret);
  }

  [System.Runtime.Versioning.SupportedOSPlatform("windows")]
  public static bool CheckDirectorySecurity(DirectoryInfo dInfo, string account, ref string errorMessage)
  {    
    bool ret = false;
    try
    {
      DirectorySecurity dSecurity = dInfo.GetAccessControl();
      // Both explicit and inherited rules are read, with identities translated to NTAccount names
      // such as "Everyone". The name comparison on the next line ignores case.
      AuthorizationRuleCollection rules = dSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
      foreach (FileSystemAccessRule rule in rules)
      {
          if (String.Compare(rule.IdentityReference.Value, account, true) == 0) 
          {
            return true;
          }
      }
    }
    catch (Exception e)
    {
      errorMessage += e.ToString();
    }
    return(ret);
  }

  [System.Runtime.Versioning.SupportedOSPlatform("windows")]
  public static bool AddFileSecurity(string FileName, string Account, FileSystemRights Rights, 
                                     AccessControlType ControlType, ref string errorMessage)
  {
    bool ret = false;
    try
    {
      FileInfo file = new FileInfo(FileName);
      FileSecurity fileSecurity = file.GetAccessControl();
      // This overload of FileSystemAccessRule has no inheritance flags, as suits a file rule.
      fileSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
      file.SetAccessControl(fileSecurity);
      ret = true;
    }
    catch (Exception e)
    {
      errorMessage += e.ToString();
    }
    return(ret);
  }

  public static String CreateDeactivationCode(String activationKey, String computerID, String ckey, DateTime dt)
  {
    // The timestamp includes milliseconds, so the hash only matches if the verifier passes exactly
    // the same DateTime value, down to the millisecond.
    String sdt = dt.ToString("yyyy-MM-dd hh:mm:ss.fff");

    // Dashes are removed from the activation key before the fields are joined with "_;_", so
    // "AB-CD" and "ABCD" produce the same code.
    return(CalculateMd5Hash($"{activationKey.Replace("-", "")}_;_{computerID}_;_{ckey}_;_{sdt}"));
  }

  public static bool VerifyDeactivationCode(String activationKey, String computerID, String ckey, String deactivationCode)
  {
    bool ret = true;
    try 
    {
      // The current time is tried first, then one day earlier, then one day later. The method
      // stops at the first match, and any exception makes the result false.
      if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now))
      {
        if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now.AddDays(-1.0d)))
        {
          ret = VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now.AddDays(1.0d));
        }
      }
    }
    catch 
    {
      ret = false;
    }
    return(ret);
  }

  public static bool VerifyDeactivationCode(String activationKey, String computerID, String ckey, String deactivationCode, DateTime dt)
  {
    bool ret = false;
    String tok = QlmMisc.CreateDeactivationCode(activationKey, computerID, ckey, dt);
    // String.Equals is ordinal and case-sensitive, so the supplied code must use the same
    // uppercase hex that CalculateMd5Hash produces.
    if (String.Equals(tok, deactivationCode)) ret = true;
    return(ret);
  }

  public static String CalculateMd5Hash(String input)
  {
    // step 1, calculate MD5 hash from input
    MD5 md5 = MD5.Create();
    // With ASCII encoding, each non-ASCII character becomes '?' before hashing, so inputs that
    // differ only in such characters hash the same.
    byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
    byte[] hash = md5.ComputeHash(inputBytes);
    // step 2, convert byte array to hex string
    StringBuilder sb = new StringBuilder();
    for (int i = 0; i < hash.Length; i++)
    {
      // Each of the 16 hash bytes becomes two uppercase hex digits (for example, byte 10 becomes
      // "0A"), giving a 32-character string.
      sb.Append(hash[i].ToString("X2"));
    }
    return sb.ToString();
  }

}

} // ns
