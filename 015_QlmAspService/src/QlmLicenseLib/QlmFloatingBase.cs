/*
 * Supplies the shared base for floating-license managers: a recurring timer re-checks this node's
 * license, while most database operations are virtual placeholders that return failure, Undefined,
 * -1 or empty values until a derived class overrides them. On each tick, the timer handler reads
 * offline state through IsNodeOffline, then calls IsFloatingLicenseActivated, then
 * ActivateFloatingLicense, and raises the violation event when the license is neither valid nor
 * recovered. Offline mode is stored as numbered registry slots through SetFloatingLicenseLocation
 * and read back through GetFloatingLicenseOfflineOverride. Many members dereference
 * licenseValidator.Lic, so the validator and its license must be set before they run. Web-service
 * helpers publish and fetch the database location, and ValidateLicenseLocation checks a path
 * against that published value.
 */
using System;
using System.IO;
using System.Timers;
using Bratelor.QlmLicenseLib;
using System.Threading;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Globalization;
using QlmServerUtils;

namespace QlmLicenseLib
{
	/// <summary>
	/// Summary description for QlmFloatingBase
	/// </summary>
	[ComVisible(true)]
	[Guid("4BE11A35-F988-46FF-A3CE-D77B28AC463D")]
	[ProgId("Bratelor.QlmFloatingBase")]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public partial class QlmFloatingBase : IQlmFloatingLicenseMgr
	{
		/// <summary>
		/// Created and started in the constructor. OnTimerEvent stops it while a check runs and
		/// restarts it in its finally block.
		/// </summary>
		System.Timers.Timer validationTimer;
		const string CLASS_NAME = "QlmFloatingBase";
		const int FS_SETUPDB = 0;
		const int FS_UPDATEDB = 1;
		const int FS_CREATEDB = 2;
		const int FS_GETDRIVECOUNT = 3;
		const int FS_GETDRIVEVALUE = 4;

		const string QLM_PRIVATE_FLOAT_KEY = "<RSA-PRIVATE-KEY-PLACEHOLDER>";
		const string QLM_PUBLIC_FLOAT_KEY = @"<RSAKeyValue><Modulus>upjybG5w9jD/gbfuQhXUXuQD8MsuJPadj+cpa6QM6TL8+Li0Ew+iJvIq8o2h5UCYRlg9kZoorHLJ3HItz1YSLTfoXk1aUOHJPY7O4GlMJYsaGAQ83kyE/+7jp37qr0bevgpC8g813GdK4oleUOKZoUNcuEbw3++B1GO4RCOsvi0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		/// <summary>
		/// Backing delegate for both violation events. OnQlmFloatingLicenseViolation invokes it.
		/// </summary>
		QlmFloatingLicenseEventHandler m_QlmFloatingLicenseViolation = null;
		protected QlmFloatingLicenseValidator licenseValidator;
		/// <summary>
		/// Adds a handler without a lock. The loop reads the current delegate, combines it with the
		/// new handler, and swaps the result in only if the field still holds what was read. If
		/// another thread changed the field meanwhile, the loop retries from the newer value, so no
		/// concurrent subscription is lost.
		/// </summary>
		public event QlmFloatingLicenseEventHandler QlmFloatingLicenseViolationEvent{
			add{
				QlmFloatingLicenseEventHandler handler2;
				QlmFloatingLicenseEventHandler comparand;
				QlmFloatingLicenseEventHandler m_QlmFloatingLicenseViolation = this.m_QlmFloatingLicenseViolation;
				do
				{
					comparand = m_QlmFloatingLicenseViolation;
					handler2 = (QlmFloatingLicenseEventHandler)System.Delegate.Combine(comparand, value);
					// CompareExchange returns the value the field held before the call. If that
					// differs from comparand, the swap did not happen and the loop runs again.
					m_QlmFloatingLicenseViolation = Interlocked.CompareExchange<
					QlmFloatingLicenseEventHandler>(ref this.m_QlmFloatingLicenseViolation, 
					                                handler2, comparand);
				}
				while (m_QlmFloatingLicenseViolation != comparand);
			}
			// Mirrors the add accessor, using Delegate.Remove inside the same compare-exchange
			// retry loop.
			remove{
				QlmFloatingLicenseEventHandler handler2;
				QlmFloatingLicenseEventHandler comparand;
				QlmFloatingLicenseEventHandler m_QlmFloatingLicenseViolation = this.m_QlmFloatingLicenseViolation;
				do
				{
					comparand = m_QlmFloatingLicenseViolation;
					handler2 = (QlmFloatingLicenseEventHandler)System.Delegate.Remove(comparand, value);
					m_QlmFloatingLicenseViolation = Interlocked.CompareExchange<
					QlmFloatingLicenseEventHandler>(ref this.m_QlmFloatingLicenseViolation, 
					                                handler2, comparand);
				}
				while (m_QlmFloatingLicenseViolation != comparand);
			}
		}

		public event QlmFloatingLicenseEventHandler OnFloatingLicenseViolation{
			add { 
				if(m_QlmFloatingLicenseViolation == null){
					AddOnFloatingLicenseViolation(value); return;
				}

				QlmFloatingLicenseEventHandler existing = m_QlmFloatingLicenseViolation;
				bool lockTaken = false;

				try {
					Monitor.Enter(existing,ref lockTaken);
					if(m_QlmFloatingLicenseViolation == null){
						AddOnFloatingLicenseViolation(value); return;
					}
				}
				finally{
					if(lockTaken == true) Monitor.Exit(existing);
				}
			}
			// Does nothing when no handler is stored. Otherwise it locks on the current delegate
			// instance while RemoveOnFloatingLicenseViolation runs.
			remove { 
				if(m_QlmFloatingLicenseViolation != null){
					QlmFloatingLicenseEventHandler existing = m_QlmFloatingLicenseViolation;
					bool lockTaken = false;
					
					try {
						// Monitor.Enter with lockTaken lets the finally block call Exit only when
						// the lock was actually acquired.
						Monitor.Enter(existing,ref lockTaken);
						RemoveOnFloatingLicenseViolation(value);
					}
					finally{
						if(lockTaken == true) Monitor.Exit(existing);
					}
				}
			}
		}


		/// <summary>
		/// Returned unchanged by GetActivationKey, and stored with computerKey by SetOfflineModeEx
		/// when the node goes offline.
		/// </summary>
		protected string activationKey = string.Empty;
		protected string computerKey = string.Empty;
		/// <summary>
		/// Returned by GetComputerID and written to offline slot 4. IsNodeOffline overwrites it
		/// from that slot, and ValidateLicenseLocation compares it with this machine's ID.
		/// </summary>
		protected string computerID = string.Empty;
		/// <summary>
		/// -1 means the version is unknown. GetDbData resets both version fields to -1.
		/// </summary>
		protected int majorVersion=-1;
		protected int minorVersion=-1;
		protected string dbPath = string.Empty;
		protected string computerName = string.Empty;
		protected string _nodeName = string.Empty;
		/// <summary>
		/// This value and the next four are stored and exposed through properties. Of them, this
		/// class itself reads only enableAutomaticRegistration and offlineAlreadyModified.
		/// </summary>
		int concurrentAccessRetries = 5; // 5 retries before giving up
		bool enableAutomaticRegistration = true; // default is automatic registration
		/// <summary>
		/// Set by SetOfflineModeEx when the node goes offline, and passed to
		/// CleanInternalOfflineNode when it goes back online. Until the first offline switch it is
		/// true.
		/// </summary>
		bool offlineAlreadyModified = true;
		int waitBetweenRetries = 50; // 50 milliseconds between retries
		int removeNodeTimeout = -1; // default is disabled (-1)
		string dbProvider = string.Empty;
        protected const string USERDATA_SEPARATOR = "::"; // field separator for UserData1 per node, this must NOT exist in user defined data
		protected const string USERDATA_DATEFORMAT = "yyyy-MM-dd HH:mm:ss";
		protected const string DATE_FORMAT = "yyyy/MM/dd hh:mm:ss.fff tt";
		QlmWebServiceUtils webServiceUtils = new QlmWebServiceUtils();

		//////////////////////////////////////////////////////////////////////
		internal QlmFloatingBase()
		{
			// System.Timers.Timer raises Elapsed on a thread-pool thread, so OnTimerEvent and the
			// violation handlers run off the caller's thread.
			validationTimer = new System.Timers.Timer();
			//
			// Hook up the Elapsed event for the timer.
			//
			validationTimer.Elapsed += new ElapsedEventHandler(this.OnTimerEvent);

			//
			// Set the Interval to 20s before enabling the timer.
			//
			validationTimer.Interval=20000;
			// Enabling starts the countdown, so the first check runs 20 seconds after
			// construction. Interval is in milliseconds, while ValidationTimerInterval works in
			// seconds.
			validationTimer.Enabled=true;
		}

		//-----------------------------------------
		private void OnTimerEvent(object source, ElapsedEventArgs e)
		{
			bool wasOffline;
			string offlineMessage;
			string message = string.Empty;
			QlmActivationStatus status;
			QlmFloatingLicenseViolationEventArgs args;

			// Outcomes per tick: an unexpired offline period ends the tick quietly. An activated
			// online node ends quietly. An activated node returning from offline is switched back
			// online and reported. A recoverable failure triggers reactivation and is reported
			// only if that fails. A database or license failure is reported directly, as
			// OfflineLicenseExpired when the node had been offline.
			try{
				// Must stop the timer while OnTimerEvent is being handled. 
				validationTimer.Enabled=false;
				validationTimer.Stop();

				// True means an unexpired offline period, so no database check runs. When it
				// returns false, wasOffline still says whether the offline flag was set, for
				// example because the period has expired.
				if(IsNodeOffline(out wasOffline, out offlineMessage) == true) return; // offline license still valid

				// With automatic registration off, an online node is not checked at all. Only a
				// node whose offline period has ended goes on, so it can be brought back online or
				// reported.
				if(this.enableAutomaticRegistration == false && wasOffline == false) return;

				status = IsFloatingLicenseActivated(this._nodeName, out message);

				if(status == QlmActivationStatus.Activated || status == QlmActivationStatus.AlreadyActivated)
				{
					if(wasOffline == false) return; // still registered, OK

					// the offline period is over, go back online
					SetOfflineModeEx(false, -1, out message);
					args = new QlmFloatingLicenseViolationEventArgs(status, message);
					OnQlmFloatingLicenseViolation(args);
					return;
				}

				// These four statuses mean the database or license itself is unusable, so
				// reactivation is not tried. Any other non-success status, including Undefined
				// from the base IsFloatingLicenseActivated, leads to an ActivateFloatingLicense
				// attempt.
				if(status != QlmActivationStatus.DbNoLicense &&
					status != QlmActivationStatus.DbNotFound &&
					status != QlmActivationStatus.DbPathMismatch &&
					status != QlmActivationStatus.InvalidLicense)
				{ 
					// With the base implementations, this also returns Undefined, so the event
					// fires with Undefined on each tick.
					status = ActivateFloatingLicense(_nodeName, out message);
					if(status == QlmActivationStatus.Activated || status == QlmActivationStatus.AlreadyActivated) return;

					args = new QlmFloatingLicenseViolationEventArgs(status, message);
					OnQlmFloatingLicenseViolation(args);
					return;
				}

				// A node that was offline is reported as OfflineLicenseExpired, with the expiry
				// text from HasOfflineExpired in place of the database message.
				if(wasOffline == true)
				{
					message = offlineMessage;
					status = QlmActivationStatus.OfflineLicenseExpired;
				}

				args = new QlmFloatingLicenseViolationEventArgs(status, message);
				OnQlmFloatingLicenseViolation(args);
			} // try
			catch(Exception error) {
				// Every exception, including one raised by a violation handler, is logged and not
				// rethrown.
				SingletonHolder1253.Log(1, 15, StringDecoder.GetMessage(352011), LicenseUtils.FormatExceptionForSupport(error));
			}
			finally {
				// Runs on every path, including the early returns, so the timer always resumes
				// after a tick.
				validationTimer.Enabled=true;
				validationTimer.Start();
			}
		}
		
		/// <summary>
		/// Virtual, so a derived class can act on a violation before or instead of the subscribed
		/// handlers. When called from the timer, it runs on the timer's thread.
		/// </summary>
		protected virtual void OnQlmFloatingLicenseViolation(QlmFloatingLicenseViolationEventArgs e) {
			if(m_QlmFloatingLicenseViolation != null)
				m_QlmFloatingLicenseViolation(this,e);
		}

		//////////////////////////////////////////////////////////////////////
		public virtual string GetActivationKey()
		{
			return activationKey;
		}

		//////////////////////////////////////////////////////////////////////
		public virtual string GetComputerKey()
		{
			return computerKey;
		}

		//////////////////////////////////////////////////////////////////////
		public virtual string GetComputerID()
		{
			return computerID;
		}

		//////////////////////////////////////////////////////////////////////
		public int GetMajorVersion()
		{
			return majorVersion;
		}


		//////////////////////////////////////////////////////////////////////
		public int GetMinorVersion()
		{
			return minorVersion;
		}

		//////////////////////////////////////////////////////////////////////
		public virtual bool ValidateLicense( out int totalNumLicenses,
			out int numActiveLicenses,
			out string errorMsg)
		{
			// -1 for both counts marks them as unknown. The base check always fails.
			totalNumLicenses = -1;
			errorMsg = string.Empty;
			numActiveLicenses = -1;

			return false;

		} // ValidateLicense

		/// <summary>
		/// The base reports DbXml. ValidateLicenseLocation skips the local computer-ID check only
		/// when this is DbSql.
		/// </summary>
		public virtual FloatingDbType DbType
		{
			get
			{
				return FloatingDbType.DbXml;
			}
		}

		//--------------------------------
		// Get connection string
		// choice should be of type FloatingDbType
		static public string GetDbProvider(FloatingDbType dbType)
		{
			// Maps a database type to a provider string from the message table. DbMsAccess32 and
			// DbMsAccess share one entry. Any type without a case, such as DbXml, yields an empty
			// string.
			string dbprovider = string.Empty;

			switch(dbType)
			{
				case FloatingDbType.DbSql : 
					dbprovider = StringDecoder.GetMessage(350233); break;
				case FloatingDbType.DbMsAccess32 : 
				case FloatingDbType.DbMsAccess : 
					dbprovider = StringDecoder.GetMessage(350283); break;
				case FloatingDbType.DbMsAccess64 : 
					dbprovider = StringDecoder.GetMessage(347278); break;
			} // switch
			return dbprovider;
		} // 

		// ////////////////////////////////////////////////////////////////////
		// Initialize floating license Db If appropriate.
		// 1. if needed, setup your database and your driver if licensing method need insert db in floating DB.
		// 2. Write licensing information and register user.
		// 
		// Params:
		// 
		// dbPath [IN] the local floating license db path.
		// registerDb then the existing registered Floating License should be added in floating Db.
		// 
		// licenseRegistered [OUT] true if registering floating license db succeeded, false if failed.
		// errorMessage [out] the error message.
		// returns true if function succeeded, false otherwise. It returns false if insertion of data failed.  
		// it's possible that errorMessage but function returns true.  This indicates that DB need not to be updated (already in Database)
		// 
		public virtual bool InitializeDb(string dbPath, string dbPassword,
			bool registerDb, out bool licenseRegistered, out string errorMessage)
		{
			// Base version: nothing is set up or registered, and it reports failure with an empty
			// message.
			errorMessage = "";
			licenseRegistered = false;
			return false;
		}


		//////////////////////////////////////////////////////////////////////
		public virtual bool RegisterLicense(string activationKey, string computerKey, string computerID)
		{
			return false;
		}


		//////////////////////////////////////////////////////////////////////
		public virtual bool UnregisterLicense()
		{
			return false;
		}


		//////////////////////////////////////////////////////////////////////
		public virtual QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
		{
			// Undefined is the base result. OnTimerEvent treats it as a failed activation and
			// raises the event.
			message="";
			return QlmActivationStatus.Undefined;
		}

		// 
		// ////////////////////////////////////////////////////////////////////
		// releases a floating license that is being used by an application.
		// out string message - [out] error or information message.
		// returns true if function succeeded, false otherwise
		// 
		public virtual bool ReleaseFloatingLicense(string nodeName, out string message)
		{
			message = string.Empty;
			return false;
		}

		// ////////////////////////////////////////////////////////////////////
		// determines if current floating license is activated
		// returns QlmActivationStatus 
		// 
		public virtual QlmActivationStatus IsFloatingLicenseActivated(string nodeName, 
			out string message)
		{
            // The base returns Undefined, which OnTimerEvent counts as neither activated nor a
            // database failure.
            message = string.Empty;
			return QlmActivationStatus.Undefined;
		} // IsFloatingLicenseActivated


		// 
		// ////////////////////////////////////////////////////////////////////
		// returns the number of registered floating nodes
		// 
		public virtual int GetNumberOfRegisteredNodes()
		{
			// -1 signals that the base class cannot count nodes.
			return -1;
		}

		// ////////////////////////////////////////////////////////////////////
		// returns the activated floating licenses
		// 
		public virtual string GetActivatedLicenses(out string message)
		{
			message = "";
			return string.Empty;
		}


		//--------------------
		//--------------------
		public virtual bool IsDbFileValid(string dbFile)
		{
			return false;
		} // IsDbFileValid

		/// <summary>
		/// Publishes the floating license location through the web service.
		/// </summary>
		/// <param name="webServiceUrl">webServiceUrl used to publish the db floating location (database path). This is the ASP.Net demo web URL plus GetFloatingLicenseLocation (example: http://www.somewebsite.com/GetFloatingLicenseLocation)</param>
		/// <param name="activationKey"></param>
		/// <param name="location"></param>
		public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location)
		{
			// Returns false without calling the service when no validator or license is set. The
			// service's error text is discarded.
			if(this.licenseValidator != null && this.licenseValidator.Lic != null)
			{
				string errorMessage = string.Empty;
return QlmWebServiceUtils.PublishDbLocation(this.licenseValidator.Lic, webServiceUrl, activationKey, location, out errorMessage);
			}
			return false;
		}

		//--------------------
		// publishes floating location through the web service and parses the returned license information.
		// 
		public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string errorMessage)
		{
			// The license info built here is used only as the parse target and is discarded
			// afterwards. The result comes from the publish call, and errorMessage comes from
			// parsing the server's reply.
			ILicenseInfo lic = null;
            bool status = false;
			errorMessage = string.Empty;
			
			if(this.licenseValidator != null && this.licenseValidator.Lic != null)
			{
				string message = string.Empty;
				
				status = QlmWebServiceUtils.PublishDbLocation(this.licenseValidator.Lic, webServiceUrl, activationKey, location, out message);
                lic = LicenseInfoFactory.CreateLicenseInfo();
                this.licenseValidator.Lic.ParseResults(message, ref lic, out errorMessage);
			}

			return status;
		} // PublishFloatingLicenseLocation


        //--------------------
        //--------------------
        public QlmActivationStatus GetFloatingLicenseLocation(string webServiceUrl, out string location, out string errorMessage)
        {
            // The result is Undefined when no validator or license is set, NotActivated when no
            // previously activated key exists, Activated when the location was fetched, and
            // InvalidLicense when the fetch failed.
            bool status = false;
            QlmActivationStatus result = QlmActivationStatus.Undefined;
            errorMessage = string.Empty;
            location = string.Empty;
            if (licenseValidator != null && licenseValidator.Lic != null)
            {
                string activationKey = this.GetPreviousActivationKey();
                if (string.IsNullOrEmpty(activationKey))
                {
                    errorMessage = "Invalid previously activated licenses";
                    result = QlmActivationStatus.NotActivated;
                }
                else
                {
                    status = QlmWebServiceUtils.GetDbLocation(this.licenseValidator.Lic, webServiceUrl, activationKey, out location, out errorMessage);
                    if (status == true)
                    {
                        result = QlmActivationStatus.Activated;
                    }
                    else
                    {
                        result = QlmActivationStatus.InvalidLicense;
                    }
                    // Sanitized on both success and failure, so location is always the sanitized
                    // service output.
                    location = EmailSanitizer.Sanitize(location);
                }
            }
            return result;
        } //GetFloatingLicenseLocation

        //----------------------
		//--------------------
		public virtual bool GetDbData(out string dbPathInDb,
			out string dbDecryptedPathInDb,
			out string activationKey,
			out string computerKey, 
			out string computerID, 
			out string errorMessage)
		{
			dbPathInDb = string.Empty;
			dbDecryptedPathInDb = string.Empty;
			activationKey = string.Empty;
			computerKey = string.Empty;
			computerID = string.Empty;
			// The base reports failure with a fixed message and resets the stored version fields
			// to -1.
			errorMessage = StringDecoder.GetMessage(347052);
			majorVersion = -1;
			minorVersion = -1;

			return false;
		} // GetDbData


		//--------------------
		//--------------------
		public virtual bool GetDbDataEx1(out string dbPathInDb,
			out string dbDecryptedPathInDb,
			out string activationKey,
			out string computerKey, 
			out string computerID,
			out int majorVersion,
			out int minorVersion,
			out string errorMessage)
		{
			dbPathInDb = string.Empty;
			dbDecryptedPathInDb = string.Empty;
			activationKey = string.Empty;
			computerKey = string.Empty;
			computerID = string.Empty;
			// Unlike GetDbData, this overload writes -1 to its out parameters and leaves the
			// majorVersion and minorVersion fields as they are.
			errorMessage = StringDecoder.GetMessage(357411);
			majorVersion = -1;
			minorVersion = -1;
			
			return false;
		} // GetDbDataEx1

		//--------------------
		// checks that dbLocation is the published floating license location
		// and that a local database belongs to this computer
		//--------------------
		public bool ValidateLicenseLocation(string dbLocation, bool skipValidationIfNoInternet, out QlmActivationStatus activationStatus, out string errorMessage)
		{
			bool result = false;
			string serverResponse;
			DateTime serverDate;
			activationStatus = QlmActivationStatus.Undefined;
			errorMessage = string.Empty;

			// Pings the license server with an empty URL. The published-location check runs only
			// when the server answers.
			if(this.licenseValidator.Lic.Ping(string.Empty, out serverResponse, out serverDate) == true)
			{
				string publishedLocation;
				activationStatus = GetFloatingLicenseLocation(string.Empty, out publishedLocation, out errorMessage);
				// NotActivated returns at once and skips the local computer-ID check below. A
				// status other than the three handled here leaves result false.
				if(activationStatus == QlmActivationStatus.NotActivated) return false;

				if(activationStatus == QlmActivationStatus.Activated)
				{
					if(string.IsNullOrEmpty(publishedLocation))
					{
						errorMessage = "The floating license location has not been published.";
						result = false;
					}
					else if(string.Compare(publishedLocation, dbLocation, true) == 0 ||
						string.Compare(PathResolver.Resolve(publishedLocation), PathResolver.Resolve(dbLocation), true) == 0)
					{
						result = true;
					}
					else
					{
						errorMessage = string.Format("The published floating license location {0} does not match {1}. ", publishedLocation, dbLocation) + errorMessage;
						result = false;
					}
				}
				else if(activationStatus == QlmActivationStatus.InvalidLicense)
				{
					errorMessage = StringDecoder.GetMessage(357866) + errorMessage;
					result = false;
				}
			}
			else
			{
				// Without a server answer, the outcome is whatever the caller chose for the
				// no-Internet case.
				result = skipValidationIfNoInternet;
			}

			// A non-SQL database at a local path must belong to this machine. A mismatch overrides
			// any earlier success and sets DbPathMismatch. The comparison is case-sensitive.
			if(this.DbType != FloatingDbType.DbSql && IsNetworkLocation(dbLocation) == false)
			{
				string localComputerID = SingletonHolder2053.GetComputerID(this.licenseValidator.Lic, this.QlmLicenseObject.ComputerIdentifier);
				if(string.Compare(localComputerID, this.computerID, false) != 0)
				{
					result = false;
					activationStatus = QlmActivationStatus.DbPathMismatch;
					errorMessage = string.Format(StringDecoder.GetMessage(358016), this.computerID, localComputerID);
				}
			}

			return result;
		} // ValidateLicenseLocation

		/// <summary>
		/// Empty or null means not a network location. The path must be absolute, because the Uri
		/// constructor throws UriFormatException for a relative path.
		/// </summary>
		internal static bool IsNetworkLocation(string path)
		{
			if(string.IsNullOrEmpty(path)) return false;
			Uri uri = new Uri(path);
			if(uri.IsUnc == true) 
				return IsValidUncPath(uri);

			// A mapped network drive counts as a network location when its UNC path cannot be
			// found. Otherwise the resolved UNC path is checked by IsValidUncPath.
			if(GetDriveType(path) == DriveType.Network)
			{
				string uncPath = GetUncPath(path);
				return (string.IsNullOrEmpty(uncPath) == true) || IsValidUncPath(new Uri(uncPath));
			}

			return false;
		}

		/// <summary>
		/// Rejects a UNC path whose storage folder equals a fixed name from the message table or
		/// the default server name, and logs the rejection. If the check throws, the error is
		/// logged and the path still counts as valid.
		/// </summary>
		private static bool IsValidUncPath(Uri uri)
		{
			try
			{
				if((string.Compare(LicenseUtils.GetFileStorageFolder(uri), StringDecoder.GetMessage(358228), true) == 0)
				   || (string.Compare(LicenseUtils.GetFileStorageFolder(uri), DefaultServerNameProvider.GetServerName(), true) == 0)) 
				{
					SingletonHolder1253.Log(4, 180, StringDecoder.GetMessage(358261), String.Format(StringDecoder.GetMessage(358367), uri.ToString()));
					return false;
				}
			}
			catch(Exception error)
			{
				SingletonHolder1253.Log(4, 185, StringDecoder.GetMessage(358261), string.Format(StringDecoder.GetMessage(353432), uri.ToString(), LicenseUtils.FormatExceptionForSupport(error)));

			}
			return true;
		}

		//---------------------
		//---------------------
		public FloatingDbType GuessFloatingDbType(string path)
		{
			// A fixed prefix means SQL, either of two extensions means DbMsAccess (never the 32-
			// or 64-bit variant), and anything else falls back to XML. Extension matching ignores
			// case, but the prefix test does not.
			path = EmailSanitizer.Sanitize(FloatingLicense.CheckGlue(path));

			if(path.StartsWith(StringDecoder.GetMessage(353604))) return FloatingDbType.DbSql;
			
			string extension = QlmFileOps.GetExtension(path);

			if(string.Compare(extension, StringDecoder.GetMessage(353617), true) == 0 ||
			   string.Compare(extension, StringDecoder.GetMessage(353670), true) == 0 ) return FloatingDbType.DbMsAccess;


			return FloatingDbType.DbXml;
		}

		public virtual bool StoreFloatingLicenseLocation(string floatingLicenseDbPath, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
		{
			// Slot 0 of the registry settings holds the floating license location.
			return SetFloatingLicenseLocation(floatingLicenseDbPath, 0, out userLevelResult, out machineLevelResult, out errorMessage);
		}
	
		//-------------------------------------
		// setting offline mode of TRUE or FALSE persists setting at user and machine level
		//-------------------------------------
		public virtual bool SetOfflineMode(bool offline, out string errorMessage)
		{
			// Requests the longest offline period the license allows.
			return SetOfflineModeEx(offline, QlmWebServiceUtils.GetOfflineMaxDuration(licenseValidator.Lic), out errorMessage);
		}

		/// <summary>
		/// Works only while this node is activated. Every registry write is combined with &amp;=,
		/// which does not short-circuit, so every write runs even after one fails, and any failure
		/// makes the result false. errorMessage keeps the last write's message and is cleared only
		/// on full success.
		/// </summary>
		public virtual bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
		{
			bool modifiedUserLevel = false, modifiedMachineLevel = false;
			bool status = true;
			
			switch(IsFloatingLicenseActivated(this._nodeName, out errorMessage))
			{
				case QlmActivationStatus.AlreadyActivated :
				case QlmActivationStatus.Activated :
					break;
				default	: 
					return false;
			}

			if(offline == true)
			{
				// Longer requests are capped. For example, asking for 500 hours with a maximum of
				// 72 stores 72. Negative values such as -1 are stored as given, and
				// HasOfflineExpired later reads -1 as the maximum.
				if(offlineDuration > QlmWebServiceUtils.GetOfflineMaxDuration(licenseValidator.Lic))
				{
					// limit from config file
					offlineDuration = QlmWebServiceUtils.GetOfflineMaxDuration(licenseValidator.Lic);
				}
				// Records whether offline mode was changed outside this instance before it is
				// overwritten. The flag is used when the node comes back online.
				offlineAlreadyModified = HasOfflineModeBeenModifiedByExternal();
				
				// Runs exactly once and contains no break, so it only groups the writes.
				do
				{
					CleanInternalOfflineNode(false);

					// write Offline Mode State
					status &= SetFloatingLicenseLocation(offline.ToString(), 1, out modifiedUserLevel, out modifiedMachineLevel, out errorMessage);

					// write offline start time
					status &= SetFloatingLicenseLocation(DateTime.UtcNow.ToString(StringDecoder.GetMessage(353870), CultureInfo.InvariantCulture), 2, out modifiedUserLevel, out modifiedMachineLevel, out errorMessage);

					// write offlineDuration in hours
					status &= SetFloatingLicenseLocation(offlineDuration.ToString(), 3, out modifiedUserLevel, out modifiedMachineLevel, out errorMessage);
					
					// write computerID
					status &= SetFloatingLicenseLocation(this.computerID, 4, out modifiedUserLevel, out modifiedMachineLevel, out errorMessage);

					// store activation and computer keys
					status &= licenseValidator.Lic.StoreKeys(this.activationKey, this.computerKey, out modifiedUserLevel, out modifiedMachineLevel, out errorMessage);
				} while (false);

				if(status == true) errorMessage = string.Empty;
			}
			else
			{
				// Going online clears slots 2 to 4 and sets slot 1 to False. The keys stored when
				// going offline are left in place.
				CleanInternalOfflineNode(offlineAlreadyModified);

				do
				{
					// write Offline Mode State
					status &= SetFloatingLicenseLocation(offline.ToString(), 1, out modifiedUserLevel, out modifiedMachineLevel, out errorMessage);

					// clear offline start time
					status &= SetFloatingLicenseLocation(string.Empty, 2, out modifiedUserLevel, out modifiedMachineLevel, out errorMessage);

					// clear offline duration
					status &= SetFloatingLicenseLocation(string.Empty, 3, out modifiedUserLevel, out modifiedMachineLevel, out errorMessage);

					// clear computerID
					status &= SetFloatingLicenseLocation(string.Empty, 4, out modifiedUserLevel, out modifiedMachineLevel, out errorMessage);
				} while (false);
				
				if(status == true) errorMessage = string.Empty;
			}
			
			return status;
		} // SetOfflineModeEx
		
		/// <summary>
		/// Same as IsNodeOffline, as is IsOfflineNode below.
		/// </summary>
		public virtual bool IsOffline(out bool wasOffline, out string errorMessage)
		{
			return IsNodeOffline(out wasOffline, out errorMessage);
		}

		public virtual bool IsOfflineNode(out bool wasOffline, out string errorMessage)
		{
			return IsNodeOffline(out wasOffline, out errorMessage);
		}
    
		/// <summary>
		/// Returns true only when slot 1 parses as True, slot 2 parses as a date in the
		/// message-table format, and HasOfflineExpired reports time left. wasOffline turns true as
		/// soon as slot 1 reads True. SetOfflineModeEx writes "True" or "False" there, which
		/// bool.Parse accepts. Any other text throws, so the node counts as online.
		/// </summary>
		public bool IsNodeOffline(out bool wasOffline, out string message)
		{
			string value;
			int remainingHours;
			bool temporaryResult = false;
			
			wasOffline = false;
			message = string.Empty;

			if(GetFloatingLicenseOfflineOverride(out value, 1) == true)
			{
				try
				{
					temporaryResult = bool.Parse(value);
					if(temporaryResult == true)
					{
						// this is an offline license
						wasOffline = true;
						if(GetFloatingLicenseOfflineOverride(out value, 2) == true)
						{
							try
							{
								DateTime offlineStartTime = DateTime.ParseExact(value, StringDecoder.GetMessage(355900), CultureInfo.InvariantCulture);

								// Check Offline Time (validity period)
								GetFloatingLicenseOfflineOverride(out value, 3);
								// Slot 3 overrides the maximum. If it is empty or not an integer,
								// Convert throws, and the maximum stays in effect.
								int duration = QlmWebServiceUtils.GetOfflineMaxDuration(licenseValidator.Lic);
								try{
									duration = Convert.ToInt32(value);
								}
								catch{}
								
								temporaryResult = !HasOfflineExpired(offlineStartTime, duration, out remainingHours, out message);
								
								// Overwrites the computerID field from slot 4 whether or not the
								// period has expired, and with an empty string if the slot is
								// empty.
								GetFloatingLicenseOfflineOverride(out computerID, 4);
							}
							catch (Exception error)
							{
								temporaryResult = false;
								SingletonHolder1253.Log(1, 10, StringDecoder.GetMessage(355921), LicenseUtils.FormatExceptionForSupport(error));
							}
						}
						else
						{
							temporaryResult = false;
						}
					}
				} 
    			catch (Exception error)
				{
					temporaryResult = false;
					SingletonHolder1253.Log(1, 5, StringDecoder.GetMessage(355921), LicenseUtils.FormatExceptionForSupport(error));
    			}
			}

            if (temporaryResult == true)
            {
                bool firstOfflineRequest = false;
                string requestMessage = string.Empty;

                // Runs only for a valid offline node. Its outputs are not used here.
                QlmLicense.IsOfflineFirstRequestForComputerID(licenseValidator, this.computerID, out firstOfflineRequest, out requestMessage);
            }

			return temporaryResult;
		} // IsNodeOffline
	
		// ////////////////////////////////////////////////////////////////////
		// offlineStartDate: initial offline time
		// offlineDuration: offline duration in hours (-1 = maximum duration)
		// errorMessage: status message returned.
		protected bool HasOfflineExpired(DateTime offlineStartDate, int offlineDuration, out int remainingHours, out string errorMessage)
		{
			bool result = false;
			remainingHours = -1;
			errorMessage = string.Empty;
			TimeSpan ts;
			try
			{
				// -1 means the longest offline period the license allows.
				if(offlineDuration == -1) offlineDuration = QlmWebServiceUtils.GetOfflineMaxDuration(licenseValidator.Lic);
				
				// The start time is written in UTC, so it is compared with UtcNow.
				ts = DateTime.UtcNow - offlineStartDate;
				// For example, a 24-hour period started 10 hours ago leaves 14, which reports
				// "expires in 14 hours". Started 23.6 hours ago, it leaves 0.4. decimal.Round
				// rounds half to even by default, so that rounds to 0, which counts as expired.
				decimal remainingTime = (decimal)(offlineDuration - ts.TotalHours);

				remainingHours = Convert.ToInt32(decimal.Round(remainingTime));
				result = remainingHours <= 0;

				if(result == true) errorMessage = String.Format("The offline license expired {0} hours ago.", Math.Abs(remainingHours));
				else errorMessage = String.Format("The offline license expires in {0} hours.", remainingHours);
			}
			catch(Exception error)
			{
				// If the computation throws, the error is logged and the period is reported as not
				// expired.
				result = false;
				SingletonHolder1253.Log(1, 20, StringDecoder.GetMessage(335565), LicenseUtils.FormatExceptionForSupport(error));
			}
			return result;
		} // HasOfflineExpired
		
		// ////////////////////////////////////////////////////////////////////
		// Write floating license settings at machine level or current user level.
		// Params
		// path [IN] value to store.
		// state: 0 = floating license location, 1 = offline mode, 2 = offline start time,
		//        3 = offline duration in hours, 4 = computer ID
		private bool SetFloatingLicenseLocation(string path, int state, out bool wasModifiedUserLevel, out bool wasModifiedMachineLevel, out string errorMessage)
		{
			// All slots share one registry key and are told apart by the state index. The out
			// flags report whether the user-level and machine-level values were changed.
			string key = StringDecoder.GetMessage(335627);
			wasModifiedUserLevel = wasModifiedMachineLevel = false;
			errorMessage = string.Empty;
			return QlmLicenseLib.QlmRegistry.WriteRegistry(licenseValidator.Lic, path, key, state, out wasModifiedUserLevel, out wasModifiedMachineLevel, out errorMessage);
		} // SetFloatingLicenseLocation

		private bool GetFloatingLicenseOfflineOverride(out string path, int state)
		{
			path = string.Empty;
			// The read's own return value is ignored. Success means a non-empty value came back,
			// so an empty stored value reads as not set.
			QlmLicenseLib.QlmRegistry.ReadRegistry(licenseValidator.Lic, StringDecoder.GetMessage(335620), state, out path);
			return path.Length > 0;
		} // GetFloatingLicenseOfflineOverride

		// ////////////////////////////////////////////////////////////////////
		// Read floating license location.
		// Params
		// floatingLicenseDbPath [OUT] floating license path.
		// returns true if floating license location is defined, false if not.
		// 
		public virtual bool ReadFloatingLicenseLocation(ref string floatingLicenseDbPath)
		{
			// The ref parameter is passed as out, so the caller's previous value is always
			// replaced, with an empty string when nothing is stored.
			return GetFloatingLicenseOfflineOverride(out floatingLicenseDbPath, 0);
		} // ReadFloatingLicenseLocation

		//--------------------
		public virtual bool GetUserData1(out string userData1, out string errorMsg)
		{
			userData1 = String.Empty;
			// The base user-data methods all fail with a message-table text and never touch
			// storage.
			errorMsg = StringDecoder.GetMessage(335645);
			return false;
		}
		
		public virtual bool SetUserData1(string userData1, out string errorMsg)
		{
			errorMsg = StringDecoder.GetMessage(335692);
			return false;
		}

		//--------------------
		//--------------------
		public virtual bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
		{
			userData1 = String.Empty;
			errorMsg = StringDecoder.GetMessage(335755);
			return false;
		}

		//--------------------
		//--------------------
		public virtual bool SetUserData1PerNode(string userData1, string nodeName, out string errorMsg)
		{
			errorMsg = StringDecoder.GetMessage(335835);
			return false;
		}

		internal string EncodeField(string a)
		{
			// Encrypts only when the license asks for encrypted paths. Otherwise the text passes
			// through unchanged. DecodeField reverses this with the same key and encoding, so both
			// must see the same EncryptPaths setting.
			if(licenseValidator.Lic.EncryptPaths == DbEncryptionMode.Encrypt)
				return FieldEncryptor.Encrypt(a, SingletonHolder5313.GetEncryptionKey(licenseValidator.Lic), EncodingFactory.GetEncoding());
			return a;
		}

		internal string DecodeField(string a)
		{
			if(licenseValidator.Lic.EncryptPaths == DbEncryptionMode.Encrypt)
				return FieldDecryptor.Decrypt(a, SingletonHolder5313.GetEncryptionKey(licenseValidator.Lic), EncodingFactory.GetEncoding());
			return a;
		}

		//////////////////////////////////////////////////////////////////////
		protected void StoreFloatingLicenseLocation()
		{
			bool result1 = false;
			bool result2 = false;
			string message;
			
			// Throws only when the store call reports success but neither the user-level nor the
			// machine-level value changed. A call that returns false throws nothing.
			if(StoreFloatingLicenseLocation(this.dbPath, out result1, out result2, out message) == true)
			{
				if(result1 == false && result2 == false)
					throw new Exception(String.Format("Failed to store the floating license location {0}. {1}", dbPath, message));
			}
			
		} // StoreFloatingLicenseLocation
		
	
		//--------------------
		// public properties
		//--------------------
		// Get/Set the current license object
		public virtual IQlmLicense QlmLicenseObject{
			get{ return licenseValidator.Lic; }
			// The cast throws InvalidCastException for any IQlmLicense that is not a QlmLicense.
			set{ licenseValidator.Lic = ((QlmLicense)value); }
		}

		public virtual string SettingsFile{
			// The assigned value is ignored.
			set{}
		}
		public virtual string NodeName {
			get { return _nodeName; }
			set { _nodeName = value; }
		}

		
		public virtual string GetFloatingNodeName()
		{
			return this._nodeName;
		}

		public virtual void SetFloatingNodeName(string nn)
		{
			this._nodeName = nn;
		}

		public bool ValidationTimerEnabled
		{
			get{
				return this.validationTimer.Enabled;
			}
			set{
				// Starting the timer already enables it, so the Enabled assignment repeats that.
				// Setting false only stops the timer.
				if(value == true)
				{
					this.validationTimer.Start();
					this.validationTimer.Enabled = value;
				}
				else
				{
					this.validationTimer.Stop();
				}
			}
		}

		public double ValidationTimerInterval	
		{
			get{
				// The timer stores milliseconds and this property exposes seconds. For example,
				// the default 20000 ms reads as 20, and setting 30 stores 30000. The timer throws
				// ArgumentException for values that are zero or below.
				return this.validationTimer.Interval/1000;
			}
			set{
				this.validationTimer.Interval = value * 1000;
			}
		}
		
		public int ConcurrentAccessRetries
		{
			get{
				return this.concurrentAccessRetries;
			}
			set{
				this.concurrentAccessRetries = value;
			}
		}
		
		public bool EnableAutomaticRegistration
		{
			get{
				return this.enableAutomaticRegistration;
			}
			set{
				this.enableAutomaticRegistration = value;
			}
		}
		
		public int WaitBetweenRetries
		{
			get{
				return this.waitBetweenRetries;
			}
			set{
				this.waitBetweenRetries = value;
			}
		}


		public int RemoveNodeTimeout
		{
			get{
				return this.removeNodeTimeout;
			}
			set{
				this.removeNodeTimeout = value;
			}
		}

		public string DbProvider
		{
			get{
				return this.dbProvider;
			}
			set{
				this.dbProvider = value;
			}
		}

		//-------------------------
		//-------------------------
		public string GetFloatingDBProvider()
		{
			// Same value as the DbProvider property. SetFloatingDbProvider below sets the same
			// field.
			return this.dbProvider;
		}

		public void SetFloatingDbProvider(string dbp)
		{
			this.dbProvider = dbp;
		}

		public bool AllowDifferentVersions
		{
			get{
				// Reads false and ignores assignments while no validator is set.
				return (this.licenseValidator != null) && this.licenseValidator.AllowDifferentVersions;
			}
			set{
				if(this.licenseValidator != null)
				{
					this.licenseValidator.AllowDifferentVersions = value;
				}
			}
		}
	} // QlmFloatingBase
}
