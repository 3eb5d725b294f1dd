/*
 * Defines a server exception that also writes its error into a result object, a daily force-login
 * limit checker, and a license model type with a manager that lists models and answers rule
 * questions about them. QlmForceLoginMgr opens a new SQL Server connection for each call and
 * disposes it at the end. On failure it returns a denying or zero result instead of throwing.
 * QlmLicenseModelMgr starts with an empty list, so FindStatus returns null until
 * InitializeStatuses fills the list or LicenseModelList is replaced. The remaining manager methods
 * work only from their arguments and the shared ELicenseModel enum.
 */
using System;
using Brilanor;
using OneLicenseServer;
using QlmLicenseLib;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data;
using Microsoft.Win32;
using System.Linq;
using System.Net.Mail;
using QlmAuthentication;
using QlmTwilio;

namespace QlmServerUtils
{
    /// <summary>
    /// Records a server error code and, when given a result object, writes the error text and the
    /// numeric code into it when the exception is built.
    /// </summary>
    public class QlmException : Exception
    {
        private EServerErrorCode errorCode = EServerErrorCode.UnknownError;

        /// <summary>
        /// No message is passed to the base class, so the text written to isResult is the default
        /// Exception message.
        /// </summary>
        public QlmException(EServerErrorCode code, IsResult isResult)
        {
            errorCode = code;
            if (isResult != null)
            {
                isResult.WriteError(Message, (int)code);
            }
        }

        public QlmException(EServerErrorCode code, IsResult isResult, string message)
            : base(message)
        {
            errorCode = code;
            // An empty or null message writes nothing, although the code is still stored.
            if (isResult != null && !String.IsNullOrEmpty(message))
            {
                isResult.WriteError(message, (int)code);
            }
        }

        public QlmException(EServerErrorCode code, IsResult isResult, string message, Exception inner)
            : base(message, inner)
        {
            errorCode = code;
            if (isResult != null)
            {
                // The outer and inner messages are joined directly, with no separator between
                // them.
                isResult.WriteError(message + inner.Message, (int)code);
            }
        }

        public EServerErrorCode ErrorCode
        {
            get { return errorCode; }
        }
    }

public class QlmForceLoginMgr
    {
        private readonly string _connectionString;
        private readonly QlmServerPropertyMgr _properties;

        /// <summary>
        /// Result of a force login limit check
        /// </summary>
        public class ForceLoginResult
        {
            public bool CanForceLogin { get; set; }
            public string ErrorMessage { get; set; }
            public int CurrentAttempts { get; set; }
            public int MaxAttemptsPerDay { get; set; }
        }

        public QlmForceLoginMgr(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Check if a user can perform another force login (within daily limit)
        /// </summary>
        public ForceLoginResult CheckForceLoginLimit(string userName, int maxForceLoginsPerDay, string ipAddress = null, string deviceId = null)
        {
            // Any exception here, such as a connection failure, a missing column or a failed
            // conversion, is caught below and turned into a denial.
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand("qlmps_CheckForceLoginLimit", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@userName", userName);
                    cmd.Parameters.AddWithValue("@maxForceLoginsPerDay", maxForceLoginsPerDay);
                    // Null arguments are sent as DBNull.Value, so the procedure receives SQL NULL
                    // for an unknown IP or device.
                    cmd.Parameters.AddWithValue("@ipAddress", (object)ipAddress ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@deviceId", (object)deviceId ?? DBNull.Value);

                    conn.Open();

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first row is read, and its four columns must be present under
                        // these exact names.
                        if (reader.Read())
                        {
                            return new ForceLoginResult
                            {
                                CanForceLogin = Convert.ToBoolean(reader["CanForceLogin"]),
                                ErrorMessage = reader["ErrorMessage"].ToString(),
                                CurrentAttempts = Convert.ToInt32(reader["CurrentAttempts"]),
                                MaxAttemptsPerDay = Convert.ToInt32(reader["MaxAttemptsPerDay"])
                            };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If there's an error checking, deny the operation and report the error
                return new ForceLoginResult
                {
                    CanForceLogin = false,
                    ErrorMessage = "Error checking force login limit: " + ex.Message,
                    CurrentAttempts = 0,
                    MaxAttemptsPerDay = maxForceLoginsPerDay
                };
            }

            // Reached when the procedure returns no rows; the caller is denied, just as it is on
            // an error.
            return new ForceLoginResult
            {
                CanForceLogin = false,
                ErrorMessage = "Unable to determine force login status",
                CurrentAttempts = 0,
                MaxAttemptsPerDay = maxForceLoginsPerDay
            };
        }

        /// <summary>
        /// Clean up old attempt records
        /// </summary>
        public int CleanupOldAttempts(int daysToKeep = 7)
        {
            // ExecuteScalar returns the first column of the first row. A DBNull there makes
            // Convert.ToInt32 throw, which the catch turns into 0.
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand("qlmps_CleanupOldForceLoginAttempts", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@daysToKeep", daysToKeep);

                    conn.Open();

                    object result = cmd.ExecuteScalar();
                    return result != null ? Convert.ToInt32(result) : 0;
                }
            }
            catch
            {
                // Silently fail for cleanup - not critical
                return 0;
            }
        }

        /// <summary>
        /// Get today's attempt count for a user
        /// </summary>
        public int GetTodaysAttempts(string userName)
        {
            // The comparison uses today's date in UTC, so the day boundary follows UTC and not the
            // server's local time. Zero is returned when the user has no row for that date and
            // also on any exception, so callers cannot tell the two apart.
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand("SELECT attempt_count FROM qlm_force_login_attempts WHERE user_name = @userName AND attempt_date = CAST(GETUTCDATE() AS DATE)", conn))
                {
                    cmd.Parameters.AddWithValue("@userName", userName);
                    conn.Open();

                    object result = cmd.ExecuteScalar();
                    return result != null ? Convert.ToInt32(result) : 0;
                }
            }
            catch
            {
                return 0;
            }
        }
    }

/// <summary>
/// Pairs an integer model id, held in statusId, with a display caption, held in email.
/// </summary>
public class QlmLicenseModel : IComparable<QlmLicenseModel>
    {
        //
        //  Members
        //
        private string email;
        private int statusId;

        //
        //  Constructor
        //
        public QlmLicenseModel(int id, string caption)
        {
            statusId = id;
            email = caption;
        }

        //
        //  ToString Methods
        //
        public override string ToString()
        {
            return Caption;
        }

        //
        //  IComparable methods
        //
        public int CompareTo(QlmLicenseModel other)
        {
            if (other == null)
            {
                return 1;
            }
            return statusId.CompareTo(other.statusId);
        }
        /// <summary>
        /// Unlike the typed overload, this orders by caption text with a culture-sensitive
        /// comparison, so the two overloads can rank the same pair differently.
        /// </summary>
        public int CompareTo(object obj)
        {
            // This instance is on the left, following the usual x.CompareTo(y) convention.
            // A null obj converts to an empty string.
            return String.Compare(ToString(), Convert.ToString(obj));
        }
        //
        //  Properties
        //
        public string Caption { get => email; set => email = value; }
        public int Id { get => statusId; set => statusId = value; }

        /// <summary>
        /// check whether license model requires expiry criteria
        /// </summary>
        /// <returns></returns>
        public bool LicenseModelRequiresExpiryCriteria()
        {
            // Only these four ids skip expiry criteria. Every other id, including the -1 blank
            // entry, returns true. This set differs from the manager's method: for example,
            // subscription_user returns true here but false there.
            switch (statusId)
            {
                case (int)ELicenseModel.subscription:
                case (int)ELicenseModel.permanent:
                case (int)ELicenseModel.permanent_floating:
                case (int)ELicenseModel.permanent_cloud:
                    {
                        return false;
                    }
                default:
                    {
                        break;
                    }
            }
            return true;
        }
    }

    /// <summary>
    /// Holds the selectable license models and a current selection. The other methods do not read
    /// CurrentLicenseModel.
    /// </summary>
    public class QlmLicenseModelMgr
    {
        //
        //  Members
        //
        private List<QlmLicenseModel> licenseModels = new List<QlmLicenseModel>();
        private QlmLicenseModel currentLicenseModel = null;

        //
        //  Constructor
        //
        public QlmLicenseModelMgr()
        {
        }

        //
        //  Properties
        //

        public List<QlmLicenseModel> LicenseModelList { get => licenseModels; set => licenseModels = value; }
        public QlmLicenseModel CurrentLicenseModel { get => currentLicenseModel; set => currentLicenseModel = value; }


        /// <summary>
        /// Add Status to table
        /// </summary>
        /// <param name="id"></param>
        /// <param name="caption"></param>
        public void AddStatus(int id, string caption)
        {
            licenseModels.Add(new QlmLicenseModel(id, caption));
        }

        /// <summary>
        /// Initialize list of license models
        /// </summary>
        public void InitializeStatuses()
        {
            // An empty string does not start with "6.3", so this builds the full, non-6.3 list.
            InitializeStatuses("");
        }

        /// <summary>
        /// Initialize list of license models for an engine version
        /// </summary>
        public void InitializeStatuses(string engineVersion)
        {
            // Clearing first lets repeated calls rebuild the list without duplicate entries.
            licenseModels.Clear();

            // This is a plain prefix test, so "6.3.1" and also "6.35" get the short legacy list,
            // while "7.0" gets the full list.
            if (engineVersion.StartsWith("6.3"))
            {
                // Both lists begin with a -1 entry that has an empty caption, used as a blank
                // choice.
                AddStatus(-1, "");
                AddStatus((int)ELicenseModel.subscription, LtUtil.LicenseModelSubscriptionDevice);
                AddStatus((int)ELicenseModel.permanent, LtUtil.LicenseModelPermanentDevice);
                AddStatus((int)ELicenseModel.trial, LtUtil.LicenseModelTrial);
                AddStatus((int)ELicenseModel.temporary, LtUtil.LicenseModelTemporary);
            }
            else
            {
                AddStatus(-1, "");
                AddStatus((int)ELicenseModel.subscription_device, LtUtil.LicenseModelSubscriptionDevice);
                AddStatus((int)ELicenseModel.subscription_user, LtUtil.LicenseModelSubscriptionUser);
                AddStatus((int)ELicenseModel.permanent_device, LtUtil.LicenseModelPermanentDevice);
                AddStatus((int)ELicenseModel.permanent_user, LtUtil.LicenseModelPermanentUser);
                AddStatus((int)ELicenseModel.permanent_floating, LtUtil.LicenseModelPermanentFloating);
                AddStatus((int)ELicenseModel.pay_per_use, LtUtil.LicenseModelPayPerUse);
                AddStatus((int)ELicenseModel.pay_per_year, LtUtil.LicenseModelPayPerYear);
                AddStatus((int)ELicenseModel.permanent_cloud, LtUtil.LicenseModelPermanentCloud);
                AddStatus((int)ELicenseModel.subscription_cloud, "subscription cloud");
                AddStatus((int)ELicenseModel.trial, LtUtil.LicenseModelTrial);
            }
        }

        /// <summary>
        /// Find status by caption
        /// </summary>
        /// <param name="caption"></param>
        /// <returns></returns>
        public QlmLicenseModel FindStatus(string caption)
        {
            // The caption is trimmed and then compared without regard to case. The first match in
            // list order wins, and null is returned when nothing matches.
            caption = LtUtil.Trim(caption);
            foreach (QlmLicenseModel status in licenseModels)
            {
                if (String.Compare(caption, status.Caption, true) == 0)
                {
                    return status;
                }
            }
            return null;
        }

        /// <summary>
        /// check whether license model requires expiry criteria
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <returns></returns>
        public bool LicenseModelRequiresExpiryCriteria(string licenseModel)
        {
            // An empty string, or one that Enum.Parse rejects, gives false. Parsing is
            // case-sensitive, so "trial" maps to trial and returns true, but "Trial" throws, is
            // caught, and returns false. Numeric strings also parse as enum values.
            if (!LtUtil.IsEmpty(licenseModel))
            {
                try
                {
                    ELicenseModel clmLicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), licenseModel);
                    return LicenseModelRequiresExpiryCriteria(clmLicenseModel);
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// check whether license model requires expiry criteria
        /// </summary>
        /// <param name="licenseModel"></param>
        /// <returns></returns>
        public bool LicenseModelRequiresExpiryCriteria(ELicenseModel licenseModel)
        {
            // Only these four models are exempt from expiry criteria; all others, including trial
            // and pay_per_use, require them.
            switch (licenseModel)
            {
                case ELicenseModel.permanent:
                case ELicenseModel.permanent_device:
                case ELicenseModel.permanent_user:
                case ELicenseModel.subscription_user:
                    {
                        return false;
                    }
                default:
                    {
                        break;
                    }
            }
            return true;
        }

        /// <summary>
        ///  Validate conversion from old to new license model
        /// </summary>
        /// <returns></returns>
        public static bool ValidateLicenseModelConversion(ELicenseModel newLicenseModel, ELicenseModel oldLicenseModel)
        {
            bool isValid = true;

            // An unchanged model is always valid.
            if (oldLicenseModel != newLicenseModel)
            {
                // Moving away from a trial or subscription model is rejected only when the target
                // is a permanent model or the plain subscription model. For example, a trial moved
                // to a permanent model returns false.
                if (LtApi.IsTrialLicenseModel(oldLicenseModel) || LtApi.IsSubscriptionLicenseModel(oldLicenseModel))
                {
                    if (LtApi.IsPermanentLicenseModel(newLicenseModel) || (newLicenseModel == ELicenseModel.subscription))
                    {
                        isValid = false;
                    }
                }
                else if (LtApi.IsPermanentLicenseModel(oldLicenseModel))
                {
                    // A permanent model may only move to another permanent model. An old model in
                    // none of these groups may move anywhere.
                    isValid = LtApi.IsPermanentLicenseModel(newLicenseModel);
                }
            }
            return isValid;
        }

        /// <summary>
        /// Determine the most suitable engine version based on computer key and activation key
        /// </summary>
        public static string GetMostSuitableEngineVersion(string activationKey, string computerKey, ELicenseModel licenseModel, string defaultVersion)
        {
            // A non-empty defaultVersion is returned unchanged. Otherwise the sources are tried in
            // priority order: user models get the minimum cloud version, then the computer key
            // decides, then the activation key.
            string mostSuitableEngineVersion = defaultVersion;
            if (LtUtil.IsEmpty(defaultVersion))
            {
                if (LtApi.IsUserLICENSEModel(licenseModel))
                {
                    mostSuitableEngineVersion = LtUtil.MinimumCloudVersion;
                }
                else
                if (!LtUtil.IsEmpty(computerKey))
                {
                    mostSuitableEngineVersion = LtKey.GetMinimumVersionRequired(licenseModel, computerKey);
                }
                else
                if (!LtUtil.IsEmpty(activationKey))
                {
                    mostSuitableEngineVersion = LtKey.GetMinimumVersionRequired(licenseModel, activationKey);
                }
            }
            // When defaultVersion, computerKey and activationKey are all empty and the model is
            // not a user model, the empty defaultVersion is returned as given.
            return mostSuitableEngineVersion;
        }
    }
}
