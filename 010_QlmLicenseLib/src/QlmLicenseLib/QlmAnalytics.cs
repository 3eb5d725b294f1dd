using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib
{
    /// <summary>
	/// Records and queries installation analytics through the license web service
	/// </summary>
    [ProgId("Bratelor.QlmAnalytics")]
    [Guid("BF1CF9E9-1E58-4F52-A903-CD09966F73A0")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmAnalytics : IQlmAnalytics
    {

        private const string QlmAnalyticsDateTimeFormat = "yyyy-MM-dd HH:mm";

        private QlmLicense license;
		
        /// <summary>
        /// Encoding used for encryption
        /// </summary>
        protected System.Text.Encoding encryptionEncoding = EncodingProvider2.GetEncoding();

        #region Constructor

	    /// <summary>
        /// Constructor
	    /// </summary>
		public QlmAnalytics()
		{
 			license = LicenseFactory.LicenseCreateLicenceObject();
		}
	    /// <summary>
        /// Constructor
	    /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="communicationEncryptionKey"></param>
        /// <param name="guid">QLM License GUID</param>
        public QlmAnalytics(string webServiceUrl, string communicationEncryptionKey, string guid)
        {
 			license = LicenseFactory.LicenseCreateLicenceObject();
            // The URL, encryption key and GUID must be set here before any service call, since
            // every method reads them from the license.
            LicenseUtilities.SetWebServiceUrl(license, webServiceUrl);
            LicenseUtilities.SetQLMDataEncryptionKeyString(license, communicationEncryptionKey);
            LicenseUtilities.SetQLMGUID(license, guid);
        }

	    /// <summary>
        /// Constructor
	    /// </summary>
        /// <param name="_license"></param>
        public QlmAnalytics(QlmLicense _license)
        {
            // The supplied object is kept as it is, so changes to its URL or keys also affect this
            // instance.
            license = _license;
        }

        #endregion

        #region QlmLicenseObject Property 
        
        /// <summary>
        /// Gets or sets the QLM License Object associated with this instance
        /// </summary>
        public IQlmLicense QlmLicenseObject
        {
            get
            {
                try
                {
                    // The field holds a concrete license, so this cast to its interface can fail
                    // only if that type does not implement it; then null is returned.
                    return (IQlmLicense)license;
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                try
                {
                    // Anything not of the concrete license type sets the field to null, and later
                    // calls then use a null license.
                    license = value as QlmLicense;
                }
                catch
                {
                   
                }
            }
        }
        #endregion

        #region AddInstall 

        /// <summary>
        ///  Adds an install, or records an installation using the supplied information.
        /// </summary>
        /// <param name="softwareVersion">software version</param>
        /// <param name="osVersion">operating system version</param>
        /// <param name="computerName">name of computer</param>
        /// <param name="computerID">ID for computer. This is a unique client generated ID.</param>
        /// <param name="activationKey">activation key associated with the license being used.</param>
        /// <param name="computerKey">computer key associated with the license being used</param>
        /// <param name="trial">if license generation type is trial, this is set to true.</param>
        /// <param name="productName">product name associated with activation key</param>
        /// <param name="majorVersion">product major version associated with activation key</param>
        /// <param name="minorVersion">product minor version associated with activation key</param>
        /// <param name="installID"> the unique installID returned by the webservice for the installation.</param>
        /// <returns>Returns true if successful.</returns>
        public bool AddInstall(string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, ref string installID)
        {

            return AddInstallEx(softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null, ref installID);
        }

	    /// <summary>
        /// Adds an install, or records an installation using the supplied information.
        /// </summary>
        /// <param name="softwareVersion">software version</param>
        /// <param name="osVersion">operating system version</param>
        /// <param name="computerName">name of computer</param>
        /// <param name="computerID">ID for computer. This is a unique client generated ID.</param>
        /// <param name="activationKey">activation key associated with the license being used.</param>
        /// <param name="computerKey">computer key associated with the license being used</param>
        /// <param name="trial">if license generation type is trial, this is set to true.</param>
        /// <param name="productName">product name associated with activation key</param>
        /// <param name="majorVersion">product major version associated with activation key</param>
        /// <param name="minorVersion">product minor version associated with activation key</param>
        /// <param name="customData1">Any string data you wish to store about this install</param>
        /// <param name="customData2">Any String data you wish to store about this install</param>
        /// <param name="customData3">Any String data you wish to store about this install</param>
        /// <param name="installID"> the unique installID returned by the webservice for the installation.</param>
        /// <returns>Returns true if successful.</returns>
        public bool AddInstallEx(string softwareVersion,
				    string osVersion,
				    string computerName,
				    string computerID,
				    string activationKey,
				    string computerKey,
				    bool trial,
				    string productName,
				    int majorVersion,
				    int minorVersion,
				    string customData1,
				    string customData2,
				    string customData3,
                    ref string installID)
        {
            string sResult = string.Empty;
            string sErr = string.Empty;
            bool bSuccess = false;
            // Cleared before the call so a failed add never leaves the caller's earlier ID in
            // place.
            installID = string.Empty;

			ServiceSetup.EnableSecurityProtocols(license, LicenseKeyReader3.GetWebServiceUrl(license));
            try
            {
                string parms = ValueEncryptor.EncryptParameters(KeyProvider.GetKeys(license), softwareVersion, ComputerKeyProvider.GetQLMDataEncryptionKey(KeyProvider.GetKeys(license)), encryptionEncoding);
                // The REST check comes first; if it is false and the URL fails the ASP.NET test,
                // no call is made, the reply stays empty and the method returns false.
                if (ServiceCheck.IsRestApi(license, string.Empty))
                    sResult = RestApiClient.AddInstall(license, LicenseKeyReader3.GetWebServiceUrl(license), parms, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                else if (IsAspNet(LicenseKeyReader3.GetWebServiceUrl(license)))
                {
                    QlmService service = SoapServiceFactory.CreateSoapWebServiceHandle(license, LicenseKeyReader3.GetWebServiceUrl(license), LicenseKeyReader.GetCommunicationEncryptionKey(license));
                    try
                    {
                        // A SOAP fault on the extended call retries the plain call, which drops
                        // the three custom data fields.
                        sResult = service.AddInstallEx(parms, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                    }
                    catch (System.Web.Services.Protocols.SoapException)
                    {
                        // A fault from this retry is not caught by the inner handler and becomes
                        // an error reply through the outer handlers.
                        sResult = service.AddInstall(parms, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion);
                    }
                }
            }
            catch (System.Net.WebException e)
            {
				sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
            }
            catch (Exception e)
            {
				sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
            }

            AnalyticsInfo analyticsInfo = AnalyticsInfoFactory.CreateAnalyticsInfo();
            if (ParseResults(sResult, analyticsInfo, ref sErr))
            {
                // Success also needs a non-empty install ID in the reply, and that ID is written
                // to the caller only on success; otherwise it stays empty.
                if(!StringEmptyChecker.IsNullOrEmpty(InstallIdReader.GetInstallID(analyticsInfo)))
                {
                    installID = InstallIdReader.GetInstallID(analyticsInfo);
                    bSuccess = true;
                }
            }

            return bSuccess;			
        }
		
		#endregion
		
		#region UpdateInstall 
		
	    /// <summary>
        /// Updates the supplied installation ID using the supplied information.
	    /// </summary>
        /// <param name="installID">unique installID</param>
        /// <param name="softwareVersion">software version</param>
        /// <param name="osVersion">operating system version</param>
        /// <param name="computerName">name of computer</param>
        /// <param name="computerID">ID for computer. This is a unique client generated ID.</param>
        /// <param name="activationKey">activation key associated with the license being used.</param>
        /// <param name="computerKey">computer key associated with the license being used</param>
        /// <param name="trial">if license generation type is trial, this is set to true.</param>
        /// <param name="productName">product name associated with activation key</param>
        /// <param name="majorVersion">product major version associated with activation key</param>
        /// <param name="minorVersion">product minor version associated with activation key</param>
	    /// <returns>Returns true if successful.</returns>
        public bool UpdateInstall(string installID,
				    string softwareVersion,
				    string osVersion,
				    string computerName,
				    string computerID,
				    string activationKey,
				    string computerKey,
				    bool trial,
				    string productName,
				    int majorVersion,
				    int minorVersion)
        {
            return UpdateInstallEx(installID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null);
        }

	    /// <summary>
        /// Updates the supplied installation ID using the supplied information.
	    /// </summary>
        /// <param name="installID">unique installID</param>
        /// <param name="softwareVersion">software version</param>
        /// <param name="osVersion">operating system version</param>
        /// <param name="computerName">name of computer</param>
        /// <param name="computerID">ID for computer. This is a unique client generated ID.</param>
        /// <param name="activationKey">activation key associated with the license being used.</param>
        /// <param name="computerKey">computer key associated with the license being used</param>
        /// <param name="trial">if license generation type is trial, this is set to true.</param>
        /// <param name="productName">product name associated with activation key</param>
        /// <param name="majorVersion">product major version associated with activation key</param>
        /// <param name="minorVersion">product minor version associated with activation key</param>
        /// <param name="customData1">Any string data you wish to store about this install</param>
        /// <param name="customData2">Any String data you wish to store about this install</param>
        /// <param name="customData3">Any String data you wish to store about this install</param>
	    /// <returns>Returns true if successful.</returns>
        public bool UpdateInstallEx(string installID,
				    string softwareVersion,
				    string osVersion,
				    string computerName,
				    string computerID,
				    string activationKey,
				    string computerKey,
				    bool trial,
				    string productName,
				    int majorVersion,
				    int minorVersion,
				    string customData1,
				    string customData2,
				    string customData3)
        {
            string sResult = string.Empty;
            string sErr = string.Empty;
            bool bSuccess = false;

			ServiceSetup.EnableSecurityProtocols(license, LicenseKeyReader3.GetWebServiceUrl(license));
            try
            {
                string parms = ValueEncryptor.EncryptParameters(KeyProvider.GetKeys(license), installID, ComputerKeyProvider.GetQLMDataEncryptionKey(KeyProvider.GetKeys(license)), encryptionEncoding);
                if (ServiceCheck.IsRestApi(license, string.Empty))
                    sResult = RestApiClient.UpdateInstall(license, LicenseKeyReader3.GetWebServiceUrl(license), parms, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                else if (IsAspNet(LicenseKeyReader3.GetWebServiceUrl(license)))
                {
                    QlmService service = SoapServiceFactory.CreateSoapWebServiceHandle(license, LicenseKeyReader3.GetWebServiceUrl(license), LicenseKeyReader.GetCommunicationEncryptionKey(license));

                    try
                    {
                        sResult = service.UpdateInstallEx(parms, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                    }
                    catch (System.Web.Services.Protocols.SoapException)
                    {
                        sResult = service.UpdateInstall(parms, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion);
                    }
                }
            }
            catch (System.Net.WebException e)
            {
				sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
            }
            catch (Exception e)
            {
				sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
            }

            AnalyticsInfo analyticsInfo = AnalyticsInfoFactory.CreateAnalyticsInfo();
            if (ParseResults(sResult, analyticsInfo, ref sErr))
            {
                // On success this only sets the local parameter, which is not passed by reference,
                // so the caller never sees the ID from the reply.
                installID = InstallIdReader.GetInstallID(analyticsInfo);
                bSuccess = true;
            }

            return bSuccess;
        }
		
		#endregion
		
		#region UpdateLastAccessedDate 

	    /// <summary>
        /// Updates the LastAccessDate associated with the install id.
        /// </summary>
        /// <param name="installID">unique installID</param>
	    /// <returns>Returns true if successful.</returns>
        public bool UpdateLastAccessedDate(string installID)
        {
            string sResult = string.Empty;
            string sErr = string.Empty;
            bool bSuccess = false;

			ServiceSetup.EnableSecurityProtocols(license, LicenseKeyReader3.GetWebServiceUrl(license));

            try
            {
                string parms = ValueEncryptor.EncryptParameters(KeyProvider.GetKeys(license), installID, ComputerKeyProvider.GetQLMDataEncryptionKey(KeyProvider.GetKeys(license)), encryptionEncoding);
                if (ServiceCheck.IsRestApi(license, string.Empty))
                { 
                    sResult = RestApiClient.UpdateLastAccessedDate(license, LicenseKeyReader3.GetWebServiceUrl(license), parms);
                }
                else if (IsAspNet(LicenseKeyReader3.GetWebServiceUrl(license)))
                {
                    QlmService service = SoapServiceFactory.CreateSoapWebServiceHandle(license, LicenseKeyReader3.GetWebServiceUrl(license), LicenseKeyReader.GetCommunicationEncryptionKey(license));
                    sResult = service.UpdateLastAccessedDate(parms);
                }
            }
            catch (System.Net.WebException e)
            {
				sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
            }
            catch (Exception e)
            {
				sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
            }

            AnalyticsInfo analyticsInfo = AnalyticsInfoFactory.CreateAnalyticsInfo();
            if (ParseResults(sResult, analyticsInfo, ref sErr))
            {
                bSuccess = true;
            }

            return bSuccess;
        }
		
		#endregion

		#region RemoveInstall 

        /// <summary>
        /// Removes the install 
        /// </summary>
        /// <param name="installID">Unique install ID</param>
		/// <param name="errorMessage">Set to the error message, if any, that occurs while executing this command. Empty string otherwise.</param>
        /// <returns>Returns true if successful.</returns>
        public bool RemoveInstall(string installID, out string errorMessage)
        {
            string sResult = string.Empty;
            string sErr = string.Empty;
            bool bSuccess = false;
	        errorMessage = string.Empty;

			ServiceSetup.EnableSecurityProtocols(license, LicenseKeyReader3.GetWebServiceUrl(license));
	        try
	        {
		        // if the id is nothing, quit 
		        if (StringEmptyChecker.IsNullOrEmpty(installID))
		        {
			        return false;
		        }
		        try
		        {
			        string parms = ValueEncryptor.EncryptParameters(KeyProvider.GetKeys(license), installID, ComputerKeyProvider.GetQLMDataEncryptionKey(KeyProvider.GetKeys(license)), encryptionEncoding);
                    if (ServiceCheck.IsRestApi(license, string.Empty))
			        {
				        sResult = RestApiClient.RemoveInstall(license, LicenseKeyReader3.GetWebServiceUrl(license), parms);
			        }
			        else if (IsAspNet(LicenseKeyReader3.GetWebServiceUrl(license)))
			        {
                        QlmService service = SoapServiceFactory.CreateSoapWebServiceHandle(license, LicenseKeyReader3.GetWebServiceUrl(license), LicenseKeyReader.GetCommunicationEncryptionKey(license));

				        sResult = service.RemoveInstall(parms);
			        }
		        }
		        catch (System.Net.WebException e)
		        {
			        sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
		        }
		        catch (Exception e)
		        {
			        sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
		        }
		
		        AnalyticsInfo analyticsInfo = AnalyticsInfoFactory.CreateAnalyticsInfo();
		        if (ParseResults(sResult, analyticsInfo, ref sErr))
		        {
			        bSuccess = true;
		        }
		        // Only on failure does the parse message become the error text, because on success
		        // the message holds the parsed install ID or service text.
		        if (!bSuccess)
			        errorMessage = sErr;
	        }

	        catch (Exception e)
	        {
		        errorMessage = ExceptionFormatter.ExceptionToString(e);
	        }
	
	        return bSuccess;
        }
		
		#endregion
		
		#region GetInstalls 
		
        /// <summary>
        /// Gets a dataset containing installs for specific activation key and computer ID
        /// </summary>
        /// <param name="filter">Filter string in xml format</param>
		/// <param name="errorMessage">Set to the error message, if any, that occurs while executing this command. Empty string otherwise.</param>
        /// <returns>Returns DataSet containing installation infomation for specified activation key and computer ID</returns>
        public DataSet GetInstalls(string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            DataSet ds = null;
			ServiceSetup.EnableSecurityProtocols(license, LicenseKeyReader3.GetWebServiceUrl(license));
	        try
	        {
                string results = "";
                string error = "";

                try
                {
			        string preparedFilter = AnalyticsFilterBuilder.BuildFilter(license, LicenseKeyReader3.GetWebServiceUrl(license), StringResources.GetString(694), StringResources.GetString(15831), LicenseSettingsCopier.CopySettings(license));
			        string parms = ValueEncryptor.EncryptParameters(KeyProvider.GetKeys(license), filter, preparedFilter, encryptionEncoding);
			        if (ServiceCheck.IsRestApi(license, string.Empty))
			        {
				        error = RestApiClient.GetInstalls(license, LicenseKeyReader3.GetWebServiceUrl(license), parms, out results);
                    }
			        else if (IsAspNet(LicenseKeyReader3.GetWebServiceUrl(license)))
			        {
                        QlmService service = SoapServiceFactory.CreateSoapWebServiceHandle(license, LicenseKeyReader3.GetWebServiceUrl(license), LicenseKeyReader.GetCommunicationEncryptionKey(license));

				        results = service.GetInstalls(parms, out error);
			        }
                }
                catch (System.Net.WebException e)
                {
                    error = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
                }
                catch (Exception e)
                {
                    error = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
                }
			
			    AnalyticsInfo analyticsInfo = AnalyticsInfoFactory.CreateAnalyticsInfo();
			    // The error string, not the data, is parsed here; an empty error string fails, so
			    // success depends on the service sending a reply document in the error channel.
			    if (ParseResults(error, analyticsInfo, ref error))
			    {
                    // The data tables are built from the results string only after the error reply
                    // parses without an error node.
                    ds = DataSetConverter.XmlStringToDataSet(results);
			    }
			    else
			    {
				    errorMessage = error;
			    }
	
	        }

	        catch (Exception e)
	        {
		        errorMessage = ExceptionFormatter.ExceptionToString(e);
	        }

            return ds;
        }

		#endregion
		
		#region GetInstallsByDay 

        /// <summary>
        /// Gets a dataset containing installs by day for specific activation key and computer ID
        /// </summary>
        /// <param name="filter">Filter string in xml format</param>
        /// <param name="dateField">Type of date field you want results by</param>
		/// <param name="errorMessage">Set to the error message, if any, that occurs while executing this command. Empty string otherwise.</param>
        /// <returns>Returns DataSet containing installation infomation for specified activation key and computer ID</returns>
        public DataSet GetInstallsByDay(string filter, string dateField, out string errorMessage)
        {
            errorMessage = string.Empty;
            DataSet ds = null;
			ServiceSetup.EnableSecurityProtocols(license, LicenseKeyReader3.GetWebServiceUrl(license));
	        try
	        {
                string results = "";
                string error = "";

                try
                {
			        string preparedFilter = AnalyticsFilterBuilder.BuildFilter(license, LicenseKeyReader3.GetWebServiceUrl(license), StringResources.GetString(15679), StringResources.GetString(16001), LicenseSessionReader.ReadSession(license));
			        string parms = ValueEncryptor.EncryptParameters(KeyProvider.GetKeys(license), filter, preparedFilter, encryptionEncoding);

			        if (ServiceCheck.IsRestApi(license, string.Empty))
			        {
				        error = RestApiClient.GetInstallsByDay(license, LicenseKeyReader3.GetWebServiceUrl(license), parms, dateField, out results);
			        }
			        else if (IsAspNet(LicenseKeyReader3.GetWebServiceUrl(license)))
			        {
                        QlmService service = SoapServiceFactory.CreateSoapWebServiceHandle(license, LicenseKeyReader3.GetWebServiceUrl(license), LicenseKeyReader.GetCommunicationEncryptionKey(license));

				        results = service.GetInstallsByDay(parms, dateField, out error);
			        }
                }
                catch (System.Net.WebException e)
                {
                    error = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
                }
                catch (Exception e)
                {
                    error = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
                }
			    
                AnalyticsInfo analyticsInfo = AnalyticsInfoFactory.CreateAnalyticsInfo();
			    if (ParseResults(error, analyticsInfo, ref error))
			    {
				    ds = DataSetConverter.XmlStringToDataSet(results);
			    }
			    else
			    {
				    errorMessage = error;
			    }
	
	        }

	        catch (Exception e)
	        {
		        errorMessage = ExceptionFormatter.ExceptionToString(e);
	        }
	
            return ds;
        }

		#endregion
		
		#region GetUsersPerDay 

        /// <summary>
        /// Gets a dataset containing unique number of users per day within the specified filter
        /// </summary>
        /// <param name="filter">Filter string in xml format</param>
        /// <param name="dateField">Type of date field you want results by</param>
		/// <param name="errorMessage">Set to the error message, if any, that occurs while executing this command. Empty string otherwise.</param>
        /// <returns>Returns DataSet containing installation infomation for specified activation key and computer ID</returns>
        public DataSet GetUsersPerDay(string filter, string dateField, out string errorMessage)
        {
            errorMessage = string.Empty;
            DataSet ds = null;
			ServiceSetup.EnableSecurityProtocols(license, LicenseKeyReader3.GetWebServiceUrl(license));
	        try
	        {
                string results = "";
                string error = "";

                try
                {
			        string preparedFilter = AnalyticsFilterBuilder.BuildFilter(license, LicenseKeyReader3.GetWebServiceUrl(license), StringResources.GetString(15918), StringResources.GetString(14805), LicenseSessionReader.ReadSession(license));
			        string parms = ValueEncryptor.EncryptParameters(KeyProvider.GetKeys(license), filter, preparedFilter, encryptionEncoding);
			        if (ServiceCheck.IsRestApi(license, string.Empty))
			        {
				        error = RestApiClient.GetUsersPerDay(license, LicenseKeyReader3.GetWebServiceUrl(license), parms, dateField, out results);
                    }
			        else if (IsAspNet(LicenseKeyReader3.GetWebServiceUrl(license)))
			        {
                        QlmService service = SoapServiceFactory.CreateSoapWebServiceHandle(license, LicenseKeyReader3.GetWebServiceUrl(license), LicenseKeyReader.GetCommunicationEncryptionKey(license));
                        results = service.GetUsersPerDay(parms, dateField, out error);
			        }
                }
                catch (System.Net.WebException e)
                {
                    error = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
                }
                catch (Exception e)
                {
                    error = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
                }
			
			    AnalyticsInfo analyticsInfo = AnalyticsInfoFactory.CreateAnalyticsInfo();
			    if (ParseResults(error, analyticsInfo, ref error))
			    {
					ds = DataSetConverter.XmlStringToDataSet(results);
			    }
			    else
			    {
				    errorMessage = error;
			    }
	
	        }

	        catch (Exception e)
	        {
		        errorMessage = ExceptionFormatter.ExceptionToString(e);
	        }

            return ds;
        }

		#endregion
		
		#region DeleteInstall 

        /// <summary>
        /// Deletes the specified installation.
        /// </summary>
        /// <param name="installID">installID to delete</param>
		/// <param name="errorMessage">Set to the error message, if any, that occurs while executing this command. Empty string otherwise.</param>
        /// <returns>True if successful</returns>
        public bool DeleteInstall(string installID, out string errorMessage)
        {
            string sResult = string.Empty;
            string sErr = string.Empty;
            bool bSuccess = false;
	        errorMessage = string.Empty;

			ServiceSetup.EnableSecurityProtocols(license, LicenseKeyReader3.GetWebServiceUrl(license));
	        try
	        {
		        // An empty ID returns false without calling the service and leaves the error
		        // message empty.
		        if (StringEmptyChecker.IsNullOrEmpty(installID))
			        return false;
                try
                {
			        string parms = ValueEncryptor.EncryptParameters(KeyProvider.GetKeys(license), installID, EncryptionKeyProvider.GetWebServiceEncryptionKeyName(KeyProvider.GetKeys(license)), encryptionEncoding);
			        if (ServiceCheck.IsRestApi(license, string.Empty))
			        {
				        sResult = RestApiClient.DeleteInstall(license, LicenseKeyReader3.GetWebServiceUrl(license), parms);

			        }
			        else if (IsAspNet(LicenseKeyReader3.GetWebServiceUrl(license)))
			        {
                        QlmService service = SoapServiceFactory.CreateSoapWebServiceHandle(license, LicenseKeyReader3.GetWebServiceUrl(license), LicenseKeyReader.GetCommunicationEncryptionKey(license));

				        sResult = service.DeleteInstall(parms);
			        }
                }
                catch (System.Net.WebException e)
                {
                    sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
                }
                catch (Exception e)
                {
                    sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
                }

                AnalyticsInfo analyticsInfo = AnalyticsInfoFactory.CreateAnalyticsInfo();
                if (ParseResults(sResult, analyticsInfo, ref sErr))
                {
                    bSuccess = true;
                }
                if (!bSuccess)
                    errorMessage = sErr;
	        }

	    catch (Exception e)
	    {
		    errorMessage = ExceptionFormatter.ExceptionToString(e);
	    }
	
	    return bSuccess;
        }

		#endregion

		#region DeleteInstalls 

        /// <summary>
        /// Deletes installs older than the specified install date.
        /// </summary>
        /// <param name="installedDate">Installs older than this date are deleted</param>
		/// <param name="errorMessage">Set to the error message, if any, that occurs while executing this command. Empty string otherwise.</param>
        /// <returns>True if successful</returns>
        public bool DeleteInstalls(DateTime installedDate, out string errorMessage)
        {
            string sResult = string.Empty;
            string sErr = string.Empty;
            bool bSuccess = false;
            errorMessage = string.Empty;

			ServiceSetup.EnableSecurityProtocols(license, LicenseKeyReader3.GetWebServiceUrl(license));
            try
            {
                try
                {
                    // The date goes out as a string in a fixed format and culture, so the service
                    // must read that same format.
                    string parms = ValueEncryptor.EncryptParameters(KeyProvider.GetKeys(license), DateFormatter.Format(ref installedDate, StringResources.GetString(22554), CultureProvider.GetCulture()), EncryptionKeyProvider.GetWebServiceEncryptionKeyName(KeyProvider.GetKeys(license)), encryptionEncoding);
                    if (ServiceCheck.IsRestApi(license, string.Empty))
                    {
                        sResult = RestApiClient.DeleteInstalls(license, LicenseKeyReader3.GetWebServiceUrl(license), parms);
                    }
			        else if (IsAspNet(LicenseKeyReader3.GetWebServiceUrl(license)))
			        {
                        QlmService service = SoapServiceFactory.CreateSoapWebServiceHandle(license, LicenseKeyReader3.GetWebServiceUrl(license), LicenseKeyReader.GetCommunicationEncryptionKey(license));

                        sResult = service.DeleteInstalls(parms);
			        }
                }
                catch (System.Net.WebException e)
                {
                    sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
                }
                catch (Exception e)
                {
                    sResult = ConstructErrorResponse(ErrorContextProvider.GetContext(), e);
                }

                AnalyticsInfo analyticsInfo = AnalyticsInfoFactory.CreateAnalyticsInfo();
                if (ParseResults(sResult, analyticsInfo, ref sErr))
                {
                    bSuccess = true;
                }
                if (!bSuccess)
                    errorMessage = sErr;
            }

            catch (Exception e)
            {
                errorMessage = ExceptionFormatter.ExceptionToString(e);
            }

            return bSuccess;
        }
		#endregion

		#region CreateAnalyticsInfo 

        /// <summary>
        /// Copies each field of the service object onto a local analytics object; the last-access
        /// date is the only field converted, the rest are assigned as they are.
        /// </summary>
        private AnalyticsInfo CreateAnalyticsInfo(QlmLicenseLib.QlmAspService.AnalyticsInfo info)
        {
            AnalyticsInfo ai = AnalyticsInfoFactory.CreateAnalyticsInfo();
            ai.AverageSessionLength = info.AverageSessionLength;
            ai.LastSessionDeviceOrientation = info.LastSessionDeviceOrientation;
            ai.LastSessionStatusBarOrientation = info.LastSessionStatusBarOrientation;
            ai.LastSessionWhen = info.LastSessionWhen;
            ai.MostCommonOSLanguage = info.MostCommonOSLanguage;
            ai.MostCommonOSRegion = info.MostCommonOSRegion;
            ai.MostCommonOSVersion = info.MostCommonOSVersion;
            ai.MostCommonSessionDay = info.MostCommonSessionDay;
            ai.MostCommonStatusBarOrientation = info.MostCommonStatusBarOrientation;
            ai.MostUsedFunctionality = info.MostUsedFunctionality;
            ai.NumberOfSessions = info.NumberOfSessions;
            ai.ScreenResList = info.ScreenResList;
            ai.TotalMinutesUsed = info.TotalMinutesUsed;
            ai.InstallCreated = info.InstallCreated;
            ai.InstallID = info.InstallID;
            ai.ComputerID = info.ComputerID;
            ai.ComputerName = info.ComputerName;
            ai.ActivationKey = info.ActivationKey;
            ai.ProductName = info.ProductName;
            ai.SoftwareVersion = info.SoftwareVersion;
            ai.Message = info.Message;
            ai.LastAccessedDate = DateValueConverter.ToDateTime(info.LastAccessedDate);

            return ai;
        }

		#endregion
		
		#region AnalyticsGetInfo 

		/// <summary>
        /// Gets the analytics info object regarding the specified activation key and computerID.
        /// </summary>
        /// <param name="activationKey">Installation must have this activation key.</param>
        /// <param name="computerID">Installation must match this computer ID.</param>
		/// <param name="ai">Analytics info object containing the analytics info</param>
		/// <param name="errorMessage">Set to the error message, if any, that occurs while executing this command. Empty string otherwise.</param>
        /// <returns>True if successful</returns>
        public bool AnalyticsGetInfo(
	        string activationKey, string computerID, out AnalyticsInfo ai, out string errorMessage)
        {
	        bool result = false;
	        ai = AnalyticsInfoFactory.CreateAnalyticsInfo();
	        errorMessage = string.Empty;
			ServiceSetup.EnableSecurityProtocols(license, LicenseKeyReader3.GetWebServiceUrl(license));
	        try
	        {
		        QlmLicenseLib.QlmAspService.AnalyticsInfo localAI = null;
		        try
		        {
			        string parms = ValueEncryptor.EncryptParameters(KeyProvider.GetKeys(license), activationKey, EncryptionKeyProvider.GetWebServiceEncryptionKeyName(KeyProvider.GetKeys(license)), encryptionEncoding);
                    if (ServiceCheck.IsRestApi(license, string.Empty))
			        {
                        localAI = RestApiClient.AnalyticsGetInfo(license, LicenseKeyReader3.GetWebServiceUrl(license), parms, computerID);
			        }
			        else if (IsAspNet(LicenseKeyReader3.GetWebServiceUrl(license)))
			        {
                        QlmService service = SoapServiceFactory.CreateSoapWebServiceHandle(license, LicenseKeyReader3.GetWebServiceUrl(license), LicenseKeyReader.GetCommunicationEncryptionKey(license));

				        localAI = service.AnalyticsGetInfo(parms, computerID);
			        }
		        }
		        catch (System.Net.WebException e)
		        {
			        errorMessage = ExceptionFormatter.ExceptionToString(e);
		        }
		        catch (Exception e)
		        {
			        errorMessage = ExceptionFormatter.ExceptionToString(e);
		        }
		
		        // A null reply from the service, or a call that threw, leaves the result false and
		        // the default analytics object in the output.
		        if (localAI != null)
		        {
			        ai = CreateAnalyticsInfo(localAI);
			        // A service-side error is carried inside the returned object, so a non-null
			        // reply can still fail.
			        if (!StringEmptyChecker.IsNullOrEmpty(AnalyticsInfoHelper.GetErrorMessage(ai)))
			        {
				        errorMessage = AnalyticsInfoHelper.GetErrorMessage(ai);
			        }
			        else
				        result = true;
		        }
	        }

	        catch (Exception e)
	        {
                errorMessage = ExceptionFormatter.ExceptionToString(e);
	        }

	        return result;
        }
		#endregion
		
		#region ParseResults(results)

        /// <summary>
        /// Parses results (XML) into the analytics info
        /// </summary>
        /// <param name="results">XML data</param>
		/// <param name="analyticsInfo">[out] Results are placed here</param>
		/// <param name="message">[out] output message. If this is not empty a failure has occured.</param>
        /// <returns>True if successful</returns>
        public bool ParseResults(string results, IAnalyticsInfo analyticsInfo, ref string message)
        {
            bool bSuccess = true;
            message = string.Empty;

            try
            {
                // A null or empty reply means failure with an empty message, so callers get false
                // but no error text.
                if (StringEmptyChecker.IsNullOrEmpty(results))
                {
                    bSuccess = false;
                    return bSuccess;
                }

                // parse results & load into temp variables
                System.Xml.XmlDocument doc = XmlDocumentFactory.XmlDocumentCreate();
                XmlDeclarationWriter.Write(doc, null);
                XmlContentWriter.LoadXml(doc, results);

                // The reply must have this root node, or nothing below it is read and the result
                // stays true with an empty message; any well-formed reply without it counts as
                // success.
                System.Xml.XmlNode xmlRootinfo = XmlNodeSelector.SelectSingleNode(doc, StringResources.GetString(23473));
                if (xmlRootinfo != null)
                {
                    System.Xml.XmlNode xmlMessage = XmlNodeSelector.SelectSingleNode(xmlRootinfo, StringResources.GetString(23369));
                    if (xmlMessage != null)
                    {
                        // Message text longer than 50 characters goes only to the message output,
                        // never onto the analytics object.
                        if (analyticsInfo != null && StringLength.GetLength(XmlNodeTextReader.XmlNodeInnerText(xmlMessage)) <= 50)
                        {
                            AnalyticsInfoHelper.SetMessage(analyticsInfo, XmlNodeTextReader.XmlNodeInnerText(xmlMessage));
                        }

                        message = XmlNodeTextReader.XmlNodeInnerText(xmlMessage);
                    }

                    System.Xml.XmlNode xmlID = XmlNodeSelector.SelectSingleNode(xmlRootinfo, StringResources.GetString(23344));
                    if (xmlID != null)
                    {
                        if (analyticsInfo != null)
                        {
                            AnalyticsInfoHelper.SetInstallID(analyticsInfo, XmlNodeTextReader.XmlNodeInnerText(xmlID));
                        }
                        // The install ID overwrites any text taken from the message node, so on
                        // success the message output holds the new ID, not the service's message.
                        message = XmlNodeTextReader.XmlNodeInnerText(xmlID);
                    }


                    System.Xml.XmlNode xmlActivation = XmlNodeSelector.SelectSingleNode(xmlRootinfo, StringResources.GetString(23336));
                    if (xmlActivation != null)
                    {
	                    if (analyticsInfo != null)
	                    {
		                    // This node also writes the object's message and runs after the
		                    // message node, so when both are present this value wins.
		                    AnalyticsInfoHelper.SetMessage(analyticsInfo, XmlNodeTextReader.XmlNodeInnerText(xmlActivation));
	                    }
                    }

                    System.Xml.XmlNode xmlStatus = XmlNodeSelector.SelectSingleNode(xmlRootinfo, StringResources.GetString(23330));
                    if (xmlStatus != null)
                    {
                        if (analyticsInfo != null)
                        {
                            AnalyticsInfoHelper.SetStatus(analyticsInfo, XmlNodeTextReader.XmlNodeInnerText(xmlStatus));
                        }
                    }


                    // This node is the only thing in a parsed reply that turns the result to
                    // false; message, ID, status and date nodes never do.
                    System.Xml.XmlNode xmlTemp = XmlNodeSelector.SelectSingleNode(xmlRootinfo, StringResources.GetString(23174));
                    if (xmlTemp != null)
                    {
	                    message = MessageJoiner.Join(message, StringResources.GetString(20645));
	                    message = MessageJoiner.Join(message, XmlNodeTextReader.XmlNodeInnerText(xmlTemp));
	                    bSuccess = false;

	                    if (analyticsInfo != null)
	                    {
		                    AnalyticsInfoHelper.SetErrorMessage(analyticsInfo, XmlNodeTextReader.XmlNodeInnerText(xmlTemp));
	                    }
                    }

                    System.Xml.XmlNode xmlCreated = XmlNodeSelector.SelectSingleNode(xmlRootinfo, StringResources.GetString(20029));
                    if (xmlCreated != null)
                    {
                        if (analyticsInfo != null)
                        {
                            AnalyticsInfoHelper.SetInstallCreated(analyticsInfo, XmlNodeTextReader.XmlNodeInnerText(xmlCreated));
                        }
                    }

                    System.Xml.XmlNode xmlLastAccessDate = XmlNodeSelector.SelectSingleNode(xmlRootinfo, StringResources.GetString(18639));
                    if (xmlLastAccessDate != null)
                    {
	                    // A missing or unparsable last-access date is ignored and never fails the
	                    // parse.
	                    try
	                    {
		                    string s = XmlNodeTextReader.XmlNodeInnerText(xmlLastAccessDate);
		                    AnalyticsInfoHelper.SetLastAccessedDate(analyticsInfo, DateParser.Parse(s, StringResources.GetString(18682), CultureProvider.GetCulture()));
	                    }
	                    catch	{}
                    }
                }
            }
            catch (Exception e1)
            {
                message = ErrorMessageFormatter.Join(StringResources.GetString(18667), ExceptionFormatter.ExceptionToString(e1), results);
                bSuccess = false;
            }

            return bSuccess;
        }

		#endregion

		#region IsAspNet 

		/// <summary>
		/// Determines whether the specified uriString is ASP.NET.
		/// </summary>
		/// <param name="webServiceUrl">The webService URL.</param>
		/// <returns>
		/// 	<c>true</c> if the specified webService URL is ASP.NET; otherwise, <c>false</c>.
		/// </returns>
		protected bool IsAspNet(string webServiceUrl)
		{
			// The match ignores case because the URL is lowered before the fixed marker is looked
			// for.
			return StringContainsChecker2.Contains(StringConverter2.ToLower(webServiceUrl), StringResources.GetString(19439));
		}
		#endregion

	    /// <summary>
	    /// Saves the installID in the supplied credential folder
	    /// </summary>
	    /// <param name="installID">install Id</param>
	    /// <param name="errorMsg">error message if any.</param>
	    /// <returns>True if successful</returns>
	    public bool WriteInstallID(string installID, out string errorMsg)
	    {
		    errorMsg = string.Empty;
		    bool result = false;
		    try
		    {
			    bool b, e;
			    // The two flag outputs from the writer are discarded; only its return value and
			    // message reach the caller.
			    result = InstallIdFileWriter.WriteInstallID(license, installID, StringResources.GetString(19031), 0, out b, out e, out errorMsg);
		    }
		    catch (Exception ex)
		    {
			    errorMsg = MessageJoiner.Join(errorMsg, StringFormatter.SafeFormat(StringResources.GetString(19019), ExceptionFormatter.ExceptionToString(ex)));
		    }
		    return result;
	    }

	    /// <summary>
	    /// Reads the installID from the saved credential folder
	    /// </summary>
	    /// <param name="errorMsg">error message if any.</param>
	    /// <returns>The install Id</returns>
	    public string ReadInstallID(out string errorMsg)
	    {
		    errorMsg = string.Empty;
		    string installID = string.Empty;
		    try
		    {
			    // A failed read that does not throw returns an empty ID with an empty error
			    // message.
			    InstallIdFileReader.ReadInstallID(license, StringResources.GetString(18962), StringResources.GetString(18966), 0, out installID);
		    }
		    catch (Exception ex)
		    {
			    errorMsg = MessageJoiner.Join(errorMsg, StringFormatter.SafeFormat(StringResources.GetString(18944), ExceptionFormatter.ExceptionToString(ex)));
		    }
		    return installID;
	    }

        /// <summary>
        /// Gets the name and version of the os as string.
        /// </summary>
        /// <returns>Returns the name and version of the os as string.</returns>
        public string GetOperatingSystem()
        {
            return OperatingSystemHelper.GetName(HardwareFactory.Create());
        }

	    #region Error handling

        /// <summary>
        /// Constructs an error response.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="ex">Exception</param>
        protected string ConstructErrorResponse(string message, System.Exception ex)
        {
			// The error text is wrapped in fixed markup so the result can still be handed to the
			// reply parser, which then flags it as failed.
			StringBuilder htmlResults = new StringBuilder(128);
			StringBuilderAppender.Append(htmlResults, StringResources.GetString(17879));
			StringBuilderAppender.Append(htmlResults, StringResources.GetString(17804));
			MessageAppender.Append(htmlResults, message);
			StringBuilderAppender.Append(htmlResults, ExceptionFormatter.ExceptionToString(ex));
			StringBuilderAppender.Append(htmlResults, StringResources.GetString(17757));
			return StringConverter.Convert(htmlResults);
        }

        #endregion        
    }
}
