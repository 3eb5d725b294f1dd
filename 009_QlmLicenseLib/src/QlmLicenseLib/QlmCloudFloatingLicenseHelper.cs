using System;
using System.Data;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Globalization;

namespace QlmLicenseLib
{
    /// <summary>
    /// Cloud floating license helper class
    /// </summary>
    [Guid("e38572d1-a149-40f7-9353-5f676f6379c2")]
    [ComVisible(true)]
    [ProgId("Bratelor.QlmCloudFloatingLicenseHelper")]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class QlmCloudFloatingLicenseHelper : IQlmCloudFloatingLicenseHelper
    {
        

        // Member variables
        QlmLicense license;
        string activationKey;
        string computerID;
        string computerKey;
        private double offlinePeriod = -1;
        int qlmTimerFrequency = 60;

        /// <summary>
        /// The amount of time in minutes before the timer starts.  Default is 2 minutes after libray loads.
        /// </summary>
        int qlmTimerDelayStart = 2;
        EComputerType computerType;
        System.Threading.Timer qlmTimer;
        int minTimerFrequencyHostedServers = 180;
        private bool useActivationCount = true;


        private bool inTimerCallback = false;

        const string THIS_MODULE = "QlmCloudFloatingLicenseHelper";


        /// <summary>
        /// Callback to raise event if applciation doesn't support events
        /// </summary>
        public QlmCloudFloatingLicenseCallback eventHandlerCallback;

        public void SetCloudFloatingLicenseCallback(IntPtr function_pointer)
        {
            this.eventHandlerCallback = (QlmCloudFloatingLicenseCallback)Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmCloudFloatingLicenseCallback));
        }

        /// <summary>
        /// The activation key of the floating license.
        /// </summary>
        public string ActivationKey
        {
            get { return activationKey; }
            set { activationKey = value;}
        }
        public string GetActivationKey()
        {
            return activationKey;
        }
        public void SetActivationKey(string activationKey)
        {
            this.activationKey = activationKey;
        }
       
        /// <summary>
        /// The computer ID of the computer to checkout the floating license to.
        /// </summary>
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

        /// <summary>
        /// The computer key of the computer to checkout the floating license to.  This must 
        /// be passed in if the license is activated using ActivateLicenseForUserComputerKeyEx2 function
        /// </summary>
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
        /// The amount of time in minutes the client computer should go offline.  This value gets overwritten by the other server work offline settings. 
        /// </summary>
        public double OfflinePeriod
        {
            set { this.offlinePeriod = value; }
        }

        void ValidateTimerFrequency()
        {
            if (QlmLicense.IsBratelorHostedServer(license.DefaultWebServiceUrl))
            {
                // -1 means the timer is disabled, so it is left alone. Any other value below the
                // hosted-server minimum is raised to that minimum. For example, 60 on a hosted
                // server becomes 180.
                if (this.qlmTimerFrequency < minTimerFrequencyHostedServers && this.qlmTimerFrequency != -1)
                {
                    this.qlmTimerFrequency = minTimerFrequencyHostedServers;
                }
            }

        }

        /// <summary>
        /// How often the preset timer will execute to check if the floating license is still not expired. -1 to disable
        /// </summary>
        public int QlmTimerFrequency
        {
            set
            {
                this.qlmTimerFrequency = value;
                // The frequency is rechecked on every set because a hosted-server URL can force a
                // larger value. It is checked again in StartTimer.
                ValidateTimerFrequency();
            }
        }

        /// <summary>
        ///  The amount of time in minutes before the timer starts.  Default is 2 minutes after librart loads
        /// </summary>
        public int QlmTimerDelayStart
        {
            set
            {
                // Zero or negative delays are clamped to 1 minute, so the first timer run is
                // always at least a minute away.
                if (value <= 0)
                {
                    qlmTimerDelayStart = 1;
                    return;
                }
                qlmTimerDelayStart = value;
            }
        }

        /// <summary>
        /// Whether the activation count is used when checking out and checking in the license.
        /// </summary>
        public bool UseActivationCount
        {
            get { return useActivationCount; }
            set { useActivationCount = value; }
        }

        private QlmCloudFloatingLicenseEventArgs eventArgs = new QlmCloudFloatingLicenseEventArgs();

        /// <summary>
        /// Event handler.
        /// </summary>
        public event QlmCloudFloatingLicenseEventHandler QlmCloudFloatingLicenseEvent;


        public event QlmCloudFloatingLicenseEventHandler OnCloudFloatingLicenseEvent
        {
            // Only one subscriber is kept. An add is honoured only while the event is empty, and
            // later adds are silently ignored while a handler is attached.
            add
            {
                if (this.QlmCloudFloatingLicenseEvent == null)
                {
                    this.QlmCloudFloatingLicenseEvent += value;
                }
                else
                {
                    // The lock is taken on the current delegate instance. Adding or removing
                    // creates a new delegate, so the lock object changes after every change.
                    lock (this.QlmCloudFloatingLicenseEvent)
                    {
                        if (this.QlmCloudFloatingLicenseEvent == null)
                        {
                            this.QlmCloudFloatingLicenseEvent += value;
                        }
                    }
                }

            }

            remove
            {
                if (this.QlmCloudFloatingLicenseEvent != null)
                {
                    lock (this.QlmCloudFloatingLicenseEvent)
                    {
                        this.QlmCloudFloatingLicenseEvent -= value;
                    }
                }

            }
        }


        /// <summary>
        /// Default constructor.
        /// </summary>
        public QlmCloudFloatingLicenseHelper()
        {

        }
        public QlmCloudFloatingLicenseHelper(QlmLicense license, string activationKey, string computerID, string computerKey)
        {

            Initalize(license, activationKey, computerID, computerKey);

        }

        public QlmCloudFloatingLicenseHelper(QlmLicense license, string activationKey, string computerID, string computerKey, int timerDelayStart, int timerFrequency)
        {
            // Both values are set before Initalize because Initalize starts the timer with them.
            // These values skip the clamping done by the property setters.
            this.qlmTimerDelayStart = timerDelayStart;
            this.qlmTimerFrequency = timerFrequency;
            Initalize(license, activationKey, computerID, computerKey);
        }
        public void Initalize(IQlmLicense license, string activationKey, string computerID, string computerKey)
        {
            this.license = (QlmLicense)license;

            // When neither key is given, the keys stored earlier by StoreKeys are used. If only
            // one key is given, both are taken from the arguments, so the missing one stays empty.
            if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
            {
               
                string actKey = string.Empty;
                string compKey = string.Empty;
                this.license.ReadKeys(ref actKey, ref compKey);
                this.activationKey = actKey;
                this.computerKey = compKey;
            }
            else
            {
                this.activationKey = activationKey;
                this.computerKey = computerKey;
            }
            this.computerID = computerID;
            QlmHardware hw = new QlmHardware();
            // The VM or standalone type is sent with every activation made by this helper.
            this.computerType = hw.RunningOnVM() ? EComputerType.VM : EComputerType.PC;
            // The timer starts here, so every Initalize call restarts it with the current delay
            // and frequency.
            StartTimer();
        }

        private void InitTimer()
        {
            // The timer is only created when absent. StartTimer also handles the case where it
            // already exists.
            if (this.qlmTimer == null)
            {
                StartTimer();
            }
        }

        public void StartTimer()
        {
            ValidateTimerFrequency();
            if (this.qlmTimer == null)
            {
                // Minutes are converted to milliseconds for the timer. For example, a 2-minute
                // delay and a 60-minute frequency give a first run after 120,000 ms and a repeat
                // every 3,600,000 ms.
                this.qlmTimer = new System.Threading.Timer(QlmTimerEvent, this, this.qlmTimerDelayStart * 60 * 1000, this.qlmTimerFrequency * 60 * 1000);
            }
            else
            {
                if (this.qlmTimer != null)
                {
                    // Change resets both the delay and the period, so calling StartTimer again
                    // postpones the next check by the full delay.
                    this.qlmTimer.Change(this.qlmTimerDelayStart * 60 * 1000, this.qlmTimerFrequency * 60 * 1000);
                }
            }

        }

        public void StopTimer()
        {
            if (this.qlmTimer != null)
            {
                // -1, -1 suspends the timer without disposing it, so StartTimer can resume it
                // later with Change.
                this.qlmTimer.Change(-1, -1);
            }
        }


        public bool GoOffline(double period, out string errorMsg)
        {


            errorMsg = string.Empty;
            bool retValue = false;
            DateTime outDate;
            string tmpErrorMsg;
            // Going offline needs the server to be reachable, because the offline checkout is
            // recorded on the server. If the ping fails, nothing is stored and false is returned.
            if (this.license.PingEx(string.Empty, out tmpErrorMsg, out outDate))
            {
                // The server expiry is in UTC. The local start time stored in the cookie is local
                // time, and TimeOfflineExceeded compares it against local time.
                DateTime offlineExpiryDate = DateTime.UtcNow.AddMinutes(period);
                if (this.license.CheckOutForOfflineUsage(string.Empty, this.ActivationKey, this.ComputerID, offlineExpiryDate, out errorMsg))
                {
                    //Check the offline cookies, if one exists then leave this cookie alone
                    double oldOfflinePeriod;
                    DateTime outStartDateTime;
                    // If this machine is already offline, the original start time is kept and only
                    // the period is replaced. Extending the period therefore counts from the first
                    // time it went offline, not from now.
                    if (this.GetOfflineInformation(out oldOfflinePeriod, out outStartDateTime))
                    {
                        this.OfflinePeriod = period;
                        this.StoreTimeOffline(period, outStartDateTime);
                      
                    }
                    else
                    {
                        this.OfflinePeriod = period;
                        this.StoreTimeOffline(period, DateTime.Now);
                    }
                    retValue = true;
                }
                else
                {
                    QlmLicense.LogEvent(1, 690, THIS_MODULE, $"GoOffline - Error: {errorMsg}");
                }
            }
            else
            {
                QlmLicense.LogEvent(1, 705, THIS_MODULE, $"GoOffline - Failed to go offline because we're already offline. Error: {tmpErrorMsg}");
            }

            return retValue;
        }

      
        public bool GoOnline(bool testConnection, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;

            // The argument is overwritten, so the server is always pinged. Offline state is only
            // cleared after a successful ping.
            testConnection = true;
            if (testConnection)
            {
                DateTime outDate;
                retVal = this.license.PingEx(string.Empty, out errorMessage, out outDate);
                if(retVal)
                {
                    double oldOfflinePeriod;
                    DateTime outStartDateTime;

                    //Check if we are currently offline, if we are then check it out.
                    if (this.GetOfflineInformation(out oldOfflinePeriod, out outStartDateTime))
                    {
                        this.license.CheckOutForOfflineUsage(string.Empty, this.ActivationKey, this.ComputerID, DateTime.MinValue, out errorMessage);
                    } 
                    this.OfflinePeriod = -1;
                    // Removing the cl_to cookie is what makes GetOfflineInformation report online
                    // from now on.
                    this.license.DeleteCookie("cl_to");
                }
              
            }


            return retVal;

        }


        /// <summary>
        /// Call this function in the users code to get the number of running instances based on the current user PID. This function is typically called when the event handler is called with a license expired message.
        /// When the license is released and checked out again, the total number of floating licenses is updated. Make sure to increase the number of timer because there can be a double counting of instances
        /// when the application starts.  It will count the original pid and the spawped child processes.  That's why it's better to store the PID in the registry.
        /// </summary>
        /// <returns>Number of running instances.</returns>
        public virtual int GetNumRunningInstances()
        {
            return this.license.GetNumberOfRunningInstancesEx1(false);
        }

        /// <summary>
        /// Call this function to checkout the floating license. It will return the number of floating licenses available. If the license is already checked out by this computer, it just returns the number of available licenses. 
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public virtual ILicenseInfo CheckoutLicense(out string message)
        {
            message = string.Empty;

            ILicenseInfo retVal = new LicenseInfo();
            retVal.Status = ReturnStatus.Error;

            if (this.license == null)
            {
                message = Resources.ResCbflLicenseObjectNotInitialized;
                return retVal;
            }

            double outOfflinePeriod;
            DateTime outOfflineExpiryDateTime;

            // While offline, the license is served from locally stored keys without contacting the
            // server. This only happens if both keys exist and the offline period has not run out.
            // Otherwise the code falls through to a normal server checkout.
            if (this.GetOfflineInformation(out outOfflinePeriod, out outOfflineExpiryDateTime))
            {
                //its offline,  make sure we have keys to unlock the product
                string actKey = string.Empty;
                string compKey = string.Empty;
                this.license.ReadKeys(ref actKey, ref compKey);
                string timeoffLineMessage;
                QlmCloudFloatingLicenseErrorCode outErrorCode;

                if (!string.IsNullOrEmpty(actKey) && !string.IsNullOrEmpty(compKey) && !this.TimeOfflineExceeded(out timeoffLineMessage, out outErrorCode))
                {
                    retVal.ActivationKey = actKey;
                    retVal.ComputerKey = compKey;
                    //We're offline. Keep going offline.
                    this.offlinePeriod = outOfflinePeriod;
                    retVal.Status = ReturnStatus.Success;
                    return retVal;
                }
            }


            string log;
            this.license.ActivateLicenseForUserEx3(string.Empty, this.ActivationKey, string.Empty, this.computerID, Environment.MachineName, this.license.Version,
                     string.Empty, string.Empty, this.computerType, true, this.useActivationCount, out log);

            if (this.license.ParseResults(log, ref retVal, ref message))
            {
                //Halt going offline because this is the first activation...
                string outErrorMessage;
                // A fresh checkout always ends any previous offline state before the keys are
                // stored.
                this.GoOnline(false, out outErrorMessage);
                this.ComputerKey = retVal.ComputerKey;
                // The computer key returned by the server is saved, so that a later Initalize with
                // no keys, or an offline checkout, can find it.
                this.license.StoreKeys(this.ActivationKey, this.ComputerKey);
                retVal.Status = ReturnStatus.Success;
                this.license.ValidateLicenseEx(this.ComputerKey, this.computerID);

            }


            return retVal;
        }

        /// <summary>
        /// This function must be called when the application exits, otherwise the license will remain checked out till it expires. 
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public virtual bool CheckinLicense(out string message)
        {
            if (this.license == null)
            {
                message = Resources.ResCbflLicenseObjectNotInitialized;
                return false;
            }
            message = string.Empty;
            bool retVal = false;
            try
            {
                //Check if we're offline and don't release the license because we're still using it even if the application is closed.
                double outOfflinePeriod = 0;
                DateTime outOfflineStartDateTime = DateTime.Now;

                // While offline and still within the period, the seat stays with this machine even
                // after the app closes. In that case true is returned and nothing is released.
                if (this.GetOfflineInformation(out outOfflinePeriod, out outOfflineStartDateTime))
                {
                    //We're offline, don't release the license.
                    string timeOfflineMessage;
                    QlmCloudFloatingLicenseErrorCode outErrorCode;
                    if (this.TimeOfflineExceeded(out timeOfflineMessage, out outErrorCode))
                    {
                        //We've exceeded the offline period 
                    }
                    else
                    {
                        return true;
                    }

                }

                //Not offline, time to checkin the floating license
                string log;
                this.license.ReleaseLicense(string.Empty, this.ActivationKey, this.ComputerID, this.ComputerKey, false, this.useActivationCount, out log);
                ILicenseInfo licenseInfo = new LicenseInfo();
                retVal = this.license.ParseResults(log, ref licenseInfo, ref message);
                // A server reply saying the license was not activated counts as a successful
                // check-in, so calling this twice returns true both times.
                if(!retVal && licenseInfo.ServerErrorCode == EServerErrorCode.License_Release_NotActivated)
                {
                    retVal = true;
                }
                string outMessage;
                // Local keys are deleted even when the release fails. Any delete error is appended
                // to the message.
                if (!this.license.DeleteKeysEx(false, true, false, true, out outMessage))
                {
                    message = message + outMessage;
                }
               
            }
            catch (Exception ex)
            {
                message = message + ex.Message;
            }

            return retVal;

        }


        /// <summary>
        /// Call this function to remove the expired licenses in case devices are naughty and never checkin their license. Call this every hour or so. 
        /// When the license is released and checked out again, the total number of floating licenses is updated.
        /// </summary>
        public virtual void DeactivateAllExpiredLicenses()
        {
            //Get the current activation count
            string xmlOut;
            string message;
            ILicenseInfo retVal = this.license.GetLicenseInfo(string.Empty, this.ActivationKey, false, out xmlOut, out message);
            if (retVal != null)
            {
                // With a single license, the one computer recorded in the license info is released
                // without checking any expiry.
                if (retVal.NumLicenses == 1)
                {
                    //Floating License
                    this.license.ReleaseLicense(string.Empty, this.ActivationKey, retVal.ComputerID, string.Empty, false, false, out message);
                    return;
                }


                this.license.GetActivationLog(string.Empty, this.ActivationKey, ref xmlOut, out message);
                if (!string.IsNullOrEmpty(xmlOut))
                {
                    DataSet ds = QlmXmlUtils.LoadDataSetFromXml(xmlOut);
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            DataRowCollection rows = ds.Tables[0].Rows;

                            if (rows != null)
                            {
                                foreach (DataRow rw in rows)
                                {
                                    string compID = (string)rw["ComputerID"];
                                    // Rows without an offline expiry are never released here. Only
                                    // offline checkouts whose UTC expiry has passed are freed.
                                    if (!rw.IsNull("OfflineExpiryDate"))
                                    {
                                        //only check computers that checked out offline
                                        DateTime expireDate = (DateTime)rw["OfflineExpiryDate"];
                                        if (expireDate < DateTime.UtcNow)
                                        {
                                            this.license.ReleaseLicense(string.Empty, this.ActivationKey, compID, string.Empty, false, false, out message);
                                        }
                                    }
                                }
                            }
                        }


                    }
                    else
                    {
                        // An activation log that cannot be parsed throws. An empty log or a null
                        // license info just returns.
                        throw new Exception(Resources.ResCbflGetLicenseInfoFailed);
                    }
                }
            }

        }

        /// <summary>
        /// Call this function to keep the number of activations for the license key synced with the number of running instances
        /// Every timer event call this function to sync back the license key with the number of running instances. 
        /// </summary>
        /// <param name="numRunningInstances"></param>
        public virtual void ProcessOrphanedInstances(int numRunningInstances)
        {
            // Nothing is synced when activation counting is off.
            if (this.useActivationCount == true)
            {
                // -1 means "count the running instances here".
                if (numRunningInstances == -1)
                {
                    numRunningInstances = GetNumRunningInstances();
                }

                string xmlOut;
                string message;
                ILicenseInfo licInfo = this.license.GetLicenseInfo(string.Empty, this.ActivationKey, false, out xmlOut, out message);
                if (licInfo != null)
                {
                    int numCheckedOutLicenses = -1;
                    if (licInfo.NumLicenses == 1)
                    {
                        numCheckedOutLicenses = licInfo.ActivationCount;
                    }
                    else
                    {
                        //Custom license
                        ILicenseInfo activationInfo = this.license.GetActivationLogLicenseInfo(string.Empty, this.ActivationKey, this.ComputerID, out xmlOut, out message);
                        if (activationInfo != null)
                        {
                            numCheckedOutLicenses = activationInfo.ActivationCount;
                        }
                    }

                    // -1 on either side means a count could not be found, so no seats are changed.
                    // Otherwise the seats are brought to the running count. For example, 5 checked
                    // out and 3 running releases 2 seats; 3 checked out and 5 running takes 2
                    // more.
                    if (numCheckedOutLicenses != -1 && numRunningInstances != -1)
                    {
                        if (numRunningInstances < numCheckedOutLicenses)
                        {
                            //checkin license down
                            for (int count = 0; count < (numCheckedOutLicenses - numRunningInstances); count++)
                            {
                                this.license.ReleaseLicense(string.Empty, this.ActivationKey, this.ComputerID, this.ComputerKey, false, true, out message);

                            }
                        }
                        else
                        {
                            //checkin license UP
                            for (int count = 0; count < (numRunningInstances - numCheckedOutLicenses); count++)
                            {
                                this.license.ActivateLicenseForUserEx3(string.Empty, this.ActivationKey, string.Empty, this.computerID, Environment.MachineName, this.license.Version,
                                        string.Empty, string.Empty, this.computerType, true, true, out xmlOut);
                            }
                        }
                    }
                }
            }
        }
        void FireEvents(IQlmCloudFloatingLicenseEventArgs args)
        {

            if (QlmCloudFloatingLicenseEvent != null)
            {
                // The args are passed by ref, so a handler may replace the object that the
                // callback below then receives.
                QlmCloudFloatingLicenseEvent(this, ref args);
            }

            if (this.eventHandlerCallback != null)
            {
                // Exceptions from the native callback are logged and swallowed, so a faulty
                // callback does not stop the timer.
                try
                {
                    QlmLicense.LogEvent(4, 735, THIS_MODULE, $"Cloud Floating License Firing eventHandlerCallback.");
                    this.eventHandlerCallback(ref args);
                    QlmLicense.LogEvent(4, 736, THIS_MODULE, $"Cloud Floating License Fired eventHandlerCallback.");

                }
                catch (Exception ex)
                {
                    QlmLicense.LogEvent(1, 740, THIS_MODULE, $"Cloud Floating License Error Firing eventHandlerCallback: {ex.Message}.");

                }
            }
            else
            {
                QlmLicense.LogEvent(4, 765, THIS_MODULE, $"Cloud Floating License eventHandlerCallback is not set.");

            }
        }


        /// <summary>
        /// If there is a problem with validating the license, consider using this function rather than the ValidateLicense function because this function doesn't refetch the license string from the server.
        /// This function uses the previously stored license. This can sometimes provides cleaner error messages for end users
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public QlmCloudFloatingLicenseErrorCode VerifyLicense(out string errorMessage)
        {
            QlmCloudFloatingLicenseErrorCode outErrorCode = QlmCloudFloatingLicenseErrorCode.Undefined;
            errorMessage = string.Empty;

            try
            {


                //First check if we are offline or not

                double outOfflinePeriod;
                DateTime outOfflineExpiryDateTime;
                if (this.GetOfflineInformation(out outOfflinePeriod, out outOfflineExpiryDateTime))
                {

                    //We are offline, it doesn't matter when we last pinged the server, what matter is how long its been offline.
                    //its offline,  make sure we have keys to unlock the product

                    //Offline Timer - This timer is controlled by the polling timer.
                    //it calls this function every x seconds.  On QlmTimerEvent it calls the function VerifyLicense, which then call this function
                    //At this point we are registered as offline. We now check when we went offline and checks if the time offline has been exceeded.

                    QlmLicense.LogEvent(4, 725, THIS_MODULE,
                        $"Cloud Floating License - VerifyLicense - Detected as offline  - Period: {outOfflinePeriod} - Start Time: {outOfflineExpiryDateTime.ToString("g")}");

                    // While offline and within the period, the server is not contacted at all.
                    // When the period is exceeded, the code tries to go back online.
                    if (this.TimeOfflineExceeded(out errorMessage, out outErrorCode))
                    {
                        //Couldn't even connect to the server. Something must be wrong.
                        //Recommendation: Prevent further use of the app.
                        QlmLicense.LogEvent(2, 730, THIS_MODULE,
                            $"Cloud Floating License - VerifyLicense - Detected as offline time exceeded - Error Message: {errorMessage} - Error Code: {outErrorCode.ToString("g")}");

                        // Date tampering is returned at once, without trying the server, so it
                        // cannot be cleared by reconnecting.
                        if(outErrorCode == QlmCloudFloatingLicenseErrorCode.DateTampering)
                        {
                            return outErrorCode;
                        }

                        //try to go back online
                        outErrorCode = CheckIfLicenseActivatedOnServer(true, out errorMessage);
                        if(outErrorCode == QlmCloudFloatingLicenseErrorCode.NoError)
                        {
                            string outErrorMessage;
                            //Got back to being offline
                            this.license.CheckOutForOfflineUsage(string.Empty, this.ActivationKey, this.ComputerID, DateTime.MinValue, out outErrorMessage);
                        }
                       
                        return outErrorCode;
                    }


                    return QlmCloudFloatingLicenseErrorCode.NoError;
                }
                else
                {
                    return CheckIfLicenseActivatedOnServer(false, out errorMessage);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 750, THIS_MODULE, $"Cloud Floating License Exception in VerifyLicense: {ex.Message}");
            }

            // Undefined is returned only after an exception, and the exception is logged above.
            return QlmCloudFloatingLicenseErrorCode.Undefined;

        }


        /// <summary>
        /// Function that is called by the threading timer. This function should not be called directly
        /// </summary>
        /// <param name="stateInfo"></param>
        public void QlmTimerEvent(Object stateInfo)
        {
            bool skipFinallyBlock = false;
            try
            {
                // If a previous tick is still running, this tick is dropped. skipFinallyBlock
                // stops this early return from clearing the flag while the other tick is still
                // running.
                if (this.inTimerCallback == true)
                {
                    skipFinallyBlock = true;
                    QlmLicense.LogEvent(4, 760, THIS_MODULE, $"Cloud Floating License QlmTimerEvent triggered but another timer is still running.");
                    return;
                }

                this.inTimerCallback = true;
                string outErrorMessage;
                //Refresh license to ensure that we're still licensed.
                //max license count check is done in VerifyLicense routine.
                QlmCloudFloatingLicenseErrorCode errorCode = this.VerifyLicense(out outErrorMessage);

                QlmLicense.LogEvent(4, 745, THIS_MODULE,
                        $"Cloud Floating License QlmTimerEvent triggered. Error Message: {outErrorMessage} Error Code: {errorCode.ToString()}");

                // Only these four codes raise the event. Other codes, including Undefined after an
                // exception, are logged only.
                if (errorCode == QlmCloudFloatingLicenseErrorCode.NoMoreLicenses || 
                    errorCode == QlmCloudFloatingLicenseErrorCode.DateTampering ||
                    errorCode == QlmCloudFloatingLicenseErrorCode.OfflineTimeExceeded ||
                    errorCode == QlmCloudFloatingLicenseErrorCode.FailedToConnectToServer)
                {
                    QlmLicense.LogEvent(1, 715, THIS_MODULE,
                        $"Cloud Floating License Error in QlmTimerEvent. Error Message: {outErrorMessage} Error Code: {errorCode.ToString()}");
                    // The same args instance is reused for every event, so handlers see it
                    // overwritten by later ticks.
                    this.eventArgs.ErrorCode = errorCode;
                    this.eventArgs.ErrorMessage = outErrorMessage;
                    this.FireEvents(this.eventArgs);
                }




            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 710, THIS_MODULE, $"Cloud Floating License Exception in QlmTimerEvent: {ex.Message}");

            }
            finally
            {
                if (!skipFinallyBlock)
                {
                    this.inTimerCallback = false;
                }
                QlmLicense.LogEvent(4, 755, THIS_MODULE, $"Cloud Floating License QlmTimerEvent finished executing");
            }

        }



        private QlmCloudFloatingLicenseErrorCode CheckIfLicenseActivatedOnServer(bool goOnline, out string errorMessage)
        {
            QlmCloudFloatingLicenseErrorCode retVal = QlmCloudFloatingLicenseErrorCode.Undefined;
            errorMessage = string.Empty;
            try
            {

                DateTime dateValue;
                string tmpErrorMessage;
                if (this.license.PingEx(string.Empty, out tmpErrorMessage, out dateValue))
                {
                    //can still connect to the web service.
                    if (goOnline)
                    {
                        //If we are currently offline then go back online.
                        string outErrorMessage;
                        // The ping has just succeeded, so GoOnline's own ping is only a repeat.
                        this.GoOnline(false, out outErrorMessage); //The test already happened in the PingEx call.
                    }

                    //Although were able to connect to the server, the license might not be activated.  Check this.
                    string bstrError = string.Empty;


                    if (!this.license.IsLicenseKeyActivated(string.Empty, this.ActivationKey, this.ComputerID, out bstrError))
                    {
                        //license isn't activated, try to activate it


                        string lastErrorMessage;
                        // A license that is not activated on the server is checked out again here.
                        // Any failure is reported as NoMoreLicenses, whatever the actual cause.
                        ILicenseInfo licenseInfo = this.CheckoutLicense(out lastErrorMessage);

                        if (licenseInfo.Status != ReturnStatus.Success)
                        {
                            errorMessage = Resources.ResCbflNoMoreLicenses;
                            retVal = QlmCloudFloatingLicenseErrorCode.NoMoreLicenses;
                        }
                        else
                        {
                            retVal = QlmCloudFloatingLicenseErrorCode.NoError;
                        }


                    }
                    else
                    {
                        //All is well, nothing to do as the license is still activated
                        retVal = QlmCloudFloatingLicenseErrorCode.NoError;
                    }
                }
                else
                {
                    //can't connect to the web service. Something must be wrong.
                    //Recommendation: Prevent further use of the app.
                    errorMessage = Resources.ResCbflConnectionToServerFailed;
                    // If the ping fails while online, FailedToConnectToServer is returned.
                    // QlmTimerEvent turns that into an event.
                    retVal = QlmCloudFloatingLicenseErrorCode.FailedToConnectToServer;
                }

            }
            catch (Exception e)
            {

                QlmLicense.LogEvent(1, 770, THIS_MODULE,
                        $"Cloud Floating License: CheckIfLicenseActivatedOnServer.  Exception: {e.Message}");
            }
            return retVal;
        }

        private void StoreTimeOffline(double timeOffline, DateTime startDate)
        {
            try
            {
                //Storage check is done by the calling function since we must generate event messages
                bool workbool;
                bool attributes;
                string errorMessage;
                // Cookie cl_to slot 0 holds the period in minutes and slot 1 holds the local start
                // time. The slot 1 format must match the ParseExact format in
                // GetOfflineInformation.
                this.license.StoreCookie(timeOffline.ToString(), "cl_to", 0, out workbool, out attributes, out errorMessage);
                this.license.StoreCookie(startDate.ToString("yyyy-MM-dd HH:mm:ss"), "cl_to", 1, out workbool, out attributes, out errorMessage);
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// If the library goes offline, this function retrieves information about the length of time it is offline and when it went offline.
        /// </summary>
        /// <param name="period"></param>
        /// <param name="startTime"></param>
        /// <returns></returns>
        public bool GetOfflineInformation(out double period, out DateTime startTime)
        {
            bool retVal = false;
            period = -1;
            startTime = DateTime.MinValue;
            string value1 = string.Empty;
            //Get the cookie that stores the time the library went offline
            if (this.license.ReadCookie("cl_to", 0, out value1))
            {
                //store the total offline time
                if (!string.IsNullOrEmpty(value1))
                {
                    // Slot 0 is read with the current culture, the same culture used by ToString
                    // in StoreTimeOffline.
                    period = Convert.ToDouble(value1);
                }

                //Load the date from when the library went offline
                string value2;
                if (this.license.ReadCookie("cl_to", 1, out value2))
                {

                    if (!string.IsNullOrEmpty(value2))
                    {
                        startTime = DateTime.ParseExact(value2, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        // Offline is reported only when a start time was read. The period can
                        // still be -1 if slot 0 was empty.
                        retVal = true;
                    }
                }

            }

            return retVal;
        }
        private bool TimeOfflineExceeded(out string errorMessage, out QlmCloudFloatingLicenseErrorCode errorCode)
        {
            bool retVal = false;
            errorCode = QlmCloudFloatingLicenseErrorCode.NoError;

            errorMessage = string.Empty;

            double outPeriod = 0;
            DateTime goneOfflineTime = DateTime.Now;
            if (GetOfflineInformation(out outPeriod, out goneOfflineTime))
            {
                //we've gone offline, check period

                DateTime now = DateTime.Now;
                // Both times are local. A negative difference means the clock is now earlier than
                // the stored start time, which is reported as tampering.
                TimeSpan difference = now - goneOfflineTime;
                double offlineTime = difference.TotalMinutes;

                //Check for date tampering - user changed the date on the device to tamper with offline settings.
                if (difference.Ticks < 0)
                {
                    retVal = true;
                    errorCode = QlmCloudFloatingLicenseErrorCode.DateTampering;
                    errorMessage = string.Format(Resources.ResCbflDateTampering, DateTime.Now.ToString("G"),
                                        goneOfflineTime.ToString("G"));
                }
                else if (offlineTime > outPeriod)//strictly greater than
                {

                    //This will never return errorCode = QlmCloudFloatingLicenseErrorCode.License_Expired or QlmCloudFloatingLicenseErrorCode.FailedToConnectToServer
                    //Those things can only happen if the timer event is called, this function cannot return that.

                    errorCode = QlmCloudFloatingLicenseErrorCode.OfflineTimeExceeded;
                    errorMessage = string.Format(Resources.ResCbflOfflinePeriodExceeded, DateTime.Now.ToString("G"), goneOfflineTime.ToString("G"), outPeriod, offlineTime);
                    retVal = true;
                }
            }


            return retVal;
        }

    }
}
