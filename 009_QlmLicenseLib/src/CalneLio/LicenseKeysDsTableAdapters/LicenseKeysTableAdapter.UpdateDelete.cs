/*
 * Reads, saves and deletes rows of the LicenseKeys table through one shared data adapter, a
 * command collection and their connection. The select method points the adapter's select command
 * at entry 33 of the command collection, binds three arguments by position and fills a fresh typed
 * table. The Update overloads hand a table, data set, single row or row array to the adapter,
 * which runs the insert, update or delete command that each row's state calls for. Delete bypasses
 * row tracking: it binds 83 positional parameters on the adapter's delete command and runs it once
 * against the database. It opens the connection only if needed and restores its earlier closed
 * state.
 */
using System;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Data;
using System.Data.SqlTypes;
using System.Data.Common;
using System.Data.OleDb;
using CalneLio.LicenseKeysDsTableAdapters;
namespace CalneLio.LicenseKeysDsTableAdapters
{
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component
    {
        /// <summary>
        /// Returns a new typed table holding whatever rows command 33 yields for the given
        /// computer, product and key. Each argument goes to a fixed parameter slot, so the order of
        /// parameters defined on command 33 must stay ComputerID, ProductID, ActivationKey. A null
        /// string or a ProductID with no value is sent as DBNull rather than omitted. The adapter's
        /// SelectCommand is replaced and not restored, so any later Fill through this adapter runs
        /// command 33 until something else assigns SelectCommand.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetTrialLicensesPerComputerIDAndProduct(string ComputerID, global::System.Nullable<int> ProductID, string ActivationKey)
        {
            // Selecting by index ties this method to the position of this query in
            // CommandCollection. Inserting or reordering commands in that collection would
            // silently run a different query with these parameter values.
            this.DataAdapter.SelectCommand = this.CommandCollection[33];
            // A null ComputerID becomes DBNull.Value because a parameter whose Value is plain null
            // is not sent as a database NULL. An empty string is not null and is passed through
            // unchanged as an empty string.
            if ((ComputerID == null))
            {
                this.DataAdapter.SelectCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ((string)(ComputerID));
            }
            // The nullable int is tested with HasValue instead of a null check, so the branches
            // are the reverse of the string cases. For example, ProductID = 7 stores the boxed int
            // 7 in slot 1, while ProductID = null stores DBNull.Value.
            if ((ProductID.HasValue == true))
            {
                this.DataAdapter.SelectCommand.Parameters[1].Value = ((int)(ProductID.Value));
            }
            else
            {
                this.DataAdapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            // ActivationKey follows the same rule as ComputerID: null becomes DBNull.Value, and
            // any other string, including an empty one, is bound as given into slot 2.
            if ((ActivationKey == null))
            {
                this.DataAdapter.SelectCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.SelectCommand.Parameters[2].Value = ((string)(ActivationKey));
            }
            // A new table is created on every call, so earlier results are never merged or
            // overwritten. If the query matches nothing, the caller gets an empty table rather
            // than null. Fill opens the connection itself when it is closed and closes it again
            // afterwards.
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }
        /// <summary>
        /// Sends every added, modified or deleted row of the table to the database through the
        /// adapter's insert, update and delete commands. It returns the number of rows the adapter
        /// reports as successfully updated. Rows left unchanged are skipped, so a table with no
        /// pending changes returns 0.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(LicenseKeysDs.LicenseKeysDataTable dataTable)
        {
            return this.DataAdapter.Update(dataTable);
        }

        /// <summary>
        /// Saves only the rows of the data set's table that the adapter maps under the source name
        /// "LicenseKeys". Other tables in the same data set are not touched by this call. The
        /// returned count covers just those mapped rows.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(LicenseKeysDs dataSet)
        {
            return this.DataAdapter.Update(dataSet, "LicenseKeys");
        }

        /// <summary>
        /// Wraps the single row in a one-element array and uses the array overload, so the same
        /// row-state rules apply. The result is 1 if the row was applied and 0 if it had no pending
        /// change.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow)
        {
            return this.DataAdapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }

        /// <summary>
        /// Applies only the listed rows, each according to its own RowState. Rows may come from the
        /// same table as other pending rows without those other rows being sent. An empty array
        /// sends nothing and returns 0.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows)
        {
            return this.DataAdapter.Update(dataRows);
        }

        /// <summary>
        /// Deletes directly in the database using the original value of every column, and returns
        /// the row count reported by ExecuteNonQuery. Nothing in a local DataTable is marked or
        /// removed by this call. Original_ID fills slot 0 alone. Each of the other 41 arguments
        /// fills two slots: an indicator holding 1 when the value is absent and 0 when present,
        /// followed by the value itself or DBNull.Value. The k-th such argument therefore lands in
        /// slots 2k-1 and 2k, ending at slots 81 and 82.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, global::System.Nullable<int> Original_UserID, global::System.Nullable<int> Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, global::System.Nullable<global::System.DateTime> Original_OrderDate, global::System.Nullable<global::System.DateTime> Original_ActivationDate, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate, global::System.Nullable<global::System.DateTime> Original_CreationDate, global::System.Nullable<int> Original_ActivationCount, string Original_OrderID, string Original_Comment, global::System.Nullable<global::System.DateTime> Original_MaintenanceRenewalDate, global::System.Nullable<bool> Original_MaintenancePlanNotification, global::System.Nullable<bool> Original_GenericLicense, global::System.Nullable<int> Original_ReleaseCount, global::System.Nullable<global::System.DateTime> Original_ReleaseDate, global::System.Nullable<int> Original_NumLicenses, global::System.Nullable<int> Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, global::System.Nullable<bool> Original_Disabled, String Original_AffiliateID, String Original_ReceiptID, global::System.Nullable<global::System.DateTime> Original_SubscriptionExpiryDate, global::System.Nullable<int> Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_Features, string Original_IP_Address, global::System.Nullable<long> Original_LicenseModel, global::System.Nullable<int> Original_SubscriptionDuration, global::System.Nullable<long> Original_OrderStatus, global::System.Nullable<int> Original_ComputerType, string Original_BundleID, string Original_LegacyKey, global::System.Nullable<int> Original_MaxReleaseCount, global::System.Nullable<int> Original_MaxReleasePeriodInDays, global::System.Nullable<int> Original_OrganizationID, global::System.Nullable<global::System.DateTime> Original_OfflineExpiryDate)
        {
            // The ID is a non-nullable int, so it is always bound as a value and gets no indicator
            // slot. That is why the pairs for the other columns start at slot 1 rather than slot
            // 0.
            this.DataAdapter.DeleteCommand.Parameters[0].Value = ((int)(Original_ID));
            // For string columns, null means absent. Original_ActivationKey = null sets slot 1 to
            // 1 and slot 2 to DBNull.Value. A value of "K1" sets slot 1 to 0 and slot 2 to "K1".
            // An empty string counts as present, so it gives indicator 0 and an empty value.
            if ((Original_ActivationKey == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[1].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[1].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[2].Value = ((string)(Original_ActivationKey));
            }
            // The computer key and computer ID follow the string rule in slots 3–4 and 5–6.
            // Swapping two of these blocks would put each value into the other column's parameter
            // without any error being raised.
            if ((Original_ComputerKey == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[3].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[3].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[4].Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerID == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[5].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[5].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[6].Value = ((string)(Original_ComputerID));
            }
            // Nullable value types check HasValue, so the present case comes first. The encoding
            // is still the same as for strings: UserID = 42 gives slot 7 = 0 and slot 8 = 42, and
            // a missing UserID gives slot 7 = 1 and slot 8 = DBNull.Value.
            if ((Original_UserID.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[7].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[8].Value = ((int)(Original_UserID.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[7].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((Original_ProductID.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[9].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[10].Value = ((int)(Original_ProductID.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[9].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((Original_MajorVersion == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[11].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[11].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[12].Value = ((string)(Original_MajorVersion));
            }
            if ((Original_MinorVersion == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[13].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[13].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[14].Value = ((string)(Original_MinorVersion));
            }
            // Date columns pass the DateTime taken from Value unchanged, so any time-of-day and
            // Kind on the original value go to the parameter as they are. A missing date is
            // encoded as indicator 1 and DBNull.Value in slots 15 and 16.
            if ((Original_OrderDate.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[15].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[16].Value = ((System.DateTime)(Original_OrderDate.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[15].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationDate.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[17].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[18].Value = ((System.DateTime)(Original_ActivationDate.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[17].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((Original_LastAccessedDate.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[19].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[20].Value = ((System.DateTime)(Original_LastAccessedDate.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[19].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((Original_CreationDate.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[21].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[22].Value = ((System.DateTime)(Original_CreationDate.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[21].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationCount.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[23].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[24].Value = ((int)(Original_ActivationCount.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[23].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            // OrderID and Comment are strings, so they return to the null-check form and use slots
            // 25–26 and 27–28.
            if ((Original_OrderID == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[25].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[25].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[26].Value = ((string)(Original_OrderID));
            }
            if ((Original_Comment == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[27].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[27].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[28].Value = ((string)(Original_Comment));
            }
            if ((Original_MaintenanceRenewalDate.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[29].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[30].Value = ((System.DateTime)(Original_MaintenanceRenewalDate.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[29].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            // Boolean columns bind the bool itself. A stored false is therefore a present value
            // with indicator 0, and only a missing value gets indicator 1. For example, false
            // gives slots 31/32 = 0/false, while no value gives 1/DBNull.Value.
            if ((Original_MaintenancePlanNotification.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[31].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[32].Value = ((bool)(Original_MaintenancePlanNotification.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[31].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((Original_GenericLicense.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[33].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[34].Value = ((bool)(Original_GenericLicense.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[33].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseCount.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[35].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[36].Value = ((int)(Original_ReleaseCount.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[35].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseDate.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[37].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[38].Value = ((System.DateTime)(Original_ReleaseDate.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[37].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            if ((Original_NumLicenses.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[39].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[40].Value = ((int)(Original_NumLicenses.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[39].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((Original_AvailableLicenses.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[41].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[42].Value = ((int)(Original_AvailableLicenses.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[41].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerName == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[43].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[44].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[43].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[44].Value = ((string)(Original_ComputerName));
            }
            if ((Original_ClientVersion == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[45].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[46].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[45].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[46].Value = ((string)(Original_ClientVersion));
            }
            if ((Original_Disabled.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[47].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[48].Value = ((bool)(Original_Disabled.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[47].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[48].Value = global::System.DBNull.Value;
            }
            // Original_AffiliateID and Original_ReceiptID are declared as String, which is the
            // same type as string. They follow the string rule in slots 49–50 and 51–52.
            if ((Original_AffiliateID == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[49].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[50].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[49].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[50].Value = ((string)(Original_AffiliateID));
            }
            if ((Original_ReceiptID == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[51].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[52].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[51].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[52].Value = ((string)(Original_ReceiptID));
            }
            if ((Original_SubscriptionExpiryDate.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[53].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[54].Value = ((System.DateTime)(Original_SubscriptionExpiryDate.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[53].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[54].Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingSeats.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[55].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[56].Value = ((int)(Original_FloatingSeats.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[55].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[56].Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingLicenseLocation == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[57].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[58].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[57].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[58].Value = ((string)(Original_FloatingLicenseLocation));
            }
            if ((Original_Features == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[59].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[60].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[59].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[60].Value = ((string)(Original_Features));
            }
            if ((Original_IP_Address == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[61].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[62].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[61].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[62].Value = ((string)(Original_IP_Address));
            }
            // LicenseModel and OrderStatus are bound as long and the surrounding columns as int.
            // Changing a parameter's type here without changing the delete command's parameter
            // definition could alter how the value is converted when the command runs.
            if ((Original_LicenseModel.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[63].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[64].Value = ((long)(Original_LicenseModel.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[63].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[64].Value = global::System.DBNull.Value;
            }
            if ((Original_SubscriptionDuration.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[65].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[66].Value = ((int)(Original_SubscriptionDuration.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[65].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[66].Value = global::System.DBNull.Value;
            }
            if ((Original_OrderStatus.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[67].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[68].Value = ((long)(Original_OrderStatus.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[67].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[68].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerType.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[69].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[70].Value = ((int)(Original_ComputerType.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[69].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[70].Value = global::System.DBNull.Value;
            }
            if ((Original_BundleID == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[71].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[72].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[71].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[72].Value = ((string)(Original_BundleID));
            }
            if ((Original_LegacyKey == null))
            {
                this.DataAdapter.DeleteCommand.Parameters[73].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[74].Value = global::System.DBNull.Value;
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[73].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[74].Value = ((string)(Original_LegacyKey));
            }
            if ((Original_MaxReleaseCount.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[75].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[76].Value = ((int)(Original_MaxReleaseCount.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[75].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[76].Value = global::System.DBNull.Value;
            }
            if ((Original_MaxReleasePeriodInDays.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[77].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[78].Value = ((int)(Original_MaxReleasePeriodInDays.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[77].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[78].Value = global::System.DBNull.Value;
            }
            if ((Original_OrganizationID.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[79].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[80].Value = ((int)(Original_OrganizationID.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[79].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[80].Value = global::System.DBNull.Value;
            }
            // This is the last pair. OfflineExpiryDate is the 41st paired argument, so by 2k-1 and
            // 2k it takes slots 81 and 82. Adding a column to the delete command means adding a
            // new block here at the matching positions.
            if ((Original_OfflineExpiryDate.HasValue == true))
            {
                this.DataAdapter.DeleteCommand.Parameters[81].Value = ((object)(0));
                this.DataAdapter.DeleteCommand.Parameters[82].Value = ((System.DateTime)(Original_OfflineExpiryDate.Value));
            }
            else
            {
                this.DataAdapter.DeleteCommand.Parameters[81].Value = ((object)(1));
                this.DataAdapter.DeleteCommand.Parameters[82].Value = global::System.DBNull.Value;
            }
            // The state is captured before any opening so that the finally block can tell whether
            // this method opened the connection. That prevents closing a connection the caller had
            // opened on purpose.
            ConnectionState previousConnectionState = this.DataAdapter.DeleteCommand.Connection.State;
            // ConnectionState is a flags enumeration, so the Open bit is tested with a bitwise AND
            // instead of an equality check. If the connection is already open, it is reused and
            // not opened a second time.
            if (((this.DataAdapter.DeleteCommand.Connection.State & ConnectionState.Open) 
                        != ConnectionState.Open))
            {
                this.DataAdapter.DeleteCommand.Connection.Open();
            }
            // ExecuteNonQuery returns the number of rows the statement affected. A result of 0
            // tells the caller that no row matched the given ID and original values.
            try
            {
                return this.DataAdapter.DeleteCommand.ExecuteNonQuery();
            }
            finally
            {
                // The connection is closed only when it was exactly Closed on entry, and this runs
                // whether the command succeeds or throws. For example, if the caller opened the
                // connection beforehand, it stays open. If it started closed, it is closed again
                // even when ExecuteNonQuery raises an exception.
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    this.DataAdapter.DeleteCommand.Connection.Close();
                }
            }
        }
    }
}
#pragma warning restore 1591
