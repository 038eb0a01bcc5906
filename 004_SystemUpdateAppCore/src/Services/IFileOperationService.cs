/*
 * Contract for file work during updates: backup, copying with optional progress reporting and
 * exclusion patterns, folder structure checks and cleanup of temporary files.
 */
using System.IO.Compression;
using SystemUpdateAppCore.Models;

namespace SystemUpdateAppCore.Services
{
    /// <summary>
    /// Service for file and directory operations with progress tracking
    /// </summary>
    public interface IFileOperationService
    {
        Task<string> CreateBackupAsync(string sourceFolder, string backupLocation);
        Task CopyFilesAsync(string sourceFolder, string destinationFolder, IProgress<ProgressInfo> progress = null, string[] excludePatterns = null);
        Task<bool> ValidateFileStructureAsync(string folder);
        Task CleanupTemporaryFilesAsync(string tempFolder);
    }
}
