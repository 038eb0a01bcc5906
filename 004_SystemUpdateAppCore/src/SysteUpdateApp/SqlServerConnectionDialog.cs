/*
 * Collects SQL Server connection settings from the form's controls, builds a connection string
 * with Util.BuildSqlServerConnectionString when Test Connection is pressed, and opens a
 * SqlConnection to check it. The _connection flag records whether the current field values have
 * passed a test. Every field's change event clears that flag, and the OK handler will not close
 * the dialog while it is false. The public properties read and write the controls directly, so
 * values a caller sets land in the text boxes and check boxes. The authentication choice enables
 * or disables the username and password controls.
 */
namespace SysteUpdateApp
{
  using System;
  using System.Windows.Forms;

  using ConfigurationManagementLib;

  using Microsoft.Data.SqlClient;

  /// <summary>
  /// Dialog for entering SQL Server connection parameters.
  /// </summary>
  public partial class SqlServerConnectionDialog : Form
  {
    // Placeholder text constants
    private const string ServerPlaceholder = "Enter SQL Server name...";
    private const string DatabasePlaceholder = "Enter database name...";
    private const string UsernamePlaceholder = "Enter username...";
    private const string PasswordPlaceholder = "Enter password...";
    private const string AppNamePlaceholder = "Enter application name (optional)...";
    /// <summary>
    /// This value is also the text written into the timeout box on Load, so an untouched box parses
    /// to 60.
    /// </summary>
    private const string TimeoutPlaceholder = "60";

    /// <summary>
    /// This is true only after Open succeeds in ButtonBuild_Click, and stays true until a field
    /// changes or a later test fails.
    /// </summary>
    private bool _connection;
    /// <summary>
    /// Holds the string built by the latest test attempt. It is null before any attempt and after a
    /// failed one, and InvalidateConnection does not clear it.
    /// </summary>
    private string _connectionString;

    /// <summary>
    /// Initializes a new instance of the <see cref="SqlServerConnectionDialog"/> class.
    /// </summary>
    public SqlServerConnectionDialog()
    {
      this.InitializeComponent();
      // The Test Connection button's Click is wired in InitializeComponent instead of here.
      this.buttonOk.Click += this.buttonOk_Click;
      this.buttonCancel.Click += this.buttonCancel_Click;
      // Switching authentication raises CheckedChanged on both buttons, one unchecking and one
      // checking, so the handler runs twice per switch. Both calls give the same result.
      this.radioButtonWindowsAuth.CheckedChanged += this.RadioButtonAuth_CheckedChanged;
      this.radioButtonSqlAuth.CheckedChanged += this.RadioButtonAuth_CheckedChanged;

      // Set placeholders
      this.textBoxServer.PlaceholderText = ServerPlaceholder;
      this.textBoxDatabase.PlaceholderText = DatabasePlaceholder;
      this.textBoxUsername.PlaceholderText = UsernamePlaceholder;
      this.textBoxPassword.PlaceholderText = PasswordPlaceholder;
      this.textBoxAppName.PlaceholderText = AppNamePlaceholder;
      this.textBoxTimeout.PlaceholderText = TimeoutPlaceholder;

      // Wire up TextChanged and CheckedChanged events to invalidate connection
      this.textBoxServer.TextChanged += this.InvalidateConnection;
      this.textBoxDatabase.TextChanged += this.InvalidateConnection;
      this.textBoxUsername.TextChanged += this.InvalidateConnection;
      this.textBoxPassword.TextChanged += this.InvalidateConnection;
      this.checkBoxEncrypt.CheckedChanged += this.InvalidateConnection;
      this.checkBoxTrustServerCert.CheckedChanged += this.InvalidateConnection;
      this.textBoxAppName.TextChanged += this.InvalidateConnection;
      this.textBoxTimeout.TextChanged += this.InvalidateConnection;

      // Initial state - enable/disable username and password based on auth type
      this.radioButtonWindowsAuth.Checked = true; // Default to Windows authentication
      // The designer already checks the Windows button, so setting Checked to true raises no
      // CheckedChanged. This explicit call is what disables the username and password controls at
      // start-up.
      this.UpdateAuthenticationUIState();
    }

    /// <summary>
    /// Gets the SQL Server instance name.
    /// </summary>
    public string Server
    {
      get => this.textBoxServer.Text;
      set => this.textBoxServer.Text = value;
    }

    /// <summary>
    /// Gets the database name.
    /// </summary>
    public string Database
    {
      get => this.textBoxDatabase.Text;
      set => this.textBoxDatabase.Text = value;
    }

    /// <summary>
    /// Gets the username for SQL Server authentication.
    /// </summary>
    public string Username
    {
      get => this.textBoxUsername.Text;
      set => this.textBoxUsername.Text = value;
    }

    /// <summary>
    /// Gets the password for SQL Server authentication.
    /// </summary>
    public string Password
    {
      get => this.textBoxPassword.Text;
      set => this.textBoxPassword.Text = value;
    }

    /// <summary>
    /// Gets a value indicating whether to use Windows Authentication (Integrated Security).
    /// </summary>
    public bool UseWindowsAuthentication
    {
      get => this.radioButtonWindowsAuth.Checked;
      // Writing both buttons keeps them opposite even when the value equals the current state. A
      // real switch also clears the tested flag through the radio handlers.
      set
      {
        this.radioButtonWindowsAuth.Checked = value;
        this.radioButtonSqlAuth.Checked = !value;
        this.UpdateAuthenticationUIState();
      }
    }

    /// <summary>
    /// Gets a value indicating whether to encrypt the connection.
    /// </summary>
    public bool Encrypt
    {
      get => this.checkBoxEncrypt.Checked;
      set => this.checkBoxEncrypt.Checked = value;
    }

    /// <summary>
    /// Gets a value indicating whether to trust the server certificate.
    /// </summary>
    public bool TrustServerCertificate
    {
      get => this.checkBoxTrustServerCert.Checked;
      set => this.checkBoxTrustServerCert.Checked = value;
    }

    /// <summary>
    /// Gets the application name for the connection.
    /// </summary>
    public string ApplicationName
    {
      get => this.textBoxAppName.Text;
      set => this.textBoxAppName.Text = value;
    }

    /// <summary>
    /// Gets the connection timeout in seconds.
    /// </summary>
    public int? ConnectTimeout
    {
      // Empty or non-numeric text yields null, and no range check is applied. For example, "30"
      // gives 30, "abc" gives null, and "-5" gives -5.
      get => int.TryParse(this.textBoxTimeout.Text, out int timeout) ? timeout : (int?)null;
      // Null writes an empty string, which the getter reads back as null.
      set => this.textBoxTimeout.Text = value?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Gets a value indicating whether the connection is valid and tested.
    /// </summary>
    public bool Connection
    {
      get => this._connection;
      private set => this._connection = value;
    }

    /// <summary>
    /// Gets the complete connection string for SQL Server.
    /// </summary>
    public string ConnectionString
    {
      get => this._connectionString;
      private set => this._connectionString = value;
    }

    /// <summary>
    /// Invalidates the connection state when any field changes.
    /// </summary>
    private void InvalidateConnection(object sender, EventArgs e)
    {
      // Only the flag is reset here. OK is blocked until Test Connection succeeds again for the
      // edited values.
      this._connection = false;
    }

    /// <summary>
    /// Handles radio button authentication change.
    /// </summary>
    private void RadioButtonAuth_CheckedChanged(object sender, EventArgs e)
    {
      this.UpdateAuthenticationUIState();
      // The controls are enabled or disabled first, then the change of authentication mode is
      // treated like any other field edit.
      this.InvalidateConnection(sender, e);
    }

    /// <summary>
    /// Updates the UI state based on selected authentication type.
    /// </summary>
    private void UpdateAuthenticationUIState()
    {
      // This reads the SQL button, so the controls follow whichever button is currently checked,
      // whatever raised the event.
      bool isSqlAuth = this.radioButtonSqlAuth.Checked;
      this.textBoxUsername.Enabled = isSqlAuth;
      this.textBoxPassword.Enabled = isSqlAuth;
      this.labelUsername.Enabled = isSqlAuth;
      this.labelPassword.Enabled = isSqlAuth;
    }

    /// <summary>
    /// Loads the SqlServerConnectionDialog form.
    /// </summary>
    private void SqlServerConnectionDialog_Load(object sender, EventArgs e)
    {
      // Reinitialize controls with default values and placeholders
      this.textBoxServer.Text = this.Server;
      // These properties read the same controls, so the self-assignments keep whatever the caller
      // set before showing the dialog.
      this.textBoxDatabase.Text = this.Database;
      this.textBoxUsername.Text = this.Username;
      this.textBoxPassword.Text = this.Password;
      this.checkBoxEncrypt.Checked = this.Encrypt;
      this.checkBoxTrustServerCert.Checked = this.TrustServerCertificate;
      // The application name and timeout keep any ApplicationName or ConnectTimeout the caller
      // set. An empty timeout becomes "60".
      this.textBoxAppName.Text = this.ApplicationName;
      this.textBoxTimeout.Text = this.ConnectTimeout?.ToString() ?? TimeoutPlaceholder;

      // Ensure placeholders are set
      this.textBoxServer.PlaceholderText = ServerPlaceholder;
      this.textBoxDatabase.PlaceholderText = DatabasePlaceholder;
      this.textBoxUsername.PlaceholderText = UsernamePlaceholder;
      this.textBoxPassword.PlaceholderText = PasswordPlaceholder;
      this.textBoxAppName.PlaceholderText = AppNamePlaceholder;
      this.textBoxTimeout.PlaceholderText = TimeoutPlaceholder;

      // Keep the current authentication
      this.UseWindowsAuthentication = this.UseWindowsAuthentication;
      // The authentication choice is kept here, so a UseWindowsAuthentication value set
      // before showing the dialog survives Load.
      this.UpdateAuthenticationUIState();
    }

    /// <summary>
    /// Handles the Test Connection button click.
    /// </summary>
    private void ButtonBuild_Click(object sender, EventArgs e)
    {
      // Validate inputs
      if (string.IsNullOrWhiteSpace(this.Server))
      {
        MessageBox.Show("Please enter a server name.", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        this.textBoxServer.Focus();
        return;
      }

      // Checks run in order server, database, username, password. The first blank one gets focus,
      // and the method returns without touching _connection or _connectionString.
      if (string.IsNullOrWhiteSpace(this.Database))
      {
        MessageBox.Show("Please enter a database name.", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        this.textBoxDatabase.Focus();
        return;
      }

      // Validate username and password only when SQL authentication is selected
      if (this.radioButtonSqlAuth.Checked)
      {
        if (string.IsNullOrWhiteSpace(this.Username))
        {
          MessageBox.Show("Please enter a username for SQL Server Authentication.", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          this.textBoxUsername.Focus();
          return;
        }

        if (string.IsNullOrWhiteSpace(this.Password))
        {
          MessageBox.Show("Please enter a password for SQL Server Authentication.", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          this.textBoxPassword.Focus();
          return;
        }
      }

      // Build connection string using BuildSqlServerConnectionString
      bool useWindowsAuth = this.radioButtonWindowsAuth.Checked;
      // Under Windows authentication, the username and password are passed as null, so text left
      // in the disabled boxes never enters the string.
      this._connectionString = Util.BuildSqlServerConnectionString(
        this.Server,
        this.Database,
        useWindowsAuth ? null : this.Username,
        useWindowsAuth ? null : this.Password,
        useWindowsAuth,
        this.Encrypt,
        this.TrustServerCertificate,
        this.ApplicationName,
        this.ConnectTimeout);

      // Test the connection
      try
      {
        // Open runs synchronously on the UI thread, so the form stays unresponsive under the wait
        // cursor until the server answers or the timeout elapses.
        this.UseWaitCursor = true;
        using SqlConnection connection = new SqlConnection(this._connectionString);
        // A bad server, login or timeout throws here and goes to the catch block. The using
        // declaration disposes the connection when the try block ends.
        connection.Open();
        // The flag is set only after Open returns, so any exception leaves it false.
        this._connection = true;
        string authMode = useWindowsAuth ? "Windows Authentication" : "SQL Server Authentication";
        MessageBox.Show($"Connection successful using {authMode}!", "Connection Test", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      catch (Exception ex)
      {
        // Both values are cleared, so a failed attempt leaves neither a tested flag nor a string
        // for the caller.
        this._connection = false;
        this._connectionString = null;
        MessageBox.Show($"Connection failed: {ex.Message}", "Connection Test", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        // This runs on both the success and failure paths, so the cursor is always restored.
        this.UseWaitCursor = false;
      }
    }

    private void checkBoxTrustServerCert_CheckedChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Handles OK button click to accept the connection settings.
    /// </summary>
    private void buttonOk_Click(object sender, EventArgs e)
    {
      // OK is accepted only after a successful test with no field edited since.
      if (!this._connection)
      {
        MessageBox.Show("Please test the connection successfully before proceeding.", "Connection Required", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      this.Server = this.textBoxServer.Text;
      this.Database = this.textBoxDatabase.Text;
      this.Username = this.textBoxUsername.Text;
      this.Password = this.textBoxPassword.Text;
      this.Encrypt = this.checkBoxEncrypt.Checked;
      this.TrustServerCertificate = this.checkBoxTrustServerCert.Checked;
      this.ApplicationName = this.textBoxAppName.Text;
      // This uses the same parse as the ConnectTimeout getter, so non-numeric text stores null.
      this.ConnectTimeout = int.TryParse(this.textBoxTimeout.Text, out int timeout) ? timeout : (int?)null;

      // With OK as the result, the caller of ShowDialog can read the properties and
      // ConnectionString.
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    /// <summary>
    /// Handles Cancel button click to close the dialog without changes.
    /// </summary>
    private void buttonCancel_Click(object sender, EventArgs e)
    {
      // The designer also gives this button the Cancel result, so ShowDialog returns Cancel either
      // way.
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    private void labelTimeout_Click(object sender, EventArgs e)
    {
    }
  }
}
