using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Services;
using SysteUpdateApp;
using Xunit;

// Tests that show forms answer them through timers that look at every open form, and Mono's
// WinForms does not run two message loops at once: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SystemUpdateAppCore.Tests
{
    /// <summary>The upgrade's SQL connection dialog, shown by WinFormsDialogService against the stand-in (needs a display: xvfb-run).</summary>
    public class SqlConnectionDialogTests
    {
        [Fact]
        public void ReadsWebConfigRefusesWrongPasswordAndReturnsTestedConnection()
        {
            var db = StandIn.Database("CREATE TABLE T (Id INT)");
            var production = Sample.Installation(Sample.NewFolder(), "PelreZa", StandIn.Server, db);
            var webConfig = Path.Combine(production, "MfaServer", "web.config");
            File.WriteAllText(webConfig, File.ReadAllText(webConfig).Replace("value=\"u\"", $"value=\"{StandIn.Login}\"").Replace("value=\"p\"", $"value=\"{StandIn.Password}\""));
            var shown = new List<string>();
            var tested = new List<bool>();
            using (var parent = new Form())
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            using (var closer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                parent.Handle.ToInt64();
                var busy = false;
                timer.Tick += (s, e) =>
                {
                    var forms = Application.OpenForms.Cast<Form>().ToList();
                    var dialog = forms.OfType<SqlServerConnectionDialog>().FirstOrDefault();
                    if (dialog == null || busy)
                        return;
                    busy = true;
                    shown.AddRange(new[] { dialog.Server, dialog.Database, dialog.Username });
                    dialog.UseWindowsAuthentication = false;
                    foreach (var password in new[] { "wrong", StandIn.Password })
                    {
                        dialog.Password = password;
                        ((Button)dialog.Controls.Find("buttonBuild", true).Single()).PerformClick();
                        tested.Add(dialog.Connection);
                    }
                    ((Button)dialog.Controls.Find("buttonOk", true).Single()).PerformClick();
                };
                // Mono does not raise a timer again while its Tick runs: a second one answers the message box after each test.
                closer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != parent && !(f is SqlServerConnectionDialog)).ToList().ForEach(f => f.DialogResult = DialogResult.OK);
                timer.Start();
                closer.Start();
                var task = new WinFormsDialogService(new TestLogger(), parent).ShowSqlConnectionDialogAsync(new UpgradeDialogResult(), new UpdateContext { CurrentProductionFolder = production });
                while (!task.Wait(10))
                    Application.DoEvents();

                Assert.Equal(new[] { StandIn.Server, db, StandIn.Login }, shown);
                Assert.Equal(new[] { false, true }, tested);
                Assert.True(task.Result.IsConnected);
                Assert.Contains($"Database={db};User Id={StandIn.Login};Password={StandIn.Password};", task.Result.ConnectionString);
            }
        }
    }
}
