/*
 * Drives a single update run requested from the main form: it disables the form's controls, checks
 * the context and asks the user to confirm, shows progress, runs the operation through
 * UpdateManager, then reports success, failure or an exception in a dialog. The form passes in
 * three callbacks for progress values, progress visibility and control enabling, so the controller
 * never touches controls directly. Progress from the manager flows through a
 * Progress<ProgressInfo> that both updates the display and logs each message. A call counter
 * shared by all runs lets a finished run's delayed cleanup skip hiding progress when a newer run
 * has started.
 */
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Services;

namespace SystemUpdateAppCore.Controllers
{
    /// <summary>
    /// Controller that manages the interaction between the UI (MainForm) and business logic (UpdateManager)
    /// </summary>
    public class MainFormController
    {
        /// <summary>
        /// Runs the chosen operation and supplies the display name that every confirmation and
        /// result dialog uses.
        /// </summary>
        private readonly UpdateManager _updateManager;
        private readonly ILogger _logger;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Form callbacks that set the progress value and text, show or hide the progress display,
        /// and enable or disable the input controls.
        /// </summary>
        private readonly Action<ProgressInfo> _updateProgressAction;
        private readonly Action<bool> _showProgressAction;
        private readonly Action<bool> _setControlsEnabledAction;
        /// <summary>
        /// Counts calls to ExecuteUpdateAsync; each call keeps its own number to compare in its
        /// finally block.
        /// </summary>
        private int _operationVersion;

        /// <summary>
        /// Stores the collaborators and callbacks as given; none is checked for null, so a missing
        /// callback fails only when it is first invoked.
        /// </summary>
        public MainFormController(
            UpdateManager updateManager,
            ILogger logger,
            IDialogService dialogService,
            Action<ProgressInfo> updateProgressAction,
            Action<bool> showProgressAction,
            Action<bool> setControlsEnabledAction)
        {
            _updateManager = updateManager;
            _logger = logger;
            _dialogService = dialogService;
            _updateProgressAction = updateProgressAction;
            _showProgressAction = showProgressAction;
            _setControlsEnabledAction = setControlsEnabledAction;
        }

        /// <summary>
        /// Executes the specified update operation with user confirmation and progress tracking
        /// </summary>
        public async Task<bool> ExecuteUpdateAsync(SystemUpdateOptions updateType, UpdateContext context)
        {
            // Pre-increment gives this call a unique number. Example: run A takes 1; if run B
            // starts during A's two-second delay it takes 2, and A's later check sees 1 != 2 and
            // leaves B's progress display visible.
            var operationVersion = ++_operationVersion;
            // Controls are disabled before validation; the finally block re-enables them on every
            // exit, including cancellation and exceptions.
            _setControlsEnabledAction(false);

            try
            {
                // Validate context
                if (!await ValidateAndConfirmOperation(updateType, context))
                {
                    _logger.LogError("Operation cancelled or validation failed.");
                    return false;
                }

                // Create progress reporter
                var progress = new Progress<ProgressInfo>(progressInfo =>
                {
                    _updateProgressAction(progressInfo);
                    _logger.LogInfo(progressInfo.Message);
                });

                // Shown only after confirmation, so a cancelled run never displays progress.
                _showProgressAction(true);

                // Execute the operation
                var result = await _updateManager.ExecuteOperationAsync(updateType, context, progress);

                if (result)
                {
                    _logger.LogInfo("Process succeeded.");
                    // Forces 100% on success regardless of the last value the operation reported.
                    _updateProgressAction(new ProgressInfo(100, "Operation completed successfully"));
                    
                    // Show success dialog with appropriate message
                    ShowOperationSuccessDialog(updateType, context);
                }
                else
                {
                    _logger.LogError("Process request failed.");
                    // Resets the bar to 0 so a partly filled bar is not left after a failure.
                    _updateProgressAction(new ProgressInfo(0, "Operation failed"));
                    
                    // Show failure dialog
                    ShowOperationFailureDialog(updateType, context);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any exception from validation, the confirmation dialog, the manager or the
                // outcome dialogs ends here; only its message is logged and shown, and the call
                // returns false.
                _logger.LogError("An unexpected error occurred: " + ex.Message);
                _updateProgressAction(new ProgressInfo(0, "Error: " + ex.Message));
                ShowCriticalErrorDialog(updateType, ex);
                return false;
            }
            finally
            {
                // Controls come back before the delay so the user is not blocked while the final
                // status stays visible.
                _setControlsEnabledAction(true);
                await Task.Delay(2000); // Give user time to see final status
                // Only the newest run hides progress; see the example on the counter increment.
                // This also runs for cancelled runs, hiding a display that was never shown.
                if (operationVersion == _operationVersion)
                    _showProgressAction(false);
            }
        }

        /// <summary>
        /// Returns false with a warning when the context has no production folder, without asking;
        /// otherwise returns the user's answer to a confirmation that names the operation.
        /// </summary>
        private async Task<bool> ValidateAndConfirmOperation(SystemUpdateOptions updateType, UpdateContext context)
        {
            if (!context.IsValid)
            {
                _dialogService.ShowWarning("Please select a valid production folder.", "Validation Error");
                return false;
            }

            var operationName = _updateManager.GetOperationName(updateType);
            return await _dialogService.ShowConfirmationAsync(
                $"You have selected '{operationName}'. Do you want to proceed?",
                "Confirm Operation");
        }

        /// <summary>
        /// Picks a title and message per operation type, with separate preview-mode wording that
        /// says nothing was changed; values outside the four listed options fall to a generic
        /// message built from the operation name.
        /// </summary>
        private void ShowOperationSuccessDialog(SystemUpdateOptions updateType, UpdateContext context)
        {
            var operationName = _updateManager.GetOperationName(updateType);
            string message;
            string title;

            switch (updateType)
            {
                case SystemUpdateOptions.InPlace:
                    title = "Upgrade Complete";
                    message = context.IsPreviewMode 
                        ? "Preview mode: The upgrade simulation completed successfully!\n\n" +
                          "No actual changes were made to your system. " +
                          "Review the operation log for details."
                        : "The in-place upgrade has been completed successfully!\n\n" +
                          "- Configuration files have been migrated\n" +
                          "- Database updates have been applied (if applicable)\n" +
                          "- New application files have been deployed\n" +
                          " A backup has been created\n\n" +
                          "Your system is now running the upgraded version.\n" +
                          "Please restart IIS or the application services for changes to take effect.";
                    break;

                case SystemUpdateOptions.NewInstallation:
                    // NewInstallation is reported as a configuration sync into a side-by-side
                    // installation, not as a fresh install.
                    title = "Sync Complete";
                    message = context.IsPreviewMode
                        ? "Preview mode: The configuration sync simulation completed successfully!\n\n" +
                          "No actual changes were made. Review the operation log for details."
                        : "Configuration sync for side-by-side installation completed successfully!\n\n" +
                          " Configuration files have been synchronized\n" +
                          " Settings have been migrated to the new installation\n\n" +
                          "The new installation folder is now ready for use.";
                    break;

                case SystemUpdateOptions.MaintenanceRelease:
                    title = "Maintenance Release Installed";
                    message = context.IsPreviewMode
                        ? "Preview mode: The maintenance release simulation completed successfully!\n\n" +
                          "No actual changes were made. Review the operation log for details."
                        : "The maintenance release has been installed successfully!\n\n" +
                          "- Updated files have been deployed\n" +
                          "- Configuration has been updated\n\n" +
                          "Please restart IIS or the application services for changes to take effect.";
                    break;

                case SystemUpdateOptions.KeyRotation:
                    title = "Key Rotation Complete";
                    message = context.IsPreviewMode
                        ? "Preview mode: The encryption key rotation simulation completed successfully!\n\n" +
                          "No actual changes were made. Review the operation log for details."
                        : "System encryption keys have been rotated successfully!\n\n" +
                          "- New encryption keys have been generated\n" +
                          "- Configuration has been updated\n" +
                          "- Database encryption keys have been rotated\n\n" +
                          "Your system security has been enhanced.";
                    break;

                default:
                    title = "Operation Complete";
                    message = $"{operationName} completed successfully!\n\nReview the operation log for detailed information.";
                    break;
            }

            _dialogService.ShowInformation(message, title);
        }

        /// <summary>
        /// Uses one message for every operation type, varying only by preview mode; the operation
        /// name is lowercased inside the sentence and kept as returned in the title.
        /// </summary>
        private void ShowOperationFailureDialog(SystemUpdateOptions updateType, UpdateContext context)
        {
            var operationName = _updateManager.GetOperationName(updateType);
            var message = context.IsPreviewMode
                ? $"Preview mode: The {operationName.ToLower()} simulation encountered errors.\n\n" +
                  "Please review the operation log for detailed error information."
                : $"The {operationName.ToLower()} operation failed.\n\n" +
                  "- The operation encountered errors and was not completed\n" +
                  "- Your system has been rolled back to the previous state\n" +
                  "- A backup was preserved for safety\n\n" +
                  "Troubleshooting steps:\n" +
                  "1. Review the operation log for specific error messages\n" +
                  "2. Verify all prerequisites are met (permissions, disk space, etc.)\n" +
                  "3. Check that no files are locked by other processes\n" +
                  "4. Ensure database connectivity (if applicable)\n\n" +
                  "If the problem persists, contact support with the operation log.";

            _dialogService.ShowError(message, $"{operationName} Failed");
        }

        /// <summary>
        /// Ignores preview mode and shows only the exception message; the title is fixed rather
        /// than naming the operation.
        /// </summary>
        private void ShowCriticalErrorDialog(SystemUpdateOptions updateType, Exception ex)
        {
            var operationName = _updateManager.GetOperationName(updateType);
            var message = $"A critical error occurred during the {operationName.ToLower()} operation.\n\n" +
                         $"Error: {ex.Message}\n\n" +
                         $"The system attempted automatic rollback\n" +
                         $"Check the operation log for detailed information\n\n" +
                         $"This is an unexpected error. Please:\n" +
                         $"1. Review the complete operation log\n" +
                         $"2. Verify your system's state\n" +
                         $"3. Contact support with the error details and log file\n\n" +
                         $"Technical details have been logged for troubleshooting.";

            _dialogService.ShowError(message, "Critical Error");
        }
    }
}
