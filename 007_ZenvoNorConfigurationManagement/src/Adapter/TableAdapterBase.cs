/*
 * Provides shared helpers for SQL Server table adapters that work inside a Transaction session.
 * CreateCommand, AddParameter and Execute build, fill and run a single statement.
 * SetSessionToCommand binds a data adapter's commands, and any extra commands, to a session's
 * connection and transaction. It also sets their timeouts, adds a READPAST hint to updates and
 * deletes, and appends the sort key to selects. DisposeTableAdapter later releases those commands,
 * the adapter and a connection.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;


namespace ZenvoNor.ConfigurationManagement.Adapter
{
	internal abstract class TableAdapterBase : Component
	{
		protected Transaction m_Session;
		protected string m_TableName;
		protected string m_SortKey;

		#region Properties
		protected Transaction Session
		{
			get { return m_Session; }
		}
		public string TableName
		{
			get { return m_TableName; }
		}
		protected string SortKey
		{
			get { return m_SortKey; }
			set { m_SortKey = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// A command with the given text on the session's connection and transaction.
		/// </summary>
		protected SqlCommand CreateCommand(string sql)
		{
			SqlCommand command = Utility.CreateQuery(Session);
			command.CommandText = sql;
			return command;
		}

		/// <summary>
		/// Adds a typed parameter; null and an unset date (DateTime.MinValue, what the readers make
		/// of NULL) go in as NULL, an address as its text (which ModelReader parses back).
		/// </summary>
		protected static void AddParameter(SqlCommand command, string name, SqlDbType type, object value)
		{
			// The checks run in order: address, then unset date, then null. Any other value passes
			// through unchanged, including a date other than MinValue.
			command.Parameters.Add(name, type).Value = value is System.Net.IPAddress ? value.ToString() : value is DateTime && (DateTime)value == DateTime.MinValue ? DBNull.Value : value ?? DBNull.Value;
		}

		/// <summary>
		/// Runs the command and disposes of it; returns the number of rows it touched.
		/// </summary>
		protected static int Execute(SqlCommand command)
		{
			// The using block disposes the command even if ExecuteNonQuery throws, so the command
			// cannot be reused afterwards.
			using (command)
			{
				return command.ExecuteNonQuery();
			}
		}

		protected void SetSessionToCommand(Transaction session, SqlDataAdapter adapter, SqlCommand[] commands)
		{
			int ndx;
			// Only the insert command gets the regular TransactionTimeout. Update, select, delete
			// and extra commands all get LargeTransactionTimeout.
			int timeout = Properties.Settings.Default.LargeTransactionTimeout;
			string sql;
			// The hint goes before SET in updates and before WHERE in deletes, just after the
			// table name, so those statements skip rows that other transactions have locked.
			string insertString = " WITH (READPAST) ";
			if (adapter.InsertCommand != null)
			{
				adapter.InsertCommand.Connection = session.DbConnection;
				adapter.InsertCommand.Transaction = session.DbTransaction;
				adapter.InsertCommand.CommandTimeout = Properties.Settings.Default.TransactionTimeout;
			}
			if (adapter.UpdateCommand != null)
			{
				adapter.UpdateCommand.Connection = session.DbConnection;
				adapter.UpdateCommand.Transaction = session.DbTransaction;
				adapter.UpdateCommand.CommandTimeout = timeout;
				sql = adapter.UpdateCommand.CommandText;
				// For example, "UPDATE T SET a=1" becomes "UPDATE T  WITH (READPAST) SET a=1". The
				// search is case-sensitive, and if "SET " is absent, IndexOf gives -1 and Insert
				// throws ArgumentOutOfRangeException.
				ndx = sql.IndexOf("SET ");
				adapter.UpdateCommand.CommandText = sql.Insert(ndx, insertString);
			}
			if (adapter.SelectCommand != null)
			{
				adapter.SelectCommand.Connection = session.DbConnection;
				adapter.SelectCommand.Transaction = session.DbTransaction;
				adapter.SelectCommand.CommandTimeout = timeout;
				SetSortOrder(adapter.SelectCommand);
			}
			if (adapter.DeleteCommand != null)
			{
				adapter.DeleteCommand.Connection = session.DbConnection;
				adapter.DeleteCommand.Transaction = session.DbTransaction;
				adapter.DeleteCommand.CommandTimeout = timeout;
				sql = adapter.DeleteCommand.CommandText;
				ndx = sql.IndexOf("WHERE ");
				adapter.DeleteCommand.CommandText = sql.Insert(ndx, insertString);
			}
			// The commands array itself must not be null, but null entries in it are skipped. Each
			// command is classed by its first match: "DELETE " or "UPDATE " (case-sensitive),
			// otherwise SELECT in any case.
			foreach (SqlCommand command in commands)
			{
				if (command != null)
				{
					command.Connection = session.DbConnection;
					command.Transaction = session.DbTransaction;
					command.CommandTimeout = timeout;
					sql = command.CommandText;
					if (sql.IndexOf("DELETE ") != -1)
					{
						ndx = sql.IndexOf("WHERE ");
						command.CommandText = sql.Insert(ndx, insertString);
					}
					else if (sql.IndexOf("UPDATE ") != -1)
					{
						ndx = sql.IndexOf("SET ");
						command.CommandText = sql.Insert(ndx, insertString);
					}
					else if (sql.ToUpper().Contains("SELECT"))
					{
						SetSortOrder(command);
					}
				}
			}
		}
		/// <summary>
		/// With SortKey "Id", "SELECT * FROM T" becomes "SELECT * FROM T ORDER BY Id". Nothing is
		/// appended if no key is set, or if the upper-cased text already has ORDER BY or contains
		/// COUNT(.
		/// </summary>
		protected void SetSortOrder(SqlCommand command)
		{
			if (SortKey == null || SortKey.Length == 0)
			{
				return;
			}
			string sql = command.CommandText.ToUpper();
			if (sql.Contains("ORDER BY "))
			{
				return;
			}
			if (sql.Contains("COUNT("))
			{
				return;
			}
			command.CommandText = string.Format("{0} ORDER BY {1}", command.CommandText, SortKey);
		}
		/// <summary>
		/// Disposes each adapter command and clears its slot, then the extra commands, the adapter
		/// and the connection. Any exception is swallowed and the remaining steps are skipped.
		/// </summary>
		protected void DisposeTableAdapter(SqlDataAdapter adapter, SqlConnection connection, SqlCommand[] commands)
		{
			try
			{
				if (adapter != null)
				{
					if (adapter.InsertCommand != null)
					{
						adapter.InsertCommand.Dispose();
						adapter.InsertCommand = null;
					}
					if (adapter.UpdateCommand != null)
					{
						adapter.UpdateCommand.Dispose();
						adapter.UpdateCommand = null;
					}
					if (adapter.SelectCommand != null)
					{
						adapter.SelectCommand.Dispose();
						adapter.SelectCommand = null;
					}
					if (adapter.DeleteCommand != null)
					{
						adapter.DeleteCommand.Dispose();
						adapter.DeleteCommand = null;
					}
					// This sits inside the adapter branch, so with a null adapter the extra
					// commands are not disposed.
					if (commands != null)
					{
						foreach (SqlCommand command in commands)
						{
							if (command != null)
							{
								command.Dispose();
							}
						}
						commands = null;
					}
					adapter.Dispose();
					adapter = null;
				}
				if (connection != null)
				{
					connection.Dispose();
					connection = null;
				}
			}
			catch { }
		}
		#endregion
	}
}
