using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// The log files a server writes in its folder (_logPath), newest first. Open shows the
    /// selected file. With _runLogFinder unset the folder is not searched and the list stays empty.
    /// </summary>
    public class LogFileListView : MceListViewWithResultNode
    {
        protected string _logPath = "";
        protected bool _runLogFinder;

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            Columns[0].Title = "Name";
            Columns[0].SetWidth(250);
            Columns.Add(new MmcListViewColumn("Size", 100, MmcListViewColumnFormat.Right));
            Columns.Add(new MmcListViewColumn("Modified", 150));
            Mode = MmcListViewMode.Report;
            ActionsPaneItems.Add(new Action("Open", "Shows the selected log file.", -1, "Open"));
            ((ScopeNodeEx)ScopeNode).Refresh += OnNodeRefresh;
            FindLogFiles();
        }

        protected override void OnShutdown(SyncStatus status)
        {
            ((ScopeNodeEx)ScopeNode).Refresh -= OnNodeRefresh;
            base.OnShutdown(status);
        }

        private void OnNodeRefresh(object sender, EventArgs e)
        {
            FindLogFiles();
        }

        private void FindLogFiles()
        {
            ResultNodes.Clear();
            if (!_runLogFinder || !Directory.Exists(_logPath))
            {
                return;
            }
            FileInfo[] files = new DirectoryInfo(_logPath).GetFiles();
            Array.Sort(files, (a, b) => b.LastWriteTime.CompareTo(a.LastWriteTime));
            foreach (FileInfo file in files)
            {
                LogFileNode node = new LogFileNode(file.FullName);
                node.DisplayName = file.Name;
                node.SubItemDisplayNames.Add(GlobalUtil.GetFormattedFileSize(file.Length));
                node.SubItemDisplayNames.Add(file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                ResultNodes.Add(node);
            }
        }

        protected override void OnAction(Action action, AsyncStatus status)
        {
            if ((string)action.Tag == "Open" && SelectedNodes.Count > 0)
            {
                string path = ((LogFileNode)SelectedNodes[0]).GetKey();
                using (LogFileForm form = new LogFileForm(path))
                {
                    SnapIn.Console.ShowDialog(form);
                }
            }
        }
    }

    /// <summary>A row of the log file list; its key is the file's path.</summary>
    public class LogFileNode : ResultNodeEx
    {
        private readonly string _path;

        public LogFileNode(string path)
        {
            _path = path;
        }

        public override string GetKey()
        {
            return _path;
        }
    }

    /// <summary>A log file's text, read while the server may still be writing it.</summary>
    public class LogFileForm : Form
    {
        private readonly TextBox _text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9) };

        public LogFileForm(string path)
        {
            Text = Path.GetFileName(path);
            Size = new Size(900, 600);
            StartPosition = FormStartPosition.CenterParent;
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                _text.Text = reader.ReadToEnd();
            }
            Button close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Controls.Add(_text);
            Controls.Add(close);
            CancelButton = close;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _text.Select(0, 0);
        }

        public string LogText
        {
            get { return _text.Text; }
        }
    }
}
