/*
 * Validation and lookup helpers for the license creation component. They check requested trial
 * lengths and expiry dates against a portal-wide cap and the affiliate group's limits. They check
 * activation counts against per-key, per-customer and affiliate quotas, counting the customer's
 * existing keys with a database query. They read the product, feature string and license model
 * from the form's Model. ValidateLicenseRequest chains several of these checks. Each failure is
 * logged through WriteEvent with its own event id and is reported back as an error message.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using System.Security.Claims;
using ClosedXML.Excel;
using CsvHelper;
using CsvHelper.Configuration;
using ZallaTra;
using IsUtils;
using QlmLicenseLib;
using QlmPortal;
using QlmPortalNetCore.Services;
using DevExpress.Data;
using DevExpress.Blazor;
using QlmServerUtils;
using QlmUtils;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmCreateLicenseControl : ComponentBase
    {
        /// <summary>
        /// Checks a trial length in days and an explicit expiry date. A duration of -1 skips the
        /// duration rules, and DateTime.MinValue skips the date rules. It returns false at the
        /// first rule that fails, with errorMessage set to a formatted resource string.
        /// </summary>
        protected bool ValidateTrialLimits(QlmUserGroup affiliate, int duration, DateTime expiryDate, ref string errorMessage)
        {
            var result = true;

            errorMessage = string.Empty;

            try
            {
                if (duration != -1)
                {
                    // Durations above the portal-wide default cap are rejected unless the
                    // AllowTrialDurationGreaterOneYear server property is enabled. Without an
                    // HttpContext the property is never read, so the cap stays in force. This
                    // check runs before the affiliate limits, so its message wins when both would
                    // fail.
                    if (duration > SettingsEntry.MaxTrialDurationDefaultValue)
                    {
                        var httpContext = HttpContextAccessor?.HttpContext;
                        var maxTrialDurationAllowed = false;
                        if (httpContext != null)
                        {
                            maxTrialDurationAllowed = GetPortalApp().spMgr.GetServerPropertyNow(httpContext, "AllowTrialDurationGreaterOneYear", "LW", false);
                        }

                        if (!maxTrialDurationAllowed)
                        {
                            errorMessage = string.Format(QlmASPClientResources.Res_MaxTrialDurationError, SettingsEntry.MaxTrialDurationDefaultValue);
                            WriteEvent("ValidateTrialLimits", 601, QlmApp.EventType.etError, "Error", "", errorMessage);
                            return false;
                        }
                    }

                    // The affiliate's MinTrialDuration and MaxTrialDuration use -1 to mean no
                    // bound, so each comparison runs only when its bound is set.
                    if (affiliate.MinTrialDuration != -1 && duration < affiliate.MinTrialDuration)
                    {
                        errorMessage = string.Format(QlmASPClientResources.Res_MinTrialDurationError, affiliate.MinTrialDuration);
                        WriteEvent("ValidateTrialLimits", 602, QlmApp.EventType.etError, "Error", "", errorMessage);
                        return false;
                    }

                    if (affiliate.MaxTrialDuration != -1 && duration > affiliate.MaxTrialDuration)
                    {
                        errorMessage = string.Format(QlmASPClientResources.Res_MaxTrialDurationError, affiliate.MaxTrialDuration);
                        WriteEvent("ValidateTrialLimits", 46, QlmApp.EventType.etError, "Error", "", errorMessage);
                        return false;
                    }
                }

                // Date bounds are counted from today's midnight, not from the current time. For
                // example, with MinTrialDuration 7 and today being the 10th, the earliest allowed
                // expiry is the 17th at 00:00, so an expiry on the 16th fails.
                if (expiryDate != DateTime.MinValue)
                {
                    if (affiliate.MinTrialDuration != -1)
                    {
                        var now = DateTime.Now;
                        var earlyDate = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                        var minDuration = new TimeSpan((int)affiliate.MinTrialDuration, 0, 0, 0);
                        var earlyExpiryDate = earlyDate.Add(minDuration);
                        if (expiryDate < earlyExpiryDate)
                        {
                            errorMessage = string.Format(QlmASPClientResources.Res_MinExpiryDateError, earlyExpiryDate.ToShortDateString());
                            WriteEvent("ValidateTrialLimits", 8, QlmApp.EventType.etError, "Error", "", errorMessage);
                            return false;
                        }
                    }

                    if (affiliate.MaxTrialDuration != -1)
                    {
                        var now = DateTime.Now;
                        var earlyDate = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                        var maxDuration = new TimeSpan((int)affiliate.MaxTrialDuration, 0, 0, 0);
                        // With MaxTrialDuration 30, the latest allowed expiry is midnight 30 days
                        // from today. Any later time on that same day already exceeds it.
                        var lateExpiryDate = earlyDate.Add(maxDuration);
                        if (expiryDate > lateExpiryDate)
                        {
                            errorMessage = string.Format(QlmASPClientResources.Res_MaxExpiryDateError, lateExpiryDate.ToShortDateString());
                            WriteEvent("ValidateTrialLimits", 8, QlmApp.EventType.etError, "Error", "", errorMessage);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(QlmASPClientResources.Res_ErrorValidatingAffiliate, affiliate.AffiliateName, ex.Message);
                WriteEvent("ValidateTrialLimits", 712, QlmApp.EventType.etError, "Error", "", errorMessage);
            }

            return result;
        }

        /// <summary>
        /// Prefers the feature string typed into the form model. Only when that is null or empty
        /// does it fall back to the FEATURES_VALUES entry of the secondary grid. A missing entry, a
        /// null value or an exception gives an empty string, so callers never receive null.
        /// </summary>
        private string ResolveFeatures()
        {
            string result;
            object value;

            try
            {
                if (string.IsNullOrEmpty(Model.Features))
                {

                    if (GetSecondaryGrid().TryGetValue("FEATURES_VALUES", out value) && value != null)
                    {
                        result = Convert.ToString(value);
                        if (result == null)
                        {
                            result = string.Empty;
                        }
                    }
                    else
                    {
                        result = string.Empty;
                    }
                }
                else
                {
                    result = Model.Features;
                }
            }
            catch (Exception ex)
            {
                WriteEvent("GetSelectedFeatures", 114, QlmApp.EventType.etError, UiResources.Msg_ErrorGettingFeaturesValues, "", ex.Message);
                result = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Resolves the selected product in two steps. First, the form's product text is mapped
        /// through ProductValues to a stored value. Second, that value is passed to
        /// FindProductByDescription. If either step fails, product stays null, the method returns
        /// false and the failure is logged.
        /// </summary>
        private bool TryResolveProduct(out QlmProduct product)
        {
            var result = false;
            string selectedProductID = string.Empty;


            product = null;
            try
            {
                if (!string.IsNullOrEmpty(Model.Product))
                {
                    if (ProductValues.TryGetValue(Model.Product, out selectedProductID))
                    {
                        WriteEvent("ValidateSelectedProduct", 138, QlmApp.EventType.etDebug, "Products Available:", "",
                            string.Format("Looking for Selected Product with ID:{0}", selectedProductID));
                    }
                    else
                    {
                        WriteEvent("ValidateSelectedProduct", 133, QlmApp.EventType.etError, UiResources.Msg_ProductNotFound, "", string.Format(UiResources.Msg_FailedFindingProduct, selectedProductID));
                        return false;
                    }
                }
                else
                {
                    WriteEvent("ValidateSelectedProduct", 136, QlmApp.EventType.etError, UiResources.Msg_ProductNotFound, "",
                        UiResources.Msg_FailedFindingSelectedProduct);
                    return false;
                }

            }
            catch (Exception ex)
            {
                WriteEvent("ValidateSelectedProduct", 137, QlmApp.EventType.etError, UiResources.Msg_ProductNotFound, "", ex.Message);
                return false;
            }

            // This lookup sits outside the try block, so exceptions from QlmProducts reach the
            // caller instead of being logged here.
            var products = new QlmProducts(GetPortalApp());
            product = products.FindProductByDescription(selectedProductID);

            if (product != null)
            {
                WriteEvent("ValidateSelectedProduct", 139, QlmApp.EventType.etDebug, "Products Available:", "",
                    string.Format("Selected Product: {0}", product.Name));
                result = true;
            }
            else
            {
                WriteEvent("ValidateSelectedProduct", 138, QlmApp.EventType.etError, UiResources.Msg_ProductNotFound, "",
                   string.Format(UiResources.Msg_FailedFindingProduct, selectedProductID));
            }


            return result;
        }

        /// <summary>
        /// Runs the activation checks in a fixed order: the per-key activation limit, then the
        /// per-customer key quota, then ValidateAffiliate. Each failure is logged and also shown to
        /// the user through ShowMessage. A null affiliate returns false without showing anything.
        /// </summary>
        private bool ValidateLicenseRequest(QlmUserGroup affiliate, QlmProduct iProduct, int numLicenses, int numActivations, int numOldActivations, int floatingSeats, string email, 
            string computerID, ELicenseModel selectedLicenseModel, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (affiliate != null)
            {
                // The quota checks are charged only for the growth over the previous activation
                // count. It is then scaled by the number of licenses and the number of floating
                // seats. For example, 5 new and 2 old activations give 3; with 3 licenses that
                // becomes 9; with 2 floating seats and concurrent seats allowed it becomes 18.
                var increaseActivations = numActivations - numOldActivations;

                if (numLicenses > 0 && numActivations > 0)
                {
                    increaseActivations = increaseActivations * numLicenses;
                }

                var allowConcurrentSeats = false;
                var httpContext = HttpContextAccessor?.HttpContext;
                if (httpContext != null)
                {
                    allowConcurrentSeats = GetPortalApp().spMgr.GetServerPropertyNow(httpContext, "AllowConcurrentSeats", "true", false);
                }

                // Floating seats multiply the count only when the AllowConcurrentSeats server
                // property is on. With no HttpContext the property is treated as off.
                if (floatingSeats > 0 && allowConcurrentSeats)
                {
                    increaseActivations = increaseActivations * floatingSeats;
                }

                // The per-key limit compares the raw activation count in one key, not the scaled
                // increase, against the affiliate's MaxActivationsInKey. A value of -1 means no
                // limit.
                if (affiliate.MaxActivationsInKey != -1 && numActivations > affiliate.MaxActivationsInKey)
                {
                    errorMessage = string.Format(QlmASPClientResources.Res_MaxActivationsInKeyError, affiliate.MaxActivationsInKey);
                    WriteEvent("ValidateActivationsLimits", 8, QlmApp.EventType.etError, "Error", "", errorMessage);
                    ShowMessage(errorMessage, true, true);
                    return false;
                }

                // The customer quota needs a license count above zero, an email address and a
                // resolved product. If any of these is absent, the quota check is skipped and only
                // the affiliate check remains.
                if (numLicenses > 0 && !string.IsNullOrEmpty(email))
                {
                    if (iProduct != null)
                    {
                        if (!ValidateMaxLicensesPerCustomer(email, iProduct.ID, null, increaseActivations, ref errorMessage))
                        {
                            WriteEvent("ValidateActivationsLimits", 8, QlmApp.EventType.etError, "Error", "", errorMessage);
                            ShowMessage(errorMessage, true, true);
                            return false;
                        }
                    }
                }

                if (!ValidateAffiliate(affiliate, computerID, selectedLicenseModel, increaseActivations, ref errorMessage))
                {
                    WriteEvent("ValidateActivationsLimits", 9, QlmApp.EventType.etError, "Error", "", errorMessage);
                    ShowMessage(errorMessage, true, true);
                    return false;
                }
            }
            else
            {
                WriteEvent("ValidateActivationsLimits", 9, QlmApp.EventType.etError, "Error", "", errorMessage + "Group not found by CustomerNetKey:" + GetPortalApp().connectionString);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks whether the customer identified by email can receive numKeysToCreate more keys
        /// for productID. It counts existing rows in svsqlControlKeys and compares the total with
        /// the MaxKeysPerCustomer value of the signed-in user's group.
        /// </summary>
        protected bool ValidateMaxLicensesPerCustomer(string email, int productID, string activationKey, int numKeysToCreate, ref string errorMessage)
        {
            bool result = false;
            object value;
            var sql = "";
            errorMessage = string.Empty;
            // The do/while(false) loop lets the unlimited case break straight to the return. The
            // finally block still closes the connection, which is opened before the limit is
            // known.
            do
            {
                var connectionString = GetPortalApp().connectionString;
                DbConnection connection = OpenConnection(connectionString);
                try
                {
                    QlmUserGroup netKey = null;
                    var httpContext = HttpContextAccessor?.HttpContext;
                    if (httpContext != null)
                    {
                        try
                        {
                            // The group key comes from the Name claim, falling back to the Email
                            // claim. For an unauthenticated user, null is passed to
                            // GetCachedUserGroup. A failure here is logged as a warning and leaves
                            // netKey null.
                            string customerNetKey = null;
                            ClaimsPrincipal user = httpContext.User;
                            if (user != null && user.Identity != null && user.Identity.IsAuthenticated)
                            {
                                var claim = user.FindFirst(ClaimTypes.Name);
                                customerNetKey = claim?.Value;
                                if (customerNetKey == null)
                                {
                                    claim = user.FindFirst(ClaimTypes.Email);
                                    customerNetKey = claim?.Value;
                                }
                            }

                            netKey = GetPortalApp().GetCachedUserGroup(customerNetKey, PortalSession);
                        }
                        catch (Exception ex)
                        {
                            WriteEvent("ValidateMaxLicensesPerCustomer", 641, QlmApp.EventType.etWarning, "Error", "", "EXTRACTING NET KEY FROM CLAIMS" + ex.Message);
                        }
                    }

                    // When no group is found or its MaxKeysPerCustomer is -1, the check passes
                    // without querying the database.
                    long maxKeysPerCustomer = -1;
                    if (netKey != null) maxKeysPerCustomer = netKey.MaxKeysPerCustomer;
                    if (maxKeysPerCustomer == -1)
                    {
                        result = true;
                        break;
                    }

                    // When a limit exists but the email is empty, no query runs and the result
                    // stays false with an empty errorMessage.
                    if (!string.IsNullOrEmpty(email))
                    {
                        email = email.Trim();

                        // Any sqlSyntax value other than "sqlserver", compared without regard to
                        // case, selects the generic SQL syntax for the WHERE builder.
                        var eSqlSyntax = ZallaTraFactory.SqlSyntax.SqlServer;
                        if (GetPortalApp().sqlSyntax.ToLower() != "sqlserver")
                        {
                            eSqlSyntax = ZallaTraFactory.SqlSyntax.Sql;
                        }

                        var sqlScriptBuilder = new WelteVik(eSqlSyntax);
                        sqlScriptBuilder.AddWhereEntry("RegistrationEmail", email, "=", WelteVik.SqlType.SqlNVarChar);
                        sqlScriptBuilder.AddWhereEntry("ProductID", productID.ToString(), "=", WelteVik.SqlType.SqlInt);

                        // Passing an activation key narrows the count to rows that also carry that
                        // key. ValidateLicenseRequest passes null, so it counts all of the
                        // customer's keys for the product.
                        if (!string.IsNullOrEmpty(activationKey))
                            sqlScriptBuilder.AddWhereEntry("ActivationKey", activationKey, "=", WelteVik.SqlType.SqlNVarChar, "AND");

                        var whereClause = sqlScriptBuilder.GetWhereClause();

                        sql = "Select count(*) from [svsqlControlKeys] " + whereClause;

                        var dbCommand = ZallaTraFactory.CreateCommand(connection);
                        dbCommand.CommandType = CommandType.Text;
                        dbCommand.CommandText = "originalSql:" + sql;
                        value = dbCommand.ExecuteScalar();
                        var numKeys = 0;

                        // A null or DBNull count is treated as zero. For example, with a maximum
                        // of 10, 8 existing keys and 3 to create, 11 > 10, so the check fails with
                        // Msg_MaximumLicenseKeysReached.
                        if (value != null && value != DBNull.Value) numKeys = Convert.ToInt32(value);
                        if (numKeys + numKeysToCreate > maxKeysPerCustomer)
                        {
                            errorMessage = string.Format(UiResources.Msg_MaximumLicenseKeysReached, maxKeysPerCustomer.ToString(), email);
                            result = false;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any query or connection error is logged and counted as a failed check,
                    // leaving errorMessage empty.
                    WriteEvent("ValidateMaxLicensesPerCustomer", 642, QlmApp.EventType.etError, "Error", "", ex.Message);
                    result = false;
                }
                finally
                {
                    if (connection != null) connection.Close();
                }
            } while (false);

            return result;
        }

        /// <summary>
        /// Creates a connection through ZallaTraFactory and opens it. Errors are logged, not
        /// thrown. The result can be null, or a connection whose Open call failed, so callers check
        /// for null and close it themselves.
        /// </summary>
        private DbConnection OpenConnection(string connectionString)
        {
            DbConnection connection = null;
            try
            {
                connection = ZallaTraFactory.CreateConnection(connectionString);

                if (connection != null)
                {
                    connection.Open();
                }
            }
            catch (Exception ex)
            {
                WriteEvent("GetConnection", 107, QlmApp.EventType.etError, "Error", string.Empty, ex.Message);
            }

            return connection;
        }

        /// <summary>
        /// Writes the bundle and organization into the license's extended info through the license
        /// server call, then parses the reply. It returns false when the license is null or there
        /// is nothing to write.
        /// </summary>
        private bool UpdateLicenseInfo(QlmLicense iLicense, string activationKey, string bundleID, int organizationID, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Update Extended License Info
            if (iLicense != null)
            {
                var rData = string.Empty;
                if (!string.IsNullOrEmpty(bundleID))
                {
                    // Each value becomes an attribute wrapped in single quotes inside double
                    // quotes. For example, bundle "B1" and organization 5 produce
                    // <licenseArguments  BundleID="'B1'"   OrganizationID="'5'"  />. An
                    // organization ID of -2 is left out.
                    rData = $" BundleID=\"'{bundleID}'\" ";
                }

                if (organizationID != -2)
                {
                    rData += $" OrganizationID=\"'{organizationID}'\" ";
                }
                    
                if (!string.IsNullOrEmpty(rData))
                {
                    rData = string.Format("<licenseArguments {0} />", rData);
                    // The return value comes from ParseResults on the server reply. Success or
                    // failure and errorMessage depend on that parse, not on the update call
                    // itself.
                    iLicense.UpdateLicenseInfo(string.Empty, activationKey, rData, out var resultData);
                    ILicenseInfo iLicSpecificInfo = new LicenseInfo();
                    return iLicense.ParseResults(resultData, ref iLicSpecificInfo, ref errorMessage);
                }
            }

            return false;
        }

        // Get the License Model for the Licenses, this one is selected in the GUI
        protected ELicenseModel GetSelectedLicenseModel()
        {
            try
            {
                // Enum.Parse is case-sensitive, so an unknown or differently cased name throws.
                // The exception is logged, and the method falls through to the permanent default,
                // as it also does for an empty value.
                if (!string.IsNullOrEmpty(Model.LicenseModel))
                {
                    var result = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), Model.LicenseModel);
                    return result;
                }
            }
            catch (Exception ex)
            {
                WriteEvent("GetSelectedLicenseModel", 800, QlmApp.EventType.etError, "Error", "", ex.Message);
            }

            return ELicenseModel.permanent;
        }
    }
}
