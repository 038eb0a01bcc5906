/*
 * Persists one OIDC authorization code row. Add stores a new code with its request context and
 * expiry, SelectByCodeHash looks it up by the hash of a presented code, MarkConsumed redeems it,
 * and UpdateAccessTokenJti records the issued access token id on it. Every write after Add keys on
 * Id, so the caller must first Add or select to obtain it. Each command runs on the Connection's
 * SqlConnection and joins the transaction from GetSqlTransaction(1) when one exists. MarkConsumed
 * is the only method whose SQL checks the consumed state; the lookups and the other updates ignore
 * it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    /// <summary>
    /// OIDC authorization code (row in OidcAuthorizationCodes). The code is
    /// stored as a hash. Codes are one-shot: <see cref="MarkConsumed"/> is the
    /// atomic redemption marker that keeps the same code from being redeemed
    /// twice.
    /// </summary>
    public class TableOidcAuthorizationCode
    {
        #region Properties
        public int Id { get; set; }
        /// <summary>
        /// Only the hash is stored and matched; both SelectByCodeHash and SetParameters bind it
        /// with size 128.
        /// </summary>
        public string CodeHash { get; set; }
        public int PartnerId { get; set; }
        public string ClientId { get; set; }
        public string RedirectUri { get; set; }
        public string Subject { get; set; }
        public string Scope { get; set; }
        public string Nonce { get; set; }
        public string State { get; set; }
        public string CodeChallenge { get; set; }
        public string CodeChallengeMethod { get; set; }
        /// <summary>
        /// Nullable, unlike ExpiresAt, so a row may have no value here.
        /// </summary>
        public DateTime? AuthTime { get; set; }
        public string Acr { get; set; }
        public string Amr { get; set; }
        public string RequestedClaims { get; set; }
        public string SessionId { get; set; }
        public DateTime? CreatedAt { get; set; }
        /// <summary>
        /// Non-nullable and always bound on insert. No query in this class compares it with the
        /// current time, so expiry is not enforced by any method here.
        /// </summary>
        public DateTime ExpiresAt { get; set; }
        /// <summary>
        /// Null until MarkConsumed succeeds on this object or a select loads a row that is already
        /// consumed.
        /// </summary>
        public DateTime? ConsumedAt { get; set; }
        /// <summary>
        /// Not part of the insert; only UpdateAccessTokenJti sets it.
        /// </summary>
        public string AccessTokenJti { get; set; }
        #endregion

        #region Public Methods

        public void Add(Connection conn)
        {
            const string query = "INSERT INTO OidcAuthorizationCodes ([Code Hash],\r\n" +
                                 "                                                            [Partner Id],\r\n" +
                                 "                                                            [Client Id],\r\n" +
                                 "                                                            [Redirect Uri],\r\n" +
                                 "                                                            [Subject],\r\n" +
                                 "                                                            [Scope],\r\n" +
                                 "                                                            [Nonce],\r\n" +
                                 "                                                            [State],\r\n" +
                                 "                                                            [Code Challenge],\r\n" +
                                 "                                                            [Code Challenge Method],\r\n" +
                                 "                                                            [Auth Time],\r\n" +
                                 "                                                            [Acr],\r\n" +
                                 "                                                            [Amr],\r\n" +
                                 "                                                            [Requested Claims],\r\n" +
                                 "                                                            [Session Id],\r\n" +
                                 "                                                            [Expires At])\r\n" +
                                 "                        VALUES (@CodeHash,\r\n" +
                                 "                                @PartnerId,\r\n" +
                                 "                                @ClientId,\r\n" +
                                 "                                @RedirectUri,\r\n" +
                                 "                                @Subject,\r\n" +
                                 "                                @Scope,\r\n" +
                                 "                                @Nonce,\r\n" +
                                 "                                @State,\r\n" +
                                 "                                @CodeChallenge,\r\n" +
                                 "                                @CodeChallengeMethod,\r\n" +
                                 "                                @AuthTime,\r\n" +
                                 "                                @Acr,\r\n" +
                                 "                                @Amr,\r\n" +
                                 "                                @RequestedClaims,\r\n" +
                                 "                                @SessionId,\r\n" +
                                 "                                @ExpiresAt)\r\n" +
                                 "                        SET @Id = SCOPE_IDENTITY();";
            // attempts counts SQL Server error 2601 (duplicate key in a unique index), and retry
            // keeps the do-while loop going.
            int attempts = 0;
            bool retry = false;

            do
            {
                retry = false;

                if (conn.SqlConn == null)
                {
                    throw new Exception("TableOidcAuthorizationCode:Add()-> Connection is null");
                }

                // Rebuilt on each pass because the finally block disposes the previous command.
                SqlCommand command = new SqlCommand(query, conn.SqlConn);
                SqlParameter idParam = new SqlParameter("@Id", SqlDbType.Int);
                idParam.Direction = ParameterDirection.Output;
                command.Parameters.Add(idParam);
                SetParameters(command, isAdd: true);

                try
                {
                    if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                    command.ExecuteScalar();
                    // Id is assigned only after a successful execute; during retried passes it
                    // keeps its earlier value.
                    this.Id = (int)idParam.Value;
                }
                catch (SqlException ex)
                {
                    retry = true;
                    string error_msg = "Error in TableOidcAuthorizationCode:Add()-> " + ex.Message;
                    // Each retry sends the same property values again, CodeHash included. Trace:
                    // ten 2601 errors loop, and the eleventh raises attempts to 11 and throws, for
                    // at most eleven executions.
                    if (ex.Number == 2601)
                    {
                        attempts++;
                        if (attempts > 10)
                        {
                            throw new Exception(error_msg);
                        }
                    }
                    else
                    {
                        // Other SQL errors throw immediately with only the message text; non-SQL
                        // exceptions are not caught here and pass through unchanged.
                        throw new Exception(error_msg);
                    }
                }
                finally
                {
                    command.Dispose();
                }
            } while (retry);
        }

        public bool Select(Connection conn, string sql)
        {
            bool ret = false;

            const string originalQuery = "SELECT * \r\n" +
                                         "                                     FROM OidcAuthorizationCodes \r\n" +
                                         "                                     WHERE [Id] = @Id";
            if (sql.IsNullOrEmpty()) { sql = originalQuery; }

            if (conn.SqlConn == null)
            {
                throw new Exception("TableOidcAuthorizationCode:Select()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            command.AddAndSetParameterInt("Id", this.Id);

            try
            {
                if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                // The using declaration disposes the reader when the try block ends, after the
                // explicit Close below.
                using var dataReader = command.ExecuteReader();
                if (dataReader.Read())
                {
                    ret = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcAuthorizationCode:Select()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Find a row by the hash of the inbound authorization code.
        /// Returns false if no row matches.
        /// </summary>
        public bool SelectByCodeHash(Connection conn, string codeHash)
        {
            // A hit says nothing about whether the code is still usable. Consumed and expired rows
            // come back the same as fresh ones, with ConsumedAt and ExpiresAt loaded for the
            // caller to test.
            bool ret = false;

            const string sql = "SELECT * \r\n" +
                               "                        FROM OidcAuthorizationCodes \r\n" +
                               "                        WHERE [Code Hash] = @CodeHash";
            if (conn.SqlConn == null)
            {
                throw new Exception("TableOidcAuthorizationCode:SelectByCodeHash()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            command.AddAndSetParameterNVarchar("CodeHash", codeHash, 128);

            try
            {
                if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                using var dataReader = command.ExecuteReader();
                // If more than one row had the same hash, only the first one returned is loaded.
                if (dataReader.Read())
                {
                    ret = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcAuthorizationCode:SelectByCodeHash()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Atomically mark the row as consumed. Only succeeds if the row is
        /// currently unconsumed — the UPDATE filters on <c>[Consumed At] IS
        /// NULL</c>, so a second concurrent caller gets 0 rows affected and
        /// must treat the code as already used. Returns the number of rows
        /// affected so the caller can branch on it.
        /// </summary>
        public int MarkConsumed(Connection conn)
        {
            // Zero means the row was missing or already consumed; the return value does not tell
            // these two cases apart.
            int rowsAffected = 0;
            const string query = "UPDATE OidcAuthorizationCodes \r\n" +
                                 "                        SET [Consumed At] = SYSUTCDATETIME() \r\n" +
                                 "                        WHERE [Id] = @Id AND [Consumed At] IS NULL";

            if (conn.SqlConn == null)
            {
                throw new Exception("TableOidcAuthorizationCode:MarkConsumed()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(query, conn.SqlConn);
            command.AddAndSetParameterInt("Id", this.Id);

            try
            {
                if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                rowsAffected = command.ExecuteNonQuery();
                // The local ConsumedAt uses the client's UTC clock, so it can differ slightly from
                // the SYSUTCDATETIME() value stored in the row; a select reloads the stored value.
                // When zero rows are affected, the property is left as it was.
                if (rowsAffected > 0) { this.ConsumedAt = DateTime.UtcNow; }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcAuthorizationCode:MarkConsumed()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }

            return rowsAffected;
        }

        /// <summary>
        /// Writes the token id onto the row keyed by Id and copies it into AccessTokenJti only
        /// after the update runs without error. The SQL has no consumed-state condition and the
        /// affected-row count is ignored, so a missing row goes unnoticed.
        /// </summary>
        public void UpdateAccessTokenJti(Connection conn, string accessTokenJti)
        {
            const string query = "UPDATE OidcAuthorizationCodes \r\n" +
                                 "                        SET [Access Token Jti] = @AccessTokenJti \r\n" +
                                 "                        WHERE [Id] = @Id";

            if (conn.SqlConn == null)
            {
                throw new Exception("TableOidcAuthorizationCode:UpdateAccessTokenJti()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(query, conn.SqlConn);
            command.AddAndSetParameterInt("Id", this.Id);
            command.AddAndSetParameterNVarchar("AccessTokenJti", accessTokenJti, 64, true);

            try
            {
                if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                command.ExecuteNonQuery();
                this.AccessTokenJti = accessTokenJti;
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcAuthorizationCode:UpdateAccessTokenJti()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        /// <summary>
        /// Deletes by Id only, whatever the consumed or expiry state; the properties keep their
        /// values afterwards.
        /// </summary>
        public void Delete(Connection conn)
        {
            const string query = "DELETE FROM OidcAuthorizationCodes WHERE [Id] = @Id";

            if (conn.SqlConn == null)
            {
                throw new Exception("TableOidcAuthorizationCode:Delete()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(query, conn.SqlConn);
            command.AddAndSetParameterInt("Id", this.Id);

            try
            {
                if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcAuthorizationCode:Delete()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The column names contain spaces and must match the table exactly; an unknown name makes
        /// the reader indexer throw, and the calling method rewraps the error. ExpiresAt is read as
        /// a non-nullable DateTime, while the other three timestamps are nullable.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            this.Id = dataReader["Id"].ToInt32();
            this.CodeHash = dataReader["Code Hash"].ToNullableString();
            this.PartnerId = dataReader["Partner Id"].ToInt32();
            this.ClientId = dataReader["Client Id"].ToNullableString();
            this.RedirectUri = dataReader["Redirect Uri"].ToNullableString();
            this.Subject = dataReader["Subject"].ToNullableString();
            this.Scope = dataReader["Scope"].ToNullableString();
            this.Nonce = dataReader["Nonce"].ToNullableString();
            this.State = dataReader["State"].ToNullableString();
            this.CodeChallenge = dataReader["Code Challenge"].ToNullableString();
            this.CodeChallengeMethod = dataReader["Code Challenge Method"].ToNullableString();
            this.AuthTime = dataReader.GetValueOrDefault<DateTime?>("Auth Time");
            this.Acr = dataReader["Acr"].ToNullableString();
            this.Amr = dataReader["Amr"].ToNullableString();
            this.RequestedClaims = dataReader["Requested Claims"].ToNullableString();
            this.SessionId = dataReader["Session Id"].ToNullableString();
            this.CreatedAt = dataReader.GetValueOrDefault<DateTime?>("Created At");
            this.ExpiresAt = dataReader.GetValueOrDefault<DateTime>("Expires At");
            this.ConsumedAt = dataReader.GetValueOrDefault<DateTime?>("Consumed At");
            this.AccessTokenJti = dataReader["Access Token Jti"].ToNullableString();
        }

        private void SetParameters(SqlCommand command, bool isAdd)
        {
            if (!isAdd) { command.AddAndSetParameterInt("Id", this.Id); }
            // CodeHash, ClientId, RedirectUri, Subject and ExpiresAt are bound without the
            // trailing true argument that the remaining string and date columns pass.
            command.AddAndSetParameterNVarchar("CodeHash", CodeHash, 128);
            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterNVarchar("ClientId", ClientId, 256);
            command.AddAndSetParameterNVarchar("RedirectUri", RedirectUri, 2000);
            command.AddAndSetParameterNVarchar("Subject", Subject, 256);
            command.AddAndSetParameterNVarchar("Scope", Scope, 1000, true);
            command.AddAndSetParameterNVarchar("Nonce", Nonce, 256, true);
            command.AddAndSetParameterNVarchar("State", State, 2000, true);
            command.AddAndSetParameterNVarchar("CodeChallenge", CodeChallenge, 256, true);
            command.AddAndSetParameterNVarchar("CodeChallengeMethod", CodeChallengeMethod, 16, true);
            command.AddAndSetParameterDateTime("AuthTime", AuthTime, true);
            command.AddAndSetParameterNVarchar("Acr", Acr, 256, true);
            command.AddAndSetParameterNVarchar("Amr", Amr, 256, true);
            command.AddAndSetParameterNVarchar("RequestedClaims", RequestedClaims, 4000, true);
            command.AddAndSetParameterNVarchar("SessionId", SessionId, 128, true);
            // ExpiresAt is a non-nullable DateTime, so an unset value reaches this call as
            // DateTime.MinValue.
            command.AddAndSetParameterDateTime("ExpiresAt", ExpiresAt);
        }
        #endregion
    }
}
