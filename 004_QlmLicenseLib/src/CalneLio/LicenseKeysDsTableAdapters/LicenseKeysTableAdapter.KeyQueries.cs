/*
 * Named update commands for a license-key table, run over OLE DB. Each public method takes a
 * prebuilt command from CommandCollection by a fixed index and copies its arguments into that
 * command's parameters by position. Null arguments become DBNull.Value, so the provider sends SQL
 * NULL. The command then goes to RunNonQuery, which opens the connection only when needed, runs
 * the command and closes the connection only if it found it closed. Because the command objects
 * are shared, values set by one call stay on those parameters until the next call to the same
 * method overwrites them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;

namespace CalneLio.LicenseKeysDsTableAdapters
{
    public partial class LicenseKeysTableAdapter
    {
        /// <summary>
        /// Marks the method as an update method, but not the default one, for data-binding tools
        /// that read DataObjectMethodAttribute.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationKey(
            string ActivationKey,
            int? ProductID,
            string MajorVersion,
            string MinorVersion,
            DateTime? LastAccessedDate,
            string Comment,
            long? OrderStatus,
            string Features,
            int? NumLicenses,
            int? AvailableLicenses,
            DateTime? SubscriptionExpiryDate,
            int? SubscriptionDuration,
            string UserData1,
            long? LicenseModel,
            bool? Disabled,
            string AffiliateID,
            int? FloatingSeats,
            string Original_ActivationKey)
        {
            // Index 56 must point at the command whose 18 parameters appear in exactly this order.
            // OLE DB binds parameters by position, not by name, so a shifted index or reordered
            // list would silently write values into the wrong columns.
            OleDbCommand command = CommandCollection[56];
            command.Parameters[0].Value = (object)ActivationKey ?? DBNull.Value;
            // The cast to object comes before ?? so that a nullable value boxes either to its
            // value or to null. For example, ProductID = 7 stores a boxed 7, and ProductID = null
            // stores DBNull.Value.
            command.Parameters[1].Value = (object)ProductID ?? DBNull.Value;
            command.Parameters[2].Value = (object)MajorVersion ?? DBNull.Value;
            command.Parameters[3].Value = (object)MinorVersion ?? DBNull.Value;
            command.Parameters[4].Value = (object)LastAccessedDate ?? DBNull.Value;
            command.Parameters[5].Value = (object)Comment ?? DBNull.Value;
            command.Parameters[6].Value = (object)OrderStatus ?? DBNull.Value;
            command.Parameters[7].Value = (object)Features ?? DBNull.Value;
            command.Parameters[8].Value = (object)NumLicenses ?? DBNull.Value;
            command.Parameters[9].Value = (object)AvailableLicenses ?? DBNull.Value;
            command.Parameters[10].Value = (object)SubscriptionExpiryDate ?? DBNull.Value;
            command.Parameters[11].Value = (object)SubscriptionDuration ?? DBNull.Value;
            command.Parameters[12].Value = (object)UserData1 ?? DBNull.Value;
            command.Parameters[13].Value = (object)LicenseModel ?? DBNull.Value;
            command.Parameters[14].Value = (object)Disabled ?? DBNull.Value;
            command.Parameters[15].Value = (object)AffiliateID ?? DBNull.Value;
            command.Parameters[16].Value = (object)FloatingSeats ?? DBNull.Value;
            // Original_ActivationKey fills the last slot, apart from the ActivationKey value in
            // slot 0. A null here is also sent as DBNull.Value rather than rejected.
            command.Parameters[17].Value = (object)Original_ActivationKey ?? DBNull.Value;
            // The result is whatever ExecuteNonQuery reports, which for an UPDATE statement is the
            // number of rows changed. A zero return is the only sign that nothing was written.
            return RunNonQuery(command);
        }

        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationData(
            int? ActivationCount,
            int? AvailableLicenses,
            int? UserID,
            string UserData1,
            string AffiliateID,
            DateTime? ActivationDate,
            DateTime? LastAccessedDate,
            string Original_ActivationKey)
        {
            // Command indices do not follow method order: this method uses 54, the next uses 55
            // and UpdateActivationKey uses 56. Check each index against its command definition
            // rather than against neighbouring methods.
            OleDbCommand command = CommandCollection[54];
            command.Parameters[0].Value = (object)ActivationCount ?? DBNull.Value;
            command.Parameters[1].Value = (object)AvailableLicenses ?? DBNull.Value;
            command.Parameters[2].Value = (object)UserID ?? DBNull.Value;
            command.Parameters[3].Value = (object)UserData1 ?? DBNull.Value;
            command.Parameters[4].Value = (object)AffiliateID ?? DBNull.Value;
            command.Parameters[5].Value = (object)ActivationDate ?? DBNull.Value;
            command.Parameters[6].Value = (object)LastAccessedDate ?? DBNull.Value;
            command.Parameters[7].Value = (object)Original_ActivationKey ?? DBNull.Value;
            return RunNonQuery(command);
        }

        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationInfo(
            int? ActivationCount,
            int? AvailableLicenses,
            DateTime? ActivationDate,
            DateTime? LastAccessedDate,
            int? UserID,
            string MajorVersion,
            string MinorVersion,
            string Original_ActivationKey)
        {
            OleDbCommand command = CommandCollection[55];
            // Several fields are shared with UpdateActivationData but listed in a different order.
            // Each method's parameter order follows its own command, so the two lists cannot be
            // swapped.
            command.Parameters[0].Value = (object)ActivationCount ?? DBNull.Value;
            command.Parameters[1].Value = (object)AvailableLicenses ?? DBNull.Value;
            command.Parameters[2].Value = (object)ActivationDate ?? DBNull.Value;
            command.Parameters[3].Value = (object)LastAccessedDate ?? DBNull.Value;
            command.Parameters[4].Value = (object)UserID ?? DBNull.Value;
            command.Parameters[5].Value = (object)MajorVersion ?? DBNull.Value;
            command.Parameters[6].Value = (object)MinorVersion ?? DBNull.Value;
            command.Parameters[7].Value = (object)Original_ActivationKey ?? DBNull.Value;
            return RunNonQuery(command);
        }

        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationTimestampForMAK(
            int? ActivationCount,
            DateTime? ActivationDate,
            DateTime? LastAccessedDate,
            string Original_ActivationKey)
        {
            // This command takes only four parameters: the count, the two dates and the key. Other
            // columns of the row are not passed and so are not written here.
            OleDbCommand command = CommandCollection[57];
            command.Parameters[0].Value = (object)ActivationCount ?? DBNull.Value;
            command.Parameters[1].Value = (object)ActivationDate ?? DBNull.Value;
            command.Parameters[2].Value = (object)LastAccessedDate ?? DBNull.Value;
            command.Parameters[3].Value = (object)Original_ActivationKey ?? DBNull.Value;
            return RunNonQuery(command);
        }

        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int RevokeLicense(
            bool? Disabled,
            DateTime? LastAccessedDate,
            string Original_ActivationKey)
        {
            // RevokeLicense, RevokeLicenseByOrderID and RevokeLicenseBySubscriptionID fill their
            // parameters the same way. They differ only in command index (46, 47, 48) and in what
            // the third parameter holds. A call such as RevokeLicense(true, DateTime.Now, key)
            // passes Disabled = true.
            OleDbCommand command = CommandCollection[46];
            // A null Disabled is sent as DBNull.Value, not as false.
            command.Parameters[0].Value = (object)Disabled ?? DBNull.Value;
            command.Parameters[1].Value = (object)LastAccessedDate ?? DBNull.Value;
            command.Parameters[2].Value = (object)Original_ActivationKey ?? DBNull.Value;
            return RunNonQuery(command);
        }

        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int RevokeLicenseByOrderID(
            bool? Disabled,
            DateTime? LastAccessedDate,
            string Original_OrderID)
        {
            OleDbCommand command = CommandCollection[47];
            command.Parameters[0].Value = (object)Disabled ?? DBNull.Value;
            command.Parameters[1].Value = (object)LastAccessedDate ?? DBNull.Value;
            // Here the third slot carries an order identifier instead of an activation key. A
            // single call can therefore touch every row for that order, and the return value can
            // exceed 1.
            command.Parameters[2].Value = (object)Original_OrderID ?? DBNull.Value;
            return RunNonQuery(command);
        }

        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int RevokeLicenseBySubscriptionID(
            bool? Disabled,
            DateTime? LastAccessedDate,
            string Original_ReceiptID)
        {
            OleDbCommand command = CommandCollection[48];
            command.Parameters[0].Value = (object)Disabled ?? DBNull.Value;
            command.Parameters[1].Value = (object)LastAccessedDate ?? DBNull.Value;
            // The third slot receives Original_ReceiptID, even though the method name refers to a
            // subscription.
            command.Parameters[2].Value = (object)Original_ReceiptID ?? DBNull.Value;
            return RunNonQuery(command);
        }

        /// <summary>
        /// Unlike the other methods, this one has no DataObjectMethod attribute, so tools that look
        /// for that attribute will not list it.
        /// </summary>
        public virtual int SetFloatingLicenseLocation(
            string FloatingLicenseLocation,
            string Original_ActivationKey)
        {
            // Index 49; the floating location comes first and the key second, matching the
            // two-parameter pattern used by indices 50, 52 and 53.
            OleDbCommand command = CommandCollection[49];
            command.Parameters[0].Value = (object)FloatingLicenseLocation ?? DBNull.Value;
            command.Parameters[1].Value = (object)Original_ActivationKey ?? DBNull.Value;
            return RunNonQuery(command);
        }

        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int SetMaintenanceRenewalDate(
            DateTime? MaintenanceRenewalDate,
            string Original_ActivationKey)
        {
            OleDbCommand command = CommandCollection[50];
            command.Parameters[0].Value = (object)MaintenanceRenewalDate ?? DBNull.Value;
            command.Parameters[1].Value = (object)Original_ActivationKey ?? DBNull.Value;
            return RunNonQuery(command);
        }

        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int SetOfflineExpiryDate(
            DateTime? OfflineExpiryDate,
            DateTime? LastAccessedDate,
            string Original_ActivationKey)
        {
            // Like the other setters it stores LastAccessedDate alongside the new value. Passing
            // null clears that column instead of leaving it unchanged.
            OleDbCommand command = CommandCollection[51];
            command.Parameters[0].Value = (object)OfflineExpiryDate ?? DBNull.Value;
            command.Parameters[1].Value = (object)LastAccessedDate ?? DBNull.Value;
            command.Parameters[2].Value = (object)Original_ActivationKey ?? DBNull.Value;
            return RunNonQuery(command);
        }

        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int SetProductProperties(
            string Properties,
            string Original_ActivationKey)
        {
            OleDbCommand command = CommandCollection[52];
            command.Parameters[0].Value = (object)Properties ?? DBNull.Value;
            command.Parameters[1].Value = (object)Original_ActivationKey ?? DBNull.Value;
            return RunNonQuery(command);
        }

        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int SetUserData(
            string UserData1,
            string Original_ActivationKey)
        {
            OleDbCommand command = CommandCollection[53];
            command.Parameters[0].Value = (object)UserData1 ?? DBNull.Value;
            command.Parameters[1].Value = (object)Original_ActivationKey ?? DBNull.Value;
            return RunNonQuery(command);
        }

        /// <summary>
        /// Shared by every update method above. Each caller must have prepared the command's
        /// connection and parameters before calling.
        /// </summary>
        private static int RunNonQuery(OleDbCommand command)
        {
            // The state is captured before any Open call, so the finally block can return the
            // connection to how the caller left it.
            ConnectionState previousState = command.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a mask. For example,
            // Open|Executing (1|4 = 5) & 1 = 1, which counts as already open and skips Open;
            // Closed (0) & 1 = 0 triggers Open.
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
            {
                command.Connection.Open();
            }
            try
            {
                // Any exception from ExecuteNonQuery propagates to the caller after the finally
                // block runs.
                return command.ExecuteNonQuery();
            }
            finally
            {
                // The connection is closed only when it was Closed on entry. A caller that opened
                // the connection itself, for example to run several updates in a row, finds it
                // still open afterwards. A connection that was in any other non-open state is also
                // left as Open by this method.
                if (previousState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
        }
    }
}
