/*
 * Copies a source folder tree into a destination folder on a BackgroundWorker while a progress bar
 * counts the files copied. Load checks that SrcPath and DestPath were set and starts a 50 ms
 * timer. The timer's single tick counts the files under the source to size the bar, then starts
 * the worker. The worker recurses through the tree and reports a running file count. Completion
 * sets the dialog result and closes the form, and UI updates go through Invoke when they are
 * called off the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Initializer
{
    public partial class FgProgressForm : Form
    {
        /// <summary>
        /// Delegate shapes used to re-run CloseWindow, EnableCancelButton and SetStatusText on the
        /// UI thread through Invoke.
        /// </summary>
        private delegate void CloseWindowCallback();
        private delegate void EnableButtonCallback(bool value);
        private delegate void SetTextCallback(string text);

        /// <summary>
        /// Running count of copied files; it is still 0 when Load copies it into the bar's Minimum,
        /// and it is incremented before each progress report.
        /// </summary>
        private int _index;
        private string _srcPath     = "";
        private string _destPath    = "";
       
        /// <summary>
        /// Write-only; both paths must be set to non-empty text before the form loads, or the
        /// dialog ends itself with Cancel.
        /// </summary>
        public string SrcPath
        {
            set { _srcPath = value; }
        }

        public string DestPath
        {
            set { _destPath = value; }
        }

        public FgProgressForm()
        {
            InitializeComponent();
        }

        private void FgProgressForm_Load(object sender, EventArgs e)
        {
            if (_srcPath == "" || _destPath == "")
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }

            FgCpyProgressBar.Minimum = _index;
            FgCpyTimer.Interval = 50;               // 0.05秒毎にコピーのバックグラウンドワーカーを開始する。
            FgCpyTimer.Start();
        }

        #region 導入データバックグラウンドコピーの処理

        /// <summary>
        /// Runs once: the timer is stopped first, so counting and the worker start happen a single
        /// time, after the form is already shown.
        /// </summary>
        private void FgCpyTimer_Tick(object sender, EventArgs e)
        {
            //FgCpyTimerを停止する。
            FgCpyTimer.Stop();

            // キャンセルボタンを貸す。
            EnableCancelButton(false);

            // ステータスのテキストを標示する。
            SetStatusText(Initializer.FILEGROUP_CPY_MSG);

            // プログレスバーの値の幅を決める。
            DirectoryInfo srcDir = new DirectoryInfo(_srcPath);
            // Maximum is the total file count of the whole tree, which matches the last value the
            // worker reports; e.g. 3 files at the top and 2 in one subfolder give 5, and a missing
            // source gives 0.
            FgCpyProgressBar.Maximum = srcDir.Exists ? GetFilesCountFromDirectory(srcDir) : 0;

            //バックグラウンドコピーのワーカーを走らせる。
            FgBgWorker.RunWorkerAsync(FgCpyProgressBar.Maximum);
        }

        /// <summary>
        /// Runs on the worker thread; a missing source copies nothing and completes without error.
        /// An exception thrown while copying ends up in e.Error.
        /// </summary>
        private void FgBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            DirectoryInfo dir = new DirectoryInfo(_srcPath);

            if ( dir.Exists )
            {
                CopyFilesFromDirectory(dir, worker);
            }
        }

        private void FgBgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The reported value is a file count, not a percentage, so it stays within the
            // 0..Maximum range set in the tick.
            FgCpyProgressBar.Value = e.ProgressPercentage;
        }

        private void FgBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
             // Any exception during the copy turns into Cancel; a normal finish gives OK.
             DialogResult = (e.Error != null) ? DialogResult.Cancel : DialogResult.OK;
            CloseWindow();
        }

        /// <summary>
        /// データフォルダ内ファイルの個数を取得する。
        /// </summary>
        /// <param name="dir">データフォルダのディレクトリ情報</param>
        /// <returns>データフォルダ内ファイルの個数</returns>
        private int GetFilesCountFromDirectory(DirectoryInfo dir)
        {
            int count = 0;

            // 下層ディレクトリのファイルの個数を再帰処理する。
            foreach (DirectoryInfo subdir in dir.GetDirectories())
            {
                count += GetFilesCountFromDirectory(subdir);
            }

            // ファイル個数を取得する。
            count += dir.GetFiles().Length;

            return count;
        }

        /// <summary>
        /// 同じなファイルフォルダのファイルをコピーする。
        /// </summary>
        /// <param name="dir">データフォルダのディレクトリ情報</param>
        /// <param name="bw">バックグラウンドワーカークラス</param>
        private void CopyFilesFromDirectory(DirectoryInfo dir, BackgroundWorker bw)
        {
            // 下層ディレクトリのファイルの個数を再帰処理する。
            foreach (DirectoryInfo subDir in dir.GetDirectories())
            {
                // サブフォルダ名を作ります。
                string subfolderName = subDir.FullName;
                // The target path is the source path with the _srcPath text replaced by _destPath;
                // e.g. source C:\a and destination D:\b turn C:\a\x into D:\b\x.
                subfolderName = subfolderName.Replace(_srcPath, _destPath);

                // サブフォルダを作ります。
                DirectoryInfo newSubDir = new DirectoryInfo(subfolderName);
                // Each subfolder is created before recursing, so the files copied into it have a
                // target folder; Create does nothing if the folder exists.
                newSubDir.Create();

                CopyFilesFromDirectory(subDir, bw);
            }

            foreach (FileInfo fi in dir.GetFiles())
            {
                // ファイル名を作る。
                string fileName = fi.FullName;
                // Same mapping as for subfolders; CopyTo with true overwrites an existing file.
                fileName = fileName.Replace(_srcPath, _destPath);

                // ファイルをコピーする。
                fi.CopyTo(fileName, true);

                // バックグラウンドワーカーのプログレスバーを増やす。
                bw.ReportProgress(++_index);
            }
        }

        /// <summary>
        ///  StatusLabelを標示する。
        /// </summary>
        /// <param name="text"></param>
        private void SetStatusText(string text)
        {
            //別スレッドからの呼び出しの場合
            if (this.InvokeRequired)
            {
                // Off the UI thread, Invoke re-runs this method on the UI thread and waits for it,
                // and there the else branch applies.
                SetTextCallback d = new SetTextCallback(SetStatusText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                StatusLabel.Text = text;
            }
        }
        /// <summary>
        /// キャンセルボタンをにぎる。
        /// </summary>
        /// <param name="value">true:キャンセルボタンを有効にする。 false:キャンセルボタンを無効にする。</param>
        private void EnableCancelButton(bool value)
        {
            //別スレッドからの呼び出しの場合
            if (this.InvokeRequired)
            {
                EnableButtonCallback d = new EnableButtonCallback(EnableCancelButton);
                this.Invoke(d, new object[] {value});
            }
            else
            {
                NonOKButton.Enabled = value;
            }
        }
        /// <summary>
        /// ダイアログを閉じる。
        /// </summary>
        private void CloseWindow()
        {
            //別スレッドからの呼び出しの場合
            if (this.InvokeRequired)
            {
                CloseWindowCallback d = new CloseWindowCallback(CloseWindow);
                this.Invoke(d);
            }
            else
            {
                this.Close();
            }
        }

        #endregion
    }
}
