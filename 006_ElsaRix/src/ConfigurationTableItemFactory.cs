/*
 * Static shortcuts that create ConfigurationTableItem objects from a key and default value, fixing
 * data type, scope and category per kind: connection-string items in database scope and category,
 * and string items in system scope with the security category.
 */
using ElsaRix.Configuration.LegacyMfaServer;
public static class ConfigurationTableItemFactory
{
    // Database connection configs
    public static ConfigurationTableItem CreateDatabaseConfig(string key, string defaultValue)
    {
        return new ConfigurationTableItem
        {
            ConfigKey = key,
            DataType = ConfigDataType.ConnectionString,
            Scope = ConfigScope.Database,
            Category = ConfigCategory.Database,
            DefaultValue = defaultValue
        };
    }
    
    // Security configs
    public static ConfigurationTableItem CreateSecurityConfig(string key, string defaultValue)
    {
        return new ConfigurationTableItem
        {
            ConfigKey = key,
            DataType = ConfigDataType.String,
            Scope = ConfigScope.System,
            Category = ConfigCategory.Security,
            DefaultValue = defaultValue
        };
    }
}
