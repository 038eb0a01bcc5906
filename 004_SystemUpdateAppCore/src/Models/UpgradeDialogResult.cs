/*
 * Choices from the upgrade dialog, later passed to the task summary and SQL connection dialogs.
 */
namespace SystemUpdateAppCore.Models
{
    public class UpgradeDialogResult
    {
        public string UpgradeSourcePath { get; set; }
        public string DestinationFolderPath { get; set; }
        public GetUpgradeFilePathDialog.SourceType SelectedSourceType { get; set; }
        public bool RequiresDatabaseConnection { get; set; }
        public string ContentRootPath { get; set; }
    }
}
