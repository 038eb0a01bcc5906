namespace ElsaRix.Configuration.LegacyMfaServer
{
    public enum ConfigDataType
    {
        String,
        ConnectionString
    }

    public enum ConfigScope
    {
        System,
        Database
    }

    public enum ConfigCategory
    {
        Database,
        Security
    }

    /// <summary>
    /// One configuration setting: its key, type, limits, where it applies and its default.
    /// </summary>
    public class ConfigurationTableItem
    {
        public string ConfigKey { get; set; }
        public ConfigDataType DataType { get; set; }
        public int MaxLength { get; set; }
        public ConfigScope Scope { get; set; }
        public ConfigCategory Category { get; set; }
        public string DefaultValue { get; set; }
    }
}
