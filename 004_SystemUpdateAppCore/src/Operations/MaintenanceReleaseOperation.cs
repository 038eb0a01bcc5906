/*
 * Applies a patch package to the production folder. The user picks a package through a dialog, and
 * its name must parse as a Patch distribution. The package is then extracted into a timestamped
 * subfolder, or used in place when a folder is chosen, and its "Server Update" subfolder becomes
 * the copy source. After the user confirms, the production folder is backed up, files are copied
 * over with configuration, certificate and database file patterns excluded, the result is
 * validated, and the extraction folder is removed. The UpgradeDialogResult from the dialog is
 * shared state: validation rewrites its source and destination paths, and confirmation and cleanup
 * read the rewritten values. RollbackAsync restores from a ZIP backup recorded in OperationState.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Services;

namespace SystemUpdateAppCore.Operations
{
    /// <summary>
    /// Handles Maintenance Release operations - applies application files while preserving configuration
    /// </summary>
    public class MaintenanceReleaseOperation : IUpdateOperation
    {
        /// <summary>
        /// Subfolder that must exist inside the selected or extracted package; only its contents
        /// are copied into production.
        /// </summary>
        private const string MaintenanceFilesSubfolder = "Server Update";
        private const string AlternativeMaintenanceFilesSubfolder = "UpdateFiles";

        private readonly ILogger _logger;
        private readonly IDialogService _dialogService;
        private readonly IFileOperationService _fileOperationService;

        public MaintenanceReleaseOperation(
            ILogger logger, 
            IDialogService dialogService, 
            IFileOperationService fileOperationService)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            _fileOperationService = fileOperationService ?? throw new ArgumentNullException(nameof(fileOperationService));
        }

        public string OperationName => "Maintenance Release";
        public SystemUpdateOptions UpdateType => SystemUpdateOptions.MaintenanceRelease;

        /// <summary>
        /// Each step returns false to stop the run. Within this method, only a refusal at
        /// confirmation removes the extraction folder. Any exception escaping the steps is logged
        /// by HandleOperationError with 0 percent progress and yields false.
        /// </summary>
        public async Task<bool> ExecuteAsync(UpdateContext context, IProgress<ProgressInfo>? progress = null)
        {
            try
            {
                if (!ValidateContext(context))
                {
                    return false;
                }

                progress?.Report(new ProgressInfo(0, "Starting " + OperationName + "...", ""));
                _logger.LogInfo("Beginning maintenance release operation " + context.PreviewText);
                _logger.LogInfo("Production folder: " + context.CurrentProductionFolder);

                // Step 1: Get maintenance package directly from dialog (sets both source AND destination paths)
                var upgradeResult = await GetMaintenancePackageSource();
                
                // A null result covers more than a cancel: GetMaintenancePackageSource also
                // returns null for an invalid name, a non-Patch package or an exception, each
                // already logged, yet all end here with the same warning.
                if (upgradeResult == null)
                {
                    _logger.LogWarning("Maintenance package selection cancelled by user");
                    return false;
                }

                // Step 2: Validate the maintenance package (also extracts if needed)
                var packageValid = await ValidateMaintenancePackage(upgradeResult, progress);
                if (!packageValid)
                {
                    return false;
                }

                // Step 3: Get user confirmation
                var userConfirmed = await GetUserConfirmation(upgradeResult);
                if (!userConfirmed)
                {
                    // A folder source is the user's own directory used in place, so deleting it
                    // would remove their files. Only file and URL sources get a separate
                    // extraction folder, which DestinationFolderPath names after validation.
                    if (upgradeResult.SelectedSourceType != GetUpgradeFilePathDialog.SourceType.Folder)
                    {
                        await CleanupTemporaryFiles(upgradeResult.DestinationFolderPath);
                    }
                    return false;
                }

                // Step 4: Execute the maintenance release
                return await ExecuteMaintenanceRelease(context, upgradeResult, progress);
            }
            catch (Exception ex)
            {
                HandleOperationError(ex, progress);
                return false;
            }
        }

        #region Context Validation
        private bool ValidateContext(UpdateContext context)
        {
            if (context == null)
            {
                _logger.LogError("Update context is null");
                return false;
            }

            if (string.IsNullOrWhiteSpace(context.CurrentProductionFolder))
            {
                _logger.LogError("Current production folder path is not specified");
                return false;
            }

            // The folder must exist because both the backup and the copy steps work directly on
            // it.
            if (!Directory.Exists(context.CurrentProductionFolder))
            {
                _logger.LogError("Production folder does not exist: " + context.CurrentProductionFolder);
                return false;
            }

            _logger.LogInfo("Context validation passed for maintenance release");
            return true;
        }
        #endregion

        #region Maintenance Package Source Methods
        private async Task<UpgradeDialogResult?> GetMaintenancePackageSource()
        {
            _logger.LogInfo("Getting maintenance package source from user");

            try
            {
                // Pass a title to indicate this is for maintenance package selection
                var result = await _dialogService.ShowUpgradeDialogAsync("Select Maintenance Package");
                
                if (result == null)
                {
                    _logger.LogInfo("User cancelled maintenance package selection");
                    return null;
                }

                _logger.LogInfo($"User selected source type: {result.SelectedSourceType}");
                _logger.LogInfo("Source path: " + result.UpgradeSourcePath);
                _logger.LogInfo("Destination path: " + result.DestinationFolderPath);

                // Validate distribution name (SP_PATCH_...)
                var distributionInfo = DistributionNameParser.FromFilePath(result.UpgradeSourcePath);
                
                // The name check runs on UpgradeSourcePath, so for a URL source it is the URL
                // string that must parse. A failure shows an error dialog and returns null before
                // anything is extracted or copied.
                if (!distributionInfo.IsValid)
                {
                    _logger.LogError($"Invalid distribution name: {distributionInfo.ErrorMessage}");
                    _logger.LogError("Expected format: SP_<PATCH|UPDATE>_<SPAS>_<YY_version_subversion>_<MMDDDYYYY>");
                    _dialogService.ShowError(
                        $"Invalid distribution package name.\n\n" +
                        $"{distributionInfo.ErrorMessage}\n\n" +
                        $"Expected format: SP_PATCH_SPAS_YY_version_subversion_MMDDDYYYY", 
                        "Invalid Package Name");
                    return null;
                }

                _logger.LogInfo($"Distribution validation passed: {distributionInfo.GetDescription()}");
                _logger.LogInfo($"Update Type: {distributionInfo.Type}");
                _logger.LogInfo($"Component: {distributionInfo.Component}");
                _logger.LogInfo($"Release: {distributionInfo.Release}");
                _logger.LogInfo($"Release Date: {distributionInfo.ReleaseDate:yyyy-MM-dd}");

                // Ensure it's a PATCH type for maintenance release
                if (distributionInfo.Type != DistributionNameParser.UpdateType.Patch)
                {
                    _logger.LogError($"Invalid update type for maintenance release: {distributionInfo.Type}. Expected: Patch");
                    _dialogService.ShowError(
                        $"Invalid update type: {distributionInfo.Type}\n\n" +
                        $"Maintenance releases must be PATCH packages.\n" +
                        $"Expected package name format: SP_PATCH_SPAS_...",
                        "Invalid Update Type");
                    return null;
                }

                // Maintenance release doesn't require database connection - this is an application update
                result.RequiresDatabaseConnection = false;
                _logger.LogInfo("Using maintenance package: " + result.UpgradeSourcePath);
                _logger.LogInfo($"Source type: {result.SelectedSourceType}");
                _logger.LogInfo("Destination folder: " + result.DestinationFolderPath);
                return result;
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or the parser is logged and reported as null, the
                // same outcome as a cancel.
                _logger.LogError("Error getting maintenance package source: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Walks up the directory tree from the given path to find the project root.
        /// The project root is identified by the presence of a .sln file.
        /// </summary>
        /// <param name="startPath">Path to start searching from</param>
        /// <returns>Full path to project root, or null if not found</returns>
        private static string? FindProjectRoot(string startPath)
        {
            var current = new DirectoryInfo(startPath);
            
            while (current != null)
            {
                // Look for .sln files - this identifies the project root
                var slnFiles = current.GetFiles("*.sln");
                if (slnFiles.Length > 0)
                {
                    return current.FullName;
                }
                
                current = current.Parent;
            }
            
            return null;
        }

        /// <summary>
        /// Walks up the directory tree from the given path to find the workspace root.
        /// The workspace root is identified by the presence of a .sln file, test directory, or .git directory.
        /// </summary>
        /// <param name="startPath">Path to start searching from</param>
        /// <returns>Full path to workspace root, or null if not found</returns>
        private static string? FindWorkspaceRoot(string startPath)
        {
            var current = new DirectoryInfo(startPath);
            
            while (current != null)
            {
                // Primary indicator: .sln file
                var slnFiles = current.GetFiles("*.sln");
                if (slnFiles.Length > 0)
                {
                    return current.FullName;
                }

                // Secondary indicators: test directory or .git directory
                var testDirs = current.GetDirectories("SystemUpdateAppCore_Tests");
                if (testDirs.Length > 0)
                {
                    return current.FullName;
                }

                var gitDirs = current.GetDirectories(".git");
                if (gitDirs.Length > 0)
                {
                    return current.FullName;
                }
                
                current = current.Parent;
            }
            
            return null;
        }
        #endregion

        #region Maintenance Package Validation
        /// <summary>
        /// Produces the folder that holds the files to copy and rewrites upgradeResult to match.
        /// UpgradeSourcePath ends at the package's "Server Update" subfolder, and for file or URL
        /// sources DestinationFolderPath becomes the extraction subfolder. Returns false when
        /// extraction throws, the subfolder is missing, or it is empty.
        /// </summary>
        private async Task<bool> ValidateMaintenancePackage(UpgradeDialogResult upgradeResult, IProgress<ProgressInfo>? progress)
        {
            progress?.Report(new ProgressInfo(15, "Extracting maintenance package", ""));
            _logger.LogInfo("Extracting maintenance package from " + upgradeResult.UpgradeSourcePath);

            try
            {
                string extractionFolder;

                // Folder source: use selected folder directly as maintenance source (no extraction needed)
                if (upgradeResult.SelectedSourceType == GetUpgradeFilePathDialog.SourceType.Folder)
                {
                    _logger.LogInfo("Folder source selected - using source directory directly (no extraction needed)");
                    // For a folder source at C:\Pkg, the subfolder searched is C:\Pkg\Server
                    // Update; nothing is created or copied.
                    extractionFolder = upgradeResult.UpgradeSourcePath;
                }
                else
                {
                    // File or URL source: extract to DestinationFolderPath
                    // Create an extraction subfolder under DestinationFolderPath to avoid conflicts
                    // Include package name and timestamp for clarity
                    extractionFolder = upgradeResult.DestinationFolderPath;
                    
                    // Get source package name for subfolder
                    var extractionPackageName = Path.GetFileNameWithoutExtension(upgradeResult.UpgradeSourcePath);
                    
                    // For URL sources, use the downloaded file name
                    if (upgradeResult.SelectedSourceType == GetUpgradeFilePathDialog.SourceType.Url)
                    {
                        // Uri.LocalPath gives the path part of the URL, so its last segment
                        // without the extension becomes the name. A string that fails to parse as
                        // a Uri falls back to the fixed name URLPackage.
                        try
                        {
                            var url = new Uri(upgradeResult.UpgradeSourcePath);
                            extractionPackageName = Path.GetFileNameWithoutExtension(url.LocalPath);
                        }
                        catch { extractionPackageName = "URLPackage"; }
                    }

                    // Timestamp for unique, sortable folders
                    var extractionTimestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
                    // The timestamp has 14 digits, ordered year through second, so folder names
                    // sort by time. Worked example: destination D:\Work and a file source named
                    // SP_PATCH_A.zip give D:\Work\Extracted_SP_PATCH_A_ followed by those 14
                    // digits. Two runs in the same second with the same package share one folder,
                    // because CreateDirectory does not fail on an existing directory.
                    var extractionSubfolderName = $"Extracted_{extractionPackageName}_{extractionTimestamp}";
                    extractionFolder = Path.Combine(upgradeResult.DestinationFolderPath, extractionSubfolderName);
                    
                    _logger.LogInfo("Creating extraction subfolder: " + extractionFolder);
                    // The subfolder is created before CopyFolder writes into it. The cast to
                    // Util.SourceType converts by underlying numeric value, so both SourceType
                    // enums must keep matching member values.
                    Directory.CreateDirectory(extractionFolder);
                    
                    // Update the DestinationFolderPath to point to the actual extraction folder
                    // This ensures cleanup operations work on the correct location
                    upgradeResult.DestinationFolderPath = extractionFolder;
                    
                    // Extract upgrade package using CopyFolder
                    await Task.Run(() => ConfigurationManagementLib.Util.CopyFolder((ConfigurationManagementLib.Util.SourceType)upgradeResult.SelectedSourceType, upgradeResult.UpgradeSourcePath, extractionFolder));
                }

                progress?.Report(new ProgressInfo(25, "Validating package structure", ""));

                // Maintenance package should contain "Server Update" subfolder
                var maintenanceFilesPath = Path.Combine(extractionFolder, MaintenanceFilesSubfolder);
                
                // Only "Server Update" is looked for; a package without it fails here even if it
                // holds other files.
                if (Directory.Exists(maintenanceFilesPath))
                {
                    // From here on UpgradeSourcePath names the subfolder, not the package, so the
                    // confirmation message shows this path and the copy reads from it.
                    upgradeResult.UpgradeSourcePath = maintenanceFilesPath;
                    _logger.LogInfo("Found maintenance files in: " + maintenanceFilesPath);
                }
                else
                {
                    _logger.LogError("Maintenance package does not contain expected file structure");
                    _logger.LogError("Expected folders: " + MaintenanceFilesSubfolder);
                    return false;
                }

                // Validate that the extracted content has files
                if (!Directory.EnumerateFileSystemEntries(upgradeResult.UpgradeSourcePath).Any())
                {
                    // Any entry counts, so a subfolder holding only empty subdirectories still
                    // passes this check.
                    _logger.LogError("Maintenance package contains no files to install");
                    return false;
                }

                _logger.LogInfo("Maintenance package validation completed successfully");
                _logger.LogInfo("Source folder: " + upgradeResult.UpgradeSourcePath);
                if (upgradeResult.SelectedSourceType != GetUpgradeFilePathDialog.SourceType.Folder)
                {
                    _logger.LogInfo("Extraction folder for cleanup: " + upgradeResult.DestinationFolderPath);
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("Error validating maintenance package: " + ex.Message);
                return false;
            }
        }
        #endregion

        #region Safety and Confirmation
        /// <summary>
        /// The message shows the rewritten UpgradeSourcePath, meaning the "Server Update" folder
        /// rather than the original package location. The dialog's answer is returned unchanged,
        /// and false makes the caller clean up and stop.
        /// </summary>
        private async Task<bool> GetUserConfirmation(UpgradeDialogResult upgradeResult)
        {
            _logger.LogInfo("Requesting user confirmation for maintenance release");

            string confirmationMessage = $"Ready to apply maintenance release from:\n" +
                                       $"{upgradeResult.UpgradeSourcePath}\n\n" +
                                       $"This will update application files but preserve all configuration settings.\n" +
                                       $"A backup will be created before applying changes.\n\n" +
                                       $"Do you want to proceed?";

            var confirmed = await _dialogService.ShowConfirmationAsync(confirmationMessage, "Confirm Maintenance Release");
            
            if (confirmed)
            {
                _logger.LogInfo("User confirmed maintenance release operation");
            }
            else
            {
                _logger.LogWarning("Maintenance release cancelled by user at confirmation");
            }

            return confirmed;
        }
        #endregion

        #region Maintenance Release Execution
        /// <summary>
        /// Steps run strictly in order and each failure returns false at once, so files are never
        /// copied without a backup path in hand and cleanup runs only after validation passes. On
        /// those early returns the extraction folder stays on disk. Exceptions are logged and
        /// become false.
        /// </summary>
        private async Task<bool> ExecuteMaintenanceRelease(UpdateContext context, UpgradeDialogResult upgradeResult, IProgress<ProgressInfo>? progress)
        {
            try
            {
                // Step 1: Create backup of current production folder
                progress?.Report(new ProgressInfo(40, "Creating backup", ""));
                var backupPath = await CreateBackup(context);
                
                // CreateBackup turns exceptions into null, and an empty string from the service is
                // treated the same way, so either one stops the release before any production file
                // is touched.
                if (string.IsNullOrEmpty(backupPath))
                {
                    return false;
                }

                // Step 2: Copy maintenance files to production folder
                progress?.Report(new ProgressInfo(70, "Applying maintenance files", ""));
                var copyResult = await ApplyMaintenanceFiles(context, upgradeResult, progress);
                
                if (!copyResult)
                {
                    return false;
                }

                // Step 3: Validate the installation
                progress?.Report(new ProgressInfo(90, "Validating installation", ""));
                var validationResult = await ValidateInstallation(context);
                
                if (!validationResult)
                {
                    return false;
                }

                // Step 4: Cleanup temporary files (only for file/URL sources that were extracted)
                if (upgradeResult.SelectedSourceType != GetUpgradeFilePathDialog.SourceType.Folder)
                {
                    // Reached only for file and URL sources, where DestinationFolderPath was
                    // rewritten during validation to the extraction subfolder, so only that
                    // subfolder is cleaned up.
                    progress?.Report(new ProgressInfo(95, "Cleaning up temporary files", ""));
                    await CleanupTemporaryFiles(upgradeResult.DestinationFolderPath);
                }
                else
                {
                    _logger.LogInfo("Folder source used directly - no temporary files to clean up");
                }

                progress?.Report(new ProgressInfo(100, "Maintenance Release completed successfully", ""));
                _logger.LogInfo("Maintenance release operation completed successfully");
                _logger.LogInfo("Backup created at: " + backupPath);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("Error during maintenance release execution: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The backup goes into the production folder's parent: for example, C:\Apps\Prod is backed
        /// up into C:\Apps. For a drive root, GetParent returns null and null is passed on to
        /// CreateBackupAsync. Any exception returns null.
        /// </summary>
        private async Task<string?> CreateBackup(UpdateContext context)
        {
            _logger.LogInfo("Creating backup of current production installation");
            
            try
            {
                // Create backup in the parent directory
                var parentDirectory = Directory.GetParent(context.CurrentProductionFolder)?.FullName;
                var backupPath = await _fileOperationService.CreateBackupAsync(
                    context.CurrentProductionFolder, 
                    parentDirectory
                );

                _logger.LogInfo("Backup created successfully: " + backupPath);
                return backupPath;
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to create backup: " + ex.Message);
                return null;
            }
        }

        private async Task<bool> ApplyMaintenanceFiles(UpdateContext context, UpgradeDialogResult upgradeResult, IProgress<ProgressInfo>? progress)
        {
            _logger.LogInfo("Applying maintenance files from " + upgradeResult.UpgradeSourcePath);
            _logger.LogInfo("Target production folder: " + context.CurrentProductionFolder);
            _logger.LogInfo("NOTE: Configuration files will be EXCLUDED and preserved");

            try
            {
                // The preview check lives here, after CreateBackup, so a preview run still creates
                // a real backup and runs validation; only the copy is skipped.
                if (context.IsPreviewMode)
                {
                    _logger.LogInfo("PREVIEW MODE: Files would be copied but no actual changes made");
                    return true;
                }

                // Configuration file patterns to exclude from copy
                var excludePatterns = new[]
                {
                    "web.config",
                    "Web.config",
                    "WEB.CONFIG",
                    "appsettings.json",
                    "appsettings.*.json",
                    "*.config",
                    "*.pfx",
                    "*.cer",
                    "*.mdf",  // Exclude database files
                    "*.ldf"   // Exclude database log files
                };

                // The pattern list is passed to CopyFilesAsync unchanged, so matching, including
                // letter case, is done inside that call.
                _logger.LogInfo("Exclusion patterns: " + string.Join(", ", excludePatterns));

                // Copy maintenance files (application files only) with exclusions
                await _fileOperationService.CopyFilesAsync(
                    upgradeResult.UpgradeSourcePath, 
                    context.CurrentProductionFolder, 
                    progress,
                    excludePatterns);

                _logger.LogInfo("Maintenance files applied successfully");
                _logger.LogInfo("Configuration files preserved (excluded from copy)");
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to apply maintenance files: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Delegates to ValidateFileStructureAsync on the production folder; an exception is logged
        /// and counted as a failed validation.
        /// </summary>
        private async Task<bool> ValidateInstallation(UpdateContext context)
        {
            _logger.LogInfo("Validating installation after maintenance release");

            try
            {
                // Use the file operation service to validate the file structure
                var validationResult = await _fileOperationService.ValidateFileStructureAsync(context.CurrentProductionFolder);
                
                if (validationResult)
                {
                    _logger.LogInfo("Installation validation passed");
                }
                else
                {
                    _logger.LogError("Installation validation failed");
                }

                return validationResult;
            }
            catch (Exception ex)
            {
                _logger.LogError("Error during installation validation: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Failures are logged as warnings and swallowed, so the caller's result never depends on
        /// whether the temporary folder could be removed.
        /// </summary>
        private async Task CleanupTemporaryFiles(string tempFolder)
        {
            try
            {
                await _fileOperationService.CleanupTemporaryFilesAsync(tempFolder);
                _logger.LogInfo("Temporary files cleaned up successfully");
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Failed to cleanup temporary files: " + ex.Message);
                // Don't fail the entire operation if cleanup fails
            }
        }
        #endregion

        #region Error Handling
        private void HandleOperationError(Exception ex, IProgress<ProgressInfo>? progress)
        {
            string errorMessage = $"Critical error during Maintenance Release: {ex.Message}";
            _logger.LogError(errorMessage);
            _logger.LogError($"Stack trace: {ex.StackTrace}");

            progress?.Report(new ProgressInfo(0, $"Error: {ex.Message}", ""));
        }
        #endregion
        
        /// <summary>
        /// Restores from state.BackupPath only when it names an existing file, which is opened as a
        /// ZIP archive, and then removes state.TempFolder if it exists. Returns true even when no
        /// backup was available, and false only when the restore or the cleanup throws.
        /// </summary>
        public async Task<bool> RollbackAsync(OperationState state)
        {
            _logger.LogWarning("========== MAINTENANCE RELEASE ROLLBACK INITIATED ==========");
            _logger.LogWarning($"Operation ID: {state.OperationId}");
            _logger.LogWarning($"Operation started at: {state.StartTime}");
            _logger.LogWarning($"Completed steps before failure:");
            _logger.LogWarning(state.GetStepsSummary());
            _logger.LogWarning("===========================================================");

            try
            {
                // Restore backup if available
                if (!string.IsNullOrEmpty(state.BackupPath) && File.Exists(state.BackupPath))
                {
                    _logger.LogInfo($"Restoring production folder from backup: {state.BackupPath}");
                    _logger.LogInfo($"Target: {state.ProductionFolder}");
                    
                    // Restore from ZIP backup using ZIP-specific logic
                    using (var archive = System.IO.Compression.ZipFile.OpenRead(state.BackupPath))
                    {
                        foreach (var entry in archive.Entries)
                        {
                            // Each entry's full name is resolved under ProductionFolder. For
                            // example, entry bin/App.dll lands at ProductionFolder\bin\App.dll,
                            // and missing directories are created first.
                            var destinationPath = Path.Combine(state.ProductionFolder, entry.FullName);
                            var destinationDir = Path.GetDirectoryName(destinationPath);
                            
                            if (!string.IsNullOrEmpty(destinationDir) && !Directory.Exists(destinationDir))
                            {
                                Directory.CreateDirectory(destinationDir);
                            }
                            
                            // Entries with an empty Name are directory entries; only their
                            // directory is created, because ExtractToFile needs a file name.
                            // Existing files are overwritten, and files not in the archive are
                            // left as they are.
                            if (!string.IsNullOrEmpty(entry.Name))
                            {
                                entry.ExtractToFile(destinationPath, overwrite: true);
                            }
                        }
                    }
                    
                    _logger.LogInfo($"Successfully restored {state.ProductionFolder} from backup");
                }
                else
                {
                    _logger.LogWarning($"No backup available for restoration");
                    _logger.LogWarning($"Backup path: {state.BackupPath ?? "(null)"}");
                    _logger.LogWarning($"File exists: {(string.IsNullOrEmpty(state.BackupPath) ? "N/A" : File.Exists(state.BackupPath).ToString())}");
                }

                // Cleanup temporary folder
                if (!string.IsNullOrEmpty(state.TempFolder) && Directory.Exists(state.TempFolder))
                {
                    // Cleanup runs after the restore in the same try, so a cleanup exception also
                    // makes the rollback report failure.
                    _logger.LogInfo($"Cleaning up temporary folder: {state.TempFolder}");
                    await _fileOperationService.CleanupTemporaryFilesAsync(state.TempFolder);
                    _logger.LogInfo("Temporary folder cleanup completed");
                }

                _logger.LogWarning("========== MAINTENANCE RELEASE ROLLBACK COMPLETED ==========");
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("========== MAINTENANCE RELEASE ROLLBACK FAILED ==========");
                _logger.LogError($"Rollback error: {ex.Message}");
                _logger.LogError($"Stack trace: {ex.StackTrace}");
                _logger.LogError("MANUAL INTERVENTION REQUIRED");
                _logger.LogError($"Backup location: {state.BackupPath}");
                _logger.LogError($"Production folder: {state.ProductionFolder}");
                _logger.LogError("==========================================================");
                return false;
            }
        }
    }
}
