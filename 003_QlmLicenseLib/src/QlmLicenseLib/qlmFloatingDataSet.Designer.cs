namespace QlmLicenseLib {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class qlmFloatingDataSet : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class DbInfoDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DbInfoRow this[int index] {
                get {
                    return ((DbInfoRow)(this.Rows[index]));
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowChanging {
                add {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowChangingHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowChangingHandler, combined, previous);
                    } while (current != previous);
                }
                remove {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowChangingHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowChangingHandler, reduced, previous);
                    } while (current != previous);
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowChanged {
                add {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowChangedHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowChangedHandler, combined, previous);
                    } while (current != previous);
                }
                remove {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowChangedHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowChangedHandler, reduced, previous);
                    } while (current != previous);
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowDeleting {
                add {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowDeletingHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowDeletingHandler, combined, previous);
                    } while (current != previous);
                }
                remove {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowDeletingHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowDeletingHandler, reduced, previous);
                    } while (current != previous);
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowDeleted {
                add {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowDeletedHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowDeletedHandler, combined, previous);
                    } while (current != previous);
                }
                remove {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowDeletedHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowDeletedHandler, reduced, previous);
                    } while (current != previous);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void AddDbInfoRow(DbInfoRow row) {
                this.Rows.Add(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DbInfoRow AddDbInfoRow(int ID, string DbVersion, System.DateTime LastDbUpdate, string ActivationKey, string ComputerKey, string ComputerID, string DbPath, string UserData1, int MajorVersion, int MinorVersion) {
                DbInfoRow rowDbInfoRow = ((DbInfoRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        ID,
                        DbVersion,
                        LastDbUpdate,
                        ActivationKey,
                        ComputerKey,
                        ComputerID,
                        DbPath,
                        UserData1,
                        MajorVersion,
                        MinorVersion};
                rowDbInfoRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowDbInfoRow);
                return rowDbInfoRow;
            }
        }
    }
}
