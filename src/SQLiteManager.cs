using Mono.Data.Sqlite;

/// <summary>
/// The local database of the offline guest (LocalDB.db). Each call runs on one open connection
/// and hands back its reader; values always go in as parameters (@p0, @p1, ...).
/// </summary>
public class SQLiteManager
{
	SqliteConnection m_Connection;

	public SQLiteManager(string _connectionString)
	{
		m_Connection = new SqliteConnection(_connectionString);
		m_Connection.Open();
	}

	public SqliteDataReader ExecuteQuery(string _query, params object[] _values)
	{
		SqliteCommand _command = m_Connection.CreateCommand();
		_command.CommandText = _query;
		for (int i = 0; i < _values.Length; i++)
			_command.Parameters.AddWithValue("@p" + i, _values[i]);
		return _command.ExecuteReader();
	}

	// Throws when the table exists already; the caller then reads it instead.
	public SqliteDataReader CreateTable(string _name, string[] _cols, string[] _types)
	{
		string _query = "CREATE TABLE " + _name + " (" + _cols[0] + " " + _types[0];
		for (int i = 1; i < _cols.Length; i++)
			_query += ", " + _cols[i] + " " + _types[i];
		return ExecuteQuery(_query + ")");
	}

	public SqliteDataReader InsertInto(string _name, string[] _values)
	{
		string _query = "INSERT INTO " + _name + " VALUES (@p0";
		for (int i = 1; i < _values.Length; i++)
			_query += ", @p" + i;
		return ExecuteQuery(_query + ")", _values);
	}

	public SqliteDataReader UpdateTable(string _name, string[] _cols, params object[] _values)
	{
		string _query = "UPDATE " + _name + " SET " + _cols[0] + " = @p0";
		for (int i = 1; i < _cols.Length; i++)
			_query += ", " + _cols[i] + " = @p" + i;
		return ExecuteQuery(_query, _values);
	}

	public SqliteDataReader ReadFullTable(string _name)
	{
		return ExecuteQuery("SELECT * FROM " + _name);
	}

	public SqliteDataReader DeleteContents(string _name)
	{
		return ExecuteQuery("DELETE FROM " + _name);
	}
}
