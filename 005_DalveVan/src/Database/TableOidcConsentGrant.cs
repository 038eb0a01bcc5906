/*
 * Reads and writes rows of the OidcConsentGrants table through a shared Connection. When the
 * connection has an open transaction, every command joins it. SelectActiveByPartnerClientSubject
 * loads the newest unrevoked grant for a partner, client and subject into this instance. Add
 * inserts a new row and writes the generated key back into Id. Update rewrites the scopes of the
 * row whose key is already in Id and clears its revocation. RevokeAllForSubject stamps a
 * revocation time on every active grant a subject holds under a partner. Each method except the
 * static one works on this instance's properties. Database failures come back as a plain Exception
 * whose message names the method.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    /// <summary>
    /// Persistence for silent-consent grants. Each row stores the set of scopes a user has consented
    /// to for a given (Partner, Client) pair.
    /// </summary>
    public class TableOidcConsentGrant
    {
        /// <summary>
        /// Row key: Add fills it from SCOPE_IDENTITY and the select fills it from the row. It is
        /// the only value Update matches on.
        /// </summary>
        public int       Id            { get; set; }
        public int       PartnerId     { get; set; }
        public string    ClientId      { get; set; }
        public string    Subject       { get; set; }
        /// <summary>Space-separated scope string that the user has granted for this partner/client pair.</summary>
        public string    GrantedScopes { get; set; }
        /// <summary>
        /// Add never sends Created At or Updated At, and Update stamps Updated At on the server
        /// without refreshing this property. These two values only reflect the row after a select.
        /// </summary>
        public DateTime? CreatedAt     { get; set; }
        public DateTime? UpdatedAt     { get; set; }
        /// <summary>Non-null when this grant has been revoked.</summary>
        public DateTime? RevokedAt     { get; set; }

        public void Add(Connection conn)
        {
            // The insert and the identity read run as one batch on one command. SCOPE_IDENTITY
            // therefore returns the key generated by this insert in this scope.
            string sqlStatement =
                @"INSERT INTO OidcConsentGrants ([Partner Id],
                                                       [Client Id],
                                                       [Subject],
                                                       [Granted Scopes])
                        VALUES (@PartnerId,
                                @ClientId,
                                @Subject,
                                @GrantedScopes)
                        SET @Id = SCOPE_IDENTITY();";

            // This check runs before the try block, so its message lacks the "Error in" prefix
            // used for database failures.
            if (conn.SqlConn == null)
                throw new Exception("TableOidcConsentGrant:Add()-> Connection is null");

            SqlCommand command = new SqlCommand(sqlStatement, conn.SqlConn);
            SqlParameter idParam = new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output };
            command.Parameters.Add(idParam);

            // Passing true leaves @Id out of the inputs, because @Id is already declared above as
            // the output parameter.
            SetParameters(command, true);

            try
            {
                // SqlClient refuses to run a command on a connection with a pending local
                // transaction unless Transaction is set, so each method copies it across.
                if (conn.GetSqlTransaction() != null)
                    command.Transaction = conn.GetSqlTransaction();
                command.ExecuteScalar();
                // The value arrives as an int because idParam is typed SqlDbType.Int. If the
                // insert throws, this line is skipped and Id keeps its earlier value.
                this.Id = (int)idParam.Value;
            }
            catch (Exception ex)
            {
                // Only the message text is carried over; the original exception is not attached as
                // InnerException.
                throw new Exception("Error in TableOidcConsentGrant:Add()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        /// <summary>
        /// Select the most-recent non-revoked grant for this (partner, client, subject) triple.
        /// </summary>
        public bool SelectActiveByPartnerClientSubject(Connection conn, int partnerId, string clientId, string subject)
        {
            bool result = false;
            // TOP 1 with ORDER BY Id DESC picks the newest active row when several exist. For
            // example, unrevoked Ids 4 and 9 for the same triple return 9.
            string sqlStatement =
                @"SELECT TOP 1 * 
                        FROM OidcConsentGrants 
                        WHERE [Partner Id] = @PartnerId 
                          AND [Client Id] = @ClientId 
                          AND [Subject] = @Subject 
                          AND [Revoked At] IS NULL 
                        ORDER BY [Id] DESC";

            if (conn.SqlConn == null)
                throw new Exception("TableOidcConsentGrant:SelectActiveByPartnerClientSubject()-> Connection is null");
            SqlCommand command = new SqlCommand(sqlStatement, conn.SqlConn);
            command.AddAndSetParameterInt("PartnerId", partnerId);
            command.AddAndSetParameterNVarchar("ClientId", clientId, 256);
            command.AddAndSetParameterNVarchar("Subject", subject, 256);

            try
            {
                if (conn.GetSqlTransaction() != null)
                    command.Transaction = conn.GetSqlTransaction();
                using SqlDataReader dataReader = command.ExecuteReader();
                // When no row matches, the properties keep whatever they held before and the
                // method returns false. Check the result before trusting the fields.
                if (dataReader.Read())
                {
                    result = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcConsentGrant:SelectActiveByPartnerClientSubject()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Replace the granted scope set on an existing row.
        /// </summary>
        public void Update(Connection conn)
        {
            // Setting Revoked At to NULL means updating a revoked grant also reinstates it. Only
            // Id and GrantedScopes reach the statement, so PartnerId, ClientId and Subject cannot
            // be changed here.
            string sqlStatement =
                @"UPDATE OidcConsentGrants 
                        SET [Granted Scopes] = @GrantedScopes, 
                            [Revoked At] = NULL, 
                            [Updated At] = SYSUTCDATETIME() 
                        WHERE [Id] = @Id";

            if (conn.SqlConn == null)
                throw new Exception("TableOidcConsentGrant:Update()-> Connection is null");
            SqlCommand command = new SqlCommand(sqlStatement, conn.SqlConn);
            // Passing false binds @Id from this.Id, which must already hold the row key. If the Id
            // matches no row, nothing changes and no error is raised, because the affected count
            // is discarded.
            SetParameters(command, false);

            try
            {
                if (conn.GetSqlTransaction() != null)
                    command.Transaction = conn.GetSqlTransaction();
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableOidcConsentGrant:Update()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        /// <summary>
        /// Revoke all active grants for a subject.
        /// </summary>
        public static int RevokeAllForSubject(Connection conn, int partnerId, string subject)
        {
            int rows = 0;
            // The filter uses only partner and subject, so grants for every client under that
            // partner are revoked. Rows already revoked keep their original timestamp, and the
            // return is 0 when nothing was active.
            string sqlStatement =
                @"UPDATE OidcConsentGrants 
                        SET [Revoked At] = SYSUTCDATETIME() 
                        WHERE [Partner Id] = @PartnerId AND [Subject] = @Subject AND [Revoked At] IS NULL";

            if (conn.SqlConn == null)
                throw new Exception("TableOidcConsentGrant:RevokeAllForSubject()-> Connection is null");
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
                throw new Exception("Error in TableOidcConsentGrant:RevokeAllForSubject()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
            return rows;
        }

        /// <summary>
        /// Column names contain spaces and must match the table exactly. An unknown name makes the
        /// reader indexer throw, and the calling method wraps that exception.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            this.Id            = dataReader["Id"].ToInt32();
            this.PartnerId     = dataReader["Partner Id"].ToInt32();
            this.ClientId      = dataReader["Client Id"].ToNullableString();
            this.Subject       = dataReader["Subject"].ToNullableString();
            this.GrantedScopes = dataReader["Granted Scopes"].ToNullableString();
            this.CreatedAt     = dataReader.GetValueOrDefault<DateTime?>("Created At");
            this.UpdatedAt     = dataReader.GetValueOrDefault<DateTime?>("Updated At");
            this.RevokedAt     = dataReader.GetValueOrDefault<DateTime?>("Revoked At");
        }

        private void SetParameters(SqlCommand command, bool isAdd)
        {
            if (!isAdd)
                command.AddAndSetParameterInt("Id", Id);
            command.AddAndSetParameterInt("PartnerId",      PartnerId);
            command.AddAndSetParameterNVarchar("ClientId",  ClientId, 256);
            command.AddAndSetParameterNVarchar("Subject",   Subject, 256);
            command.AddAndSetParameterNVarchar("GrantedScopes", GrantedScopes, 1000, true);
        }
    }
}
