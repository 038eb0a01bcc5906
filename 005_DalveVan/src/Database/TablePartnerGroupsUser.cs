/*
 * Holds one row of PartnerGroupsUser, which links a partner user to a group under a partner, and
 * reads and writes it in the same pattern as TablePartnerGroups. Each command checks for a
 * SqlConn, joins the connection's open transaction, and rethrows failures as plain Exceptions that
 * name the method. Add inserts the current property values and stores the new identity in Id,
 * while Select and Delete work by that Id. RecordCount differs from the rest by returning 0
 * instead of throwing when its query fails.
 */
using DalveVan.Extensions;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DalveVan.Database
{
    public class TablePartnerGroupsUser
    {
		public int GroupId { get; set; }

		public int Id { get; set; }

		public int PartnerId { get; set; }

		public int PartnerUserId { get; set; }

        public void Add(Connection conn)
        {
			string addCommand = @"INSERT INTO PartnerGroupsUser ([Partner Id],
                                                       [Group Id],
                                                       [Partner User Id]) 
                        VALUES (@PartnerId,
                                @GroupId,
                                @PartnerUserId)
                        SET @Id = SCOPE_IDENTITY();";

			// Same retry rule as TablePartnerGroups.Add: a duplicate-key error 2601 reruns the
			// identical insert, allowing at most 11 attempts in all, while any other SQL error
			// throws at once.
			int retryCounter = 0;
			bool firstTime = false;
			while (!firstTime)
			{
				firstTime = true;
				if (conn.SqlConn == null)
				{
					throw new Exception($"TablePartnerGroupsUser:Add()->  Connection is null");
				}

				SqlCommand command = new SqlCommand(addCommand, conn.SqlConn);

				SqlParameter idParam = new SqlParameter("@Id", SqlDbType.Int)
				{
					Direction = ParameterDirection.Output
				};
				command.Parameters.Add(idParam);

				SetParameters(command, true);

				try
				{
					if (conn.GetSqlTransaction() != null)
					{
						command.Transaction = conn.GetSqlTransaction();
					}

					command.ExecuteScalar();

					// Id is set only after the insert succeeds, and it comes from the
					// SCOPE_IDENTITY output parameter.
					Id = (int)idParam.Value;
				}
				catch (SqlException ex)
				{
					firstTime = false;

					string msg = $"Error in TablePartnerGroupsUser:Add()-> {ex.Message}";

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
        /// Only the row whose Id matches is removed, and a zero or unknown Id deletes nothing and
        /// raises no error.
        /// </summary>
        public void Delete(Connection conn)
        {
			string delCommand = @"DELETE 
                        FROM PartnerGroupsUser 
                        WHERE [Id]= @Id";

			if (conn.SqlConn == null)
			{
				throw new Exception($"TablePartnerGroupsUser:Delete()-> Connection is null");
			}

			// Here the command comes from CreateCommand and its text is set inside the try,
			// whereas the other methods pass the SQL to the constructor.
			SqlCommand command = conn.SqlConn.CreateCommand();
			
			command.AddAndSetParameterInt("Id", Id);

			try
			{
				command.CommandText = delCommand;

				if (conn.GetSqlTransaction() != null)
				{
					command.Transaction = conn.GetSqlTransaction();
				}

				command.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				throw new Exception($"Error in TablePartnerGroupsUser:Delete()-> {ex.Message}");
			}
			finally
			{
				command.Dispose();
			}
		}

        /// <summary>
        /// Null or empty query text reads every link row, and the result table is named Table0.
        /// </summary>
        public DataSet GetDataSet(Connection conn, string sql)
        {
			DataSet ds = null;

			if (sql.IsNullOrEmpty())
            {
                sql = "SELECT * FROM PartnerGroupsUser";
            }

			if (conn.SqlConn == null)
			{
				throw new Exception($"TablePartnerGroupsUser:GetDataSet()-> Connection is null");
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
				throw new Exception($"Error in TablePartnerGroupsUser:GetDataSet()-> {ex.Message}");
			}
			finally
			{
				da.Dispose();
			}

			if (ds == null)
			{
				throw new Exception($"Error in TablePartnerGroupsUser:GetDataSet()-> Invalid Connection type.");
			}

			return ds;
		}

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, so a custom query must put an
        /// int count there. Any exception, including a failed cast or a query with no rows, leaves
        /// count at 0 and is not reported.
        /// </summary>
        public int RecordCount(Connection conn, string sql)
        {
            int count = 0;

            string newSQL = sql;
            if (sql.IsNullOrEmpty())
			{
				newSQL = "SELECT Count(*) As Total FROM PartnerGroupsUser";
			}

			if (conn.SqlConn == null)
			{
				throw new Exception($"TablePartnerGroupsUser:RecordCount()-> Connection is null");
			}

			SqlCommand command = new SqlCommand(newSQL, conn.SqlConn);

            try
            {
                if (conn.GetSqlTransaction() != null)
                {
                    command.Transaction = conn.GetSqlTransaction();
                }

                count = (int)command.ExecuteScalar();
            }
            catch (Exception)
            {
            }
            finally
            {
                command.Dispose();
            }

            return count;
        }

		public bool Select(Connection conn, string sql)
        {
			bool exists = false;

			string selCommand = @"SELECT * 
                                     FROM PartnerGroupsUser 
                                     WHERE [Id] = @Id";

			// A custom query still gets @Id bound from the current Id. Only the first returned row
			// is read into the properties.
			if (sql.IsNullOrEmpty())
			{
				sql = selCommand;
			}

			if (conn.SqlConn == null)
			{
				throw new Exception($"TablePartnerGroupsUser:Select()-> Connection is null");
			}

			SqlCommand command = new SqlCommand(sql, conn.SqlConn);

			command.AddAndSetParameterInt("Id", Id);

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

					ReadDataReader(dataReader);
				}

				dataReader.Close();
			}
			catch (Exception ex)
			{
				throw new Exception($"Error in TablePartnerGroupsUser:Select()-> {ex.Message}");
			}
			finally
			{
				command.Dispose();
			}

			return exists;
		}

		private void ReadDataReader(SqlDataReader dataReader)
		{
			// All four columns are read as non-nullable ints.
			Id = dataReader["Id"].ToInt32();
			PartnerId = dataReader["Partner Id"].ToInt32();

			GroupId = dataReader["Group Id"].ToInt32();
			PartnerUserId = dataReader["Partner User Id"].ToInt32();
		}
 
        /// <summary>
        /// Every column here is a required int, with none of the nullable flags that
        /// TablePartnerGroups uses.
        /// </summary>
        private void SetParameters(SqlCommand command, bool isAdd)
        {
			if (!isAdd)
            {
				command.AddAndSetParameterInt("Id", Id);
			}

			command.AddAndSetParameterInt("PartnerId", PartnerId);

			command.AddAndSetParameterInt("GroupId", GroupId);
			command.AddAndSetParameterInt("PartnerUserId", PartnerUserId);
		}
	}
}
