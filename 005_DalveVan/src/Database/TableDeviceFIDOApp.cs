/*
 * Maps rows of the DeviceFIDOApp table to and from the public properties of one object over a
 * shared Connection. Add and Update write every property through SetParameters, and Add reads the
 * new identity back into Id. The Select methods load the first matching row into the properties
 * through ReadDataReader and report whether one was found. GetDataSet fills and keeps a DataSet in
 * _dataSet, and GetDataSetRecord must be called afterwards to copy one of its rows into the
 * properties. Each command joins the transaction returned by conn.GetSqlTransaction(1) when that
 * is not null, and failures are rethrown as a plain Exception whose message names the method.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    public class TableDeviceFIDOApp
    {
        /// <summary>
        /// Holds the result of the most recent GetDataSet call so GetDataSetRecord can walk its
        /// rows. A clone made by CloneDeviceFidoApp shares the same DataSet object.
        /// </summary>
        DataSet _dataSet;
        public string AppIdECC256PublicCertB64 { get; set; }
        public string AppIdFriendlyName        { get; set; }
        public string AppIdHashB64             { get; set; }
        public string AttestationDERCert       { get; set; }
        public string ChallengeHashB64         { get; set; }
        /// <summary>
        /// Nullable, like PartnerUserId, and read with ToNullableInt in ReadDataReader, so a row
        /// can leave it without a value.
        /// </summary>
        public Int32? DeviceId                 { get; set; }
        /// <summary>
        /// Identity of the row: Add sets it from SCOPE_IDENTITY(), and Update uses it as the WHERE
        /// key.
        /// </summary>
        public Int32 Id                        { get; set; }
        public string KeyHandleB64             { get; set; }
        public Int32 LastCounter               { get; set; }
        public DateTime LastUpdateDate         { get; set; }
        public Int32 PartnerId                 { get; set; }
        public Int32? PartnerUserId            { get; set; }
        public string SessionIdB64             { get; set; }
        public Int32 State                     { get; set; }
        public string SupportedTransports      { get; set; }
        public string UserDefinedName          { get; set; }
        public string Version                  { get; set; }

        public void Add(Connection conn)
        {
            var sql = @"INSERT INTO DeviceFIDOApp ([Partner Id],
                                                   [Partner User Id],
                                                   [Device Id],
                                                   [KeyHandleB64],
                                                   [AppIdHashB64],
                                                   [AppIdECC256PublicCertB64],
                                                   [AttestationDERCert],
                                                   [AppId Friendly Name],
                                                   [Version],
                                                   [SessionIdB64],
                                                   [State],
                                                   [ChallengeHashB64],
                                                   [Last Update Date],
                                                   [Last Counter],
                                                   [User Defined Name],
                                                   [Supported Transports])
                        VALUES (@PartnerId,
                                @PartnerUserId,
                                @DeviceId,
                                @KeyHandleB64,
                                @AppIdHashB64,
                                @AppIdECC256PublicCertB64,
                                @AttestationDERCert,
                                @AppIdFriendlyName,
                                @Version,
                                @SessionIdB64,
                                @State,
                                @ChallengeHashB64,
                                @LastUpdateDate,
                                @LastCounter,
                                @UserDefinedName,
                                @SupportedTransports)
                        SET @Id = SCOPE_IDENTITY();";

            // numTries counts only duplicate-key failures. done is set true at the top of each
            // pass and back to false in the catch, so the loop repeats only after a caught
            // SqlException that did not throw.
            var numTries = 0;
            var done     = false;

            // If error 2601 occurs on every attempt, numTries reaches 11 on the eleventh failure
            // and that pass throws, so at most 11 executions are made. Any other SQL error throws
            // on the first failure.
            while (!done) {
                done = true;

                // Checked inside the loop, so each retry reads conn.SqlConn again.
                if (conn.SqlConn == null) {
                    throw new Exception("TableDeviceFIDOApp:Add()-> Connection is null");
                }

                // A fresh command and output parameter are built on every pass, and the finally
                // block disposes each one, so no command carries over between attempts.
                var command = new SqlCommand(sql, conn.SqlConn);
                var idParam = new SqlParameter("@Id", SqlDbType.Int) {Direction = ParameterDirection.Output};

                command.Parameters.Add(idParam);
                // isAdd true leaves out an input Id parameter, because @Id was already added above
                // as the output parameter.
                SetParameters(command, true);

                try {
                    if (conn.GetSqlTransaction(1) != null) {
                        command.Transaction = conn.GetSqlTransaction(1);
                    }

                    // The scalar return value is ignored; the identity is taken from the output
                    // parameter instead.
                    command.ExecuteScalar();
                    // An InvalidCastException from this cast is not a SqlException, so it passes
                    // the catch below without being wrapped.
                    Id = (Int32)idParam.Value;
                }
                catch (SqlException se) {
                    done = false;

                    var errorMsg = "Error in TableDeviceFIDOApp:Add()-> " + se.Message;

                    // 2601 is the SQL Server error for a duplicate key in a unique index. Only
                    // this error is retried, and the retry uses the same property values.
                    if (se.Number == 2601) {
                        numTries++;

                        if (numTries > 10) {
                            throw new Exception(errorMsg);
                        }
                    }
                    else {
                        // The thrown Exception carries only the message text, not the original
                        // SqlException or its error number.
                        throw new Exception(errorMsg);
                    }
                }
                finally {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: all properties and the _dataSet reference are
        /// copied, so the clone and the source point at the same DataSet.
        /// </summary>
        public TableDeviceFIDOApp CloneDeviceFidoApp()
        {
            return (TableDeviceFIDOApp)MemberwiseClone();
        }

        /// <summary>
        /// Runs sql as given, or SELECT * over the whole table when sql is null or empty. The
        /// result fills a table named Table0 in a new DataSet, which is returned and also kept in
        /// _dataSet. The text is executed without any parameters being added, so the caller
        /// supplies the complete statement.
        /// </summary>
        public DataSet GetDataSet(Connection conn, string sql)
        {
            // Reset first so that, when this call fails, an earlier result is not left in place
            // for GetDataSetRecord.
            _dataSet = null;

            if (sql.IsNullOrEmpty()) {
                sql = "SELECT * FROM DeviceFIDOApp";
            }

            if (conn.SqlConn == null) {
                throw new Exception("TableDeviceFIDOApp:GetDataSet()-> Connection is null");
            }

            var sqlDA = new SqlDataAdapter(sql, conn.SqlConn);

            try {
                if (conn.GetSqlTransaction(1) != null) {
                    sqlDA.SelectCommand.Transaction = conn.GetSqlTransaction(1);
                }

                _dataSet = new DataSet();
                // GetDataSetRecord looks the rows up under the name Table0, so both names must
                // stay the same.
                sqlDA.Fill(_dataSet, "Table0");
            }
            catch (Exception ex) {
                throw new Exception("Error in TableDeviceFIDOApp:GetDataSet()-> " + ex.Message);
            }
            finally {
                sqlDA.Dispose();
            }

            if (_dataSet == null) {
                throw new Exception("Error in TableDeviceFIDOApp:GetDataSet()-> Invalid Connection type.");
            }

            return _dataSet;
        }

        /// <summary>
        /// Copies row index of the kept Table0 into the properties and returns false when index is
        /// past the last row. Example: with 3 rows, indexes 0 to 2 return true, and index 3 fails
        /// the test 3 &gt; 2 and returns false. A column whose string form is empty is skipped;
        /// DBNull.ToString() gives an empty string, so a database NULL also leaves that property
        /// with the value it had before, for instance from a row read earlier.
        /// </summary>
        public bool GetDataSetRecord(int index)
        {
            // GetDataSet must run first on this same instance, because the rows come from
            // _dataSet.
            if (_dataSet == null) {
                throw new Exception("Error - Did not call GetDataSet() first.");
            }

            // Every column named below must exist in Table0, so a custom query passed to
            // GetDataSet needs all of these columns or the column lookup throws.
            var dataTable = _dataSet.Tables["Table0"];

            if (index > dataTable.Rows.Count - 1) {
                return false;
            }

            if (dataTable.Rows[index]["Id"].ToString().Length > 0) {
                Id = dataTable.Rows[index]["Id"].ToString().ToInt32();
            }

            if (dataTable.Rows[index]["Partner Id"].ToString().Length > 0) {
                PartnerId = dataTable.Rows[index]["Partner Id"].ToString().ToInt32();
            }

            if (dataTable.Rows[index]["Partner User Id"].ToString().Length > 0) {
                PartnerUserId = dataTable.Rows[index]["Partner User Id"].ToString().ToInt32();
            }

            if (dataTable.Rows[index]["Device Id"].ToString().Length > 0) {
                DeviceId = dataTable.Rows[index]["Device Id"].ToString().ToInt32();
            }

            if (dataTable.Rows[index]["KeyHandleB64"].ToString().Length > 0) {
                KeyHandleB64 = Convert.ToString(dataTable.Rows[index]["KeyHandleB64"].ToString());
            }

            if (dataTable.Rows[index]["AppIdHashB64"].ToString().Length > 0) {
                AppIdHashB64 = Convert.ToString(dataTable.Rows[index]["AppIdHashB64"].ToString());
            }

            if (dataTable.Rows[index]["AppIdECC256PublicCertB64"].ToString().Length > 0) {
                AppIdECC256PublicCertB64 = Convert.ToString(dataTable.Rows[index]["AppIdECC256PublicCertB64"].ToString());
            }

            if (dataTable.Rows[index]["AttestationDERCert"].ToString().Length > 0) {
                AttestationDERCert = Convert.ToString(dataTable.Rows[index]["AttestationDERCert"].ToString());
            }

            if (dataTable.Rows[index]["AppId Friendly Name"].ToString().Length > 0) {
                AppIdFriendlyName = Convert.ToString(dataTable.Rows[index]["AppId Friendly Name"].ToString());
            }

            if (dataTable.Rows[index]["Version"].ToString().Length > 0) {
                Version = Convert.ToString(dataTable.Rows[index]["Version"].ToString());
            }

            if (dataTable.Rows[index]["SessionIdB64"].ToString().Length > 0) {
                SessionIdB64 = Convert.ToString(dataTable.Rows[index]["SessionIdB64"].ToString());
            }

            if (dataTable.Rows[index]["State"].ToString().Length > 0) {
                State = dataTable.Rows[index]["State"].ToString().ToInt32();
            }

            if (dataTable.Rows[index]["ChallengeHashB64"].ToString().Length > 0) {
                ChallengeHashB64 = Convert.ToString(dataTable.Rows[index]["ChallengeHashB64"].ToString());
            }

            if (dataTable.Rows[index]["Last Update Date"].ToString().Length > 0) {
                // DateTime.Parse reads the text with the current culture, which is also the
                // culture ToString() used to produce it.
                LastUpdateDate = DateTime.Parse(dataTable.Rows[index]["Last Update Date"].ToString());
            }

            if (dataTable.Rows[index]["Last Counter"].ToString().Length > 0) {
                LastCounter = dataTable.Rows[index]["Last Counter"].ToString().ToInt32();
            }

            if (dataTable.Rows[index]["User Defined Name"].ToString().Length > 0) {
                UserDefinedName = Convert.ToString(dataTable.Rows[index]["User Defined Name"].ToString());
            }

            if (dataTable.Rows[index]["Supported Transports"].ToString().Length > 0) {
                SupportedTransports = Convert.ToString(dataTable.Rows[index]["Supported Transports"].ToString());
            }

            return true;
        }

        /// <summary>
        /// Loads the first row whose User Defined Name equals secretKeyName and whose partner,
        /// partner user and AppId Friendly Name equal the current PartnerId, PartnerUserId and
        /// AppIdFriendlyName, then returns whether one was found. Those three properties must be
        /// set before the call. On a match ReadDataReader overwrites every property; with no match
        /// the properties are left as they were.
        /// </summary>
        public bool SelectBySecretKeyNameByAppId(Connection conn, string secretKeyName)
        {
            var sql = @"SELECT * 
                        FROM DeviceFIDOApp 
                        WHERE [Partner Id] = @PartnerId 
                          AND [Partner User Id] = @PartnerUserId 
                          AND [User Defined Name] = @UserDefinedName 
                          AND [AppId Friendly Name] = @AppIdFriendlyName";

            var hasRows = false;

            if (conn.SqlConn == null) {
                throw new Exception("TableDeviceFIDOApp:SelectBySecretKeyNameByAppId()-> Connection is null");
            }

            var command = new SqlCommand(sql, conn.SqlConn);

            // The lengths 50 and 200 are the same ones SetParameters uses for these two text
            // columns.
            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId, true);
            command.AddAndSetParameterNVarchar("UserDefinedName", secretKeyName, 50, true);
            command.AddAndSetParameterNVarchar("AppIdFriendlyName", AppIdFriendlyName, 200, true);

            try {
                if (conn.GetSqlTransaction(1) != null) {
                    command.Transaction = conn.GetSqlTransaction(1);
                }

                using var dr = command.ExecuteReader();

                // Only the first row is read. The query has no ORDER BY, so when several rows
                // match, which one is loaded depends on the order the server returns.
                if (dr.Read()) {
                    hasRows = true;
                    ReadDataReader(dr);
                }

                dr.Close();
            }
            catch (Exception ex) {
                throw new Exception("Error in TableDeviceFIDOApp:SelectBySecretKeyNameByAppId()-> " + ex.Message);
            }
            finally {
                command.Dispose();
            }

            return hasRows;
        }

        /// <summary>
        /// Matches on the partnerId and sessionId arguments rather than on the properties, so it
        /// can be called on a fresh instance. The first match is loaded through ReadDataReader, and
        /// the return value tells whether any row matched.
        /// </summary>
        public bool SelectBySessionId(Connection conn, int partnerId, string sessionId)
        {
            var sql = @"SELECT * 
                        FROM DeviceFIDOApp 
                        WHERE [Partner Id] = @PartnerId 
                          AND [SessionIdB64] = @SessionIdB64";

            var hasRows = false;

            if (conn.SqlConn == null) {
                throw new Exception("TableDeviceFIDOApp:SelectBySessionId()-> Connection is null");
            }

            var command = new SqlCommand(sql, conn.SqlConn);

            command.AddAndSetParameterInt("PartnerId", partnerId);
            command.AddAndSetParameterVarchar("SessionIdB64", sessionId, 250);

            try {
                if (conn.GetSqlTransaction(1) != null) {
                    command.Transaction = conn.GetSqlTransaction(1);
                }

                using var dr = command.ExecuteReader();

                if (dr.Read()) {
                    hasRows = true;
                    ReadDataReader(dr);
                }

                dr.Close();
            }
            catch (Exception ex) {
                throw new Exception("Error in TableDeviceFIDOApp:SelectBySessionId()-> " + ex.Message);
            }
            finally {
                command.Dispose();
            }

            return hasRows;
        }

        /// <summary>
        /// Writes every property back to the row whose Id equals the Id property. isAdd false makes
        /// SetParameters add the Id parameter for the WHERE clause. The affected-row count is not
        /// checked, so an Id that matches no row completes without an error.
        /// </summary>
        public void Update(Connection conn)
        {
            var sql = @"UPDATE DeviceFIDOApp 
                           SET [Partner Id] = @PartnerId, 
                               [Partner User Id] = @PartnerUserId, 
                               [Device Id] = @DeviceId, 
                               [KeyHandleB64] = @KeyHandleB64, 
                               [AppIdHashB64] = @AppIdHashB64,
                               [AppIdECC256PublicCertB64] = @AppIdECC256PublicCertB64, 
                               [AttestationDERCert] = @AttestationDERCert, 
                               [AppId Friendly Name] = @AppIdFriendlyName, 
                               [Version] = @Version, 
                               [SessionIdB64] = @SessionIdB64, 
                               [State] = @State, 
                               [ChallengeHashB64] = @ChallengeHashB64, 
                               [Last Update Date] = @LastUpdateDate, 
                               [Last Counter] = @LastCounter, 
                               [User Defined Name] = @UserDefinedName, 
                               [Supported Transports] = @SupportedTransports 
                           WHERE Id = @Id";

            if (conn.SqlConn == null) {
                throw new Exception("TableDeviceFIDOApp:Update()-> Connection is null");
            }

            var command = new SqlCommand(sql, conn.SqlConn);

            SetParameters(command, false);

            try {
                if (conn.GetSqlTransaction(1) != null) {
                    command.Transaction = conn.GetSqlTransaction(1);
                }

                command.ExecuteNonQuery();
            }
            catch (Exception ex) {
                throw new Exception("Error in TableDeviceFIDOApp:Update()-> " + ex.Message);
            }
            finally {
                command.Dispose();
            }
        }

        /// <summary>
        /// Copies every column of the current reader row into the properties and overwrites all of
        /// them, unlike GetDataSetRecord, which skips empty columns. Each column is read by name,
        /// so the query must return all of them. AppIdHashB64, Version, SessionIdB64 and
        /// ChallengeHashB64 use plain ToString, while the other text columns go through
        /// ToNullableString.
        /// </summary>
        void ReadDataReader(SqlDataReader dataReader)
        {
            Id                       = dataReader["Id"].ToInt32();
            PartnerId                = dataReader["Partner Id"].ToInt32();
            PartnerUserId            = dataReader["Partner User Id"].ToNullableInt();
            DeviceId                 = dataReader["Device Id"].ToNullableInt();
            KeyHandleB64             = dataReader["KeyHandleB64"].ToNullableString();
            AppIdHashB64             = dataReader["AppIdHashB64"].ToString();
            AppIdECC256PublicCertB64 = dataReader["AppIdECC256PublicCertB64"].ToNullableString();
            AttestationDERCert       = dataReader["AttestationDERCert"].ToNullableString();
            AppIdFriendlyName        = dataReader["AppId Friendly Name"].ToNullableString();
            Version                  = dataReader["Version"].ToString();
            SessionIdB64             = dataReader["SessionIdB64"].ToString();
            State                    = dataReader["State"].ToInt32();
            ChallengeHashB64         = dataReader["ChallengeHashB64"].ToString();
            LastUpdateDate           = dataReader["Last Update Date"].ToDateTime();
            LastCounter              = dataReader["Last Counter"].ToInt32();
            UserDefinedName          = dataReader["User Defined Name"].ToNullableString();
            SupportedTransports      = dataReader["Supported Transports"].ToNullableString();
        }

        void SetParameters(SqlCommand command, bool isAdd)
        {
            if (!isAdd) {
                command.AddAndSetParameterInt("Id", Id);
            }

            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId, true);
            command.AddAndSetParameterInt("DeviceId", DeviceId, true);
            command.AddAndSetParameterVarchar("KeyHandleB64", KeyHandleB64, 350, true);
            // A null or empty AppIdHashB64 is replaced by string.Empty before the call, so the
            // helper always receives a non-null string for this column.
            command.AddAndSetParameterVarchar("AppIdHashB64", AppIdHashB64.IsNullOrEmpty() ? string.Empty : AppIdHashB64, 64);
            command.AddAndSetParameterVarchar("AppIdECC256PublicCertB64", AppIdECC256PublicCertB64, 3000, true);
            command.AddAndSetParameterVarchar("AttestationDERCert", AttestationDERCert, 4000, true);
            command.AddAndSetParameterNVarchar("AppIdFriendlyName", AppIdFriendlyName, 200, true);
            command.AddAndSetParameterVarchar("Version", Version, 25);
            command.AddAndSetParameterVarchar("SessionIdB64", SessionIdB64, 250);
            command.AddAndSetParameterInt("State", State);
            command.AddAndSetParameterVarchar("ChallengeHashB64", ChallengeHashB64, 80);
            command.AddAndSetParameterDateTime("LastUpdateDate", LastUpdateDate);
            command.AddAndSetParameterInt("LastCounter", LastCounter);
            command.AddAndSetParameterNVarchar("UserDefinedName", UserDefinedName, 50, true);
            command.AddAndSetParameterVarchar("SupportedTransports", SupportedTransports, 25, true);
        }
    }
}
