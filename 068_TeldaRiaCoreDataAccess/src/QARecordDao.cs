/*
 * Persists questions asked during a teaching session (t_questionRecord) and the students' answers
 * to them (t_answerRecord), joined by question_id. InsertQuestionRecord writes a question.
 * UpdateQuestionRecord replaces its answers and clears its stored answer rows, so that
 * InsertAnswerRecordList can store a fresh set in one transaction. For reading,
 * GetQuestionRecordsByTeachID loads the questions, and GetAnswerReceordsByQuestions loads their
 * answers and links each one back to the QuestionRecord object it was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.Core.DataAccess
{
    public class QARecordDao
    {
        private SqliteDBHelper db = SqliteDBHelper.Instance;
        /// <summary>
        /// 检索问题数据
        /// </summary>
        /// <param name="questionID"></param>
        /// <returns></returns>
        public bool CheckQuestionRecordByID(int questionID)
        {
            // count(1) always yields a number, so the scalar always converts. Any count of one or
            // more returns true.
            string strSql = string.Format("select count(1) from t_questionRecord where question_id={0}", questionID);
            return Convert.ToInt32(db.ExecuteScalar(strSql)) > 0;
        }

        public void InsertQuestionRecord(QuestionRecord model)
        {
            // Nothing is returned. The row is keyed by the caller-supplied QuestionID, not by a
            // generated id.
            string strSql = "insert into t_questionRecord ('question_id', 'start_time', 'end_time', 'image_path', 'answers', 'question_type','teach_id') VALUES(@question_id, @start_time, @end_time, @image_path, @answers, @question_type, @teach_id);";
            SqliteHelper.ExecuteNonQuery(db.ConnectionString, System.Data.CommandType.Text, strSql,
                new SQLiteParameter("@question_id", model.QuestionID),
                new SQLiteParameter("@start_time", model.StartTime),
                new SQLiteParameter("@end_time", model.EndTime),
                new SQLiteParameter("@image_path", model.ImagePath),
                new SQLiteParameter("@answers", model.Answers),
                new SQLiteParameter("@question_type", model.QuestionType),
                new SQLiteParameter("@teach_id", model.TeachID)
            );
        }
        public void UpdateQuestionRecord(QuestionRecord model)
        {
            // The update and the delete share one command. The question's answers column is
            // replaced, then every answer row for that question_id is removed, so a new
            // InsertAnswerRecordList batch starts from none.
            string strSql = "update t_questionRecord set answers=@answers where question_id=@question_id;delete from t_answerRecord where question_id=@question_id;";
            SqliteHelper.ExecuteNonQuery(db.ConnectionString, System.Data.CommandType.Text, strSql,
                new SQLiteParameter("@answers", model.Answers),
                new SQLiteParameter("@question_id", model.QuestionID)
            );
        }
        public void InsertAnswerRecordList(List<AnswerRecord> models)
        {
            string strSql = @"INSERT INTO t_answerRecord ('card_id', 'student_number', 'student_name', 'cost_time', 'answers', 'status', 'question_id', 'is_true','student_id') VALUES 
                            (@card_id,@student_number,@student_name,@cost_time,@answers,@status,@question_id,@is_true,@student_id);";
            SQLiteConnection connUpdate = new SQLiteConnection(db.ConnectionString);
            connUpdate.Open();
            SQLiteTransaction sqLiteTransaction = connUpdate.BeginTransaction();
            // One transaction for the batch: any failing row rolls back all of them, and the
            // error goes on to the caller.
            try
            {
                foreach (var model in models)
                {
                    // Each AnswerRecord must carry a non-null student and a non-null
                    // QuestionRecord. The student's fields are copied into the answer row, so
                    // later edits to the student row do not show up there.
                    db.ExecuteNonQuery(sqLiteTransaction, System.Data.CommandType.Text, strSql,
                        new SQLiteParameter("@card_id", model.student.card_id),
                        new SQLiteParameter("@student_number", model.student.student_num),
                        new SQLiteParameter("@student_name", model.student.student_name),
                        new SQLiteParameter("@cost_time", model.CostTime),
                        new SQLiteParameter("@answers", model.Answers),
                        new SQLiteParameter("@status", model.Status),
                        new SQLiteParameter("@question_id", model.QuestionRecord.QuestionID),
                        new SQLiteParameter("@is_true", model.IsTrue),
                        new SQLiteParameter("@student_id", model.student.student_id)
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
                connUpdate.Close();
                sqLiteTransaction.Dispose();
            }
        }
        public List<QuestionRecord> GetQuestionRecordsByTeachID(int teachID = -1)
        {
            string strSql = "SELECT * from t_questionRecord ";
            // -1 is the default and means every question. Any other value filters; for example,
            // teachID 3 appends where teach_id=3.
            if (teachID != -1)
            {
                strSql += $" where teach_id={teachID}";
            }
            var sqlDataReader = db.ExecuteReader(strSql);
            List<QuestionRecord> questionRecords = new List<QuestionRecord>();
            while (sqlDataReader.Read())
            {
                questionRecords.Add(new QuestionRecord()
                {
                    QuestionID = Convert.ToInt32(sqlDataReader["question_id"]),
                    StartTime = Convert.ToInt32(sqlDataReader["start_time"]),
                    EndTime = Convert.ToInt32(sqlDataReader["end_time"]),
                    ImagePath = sqlDataReader["image_path"]?.ToString(),
                    Answers = sqlDataReader["answers"]?.ToString(),
                    QuestionType = sqlDataReader["question_type"]?.ToString(),
                    TeachID = Convert.ToInt32(sqlDataReader["teach_id"]),
                });
            }
            return questionRecords;
        }

        public List<AnswerRecord> GetAnswerReceordsByQuestions(List<QuestionRecord> questions)
        {
            // The question IDs become a comma-separated IN list. For questions 4 and 9 the query
            // ends in question_id in (4,9).
            string strSql = string.Format($"select * from t_answerRecord where question_id in ({string.Join(",", questions.Select(d => d.QuestionID))})");
            var result = db.ExecuteReader(strSql);
            List<AnswerRecord> answerRecords = new List<AnswerRecord>();
            while (result.Read())
            {
                answerRecords.Add(new AnswerRecord()
                {
                    student = new Student()
                    {
                        student_name = result["student_name"]?.ToString(),
                        card_id = result["card_id"]?.ToString(),
                        student_num = result["student_number"]?.ToString(),
                        student_id = Convert.ToInt32(result["student_id"])
                    },
                    Answers = result["answers"]?.ToString(),
                    CostTime = Convert.ToInt32(result["cost_time"]),
                    IsTrue = Convert.ToBoolean(result["is_true"]),
                    QuestionRecord = questions.FirstOrDefault(q => q.QuestionID == Convert.ToInt32(result["question_id"])),
                    Status = Convert.ToInt32(result["status"])
                });
            }
            return answerRecords;
        }
    }
}
