namespace SystemUpdateAppCore;

partial class FrmMain
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null!;

    /// <summary>
    /// Clean up any resources being used.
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
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
        btnOK = new Button();
        buttonCancel = new Button();
        groupBox1 = new GroupBox();
        listBoxLog = new ListBox();
        btnCopy = new Button();
        groupBoxUpdateOptions = new GroupBox();
        labelProgress = new Label();
        textBoxDIsplayOperation = new TextBox();
        progressBar1 = new ProgressBar();
        checkBoxPreview = new CheckBox();
        labelUpdateType = new Label();
        buttonSelectNewProductionFolder = new Button();
        textBoxGenericOptionPath = new TextBox();
        labelGenericOptionPath = new Label();
        buttonSelectCurrentProductionFolder = new Button();
        textBoxCurrentProductionFolder = new TextBox();
        label1 = new Label();
        labelBuildDate = new Label();
        toolTip1 = new ToolTip(components);
        menuStrip1 = new MenuStrip();
        fileToolStripMenuItem = new ToolStripMenuItem();
        viewConfigurationToolStripMenuItem = new ToolStripMenuItem();
        toolStripSeparator1 = new ToolStripSeparator();
        exitToolStripMenuItem = new ToolStripMenuItem();
        operationToolStripMenuItem = new ToolStripMenuItem();
        inPlaceUpgradeToolStripMenuItem = new ToolStripMenuItem();
        newInstallationToolStripMenuItem = new ToolStripMenuItem();
        maintenanceReleaseToolStripMenuItem = new ToolStripMenuItem();
        keyRotationToolStripMenuItem = new ToolStripMenuItem();
        helpToolStripMenuItem = new ToolStripMenuItem();
        userGuidesToolStripMenuItem = new ToolStripMenuItem();
        userGuideToolStripMenuItem = new ToolStripMenuItem();
        adminGuideToolStripMenuItem = new ToolStripMenuItem();
        quickReferenceToolStripMenuItem = new ToolStripMenuItem();
        toolStripSeparator2 = new ToolStripSeparator();
        websiteToolStripMenuItem = new ToolStripMenuItem();
        supportSiteToolStripMenuItem = new ToolStripMenuItem();
        knowledgeBaseToolStripMenuItem = new ToolStripMenuItem();
        toolStripSeparator3 = new ToolStripSeparator();
        aboutToolStripMenuItem = new ToolStripMenuItem();
        groupBox1.SuspendLayout();
        groupBoxUpdateOptions.SuspendLayout();
        menuStrip1.SuspendLayout();
        SuspendLayout();
        // 
        // btnOK
        // 
        btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnOK.Location = new Point(940, 20);
        btnOK.Margin = new Padding(2);
        btnOK.Name = "btnOK";
        btnOK.Size = new Size(75, 24);
        btnOK.TabIndex = 3;
        btnOK.Text = "Start";
        toolTip1.SetToolTip(btnOK, "Start the update process");
        btnOK.UseVisualStyleBackColor = true;
        btnOK.Click += btnOK_Click;
        // 
        // buttonCancel
        // 
        buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonCancel.Location = new Point(1020, 20);
        buttonCancel.Margin = new Padding(2);
        buttonCancel.Name = "buttonCancel";
        buttonCancel.Size = new Size(75, 24);
        buttonCancel.TabIndex = 4;
        buttonCancel.Text = "Cancel";
        toolTip1.SetToolTip(buttonCancel, "Cancel and close the application");
        buttonCancel.UseVisualStyleBackColor = true;
        buttonCancel.Click += buttonCancel_Click;
        // 
        // groupBox1
        // 
        groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        groupBox1.Controls.Add(listBoxLog);
        groupBox1.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        groupBox1.Location = new Point(10, 165);
        groupBox1.Margin = new Padding(2);
        groupBox1.Name = "groupBox1";
        groupBox1.Size = new Size(1200, 370);
        groupBox1.TabIndex = 4;
        groupBox1.TabStop = false;
        groupBox1.Text = "Operation Log";
        // 
        // listBoxLog
        // 
        listBoxLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        listBoxLog.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        listBoxLog.FormattingEnabled = true;
        listBoxLog.HorizontalScrollbar = true;
        listBoxLog.ItemHeight = 15;
        listBoxLog.Location = new Point(8, 22);
        listBoxLog.Margin = new Padding(2);
        listBoxLog.Name = "listBoxLog";
        listBoxLog.Size = new Size(1184, 334);
        listBoxLog.TabIndex = 0;
        // 
        // btnCopy
        // 
        btnCopy.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnCopy.Location = new Point(1100, 20);
        btnCopy.Margin = new Padding(2);
        btnCopy.Name = "btnCopy";
        btnCopy.Size = new Size(85, 24);
        btnCopy.TabIndex = 5;
        btnCopy.Text = "Copy Log";
        toolTip1.SetToolTip(btnCopy, "Copy the log to clipboard");
        btnCopy.UseVisualStyleBackColor = true;
        btnCopy.Visible = false;
        btnCopy.Click += btnCopy_Click;
        // 
        // groupBoxUpdateOptions
        // 
        groupBoxUpdateOptions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        groupBoxUpdateOptions.Controls.Add(labelProgress);
        groupBoxUpdateOptions.Controls.Add(btnCopy);
        groupBoxUpdateOptions.Controls.Add(textBoxDIsplayOperation);
        groupBoxUpdateOptions.Controls.Add(progressBar1);
        groupBoxUpdateOptions.Controls.Add(checkBoxPreview);
        groupBoxUpdateOptions.Controls.Add(labelUpdateType);
        groupBoxUpdateOptions.Controls.Add(buttonSelectNewProductionFolder);
        groupBoxUpdateOptions.Controls.Add(textBoxGenericOptionPath);
        groupBoxUpdateOptions.Controls.Add(labelGenericOptionPath);
        groupBoxUpdateOptions.Controls.Add(buttonCancel);
        groupBoxUpdateOptions.Controls.Add(buttonSelectCurrentProductionFolder);
        groupBoxUpdateOptions.Controls.Add(btnOK);
        groupBoxUpdateOptions.Controls.Add(textBoxCurrentProductionFolder);
        groupBoxUpdateOptions.Controls.Add(label1);
        groupBoxUpdateOptions.Location = new Point(10, 30);
        groupBoxUpdateOptions.Name = "groupBoxUpdateOptions";
        groupBoxUpdateOptions.Size = new Size(1200, 130);
        groupBoxUpdateOptions.TabIndex = 6;
        groupBoxUpdateOptions.TabStop = false;
        groupBoxUpdateOptions.Text = "Authentication Server Instance";
        // 
        // labelProgress
        // 
        labelProgress.AutoSize = true;
        labelProgress.Location = new Point(410, 102);
        labelProgress.Name = "labelProgress";
        labelProgress.Size = new Size(77, 15);
        labelProgress.TabIndex = 22;
        labelProgress.Text = "progress text";
        labelProgress.Visible = false;
        // 
        // textBoxDIsplayOperation
        // 
        textBoxDIsplayOperation.Location = new Point(180, 20);
        textBoxDIsplayOperation.Name = "textBoxDIsplayOperation";
        textBoxDIsplayOperation.ReadOnly = true;
        textBoxDIsplayOperation.Size = new Size(360, 21);
        textBoxDIsplayOperation.TabIndex = 14;
        // 
        // progressBar1
        // 
        progressBar1.Location = new Point(18, 99);
        progressBar1.Name = "progressBar1";
        progressBar1.Size = new Size(380, 22);
        progressBar1.TabIndex = 21;
        progressBar1.Visible = false;
        // 
        // checkBoxPreview
        // 
        checkBoxPreview.AutoSize = true;
        checkBoxPreview.Checked = true;
        checkBoxPreview.CheckState = CheckState.Checked;
        checkBoxPreview.Location = new Point(560, 21);
        checkBoxPreview.Margin = new Padding(2);
        checkBoxPreview.Name = "checkBoxPreview";
        checkBoxPreview.Size = new Size(227, 19);
        checkBoxPreview.TabIndex = 13;
        checkBoxPreview.Text = "Preview Only (no updates take place)";
        toolTip1.SetToolTip(checkBoxPreview, "Enable preview mode to simulate the update without making changes");
        checkBoxPreview.UseVisualStyleBackColor = true;
        // 
        // labelUpdateType
        // 
        labelUpdateType.AutoSize = true;
        labelUpdateType.Location = new Point(18, 23);
        labelUpdateType.Name = "labelUpdateType";
        labelUpdateType.Size = new Size(110, 15);
        labelUpdateType.TabIndex = 11;
        labelUpdateType.Text = "System Operation: ";
        // 
        // buttonSelectNewProductionFolder
        // 
        buttonSelectNewProductionFolder.Location = new Point(1108, 69);
        buttonSelectNewProductionFolder.Margin = new Padding(2);
        buttonSelectNewProductionFolder.Name = "buttonSelectNewProductionFolder";
        buttonSelectNewProductionFolder.Size = new Size(75, 24);
        buttonSelectNewProductionFolder.TabIndex = 10;
        buttonSelectNewProductionFolder.Text = "Browse..";
        toolTip1.SetToolTip(buttonSelectNewProductionFolder, "Browse for the new installation folder");
        buttonSelectNewProductionFolder.UseVisualStyleBackColor = true;
        buttonSelectNewProductionFolder.Visible = false;
        buttonSelectNewProductionFolder.Click += buttonSelectNewProductionFolder_Click;
        // 
        // textBoxGenericOptionPath
        // 
        textBoxGenericOptionPath.Location = new Point(180, 71);
        textBoxGenericOptionPath.Name = "textBoxGenericOptionPath";
        textBoxGenericOptionPath.Size = new Size(918, 21);
        textBoxGenericOptionPath.TabIndex = 9;
        // 
        // labelGenericOptionPath
        // 
        labelGenericOptionPath.AutoSize = true;
        labelGenericOptionPath.Location = new Point(18, 74);
        labelGenericOptionPath.Name = "labelGenericOptionPath";
        labelGenericOptionPath.Size = new Size(97, 15);
        labelGenericOptionPath.TabIndex = 8;
        labelGenericOptionPath.Text = "New Installation:";
        // 
        // buttonSelectCurrentProductionFolder
        // 
        buttonSelectCurrentProductionFolder.Location = new Point(1108, 44);
        buttonSelectCurrentProductionFolder.Margin = new Padding(2);
        buttonSelectCurrentProductionFolder.Name = "buttonSelectCurrentProductionFolder";
        buttonSelectCurrentProductionFolder.Size = new Size(75, 24);
        buttonSelectCurrentProductionFolder.TabIndex = 7;
        buttonSelectCurrentProductionFolder.Text = "Browse..";
        toolTip1.SetToolTip(buttonSelectCurrentProductionFolder, "Browse for the current installation folder");
        buttonSelectCurrentProductionFolder.UseVisualStyleBackColor = true;
        buttonSelectCurrentProductionFolder.Click += buttonSelectCurrentProductionFolder_Click;
        // 
        // textBoxCurrentProductionFolder
        // 
        textBoxCurrentProductionFolder.Location = new Point(180, 46);
        textBoxCurrentProductionFolder.Name = "textBoxCurrentProductionFolder";
        textBoxCurrentProductionFolder.Size = new Size(918, 21);
        textBoxCurrentProductionFolder.TabIndex = 1;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new Point(18, 49);
        label1.Name = "label1";
        label1.Size = new Size(115, 15);
        label1.TabIndex = 0;
        label1.Text = "Current Installation: ";
        // 
        // labelBuildDate
        // 
        labelBuildDate.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        labelBuildDate.AutoSize = true;
        labelBuildDate.Location = new Point(10, 543);
        labelBuildDate.Name = "labelBuildDate";
        labelBuildDate.Size = new Size(64, 15);
        labelBuildDate.TabIndex = 20;
        labelBuildDate.Text = "Build Date";
        // 
        // menuStrip1
        // 
        menuStrip1.ImageScalingSize = new Size(20, 20);
        menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, operationToolStripMenuItem, helpToolStripMenuItem });
        menuStrip1.Location = new Point(0, 0);
        menuStrip1.Name = "menuStrip1";
        menuStrip1.Size = new Size(1220, 24);
        menuStrip1.TabIndex = 23;
        menuStrip1.Text = "menuStrip1";
        // 
        // fileToolStripMenuItem
        // 
        fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { viewConfigurationToolStripMenuItem, toolStripSeparator1, exitToolStripMenuItem });
        fileToolStripMenuItem.Name = "fileToolStripMenuItem";
        fileToolStripMenuItem.Size = new Size(37, 20);
        fileToolStripMenuItem.Text = "&File";
        // 
        // viewConfigurationToolStripMenuItem
        // 
        viewConfigurationToolStripMenuItem.Name = "viewConfigurationToolStripMenuItem";
        viewConfigurationToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.Shift | Keys.C;
        viewConfigurationToolStripMenuItem.Size = new Size(285, 22);
        viewConfigurationToolStripMenuItem.Text = "View &Configuration Files...";
        viewConfigurationToolStripMenuItem.Click += viewConfigurationToolStripMenuItem_Click;
        // 
        // toolStripSeparator1
        // 
        toolStripSeparator1.Name = "toolStripSeparator1";
        toolStripSeparator1.Size = new Size(282, 6);
        // 
        // exitToolStripMenuItem
        // 
        exitToolStripMenuItem.Name = "exitToolStripMenuItem";
        exitToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.F4;
        exitToolStripMenuItem.Size = new Size(285, 22);
        exitToolStripMenuItem.Text = "E&xit";
        exitToolStripMenuItem.Click += exitToolStripMenuItem_Click;
        // 
        // operationToolStripMenuItem
        // 
        operationToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { inPlaceUpgradeToolStripMenuItem, newInstallationToolStripMenuItem, maintenanceReleaseToolStripMenuItem, keyRotationToolStripMenuItem });
        operationToolStripMenuItem.Name = "operationToolStripMenuItem";
        operationToolStripMenuItem.Size = new Size(106, 20);
        operationToolStripMenuItem.Text = "&Select Operation";
        // 
        // inPlaceUpgradeToolStripMenuItem
        // 
        inPlaceUpgradeToolStripMenuItem.Name = "inPlaceUpgradeToolStripMenuItem";
        inPlaceUpgradeToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.D1;
        inPlaceUpgradeToolStripMenuItem.Size = new Size(288, 22);
        inPlaceUpgradeToolStripMenuItem.Text = "&Upgrade Installation";
        inPlaceUpgradeToolStripMenuItem.Click += inPlaceUpgradeToolStripMenuItem_Click;
        // 
        // newInstallationToolStripMenuItem
        // 
        newInstallationToolStripMenuItem.Name = "newInstallationToolStripMenuItem";
        newInstallationToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.D2;
        newInstallationToolStripMenuItem.Size = new Size(288, 22);
        newInstallationToolStripMenuItem.Text = "&Sync for Side-by-Side Installation";
        newInstallationToolStripMenuItem.Click += newInstallationToolStripMenuItem_Click;
        // 
        // maintenanceReleaseToolStripMenuItem
        // 
        maintenanceReleaseToolStripMenuItem.Checked = true;
        maintenanceReleaseToolStripMenuItem.CheckState = CheckState.Checked;
        maintenanceReleaseToolStripMenuItem.Name = "maintenanceReleaseToolStripMenuItem";
        maintenanceReleaseToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.D3;
        maintenanceReleaseToolStripMenuItem.Size = new Size(288, 22);
        maintenanceReleaseToolStripMenuItem.Text = "Install &Maintenance Release";
        maintenanceReleaseToolStripMenuItem.Click += maintenanceReleaseToolStripMenuItem_Click;
        // 
        // keyRotationToolStripMenuItem
        // 
        keyRotationToolStripMenuItem.Name = "keyRotationToolStripMenuItem";
        keyRotationToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.D4;
        keyRotationToolStripMenuItem.Size = new Size(288, 22);
        keyRotationToolStripMenuItem.Text = "&Rotate System Encryption Keys";
        keyRotationToolStripMenuItem.Click += keyRotationToolStripMenuItem_Click;
        // 
        // helpToolStripMenuItem
        // 
        helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { userGuidesToolStripMenuItem, toolStripSeparator2, websiteToolStripMenuItem, supportSiteToolStripMenuItem, knowledgeBaseToolStripMenuItem, toolStripSeparator3, aboutToolStripMenuItem });
        helpToolStripMenuItem.Name = "helpToolStripMenuItem";
        helpToolStripMenuItem.Size = new Size(44, 20);
        helpToolStripMenuItem.Text = "&Help";
        // 
        // userGuidesToolStripMenuItem
        // 
        userGuidesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { userGuideToolStripMenuItem, adminGuideToolStripMenuItem, quickReferenceToolStripMenuItem });
        userGuidesToolStripMenuItem.Name = "userGuidesToolStripMenuItem";
        userGuidesToolStripMenuItem.Size = new Size(176, 22);
        userGuidesToolStripMenuItem.Text = "User &Guides";
        // 
        // userGuideToolStripMenuItem
        // 
        userGuideToolStripMenuItem.Name = "userGuideToolStripMenuItem";
        userGuideToolStripMenuItem.Size = new Size(181, 22);
        userGuideToolStripMenuItem.Text = "User Guide";
        userGuideToolStripMenuItem.Click += userGuideToolStripMenuItem_Click;
        // 
        // adminGuideToolStripMenuItem
        // 
        adminGuideToolStripMenuItem.Name = "adminGuideToolStripMenuItem";
        adminGuideToolStripMenuItem.Size = new Size(181, 22);
        adminGuideToolStripMenuItem.Text = "Administrator Guide";
        adminGuideToolStripMenuItem.Click += adminGuideToolStripMenuItem_Click;
        // 
        // quickReferenceToolStripMenuItem
        // 
        quickReferenceToolStripMenuItem.Name = "quickReferenceToolStripMenuItem";
        quickReferenceToolStripMenuItem.Size = new Size(181, 22);
        quickReferenceToolStripMenuItem.Text = "Quick Reference";
        quickReferenceToolStripMenuItem.Click += quickReferenceToolStripMenuItem_Click;
        // 
        // toolStripSeparator2
        // 
        toolStripSeparator2.Name = "toolStripSeparator2";
        toolStripSeparator2.Size = new Size(173, 6);
        // 
        // websiteToolStripMenuItem
        // 
        websiteToolStripMenuItem.Name = "websiteToolStripMenuItem";
        websiteToolStripMenuItem.Size = new Size(176, 22);
        websiteToolStripMenuItem.Text = "PelreZa &Website";
        websiteToolStripMenuItem.Click += websiteToolStripMenuItem_Click;
        // 
        // supportSiteToolStripMenuItem
        // 
        supportSiteToolStripMenuItem.Name = "supportSiteToolStripMenuItem";
        supportSiteToolStripMenuItem.Size = new Size(176, 22);
        supportSiteToolStripMenuItem.Text = "PelreZa &Support";
        supportSiteToolStripMenuItem.Click += supportSiteToolStripMenuItem_Click;
        // 
        // knowledgeBaseToolStripMenuItem
        // 
        knowledgeBaseToolStripMenuItem.Name = "knowledgeBaseToolStripMenuItem";
        knowledgeBaseToolStripMenuItem.Size = new Size(176, 22);
        knowledgeBaseToolStripMenuItem.Text = "&Knowledge Base";
        knowledgeBaseToolStripMenuItem.Click += knowledgeBaseToolStripMenuItem_Click;
        // 
        // toolStripSeparator3
        // 
        toolStripSeparator3.Name = "toolStripSeparator3";
        toolStripSeparator3.Size = new Size(173, 6);
        // 
        // aboutToolStripMenuItem
        // 
        aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
        aboutToolStripMenuItem.ShortcutKeys = Keys.F1;
        aboutToolStripMenuItem.Size = new Size(176, 22);
        aboutToolStripMenuItem.Text = "&About...";
        aboutToolStripMenuItem.Click += aboutToolStripMenuItem_Click;
        // 
        // FrmMain
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.White;
        ClientSize = new Size(1220, 570);
        Controls.Add(labelBuildDate);
        Controls.Add(groupBoxUpdateOptions);
        Controls.Add(groupBox1);
        Controls.Add(menuStrip1);
        Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        FormBorderStyle = FormBorderStyle.Fixed3D;
        Icon = (Icon)resources.GetObject("$this.Icon");
        MainMenuStrip = menuStrip1;
        Margin = new Padding(4);
        Name = "FrmMain";
        Text = "PelreZa Installation Manager";
        Load += frmMain_Load;
        groupBox1.ResumeLayout(false);
        groupBoxUpdateOptions.ResumeLayout(false);
        groupBoxUpdateOptions.PerformLayout();
        menuStrip1.ResumeLayout(false);
        menuStrip1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private Button btnOK;
    private Button buttonCancel;
    private GroupBox groupBox1;
    private ListBox listBoxLog;
    private Button btnCopy;
    private GroupBox groupBoxUpdateOptions;
    private Button buttonSelectCurrentProductionFolder;
    private TextBox textBoxCurrentProductionFolder;
    private Label label1;
    private Label labelBuildDate;
    private Button buttonSelectNewProductionFolder;
    private TextBox textBoxGenericOptionPath;
    private Label labelGenericOptionPath;
    private Label labelUpdateType;
    private CheckBox checkBoxPreview;
    private ToolTip toolTip1;
    private ProgressBar progressBar1;
    private Label labelProgress;
    private MenuStrip menuStrip1;
    private ToolStripMenuItem operationToolStripMenuItem;
    private ToolStripMenuItem inPlaceUpgradeToolStripMenuItem;
    private ToolStripMenuItem newInstallationToolStripMenuItem;
    private ToolStripMenuItem maintenanceReleaseToolStripMenuItem;
    private ToolStripMenuItem keyRotationToolStripMenuItem;
    private ToolStripMenuItem fileToolStripMenuItem;
    private ToolStripMenuItem viewConfigurationToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripMenuItem exitToolStripMenuItem;
    private TextBox textBoxDIsplayOperation;
    private ToolStripMenuItem helpToolStripMenuItem;
    private ToolStripMenuItem userGuidesToolStripMenuItem;
    private ToolStripMenuItem userGuideToolStripMenuItem;
    private ToolStripMenuItem adminGuideToolStripMenuItem;
    private ToolStripMenuItem quickReferenceToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripMenuItem websiteToolStripMenuItem;
    private ToolStripMenuItem supportSiteToolStripMenuItem;
    private ToolStripMenuItem knowledgeBaseToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripMenuItem aboutToolStripMenuItem;
}
