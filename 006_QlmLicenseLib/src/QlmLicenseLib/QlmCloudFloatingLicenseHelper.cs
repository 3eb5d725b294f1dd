/*
 * Keeps a cloud floating license checked out for this machine through a QlmLicense instance and
 * rechecks it on a System.Threading.Timer. Initalize stores the keys, records whether the machine
 * is a VM and starts the timer, and each tick runs QlmTimerEvent, which calls VerifyLicense.
 * VerifyLicense either accepts a stored offline window or pings the server and reactivates through
 * CheckoutLicense when the activation is gone. The offline window lives in a two-slot cookie:
 * GoOffline writes it, GoOnline deletes it, and GetOfflineInformation and TimeOfflineExceeded read
 * it. Lost licenses, clock rollback, an expired offline window or an unreachable server are
 * reported through the managed event and an optional native callback. Initalize, or a constructor
 * that calls it, must run before other members, since they dereference license.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;

namespace QlmLicenseLib
{
  /// <summary>
  /// QlmCloudFloatingLicenseHelper is a COM-Visible Class that keeps a cloud floating license checked out,
  /// verifies it periodically, supports offline usage and raises an event when the license is lost.
  /// </summary>
  /// <example>
  /// <code>oLic = CreateObject("Bratelor.QlmCloudFloatingLicenseHelper")</code>
  /// </example>
  [ProgId("Bratelor.QlmCloudFloatingLicenseHelper"), ComVisible(true), Guid("E38572D1-A149-40F7-9353-5F676F6379C2"), DesignTimeVisible(false), ToolboxItem(false)]
  public class QlmCloudFloatingLicenseHelper : QlmLicenseLib.IQlmCloudFloatingLicenseHelper
  {

    #region Private Attributes
    QlmLicense license;
    string activationKey;
    string computerID;
    string computerKey;
    /// <summary>
    /// Offline window length in minutes, where -1 means no window. GoOnline resets it to -1, and
    /// GoOffline and the offline path of CheckoutLicense set it.
    /// </summary>
    double offlinePeriod = -1;
    System.Threading.Timer qlmTimer = null;
    /// <summary>
    /// Minutes between verification ticks. -1 makes the timer fire once after the start delay and
    /// then never repeat, because StartTimer passes Timeout.Infinite as the period.
    /// </summary>
    int qlmTimerFrequency = 60;
    /// <summary>
    /// Minutes before the first tick after StartTimer.
    /// </summary>
    int qlmTimerDelayStart = 2;
    /// <summary>
    /// Lowest tick interval in minutes that ValidateTimerFrequency allows when the web service URL
    /// is a vendor-hosted server.
    /// </summary>
    int minTimerFrequencyHostedServers = 180;
    /// <summary>
    /// Set and cleared only under timerCallbackLock, so that a tick starting while an earlier one
    /// is still running returns at once instead of overlapping.
    /// </summary>
    bool inTimerCallback;
    readonly object timerCallbackLock = new object();
    /// <summary>
    /// Passed to the server activation and release calls. ProcessOrphanedInstances does nothing
    /// when it is false.
    /// </summary>
    bool useActivationCount = true;

    /// <summary>
    /// A single instance reused by every failing tick. Its ErrorCode and ErrorMessage are
    /// overwritten just before each FireEvents call, so handlers should copy values they keep.
    /// </summary>
    QlmCloudFloatingLicenseEventArgs eventArgs = new QlmCloudFloatingLicenseEventArgs();


    /// <summary>
    /// Filled in by Initalize from the VM check and sent with every activation request.
    /// </summary>
    EComputerType computerType;
    #endregion

    #region Public Members

    /// <summary>
    /// Native callback set by SetCloudFloatingLicenseCallback. FireEvents calls it after the
    /// managed event, and logs a verbose entry when it is null.
    /// </summary>
    public QlmCloudFloatingLicenseCallback eventHandlerCallback = null;

    /// <summary>
    /// You must call this method to set the callback function in C++ so that this code can call it when needs to
    /// </summary>
    public void SetCloudFloatingLicenseCallback(IntPtr function_pointer)
    {
      // The pointer must refer to a function matching the QlmCloudFloatingLicenseCallback
      // signature and must stay callable for as long as the timer can fire.
      eventHandlerCallback = (QlmCloudFloatingLicenseCallback)Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmCloudFloatingLicenseCallback));
    }

    /// <summary>
    /// Each key has both a property and a Get/Set method pair over the same field, so callers that
    /// can only call methods reach the same value.
    /// </summary>
    public string ActivationKey
    {
      get { return activationKey; }
      set { activationKey = value; }
    }

    public string GetActivationKey()
    {
      return activationKey;
    }

    public void SetActivationKey(string activationKey)
    {
      this.activationKey = activationKey;
    }

    public string ComputerID
    {
      get { return computerID; }
      set { computerID = value; }
    }

    public string GetComputerID()
    {
      return computerID;
    }

    public void SetComputerID(string computerID)
    {
      this.computerID = computerID;
    }

    public string ComputerKey
    {
      get { return computerKey; }
      set { computerKey = value; }
    }

    public string GetComputerKey()
    {
      return computerKey;
    }

    public void SetComputerKey(string computerKey)
    {
      this.computerKey = computerKey;
    }

    /// <summary>
    /// Write-only. GoOffline sets it to the requested period in minutes.
    /// </summary>
    public double OfflinePeriod
    {
      set { offlinePeriod = value; }
    }

    /// <summary>
    /// Raises the tick interval to minTimerFrequencyHostedServers for hosted servers and leaves -1
    /// alone. For example, 60 becomes 180 and 240 stays 240. This reads license, so it needs
    /// Initalize to have run first.
    /// </summary>
    private void ValidateTimerFrequency()
    {
      bool hostedServer = QlmLicense.IsBratelorHostedServer(license.DefaultWebServiceUrl);
      if (hostedServer && qlmTimerFrequency < minTimerFrequencyHostedServers && qlmTimerFrequency != -1)
        qlmTimerFrequency = minTimerFrequencyHostedServers;

    }

    /// <summary>
    /// Only stores and clamps the value. A timer that is already running keeps its old period until
    /// StartTimer is called again.
    /// </summary>
    public int QlmTimerFrequency
    {
      set
      {
        qlmTimerFrequency = value;
        ValidateTimerFrequency();
      }
    }

    /// <summary>
    /// Values of zero or below become a 1-minute delay. Like the frequency, the value is used only
    /// at the next StartTimer.
    /// </summary>
    public int QlmTimerDelayStart
    {
      set
      {
        if (value <= 0)
          qlmTimerDelayStart = 1;
        else
        qlmTimerDelayStart = value;
      }
    }

    public bool UseActivationCount
    {
      get { return useActivationCount; }
      set { useActivationCount = value; }
    }

    #endregion


    /// <summary>
    /// Used for COM creation through the ProgId. The caller must call Initalize before using any
    /// other member.
    /// </summary>
    public QlmCloudFloatingLicenseHelper()
    {

    }


    /// <summary>
    /// Initializes a new instance of the <see cref="QlmLicenseLib.QlmCloudFloatingLicenseHelper"/> class.
    /// </summary>
    public QlmCloudFloatingLicenseHelper(QlmLicense license, string activationKey, string computerID, string computerKey)
    {
      Initalize(license, activationKey, computerID, computerKey);
    }

    /// <summary>
    /// Both timer values are assigned raw, so a delay of zero or below is not clamped here. The
    /// frequency is still clamped by ValidateTimerFrequency when Initalize calls StartTimer.
    /// </summary>
    public QlmCloudFloatingLicenseHelper(QlmLicense license, string activationKey, string computerID, string computerKey, int timerDelayStart, int timerFrequency)
    {
      this.qlmTimerDelayStart = timerDelayStart;
      this.qlmTimerFrequency = timerFrequency;
      Initalize(license, activationKey, computerID, computerKey);
    }


    /// <summary>
    /// Initalize the QlmCloudFloatingLicenseHelper Class
    /// </summary>
    /// <param name="license">The license.</param>
    /// <param name="activationKey">The activation key.</param>
    /// <param name="computerID">The computer ID.</param>
    /// <param name="computerKey">The computer key.</param>
    public void Initalize(IQlmLicense license, string activationKey, string computerID, string computerKey)
    {
      // The cast throws InvalidCastException for any IQlmLicense that is not a QlmLicense.
      this.license = (QlmLicense)license;

      // Stored keys are used only when both keys are empty. If either key is given, both are taken
      // as passed, even when one of them is empty.
      if (String.IsNullOrEmpty(activationKey) && String.IsNullOrEmpty(computerKey))
      {
        //No keys given, use the stored keys
        string storedActivationKey = string.Empty;
        string storedComputerKey = string.Empty;
        this.license.ReadKeys(ref storedActivationKey, ref storedComputerKey);
        this.activationKey = storedActivationKey;
        this.computerKey = storedComputerKey;
      }
      else
      {
        this.activationKey = activationKey;
        this.computerKey = computerKey;
      }

      // The computer ID always comes from the argument and is never read back from storage.
      this.computerID = computerID;

      QlmHardware hardware = new QlmHardware();
      computerType = hardware.RunningOnVM() ? EComputerType.Virtual : EComputerType.Physical;

      // The timer starts here, so the first VerifyLicense runs qlmTimerDelayStart minutes after
      // Initalize.
      StartTimer();
    }


    /// <summary>
    /// Unlike StartTimer, this does not reschedule a timer that already exists.
    /// </summary>
    void InitTimer()
    {
      if (qlmTimer == null)
        StartTimer();
    }

    public void StartTimer()
    {
      ValidateTimerFrequency();
      // Minutes are converted to milliseconds. For example, 180 gives 180 × 60 × 1000 = 10,800,000
      // ms.
      int period = qlmTimerFrequency == -1 ? Timeout.Infinite : qlmTimerFrequency * 60 * 1000/*minutes*/;
      if (qlmTimer == null)
      {
        qlmTimer = new System.Threading.Timer(new TimerCallback(QlmTimerEvent), this, qlmTimerDelayStart * 60 * 1000/*minutes*/, period);
      }
      else if (qlmTimer != null)
        qlmTimer.Change(qlmTimerDelayStart * 60 * 1000/*minutes*/, period);
    }

    public void StopTimer()
    {
      // Pauses the timer without disposing it, so StartTimer can resume it through Change.
      if (qlmTimer != null)
        qlmTimer.Change(Timeout.Infinite, Timeout.Infinite);
    }

    /// <summary>
    /// Takes a period in minutes. It checks the server is reachable, reserves the license on the
    /// server until a UTC expiry, and then records the window in the local cookie. It returns true
    /// only when the server checkout succeeds.
    /// </summary>
    public bool GoOffline(double period, out string errorMsg)
    {
      errorMsg = string.Empty;
      bool success = false;
      DateTime serverDate;
      string licenseStateServerTime;
      bool bPingEx = license.PingEx(string.Empty, out licenseStateServerTime, out serverDate);

      if (bPingEx)
      {
        // The server expiry is in UTC, while the cookie start time is local DateTime.Now. For
        // example, a period of 120 at 10:00 UTC gives an expiry of 12:00 UTC.
        DateTime expirationDate = DateTime.UtcNow.AddMinutes(period);
        bool bCheckOutForOfflineUsage = license.CheckOutForOfflineUsage(string.Empty, this.ActivationKey, this.ComputerID, expirationDate, out errorMsg);

        if (bCheckOutForOfflineUsage)
        {
          // Fetch time offline from the stored cookie
          double localStartPeriod;
          DateTime localStartTime;
          // If a window already exists, its original start time is kept and only the length is
          // replaced. So going offline at 09:00 for 60 and calling again at 09:30 with 120 gives a
          // window that ends at 11:00.
          if (GetOfflineInformation(out localStartPeriod, out localStartTime))
          {
            //Update total time offline
            this.OfflinePeriod = period;
            StoreTimeOffline(period, localStartTime);
          }
          else
          {
            //Store time remaining offline and start time
            this.OfflinePeriod = period;
            StoreTimeOffline(period, DateTime.Now);
          }

          success = true;
        }
        else
        {
          QlmLicense.LogEvent(QlmLicense.Severity.Error, 690, THIS_MODULE, string.Format("GoOffline - Error: {0}", errorMsg));
        }

      }
      else
      {
        QlmLicense.LogEvent(QlmLicense.Severity.Error, 705, THIS_MODULE, string.Format("GoOffline - Failed to go offline because we're already offline. Error: {0}", licenseStateServerTime));
      }

      return success;
    }

    /// <summary>
    /// The argument is overwritten, so every call pings the server. If the ping fails, it returns
    /// false and leaves the offline cookie in place.
    /// </summary>
    public bool GoOnline(bool testConnection, out string errorMessage)
    {
      bool status = false;
      errorMessage = string.Empty;
      //Check if server if up
      testConnection = true;
      if (testConnection)
      {
        status = license.PingEx(string.Empty, out errorMessage, out DateTime serverDate);

        if (status)
        {
          // Fetch time offline from the stored cookie
          double offlinePeriod;
          DateTime startTime;
          // When the cookie holds a complete window, the server-side offline checkout is ended by
          // passing DateTime.MinValue as the expiry. That call's result is ignored, and the cookie
          // is deleted either way.
          if (GetOfflineInformation(out offlinePeriod, out startTime))
          {
            //Check in offline usage
            license.CheckOutForOfflineUsage(string.Empty, this.ActivationKey, this.ComputerID, DateTime.MinValue, out errorMessage);
          }

          //No longer offline
          this.OfflinePeriod = -1;

          //Delete the offline usage keys
          license.DeleteCookie(COOKIE);

        }
      }

      return status;
    }

    /// <summary>
    /// Asks the license library for the number of running instances. ProcessOrphanedInstances uses
    /// this when given -1.
    /// </summary>
    public virtual int GetNumRunningInstances()
    {
      int instacenCount = license.GetNumberOfRunningInstancesEx1(false);
      return instacenCount;
    }

    /// <summary>
    /// Returns a LicenseInfo whose Status starts as Error. Inside a valid offline window, it
    /// returns the stored keys without contacting the server. Otherwise it activates on the server,
    /// and on success it ends any offline state, stores the keys and validates them locally.
    /// </summary>
    public virtual ILicenseInfo CheckoutLicense(out string message)
    {
      message = string.Empty;
      ILicenseInfo licenseInfo = new LicenseInfo();
      licenseInfo.Status = ReturnStatus.Error;

      // A null license leaves Status as Error and sets message to a resource string.
      if (license == null)
        message = Resources.t;
      else
      {
        //Check if we already offline
        double offlinePeriod;
        DateTime startTime;
        if (GetOfflineInformation(out offlinePeriod, out startTime))
        {
          string uActivationKey = string.Empty;
          string uComputerKey = string.Empty;
          license.ReadKeys(ref uActivationKey, ref uComputerKey);
          // The offline shortcut needs a complete cookie, both stored keys non-empty and a window
          // that is not exceeded. If any of these fails, the code falls through to a server
          // activation.
          if (!String.IsNullOrEmpty(uActivationKey) && !String.IsNullOrEmpty(uComputerKey))
          {
            if (!TimeOfflineExceeded(out string errorMessage, out QlmCloudFloatingLicenseErrorCode _))
            {
              //Using offline installations
              licenseInfo.ActivationKey = uActivationKey;
              licenseInfo.ComputerKey = uComputerKey;
              this.offlinePeriod = offlinePeriod;
              licenseInfo.Status = ReturnStatus.Success;
              return licenseInfo;
            }
          }
        }
        string xmlActivationRecord;
        // Requests an activation for this computer ID, sending the machine name, the VM or
        // physical type and the activation-count setting. The server reply comes back as XML.
        license.ActivateLicenseForUserEx3(string.Empty, this.ActivationKey, string.Empty, this.computerID, Environment.MachineName, license.Version, String.Empty, String.Empty, this.computerType, true, this.useActivationCount, out xmlActivationRecord);

        // GoOnline pings and deletes the offline cookie, so a successful server checkout always
        // ends any offline window. The new computer key replaces the stored one before local
        // validation.
        if (license.ParseResults(xmlActivationRecord, ref licenseInfo, ref message))
        {
          GoOnline(false, out _);
          ComputerKey = licenseInfo.ComputerKey;
          license.StoreKeys(ActivationKey, ComputerKey);
          licenseInfo.Status = ReturnStatus.Success;
          license.ValidateLicenseEx(ComputerKey, computerID);
        }
      }

      return licenseInfo;
    }


    /// <summary>
    /// Returns true without contacting the server while an offline window is still valid. Otherwise
    /// it releases the activation on the server and then deletes the locally stored keys.
    /// </summary>
    public virtual bool CheckinLicense(out string message)
    {
      bool ret;
      if (license == null)
      {
        message = Resources.t;
        return false;
      }
      else
        message = String.Empty;

      ret = false;
      try
      {
        // Both initial values are overwritten by GetOfflineInformation.
        double offlinePeriod = 0.0;
        DateTime startTime = DateTime.Now;
        if (GetOfflineInformation(out offlinePeriod, out startTime))
        {
          if (!TimeOfflineExceeded(out string _, out QlmCloudFloatingLicenseErrorCode _))
          {
            // Still within the offline period
            return true;
          }
        }


        string xmlActivationRecord = string.Empty;
        license.ReleaseLicense(string.Empty, this.ActivationKey, this.ComputerID, this.ComputerKey, false, this.useActivationCount, out xmlActivationRecord);
        ILicenseInfo licenseInfo = new LicenseInfo();

        // ParseResults also fills licenseInfo.ServerErrorCode, which the next check reads.
        ret = license.ParseResults(xmlActivationRecord, ref licenseInfo, ref message);

        // A release that the server rejects because the license was not activated still counts as
        // success, so repeated check-ins return true.
        if (!ret && (licenseInfo.ServerErrorCode == EServerErrorCode.License_Release_NotActivated))
        {
          ret = true;
        }

        //Delete the activation key for offline scenarios
        string poMessage = string.Empty;
        // A failure to delete keys only appends to message and does not change ret.
        if (!license.DeleteKeysEx(false, true, false, true, out poMessage))
        {
          message += poMessage;
        }
      }
      catch (Exception ex)
      {
        // Exceptions are folded into message. ret keeps whatever value it had when the exception
        // was thrown.
        message += ex.Message;
      }

      return ret;
    }

    /// <summary>
    /// Frees server activations whose offline period has passed. With a single license it releases
    /// that license's computer outright, without checking any expiry. Otherwise it reads the
    /// activation log and releases each row whose OfflineExpiryDate is in the past. A null status
    /// result does nothing.
    /// </summary>
    public virtual void DeactivateAllExpiredLicenses()
    {
      //Checkin expired licenses
      //Get the last activation record
      string xmlActivationRecord;
      string errorCode;

      var licenseStatusInfo = license.GetLicenseInfo(string.Empty, this.ActivationKey, false, out xmlActivationRecord, out errorCode);

      if (licenseStatusInfo != null)
      {
        if (licenseStatusInfo.NumLicenses == 1)
        {
          //Only one license, release it.
          license.ReleaseLicense(string.Empty, this.ActivationKey, licenseStatusInfo.ComputerID, string.Empty, false, false, out errorCode);
        }
        else
        {
          //First get all the activation record
          license.GetActivationLog(string.Empty, this.ActivationKey, ref xmlActivationRecord, out errorCode);

          if (!String.IsNullOrEmpty(xmlActivationRecord))
          {
            // A non-empty log that does not load into a DataSet throws an exception carrying a
            // resource message.
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(xmlActivationRecord);
            if (ds != null)
            {
              if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
              {
                DataRowCollection rows = ds.Tables[0].Rows;

                if (rows != null)
                {
                  //Go through each record and check the expiry
                  foreach (DataRow dr in rows)
                  {
                    // The cast assumes ComputerID is a non-null string column. A DBNull value
                    // throws InvalidCastException.
                    string computerId = (string)dr["ComputerID"];

                    if (!dr.IsNull("OfflineExpiryDate"))
                    {
                      DateTime offlineExpDt = (DateTime)dr["OfflineExpiryDate"];

                      //Check if it's already expired
                      if (offlineExpDt < DateTime.UtcNow)
                      {
                        license.ReleaseLicense(string.Empty, this.ActivationKey, computerId, string.Empty, false, false, out errorCode);
                      }
                    }
                  }
                }
              }
            }
            else
              throw new Exception(Resources.s);
          }
        }
      }
    }

    /// <summary>
    /// Brings the server activation count in line with the number of running instances. Passing -1
    /// asks GetNumRunningInstances for the count. For example, 5 activations with 3 running gives 2
    /// releases, 7 running gives 2 extra activations, and equal counts do nothing.
    /// </summary>
    public virtual void ProcessOrphanedInstances(int numRunningInstances)
    {
      if (useActivationCount)
      {
        //Checkin orphaned instances
        //This means, keep checking the locked licenses until they equal total number of running instances
        //or the number licenses them selves

        string xmlActivationRecord;
        string errorCode;

        if (numRunningInstances == -1)
          numRunningInstances = GetNumRunningInstances();

        var licenseStatusInfo = license.GetLicenseInfo(string.Empty, this.ActivationKey, false, out xmlActivationRecord, out errorCode);

        if (licenseStatusInfo != null)
        {
          // Stays -1 when the activation log lookup returns null, which skips any adjustment.
          int actCount = -1;
          if (licenseStatusInfo.NumLicenses == 1)
          {
            actCount = licenseStatusInfo.ActivationCount;
          }
          else
          {

            //Check number of activations
            var activationLog = license.GetActivationLogLicenseInfo(string.Empty, this.ActivationKey, ComputerID, out xmlActivationRecord, out errorCode);
            if (activationLog != null)
            {
              actCount = activationLog.ActivationCount;
            }
          }

          if (actCount != -1)
          {
            //Difference present, there is orphaned instances
            if (numRunningInstances != -1)
            {
              if (numRunningInstances < actCount)
              {
                // Each iteration releases one activation for this computer ID, with the
                // activation-count flag set to true.
                for (int i = 0; i < (actCount - numRunningInstances); i++)
                {
                  license.ReleaseLicense(string.Empty, this.ActivationKey, this.ComputerID, this.ComputerKey, false, true, out errorCode);
                }
              }
              else
              {
                //more instances are running than what is being used
                //This is possible with CI/CD machines - where multiple instances are using the same license.
                //When there is more instances running than activation count, activate the license
                for (int i = 0; i < (numRunningInstances - actCount); i++)
                {
                  // Each iteration adds one activation for this computer with counting on,
                  // regardless of useActivationCount.
                  license.ActivateLicenseForUserEx3(string.Empty, this.ActivationKey, string.Empty, this.computerID, Environment.MachineName, license.Version, String.Empty, String.Empty, this.computerType, true, true, out xmlActivationRecord);
                }
              }
            }
          }
        }
      }
      else
      {
        //Nothing to do when license is NOT count restricted
      }
    }

    #region Events
    //Setup event so it can be called when it needs to be called
    public event QlmCloudFloatingLicenseEventHandler QlmCloudFloatingLicenseEvent;

    /// <summary>
    /// This accessor attaches a handler only when none is attached yet, so a second subscriber
    /// through it is ignored. Removal subtracts under a lock taken on the current delegate
    /// instance. Handlers added directly to QlmCloudFloatingLicenseEvent are not limited this way.
    /// </summary>
    public event QlmCloudFloatingLicenseEventHandler OnCloudFloatingLicenseEvent
    {
      add
      {
        if (this.QlmCloudFloatingLicenseEvent == null)
          this.QlmCloudFloatingLicenseEvent += value;
        else
        {
          lock (this.QlmCloudFloatingLicenseEvent)
          {
            if (this.QlmCloudFloatingLicenseEvent == null)
              this.QlmCloudFloatingLicenseEvent += value;
          }
        }
      }
      remove
      {
        if (this.QlmCloudFloatingLicenseEvent == null)
          return; // Do nothing as there is no event handler
        else
        {
          lock (this.QlmCloudFloatingLicenseEvent)
          {
            this.QlmCloudFloatingLicenseEvent = (QlmCloudFloatingLicenseEventHandler)(this.QlmCloudFloatingLicenseEvent - value);
          }
        }
      }

    }

    /// <summary>
    /// Runs on the timer thread and calls managed handlers first, then the native callback. An
    /// exception from a managed handler is not caught here and reaches QlmTimerEvent's catch, so
    /// the native callback is skipped for that tick. args is passed by reference, so a handler that
    /// replaces it changes what the callback receives.
    /// </summary>
    void FireEvents(IQlmCloudFloatingLicenseEventArgs args)
    {
      if (QlmCloudFloatingLicenseEvent != null)
        QlmCloudFloatingLicenseEvent(this, ref args);

      if (eventHandlerCallback != null)
      {
        try
        {
          QlmLicense.LogEvent(QlmLicense.Severity.Verbose, 735, THIS_MODULE, String.Format("Cloud Floating License Firing eventHandlerCallback."));
          eventHandlerCallback(ref args);
          QlmLicense.LogEvent(QlmLicense.Severity.Verbose, 736, THIS_MODULE, String.Format("Cloud Floating License Fired eventHandlerCallback."));
        }
        catch (Exception ex)
        {
          QlmLicense.LogEvent(QlmLicense.Severity.Error, 740, THIS_MODULE, String.Format("Cloud Floating License Error Firing eventHandlerCallback: {0}.", ex.Message));
        }
      }
      else
      {
        QlmLicense.LogEvent(QlmLicense.Severity.Verbose, 765, THIS_MODULE, String.Format("Cloud Floating License eventHandlerCallback is not set."));
      }
    }
    #endregion

    #region Private Members
    /// <summary>
    /// Used as the module name in log entries.
    /// </summary>
    const string THIS_MODULE = "QlmCloudFloatingLicenseHelper";
    /// <summary>
    /// Name of the cookie that holds the offline window: slot 0 holds the period in minutes, and
    /// slot 1 holds the local start time.
    /// </summary>
    const string COOKIE = "cl_to";

    /// <summary>
    /// With an offline cookie, an unexpired window returns NoError without contacting the server.
    /// An expired window either returns DateTampering at once or goes back online through
    /// CheckIfLicenseActivatedOnServer. Without a cookie, it checks the server activation directly.
    /// Any exception gives Undefined.
    /// </summary>
    public QlmCloudFloatingLicenseErrorCode VerifyLicense(out string errorMessage)
    {
      QlmCloudFloatingLicenseErrorCode errorCode = QlmCloudFloatingLicenseErrorCode.Undefined;
      errorMessage = string.Empty;

      //Determine if computer is offline
      try
      {
        //Fetch time offline from the stored cookie
        double offlinePeriod;
        DateTime startTime;
        if (GetOfflineInformation(out offlinePeriod, out startTime))
        {
          QlmLicense.LogEvent(QlmLicense.Severity.Verbose, 725, THIS_MODULE, String.Format("Cloud Floating License - VerifyLicense - Detected as offline  - Period: {0} - Start Time: {1}", offlinePeriod, startTime.ToString("g")));
          //Note that another process may have extended the total time we are allowed to stay offline
          if (TimeOfflineExceeded(out errorMessage, out errorCode))
          {
            QlmLicense.LogEvent(QlmLicense.Severity.Warning, 730, THIS_MODULE, String.Format("Cloud Floating License - VerifyLicense - Detected as offline time exceeded - Error Message: {0} - Error Code: {1}", errorMessage, errorCode.ToString("g")));

            if (errorCode == QlmCloudFloatingLicenseErrorCode.DateTampering)
            {
              //Don't attempt to go back online
              return errorCode;
            }

            //Verify that the license has been checked out for this machine
            errorCode = CheckIfLicenseActivatedOnServer(true, out errorMessage);
            // CheckIfLicenseActivatedOnServer has already called GoOnline here. This call ends the
            // server-side offline checkout again, using the MinValue expiry.
            if (errorCode == QlmCloudFloatingLicenseErrorCode.NoError)
            {
              //Force checkin of the offline license as we are back online
              license.CheckOutForOfflineUsage(string.Empty, this.ActivationKey, this.ComputerID, DateTime.MinValue, out string _);
            }

            return errorCode;

          }

          //We are still offline,  and we are still within the qlmOfflinePeriod. 
          //Our license should still be checked in for the next interval if we don't go back online.

          return QlmCloudFloatingLicenseErrorCode.NoError;
        }

        //go online
        errorCode = CheckIfLicenseActivatedOnServer(false, out errorMessage);
      }
      catch (Exception e)
      {
        QlmLicense.LogEvent(QlmLicense.Severity.Error, 750, THIS_MODULE, String.Format("Cloud Floating License Exception in VerifyLicense: {0}", e.Message));
        errorCode = QlmCloudFloatingLicenseErrorCode.Undefined;
      }

      return errorCode;
    }

    /// <summary>
    /// Only the four listed failure codes raise events. NoError and Undefined are only logged, and
    /// Undefined is also what VerifyLicense returns after an exception.
    /// </summary>
    public void QlmTimerEvent(Object stateInfo)
    {
      bool entered = false;
      try
      {
        lock (timerCallbackLock)
        {
          if (inTimerCallback)
          {
            QlmLicense.LogEvent(QlmLicense.Severity.Verbose, 760, THIS_MODULE, String.Format("Cloud Floating License QlmTimerEvent triggered but another timer is still running."));
            return;
          }

          inTimerCallback = true;
          entered = true;
        }
        string errorMessage;
        // VerifyLicense can reactivate the license or delete the offline cookie, so this tick
        // changes shared state.
        QlmCloudFloatingLicenseErrorCode errorCode = VerifyLicense(out errorMessage);
        QlmLicense.LogEvent(QlmLicense.Severity.Verbose, 745, THIS_MODULE, String.Format("Cloud Floating License QlmTimerEvent triggered. Error Message: {0} Error Code: {1}", errorMessage, errorCode.ToString()));

        if (errorCode == QlmCloudFloatingLicenseErrorCode.NoMoreLicenses ||
          errorCode == QlmCloudFloatingLicenseErrorCode.DateTampering ||
          errorCode == QlmCloudFloatingLicenseErrorCode.OfflineTimeExceeded ||
          errorCode == QlmCloudFloatingLicenseErrorCode.FailedToConnectToServer)
        {
          QlmLicense.LogEvent(QlmLicense.Severity.Error, 715, THIS_MODULE, String.Format("Cloud Floating License Error in QlmTimerEvent. Error Message: {0} Error Code: {1}", errorMessage, errorCode.ToString()));
          eventArgs.ErrorCode = errorCode;
          eventArgs.ErrorMessage = errorMessage;
          FireEvents(eventArgs);
        }
      }
      catch (Exception e)
      {
        QlmLicense.LogEvent(QlmLicense.Severity.Error, 710, THIS_MODULE, String.Format("Cloud Floating License Exception in QlmTimerEvent: {0}", e.Message));
      }
      finally
      {
        // A callback that returned early leaves the flag set for the run still in progress. Only
        // the run that set the flag clears it.
        if (entered)
        {
          lock (timerCallbackLock)
          {
            inTimerCallback = false;
          }
        }
        QlmLicense.LogEvent(QlmLicense.Severity.Verbose, 755, THIS_MODULE, String.Format("Cloud Floating License QlmTimerEvent finished executing"));
      }

    }




    /// <summary>
    /// An unreachable server gives FailedToConnectToServer. When goOnline is true, any offline
    /// usage is cleared first. If the server reports no activation for this computer,
    /// CheckoutLicense is attempted, and any failure there is reported as NoMoreLicenses. An
    /// exception leaves the result as Undefined.
    /// </summary>
    QlmCloudFloatingLicenseErrorCode CheckIfLicenseActivatedOnServer(bool goOnline, out string errorMessage)
    {
      QlmCloudFloatingLicenseErrorCode errorCode = QlmCloudFloatingLicenseErrorCode.Undefined;
      errorMessage = string.Empty;
      try
      {
        //Ensure server is online
        if (license.PingEx(string.Empty, out string _, out DateTime _))
        {
          if (goOnline)
          {
            //Going online, checkin any offline usages
            GoOnline(false, out string _);
          }

          string xmlActivationRecord = string.Empty;
          if (!license.IsLicenseKeyActivated(string.Empty, this.ActivationKey, this.ComputerID, out xmlActivationRecord))
          {
            //Not activated, re-activate
            var licenseInfo = CheckoutLicense(out string _);

            if (licenseInfo.Status != ReturnStatus.Success)
            {
              errorMessage = Resources.u;
              errorCode = QlmCloudFloatingLicenseErrorCode.NoMoreLicenses;
            }
            else
            {
              errorCode = QlmCloudFloatingLicenseErrorCode.NoError;
            }

          }
          else
          {
            errorCode = QlmCloudFloatingLicenseErrorCode.NoError;
          }
        }
        else
        {
          errorMessage = Resources.q;
          errorCode = QlmCloudFloatingLicenseErrorCode.FailedToConnectToServer;
        }
      }
      catch (Exception e)
      {
        QlmLicense.LogEvent(QlmLicense.Severity.Error, 770, THIS_MODULE, String.Format("Cloud Floating License: CheckIfLicenseActivatedOnServer.  Exception: {0}", e.Message));
      }

      // Stays Undefined only when an exception was caught.
      return errorCode;
}

    /// <summary>
    /// Store the offline period and its start time
    /// </summary>
    /// <param name="timeOffline">the time in minutes the client intends to be offline</param>
    /// <param name="startDate">the time the offline period started</param>
    void StoreTimeOffline(double timeOffline, DateTime startDate)
    {
      try
      {
        license.StoreCookie(timeOffline.ToString(), COOKIE, 0, out bool success, out bool _, out string _);
        license.StoreCookie(startDate.ToString("yyyy-MM-dd HH:mm:ss"), COOKIE, 1, out success, out bool _, out string _);
      }
      catch (Exception)
      {
        //ignore errors
      }
    }

    /// <summary>
    /// Returns true only when slot 1 holds a parsable start time. It can return true with period
    /// still -1 when slot 0 is empty. A malformed value throws, which VerifyLicense catches, but
    /// CheckoutLicense and GoOffline do not.
    /// </summary>
    public bool GetOfflineInformation(out double period, out DateTime startTime)
    {
      bool ret = false;
      period = -1;
      startTime = DateTime.MinValue;
      string value = string.Empty;
      if (license.ReadCookie(COOKIE, 0, out value))
      {
        if (!String.IsNullOrEmpty(value))
          period = Convert.ToDouble(value);

        if (license.ReadCookie(COOKIE, 1, out string value2))
        {
          if (!String.IsNullOrEmpty(value2))
          {
            startTime = DateTime.ParseExact(value2, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            ret = true;
          }
        }
      }

      return ret;
    }


    /// <summary>
    /// Compares local now with the stored local start. A negative difference means the clock moved
    /// back and gives DateTampering. For example, a start of 09:00 and length 90 are not exceeded
    /// at 10:30 (90 minutes) but are exceeded at 10:31. Without a cookie it returns false with
    /// NoError.
    /// </summary>
    private bool TimeOfflineExceeded(out string errorMessage, out QlmCloudFloatingLicenseErrorCode errorCode)
    {
      bool result = false;
      errorCode = QlmCloudFloatingLicenseErrorCode.NoError;
      errorMessage = string.Empty;
      double length = 0;
      DateTime startTime = DateTime.Now;
      if (GetOfflineInformation(out length, out startTime))
      {

        var diff = DateTime.Now - startTime;
        var totalMins = diff.TotalMinutes;

        if (diff.Ticks < 0)
        {
          result = true;
          errorCode = QlmCloudFloatingLicenseErrorCode.DateTampering;
          errorMessage = string.Format(Resources.r, DateTime.Now.ToString("G"), startTime.ToString("G"));
        }
        else if (totalMins > length)
        {

          errorCode = QlmCloudFloatingLicenseErrorCode.OfflineTimeExceeded;
          errorMessage = String.Format(Resources.v, DateTime.Now.ToString("G"), startTime.ToString("G"), length, totalMins);
          result = true;
        }
      }

      return result;
    }
    #endregion
  }
}
