/*
 * Handles licensing server requests: creating activation keys, updating an order's status, adding
 * and deleting customers, and adding and updating organizations. The key creation methods only
 * reshape their inputs and hand off to the IssueActivationKey variants, which fill the response.
 * They do this by parsing a feature string or an argument bag and filling in defaults. Every other
 * method opens a ZenvoTor element on a fresh IsResult and decrypts its first input with
 * ValidateRequest, using the admin or the communication key. It then works on the database through
 * table adapters or manager classes and writes result or error entries into that element. In those
 * methods exceptions are caught, logged with LogEvent and turned into an error entry, and the
 * finally block closes the element and copies the text to the out parameter.
 */
using System;
using System.Globalization;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;
using CalneLio.CustomersDsTableAdapters;
using CalneLio.LicenseKeysDsTableAdapters;
using QlmServerUtils;
using QlmRestService;
using Brilanor;


namespace QlmLicenseServer
{

    public partial class QlmLicenseService
    {

        #region Methods

        /// <summary>
        /// Reads every key setting from a named argument bag, taking a default when an argument is
        /// absent, and forwards them to IssueActivationKeyEx5, which fills response. Numbers mostly
        /// default to -1 and strings to empty.
        /// </summary>
        public static void CreateActivationKeyFromArgs(QlmContext qlmContext, string eEmail, QlmArguments qlmArguments, out string response)
        {
            response = string.Empty;
            IsResult isResult = new IsResult();

        // The argument name for this date comes from the string table rather than being written
        // inline; the date stays DateTime.MinValue when the argument is absent.
        DateTime dateArgument = 
            qlmArguments.GetArgumentValue<DateTime>(StringTable.GetResourceString(65327), DateTime.MinValue);
        // -1 when the caller sends no quantity; it is passed on unchanged, either as the key count
        // or as the per-key quantity, depending on generic below.
        int quantity = qlmArguments.GetArgumentValue<int>("quantity", -1); 
        string sExpiryDate = 
            qlmArguments.GetArgumentValue<string>("eExpiryDate", string.Empty); 
        bool generic = 
            qlmArguments.GetArgumentValue<bool>("generic", true);
        string selectedOptions = 
            qlmArguments.GetArgumentValue<string>("selectedOptions", 
            string.Empty); 
         
        
            // DateTime.MinValue is what the issuer receives when no expiry date was sent.
            DateTime expiryDate = DateTime.MinValue;

            // An empty or absent expiry string leaves DateTime.MinValue. A non-empty string must
            // match the string-table format exactly under the invariant culture, or ParseExact
            // throws a FormatException, which this method does not catch.
            if (!string.IsNullOrEmpty(sExpiryDate))
            {
                expiryDate = DateTime.ParseExact(sExpiryDate,
                    StringTable.GetResourceString(65512),
                    CultureInfo.InvariantCulture);
            }


            int[] selectedOptionsArray = null; 
            // A QlmLicense instance is built here only to convert the selectedOptions string into
            // an array of feature values for the issuer.
            QlmLicense lic = new QlmLicense(false);  
            
            selectedOptionsArray = 
                lic.ConvertFeaturesToArray(selectedOptions); 

            int numKeysToCreate;
            int keyQuantity;
            // The generic flag decides how quantity is spent. With generic true and quantity 5,
            // one key is created that carries a quantity of 5. With generic false and quantity 5,
            // five keys are created, each with quantity 1.
            if (generic)
            {
                numKeysToCreate = 1;
                keyQuantity = quantity;
            }
            else
            {
                numKeysToCreate = quantity;
                keyQuantity = 1;
            }
              
            // Several values are read from the bag directly in this call rather than above. The
            // orderStatus and licenseModel enums are cast to int, so ENone and none reach the
            // issuer as their numeric values.
            IssueActivationKeyEx5(
                qlmContext,
                eEmail,
                qlmArguments.GetArgumentValue<int>("productID", -1),
                qlmArguments.GetArgumentValue<int>("majorVersion", -1),
                qlmArguments.GetArgumentValue<int>("minorVersion", -1),
                numKeysToCreate,
                keyQuantity,
                qlmArguments.GetArgumentValue<int>("numFloatingSeats", -1),
                qlmArguments.GetArgumentValue<bool>("maintenance", false),
                expiryDate,
                qlmArguments.GetArgumentValue<bool>("generic", false),
                qlmArguments.GetArgumentValue<bool>("useMultipleActivationsKey", true),
                qlmArguments.GetArgumentValue<string>("qlmVersion", string.Empty),
                selectedOptionsArray,
                qlmArguments.GetArgumentValue<string>("userData1", string.Empty),
                qlmArguments.GetArgumentValue<string>("affiliateID", string.Empty),
                dateArgument,
                qlmArguments.GetArgumentValue<int>("expiryDuration", -1),
                qlmArguments.GetArgumentValue<string>("orderID", string.Empty),
                (int)qlmArguments.GetArgumentValue<EOrderStatus>(
                "orderStatus", EOrderStatus.ENone),
                qlmArguments.GetArgumentValue<string>("userData2", string.Empty),
                (int)qlmArguments.GetArgumentValue<ELicenseModel>(
                "licenseModel", ELicenseModel.none),
                qlmArguments.GetArgumentValue<string>("bindingData", string.Empty),
                out response);
        }



        /// <summary>
        /// Converts the feature string to an array and hands off to IssueActivationKeyEx3. It
        /// passes no order ID, order status -1 and no optional features, and forwards licenseModel;
        /// the issuer writes response.
        /// </summary>
        public static void CreateActivationKeyWithExpiryDateEx4(QlmContext qlmContext,    
            string eEmail,    
            int productID,
            int majorVersion, 
            int minorVersion, 
            string features, 
            int numKeysToCreate,
            int quantity, 
            int numFloatingSeats, 
            bool useMultipleActivationsKey, 
            string qlmVersion, 
            string vendor, 
            string userData1, 
            string affiliateID, 
            DateTime expiryDate, 
            int expiryDuration, 
            bool maintenance, 
            bool generic,
            int licenseModel, 
            out string response)
        {
           
            int[] featuresArray;
            // GetSelectedFeatures parses the feature string, and whatever array it returns goes to
            // the issuer unchanged.
            featuresArray = QlmServerUtils.QlmProduct.GetSelectedFeatures(features);

            
                    IssueActivationKeyEx3(
                        qlmContext,   
                        eEmail,        
                        productID, 
                        majorVersion,
                        minorVersion, 
                        numKeysToCreate, 
                        quantity, 
                        numFloatingSeats,
                        maintenance, 
                        generic, 
                        useMultipleActivationsKey, 
                        qlmVersion, 
                        featuresArray, 
                        userData1, 
                        affiliateID, 
                        expiryDate, 
                        expiryDuration,
                        string.Empty,
                        -1, //order status as none
                        string.Empty,//optional features are none
                        licenseModel,
                        out response);
         
        }//CreateActivationKeyWithExpiryDateEx4

        /// <summary>
        /// Same conversion as the Ex4 method, but it forwards to IssueActivationKeyEx, which takes
        /// no license model or optional features. The order ID is empty and the order status is -1.
        /// </summary>
        public static void CreateActivationKeyWithExpiryDateEx3(QlmContext qlmContext, string eEmail, 
                int productID, int majorVersion, int minorVersion, string features, 
                int numKeysToCreate, int quantity, int numFloatingSeats, 
                bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID,
                DateTime expiryDate, int expiryDuration, 
                bool maintenance, bool generic,
                out string response)
        {
            int[] featuresArray;
            featuresArray = QlmServerUtils.QlmProduct.GetSelectedFeatures(features);
            
            // Every caller-supplied count and flag is passed through as given; nothing is
            // defaulted or checked here.
            IssueActivationKeyEx(
                qlmContext,           
                eEmail,        
                productID, 
                majorVersion,
                minorVersion, 
                numKeysToCreate, 
                quantity, 
                numFloatingSeats,
                maintenance, 
                generic, 
                useMultipleActivationsKey, 
                qlmVersion, 
                featuresArray, 
                userData1, 
                affiliateID,
                expiryDate, 
                expiryDuration, 
                string.Empty, 
                -1,
                out response);

 

    }//CreateActivationKeyWithExpiryDateEx3

        /// <summary>
        /// Only converts the feature string to an array and delegates to
        /// CreateActivationKeyWithExpiryDate, so calls through here also log the deprecation event.
        /// </summary>
        public static void CreateActivationKeyWithExpiryDateEx2(QlmContext qlmContext, string eEmail, 
                int productID, int majorVersion, int minorVersion, string features, 
                int quantity, bool useMultipleActivationsKey, string qlmVersion,
                string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, 
                out string response)
        {
            int[] featuresArray;
            featuresArray = QlmServerUtils.QlmProduct.GetSelectedFeatures(features);
            CreateActivationKeyWithExpiryDate(qlmContext, eEmail, productID, majorVersion, minorVersion, 
                featuresArray, quantity, useMultipleActivationsKey, qlmVersion,
                vendor, userData1, affiliateID, expiryDate, expiryDuration, out response);
        }

        /// <summary>
        /// Logs a deprecation event on every call, then issues a single key with no floating seats,
        /// no maintenance and generic off. All remaining arguments are forwarded to
        /// IssueActivationKeyEx.
        /// </summary>
        public static void CreateActivationKeyWithExpiryDate(QlmContext qlmContext, string eEmail, 
                int productID, int majorVersion, int minorVersion, int[] features, 
                int quantity, bool useMultipleActivationsKey, string qlmVersion,
                string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, 
                out string response)
        {

            // Event ID 1675 is an informational entry only; the key is still issued after it is
            // logged.
            LogEvent(qlmContext, "QlmLicenseService", 1675, QlmEventType.Information,
              "CreateActivationKey is deprecated", string.Empty, "It is recommended that you use CreateActivationKeyEx3 instead of CreateActivationKeyWithExpiryDate or CreateActivationKeyWithExpiryDateEx methods.");
        
            IssueActivationKeyEx(qlmContext,    
                eEmail,
                productID,
                majorVersion,
                minorVersion,
                1,
                quantity,
                0, //no floating seats
                false, //no maintenance
                false, //no generic
                useMultipleActivationsKey, 
                qlmVersion,
                features,
                userData1,
                affiliateID,
                expiryDate,
                expiryDuration,
                string.Empty,//order ID
                -1,//order status as none
                out response);

    }//CreateActivationKeyWithExpiryDate

        //*********************************

        public static void UpdateOrderStatus(QlmContext qlmContext, string eOrderID, int orderStatus, out string response)
        {
            // The response is built as XML inside a ZenvoTor element. The finally block
            // always closes that element and copies the result out, so each early return still
            // produces a complete document.
            string sOrderID, sResultDetails;
            EServerErrorCode eResultError;
            int rowsAffected;
            IsResult isResult = new IsResult();
            response = string.Empty;

            try
            {
                isResult.WriteStartElement("ZenvoTor");

                sOrderID = string.Empty;
                sResultDetails = string.Empty;



                // The order ID arrives encrypted with the admin key. ValidateRequest decrypts it
                // into sOrderID, and on failure it supplies the message and error code written
                // just below.
                if (QlmLicenseServiceRest.ValidateRequest(qlmContext,
                        eOrderID, //encrypted
                        QlmLicenseServiceRest.GetAdminEncryptionKey(), //encryption key assigned by seller for admin purposes

                        "UpdateOrderStatus", //method name
                        ref sOrderID, //decrypted input param 
                        ref sResultDetails,
                        out eResultError) == false)
                {
                    isResult.WriteError(sResultDetails, (int)eResultError);
                    return;
                }


                LicenseKeysTableAdapter LicenseKeysTa = new LicenseKeysTableAdapter();
                // The adapter's connection string is replaced with the context's, so the update
                // runs against the database that the context names.
                LicenseKeysTa.Connection.ConnectionString = qlmContext.ConnectionString;

                // Sets the status on rows matching the decrypted order ID; the return value is the
                // number of rows changed.
                rowsAffected = LicenseKeysTa.UpdateOrderStatus(orderStatus, sOrderID);

                // Zero rows, as when no key carries that order ID, is reported as an error with
                // code ErProductNotFound, and the row count is formatted into the message.
                if (rowsAffected < 1)
                {
                    isResult.WriteError(string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorUpdatingOrderStatus"), rowsAffected), (int)EServerErrorCode.ErProductNotFound);
                    return;
                }

                // Reached only when at least one row changed.
                isResult.WriteResult(QlmLicenseServiceRest.GetResource("Res_OrderStatusUpdated"));
                return;
            }
            catch (Exception ex)
            {
                // The exception message goes to the event log under ID 195, and the response gets
                // a generic error with ErUnknownError.
                QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 195, QlmEventType.Error, "UpdateOrderStatus", string.Empty, ex.Message);
                isResult.WriteError(ex, string.Format(QlmLicenseServiceRest.GetResource("Res_QlmLsGenericError")), (int)EServerErrorCode.ErUnknownError);
                return;
            }
            finally
            {
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }//UpdateOrderStatus


        //************************** USERS


        /// <summary>
        /// Creates a new user from the supplied customer information
        /// </summary>
        public static void AddUserEx2(QlmContext qlmContext, IQlmCustomerInfo ci, bool updateIfExists, bool createUserAccount, out string response)
        {
            string sUser = string.Empty;
            IsResult isResult = new IsResult();

            try
            {
                isResult.WriteStartElement("ZenvoTor");
                string sResultDetails = string.Empty;


                //request validation -----------
                string sCustomerEmail = "";
                EServerErrorCode wsErrorCode;



                // The email inside ci is decrypted with the communication key, unlike the admin
                // key used by the order, delete and organization methods.
                if (QlmLicenseServiceRest.ValidateRequest(qlmContext,
                        ci.Email,
                        QlmLicenseServiceRest.GetCommunicationEncryptionKey(),
                        "AddUserEx2", //method name
                        ref sCustomerEmail, //decrypted input param 
                        ref sResultDetails,
                        out wsErrorCode) == false)
                {
                    isResult.WriteError(sResultDetails, (int)wsErrorCode);
                    return;
                }

                // The caller's customer info object is changed in place, so its Email now holds
                // the decrypted address, and that is what AddNewUser receives.
                ci.Email = sCustomerEmail;

                bool sendResult = false;

                // AddNewUser gets the shared isResult so it can add its own entries. It returns
                // the customer ID, or -1 on failure with the reason in sResultDetails;
                // updateIfExists and createUserAccount pass straight through.
                long customerID = QlmLicenseServiceRest.AddNewUser(
                    qlmContext,
                    ci,
                    string.Empty, //sDeviceID
                    updateIfExists,
                    createUserAccount,
                    isResult,
                    out sendResult,
                    out sResultDetails);

                // -1 is the only failure value checked; any other ID, including 0, counts as
                // success.
                if (customerID != -1)
                {
                    // Success is reported as a userID result entry holding the numeric ID as text.
                    isResult.WriteResultEx("userID", customerID.ToString());
                }
                else
                {
                    // The error text is whatever AddNewUser put in sResultDetails, with code
                    // ErAddingUser.
                    isResult.WriteError(sResultDetails,
                        (int)EServerErrorCode.ErAddingUser);
                    return;
                }
            }
            catch (Exception ex)
            {
                string resErr = string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorAddingCustomer"), sUser);

                // Logged under event ID 200 with the resource message followed by the exception
                // text, then written to the response as ErUnknownError.
                QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 200, QlmEventType.Error, "AddUserEx2", string.Empty, resErr + ex.Message);
                isResult.WriteError(ex, resErr, (int)EServerErrorCode.ErUnknownError);
                return;
            }
            finally
            {
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }//AddUserEx2

        /// <summary>
        /// Takes each field as a separate parameter, decrypts the email with the communication key,
        /// and never creates a user account.
        /// </summary>
        public static void AddUserEx(QlmContext qlmContext, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany,
                                string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry,
                                string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, bool updateIfExists, int organizationID, out string response)
        {
            string sUser = string.Empty;
            IsResult isResult = new IsResult();

            try
            {
                isResult.WriteStartElement("ZenvoTor");



                //request validation -----------
                string sEEmail = string.Empty;
                string sResultDetails = string.Empty;
                EServerErrorCode wsErrorCode;



                // The email parameter is decrypted with the communication key, and on success
                // eCustomerEmail is reused to hold the plain address.
                if (QlmLicenseServiceRest.ValidateRequest(qlmContext,
                        eCustomerEmail,
                        QlmLicenseServiceRest.GetCommunicationEncryptionKey(),
                        "AddUserEx", //method name
                        ref sEEmail, //decrypted input param 
                        ref sResultDetails,
                        out wsErrorCode) == false)
                {
                    isResult.WriteError(sResultDetails, (int)wsErrorCode);
                    return;
                }

                eCustomerEmail = sEEmail;

                bool sendReuslt = false;

                // Arguments go by position in the constructor's order, which differs from this
                // method's parameter order: here state and country come before IP, zip and city.
                // Any change must match the constructor's positions. The empty string after
                // affiliateID and the four secondary contact fields are left blank.
                IQlmCustomerInfo ci = new QlmCustomerInfo(
                    customerName,
                    eCustomerEmail,
                    customerPhone,
                    customerFax,
                    customerMobile,
                    customerCompany,
                    customerAddress1,
                    customerAddress2,
                    customerState,
                    customerCountry,
                    customerIP,
                    customerZip,
                    customerCity,
                    customerNotes,
                    affiliateID,
                    string.Empty,
                    includeInMailList,
                    privacyConsent,
                    organizationID,
                    string.Empty, //customerEmail2
                    string.Empty, //customerCountryCode2
                    string.Empty, //customerPhone2
                    string.Empty //customerFax2
                    );

                // Passing false means this path never asks AddNewUser to create a user account;
                // otherwise it follows the same flow as AddUserEx2.
                long customerID = QlmLicenseServiceRest.AddNewUser(
                    qlmContext,
                    ci,
                    string.Empty, //sDeviceID
                    updateIfExists,
                    false, //no user account
                    isResult,
                    out sendReuslt,
                    out sResultDetails);

                if (customerID != -1)
                {
                    isResult.WriteResultEx("userID", customerID.ToString());
                }
                else
                {
                    isResult.WriteError(sResultDetails,
                        (int)EServerErrorCode.ErAddingUser);
                    return;
                }
            }
            catch (Exception ex)
            {
                string resErr = string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorAddingCustomer"), sUser);

                LogEvent(qlmContext, "QlmLicenseService", 200, QlmEventType.Error, "AddUserEx", string.Empty, resErr + ex.Message);
                isResult.WriteError(ex, resErr, (int)EServerErrorCode.ErUnknownError);
                return;
            }
            finally
            {
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }//AddUserEx

        /// <summary>
        /// Forwards to AddUserEx with an empty affiliate ID, privacy consent false, updateIfExists
        /// true and organization ID -1, so updateIfExists is always on for this entry point.
        /// </summary>
        public static void AddUser(QlmContext qlmContext, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany,
                                string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry,
                                string customerIP, string customerNotes, bool includeInMailList,  out string response)
        {
            AddUserEx(qlmContext, 
                customerName, 
                eCustomerEmail, 
                customerPhone, 
                customerFax, 
                customerMobile, 
                customerCompany,
                customerAddress1, 
                customerAddress2, 
                customerCity, 
                customerState, 
                customerZip, 
                customerCountry,
                customerIP, 
                customerNotes, 
                includeInMailList, 
                string.Empty, 
                false, 
                true, 
                -1, 
                out response);
        }//AddUser


        /// <summary>
        /// Deletes a customer by admin-encrypted email. When the customer row was found first, it
        /// also moves their license keys to the ID from GetNoneCustomerID, refreshes the customers
        /// timestamp, may send a webhook and may delete the user account. Each follow-up step
        /// writes its own result or error entry, so one response can hold a delete success together
        /// with errors from later steps.
        /// </summary>
        public static void DeleteUser(QlmContext qlmContext, QlmIdentityUserManager qlmIdentityUserManager, string eCustomerEmail, bool deleteUserAccount, out string result)
        {
            int rowsAffected, customerID;
            IsResult isResult = new IsResult();
            string sCustomerEmail = string.Empty;
            string sResultDetails;

            try
            {
                isResult.WriteStartElement("ZenvoTor");
                sResultDetails = string.Empty;

                // The email is decrypted with the admin key; on failure nothing is deleted.
                if (QlmLicenseServiceRest.ValidateRequest(qlmContext,
                        eCustomerEmail,
                        QlmLicenseServiceRest.GetAdminEncryptionKey(), //encryption key assigned by seller for admin purposes
                        "DeleteUser", //method name
                        ref sCustomerEmail, //decrypted input param 
                        ref sResultDetails,
                        out EServerErrorCode eResultError) == false)
                {
                    isResult.WriteError(sResultDetails, (int)eResultError);
                    return;
                }

                // Starts null and is filled through ref by FindUserByEmail; this row is what the
                // webhook below sends.
                CustomersDs.CustomersRow customerRow = null;
                // The customer row is looked up before the delete, because the webhook below needs
                // it and it cannot be read afterwards. -2 means the customer was not found.
                customerID = QlmLicenseServiceRest.FindUserByEmail(sCustomerEmail, ref customerRow, isResult);

                CustomersTableAdapter customersTa = new CustomersTableAdapter();
                customersTa.Connection.ConnectionString = qlmContext.ConnectionString;

                // Deletes by email, not by ID; rowsAffected counts the customer rows removed.
                rowsAffected = customersTa.DeleteCustomer(sCustomerEmail);


                // When nothing was deleted, control goes to the else branch, which reports not
                // found with ErProductNotFound.
                if (rowsAffected > 0)
                {
                    // The success entry is written before any follow-up step, so it stays in the
                    // response even if later steps add errors.
                    isResult.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("Res_UserWithEmailDeleted"), sCustomerEmail));

                    // When the lookup gave -2 the customer rows are still deleted, but key
                    // reassignment, the timestamp refresh, the webhook and account deletion are
                    // all skipped.
                    if (customerID != -2)
                    {
                        // Stays -1 if GetNoneCustomerID returns no rows or throws, and that -1 is
                        // then passed to UpdateCustomer.
                        int newCustomerID = -1;
                        try
                        {

                            // Only the first row of the returned table is read.
                            CustomersDs.CustomersDataTable ct = customersTa.GetNoneCustomerID();
                            if (ct != null && ct.Rows.Count > 0)
                            {
                                CustomersDs.CustomersRow Row = (CustomersDs.CustomersRow)ct.Rows[0];

                                newCustomerID = Row.CustomerID;
                            }
                        }
                        catch (Exception udEx)
                        {
                            isResult.WriteError(udEx.Message, (int)EServerErrorCode.ErUnknownError);
                            QlmLicenseService.LogEvent(qlmContext, "Res_OperationLog", 2825, QlmEventType.Error, "DeleteUser", string.Empty, udEx.Message);
                        }

                        // Runs even if the lookup above failed. Each try block logs and reports
                        // its own error under event IDs 2825 and 2830, so one failure does not
                        // stop the later steps.
                        try
                        {
                            LicenseKeysTableAdapter licenseKeysAdapter = new LicenseKeysTableAdapter();
                            licenseKeysAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                            // Called with the replacement ID first and the deleted customer's ID
                            // second.
                            licenseKeysAdapter.UpdateCustomer(newCustomerID, customerID);
                        }
                        catch (Exception udEx)
                        {
                            isResult.WriteError(udEx.Message, (int)EServerErrorCode.ErUnknownError);
                            QlmLicenseService.LogEvent(qlmContext, "Res_OperationLog", 2830, QlmEventType.Error, "DeleteUser", string.Empty, udEx.Message);
                        }

                        // Runs after the reassignment step whether or not that step succeeded.
                        QlmLicenseServiceRest.RefreshCustomersLastUpdate(qlmContext);

                        // Event emails default to on. The webhook goes to the URL(s) of the
                        // customer_deleted property, as the other customer events read theirs.
                        if (QlmLicenseServiceRest.GetServerProperty(qlmContext, "SendEventEmails", true))
                        {
                            // An empty property means no webhook is sent, even when event emails
                            // are on.
                            string copyEmails = QlmLicenseServiceRest.GetServerProperty(qlmContext, "customer_deleted", "");
                            if (string.IsNullOrEmpty(copyEmails) == false)
                            {
                                QlmLicenseServiceRest.SendCustomerRowWebhook(qlmContext, copyEmails, ECustomerEvent.customer_deleted, customerRow);
                            }
                        }

                        // The account is deleted only when requested and only when the customer
                        // row was found.
                        if (deleteUserAccount == true)
                        {
                            // The mode comes from the UserAccountsMode server property, defaulting
                            // to 3 when unset.
                            QlmUserAccountsMgr userAccountsMgr = new QlmUserAccountsMgr(
                                                                            qlmContext,
                                                                                -1,
                                                            QlmLicenseServiceRest.GetServerProperty(qlmContext, "UserAccountsMode", 3),
                                                                                qlmIdentityUserManager
                                                                                );
                            string resErr = string.Empty;

                            // DeleteUserAccount reports failure by returning false and filling
                            // resErr, which goes into the error message with
                            // ErSynchronizingCustomer.
                            if (userAccountsMgr.DeleteUserAccount(sCustomerEmail, ref resErr) == true)
                            {
                                isResult.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("Res_UserAccountWithEmail"), sCustomerEmail));
                            }
                            else
                            {
                                isResult.WriteError(string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorDeletingCustomerSync"), sCustomerEmail, resErr), (int)EServerErrorCode.ErSynchronizingCustomer);
                            }
                        }
                    }
                }
                else
                {
                    string resErr = string.Format(QlmLicenseServiceRest.GetResource("Res_Error_UserNotFound"), sCustomerEmail);
                    isResult.WriteError(resErr, (int)EServerErrorCode.ErProductNotFound);
                }


            }
            catch (Exception ex)
            {
                // Any exception produces the not-found message, logged with the exception text
                // under the ErDeletingUser code and written to the response as ErUnknownError.
                string resErr = string.Format(QlmLicenseServiceRest.GetResource("Res_Error_UserNotFound"), sCustomerEmail);
                LogEvent(qlmContext, "Res_OperationLog", (int)EServerErrorCode.ErDeletingUser, QlmEventType.Error, "DeleteUser", string.Empty, resErr + ex.Message);
                isResult.WriteError(ex, resErr, (int)EServerErrorCode.ErUnknownError);
            }
            finally
            {
                isResult.WriteFullEndElement();
                result = isResult.GetResult();

            }
        }//DeleteUser

        //************************** Organization

        #region Organization management

        public static void AddOrganization(QlmContext qlmContext, IQlmOrganizationInfo org, out string response)
        {
            // Decrypts the organization name with the admin key, writes it back into org and adds
            // the organization through QlmOrganizationMgr.
            IsResult isResult = new IsResult();
            string organization = string.Empty;
            try
            {
                isResult.WriteStartElement("ZenvoTor");
                string sResultDetails = string.Empty;

                if (QlmLicenseServiceRest.ValidateRequest(qlmContext,
                        org.OrganizationName,
                        QlmLicenseServiceRest.GetAdminEncryptionKey(), //encryption key assigned by seller for admin purposes
                        "AddOrganization", //method name
                        ref organization, //decrypted input param
                        ref sResultDetails,
                        out EServerErrorCode eResultError) == false)
                {
                    isResult.WriteError(sResultDetails, (int)eResultError);
                    return;
                }

                // org is changed in place, so the stored record and every message below use the
                // plain name.
                org.OrganizationName = organization;

                QlmOrganizationMgr organizationMgr = new QlmOrganizationMgr(qlmContext);
                // -1 means the add failed; any other value is taken as the new organization's ID.
                int organizationID = organizationMgr.DbAddOrganization(org);

                if (organizationID != -1)
                {
                    sResultDetails = string.Format(QlmLicenseServiceRest.GetResource("Res_OrganizationAdded"), org.OrganizationName);
                    isResult.WriteResult(sResultDetails);

                    // On success the response carries two entries: the readable message and the
                    // OrganizationID value.
                    isResult.WriteResultEx("OrganizationID", organizationID.ToString());
                }
                else
                {
                    sResultDetails = string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorAddingOrganization"), org.OrganizationName);
                    isResult.WriteError(sResultDetails, (int)EServerErrorCode.ErAddingOrganization);
                }

            }
            catch (Exception ex)
            {
                // organization holds the decrypted name, or is empty if the exception came before
                // decryption succeeded.
                string resErr = string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorAddingOrganization"), organization);
                LogEvent(qlmContext, "QlmLicenseService", (int)EServerErrorCode.QlmLsAddOrganization, QlmEventType.Error, "AddOrganization", string.Empty, resErr + ex.Message);
                isResult.WriteError(ex, resErr, (int)EServerErrorCode.ErUnknownError);
            }
            finally
            {
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }//AddOrganization

        /// <summary>
        /// Decrypts the name with the admin key, finds the existing organization by ID and then by
        /// name, and updates it.
        /// </summary>
        public static void UpdateOrganization(QlmContext qlmContext, IQlmOrganizationInfo org, out string response)
        {
            IsResult isResult = new IsResult();
            string organization = string.Empty;
            try
            {
                isResult.WriteStartElement("ZenvoTor");
                string sResultDetails = string.Empty;

                if (QlmLicenseServiceRest.ValidateRequest(qlmContext,
                        org.OrganizationName,
                        QlmLicenseServiceRest.GetAdminEncryptionKey(), //encryption key assigned by seller for admin purposes
                        "UpdateOrganization", //method name
                        ref organization, //decrypted input param
                        ref sResultDetails,
                        out EServerErrorCode eResultError) == false)
                {
                    isResult.WriteError(sResultDetails, (int)eResultError);
                    return;
                }

                org.OrganizationName = organization;

                QlmOrganizationMgr organizationMgr = new QlmOrganizationMgr(qlmContext);
                // Loads the organizations from the database so the FindOrganization calls below
                // have something to search.
                organizationMgr.LoadFromDb();

                // The ID is tried first; the name lookup runs only when no organization matched
                // that ID, for example when the caller sends an ID that no organization has.
                QlmOrganization Org = organizationMgr.FindOrganization(org.OrganizationID);
                if (Org == null)
                {
                    Org = organizationMgr.FindOrganization(org.OrganizationName);
                }

                // Copying the found ID into org makes DbUpdateOrganization target the matched
                // record, even when that record was found by name.
                if (Org != null)
                    org.OrganizationID = Org.OrganizationID;
                // The update's count is read, as AddOrganization reads its new ID: a store that fails answers the error.
                if (Org != null && organizationMgr.DbUpdateOrganization(org) > 0)
                {
                    // The success message uses the name loaded from the database, while the error
                    // message below uses the caller's decrypted name.
                    sResultDetails = string.Format(QlmLicenseServiceRest.GetResource("Res_OrganizationUpdated"), Org.OrganizationName);
                    isResult.WriteResult(sResultDetails);
                }
                else
                {
                    // org.OrganizationName here is the decrypted name the caller sent, since the
                    // lookup may have found nothing.
                    sResultDetails = string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorUpdatingOrganization"), org.OrganizationName);
                    // A missing organization or a failed update reports ErAddingOrganization, the same
                    // code used when adding fails.
                    isResult.WriteError(sResultDetails, (int)EServerErrorCode.ErAddingOrganization);
                }
            }
            catch (Exception ex)
            {
                // Logged under the QlmLsUpdateOrganization code with the exception text appended,
                // then written to the response as ErUnknownError.
                string resErr = string.Format(QlmLicenseServiceRest.GetResource("Res_ErrorUpdatingOrganization"), organization);
                LogEvent(qlmContext, "QlmLicenseService", (int)EServerErrorCode.QlmLsUpdateOrganization, QlmEventType.Error, "UpdateOrganization", string.Empty, resErr + ex.Message);
                isResult.WriteError(ex, resErr, (int)EServerErrorCode.ErUnknownError);
            }
            finally
            {
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }//UpdateOrganization

        #endregion Organization management

        #endregion Methods

    }//QlmLicenseService.class
}
