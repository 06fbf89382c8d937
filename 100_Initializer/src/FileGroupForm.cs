/*
 * Lists mailbox and filebox file groups in two list views and lets the user add, edit or remove
 * them through a FileGroupManager that this form owns. On load it builds a connection string from
 * the saved database settings, hands it to the manager, then fills both views from the manager's
 * Mailboxes and Fileboxes lists. Add and edit open a FileGroupInputForm that receives this same
 * manager instance, so the dialog works on the form's own data, while remove asks for confirmation
 * and calls the manager directly. After a successful change a notice is shown and both views are
 * cleared and rebuilt from a fresh load.
 */
using Initializer;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Initializer
{
    public partial class FileGroupForm : Form
    {
        // ファイルグループ管理クラス
        private FileGroupManager _fgm = new FileGroupManager();

        /// <summary>
        /// コンストラクタ処理
        /// </summary>
        public FileGroupForm() {
            // InitializeComponent hooks the Load event to FileGroupForm_Load, so the database read
            // happens when the form is first shown, not during construction.
            InitializeComponent();
        }

        /// <summary>
        /// フォーム初期時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileGroupForm_Load(object sender, EventArgs e) {

            // データベース操作先情報の生成
            DBConnStr connStr = new DBConnStr();
            // Stays empty unless the saved connection settings load, and it is only used inside
            // the branch below.
            string connString = "";

            // コネクション情報を読み込んでプロパティ情報を設定する
            if (connStr.LoadDatabaseConnectionString()) {

                // CONNSTR_03 takes four placeholders filled in this order: server, database, user
                // id, password. When loading the settings fails, the manager's ConnectionString is
                // left as it was, but BindData below still runs.
                connString = string.Format(Initializer.CONNSTR_03,
                    connStr.Server,
                    connStr.Database,
                    connStr.Uid,
                    connStr.Pwd
                );

                // コネクション情報をｍｇｒクラスへ引き継ぐ
                _fgm.ConnectionString = connString;

            }
            // LVにデータを表示させる
            BindData();
        }


        /// <summary>
        /// データを初期化する
        /// </summary>
        private void ResetData() {

            // メールボックスのデータをクリアする
            _fgm.Mailboxes.RemoveRange(0, _fgm.Mailboxes.Count);
            // RemoveRange(0, Count) empties the list and does nothing harmful when it is already
            // empty, since a count of 0 removes no entries.
            MailboxListView.Items.Clear();

            // ファイルボックスのデータをクリアする
            _fgm.Fileboxes.RemoveRange(0, _fgm.Fileboxes.Count);
            // BindData only appends rows, so both views must be cleared before a reload or every
            // row would appear twice.
            FileboxListView.Items.Clear();

        }

        /// <summary>
        /// LVにデータをバインドする
        /// </summary>
        private void BindData() {

            // ファイルグループデータの読込
            if (_fgm.LoadFileGroup()) {

                // メールボックスデータを表示させる
                foreach (var fg in _fgm.Mailboxes) {

                    // アイテムの生成
                    var item = new ListViewItem(fg.Id);
                    item.SubItems.Add(fg.Path);
                    // Rows are added in the order of Mailboxes, so row index 2 refers to
                    // Mailboxes[2]; the edit dialog relies on this when it receives the focused
                    // row's index as SelectedIndex.
                    item.SubItems.Add(fg.Weight);

                    // リストビューに追加
                    MailboxListView.Items.Add(item);

                }

                // ファイルボックスデータを表示させる
                foreach (var fg in _fgm.Fileboxes) {

                    // アイテムの生成
                    var item = new ListViewItem(fg.Id);
                    // Sub-items must follow the designer's column order Id, Path, Weight; the item
                    // text is the Id, which RemoveFileGroup later parses back into a Guid.
                    item.SubItems.Add(fg.Path);
                    item.SubItems.Add(fg.Weight);

                    // リストビューに追加
                    FileboxListView.Items.Add(item);

                }

            }
        }

        /// <summary>
        /// データの再捕捉
        /// </summary>
        private void RebindData() {

            // データ初期化
            ResetData();

            // データをリロード
            BindData();

        }

        /// <summary>
        /// 新規メールボックス追付ボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddMailboxButton_Click(object sender, EventArgs e) {

            // ファイルグループ情報追加ダイアログを表示
            if (ShowFileGroupEditDialog(FileGroupType.Mailbox, ActionType.Add)) {
                
                // 完了メッセージを表示
                FileGroupSuccessNoticeMsg();

                // データの再表示
                RebindData();
            }

        }

        /// <summary>
        /// メールボックス編集ボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditMailboxButton_Click(object sender, EventArgs e) {

            // 選択済判定
            if (IsSelectedList(FileGroupType.Mailbox) == false) {
                // With no row selected the click is ignored without any message, because an edit
                // needs a row whose index can be handed to the dialog.
                return;
            }

            // ファイルグループ情報編集ダイアログを表示
            if (ShowFileGroupEditDialog(FileGroupType.Mailbox, ActionType.Edit)) {

                // 完了メッセージを表示
                FileGroupSuccessNoticeMsg();

                // データの再表示
                RebindData();
            }
        }

        /// <summary>
        /// メールボックス削除ボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveMailboxButton_Click(object sender, EventArgs e) {

            // 選択済判定
            if (IsSelectedList(FileGroupType.Mailbox) == false ) {
                // Nothing is asked or removed unless a mailbox row is selected.
                return;
            }

            // 情報削除の確認メッセージを表示
            DialogResult dr = MessageBox.Show(Initializer.FILEGROUP_REM_MSG,
                Initializer.FILEGROUP_MSG_TITLE,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Information
            );

            // 削除しない場合は何もしない
            if (dr == DialogResult.Yes) {

                // RemoveFileGroup shows its own error box and returns false on failure, so only
                // the success path needs handling here.
                if (RemoveFileGroup(FileGroupType.Mailbox) == true) {

                    // 完了メッセージを表示
                    FileGroupSuccessNoticeMsg();

                    // データの再表示
                    RebindData();

                }
            }
        }

        /// <summary>
        /// 新規ボックス追付ボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddFileboxButton_Click(object sender, EventArgs e) {

            // ファイルグループ情報追加ダイアログを表示
            if (ShowFileGroupEditDialog(FileGroupType.Filebox, ActionType.Add)) {

                // 完了メッセージを表示
                FileGroupSuccessNoticeMsg();

                // データの再表示
                RebindData();
            }
        }

        /// <summary>
        /// ファイルボックス編集ボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditFileboxButton_Click(object sender, EventArgs e) {

            // 選択済判定
            if (IsSelectedList(FileGroupType.Filebox) == false) {
                // Same guard as for mailboxes; after it the dialog gets
                // FileboxListView.FocusedItem.Index as SelectedIndex, whereas an add passes -1.
                return;
            }

            // ファイルグループ情報編集ダイアログを表示
            if (ShowFileGroupEditDialog(FileGroupType.Filebox, ActionType.Edit)) {

                // 完了メッセージを表示
                FileGroupSuccessNoticeMsg();

                // データの再表示
                RebindData();
            }
        }

        /// <summary>
        /// ファイルボックス削除ボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveFileboxButton_Click(object sender, EventArgs e) {

            // 選択済判定
            if (IsSelectedList(FileGroupType.Filebox) == false) {
                // Only a selected filebox row can be offered for removal.
                return;
            }

            // 情報削除の確認メッセージを表示
            DialogResult dr = MessageBox.Show(Initializer.FILEGROUP_REM_MSG,
                Initializer.FILEGROUP_MSG_TITLE,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Information
            );

            // 削除しない場合は何もしない
            if (dr == DialogResult.Yes) {

                // A No answer skips this call entirely, leaving both the stored data and the view
                // unchanged.
                if (RemoveFileGroup(FileGroupType.Filebox) == true) {

                    // 完了メッセージを表示
                    FileGroupSuccessNoticeMsg();

                    // データの再表示
                    RebindData();

                }
            }
        }

        /// <summary>
        /// ファイルボックス編集画面終了ボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitButton_Click(object sender, EventArgs e) {

            // 画面終了
            this.Close();

        }

        /// <summary>
        /// リストビュー選択済判定
        /// </summary>
        /// <returns></returns>
        private bool IsSelectedList(FileGroupType fgType) {

            // ファイルグループの種別に応じてリストビューを切り替る
            ListView lstView =
                (fgType == FileGroupType.Filebox) ?
                (ListView)FileboxListView : (ListView)MailboxListView;

            // 選択されている行が存在しない場合はfalse
            if (lstView.SelectedItems.Count <= 0) {
                // The view to check is picked from fgType, and any type other than Filebox checks
                // the mailbox view.
                return false;
            } else {
                return true;
            }
        }

        /// <summary>
        /// ファイルグループ情報の削除
        /// </summary>
        /// <param name="fgType"></param>
        private bool RemoveFileGroup(FileGroupType fgType) {

            // ファイルグループの種別に応じてリストビューを切り替る
            ListView lstView =
                (fgType == FileGroupType.Mailbox) ? (ListView)MailboxListView : (ListView)FileboxListView;

            // 選択されている場合は削除する
            if (lstView.FocusedItem != null) {

                // 削除対象のGUID生成
                Guid id = new Guid(lstView.FocusedItem.Text);

                // A false result from the manager is turned into an exception so that it and any
                // exception the manager itself throws end in the same error box, which shows
                // ex.Message.
                try {

                    // ファイルグループ情報削除処理
                    if (!_fgm.RemoveFileGroup(id)) {

                        // 削除失敗エラーをスローする
                        throw new Exception(Initializer.FILEGROUP_REM_ERR);

                    }

                } catch (Exception ex) {

                    // 削除失敗メッセージを表示
                    MessageBox.Show(ex.Message,
                        Initializer.FILEGROUP_MSG_TITLE,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );

                    // False makes the caller skip the success notice and the reload, so the view
                    // keeps its current rows.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ファイルグループ情報編集ダイアログの生成・表示
        /// </summary>
        /// <param name="fgType"></param>
        /// <param name="actType"></param>
        private bool ShowFileGroupEditDialog(FileGroupType fgType, ActionType actType) {

            // ファイルグループ情報編集ダイアログの生成
            FileGroupInputForm dlg = new FileGroupInputForm();

            // 操作情報
            dlg.Action = actType;

            // ファイルグループ種別
            dlg.FileGroupType = fgType;

            // ファイルグループデータ管理クラスの引継ぎ
            dlg.FileGroupManager = this._fgm;

            // 選択インデックスを引き継ぐ
            dlg.SelectedIndex = 
                actType == ActionType.Edit ?
                (fgType == FileGroupType.Mailbox ? MailboxListView.FocusedItem.Index : FileboxListView.FocusedItem.Index) :
                -1;
             
            // ダイアログの表示＆メッセージ結果
            if (dlg.ShowDialog() == DialogResult.OK) {

                // メッセージ結果がOKの場合はtrue
                return true;

            } else {

                // メッセージ結果がOK意外はfalse
                return false;
            }
        }

        /// <summary>
        /// ファイルグループ情報の登録・修正完了メッセージの表示
        /// </summary>
        private void FileGroupSuccessNoticeMsg() {
            // 登録完了メッセージを表示
            MessageBox.Show(Initializer.FILEGROUP_SUCC_MSG,
                Initializer.FILEGROUP_MSG_TITLE,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information
            );
        }
    }
}
