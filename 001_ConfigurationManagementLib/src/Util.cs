using System.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Linq;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Runtime.ConstrainedExecution;
using Microsoft.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;

namespace ConfigurationManagementLib
{
    public class Util
    {
        #region PUBLIC methods

        /// <summary>
        /// Get Build Date
        /// </summary>
        /// <returns>Build Date</returns>
        public static string GetDisplayBuildDate()
        {
            Assembly _asm = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            System.Version _version = _asm.GetName().Version;

            var buildDate = GetBuildDate(_version.ToString());
            var _rd = GetReleaseDate(_asm);
            return string.Format("Release: {0} | Build: {1} [{2}]", _rd, _version, buildDate);
        }

        /// <summary>
        /// Computes the build date from the build number, which is MAJOR.MINOR.DDDDD.RRRR
        /// where DDDDD   is the number of days since Jan 1 2000, 
        /// and   RRRR    is the number of seconds since the beginning of the day time
        /// divided by 2.
        /// The number of days (DDDDD) is added to Jan 1 2000.
        /// </summary>
        /// <param name="build">The build number in text</param>
        /// <returns>Returns build date in a MM-DD-YY format</returns>
        private static string GetBuildDate(string build)
        {
            string _ret = string.Empty;
            try
            {
                string[] _bld = build.Split('.');
                if (_bld.Length == 4)
                {
                    DateTime _d = new DateTime(2000, 1, 1, 0, 0, 0);
                    _d = _d.AddDays(Convert.ToDouble(_bld[2]));
                    _ret = _d.ToString("MM-dd-yy");
                }
            }
            catch (Exception)
            {
            }
            return _ret;
        }


        /// <summary>
        /// Get the Release date (creation date) of the assembly
        /// </summary>
        /// <param name="asm">reference to assembly</param>
        /// <returns>A string indicating the creation date of the assembly</returns>
        private static string GetReleaseDate(Assembly asm)
        {
            try
            {
                string path = asm.Location;
                if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
                {
                    DateTime dt = System.IO.File.GetCreationTime(path);
                    return dt.ToString("MM-dd-yy");
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }
        #endregion PUBLIC methods




        /// <summary>
        /// Check if the current process is running as an Administrator.
        /// </summary>
        /// <returns>True if running as Administrator, false otherwise.</returns>
        public static bool IsRunningAsAdministrator()
        {
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }



        /// <summary>
        /// Loads an embedded CSV resource and converts it into a DataTable.
        /// </summary>
        /// <param name="resourceName">The full name of the embedded resource to load.</param>
        /// <returns>The DataTable containing the CSV data.</returns>
        private static DataTable LoadEmbeddedCsvToDataTable(string resourceName)
        {
            DataTable dataTable = new DataTable();
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("Cannot find embedded resource", resourceName);
                }
                using (var reader = new StreamReader(stream))
                {
                    var headers = reader.ReadLine()?.Split(',');
                    if (headers == null) return dataTable;
                    foreach (var header in headers)
                    {
                        var column = new DataColumn(header);
                        column.DataType = typeof(string);
                        dataTable.Columns.Add(column);
                    }
                    while (!reader.EndOfStream)
                    {
                        var rows = reader.ReadLine()?.Split(',');
                        var dataRow = dataTable.NewRow();
                        for (int i = 0; i < headers.Length; i++)
                        {
                            if (rows != null && i < rows.Length)
                                dataRow[i] = rows[i];
                        }
                        dataTable.Rows.Add(dataRow);
                    }
                }
            }
            return dataTable;
        }


        /// <summary>
        /// Determines whether the specified URL exists by sending a HEAD request.  
        /// </summary>
        /// <param name="url">
        /// The URL to check.
        /// </param>
        /// <returns>
        /// <c>true</c> if the URL responds with HTTP 200 OK; otherwise, <c>false</c>.
        /// </returns>
        public static bool UrlExists(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;

            try
            {
                var request = WebRequest.Create(url);
                request.Method = "HEAD"; // Sends only headers, no body
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Specifies the type of source from which to copy files or folders.
        /// </summary>
        public enum SourceType
        {
            /// <summary>
            /// The source is a folder on the local or network file system.
            /// </summary>
            Folder,

            /// <summary>
            /// The source is a ZIP archive.
            /// </summary>
            Zip,

            /// <summary>
            /// The source is a URL pointing to a downloadable ZIP or web content.
            /// </summary>
            Url
        }



        /// <summary>
        /// Copies the contents of a ZIP archive or URL (containing a ZIP) 
        /// to a specified destination folder. A folder source is not copied.
        /// </summary>
        /// <param name="sourceType">The type of source: Folder, Zip, or Url.</param>
        /// <param name="sourcePath">
        /// The path to the source:
        /// <list type="bullet">
        /// <item><term>Folder</term><description>Local or network folder path.</description></item>
        /// <item><term>Zip</term><description>Local or network ZIP file path.</description></item>
        /// <item><term>Url</term><description>HTTP/HTTPS link to a ZIP file.</description></item>
        /// </list>
        /// </param>
        /// <param name="destinationFolder">The folder path where content will be copied.</param>
        /// <exception cref="ArgumentException">Thrown if paths are null or empty, or the URL is not valid.</exception>
        /// <exception cref="FileNotFoundException">Thrown if the source ZIP is not found.</exception>
        /// <exception cref="NotSupportedException">Thrown if the source type is not supported.</exception>
        public static void CopyFolder(SourceType sourceType, string sourcePath, string destinationFolder)
        {
            if (string.IsNullOrEmpty(sourcePath) || string.IsNullOrEmpty(destinationFolder))
                throw new ArgumentException("Source and destination must be specified.");

            switch (sourceType)
            {
                case SourceType.Folder:
                    return;

                case SourceType.Zip:
                    if (!File.Exists(sourcePath))
                        throw new FileNotFoundException("Source zip file not found: " + sourcePath);

                    Directory.CreateDirectory(destinationFolder);
                    ZipFile.ExtractToDirectory(sourcePath, destinationFolder);
                    break;

                case SourceType.Url:
                    if (!Uri.IsWellFormedUriString(sourcePath, UriKind.Absolute))
                        throw new ArgumentException("Source URL is not valid.");

                    Directory.CreateDirectory(destinationFolder);
                    string tempZip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".zip");

                    using (WebClient wc = new WebClient())
                    {
                        wc.DownloadFile(sourcePath, tempZip);
                    }

                    try
                    {
                        ZipFile.ExtractToDirectory(tempZip, destinationFolder);
                    }
                    finally
                    {
                        File.Delete(tempZip); // clean up
                    }
                    break;

                default:
                    throw new NotSupportedException($"SourceType '{sourceType}' is not supported.");
            }
        }

        public static (string, KeyValuePair<string, string>) FindCurrentProductionRootFolderPath(string rootPelreZaFolder)
        {
            var pastReleaseList = GetPastProductReleases();
            var sp = new KeyValuePair<string, string>();
            string mfapath = "";
            foreach (var pastRelease in pastReleaseList)
            {
                if (pastRelease.Key.Equals("2020") || pastRelease.Key.Equals("2021") || pastRelease.Key.Equals("2022"))
                {
                    mfapath = CheckMfaServerPathExists(rootPelreZaFolder, pastRelease.Value);
                }
                else
                {
                    mfapath = CheckMfaServerPathExists(rootPelreZaFolder, Path.Combine(pastRelease.Value, "MfaServer"));
                }
    
                if (mfapath != null)
                {
                    sp = pastRelease;
                    return (mfapath, sp);
                }
            }
            return (mfapath, sp);
        }


        public static string GetMfaServerProductionFolderPath(string rootPelreZaFolder, string release)
        {
            return rootPelreZaFolder + release + "\\web.config";
        }

        public static string CheckMfaServerPathExists(string rootPelreZaFolder, string release)
        {
            var path = GetMfaServerProductionFolderPath(rootPelreZaFolder, release);
            if (!File.Exists(path))
            {
                return null;
            }
            return rootPelreZaFolder + release.Replace(Path.DirectorySeparatorChar + "MfaServer", ""); 
        }

        public static string CheckServerReleaseFolderExists(string rootPelreZaFolder, string release)
        {
            string folder = Path.Combine(rootPelreZaFolder, release);
            if (!Directory.Exists(folder))
            {
                return string.Empty;
            }
            return folder;
        }

        public static string GetProductRootFolder()
        {
            return "C:\\Program Files (x86)\\PelreZa Corp\\";
        }

        public static Dictionary<string, string> GetPastProductReleases()
        {
            return new Dictionary<string, string>
            {
                { "24.3", "PelreZa Authentication Server 24.3" },
                { "24.2", "PelreZa Authentication Server 24.2" },
                { "23.2.2", "PelreZa Authentication Server 23.2.2" },
                { "23.2", "PelreZa Authentication Server 23.2" },
                { "23.1", "PelreZa Authentication Server 23.1" },
                { "2022", "PelreZa 2022 MFA" },
                { "2021", "PelreZa 2021 MFA" },
                { "2020", "PelreZa 2020 MFA" }
            };
        }

        /// <summary>
        /// Validate that the folder contains the given web.config sub path.
        /// </summary>
        /// <param name="folder">The folder to check.</param>
        /// <param name="webConfigSubFolderPath">The web.config path relative to the folder.</param>
        /// <param name="message">The reason when the check fails.</param>
        /// <returns>The full web.config path, or an empty string if not found.</returns>
        public static string CheckForValidSubFolder(string folder, string webConfigSubFolderPath, out string message)
        {
            message = string.Empty;
            if (!Directory.Exists(folder))
            {
                message = "Folder " + folder + " does not exist.";
                return string.Empty;
            }
            var sr = Path.Combine(folder, webConfigSubFolderPath);
            if (File.Exists(sr))
            {
                return sr;
            }

            message = "Web.config fils not found in " + sr + ".";
            return string.Empty;
        }

        /// <summary>
        /// Validate that the folder contains a Saml2Idp\web.config and MfaServer\web.config paths.
        /// </summary>
        /// <param name="folder">The folder to check.</param>
        /// <param name="targetSaml2WebConfig">The Saml2Idp web.config path.</param>
        /// <param name="targetMfaWebConfig">The MfaServer web.config path.</param>
        /// <param name="message">The reason when the check fails.</param>
        /// <returns>True if both web.config files exist.</returns>
        public static bool CheckForValidSubFolders(string folder, out string targetSaml2WebConfig, out string targetMfaWebConfig, out string message)
        {
            targetSaml2WebConfig = string.Empty;
            targetMfaWebConfig = string.Empty;
            message = string.Empty;
            if (!Directory.Exists(folder))
            {
                message = "Folder " + folder + " does not exist.";
                return false;
            }
            targetSaml2WebConfig = Path.Combine(folder, "Saml2Idp\\web.config");
            targetMfaWebConfig = Path.Combine(folder, "MfaServer\\web.config");
            if (File.Exists(targetSaml2WebConfig) && File.Exists(targetMfaWebConfig))
            {
                return true;
            }
            message = "Web.config files not found in " + folder + ". Expected paths: " + targetSaml2WebConfig + " and " + targetMfaWebConfig + ".";
            return  false;
        }

        /// <summary>
        /// Creates a ZIP backup of the specified folder containing all its subfolders and files.
        /// The backup name includes the current date and time to make it unique.
        /// </summary>
        /// <param name="sourcePathFolder">Path of the folder to back up.</param>
        /// <param name="zipPathFolder">Folder where the ZIP backup is written.</param>
        /// <returns>The full path to the created ZIP backup file.</returns>
        public static string CreateBackupZip(string sourcePathFolder, string zipPathFolder)
        {
            if (string.IsNullOrEmpty(sourcePathFolder) || !Directory.Exists(sourcePathFolder))
                throw new DirectoryNotFoundException($"Source path '{sourcePathFolder}' does not exist.");
            
            if (string.IsNullOrEmpty(zipPathFolder) || !Directory.Exists(zipPathFolder))
                throw new DirectoryNotFoundException($"Source path '{zipPathFolder}' does not exist.");

            string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            string zipFileName = $"PelreZa_System_backup_{timestamp}.zip";
            string outputZipPath = Path.Combine(zipPathFolder, zipFileName);

            ZipFile.CreateFromDirectory(sourcePathFolder, outputZipPath, CompressionLevel.Optimal, includeBaseDirectory: true);

            return outputZipPath;
        }




        /// <summary>
        /// Extracts a ZIP file into a new folder in the temporary path.
        /// </summary>
        /// <param name="zipFilePath">Path to the ZIP file to extract.</param>
        /// <returns>Path of the folder the ZIP contents were extracted to.</returns>
        public static string ExtractZipToNewFolder(string zipFilePath)
        {
            if (string.IsNullOrEmpty(zipFilePath) || !File.Exists(zipFilePath))
                throw new FileNotFoundException($"Zip file '{zipFilePath}' does not exist.");

            string destinationFolder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() ) ;
            Directory.CreateDirectory(destinationFolder);

            ZipFile.ExtractToDirectory(zipFilePath, destinationFolder);

            return destinationFolder;
        }

        /// <summary>
        /// Copies subfolders from one folder to another without erasing existing content.
        /// After copying, deletes the source folder completely unless it is kept.
        /// </summary>
        /// <param name="tempExtractFolder">Source folder containing subfolders to copy.</param>
        /// <param name="targetRootFolder">Target folder to copy the subfolders into.</param>
        /// <param name="keep">True to keep the source folder.</param>
        /// <returns>The source folder if kept, otherwise null.</returns>
        public static string CopyZipSubfoldersToTarget(string tempExtractFolder, string targetRootFolder, bool keep=false)
        {
            if (string.IsNullOrEmpty(tempExtractFolder) || !Directory.Exists(tempExtractFolder))
                throw new DirectoryNotFoundException($"Temp extract folder '{tempExtractFolder}' does not exist.");
            
            if (string.IsNullOrEmpty(targetRootFolder) || !Directory.Exists(targetRootFolder))
                throw new DirectoryNotFoundException($"Target root folder '{targetRootFolder}' does not exist.");

            // Copy subfolders from temp folder to target folder
            foreach (var subDirPath in Directory.GetDirectories(tempExtractFolder))
            {
                string folderName = Path.GetFileName(subDirPath);
                string destSubDirPath = Path.Combine(targetRootFolder, folderName);

                if (!Directory.Exists(destSubDirPath))
                    Directory.CreateDirectory(destSubDirPath);

                CopyDirectoryRecursive(subDirPath, destSubDirPath);
            }

            // Delete the extracted zip folder
            if (!keep)
            {
                Directory.Delete(tempExtractFolder, true);
                return null;
            }
            return tempExtractFolder;
        }

        /// <summary>
        /// Recursively copies a folder structure without deleting existing files.
        /// </summary>
        /// <param name="sourceDir">Source directory to copy from.</param>
        /// <param name="targetDir">Target directory to copy to.</param>
        public static void CopyDirectoryRecursive(string sourceDir, string targetDir)
        {
            // Copy files
            foreach (var filePath in Directory.GetFiles(sourceDir))
            {
                string destFilePath = Path.Combine(targetDir, Path.GetFileName(filePath));
                File.Copy(filePath, destFilePath, true);
            }

            // Copy subdirectories recursively
            foreach (var directoryPath in Directory.GetDirectories(sourceDir))
            {
                string destSubDirPath = Path.Combine(targetDir, Path.GetFileName(directoryPath));
                if (!Directory.Exists(destSubDirPath))
                    Directory.CreateDirectory(destSubDirPath);

                CopyDirectoryRecursive(directoryPath, destSubDirPath);
            }
        }

        /// <summary>
        /// Searches for a file by name inside a root folder and all its subfolders,
        /// and returns the content of that file as a string.
        /// </summary>
        /// <param name="rootFolder">The root folder to start searching from.</param>
        /// <param name="fileName">The name of the file to search for (e.g., "version.txt").</param>
        /// <returns>The content of the file as a string, or null if not found.</returns>
        public static string FindAndReadFile(string rootFolder, string fileName)
        {
            if (string.IsNullOrEmpty(rootFolder) || !Directory.Exists(rootFolder))
                throw new DirectoryNotFoundException($"Root folder '{rootFolder}' does not exist.");
            
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException("File name cannot be null or empty.", nameof(fileName));

            // Search all files recursively
            var files = Directory.GetFiles(rootFolder, fileName, SearchOption.AllDirectories);
            if (files.Length == 0)
                return null;

            // Read the first match
            return File.ReadAllText(files[0]);
        }


        /// <summary>
        /// Checks if a specific file exists inside a subfolder of a root folder.
        /// </summary>
        /// <param name="rootFolder">The root folder path.</param>
        /// <param name="subFolder">The subfolder name to search inside.</param>
        /// <param name="fileName">The file name to check (e.g., "version.txt").</param>
        /// <returns>True if the file exists, false otherwise.</returns>
        public static bool FileExistsInSubfolder(string rootFolder, string subFolder, string fileName)
        {
            if (string.IsNullOrEmpty(rootFolder) || string.IsNullOrEmpty(subFolder) || string.IsNullOrEmpty(fileName))
                return false;

            string filePath = Path.Combine(rootFolder, subFolder, fileName);
            return File.Exists(filePath);
        }



        #region DATABASE

        public static bool ExecuteSqlScriptWithTransaction(string connectionString, string sqlScriptPath)
        {
            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentException("Connection string cannot be null or empty.", nameof(connectionString));

            if (string.IsNullOrEmpty(sqlScriptPath) || !File.Exists(sqlScriptPath))
                throw new FileNotFoundException($"SQL script file '{sqlScriptPath}' does not exist.");

            string script = File.ReadAllText(sqlScriptPath);

            return ExecuteSqlScriptWithTransaction(connectionString, script, out _, null);
        }

        /// <summary>
        /// Runs script text, split on GO lines, in one transaction. lastStatement holds the batch
        /// that ran last (the failing one when the result is false); log hears each step.
        /// </summary>
        public static bool ExecuteSqlScriptWithTransaction(string connectionString, string script, out string lastStatement, Action<string> log)
        {
            lastStatement = string.Empty;
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (var tran = conn.BeginTransaction())
                {
                    try
                    {
                        // Split by GO statements
                        var commands = Regex.Split(script, @"(?<=^|[\r\n])[ \t]*GO[ \t]*(?=$|[\r\n])", RegexOptions.IgnoreCase).Select(c => c.Trim()).Where(c => c.Length > 0).ToArray();
                        for (int i = 0; i < commands.Length; i++)
                        {
                            var commandText = lastStatement = commands[i];
                            log?.Invoke($"Executing batch {i + 1} of {commands.Length}");
                            using (var cmd = new SqlCommand(commandText, conn, tran))
                            {
                                cmd.CommandType = CommandType.Text;
                                cmd.ExecuteNonQuery();
                            }
                        }

                        tran.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        log?.Invoke("Failed, rolling back: " + ex.Message);
                        tran.Rollback();
                        return false;
                    }
                }
            }
        }


        public static string BuildSqlServerConnectionString(
            string server,
            string database,
            string username = null,
            string password = null,
            bool useWindowsAuthentication = false,
            bool encrypt = true,
            bool trustServerCertificate = false,
            string applicationName = null,
            int? connectTimeout = null)
        {
            if (string.IsNullOrEmpty(server))
                throw new ArgumentException("Server name cannot be null or empty.", nameof(server));

            if (string.IsNullOrEmpty(database))
                throw new ArgumentException("Database name cannot be null or empty.", nameof(database));

            var sb = new StringBuilder();
            sb.Append($"Server={QuoteConnValue(server)};Database={QuoteConnValue(database)};");

            if (useWindowsAuthentication)
            {
                sb.Append("Integrated Security=True;");
            }
            else
            {
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                    throw new ArgumentException("Username and password must be provided for SQL Server authentication.");

                sb.Append($"User Id={QuoteConnValue(username)};Password={QuoteConnValue(password)};");
            }

            sb.Append($"Encrypt={encrypt};");
            sb.Append($"TrustServerCertificate={trustServerCertificate};");

            if (!string.IsNullOrEmpty(applicationName))
                sb.Append($"Application Name={QuoteConnValue(applicationName)};");

            if (connectTimeout.HasValue)
                sb.Append($"Connect Timeout={connectTimeout.Value};");

            sb.Append("MultipleActiveResultSets=True;");

            return sb.ToString();
        }

        public static string QuoteConnValue(string value)
        {
            if (string.IsNullOrEmpty(value) || value.IndexOfAny(new[] { ';', '=', '\'', '"' }) < 0 && value.Trim() == value)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Backup a database to a .bak file
        /// <code>
        /// string connStr = "Server=.;Database=MyDb;Integrated Security=True;";
        /// BackupDatabaseToDisk(connStr, @"C:\Backups\MyDb.bak");
        /// </code>
        /// </summary>
        /// <param name="connectionString">Connection string of the database to back up.</param>
        /// <param name="backupFilePath">Path of the .bak file.</param>
        /// <exception cref="ArgumentException"></exception>
        public static void BackupDatabaseToDisk(string connectionString, string backupFilePath)
        {
            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentException("Connection string cannot be null or empty.", nameof(connectionString));

            if (string.IsNullOrEmpty(backupFilePath))
                throw new ArgumentException("Backup file path cannot be null or empty.", nameof(backupFilePath));

            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();

                string dbName = conn.Database.Replace("]", "]]");

                var sql = $"BACKUP DATABASE [{dbName}] TO DISK = @backupFile WITH INIT";

                using (var cmd = new SqlCommand(sql, conn))
                {
                    cmd.Parameters.AddWithValue("@backupFile", backupFilePath);
                    cmd.ExecuteNonQuery();
                }
            }
        }


        /// <summary>
        /// Restore a database to a specific .bak file, replacing the version on the server.
        /// </summary>
        /// <param name="connectionString">Connection string of the server.</param>
        /// <param name="databaseName">Name of the database to restore.</param>
        /// <param name="backupFilePath">Path of the .bak file.</param>
        /// <exception cref="ArgumentException"></exception>
        public static void RestoreDatabaseFromDisk(
            string connectionString,
            string databaseName,
            string backupFilePath)
        {
            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentException("Connection string cannot be null or empty.", nameof(connectionString));

            if (string.IsNullOrEmpty(databaseName))
                throw new ArgumentException("Database name cannot be null or empty.", nameof(databaseName));

            if (string.IsNullOrEmpty(backupFilePath))
                throw new ArgumentException("Backup file path cannot be null or empty.", nameof(backupFilePath));

            var safeName = databaseName.Replace("]", "]]");

            // RESTORE must set database to SINGLE_USER mode first to drop connections
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();

                // Force single user
                var singleUserSql = $"ALTER DATABASE [{safeName}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
                using (var cmd = new SqlCommand(singleUserSql, conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }

            try
            {
                // Restore database
                using (var conn = new SqlConnection(connectionString))
                {
                    conn.Open();

                    string restoreSql = $"RESTORE DATABASE [{safeName}] FROM DISK = @backupFile WITH REPLACE";
                    using (var cmd = new SqlCommand(restoreSql, conn))
                    {
                        cmd.Parameters.AddWithValue("@backupFile", backupFilePath);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                // Set database back to MULTI_USER
                using (var conn = new SqlConnection(connectionString))
                {
                    conn.Open();

                    var multiUserSql = $"ALTER DATABASE [{safeName}] SET MULTI_USER";
                    using (var cmd = new SqlCommand(multiUserSql, conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }


        /// <summary>
        /// Create a history table if it does not exist, and then insert a history record
        /// with updatename and updatedate
        /// </summary>
        /// <param name="connectionString">Connection string of the database.</param>
        /// <param name="updateName">Name of the update.</param>
        /// <param name="updateDate">Date of the update; the current time if omitted.</param>
        public static void InsertReleaseUpdateHistory(
            string connectionString,
            string updateName,
            DateTime? updateDate = null)
        {
            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentException("Connection string cannot be null or empty.", nameof(connectionString));

            if (string.IsNullOrEmpty(updateName))
                throw new ArgumentException("Update name cannot be null or empty.", nameof(updateName));

            if (updateDate == null)
                updateDate = DateTime.Now;

            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();

                // Create history table if it doesn't exist
                var createTableSql = @"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='ReleaseUpdateHistory' AND xtype='U')
                    CREATE TABLE ReleaseUpdateHistory (
                        Id INT IDENTITY(1,1) PRIMARY KEY,
                        UpdateName NVARCHAR(255) NOT NULL,
                        UpdateDate DATETIME NOT NULL
                    )";
                using (var cmd = new SqlCommand(createTableSql, conn))
                {
                    cmd.ExecuteNonQuery();
                }

                // Insert history record
                var insertSql = "INSERT INTO ReleaseUpdateHistory (UpdateName, UpdateDate) VALUES (@name, @date)";
                using (var cmd = new SqlCommand(insertSql, conn))
                {
                    cmd.Parameters.AddWithValue("@name", updateName);
                    cmd.Parameters.AddWithValue("@date", updateDate);
                    cmd.ExecuteNonQuery();
                }
            }
        }



        /// <summary>
        /// Create a SQL Server database if it does not already exist.
        /// </summary>
        /// <param name="connectionStringToMaster">Connection string to the master database.</param>
        /// <param name="databaseName">Name of the database to create.</param>
        /// <exception cref="ArgumentException"></exception>
        public static void CreateSqlServerDatabase(string connectionStringToMaster, string databaseName)
        {
            if (string.IsNullOrEmpty(connectionStringToMaster))
                throw new ArgumentException("Connection string cannot be null or empty.", nameof(connectionStringToMaster));

            if (string.IsNullOrEmpty(databaseName))
                throw new ArgumentException("Database name cannot be null or empty.", nameof(databaseName));

            using (var conn = new SqlConnection(connectionStringToMaster))
            {
                conn.Open();

                // Sanitize the database name to prevent SQL injection issues
                var safeName = databaseName.Replace("]", "]]");
                var sql = $@"
                    IF EXISTS (SELECT name FROM sys.databases WHERE name = @dbName)
                        THROW 50000, 'Database already exists.', 1;
                    CREATE DATABASE [{safeName}];";

                using (var cmd = new SqlCommand(sql, conn))
                {
                    cmd.Parameters.AddWithValue("@dbName", databaseName);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Delete a SQL Server database if it exists.
        /// </summary>
        /// <param name="connectionStringToMaster">Connection string to the master database.</param>
        /// <param name="databaseName">Name of the database to delete.</param>
        /// <exception cref="ArgumentException"></exception>
        public static void DeleteSqlServerDatabase(string connectionStringToMaster, string databaseName)
        {
            if (string.IsNullOrEmpty(connectionStringToMaster))
                throw new ArgumentException("Connection string cannot be null or empty.", nameof(connectionStringToMaster));

            if (string.IsNullOrEmpty(databaseName))
                throw new ArgumentException("Database name cannot be null or empty.", nameof(databaseName));

            using (var conn = new SqlConnection(connectionStringToMaster))
            {
                conn.Open();

                var safeName = databaseName.Replace("]", "]]");
                var sql = $@"
                    IF EXISTS (SELECT name FROM sys.databases WHERE name = @dbName)
                    BEGIN
                        ALTER DATABASE [{safeName}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;
                        DROP DATABASE [{safeName}];
                    END";

                using (var cmd = new SqlCommand(sql, conn))
                {
                    cmd.Parameters.AddWithValue("@dbName", databaseName);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        #endregion DATABASE


    }
}
