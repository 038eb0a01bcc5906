/*
 * Copies configuration from the current production installation into a new installation folder. It
 * checks that both paths are set, builds a WebConfigMigrationHelper that logs through the shared
 * ILogger, and runs its sync method on a worker thread with the NewInstallation migration type.
 * Progress goes 10, 25 and 50, then 100 or 0. Exceptions from the sync are logged, rethrown and
 * turned into false by ExecuteAsync, while rollback does nothing and reports success.
 */
using System;
using System.Threading.Tasks;
using ConfigurationManagementLib;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Services;

namespace SystemUpdateAppCore.Operations
{
    public class NewInstallationOperation : IUpdateOperation
    {
        private readonly ILogger _logger;

        public NewInstallationOperation(ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public string OperationName => "New Installation";
        public SystemUpdateOptions UpdateType => SystemUpdateOptions.NewInstallation;

        public async Task<bool> ExecuteAsync(UpdateContext context, IProgress<ProgressInfo>? progress = null)
        {
            try
            {
                if (!ValidateContext(context))
                {
                    return false;
                }

                // This first report carries the context's PreviewText as its detail; later reports
                // pass an empty string.
                progress?.Report(new ProgressInfo(10, "Starting New Installation", context.PreviewText));
                _logger.LogInfo($"Beginning new installation operation {context.PreviewText}");
                _logger.LogInfo($"Source (Production): {context.CurrentProductionFolder}");
                _logger.LogInfo($"Destination (New Installation): {context.GenericOptionPath}");

                progress?.Report(new ProgressInfo(25, "Initializing configuration manager", ""));
                var configManagerHelper = CreateConfigurationHelper();

                progress?.Report(new ProgressInfo(50, "Synchronizing configuration files", ""));
                var success = await PerformConfigurationSync(configManagerHelper, context);

                ReportFinalStatus(success, progress);

                return success;
            }
            catch (Exception ex)
            {
                HandleOperationError(ex, progress);
                return false;
            }
        }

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

            // GenericOptionPath is the destination of the sync. Neither path is checked for
            // existence here, only for being non-blank.
            if (string.IsNullOrWhiteSpace(context.GenericOptionPath))
            {
                _logger.LogError("New installation path (GenericOptionPath) is not specified");
                return false;
            }

            _logger.LogInfo("Context validation passed");
            return true;
        }

        private WebConfigMigrationHelper CreateConfigurationHelper()
        {
            _logger.LogInfo("Initializing WebConfigMigrationHelper");
            // The logger's method is assigned directly, because the helper's delegate takes the
            // same WebConfigMigrationHelper.Level that ILogger.WriteFormattedLog accepts, so no
            // level bridge is needed.
            var helper = new WebConfigMigrationHelper
            {
                WriteFormattedLog = _logger.WriteFormattedLog
            };
            _logger.LogInfo("Configuration helper initialized successfully");
            return helper;
        }

        private async Task<bool> PerformConfigurationSync(WebConfigMigrationHelper configManagerHelper, UpdateContext context)
        {
            _logger.LogInfo("Starting configuration file synchronization");

            try
            {
                // The sync call is synchronous, so Task.Run moves it to the thread pool.
                // Production is the source and GenericOptionPath the target, preview mode is
                // passed through, and the final flag is false. The returned bool becomes the
                // operation result.
                var result = await Task.Run(() => configManagerHelper.SyncProductionInstallationConfigFilesToNewInstallationConfigFiles(
                    WebConfigMigrationHelper.MigrationType.NewInstallation,
                    context.CurrentProductionFolder,
                    context.GenericOptionPath,
                    context.IsPreviewMode,
                    false
                ));

                if (result)
                {
                    _logger.LogInfo("Configuration synchronization completed successfully");
                }
                else
                {
                    _logger.LogError("Configuration synchronization failed - check previous log entries for details");
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError("Error during configuration synchronization: " + ex.Message);
                // Only the message is logged here; rethrowing lets ExecuteAsync's catch log the
                // stack trace and report 0 percent.
                throw; // Re-throw to be handled by caller
            }
        }

        /// <summary>
        /// Failure resets progress to 0 rather than leaving it at the last reported 50.
        /// </summary>
        private void ReportFinalStatus(bool success, IProgress<ProgressInfo>? progress)
        {
            if (success)
            {
                progress?.Report(new ProgressInfo(100, "New Installation completed successfully", ""));
                _logger.LogInfo("New installation operation completed successfully");
            }
            else
            {
                progress?.Report(new ProgressInfo(0, "New Installation failed", ""));
                _logger.LogError("New installation operation failed");
            }
        }

        private void HandleOperationError(Exception ex, IProgress<ProgressInfo>? progress)
        {
            string errorMessage = $"Critical error during New Installation: {ex.Message}";
            _logger.LogError(errorMessage);
            _logger.LogError($"Stack trace: {ex.StackTrace}");

            progress?.Report(new ProgressInfo(0, $"Error: {ex.Message}", ""));
        }

        /// <summary>
        /// No state is inspected or undone; the method always yields true.
        /// </summary>
        public async Task<bool> RollbackAsync(OperationState state)
        {
            _logger.LogInfo("Rollback not applicable for New Installation operation");
            return await Task.FromResult(true);
        }
    }
}
