/*
 * Scope node for the archive server that shows a message view with live statistics and edits
 * archive settings kept as global configuration values in SQL Server. The constructor and
 * OnRefresh build the message text from GetArchiveStatInfo, which queries the archive service at a
 * host and port looked up by ArchiveUtil. Opening properties first runs LoadFromDatabase to copy
 * nine Maj* settings into the node's indexer, then adds four pages that read and write those keys;
 * UpdateToDatabase writes them back after bumping MajCurrentChange. Database errors go to
 * ShowDbErrorMsg and the methods return false instead of throwing.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;

using TABS.MailCarrier.SvcLib;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.AuxLib;


namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
  internal class ArchiveSvrNode : MailSvrNode
  {
    public ArchiveSvrNode() : base(Guid.Empty, Resource1.TreeMailServerArchive, "mce7archive")
    {
      DisplayName = Resource1.TreeMailServerArchive;
      ImageIndex = SelectedImageIndex = 29;
      EnabledStandardVerbs = StandardVerbs.Properties | StandardVerbs.Refresh;
      HelpTopic = "babe3fd6-2e60-4165-97a2-ab26d743f1f7";

      MessageViewDescription mvDesc = new MessageViewDescription();
      mvDesc.DisplayName = Resource1.TreeMailServerArchive;
      mvDesc.Title = Resource1.TreeMailServerArchive;
      // When the statistics call fails, GetArchiveStatInfo returns an empty string, so the body is
      // the resource text followed by two newlines.
      mvDesc.BodyText = Resource1.MailServerArchiveView + "\n\n" + GetArchiveStatInfo();
      mvDesc.IconId = MessageViewIcon.Information;
      ViewDescriptions.Add(mvDesc);
      ViewDescriptions.DefaultIndex = 0;
    }

    protected override void OnRefresh(AsyncStatus status)
    {
      // The view at index 0 is replaced rather than edited, so the statistics are queried again;
      // this relies on the constructor's view still being at index 0.
      ViewDescriptions.RemoveAt(0);
      MessageViewDescription mvDesc = new MessageViewDescription();
      mvDesc.DisplayName = Resource1.TreeMailServerArchive;
      mvDesc.Title = Resource1.TreeMailServerArchive;
      mvDesc.BodyText = Resource1.MailServerArchiveView + "\n\n" + GetArchiveStatInfo();
      mvDesc.IconId = MessageViewIcon.Information;
      ViewDescriptions.Add(mvDesc);
      ViewDescriptions.DefaultIndex = 0;
    }

    protected override void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
    {
      // Settings are reloaded before the pages are built, so each sheet starts from the current
      // database values.
      LoadFromDatabase();
      propertyPageCollection.Add(new McePropPage(Resource1.ArchiveSvrPage1, 0, this, typeof(Archive.ArchiveSvrPropControl1)));
      propertyPageCollection.Add(new McePropPage(Resource1.ArchiveSvrPage2, 1, this, typeof(Archive.ArchiveSvrPropControl2)));
      propertyPageCollection.Add(new McePropPage(Resource1.ArchiveSvrPage3, 2, this, typeof(Archive.ArchiveSvrPropControl3)));
      propertyPageCollection.Add(new McePropPage(Resource1.ArchiveSvrPage4, 3, this, typeof(Archive.ArchiveSvrPropControl4)));
    }

    /// <summary>
    /// Returns true only when all nine reads succeed; no key is assigned until every read has
    /// returned, so a failed read leaves the indexer as it was.
    /// </summary>
    public override bool LoadFromDatabase()
    {
      base.LoadFromDatabase();
      bool retVal = false;
      // Close runs in finally even when Open or a read throws, and closing a connection that never
      // opened does not throw.
      SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
      try
      {
      sqlConn.Open();

        string ip, port, ipFilter, sendFlag, recvFlag, saveFolder, logRetainDays, msgRetainDays, edbCacheMB;
        Mcsp.McGlobalConfigGetValue(sqlConn, "MajServerIP", out ip);
        Mcsp.McGlobalConfigGetValue(sqlConn, "MajListenPort", out port);
        Mcsp.McGlobalConfigGetValue(sqlConn, "MajIPFilter", out ipFilter);
        Mcsp.McGlobalConfigGetValue(sqlConn, "MajSendFlag", out sendFlag);
        Mcsp.McGlobalConfigGetValue(sqlConn, "MajRecvFlag", out recvFlag);
        Mcsp.McGlobalConfigGetValue(sqlConn, "MajSaveFolder", out saveFolder);
        Mcsp.McGlobalConfigGetValue(sqlConn, "MajLogRetainDays", out logRetainDays);
        Mcsp.McGlobalConfigGetValue(sqlConn, "MajMsgRetainDays", out msgRetainDays);
        Mcsp.McGlobalConfigGetValue(sqlConn, "MajEdbCacheMB", out edbCacheMB);

        this["MajServerIP"] = ip;
        this["MajListenPort"] = port;
        this["MajIPFilter"] = ipFilter;
        this["MajSendFlag"] = sendFlag;
        this["MajRecvFlag"] = recvFlag;
        this["MajSaveFolder"] = saveFolder;
        this["MajLogRetainDays"] = logRetainDays;
        this["MajMsgRetainDays"] = msgRetainDays;
        this["MajEdbCacheMB"] = edbCacheMB;

        retVal = true;
      }
      catch (Exception e)
      {
        ShowDbErrorMsg(e.Message);
      }
      finally
      {
        sqlConn.Close();
      }
      return retVal;
    }

    /// <summary>
    /// Each update runs on its own, so if one throws, the raised counter and any earlier settings
    /// stay written and the method returns false.
    /// </summary>
    public override bool UpdateToDatabase()
    {
      bool retVal = false;
      SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
      try
      {
        sqlConn.Open();

        // get current change
        string change;
        Mcsp.McGlobalConfigGetValue(sqlConn, "MajCurrentChange", out change);
        // A stored "41" becomes "42"; a missing or non-numeric value makes int.Parse throw into
        // the catch before any setting is written.
        int newChange = int.Parse(change) + 1;
        Mcsp.McGlobalConfigUpdate(sqlConn, "MajCurrentChange", newChange.ToString());

        // update
        Mcsp.McGlobalConfigUpdate(sqlConn, "MajServerIP", (string)this["MajServerIP"]);
        // The casts expect string values, which is what LoadFromDatabase and the pages' GetData
        // methods store.
        Mcsp.McGlobalConfigUpdate(sqlConn, "MajListenPort", (string)this["MajListenPort"]);
        Mcsp.McGlobalConfigUpdate(sqlConn, "MajIPFilter", (string)this["MajIPFilter"]);
        Mcsp.McGlobalConfigUpdate(sqlConn, "MajSendFlag", (string)this["MajSendFlag"]);
        Mcsp.McGlobalConfigUpdate(sqlConn, "MajRecvFlag", (string)this["MajRecvFlag"]);
        Mcsp.McGlobalConfigUpdate(sqlConn, "MajSaveFolder", (string)this["MajSaveFolder"]);
        Mcsp.McGlobalConfigUpdate(sqlConn, "MajLogRetainDays", (string)this["MajLogRetainDays"]);
        Mcsp.McGlobalConfigUpdate(sqlConn, "MajMsgRetainDays", (string)this["MajMsgRetainDays"]);
        Mcsp.McGlobalConfigUpdate(sqlConn, "MajEdbCacheMB", (string)this["MajEdbCacheMB"]);

        retVal = true;
      }
      catch (Exception e)
      {
        ShowDbErrorMsg(e.Message);
      }
      finally
      {
        sqlConn.Close();
      }
      return retVal;
    }

    /// <summary>
    /// Returns an empty string when GetStat returns false, otherwise four lines: the database
    /// version in hexadecimal and sizes in gigabytes.
    /// </summary>
    private string GetArchiveStatInfo()
    {
      SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
      ArchiveUtil utils = new ArchiveUtil();
      string host0;
      int port0;
      utils.GetConnInfo(sqlConn, out host0, out port0);

      StringBuilder sb = new StringBuilder();
      ArchiveClient client = new ArchiveClient(host0, port0);
      ArchiveClient.StatInfo info = new ArchiveClient.StatInfo();
      if (client.GetStat(info))
      {
        sb.Append(string.Format(Resource1.ArchiveSearch03+": {0}\n", info.DBVersion.ToString("X")));
        // Bytes are divided by 1024^3, so 5368709120 shows as 5.00 GB; the free share is
        // DBAvailable over DBFilesize, so 0.25 shows as 25.0%. A zero DBFilesize gives NaN or
        // infinity, not an exception, because the division is in double.
        sb.Append(string.Format(Resource1.ArchiveSearch04+": {0:N2} GB({1:P1} free)\n",
          (double)info.DBFilesize / (1024.0 * 1024.0 * 1024.0),
          (double)info.DBAvailable / (double)info.DBFilesize));
        sb.Append(string.Format(Resource1.ArchiveSearch05+": {0:N2} GB\n",
          (double)info.DBDatasize / (1024.0 * 1024.0 * 1024.0)));
        sb.Append(string.Format(Resource1.ArchiveSearch06+": {0:N1}/{1:N1} GB\n",
          (double)info.DBDiskfree / (1024.0 * 1024.0 * 1024.0),
          (double)info.DBDisktotal / (1024.0 * 1024.0 * 1024.0)));
      }
      return sb.ToString();
    }
  }
}
