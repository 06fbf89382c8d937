using System;
using System.Windows.Forms;

namespace Initializer
{
    /// <summary>
    /// Entry point; MainForm is the menu that opens each manager screen as a modal dialog.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Visual styles must be enabled before any window is created, so these calls come
            // before Application.Run.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The message loop runs until MainForm closes, which ends the application. The
            // installer starts the silent set-up, FinalizerForm, with /finalize.
            Application.Run(args.Length > 0 && args[0] == "/finalize" ? (Form)new FinalizerForm() : new MainForm());
        }
    }
}
