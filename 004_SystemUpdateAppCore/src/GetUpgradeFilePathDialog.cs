/*
 * A modal Windows Forms dialog that collects an upgrade package source and, for zip and URL
 * sources, a destination folder. Choosing a radio button runs UpdateSourceInputUi. That clears the
 * source box and swaps its placeholder, then hides the destination row for a folder or fills it
 * with a fresh temporary path for a zip or URL. The browse buttons open pickers that write into
 * those text boxes. ButtonOK_Click checks the text for the chosen type and only then copies it
 * into the public properties. Callers should read UpgradeSourcePath, DestinationFolderPath and
 * SelectedSourceType only after ShowDialog returns OK; on Cancel they keep their defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace SystemUpdateAppCore
{
  /// <summary>
  /// Dialog for selecting upgrade package source and destination.
  /// </summary>
  public class GetUpgradeFilePathDialog : Form
  {
    /// <summary>
    /// These are the texts shown when the source or destination box is empty; UpdateSourceInputUi
    /// swaps the source placeholder to match the source type.
    /// </summary>
    private const string ValidationErrorTitle = "Validation Error";
    private const string FolderPlaceholder = "Select folder containing upgrade...";
    private const string ZipPlaceholder = "Select zip file...";
    private const string UrlPlaceholder = "Enter URL to zip file...";
    private const string DestinationPlaceholder = "(Auto-generated temporary location)";
    private const string FolderValidationMessage = "Please select a valid folder.";
    private const string ZipValidationMessage = "Please select a valid zip file.";
    private const string UrlValidationMessage = "Please enter a valid URL.";
    private const string ZipFileDialogFilter = "Zip files (*.zip)|*.zip|All files (*.*)|*.*";

    /// <summary>
    /// Owns the tooltip component and is disposed in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupBoxSourceType;
    private System.Windows.Forms.RadioButton radioButtonFolder;
    private System.Windows.Forms.RadioButton radioButtonZip;
    private System.Windows.Forms.RadioButton radioButtonUrl;
    private System.Windows.Forms.Label labelSource;
    private System.Windows.Forms.TextBox textBoxSource;
    private System.Windows.Forms.Button buttonBrowseSource;
    private System.Windows.Forms.Label labelDestination;
    private System.Windows.Forms.TextBox textBoxDestination;
    private System.Windows.Forms.Button buttonBrowseDestination;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.ToolTip toolTip1;

    /// <summary>
    /// Gets the selected upgrade source path (folder, file, or URL).
    /// </summary>
    public string UpgradeSourcePath { get; private set; }

    /// <summary>
    /// Gets the selected destination folder path.
    /// </summary>
    public string DestinationFolderPath { get; private set; }

    /// <summary>
    /// Gets the type of source selected (folder, zip, or URL).
    /// </summary>
    public SourceType SelectedSourceType { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="GetUpgradeFilePathDialog"/> class.
    /// </summary>
    public GetUpgradeFilePathDialog()
        : this("Select Package Source")
    {
    }

    /// <param name="dialogTitle">The title of the dialog.</param>
    public GetUpgradeFilePathDialog(string dialogTitle)
    {
      // User painting with double buffering draws the form in one off-screen pass, and
      // ResizeRedraw below repaints the whole client area on each resize rather than only the
      // newly exposed strip.
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle(ControlStyles.ResizeRedraw, true);
      // The controls exist only after InitializeComponent, so every line below that touches them
      // must follow it; the title set next replaces the designer's own Text.
      InitializeComponent();
      Text = dialogTitle;
      if (!WinFormsCompat.IsMono)
        HookDpiChanged();
      void HookDpiChanged() =>
        DpiChanged += Dialog_DpiChanged;
      // Folder is selected before the CheckedChanged handlers are attached, so no handler fires
      // here and UpdateSourceInputUi is called once by hand to put the form into folder mode.
      radioButtonFolder.Checked = true;
      textBoxSource.PlaceholderText = FolderPlaceholder;
      textBoxDestination.PlaceholderText = DestinationPlaceholder;
      UpdateSourceInputUi();
      // Each change of source type reruns UpdateSourceInputUi, which clears the source text and,
      // for zip and URL, makes a new temporary destination, so anything typed or browsed is lost
      // when the type changes.
      radioButtonFolder.CheckedChanged += (s, e) => UpdateSourceInputUi();
      radioButtonZip.CheckedChanged += (s, e) => UpdateSourceInputUi();
      radioButtonUrl.CheckedChanged += (s, e) => UpdateSourceInputUi();
      buttonBrowseSource.Click += ButtonBrowseSource_Click;
      buttonBrowseDestination.Click += ButtonBrowseDestination_Click;
      buttonOK.Click += ButtonOK_Click;
      // Cancel closes without setting the public properties.
      buttonCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
    }
    private void Dialog_DpiChanged(object sender, DpiChangedEventArgs e)
    {
      // Layout is suspended while the form and all its children are invalidated, then resumed with
      // an immediate layout pass so the controls are placed again for the new DPI.
      SuspendLayout();
      Invalidate(true);  // Force full rebuild
      ResumeLayout(true);
    }
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
      e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
    }

    /// <summary>
    /// Sets enabled state, placeholder and destination visibility for whichever radio button is
    /// checked; once the constructor has run one of them is always checked, so one branch always
    /// applies.
    /// </summary>
    private void UpdateSourceInputUi()
    {
      if (radioButtonFolder.Checked)
      {
        textBoxSource.Enabled = true;
        buttonBrowseSource.Enabled = true;
        textBoxSource.Text = string.Empty;
        textBoxSource.PlaceholderText = FolderPlaceholder;
        // Hide destination for Folder
        labelDestination.Visible = false;
        textBoxDestination.Visible = false;
        buttonBrowseDestination.Visible = false;
        // Clearing the hidden destination keeps a stale temp path from carrying over; in folder
        // mode OK takes the destination from the source instead.
        textBoxDestination.Text = string.Empty;
      }
      else if (radioButtonZip.Checked)
      {
        textBoxSource.Enabled = true;
        buttonBrowseSource.Enabled = true;
        textBoxSource.Text = string.Empty;
        textBoxSource.PlaceholderText = ZipPlaceholder;
        // Show destination for Zip with auto-generated temp, but still allow manual selection
        labelDestination.Visible = true;
        textBoxDestination.Visible = true;
        buttonBrowseDestination.Visible = true;
        // A new GUID is drawn on every call, so switching from Zip to URL and back gives a
        // different folder each time.
        GenerateTempDestination("Zip");
        textBoxDestination.Enabled = false; // Read-only but clickable for browse
        textBoxDestination.ReadOnly = true;
        buttonBrowseDestination.Enabled = true;
      }
      else if (radioButtonUrl.Checked)
      {
        textBoxSource.Enabled = true;
        buttonBrowseSource.Enabled = false; // No browse for URL—no check button
        textBoxSource.Text = string.Empty;
        textBoxSource.PlaceholderText = UrlPlaceholder;
        // Show destination for URL with auto-generated temp, but still allow manual selection
        labelDestination.Visible = true;
        textBoxDestination.Visible = true;
        buttonBrowseDestination.Visible = true;
        GenerateTempDestination("Url");
        // As with zip, the destination can be changed only through the browse button, never by
        // typing.
        textBoxDestination.Enabled = false;
        textBoxDestination.ReadOnly = true;
        buttonBrowseDestination.Enabled = true;
      }
    }

    /// <summary>
    /// Builds a unique path but creates no folder. For example, with a temp path of C:\Temp\ and
    /// type "Zip", the result is C:\Temp\PackageExtraction_Zip_ followed by 32 hex digits, because
    /// the N format drops the GUID's hyphens.
    /// </summary>
    private void GenerateTempDestination(string sourceTypeName)
    {
      string tempBase = Path.Combine(Path.GetTempPath(), $"PackageExtraction_{sourceTypeName}_{Guid.NewGuid():N}");
      textBoxDestination.Text = tempBase;
    }

    private void ButtonBrowseSource_Click(object sender, EventArgs e)
    {
      if (radioButtonFolder.Checked)
      {
        // In folder mode the destination row is hidden, and copying the chosen path into it
        // matches the rule in ButtonOK_Click, where the destination equals the source.
        using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
        {
          if (folderDialog.ShowDialog() == DialogResult.OK)
          {
            textBoxSource.Text = folderDialog.SelectedPath;
            textBoxDestination.Text = folderDialog.SelectedPath;
          }
        }
      }
      else if (radioButtonZip.Checked)
      {
        using (OpenFileDialog fileDialog = new OpenFileDialog())
        {
          // The filter only sets the picker's default to .zip; the user can still switch to All
          // files and pick any file, which ButtonOK_Click accepts as long as it exists.
          fileDialog.Filter = ZipFileDialogFilter;
          if (fileDialog.ShowDialog() == DialogResult.OK)
          {
            textBoxSource.Text = fileDialog.FileName;
          }
        }
      }
      else if (radioButtonUrl.Checked)
      {
        // Tests reachability on demand through ConfigurationManagementLib.Util.UrlExists and only
        // reports the result; nothing is stored, and the check on OK does not repeat this test.
        string url = textBoxSource.Text;
        if (string.IsNullOrWhiteSpace(url))
        {
          MessageBox.Show("Please enter a URL to check.", ValidationErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }
        bool exists = ConfigurationManagementLib.Util.UrlExists(url);
        if (exists)
        {
          MessageBox.Show("URL is valid and reachable.", "URL Check", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        else
        {
          MessageBox.Show("URL is not reachable or does not exist.", "URL Check", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    private void ButtonBrowseDestination_Click(object sender, EventArgs e)
    {
      using (var dialog = new FolderBrowserDialog()
      {
        Description = "Select custom destination folder (overrides auto-generated path)",
        ShowNewFolderButton = true
      })
      {
        if (!string.IsNullOrWhiteSpace(textBoxDestination.Text) && Directory.Exists(Path.GetDirectoryName(textBoxDestination.Text)))
        {
          dialog.SelectedPath = Path.GetDirectoryName(textBoxDestination.Text);
        }
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          textBoxDestination.Text = dialog.SelectedPath;
        }
      }
    }

    /// <summary>
    /// Checks the source for the checked type; on failure it shows a warning and returns, leaving
    /// the dialog open and the properties unchanged. Only after a branch passes are the three
    /// properties set and the result OK.
    /// </summary>
    private void ButtonOK_Click(object sender, EventArgs e)
    {
      if (radioButtonFolder.Checked)
      {
        if (string.IsNullOrWhiteSpace(textBoxSource.Text) || !Directory.Exists(textBoxSource.Text))
        {
          MessageBox.Show(FolderValidationMessage, ValidationErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }
        SelectedSourceType = SourceType.Folder;
        UpgradeSourcePath = textBoxSource.Text;
        DestinationFolderPath = textBoxSource.Text; // Same as source for folder
      }
      else if (radioButtonZip.Checked)
      {
        // Only the file's existence is checked, not its extension or contents.
        if (string.IsNullOrWhiteSpace(textBoxSource.Text) || !File.Exists(textBoxSource.Text))
        {
          MessageBox.Show(ZipValidationMessage, ValidationErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }
        SelectedSourceType = SourceType.Zip;
        UpgradeSourcePath = textBoxSource.Text;
        DestinationFolderPath = textBoxDestination.Text; // Use textbox (may be custom or auto)
      }
      else if (radioButtonUrl.Checked)
      {
        // Requires a well-formed absolute URI, so a full address with a scheme passes while a
        // relative path or a bare host name fails; reachability is not tested here.
        if (string.IsNullOrWhiteSpace(textBoxSource.Text) || !Uri.IsWellFormedUriString(textBoxSource.Text, UriKind.Absolute))
        {
          MessageBox.Show(UrlValidationMessage, ValidationErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }
        SelectedSourceType = SourceType.Url;
        UpgradeSourcePath = textBoxSource.Text;
        DestinationFolderPath = textBoxDestination.Text; // Use textbox (may be custom or auto)
      }
      // This point is reached only when the checked branch passed its check.
      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // components holds the tooltip; the controls added to Controls are disposed by the base
      // Form.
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
      this.components = new System.ComponentModel.Container();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.radioButtonFolder = new System.Windows.Forms.RadioButton();
      this.radioButtonZip = new System.Windows.Forms.RadioButton();
      this.radioButtonUrl = new System.Windows.Forms.RadioButton();
      this.textBoxSource = new System.Windows.Forms.TextBox();
      this.buttonBrowseSource = new System.Windows.Forms.Button();
      this.textBoxDestination = new System.Windows.Forms.TextBox();
      this.buttonBrowseDestination = new System.Windows.Forms.Button();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.groupBoxSourceType = new System.Windows.Forms.GroupBox();
      this.labelSource = new System.Windows.Forms.Label();
      this.labelDestination = new System.Windows.Forms.Label();
      this.groupBoxSourceType.SuspendLayout();
      this.SuspendLayout();
      // 
      // radioButtonFolder
      // 
      this.radioButtonFolder.AutoSize = true;
      this.radioButtonFolder.Location = new System.Drawing.Point(11, 28);
      this.radioButtonFolder.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.radioButtonFolder.Name = "radioButtonFolder";
      this.radioButtonFolder.Size = new System.Drawing.Size(58, 19);
      this.radioButtonFolder.TabIndex = 0;
      this.radioButtonFolder.TabStop = true;
      this.radioButtonFolder.Text = "Folder";
      this.toolTip1.SetToolTip(this.radioButtonFolder, "Select a folder as the upgrade source");
      this.radioButtonFolder.UseVisualStyleBackColor = true;
      // 
      // radioButtonZip
      // 
      this.radioButtonZip.AutoSize = true;
      this.radioButtonZip.Location = new System.Drawing.Point(116, 28);
      this.radioButtonZip.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.radioButtonZip.Name = "radioButtonZip";
      this.radioButtonZip.Size = new System.Drawing.Size(63, 19);
      this.radioButtonZip.TabIndex = 1;
      this.radioButtonZip.TabStop = true;
      this.radioButtonZip.Text = "Zip File";
      this.toolTip1.SetToolTip(this.radioButtonZip, "Select a zip file as the upgrade source");
      this.radioButtonZip.UseVisualStyleBackColor = true;
      // 
      // radioButtonUrl
      // 
      this.radioButtonUrl.AutoSize = true;
      this.radioButtonUrl.Location = new System.Drawing.Point(234, 28);
      this.radioButtonUrl.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.radioButtonUrl.Name = "radioButtonUrl";
      this.radioButtonUrl.Size = new System.Drawing.Size(46, 19);
      this.radioButtonUrl.TabIndex = 2;
      this.radioButtonUrl.TabStop = true;
      this.radioButtonUrl.Text = "URL";
      this.toolTip1.SetToolTip(this.radioButtonUrl, "Specify a URL as the upgrade source");
      this.radioButtonUrl.UseVisualStyleBackColor = true;
      // 
      // textBoxSource
      // 
      this.textBoxSource.Location = new System.Drawing.Point(172, 91);
      this.textBoxSource.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.textBoxSource.Name = "textBoxSource";
      this.textBoxSource.Size = new System.Drawing.Size(796, 23);
      this.textBoxSource.TabIndex = 2;
      this.toolTip1.SetToolTip(this.textBoxSource, "Enter or browse for the source file, folder, or URL");
      // 
      // buttonBrowseSource
      // 
      this.buttonBrowseSource.Location = new System.Drawing.Point(985, 86);
      this.buttonBrowseSource.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.buttonBrowseSource.Name = "buttonBrowseSource";
      this.buttonBrowseSource.Size = new System.Drawing.Size(88, 26);
      this.buttonBrowseSource.TabIndex = 3;
      this.buttonBrowseSource.Text = "Browse...";
      this.toolTip1.SetToolTip(this.buttonBrowseSource, "Browse for the source file or folder");
      this.buttonBrowseSource.UseVisualStyleBackColor = true;
      // 
      // textBoxDestination
      // 
      this.textBoxDestination.Location = new System.Drawing.Point(172, 115);
      this.textBoxDestination.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.textBoxDestination.Name = "textBoxDestination";
      this.textBoxDestination.Size = new System.Drawing.Size(798, 23);
      this.textBoxDestination.TabIndex = 5;
      this.toolTip1.SetToolTip(this.textBoxDestination, "Enter or browse for the destination folder");
      // 
      // buttonBrowseDestination
      // 
      this.buttonBrowseDestination.Location = new System.Drawing.Point(985, 113);
      this.buttonBrowseDestination.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.buttonBrowseDestination.Name = "buttonBrowseDestination";
      this.buttonBrowseDestination.Size = new System.Drawing.Size(88, 26);
      this.buttonBrowseDestination.TabIndex = 6;
      this.buttonBrowseDestination.Text = "Browse...";
      this.toolTip1.SetToolTip(this.buttonBrowseDestination, "Browse for the destination folder");
      this.buttonBrowseDestination.UseVisualStyleBackColor = true;
      // 
      // buttonOK
      // 
      this.buttonOK.Location = new System.Drawing.Point(548, 152);
      this.buttonOK.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.Size = new System.Drawing.Size(88, 26);
      this.buttonOK.TabIndex = 7;
      this.buttonOK.Text = "OK";
      this.toolTip1.SetToolTip(this.buttonOK, "Accept and use the selected source and destination");
      this.buttonOK.UseVisualStyleBackColor = true;
      // 
      // buttonCancel
      // 
      this.buttonCancel.Location = new System.Drawing.Point(453, 152);
      this.buttonCancel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(88, 26);
      this.buttonCancel.TabIndex = 8;
      this.buttonCancel.Text = "Cancel";
      this.toolTip1.SetToolTip(this.buttonCancel, "Cancel and close this dialog");
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // groupBoxSourceType
      // 
      this.groupBoxSourceType.Controls.Add(this.radioButtonFolder);
      this.groupBoxSourceType.Controls.Add(this.radioButtonZip);
      this.groupBoxSourceType.Controls.Add(this.radioButtonUrl);
      this.groupBoxSourceType.Location = new System.Drawing.Point(24, 13);
      this.groupBoxSourceType.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.groupBoxSourceType.Name = "groupBoxSourceType";
      this.groupBoxSourceType.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.groupBoxSourceType.Size = new System.Drawing.Size(350, 56);
      this.groupBoxSourceType.TabIndex = 0;
      this.groupBoxSourceType.TabStop = false;
      this.groupBoxSourceType.Text = "Select Source Type";
      // 
      // labelSource
      // 
      this.labelSource.AutoSize = true;
      this.labelSource.Location = new System.Drawing.Point(26, 91);
      this.labelSource.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.labelSource.Name = "labelSource";
      this.labelSource.Size = new System.Drawing.Size(128, 15);
      this.labelSource.TabIndex = 1;
      this.labelSource.Text = "Source (file/folder/url):";
      // 
      // labelDestination
      // 
      this.labelDestination.AutoSize = true;
      this.labelDestination.Location = new System.Drawing.Point(26, 117);
      this.labelDestination.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.labelDestination.Name = "labelDestination";
      this.labelDestination.Size = new System.Drawing.Size(90, 15);
      this.labelDestination.TabIndex = 4;
      this.labelDestination.Text = "Package Folder:";
      // 
      // GetUpgradeFilePathDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1084, 196);
      this.Controls.Add(this.groupBoxSourceType);
      this.Controls.Add(this.labelSource);
      this.Controls.Add(this.textBoxSource);
      this.Controls.Add(this.buttonBrowseSource);
      this.Controls.Add(this.labelDestination);
      this.Controls.Add(this.textBoxDestination);
      this.Controls.Add(this.buttonBrowseDestination);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.buttonCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.Name = "GetUpgradeFilePathDialog";
      this.Text = "Select Upgrade Source and Destination";
      this.groupBoxSourceType.ResumeLayout(false);
      this.groupBoxSourceType.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
    /// <summary>
    /// Nested in the dialog, so callers write GetUpgradeFilePathDialog.SourceType; Folder, as value
    /// 0, is also what SelectedSourceType holds before OK succeeds.
    /// </summary>
    public enum SourceType
    {
      Folder,
      Zip,
      Url
    }
  }
}
