namespace Initializer
{
  public partial class DbUpProgressForm : System.Windows.Forms.Form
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
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( global::Initializer.DbUpProgressForm ) );
      this.NonOKButton = new System.Windows.Forms.Button();
      this.InitProgressBar = new System.Windows.Forms.ProgressBar();
      this.StatusLabel = new System.Windows.Forms.Label();
      this.InitTimer = new System.Windows.Forms.Timer( this.components );
      this.InitBgWorker = new System.ComponentModel.BackgroundWorker();
      this.SuspendLayout();
      // 
      // NonOKButton

      resources.ApplyResources(this.NonOKButton, "NonOKButton");
      this.NonOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.NonOKButton.Name = "NonOKButton";
      this.NonOKButton.UseVisualStyleBackColor = true;
      // 
      // InitProgressBar

      resources.ApplyResources(this.InitProgressBar, "InitProgressBar");
      this.InitProgressBar.Name = "InitProgressBar";
      // 
      // StatusLabel

      resources.ApplyResources(this.StatusLabel, "StatusLabel");
      this.StatusLabel.Name = "StatusLabel";
      // 
      // InitTimer
      // 
      this.InitTimer.Tick += new System.EventHandler( this.InitTimer_Tick );
      // 
      // InitBgWorker
      // 
      this.InitBgWorker.WorkerReportsProgress = true;
      this.InitBgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler( this.InitBgWorker_DoWork );
      this.InitBgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler( this.InitBgWorker_ProgressChanged );
      this.InitBgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler( this.InitBgWorker_RunWorkerCompleted );
      // 
      // $this

      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ControlBox = false;
      this.Controls.Add( this.StatusLabel );
      this.Controls.Add( this.NonOKButton );
      this.Controls.Add( this.InitProgressBar );
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DbUpProgressForm";
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler( this.DbUpProgressForm_Load );
      this.ResumeLayout( false );
      this.PerformLayout();

    }

    #endregion

    #region プロパティ
    
    public DBConnStr DbConn
    {
      get { return _dbConn; }
      set { _dbConn = value; }
    }
    #endregion

    #region コントロール
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button NonOKButton;
    private System.Windows.Forms.ProgressBar InitProgressBar;
    private System.Windows.Forms.Label StatusLabel;
    private System.Windows.Forms.Timer InitTimer;
    private System.ComponentModel.BackgroundWorker InitBgWorker;

    private DBConnStr _dbConn;
    private int _progressMaximum;
    private bool _isRaiseError;
    #endregion

    #region フィールド
    private string _appPath = System.Windows.Forms.Application.StartupPath;
    private string _errorMessage = "";
    private System.Text.Encoding _encode = System.Text.Encoding.UTF8;
    #endregion
  }
}
