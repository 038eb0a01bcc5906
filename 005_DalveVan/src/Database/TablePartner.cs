/*
 * Maps a single row of the Partner table onto one mutable object and moves that row between the
 * object and SQL Server. The Select methods run a query, copy the first row returned into the
 * properties through ReadDataReader, and report whether any row came back. Add and Update bind the
 * properties as parameters through SetParameters, and Add then stores the generated key in Id.
 * Every command enlists in the transaction that the Connection holds, when there is one, so these
 * calls can share a unit of work with other tables. Failures are rethrown as plain Exceptions
 * whose message names the method.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PelreZa.Services.Notification;

using DalveVan.Extensions;

namespace DalveVan.Database
{
    public class TablePartner : IPlaceholderTenant
    {
        /// <summary>
        /// Stays 0 until Add stores the generated identity or a Select loads a row. Select and
        /// Update use it to choose the row, and SerialNumberPrefixInUse compares against it.
        /// </summary>
        public int Id { get; set; }
        public string PartnerName { get; set; }
        public string MasterSeed { get; set; }
        public DateTime LastUpdated { get; set; }
        public string LastUpdatedByFirstName { get; set; }
        public string LastUpdatedByLastName { get; set; }
        public string AuthServerLoginName { get; set; }
        public string AuthServerLoginPassword { get; set; }
        public string PrintedSerialNumberPrefix { get; set; }
        public short? SMSGatewayProvider { get; set; }
        /// <summary>
        /// Holds the host, an optional port and an optional SSL flag joined by colons. EnableSsl,
        /// SmtpPort and SmtpServerHost split this string again on every read, so a change to it
        /// shows up in them at once.
        /// </summary>
        public string SMTPServer { get; set; }

        public string SMTPServerPassword { get; set; }

        public string SMTPServerUsername { get; set; }

        public short? EmailType { get; set; }
        public string LicensedOptions { get; set; }
        public string SMSSId { get; set; }
        public string SMSGatewayUsername { get; set; }
        public string SMSGatewayPassword { get; set; }
        public string SMSGatewayProviderSpecific1 { get; set; }
        public string SMSGatewayProviderSpecific2 { get; set; }
        public string ServerIPList { get; set; }
        public string RadiusClientIPList { get; set; }
        public string RadiusSecret { get; set; }
        public string RadiusClientPort { get; set; }
        public string RadiusClientProxy { get; set; }
        public string RadiusClientProxySecret { get; set; }
        public string DomainName { get; set; }

        /// <summary>
        /// Reads the third colon-separated field and converts it with ToBoolean. For example,
        /// "smtp.host:587:true" gives three parts and converts "true", while "smtp.host:587" has
        /// only two parts and gives null, meaning no SSL setting was stored.
        /// </summary>
        public bool? EnableSsl
        {
            get
            {
                if (SMTPServer.IsNullOrEmpty())
                {
                    return null;
                }

                var values = SMTPServer.Split(':');
                if (values.Length >= 3)
                {
                    return values[2].ToBoolean();
                }

                return null;
            }
        } // EnableSsl

        /// <summary>
        /// Reads the second field, so "smtp.host:25" gives values[1] = "25", which becomes 25. A
        /// bare "smtp.host" gives null. The split is on every colon, so the port is whatever text
        /// sits between the first and second colon.
        /// </summary>
        public int? SmtpPort
        {
            get
            {
                if (SMTPServer.IsNullOrEmpty())
                {
                    return null;
                }

                var values = SMTPServer.Split(':');
                if (values.Length >= 2)
                {
                    return values[1].ToInt32();
                }

                return null;
            }
        } // SmtpPort

        /// <summary>
        /// Returns the text before the first colon, or the whole string when it has no colon. The
        /// result is null only when SMTPServer is null or empty.
        /// </summary>
        public string SmtpServerHost
        {
            get
            {
                if (SMTPServer.IsNullOrEmpty())
                {
                    return null;
                }

                var values = SMTPServer.Split(':');
                if (values.Length >= 1)
                {
                    return values[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Inserts this object as a new row and then sets Id to the key the database assigned. Id
        /// is not sent as an input, so any value it holds beforehand is ignored, and it is
        /// overwritten only after the insert succeeds.
        /// </summary>
        public void Add(Connection conn)
        {
            // SCOPE_IDENTITY() returns the identity value made by this INSERT in this scope, so
            // identities made by triggers on other tables do not leak into @Id.
            string sql = @"INSERT INTO Partner ([Partner Name],
                                            [Master Seed],
                                            [Last Updated],
                                            [Last Updated By First Name],
                                            [Last Updated By Last Name],
                                            [Auth Server Login Name],
                                            [Auth Server Login Password],
                                            [Printed Serial Number Prefix],
                                            [SMS Gateway Provider],
                                            [SMTP Server],
                                            [SMTP Server Username],
                                            [SMTP Server Password],
                                            [Email Type],
                                            [Licensed Options],
                                            [SMS Sid],
                                            [SMS Gateway User Name],
                                            [SMS Gateway Password],
                                            [SMS Gateway Provider Specific1],
                                            [SMS Gateway Provider Specific2],
                                            [Server IP List],
                                            [Radius Client IP List],
                                            [Radius Secret],
                                            [Radius Client Port],
                                            [Radius Client Proxy],
                                            [Radius Client Proxy Secret],
                                            [Domain Name]) 
                        VALUES (@PartnerName,
                                @MasterSeed,
                                @LastUpdated,
                                @LastUpdatedByFirstName,
                                @LastUpdatedByLastName,
                                @AuthServerLoginName,
                                @AuthServerLoginPassword,
                                @PrintedSerialNumberPrefix,
                                @SMSGatewayProvider,
                                @SMTPServer,
                                @SMTPServerUsername,
                                @SMTPServerPassword,
                                @EmailType,
                                @LicensedOptions,
                                @SMSSId,
                                @SMSGatewayUsername,
                                @SMSGatewayPassword,
                                @SMSGatewayProviderSpecific1,
                                @SMSGatewayProviderSpecific2,
                                @ServerIPList,
                                @RadiusClientIPList,
                                @RadiusSecret,
                                @RadiusClientPort,
                                @RadiusClientProxy,
                                @RadiusClientProxySecret,
                                @DomainName)
                        SET @Id = SCOPE_IDENTITY();";

            // Retries the whole insert while hasError is set. The loop is left either by a clean
            // pass or by a throw from the catch block.
            int retryCount = 0;
            bool hasError = true;
            while (hasError)
            {
                // Cleared at the start of each pass, so only the catch block can force another
                // pass.
                hasError = false;
                if (conn.SqlConn == null)
                {
                    throw new Exception("Add table Partner Connection is null");
                }
                else
                {
                    // The command and the output parameter are built fresh on each pass because
                    // the finally block disposes the previous command.
                    SqlCommand command = new SqlCommand(sql, conn.SqlConn);
                    SqlParameter param = new SqlParameter("@Id", SqlDbType.Int);

                    try
                    {
                        // @Id is added as an output parameter before SetParameters runs. With
                        // isAdd true, SetParameters skips its own Id input, so the name is bound
                        // only once.
                        param.Direction = ParameterDirection.Output;
                        command.Parameters.Add(param);
                        SetParameters(command, true);
                        // SqlClient refuses to run a command on a connection that has a pending
                        // local transaction unless the command is given that transaction, so this
                        // enlistment is required whenever the Connection holds one.
                        if (conn.GetSqlTransaction() != null)
                        {
                            command.Transaction = conn.GetSqlTransaction();
                        }

                        // The scalar result is discarded; the new key arrives only through the
                        // output parameter.
                        command.ExecuteScalar();
                        Id = (Int32)param.Value;
                    }
                    catch (SqlException ex)
                    {
                        hasError = true;
                        string msg = "Error in TablePartner:Add()-> " + ex.Message;
                        // Only SqlException number 2601 is retried, and the same property values
                        // are rebound each time. Failures 1 to 10 raise retryCount to 10 and loop
                        // again; the eleventh failure makes it 11 and throws, so there are at most
                        // 11 attempts. A retry can only succeed if the database changes between
                        // attempts.
                        if (ex.Number == 2601)
                        {
                            retryCount++;
                            if (retryCount > 10)
                            {
                                throw new Exception(msg);
                            }
                        }
                        else
                        {
                            // Any other SQL error throws at once. The message keeps only
                            // ex.Message, and the SqlException is not attached as the inner
                            // exception. Exceptions that are not SqlException are not caught here
                            // and propagate unwrapped.
                            throw new Exception(msg);
                        }
                    }
                    finally
                    {
                        // Runs on success, on retry and on throw, so no command is left undisposed
                        // between passes.
                        command.Dispose();
                    }
                }
            }
        } // Add

        /// <summary>
        /// Fills a DataSet with the results of sql, or with every partner ordered by name when sql
        /// is null. An empty string is not replaced the way Select replaces it and is passed to the
        /// adapter as is. The result holds one table named "Table0", which callers must use to read
        /// the rows.
        /// </summary>
        public DataSet GetDataSet(Connection conn, string sql)
        {
            DataSet dataSet = null;
            if (sql == null)
            {
                sql = @"SELECT * 
                        FROM Partner 
                        ORDER BY [Partner Name] ASC";
            }

            // Every method in this class checks SqlConn before building a command. A null
            // connection throws before any SQL is sent, and this check sits outside the try, so
            // its message is not wrapped again.
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartner:GetDataSet()-> Connection is null");
            }
            else
            {
                SqlDataAdapter dataAdapter = new SqlDataAdapter(sql, conn.SqlConn);

                try
                {
                    if (conn.GetSqlTransaction() != null)
                    {
                        dataAdapter.SelectCommand.Transaction = conn.GetSqlTransaction();
                    }

                    dataSet = new DataSet();
                    dataAdapter.Fill(dataSet, "Table0");
                }
                catch (Exception ex)
                {
                    // Every failure, SQL or not, is rewrapped here, which drops the original
                    // exception type and stack trace.
                    throw new Exception("Error in TablePartner:GetDataSet()-> " + ex.Message);
                }
                finally
                {
                    dataAdapter.Dispose();
                }
            }

            if (dataSet == null)
            {
                throw new Exception("Error in TablePartner:GetDataSet()-> Invalid Connection type.");
            }

            return dataSet;
        }

        /// <summary>
        /// Loads the first row returned by sql, or the row whose Id equals this object's Id when
        /// sql is null or empty. Returns true when a row was found. When no row comes back, the
        /// properties keep their previous values.
        /// </summary>
        public bool Select(Connection conn, string sql)
        {
            bool readNextRow = false;

            string defaultSql = @"SELECT * 
                                     FROM Partner 
                                     WHERE [Id] = @Id";
            if (sql.IsNullOrEmpty())
            {
                sql = defaultSql;
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartner:Select()-> Connection is null");
            }
            else
            {
                SqlCommand command = new SqlCommand(sql, conn.SqlConn);

                // @Id is bound from the current Id even when the caller supplies sql, so custom
                // SQL may filter on @Id or ignore it.
                command.AddAndSetParameterInt("Id", Id, null);

                try
                {
                    if (conn.GetSqlTransaction() != null)
                    {
                        command.Transaction = conn.GetSqlTransaction();
                    }

                    using SqlDataReader dataReader = command.ExecuteReader();
                    // Only the first row is copied into the object, and any further rows are
                    // ignored.
                    if (dataReader.Read())
                    {
                        readNextRow = true;
                        ReadDataReader(dataReader);
                    }

                    dataReader.Close();
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in TablePartner:Select()-> " + ex.Message);
                }
                finally
                {
                    command.Dispose();
                }
            }

            return readNextRow;
        } // Select

        /// <summary>
        /// Loads the partner whose Auth Server Login Name equals loginName and returns true if one
        /// exists. A null or empty name returns false without querying and leaves the properties
        /// unchanged.
        /// </summary>
        public bool SelectAutherserverLoginName(Connection conn, string loginName)
        {
            if (loginName.IsNullOrEmpty())
            {
                return false;
            }

            bool readNextRow = false;
            string sql = @"SELECT * 
                        FROM Partner
                        WHERE [Auth Server Login Name] = @AuthServerLoginName";
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartner:SelectAutherserverLoginName()-> Connection is null");
            }
            else
            {
                SqlCommand command = new SqlCommand(sql, conn.SqlConn);

                // The login name parameter is sent as nvarchar of length 50, the same way
                // SetParameters writes the column.
                command.AddAndSetParameterNVarchar("AuthServerLoginName", loginName, 50, null);

                try
                {
                    if (conn.GetSqlTransaction() != null)
                    {
                        command.Transaction = conn.GetSqlTransaction();
                    }

                    using SqlDataReader dataReader = command.ExecuteReader();
                    if (dataReader.Read())
                    {
                        readNextRow = true;
                        ReadDataReader(dataReader);
                    }

                    dataReader.Close();
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in TablePartner:SelectAutherserverLoginName()-> " + ex.Message);
                }
                finally
                {
                    command.Dispose();
                }
            }

            return readNextRow;
        } // SelectAutherserverLoginName

        /// <summary>
        /// The query has no WHERE or ORDER BY, so it loads whichever row the server returns first.
        /// When the table holds more than one partner, SQL does not define which one that is. The
        /// method returns false only when the table is empty.
        /// </summary>
        public bool SelectDefaultDomainName(Connection conn)
        {
            bool readNextRow = false;
            string sql = @"SELECT * FROM Partner";
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartner:SelectDefaultDomainName()-> Connection is null");
            }
            else
            {
                SqlCommand command = new SqlCommand(sql, conn.SqlConn);

                try
                {
                    if (conn.GetSqlTransaction() != null)
                    {
                        command.Transaction = conn.GetSqlTransaction();
                    }

                    using SqlDataReader dataReader = command.ExecuteReader();
                    if (dataReader.Read())
                    {
                        readNextRow = true;
                        ReadDataReader(dataReader);
                    }

                    dataReader.Close();
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in TablePartner:SelectDefaultDomainName()-> " + ex.Message);
                }
                finally
                {
                    command.Dispose();
                }
            }

            return readNextRow;
        } // SelectDefaultDomainName

        /// <summary>
        /// Loads the partner whose Domain Name equals domainName and returns true on a match. A
        /// null or empty name returns false without touching the database.
        /// </summary>
        public bool SelectDomainName(Connection conn, string domainName)
        {
            if (domainName.IsNullOrEmpty())
            {
                return false;
            }

            bool readNextRow = false;
            string sql = @"SELECT * 
                        FROM Partner 
                        WHERE [Domain Name] = @DomainName";
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartner:SelectDomainName()-> Connection is null");
            }
            else
            {
                SqlCommand command = new SqlCommand(sql, conn.SqlConn);

                // The name is bound as nvarchar(100), the same length SetParameters uses for the
                // column.
                command.AddAndSetParameterNVarchar("DomainName", domainName, 100, true);

                try
                {
                    if (conn.GetSqlTransaction() != null)
                    {
                        command.Transaction = conn.GetSqlTransaction();
                    }

                    using SqlDataReader dataReader = command.ExecuteReader();
                    if (dataReader.Read())
                    {
                        readNextRow = true;
                        ReadDataReader(dataReader);
                    }

                    dataReader.Close();
                    dataReader.Dispose();
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in TablePartner:SelectDomainName()-> " + ex.Message);
                }
                finally
                {
                    command.Dispose();
                }
            }

            return readNextRow;
        } // SelectDomainName

        /// <summary>
        /// Reports whether serialNumberPrefix already belongs to a partner other than partnerId. A
        /// null or empty prefix is never in use. Only the first matching row is checked.
        /// </summary>
        public bool SerialNumberPrefixInUse(Connection conn, int partnerId, string serialNumberPrefix)
        {
            if (serialNumberPrefix.IsNullOrEmpty())
            {
                return false;
            }

            bool inUse = false;
            string sql = @"SELECT * 
                        FROM Partner 
                        WHERE [Printed Serial Number Prefix] = @PrintedSerialNumberPrefix";
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartner:SerialNumberPrefixInUse()-> Connection is null");
            }
            else
            {
                SqlCommand command = new SqlCommand(sql, conn.SqlConn);

                // Bound as nvarchar(10), the same length SetParameters uses for the prefix column.
                command.AddAndSetParameterNVarchar("PrintedSerialNumberPrefix", serialNumberPrefix, 10, true);

                try
                {
                    if (conn.GetSqlTransaction() != null)
                    {
                        command.Transaction = conn.GetSqlTransaction();
                    }

                    using SqlDataReader dataReader = command.ExecuteReader();
                    if (dataReader.Read())
                    {
                        // A partnerId of -1 stands for a partner with no row yet, so any row that
                        // holds the prefix counts as a clash.
                        if (partnerId == -1)
                        {
                            inUse = true;
                        }
                        else
                        {
                            // ReadDataReader overwrites every property of this object, Id
                            // included, with the matching row before the comparison. For example,
                            // with partnerId 7, a match on row 7 returns false and a match on row
                            // 3 returns true. In both cases this object now holds that row's
                            // values.
                            ReadDataReader(dataReader);
                            if (partnerId != Id)
                            {
                                inUse = true;
                            }
                        }
                    }

                    dataReader.Close();
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in TablePartner:SerialNumberPrefixInUse()-> " + ex.Message);
                }
                finally
                {
                    command.Dispose();
                }
            }

            return inUse;
        } // SerialNumberPrefixInUse

        /// <summary>
        /// Overwrites all 26 data columns of the row whose Id equals this object's Id with the
        /// current property values. Any property not loaded first is written as it stands, so a
        /// full Select beforehand keeps the other columns intact. An Id that matches no row changes
        /// nothing and raises no error, because the affected-row count is not checked.
        /// </summary>
        public void Update(Connection conn)
        {
            string sql = @"UPDATE Partner  
                        SET [Partner Name]=@PartnerName, 
                            [Master Seed]=@MasterSeed,
                            [Last Updated]=@LastUpdated, 
                            [Last Updated By First Name]=@LastUpdatedByFirstName, 
                            [Last Updated By Last Name]=@LastUpdatedByLastName, 
                            [Auth Server Login Name]=@AuthServerLoginName,
                            [Auth Server Login Password]=@AuthServerLoginPassword, 
                            [Printed Serial Number Prefix]=@PrintedSerialNumberPrefix, 
                            [SMS Gateway Provider]=@SMSGatewayProvider, 
                            [SMTP Server]=@SMTPServer, 
                            [SMTP Server Username]=@SMTPServerUsername, 
                            [SMTP Server Password]=@SMTPServerPassword, 
                            [Email Type]=@EmailType, 
                            [Licensed Options]=@LicensedOptions, 
                            [SMS Sid]=@SMSSid, 
                            [SMS Gateway User Name]=@SMSGatewayUserName, 
                            [SMS Gateway Password]=@SMSGatewayPassword, 
                            [SMS Gateway Provider Specific1]=@SMSGatewayProviderSpecific1, 
                            [SMS Gateway Provider Specific2]=@SMSGatewayProviderSpecific2, 
                            [Server IP List]=@ServerIPList, 
                            [Radius Client IP List]=@RadiusClientIPList,
                            [Radius Secret]=@RadiusSecret,
                            [Radius Client Port]=@RadiusClientPort, 
                            [Radius Client Proxy]=@RadiusClientProxy, 
                            [Radius Client Proxy Secret]=@RadiusClientProxySecret,
                            [Domain Name]=@DomainName 
                        WHERE Id= @Id";

            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartner:Update()-> Connection is null");
            }
            else
            {
                SqlCommand command = new SqlCommand(sql, conn.SqlConn);

                // Called with isAdd false, so @Id is bound for the WHERE clause. The call sits
                // outside the try, so errors from parameter binding are not rewrapped.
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
                    throw new Exception("Error in TablePartner:Update()-> " + ex.Message);
                }
                finally
                {
                    command.Dispose();
                }
            }
        } // Update

        /// <summary>
        /// Copies the current reader row into the properties by column name. Each column must exist
        /// in the result, so custom SQL passed to Select must return every Partner column, or the
        /// reader's indexer throws and the caller wraps the error.
        /// </summary>
        void ReadDataReader(SqlDataReader dataReader)
        {
            Id = dataReader["Id"].ToInt32();
            // These first columns go through ToString. DBNull.ToString() returns an empty string,
            // so a null in these columns becomes "" rather than null.
            PartnerName = dataReader["Partner Name"].ToString();
            MasterSeed = dataReader["Master Seed"].ToString();
            LastUpdated = dataReader["Last Updated"].ToDateTime();
            LastUpdatedByFirstName = dataReader["Last Updated By First Name"].ToString();
            LastUpdatedByLastName = dataReader["Last Updated By Last Name"].ToString();
            AuthServerLoginName = dataReader["Auth Server Login Name"].ToString();
            AuthServerLoginPassword = dataReader["Auth Server Login Password"].ToString();
            // From here on, columns go through ToNullableString and ToNullableInt16, the path used
            // for columns that SetParameters binds with true as its last argument.
            PrintedSerialNumberPrefix = dataReader["Printed Serial Number Prefix"].ToNullableString();
            SMSGatewayProvider = dataReader["SMS Gateway Provider"].ToNullableInt16();
            SMTPServer = dataReader["SMTP Server"].ToNullableString();
            SMTPServerUsername = dataReader["SMTP Server Username"].ToNullableString();
            SMTPServerPassword = dataReader["SMTP Server Password"].ToNullableString();
            EmailType = dataReader["Email Type"].ToNullableInt16();
            LicensedOptions = dataReader["Licensed Options"].ToNullableString();
            SMSSId = dataReader["SMS Sid"].ToNullableString();
            SMSGatewayUsername = dataReader["SMS Gateway User Name"].ToNullableString();
            SMSGatewayPassword = dataReader["SMS Gateway Password"].ToNullableString();
            SMSGatewayProviderSpecific1 = dataReader["SMS Gateway Provider Specific1"].ToNullableString();
            SMSGatewayProviderSpecific2 = dataReader["SMS Gateway Provider Specific2"].ToNullableString();
            ServerIPList = dataReader["Server IP List"].ToNullableString();
            RadiusClientIPList = dataReader["Radius Client IP List"].ToNullableString();
            RadiusSecret = dataReader["Radius Secret"].ToNullableString();
            RadiusClientPort = dataReader["Radius Client Port"].ToNullableString();
            RadiusClientProxy = dataReader["Radius Client Proxy"].ToNullableString();
            RadiusClientProxySecret = dataReader["Radius Client Proxy Secret"].ToNullableString();
            DomainName = dataReader["Domain Name"].ToNullableString();
        } // ReadDataReader

        /// <summary>
        /// Binds each property under the name used by the INSERT and UPDATE placeholders, with each
        /// nvarchar length matching its column. Adding a column means adding the same name to the
        /// SQL text, here, and a read in ReadDataReader.
        /// </summary>
        void SetParameters(SqlCommand command, bool isAdd)
        {
            // Add must not get an input @Id, because it has already bound @Id as an output
            // parameter for SCOPE_IDENTITY().
            if (!isAdd)
            {
                command.AddAndSetParameterInt("Id", Id, null);
            }

            command.AddAndSetParameterNVarchar("PartnerName", PartnerName, 100, null);
            command.AddAndSetParameterNVarchar("MasterSeed", MasterSeed, 128, null);
            command.AddAndSetParameterDateTime("LastUpdated", LastUpdated, null);
            command.AddAndSetParameterNVarchar("LastUpdatedByFirstName", LastUpdatedByFirstName, 50, null);
            command.AddAndSetParameterNVarchar("LastUpdatedByLastName", LastUpdatedByLastName, 50, null);
            command.AddAndSetParameterNVarchar("AuthServerLoginName", AuthServerLoginName, 50, null);
            command.AddAndSetParameterNVarchar("AuthServerLoginPassword", AuthServerLoginPassword, 50, null);
            command.AddAndSetParameterNVarchar("PrintedSerialNumberPrefix", PrintedSerialNumberPrefix, 10, true);
            command.AddAndSetParameterSmallInt("SMSGatewayProvider", SMSGatewayProvider, true);
            command.AddAndSetParameterNVarchar("SMTPServer", SMTPServer, 100, true);
            command.AddAndSetParameterNVarchar("SMTPServerUsername", SMTPServerUsername, 100, true);
            command.AddAndSetParameterNVarchar("SMTPServerPassword", SMTPServerPassword, 100, true);
            command.AddAndSetParameterSmallInt("EmailType", EmailType, true);
            command.AddAndSetParameterNVarchar("LicensedOptions", LicensedOptions, 100, true);
            command.AddAndSetParameterNVarchar("SMSSId", SMSSId, 11, true);
            command.AddAndSetParameterNVarchar("SMSGatewayUsername", SMSGatewayUsername, 50, true);
            command.AddAndSetParameterNVarchar("SMSGatewayPassword", SMSGatewayPassword, 50, true);
            command.AddAndSetParameterNVarchar("SMSGatewayProviderSpecific1", SMSGatewayProviderSpecific1, 50, true);
            command.AddAndSetParameterNVarchar("SMSGatewayProviderSpecific2", SMSGatewayProviderSpecific2, 50, true);
            command.AddAndSetParameterNVarchar("ServerIPList", ServerIPList, 512, true);
            command.AddAndSetParameterNVarchar("RadiusClientIPList", RadiusClientIPList, 150, true);
            command.AddAndSetParameterNVarchar("RadiusSecret", RadiusSecret, 150, true);
            command.AddAndSetParameterNVarchar("RadiusClientPort", RadiusClientPort, 50, true);
            command.AddAndSetParameterNVarchar("RadiusClientProxy", RadiusClientProxy, 150, true);
            command.AddAndSetParameterNVarchar("RadiusClientProxySecret", RadiusClientProxySecret, 150, true);
            command.AddAndSetParameterNVarchar("DomainName", DomainName, 100, true);
        } // SetParameters
    } // TablePartner
}
