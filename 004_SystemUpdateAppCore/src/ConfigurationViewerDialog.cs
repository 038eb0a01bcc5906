/*
 * Reads an installation's web.config and shows its appSettings, appSecrets and connectionStrings
 * entries in an editable grid. Each entry is joined to a parameter template table that supplies
 * the display name, data type, default, category and notes. The constructor builds two tab pages,
 * then LoadConfigurationData finds the file, loads the template and the current values, and fills
 * the grid, the raw-text view and the category list; Reload, Save and folder browsing all end by
 * running that same load again. Grid edits are checked against the template's data type and set
 * the shared _hasChanges flag, which drives the Save, Reload and Close prompts. Saving backs up
 * the file, writes each key through the parser into a section chosen from the key text, and then
 * reloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ConfigurationManagementLib;
using ElsaRix.Configuration.LegacyMfaServer;

namespace SystemUpdateAppCore
{
    /// <summary>
    /// Only the tab control and the bottom buttons come from InitializeComponent. The contents of
    /// both tab pages are built in code and later found again by type and Name through the Get
    /// helpers near the end. Page order and the Name values set at creation must therefore stay in
    /// step with those helpers, or lookups return null and the features quietly do nothing.
    /// </summary>
    public class ConfigurationViewerDialog : Form
    {
        /// <summary>
        /// Root folder under which web.config and the ApiServer and Fido2Server settings files are
        /// searched. It is readonly, so choosing another folder opens a new dialog instead of
        /// changing this one.
        /// </summary>
        private readonly string _productionFolder;
        /// <summary>
        /// Kept from the caller. A folder change builds a fresh helper and hands it to the
        /// replacement dialog.
        /// </summary>
        private readonly WebConfigMigrationHelper _configHelper;
        /// <summary>
        /// Recreated on every successful load and bound to _currentConfigPath. Save goes through it
        /// to update, add and remove items, and its edits reach disk only when SaveXmlChanges is
        /// called.
        /// </summary>
        private ConfigurationFileParser _configParser;
        /// <summary>
        /// Template rows, one per known parameter, with the columns key_name, config_file_key,
        /// data_type, default_value, scope, category and Notes. Both the grid rows and the category
        /// list are derived from it.
        /// </summary>
        private DataTable _configParamsTable;
        /// <summary>
        /// Values actually present in the file, keyed by config key. Save compares against it to
        /// tell a value the user cleared from one that was never set.
        /// </summary>
        private Dictionary<string, string> _currentConfigValues;
        /// <summary>
        /// The section each of those values was read from, so that Save writes a key back where it is.
        /// </summary>
        private readonly Dictionary<string, string> _currentConfigSections = new Dictionary<string, string>();
        /// <summary>
        /// Stays null until a web.config is found. Both backup paths copy this file, and the parser
        /// writes back to it.
        /// </summary>
        private string _currentConfigPath;
        /// <summary>
        /// Set by any Current Value edit. It is cleared only after a save that wrote at least one
        /// item or after a reload. While set, Reload and Close ask before discarding edits, and
        /// Save refuses to run without it.
        /// </summary>
        private bool _hasChanges = false;

        /// <summary>
        /// When the argument is null or blank, the last folder saved in application settings is
        /// used, but only if that setting is itself non-blank; otherwise the field stays empty and
        /// loading later warns. InitializeComponent must run before InitializeConfigurationViewer
        /// because it creates tabControlMain, which the viewer setup fills.
        /// </summary>
        public ConfigurationViewerDialog(string productionFolder, WebConfigMigrationHelper configHelper)
        {
            // If productionFolder is not provided, try to load from application settings
            if (string.IsNullOrWhiteSpace(productionFolder) &&
                !string.IsNullOrWhiteSpace(Properties.Settings.Default.LastCurrentProductionFolder))
            {
                productionFolder = Properties.Settings.Default.LastCurrentProductionFolder;
            }

            _productionFolder = productionFolder;
            _configHelper = configHelper;
            InitializeComponent();
            InitializeConfigurationViewer();
        }

        #region Initialization

        /// <summary>
        /// Clearing the pages first guarantees that index 0 is the grid page and index 1 the raw
        /// page, which every Get helper assumes. Both tabs must be built before
        /// LoadConfigurationData, because loading looks up the grid, the combo box and the rich
        /// text box on those pages. Any exception is shown as a message and the dialog stays open
        /// with whatever was built.
        /// </summary>
        private void InitializeConfigurationViewer()
        {
            try
            {
                // Clear existing tabs
                tabControlMain.TabPages.Clear();

                // Create tabs
                tabControlMain.TabPages.Add("Grid View", "Grid View");
                tabControlMain.TabPages.Add("Raw Files", "Raw Files");

                CreateGridViewTab();
                CreateRawFilesTab();

                // Load configuration data
                LoadConfigurationData();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error initializing configuration viewer: {ex.Message}",
                    "Initialization Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The top panel holds the folder box, the Save and Reload buttons, the text filter and the
        /// category list, and the grid fills the rest of the page. The Name values given here are
        /// what GetProductionFolderTextBox, GetFilterTextBox and GetSaveButton match on.
        /// </summary>
        private void CreateGridViewTab()
        {
            var gridTab = tabControlMain.TabPages[0];

            // Add a panel for the production folder display at top
            var topPanel = new Panel
            {
                Height = 100,
                Dock = DockStyle.Top
            };

            // Production folder display and browse button
            var lblFolder = new Label
            {
                Text = "Folder:",
                Location = new Point(10, 24),
                Size = new Size(80, 20)
            };

            // Read-only: the folder can only change through the browse button, which also updates
            // this box.
            var txtProductionFolder = new TextBox
            {
                Name = "txtProductionFolder",
                Location = new Point(90, 22),
                Size = new Size(600, 20),
                ReadOnly = true,
                Text = _productionFolder ?? ""
            };

            var btnBrowseFolder = new Button
            {
                Text = "...",
                Name = "btnBrowseFolder",
                Location = new Point(690, 20),
                Size = new Size(30, 25)
            };
            btnBrowseFolder.Click += BtnBrowseFolder_Click;

            // Starts disabled. It is enabled only by a Current Value edit and disabled again after
            // a save that wrote something or after a reload.
            var btnSave = new Button
            {
                Text = "Save",
                Location = new Point(760, 20),
                Size = new Size(75, 25),
                Enabled = false,
                Name = "btnSave"
            };
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += BtnSave_Click;

            var btnReload = new Button
            {
                Text = "Reload",
                Location = new Point(845, 20),
                Size = new Size(75, 25),
                Name = "btnReload"
            };
            btnReload.UseVisualStyleBackColor = true;
            btnReload.Click += BtnReload_Click;

            var lblFilter = new Label
            {
                Text = "Filter:",
                Location = new Point(10, 64),
                Size = new Size(80, 20)
            };

            // Every keystroke rebuilds the row filter, because TextChanged fires per character.
            var txtFilter = new TextBox
            {
                Name = "txtFilter",
                Location = new Point(90, 62),
                Size = new Size(200, 20)
            };
            txtFilter.TextChanged += TxtFilter_TextChanged;

            var lblCategory = new Label
            {
                Text = "Category:",
                Location = new Point(320, 64),
                Size = new Size(80, 20)
            };

            // DropDownList blocks free typing, so SelectedItem is always "All Categories" or a
            // category read from the template. This item list is replaced by
            // PopulateCategoryFilter once data loads.
            var cmbCategory = new ComboBox
            {
                Name = "cmbCategory",
                Location = new Point(410, 62),
                Size = new Size(200, 20),
                DropDownStyle = ComboBoxStyle.DropDownList
            };
            cmbCategory.Items.Add("All Categories");
            // The index is set before the handler is attached, so ApplyGridFilter does not run
            // before the grid exists.
            cmbCategory.SelectedIndex = 0;
            cmbCategory.SelectedIndexChanged += CmbCategory_SelectedIndexChanged;

            topPanel.Controls.AddRange(new Control[] {
                lblFolder, txtProductionFolder, btnBrowseFolder, btnSave, btnReload, lblFilter, txtFilter, lblCategory, cmbCategory
            });

            // Rows cannot be added or deleted, so the bound table always has exactly one row per
            // shown template parameter. Editability is narrowed to Current Value in
            // ConfigureGridColumns once the data source creates the columns.
            var gridView = new DataGridView
            {
                Name = "gridViewConfig",
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.CellSelect,
                MultiSelect = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                EnableHeadersVisualStyles = false
            };
            gridView.ColumnHeadersDefaultCellStyle.Font = new Font(gridView.Font, FontStyle.Bold);
            gridView.ColumnHeadersDefaultCellStyle.BackColor = SystemColors.Control;
            gridView.ColumnHeadersDefaultCellStyle.ForeColor = SystemColors.ControlText;
            // CellValueChanged validates edits and marks changes. CellFormatting masks the
            // displayed text of sensitive keys without altering the stored value.
            gridView.CellValueChanged += GridView_CellValueChanged;
            gridView.CellFormatting += GridView_CellFormatting;
            // Under Mono the grid makes its columns again when its handle is made, so they are
            // configured each time binding completes.
            gridView.DataBindingComplete += (s, e) => ConfigureGridColumns(gridView);

            // The Fill grid is added before the Top panel on purpose. WinForms docks controls in
            // reverse z-order, so the panel, added last, takes the top strip first and the grid
            // fills what remains. Reversing the two adds would put the grid underneath the panel.
            gridTab.Controls.Add(gridView);
            gridTab.Controls.Add(topPanel);
        }

        /// <summary>
        /// Read-only, monospaced and unwrapped, so XML and JSON indentation lines up and long lines
        /// scroll instead of breaking.
        /// </summary>
        private void CreateRawFilesTab()
        {
            var rawTab = tabControlMain.TabPages[1];

            var richTextBox = new RichTextBox
            {
                Name = "richTextBoxConfigContent",
                ReadOnly = true,
                Dock = DockStyle.Fill,
                Font = new Font("Consolas", 9F),
                WordWrap = false
            };

            rawTab.Controls.Add(richTextBox);
        }

        #endregion

        #region Configuration Loading

        /// <summary>
        /// An early return leaves the previous grid, parser and values in place. The order of steps
        /// matters: the parser must exist before values are read from it, the template before the
        /// grid is built, and the category list comes last. Resetting the category index fires
        /// ApplyGridFilter, which needs the new table already bound. Exceptions are caught here and
        /// shown as a message box.
        /// </summary>
        private void LoadConfigurationData()
        {
            try
            {
                // Validate production folder path
                if (string.IsNullOrWhiteSpace(_productionFolder))
                {
                    MessageBox.Show("No production folder has been specified. Please select a valid folder.",
                        "Invalid Folder Path", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Check if the specified folder exists
                if (!Directory.Exists(_productionFolder))
                {
                    MessageBox.Show($"The specified folder does not exist: {_productionFolder}\r\n\r\n" +
                        $"Please select a valid production folder containing your installation.",
                        "Invalid Folder Path", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Find the web.config file in the production folder
                _currentConfigPath = FindPrimaryWebConfig();

                // FindPrimaryWebConfig returns null when none of its candidate paths exists, so
                // this catches both a missing file and a wrong folder.
                if (string.IsNullOrEmpty(_currentConfigPath))
                {
                    MessageBox.Show($"No web.config file found in the production folder: {_productionFolder}\r\n\r\n" +
                        $"Please ensure you have selected the correct installation folder.",
                        "Configuration Not Found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Load configuration parser for the found web.config
                _configParser = new ConfigurationFileParser();
                // The parser is given the file path before any section is read. LoadSectionValues
                // and the save path both depend on this binding.
                _configParser.SetConfiguration(_currentConfigPath);

                // Load configuration template
                _configParamsTable = LoadConfigurationTemplate();

                // Load current configuration values
                LoadCurrentConfigurationValues();

                // Populate grid
                PopulateConfigurationGrid();

                // Load raw files view
                LoadRawFilesView();

                // Populate category filter
                PopulateCategoryFilter();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error loading configuration data: {ex.Message}",
                    "Load Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Checks the folder root, then MfaServer, then Saml2Idp, and returns the first path that
        /// exists. If both the root and MfaServer hold a web.config, the root one is edited.
        /// Returns null when the folder is blank or no candidate exists.
        /// </summary>
        private string FindPrimaryWebConfig()
        {
            if (string.IsNullOrWhiteSpace(_productionFolder))
                return null;

            // Look for the main web.config file in common locations
            var possiblePaths = new[]
            {
                // Main web.config
                Path.Combine(_productionFolder, "web.config"),
                // From MfaServer folder
                Path.Combine(_productionFolder, "MfaServer", "web.config"),
                // From Saml2Idp folder  
                Path.Combine(_productionFolder, "Saml2Idp", "web.config")
            };

            return possiblePaths.FirstOrDefault(File.Exists);
        }

        /// <summary>
        /// Fallback chain: the embedded resource first; if that throws, a CSV beside the executing
        /// assembly, then the test-data locations, then a two-row minimal table. Failures inside
        /// the fallbacks are swallowed so the chain always reaches the next step. The disk and
        /// test-data steps run only when the embedded load throws.
        /// </summary>
        private DataTable LoadConfigurationTemplate()
        {
            try
            {
                // First try to load from embedded resource
                return ConfigurationTableLoad.LoadTableFromEmbeddedResource("ElsaRix.Configuration.LegacyMfaServer.MFA_SERVER_WEB.CONFIG_PARAMS.csv");
            }
            catch
            {
                try
                {
                    // Fallback to file on disk
                    var csvPath = Path.Combine(Path.GetDirectoryName(
                        System.Reflection.Assembly.GetExecutingAssembly().Location) ?? "",
                        "Configuration", "LegacyMfaServer", "MFA_SERVER_WEB.CONFIG_PARAMS.csv");

                    // GetDirectoryName can yield null, and ?? "" then makes the path relative to
                    // the current working directory.
                    if (File.Exists(csvPath))
                    {
                        var loader = new ConfigurationTableLoad();
                        return loader.LoadTableFromPath(csvPath);
                    }
                }
                catch
                {
                }

                // Then try the test data location
                try
                {
                    var testDataPath = FindTestDataCsv();

                    if (!string.IsNullOrEmpty(testDataPath) && File.Exists(testDataPath))
                    {
                        var loader = new ConfigurationTableLoad();
                        return loader.LoadTableFromPath(testDataPath);
                    }
                }
                catch
                {
                }

                // Return minimal table if all else fails
                return CreateMinimalConfigTable();
            }
        }

        /// <summary>
        /// Each candidate is relative to the executing assembly's folder: one beside the binaries
        /// and two that climb out of a build output tree. The first existing path wins, and null is
        /// returned when none exists.
        /// </summary>
        private static string FindTestDataCsv()
        {
            var execPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            var binDir = Path.GetDirectoryName(execPath);
            var candidates = new[]
            {
                Path.Combine(binDir ?? "", "TestData", "SampleConfigurations", "MFA_SERVER_WEB.CONFIG_PARAMS.csv"),
                Path.Combine(binDir ?? "", "..", "..", "..", "..", "SystemUpdateAppCore_Tests", "TestData", "SampleConfigurations", "MFA_SERVER_WEB.CONFIG_PARAMS.csv"),
                Path.Combine(binDir ?? "", "..", "..", "TestData", "SampleConfigurations", "MFA_SERVER_WEB.CONFIG_PARAMS.csv"),
            };
            return candidates.FirstOrDefault(File.Exists);
        }

        /// <summary>
        /// Column names match the template names that PopulateConfigurationGrid and
        /// PopulateCategoryFilter index, so the rest of the code runs unchanged on this table. Each
        /// row supplies seven values for eight columns, which leaves current_value as DBNull. Both
        /// keys start with "Connection.", so on save they map to the connectionStrings section.
        /// </summary>
        private static DataTable CreateMinimalConfigTable()
        {
            var table = new DataTable();
            table.Columns.Add("key_name");
            table.Columns.Add("config_file_key");
            table.Columns.Add("data_type");
            table.Columns.Add("default_value");
            table.Columns.Add("scope");
            table.Columns.Add("category");
            table.Columns.Add("Notes");
            table.Columns.Add("current_value");

            table.Rows.Add("Server Name", "Connection.Server", "varchar(255)", "", "Global", "Database", "Database server name");
            table.Rows.Add("Database Name", "Connection.Database", "varchar(255)", "", "Global", "Database", "Database name");

            return table;
        }

        /// <summary>
        /// A new dictionary is built on every load, so keys removed from the file disappear from
        /// it. The sections are read in a fixed order (appSettings, appSecrets, then
        /// connectionStrings), and a key found in more than one section keeps the value from the
        /// last. A failure shows a warning, and the grid is still built from whatever was read
        /// before it.
        /// </summary>
        private void LoadCurrentConfigurationValues()
        {
            _currentConfigValues = new Dictionary<string, string>();
            _currentConfigSections.Clear();

            try
            {
                // Load values from different sections
                LoadSectionValues("/configuration/appSettings", "key", "value");
                LoadSectionValues("/configuration/appSecrets", "key", "value");
                LoadSectionValues("/configuration/connectionStrings", "name", "connectionString");
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error loading current configuration values: {ex.Message}",
                    "Load Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Values are merged only when the parser reports success. The indexer overwrites an
        /// existing key instead of calling Add, so a repeated key never throws.
        /// </summary>
        private void LoadSectionValues(string sectionPath, string keyAttribute, string valueAttribute)
        {
            if (_configParser.GetSectionSetting(sectionPath, keyAttribute, valueAttribute,
                out var configValue, out var configPaths))
            {
                foreach (var kvp in configValue)
                {
                    _currentConfigValues[kvp.Key] = kvp.Value;
                    _currentConfigSections[kvp.Key] = sectionPath;
                }
            }
        }

        /// <summary>
        /// Builds a fresh display table from the template, joins each row to the file's value by
        /// config key, and binds it. Returns at once if the grid cannot be found.
        /// </summary>
        private void PopulateConfigurationGrid()
        {
            var gridView = GetGridView();
            if (gridView == null) return;

            // Create a new DataTable with columns matching our display requirements
            var displayTable = new DataTable();
            displayTable.Columns.Add("Parameter Name", typeof(string));
            displayTable.Columns.Add("Config Key", typeof(string));
            displayTable.Columns.Add("Current Value", typeof(string));
            displayTable.Columns.Add("Default Value", typeof(string));
            displayTable.Columns.Add("Data Type", typeof(string));
            displayTable.Columns.Add("Category", typeof(string));
            displayTable.Columns.Add("Scope", typeof(string));
            displayTable.Columns.Add("Notes", typeof(string));

            // Populate with filtered data
            foreach (DataRow row in _configParamsTable.Rows)
            {
                // DBNull.ToString() returns an empty string, so a missing template cell is treated
                // as an empty scope and the row is kept.
                var scope = row["scope"]?.ToString() ?? "";

                // Skip GLOBAL-INTERNAL and GLOBAL-DEPRECATED configuration parameters
                if (scope.Equals("GLOBAL-INTERNAL", StringComparison.OrdinalIgnoreCase) ||
                    scope.Equals("GLOBAL-DEPRECATED", StringComparison.OrdinalIgnoreCase) ||
                    scope.Equals("GLOBAL-INTERNAL-DEPRECATED", StringComparison.OrdinalIgnoreCase))
                {
                    continue; // Skip this parameter
                }

                var configKey = row["config_file_key"]?.ToString() ?? "";
                // A template key that is absent from the file shows an empty Current Value. For
                // example, "Connection.Database" missing from the file gives "".
                var currentValue = _currentConfigValues.ContainsKey(configKey) ? _currentConfigValues[configKey] : "";

                // Mask sensitive values
                var maskedValue = MaskSensitiveValue(configKey, currentValue);

                displayTable.Rows.Add(
                    row["key_name"]?.ToString() ?? "",
                    configKey,
                    maskedValue,
                    row["default_value"]?.ToString() ?? "",
                    row["data_type"]?.ToString() ?? "",
                    row["category"]?.ToString() ?? "",
                    row["scope"]?.ToString() ?? "",
                    row["Notes"]?.ToString() ?? ""
                );
            }

            // Binding replaces the previous table, along with any row filter on its DefaultView.
            // The filter is rebuilt once PopulateCategoryFilter resets the combo box index and
            // fires ApplyGridFilter.
            gridView.DataSource = displayTable;

            // Configure column properties (after data source is set)
            ConfigureGridColumns(gridView);
        }

        /// <summary>
        /// Columns are generated from the bound table, so their names are the display table's
        /// column headers. The early return covers a grid with no columns.
        /// </summary>
        private void ConfigureGridColumns(DataGridView gridView)
        {
            if (gridView.Columns.Count == 0) return;

            // Make parameter name and internal columns read-only
            gridView.Columns["Parameter Name"].ReadOnly = true;
            gridView.Columns["Config Key"].ReadOnly = true;
            gridView.Columns["Current Value"].ReadOnly = false;
            gridView.Columns["Default Value"].ReadOnly = true;
            gridView.Columns["Data Type"].ReadOnly = true;
            gridView.Columns["Category"].ReadOnly = true;
            gridView.Columns["Scope"].ReadOnly = true;
            gridView.Columns["Notes"].ReadOnly = true;

            // Set column widths
            gridView.Columns["Parameter Name"].FillWeight = 20;
            gridView.Columns["Config Key"].FillWeight = 20;
            gridView.Columns["Current Value"].FillWeight = 20;
            gridView.Columns["Default Value"].FillWeight = 15;
            gridView.Columns["Data Type"].FillWeight = 10;
            gridView.Columns["Category"].FillWeight = 10;
            gridView.Columns["Scope"].FillWeight = 10;
            gridView.Columns["Notes"].FillWeight = 25;

            // Hide Data Type and Scope columns since they're not needed here
            gridView.Columns["Data Type"].Visible = false;
            gridView.Columns["Scope"].Visible = false;
        }

        /// <summary>
        /// Reads categories from the whole template, not the display table, so categories that
        /// belong only to skipped internal or deprecated rows still appear. Blanks are dropped,
        /// duplicates collapse, and the rest are sorted with the default string order. Clearing the
        /// list sets the index to -1, so the reset to 0 always fires the filter handler.
        /// </summary>
        private void PopulateCategoryFilter()
        {
            var comboBox = GetCategoryComboBox();
            if (comboBox == null || _configParamsTable == null) return;

            var categories = _configParamsTable.AsEnumerable()
                .Select(row => row["category"]?.ToString() ?? "")
                .Where(cat => !string.IsNullOrWhiteSpace(cat))
                .Distinct()
                .OrderBy(cat => cat)
                .ToList();

            comboBox.Items.Clear();
            comboBox.Items.Add("All Categories");
            comboBox.Items.AddRange(categories.ToArray());
            comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Clears the view and appends each file that exists, in a fixed order: web.config,
        /// ApiServer settings, then Fido2Server settings. If nothing was appended, a placeholder
        /// message is shown instead. Only the display is masked; the files on disk are read and
        /// never changed here.
        /// </summary>
        private void LoadRawFilesView()
        {
            var richTextBox = GetRichTextBox();
            if (richTextBox == null) return;

            try
            {
                richTextBox.Clear();

                // Load main web.config
                if (File.Exists(_currentConfigPath))
                {
                    AppendConfigurationFile("Web.config", _currentConfigPath, richTextBox);
                }

                // Load ApiServer appsettings.json if present
                var apiMainConfig = Path.Combine(_productionFolder, "ApiServer", "appsettings.json");
                if (File.Exists(apiMainConfig))
                {
                    AppendConfigurationFile("appsettings.json (ApiServer)", apiMainConfig, richTextBox);
                }

                var apiFido2Config = Path.Combine(_productionFolder, "Fido2Server", "appsettings.json");
                if (File.Exists(apiFido2Config))
                {
                    AppendConfigurationFile("appsettings.json (Fido2Server)", apiFido2Config, richTextBox);
                }

                if (richTextBox.Text.Length == 0)
                {
                    richTextBox.Text = "No configuration files found in the specified production folder.";
                }
            }
            catch (Exception ex)
            {
                richTextBox.Text = $"Error loading configuration files: {ex.Message}";
            }
        }

        /// <summary>
        /// Writes a green header with the title and full path, then the masked content. A read
        /// error is written in red in its place, so one unreadable file does not stop the others.
        /// </summary>
        private void AppendConfigurationFile(string title, string filePath, RichTextBox richTextBox)
        {
            try
            {
                AppendSectionHeader($"{title} ({filePath})", richTextBox);
                string content = File.ReadAllText(filePath);
                content = MaskSensitiveDataInRawFile(content);
                AppendText(content + "\n\n", Color.Black, richTextBox);
            }
            catch (Exception ex)
            {
                AppendText($"Error reading {title}: {ex.Message}\n\n", Color.Red, richTextBox);
            }
        }

        private void AppendSectionHeader(string header, RichTextBox richTextBox)
        {
            AppendText($"=== {header} ===\n", Color.DarkGreen, richTextBox);
        }

        /// <summary>
        /// Moving the zero-length selection to the end makes SelectionColor apply only to the text
        /// appended next. Restoring ForeColor afterwards means each append starts from a known
        /// colour.
        /// </summary>
        private static void AppendText(string text, Color color, RichTextBox richTextBox)
        {
            richTextBox.SelectionStart = richTextBox.TextLength;
            richTextBox.SelectionLength = 0;
            richTextBox.SelectionColor = color;
            richTextBox.AppendText(text);
            richTextBox.SelectionColor = richTextBox.ForeColor;
        }

        /// <summary>
        /// Works line by line. Splitting on '\n' leaves any '\r' on each line, so rejoining with
        /// '\n' keeps CRLF endings. A line is chosen if it contains "pwd=" in any case, or one of
        /// the quoted System key markers, which are matched case-sensitively. Chosen lines without
        /// an '=' are left untouched.
        /// </summary>
        private static string MaskSensitiveDataInRawFile(string content)
        {
            // Mask passwords and keys in raw text
            var lines = content.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                if (line.Contains("pwd=", StringComparison.OrdinalIgnoreCase) ||
                    line.Contains("System.Key\"") ||
                    line.Contains("System.IV\"") ||
                    line.Contains("System.Salt\""))
                {
                    var parts = line.Split('=');
                    if (parts.Length >= 2)
                    {
                        // Keep the key name but mask the value
                        var keyPart = parts[0] + " " + parts[1] + "=***MASKED***";
                        if (parts.Length > 3) // Multi-part values
                        {
                            keyPart += "=" + string.Join("=", parts.Skip(3).Select(p => "***MASKED***"));
                        }
                        lines[i] = keyPart;
                    }
                }
            }
            return string.Join("\n", lines);
        }

        /// <summary>
        /// Blank values are returned unchanged, so empty cells stay empty instead of showing the
        /// token. "Connection.Password" matches as a substring, ignoring case, while the three
        /// System keys must match exactly, ignoring case. For example, key "system.iv" with value
        /// "abc" is masked, but "System.KeyVersion" is shown as is.
        /// </summary>
        private string MaskSensitiveValue(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return value;

            // Mask sensitive configuration parameters
            if (key.Contains("Connection.Password", StringComparison.OrdinalIgnoreCase) ||
                key.Equals("System.Key", StringComparison.OrdinalIgnoreCase) ||
                key.Equals("System.IV", StringComparison.OrdinalIgnoreCase) ||
                key.Equals("System.Salt", StringComparison.OrdinalIgnoreCase))
            {
                return "***MASKED***";
            }

            return value;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Both handlers rebuild the whole filter from the current state of both controls, so the
        /// text and category filters always combine.
        /// </summary>
        private void TxtFilter_TextChanged(object sender, EventArgs e)
        {
            ApplyGridFilter();
        }

        private void CmbCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            ApplyGridFilter();
        }

        /// <summary>
        /// Builds a RowFilter on the DefaultView of the bound table, and does nothing until the
        /// table and both filter controls exist. For example, text "log" with category "Security"
        /// gives "([Parameter Name] LIKE '%log%' OR … [Notes] LIKE '%log%') AND [Category] =
        /// 'Security'". An empty expression clears the filter and shows every row.
        /// </summary>
        private void ApplyGridFilter()
        {
            var gridView = GetGridView();
            var filterTextBox = GetFilterTextBox();
            var categoryComboBox = GetCategoryComboBox();

            if (gridView?.DataSource is DataTable dt && filterTextBox != null && categoryComboBox != null)
            {
                // The text is trimmed before escaping, so filter text made only of spaces applies
                // no text filter.
                string filterText = EscapeLikeValue(filterTextBox.Text.Trim());
                string selectedCategory = categoryComboBox.SelectedItem?.ToString();

                string filterExpression = "";

                // Apply text filter
                if (!string.IsNullOrWhiteSpace(filterText))
                {
                    filterExpression = $"([Parameter Name] LIKE '%{filterText}%' OR [Config Key] LIKE '%{filterText}%' OR [Current Value] LIKE '%{filterText}%' OR [Notes] LIKE '%{filterText}%')";
                }

                // Apply category filter
                if (selectedCategory != "All Categories" && !string.IsNullOrWhiteSpace(selectedCategory))
                {
                    // Doubling single quotes keeps a category such as "Admin's" from ending the
                    // string literal in the expression.
                    string categoryFilter = "[Category] = '" + selectedCategory.Replace("'", "''") + "'";
                    filterExpression = string.IsNullOrWhiteSpace(filterExpression)
                        ? categoryFilter
                        : filterExpression + " AND " + categoryFilter;
                }

                dt.DefaultView.RowFilter = filterExpression;
            }
        }

        /// <summary>
        /// Makes user text literal inside a DataView LIKE pattern. Wildcard and bracket characters
        /// are wrapped in brackets, and single quotes are doubled for the string literal. For
        /// example, "a*b'c" becomes "a[*]b''c".
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            var sb = new StringBuilder(value.Length);
            foreach (var ch in value)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                    sb.Append('[').Append(ch).Append(']');
                else if (ch == '\'')
                    sb.Append("''");
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Ignores header cells and every column except Current Value. Blank values and the mask
        /// token skip validation but still count as a change. An invalid value shows the error,
        /// empties the cell and returns before the change flag or the highlight is set. The row
        /// index is the grid row, so under an active filter it is the displayed row that the user
        /// edited.
        /// </summary>
        private void GridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;

            var gridView = (DataGridView)sender;
            var columnName = gridView.Columns[e.ColumnIndex].Name;

            if (columnName == "Current Value")
            {
                // Data Type comes from the hidden column of the same row. Its text, such as
                // "varchar(255)", decides which check ValidateAndNormalizeValue applies.
                var dataType = gridView.Rows[e.RowIndex].Cells["Data Type"].Value?.ToString() ?? "";

                // Get the current value
                var currentValue = gridView.Rows[e.RowIndex].Cells["Current Value"].Value?.ToString() ?? "";

                // Get parameter name for better error messages
                var parameterName = gridView.Rows[e.RowIndex].Cells["Parameter Name"].Value?.ToString() ?? "";

                // Validate the value based on data type and normalize it if needed
                if (!string.IsNullOrWhiteSpace(currentValue) && currentValue != "***MASKED***")
                {
                    if (!ValidateAndNormalizeValue(ref currentValue, dataType, parameterName, out string errorMessage))
                    {
                        MessageBox.Show(errorMessage, "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Revert to empty
                        gridView.Rows[e.RowIndex].Cells["Current Value"].Value = "";
                        return;
                    }

                    // Update the cell with the normalized value
                    gridView.Rows[e.RowIndex].Cells["Current Value"].Value = currentValue;
                }

                // Mark as changed
                _hasChanges = true;
                var btnSave = GetSaveButton();
                if (btnSave != null)
                {
                    btnSave.Enabled = true;
                }

                // Highlight changed row
                gridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.LightYellow;
            }
        }

        /// <summary>
        /// Trims the value in place through ref, so callers store the trimmed form. The data type
        /// is trimmed and lower-cased before matching. Blank values pass untouched. Types not
        /// listed here, such as "text" or "nvarchar(50)", are accepted without checks. Returns
        /// false with a message naming the parameter on the first failed rule.
        /// </summary>
        private bool ValidateAndNormalizeValue(ref string value, string dataType, string parameterName, out string errorMessage)
        {
            errorMessage = "";

            if (string.IsNullOrWhiteSpace(value))
                return true; // Empty values are allowed, will use default

            // Trim the value
            value = value.Trim();

            // Normalize dataType
            dataType = dataType?.Trim().ToLowerInvariant() ?? "";

            // BIT/Boolean validation
            if (dataType == "bit")
            {
                // Matching ignores case, and the value is rewritten to upper case. For example,
                // "Yes" becomes "TRUE" and "0" becomes "FALSE", while "y" or "on" are rejected.
                var normalizedValue = value.ToLowerInvariant();
                if (normalizedValue == "true" || normalizedValue == "1" || normalizedValue == "yes")
                {
                    value = "TRUE"; // Normalize to uppercase
                    return true;
                }
                else if (normalizedValue == "false" || normalizedValue == "0" || normalizedValue == "no")
                {
                    value = "FALSE"; // Normalize to uppercase
                    return true;
                }
                else
                {
                    errorMessage = $"Parameter '{parameterName}': Invalid boolean value. Expected TRUE, FALSE, 1, 0, YES, or NO.";
                    return false;
                }
            }

            // VARCHAR length validation
            if (dataType.StartsWith("varchar(") || dataType.StartsWith("char("))
            {
                var typeStart = dataType.IndexOf('(');
                var typeEnd = dataType.IndexOf(')');
                if (typeStart > 0 && typeEnd > typeStart)
                {
                    var lengthStr = dataType.Substring(typeStart + 1, typeEnd - typeStart - 1);
                    if (int.TryParse(lengthStr, out int maxLength))
                    {
                        if (value.Length > maxLength)
                        {
                            errorMessage = $"Parameter '{parameterName}': Value exceeds maximum length of {maxLength} characters. Current length: {value.Length}";
                            return false;
                        }
                    }
                }
                return true;
            }

            // INT or INTEGER validation
            if (dataType == "int" || dataType == "integer")
            {
                // int.TryParse with its default integer style rejects thousands separators and
                // out-of-range input. "1,000" and "3000000000" both fail.
                if (!int.TryParse(value, out _))
                {
                    errorMessage = $"Parameter '{parameterName}': Invalid integer value. Expected a number between -2,147,483,648 and 2,147,483,647.";
                    return false;
                }
                return true;
            }

            // TINYINT validation
            if (dataType == "tinyint")
            {
                // byte.TryParse rejects signs below zero and anything above 255, so "-1" and "256"
                // fail.
                if (!byte.TryParse(value, out _))
                {
                    errorMessage = $"Parameter '{parameterName}': Invalid tinyint value. Expected a number between 0 and 255.";
                    return false;
                }
                return true;
            }

            // SMALLINT validation
            if (dataType == "smallint")
            {
                if (!short.TryParse(value, out _))
                {
                    errorMessage = $"Parameter '{parameterName}': Invalid smallint value. Expected a number between -32,768 and 32,767.";
                    return false;
                }
                return true;
            }

            // BIGINT validation
            if (dataType == "bigint")
            {
                if (!long.TryParse(value, out _))
                {
                    errorMessage = $"Parameter '{parameterName}': Invalid bigint value. Expected a number between -9,223,372,036,854,775,808 and 9,223,372,036,854,775,807.";
                    return false;
                }
                return true;
            }

            // TEXT/VARCHAR/other types - accept as-is
            return true;
        }

        /// <summary>
        /// Changes only the displayed e.Value; the stored cell keeps its text. A new secret typed
        /// into a sensitive row therefore shows as the token while the table holds what was typed.
        /// Because that text differs from the token, Save writes it.
        /// </summary>
        private void GridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var gridView = (DataGridView)sender;

            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;

            var columnName = gridView.Columns[e.ColumnIndex].Name;
            if (columnName == "Current Value")
            {
                var configKey = gridView.Rows[e.RowIndex].Cells["Config Key"].Value?.ToString() ?? "";
                var value = e.Value?.ToString() ?? "";

                // Mask sensitive values
                if (!string.IsNullOrWhiteSpace(value))
                {
                    e.Value = MaskSensitiveValue(configKey, value);
                }
            }
        }

        /// <summary>
        /// Save requires a recorded edit and a Yes confirmation before SaveConfigurationChanges
        /// runs.
        /// </summary>
        private void BtnSave_Click(object sender, EventArgs e)
        {
            if (!_hasChanges)
            {
                MessageBox.Show("No changes to save.", "Save", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var result = MessageBox.Show(
                "Are you sure you want to save the configuration changes?\n\n" +
                "This will modify the web.config file.",
                "Confirm Save",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                SaveConfigurationChanges();
            }
        }

        /// <summary>
        /// Without unsaved edits no prompt is shown. With edits, anything other than Yes keeps
        /// them.
        /// </summary>
        private void BtnReload_Click(object sender, EventArgs e)
        {
            if (_hasChanges)
            {
                var result = MessageBox.Show(
                    "You have unsaved changes. Are you sure you want to reload and lose these changes?",
                    "Confirm Reload",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);

                if (result != DialogResult.Yes)
                    return;
            }

            // Store the current grid view state in case reload fails
            var gridView = GetGridView();
            DataTable previousData = null;
            if (gridView?.DataSource is DataTable previousTable)
            {
                // Copy duplicates schema and rows into a separate table, so the later rebind in
                // LoadConfigurationData cannot change the saved state.
                previousData = previousTable.Copy();
            }

            try
            {
                // Reload the configuration
                LoadConfigurationData();
                // The flag and the Save button are reset only when the load call returns normally.
                _hasChanges = false;

                var btnSave = GetSaveButton();
                if (btnSave != null)
                {
                    btnSave.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // If reload fails, restore the previous grid view to preserve user data
                if (previousData != null && gridView != null)
                {
                    // Rebinding regenerates the columns, so ConfigureGridColumns must run again to
                    // restore read-only flags, weights and hidden columns.
                    gridView.DataSource = previousData;
                    ConfigureGridColumns(gridView);
                }

                MessageBox.Show(
                    $"Error reloading configuration: {ex.Message}\r\n\r\nThe previous data has been preserved.",
                    "Reload Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Has two write paths. A first pass looks for rows whose value was cleared while the file
        /// still holds a non-blank value for that key. If any exist, the user chooses remove, keep
        /// empty or cancel, and the cleared-key loop writes everything. Otherwise the normal loop
        /// writes only non-blank values. Either way the file is backed up first, errors are
        /// collected per key instead of stopping the loop, and the file is saved and reloaded only
        /// if at least one item changed.
        /// </summary>
        private void SaveConfigurationChanges()
        {
            try
            {
                var gridView = GetGridView();
                var dataTable = gridView?.DataSource as DataTable;

                if (dataTable != null)
                {
                    // Check for empty values before saving
                    var emptyValues = new List<string>();
                    // The loop walks dataTable.Rows, not the filtered view, so rows hidden by the
                    // current filter are checked and saved too.
                    foreach (DataRow row in dataTable.Rows)
                    {
                        var configKey = row["Config Key"]?.ToString() ?? "";
                        var currentValue = row["Current Value"]?.ToString() ?? "";
                        var parameterName = row["Parameter Name"]?.ToString() ?? "";

                        // Track parameters with empty values that have existing config values
                        if (!string.IsNullOrWhiteSpace(configKey) &&
                            currentValue != "***MASKED***" &&
                            string.IsNullOrWhiteSpace(currentValue) &&
                            _currentConfigValues.ContainsKey(configKey) &&
                            !string.IsNullOrWhiteSpace(_currentConfigValues[configKey]))
                        {
                            emptyValues.Add($"{parameterName} ({configKey})");
                        }
                    }

                    // If there are empty values, ask user what to do
                    if (emptyValues.Count > 0)
                    {
                        // Two cleared keys render as "\n  - A (a)\n  - B (b)" after the leading "
                        // - ", one indented item per line.
                        var emptyList = string.Join("\n  - ", emptyValues);
                        var promptMessage = $"The following configuration keys have empty values:\n\n  - {emptyList}\n\n" +
                                     $"Would you like to REMOVE these keys from the configuration file and take the default value?\n\n" +
                                     $"YES = Remove keys (system will use default values)\n" +
                                     $"NO = Keep keys with empty values\n" +
                                     $"CANCEL = Cancel save operation";

                        var userChoice = MessageBox.Show(
                            promptMessage,
                            "Empty Configuration Values Detected",
                            MessageBoxButtons.YesNoCancel,
                            MessageBoxIcon.Question);

                        if (userChoice == DialogResult.Cancel)
                        {
                            return; // Cancel save operation
                        }

                        // Yes removes the cleared keys so that the defaults apply. No writes them
                        // back with empty values. Cancel has already returned above.
                        bool removeEmptyKeys = (userChoice == DialogResult.Yes);

                        // Create backup
                        var backupPath = $"{_currentConfigPath}.backup.{DateTime.Now:yyyyMMddHHmmss}";
                        File.Copy(_currentConfigPath, backupPath);

                        // Save configuration changes
                        int changeCount = 0;
                        int removedCount = 0;
                        var errors = new List<string>();

                        foreach (DataRow row in dataTable.Rows)
                        {
                            var configKey = row["Config Key"]?.ToString() ?? "";
                            var currentValue = row["Current Value"]?.ToString() ?? "";
                            var dataType = row["Data Type"]?.ToString() ?? "";
                            var parameterName = row["Parameter Name"]?.ToString() ?? "";

                            // Empty config keys and untouched masked rows are skipped. Every other
                            // row, blank or not, goes on to the section logic.
                            if (!string.IsNullOrWhiteSpace(configKey) &&
                                currentValue != "***MASKED***")
                            {
                                // Validate value if it's not empty
                                if (!string.IsNullOrWhiteSpace(currentValue))
                                {
                                    // A row that fails validation adds its message to the error
                                    // list and is skipped. The remaining rows are still processed.
                                    if (!ValidateAndNormalizeValue(ref currentValue, dataType, parameterName, out string errorMessage))
                                    {
                                        errors.Add(errorMessage);
                                        continue; // Skip this value
                                    }

                                    // Update the row's Current Value
                                    row["Current Value"] = currentValue;
                                }

                                // Determine the configuration section based on the key name
                                var section = DetermineConfigSection(configKey);
                                if (!string.IsNullOrEmpty(section))
                                {
                                    try
                                    {
                                        // Determine the appropriate attribute names for the section
                                        var (keyAttr, valueAttr) = GetSectionAttributes(section);

                                        // Handle empty values - either remove or keep empty (based on user choice)
                                        if (string.IsNullOrWhiteSpace(currentValue) &&
                                            _currentConfigValues.ContainsKey(configKey) &&
                                            !string.IsNullOrWhiteSpace(_currentConfigValues[configKey]))
                                        {
                                            // Key has a value in config but user cleared it
                                            if (removeEmptyKeys)
                                            {
                                                // Remove the key (use default)
                                                if (_configParser.RemoveXmlItem(section, keyAttr, configKey, out string message))
                                                {
                                                    removedCount++;
                                                }
                                                else if (message.Contains("ERROR"))
                                                {
                                                    errors.Add($"{configKey}: {message}");
                                                }
                                            }
                                            else
                                            {
                                                // Keep the key with an empty value
                                                if (_configParser.UpdateXmlItem(section, keyAttr, valueAttr, null, configKey, currentValue, out string message))
                                                {
                                                    changeCount++;
                                                }
                                                else if (message.Contains("ERROR"))
                                                {
                                                    errors.Add($"{configKey}: {message}");
                                                }
                                            }
                                        }
                                        else if (!string.IsNullOrWhiteSpace(currentValue))
                                        {
                                            // Try to update first, then add if it doesn't exist
                                            if (_configParser.UpdateXmlItem(section, keyAttr, valueAttr, null, configKey, currentValue, out string message))
                                            {
                                                changeCount++;
                                            }
                                            else if (message.Contains("does not exist"))
                                            {
                                                // Try to add the key
                                                if (_configParser.AddXmlItem(section, keyAttr, valueAttr, null, configKey, currentValue, out string addMessage))
                                                {
                                                    changeCount++;
                                                }
                                                else if (addMessage.Contains("ERROR"))
                                                {
                                                    errors.Add($"{configKey}: {addMessage}");
                                                }
                                            }
                                            else if (message.Contains("ERROR"))
                                            {
                                                errors.Add($"{configKey}: {message}");
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        errors.Add($"{configKey}: {ex.Message}");
                                    }
                                }
                            }
                        }

                        // SaveXmlChanges runs only when something was counted. The closing reload
                        // then rebuilds the grid, clears the highlights and rereads the values
                        // from the saved file.
                        if (changeCount > 0 || removedCount > 0)
                        {
                            // Save the XML changes
                            _configParser.SaveXmlChanges();

                            _hasChanges = false;
                            var btnSave = GetSaveButton();
                            if (btnSave != null)
                            {
                                btnSave.Enabled = false;
                            }

                            var successMessage = $"Successfully saved {changeCount} configuration changes.";
                            if (removedCount > 0)
                            {
                                successMessage += $"\n{removedCount} keys were removed from the configuration.";
                            }
                            if (errors.Count > 0)
                            {
                                successMessage += $"\n\nErrors encountered:\n{string.Join("\n", errors)}";
                            }
                            successMessage += $"\n\nBackup created: {backupPath}";

                            MessageBox.Show(
                                successMessage,
                                "Save Successful",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);

                            // Reload the configuration to ensure consistency
                            LoadConfigurationData();
                        }
                        else
                        {
                            var errorMessage = "No changes were saved.";
                            if (errors.Count > 0)
                            {
                                errorMessage += $"\n\nErrors encountered:\n{string.Join("\n", errors)}";
                            }

                            MessageBox.Show(errorMessage, "Save Results", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        // Returning here keeps the normal path below from writing the same rows a
                        // second time.
                        return; // Exit after processing empty values case
                    }

                    // No empty values, proceed with normal save
                    // Create backup
                    var backupPathNormal = $"{_currentConfigPath}.backup.{DateTime.Now:yyyyMMddHHmmss}";
                    // Same backup rule as the cleared-key path: the same one-second name, and a
                    // throw if that name already exists.
                    File.Copy(_currentConfigPath, backupPathNormal);

                    // Save configuration changes
                    int changeCountNormal = 0;
                    var errorsNormal = new List<string>();

                    foreach (DataRow row in dataTable.Rows)
                    {
                        var configKey = row["Config Key"]?.ToString() ?? "";
                        var currentValue = row["Current Value"]?.ToString() ?? "";
                        var dataType = row["Data Type"]?.ToString() ?? "";
                        var parameterName = row["Parameter Name"]?.ToString() ?? "";

                        // No cleared values exist on this path, so blank rows are skipped entirely
                        // and only non-blank, non-token values are written.
                        if (!string.IsNullOrWhiteSpace(configKey) &&
                            currentValue != "***MASKED***" &&
                            !string.IsNullOrWhiteSpace(currentValue))
                        {
                            // Validate value
                            if (!ValidateAndNormalizeValue(ref currentValue, dataType, parameterName, out string errorMessage))
                            {
                                errorsNormal.Add(errorMessage);
                                continue; // Skip this value
                            }

                            // Update the row's Current Value
                            row["Current Value"] = currentValue;

                            // Determine the configuration section based on the key name
                            var section = DetermineConfigSection(configKey);
                            if (!string.IsNullOrEmpty(section))
                            {
                                try
                                {
                                    // Determine the appropriate attribute names for the section
                                    var (keyAttr, valueAttr) = GetSectionAttributes(section);

                                    // Try to update first, then add if it doesn't exist
                                    if (_configParser.UpdateXmlItem(section, keyAttr, valueAttr, null, configKey, currentValue, out string message))
                                    {
                                        changeCountNormal++;
                                    }
                                    else if (message.Contains("does not exist"))
                                    {
                                        // Try to add the key
                                        if (_configParser.AddXmlItem(section, keyAttr, valueAttr, null, configKey, currentValue, out string addMessage))
                                        {
                                            changeCountNormal++;
                                        }
                                        else if (addMessage.Contains("ERROR"))
                                        {
                                            errorsNormal.Add($"{configKey}: {addMessage}");
                                        }
                                    }
                                    else if (message.Contains("ERROR"))
                                    {
                                        errorsNormal.Add($"{configKey}: {message}");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    errorsNormal.Add($"{configKey}: {ex.Message}");
                                }
                            }
                        }
                    }

                    // Nothing is written to disk unless at least one update or add succeeded. The
                    // backup made above stays in either case.
                    if (changeCountNormal > 0)
                    {
                        // Save the XML changes
                        _configParser.SaveXmlChanges();

                        _hasChanges = false;
                        var btnSave = GetSaveButton();
                        if (btnSave != null)
                        {
                            btnSave.Enabled = false;
                        }

                        var successMessage = $"Successfully saved {changeCountNormal} configuration changes.";
                        if (errorsNormal.Count > 0)
                        {
                            successMessage += $"\n\nErrors encountered:\n{string.Join("\n", errorsNormal)}";
                        }
                        successMessage += $"\n\nBackup created: {backupPathNormal}";

                        MessageBox.Show(
                            successMessage,
                            "Save Successful",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);

                        // Reload the configuration to ensure consistency
                        LoadConfigurationData();
                    }
                    else
                    {
                        var errorMessage = "No changes were saved.";
                        if (errorsNormal.Count > 0)
                        {
                            errorMessage += $"\n\nErrors encountered:\n{string.Join("\n", errorsNormal)}";
                        }

                        MessageBox.Show(errorMessage, "Save Results", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    $"Error saving configuration: {ex.Message}",
                    "Save Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        // Helper method to determine configuration section based on key name
        private string DetermineConfigSection(string configKey)
        {
            // A key already in the file stays in its section; the rules below place new keys.
            if (_currentConfigSections.TryGetValue(configKey, out var currentSection))
                return currentSection;

            // Connection strings
            if (configKey.Contains("Connection.") || configKey.EndsWith("ConnectionString") || configKey.Contains("ConnectionString"))
            {
                // The checks run in order, so any key containing "Connection." or
                // "ConnectionString" goes to connectionStrings before the appSettings markers are
                // tested. Matching is case-sensitive. For example, "Connection.Server" goes to
                // connectionStrings and "System.Key" to appSettings, while "Mail.Host" matches
                // neither and falls through to appSecrets.
                return "/configuration/connectionStrings";
            }

            // AppSettings (most configuration parameters)
            if (configKey.Contains("System.") || configKey.Contains("Server.") || configKey.Contains("FIDO") ||
                configKey.Contains("Api") || configKey.Contains("Authentication.") || configKey.Contains("ApiSettings."))
            {
                // "ApiSettings." already contains "Api", so the "Api" substring alone decides
                // every key of that form. Any key containing "Api" anywhere lands here.
                return "/configuration/appSettings";
            }

            // AppSecrets
            return "/configuration/appSecrets";
        }

        // Helper method to get appropriate attribute names for different sections
        private (string keyAttr, string valueAttr) GetSectionAttributes(string section)
        {
            // The pairs mirror the attributes LoadCurrentConfigurationValues reads:
            // connectionStrings uses name and connectionString, and both other sections use key
            // and value. Changing one side without the other breaks the lookup of existing items
            // on save.
            switch (section)
            {
                case "/configuration/connectionStrings":
                    return ("name", "connectionString");
                case "/configuration/appSettings":
                    return ("key", "value");
                case "/configuration/appSecrets":
                    return ("key", "value");
                default:
                    return ("key", "value"); // Default to key/value attributes
            }
        }

        #endregion

        #region Grid Helper Methods

        /// <summary>
        /// Assumes the grid sits on page 0. Returns null when it is absent, and every caller checks
        /// for null and stops.
        /// </summary>
        private DataGridView GetGridView()
        {
            return tabControlMain.TabPages[0].Controls.OfType<DataGridView>().FirstOrDefault();
        }

        /// <summary>
        /// Assumes the raw view sits on page 1, the order InitializeConfigurationViewer creates.
        /// </summary>
        private RichTextBox GetRichTextBox()
        {
            return tabControlMain.TabPages[1].Controls.OfType<RichTextBox>().FirstOrDefault();
        }

        private TextBox GetFilterTextBox()
        {
            // The first Panel on page 0 is the top panel built in CreateGridViewTab. The filter
            // box is then picked by Name because the panel holds two text boxes.
            var topPanel = tabControlMain.TabPages[0].Controls.OfType<Panel>().FirstOrDefault();
            if (topPanel == null) return null;

            return topPanel.Controls.OfType<TextBox>().FirstOrDefault(t => t.Name == "txtFilter");
        }

        private TextBox GetProductionFolderTextBox()
        {
            // Same panel lookup. The Name separates the folder box from the filter box.
            var topPanel = tabControlMain.TabPages[0].Controls.OfType<Panel>().FirstOrDefault();
            if (topPanel == null) return null;

            return topPanel.Controls.OfType<TextBox>().FirstOrDefault(t => t.Name == "txtProductionFolder");
        }

        private ComboBox GetCategoryComboBox()
        {
            var topPanel = tabControlMain.TabPages[0].Controls.OfType<Panel>().FirstOrDefault();
            if (topPanel == null) return null;

            // Taken by type alone because the top panel holds only one ComboBox.
            return topPanel.Controls.OfType<ComboBox>().FirstOrDefault();
        }

        private Button GetSaveButton()
        {
            var topPanel = tabControlMain.TabPages[0].Controls.OfType<Panel>().FirstOrDefault();
            if (topPanel == null) return null;

            // Selected by Name because the panel also holds the browse and Reload buttons.
            return topPanel.Controls.OfType<Button>().FirstOrDefault(b => b.Name == "btnSave");
        }

        #endregion

        /// <summary>
        /// Only Yes closes when edits are unsaved; No and Cancel both keep the dialog open. The
        /// dialog returns OK whether or not anything was saved.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Check for unsaved changes
            if (_hasChanges)
            {
                var result = MessageBox.Show(
                    "You have unsaved changes. Are you sure you want to close without saving?",
                    "Unsaved Changes",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Warning);

                if (result != DialogResult.Yes)
                    return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Runs the same handler as the Reload button, including its unsaved-changes prompt and its
        /// restore of the previous table on error.
        /// </summary>
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            BtnReload_Click(sender, e);
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            try
            {
                using (var saveDialog = new SaveFileDialog())
                {
                    saveDialog.Filter = "CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";
                    saveDialog.Title = "Export Configuration";
                    // The suggested name carries a date and time stamp down to seconds, so
                    // repeated exports do not propose the same file.
                    saveDialog.FileName = $"ConfigurationExport_{DateTime.Now:yyyyMMdd_HHmmss}.csv";

                    if (saveDialog.ShowDialog() == DialogResult.OK)
                    {
                        ExportConfiguration(saveDialog.FileName);
                        MessageBox.Show($"Configuration exported to: {saveDialog.FileName}",
                            "Export Successful", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error exporting configuration: {ex.Message}",
                    "Export Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes every row of the bound table, ignoring the active row filter, and includes the
        /// hidden Data Type and Scope columns. Each field is wrapped in quotes with embedded quotes
        /// doubled, so a"b becomes "a""b". The file is overwritten, not appended, and Encoding.UTF8
        /// writes a byte-order mark first.
        /// </summary>
        private void ExportConfiguration(string filePath)
        {
            var gridView = GetGridView();
            var dataTable = gridView?.DataSource as DataTable;

            if (dataTable == null) return;

            using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                // Write headers
                var headers = dataTable.Columns.Cast<DataColumn>()
                    .Select(c => $"\"{c.ColumnName}\"");
                writer.WriteLine(string.Join(",", headers));

                // Write data
                foreach (DataRow row in dataTable.Rows)
                {
                    var values = row.ItemArray.Select(field =>
                        $"\"{field?.ToString()?.Replace("\"", "\"\"")}\"");
                    writer.WriteLine(string.Join(",", values));
                }
            }
        }

        /// <summary>
        /// A chosen folder is saved to application settings first, so the next dialog opened
        /// without a folder starts there. The folder box is then updated and a replacement dialog
        /// is opened modally on the new folder while this one is hidden. Cancelling the folder
        /// picker leaves everything unchanged.
        /// </summary>
        private void BtnBrowseFolder_Click(object sender, EventArgs e)
        {
            using (var folderDialog = new FolderBrowserDialog
            {
                Description = "Select Production Folder",
                ShowNewFolderButton = false,
                SelectedPath = _productionFolder ?? ""
            })
            {
                if (folderDialog.ShowDialog() == DialogResult.OK)
                {
                    // Save the new production folder to application settings
                    Properties.Settings.Default.LastCurrentProductionFolder = folderDialog.SelectedPath;
                    Properties.Settings.Default.Save();

                    // Update the text box in the UI immediately
                    var txtBox = GetProductionFolderTextBox();
                    if (txtBox != null)
                    {
                        txtBox.Text = folderDialog.SelectedPath;
                    }

                    // Reload the dialog with the new folder
                    var configHelper = new WebConfigMigrationHelper();
                    using (var newDialog = new ConfigurationViewerDialog(folderDialog.SelectedPath, configHelper))
                    {
                        // Hide current dialog and show new one
                        this.Hide();
                        // The replacement's OK result is passed up through this dialog, so the
                        // caller sees the outcome of the dialog the user actually closed.
                        if (newDialog.ShowDialog() == DialogResult.OK)
                        {
                            // User made changes, signal success to parent
                            this.DialogResult = DialogResult.OK;
                        }
                        // Closing here runs only after the modal replacement dialog has returned,
                        // and using then disposes the replacement.
                        this.Close();
                        return; // Exit early since we've replaced the current dialog
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the designer component container, if one exists, before the base form releases
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.labelTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tabControlMain
            // 
            this.tabControlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlMain.Location = new System.Drawing.Point(12, 35);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(978, 464);
            this.tabControlMain.TabIndex = 0;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(915, 514);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 25);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRefresh.Location = new System.Drawing.Point(834, 514);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(75, 25);
            this.buttonRefresh.TabIndex = 2;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // buttonExport
            // 
            this.buttonExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExport.Location = new System.Drawing.Point(753, 514);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(75, 25);
            this.buttonExport.TabIndex = 3;
            this.buttonExport.Text = "Export...";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.labelTitle.Location = new System.Drawing.Point(12, 9);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(105, 15);
            this.labelTitle.TabIndex = 4;
            this.labelTitle.Text = "Configuration File";
            // 
            // ConfigurationViewerDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1002, 551);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.tabControlMain);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 500);
            this.Name = "ConfigurationViewerDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configuration File Viewer and Editor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created in InitializeComponent and then emptied and refilled with two pages by
        /// InitializeConfigurationViewer; every Get helper indexes into its pages.
        /// </summary>
        private System.Windows.Forms.TabControl tabControlMain;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Label labelTitle;

        #endregion
    }
}
