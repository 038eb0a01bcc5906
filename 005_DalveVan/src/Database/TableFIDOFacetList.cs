/*
 * Reads and writes rows of the FIDOFacetList table, each keyed by partner, AppId and Fido Type,
 * over a shared Connection. The queries treat a row whose Facet App is NULL as the entry for the
 * AppId itself, which the code calls the header, and rows that have a Facet App as facets under
 * that AppId. Add inserts the current properties and reads back the identity. The Select methods
 * load the first match into the properties through ReadDataReader, while the GetDataSet methods
 * return rows in a table named Table0 without touching the properties. Every command joins
 * conn.GetSqlTransaction(1) when that is not null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    public class TableFIDOFacetList
    {
        public string AppId    { get; set; }
        public string FacetApp { get; set; }
        public Int16 FidoType  { get; set; }
        /// <summary>
        /// Identity of the row, set by Add from SCOPE_IDENTITY() and by ReadDataReader.
        /// </summary>
        public Int32 Id        { get; set; }
        public Int32 PartnerId { get; set; }

        /// <summary>
        /// Inserts the current properties and stores the new identity in Id, using the same loop as
        /// TableDeviceFIDOApp.Add. Only SQL error 2601, a duplicate key in a unique index, is
        /// retried, up to 11 executions in all. Any other SqlException is rethrown at once as a
        /// plain Exception.
        /// </summary>
        public void Add(Connection conn)
        {
            var sql = @"INSERT INTO FIDOFacetList ([AppId],
                                                   [Facet App],
                                                   [Fido Type],
                                                   [Partner Id]) 
                        VALUES (@AppId,
                                @FacetApp,
                                @FidoType,
                                @PartnerId)
                        SET @Id = SCOPE_IDENTITY();";

            var numTries = 0;
            var done     = false;

            while (!done) {
                done = true;

                if (conn.SqlConn == null) {
                    throw new Exception("TableFIDOFacetList:Add()-> Connection is null");
                }

                var command = new SqlCommand(sql, conn.SqlConn);
                var idParam = new SqlParameter("@Id", SqlDbType.Int) {Direction = ParameterDirection.Output};

                command.Parameters.Add(idParam);
                // isAdd true keeps SetParameters from adding an input Id, because @Id is already
                // the output parameter.
                SetParameters(command, true);

                try {
                    if (conn.GetSqlTransaction(1) != null) {
                        command.Transaction = conn.GetSqlTransaction(1);
                    }

                    command.ExecuteScalar();
                    Id = (Int32)idParam.Value;
                }
                catch (SqlException se) {
                    done = false;

                    var errorMsg = "Error in TableFIDOFacetList:Add()-> " + se.Message;

                    if (se.Number == 2601) {
                        numTries++;

                        if (numTries > 10) {
                            throw new Exception(errorMsg);
                        }
                    }
                    else {
                        throw new Exception(errorMsg);
                    }
                }
                finally {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes every row for the AppId, partner and Fido Type, both the header row with a NULL
        /// Facet App and all of its facet rows, because Facet App is not part of the WHERE clause.
        /// Deleting nothing is not an error.
        /// </summary>
        public void DeleteByAppId(Connection conn, int partnerId, string appId, Int16 fidoType)
        {
            var sql = @"DELETE 
                        FROM FIDOFacetList 
                        WHERE [AppId]= @AppId 
                          AND [Partner Id] = @PartnerId 
                          AND [Fido Type] = @FidoType";

            if (conn.SqlConn == null) {
                throw new Exception("TableFIDOFacetList:DeleteByAppId()-> Connection is null");
            }

            // Here the command is created from the connection, and its text is assigned inside the
            // try after the parameters have been added.
            var command = conn.SqlConn.CreateCommand();

            command.AddAndSetParameterNVarchar("AppId", appId, 100);
            command.AddAndSetParameterInt("PartnerId", partnerId);
            command.AddAndSetParameterSmallInt("FidoType", fidoType);

            try {
                command.CommandText = sql;

                if (conn.GetSqlTransaction(1) != null) {
                    command.Transaction = conn.GetSqlTransaction(1);
                }

                command.ExecuteNonQuery();
            }
            catch (Exception ex) {
                throw new Exception("Error in TableFIDOFacetList:DeletebyAppId()-> " + ex.Message);
            }
            finally {
                command.Dispose();
            }
        }

        /// <summary>
        /// Returns only the AppId column of header rows, those with a NULL Facet App, for one
        /// partner and Fido Type. This gives the AppIds registered for that pair, one entry per
        /// header row.
        /// </summary>
        public DataSet GetDataSetByAppIdByPartnerId(Connection conn, int partnerId, Int16 fidoType)
        {
            DataSet ds = null;

            var sql = @"SELECT [AppId] 
                        FROM FIDOFacetList 
                        WHERE [Partner Id] = @PartnerId 
                          AND [Fido Type] = @FidoType 
                          AND [Facet App] IS NULL";

            if (conn.SqlConn == null) {
                throw new Exception("TableFIDOFacetList:GetDataSetByAppIdByPartnerId()-> Connection is null");
            }

            var command = new SqlCommand(sql, conn.SqlConn) {Connection = conn.SqlConn};

            command.AddAndSetParameterInt("PartnerId", partnerId);
            command.AddAndSetParameterSmallInt("FidoType", fidoType);

            var sqlDA = new SqlDataAdapter(command);

            try {
                if (conn.GetSqlTransaction(1) != null) {
                    sqlDA.SelectCommand.Transaction = conn.GetSqlTransaction(1);
                }

                ds = new DataSet();
                sqlDA.Fill(ds, "Table0");
            }
            catch (Exception ex) {
                throw new Exception("Error in TableFIDOFacetList:GetDataSetByAppIdByPartnerId()-> " + ex.Message);
            }
            finally {
                sqlDA.Dispose();
            }

            if (ds == null) {
                throw new Exception("Error in TableFIDOFacetList:GetDataSetByAppIdByPartnerId()-> Invalid Connection type.");
            }

            return ds;
        }

        /// <summary>
        /// Returns the facet rows of one AppId. By default the header row with a NULL Facet App is
        /// excluded; includeHeader true drops that condition, so the header comes back along with
        /// the facets. Example: an AppId with one header and two facets gives 2 rows by default and
        /// 3 with includeHeader.
        /// </summary>
        public DataSet GetDataSetByPartnerIdByAppId(Connection conn, int partnerId, string appId, Int16 fidoType, bool includeHeader = false)
        {
            DataSet ds = null;

            var sql = @"SELECT * 
                        FROM FIDOFacetList 
                        WHERE [Partner Id] = @PartnerId 
                          AND [AppId] = @AppId 
                          AND [Fido Type] = @FidoType 
                          AND [Facet App] IS NOT NULL";

            if (includeHeader) {
                // This text differs from the default only by leaving out the Facet App IS NOT NULL
                // test.
                sql = @"SELECT * 
                        FROM FIDOFacetList 
                        WHERE [Partner Id] = @PartnerId 
                          AND [AppId] = @AppId
                          AND [Fido Type] = @FidoType";
            }

            if (conn.SqlConn == null) {
                throw new Exception("TableFIDOFacetList:GetDataSetByPartnerIdByAppId()-> Connection is null");
            }

            var command = new SqlCommand(sql, conn.SqlConn) {Connection = conn.SqlConn};

            command.AddAndSetParameterNVarchar("AppId", appId, 100);
            command.AddAndSetParameterInt("PartnerId", partnerId);
            command.AddAndSetParameterSmallInt("FidoType", fidoType);

            var sqlDA = new SqlDataAdapter(command);

            try {
                if (conn.GetSqlTransaction(1) != null) {
                    sqlDA.SelectCommand.Transaction = conn.GetSqlTransaction(1);
                }

                ds = new DataSet();
                sqlDA.Fill(ds, "Table0");
            }
            catch (Exception ex) {
                throw new Exception("Error in TableFIDOFacetList:GetDataSetByPartnerIdByAppId()-> " + ex.Message);
            }
            finally {
                sqlDA.Dispose();
            }

            if (ds == null) {
                throw new Exception("Error in TableFIDOFacetList:GetDataSetByPartnerIdByAppId()-> Invalid Connection type.");
            }

            return ds;
        }

        /// <summary>
        /// Loads the header row of an AppId, the one with a NULL Facet App, into the properties and
        /// returns whether it exists. Facet rows for the same AppId are never returned here.
        /// </summary>
        public bool SelectByPartnerIdByAppId(Connection conn, int partnerId, string appId, Int16 fidoType)
        {
            var hasRows = false;
            var sql = @"SELECT * 
                        FROM FIDOFacetList 
                        WHERE [Partner Id] = @PartnerId 
                          AND [AppId] = @AppId 
                          AND [Fido Type] = @FidoType 
                          AND [Facet App] IS NULL";

            if (conn.SqlConn == null) {
                throw new Exception("TableFIDOFacetList:SelectByPartnerIdByAppId()-> Connection is null");
            }

            var command = new SqlCommand(sql, conn.SqlConn);

            command.AddAndSetParameterNVarchar("AppId", appId, 100);
            command.AddAndSetParameterInt("PartnerId", partnerId);
            command.AddAndSetParameterSmallInt("FidoType", fidoType);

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
                throw new Exception("Error in TableFIDOFacetList:SelectByPartnerIdByAppId()-> " + ex.Message);
            }
            finally {
                command.Dispose();
            }

            return hasRows;
        }

        public bool SelectByPartnerIdByAppIdByFacetApp(Connection conn, int partnerId, string appId, string facetApp, Int16 fidoType)
        {
            var hasRows = false;
            var sql = @"SELECT * 
                        FROM FIDOFacetList 
                        WHERE [Partner Id] = @PartnerId 
                          AND [AppId] = @AppId 
                          AND [Fido Type] = @FidoType 
                          AND [Facet App] = @FacetApp";

            if (conn.SqlConn == null) {
                throw new Exception("SELECT :table : Connection is null");
            }

            var command = new SqlCommand(sql, conn.SqlConn);

            command.AddAndSetParameterNVarchar("AppId", appId, 100);
            command.AddAndSetParameterInt("PartnerId", partnerId);
            command.AddAndSetParameterSmallInt("FidoType", fidoType);
            command.AddAndSetParameterNVarchar("FacetApp", facetApp, 250, true);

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
                throw new Exception("Error in TableFIDOFacetList:SelectByPartnerIdByAppIdByFacetApp()-> " + ex.Message);
            }
            finally {
                command.Dispose();
            }

            return hasRows;
        }

        /// <summary>
        /// Overwrites all five properties from the current reader row. FacetApp goes through
        /// ToNullableString because header rows hold NULL there. Fido Type is read with ToInt16 to
        /// fit the Int16 property that SetParameters sends as a smallint.
        /// </summary>
        void ReadDataReader(SqlDataReader dataReader)
        {
            Id       = dataReader["Id"].ToInt32();
            AppId    = dataReader["AppId"].ToString();
            FacetApp = dataReader["Facet App"].ToNullableString();
            FidoType = dataReader["Fido Type"].ToInt16();
            PartnerId = dataReader["Partner Id"].ToInt32();
        }

        void SetParameters(SqlCommand command, bool isAdd)
        {
            if (!isAdd) {
                command.AddAndSetParameterInt("Id", Id);
            }

            command.AddAndSetParameterNVarchar("AppId", AppId, 100);
            command.AddAndSetParameterNVarchar("FacetApp", FacetApp, 250, true);
            command.AddAndSetParameterSmallInt("FidoType", FidoType);
            command.AddAndSetParameterInt("PartnerId", PartnerId);
        }
    }
}
