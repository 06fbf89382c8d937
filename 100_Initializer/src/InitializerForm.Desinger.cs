/*
 * Declares the connection-settings form's controls, plus the fields that hold connection values
 * between the text boxes and the shared DBConnStr.
 */
namespace Initializer
{
  public partial class InitializerForm : System.Windows.Forms.Form
  {
    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">マネージド リソースが Dispose されるべき場合、true。それ以外の場合、false。</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
    #endregion

    #region Windows フォーム デザイナで生成されたコード
    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容をコード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( global::Initializer.InitializerForm ) );
      this.DatabasePage = new System.Windows.Forms.TabPage();
      this.CreateDatabaseButton = new System.Windows.Forms.Button();
      this.ConnTestButton = new System.Windows.Forms.Button();
      this.LoginInfoRadio = new System.Windows.Forms.RadioButton();
      this.WindowsAuthRadio = new System.Windows.Forms.RadioButton();
      this.PwdTextbox = new System.Windows.Forms.TextBox();
      this.PwdLabel = new System.Windows.Forms.Label();
      this.UidTextbox = new System.Windows.Forms.TextBox();
      this.UidLabel = new System.Windows.Forms.Label();
      this.DatabaseTextbox = new System.Windows.Forms.TextBox();
      this.DatabaseLabel = new System.Windows.Forms.Label();
      this.LoginTitleLabel = new System.Windows.Forms.Label();
      this.ServerTextbox = new System.Windows.Forms.TextBox();
      this.DatabaseTitleLabel = new System.Windows.Forms.Label();
      this.ServerLabel = new System.Windows.Forms.Label();
      this.ServerTitleLabel = new System.Windows.Forms.Label();
      this.InfoLabel2 = new System.Windows.Forms.Label();
      this.InfoLabel1 = new System.Windows.Forms.Label();
      this.DatabaseTab = new System.Windows.Forms.TabControl();
      this.OKButton = new System.Windows.Forms.Button();
      this.NonOKButton = new System.Windows.Forms.Button();
      this.DatabasePage.SuspendLayout();
      this.DatabaseTab.SuspendLayout();
      this.SuspendLayout();
      // 
      // DatabasePage

      resources.ApplyResources(this.DatabasePage, "DatabasePage");
      this.DatabasePage.Controls.Add( this.CreateDatabaseButton );
      this.DatabasePage.Controls.Add( this.ConnTestButton );
      this.DatabasePage.Controls.Add( this.LoginInfoRadio );
      this.DatabasePage.Controls.Add( this.WindowsAuthRadio );
      this.DatabasePage.Controls.Add( this.PwdTextbox );
      this.DatabasePage.Controls.Add( this.PwdLabel );
      this.DatabasePage.Controls.Add( this.UidTextbox );
      this.DatabasePage.Controls.Add( this.UidLabel );
      this.DatabasePage.Controls.Add( this.DatabaseTextbox );
      this.DatabasePage.Controls.Add( this.DatabaseLabel );
      this.DatabasePage.Controls.Add( this.LoginTitleLabel );
      this.DatabasePage.Controls.Add( this.ServerTextbox );
      this.DatabasePage.Controls.Add( this.DatabaseTitleLabel );
      this.DatabasePage.Controls.Add( this.ServerLabel );
      this.DatabasePage.Controls.Add( this.ServerTitleLabel );
      this.DatabasePage.Controls.Add( this.InfoLabel2 );
      this.DatabasePage.Controls.Add( this.InfoLabel1 );
      this.DatabasePage.Name = "DatabasePage";
      this.DatabasePage.UseVisualStyleBackColor = true;
      // 
      // CreateDatabaseButton

      resources.ApplyResources(this.CreateDatabaseButton, "CreateDatabaseButton");
      this.CreateDatabaseButton.Name = "CreateDatabaseButton";
      this.CreateDatabaseButton.UseVisualStyleBackColor = true;
      this.CreateDatabaseButton.Click += new System.EventHandler( this.CreateDatabaseButton_Click );
      // 
      // ConnTestButton

      resources.ApplyResources(this.ConnTestButton, "ConnTestButton");
      this.ConnTestButton.Name = "ConnTestButton";
      this.ConnTestButton.UseVisualStyleBackColor = true;
      this.ConnTestButton.Click += new System.EventHandler( this.ConnTestButton_Click );
      // 
      // LoginInfoRadio

      resources.ApplyResources(this.LoginInfoRadio, "LoginInfoRadio");
      this.LoginInfoRadio.Name = "LoginInfoRadio";
      this.LoginInfoRadio.UseVisualStyleBackColor = true;
      // 
      // WindowsAuthRadio

      resources.ApplyResources(this.WindowsAuthRadio, "WindowsAuthRadio");
      this.WindowsAuthRadio.Checked = true;
      this.WindowsAuthRadio.Name = "WindowsAuthRadio";
      this.WindowsAuthRadio.TabStop = true;
      this.WindowsAuthRadio.UseVisualStyleBackColor = true;
      this.WindowsAuthRadio.CheckedChanged += new System.EventHandler( this.WindowsAuthRadio_CheckedChanged );
      // 
      // PwdTextbox

      resources.ApplyResources(this.PwdTextbox, "PwdTextbox");
      this.PwdTextbox.Name = "PwdTextbox";
      this.PwdTextbox.UseSystemPasswordChar = true;
      // 
      // PwdLabel

      resources.ApplyResources(this.PwdLabel, "PwdLabel");
      this.PwdLabel.Name = "PwdLabel";
      // 
      // UidTextbox

      resources.ApplyResources(this.UidTextbox, "UidTextbox");
      this.UidTextbox.Name = "UidTextbox";
      // 
      // UidLabel

      resources.ApplyResources(this.UidLabel, "UidLabel");
      this.UidLabel.Name = "UidLabel";
      // 
      // DatabaseTextbox

      resources.ApplyResources(this.DatabaseTextbox, "DatabaseTextbox");
      this.DatabaseTextbox.Name = "DatabaseTextbox";
      // 
      // DatabaseLabel

      resources.ApplyResources(this.DatabaseLabel, "DatabaseLabel");
      this.DatabaseLabel.Name = "DatabaseLabel";
      // 
      // LoginTitleLabel

      resources.ApplyResources(this.LoginTitleLabel, "LoginTitleLabel");
      this.LoginTitleLabel.Name = "LoginTitleLabel";
      // 
      // ServerTextbox

      resources.ApplyResources(this.ServerTextbox, "ServerTextbox");
      this.ServerTextbox.Name = "ServerTextbox";
      // 
      // DatabaseTitleLabel

      resources.ApplyResources(this.DatabaseTitleLabel, "DatabaseTitleLabel");
      this.DatabaseTitleLabel.Name = "DatabaseTitleLabel";
      // 
      // ServerLabel

      resources.ApplyResources(this.ServerLabel, "ServerLabel");
      this.ServerLabel.Name = "ServerLabel";
      // 
      // ServerTitleLabel

      resources.ApplyResources(this.ServerTitleLabel, "ServerTitleLabel");
      this.ServerTitleLabel.Name = "ServerTitleLabel";
      // 
      // InfoLabel2

      resources.ApplyResources(this.InfoLabel2, "InfoLabel2");
      this.InfoLabel2.Name = "InfoLabel2";
      // 
      // InfoLabel1

      resources.ApplyResources(this.InfoLabel1, "InfoLabel1");
      this.InfoLabel1.Name = "InfoLabel1";
      // 
      // DatabaseTab

      resources.ApplyResources(this.DatabaseTab, "DatabaseTab");
      this.DatabaseTab.Controls.Add( this.DatabasePage );
      this.DatabaseTab.Name = "DatabaseTab";
      this.DatabaseTab.SelectedIndex = 0;
      // 
      // OKButton

      resources.ApplyResources(this.OKButton, "OKButton");
      this.OKButton.Name = "OKButton";
      this.OKButton.UseVisualStyleBackColor = true;
      this.OKButton.Click += new System.EventHandler( this.OKButton_Click );
      // 
      // NonOKButton

      resources.ApplyResources(this.NonOKButton, "NonOKButton");
      this.NonOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.NonOKButton.Name = "NonOKButton";
      this.NonOKButton.UseVisualStyleBackColor = true;
      this.NonOKButton.Click += new System.EventHandler( this.NonOKButton_Click );
      // 
      // $this

      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.NonOKButton;
      this.Controls.Add( this.NonOKButton );
      this.Controls.Add( this.OKButton );
      this.Controls.Add( this.DatabaseTab );
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "InitializerForm";
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler( this.InitializerForm_Load );
      this.DatabasePage.ResumeLayout( false );
      this.DatabasePage.PerformLayout();
      this.DatabaseTab.ResumeLayout( false );
      this.ResumeLayout( false );
    }
    #endregion

    #region デリゲート
    /// <summary>
    /// Gives the direction of a data exchange: true copies control text into the fields, false
    /// writes the fields back to the controls.
    /// </summary>
    private delegate void DDX( bool dx );
    #endregion

    #region コントロール
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TabPage DatabasePage;
    private System.Windows.Forms.Label InfoLabel2;
    private System.Windows.Forms.Label InfoLabel1;
    private System.Windows.Forms.TabControl DatabaseTab;
    private System.Windows.Forms.Label ServerTitleLabel;
    private System.Windows.Forms.TextBox PwdTextbox;
    private System.Windows.Forms.Label PwdLabel;
    private System.Windows.Forms.TextBox UidTextbox;
    private System.Windows.Forms.Label UidLabel;
    private System.Windows.Forms.TextBox DatabaseTextbox;
    private System.Windows.Forms.Label DatabaseLabel;
    private System.Windows.Forms.Label LoginTitleLabel;
    private System.Windows.Forms.TextBox ServerTextbox;
    private System.Windows.Forms.Label DatabaseTitleLabel;
    private System.Windows.Forms.Label ServerLabel;
    private System.Windows.Forms.RadioButton LoginInfoRadio;
    private System.Windows.Forms.RadioButton WindowsAuthRadio;
    private System.Windows.Forms.Button ConnTestButton;
    private System.Windows.Forms.Button CreateDatabaseButton;
    private System.Windows.Forms.Button OKButton;
    private System.Windows.Forms.Button NonOKButton;
    #endregion

    #region フィールド
    private string _server;
    private string _database;
    private string _uid;
    private string _pwd;
    /// <summary>
    /// This field is not exchanged with the text boxes; only Load and the Windows-auth radio's
    /// CheckedChanged set it.
    /// </summary>
    private bool _isWindowsAuth;
    /// <summary>
    /// Created with the form; this same instance is handed to both progress dialogs and saved after
    /// a successful update.
    /// </summary>
    private DBConnStr _dbConn = new DBConnStr();
    /// <summary>
    /// Null until Load subscribes DoDataExchange, so it must not be called before Load.
    /// </summary>
    private DDX UpdateData;
    #endregion
  }
}
