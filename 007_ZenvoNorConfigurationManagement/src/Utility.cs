/*
 * Static helpers for the configuration data layer. They build SqlCommands bound to a session's
 * connection and transaction, run readers through ExecuteReader (which wraps failures in
 * DataAccessException), and map rows onto models, either by reflection over property names or by a
 * caller-supplied ReadByReader delegate. EnumerateModel and ReadModel pass a null
 * ExtendedParameter to the mapper and load extended parameters only after their reader is closed.
 * Stack-walking helpers produce the method names passed to LogWriter, and the exception helpers
 * log an exception before it reaches the caller. The remaining members read machines, groups and
 * managers in short-lived transactions from Cmdb.Default, clamp dates to the SQL Server range, and
 * combine group paths and flags.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Reflection;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using ZenvoNor.Model;
using System.Threading;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Properties;
using System.Data.SqlTypes;
using System.Globalization;

namespace ZenvoNor.ConfigurationManagement
{
    /// <summary>
    /// Provide general process used in Framework.
    /// </summary>
    internal static class Utility
    {

        #region paublic method

        /// <summary>
        /// The model array with the item added at its end (a null array counts as empty).
        /// </summary>
        internal static T[] Append<T>(T[] array, T item)
        {
            // The new length is the old length plus one, with a null array counting as zero, so
            // appending to null gives a one-element array. For example, a 3-item array gives a new
            // 4-item array whose index 3 holds item, and the original array is left unchanged.
            T[] result = new T[(array == null ? 0 : array.Length) + 1];
            if (array != null) array.CopyTo(result, 0);
            result[result.Length - 1] = item;
            return result;
        }

        /// <summary>
        /// Acquire thread identifier.
        /// </summary>
        /// <returns>Thread identifier</returns>
        internal static string GetThreadID()
        {
            // The managed thread ID is formatted with the invariant culture, so the digits come
            // out the same whatever the current thread's culture is.
            return Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Acquire method name.
        /// </summary>
        /// <returns>Method name</returns>
        internal static string GetMethodName()
        {
            // Frame 1 skips GetMethodName itself, so the result names the method that called it.
            StackFrame frame = new StackFrame(1);
            MethodBase method = frame.GetMethod();
            // For a method declared in a nested type, the enclosing type's name is used in place
            // of the nested type's name.
            if (method.DeclaringType.ReflectedType != null)
                return string.Format(null, "{0}.{1}", method.DeclaringType.ReflectedType.Name, method.Name);
            return string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);
        }

        /// <summary>
        /// Acquire namespace and method name.
        /// </summary>
        /// <param name="skipFrame">Skip number of frame</param>
        /// <returns>namespace and method name</returns>
        internal static string GetFullMethodName(int skipFrame)
        {
            // skipFrame counts frames above this method: 0 names GetFullMethodName itself, 1 its
            // caller, and so on. The type part is the full namespace-qualified name.
            StackFrame frame = new StackFrame(skipFrame);
            MethodBase method = frame.GetMethod();
            return string.Format(null, "{0}.{1}", method.DeclaringType.FullName, method.Name);
        }

        /// <summary>
        /// Acquire caller method name.
        /// </summary>
        /// <returns>Caller method name</returns>
        internal static string GetCallerMethodName()
        {
            // The walk starts one frame up and stops at the first frame whose assembly is neither
            // ConfigurationManagement nor SystemProvisioning. The result is therefore the first
            // caller from outside these assemblies.
            StackTrace stackTrace = new StackTrace(1);
            MethodBase method = null;
            Assembly asm = null;
            AssemblyName asmName = null;
            string ConfigurationManagementName = "ConfigurationManagement";
            string SystemProvisioningName = "SystemProvisioning";
            foreach (StackFrame stackFrame in stackTrace.GetFrames())
            {
                method = stackFrame.GetMethod();
                asm = Assembly.GetAssembly(method.DeclaringType);
                asmName = asm.GetName();
                if (asmName.Name != ConfigurationManagementName && asmName.Name != SystemProvisioningName)
                {
                    break;
                }
            }
            // If every frame belongs to one of those two assemblies, the loop ends without a break
            // and method holds the last, outermost frame examined.
            return String.Format("{0}.{1}", method.DeclaringType.FullName, method.Name);
        }

        /// <summary>
        /// Logs and throws an ArgumentNullException carrying Name when argument is null, and does
        /// nothing otherwise. The log entry pairs the first outside caller with the given
        /// methodName.
        /// </summary>
        internal static void ThrowNullException(string methodName, object argument, string Name)
        {
            if (argument == null)
            {
                ArgumentNullException ex;
                ex = new ArgumentNullException(Name);
                LogWriter.Exception(Utility.GetCallerMethodName(), methodName, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Acquire network address.
        /// </summary>
        /// <param name="ipAddress">IP address</param>
        /// <param name="netmask">Subnetwork mask</param>
        /// <returns>network address</returns>
        internal static System.Net.IPAddress GetNetworkAddress(System.Net.IPAddress ipAddress, System.Net.IPAddress netmask)
        {
            // IPv6 addresses give null instead of a network address, so callers must handle a null
            // result.
            if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                return null;
            }
            byte[] ipAddressBytes = ipAddress.GetAddressBytes();
            byte[] maskBytes = netmask.GetAddressBytes();
            for (int i = 0; i < ipAddressBytes.Length; i++)
            {
                ipAddressBytes[i] &= maskBytes[i];
            }
            return new System.Net.IPAddress(ipAddressBytes);
        }

        /// <summary>
        /// Builds an InvalidOperationException whose message is resourceId used as a format string
        /// and filled with message, then logs it. It returns the exception rather than throwing it,
        /// so callers write throw NewInvalidException(...), as DatesBackTo does.
        /// </summary>
        internal static InvalidOperationException NewInvalidException(string methodName, string resourceId, params object[] message)
        {
            InvalidOperationException ex;
            ex = new InvalidOperationException(string.Format(resourceId, message));
            LogWriter.Exception(Utility.GetCallerMethodName(), methodName, ex);
            return ex;
        }
        
        /// <summary>
        /// Executes a clone of command rather than the command object itself. Any failure other
        /// than a thread abort is rethrown as a DataAccessException, with the original exception as
        /// its inner exception.
        /// </summary>
        internal static SqlDataReader ExecuteReader(SqlCommand command)
        {
            SqlDataReader reader = null;
            try
            {
                // The clone carries over the command's text, parameters, connection and
                // transaction, so the reader runs inside the caller's transaction.
                using (SqlCommand clone = command.Clone())
                {
                    reader = clone.ExecuteReader();
                    return reader;
                }

            }
            catch (System.Threading.ThreadAbortException ex)
            {
                // On a thread abort, any reader already opened is disposed before the abort is
                // logged and rethrown.
                if (reader != null) reader.Dispose();
                LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), "ThreadAbortException");
                throw;
            }
            catch (Exception ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), ex.Message, ex);
            }

        }

        /// <summary>
        /// The signature for the per-row mapping functions used by EnumerateModel and ReadModel.
        /// Those two always pass null as the ExtendedParameter and attach extended parameters
        /// themselves once the reader is closed.
        /// </summary>
        internal delegate MODEL ReadByReader<MODEL>(SqlDataReader reader, Dao.ExtendedParameter epDao);

        /// <summary>
        /// Fills a new model by matching each public property name to a column of the current row,
        /// so the reader must already be positioned by Read. Conversion is chosen from the property
        /// type.
        /// </summary>
        internal static MODEL ReaderToModel<MODEL>(SqlDataReader reader, Dao.ExtendedParameter epDao) where MODEL : ModelBase, new()
        {
            MODEL model = new MODEL();
            Type valueType;
            Type modelType = model.GetType();
            PropertyInfo[] propInfoArray = modelType.GetProperties();
            foreach (PropertyInfo propInfo in propInfoArray)
            {
                try
                {
                    valueType = propInfo.PropertyType;
                    string propName = propInfo.Name;
                    // These five properties are never read from the row and keep whatever value
                    // the model's constructor gave them.
                    if (propName == "ElementId" || propName == "ExtendedParameters" || propName == "Machine" || propName == "CreateDate" || propName == "DiskPartition")
                    {
                        continue;
                    }
                    // GetOrdinal throws when no column has the property's name. The empty catch
                    // below swallows that, so a property without a matching column is left unset.
                    int ordinal = reader.GetOrdinal(propName);
                    // A NULL column also leaves the property at its constructed value instead of
                    // assigning a default.
                    if (reader.IsDBNull(ordinal))
                    {
                        continue;
                    }
                    object value = null;
                    if (valueType == typeof(string))
                    {
                        value = reader.GetString(ordinal);
                    }
                    else if (valueType == typeof(int))
                    {
                        value = reader.GetInt32(ordinal);
                    }
                    else if (valueType == typeof(long))
                    {
                        value = reader.GetInt64(ordinal);
                    }
                    else if (valueType == typeof(Guid))
                    {
                        value = reader.GetGuid(ordinal);
                    }
                    else if (valueType == typeof(bool))
                    {
                        value = reader.GetBoolean(ordinal);
                    }
                    else if (valueType == typeof(DateTime))
                    {
                        value = reader.GetDateTime(ordinal);
                    }
                    else if (valueType == typeof(IPAddress))
                    {
                        value = IPAddress.Parse(reader.GetString(ordinal));
                    }
                    else if (valueType == typeof(Uri))
                    {
                        value = new Uri(reader.GetString(ordinal));
                    }
                    else if (valueType == typeof(float))
                    {
                        value = reader.GetFloat(ordinal);
                    }
                    else
                    {
                        // Any other property type is treated as an enum stored in an int column.
                        // Enum.ToObject accepts integers that match no named member. A non-enum
                        // type of any other kind throws here, and that property is skipped by the
                        // catch.
                        value = Enum.ToObject(valueType, reader.GetInt32(ordinal));
                    }

                    // Setting through InvokeMember with SetProperty needs a public setter. A
                    // read-only property throws and, like any other per-property failure, is
                    // skipped.
                    modelType.InvokeMember(propName,
                        BindingFlags.SetProperty, null, model, new object[] { value });
                }
                catch (ThreadAbortException ex)
                {
                    // A thread abort is logged and rethrown, unlike every other per-property
                    // failure, which is swallowed.
                    LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), "ThreadAbortException");
                    throw;
                }
                catch (Exception)
                {
                }
            }
            // With epDao supplied, extended parameters are loaded into the model before it is
            // returned. EnumerateModel and ReadModel pass null here and load them later.
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            return model;
        }

        /// <summary>
        /// Clamps date into the range that SQL Server's datetime type accepts and keeps the input's
        /// Kind. For example, DateTime.MinValue lies below the lower bound, so the lower bound
        /// comes back with the input's Kind, while a date inside the range is returned unchanged.
        /// </summary>
        internal static DateTime ConvertDate(DateTime date)
        {
            // Both bounds are produced by turning SqlDateTime's limits into text and parsing them
            // back with the current culture.
            DateTime sqlMinDatetime = Convert.ToDateTime(SqlDateTime.MinValue.ToString());
            DateTime sqlMaxDatetime = Convert.ToDateTime(SqlDateTime.MaxValue.ToString());
            if (date < sqlMinDatetime)
            {
                return DateTime.SpecifyKind(sqlMinDatetime, date.Kind);
            }
            if (date > sqlMaxDatetime)
            {
                return DateTime.SpecifyKind(sqlMaxDatetime, date.Kind);
            }

            return date;
        }

        /// <summary>
        /// Applies the same clamping to a nullable date, and a null input is returned as null.
        /// </summary>
        internal static DateTime? ConvertDate(DateTime? date)
        {
            if (date == null)
            {
                return null;
            }

            DateTime sqlMinDatetime = Convert.ToDateTime(SqlDateTime.MinValue.ToString());
            DateTime sqlMaxDatetime = Convert.ToDateTime(SqlDateTime.MaxValue.ToString());
            // These lifted comparisons only ever see a value, because the null case has already
            // returned.
            if (date < sqlMinDatetime)
            {
                return DateTime.SpecifyKind(sqlMinDatetime, date.Value.Kind);
            }
            if (date > sqlMaxDatetime)
            {
                return DateTime.SpecifyKind(sqlMaxDatetime, date.Value.Kind);
            }

            return date;
        }

        internal static void UpdateReferenceId(Transaction session, string table, string column, Guid oldId, Guid newId)
        {
            string query;
            // READPAST makes the update skip rows locked by other transactions, so those rows keep
            // oldId.
            query = string.Format("UPDATE {0}  WITH (READPAST) SET {1}=@New{1} WHERE {1}=@Old{1}", table, column);
            using (SqlCommand command
                = new SqlCommand(query, session.DbConnection, session.DbTransaction))
            {
                command.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                // The parameters are added in New-then-Old order because the following lines set
                // their values by position 0 and 1.
                command.Parameters.Add(string.Format("@New{0}", column), System.Data.SqlDbType.UniqueIdentifier
                    , 16, column);
                command.Parameters[0].Value = newId;
                command.Parameters.Add(string.Format("@Old{0}", column), System.Data.SqlDbType.UniqueIdentifier
                    , 16, column);
                command.Parameters[1].Value = oldId;
                command.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Returns dateTime minus timeSpan. It rejects negative spans and any span that would reach
        /// back to or beyond DateTime.MinValue.
        /// </summary>
        internal static DateTime DatesBackTo(DateTime dateTime, TimeSpan timeSpan)
        {
            if (TimeSpan.MaxValue < timeSpan
               || TimeSpan.Zero > timeSpan)
            {
                // A negative span fails with the IDM_INVALID_TIMESPAN message.
                throw NewInvalidException(Utility.GetMethodName(), Resource.IDM_INVALID_TIMESPAN);
            }
            DateTime dtm = DateTime.MinValue;
            // If MinValue plus the span reaches dateTime, the subtraction would land at or below
            // MinValue. For example, a dateTime one day after MinValue with a one-day span is
            // rejected. Checking first makes this throw InvalidOperationException instead of
            // letting Subtract throw ArgumentOutOfRangeException.
            if ((dtm.Add(timeSpan) >= dateTime))
            {
                throw NewInvalidException(Utility.GetMethodName(), Resource.IDM_INVALID_TIMESPAN);
            }
            return dateTime.Subtract(timeSpan);
        }

        /// <summary>
        /// Reads the row count that SQL Server stores in sysindexes for the table's heap or
        /// clustered index (indid 0 or 1) instead of counting the rows. This is fast, but the
        /// stored figure can differ from an exact count.
        /// </summary>
        internal static int GetRecordCount(Transaction session, string tableName)
        {
            int count = 0;
            string sqlstring = "Select rows From sysindexes Where id=object_id(@TableName) And indid<2";
            using (SqlCommand command
                = new SqlCommand(sqlstring, session.DbConnection))
            {
                command.Transaction = session.DbTransaction;
                command.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                // A null table name is sent as an empty string. object_id then yields NULL, no row
                // matches, and 0 is returned.
                command.Parameters.AddWithValue("@TableName", (object)tableName ?? string.Empty);

                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {

                    // Only the first row is examined, and a NULL rows value leaves count at 0.
                    while (reader.Read())
                    {
                        int ordinal = reader.GetOrdinal("rows");
                        if (reader.IsDBNull(ordinal)) break;
                        count = reader.GetInt32(ordinal);
                        break;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Counts rows whose tergetColumnName value is earlier than the current UTC time minus
        /// days; for example, days = 30 counts rows older than thirty days. A negative days value
        /// moves the cutoff into the future.
        /// </summary>
        internal static int GetPastCount(Transaction session, int days, string table, string tergetColumnName)
        {
            DateTime target = DateTime.UtcNow.AddDays(0 - days);
            string columnName = "PastCount";
            // The count is aliased PastCount so that GetRecordCount(command, columnName) can read
            // it by name.
            string query = string.Format("Select count(*) AS {0} From {1} where {2} < @Target",
                columnName, table, tergetColumnName);
            using (SqlCommand command = Utility.CreateCommand(session, query))
            {
                command.Parameters.Add("@Target", System.Data.SqlDbType.DateTime).Value = target;
                return Utility.GetRecordCount(command, columnName);
            }
        }

        /// <summary>
        /// Deletes every row of tableName inside the session's transaction and returns the number
        /// of rows affected.
        /// </summary>
        internal static int ClearTable(Transaction session, string tableName)
        {
            string query = string.Format("Delete From {0}", tableName);
            using (SqlCommand command
                = new SqlCommand(query, session.DbConnection))
            {
                command.Transaction = session.DbTransaction;
                command.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                return command.ExecuteNonQuery();
            }

        }
      
        /// <summary>
        /// This is an iterator: the query runs only when enumeration starts. The command and reader
        /// stay open until enumeration finishes or the enumerator is disposed.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<System.Guid> EnumerateIdentifier(Transaction session, string tableName)
        {
            using (SqlCommand command
                = new SqlCommand("Select Identifier From " + tableName, session.DbConnection))
            {
                command.Transaction = session.DbTransaction;
                command.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {
                    int ordinal;
                    while (reader.Read())
                    {
                        // The Identifier column must hold uniqueidentifier values, because GetGuid
                        // throws for any other type while the caller is enumerating.
                        ordinal = reader.GetOrdinal("Identifier");
                        yield return reader.GetGuid(ordinal);
                    }
                }
            }
        }

        /// <summary>
        /// Yields the distinct values of columnName in ascending order, read as Guids, with the
        /// same deferred execution as the overload above.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<System.Guid> EnumerateIdentifier(Transaction session, string tableName, string columnName)
        {
            string query = string.Format("Select Distinct {0} From {1} Order by {0}", columnName, tableName);
            using (SqlCommand command
                = new SqlCommand(query, session.DbConnection))
            {
                command.Transaction = session.DbTransaction;
                command.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {
                    int ordinal;
                    while (reader.Read())
                    {
                        ordinal = reader.GetOrdinal(columnName);
                        yield return reader.GetGuid(ordinal);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the caller's command through a clone and lazily yields columnName from each row as
        /// a Guid. The command's parameters must be set before enumeration begins.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<System.Guid> EnumerateIdentifier(SqlCommand command, string columnName)
        {
            using (SqlDataReader reader = Utility.ExecuteReader(command))
            {
                int ordinal;
                while (reader.Read())
                {
                    ordinal = reader.GetOrdinal(columnName);
                    yield return reader.GetGuid(ordinal);
                }
            }
        }

        /// <summary>
        /// Reflection mapping for any class with a parameterless constructor. Unlike the ModelBase
        /// overload, it excludes no property names and loads no extended parameters. It also
        /// handles Int16 and double, and it skips unsupported property types, enums included,
        /// instead of converting them.
        /// </summary>
        internal static MODEL ReaderToModel<MODEL>(SqlDataReader reader) where MODEL : new()
        {
            MODEL model = new MODEL();
            Type valueType;
            Type modelType = model.GetType();
            PropertyInfo[] propInfoArray = modelType.GetProperties();
            foreach (PropertyInfo propInfo in propInfoArray)
            {
                try
                {
                    valueType = propInfo.PropertyType;
                    string propName = propInfo.Name;
                    int ordinal = reader.GetOrdinal(propName);
                    if (reader.IsDBNull(ordinal))
                    {
                        continue;
                    }
                    object value = null;
                    if (valueType == typeof(string))
                    {
                        // Strings are trimmed, so padding, such as the trailing spaces of
                        // fixed-length char columns, is removed before assignment.
                        value = reader.GetString(ordinal).Trim();
                    }
                    else if (valueType == typeof(Int16))
                    {
                        value = reader.GetInt16(ordinal);
                    }
                    else if (valueType == typeof(int))
                    {
                        value = reader.GetInt32(ordinal);
                    }
                    else if (valueType == typeof(long))
                    {
                        value = reader.GetInt64(ordinal);
                    }
                    else if (valueType == typeof(bool))
                    {
                        value = reader.GetBoolean(ordinal);
                    }
                    else if (valueType == typeof(DateTime))
                    {
                        value = reader.GetDateTime(ordinal);
                    }
                    else if (valueType == typeof(double))
                    {
                        value = reader.GetDouble(ordinal);
                    }
                    else if (valueType == typeof(float))
                    {
                        value = reader.GetFloat(ordinal);
                    }
                    else if (valueType == typeof(Guid))
                    {
                        value = reader.GetGuid(ordinal);
                    }
                    else
                    {
                        // Properties of unsupported types are skipped before InvokeMember and keep
                        // their constructed values.
                        continue;
                    }

                    modelType.InvokeMember(propName,
                        BindingFlags.SetProperty, null, model, new object[] { value });
                }
                catch (ThreadAbortException ex)
                {
                    LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), "ThreadAbortException");
                    throw;
                }
                catch (Exception)
                {
                }
            }
            return model;
        }

        /// <summary>
        /// Assigns identifier to parameter 0 and then args to parameters 1 onward by position, so
        /// the parameters must already exist in that order; for example, two args fill parameters 1
        /// and 2. The same command object is modified and returned.
        /// </summary>
        internal static SqlCommand GetCommandById(SqlCommand command, Guid identifier, params Object[] args)
        {
            command.Parameters[0].Value = identifier;
            int index = 1;
            foreach (Object arg in args)
            {
                command.Parameters[index].Value = arg;
                index++;
            }
            return command;
        }

        /// <summary>
        /// Works like GetCommandById, but args start at parameter 0. Passing more args than there
        /// are parameters throws once the index passes the last one.
        /// </summary>
        internal static SqlCommand GetCommand(SqlCommand command, params Object[] args)
        {
            int index = 0;
            foreach (Object arg in args)
            {
                command.Parameters[index].Value = arg;
                index++;
            }
            return command;
        }
        
        internal static System.Collections.Generic.IEnumerable<MODEL> EnumerateModel<MODEL>(ReadByReader<MODEL> method, SqlCommand command, Dao.ExtendedParameter epDao)
            where MODEL : ModelBase
        {
            // The rows are read first and their extended parameters after the reader is closed,
            // as the session's connection holds one open reader at a time.
            System.Collections.Generic.List<MODEL> models = new System.Collections.Generic.List<MODEL>();
            using (SqlDataReader reader = Utility.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    models.Add(method(reader, null));
                }
            }
            if (epDao != null)
            {
                foreach (MODEL model in models)
                {
                    epDao.Enumerate(model);
                }
            }
            // The list is fully built before it is returned, so, unlike EnumerateIdentifier,
            // enumerating the result holds no reader open.
            return models;
        }

        /// <summary>
        /// Maps only the first row and ignores any further rows. When the command yields no row, it
        /// returns null and reads no extended parameters.
        /// </summary>
        internal static MODEL ReadModel<MODEL>(ReadByReader<MODEL> method, SqlCommand command, Dao.ExtendedParameter epDao)
            where MODEL : ModelBase
        {
            MODEL model = null;
            using (SqlDataReader reader = Utility.ExecuteReader(command))
            {
                if (reader.Read())
                {
                    model = method(reader, null);
                }
            }
            if (model != null && epDao != null)
            {
                epDao.Enumerate(model);
            }
            return model;
        }

        #endregion

        #region internal method

        /// <summary>
        /// Returns counter + 1, wrapping to 0 once counter reaches Int32.MaxValue instead of
        /// overflowing; for example, 2147483647 becomes 0.
        /// </summary>
        internal static int Countup(int counter, string counterName, string methodName)
        {
            try
            {
                if (counter < Int32.MaxValue)
                {
                    return counter+1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                LogWriter.Error(Utility.GetCallerMethodName(), methodName, string.Format("Error lock( {0} )", counterName));
                LogWriter.Exception(Utility.GetCallerMethodName(),methodName, ex);
                return counter;
            }
        }
	
        /// <summary>
        /// Builds a SELECT of every column of tableName on the session's connection and
        /// transaction, using the long command timeout.
        /// </summary>
        internal static SqlCommand CreateQuery(string tableName, Transaction session)
        {
            SqlCommand command = CreateQuery(session);
            command.CommandText = string.Format("SELECT * FROM {0}", tableName);
            return command;
        }

        /// <summary>
        /// Creates a bare text command bound to the session's connection and transaction, with the
        /// LargeTransactionTimeout setting. Callers set CommandText afterwards.
        /// </summary>
        internal static SqlCommand CreateQuery(Transaction session)
        {
            return new SqlCommand()
            {
                Transaction = session.DbTransaction,
                Connection = session.DbConnection,
                CommandType = CommandType.Text,
                CommandTimeout = Settings.Default.LargeTransactionTimeout,

            };
        }

        /// <summary>
        /// Throws only for an empty Guid; any other value passes, including an argument that is not
        /// a Guid. argument must not be null, because GetType is called on it.
        /// </summary>
        internal static void ThrowArgumentException(string methodName, object argument, string Name)
        {
            if (argument.GetType().Equals(typeof(Guid)) && (Guid)argument == Guid.Empty) 
            {
                ArgumentException ex;
                ex = new ArgumentException(Name);
                LogWriter.Exception(Utility.GetCallerMethodName(), methodName, ex);
                throw ex;
            }
        }
     
        /// <summary>
        /// ids is enumerated twice, once to size the array and once to fill it, so it must yield
        /// the same sequence both times.
        /// </summary>
        internal static SqlCommand EnumerateModelCommand(Transaction session, string tableName, IEnumerable<Guid> ids, string sortKey)
        {
            int num = 0;
            foreach (Guid id in ids)
            {
                num++;
            }

            int i = 0;
            string[] wheres = new string[num];
            foreach (Guid id in ids)
            {
                // Each Guid is written as a quoted literal, so two ids produce WHERE (Identifier
                // IN ('…','…')).
                wheres[i] = "'" + id.ToString() + "'";
                i++;
            }
            string query = string.Format("SELECT * FROM {0}", tableName);
            // With no ids the WHERE clause is left out, so an empty ids selects every row of the
            // table.
            if (num > 0)
            {
                query = query + string.Format(" WHERE (Identifier IN ({0}))", string.Join(",", wheres));
            }
            if (sortKey != null && sortKey.Length > 0)
            {
                // sortKey is appended verbatim and may name several columns or a direction.
                query = query + string.Format(" ORDER BY {0}", sortKey);
            }

            return new SqlCommand(query,session.DbConnection){
                Transaction = session.DbTransaction, CommandTimeout = Settings.Default.LargeTransactionTimeout
            };
        }

        /// <summary>
        /// setString is placed verbatim after SET, so it must be a complete assignment list.
        /// READPAST skips the row if another transaction holds a lock on it, and the command then
        /// updates nothing.
        /// </summary>
        internal static SqlCommand CreateUpdateCommand(Transaction session, string tableName, Guid Identifier, string setString)
        {
            SqlCommand command = CreateQuery(session);
            command.CommandText = string.Format("Update {0} WITH (READPAST) Set {1} Where Identifier='{2}'", tableName, setString, Identifier.ToString());
            return command;
        }

        /// <summary>
        /// Copies the resource-allocation columns of the current row onto an existing model,
        /// leaving a property unchanged when its column is NULL. Every named column must exist in
        /// the result set, or GetOrdinal throws.
        /// </summary>
        internal static void ReaderToProfile(SqlDataReader reader, Dao.ExtendedParameter epDao, ResourceAllocationBase model)
        {
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                model.Name = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ResourceType");
            if (!reader.IsDBNull(ordinal))
            {
                // ResourceType is stored as an int and converted to the enum without checking that
                // the value is a named member.
                model.ResourceType = (ZenvoNor.ResourceType)Enum.ToObject(typeof(ZenvoNor.ResourceType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("ResourceSubType");
            if (!reader.IsDBNull(ordinal))
            {
                model.ResourceSubType = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("AllocationUnits");
            if (!reader.IsDBNull(ordinal))
            {
                model.AllocationUnits = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Address");
            if (!reader.IsDBNull(ordinal))
            {
                model.Address = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("VirtualQuantity");
            if (!reader.IsDBNull(ordinal))
            {
                model.VirtualQuantity = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("Weight");
            if (!reader.IsDBNull(ordinal))
            {
                model.Weight = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("Limit");
            if (!reader.IsDBNull(ordinal))
            {
                model.Limit = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("Reservation");
            if (!reader.IsDBNull(ordinal))
            {
                model.Reservation = reader.GetInt32(ordinal);
            }
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            // ResetDiff is called last, after the columns and any extended parameters have been
            // set on the model.
            model.ResetDiff();
        }

        /// <summary>
        /// Builds a DELETE for at most the first 3000 ids, and any further ids are ignored. ids is
        /// enumerated twice and must yield the same order both times.
        /// </summary>
        internal static SqlCommand DeleteModelCommand(Transaction session, string tableName, IEnumerable<Guid> ids)
        {
            int num = 0;
            int i = 0;
            int maxNum = 3000;
            foreach (Guid id in ids)
            {
                num++;
                // The break caps num at maxNum, so the array and the IN list never exceed 3000
                // entries; for example, 4500 ids produce a statement that deletes only the first
                // 3000.
                if (num == maxNum)
                {
                    break;
                }
            }

            string[] wheres = new string[num];
            foreach (Guid id in ids)
            {
                wheres[i] = "'" + id.ToString() + "'";
                i++;
                if (i == maxNum)
                {
                    break;
                }
            }
            string query = string.Format("DELETE FROM {0}", tableName);
            // With no ids the WHERE clause is left out, and the statement deletes every row in the
            // table.
            if (num > 0)
            {
                query = query + string.Format(" WHERE (Identifier IN ({0}))", string.Join(",", wheres));
            }

            return new SqlCommand(query, session.DbConnection)
            {
                Transaction = session.DbTransaction,
                CommandTimeout = Settings.Default.LargeTransactionTimeout
            };
        }

        /// <summary>
        /// Reads columnName from the first row only and unboxes it as an int, so the column must be
        /// an int on the server. With no rows, the initial 0 is returned.
        /// </summary>
        internal static int GetRecordCount(SqlCommand command, string columnName)
        {
            object res = 0;
            using (SqlDataReader reader = Utility.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    res = reader[columnName];
                    break;
                }
            }
            if (res == null)
            {
                return 0;
            }
            return (int)res;
        }

        internal static Boolean IsLogicalMachine(Machine machine)
        {
            // True when the Logical flag is set in MachineSubType, whatever other flags are also
            // present.
            return ((machine.MachineSubType & MachineSubType.Logical) > MachineSubType.None);
        }

        /// <summary>
        /// Wraps CreateQuery and sets the given SQL text, with the session's transaction and long
        /// timeout.
        /// </summary>
        internal static SqlCommand CreateCommand(Transaction session, string sql)
        {
            SqlCommand command = Utility.CreateQuery(session);
            command.CommandType = CommandType.Text;
            command.CommandText = sql;
            return command;
        }

        internal static SqlCommand CreateMultiQueryCommand(Transaction session, string[] query, params Guid[] args)
        {
            SqlCommand command = Utility.CreateQuery(session);
            StringBuilder queries = new StringBuilder();
            foreach (string sql in query)
            {
                if (queries.Length == 0)
                {
                    queries.Append(sql);
                }
                else
                {
                    queries.AppendFormat("; {0}", sql);
                }
            }

            command.CommandText = queries.ToString();
            int index = 0;
            foreach (Guid id in args)
            {
                command.Parameters.Add(string.Format("@Id{0}", index), System.Data.SqlDbType.UniqueIdentifier, 16);
                command.Parameters[index].Value = id;
                index++;
            }
            return command;
        }

        /// <summary>
        /// Maps a resource type to its display string from the resources. Any type without a case
        /// returns an empty string.
        /// </summary>
        internal static string GetResourceName(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Processor:
                    return ZenvoNor.ConfigurationManagement.Resource.IDM_RESOURCE_NAME_PROCESSOR;

                case ResourceType.Memory:
                    return ZenvoNor.ConfigurationManagement.Resource.IDM_RESOURCE_NAME_MEMORY;

                case ResourceType.VirtualCpu:
                    return ZenvoNor.ConfigurationManagement.Resource.IDM_RESOURCE_NAME_VCPU;

                case ResourceType.Capacity:
                    return ZenvoNor.ConfigurationManagement.Resource.IDM_RESOURCE_NAME_CAPACITY;

                case ResourceType.LogicalDisk:
                    return ZenvoNor.ConfigurationManagement.Resource.IDM_RESOURCE_NAME_LOGICALDISK;

                case ResourceType.ComputerSystem:
                    return ZenvoNor.ConfigurationManagement.Resource.IDM_RESOURCE_NAME_COPUTERSYSTEM;

                case ResourceType.RDMLun:
                    return ZenvoNor.ConfigurationManagement.Resource.IDM_RESOURCE_NAME_RDM_LUN;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null for a null or empty list. Otherwise it returns a parenthesised,
        /// comma-separated list of quoted values with embedded single quotes doubled; for example,
        /// a and O'b give ('a','O''b'), and a null entry becomes ''.
        /// </summary>
        internal static StringBuilder CreateWhereInQuery(List<string> queryList)
        {
            StringBuilder sb = null;
            if (null != queryList && queryList.Count > 0)
            {
                sb = new StringBuilder();
                foreach (string query in queryList)
                {
                    string escaped = query == null ? null : query.Replace("'", "''");
                    if (sb.Length == 0)
                    {
                        sb.AppendFormat("('{0}'", escaped);
                    }
                    else
                    {
                        sb.AppendFormat(",'{0}'", escaped);
                    }
                }

                sb.AppendFormat(")");
            }

            return sb;
        }

        internal static Boolean IsExistModelInList(Guid id, List<Guid> idList)
        {
            // A linear search for id, so idList must not be null.
            return idList.Exists(delegate(Guid searchId)
                {
                    return searchId.Equals(id);
                });
        }

        internal static Type GetDaoType(string name)
        {
            // Looks up a type named <Namespace>.Dao.<name> in CmdbBase.Assembly. Assembly.GetType
            // returns null when no such type exists.
            return CmdbBase.Assembly.GetType(string.Format("{0}.Dao.{1}", CmdbBase.Namespace, name));
        }

        /// <summary>
        /// Adding tag information to model.
        /// </summary>
        /// <typeparam name="T">Type of Model(It should be inherit ZenvoNor.Model.ModelBase.)</typeparam>
        /// <param name="session">Transaction</param>
        /// <param name="modelList">Model list</param>
        /// <param name="act">Method to adding tag</param>
        /// <returns>Modified model list</returns>
        public static IEnumerable<T> AppendTagToModelList<T>(Transaction session, IEnumerable<T> modelList, Action<T, string> act)
            where T : ZenvoNor.Model.ModelBase
        {
            // Builds one comma-separated, quoted list of every model's ElementId so that all tags
            // are fetched in a single GetTagDictionary call. modelList is enumerated twice.
            List<T> returnList = new List<T>();
            string idList = "";
            foreach (T model in modelList)
            {
                if (!string.IsNullOrEmpty(idList))
                {
                    idList = idList + ",";
                }
                idList = idList + "'" + model.ElementId.ToString() + "'";
            }
            // An empty modelList skips the tag lookup and returns an empty list.
            if (!string.IsNullOrEmpty(idList))
            {
                var tagDao = session.GetDao<Dao.Tag>();
                Dictionary<Guid, List<Tag>> tagDictionary = tagDao.GetTagDictionary(idList);
                foreach (T model in modelList)
                {
                    // Each model first receives an empty string, so a model with no tags ends up
                    // with empty tag text. Models that have tags then get their keywords.
                    act(model, "");
                    if (tagDictionary.ContainsKey(model.ElementId))
                    {
                        act(model, Tag.ToKeywords(tagDictionary[model.ElementId]));
                    }
                    returnList.Add(model);
                }
            }
            return returnList;
        }

        /// <summary>
        /// You will acquire machine
        /// </summary>
        /// <param name="vmsId">You retrieve key machine ID</param>
        /// <returns>when acquiring you success is machine object, nulls at the time of failure</returns>
        internal static Machine ReadMachine(Guid vmsId)
        {
            // Opens its own transaction from Cmdb.Default just for this read and disposes it
            // before returning whatever Dao.Machine.Read produced.
            Machine model = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                var dao = session.GetDao<Dao.Machine>();
                model = dao.Read(vmsId);
            }

            return model;
        }

        /// <summary>
        /// You acquire the server group where you execute
        /// </summary>
        /// <param name="machine">Machine object in acquisition</param>
        /// <returns>when acquiring you success is server group object, nulls at the time of failure</returns>
        internal static ServerGroup ReadRunningGroup(Machine machine)
        {
            // Uses a separate transaction of its own. The group returned is the parent named by
            // ParentGroupId of the group GetRunning finds, not that group itself.
            ServerGroup group = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                var daoState = session.GetDao<Dao.ServerGroup>();
                ServerGroup stateGroup = daoState.GetRunning(machine);
                if (null != stateGroup)
                {
                    group = daoState.Read(stateGroup.ParentGroupId);
                }
            }

            return group;
        }

        internal static Boolean CompareVmsLicenseMode(Machine vms, VmsLicenseMode targetMode)
        {
            // Returns false when vms is null, when no running group is found, or when the group's
            // license mode differs, and logs each of the null cases.
            if (null == vms)
            {
                LogWriter.IsNull(Utility.GetMethodName(),"vms");
                return false;
            }

            ServerGroup sg = Utility.ReadRunningGroup(vms);
            if (null == sg)
            {
                LogWriter.IsNull(Utility.GetMethodName(), "sg");
                return false;
            }

            return sg.VmsLicenseMode == targetMode;
        }

        /// <summary>
        ///  You acquire the installed manager.
        /// </summary>
        /// <param name="machine">Machine</param>
        /// <returns>Manager object</returns>
        internal static Manager ReadInstalledManager(Machine machine)
        {
            // Finds the manager for machine within its own transaction, which is disposed before
            // the result is returned.
            Manager manager = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Manager daoManager = session.GetDao<Dao.Manager>();

                manager = daoManager.Find(machine);
            }
            return manager;
        }

        /// <summary>
        /// Combine server group path.
        /// </summary>
        /// <param name="path1">Path1</param>
        /// <param name="path2">Path2</param>
        /// <returns>Combined path</returns>
        internal static string CombineGroupPath(string path1, string path2)
        {
            // Once one side has content, null and empty are treated alike; for example, (null,
            // "a") gives "a". Two nulls give null and are logged, and two empty strings give an
            // empty string.
            if (path1 == null && path2 == null)
            {
                LogWriter.IsNull(Utility.GetMethodName(), "path1 and path2");
                return null;
            }
            else if (path1 == string.Empty && path2 == string.Empty)
            {
                return string.Empty;
            }
            else if (string.IsNullOrEmpty(path1))
            {
                return path2;
            }
            else if (string.IsNullOrEmpty(path2))
            {
                return path1;
            }

            // A path2 that starts with a backslash is taken as absolute and replaces path1; for
            // example, ("a\b", "\c") gives "\c".
            if (path2.StartsWith("\\"))
            {
                return path2;
            }
            // Exactly one backslash ends up between the parts: both ("a\", "b") and ("a", "b")
            // give "a\b".
            if (path1.EndsWith("\\"))
            {
                return string.Format("{0}{1}", path1, path2);
            }
            return string.Format("{0}{1}{2}", path1, "\\", path2);
        }

        /// <summary>
        /// Check target StatusType
        /// </summary>
        /// <param name="targetStatusType">status type</param>
        /// <param name="staticTargetType">Target Flag</param>
        /// <returns>is Contain</returns>
        internal static bool HasTargetStatusType(StatusType targetStatusType, StatusType staticTargetType)
        {
            // True only when every bit of staticTargetType is set in targetStatusType, so for a
            // two-flag target, one matching flag is not enough. A zero staticTargetType always
            // gives true.
            return (targetStatusType & staticTargetType) == staticTargetType;
        }

        #endregion
    }

}
