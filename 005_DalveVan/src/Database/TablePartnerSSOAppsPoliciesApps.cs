/*
 * Maps one row of PartnerSSOAppsPoliciesApps, which links a partner, an SSO apps policy and an SSO
 * app, to an object with insert and select. Both methods run inside transaction slot 1 of the
 * Connection when one is open, so callers can group them with other writes. Select fills the
 * properties from the first row returned.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    public class TablePartnerSSOAppsPoliciesApps
    {
        /// <summary>
        /// Identity assigned by the database; Add sets it from SCOPE_IDENTITY.
        /// </summary>
        public int Id { get; set; }
        public int? PartnerId { get; set; }
        public int? SSOAppId { get; set; }
        public int? SSOAppsPoliciesId { get; set; }

        public void Add(Connection conn)
        {
            string sqlStatement = @"INSERT INTO PartnerSSOAppsPoliciesApps ([Partner Id],
                                                                [SSO App Id],
                                                                [SSO Apps Policies Id]) 
                        VALUES (@PartnerId,
                                @SSOAppId,
                                @SSOAppsPoliciesId)
                        SET @Id = SCOPE_IDENTITY();";

            int failedCount = 0;
            while (true)
            {
                if (conn.SqlConn == null)
                    throw new Exception("TablePartnerSSOAppsPoliciesApps:Add()-> Connection is null");

                var command = new SqlCommand(sqlStatement, conn.SqlConn);

                SqlParameter parameterId = new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output };
                command.Parameters.Add(parameterId);


                // isAdd true stops SetParameters from adding an input @Id, which would clash with
                // the output @Id parameter already on the command.
                SetParameters(command, true);
                try
                {
                    if (conn.GetSqlTransaction(1) != null)
                        command.Transaction = conn.GetSqlTransaction(1);

                    command.ExecuteScalar();
                    Id = (int)parameterId.Value;
                    break;
                }
                catch (SqlException sqlEx)
                {
                    var errsrt = string.Concat("Error in TablePartnerSSOAppsPoliciesApps:Add()-> ", sqlEx.Message);

                    // Duplicate key violation occurred.
                    if (sqlEx.Number == 2601)
                    {
                        failedCount = failedCount + 1;
                        if (failedCount > 10)
                            throw new Exception(errsrt);
                    }
                    else
                        throw new Exception(errsrt);
                }
                finally
                {
                    command.Dispose();
                }
            }
        }

        public bool Select(Connection conn, string sql)
        {
            var retVal = false;

            var sqlStatement = @"SELECT * 
                                     FROM PartnerSSOAppsPoliciesApps 
                                     WHERE [Id] = @Id";
            if (sql.IsNullOrEmpty()) sql = sqlStatement;

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerSSOAppsPoliciesApps:Select()-> Connection is null");

            SqlCommand Command = new SqlCommand(sql, conn.SqlConn);
            Command.AddAndSetParameterInt("Id", Id);
            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    Command.Transaction = conn.GetSqlTransaction(1);
                }

                using (var dataReader = Command.ExecuteReader())
                {
                    if (dataReader.Read())
                    {
                        retVal = true;
                        ReadDataReader(dataReader);
                    }
                    dataReader.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Concat("Error in TablePartnerSSOAppsPoliciesApps:Select()-> ", ex.Message));
            }
            finally
            {
                Command.Dispose();
            }

            return retVal;
        }

        /// <summary>
        /// Id must be non-null in the row, while the other three columns go through ToNullableInt.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["Partner Id"].ToNullableInt();
            SSOAppId = dataReader["SSO App Id"].ToNullableInt();
            SSOAppsPoliciesId = dataReader["SSO Apps Policies Id"].ToNullableInt();
        }

        /// <summary>
        /// Id is added only when isAdd is false; within this class SetParameters is called only
        /// from Add, with isAdd true.
        /// </summary>
        private void SetParameters(SqlCommand command, bool isAdd = false)
        {
            if (!isAdd)
            {
                command.AddAndSetParameterInt("Id", Id);
            }

            command.AddAndSetParameterInt("PartnerId", PartnerId, true);
            command.AddAndSetParameterInt("SSOAppId", SSOAppId, true);
            command.AddAndSetParameterInt("SSOAppsPoliciesId", SSOAppsPoliciesId, true);
        }
    }
}
