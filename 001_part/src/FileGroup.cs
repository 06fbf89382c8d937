/*
 * Loads storage locations from the database once, at construction, into two lists: type 1 rows
 * hold message (.eml) files and type 2 rows hold data (.dat) files. Each list's weights are
 * rescaled to percentages so that GetMsgFileGroupId and GetDataFileGroupId can pick a location at
 * random in proportion to its weight. The Get*FilePath and Get*FileFolder methods turn a chosen
 * location id plus an item id into a path under that location. The IsStore* flags report whether a
 * list came back empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

/// <summary>
/// 파일 저장소 정보 class
/// </summary>
public class FileGroup
{
    /// <summary>
    /// One storage location. Weight holds the raw database weight until ComputeWeight rescales it
    /// to a percentage of its list.
    /// </summary>
    protected class FileGroupItem
    {
        /// <summary>
        /// 파일 저장소 ID
        /// </summary>
        public Guid Id;
        /// <summary>
        /// 저장소 경로
        /// </summary>
        public string Path;
        /// <summary>
        /// 저장소 비율
        /// </summary>
        public double Weight;

        public FileGroupItem(Guid id, string path, double weight)
        {
            this.Id = id;
            this.Path = path;
            this.Weight = weight;
        }
    }

    private System.Random _random;
    protected List<FileGroupItem> _MsgFileGroup;
    protected List<FileGroupItem> _DataFileGroup;
    /// <summary>
    /// 메시지 원본 파일을 DB에 저장하는지의 여부
    /// </summary>
    private bool _isStoreMsgDB = true;
    /// <summary>
    /// 첨부파일을 DB에 저장하는지의 여부
    /// </summary>
    private bool _isStoreFileDB = true;

    public FileGroup()
    {
        _random = new Random();
        this._MsgFileGroup = new List<FileGroupItem>();
        this._DataFileGroup = new List<FileGroupItem>();

        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);

        DataSet dataSource = Mcsp.McFileGroupSelectAll(connection);
        FileGroupItem item;
        foreach (DataRow dataRow in dataSource.Tables[0].Rows)
        {
            // These are direct casts, so a NULL or differently typed column throws here. Rows with
            // any fg_type other than 1 or 2 are skipped.
            Guid id = (Guid)dataRow["fg_id"];
            int type = (int)dataRow["fg_type"];
            string path = (string)dataRow["fg_Path"];
            int weight = (int)dataRow["fg_weight"];

            switch (type)
            {
                case 1:
                    item = new FileGroupItem(id, path, weight);
                    this._MsgFileGroup.Add(item);
                    break;
                case 2:
                    item = new FileGroupItem(id, path, weight);
                    this._DataFileGroup.Add(item);
                    break;
            }
        }

        // Must run after every row is added, since each weight is scaled by its list's total.
        ComputeWeight(_MsgFileGroup);
        ComputeWeight(_DataFileGroup);

        // True only when no row of that type was loaded, and false otherwise, replacing the field
        // initialiser's value.
        this._isStoreMsgDB = (this._MsgFileGroup.Count == 0);
        this._isStoreFileDB = (this._DataFileGroup.Count == 0);
    }

    /// <summary>
    /// Rescales each weight to its share of 100. Example: raw weights 1 and 3 sum to 4 and become
    /// 25 and 75.
    /// </summary>
    protected void ComputeWeight(List<FileGroupItem> fileGroup)
    {
        double sum = 0;

        foreach (FileGroupItem item in fileGroup)
        {
            sum += item.Weight;
        }

        foreach (FileGroupItem item in fileGroup)
        {
            item.Weight = item.Weight * 100 / sum;
        }
    }

    public bool IsStoreMsgDB
    {
        get { return this._isStoreMsgDB; }
    }

    public bool IsStoreFileDB
    {
        get { return this._isStoreFileDB; }
    }

    public string GetMsgFilePath(Guid fgId, Guid msgId)
    {
        // The layout is location\hash\id.eml, with the hash padded to four digits, so hash 37
        // gives folder 0037. An unknown fgId yields an empty location, so the path starts with a
        // backslash.
        return string.Format("{0}\\{1:d4}\\{2}.eml",
            GetMsgFileGroup(fgId),
            McspUtil.GetHashValueFromGuid(msgId),
            msgId.ToString()
            );
    }

    public string GetMsgFileFolder(Guid fgId, Guid msgId)
    {
        return string.Format("{0}\\{1:d4}",
            GetMsgFileGroup(fgId),
            McspUtil.GetHashValueFromGuid(msgId)
            );
    }

    public string GetDataFilePath(Guid fgId, Guid fileId)
    {
        return string.Format("{0}\\{1:d4}\\{2}.dat",
            GetDataFileGroup(fgId),
            McspUtil.GetHashValueFromGuid(fileId),
            fileId.ToString()
            );
    }

    public string GetDataFileFolder(Guid fgId, Guid fileId)
    {
        return string.Format("{0}\\{1:d4}",
            GetDataFileGroup(fgId),
            McspUtil.GetHashValueFromGuid(fileId)
            );
    }

    /// <summary>
    /// Linear search by id. Returns an empty string, not null, when no location matches.
    /// </summary>
    public string GetMsgFileGroup(Guid fgId)
    {
        foreach (FileGroupItem item in _MsgFileGroup)
        {
            if (item.Id == fgId)
            {
                return item.Path;
            }
        }

        return "";
    }

    public Guid GetMsgFileGroupId()
    {
        // Draws 0 to 99 and walks the running percentage total. With weights 25 and 75, draws 0-24
        // pick the first location and draws 25-99 pick the second. Guid.Empty comes back when the
        // list is empty.
        int randomValue = _random.Next(100);
        double cumulative = 0;

        foreach (FileGroupItem item in _MsgFileGroup)
        {
            cumulative += item.Weight;
            if (randomValue < cumulative)
            {
                return item.Id;
            }
        }

        return Guid.Empty;
    }

    public string GetDataFileGroup(Guid fgId)
    {
        foreach (FileGroupItem item in _DataFileGroup)
        {
            if (item.Id == fgId)
            {
                return item.Path;
            }
        }

        return "";
    }

    public Guid GetDataFileGroupId()
    {
        int randomValue = _random.Next(100);
        double cumulative = 0;

        foreach (FileGroupItem item in _DataFileGroup)
        {
            cumulative += item.Weight;
            if (randomValue < cumulative)
            {
                return item.Id;
            }
        }

        return Guid.Empty;
    }
}
