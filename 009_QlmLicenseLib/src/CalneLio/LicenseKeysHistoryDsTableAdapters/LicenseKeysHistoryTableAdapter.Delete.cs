/*
 * Deletes one row through the adapter's DeleteCommand by filling that command's parameters from a
 * row's original values and then running it. The key ID goes in slot 0. Each of the 39 nullable
 * columns fills a pair of slots: a flag (1 when the original is null, 0 otherwise), then either
 * the value or DBNull. Values are written by index into parameters held on the shared command, so
 * argument order, parameter order and the flag-then-value layout must stay in step. Two
 * overlapping calls on one adapter would overwrite each other's values. The connection is opened
 * only when needed and closed afterward only if it was closed before.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;

namespace CalneLio.LicenseKeysHistoryDsTableAdapters
{
	public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component
    {
        /// <summary>
        /// Marks this as the default Delete method for data-source designers and binding controls,
        /// and hides it from step-through debugging. Because it is virtual, a subclass can replace
        /// it. An override that skips filling the parameters would run the command with whatever
        /// values the previous call left on it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, int? Original_UserID, int? Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, DateTime? Original_OrderDate, DateTime? Original_ActivationDate, DateTime? Original_LastAccessedDate, DateTime? Original_CreationDate, int? Original_ActivationCount, string Original_OrderID, string Original_Comment, DateTime? Original_MaintenanceRenewalDate, bool? Original_MaintenancePlanNotification, bool? Original_GenericLicense, int? Original_ReleaseCount, DateTime? Original_ReleaseDate, int? Original_NumLicenses, int? Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, bool? Original_Disabled, string Original_AffiliateID, string Original_ReceiptID, DateTime? Original_SubscriptionExpiryDate, int? Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_IP_Address, string Original_Features, int? Original_ComputerType, int? Original_SubscriptionDuration, string Original_BundleID, string Original_LegacyKey, int? Original_MaxReleaseCount, int? Original_MaxReleasePeriodInDays, int? Original_OrganizationID, DateTime? Original_OfflineExpiryDate)
        {
            ((DbParameter)(this.Adapter.DeleteCommand.Parameters[0])).Value = Original_ID;
            // Slots 1 and 2 belong to the first nullable column. A null key sets flag 1 and
            // DBNull. Any other string sets flag 0 and the string itself. This way the command
            // always receives both a null marker and a value to compare, and neither slot keeps a
            // value from an earlier call.
            if ((Original_ActivationKey == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[1])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[1])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[2])).Value = Original_ActivationKey;
            }
            // String columns are tested for null directly, so the null branch comes first. Column
            // k of the 39 uses flag slot 2k-1 and value slot 2k. Here k=2, which gives slots 3 and
            // 4.
            if ((Original_ComputerKey == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[3])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[3])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[4])).Value = Original_ComputerKey;
            }
            // ComputerID is the third pair, slots 5 and 6. If a pair were added to or removed from
            // the command, every later index in this method would shift by two and values would
            // land in the wrong slots.
            if ((Original_ComputerID == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[5])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[5])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[6])).Value = Original_ComputerID;
            }
            // Nullable value types are tested with HasValue, so the present branch comes first and
            // sets flag 0. The outcome matches the string case: a missing UserID still yields flag
            // 1 in slot 7 and DBNull in slot 8.
            if ((Original_UserID.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[7])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[8])).Value = Original_UserID.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[7])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[8])).Value = global::System.DBNull.Value;
            }
            // ProductID is k=5, so it uses slots 9 and 10. Value is read only inside the HasValue
            // branch, so a missing ProductID never throws here.
            if ((Original_ProductID.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[9])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[10])).Value = Original_ProductID.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[9])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[10])).Value = global::System.DBNull.Value;
            }
            // MajorVersion is a string, not a number, so it is passed through unchanged in slot
            // 12, with its flag in slot 11.
            if ((Original_MajorVersion == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[11])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[12])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[11])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[12])).Value = Original_MajorVersion;
            }
            // MinorVersion uses slots 13 and 14. The two version parts are separate pairs, so one
            // can be null while the other carries a value, and each gets its own flag.
            if ((Original_MinorVersion == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[13])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[14])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[13])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[14])).Value = Original_MinorVersion;
            }
            // A date goes into slot 16 as the DateTime itself, with whatever time of day it
            // carries. A missing date sets flag 15 to 1 and slot 16 to DBNull.
            if ((Original_OrderDate.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[15])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[16])).Value = Original_OrderDate.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[15])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[16])).Value = global::System.DBNull.Value;
            }
            // Trace for a null ActivationDate: slot 17 becomes 1 and slot 18 becomes DBNull, while
            // slots 15 and 16 keep what the OrderDate branch just set.
            if ((Original_ActivationDate.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[17])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[18])).Value = Original_ActivationDate.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[17])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[18])).Value = global::System.DBNull.Value;
            }
            // LastAccessedDate uses slots 19 and 20. Every pair is written in both branches and
            // slot 0 is always set, so after this method all 79 slots hold values from this call
            // only.
            if ((Original_LastAccessedDate.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[19])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[20])).Value = Original_LastAccessedDate.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[19])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[20])).Value = global::System.DBNull.Value;
            }
            // CreationDate is k=11, so its flag is 2*11-1=21 and its value is 22.
            if ((Original_CreationDate.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[21])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[22])).Value = Original_CreationDate.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[21])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[22])).Value = global::System.DBNull.Value;
            }
            // ActivationCount passes its plain int into slot 24. Zero counts as present, with flag
            // 0; only a missing value sets flag 23 to 1.
            if ((Original_ActivationCount.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[23])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[24])).Value = Original_ActivationCount.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[23])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[24])).Value = global::System.DBNull.Value;
            }
            // OrderID is a string, while the other ID arguments above are int?, so it uses the
            // null test rather than HasValue. It fills slots 25 and 26.
            if ((Original_OrderID == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[25])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[26])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[25])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[26])).Value = Original_OrderID;
            }
            // Comment uses slots 27 and 28. A null comment is sent as flag 1 and DBNull, never as
            // text.
            if ((Original_Comment == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[27])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[28])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[27])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[28])).Value = Original_Comment;
            }
            // MaintenanceRenewalDate uses slots 29 and 30 and is handled the same way as the other
            // dates.
            if ((Original_MaintenanceRenewalDate.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[29])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[30])).Value = Original_MaintenanceRenewalDate.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[29])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[30])).Value = global::System.DBNull.Value;
            }
            // A bool passes true or false as the value in slot 32. False is a present value with
            // flag 0, which is distinct from null, where flag 31 becomes 1.
            if ((Original_MaintenancePlanNotification.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[31])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[32])).Value = Original_MaintenancePlanNotification.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[31])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[32])).Value = global::System.DBNull.Value;
            }
            // GenericLicense uses slots 33 and 34 and follows the same three-way rule: true and
            // false set flag 0, and null sets flag 1.
            if ((Original_GenericLicense.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[33])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[34])).Value = Original_GenericLicense.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[33])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[34])).Value = global::System.DBNull.Value;
            }
            // ReleaseCount is k=18, so it maps to slots 35 and 36. Zero is sent as a value, not as
            // null.
            if ((Original_ReleaseCount.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[35])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[36])).Value = Original_ReleaseCount.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[35])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[36])).Value = global::System.DBNull.Value;
            }
            // ReleaseDate fills slots 37 and 38. It is a separate pair from ReleaseCount, so
            // either may be null without affecting the other.
            if ((Original_ReleaseDate.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[37])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[38])).Value = Original_ReleaseDate.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[37])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[38])).Value = global::System.DBNull.Value;
            }
            // NumLicenses uses slots 39 and 40. Any int, including zero or a negative number,
            // passes unchanged, because this method makes no range check.
            if ((Original_NumLicenses.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[39])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[40])).Value = Original_NumLicenses.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[39])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[40])).Value = global::System.DBNull.Value;
            }
            // AvailableLicenses uses slots 41 and 42. This method does not compare it with
            // NumLicenses.
            if ((Original_AvailableLicenses.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[41])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[42])).Value = Original_AvailableLicenses.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[41])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[42])).Value = global::System.DBNull.Value;
            }
            // ComputerName is the 22nd pair, so it uses 2*22-1=43 and 44.
            if ((Original_ComputerName == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[43])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[44])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[43])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[44])).Value = Original_ComputerName;
            }
            // ClientVersion uses slots 45 and 46 and is kept as text, like the version parts
            // above.
            if ((Original_ClientVersion == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[45])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[46])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[45])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[46])).Value = Original_ClientVersion;
            }
            // Disabled is a bool? in slots 47 and 48, with the same true, false or null handling
            // as the other flags.
            if ((Original_Disabled.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[47])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[48])).Value = Original_Disabled.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[47])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[48])).Value = global::System.DBNull.Value;
            }
            // AffiliateID is a string in slots 49 and 50, so the null test comes first.
            if ((Original_AffiliateID == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[49])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[50])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[49])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[50])).Value = Original_AffiliateID;
            }
            // ReceiptID uses slots 51 and 52. A null receipt sends DBNull with flag 1.
            if ((Original_ReceiptID == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[51])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[52])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[51])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[52])).Value = Original_ReceiptID;
            }
            // SubscriptionExpiryDate is k=27, so its flag is 2*27-1=53 and its value is 54.
            if ((Original_SubscriptionExpiryDate.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[53])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[54])).Value = Original_SubscriptionExpiryDate.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[53])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[54])).Value = global::System.DBNull.Value;
            }
            // FloatingSeats uses slots 55 and 56. Zero seats is a present value with flag 0.
            if ((Original_FloatingSeats.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[55])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[56])).Value = Original_FloatingSeats.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[55])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[56])).Value = global::System.DBNull.Value;
            }
            // FloatingLicenseLocation is a string in slots 57 and 58.
            if ((Original_FloatingLicenseLocation == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[57])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[58])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[57])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[58])).Value = Original_FloatingLicenseLocation;
            }
            // IP_Address is kept as a string in slot 60. No parsing or format check happens here.
            if ((Original_IP_Address == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[59])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[60])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[59])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[60])).Value = Original_IP_Address;
            }
            // Features travels as a single string in slot 62, with its flag in slot 61.
            if ((Original_Features == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[61])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[62])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[61])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[62])).Value = Original_Features;
            }
            // ComputerType is an int? and is passed as its number in slot 64.
            if ((Original_ComputerType.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[63])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[64])).Value = Original_ComputerType.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[63])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[64])).Value = global::System.DBNull.Value;
            }
            // SubscriptionDuration uses slots 65 and 66. Zero is sent as a value, not as null.
            if ((Original_SubscriptionDuration.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[65])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[66])).Value = Original_SubscriptionDuration.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[65])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[66])).Value = global::System.DBNull.Value;
            }
            // BundleID is a string in slots 67 and 68.
            if ((Original_BundleID == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[67])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[68])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[67])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[68])).Value = Original_BundleID;
            }
            // LegacyKey is a string in slots 69 and 70.
            if ((Original_LegacyKey == null))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[69])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[70])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[69])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[70])).Value = Original_LegacyKey;
            }
            // MaxReleaseCount uses slots 71 and 72. It is a separate pair from ReleaseCount, so
            // the two are not compared here.
            if ((Original_MaxReleaseCount.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[71])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[72])).Value = Original_MaxReleaseCount.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[71])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[72])).Value = global::System.DBNull.Value;
            }
            // MaxReleasePeriodInDays uses slots 73 and 74. It is an int? count passed through
            // unchanged.
            if ((Original_MaxReleasePeriodInDays.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[73])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[74])).Value = Original_MaxReleasePeriodInDays.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[73])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[74])).Value = global::System.DBNull.Value;
            }
            // OrganizationID is the second-to-last pair, in slots 75 and 76.
            if ((Original_OrganizationID.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[75])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[76])).Value = Original_OrganizationID.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[75])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[76])).Value = global::System.DBNull.Value;
            }
            // OfflineExpiryDate is the 39th and last pair, at 2*39-1=77 and 78. The command must
            // therefore hold at least 79 parameters, or this indexing fails before anything runs.
            if ((Original_OfflineExpiryDate.HasValue == true))
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[77])).Value = ((object)(0));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[78])).Value = Original_OfflineExpiryDate.Value;
            }
            else
            {
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[77])).Value = ((object)(1));
                ((DbParameter)(this.Adapter.DeleteCommand.Parameters[78])).Value = global::System.DBNull.Value;
            }
            // The state is captured before any Open so the finally block can restore it. A caller
            // who passed in an already open connection gets it back still open.
            ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a mask rather than
            // by equality.
            if (((this.Adapter.DeleteCommand.Connection.State & ConnectionState.Open) 
                        != ConnectionState.Open))
            {
                // Open sits outside the try block. If it throws, no Close is attempted, and the
                // exception reaches the caller with the parameters already written.
                this.Adapter.DeleteCommand.Connection.Open();
            }
            // The count is declared outside the try block so it can be returned after the finally
            // block has run.
            int returnValue;
            // The try covers only the execution, so the connection is restored whether the delete
            // succeeds or throws.
            try
            {
                // ExecuteNonQuery returns the number of rows the command affected. A result of 0
                // means no row was changed, and it is returned rather than raised as an error.
                returnValue = ((int)(this.Adapter.DeleteCommand.ExecuteNonQuery()));
            }
            finally
            {
                // Only a connection that was Closed before the call is closed again. Any other
                // prior state, including Open, is left as it is.
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    // Closing here pairs with the Open above: a connection this method opened
                    // itself is not left open after it returns or throws.
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            // The row count goes back to the caller unchanged. Because a count of 0 does not
            // throw, any check for a missing or changed row is left to the caller.
            return returnValue;
        }
	}
}
