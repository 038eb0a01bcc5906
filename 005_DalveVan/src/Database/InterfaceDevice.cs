/*
 * Creates, looks up, counts, imports, updates and deletes token device rows for a partner, mostly
 * by building SQL text or calling TableDevice data methods. CreateDefaultDevice fills a new device
 * with defaults, takes the next numeric serial from the table's current maximum, and derives its
 * keys from the partner's master seed. ImportDevicesFromCsv runs the same creation path once per
 * CSV line inside one transaction. DuplicateDevices makes "virtual" copies that keep the source's
 * printed serial in MatrixOptions, and the virtual-token update methods use that link to keep
 * counters and OTP settings equal across the group. Most methods report failure by returning false
 * or null and storing a message in SLastError; a few throw instead.
 */
using System;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    /// <summary>
    /// Instance methods write their error text to SLastError on this object, so a caller must read
    /// GetLastError from the same instance that made the failed call.
    /// </summary>
    public class InterfaceDevice : LastErrorBase
    {
        #region Sub Types DeviceDuplicate, ImportDeviceStats

        /// <summary>
        /// Result of copying one device for one partner user, as returned by DuplicateDevices.
        /// </summary>
        public class DeviceDuplicate
        {
            /// <summary>
            /// The partner user the copy was assigned to, or -1 when the copy was left unassigned.
            /// </summary>
            public int AssignedId;
            /// <summary>
            /// Printed serial given to the copy by CreateDuplicateSerial, in the form source serial
            /// plus "_S" and a number.
            /// </summary>
            public string PrintedSerialNumber;
        }

        /// <summary>
        /// Totals returned from ImportDevicesFromCsv, so a caller can report the outcome without
        /// reading the per-line result map.
        /// </summary>
        public class ImportDeviceStats
        {
            /// <summary>
            /// Incremented once for each CSV line that fails at creation, field validation or
            /// insert.
            /// </summary>
            public int DeviceAddErrorCount;
            /// <summary>
            /// Incremented once for each line whose device row was inserted; it is not reduced when
            /// the whole import is later rolled back.
            /// </summary>
            public int DeviceAddSuccessCount;
            public int EmailErrorCount;
            public int EmailMissingCount;
            public int EmailSuccessCount;
            /// <summary>
            /// Copied from the allowErrors argument; when true the transaction is committed even if
            /// some lines failed.
            /// </summary>
            public bool OptionCommitWithErrors;
            public bool OptionSendEmail;
            /// <summary>
            /// Set when the batch insert fails or any exception escapes the line loop; in both
            /// cases the transaction is rolled back.
            /// </summary>
            public bool UnexpectedException;
            public int UserAddDuplicateCount;
            public int UserAddErrorCount;
            public int UserAddSuccessCount;
        }

        #endregion

        /// <summary>
        /// Width that a numeric serial number is padded to before it becomes the printed serial in
        /// CreateDefaultDevice.
        /// </summary>
        public static readonly Int16 DefaultTokenSerialNumberNumericLength = 8;
        /// <summary>
        /// Assigned to MaxUses on every device CreateDefaultDevice builds; it is a mutable static,
        /// so a change here applies to all later devices in the process.
        /// </summary>
        public static string MaxUses = "9999999999";

        /// <summary>
        ///     Generate a generic softtoken, hardtoken (OTP) or smartcard
        /// </summary>
        /// <param name="conn">Database connection</param>
        /// <param name="partnerId">Token partner id</param>
        /// <param name="batchId">Bactch id</param>
        /// <param name="jobId">Job id</param>
        /// <param name="uniqueIdentifier"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public TableDevice CreateDefaultDevice(Connection conn, DalveVan.Crypto.KeyManagement keyManagement, int partnerId, int batchId, int jobId,
                                               int deviceType, int otpType, int otpWindowSize, int otpLength, string uniqueIdentifier, string pin,
                                               string manufacturer, string manufactureDate, string deviceVersion, Int16 status, Int16 timeDrift,
                                               DalveVan.Constants.MobileUsage usage, string softTokenIssuer, string softTokenUserDefinedName)
        {
            // Parameters with the value -1 mean "not given": the id fields are left unset and the
            // OTP settings fall back to defaults below.
            var newDevice = new TableDevice();

            if (partnerId != -1)
                newDevice.PartnerId = partnerId;
            if (batchId != -1)
                newDevice.BatchId = batchId;
            if (jobId != -1)
                newDevice.JobId = jobId;

            // ManufacturingDate is stored as a short date string in the current culture; an empty
            // or unparsable input gives today's date instead of an error.
            if (manufactureDate.IsNullOrEmpty()) {
                newDevice.ManufacturingDate = System.DateTime.Now.ToShortDateString();
            }
            else {
                try
                {
                                newDevice.ManufacturingDate = System.DateTime.Parse(manufactureDate).ToShortDateString();
                }
                catch (System.Exception)
                {
                    newDevice.ManufacturingDate = System.DateTime.Now.ToShortDateString();
                }
            }

            // An empty manufacturer or device version gets a fixed name or "1.0" so these fields
            // are never stored empty.
            newDevice.Manufacturer = manufacturer.IsNullOrEmpty() ? "PelreZa Authentication" : manufacturer;
            newDevice.MobileUsage.Flags = usage.Flags;
            newDevice.Status = status;
            newDevice.TokenAlias = softTokenUserDefinedName;
            newDevice.MobileTokenIssuerName = softTokenIssuer;
            newDevice.DeviceVersion = deviceVersion.IsNullOrEmpty() ? "1.0" : deviceVersion;
            // Both derivation methods are None, which matches the direct derivation of the keys
            // from the master seed further down.
            newDevice.SerialNumberDerivationMethod = DalveVan.Constants.DerivationMethod.None;
            newDevice.SecretKeyDerivationMethod = DalveVan.Constants.DerivationMethod.None;
            newDevice.TimeDrift = timeDrift;
            // Fallbacks when -1 is passed: OTP length 8, OTP type Time, window size 120.
            newDevice.OTPLength = otpLength == -1 ? 8 : otpLength;
            newDevice.OTPType = otpType == -1 ? (int)DalveVan.Enums.OTPTypesEnum.Time : otpType;
            newDevice.DeviceType = (Int16)deviceType;
            // The window size is cast to Int16, so values outside that range do not keep their
            // number.
            newDevice.OTPWindowSize = (Int16)(otpWindowSize == -1 ? 120 : otpWindowSize);
            // Counters start at "0" as strings; ImportDevicesFromCsv may later replace them with a
            // starting value from the file.
            newDevice.MaxUses = MaxUses;
            newDevice.StartingCounter = "0";
            newDevice.NextCounter = "0";

            // generate next serial number.
            newDevice.SerialNumber = GetNextSerialNumber(conn, partnerId);

            // GetNextSerialNumber returns the table maximum plus one, so the serial is only
            // consumed once a row is inserted; two devices built before either is inserted get the
            // same number.
            if (newDevice.SerialNumber == -1)
            {
                SLastError = GetLastError();
                return null;
            }

            // The partner lookup happens after the serial number, so a missing partner still costs
            // the query but leaves no row behind; the method then returns null with the partner's
            // error text.
            var interfacePartner = new InterfacePartner();
            var partner = interfacePartner.GetPartner(conn, partnerId);

            if (partner == null)
            {
                newDevice = null;
                SLastError = interfacePartner.GetLastError();
            }
            else
            {
                // Spaces are removed from the stored master seed before use, so a seed saved in
                // spaced groups derives the same keys as the unspaced form.
                var masterSeed = partner.MasterSeed.Replace(" ", "");

                // generate secret key
                newDevice.SecretKey = DalveVan.Crypto.OathAuthenticationApi.DeriveSecretKeyFromMasterKey(keyManagement, newDevice.SerialNumber.ToString(), masterSeed);
                // The challenge keys use the same seed with the serial number followed by one of
                // two fixed suffixes, so each device gets three different keys while all three can
                // be derived again from serial and seed alone.
                newDevice.SecretKeyChallengeClient = DalveVan.Crypto.OathAuthenticationApi.DeriveSecretKeyFromMasterKey(keyManagement, newDevice.SerialNumber + "313233", masterSeed);
                newDevice.SecretKeyChallengeServer = DalveVan.Crypto.OathAuthenticationApi.DeriveSecretKeyFromMasterKey(keyManagement, newDevice.SerialNumber + "333231", masterSeed);

                // A given PIN longer than ten characters is cut to its first ten; a 12-character
                // PIN keeps characters 1 to 10. With no PIN a 16-character printable random value
                // is used.
                newDevice.PIN = !pin.IsNullOrEmpty() ? pin.Substring(0, (pin.Length <= 9) ? pin.Length : 10) : DalveVan.Crypto.RandomNumbers.GenPrintableRandomValue(16);
                newDevice.PushProvisionToken = Util.GeneratePushProvisionToken();

                // A caller-supplied identifier is kept; otherwise a new one is generated here, and
                // InsertDevice repeats this if it is still empty.
                newDevice.UniqueIdentifier = !uniqueIdentifier.IsNullOrEmpty() ? uniqueIdentifier : Util.GenerateUniqueIdentifier();

                var formattedSerialNumber = newDevice.SerialNumber.ToString().CreateZeroPaddedString(DefaultTokenSerialNumberNumericLength);

                // With a partner prefix such as "AB", the printed serial is "AB" followed by the
                // padded serial number; without one it is the padded number alone.
                newDevice.PrintedSerialNumber = !partner.PrintedSerialNumberPrefix.IsNullOrEmpty() ? partner.PrintedSerialNumberPrefix + formattedSerialNumber : formattedSerialNumber;
            }

            return newDevice;
        }

        /// <summary>
        ///     Delete devices and their push notification records.
        /// </summary>
        /// <param name="conn">DB Connection</param>
        /// <param name="partnerId"></param>
        /// <param name="deviceIds"></param>
        /// <returns></returns>
        public bool DeleteDevice(Connection conn, int partnerId, params int[] deviceIds)
        {
            // Push notification rows go first so no notification is left pointing to a removed
            // device id.
            PerformHouseKeeping();

            // Ids are joined as "3, 7, 9" into the IN list; an empty array gives "IN ()", which
            // SQL Server rejects, so the call returns false.
            var deviceIdString = string.Join(", ", deviceIds);

            // The two deletes are not wrapped in a transaction here; if the second fails the first
            // has already run unless the caller holds an open transaction.
            try
            {
                // Delete all SoftToken push authentication requests for the tokens being deleted.
                Util.ExecSql(conn, string.Format("DELETE FROM [MobilePushNotification] WHERE [Partner Id] = {0} AND [Device Id] IN ({1})", partnerId, deviceIdString), 60);

                // Delete the tokens.
                Util.ExecSql(conn, "DELETE FROM [Device] WHERE [Id] IN (" + deviceIdString + ")", 60);
            }
            catch (System.Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.DeleteDevice()] " + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Duplicates a device for virtual token
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="device"></param>
        /// <param name="partnerUserId"></param>
        /// <returns></returns>
        public DeviceDuplicate DuplicateDevices(Connection conn, TableDevice device, int partnerUserId)
        {
            // Wraps the array overload for one user; a user id of -1 makes an unassigned copy.
            var partnerUserIDs = new[] { partnerUserId };
            var res = DuplicateDevices(conn, device, partnerUserIDs);

            // Null means the copy failed and SLastError holds the reason from the array overload.
            return res != null && res.Length != 0 ? res[0] : null;
        }

        public TableDevice FindDeviceByDeviceType(Connection conn, int partnerUserId, int deviceType)
        {
            var newDevice = new TableDevice();

            // The query can match more than one device; which row Select loads is left to
            // TableDevice.Select.
            var whereClause = string.Format("SELECT * FROM Device WHERE [Assigned Partner User Id] = {0} AND [Device Type] = {1}", partnerUserId, deviceType);

            try
            {
                if (!newDevice.Select(conn, whereClause))
                {
                    // The not-found message gets the numeric device type in place of %1.
                    SLastError = GetSystemMessage("DI_DEVICE_NOT_FOUND").Replace("%1", deviceType.ToString());
                    newDevice = null;
                }
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.FindDeviceByDeviceType()] " + e.Message;
                newDevice = null;
            }

            return newDevice;
        }

        /// <summary>
        /// returns the matching FidoSecurityKeyRing DeviceToken by fidoType
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partnerUserId"></param>
        /// <param name="fidoType"></param>
        /// <returns>Returns the TableDevice token matching the parameters or null if not found.</returns>
        public TableDevice FindFidoSecurityKeyRingDeviceByFidoType(Connection conn, int partnerUserId, int fidoType)
        {
            var newDevice = new TableDevice();

            // Matches FIDO key ring devices of one user, using the OTP Type column to tell FIDO
            // kinds apart.
            var whereClause = "SELECT * FROM Device WHERE "
                              + "[Assigned Partner User Id] = " + partnerUserId + " AND "
                              + "[Device Type] = " + (int)DalveVan.Enums.DeviceTypesEnum.FidoSecurityKeyRing + " AND "
                              + "[OTP Type] = " + fidoType;

            try
            {
                if (!newDevice.Select(conn, whereClause))
                {
                    // The %1 value is the enum name followed directly by the number, so fidoType 3
                    // gives "FidoSecurityKeyRing3".
                    SLastError = GetSystemMessage("DI_DEVICE_NOT_FOUND").Replace("%1", DalveVan.Enums.DeviceTypesEnum.FidoSecurityKeyRing.ToString() + fidoType.ToString());
                    newDevice = null;
                }
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.FindFidoSecurityKeyRingDeviceByFidoType()] " + e.Message;
                newDevice = null;
            }

            return newDevice;
        }

        public TableDevice FindDeviceByUniqueIdentifier(Connection conn, int partnerUserId, string uniqueIdentifier)
        {
            var newDevice = new TableDevice();

            try
            {
                // A device that is not found returns null without setting SLastError; only a
                // thrown exception sets it.
                if (!newDevice.SelectDeviceByUniqueIdentifier(conn, partnerUserId, uniqueIdentifier))
                {
                    newDevice = null;
                }
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.FindDeviceByUniqueIdentifier()] " + e.Message;
                newDevice = null;
            }

            return newDevice;
        }

        public TableDevice FindDeviceById(Connection conn, int deviceId)
        {
            var newDevice = new TableDevice();

            try
            {
                // Same contract as the unique-identifier lookup: null on not found with no
                // message, null plus SLastError on an exception.
                if (!newDevice.SelectDeviceById(conn, deviceId))
                {
                    newDevice = null;
                }
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.FindDeviceById()] " + e.Message;
                newDevice = null;
            }

            return newDevice;
        }

        public TableDevice[] FindDeviceByPrintedSerialNumber(Connection conn, int partnerUserId, string printedSerialNumber)
        {
            TableDevice[] devices = null;

            try
            {
                // On an exception the method returns null and SLastError is set; otherwise
                // whatever array the table method returns is passed through.
                devices = TableDevice.GetDevicesBySerialNumber(conn, partnerUserId, printedSerialNumber);
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.findDeviceByPrintedSerialNumber()] " + e.Message;
            }

            return devices;
        }

        /// <summary>
        /// Returns the matching devices or Null on error.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partnerId"></param>
        /// <param name="printedSerialNumber"></param>
        /// <returns></returns>
        public TableDevice[] FindDeviceByPrintedSerialNumberAndByPartnerId(Connection conn, int partnerId, string printedSerialNumber)
        {
            TableDevice[] devices = null;

            try
            {
                // Matches by partner rather than by partner user, unlike the method above.
                devices = TableDevice.GetDevicesByPrintedSerialNumberAndByPartnerId(conn, partnerId, printedSerialNumber);
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.FindDeviceByPrintedSerialNumberAndByPartnerId()] " + e.Message;
            }

            return devices;
        }

        /// <summary>
        /// Returns a TableDevice or Null if not found.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="printedSerialNumber"></param>
        /// <returns></returns>
        public TableDevice FindDeviceByPrintedSerialNumber(Connection conn,  string printedSerialNumber)
        {
            // Both checks run before any query, so empty or rejected serials return null with a
            // specific message instead of reaching the database.
            if (printedSerialNumber.IsNullOrEmpty()) {
                SLastError = GetSystemMessage("DI_SERIAL_NUMBER_MISSING");
                return null;
            }

            if (!printedSerialNumber.IsValidSqlString()) {
                SLastError = GetSystemMessage("DI_INVALID_SERIAL_NUMBER");
                return null;
            }

            var newDevice = new TableDevice();

            try
            {
                // Unlike the partner-scoped lookups, this search is not given a partner id, and at
                // most one device is loaded.
                if (!newDevice.SelectDeviceByPrintedSerialNumber(conn, printedSerialNumber))
                {
                    newDevice = null;
                }
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.FindDeviceByPrintedSerialNumber()] " + e.Message;
                newDevice = null;
            }

            return newDevice;
        }

        /// <summary>
        ///     Gets the number of devices in a particular batch.
        /// </summary>
        /// <param name="conn">Database connection</param>
        /// <param name="batchId">Batch id</param>
        /// <returns></returns>
        public int GetDeviceDeviceCountByBatch(Connection conn, int batchId)
        {
            var newDevice = new TableDevice();

            // The batch id is formatted straight into the COUNT query.
            var sqlStatement = string.Format("SELECT COUNT(*) FROM Device WHERE [Batch Id] = {0}", batchId);
            var recordCount = 0;

            try
            {
                // On an exception the result stays 0, the same value as an empty batch, so the
                // caller must check SLastError to tell them apart.
                recordCount = newDevice.RecordCount(conn, sqlStatement);
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.GetDeviceDeviceCountByBatch()] " + e.Message;
            }

            return recordCount;
        }

        public System.Data.DataSet GetDeviceCounts(int partnerId)
        {
            var newDevice = new TableDevice();
            // A table variable with eight counters is filled from a CTE of this partner's devices
            // and returned as one row. The INSERT column list is in a different order from the
            // declaration: the fifth value (HardToken or HardTokenSerial) goes to HardTokensCount,
            // the sixth (core mobile or desktop FIDO key ring, Windows, MacOS) to
            // DesktopTokensCount, the seventh (MobileApp) to MobileTokensCount and the eighth to
            // FidoTokenCount. SELECT * then returns columns in declaration order, so Mobile comes
            // before Hard and Desktop.
            return TableDevice.GetDataSet(string.Format(@"DECLARE @TokensTable TABLE (EnabledTokenCount INT, 
							                        DisabledTokenCount INT, 
							                        NewTokenCount INT,
							                        AllTokenCount INT,
							                        MobileTokensCount INT,
							                        HardTokensCount INT,
							                        DesktopTokensCount INT,
							                        FidoTokenCount INT);

                        WITH TokensCTE(
                             [Status]
	                        ,[Device Type]
                        )
                        AS
                        (
                            SELECT [Status]
                                  ,[Device Type]
                            FROM [dbo].[Device]
                            WHERE [Device].[Partner Id] = {0}
                        )

                        INSERT INTO @TokensTable (EnabledTokenCount,
						                          DisabledTokenCount,
					                              NewTokenCount,
						                          AllTokenCount,
						                          HardTokensCount,
						                          DesktopTokensCount,
						                          MobileTokensCount,
						                          FidoTokenCount)
                        SELECT 
	                        (SELECT Count(*) 
	                         FROM TokensCTE tokensTable
	                         WHERE tokensTable.[Status] = {1}),
	                        (SELECT Count(*) 
	                         FROM TokensCTE tokensTable
	                         WHERE tokensTable.[Status] = {2}),
	                        (SELECT Count(*) 
	                         FROM TokensCTE tokensTable
	                         WHERE tokensTable.[Status] = {3}),
	                        (SELECT Count(*) 
	                         FROM TokensCTE tokensTable),
	                        (SELECT Count(*) 
	                         FROM TokensCTE tokensTable
	                         WHERE tokensTable.[Device Type] = {4} OR tokensTable.[Device Type] = {5}),
	                        (SELECT Count(*) 
	                         FROM TokensCTE tokensTable
	                         WHERE tokensTable.[Device Type] = {6} OR tokensTable.[Device Type] = {7} OR tokensTable.[Device Type] = {8} OR tokensTable.[Device Type] = {9}),
	                        (SELECT Count(*) 
	                         FROM TokensCTE tokensTable
	                         WHERE tokensTable.[Device Type] = {10}),
	                        (SELECT Count(*) 
	                         FROM TokensCTE tokensTable
	                         WHERE tokensTable.[Device Type] = {11})

                        SELECT * FROM @TokensTable
                        ", partnerId, (int)DalveVan.Enums.DeviceEnabledStatusEnum.Enabled, (int)DalveVan.Enums.DeviceEnabledStatusEnum.Disabled,
                                       (int)DalveVan.Enums.DeviceEnabledStatusEnum.New, (int)DalveVan.Enums.DeviceTypesEnum.HardToken, (int)DalveVan.Enums.DeviceTypesEnum.HardTokenSerial,
                                       (int)DalveVan.Enums.DeviceTypesEnum.FidoSecurityKeyRingCoreMobile, (int)DalveVan.Enums.DeviceTypesEnum.FidoSecurityKeyRingDesktop, (int)DalveVan.Enums.DeviceTypesEnum.Windows, (int)DalveVan.Enums.DeviceTypesEnum.MacOS,
                                       (int)DalveVan.Enums.DeviceTypesEnum.MobileApp, (int)DalveVan.Enums.DeviceTypesEnum.FidoSecurityKeyRing), "Tokens");
        }

        /// <summary>
        ///     Get the next available OTP serial number.
        /// </summary>
        /// <param name="conn">Connection</param>
        /// <param name="partnerId">Partner Id</param>
        /// <returns>Returns the next serial number.</returns>
        public int GetNextSerialNumber(Connection conn, int partnerId)
        {
            // Throws instead of setting SLastError, so callers such as CreateDefaultDevice let the
            // exception rise to their own handlers.
            if (conn.SqlConn == null)
                throw new System.Exception("Add table Device: Connection is null");

            var retVal = -1;
            // IsNull turns an empty table into -1, so the first serial is 0. With partnerId -1 no
            // WHERE is added and the maximum covers every partner's devices.
            var strSql = "SELECT IsNull(Max([Serial Number]),-1) As Total FROM Device";
            if (partnerId != -1)
                strSql = strSql + string.Format(" WHERE [Partner Id] = {0}", partnerId);

            var dbCmd = new System.Data.SqlClient.SqlCommand(strSql, conn.SqlConn);

            try
            {
                // Running inside the connection's open transaction lets the MAX see rows inserted
                // earlier in the same transaction, which is how a CSV import gets rising serials
                // line by line.
                if (conn.GetSqlTransaction(1) != null)
                    dbCmd.Transaction = conn.GetSqlTransaction(1);

                // The value is the current maximum; the +1 in the return gives the next number, so
                // a maximum of 41 returns 42.
                retVal = (int)dbCmd.ExecuteScalar();
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Error in tableDevice:Delete()-> " + e.Message);
            }
            finally
            {
                dbCmd.Dispose();
            }

            return retVal + 1;
        }

        /// <summary>
        ///     Returns the number of assigned tokens associated with the given partner id.  If the device does not have an assigned partner user id it will be excluded from the count.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partnerId"></param>
        /// <returns></returns>
        public int GetAssignedDeviceCountByPartnerId(Connection conn, int partnerId)
        {
            if (conn.SqlConn == null) {
                throw new System.Exception("Count table Device: Connection is null");
            }

            // Devices with no assigned partner user are left out of the count.
            var strSql = string.Format("SELECT Count(*) As Total FROM Device WHERE [Partner Id] = {0} AND [Assigned Partner User Id] IS NOT NULL", partnerId);
            var dbCmd = new System.Data.SqlClient.SqlCommand(strSql, conn.SqlConn);
            int retVal;

            try {
                // Joins the open transaction if there is one, so uncommitted assignments in it are
                // counted.
                if (conn.GetSqlTransaction(1) != null) {
                    dbCmd.Transaction = conn.GetSqlTransaction(1);
                }

                retVal = (int)dbCmd.ExecuteScalar();
            } catch (System.Exception e) {
                throw new System.Exception("Error in interfaceDevice.GetAssignedDeviceCountByPartnerId()-> " + e.Message);
            } finally {
                dbCmd.Dispose();
            }

            return retVal;
        }

        public string GetNextUniqueSerialNumberforSerialNumber(Connection conn, int partnerId, string printedSerialNumber)
        {
            var retFinalSerialNumber = string.Empty;

            // Tries suffixes "_01" to "_99" in turn and returns the first one that is free for
            // this partner; "ABC" gives "ABC_01" if unused, otherwise "ABC_02", and so on.
            for (var u = 1; u <= 99; u++)
            {
                retFinalSerialNumber = printedSerialNumber + string.Format("_{0:00}", u);

                if (IsPrintedSerialNumberUsed(conn, partnerId, retFinalSerialNumber))
                    continue;

                // If all 99 are taken the loop ends and the "_99" candidate is returned even
                // though it is in use.
                break;
            }

            return retFinalSerialNumber;
        }

        public ImportDeviceStats ImportDevicesFromCsv(Connection conn, TablePartnerUser currentUser, int partnerId, System.Collections.ArrayList importDeviceDatas,
                                                                 System.Collections.ArrayList importDeviceDataMaps, DalveVan.Utility.ImportResults importErrorMap,
                                                                 bool ignoreFirstRecord, TableDevice deviceTemplate, bool allowErrors, string batchComments,
                                                                 string tokenAlias = null)
        {
            // All work below runs in one transaction, so the final commit or rollback applies to
            // the batch and to every inserted device together.
            var userStats = new ImportDeviceStats { OptionCommitWithErrors = allowErrors };

            try
            {
                conn.SqlTransactionRequest(DalveVan.Enums.TransactionTypeEnum.BeginTrans);

                // create new batch
                var newBatchDb = new InterfaceBatch();
                var newBatch = new TableBatch();

                var displayDeviceEventResultError = GetSystemMessage("DI_DEVICE_IMPORT_RESULT_ERROR");
                var displayDeviceEventResultAdd = GetSystemMessage("DI_DEVICE_IMPORT_RESULT_ADD");

                newBatch.Description = GetSystemMessage("DI_DEVICE_IMPORT_BATCH_DESCRIPTION");

                if (currentUser != null)
                {
                    newBatch.LastUpdatedByFirstName = currentUser.FirstName;
                    newBatch.LastUpdatedByLastName = currentUser.LastName;
                }

                var dtNow = System.DateTime.Now;
                newBatch.CreatedOn = dtNow;
                newBatch.LastUpdated = dtNow;
                newBatch.FinishDate = dtNow;
                newBatch.StartDate = dtNow;
                newBatch.PartnerId = partnerId;
                newBatch.Comments = batchComments;

                // The batch row is inserted first because each device is created with this batch's
                // Id.
                if (!newBatchDb.InsertBatch(conn, newBatch))
                {
                    conn.SqlTransactionRequest(DalveVan.Enums.TransactionTypeEnum.RollbackTrans);
                    userStats.UnexpectedException = true;
                    SLastError = newBatchDb.GetLastError();
                    return userStats;
                }

                // prep some local variables
                var interfaceDevice = new InterfaceDevice();
                var interfacePartnerSettings = new InterfacePartnerSettings();
                // The key provider info is loaded once and used both for key derivation in
                // CreateDefaultDevice and for storing imported secret keys.
                var keyInfo = interfacePartnerSettings.GetKeyProviderInfo(conn, partnerId);
                // Holds every printed serial seen so far in this file, so the same serial on two
                // lines is caught even before either line is inserted.
                var serialNumberDuplicates = new System.Collections.ArrayList();

                foreach (string line in importDeviceDatas)
                {
                    var errMessage = string.Empty;
                    TableDevice newDevice;

                    // Each line starts from a default device built from the template; values read
                    // from the line then replace fields on it. JobId is passed as -1, so it is
                    // left unset.
                    newDevice = interfaceDevice.CreateDefaultDevice(conn, keyInfo, partnerId,
                                                                    newBatch.Id, -1, deviceTemplate.DeviceType, deviceTemplate.OTPType, deviceTemplate.OTPWindowSize.Value, deviceTemplate.OTPLength, deviceTemplate.UniqueIdentifier, deviceTemplate.PIN, 
                                                                    deviceTemplate.Manufacturer, deviceTemplate.ManufacturingDate, deviceTemplate.DeviceVersion, deviceTemplate.Status.GetValueOrDefault(), deviceTemplate.TimeDrift.Value, deviceTemplate.MobileUsage, string.Empty, tokenAlias);
                    if (newDevice == null)
                    {
                        importErrorMap.addRow(displayDeviceEventResultError, -1, string.Empty, -1, string.Empty, interfaceDevice.GetLastError());
                        userStats.DeviceAddErrorCount++;
                        continue;
                    }

                    // The header line is skipped only after a device was built for it; that device
                    // is never inserted, so its serial number is not consumed.
                    if (ignoreFirstRecord)
                    {
                        ignoreFirstRecord = false;
                        continue;
                    }

                    var isLineValid = true;
                    // Columns are split on plain commas and matched by position to
                    // importDeviceDataMaps. A line with fewer columns than the map throws, which
                    // reaches the outer catch and rolls back the whole import.
                    var deviceData = line.Split(',');
                    for (var v = 0; v < importDeviceDataMaps.Count; v++)
                    {
                        // Quotes become spaces and are trimmed away, so "\"123\"" is read as 123.
                        var tempString = deviceData[v].Replace('"', ' ').Trim();

                        // Each column is checked in map order and the first failing column stops
                        // the line with that column's message.
                        if ((int)importDeviceDataMaps[v] == (int)DalveVan.Enums.DeviceDataTypeEnum.DeviceExpirationDate)
                        {
                            try
                            {
                                newDevice.SecretKeyExpiration = System.DateTime.Parse(tempString);
                            }
                            catch (System.Exception)
                            {
                                errMessage = GetSystemMessage("DI_DEVICE_IMPORT_EXPIRATION_DATE_INVALID");
                                isLineValid = false;
                                break;
                            }
                        }
                        else if ((int)importDeviceDataMaps[v] == (int)DalveVan.Enums.DeviceDataTypeEnum.DeviceMaxUses)
                        {
                            try
                            {
                                // Values over 16 characters are rejected; shorter ones are padded
                                // to width 16, and any exception from the padding is reported as
                                // not numeric.
                                if (tempString.Length > 16) {
                                    errMessage = GetSystemMessage("DI_DEVICE_IMPORT_MAX_USES_INVALID_LENGTH");
                                    isLineValid = false;
                                    break;
                                }

                                newDevice.MaxUses = tempString.CreateZeroPaddedString(16);
                            }
                            catch (System.Exception)
                            {
                                errMessage = GetSystemMessage("DI_DEVICE_IMPORT_MAX_USES_NOT_NUMERIC");
                                isLineValid = false;
                                break;
                            }
                        }
                        else if ((int) importDeviceDataMaps[v] == (int) DalveVan.Enums.DeviceDataTypeEnum.PrintedSerialNumber)
                        {
                            // check for duplicate serial number in new list and duplicate odata
                            var isSerialNumOk = true;
                            // The serial is set before the checks so the error row for a rejected
                            // line still shows which serial it had.
                            newDevice.PrintedSerialNumber = tempString;

                            foreach (string serialNumToCheck in serialNumberDuplicates)
                            {
                                if (serialNumToCheck.Equals(tempString))
                                {
                                    isSerialNumOk = false;
                                    break;
                                }
                            }

                            // The serial is recorded even when this line later fails, so a later
                            // line with the same serial is reported as a duplicate.
                            serialNumberDuplicates.Add(tempString);

                            if (!isSerialNumOk)
                            {
                                errMessage = GetSystemMessage("DI_DEVICE_IMPORT_DUPLICATE_SERIAL_NUMBER").Replace("%1", tempString);
                                isLineValid = false;
                                break;
                            }

                            // Also rejects serials already stored for this partner, including rows
                            // inserted earlier in this import's transaction if the query runs in
                            // it.
                            if (interfaceDevice.IsPrintedSerialNumberUsed(conn, partnerId, tempString))
                            {
                                errMessage = GetSystemMessage("DI_DEVICE_IMPORT_DUPLICATE_SERIAL_NUMBER").Replace("%1", tempString);
                                isLineValid = false;
                                break;
                            }
                        }
                        else if ((int) importDeviceDataMaps[v] == (int) DalveVan.Enums.DeviceDataTypeEnum.RFID)
                        {
                            newDevice.RFIDTag = tempString;
                        }
                        else if ((int)importDeviceDataMaps[v] == (int)DalveVan.Enums.DeviceDataTypeEnum.MatrixCardValue) {
                            newDevice.MatrixCardValue = tempString;
                        }
                        else if ((int)importDeviceDataMaps[v] == (int)DalveVan.Enums.DeviceDataTypeEnum.MatrixCardMaxRows) {
                            try {
                                var value = tempString.ToInt16();
                                // Matrix cards allow at most 5 rows and 8 columns; larger numbers
                                // are rejected, and text that ToInt16 cannot read gives the
                                // not-numeric message.
                                if (value > 5) {
                                    errMessage = GetSystemMessage("DI_DEVICE_IMPORT_MAX_MATRIX_ROWS_INVALID_LENGTH");
                                    isLineValid = false;
                                    break;
                                }

                                newDevice.MatrixRows = value;
                            } catch (System.Exception) {
                                errMessage = GetSystemMessage("DI_DEVICE_IMPORT_MAX_MATRIX_ROWS_NOT_NUMERIC");
                                isLineValid = false;
                                break;
                            }
                        }
                        else if ((int) importDeviceDataMaps[v] == (int) DalveVan.Enums.DeviceDataTypeEnum.MatrixCardMaxColumns) {
                            try {
                                var value = tempString.ToInt16();
                                if (value > 8) {
                                    errMessage = GetSystemMessage("DI_DEVICE_IMPORT_MAX_MATRIX_COLUMNS_INVALID_LENGTH");
                                    isLineValid = false;
                                    break;
                                }

                                newDevice.MatrixColumns = value;
                            } catch (System.Exception) {
                                errMessage = GetSystemMessage("DI_DEVICE_IMPORT_MAX_MATRIX_COLUMNS_NOT_NUMERIC");
                                isLineValid = false;
                                break;
                            }
                        }
                        else if ((int) importDeviceDataMaps[v] == (int) DalveVan.Enums.DeviceDataTypeEnum.MatrixCardRowHeader) {
                            newDevice.MatrixRowHeader = tempString;
                        }
                        else if ((int)importDeviceDataMaps[v] == (int)DalveVan.Enums.DeviceDataTypeEnum.SecretKeyBase64)
                        {
                            // Bad base64 throws here outside any inner try, so it reaches the
                            // outer catch and the whole import is rolled back rather than only
                            // this line.
                            var decArray = System.Convert.FromBase64String(tempString);

                            // Expected decoded key length in bytes follows the template's OTP
                            // type: 20 by default, 32 for the SHA-256 types, 64 for SHA-512 and
                            // X509. A 32-byte key under a SHA-1 template is rejected.
                            var nlength = 20; // for Hmac-Sha1
                            switch (deviceTemplate.OTPType) {
                                case (int) DalveVan.Enums.OTPType.HMAC_SHA256:
                                case (int) DalveVan.Enums.OTPType.HMAC_SHA256_TOTP:
                                        nlength = 32;
                                        break;
                                case (int) DalveVan.Enums.OTPType.HMAC_SHA512:
                                case (int) DalveVan.Enums.OTPType.X509:
                                        nlength = 64;
                                        break;
                            }

                            if (decArray.Length != nlength) {
                                errMessage = GetSystemMessage("DI_DEVICE_IMPORT_SECRET_KEY_INVALID_LENGTH_BASE64")
                                    .Replace("%1", decArray.Length.ToString())
                                    .Replace("%2", nlength.ToString())
                                    .Replace("%3", GetSystemMessage("frmTitleDeviceDetail_aspxLabelHmacSha"));
                                isLineValid = false;
                                break;
                            }

                            // The imported key replaces the one CreateDefaultDevice derived from
                            // the master seed; it is converted to hex and stored through SetData
                            // with the partner's key info.
                            newDevice.SecretKey = DalveVan.Crypto.OathAuthenticationApi.SetData(keyInfo, decArray.ToHex());
                        }

                        else if ((int)importDeviceDataMaps[v] == (int)DalveVan.Enums.DeviceDataTypeEnum.SecretKeyHex)
                        {
                            // Hex keys are checked by character count, twice the byte lengths
                            // above: 40, 64 or 128.
                            var nlength = 40; // for Hmac-Sha1
                            switch (deviceTemplate.OTPType) {
                                case (int) DalveVan.Enums.OTPType.HMAC_SHA256:
                                case (int) DalveVan.Enums.OTPType.HMAC_SHA256_TOTP:
                                        nlength = 64;
                                        break;
                                case (int) DalveVan.Enums.OTPType.HMAC_SHA512:
                                case (int) DalveVan.Enums.OTPType.X509:
                                        nlength = 128;
                                        break;
                            }
                            if (tempString.Length != nlength) {
                                errMessage = GetSystemMessage("DI_DEVICE_IMPORT_SECRET_KEY_INVALID_LENGTH")
                                    .Replace("%1", tempString.Length.ToString())
                                    .Replace("%2", nlength.ToString())
                                    .Replace("%3", GetSystemMessage("frmTitleDeviceDetail_aspxLabelHmacSha"));
                                isLineValid = false;
                                break;
                            }

                            newDevice.SecretKey = DalveVan.Crypto.OathAuthenticationApi.SetData(keyInfo, tempString);
                        }
                        else if ((int)importDeviceDataMaps[v] == (int)DalveVan.Enums.DeviceDataTypeEnum.Counter)
                        {
                            try
                            {
                                // The value must fit an unsigned 64-bit number; any parse error or
                                // overflow is reported as not numeric.
                                var tempIntVal = System.Convert.ToUInt64(tempString);
                                if (tempIntVal.ToString().Length > 20)
                                {
                                    errMessage = GetSystemMessage("DI_DEVICE_IMPORT_STARTING_COUNTER_INVALID_LENGTH");
                                    isLineValid = false;
                                    break;
                                }
                                // The file gives the starting counter and the next expected
                                // counter is one more, so "41" stores start "41" and next "42".
                                newDevice.StartingCounter = tempIntVal.ToString();
                                tempIntVal++;
                                newDevice.NextCounter = tempIntVal.ToString();
                            }
                            catch (System.Exception) {
                                errMessage = GetSystemMessage("DI_DEVICE_IMPORT_STARTING_COUNTER_NOT_NUMERIC");
                                isLineValid = false;
                                break;
                            }
                        }
                    }

                    if (isLineValid)
                    {
                        // InsertDevice fills in a missing unique identifier before adding the row;
                        // on failure the line counts as an error.
                        if (!interfaceDevice.InsertDevice(conn, newDevice))
                        {
                            importErrorMap.addRow(displayDeviceEventResultError, -1, string.Empty, -1, newDevice.PrintedSerialNumber, interfaceDevice.GetLastError());
                            userStats.DeviceAddErrorCount++;
                            continue;
                        }

                        errMessage = newDevice.Id.ToString();

                        importErrorMap.addRow(displayDeviceEventResultAdd, -1, string.Empty, newDevice.Id, newDevice.PrintedSerialNumber, string.Empty);
                        userStats.DeviceAddSuccessCount++;
                        continue;
                    }

                    importErrorMap.addRow(displayDeviceEventResultError, -1, string.Empty, -1, newDevice.PrintedSerialNumber, errMessage);
                    userStats.DeviceAddErrorCount++;
                }

                // commit with errors or without errors
                if (allowErrors || userStats.DeviceAddErrorCount == 0)
                    conn.SqlTransactionRequest(DalveVan.Enums.TransactionTypeEnum.CommitTrans);
                else
                    conn.SqlTransactionRequest(DalveVan.Enums.TransactionTypeEnum.RollbackTrans);
            }
            catch (System.Exception ex)
            {
                // Any exception in the loop rolls back everything, including the batch row.
                conn.SqlTransactionRequest(DalveVan.Enums.TransactionTypeEnum.RollbackTrans);
                userStats.UnexpectedException = true;
                SLastError = ex.Message;
            }

            return userStats;
        }

        public bool InsertDevice(Connection conn, TableDevice device)
        {
            PerformHouseKeeping();

            try
            {
                // The identifier is generated only when missing, so a value set by
                // CreateDefaultDevice or an import is kept.
                if (device.UniqueIdentifier.IsNullOrEmpty()) {
                    device.UniqueIdentifier = Util.GenerateUniqueIdentifier();
                }
                device.Add(conn);
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.InsertDevice()] " + e.Message;
                return false;
            }

            return true;
        }

        //------------------------------------
        // Virtual Token Support

        public static bool IsDeviceDuplicate(TableDevice device)
        {
            // A copy made by DuplicateDevices holds the source's printed serial in MatrixOptions,
            // so a non-empty value marks the device as a copy and an empty one as a primary.
            return !device.MatrixOptions.IsNullOrEmpty();
        }

        public bool IsPrintedSerialNumberUsed(Connection conn, int partnerId, string printedSerialNumber)
        {
            var device = new TableDevice();
            var toReturn = false;

            // Quotes in the serial are doubled before it goes into the literal. Exceptions from
            // RecordCount are not caught here and reach the caller.
            var strWhereClause = string.Format("SELECT COUNT(*) FROM DEVICE WHERE [Partner Id] = {0} AND [Printed Serial Number] = '{1}'", partnerId, printedSerialNumber.Replace("'", "''"));
            if (device.RecordCount(conn, strWhereClause) > 0)
                toReturn = true;

            return toReturn;
        }

        public bool UpdateDevice(Connection conn, TableDevice device, bool updateVirtualLinkedTokenData = false)
        {
            PerformHouseKeeping();

            try
            {
                // The device update and the optional group update share one transaction, so a
                // thrown exception in either undoes both.
                conn.SqlTransactionRequest(DalveVan.Enums.TransactionTypeEnum.BeginTrans);
                device.Update(conn);
                if (updateVirtualLinkedTokenData)
                    UpdateVirtualDeviceDataByPrintedSerialNumber(conn, device);
                conn.SqlTransactionRequest(DalveVan.Enums.TransactionTypeEnum.CommitTrans);
            }
            catch (System.Exception e)
            {
                conn.SqlTransactionRequest(DalveVan.Enums.TransactionTypeEnum.RollbackTrans);
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.UpdateDevice()] " + e.Message;
                return false;
            }

            return true;
        }

        public bool UpdateDeviceNoNewTran(Connection conn, TableDevice device)
        {
            PerformHouseKeeping();

            try
            {
                // No transaction is begun, so the update runs in whatever transaction the caller
                // already has open on the connection.
                device.Update(conn);
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.UpdateDeviceNoNewTran()] " + e.Message;
                return false;
            }

            return true;
        }

        public bool UpdateDeviceProvisionDates(Connection conn, TableDevice device, bool enableToken = false)
        {
            PerformHouseKeeping();

            try
            {
                conn.SqlTransactionRequest(DalveVan.Enums.TransactionTypeEnum.BeginTrans);
                // Clearing these dates and then removing the device's FIDO app records and push
                // notifications resets the token for a fresh provisioning, all inside one
                // transaction.
                device.ProvisionDate = null;
                device.LastOTPValidation = null;
                device.SecretKeyExpiration = null;
                if (enableToken)
                {
                    // Re-enabling also sets the failed OTP count to 0, so a token locked by failed
                    // attempts can be used again.
                    device.Status = (Int16) DalveVan.Enums.DeviceEnabledStatusEnum.Enabled;
                    device.FailedOTPRequests = 0;
                }
                device.Update(conn);
                new InterfaceDeviceFIDOApp().DeleteByParentDeviceId(conn, device.Id);
                var interfaceMobilePushNotification = new TableMobilePushNotification();
                // PartnerId.Value throws when PartnerId is null, which reaches the catch and rolls
                // back the update.
                interfaceMobilePushNotification.DeleteByDeviceId(conn, device.PartnerId.Value, device.AssignedPartnerUserId, device.Id);
                conn.SqlTransactionRequest(DalveVan.Enums.TransactionTypeEnum.CommitTrans);
            }
            catch (System.Exception e)
            {
                conn.SqlTransactionRequest(DalveVan.Enums.TransactionTypeEnum.RollbackTrans);
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.UpdateDeviceProvisionDates()] " + e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets Next Counter on every other token in the group to the group's highest value. The
        /// group is the partner's token with this printed serial plus the copies whose
        /// MatrixOptions hold it.
        /// The cast to int fails for counters that are not numeric or exceed the int range. An
        /// empty serial returns false without setting SLastError.
        /// </summary>
        public bool UpdateVirtualDeviceCounterByPrintedSerialNumber(Connection conn, int deviceId, int partnerId, string printedSerialNumber)
        {
            // Replace runs before the try block, so a null serial throws straight to the caller
            // rather than setting SLastError.
            var sanitizedSerialNumber = printedSerialNumber.Replace("'", "''");
            var whereCriteria = " ([Printed Serial Number] = '" + sanitizedSerialNumber + "' OR [MatrixOptions] = '" + sanitizedSerialNumber + "')";
            // The subquery takes the maximum over the whole group including deviceId, while the
            // outer WHERE leaves deviceId out. With group counters 5, 9 and 7 and the caller
            // holding 9, the other two become 9.
            String sqlStr = string.Format(@"UPDATE Device 
                         SET [Next Counter] = (SELECT MAX(CAST([Next Counter] AS int)) FROM Device WHERE [Partner Id] = {1} AND {0}) 
                         WHERE [Partner Id] = {1} 
                           AND Id != {2} 
                           AND {3}", whereCriteria, partnerId, deviceId, whereCriteria);
            try
            {
                if (!printedSerialNumber.IsNullOrEmpty())
                {
                    // The validity check runs on the raw serial, while the SQL above already used
                    // the quote-doubled form.
                    if (!printedSerialNumber.IsValidSqlString())
                    {
                        SLastError = GetSystemMessage("DI_INVALID_SERIAL_NUMBER");
                        return false;
                    }

                    Util.ExecSql(conn, sqlStr, 60);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.UpdateVirtualDeviceCounterByPrintedSerialNumber()] " + ex.Message;
            }

            return false;
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal; null stays
            // null and formats as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string BuildVirtualTokenSqlQueryUpdateAllSharedTokens(TableDevice device)
        {
            // Used when the device is a primary: every copy whose MatrixOptions holds the
            // primary's printed serial gets the primary's Next Counter.
            var sqlStr = string.Format(@"UPDATE Device 
                         SET [Next Counter] = '{0}'
                         WHERE [Partner Id] = {1} 
                           AND [MatrixOptions] = '{2}'", EscapeSqlLiteral(device.NextCounter), device.PartnerId.GetValueOrDefault(-1), EscapeSqlLiteral(device.PrintedSerialNumber));

            return sqlStr;
        }

        private static string BuildVirtualTokenSqlQueryUpdatePrimaryToken(TableDevice device)
        {
            // Used when the device is a copy: the primary, found by the serial this copy stores in
            // MatrixOptions, gets the copy's Next Counter.
            var sqlStr = string.Format(@"UPDATE Device 
                         SET [Next Counter] = '{0}'
                         WHERE [Partner Id] = {1} 
                           AND [Printed Serial Number] = '{2}'", EscapeSqlLiteral(device.NextCounter), device.PartnerId.GetValueOrDefault(-1), EscapeSqlLiteral(device.MatrixOptions));

            return sqlStr;
        }

        private static string BuildVirtualTokenSqlQueryUpdateRemainingSharedTokens(TableDevice device)
        {
            // Also for a copy: the other copies of the same primary get the counter, and Id !=
            // leaves out the copy that supplied it.
            var sqlStr = string.Format(@"UPDATE Device 
                         SET [Next Counter] = '{0}'
                         WHERE [Partner Id] = {1} 
                           AND Id != {2}
                           AND [MatrixOptions] = '{3}'", EscapeSqlLiteral(device.NextCounter), device.PartnerId.GetValueOrDefault(-1), device.Id, EscapeSqlLiteral(device.MatrixOptions));

            return sqlStr;
        }

        public bool UpdateVirtualTokenCounterByPrintedSerialNumber(Connection conn, TableDevice device)
        {
            try
            {
                // Quotes are doubled before the empty and validity checks, and the SQL builders
                // escape the raw fields again on their own.
                var printedSerialNumber = device.PrintedSerialNumber.Replace("'", "''");

                if (printedSerialNumber.IsNullOrEmpty()) {
                    SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.UpdateVirtualDeviceCounterByPrintedSerialNumber()] " + GetSystemMessage("DI_INVALID_SERIAL_NUMBER") + "-" + printedSerialNumber;
                    return false;
                }

                if (!printedSerialNumber.IsValidSqlString()) {
                    SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.UpdateVirtualDeviceCounterByPrintedSerialNumber()] " + GetSystemMessage("DI_INVALID_SERIAL_NUMBER") + "-" + printedSerialNumber;
                    return false;
                }

                // A primary pushes its counter to all copies in one statement; a copy needs two,
                // one for the primary and one for its sibling copies. The two statements are not
                // in a transaction of their own here.
                if (!IsDeviceDuplicate(device))
                {
                    // This is a primary virtual token, update all related tokens.
                    Util.ExecSql(conn, BuildVirtualTokenSqlQueryUpdateAllSharedTokens(device), 60);
                    return true;
                }

                Util.ExecSql(conn, BuildVirtualTokenSqlQueryUpdatePrimaryToken(device), 60);
                Util.ExecSql(conn, BuildVirtualTokenSqlQueryUpdateRemainingSharedTokens(device), 60);
                return true;
            }
            catch (System.Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.UpdateVirtualDeviceCounterByPrintedSerialNumber()] " + ex.Message;
            }

            return false;
        }

        private string CreateDuplicateSerial(Connection conn, string printedSerialNumber)
        {
            PerformHouseKeeping();

            // Returned only when all 99 "_S" candidates are taken or a lookup throws; it is not
            // checked for use itself.
            var testSerial = printedSerialNumber + "_copy";
            var device = new TableDevice();

            try
            {
                // "ABC" gives "ABC_S1" if no device has it, otherwise "ABC_S2", up to "ABC_S99".
                // SelectDeviceByPrintedSerialNumber returning false means that serial is free.
                for (var i = 1; i < 100; i++)
                {
                    var candidateSerial = string.Format("{0}_S{1}", printedSerialNumber, i);
                    if (!device.SelectDeviceByPrintedSerialNumber(conn, candidateSerial))
                        return candidateSerial;
                }
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.CreateDuplicateSerial()] " + e.Message;
                return testSerial;
            }

            return testSerial;
        }

        private DeviceDuplicate[] DuplicateDevices(Connection conn, TableDevice device, int[] partnerUserId)
        {
            PerformHouseKeeping();

            // One entry per requested user, in the same order as partnerUserId.
            var duplicates = new DeviceDuplicate[partnerUserId.Length];

            for (var cnt = 0; cnt < partnerUserId.Length; cnt++)
            {
                try
                {
                    // The clone keeps the source's settings and keys; only identity fields and the
                    // assignment are replaced below.
                    var newDevice = device.CloneDevice();

                    // A new unique identifier and push provision token keep the copy from sharing
                    // them with the source.
                    newDevice.UniqueIdentifier = Util.GenerateUniqueIdentifier();
                    newDevice.PushProvisionToken = Util.GenerateStrongPassword(20, false);
                    // MatrixOptions is what links the copy to its primary for IsDeviceDuplicate
                    // and the virtual counter updates.
                    newDevice.MatrixOptions = device.PrintedSerialNumber;
                    newDevice.PrintedSerialNumber = CreateDuplicateSerial(conn, device.PrintedSerialNumber);
                    newDevice.AssignedPartnerUserId = null;
                    if (partnerUserId[cnt] != -1)
                        newDevice.AssignedPartnerUserId = partnerUserId[cnt];
                    // Each copy is added before the next serial is chosen, so the next
                    // CreateDuplicateSerial call sees it and picks a new number.
                    newDevice.Add(conn);

                    duplicates[cnt] = new DeviceDuplicate { AssignedId = -1, PrintedSerialNumber = newDevice.PrintedSerialNumber };

                    if (partnerUserId[cnt] != -1)
                        duplicates[cnt].AssignedId = partnerUserId[cnt];
                }
                catch (System.Exception e)
                {
                    SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.DuplicateDevices()] " + e.Message;
                    // A failure returns null and drops the copies made so far from the result,
                    // though rows already added stay unless the caller's transaction is rolled
                    // back.
                    return null;
                }
            }

            return duplicates;
        }

        private bool UpdateVirtualDeviceDataByPrintedSerialNumber(Connection conn, TableDevice device)
        {
            // The statement is left open at "AND (" and closed below once the serial is known. The
            // .Value reads throw when those fields are null; from UpdateDevice that exception is
            // caught there and the transaction rolled back.
            var sqlStr = string.Format(@"UPDATE Device 
                         SET [OTP Window Size] = {0}, 
                             [Time Drift] = {1}
                         WHERE [Partner Id] = {2} 
                           AND Id != {3} 
                           AND ( ", device.OTPWindowSize.Value, device.TimeDrift.Value, device.PartnerId.Value, device.Id);
            try
            {
                // An empty printed serial returns false without setting SLastError, since no group
                // can be matched.
                if (!device.PrintedSerialNumber.IsNullOrEmpty())
                {
                    if (!device.PrintedSerialNumber.IsValidSqlString())
                    {
                        SLastError = GetSystemMessage("DI_INVALID_SERIAL_NUMBER");
                        return false;
                    }

                    var sanitizedSerialNumber = device.PrintedSerialNumber.Replace("'", "''");
                    // The group is the primary with this printed serial plus the copies whose
                    // MatrixOptions holds it; this device itself is excluded, so only the others
                    // receive its window size and time drift.
                    sqlStr = sqlStr + "[Printed Serial Number] = '" + sanitizedSerialNumber + "' OR [MatrixOptions] = '" + sanitizedSerialNumber + "')";
                    Util.ExecSql(conn, sqlStr, 60);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDevice.UpdateVirtualDeviceDataByPrintedSerialNumber()] " + ex.Message;
            }

            return false;
        }
    }
}
