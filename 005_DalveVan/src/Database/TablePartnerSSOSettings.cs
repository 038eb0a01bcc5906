/*
 * Maps one row of the PartnerSSOSettings table to an object and moves it to and from SQL Server
 * through the Connection wrapper's SqlConn. Add inserts the current property values and stores the
 * new identity in Id. Select and SelectByPartnerId load the first matching row into the properties
 * through ReadDataReader. Update writes every column back to the row whose key is Id.
 * SetParameters and ReadDataReader hold the mapping between properties and the bracketed column
 * names, so a column added to one must also be added to the other and to the SQL texts. Each
 * command joins the connection's transaction when GetSqlTransaction(1) returns one.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using DalveVan.Extensions;

namespace DalveVan.Database
{
    public class TablePartnerSSOSettings
    {   
        #region Properties
        public short? AllowChangePassword { get; set; }
        public short? AllowSingleFactor { get; set; }
        public short? AllowSSO { get; set; }
        public int Id { get; set; }
        public string LogoURL { get; set; }
        public int? PartnerId { get; set; }
        public int? SingleFactorAuthEngine { get; set; }
        public string SingleFactorEndpoint { get; set; }
        public string SSOCert { get; set; }
        public string SSOCertPublic { get; set; }
        public string SSOPassword { get; set; }
        public int? TwoFactorAuthEngine { get; set; }
        public string TwoFactorEndpoint { get; set; }
        #endregion Properties

        #region SQL Transactions
        public void Add(Connection conn)
        {
            // The trailing SET copies the identity produced by this INSERT into the @Id output
            // parameter, which is how Add learns the new key without reading a result set.
            string sqlStr = @"INSERT INTO PartnerSSOSettings ([Partner Id],
                                                        [Allow Single Factor],
                                                        [Allow SSO],
                                                        [Logo URL],
                                                        [Allow Change Password],
                                                        [SSO PW],
                                                        [SSO Cert],
                                                        [SSO Cert Public],
                                                        [2F Auth Engine],
                                                        [2F Endpoint],
                                                        [1F Auth Engine],
                                                        [1F Endpoint])
                        VALUES (@PartnerId,
                                @AllowSingleFactor,
                                @AllowSSO,
                                @LogoURL,
                                @AllowChangePassword,
                                @SSOPassword,
                                @SSOCert,
                                @SSOCertPublic,
                                @TwoFactorAuthEngine,
                                @TwoFactorEndpoint,
                                @SingleFactorAuthEngine,
                                @SingleFactorEndpoint)
                        SET @Id = SCOPE_IDENTITY();";
            // count tracks duplicate-key failures. cont is left false only when an attempt hits
            // error 2601, so the loop runs again with a freshly built command. Trace: failures one
            // to ten each retry, and the eleventh makes count 11 and throws, so at most eleven
            // attempts are made.
            int count = 0;
            bool cont = false;

            while (!cont)
            {
                cont = true;

                if (conn.SqlConn == null){ throw new Exception("TablePartnerSSOSettings:Add()-> Connection is null"); }
                using (SqlCommand command = new SqlCommand(sqlStr, conn.SqlConn))
                {
                    // The output parameter is added before SetParameters, which is called with
                    // isAdd true so that no second @Id input is added beside it.
                    SqlParameter parameter = new SqlParameter("@Id", SqlDbType.Int);
                    parameter.Direction = ParameterDirection.Output;
                    command.Parameters.Add(parameter);

                    SetParameters(command, true);

                    try
                    {
                        if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }

                        // ExecuteScalar's return value is discarded. The key arrives only through
                        // the output parameter, and the cast relies on the INSERT having succeeded
                        // so that the parameter holds an int.
                        command.ExecuteScalar();
                        Id = (int)parameter.Value;
                    }
                    catch (SqlException sqlEx)
                    {
                        // Only SqlException is caught here, so any other exception, such as one
                        // from the cast above, propagates unwrapped. Errors other than 2601 are
                        // rethrown at once as a plain Exception that carries just the message.
                        cont = false;
                        string strErr = "Error in TablePartnerSSOSettings:Add()-> " + sqlEx.Message;

                        if (sqlEx.Number == 2601) //Duplicate key
                        {
                            count++;
                            if (count > 10) { throw new Exception(strErr); }
                        }
                        else { throw new Exception(strErr); }
                    }
                }
            }
        }
        public bool Select(Connection conn, string sql)
        {
            bool isFound = false;
            string sqlStr = @"SELECT * 
                                     FROM PartnerSSOSettings 
                                     WHERE [Id] = @Id";
            // When sql.IsNullOrEmpty() holds, the lookup by Id is used. A caller's own query still
            // receives the @Id parameter and must return every column ReadDataReader reads, or
            // reading the row fails and is reported through the catch below.
            if (sql.IsNullOrEmpty()) { sql = sqlStr; }

            if (conn.SqlConn == null){ throw new Exception("TablePartnerSSOSettings:Select()-> Connection is null"); }
            using (SqlCommand command = new SqlCommand(sql, conn.SqlConn))
            {
                command.AddAndSetParameterInt("Id", Id);

                try
                {
                    if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }

                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        // Only the first row is read. When none matches, isFound stays false and
                        // the properties keep their earlier values.
                        if (dataReader.Read())
                        {
                            isFound = true;
                            ReadDataReader(dataReader);
                        }

                        dataReader.Close();
                    }
                }
                catch (Exception ex)
                {

                    // The original exception is not kept as InnerException; only its Message
                    // survives in the new text.
                    throw new Exception("Error in TablePartnerSSOSettings:Select()-> " + ex.Message);
                }
            }

            return isFound;
        }
        public bool SelectByPartnerId(Connection conn, int partnerId)
        {
            bool isFound = false;
            string sqlStr = @"SELECT * 
                        FROM PartnerSSOSettings 
                        WHERE [Partner Id] = @PartnerId";

            if (conn.SqlConn == null) { throw new Exception("TablePartnerSSOSettings:SelectByPartnerId()-> Connection is null"); }
            using (SqlCommand command = new SqlCommand(sqlStr, conn.SqlConn))
            {
                command.AddAndSetParameterInt("PartnerId", partnerId, true);

                try
                {
                    if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }

                    using SqlDataReader dataReader = command.ExecuteReader();

                    // With no ORDER BY, if several rows share the partner id, the server decides
                    // which one is loaded here.
                    if (dataReader.Read())
                    {
                        isFound = true;
                        ReadDataReader(dataReader);
                    }

                    dataReader.Close();
                }
                catch (Exception ex)

                {
                    throw new Exception("Error in TablePartnerSSOSettings:SelectByPartnerId()-> " + ex.Message);
                }
            }

            return isFound;
        }
        public void Update(Connection conn)
        {
            string sqlStr = @"UPDATE PartnerSSOSettings 
                        SET [Partner Id] = @PartnerId, 
                            [Allow Single Factor] = @AllowSingleFactor, 
                            [Allow SSO] = @AllowSSO, 
                            [Logo URL] = @LogoURL, 
                            [Allow Change Password] = @AllowChangePassword, 
                            [SSO PW] = @SSOPassword, 
                            [SSO Cert] = @SSOCert, 
                            [SSO Cert Public] = @SSOCertPublic, 
                            [2F Auth Engine] = @TwoFactorAuthEngine, 
                            [2F Endpoint] = @TwoFactorEndpoint, 
                            [1F Auth Engine] = @SingleFactorAuthEngine, 
                            [1F Endpoint] = @SingleFactorEndpoint 
                        WHERE Id = @Id";
            if (conn.SqlConn == null){ throw new Exception("TablePartnerSSOSettings:Update()-> Connection is null"); }
            using (SqlCommand command = new SqlCommand(sqlStr, conn.SqlConn))
            {
                // isAdd false adds @Id for the WHERE clause, alongside the same twelve column
                // parameters that Add uses.
                SetParameters(command, false);

                try

                {
                    if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }

                    // The affected-row count is ignored, so an Id that matches no row completes
                    // without error.
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in TablePartnerSSOSettings:Update()-> " + ex.Message);
                }
            }
        }
        #endregion SQL Transactions

        #region Read/ Set Methods
        /// <summary>
        /// Reads by column name, so the reader must come from a query that returns these exact
        /// names. Id is read with ToInt32 and every other column with a nullable conversion.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["Partner Id"].ToNullableInt();
            AllowSingleFactor = dataReader["Allow Single Factor"].ToNullableInt16();
            AllowSSO = dataReader["Allow SSO"].ToNullableInt16();
            LogoURL = dataReader["Logo URL"].ToNullableString();
            AllowChangePassword = dataReader["Allow Change Password"].ToNullableInt16();
            SSOPassword = dataReader["SSO PW"].ToNullableString();
            SSOCert = dataReader["SSO Cert"].ToNullableString();
            SSOCertPublic = dataReader["SSO Cert Public"].ToNullableString();
            TwoFactorAuthEngine = dataReader["2F Auth Engine"].ToNullableInt();
            TwoFactorEndpoint = dataReader["2F Endpoint"].ToNullableString();
            SingleFactorAuthEngine = dataReader["1F Auth Engine"].ToNullableInt();
            SingleFactorEndpoint = dataReader["1F Endpoint"].ToNullableString();
        }
        /// <summary>
        /// Parameter names must match the placeholders in both the INSERT and the UPDATE text. The
        /// string parameters carry fixed lengths: 200 for the URL and endpoints, 100 for the
        /// password, and 5000 and 2000 for the two certificates.
        /// </summary>
        private void SetParameters(SqlCommand command, bool isAdd)
        {
            if (isAdd == false) { command.AddAndSetParameterInt("Id", Id); }
            command.AddAndSetParameterInt("PartnerId", PartnerId, true);
            command.AddAndSetParameterSmallInt("AllowSingleFactor", AllowSingleFactor, true);
            command.AddAndSetParameterSmallInt("AllowSSO", AllowSSO, true);
            command.AddAndSetParameterNVarchar("LogoURL", LogoURL, 200, true);
            command.AddAndSetParameterSmallInt("AllowChangePassword", AllowChangePassword, true);
            command.AddAndSetParameterVarchar("SSOPassword", SSOPassword, 100, true);
            command.AddAndSetParameterVarchar("SSOCert", SSOCert, 5000, true);
            command.AddAndSetParameterVarchar("SSOCertPublic", SSOCertPublic, 2000, true);
            command.AddAndSetParameterInt("TwoFactorAuthEngine", TwoFactorAuthEngine, true);
            command.AddAndSetParameterNVarchar("TwoFactorEndpoint", TwoFactorEndpoint, 200, true);
            command.AddAndSetParameterInt("SingleFactorAuthEngine", SingleFactorAuthEngine, true);
            command.AddAndSetParameterNVarchar("SingleFactorEndpoint", SingleFactorEndpoint, 200, true);
        }
        #endregion Read/ Set Methods
    }
}
