/*
 * Builds the table adapter's set of 25 OleDb text commands over the Customers table and the
 * Registration, Users, ComputerKeys and PurchaseOrders tables it joins to, and stores them in the
 * commandArray field. InitCommands creates each command, attaches the object the Connection
 * property returns at that moment, sets its SQL text and adds parameter definitions whose values
 * start out null. The first few commands cover a customer row's lifecycle: counting, inserting,
 * updating, deleting and fetching. The rest are lookup and reporting queries joining customers to
 * registrations, users, computer keys and purchase orders. Nothing here opens the connection,
 * assigns parameter values or executes a command; that happens wherever the array entries are used
 * later.
 */
namespace CalneLio.CustomersDsTableAdapters {
    public partial class CustomersTableAdapter : global::System.ComponentModel.Component {

        /// <summary>
        /// InitCommands fills commandArray from scratch: it allocates a fresh array and builds
        /// every command in index order, so calling it again replaces all earlier command objects
        /// rather than adding to them. The DebuggerNonUserCode attribute makes the debugger treat
        /// this method as non-user code under Just My Code, so stepping passes over it. The
        /// GeneratedCode attribute marks it as tool output for analyzers and code metrics.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommands() {
            // Allocates exactly 25 slots, indexes 0 to 24, and every slot is filled below. Any
            // code that reads commandArray by index depends on these positions, so inserting,
            // removing or reordering a command shifts the meaning of every later index.
            this.commandArray = new global::System.Data.OleDb.OleDbCommand[25];
            // Each command is built with the same three steps: construct it, attach the
            // connection, then set its text and type. Parameters are added only after the text is
            // set.
            this.commandArray[0] = new global::System.Data.OleDb.OleDbCommand();
            // Assigns the connection object the Connection property returns right now. Each
            // command keeps that reference, so a different connection object supplied later
            // reaches these commands only if InitCommands runs again or the commands are updated.
            this.commandArray[0].Connection = this.Connection;
            // Returns a single row holding a count. The count is 0 when no customer has the given
            // code, and it is 0 or 1 when CustomerCode values are unique. No parameter is added to
            // this command here, so @CustomerCode must get a value before it runs.
            this.commandArray[0].CommandText = "SELECT count(*) FROM Customers WHERE (CustomerCode = @CustomerCode)";
            // CommandType.Text sends CommandText to the provider as a literal SQL statement, not
            // as the name of a stored procedure. Every command in the array uses this setting.
            this.commandArray[0].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[1] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[1].Connection = this.Connection;
            // Inserts one customer row with 20 named columns. Any Customers column left out of the
            // list takes its database default or NULL, and a duplicate CustomerCode succeeds or
            // fails according to the table's own key constraints.
            this.commandArray[1].CommandText = "INSERT INTO Customers(CustomerCode, Name, Address, City, StateProv, PostalCode, Phon" +
                "e, CustomMessage, DateCreated, DateModified, Country, ExternalNumber, ExternalTy" +
                "pe, RestrictAccess, CompressFileXfer, NotifyLogNames, NotifyEmails, QlmVersion, " +
                "WinQlmVersion, RegType) VALUES (@CustomerCode, @Name, @Address, @City, @StateProv, " +
                "@PostalCode, @Phone, @CustomMessage, @DateCreated, @DateModified, @Country, @Exte" +
                "rnalNumber, @ExternalType, @RestrictAccess, @CompressFileXfer, @NotifyLogNames, @" +
                "NotifyEmails, @QlmVersion, @WinQlmVersion, @RegType)";
            this.commandArray[1].CommandType = global::System.Data.CommandType.Text;
            // The OleDbParameter constructor arguments are: name, provider type, maximum size,
            // direction, precision, scale, source column, source row version, source-column null
            // mapping and initial value. The initial value is null, so a caller or a data adapter
            // must supply Value. DataRowVersion.Current means that, when a DataRow feeds the
            // parameter, the row's edited value is sent rather than the value it was loaded with.
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Name", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomerCode", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerCode", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Address", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("City", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "City", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("StateProv", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "StateProv", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PostalCode", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "PostalCode", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Phone", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "Phone", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomMessage", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "CustomMessage", global::System.Data.DataRowVersion.Current, false, null));
            // DateCreated and DateModified are declared as VarWChar of up to 50 characters, so
            // these values travel as text, not as OleDb date values.
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DateCreated", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "DateCreated", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DateModified", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "DateModified", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExternalNumber", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ExternalNumber", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExternalType", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ExternalType", global::System.Data.DataRowVersion.Current, false, null));
            // For fixed-size types such as Boolean and Integer, a size of 0 is used because the
            // type itself fixes the width.
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RestrictAccess", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RestrictAccess", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CompressFileXfer", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "CompressFileXfer", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RegUserPk", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RegUserPk", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NotifyEmails", global::System.Data.OleDb.OleDbType.VarWChar, 40, global::System.Data.ParameterDirection.Input, 0, 0, "NotifyEmails", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("QlmVersion", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "QlmVersion", global::System.Data.DataRowVersion.Current, false, null));
            // OleDbType.Date corresponds to the OLE Automation date type, which holds both a date
            // and a time of day.
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpireDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ExpireDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RegType", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RegType", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NotifyLogNames", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "NotifyLogNames", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("FeatureType", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "FeatureType", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("WinQlmVersion", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "WinQlmVersion", global::System.Data.DataRowVersion.Current, false, null));
            // QlmLicenseKey has the largest text size in this command, 1000 characters. The other
            // string parameters range from 20 to 255.
            this.commandArray[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("QlmLicenseKey", global::System.Data.OleDb.OleDbType.VarWChar, 1000, global::System.Data.ParameterDirection.Input, 0, 0, "QlmLicenseKey", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[2].Connection = this.Connection;
            // Rewrites all 20 listed columns of the matching row, including CustomerCode itself.
            // Because the WHERE clause compares against @Original_CustomerCode, a row whose code
            // was edited is still found by its old code, provided that parameter carries the
            // pre-edit value. Zero rows are affected when no row has that original code.
            this.commandArray[2].CommandText = "UPDATE Customers SET CustomerCode = @CustomerCode, Name = @Name, Address = @Address" +
                ", City = @City, StateProv = @StateProv, PostalCode = @PostalCode, Phone = @Phone" +
                ", CustomMessage = @CustomMessage, DateCreated = @DateCreated, DateModified = @Da" +
                "teModified, Country = @Country, ExternalNumber = @ExternalNumber, ExternalType = " +
                "@ExternalType, RestrictAccess = @RestrictAccess, CompressFileXfer = @CompressFile" +
                "Xfer, NotifyLogNames = @NotifyLogNames, NotifyEmails = @NotifyEmails, QlmVersion " +
                "= @QlmVersion, WinQlmVersion = @WinQlmVersion, RegType = @RegType WHERE (Customer" +
                "Code = @Original_CustomerCode)";
            this.commandArray[2].CommandType = global::System.Data.CommandType.Text;
            // These parameter definitions repeat the names, types, sizes and Current row version
            // used by the insert command, so both commands read the same edited values from a row.
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Name", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomerCode", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerCode", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Address", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("City", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "City", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("StateProv", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "StateProv", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PostalCode", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "PostalCode", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Phone", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "Phone", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomMessage", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "CustomMessage", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DateCreated", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "DateCreated", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DateModified", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "DateModified", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExternalNumber", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ExternalNumber", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExternalType", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ExternalType", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RestrictAccess", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RestrictAccess", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CompressFileXfer", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "CompressFileXfer", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RegUserPk", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RegUserPk", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NotifyEmails", global::System.Data.OleDb.OleDbType.VarWChar, 40, global::System.Data.ParameterDirection.Input, 0, 0, "NotifyEmails", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("QlmVersion", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "QlmVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpireDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ExpireDate", global::System.Data.DataRowVersion.Current, false, null));
            // AccessKeyPk is declared only in this update's parameter list; the insert's list has
            // no parameter by that name.
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AccessKeyPk", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AccessKeyPk", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RegType", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RegType", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NotifyLogNames", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "NotifyLogNames", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("FeatureType", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "FeatureType", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("WinQlmVersion", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "WinQlmVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("QlmLicenseKey", global::System.Data.OleDb.OleDbType.VarWChar, 1000, global::System.Data.ParameterDirection.Input, 0, 0, "QlmLicenseKey", global::System.Data.DataRowVersion.Current, false, null));
            // The delete command is the only one whose single parameter reads
            // DataRowVersion.Original. When a DataRow supplies that parameter, its value is the
            // one the row had when it was loaded or last accepted, not any pending edit.
            this.commandArray[3] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[3].Connection = this.Connection;
            // Deletes every Customers row whose code equals the supplied original code. That is
            // none when the code is absent, and more than one only if codes repeat.
            this.commandArray[3].CommandText = "DELETE FROM Customers WHERE (CustomerCode = @Original_CustomerCode)";
            this.commandArray[3].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[3].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AccessKeyPk", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AccessKeyPk", global::System.Data.DataRowVersion.Original, false, null));
            this.commandArray[4] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[4].Connection = this.Connection;
            // Returns every customer with the same 20 columns the insert and update write, sorted
            // by CustomerCode. It takes no parameters and returns an empty result when the table
            // is empty.
            this.commandArray[4].CommandText = "SELECT     CustomerCode, Name, Address, City, StateProv, PostalCode, Phone, " +
                "CustomMessage, DateCreated, DateModified, Country, ExternalNumber, ExternalType," +
                " RestrictAccess, CompressFileXfer, NotifyLogNames, NotifyEmails, QlmVersion, Win" +
                "QlmVersion, RegType FROM Customers ORDER BY CustomerCode";
            this.commandArray[4].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[5] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[5].Connection = this.Connection;
            // Fetches the full 20-column row for one customer. The result has zero rows when the
            // code is absent; the line breaks and extra spaces in the text are just whitespace to
            // SQL.
            this.commandArray[5].CommandText = "SELECT CustomerCode, Name, Address, City, StateProv, PostalCode, Phone, CustomMess" +
                "age, DateCreated, DateModified, Country, ExternalNumber, ExternalType, RestrictA" +
                "ccess, CompressFileXfer, NotifyLogNames, NotifyEmails, QlmVersion, WinQlmVersion" +
                ", RegType \r\nFROM        Customers WHERE (CustomerCode = @CustomerCode)";
            this.commandArray[5].CommandType = global::System.Data.CommandType.Text;
            // Reads CustomerCode from the Original row version, so a row whose code has been
            // edited but not yet accepted is still looked up by the code it was loaded with.
            this.commandArray[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomerCode", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerCode", global::System.Data.DataRowVersion.Original, false, null));
            this.commandArray[6] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[6].Connection = this.Connection;
            // Returns only the CustomerCode column. An empty result means the code does not exist,
            // which lets the command serve as an existence test without transferring the whole
            // row.
            this.commandArray[6].CommandText = "SELECT CustomerCode FROM Customers WHERE (CustomerCode = @CustomerCode)";
            this.commandArray[6].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserPk", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserPk", global::System.Data.DataRowVersion.Original, false, null));
            this.commandArray[7] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[7].Connection = this.Connection;
            // Returns up to 20 customer codes that have at least one registration whose OrderType
            // is the Unicode literal Order. There is no ORDER BY, so which 20 rows come back is up
            // to the database. Because it is an inner join without DISTINCT, a customer with three
            // such registrations can appear three times.
            this.commandArray[7].CommandText = "SELECT TOP (20) Customers.CustomerCode FROM \r\nCustomers INNER JOIN Registration ON " +
                "Customers.CustomerCode = Registration.CustomerCode WHERE (Registration.OrderType" +
                " = N\'Order\')";
            this.commandArray[7].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[8] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[8].Connection = this.Connection;
            // Lists each customer that has at least one registration for the given RegUserPk. The
            // GROUP BY on code and name collapses the duplicates the join produces: a customer
            // with five registrations for that user yields one row, not five.
            this.commandArray[8].CommandText = "SELECT     Customers.CustomerCode, Customers.Name\r\nFROM         Customers INNE" +
                "R JOIN\r\n                      Registration ON Customers.CustomerCode = Registrat" +
                "ion.CustomerCode WHERE (Registration.RegUserPk = @RegUserPk) GROUP BY Customers.C" +
                "ustomerCode, Customers.Name";
            this.commandArray[8].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[8].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RegUserPk", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RegUserPk", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[9] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[9].Connection = this.Connection;
            // For each customer with registrations under the given AccessKeyPk, returns its code,
            // name, DateModified and the number of those registrations. For example, three
            // matching Registration rows for one customer give RegCount 3. Customers with no
            // matching registrations produce no row at all, not a row with 0.
            this.commandArray[9].CommandText = "SELECT        Customers.CustomerCode, Customers.Name, Customers.DateModified," +
                "  COUNT(Registration.Pk) AS RegCount FROM            Customers INNER JOIN          " +
                "    Registration ON Customers.CustomerCode = Registration.CustomerCode WHERE       " +
                " (Registration.AccessKeyPk = @AccessKeyPk) GROUP BY Customers.CustomerCode, Custom" +
                "ers.Name, Customers.DateModified";
            this.commandArray[9].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomerCode", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerCode", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[10] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[10].Connection = this.Connection;
            // Same shape as the existence query at index 6: the result is one CustomerCode row
            // when the code exists and an empty result when it does not.
            this.commandArray[10].CommandText = "SELECT        CustomerCode\r\nFROM            Customers\r\nWHERE        (CustomerC" +
                "ode = @CustomerCode)";
            this.commandArray[10].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomerCode", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerCode", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[11] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[11].Connection = this.Connection;
            // Counts distinct RegUserPk values among one customer's registrations. For example,
            // registrations with RegUserPk 5, 5 and 7 give RegCount 2. Because of the inner join
            // and GROUP BY, a customer with no registrations yields no row rather than a count of
            // 0.
            this.commandArray[11].CommandText = "SELECT        Customers.CustomerCode, Customers.Name, Customers.DateModified" +
                ", COUNT(DISTINCT Registration.RegUserPk) AS RegCount\r\nFROM            Customers I" +
                "NNER JOIN\r\n                         Registration ON Customers.CustomerCode = Regi" +
                "stration.CustomerCode\r\nWHERE        (Customers.CustomerCode = @CustomerCode) GRO" +
                "UP BY Customers.CustomerCode, Customers.Name, Customers.DateModified";
            this.commandArray[11].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[12] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[12].Connection = this.Connection;
            // Returns at most one RegUserPk for the given e-mail. Rows whose LicType is NULL are
            // excluded along with the generated ones, because comparing NULL with <> is unknown in
            // SQL rather than true. With several matches and no ORDER BY, which one is returned is
            // not fixed.
            this.commandArray[12].CommandText = "SELECT        TOP (1) RegUserPk\r\nFROM            Registration\r\nWHERE        (E-mai" +
                "l = @Email) AND (LicType <> \'generated\')";
            this.commandArray[12].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[13] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[13].Connection = this.Connection;
            // Counts registrations with RegUserPk 0 and FeatureType restricted, grouped by the
            // owning customer's RestrictAccess flag. The result has one row per distinct flag
            // value present, so at most one row each for true, false and NULL. COUNT on AccessKey
            // skips registrations whose AccessKey is NULL.
            this.commandArray[13].CommandText = "SELECT     COUNT(Registration.AccessKey) AS RestrictedCount, Customers.Restrict" +
                "Access FROM Customers INNER JOIN Registration\r\nON Customers.CustomerCode = Regi" +
                "stration.CustomerCode WHERE (RegUserPk = 0) AND (FeatureType = \'restricted\') GRO" +
                "UP BY Customers.RestrictAccess";
            this.commandArray[13].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[14] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[14].Connection = this.Connection;
            // Groups by PO as well as by CustomerCode even though PO is not selected, so a
            // customer gets one row per distinct PO. For example, registrations under two POs give
            // that customer two rows, each with its own distinct-user count.
            this.commandArray[14].CommandText = "SELECT COUNT(DISTINCT RegUserPk) AS RegCount, Customers.CustomerCode AS CustomerCod" +
                "e\r\n FROM Registration INNER JOIN Customers ON Registration.CustomerCode = Custo" +
                "mers.CustomerCode GROUP BY PO, Customers.CustomerCode";
            this.commandArray[14].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[15] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[15].Connection = this.Connection;
            // Matches customers whose code or name contains SearchFor anywhere. For example, ab
            // matches a name such as Cabot. An empty SearchFor turns each pattern into %%, which
            // matches every non-null value. Percent or underscore characters inside SearchFor act
            // as LIKE wildcards, not literal characters.
            this.commandArray[15].CommandText = "SELECT DISTINCT CustomerCode, Name, DateModified, CustomMessage FROM Customers\r\nWHE" +
                "RE (CustomerCode LIKE \'%\' + @SearchFor + \'%\') OR (Name LIKE \'%\' + @SearchFor + " +
                "\'%\') ORDER BY CustomerCode";
            this.commandArray[15].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[16] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[16].Connection = this.Connection;
            // The later inner join needs a computerkeys row whose RegUserPk matches a
            // registration, so despite the left join only customers with such a row are returned.
            // The LIKE pattern has no wildcard, so it selects a single fixed customer code.
            // DISTINCT removes the repeats the joins produce.
            this.commandArray[16].CommandText = "SELECT DISTINCT customers.CustomerCode, customers.Name \r\nFROM         customers LE" +
                "FT OUTER JOIN\r\n                      computerkeys ON customers.CustomerCode = com" +
                "puterkeys.CustomerCode INNER JOIN\r\n                      registration ON computerk" +
                "eys.RegUserPk = registration.RegUserPk Where customers.CustomerCode like \'samplecorp\'" +
                "";
            this.commandArray[16].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[17] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[17].Connection = this.Connection;
            // Counts one customer's distinct registrations for one user. As an aggregate without
            // GROUP BY, it always returns exactly one row, and that row holds 0 when nothing
            // matches.
            this.commandArray[17].CommandText = "SELECT     COUNT(DISTINCT Registration.Pk) AS RegCount\r\nFROM         Customers INN" +
                "ER JOIN\r\n                      Registration ON Customers.CustomerCode = Regist" +
                "ration.CustomerCode\r\nWHERE     (Customers.CustomerCode = @CustomerCode) AND (Registra" +
                "tion.RegUserPk = @RegUserPk)";
            this.commandArray[17].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[18] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[18].Connection = this.Connection;
            // Lists one customer's purchase orders with an Installed figure per PO number. The
            // inner query sums RegUserPk over registrations with RegUserPk up to 999; for example,
            // values 1, 2 and 3 under one PO give Installed 6. A PO with no such registrations
            // gets NULL from the left join, which the T-SQL function ISNULL turns into 0.
            this.commandArray[18].CommandText = "SELECT PurchaseOrders.CustomerCode, Customers.Name, PurchaseOrders.PoNumber, Purchas" +
                "eOrders.PoDate, PurchaseOrders.Quantity, ISNULL(PoItems.Installed, 0) AS Installe" +
                "d, PurchaseOrders.Pk \r\nFROM Customers INNER JOIN PurchaseOrders ON Customers.Custo" +
                "merCode = PurchaseOrders.CustomerCode \r\nLEFT OUTER JOIN (SELECT SUM(RegUserPk) A" +
                "S Installed, PoNumber\r\nFROM Registration\r\nWHERE RegUserPk<=999\r\nGROUP BY PoNumber" +
                ") AS PoItems ON PurchaseOrders.PoNumber = PoItems.PoNumber WHERE (PurchaseOrders.C" +
                "ustomerCode = @CustomerCode)";
            this.commandArray[18].CommandType = global::System.Data.CommandType.Text;
            // NotifyEmails is the only parameter declared for this command; the SQL text itself
            // refers to @CustomerCode.
            this.commandArray[18].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("NotifyEmails", global::System.Data.OleDb.OleDbType.VarWChar, 40, global::System.Data.ParameterDirection.Input, 0, 0, "NotifyEmails", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[19] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[19].Connection = this.Connection;
            // The text and parameter are identical to the command at index 10, so both return one
            // CustomerCode row when the code exists and nothing otherwise.
            this.commandArray[19].CommandText = "SELECT        CustomerCode\r\nFROM            Customers\r\nWHERE        (CustomerC" +
                "ode = @CustomerCode)";
            this.commandArray[19].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[19].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomerCode", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerCode", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[20] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[20].Connection = this.Connection;
            // Lists the users belonging to one customer, with their activity and inactivity
            // fields. The result is empty for a code with no users.
            this.commandArray[20].CommandText = "SELECT        UserPk, UserName, UserNumber, LastAccess, Inactive, InactiveTi" +
                "me FROM            Users WHERE (CustomerCode = @CustomerCode)";
            this.commandArray[20].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[21] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[21].Connection = this.Connection;
            // Pairs each user name with each of that user's computer names. There is no WHERE
            // clause, so every user across all customers is included. A user with two computer
            // keys gives two rows, and a user with none is dropped by the inner join.
            this.commandArray[21].CommandText = "SELECT        Users.UserName, ComputerKeys.ComputerName \r\nFROM            Users " +
                "INNER JOIN\r\n                         ComputerKeys ON Users.UserPk = ComputerKeys" +
                ".UserPk";
            this.commandArray[21].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[21].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RegUserPk", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "RegUserPk", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[21].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_UserPk", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserPk", global::System.Data.DataRowVersion.Original, false, null));
            this.commandArray[22] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[22].Connection = this.Connection;
            // Joins users to registrations on both CustomerCode and UserPk = RegUserPk, then keeps
            // RegUserPk below 1000. For whole-number keys, that selects the same rows as the <=999
            // filter in the purchase-order query at index 18.
            this.commandArray[22].CommandText = "SELECT     Users.UserName, Registration.AccessKey, Registration.FeatureType, R" +
                "egistration.QlmLicenseKey\r\nFROM         Users INNER JOIN\r\n                      Re" +
                "gistration ON Users.CustomerCode = Registration.CustomerCode AND Users.UserPk = " +
                "Registration.RegUserPk WHERE (Users.CustomerCode = @CustomerCode) and RegUserPk<1" +
                "000";
            this.commandArray[22].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[22].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AccessKeyPk", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AccessKeyPk", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[22].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CustomerCode", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerCode", global::System.Data.DataRowVersion.Original, false, null));
            this.commandArray[23] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[23].Connection = this.Connection;
            // Same join and columns as the previous command, but narrowed to one RegUserPk instead
            // of all values under 1000, so it lists that single user's access keys and license
            // keys for the customer.
            this.commandArray[23].CommandText = "SELECT     Users.UserName, Registration.AccessKey, Registration.FeatureType, R" +
                "egistration.QlmLicenseKey\r\nFROM         Users INNER JOIN\r\n                      Re" +
                "gistration ON Users.CustomerCode = Registration.CustomerCode AND Users.UserPk = " +
                "Registration.RegUserPk WHERE (Users.CustomerCode = @CustomerCode) AND (Registrati" +
                "on.RegUserPk = @RegUserPk)";
            this.commandArray[23].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[23].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AccessKeyPk", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AccessKeyPk", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[23].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CustomerCode", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerCode", global::System.Data.DataRowVersion.Original, false, null));
            this.commandArray[24] = new global::System.Data.OleDb.OleDbCommand();
            this.commandArray[24].Connection = this.Connection;
            // Fetches the feature type, expiry date and license key for one access key within one
            // customer. The result can hold several rows if that pair repeats, and none if it is
            // absent.
            this.commandArray[24].CommandText = "SELECT        FeatureType, ExpireDate, QlmLicenseKey FROM            Registrati" +
                "on WHERE        (AccessKey = @AccessKey) AND (CustomerCode = @CustomerCode" +
                ")";
            this.commandArray[24].CommandType = global::System.Data.CommandType.Text;
            this.commandArray[24].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("QlmVersion", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "QlmVersion", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[24].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpireDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ExpireDate", global::System.Data.DataRowVersion.Current, false, null));
            this.commandArray[24].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CustomerCode", global::System.Data.OleDb.OleDbType.VarWChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerCode", global::System.Data.DataRowVersion.Original, false, null));
        }
    }
}
