/*
 * Persists refresh-token rows in OidcRefreshTokens, keyed by an identity Id and looked up by the
 * token hash. A token is issued by Add, which inserts the row and writes the generated Id back. At
 * rotation, SelectByTokenHash loads the presented token's row and MarkRotated retires it.
 * MarkRotated only succeeds while the row is neither rotated nor revoked, so its return tells the
 * caller whether this call won. RevokeAllForSubject and Delete remove tokens from use in bulk or
 * one row at a time. Every command joins the connection's open transaction, and database errors
 * surface as a plain Exception naming the method.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    /// <summary>
    /// Persistence for rotating OIDC refresh tokens. A new row is created on token issuance and each
    /// successful rotation marks the prior row as rotated.
    /// </summary>
    public class TableOidcRefreshToken
    {
        public int      Id              { get; set; }
        /// <summary>
        /// Lookup key for SelectByTokenHash, bound as up to 128 characters both on insert and in
        /// the lookup.
        /// </summary>
        public string   TokenHash       { get; set; }
        public int      PartnerId       { get; set; }
        public string   ClientId        { get; set; }
        public string   Subject         { get; set; }
        public string   Scope           { get; set; }
        /// <summary>
        /// RotatedFromId and ChainStartedAt are inserted exactly as the caller sets them; no method
        /// in this class computes them.
        /// </summary>
        public int?     RotatedFromId   { get; set; }
        public DateTime? ChainStartedAt { get; set; }
        public DateTime? CreatedAt      { get; set; }
        /// <summary>
        /// ExpiresAt is non-nullable and is always sent on insert, so a row never lacks an expiry
        /// from this code.
        /// </summary>
        public DateTime  ExpiresAt      { get; set; }
        public DateTime? RotatedAt      { get; set; }
        public DateTime? RevokedAt      { get; set; }

        public void Add(Connection conn)
        {
            // The insert and SCOPE_IDENTITY share one batch, so the output parameter receives the
            // key generated by this insert.
            string sqlStatement =
                @"INSERT INTO OidcRefreshTokens ([Token Hash],
                                                       [Partner Id],
                                                       [Client Id],
                                                       [Subject],
                                                       [Scope],
                                                       [Rotated From Id],
                                                       [Chain Started At],
                                                       [Expires At])
                        VALUES (@TokenHash,
                                @PartnerId,
                                @ClientId,
                                @Subject,
                                @Scope,
                                @RotatedFromId,
                                @ChainStartedAt,
                                @ExpiresAt)
                        SET @Id = SCOPE_IDENTITY();";
            // Each pass sets done to true, and only error 2601 (duplicate key in a unique index)
            // sets it back to false. A retry rebuilds the command from the same property values.
            // tryCount counts duplicates, so the eleventh one (tryCount 11 > 10) throws, giving at
            // most 11 attempts.
            int tryCount = 0;
            bool done = false;
            while (!done)
            {
                done = true;

                // This check sits inside the loop, so it runs again before every attempt.
                if (conn.SqlConn == null)
                    throw new Exception("TableOidcRefreshToken:Add()-> Connection is null");

                SqlCommand command = new SqlCommand(sqlStatement, conn.SqlConn);
                SqlParameter idParam = new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output };
                command.Parameters.Add(idParam);

                SetParameters(command, true);

                try
                {
                    if (conn.GetSqlTransaction() != null)
                        command.Transaction = conn.GetSqlTransaction();
                    command.ExecuteScalar();
                    this.Id = (int)idParam.Value;
                }
                catch (SqlException ex)
                {
                    // Only SqlException is caught here. Other exceptions, such as a failed cast of
                    // idParam.Value, leave the loop unwrapped.
                    done = false;
                    string errorStr = "Error in TableOidcRefreshToken:Add()-> " + ex.Message;
                    // Only number 2601 is retried. Any other SqlException, including 2627, is
                    // wrapped and thrown on the first failure.
                    if (ex.Number == 2601)
                    {
                        tryCount++;
                        if (tryCount > 10)
                            throw new Exception(errorStr);
                    }
                    else
                        throw new Exception(errorStr);
                }
                finally
                {
                    command.Dispose();
                }
            }
        }

        public bool Select(Connection conn, string sql)
        {
            bool result = false;
            string sqlStatement =
                @"SELECT * 
                                     FROM OidcRefreshTokens 
                                     WHERE [Id] = @Id";
            // An empty string counts the same as no statement, so the default lookup by Id runs.
            if (sql.IsNullOrEmpty())
                sql = sqlStatement;

            if (conn.SqlConn == null)
                throw new Exception("TableOidcRefreshToken:Select()-> Connection is null");
            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            command.AddAndSetParameterInt("Id", Id);

            try
            {
                if (conn.GetSqlTransaction() != null)
                    command.Transaction = conn.GetSqlTransaction();
                using SqlDataReader dataReader = command.ExecuteReader();
                // Only the first returned row is read. When nothing matches, the method returns
                // false and the properties are left as they were.
                if (dataReader.Read())
                {
                    result = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcRefreshToken:Select()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Look up a refresh-token row by its hash. Returns true and populates the entity if found.
        /// </summary>
        public bool SelectByTokenHash(Connection conn, string tokenHash)
        {
            bool result = false;
            string sqlStatement =
                @"SELECT * 
                        FROM OidcRefreshTokens 
                        WHERE [Token Hash] = @TokenHash";

            if (conn.SqlConn == null)
                throw new Exception("TableOidcRefreshToken:SelectByTokenHash()-> Connection is null");
            SqlCommand command = new SqlCommand(sqlStatement, conn.SqlConn);
            // The hash is bound as NVarchar of length 128, matching how SetParameters writes it on
            // insert.
            command.AddAndSetParameterNVarchar("TokenHash", tokenHash, 128);

            try
            {
                if (conn.GetSqlTransaction() != null)
                    command.Transaction = conn.GetSqlTransaction();
                using SqlDataReader dataReader = command.ExecuteReader();
                // The statement has no ORDER BY, so if several rows share a hash, which one is
                // read first is up to the database.
                if (dataReader.Read())
                {
                    result = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcRefreshToken:SelectByTokenHash()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Mark this row as rotated. Returns the number of rows updated (1 if successful, 0 if row was already rotated/revoked).
        /// </summary>
        public int MarkRotated(Connection conn)
        {
            int rows = 0;
            // The conditional WHERE works as a compare-and-set. When two callers hold the same
            // row, only the first update matches and the second gets 0. A revoked row also returns
            // 0.
            string sqlStatement =
                @"UPDATE OidcRefreshTokens 
                        SET [Rotated At] = SYSUTCDATETIME() 
                        WHERE [Id] = @Id AND [Rotated At] IS NULL AND [Revoked At] IS NULL";

            if (conn.SqlConn == null)
                throw new Exception("TableOidcRefreshToken:MarkRotated()-> Connection is null");
            SqlCommand command = new SqlCommand(sqlStatement, conn.SqlConn);
            command.AddAndSetParameterInt("Id", Id);

            try
            {
                if (conn.GetSqlTransaction() != null)
                    command.Transaction = conn.GetSqlTransaction();
                rows = command.ExecuteNonQuery();
                // RotatedAt is set only when the database row actually changed. It comes from the
                // application clock, so it can differ slightly from the SYSUTCDATETIME value
                // stored.
                if (rows > 0)
                {
                    this.RotatedAt = DateTime.UtcNow;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcRefreshToken:MarkRotated()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
            return rows;
        }

        /// <summary>
        /// Revoke every refresh token belonging to a subject.
        /// </summary>
        public static int RevokeAllForSubject(Connection conn, int partnerId, string subject)
        {
            int rows = 0;
            // The filter checks only Revoked At, so rows that are already rotated but not revoked
            // are stamped too. Tokens for every client under the partner are included.
            string sqlStatement =
                @"UPDATE OidcRefreshTokens 
                        SET [Revoked At] = SYSUTCDATETIME() 
                        WHERE [Partner Id] = @PartnerId AND [Subject] = @Subject AND [Revoked At] IS NULL";

            if (conn.SqlConn == null)
                throw new Exception("TableOidcRefreshToken:RevokeAllForSubject()-> Connection is null");
            SqlCommand command = new SqlCommand(sqlStatement, conn.SqlConn);
            command.AddAndSetParameterInt("PartnerId", partnerId);
            command.AddAndSetParameterNVarchar("Subject", subject, 256);

            try
            {
                if (conn.GetSqlTransaction() != null)
                    command.Transaction = conn.GetSqlTransaction();
                rows = command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcRefreshToken:RevokeAllForSubject()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
            return rows;
        }

        public void Delete(Connection conn)
        {
            // Unlike revocation, this removes the row entirely. The affected count is not checked,
            // so an Id that matches nothing passes silently.
            string sqlStatement = "DELETE FROM OidcRefreshTokens WHERE [Id] = @Id";
            if (conn.SqlConn == null)
                throw new Exception("TableOidcRefreshToken:Delete()-> Connection is null");
            SqlCommand command = new SqlCommand(sqlStatement, conn.SqlConn);
            command.AddAndSetParameterInt("Id", Id);

            try
            {
                if (conn.GetSqlTransaction() != null)
                    command.Transaction = conn.GetSqlTransaction();
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcRefreshToken:Delete()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        private void ReadDataReader(SqlDataReader dataReader)
        {
            this.Id              = dataReader["Id"].ToInt32();
            this.TokenHash        = dataReader["Token Hash"].ToNullableString();
            this.PartnerId        = dataReader["Partner Id"].ToInt32();
            this.ClientId         = dataReader["Client Id"].ToNullableString();
            this.Subject          = dataReader["Subject"].ToNullableString();
            this.Scope            = dataReader["Scope"].ToNullableString();
            // Rotated From Id is read as a nullable int.
            this.RotatedFromId    = dataReader["Rotated From Id"].ToNullableInt();
            this.ChainStartedAt   = dataReader.GetValueOrDefault<DateTime?>("Chain Started At");
            this.CreatedAt        = dataReader.GetValueOrDefault<DateTime?>("Created At");
            // Expires At is read into a non-nullable DateTime, unlike the other timestamps.
            this.ExpiresAt        = dataReader.GetValueOrDefault<DateTime>("Expires At");
            this.RotatedAt        = dataReader.GetValueOrDefault<DateTime?>("Rotated At");
            this.RevokedAt        = dataReader.GetValueOrDefault<DateTime?>("Revoked At");
        }

        private void SetParameters(SqlCommand command, bool isAdd)
        {
            if (!isAdd)
                command.AddAndSetParameterInt("Id", Id);
            command.AddAndSetParameterNVarchar("TokenHash",     TokenHash, 128);
            command.AddAndSetParameterInt("PartnerId",          PartnerId);
            command.AddAndSetParameterNVarchar("ClientId",      ClientId, 256);
            command.AddAndSetParameterNVarchar("Subject",       Subject, 256);
            command.AddAndSetParameterNVarchar("Scope",         Scope, 1000, true);
            // RotatedFromId and ChainStartedAt are nullable and are passed with the extra true
            // argument.
            command.AddAndSetParameterInt("RotatedFromId",      RotatedFromId, true);
            command.AddAndSetParameterDateTime("ChainStartedAt", ChainStartedAt, true);
            command.AddAndSetParameterDateTime("ExpiresAt",     ExpiresAt);
        }
    }
}
