/*
 * Routes an update request to one of four operation objects, each keyed by SystemUpdateOptions and
 * all built once in the constructor. ExecuteOperationAsync looks up the operation, checks the
 * context through ValidateContext, which also sets the context's RequiresGenericPath flag, and
 * then awaits the operation. Each failure path ends in a logged message, a 0 percent progress
 * report and a false result; thrown exceptions are caught rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Operations;

namespace SystemUpdateAppCore.Services
{
    /// <summary>
    /// Main update manager that orchestrates different update operations
    /// </summary>
    public class UpdateManager
    {
        /// <summary>
        /// Filled once at construction with one entry per option. Execution, the option listing and
        /// the name lookup all read it.
        /// </summary>
        private readonly Dictionary<SystemUpdateOptions, IUpdateOperation> _operations;
        private readonly ILogger _logger;
        private readonly IDialogService _dialogService;

        public UpdateManager(ILogger logger, IDialogService dialogService, IFileOperationService? fileOperationService = null)
        {
            _logger = logger;
            _dialogService = dialogService;

            // When no file service is supplied, one is built on the same logger, and the in-place
            // and maintenance operations share that one instance. FileOperationService throws
            // ArgumentNullException for a null logger, so in that case a null logger fails here.
            var fileOps = fileOperationService ?? new FileOperationService(logger);

            _operations = new Dictionary<SystemUpdateOptions, IUpdateOperation>
            {
                { SystemUpdateOptions.InPlace, new InPlaceUpdateOperation(logger, dialogService, fileOps) },
                { SystemUpdateOptions.NewInstallation, new NewInstallationOperation(logger) },
                { SystemUpdateOptions.KeyRotation, new KeyRotationOperation(logger) },
                { SystemUpdateOptions.MaintenanceRelease, new MaintenanceReleaseOperation(logger, dialogService, fileOps) }
            };
        }

        /// <summary>
        /// Executes the specified update operation
        /// </summary>
        public async Task<bool> ExecuteOperationAsync(
            SystemUpdateOptions operationType,
            UpdateContext context,
            IProgress<ProgressInfo>? progress = null)
        {
            try
            {
                // An option value with no entry, such as an integer cast to the enum, ends here
                // with false rather than an exception.
                if (!_operations.TryGetValue(operationType, out var operation))
                {
                    string message = $"Unknown update option: {operationType}";
                    _logger.LogError(message);
                    progress?.Report(new ProgressInfo(0, message));
                    return false;
                }

                // A null context throws inside ValidateContext, and the general catch below
                // reports it as an unexpected error.
                if (!ValidateContext(context, operationType))
                {
                    _logger.LogError($"Invalid context for operation");
                    progress?.Report(new ProgressInfo(0, "Invalid context for operation"));
                    return false;
                }

                _logger.LogInfo($"Starting {operation.OperationName} operation...");

                return await operation.ExecuteAsync(context, progress);
            }
            catch (OperationCanceledException ex)
            {
                // This catch sits before the general handler so cancellation is logged as a
                // warning rather than an error. It still yields false.
                string message = $"Operation was cancelled: {ex.Message}";
                _logger.LogWarning(message);
                progress?.Report(new ProgressInfo(0, message));
                return false;
            }
            catch (Exception ex)
            {
                string message = $"Unexpected error during {operationType}: {ex.Message}";
                _logger.LogError(message);
                progress?.Report(new ProgressInfo(0, message));
                return false;
            }
        }

        /// <summary>
        /// Validates the context for the given operation type
        /// </summary>
        private bool ValidateContext(UpdateContext context, SystemUpdateOptions operationType)
        {
            // Production folder is always required
            if (!context.IsValid)
            {
                _logger.LogError("Invalid context: Missing required production folder");
                return false;
            }

            // Set RequiresGenericPath based on operation type
            context.RequiresGenericPath = operationType == SystemUpdateOptions.NewInstallation;

            // RequiresGenericPath is assigned just above, true only for NewInstallation, so it
            // already matches the requested operation when IsGenericPathValid is read.
            if (!context.IsGenericPathValid)
            {
                _logger.LogError("Invalid context: Generic path required for New Installation");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets available update operations
        /// </summary>
        public IEnumerable<SystemUpdateOptions> GetAvailableOperations()
        {
            // Returns the dictionary's live key collection rather than a copy, listing exactly the
            // four options registered in the constructor.
            return _operations.Keys;
        }

        /// <summary>
        /// Gets operation display name
        /// </summary>
        public string GetOperationName(SystemUpdateOptions operationType)
        {
            // Falls back to the enum's own name for an option with no registered operation, so an
            // unknown value still yields a name.
            return _operations.TryGetValue(operationType, out var operation)
                ? operation.OperationName
                : operationType.ToString();
        }
    }

}
