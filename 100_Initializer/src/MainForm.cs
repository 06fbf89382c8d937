/*
 * Shows a menu of four maintenance tasks as radio buttons and, when OK is pressed, opens the
 * matching screen as a modal dialog. The menu stays open behind each dialog, so when a screen
 * closes the user is back here and can choose again; only the exit button, which is also the
 * form's Cancel button, closes it.
 */
using System;
using System.Windows.Forms;

namespace Initializer
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// コンストラクタ処理
        /// </summary>
        public MainForm() {
            InitializeComponent();
        }

        /// <summary>
        /// OKボタンのクッリクイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKButton_Click(object sender, EventArgs e) {
            // OK does not close the menu; it only runs the chosen task and returns once that
            // screen's dialog is closed.
            RunSelectedMenu();
        }

        /// <summary>
        /// 終了ボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NonOKButton_Click(object sender, EventArgs e) {
            // 画面終了処理
            this.Close();
        }

        /// <summary>
        /// 選択されたメニュー処理を実行する
        /// </summary>
        private void RunSelectedMenu() {

            // The radios are tested in this order, and the final else opens the file group screen
            // both when its radio is checked and when none of the four is checked.
            if (InitDBRadio.Checked) {

                // 初期化マネージャ画面を起動する
                RunInitDBManager();

            } else if (updateDBRadio.Checked) {

                // 更新マネージャ画面を起動する
                RunUpdateDBManager();

            }else if (ConnStrRadio.Checked) {

                // コネクション文字列管理マネージャ画面を起動する
                RunConnStringManager();

            } else {

                // ファイルグループ管理マネージャ画面を起動する
                RunFileGroupManager();
            }

        }

        /// <summary>
        /// 初期化マネージャ画面を起動する
        /// </summary>
        private void RunInitDBManager() {

            // 初期化画面オブジェクトをインスタンス化
            InitializerForm frm = new InitializerForm();

            // 初期化画面を表示する
            frm.ShowDialog();

        }


        /// <summary>
        /// 更新マネージャ画面を起動する
        /// </summary>
        private void RunUpdateDBManager() {
            // 更新画面オブジェクトをインスタンス化
            UpdatorForm frm = new UpdatorForm();

            // 更新画面を表示する
            frm.ShowDialog();

        }


        /// <summary>
        /// コネクション文字列管理マネージャ画面を起動する
        /// </summary>
        private void RunConnStringManager() {

            // データベース接続情報入力画面オブジェクトのインスタンス化
            ConnStringForm frm = new ConnStringForm();

            // データベース接続情報入力画面の表示
            frm.ShowDialog();

        }

        /// <summary>
        /// ファイルグループ管理マネージャ画面を起動する
        /// </summary>
        private void RunFileGroupManager() {

            // ファイルグループ情報入力画面オブジェクトのインスタンス化
            FileGroupForm frm = new FileGroupForm();

            // ファイルグループ情報入力画面の表示
            frm.ShowDialog();

        }
    }
}
