/*
 * Abstracts all user-facing dialogs so controllers can run without forms; the async methods return
 * the user's choices, while the void ones only display a message under a default title.
 */
using SystemUpdateAppCore.Models;

namespace SystemUpdateAppCore.Services
{
    /// <summary>
    /// Service for showing dialogs and user interactions
    /// </summary>
    public interface IDialogService
    {
        Task<UpgradeDialogResult> ShowUpgradeDialogAsync();
        Task<UpgradeDialogResult> ShowUpgradeDialogAsync(string dialogTitle);
        Task<bool> ShowTaskSummaryAsync(UpgradeDialogResult upgradeResult, bool dbUpgradeFileExists);
        Task<SqlConnectionResult> ShowSqlConnectionDialogAsync(UpgradeDialogResult upgradeResult, UpdateContext context);
        /// <summary>
        /// The controller treats false as cancellation.
        /// </summary>
        Task<bool> ShowConfirmationAsync(string message, string title);
        void ShowError(string message, string title = "Error");
        void ShowWarning(string message, string title = "Warning");
        void ShowInformation(string message, string title = "Information");
    }
}
