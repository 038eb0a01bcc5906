/*
 * Runs the main window of the installation tool: it gathers the current installation folder, an
 * optional second path, the chosen operation and the preview flag, then hands them to
 * MainFormController. The controller reports back only through three callbacks here (progress,
 * progress visibility, control enabling), and each callback moves itself onto the UI thread. Log
 * lines from any thread are added to a concurrent queue, and a 100 ms UI timer moves them into a
 * ListBoxLog in small batches. User choices are saved to application settings at startup, on each
 * browse, after each run and on every close. The menus switch the operation, open the
 * configuration viewer, bundled guides, support links and the About box.
 */
using System.Diagnostics;
using System.Threading;
using System.Collections.Concurrent;
using System.Text;
using ConfigurationManagementLib;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Drawing.Text;
using SystemUpdateAppCore.Services;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Controllers;

namespace SystemUpdateAppCore;

public partial class FrmMain : Form
{
    /// <summary>
    /// Fallback buffer for log entries that arrive before the list-box logger exists. It is static,
    /// so every instance of the form shares it.
    /// </summary>
    private static StringBuilder? _log;
    /// <summary>
    /// Display names for the four operations. SetSelectedOperation and UpdateOperationDisplay both
    /// map the enum to these strings, so changing one changes both the log line and the read-only
    /// operation box.
    /// </summary>
    public const string SystemUpdateOptionInPlace = "Upgrade Installation";
    public const string SystemUpdateOptionNewInstallation = "Sync for Side-by-Side Installation";
    public const string SystemUpdateOptionMaintenanceRelease = "Install Maintenance Release";
    public const string SystemKeyRotation = "Rotate System Encryption Keys";
    /// <summary>
    /// Created in the Load handler, not the constructor. Until then AddLogItem sees null and writes
    /// to the static fallback instead of the queue.
    /// </summary>
    private ListBoxLog? _formattedListBoxLog;
    /// <summary>
    /// Used when no saved LastOperation parses. It matches the Maintenance Release menu item that
    /// the designer checks by default.
    /// </summary>
    private SystemUpdateOptions _selectedOperation = SystemUpdateOptions.MaintenanceRelease;
    private ProgressBar? _progressBar;
    private Label? _progressLabel;
    /// <summary>
    /// AddLogItem writes to this from whichever thread logs, and ProcessLogQueue drains it on the
    /// UI thread. The concurrent queue is what lets background work log without touching controls.
    /// </summary>
    private readonly ConcurrentQueue<(string item, ListBoxLog.Level level)> _logQueue = new();
    /// <summary>
    /// A Windows Forms timer raises Tick on the UI thread, which is why ProcessLogQueue can write
    /// to the list box directly.
    /// </summary>
    private readonly System.Windows.Forms.Timer _logTimer = new();
    
    // Service layer instances
    private ILogger? _logger;
    /// <summary>
    /// All four are built once by InitializeServices in the constructor. Several handlers
    /// dereference the dialog service and controller with !, relying on that having run.
    /// </summary>
    private IDialogService? _dialogService;
    private UpdateManager? _updateManager;
    private MainFormController? _controller;
    
    // Guard against re-entrant rendering
    private bool _isRendering = false;
    // DPI that the current font sizes were last scaled for
    private int _fontDpi = 96;
    // Command-line args (folder and options)
    private readonly IList<string>? _args;

    /// <summary>
    /// Order matters here. InitializeComponent must run before InitializeProgressControls, which
    /// reads progressBar1 and labelProgress, and before the services whose callbacks touch those
    /// controls. The args are only stored here; LoadUserSettings reads them during Load.
    /// </summary>
    public FrmMain(IList<string>? args)
    {
        // Set STA thread state on the UI thread to ensure proper initialization.
        // Mono throws on a running thread even when it is already STA ([STAThread] on Main).
        if (System.Threading.Thread.CurrentThread.GetApartmentState() != System.Threading.ApartmentState.STA)
            System.Threading.Thread.CurrentThread.SetApartmentState(System.Threading.ApartmentState.STA);

        _args = args;
        // User painting, with all painting done in WM_PAINT into an off-screen buffer, draws the
        // form in one pass and reduces flicker. ResizeRedraw repaints the whole client area on
        // every size change rather than only the newly exposed strip.
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
        SetStyle(ControlStyles.ResizeRedraw, true);
        InitializeComponent();
        
        InitializeServices();
        InitializeProgressControls();

        // The DPI, move and resize handlers are wired in code here, while Load is wired by the
        // designer.
        // Mono's WinForms has no DpiChanged; a local function keeps it out of the constructor's code.
        if (!WinFormsCompat.IsMono)
            HookDpiChanged();
        void HookDpiChanged() =>
            DpiChanged += FrmMain_DpiChanged;
        Move += FrmMain_Move;
        Resize += FrmMain_Resize;
    }

    /// <summary>
    /// Layout is suspended while every font in the control tree is replaced. The tree is then laid
    /// out, invalidated and repainted synchronously so the new sizes show at once.
    /// </summary>
    private void FrmMain_DpiChanged(object? sender, DpiChangedEventArgs e)
    {
        SuspendLayout();
        _fontDpi = e.DeviceDpiOld;
        ScaleFontsForDpi(this, e.DeviceDpiNew);
        PerformLayout();
        ResumeLayout(true);
        Invalidate(true);
        Update();
        Refresh();
    }

    /// <summary>
    /// The _isRendering flag turns a burst of Move events into one posted repaint. The first event
    /// sets the flag and queues the work, and later events are ignored until that work runs. The
    /// flag is cleared in finally, so an exception during the repaint cannot leave it stuck and
    /// block all later repaints.
    /// </summary>
    private void FrmMain_Move(object? sender, EventArgs e)
    {
        // Re-render only when necessary (e.g., on move)
        if (!_isRendering)
        {
            _isRendering = true;
            // BeginInvoke defers the repaint until after the current Move message has been
            // handled, instead of repainting inside it.
            BeginInvoke(new Action(() =>
            {
                try
                {
                    SuspendLayout();

                    // Each top-level control is invalidated together with its children and painted
                    // at once, before the form itself is laid out and refreshed.
                    foreach (Control c in Controls)
                    {
                        c.Invalidate(true);
                        c.Update();
                    }

                    ResumeLayout(false);
                    PerformLayout();
                    Invalidate(true);
                    Update();
                    Refresh();
                }
                finally
                {
                    _isRendering = false;
                }
            }));
        }
    }

    private void FrmMain_Resize(object? sender, EventArgs e)
    {
        // Layout is skipped while minimized, when Windows reports an empty client area that
        // anchored controls would otherwise be arranged against.
        if (WindowState != FormWindowState.Minimized)
        {
            PerformLayout();
            Invalidate(true);
            Update();
        }
    }


    /// <summary>
    /// Rebuilds each font at its current size multiplied by the ratio of the new DPI to the
    /// previous one and recurses through all descendants. For example, a move from a 96 DPI to a
    /// 144 DPI monitor gives a factor of 1.5, so a 9 pt font becomes 13.5 pt.
    /// </summary>
    private void ScaleFontsForDpi(Control control, int dpi)
    {
        float scaleFactor = dpi / (float)_fontDpi;
        control.Font = new Font(control.Font.FontFamily, control.Font.Size * scaleFactor, control.Font.Style);
        foreach (Control child in control.Controls)
        {
            ScaleFontsForDpi(child, dpi);
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
    }

    /// <summary>
    /// Initialize service layer components
    /// </summary>
    private void InitializeServices()
    {
        // FormLogger is given the shared queue and AddLogItem. This is how log calls from the
        // service layer can reach the list box that ProcessLogQueue fills.
        _logger = new FormLogger(_logQueue, AddLogItem);
        _dialogService = new WinFormsDialogService(_logger, this);
        _updateManager = new UpdateManager(_logger, _dialogService, null);
        // The controller drives the run and reports back through these three callbacks. Each
        // callback re-invokes itself on the UI thread when needed, so the controller may call them
        // from any thread.
        _controller = new MainFormController(
            _updateManager,
            _logger,
            _dialogService,
            updateProgressAction: UpdateProgress,
            showProgressAction: ShowProgress,
            setControlsEnabledAction: SetControlsEnabled);
    }

    /// <summary>
    /// Initialize progress bar and label controls
    /// </summary>
    private void InitializeProgressControls()
    {
        // The designer controls are copied into nullable fields, and the progress callbacks
        // null-check these fields rather than the designer fields.
        _progressBar = progressBar1;
        _progressLabel = labelProgress;
    }
    
    /// <summary>
    /// Force Segoe UI font on all controls, recursively.
    /// </summary>
    private static void SetSegoeUIFont(Control control)
    {
        // Only the font family changes; the current size and style are kept.
        control.Font = new Font("Segoe UI", control.Font.Size, control.Font.Style);
        foreach (Control child in control.Controls)
        {
            SetSegoeUIFont(child);
        }
    }

    /// <summary>
    /// Order matters here. The list-box logger must exist before LoadUserSettings, so the settings
    /// log lines go to the queue rather than the static buffer. The timer that drains the queue
    /// starts only near the end, so those early lines stay queued until its first tick.
    /// </summary>
    private void frmMain_Load(object? sender, EventArgs e)
    {
        // Apply Segoe UI after InitializeComponent, overriding designer
        SetSegoeUIFont(this);

        _formattedListBoxLog = new ListBoxLog(listBoxLog, "{0} : {8}");

        EnableDoubleBufferingForListBox();
        labelBuildDate.Text = Util.GetDisplayBuildDate();

        LoadUserSettings();
        UpdateOperationDisplay();
        // This applies the operation restored by LoadUserSettings to the menu check marks and the
        // path controls, replacing the designer's default check on Maintenance Release.
        SetSelectedOperation(_selectedOperation);

        InitializeLogging();

        // FormClosing saves settings on every close path, including the Exit menu item and the
        // Cancel button, both of which call Close.
        Activated += FrmMain_Activated;
        FormClosing += FrmMain_FormClosing;
    }

    /// <summary>
    /// Validates if a folder path is suitable as an authentication server installation folder.
    /// Returns false for development folders, library folders, or invalid paths.
    /// </summary>
    private bool IsValidProductionFolder(string? folderPath)
    {
        // Null, empty or whitespace input is rejected before any file-system access.
        if (string.IsNullOrWhiteSpace(folderPath))
            return false;

        try
        {
            // List of folder names that should never be auto-populated
            var invalidFolderNames = new[] 
            { 
                "bin", "obj", "debug", "release", "packages", 
                "ConfigurationManagementLib", "SystemUpdateAppCore", 
                "SystemConfigurationKeyRotationTool", "AdminCustomInstall", 
                ".vs", "TestResults" 
            };

            // Trailing separators are trimmed first because GetFileName returns an empty string
            // for a path that ends in a separator. For example, C:\Src\bin\ gives bin, which the
            // case-insensitive name check rejects.
            var folderName = Path.GetFileName(folderPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            
            // Check if folder name matches any invalid patterns
            if (invalidFolderNames.Any(invalid => folderName.Equals(invalid, StringComparison.OrdinalIgnoreCase)))
                return false;

            // Additional validation: check if it looks like a development folder
            if (Directory.Exists(folderPath))
            {
                // Reached only for folders that exist, so a missing path that passes the name
                // check is reported as valid. Only the top level is listed, and the names are
                // lower-cased so the extension and DLL checks ignore case.
                var files = Directory.GetFiles(folderPath, "*.*", SearchOption.TopDirectoryOnly);
                var fileNames = files.Select(f => Path.GetFileName(f).ToLowerInvariant()).ToArray();
                
                // Development folders often contain .csproj, .sln or .vcxproj files
                if (fileNames.Any(f => 
                    f.EndsWith(".csproj") || 
                    f.EndsWith(".sln") || 
                    f.EndsWith(".vcxproj")))
                    return false;

                // Check for SystemConfigManager.dll which indicates a development/library folder
                if (fileNames.Contains("systemconfigmanager.dll"))
                    return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            // Any file-system error, such as a directory listing that is denied, makes the folder
            // count as invalid instead of reaching the caller.
            _logger?.LogWarning($"Error validating production folder '{folderPath}': {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Only the second command-line argument is read as the folder. A valid one takes precedence
    /// and is saved at once. An invalid one leaves the box empty and does not fall back to the
    /// saved folder, because the saved-folder check is in the else branch. An invalid saved folder
    /// is removed from settings so it is not restored on later launches.
    /// </summary>
    private void LoadUserSettings()
    {
        try
        {
            var settings = Properties.Settings.Default;

            // Command-line folder takes precedence, then saved folder (but only if it's valid)
            if (_args != null && _args.Count > 1 && !string.IsNullOrWhiteSpace(_args[1]))
            {
                var cmdFolder = _args[1];
                if (IsValidProductionFolder(cmdFolder))
                {
                    textBoxCurrentProductionFolder.Text = cmdFolder;
                    settings.LastCurrentProductionFolder = cmdFolder;
                    settings.Save();
                    _logger?.LogInfo("Using production folder from command-line: " + cmdFolder);
                }
                else
                {
                    _logger?.LogWarning("Command-line folder is invalid (appears to be a system/library folder): " + cmdFolder);
                    _logger?.LogWarning("Production folder not set - please select a valid installation folder.");
                }
            }
            else if (!string.IsNullOrWhiteSpace(settings.LastCurrentProductionFolder))
            {
                if (IsValidProductionFolder(settings.LastCurrentProductionFolder))
                {
                    textBoxCurrentProductionFolder.Text = settings.LastCurrentProductionFolder;
                    _logger?.LogInfo("Restored last production folder: " + settings.LastCurrentProductionFolder);
                }
                else
                {
                    _logger?.LogWarning("Saved production folder is invalid (appears to be a system/library folder): " + settings.LastCurrentProductionFolder);
                    _logger?.LogWarning("Clearing invalid saved folder. Please select a valid installation folder.");
                    // Clear the saved path so it doesn't persist
                    settings.LastCurrentProductionFolder = string.Empty;
                    settings.Save();
                }
            }

            // The second path is restored without any validation, unlike the production folder.
            if (!string.IsNullOrWhiteSpace(settings.LastGenericOptionPath))
            {
                textBoxGenericOptionPath.Text = settings.LastGenericOptionPath;
            }

            // A missing or unparseable operation name leaves the default from the field
            // initializer in place.
            if (!string.IsNullOrWhiteSpace(settings.LastOperation) &&
                Enum.TryParse<SystemUpdateOptions>(settings.LastOperation, out var lastOperation))
            {
                _selectedOperation = lastOperation;
                _logger?.LogInfo("Restored last operation: " + settings.LastOperation);
            }

            // This replaces the designer's checked default with the saved preview flag.
            checkBoxPreview.Checked = settings.PreviewModeEnabled;
        }
        catch (Exception ex)
        {
            _logger?.LogWarning("Could not load user settings: " + ex.Message);
        }
    }

    /// <summary>
    /// Writes the current box contents as they are, with no validation. An emptied box clears the
    /// remembered path, and an invalid folder is only rejected on the next launch by
    /// LoadUserSettings.
    /// </summary>
    private void SaveUserSettings()
    {
        try
        {
            var settings = Properties.Settings.Default;

            settings.LastCurrentProductionFolder = textBoxCurrentProductionFolder.Text;
            settings.LastGenericOptionPath = textBoxGenericOptionPath.Text;
            settings.LastOperation = _selectedOperation.ToString();
            settings.PreviewModeEnabled = checkBoxPreview.Checked;

            settings.Save();
            _logger?.LogInfo("User settings saved successfully");
        }
        catch (Exception ex)
        {
            // Failures are logged as warnings and not rethrown, so a settings failure does not
            // stop the form from closing.
            _logger?.LogWarning("Could not save user settings: " + ex.Message);
        }
    }

    private void FrmMain_FormClosing(object? sender, FormClosingEventArgs e)
    {
        // Save settings on every close as final safety
        SaveUserSettings();
    }

    private void FrmMain_Activated(object? sender, EventArgs e)
    {
        // Skipped while a posted Move repaint is still pending, since that work refreshes the form
        // anyway.
        if (!_isRendering)
        {
            Refresh();
        }
    }

    private void EnableDoubleBufferingForListBox()
    {
        try
        {
            // DoubleBuffered is a protected member of Control, so it is reached by reflection with
            // NonPublic. This turns it on for the existing ListBox without subclassing it.
            var doubleBufferedProperty = typeof(Control).GetProperty(
                "DoubleBuffered",
                BindingFlags.Instance | BindingFlags.NonPublic
            );
            if (doubleBufferedProperty != null)
            {
                doubleBufferedProperty.SetValue(listBoxLog, true, null);
            }
        }
        catch
        {
            // Silently fail if double buffering can't be enabled
        }
    }

    /// <summary>
    /// Initialize logging system with timer-based queue processing
    /// </summary>
    private void InitializeLogging()
    {
        // The timer fires every 100 ms. With ProcessLogQueue's cap of 10 entries per tick, at most
        // 100 entries per second reach the list box.
        _logTimer.Interval = 100;
        _logTimer.Tick += ProcessLogQueue;
        _logTimer.Start();
    }

    /// <summary>
    /// Limits the work done per tick so each tick stays short during a burst of logging. For
    /// example, 35 queued entries appear as 10, 10, 10 and then 5 over four ticks. Anything left
    /// over waits for the next tick and keeps its order.
    /// </summary>
    private void ProcessLogQueue(object? sender, EventArgs e)
    {
        int count = 0;
        const int maxItems = 10;

        while (count < maxItems && _logQueue.TryDequeue(out var logEntry))
        {
            _formattedListBoxLog?.Log(logEntry.level, logEntry.item);
            count++;
        }
    }

    /// <summary>
    /// This is async void because it is an event handler, so the catch below is what keeps an
    /// exception thrown after the await from reaching the message loop. The context is copied from
    /// the controls before the await, so edits made during the run do not affect it.
    /// </summary>
    private async void btnOK_Click(object sender, EventArgs e)
    {
        try
        {
            UpdateContext context = new()
            {
                CurrentProductionFolder = textBoxCurrentProductionFolder.Text,
                GenericOptionPath = textBoxGenericOptionPath.Text,
                IsPreviewMode = checkBoxPreview.Checked
            };

            // The controller's result sets the Cancel button caption, and buttonCancel_Click later
            // compares that caption with "Done", so the two strings must match. Settings are saved
            // whether or not the run succeeded.
            bool success = await _controller!.ExecuteUpdateAsync(_selectedOperation, context);

            // Update the Cancel button to "Done" if the operation completed successfully
            buttonCancel.Text = success ? "Done" : "Close";

            // Persist current selections so the next run starts in the same location
            SaveUserSettings();
            _logger?.LogInfo("Settings saved after operation");
        }
        catch (Exception ex)
        {
            _logger!.LogError($"An unexpected error occurred: {ex.Message}");
        }
    }

    /// <summary>
    /// Callback to enable/disable main form controls
    /// </summary>
    private void SetControlsEnabled(bool enabled)
    {
        // Invoke blocks the calling thread until the UI thread has run this same method with the
        // same argument, so the controller's change is applied before it continues.
        if (InvokeRequired)
        {
            Invoke(new Action<bool>(SetControlsEnabled), enabled);
            return;
        }

        btnOK.Enabled = enabled;
        btnCopy.Enabled = enabled;
        // Once shown, btnCopy stays visible. Disabling the controls forces it visible, and
        // enabling them keeps whatever visibility it already has.
        btnCopy.Visible = !enabled || btnCopy.Visible;  // Show when disabled
        buttonCancel.Enabled = enabled;
        UseWaitCursor = !enabled;  // Show wait cursor during operations
    }

    /// <summary>
    /// Callback to update progress bar on UI thread
    /// </summary>
    private void UpdateProgress(ProgressInfo progressInfo)
    {
        if (InvokeRequired)
        {
            Invoke(new Action<ProgressInfo>(UpdateProgress), progressInfo);
            return;
        }

        if (_progressBar != null)
        {
            // The value is clamped to 0–100, the bar's default range, because setting Value
            // outside Minimum and Maximum throws. For example, 130 shows as 100 and -5 shows as 0.
            _progressBar.Value = Math.Max(0, Math.Min(100, progressInfo.Percentage));
        }

        if (_progressLabel != null)
        {
            _progressLabel.Text = progressInfo.Message;
            // Details are appended only when present, giving "Message - Details".
            if (!string.IsNullOrEmpty(progressInfo.Details))
            {
                _progressLabel.Text += $" - {progressInfo.Details}";
            }
        }

        // Update the form title with the overall progress
        Text = progressInfo.Percentage > 0 && progressInfo.Percentage < 100
            ? $"System Update App - {progressInfo.Percentage}%" 
            : "System Update App";

        // The title uses the raw, unclamped percentage. Values strictly between 0 and 100 show it,
        // so 42 gives "System Update App - 42%". Exactly 100 ends as Complete, while 0 and values
        // above 100 keep the plain title.
        if (progressInfo.Percentage == 100)
        {
            Text = "System Update App - Complete";
        }
    }

    /// <summary>
    /// Callback to show/hide progress controls
    /// </summary>
    private void ShowProgress(bool show)
    {
        if (InvokeRequired)
        {
            Invoke(new Action<bool>(ShowProgress), show);
            return;
        }

        if (_progressBar != null)
        {
            _progressBar.Visible = show;
            if (show)
            {
                // Showing resets the bar to 0 and the label to a placeholder, so a second run does
                // not start with the previous run's final state. Hiding leaves both values as they
                // were.
                _progressBar.Value = 0;
            }
        }

        if (_progressLabel != null)
        {
            _progressLabel.Visible = show;
            if (show)
            {
                _progressLabel.Text = "Initializing...";
            }
        }
    }

    /// <summary>
    /// The "Done" caption set by btnOK_Click is this handler's only sign that a run succeeded. It
    /// chooses the message, the title, and whether DialogResult is OK or Cancel. Declining only
    /// logs, and the form stays open.
    /// </summary>
    private async void buttonCancel_Click(object sender, EventArgs e)
    {
        // Check if the operation has completed successfully (button text would be "Done")
        bool isOperationComplete = buttonCancel.Text.Equals("Done");

        // Show confirmation dialog before closing
        string confirmationMessage = isOperationComplete
            ? "The operation completed successfully.\n\nAre you sure you want to exit?"
            : "Are you sure you want to exit?";

        string confirmationTitle = isOperationComplete
            ? "Operation Complete"
            : "Confirm Exit";

        bool shouldExit = await _dialogService!.ShowConfirmationAsync(
            confirmationMessage,
            confirmationTitle
        );

        if (shouldExit)
        {
            // Log the exit
            _logger?.LogInfo(isOperationComplete ? "User confirmed exit after successful operation" : "User confirmed exit");

            // Set dialog result and close
            this.DialogResult = isOperationComplete ? DialogResult.OK : DialogResult.Cancel;
            // Close raises FormClosing, which saves the settings.
            this.Close();
        }
        else
        {
            _logger?.LogInfo("User cancelled exit");
        }
    }

    /// <summary>
    /// The checks run in order: empty path, missing folder, then a web.config either in the folder
    /// itself or in its MfaServer subfolder. Each failure shows a warning and returns before the
    /// viewer is built. The viewer receives the folder path, not the config file that was found.
    /// </summary>
    private void viewConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
    {
        try
        {
            // Get production folder path
            string? productionPath = textBoxCurrentProductionFolder.Text;
            
            // Validate production path is not empty
            if (string.IsNullOrWhiteSpace(productionPath))
            {
                _dialogService!.ShowWarning(
                    "Please select a Current Installation folder before viewing configuration.",
                    "Production Folder Required"
                );
                return;
            }

            // Validate production path exists
            if (!Directory.Exists(productionPath))
            {
                _dialogService!.ShowWarning(
                    $"The specified production folder does not exist:\n{productionPath}",
                    "Folder Not Found"
                );
                return;
            }

            // Check for web.config file existence (either in root or MfaServer subfolder)
            string rootWebConfigPath = Path.Combine(productionPath, "web.config");
            string mfaServerWebConfigPath = Path.Combine(productionPath, "MfaServer", "web.config");
            
            if (!File.Exists(rootWebConfigPath) && !File.Exists(mfaServerWebConfigPath))
            {
                _dialogService!.ShowWarning(
                    "No web.config file found in the specified production folder.\n\n" +
                    "The Configuration Viewer requires a web.config file to display configuration settings.",
                    "Configuration File Not Found"
                );
                return;
            }

            // Create WebConfigMigrationHelper instance with logging callback
            var helper = new WebConfigMigrationHelper
            {
                WriteFormattedLog = (message, level) =>
                {
                    // Maps the helper's levels onto the logger; any level other than Error or
                    // Warning is logged as info.
                    switch (level)
                    {
                        case WebConfigMigrationHelper.Level.Error:
                            _logger!.LogError(message);
                            break;
                        case WebConfigMigrationHelper.Level.Warning:
                            _logger!.LogWarning(message);
                            break;
                        default:
                            _logger!.LogInfo(message);
                            break;
                    }
                }
            };

            // Open the configuration viewer dialog with helper instance
            using var viewerDialog = new ConfigurationViewerDialog(productionPath, helper);
            // Modal, so this handler waits here until the viewer closes; the using statement then
            // disposes it.
            viewerDialog.ShowDialog(this);

            _logger!.LogInfo("Configuration viewer closed");
        }
        catch (Exception ex)
        {
            _logger!.LogError($"Error opening configuration viewer: {ex.Message}");
            _dialogService!.ShowError(
                $"An error occurred while opening the configuration viewer:\n\n{ex.Message}",
                "Configuration Viewer Error"
            );
        }
    }

    /// <summary>
    /// The four operation menu items (shortcuts Ctrl+1 to Ctrl+4 in the designer) all go through
    /// SetSelectedOperation, which keeps the check marks, control visibility, display text and log
    /// line consistent.
    /// </summary>
    private void inPlaceUpgradeToolStripMenuItem_Click(object sender, EventArgs e)
    {
        SetSelectedOperation(SystemUpdateOptions.InPlace);
    }

    private void newInstallationToolStripMenuItem_Click(object sender, EventArgs e)
    {
        SetSelectedOperation(SystemUpdateOptions.NewInstallation);
    }

    private void maintenanceReleaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
        SetSelectedOperation(SystemUpdateOptions.MaintenanceRelease);
    }

    private void keyRotationToolStripMenuItem_Click(object sender, EventArgs e)
    {
        SetSelectedOperation(SystemUpdateOptions.KeyRotation);
    }

    private void exitToolStripMenuItem_Click(object sender, EventArgs e)
    {
        Close();
    }

    // Help Menu Event Handlers
    private void userGuideToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // The .md extension only supplies the base name. OpenDocumentationFile strips it and tries
        // a PDF of the same name first.
        OpenDocumentationFile("InstallationManager_User_Guide.md", "User Guide");
    }

    private void adminGuideToolStripMenuItem_Click(object sender, EventArgs e)
    {
        OpenDocumentationFile("InstallationManager_Admin_Guide.md", "Administrator Guide");
    }

    private void quickReferenceToolStripMenuItem_Click(object sender, EventArgs e)
    {
        OpenDocumentationFile("InstallationManager_Quick_Reference.md", "Quick Reference");
    }

    private void websiteToolStripMenuItem_Click(object sender, EventArgs e)
    {
        OpenUrl("https://www.vendor.example", "PelreZa Website");
    }

    private void supportSiteToolStripMenuItem_Click(object sender, EventArgs e)
    {
        OpenUrl("https://support.vendor.example", "PelreZa Support Site");
    }

    private void knowledgeBaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
        OpenUrl("https://support.vendor.example/general-support", "PelreZa Knowledge Base");
    }

    /// <summary>
    /// Errors while creating or showing the dialog are logged and reported to the user, not
    /// rethrown.
    /// </summary>
    private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
    {
        try
        {
            using var aboutDialog = new AboutBoxDialog();
            aboutDialog.ShowDialog(this);
        }
        catch (Exception ex)
        {
            _logger?.LogError($"Error opening About dialog: {ex.Message}");
            _dialogService?.ShowError(
                $"An error occurred while opening the About dialog:\n\n{ex.Message}",
                "About Dialog Error");
        }
    }

    /// <summary>
    /// Opens a documentation file
    /// </summary>
    private void OpenDocumentationFile(string fileName, string displayName)
    {
        // Looks for a Docs folder next to the executable, then in the parent of the executable's
        // folder. It prefers a PDF over Markdown with the same base name; for example, for Quick
        // Reference it tries InstallationManager_Quick_Reference.pdf, then the .md file. If
        // neither Docs folder exists, both the paths tried and the location shown to the user are
        // under the executable's own Docs folder.
        try
        {
            // Get the application's base directory
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string docsFolder = Path.Combine(baseDirectory, "Docs");

            // If Docs folder doesn't exist in base directory, check in the parent directory
            if (!Directory.Exists(docsFolder))
            {
                // Try the parent directory (in case we're running from bin/Debug or bin/Release)
                var parentDir = Directory.GetParent(baseDirectory.TrimEnd(Path.DirectorySeparatorChar))?.FullName;
                // parentDir is null for a drive root. The separator was trimmed before GetParent
                // because, for a path ending in a separator, GetParent returns that same folder
                // rather than its parent.
                if (parentDir != null)
                {
                    string alternateDocsFolder = Path.Combine(parentDir, "Docs");
                    if (Directory.Exists(alternateDocsFolder))
                    {
                        docsFolder = alternateDocsFolder;
                        _logger?.LogInfo($"Using Docs folder from parent directory: {docsFolder}");
                    }
                }
            }

            // Construct the file path without extension
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            
            // Check for PDF first (preferred format)
            string pdfPath = Path.Combine(docsFolder, fileNameWithoutExtension + ".pdf");
            // Only these two extensions are tried; the extension on fileName is dropped.
            string mdPath = Path.Combine(docsFolder, fileNameWithoutExtension + ".md");

            string? filePath = null;
            string? fileType = null;

            if (File.Exists(pdfPath))
            {
                filePath = pdfPath;
                fileType = "PDF";
                _logger?.LogInfo($"Found PDF documentation: {pdfPath}");
            }
            else if (File.Exists(mdPath))
            {
                filePath = mdPath;
                fileType = "Markdown";
                _logger?.LogInfo($"PDF not found, using Markdown: {mdPath}");
            }
            else
            {
                _logger?.LogWarning($"Documentation file not found in either format. Tried:\n  PDF: {pdfPath}\n  MD: {mdPath}");
                _dialogService?.ShowWarning(
                    $"The {displayName} documentation file was not found.\n\n" +
                    $"Searched for:\n" +
                    $"  • {Path.GetFileName(pdfPath)} (PDF format)\n" +
                    $"  • {Path.GetFileName(mdPath)} (Markdown format)\n\n" +
                    $"Location: {docsFolder}\n\n" +
                    "Please ensure the documentation files have been installed correctly.",
                    "Documentation Not Found");
                return;
            }

            // Open the file with the default application
            _logger?.LogInfo($"Opening {fileType} documentation: {displayName}");
            
            // Use ProcessStartInfo with UseShellExecute to open with default app
            // For PDF: Opens in default PDF reader (Adobe Reader, Edge, Chrome, etc.)
            // For Markdown: Opens in default text editor or markdown viewer
            var processInfo = new System.Diagnostics.ProcessStartInfo
            {
                FileName = filePath,
                UseShellExecute = true
            };
            
            // UseShellExecute must be true to open a document or URL with its associated
            // application. .NET Core and later default it to false, which would try to run the
            // file as an executable.
            WinFormsCompat.StartShell(processInfo);
            
            _logger?.LogInfo($"Successfully opened {displayName} ({fileType} format)");
        }
        catch (Exception ex)
        {
            _logger?.LogError($"Error opening documentation file '{fileName}': {ex.Message}");
            _dialogService?.ShowError(
                $"An error occurred while opening the {displayName}:\n\n{ex.Message}",
                "Documentation Error");
        }
    }

    /// <summary>
    /// Opens a URL in the default browser
    /// </summary>
    private void OpenUrl(string url, string displayName)
    {
        // If the shell launch fails, the user is offered the URL on the clipboard instead. A
        // clipboard failure is caught separately, so it cannot escape from inside the outer catch
        // block.
        try
        {
            _logger?.LogInfo($"Opening URL: {url}");
            
            var processInfo = new System.Diagnostics.ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            };
            
            WinFormsCompat.StartShell(processInfo);
            
            _logger?.LogInfo($"Opened {displayName} in browser");
        }
        catch (Exception ex)
        {
            _logger?.LogError($"Error opening URL '{url}': {ex.Message}");
            
            // Provide alternative if default browser fails
            var result = MessageBox.Show(
                this,
                $"Could not automatically open {displayName}.\n\n" +
                $"Error: {ex.Message}\n\n" +
                $"Please manually open your browser and visit:\n{url}\n\n" +
                "Would you like to copy the URL to your clipboard?",
                "Unable to Open Browser",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning);
            
            if (result == DialogResult.Yes)
            {
                try
                {
                    Clipboard.SetText(url);
                    MessageBox.Show(
                        this,
                        "The URL has been copied to your clipboard.\n\nYou can now paste it into your browser.",
                        "URL Copied",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    _logger?.LogInfo($"URL copied to clipboard: {url}");
                }
                catch (Exception clipEx)
                {
                    _logger?.LogError($"Error copying URL to clipboard: {clipEx.Message}");
                    _dialogService?.ShowError(
                        $"Could not copy URL to clipboard: {clipEx.Message}",
                        "Clipboard Error");
                }
            }
        }
    }

    private void SetSelectedOperation(SystemUpdateOptions operation)
    {
        // The field is set first because UpdateOperationDisplay reads it rather than taking a
        // parameter. Exactly one menu item ends up checked. The second path's label, box and
        // browse button are shown only for NewInstallation, and otherwise the label keeps whatever
        // text it had last.
        _selectedOperation = operation;

        inPlaceUpgradeToolStripMenuItem.Checked = operation == SystemUpdateOptions.InPlace;
        newInstallationToolStripMenuItem.Checked = operation == SystemUpdateOptions.NewInstallation;
        maintenanceReleaseToolStripMenuItem.Checked = operation == SystemUpdateOptions.MaintenanceRelease;
        keyRotationToolStripMenuItem.Checked = operation == SystemUpdateOptions.KeyRotation;

        // Show/hide folder controls based on operation
        bool isNewInstallation = operation == SystemUpdateOptions.NewInstallation;

        textBoxGenericOptionPath.Visible = isNewInstallation;
        labelGenericOptionPath.Visible = isNewInstallation;
        buttonSelectNewProductionFolder.Visible = isNewInstallation;

        // Update label text for the new installation folder
        if (operation == SystemUpdateOptions.NewInstallation)
        {
            labelGenericOptionPath.Text = "New Installation Folder:";
        }

        UpdateOperationDisplay();

        // An unknown enum value falls back to its raw name here, whereas UpdateOperationDisplay
        // shows "Unknown Operation".
        string operationName = operation switch
        {
            SystemUpdateOptions.InPlace => SystemUpdateOptionInPlace,
            SystemUpdateOptions.NewInstallation => SystemUpdateOptionNewInstallation,
            SystemUpdateOptions.MaintenanceRelease => SystemUpdateOptionMaintenanceRelease,
            SystemUpdateOptions.KeyRotation => SystemKeyRotation,
            _ => operation.ToString()
        };

        _logger?.LogInfo($"Operation changed to: {operationName}");
    }

    private void UpdateOperationDisplay()
    {
        string operationDisplay = _selectedOperation switch
        {
            SystemUpdateOptions.InPlace => SystemUpdateOptionInPlace,
            SystemUpdateOptions.NewInstallation => SystemUpdateOptionNewInstallation,
            SystemUpdateOptions.MaintenanceRelease => SystemUpdateOptionMaintenanceRelease,
            SystemUpdateOptions.KeyRotation => SystemKeyRotation,
            _ => "Unknown Operation"
        };

        textBoxDIsplayOperation.Text = operationDisplay;
    }


    private void btnCopy_Click(object sender, EventArgs e)
    {
        // The ! relies on the Load handler having created the list-box logger.
        _formattedListBoxLog!.CopyToClipboard();
    }

    private void buttonSelectCurrentProductionFolder_Click(object sender, EventArgs e)
    {
        using FolderBrowserDialog folderBrowserDialog = new();

        // The chosen path is saved at once without IsValidProductionFolder. A folder that would
        // fail that check is cleared only on the next launch, by LoadUserSettings.
        if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
        {
            textBoxCurrentProductionFolder.Text = folderBrowserDialog.SelectedPath;

            // Save path immediately so next run defaults correctly
            try
            {
                Properties.Settings.Default.LastCurrentProductionFolder = folderBrowserDialog.SelectedPath;
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                _logger?.LogWarning($"Could not save production folder setting: {ex.Message}");
            }
        }
    }

    /// <summary>
    /// For a maintenance release the user picks a ZIP (Yes) or a folder (No), and Cancel returns
    /// with nothing changed. Every successful pick is written to the box and saved to
    /// LastGenericOptionPath at once. If the save fails, a warning is logged and the box keeps the
    /// new path.
    /// </summary>
    private void buttonSelectNewProductionFolder_Click(object sender, EventArgs e)
    {
        // For Maintenance Release operation, allow both ZIP file and folder selection
        if (_selectedOperation == SystemUpdateOptions.MaintenanceRelease)
        {
            // Ask whether to pick a ZIP file or a folder
            var result = MessageBox.Show(
                "Do you want to select a ZIP file?\n\n" +
                "Click 'Yes' to select a ZIP file.\n" +
                "Click 'No' to select a folder.",
                "Select Maintenance Package Type",
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question
            );

            if (result == DialogResult.Cancel)
                return;

            if (result == DialogResult.Yes)
            {
                // ZIP file selection
                using var openFileDialog = new OpenFileDialog
                {
                    Title = "Select Maintenance Package ZIP File",
                    Filter = "ZIP Files (*.zip)|*.zip|All Files (*.*)|*.*",
                    FilterIndex = 1,
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Multiselect = false
                };
                // CheckFileExists makes the dialog refuse a name that does not exist, so FileName
                // names an existing file at the moment it is chosen. The All Files filter still
                // allows any file type.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    textBoxGenericOptionPath.Text = openFileDialog.FileName;
                    _logger?.LogInfo($"Selected maintenance package ZIP: {openFileDialog.FileName}");
                    try
                    {
                        Properties.Settings.Default.LastGenericOptionPath = openFileDialog.FileName;
                        Properties.Settings.Default.Save();
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogWarning($"Could not save generic option path setting: {ex.Message}");
                    }
                }
            }
            else
            {
                // Folder selection
                using FolderBrowserDialog folderBrowserDialog = new();
                ConfigureFolderBrowserDialog(folderBrowserDialog);

                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    textBoxGenericOptionPath.Text = folderBrowserDialog.SelectedPath;
                    _logger?.LogInfo($"Selected maintenance package folder: {folderBrowserDialog.SelectedPath}");

                    try
                    {
                        Properties.Settings.Default.LastGenericOptionPath = folderBrowserDialog.SelectedPath;
                        Properties.Settings.Default.Save();
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogWarning($"Could not save generic option path setting: {ex.Message}");
                    }
                }
            }
        }
        else
        {
            // For other operations, keep the original folder selection behavior
            using FolderBrowserDialog folderBrowserDialog = new();
            ConfigureFolderBrowserDialog(folderBrowserDialog);

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                textBoxGenericOptionPath.Text = folderBrowserDialog.SelectedPath;

                try
                {
                    Properties.Settings.Default.LastGenericOptionPath = folderBrowserDialog.SelectedPath;
                    Properties.Settings.Default.Save();
                }
                catch (Exception ex)
                {
                    _logger?.LogWarning($"Could not save generic option path setting: {ex.Message}");
                }
            }
        }
    }

    private void ConfigureFolderBrowserDialog(FolderBrowserDialog folderBrowserDialog)
    {
        // The prompt follows the selected operation. For a maintenance release it tells the user
        // the folder must contain a Server Update subfolder.
        folderBrowserDialog.Description = _selectedOperation switch
        {
            SystemUpdateOptions.InPlace => "Select the folder for In-Place Update.",
            SystemUpdateOptions.NewInstallation => "Select the folder for New Installation.",
            SystemUpdateOptions.MaintenanceRelease => "Select the maintenance package folder (containing Server Update subfolder).",
            SystemUpdateOptions.KeyRotation => "Select the production folder for key rotation.",
            _ => "Select a folder."
        };
    }

    /// <summary>
    /// Public forwarder for callers that log with WebConfigMigrationHelper levels. Nothing is
    /// written until InitializeServices has created the logger.
    /// </summary>
    public void WriteFormattedLog(string message, WebConfigMigrationHelper.Level level)
    {
        _logger?.WriteFormattedLog(message, level);
    }

    /// <summary>
    /// Add item to log queue or direct list box logging
    /// </summary>
    public void AddLogItem(string item, ListBoxLog.Level level = ListBoxLog.Level.Info)
    {
        // Before Load creates the list-box logger, entries go to the static buffer. They are
        // tagged INFO: for Info and ERROR: for every other level, warnings included. After that,
        // entries are only queued and appear once the timer drains them, so this can be called
        // from any thread without touching controls.
        if (_formattedListBoxLog == null)
        {
            // Fallback to static _log when form hasn't initialized
            _log ??= new StringBuilder();
            string tag = level == ListBoxLog.Level.Info ? "INFO:" : "ERROR:";
            _log.AppendLine($"{tag}{item}");
            return;
        }

        // Queue for UI thread processing
        _logQueue.Enqueue((item, level));
    }
}
