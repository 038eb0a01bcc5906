using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ConfigurationManagementLib;
using SystemUpdateAppCore.Models;

namespace SystemUpdateAppCore.Services
{
    /// <summary>
    /// Implementation of file operations for system updates
    /// </summary>
    public class FileOperationService : IFileOperationService
    {
        /// <summary>
        /// Shared by every operation; the constructor rejects null so later log calls never need a
        /// null check.
        /// </summary>
        private readonly ILogger _logger;

        public FileOperationService(ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Runs the zip and its verification on a worker thread so the caller's UI thread stays
        /// responsive. Returns the full path of the zip only after verification passes; a missing,
        /// empty or unreadable zip throws instead of returning a path.
        /// </summary>
        public async Task<string> CreateBackupAsync(string sourceFolder, string backupLocation)
        {
            // Only the destination is checked here; a null source reaches the zip step and fails
            // there, surfacing through the catch below.
            if (backupLocation == null)
            {
                throw new ArgumentNullException(nameof(backupLocation));
            }

            _logger.LogInfo($"Creating backup of {sourceFolder}");

            // Task.Run rethrows the inner exception when awaited, so callers see the original
            // failure, already logged.
            var backupPath = await Task.Run(() =>
            {
                try
                {
                    // Ensure destination directory exists
                    if (!Directory.Exists(backupLocation))
                    {
                        Directory.CreateDirectory(backupLocation);
                    }

                    // Use Util.CreateBackupZip with source and destination
                    // This creates the backup and returns the full file path
                    var backupFilePath = Util.CreateBackupZip(sourceFolder, backupLocation);

                    _logger.LogInfo($"Backup created at: {backupFilePath}");

                    // CRITICAL: Verify the backup is valid before proceeding
                    // A 0-byte or corrupt backup is worse than no backup - it provides false security
                    _logger.LogInfo("Verifying backup integrity...");
                    // A zero-byte or corrupt zip is treated as a failed backup, so the upgrade
                    // cannot proceed on a backup that could not be restored.
                    if (!VerifyBackupIntegrity(backupFilePath))
                    {
                        var errorMsg = $"Backup verification failed for: {backupFilePath}";
                        _logger.LogError(errorMsg);
                        throw new InvalidOperationException(errorMsg);
                    }

                    _logger.LogInfo("Backup verification successful");
                    return backupFilePath;
                }
                catch (Exception ex)
                {
                    _logger.LogError($"Failed to create backup: {ex.Message}");
                    // Bare throw keeps the original stack trace after logging.
                    throw;
                }
            });

            return backupPath;
        }

        /// <summary>
        /// Verifies that a backup file is valid and contains data.
        /// </summary>
        /// <param name="backupPath">Path to the backup ZIP file</param>
        /// <returns>True if backup is valid, false otherwise</returns>
        private bool VerifyBackupIntegrity(string backupPath)
        {
            // Never throws: every failure, including a corrupt archive, is logged and reported as
            // false so the caller raises one consistent error.
            try
            {
                // Check 1: File exists
                if (!File.Exists(backupPath))
                {
                    _logger.LogError($"Backup file does not exist: {backupPath}");
                    return false;
                }

                // Check 2: File is not 0 bytes
                var fileInfo = new FileInfo(backupPath);
                // Checked before opening the archive so an empty file gets its own log line rather
                // than a generic zip error.
                if (fileInfo.Length == 0)
                {
                    _logger.LogError($"Backup file is empty (0 bytes): {backupPath}");
                    return false;
                }

                _logger.LogInfo($"Backup file size: {fileInfo.Length:N0} bytes");

                // Check 3: ZIP structure is valid and contains entries
                using (var zipArchive = System.IO.Compression.ZipFile.OpenRead(backupPath))
                {
                    // A structurally valid zip with no entries still means nothing was backed up,
                    // so it fails verification.
                    if (zipArchive.Entries.Count == 0)
                    {
                        _logger.LogError($"Backup ZIP contains no entries: {backupPath}");
                        return false;
                    }

                    _logger.LogInfo($"Backup contains {zipArchive.Entries.Count} file(s)");

                    // Verify at least one entry is readable (spot check)
                    var firstEntry = zipArchive.Entries.FirstOrDefault();
                    // Only the first entry is read, as a spot check; corruption in later entries
                    // is not detected here.
                    if (firstEntry != null)
                    {
                        // Try to open the first entry to ensure it's not corrupt
                        using (var stream = firstEntry.Open())
                        {
                            // Read 1 byte to verify stream is accessible
                            var buffer = new byte[1];
                            // One byte is enough to force decompression to start, which raises
                            // InvalidDataException for a damaged entry. The return value is
                            // ignored, so an entry of zero length still passes.
                            stream.Read(buffer, 0, 1);
                        }
                        _logger.LogInfo($"Successfully verified entry: {firstEntry.FullName}");
                    }
                }

                return true;
            }
            catch (InvalidDataException ex)
            {
                // Thrown by OpenRead or by the entry read when the central directory or the
                // compressed data is damaged.
                _logger.LogError($"Backup ZIP file is corrupt or invalid: {ex.Message}");
                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError($"Backup verification failed: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Reports 0, 25 and 100 percent only; no progress is reported between files. With no
        /// exclusion patterns the copy goes through Util.CopyDirectoryRecursive, otherwise through
        /// the local recursive copy.
        /// </summary>
        public async Task CopyFilesAsync(
            string sourceFolder,
            string destinationFolder,
            IProgress<ProgressInfo>? progress = null,
            string[]? excludePatterns = null)
        {
            _logger.LogInfo($"Copying files from {sourceFolder} to {destinationFolder}");

            // Log exclusion patterns if any
            if (excludePatterns != null && excludePatterns.Length > 0)
            {
                _logger.LogInfo($"Exclusion patterns active: {string.Join(", ", excludePatterns)}");
            }

            progress?.Report(new ProgressInfo(0, "Starting file copy"));

            await Task.Run(() =>
            {
                try
                {
                    if (!Directory.Exists(destinationFolder))
                    {
                        // When the destination is null no directory is created; the copy below
                        // then fails and the catch reports it.
                        if (destinationFolder != null)
                        {
                            _logger.LogInfo($"Destination directory does not exist. Creating destination directory: {destinationFolder}");
                            Directory.CreateDirectory(destinationFolder);
                        }
                        else
                        {
                            _logger.LogInfo($"Destination directory is not specified");
                        }
                    }

                    progress?.Report(new ProgressInfo(25, "Copying files"));

                    // Copy files using Util.CopyDirectoryRecursive
                    // Note: Util doesn't support exclusion patterns
                    if (excludePatterns != null && excludePatterns.Length > 0)
                    {
                        // For exclusion support, use custom copy logic
                        CopyDirectoryRecursiveWithExclusions(sourceFolder, destinationFolder, excludePatterns, progress);
                    }
                    else
                    {
                        // Use efficient Util method for standard copy
                        Util.CopyDirectoryRecursive(sourceFolder, destinationFolder);
                    }

                    progress?.Report(new ProgressInfo(100, "File copy completed"));
                }
                catch (Exception ex)
                {
                    _logger.LogError($"Failed to copy files: {ex.Message}");
                    // The progress value drops back to 0 so a listener can show the failure in
                    // place of a partial percentage.
                    progress?.Report(new ProgressInfo(0, $"Copy failed: {ex.Message}"));
                    throw;
                }
            });
        }

        /// <summary>
        /// Copies a directory recursively with support for exclusion patterns.
        /// </summary>
        /// <param name="sourceDir">Source directory path</param>
        /// <param name="targetDir">Target directory path</param>
        /// <param name="excludePatterns">File names or patterns to exclude (e.g., "web.config", "*.log")</param>
        /// <param name="progress">Optional progress reporter</param>
        private void CopyDirectoryRecursiveWithExclusions(
            string sourceDir,
            string targetDir,
            string[] excludePatterns,
            IProgress<ProgressInfo>? progress)
        {
            // Create exclusion counter for logging
            var excludedCount = 0;
            // Both counters are passed by ref through the recursion so the totals cover the whole
            // tree.
            var copiedCount = 0;

            CopyDirectoryRecursiveInternal(sourceDir, targetDir, excludePatterns, ref excludedCount, ref copiedCount);

            // The copied count is logged only when something was excluded.
            if (excludedCount > 0)
            {
                _logger.LogInfo($"Excluded {excludedCount} file(s) matching exclusion patterns");
                _logger.LogInfo($"Copied {copiedCount} file(s)");
            }
        }

        /// <summary>
        /// Internal recursive helper for copying with exclusions.
        /// </summary>
        private void CopyDirectoryRecursiveInternal(
            string sourceDir,
            string targetDir,
            string[] excludePatterns,
            ref int excludedCount,
            ref int copiedCount)
        {
            // Copy all files from source directory
            foreach (var file in Directory.GetFiles(sourceDir))
            {
                // Patterns are matched against the file name alone, never the relative path, so
                // "web.config" excludes that name in every subfolder.
                var fileName = Path.GetFileName(file);

                // Check if file matches any exclusion pattern
                if (ShouldExcludeFile(fileName, excludePatterns))
                {
                    _logger.LogInfo($"Excluding file: {fileName}");
                    excludedCount++;
                    continue; // Skip this file
                }

                // Copy the file
                var destFile = Path.Combine(targetDir, fileName);
                // Existing files at the destination are overwritten, so files the target has but
                // the source lacks are left in place.
                File.Copy(file, destFile, overwrite: true);
                copiedCount++;
            }

            // Copy all subdirectories
            foreach (var subDir in Directory.GetDirectories(sourceDir))
            {
                // Directories are never excluded; only files are filtered, so an excluded file's
                // folder is still created.
                var dirName = Path.GetFileName(subDir);
                var destSubDir = Path.Combine(targetDir, dirName);

                // Create destination subdirectory if it doesn't exist
                if (!Directory.Exists(destSubDir))
                {
                    Directory.CreateDirectory(destSubDir);
                }

                // Recursively copy subdirectory
                CopyDirectoryRecursiveInternal(subDir, destSubDir, excludePatterns, ref excludedCount, ref copiedCount);
            }
        }

        /// <summary>
        /// Checks if a file should be excluded based on exclusion patterns.
        /// </summary>
        /// <param name="fileName">File name to check</param>
        /// <param name="excludePatterns">Patterns to match against (supports * and ? wildcards)</param>
        /// <returns>True if file should be excluded, false otherwise</returns>
        private bool ShouldExcludeFile(string fileName, string[] excludePatterns)
        {
            // An empty pattern list excludes nothing.
            if (excludePatterns == null || excludePatterns.Length == 0)
            {
                return false;
            }

            foreach (var pattern in excludePatterns)
            {
                if (MatchesPattern(fileName, pattern))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches a file name against a pattern with wildcard support.
        /// </summary>
        /// <param name="fileName">File name to match</param>
        /// <param name="pattern">Pattern with optional * and ? wildcards</param>
        /// <returns>True if file name matches pattern</returns>
        private bool MatchesPattern(string fileName, string pattern)
        {
            // Case-insensitive comparison for file names on Windows
            if (fileName.Equals(pattern, StringComparison.OrdinalIgnoreCase))
            {
                // An exact name match wins even when the pattern holds wildcard characters.
                return true; // Exact match
            }

            // If pattern contains wildcards, use regex matching
            if (pattern.Contains('*') || pattern.Contains('?'))
            {
                // Convert simple wildcard pattern to regex
                // * matches any sequence of characters
                // ? matches any single character
                // Other regex special chars are escaped
                var regexPattern = "^" + Regex.Escape(pattern)
                    .Replace("\\*", ".*")  // * becomes .*
                    .Replace("\\?", ".") + "$";  // ? becomes .

                // The pattern is anchored, so "*.log" matches "app.log" but not "app.log.bak".
                // Escaping first keeps a dot in a pattern literal, so "web.config" cannot match
                // "webxconfig".
                return Regex.IsMatch(fileName, regexPattern, RegexOptions.IgnoreCase);
            }

            // A pattern without wildcards that failed the exact comparison cannot match.
            return false; // No match
        }

        public async Task<bool> ValidateFileStructureAsync(string folder)
        {
            _logger.LogInfo($"Validating file structure in {folder}");

            var valid = await Task.Run(() =>
            {
                try
                {
                    // Basic structure validation - check if folder exists
                    if (!Directory.Exists(folder))
                    {
                        return false;
                    }

                    // Only existence is checked; the folder's contents are not inspected.
                    return true;
                }
                catch (Exception ex)
                {
                    _logger.LogError($"Failed to validate file structure: {ex.Message}");
                    return false;
                }
            });

            return valid;
        }

        /// <summary>
        /// Never throws: a failed cleanup is logged as a warning so it cannot fail an upgrade that
        /// has otherwise finished.
        /// </summary>
        public async Task CleanupTemporaryFilesAsync(string tempFolder)
        {
            _logger.LogInfo($"Cleaning up temporary files in {tempFolder}");

            await Task.Run(() =>
            {
                try
                {
                    // Safety validation: Don't delete empty/null paths
                    if (string.IsNullOrWhiteSpace(tempFolder))
                    {
                        _logger.LogWarning("No temporary folder specified for cleanup");
                        return;
                    }

                    // Safety validation: Don't delete if folder doesn't exist
                    if (!Directory.Exists(tempFolder))
                    {
                        _logger.LogInfo($"Temporary folder does not exist (already cleaned or never created): {tempFolder}");
                        return;
                    }

                    // CRITICAL SAFETY CHECK: Verify this is actually a temporary folder, not a user's custom destination
                    // Users can select arbitrary destination folders (e.g., C:\MyCustomFolder) to accommodate
                    // customer IT policies where %TEMP% is monitored or blocked.
                    // We MUST NOT delete these user-selected folders containing upgrade contents.

                    // Check 1: Is it under the system's temp directory?
                    var systemTempPath = Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    var normalizedTemp = tempFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    // A prefix test that includes the separator, so only folders strictly inside the
                    // temp directory pass; the temp directory itself and its siblings do not.
                    var isUnderTempDir = normalizedTemp.StartsWith(systemTempPath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) ||
                                         normalizedTemp.StartsWith(systemTempPath + Path.AltDirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);

                    // Check 2: Does it contain our standard temp folder naming patterns?
                    var folderName = Path.GetFileName(normalizedTemp);
                    // A folder named with one of these prefixes is deleted even when it lies
                    // outside the temp directory.
                    var hasStandardName = !string.IsNullOrEmpty(folderName) &&
                                          (folderName.StartsWith("Extracted_", StringComparison.OrdinalIgnoreCase) ||
                                           folderName.StartsWith("PackageExtraction_", StringComparison.OrdinalIgnoreCase));

                    // Only delete if it's in system temp OR has our standard temp folder naming
                    if (isUnderTempDir || hasStandardName)
                    {
                        _logger.LogInfo($"Deleting temporary folder: {tempFolder}");
                        // Recursive delete removes the whole tree; reaching it requires one of the
                        // two checks above to have passed.
                        Directory.Delete(tempFolder, recursive: true);
                        _logger.LogInfo($"Temporary folder deleted successfully");
                    }
                    else
                    {
                        // User selected a custom folder - contains upgrade documentation and files
                        // DO NOT DELETE - it's their destination folder for the upgrade
                        _logger.LogWarning($"Skipping deletion of non-temporary folder (safety): {tempFolder}");
                        _logger.LogWarning($"This appears to be a user-selected custom destination folder.");
                        _logger.LogInfo($"To clean this folder manually, delete it after verifying the upgrade was successful.");
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError($"Failed to cleanup temporary files: {ex.Message}");
                    // Don't throw - cleanup failure shouldn't fail the entire update
                    _logger.LogWarning($"Temporary files were not cleaned up, but the operation completed successfully");
                }
            });
        }
    }
}
