/*
 * Maps one SSOApps row, an app's single sign-on settings, onto this object's properties and back.
 * Add inserts the properties and stores the new identity in Id. Select and GetSsoAppByAppName load
 * the first row of a query into the properties, and Update writes every property to the row with
 * the matching Id. GetDataSet returns whole query results as a DataSet without touching the
 * properties. SetParameters serves both writes and ReadDataReader both single-row reads, so a
 * column change must reach the SQL strings, SetParameters and ReadDataReader together. Each
 * command joins the connection's open transaction if there is one.
 */
using System;
using System.Data;
using DalveVan.Extensions;
using SqlCommand = System.Data.SqlClient.SqlCommand;
using SqlDataReader = System.Data.SqlClient.SqlDataReader;
using SqlDataAdapter = System.Data.SqlClient.SqlDataAdapter;
using SqlParameter = System.Data.SqlClient.SqlParameter;
using SqlException = System.Data.SqlClient.SqlException;

namespace DalveVan.Database;

public class TableSSOApps
{
    public int Id { get; set; }
    /// <summary>
    /// GetSsoAppByAppName only finds rows where this column is NULL.
    /// </summary>
    public int? PartnerId { get; set; }
    public string SSOAppImageURL { get; set; }
    public string SSOAppName { get; set; }
    public int? SSOAppType { get; set; }
    public int? SSODefaultAllowableInitiation { get; set; }
    public string SSODefaultAssertionConsumerServiceURL { get; set; }
    public string SSODefaultAssertionTimeSpanHHMMSS { get; set; }
    public string SSODefaultAttributeListValuePairs { get; set; }
    public string SSODefaultAudienceURI { get; set; }
    public string SSODefaultRelayState { get; set; }
    public string SSODefaultSPIssuer { get; set; }
    public string SSODefaultSPLoginURL { get; set; }
    public string SSODefaultSPLogoutURL { get; set; }
    public short? SSODefaultSubjectSource { get; set; }
    public short? SSODefaultSubjectType { get; set; }
    public string SSOIdPIssuer { get; set; }
    public int? StockAppId { get; set; }

    /// <summary>
    ///     Add SSO App to database
    /// </summary>
    /// <param name="conn">Database connection</param>
    public void Add(Connection conn)
    {
        // The column list and the VALUES list are matched by position, so both must keep the same
        // order. The trailing SET hands the new identity back through the @Id output parameter.
        var sql = @"INSERT INTO SSOApps ([SSO App Name],
                                             [SSO IdP Issuer],
                                             [Partner Id],
                                             [SSO Default Subject Type],
                                             [SSO Default Subject Source],
                                             [SSO Default SP Login URL],
                                             [SSO Default SP Logout URL],
                                             [SSO Default Attribute List Value Pairs],
                                             [SSO Default SP Issuer],
                                             [SSO App Image URL],
                                             [Stock App Id],
                                             [SSO Default Audience URI],
                                             [SSO Default Assertion Consumer Service URL],
                                             [SSO Default Relay State],
                                             [SSO Default Allowable Initiation],
                                             [SSO Default Assertion Time Span_HH_MM_SS],
                                             [SSO App Type]) 
                        VALUES (@SSOAppName,
                                @SSOIdPIssuer,
                                @PartnerId,
                                @SSODefaultSubjectType,
                                @SSODefaultSubjectSource,
                                @SSODefaultSPLoginURL,
                                @SSODefaultSPLogoutURL,
                                @SSODefaultAttributeListValuePairs,
                                @SSODefaultSPIssuer,
                                @SSOAppImageURL,
                                @StockAppId,
                                @SSODefaultAudienceURI,
                                @SSODefaultAssertionConsumerServiceURL,
                                @SSODefaultRelayState,
                                @SSODefaultAllowableInitiation,
                                @SSODefaultAssertionTimeSpanHHMMSS,
                                @SSOAppType)
                        SET @Id = SCOPE_IDENTITY();";
        // Here retry really means done: it turns true before each attempt and only the catch turns
        // it back to false, so success exits after one pass and a retried error loops again.
        var attempts = 0;
        var retry = false;

        while (!retry)
        {
            retry = true;

            if (conn.SqlConn == null) throw new Exception("TableSSOApps:Add()-> Connection is null");

            // A fresh command and output parameter are built on each pass because finally disposes
            // the previous command.
            var command = new SqlCommand(sql, conn.SqlConn);
            var idParam = new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output };
            command.Parameters.Add(idParam);
            SetParameters(command, true);

            try
            {
                // SqlClient will not run a command on a connection with a pending local
                // transaction unless the command is given that transaction.
                if (conn.GetSqlTransaction() != null) command.Transaction = conn.GetSqlTransaction();
                command.ExecuteScalar();
                Id = (int)idParam.Value;
            }
            catch (SqlException e)
            {
                retry = false;

                var errorMessage = "Error in TableSSOApps:Add()-> " + e.Message;

                // Number 2601 is SQL Server's duplicate key on a unique index, and only it is
                // retried. Attempts counts from 0, so the eleventh such error makes it 11 and
                // throws, capping the insert at eleven executions. Any other SqlException is
                // rethrown straight away with the method name in front of its message.
                if (e.Number == 2601)
                {
                    attempts++;
                    if (attempts > 10) throw new Exception(errorMessage);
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
    ///     Get SSOApps.
    /// </summary>
    /// <param name="conn">Database connection</param>
    /// <param name="sql">Lookup info</param>
    public DataSet GetDataSet(Connection conn, string sql)
    {
        // A null or empty sql falls back to every row in SSOApps; otherwise the caller's full
        // query text runs as given, with no parameters bound. Errors come back as a plain
        // Exception carrying the method name and the original message.
        DataSet ds = null;

        if (sql.IsNullOrEmpty()) sql = "SELECT * FROM SSOApps";

        if (conn.SqlConn == null) throw new Exception("TableSSOApps:GetDataSet()-> Connection is null");

        // SqlDataAdapter.Fill opens a closed connection for the call and closes it again
        // afterwards, and it leaves an already open connection open.
        var sqlDA = new SqlDataAdapter(sql, conn.SqlConn);
        try
        {
            if (conn.GetSqlTransaction() != null) sqlDA.SelectCommand.Transaction = conn.GetSqlTransaction();
            ds = new DataSet();
            // The result table is named Table0, and callers can use that name to look it up in the
            // DataSet.
            sqlDA.Fill(ds, "Table0");
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableSSOApps:GetDataSet()-> " + e.Message);
        }
        finally
        {
            sqlDA.Dispose();
        }

        if (ds == null) throw new Exception("Error in TableSSOApps:GetDataSet()-> Invalid Connection type.");

        return ds;
    }

    /// <summary>
    ///     Get SSO App by SSO APP name
    /// </summary>
    /// <param name="conn">Database connection</param>
    /// <param name="appName">SSO App Name</param>
    public bool GetSsoAppByAppName(Connection conn, string appName)
    {
        var found = false;

        var sql = @"SELECT * FROM SSOApps WHERE [Partner Id] IS NULL AND [SSO App Name] = @SSOAppName";

        if (conn.SqlConn == null) throw new Exception("TableSSOApps:GetSsoAppByAppName()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);

        // Size 100 matches the size SetParameters gives SSOAppName.
        command.AddAndSetParameterNVarchar("SSOAppName", appName, 100);

        try
        {
            if (conn.GetSqlTransaction() != null) command.Transaction = conn.GetSqlTransaction();
            using var dataReader = command.ExecuteReader();
            if (dataReader.Read())
            {
                found = true;
                ReadDataReader(dataReader);
            }

            // The reader is closed here on success; on an exception it is disposed when the try
            // block exits.
            dataReader.Close();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableSSOApps:GetSsoAppByAppName()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }

        return found;
    }

    /// <summary>
    ///     Get SSOApps
    /// </summary>
    /// <param name="conn">Database connection</param>
    /// <param name="sql">SQL</param>
    public bool Select(Connection conn, string sql)
    {
        var found = false;

        var strSql = @"SELECT * 
                                     FROM SSOApps 
                                     WHERE [Id] = @Id";
        if (sql.IsNullOrEmpty()) sql = strSql;

        if (conn.SqlConn == null) throw new Exception("TableSSOApps:Select()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);
        command.AddAndSetParameterInt("Id", Id);

        try
        {
            if (conn.GetSqlTransaction() != null) command.Transaction = conn.GetSqlTransaction();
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
            throw new Exception("Error in TableSSOApps:Select()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }

        return found;
    }

    /// <summary>
    ///     Update SSO App
    /// </summary>
    /// <param name="conn">Database connection</param>
    public void Update(Connection conn)
    {
        // Overwrites all seventeen data columns of the row whose Id equals the Id property; when
        // no row matches, nothing changes and no error arises. Unlike Add, there is no retry loop
        // here.
        var sql = @"UPDATE SSOApps  
                        SET [SSO App Name] = @SSOAppName, 
                            [SSO IdP Issuer] = @SSOIdPIssuer, 
                            [Partner Id] = @PartnerId, 
                            [SSO Default Subject Type] = @SSODefaultSubjectType, 
                            [SSO Default Subject Source] = @SSODefaultSubjectSource, 
                            [SSO Default SP Login URL] = @SSODefaultSPLoginURL, 
                            [SSO Default SP Logout URL] = @SSODefaultSPLogoutURL, 
                            [SSO Default Attribute List Value Pairs] = @SSODefaultAttributeListValuePairs, 
                            [SSO Default SP Issuer] = @SSODefaultSPIssuer, 
                            [SSO App Image URL] = @SSOAppImageURL, 
                            [Stock App Id] = @StockAppId, 
                            [SSO Default Audience URI] = @SSODefaultAudienceURI, 
                            [SSO Default Assertion Consumer Service URL] = @SSODefaultAssertionConsumerServiceURL, 
                            [SSO Default Relay State] = @SSODefaultRelayState, 
                            [SSO Default Allowable Initiation] = @SSODefaultAllowableInitiation, 
                            [SSO Default Assertion Time Span_HH_MM_SS] = @SSODefaultAssertionTimeSpanHHMMSS, 
                            [SSO App Type] = @SSOAppType 
                        WHERE Id= @Id";
        if (conn.SqlConn == null) throw new Exception("TableSSOApps:Update()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);
        SetParameters(command, false);

        try
        {
            if (conn.GetSqlTransaction() != null) command.Transaction = conn.GetSqlTransaction();
            command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableSSOApps:Update()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }
    }

    /// <summary>
    /// Copies the reader's current row into the properties, so callers must already have called
    /// Read.
    /// </summary>
    private void ReadDataReader(SqlDataReader dataReader)
    {
        Id = dataReader["Id"].ToInt32();
        // SSOAppName uses ToString rather than a nullable conversion, so a database NULL here
        // becomes an empty string, not null.
        SSOAppName = dataReader["SSO App Name"].ToString();
        SSOIdPIssuer = dataReader["SSO IdP Issuer"].ToNullableString();
        PartnerId = dataReader["Partner Id"].ToNullableInt();
        // The two subject columns are converted to short, matching the short? properties and the
        // SmallInt parameters used for them.
        SSODefaultSubjectType = dataReader["SSO Default Subject Type"].ToNullableInt16();
        SSODefaultSubjectSource = dataReader["SSO Default Subject Source"].ToNullableInt16();
        SSODefaultSPLoginURL = dataReader["SSO Default SP Login URL"].ToNullableString();
        SSODefaultSPLogoutURL = dataReader["SSO Default SP Logout URL"].ToNullableString();
        SSODefaultAttributeListValuePairs = dataReader["SSO Default Attribute List Value Pairs"].ToNullableString();
        SSODefaultSPIssuer = dataReader["SSO Default SP Issuer"].ToNullableString();
        SSOAppImageURL = dataReader["SSO App Image URL"].ToNullableString();
        StockAppId = dataReader["Stock App Id"].ToNullableInt();
        SSODefaultAudienceURI = dataReader["SSO Default Audience URI"].ToNullableString();
        SSODefaultAssertionConsumerServiceURL = dataReader["SSO Default Assertion Consumer Service URL"].ToNullableString();
        SSODefaultRelayState = dataReader["SSO Default Relay State"].ToNullableString();
        SSODefaultAllowableInitiation = dataReader["SSO Default Allowable Initiation"].ToNullableInt();
        SSODefaultAssertionTimeSpanHHMMSS = dataReader["SSO Default Assertion Time Span_HH_MM_SS"].ToNullableString();
        SSOAppType = dataReader["SSO App Type"].ToNullableInt();
    }

    private void SetParameters(SqlCommand command, bool isAdd)
    {
        if (!isAdd) command.AddAndSetParameterInt("Id", Id);
        command.AddAndSetParameterNVarchar("SSOAppName", SSOAppName, 100);
        command.AddAndSetParameterNVarchar("SSOIdPIssuer", SSOIdPIssuer, 100, true);
        command.AddAndSetParameterInt("PartnerId", PartnerId, true);
        command.AddAndSetParameterSmallInt("SSODefaultSubjectType", SSODefaultSubjectType, true);
        command.AddAndSetParameterSmallInt("SSODefaultSubjectSource", SSODefaultSubjectSource, true);
        command.AddAndSetParameterNVarchar("SSODefaultSPLoginURL", SSODefaultSPLoginURL, 250, true);
        command.AddAndSetParameterNVarchar("SSODefaultSPLogoutURL", SSODefaultSPLogoutURL, 250, true);
        // The attribute pairs take the largest fixed size here, 2500.
        command.AddAndSetParameterNVarchar("SSODefaultAttributeListValuePairs",
                                           SSODefaultAttributeListValuePairs,
                                           2500,
                                           true);
        command.AddAndSetParameterNVarchar("SSODefaultSPIssuer", SSODefaultSPIssuer, 100, true);
        command.AddAndSetParameterNVarchar("SSOAppImageURL", SSOAppImageURL, 500, true);
        command.AddAndSetParameterInt("StockAppId", StockAppId, true);
        command.AddAndSetParameterNVarchar("SSODefaultAudienceURI", SSODefaultAudienceURI, 250, true);
        command.AddAndSetParameterNVarchar("SSODefaultAssertionConsumerServiceURL",
                                           SSODefaultAssertionConsumerServiceURL,
                                           250,
                                           true);
        command.AddAndSetParameterNVarchar("SSODefaultRelayState", SSODefaultRelayState, 250, true);
        command.AddAndSetParameterSmallInt("SSODefaultAllowableInitiation", SSODefaultAllowableInitiation, true);
        // The time span string is passed with size -1 instead of a fixed length like the other
        // text parameters.
        command.AddAndSetParameterNVarchar("SSODefaultAssertionTimeSpanHHMMSS",
                                           SSODefaultAssertionTimeSpanHHMMSS,
                                           -1,
                                           true);
        command.AddAndSetParameterSmallInt("SSOAppType", SSOAppType, true);
    }
}
