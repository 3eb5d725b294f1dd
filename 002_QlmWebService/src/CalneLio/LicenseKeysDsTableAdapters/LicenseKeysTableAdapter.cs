namespace CalneLio.LicenseKeysDsTableAdapters {

    public partial class LicenseKeysTableAdapter : System.ComponentModel.Component {

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(LicenseKeysDs.LicenseKeysDataTable dataTable) {
            this.DataAdapter.SelectCommand = this.CommandCollection[0];
            if (this.ClearBeforeFill) {
                dataTable.Clear();
            }
            return this.DataAdapter.Fill(dataTable);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetData() {
            this.DataAdapter.SelectCommand = this.CommandCollection[0];
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillBy(LicenseKeysDs.LicenseKeysDataTable dataTable, string ActivationKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[10];
            if (ActivationKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ActivationKey;
            }
            if (this.ClearBeforeFill) {
                dataTable.Clear();
            }
            return this.DataAdapter.Fill(dataTable);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetMaintenancePlanData(string ActivationKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[10];
            if (ActivationKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ActivationKey;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillByActivationKey(LicenseKeysDs.LicenseKeysDataTable dataTable, string ActivationKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[11];
            if (ActivationKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ActivationKey;
            }
            if (this.ClearBeforeFill) {
                dataTable.Clear();
            }
            return this.DataAdapter.Fill(dataTable);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetDataByActivationKey(string ActivationKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[11];
            if (ActivationKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ActivationKey;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetActivationKeyFromComputerKey(string ComputerKey, string ComputerID) {
            this.DataAdapter.SelectCommand = this.CommandCollection[12];
            if (ComputerKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ComputerKey;
            }
            if (ComputerID == null) {
                this.DataAdapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[1].Value = ComputerID;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetActivationKeyFromLegacyKey(string LegacyKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[13];
            if (LegacyKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = LegacyKey;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetActivationKeyFromUserData(string UserData1) {
            this.DataAdapter.SelectCommand = this.CommandCollection[14];
            if (UserData1 == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = UserData1;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetDataByOrderID(string OrderID) {
            this.DataAdapter.SelectCommand = this.CommandCollection[16];
            if (OrderID == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = OrderID;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetDataByReceiptID(string ReceiptID) {
            this.DataAdapter.SelectCommand = this.CommandCollection[17];
            if (ReceiptID == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ReceiptID;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetEmptyRow() {
            this.DataAdapter.SelectCommand = this.CommandCollection[18];
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetExpiredLicenses(System.Nullable<System.DateTime> SubscriptionExpiryDate, System.Nullable<System.DateTime> OrderDate, System.Nullable<System.DateTime> OrderDate1) {
            this.DataAdapter.SelectCommand = this.CommandCollection[19];
            if (SubscriptionExpiryDate.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = SubscriptionExpiryDate.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            }
            if (OrderDate.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[1].Value = OrderDate.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
            }
            if (OrderDate1.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[2].Value = OrderDate1.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[2].Value = System.DBNull.Value;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetLicenseByUserIDAndProductID(System.Nullable<int> UserID, System.Nullable<int> ProductID, System.Nullable<System.DateTime> SubscriptionExpiryDate, System.Nullable<System.DateTime> SubscriptionExpiryDate1) {
            this.DataAdapter.SelectCommand = this.CommandCollection[21];
            if (UserID.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = UserID.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            }
            if (ProductID.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[1].Value = ProductID.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
            }
            if (SubscriptionExpiryDate.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[2].Value = SubscriptionExpiryDate.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[2].Value = System.DBNull.Value;
            }
            if (SubscriptionExpiryDate1.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[3].Value = SubscriptionExpiryDate1.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[3].Value = System.DBNull.Value;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetLicenseInfo(string ActivationKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[22];
            if (ActivationKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ActivationKey;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetLicensesByOrganizationIDAndProductID(System.Nullable<int> OrganizationID, System.Nullable<int> ProductID, System.Nullable<System.DateTime> SubscriptionExpiryDate) {
            this.DataAdapter.SelectCommand = this.CommandCollection[23];
            if (OrganizationID.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = OrganizationID.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            }
            if (ProductID.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[1].Value = ProductID.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
            }
            if (SubscriptionExpiryDate.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[2].Value = SubscriptionExpiryDate.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[2].Value = System.DBNull.Value;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetMaintenancePlanRenewalDate(string ActivationKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[24];
            if (ActivationKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ActivationKey;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetMaintenancePlanRenewalDateByComputerKey(string ComputerKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[25];
            if (ComputerKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ComputerKey;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetNonInstalledOrders(System.Nullable<System.DateTime> MinOrderDate, System.Nullable<System.DateTime> MaxOrderDate, System.Nullable<long> LicenseModel) {
            this.DataAdapter.SelectCommand = this.CommandCollection[26];
            if (MinOrderDate.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = MinOrderDate.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            }
            if (MaxOrderDate.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[1].Value = MaxOrderDate.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
            }
            if (LicenseModel.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[2].Value = LicenseModel.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[2].Value = System.DBNull.Value;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetProductProperties(string ActivationKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[28];
            if (ActivationKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ActivationKey;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetRevokedLicenses(System.Nullable<System.DateTime> OrderDate, System.Nullable<System.DateTime> OrderDate1) {
            this.DataAdapter.SelectCommand = this.CommandCollection[29];
            if (OrderDate.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = OrderDate.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            }
            if (OrderDate1.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[1].Value = OrderDate1.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetSubscriptionExpiryDate(string ActivationKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[30];
            if (ActivationKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ActivationKey;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetSubscriptionExpiryDateByComputerKey(string ComputerKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[31];
            if (ComputerKey == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ComputerKey;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetTrialLicensesPerComputerAndProduct(string ComputerID, string ComputerName, System.Nullable<int> ProductID, string ActivationKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[32];
            if (ComputerID == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ComputerID;
            }
            if (ComputerName == null) {
                this.DataAdapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[1].Value = ComputerName;
            }
            if (ProductID.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[2].Value = ProductID.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[2].Value = System.DBNull.Value;
            }
            if (ActivationKey == null) {
                this.DataAdapter.SelectCommand.Parameters[3].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[3].Value = ActivationKey;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual LicenseKeysDs.LicenseKeysDataTable GetTrialLicensesPerComputerIDAndProduct(string ComputerID, System.Nullable<int> ProductID, string ActivationKey) {
            this.DataAdapter.SelectCommand = this.CommandCollection[33];
            if (ComputerID == null) {
                this.DataAdapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[0].Value = ComputerID;
            }
            if (ProductID.HasValue) {
                this.DataAdapter.SelectCommand.Parameters[1].Value = ProductID.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
            }
            if (ActivationKey == null) {
                this.DataAdapter.SelectCommand.Parameters[2].Value = System.DBNull.Value;
            } else {
                this.DataAdapter.SelectCommand.Parameters[2].Value = ActivationKey;
            }
            LicenseKeysDs.LicenseKeysDataTable dataTable = new LicenseKeysDs.LicenseKeysDataTable();
            this.DataAdapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(LicenseKeysDs.LicenseKeysDataTable dataTable) {
            return this.DataAdapter.Update(dataTable);
        }
    }
}
