/*
 * Keeps a list of revoked access tokens in OidcRevokedAccessTokens, keyed by JTI. Each row carries
 * the token's own expiry. Add records a revocation and treats a duplicate-key error as an entry
 * that already exists, so revoking the same JTI twice is not an error. ExistsByJti answers whether
 * a JTI is still revoked by ignoring rows whose ExpiresAt has passed. Both methods join the
 * connection's open transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    /// <summary>
    /// Access-token revocation list, looked up by JTI.
    /// </summary>
    public class TableOidcRevokedAccessToken
    {
        public int      Id          { get; set; }
        public string   Jti         { get; set; }
        public int      PartnerId   { get; set; }
        public string   ClientId    { get; set; }
        public string   Subject     { get; set; }
        public string   Reason      { get; set; }
        public DateTime? CreatedAt  { get; set; }
        /// <summary>
        /// ExpiresAt sets how long a row counts in ExistsByJti. Once it is past, the JTI no longer
        /// reads as revoked.
        /// </summary>
        public DateTime  ExpiresAt  { get; set; }

        public void Add(Connection conn)
        {
            // The insert and SCOPE_IDENTITY share one batch, so the output parameter holds this
            // insert's key.
            string sqlStatement =
                @"INSERT INTO OidcRevokedAccessTokens ([Jti],
                                                            [Partner Id],
                                                            [Client Id],
                                                            [Subject],
                                                            [Reason],
                                                            [Expires At])
                        VALUES (@Jti,
                                @PartnerId,
                                @ClientId,
                                @Subject,
                                @Reason,
                                @ExpiresAt)
                        SET @Id = SCOPE_IDENTITY();";
            // The loop's exit rules live in the catch below: done turns false only for
            // SqlExceptions that are not duplicate-key errors.
            int tryCount = 0;
            bool done = false;
            while (!done)
            {
                done = true;

                if (conn.SqlConn == null)
                    throw new Exception("TableOidcRevokedAccessToken:Add()-> Connection is null");

                SqlCommand command = new SqlCommand(sqlStatement, conn.SqlConn);
                SqlParameter idParam = new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output };
                command.Parameters.Add(idParam);

                // Unlike the other tables' SetParameters, this one has no isAdd flag, because this
                // class has no update path.
                SetParameters(command);

                try
                {
                    if (conn.GetSqlTransaction() != null)
                        command.Transaction = conn.GetSqlTransaction();
                    command.ExecuteScalar();
                    this.Id = (int)idParam.Value;
                }
                catch (SqlException ex)
                {
                    string errorStr = "Error in TableOidcRevokedAccessToken:Add()-> " + ex.Message;
                    // Duplicate key is acceptable: revocation is idempotent.
                    if (ex.Number == 2601 || ex.Number == 2627)
                    {
                        // The loop ends without assigning Id, so Id keeps its previous value, for
                        // example 0 on a fresh instance.
                        done = true;
                    }
                    else
                    {
                        // Any other SqlException is retried with the same values. The eleventh
                        // failure (tryCount 11 > 10) throws. Non-SqlExceptions are not caught and
                        // escape unwrapped.
                        done = false;
                        tryCount++;
                        if (tryCount > 10)
                            throw new Exception(errorStr);
                    }
                }
                finally
                {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Is the given JTI currently revoked? True when a row exists with this JTI and the access token itself has
        /// not yet expired (past expiry, the jti would fail validation anyway and there's no need to keep the row).
        /// </summary>
        public bool ExistsByJti(Connection conn, string jti)
        {
            bool result = false;
            // Only rows whose Expires At is after @Now count. With Expires At at 10:00:00 and a
            // current time of 10:00:01, the result is false.
            string sqlStatement =
                @"SELECT TOP 1 [Id] 
                        FROM OidcRevokedAccessTokens 
                        WHERE [Jti] = @Jti AND [Expires At] > @Now";

            if (conn.SqlConn == null)
                throw new Exception("TableOidcRevokedAccessToken:ExistsByJti()-> Connection is null");
            SqlCommand command = new SqlCommand(sqlStatement, conn.SqlConn);
            command.AddAndSetParameterNVarchar("Jti", jti, 64);
            // @Now comes from the application's UTC clock, not the database server's clock.
            command.AddAndSetParameterDateTime("Now", DateTime.UtcNow);

            try
            {
                if (conn.GetSqlTransaction() != null)
                    command.Transaction = conn.GetSqlTransaction();
                object raw = command.ExecuteScalar();
                // ExecuteScalar returns null when no row matches. The DBNull check also covers a
                // row whose first column is NULL.
                result = raw != null && raw != DBNull.Value;
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcRevokedAccessToken:ExistsByJti()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
            return result;
        }

        private void SetParameters(SqlCommand command)
        {
            // Jti is bound as up to 64 characters, the same length ExistsByJti uses, so inserts
            // and lookups compare alike.
            command.AddAndSetParameterNVarchar("Jti",          Jti, 64);
            command.AddAndSetParameterInt("PartnerId",          PartnerId);
            command.AddAndSetParameterNVarchar("ClientId",      ClientId, 256, true);
            command.AddAndSetParameterNVarchar("Subject",       Subject, 256, true);
            command.AddAndSetParameterNVarchar("Reason",        Reason, 256, true);
            command.AddAndSetParameterDateTime("ExpiresAt",     ExpiresAt);
        }
    }
}
