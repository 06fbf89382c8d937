using System;
using System.Data;

namespace TABS.MailCarrier.StgBase
{
    public static class McspUtil
    {
        /// <summary>The value, or the default when it is DBNull or null.</summary>
        public static T IsNull<T>(object value, T defaultValue)
        {
            return value == null || value == DBNull.Value ? defaultValue : (T)value;
        }

        /// <summary>
        /// The first row's value of the column, or Guid.Empty when there is no row or it is null.
        /// </summary>
        public static Guid GetScalarGuid(DataSet ds, string column)
        {
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0 || ds.Tables[0].Rows[0][column] == DBNull.Value)
            {
                return Guid.Empty;
            }
            return (Guid)ds.Tables[0].Rows[0][column];
        }

        /// <summary>
        /// The storage sub-folder of an id: a number in 0..5002, the same for the same id on
        /// every machine.
        /// </summary>
        public static int GetHashValueFromGuid(Guid id)
        {
            uint hash = 0;
            foreach (byte b in id.ToByteArray())
            {
                hash = hash * 31 + b;
            }
            return (int)(hash % 5003);
        }

        public static bool IsNull(object value)
        {
            return value == null || value == DBNull.Value;
        }
    }
}
