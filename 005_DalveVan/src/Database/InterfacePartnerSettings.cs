using System;
using System.Data;
using System.Linq;
using DalveVan;
using DalveVan.Enums;

namespace DalveVan.Database
{
    /// <summary>
    /// Interface for Partner Settings operations.
    /// </summary>
    public class InterfacePartnerSettings : LastErrorBase
    {
        /// <summary>
        /// Find partner settings by partner ID.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerId">Partner ID.</param>
        /// <returns>Partner settings or null.</returns>
        public TablePartnerSettings FindPartnerSettingsByPartnerId(Connection conn, int partnerId)
        {
            TablePartnerSettings partnerSettings = new TablePartnerSettings();
            // The partner ID is an int, so the formatted query text can only contain a number.
            string sqlExpression = String.Format("SELECT * FROM PartnerSettings WHERE [Partner Id] = {0}", partnerId);

            try
            {
                if (!partnerSettings.Select(conn, sqlExpression))
                {
                    // Null means no matching row was selected; a database error below also returns
                    // null, with the reason left in SLastError.
                    partnerSettings = null;
                }
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSettings.FindPartnerSettingsByPartnerId()] " + e.Message;
                partnerSettings = null;
            }

            return partnerSettings;
        }

        /// <summary>
        /// Get default partner settings, used when a partner record doesn't exist.
        /// </summary>
        /// <returns>Default partner settings.</returns>
        public TablePartnerSettings GetDefaultSettings()
        {
            // These values apply only when the caller substitutes them for a missing partner
            // record; nothing is written to the database here.
            return new TablePartnerSettings()
            {
                MaxDevices = 20,
                MaxUserFailedLogins = 10,
                MaxUsers = 20,
                MaxFailedUsernamePasswordLoginAttempts = 10,
                ExpirationDate = DateTime.Now.AddMonths(3), // 3 month is the default expiration date if we cannot find the partner id
                TempOTPLifeTimeSeconds = 300,
                SMSOTPLifeTimeSeconds = 300,
                EmailOTPLifeTimeSeconds = 300,
                EncyptionType = (short)KeyManagementProviderEnum.None,
                DirectoryAuthType = (short)AuthenticationDirectoryEnum.SyleLio,
                EventSpoolerOption = (short)EventSpoolerOptionsEnum.None,
                EventSpoolerError = "0",
                EventSpoolerInfo = "0",
                EventSpoolerWarning = "0",
                EventSpoolerSuccess = "0",
                EventSpoolerActionRequired = "0",
                TimeZone = "Eastern Standard Time"
            };
        }

        /// <summary>
        /// Retrieves the key management configuration for a specific partner.
        /// </summary>
        /// <param name="conn">The database connection.</param>
        /// <param name="partnerId">The partner ID.</param>
        /// <returns>KeyManagement instance or null if not found or invalid.</returns>
        public DalveVan.Crypto.KeyManagement GetKeyProviderInfo(Connection conn, int partnerId)
        {
            TablePartnerSettings partnerSettings = new TablePartnerSettings();
            DalveVan.Crypto.KeyManagement keyManager = null;
            string sqlExpression = String.Format("SELECT * FROM PartnerSettings WHERE [Partner Id] = {0}", partnerId);

            try
            {
                if (partnerSettings.Select(conn, sqlExpression))
                {
                    // A null EncyptionType yields no key manager, so callers fall back to the
                    // unprotected value.
                    if (partnerSettings.EncyptionType != null)
                    {
                        // EncyptionType is converted to text and parsed by enum name or number; a
                        // value that matches no member throws, is caught below, and leaves the
                        // result null.
                        keyManager = new DalveVan.Crypto.KeyManagement((DalveVan.Enums.KeyManagementProviderEnum)Enum.Parse(typeof(DalveVan.Enums.KeyManagementProviderEnum), partnerSettings.EncyptionType.ToString()));
                    }
                }
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSettings.GetKeyProviderInfo()] " + e.Message;
            }

            return keyManager;
        }

        /// <summary>
        /// Encrypts or decrypts partner secret using the configured key provider.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerId">The partner ID.</param>
        /// <param name="value">The value to encrypt or decrypt.</param>
        /// <param name="operation">The crypto operation to perform.</param>
        /// <returns>The encrypted/decrypted value.</returns>
        public string ProtectPartnerSecret(Connection conn, int partnerId, string value, CryptoOperationEnum operation)
        {
            // A missing row, a null encryption type, an unparseable value and a database error all
            // come back as null here; the last two leave a reason in SLastError and are raised.
            SLastError = String.Empty;
            DalveVan.Crypto.KeyManagement km = GetKeyProviderInfo(conn, partnerId);
            if (km == null)
            {
                if (!String.IsNullOrEmpty(SLastError))
                {
                    throw new InvalidOperationException(SLastError);
                }

                // With no key provider the value is returned unchanged for both encrypt and
                // decrypt, so a caller cannot tell from the result whether any protection was
                // applied.
                return value;
            }

            return km.ProtectVariableString(value, operation);
        }

        /// <summary>
        /// Insert partner settings.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerSettings">Partner settings to insert.</param>
        /// <returns>True if successful.</returns>
        public bool InsertPartnerSettings(Connection conn, TablePartnerSettings partnerSettings)
        {
            PerformHouseKeeping();

            try
            {
                // Insert failures are reported through SLastError and a false return.
                partnerSettings.Add(conn);
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSettings.InsertPartnerSettings()] " + e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Update partner settings.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerSettings">Partner settings to update.</param>
        /// <returns>True if successful.</returns>
        public bool UpdatePartnerSettings(Connection conn, TablePartnerSettings partnerSettings)
        {
            PerformHouseKeeping();

            try
            {
                // A null argument is passed through here; an update failure comes back as false
                // with the reason in SLastError rather than as an exception.
                partnerSettings.Update(conn, null);
            }
            catch (System.Exception e)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSettings.UpdatePartnerSettings()] " + e.Message;
                return false;
            }

            return true;
        }
    }
}
