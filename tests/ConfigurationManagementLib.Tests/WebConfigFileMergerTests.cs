using System.IO;
using Xunit;

namespace ConfigurationManagementLib.Tests
{
    public class WebConfigFileMergerTests
    {
        [Fact]
        public void MergesAppSettingsAndConnectionStringsIntoTarget()
        {
            var dir = Sample.Temp();
            string source = Path.Combine(dir, "source.config"), target = Path.Combine(dir, "target.config");
            File.WriteAllText(source, Sample.Config("<clear/><remove key='Site.Theme'/><add key='Site.Name' value='Prod'/><add key='Connection.Database' value='AuthDb'/>", "",
                "<clear/><add name='MFA' connectionString='Data Source=db1'/><add name='FIDOMDS' connectionString='Data Source=db2'/>"));
            File.WriteAllText(target, Sample.Config("<add key='Site.Name' value='Default'/><add key='Site.Theme' value='Dark'/>", "<add key='Connection.Database' value='NewDb'/>"));

            WebConfigFileMerger.MergeWebConfig(source, target);

            string Value(string xpath) => Sample.Value(target, xpath);
            Assert.Equal("Prod", Value("//appSettings/add[@key='Site.Name']/@value"));
            Assert.Equal("AuthDb", Value("//appSettings/add[@key='Connection.Database']/@value"));
            Assert.Equal("NewDb", Value("//appSecrets/add[@key='Connection.Database']/@value"));
            Assert.Equal("Data Source=db1", Value("//connectionStrings/add[@name='MFA']/@connectionString"));
            Assert.Equal("Data Source=db2", Value("//connectionStrings/add[@name='FIDOMDS']/@connectionString"));
            // remove and clear entries are not merged as adds.
            Assert.Equal("Dark", Value("//appSettings/add[@key='Site.Theme']/@value"));
            Assert.Equal(0, new System.Xml.XPath.XPathDocument(target).CreateNavigator().Select("//add[@key='' or @name='']").Count);
        }
    }
}
