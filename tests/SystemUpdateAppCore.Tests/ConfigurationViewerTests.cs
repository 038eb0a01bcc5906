using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ConfigurationManagementLib;
using Xunit;

namespace SystemUpdateAppCore.Tests
{
    /// <summary>
    /// The configuration viewer's logic on a sample installation. These tests create WinForms
    /// controls, so under Mono they need a display (run them under xvfb-run).
    /// </summary>
    public class ConfigurationViewerTests
    {
        private readonly string _production = Sample.Installation(Sample.NewFolder(), "PelreZa", "srv", "Db");
        private string WebConfigPath => Path.Combine(_production, "MfaServer", "web.config");

        private static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

        private static DataGridView Grid(ConfigurationViewerDialog viewer) => (DataGridView)Call(viewer, "GetGridView");

        private static DataGridViewRow Row(DataGridView grid, string key) =>
            grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Config Key"].Value == key);

        /// <summary>Answers the next message box the viewer shows with the given button.</summary>
        private static Timer Answer(DialogResult answer)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => !(f is ConfigurationViewerDialog)).ToList())
                    form.DialogResult = answer;
            };
            timer.Start();
            return timer;
        }

        private string Setting(string section, string key)
        {
            var doc = new XmlDocument();
            doc.Load(WebConfigPath);
            return string.Join("|", doc.SelectNodes($"/configuration/{section}/add[@key='{key}']/@value").Cast<XmlNode>().Select(n => n.Value));
        }

        [Fact]
        public void LoadsFiltersEditsSavesAndExportsValues()
        {
            using (var viewer = new ConfigurationViewerDialog(_production, new WebConfigMigrationHelper()))
            {
                viewer.Show();
                var grid = Grid(viewer);
                Assert.True(grid.Columns["Config Key"].ReadOnly && !grid.Columns["Current Value"].ReadOnly && !grid.Columns["Scope"].Visible);
                Assert.Equal("srv", Row(grid, "Connection.Server").Cells["Current Value"].Value);
                Assert.Equal("***MASKED***", Row(grid, "System.Key").Cells["Current Value"].Value);

                viewer.Controls.Find("txtFilter", true).OfType<TextBox>().Single().Text = "Temporary OTP";
                var table = (DataTable)grid.DataSource;
                Assert.Equal(new[] { "FIDO2.AllowTemporaryOTP", "FIDO2.AllowTemporaryOTPLength" }, table.DefaultView.Cast<DataRowView>().Select(r => (string)r["Config Key"]).OrderBy(k => k));
                viewer.Controls.Find("txtFilter", true).OfType<TextBox>().Single().Text = "";

                Row(grid, "FIDO2.AllowTemporaryOTP").Cells["Current Value"].Value = "yes";
                Assert.Equal("TRUE", Row(grid, "FIDO2.AllowTemporaryOTP").Cells["Current Value"].Value);

                using (Answer(DialogResult.OK))
                    Call(viewer, "SaveConfigurationChanges");
                var export = Path.Combine(_production, "export.csv");
                Call(viewer, "ExportConfiguration", export);

                Assert.Contains("\"FIDO2 Allow Temporary OTP\",\"FIDO2.AllowTemporaryOTP\",\"TRUE\"", File.ReadAllText(export));
            }
            Assert.Equal("TRUE", Setting("appSettings", "FIDO2.AllowTemporaryOTP"));
            // Each value goes back to the section it was read from, and to no other.
            Assert.Equal("", Setting("appSecrets", "Authorization.ServerURL"));
            Assert.Equal("srv", Setting("appSecrets", "Connection.Server"));
            Assert.Single(File.ReadAllLines(WebConfigPath), l => l.Contains("connectionString="));
            Assert.Equal("k", Setting("appSecrets", "System.Key"));
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(WebConfigPath), "web.config.backup.*"));
        }

        [Fact]
        public void ClearedValueIsRemovedWhenTheUserSaysYes()
        {
            using (var viewer = new ConfigurationViewerDialog(_production, new WebConfigMigrationHelper()))
            {
                viewer.CreateControl();
                Row(Grid(viewer), "Authorization.ServerURL").Cells["Current Value"].Value = "";
                using (Answer(DialogResult.Yes))
                    Call(viewer, "SaveConfigurationChanges");
            }
            Assert.Equal("", Setting("appSettings", "Authorization.ServerURL"));
            Assert.Equal("FALSE", Setting("appSettings", "FIDO2.AllowTemporaryOTP"));
        }

        [Theory]
        [InlineData("bit", " No ", true, "FALSE")]
        [InlineData("bit", "on", false, "on")]
        [InlineData("int", "1,000", false, "1,000")]
        [InlineData("tinyint", "256", false, "256")]
        [InlineData("varchar(3)", "abcd", false, "abcd")]
        public void ValuesAreCheckedAgainstTheirDataType(string dataType, string value, bool valid, string stored)
        {
            using (var viewer = new ConfigurationViewerDialog(_production, new WebConfigMigrationHelper()))
            {
                var args = new object[] { value, dataType, "P", null };
                Assert.Equal(valid, Call(viewer, "ValidateAndNormalizeValue", args));
                Assert.Equal(stored, args[0]);
            }
        }
    }
}
