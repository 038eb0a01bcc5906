/*
 * Stores a partner user's one-time-password record and checks whether a time-based counter has
 * already been consumed. InsertPartnerUserOtp wraps TablePartnerUserOTP.Add in transaction slot 1
 * of the given Connection. IsTimeOtpUsed enlists its query in that same slot when it is open.
 * Outcomes come back as a bool with the reason in SLastError. The exceptions are a null connection
 * and query errors in IsTimeOtpUsed, which throw.
 */
using DalveVan.Enums;
using DalveVan.Extensions;
using System;
using System.Data.SqlClient;

namespace DalveVan.Database
{
    public class InterfacePartnerUserOtp : LastErrorBase
    {
        public bool InsertPartnerUserOtp(Connection conn, TablePartnerUserOTP partnerUserOtp)
        {
            PerformHouseKeeping();

            try
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
                // The caller's OTP value is overwritten, so this method always writes the text
                // "Blocked" to the OTP column.
                partnerUserOtp.OTP = "Blocked";
                partnerUserOtp.Add(conn);
                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserOTP.InsertPartnerUserOTP()] " + ex.Message;
                // Rolling back slot 1 discards the insert begun above; the caller gets false and
                // reads the reason from SLastError.
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                return false;
            }
            
            return true;
        }

        public bool IsTimeOtpUsed(Connection conn, string counter, string printedSerialNumber)
        {
            SLastError = string.Empty;

            // A counter that is not a whole number returns true with an error message, the same
            // answer as for a consumed counter.
            if (!long.TryParse(counter, out var counterValue))
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserOTP.IsTimeOtpUsed()] Invalid counter";
                return true;
            }

            // Any stored counter at or above the requested one is a hit. TRY_CONVERT turns
            // non-numeric stored text into NULL, so those rows never match. Example: asking for
            // 100 matches stored 100 or 105 but not 99.
            var whereStatement = "SELECT * FROM PartnerUserOTP WHERE TRY_CONVERT(bigint, [Counter]) >= @Counter";

            if (!printedSerialNumber.IsNullOrEmpty() && !printedSerialNumber.IsValidSqlString())
            {
                SLastError = GetSystemMessage("DI_INVALID_SERIAL_NUMBER");
                return true;
            }
            else
            {
                // This branch runs whenever the serial check passes, including a null or empty
                // serial, which is then bound below as an empty string.
                whereStatement = whereStatement + " AND [Printed Serial Number] = @PrintedSerialNumber";
            }
              
            
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerUserOTP:Select()-> Connection is null");
            }

            using (var command = new SqlCommand(whereStatement, conn.SqlConn))
            {
                command.Parameters.AddWithValue("@Counter", counterValue);
                command.Parameters.AddWithValue("@PrintedSerialNumber", printedSerialNumber ?? string.Empty);

                try
                {
                    // Joining open transaction 1 lets the lookup see rows inserted through
                    // InsertPartnerUserOtp before they are committed.
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        command.Transaction = conn.GetSqlTransaction(1);
                    }

                    using (var dataReader = command.ExecuteReader())
                    {
                        // One matching row is enough to answer true; the using block disposes the
                        // reader on return.
                        if (dataReader.Read())
                            return true;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in TablePartnerUserOTP:Select()-> " + ex.Message);
                }
            }
            return false;
        }
    }
}
