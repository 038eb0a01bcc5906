/*
 * Holds one task row's display data: identifier, name, details, status text, an optional icon, and
 * whether its checkbox is ticked and may be changed.
 */
using System.Drawing;

namespace SystemUpdateAppCore
{
    /// <summary>
    /// Represents an item in the task summary with an ID, task name, task info, and status.
    /// </summary>
    public class TaskSummaryItem
    {
        public string Id { get; set; }
        public string TaskName { get; set; }
        public string TaskInfo { get; set; }
        public string Status { get; set; }
        public bool Checked { get; set; } = false;

        public bool CheckboxUpdatable { get; set; } = true;

        public Image? Icon { get; set; }

        public TaskSummaryItem(string id, string taskName, string taskInfo, string status, bool checkboxUpdatable = true, Image? icon = null)
        {
            Id = id;
            TaskName = taskName;
            TaskInfo = taskInfo;
            Status = status;
            CheckboxUpdatable = checkboxUpdatable;
            Icon = icon;
        }

        /// <summary>
        /// Leaves Id, TaskName, TaskInfo and Status null until assigned; the checkbox flags keep
        /// their defaults of unchecked and updatable.
        /// </summary>
        public TaskSummaryItem()
        {
        }
    }

}
