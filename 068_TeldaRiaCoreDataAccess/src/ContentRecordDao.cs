/*
 * Stores ContentRecord rows, which are text content tagged with a teach ID and a record type, and
 * lists them by teach ID, through the shared SqliteDBHelper instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeldaRia.Core.Interface.Model;
using System.Data.SQLite;

namespace TeldaRia.Core.DataAccess
{
    public class ContentRecordDao
    {
        private SqliteDBHelper db = SqliteDBHelper.Instance;

        public int Insert(ContentRecord model)
        {
            try
            {
                // RecordID is inserted as NULL. The trailing select returns the rowid of the new
                // row, which is converted to int and returned.
                string strSql = "INSERT INTO ContentRecord ('RecordID', 'TeachID', 'RecordType', 'content') VALUES (NULL, @TeachID, @RecordType, @Content); select last_insert_rowid() newid;";
                return Convert.ToInt32(SqliteHelper.ExecuteScalar(db.ConnectionString, System.Data.CommandType.Text, strSql,
                    new SQLiteParameter("@TeachID", model.TeachID),
                    new SQLiteParameter("@RecordType", model.RecordType),
                    new SQLiteParameter("@Content", model.Content)
                ));
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        public List<ContentRecord> GetRecordListByTeachID(int teachID)
        {
            List<ContentRecord> contentRecords = new List<ContentRecord>();
            // teachID is an int, so the formatted literal holds only digits and a sign. For
            // teachID 7 the query ends in TeachID='7'. If no row matches, the result is an empty
            // list.
            string strSql = string.Format("select * from ContentRecord where TeachID='{0}'", teachID);
            var DataReader = db.ExecuteReader(strSql);
            while (DataReader.Read())
            {
                var model = new ContentRecord()
                {
                    RecordID = Convert.ToInt32(DataReader["RecordID"]),
                    TeachID = Convert.ToInt32(DataReader["TeachID"]),
                    RecordType = Convert.ToInt32(DataReader["RecordType"]),
                    Content = DataReader["Content"].ToString(),
                };
                contentRecords.Add(model);
            }
            return contentRecords;
        }
    }
}
