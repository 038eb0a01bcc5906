/*
 * Shows log lines in the main window's list box, each drawn in its level's colour and formatted
 * with the format given: {0} time, {1} level, {8} message ({2}-{7}: date, thread, machine, user,
 * process, time of day). CopyToClipboard copies every line.
 */
using System.Text;

namespace SystemUpdateAppCore
{
    public class ListBoxLog
    {
        public enum Level
        {
            Critical,
            Error,
            Warning,
            Info,
            Verbose,
            Debug
        }

        private readonly ListBox _listBox;
        private readonly string _messageFormat;

        public ListBoxLog(ListBox listBox, string messageFormat)
        {
            _listBox = listBox;
            _messageFormat = messageFormat;
            _listBox.DrawMode = DrawMode.OwnerDrawFixed;
            _listBox.DrawItem += DrawItem;
        }

        public void Log(Level level, string message)
        {
            var now = DateTime.Now;
            string text = string.Format(_messageFormat, now.ToString("HH:mm:ss.fff"), level, now.ToShortDateString(),
                Environment.CurrentManagedThreadId, Environment.MachineName, Environment.UserName,
                System.Diagnostics.Process.GetCurrentProcess().Id, now.ToLongTimeString(), message);
            _listBox.Items.Add(new Entry(level, text));
            _listBox.TopIndex = _listBox.Items.Count - 1;
        }

        public void CopyToClipboard()
        {
            var text = new StringBuilder();
            foreach (Entry entry in _listBox.Items)
                text.AppendLine(entry.Text);
            if (text.Length > 0)
                Clipboard.SetText(text.ToString());
        }

        private void DrawItem(object? sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0 || e.Index >= _listBox.Items.Count)
                return;
            var entry = (Entry)_listBox.Items[e.Index];
            Color color = entry.Level switch
            {
                Level.Critical => Color.DarkRed,
                Level.Error => Color.Red,
                Level.Warning => Color.DarkOrange,
                Level.Verbose => Color.DimGray,
                Level.Debug => Color.Gray,
                _ => Color.Black
            };
            if ((e.State & DrawItemState.Selected) != 0)
                color = SystemColors.HighlightText;
            using (var brush = new SolidBrush(color))
                e.Graphics.DrawString(entry.Text, e.Font, brush, e.Bounds.Location);
        }

        private sealed class Entry
        {
            public Entry(Level level, string text)
            {
                Level = level;
                Text = text;
            }

            public Level Level { get; }
            public string Text { get; }
            public override string ToString() => Text;
        }
    }
}
