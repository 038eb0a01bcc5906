/*
 * Rotates the key, IV and salt protecting stored secrets. Current values are read from the
 * MfaServer web.config and new random ones are generated. Every encrypted column in the Partner,
 * PartnerUser and Device tables is then decrypted with the old KeyManagement and re-encrypted with
 * the new one inside a single SQL transaction. Outside preview, the new values go into the
 * MfaServer and, when present, Saml2Idp web.config files and the appsettings.json before the
 * commit. On failure the saved file bytes are written back and the transaction is rolled back.
 */
using System;
using System.Data;
using System.IO;

using Microsoft.Data.SqlClient;

using ElsaRix.Configuration.LegacyMfaServer;

namespace ConfigurationManagementLib;

public class SystemKeyRotation
{
    /// <summary>
    ///     Upgrade script needs to write logs such a way that it can be combined with migration script.
    ///     We want single log file instead of two. Passing this callback help combine logs.
    /// </summary>
    public WriteFormattedLogCallback? WriteFormattedLog;

    /// <summary>
    /// Set by each EncryptData call and read by the three table methods; when true they change rows
    /// only in memory and send no UPDATE. A table method called directly uses whatever the last
    /// EncryptData call stored, or false on a new instance.
    /// </summary>
    private bool _preview;
    public delegate void WriteFormattedLogCallback(string message, Level level);
    public enum Level
    {
        Critical = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        Verbose = 4,
        Debug = 5
    }

    /// <summary>
    /// Each WriteLog method forwards to the callback when one is set and always writes a
    /// level-tagged line to the trace file, ignoring that call's result.
    /// </summary>
    public void WriteLogInfo(string message)
    {
        WriteFormattedLog?.Invoke(message, Level.Info);
        Logging.WriteTraceFile("ConfigurationMigrationTool",
            $@"INFO | {message}");
    }

    public void WriteLogError(string message)
    {
        WriteFormattedLog?.Invoke(message, Level.Error);
        Logging.WriteTraceFile("ConfigurationMigrationTool",
            $@"ERROR | {message}");
    }

    public void WriteLogWarning(string message)
    {
        WriteFormattedLog?.Invoke(message, Level.Warning);
        Logging.WriteTraceFile("ConfigurationMigrationTool",
            $@"WARNING | {message}");
    }

    public void WriteLogDebug(string message)
    {
        WriteFormattedLog?.Invoke(message, Level.Debug);
        Logging.WriteTraceFile("ConfigurationMigrationTool",
            $@"DEBUG | {message}");
    }

    /// <summary>
    /// Builds a SyleLioLocal KeyManagement, the only provider EncryptData accepts, from the given
    /// IV, key and salt strings.
    /// </summary>
    public static KeyManagement GetDefaultKeyManagementInfo(string? iv, string? hexKey, string? salt)
    {
        return new KeyManagement(KeyManagement.KeyManagementProviderEnum.SyleLioLocal, iv, hexKey, salt);
    }

    /// <summary>
    /// Returns true after a completed run, including a preview run that writes nothing. Returns
    /// false when the config has neither settings section or when any step inside the outer try
    /// throws, because that catch logs and swallows the error. A null helper or empty path instead
    /// throws to the caller, as those checks come before the try.
    /// </summary>
    public bool RotateKeys(
        string? rootInstallationPath,
        WebConfigMigrationHelper? webConfigHelper,
        bool preview = false)
    {
        // Stays true when keys are read from appSecrets and becomes false on the appSettings
        // fallback; it picks the section that receives the new and IGNORE_OLD entries in both
        // web.config files.
        var oldToken = true;

        WriteLogInfo($@"Starting key Rotation. Preview = {preview} ");

        if (webConfigHelper == null)
        {
            WriteLogError("No webConfigHelper provided.");
            throw new NullReferenceException("webConfigHelper IsNull");
        }

        if (string.IsNullOrEmpty(rootInstallationPath))
        {
            WriteLogError("No rootInstallationPath");
            throw new NullReferenceException("rootInstallationPath IsNullOrEmpty");
        }

        try
        {
            // ensure production folder structure exists
            webConfigHelper.ValidateCurrentProductionFolderStructure(rootInstallationPath);

            // look for ApiServer appsettings.json
            var (apiServerSettingsFileContents, apiServerSettingsFilePath) =
                webConfigHelper.FindAppSettingsFile(Path.Combine(rootInstallationPath, "Fido2Server"));
            // Fido2Server is searched first and ApiServer only when that yields nothing; if
            // neither has the file, the run continues and the JSON step is skipped later because
            // both values stay null.
            if (apiServerSettingsFileContents == null)
            {
                (apiServerSettingsFileContents, apiServerSettingsFilePath) =
                    webConfigHelper.FindAppSettingsFile(Path.Combine(rootInstallationPath, "ApiServer"));

                if (apiServerSettingsFileContents == null)
                {
                    // couldn't find file, log message and continue - we might have to do it manually
                    WriteLogInfo(
                        "Could not locate appsettings.json to upgrade. You might have to do that manually. ");
                }
            }

            var parser = new ConfigurationFileParser();

            // need to set configuration filepath before reading the settings
            parser.SetConfiguration(webConfigHelper.CurrentMfaWebConfigPath);

            // we need to retrieve the connection string first to
            // reset all the keys, so try and get the "appSecrets" first - the new stuff

            parser.GetSectionSetting("/configuration/appSecrets", "key", "value",
                out var dicSecrets, out _);


            // .. if it's not there raise flag to get the conn string in appsetting
            if (dicSecrets == null)
            {
                parser.GetSectionSetting("/configuration/appSettings",
                    "key", "value", out var dicSettings, out _);

                // Neither section exists, so there are no keys to read; false is returned before
                // any backup, file write or database work.
                if (dicSettings == null)
                {
                    // what the deuce kinda cheap web.config are we working with here?!!
                    return false;
                }

                // set old token
                oldToken = false;

                WriteLogWarning("appSecrets section not found. Using appSettings section instead.");
                // The appSettings dictionary is used in place of appSecrets, so the same
                // GetSecretsSettings call reads the values from it.
                dicSecrets = dicSettings;
            }

            // retrieve the encryption keys for MfaServer
            webConfigHelper.GetSecretsSettings(dicSecrets);

            // backup old mfa web.config
            parser.CopyXmlToBackup(webConfigHelper.CurrentMfaWebConfigPath);

            // resolve the actual key
            var currentKeyManagement = GetDefaultKeyManagementInfo(
                webConfigHelper.Iv,
                webConfigHelper.Key,
                webConfigHelper.Salt);

            // get new keys ready for when we need to write these to web.config
            var hex = RandomNumbers.GenRandomValue(32);
            // The new key, IV and salt come from GenRandomValue with lengths 32, 16 and 8; these
            // same strings are later written to every config file, keeping the files in step with
            // the re-encrypted rows.
            var newIv = RandomNumbers.GenRandomValue(16);
            var newSalt = RandomNumbers.GenRandomValue(8);

            
            // Built before any data is touched so that one new KeyManagement re-encrypts every
            // table.
            var newKeyManagement = GetDefaultKeyManagementInfo(newIv, hex, newSalt);

            // get connection string to encrypt / decrypt database values
            WriteLogInfo("Creating database connection string.");

            // Uses the server, database and credentials the helper read from the web.config
            // settings.
            var connectionString = Util.BuildSqlServerConnectionString(
                webConfigHelper.ServerName,
                webConfigHelper.DatabaseName,
                webConfigHelper.UserName,
                webConfigHelper.Password);

            WriteLogInfo("Database connection string created. Opening connection.");

            // keep the original configuration files so they can be put back if the database changes are not committed
            var mfaConfigOriginal = File.ReadAllBytes(webConfigHelper.CurrentMfaWebConfigPath);
            // Each file's bytes are captured before any edit so the inner catch can write them
            // back; a missing Saml2Idp path or appsettings file leaves null, which RestoreFile
            // skips.
            var samlConfigOriginal = string.IsNullOrEmpty(webConfigHelper.CurrentSaml2WebConfigPath)
                ? null
                : File.ReadAllBytes(webConfigHelper.CurrentSaml2WebConfigPath);
            var apiConfigOriginal = apiServerSettingsFileContents != null && apiServerSettingsFilePath != null
                ? File.ReadAllBytes(apiServerSettingsFilePath)
                : null;

            // now open connection
            using (var conn = new SqlConnection(connectionString))
            {
                // All table changes run inside one transaction and become permanent only at
                // Commit.
                conn.Open();

                WriteLogInfo("Database connection opened. Beginning transaction. ");

                // create a transaction incase anything goes wrong
                using var transaction = conn.BeginTransaction();

                // File writes happen inside this try and before Commit, so a failure in any of
                // them, or in Commit itself, reaches the catch that restores the files and rolls
                // back the database.
                try
                {
                    WriteLogInfo("Encrypting database data.");

                    // Change encryption keys all the tenant data
                    EncryptData(conn, transaction, -1, currentKeyManagement, newKeyManagement, preview);

                    // don't perform web.config updates if we are in preview mode - these are destructive changes
                    if (!preview)
                    {
                        // backup the old tokens in mfa web.config
                        WriteLogInfo("Updating MfaServer web.config");
                        var settingsSection = oldToken ? "/configuration/appSecrets" : "/configuration/appSettings";

                        // Old values are added under IGNORE_OLD names and saved before the live
                        // entries are overwritten, so the previous key, IV and salt remain in the
                        // file after rotation.
                        parser.AddXmlItem(
                            settingsSection,
                            "key",
                            "value",
                            null,
                            "IGNORE_OLD.System.Key",
                            webConfigHelper.Key,
                            out _);


                        parser.AddXmlItem(
                            settingsSection,
                            "key",
                            "value",
                            null,
                            "IGNORE_OLD.System.IV",
                            webConfigHelper.Iv,
                            out _);

                        parser.AddXmlItem(
                            settingsSection,
                            "key",
                            "value",
                            null,
                            "IGNORE_OLD.System.Salt",
                            webConfigHelper.Salt,
                            out _);

                        // The file is saved here and again after the updates; if a later step
                        // fails, the catch still writes back the bytes captured before either
                        // save.
                        parser.SaveXmlChanges();

                        WriteLogInfo("Old encryption keys backed up in MfaServer web.config with IGNORE_OLD prefix.");

                        // write the new keys to MfaServer
                        parser.UpdateXmlItem(
                            settingsSection,
                            "key",
                            "value",
                            null,
                            "System.Key",
                            hex,
                            out _);

                        parser.UpdateXmlItem(
                            settingsSection,
                            "key",
                            "value",
                            null,
                            "System.IV",
                            newIv,
                            out _);

                        parser.UpdateXmlItem(
                            settingsSection,
                            "key",
                            "value",
                            null,
                            "System.Salt",
                            newSalt,
                            out _);

                        // save the items to the web.config xml file
                        parser.SaveXmlChanges();

                        WriteLogInfo("New encryption keys updated in MfaServer web.config.");

                        WriteLogInfo("Updating Saml2Idp web.config");
                        // Saml2Idp gets the same IGNORE_OLD backup and new values through its own
                        // parser, but only when a path was found; otherwise the step is skipped
                        // with no error.
                        if (!string.IsNullOrEmpty(webConfigHelper.CurrentSaml2WebConfigPath))
                        {
                            var samlConfigurationPath = new ConfigurationFileParser();
                            samlConfigurationPath.SetConfiguration(webConfigHelper.CurrentSaml2WebConfigPath);

                            // The section is chosen from what was found in the MfaServer config,
                            // not from the Saml2Idp file's own contents.
                            settingsSection = oldToken ? "/configuration/appSecrets" : "/configuration/appSettings";
                            samlConfigurationPath.AddXmlItem(
                                settingsSection,
                                "key",
                                "value",
                                null,
                                "IGNORE_OLD.System.Key",
                                webConfigHelper.Key,
                                out _);


                            samlConfigurationPath.AddXmlItem(
                                settingsSection,
                                "key",
                                "value",
                                null,
                                "IGNORE_OLD.System.IV",
                                webConfigHelper.Iv,
                                out _);

                            samlConfigurationPath.AddXmlItem(
                                settingsSection,
                                "key",
                                "value",
                                null,
                                "IGNORE_OLD.System.Salt",
                                webConfigHelper.Salt,
                                out _);

                            samlConfigurationPath.SaveXmlChanges();

                            WriteLogInfo(
                                "Old encryption keys backed up in Saml2Idp web.config with IGNORE_OLD prefix.");

                            // write the new keys to Saml2Idp
                            samlConfigurationPath.UpdateXmlItem(
                                settingsSection,
                                "key",
                                "value",
                                null,
                                "System.Key",
                                hex,
                                out _);

                            samlConfigurationPath.UpdateXmlItem(
                                settingsSection,
                                "key",
                                "value",
                                null,
                                "System.IV",
                                newIv,
                                out _);

                            samlConfigurationPath.UpdateXmlItem(
                                settingsSection,
                                "key",
                                "value",
                                null,
                                "System.Salt",
                                newSalt,
                                out _);

                            // save the items to the web.config xml file
                            samlConfigurationPath.SaveXmlChanges();

                            WriteLogInfo("New encryption keys updated in Saml2Idp web.config.");
                        }

                        WriteLogInfo("Updating appsettings.json");
                        // The JSON is updated by plain text replacement: every occurrence of the
                        // old IV, key and salt strings anywhere in the file becomes the new value,
                        // in that order. A .bak copy of the previous file is written first and
                        // stays on disk even if the run later rolls back.
                        if (apiServerSettingsFileContents != null && apiServerSettingsFilePath != null)
                        {
                            apiServerSettingsFileContents =
                                apiServerSettingsFileContents.Replace(webConfigHelper.Iv, newIv);
                            apiServerSettingsFileContents =
                                apiServerSettingsFileContents.Replace(webConfigHelper.Key, hex);
                            apiServerSettingsFileContents =
                                apiServerSettingsFileContents.Replace(webConfigHelper.Salt, newSalt);

                            // backup old file
                            File.Copy(apiServerSettingsFilePath, apiServerSettingsFilePath + ".bak", true);

                            // write new contents to file
                            File.WriteAllText(apiServerSettingsFilePath, apiServerSettingsFileContents);
                            WriteLogInfo("New encryption keys updated in ApiServer appsettings.json.");
                        }

                        // commit all the changes
                        WriteLogInfo("Committing database changes.");
                        // Commit is reached only outside preview; in preview the transaction is
                        // never committed and is rolled back when the using block disposes it,
                        // though the table methods have already skipped their updates.
                        transaction.Commit();
                    }

                    // Also logged in preview, where no file or row has been changed.
                    WriteLogInfo("Key rotation completed successfully");
                }
                catch (Exception ex)
                {
                    // Files are restored before the rollback, and RestoreFile skips any null path
                    // or contents. The exception is rethrown to the outer catch, which logs it and
                    // returns false.
                    RestoreFile(webConfigHelper.CurrentMfaWebConfigPath, mfaConfigOriginal);
                    RestoreFile(webConfigHelper.CurrentSaml2WebConfigPath, samlConfigOriginal);
                    RestoreFile(apiServerSettingsFilePath, apiConfigOriginal);
                    transaction.Rollback();
                    WriteLogError("Connection failed: " + ex.Message);
                    throw;
                }
            }

            return true;
        }
        catch (Exception e)
        {
            WriteLogError("Key rotation failed: " + e.Message);
        }

        return false;
    }

    /// <summary>
    /// Writes the saved bytes back only when both a path and contents exist.
    /// </summary>
    private static void RestoreFile(string? path, byte[]? contents)
    {
        if (!string.IsNullOrEmpty(path) && contents != null)
        {
            File.WriteAllBytes(path, contents);
        }
    }

    public void EncryptData(
        SqlConnection? conn,
        SqlTransaction transaction,
        int? partnerId,
        KeyManagement? currentKm,
        KeyManagement? newKm,
        bool preview = false)
    {
        // Stored before the argument checks so the three table methods read this run's preview
        // flag.
        _preview = preview;
        if (conn == null)
        {
            throw new ArgumentNullException("SqlConnection IsNull");
        }

        if (currentKm == null)
        {
            throw new ArgumentNullException("currentKm IsNull");
        }

        if (newKm == null)
        {
            throw new ArgumentNullException("newKm IsNull");
        }

        // A None provider means nothing is encrypted, so the method returns without reading any
        // table.
        if (currentKm.KeyProvider == KeyManagement.KeyManagementProviderEnum.None)
        {
            return;
        }

        // Any provider other than SyleLioLocal throws NotImplementedException before any table is
        // read.
        if (currentKm.KeyProvider != KeyManagement.KeyManagementProviderEnum.SyleLioLocal)
        {
            throw new NotImplementedException("Only SyleLioLocal is implemented at this time");
        }

        WriteLogInfo("Encrypting tenant data.");
        // Tables are processed as Partner, PartnerUser, then Device; a failure in a later one
        // leaves earlier changes only inside the caller's transaction.
        EncryptPartner(conn, transaction, partnerId, currentKm, newKm);

        WriteLogInfo("Encrypting user data.");
        EncryptPartnerUsers(conn, transaction, partnerId, currentKm, newKm);

        WriteLogInfo("Encrypting token data.");
        EncryptDevices(conn, transaction, partnerId, currentKm, newKm);

        WriteLogInfo("Encrypting done.");
    }

    public void EncryptPartnerUsers(
        SqlConnection conn,
        SqlTransaction transaction,
        int? partnerId,
        KeyManagement? currentKm,
        KeyManagement? newKm)
    {
        // Every PartnerUser row is loaded; the adapter's Update later sends the UPDATE only for
        // rows whose value was changed.
        using var daPartnerUser = new SqlDataAdapter("SELECT * FROM PartnerUser", conn);
        // The select and update commands both carry the open transaction, since SqlClient refuses
        // to run a command on a connection with a pending local transaction unless it is enlisted.
        daPartnerUser.SelectCommand.Transaction = transaction;
        daPartnerUser.UpdateCommand =
            new SqlCommand("UPDATE PartnerUser SET [Login Password] = @LoginPassword WHERE Id = @ID", conn);
        daPartnerUser.UpdateCommand.Parameters.Add("@LoginPassword", SqlDbType.NVarChar, 175, "Login Password");
        var parId = daPartnerUser.UpdateCommand.Parameters.Add("@ID", SqlDbType.Int, 0, "Id");
        daPartnerUser.UpdateCommand.Transaction = transaction;
        // Id is bound from the row's original version so the WHERE clause matches the key as it
        // was loaded.
        parId.SourceVersion = DataRowVersion.Original;

        var dtPartnerUser = new DataTable();
        daPartnerUser.Fill(dtPartnerUser);

        foreach (DataRow row in dtPartnerUser.Rows)
        {
            // Rows holding NULL are skipped and stay unchanged.
            if (row.IsNull("Login Password"))
            {
                continue;
            }

            row.BeginEdit();
            // Login Password is Base64 text in the length-prefixed format, so it is read with
            // LocalDecVariableStringFromBase64 and written back with the matching ToBase64 encoder
            // under the new key.
            var oldEnt = currentKm.LocalDecVariableStringFromBase64((string)row["Login Password"]);
            row["Login Password"] = newKm.LocalEncVariableStringDataToBase64(oldEnt);
            row.EndEdit();
        }

        if (!_preview)
        {
            daPartnerUser.Update(dtPartnerUser);
        }
    }


    public void EncryptPartner(
        SqlConnection conn,
        SqlTransaction transaction,
        int? partnerId,
        KeyManagement? currentKm,
        KeyManagement newKm)
    {
        using var daPartner = new SqlDataAdapter("SELECT * FROM Partner", conn);
        daPartner.SelectCommand.Transaction = transaction;
        daPartner.UpdateCommand =
            new SqlCommand("UPDATE Partner SET [Master Seed] = @MasterSeed WHERE Id = @ID", conn);
        daPartner.UpdateCommand.Parameters.Add("@MasterSeed", SqlDbType.NVarChar, 128, "Master Seed");
        var parId = daPartner.UpdateCommand.Parameters.Add("@ID", SqlDbType.Int, 0, "Id");
        daPartner.UpdateCommand.Transaction = transaction;
        parId.SourceVersion = DataRowVersion.Original;

        var dtPartner = new DataTable();
        daPartner.Fill(dtPartner);


        foreach (DataRow row in dtPartner.Rows)
        {
            if (row.IsNull("Master Seed"))
            {
                continue;
            }

            row.BeginEdit();
            // Master Seed is decoded with the current KeyManagement and re-encoded with the new
            // one through OathAuthenticationApi GetData and SetData.
            row["Master Seed"] = OathAuthenticationApi.SetData(newKm, OathAuthenticationApi.GetData(currentKm, (string)row["Master Seed"]));
            row.EndEdit();
        }


        if (!_preview)
        {
            daPartner.Update(dtPartner);
        }
    }

    public void EncryptDevices(SqlConnection conn,
        SqlTransaction transaction,
        int? partnerId,
        KeyManagement? currentKm,
        KeyManagement? newKm)
    {
        // Same adapter pattern as the other tables: all Device rows are loaded in the transaction,
        // and one UPDATE per changed row writes the three secret columns by original Id.
        using var daDevice = new SqlDataAdapter("SELECT * FROM Device", conn);
        daDevice.SelectCommand.Transaction = transaction;
        daDevice.UpdateCommand =
            new SqlCommand(
                "UPDATE Device SET [Secret Key] = @SecretKey, [Secret Key Challenge Server] = @SecretKeyChallengeServer, [Secret Key Challenge Client] = @SecretKeyChallengeClient WHERE Id = @ID",
                conn);

        daDevice.UpdateCommand.Parameters.Add("@SecretKey", SqlDbType.NVarChar, 165, "Secret Key");
        daDevice.UpdateCommand.Parameters.Add("@SecretKeyChallengeServer", SqlDbType.NVarChar, 165,
            "Secret Key Challenge Server");
        daDevice.UpdateCommand.Parameters.Add("@SecretKeyChallengeClient", SqlDbType.NVarChar, 165,
            "Secret Key Challenge Client");
        var parId = daDevice.UpdateCommand.Parameters.Add("@ID", SqlDbType.Int, 0, "Id");
        daDevice.UpdateCommand.Transaction = transaction;
        parId.SourceVersion = DataRowVersion.Original;

        var dtDevice = new DataTable();
        daDevice.Fill(dtDevice);

        foreach (DataRow row in dtDevice.Rows)
        {
            // A row without a Secret Key is skipped entirely, so its challenge columns are not
            // re-encrypted even if they hold values.
            if (row.IsNull("Secret Key"))
            {
                continue;
            }

            row.BeginEdit();
            // ENTROPY
            var oldEnt = OathAuthenticationApi.GetData(currentKm, (string)row["Secret Key"]);
            row["Secret Key"] = OathAuthenticationApi.SetData(newKm, oldEnt);

            // Each challenge column is re-encrypted only when not NULL; a NULL is sent back
            // unchanged because the UPDATE always writes all three columns.
            if (!row.IsNull("Secret Key Challenge Server"))
            {
                // CHALLENGE SERVER
                var oldChSrv = OathAuthenticationApi.GetData(currentKm, (string)row["Secret Key Challenge Server"]);
                row["Secret Key Challenge Server"] = OathAuthenticationApi.SetData(newKm, oldChSrv);
            }

            if (!row.IsNull("Secret Key Challenge Client"))
            {
                // CHALLENGE CLIENT
                var oldChCli = OathAuthenticationApi.GetData(currentKm, (string)row["Secret Key Challenge Client"]);
                row["Secret Key Challenge Client"] = OathAuthenticationApi.SetData(newKm, oldChCli);
            }

            row.EndEdit();
        }

        // In preview the re-encrypted values remain only in the DataTable and are discarded.
        if (!_preview)
        {
            daDevice.Update(dtDevice);
        }
    }
}
