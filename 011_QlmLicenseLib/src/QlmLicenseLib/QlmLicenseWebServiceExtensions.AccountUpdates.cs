using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Extended QLM License Web Service methods.
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Creates a user account on the QLM Management Server with the details specified.
        /// Returns 'ok' if successful, or an error message.
        /// Requires QLM Management Server v7.6.0 or later and QLM License v7.6.0 or later.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eUserAccountsXml">Encrypted user accounts XML</param>
        /// <returns>'ok' if successful, or an error message.</returns>
        public static string UploadUserAccounts(this QlmLicense instance, string webServiceUrl, string eUserAccountsXml)
        {
            // Each remote method name and parameter name is a string literal matched by the
            // server, so renaming a C# parameter is harmless but changing a literal changes the
            // request.
            return ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "UploadUserAccounts", new ValueTuple<string, object>("eUserAccountsXml", eUserAccountsXml));
        }

        /// <summary>
        /// Unlocks a user account on the QLM Management Server with the specified user account name. 
        /// Returns 'ok' if successful, or an error message.
        /// Requires QLM Management Server v7.6.0 or later and QLM License v7.6.0 or later.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="userAccount">User account name</param>
        /// <returns>'ok' if successful, or an error message.</returns>
        public static string UnlockUserAccount(this QlmLicense instance, string webServiceUrl, string userAccount)
        {
            return ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "UnlockUserAccount", new ValueTuple<string, object>("userAccount", userAccount));
        }

        /// <summary>
        /// Creates a user account on the QLM Management Server with the details specified.
        /// Returns 'ok' if successful, or an error message.
        /// Requires QLM Management Server v7.5.9 or later and QLM License v7.5.9 or later.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eUserAccount">Encrypted (username) user account.</param>
        /// <param name="ua">User account object (QLM.UserAccount in Pascal/Delphi) .NET object must be populated.</param>
        /// <returns>'ok' if successful, or an error message.</returns>
        public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            // The ua object is passed as-is for serialization, so its public shape is what the
            // server receives. It must be populated before the call.
            return ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "CreateUserAccount", 
                new ValueTuple<string, object>("eUserAccount", eUserAccount), 
                new ValueTuple<string, object>("ua", ua));
        }

        /// <summary>
        /// Updates a user account on the QLM Management Server with the details specified.
        /// Returns 'ok' if successful, or an error message.
        /// Requires QLM Management Server v7.5.9 or later and QLM License v7.5.9 or later.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eUserAccount">Encrypted (username) user account.</param>
        /// <param name="ua">User account object (QLM.UserAccount in Pascal/Delphi) .NET object must be populated.</param>
        /// <returns>'ok' if successful, or an error message.</returns>
        public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            return ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "UpdateUserAccount",
                new ValueTuple<string, object>("eUserAccount", eUserAccount),
                new ValueTuple<string, object>("ua", ua));
        }

        /// <summary>
        /// Deletes a user account on the QLM Management Server with the details specified.
        /// Returns 'ok' if successful, or an error message.
        /// Requires QLM Management Server v7.5.9 or later and QLM License v7.5.9 or later.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eUserAccount">Encrypted (username) user account.</param>
        /// <returns>'ok' if successful, or an error message.</returns>
        public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount)
        {
            return ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "DeleteUserAccount",
                new ValueTuple<string, object>("eUserAccount", eUserAccount));
        }

        /// <summary>
        /// Upload vendor information to the QLM Management Server.
        /// Pass in a ST or SM an XML document containing information about all the vendors being uploaded in QLM XSD format.
        /// All passed in vendors will be added to the QLM Management Server table in the database, unless the vendor already exists,
        /// in this case, if the updated UTC date is more recent the vendor information will be updated.
        /// Requires QLM Management Server v7.5.9 or later, and QLM License v7.5.9 or later.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eVendorsXml">Encrypted vendors XML in QLM XSD format containing all the vendors</param>
        /// <param name="updatedUtcDate">Updated UTC Date</param>
        /// <returns>String ("ok") if successful, otherwise an error message.</returns>
        public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
        {
            // updatedUtcDate travels as a DateTime value. Its wire format is whatever the JSON-RPC
            // invoker produces, so pass a UTC value, since the server compares it against the
            // stored update date.
            return ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "UploadVendors", 
                new ValueTuple<string, object>("eVendorsXml", eVendorsXml),
                new ValueTuple<string, object>("updatedUtcDate", updatedUtcDate));
        }

        /// <summary>
        /// Gets server properties from the QLM Management Server in the form of a dataset (.NET DataTable).
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eFilter">Encrypted filter expression eg. to get all properties set filter to TableName='*' and FieldName='*'
        /// to get all storage locations set filter to TableName='QlmStorageLocations' and FieldName='*' etc.</param>
        /// <param name="dataSet">Data set, populated with data upon success</param>
        /// <returns>String ("ok") if successful, otherwise an error message.</returns>
        public static string GetServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            // Only the encrypted filter is sent. Which tables and fields come back depends
            // entirely on the filter, e.g. TableName='*' and FieldName='*' for all properties.
            var returnStr = ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "GetServerProperties",
                new ValueTuple<string, object>("eFilter", eFilter));

            // The reply carries both a status and a result set. returnStr is both the source and a
            // ref target, so after this call it holds only the status part that the caller
            // receives, and dataSet receives the data part.
            DataSetExtractor.SplitErrorInfo(returnStr, ref dataSet, ref returnStr);
            return returnStr;
        }

        /// <summary>
        /// Updates activation key licence information.
        /// Pass in XML to update for single key records only, or multiple key records, specify the filter expression.
        /// Requires QLM Management Server v7.5.9 or later and Business Plus edition or above,
        /// and QLM License Server v7.5.9 or later and Business Plus edition or above.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eActivationKey">Encrypted activation key</param>
        /// <param name="xmlData">XML data string containing UPDATEKEY and values to set</param>
        /// <param name="historyTable">Returns the matching records in the history table, otherwise matching records in the licence key table</param>
        /// <param name="filter">Filter expression to apply to query, by default return all records, if not blank, override</param>
        /// <returns>String ("ok") if successful, otherwise an error message.</returns>
        public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter)
        {
            // The historyTable flag is sent as a table name rather than a boolean, so these two
            // literals must match the table names the server accepts.
            string table = historyTable ? "LicenseKeysHistory" : "LicenseKeys";

            // Scratch target for the data part of the reply. The split needs a definitely assigned
            // ref argument, and this method returns only the status, so the result set is dropped
            // here.
            string dataSet = string.Empty;

            var returnStr = ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "UpdateLicenseInfoEx",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("xmlData", xmlData),
                new ValueTuple<string, object>("table", table),
                new ValueTuple<string, object>("filter", filter),
                new ValueTuple<string, object>("updateTable", "1"));

            DataSetExtractor.SplitErrorInfo(returnStr, ref dataSet, ref returnStr);
            return returnStr;
        }

        /// <summary>
        /// Updates license information with the change license key repsonse field changes (ChangeKeyResponse.xml)
        /// and returns a success message "ok" or error message, and also a result set containing updated
        /// key booking information.
        /// Pass in XML to update for single key records only.
        /// Requires QLM Management Server v7.5.9 or later and Business Plus edition or above,
        /// and QLM License Server v7.5.9 or later and Business Plus edition or above.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eActivationKey">Encrypted activation key</param>
        /// <param name="xmlData">XML data string containing UPDATEKEY and values to set</param>
        /// <param name="historyTable">Returns the matching records in the history table, otherwise matching records in the licence key table</param>
        /// <param name="filter">Filter expression to apply to query, by default return all records, if not blank, override</param>
        /// <param name="dataSet">out dataSet as a .NET datatable.</param>
        /// <returns>String ("ok") if successful, otherwise an error message.</returns>
        public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter, out string dataSet)
        {
            // Assigned first because an out parameter must be set before the method returns, and
            // because it is passed by ref below, which needs a definite value. If the reply has no
            // data part, the caller still gets an empty string rather than null.
            dataSet = string.Empty;

            // Same table choice as UpdateLicenseInfoEx. The two methods differ only in the remote
            // method name and in handing the result set back to the caller.
            string table = historyTable ? "LicenseKeysHistory" : "LicenseKeys";

            var returnStr = ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "UpdateLicenseInfoEx2",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("xmlData", xmlData),
                new ValueTuple<string, object>("table", table),
                new ValueTuple<string, object>("filter", filter),
                new ValueTuple<string, object>("updateTable", "1"));

            // Unlike UpdateLicenseInfoEx, the data part is kept and returned through the out
            // parameter. returnStr is narrowed to the status string in the same call.
            DataSetExtractor.SplitErrorInfo(returnStr, ref dataSet, ref returnStr);
            return returnStr;
        }


        /// <summary>
        /// Updates activation log record for specified licence key, computer ID and computer key pair.
        /// Pass in XML to update for single key records only.
        /// Requires QLM Management Server v7.5.9 or later and Business Plus edition or above,
        /// and QLM License Server v7.5.9 or later and Business Plus edition or above.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eActivationKey">Encrypted activation key</param>
        /// <param name="computerID">Activated computer ID</param>
        /// <param name="computerKey">Activated computer key</param>
        /// <param name="computerName">Activated computer name</param>
        /// <param name="xmlData">Encrypted (XOR'ed) XML data string containing LICENSEKEY, COMPUTERID, COMPUTERKEY, and COMPUTERNAME</param>
        /// <returns>string ("ok") if successful, otherwise an error message.</returns>
        public static string UpdateActivationLogInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string computerKey, string computerName, string xmlData)
        {
            // Only the first two parameter names are literals. The names and values of the last
            // three come from StringTable lookups and Holder109.Concat, so what is actually sent
            // for them can only be checked against that table.
            return ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "UpdateActivationLogInfo",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("xmlData", xmlData),
                new ValueTuple<string, object>(StringTable.Lookup(408070), StringTable.Lookup(405561)),
                new ValueTuple<string, object>(StringTable.Lookup(405728), Holder109.Concat(StringTable.Lookup(406910), computerID, StringTable.Lookup(406849))),
                new ValueTuple<string, object>(StringTable.Lookup(406863), StringTable.Lookup(406868)));
        }

        /// <summary>
        /// Update the licence key on the global server, ONLY if the current license key matches the one specified in the parameter.
        /// Call this to perform a licence key move/change. 
        /// Requires QLM Management Server v7.5.9 or later and Business Plus edition or above,
        /// and QLM License Server v7.5.9 or later and Business Plus edition or above.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eCurrentKey">Encrypted current key</param>
        /// <param name="eNewKey">Encrypted new key</param>
        /// <returns>String ("ok") if successful (please also check Error Code = 0 too), 
        /// otherwise an error message.</returns>
        public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey, string eNewKey)
        {
            // The server changes the key only when eCurrentKey matches the stored key. "ok" alone
            // may not mean success, so the error code should also be checked as 0.
            return ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "UpdateLicenseKey",
                new ValueTuple<string, object>("eCurrentKey", eCurrentKey),
                new ValueTuple<string, object>("eNewKey", eNewKey));
        }

        /// <summary>
        /// Update the logging level of the QLM Service. Requires call to method to pass in parameters of the logging level to set, 
        /// an API key set in the QLM License, and match on the QLM Management Server. And a successful RegisterClientComputer() 
        /// call to register the computer, before calling so that it is authenticated. 
        /// 
        /// Just call UpdateLoggingLevel() passing the QLM Management Server URL and the logging level.
        /// Requires QLM Management Server v7.5.9 or later and Business Plus edition or above.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="loggingLevel">Logging level to set</param>
        /// <returns>String ("ok") if successful, otherwise an error message.</returns>
        public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, int loggingLevel)
        {
            // The logging level is sent as a raw int with no range check here, so out-of-range
            // values are left for the server to reject.
            return ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "UpdateLoggingLevel",
                new ValueTuple<string, object>("loggingLevel", loggingLevel));
        }


        /// <summary>
        /// Update the order status of a user order on the QLM Management Server. 
        /// Requires QLM Management Server v8.0 or later and Business Plus edition or above and QLM License v8.0 or later.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eOrderID">Encrypted order ID</param>
        /// <param name="orderStatus">Order status to set</param>
        /// <returns>String ("ok") if successful, otherwise an error message.</returns>
        public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID, int orderStatus)
        {
            // orderStatus is sent unchecked as an int. Its meaning is defined by the server.
            return ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "UpdateOrderStatus",
                new ValueTuple<string, object>("eOrderID", eOrderID),
                new ValueTuple<string, object>("orderStatus", orderStatus));
        }

        /// <summary>
        /// Upgrades a licence key with the info specified.
        /// Only upgrades keys if the activation key matches for the specified productID
        /// and activation key.
        /// Requires QLM Management Server v10.2.10 or later and Business Plus edition or above,
        /// and QLM License Server v10.2.10 or later and Business Plus edition or above.
        /// </summary>
        /// <param name="instance">QlmLicense object</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eActivationKey">Encrypted activation key to upgrade</param>
        /// <param name="productID">Reference product ID</param>
        /// <param name="majorVersion">Major version</param>
        /// <param name="minorVersion">Minor version</param>
        /// <param name="qlmVersion">QLM version</param>
        /// <param name="features">List of product feature IDs</param>
        /// <param name="dtExpiry">Expiry date</param>
        /// <param name="expiryDuration">Expiry duration</param>
        /// <param name="comment">Comment</param>
        /// <returns>String ("ok") if successful, otherwise an error message.</returns>
        public static string UpgradeLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey,
            int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features,
            DateTime dtExpiry, int expiryDuration, string comment)
        {
            return ServiceInvoker.JsonRpcMethod(instance, webServiceUrl, "UpgradeLicense",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("productID", productID),
                new ValueTuple<string, object>("majorVersion", majorVersion),
                new ValueTuple<string, object>("minorVersion", minorVersion),
                new ValueTuple<string, object>("qlmVersion", qlmVersion),
                new ValueTuple<string, object>("features", features ?? new int[0]),
                new ValueTuple<string, object>("expiryDate", dtExpiry),
                new ValueTuple<string, object>("expiryDuration", expiryDuration),
                new ValueTuple<string, object>("comment", comment));
        }
    }
}
