/*
 * Runs an in-place upgrade of a production folder as one sequence: a dialog picks the package, the
 * package is staged, the user confirms, a SQL connection is requested when needed, and then the
 * upgrade is applied. ExecuteAsync drives every step, and one OperationState records the backup
 * path, the temporary folder, the source type and the completed steps. The staging step writes the
 * extraction folder, content root and database flag back onto the shared UpgradeDialogResult, and
 * the later steps read them from there. If any step fails or throws after production may have
 * changed, RollbackAsync restores production from the backup ZIP and deletes the extraction
 * folder.
 */
namespace SystemUpdateAppCore.Operations
{
    using System.IO.Compression;
    using ConfigurationManagementLib;
    using SystemUpdateAppCore.Models;
    using SystemUpdateAppCore.Services;

    /// <summary>
    /// Implementation of in-place system update operation.
    /// Performs web.config migration, database upgrade, and file copying.
    /// </summary>
    public class InPlaceUpdateOperation : IUpdateOperation
    {
        // Constants for file/folder naming
        private const string DatabaseUpgradeSubfolder = "DatabaseUpgrade";
        /// <summary>
        /// Name of the subfolder inside the package whose subfolders are copied over the production
        /// root. It is also one of the two markers that make a lone top-level ZIP folder count as
        /// the content root.
        /// </summary>
        private const string CodeSubfolder = "Server Update";
        /// <summary>
        /// The script is looked for only under DatabaseUpgradeSubfolder. Its presence alone sets
        /// RequiresDatabaseConnection, which decides whether the SQL dialog is shown and whether a
        /// connection is mandatory.
        /// </summary>
        private const string DatabaseUpgradeFile = "mfa_db_update.sql";

        /// <summary>
        /// Used by every step and by the rollback. WriteFormattedLog is also handed to the
        /// web.config migration helper, so the library's messages end up in the same log.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Supplies the three user interactions: the upgrade dialog, the task summary confirmation
        /// and the SQL connection dialog.
        /// </summary>
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Creates the production backup, copies the Server Update content into production and
        /// deletes temporary folders.
        /// </summary>
        private readonly IFileOperationService _fileOperationService;

        /// <summary>
        /// All three dependencies are required and are checked at once, so a missing one fails at
        /// construction rather than partway through an update.
        /// </summary>
        public InPlaceUpdateOperation(
            ILogger logger,
            IDialogService dialogService,
            IFileOperationService fileOperationService)
        {
            // The null-coalescing throw keeps the fields non-null for the object's lifetime, so no
            // later method checks them.
            _logger = logger ?? throw new System.ArgumentNullException(nameof(logger));
            _dialogService = dialogService ?? throw new System.ArgumentNullException(nameof(dialogService));
            _fileOperationService = fileOperationService ?? throw new System.ArgumentNullException(nameof(fileOperationService));
        }

        /// <summary>
        /// Appears in the first progress message of ExecuteAsync.
        /// </summary>
        public string OperationName => "In-Place Update";

        /// <summary>
        /// Identifies this operation as the InPlace option of SystemUpdateOptions.
        /// </summary>
        public SystemUpdateOptions UpdateType => SystemUpdateOptions.InPlace;

        /// <summary>
        /// Executes the in-place update operation asynchronously.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> ExecuteAsync(
            UpdateContext context,
            System.IProgress<ProgressInfo> progress = null)
        {
            // Initialize operation state for rollback support
            var state = new OperationState
            {
                ProductionFolder = context.CurrentProductionFolder
            };

            // Every exception from the steps below reaches the catch, including dialog or staging
            // failures before a backup exists. In that case the rollback finds no backup, logs
            // that, and only cleans up.
            try
            {
                // Progress percentages rise through the steps as 0, 15, 25, 30, 35, 60, 65, 75 and
                // 85, reach 100 when the upgrade finishes, and then drop to 95 for cleanup.
                // Failures report 0 with an error message.
                progress?.Report(new ProgressInfo(0, $"Starting {OperationName}...", ""));
                // OperationId comes from the new state and ties this log line to the rollback
                // banner if one follows.
                _logger.LogInfo($"Beginning in-place update operation (ID: {state.OperationId})");
                _logger.LogInfo($"Context: Preview={context.IsPreviewMode}, Production={context.CurrentProductionFolder}");

                // Step 1: Get upgrade source and destination paths from user
                var upgradeResult = await GetUpgradePathsFromUser();
                // A null result means the dialog was dismissed. Nothing has been staged yet, so
                // the method returns without cleanup or rollback.
                if (upgradeResult == null)
                {
                    _logger.LogWarning("In-place update cancelled by user during upgrade dialog");
                    return false;
                }

                // Store source type in state
                state.SourceType = upgradeResult.SelectedSourceType;
                // The step texts only feed GetStepsSummary in the rollback log. They do not
                // control which rollback actions run.
                state.AddCompletedStep("Got upgrade paths from user");

                // Step 2: Pre-copy files and check requirements
                await PreCopyFilesAndCheckRequirements(upgradeResult, progress);
                // This is read after pre-copy on purpose. For ZIP and URL sources
                // DestinationFolderPath has been replaced by the timestamped extraction subfolder,
                // so rollback deletes only that subfolder and not the folder the user picked. If
                // pre-copy throws, this line never runs and TempFolder stays unset.
                state.TempFolder = upgradeResult.DestinationFolderPath;
                state.AddCompletedStep("Pre-copied files and checked requirements");

                // Step 3: Get user confirmation with task summary
                var userConfirmed = await GetUserConfirmation(upgradeResult, progress);
                // Production is untouched at this point, so a cancellation only needs the staged
                // files removed, not a rollback.
                if (!userConfirmed)
                {
                    _logger.LogWarning("In-place update cancelled by user at confirmation");
                    // A Folder source is read in place and nothing was copied, so deleting its
                    // folder would remove the user's own files.
                    if (upgradeResult.SelectedSourceType != GetUpgradeFilePathDialog.SourceType.Folder)
                    {
                        await CleanupTemporaryFiles(upgradeResult.DestinationFolderPath);
                    }
                    return false;
                }
                // This step follows staging, so the summary shown to the user already knows
                // whether a database upgrade is part of the task.
                state.AddCompletedStep("Got user confirmation");

                // Step 4: Handle SQL connection if database upgrade is required
                var sqlResult = await HandleDatabaseUpgradeConnection(upgradeResult, context, progress);
                // A connection is mandatory only when the package contains the upgrade script.
                // When it does not, HandleDatabaseUpgradeConnection returns null and this check
                // passes.
                if (upgradeResult.RequiresDatabaseConnection && (sqlResult == null || !sqlResult.IsConnected))
                {
                    _logger.LogError("Database upgrade is required but SQL connection was not established");
                    _logger.LogWarning("Operation cannot proceed without database connection");
                    progress?.Report(new ProgressInfo(0, "Operation cancelled - database connection required", ""));
                    // Same cleanup rule as a cancelled confirmation: only the extraction subfolder
                    // of ZIP or URL sources is removed.
                    if (upgradeResult.SelectedSourceType != GetUpgradeFilePathDialog.SourceType.Folder)
                    {
                        await CleanupTemporaryFiles(upgradeResult.DestinationFolderPath);
                    }
                    return false;
                }
                // From here on production is modified, which is why a false result below triggers
                // RollbackAsync instead of plain cleanup.
                state.AddCompletedStep("Handled database upgrade connection");

                // Step 5: Execute all upgrade operations (web.config, database, file copy)
                var success = await PerformUpgradeOperations(context, upgradeResult, sqlResult, progress, state);

                // Success covers backup, web.config migration, the optional database script and
                // the file copy. Any one returning false goes to the else branch.
                if (success)
                {
                    state.AddCompletedStep("All upgrade operations completed successfully");
                    _logger.LogInfo($"In-place update operation completed successfully (ID: {state.OperationId})");

                    // Only cleanup if it was a ZIP or URL source (not Folder)
                    if (upgradeResult.SelectedSourceType != GetUpgradeFilePathDialog.SourceType.Folder)
                    {
                        // Cleanup failures are only logged by CleanupTemporaryFiles, so a failed
                        // delete never turns a successful update into a failure.
                        progress?.Report(new ProgressInfo(95, "Cleaning up temporary files", ""));
                        await CleanupTemporaryFiles(upgradeResult.DestinationFolderPath);
                    }
                    else
                    {
                        _logger.LogInfo("Folder source used directly - no temporary files to clean up");
                    }
                }
                else
                {
                    // The rollback's own boolean is ignored. The update reports false whether or
                    // not the restore succeeded, and the rollback's log entries describe its
                    // outcome.
                    _logger.LogError("Upgrade operations failed - initiating rollback");

                    // Attempt rollback if operations failed
                    await RollbackAsync(state);
                }

                // True only when PerformUpgradeOperations reported every step as successful.
                return success;
            }
            catch (System.Exception ex)
            {
                // The message and stack trace are logged before the rollback, so the root cause
                // comes before the rollback's log entries.
                _logger.LogError($"Critical error during In-Place Update (ID: {state.OperationId}): {ex.Message}");
                _logger.LogError($"Stack trace: {ex.StackTrace}");
                _logger.LogWarning("Attempting automatic rollback...");

                // Attempt rollback on exception
                await RollbackAsync(state);

                // The progress message reports the exception text after the rollback has finished,
                // and the exception is not rethrown; callers see only false.
                progress?.Report(new ProgressInfo(0, $"Error: {ex.Message}", ""));
                return false;
            }
        }

        /// <summary>
        /// Prompts the user to select upgrade source and destination paths.
        /// </summary>
        private async System.Threading.Tasks.Task<UpgradeDialogResult> GetUpgradePathsFromUser()
        {
            // The dialog text is fixed for this operation.
            _logger.LogInfo("Displaying upgrade dialog to user");
            // The returned object is shared state for the rest of the run. Later steps rewrite its
            // DestinationFolderPath, ContentRootPath and RequiresDatabaseConnection.
            var upgradeResult = await _dialogService.ShowUpgradeDialogAsync("Select In-Place Update Package");

            // Logging is skipped for a null result, which the caller treats as a cancellation.
            if (upgradeResult != null)
            {
                _logger.LogInfo($"User selected upgrade source: {upgradeResult.UpgradeSourcePath}");
                _logger.LogInfo($"User selected destination: {upgradeResult.DestinationFolderPath}");
                _logger.LogInfo($"Source type: {upgradeResult.SelectedSourceType}");
            }

            // Passes null through unchanged so ExecuteAsync can tell a cancellation from a
            // selection.
            return upgradeResult;
        }

        /// <summary>
        /// Pre-copies files to temporary folder and checks requirements.
        /// </summary>
        private async System.Threading.Tasks.Task PreCopyFilesAndCheckRequirements(
            UpgradeDialogResult upgradeResult,
            System.IProgress<ProgressInfo> progress)
        {
            // This step stages the package and also decides the content root and whether a
            // database upgrade is required. Later steps depend on both values, so it must run
            // before confirmation.
            progress?.Report(new ProgressInfo(15, "Copying upgrade files", "Pre-copying files to temporary location"));
            _logger.LogInfo($"Pre-copying files from {upgradeResult.UpgradeSourcePath} to {upgradeResult.DestinationFolderPath}");

            // Handle ZIP file extraction to subfolder
            var extractionFolder = upgradeResult.DestinationFolderPath;

            // Only ZIP and URL sources get an extraction subfolder. For a Folder source,
            // extractionFolder stays equal to DestinationFolderPath, and that folder is read
            // directly as the package.
            if (upgradeResult.SelectedSourceType == GetUpgradeFilePathDialog.SourceType.Zip ||
                upgradeResult.SelectedSourceType == GetUpgradeFilePathDialog.SourceType.Url)
            {
                // Extract package name from ZIP or URL
                var packageName = System.IO.Path.GetFileNameWithoutExtension(upgradeResult.UpgradeSourcePath);

                // For URLs, extract filename from URL path
                if (upgradeResult.SelectedSourceType == GetUpgradeFilePathDialog.SourceType.Url)
                {
                    try
                    {
                        // System.Uri throws for a relative or malformed string. The catch then
                        // substitutes a fixed name instead of failing the update.
                        var uri = new System.Uri(upgradeResult.UpgradeSourcePath);
                        // For a path that ends in a slash, GetFileName returns an empty string, so
                        // packageName becomes empty and the subfolder name reads "Extracted__"
                        // plus the timestamp.
                        var uriFileName = System.IO.Path.GetFileName(uri.LocalPath);
                        packageName = System.IO.Path.GetFileNameWithoutExtension(uriFileName);
                    }
                    catch
                    {
                        // Fallback to just "URL" if parsing fails
                        packageName = "URLPackage";
                    }
                }

                // Local time to the second in a 14-digit form. Two runs in different seconds never
                // share an extraction folder, even for the same package.
                var timestamp = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                // For example, a package file named Update_5.zip gives Extracted_Update_5_
                // followed by the 14-digit timestamp.
                var subfolderName = $"Extracted_{packageName}_{timestamp}";
                // The subfolder goes inside the user-chosen destination, so cleanup can later
                // delete just this subfolder.
                extractionFolder = System.IO.Path.Combine(upgradeResult.DestinationFolderPath, subfolderName);

                _logger.LogInfo($"Creating extraction subfolder: {extractionFolder}");
                // CreateDirectory does nothing if the folder already exists, so a same-second
                // rerun of the same package reuses it.
                System.IO.Directory.CreateDirectory(extractionFolder);

                // Update destination to extraction folder for subsequent operations
                upgradeResult.DestinationFolderPath = extractionFolder;
            }

            // Check if upgrade source type requires copying
            if (upgradeResult.SelectedSourceType != GetUpgradeFilePathDialog.SourceType.Folder)
            {
                // Copy files to temporary location
                await System.Threading.Tasks.Task.Run(() =>
                    Util.CopyFolder((Util.SourceType)upgradeResult.SelectedSourceType, upgradeResult.UpgradeSourcePath, extractionFolder));
            }
            else
            {
                // No copy is made, so all later reads, including the Server Update contents, come
                // from DestinationFolderPath itself.
                _logger.LogInfo("Folder source selected - using folder directly without copying");
            }

            // Check for database upgrade requirements
            progress?.Report(new ProgressInfo(25, "Checking database upgrade requirements", ""));

            // Determine content root path (for ZIP with internal root folder)
            var contentPath = extractionFolder;
            // Many archives wrap everything in one top-level folder. This block treats that folder
            // as the content root so the DatabaseUpgrade and Server Update lookups still match.
            if (upgradeResult.SelectedSourceType == GetUpgradeFilePathDialog.SourceType.Zip ||
                upgradeResult.SelectedSourceType == GetUpgradeFilePathDialog.SourceType.Url)
            {
                // Check if ZIP has internal root folder
                var directories = System.IO.Directory.GetDirectories(extractionFolder);
                // The root is moved only when there is exactly one subfolder. With two or more
                // top-level folders, or none, the extraction folder stays the content root.
                if (directories.Length == 1)
                {
                    var potentialRootFolder = directories[0];
                    var hasDatabaseUpgrade = System.IO.Directory.Exists(System.IO.Path.Combine(potentialRootFolder, DatabaseUpgradeSubfolder));
                    var hasCodeFolder = System.IO.Directory.Exists(System.IO.Path.Combine(potentialRootFolder, CodeSubfolder));

                    // For example, a ZIP holding only Pkg/Server Update/... gives a content path
                    // of the extraction folder plus Pkg. A lone folder without either marker is
                    // not treated as the root.
                    if (hasDatabaseUpgrade || hasCodeFolder)
                    {
                        contentPath = potentialRootFolder;
                        _logger.LogInfo($"Detected ZIP internal root folder, using content path: {contentPath}");
                    }
                }
            }

            // Store the content root path for later use
            upgradeResult.ContentRootPath = contentPath;

            // Check if database upgrade is required
            var requiresUpgrade = Util.FileExistsInSubfolder(contentPath, DatabaseUpgradeSubfolder, DatabaseUpgradeFile);
            // This flag is the only test for a database upgrade. The script is not opened or
            // validated here.
            _logger.LogInfo($"Database upgrade file ({DatabaseUpgradeFile}) exists: {requiresUpgrade}");
            _logger.LogInfo($"Content folder: {contentPath}");
            _logger.LogInfo($"Extraction folder for cleanup: {upgradeResult.DestinationFolderPath}");

            // Store flag in result object
            upgradeResult.RequiresDatabaseConnection = requiresUpgrade;
        }

        /// <summary>
        /// Displays task summary and gets user confirmation to proceed.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> GetUserConfirmation(
            UpgradeDialogResult upgradeResult,
            System.IProgress<ProgressInfo> progress)
        {
            // Runs after staging, so the user confirms with the database requirement already known
            // and passed to the summary dialog.
            progress?.Report(new ProgressInfo(30, "Awaiting user confirmation", ""));
            _logger.LogInfo("Displaying task summary for user confirmation");

            // RequiresDatabaseConnection is passed separately from the result object that already
            // contains it.
            var confirmed = await _dialogService.ShowTaskSummaryAsync(upgradeResult, upgradeResult.RequiresDatabaseConnection);

            // ExecuteAsync logs its own cancellation warning, so a cancellation produces two log
            // lines.
            if (!confirmed)
            {
                _logger.LogWarning("In-Place Update cancelled by user at final confirmation.");
                progress?.Report(new ProgressInfo(0, "Operation cancelled at final confirmation", ""));
                return false;
            }

            _logger.LogInfo("User confirmed the upgrade operation");
            return true;
        }

        /// <summary>
        /// Handles SQL connection setup if database upgrade is required.
        /// </summary>
        private async System.Threading.Tasks.Task<SqlConnectionResult> HandleDatabaseUpgradeConnection(
            UpgradeDialogResult upgradeResult,
            UpdateContext context,
            System.IProgress<ProgressInfo> progress)
        {
            // Stays null when no database upgrade is required. ExecuteDatabaseUpgrade treats null
            // as "skip".
            SqlConnectionResult sqlResult = null;

            // Without the script, no dialog is shown, so packages with only code never ask for SQL
            // details.
            if (upgradeResult.RequiresDatabaseConnection)
            {
                progress?.Report(new ProgressInfo(35, "Setting up database connection", ""));
                _logger.LogInfo("Database upgrade required, prompting for SQL connection");

                // The dialog receives both the upgrade result and the update context and returns
                // the connection details, including IsConnected and the ConnectionString used
                // later.
                sqlResult = await _dialogService.ShowSqlConnectionDialogAsync(upgradeResult, context);

                // Returning null here makes ExecuteAsync abort before anything in production
                // changes, because the connection is mandatory in this branch.
                if (sqlResult == null)
                {
                    _logger.LogError("SQL connection setup failed or was cancelled by user");
                    return null;
                }

                _logger.LogInfo($"SQL connection established: {sqlResult.IsConnected}");
            }
            else
            {
                _logger.LogInfo("No database upgrade required, skipping SQL connection setup");
            }

            // A non-null result may still have IsConnected false. ExecuteAsync checks that flag as
            // well.
            return sqlResult;
        }

        /// <summary>
        /// Performs the core upgrade operations: web.config migration, database upgrade, and file copying.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> PerformUpgradeOperations(
            UpdateContext context,
            UpgradeDialogResult upgradeResult,
            SqlConnectionResult sqlResult,
            System.IProgress<ProgressInfo> progress,
            OperationState state)
        {
            // Create backup of production before anything is modified
            progress?.Report(new ProgressInfo(60, "Creating backup", ""));
            // The backup is written into the production folder's parent directory. GetParent
            // returns null for a root path, and the null then goes to CreateBackupAsync as the
            // parent folder.
            var initialBackupParentFolder = System.IO.Directory.GetParent(context.CurrentProductionFolder)?.FullName;
            // The backup comes first so any later failure can be undone. RollbackAsync reads this
            // file as a ZIP archive.
            var initialBackupFile = await _fileOperationService.CreateBackupAsync(
                context.CurrentProductionFolder,
                initialBackupParentFolder);
            _logger.LogInfo($"Production backup file created: {initialBackupFile}");
            // Storing the path here also makes CreateBackupAndCopyFiles skip its own backup
            // branch.
            state.BackupPath = initialBackupFile;
            state.AddCompletedStep("Created and verified backup");

            // Perform web.config migration
            var webConfigSuccess = await PerformWebConfigMigration(context, progress);
            // Web.config migration runs before the database script and the file copy. A false
            // result stops the sequence, and ExecuteAsync rolls back from the backup just taken.
            if (!webConfigSuccess)
            {
                _logger.LogError("Web.config migration failed");
                state.AddCompletedStep("Web.config migration FAILED");
                return false;
            }
            state.AddCompletedStep("Web.config migration completed");

            // Perform database upgrade if required
            var dbUpgradeSuccess = await ExecuteDatabaseUpgrade(upgradeResult, sqlResult, progress);
            // This returns true when no database upgrade applies, so only a real script failure
            // stops the run here.
            if (!dbUpgradeSuccess)
            {
                _logger.LogError("Database upgrade failed");
                state.AddCompletedStep("Database upgrade FAILED");
                return false;
            }
            state.AddCompletedStep("Database upgrade completed");

            // Create backup and copy files
            var fileCopySuccess = await CreateBackupAndCopyFiles(context, upgradeResult, progress, state);
            // The copy step is last, after the configuration and database changes have succeeded.
            if (!fileCopySuccess)
            {
                _logger.LogError("Backup and file copy failed");
                state.AddCompletedStep("Backup and file copy FAILED");
                return false;
            }

            // Reported before ExecuteAsync's cleanup step, which then reports 95.
            progress?.Report(new ProgressInfo(100, "In-Place Update completed successfully", ""));
            _logger.LogInfo("In-place update operation completed successfully");
            return true;
        }

        /// <summary>
        /// Performs web.config migration using the configuration management library.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> PerformWebConfigMigration(
            UpdateContext context,
            System.IProgress<ProgressInfo> progress)
        {
            // Migration works directly on the production folder. The package content is not used
            // for this step.
            progress?.Report(new ProgressInfo(65, "Executing update process", "Starting web.config migration"));
            _logger.LogInfo($"Starting web.config migration {context.PreviewText}");

            // Create migration helper
            var configManagerHelper = new WebConfigMigrationHelper
            {
                WriteFormattedLog = _logger.WriteFormattedLog
            };

            // Determine web.config upgrade template using unified helper method
            var searchDiagnostics = new System.Collections.Generic.List<string>();
            // The context decides where the template comes from and adds a line to
            // searchDiagnostics for each location it tries. Those lines are logged right after.
            string upgradeTemplate = context.GetWebConfigTemplatePath(searchDiagnostics);

            // Log diagnostic information
            _logger.LogInfo("=== Web.config Template Resolution Diagnostics ===");
            // The diagnostics are logged whether or not a template was found, so the chosen
            // location can be traced in both cases.
            foreach (var diagnostic in searchDiagnostics)
            {
                _logger.LogInfo($"  {diagnostic}");
            }
            _logger.LogInfo("=== End Template Resolution Diagnostics ===");

            // Without a template the migration cannot run. Returning false leads to a rollback,
            // although production has not yet been modified beyond the backup.
            if (string.IsNullOrEmpty(upgradeTemplate))
            {
                // Template not found - provide detailed error information
                _logger.LogError("CRITICAL ERROR: Web.config upgrade template not found!");
                _logger.LogError("");
                _logger.LogError("Template search locations checked:");
                _logger.LogError($"  1. Explicit path: {context.WebConfigTemplatePath ?? "(not specified)"}");
                // Rebuilds the application-folder candidate path for the message only. The search
                // itself happened inside GetWebConfigTemplatePath.
                _logger.LogError($"  2. Production: {System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Templates", "web.config.premesis.net.upgrade")}");
                _logger.LogError($"  3. Development: Relative to solution root (AdvancedInstaller\\MfaServer\\Stage Files)");
                _logger.LogError($"  4. Embedded resource: SystemUpdateAppCore.Resources.web.config.premesis.net.upgrade");
                _logger.LogError("");
                _logger.LogError("Troubleshooting steps:");
                _logger.LogError("  1. Verify the embedded resource is included in the build");
                _logger.LogError("  2. Check if the SystemUpdateAppCore.csproj has <EmbeddedResource Include=\"Resources\\web.config.premesis.net.upgrade\" />");
                _logger.LogError("  3. Verify the file exists at: SystemUpdateAppCore\\Resources\\web.config.premesis.net.upgrade");
                _logger.LogError("  4. Try rebuilding the project to ensure resources are embedded");
                _logger.LogError("  5. Check the diagnostic messages above for more details");
                _logger.LogError("");

                // The details are only in the log. The progress message points there.
                progress?.Report(new ProgressInfo(0, "Template file not found - see log for details", ""));
                return false;
            }

            _logger.LogInfo($"- Using upgrade template: {upgradeTemplate}");
            _logger.LogInfo($"Target production folder: {context.CurrentProductionFolder}");

            // Perform web.config migration
            var result = await System.Threading.Tasks.Task.Run(() =>
                configManagerHelper.PerformInplaceUpgradeEx(
                    context.CurrentProductionFolder,
                    upgradeTemplate,
                    context.IsPreviewMode)
            );

            // The helper reports failure as false, not as an exception, and logs the details
            // through the WriteFormattedLog delegate set above. Exceptions it throws are not
            // caught here and reach ExecuteAsync's catch.
            if (!result)
            {
                _logger.LogError("Web.config migration failed - check previous log entries for details");
                progress?.Report(new ProgressInfo(0, "Web.config migration failed", ""));
                return false;
            }

            _logger.LogInfo("Web.config migration completed successfully");
            return true;
        }

        /// <summary>
        /// Executes the database upgrade script if required and connection is available.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> ExecuteDatabaseUpgrade(
            UpgradeDialogResult upgradeResult,
            SqlConnectionResult sqlResult,
            System.IProgress<ProgressInfo> progress)
        {
            // Skip if no database upgrade required or no connection
            if (!upgradeResult.RequiresDatabaseConnection || sqlResult == null || !sqlResult.IsConnected)
            {
                // Returning true here lets PerformUpgradeOperations go on with the file copy when
                // no script applies or no connection was made.
                _logger.LogInfo("Skipping database upgrade - not required or no connection available");
                return true;
            }

            progress?.Report(new ProgressInfo(75, "Processing database updates", ""));
            _logger.LogInfo("Executing database upgrade script");

            // Exceptions from reading or running the script become false, so the caller rolls back
            // instead of receiving the exception.
            try
            {
                // Use the content root path stored during search (handles ZIP internal folders)
                var searchRoot = !string.IsNullOrEmpty(upgradeResult.ContentRootPath)
                    ? upgradeResult.ContentRootPath
                    : upgradeResult.DestinationFolderPath;

                // DatabaseUpgrade search for sql file
                var sqlScript = Util.FindAndReadFile(System.IO.Path.Combine(searchRoot, DatabaseUpgradeSubfolder), DatabaseUpgradeFile);
                // An empty script counts the same as a missing file, although staging found the
                // file.
                if (string.IsNullOrEmpty(sqlScript))
                {
                    _logger.LogError($"Database upgrade file not found: {DatabaseUpgradeFile}");
                    _logger.LogError($"Searched in: {System.IO.Path.Combine(searchRoot, DatabaseUpgradeSubfolder)}");
                    progress?.Report(new ProgressInfo(0, $"Database upgrade file not found", ""));
                    return false;
                }

                // Database upgrade sql
                sqlScript = sqlScript.Trim();
                // It must be initialised because the lambda's out argument writes it from the
                // worker thread. Its value is read only after the await, when it holds the last
                // statement executed.
                string lastStatement = string.Empty;
                // The script runs on a thread-pool thread, and each message from the helper is
                // logged with a DB: prefix. Transaction handling is left to
                // Util.ExecuteSqlScriptWithTransaction.
                var success = await System.Threading.Tasks.Task.Run(() =>
                    Util.ExecuteSqlScriptWithTransaction(sqlResult.ConnectionString, sqlScript, out lastStatement, (message) => _logger.LogInfo($"DB: {message}")));

                _logger.LogInfo($"Database upgrade script execution result: {success}");
                // On false, the failing statement goes to the log, so the point where the script
                // stopped can be found.
                if (!success)
                {
                    _logger.LogError($"Database upgrade script execution failed. Last statement was {lastStatement}");
                    progress?.Report(new ProgressInfo(0, "Database upgrade failed", ""));
                    return false;
                }

                _logger.LogInfo("Database upgrade completed successfully");
                return true;
            }
            catch (System.Exception dbEx)
            {
                // Only the message is logged here, without a stack trace.
                _logger.LogError($"Error during database upgrade: {dbEx.Message}");
                progress?.Report(new ProgressInfo(0, "Database upgrade error", ""));
                return false;
            }
        }

        /// <summary>
        /// Creates backup of production folder and copies new files.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> CreateBackupAndCopyFiles(
            UpdateContext context,
            UpgradeDialogResult upgradeResult,
            System.IProgress<ProgressInfo> progress,
            OperationState state)
        {
            // Runs only after the web.config and database steps have succeeded.
            progress?.Report(new ProgressInfo(85, "Creating backup and copying files", ""));
            _logger.LogInfo("Creating backup of current production files");

            try
            {
                // PerformUpgradeOperations normally sets BackupPath already. This branch runs only
                // when no backup path was recorded.
                if (string.IsNullOrEmpty(state.BackupPath))
                {
                    // Create backup using service
                    var backupParentFolder = System.IO.Directory.GetParent(context.CurrentProductionFolder)?.FullName;
                    var backupFile = await _fileOperationService.CreateBackupAsync(
                        context.CurrentProductionFolder,
                        backupParentFolder);

                    _logger.LogInfo($"Production backup file created: {backupFile}");

                    // Store backup path in state
                    state.BackupPath = backupFile;
                    state.AddCompletedStep("Created and verified backup");
                }

                // Copy files from extracted package
                var searchRoot = !string.IsNullOrEmpty(upgradeResult.ContentRootPath)
                    ? upgradeResult.ContentRootPath
                    : upgradeResult.DestinationFolderPath;

                // Built from the content root, so for a ZIP with one wrapping folder this points
                // inside that folder.
                var serverUpdateFolder = System.IO.Path.Combine(searchRoot, CodeSubfolder);

                // Validate source folder exists
                if (!System.IO.Directory.Exists(serverUpdateFolder))
                {
                    _logger.LogError($"Server Update folder not found: {serverUpdateFolder}");
                    progress?.Report(new ProgressInfo(0, "Server Update folder not found", ""));
                    return false;
                }

                _logger.LogInfo($"Server Update source folder: {serverUpdateFolder}");
                _logger.LogInfo($"Production root folder: {context.CurrentProductionFolder}");

                // Log folder structure of the update package
                var subFolders = System.IO.Directory.GetDirectories(serverUpdateFolder);
                // Lists the top-level subfolders with recursive file counts. Files placed directly
                // in Server Update are not counted.
                _logger.LogInfo($"Found {subFolders.Length} subfolder(s) in Server Update package:");
                foreach (var subFolder in subFolders)
                {
                    var folderName = System.IO.Path.GetFileName(subFolder);
                    // GetFiles with AllDirectories walks each whole subtree, so large packages
                    // make this logging step slower.
                    var fileCount = System.IO.Directory.GetFiles(subFolder, "*.*", System.IO.SearchOption.AllDirectories).Length;
                    _logger.LogInfo($"  - {folderName}: {fileCount} file(s)");
                }

                // Warn if no subfolders found
                if (subFolders.Length == 0)
                {
                    // A package with no subfolders counts as a failure, and because this returns
                    // false, ExecuteAsync rolls back even though nothing was copied.
                    _logger.LogWarning("No subfolders found in Server Update package - nothing to copy");
                    return false;
                }

                // Copy files
                progress?.Report(new ProgressInfo(85, "Copying upgrade files to production", ""));
                // The contents of Server Update go straight onto the production root and share the
                // progress reporter. The last argument is passed as null.
                await _fileOperationService.CopyFilesAsync(serverUpdateFolder, context.CurrentProductionFolder, progress, null);

                _logger.LogInfo("File copy operation completed successfully");
                // Only this success path records the copy step. The false paths are recorded by
                // PerformUpgradeOperations.
                state.AddCompletedStep("Copied new files to production");
                return true;
            }
            catch (System.Exception fileEx)
            {
                // Both backup and copy errors end here, and the caller then rolls back from
                // whatever backup exists.
                _logger.LogError($"Error during backup and file copy: {fileEx.Message}");
                _logger.LogError($"Stack trace: {fileEx.StackTrace}");
                progress?.Report(new ProgressInfo(0, "Backup and file copy failed", ""));
                return false;
            }
        }

        /// <summary>
        /// Cleans up temporary files after successful operation.
        /// </summary>
        private async System.Threading.Tasks.Task CleanupTemporaryFiles(string tempFolder)
        {
            // Used after success, after a cancellation and after a failed SQL connection. Its
            // exceptions are swallowed so cleanup never changes the result of the update.
            try
            {
                // The service receives the extraction subfolder for ZIP and URL sources. Callers
                // skip this method for Folder sources.
                await _fileOperationService.CleanupTemporaryFilesAsync(tempFolder);
                _logger.LogInfo("Temporary files cleaned up successfully");
            }
            catch (System.Exception cleanupEx)
            {
                // Logged as a warning only, and the method still completes normally.
                _logger.LogWarning($"Failed to cleanup temporary files: {cleanupEx.Message}");
            }
        }

        /// <summary>
        /// Attempts to rollback changes if update fails.
        /// Restores backup folder and cleans up temporary files.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> RollbackAsync(OperationState state)
        {
            // This banner and the step summary show how far the run got before failing.
            _logger.LogWarning("========== ROLLBACK INITIATED ==========");
            _logger.LogWarning($"Operation ID: {state.OperationId}");
            _logger.LogWarning($"Operation started at: {state.StartTime}");
            _logger.LogWarning($"Completed steps before failure:");
            _logger.LogWarning($"{state.GetStepsSummary()}");
            _logger.LogWarning("========================================");

            // Exceptions anywhere in the restore or the cleanup end in the catch, which logs where
            // the backup and production folder are.
            try
            {
                // Rollback 1: Restore backup from backup file to production folder
                if (!string.IsNullOrEmpty(state.BackupPath) && System.IO.File.Exists(state.BackupPath))
                {
                    // A restore happens only when a backup path was recorded and the file still
                    // exists. A failure before the backup step skips this branch.
                    _logger.LogInfo($"Restoring production folder from backup: {state.BackupPath}");
                    _logger.LogInfo($"Target: {state.ProductionFolder}");

                    // Restore from zip archive
                    using (var archive = System.IO.Compression.ZipFile.OpenRead(state.BackupPath))
                    {
                        // Entries are extracted over the existing files one by one. Files that
                        // exist in production but not in the backup are left in place.
                        foreach (var entry in archive.Entries)
                        {
                            // entries start with the production folder's own name (the backup includes the base directory)
                            var entryPath = entry.FullName.Replace('\\', '/');
                            // The first path segment is the production folder's own name and is
                            // dropped. For example, Prod/bin/a.dll restores to bin/a.dll under
                            // ProductionFolder. An entry without a slash gets IndexOf -1 plus 1,
                            // which is 0, and keeps its whole name.
                            var destinationPath = System.IO.Path.Combine(state.ProductionFolder, entryPath.Substring(entryPath.IndexOf('/') + 1));
                            // Backslashes were normalised before the split, so archives that use
                            // either separator map to the same paths.
                            var directoryPath = System.IO.Path.GetDirectoryName(destinationPath);

                            // Ensure directory exists
                            if (!string.IsNullOrEmpty(directoryPath) && !System.IO.Directory.Exists(directoryPath))
                            {
                                // Parent folders are created before extraction because
                                // ExtractToFile does not create missing directories.
                                System.IO.Directory.CreateDirectory(directoryPath);
                            }

                            // Extract file (skip directories)
                            if (!string.IsNullOrEmpty(entry.Name))
                            {
                                // Directory entries have an empty Name and are skipped. Overwrite
                                // true replaces files the update changed.
                                entry.ExtractToFile(destinationPath, overwrite: true);
                            }
                        }
                    }

                    _logger.LogInfo($"Successfully restored {state.ProductionFolder} from backup");
                }
                else
                {
                    // Failures before the backup step end here. The temporary folder is still
                    // cleaned up below.
                    _logger.LogWarning("No backup available for restoration");
                    _logger.LogWarning($"Backup path: {state.BackupPath ?? "(null)"}");
                    _logger.LogWarning($"File exists: {(!string.IsNullOrEmpty(state.BackupPath) ? System.IO.File.Exists(state.BackupPath).ToString() : "N/A")}");
                }

                // Rollback 2: Cleanup temporary folder (skip if Folder source - it's the user's actual folder)
                if (state.SourceType != GetUpgradeFilePathDialog.SourceType.Folder &&
                    !string.IsNullOrEmpty(state.TempFolder) && System.IO.Directory.Exists(state.TempFolder))
                {
                    // TempFolder is the extraction subfolder recorded after staging, so the
                    // user-chosen parent folder is not deleted.
                    _logger.LogInfo($"Cleaning up temporary folder: {state.TempFolder}");
                    await _fileOperationService.CleanupTemporaryFilesAsync(state.TempFolder);
                    _logger.LogInfo("Temporary folder cleanup completed");
                }
                else if (state.SourceType == GetUpgradeFilePathDialog.SourceType.Folder)
                {
                    _logger.LogInfo("Folder source used directly - no temporary files to clean up");
                }

                // This means the restore and cleanup steps ran without exceptions, including runs
                // where no backup existed.
                _logger.LogWarning("========== ROLLBACK COMPLETED SUCCESSFULLY ==========");
                return true;
            }
            catch (System.Exception rollbackEx)
            {
                // Any partial restore is left as it is. The log gives the backup and production
                // paths for finishing the restore by hand.
                _logger.LogError("========== ROLLBACK FAILED ==========");
                _logger.LogError($"Rollback error: {rollbackEx.Message}");
                _logger.LogError($"Stack trace: {rollbackEx.StackTrace}");
                _logger.LogError("MANUAL INTERVENTION REQUIRED");
                _logger.LogError($"Backup location: {state.BackupPath}");
                _logger.LogError($"Production folder: {state.ProductionFolder}");
                _logger.LogError("=====================================");
                return false;
            }
        }
    }
}
