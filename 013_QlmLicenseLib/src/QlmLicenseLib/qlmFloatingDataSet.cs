/*
 * Holds the rows of one typed DataTable nested inside a DataSet and gives typed access to them.
 * Rows come in through AddDbInfoRow, either as a finished row or as ten column values, and are
 * read back by position through the indexer. Four events keep their subscriber lists in private
 * delegate fields. Each event updates its list with a compare-and-swap loop, so adds and removes
 * from different threads do not overwrite each other.
 */
namespace QlmLicenseLib {
    using System;
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class qlmFloatingDataSet : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class DbInfoDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            /// <summary>
            /// Backing store for DbInfoRowChanging; null means no subscribers. The four handler
            /// fields are hidden from the debugger and change only through the add and remove loops
            /// below.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            private DbInfoRowChangeEventHandler changingHandler;
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            private DbInfoRowChangeEventHandler changedHandler;
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            private DbInfoRowChangeEventHandler dbInfoRowDeletingHandler;
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            private DbInfoRowChangeEventHandler dbInfoRowDeletedHandler;
            
            /// <summary>
            /// Returns the row at a zero-based position in Rows, cast to DbInfoRow; an index
            /// outside 0 to Rows.Count minus 1 makes Rows[index] throw IndexOutOfRangeException.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DbInfoRow this[int index] {
                get {
                    // The cast throws InvalidCastException if the stored row is not a DbInfoRow.
                    return ((DbInfoRow)(this.Rows[index]));
                }
            }
            
            /// <summary>
            /// The same lock-free pattern is used by all four events; only the backing field
            /// differs.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowChanging {
                add {
                    // Take a snapshot of the list; the loop below publishes a new list only if
                    // nobody replaced this snapshot in the meantime.
                    DbInfoRowChangeEventHandler current = this.changingHandler;
                    DbInfoRowChangeEventHandler original;
                    do {
                        original = current;
                        // Delegate.Combine returns a new delegate and leaves original untouched:
                        // with original null the result is just value, and with two handlers
                        // already present it holds three.
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(original, value)));
                        // CompareExchange writes combined only if the field still equals original,
                        // and returns what was there. If thread A and thread B both read the same
                        // list, only one swap succeeds; the other gets the new list back, loops,
                        // and combines onto it, so neither handler is lost.
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.changingHandler, combined, original);
                    } while (((object)(current)) != ((object)(original)));
                }
                // Delegate.Remove drops the last occurrence of value; if value is not subscribed,
                // the list comes back unchanged and the swap is a no-op. Removing the only handler
                // leaves the field null.
                remove {
                    DbInfoRowChangeEventHandler current = this.changingHandler;
                    DbInfoRowChangeEventHandler original;
                    do {
                        original = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(original, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.changingHandler, reduced, original);
                    } while (((object)(current)) != ((object)(original)));
                }
            }
            
            /// <summary>
            /// Same compare-and-swap add and remove as DbInfoRowChanging, on changedHandler.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowChanged {
                add {
                    DbInfoRowChangeEventHandler current = this.changedHandler;
                    DbInfoRowChangeEventHandler original;
                    do {
                        original = current;
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(original, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.changedHandler, combined, original);
                    } while (((object)(current)) != ((object)(original)));
                }
                remove {
                    DbInfoRowChangeEventHandler current = this.changedHandler;
                    DbInfoRowChangeEventHandler original;
                    do {
                        original = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(original, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.changedHandler, reduced, original);
                    } while (((object)(current)) != ((object)(original)));
                }
            }
            
            /// <summary>
            /// Same compare-and-swap add and remove, on dbInfoRowDeletingHandler.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowDeleting {
                add {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowDeletingHandler;
                    DbInfoRowChangeEventHandler original;
                    do {
                        original = current;
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(original, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowDeletingHandler, combined, original);
                    } while (((object)(current)) != ((object)(original)));
                }
                remove {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowDeletingHandler;
                    DbInfoRowChangeEventHandler original;
                    do {
                        original = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(original, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowDeletingHandler, reduced, original);
                    } while (((object)(current)) != ((object)(original)));
                }
            }
            
            /// <summary>
            /// Same compare-and-swap add and remove, on dbInfoRowDeletedHandler.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event DbInfoRowChangeEventHandler DbInfoRowDeleted {
                add {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowDeletedHandler;
                    DbInfoRowChangeEventHandler original;
                    do {
                        original = current;
                        DbInfoRowChangeEventHandler combined = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Combine(original, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowDeletedHandler, combined, original);
                    } while (((object)(current)) != ((object)(original)));
                }
                remove {
                    DbInfoRowChangeEventHandler current = this.dbInfoRowDeletedHandler;
                    DbInfoRowChangeEventHandler original;
                    do {
                        original = current;
                        DbInfoRowChangeEventHandler reduced = ((DbInfoRowChangeEventHandler)(global::System.Delegate.Remove(original, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.dbInfoRowDeletedHandler, reduced, original);
                    } while (((object)(current)) != ((object)(original)));
                }
            }
            
            /// <summary>
            /// Adds a row the caller already built. Rows.Add throws if the row already belongs to a
            /// table or breaks a constraint the table holds.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void AddDbInfoRow(DbInfoRow row) {
                this.Rows.Add(row);
            }
            
            /// <summary>
            /// Builds a row from ten values, adds it, and returns it so the caller can keep a typed
            /// reference.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DbInfoRow AddDbInfoRow(int ID, string DbVersion, System.DateTime LastDbUpdate, string ActivationKey, string ComputerKey, string ComputerID, string DbPath, string UserData1, int MajorVersion, int MinorVersion) {
                // NewRow gives a detached row with this table's columns; it does not join Rows
                // until the Add below.
                DbInfoRow rowDbInfoRow = ((DbInfoRow)(this.NewRow()));
                // The order here must match the table's column order, since ItemArray assigns by
                // position: ID goes to column 0 and MinorVersion to column 9.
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
                // Setting ItemArray converts and checks each value against its column; an array
                // longer than the column count throws, and a value of the wrong type fails here
                // before the row is added.
                rowDbInfoRow.ItemArray = columnValuesArray;
                // Any constraint violation surfaces here, after the values are set, leaving the
                // row detached.
                this.Rows.Add(rowDbInfoRow);
                return rowDbInfoRow;
            }
        }
    }
}
