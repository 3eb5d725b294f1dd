using System;
using System.Globalization;
using System.IO;
using System.Timers;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    
   /// <summary>
    /// Base implementation of <see cref="IQlmFloatingLicenseMgr"/>
    /// This class can be used when QLM's License Server Web Service is used to store the floating license and web services are the only access method to the floating license.
    /// </summary>
   [ComVisible(true)]
   [ProgId("Bratelor.QlmFloatingBase")]
   [System.ComponentModel.DesignTimeVisible(false)]
   [System.ComponentModel.ToolboxItem(false)]
   [Guid("4BE11A35-F988-46FF-A3CE-D77B28AC463D")]
   public class QlmFloatingBase : IQlmFloatingLicenseMgr
	{
		private System.Timers.Timer _validationTimer;
		
		#region Private vars

		private int _concurrentAccessRetries = 5;
		private bool _enableAutomaticRegistration = true;
      private bool _enableAutomaticRegistrationSave = true;
      private int _waitBetweenRetries = 50;
		private int _removeNodeTimeout = -1;
		private string _dbProvider = string.Empty;
		private QlmWebServiceUtils wsUtils = new QlmWebServiceUtils();

		#endregion
   
		#region Protected variables

		/// <summary>
		/// The validator of the floating license
		/// </summary>
		protected QlmFloatingLicenseValidator licenseValidator;
   
		/// <summary>
		/// The license activation key of the product
		/// </summary>
		protected string activationKey = string.Empty;

		/// <summary>
		/// The license computer key for the product
		/// </summary>
		protected string computerKey = string.Empty;
  
		/// <summary>
		/// The generated computer ID
		/// </summary>
		protected string computerID = string.Empty;

		/// <summary>
		/// The major version of the activated license
		/// </summary>
		protected int majorVersion = -1;

		/// <summary>
		/// The minor version of the activated license
		/// </summary>
		protected int minorVersion = -1;

		/// <summary>
		/// The path to the floating license
		/// </summary>
		protected string dbPath = string.Empty;

		/// <summary>
		/// The name of the computer where flost license is activated
		/// </summary>
		protected string computerName = string.Empty;

		/// <summary>
		/// Float Node Name
		/// </summary>
		protected string _nodeName = string.Empty;

		#endregion

		#region "Const"

		private const string CLASS_NAME = "QlmFloatingBase";

		private const int ACTIVATION_INDEX = 0;
      private const int COMPUTER_INDEX = 1;
      private const int COMPUTER_ID_INDEX = 2;
      private const int MAJOR_VERSION_INDEX = 3;
      private const int MINOR_VERSION_INDEX = 4;

      /// <summary>
      /// private key property value in the RSAKey
      /// </summary>
      private const string PRIVATE_KEY = @"<RSAKeyValue>PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";
      /// <summary>
      /// public key property value in the RSAKey
      /// </summary>
      private const string PUBLIC_KEY = @"<RSAKeyValue><Modulus>upjybG5w9jD/gbfuQhXUXuQD8MsuJPadj+cpa6QM6TL8+Li0Ew+iJvIq8o2h5UCYRlg9kZoorHLJ3HItz1YSLTfoXk1aUOHJPY7O4GlMJYsaGAQ83kyE/+7jp37qr0bevgpC8g813GdK4oleUOKZoUNcuEbw3++B1GO4RCOsvi0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

      /// <summary>
      /// separator used to store additional data in the floating license xml code
      /// </summary>
      protected const string USERDATA_SEPARATOR = "::";
      /// <summary>
      /// date format used to store additional data in the floating license xml code
      /// </summary>
      protected const string USERDATA_DATEFORMAT = "yyyy-MM-dd HH:mm:ss";
      /// <summary>
      /// different date formats
      /// </summary>
      protected const string DATE_FORMAT = "yyyy/MM/dd hh:mm:ss.fff tt";
      #endregion

      /// <summary>
      /// Event raised when the floating license is in violation
      /// </summary>
      public event QlmFloatingLicenseEventHandler QlmFloatingLicenseViolationEvent;
		/// <summary>
		/// Event raised when the floating license is in violation
		/// </summary>
		public event QlmFloatingLicenseEventHandler OnFloatingLicenseViolation
		{
			add
			{
				if (QlmFloatingLicenseViolationEvent == null)
				{
					this.QlmFloatingLicenseViolationEvent += value;
					return;
				}

				lock (QlmFloatingLicenseViolationEvent)
				{
					if (QlmFloatingLicenseViolationEvent == null)
						this.QlmFloatingLicenseViolationEvent += value;
				}
			}
			remove
			{
				if (QlmFloatingLicenseViolationEvent != null)
				{
					lock (QlmFloatingLicenseViolationEvent)
					{
						this.QlmFloatingLicenseViolationEvent -= value;
					}
				}
			}
		}

		internal QlmFloatingBase()
		{
			_validationTimer = new System.Timers.Timer();
			_validationTimer.AutoReset = true;
			_validationTimer.Elapsed += new ElapsedEventHandler(OnTimeCheckEvent);
			_validationTimer.Interval = 20000;  // Miliseconds
		}

		private void OnTimeCheckEvent(object source, System.Timers.ElapsedEventArgs e)
		{
			try
			{
            _validationTimer.AutoReset = false;
            _validationTimer.Stop();

            //handles offline scenario
            bool offline;
				string message;
				if (this.IsNodeOffline(out offline, out message))
					return;

				//if automatic registration is disabled, only nodes that were offline are checked
				if(!_enableAutomaticRegistration)
				{
					if (!offline)
						return;
				}

				string errorMessage;
				QlmActivationStatus status = IsFloatingLicenseActivated(_nodeName, out errorMessage);
				if ((status == QlmActivationStatus.Activated) || 
					(status == QlmActivationStatus.AlreadyActivated))
				{
               //the offline period is over, go back online
               if (offline)
               {
                  SetOfflineModeEx(false, -1, out errorMessage);
                  QlmFloatingLicenseViolationEventArgs args = new QlmFloatingLicenseViolationEventArgs(status, errorMessage);
                  OnQlmFloatingLicenseViolation(args);
               }

               return;
			   }

				if (status != QlmActivationStatus.DbNoLicense && status != QlmActivationStatus.DbNotFound
					&& status != QlmActivationStatus.DbPathMismatch && status != QlmActivationStatus.InvalidLicense)
				{
               //try to re-activate
               status = ActivateFloatingLicense(_nodeName, out errorMessage);
				   if (status != QlmActivationStatus.AlreadyActivated)
				   {
					   if (status != QlmActivationStatus.Activated)
					   {
						   QlmFloatingLicenseViolationEventArgs args = new QlmFloatingLicenseViolationEventArgs(status, errorMessage);
						   OnQlmFloatingLicenseViolation(args);
					   }
				   }

				   return;
				}

				if (offline)
				{
               errorMessage = message;
               status = QlmActivationStatus.OfflineLicenseExpired;
				}

				QlmFloatingLicenseViolationEventArgs violationArgs = new QlmFloatingLicenseViolationEventArgs(status, errorMessage);
				OnQlmFloatingLicenseViolation(violationArgs);
			}
			catch(Exception ex)
			{
				QlmLicense.LogEvent(LogType.Error, LogCategory.QlmLicenseLib, "indteUPd", ex.ToString());
			}
			finally
			{
				_validationTimer.AutoReset = true;
				_validationTimer.Start();
			}
		}

		/// <summary>
		/// Raises the OnFloatingLicenseViolation event
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnQlmFloatingLicenseViolation(QlmFloatingLicenseViolationEventArgs e)
		{
			if (QlmFloatingLicenseViolationEvent != null)
			{
				QlmFloatingLicenseViolationEvent(this, new QlmFloatingLicenseViolationEventArgs(e.Status, e.ErrorMessage));
			}
		}

      /// <summary>
      /// Gets the floating license activation key
      /// </summary>
      public virtual string GetActivationKey()
      {
         return activationKey;
      }

      /// <summary>
      /// Gets the floating license computer key
      /// </summary>
      public virtual string GetComputerKey()
      {
         return (computerKey);
      }

      /// <summary>
      /// Gets the floating license computer id
      /// </summary>
      public virtual string GetComputerID()
      {
         return (computerID);
      }

		/// <summary>
		/// Gets the floating license major version
		/// </summary>
		public int GetMajorVersion()
		{
			return (majorVersion);
		}

		/// <summary>
		/// Gets the floating license minor version
		/// </summary>
		public int GetMinorVersion()
		{
			return (minorVersion);
		}

      /// <summary>
      /// 	takes care to provide accurate info on floating license
      /// </summary>
      /// <param name="totalNumLicenses"> total number of licenses </param>
      /// <param name="numActiveLicenses"> num of active licenses</param>
      /// <param name="errorMsg"> error message </param>
      /// <returns> true if the license is valid </returns>
      public virtual bool ValidateLicense(
          out int totalNumLicenses,
          out int numActiveLicenses,
          out string errorMsg)
		{
			totalNumLicenses = -1;
			numActiveLicenses = -1;
			errorMsg = String.Empty;
			return false;
		}

		/// <summary>
		/// This property indicates the expected format of the floating license
		/// </summary>
		public virtual FloatingDbType DbType
		{
			get
			{
				return FloatingDbType.DbXml;
			}
		}
		
		/// <summary>
		/// Utility function that returns the corresponding ADO.NET provider string, based on the floating db type
		/// </summary>
		public static string GetDbProvider(FloatingDbType dbType)
		{
			string dbProvider = string.Empty;

#if !WindowsCE
			switch(dbType)
			{
				case FloatingDbType.DbSql:
					dbProvider = "System.Data.SqlClient";
					break;
				case FloatingDbType.DbMsAccess:
				case FloatingDbType.DbMsAccess32:
					dbProvider = "System.Data.OleDb";
					break;
				case FloatingDbType.DbMsAccess64:
					dbProvider = "System.Data.Odbc";
					break;
				default:
					dbProvider = string.Empty;
					break;
			}
#endif

			return dbProvider;
		}

		/// <summary>
		/// Initializes the floating license database
		/// </summary>
		/// <param name="dbPath"> full path to database to be initialized (must be an existing file) </param>
		/// <param name="dbPassword"> password, if it is a secure database, otherwise pass empty string </param>
		/// <param name="registerDb"> SDK floating Mgr will call RegisterDBLicense(dbLocation)) </param>
		/// <param name="licenseRegistered"> whether DB was registered as part of the licensing by calling RegisterDBLicense(dbLocation)) </param>
		/// <param name="errorMessage"> error message in the case something goes wrong </param>
		/// <returns> bool indicating if database was initialized or not </returns>
		public virtual bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage)
		{
			errorMessage = string.Empty;
			licenseRegistered = false;
			return false;
		}

		/// <summary>
		/// Register the license on the QLM Server
		/// </summary>
		/// <param name="activationKey">license activation key licensed to the product</param>
		/// <param name="computerKey"></param>
		/// <param name="computerID"></param>
		/// <returns>true if license is valid and was registered on the QLM Server.</returns>
		public virtual bool RegisterLicense(string activationKey, string computerKey, string computerID)
		{
			return false;
		}

		/// <summary>
		/// Unregisters (aka "unlock") the floating license in the floating database
		/// </summary>
		/// <returns>true if license is was unregistered (aka "unlocked")</returns>
		public virtual bool UnregisterLicense()
		{
			return false;
		}

		/// <summary>
		/// Activates the floating license.
		/// </summary>
		/// <param name="nodeName">node in the floating license pool to activate</param>
		/// <param name="message">sets the status of the activation(e.g. if activation was successful, or if issue with floating license</param>
		/// <returns></returns>
		public virtual QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
		{
			message = string.Empty;
			return QlmActivationStatus.Undefined;
		}

		/// <summary>
		/// Releases the floating license
		/// </summary>
		/// <param name="nodeName">node in the floating license pool to activate</param>
		/// <param name="message">sets the status of the activation(e.g. if activation was successful, or if issue with floating license</param>
		/// <returns></returns>
		public virtual bool ReleaseFloatingLicense(string nodeName, out string message)
		{
			message = string.Empty;
			return false;
		}

		/// <summary>
		/// Checks if floating license is currently activated.
		/// </summary>
		/// <param name="nodeName">node in the floating license pool to activate</param>
		/// <param name="message">sets the status of the activation(e.g. if activation was successful, or if issue with floating license</param>
		/// <returns></returns>
		public virtual QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
		{
			message = string.Empty;
			return QlmActivationStatus.Undefined;
		}

		/// <summary>
		/// Returns the number of activated nodes in the floating license
		/// </summary>
		/// <returns></returns>
		public virtual int GetNumberOfRegisteredNodes()
		{
			return -1;
		}

		/// <summary>
		/// Returns a string with the registered float node name, if all floating licenses are registered with a node name
		/// </summary>
		/// <param name="message">error message</param>
		/// <returns>null if any floating licenses are floating node name is not set, or if no nodes are registered, otherwise returns a list of floating licenses, e.g. EU-1|EU-2|EU-3</returns>
		public virtual string GetActivatedLicenses(out string message)
		{
			message = string.Empty;
			return string.Empty;
		}

		/// <summary>
		/// Validates that the db file, given the path, is in the proper format
		/// </summary>
      /// <param name="dbFile"></param>
      public virtual bool IsDbFileValid(string dbFile)
      {
         return false;
      }

		/// <summary>
		/// Publishes the floating license location to the Web Service. This method uses the Qlm License
		/// object's UserID property to identify the machine that the publication relates to.
		/// </summary>
		/// <param name="webServiceUrl"></param>
		/// <param name="activationKey"></param>
		/// <param name="location">path to the floating license</param>
		/// <returns></returns>
		public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location)
		{
			if (licenseValidator != null && licenseValidator.QlmLicense != null)
			{
				string errorMessage = string.Empty;
				return licenseValidator.QlmLicense.SetFloatingLicenseLocation(webServiceUrl, activationKey, location, out errorMessage);
			}

			return false;
		}

		/// <summary>
		/// Publishes the floating license location to the Web Service. This method uses the Qlm License
		/// object's UserID property to identify the machine that the publication relates to.
		/// </summary>
		/// <param name="webServiceUrl"></param>
		/// <param name="activationKey"></param>
		/// <param name="location">path to the floating license</param>
      /// <param name="errorMessage"></param>
		/// <returns></returns>
		public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string errorMessage)
		{
			ILicenseInfo composite = new LicenseInfo();
			bool success = false;
			errorMessage = String.Empty;

			if (licenseValidator != null && licenseValidator.QlmLicense != null)
			{
				string response = String.Empty;
				success = licenseValidator.QlmLicense.SetFloatingLicenseLocation(webServiceUrl, activationKey, location, out response);
				licenseValidator.QlmLicense.ParseResults(response, ref composite, ref errorMessage);
			}

			return success;
		}

		/// <summary>
		/// Gets the registered floating licensing path from the webservice, based on the activation key
		/// </summary>
		/// <param name="webServiceUrl"></param>
		/// <param name="location"></param>
		/// <param name="errorMessage"></param>
		/// <returns></returns>
		public QlmActivationStatus GetFloatingLicenseLocation(string webServiceUrl, out string location, out string errorMessage)
		{
			QlmActivationStatus response = QlmActivationStatus.Undefined;
			location = string.Empty;
			errorMessage = string.Empty;

			if (licenseValidator != null && licenseValidator.QlmLicense != null)
			{
				//identify activation key for which to resolve floating license location
				string activationKey = GetActivationKey();

				if (string.IsNullOrEmpty(activationKey))
				{
					errorMessage = Resources.LocalizedString51;
					response = QlmActivationStatus.NotActivated;
					return response;
				}
				else if (licenseValidator.QlmLicense.GetFloatingLicenseLocation(webServiceUrl, activationKey, out location, out errorMessage))
				{
					response = QlmActivationStatus.Activated;
				}
				else
					response = QlmActivationStatus.InvalidLicense;

				location = Utility.SanitizePath(location);
			}
			
			return response;
		}

		/// <summary>
		/// gets the floating license path, the activation key and computer key from the floating license database
		/// </summary>
		/// <param name="dbPathInDb">old dbPath populated in floating license database</param>
		/// <param name="dbDecryptedPathInDb">decrypted path for previous dbPath populated in floating license database</param>
		/// <param name="activationKey">old activationKey populated in floating license database</param>
		/// <param name="computerKey">old computerKey populated in floating license database</param>
		/// <param name="computerID">old computerID populated in floating license database</param>
		/// <param name="errorMessage">return the errormessage in case it did not work</param>
		/// <returns></returns>
		public virtual bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out string errorMessage)
		{
         dbPathInDb = string.Empty;
         dbDecryptedPathInDb = string.Empty;
         activationKey = string.Empty;
         computerKey = string.Empty;
         computerID = string.Empty;
         majorVersion = -1;
         minorVersion = -1;
         errorMessage = "Not Implemented";
         return false;
      }

      /// <summary>
      /// gets the floating license path, the activation key and computer key from the floating license database
      /// </summary>
      /// <param name="dbPathInDb">old dbPath populated in floating license database</param>
      /// <param name="dbDecryptedPathInDb">decrypted path for previous dbPath populated in floating license database</param>
      /// <param name="activationKey">old activationKey populated in floating license database</param>
      /// <param name="computerKey">old computerKey populated in floating license database</param>
      /// <param name="computerID">old computerID populated in floating license database</param>
      /// <param name="majorVersion">The major version</param>
      /// <param name="minorVersion">The minor version</param>
      /// <param name="errorMessage">return the errormessage in case it did not work</param>
      /// <returns></returns>
      public virtual bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out int majorVersion, out int minorVersion, out string errorMessage)
      {
         dbPathInDb = string.Empty;
         dbDecryptedPathInDb = string.Empty;
         activationKey = string.Empty;
         computerKey = string.Empty;
         computerID = string.Empty;
         majorVersion = -1;
         minorVersion = -1;
         errorMessage = "Not Implemented";
         return false;
      }

      /// <summary>
      /// Validates the current floating license location
      /// </summary>
      /// <param name="dbLocation"></param>
      /// <param name="skipValidationIfNoInternet"></param>
      /// <param name="activationStatus"></param>
		/// <param name="errorMessage"></param>
      /// <returns></returns>
      public bool ValidateLicenseLocation(string dbLocation, bool skipValidationIfNoInternet, out QlmActivationStatus activationStatus, out string errorMessage)
      {	      
			bool success = false;

			activationStatus = QlmActivationStatus.Undefined;
			errorMessage = string.Empty;

			//check WebService connectivity
			DateTime serverRequestTime;
         string webServiceUrl;
			if (licenseValidator.QlmLicense.PingEx(string.Empty, out webServiceUrl, out serverRequestTime))
			{
				string floatingLicenseDbPath = string.Empty;
				activationStatus = GetFloatingLicenseLocation(string.Empty, out floatingLicenseDbPath, out errorMessage);
				if (activationStatus == QlmActivationStatus.NotActivated)
					return false;

				if (activationStatus == QlmActivationStatus.Activated)
				{
					if (string.IsNullOrEmpty(floatingLicenseDbPath))
					{
						errorMessage = Resources.LocalizedString55;
						success = false;
					}
					else if (!String.Equals(floatingLicenseDbPath, dbLocation, StringComparison.CurrentCultureIgnoreCase))
					{
						//convert machine references to IP
						string cdl1 = Utility.DetermineDbName(floatingLicenseDbPath);
						string cdl2 = Utility.DetermineDbName(dbLocation);

						if (string.Equals(cdl1, cdl2, StringComparison.CurrentCultureIgnoreCase))
							success = true;
						else
						{
							errorMessage = string.Format(Resources.LocalizedString34, floatingLicenseDbPath, dbLocation) + errorMessage;
							success = false;
						}
					}
					else
						success = true;
				}					
				else if (activationStatus == QlmActivationStatus.InvalidLicense)
				{
					errorMessage = "Invalid floating license: " + errorMessage;
					success = false;
				}
			}
			else
			{
				success = skipValidationIfNoInternet;
			}

         if ((DbType != FloatingDbType.DbSql) && !IsNetworkDbPath(dbLocation))
         {
            //validate that the db computerID and validator computerID match 
            //in the case that the file is not located on a remote host
            string lvComputerID = licenseValidator.QlmLicense.GetComputerID(QlmLicenseObject.LicenseBinding);
				if (string.Compare(lvComputerID, this.computerID, false) != 0)
				{
					success = false;
					activationStatus = QlmActivationStatus.DbPathMismatch;
					errorMessage = string.Format(Resources.FloatingDbPath, this.computerID, lvComputerID);
				}
			}

         return success;	      
		}		

		/// <summary>
		/// Used to check if a db is located on a remote machine
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		internal static bool IsNetworkDbPath(string path)
		{
			if (string.IsNullOrEmpty(path))
				return false;

         //Handle http path
         Uri uri = UriCollection.ParseUri(path);
         if (Check.IsHttp(uri))
         {
            return IsDbHostRemote(uri);
         }

			/* If mapped drive, check whether it is pointing outside localland */
			if (Utility.GetDriveType(path) == System.IO.DriveType.Network)
			{
				string lanPathUnc = ShareCollection.PathToUnc(path);
				if (string.IsNullOrEmpty(lanPathUnc) || IsDbHostRemote(UriCollection.ParseUri(lanPathUnc)))
				{
					return true;
				}
				
				return false;
			}

			return false;
		}

		private static bool IsDbHostRemote(Uri uncPath)
		{
			bool ret = false;

			try
			{
				if (!string.Equals(uncPath.Host, "localhost", StringComparison.CurrentCultureIgnoreCase)
					&& !string.Equals(uncPath.Host, Utility.GetComputerName(), StringComparison.CurrentCultureIgnoreCase))
					return true;

				QlmLicense.LogEvent(LogType.Information, LogCategory.QlmLicense, CLASS_NAME, string.Format("db is on local machine for path: {0}", Convert.ToString(uncPath)));
			}
			catch (System.Exception ex)
			{
				QlmLicense.LogEvent(LogType.Information, LogCategory.QlmLicense, CLASS_NAME, string.Format("exception on check if db is on local machine for path:{0}\nexception:\n{1}", Convert.ToString(uncPath), ex.ToString()));
				return true;
			}
			return ret;

		}
		
		/// <summary>
		/// Guesses the floating license location type, based on the file extension
		/// </summary>
      /// <param name="path">Path to the Floating license</param>
      /// <returns></returns>
      public FloatingDbType GuessFloatingDbType(string path)
      {
         //trim the path
         path = Utility.SanitizePath(path.Trim());
         
         //Handle http path
         if(path.StartsWith("http"))
         {
            return FloatingDbType.DbSql;
         }

			string ext = Utility.GetExtension(path);

			if (string.Equals(ext, ".mdb")
				|| string.Equals(ext, ".accdb"))
				return FloatingDbType.DbMsAccess;

			return FloatingDbType.DbXml;
		}

		/// <summary>
		/// Stores the path to the floating license db in persistent storage(registry, or .config on Rotor/Mono). Will first try to store as user level, and if not possible will 
		/// register it at the machine level. To check if it was completed successfully, look at userLevelResults and machineLevelResults
		/// </summary>
		/// <param name="floatingLicenseDbPath"></param>
		/// <param name="errorMessage"></param>
		/// <param name="userLevelResult">flag indicating that the floating license could be registered for the current user. This relates to location where license was registered: HKCU/HKLM or Settings/MachineSettings</param>
		/// <param name="machineLevelResult"></param>
		/// <returns></returns>
		public virtual bool StoreFloatingLicenseLocation(string floatingLicenseDbPath, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
		{
			return (StoreFloatingLicenseLocationEx(floatingLicenseDbPath, 0, out userLevelResult, out machineLevelResult, out errorMessage));
		}
      		
		/// <summary>
		/// sets or gets the floating license offline or online.
		/// we cannot use Settingss because the only files written by Settings must be in somewhere in the 
		/// path to executable, but floating manager might not be located there.
      /// The registration should be updated to reflect these changes only if this method is invoked.
		/// </summary>
		/// <param name="offline">sets the state only if this is true,, if false obtains offline state</param>
		/// <param name="errorMessage"></param>
		public virtual bool SetOfflineMode(bool offline, out string errorMessage)
      {
         return (SetOfflineModeEx(offline, licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage));
      }

      /// <summary>
      /// sets  the floating license offline or online with max offline duration.
      /// we cannot use Settingss because the only files written by Settings must be in somewhere in the
      /// path to executable, but floating manager might not be located there.
      /// The registration should be updated to reflect these changes only if this method is invoked.
      /// </summary>
      /// <param name="offline">sets the state only if this is true,, if false obtains offline state</param>
      /// <param name="offlineDuration">sets the state for the specified amount of hours duration</param>
      /// <param name="errorMessage"></param>
      public virtual bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
      {
         QlmActivationStatus flStatus;
         bool userLevelResult, machineLevelResult;
         bool retStatus = true;

         //check if node is activated
         flStatus = IsFloatingLicenseActivated(_nodeName, out errorMessage);
         if (flStatus != QlmActivationStatus.Activated && flStatus != QlmActivationStatus.AlreadyActivated)
            return false;

         if (offline)
         {
            if (offlineDuration > licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration)
               offlineDuration = licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration;

            //as soon as we are offline disable automatic re-registration
            _enableAutomaticRegistrationSave = EnableAutomaticRegistration;
            EnableAutomaticRegistration = false;

            retStatus &= StoreFloatingLicenseLocationEx(offline.ToString(), 1, out userLevelResult, out machineLevelResult, out errorMessage);

            DateTime now = DateTime.Now;
            retStatus &= StoreFloatingLicenseLocationEx(now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture), 2, out userLevelResult, out machineLevelResult, out errorMessage);

            retStatus &= StoreFloatingLicenseLocationEx(offlineDuration.ToString(), 3, out userLevelResult, out machineLevelResult, out errorMessage);
            retStatus &= StoreFloatingLicenseLocationEx(computerID, 4, out userLevelResult, out machineLevelResult, out errorMessage);

            retStatus &= licenseValidator.QlmLicense.StoreKeysEx(activationKey, computerKey, out userLevelResult, out machineLevelResult, out errorMessage);
            if (retStatus)
               errorMessage = string.Empty;
         }
         else
         {
            EnableAutomaticRegistration = _enableAutomaticRegistrationSave;

            retStatus &= StoreFloatingLicenseLocationEx(offline.ToString(), 1, out userLevelResult, out machineLevelResult, out errorMessage);
            retStatus &= StoreFloatingLicenseLocationEx(string.Empty, 2, out userLevelResult, out machineLevelResult, out errorMessage);
            retStatus &= StoreFloatingLicenseLocationEx(string.Empty, 3, out userLevelResult, out machineLevelResult, out errorMessage);
            retStatus &= StoreFloatingLicenseLocationEx(string.Empty, 4, out userLevelResult, out machineLevelResult, out errorMessage);
            if (retStatus)
               errorMessage = string.Empty;
         }

         return retStatus;
      }

		/// <summary>
		/// Indicates whether the floating license database is in offline mode. Offline mode can be for a specified gracce period, that is envolked
		/// automatically by the license validator. For example, if the license is being verified in a database, and the server cannot be reached
		/// "offline mode" may be enabled for the duration specified in the floating license.
		/// </summary>
		/// <param name="wasOffline">indicates whether we are offline now</param>
		/// <param name="errorMessage"></param>
		/// <returns></returns>
		public virtual bool IsOffline(out bool wasOffline, out string errorMessage)
		{			
			return IsNodeOffline(out wasOffline, out errorMessage);
		}

		/// <summary>
		/// this verifies if the particular node is offline, as reported by the floating license.
		/// If the floating license is offline, but this node is online, it returns false to be able to repost the current
		/// state to the floating license
		/// </summary>
		/// <param name="wasOffline">indicates whether we are offline now</param>
      /// <param name="errorMessage"></param>
		/// <returns></returns>
		public virtual bool IsOfflineNode(out bool wasOffline, out string errorMessage)
		{
			return IsNodeOffline(out wasOffline, out errorMessage);
		}

		/// <summary>
		/// Indicates whether the nodename is in offline mode. Offline mode can be for a specified gracce period, that is envolked
		/// automatically by the license validator. For example, if the license is being verified in a database, and the server cannot be reached
		/// "offline mode" may be enabled for the duration specified in the floating license.
		/// </summary>
		/// <param name="wasOffline">indicates whether we are offline now</param>
      /// <param name="message"></param>
		/// <returns></returns>
		public bool IsNodeOffline(out bool wasOffline, out string message)
      {
         int lastUpdated;
         string start;
         bool isOffline = false;

         int maxAllowedOfflineDuration = licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration;
         wasOffline = false;
         message = string.Empty;

         //get the offline date
			if (ReadFloatingLicenseLocationEx(out start, 1))
			{
            try
            {
               isOffline = bool.Parse(start);
               if (isOffline)
               {
                  wasOffline = true;
                  if (!ReadFloatingLicenseLocationEx(out start, 2))
                  {
					   isOffline = false;
                  }
                  else
					   {
						   try
						   {
							   DateTime offlineStartDate = DateTime.ParseExact(start, DATE_FORMAT, CultureInfo.InvariantCulture);
							   ReadFloatingLicenseLocationEx(out start, 3);

							   lastUpdated = maxAllowedOfflineDuration;
							   try
							   {
								   lastUpdated = Convert.ToInt32(start);
							   }
							   catch { }

							   //if offlinedata expired or invalid, then we are online
							   isOffline = !HasOfflineExpired(offlineStartDate, lastUpdated, out lastUpdated, out message);
							   ReadFloatingLicenseLocationEx(out computerID, 4);
						   }
						   catch (Exception ex)
						   {
							   isOffline = false;
							   QlmLicense.LogEvent(LogType.Error, LogCategory.QlmNET, "QlmLicenseLib", ex.ToString());
						   }
					   }
				   }
            }
			   catch (System.Exception ex)
            {
               isOffline = false;
               QlmLicense.LogEvent(LogType.Error, LogCategory.QlmNET, "QlmLicenseLib", ex.ToString());
            }
         }

         //if offline, should we change it to online
         if (isOffline && licenseValidator != null)
         {
				bool validateLicense = false;
				string errorMessage = string.Empty;

				licenseValidator.ValidateLicenseAtStartup(this.computerID, ref validateLicense, ref errorMessage);
         }
         
         return isOffline;
		}

		/// <summary>
		/// verifies if the offline period expired already
		/// </summary>
		/// <param name="offlineDuration"></param>
		/// <param name="offlineStartDate"></param>
		/// <param name="remainingHours"></param>
		/// <param name="errorMessage"></param>
		/// <returns>true,, if if expired, false if still in the period of grace, or something went wrong reading the date strings</returns>
		protected bool HasOfflineExpired(DateTime offlineStartDate, int offlineDuration, out int remainingHours, out string errorMessage)
		{
			bool isOfflineExpired = false;
			remainingHours = -1;
			errorMessage = string.Empty;

			try
			{
				if (offlineDuration == -1)
					offlineDuration = licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration;

				TimeSpan diff = DateTime.Now - offlineStartDate;
				decimal remainingOfflineTime = (decimal)(offlineDuration - diff.TotalHours);

				remainingHours = (int)Math.Ceiling(remainingOfflineTime);
				isOfflineExpired = remainingHours <= 0;

				if (isOfflineExpired)
					errorMessage = string.Format(Resources.LocalizedString53, (object)Math.Abs(remainingHours));
				else
					errorMessage = string.Format(Resources.LocalizedString54, remainingHours);
			}
			catch (Exception ex)
			{
				isOfflineExpired = false;
				QlmLicense.LogEvent(LogType.Error, LogCategory.QlmNET, "QlmLicenseLib", ex.ToString());
			}

			return isOfflineExpired;
		}

		/// <summary>
		/// Wrapper method for StoreKeyValue
		/// </summary>
		private bool StoreFloatingLicenseLocationEx(string data, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
		{
			errorMessage = string.Empty;
			userLevelResult = machineLevelResult = false;
			return licenseValidator.QlmLicense.StoreCookie(data, QlmLicense.FloatingDbKeyName, index, out userLevelResult, out machineLevelResult, out errorMessage);
		}

		/// <summary>
		/// Gets the floating license path online.
		/// </summary>
		/// <param name="floatingLicenseDbPath"></param>
		/// <returns>true if we read the data</returns>
		public virtual bool ReadFloatingLicenseLocation(ref string floatingLicenseDbPath)
		{
			return (ReadFloatingLicenseLocationEx(out floatingLicenseDbPath, 0));
		}

		/// <summary>
		/// Gets the floating license path online according to different versions
		/// </summary>
		/// <param name="floatingLicenseDbPath"></param>
		/// <param name="index"></param>
		/// <returns>true if we read the data</returns>
		private bool ReadFloatingLicenseLocationEx(out string floatingLicenseDbPath, int index)
		{
			floatingLicenseDbPath = string.Empty;

			licenseValidator.QlmLicense.ReadCookie(QlmLicense.FloatingDbKeyName, index, out floatingLicenseDbPath);

			return floatingLicenseDbPath.Length > 0;
		}

      /// <summary>
      /// retrieve the user one data
      /// only makes sense if the floating license db is a XML file. Floating license db embedded to database does not support this feature.
      /// </summary>
      /// <param name="userData1"></param>
      /// <param name="errorMsg"></param>
      public virtual bool GetUserData1(out string userData1, out string errorMsg)
      {
			userData1 = string.Empty;
			errorMsg = Resources.NoFloatingRegistrationData;
			return false;
      }

      /// <summary>
      /// add more user data to the floating license
      /// only makes sense if the floating license db is a XML file. Floating license db embedded to database does not support this feature.
      /// </summary>
      /// <param name="userData1"></param>
      /// <param name="errorMsg"></param>
      public virtual bool SetUserData1(string userData1, out string errorMsg)
      {
			errorMsg = Resources.UnsupportedFloatingLocation;
			return false;
      }

		/// <summary>
		/// retrieve the user one data stored for a particular node
      /// only makes sense if the floating license db is a XML file. Floating license db embedded to database does not support this feature.
		/// </summary>
		/// <param name="userData1"></param>
		/// <param name="nodeName"></param>
		/// <param name="errorMsg"></param>
		/// <returns></returns>
		public virtual bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
		{
			userData1 = string.Empty;
			errorMsg = Resources.UnsupportedFloatingLocation;
			return false;
		}

		/// <summary>
		/// set the user one data for a particular node
      /// only makes sense if the floating license db is a XML file. Floating license db embedded to database does not support this feature.
		/// </summary>
		/// <param name="userData1"></param>
		/// <param name="nodeName"></param>
		/// <param name="errorMsg"></param>
		/// <returns></returns>
		public virtual bool SetUserData1PerNode(string userData1, string nodeName, out string errorMsg)
		{
			errorMsg = "Not Implemented";
			return false;
		}

      /// <summary>
      /// Decrypt
      /// </summary>
      internal string DecryptUserData(string userData)
      {
         if (licenseValidator.QlmLicense.EncryptionAlgorithm == default(QlmEncryptionAlgorithm))
         {
            return IsLangResource.GetResource(userData, licenseValidator.QlmLicense.CommunicationEncryptionKey, licenseValidator.QlmLicense.UserGUID);
         }
         else
            return userData;
      }

      /// <summary>
      /// Encrypt
      /// </summary>
      internal string EncryptUserData(string userData)
      {
         if (licenseValidator.QlmLicense.EncryptionAlgorithm == default(QlmEncryptionAlgorithm))
         {
            return IsLangResource.SetResource(userData, licenseValidator.QlmLicense.CommunicationEncryptionKey, licenseValidator.QlmLicense.UserGUID);
         }
         else
            return userData;
      }

      /// <summary>
		/// Stores the information in the settings file
		/// </summary>
		protected void StoreFloatingLicenseLocation()
		{
			bool userLevelResult, machineLevelResult;
			string errorMessage;

			if (StoreFloatingLicenseLocation(dbPath, out userLevelResult, out machineLevelResult, out errorMessage))
			{
				if (!userLevelResult) // Only throw a problem if both failed, or we are on WinCE/Linux/Rotor/Mono, where user is same as machine
				{
					if (!machineLevelResult)
					{
						throw new Exception(string.Format(Resources.LocalizedString40, dbPath, errorMessage));
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the QlmLicense object being used by the QlmFloatingBase object.
		/// </summary>
		public virtual IQlmLicense QlmLicenseObject
		{
			get { return (licenseValidator.QlmLicense); }
			set { licenseValidator.QlmLicense = (QlmLicense)value; }
		}

		/// <summary>
		/// Sets the name of the settings file used to register the floating location of the floating license see this property in the ltm file properties
		/// </summary>
		public virtual string SettingsFile
		{
			set { }
		}

      /// <summary>
      /// The floating license node name to be used when activating a name. If this value is valid it will be used instead of the node name set in the .ltm file
      /// </summary>
		public virtual string NodeName
		{
			get { return _nodeName; }
			set { _nodeName = value; }
		}

      /// <summary>
      /// Gets the floating license node name to be used when activating a name. If this value is valid it will be used instead of the node name set in the .ltm file
      /// </summary>
      public virtual string GetFloatingNodeName()
      {
         return (_nodeName);
      }

      /// <summary>
      /// Sets the floating license node name to be used when activating a name. If this value is valid it will be used instead of the node name set in the .ltm file
      /// </summary>
      public virtual void SetFloatingNodeName(string nn)
      {
         _nodeName = nn;
      }

      /// <summary>
        /// Gets or sets whether the periodic validation of the floating license is running.
        /// </summary>
		public bool ValidationTimerEnabled
		{
			get
			{
				return _validationTimer.Enabled;
			}
			set
			{
				if (value)
				{
					_validationTimer.Start();
				}
				else
				{
					_validationTimer.AutoReset = value;
					_validationTimer.Stop();
				}
			}
		}

		/// <summary>
		/// Gets or sets the time in seconds(a double value) between checks of the validation status of the floating license.
		/// </summary>
		public double ValidationTimerInterval
		{
			get
			{
				return _validationTimer.Interval / 1000;
			}
			set
			{
				_validationTimer.Interval = value * 1000;
			}
		}

		/// <summary>
		/// Gets or sets the number of retries the component will do in cases of state/database locking.
		/// </summary>
		public int ConcurrentAccessRetries
		{
			set { _concurrentAccessRetries = value; }
			get { return _concurrentAccessRetries; }
		}

      /// <summary>
		/// Gets or sets the if the component will do automatic re-registration or device wakeup when the network becomes available.
		/// </summary>
		public bool EnableAutomaticRegistration
		{
			get { return _enableAutomaticRegistration; }
			set { _enableAutomaticRegistration = value; }
		}

		/// <summary>
		/// Gets or sets the waiting time between retries in cases of state/database locking.
		/// </summary>
		public int WaitBetweenRetries
		{
			set { _waitBetweenRetries = value; }
			get { return _waitBetweenRetries; }
		}

		/// <summary>
		/// Timeout for periodically checking a floating usage and remove node if it hasn't been checked
		/// </summary>
		public int RemoveNodeTimeout
		{
			get { return _removeNodeTimeout; }
			set { _removeNodeTimeout = value; }
		}

		/// <summary>
		/// Gets or sets the property of the database provider, e.g. "System.Data.OleDb", "System.Data.Odbc", "System.Data.SqlClient", etc
		/// </summary>
		public string DbProvider
		{
			get { return _dbProvider; }
			set { _dbProvider = value; }
		}

		/// <summary>
		/// Gets the db provider currently being used by Floating, such as "System.Data.OleDb", "System.Data.Odbc", "System.Data.SqlClient", etc
		/// </summary>
		public string GetFloatingDBProvider()
		{
			return _dbProvider;
		}

		/// <summary>
		/// Sets the db provider currently being used by Floating, such as "System.Data.OleDb", "System.Data.Odbc", "System.Data.SqlClient", etc
		/// </summary>
		public void SetFloatingDbProvider(string dbp)
		{
			_dbProvider = dbp;
		}

		/// <summary>
		/// Enables/disables AllowDifferentVersions for Floating License
		/// If this is set to true, the user level and machine level keys can be from different versions.
		/// One will be stored in HKLM\Software\Bratelor\QlmActivation\... with standard name AK, CK
		/// The other will be stored in HKCU\Software\Bratelor\QlmActivation\... with name <major>.<minor>.AK <major>.<minor>.CK
		/// For example, if version 3.12 registers license with this property enabled, values stored at user level will be 3_12.AK and 3_12.CK
		/// </summary>
		public bool AllowDifferentVersions
		{
			get
			{
              return (licenseValidator != null) && licenseValidator.AllowDifferentVersions;
			}
			set
			{
				if (licenseValidator != null)
					licenseValidator.AllowDifferentVersions = value;
			}
		}
	}
}
