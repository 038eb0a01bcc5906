/*
 * Shows the update workflow's Windows Forms dialogs and message boxes, all owned by one parent
 * form. Each async method starts a pool thread with Task.Run, which then marshals the dialog onto
 * the form's UI thread through Invoke and blocks until it closes. The outcome comes back through a
 * local variable captured by the lambda. The message-box methods are synchronous and call
 * themselves again through Invoke when used off the UI thread. The SQL connection dialog is
 * pre-filled from the production web.config, and the task summary dialog receives a fixed six-item
 * list.
 */
using System;
using System.IO;
using ConfigurationManagementLib;
using SystemUpdateAppCore;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Services;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace SystemUpdateAppCore.Services
{
    public class WinFormsDialogService : IDialogService
    {
        /********************************************************/
        //Constants
        /********************************************************/

        //DB update file
        private const string UPDATE_DB_FILE = "mfa_db_update.sql";

        /********************************************************/
        //Private Member Variables
        /********************************************************/

        private ILogger m_Logger = null;
        /// <summary>
        /// Owns every dialog and is the control whose Invoke moves work onto the UI thread. It must
        /// be non-null, and Control.Invoke throws InvalidOperationException if this form's window
        /// handle has not yet been created.
        /// </summary>
        private Form m_ParentForm = null;

        //----------------------------------------------------------------//
        //Constructors & Destructor
        //----------------------------------------------------------------//

        public WinFormsDialogService(
            ILogger logger,
            Form parentForm)
        {
            m_Logger = logger;
            m_ParentForm = parentForm;
        }

        /********************************************************/
        //Member Functions
        /********************************************************/

        public Form GetParentForm()
        {
            // Returns the same form that serves as dialog owner and Invoke target.
            return m_ParentForm;
        }

        /// <summary>
        /// Show the dialog for selecting InPlace update settings
        /// </summary>
        /// <returns></returns>
        public async Task<UpgradeDialogResult?> ShowUpgradeDialogAsync()
        {
            // Supplies the default title and otherwise behaves exactly like the titled overload.
            return await ShowUpgradeDialogAsync("Select Package Source");
        }

        /// <summary>
        /// Show the dialog for selecting InPlace update settings (with custom title)
        /// </summary>
        /// <param name="dialogTitle">Custom title for the dialog</param>
        /// <returns></returns>
        public async Task<UpgradeDialogResult?> ShowUpgradeDialogAsync(string dialogTitle)
        {
            // Task.Run moves the wait off the caller's thread. The inner Invoke then runs the
            // dialog on the UI thread and blocks this pool thread until the dialog closes.
            var upgradeResult = await Task.Run<UpgradeDialogResult?>(() =>
            {

                // Stays null unless the user confirms with OK, so a null return means the
                // selection was cancelled or closed.
                UpgradeDialogResult? result = null;

                m_ParentForm.Invoke(new Action(() =>
                {

                    // The using declaration disposes the dialog when the Invoke lambda ends, which
                    // is after its three selections have been copied into the result.
                    using var dlgGetUpgradeFile = new GetUpgradeFilePathDialog(dialogTitle);
                    // Passing the parent form as owner makes the dialog modal over it.
                    if (dlgGetUpgradeFile.ShowDialog(m_ParentForm) == DialogResult.OK)
                    {
                        result = new UpgradeDialogResult
                        {
                            UpgradeSourcePath = dlgGetUpgradeFile.UpgradeSourcePath,
                            DestinationFolderPath = dlgGetUpgradeFile.DestinationFolderPath,
                            SelectedSourceType = dlgGetUpgradeFile.SelectedSourceType
                        };

                        // Log the final selections
                        m_Logger.LogInfo($"Upgrade Source: {result.UpgradeSourcePath} | " +
                                           $"Package Folder: {result.DestinationFolderPath} | " +
                                           $"Source Type: {result.SelectedSourceType}");
                    }
                    else
                    {
                        m_Logger.LogWarning("Package selection cancelled by user.");
                    }

                }));

                return result;

            });

            return upgradeResult;
        }

        //----------------------------------------------------------------//

        /// <summary>
        /// Show the task summary
        /// </summary>
        /// <param name="upgradeResult">The upgrade configuration result containing source path, destination path, and source type</param>
        /// <param name="dbUpgradeFileExists">Whether the database upgrade file exists in the upgrade source path</param>
        /// <returns></returns>
        public async Task<bool> ShowTaskSummaryAsync(UpgradeDialogResult upgradeResult, bool dbUpgradeFileExists)
        {
            // Uses the same Task.Run plus Invoke pattern as the upgrade dialog. It returns true
            // only when the summary dialog closes with OK.
            bool userConfirmed = await Task.Run(() =>
            {
                bool userConfirmed = false;

                // The summary items are built on the UI thread from the three fields of the chosen
                // upgrade result plus the caller's flag saying whether the database file was
                // found.
                m_ParentForm.Invoke(new Action(() =>
                {
                    // Generate task summary items for In-Place Update using extracted method
                    // Pass dbUpgradeFileExists to determine if database upgrade file is checked
                    var taskSummaryItems = GetInPlaceUpdateTaskSummary(upgradeResult.UpgradeSourcePath, upgradeResult.DestinationFolderPath, upgradeResult.SelectedSourceType, dbUpgradeFileExists);

                    // Invoke the task summary dialog
                    using var dlgTaskSummary = new TaskSummaryDialog(taskSummaryItems);
                    userConfirmed = (dlgTaskSummary.ShowDialog(m_ParentForm) == DialogResult.OK);

                }));

                return userConfirmed;
            });

            return userConfirmed;
        }

        /// <summary>
        /// Show the database connection dialog
        /// </summary>
        /// <param name="upgradeResult">The upgrade configuration result containing source type and destination path</param>
        /// <param name="context">The update context containing production folder information</param>
        /// <returns></returns>
        public async Task<SqlConnectionResult?> ShowSqlConnectionDialogAsync(UpgradeDialogResult upgradeResult, UpdateContext context)
        {
            // Get database connection details for In-Place Update

            // Show the SQL Server Connection dialog
            var sqlConResult = await Task.Run<SqlConnectionResult?>(() =>
            {

                // Stays null unless the dialog closes with OK and also reports an established
                // connection.
                SqlConnectionResult? result = null;

                m_ParentForm.Invoke(new Action(() =>
                {

                    // Check if database connection detail is accessible
                    var webConfigMigrationHelper = new WebConfigMigrationHelper
                    {
                        WriteFormattedLog = m_Logger.WriteFormattedLog
                    };

                    // The helper's WriteFormattedLog was pointed at this service's logger just
                    // above, so the helper's own messages land in the same log.
                    m_Logger.LogInfo("Reading existing database connection details from production web.config");

                    // Check the production web.config for database connection detail
                    try
                    {
                        // A production folder of D:\Prod, for example, resolves to
                        // D:\Prod\MfaServer\web.config. A missing file or malformed XML makes Load
                        // throw, and the catch below turns that into a warning. The dialog is
                        // still shown afterwards.
                        var productionWebConfigPath = Path.Combine(context.CurrentProductionFolder, "MfaServer", "web.config");
                        var productionWebConfigDoc = new XmlDocument();
                        productionWebConfigDoc.Load(productionWebConfigPath);

                        // Records whether either section yielded settings. appSecrets is read
                        // first, and appSettings only when appSecrets is absent or its entries
                        // gave no settings.
                        var sqlServerSettingFound = false;

                        // First try to find the database setting in the appSecrets section
                        if (webConfigMigrationHelper.GetSectionSetting(
                                                        productionWebConfigDoc,
                                                        "/configuration/appSecrets",
                                                        "key",
                                                        "value",
                                                        out var secrets,
                                                        out _))
                        {
                            // The boolean result decides whether the appSettings section is tried
                            // next.
                            sqlServerSettingFound = webConfigMigrationHelper.GetSecretsSettings(secrets);

                            m_Logger.LogInfo($"Found database settings in appSecrets section: {sqlServerSettingFound}");
                        }

                        // If not found in appSecrets, check appSettings
                        if (!sqlServerSettingFound)
                        {
                            if (webConfigMigrationHelper.GetSectionSetting(
                                                            productionWebConfigDoc,
                                                            "/configuration/appSettings",
                                                            "key",
                                                            "value",
                                                            out var settings,
                                                            out _))
                            {
                                sqlServerSettingFound = webConfigMigrationHelper.GetSecretsSettings(settings);

                                m_Logger.LogInfo($"Found database settings in appSettings section: {sqlServerSettingFound}");
                            }
                        }

                        if (sqlServerSettingFound)
                        {
                            m_Logger.LogInfo($"Extracted connection details - Server: {webConfigMigrationHelper.ServerName}, Database: {webConfigMigrationHelper.DatabaseName}, User: {webConfigMigrationHelper.UserName}");
                        }
                        else
                        {
                            m_Logger.LogWarning("Could not find database connection details in web.config");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        m_Logger.LogWarning("Error reading web.config: " + ex.Message);
                    }

                    // Show dialog with pre-populated fields
                    using var dlgSqlConnect = new SysteUpdateApp.SqlServerConnectionDialog
                    {
                        Server = webConfigMigrationHelper.ServerName ?? string.Empty,
                        Database = webConfigMigrationHelper.DatabaseName ?? string.Empty,
                        Username = webConfigMigrationHelper.UserName ?? string.Empty,
                        Password = webConfigMigrationHelper.Password ?? string.Empty
                    };

                    // The ?? fallbacks above turn every helper value that is still null into an
                    // empty string, so the dialog gets blank fields rather than nulls, for example
                    // after a failed web.config read.
                    if (dlgSqlConnect.ShowDialog(m_ParentForm) == DialogResult.OK)
                    {
                        // Pressing OK is not enough. A result is created only when the dialog's
                        // Connection flag is also true, which is why IsConnected in the result is
                        // always true.
                        if (dlgSqlConnect.Connection)
                        {
                            result = new SqlConnectionResult
                            {
                                ConnectionString = dlgSqlConnect.ConnectionString,
                                IsConnected = dlgSqlConnect.Connection
                            };

                            m_Logger.LogInfo("SQL connection established successfully");
                        }
                        else
                        {
                            // OK without a connection returns null, the same as a cancel. Only the
                            // log tells these two cases apart.
                            m_Logger.LogError("SQL Server connection was not established. Aborting update.");
                        }
                    }
                    else
                    {
                        m_Logger.LogWarning("Database connection cancelled by user.");
                    }

                }));

                return result;

            });

            return sqlConResult;

        }

        //----------------------------------------------------------------//

        public async Task<bool> ShowConfirmationAsync(string message, string title)
        {
            // Runs a Yes/No question box on the UI thread through Invoke. Only Yes gives true; any
            // other result gives false.
            var yesNoResult = await Task.Run(() =>
            {
                var result = false;

                m_ParentForm.Invoke(new Action(() =>
                {
                    // Passing the parent form as owner makes the box modal over it.
                    var dlgResult = MessageBox.Show(
                        m_ParentForm,
                        message,
                        title,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question
                    );

                    result = (dlgResult == DialogResult.Yes);

                }));

                return result;
            });

            return yesNoResult;
        }

        public void ShowError(string message, string title = "Error")
        {
            // When called from a worker thread, the method re-enters itself on the UI thread
            // through Invoke, where InvokeRequired is false and the box is shown. Invoke blocks
            // the caller until the box is dismissed, and the return prevents a second box on the
            // original thread.
            if (m_ParentForm.InvokeRequired)
            {
                m_ParentForm.Invoke(new Action(() =>
                {
                    ShowError(message, title);
                }));
                return;
            }

            MessageBox.Show(
                m_ParentForm,
                message,
                title,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error
            );
        }

        public void ShowWarning(string message, string title = "Warning")
        {
            // Uses the same thread-marshalling pattern as ShowError, with a warning icon.
            if (m_ParentForm.InvokeRequired)
            {
                m_ParentForm.Invoke(new Action(() =>
                {
                    ShowWarning(message, title);
                }));
                return;
            }

            MessageBox.Show(
                m_ParentForm,
                message,
                title,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        public void ShowInformation(string message, string title = "Information")
        {
            // Uses the same thread-marshalling pattern again, with an information icon.
            if (m_ParentForm.InvokeRequired)
            {
                m_ParentForm.Invoke(new Action(() =>
                {
                    ShowInformation(message, title);
                }));
                return;
            }

            MessageBox.Show(
                m_ParentForm,
                message,
                title,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information
            );
        }

        /********************************************************/
        //Private Functions
        /********************************************************/

        /// <summary>
        /// Generate task summary items for In-Place Update pre-execution validation
        /// </summary>
        /// <param name="upgradeSourcePath">Path to upgrade source files</param>
        /// <param name="destinationFolderPath">Destination path for production folder</param>
        /// <param name="sourceType">Type of source (Installation Manager Package, Source Code, or Manual Update)</param>
        /// <param name="dbUpgradeFileExists">Whether the database upgrade file exists in the upgrade source path</param>
        /// <returns>List of task summary items for display in TaskSummaryDialog</returns>
        private static List<TaskSummaryItem> GetInPlaceUpdateTaskSummary(string upgradeSourcePath, string destinationFolderPath, GetUpgradeFilePathDialog.SourceType sourceType, bool dbUpgradeFileExists)
        {
            // Builds six fixed items in this order. Only backup and verify have CheckboxUpdatable
            // set to true, verify starts unchecked, and dbupgrade is checked only when the
            // database file was found.
            List<TaskSummaryItem> items = new List<TaskSummaryItem>
            {
                // Available tasks that user can enable/disable
                new TaskSummaryItem
                {
                    // Each Id is a plain string key for its task. With dbUpgradeFileExists false,
                    // for example, the dbupgrade item is unchecked, has status Missing and reads
                    // File 'mfa_db_update.sql' present: False, because a bool interpolates as True
                    // or False.
                    Id = "backup",
                    Checked = true, // Default enabled - recommended
                    CheckboxUpdatable = true, // Power user can uncheck
                    TaskName = "Backup Config",
                    TaskInfo = "Backup current configuration files from: " + upgradeSourcePath,
                    Status = "Complete"
                },
                new TaskSummaryItem
                {
                    Id = "webconfig",
                    Checked = true, // Always checked - mandatory for In-Place Update
                    CheckboxUpdatable = false, // Cannot be unchecked - core functionality
                    TaskName = "Update web.config",
                    TaskInfo = "Update web.config in: " + destinationFolderPath,
                    Status = "Complete"
                },
                new TaskSummaryItem
                {
                    Id = "validate",
                    Checked = true, // Always checked - mandatory safety check
                    CheckboxUpdatable = false, // Cannot be unchecked - critical safety validation
                    TaskName = "Validate Settings",
                    TaskInfo = $"Source Type: {sourceType}",
                    Status = "Complete"
                },
                new TaskSummaryItem
                {
                    Id = "dbupgrade",
                    Checked = dbUpgradeFileExists, // Check if database upgrade file exists
                    CheckboxUpdatable = false, // Cannot be unchecked - mandatory when file exists
                    TaskName = "Database Upgrade File",
                    TaskInfo = $"File '{UPDATE_DB_FILE}' present: {dbUpgradeFileExists}",
                    Status = dbUpgradeFileExists ? "Found" : "Missing"
                },
                new TaskSummaryItem
                {
                    Id = "restart",
                    Checked = true, // Default enabled - recommended after update
                    CheckboxUpdatable = false, // Cannot be unchecked - critical for completion
                    TaskName = "Restart Service",
                    TaskInfo = "Restart authentication service",
                    Status = "Pending"
                },
                new TaskSummaryItem
                {
                    Id = "verify",
                    Checked = false, // Default disabled - optional verification
                    CheckboxUpdatable = true, // Power user can uncheck
                    TaskName = "Verify Operation",
                    TaskInfo = "Verify system is operational",
                    Status = "Pending"
                }
            };

            // A new list is built on every call, so changes a dialog makes to these items never
            // carry into a later summary.
            return items;
        }

    }
}
