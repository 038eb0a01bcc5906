/*
 * Maps rows of the Device table to TableDevice objects and back, using ADO.NET SqlCommand,
 * SqlDataReader and SqlDataAdapter over the Connection passed in. Single-row reads such as Select,
 * SelectDeviceById and SelectDeviceByPrintedSerialNumber fill the current instance through
 * ReadDataReader. The multi-row lookups fill a DataSet table named "Table0" and turn each row into
 * a new instance with GetDeviceFromDataSetRecord. Add and Update both bind their values through
 * SetParameters, and each command joins the transaction from GetSqlTransaction(1) when there is
 * one. Failures are rethrown as plain Exception objects whose message names the method. Reading
 * SecretKeyExpiration fills in a default based on the device type when it is null, so a later
 * write can store a date the row never held.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.AuthServerAPI.Database;
using DalveVan.Database;
using DalveVan.Configuration;
using System.Collections.Generic;

namespace DalveVan.Database
{
    using Constants;
    using PelreZa.Services.Notification;
    using DalveVan.AuthServerAPI.Database;
    using DalveVan.Configuration;
    using DalveVan.Enums;
    using DalveVan.Extensions;
    using System.Text;

    /// <summary>
    /// One instance holds one Device row. The instance methods read into it or write from it. The
    /// static methods run queries and return new instances, identifier lists or a yes/no answer.
    /// The explicit IPlaceholderToken member at the end exposes the mobile activation URL to code
    /// that only knows the interface.
    /// </summary>
    public class TableDevice : PelreZaRepository, IPlaceholderToken
    {
        /// <summary>
        /// The setter is private and the property starts with a new instance, so the same
        /// MobileUsage object lives for the life of the device. ReadDataReader and
        /// GetDeviceFromDataSetRecord only overwrite its Flags. CloneDevice is the only place that
        /// swaps in a different instance, and it does so on the clone.
        /// </summary>
        public MobileUsage MobileUsage { get; private set; } = new();
        public int? AssignedPartnerUserId { get; set; }
        public int? BatchId { get; set; }
        public string DeviceVersion { get; set; }
        public short? FailedOTPRequests { get; set; }
        public int Id { get; set; }
        public int? JobId { get; set; }
        public DateTime? LastOTPValidation { get; set; }
        public string Manufacturer { get; set; }
        public string ManufacturingDate { get; set; }
        public string MatrixCardValue { get; set; }
        public string MatrixChallenge { get; set; }
        public short? MatrixColumns { get; set; }
        public string MatrixOptions { get; set; }
        public string MatrixRowHeader { get; set; }
        public short? MatrixRows { get; set; }
        public string MaxUses { get; set; }
        public string MobileTokenIssuerName { get; set; }
        public string NextCounter { get; set; }
        public int OTPLength { get; set; }
        public int OTPType { get; set; }
        public short? OTPWindowSize { get; set; }
        public int? PartnerId { get; set; }
        public string PhysicalDeviceId { get; set; }
        public string PIN { get; set; }
        public string PrintedSerialNumber { get; set; }
        public DateTime? ProvisionDate { get; set; }
        public string PushProvisionToken { get; set; }
        public int? RFIDProtocol { get; set; }
        public string RFIDTag { get; set; }
        public string SecretKey { get; set; }
        public string SecretKeyChallengeClient { get; set; }
        public string SecretKeyChallengeServer { get; set; }
        public int SecretKeyDerivationMethod { get; set; }
        /// <summary>
        /// Backing field for SecretKeyExpiration. Null here means the getter has not yet supplied a
        /// default; it does not mean the device never expires.
        /// </summary>
        private DateTime? secretKeyExpiration;
        public DateTime? SecretKeyExpiration
        {
            // The getter computes the default from DeviceType on first read and stores it in the
            // field. Later reads, and the SQL parameters built by SetParameters, then see that
            // same value instead of computing it again.
            get
            {
                // A null value is replaced, not returned, so this getter never yields null. For
                // example, a mobile device loaded with a NULL expiration reports today plus the
                // configured increment, and an Update afterwards writes that date to the row.
                if (secretKeyExpiration == null)
                    secretKeyExpiration = GetDefaultExpirationDate(this);

                return secretKeyExpiration;
            }

            set
            {
                // A non-null value is passed through ForceTimeToEndOfDay before it is stored. Null
                // is stored as given, which puts the property back into lazy-default mode for the
                // next read.
                secretKeyExpiration = value == null ? value : value.Value.ForceTimeToEndOfDay();
            }
        }
        public string SendOTP { get; set; }
        public DateTime? SendOTPExpirationDate { get; set; }
        public int SerialNumber { get; set; }
        public int SerialNumberDerivationMethod { get; set; }
        public string StartingCounter { get; set; }
        public short? Status { get; set; }
        public string TempOTP { get; set; }
        public DateTime? TempOTPExpirationDate { get; set; }
        public short? TimeDrift { get; set; }
        public string TokenAlias { get; set; }
        public string UniqueIdentifier { get; set; }

        /// <summary>
        /// Casts the short DeviceType to DeviceTypesEnum and uses the static overload. DeviceType
        /// keeps its initial -1 until it is set or loaded, so an unloaded device reaches the static
        /// method with whatever enum value -1 casts to.
        /// </summary>
        private DateTime GetDefaultExpirationDate(TableDevice device)
            => GetDefaultExpirationDate((DeviceTypesEnum)device.DeviceType);
        /// <summary>
        /// The result is always DateTime.Now plus a number of days, passed through
        /// ForceTimeToEndOfDay. The parameter's default makes a call with no argument behave like a
        /// mobile authenticator.
        /// </summary>
        public static DateTime GetDefaultExpirationDate(
            DeviceTypesEnum deviceType = DeviceTypesEnum.SyleLioAuthenticatorMobile)
        {
            // None is treated as the mobile authenticator, so an unset type gets the configured
            // increment and not the fallback below.
            if (deviceType == DeviceTypesEnum.None) {
                deviceType = DeviceTypesEnum.SyleLioAuthenticatorMobile;
            }

            // Mobile tokens and the FIDO key-ring check below use the same configured increment
            // from SyleLioConfiguration. They are separate branches with identical results.
            if (deviceType.IsTokenMobileToken()) {
                return DateTime.Now.AddDays(
                    SyleLioConfiguration.DefaultTokenExpirationIncrementDays())
                    .ForceTimeToEndOfDay();
            }

            if (deviceType.IsTokenFidoKeyRing()) {
                return DateTime.Now.AddDays(
                    SyleLioConfiguration.DefaultTokenExpirationIncrementDays())
                    .ForceTimeToEndOfDay();
            }

            // Every type not matched above gets a fixed 3650 days from today. For example, a call
            // made on any day returns that day plus 3650 days, passed through ForceTimeToEndOfDay.
            return DateTime.Now.AddDays(3650)
                .ForceTimeToEndOfDay();
        }

        /// <summary>
        /// Defaults to -1 and stays -1 when a DataSet row has an empty Device Type. The
        /// mobile-authenticator check and the expiration default both read this value.
        /// </summary>
        public short DeviceType { get; set; } = -1;
        /* ================  Methods  ================ */
        public void Add(Connection conn)
        {
            // Inserts every mapped column except Id, then copies SCOPE_IDENTITY() into the @Id
            // output parameter. Id is bound here as its own output parameter, so SetParameters
            // must be called with isAdd true; that skips adding @Id a second time.
            string sql = @"INSERT INTO Device ([Partner Id],
                                            [Job Id],
                                            [Batch Id],
                                            [Serial Number],
                                            [Device Version],
                                            [RFID Tag],
                                            [RFID Protocol],
                                            [Manufacturing Date],
                                            [OTP Length],
                                            [Serial Number Derivation Method],
                                            [Max Uses],
                                            [Secret Key],
                                            [Starting Counter],
                                            [Secret Key Derivation Method],
                                            [OTP Type],
                                            [Printed Serial Number],
                                            [Assigned Partner User Id],
                                            [Next Counter],
                                            [Last OTP Validation],
                                            [Failed OTP Requests],
                                            [OTP Window Size],
                                            [PIN],
                                            [Unique Identifier],
                                            [Secret Key Expiration],
                                            [Secret Key Challenge Server],
                                            [Secret Key Challenge Client],
                                            [Device Type],
                                            [Manufacturer],
                                            [Physical Device Id],
                                            [Provision Date],
                                            [Status],
                                            [Time Drift],
                                            [MatrixCardValue],
                                            [MatrixChallenge],
                                            [MatrixRows],
                                            [MatrixColumns],
                                            [MatrixOptions],
                                            [MatrixRowHeader],
                                            [TempOTP],
                                            [SendOTP],
                                            [TempOTP Expiration Date],
                                            [SendOTP Expiration Date],
                                            [MobileUsageFlags],
                                            [Push Provision Token],
                                            [Mobile Token Issuer Name],
                                            [Token Alias])
                        VALUES (@PartnerId,
                                @JobId,
                                @BatchId,
                                @SerialNumber,
                                @DeviceVersion,
                                @RFIDTag,
                                @RFIDProtocol,
                                @ManufacturingDate,
                                @OTPLength,
                                @SerialNumberDerivationMethod,
                                @MaxUses,
                                @SecretKey,
                                @StartingCounter,
                                @SecretKeyDerivationMethod,
                                @OTPType,
                                @PrintedSerialNumber,
                                @AssignedPartnerUserId,
                                @NextCounter,
                                @LastOTPValidation,
                                @FailedOTPRequests,
                                @OTPWindowSize,
                                @PIN,
                                @UniqueIdentifier,
                                @SecretKeyExpiration,
                                @SecretKeyChallengeServer,
                                @SecretKeyChallengeClient,
                                @DeviceType,
                                @Manufacturer,
                                @PhysicalDeviceId,
                                @ProvisionDate,
                                @Status,
                                @TimeDrift,
                                @MatrixCardValue,
                                @MatrixChallenge,
                                @MatrixRows,
                                @MatrixColumns,
                                @MatrixOptions,
                                @MatrixRowHeader,
                                @TempOTP,
                                @SendOTP,
                                @TempOTPExpirationDate,
                                @SendOTPExpirationDate,
                                @MobileUsageFlags,
                                @PushProvisionToken,
                                @MobileTokenIssuerName,
                                @TokenAlias)
                        SET @Id = SCOPE_IDENTITY();";

            // Counts how many times the insert has hit error 2601. It is never reset inside the
            // loop, so it counts across all attempts.
            int numTimesCaughtPrimaryKeyViolation = 0;
            bool isNewBatchJobRecordAdded = false;

            // Each pass assumes success first. Only the SqlException handler clears the flag to
            // force another pass.
            while (!isNewBatchJobRecordAdded)
            {
                isNewBatchJobRecordAdded = true;

                // The check runs on every pass, but nothing in the loop changes conn, so in
                // practice only the first pass can fail it.
                if (conn.SqlConn == null)
                {
                    throw new Exception("TableDevice:Add()-> Connection is null");
                }
                using SqlCommand command = new SqlCommand(sql, conn.SqlConn);
                // The output parameter is created fresh on each pass together with the command. It
                // is read back only after ExecuteScalar returns without an exception.
                var outIdParam = new SqlParameter("@Id", SqlDbType.Int){ Direction = ParameterDirection.Output };
                command.Parameters.Add(outIdParam);
                // Called with isAdd true, so no input @Id is added to clash with the output
                // parameter above.
                SetParameters(command, true);

                try
                {
                    // GetSqlTransaction(1) is called twice: once to test it and once to assign it.
                    // When it returns null, the command runs outside any transaction.
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        command.Transaction = conn.GetSqlTransaction(1);
                    }

                    command.ExecuteScalar();
                    // The unboxing cast needs the output to be a non-null int. The SET @Id =
                    // SCOPE_IDENTITY() line supplies that after a successful INSERT.
                    Id = (int)outIdParam.Value;
                }
                catch (SqlException exception)
                {
                    // Only SqlException is caught. Any other exception type leaves the loop
                    // straight away, without the method-name prefix.
                    isNewBatchJobRecordAdded = false; // try again
                    var msg = $"Error in TableDevice:Add()-> {exception.Message}";

                    // Error 2601 is the only number that loops again. Attempts 1 to 10 with this
                    // error retry, and the 11th throws, so at most 11 inserts are tried.
                    if (exception.Number == 2601)  // duplicate PK found, need to get next Id
                    {
                        numTimesCaughtPrimaryKeyViolation += 1;

                        if (numTimesCaughtPrimaryKeyViolation > 10)
                        {
                            throw new Exception(msg);
                        }
                    }
                    else
                    {
                        // Any other SQL error stops the loop at once. The original SqlException is
                        // reduced to its message inside a plain Exception.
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
        /// Makes a shallow copy of every field, including the lazily filled secretKeyExpiration.
        /// MobileUsage is then replaced, so changing flags on the clone leaves the original
        /// untouched.
        /// </summary>
        public TableDevice CloneDevice()
        {
            TableDevice clone = (TableDevice)MemberwiseClone();
            // MemberwiseClone copies the reference, so without this line both objects would share
            // one MobileUsage instance.
            clone.MobileUsage = new MobileUsage(MobileUsage);
            return clone;
        }

        // We'll be careful with the share data set member, and instantiate one of these
        // per thread.
        public DataSet GetDataSet(Connection conn, String sql)
        {
            // Runs caller-supplied SQL as is, with no parameters, and fills a table named
            // "Table0". That is the name GetDeviceFromDataSetRecord looks up, so the result can go
            // straight to GetDevicesFromDataSet.
            SqlDataAdapter dataAdapter;
            DataSet ds = null;

            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:GetDataSet()-> Connection is null");
            }

            // The adapter opens and closes the connection itself only if it is closed. With a
            // transaction attached, the connection is already open.
            using (dataAdapter = new SqlDataAdapter(sql, conn.SqlConn))
            {
                try
                {
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        dataAdapter.SelectCommand.Transaction = conn.GetSqlTransaction(1);
                    }
                    ds = new DataSet();
                    // Fill creates or appends to "Table0". Because a new DataSet is made each
                    // call, the table holds only this query's rows.
                    dataAdapter.Fill(ds, "Table0");
                }
                catch (Exception e)
                {
                    throw new Exception
                        ("Error in TableDevice:GetDataSet()-> " + e.Message);
                }
            }

            // After a successful Fill, ds is always set. Any failure has already thrown from the
            // catch, so this branch does not run on the paths shown.
            if (ds == null)
            {
                throw new Exception
                    ("Error in TableDevice:GetDataSet()-> Invalid Connection type.");
            }

            return ds;
        }

        /// <summary>
        /// Opens its own Connection through GetConnection and disposes it when the method returns,
        /// so a caller cannot enlist it in an outside transaction. The table name comes from
        /// dataSetName. Passing the result to GetDevicesFromDataSet works only when that name is
        /// "Table0", because each row is read back from that table.
        /// </summary>
        public static DataSet GetDataSet(String sql, string dataSetName)
        {
            using Connection conn = GetConnection();
            using SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            SqlDataAdapter dataAdapter;
            DataSet ds = null;

            using (dataAdapter = new SqlDataAdapter(command))
            {
                try
                {
                    // Asks the new connection for a transaction. Nothing here starts one, so
                    // whether it returns one depends on GetConnection.
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        dataAdapter.SelectCommand.Transaction = conn.GetSqlTransaction(1);
                    }
                    ds = new DataSet();
                    dataAdapter.Fill(ds, dataSetName);
                }
                catch (Exception e)
                {
                    throw new Exception
                        ("Error in TableDevice:GetDataSet()-> " + e.Message);
                }
            }

            if (ds == null)
            {
                throw new Exception
                    ("Error in TableDevice:GetDataSet()-> Invalid Connection type.");
            }

            return ds;
        }

        /// <summary>
        /// Returns every device with the given printed serial number, optionally limited to one
        /// partner, as an array. Returns null when nothing matches, because GetDevicesFromDataSet
        /// maps an empty result to null.
        /// </summary>
        public static TableDevice[] GetDevicesByPrintedSerialNumberAndByPartnerId(
            Connection conn,
            int partnerId,
            string printedSerialNumber
            )
        {
            var sql = @"SELECT * 
                        FROM Device 
                        WHERE [Printed Serial Number] = @PrintedSerialNumber";
            // Passing -1 as partnerId turns off the partner filter. For example, partnerId 7 adds
            // "AND [Partner Id] = @PartnerId", while -1 searches all partners.
            if (partnerId != -1)
            {
                sql += " AND [Partner Id] = @PartnerId";
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:GetDataSet()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            // The printed serial number is bound as NVARCHAR(100) here.
            // SelectDeviceByPrintedSerialNumber binds the same column as VARCHAR(50).
            command.AddAndSetParameterNVarchar("PrintedSerialNumber", printedSerialNumber, 100);
            // The same -1 test as above, so the parameter is added only when the SQL refers to it.
            if (partnerId != -1)
            {
                command.AddAndSetParameterInt("PartnerId", partnerId, true);
            }

            // We'll be careful with the share data set member, and instantiate one of these
            // per thread.            
            DataSet ds = null;
            // The command is handed to the adapter and is not disposed separately here. Only the
            // adapter sits in a using block.
            using (SqlDataAdapter dataAdapter = new SqlDataAdapter(command))
            {
                try
                {
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        dataAdapter.SelectCommand.Transaction = conn.GetSqlTransaction(1);
                    }
                    ds = new DataSet();
                    dataAdapter.Fill(ds, "Table0");
                }
                catch (Exception e)
                {
                    throw new Exception
                        ("Error in TableDevice:GetDataSet()-> " + e.Message);
                }
            }

            if (ds == null)
            {
                throw new Exception
                    ("Error in TableDevice:GetDataSet()-> Invalid Connection type.");
            }
            // Converts the "Table0" rows into new TableDevice objects. The result is null, not an
            // empty array, when no row matched.
            return GetDevicesFromDataSet(ds);
        }

        /// <summary>
        /// Searches by printed serial number when one is given; otherwise it searches by assigned
        /// partner user. The assignedPartnerId argument is bound to the Assigned Partner User Id
        /// column, and only one of the two filters is ever used.
        /// </summary>
        public static TableDevice[] GetDevicesBySerialNumber(
            Connection conn, int assignedPartnerId, string printedSerialNumber
            )
        {
            var sql = @"SELECT * 
                        FROM Device 
                        WHERE [Printed Serial Number] = @PrintedSerialNumber";
            // A null or empty serial number switches to the user query. For example, ("", 42)
            // returns all devices assigned to user 42, while ("ABC", 42) ignores 42 entirely.
            if (printedSerialNumber.IsNullOrEmpty())
            {
                sql = @"SELECT * 
                        FROM Device 
                        WHERE [Assigned Partner User Id] = @AssignedPartnerUserId";
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:GetDataSetBySerialNumber()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);

            // The parameter added must match the query picked above. Both tests call IsNullOrEmpty
            // on the same argument, so they always agree.
            if (!printedSerialNumber.IsNullOrEmpty())
            {
                command.AddAndSetParameterNVarchar("PrintedSerialNumber", printedSerialNumber, 100);
            }
            else
            {
                command.AddAndSetParameterInt("AssignedPartnerUserId", assignedPartnerId, true);
            }

            // We'll be careful with the share data set member, and instantiate one of these
            // per thread.            
            DataSet ds = null;
            using (SqlDataAdapter dataAdapter = new SqlDataAdapter(command))
            {
                try
                {
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        dataAdapter.SelectCommand.Transaction = conn.GetSqlTransaction(1);
                    }
                    ds = new DataSet();
                    dataAdapter.Fill(ds, "Table0");
                }
                catch (Exception e)
                {
                    throw new Exception
                        ("Error in TableDevice:GetDataSetBySerialNumber()-> " + e.Message);
                }
            }

            if (ds == null)
            {
                throw new Exception
                    ("Error in TableDevice:GetDataSetBySerialNumber()-> Invalid Connection type.");
            }

            return GetDevicesFromDataSet(ds);
        }
        /// <summary>
        /// Builds one TableDevice from row index of the "Table0" table. Columns that are DBNull
        /// become the empty string through ToString, so each column is tested for length. Nullable
        /// properties get null, and non-nullable ones keep their defaults: 0 for ints, -1 for
        /// DeviceType and null for the plain strings.
        /// </summary>
        static TableDevice GetDeviceFromDataSetRecord(DataSet dataSet, int index)
        {
            // We're called from GetDevices Below, if any records were returned.
            if (dataSet == null)
            {
                throw new Exception("Error - Did not call GetDataSet() first.");
            }

            // Looked up by name, not by position, so a DataSet filled under another table name
            // makes dataTable null here.
            DataTable dataTable = dataSet.Tables["Table0"];

            // Perhaps the last Fill only retrieved part of the
            // available records.
            if (index > dataTable.Rows.Count - 1)
            {
                // Returns null when index is past the last row. For example, with 3 rows, index 3
                // or more returns null, while 0 to 2 build records.
                return null;
            }

            // A new instance starts with DeviceType -1, a fresh MobileUsage and a null expiration
            // field.
            TableDevice record = new TableDevice();

            // primary key
            if (dataTable.Rows[index]["Id"].ToString().Length > 0)
            {
                // Id has no else branch, so an empty Id column leaves the record's Id at 0.
                record.Id = dataTable.Rows[index]["Id"].ToString().ToInt32();
            }

            // foreign key
            if (dataTable.Rows[index]["Partner Id"].ToString().Length > 0)
            {
                record.PartnerId = dataTable.Rows[index]["Partner Id"].ToString().ToInt32();
            }
            else
            {
                record.PartnerId = null;
            }

            // foreign key
            if (dataTable.Rows[index]["Job Id"].ToString().Length > 0)
            {
                record.JobId = dataTable.Rows[index]["Job Id"].ToString().ToInt32();
            }
            else
            {
                record.JobId = null;
            }

            // foreign key
            if (dataTable.Rows[index]["Batch Id"].ToString().Length > 0)
            {
                record.BatchId = dataTable.Rows[index]["Batch Id"].ToString().ToInt32();
            }
            else
            {
                record.BatchId = null;
            }

            if (dataTable.Rows[index]["Serial Number"].ToString().Length > 0)
            {
                // Serial Number, OTP Length, the derivation methods and OTP Type are non-nullable
                // ints, so an empty column leaves them at 0 instead of null.
                record.SerialNumber = dataTable.Rows[index]["Serial Number"].ToString().ToInt32();
            }

            if (dataTable.Rows[index]["Device Version"].ToString().Length > 0)
            {
                // ToString already yields a string, and Convert.ToString of a string returns it
                // unchanged. The assignment is simply the column text.
                record.DeviceVersion = Convert.ToString(dataTable.Rows[index]["Device Version"].ToString());
            }

            if (dataTable.Rows[index]["RFID Tag"].ToString().Length > 0)
            {
                record.RFIDTag = Convert.ToString(dataTable.Rows[index]["RFID Tag"].ToString());
            }
            else
            {
                record.RFIDTag = null;
            }

            if (dataTable.Rows[index]["RFID Protocol"].ToString().Length > 0)
            {
                record.RFIDProtocol = dataTable.Rows[index]["RFID Protocol"].ToString().ToInt32();
            }
            else
            {
                record.RFIDProtocol = null;
            }

            if (dataTable.Rows[index]["Manufacturing Date"].ToString().Length > 0)
            {
                record.ManufacturingDate = Convert.ToString(dataTable.Rows[index]["Manufacturing Date"].ToString());
            }

            if (dataTable.Rows[index]["OTP Length"].ToString().Length > 0)
            {
                record.OTPLength = dataTable.Rows[index]["OTP Length"].ToString().ToInt32();
            }

            if (dataTable.Rows[index]["Serial Number Derivation Method"].ToString().Length > 0)
            {
                record.SerialNumberDerivationMethod = dataTable.Rows[index]["Serial Number Derivation Method"].ToString().ToInt32();
            }

            if (dataTable.Rows[index]["Max Uses"].ToString().Length > 0)
            {
                record.MaxUses = Convert.ToString(dataTable.Rows[index]["Max Uses"].ToString());
            }
            else
            {
                record.MaxUses = null;
            }

            if (dataTable.Rows[index]["Secret Key"].ToString().Length > 0)
            {
                record.SecretKey = Convert.ToString(dataTable.Rows[index]["Secret Key"].ToString());
            }
            else
            {
                record.SecretKey = null;
            }

            if (dataTable.Rows[index]["Starting Counter"].ToString().Length > 0)
            {
                record.StartingCounter = Convert.ToString(dataTable.Rows[index]["Starting Counter"].ToString());
            }

            if (dataTable.Rows[index]["Secret Key Derivation Method"].ToString().Length > 0)
            {
                record.SecretKeyDerivationMethod = dataTable.Rows[index]["Secret Key Derivation Method"].ToString().ToInt32();
            }

            if (dataTable.Rows[index]["OTP Type"].ToString().Length > 0)
            {
                record.OTPType = dataTable.Rows[index]["OTP Type"].ToString().ToInt32();
            }

            if (dataTable.Rows[index]["Printed Serial Number"].ToString().Length > 0)
            {
                record.PrintedSerialNumber = Convert.ToString(dataTable.Rows[index]["Printed Serial Number"].ToString());
            }

            // foreign key
            if (dataTable.Rows[index]["Assigned Partner User Id"].ToString().Length > 0)
            {
                record.AssignedPartnerUserId = dataTable.Rows[index]["Assigned Partner User Id"].ToString().ToInt32();
            }
            else
            {
                record.AssignedPartnerUserId = null;
            }

            if (dataTable.Rows[index]["Next Counter"].ToString().Length > 0)
            {
                record.NextCounter = Convert.ToString(dataTable.Rows[index]["Next Counter"].ToString());
            }

            if (dataTable.Rows[index]["Last OTP Validation"].ToString().Length > 0)
            {
                // Dates go through ToString and back through DateTime.Parse. Both use the current
                // culture, so the round trip depends on that culture staying the same between the
                // two calls.
                record.LastOTPValidation = DateTime.Parse(dataTable.Rows[index]["Last OTP Validation"].ToString());
            }
            else
            {
                record.LastOTPValidation = null;
            }

            if (dataTable.Rows[index]["Failed OTP Requests"].ToString().Length > 0)
            {
                record.FailedOTPRequests = Convert.ToInt16(dataTable.Rows[index]["Failed OTP Requests"].ToString());
            }
            else
            {
                record.FailedOTPRequests = null;
            }

            if (dataTable.Rows[index]["OTP Window Size"].ToString().Length > 0)
            {
                record.OTPWindowSize = Convert.ToInt16(dataTable.Rows[index]["OTP Window Size"].ToString());
            }
            else
            {
                record.OTPWindowSize = null;
            }

            if (dataTable.Rows[index]["PIN"].ToString().Length > 0)
            {
                record.PIN = Convert.ToString(dataTable.Rows[index]["PIN"].ToString());
            }
            else
            {
                record.PIN = null;
            }

            if (dataTable.Rows[index]["Unique Identifier"].ToString().Length > 0)
            {
                record.UniqueIdentifier = Convert.ToString(dataTable.Rows[index]["Unique Identifier"].ToString());
            }
            else
            {
                record.UniqueIdentifier = null;
            }

            if (dataTable.Rows[index]["Secret Key Expiration"].ToString().Length > 0)
            {
                // Assigned through the property setter. A parsed date is passed through
                // ForceTimeToEndOfDay, and null puts the lazy default back in place for the next
                // read.
                record.SecretKeyExpiration = DateTime.Parse(dataTable.Rows[index]["Secret Key Expiration"].ToString());
            }
            else
            {
                record.SecretKeyExpiration = null;
            }

            if (dataTable.Rows[index]["Secret Key Challenge Server"].ToString().Length > 0)
            {
                record.SecretKeyChallengeServer = Convert.ToString(dataTable.Rows[index]["Secret Key Challenge Server"].ToString());
            }
            else
            {
                record.SecretKeyChallengeServer = null;
            }

            if (dataTable.Rows[index]["Secret Key Challenge Client"].ToString().Length > 0)
            {
                record.SecretKeyChallengeClient = Convert.ToString(dataTable.Rows[index]["Secret Key Challenge Client"].ToString());
            }
            else
            {
                record.SecretKeyChallengeClient = null;
            }

            if (dataTable.Rows[index]["Device Type"].ToString().Length > 0)
            {
                // Only a non-empty column replaces the -1 initial value.
                record.DeviceType = Convert.ToInt16(dataTable.Rows[index]["Device Type"].ToString());
            }

            if (dataTable.Rows[index]["Manufacturer"].ToString().Length > 0)
            {
                record.Manufacturer = Convert.ToString(dataTable.Rows[index]["Manufacturer"].ToString());
            }
            else
            {
                record.Manufacturer = null;
            }

            if (dataTable.Rows[index]["Physical Device Id"].ToString().Length > 0)
            {
                record.PhysicalDeviceId = Convert.ToString(dataTable.Rows[index]["Physical Device Id"].ToString());
            }
            else
            {
                record.PhysicalDeviceId = null;
            }

            if (dataTable.Rows[index]["Provision Date"].ToString().Length > 0)
            {
                record.ProvisionDate = DateTime.Parse(dataTable.Rows[index]["Provision Date"].ToString());
            }
            else
            {
                record.ProvisionDate = null;
            }

            if (dataTable.Rows[index]["Status"].ToString().Length > 0)
            {
                record.Status = Convert.ToInt16(dataTable.Rows[index]["Status"].ToString());
            }
            else
            {
                record.Status = null;
            }

            if (dataTable.Rows[index]["Time Drift"].ToString().Length > 0)
            {
                record.TimeDrift = Convert.ToInt16(dataTable.Rows[index]["Time Drift"].ToString());
            }
            else
            {
                record.TimeDrift = null;
            }

            if (dataTable.Rows[index]["MatrixCardValue"].ToString().Length > 0)
            {
                record.MatrixCardValue = Convert.ToString(dataTable.Rows[index]["MatrixCardValue"].ToString());
            }
            else
            {
                record.MatrixCardValue = null;
            }

            if (dataTable.Rows[index]["MatrixChallenge"].ToString().Length > 0)
            {
                record.MatrixChallenge = Convert.ToString(dataTable.Rows[index]["MatrixChallenge"].ToString());
            }
            else
            {
                record.MatrixChallenge = null;
            }

            if (dataTable.Rows[index]["MatrixRows"].ToString().Length > 0)
            {
                record.MatrixRows = Convert.ToInt16(dataTable.Rows[index]["MatrixRows"].ToString());
            }
            else
            {
                record.MatrixRows = null;
            }

            if (dataTable.Rows[index]["MatrixColumns"].ToString().Length > 0)
            {
                record.MatrixColumns = Convert.ToInt16(dataTable.Rows[index]["MatrixColumns"].ToString());
            }
            else
            {
                record.MatrixColumns = null;
            }

            if (dataTable.Rows[index]["MatrixOptions"].ToString().Length > 0)
            {
                record.MatrixOptions = Convert.ToString(dataTable.Rows[index]["MatrixOptions"].ToString());
            }
            else
            {
                record.MatrixOptions = null;
            }

            if (dataTable.Rows[index]["MatrixRowHeader"].ToString().Length > 0)
            {
                record.MatrixRowHeader = Convert.ToString(dataTable.Rows[index]["MatrixRowHeader"].ToString());
            }
            else
            {
                record.MatrixRowHeader = null;
            }

            if (dataTable.Rows[index]["TempOTP"].ToString().Length > 0)
            {
                record.TempOTP = Convert.ToString(dataTable.Rows[index]["TempOTP"].ToString());
            }
            else
            {
                record.TempOTP = null;
            }

            if (dataTable.Rows[index]["SendOTP"].ToString().Length > 0)
            {
                record.SendOTP = Convert.ToString(dataTable.Rows[index]["SendOTP"].ToString());
            }
            else
            {
                record.SendOTP = null;
            }

            if (dataTable.Rows[index]["TempOTP Expiration Date"].ToString().Length > 0)
            {
                record.TempOTPExpirationDate = DateTime.Parse(dataTable.Rows[index]["TempOTP Expiration Date"].ToString());
            }
            else
            {
                record.TempOTPExpirationDate = null;
            }

            if (dataTable.Rows[index]["SendOTP Expiration Date"].ToString().Length > 0)
            {
                record.SendOTPExpirationDate = DateTime.Parse(dataTable.Rows[index]["SendOTP Expiration Date"].ToString());
            }
            else
            {
                record.SendOTPExpirationDate = null;
            }

            // The only column read here without a length check. It goes through ToUInt32 and is
            // cast to the flag enum on the record's existing MobileUsage.
            record.MobileUsage.Flags = (MobileUsage.FlagsEnum)dataTable.Rows[index]["MobileUsageFlags"].ToUInt32();

            if (dataTable.Rows[index]["Push Provision Token"].ToString().Length > 0)
            {
                record.PushProvisionToken = Convert.ToString(dataTable.Rows[index]["Push Provision Token"].ToString());
            }
            else
            {
                record.PushProvisionToken = null;
            }

            if (dataTable.Rows[index]["Mobile Token Issuer Name"].ToString().Length > 0)
            {
                record.MobileTokenIssuerName = Convert.ToString(dataTable.Rows[index]["Mobile Token Issuer Name"].ToString());
            }
            else
            {
                record.MobileTokenIssuerName = null;
            }

            if (dataTable.Rows[index]["Token Alias"].ToString().Length > 0)
            {
                record.TokenAlias = Convert.ToString(dataTable.Rows[index]["Token Alias"].ToString());
            }
            else
            {
                record.TokenAlias = null;
            }

            // The returned record carries no link to the DataSet, so later changes to the table do
            // not affect it.
            return record;
        }
        /* ================  Database Methods  ================ */
        public int RecordCount(Connection conn, String sql)
        {
            // Runs the caller's SQL, or a count of all Device rows when sql is null or empty. The
            // query must return an int in the first column of the first row. A bigint or an empty
            // result makes the unboxing cast fail, and that failure is rethrown with the
            // RecordCount prefix.
            int count = 0;

            String localSql = sql;
            if (localSql.IsNullOrEmpty())
            {
                localSql = @"SELECT Count(*) As Total 
                             FROM Device";
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:RecordCount()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(localSql, conn.SqlConn);
            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                // ExecuteScalar returns the first column of the first row only. Any other rows or
                // columns the SQL returns are ignored.
                count = (int)command.ExecuteScalar();
            }
            catch (Exception e)
            {
                throw new Exception("Error in TableDevice:RecordCount()-> " + e.Message);
            }
            finally
            {
                command.Dispose();
            }

            return count;
        }

        /// <summary>
        /// Loads the first row of sql into this instance and returns true, or returns false and
        /// leaves every field unchanged when nothing comes back. With no sql, it reloads the row
        /// whose Id equals this.Id.
        /// </summary>
        public Boolean Select(Connection conn, String sql)
        {
            Boolean result = false;

            if (sql.IsNullOrEmpty())
            {
                sql = @"SELECT *
                        FROM Device 
                        WHERE [Id] = @Id";
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:Select()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            // @Id is always bound from the current Id, even for custom SQL. Custom text may refer
            // to @Id, and a statement that does not use it simply ignores the extra parameter.
            command.AddAndSetParameterInt("Id", Id);
            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                using SqlDataReader dataReader = command.ExecuteReader();
                // Only the first row is read. If the SQL matches several rows, the rest are
                // skipped and the order depends on the statement.
                if (dataReader.Read())
                {
                    result = true;
                    // Overwrites every mapped property, including Id, with the row's values.
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Error in TableDevice:Select()-> " + e.Message);
            }
            finally
            {
                command.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Like Select with the default query, but the id comes from the argument instead of
        /// this.Id. Id changes only when a row is found, because ReadDataReader sets it.
        /// </summary>
        public Boolean SelectDeviceById(Connection conn, int id)
        {
            Boolean result = false;

            var sql = @"SELECT *
                        FROM Device 
                        WHERE [Id] = @Id";

            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:SelectDeviceById()-> Connection is null");
            }
            var command = new SqlCommand(sql, conn.SqlConn);
            command.AddAndSetParameterInt("Id", id);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                using SqlDataReader dataReader = command.ExecuteReader();
                if (dataReader.Read())
                {
                    result = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Error in TableDevice:SelectDeviceById()-> " + e.Message);
            }
            finally
            {
                command.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Answers with a single TOP 1 probe, without loading any device. It is true when the user
        /// has a provisioned device of type 9 whose Status is 0 or NULL and whose flags have the
        /// 0x0400 bit set.
        /// </summary>
        public static bool UserHasFidoPushDevice(Connection conn, int partnerUserId)
        {
            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:SelectDeviceById()-> Connection is null");
            }

            // The filter uses a literal 9 and raw bit masks on MobileUsageFlags, so changes to
            // DeviceTypesEnum or MobileUsage.FlagsEnum do not reach this text.
            var sql = "SELECT TOP 1 1 FROM [Device] " +
                      "WHERE [Assigned Partner User Id] = @partnerUserId " +
                     "      AND [Device Type] = 9 " +
                     "      AND [Provision Date] IS NOT NULL " +
                     "      AND ( [Status] = 0 OR [Status] IS NULL ) " +
                     "      AND MobileUsageFlags & 0x0400 <> 0";

            SqlCommand command = new (sql, conn.SqlConn);
            command.AddAndSetParameterInt("partnerUserId", partnerUserId, true);
            var result = false;

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                // The reader is closed in the inner finally even if Read throws. The
                // null-conditional covers the case where ExecuteReader itself failed.
                SqlDataReader dataReader = null;
                try
                {
                    dataReader = command.ExecuteReader();
                    result = dataReader.Read();
                }
                catch (Exception e)
                {
                    throw new Exception("ERROR: TableDevice:UserHasFidoPushDevice(): " + e.Message);
                }
                finally
                {
                    dataReader?.Close();
                }
            }
            catch (Exception e)
            {
                // An exception from the inner catch is caught again here, so a reader failure
                // carries the "ERROR: TableDevice:UserHasFidoPushDevice(): " prefix twice in its
                // message.
                throw new Exception("ERROR: TableDevice:UserHasFidoPushDevice(): " + e.Message);
            }
            finally
            {
                command.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Loads the first device whose Printed Serial Number matches, with no partner filter. It
        /// returns true if one was found and false otherwise, leaving the instance unchanged.
        /// </summary>
        public Boolean SelectDeviceByPrintedSerialNumber(Connection conn, String printedSerialNumber)
        {
            Boolean result = false;

            var sql = @"SELECT * 
                        FROM Device 
                        WHERE [Printed Serial Number] = @PrintedSerialNumber";

            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:SelectDeviceByPrintedSerialNumber()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);

            // Bound as VARCHAR(50). A longer argument is cut to the parameter size, so a value
            // longer than 50 characters is compared only on its first 50.
            command.AddAndSetParameterVarchar("PrintedSerialNumber", printedSerialNumber, 50);
            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                using SqlDataReader dataReader = command.ExecuteReader();
                if (dataReader.Read())
                {
                    result = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Error in TableDevice:SelectDeviceByPrintedSerialNumber()-> " + e.Message);
            }
            finally
            {
                command.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Looks up the device by its Unique Identifier; the printedSerialNumber argument supplies
        /// the value to match. Passing -1 as partnerUserId drops the user filter. Otherwise the
        /// device must also be assigned to that user, so a device found under another user returns
        /// false.
        /// </summary>
        public Boolean SelectDeviceByUniqueIdentifier(Connection conn, int partnerUserId, String printedSerialNumber)
        {
            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:SelectDeviceByUniqueIdentifier()-> Connection is null");
            }

            Boolean result = false;

            var sql = @"SELECT * 
                        FROM Device 
                        WHERE [Unique Identifier] = @PrintedSerialNumber";

            // The SQL text and the parameter list below are both driven by the same -1 test, which
            // keeps them in step.
            if (partnerUserId != -1)
            {
                sql += " AND [Assigned Partner User Id] = @partnerUserId ";
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            if (partnerUserId != -1)
            {
                command.AddAndSetParameterInt("partnerUserId", partnerUserId, true);
            }

            command.AddAndSetParameterVarchar("PrintedSerialNumber", printedSerialNumber, 50);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                using SqlDataReader dataReader = command.ExecuteReader();
                if (dataReader.Read())
                {
                    result = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Error in TableDevice:SelectDeviceByUniqueIdentifier()-> " + e.Message);
            }
            finally
            {
                command.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Returns the Unique Identifier of every device assigned to the user, in whatever order
        /// the server returns them. It returns an empty list when none match, never null.
        /// </summary>
        public static List<string> SelectUniqueIdentifierListByUserId(Connection conn, int partnerUserId)
        {
            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:SelectDeviceByUniqueIdentifier()-> Connection is null");
            }
            var response = new List<string>();

            var sql = @"SELECT [Unique Identifier]
                        FROM Device 
                        WHERE [Assigned Partner User Id] = @partnerUserId";

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);

            command.AddAndSetParameterInt("partnerUserId", partnerUserId, true);
            
                try
                {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                using SqlDataReader dataReader = command.ExecuteReader();
                while(dataReader.Read())
                {
                    // GetString throws on a NULL Unique Identifier. That surfaces from this method
                    // as the wrapped exception instead of a skipped row.
                    response.Add(dataReader.GetString(0));
                }
                dataReader.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Error in TableDevice:SelectUniqueIdentifierListByUserId()-> " + e.Message);
            }
            finally
            {
                command.Dispose();
            }

            return response;
        }

        /// <summary>
        /// Returns the identifiers of a user's push-capable devices. Each must be type 9 with
        /// Status exactly 0, so NULL does not count here as it does in UserHasFidoPushDevice. It
        /// also needs at least one of the 0x0E00 flag bits and a joined MobilePushNotification row
        /// with a SigningPublicKey.
        /// </summary>
        public static List<string> SelectPushUniqueIdentifierListByUserId(Connection conn, int partnerUserId)
        {
            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:SelectDeviceByUniqueIdentifier()-> Connection is null");
            }
            var response = new List<string>();

            // An inner join without DISTINCT: a device with two qualifying MobilePushNotification
            // rows appears twice in the list.
            var sql = @"SELECT token.[Unique Identifier]
                        FROM Device AS token
                        JOIN MobilePushNotification AS push ON token.[Id] = push.[Device Id]
                        WHERE token.[Assigned Partner User Id] = @partnerUserId AND
                              token.[Device Type] = 9 AND
                              token.[Status] = 0 AND
                              token.[MobileUsageFlags] & 0x0E00 <> 0 AND
                              push.SigningPublicKey IS NOT NULL";

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);

            command.AddAndSetParameterInt("partnerUserId", partnerUserId, true);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                using SqlDataReader dataReader = command.ExecuteReader();
                while (dataReader.Read())
                {
                    response.Add(dataReader.GetString(0));
                }
                dataReader.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Error in TableDevice:SelectUniqueIdentifierListByUserId()-> " + e.Message);
            }
            finally
            {
                command.Dispose();
            }

            return response;
        }

        /// <summary>
        /// Writes every mapped column back to the row whose Id equals this.Id. Reading
        /// SecretKeyExpiration inside SetParameters can persist a computed default. A missing Id
        /// updates no rows and raises no error, because the affected-row count is not checked.
        /// </summary>
        public void Update(Connection conn)
        {
            var sql = @"UPDATE Device  
                        SET [Partner Id] = @PartnerId, 
                            [Job Id] = @JobId, 
                            [Batch Id] = @BatchId, 
                            [Serial Number] = @SerialNumber, 
                            [Device Version] = @DeviceVersion, 
                            [RFID Tag] = @RFIDTag, 
                            [RFID Protocol] = @RFIDProtocol, 
                            [Manufacturing Date] = @ManufacturingDate, 
                            [OTP Length] = @OTPLength, 
                            [Serial Number Derivation Method] = @SerialNumberDerivationMethod, 
                            [Max Uses] = @MaxUses, 
                            [Secret Key] = @SecretKey, 
                            [Starting Counter] = @StartingCounter, 
                            [Secret Key Derivation Method] = @SecretKeyDerivationMethod, 
                            [OTP Type] = @OTPType, 
                            [Printed Serial Number] = @PrintedSerialNumber, 
                            [Assigned Partner User Id] = @AssignedPartnerUserId, 
                            [Next Counter] = @NextCounter, 
                            [Last OTP Validation] = @LastOTPValidation,
                            [Failed OTP Requests] = @FailedOTPRequests, 
                            [OTP Window Size] = @OTPWindowSize, 
                            [PIN] = @PIN, 
                            [Unique Identifier] = @UniqueIdentifier, 
                            [Secret Key Expiration] = @SecretKeyExpiration, 
                            [Secret Key Challenge Server] = @SecretKeyChallengeServer, 
                            [Secret Key Challenge Client] = @SecretKeyChallengeClient, 
                            [Device Type] = @DeviceType, 
                            [Manufacturer] = @Manufacturer, 
                            [Physical Device Id] = @PhysicalDeviceId, 
                            [Provision Date] = @ProvisionDate, 
                            [Status] = @Status, 
                            [Time Drift] = @TimeDrift, 
                            [MatrixCardValue] = @MatrixCardValue, 
                            [MatrixChallenge] = @MatrixChallenge, 
                            [MatrixRows] = @MatrixRows, 
                            [MatrixColumns] = @MatrixColumns, 
                            [MatrixOptions] = @MatrixOptions, 
                            [MatrixRowHeader] = @MatrixRowHeader, 
                            [TempOTP] = @TempOTP,
                            [SendOTP] = @SendOTP, 
                            [TempOTP Expiration Date] = @TempOTPExpirationDate, 
                            [SendOTP Expiration Date] = @SendOTPExpirationDate,
                            [MobileUsageFlags] = @MobileUsageFlags, 
                            [Push Provision Token] = @PushProvisionToken, 
                            [Mobile Token Issuer Name] = @MobileTokenIssuerName, 
                            [Token Alias] = @TokenAlias 
                        WHERE Id = @Id";

            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:Update()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            // isAdd false adds @Id for the WHERE clause. The remaining parameters are shared with
            // Add.
            SetParameters(command, false);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw new Exception("Error in TableDevice:Update()-> " + e.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        // Update only updatable columns
        public void UpdateDeviceProvisioning(Connection conn)
        {
            // Touches only the four provisioning columns, so the other properties on the instance
            // are not written even if they have been changed.
            var sql = @"UPDATE Device  
                        SET 
                            [Physical Device Id] = @PhysicalDeviceId, 
                            [Provision Date] = @ProvisionDate, 
                            [Status] = @Status, 
                            [Token Alias] = @TokenAlias
                        WHERE Id = @Id";

            if (conn.SqlConn == null)
            {
                throw new Exception("TableDevice:UpdateDeviceProvisioning()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            // The sizes and null handling match the ones SetParameters uses for these four
            // columns.
            command.AddAndSetParameterInt("Id", Id);
            command.AddAndSetParameterNVarchar("PhysicalDeviceId", PhysicalDeviceId, 50);
            command.AddAndSetParameterDateTime("ProvisionDate", ProvisionDate, true);
            command.AddAndSetParameterSmallInt("Status", Status, true);
            command.AddAndSetParameterNVarchar("TokenAlias", TokenAlias, 40);
            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw new Exception("Error in TableDevice:UpdateDeviceProvisioning()-> " + e.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        public Boolean IsNotExpired()
        {
            // The getter never returns null, so this always compares a real date. For example, a
            // mobile device with no stored expiration gets a future default and counts as not
            // expired.
            return SecretKeyExpiration > DateTime.Now;
        }

        public Boolean IsExpired()
        {
            return !IsNotExpired();
        }

        public Boolean IsAlreadyProvisioned()
        {
            // Any non-null ProvisionDate counts as provisioned, whatever its value.
            return ProvisionDate != null;
        }

        /// <summary>
        /// A null Status counts as enabled. Only Enabled is enabled otherwise.
        /// </summary>
        public Boolean IsEnabled()
        {
            return Status != null ? Status == (short)DeviceEnabledStatusEnum.Enabled : true;
        }

        public Boolean IsDisabled()
        {
            return !IsEnabled();
        }

        /// <summary>
        /// SyleLioAuthenticatorMobile (9) is the device type that the push-device SQL queries filter on.
        /// </summary>
        public Boolean IsMobileAuthenticator()
        {
            return DeviceType == (short)DeviceTypesEnum.SyleLioAuthenticatorMobile;
        }

        /// <summary>
        /// Maps the current reader row onto this instance by column name. Every column in the
        /// statement's SELECT * must exist here, or the indexer throws. Nullable columns go through
        /// the ToNullable helpers, while the plain ToString ones turn DBNull into an empty string
        /// instead of null.
        /// </summary>
        protected override void ReadDataReader(SqlDataReader dataReader)
        {
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["Partner Id"].ToNullableInt();
            JobId = dataReader["Job Id"].ToNullableInt();
            BatchId = dataReader["Batch Id"].ToNullableInt();
            SerialNumber = dataReader["Serial Number"].ToInt32();
            DeviceVersion = dataReader["Device Version"].ToString();
            RFIDTag = dataReader["RFID Tag"].ToNullableString();
            RFIDProtocol = dataReader["RFID Protocol"].ToNullableInt();
            ManufacturingDate = dataReader["Manufacturing Date"].ToString();
            OTPLength = dataReader["OTP Length"].ToInt32();
            SerialNumberDerivationMethod = dataReader["Serial Number Derivation Method"].ToInt32();
            MaxUses = dataReader["Max Uses"].ToNullableString();
            SecretKey = dataReader["Secret Key"].ToNullableString();
            StartingCounter = dataReader["Starting Counter"].ToString();
            SecretKeyDerivationMethod = dataReader["Secret Key Derivation Method"].ToInt32();
            OTPType = dataReader["OTP Type"].ToInt32();
            PrintedSerialNumber = dataReader["Printed Serial Number"].ToString();
            AssignedPartnerUserId = dataReader["Assigned Partner User Id"].ToNullableInt();
            NextCounter = dataReader["Next Counter"].ToString();
            LastOTPValidation = dataReader["Last OTP Validation"].ToNullableDateTime();
            FailedOTPRequests = dataReader["Failed OTP Requests"].ToNullableInt16();
            OTPWindowSize = dataReader["OTP Window Size"].ToNullableInt16();
            PIN = dataReader["PIN"].ToNullableString();
            UniqueIdentifier = dataReader["Unique Identifier"].ToNullableString();
            // Uses the property setter, so a loaded date is passed through ForceTimeToEndOfDay. A
            // NULL column leaves the getter to supply the type-based default on the next read.
            SecretKeyExpiration = dataReader["Secret Key Expiration"].ToNullableDateTime();
            SecretKeyChallengeServer = dataReader["Secret Key Challenge Server"].ToNullableString();
            SecretKeyChallengeClient = dataReader["Secret Key Challenge Client"].ToNullableString();
            DeviceType = dataReader["Device Type"].ToInt16();
            Manufacturer = dataReader["Manufacturer"].ToNullableString();
            PhysicalDeviceId = dataReader["Physical Device Id"].ToNullableString();
            ProvisionDate = dataReader["Provision Date"].ToNullableDateTime();
            Status = dataReader["Status"].ToNullableInt16();
            TimeDrift = dataReader["Time Drift"].ToNullableInt16();
            MatrixCardValue = dataReader["MatrixCardValue"].ToNullableString();
            MatrixChallenge = dataReader["MatrixChallenge"].ToNullableString();
            MatrixRows = dataReader["MatrixRows"].ToNullableInt16();
            MatrixColumns = dataReader["MatrixColumns"].ToNullableInt16();
            MatrixOptions = dataReader["MatrixOptions"].ToNullableString();
            MatrixRowHeader = dataReader["MatrixRowHeader"].ToNullableString();
            TempOTP = dataReader["TempOTP"].ToNullableString();
            SendOTP = dataReader["SendOTP"].ToNullableString();
            TempOTPExpirationDate = dataReader["TempOTP Expiration Date"].ToNullableDateTime();
            SendOTPExpirationDate = dataReader["SendOTP Expiration Date"].ToNullableDateTime();
            // Replaces the flags on the existing MobileUsage instance rather than creating a new
            // one. A clone made earlier keeps its own separate copy.
            MobileUsage.Flags = (MobileUsage.FlagsEnum)dataReader["MobileUsageFlags"].ToUInt32();
            PushProvisionToken = dataReader["Push Provision Token"].ToNullableString();
            MobileTokenIssuerName = dataReader["Mobile Token Issuer Name"].ToNullableString();
            TokenAlias = dataReader["Token Alias"].ToNullableString();
        }

        /// <summary>
        /// Binds every column value as a named parameter for both Add and Update. The names must
        /// match the @ tokens in both statements, so a new column needs an entry here and a place
        /// in both SQL texts.
        /// </summary>
        private void SetParameters(SqlCommand command, bool isAdd)
        {
            // Add supplies @Id itself as an output parameter, so adding it here for inserts would
            // create a duplicate.
            if (!isAdd)
            {
                command.AddAndSetParameterInt("Id", Id);
            }
            command.AddAndSetParameterInt("PartnerId", PartnerId, true);
            command.AddAndSetParameterInt("JobId", JobId, true);
            command.AddAndSetParameterInt("BatchId", BatchId, true);
            command.AddAndSetParameterInt("SerialNumber", SerialNumber);
            command.AddAndSetParameterNVarchar("DeviceVersion", DeviceVersion, 50);
            command.AddAndSetParameterNVarchar("RFIDTag", RFIDTag, 50, true);
            command.AddAndSetParameterInt("RFIDProtocol", RFIDProtocol, true);
            command.AddAndSetParameterNVarchar("ManufacturingDate", ManufacturingDate, 12);
            command.AddAndSetParameterInt("OTPLength", OTPLength);
            command.AddAndSetParameterInt("SerialNumberDerivationMethod", SerialNumberDerivationMethod);
            command.AddAndSetParameterNVarchar("MaxUses", MaxUses, 16, true);
            command.AddAndSetParameterNVarchar("SecretKey", SecretKey, 165, true);
            command.AddAndSetParameterNVarchar("StartingCounter", StartingCounter, 20);
            command.AddAndSetParameterInt("SecretKeyDerivationMethod", SecretKeyDerivationMethod);
            command.AddAndSetParameterInt("OTPType", OTPType);
            command.AddAndSetParameterNVarchar("PrintedSerialNumber", PrintedSerialNumber, 50);
            command.AddAndSetParameterInt("AssignedPartnerUserId", AssignedPartnerUserId, true);
            command.AddAndSetParameterNVarchar("NextCounter", NextCounter, 20);
            command.AddAndSetParameterDateTime("LastOTPValidation", LastOTPValidation, true);
            command.AddAndSetParameterSmallInt("FailedOTPRequests", FailedOTPRequests, true);
            command.AddAndSetParameterSmallInt("OTPWindowSize", OTPWindowSize, true);
            command.AddAndSetParameterNVarchar("PIN", PIN, 50);
            command.AddAndSetParameterNVarchar("UniqueIdentifier", UniqueIdentifier, 50);
            // Reading the property here can compute and store the default expiration, which is how
            // an unset expiration reaches the database.
            command.AddAndSetParameterDateTime("SecretKeyExpiration", SecretKeyExpiration, true);
            command.AddAndSetParameterNVarchar("SecretKeyChallengeServer", SecretKeyChallengeServer, 165);
            command.AddAndSetParameterNVarchar("SecretKeyChallengeClient", SecretKeyChallengeClient, 165);
            command.AddAndSetParameterInt("DeviceType", DeviceType);
            command.AddAndSetParameterNVarchar("Manufacturer", Manufacturer, 50);
            command.AddAndSetParameterNVarchar("PhysicalDeviceId", PhysicalDeviceId, 50);
            command.AddAndSetParameterDateTime("ProvisionDate", ProvisionDate, true);
            command.AddAndSetParameterSmallInt("Status", Status, true);
            command.AddAndSetParameterSmallInt("TimeDrift", TimeDrift, true);
            command.AddAndSetParameterNVarchar("MatrixCardValue", MatrixCardValue, 255);
            command.AddAndSetParameterNVarchar("MatrixChallenge", MatrixChallenge, 14);
            command.AddAndSetParameterSmallInt("MatrixRows", MatrixRows, true);
            command.AddAndSetParameterSmallInt("MatrixColumns", MatrixColumns, true);
            command.AddAndSetParameterNVarchar("MatrixOptions", MatrixOptions, 20);
            command.AddAndSetParameterNVarchar("MatrixRowHeader", MatrixRowHeader, 50);
            command.AddAndSetParameterNVarchar("TempOTP", TempOTP, 20);
            command.AddAndSetParameterNVarchar("SendOTP", SendOTP, 20);
            command.AddAndSetParameterDateTime("TempOTPExpirationDate", TempOTPExpirationDate, true);
            command.AddAndSetParameterDateTime("SendOTPExpirationDate", SendOTPExpirationDate, true);
            // The flag enum is cast to int for the parameter. Flag values above int.MaxValue would
            // wrap to a negative number in the column.
            command.AddAndSetParameterInt("MobileUsageFlags", (int)MobileUsage.Flags);
            command.AddAndSetParameterVarchar("PushProvisionToken", PushProvisionToken, 50);
            command.AddAndSetParameterNVarchar("MobileTokenIssuerName", MobileTokenIssuerName, 40);
            command.AddAndSetParameterNVarchar("TokenAlias", TokenAlias, 40);
        }

        public string GetTokenActivationQrCodeUrl()
        {
            // Plain string concatenation: the base URL must already end in a path separator, and
            // UniqueIdentifier is appended without escaping.
            return SyleLioConfiguration.ApiServerBaseURL + "activate.aspx?tokenid=" + UniqueIdentifier;
        }

        /// <summary>
        /// Builds the provisioning URL from the mobile usage flags, or returns null when no usage
        /// is set. For example, with OATH and push but not OATH-only, and a provisioning code
        /// required, the result is base + "otp-push-ota-provision/pcode/" + UniqueIdentifier.
        /// </summary>
        public string GetMobileActivationUrl()
        {
            if (!MobileUsage.IsUsageSet()) {
                return null;
            }

            var  url = new StringBuilder(SyleLioConfiguration.ApiServerBaseURL);

            // OATH-only gets a fixed segment. Otherwise one prefix is added for each capability
            // present, in the fixed order otp-, push-, passwordless-, then "ota-provision".
            if (MobileUsage.IsOathOnly()) {
                url.Append("oath-ota-provision");
            } else {
                if (MobileUsage.HasOath()) {
                    url.Append("otp-");
                }
                if (MobileUsage.HasPushYesNo()) {
                    url.Append("push-");
                }
                if (MobileUsage.HasPasswordless()) {
                    url.Append("passwordless-");
                }
                url.Append("ota-provision");
            }

            // Credentials win over a provisioning code when both are required, so at most one of
            // "/auth" and "/pcode" is added. Neither is added when neither is required.
            if (MobileUsage.RequireCredentials()) {
                url.Append("/auth");
            } else if (MobileUsage.RequireProvisioningCode()) {
                url.Append("/pcode");
            }
            // The identifier is always the last path segment, even when UniqueIdentifier is null,
            // which leaves the URL ending in "/".
            url.Append("/").Append(UniqueIdentifier);
            return url.ToString();
        }

        /// <summary>
        /// Converts every row of the first table into a TableDevice. It returns null, not an empty
        /// array, for a null DataSet or zero rows. Each row is read back from the "Table0" table,
        /// so the DataSet must be filled under that name.
        /// </summary>
        internal static TableDevice[] GetDevicesFromDataSet(DataSet dataSet)
        {
            // Note: will return null if no records were returned by the query.
            if (dataSet == null || dataSet.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            // The array size is the row count of table 0. Each index is below that count, so
            // GetDeviceFromDataSetRecord returns a record for every slot when table 0 is "Table0".
            TableDevice[] records = new TableDevice[dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                records[i] = GetDeviceFromDataSetRecord(dataSet, i);
            }

            return records;
        }
        /// <summary>
        /// Explicit interface implementation: visible only through an IPlaceholderToken reference,
        /// and recomputed from the current flags on every read.
        /// </summary>
        string IPlaceholderToken.MobileActivationUrl => GetMobileActivationUrl();
    }
}
