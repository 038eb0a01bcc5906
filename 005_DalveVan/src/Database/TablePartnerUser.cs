using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DalveVan.AuthServerAPI.Database;
using DalveVan.Extensions;
using DalveVan.Enums;
using PelreZa.Services.Notification;
using ElsaRix.JSON.Type;
using ElsaRix.Types;

namespace DalveVan.Database
{
  /// <summary>
  /// A Table class for PartnerUser
  /// </summary>
  public class TablePartnerUser : PelreZaRepository, IPlaceholderUser
  {
    /// <summary>
    /// [AdminPrivilege] char(1)
    /// </summary>
    public string AdminPrivilege { get; set; }

    /// <summary>
    /// [Bypass MFA] smallint
    /// </summary>
    public short BypassMFA { get; set; }

    /// <summary>
    /// [Cell Phone] nvarchar(20)
    /// </summary>
    public string CellPhone { get; set; }


    private ElsaRix.Types.PhoneNumber _cellPhoneNumber;
    private string _cellPhoneNumberSource;
    /// <summary>
    /// Parses CellPhone to a PhoneNumber object
    /// </summary>
    public ElsaRix.Types.PhoneNumber CellPhoneNumber
    {
      get
      {
        // The value is parsed again whenever CellPhone has changed since the last parse or no
        // parsed value is cached, so a cached null is never reused and the parse runs again on the
        // next read.
        if (_cellPhoneNumberSource != CellPhone || _cellPhoneNumber == null)
        {
          // The source string is recorded before parsing, so the cache check compares against the
          // text that produced _cellPhoneNumber.
          _cellPhoneNumberSource = CellPhone;
          var phoneNumber = ElsaRix.Types.PhoneNumber.FromE164(CellPhone);
          _cellPhoneNumber = phoneNumber;
        }
        return _cellPhoneNumber;
      }
    }

    /// <summary>
    /// [Created Date] datetime
    /// </summary>
    public DateTime? CreatedDate { get; set; }

    /// <summary>
    /// [Disabled Date] datetime
    /// </summary>
    public DateTime? DisabledDate { get; set; }

    /// <summary>
    /// [Email] nvarchar(100)
    /// </summary>
    public string Email { get; set; }

    /// <summary>
    /// [First Name] nvarchar(50)
    /// </summary>
    public string FirstName { get; set; }
  

    /// <summary>
    /// [Group Id] int
    /// </summary>
    public int? GroupId { get; set; }

    /// <summary>
    /// [Id] int
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Selects one record from the PartnerUser table based on its push token
    /// </summary>
    /// <param name="conn">The db connector to use</param>
    /// <param name="partnerId">The ID of the partner object</param>
    /// <param name="pushToken">The push token of the user</param>
    /// <returns>True if the select succeeded otherwise false.</returns>
    public bool SelectByPushToken(Connection conn, int partnerId, string pushToken)
    {
      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:SelectByPushToken()-> Connection is null");
      }

      // An empty or null token returns false without touching the database, and the connection
      // check is skipped in that case.
      if (pushToken.IsNullOrEmpty())
      {
        return false;
      }

      bool recordPresent = false;

      string sql = @"SELECT *
                        FROM PartnerUser
                        WHERE [Push Token] = @PushToken";
      // A partnerId of -1 searches every partner. The same -1 test must guard both the SQL text
      // and the parameter, or the command references an undeclared @PartnerId.
      if (partnerId != -1)
      {
        sql += " AND [Partner Id] = @PartnerId";
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);
      command.AddAndSetParameterVarchar("PushToken", pushToken, 50, true);

      if (partnerId != -1)
      {
        command.AddAndSetParameterInt("PartnerId", partnerId);
      }

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        using var dataReader = command.ExecuteReader();
        // Only the first matching row is loaded, so if a token is shared by several rows, which
        // row is returned depends on SQL Server's row order.
        if (dataReader.Read())
        {
          recordPresent = true;
          ReadDataReader(dataReader);
        }

        dataReader.Close();
      }
      catch (Exception ex)
      {
        // The wrapper keeps only the message text. The original exception type and stack are not
        // carried into the new Exception.
        throw new Exception("Error in TablePartnerUser:SelectByPushToken()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }

      return recordPresent;
    }


    /// <summary>
    /// Updates the Push Request info in an already instantiated TablePartnerUser instance.
    /// </summary>
    /// <param name="conn">The db connection to use</param>
    public void UpdatePushRequestInfo(Connection conn)
    {
      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:UpdatePushRequestInfo()-> Connection is null");
      }

      string sql = @"UPDATE PartnerUser
                        SET [Push Token] = @PushToken,
                            [Push Token Type] = @PushTokenType,
                            [Push Challenge] = @PushChallenge,
                            [SMSEmail] = @SMSEmail,
                            [Salt] = @Salt
                        WHERE Id = @Id";

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);
      command.AddAndSetParameterInt("Id", Id);
      // The lengths 50, 1, 80, 20 and 100 match the column sizes declared on the properties.
      command.AddAndSetParameterVarchar("PushToken", PushToken, 50, true);
      command.AddAndSetParameterNChar("PushTokenType", PushTokenType, 1, true);
      // PushChallenge is stored as its Base64Url text, and a null challenge is written as NULL.
      command.AddAndSetParameterVarchar("PushChallenge", PushChallenge?.Base64UrlEncoded, 80, true);
      command.AddAndSetParameterNVarchar("Salt", Salt, 20, true);
      command.AddAndSetParameterNVarchar("SMSEmail", SMSEmail, 100, true);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        command.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:UpdatePushRequestInfo()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }
    }

    /// <summary>
    /// Resets the Push Request info in an already instantiated TablePartnerUser instance.
    /// </summary>
    /// <param name="conn">The db connection to use</param>
    public void ResetPushRequestInfo(Connection conn)
    {
      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:ResetPushRequestInfo()-> Connection is null");
      }

      // All five push fields are cleared together because UpdatePushRequestInfo writes all five at
      // once. Clearing SMSEmail also makes IsPushRequestExpired return true afterwards.
      PushToken = null;
      PushTokenType = null;
      PushChallenge = null;
      SMSEmail = null;
      Salt = null;
      // The in-memory fields are cleared before the database write, so if the update throws, this
      // object already shows no pending push while the row still holds the old values.
      UpdatePushRequestInfo(conn);
    }

    /// <summary>
    /// Check if the push token belongs to the mobile app
    /// </summary>
    /// <param name="authOtp">The Auth/OTP token provided with the API request. Used to test if Push Token Type is '0', meaning its trying to verify the mobile app Auth/OTP token</param>
    /// <returns>True if the push request is for the mobile app.</returns>
    public bool IsPushRequestForMobileApp(string authOtp)
    {
      // Types "1" and "2" always count as mobile-app requests. Type "0" counts only when an
      // Auth/OTP token came with the request, and null or any other type gives false.
      return PushTokenType == "1" || PushTokenType == "2" || (PushTokenType == "0" && !authOtp.IsNullOrEmpty());
    }

    /// <summary>
    /// Checks if the push request has timed out. 
    /// </summary>
    /// <param name="pushExpirationDate">The expiration date</param>
    /// <returns>True if the push request has expired or has no valid expiration date.</returns>
    public bool IsPushRequestExpired(out DateTime pushExpirationDate)
    {
      // The out value starts as the current time, so a caller still gets a usable date when
      // SMSEmail is null or cannot be parsed.
      pushExpirationDate = DateTime.Now;
      // While a push request is pending, SMSEmail holds the expiry as the Int64 text of
      // DateTime.ToBinary, not an address.
      if (SMSEmail != null)
      {
        try
        {
          // DateTime.FromBinary keeps the Kind stored in the value, and the comparison below is
          // against local DateTime.Now.
          var expireDate = SMSEmail.ToInt64();
          pushExpirationDate = DateTime.FromBinary(expireDate);
          // A request is still valid only while the current time is at or before the stored
          // expiry. Example: an expiry of 10:05 checked at 10:04 gives false, and at 10:06 gives
          // true.
          return DateTime.Now > pushExpirationDate;
        }
        catch (Exception)
        {
        }
      }

      // A missing or unparseable expiry counts as expired, so a request without a readable date is
      // never treated as live.
      return true;
    }

    /// <summary>
    /// Adds a new record to the PartnerUser table
    /// </summary>
    /// <param name="conn">The db connection to use</param>
    public void Add(Connection conn)
    {
      const string sql = @"INSERT INTO [PartnerUser] ([Partner Id],
                                                   [Login Name],
                                                   [Login Password],
                                                   [Disabled Date],
                                                   [First Name],
                                                   [Last Name],
                                                   [Email],
                                                   [Cell Phone],
                                                   [Admin Privilege],
                                                   [Super Admin Privilege],
                                                   [Last Login Date],
                                                   [Created Date],
                                                   [Group Id],
                                                   [TimeZone],
                                                   [TimeZoneOffset],
                                                   [SMSEmail],
                                                   [Use SMS Email],
                                                   [IV],
                                                   [Salt],
                                                   [Password Expiration Date],
                                                   [Password Recovery Token],
                                                   [Password Recovery Token Expiration Date],
                                                   [Push Token],
                                                   [Push Token Type],
                                                   [Push Challenge],
                                                   [Bypass MFA],
                                                   [VIP],
                                                   [FailedUsernamePasswordLoginAttempts])
                        VALUES (@PartnerId,
                                @LoginName,
                                @LoginPassword,
                                @DisabledDate,
                                @FirstName,
                                @LastName,
                                @Email,
                                @CellPhone,
                                @AdminPrivilege,
                                @SuperAdminPrivilege,
                                @LastLoginDate,
                                @CreatedDate,
                                @GroupId,
                                @TimeZone,
                                @TimeZoneOffset,
                                @SMSEmail,
                                @UseSMSEmail,
                                @IV,
                                @Salt,
                                @PasswordExpirationDate,
                                @PasswordRecoveryToken,
                                @PasswordRecoveryTokenExpirationDate,
                                @PushToken,
                                @PushTokenType,
                                @PushChallenge,
                                @BypassMFA,
                                @VIP,
                                @FailedUsernamePasswordLoginAttempts)
                                SET @Id = SCOPE_IDENTITY();";
      // attempt counts duplicate-key failures. The insert is tried again until it succeeds or more
      // than 10 such failures have occurred.
      int attempt = 0;
      var repeatAdd = false;
      while (!repeatAdd)
      {
        // The loop ends after this pass unless the catch below clears the flag again.
        repeatAdd = true;
        if (conn.SqlConn == null)
        {
          throw new Exception("TablePartnerUser:Add()-> Connection is null");
        }

        SqlCommand command = new SqlCommand(sql, conn.SqlConn);

        // SCOPE_IDENTITY() in the batch writes the new identity into this output parameter, and Id
        // is read from it after execution.
        var idParameter = new SqlParameter("@Id", SqlDbType.Int)
                          {
                            Direction = ParameterDirection.Output,
                          };
        command.Parameters.Add(idParameter);


        // Id is not bound for an insert. The row's Id comes from the identity column through @Id.
        SetParameters(command, true);

        try
        {
          var trans = conn.GetSqlTransaction();
          if (trans != null)
          {
            command.Transaction = trans;
          }

          command.ExecuteScalar();
          // A null SCOPE_IDENTITY() would make this cast throw, and the general error is not
          // caught here, so it escapes unwrapped.
          Id = (int)idParameter.Value;
        }
        catch (SqlException se)
        {
          // Clearing the flag lets the while loop run another pass, which builds a fresh command.
          repeatAdd = false;
          var errorMessage = "Error in TablePartnerUser:Add()-> " + se.Message;
          // SQL Server error 2601 is a duplicate key row in a unique index. Only this error is
          // retried, and every other SqlException is rethrown at once with its message.
          if (se.Number == 2601)
          {
            // attempt adding a new record since a primary key duplicate error occurred.
            attempt++;
            // The eleventh duplicate-key failure gives up and throws.
            if (attempt > 10)
            {
              throw new Exception(errorMessage);
            }
          }
          else
          {
            throw new Exception(errorMessage);
          }
        }
        finally
        {
          command.Dispose();
        }
      }
    }


    /// <summary>
    /// Selects records from the PartnerUser table into a dataset
    /// </summary>
    /// <param name="conn">The db connection to use</param>
    /// <param name="sql">The sql select statement to execute. See GetDataSet only usages for any other valid options.</param>
    /// <returns>The filled dataset.</returns>
    public DataSet GetDataSet(Connection conn, string sql)
    {
      DataSet dataSet = null;

      // A null or empty sql selects the whole table. Any other text runs exactly as given on this
      // connection.
      if (sql.IsNullOrEmpty())
      {
        sql = "SELECT * FROM PartnerUser";
      }

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:GetDataSet()-> Connection is null");
      }

      SqlDataAdapter dataAdapter = new SqlDataAdapter(sql, conn.SqlConn);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          dataAdapter.SelectCommand.Transaction = trans;
        }

        dataSet = new DataSet();
        dataAdapter.Fill(dataSet, "Table0");
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:GetDataSet()-> " + ex.Message);
      }
      finally
      {
        dataAdapter.Dispose();
      }

      // Fill either succeeds with a non-null DataSet or throws into the catch above, so this
      // branch is reached only if the DataSet was never created.
      if (dataSet == null)
      {
        throw new Exception("Error in TablePartnerUser:GetDataSet()-> Invalid Connection type.");
      }
      else
      {
        return dataSet;
      }
    }

    /// <summary>
    /// Selects the users of a partner created before the partner's expiration date
    /// </summary>
    /// <param name="partnerId">The ID of the partner object</param>
    /// <returns>The filled dataset, or null if no connection could be made.</returns>
    public DataSet GetDataSet(int partnerId)
    {
      DataSet dataSet = null;
                
      // This overload opens and closes its own connection, so it does not join any transaction
      // held by a caller.
      Connection conn = new Connection();

      try
     {
          // When Connect() returns false, no query runs and the method returns null rather than
          // throwing.
          if (conn.Connect())
          {
            conn.OpenConnection();
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerUser:GetDataSet()-> Connection is null");
            }
            using (SqlCommand command = new SqlCommand(@"SELECT partnerUser.[Admin Privilege]
                                      , partnerUser.[Created Date]
                                      , partnerUser.[Disabled Date]
                                      , partnerUser.[First Name]
                                      , partnerUser.[Last Login Date]
                                      , partnerUser.[Last Name]
                                      , partnerUser.[Login Name]
                                FROM [PartnerUser] partnerUser
                                JOIN [PartnerSettings] partnerSettings ON partnerSettings.[Partner Id] = partnerUser.[Partner Id]
                                WHERE partnerUser.[Partner Id] = @PartnerId
                                  AND partnerUser.[Created Date] < partnerSettings.[Expiration Date]
                                ORDER BY partnerUser.[Created Date]", conn.SqlConn))
            {
              command.Parameters.Add(new SqlParameter("@PartnerId", partnerId));

              using (SqlDataAdapter dataAdapter = new SqlDataAdapter(command))
              {
                dataSet = new DataSet();
                dataAdapter.Fill(dataSet, "Table0");

                if (dataSet == null)
                {
                  throw new Exception("Error in TablePartnerUser:GetDataSet()-> Invalid Connection type.");
                }
              }
            }
          }

          

      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:GetDataSet()-> " + ex.Message);
      }
      finally
      {
            // The connection is closed and disposed on every path, including after an exception.
            conn.CloseConnection();
            conn.Dispose();
      }

      return dataSet;
    }

    /// <summary>
    /// Selects records from the PartnerUser table into a dataset using a read only connection
    /// </summary>
    /// <param name="sql">The sql select statement to execute. See the GetDataSet only usages for any other valid options</param>
    /// <param name="dataSetName">The name of the dataset.</param>
    /// <returns>The filled dataset.</returns>
    public DataSet GetDataSet(string sql, string dataSetName)
    {
      // The read-only connection is disposed when the using block ends, so the returned DataSet
      // must not depend on it staying open.
      using (Connection conn = PelreZaReadOnlyRepository.GetConnection())
      {
        using (SqlCommand cmd = new SqlCommand(sql, conn.SqlConn))
        {
          DataSet dataSet = null;
          using (SqlDataAdapter da = new SqlDataAdapter(cmd))
          {
            try
            {
              var trans = conn.GetSqlTransaction();
              if (trans != null)
              {
                da.SelectCommand.Transaction = trans;
              }

              dataSet = new DataSet();
              // The table inside the DataSet is named from dataSetName, while the other overloads
              // always use "Table0".
              da.Fill(dataSet, dataSetName);
            }
            catch (Exception ex)
            {
              throw new Exception("Error in TablePartnerUser:GetDataSet()-> " + ex.Message);
            }
          }

          if (dataSet == null)
          {
            throw new Exception("Error in TablePartnerUser:GetDataSet()-> Invalid Connection type.");
          }
          else
          {
            return dataSet;
          }
        }
      }
    }


    /// <summary>
    /// [IV] nvarchar(20)
    /// </summary>
    public string IV { get; set; }

    /// <summary>
    /// [Last Login Date] datetime
    /// </summary>
    public DateTime? LastLoginDate { get; set; }

    /// <summary>
    /// [Last Name] nvarchar(50)
    /// </summary>
    public string LastName { get; set; }

    /// <summary>
    /// [Login Name] nvarchar(50)
    /// </summary>
    public string LoginName { get; set; }

    /// <summary>
    /// [Login Password] nvarchar(175)
    /// </summary>
    public string LoginPassword { get; set; }

    /// <summary>
    /// Returns the number of records in the query
    /// </summary>
    public int RecordCount(Connection conn, string sql)
    {
      int count = 0;
      var sqlString = sql;
      // A null or empty sql counts every row of PartnerUser across all partners.
      if (sql.IsNullOrEmpty())
      {
        sqlString = "SELECT Count(*) As Total FROM PartnerUser";
      }

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:RecordCount()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sqlString, conn.SqlConn);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        // The cast requires the first column of the first row to be an int. A null result or a
        // bigint count throws, and the error is rewrapped below.
        count = (int)command.ExecuteScalar();
      }
      catch (Exception ex)
      {
        throw new Exception("TablePartnerUser:RecordCount()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }

      return count;
    }

    /// <summary>
    /// Selects one record from the PartnerUser table based on its primary key
    /// </summary>
    /// <param name="conn">The db connection to use</param>
    /// <param name="sql">The sql select statement to execute. See Select only usages for any other valid options.</param>
    /// <returns>True if the select succeeded otherwise false.</returns>
    public bool Select(Connection conn, string sql)
    {
      bool recordPresent = false;

      string sqlStr = @"SELECT *
                                     FROM PartnerUser
                                     WHERE [Id] = @Id";
      // A caller's own sql replaces the default query but still receives the @Id parameter bound
      // from the current Id.
      if (sql.IsNullOrEmpty())
      {
        sql = sqlStr;
      }

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:Select()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);
      // Id must already be set on this instance, because it is the key the default query looks up.
      command.AddAndSetParameterInt("Id", Id);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        using var dataReader = command.ExecuteReader();
        if (dataReader.Read())
        {
          recordPresent = true;
          // ReadDataReader overwrites every mapped property, including Id, with the row's values.
          ReadDataReader(dataReader);
        }

        dataReader.Close();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:Select()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }

      return recordPresent;
    }



    /// <summary>
    /// Selects one record from the PartnerUser table based on its indexed key
    /// </summary>
    /// <param name="conn">The db connector to use</param>
    /// <param name="iv">The indexed IV field</param>
    /// <returns>True if the select succeeded otherwise false.</returns>
    public bool SelectByIV(Connection conn, string iv)
    {
      // An empty or null IV returns false before the connection is checked.
      if (iv.IsNullOrEmpty())
      {
        return false;
      }
      bool recordPresent = false;

      string sql = @"SELECT *
                        FROM PartnerUser
                        WHERE [IV] = @IV";

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:SelectByIV()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);
      // The IV is sent as varchar(20), while SetParameters writes the same column as nvarchar(20).
      command.AddAndSetParameterVarchar("IV", iv, 20, true);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        using var dataReader = command.ExecuteReader();
        if (dataReader.Read())
        {
          recordPresent = true;
          ReadDataReader(dataReader);
        }

        dataReader.Close();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:SelectByIV()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }

      return recordPresent;
    }

    /// <summary>
    /// Selects one record from the PartnerUser table based on its indexed key
    /// </summary>
    /// <param name="conn">The db connector to use</param>
    /// <param name="partnerId">The id of the partner. If -1 is passed as a partner id then a search is made on all partners for the recover id.</param>
    /// <param name="recoveryId">The indexed recovery id</param>
    /// <returns>True if the select succeeded otherwise false.</returns>
    public bool SelectByRecoveryId(Connection conn, int partnerId, string recoveryId)
    {
      if (recoveryId.IsNullOrEmpty())
      {
        return false;
      }

      bool recordPresent = false;

      // The token's expiration date is loaded but not checked here, so callers must compare
      // PasswordRecoveryTokenExpirationDate themselves.
      string sql = @"SELECT *
                        FROM PartnerUser
                        WHERE [Password Recovery Token] = @PasswordRecoveryToken";

      // A partnerId of -1 searches all partners for the recovery token.
      if (partnerId != -1)
      {
        sql += " AND [Partner Id] = @PartnerId";
      }

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:SelectByRecoveryId()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      if (partnerId != -1)
      {
        command.AddAndSetParameterInt("PartnerId", partnerId);
      }

      command.AddAndSetParameterVarchar("PasswordRecoveryToken", recoveryId, 50, true);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        using var dataReader = command.ExecuteReader();
        if (dataReader.Read())
        {
          recordPresent = true;
          ReadDataReader(dataReader);
        }

        dataReader.Close();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:SelectByRecoveryId()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }

      return recordPresent;
    }

    /// <summary>
    /// Selects one record from the PartnerUser table based on its indexed key
    /// </summary>
    /// <param name="conn">The db connector to use</param>
    /// <param name="partnerId">The id of the partner</param>
    /// <param name="mobile">The indexed mobile field</param>
    /// <returns>True if the select succeeded otherwise false.</returns>
    public bool SelectBySmsMobileNumberInternalIdNotNull(Connection conn, int partnerId, string mobile)
    {
      if (mobile.IsNullOrEmpty())
      {
        return false;
      }

      bool recordPresent = false;

      // Only users whose SMSEmail is set are matched, meaning users that currently hold a pending
      // code or expiry value.
      string sql = @"SELECT *
                        FROM PartnerUser
                        WHERE [SMSEmail] IS NOT NULL
                        AND [Cell Phone] = @CellPhone";
      if (partnerId != -1)
      {
        sql += " AND [Partner Id] = @PartnerId";
      }

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:SelectBySmsMobileNumberInternalIdNotNull()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      if (partnerId != -1)
      {
        command.AddAndSetParameterInt("PartnerId", partnerId);
      }

      command.AddAndSetParameterNVarchar("CellPhone", mobile, 20, true);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        using var dataReader = command.ExecuteReader();
        if (dataReader.Read())
        {
          recordPresent = true;
          ReadDataReader(dataReader);
        }

        dataReader.Close();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:SelectBySmsMobileNumberInternalIdNotNull()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }

      return recordPresent;
    }


    /// <summary>
    /// Selects one record from the PartnerUser table based on the login name and partner id
    /// </summary>
    public bool SelectCheckUniqueLogonUser(Connection conn, int partnerId, string loginName)
    {
      if (loginName.IsNullOrEmpty())
      {
        return false;
      }

      bool recordPresent = false;

      string sql = @"SELECT *
                        FROM PartnerUser
                        WHERE [Login Name] = @LoginName";

      // With a specific partner, the login name is matched only inside that partner. With -1, the
      // query covers every partner.
      if (partnerId != -1)
      {
        sql = @"SELECT *
                        FROM PartnerUser
                        WHERE [Login Name] = @LoginName
                          AND [Partner Id] = @PartnerId";
      }


      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:SelectCheckUniqueLogonUser()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      if (partnerId != -1)
      {
        command.AddAndSetParameterInt("PartnerId", partnerId);
      }

      // The login name is bound without the trailing flag that the other lookups pass.
      command.AddAndSetParameterNVarchar("LoginName", loginName, 50);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        using var dataReader = command.ExecuteReader();
        if (dataReader.Read())
        {
          recordPresent = true;
          ReadDataReader(dataReader);
        }

        dataReader.Close();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:SelectCheckUniqueLogonUser()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }

      return recordPresent;
    }

    /// <summary>
    /// Selects one record from the PartnerUser table based on the login name and partner id. Usually the Login Name here is the User's Email address
    /// </summary>
    public bool SelectCheckUniqueLogonUserOrEmail(Connection conn, int partnerId, string loginName)
    {
      if (loginName.IsNullOrEmpty())
      {
        return false;
      }

      bool recordPresent = false;

      string sql = @"SELECT *
                        FROM PartnerUser
                        WHERE [Login Name] = @Name";

      // Email is matched only when a partner is given. With -1, only Login Name is compared.
      if (partnerId != -1)
      {
        sql = @"SELECT *
                        FROM PartnerUser
                        WHERE ([Login Name] = @Name OR [Email] = @Name)
                          AND [Partner Id] = @PartnerId";
      }


      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:SelectCheckUniqueLogonUserOrEmail()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      if (partnerId != -1)
      {
        command.AddAndSetParameterInt("PartnerId", partnerId);
      }

      command.AddAndSetParameterNVarchar("Name", loginName, 100, true);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        using var dataReader = command.ExecuteReader();
        if (dataReader.Read())
        {
          recordPresent = true;
          ReadDataReader(dataReader);
        }

        dataReader.Close();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:SelectCheckUniqueLogonUserOrEmail()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }

      return recordPresent;
    }

    /// <summary>
    /// Selects one record from the PartnerUser table based on the login name and partner id
    /// </summary>
    /// <param name="conn">The db connector to use</param>
    /// <param name="partnerId">The id of the partner</param>
    /// <param name="loginName">The indexed login name field</param>
    /// <param name="loginType">Whether the login name is matched against the login name or the email addresses</param>
    /// <returns>True if the select succeeded otherwise false.</returns>
    public bool SelectLogonUser(Connection conn, int partnerId, string loginName, LoginUserTypeEnum loginType)
    {
      if (loginName.IsNullOrEmpty())
      {
        return false;
      }

      bool recordPresent = false;

      // No -1 shortcut applies here, so partnerId is always part of the filter.
      string sql = @"SELECT [partnerUser].*
                        FROM [PartnerUser] [partnerUser]
                        WHERE [partnerUser].[Login Name] = @Name
                          AND [partnerUser].[Partner Id] = @PartnerId";

      if (loginType == LoginUserTypeEnum.LoginByEmail)
      {
        // The LEFT JOIN can return one row per secondary address, and only the first row read is
        // loaded. A user matched through either the primary or a secondary address is found.
        sql = @"SELECT [partnerUser].*
                        FROM [PartnerUser] [partnerUser]
                        LEFT JOIN [PartnerUserEmail] [partnerUserEmail] ON [partnerUserEmail].[PartnerUserId] = [partnerUser].[Id]
                        WHERE [partnerUser].[Partner Id] = @PartnerId
                          AND ([partnerUser].[Email] = @Name OR [partnerUserEmail].[EmailAddress] = @Name)";


      }

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:SelectLogonUser()-> Connection is null");
      }

      // This method has no catch, so database errors reach the caller with their original type
      // rather than as a wrapped Exception.
      using (SqlCommand command = new SqlCommand(sql, conn.SqlConn))
      {
        command.AddAndSetParameterInt("PartnerId", partnerId);

        command.AddAndSetParameterNVarchar("Name", loginName, 100, true);

        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        using (SqlDataReader dataReader = command.ExecuteReader())
        {
          if (dataReader.Read())
          {
            recordPresent = true;
            ReadDataReader(dataReader);
          }
        }
      }


      return recordPresent;
    }

    /// <summary>
    /// Selects one record from the PartnerUser table based on the login name and partner id and also checks the primary email address.  The login name may also be an email.
    /// </summary>
    /// <param name="conn">The db connector to use</param>
    /// <param name="partnerId">The id of the partner</param>
    /// <param name="loginName">The indexed login name field</param>
    /// <returns>True if the select succeeded otherwise false.</returns>
    public bool SelectLogonUserEx(Connection conn, int partnerId, string loginName)
    {
      if (loginName.IsNullOrEmpty())
      {
        return false;
      }

      bool recordPresent = false;

      // One parameter is compared with both Login Name and the primary Email, so either value
      // signs in the same user.
      string sql = @"SELECT *
                        FROM PartnerUser
                        WHERE ([Login Name] = @Name OR [Email] = @Name)
                          AND [Partner Id] = @PartnerId";


      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:SelectLogonUserEx()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      command.AddAndSetParameterInt("PartnerId", partnerId);

      command.AddAndSetParameterNVarchar("Name", loginName, 100, true);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        using var dataReader = command.ExecuteReader();
        if (dataReader.Read())
        {
          recordPresent = true;
          ReadDataReader(dataReader);
        }

        dataReader.Close();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:SelectLogonUserEx()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }

      return recordPresent;
    }

    /// <summary>
    /// Updates a record to the PartnerUser table
    /// </summary>
    /// <param name="conn">The db connection to use</param>
    public void Update(Connection conn)
    {
      // Every column is written from the current properties, so a stale instance overwrites values
      // other code changed since it was loaded.
      const string sql = @"UPDATE [PartnerUser]
                        SET [Partner Id] = @PartnerId,
                            [Login Name] = @LoginName,
                            [Login Password] = @LoginPassword,
                            [Disabled Date] = @DisabledDate,
                            [First Name] = @FirstName,
                            [Last Name] = @LastName,
                            [Email] = @Email,
                            [Cell Phone] = @CellPhone,
                            [Admin Privilege] = @AdminPrivilege,
                            [Super Admin Privilege] = @SuperAdminPrivilege,
                            [Last Login Date] = @LastLoginDate,
                            [Created Date] = @CreatedDate,
                            [Group Id] = @GroupId,
                            [TimeZone] = @TimeZone,
                            [TimeZoneOffset] = @TimeZoneOffset,
                            [SMSEmail] = @SMSEmail,
                            [Use SMS Email] = @UseSMSEmail,
                            [IV] = @IV,
                            [Salt] = @Salt,
                            [Password Expiration Date] = @PasswordExpirationDate,
                            [Password Recovery Token] = @PasswordRecoveryToken,
                            [Password Recovery Token Expiration Date] = @PasswordRecoveryTokenExpirationDate,
                            [Push Token] = @PushToken,
                            [Push Token Type] = @PushTokenType,
                            [Push Challenge] = @PushChallenge,
                            [Bypass MFA] = @BypassMFA,
                            [VIP] = @VIP,
                            [FailedUsernamePasswordLoginAttempts] = @FailedUsernamePasswordLoginAttempts
                        WHERE Id = @Id";

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:Update()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      // Unlike the insert, the update binds Id, which the WHERE clause requires.
      SetParameters(command, false);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        command.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:Update()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }
    }

    /// <summary>
    /// Updates the IV of the record in the PartnerUser table
    /// </summary>
    /// <param name="conn">The db connection to use</param>
    public void UpdateIV(Connection conn)
    {
      string sql = @"UPDATE PartnerUser
                        SET [IV] = @IV
                        WHERE Id = @Id";

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:UpdateIV()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      command.AddAndSetParameterInt("Id", Id);
      command.AddAndSetParameterVarchar("IV", IV, 20, true);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        command.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:UpdateIV()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }
    }

    /// <summary>
    /// Updates the Last Login Date. This is a quick update method so that a full update method can be called later
    /// </summary>
    /// <param name="conn">The db connection to use</param>
    public void UpdateLastLoginDate(Connection conn)
    {
      string sql = @"UPDATE PartnerUser
                        SET [Last Login Date] = @LastLoginDate
                        WHERE Id = @Id";

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:UpdateLastLoginDate()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      command.AddAndSetParameterInt("Id", Id);
      // Only Last Login Date is written, so the other in-memory changes stay unsaved until a later
      // Update.
      command.AddAndSetParameterDateTime("LastLoginDate", LastLoginDate, true);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        command.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:UpdateLastLoginDate()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }
    }

    /// <summary>
    /// Updates the password of the user
    /// </summary>
    /// <param name="conn">The db connection to use</param>
    public void UpdatePassword(Connection conn)
    {
      // Setting a password also clears the recovery token and its expiry, so a token issued before
      // the change no longer matches SelectByRecoveryId.
      string sql = @"UPDATE PartnerUser
                        SET [Password Expiration Date] = @PasswordExpirationDate,
                            [Password Recovery Token] = NULL,
                            [Password Recovery Token Expiration Date] = NULL,
                            [Login Password] = @LoginPassword
                        WHERE Id= @Id";

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:UpdatePassword()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      command.AddAndSetParameterInt("Id", Id);
      // The password is bound as not nullable, matching the non-nullable column.
      command.AddAndSetParameterNVarchar("LoginPassword", LoginPassword, 175);
      command.AddAndSetParameterDateTime("PasswordExpirationDate", PasswordExpirationDate, true);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        command.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:UpdatePassword()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }
    }

    /// <summary>
    /// Updates the Partner User's recovery token.
    /// </summary> 
    /// <param name="conn">The db connection to use</param>
    public void UpdateRecoveryToken(Connection conn)
    {
      string sql = @"UPDATE PartnerUser
                        SET [Password Recovery Token] = @PasswordRecoveryToken,
                            [Password Recovery Token Expiration Date] = @PasswordRecoveryTokenExpirationDate
                        WHERE Id = @Id";

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:UpdateRecoveryToken()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      command.AddAndSetParameterInt("Id", Id);
      command.AddAndSetParameterVarchar("PasswordRecoveryToken", PasswordRecoveryToken, 50, true);
      command.AddAndSetParameterDateTime("PasswordRecoveryTokenExpirationDate", PasswordRecoveryTokenExpirationDate, true);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        command.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:UpdateRecoveryToken()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }
    }

    /// <summary>
    /// Updates the SMS code for the partner user
    /// </summary>
    public void UpdateSmsInternalId(Connection conn)
    {
      // Only SMSEmail is written. Because the same column holds the push expiry, this value also
      // changes what IsPushRequestExpired reports.
      string sql = @"UPDATE PartnerUser
                        SET [SMSEmail] = @SMSEmail
                        WHERE Id = @Id";

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:UpdateSmsInternalId()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      command.AddAndSetParameterInt("Id", Id);
      command.AddAndSetParameterNVarchar("SMSEmail", SMSEmail, 100, true);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        command.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:UpdateSmsInternalId()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }
    }

    /// <summary>
    /// Reads the data reader properties
    /// </summary>
    /// <param name="dataReader">The reader positioned on a PartnerUser row</param>
    protected override void ReadDataReader(SqlDataReader dataReader)
    {
      // Columns are read by name, so the query must return every column listed here. The narrower
      // GetDataSet queries cannot be used with this method.
      Id = dataReader["Id"].ToInt32();
      PartnerId = dataReader["Partner Id"].ToInt32();
      // ToString on a DBNull value gives an empty string, so these non-nullable strings are never
      // null after a read.
      LoginName = dataReader["Login Name"].ToString();
      LoginPassword = dataReader["Login Password"].ToString();
      DisabledDate = dataReader["Disabled Date"].ToNullableDateTime();
      FirstName = dataReader["First Name"].ToNullableString();
      LastName = dataReader["Last Name"].ToNullableString();
      Email = dataReader["Email"].ToNullableString();
      CellPhone = dataReader["Cell Phone"].ToNullableString();
      AdminPrivilege = dataReader["Admin Privilege"].ToString();
      SuperAdminPrivilege = dataReader["Super Admin Privilege"].ToString();
      LastLoginDate = dataReader["Last Login Date"].ToNullableDateTime();
      CreatedDate = dataReader["Created Date"].ToNullableDateTime();
      GroupId = dataReader["Group Id"].ToNullableInt();
      TimeZone = dataReader["TimeZone"].ToNullableString();
      TimeZoneOffset = dataReader["TimeZoneOffset"].ToNullableInt();
      SMSEmail = dataReader["SMSEmail"].ToNullableString();
      UseSMSEmail = dataReader["Use SMS Email"].ToNullableInt16();
      IV = dataReader["IV"].ToNullableString();
      Salt = dataReader["Salt"].ToNullableString();
      PasswordExpirationDate = dataReader["Password Expiration Date"].ToNullableDateTime();
      PasswordRecoveryToken = dataReader["Password Recovery Token"].ToNullableString();
      PasswordRecoveryTokenExpirationDate = dataReader["Password Recovery Token Expiration Date"].ToNullableDateTime();
      PushToken = dataReader["Push Token"].ToNullableString();
      PushTokenType = dataReader["Push Token Type"].ToNullableString();
      // A stored challenge that Base64UrlData rejects is loaded as null rather than failing the
      // whole read.
      try
      {
        PushChallenge = new Base64UrlData(dataReader["Push Challenge"].ToNullableString());
      }
      catch (Exception)
      {
        PushChallenge = null;
      }
      BypassMFA = dataReader["Bypass MFA"].ToInt16();
      VIP = dataReader["VIP"].ToInt16();
      FailedUsernamePasswordLoginAttempts = dataReader["FailedUsernamePasswordLoginAttempts"].ToInt16();
    }

    /// <summary>
    /// Sets the parameters to be inserted or updated into the database from the properties
    /// </summary>
    /// <param name="command">The SQLCommand object</param>
    /// <param name="isAdd">Is this being added are updated</param>
    private void SetParameters(SqlCommand command, bool isAdd)
    {
      // The insert must not bind Id because its @Id is the output parameter added by Add, while
      // the update needs Id for its WHERE clause.
      if (!isAdd)
      {
        command.AddAndSetParameterInt("Id", Id);
      }
      command.AddAndSetParameterInt("PartnerId", PartnerId);
      command.AddAndSetParameterNVarchar("LoginName", LoginName, 50);
      command.AddAndSetParameterNVarchar("LoginPassword", LoginPassword, 175);
      command.AddAndSetParameterDateTime("DisabledDate", DisabledDate, true);
      command.AddAndSetParameterNVarchar("FirstName", FirstName, 50, true);
      command.AddAndSetParameterNVarchar("LastName", LastName, 50, true);
      command.AddAndSetParameterNVarchar("Email", Email, 100, true);
      command.AddAndSetParameterNVarchar("CellPhone", CellPhone, 20, true);
      // The privilege flags are bound as not nullable, so a null AdminPrivilege or
      // SuperAdminPrivilege has to be handled by the parameter helper or the database.
      command.AddAndSetParameterNChar("AdminPrivilege", AdminPrivilege, 1);
      command.AddAndSetParameterNChar("SuperAdminPrivilege", SuperAdminPrivilege, 1);
      command.AddAndSetParameterDateTime("LastLoginDate", LastLoginDate, true);
      command.AddAndSetParameterDateTime("CreatedDate", CreatedDate, true);
      command.AddAndSetParameterInt("GroupId", GroupId, true);
      command.AddAndSetParameterNVarchar("TimeZone", TimeZone, 50, true);
      command.AddAndSetParameterInt("TimeZoneOffset", TimeZoneOffset, true);
      command.AddAndSetParameterNVarchar("SMSEmail", SMSEmail, 100, true);
      command.AddAndSetParameterSmallInt("UseSMSEmail", UseSMSEmail, true);
      command.AddAndSetParameterNVarchar("IV", IV, 20, true);
      command.AddAndSetParameterNVarchar("Salt", Salt, 20, true);
      command.AddAndSetParameterDateTime("PasswordExpirationDate", PasswordExpirationDate, true);
      command.AddAndSetParameterVarchar("PasswordRecoveryToken", PasswordRecoveryToken, 50, true);
      command.AddAndSetParameterDateTime("PasswordRecoveryTokenExpirationDate", PasswordRecoveryTokenExpirationDate, true);
      command.AddAndSetParameterVarchar("PushToken", PushToken, 50, true);
      command.AddAndSetParameterNChar("PushTokenType", PushTokenType, 1, true);
      command.AddAndSetParameterVarchar("PushChallenge", PushChallenge?.Base64UrlEncoded, 80, true);
      command.AddAndSetParameterSmallInt("BypassMFA", BypassMFA);
      command.AddAndSetParameterSmallInt("VIP", VIP);
      command.AddAndSetParameterSmallInt("FailedUsernamePasswordLoginAttempts", FailedUsernamePasswordLoginAttempts);
    }

    /// <summary>
    /// [Partner Id] int
    /// </summary>
    public int PartnerId { get; set; }

    /// <summary>
    /// [Password Expiration Date] datetime
    /// </summary>
    public DateTime? PasswordExpirationDate { get; set; }

    /// <summary>
    /// [Password Recovery Token] varchar(50)
    /// </summary>
    public string PasswordRecoveryToken { get; set; }

    /// <summary>
    /// [Password Recovery Token Expiration Date] datetime
    /// </summary>
    public DateTime? PasswordRecoveryTokenExpirationDate { get; set; }

    /// <summary>
    /// [Push Token] varchar(50)
    /// </summary>
    public string PushToken { get; set; }

    /// <summary>
    /// [Push Token Type] char(1)
    /// </summary>
    public string PushTokenType { get; set; }

    /// <summary>
    /// [Push Challenge] varchar(80)
    /// </summary>
    public ElsaRix.JSON.Type.Base64UrlData PushChallenge { get; set; }

    /// <summary>
    /// [Salt] nvarchar(20)
    /// </summary>
    public string Salt { get; set; }

    /// <summary>
    /// [SMSEmail] nvarchar(100)
    /// </summary>
    public string SMSEmail { get; set; }

    /// <summary>
    /// [Super Admin Privilege] char(1)
    /// </summary>
    public string SuperAdminPrivilege { get; set; }

    /// <summary>
    /// [TimeZone] nvarchar(50)
    /// </summary>
    public string TimeZone { get; set; }

    /// <summary>
    /// [TimeZoneOffset] int
    /// </summary>
    public int? TimeZoneOffset { get; set; }

    /// <summary>
    /// [Use SMS Email] smallint
    /// </summary>
    public short? UseSMSEmail { get; set; }

    /// <summary>
    /// [VIP] smallint
    /// </summary>
    public short VIP { get; set; }

    /// <summary>
    /// [FailedUsernamePasswordLoginAttempts] smallint
    /// </summary>
    public short FailedUsernamePasswordLoginAttempts { get; set; }

    /// <summary>
    /// Updates the FailedUsernamePasswordLoginAttempts field for an existing PartnerUser record.
    /// </summary>
    public void UpdateFailedUsernamePasswordLoginAttempts(Connection conn)
    {
      string sql = @"UPDATE PartnerUser
                        SET [FailedUsernamePasswordLoginAttempts] = @FailedUsernamePasswordLoginAttempts
                        WHERE Id = @Id";

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:UpdateFailedUsernamePasswordLoginAttempts()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      command.AddAndSetParameterInt("Id", Id);
      // The current in-memory count is written as it stands, so the caller must increment it
      // first.
      command.AddAndSetParameterSmallInt("FailedUsernamePasswordLoginAttempts", FailedUsernamePasswordLoginAttempts);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        command.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:UpdateFailedUsernamePasswordLoginAttempts()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }
    }

    /// <summary>
    /// Resets the FailedUsernamePasswordLoginAttempts field to 0 for an existing PartnerUser record.
    /// </summary>
    public void ResetFailedUsernamePasswordLoginAttempts(Connection conn)
    {
      // The property is zeroed before the write, so it stays 0 in memory even if the update below
      // throws.
      FailedUsernamePasswordLoginAttempts = 0;

      // The zero is written as a literal rather than a parameter, so only Id is bound.
      string sql = @"UPDATE PartnerUser
                        SET [FailedUsernamePasswordLoginAttempts] = 0
                        WHERE Id = @Id";

      if (conn.SqlConn == null)
      {
        throw new Exception("TablePartnerUser:ResetFailedUsernamePasswordLoginAttempts()-> Connection is null");
      }

      SqlCommand command = new SqlCommand(sql, conn.SqlConn);

      command.AddAndSetParameterInt("Id", Id);

      try
      {
        var trans = conn.GetSqlTransaction();
        if (trans != null)
        {
          command.Transaction = trans;
        }

        command.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        throw new Exception("Error in TablePartnerUser:ResetFailedUsernamePasswordLoginAttempts()-> " + ex.Message);
      }
      finally
      {
        command.Dispose();
      }
    }
  }
}
