/*
 * Part of a typed DataSet whose nested DbInfo table stores records with ten columns: ID, database
 * version, last update time, activation and computer keys, computer ID, database path, user data,
 * and major and minor version numbers. Callers read rows by position through a typed indexer. They
 * add rows either by passing a DbInfoRow already made for this table or by passing the ten values,
 * which are packed into a new row. Four events carry row notifications, and each keeps its
 * handlers in its own delegate field, updated without locks.
 */
namespace QlmLicenseLib {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class qlmFloatingDataSet : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class DbInfoDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            /// <summary>
            /// Casts the untyped row at this position to DbInfoRow. Valid positions run from 0 to
            /// Rows.Count - 1, so with 3 rows, index 3 throws.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DbInfoRow this[int index] {
                get {
                    return ((DbInfoRow)(this.Rows[index]));
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowChanging {
                // Adds the handler without a lock. It reads the current delegate, builds a
                // combined one, and publishes it only if the field still holds what was read.
                add {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowChangingHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(previous, value)));
                        // CompareExchange returns the field's value before the swap. If another
                        // thread changed the field after it was read, that value differs from
                        // previous, the swap does not happen, and the loop retries from the newer
                        // delegate. Without this retry, one of two concurrent subscribers could be
                        // lost.
                        current = global::System.Threading.Interlocked.CompareExchange<DbInfoRowChangeEventHandler>(ref this.dbInfoRowChangingHandler, combined, previous);
                    } while (((object)(current)) != ((object)(previous)));
                }
                // Removal follows the same compare-and-retry pattern. When the last handler is
                // removed, Remove returns null and the field is cleared.
                remove {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowChangingHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange<DbInfoRowChangeEventHandler>(ref this.dbInfoRowChangingHandler, reduced, previous);
                    } while (((object)(current)) != ((object)(previous)));
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowChanged {
                // Same lock-free subscription as DbInfoRowChanging, applied to
                // dbInfoRowChangedHandler.
                add {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowChangedHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange<DbInfoRowChangeEventHandler>(ref this.dbInfoRowChangedHandler, combined, previous);
                    } while (((object)(current)) != ((object)(previous)));
                }
                remove {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowChangedHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange<DbInfoRowChangeEventHandler>(ref this.dbInfoRowChangedHandler, reduced, previous);
                    } while (((object)(current)) != ((object)(previous)));
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowDeleting {
                // Same lock-free subscription, storing handlers in dbInfoRowChangeHandler.
                add {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowChangeHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange<DbInfoRowChangeEventHandler>(ref this.dbInfoRowChangeHandler, combined, previous);
                    } while (((object)(current)) != ((object)(previous)));
                }
                remove {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowChangeHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange<DbInfoRowChangeEventHandler>(ref this.dbInfoRowChangeHandler, reduced, previous);
                    } while (((object)(current)) != ((object)(previous)));
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowDeleted {
                // Same lock-free subscription, applied to dbInfoRowDeletedHandler.
                add {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowDeletedHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange<DbInfoRowChangeEventHandler>(ref this.dbInfoRowDeletedHandler, combined, previous);
                    } while (((object)(current)) != ((object)(previous)));
                }
                remove {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowDeletedHandler;
                    DbInfoRowChangeEventHandler previous;
                    do {
                        previous = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(previous, value)));
                        current = global::System.Threading.Interlocked.CompareExchange<DbInfoRowChangeEventHandler>(ref this.dbInfoRowDeletedHandler, reduced, previous);
                    } while (((object)(current)) != ((object)(previous)));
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
                // NewRow gives a detached row shaped by this table's columns. The cast expects the
                // table to create DbInfoRow instances.
                DbInfoRow rowDbInfoRow = ((DbInfoRow)(this.NewRow()));
                // The array position decides the target column: index 0 goes to the first column
                // and index 9 to the tenth. Swapping MajorVersion and MinorVersion here would
                // silently store them in each other's columns.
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
                // ItemArray writes every column in one call. A value that cannot be converted to
                // its column's type raises an exception, and so does an array longer than the
                // column count.
                rowDbInfoRow.ItemArray = columnValuesArray;
                // The row joins the table only at this point, which raises the table's row-change
                // notifications. If Add fails, for example on a constraint violation, the row is
                // not added to the table.
                this.Rows.Add(rowDbInfoRow);
                // Returns the added row so the caller can keep working with it through its typed
                // properties.
                return rowDbInfoRow;
            }
        }
    }
}
