/*
 * Records and queries software installations against a license backend, either through handlers on
 * the license object or through a SOAP web service. Every operation first writes config for the
 * license's guid, encrypts one key argument, and then picks the local or remote path with
 * IsLocalLicensing. Both paths produce an XML response string. On an exception,
 * ConstructErrorResponse makes a substitute string instead. ParseResults reads that string into an
 * AnalyticsInfo to decide success, the install ID and the error text, and the query methods then
 * turn the dataset XML they received into a DataSet.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Exposes the class to COM under a fixed ProgId and GUID and hides it from the designer
    /// toolbox; COM clients bind by these identifiers, so changing them breaks existing
    /// registrations.
    /// </summary>
    [ProgId("Bratelor.QlmAnalytics"), Guid("BF1CF9E9-1E58-4F52-A903-CD09966F73A0")]
    [ComVisible(true), ToolboxItem(false)]
    public class QlmAnalytics : IQlmAnalytics
    {
        /// <summary>
        /// Used only by DeleteInstalls to render the cutoff date at minute precision, so a time of
        /// 14:05:59.9 becomes 14:05 and seconds are dropped. In .NET custom formats ':' is the
        /// culture's time separator, not a literal.
        /// </summary>
        private const string DATE_FORMAT = "yyyy-MM-dd HH:mm";

        #region declarations

        /// <summary>
        /// Every operation reads the guid, URL, keys and local handlers from _license.License
        /// without a null check, so both _license and its License must be set before any public
        /// method is called.
        /// </summary>
        private QlmLicense _license = null;
        /// <summary>
        /// Encoding handed to every QlmLicense.Encrypt call in the class; changing it in a subclass
        /// changes the bytes encrypted for every request.
        /// </summary>
        protected Encoding encryptionEncoding = Encoding.Unicode;

        #region IQlmAnalytics Members

        /// <summary>
        /// The setter uses 'as', so assigning an IQlmLicense that is not a QlmLicense stores null
        /// instead of throwing.
        /// </summary>
        public IQlmLicense QlmLicenseObject { get { try { return _license; } catch { return null; } } set { try { _license = value as QlmLicense; } catch { } } }

        #endregion

        #endregion

        #region constructors

        /// <summary>
        /// Binds to whatever GetGlobalQlmLicense returns; the cast throws InvalidCastException if
        /// that object is not a QlmLicense.
        /// </summary>
        public QlmAnalytics()
        {
            this._license = (QlmLicense)QlmLicense.GetGlobalQlmLicense();
        }

        /// <summary>
        /// Configures the object returned by GetGlobalQlmLicense, so any other holder of that same
        /// object sees the new URL, key and guid. If its License is null, all three arguments are
        /// silently ignored.
        /// </summary>
        public QlmAnalytics(string webServiceUrl, string communicationEncryptionKey, string guid)
        {
            this._license = (QlmLicense)QlmLicense.GetGlobalQlmLicense();
            if (this._license.License != null) this._license.License.SetWebServiceUrl(webServiceUrl);
            if (this._license.License != null) this._license.License.SetCommunicationEncryptionKey(communicationEncryptionKey);
            if (this._license.License != null) this._license.License.SetGuid(guid);
        }

        /// <summary>
        /// Uses the supplied license exactly as given, with no URL, key or guid applied.
        /// </summary>
        public QlmAnalytics(QlmLicense _license)
        {
            this._license = _license;
        }

        #endregion

        #region IQlmAnalytics Members

        ///<Summary>
        /// Adds a new installation into the analytics database.  Use this method to add an installation of the software for license verification and auditing.
        ///</Summary>
        public bool AddInstall(string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, ref string installID)
        {
            // Delegates with all three custom data fields set to null.
            return this.AddInstallEx(softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null, ref installID);
        }

        ///<Summary>
        /// Adds a new installation into the analytics database.  Use this method to add an installation of the software for license verification and auditing.
        /// Custom extended properties can be added.  Each extended property can store up to 65,535 unicode characters.
        ///</Summary>
        public bool AddInstallEx(string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3, ref string installID)
        {
            bool success = false;

            string tempError = String.Empty;
            string returnResult = String.Empty;

            QlmWebService.QlmService webService = null;

            IAnalyticsInfo info;

            // Cleared before any work, so on any failure the caller gets an empty ID rather than
            // the value passed in.
            installID = String.Empty;

            // Runs outside the try, so an exception from WriteConfig reaches the caller instead of
            // becoming an error response.
            this._license.License.WriteConfig(this._license.License.GetGuid());

            try
            {
                // Only the software version is encrypted here, keyed by the computer key; every
                // other field is sent as given.
                string encSoftwareVersion = QlmLicense.Encrypt(this._license.License, softwareVersion, QlmLicense.GetComputerKey(this._license.License), this.encryptionEncoding);

                if (this._license.License.IsLocalLicensing(String.Empty))
                {
                    returnResult = this._license.License.AddInstall(this._license.License.GetGuid(), encSoftwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    // A new service client is built on each call from the license's guid and
                    // current web service URL.
                    webService = QlmWebServiceUtils.Create(this._license, this._license.License.GetGuid(), this._license.License.GetWebServiceUrl());

                    // Result blocks until the async call finishes; faults from the task surface
                    // wrapped in AggregateException, which the general catch below handles.
                    returnResult = webService.AnalyticsAddInstallExAsync(QlmWebServiceUtils.soapExtension, encSoftwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }
            }
            catch (WebException ex)
            {
                // Both catches turn the exception into response text, so parsing below runs on
                // every path, and an exception can only produce a false result, never a throw.
                returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
            }
            catch (Exception ex)
            {
                returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
            }

            info = new AnalyticsInfo();

            // Success needs both a parse without an ErrorText node and a non-blank install ID. A
            // response that parses but carries no ID still returns false.
            if (ParseResults(returnResult, info, ref tempError))
            {
                if (!String.IsNullOrWhiteSpace(info.InstallID))
                {
                    installID = info.InstallID;
                    success = true;
                }
            }

            return success;
        }

        ///<Summary>
        /// Updates an existing installation in the analytics database.  Use this method to update an installation of the software for license verification and auditing.
        ///</Summary>
        public bool UpdateInstall(string installID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion)
        {
            return this.UpdateInstallEx(installID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null);
        }

        ///<Summary>
        /// Updates an existing installation in the analytics database.  Use this method to add an installation of the software for license verification and auditing.
        /// Custom extended properties can be added.  Each extended property can store up to 65,535 unicode characters.
        ///</Summary>
        public bool UpdateInstallEx(string installID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            bool success = false;

            string tempError = String.Empty;
            string returnResult = String.Empty;

            QlmWebService.QlmService webService = null;

            IAnalyticsInfo info;

            this._license.License.WriteConfig(this._license.License.GetGuid());

            try
            {
                // Unlike AddInstallEx, the install ID is the encrypted value here, keyed by the
                // computer key, while the software version travels as given.
                string encInstallationKey = QlmLicense.Encrypt(this._license.License, installID, QlmLicense.GetComputerKey(this._license.License), this.encryptionEncoding);

                if (this._license.License.IsLocalLicensing(String.Empty))
                {
                    returnResult = this._license.License.UpdateInstall(this._license.License.GetGuid(), encInstallationKey, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    webService = QlmWebServiceUtils.Create(this._license, this._license.License.GetGuid(), this._license.License.GetWebServiceUrl());

                    returnResult = webService.AnalyticsUpdateInstallExAsync(QlmWebServiceUtils.soapExtension, encInstallationKey, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }
            }
            catch (WebException ex)
            {
                returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
            }
            catch (Exception ex)
            {
                returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
            }

            info = new AnalyticsInfo();

            // Success depends only on ParseResults; unlike AddInstallEx, no install ID is required
            // in the reply.
            if (ParseResults(returnResult, info, ref tempError))
            {
                installID = info.InstallID;
                success = true;
            }

            return success;
        }

        ///<Summary>
        /// Updates an existing installation in the analytics database with the last accessed date.  The last accessed date is set to the current date and time.  Use this method to add an installation of the software for license verification and auditing.
        ///</Summary>
        public bool UpdateLastAccessedDate(string installID)
        {
            bool success = false;

            string tempError = String.Empty;
            string returnResult = String.Empty;

            QlmWebService.QlmService webService = null;

            IAnalyticsInfo info;

            this._license.License.WriteConfig(this._license.License.GetGuid());

            try
            {
                // Only the encrypted install ID is sent; the backend supplies the date itself.
                string encInstallationKey = QlmLicense.Encrypt(this._license.License, installID, QlmLicense.GetComputerKey(this._license.License), this.encryptionEncoding);

                if (this._license.License.IsLocalLicensing(String.Empty))
                {
                    // The local path reaches the license's UpdateInstallEx2 handler, not a method
                    // named after the last accessed date.
                    returnResult = this._license.License.UpdateInstallEx2(this._license.License.GetGuid(), encInstallationKey);
                }
                else
                {
                    webService = QlmWebServiceUtils.Create(this._license, this._license.License.GetGuid(), this._license.License.GetWebServiceUrl());

                    returnResult = webService.AnalyticsUpdateLastAccessedDateAsync(QlmWebServiceUtils.soapExtension, encInstallationKey).Result.response;
                }
            }
            catch (WebException ex)
            {
                returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
            }
            catch (Exception ex)
            {
                returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
            }

            info = new AnalyticsInfo();

            // The parsed info and tempError are not returned to the caller; the boolean is the
            // only outcome.
            if (ParseResults(returnResult, info, ref tempError))
            {
                success = true;
            }

            return success;
        }

        ///<Summary>
        /// Removes an existing installation from the analytics database.  Use this method to remove an installation of the software for license verification and auditing.
        ///</Summary>
        public bool RemoveInstall(string installID, out string errorMessage)
        {
            bool success = false;

            string tempError = String.Empty;
            string returnResult = String.Empty;

            QlmWebService.QlmService webService = null;

            IAnalyticsInfo info;

            errorMessage = String.Empty;

            this._license.License.WriteConfig(this._license.License.GetGuid());

            try
            {
                // A blank ID returns false with an empty errorMessage and sends no request, though
                // WriteConfig has already run.
                if (String.IsNullOrWhiteSpace(installID)) return false;

                try
                {
                    // Encrypted with the computer key; DeleteInstall encrypts the same argument
                    // with the admin key instead.
                    string encInstallationKey = QlmLicense.Encrypt(this._license.License, installID, QlmLicense.GetComputerKey(this._license.License), this.encryptionEncoding);

                    if (this._license.License.IsLocalLicensing(String.Empty))
                    {
                        returnResult = this._license.License.RemoveInstall(this._license.License.GetGuid(), encInstallationKey);
                    }
                    else
                    {
                        webService = QlmWebServiceUtils.Create(this._license, this._license.License.GetGuid(), this._license.License.GetWebServiceUrl());

                        returnResult = webService.AnalyticsRemoveInstallAsync(QlmWebServiceUtils.soapExtension, encInstallationKey).Result.response;
                    }
                }
                catch (WebException ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }
                catch (Exception ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }

                info = new AnalyticsInfo();

                // On failure tempError holds the message ParseResults built, which is the server
                // message with any ErrorText appended.
                if (ParseResults(returnResult, info, ref tempError))
                {
                    success = true;
                }
                else
                {
                    errorMessage = tempError;
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions raised outside the inner try, where no error response was
                // built.
                errorMessage = QlmLicense.FormatError(ex);
            }

            return success;
        }

        ///<Summary>
        /// Obtains a dataset that contains a historical listing of installations for the specified product.  The filter string can be used to filter the results.  To sort descending for example: "SortFolder sort=desc"
        ///
        /// To filter by a column that only has certain values: Source eq 'Website'
        /// The filter is case insensitive.
        /// To filter by a column that has a string like value, use wildcards:  City eq like '%be%'  this gets all records with City like 'Springfield', 'Beaverton', 'Elk' returns all companies that has the string 'be' in the city column
        ///
        /// To filter by a column that has a boolean value: IsUsa eq '0', or IsUsa eq '1'
        /// To filter by a date column: DateCreated lt '2010-06-23'
        ///</Summary>
        public DataSet GetInstalls(string filter, out string errorMessage)
        {
            string dataSetXml = String.Empty;
            DataSet returnDataSet = null;
            string returnResult = String.Empty;
            errorMessage = String.Empty;

            this._license.License.WriteConfig(this._license.License.GetGuid());

            try
            {
                QlmAspService.AnalyticsGetAllInstallsRequest request;
                QlmWebService.QlmService webService = null;
                QlmAspService.AnalyticsGetAllInstallsResponse response;

                string tempError = String.Empty;

                try
                {
                    // The string returned here serves as the encryption key for the filter on the
                    // next line. It is derived from the guid, two table strings and the license's
                    // UTC offset.
                    string customColumns = this._license.License.GetSelectCustomColumns(this._license.License.GetGuid(), StringTable.Resolve(18292), StringTable.Resolve(18413), this._license.GetUTCOffset());

                    // The filter itself is the encrypted payload; an empty or null filter is still
                    // passed to Encrypt.
                    string encData = QlmLicense.Encrypt(this._license.License, filter, customColumns, this.encryptionEncoding);

                    if (this._license.License.IsLocalLicensing(String.Empty))
                    {
                        returnResult = this._license.License.GetInstalls(this._license.License.GetGuid(), encData, ref dataSetXml);
                    }
                    else
                    {
                        webService = QlmWebServiceUtils.Create(this._license, this._license.License.GetGuid(), this._license.License.GetWebServiceUrl());

                        // The remote reply carries two parts: response holds the status XML for
                        // ParseResults and dataSet holds the rows as XML.
                        request = new QlmAspService.AnalyticsGetAllInstallsRequest(QlmWebServiceUtils.soapExtension, encData);
                        response = webService.AnalyticsGetAllInstallsAsync(request).Result;
                        returnResult = response.response;

                        dataSetXml = response.dataSet;
                    }
                }
                catch (WebException ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }
                catch (Exception ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }

                IAnalyticsInfo info = new AnalyticsInfo();

                // The dataset XML is deserialized only when the status parses as success.
                // Otherwise null is returned with errorMessage set.
                if (ParseResults(returnResult, info, ref tempError))
                {
                    returnDataSet = DataSetDeserializer.ParseDataSet(dataSetXml);
                }
                else
                {
                    errorMessage = tempError;
                }
            }
            catch (Exception ex)
            {
                errorMessage = QlmLicense.FormatError(ex);
            }

            // Null on every failure path, so callers must check errorMessage or test for null
            // before using the result.
            return returnDataSet;
        }

        ///<Summary>
        /// Obtains a dataset that contains a listing of installations grouped by day.  Each day will contain the total amount of new installations for that day.
        ///For example, the dataset will return rows like this:
        ///   2012-04-21 15
        ///   2012-04-20 12
        ///   2012-04-19 23
        ///</Summary>
        public DataSet GetInstallsByDay(string filter, string dateField, out string errorMessage)
        {
            DataSet returnDataSet = null;
            string dataSetXml = String.Empty;
            string returnResult = String.Empty;
            errorMessage = String.Empty;

            this._license.License.WriteConfig(this._license.License.GetGuid());

            try
            {
                QlmAspService.AnalyticsGetInstallsByDayRequest request;
                QlmWebService.QlmService webService = null;
                QlmAspService.AnalyticsGetInstallsByDayResponse response;

                string tempError = String.Empty;

                try
                {
                    // Same scheme as GetInstalls, but the key uses the day-level UTC offset and
                    // different table strings, so the rows group by day in that offset.
                    string customColumns = this._license.License.GetSelectCustomColumns(this._license.License.GetGuid(), StringTable.Resolve(18147), StringTable.Resolve(16747), this._license.GetDayUTCOffset());

                    string encData = QlmLicense.Encrypt(this._license.License, filter, customColumns, this.encryptionEncoding);

                    //is local licensing?
                    if (this._license.License.IsLocalLicensing(String.Empty))
                    {
                        // dateField is passed unencrypted on both paths and chooses which date
                        // column the grouping uses.
                        returnResult = this._license.License.GetInstallsByDay(this._license.License.GetGuid(), encData, dateField, ref dataSetXml);
                    }
                    else
                    {
                        webService = QlmWebServiceUtils.Create(this._license, this._license.License.GetGuid(), this._license.License.GetWebServiceUrl());

                        request = new QlmAspService.AnalyticsGetInstallsByDayRequest(QlmWebServiceUtils.soapExtension, encData, dateField);
                        response = webService.AnalyticsGetInstallsByDayAsync(request).Result;

                        dataSetXml = response.dataSet;
                        returnResult = response.response;
                    }
                }
                catch (WebException ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }
                catch (Exception ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }

                IAnalyticsInfo info = new AnalyticsInfo();

                if (ParseResults(returnResult, info, ref tempError))
                {
                    // A null or empty dataSetXml here, such as when the remote path threw before
                    // assigning it, goes into ParseDataSet only if ParseResults still succeeded.
                    returnDataSet = DataSetDeserializer.ParseDataSet(dataSetXml);
                }
                else
                {
                    errorMessage = tempError;
                }
            }
            catch (Exception ex)
            {
                errorMessage = QlmLicense.FormatError(ex);
            }

            return returnDataSet;
        }

        ///<Summary>
        /// Obtains a dataset that contains a listing of installations grouped by day.  Each day will contain the total amount of active installations (based on the last access date column) for that day.
        ///For example, the dataset will return rows like this:
        ///   2012-04-21 300
        ///   2012-04-20 404
        ///   2012-04-19 100
        ///</Summary>
        public DataSet GetUsersPerDay(string filter, string dateField, out string errorMessage)
        {
            errorMessage = String.Empty;
            DataSet returnDataSet = null;
            string dataSetXml = String.Empty;
            string returnResult = String.Empty;

            this._license.License.WriteConfig(this._license.License.GetGuid());

            try
            {
                QlmAspService.AnalyticsGetUsersPerDayRequest request;
                QlmWebService.QlmService webService = null;
                QlmAspService.AnalyticsGetUsersPerDayResponse response;

                string tempError = String.Empty;

                try
                {
                    // Built like GetInstallsByDay's key with the day-level offset, but from its
                    // own pair of table strings.
                    string customColumns = this._license.License.GetSelectCustomColumns(this._license.License.GetGuid(), StringTable.Resolve(17347), StringTable.Resolve(16922), this._license.GetDayUTCOffset());

                    string encData = QlmLicense.Encrypt(this._license.License, filter, customColumns, this.encryptionEncoding);

                    //is local licensing?
                    if (this._license.License.IsLocalLicensing(String.Empty))
                    {
                        // The local handler fills dataSetXml by reference; the remote branch reads
                        // it from the response instead.
                        returnResult = this._license.License.GetUsersPerDay(this._license.License.GetGuid(), encData, dateField, ref dataSetXml);
                    }
                    else
                    {
                        webService = QlmWebServiceUtils.Create(this._license, this._license.License.GetGuid(), this._license.License.GetWebServiceUrl());

                        request = new QlmAspService.AnalyticsGetUsersPerDayRequest(QlmWebServiceUtils.soapExtension, encData, dateField);
                        response = webService.AnalyticsGetUsersPerDayAsync(request).Result;

                        dataSetXml = response.dataSet;
                        returnResult = response.response;
                    }
                }
                catch (WebException ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }
                catch (Exception ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }

                IAnalyticsInfo info = new AnalyticsInfo();

                if (ParseResults(returnResult, info, ref tempError))
                {
                    returnDataSet = DataSetDeserializer.ParseDataSet(dataSetXml);
                }
                else
                {
                    errorMessage = tempError;
                }
            }
            catch (Exception ex)
            {
                errorMessage = QlmLicense.FormatError(ex);
            }

            return returnDataSet;
        }


        ///<Summary>
        /// Removes an existing installation from the analytics database.  Use this method to remove an installation of the software for license verification and auditing.
        ///</Summary>
        public bool DeleteInstall(string installID, out string errorMessage)
        {
            bool success = false;

            string tempError = String.Empty;
            string returnResult = String.Empty;

            QlmWebService.QlmService webService = null;

            IAnalyticsInfo info;

            errorMessage = String.Empty;

            this._license.License.WriteConfig(this._license.License.GetGuid());

            try
            {
                if (String.IsNullOrWhiteSpace(installID)) return false;

                try
                {
                    // Encrypted with the admin key, not the computer key that RemoveInstall uses,
                    // so this call needs the license's admin key to be available.
                    string encInstallationKey = QlmLicense.Encrypt(this._license.License, installID, QlmLicense.GetAdminKey(this._license.License), this.encryptionEncoding);

                    if (this._license.License.IsLocalLicensing(String.Empty))
                    {
                        returnResult = this._license.License.DeleteInstall(this._license.License.GetGuid(), encInstallationKey);
                    }
                    else
                    {
                        webService = QlmWebServiceUtils.Create(this._license, this._license.License.GetGuid(), this._license.License.GetWebServiceUrl());

                        returnResult = webService.AnalyticsDeleteInstallAsync(QlmWebServiceUtils.soapExtension, encInstallationKey).Result.response;
                    }
                }
                catch (WebException ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }
                catch (Exception ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }

                info = new AnalyticsInfo();

                // Success and errorMessage follow the same rule as RemoveInstall: ParseResults
                // decides, and tempError is copied on failure.
                if (ParseResults(returnResult, info, ref tempError))
                {
                    success = true;
                }
                else
                {
                    errorMessage = tempError;
                }
            }
            catch (Exception ex)
            {
                errorMessage = QlmLicense.FormatError(ex);
            }

            return success;
        }

        ///<summary>
        ///  Deletes all installations matching the installed date provided.  To delete records older than 30 days, call this method with (DateTime.UtcNow.AddDays(-30)).
        ///</summary>
        public bool DeleteInstalls(DateTime installedDate, out string errorMessage)
        {
            bool success = false;

            string tempError = String.Empty;
            string returnResult = String.Empty;
            errorMessage = String.Empty;

            QlmWebService.QlmService webService = null;

            IAnalyticsInfo info;

            this._license.License.WriteConfig(this._license.License.GetGuid());

            try
            {
                try
                {
                    // The date is sent as text in DATE_FORMAT under InstalledUICulture, encrypted
                    // with the admin key. Passing a time at 14:05:59 sends the same cutoff as
                    // 14:05:00.
                    string encInstallationKey = QlmLicense.Encrypt(this._license.License, installedDate.ToString(DATE_FORMAT, System.Globalization.CultureInfo.InstalledUICulture), QlmLicense.GetAdminKey(this._license.License), this.encryptionEncoding);

                    if (this._license.License.IsLocalLicensing(String.Empty))
                    {
                        // Local path; no blank check exists here because a DateTime always has a
                        // value.
                        returnResult = this._license.License.DeleteInstalls(this._license.License.GetGuid(), encInstallationKey);
                    }
                    else
                    {
                        webService = QlmWebServiceUtils.Create(this._license, this._license.License.GetGuid(), this._license.License.GetWebServiceUrl());

                        returnResult = webService.AnalyticsDeleteInstallsAsync(QlmWebServiceUtils.soapExtension, encInstallationKey).Result.response;
                    }
                }
                catch (WebException ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }
                catch (Exception ex)
                {
                    returnResult = ConstructErrorResponse(ErrorContextProvider.GetErrorContext(), ex);
                }

                info = new AnalyticsInfo();

                // A true result means the reply had no ErrorText; the number of records deleted is
                // not reported.
                if (ParseResults(returnResult, info, ref tempError))
                {
                    success = true;
                }
                else
                {
                    errorMessage = tempError;
                }
            }
            catch (Exception ex)
            {
                errorMessage = QlmLicense.FormatError(ex);
            }

            return success;
        }

        #region private methods

        /// <summary>
        /// Copies the service struct into the library's AnalyticsInfo one field at a time. Message
        /// and ErrorMessage are not set here because only ParseResults fills them, and a field
        /// added to the service type must also be added here to reach callers.
        /// </summary>
        private AnalyticsInfo MapStructToAnalyticsInfo(QlmAspService.AnalyticsInfo info)
        {
            AnalyticsInfo ai = new AnalyticsInfo();

            ai.InstallID = info.InstallID;
            ai.CreatedDate = info.CreatedDate;
            ai.LastAccessedDate = info.LastAccessedDate;
            ai.DateDeactivated = info.DateDeactivated;
            ai.DisableActions = info.DisableActions;
            ai.DisableActionsMessage = info.DisableActionsMessage;
            ai.DisableFeatures = info.DisableFeatures;
            ai.DisableFeaturesMessage = info.DisableFeaturesMessage;
            ai.CustomData1 = info.CustomData1;
            ai.CustomData2 = info.CustomData2;
            ai.CustomData3 = info.CustomData3;
            ai.SoftwareVersion = info.SoftwareVersion;
            ai.OSVersion = info.OSVersion;
            ai.ComputerName = info.ComputerName;
            ai.ComputerID = info.ComputerID;
            ai.ActivationKey = info.ActivationKey;
            ai.ComputerKey = info.ComputerKey;
            ai.Trial = info.Trial;
            ai.ProductName = info.ProductName;
            ai.MajorVersion = info.MajorVersion;
            ai.MinorVersion = info.MinorVersion;

            return ai;
        }

        #endregion

        #endregion

        #region IQlmAnalytics Members

        ///<summary>
        /// Retrieves a list of analytics information based on an activation key and computer id.
        ///
        /// Each analytics entry contains an ID that represents a unique installation of the software.  To add a new entry to the analytics database use the QlmAnalytics.AddInstallEx method.  
        /// This ID should be stored on the local machine for use with other installations for updating the record.
        ///</summary>
        public bool AnalyticsGetInfo(string activationKey, string computerID, out AnalyticsInfo ai, out string errorMessage)
        {
            bool success = false;

            // Assigned up front so the out parameter is never null, even when every later step
            // fails.
            ai = new AnalyticsInfo();

            errorMessage = String.Empty;

            this._license.License.WriteConfig(this._license.License.GetGuid());

            try
            {
                QlmAspService.AnalyticsInfo info = null;
                QlmWebService.QlmService webService = null;

                try
                {
                    // The activation key is encrypted with the admin key; computerID is sent as
                    // given.
                    string enc_activationKey = QlmLicense.Encrypt(this._license.License, activationKey, QlmLicense.GetAdminKey(this._license.License), this.encryptionEncoding);

                    if (this._license.License.IsLocalLicensing(String.Empty))
                    {
                        // Unlike the other operations, both paths return a structure directly
                        // rather than XML, so ParseResults is not used here.
                        info = this._license.License.AnalyticsGetInfo(this._license.License.GetGuid(), enc_activationKey, computerID);
                    }
                    else
                    {
                        webService = QlmWebServiceUtils.Create(this._license, this._license.License.GetGuid(), this._license.License.GetWebServiceUrl());

                        info = webService.AnalyticsGetInfoAsync(QlmWebServiceUtils.soapExtension, enc_activationKey, computerID).Result.ai;
                    }
                }
                catch (WebException ex)
                {
                    // Exceptions become errorMessage immediately, leaving info null so the mapping
                    // below is skipped.
                    errorMessage = QlmLicense.FormatError(ex);
                }
                catch (System.Exception ex)
                {
                    errorMessage = QlmLicense.FormatError(ex);
                }

                // When neither path produced info, ai remains the empty instance and success stays
                // false.
                if (info != null)
                {
                    ai = this.MapStructToAnalyticsInfo(info);

                    if (!String.IsNullOrWhiteSpace(ai.InstallID))
                    {
                        errorMessage = ai.InstallID;
                    }
                    else
                    {
                        success = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorMessage = QlmLicense.FormatError(ex);
            }

            return success;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Starts from success and turns false in three cases: blank input, an ErrorText child
        /// under the Analytics root, or an exception while loading or reading. XML with no
        /// Analytics root returns true with an empty message. For example,
        /// "&lt;Analytics&gt;&lt;ErrorText&gt;x&lt;/ErrorText&gt;&lt;/Analytics&gt;" returns false
        /// with message ending in x.
        /// </summary>
        public bool ParseResults(string results, IAnalyticsInfo analyticsInfo, ref string message)
        {
            bool success = true;
            message = String.Empty;

            try
            {
                // Returns before message is filled, so a null or blank response yields false with
                // an empty message.
                if (String.IsNullOrWhiteSpace(results)) return false;

                XmlDocument xml = new XmlDocument();
                // Without a resolver, LoadXml does not fetch external DTDs or entities named in
                // the response.
                xml.XmlResolver = null;
                xml.LoadXml(results);

                XmlNode analytics = xml.SelectSingleNode("/Analytics");

                if (analytics != null)
                {
                    // The node names are resolved from the string table; renaming them on the
                    // server breaks matching, and missing nodes are simply skipped.
                    XmlNode resultNode = analytics.SelectSingleNode(StringTable.Resolve(20930));
                    if (resultNode != null)
                    {
                        if (analyticsInfo != null)
                        {
                            // The result text becomes the install ID only when it is 50 characters
                            // or fewer; the install ID node read below overwrites it when present.
                            if (resultNode.InnerText.Length <= 50) analyticsInfo.InstallID = resultNode.InnerText;
                        }

                        message = resultNode.InnerText;
                    }

                    XmlNode messageNode = analytics.SelectSingleNode(StringTable.Resolve(20539));
                    if (messageNode != null)
                    {
                        if (analyticsInfo != null) analyticsInfo.Message = messageNode.InnerText;

                        // The message node replaces any result text already in message, so the
                        // last present node wins until ErrorText is appended.
                        message = messageNode.InnerText;
                    }

                    XmlNode installIDNode = analytics.SelectSingleNode(StringTable.Resolve(20531));
                    if (installIDNode != null)
                    {
                        if (analyticsInfo != null) analyticsInfo.InstallID = installIDNode.InnerText;
                    }

                    XmlNode disableActionsNode = analytics.SelectSingleNode(StringTable.Resolve(28467));
                    if (disableActionsNode != null && analyticsInfo != null)
                    {
                        analyticsInfo.DisableActionsMessage = disableActionsNode.InnerText;
                    }

                    XmlNode errorNode = analytics.SelectSingleNode("ErrorText");
                    if (errorNode != null)
                    {
                        // ErrorText is appended after a separator rather than replacing the
                        // message. With result "A", message "B" and error "C", message ends as
                        // "B", then the separator, then "C".
                        message = String.Concat(message, StringTable.Resolve(28448));
                        message = String.Concat(message, errorNode.InnerText);
                        success = false;

                        if (analyticsInfo != null) analyticsInfo.ErrorMessage = errorNode.InnerText;
                    }

                    XmlNode disableFeaturesNode = analytics.SelectSingleNode(StringTable.Resolve(28424));
                    if (disableFeaturesNode != null && analyticsInfo != null)
                    {
                        analyticsInfo.DisableFeaturesMessage = disableFeaturesNode.InnerText;
                    }

                    XmlNode dateNode = analytics.SelectSingleNode(StringTable.Resolve(28418));
                    if (dateNode != null)
                    {
                        try
                        {
                            string dateText = dateNode.InnerText;
                            // The date must match the table's exact format under
                            // InstalledUICulture; a mismatch is swallowed and leaves
                            // LastAccessedDate unchanged.
                            analyticsInfo.LastAccessedDate = DateTime.ParseExact(dateText, StringTable.Resolve(28543), System.Globalization.CultureInfo.InstalledUICulture);
                        }
                        catch { }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The message combines the formatted exception with the raw response text, so the
                // caller can see what failed to parse.
                message = String.Format(StringTable.Resolve(28403), QlmLicense.FormatError(ex), results);
                success = false;
            }

            return success;
        }

        #endregion


        #region protected methods

        /// <summary>
        /// True only when the last path segment equals "Analytics.asmx" exactly; the comparison is
        /// case-sensitive, so "analytics.asmx" returns false.
        /// </summary>
        protected bool IsAspNet(string webServiceUrl)
        {
            return System.IO.Path.GetFileName(webServiceUrl) == "Analytics.asmx";
        }

        #endregion

        #region public data members


        /// <summary>
        /// Writes a custom install ID string to the calling application's configration file.  The calling application must have write access to its configration file.  This string should be an analytics install ID. After using this method, call UpdateInstall to update the last accessed date or change other properties
        /// </summary>
        public bool WriteInstallID(string installID, out string errorMsg)
        {
            bool created = false;
            bool updated = false;
            errorMsg = String.Empty;
            bool success = false;

            try
            {
                // Stored under the INSTALLID name with index 0; the created and updated flags are
                // discarded, and the result of SetValue is the return value.
                success = QlmLicense.QlmU.SetValue(this._license.License, installID, QlmNames.INSTALLID, 0, ref created, ref updated, ref errorMsg);
            }
            catch (Exception ex)
            {
                // Appended so that any text SetValue already put in errorMsg is kept; success
                // stays false after an exception.
                errorMsg = String.Concat(errorMsg, String.Format(StringTable.Resolve(25811), QlmLicense.FormatError(ex)));
            }

            return success;
        }


        /// <summary>
        /// Reads a custom install ID string to the calling application's configration file.  This string must previously be set by calling the WriteInstallID method.
        /// </summary>
        public string ReadInstallID(out string errorMsg)
        {
            errorMsg = String.Empty;

            string installID = String.Empty;
            bool success = false;

            try
            {
                // Reads the same INSTALLID name that WriteInstallID stores, at index 0; installID
                // keeps its empty start value unless the lookup assigns it.
                success = QlmLicense.QlmU.GetValueExplicit(this._license.License, QlmNames.INSTALLID, StringTable.Resolve(26392), 0, ref installID);
            }
            catch (Exception ex)
            {
                // errorMsg is set only when the lookup throws; a lookup that finds nothing returns
                // an empty string with no error text.
                errorMsg += String.Format(System.Globalization.CultureInfo.InvariantCulture, "Error reading key from the license vault: {0}", QlmLicense.FormatError(ex));
            }

            return installID;
        }


        /// <summary>
        ///  Retrieves the name of the operating system running on this machine.
        /// </summary>
        /// <returns>String representing the current operating system name.  If running on mono or linux, an empty string is returned.</returns>
        public string GetOperatingSystem()
        {
            // The Unix check runs first, so the hardware query is never made on such platforms.
            if (WebUtils.IsPlatformUnix()) return String.Empty;

            // The OS name is derived from the current hardware snapshot rather than read from the
            // runtime's version string.
            QlmHardware hardware = QlmHardware.GetCurrent();
            return QlmStringEx.GetOperatingSystemName(hardware);
        }

        #endregion

        /// <summary>
        /// Builds the text that ParseResults reads in place of a server reply after an exception,
        /// from table fragments around the context message and the formatted exception. Those two
        /// are appended verbatim; if they contain markup characters, LoadXml in ParseResults can
        /// throw, which routes to its catch and a false result.
        /// </summary>
        protected string ConstructErrorResponse(string message, Exception ex)
        {
            // 128 is only the starting capacity; the builder grows as needed.
            StringBuilder error = new StringBuilder(128);
            error.Append(StringTable.Resolve(26496));
            error.Append(StringTable.Resolve(26548));
            error.Append(message);
            error.Append(QlmLicense.FormatError(ex));
            error.Append(StringTable.Resolve(26585));
            return error.ToString();
        }
    }
}
