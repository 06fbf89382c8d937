using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Etc_About
{
    protected Image Image1;
    protected Localize Localize1;
    protected Label MessageLabel;
    protected Localize Localize2;
    protected HyperLink ReleaseNoteLink;
    protected HyperLink DownloadLink;
    protected Panel NewProductPanel;
    protected Label NoNewProductMsgLabel;
    protected Panel NoNewProductPanel;
    protected Literal NewProductLiteral;
    protected Localize Localize3;
    protected Label MainVersionLabel;
    protected Localize Localize4;
    protected Label SchemaVersionLabel;
    protected Localize Localize5;
    protected Label LicenseTypeLabel;
    protected Label TrialLabel;
    protected Localize Localize6;
    protected Label MaintLicLabel;
    protected BulletedList LicFeatureList;
    protected Button CheckNewButton;
    protected Panel Panel1;
    protected Localize Localize7;
    protected Label UserCountLabel;
    protected Localize Localize8;
    protected Label SoEngineLabel;
    protected Localize Localize9;
    protected Label SoCorpusLabel;
    protected Localize Localize10;
    protected Label SaPatternLabel;
    protected Localize Localize11;
    protected Label AvVerLabel;
    protected Localize Localize12;
    protected Label DbUsageLabel;
    protected Localize Localize13;
    protected Label MailUsageLabel;
    protected Localize Localize14;
    protected Label FileUsageLabel;
    protected Localize Localize15;
    protected Label ArchiveUsageLabel;
    protected Panel Panel2;
    protected HtmlForm form1;
}
