using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

/// <summary>
/// The stored account and settings, and the program's database that also holds the call log and
/// the messages. The database is a file beside the program; its tables are made on first use.
/// </summary>
public sealed class CallSession : IDisposable
{
    /// <summary>
    /// The stored settings.
    /// </summary>
    public enum Setting
    {
        /// <summary> The engine's SIP setting level (0 or 10). </summary>
        dzh,
        /// <summary> The engine log on or off. </summary>
        dzi,
        /// <summary> The program log on or off. </summary>
        dzj,
        /// <summary> Key tones on or off. </summary>
        dzk,
        /// <summary> The audio line mode. </summary>
        dzl,
        /// <summary> The microphone level in tenths. </summary>
        dzm,
        /// <summary> The speaker level in tenths. </summary>
        dzn,
    }

    private IDbConnection connection;

    public CallSession()
    {
    }

    /// <summary>
    /// The open connection to the program's database, opened on first use.
    /// </summary>
    public IDbConnection GetConnection()
    {
        if (connection == null)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(CallSession).Assembly.Location), AppState.AppTitle + ".db");
            SqliteConnection db = new SqliteConnection("Data Source=" + file);
            db.Open();
            using (IDbCommand sql = db.CreateCommand())
            {
                sql.CommandText = "CREATE TABLE IF NOT EXISTS Account (Id INTEGER PRIMARY KEY, UserName TEXT, Server TEXT, Password TEXT, DisplayName TEXT, AuthUser TEXT, ProxyAddress TEXT, Transport TEXT, Port INTEGER, IsEnabled INTEGER, RegisterOnStart INTEGER);"
                    + "CREATE TABLE IF NOT EXISTS Settings (Name TEXT PRIMARY KEY, Value TEXT);"
                    + "CREATE TABLE IF NOT EXISTS Calls (Id INTEGER PRIMARY KEY, StartTime TEXT, EndTime TEXT, Duration INTEGER, Number TEXT, Kind INTEGER);"
                    + "CREATE TABLE IF NOT EXISTS Messages (Id INTEGER PRIMARY KEY, Time TEXT, Sender TEXT, Recipient TEXT, Text TEXT, Kind INTEGER, Unread INTEGER);";
                sql.ExecuteNonQuery();
            }
            connection = db;
        }
        return connection;
    }

    /// <summary>
    /// The stored account; fields never stored are empty.
    /// </summary>
    public ConnectionInfo GetAccount()
    {
        ConnectionInfo info = new ConnectionInfo();
        info.UserName = string.Empty;
        info.Server = string.Empty;
        info.Password = string.Empty;
        info.DisplayName = string.Empty;
        info.AuthUser = string.Empty;
        info.ProxyAddress = string.Empty;

        using (IDbCommand sql = GetConnection().CreateCommand())
        {
            sql.CommandText = "SELECT UserName, Server, Password, DisplayName, AuthUser, ProxyAddress, Transport, Port, IsEnabled, RegisterOnStart FROM Account WHERE Id = 0";
            using (IDataReader reader = sql.ExecuteReader())
            {
                if (reader.Read())
                {
                    info.UserName = reader.GetString(0);
                    info.Server = reader.GetString(1);
                    info.Password = reader.GetString(2);
                    info.DisplayName = reader.GetString(3);
                    info.AuthUser = reader.GetString(4);
                    info.ProxyAddress = reader.GetString(5);
                    info.Transport = reader.GetString(6);
                    info.Port = reader.GetInt32(7);
                    info.IsEnabled = reader.GetInt32(8) != 0;
                    info.RegisterOnStart = reader.GetInt32(9) != 0;
                }
            }
        }
        return info;
    }

    /// <summary>
    /// Stores the account.
    /// </summary>
    public void SetAccount(ConnectionInfo info)
    {
        using (IDbCommand sql = GetConnection().CreateCommand())
        {
            sql.CommandText = "INSERT OR REPLACE INTO Account (Id, UserName, Server, Password, DisplayName, AuthUser, ProxyAddress, Transport, Port, IsEnabled, RegisterOnStart) VALUES (0, @user, @server, @password, @display, @auth, @proxy, @transport, @port, @enabled, @register)";
            AddParameter(sql, "@user", info.UserName ?? string.Empty);
            AddParameter(sql, "@server", info.Server ?? string.Empty);
            AddParameter(sql, "@password", info.Password ?? string.Empty);
            AddParameter(sql, "@display", info.DisplayName ?? string.Empty);
            AddParameter(sql, "@auth", info.AuthUser ?? string.Empty);
            AddParameter(sql, "@proxy", info.ProxyAddress ?? string.Empty);
            AddParameter(sql, "@transport", info.Transport ?? string.Empty);
            AddParameter(sql, "@port", info.Port);
            AddParameter(sql, "@enabled", info.IsEnabled ? 1 : 0);
            AddParameter(sql, "@register", info.RegisterOnStart ? 1 : 0);
            sql.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// A stored setting; empty when it was never stored.
    /// </summary>
    public string GetSetting(Setting setting)
    {
        using (IDbCommand sql = GetConnection().CreateCommand())
        {
            sql.CommandText = "SELECT Value FROM Settings WHERE Name = @name";
            AddParameter(sql, "@name", setting.ToString());
            object value = sql.ExecuteScalar();
            return (value == null || value is DBNull) ? string.Empty : (string)value;
        }
    }

    /// <summary>
    /// Stores a setting.
    /// </summary>
    public void SetSetting(Setting setting, string value)
    {
        using (IDbCommand sql = GetConnection().CreateCommand())
        {
            sql.CommandText = "INSERT OR REPLACE INTO Settings (Name, Value) VALUES (@name, @value)";
            AddParameter(sql, "@name", setting.ToString());
            AddParameter(sql, "@value", value ?? string.Empty);
            sql.ExecuteNonQuery();
        }
    }

    internal static void AddParameter(IDbCommand sql, string name, object value)
    {
        IDbDataParameter parameter = sql.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value;
        sql.Parameters.Add(parameter);
    }

    public void Dispose()
    {
        if (connection != null)
        {
            connection.Close();
            connection = null;
        }
    }
}
