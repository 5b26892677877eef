// Stand-in for System.Data.OleDb, which Mono does not implement ("OleDb is not implemented"), and
// for the SQL Server / Oracle servers behind it. Compiled into the program off Windows, where it
// wins over the framework's types. Only the members Form1 calls, handed on to SQLite through
// Mono.Data.Sqlite: one database file per Data Source (and Initial Catalog where given) in the
// working directory, "?" bound by position as OLE DB does, and T-SQL's isnull( done by ifnull(.
namespace System.Data.OleDb
{
	using System.Collections.Generic;
	using System.Data.Common;
	using System.IO;
	using System.Text.RegularExpressions;
	using Mono.Data.Sqlite;

	public class OleDbConnection
	{
		internal readonly SqliteConnection Sqlite = new SqliteConnection();
		private readonly string dataSource = "", catalog = "";

		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			object value;
			if (builder.TryGetValue("Data Source", out value)) dataSource = value.ToString();
			if (builder.TryGetValue("Initial Catalog", out value)) catalog = value.ToString();
		}

		public void Open()
		{
			if (dataSource.Trim().Length == 0)
				throw new InvalidOperationException("No Data Source in the connection string.");
			string name = catalog.Length > 0 ? dataSource + "." + catalog : dataSource;
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			Sqlite.ConnectionString = "Data Source=" + Path.GetFullPath(name + ".db");
			Sqlite.Open();
		}

		public void Close()
		{
			Sqlite.Close();
		}
	}

	public class OleDbCommand
	{
		public OleDbCommand() : this("", null)
		{
		}

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			CommandText = commandText;
			Connection = connection;
			Parameters = new OleDbParameterCollection();
		}

		public OleDbConnection Connection { get; set; }
		public string CommandText { get; set; }
		public OleDbParameterCollection Parameters { get; private set; }

		public object ExecuteScalar()
		{
			using (SqliteCommand command = ToSqlite())
				return command.ExecuteScalar();
		}

		public int ExecuteNonQuery()
		{
			using (SqliteCommand command = ToSqlite())
				return command.ExecuteNonQuery();
		}

		private SqliteCommand ToSqlite()
		{
			string sql = Regex.Replace(CommandText, @"\bisnull\s*\(", "ifnull(", RegexOptions.IgnoreCase);
			SqliteCommand command = new SqliteCommand(sql, Connection.Sqlite);
			foreach (object value in Parameters.Values)
				command.Parameters.Add(new SqliteParameter { Value = value });
			return command;
		}
	}

	public class OleDbParameterCollection
	{
		internal readonly List<object> Values = new List<object>();

		// OLE DB binds by position, so the name is not used.
		public void AddWithValue(string parameterName, object value)
		{
			Values.Add(value);
		}
	}
}
