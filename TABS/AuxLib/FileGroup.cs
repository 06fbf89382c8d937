using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

namespace TABS.MailCarrier.AuxLib
{
    /// <summary>
    /// The storage folders of the McFileGroup table: type 1 holds message files
    /// ({root}\{hash:d4}\{id}.eml), type 2 data files ({root}\{hash:d4}\{id}.dat).
    /// </summary>
    public class FileGroup
    {
        private class FileGroupItem
        {
            public Guid Id;
            public string Path;
            public int Weight;
        }

        private readonly List<FileGroupItem> _msgFileGroup = new List<FileGroupItem>();
        private readonly List<FileGroupItem> _dataFileGroup = new List<FileGroupItem>();
        private readonly Random _random = new Random();

        public FileGroup(string connString, string tempPath)
        {
            DataSet ds = Mcsp.McFileGroupSelectAll(new SqlConnection(connString));
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                FileGroupItem item = new FileGroupItem();
                item.Id = (Guid)row["fg_id"];
                item.Path = (string)row["fg_path"];
                item.Weight = (int)row["fg_weight"];
                switch ((int)row["fg_type"])
                {
                    case 1:
                        _msgFileGroup.Add(item);
                        break;
                    case 2:
                        _dataFileGroup.Add(item);
                        break;
                }
            }
        }

        public string GetMsgFilePath(Guid fgId, Guid msgId)
        {
            return string.Format("{0}\\{1:d4}\\{2}.eml", GetMsgFileGroup(fgId), McspUtil.GetHashValueFromGuid(msgId), msgId);
        }

        public string GetDataFilePath(Guid fgId, Guid fileId)
        {
            return string.Format("{0}\\{1:d4}\\{2}.dat", GetDataFileGroup(fgId), McspUtil.GetHashValueFromGuid(fileId), fileId);
        }

        /// <summary>The root folder of a message file group; "" for an unknown id.</summary>
        public string GetMsgFileGroup(Guid fgId)
        {
            return FindPath(_msgFileGroup, fgId);
        }

        public string GetDataFileGroup(Guid fgId)
        {
            return FindPath(_dataFileGroup, fgId);
        }

        /// <summary>
        /// Picks the message file group a new message goes to, each with a chance in proportion
        /// to its weight; Guid.Empty when there is none.
        /// </summary>
        public Guid GetMsgFileGroupId()
        {
            int total = 0;
            foreach (FileGroupItem item in _msgFileGroup)
            {
                total += item.Weight;
            }
            int draw = total > 0 ? _random.Next(total) : 0;
            foreach (FileGroupItem item in _msgFileGroup)
            {
                draw -= item.Weight;
                if (draw < 0)
                {
                    return item.Id;
                }
            }
            return _msgFileGroup.Count > 0 ? _msgFileGroup[0].Id : Guid.Empty;
        }

        private static string FindPath(List<FileGroupItem> items, Guid fgId)
        {
            foreach (FileGroupItem item in items)
            {
                if (item.Id == fgId)
                {
                    return item.Path;
                }
            }
            return "";
        }
    }
}
