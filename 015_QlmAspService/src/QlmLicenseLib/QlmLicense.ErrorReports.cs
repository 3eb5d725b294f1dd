/*
 * Groups license-type checks, key deletion across storage locations, analytics publishing, a
 * server request with key fallback, a terminal-server instance check and builders for encrypted
 * error responses. The two key-deletion methods save the current store setting, switch it to file,
 * registry and common-data in turn, delete at each, and restore the setting in a finally block.
 * Analytics publishing first gets a unique key from the analytics object. If that key is non-blank
 * it updates the server entry; otherwise it adds a new entry and stores the key the server hands
 * back. The error builders create an XML document with a root, a response node holding encrypted
 * text plus the URL, and status nodes. Several paths swallow exceptions and fall back to defaults.
 */
using System;
using System.Collections;

namespace QlmLicenseLib
{
   public partial class QlmLicense
   {
      /// <summary>
      /// True only for PermanentGeneric and Trial; every activation type and any other value return
      /// false. It reads no instance state.
      /// </summary>
      public bool IsGenericLicense(ELicenseType licenseType)
      {
         // Checks to see if the license type is a generic type
         return ((licenseType == ELicenseType.PermanentGeneric) ||
                  (licenseType == ELicenseType.Trial));
      }

      public static bool IsAnActivationLicense(ELicenseType licenseType)
      {
         // Lists nine activation variants: plain, subscription and trial, each in a base, cloud
         // and floating form. The generic types return false.
         return ((licenseType == ELicenseType.Activation) ||
                  (licenseType == ELicenseType.SubscriptionActivation) ||
                  (licenseType == ELicenseType.TrialActivation) ||
                  (licenseType == ELicenseType.PermanentCloudActivation) ||
                  (licenseType == ELicenseType.SubscriptionCloudActivation) ||
                  (licenseType == ELicenseType.TrialCloudActivation) ||
                  (licenseType == ELicenseType.PermanentFloatingActivation) ||                  
                  (licenseType == ELicenseType.SubscriptionFloatingActivation) ||                  
                  (licenseType == ELicenseType.TrialFloatingActivation));
      }

      public void ClearValidationResults()
      {
         // just clear all internal variables that keep track of license information 
         netLicenseMgr.ClearValidation();
      }

      public void DeleteAllKeys()
      {
         // The caller's store setting is captured first so it can be put back whatever happens.
         // Each delete call is preceded by SetStoreKeysTo, and that set-then-delete order is what
         // points each delete at a different store.
         EStoreKeysTo storeKeysTo = GetStoreKeysTo();

         // One catch covers all three steps, so if an earlier store throws, the later stores are
         // not attempted.
         try
         {
            // Delete from file on file system
            SetStoreKeysTo(EStoreKeysTo.EFile);
            DeleteRegistryKeys(this);

            // Delete from registry
            SetStoreKeysTo(EStoreKeysTo.ERegistry);
            DeleteRegistryKeys(this);           
            
            // Delete from the ACT folder in current user location
            SetStoreKeysTo(EStoreKeysTo.EFileCommonData);
            DeleteRegistryKeys(this);            
         }
         catch
         {
         }
         finally
         {
            // Restores the caller's store setting even after a swallowed failure.
            SetStoreKeysTo(storeKeysTo);
         }
      }

      public void DeleteComputerKeys()
      {
         // One error variable is passed by ref to all three calls.
         string sError = null;

         EStoreKeysTo storeKeysTo = GetStoreKeysTo();

         try
         {
            // Delete keys from app data folder
            SetStoreKeysTo(EStoreKeysTo.EFile);
            // The same four flags are used for every store, so only the selected location differs
            // between the calls.
            DeleteKeysInCurrentFolder(false, true, false, false, ref sError);
            
            // Delete keys from current user registry
            SetStoreKeysTo(EStoreKeysTo.ERegistry);
            DeleteKeysInCurrentFolder(false, true, false, false, ref sError);

            // Delete keys from current user ACT folder 
            SetStoreKeysTo(EStoreKeysTo.EFileCommonData);
            DeleteKeysInCurrentFolder(false, true, false, false, ref sError);
         }
         catch
         {
         }
         finally
         {
            SetStoreKeysTo(storeKeysTo);
         }
      }

      /// <summary>
      /// Public access to send analytics to the server. The function tries to determine if the computer key or activation key should be used
      /// </summary>
      /// <param name="activationKey">The activation key.</param>
      /// <param name="computerKey">The computer key.</param>
      /// <param name="computerID">The computer id.</param>
      /// <param name="customData1">Custom Data1.</param>
      /// <param name="customData2">Custom Data2.</param>
      /// <param name="customData3">Custom Data3.</param>
      public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID, string customData1, string customData2, string customData3)
      {
         // When publishAnalytics is false the whole method does nothing.
         if (publishAnalytics)
         {
            try
            {
               LogMessage.WriteTraceLine(ETraceLevel.EDetailed, 225, cnQseProduct, "PublishAnalyticsToServer: Enter" + string.Format("{0}", computerID));

               // Get an instance of analytics and ask it to do the job
               QlmAnalytics qlmAnalytics = GetQlmAnalytics();

               string json = null;

               // Returns the unique key and fills json by ref. That json is later handed to
               // StoreUniqueKey, or logged if the add fails.
               string analyticsUniqueKey = EncryptionUtils.GenerateUniqueEncryptedString(qlmAnalytics, ref json);

               // Verify if we have a computer key or an activation key
               bool usingActivationKey = !string.IsNullOrWhiteSpace(computerKey);

               // The computer key wins whenever it is non-blank; usingActivationKey is true in
               // exactly that case. Example: computerKey "" and activationKey "A" give key "A".
               string key = usingActivationKey ? computerKey : activationKey;

               // The registered flag of the chosen key is sent on both the update and the add
               // path.
               bool registered = IsRegisteredLicenseKey(key);

               LogMessage.WriteTraceLine(ETraceLevel.EDetailed, 230, cnQseProduct, "PublishAnalyticsToServer: analyticsUniqueKey: " + analyticsUniqueKey);

               // A non-blank unique key selects the update path; a blank one falls through to
               // adding a new entry.
               if (!string.IsNullOrWhiteSpace(analyticsUniqueKey))
               {
                  LogMessage.WriteTraceLine(ETraceLevel.EDetailed, 480, cnQseProduct, "PublishAnalyticsToServer: analytics has unique string: " + analyticsUniqueKey);

                  if (qlmAnalytics.UpdateAnalyticsEntry(analyticsUniqueKey, DefaultWebServiceUrl, qlmAnalytics.ProductID, UIFramework, computerID, activationKey, computerKey, registered, FileVersion, LimitTerminalServerInstances, PublishAnalytics, customData1, customData2, customData3))
                  {
                     LogMessage.WriteTraceLine(ETraceLevel.EDetailed, 500, cnQseProduct, "PublishAnalyticsToServer: " + analyticsUniqueKey);
                  }
                  else
                  {
                     LogMessage.WriteTraceLine(ETraceLevel.EMinimal, 505, cnQseProduct, "PublishAnalyticsToServer: Not Successful.");
                  }
               }
               else
               {
                  LogMessage.WriteTraceLine(ETraceLevel.EDetailed, 475, cnQseProduct, "PublishAnalyticsToServer: analytics has no unique string");

                  // On success, AddAnalyticsEntry fills analyticsUniqueKey by ref. Only then is
                  // the key stored together with json.
                  if (qlmAnalytics.AddAnalyticsEntry(DefaultWebServiceUrl, qlmAnalytics.ProductID, UIFramework, computerID, activationKey, computerKey, registered, FileVersion, LimitTerminalServerInstances, PublishAnalytics, customData1, customData2, customData3, ref analyticsUniqueKey))
                  {
                     LogMessage.WriteTraceLine(ETraceLevel.EDetailed, 485, cnQseProduct, "PublishAnalyticsToServer: " + analyticsUniqueKey);
                     qlmAnalytics.StoreUniqueKey(analyticsUniqueKey, ref json);
                  }
                  else
                  {
                     LogMessage.WriteTraceLine(ETraceLevel.EMinimal, 490, cnQseProduct, "PublishAnalyticsToServer: Not Successful. Data can not be added to the server " + json);
                  }
               }
            }
            catch (Exception ex)
            {
               // Failures are written to the license log and to System.Diagnostics.Trace, and are
               // not rethrown.
               LogMessage.WriteTraceLine(ETraceLevel.EMinimal, 240, cnQseProduct, "PublishAnalyticsToServer: Exception: " + ex.Message);
               System.Diagnostics.Trace.WriteLine(ex.Message);
            }
         }
      }

      public void UnpublishAnalyticsFromServer()
      {
         // Like publishing, this does nothing unless publishAnalytics is set.
         if (publishAnalytics)
         {
            string aResponse = null;

            try
            {
               // Get an instance of analytics and ask it to do the job
               QlmAnalytics qlmAnalytics = GetQlmAnalytics();

               // aResponse first receives the json from key generation and is then reused as the
               // response buffer for the removal.
               string analyticsUniqueKey = EncryptionUtils.GenerateUniqueEncryptedString(qlmAnalytics, ref aResponse);

               // A blank unique key means there is no entry to remove, so no server call is made.
               // Any exception is swallowed.
               if (!string.IsNullOrWhiteSpace(analyticsUniqueKey))
               {
                  qlmAnalytics.RemoveAnalyticsEntry(analyticsUniqueKey, ref aResponse);
               }
            }
            catch
            {
            }
         }
      }

      internal string RequestWithFallback(string productId, string licenseKey, string binaryFileName, string defResult)
      {
         // defResult is returned when the server result is blank or when anything throws.
         string result = defResult;

         string response = null;

         try
         {
            string serverResult = SendRequest(productId, licenseKey, binaryFileName, ref response);

            if (!string.IsNullOrWhiteSpace(serverResult))
            {
               // bool.Parse accepts "true" or "false" in any case, with surrounding whitespace.
               // "false" selects the default key. Text like "yes" throws FormatException, which is
               // caught, so defResult is returned.
               if (bool.Parse(serverResult))
               {
                  result = wsUtils.GetEncryptionKey();
               }
               else
               {
                  result = wsUtils.GetDefaultEncryptionKey();
               }
            }
         }
         catch
         {
         }

         return result;
      }

      /// <summary>
      /// Returns true only when limitTerminalServerInstances is set and the process count exceeds
      /// GetNumberOfInstances(). In every other case message stays empty. Example: 3 processes with
      /// a limit of 2 gives true and a filled report.
      /// </summary>
      private bool TryBuildProcessReport(out string message)
      {
         bool bResult = false;

         System.Collections.Hashtable processTable = null;
         message = string.Empty;

         if (limitTerminalServerInstances)
         {
            try
            {
               ProcessInfo processInfo;

               // Returns the count and fills processTable through out.
               int instances = ProcessUtils.GetProcesses(out processTable);

               if (instances > GetNumberOfInstances())
               {
                  // Log that we have exceeded the limit
                  System.Text.StringBuilder sb = new System.Text.StringBuilder();

                  string s = string.Empty;

                  try
                  {
                     // Writes one line per process as "id : name - path - company". s ends up
                     // holding the last id seen. If enumeration throws, the lines built so far are
                     // kept.
                     foreach (System.Collections.DictionaryEntry de in processTable)
                     {
                        processInfo = (ProcessInfo)de.Value;
                        s = processInfo.Id;
                        sb.AppendFormat("{0} : {1} - {2} - {3}\n", s, processInfo.Name, processInfo.Path, processInfo.CompanyName);
                     }
                  }
                  catch
                  {
                  }

                  // The placeholders are out of order: {1} is the count, {2} the limit, {0} the
                  // last process id and {3} the process list.
                  message = string.Format("InstanceCount: {1} GetNumberOfInstances(): {2} Instance Limit Exceeded {0} {3}", s, instances, GetNumberOfInstances(), sb.ToString());
                  LogMessage.WriteTraceLine(ETraceLevel.EDetailed, 100, cnQseProduct, message);
                  bResult = true;

               }

            }
            catch (Exception ex)
            {
               // On an exception the method logs it and returns false.
               LogMessage.WriteTraceLine(ETraceLevel.EMinimal, 110, cnQseProduct, "LimitTerminalServerInstances: Exception: " + ex.Message);
            }

         }

         return bResult;
      }

      /// <summary>
      /// A null parent attaches the new element directly to the document. If CreateElement throws,
      /// null is returned; if only the append throws, the detached element is returned.
      /// </summary>
      private static System.Xml.XmlNode AppendXmlChild(System.Xml.XmlDocument xmlDocument, System.Xml.XmlNode parentNode, string nodeName)
      {
         System.Xml.XmlNode newNode = null;

         try
         {
            newNode = xmlDocument.CreateElement(nodeName);

            if (parentNode == null)
            {
               xmlDocument.AppendChild(newNode);
            }
            else
            {
               parentNode.AppendChild(newNode);
            }
         }
         catch (Exception)
         {
         }

         return newNode;
      }

      /// <summary>
      /// Convenience overload that leaves out the inner exception.
      /// </summary>
      protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl)
      {
         return ConstructErrorResponse(message, ex, webServiceUrl, false);
      }

      protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl, bool includeInnerException)
      {
         System.Xml.XmlDocument serverResponseDocTmp = TransformUtils.CreateNewXmlDocument();
         System.Xml.XmlNode root = AppendXmlChild(serverResponseDocTmp, null, CEStrings.STR_xmlRootElement);
         System.Xml.XmlNode newNode1 = AppendXmlChild(serverResponseDocTmp, root, CEStrings.STR_XmlSingleNode_ServerResponse);
         // Each piece is encrypted separately and the pieces are concatenated. The encrypted
         // ex.Message follows the message with no separator. The URL label and value are appended
         // unencrypted.
         string serverResponseMsg = Encryption.Encrypt(message);
         if (ex != null)
         {
            serverResponseMsg += Encryption.Encrypt(ex.Message);
            serverResponseMsg += Environment.NewLine + Encryption.Encrypt(ex.Status.ToString());
            serverResponseMsg += Environment.NewLine;

            // Keep encrypted for now
            if (includeInnerException)
            {
               if (ex.InnerException != null)
               {
                  serverResponseMsg += Encryption.Encrypt(ex.InnerException.ToString());
                  serverResponseMsg += Environment.NewLine;
               }

            }
         }

         serverResponseMsg += string.Format("{0}{1}", CEStrings.STR_WebServiceUrlMsg, webServiceUrl);

         XmlUtils.AddXmlValuesToNode(newNode1, serverResponseMsg);

         System.Xml.XmlNode newNode3 = AppendXmlChild(serverResponseDocTmp, root, CEStrings.STR_XmlSingleNode_ServerResponseCode);
         // The response code is fixed at 100 whatever the exception.
         int serverResponseCode = 100;

         XmlUtils.AddXmlValuesToNode(newNode3, serverResponseCode.ToString());
         // The status node is added only when an exception was supplied, carrying the WebException
         // status name.
         if (ex != null)
         {
            System.Xml.XmlNode newNode4 = AppendXmlChild(serverResponseDocTmp, root, CEStrings.STR_StatusCode);
            XmlUtils.AddXmlValuesToNode(newNode4, ex.Status.ToString());
         }

         string serverResponse = TransformUtils.GetXmlAsString(serverResponseDocTmp);

         return serverResponse;
      }

      /// <summary>
      /// Wraps BuildErrorResponse with ConnectionToServer_Error as the status.
      /// </summary>
      internal static string BuildConnectionErrorResponse(string message, Exception ex, string xPath)
      {
         return BuildErrorResponse(message, ex, xPath, EServerErrorCode.ConnectionToServer_Error);
      }

      internal static string BuildErrorResponse(string message, Exception ex, string xPath, EServerErrorCode eServRespCode)
      {
         System.Xml.XmlDocument responseDocTmp = TransformUtils.CreateNewXmlDocument();
         System.Xml.XmlNode root = AppendXmlChild(responseDocTmp, null, CEStrings.STR_xmlRootElement);

         System.Xml.XmlNode xmlNode = AppendXmlChild(responseDocTmp, root, CEStrings.STR_XmlSingleNode_ServerResponse);

         // When ex is present, its encrypted message follows directly, then a newline and the
         // plain cnServerResponseCode_100 constant. xPath is placed after the URL label.
         string msg = Encryption.Encrypt(message);
         if (ex != null)
         {
            msg += Encryption.Encrypt(ex.Message);
            msg += Environment.NewLine + cnServerResponseCode_100;
         }

         msg += string.Format("{0}{1}", CEStrings.STR_WebServiceUrlMsg, xPath);

         XmlUtils.AddXmlValuesToNode(xmlNode, msg);

         System.Xml.XmlNode newNode4 = AppendXmlChild(responseDocTmp, root, CEStrings.STR_StatusCode);
         // Unlike ConstructErrorResponse, the status node is added even when ex is null, holding
         // the enum name.
         XmlUtils.AddXmlValuesToNode(newNode4, eServRespCode.ToString());

         return TransformUtils.GetXmlAsString(responseDocTmp);
      }

      /// <summary>
      /// Produces plain text, not XML: the encrypted message and a line break, then the encrypted
      /// exception message when ex is non-null.
      /// </summary>
      internal static string BuildExceptionReport(string message, Exception ex)
      {
         string encryptedMessage = null;
         System.Text.StringBuilder sb = new System.Text.StringBuilder(128);

         sb.Append("");
         sb.Append("");
         encryptedMessage = Encryption.Encrypt(message);
         sb.AppendLine(encryptedMessage);

         if (ex != null)
         {
            string encryptedException = Encryption.Encrypt(ex.Message);
            sb.Append(encryptedException);
         }

         sb.Append("");
         return sb.ToString();
      }

   }

}
