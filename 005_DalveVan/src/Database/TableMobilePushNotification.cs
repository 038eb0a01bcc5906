/*
 * Stores and looks up mobile push registrations in the MobilePushNotification table, each tying a
 * partner, a partner user and a device id to a push token and type. An instance holds one row: Add
 * writes its properties through SetParameters, and the Select methods overwrite them from the
 * first matching row through ReadDataReader. The delete and update methods act on every row
 * matching their arguments, without loading anything into the instance. Each command joins the
 * transaction from conn.GetSqlTransaction(1) when one exists, and database errors are rethrown as
 * a plain Exception prefixed with the class and method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database;

public class TableMobilePushNotification
{
    public string ApnsTopic { get; set; }
    /// <summary>
    /// CreateDate is a non-nullable DateTime, so an instance that was never loaded or set carries
    /// DateTime.MinValue, and Add writes whatever value it holds.
    /// </summary>
    public DateTime CreateDate { get; set; }
    public string Device { get; set; }
    public int DeviceId { get; set; }
    public int Id { get; set; }

    public DateTime? LastUsedDate { get; set; }
    public int PartnerId { get; set; }
    public string PartnerUser { get; set; }
    public int PartnerUserId { get; set; }
    public int PushType { get; set; }
    public string RelyingPartnerEndpoint { get; set; }
    public string Token { get; set; }

    /// <summary>
    /// Add stamps no dates itself: CreateDate and LastUsedDate are written as the caller set them,
    /// and on success Id is replaced by the identity value from SCOPE_IDENTITY().
    /// </summary>
    public void Add(Connection conn)
    {
        const string sql = @"INSERT INTO MobilePushNotification ([Partner Id],  
                                                            [Push Type],  
                                                            [Partner User],  
                                                            [Relying Partner Endpoint],  
                                                            [Device], 
                                                            [Token],  
                                                            [Last Used Date],  
                                                            [Create Date],  
                                                            [Device Id],  
                                                            [Partner User Id],  
                                                            [ApnsTopic]) 
                        VALUES (@PartnerId, 
                                @PushType, 
                                @PartnerUser, 
                                @RelyingPartnerEndpoint, 
                                @Device, 
                                @Token, 
                                @LastUsedDate, 
                                @CreateDate,
                                @DeviceId,
                                @PartnerUserId, 
                                @ApnsTopic)
                        SET @Id = SCOPE_IDENTITY();";

        var errorCount = 0;
        var insertSuccess = false;
        // The loop reruns the insert only after SQL error 2601; with the counter checked after
        // incrementing, the eleventh such error throws, so no more than eleven attempts are made.
        while (!insertSuccess)
        {
            insertSuccess = true;
            if (conn.SqlConn == null) throw new Exception("TableMobilePushNotification:Add()-> Connection is null");

            // A new command is built on each pass because the finally block disposes the previous
            // one.
            var command = new SqlCommand(sql, conn.SqlConn);

            var outputIdParam = new SqlParameter("@Id", SqlDbType.Int)
                { Direction = ParameterDirection.Output };
            command.Parameters.Add(outputIdParam);

            SetParameters(command, true);
            try
            {
                if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);

                command.ExecuteScalar();

                // This cast sits outside the SqlException filter below; if it fails, that
                // exception leaves Add as it is, without the class prefix.
                Id = (int)outputIdParam.Value;
            }
            catch (SqlException e)
            {
                insertSuccess = false;
                var errMsg = "Error in TableMobilePushNotification:Add()-> " + e.Message;
                if (e.Number == 2601) // PK Duplicate
                {
                    errorCount++;
                    if (errorCount > 10) throw new Exception(errMsg);
                }
                else
                {
                    throw new Exception(errMsg);
                }
            }
            finally
            {
                command.Dispose();
            }
        }
    }

    /// <summary>
    ///     Delete by paritionUserId and Deviceid
    /// </summary>
    /// <param name="conn"></param>
    /// <param name="partnerId"></param>
    /// <param name="partnerUserId"></param>
    /// <param name="deviceId"></param>
    public void DeleteByDeviceId(Connection conn, int partnerId, int? partnerUserId, int deviceId)
    {
        // Rows are matched on device id and partner user id, and also on partner id unless
        // partnerId is -1; e.g. (5, null, 9) deletes rows with no partner user, device 9 and
        // partner 5, while (-1, 12, 9) deletes user 12's rows for device 9 under any partner.
        if (conn.SqlConn == null)  throw new Exception("TableMobilePushNotification:DeleteByDeviceId()-> Connection is null");

        var sql = @"DELETE 
                        FROM MobilePushNotification 
                        WHERE [Partner User Id] = @PartnerUserId 
                          AND [Device Id] = @DeviceId";
        // A null user id needs IS NULL because comparing with = against a NULL value matches no
        // row in SQL.
        if (!partnerUserId.HasValue)
            sql = @"DELETE 
                        FROM MobilePushNotification
                        WHERE [Partner User Id] IS NULL 
                          AND [Device Id] = @DeviceId";

        // -1 is the value that drops the partner filter; the parameter is added below under the
        // same condition, so the text and the parameters stay in step.
        if (partnerId != -1) sql = sql + @" AND [Partner Id] = @PartnerId";

        var command = conn.SqlConn.CreateCommand();

        if (partnerId != -1) command.AddAndSetParameterInt("PartnerId", partnerId);

        // PartnerUserId is bound only when the text refers to it; the IS NULL form has no such
        // placeholder.
        if (partnerUserId != null) command.AddAndSetParameterInt("PartnerUserId", partnerUserId);

        command.AddAndSetParameterInt("DeviceId", deviceId);
        try
        {
            command.CommandText = sql;
            if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);
            command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableMobilePushNotification:DeleteByDeviceId()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }
    }

    /// <summary>
    /// This overload always filters on partner and device and removes the registrations of every
    /// user for that device, including rows with no partner user id.
    /// </summary>
    public void DeleteByDeviceId(Connection conn, int partnerId, int deviceId)
    {
        var sql = @"DELETE 
                        FROM MobilePushNotification 
                        WHERE [Partner Id]= @PartnerId 
                          AND [Device Id] = @DeviceId";

        if (conn.SqlConn == null)  throw new Exception("TableMobilePushNotification:DeleteByDeviceId()-> Connection is null");

        var command = conn.SqlConn.CreateCommand();

        command.AddAndSetParameterInt("PartnerId", partnerId);
        command.AddAndSetParameterInt("DeviceId", deviceId);
        try
        {
            command.CommandText = sql;
            if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);
            command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableMobilePushNotification:DeleteByDeviceId()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }
    }

    /// <summary>
    /// When sql is null or empty the whole table is loaded; otherwise the text is run exactly as
    /// given, and the result sits in the DataSet under the table name Table0.
    /// </summary>
    public DataSet GetDataSet(Connection conn, string sql)
    {
        DataSet dSet = null;
        if (sql.IsNullOrEmpty()) sql = "SELECT * FROM MobilePushNotification";

        if (conn.SqlConn == null) throw new Exception("TableMobilePushNotification:GetDataSet()-> Connection is null");

        var dataAdapter = new SqlDataAdapter(sql, conn.SqlConn);

        try
        {
            // The adapter's select command is the one enlisted, since Fill executes through it.
            if (conn.GetSqlTransaction(1) != null)
                dataAdapter.SelectCommand.Transaction = conn.GetSqlTransaction(1);

            dSet = new DataSet();
            dataAdapter.Fill(dSet, "Table0");
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableMobilePushNotification:GetDataSet()-> " + e.Message);
        }
        finally
        {
            dataAdapter.Dispose();
        }

        if (dSet == null)
            throw new Exception("Error in TableMobilePushNotification:GetDataSet()-> Invalid Connection type.");

        return dSet;
    }

    /// <summary>
    /// Only the first row matching partner, user and token is loaded into the instance; with no
    /// match found is false and the properties are left as they were.
    /// </summary>
    public bool Select(Connection conn, int partnerId, int partnerUserId, string mobileNotificationToken)
    {
        var found = false;
        var sql = @"SELECT * 
                        FROM MobilePushNotification
                        WHERE [Partner Id] = @PartnerId 
                          AND [Partner User Id] = @PartnerUserId
                          AND [Token] = @Token";
        if (conn.SqlConn == null)  throw new Exception("TableMobilePushNotification:Select()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);

        command.AddAndSetParameterInt("PartnerId", partnerId);
        command.AddAndSetParameterInt("PartnerUserId", partnerUserId);
        // Token is bound as varchar of size 255, the same way SetParameters binds it for Add.
        command.AddAndSetParameterVarchar("Token", mobileNotificationToken, 255);
        try
        {
            if (conn.GetSqlTransaction(1) != null)
                command.Transaction = conn.GetSqlTransaction(1);

            using var dataReader = command.ExecuteReader();
            if (dataReader.Read())
            {
                found = true;
                ReadDataReader(dataReader);
            }

            dataReader.Close();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableMobilePushNotification:Select()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }

        return found;
    }

    /// <summary>
    /// Looks up by device id rather than token; if several rows share partner, user and device,
    /// only the first one returned is loaded.
    /// </summary>
    public bool SelectByDeviceId(Connection conn, int partnerId, int partnerUserId, int deviceId)
    {
        var found = false;
        var sql = @"SELECT * 
                        FROM MobilePushNotification
                        WHERE [Partner Id] = @PartnerId 
                          AND [Partner User Id] = @PartnerUserId 
                         AND [Device Id] = @DeviceId";
        if (conn.SqlConn == null)  throw new Exception("TableMobilePushNotification:SelectByDeviceId()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);

        command.AddAndSetParameterInt("PartnerId", partnerId);
        command.AddAndSetParameterInt("PartnerUserId", partnerUserId);
        command.AddAndSetParameterInt("DeviceId", deviceId);
        try
        {
            if (conn.GetSqlTransaction(1) != null)
                command.Transaction = conn.GetSqlTransaction(1);

            using var dataReader = command.ExecuteReader();
            if (dataReader.Read())
            {
                found = true;
                ReadDataReader(dataReader);
            }

            dataReader.Close();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableMobilePushNotification:SelectByDeviceId()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }

        return found;
    }

    /// <summary>
    /// Runs the same query as Select, but a non-positive partner or user id, or a token for which
    /// IsNullOrEmpty is true, returns false without touching the database, e.g. partnerId 0 leaves
    /// the instance unchanged.
    /// </summary>
    public bool SelectByMobileDeviceToken(Connection conn, int partnerId, int partnerUserId, string mobileDeviceToken)
    {
        if (conn.SqlConn == null)  throw new Exception("TableMobilePushNotification:SelectByMobileDeviceToken()-> Connection is null");
        // The connection check comes first, so a null connection still throws even for arguments
        // that would otherwise return false.
        if (partnerId <= 0 || partnerUserId <= 0 || mobileDeviceToken.IsNullOrEmpty()) return false;

        var found = false;
        const string sql = @"SELECT * 
                        FROM MobilePushNotification 
                        WHERE [Partner Id] = @PartnerId 
                          AND [Partner User Id] = @PartnerUserId 
                          AND [Token] = @Token";
        var command = new SqlCommand(sql, conn.SqlConn);

        command.AddAndSetParameterInt("PartnerId", partnerId);
        command.AddAndSetParameterInt("PartnerUserId", partnerUserId);
        command.AddAndSetParameterVarchar("Token", mobileDeviceToken, 255);

        try
        {
            if (conn.GetSqlTransaction(1) != null)
                command.Transaction = conn.GetSqlTransaction(1);

            using var dataReader = command.ExecuteReader();
            if (dataReader.Read())
            {
                found = true;
                ReadDataReader(dataReader);
            }

            dataReader.Close();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableMobilePushNotification:SelectByMobileDeviceToken()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }

        return found;
    }

    /// <summary>
    /// The date written is DateTime.Now on this machine, not the LastUsedDate property, and the
    /// instance is not updated; every row with the same partner, user and token is stamped.
    /// </summary>
    public void UpdateMobilePushNotificationLastUsedDate(Connection conn, int partnerId, int partnerUserId,
        string token)
    {
        const string sql = @"UPDATE MobilePushNotification 
                        SET [Last Used Date] = @LastUsedDate
                        WHERE [Partner Id]= @PartnerId
                          AND [Partner User Id] = @PartnerUserId
                          AND [Token]= @Token";
        if (conn.SqlConn == null)  throw new Exception("TableMobilePushNotification:UpdateMobilePushNotificationLastUsedDate()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);
        command.AddAndSetParameterInt("PartnerId", partnerId);
        command.AddAndSetParameterDateTime("LastUsedDate", DateTime.Now, false);
        command.AddAndSetParameterInt("PartnerUserId", partnerUserId);
        command.AddAndSetParameterVarchar("Token", token, 255);
        try
        {
            if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);
            command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableMobilePushNotification:UpdateMobilePushNotificationLastUsedDate()-> " +
                                e.Message);
        }
        finally
        {
            command.Dispose();
        }
    }

    /// <summary>
    /// Renames the stored user on every registration of that partner user, across all devices and
    /// tokens.
    /// </summary>
    public void UpdateMobilePushNotificationUserName(Connection conn,
        int partnerId, int partnerUserId, string partnerUserLogonName)
    {
        const string sql = @"UPDATE MobilePushNotification 
                        SET [Partner User] = @PartnerUser
                        WHERE [Partner Id]= @PartnerId
                        AND [Partner User Id] = @PartnerUserId";
        if (conn.SqlConn == null)  throw new Exception("Error in TableMobilePushNotification:UpdateMobilePushNotificationUserName()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);

        command.AddAndSetParameterInt("PartnerId", partnerId);
        command.AddAndSetParameterInt("PartnerUserId", partnerUserId);
        // Bound here as nvarchar(100), the same as SetParameters binds this column, so non-Latin
        // characters are kept on this path.
        command.AddAndSetParameterNVarchar("PartnerUser", partnerUserLogonName, 100);
        try
        {
            if (conn.GetSqlTransaction(1) != null)
                command.Transaction = conn.GetSqlTransaction(1);
            command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableMobilePushNotification:UpdateMobilePushNotificationUserName()-> " +
                                e.Message);
        }
        finally
        {
            command.Dispose();
        }
    }

    /// <summary>
    /// Swaps the token on all rows of a partner and push type that hold oldToken, whatever the
    /// user; e.g. partner 4, type 2, tokens A to B rewrites every such A row. No row count is
    /// returned, so an unmatched oldToken changes nothing and raises no error.
    /// </summary>
    public void UpdateDeviceToken(Connection conn, int partnerId, int pushType, string oldToken, string newToken)
    {
        const string sql = @"UPDATE MobilePushNotification 
                        SET [Token] = @NewToken 
                        WHERE [Partner Id]= @PartnerId 
                          AND [Push Type]= @PushType 
                          AND [Token]= @OldToken";
        if (conn.SqlConn == null)  throw new Exception("TableMobilePushNotification:UpdateDeviceToken()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);

        command.AddAndSetParameterInt("PartnerId", partnerId);
        command.AddAndSetParameterInt("PushType", pushType);
        command.AddAndSetParameterVarchar("OldToken", oldToken, 255);
        command.AddAndSetParameterVarchar("NewToken", newToken, 255);
        try
        {
            if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);
            command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableMobilePushNotification:UpdateDeviceToken()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }
    }

    /// <summary>
    /// For Partner User, Relying Partner Endpoint, Device and Token a DBNull value turns into an
    /// empty string, since DBNull.ToString() returns one; ApnsTopic goes through ToNullableString
    /// instead.
    /// </summary>
    private void ReadDataReader(SqlDataReader dataReader)
    {
        Id = dataReader["Id"].ToInt32();
        PartnerId = dataReader["Partner Id"].ToInt32();
        PushType = dataReader["Push Type"].ToInt32();
        PartnerUser = dataReader["Partner User"].ToString();
        RelyingPartnerEndpoint = dataReader["Relying Partner Endpoint"].ToString();
        Device = dataReader["Device"].ToString();
        Token = dataReader["Token"].ToString();
        CreateDate = dataReader["Create Date"].ToDateTime();

        // LastUsedDate is the only date read as nullable; CreateDate above goes through
        // ToDateTime.
        LastUsedDate = dataReader["Last Used Date"].ToNullableDateTime();
        DeviceId = dataReader["Device Id"].ToInt32();
        PartnerUserId = dataReader["Partner User Id"].ToInt32();
        ApnsTopic = dataReader["ApnsTopic"].ToNullableString();
    }

    /// <summary>
    /// Id is bound only when isAdd is false; Add passes true, so inserts leave the key to the
    /// database.
    /// </summary>
    private void SetParameters(SqlCommand command, bool isAdd)
    {
        if (!isAdd) command.AddAndSetParameterInt("Id", Id);
        command.AddAndSetParameterInt("PartnerId", PartnerId);
        command.AddAndSetParameterInt("PushType", PushType);
        // PartnerUser is the one text value bound as nvarchar, with size 100; the other strings
        // are varchar with size 255.
        command.AddAndSetParameterNVarchar("PartnerUser", PartnerUser, 100);
        command.AddAndSetParameterVarchar("RelyingPartnerEndpoint", RelyingPartnerEndpoint, 255);
        command.AddAndSetParameterVarchar("Device", Device, 255);
        command.AddAndSetParameterVarchar("Token", Token, 255);
        // ApnsTopic and LastUsedDate are the nullable properties here and the only ones passed
        // with the extra true argument.
        command.AddAndSetParameterVarchar("ApnsTopic", ApnsTopic, 255, true);
        command.AddAndSetParameterDateTime("LastUsedDate", LastUsedDate, true);
        command.AddAndSetParameterDateTime("CreateDate", CreateDate);
        command.AddAndSetParameterInt("DeviceId", DeviceId);
        command.AddAndSetParameterInt("PartnerUserId", PartnerUserId);
    }
}
