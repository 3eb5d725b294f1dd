/*
 * Checks license keys for extension and portal products and converts portal key strings into and
 * out of license info lists. ValidateExtensionLicense sets up a QlmLicense and decodes the key
 * locally. It then uses the product status bits to decide whether to ask the server, reload the
 * key from the server, or both, and finally validates the reloaded key. The two Release methods
 * set up fixed products 11 and 12 and validate the key they fetch. The static helpers split
 * "activation|computer" pairs and join them back into delimited strings. Results from the server
 * stay in the instance fields LastServerError and LastServerMessage after each call returns.
 */
namespace QLM.Internal
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using QlmLicenseLib;
   using QlmSharedLib;
   using QLM.Internal;

   public partial class LicenseCheck
   {
      /// <summary>
      /// Returns whether the extension license is usable. _license stays null if both keys are
      /// empty or if CreateLicenseObject throws.
      /// </summary>
      public bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo, out QlmLicense _license)
      {
         bool bRes = true;
         string message = System.String.Empty;
         licenseInfo = new LicenseInfo();
         _license = null;
         if (String.IsNullOrEmpty(activationKey) && String.IsNullOrEmpty(computerKey))
         {
            // The major and minor versions are joined with no separator, so 2 and 10 read as
            // "210".
            licenseInfo.ErrorMessage = StringTable.Resolve(117083) + productID + StringTable.Resolve(117230) + majorVersion + minorVersion + StringTable.Resolve(117559);
            return false;
         }

         licenseInfo.ActivationKey = activationKey;
         licenseInfo.ComputerKey = computerKey;

         // The status bits below set these two flags, which decide the server round trips that
         // follow.
         bool reloadFromServer = false;
         bool validateOnServer = false;

         try
         {
            _license = LicenseCheck.CreateLicenseObject(false);

            _license.UserName = this.ContactEmail;
            this.InitLicenseForQlm(_license);

            // The logged engine, location and app name are the values left by InitLicenseForQlm,
            // before the assignments below overwrite them.
            LogFile.WriteLine(4, 85, StringTable.Resolve(122859), String.Format(StringTable.Resolve(120479), _license.Engine, _license.StoreActivationLocation, _license.AppName));

            // These assignments come after InitLicenseForQlm, so they take the place of anything
            // it set. 720 cache hours equals 30 days.
            _license.Engine = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
            _license.DefineProduct(productID, StringTable.Resolve(126972), majorVersion, minorVersion, "", "");
            _license.PublicKey = publicKey;
            _license.IsLicenseHandler = false;
            _license.StoreActivationLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
            _license.Database = this.LicenseOwnerName;
            _license.AppName = StringTable.Resolve(122743);
            _license.UseOfflineFile = true;
            _license.Algorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
            _license.ShowUserInterface = false;
            _license.RequiresServerSideLogin = true;
            _license.CacheExpiryHours = 720;
            string licenseKey = String.Empty;

            // The computer key is used when present, and the activation key only when it is empty.
            string fullKey = computerKey;
            if (String.IsNullOrEmpty(fullKey))
            {
               fullKey = activationKey;
            }

            message = _license.GetKeyInfoFast(fullKey, computerID, true, true);

            // The status, expiry and duration are read right after GetKeyInfoFast, so they
            // describe fullKey as decoded for computerID.
            int iProductStatus = (int)_license.ProductStatus;
            licenseInfo.ProductStatus = iProductStatus;
            licenseInfo.ExpiryDate = _license.ExpiryDate;
            licenseInfo.LicenseDuration = _license.LicenseDuration;
            licenseInfo.ErrorMessage = message;

            // Bit 512 is read once and checked in two different branches below.
            bool needsUpdate = this.HasFlag(iProductStatus, 512);

            // The branches are tested in order and the first match wins. A status of 12 (bits 4
            // and 8) is rejected here and makes no server call.
            if (this.HasFlag(iProductStatus, 8) || this.HasFlag(iProductStatus, 16) || this.HasFlag(iProductStatus, 256) || this.HasFlag(iProductStatus, 128))
            {
               bRes = false;
            }
            else if (this.HasFlag(iProductStatus, 4))
            {
               // Bits 4 and 64 together allow 24 hours of grace. If the expiry was at 10:00
               // yesterday, then at 09:00 today 23 hours have passed and the result is true; at
               // 11:00 it is 25 hours and false. A reload follows either way.
               if (this.HasFlag(iProductStatus, 64))
               {
                  // allow one day of grace after the expiry date
                  TimeSpan elapsed = DateTime.Now - _license.ExpiryDate;
                  if (elapsed.TotalHours < 24d)
                  {
                     bRes = true;
                  }
                  else
                  {
                     bRes = false;
                  }
                  reloadFromServer = true;
               }
               else if (needsUpdate)
               {
                  reloadFromServer = true;
               }
               else
               {
                  validateOnServer = true;
               }
            }
            else if (this.HasFlag(iProductStatus, 32))
            {
               // Bit 32 rejects the license for now, but the reload below can still turn the
               // result back to true.
               bRes = false;
               validateOnServer = true;
               reloadFromServer = true;
            }
            else if (needsUpdate)
            {
               bRes = false;
               reloadFromServer = true;
            }
            else if (this.HasFlag(iProductStatus, 2))
            {
               validateOnServer = true;
            }

            if (validateOnServer)
            {
               ILicenseInfo licenseInfoServer = new LicenseInfo();
               // The error code and message are written straight into the instance fields, so
               // callers can read them after this method returns.
               bool ok = _license.ValidateLicenseWithError(String.Empty, activationKey, computerKey, computerID, Global.QLMSERVER_URL, false, out licenseInfoServer, out this.LastServerError, out this.LastServerMessage);
               if (ok == false)
               {
                  // A computer key mismatch leads to a reload. The server's code and message take
                  // the place of the local message.
                  if (this.LastServerError == EServerErrorCode.License_ComputerKeyMismatch)
                  {
                     reloadFromServer = true;
                  }

                  licenseInfo.ErrorCode = this.LastServerError;
                  licenseInfo.ErrorMessage = this.LastServerMessage;

                  bRes = false;
               }

               if (this.LastServerError == EServerErrorCode.NoError)
               {
                  // The |= keeps a reload that was already requested. A reload is added when the
                  // server reports no expiry (MinValue), a consumer message, or a days-left value
                  // other than -1.
                  reloadFromServer |= licenseInfoServer.DateExpire == DateTime.MinValue || string.IsNullOrEmpty(licenseInfoServer.ConsumerMessage) == false || licenseInfoServer.CheckLicenseDaysLeft() != -1;
               }
            }

            if (reloadFromServer)
            {
               // licenseKey starts empty and is filled through ref. licenseInfo is then replaced
               // by the object from ValidateLicenseWithPublicKey, so the keys and status copied
               // into it earlier are dropped unless that call sets them again.
               _license.RetrieveConsumerMesaage(String.Empty, activationKey, computerID, ref licenseKey);
               bRes = _license.ValidateLicenseWithPublicKey(licenseKey, out licenseInfo, out this.LastServerMessage);

               // The same 24-hour grace is applied, this time using the expiry date from the
               // reloaded license.
               if (licenseInfo.ErrorCode == EServerErrorCode.License_Expired)
               {
                  // allow one day of grace after the expiry date
                  TimeSpan elapsed = DateTime.Now - licenseInfo.ExpiryDate;
                  if (elapsed.TotalHours < 24d)
                  {
                     bRes = true;
                  }
                  else
                  {
                     bRes = false;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // Any failure, from either the local or the server steps, is logged at level 1 and
            // makes the result false.
            LogFile.WriteLine(1, 90, StringTable.Resolve(122859), StringTable.Resolve(126574) + ex.Message);
            bRes = false;
         }

         return bRes;
      }

      /// <summary>
      /// Sets up product 11 with a public key from the string table, fetches the key for
      /// portalLicenseKey and validates it. Clears the computerKey field. If anything throws, it
      /// returns false, and licenseInfo is null when the failure comes before its assignment.
      /// </summary>
      public bool ReleasePortalLicense(string portalLicenseKey, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
      {
         bool bRes = false;
         errorMsg = String.Empty;
         this.computerKey = String.Empty;
         licenseInfo = null;
         try
         {
            QlmLicense license = LicenseCheck.CreateLicenseObject(false);
            this.InitLicenseForQlm(license);
            license.Engine = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
            license.UserName = this.ContactEmail;
            license.DefineProduct(11, StringTable.Resolve(124328), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Resolve(124397));
            license.PublicKey = StringTable.Resolve(124358);
            license.IsLicenseHandler = false;
            license.StoreActivationLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
            license.Database = this.LicenseOwnerName;
            license.AppName = StringTable.Resolve(123957);
            license.UseOfflineFile = true;
            license.Algorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
            license.ShowUserInterface = false;
            license.ClientVersion = this.ClientVersion;
            string licenseKey = String.Empty;
            // An empty first argument is passed. The licenseKey that comes out is the one
            // validated next.
            license.GetKeyInfo(String.Empty, portalLicenseKey, computerID, out licenseKey);
            licenseInfo = new LicenseInfo();
            bRes = license.ValidateLicenseWithPublicKey(licenseKey, out licenseInfo, out errorMsg);

         }
         catch { }

         return bRes;
      }

      /// <summary>
      /// Works the same as ReleasePortalLicense but uses product 12 and its own resolved name,
      /// public key and app strings.
      /// </summary>
      public bool ReleasePortalCAL(string portalCAL, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
      {
         bool bRes = false;
         errorMsg = String.Empty;
         this.computerKey = String.Empty;
         licenseInfo = null;
         try
         {
            QlmLicense license = LicenseCheck.CreateLicenseObject(false);

            this.InitLicenseForQlm(license);

            license.Engine = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
            license.UserName = this.ContactEmail;
            license.DefineProduct(12, StringTable.Resolve(124108), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Resolve(124701));
            license.PublicKey = StringTable.Resolve(124449);
            license.IsLicenseHandler = false;
            license.StoreActivationLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
            license.Database = this.LicenseOwnerName;
            license.AppName = StringTable.Resolve(124058);
            license.UseOfflineFile = true;
            license.Algorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
            license.ShowUserInterface = false;
            license.ClientVersion = this.ClientVersion;

            string licenseKey = String.Empty;
            license.GetKeyInfo(String.Empty, portalCAL, computerID, out licenseKey);

            licenseInfo = new LicenseInfo();
            bRes = license.ValidateLicenseWithPublicKey(licenseKey, out licenseInfo, out errorMsg);

         }
         catch { }

         return bRes;
      }

      /// <summary>
      /// When the header string appears, the key is split on '|': "A|B" gives activation A and
      /// computer B, and "A||C" falls through to C because the second part is empty. With the
      /// header but no '|', activationKey stays empty and computerKey is the whole trimmed input.
      /// Without the header, both outputs are the trimmed input. A null input throws at Trim.
      /// </summary>
      static public void ExtractPortalLicenses(string portalLicenseKey, out string activationKey, out string computerKey)
      {
         activationKey = String.Empty;
         computerKey = portalLicenseKey.Trim();
         char[] delimitChars = {'|'};
         // The header check and the split both use the untrimmed input, and only the parts that
         // come out are trimmed.
         bool hasHeader = portalLicenseKey.Contains(StringTable.Resolve(123197));
         if (hasHeader)
         {
            string[] words = portalLicenseKey.Split(delimitChars);
            if (words != null && words.Length > 1)
            {
               activationKey = words[0].Trim();
               computerKey = words[1].Trim();
               if (words.Length > 2 && String.IsNullOrEmpty(computerKey))
               {
                  computerKey = words[2].Trim();
               }
            }
         }
         else
         {
            activationKey = computerKey;
         }
      }

      /// <summary>
      /// Splits on every comma or semicolon and drops empty pieces, so "k1,,k2;" yields two
      /// entries. Each entry is parsed by ExtractPortalLicenses into a new LicenseInfo holding only
      /// the two keys.
      /// </summary>
      static public List<QlmLicenseLib.ILicenseInfo> ConvertPortalUserLicensesFromCsvToList(string portalLicenseKeys)
      {
         const string QLM_HUBPORTAL_DELIMIT = ",;";
         List<QlmLicenseLib.ILicenseInfo> licenseList = new List<QlmLicenseLib.ILicenseInfo>();
         char[] delimitChars = QLM_HUBPORTAL_DELIMIT.ToCharArray();
         string[] words = portalLicenseKeys.Split(delimitChars, System.StringSplitOptions.RemoveEmptyEntries);
         for (int i = 0; i < words.Length; i++)
         {
            string portalLicenseKey = words[i];
            string activationKey, computerKey;
            ExtractPortalLicenses(portalLicenseKey, out activationKey, out computerKey);
            ILicenseInfo licenseInfo = new LicenseInfo();
            licenseInfo.ActivationKey = activationKey;
            licenseInfo.ComputerKey = computerKey;

            licenseList.Add(licenseInfo);
         }

         return licenseList;
      }

      /// <summary>
      /// Joins each entry's activation and computer keys through the resolved format string.
      /// Nothing is added between entries here, so any separator must come from that format. An
      /// empty list gives an empty string.
      /// </summary>
      static public string ConvertPortalUserLicensesFromListToCsv(List<ILicenseInfo> licenseInfoList, bool skipInvalidLicenses)
      {
         string licenseKeys = string.Empty;
         foreach (ILicenseInfo licenseInfo in licenseInfoList)
         {
            // Only entries with ReturnStatus.Error are skipped, and only when skipInvalidLicenses
            // is set.
            if (skipInvalidLicenses && licenseInfo.ReturnStatus == ReturnStatus.Error)
            {
               continue;
            }

            licenseKeys += String.Format(StringTable.Resolve(123173), licenseInfo.ActivationKey, licenseInfo.ComputerKey);
         }

         return licenseKeys;
      }
   }
}
