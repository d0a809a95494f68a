/*
 * Stores and reads app records in the SQLite table app_center through SqliteHelper.Instance,
 * building each SQL statement as text. Every value passes through Escape before it goes between
 * single quotes. Insert and Update stamp times with DateTime.Now, and GetAppModels reads each row
 * back into an AppModel.
 */
using AppPermission;
using System;
using System.Collections.Generic;
namespace TeldaRia.Core.DataAccess
{
    public class AppCenterDao
    {
        /// <summary>
        /// Null becomes an empty string; otherwise each single quote is doubled, so O'Brien becomes
        /// O''Brien, the way an SQL string literal writes an embedded quote.
        /// </summary>
        private static string Escape(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
        public void Insert(AppModel model)
        {
            try
            {
                // The VALUES list is positional, so its order must follow the table's column
                // order. A null or empty UserId is stored as "0", the fourth column always gets
                // 'menus', and both time columns get the same DateTime.Now text in the current
                // culture's format.
                string strSql = "INSERT INTO 'app_center' VALUES ('" + Escape(model.AppId) + "', '" + Escape(model.AppName) + "','" + (string.IsNullOrEmpty(model.UserId) ? "0" : Escape(model.UserId)) + "', 'menus', '" + Escape(model.AppTypeName) + "', '" + Escape(model.AppVersion) + "', '" + DateTime.Now.ToString() + "', '" + DateTime.Now.ToString() + "', '" + Escape(model.AppText) + "', '" + Escape(model.ThumbnailUrl) + "', '" + Escape(model.AppCategory) + "', '" + Escape(model.AppParams) + "', '" + Escape(model.AppContent) + "', '" + Escape(model.Ext1) + "', '" + Escape(model.Ext2) + "', '" + Escape(model.Ext3) + "');";
                SqliteHelper.Instance.ExecuteNonQuery(strSql);
            }
            catch (Exception)
            {
                // A bare throw passes the exception on with its original stack trace.
                throw;
            }
        }
        public void Update(AppModel model)
        {
            // The placeholders {0} to {9} take the array entries in order, so remark receives
            // AppContent. Only rows whose app_id matches are changed.
            string strSql = string.Format("update app_center set app_name='{0}',app_version='{1}',update_time='{2}',app_text='{3}',ext1='{4}',ext2='{5}',ext3='{6}',remark='{7}',app_params='{8}' where app_id='{9}';", new object[]
			{
				Escape(model.AppName),
                Escape(model.AppVersion),
                DateTime.Now.ToString(),
                Escape(model.AppText),
                Escape(model.Ext1),
                Escape(model.Ext2),
                Escape(model.Ext3),
                Escape(model.AppContent),
                Escape(model.AppParams),
				Escape(model.AppId)
			});
            SqliteHelper.Instance.ExecuteNonQuery(strSql);
        }
        public List<AppModel> GetAppModels()
        {
            List<AppModel> list = new List<AppModel>();
            string strSql = "select * from app_center;";
            try
            {
                var reader = SqliteHelper.Instance.ExecuteReader(strSql);
                while (reader.Read())
                {
                    // AppAction is set to 1 for every row read, and fields not listed here keep
                    // their defaults.
                    list.Add(new AppModel
                    {
                        AppAction = 1,
                        AppCategory = reader["app_category"].ToString(),
                        AppId = reader["app_id"].ToString(),
                        AppName = reader["app_name"].ToString(),
                        AppText = reader["app_text"].ToString(),
                        AppTypeName = reader["app_type"].ToString(),
                        ThumbnailUrl = reader["app_thumb"].ToString(),
                        AppVersion = reader["app_version"].ToString(),
                        UserId = reader["user_id"].ToString()
                    });
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                // On an error the message goes to the console and the rows read so far are
                // returned.
                Console.WriteLine(ex.Message);
            }
            return list;
        }
        public void Delete(string appId)
        {
            // Every row with this app_id is removed, and a null id matches app_id=''.
            string strSql = "delete from app_center where app_id='" + Escape(appId) + "'";
            SqliteHelper.Instance.ExecuteScalar(strSql);
        }
    }
}
