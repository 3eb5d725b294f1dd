/*
 * Handles offline mode and the UserData1 value for a floating license kept in an XML data
 * document. GetActivatedLicenses and GetUserData1 read the document directly. The other writers go
 * through the base class's node lookup and update helpers for the current node or a named one.
 * IsOffline checks the current node's record and turns offline mode off once the check finds the
 * period over, or falls back to the base check when the node has no record. Offline settings are
 * clamped to the configured maximum duration, and UserData1 is encoded before it is stored.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using QlmLicenseLib.Module.Floating;

namespace QlmLicenseLib
{
	/// <summary>
    /// Class to manage/configure floating licensing
	/// </summary>
  public partial class QlmFloatingLicenseMgr : QlmFloatingBase
  {
    public override string GetActivatedLicenses(out string message)
    {
      message = string.Empty;

      try
      {
        XmlDocument doc = GetDataDocument();
        if (doc != null)
        {
          XmlNode licenseParentNode = doc.SelectSingleNode("/FloatingData/FloatingLicense");
          // Returns the inner XML of the FloatingLicense element, or an empty string when that
          // element is missing.
          return licenseParentNode != null ? licenseParentNode.InnerXml : string.Empty;
        }
        else
        {
          message = String.Format(DirectoryProvider.DatabaseAccessError, dbPath);
        }
      }
      catch (Exception err)
      {
        message = err.Message;
        EventLogger.LogError(1, 210, 
          "Unable to get activated licenses. Verify access rights to the folder: {0}",
            string.Format("{0}", err.Message));
      }

      // An empty string comes back for a missing element, an unreadable document or an exception,
      // so callers must check message to tell these cases apart.
      return string.Empty;
    }

    public override bool IsDbFileValid(string dbFile)
    {
      bool ret = false;

      // The extension is compared ignoring case, so ".XML" and ".xml" are treated the same. Only
      // the name is checked, not whether the file exists.
      if (string.Compare(System.IO.Path.GetExtension(dbFile), Bratelor.QlmLicenseLib.BratelorConstants.FLOAT_DB_FILE_EXT, true) != 0)
      {
        return false;
      }

      ret = true;
      return ret;
    }

    public override bool IsOffline(out bool wasOffline, out string errorMessage)
    {
      bool offline = false;
      wasOffline = false;
      errorMessage = string.Empty;

      try
      {
        EventLogger.LogInfo(4, 100, "Checking offline status for node '{0}'.", _nodeName);

        NodeInfo nodeInfo = null;
        int retCode = 0;
        if (base.FindNode(_nodeName, false, out nodeInfo, out retCode))
        {
          EventLogger.LogInfo(4, 120, "Checking offline status for node '{0}', retCode:{1}.", _nodeName, retCode);
          if (nodeInfo.Offline)
          {
            int offlineRetCode = 0;
            // offline is true only when IsOfflineInternal returns false for the node's stored
            // expiration date and day count.
            offline = !IsOfflineInternal(nodeInfo.ExpirationDate, nodeInfo.OfflineNumDays, out offlineRetCode, out errorMessage);
            EventLogger.LogInfo(4, 125, "Checking offline status for node '{0}', nodeInfo.ExpirationDate:{1}.", _nodeName, offlineRetCode);
            if (!offline)
            {
              string resetMessage;
              // Once the node is no longer offline, its offline flag is cleared, and -1 is passed
              // as the duration.
              base.SetOfflineModeEx(false, -1, out resetMessage);
            }
          }
          else
          {
            EventLogger.LogInfo(4, 130, "Node '{0}' not in offline mode.", _nodeName);
          }
        }
        else
        {
          EventLogger.LogInfo(4, 135, "Node '{0}' not found, checking the local offline status.", _nodeName);
          // wasOffline is set only in this fallback branch. When the node is found, it stays
          // false.
          if (base.IsOffline(out wasOffline, out errorMessage))
          {
            EventLogger.LogInfo(4, 140, "Node '{0}' is in offline mode.", _nodeName);
            offline = true;
          }
          else
          {
            EventLogger.LogError(1, 145, "Node '{0}' not in offline mode.", _nodeName);
          }
        }
      }
      catch (Exception err)
      {
        // Exceptions are logged and false is returned, but errorMessage is not filled from the
        // exception.
        EventLogger.LogError(1, 150, "Unable to check offline status for node: {0}. {1}", _nodeName,
            err.Message);
      }

      return offline;
    }

    public override bool SetOfflineMode(bool offline, out string errorMessage)
    {
      // Calls the base implementation with the configured maximum, so the clamp in the override
      // below is not applied here.
      return base.SetOfflineModeEx(offline, licenseValidator.Config.MaxOfflineDuration, out errorMessage);
    }

    public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
    {
      bool ret = false;
      errorMessage = string.Empty;

      try
      {
        // Caps only large values. With a maximum of 30, a request for 45 becomes 30, while a
        // negative value such as -1 passes through unchanged.
        if (offlineDuration > licenseValidator.Config.MaxOfflineDuration)
        {
          offlineDuration = licenseValidator.Config.MaxOfflineDuration;
        }


        if (base.SetOfflineModeInternal(offline, offlineDuration, out errorMessage))
        {
          List<FloatingEntry> arrNameValue = new List<FloatingEntry>(3);

          arrNameValue.Add(new FloatingEntry("Offline", FormatValue(offline.ToString())));

          DateTime now = DateTime.Now;
          // ExpiryDate records the current local time, not now plus the duration. The duration is
          // stored as a separate entry.
          arrNameValue.Add(new FloatingEntry("ExpiryDate", FormatValue(DateConverter.ToDbString(now))));

          arrNameValue.Add(new FloatingEntry("OfflineDuration", FormatValue(offlineDuration.ToString())));

          // Node entries are written only after SetOfflineModeInternal succeeds. Otherwise ret
          // stays false.
          ret = base.UpdateNodeValues(this._nodeName, arrNameValue);
        }
      }
      catch (Exception err)
      {
        // The exception text is appended to any message the internal call already set.
        errorMessage = errorMessage + err.Message;
      }

			return ret;
    }

    public override bool GetUserData1(out string userData1, out string errorMessage)
    {
      bool ret = false;
      userData1 = "";
      errorMessage = "";

      try
      {
        XmlDocument doc = GetDataDocument();
        if (doc == null)
        {
          errorMessage = String.Format(MessageTemplates.DatabaseOpenError, dbPath);
          return ret;
        }

        XmlNode nodeUserData = doc.SelectSingleNode(XPaths.FloatingUserData);
        // When the user-data node is missing, the method returns false with an empty errorMessage.
        if (nodeUserData != null)
        {
          try
          {
            string ud1 = GetAttributeValue(nodeUserData, "UserData1");
						userData1 = DecodeUserData(ud1);
            ret = true;
          }
          catch (Exception err)
          {
            // Read or decode failures are handled here and do not reach the outer catch, which
            // logs and rethrows.
            errorMessage = string.Format(ErrorTemplates.UserDataReadError, dbPath, err.Message); 
            EventLogger.LogError(1, 60, "{0}", errorMessage);
          }
        }

      }
      catch (Exception ex)
      {
        errorMessage = String.Format(ExceptionTemplates.DatabaseReadError, dbPath, ex.Message);
        EventLogger.LogError(1, 5, "{0}", errorMessage);

        throw;
      }
      return ret;
    }

    public override bool SetUserData1(string userData1, out string errorMsg)
    {
      bool ret = false;
      errorMsg = string.Empty;
      try
      {
        // Encoded before storage so that GetUserData1 can decode it on read.
        userData1 = EncodeUserData(userData1);

        //update the database file for the machine currently running this instance
        List<FloatingEntry> arrNameValue = new List<FloatingEntry>(1);
        arrNameValue.Add(new FloatingEntry("UserData1", userData1));

        // Writes under the FloatingLicense element for the machine running this instance.
        ret = updateNodeValue(this._nodeName, "FloatingLicense", arrNameValue);

      }
      catch (Exception err)
      {
        ret = false;
        errorMsg = err.Message;
      }

        return ret;
    }


    public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMessage)
    {
      userData1 = string.Empty;
      errorMessage = string.Empty;

      NodeInfo nodeInfo = null;
      int retCode=0;
      // An unknown node returns false with an empty errorMessage.
      if (!base.FindNode(nodeName,false, out nodeInfo,out retCode))
        return false;

      try
      {
        // Returns the value as held in NodeInfo, without passing it through DecodeUserData.
        userData1 = nodeInfo.UserData1;
      }
      catch (Exception err)
      {
        errorMessage = err.Message;
        return false;
      }

      return true;
    }

    public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMessage)
    {
      bool ret = false;
      errorMessage = string.Empty;

      try
      {
        // Encoded the same way as SetUserData1, but written through the base node update for the
        // named node.
        userData1 = EncodeUserData(userData1);

        List<FloatingEntry> arrUserData = new List<FloatingEntry>(1);
        arrUserData.Add(new FloatingEntry("UserData1", userData1));
        ret = base.UpdateNodeValues(nodeName, arrUserData);

      }
      catch (Exception err)
      {
        ret = false;
        errorMessage = err.Message;
      }

      return ret;
    }

    private void LoadComputerName()
    {
      computerName = Environment.MachineName;
      if (licenseValidator.Config != null)
      {
        // Writes an empty string to the configuration, and only when a configuration object
        // exists.
        licenseValidator.Config.Write(string.Empty);
      }
    }
  }
}
