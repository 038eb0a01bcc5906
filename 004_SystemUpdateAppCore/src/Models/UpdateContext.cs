/*
 * Holds the folders and flags for one update run, computed validity checks, and the lookup of the
 * web.config template. GetWebConfigTemplatePath tries an explicit path, a Templates folder under
 * the application directory, a development path above it, and finally extracts an embedded
 * resource into that same Templates folder, so one successful extraction is found by the second
 * check on later calls. Every step can append diagnostic lines to an optional list, and a null
 * list simply skips them.
 */
using System.Reflection;

namespace SystemUpdateAppCore.Models
{
    /// <summary>
    /// Encapsulates the context for update operations including folder paths and validation
    /// </summary>
    public class UpdateContext
    {
        /// <summary>
        /// Init-only, so these values are fixed once the context is created; RequiresGenericPath
        /// alone stays settable afterwards.
        /// </summary>
        public string CurrentProductionFolder { get; init; }
        public string GenericOptionPath { get; init; }
        public bool IsPreviewMode { get; init; }
        /// <summary>
        /// Suffix for messages and titles; empty outside preview mode.
        /// </summary>
        public string PreviewText => IsPreviewMode ? " (Preview Mode)" : string.Empty;
        public string WebConfigTemplatePath { get; init; }

        /// <summary>
        /// Only the production folder is checked, and only for being non-blank; the folder need not
        /// exist.
        /// </summary>
        public bool IsValid => !string.IsNullOrWhiteSpace(CurrentProductionFolder);
        public bool RequiresGenericPath { get; set; }
        /// <summary>
        /// True when no generic path is required; otherwise the generic path must be non-blank.
        /// Example: RequiresGenericPath false with an empty path gives true.
        /// </summary>
        public bool IsGenericPathValid => !RequiresGenericPath || !string.IsNullOrWhiteSpace(GenericOptionPath);

        /// <summary>
        /// Gets the web.config template path, checking multiple locations for flexibility.
        /// Checks in order: explicitly set path, production location, development location, embedded resource.
        /// </summary>
        /// <param name="diagnosticMessages">Optional list to collect diagnostic messages during path resolution</param>
        public string GetWebConfigTemplatePath(List<string> diagnosticMessages = null)
        {
            // All relative locations below are resolved against the application's base directory,
            // not the current working directory.
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            diagnosticMessages?.Add($"Application root directory: {baseDirectory}");

            // Check explicitly set path first
            if (!string.IsNullOrWhiteSpace(WebConfigTemplatePath))
            {
                diagnosticMessages?.Add($"Checking explicitly specified path: {WebConfigTemplatePath}");
                // An explicit path that does not exist is not an error; the search continues.
                if (File.Exists(WebConfigTemplatePath))
                {
                    diagnosticMessages?.Add($"- Found: Explicitly specified template file");
                    return WebConfigTemplatePath;
                }
                else
                {
                    diagnosticMessages?.Add($"- Not found: Explicitly specified template file does not exist");
                }
            }

            // Try production location (where file would be deployed)
            var productionPath = Path.Combine(
                baseDirectory,
                "Templates",
                "web.config.premesis.net.upgrade");

            // Same location ExtractEmbeddedTemplate writes to, so an earlier extraction is found
            // here.
            diagnosticMessages?.Add($"Checking production location: {productionPath}");
            if (File.Exists(productionPath))
            {
                diagnosticMessages?.Add($"- Found: Production template file");
                return productionPath;
            }
            else
            {
                diagnosticMessages?.Add($"- Not found: Production template file");
            }

            // Try development location (relative to project)
            var developmentPath = Path.Combine(
                baseDirectory,
                @"..\..\..\..\AdvancedInstaller\MfaServer\Stage Files\web.config.premesis.net.upgrade");

            // GetFullPath collapses the four parent steps, so the message and the returned path
            // are absolute.
            var fullDevelopmentPath = Path.GetFullPath(developmentPath);
            diagnosticMessages?.Add($"Checking development location: {fullDevelopmentPath}");
            if (File.Exists(fullDevelopmentPath))
            {
                diagnosticMessages?.Add($"- Found: Development template file");
                return fullDevelopmentPath;
            }
            else
            {
                diagnosticMessages?.Add($"- Not found: Development template file");
            }

            // Try embedded resource as last resort
            diagnosticMessages?.Add("Attempting to extract from embedded resource...");
            // Yields null when no resource matches or extraction fails, and that null becomes this
            // method's result.
            var embeddedPath = ExtractEmbeddedTemplate(diagnosticMessages);
            if (!string.IsNullOrEmpty(embeddedPath))
            {
                diagnosticMessages?.Add($"- Successfully extracted embedded resource to: {embeddedPath}");
            }
            else
            {
                diagnosticMessages?.Add($"- Failed to extract embedded resource");
            }

            return embeddedPath;
        }

        /// <summary>
        /// Extracts the embedded web.config template to the application's Templates folder.
        /// </summary>
        /// <param name="diagnosticMessages">Optional list to collect diagnostic messages during extraction</param>
        private static string ExtractEmbeddedTemplate(List<string> diagnosticMessages = null)
        {
            // Names are tried in order and the first stream found wins; the full resource list is
            // logged first to help when none matches.
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                diagnosticMessages?.Add($"Assembly: {assembly.GetName().Name}");

                // Try multiple possible resource names for maximum compatibility
                var possibleResourceNames = new[]
                {
                    "SystemUpdateAppCore.Resources.web.config.premesis.net.upgrade",
                    "Resources.web.config.premesis.net.upgrade",
                    "web.config.premesis.net.upgrade"
                };

                // Check available resources
                var allResources = assembly.GetManifestResourceNames();
                diagnosticMessages?.Add($"Total embedded resources in assembly: {allResources.Length}");
                if (allResources.Length > 0)
                {
                    diagnosticMessages?.Add("Available embedded resources:");
                    foreach (var res in allResources)
                    {
                        diagnosticMessages?.Add($"  - {res}");
                    }
                }
                else
                {
                    diagnosticMessages?.Add("- WARNING: No embedded resources found in assembly!");
                }

                Stream resourceStream = null;
                foreach (var resourceName in possibleResourceNames)
                {
                    diagnosticMessages?.Add($"Trying resource name: {resourceName}");
                    // GetManifestResourceStream returns null rather than throwing for an unknown
                    // name, which drives the fallback loop.
                    resourceStream = assembly.GetManifestResourceStream(resourceName);
                    if (resourceStream != null)
                    {
                        diagnosticMessages?.Add($"- Found embedded resource: {resourceName}");
                        break;
                    }
                    else
                    {
                        diagnosticMessages?.Add($"- Resource not found: {resourceName}");
                    }
                }

                if (resourceStream == null)
                {
                    diagnosticMessages?.Add("- ERROR: No matching embedded resource found with any expected name");
                    diagnosticMessages?.Add($"Expected one of:");
                    foreach (var resourceName in possibleResourceNames)
                    {
                        diagnosticMessages?.Add($"  - {resourceName}");
                    }
                    return null;
                }

                // The using disposes the found stream on every return path below, including the
                // early return for an existing file.
                using (resourceStream)
                {
                    // Create templates directory in application folder
                    var templatesDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates");
                    diagnosticMessages?.Add($"Creating templates directory: {templatesDir}");
                    // CreateDirectory does nothing if the folder exists; if the application
                    // directory is not writable it throws, and the catch turns that into null.
                    Directory.CreateDirectory(templatesDir);
                    var extractedPath = Path.Combine(templatesDir, "web.config.premesis.net.upgrade");
                    diagnosticMessages?.Add($"Target extraction path: {extractedPath}");

                    // Reuse a previously extracted file
                    if (File.Exists(extractedPath))
                    {
                        // An existing file is returned as is; its contents are not compared with
                        // the embedded resource, so delete it to force a fresh extraction.
                        diagnosticMessages?.Add("File already exists, verifying...");
                        var fileInfo = new FileInfo(extractedPath);
                        diagnosticMessages?.Add($"Existing file size: {fileInfo.Length} bytes");
                        diagnosticMessages?.Add($"Existing file date: {fileInfo.LastWriteTime}");
                        diagnosticMessages?.Add($"Using existing extracted file");
                        return extractedPath;
                    }

                    diagnosticMessages?.Add("Extracting embedded resource to file...");
                    // File.Create overwrites, but it is reached only when no file exists at the
                    // target.
                    using (var fileStream = File.Create(extractedPath))
                    {
                        resourceStream.CopyTo(fileStream);
                    }

                    var newFileInfo = new FileInfo(extractedPath);
                    diagnosticMessages?.Add($"- Successfully extracted: {newFileInfo.Length} bytes");
                    diagnosticMessages?.Add($"Extraction timestamp: {newFileInfo.LastWriteTime}");

                    return extractedPath;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a read-only application folder, is logged with type,
                // message and stack trace and reported as null.
                diagnosticMessages?.Add($"- EXCEPTION during extraction: {ex.GetType().Name}");
                diagnosticMessages?.Add($"  Message: {ex.Message}");
                diagnosticMessages?.Add($"  Stack trace: {ex.StackTrace}");
                return null;
            }
        }
    }
}
