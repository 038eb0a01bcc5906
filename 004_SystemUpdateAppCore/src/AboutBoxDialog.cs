/*
 * The About box of the Help menu: product name, version, build date and the vendor's site.
 */
using System.Reflection;
using ConfigurationManagementLib;

namespace SystemUpdateAppCore
{
    public class AboutBoxDialog : Form
    {
        public AboutBoxDialog()
        {
            Text = "About PelreZa Installation Manager";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 170);

            var label = new Label
            {
                Location = new Point(16, 16),
                Size = new Size(388, 100),
                Text = "PelreZa Installation Manager\n\n" +
                       $"Version {Assembly.GetExecutingAssembly().GetName().Version}\n" +
                       $"{Util.GetDisplayBuildDate()}\n" +
                       "https://www.vendor.example"
            };
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(324, 128) };
            Controls.Add(label);
            Controls.Add(buttonOk);
            AcceptButton = buttonOk;
            CancelButton = buttonOk;
        }
    }
}
