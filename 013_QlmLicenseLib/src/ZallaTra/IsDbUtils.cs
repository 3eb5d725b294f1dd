using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;

namespace ZallaTra
{
    public class IsDbUtils
    {
        /*
		Description:
			Adds a column to table.
		Parameters:
			(IN) connection	The database connection.
			(IN) table      The name of the table that contains the field.
			(IN) column     The name of the field to be added.
			(IN) type       The desired column type.
			(OUT) errorMessage  If the function returns FALSE, this variable contain the description of the error.
		Returns:
			True if the operation was successful, False otherwise.
		*/
        public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage)
        {
            bool result = false;
            string Sql = string.Empty;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = connection.CreateCommand();
                Sql = string.Format("ALTER TABLE {0} ADD {1} {2}", table, column, type);
                command.CommandText = Sql;

                result = true;
                reader = command.ExecuteReader();
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = $"Error al agregar la columna '{column}' en la tabla '{table}'. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        /*
		Description:
			Executes a text script containing any valid command supported (without any validation at all).
		Parameters:
			(IN) connection	The database connection.
			(IN) script The text script.
			(OUT) errorMessage  If the function returns FALSE, this variable contain the description of the error.
		Returns:
			True if the operation was successful, False otherwise.
		*/
        public static bool ExecuteScript(DbConnection connection, string script, ref string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = connection.CreateCommand();
                command.CommandText = script;
                result = true;
                reader = command.ExecuteReader();
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = $"Error al ejecutar el script '{script}'. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        /*
		Description:
			Removes a column in a table.
		Parameters:
			(IN) connection	The database connection.
			(IN) table      The name of the table that contains the field.
			(IN) column     The name of the field to be removed.
			(OUT) errorMessage  If the function returns FALSE, this variable contain the description of the error.
		Returns:
			True if the operation was successful, False otherwise.
		*/
        public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool result = false;
            string Sql = string.Empty;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = connection.CreateCommand();
                Sql = string.Format("ALTER TABLE {0} DROP COLUMN {1}", table, column);
                command.CommandText = Sql;

                result = true;
                reader = command.ExecuteReader();
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = $"Error al eliminar la columna '{column}' en la tabla '{table}'. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        /*
		Description:
			Checks whether a column exists in a table.
		Parameters:
			(IN) connection	The database connection.
			(IN) table The name of the table that contains the field.
			(IN) column     The name of the column.
			(OUT) errorMessage  If the function returns FALSE, this variable contain the description of the error.
		Returns:
			A boolean value representing the existence of the specified column (TRUE if it exists, FALSE otherwise).
		*/
        public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool result = false;
            string Sql = string.Empty;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = connection.CreateCommand();
                Sql = string.Format("select {0} from {1} where 0 = 1", column, table);
                command.CommandText = Sql;

                reader = command.ExecuteReader();
                result = true;
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = $"Error al verificar la columna '{column}' en la tabla '{table}'. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        /*
		Description:
			Copies the values of the specified field of the source table to field of the destination table.
		Parameters:
			(IN) connection1 	The source database connection.
			(IN) srcTable  The name of the source table that contains the field.
			(IN) srcField  The name of the field that contains the desired values.
			(IN) connection2  The destination database connection.
			(IN) tgtTable  The name of the destination table that contains the field.
			(IN) tgtField  The name of the field that will contain the copied values.
			(OUT) errorMessage  If the function returns FALSE, this variable contain the description of the error.
		Returns:
			True if the operation was successful, False otherwise.
		*/
        public static bool CopyData(DbConnection connection1, string srcTable, string srcField,
            DbConnection connection2, string tgtTable, string tgtField, out string errorMessage)
        {
            bool result = false;
            string Sql = string.Empty, Sql2 = string.Empty;
            errorMessage = string.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection1.CreateCommand();
                Sql = string.Format("select {0} from {1}",
                    srcField, srcTable);
                command.CommandText = Sql;

                reader = command.ExecuteReader();

                if (reader.HasRows)
                {
                    string value;
                    int i;

                    while (reader.Read())
                    {
                        value = reader[srcField].ToString().Replace("'", "''");
                        Sql2 = string.Format("insert into {0} ( {1}) values ( '{2}')", tgtTable, tgtField, value, srcField, value);
                        i = 0;

                        // Póngalo en la base destino.
                        using (DbCommand command2 = connection2.CreateCommand())
                        {
                            try
                            {
                                command2.CommandText = Sql2;
                                command2.ExecuteNonQuery();
                                i++;
                            }
                            catch (Exception e)
                            {
                                result = false;
                                errorMessage = string.Format(
                                    "Error al copiar el campo '{1}' de la tabla '{0}' a la tabla '{2}'. {4}",
                                    srcTable, srcField, tgtTable, tgtField, e.Message, i, connection1.ConnectionString);
                                return result;
                            }
                        }
                    }
                }

                result = true;
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = string.Format(
                    "Error al copiar el campo '{1}' de la tabla '{0}' a la tabla '{2}'. {4} ({5})",
                    srcTable, srcField, tgtTable, tgtField, e.Message, connection1.ConnectionString);
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();

                if (connection2 != null) connection2.Dispose();
            }

            return result;
        }

        /*
		Description:
			Drops a database view.
		Parameters:
			(IN) connection	The database connection.
			(IN) view       The name of the view.
			(OUT) errorMessage  If the operation fails, this variable contain the description of the error.
		Returns:
			True.
		*/
        public static bool DropView(DbConnection connection, string view, ref string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            string sql;
            try
            {
                DbCommand command = connection.CreateCommand();
                bool isUseKeyWordBody = InstanceHolder488.akml(connection.ConnectionString);

                if (isUseKeyWordBody)
                    sql = $"IF OBJECT_ID('{view}', 'V') IS NOT NULL DROP VIEW {view}";
                else
                    sql = $"DROP view {view}";

                command.CommandText = sql;

                result = true;
                reader = command.ExecuteReader();
            }
            catch (Exception e)
            {
                result = true;
                errorMessage = $"Error al eliminar la vista {view}. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        /*
		Description:
			Drops a database stored procedure.
		Parameters:
			(IN) connection	The database connection.
			(IN) sp       The name of the stored procedure.
			(OUT) errorMessage  If the operation fails, this variable contain the description of the error.
		Returns:
			False if the database does not support the operation, True otherwise.
		*/
        public static bool DropStoredProcedure(DbConnection connection, string sp, ref string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            string sql;
            try
            {
                DbCommand command = connection.CreateCommand();
                bool isUseKeyWordBody = InstanceHolder488.akml(connection.ConnectionString);

                if (isUseKeyWordBody)
                    return false;

                sql = $"DROP PROCEDURE {sp}";

                command.CommandText = sql;

                result = true;
                reader = command.ExecuteReader();
            }
            catch (Exception e)
            {
                result = true;
                errorMessage = $"Error al eliminar el SP {sp}. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        /*
		Description:
			Verifies whether a database stored procedure exists.
		Parameters:
			(IN) connection	The database connection.
			(IN) sp       The name of the stored procedure.
			(OUT) errorMessage  If the verification fails, this variable contain the description of the error.
		Returns:
			TRUE if the stored procedure exists or the verification failed, FALSE otherwise.
		*/
        public static bool StoredProcedureExists(DbConnection connection, string sp, ref string errorMessage)
        {
            bool result = false;

            errorMessage = string.Empty;
            DbDataReader reader = null;
            string sql;
            try
            {
                DbCommand command = connection.CreateCommand();
                bool isUseKeyWordBody = InstanceHolder488.akml(connection.ConnectionString);

                if (isUseKeyWordBody)
                    return false;

                sql = $"show procedure status like '{sp}'";

                command.CommandText = sql;

                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    result = true;
                    break;
                }
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = $"Error al verificar el SP {sp}. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        public static bool AddView(DbConnection connection, string schema, string viewName, string viewSql, ref string errorMessage)
        {
            bool result = false;
            string sql = string.Empty;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = connection.CreateCommand();
                bool isCreateOrReplaceAll = InstanceHolder488.akml(connection.ConnectionString);

                if (isCreateOrReplaceAll)
                    sql = $"create view {viewName} as {viewSql}";
                else
                {
                    if (string.IsNullOrEmpty(schema))
                        sql = $"create view {viewName} as {viewSql}";
                    else
                        sql = string.Format("create view {0}.{1} as {2}", schema, viewName, viewSql);
                }

                command.CommandText = sql;

                result = true;
                reader = command.ExecuteReader();
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = $"Error al insertar la vista {viewName} con la sentencia {viewSql}. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        public static bool AddOrUpdateStoredProcedure(DbConnection connection, string schema, string spName, string spSql, string spRole, ref string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                bool isCreateOrReplaceAll = InstanceHolder488.akml(connection.ConnectionString);

                if (isCreateOrReplaceAll)
                    return false;

                command.CommandText = spSql;

                result = true;
                reader = command.ExecuteReader();
                reader.Dispose();

                GrantPermission(connection, spName, spRole, ref errorMessage);
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = $"Error al agregar o actualizar el SP {spName}. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }


        public static bool GrantPermission(DbConnection connection, string sqlObject, string spRole, ref string errorMessage)
        {
            bool result = false;

            if (!OperatingSystem.IsWindows() == true)
            {
                result = false;
                return false;
            }

            errorMessage = string.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                command.CommandText = $"GRANT execute ON {sqlObject} TO {spRole}";

                OleDbConnectionStringBuilder dbConStr = new OleDbConnectionStringBuilder(connection.ConnectionString);

                result = true;
                reader = command.ExecuteReader();
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = $"Error al registrar el permiso {sqlObject} para el rol {spRole}. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        public static bool CreateRole(DbConnection connection, string roleName, ref string errorMessage)
        {
            bool result = false;

            if (!OperatingSystem.IsWindows() == true)
            {
                result = false;

                return false;
            }

            errorMessage = string.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                command.CommandText = StringTable.uza(52001) + roleName;

                OleDbConnectionStringBuilder dbConStr = new OleDbConnectionStringBuilder(connection.ConnectionString);


                result = true;

                reader = command.ExecuteReader();
            }
            catch (Exception e)
            {
                var hr = e.HResult;
                bool b = hr == -2147217900 || hr == -2146232060;
                if (b)
                {
                    result = true;
                    errorMessage = StringFormatter.vik(StringTable.uza(62858), roleName, StringTable.uza(64163));
                }
                else
                {
                    result = false;
                    errorMessage = $"{StringTable.uza(64146)}{roleName}{StringTable.uza(64883)}{e.Message}{StringTable.uza(64840)}";
                }
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        public static bool AddRoleToCurrentUser(DbConnection connection, string roleName, ref string errorMessage)
        {
            bool result = false;

            if (!OperatingSystem.IsWindows() == true)
            {
                result = false;
                return false;
            }

            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = connection.CreateCommand();

                OleDbConnectionStringBuilder dbConStr = new OleDbConnectionStringBuilder(connection.ConnectionString);

                string user = dbConStr[StringTable.uza(65333)].ToString();

                command.CommandText = $"exec sp_addrolemember '{roleName?.Replace("'", "''")}', '{user.Replace("'", "''")}'";

                result = true;

                reader = command.ExecuteReader();
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = $"Error al agregar el usuario con rol {roleName}. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        public static bool AddRoleToUser(DbConnection connection, string user, string roleName, ref string errorMessage)
        {
            bool result = false;

            if (!OperatingSystem.IsWindows() == true)
            {
                result = false;

                return false;
            }

            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = connection.CreateCommand();
                command.CommandText = $"exec sp_addrolemember '{roleName?.Replace("'", "''")}', '{user?.Replace("'", "''")}'";

                OleDbConnectionStringBuilder dbConStr = new OleDbConnectionStringBuilder(connection.ConnectionString);

                result = true;

                reader = command.ExecuteReader();
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = $"Error al agregar el usuario con rol {roleName}. {e.Message}";
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        public static string ConvertDataTableToXML(DataTable dtBuildSQL, string dsName, string elementName)
        {
            string xml = string.Empty;

            if (dtBuildSQL == null || string.IsNullOrEmpty(dsName))
                return xml;

            DataSet dataSet = new DataSet(dsName);

            StringBuilder xmlString = new StringBuilder();
            StringWriter writer = new StringWriter(xmlString);

            dataSet.Merge(dtBuildSQL, true, MissingSchemaAction.AddWithKey);

            dataSet.Tables[0].TableName = elementName;

            foreach (DataColumn dtCol in dataSet.Tables[0].Columns)
            {
                dtCol.ColumnMapping = MappingType.Attribute;
            }

            // Serializado finalmente
            dataSet.WriteXml(writer, XmlWriteMode.IgnoreSchema);

            // Aplanar
            xml = xmlString.ToString();

            return xml;
        }

        /// <summary>
        /// Truncates the value after the first semicolon outside single quotes.
        /// </summary>
        /// <param name="fieldValue"></param>
        /// <returns></returns>
        public static string SafeSqlLiteral(string fieldValue)
        {
            try
            {
                int quoteLevel = 0;
                int Length = 0;

                foreach (char c in fieldValue)
                {
                    Length++;

                    if (c == '\'')
                    {
                        if (quoteLevel == 0)
                            quoteLevel++;
                        else
                            quoteLevel--;
                    }

                    if ((c == ';') && (quoteLevel == 0))
                        return fieldValue.Substring(0, Length);
                }
            }
            catch
            {

            }

            return fieldValue;
        }

        /// <summary>
        /// Normaliza Filtro Date Column
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="safeLiteral"></param>
        /// <param name="fixDateFormat"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static string ProcessFilter(string filter, bool safeLiteral, 
            bool fixDateFormat, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool isEmpty = string.IsNullOrEmpty(filter);
            if (isEmpty)
                return filter;
            
            string sql = (safeLiteral == true) ? (SafeSqlLiteral(filter)) : (filter);
            var isFixDateFormat = fixDateFormat;

            if (isFixDateFormat)
            {
                try
                {
                    string[] values = new[]{ StringTable.uza(73676), StringTable.uza(73629), StringTable.uza(73466), StringTable.uza(66005),
                                            StringTable.uza(68097), StringTable.uza(68329), StringTable.uza(68986), StringTable.uza(68958),
                                            StringTable.uza(68929), StringTable.uza(68933), StringTable.uza(68937), StringTable.uza(68915),
                                            StringTable.uza(68917), StringTable.uza(68899), StringTable.uza(68905), StringTable.uza(68910),
                                            StringTable.uza(68882), StringTable.uza(68880)};
                    string[] arrayFilterValue = FilterNormalizer.wde(sql).Split(values, StringSplitOptions.RemoveEmptyEntries);
                    string filterPartToFilter;
                    string filterPartFormated = string.Empty;
                    string datePart;
                    
                    for (int i = 0; i < arrayFilterValue.Length; i++)
                    {
                        filterPartToFilter = CaptionNormalizer.vxm(arrayFilterValue[i]);
                        
                        if (!FileAccessChecker.xyc(filterPartToFilter, StringTable.uza(68886)))
                            continue;

                        datePart = filterPartToFilter.Replace(StringTable.uza(68886), "");
                        
                        if (string.IsNullOrEmpty(datePart))
                            continue;
                        
                        if (!char.IsDigit(datePart[0]))
                            continue;

                        filterPartFormated = string.Empty;

                        if (FixDateFormat(datePart, ref filterPartFormated))
                            sql = sql.Replace(datePart, filterPartFormated);
                    }
                }
                catch (Exception e)
                {
                    errorMessage = $"Error al normalizar los filtros '{filter}'. {e.Message}";
                }
            }
            
            return sql;
        }
        
        
        /// <summary>
        /// Corrige el formato de las fechas
        /// </summary>
        /// <param name="date"></param>
        /// <param name="newDate"></param>
        /// <returns></returns>
        public static bool FixDateFormat(string date, ref string newDate)
        {
            bool result;
            string format = StringTable.uza(69603);
            try
            {
                DateTime oDate = DateTime.ParseExact(date, format, CultureProvider.wak());
                return false;
            }
            catch
            {
            }

            newDate = date.Replace('.', ':');
            try
            {
                DateTime oOldDate = DateTime.ParseExact(newDate, format, CultureProvider.wak());
                return true;
            }
            catch
            {
            }

            newDate = newDate.Replace('-', '/');
            try
            {
                DateTime oOldDate = DateTime.ParseExact(newDate, format, CultureProvider.wak());
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }
        
        /*Description: IS PLATFORM WINDOWS OR DIFERENT?
        Return: TRUE; FALSE
        */
        public static bool IsWindows()
        {
            bool result = OperatingSystem.IsWindows();
            return result;
        }
    }
}
