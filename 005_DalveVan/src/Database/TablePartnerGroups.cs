/*
 * Maps one row of the PartnerGroups table onto this object's properties and runs its insert,
 * update and selects as ADO.NET commands on the shared Connection. Each method refuses a
 * connection with no SqlConn, joins the connection's current transaction when there is one, and
 * rethrows any failure as a plain Exception whose message names the method. Selects copy the first
 * matching row into the properties through ReadDataReader, and writes read those properties back
 * out through SetParameters, so the instance serves as both the query key and the result. Add also
 * fills Id from the identity that the insert generated.
 */
using DalveVan.Extensions;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DalveVan.Database
{
    public class TablePartnerGroups
    {
		public string ADGroupFilter { get; set; }

		public string ADGroupName { get; set; }

		public string Description { get; set; }

		public string GroupName { get; set; }

		/// <summary>
		/// Null means the group has no parent, and the value is written and read as a nullable
		/// column.
		/// </summary>
		public int? GroupParentId { get; set; }

		public int Id { get; set; }

		public int PartnerId { get; set; }

		public string Privileges { get; set; }

		public void Add(Connection conn)
        {
			string addCommand = @"INSERT INTO PartnerGroups ([Partner Id],
                                                   [Group Name],
                                                   [Group Parent Id],
                                                   [Description],
                                                   [AD Group Name],
                                                   [AD Group Filter],
                                                   [Privileges]) 
                        VALUES (@PartnerId,
                                @GroupName,
                                @GroupParentId,
                                @Description,
                                @ADGroupName,
                                @ADGroupFilter,
                                @Privileges)
                        SET @Id = SCOPE_IDENTITY();";

			// firstTime works as a done flag: it is set true at the top of each pass and cleared
			// only by a SqlException, so the loop repeats only when that error is a duplicate key.
			int retryCounter = 0;
			bool firstTime = false;
			while (!firstTime)
			{
				firstTime = true;
				if (conn.SqlConn == null)
				{
					throw new Exception($"TablePartnerGroups:Add()-> Connection is null");
				}

				// A new command is built for each attempt, because the finally block disposes the
				// previous one.
				SqlCommand command = new SqlCommand(addCommand, conn.SqlConn);

				SqlParameter idParam = new SqlParameter("@Id", SqlDbType.Int)
				{
					Direction = ParameterDirection.Output
				};
				command.Parameters.Add(idParam);

				SetParameters(command, true);

				try
				{
					// A command on a connection with an open transaction has to be enlisted in it,
					// so each method here attaches the connection's current transaction when one
					// exists.
					if (conn.GetSqlTransaction() != null)
					{
						command.Transaction = conn.GetSqlTransaction();
					}

					// The INSERT returns no rows, and the new identity comes back through the @Id
					// output parameter that SCOPE_IDENTITY sets from this statement's own scope.
					command.ExecuteScalar();

					// Only SqlException is caught below, so a failure in this cast escapes without
					// the method-name wrapper.
					Id = (int)idParam.Value;
				}
				catch (SqlException ex)
				{
					firstTime = false;

					string msg = $"Error in TablePartnerGroups:Add()-> {ex.Message}";

					// This reruns the identical insert. Failures 1 through 10 loop again, and the
					// eleventh makes retryCounter 11 and throws, so there are at most 11 attempts.
					if (ex.Number == 2601) // Cannot insert duplicate key row
					{
						retryCounter++;
						if (retryCounter > 10)
						{
							throw new Exception(msg);
						}
					}
					else
					{
						throw new Exception(msg);
					}
				}
				finally
				{
					command.Dispose();
				}
			}
		}

        /// <summary>
        /// Any query text may be passed, while null or empty reads the whole table. Results are
        /// filled into a table named Table0.
        /// </summary>
        public DataSet GetDataSet(Connection conn, string sql)
        {
            DataSet ds = null;

			if (sql.IsNullOrEmpty())
            {
                sql = "SELECT * FROM PartnerGroups";
            }

            if (conn.SqlConn == null)
			{
				throw new Exception($"TablePartnerGroups:GetDataSet()-> Connection is null");
			}

			SqlDataAdapter da = new SqlDataAdapter(sql, conn.SqlConn);

            try
            {
                if (conn.GetSqlTransaction() != null)
                {
                    da.SelectCommand.Transaction = conn.GetSqlTransaction();
                }

                ds = new DataSet();

                da.Fill(ds, "Table0");
            }
            catch (Exception ex)
            {
                throw new Exception($"Error in TablePartnerGroups:GetDataSet()-> {ex.Message}");
            }
            finally
            {
                da.Dispose();
            }

            if (ds == null)
            {
                throw new Exception($"Error in tablePartnerGroups:GetDataSet()-> Invalid Connection type.");
            }

            return ds;
        }

        public bool IsGroupNameInUse(Connection conn, int partnerId, string groupName)
        {
            // A null or empty name counts as in use, so a blank name is always reported as
            // unavailable.
            if (groupName.IsNullOrEmpty())
			{
                return true;
			}

            bool exists = false;

            // The name must match exactly within one partner, and whether case matters depends on
            // the column's collation.
            string sql = @"SELECT * 
                        FROM PartnerGroups
                        WHERE [Group Name] = @GroupName 
                          AND [Partner Id] = @PartnerId";

			if (conn.SqlConn == null)
			{
				throw new Exception($"TablePartnerGroups:IsGroupNameInUse()-> Connection is null");
			}

			SqlCommand command = new SqlCommand(sql, conn.SqlConn);

            command.AddAndSetParameterNVarchar("GroupName", groupName, 200);
            command.AddAndSetParameterInt("PartnerId", partnerId);

			try
            {
                if (conn.GetSqlTransaction() != null)
                {
                    command.Transaction = conn.GetSqlTransaction();
                }

                using SqlDataReader dataReader = command.ExecuteReader();

                if (dataReader.Read())
                {
                    exists = true;

                    // A match also loads that existing group into this instance, so afterwards the
                    // caller can read its Id and other fields.
                    ReadDataReader(dataReader);
                }

                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception($"Error in TablePartnerGroups:IsGroupNameInUse()-> {ex.Message}");
            }
            finally
            {
                command.Dispose();
            }

            return exists;
        }

        public bool Select(Connection conn, string sql)
        {
            bool exists = false;

            string selCommand = @"SELECT * 
                                     FROM PartnerGroups 
                                     WHERE [Id] = @Id";

			// A custom query still gets @Id bound from the current Id, so it may filter on @Id or
			// ignore it. Only the first returned row is loaded.
			if (sql.IsNullOrEmpty())
			{
				sql = selCommand;
			}

			if (conn.SqlConn == null)
			{
				throw new Exception($"TablePartnerGroups:Select()-> Connection is null");
			}

			SqlCommand command = new SqlCommand(sql, conn.SqlConn);

            command.AddAndSetParameterInt("Id", Id);

            try
            {
                if (conn.GetSqlTransaction() != null)
                {
                    command.Transaction = conn.GetSqlTransaction();
                }

                using (SqlDataReader dataReader = command.ExecuteReader())
                {
                    if (dataReader.Read())
                    {
                        exists = true;

                        ReadDataReader(dataReader);
                    }

                    dataReader.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Error in TablePartnerGroups:Select()-> {ex.Message}");
            }
            finally
            {
                command.Dispose();
            }

            return exists;
        }

		/// <summary>
		/// Every column of the row whose Id equals this instance's Id is overwritten. An Id with no
		/// row changes nothing and raises no error.
		/// </summary>
		public void Update(Connection conn)
        {
			string updCommand = @"UPDATE PartnerGroups  
                        SET [Partner Id] = @PartnerId, 
                            [Group Name] = @GroupName, 
                            [Group Parent Id] = @GroupParentId, 
                            [Description] = @Description, 
                            [AD Group Name] = @ADGroupName, 
                            [AD Group Filter] = @ADGroupFilter,
                            [Privileges] = @Privileges
                        WHERE Id = @Id";

			if (conn.SqlConn == null)
			{
				throw new Exception($"TablePartnerGroups:Update()-> Connection is null");
			}

			SqlCommand command = new SqlCommand(updCommand, conn.SqlConn);

			SetParameters(command, false);

			try
			{
				if (conn.GetSqlTransaction() != null)
				{
					command.Transaction = conn.GetSqlTransaction();
				}

				command.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				throw new Exception($"Error in TablePartnerGroups:Update()-> {ex.Message}");
			}
			finally
			{
				command.Dispose();
			}
		}
		/// <summary>
		/// Column names contain spaces, matching the bracketed names in the SQL, and the nullable
		/// columns are read as nulls rather than failing.
		/// </summary>
		private void ReadDataReader(SqlDataReader dataReader)
		{
			Id = dataReader["Id"].ToInt32();
			PartnerId = dataReader["Partner Id"].ToInt32();
			GroupName = dataReader["Group Name"].ToString();
			GroupParentId = dataReader["Group Parent Id"].ToNullableInt();

			Description = dataReader["Description"].ToNullableString();

			ADGroupName = dataReader["AD Group Name"].ToNullableString();
			ADGroupFilter = dataReader["AD Group Filter"].ToNullableString();

			Privileges = dataReader["Privileges"].ToNullableString();
		}
 
        /// <summary>
        /// Id is bound only for updates, because Add receives Id back as an output parameter.
        /// GroupParentId and the optional text columns are passed with a trailing true, and these
        /// are the same columns that ReadDataReader reads as nullable.
        /// </summary>
        private void SetParameters(SqlCommand command, bool isAdd)
        {
			if (!isAdd)
            {
				command.AddAndSetParameterInt("Id", Id);
			}

			command.AddAndSetParameterInt("PartnerId", PartnerId);
			// The lengths here are 200 for names and description and 1000 for the AD filter and
			// privileges.
			command.AddAndSetParameterNVarchar("GroupName", GroupName, 200);

			command.AddAndSetParameterInt("GroupParentId", GroupParentId, true);

			command.AddAndSetParameterNVarchar("Description", Description, 200, true);

			command.AddAndSetParameterNVarchar("ADGroupName", ADGroupName, 200, true);
			command.AddAndSetParameterNVarchar("ADGroupFilter", ADGroupFilter, 1000, true);

			command.AddAndSetParameterNVarchar("Privileges", Privileges, 1000, true);
		}
	}
}
