/*
 * Maps one row of the OidcClients table to an object, with instance methods that insert, load,
 * update and delete that row, and a static method that loads every row for a partner. Each method
 * builds a SqlCommand on conn.SqlConn, enlists it in the transaction from
 * conn.GetSqlTransaction(1) when there is one, runs it, and disposes it in a finally block. All
 * reads fill the object through ReadDataReader, and both writes bind values through SetParameters.
 * Add stores the identity the database generates in Id, which Select, Update and Delete then use
 * as their key. Failures are rethrown as a plain Exception whose message starts with the method
 * name, and only the original message is kept.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database {
    /// <summary>
    /// Represents a row in the OidcClients table. One row per relying party
    /// (client) registered to a particular partner.
    /// </summary>
    public class TableOidcClient {
        // Security hardening flags. PKCE and the consent screen are required
        // by default.
        public bool RequirePkce { get; set; } = true;
        /// <summary>
        /// These defaults apply only to objects built in code. ReadDataReader overwrites both flags
        /// and Enabled from the row, so a loaded client always shows the stored values.
        /// </summary>
        public bool RequireConsent { get; set; } = true;

        /// <summary>
        /// A client passed to Add without Enabled being set is inserted as enabled, because
        /// SetParameters binds this value as it stands.
        /// </summary>
        public bool Enabled { get; set; } = true;

        // --------------------------------------------------------------------
        // CRUD
        // --------------------------------------------------------------------

        public void Add(Connection conn) {
            // The column list and the VALUES list must stay in the same order, and each @name must
            // match a parameter added in SetParameters. Created At and Updated At are not listed,
            // so the table supplies them on insert. SET @Id = SCOPE_IDENTITY() writes the identity
            // generated by this INSERT into the output parameter.
            string sql = @"INSERT INTO OidcClients ([Partner Id],
                                                 [Client Id],
                                                 [Client Secret Hash],
                                                 [Client Secret Salt],
                                                 [Client Name],
                                                 [Redirect Uris],
                                                 [Post Logout Redirect Uris],
                                                 [Allowed Scopes],
                                                 [Allowed Grant Types],
                                                 [Require Pkce],
                                                 [Require Consent],
                                                 [Access Token Lifetime Secs],
                                                 [Id Token Lifetime Secs],
                                                 [Refresh Token Lifetime Secs],
                                                 [Absolute Session Lifetime Secs],
                                                 [Acr Multi Factor],
                                                 [Acr Single Factor],
                                                 [Override Request Acr],
                                                 [Ip Whitelist],
                                                 [Fapi Mode],
                                                 [Request Object Jwks Uri],
                                                 [Backchannel Logout Uri],
                                                 [Frontchannel Logout Uri],
                                                 [Enabled])
                        VALUES (@PartnerId,
                                @ClientId,
                                @ClientSecretHash,
                                @ClientSecretSalt,
                                @ClientName,
                                @RedirectUris,
                                @PostLogoutRedirectUris,
                                @AllowedScopes,
                                @AllowedGrantTypes,
                                @RequirePkce,
                                @RequireConsent,
                                @AccessTokenLifetimeSecs,
                                @IdTokenLifetimeSecs,
                                @RefreshTokenLifetimeSecs,
                                @AbsoluteSessionLifetimeSecs,
                                @AcrMultiFactor,
                                @AcrSingleFactor,
                                @OverrideRequestAcr,
                                @IpWhitelist,
                                @FapiMode,
                                @RequestObjectJwksUri,
                                @BackchannelLogoutUri,
                                @FrontchannelLogoutUri,
                                @Enabled)
                        SET @Id = SCOPE_IDENTITY();";

            // tryCount counts only duplicate-key failures. Trace: the first 2601 error sets it to
            // 1 and the loop runs again. The eleventh such error sets it to 11, which is greater
            // than 10, so the method throws. Add therefore makes at most 11 attempts.
            int tryCount = 0;
            bool done = false;
            while (!done) {
                // Each pass assumes success. Only the SqlException handler clears done, so any
                // other path leaves the loop after one pass.
                done = true;

                if (conn.SqlConn == null)  {
                    throw new Exception("TableOidcClient:Add()-> Connection is null");
                }

                // A new command is built on every pass because the finally block disposes the
                // previous one, including after a failed attempt.
                SqlCommand command = new SqlCommand(sql, conn.SqlConn);

                // Parameters
                SqlParameter paramId = new SqlParameter("@Id", SqlDbType.Int);
                // The Output direction lets the value set by SCOPE_IDENTITY be read back after
                // execution.
                paramId.Direction = ParameterDirection.Output;

                command.Parameters.Add(paramId);

                // isAdd is true, so SetParameters does not add its own @Id. The output parameter
                // above already uses that name.
                SetParameters(command, true);

                try {
                    // When the connection has an open local transaction, ADO.NET rejects any
                    // command that is not assigned to it. The same check and assignment is
                    // repeated in every method below.
                    if (conn.GetSqlTransaction(1) != null) {
                        command.Transaction = conn.GetSqlTransaction(1);
                    }

                    // Execute the command
                    command.ExecuteScalar();

                    // The batch returns no result set, so the new key is read from the output
                    // parameter and not from ExecuteScalar's return value.
                    this.Id = (int)(paramId.Value);
                }
                catch (SqlException sqlEx) {
                    // Clearing done matters only for error 2601. Every other SqlException is
                    // rethrown just below, which ends the loop.
                    done = false;

                    string msg = "Error in TableOidcClient:Add()-> " + sqlEx.Message;

                    // 2601 is a duplicate row violating a UNIQUE KEY index
                    if (sqlEx.Number == 2601) {
                        tryCount++;
                        if (tryCount > 10) {
                            throw new Exception(msg);
                        }
                    }
                    else {
                        // A SqlException with any other number fails at once. Exceptions that are
                        // not SqlException are not caught here and propagate unchanged.
                        throw new Exception(msg);
                    }
                }
                finally {
                    command.Dispose();
                }
            }
        }

        public bool Select(Connection conn, string sql = null) {
            // The method returns false when no row matches. In that case ReadDataReader is never
            // called and every property keeps its earlier value.
            bool returnVal = false;

            string sqlSelect = @"SELECT * 
                                     FROM OidcClients 
                                     WHERE [Id] = @Id";

            if (sql.IsNullOrEmpty() == true) {
                sql = sqlSelect;
            }

            if (conn.SqlConn == null)  {
                throw new Exception("TableOidcClient:Select()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);

            // Parameters
            command.AddAndSetParameterInt("Id", this.Id);

            try {
                if (conn.GetSqlTransaction(1) != null) {
                    command.Transaction = conn.GetSqlTransaction(1);
                }

                // Execute the statement
                using SqlDataReader dataReader = command.ExecuteReader();

                // Only the first row is read. If a custom query returns more rows, the rest are
                // ignored.
                if (dataReader.Read() == true) {
                    returnVal = true;
                    ReadDataReader(dataReader);
                }

                dataReader.Close();
            }
            catch (Exception ex) {
                // Any failure inside the try, from the reader or from ReadDataReader, is rewrapped
                // with this method's prefix. The null-connection check sits outside the try, so
                // its message is not wrapped.
                throw new Exception("Error in TableOidcClient:Select()-> " + ex.Message);
            }
            finally {
                command.Dispose();
            }

            return returnVal;
        }

        /// <summary>
        /// Looks up a client by the (partner, client id) pair.
        /// </summary>
        public bool SelectByPartnerIdAndClientId(Connection conn, int partnerId, string clientId) {
            // The method returns true and fills the object from the first row where both keys
            // match. When nothing matches, it returns false and leaves the object untouched.
            bool returnVal = false;

            string sqlSelect = @"SELECT * 
                        FROM OidcClients 
                        WHERE [Partner Id] = @PartnerId AND [Client Id] = @ClientId";

            if (conn.SqlConn == null)  {
                throw new Exception("TableOidcClient:SelectByPartnerIdAndClientId()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sqlSelect, conn.SqlConn);

            // Parameters
            command.AddAndSetParameterInt("PartnerId", partnerId);
            // ClientId is bound with size 256 here and in SetParameters. Keep the two in step so
            // lookups and writes treat the value the same way.
            command.AddAndSetParameterNVarchar("ClientId", clientId, 256);

            try {
                if (conn.GetSqlTransaction(1) != null) {
                    command.Transaction = conn.GetSqlTransaction(1);
                }

                using SqlDataReader dataReader = command.ExecuteReader();

                if (dataReader.Read() == true) {
                    returnVal = true;
                    ReadDataReader(dataReader);
                }

                dataReader.Close();
            }
            catch (Exception ex) {
                throw new Exception("Error in TableOidcClient:SelectByPartnerIdAndClientId()-> " + ex.Message);
            }
            finally {
                command.Dispose();
            }

            return returnVal;
        }

        /// <summary>
        /// Returns every client registered to the given partner.
        /// </summary>
        public static List<TableOidcClient> SelectListByPartnerId(Connection conn, int partnerId) {
            // Returns an empty list, never null, when the partner has no clients. Rows come back
            // sorted by Client Name and then Client Id, and SQL Server sorts NULL names first.
            List<TableOidcClient> returnList = new List<TableOidcClient>();

            string sqlSelect = @"SELECT * 
                        FROM OidcClients 
                        WHERE [Partner Id] = @PartnerId 
                        ORDER BY [Client Name], [Client Id]";

            if (conn.SqlConn == null)  {
                throw new Exception("TableOidcClient:SelectListByPartnerId()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sqlSelect, conn.SqlConn);

            // Parameters
            command.AddAndSetParameterInt("PartnerId", partnerId);

            try {
                if (conn.GetSqlTransaction(1) != null) {
                    command.Transaction = conn.GetSqlTransaction(1);
                }

                using SqlDataReader dataReader = command.ExecuteReader();

                while (dataReader.Read() == true) {
                    // Each row gets a new instance. ReadDataReader then overwrites the
                    // RequirePkce, RequireConsent and Enabled defaults from the row.
                    TableOidcClient oidcClient = new TableOidcClient();
                    oidcClient.ReadDataReader(dataReader);
                    returnList.Add(oidcClient);
                }

                dataReader.Close();
            }
            catch (Exception ex) {
                throw new Exception("Error in TableOidcClient:SelectListByPartnerId()-> " + ex.Message);
            }
            finally {
                command.Dispose();
            }

            return returnList;
        }

        /// <summary>
        /// Every column, including Partner Id and Client Id, is written from the current property
        /// values. An object that was not first filled by a Select therefore writes its defaults
        /// and nulls over the stored row. Updated At is set to the server's UTC time, and Created
        /// At is left as it is. If no row has this Id, nothing changes and no error is raised.
        /// </summary>
        public void Update(Connection conn) {
            string sql = @"UPDATE OidcClients 
                        SET [Partner Id] = @PartnerId, 
                            [Client Id] = @ClientId, 
                            [Client Secret Hash] = @ClientSecretHash, 
                            [Client Secret Salt] = @ClientSecretSalt, 
                            [Client Name] = @ClientName, 
                            [Redirect Uris] = @RedirectUris, 
                            [Post Logout Redirect Uris] = @PostLogoutRedirectUris, 
                            [Allowed Scopes] = @AllowedScopes, 
                            [Allowed Grant Types] = @AllowedGrantTypes, 
                            [Require Pkce] = @RequirePkce, 
                            [Require Consent] = @RequireConsent, 
                            [Access Token Lifetime Secs] = @AccessTokenLifetimeSecs, 
                            [Id Token Lifetime Secs] = @IdTokenLifetimeSecs, 
                            [Refresh Token Lifetime Secs] = @RefreshTokenLifetimeSecs, 
                            [Absolute Session Lifetime Secs] = @AbsoluteSessionLifetimeSecs, 
                            [Acr Multi Factor] = @AcrMultiFactor, 
                            [Acr Single Factor] = @AcrSingleFactor, 
                            [Override Request Acr] = @OverrideRequestAcr, 
                            [Ip Whitelist] = @IpWhitelist, 
                            [Fapi Mode] = @FapiMode, 
                            [Request Object Jwks Uri] = @RequestObjectJwksUri, 
                            [Backchannel Logout Uri] = @BackchannelLogoutUri, 
                            [Frontchannel Logout Uri] = @FrontchannelLogoutUri, 
                            [Enabled] = @Enabled, 
                            [Updated At] = SYSUTCDATETIME() 
                        WHERE [Id] = @Id";

            if (conn.SqlConn == null)  {
                throw new Exception("TableOidcClient:Update()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);

            // isAdd is false, so SetParameters adds @Id as an input for the WHERE clause.
            SetParameters(command, false);

            try {
                if (conn.GetSqlTransaction(1) != null) {
                    command.Transaction = conn.GetSqlTransaction(1);
                }

                command.ExecuteNonQuery();
            }
            catch (Exception ex) {
                throw new Exception("Error in TableOidcClient:Update()-> " + ex.Message);
            }
            finally {
                command.Dispose();
            }
        }

        /// <summary>
        /// Deletes by Id alone. A missing row is not an error, and the object's properties are left
        /// as they were after the delete.
        /// </summary>
        public void Delete(Connection conn) {
            string sql = @"DELETE FROM OidcClients WHERE [Id] = @Id";

            if (conn.SqlConn == null)  {
                throw new Exception("TableOidcClient:Delete()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);

            // Parameters
            command.AddAndSetParameterInt("Id", this.Id);

            try {
                if (conn.GetSqlTransaction(1) != null) {
                    command.Transaction = conn.GetSqlTransaction(1);
                }

                command.ExecuteNonQuery();
            }
            catch (Exception ex) {
                throw new Exception("Error in TableOidcClient:Delete()-> " + ex.Message);
            }
            finally {
                command.Dispose();
            }
        }

        /// <summary>
        /// Reads columns by their table names, spaces included, so renaming a column means changing
        /// both this method and the SQL text above. Id and PartnerId are read as plain ints. Text
        /// columns and lifetime columns may come back as null.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader) {
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["Partner Id"].ToInt32();

            ClientId = dataReader["Client Id"].ToNullableString();
            ClientSecretHash = dataReader["Client Secret Hash"].ToNullableString();
            ClientSecretSalt = dataReader["Client Secret Salt"].ToNullableString();
            ClientName = dataReader["Client Name"].ToNullableString();

            RedirectUris = dataReader["Redirect Uris"].ToNullableString();
            PostLogoutRedirectUris = dataReader["Post Logout Redirect Uris"].ToNullableString();
            AllowedScopes = dataReader["Allowed Scopes"].ToNullableString();
            AllowedGrantTypes = dataReader["Allowed Grant Types"].ToNullableString();
            RequirePkce = dataReader["Require Pkce"].ToBoolean();
            RequireConsent = dataReader["Require Consent"].ToBoolean();

            AccessTokenLifetimeSecs = dataReader["Access Token Lifetime Secs"].ToNullableInt();
            IdTokenLifetimeSecs = dataReader["Id Token Lifetime Secs"].ToNullableInt();
            RefreshTokenLifetimeSecs = dataReader["Refresh Token Lifetime Secs"].ToNullableInt();
            AbsoluteSessionLifetimeSecs = dataReader["Absolute Session Lifetime Secs"].ToNullableInt();

            AcrMultiFactor = dataReader["Acr Multi Factor"].ToNullableString();
            AcrSingleFactor = dataReader["Acr Single Factor"].ToNullableString();
            OverrideRequestAcr = dataReader["Override Request Acr"].ToBoolean();

            IpWhitelist = dataReader["Ip Whitelist"].ToNullableString();
            FapiMode = dataReader["Fapi Mode"].ToBoolean();

            RequestObjectJwksUri = dataReader["Request Object Jwks Uri"].ToNullableString();

            BackchannelLogoutUri = dataReader["Backchannel Logout Uri"].ToNullableString();
            FrontchannelLogoutUri = dataReader["Frontchannel Logout Uri"].ToNullableString();

            Enabled = dataReader["Enabled"].ToBoolean();

            // The audit columns are only ever read. Neither Add nor Update binds them, and Update
            // sets Updated At in its own SQL.
            CreatedAt = dataReader.GetValueOrDefault<DateTime?>("Created At", null);
            UpdatedAt = dataReader.GetValueOrDefault<DateTime?>("Updated At", null);
        }

        // Set all of the query parameters.
        private void SetParameters(SqlCommand command, bool isAdd) {
            // @Id is added only for Update, because Add has already declared @Id as an output
            // parameter. Adding it twice would repeat the parameter name.
            if (isAdd == false) {
                command.AddAndSetParameterInt("Id", this.Id);
            }

            command.AddAndSetParameterInt("PartnerId", this.PartnerId);

            // ClientId is the one text value bound without the trailing true argument that every
            // other nvarchar here passes.
            command.AddAndSetParameterNVarchar("ClientId", this.ClientId, 256);
            command.AddAndSetParameterNVarchar("ClientSecretHash", this.ClientSecretHash, 512, true);
            command.AddAndSetParameterNVarchar("ClientSecretSalt", this.ClientSecretSalt, 256, true);
            command.AddAndSetParameterNVarchar("ClientName", this.ClientName, 256, true);

            // The list-like fields (RedirectUris, PostLogoutRedirectUris and IpWhitelist) are
            // bound with size -1, which SqlClient uses for a max-length nvarchar. The other text
            // values have fixed sizes.
            command.AddAndSetParameterNVarchar("RedirectUris", this.RedirectUris, -1, true);
            command.AddAndSetParameterNVarchar("PostLogoutRedirectUris", this.PostLogoutRedirectUris, -1, true);
            command.AddAndSetParameterNVarchar("AllowedScopes", this.AllowedScopes, 1000, true);
            command.AddAndSetParameterNVarchar("AllowedGrantTypes", this.AllowedGrantTypes, 256, true);
            // The four bool properties (RequirePkce, RequireConsent, OverrideRequestAcr and
            // FapiMode) plus Enabled are bound as bit values.
            command.AddAndSetParameterBit("RequirePkce", this.RequirePkce);
            command.AddAndSetParameterBit("RequireConsent", this.RequireConsent);

            // The lifetimes are nullable ints and are passed with the same trailing true argument
            // as the optional text values.
            command.AddAndSetParameterInt("AccessTokenLifetimeSecs", this.AccessTokenLifetimeSecs, true);
            command.AddAndSetParameterInt("IdTokenLifetimeSecs", this.IdTokenLifetimeSecs, true);
            command.AddAndSetParameterInt("RefreshTokenLifetimeSecs", this.RefreshTokenLifetimeSecs, true);
            command.AddAndSetParameterInt("AbsoluteSessionLifetimeSecs", this.AbsoluteSessionLifetimeSecs, true);

            command.AddAndSetParameterNVarchar("AcrMultiFactor", this.AcrMultiFactor, 256, true);
            command.AddAndSetParameterNVarchar("AcrSingleFactor", this.AcrSingleFactor, 256, true);
            command.AddAndSetParameterBit("OverrideRequestAcr", this.OverrideRequestAcr);

            command.AddAndSetParameterNVarchar("IpWhitelist", this.IpWhitelist, -1, true);
            command.AddAndSetParameterBit("FapiMode", this.FapiMode);

            command.AddAndSetParameterNVarchar("RequestObjectJwksUri", this.RequestObjectJwksUri, 2048, true);
            command.AddAndSetParameterNVarchar("BackchannelLogoutUri", this.BackchannelLogoutUri, 2048, true);
            command.AddAndSetParameterNVarchar("FrontchannelLogoutUri", this.FrontchannelLogoutUri, 2048, true);
            command.AddAndSetParameterBit("Enabled", this.Enabled);
        }

        // Client identity
        public int Id { get; set; }                      // "Id"
        /// <summary>
        /// Client Id is looked up together with this value in SelectByPartnerIdAndClientId, and
        /// SelectListByPartnerId filters on it alone.
        /// </summary>
        public int PartnerId { get; set; }               // "Partner Id"
        public string ClientId { get; set; }             // "Client Id"
        /// <summary>
        /// Add and Update store the hash and salt strings exactly as set. No hashing or checking
        /// happens in this class.
        /// </summary>
        public string ClientSecretHash { get; set; }     // "Client Secret Hash"
        public string ClientSecretSalt { get; set; }     // "Client Secret Salt"
        public string ClientName { get; set; }           // "Client Name"

        // Authorization / redirect config
        public string RedirectUris { get; set; }         // "Redirect Uris"
        /// <summary>
        /// Stored as one string. This class neither splits it nor checks its format.
        /// </summary>
        public string PostLogoutRedirectUris { get; set; } // "Post Logout Redirect Uris"
        public string AllowedScopes { get; set; }        // "Allowed Scopes"

        public string AllowedGrantTypes { get; set; }    // "Allowed Grant Types"

        // Token / session lifetimes
        public int? AccessTokenLifetimeSecs { get; set; } // "Access Token Lifetime Secs"
        /// <summary>
        /// A null lifetime here comes from a NULL column and is written back as NULL by Update.
        /// </summary>
        public int? IdTokenLifetimeSecs { get; set; }     // "Id Token Lifetime Secs"
        public int? RefreshTokenLifetimeSecs { get; set; } // "Refresh Token Lifetime Secs"
        public int? AbsoluteSessionLifetimeSecs { get; set; } // "Absolute Session Lifetime Secs"

        // ACR values per client
        public string AcrMultiFactor { get; set; }       // "Acr Multi Factor"
        public string AcrSingleFactor { get; set; }      // "Acr Single Factor"
        /// <summary>
        /// Read and written as a bit like the other flags. This class does nothing else with it.
        /// </summary>
        public bool OverrideRequestAcr { get; set; }     // "Override Request Acr"

        // Security restrictions
        public string IpWhitelist { get; set; }          // "Ip Whitelist"
        /// <summary>
        /// FapiMode is persisted only; no code here acts on it.
        /// </summary>
        public bool FapiMode { get; set; }               // "Fapi Mode"

        // Request object / key material
        public string RequestObjectJwksUri { get; set; } // "Request Object Jwks Uri"

        // Back-channel / front-channel logout endpoints (receiver URIs)
        public string BackchannelLogoutUri { get; set; } // "Backchannel Logout Uri"
        /// <summary>
        /// Both logout URIs are bound with the same 2048 size as RequestObjectJwksUri.
        /// </summary>
        public string FrontchannelLogoutUri { get; set; } // "Frontchannel Logout Uri"

        // Audit columns (nullable).
        public DateTime? CreatedAt { get; set; } // "Created At"
        /// <summary>
        /// Filled only by the Select methods. It stays null on an object that has just been added
        /// or updated until it is loaded again.
        /// </summary>
        public DateTime? UpdatedAt { get; set; } // "Updated At"
    }
}
