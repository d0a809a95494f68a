/*
 * Reads and writes classes and students in two SQLite tables, t_class and t_student, which are
 * linked by the class_id text column. GetAllClass reads through the shared db instance, and
 * InsertStudents opens its own connection and transaction. Every other method runs its SQL through
 * the static SqliteHelper, on a new connection built from db.ConnectionString. GetAllClass calls
 * GetStudents once and groups the students under their classes in memory. DeleteClass removes a
 * class together with its students.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.Core.DataAccess
{
    public class ClassDao
    {
        /// <summary>
        /// One instance is shared by every method here. Its ConnectionString feeds the SqliteHelper
        /// calls, and GetAllClass and InsertStudents also call it directly.
        /// </summary>
        private SqliteDBHelper db = SqliteDBHelper.Instance;
        /// <summary>
        /// 班级=数据表操作交互类
        /// </summary>
        public int InsertClass(ClassModel model)
        {
            try
            {
                // class_id is written exactly as given, not generated. The trailing select makes
                // the scalar result the rowid of the new row, and that rowid is returned, not
                // class_id. A rowid beyond int range makes Convert.ToInt32 throw
                // OverflowException.
                string strSql = "INSERT INTO t_class ('class_id', 'class_name') VALUES(@class_id,@class_name); select last_insert_rowid() newid;";
                return Convert.ToInt32(SqliteHelper.ExecuteScalar(db.ConnectionString, System.Data.CommandType.Text, strSql,
                    new SQLiteParameter("@class_id", model.class_id),
                    new SQLiteParameter("@class_name", model.class_name)
                ));
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// student_num and card_id are trimmed before they are stored, so neither may be null. A
        /// null there throws NullReferenceException, which is rethrown like any database error. The
        /// result is the new row's rowid, converted to int.
        /// </summary>
        public int InsertStudent(Student stu)
        {
            try
            {
                string strSql = "INSERT INTO t_student ('student_name', 'student_num', 'card_id', 'class_id') VALUES (@student_name, @student_num, @card_id, @class_id); select last_insert_rowid() newid;";
                return Convert.ToInt32(SqliteHelper.ExecuteScalar(db.ConnectionString, System.Data.CommandType.Text, strSql,
                    new SQLiteParameter("@student_name", stu.student_name),
                    new SQLiteParameter("@student_num", stu.student_num.Trim()),
                    new SQLiteParameter("@card_id", stu.card_id.Trim()),
                    new SQLiteParameter("@class_id", stu.class_id)
                ));
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }
        /// <summary>
        /// Returns null when no row matches and also when the query throws, because the catch
        /// discards the exception. If several rows share the class_id, the loop keeps the last row
        /// read.
        /// </summary>
        public ClassModel GetClassByID(string class_id)
        {
            ClassModel classModel = null;
            try
            {
                string strSql = "select * from t_class where class_id=@class_id;";
                using (var sqlDataReader = SqliteHelper.ExecuteReader(db.ConnectionString, System.Data.CommandType.Text, strSql, new SQLiteParameter("@class_id", class_id)))
                {
                    while (sqlDataReader.Read())
                    {
                        // A null column arrives as DBNull, not null, so ?. does not fire and
                        // ToString yields an empty string.
                        classModel = new ClassModel()
                        {
                            class_id = sqlDataReader["class_id"]?.ToString(),
                            class_name = sqlDataReader["class_name"]?.ToString(),
                        };
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return classModel;
        }

        /// <summary>
        /// Follows the same pattern as GetClassByID: null on no match or on any exception, and the
        /// last row wins. A DBNull student_id makes Convert.ToInt32 throw InvalidCastException,
        /// which the catch turns into a null result.
        /// </summary>
        public Student GetStudentByID(string student_id)
        {
            Student student = null;
            try
            {
                string strSql = "select * from t_student where student_id=@student_id;";
                using (var sqlDataReader = SqliteHelper.ExecuteReader(db.ConnectionString, System.Data.CommandType.Text, strSql, new SQLiteParameter("@student_id", student_id)))
                {
                    while (sqlDataReader.Read())
                    {
                        student = new Student()
                        {
                            class_id = sqlDataReader["class_id"]?.ToString(),
                            student_id = Convert.ToInt32(sqlDataReader["student_id"]),
                            student_name = sqlDataReader["student_name"]?.ToString(),
                            student_num = sqlDataReader["student_num"]?.ToString(),
                            card_id = sqlDataReader["card_id"]?.ToString()
                        };
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return student;
        }
        /// <summary>
        /// All rows go in one transaction: a failing row rolls back every row of the batch, and the
        /// error goes on to the caller. An empty list commits nothing.
        /// </summary>
        public void InsertStudents(List<Student> models)
        {
            // @student_number binds to the student_num column. The ids of the new rows are not
            // returned to the caller.
            string strSql = "INSERT INTO t_student ('student_name', 'student_num', 'card_id', 'class_id') VALUES (@student_name,@student_number, @card_id, @class_id); select last_insert_rowid() newid;";
            SQLiteConnection connUpdate = new SQLiteConnection(db.ConnectionString);
            connUpdate.Open();
            SQLiteTransaction sqLiteTransaction = connUpdate.BeginTransaction();
            try
            {
                // student_num and card_id are trimmed, so a null in either throws mid-batch. That
                // rolls back the rows already inserted in this call.
                foreach (var model in models)
                {
                    db.ExecuteNonQuery(sqLiteTransaction, System.Data.CommandType.Text, strSql,
                        new SQLiteParameter("@card_id", model.card_id.Trim()),
                        new SQLiteParameter("@student_number", model.student_num.Trim()),
                        new SQLiteParameter("@student_name", model.student_name),
                        new SQLiteParameter("@class_id", model.class_id)
                    );
                }
                sqLiteTransaction.Commit();
            }
            catch
            {
                sqLiteTransaction.Rollback();
                throw;
            }
            finally
            {
                // Runs after commit or rollback has finished: the connection is closed first, then
                // the transaction object is disposed.
                connUpdate.Close();
                sqLiteTransaction.Dispose();
            }
        }

        public void UpdateClass(ClassModel model)
        {
            try
            {
                // Only class_name changes. A class_id that matches no row updates nothing and
                // raises no error.
                string strSql = "UPDATE t_class SET 'class_name'=@class_name WHERE (class_id = @class_id);";
                SqliteHelper.ExecuteNonQuery(db.ConnectionString, System.Data.CommandType.Text, strSql,
                    new SQLiteParameter("@class_name", model.class_name),
                    new SQLiteParameter("@class_id", model.class_id)
                );
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void UpdateStudent(Student stu)
        {
            try
            {
                // Overwrites all four columns of the row matched by student_id, so the caller must
                // pass a fully filled Student. student_num and card_id must be non-null because
                // they are trimmed. Changing class_id here moves the student to another class.
                string strSql = "UPDATE t_student SET student_name=@student_name,student_num=@student_num,card_id=@card_id,class_id=@class_id WHERE (student_id = @student_id);";
                SqliteHelper.ExecuteNonQuery(db.ConnectionString, System.Data.CommandType.Text, strSql,
                    new SQLiteParameter("@student_name", stu.student_name),
                    new SQLiteParameter("@student_num", stu.student_num.Trim()),
                    new SQLiteParameter("@card_id", stu.card_id.Trim()),
                    new SQLiteParameter("@class_id", stu.class_id),
                    new SQLiteParameter("@student_id", stu.student_id)
                );
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }
        public List<ClassModel> GetAllClass()
        {
            try
            {
                // All students are loaded once up front and matched to classes in memory, rather
                // than with one query per class. Example: students with class_id A, A and B give
                // class A two students and class B one, and a class with no students gets an empty
                // list.
                var students = GetStudents();
                List<ClassModel> classModels = new List<ClassModel>();
                string strSql = "select * from t_class;";
                var sqlDataReader = db.ExecuteReader(strSql);
                while (sqlDataReader.Read())
                {
                    var temp = new ClassModel()
                    {
                        class_id = sqlDataReader["class_id"]?.ToString(),
                        class_name = sqlDataReader["class_name"]?.ToString(),
                    };
                    // The match uses exact, case-sensitive string equality on class_id. Where
                    // never returns null, so studentList is always a list.
                    temp.studentList = students.Where(s => s.class_id == temp.class_id)?.ToList();
                    classModels.Add(temp);
                }
                return classModels;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public List<Student> GetStudents(string class_id = null)
        {
            List<Student> students = new List<Student>();
            string strSql = "select * from t_student ";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            // A null class_id returns every student. Any other value adds a where clause,
            // including an empty string, so "" matches only rows whose class_id is the empty text.
            if (class_id != null)
            {
                strSql += " where class_id=@class_id";
                parameters.Add(new SQLiteParameter("@class_id", class_id));
            }
            using (var sqlDataReader = SqliteHelper.ExecuteReader(db.ConnectionString, System.Data.CommandType.Text, strSql, parameters.ToArray()))
            {
                while (sqlDataReader.Read())
                {
                    // student_id goes through ToString and then Convert.ToInt32(string). A null
                    // column becomes DBNull, whose ToString is empty, and Convert.ToInt32("")
                    // throws FormatException. Null text columns read as empty strings for the same
                    // reason.
                    var temp = new Student()
                    {
                        student_id = Convert.ToInt32(sqlDataReader["student_id"]?.ToString()),
                        student_name = sqlDataReader["student_name"]?.ToString(),
                        student_num = sqlDataReader["student_num"]?.ToString(),
                        card_id = sqlDataReader["card_id"]?.ToString(),
                        class_id = sqlDataReader["class_id"]?.ToString(),

                    };
                    students.Add(temp);
                }
            }
            return students;
        }

        public void DeleteClass(String class_id)
        {
            try
            {
                // Both statements run in one command: the class row is deleted first, then every
                // student with that class_id. As a result, no student row keeps pointing at a
                // removed class.
                string strSql = "Delete from t_class WHERE class_id= @class_id;delete from t_student where class_id = @class_id;";
                SqliteHelper.ExecuteNonQuery(db.ConnectionString, System.Data.CommandType.Text, strSql,
                    new SQLiteParameter("@class_id", class_id)
                );
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void DeleteStudent(String student_id)
        {
            try
            {
                string strSql = "delete from t_student where student_id = @student_id;";
                SqliteHelper.ExecuteNonQuery(db.ConnectionString, System.Data.CommandType.Text, strSql,
                    new SQLiteParameter("@student_id", student_id)
                );
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
