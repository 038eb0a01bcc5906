/*
 * Builds and holds one SqlConnection per instance. The constructor reads server, database, DSN,
 * options and authentication mode from app secrets, and, depending on the mode, either a
 * connection string or SQL credentials. A Connect overload then turns those stored values into a
 * connection string and creates SqlConn. Connect does not open the link, so OpenConnection must
 * follow before any command runs, and CloseConnection or Dispose releases it. Two transaction
 * slots, picked by id 1 or 2, are begun, committed or rolled back through SqlTransactionRequest,
 * and read back with GetSqlTransaction to attach to commands. Connect failures are kept as text
 * for GetLastError instead of being thrown.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Text;
using Newtonsoft.Json;
using DalveVan.Configuration;
using DalveVan.Enums;
using DalveVan.Extensions;


namespace DalveVan.Database
{
  public class Connection : IDisposable
  {
    // connectAuth options
    public const int CONNECTION_AUTHENTICATION_SQL = 0;
    public const int CONNECTION_AUTHENTICATION_WINDOWS = 1;
    public const int CONNECTION_AUTHENTICATION_SYSTEM_DEFINED_MANAGED_IDENTITY = 2;
    public const int CONNECTION_AUTHENTICATION_USER_DEFINED_MANAGED_IDENTITY = 3;
    public const int CONNECTION_STRING = 4;
    public const int CONNECTION_STRING_POOL = 5;

    private int _connectionAuth;
    private string _databaseName = "not set";
    private string _dsn = "not set";
    private string _errorMsg = "";
    private readonly string _options = "";
    private string _password = "";
    public SqlConnection SqlConn;
    private SqlTransaction _sqlTransaction1;
    private SqlTransaction _sqlTransaction2;
    private string _serverName = "not set";
    private string _directConnect = "not set";
    private string _userName = "";

    public Connection()
    {
      // Creates a database connection based on the .config file data.
      _databaseName = SyleLioConfiguration.GetAppSecrets("Connection.Database");
      // A missing secret is replaced by placeholder text rather than left empty, so the gap shows
      // up in the built connection string and in Connect's error message instead of as a null.
      if (_databaseName.IsNullOrEmpty()) _databaseName = "database missing";

      _serverName = SyleLioConfiguration.GetAppSecrets("Connection.Server");
      if (_serverName.IsNullOrEmpty()) _serverName = "server missing";

      _dsn = SyleLioConfiguration.GetAppSecrets("Connection.DSN");
      if (_dsn.IsNullOrEmpty()) _dsn = "dsn missing";

      // Options and mode are read once here; the Connect overloads may change the mode later, but
      // _options is readonly and always comes from configuration.
      _options = GetConnectionOptions();
      _connectionAuth = GetAuthenticationMethod();

      // Only these two modes read more secrets here; the other modes leave _userName and _password
      // empty unless an overload sets them.
      switch (_connectionAuth)
      {
        case CONNECTION_STRING:
          _directConnect = SyleLioConfiguration.GetAppSecrets("Connection.ConnectionString");
          if (_directConnect.IsNullOrEmpty()) _directConnect = "direct connection missing";
          break;
        case CONNECTION_AUTHENTICATION_SQL:
          _userName = SyleLioConfiguration.GetAppSecrets("Connection.Username");
          if (_userName.IsNullOrEmpty()) _userName = "username missing";

          _password = SyleLioConfiguration.GetAppSecrets("Connection.Password");
          if (_password.IsNullOrEmpty()) _password = "password missing";
          break;
      }
    }

    public void CloseConnection()
    {
      // Does nothing when no Connect call has created SqlConn yet.
      SqlConn?.Close();
    }

    /// <summary>
    /// Attempt a connection using stored connection parameters.
    /// Returns true for success, false on error. GetLastError() produces an error message.
    /// </summary>
    public bool Connect(bool useMars = false)
    {
      // Creating a SqlConnection only parses the string and does not contact the server, so true
      // means the string was accepted, not that the database is reachable.
      try
      {
        var connection = CreateSqlConnectString(useMars);
        SqlConn?.Dispose();
        SqlConn = new SqlConnection(connection);
      }
      catch (Exception e)
      {
        // The message carries database, server and the numeric mode, but never the user name or
        // password.
        _errorMsg = $"ERROR CONNECTING DATABASE={_databaseName} SERVER={_serverName} AUTH={_connectionAuth} ERROR = {e.Message}";
        return false;
      }
      return true;
    }

    /// <summary>
    /// Uses the caller's string as is, ignoring every stored field and the configured options.
    /// </summary>
    public bool ConnectDirect(string connection)
    {
      try
      {
        SqlConn?.Dispose();
        SqlConn = new SqlConnection(connection);
      }
      catch (Exception e)
      {
        _errorMsg = $"ERROR CONNECTING DATABASE ERROR = {e.Message}";
        return false;
      }
      return true;
    }

    /// <summary>
    /// SQL Authentication
    /// </summary>
    public bool Connect(string serverName, string databaseName, string username, string password, int connectionAuthentication = CONNECTION_AUTHENTICATION_SQL)
    {
      // The overloads overwrite the stored fields and then build through Connect() with MARS off,
      // so later Connect calls on this instance reuse these values.
      _userName = username;
      _password = password;
      _serverName = serverName;
      _databaseName = databaseName;
      _connectionAuth = connectionAuthentication;
      return Connect();
    }

    /// <summary>
    /// DSN (can be used for SQL Authentication).
    /// </summary>
    public bool Connect(string dsn, string username, string password)
    {
      _userName = username;
      _password = password;
      _dsn = dsn;
      return Connect();
    }

    /// <summary>
    /// WindowsAuthentication
    /// </summary>
    public bool Connect(string serverName, string databaseName, int connectionAuthentication = CONNECTION_AUTHENTICATION_WINDOWS)
    {
      _serverName = serverName;
      _databaseName = databaseName;
      _connectionAuth = connectionAuthentication;
      return Connect();
    }

    public void Dispose()
    {
      SqlConn?.Dispose();
    }

    /// <summary>
    /// Any id other than 1 reads slot 2; the result is null when the slot was never begun or was
    /// last committed or rolled back here.
    /// </summary>
    public SqlTransaction GetSqlTransaction(int transId = 1)
    {
      if (transId == 1)
        return _sqlTransaction1;
      return _sqlTransaction2;
    }

    public void OpenConnection()
    {
      SqlConn.Open();
    }

    public bool SqlTransactionRequest(TransactionTypeEnum transactionType, int transId = 1)
    {
      if (transId != 1 && transId != 2)
        throw new Exception($"Connection.SqlTransactionRequest()-> TransID of {transactionType} is Invalid");

      var transName = $"dmtrans{transId}";

      if (SqlConn == null) throw new Exception("Connection.SqlTransactionRequest(). Connection is null");

      try
      {
        switch (transactionType)
        {
          case TransactionTypeEnum.BeginTrans:
            // BeginTransaction needs SqlConn already opened through OpenConnection; on a closed
            // connection it throws, and the catch below rewraps that.
            if (transId == 1) _sqlTransaction1 = SqlConn.BeginTransaction(transName);
            if (transId == 2) _sqlTransaction2 = SqlConn.BeginTransaction(transName);
            break;

          case TransactionTypeEnum.CommitTrans:
            if (transId == 1)
            {
              // After commit the slot is disposed and cleared so GetSqlTransaction returns null;
              // committing an empty slot throws a NullReferenceException that the catch rewraps.
              _sqlTransaction1.Commit();
              _sqlTransaction1.Dispose();
              _sqlTransaction1 = null;
            }

            if (transId == 2)
            {
              _sqlTransaction2.Commit();
              _sqlTransaction2.Dispose();
              _sqlTransaction2 = null;
            }
            break;

          case TransactionTypeEnum.RollbackTrans:
            if (transId == 1)
            {
              _sqlTransaction1.Rollback();
              _sqlTransaction1.Dispose();
              _sqlTransaction1 = null;
            }

            if (transId == 2)
            {
              _sqlTransaction2.Rollback();
              _sqlTransaction2.Dispose();
              _sqlTransaction2 = null;
            }
            break;
        }
      }
      catch (Exception e)
      {
        // Every failure leaves as a plain Exception that keeps only the transaction type and the
        // inner message.
        throw new Exception($"Connection.SqlTransactionRequest()-> Transaction Type {transactionType} Exception={e.Message}");
      }
      return true;
    }

    /// <summary>
    /// Example: server S, database D, Windows mode, MARS on and options Encrypt=true give
    /// Server=S;Database=D;Integrated Security=SSPI;MultipleActiveResultSets=true;Encrypt=true; a
    /// separator is added before the options only when they lack a leading semicolon.
    /// </summary>
    private string CreateSqlConnectString(bool useMars)
    {
      // Construct the connection string... Set user name and password.
      var connect = new StringBuilder("Server=" + ConfigurationManagementLib.Util.QuoteConnValue(_serverName) + ";Database=" + ConfigurationManagementLib.Util.QuoteConnValue(_databaseName) + ";");
      switch (_connectionAuth)
      {
        case CONNECTION_AUTHENTICATION_WINDOWS:
          connect.Append("Integrated Security=SSPI");
          break;
        case CONNECTION_AUTHENTICATION_SYSTEM_DEFINED_MANAGED_IDENTITY:
          connect.Append("Authentication=Active Directory Managed Identity;");
          break;
        case CONNECTION_AUTHENTICATION_USER_DEFINED_MANAGED_IDENTITY:
          connect.Append("Authentication=Active Directory Managed Identity;User Id=" + _userName);
          break;
        case CONNECTION_STRING:
          // Both string modes return early, so MARS and the configured options are never appended
          // to them.
          return _directConnect;
        case CONNECTION_STRING_POOL:
          return GetConnectionString(SyleLioConfiguration.GetAppSecrets("Connection.ConnectionStringName"));
        default:
          // The default covers the SQL mode and any unknown number, placing user name and password
          // in the string.
          connect.Append("Integrated Security=false;UID=" + ConfigurationManagementLib.Util.QuoteConnValue(_userName) + ";PWD=" + ConfigurationManagementLib.Util.QuoteConnValue(_password));
          break;
      }

      if (useMars)
      {
        connect.Append(";MultipleActiveResultSets=true");
      }

      if (!_options.IsNullOrEmpty())
      {
        if (!_options.StartsWith(";"))
        {
          connect.Append(";");
        }

        connect.Append(_options);
      }

      connect.Append(";");
      return connect.ToString();
    }

    private static string GetConnectionString(string name)
    {
      // Name of the connection string in the application's .config file.
      if (string.IsNullOrEmpty(name))
        name = "MfaDb";

      // The indexer yields null for a name absent from the config file, so reading
      // ConnectionString then throws; inside Connect that becomes a false return with an error
      // message.
      return ConfigurationManager.ConnectionStrings[name].ConnectionString;
    }

    private static int GetAuthenticationMethod()
    {
      // Empty or non-numeric values fall back to SQL login; a parsed number is returned without a
      // range check.
      var shared = SyleLioConfiguration.GetAppSecrets("Connection.AuthenticationMethod");
      if (shared.IsNullOrEmpty())
        return CONNECTION_AUTHENTICATION_SQL;

      if (int.TryParse(shared, out var value))
        return value;

      return CONNECTION_AUTHENTICATION_SQL;
    }

    /// <summary>
    /// Additional options appended to the connection string.
    /// </summary>
    private static string GetConnectionOptions()
    {
      return SyleLioConfiguration.GetAppSecrets("Connection.Options");
    }

    public string GetLastError()
    {
      // Holds the last Connect or ConnectDirect failure; it starts empty and is not cleared by a
      // later success.
      return _errorMsg;
    }
  }
}
