/*
 * Searches a mail archive for one mailbox user and lets the operator either recover the checked
 * messages into that user's live mailbox or save them as .eml files. The search button turns the
 * filter controls into a SearchQuery and resolves the user id and archive server through
 * ArchiveUtil over a SQL connection. It then calls ArchiveClient.Search and parses the returned
 * XML into grid rows, putting each message Guid in the row's Tag. The search also stores the user
 * id and mailbox name in fields that the recover and save handlers read, so a successful search
 * must come before either. Every message box goes through the form view's console, so Initialize
 * must run first.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Data.SqlClient;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using TABS.MailCarrier.AuxLib;
using static TABS.MailCarrier.AuxLib.ArchiveClient;
using static TABS.MailCarrier.StgBase.Mcsp;

namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
   public partial class ArchiveSearchControl : UserControl,IFormViewControl
   {
      /// <summary>
      /// Set in IFormViewControl.Initialize; each of the three message-box helpers reaches the
      /// console through it.
      /// </summary>
      ArchiveSearchFormView _formView;

      /// <summary>
      /// Filled only after a search gets past the user lookup; until then recover and save would
      /// work with Guid.Empty.
      /// </summary>
      Guid _domainUserId;
      /// <summary>
      /// Either "inbox" or "sent"; recover also uses it to choose the destination mailbox type.
      /// </summary>
      string _selectedMbox;

      /// <summary>
      /// Sits over the header of the check column; toggling it sets the check cell of every row.
      /// </summary>
      CheckBox headerCheckBox;

      public ArchiveSearchControl()
      {
         InitializeComponent();
         
         this.Dock = DockStyle.Fill;

         // Index 0 maps to "inbox" in the search handler; any other index maps to "sent".
         mboxComboBox.SelectedIndex = 0;
         // The default window is the last 30 days up to today, and the end day is counted in full
         // by the search.
         beginDatePicker.Value = DateTime.Today.AddDays(-30);
         endDatePicker.Value = DateTime.Today;
         //==============================================
         // Add SelectAll header checkbox
         //=============================================
         headerCheckBox = new CheckBox();
         msgGrid.GetCellDisplayRectangle(0, -1, true);
         headerCheckBox.Size = new System.Drawing.Size(14, 14);
         // Fixed pixel offset inside the grid, placing the box over the first column's header.
         headerCheckBox.Location = new Point(14, 4);
         headerCheckBox.CheckedChanged += new EventHandler(headerCheckBox_CheckedChanged);
         // Added to the grid's own Controls so it is drawn on top of the grid.
         msgGrid.Controls.Add(headerCheckBox);
      }

      #region IFormViewControl 成员
      void IFormViewControl.Initialize(FormView parentSelectionFormView)
      {
         // The cast throws if the hosting view is any FormView type other than
         // ArchiveSearchFormView.
         _formView = (ArchiveSearchFormView)parentSelectionFormView;
      }

      /// <summary>
      /// Does nothing; the grid changes only when the search button is used.
      /// </summary>
      public void RefreshData()
      {
      }
      #endregion

      //==========================================
      // Fire when headerCheckBox is clicked
      //==========================================
      void headerCheckBox_CheckedChanged(object sender, EventArgs e)
      {
         // Sets every row regardless of selection. msgGrid_SelectionChanged later overwrites these
         // cells with each row's selection state.
         foreach (DataGridViewRow row in msgGrid.Rows)
         {
            row.Cells[0].Value = headerCheckBox.Checked;
         }
         // Commits any cell still in edit mode so the new check values take effect.
         msgGrid.EndEdit();
      }

      #region Searching
      void searchButton_Click(object sender, EventArgs e)
      {
         SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

         // Resetting the header box first lets its handler run on the old rows, so the next result
         // set starts with it unchecked.
         headerCheckBox.Checked = false;
         msgGrid.Rows.Clear();

         //================================
         // Get domain user id
         //===============================
         ArchiveUtil util = new ArchiveUtil();
         // An empty Guid means no user matched the trimmed address; the handler then stops before
         // any query, and the fields from the previous search stay as they were.
         Guid DomainUserId = util.GetDomainUserId(conn, mailAddrTextBox.Text.Trim());
         if (DomainUserId == Guid.Empty)
         {
            mailAddrTextBox.Focus();
            ShowErrorMsg(Resource1.Error069);
            return;
         }
         
         //===================================
         // Get ConnInfo
         //====================================
         string ArcIP;
         Int32 ArcPort;
         // The archive server's address and port come from the database, not from the form.
         util.GetConnInfo(conn, out ArcIP, out ArcPort);

         //===================================
         // Perform searching
         //===================================
         SearchQuery query = new SearchQuery();
         DateTime beginDate = (DateTime)beginDatePicker.Value;
         // One day is added so the whole end day is included. If the end picker shows day D, the
         // bound is midnight starting D+1, and it is compared with Less.
         DateTime endDate = ((DateTime)endDatePicker.Value).AddDays(1);  //included
         string fromText, sendToText, subjectText, searchText;
         int atts;

         // Both bounds are converted to UTC and written in the sortable "s" pattern
         // (yyyy-MM-ddTHH:mm:ss). Greater and Less are strict.
         query.Add(new SearchItem("rstime", beginDate.ToUniversalTime().ToString("s"), SearchItem.Compare.Greater));
         query.Add(new SearchItem("rstime", endDate.ToUniversalTime().ToString("s"), SearchItem.Compare.Less));

         fromText = fromTextBox.Text.Trim();
         if (fromText != "")
         {
            // The same text is added twice, once against the sender address and once against the
            // sender name.
            query.Add(new SearchItem("fromaddr", fromText, SearchItem.Compare.Contain));
            query.Add(new SearchItem("fromname", fromText, SearchItem.Compare.Contain));
         }

         sendToText = toTextBox.Text.Trim();
         if (sendToText != "")
         {
            query.Add(new SearchItem("sentto", sendToText, SearchItem.Compare.Contain));
         }

         subjectText = subjectTextBox.Text.Trim();
         if (subjectText != "")
         {
            query.Add(new SearchItem("subject", subjectText, SearchItem.Compare.Contain));
         }

         searchText = bodyTextBox.Text.Trim();
         if (searchText != "")
         {
            query.Add(new SearchItem("searchtext", searchText, SearchItem.Compare.Contain));
         }

         atts = (int)attachUpDown.Value;
         // Zero adds no attachment filter. A value of 2 asks for an attachment count greater than
         // 2; the designer caps the control at 10.
         if (atts > 0)
         {
            query.Add(new SearchItem("attachcount", atts.ToString(), SearchItem.Compare.Greater));
         }

         ArchiveClient client = new ArchiveClient(ArcIP, ArcPort);
         // The designer limits this control to 10–10000 in steps of 10, with a default of 1000.
         int maxresult = (int)resultUpDown.Value;

         _selectedMbox = (mboxComboBox.SelectedIndex == 0) ? "inbox" : "sent";
         _domainUserId = DomainUserId; //keep settings for successive use
         string xml;

         // On success, xml holds the result document. On failure, only a missing mailbox or a
         // network error produces a message; any other code is silent.
         if (client.Search(DomainUserId, _selectedMbox, maxresult, query, out xml))
         {
            XmlDocument doc = new XmlDocument();
            try
            {
               doc.LoadXml(xml);
               // Each child of the root element is one message, and its children are fields keyed
               // by element name. Unknown names are ignored, and a missing field leaves an empty
               // string.
               foreach (XmlElement root in doc.DocumentElement.ChildNodes)
               {
                  string acc = "", addr = "", msgid = "", to = "", subject = "", rstime = "", size = "", scount = "", attlist = "";
                  foreach (XmlElement node in root.ChildNodes)
                  {
                     switch (node.Name)
                     {
                        case "msgid": msgid = node.InnerText; break;
                        case "fromname": acc = node.InnerText; break;
                        case "fromaddr": addr = node.InnerText; break;
                        case "sentto": to = node.InnerText; break;
                        case "subject": subject = node.InnerText; break;
                        case "rstime":
                           // Converted to local time and written back in the "s" pattern. The save
                           // handler relies on this, because its first 10 characters are the
                           // yyyy-MM-dd date.
                           DateTime dt = DateTime.Parse(node.InnerText);
                           dt = dt.ToLocalTime();
                           rstime = dt.ToString("s");
                           //NOTE: dt.ToShortDateString() or ToShortTimeString() will cause undesired results
                           break;
                        // The byte count is passed to GetFormattedFileSize for display.
                        case "msgsize": size = util.GetFormattedFileSize(int.Parse(node.InnerText)); break;
                        case "attachcount": scount = node.InnerText; break;
                        case "attachments":
                           attlist = "";
                           foreach (XmlElement attnode in node.ChildNodes)
                           {
                              // The first child of each attachment element is read as its name and
                              // the second as its size. The result looks like "a.txt(size),
                              // b.doc(size)".
                              string attname = attnode.ChildNodes[0].InnerText; //Name Node
                              int attsize = int.Parse(attnode.ChildNodes[1].InnerText); //Size Node
                              if (attlist.Length > 0)
                              {
                                 attlist += ", ";
                              }
                              attlist += string.Format("{0}({1})", attname, util.GetFormattedFileSize(attsize));
                           }
                           break;
                     }
                  }
                  // Shown as name<address>; either part may be empty.
                  string fromtext = string.Format("{0}<{1}>", acc, addr);
                  // The check cell starts as the string "false", which Convert.ToBoolean later
                  // reads as false.
                  int rowindex = msgGrid.Rows.Add(new object[] { "false", fromtext, to, subject, rstime, size, scount, attlist });
                  // The archive message Guid is kept in Tag; recover and save read it back with a
                  // cast.
                  msgGrid.Rows[rowindex].Tag = new Guid(msgid);
               }

               // The reported count is the number of grid rows, which equals the number of message
               // elements parsed.
               ShowInfoMsg(Resource1.ArchiveSearch07, string.Format(Resource1.ArchiveSearch08, msgGrid.Rows.Count));
            }
            catch (XmlException xe)
            {
               // Shows the parser's message and writes the raw response to a file so it can be
               // inspected.
               ShowErrorMsg(xe.Message);
               using (StreamWriter writer = new StreamWriter(@"C:\Temp\XmlError.xml"))
               {
                  writer.Write(xml);
               }
            }
         }
         else
         {
            switch (client.LastErrorCode)
            {
               case ReturnCode.msgBoxNotExist: ShowErrorMsg(Resource1.Error067); break;
               case ReturnCode.ErrorNetwork: ShowErrorMsg(Resource1.Error068); break;
               default: break;
            }
         }
      }
      #endregion
      #region Recover
      void recoverButton_Click(object sender, EventArgs e)
      {
         int checkCount = 0;
         // Counts the checked rows; with none, the handler shows an error and does nothing else.
         foreach (DataGridViewRow row in msgGrid.Rows)
         {
            if (Convert.ToBoolean(row.Cells[0].Value)) checkCount++;
         }

         if (checkCount == 0)
         {
            ShowErrorMsg(Resource1.Error070);
         }
         else
         {
            // Only Yes continues; No and Cancel both abort.
            if (ShowQueryMsg(Resource1.Query019) != DialogResult.Yes) return;

            //=======================================
            // Retrieve
            //========================================
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            ArchiveUtil util = new ArchiveUtil();

            bool fatal_error = false;
            int count = 0;
            byte[] buffer;
            string ArcIP = "127.0.0.1";
            string key = "mmc|sa";
            try
            {
               string tempPath = Path.GetTempPath();
               FileGroup fileGrp = new FileGroup(GlobalConfig.ConnString, tempPath);
               string ArcIP1; int ArcPort;
               util.GetConnInfo(conn, out ArcIP1, out ArcPort);

               Guid rootId;
               Guid dstFolderId;
               // The mailbox type follows the stored mailbox name, and dstFolderId is the folder
               // that recovered messages go into.
               util.GetMailboxInfo(conn, _domainUserId, _selectedMbox == "inbox" ? mce2MboxType.mcInbox : mce2MboxType.mcSent, out rootId, out dstFolderId);

               ArchiveClient client = new ArchiveClient(ArcIP1, ArcPort);

               // Opened once before the loop; the finally block closes it whether the loop ends
               // normally, breaks or throws.
               conn.Open();
               foreach (DataGridViewRow row in msgGrid.Rows)
               {
                  if (Convert.ToBoolean(row.Cells[0].Value))
                  {
                     Guid msgId = (Guid)row.Tag;
                     // For each checked row, the fetched bytes go to a temp file named after the
                     // message Guid. That file is stored into the destination folder as unread and
                     // then deleted.
                     if (client.GetMessage(_domainUserId, _selectedMbox, msgId, ArcIP, key, "recover", out buffer))
                     {
                        string filePath = string.Format(@"{0}\{1}.eml", tempPath, msgId);
                        using (FileStream fs = new FileStream(filePath, FileMode.Create))
                        {
                           using (BinaryWriter bw = new BinaryWriter(fs))
                           {
                              bw.Write(buffer);
                              bw.Close();
                           }
                        }
                        //===============================
                        // Save into specified mailbox
                        //================================
                        Guid newMsgId = Guid.NewGuid();

                        MailboxMsg mailmsg = new MailboxMsg(GlobalConfig.ConnString, fileGrp);
                        // count grows only when SaveIntoFolder reports success, so it can be lower
                        // than the number of messages fetched.
                        if (mailmsg.SaveIntoFolder(filePath, newMsgId, dstFolderId, MsgNewFlag.eUnread, MsgActionFlag.eNull, ""))
                        {
                           count++;
                        }

                        // The temp file is removed whether or not the save succeeded.
                        File.Delete(filePath);
                     }
                     else
                     {
                        // A network error or a missing mailbox ends the loop and suppresses the
                        // summary. Any other fetch failure skips that row and goes on.
                        if ((int)client.LastErrorCode == (int)ReturnCode.ErrorNetwork)
                        {
                           ShowErrorMsg(Resource1.Error068);
                           fatal_error = true;
                           break;
                        }
                        else if (client.LastErrorCode == ReturnCode.msgBoxNotExist)
                        {
                           ShowErrorMsg(Resource1.Error067);
                           fatal_error = true;
                           break;
                        }
                     }
                  }
               }
            }
            catch (Exception err)
            {
               ShowErrorMsg(err.Message);
               fatal_error = true;
            }
            finally
            {
               conn.Close();
            }

            // The summary appears only when nothing fatal happened; it reports messages saved, not
            // messages checked.
            if (fatal_error == false)
            {
               ShowInfoMsg(Resource1.ArchiveSearch01, string.Format(Resource1.ArchiveSearch02, count));
            }
         }

      }
      #endregion

      void saveButton_Click(object sender, EventArgs e)
      {
         int checkCount = 0;
         foreach (DataGridViewRow row in msgGrid.Rows)
         {
            if (Convert.ToBoolean(row.Cells[0].Value)) checkCount++;
         }

         if (checkCount == 0)
         {
            ShowErrorMsg(Resource1.Error070);
         }
         else
         {
            // The folder dialog opens at the application path; anything but OK aborts.
            folderDialog.SelectedPath = GlobalConfig.AppPath;
            if (folderDialog.ShowDialog() != DialogResult.OK) return;

            //=======================================
            // Retrieve
            //========================================
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            ArchiveUtil util = new ArchiveUtil();

            bool fatal_error = false;
            int count = 0;
            byte[] buffer;
            string ArcIP = "127.0.0.1"; 
            string key = "mmc|sa";
            try
            {
               string tempPath = Path.GetTempPath();
               FileGroup fileGrp = new FileGroup(GlobalConfig.ConnString, tempPath);
               string ArcIP1; int ArcPort;
               util.GetConnInfo(conn, out ArcIP1, out ArcPort);

               Guid rootId;
               Guid dstFolderId;
               util.GetMailboxInfo(conn, _domainUserId, _selectedMbox == "inbox" ? mce2MboxType.mcInbox : mce2MboxType.mcSent, out rootId, out dstFolderId);

               ArchiveClient client = new ArchiveClient(ArcIP1, ArcPort);

               conn.Open();
               foreach (DataGridViewRow row in msgGrid.Rows)
               {
                  if (Convert.ToBoolean(row.Cells[0].Value))
                  {
                     Guid msgId = (Guid)row.Tag;
                     // Column 4 holds the "s"-formatted time, so its first 10 characters are
                     // yyyy-MM-dd. The subject is made file-safe and shortened.
                     string msgDate = ((string)row.Cells[4].Value).Substring(0, 10);
                     string msgSubject = GetValidFileName((string)row.Cells[3].Value);

                     if (client.GetMessage(_domainUserId, _selectedMbox, msgId, ArcIP, key, "save", out buffer))
                     {
                        //================================
                        // Create and save file
                        //================================
                        string saveFile = string.Format(@"{1}_{2}.eml", folderDialog.SelectedPath, msgDate, msgSubject);
                        

                        // RenameToUnique returns a full path that does not yet exist, so earlier
                        // files are never overwritten.
                        using (FileStream fs = new FileStream(RenameToUnique(folderDialog.SelectedPath, saveFile), FileMode.Create))
                        {
                           using (BinaryWriter bw = new BinaryWriter(fs))
                           {
                              bw.Write(buffer);
                              bw.Close();
                              // Counted once per file written.
                              ++count;
                           }
                        }                        
                     }
                     else
                     {
                        // The same stop rules as recovery apply: network errors and missing
                        // mailboxes are fatal, and other failures skip the row.
                        if ((int)client.LastErrorCode == (int)ReturnCode.ErrorNetwork)
                        {
                           ShowErrorMsg(Resource1.Error068);
                           fatal_error = true;
                           break;
                        }
                        else if (client.LastErrorCode == ReturnCode.msgBoxNotExist)
                        {
                           ShowErrorMsg(Resource1.Error067);
                           fatal_error = true;
                           break;
                        }
                     }
                  }
               }
            }
            catch (Exception err)
            {
               ShowErrorMsg(err.Message);
               fatal_error = true;
            }
            finally
            {
               conn.Close();
            }

            if (fatal_error == false)
            {
               ShowInfoMsg(Resource1.ArchiveSearch09, string.Format(Resource1.ArchiveSearch10, count));
            }
         }
      }

      #region Gui tools
      void ShowErrorMsg(string msg)
      {
        MessageBoxParameters msgparam = new MessageBoxParameters();
        msgparam.Caption = Resource1.ErrorTitle;
        msgparam.Text = msg;
        msgparam.Icon = MessageBoxIcon.Error;
        // Shown through the MMC console, so the box belongs to the console window.
        _formView.SnapIn.Console.ShowDialog(msgparam);
      }

      void ShowInfoMsg(string caption, string msg)
      {
        MessageBoxParameters msgparam = new MessageBoxParameters();
        msgparam.Caption = caption;
        msgparam.Text = msg;
        msgparam.Icon = MessageBoxIcon.Information;
        _formView.SnapIn.Console.ShowDialog(msgparam);
      }

      protected DialogResult ShowQueryMsg(string msg)
      {
        MessageBoxParameters msgparam = new MessageBoxParameters();
        msgparam.Caption = Resource1.QueryTitle;
        msgparam.Text = msg;
        msgparam.Buttons = MessageBoxButtons.YesNoCancel;
        msgparam.Icon = MessageBoxIcon.Question;
        // The caller compares the result with DialogResult.Yes; No and Cancel are both treated as
        // refusal.
        return _formView.SnapIn.Console.ShowDialog(msgparam);
      }
      #endregion
      void msgGrid_SelectionChanged(object sender, EventArgs e)
      {
         // Makes the check column mirror the selection: every row's check cell becomes whether it
         // is selected, which replaces any manual checks.
         foreach (DataGridViewRow row in msgGrid.Rows)
         {
            row.Cells[0].Value = row.Selected;
         }
      }

      #region Auxilary
      // Remove illegel char of file path/name
      string GetValidFileName(string subject)
      {
         // An empty subject becomes "No subject". Otherwise every invalid file-name character
         // becomes '_' and the result is cut to 50 characters, so "Re: a/b" gives "Re_ a_b".
         if (subject.Length == 0)
         {
            return "No subject";
         }

         string str = subject;
         foreach (char ch in Path.GetInvalidFileNameChars())
         {
            str = str.Replace(ch, '_');
         }

         return str.Substring(0, (str.Length > 50) ? 50 : str.Length);
      }
      /// <summary>
      /// Rename file if it already exists: travelling.eml->travelling[1].eml
      /// </summary>
      string RenameToUnique(string path, string fileName)
      {
         string fullpath = Path.Combine(path, fileName);
         string fileNoExt = Path.GetFileNameWithoutExtension(fileName);
         string extName = Path.GetExtension(fileName);
         int i = 1;
         // Tries name[1], name[2] and so on until a path is free. If a.eml and a[1].eml both
         // exist, the result is a[2].eml.
         while (File.Exists(fullpath))
         {
            fullpath = string.Format("{0}\\{1}[{2}]{3}", path, fileNoExt, i, extName);
            ++i;
         }
         return fullpath;
      }
      #endregion
   }
}
