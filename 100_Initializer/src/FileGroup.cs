/*
 * Holds file-group records and moves them between the application and the database through
 * stored-procedure calls. FileGroup is a plain record whose id and weight are kept as strings.
 * FileGroupManager loads all rows into two lists split by type and sends single inserts, updates
 * and deletes. The write-only ConnectionString must be set before any call, since each method
 * builds its own SqlConnection from it. Add and edit convert the string id and weight at call
 * time, so badly formed values surface as a false return rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using TABS.MailCarrier;

namespace Initializer
{
    // ----------------------------------------------------------------------------------

    public class FileGroup
    {
        #region Variable & Property

        /// <summary>
        /// Kept as text; AddFileGroup and EditFileGroup parse it with the Guid constructor, so it
        /// must be in a GUID format or those calls return false.
        /// </summary>
        private string _id;
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }   // end of property/Id

        private FileGroupType _type;
        public FileGroupType Type
        {
            get { return _type; }
            set { _type = value; }
        }   // end of property/Type

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }   // end of property/Name

        private string _path;
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }   // end of property/Path

        /// <summary>
        /// Kept as text but parsed with Int32.Parse on every write, so it must be a whole number in
        /// int range: "100" works, while "100.5" makes the write return false.
        /// </summary>
        private string _weight;
        public string Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }   // end of property/Weight

        #endregion

        #region Constructor Method

        public FileGroup(string id, FileGroupType type, string name, string path, string weight)
        {
            _id = id;
            _type = type;
            _name = name;
            _path = path;
            _weight = weight;
        }   // end of constructor/FileGroup

        #endregion
    }

    // ------------------------------------------------------------------------------------

    public class FileGroupManager
    {
        /// <summary>
        /// Filled by LoadFileGroup with each row whose type is not Filebox.
        /// </summary>
        private List<FileGroup> _mailboxes = new List<FileGroup>();
        public List<FileGroup> Mailboxes
        {
            get { return _mailboxes; }
        }   // end of property/Mailboxes

        /// <summary>
        /// Filled by LoadFileGroup with rows of type Filebox only.
        /// </summary>
        private List<FileGroup> _fileboxes = new List<FileGroup>();
        public List<FileGroup> Fileboxes
        {
            get { return _fileboxes; }
        }   // end of property/Fileboxes

        private string _connString;
        public string ConnectionString
        {
            set { _connString = value; }
        }   // end of property/ConnectionString

        /// <summary>
        /// Returns false when the first result table has no rows, leaving both lists untouched;
        /// otherwise it appends one FileGroup per row and returns true. Unlike the write methods it
        /// catches nothing, so database errors reach the caller.
        /// </summary>
        public bool LoadFileGroup()
        {
            SqlConnection myConn = new SqlConnection(_connString);
            DataSet ds = TABS.MailCarrier.StgBase.Mcsp.McFileGroupSelectAll(myConn);
            if (ds.Tables[0].Rows.Count > 0)
            {                
                FileGroupType type;
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // The fg_type value is cast straight to the enum, and any value other than
                    // Filebox, including ones with no named member, lands in the mailbox list.
                    type = (FileGroupType)row["fg_type"];
                    if (type == FileGroupType.Filebox)
                        _fileboxes.Add(new FileGroup(row["fg_id"].ToString(),
                                                    type,
                                                    row["fg_name"].ToString(),
                                                    row["fg_path"].ToString(),
                                                    row["fg_weight"].ToString()));
                    else
                        _mailboxes.Add(new FileGroup(row["fg_id"].ToString(),
                                                    type,
                                                    row["fg_name"].ToString(),
                                                    row["fg_path"].ToString(),
                                                    row["fg_weight"].ToString()));
                }   // end foreach

                return true;
            }   // end if

            return false;
        }   // close of method/LoadFileGroup

        public bool AddFileGroup(FileGroup fg)
        {
            SqlConnection myConn = new SqlConnection(_connString);
            // Any failure, whether opening the connection, parsing the id or weight, or the insert
            // itself, is reported only as false; the finally block closes the connection in every
            // case.
            try
            {
                myConn.Open();
                TABS.MailCarrier.StgBase.Mcsp.McFileGroupInsert(myConn,
                                                    null,
                                                    new Guid(fg.Id),
                                                    (int)fg.Type,
                                                    fg.Name,
                                                    fg.Path,
                                                    Int32.Parse(fg.Weight));
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                myConn.Close();
            }   // end try-catch

            return true;
        }   // close of method/AddFileGroup

        public bool EditFileGroup(FileGroup fg)
        {
            SqlConnection myConn = new SqlConnection(_connString);
            // Same conversions and error handling as AddFileGroup.
            try
            {
                myConn.Open();
                TABS.MailCarrier.StgBase.Mcsp.McFileGroupUpdate(myConn,
                                                    null,
                                                    new Guid(fg.Id),
                                                    (int)fg.Type,
                                                    fg.Name,
                                                    fg.Path,
                                                    Int32.Parse(fg.Weight));

            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                myConn.Close();
            }   // end try-catch

            return true;
        }   // close of method/EditFileGroup

        /// <summary>
        /// Takes an already parsed Guid, so only connection or delete failures can make it return
        /// false.
        /// </summary>
        public bool RemoveFileGroup(Guid id)
        {
            SqlConnection myConn = new SqlConnection(_connString);
            try
            {
                myConn.Open();
                TABS.MailCarrier.StgBase.Mcsp.McFileGroupDelete(myConn, id);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                myConn.Close();
            }   // end try-catch

            return true;
        }   // close of method/RemoveFileGroup

    }   // end of class/FileGroupManager
}
