using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ConfigurationManagementLib;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Services;

// Tests that show forms answer them through timers that look at every open form, and Mono's
// WinForms does not run two message loops at once: the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SystemUpdateAppCore.Tests
{
    /// <summary>Sample installations in a temp folder, and the logger and dialogs the operations talk to.</summary>
    internal static class Sample
    {
        public static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "sua-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static string WebConfig(string server, string database) =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n" +
            "  <appSettings><add key=\"Authorization.ServerURL\" value=\"https://h/AuthServer/\"/><add key=\"FIDO2.AllowTemporaryOTP\" value=\"FALSE\"/></appSettings>\n" +
            $"  <appSecrets><add key=\"Connection.Database\" value=\"{database}\"/><add key=\"Connection.Server\" value=\"{server}\"/>" +
            "<add key=\"Connection.Username\" value=\"u\"/><add key=\"Connection.Password\" value=\"p\"/>" +
            "<add key=\"System.Key\" value=\"k\"/><add key=\"System.IV\" value=\"iv\"/><add key=\"System.Salt\" value=\"s\"/></appSecrets>\n" +
            $"  <connectionStrings><add name=\"MFA\" connectionString=\"data source={server};initial catalog={database};uid=u;pwd=p\" providerName=\"System.Data.EntityClient\"/></connectionStrings>\n" +
            "</configuration>\n";

        /// <summary>An installation folder with MfaServer and Saml2Idp web.config files.</summary>
        public static string Installation(string parent, string name, string server, string database)
        {
            var root = Path.Combine(parent, name);
            foreach (var site in new[] { "MfaServer", "Saml2Idp" })
            {
                Directory.CreateDirectory(Path.Combine(root, site));
                File.WriteAllText(Path.Combine(root, site, "web.config"), WebConfig(server, database));
            }
            return root;
        }
    }

    internal class TestLogger : ILogger
    {
        public List<string> Lines { get; } = new List<string>();
        public void LogInfo(string message) => Add("INFO " + message);
        public void LogError(string message) => Add("ERROR " + message);
        public void LogWarning(string message) => Add("WARN " + message);
        public void WriteFormattedLog(string message, WebConfigMigrationHelper.Level level) => Add(level + " " + message);
        private void Add(string line) { lock (Lines) Lines.Add(line); }
    }

    /// <summary>Answers the dialogs: the package the user picks and whether they confirm.</summary>
    internal class TestDialogs : IDialogService
    {
        public UpgradeDialogResult Package { get; set; }
        public bool Confirm { get; set; } = true;
        public SqlConnectionResult Sql { get; set; }
        public List<string> Errors { get; } = new List<string>();

        public Task<UpgradeDialogResult> ShowUpgradeDialogAsync() => ShowUpgradeDialogAsync("");
        public Task<UpgradeDialogResult> ShowUpgradeDialogAsync(string dialogTitle) => Task.FromResult(Package);
        public Task<bool> ShowTaskSummaryAsync(UpgradeDialogResult upgradeResult, bool dbUpgradeFileExists) => Task.FromResult(Confirm);
        public Task<SqlConnectionResult> ShowSqlConnectionDialogAsync(UpgradeDialogResult upgradeResult, UpdateContext context) => Task.FromResult(Sql);
        public Task<bool> ShowConfirmationAsync(string message, string title) => Task.FromResult(Confirm);
        public void ShowError(string message, string title = "Error") => Errors.Add(title + ": " + message);
        public void ShowWarning(string message, string title = "Warning") => Errors.Add(title + ": " + message);
        public void ShowInformation(string message, string title = "Information") { }
    }
}
