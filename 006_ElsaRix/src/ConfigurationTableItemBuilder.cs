/*
 * Fluent builder that fills one ConfigurationTableItem: each With method sets a field on the same
 * instance and returns the builder for chaining.
 */
using ElsaRix.Configuration.LegacyMfaServer;
public class ConfigurationTableItemBuilder
{
    private readonly ConfigurationTableItem _item = new ConfigurationTableItem();

    public ConfigurationTableItemBuilder WithKey(string key)
    {
        _item.ConfigKey = key;
        return this;
    }
    
    public ConfigurationTableItemBuilder WithDataType(ConfigDataType dataType)
    {
        _item.DataType = dataType;
        return this;
    }
    
    public ConfigurationTableItemBuilder WithMaxLength(int maxLength)
    {
        _item.MaxLength = maxLength;
        return this;
    }
    
    /// <summary>
    /// Returns the held instance itself, so repeated Build calls give one object.
    /// </summary>
    public ConfigurationTableItem Build()
    {
        return _item;
    }
}
