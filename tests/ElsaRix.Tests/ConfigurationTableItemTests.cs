using ElsaRix.Configuration.LegacyMfaServer;
using Xunit;

namespace ElsaRix.Tests
{
    public class ConfigurationTableItemTests
    {
        [Fact]
        public void BuilderAndFactoryMakeConfigurationItems()
        {
            var built = new ConfigurationTableItemBuilder().WithKey("System.Key").WithDataType(ConfigDataType.String).WithMaxLength(64).Build();
            Assert.Equal("System.Key", built.ConfigKey);
            Assert.Equal(ConfigDataType.String, built.DataType);
            Assert.Equal(64, built.MaxLength);

            var db = ConfigurationTableItemFactory.CreateDatabaseConfig("Connection.Server", "localhost");
            Assert.Equal(ConfigDataType.ConnectionString, db.DataType);
            Assert.Equal(ConfigScope.Database, db.Scope);
            Assert.Equal(ConfigCategory.Database, db.Category);
            Assert.Equal("localhost", db.DefaultValue);

            var security = ConfigurationTableItemFactory.CreateSecurityConfig("System.Salt", "");
            Assert.Equal(ConfigScope.System, security.Scope);
            Assert.Equal(ConfigCategory.Security, security.Category);
        }
    }
}
