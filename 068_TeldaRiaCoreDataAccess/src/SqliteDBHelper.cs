using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using TeldaRia.Core.Common;

namespace TeldaRia.Core.DataAccess
{
    /// <summary>
    /// The program's database: &lt;GlobalVariant.Root&gt;\db\teldaria.db, created with its tables when missing.
    /// </summary>
    public class SqliteDBHelper
    {
        public static SqliteDBHelper Instance { get; } = new SqliteDBHelper();

        private const string Schema = @"
CREATE TABLE IF NOT EXISTS t_class (class_id TEXT, class_name TEXT);
CREATE TABLE IF NOT EXISTS t_student (student_id INTEGER PRIMARY KEY, student_name TEXT, student_num TEXT, card_id TEXT, class_id TEXT);
CREATE TABLE IF NOT EXISTS t_questionRecord (question_id INTEGER, start_time INTEGER, end_time INTEGER, image_path TEXT, answers TEXT, question_type TEXT, teach_id INTEGER);
CREATE TABLE IF NOT EXISTS t_answerRecord (card_id TEXT, student_number TEXT, student_name TEXT, cost_time INTEGER, answers TEXT, status INTEGER, question_id INTEGER, is_true INTEGER, student_id INTEGER);
CREATE TABLE IF NOT EXISTS TeachRecord (TeachID INTEGER PRIMARY KEY, StartTime INTEGER, EndTime INTEGER, ClassID TEXT);
CREATE TABLE IF NOT EXISTS ContentRecord (RecordID INTEGER PRIMARY KEY, TeachID INTEGER, RecordType INTEGER, Content TEXT);
CREATE TABLE IF NOT EXISTS app_center (app_id TEXT, app_name TEXT, user_id TEXT, app_module TEXT, app_type TEXT, app_version TEXT, create_time TEXT, update_time TEXT, app_text TEXT, app_thumb TEXT, app_category TEXT, app_params TEXT, remark TEXT, ext1 TEXT, ext2 TEXT, ext3 TEXT);";

        public string ConnectionString
        {
            get
            {
                string dir = Path.Combine(GlobalVariant.Root ?? AppDomain.CurrentDomain.BaseDirectory, "db");
                string conn = "Data Source=" + Path.Combine(dir, "teldaria.db");
                if (!File.Exists(Path.Combine(dir, "teldaria.db")))
                {
                    Directory.CreateDirectory(dir);
                    SqliteHelper.ExecuteNonQuery(conn, CommandType.Text, Schema);
                }
                return conn;
            }
        }

        public SQLiteDataReader ExecuteReader(string sql)
        {
            return SqliteHelper.ExecuteReader(ConnectionString, CommandType.Text, sql);
        }

        public object ExecuteScalar(string sql)
        {
            return SqliteHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
        }

        public int ExecuteNonQuery(string sql)
        {
            return SqliteHelper.ExecuteNonQuery(ConnectionString, CommandType.Text, sql);
        }

        public int ExecuteNonQuery(SQLiteTransaction trans, CommandType cmdType, string sql, params SQLiteParameter[] parameters)
        {
            return SqliteHelper.ExecuteNonQuery(trans, cmdType, sql, parameters);
        }
    }
}
