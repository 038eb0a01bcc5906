/*
 * Lists the tasks an operation will run (name, details, status, ticked or not) and asks the user
 * to confirm: OK runs them, Cancel stops. Ticks change only on rows marked updatable.
 */
namespace SystemUpdateAppCore
{
    public class TaskSummaryDialog : Form
    {
        public TaskSummaryDialog(List<TaskSummaryItem> items)
        {
            Text = "Task Summary";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 320);
            MinimizeBox = false;

            var listView = new ListView
            {
                View = View.Details,
                CheckBoxes = true,
                FullRowSelect = true,
                Location = new Point(12, 12),
                Size = new Size(736, 256),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            listView.Columns.Add("Task", 160);
            listView.Columns.Add("Details", 460);
            listView.Columns.Add("Status", 100);
            foreach (var item in items)
                listView.Items.Add(new ListViewItem(new[] { item.TaskName, item.TaskInfo, item.Status }) { Checked = item.Checked, Tag = item });
            listView.ItemCheck += (s, e) =>
            {
                var item = (TaskSummaryItem)listView.Items[e.Index].Tag;
                if (!item.CheckboxUpdatable)
                    e.NewValue = e.CurrentValue;
                item.Checked = e.NewValue == CheckState.Checked;
            };

            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(592, 282), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(673, 282), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Controls.Add(listView);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }
    }
}
