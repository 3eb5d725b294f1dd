using System;
using System.Data;
using System.Data.OleDb;
using System.ComponentModel;

namespace CalneLio.LicenseKeysDsTableAdapters
{
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component
    {
        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <param name="ReleaseDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="ReleaseCount">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="LastAccessedDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="AvailableLicenses">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="ActivationCount">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="Original_ActivationKey">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ReleaseMultipleActivationsLicenseKey(System.Nullable<global::System.DateTime> ReleaseDate, System.Nullable<int> ReleaseCount, System.Nullable<global::System.DateTime> LastAccessedDate, System.Nullable<int> AvailableLicenses, System.Nullable<int> ActivationCount, string Original_ActivationKey)
        {
            // The command comes from CommandCollection by index and is not built per call. The
            // parameter values assigned below stay on that shared command object after this method
            // returns, so each call has to overwrite every slot it relies on.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(47)];
            if ((ReleaseDate.HasValue == true))
            {
                // OleDb binds parameters by position, not by name. Each index used here must match
                // the position of the placeholder in the command text, which need not follow the
                // order of this method's arguments.
                command.Parameters[IntPool.GetInt32(0)].Value = ((global::System.DateTime)(ReleaseDate.Value));
            }
            else
            {
                // ADO.NET represents a database NULL as DBNull.Value rather than a C# null. So any
                // nullable argument passed without a value is bound as NULL, not as zero or as a
                // default date.
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(1)].Value = ((int)(ReleaseCount.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            // The slots bound in this method are not contiguous. Any slot this method never
            // assigns keeps whatever value the shared command last held.
            if ((LastAccessedDate.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(4)].Value = ((global::System.DateTime)(LastAccessedDate.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(7)].Value = ((int)(AvailableLicenses.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(7)].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(8)].Value = ((int)(ActivationCount.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            // A null key is bound as NULL like any other value. Nothing here rejects it before the
            // command runs.
            if ((Original_ActivationKey == null))
            {
                command.Parameters[IntPool.GetInt32(6)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(6)].Value = ((string)(Original_ActivationKey));
            }
            // The state is captured before any Open call so the finally block can tell whether
            // this method opened the connection. Example: Closed on entry means it is opened here
            // and closed again; Open on entry means it is reused and left open for the caller.
            ConnectionState previousConnectionState = command.Connection.State;
            // Open is called only when the state lacks the flag tested here. Calling Open on a
            // connection that is already open throws InvalidOperationException.
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                // ExecuteNonQuery returns the number of rows the statement changed, and that
                // number is returned unchanged. 0 means nothing was changed, and no exception is
                // raised for it.
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                // This runs even when ExecuteNonQuery throws, so a connection opened above is not
                // left open after a failed update. The exception still reaches the caller.
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ResetMaintenanceRenewal()
        {
            // No parameters are bound, so the affected rows are chosen by the command text alone
            // and not by any key passed in. The returned count is therefore not limited to 0 or 1.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(32)];
            ConnectionState previousConnectionState = command.Connection.State;
            // Same open and close rule as the other updates: only a connection found closed on
            // entry is closed again afterwards.
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <param name="Disabled">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="LastAccessedDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="Original_ActivationKey">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int RevokeLicense(System.Nullable<bool> Disabled, System.Nullable<global::System.DateTime> LastAccessedDate, string Original_ActivationKey)
        {
            // Disabled is bound as a bool. A null Disabled is sent as NULL, which is a different
            // stored value from false.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(636)];
            if ((Disabled.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(0)].Value = ((bool)(Disabled.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            // LastAccessedDate is taken from the caller and not from the clock. Passing no value
            // sends NULL, not the current time.
            if ((LastAccessedDate.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(1)].Value = ((global::System.DateTime)(LastAccessedDate.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            // The key goes into a later slot than the two values. The slots in between are not
            // assigned by this method.
            if ((Original_ActivationKey == null))
            {
                command.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(4)].Value = ((string)(Original_ActivationKey));
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                // A return of 0 means no row was changed for this key. The caller has to check the
                // count to tell a revoked key from an unknown one.
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <param name="Disabled">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="LastAccessedDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="Original_OrderID">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int RevokeLicenseByOrderID(System.Nullable<bool> Disabled, System.Nullable<global::System.DateTime> LastAccessedDate, string Original_OrderID)
        {
            // Same bindings as RevokeLicense, but the rows are selected through an order ID string
            // instead of an activation key. Nothing in this method limits the returned count to 0
            // or 1.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(193)];
            if ((Disabled.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(0)].Value = ((bool)(Disabled.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(1)].Value = ((global::System.DateTime)(LastAccessedDate.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            // A null order ID is bound as NULL, and no check stops the command from running with
            // it.
            if ((Original_OrderID == null))
            {
                command.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(4)].Value = ((string)(Original_OrderID));
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <param name="Disabled">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="LastAccessedDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="Original_ReceiptID">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int RevokeLicenseBySubscriptionID(System.Nullable<bool> Disabled, System.Nullable<global::System.DateTime> LastAccessedDate, string Original_ReceiptID)
        {
            // The subscription is identified through Original_ReceiptID, bound in the same slot
            // position the order ID uses in RevokeLicenseByOrderID.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(165)];
            if ((Disabled.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(0)].Value = ((bool)(Disabled.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(1)].Value = ((global::System.DateTime)(LastAccessedDate.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            // A null receipt ID is bound as NULL, as with the other keys. An empty string is sent
            // as an empty string and is a distinct value.
            if ((Original_ReceiptID == null))
            {
                command.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(4)].Value = ((string)(Original_ReceiptID));
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <param name="FloatingLicenseLocation">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="Original_ActivationKey">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int SetFloatingLicenseLocation(string FloatingLicenseLocation, string Original_ActivationKey)
        {
            // Unlike the other update methods, this one carries no DataObjectMethodAttribute.
            // Designer tools that list data-object update methods will not offer it.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(391)];
            // A null location is bound as NULL, while an empty string is bound as an empty string.
            // The two are stored as different values.
            if ((FloatingLicenseLocation == null))
            {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(0)].Value = ((string)(FloatingLicenseLocation));
            }
            // Here the key sits in the slot right after the value, unlike the revoke methods where
            // other slots lie between them.
            if ((Original_ActivationKey == null))
            {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(1)].Value = ((string)(Original_ActivationKey));
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <param name="MaintenanceRenewalDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="Original_ActivationKey">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int SetMaintenanceRenewalDate(System.Nullable<global::System.DateTime> MaintenanceRenewalDate, string Original_ActivationKey)
        {
            // A date without a value is sent as NULL. That is the only way this method can store
            // an empty renewal date.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(33)];
            if ((MaintenanceRenewalDate.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(0)].Value = ((global::System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            // The key binding follows the same null rule as the other methods.
            if ((Original_ActivationKey == null))
            {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(1)].Value = ((string)(Original_ActivationKey));
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <param name="OfflineExpiryDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="LastAccessedDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="Original_ActivationKey">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int SetOfflineExpiryDate(System.Nullable<global::System.DateTime> OfflineExpiryDate, System.Nullable<global::System.DateTime> LastAccessedDate, string Original_ActivationKey)
        {
            // The two dates are bound independently. Setting only the expiry still sends
            // LastAccessedDate, as NULL if no value is given.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(700)];
            if ((OfflineExpiryDate.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(0)].Value = ((global::System.DateTime)(OfflineExpiryDate.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(1)].Value = ((global::System.DateTime)(LastAccessedDate.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            // The key shares slot position with the revoke methods, not with the two-argument
            // setters.
            if ((Original_ActivationKey == null))
            {
                command.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(4)].Value = ((string)(Original_ActivationKey));
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                // Any failure in the database, such as a type or size mismatch for a date,
                // surfaces here as an exception from ExecuteNonQuery after the connection handling
                // in finally.
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <param name="Properties">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="Original_ActivationKey">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int SetProductProperties(string Properties, string Original_ActivationKey)
        {
            // Properties is sent as one string with no parsing, length or format check here. Any
            // column limit is enforced only by the database and shows up as an exception from
            // ExecuteNonQuery.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(177)];
            // A null Properties value is bound as NULL, not as an empty string.
            if ((Properties == null))
            {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(0)].Value = ((string)(Properties));
            }
            if ((Original_ActivationKey == null))
            {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(1)].Value = ((string)(Original_ActivationKey));
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <param name="UserData1">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="Original_ActivationKey">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int SetUserData(string UserData1, string Original_ActivationKey)
        {
            // UserData1 is sent exactly as given, with the same null rule as Properties. No size
            // check is made before the command runs.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(129)];
            if ((UserData1 == null))
            {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(0)].Value = ((string)(UserData1));
            }
            if ((Original_ActivationKey == null))
            {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(1)].Value = ((string)(Original_ActivationKey));
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <param name="ActivationCount">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="AvailableLicenses">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="UserID">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="UserData1">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="AffiliateID">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="ActivationDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="LastAccessedDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="Original_ActivationKey">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationData(System.Nullable<int> ActivationCount, System.Nullable<int> AvailableLicenses, System.Nullable<int> UserID, string UserData1, string AffiliateID, System.Nullable<global::System.DateTime> ActivationDate, System.Nullable<global::System.DateTime> LastAccessedDate, string Original_ActivationKey)
        {
            // The eight values are independent, and nothing here checks that they agree. For
            // example, ActivationCount 3 with AvailableLicenses 2 is bound unchanged.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(701)];
            if ((ActivationCount.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(0)].Value = ((int)(ActivationCount.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            // AvailableLicenses is bound as given. It is not derived from ActivationCount in this
            // method.
            if ((AvailableLicenses.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(1)].Value = ((int)(AvailableLicenses.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            // UserID is an int here. A null UserID becomes NULL and not 0.
            if ((UserID.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(4)].Value = ((int)(UserID.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            // The string arguments follow the same rule: null becomes NULL, and an empty string is
            // kept as an empty string.
            if ((UserData1 == null))
            {
                command.Parameters[IntPool.GetInt32(7)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(7)].Value = ((string)(UserData1));
            }
            if ((AffiliateID == null))
            {
                command.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(8)].Value = ((string)(AffiliateID));
            }
            // This slot is assigned after the later slots above. That is harmless because each
            // assignment targets its slot by index, not by sequence.
            if ((ActivationDate.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(6)].Value = ((global::System.DateTime)(ActivationDate.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(6)].Value = global::System.DBNull.Value;
            }
            // The last two slots use indices well apart from the rest. Any change to the
            // placeholders in the command text must move these indices with it.
            if ((LastAccessedDate.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(36)].Value = ((global::System.DateTime)(LastAccessedDate.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(36)].Value = global::System.DBNull.Value;
            }
            // The key is bound last and in its own slot. A null key becomes NULL without being
            // rejected.
            if ((Original_ActivationKey == null))
            {
                command.Parameters[IntPool.GetInt32(37)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(37)].Value = ((string)(Original_ActivationKey));
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Call the UPDATE INSERT, or DELETE statement defined for the TableAdapter.
        /// </summary>
        /// <param name="ActivationCount">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="AvailableLicenses">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="ActivationDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="LastAccessedDate">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="UserID">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="MajorVersion">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="MinorVersion">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <param name="Original_ActivationKey">Parameter used in the UPDATE, INSERT, or DELETE statement for the TableAdapter.</param>
        /// <returns></returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationInfo(System.Nullable<int> ActivationCount, System.Nullable<int> AvailableLicenses, System.Nullable<global::System.DateTime> ActivationDate, System.Nullable<global::System.DateTime> LastAccessedDate, System.Nullable<int> UserID, string MajorVersion, string MinorVersion, string Original_ActivationKey)
        {
            // Same eight-slot layout as UpdateActivationData, but the slots hold different
            // arguments. Arguments must not be copied between the two methods by position.
            OleDbCommand command = this.CommandCollection[IntPool.GetInt32(34)];
            if ((ActivationCount.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(0)].Value = ((int)(ActivationCount.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(1)].Value = ((int)(AvailableLicenses.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            // ActivationDate is taken from the caller. Passing no value writes NULL into this slot
            // rather than keeping a stored date.
            if ((ActivationDate.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(4)].Value = ((global::System.DateTime)(ActivationDate.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(7)].Value = ((global::System.DateTime)(LastAccessedDate.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(7)].Value = global::System.DBNull.Value;
            }
            if ((UserID.HasValue == true))
            {
                command.Parameters[IntPool.GetInt32(8)].Value = ((int)(UserID.Value));
            }
            else
            {
                command.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            // MajorVersion and MinorVersion are strings and are bound without parsing. Null
            // becomes NULL and an empty string is kept.
            if ((MajorVersion == null))
            {
                command.Parameters[IntPool.GetInt32(6)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(6)].Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null))
            {
                command.Parameters[IntPool.GetInt32(36)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(36)].Value = ((string)(MinorVersion));
            }
            // As in the other methods, the returned row count is the only sign that this key
            // reached a row.
            if ((Original_ActivationKey == null))
            {
                command.Parameters[IntPool.GetInt32(37)].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[IntPool.GetInt32(37)].Value = ((string)(Original_ActivationKey));
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1)))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                // The count returned here covers every row the statement changed. 0 means nothing
                // was updated.
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
