namespace SysteUpdateApp
{
    partial class SqlServerConnectionDialog
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxConnection = new System.Windows.Forms.GroupBox();
            this.groupBoxAuthentication = new System.Windows.Forms.GroupBox();
            this.radioButtonWindowsAuth = new System.Windows.Forms.RadioButton();
            this.radioButtonSqlAuth = new System.Windows.Forms.RadioButton();
            this.labelServer = new System.Windows.Forms.Label();
            this.textBoxServer = new System.Windows.Forms.TextBox();
            this.labelDatabase = new System.Windows.Forms.Label();
            this.textBoxDatabase = new System.Windows.Forms.TextBox();
            this.labelUsername = new System.Windows.Forms.Label();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxEncrypt = new System.Windows.Forms.CheckBox();
            this.checkBoxTrustServerCert = new System.Windows.Forms.CheckBox();
            this.textBoxAppName = new System.Windows.Forms.TextBox();
            this.labelTimeout = new System.Windows.Forms.Label();
            this.textBoxTimeout = new System.Windows.Forms.TextBox();
            this.buttonBuild = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxConnection.SuspendLayout();
            this.groupBoxAuthentication.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxConnection
            // 
            this.groupBoxConnection.Controls.Add(this.groupBoxAuthentication);
            this.groupBoxConnection.Controls.Add(this.labelServer);
            this.groupBoxConnection.Controls.Add(this.textBoxServer);
            this.groupBoxConnection.Controls.Add(this.labelDatabase);
            this.groupBoxConnection.Controls.Add(this.textBoxDatabase);
            this.groupBoxConnection.Controls.Add(this.labelUsername);
            this.groupBoxConnection.Controls.Add(this.textBoxUsername);
            this.groupBoxConnection.Controls.Add(this.labelPassword);
            this.groupBoxConnection.Controls.Add(this.textBoxPassword);
            this.groupBoxConnection.Controls.Add(this.label1);
            this.groupBoxConnection.Controls.Add(this.checkBoxEncrypt);
            this.groupBoxConnection.Controls.Add(this.checkBoxTrustServerCert);
            this.groupBoxConnection.Controls.Add(this.textBoxAppName);
            this.groupBoxConnection.Controls.Add(this.labelTimeout);
            this.groupBoxConnection.Controls.Add(this.textBoxTimeout);
            this.groupBoxConnection.Controls.Add(this.buttonBuild);
            this.groupBoxConnection.Controls.Add(this.buttonOk);
            this.groupBoxConnection.Controls.Add(this.buttonCancel);
            this.groupBoxConnection.Location = new System.Drawing.Point(22, 20);
            this.groupBoxConnection.Name = "groupBoxConnection";
            this.groupBoxConnection.Size = new System.Drawing.Size(576, 401);
            this.groupBoxConnection.TabIndex = 0;
            this.groupBoxConnection.TabStop = false;
            this.groupBoxConnection.Text = "SQL Server Connection";
            // 
            // groupBoxAuthentication
            // 
            this.groupBoxAuthentication.Controls.Add(this.radioButtonWindowsAuth);
            this.groupBoxAuthentication.Controls.Add(this.radioButtonSqlAuth);
            this.groupBoxAuthentication.Location = new System.Drawing.Point(30, 30);
            this.groupBoxAuthentication.Name = "groupBoxAuthentication";
            this.groupBoxAuthentication.Size = new System.Drawing.Size(516, 55);
            this.groupBoxAuthentication.TabIndex = 0;
            this.groupBoxAuthentication.TabStop = false;
            this.groupBoxAuthentication.Text = "Authentication";
            // 
            // radioButtonWindowsAuth
            // 
            this.radioButtonWindowsAuth.AutoSize = true;
            this.radioButtonWindowsAuth.Checked = true;
            this.radioButtonWindowsAuth.Location = new System.Drawing.Point(15, 22);
            this.radioButtonWindowsAuth.Name = "radioButtonWindowsAuth";
            this.radioButtonWindowsAuth.Size = new System.Drawing.Size(192, 24);
            this.radioButtonWindowsAuth.TabIndex = 1;
            this.radioButtonWindowsAuth.TabStop = true;
            this.radioButtonWindowsAuth.Text = "Windows Authentication";
            this.toolTip1.SetToolTip(this.radioButtonWindowsAuth, "Use current Windows credentials (Integrated Security) - recommended for admin task" +
        "s");
            // 
            // radioButtonSqlAuth
            // 
            this.radioButtonSqlAuth.AutoSize = true;
            this.radioButtonSqlAuth.Location = new System.Drawing.Point(260, 22);
            this.radioButtonSqlAuth.Name = "radioButtonSqlAuth";
            this.radioButtonSqlAuth.Size = new System.Drawing.Size(194, 24);
            this.radioButtonSqlAuth.TabIndex = 2;
            this.radioButtonSqlAuth.Text = "SQL Server Authentication";
            this.toolTip1.SetToolTip(this.radioButtonSqlAuth, "Use SQL Server username and password");
            // 
            // labelServer
            // 
            this.labelServer.Location = new System.Drawing.Point(30, 101);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new System.Drawing.Size(100, 23);
            this.labelServer.TabIndex = 18;
            this.labelServer.Text = "Server:";
            // 
            // textBoxServer
            // 
            this.textBoxServer.Location = new System.Drawing.Point(146, 98);
            this.textBoxServer.Name = "textBoxServer";
            this.textBoxServer.Size = new System.Drawing.Size(400, 27);
            this.textBoxServer.TabIndex = 3;
            this.toolTip1.SetToolTip(this.textBoxServer, "Enter the SQL Server host name or address");
            // 
            // labelDatabase
            // 
            this.labelDatabase.Location = new System.Drawing.Point(30, 131);
            this.labelDatabase.Name = "labelDatabase";
            this.labelDatabase.Size = new System.Drawing.Size(100, 23);
            this.labelDatabase.TabIndex = 20;
            this.labelDatabase.Text = "Database:";
            // 
            // textBoxDatabase
            // 
            this.textBoxDatabase.Location = new System.Drawing.Point(146, 128);
            this.textBoxDatabase.Name = "textBoxDatabase";
            this.textBoxDatabase.Size = new System.Drawing.Size(400, 27);
            this.textBoxDatabase.TabIndex = 4;
            this.toolTip1.SetToolTip(this.textBoxDatabase, "Enter the database name");
            // 
            // labelUsername
            // 
            this.labelUsername.Location = new System.Drawing.Point(30, 161);
            this.labelUsername.Name = "labelUsername";
            this.labelUsername.Size = new System.Drawing.Size(100, 23);
            this.labelUsername.TabIndex = 22;
            this.labelUsername.Text = "Username:";
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new System.Drawing.Point(146, 158);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(400, 27);
            this.textBoxUsername.TabIndex = 5;
            this.toolTip1.SetToolTip(this.textBoxUsername, "Enter the SQL Server username (only for SQL Server Authentication)");
            // 
            // labelPassword
            // 
            this.labelPassword.Location = new System.Drawing.Point(30, 191);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(100, 23);
            this.labelPassword.TabIndex = 24;
            this.labelPassword.Text = "Password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(146, 188);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(400, 27);
            this.textBoxPassword.TabIndex = 6;
            this.toolTip1.SetToolTip(this.textBoxPassword, "Enter the password for the SQL Server user (only for SQL Server Authentication)");
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(30, 234);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 23);
            this.label1.TabIndex = 36;
            this.label1.Text = "Security:";
            // 
            // checkBoxEncrypt
            // 
            this.checkBoxEncrypt.Location = new System.Drawing.Point(146, 234);
            this.checkBoxEncrypt.Name = "checkBoxEncrypt";
            this.checkBoxEncrypt.Size = new System.Drawing.Size(165, 24);
            this.checkBoxEncrypt.TabIndex = 7;
            this.checkBoxEncrypt.Text = "Encrypt Connection";
            this.toolTip1.SetToolTip(this.checkBoxEncrypt, "Enable to encrypt the SQL Server connection");
            // 
            // checkBoxTrustServerCert
            // 
            this.checkBoxTrustServerCert.Location = new System.Drawing.Point(350, 234);
            this.checkBoxTrustServerCert.Name = "checkBoxTrustServerCert";
            this.checkBoxTrustServerCert.Size = new System.Drawing.Size(196, 24);
            this.checkBoxTrustServerCert.TabIndex = 8;
            this.checkBoxTrustServerCert.Text = "Trust Server Certificate";
            this.toolTip1.SetToolTip(this.checkBoxTrustServerCert, "Enable to trust the server\'s SSL certificate");
            // 
            // textBoxAppName
            // 
            this.textBoxAppName.Location = new System.Drawing.Point(146, 266);
            this.textBoxAppName.Name = "textBoxAppName";
            this.textBoxAppName.Size = new System.Drawing.Size(400, 27);
            this.textBoxAppName.TabIndex = 9;
            this.toolTip1.SetToolTip(this.textBoxAppName, "Optional: Set the application name for the connection");
            // 
            // labelTimeout
            // 
            this.labelTimeout.Location = new System.Drawing.Point(6, 299);
            this.labelTimeout.Name = "labelTimeout";
            this.labelTimeout.Size = new System.Drawing.Size(124, 23);
            this.labelTimeout.TabIndex = 31;
            this.labelTimeout.Text = "Timeout (sec):";
            this.labelTimeout.Click += new System.EventHandler(this.labelTimeout_Click);
            // 
            // textBoxTimeout
            // 
            this.textBoxTimeout.Location = new System.Drawing.Point(146, 296);
            this.textBoxTimeout.Name = "textBoxTimeout";
            this.textBoxTimeout.Size = new System.Drawing.Size(400, 27);
            this.textBoxTimeout.TabIndex = 10;
            this.toolTip1.SetToolTip(this.textBoxTimeout, "Set the connection timeout in seconds");
            // 
            // buttonBuild
            // 
            this.buttonBuild.Location = new System.Drawing.Point(146, 344);
            this.buttonBuild.Name = "buttonBuild";
            this.buttonBuild.Size = new System.Drawing.Size(134, 30);
            this.buttonBuild.TabIndex = 11;
            this.buttonBuild.Text = "Test Connection";
            this.buttonBuild.Click += new System.EventHandler(this.ButtonBuild_Click);
            this.toolTip1.SetToolTip(this.buttonBuild, "Test the SQL Server connection with the provided parameters");
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(386, 344);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(90, 30);
            this.buttonOk.TabIndex = 13;
            this.buttonOk.Text = "OK";
            this.toolTip1.SetToolTip(this.buttonOk, "Accept and use this connection");
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(286, 344);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(90, 30);
            this.buttonCancel.TabIndex = 12;
            this.buttonCancel.Text = "Cancel";
            this.toolTip1.SetToolTip(this.buttonCancel, "Cancel and close this dialog");
            // 
            // SqlServerConnectionDialog
            // 
            this.ClientSize = new System.Drawing.Size(619, 439);
            this.Controls.Add(this.groupBoxConnection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SqlServerConnectionDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SQL Server Connection Parameters";
            this.Load += new System.EventHandler(this.SqlServerConnectionDialog_Load);
            this.groupBoxConnection.ResumeLayout(false);
            this.groupBoxConnection.PerformLayout();
            this.groupBoxAuthentication.ResumeLayout(false);
            this.groupBoxAuthentication.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox groupBoxConnection;
        private System.Windows.Forms.GroupBox groupBoxAuthentication;
        private System.Windows.Forms.RadioButton radioButtonWindowsAuth;
        private System.Windows.Forms.RadioButton radioButtonSqlAuth;
        private System.Windows.Forms.Label labelServer;
        private System.Windows.Forms.TextBox textBoxServer;
        private System.Windows.Forms.Label labelDatabase;
        private System.Windows.Forms.TextBox textBoxDatabase;
        private System.Windows.Forms.Label labelUsername;
        private System.Windows.Forms.TextBox textBoxUsername;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.CheckBox checkBoxEncrypt;
        private System.Windows.Forms.CheckBox checkBoxTrustServerCert;
        private System.Windows.Forms.TextBox textBoxAppName;
        private System.Windows.Forms.Label labelTimeout;
        private System.Windows.Forms.TextBox textBoxTimeout;
        private System.Windows.Forms.Button buttonBuild;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelPassword;
    }
}
