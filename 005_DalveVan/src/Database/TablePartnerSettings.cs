/*
 * Maps one row of the PartnerSettings table to an object with one property per column, and moves
 * it to and from SQL Server through a Connection wrapper. Add inserts the current property values
 * and stores the new identity in Id. Select, Update and UpdateEventLogSyncComplete all use Id as
 * the row key, so Id must already hold the row's key, set by Add or by the caller, before any of
 * them is called. Add and Update share SetParameters to bind the properties, and Select loads them
 * back through ReadDataReader. Each command joins the wrapper's open transaction when there is
 * one, and a null SqlConn raises an exception before any SQL runs.
 */
using System;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    /// <summary>
    /// Each property stands for one column, but the names don't always match: several columns have
    /// spaces, such as [Partner Id] and [Max User Failed Logins], and Fido2AllowTemporaryOTP is
    /// stored in [Fido2AllowTemporaryOTPLength]. Renaming or adding a column means changing the
    /// INSERT list, the UPDATE list, ReadDataReader and SetParameters together. A mismatch only
    /// shows up at run time, as a SQL error or a missing-column error from the reader.
    /// </summary>
    public class TablePartnerSettings
    {
        public string ActivationCode { get; set; }
        public string APISecurity { get; set; }
        public string DirectoryAuthEndPoint { get; set; }
        public short? DirectoryAuthType { get; set; }
        public int? EmailOTPLifeTimeSeconds { get; set; }
        public string EncyptionEndPoint { get; set; }
        public short? EncyptionType { get; set; }
        /// <summary>
        /// The five EventSpooler status strings (Error, ActionRequired, Info, Warning, Success) are
        /// bound in SetParameters as nchar with length 1, so each holds a single character.
        /// </summary>
        public string EventSpoolerActionRequired { get; set; }
        public string EventSpoolerEndPoint { get; set; }
        public string EventSpoolerError { get; set; }
        public string EventSpoolerInfo { get; set; }
        public short? EventSpoolerOption { get; set; }
        public string EventSpoolerSuccess { get; set; }
        public string EventSpoolerWarning { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// IV and Salt are both bound as nvarchar of length 20 in SetParameters.
        /// </summary>
        public string IV { get; set; }
        /// <summary>
        /// LastEventLogSyncDate and LastEventLogSyncId are the only two columns that
        /// UpdateEventLogSyncComplete writes. The caller must set them, together with Id, before
        /// calling it.
        /// </summary>
        public DateTime? LastEventLogSyncDate { get; set; }
        public int? LastEventLogSyncId { get; set; }
        public int? MaxDevices { get; set; }
        public short? MaxUserFailedLogins { get; set; }
        public int? MaxUsers { get; set; }
        /// <summary>
        /// Unlike most settings, PartnerId is not nullable. It is bound in SetParameters without
        /// the trailing true argument that the nullable properties pass, and it is read back with
        /// ToInt32.
        /// </summary>
        public int PartnerId { get; set; }
        public short? PasswordExpirationDays { get; set; }
        public string Salt { get; set; }
        public int? SMSOTPLifeTimeSeconds { get; set; }
        public int? TempOTPLifeTimeSeconds { get; set; }
        public string TimeZone { get; set; }
        public short? TimeZoneOffset { get; set; }
        public short? MaxFailedUsernamePasswordLoginAttempts { get; set; }
        public bool? AllowAdminsToActivateFido2Tokens { get; set; }
        /// <summary>
        /// This bool is read from and written to the column [Fido2AllowTemporaryOTPLength], not a
        /// column of its own name. The SQL statements and ReadDataReader spell that column out, so
        /// keep all three in step.
        /// </summary>
        public bool? Fido2AllowTemporaryOTP { get; set; }
        /// <summary>
        /// Fido2DefaultSendOtpLength, AllowVpnPinResetPinLength, IvrTimeOut and
        /// DefaultTotpTokenDriftUnits are byte? here. They are bound through the smallint helper,
        /// which widens byte? to short? implicitly. ReadDataReader reads them as short? and casts
        /// back to byte?, so stored values are expected to stay within 0 to 255.
        /// </summary>
        public byte? Fido2DefaultSendOtpLength { get; set; }
        public bool? FidoPasswordlessEnabled { get; set; }
        public bool? FidoSecondFactorEnabled { get; set; }
        public string FidoSupportedReleases { get; set; }
        public bool? AllowVpnPinAllowAlpha { get; set; }
        public bool? AllowVpnPinReset { get; set; }
        public byte? AllowVpnPinResetPinLength { get; set; }
        public bool? CountPushTimeoutsAsRejected { get; set; }
        public string IvrCancelKey { get; set; }
        public byte? IvrTimeOut { get; set; }
        public bool? LogEventOtpUsageInOtpTable { get; set; }
        public bool? LogResultCode9116 { get; set; }
        public string LogResultCodeFindUser9001PartnerBlackList { get; set; }
        public short? MaxAuditRecordCount { get; set; }
        public short? MaxAuthenticationHistoryRecordCount { get; set; }
        public bool? LogSuccessfulApiCheck { get; set; }
        public bool? AlwaysAllowMobileTokenResets { get; set; }
        public short? DefaultTokenExpirationIncrementDays { get; set; }
        public byte? DefaultTotpTokenDriftUnits { get; set; }
        public bool? DisableMobileUserActivateChangeAllowUserDefinedNameOverride { get; set; }
        public bool? ExceedTokenUsesWarningOnly { get; set; }
        public string MobileProvisioningIssuer { get; set; }
        public bool? AllowLoginEmailName { get; set; }
        public bool? AllowLoginSsoName { get; set; }

        /// <summary>
        /// Inserts every property as a new row and writes the generated identity into Id. If the
        /// insert fails with error 2601, it runs the same statement again, up to a fixed count. Any
        /// other SQL error is rethrown at once as a plain Exception whose message carries the
        /// method prefix and the SQL message.
        /// </summary>
        public void Add(Connection conn)
        {
            // The INSERT and SET run as one batch. SCOPE_IDENTITY returns the identity generated
            // in this scope, so an identity produced inside a trigger on another table does not
            // end up in @Id.
            string strAdd = @"INSERT INTO PartnerSettings ([Partner Id],
                                                    [Max User Failed Logins],
                                                    [Max Users],
                                                    [Max Devices],
                                                    [Expiration Date],
                                                    [Activation Code],
                                                    [TimeZone],[TimeZoneOffset],
                                                    [SMSOTPLifeTimeSeconds],
                                                    [EmailOTPLifeTimeSeconds],
                                                    [TempOTPLifeTimeSeconds],
                                                    [EncyptionType],
                                                    [EventSpoolerOption],
                                                    [EventSpoolerEndPoint],
                                                    [EventSpoolerError],
                                                    [EventSpoolerActionRequired],
                                                    [EventSpoolerInfo],
                                                    [EventSpoolerWarning],
                                                    [EventSpoolerSuccess],
                                                    [EncyptionEndPoint],
                                                    [DirectoryAuthEndPoint],
                                                    [IV],
                                                    [Salt],
                                                    [DirectoryAuthType],
                                                    [LastEventLogSyncId],
                                                    [LastEventLogSyncDate],
                                                    [Password Expiration Days],
                                                    [API Security],
                                                    [MaxFailedUsernamePasswordLoginAttempts],
                                                    [AllowAdminsToActivateFido2Tokens],
                                                    [Fido2AllowTemporaryOTPLength],
                                                    [Fido2DefaultSendOtpLength],
                                                    [FidoPasswordlessEnabled],
                                                    [FidoSecondFactorEnabled],
                                                    [FidoSupportedReleases],
                                                    [AllowVpnPinAllowAlpha],
                                                    [AllowVpnPinReset],
                                                    [AllowVpnPinResetPinLength],
                                                    [CountPushTimeoutsAsRejected],
                                                    [IvrCancelKey],
                                                    [IvrTimeOut],
                                                    [LogEventOtpUsageInOtpTable],
                                                    [LogResultCode9116],
                                                    [LogResultCodeFindUser9001PartnerBlackList],
                                                    [MaxAuditRecordCount],
                                                    [MaxAuthenticationHistoryRecordCount],
                                                    [LogSuccessfulApiCheck],
                                                    [AlwaysAllowMobileTokenResets],
                                                    [DefaultTokenExpirationIncrementDays],
                                                    [DefaultTotpTokenDriftUnits],
                                                    [DisableMobileUserActivateChangeAllowUserDefinedNameOverride],
                                                    [ExceedTokenUsesWarningOnly],
                                                    [MobileProvisioningIssuer],
                                                    [AllowLoginEmailName],
                                                    [AllowLoginSsoName]) 
                        VALUES (@PartnerId,
                                @MaxUserFailedLogins,
                                @MaxUsers,
                                @MaxDevices,
                                @ExpirationDate,
                                @ActivationCode,
                                @TimeZone,
                                @TimeZoneOffset,
                                @SMSOTPLifeTimeSeconds,
                                @EmailOTPLifeTimeSeconds,
                                @TempOTPLifeTimeSeconds,
                                @EncyptionType,
                                @EventSpoolerOption,
                                @EventSpoolerEndPoint,
                                @EventSpoolerError,
                                @EventSpoolerActionRequired,
                                @EventSpoolerInfo,
                                @EventSpoolerWarning,
                                @EventSpoolerSuccess,
                                @EncyptionEndPoint,
                                @DirectoryAuthEndPoint,
                                @IV,
                                @Salt,
                                @DirectoryAuthType,
                                @LastEventLogSyncId,
                                @LastEventLogSyncDate,
                                @PasswordExpirationDays,
                                @APISecurity,
                                @MaxFailedUsernamePasswordLoginAttempts,
                                @AllowAdminsToActivateFido2Tokens,
                                @Fido2AllowTemporaryOTP,
                                @Fido2DefaultSendOtpLength,
                                @FidoPasswordlessEnabled,
                                @FidoSecondFactorEnabled,
                                @FidoSupportedReleases,
                                @AllowVpnPinAllowAlpha,
                                @AllowVpnPinReset,
                                @AllowVpnPinResetPinLength,
                                @CountPushTimeoutsAsRejected,
                                @IvrCancelKey,
                                @IvrTimeOut,
                                @LogEventOtpUsageInOtpTable,
                                @LogResultCode9116,
                                @LogResultCodeFindUser9001PartnerBlackList,
                                @MaxAuditRecordCount,
                                @MaxAuthenticationHistoryRecordCount,
                                @LogSuccessfulApiCheck,
                                @AlwaysAllowMobileTokenResets,
                                @DefaultTokenExpirationIncrementDays,
                                @DefaultTotpTokenDriftUnits,
                                @DisableMobileUserActivateChangeAllowUserDefinedNameOverride,
                                @ExceedTokenUsesWarningOnly,
                                @MobileProvisioningIssuer,
                                @AllowLoginEmailName,
                                @AllowLoginSsoName)
                        SET @Id = SCOPE_IDENTITY();";

            // blnSuccess drives the retry loop and count tallies duplicate-key failures. Both are
            // local, so each call to Add starts with a fresh retry budget.
            bool blnSuccess = false;
            int count = 0;

            while (!blnSuccess)
            {
                // Each pass assumes success, and only the SqlException handler sets the flag back
                // to false. So a clean execution leaves the loop after one pass.
                blnSuccess = true;

                // The connection is checked on every pass. A null SqlConn throws straight out of
                // the loop, before a command is built.
                if (conn.SqlConn == null)
                    throw new Exception("TablePartnerSettings:Add()-> Connection is null");

                // A new command is built on each pass because the previous one is disposed in the
                // finally block.
                SqlCommand command = new SqlCommand(strAdd, conn.SqlConn);
                // @Id is declared only as an output parameter here. The identity value is read
                // from it after execution, since the batch returns no result set.
                SqlParameter identityParam = new SqlParameter("@Id", System.Data.SqlDbType.Int)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                command.Parameters.Add(identityParam);

                // Passing true stops SetParameters from adding an input @Id. That parameter would
                // clash with the output @Id added just above.
                SetParameters(command, true);

                try
                {
                    // SqlClient rejects commands on a connection with a pending local transaction
                    // unless the command is given that transaction. So every command here copies
                    // the wrapper's transaction when one exists.
                    if (conn.GetSqlTransaction() != null)
                        command.Transaction = conn.GetSqlTransaction();

                    // The batch produces no rows, so ExecuteScalar's return value is ignored. The
                    // result arrives only through identityParam.
                    command.ExecuteScalar();
                    // The output value comes back as a boxed int and is unboxed here. The retry
                    // loop can end only after this line has run, because reaching it leaves
                    // blnSuccess true.
                    this.Id = (int)identityParam.Value;
                }
                catch (SqlException ex)
                {
                    // Clearing the flag sends control round the loop again, unless one of the
                    // throws below ends the call first.
                    blnSuccess = false;
                    string errMsg = "Error in TablePartnerSettings:Add()-> " + ex.Message;

                    // SQL Server error 2601 is a duplicate key row in a unique index. Only this
                    // number is retried, with the same parameter values. Trace: failures 1 to 10
                    // raise count to 10 and loop again. The 11th failure makes count 11, which is
                    // greater than 10, and throws. So there are at most 11 executions.
                    if (ex.Number == 2601)
                    {
                        count++;

                        if (count > 10)
                            throw new Exception(errMsg);
                    }
                    else
                    {
                        // Every other SQL error ends the call on its first occurrence. Exceptions
                        // that are not SqlException, such as one from the unboxing on the identity
                        // line, are not caught here and propagate unchanged.
                        throw new Exception(errMsg);
                    }
                }
                finally
                {
                    // Disposing in finally releases the command on success, on retry and on throw
                    // alike.
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads the row whose Id matches this object's Id and returns true. If no row comes back,
        /// it returns false and leaves every property as it was. A caller-supplied sql replaces the
        /// default query but must still return the columns ReadDataReader looks up by name.
        /// SqlDataReader's string indexer throws IndexOutOfRangeException for a missing column.
        /// </summary>
        public bool Select(Connection conn, string sql)
        {
            bool blnStatus = false;

            string strSelect = @"SELECT *
                                     FROM PartnerSettings 
                                     WHERE [Id] = @Id";

            // An empty sql argument falls back to the lookup by Id.
            if (sql.IsNullOrEmpty())
                sql = strSelect;

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerSettings:Select()-> Connection is null");

            using (var command = new SqlCommand(sql, conn.SqlConn))
            {
                // @Id is bound even when the caller supplies its own sql. Such a query may
                // reference @Id, and need not.
                command.AddAndSetParameterInt("Id", Id);

                // The command joins the wrapper's open transaction, for the same SqlClient rule as
                // in Add.
                if (conn.GetSqlTransaction() != null)
                    command.Transaction = conn.GetSqlTransaction();

                // The nested using blocks close the reader before the command is disposed, even if
                // ReadDataReader throws part-way through the row.
                using (SqlDataReader dataReader = command.ExecuteReader())
                {
                    // Only the first row is read. If a custom query returns several rows, the rest
                    // are ignored and the result depends on the row order.
                    if (dataReader.Read())
                    {
                        blnStatus = true;
                        ReadDataReader(dataReader);
                    }
                }
            }

            return blnStatus;
        }

        public void UpdateEventLogSyncComplete(Connection connection)
        {
            const string QUERY = @"UPDATE [PartnerSettings] 
                        SET [LastEventLogSyncId]=@LastEventLogSyncId, 
                            [LastEventLogSyncDate]=@LastEventLogSyncDate
                        WHERE [Id] = @Id";

            Update(connection, QUERY);
        }

        /// <summary>
        /// Writes every property to the row whose Id matches. The optional sql replaces the
        /// statement while keeping the same bound parameters, which is how
        /// UpdateEventLogSyncComplete narrows the write.
        /// </summary>
        public void Update(Connection conn, string sql = null)
        {
            const string QUERY = @"UPDATE PartnerSettings  
                        SET [Partner Id]=@PartnerId, 
                            [Max User Failed Logins]=@MaxUserFailedLogins, 
                            [Max Users]=@MaxUsers, 
                            [Max Devices]=@MaxDevices, 
                            [Expiration Date]=@ExpirationDate, 
                            [Activation Code]=@ActivationCode,
                            [TimeZone]=@TimeZone, 
                            [TimeZoneOffset]=@TimeZoneOffset, 
                            [SMSOTPLifeTimeSeconds]=@SMSOTPLifeTimeSeconds, 
                            [EmailOTPLifeTimeSeconds]=@EmailOTPLifeTimeSeconds, 
                            [TempOTPLifeTimeSeconds]=@TempOTPLifeTimeSeconds, 
                            [EncyptionType]=@EncyptionType, 
                            [EventSpoolerOption]=@EventSpoolerOption,
                            [EventSpoolerEndPoint]=@EventSpoolerEndPoint, 
                            [EventSpoolerError]=@EventSpoolerError, 
                            [EventSpoolerActionRequired]=@EventSpoolerActionRequired, 
                            [EventSpoolerInfo]=@EventSpoolerInfo, 
                            [EventSpoolerWarning]=@EventSpoolerWarning, 
                            [EventSpoolerSuccess]=@EventSpoolerSuccess, 
                            [EncyptionEndPoint]=@EncyptionEndPoint, 
                            [DirectoryAuthEndPoint]=@DirectoryAuthEndPoint, 
                            [IV]=@IV, 
                            [Salt]=@Salt, 
                            [DirectoryAuthType]=@DirectoryAuthType, 
                            [LastEventLogSyncId]=@LastEventLogSyncId, 
                            [LastEventLogSyncDate]=@LastEventLogSyncDate,
                            [Password Expiration Days]=@PasswordExpirationDays, 
                            [API Security]=@APISecurity, 
                            [MaxFailedUsernamePasswordLoginAttempts]=@MaxFailedUsernamePasswordLoginAttempts,
                            [AllowAdminsToActivateFido2Tokens]=@AllowAdminsToActivateFido2Tokens,
                            [Fido2AllowTemporaryOTPLength]=@Fido2AllowTemporaryOTP,
                            [Fido2DefaultSendOtpLength]=@Fido2DefaultSendOtpLength,
                            [FidoPasswordlessEnabled]=@FidoPasswordlessEnabled,
                            [FidoSecondFactorEnabled]=@FidoSecondFactorEnabled,
                            [FidoSupportedReleases]=@FidoSupportedReleases,
                            [AllowVpnPinAllowAlpha]=@AllowVpnPinAllowAlpha,
                            [AllowVpnPinReset]=@AllowVpnPinReset,
                            [AllowVpnPinResetPinLength]=@AllowVpnPinResetPinLength,
                            [CountPushTimeoutsAsRejected]=@CountPushTimeoutsAsRejected,
                            [IvrCancelKey]=@IvrCancelKey,
                            [IvrTimeOut]=@IvrTimeOut,
                            [LogEventOtpUsageInOtpTable]=@LogEventOtpUsageInOtpTable,
                            [LogResultCode9116]=@LogResultCode9116,
                            [LogResultCodeFindUser9001PartnerBlackList]=@LogResultCodeFindUser9001PartnerBlackList,
                            [MaxAuditRecordCount]=@MaxAuditRecordCount,
                            [MaxAuthenticationHistoryRecordCount]=@MaxAuthenticationHistoryRecordCount,
                            [LogSuccessfulApiCheck]=@LogSuccessfulApiCheck,
                            [AlwaysAllowMobileTokenResets]=@AlwaysAllowMobileTokenResets,
                            [DefaultTokenExpirationIncrementDays]=@DefaultTokenExpirationIncrementDays,
                            [DefaultTotpTokenDriftUnits]=@DefaultTotpTokenDriftUnits,
                            [DisableMobileUserActivateChangeAllowUserDefinedNameOverride]=@DisableMobileUserActivateChangeAllowUserDefinedNameOverride,
                            [ExceedTokenUsesWarningOnly]=@ExceedTokenUsesWarningOnly,
                            [MobileProvisioningIssuer]=@MobileProvisioningIssuer,
                            [AllowLoginEmailName]=@AllowLoginEmailName,
                            [AllowLoginSsoName]=@AllowLoginSsoName
                        WHERE Id= @Id";

            // Null, the default, or empty sql selects the full-row UPDATE above.
            if (sql.IsNullOrEmpty())
                sql = QUERY;

            // This check runs before the try block, so its exception escapes with its own message
            // and is not wrapped with the Update prefix.
            if (conn.SqlConn == null)
                throw new Exception("TablePartnerSettings:Update()-> Connection is null");

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            // Passing false makes SetParameters bind the input @Id needed by the WHERE clause.
            SetParameters(command, false);

            try
            {
                // The command joins the wrapper's open transaction, for the same SqlClient rule as
                // in Add.
                if (conn.GetSqlTransaction() != null)
                    command.Transaction = conn.GetSqlTransaction();

                // The affected-row count is not checked. An Id that matches no row changes nothing
                // and raises no error.
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Every failure, SQL or otherwise, is rethrown as a plain Exception with the
                // prefix and the inner message. Callers cannot catch SqlException from this method
                // or read its error number.
                throw new Exception("Error in TablePartnerSettings:Update()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        /// <summary>
        /// Copies one reader row into the properties by column name, using the spaced names where
        /// the table has them. It relies on the conversion extensions to turn database values into
        /// the property types, so a property whose type changes needs the matching To* call here.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            // Id and PartnerId use ToInt32, the non-nullable conversion, matching their int
            // properties. Every other column goes through a ToNullable variant.
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["Partner Id"].ToInt32();
            MaxUserFailedLogins = dataReader["Max User Failed Logins"].ToNullableInt16();
            MaxUsers = dataReader["Max Users"].ToNullableInt();
            MaxDevices = dataReader["Max Devices"].ToNullableInt();
            ExpirationDate = dataReader["Expiration Date"].ToNullableDateTime();
            ActivationCode = dataReader["Activation Code"].ToNullableString();
            TimeZone = dataReader["TimeZone"].ToNullableString();
            TimeZoneOffset = dataReader["TimeZoneOffset"].ToNullableInt16();
            // SMSOTPLifeTimeSeconds is declared as int? and is read through the int conversion,
            // like the other lifetimes. For example, 300 means five minutes.
            SMSOTPLifeTimeSeconds = dataReader["SMSOTPLifeTimeSeconds"].ToNullableInt();
            EmailOTPLifeTimeSeconds = dataReader["EmailOTPLifeTimeSeconds"].ToNullableInt();
            TempOTPLifeTimeSeconds = dataReader["TempOTPLifeTimeSeconds"].ToNullableInt();
            EncyptionType = dataReader["EncyptionType"].ToNullableInt16();
            EventSpoolerOption = dataReader["EventSpoolerOption"].ToNullableInt16();
            EventSpoolerEndPoint = dataReader["EventSpoolerEndPoint"].ToNullableString();
            EventSpoolerError = dataReader["EventSpoolerError"].ToNullableString();
            EventSpoolerActionRequired = dataReader["EventSpoolerActionRequired"].ToNullableString();
            EventSpoolerInfo = dataReader["EventSpoolerInfo"].ToNullableString();
            EventSpoolerWarning = dataReader["EventSpoolerWarning"].ToNullableString();
            EventSpoolerSuccess = dataReader["EventSpoolerSuccess"].ToNullableString();
            EncyptionEndPoint = dataReader["EncyptionEndPoint"].ToNullableString();
            DirectoryAuthEndPoint = dataReader["DirectoryAuthEndPoint"].ToNullableString();
            IV = dataReader["IV"].ToNullableString();
            Salt = dataReader["Salt"].ToNullableString();
            DirectoryAuthType = dataReader["DirectoryAuthType"].ToNullableInt16();
            LastEventLogSyncId = dataReader["LastEventLogSyncId"].ToNullableInt();
            LastEventLogSyncDate = dataReader["LastEventLogSyncDate"].ToNullableDateTime();
            PasswordExpirationDays = dataReader["Password Expiration Days"].ToNullableInt16();
            APISecurity = dataReader["API Security"].ToNullableString();
            MaxFailedUsernamePasswordLoginAttempts = dataReader["MaxFailedUsernamePasswordLoginAttempts"].ToNullableInt16();
            AllowAdminsToActivateFido2Tokens = dataReader["AllowAdminsToActivateFido2Tokens"].ToNullableBool();
            // The bool property is filled from the column whose name ends in Length. This matches
            // how Add and Update write it.
            Fido2AllowTemporaryOTP = dataReader["Fido2AllowTemporaryOTPLength"].ToNullableBool();
            // The column is read as short? and narrowed to byte? by an explicit cast. A null value
            // stays null through the cast.
            Fido2DefaultSendOtpLength = (byte?)dataReader["Fido2DefaultSendOtpLength"].ToNullableInt16();
            FidoPasswordlessEnabled = dataReader["FidoPasswordlessEnabled"].ToNullableBool();
            FidoSecondFactorEnabled = dataReader["FidoSecondFactorEnabled"].ToNullableBool();
            FidoSupportedReleases = dataReader["FidoSupportedReleases"].ToNullableString();
            AllowVpnPinAllowAlpha = dataReader["AllowVpnPinAllowAlpha"].ToNullableBool();
            AllowVpnPinReset = dataReader["AllowVpnPinReset"].ToNullableBool();
            // This uses the same short?-to-byte? narrowing as Fido2DefaultSendOtpLength, here for
            // the PIN reset length.
            AllowVpnPinResetPinLength = (byte?)dataReader["AllowVpnPinResetPinLength"].ToNullableInt16();
            CountPushTimeoutsAsRejected = dataReader["CountPushTimeoutsAsRejected"].ToNullableBool();
            IvrCancelKey = dataReader["IvrCancelKey"].ToNullableString();
            // IvrTimeOut also goes through the short?-to-byte? narrowing.
            IvrTimeOut = (byte?)dataReader["IvrTimeOut"].ToNullableInt16();
            LogEventOtpUsageInOtpTable = dataReader["LogEventOtpUsageInOtpTable"].ToNullableBool();
            LogResultCode9116 = dataReader["LogResultCode9116"].ToNullableBool();
            LogResultCodeFindUser9001PartnerBlackList = dataReader["LogResultCodeFindUser9001PartnerBlackList"].ToNullableString();
            MaxAuditRecordCount = dataReader["MaxAuditRecordCount"].ToNullableInt16();
            MaxAuthenticationHistoryRecordCount = dataReader["MaxAuthenticationHistoryRecordCount"].ToNullableInt16();
            LogSuccessfulApiCheck = dataReader["LogSuccessfulApiCheck"].ToNullableBool();
            AlwaysAllowMobileTokenResets = dataReader["AlwaysAllowMobileTokenResets"].ToNullableBool();
            DefaultTokenExpirationIncrementDays = dataReader["DefaultTokenExpirationIncrementDays"].ToNullableInt16();
            // DefaultTotpTokenDriftUnits is the last column using the short?-to-byte? narrowing.
            DefaultTotpTokenDriftUnits = (byte?)dataReader["DefaultTotpTokenDriftUnits"].ToNullableInt16();
            DisableMobileUserActivateChangeAllowUserDefinedNameOverride = dataReader["DisableMobileUserActivateChangeAllowUserDefinedNameOverride"].ToNullableBool();
            ExceedTokenUsesWarningOnly = dataReader["ExceedTokenUsesWarningOnly"].ToNullableBool();
            MobileProvisioningIssuer = dataReader["MobileProvisioningIssuer"].ToNullableString();
            AllowLoginEmailName = dataReader["AllowLoginEmailName"].ToNullableBool();
            AllowLoginSsoName = dataReader["AllowLoginSsoName"].ToNullableBool();
        }

        /// <summary>
        /// Binds one named parameter per property, using the SQL type and length given to each
        /// helper. Those lengths must match the columns' declared sizes. Add and Update both rely
        /// on every parameter their statements reference being added here, so a column added to
        /// either statement needs a line here as well.
        /// </summary>
        private void SetParameters(SqlCommand command, bool isAdd)
        {
            // Only Update binds Id as input. For Add, @Id already exists on the command as the
            // output parameter, and adding it again would duplicate the name.
            if (!isAdd)
                command.AddAndSetParameterInt("Id", Id);

            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterSmallInt("MaxUserFailedLogins", MaxUserFailedLogins, true);
            command.AddAndSetParameterInt("MaxUsers", MaxUsers, true);
            command.AddAndSetParameterInt("MaxDevices", MaxDevices, true);
            command.AddAndSetParameterDateTime("ExpirationDate", ExpirationDate, true);
            command.AddAndSetParameterNVarchar("ActivationCode", ActivationCode, 128, true);
            command.AddAndSetParameterNVarchar("TimeZone", TimeZone, 50, true);
            command.AddAndSetParameterSmallInt("TimeZoneOffset", TimeZoneOffset, true);
            command.AddAndSetParameterInt("SMSOTPLifeTimeSeconds", SMSOTPLifeTimeSeconds, true);
            command.AddAndSetParameterInt("EmailOTPLifeTimeSeconds", EmailOTPLifeTimeSeconds, true);
            command.AddAndSetParameterInt("TempOTPLifeTimeSeconds", TempOTPLifeTimeSeconds, true);
            command.AddAndSetParameterSmallInt("EncyptionType", EncyptionType, true);
            command.AddAndSetParameterSmallInt("EventSpoolerOption", EventSpoolerOption, true);
            command.AddAndSetParameterNVarchar("EventSpoolerEndPoint", EventSpoolerEndPoint, 250, true);
            // These five EventSpooler values are fixed-length nchar(1), unlike the variable-length
            // nvarchar endpoints around them.
            command.AddAndSetParameterNChar("EventSpoolerError", EventSpoolerError, 1, true);
            command.AddAndSetParameterNChar("EventSpoolerActionRequired", EventSpoolerActionRequired, 1, true);
            command.AddAndSetParameterNChar("EventSpoolerInfo", EventSpoolerInfo, 1, true);
            command.AddAndSetParameterNChar("EventSpoolerWarning", EventSpoolerWarning, 1, true);
            command.AddAndSetParameterNChar("EventSpoolerSuccess", EventSpoolerSuccess, 1, true);
            command.AddAndSetParameterNVarchar("EncyptionEndPoint", EncyptionEndPoint, 250, true);
            command.AddAndSetParameterNVarchar("DirectoryAuthEndPoint", DirectoryAuthEndPoint, 250, true);
            command.AddAndSetParameterNVarchar("IV", IV, 20, true);
            command.AddAndSetParameterNVarchar("Salt", Salt, 20, true);
            command.AddAndSetParameterSmallInt("DirectoryAuthType", DirectoryAuthType, true);
            command.AddAndSetParameterInt("LastEventLogSyncId", LastEventLogSyncId, true);
            command.AddAndSetParameterDateTime("LastEventLogSyncDate", LastEventLogSyncDate, true);
            command.AddAndSetParameterSmallInt("PasswordExpirationDays", PasswordExpirationDays, true);
            // APISecurity, FidoSupportedReleases, LogResultCodeFindUser9001PartnerBlackList and
            // MobileProvisioningIssuer are bound as varchar, not nvarchar, with the lengths given
            // here.
            command.AddAndSetParameterVarchar("APISecurity", APISecurity, 150, true);
            command.AddAndSetParameterSmallInt("MaxFailedUsernamePasswordLoginAttempts", MaxFailedUsernamePasswordLoginAttempts, true);
            command.AddAndSetParameterBit("AllowAdminsToActivateFido2Tokens", AllowAdminsToActivateFido2Tokens, true);
            command.AddAndSetParameterBit("Fido2AllowTemporaryOTP", Fido2AllowTemporaryOTP, true);
            // A byte? argument is passed to the smallint helper through C#'s implicit widening to
            // short?. The same applies to the other three byte? settings below.
            command.AddAndSetParameterSmallInt("Fido2DefaultSendOtpLength", Fido2DefaultSendOtpLength, true);
            command.AddAndSetParameterBit("FidoPasswordlessEnabled", FidoPasswordlessEnabled, true);
            command.AddAndSetParameterBit("FidoSecondFactorEnabled", FidoSecondFactorEnabled, true);
            command.AddAndSetParameterVarchar("FidoSupportedReleases", FidoSupportedReleases, 50, true);
            command.AddAndSetParameterBit("AllowVpnPinAllowAlpha", AllowVpnPinAllowAlpha, true);
            command.AddAndSetParameterBit("AllowVpnPinReset", AllowVpnPinReset, true);
            command.AddAndSetParameterSmallInt("AllowVpnPinResetPinLength", AllowVpnPinResetPinLength, true);
            command.AddAndSetParameterBit("CountPushTimeoutsAsRejected", CountPushTimeoutsAsRejected, true);
            command.AddAndSetParameterNVarchar("IvrCancelKey", IvrCancelKey, 50, true);
            command.AddAndSetParameterSmallInt("IvrTimeOut", IvrTimeOut, true);
            command.AddAndSetParameterBit("LogEventOtpUsageInOtpTable", LogEventOtpUsageInOtpTable, true);
            command.AddAndSetParameterBit("LogResultCode9116", LogResultCode9116, true);
            command.AddAndSetParameterVarchar("LogResultCodeFindUser9001PartnerBlackList", LogResultCodeFindUser9001PartnerBlackList, 50, true);
            command.AddAndSetParameterSmallInt("MaxAuditRecordCount", MaxAuditRecordCount, true);
            command.AddAndSetParameterSmallInt("MaxAuthenticationHistoryRecordCount", MaxAuthenticationHistoryRecordCount, true);
            command.AddAndSetParameterBit("LogSuccessfulApiCheck", LogSuccessfulApiCheck, true);
            command.AddAndSetParameterBit("AlwaysAllowMobileTokenResets", AlwaysAllowMobileTokenResets, true);
            command.AddAndSetParameterSmallInt("DefaultTokenExpirationIncrementDays", DefaultTokenExpirationIncrementDays, true);
            // DefaultTotpTokenDriftUnits goes out as smallint too, mirroring the short read and
            // byte cast in ReadDataReader.
            command.AddAndSetParameterSmallInt("DefaultTotpTokenDriftUnits", DefaultTotpTokenDriftUnits, true);
            command.AddAndSetParameterBit("DisableMobileUserActivateChangeAllowUserDefinedNameOverride", DisableMobileUserActivateChangeAllowUserDefinedNameOverride, true);
            command.AddAndSetParameterBit("ExceedTokenUsesWarningOnly", ExceedTokenUsesWarningOnly, true);
            command.AddAndSetParameterVarchar("MobileProvisioningIssuer", MobileProvisioningIssuer, 50, true);
            command.AddAndSetParameterBit("AllowLoginEmailName", AllowLoginEmailName, true);
            command.AddAndSetParameterBit("AllowLoginSsoName", AllowLoginSsoName, true);
        }
    }
}
