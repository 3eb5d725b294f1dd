/*
 * Reads and rewrites per-user registry settings that select mail profiles and accounts, with every
 * subkey path and value name taken from StringTable.Lookup rather than written inline. The class
 * is static-only; its getters enumerate subkeys and return ArrayLists of profile names or
 * IsEmailAccount objects whose accountID is the last segment of the subkey path. The setters write
 * such a name or ID back, and SetRegistryValue and GetKeyString are the shared helpers for writing
 * a string value and for reading one that may be stored as bytes. Most methods catch every
 * exception and log it, so callers get an empty or partial list, or no change, instead of an
 * error.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using IsUtils;

namespace IsOutlook
{
   /// <summary>
   /// Utility Functions Class for Outlook
   /// </summary>
   public class IsOutlookUtils
   {
      /// <summary>
      /// Prefix for the exception message logged by SetOutlookDefaultAccount.
      /// </summary>
      private const string ClassName = "IsOutlookUtils";

      //------------------------------------------------------------ 
      // Constructor and Private Objects
      //------------------------------------------------------------ 

      //Prevent Constructing this Class as it is only for Static
      private IsOutlookUtils()
      {
      }

      //------------------------------------------------------------ 
      // Public Methods
      //------------------------------------------------------------ 

      /// <summary>
      /// This Method Sets the Outlook Default Profile
      /// </summary>
      /// <param name="strProfile">Profile Name to be current Default</param>
      /// <returns>void</returns>
      public static void SetOutlookDefautlProfile(string strProfile)
      {
         // This Sets the Subkey to the new profile to be taken as current
         SetRegistryValue(Registry.CurrentUser, StringTable.Lookup(56260), StringTable.Lookup(56223),
            strProfile);
      }

      /// <summary>
      /// This Method Sets the Outlook Default Account
      /// </summary>
      /// <param name="strProfile">Profile Name of the Account</param>
      /// <param name="strAccountID">AccountID of the default Account</param>
      /// <returns>void</returns>
      public static void SetOutlookDefaultAccount(string strProfile, string strAccountID)
      {
         // A missing profile key or value throws here (a null key or value is dereferenced) and
         // lands in the catch below, so nothing is written.
         try
         {
            using RegistryKey oHKCU_Profiles_ProfileKey =
               Registry.CurrentUser.OpenSubKey(StringTable.Lookup(55922) + strProfile + StringTable.Lookup(55834), true);

            // The stored value is treated as a byte array made of 4-byte groups; the cast throws
            // if the value has another type.
            Byte[] byValue = (Byte[])oHKCU_Profiles_ProfileKey.GetValue(StringTable.Lookup(56014));
            // The account ID is parsed as hex, e.g. "0A" gives 10; non-hex text throws
            // FormatException, which is logged.
            int iAccountID = Int32.Parse(strAccountID, System.Globalization.NumberStyles.HexNumber);
            String strTmp = String.Empty;
            int iValueLen = byValue.GetLength(0);
            int iIndex = 0;
            String strByte = String.Empty;
            String strSubTmp = String.Empty;
            // Only the first byte of each 4-byte group is compared. A group whose first byte
            // equals the account ID has its formatted text moved to the front of strTmp, and the
            // others keep their order. For example, groups starting with 1, 2 and 3 with account
            // ID 2 come out as 2, 1, 3.
            for (iIndex = 0; iIndex < iValueLen; iIndex = iIndex + 4)
            {
               strByte = byValue[iIndex].ToString(StringTable.Lookup(55993));
               strSubTmp = String.Format(StringTable.Lookup(56056), strByte);
               if (Int32.Parse(strByte, System.Globalization.NumberStyles.HexNumber) == iAccountID)
                  strTmp = strSubTmp + strTmp;
               else
                  strTmp = strTmp + strSubTmp;
            }

            // Convert.FromHexString needs strTmp to be an even-length run of hex digits; any other
            // text throws and is logged, leaving the registry unchanged.
            byte[] byData = Convert.FromHexString(strTmp);

            // The reordered bytes replace the original value under the same name.
            oHKCU_Profiles_ProfileKey.SetValue(StringTable.Lookup(56014), byData);
         }
         catch (System.Exception exp)
         {
            // Any failure in reading, parsing or writing ends here, and the caller sees no error.
            IsApp.m_evtLog.WriteException(exp, 5, ClassName + ": General exception");
         }
      }

      /// <summary>
      /// This Method Sets the Outlook Express Current Account
      /// </summary>
      /// <param name="strAccountID">AccountID of the Default Account</param>
      /// <returns>void</returns>
      //---------------------------------------------------------
      public static void SetOutlookExpressDefaultAccount(string strAccountID)
      {
         // This sets the default mail account value to the Account ID
         SetRegistryValue(Registry.CurrentUser, StringTable.Lookup(56696),
            StringTable.Lookup(56637), strAccountID);
      }

      /// <summary>
      /// This Method Gets all the available list of 
      /// Outlook Profiles for this machine to be shown
      /// </summary>
      /// <returns>Arraylist containing list of Outlook Profiles available</returns>
      public static ArrayList GetOutlookProfiles()
        {
            // Returned even on failure, so callers get an empty or partially filled list rather
            // than null.
            ArrayList arrSubKeys = new ArrayList();
            int subkeysNo = 0;
            int i = 0;
            string strSubKey = "";

            try
            {
                // Three subkeys are tried in turn. The next is opened only when the previous one
                // is missing or has no subkeys, and each rejected key is disposed before the next
                // one is opened.
                RegistryKey regPrivateProfileKey = Registry.CurrentUser.OpenSubKey(StringTable.Lookup(56584));
                subkeysNo = (regPrivateProfileKey == null) ? 0 : regPrivateProfileKey.SubKeyCount;

                if ((regPrivateProfileKey == null) || (subkeysNo == 0))
                {
                    regPrivateProfileKey?.Dispose();
                    regPrivateProfileKey = Registry.CurrentUser.OpenSubKey(StringTable.Lookup(53889));
                    subkeysNo = (regPrivateProfileKey == null) ? 0 : regPrivateProfileKey.SubKeyCount;

                    if ((regPrivateProfileKey == null) || (subkeysNo == 0))
                    {
                        regPrivateProfileKey?.Dispose();
                        regPrivateProfileKey = Registry.CurrentUser.OpenSubKey(StringTable.Lookup(54641));
                        subkeysNo = (regPrivateProfileKey == null) ? 0 : regPrivateProfileKey.SubKeyCount;
                        // The count is logged with the label of whichever branch was taken, even
                        // when this last key is missing and the count is 0.
                        IsApp.m_evtLog.WriteInformation("Found Win31 Profiles: " + subkeysNo, 60, "General exception");
                    }
                    else
                        IsApp.m_evtLog.WriteInformation("Found Win95 Profiles: " + subkeysNo, 65, "General exception");
                }
                else
                    IsApp.m_evtLog.WriteInformation("Found WinNT Profiles: " + subkeysNo, 70, "General exception");

                // The key is disposed only if one was opened; with no key the list stays empty.
                if (regPrivateProfileKey != null)
                using (regPrivateProfileKey)
                {
                    string[] arrKeys = regPrivateProfileKey.GetSubKeyNames();
                    // Bounded by the SubKeyCount read earlier, not by the length of arrKeys.
                    for (i = 0; i < subkeysNo; i++)
                    {
                        strSubKey = arrKeys[i];
                        arrSubKeys.Add(strSubKey);
                    }
                }
            }
            catch (System.Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, 10, "General exception");
            }
            return arrSubKeys;
        }

      //---------------------------------------------------------
      /// <summary>
      /// This Method Gets all the available list of 
      /// Outlook Express Accounts for this machine to be shown
      /// </summary>
      /// <returns>Arraylist containing list of Outlook Express Accounts available</returns>
      //---------------------------------------------------------
      public static ArrayList GetOutlookExpressAccounts()
        {
            // Accounts are added as they are found, so an exception partway through returns those
            // collected so far.
            ArrayList arrAccountInfo = new ArrayList();
            try
            {
                string[] arrAccounts = null;
                int accountsNo = 0;
                int i = 0;
                using RegistryKey regOutlookExpKey = Registry.CurrentUser.OpenSubKey(StringTable.Lookup(49643));
                // A missing key gives null here, and the outer catch logs it and returns an empty
                // list.
                accountsNo = regOutlookExpKey.SubKeyCount;
                arrAccounts = regOutlookExpKey.GetSubKeyNames();
                string strKey = "";
                for (i = 0; i < accountsNo; i++)
                {
                    strKey = arrAccounts[i];
                    // The per-account try lets one unreadable subkey be skipped while the loop
                    // continues with the rest.
                    try
                    {
                        using RegistryKey oAccountKey = regOutlookExpKey.OpenSubKey(strKey);
                        Object oAccountName = oAccountKey.GetValue(StringTable.Lookup(49185));
                        // Only subkeys whose value converts to the integer 3 are kept; a value
                        // that cannot be converted throws and the subkey is skipped.
                        if (oAccountName != null && (Convert.ToInt32(oAccountName) == 3))
                        {
                            IsEmailAccount oEmailAccount = new IsEmailAccount();
                            // The cast throws if the value is not a string, and a missing name
                            // makes the Length check throw; either way the subkey is skipped.
                            oEmailAccount.name = (string)oAccountKey.GetValue(StringTable.Lookup(49201));
                            if (oEmailAccount.name.Length > 0)
                            {
                                // Path.GetFileName returns the text after the last backslash of
                                // the key's full name, e.g. "...\Accounts\00000002" gives
                                // "00000002".
                                oEmailAccount.accountID = Path.GetFileName(oAccountKey.Name);
                                arrAccountInfo.Add(oEmailAccount);
                            }
                        }
                    }
                    catch (System.Exception exp)
                    {
                        // Per-account failures go only to the console, not to the event log.
                        Console.WriteLine("Exception Reading Key" + exp.Message);
                    }
                }
            }
            catch (System.Exception exp)
            {
                IsApp.m_evtLog.WriteException(exp, 15, "Exception Getting Profiles");
            }
            return arrAccountInfo;
        }

      //---------------------------------------------------------
      /// <summary>
      /// This Method Gets all the available list of 
      /// Outlook Accounts for this machine to be shown
      /// </summary>
      /// <param name="strProfile">Profile Name of the Accounts</param>
      /// <returns>Arraylist containing list of Outlook Accounts available</returns>
      //---------------------------------------------------------
      public static ArrayList GetOutlookAccounts(string strProfile)
        {
            ArrayList arrAccountInfo = new ArrayList();
            try
            {
                string[] arrAccounts;
                // The profile name is spliced between two looked-up path parts; an unknown profile
                // leaves the key null and the outer catch logs it.
                string strBase = StringTable.Lookup(49728) + strProfile + StringTable.Lookup(50279);
                using RegistryKey oHK_OutlookAdvancedKey = Registry.CurrentUser.OpenSubKey(strBase);
                int iAccount = 0;

                iAccount = oHK_OutlookAdvancedKey.SubKeyCount;
                arrAccounts = oHK_OutlookAdvancedKey.GetSubKeyNames();
                int i = 0;
                for (i = 0; i < iAccount; i++)
                {
                    String strACBase = arrAccounts[i];
                    try
                    {
                        using RegistryKey oHK_AccountKey = oHK_OutlookAdvancedKey.OpenSubKey(strACBase);
                        // A subkey counts as an account only when this value exists; its content
                        // is not checked.
                        if (oHK_AccountKey.GetValue(StringTable.Lookup(50245)) != null)
                        {
                            IsEmailAccount oEmailAccount = new IsEmailAccount();
                            // GetKeyString is used because the name may be stored as bytes rather
                            // than as a string.
                            oEmailAccount.name = GetKeyString(oHK_AccountKey, StringTable.Lookup(50224));
                            oEmailAccount.accountID = Path.GetFileName(oHK_AccountKey.Name);
                            arrAccountInfo.Add(oEmailAccount);
                        }
                    }
                    catch (System.Exception exp)
                    {
                        Console.WriteLine("Exception Reading Key in Outlook: " + exp.Message);
                    }
                }
            }
            catch (System.Exception exp)
            {
                IsApp.m_evtLog.WriteException(exp, 20, "Exception Getting Profiles");
            }
            return arrAccountInfo;
        }

      //---------------------------------------------------------
      private static void SetRegistryValue(RegistryKey oRootKey, string strSubKey, string strValueName, string strValue)
      {
         // CreateSubKey opens the key for writing, creating it and any missing parents first.
         using (RegistryKey oKey = oRootKey.CreateSubKey(strSubKey))
         {
            if (oKey != null)
               oKey.SetValue(strValueName, strValue);
         }
      }

      //---------------------------------------------------------
      private static string GetKeyString(RegistryKey key, string valueName)
      {
         // A missing value gives null and ends as an empty string.
         object oValue = key.GetValue(valueName);
         byte[] byValue = oValue as byte[];
         if (byValue != null)
            return Encoding.Unicode.GetString(byValue).TrimEnd('\0');
         return (oValue == null) ? string.Empty : oValue.ToString();
      }

      //---------------------------------------------------------
      public enum eOfficeApp
      {
         /// <summary>
         /// Values run 0 to 4 in declaration order; casting any other integer to this type still
         /// succeeds and yields an unnamed value.
         /// </summary>
         eOfficeApp_Word = 0,
         eOfficeApp_Excel = 1,
         eOfficeApp_Outlook = 2,
         eOfficeApp_Access = 3,
         eOfficeApp_PowerPoint = 4
      }

      //---------------------------------------------------------
      public enum eOfficeVersion
      {
         /// <summary>
         /// Values rise by one with each release named, so comparisons such as greater-than follow
         /// release order.
         /// </summary>
         eOfficeVersion_Unknown = 0, // Unknown version
         eOfficeVersion_95 = 1, // Office95
         eOfficeVersion_97 = 2, // Office97
         eOfficeVersion_2000 = 3, // Office2000
         eOfficeVersion_XP = 4, // OfficeXP
         eOfficeVersion_2003 = 5, // Office2003
         eOfficeVersion_2007 = 6, // Office2007
         eOfficeVersion_2010 = 7 // Office 2010
      }
   }
}
