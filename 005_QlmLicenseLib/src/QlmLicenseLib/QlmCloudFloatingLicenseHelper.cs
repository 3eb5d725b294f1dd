using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace QlmLicenseLib;

[ComVisible(true)]
[Guid("E38572D1-A149-40F7-9353-5F676F6379C2")]
[ProgId("Bratelor.QlmCloudFloatingLicenseHelper")]
[ToolboxItem(false)]
[DesignTimeVisible(false)]
public class QlmCloudFloatingLicenseHelper : IQlmCloudFloatingLicenseHelper
{
    public void SetCloudFloatingLicenseCallback(nint function_pointer)
    {
        // Turns a native function pointer into the callback delegate so COM or native callers can
        // receive license events. The pointer must point to a function with the
        // QlmCloudFloatingLicenseCallback signature and stay valid for as long as events can fire.
        eventHandlerCallback = (QlmCloudFloatingLicenseCallback)Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmCloudFloatingLicenseCallback));
    }

    #region IQlmCloudFloatingLicenseHelper Members

    private QlmLicense license;
    private string          activationKey;
    private string          computerID;
    private string          computerKey;
    private EComputerType   computerType;
    private double          offlinePeriod                   = (double)-1;
    private System.Threading.Timer qlmTimer                 = null;
    private int             qlmTimerFrequency               = 60; //minutes
    private int             qlmTimerDelayStart              = 2;  //minutes
    private int             minTimerFrequencyHostedServers  = 180; //minutes
    private bool            inTimerCallback                 = false;
    private bool            useActivationCount              = true;
    private QlmCloudFloatingLicenseEventArgs   eventArgs             = new QlmCloudFloatingLicenseEventArgs();
    public QlmCloudFloatingLicenseCallback eventHandlerCallback     = null;
    private const string THIS_MODULE = "QlmCloudFloatingLicenseHelper";

    
    public string ActivationKey
    {
        get
        {
            string retVal = activationKey;
            return retVal;
        }
        set
        {
            activationKey = value;
        }
    }

    /// <summary>
    /// Windows Compatible function for ActivationKey - Get
    /// </summary>
    /// <returns>
    /// The value of the ActivationKey property for this instance.
    /// </returns>
    public string GetActivationKey() 
    {
        string retVal = activationKey;
        return retVal;
    }
	
    /// <summary>
    /// Windows Compatible function for ActivationKey - Set
    /// </summary>
    /// <param name="activationKey"> New value for the ActivationKey property. </param>
    public void SetActivationKey(string activationKey)
    {
        this.activationKey = activationKey; 
    }

    public string ComputerID
    {
        get
        {
            string retVal = computerID;
            return retVal;
        }
        set
        {
            computerID = value;
        }
    }

    /// <summary>
    /// Windows Compatible function for ComputerID - Get
    /// </summary>
    /// <returns>
    /// The value of the ComputerID property for this instance.
    /// </returns>
    public string GetComputerID() 
    {
        string retVal = computerID;
        return retVal;
    }
	
    /// <summary>
    /// Windows Compatible function for ComputerID - Set
    /// </summary>
    /// <param name="computerID"> New value for the ComputerID property. </param>
    public void SetComputerID(string computerID)
    {
        this.computerID = computerID; 
    }

    public string ComputerKey
    {
        get
        {
            string retVal = computerKey;
            return retVal;
        }
        set
        {
            computerKey = value;
        }
    }

    /// <summary>
    /// Windows Compatible function for ComputerKey - Get
    /// </summary>
    /// <returns>
    /// The value of the ComputerKey property for this instance.
    /// </returns>
    public string GetComputerKey() 
    {
        string retVal = computerKey;
        return retVal;
    }
	
    /// <summary>
    /// Windows Compatible function for ComputerKey - Set
    /// </summary>
    /// <param name="computerKey"> New value for the ComputerKey property. </param>
    public void SetComputerKey(string computerKey)
    {
        this.computerKey = computerKey; 
    }

    public double OfflinePeriod
    {
        set
        {
            offlinePeriod = value;
        }
    }


    private void ValidateTimerFrequency()
    {
        bool isHosted = QlmLicense.IsBratelorHostedServer(license.DefaultWebServiceUrl);
        if (isHosted)
        {
            // On hosted servers a frequency below the minimum is raised to it. For example, 60
            // becomes 180. The value -1 is left untouched.
            if((qlmTimerFrequency < minTimerFrequencyHostedServers) && (qlmTimerFrequency != -1))
            {
                qlmTimerFrequency = minTimerFrequencyHostedServers;
            }
        }
    }


    public int QlmTimerFrequency
    {
        set
        {
            qlmTimerFrequency = value;
            ValidateTimerFrequency();
        }
    }

    public int QlmTimerDelayStart
    {
        set
        {
            if (value <= 0)
            {
                // A zero or negative delay becomes one minute, so the first check never fires
                // immediately.
                qlmTimerDelayStart = 1;
            }
            else
            {
                qlmTimerDelayStart = value;
            }
        }
    }




    public bool UseActivationCount
    {
        get
        {
            bool retVal = useActivationCount;
            return retVal;
        }
        set
        {
            useActivationCount = value;
        }
    }


    #endregion



    public QlmCloudFloatingLicenseHelper()
    {
    }

    public QlmCloudFloatingLicenseHelper(QlmLicense license, string activationKey, string computerID, string computerKey)
    {
        Initalize(license, activationKey, computerID, computerKey);
    }

    public QlmCloudFloatingLicenseHelper(QlmLicense license, string activationKey, string computerID, string computerKey, int timerDelayStart, int timerFrequency)
    {
        // These are set before Initalize because Initalize starts the timer with them.
        qlmTimerDelayStart = timerDelayStart;
        qlmTimerFrequency = timerFrequency;
        Initalize(license, activationKey, computerID, computerKey);
    }

    public void Initalize(IQlmLicense license, string activationKey, string computerID, string computerKey)
    {
        this.license = (QlmLicense)license;

        // When both keys are empty, the keys stored earlier by the license are used instead.
        if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
        {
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
        this.computerID = computerID;

        QlmHardware qlmHardware = new QlmHardware();
        // The machine type is sent with every activation made by this helper.
        computerType = qlmHardware.RunningOnVM() ? EComputerType.VirtualMachine : EComputerType.Workstation;

        StartTimer();
    }

    private void InitTimer()
    {
        if (qlmTimer == null)
        {
            StartTimer();
        }
    }

    public void StartTimer()
    {
        // The hosted-server minimum is applied before the timer is armed, so a frequency set by a
        // constructor is clamped too.
        ValidateTimerFrequency();
        if (qlmTimer == null)
        {
            //Register Timer event now configured delay. Recurring timer also. 
            //Do not change the internval between ticks.
            qlmTimer = new System.Threading.Timer(new System.Threading.TimerCallback(QlmTimerEvent), this, qlmTimerDelayStart * 60 * 1000, qlmTimerFrequency * 60 * 1000);
        }
        else if (qlmTimer != null)
        {
            // An existing timer is re-armed with the current settings rather than replaced, so
            // changes take effect without creating a second timer.
            qlmTimer.Change(qlmTimerDelayStart * 60 * 1000, qlmTimerFrequency * 60 * 1000);
        }
    }
    
    public void StopTimer()
    {
        if (qlmTimer != null)
        {
            qlmTimer.Change(-1, -1);
        }
    }
    
    public bool GoOffline(double period, out string errorMsg)
    {
        errorMsg = string.Empty;
        bool success = false;

        string rawResults;
        DateTime serverDate;
        bool inContact = license.PingEx(string.Empty, out rawResults, out serverDate);

        if (inContact)
        {
            // The expiry is in UTC because the server compares it with its own UTC dates. For
            // example, a period of 120 gives now plus two hours UTC.
            DateTime offlineExpiryDate = DateTime.UtcNow.AddMinutes(period);
            if (license.CheckOutForOfflineUsage(string.Empty, ActivationKey, ComputerID, offlineExpiryDate, out errorMsg))
            {
                //if we already have Go offline stored - keep the stored start time
                double period1;
                DateTime offlineStartTime;
                // Keeping the stored start time means checking out offline again cannot stretch
                // the offline window. Only the period is replaced.
                if (GetOfflineInformation(out period1, out offlineStartTime))
                {
                    OfflinePeriod = period;
                    StoreTimeOffline(period, offlineStartTime);
                }
                else
                {
                    OfflinePeriod = period;
                    // The start time is stored in local time because TimeOfflineExceeded measures
                    // elapsed time against DateTime.Now.
                    StoreTimeOffline(period, DateTime.Now);
                }
                success = true;
            }
            else
            {
                QlmLicense.LogEvent((int)EventLogEntryType.Error, 690, THIS_MODULE, string.Format("GoOffline - Error: {0}", errorMsg));
            }
        }
        else
        {
           QlmLicense.LogEvent((int)EventLogEntryType.Error, 705, THIS_MODULE, string.Format("GoOffline - Failed to go offline because we're already offline. Error: {0}", rawResults));
        }

        return success;
    }

    public bool GoOnline(bool testConnection, out string errorMessage)
    {
        bool success = false;
        errorMessage = string.Empty;

        //Force as true;
        testConnection = true;

        if (testConnection)
        {
            DateTime serverDate;
            success = license.PingEx(string.Empty, out errorMessage, out serverDate);
            if (success)
            {
                double period;
                DateTime startTime;
                //delete the offline time if there were any other processes that were checkedin when offline - in this case we're going online - we dont need the expiry we'll expire when we go offline
                if (GetOfflineInformation(out period, out startTime))
                {
                    // An expiry of DateTime.MinValue is how the offline checkout is withdrawn from
                    // the server here.
                    license.CheckOutForOfflineUsage(string.Empty, ActivationKey, ComputerID, DateTime.MinValue, out errorMessage);
                }
                OfflinePeriod = -1;
                // Deleting this cookie makes GetOfflineInformation return false, which is what
                // marks the helper as online.
                license.DeleteCookie("cl_to");
            }
        }
        return success;
    }


    public virtual int GetNumRunningInstances()
    {
        return license.GetNumberOfRunningInstancesEx1(false);
    }

    public virtual ILicenseInfo CheckoutLicense(out string message)
    {
        message = string.Empty;
        ILicenseInfo results = new LicenseInfo();
        results.Status = ReturnStatus.Error;
        if (license == null)
        {
            message = Resources.LocalizedText16;
            return results;
        }

        double period;
        DateTime startTime;
        // if offline - we grab activation and computer keys from cookie
        if (GetOfflineInformation(out period, out startTime))
        {
            string aKey = string.Empty;
            string cKey = string.Empty;
            license.ReadKeys(ref aKey, ref cKey);
            if (!string.IsNullOrEmpty(aKey) && !string.IsNullOrEmpty(cKey))
            {
                string errorMsg;

                //ensure that the time since offline does not exceed permitted time
                if (!TimeOfflineExceeded(out errorMsg, out _))
                {
                    results.ActivationKey = aKey;
                    results.ComputerKey = cKey;
                    offlinePeriod = period;
                    results.Status = ReturnStatus.Success;
                    return results;
                }
            }
        }

        // if we're online - do the regular checkout
        var rawResults = string.Empty;

		license.ActivateLicenseForUserEx3(string.Empty, ActivationKey, string.Empty, computerID, Environment.MachineName, license.Version, string.Empty, string.Empty, computerType, true, useActivationCount, out rawResults);

        if (license.ParseResults(rawResults, ref results, ref message))
        {
            // A successful online checkout also clears any offline state, then stores the keys
            // returned by the server.
            GoOnline(false, out var _);
            ComputerKey = results.ComputerKey;
            license.StoreKeys(ActivationKey, ComputerKey);
            results.Status = ReturnStatus.Success;
            license.ValidateLicenseEx(ComputerKey, computerID);
        }

        return results;

    }

    public virtual bool CheckinLicense(out string message)
    {
        bool success;

        if (license == null)
        {
            message = Resources.LocalizedText16;
            return false;
        }

        message = string.Empty;

        success = false;
        try
        {
            double period = 0;
            DateTime startTime = DateTime.Now;
            // While offline and within the permitted time, check-in returns success without
            // releasing the seat on the server.
            if (GetOfflineInformation(out period, out startTime))
            {
                //ensure that the time since offline does not exceed permitted time
                if (!TimeOfflineExceeded(out string errorMessage, out QlmCloudFloatingLicenseErrorCode tmp))
                {
                    return true;
                }
            }
            string rawResults = string.Empty;
			license.ReleaseLicense(string.Empty, ActivationKey, ComputerID, ComputerKey, false, useActivationCount, out rawResults);
            ILicenseInfo results = new LicenseInfo();
            success = license.ParseResults(rawResults, ref results, ref message);
            // A server reply saying the license was not activated counts as success, because the
            // seat is already free.
            if ((!success) && (results.ServerErrorCode == EServerErrorCode.License_Release_NotActivated))
            {
                success = true;
            }

            // delete stored keys
            string deleteKeysErrorMessage = string.Empty;
            // Stored keys are deleted whether or not the release succeeded.
            if (!license.DeleteKeysEx(false, true, false, true, out deleteKeysErrorMessage))
            {
                message += deleteKeysErrorMessage;
            }

        }
        catch (Exception ex)
        {
            message += ex.Message;
        }

        return success;
    }

    public virtual void DeactivateAllExpiredLicenses()
    {
        string errorMessage, rawResults;
        ILicenseInfo results = license.GetLicenseInfo(string.Empty, ActivationKey, false, out errorMessage, out rawResults);
        if (results != null)
        {
            // With a single seat in use, the one activation is released without consulting the
            // activation log.
            if (results.NumLicenses == 1)
            {
                //if only one seat is used we know for sure it was used on this pc, so just release it.
                license.ReleaseLicense(string.Empty, ActivationKey, results.ComputerID, string.Empty, false, false, out rawResults);
            }
            else
            {
                //if multiple seats we need to look in activation log to see which has expired offline usages.
                license.GetActivationLog(string.Empty, ActivationKey, ref errorMessage, out rawResults);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // After GetActivationLog, errorMessage is parsed as the XML of the activation
                    // log. A log that cannot be loaded throws.
                    DataSet ds = QlmXmlUtils.LoadDataSetFromXml(errorMessage);
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            DataRowCollection rows = ds.Tables[0].Rows;
                            if (rows != null)
                            {
                                foreach (DataRow row in rows)
                                {
                                    //get the computerID associated with this activation
                                    string computerID = (string)row["ComputerID"];
                                    if (!row.IsNull("OfflineExpiryDate"))
                                    {
                                        //if its not a null value then this install is checked out for offline usage
                                        //if past expiry date we need to release the activation
                                        DateTime offlineExpiryDate = (DateTime)row["OfflineExpiryDate"];
                                        // Expiry dates are compared in UTC, matching how GoOffline
                                        // sends them.
                                        if (offlineExpiryDate < DateTime.UtcNow)
                                        {
                                            license.ReleaseLicense(string.Empty, ActivationKey, computerID, string.Empty, false, false, out rawResults);
                                        }
                                    }
                                }


                            }
                        }
                    }
                    else
                    {
                        throw new Exception(Resources.LocalizedText15);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Since all users share the same activation count -in the case of an activation count being more than 1 - we need to ensure that at login
    /// all previous computerID's/processes activated against the current activationkey are deleted on other than this computer.
    /// 
    /// e.g. say a user has 4 seats - 2 of these seats are being used on their network and their laptop.  The laptop logs off the
    /// network - at this stage the 2 network seats are still active - user logs on at work whilst on their network with 4 seats available.  If we didn't release the laptop seats -
    /// when trying to activate 4 seats - attempt to checkin 4 seats will fail since there would only be 2 seats available until the computerID's/processes that are checked out for
    /// this key on this pc were released to the server.
    /// </summary>
    public virtual void ProcessOrphanedInstances(int numRunningInstances)
    {
        if (useActivationCount == true)
        {
            //we only need to release/activate instances if we are using use activation count since all instances are shared in a license seat in xcp mode
            if (numRunningInstances == -1)
            {
                // Passing -1 means the running instance count is queried here.
                numRunningInstances = GetNumRunningInstances();
            }
            string errorMessage, rawResults;
            ILicenseInfo results = license.GetLicenseInfo(string.Empty, ActivationKey, false, out errorMessage, out rawResults);
            if (results != null)
            {
                //if only 1 license is checked out we know for sure that there can be no orphans so ignore lookup in activation log
                int activationCount = -1;
                // With a single checked-out license, its activation count is taken directly and
                // the activation log is not read.
                if (results.NumLicenses == 1)
                {
                    activationCount = results.ActivationCount;
                }
                else
                {
                    //if number of checked out instances is more than 1 - we need to check in the activation log - to determine if a user checked in on another pc - while on this pc the seat was still checked out
                    ILicenseInfo loginfoResults = license.GetActivationLogLicenseInfo(string.Empty, ActivationKey, ComputerID, out errorMessage, out rawResults);
                    if (loginfoResults != null)
                    {
                        activationCount = loginfoResults.ActivationCount;
                    }
                }
                // If neither source gave an activation count, nothing is changed.
                if (activationCount != -1)
                {
                    //if retrieved instances is different - try to release instances
                    if (numRunningInstances != -1)
                    {
                        // Seats are released or activated one at a time until the server count
                        // matches the running instances. For example, a count of 3 with 1 running
                        // releases 2 seats, and a count of 2 with 4 running activates 2.
                        if (numRunningInstances < activationCount)
                        {
                            for (int i = 0; i < activationCount - numRunningInstances; i++)
                            {
                                //release as many instances as is required to bring the available seats up to numRunningInstances - so that we have the correct amount for this process
                                license.ReleaseLicense(string.Empty, ActivationKey, ComputerID, ComputerKey, false, true, out rawResults);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < numRunningInstances - activationCount; i++)
                            {
                                license.ActivateLicenseForUserEx3(string.Empty, ActivationKey, string.Empty, computerID, Environment.MachineName, license.Version, string.Empty, string.Empty, computerType, true, true, out rawResults);
                            }
                        }
                    }
                }
            }
        }
    }


    private void FireEvents(IQlmCloudFloatingLicenseEventArgs args)
    {
        // The managed event is raised first, then the native callback. Exceptions from the
        // callback are logged and not rethrown, so a failing native handler cannot stop the timer.
        if (QlmCloudFloatingLicenseEvent != null)
        {
            QlmCloudFloatingLicenseEvent(this, ref args);
        }

        if (eventHandlerCallback != null)
        {
            try
            {   
                QlmLicense.LogEvent((int)EventLogEntryType.Information, 735, THIS_MODULE, $"Cloud Floating License Firing eventHandlerCallback.");
                eventHandlerCallback(ref args);
                QlmLicense.LogEvent((int)EventLogEntryType.Information, 736, THIS_MODULE, $"Cloud Floating License Fired eventHandlerCallback.");
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EventLogEntryType.Error, 740, THIS_MODULE, $"Cloud Floating License Error Firing eventHandlerCallback: {ex.Message}.");
            }
        }
        else
        {
            QlmLicense.LogEvent((int)EventLogEntryType.Information, 765, THIS_MODULE, $"Cloud Floating License eventHandlerCallback is not set.");
        }
    }

    public QlmCloudFloatingLicenseErrorCode VerifyLicense(out string errorMessage)
    {
        QlmCloudFloatingLicenseErrorCode retVal = QlmCloudFloatingLicenseErrorCode.Undefined;
        errorMessage = string.Empty;
        try
        {
            {
                bool offline = GetOfflineInformation(out double period, out DateTime startTime);
                if (offline)
                {
                    QlmLicense.LogEvent((int)EventLogEntryType.Information, 725, THIS_MODULE, string.Format("Cloud Floating License - VerifyLicense - Detected as offline  - Period: {0} - Start Time: {1}", period, startTime.ToString("g"))); 
                    
                    bool offlineExceeded = TimeOfflineExceeded(out errorMessage, out retVal);
                    if (offlineExceeded)
                    {
                        QlmLicense.LogEvent((int)EventLogEntryType.Warning, 730, THIS_MODULE, string.Format("Cloud Floating License - VerifyLicense - Detected as offline time exceeded - Error Message: {0} - Error Code: {1}", errorMessage, retVal.ToString("g")));

                        // Date tampering is reported straight away without contacting the server,
                        // so the caller gets DateTampering rather than a server result.
                        if (retVal == QlmCloudFloatingLicenseErrorCode.DateTampering)
                        {
                            return retVal;
                        }

                        // Once offline time has run out, the helper tries to go back online. It
                        // only withdraws the offline checkout when the server still confirms an
                        // activation for this machine.
                        retVal = CheckIfLicenseActivatedOnServer(true, out errorMessage);

                        if (retVal == QlmCloudFloatingLicenseErrorCode.NoError)
                        {
                            license.CheckOutForOfflineUsage(string.Empty, ActivationKey, ComputerID, DateTime.MinValue, out string errorMessage1);
                        }

                        return retVal;
                    }
                    else
                    {
                        // Within the offline window no server call is made at all.
                        return QlmCloudFloatingLicenseErrorCode.NoError;
                    }
                }
                else
                {
                    retVal = CheckIfLicenseActivatedOnServer(false, out errorMessage);
                }
            }
        }
        catch (Exception ex)
        {
            QlmLicense.LogEvent((int)EventLogEntryType.Error, 750, THIS_MODULE, $"Cloud Floating License Exception in VerifyLicense: {ex.Message}");
            retVal = QlmCloudFloatingLicenseErrorCode.Undefined;
        }
        return retVal;

    }




    public void QlmTimerEvent(Object stateInfo)
    {

        bool finished1TickOnly = false;
        try
        {
            // System.Threading.Timer runs callbacks on pool threads. A slow VerifyLicense can
            // still be running when the next tick arrives, so the later tick logs and returns
            // without verifying.
            if (inTimerCallback)
            {
                finished1TickOnly = true;
                QlmLicense.LogEvent((int)EventLogEntryType.Information, 760, THIS_MODULE, $"Cloud Floating License QlmTimerEvent triggered but another timer is still running.");
                return;
            }
            else
            {
                inTimerCallback = true;
            }
            QlmCloudFloatingLicenseErrorCode errorCode = VerifyLicense(out string errorMessage);
            QlmLicense.LogEvent((int)EventLogEntryType.Information, 745, THIS_MODULE, $"Cloud Floating License QlmTimerEvent triggered. Error Message: {errorMessage} Error Code: {errorCode.ToString()}");

            // Only these four codes raise events. Any other result, including Undefined from a
            // swallowed exception, is only logged.
            if ((errorCode == QlmCloudFloatingLicenseErrorCode.NoMoreLicenses) || (errorCode == QlmCloudFloatingLicenseErrorCode.DateTampering) || (errorCode == QlmCloudFloatingLicenseErrorCode.OfflineTimeExceeded) || (errorCode == QlmCloudFloatingLicenseErrorCode.FailedToConnectToServer))
            {
                QlmLicense.LogEvent((int)EventLogEntryType.Error, 715, THIS_MODULE, $"Cloud Floating License Error in QlmTimerEvent. Error Message: {errorMessage} Error Code: {errorCode.ToString()}");

                //No More Licenses is sent whent other process has grabbed a floating lic of the correct calc type
                //We send this error to tell calling code to shutdown.

                eventArgs.ErrorCode = errorCode;
                eventArgs.ErrorMessage = errorMessage;
                FireEvents(eventArgs);
            }
        }
        catch (Exception ex)
        {
            QlmLicense.LogEvent((int)EventLogEntryType.Error, 710, THIS_MODULE, $"Cloud Floating License Exception in QlmTimerEvent: {ex.Message}");
            //Ignore errors
        }
        finally
        {
            // A tick that bailed out because another was running sets the flag back to true, so
            // the tick still in progress keeps its guard. Only the tick that did the work clears
            // the flag when it finishes.
            inTimerCallback = finished1TickOnly;
            QlmLicense.LogEvent((int)EventLogEntryType.Information, 755, THIS_MODULE, $"Cloud Floating License QlmTimerEvent finished executing");
        }
    }


    private QlmCloudFloatingLicenseErrorCode CheckIfLicenseActivatedOnServer(bool goOnline, out string errorMessage)
    {
        QlmCloudFloatingLicenseErrorCode retVal = QlmCloudFloatingLicenseErrorCode.Undefined;
        errorMessage = string.Empty;
        try
        {
            DateTime serverDate;
            string rawResults;
            bool ok = license.PingEx(string.Empty, out rawResults, out serverDate);
            if (ok)
            {
                if (goOnline)
                {
                    GoOnline(false, out _);
                }

                string errorMessage1;
                // A machine that is not activated tries a fresh checkout. If that fails, the
                // result is NoMoreLicenses, which tells the caller another process holds the seat.
                if (!license.IsLicenseKeyActivated(string.Empty, ActivationKey, ComputerID, out errorMessage1))
                {
                    ILicenseInfo results = CheckoutLicense(out rawResults);
                    if (results.Status != ReturnStatus.Success)
                    {
                        errorMessage = Resources.LocalizedText17;
                        retVal = QlmCloudFloatingLicenseErrorCode.NoMoreLicenses;
                        return retVal;
                    }
                    else
                    {
                        retVal = QlmCloudFloatingLicenseErrorCode.NoError;
                        return retVal;
                    }
                }
                else
                {
                    retVal = QlmCloudFloatingLicenseErrorCode.NoError;
                    return retVal;
                }
            }
            else
            {
                // A failed ping returns FailedToConnectToServer, which the timer turns into an
                // event.
                errorMessage = Resources.LocalizedText13;
                retVal = QlmCloudFloatingLicenseErrorCode.FailedToConnectToServer;
                return retVal;
            }
        }
        catch (Exception ex)
        {
            QlmLicense.LogEvent((int)EventLogEntryType.Error, 770, THIS_MODULE, $"Cloud Floating License: CheckIfLicenseActivatedOnServer.  Exception: {ex.Message}");
        }
        // After an exception retVal is still Undefined, and the timer does not raise an event for
        // it.
        return retVal;
    }


    /// <summary>
    /// expiry date needs to be in UTC since we'll do a comparision with the expiry date on the server. This is used to tell the server which computerID's can be released/deactivated since they're
    /// checked out for offline usage
    /// </summary>
    /// <param name="timeOffline"></param>
    /// <param name="startDate"></param>
    private void StoreTimeOffline(double timeOffline, DateTime startDate)
    {
        try
        {
            //store offline time on 0
            license.StoreCookie(timeOffline.ToString(), "cl_to", 0, out _, out _, out string _);

            //store offline startDate on 1
            license.StoreCookie(startDate.ToString("yyyy-MM-dd HH:mm:ss"), "cl_to", 1, out _, out _, out string _);
        }
        catch (Exception)
        {
            //dont do anything - ignore
        }
    }



    public bool GetOfflineInformation(out double period, out DateTime startTime)
    {
        bool success = false;
        period = -1;
        startTime = DateTime.MinValue;

        if (license.ReadCookie("cl_to", 0, out string offlinePeriod))
        {
            if (!string.IsNullOrEmpty(offlinePeriod))
            {
                // The period is read back with the current culture, matching the culture used by
                // ToString when it was stored.
                period = Convert.ToDouble(offlinePeriod);
            }

            if (license.ReadCookie("cl_to", 1, out string offlineStartTime))
            {
                if (!string.IsNullOrEmpty(offlineStartTime))
                {
                    startTime = DateTime.ParseExact(offlineStartTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    // Success depends only on a stored start time. If the period entry is empty,
                    // the period stays -1, so any elapsed time counts as exceeded.
                    success = true;
                }
            }
        }

        return success;
    }

    
    private bool TimeOfflineExceeded(out string errorMessage, out QlmCloudFloatingLicenseErrorCode errorCode)
    {
        bool retVal = false;
        errorCode = QlmCloudFloatingLicenseErrorCode.NoError;
        errorMessage = string.Empty;
        double period = 0;
        DateTime startTime = DateTime.Now;

        //offline user is obviously offline so there is no point doing a ping now so we just readcookies and check elapsed time since offline date.
        if (GetOfflineInformation(out period, out startTime))
        {
            TimeSpan span = DateTime.Now - startTime;
            var minutes = span.TotalMinutes;
            // A negative span means the clock now reads earlier than the stored start, which is
            // treated as tampering.
            if (span.Ticks < 0)
            {
                //we're checking elapsed time - this will only occur if date is changed
                retVal = true;
                errorCode = QlmCloudFloatingLicenseErrorCode.DateTampering;
                errorMessage = string.Format(Resources.LocalizedText14, DateTime.Now.ToString("G"), startTime.ToString("G"));
            }
            else if (minutes > period)
            {
                //time offline exceeded
                errorCode = QlmCloudFloatingLicenseErrorCode.OfflineTimeExceeded;
                errorMessage = string.Format(Resources.LocalizedText18, DateTime.Now.ToString("G"), startTime.ToString("G"), period, minutes);
                retVal = true;
            }
        }
        return retVal;

    } 

    #region IQlmCloudFloatingLicenseEventReceiver Members

    public event QlmCloudFloatingLicenseEventHandler QlmCloudFloatingLicenseEvent;

    public event QlmCloudFloatingLicenseEventHandler OnCloudFloatingLicenseEvent
    {
        add
        {
            // Add only attaches a handler when none is attached yet, so at most one subscriber is
            // kept.
            if (QlmCloudFloatingLicenseEvent == null)
            {
                QlmCloudFloatingLicenseEvent += value;
            }
            else
            {
                lock (QlmCloudFloatingLicenseEvent)
                {
                    if (QlmCloudFloatingLicenseEvent == null)
                    {
                        QlmCloudFloatingLicenseEvent += value;
                    }
                }
            }
        }
        remove
        {
            if (QlmCloudFloatingLicenseEvent == null)
            {

            }
            else
            {
                // Remove detaches under a lock on the current delegate, and does nothing when no
                // handler is attached.
                lock (QlmCloudFloatingLicenseEvent)
                {
                    QlmCloudFloatingLicenseEvent -= value;
                }
            }
        }
    }

    #endregion
}
