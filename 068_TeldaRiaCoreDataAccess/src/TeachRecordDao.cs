using System;
using System.Collections.Generic;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.Core.DataAccess
{
    public class TeachRecordDao
    {
        /// <summary>
        /// Shared helper instance through which every statement in this class is run.
        /// </summary>
        SqliteDBHelper db = SqliteDBHelper.Instance;

        public int Insert(TeachRecord model)
        {
            try
            {
                // The trailing select of last_insert_rowid() returns the rowid of this insert in
                // the same call, and ExecuteScalar's result is converted to int. Only ClassID goes
                // through EscapeSql.
                var sql = string.Format("INSERT INTO TeachRecord (TeachID,StartTime, EndTime, ClassID) VALUES (NULL,'{0}','{1}','{2}'); select last_insert_rowid() newid;", model.StartTime,model.EndTime, EscapeSql(model.ClassID));
                return Convert.ToInt32(db.ExecuteScalar(sql));
            }
            catch (Exception  ex)
            {
                throw ex;
            }
        }

        public bool Update(TeachRecord model)
        {
            try
            {
                // Only EndTime changes, matched by TeachID. It returns false when no row has that
                // id.
                var sql = string.Format("update TeachRecord set EndTime='{0}' where TeachID={1}", model.EndTime, model.TeachID);
                return db.ExecuteNonQuery(sql) > 0;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public bool Delete(TeachRecord model)
        {
            var sql = string.Format("delete from TeachRecord where TeachID={0}", model.TeachID);
            return db.ExecuteNonQuery(sql) > 0;
        }

        public List<TeachRecord> GetList(TeachRecord model)
        {
            var lsRet = new List<TeachRecord>();
            // A row matches when it has the same ClassID, a StartTime strictly between
            // model.StartTime and model.EndTime, and an EndTime below model.EndTime. For example,
            // 100 and 200 match rows starting at 101 to 199 that also ended before 200.
            var sql = string.Format("select * from TeachRecord where ClassID='{0}' and StartTime>{1} and StartTime<{2} and EndTime<{3}", EscapeSql(model.ClassID),model.StartTime, model.EndTime, model.EndTime);

            var rdr =db.ExecuteReader(sql);
            while (rdr.Read())
            {
                TeachRecord obj = new TeachRecord()
                {
                    ClassID = rdr["ClassID"].ToString(),
                    StartTime = Convert.ToInt32(rdr["StartTime"]),
                    EndTime = Convert.ToInt32(rdr["EndTime"]),
                    TeachID = Convert.ToInt32(rdr["TeachID"]),
                };
                lsRet.Add(obj);
            }
            return lsRet;
        }
        /// <summary>
        /// 获取最近的上课记录
        /// </summary>
        /// <returns></returns>
        public TeachRecord GetLastClass()
        {
            // The highest TeachID counts as the most recent class. With limit 1, the loop runs at
            // most once.
            var sql = "select * from teachrecord  order by teachid desc limit 1";
            var rdr = db.ExecuteReader(sql);
            TeachRecord model = null;
 
            while (rdr.Read())
            {
                model = new TeachRecord()
                {
                    ClassID = rdr["ClassID"].ToString(),
                    StartTime = Convert.ToInt32(rdr["StartTime"]),
                    EndTime = Convert.ToInt32(rdr["EndTime"]),
                    TeachID = Convert.ToInt32(rdr["TeachID"]),
                };
            }
            // Stays null when the table has no rows.
            return model;
        }

        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps it inside the quoted literal, so O'Neil becomes
            // O''Neil. Null is returned unchanged, and string.Format writes it as empty.
            return value == null ? null : value.Replace("'", "''");
        }
 

    }
}
