/*
 * Copies configuration from an existing installation's MfaServer and Saml2Idp web.config files
 * into target web.config files, and rewrites the database and key values in an appsettings JSON
 * file. SyncProductionInstallationConfigFilesToNewInstallationConfigFiles drives the run: it
 * validates the folders, loads the XML documents into fields, reads each section into a key/value
 * dictionary with GetSectionSetting, and writes the entries back through UpdateSectionItems and
 * UpdateSectionItem. The database and encryption fields (_databaseName through _key) are shared
 * state. GetSecretsSettings and SaveDatabaseConfig fill them while sections are processed, and
 * ReplaceConnectionStringValues and CreateNewAppSettingsJson read them later. For that reason
 * appSettings must be read before appSecrets, connection strings and the JSON file. Every message
 * goes to an optional callback and to a trace file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ConfigurationManagementLib
{
    /// <summary>
    /// One instance carries the state of a run in its fields. Each entry point resets the mode,
    /// path and document fields it uses. The database and key fields are not reset, so they keep
    /// whatever an earlier run on the same instance left until a key is read again.
    /// </summary>
    public class WebConfigMigrationHelper
    {
        /// <summary>
        /// Severity passed to WriteFormattedLog, ordered from most to least severe. The helpers
        /// below emit only Info, Error, Warning and Debug.
        /// </summary>
        public enum Level
        {
            Critical,
            Error,
            Warning,
            Info,
            Verbose,
            Debug
        }

        /// <summary>
        /// InPlace makes the target web.config paths equal the current ones. NewInstallation
        /// validates and loads a separate target folder.
        /// </summary>
        public enum MigrationType
        {
            InPlace,
            NewInstallation
        }
        
        /// <summary>
        /// Signature for a host-supplied sink that receives each log message together with its
        /// severity.
        /// </summary>
        public delegate void WriteFormattedLogCallback(string message, WebConfigMigrationHelper.Level level);

        /// <summary>
        /// A public field rather than an event. When it is null, messages still reach the trace
        /// file, because every helper invokes it with a null-conditional call.
        /// </summary>
        public WriteFormattedLogCallback WriteFormattedLog;

        /// <summary>
        /// Relative paths, with a backslash separator, that Util.CheckForValidSubFolder resolves
        /// under a production folder. An empty result means the file was not found.
        /// </summary>
        public const string WebConfigSubFolderMfaWebConfigPath = "MfaServer\\web.config";
        public const string WebConfigSubFolderSaml2WebConfigPath = "Saml2Idp\\web.config";
        /// <summary>
        /// XPath expressions evaluated through DocumentElement.SelectSingleNode. Because they start
        /// with '/', they are absolute, so they match only when the document root is named
        /// configuration.
        /// </summary>
        public const string AppSettingsSection = "/configuration/appSettings";
        public const string AppSecretsSection = "/configuration/appSecrets";
        public const string ConnectionStringsSection = "/configuration/connectionStrings";
        public const string SmtpSection = "/configuration/system.net/mailSettings/smtp";
        /// <summary>
        /// Appears only in IsKeyDatabaseConfig. It blocks adding this key to appSettings, but
        /// SaveDatabaseConfig never stores it.
        /// </summary>
        public const string ConnectionType = "Connection.ConnectionType";
        /// <summary>
        /// Each appSettings/appSecrets key is paired with the connection-string key below it.
        /// ReplaceConnectionStringValues matches connection-string keys without regard to case
        /// and writes them back lowercased.
        /// </summary>
        public const string DatabaseNameKey = "Connection.Database";
        public const string ConfigConnectionStringDatabaseNameKey = "initial catalog";
        public const string ServerNameKey = "Connection.Server";
        public const string ConfigConnectionStringServerNameKey = "data source";
        public const string UserNameKey = "Connection.Username";
        public const string ConfigConnectionStringUserNameKey = "uid";
        public const string PasswordKey = "Connection.Password";
        public const string ConfigConnectionStringPasswordKey = "pwd";
        /// <summary>
        /// Encryption values copied into the appSecrets section and into AppSettings.KeyManagement
        /// of the JSON file.
        /// </summary>
        public const string EncIvKey = "System.IV";
        public const string EncSalt = "System.Salt";
        public const string EncKeyType = "System.KeyType";
        public const string EncKey = "System.Key";
        /// <summary>
        /// Its value, with every 'AuthServer/' removed, becomes the default for the API server URL
        /// keys when the source lacks them.
        /// </summary>
        public const string AuthServerUrlKey = "Authorization.ServerURL";
        /// <summary>
        /// These keys make up the default list in GetInPlaceUpgradeDictionaryNewItems. The three
        /// URL keys among them receive the derived server URL when they are missing.
        /// </summary>
        public const string Fido2EndPointKey = "FIDO2.ServerEndPoint";
        public const string FidoPasswordlessEnabledKey = "FIDO.PasswordlessEnabled";
        public const string FidoSecondFactorEnabledKey = "FIDO.SecondFactorEnabled";
        public const string Fido2ServerEndPointTimeoutSecondsKey = "FIDO2.ServerEndPointTimeoutSeconds";
        public const string Fido2AllowTemporaryOtpKey = "FIDO2.AllowTemporaryOTP";
        public const string Fido2AllowTemporaryOtpLengthKey = "FIDO2.AllowTemporaryOTPLength";
        public const string IgnoreSystemAllowAdminsToActivateFido2TokensKey = "IGNORE.System.AllowAdminsToActivateFido2Tokens";
        public const string ApiServerBaseUrlKey = "ApiServer.BaseURL";
        public const string ApiServerInternalBaseUrlKey = "ApiServer.InternalBaseURL";

        /// <summary>
        /// Source documents are read from the current installation. The _new documents are the
        /// targets that get saved to disk. In InPlace mode both point at the same files, loaded
        /// twice.
        /// </summary>
        private XmlDocument _currentMfaDocument;
        private XmlDocument _newMfaDocument;
        private XmlDocument _currentSaml2Document;
        private XmlDocument _newSaml2Document;
        /// <summary>
        /// Gates the per-key output of the ShowSection helpers. It is set at the start of each
        /// public run.
        /// </summary>
        private bool _verboseMode;
        private MigrationType _upgradeType;
        /// <summary>
        /// True when a non-empty Connection.Database was found in appSettings. While it is true,
        /// database values seen in appSecrets must not overwrite the fields.
        /// </summary>
        private bool _databaseSettingsFoundInAppSettings;

        /// <summary>
        /// Database and encryption values collected from the source and written into appSecrets,
        /// connection strings and the JSON file. They start empty, and each is replaced only when
        /// its key is found.
        /// </summary>
        private string _databaseName = "";
        private string _serverName = "";
        private string _userName = "";
        private string _password = "";
        private string _iv = "";
        private string _salt = "";
        private string _keyType = "";
        private string _key = "";

        /// <summary>
        /// Set by the Validate methods. An empty path means that web.config was not found, and
        /// later steps skip loading it.
        /// </summary>
        private string _currentMfaWebConfigPath = "";
        private string _currentSaml2WebConfigPath = "";
        private string _targetMfaWebConfigPath = "";
        private string _targetSaml2WebConfigPath = "";

        /// <summary>
        /// Sends the message at Info level to the callback, if any, and then to the trace file with
        /// an "INFO | " prefix. The other three helpers differ only in level and prefix.
        /// </summary>
        public void WriteLogInfo(string message)
        {
            WriteFormattedLog?.Invoke(message, Level.Info);
            Logging.WriteTraceFile("ConfigurationMigrationTool", "INFO | " + message);
        }

        public void WriteLogError(string message)
        {
            WriteFormattedLog?.Invoke(message, Level.Error);
            Logging.WriteTraceFile("ConfigurationMigrationTool", "ERROR | " + message);
        }

        public void WriteLogWarning(string message)
        {
            WriteFormattedLog?.Invoke(message, Level.Warning);
            Logging.WriteTraceFile("ConfigurationMigrationTool", "WARNING | " + message);
        }

        public void WriteLogDebug(string message)
        {
            WriteFormattedLog?.Invoke(message, Level.Debug);
            Logging.WriteTraceFile("ConfigurationMigrationTool", "DEBUG | " + message);
        }

        // Function that takes an XML config with AppSettings section and create a dictionary with all the keys and values for the Title attribute.  
        public bool GetSectionSetting(XmlDocument configDocument, string sectionPath, string xmlKeyName, string xmlKeyValueName, out Dictionary<string, string> sectionConfig, out List<string> warnings)
        {
            // Both out collections are created before any early return, so callers always receive
            // non-null collections even when false comes back.
            sectionConfig = new Dictionary<string, string>();
            warnings = new List<string>();
            // A document without a root element yields false and no warning.
            if (configDocument.DocumentElement == null)
            {
                return false;
            }
            var sectionNode = configDocument.DocumentElement.SelectSingleNode(sectionPath);
            // A missing section produces an error warning and a false result, and the caller is
            // left holding an empty dictionary.
            if (sectionNode?.Attributes == null)
            {
                warnings.Add("ERROR - Section " + sectionPath + " is invalid or has no attributes. Make sure you have the correct path.");
                return false;
            }
            // Enumerates every child node. Comments and text nodes have null Attributes and are
            // skipped silently.
            foreach (XmlNode node in sectionNode)
            {
                if (node?.Attributes == null)
                {
                    continue;
                }
                // Nodes with fewer than two attributes are skipped, and so are nodes with exactly
                // three unless the section is connectionStrings. Nodes with four or more
                // attributes pass. For example, <add key="A" value="1"/> (2) is kept, and
                // name/connectionString/providerName (3) is kept only under connectionStrings.
                if (node.Attributes.Count < 2 || (node.Attributes.Count == 3 && !sectionPath.Equals(ConnectionStringsSection)))
                {
                    warnings.Add(string.Format("This node {0} {1} does not have at least two attributes. It has {2} attributes and is being bypassed.", node.Name, node.InnerXml, node.Attributes.Count));
                    continue;
                }
                // Attributes are read by position: the first is always taken as the key. Its name
                // is checked only to decide whether an empty key should be skipped.
                if (node.Attributes[0].Name.Equals(xmlKeyName) && node.Attributes[0].InnerText.Equals(""))
                {
                    warnings.Add(xmlKeyName + "=node.Attributes[0][" + xmlKeyName + "] has no key value and is being bypassed.");
                    continue;
                }
                var keyName = node.Attributes[0].InnerText;
                // An empty second attribute skips the node when that attribute is the expected
                // value attribute. Otherwise empty values are kept.
                if (node.Attributes[1].Name.Equals(xmlKeyValueName) && node.Attributes[1].InnerText.Equals(""))
                {
                    warnings.Add(xmlKeyName + "=" + keyName + " has no value and is being bypassed.");
                    continue;
                }

                // The value comes from the value attribute (else the third) for connectionStrings and
                // from the second attribute for every other section.
                var keyValue = sectionPath.Equals(ConnectionStringsSection) ? (node.Attributes[xmlKeyValueName] ?? node.Attributes[2]).InnerText : node.Attributes[1].InnerText;
                try
                {
                    // Dictionary.Add throws on a repeated key, so the first occurrence wins. For
                    // example, a second <add key="A" value="2"/> only adds a warning, and A keeps
                    // its first value.
                    sectionConfig.Add(keyName, keyValue);
                }
                catch (Exception e)
                {
                    warnings.Add("Error adding key=" + keyName + " error=" + e.Message);
                }
            }
            // Returns true once the section is found, even when every node was skipped. The
            // warnings list carries the details.
            return true;
        }

        public bool CreateNewInstallationConfigFiles(
            MigrationType migrationType,
            string currentDir,
            string newDir)
        {
            // Runs a NewInstallation migration with preview and verbose output off. The target
            // web.config files in newDir are therefore backed up and overwritten.
            return SyncProductionInstallationConfigFilesToNewInstallationConfigFiles(MigrationType.NewInstallation, currentDir, newDir, false);
        }

        /// <summary>
        /// Only appSecrets values are passed through the Mask extension (arguments 2 and '*').
        /// Values from every other section are returned as they are, so those appear in logs
        /// unmasked.
        /// </summary>
        private static string GetMaskedGetKeyValue(string sectionName, string keyValue)
        {
            var maskKeyValue = keyValue;
            if (sectionName.Equals(AppSecretsSection))
            {
                maskKeyValue = maskKeyValue.Mask(2, '*');
            }

            return maskKeyValue;
        }

        /// <summary>
        /// Prints nothing unless verbose mode is on. Values pass through GetMaskedGetKeyValue, so
        /// only appSecrets values are masked.
        /// </summary>
        private void ShowSectionInfo(string sectionName, Dictionary<string, string> sectionConfig)
        {
            if (_verboseMode)
            {
                WriteLogInfo("Section " + sectionName + " name has these keys.");
                foreach (KeyValuePair<string, string> kvp in sectionConfig)
                {
                    WriteLogInfo("Section " + sectionName + " key=" + kvp.Key + " value=" + GetMaskedGetKeyValue(sectionName, kvp.Value) + ".");
                }
            }
        }
        /// <summary>
        /// The list is cleared even when verbose mode is off. A second call on the same list
        /// therefore prints only its header line.
        /// </summary>
        private void ShowSectionWarnings(string sectionName, List<string> warnings)
        {
            if (_verboseMode)
            {
                WriteLogWarning("Section " + sectionName + " name has these warnings.");
                foreach (string warning in warnings)
                {
                    WriteLogWarning("Section " + sectionName + " warning=" + warning + ".");
                }
            }
            warnings.Clear();
        }

        /// <summary>
        /// Same pattern as ShowSectionWarnings, at Error level, and it empties the given list.
        /// </summary>
        private void ShowSectionErrors(string sectionName, List<string> errors)
        {
            if (_verboseMode)
            {
                WriteLogError("Section " + sectionName + " name has these errors.");
                foreach (string error in errors)
                {
                    WriteLogError("Section " + sectionName + " error=" + error + ".");
                }
            }
            errors.Clear();
        }

        /// <summary>
        /// Read-only views of the collected database and key values. Their content depends on which
        /// sections have been processed so far.
        /// </summary>
        public string DatabaseName => _databaseName;
        public string ServerName => _serverName;
        public string UserName => _userName;
        public string Password => _password;
        public string Iv => _iv;
        public string Salt => _salt;
        public string KeyType => _keyType;
        public string Key => _key;
        /// <summary>
        /// Order sets precedence: the local file is used whenever it exists, even if
        /// appsettings.json is also present.
        /// </summary>
        public readonly string[] AppSettingsFilenames = { "appsettings.local.json", "appsettings.json" };
        
        /// <summary>
        /// Returns the text and path of the first file from AppSettingsFilenames that exists in the
        /// folder, or (null, null) when none does.
        /// </summary>
        public (string? content, string? path) FindAppSettingsFile(string updatedProductionFolder)
        {
            foreach (var file in AppSettingsFilenames)
            {
                string appSettingsPath = Path.Combine(updatedProductionFolder, file);
                if (File.Exists(appSettingsPath))
                {
                    return (File.ReadAllText(appSettingsPath), appSettingsPath);
                }
            }
            return (null, null);
        }
        
        private bool CreateNewAppSettingsJson(
            string updatedProductionFolder,
            bool preview
        )
        {
            // Both start empty so the catch below can log even when the failure happens before a
            // file is found.
            string appSettingsPath = string.Empty;
            string jsonText = string.Empty;
            try
            {
                // First we need to find the path to the appsettings.json file
                (jsonText, appSettingsPath) = FindAppSettingsFile(Path.Combine(updatedProductionFolder, "Fido2Server"));
                // An empty file counts the same as a missing one, so an empty Fido2Server file
                // falls through to the ApiServer folder.
                if (string.IsNullOrEmpty(jsonText))
                {
                    (jsonText, appSettingsPath) = FindAppSettingsFile(Path.Combine(updatedProductionFolder, "ApiServer"));
                    if (string.IsNullOrEmpty(jsonText))
                    {
                        WriteLogInfo("Could not locate appsettings.json to upgrade. You might have to do that manually. ");
                        return false;
                    }
                }


                // Use JsonConvert to deserialize the JSON into a dynamic object
                // Here we convert jsonText => to a dynamic object that represents the structure of our appsettings.json file
                var settings = new JsonSerializerSettings();
                // ExpandoObjectConverter turns nested JSON objects into ExpandoObjects, so the
                // dynamic member access below resolves against the real keys.
                settings.Converters.Add(new ExpandoObjectConverter());
                settings.Converters.Add(new StringEnumConverter());
                // Date-like strings stay strings, so they are written back as they were read.
                settings.DateParseHandling = DateParseHandling.None;
                // Deserializing the JSON literal null yields null. In that case no value is
                // touched, nothing is written, and true is returned.
                dynamic jsonObj = JsonConvert.DeserializeObject(jsonText, settings);

                if (jsonObj != null)
                {
                    // Modify the values
                    if (jsonObj.ConnectionStrings.MFA != null)
                    {
                        // Rewrites only the data source, initial catalog, uid and pwd parts with
                        // the collected values. The other parts are kept, with their keys
                        // lowercased.
                        jsonObj.ConnectionStrings.MFA = ReplaceConnectionStringValues(jsonObj.ConnectionStrings.MFA.ToString());
                    }
                    // These log lines are written whether or not the property existed, so they
                    // confirm the step ran, not that a change was made.
                    WriteLogInfo("Section ConnectionStrings setting=config.ConnectionStrings.MFA.");
                    if (jsonObj.ConnectionStrings.FIDOMDS != null)
                    {
                        jsonObj.ConnectionStrings.FIDOMDS = ReplaceConnectionStringValues(jsonObj.ConnectionStrings.FIDOMDS.ToString());
                    }
                    WriteLogInfo("Section ConnectionStrings setting=config.ConnectionStrings.FIDOMDS.");
                    // Each value is replaced only when the property exists and is not null. A JSON
                    // null stays null.
                    if (jsonObj.AppSettings.KeyManagement.IV != null)
                    {
                        jsonObj.AppSettings.KeyManagement.IV = _iv;
                    }
                    WriteLogInfo("Section AppSettings setting=config.AppSettings.IV");
                    if (jsonObj.AppSettings.KeyManagement.Salt != null)
                    {
                        jsonObj.AppSettings.KeyManagement.Salt = _salt;
                    }
                    WriteLogInfo("Section AppSettings setting=config.AppSettings.Salt");
                    if (jsonObj.AppSettings.KeyManagement.KeyType != null)
                    {
                        jsonObj.AppSettings.KeyManagement.KeyType = _keyType;
                    }
                    WriteLogInfo("Section AppSettings setting=config.AppSettings.KeyType");
                    // The comparison runs after KeyType was set from _keyType, so the copied key
                    // type decides whether the local Key is replaced.
                    if (jsonObj.AppSettings.KeyManagement.KeyType.ToString().Equals("SyleLioLocal"))
                    {
                        if (jsonObj.AppSettings.KeyManagement.SyleLioLocal.Key != null)
                        {
                            jsonObj.AppSettings.KeyManagement.SyleLioLocal.Key = _key;
                        }
                    }
                    WriteLogInfo("Section AppSettings setting=config.AppSettings.SyleLioLocal.Key");

                    // If 'preview' is 'true', then we don't actually save anything to the appsettings.json file.
                    if (preview)
                    {
                        return true;
                    }
                
                    // Serialize the dynamic object back to JSON
                    var serializer = new JsonSerializer();
                    // Indented output keeps the rewritten file readable for manual editing.
                    serializer.Converters.Add(new JavaScriptDateTimeConverter());
                    serializer.Formatting = Newtonsoft.Json.Formatting.Indented;

                    // Backup the existing appsettings.json file
                    WriteLogInfo($">>> Copying backup of {appSettingsPath} to {appSettingsPath}-bkup");
                    // A -bkup file left by an earlier run is overwritten.
                    File.Copy(appSettingsPath, appSettingsPath + "-bkup", true);

                    // Save the new JSON file
                    using (StreamWriter sw = new StreamWriter(appSettingsPath))
                    using (JsonWriter writer = new JsonTextWriter(sw))
                    {
                        // The StreamWriter replaces the file's contents with the serialized
                        // object.
                        serializer.Serialize(writer, jsonObj);
                    }
                }
            }
            catch (Exception e)
            {
                WriteLogError("<<< - Updating " + appSettingsPath + " has errors. error=" + e.Message);
                return false;
            }
            // Success is logged on every path that reaches here, including the null-document case.
            WriteLogInfo("<<< Updating " + appSettingsPath + "-bkup DONE.");
            return true;    
        }

        public string CurrentMfaWebConfigPath => _currentMfaWebConfigPath;
        public string CurrentSaml2WebConfigPath => _currentSaml2WebConfigPath;
        public string TargetMfaWebConfigPath => _targetMfaWebConfigPath;
        public string TargetSaml2WebConfigPath => _targetSaml2WebConfigPath;

        private Dictionary<string, string> 
            GetInPlaceUpgradeDictionaryNewItems()
        {
            // A fresh dictionary is built on every call because ProcessAppSettingsUpdateItems
            // removes and overwrites entries in it. Sharing one instance would carry those edits
            // into the next document.
            var newItems = new Dictionary<string, string>
            {
                // Fido2Server/appsettings.json 
                { ApiServerBaseUrlKey, "https://new-api-server.com" },
                { ApiServerInternalBaseUrlKey, "https://internal-new-api-server.com" },
                
                // *** FIDO2.ServerEndPoint
                { Fido2EndPointKey, "https://new-fido2-endpoint.com" },
                // *** FIDO.PasswordlessEnabled
                { FidoPasswordlessEnabledKey, "true" },
                // *** FIDO.SecondFactorEnabled
                { FidoSecondFactorEnabledKey, "true" },
                // * FIDO2.ServerEndPointTimeoutSeconds
                { Fido2ServerEndPointTimeoutSecondsKey, "10" },
                // * FIDO2.AllowTemporaryOTP
                { Fido2AllowTemporaryOtpKey, "FALSE" },
                // * FIDO2.AllowTemporaryOTPLength
                { Fido2AllowTemporaryOtpLengthKey, "8" },
                // * IGNORE.System.AllowAdminsToActivateFido2Tokens
                { IgnoreSystemAllowAdminsToActivateFido2TokensKey, "FALSE" }
            };
            return newItems;
        }
        
        private bool ProcessAppSettingsUpdateItems(Dictionary<string, string>? sectionConfig, Dictionary<string, string>? newItems)
        {
            // newItems - This is a collection of items that need to be filled out regardless of current value.

            if (sectionConfig == null || newItems == null)
            {
                WriteLogError("Section config or new items dictionary is null.");
                return false;
            }
            // TryGetValue leaves null when the key is absent. The missing URL keys then receive a
            // null value.
            sectionConfig.TryGetValue(AuthServerUrlKey, out var authServerUrlClean);
            if (authServerUrlClean != null)
            {
                // string.Replace is case-sensitive and removes every occurrence, not just a
                // trailing one.
                authServerUrlClean = authServerUrlClean.Replace("AuthServer/", "");
            }
            // Keys are collected first and applied after the loop, because changing a dictionary
            // while enumerating it throws InvalidOperationException.
            var existingItems = new List<string>();
            var newKeyWithInUrlItems = new List<string>();
            foreach (var keyValue in newItems)
            {
                if (sectionConfig.ContainsKey(keyValue.Key))
                {
                    existingItems.Add(keyValue.Key);
                    continue;
                }
                // Fido2EndPointKey or  ApiServerBaseUrlKey ... internal or external config?
                if (keyValue.Key.Equals(Fido2EndPointKey) ||
                    keyValue.Key.Equals(ApiServerBaseUrlKey) ||
                    keyValue.Key.Equals(ApiServerInternalBaseUrlKey))
                {
                    newKeyWithInUrlItems.Add(keyValue.Key);
                }
            }

            foreach (var existingKey in existingItems) newItems.Remove(existingKey);
            foreach (var newKey in newKeyWithInUrlItems) newItems[newKey] = authServerUrlClean;

            return true;
        }
        
        // Rule for these items.  If the key doesn't exist, create the keys and set the values as such
        // * If the key is not in the web.config->appSettings, create it and set the value to the value of Authorization.ServerURL with the string 'AuthServer/' stripped off.
        //   ApiServer.InternalBaseURL prefers the value of FIDO2.ServerEndPoint when that key exists.
        private bool ProcessAppSettingsUrlItems(Dictionary<string, string>? sectionConfig)
        {
            if (sectionConfig == null )
            {
                WriteLogError("Section config or new items dictionary is null.");
                return false;
            }
            // Here we take items that have matching keys and replace the value with the new value.
            sectionConfig.TryGetValue(AuthServerUrlKey, out var authServerUrlClean);
            if (authServerUrlClean != null)
            {
                authServerUrlClean = authServerUrlClean.Replace("AuthServer/", "");
            }

            // The default internal URL is the stripped server URL. It is used only when no FIDO2
            // endpoint exists.
            var internalUrl = authServerUrlClean;
            if (!sectionConfig.ContainsKey(ApiServerInternalBaseUrlKey))
            {
                if (sectionConfig.ContainsKey(Fido2EndPointKey))
                {
                    internalUrl = sectionConfig[Fido2EndPointKey];
                }
                // Add cannot collide here, because the key was just checked as absent. Existing
                // API URLs are always left as they are.
                sectionConfig.Add(ApiServerInternalBaseUrlKey, internalUrl);
            }

            if (!sectionConfig.ContainsKey(ApiServerBaseUrlKey))
            {
                sectionConfig.Add(ApiServerBaseUrlKey, authServerUrlClean);
            }

            return true;
        }
        
        /// <summary>
        /// Fills only the missing database and encryption keys from the fields. Keys already in
        /// sectionConfig keep their values. It always returns true for a non-null dictionary.
        /// </summary>
        private bool SetSecretsSettings(Dictionary<string, string>? sectionConfig)
        {
            if (sectionConfig == null )
            {
                WriteLogError("Section config or new items dictionary is null.");
                return false;
            }
            if (!sectionConfig.ContainsKey(DatabaseNameKey))
            {
                sectionConfig[DatabaseNameKey] = _databaseName;
            }
            if (!sectionConfig.ContainsKey(ServerNameKey))
            {
                sectionConfig[ServerNameKey] = _serverName;
            }
            if (!sectionConfig.ContainsKey(UserNameKey))
            {
                sectionConfig[UserNameKey] = _userName;
            }
            if (!sectionConfig.ContainsKey(PasswordKey))
            {
                sectionConfig[PasswordKey] = _password;
            }
            if (!sectionConfig.ContainsKey(EncSalt))
            {
                sectionConfig[EncSalt] = _salt;
            }
            if (!sectionConfig.ContainsKey(EncKey))
            {
                sectionConfig[EncKey] = _key;
            }
            if (!sectionConfig.ContainsKey(EncIvKey))
            {
                sectionConfig[EncIvKey] = _iv;
            }
            if (!sectionConfig.ContainsKey(EncKeyType))
            {
                sectionConfig[EncKeyType] = _keyType;
            }
            return true;
        }
        
        /// <summary>
        /// Returns true only when Connection.Database is present and non-empty. Each other value is
        /// copied only when its key exists, so fields without a matching key keep their earlier
        /// values.
        /// </summary>
        public bool GetSecretsSettings(Dictionary<string, string>? sectionConfig)
        {
            if (sectionConfig == null )
            {
                WriteLogError("Section config or new items dictionary is null.");
                return false;
            }

            if (sectionConfig.TryGetValue(DatabaseNameKey, out var dbName))
            {
                // The field is assigned before the emptiness check, so an empty
                // Connection.Database clears _databaseName even though false is returned.
                _databaseName = dbName;
                if (string.IsNullOrEmpty(_databaseName))
                {
                    return false;
                }
                
                if (sectionConfig.TryGetValue(ServerNameKey, out var serverName))
                {
                    _serverName = serverName;
                }
                if (sectionConfig.TryGetValue(UserNameKey, out var userName))
                {
                    _userName = userName;
                }
                if (sectionConfig.TryGetValue(PasswordKey, out var password))
                {
                    _password = password;
                }
                if (sectionConfig.TryGetValue(EncSalt, out var salt))
                {
                    _salt = salt;
                }
                if (sectionConfig.TryGetValue(EncKey, out var key))
                {
                    _key = key;
                }
                if (sectionConfig.TryGetValue(EncIvKey, out var iv))
                {
                    _iv = iv;
                }
                if (sectionConfig.TryGetValue(EncKeyType, out var keyType))
                {
                    _keyType = keyType;
                }
            }
            else
            {
                return false;
            }
            return true;

        }
        
        public bool PerformInplaceUpgradeEx(string currentProductionFolder, string newProductionFolder, bool preview, bool verboseMode = false)
        {
            // An in-place run through the main sync path. Target paths equal the current paths,
            // and newProductionFolder is used only in log text.
            return SyncProductionInstallationConfigFilesToNewInstallationConfigFiles(MigrationType.InPlace, currentProductionFolder, newProductionFolder, preview, verboseMode: verboseMode);
        }
        public bool PerformInplaceUpgrade(string currentProductionFolder, bool preview, bool verboseMode = false)
        {
            // Works on the current installation alone. appSettings receive the default new items,
            // and appSecrets get their missing database keys filled from the collected fields.
            _verboseMode = verboseMode;
            WriteLogInfo("Validating folder settings...");
            // A false result is only logged. The path checks below decide what is processed.
            if (!ValidateCurrentProductionFolderStructure(currentProductionFolder))
            {
                WriteLogError("Due to previous errors I cannot continue.");
            }
            WriteLogInfo("Validating configuration files...");
            if (string.IsNullOrEmpty(_currentMfaWebConfigPath))
            {
                WriteLogError(_currentMfaWebConfigPath + " is not set. I will not be updating that folder.");
            }
            else
            {
                if (!TryLoadXmlDocument(_currentMfaWebConfigPath, out _currentMfaDocument))
                {
                    WriteLogError("Due to previous errors I cannot continue.");
                    return false;
                }
            }
            
            if (string.IsNullOrEmpty(_currentSaml2WebConfigPath))
            {
                WriteLogError(_currentSaml2WebConfigPath + " is not set. I will not be updating that folder.");
            }
            else
            {
                if (!TryLoadXmlDocument(_currentSaml2WebConfigPath, out _currentSaml2Document))
                {
                    WriteLogError("Due to previous errors I cannot continue.");
                    return false;
                }
            }
            WriteLogInfo("Starting inplace upgrade....");
            try
            {
                WriteLogInfo("Reading " + currentProductionFolder + " - /configuration/appSettings ...");
                // Processes the MfaServer source document held in _currentMfaDocument. The new
                // items are applied to that same document.
                if (_currentMfaDocument != null)
                {
                    var newItems = GetInPlaceUpgradeDictionaryNewItems();
                    this.GetSectionSetting(_currentMfaDocument, AppSettingsSection, "key", "value", out var currentAppSettingsKeyValues, out var warnings);
                    ShowSectionWarnings(AppSettingsSection, warnings);
                    // After this call, newItems holds only the keys the document lacks. Keys
                    // already present keep their current values.
                    ProcessAppSettingsUpdateItems(currentAppSettingsKeyValues, newItems);

                    if (newItems.Count == 0)
                    {
                        WriteLogInfo("No new items to update in /configuration/appSettings");
                    }
                    // The MfaServer appSettings are consulted first for database values, and their
                    // result decides whether later sections may supply them.
                    _databaseSettingsFoundInAppSettings = this.GetSecretsSettings(currentAppSettingsKeyValues);
                    WriteLogInfo($"DatabaseFoundInAppSettings={_databaseSettingsFoundInAppSettings}");
                    WriteLogInfo("Updating " + _targetMfaWebConfigPath + " ...");
                    UpdateSectionItems(AppSettingsSection, this._currentMfaDocument, newItems, "key", "value", out warnings, this);
                    WriteLogWarning("Showing update warnings for current config file");
                    WriteLogInfo(" Updating " + _targetMfaWebConfigPath + " DONE");
                }
                if (_currentSaml2Document != null)
                {
                    var newItems = GetInPlaceUpgradeDictionaryNewItems();
                    WriteLogInfo("Updating " + _targetSaml2WebConfigPath + " ...");
                    this.GetSectionSetting(_currentSaml2Document, AppSettingsSection, "key", "value", out var currentAppSettingsKeyValues, out var warnings);
                    ShowSectionWarnings(AppSettingsSection, warnings);
                    ProcessAppSettingsUpdateItems(currentAppSettingsKeyValues, newItems);

                    if (newItems.Count == 0)
                    {
                        WriteLogInfo("No new items to update in /configuration/appSettings");
                    }
                    // Saml2 appSettings supply database values only when the MfaServer appSettings
                    // did not.
                    if (!_databaseSettingsFoundInAppSettings)
                    {
                        _databaseSettingsFoundInAppSettings = this.GetSecretsSettings(currentAppSettingsKeyValues);
                    }
                    WriteLogInfo($"DatabaseFoundInAppSettings={_databaseSettingsFoundInAppSettings}");
                    WriteLogInfo("Updating " + _targetMfaWebConfigPath + " ...");
                    UpdateSectionItems(AppSettingsSection, this._currentSaml2Document, newItems, "key", "value", out warnings, this);
                    WriteLogWarning("Showing update warnings for current config file");
                    WriteLogInfo(" Updating " + _targetSaml2WebConfigPath + " DONE");
                }
            }
            catch (Exception exception)
            {
                WriteLogError("Section /configuration/appSettings has errors. error=" + exception.Message);
                return false;
            }
            
            try
            {
                WriteLogInfo("Reading " + currentProductionFolder + " - /configuration/appSecrets ...");
                if (_currentMfaDocument != null)
                {
                    this.GetSectionSetting(_currentMfaDocument, AppSecretsSection, "key", "value", out var sectionConfig, out var warnings);
                    ShowSectionInfo(AppSecretsSection, sectionConfig);
                    ShowSectionWarnings(AppSecretsSection, warnings);
                    // Missing secret keys are filled from the collected fields only when the
                    // section lacks Connection.Database. Otherwise the section is written back as
                    // read.
                    if (!sectionConfig.ContainsKey(DatabaseNameKey))
                    {
                        SetSecretsSettings(sectionConfig);
                    }

                    WriteLogInfo("Reading " + currentProductionFolder + " DONE");
                    WriteLogInfo("Updating " + _currentMfaWebConfigPath + " ...");
                    UpdateSectionItems(AppSecretsSection, this._currentMfaDocument, sectionConfig, "key", "value", out warnings, this);
                    ShowSectionWarnings(AppSecretsSection, warnings);
                }

                if (_currentSaml2Document != null)
                {
                    this.GetSectionSetting(_currentSaml2Document, AppSecretsSection, "key", "value", out var sectionConfig, out var warnings);
                    ShowSectionInfo(AppSecretsSection, sectionConfig);
                    ShowSectionWarnings(AppSecretsSection, warnings);
                    if (!sectionConfig.ContainsKey(DatabaseNameKey))
                    {
                        SetSecretsSettings(sectionConfig);
                    }
                    WriteLogInfo("Reading " + currentProductionFolder + " DONE");
                
                    WriteLogInfo("Updating " + _currentSaml2WebConfigPath + " ...");
                    UpdateSectionItems(AppSecretsSection, this._currentSaml2Document, sectionConfig, "key", "value", out warnings, this);
                    ShowSectionWarnings(AppSecretsSection, warnings);
                    WriteLogInfo(" Updating " + _targetSaml2WebConfigPath + " DONE");
                }

            }
            catch (Exception exception)
            {
                WriteLogError(" - Section /configuration/appSecrets has errors. error=" + exception.Message);
                return false;
            }
            
            if (preview)
            {
                WriteLogInfo(" - Preview mode is enabled. No changes will be saved to the web.config files.");
                return true;
            }

            // The backup sits beside the folder, so a trailing separator must not put it inside.
            var backupFolder = currentProductionFolder.TrimEnd('\\', '/') + "-old";
            WriteLogInfo("Copying backup of  " + currentProductionFolder + " to " + backupFolder);
            Directory.CreateDirectory(backupFolder);
            Util.CopyDirectoryRecursive(currentProductionFolder, backupFolder);
            WriteLogInfo("Saving changes to " + currentProductionFolder + "....");
            this._currentMfaDocument?.Save(_currentMfaWebConfigPath);
            this._currentSaml2Document?.Save(_currentSaml2WebConfigPath);
            WriteLogInfo(" Saving changes to " + currentProductionFolder + ". DONE");
            return true;
        }

        /// <summary>
        /// Returns false only for an empty or missing folder. A missing MfaServer or Saml2Idp
        /// web.config is just logged and leaves its path empty, which later steps treat as "skip
        /// that file".
        /// </summary>
        public bool ValidateCurrentProductionFolderStructure(string currentProductionFolder)
        {
            if (string.IsNullOrEmpty(currentProductionFolder))
            {
                WriteLogError(currentProductionFolder + " is empty.");
                return false;
            }
            if (!Directory.Exists(currentProductionFolder))
            {
                WriteLogError(currentProductionFolder + " does not exist.");
                return false;
            }
            _currentMfaWebConfigPath = Util.CheckForValidSubFolder(currentProductionFolder,
                WebConfigSubFolderMfaWebConfigPath, out var checkPath);
            if (string.IsNullOrEmpty(_currentMfaWebConfigPath))
            {
                WriteLogError(currentProductionFolder + " does not have the " +
                              _currentMfaWebConfigPath + ". " + checkPath);
            }

            _currentSaml2WebConfigPath =  Util.CheckForValidSubFolder(currentProductionFolder,
                WebConfigSubFolderSaml2WebConfigPath, out checkPath);
            if (string.IsNullOrEmpty(_currentSaml2WebConfigPath))
            {
                WriteLogError(currentProductionFolder + " does not have the " +
                              _currentSaml2WebConfigPath + ". " + checkPath);
            }
            return true;
        }
        
        /// <summary>
        /// Same rules as the current-folder check, but it fills the target path fields. It is used
        /// only for NewInstallation runs.
        /// </summary>
        protected bool ValidateTargetProductionFolderStructure(string newProductionFolder)
        {
            if (string.IsNullOrEmpty(newProductionFolder))
            {
                WriteLogError(newProductionFolder + " is empty.");
                return false;
            }
            if (!Directory.Exists(newProductionFolder))
            {
                WriteLogError(" " + newProductionFolder +  " does not exist.");
                return false;
            }
            _targetMfaWebConfigPath = Util.CheckForValidSubFolder(newProductionFolder, WebConfigSubFolderMfaWebConfigPath, out var checkPath);
            if (string.IsNullOrEmpty(_targetMfaWebConfigPath))
            {
                WriteLogError(newProductionFolder + " does not have the " + _targetMfaWebConfigPath + ". " + checkPath);
            }

            _targetSaml2WebConfigPath = Util.CheckForValidSubFolder(newProductionFolder, WebConfigSubFolderSaml2WebConfigPath, out checkPath);
            if (string.IsNullOrEmpty(_targetSaml2WebConfigPath))
            {
                WriteLogError(newProductionFolder + " does not have the " + _targetSaml2WebConfigPath + ". " + checkPath);
            }

            return true;
        }
        
        public bool SyncProductionInstallationConfigFilesToNewInstallationConfigFiles(
            MigrationType upgradeType,
            string currentProductionFolder,
            string newProductionFolder,
            bool preview,
            bool verboseMode = false)
        {
            // Mode fields are set first, because the ShowSection helpers and the target-path
            // choice read them.
            _verboseMode = verboseMode;
            _upgradeType = upgradeType;
            // Validate the folder structure and the files exist in current folder
            WriteLogInfo("Validating folder settings...");
            // A false result is only logged. The run continues, and the empty-path checks below
            // determine what gets loaded.
            if (!ValidateCurrentProductionFolderStructure(currentProductionFolder))
            {
                WriteLogError("Due to previous errors I cannot continue.");
            }

            // In place, the targets are the same files as the sources. Saving the _new documents
            // later therefore overwrites the source web.config files.
            if (_upgradeType == MigrationType.InPlace)
            {
                _targetMfaWebConfigPath = _currentMfaWebConfigPath;
                _targetSaml2WebConfigPath = _currentSaml2WebConfigPath;
            }
            else if (!ValidateTargetProductionFolderStructure(newProductionFolder))
            {
                WriteLogError("Due to previous errors I cannot continue.");
            }
            
            WriteLogInfo("Validating configuration files...");
            if (string.IsNullOrEmpty(_currentMfaWebConfigPath))
            {
                WriteLogError(_currentMfaWebConfigPath + " is not set. I will not be updating that folder.");
            }
            else
            {
                // The loaded document goes straight into the field. A file that exists but fails
                // to parse stops the whole run.
                if (!TryLoadXmlDocument(_currentMfaWebConfigPath, out _currentMfaDocument))
                {
                    WriteLogError("Due to previous errors I cannot continue.");
                    return false;
                }
            }
            
            if (string.IsNullOrEmpty(_currentSaml2WebConfigPath))
            {
                WriteLogError(_currentSaml2WebConfigPath + "is not set. I will not be migrating that folder.");
            }
            else
            {
                if (!TryLoadXmlDocument(_currentSaml2WebConfigPath, out _currentSaml2Document))
                {
                    WriteLogError("Due to previous errors I cannot continue.");
                    return false;
                }
            }

            WriteLogInfo(_upgradeType == MigrationType.InPlace ? "Performing in-place upgrade." : "Performing migration to new installation.");
            
            // Target documents are loaded separately from the sources even when the paths match.
            // Edits to the _new documents never show up in the _current ones.
            if (string.IsNullOrEmpty(_targetMfaWebConfigPath))
            {
                WriteLogError(_targetMfaWebConfigPath + " is not set. I will not be updating that folder.");
            }
            else
            {
                if (!TryLoadXmlDocument(_targetMfaWebConfigPath, out _newMfaDocument))
                {
                    WriteLogError("Due to previous errors I cannot continue.");
                    return false;
                }
            }
            if (string.IsNullOrEmpty(_targetSaml2WebConfigPath))
            {
                WriteLogError(_targetSaml2WebConfigPath + " is not set. I will not be updating that folder.");
            }
            else
            {
                if (!TryLoadXmlDocument(_targetSaml2WebConfigPath, out _newSaml2Document))
                {
                    WriteLogError("Due to previous errors I cannot continue.");
                    return false;
                }
            }
            
            // Perform the update
            WriteLogInfo("Starting configuration sync....");
            try
            {
                // AppSettings to copy from source to both new source.
                WriteLogInfo("Syncing " + currentProductionFolder + " to " + newProductionFolder + " ...");
                WriteLogInfo("Reading " + currentProductionFolder + " - /configuration/appSettings ...");
                // appSettings are read from the MfaServer source only. The Saml2 source document
                // is not consulted for this section here.
                this.GetSectionSetting(_currentMfaDocument, AppSettingsSection, "key", "value", out var currentAppSettingsKeyValues, out var warnings);
                ShowSectionWarnings(AppSettingsSection, warnings);
                // Adds ApiServer.BaseURL and ApiServer.InternalBaseURL to the source values when
                // they are missing, so both targets receive them.
                if (!ProcessAppSettingsUrlItems(currentAppSettingsKeyValues))
                {
                    WriteLogError("Failed to process app settings update items.");
                    return false;
                }
                
                // A non-empty Connection.Database in appSettings fills the database fields and
                // locks out the appSecrets values later on.
                _databaseSettingsFoundInAppSettings = this.GetSecretsSettings(currentAppSettingsKeyValues);
                WriteLogInfo($"DatabaseFoundInAppSettings={_databaseSettingsFoundInAppSettings}");
                WriteLogInfo("Showing parameters found");
                ShowSectionInfo(AppSettingsSection, currentAppSettingsKeyValues);
                WriteLogWarning("Showing warnings for current config file");
                ShowSectionWarnings(AppSettingsSection, warnings);
                WriteLogInfo("Reading " + currentProductionFolder + " DONE");
                
                WriteLogInfo("Updating " + _targetMfaWebConfigPath + " ...");
                // Existing keys in the target are updated and new ones are added. Database keys
                // missing from the target appSettings are bypassed rather than added. Each
                // appSettings key also passes through SaveDatabaseConfig.
                UpdateSectionItems(AppSettingsSection, _newMfaDocument, currentAppSettingsKeyValues, "key", "value",  out warnings, this);
                WriteLogWarning("Showing update warnings for current config file");
                ShowSectionWarnings(AppSettingsSection, warnings);
                if (_newSaml2Document != null)
                {
                    WriteLogInfo("Updating " + _targetSaml2WebConfigPath + " ...");
                    UpdateSectionItems(AppSettingsSection, _newSaml2Document ?? _newMfaDocument, currentAppSettingsKeyValues, "key", "value",  out warnings, this);
                    WriteLogWarning("Showing update warnings for " + _targetSaml2WebConfigPath);
                    ShowSectionWarnings(AppSettingsSection, warnings);
                }
                WriteLogInfo(" Updating " + _targetMfaWebConfigPath + " DONE");
            }
            catch (Exception exception)
            {
                WriteLogError("Section /configuration/appSettings has errors. error=" + exception.Message);
                return false;
            }
            
            // appSecrets - Get the appSetting.Secrets from source 'MfaServer/web.config'.  Doing a merge here since
            // we already have database values setup from appSettings for Saml2IdP web.config.  Merging gives us
            // the ability to replace only database keys from Section to the source section.  
            try
            {
                WriteLogInfo("Reading " + currentProductionFolder + " - /configuration/appSecrets ...");
                GetSectionSetting(_currentMfaDocument, AppSecretsSection, "key", "value", out var currentAppSecretKeyValues, out var warnings);
                ShowSectionInfo(AppSecretsSection, currentAppSecretKeyValues);
                WriteLogWarning("Showing warnings for current config file");
                ShowSectionWarnings(AppSecretsSection, warnings);

                // appSecrets supply the database values only when appSettings did not. When they
                // do, the fields are refreshed from this section.
                if (!_databaseSettingsFoundInAppSettings)
                {
                    // Pull the database values from appSecrets.
                    GetSecretsSettings(currentAppSecretKeyValues);
                }
                
                // The collected values are forced into the secrets dictionary, so both targets
                // receive them wherever they were found. For example, appSettings
                // Connection.Database=AuthDb makes the target appSecrets Connection.Database
                // AuthDb.
                currentAppSecretKeyValues[DatabaseNameKey] = _databaseName;
                currentAppSecretKeyValues[ServerNameKey] = _serverName;
                currentAppSecretKeyValues[UserNameKey] = _userName;
                currentAppSecretKeyValues[PasswordKey] = _password;
                currentAppSecretKeyValues[EncIvKey] = _iv;
                currentAppSecretKeyValues[EncSalt] = _salt;
                currentAppSecretKeyValues[EncKeyType] = _keyType;
                currentAppSecretKeyValues[EncKey] = _key;
                
                WriteLogInfo("Reading " + currentProductionFolder + " DONE");
                WriteLogInfo("Updating " + _targetSaml2WebConfigPath + " ...");
                // Values are written unchanged, because only connectionStrings are rewritten.
                // These secrets appear masked in the status strings.
                UpdateSectionItems(AppSecretsSection, _newMfaDocument, 
                    currentAppSecretKeyValues, "key", "value", out warnings,this);
                WriteLogWarning("Showing warnings for current config file");
                ShowSectionWarnings(AppSecretsSection, warnings);
                if (_newSaml2Document != null)
                {
                    WriteLogInfo("Updating Saml2 " + _targetSaml2WebConfigPath + " ...");
                    UpdateSectionItems(AppSecretsSection, _newSaml2Document ?? _newMfaDocument, 
                        currentAppSecretKeyValues, "key", "value", out warnings,this);
                    WriteLogWarning("Showing update warnings for " + _targetSaml2WebConfigPath);
                    ShowSectionWarnings(AppSecretsSection, warnings);
                }
                WriteLogInfo(" Updating " + _targetSaml2WebConfigPath + " DONE");
            }
            catch (Exception exception)
            {
                WriteLogError(" - Section /configuration/appSecrets has errors. error=" + exception.Message);
                return false;
            }
            
            // SMTP - Get the mailSetting.Smtp from source 'MfaServer/web.config'
            var smtpKeyName = GetSectionKeyText(_currentMfaDocument, SmtpSection);
            UpdateSectionKeyText(_newMfaDocument ?? _currentMfaDocument, SmtpSection, smtpKeyName);

            // ConnectionStrings to copy from source.
            try
            {
                WriteLogInfo("Reading " + currentProductionFolder + " - /configuration/connectionStrings ...");
                // Connection entries are keyed by their name attribute.
                // ReplaceConnectionStringValues rewrites their values inside UpdateSectionItems.
                this.GetSectionSetting(_currentMfaDocument, ConnectionStringsSection, "name", "connectionString", out var currentConnectionStringKeyValues, out var warnings);
                WriteLogInfo("Showing parameters found");
                ShowSectionInfo(ConnectionStringsSection, currentConnectionStringKeyValues);
                WriteLogWarning("Showing warnings for current config file");
                ShowSectionWarnings(ConnectionStringsSection, warnings);
                if (currentConnectionStringKeyValues.Count == 0)
                {
                    this.GetSectionSetting(_currentMfaDocument, ConnectionStringsSection, "name", "connectionString", out currentConnectionStringKeyValues, out warnings);
                }
                WriteLogInfo("Reading " + currentProductionFolder + " DONE");
                
                WriteLogInfo("Updating " + _targetMfaWebConfigPath + " ...");
                // A new connection entry is added with providerName System.Data.EntityClient.
                // Existing entries have their connectionString replaced with the rewritten value.
                UpdateSectionItems(ConnectionStringsSection, _newMfaDocument, currentConnectionStringKeyValues, "name", "connectionString", out warnings, this);
                if (_newSaml2Document != null)
                {
                    WriteLogInfo("Updating " + _targetSaml2WebConfigPath + " ...");
                    UpdateSectionItems(ConnectionStringsSection, _newSaml2Document ?? _newMfaDocument, currentConnectionStringKeyValues, "name", "connectionString", out warnings, this);
                }
                WriteLogWarning("Showing warnings for current config file");
                ShowSectionWarnings(ConnectionStringsSection, warnings);
                WriteLogInfo(" Updating " + _currentMfaWebConfigPath + " DONE");
           
                WriteLogInfo("Updating " + currentProductionFolder + " ...");
                UpdateSectionItems(ConnectionStringsSection, _currentMfaDocument, currentConnectionStringKeyValues, "name", "connectionString", out warnings, this);
                WriteLogWarning("Showing warnings for current config file");
                ShowSectionWarnings(ConnectionStringsSection, warnings);
                
                // Do the appsettings file, it may or may not exist.
                WriteLogInfo("Updating appsettings file.");
                // The JSON file is looked up under the folder being migrated to (the current
                // production folder in place). A false result is logged inside the call and does
                // not stop the web.config steps.
                CreateNewAppSettingsJson(_upgradeType == MigrationType.InPlace ? currentProductionFolder : newProductionFolder, preview);
                
                // Preview returns before any backup or save. The JSON step above has already
                // applied the same preview rule.
                if (preview)
                {
                    WriteLogInfo(" - Preview mode is enabled. No changes will be saved to the target web.config files.");
                    return true;
                }
                
                // When not in preview mode we save our changes to the 'MfaServer/web.config'.
                // Set a a copy of the current 'Server/web.config' file as a backup before migrating.
                WriteLogInfo("Copying backup of " + _targetMfaWebConfigPath + " to " + _targetMfaWebConfigPath + "-bkup");
                // A -bkup file remaining from an earlier run is overwritten.
                File.Copy(_targetMfaWebConfigPath, _targetMfaWebConfigPath + "-bkup", true);
                // Create a new 'MFAServer/web.config' file.
                WriteLogInfo("Saving changes to " + _targetMfaWebConfigPath + "....");
                WriteLogInfo(" Saving changes to " + _targetMfaWebConfigPath + ". DONE");
                // Overwrites the target web.config with the merged document.
                this._newMfaDocument.Save(_targetMfaWebConfigPath);
                
                // Same as the 'MfaServer/web.config' where we save a copy of the current web.config to new backup
                // as the target webconfig settings arrive we are going to copy config across.
                if (_newSaml2Document != null)
                {
                    WriteLogInfo("Copying backup of  " + _targetSaml2WebConfigPath +  " to " + _targetSaml2WebConfigPath + "-bkup");
                    // Taken only when a Saml2 target was loaded, with the same backup-before-save
                    // rule as the MfaServer file.
                    File.Copy(_targetSaml2WebConfigPath, _targetSaml2WebConfigPath + "-bkup", true);
                    // Secondly we will save the current with our updates to the new 'Saml2IdP/web.config' file.
                    WriteLogInfo("Saving changes to " + _targetSaml2WebConfigPath + "....");
                    this._newSaml2Document.Save(_targetSaml2WebConfigPath ?? "");
                    WriteLogInfo(" Saving changes to " + _targetSaml2WebConfigPath + ". DONE");
                }
            }
            catch (Exception exception)
            {
                WriteLogError("Section /configuration/connectionStrings has errors. error=" + exception.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a status string (ADDING, UPDATING, BYPASSING, IGNORING or ERROR) that callers
        /// collect as warnings. Exceptions are turned into an ERROR string rather than rethrown.
        /// </summary>
        public string UpdateSectionItem(string sectionPath, XmlDocument newDocument, string xmlKeyName, string xmlKeyValueName, string keyName, string keyValue)
        {
            string success;
            try
            {
                if (newDocument.DocumentElement != null)
                {
                    // The XPath is built by string concatenation. A key containing an apostrophe
                    // makes it invalid, and the resulting exception becomes an ERROR status.
                    var doc = newDocument.DocumentElement.SelectSingleNode(sectionPath + "/add[@" + xmlKeyName + "='" + keyName + "']");
                    if (doc == null)
                    {
                        // Connection-string messages leave out the value, so credentials inside it
                        // do not reach the logs.
                        if (sectionPath.Equals(ConnectionStringsSection))
                        {
                            success = "ADDING - key=" + keyName;
                        }
                        else if (sectionPath.Equals(AppSettingsSection) && IsKeyDatabaseConfig(keyName))
                        {
                            // Database keys are never added to appSettings; they can only be
                            // updated where the target already has them. For example,
                            // Connection.Password absent in the target appSettings returns
                            // BYPASSING.
                            return "BYPASSING - key=" + keyName;
                        }
                        else
                        {
                            success = "ADDING - key=" + keyName + " value=" + GetMaskedGetKeyValue(sectionPath, keyValue);
                        }
                        var xmlElement = newDocument.CreateElement("add");
                        xmlElement.SetAttribute(xmlKeyName, keyName);
                        xmlElement.SetAttribute(xmlKeyValueName, keyValue);
                        if (sectionPath.Equals(ConnectionStringsSection))
                        {
                            // New connection entries get a providerName as a third attribute.
                            // Later runs then match the three-attribute update branch.
                            xmlElement.SetAttribute("providerName", "System.Data.EntityClient");
                        }
                        doc = newDocument.DocumentElement.SelectSingleNode(sectionPath);
                        doc?.AppendChild(xmlElement);
                    } 
                    else if (doc.Attributes is { Count: 2 }) // Should be 2 owning something like '<add key="EncKey" value=""/>'
                    {
                        success = "UPDATING - " + xmlKeyName + "=" + keyName + " to value=" + GetMaskedGetKeyValue(sectionPath, keyValue);
                        doc.Attributes[1].InnerText = keyValue;
                    } 
                    else if (doc.Attributes is { Count: 3 } && sectionPath.Equals(ConnectionStringsSection)) 
                    {
                        success = "UPDATING - " + xmlKeyName + "=" + keyName;
                        (doc.Attributes[xmlKeyValueName] ?? doc.Attributes[2]).InnerText = keyValue;
                    }
                    else
                    {
                        // Any other attribute count leaves the node unchanged, and the status says
                        // so.
                        success =  "IGNORING - " + xmlKeyName + "=" + keyName;
                    }
                }
                else
                {
                    success = "ERROR - File is missing XML body. newDocument.DocumentElement == null";
                }
            }
            catch (Exception e)
            {
                success = "ERROR - Setting " + xmlKeyName + "=" + keyName + " to value=" + GetMaskedGetKeyValue(sectionPath, keyValue) +  ". error=" + e.Message;
            }
            return success;
        }
        
        public string GetSectionKeyText(XmlDocument configDocument, string sectionPath)
        {
            // Returns the section's inner XML, or an empty string when there is no root or no
            // matching section.
            if (configDocument.DocumentElement == null)
            {
                return string.Empty;
            }
            var sectionNode = configDocument.DocumentElement.SelectSingleNode(sectionPath);
            if (sectionNode != null)
            {
                return sectionNode.InnerXml;
            }
            return string.Empty; 
        }
        
        public bool UpdateSectionKeyText(XmlDocument newDocument, string sectionPath, string nodeValue)
        {
            // Replaces all child content of the section with the given XML text. It returns false
            // when there is no root or no section, and a malformed string makes the InnerXml
            // setter throw.
            if (newDocument.DocumentElement != null)
            {
                var sectionNode = newDocument.DocumentElement.SelectSingleNode(sectionPath);
                if (sectionNode == null)
                {
                    return false;
                }
                sectionNode.InnerXml = nodeValue;
                return true;
            }
            return false;
        }
        
        private void UpdateSectionItems(string sectionPath, XmlDocument newConfigDocument, 
            Dictionary<string, string> sectionConfig, string xmlKeyName, string xmlKeyValueName, out List<string> warnings,
            WebConfigMigrationHelper helper)
        {
            // One status string is added per dictionary entry. Callers print the list and clear it
            // through ShowSectionWarnings.
            warnings = new List<string>();
            foreach (var keyValue in sectionConfig)
            {
                // Update the keyValue.value with using replacements found in Settings
                var configValueUpdated = keyValue.Value;
                // Only connectionStrings values are rewritten with the collected database values.
                // Other sections are written as given.
                if (sectionPath.Equals(ConnectionStringsSection))
                {
                    configValueUpdated = ReplaceConnectionStringValues(keyValue.Value);
                }
                // The update runs on the helper argument. The callers in this class pass this.
                warnings.Add(helper.UpdateSectionItem(sectionPath, newConfigDocument, xmlKeyName, xmlKeyValueName, keyValue.Key, configValueUpdated));
                WriteLogInfo("Section " + sectionPath  + " key=" + keyValue.Key + ".");
                
                // Copy over the database configuration to this class.  AppSettings is prioritized.
                if (sectionPath.Equals(AppSecretsSection) && !_databaseSettingsFoundInAppSettings || 
                    sectionPath.Equals(AppSettingsSection))
                {
                    SaveDatabaseConfig(keyValue.Key, keyValue.Value);
                }
            }
        }
        
        /// <summary>
        /// Copies a recognised database or encryption key into its field and returns true. Any
        /// other key, including Connection.ConnectionType, returns false and changes nothing.
        /// </summary>
        private bool SaveDatabaseConfig(string key, string keyValue)
        {
            var success = true;
            switch (key)
            {
                case DatabaseNameKey:
                    _databaseName = keyValue;
                    break;
                case ServerNameKey:
                    _serverName = keyValue;
                    break;
                case UserNameKey:
                    _userName = keyValue;
                    break;
                case PasswordKey:
                    _password = keyValue;
                    break;
                case EncIvKey:
                    _iv = keyValue;
                    break;
                case EncSalt:
                    _salt = keyValue;
                    break;
                case EncKeyType:
                    _keyType = keyValue;
                    break;
                case EncKey:
                    _key = keyValue;
                    break;
                default:
                    success = false;
                    break;
            }
            return success;
        }

        /// <summary>
        /// The set of keys that UpdateSectionItem refuses to add to appSettings. It includes
        /// Connection.ConnectionType, which SaveDatabaseConfig does not store.
        /// </summary>
        private static bool IsKeyDatabaseConfig(string key)
        {
            return 
                key.Equals(DatabaseNameKey) ||
                key.Equals(ServerNameKey) ||
                key.Equals(UserNameKey) ||
                key.Equals(PasswordKey) ||
                key.Equals(EncIvKey) ||
                key.Equals(EncSalt) ||
                key.Equals(EncKeyType) ||
                key.Equals(EncSalt) ||
                key.Equals(ConnectionType) ||
                key.Equals(EncKey);
        }

        private string ReplaceConnectionStringValues(string connectionStringValue)
        {
            // Parses a connection string into lowercase key/value pairs, swaps in the collected
            // values, and rebuilds it. For example, "Data Source=x;Initial Catalog=old;Integrated
            // Security=True" with _serverName db1 and _databaseName AuthDb gives "data
            // source=db1;initial catalog=AuthDb;integrated security=True". A quoted value, which
            // may hold '=' or ';', stays whole and is quoted again where it needs it. Only the
            // exact keys in the constants match, so aliases such as "server" or "database" are
            // left alone.
            var configPairs = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = connectionStringValue };
            // The inner string of an entity-style connection string gets the same values.
            if (configPairs.ContainsKey("provider connection string"))
            {
                configPairs["provider connection string"] = ReplaceConnectionStringValues(configPairs["provider connection string"].ToString());
            }

            // A value is replaced only when its key already appears. Nothing is added, and an
            // empty field value replaces the old one with an empty string.
            if (configPairs.ContainsKey(ConfigConnectionStringDatabaseNameKey))
            {
                configPairs[ConfigConnectionStringDatabaseNameKey] = _databaseName;
            }
            
            if (configPairs.ContainsKey(ConfigConnectionStringServerNameKey))
            {
                configPairs[ConfigConnectionStringServerNameKey] = _serverName;
            }
            
            if (configPairs.ContainsKey(ConfigConnectionStringUserNameKey))
            {
                configPairs[ConfigConnectionStringUserNameKey] = _userName;
            }
            
            if (configPairs.ContainsKey(ConfigConnectionStringPasswordKey))
            {
                configPairs[ConfigConnectionStringPasswordKey] = _password;
            }
            
            // The pairs are rejoined with ';' and no trailing separator. Keys come back lowercased
            // and without surrounding spaces.
            return configPairs.ConnectionString;
        }

        private bool TryLoadXmlDocument(string filePath, out XmlDocument xmlDocument)
        {
            // The out document is always created, so callers get a non-null document even on
            // failure. A null XmlResolver means external resources referenced by the file are not
            // fetched.
            xmlDocument = new XmlDocument { XmlResolver = null };
            try
            {
                xmlDocument.Load(filePath);
            }
            catch (Exception e)
            {
                // Load failures are logged at Info level. Callers log the error that follows.
                WriteLogInfo("Cannot load " + filePath + " error=" + e.Message);
                return false;
            }

            // A document that parsed but has no root element is treated as a failed load.
            if (xmlDocument.DocumentElement == null)
            {
                WriteLogInfo(filePath + " has no root element.");
                return false; 
            }
            return true;
        }
    }
}
