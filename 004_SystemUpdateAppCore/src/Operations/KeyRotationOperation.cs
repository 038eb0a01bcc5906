/*
 * Rotates keys for the installation in the production folder. The update context is validated
 * first, then a configuration helper and a key rotation helper are built, and the rotation runs on
 * a worker thread with its outcome returned as a bool. ExecuteAsync drives this sequence and
 * reports progress at 10, 25, 40 and 50 percent, then 100 on success or 0 on failure. Both helpers
 * write into the same ILogger; the key rotation helper goes through a bridge that translates its
 * log level enum. Exceptions from the rotation are logged, rethrown, and turned into a false
 * result by ExecuteAsync, while rollback does nothing and reports success.
 */
using System;
using System.Threading.Tasks;
using ConfigurationManagementLib;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Services;

namespace SystemUpdateAppCore.Operations
{
    /// <summary>
    /// Holds no per-run state besides the logger, so each call works only from the context it is
    /// given.
    /// </summary>
    public class KeyRotationOperation : IUpdateOperation
    {
        private readonly ILogger _logger;

        public KeyRotationOperation(ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public string OperationName => "Key Rotation";
        public SystemUpdateOptions UpdateType => SystemUpdateOptions.KeyRotation;

        /// <summary>
        /// Any exception from the steps below, including the one rethrown by PerformKeyRotation,
        /// lands in the catch, which logs it, reports 0 percent and returns false, so callers only
        /// ever see a bool.
        /// </summary>
        public async Task<bool> ExecuteAsync(UpdateContext context, IProgress<ProgressInfo>? progress = null)
        {
            try
            {
                // A null context or a blank production folder stops here with false before any
                // progress is reported; the folder's existence is not checked.
                if (!ValidateContext(context))
                {
                    return false;
                }

                progress?.Report(new ProgressInfo(10, "Starting Key Rotation", ""));
                _logger.LogInfo($"Beginning key rotation operation - this is a critical security operation");
                _logger.LogInfo($"Production folder: {context.CurrentProductionFolder}");
                _logger.LogInfo($"Preview mode: {context.IsPreviewMode}");

                progress?.Report(new ProgressInfo(25, "Initializing configuration manager", ""));
                // The configuration helper is built first because it is handed to RotateKeys as an
                // argument along with the production folder.
                var configManagerHelper = CreateConfigurationHelper();

                progress?.Report(new ProgressInfo(40, "Initializing key rotation system", ""));
                var keyRotationHelper = CreateKeyRotationHelper();

                progress?.Report(new ProgressInfo(50, "Processing key rotation tasks", ""));
                _logger.LogInfo("Starting key rotation process - this may take several minutes");

                var success = await PerformKeyRotation(keyRotationHelper, context, configManagerHelper);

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

            // IsNullOrWhiteSpace rejects null, empty and whitespace-only paths such as a lone
            // space.
            if (string.IsNullOrWhiteSpace(context.CurrentProductionFolder))
            {
                _logger.LogError("Current production folder path is not specified");
                return false;
            }

            _logger.LogInfo("Context validation passed for key rotation operation");
            return true;
        }

        private WebConfigMigrationHelper CreateConfigurationHelper()
        {
            _logger.LogInfo("Initializing WebConfigMigrationHelper for key rotation");
            var helper = new WebConfigMigrationHelper
            {
                WriteFormattedLog = _logger.WriteFormattedLog
            };
            _logger.LogInfo("Configuration helper initialized successfully");
            return helper;
        }

        private SystemKeyRotation CreateKeyRotationHelper()
        {
            _logger.LogInfo("Initializing SystemKeyRotation helper");
            
            // SystemKeyRotation logs with its own Level enum, while the ILogger method takes
            // WebConfigMigrationHelper.Level, so the lambda converts each call's level before
            // forwarding the message.
            var helper = new SystemKeyRotation
            {
                WriteFormattedLog = (message, level) =>
                {
                    var webConfigLevel = ConvertToWebConfigLevel(level);
                    _logger.WriteFormattedLog(message, webConfigLevel);
                }
            };
            
            _logger.LogInfo("Key rotation helper initialized with logging bridge");
            return helper;
        }

        private async Task<bool> PerformKeyRotation(SystemKeyRotation keyRotationHelper, UpdateContext context, WebConfigMigrationHelper configManagerHelper)
        {
            _logger.LogInfo("Executing key rotation - beginning cryptographic operations");

            try
            {
                // RotateKeys is synchronous, so Task.Run moves it onto the thread pool while the
                // caller awaits; preview mode is passed through, and the returned bool becomes the
                // operation's result.
                var result = await Task.Run(() => keyRotationHelper.RotateKeys(
                    context.CurrentProductionFolder,
                    configManagerHelper,
                    context.IsPreviewMode
                ));

                if (result)
                {
                    _logger.LogInfo("Key rotation operation completed successfully");
                    _logger.LogInfo("All encryption keys have been updated and database re-encrypted");
                }
                else
                {
                    _logger.LogError("Key rotation operation failed - check previous log entries for details");
                    _logger.LogError("System remains with original encryption keys");
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError($"Critical error during key rotation: {ex.Message}");
                _logger.LogError("Key rotation was not completed - system integrity maintained");
                // Only the message is logged here; rethrowing lets ExecuteAsync's catch also log
                // the stack trace and report 0 percent progress.
                throw; // Re-throw to be handled by caller
            }
        }

        /// <summary>
        /// Maps each level by name; any value outside the six named members, such as an
        /// out-of-range cast integer, falls back to Info instead of throwing.
        /// </summary>
        private static WebConfigMigrationHelper.Level ConvertToWebConfigLevel(SystemKeyRotation.Level level)
        {
            return level switch
            {
                SystemKeyRotation.Level.Debug => WebConfigMigrationHelper.Level.Debug,
                SystemKeyRotation.Level.Info => WebConfigMigrationHelper.Level.Info,
                SystemKeyRotation.Level.Warning => WebConfigMigrationHelper.Level.Warning,
                SystemKeyRotation.Level.Error => WebConfigMigrationHelper.Level.Error,
                SystemKeyRotation.Level.Critical => WebConfigMigrationHelper.Level.Critical,
                SystemKeyRotation.Level.Verbose => WebConfigMigrationHelper.Level.Verbose,
                _ => WebConfigMigrationHelper.Level.Info
            };
        }

        /// <summary>
        /// Failure reports 0 rather than leaving the last value of 50, so a progress display drops
        /// back instead of stalling mid-way.
        /// </summary>
        private void ReportFinalStatus(bool success, IProgress<ProgressInfo>? progress)
        {
            if (success)
            {
                progress?.Report(new ProgressInfo(100, "Key rotation completed successfully", ""));
                _logger.LogInfo("Key rotation operation completed successfully");
                _logger.LogInfo("SECURITY: All encryption keys have been rotated and database re-encrypted");
            }
            else
            {
                progress?.Report(new ProgressInfo(0, "Key rotation failed", ""));
                _logger.LogError("Key rotation operation failed");
                _logger.LogError("SECURITY: Original encryption keys remain in use");
            }
        }

        private void HandleOperationError(Exception ex, IProgress<ProgressInfo>? progress)
        {
            string errorMessage = $"Critical error during Key Rotation: {ex.Message}";
            _logger.LogError(errorMessage);
            _logger.LogError($"Stack trace: {ex.StackTrace}");
            _logger.LogError("SECURITY: Key rotation was not completed - original keys remain active");

            progress?.Report(new ProgressInfo(0, $"Error: {ex.Message}", ""));
        }

        /// <summary>
        /// Nothing is undone and the state is not inspected; the method always yields true.
        /// </summary>
        public async Task<bool> RollbackAsync(OperationState state)
        {
            _logger.LogInfo("Rollback not applicable for Key Rotation operation");
            _logger.LogInfo("Original encryption keys remain active if rotation failed");
            return await Task.FromResult(true);
        }
    }
}
