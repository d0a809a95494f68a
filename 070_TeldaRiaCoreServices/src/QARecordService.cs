/*
 * Wraps QARecordDao in a lazily created shared instance that stores questions asked in a lesson
 * and the batch of student answers to each, and reads them back by lesson id. Each method forwards
 * its arguments to the DAO and returns its result unchanged. No exceptions are caught here, so DAO
 * failures reach the caller, unlike in ClassManageService.
 */
using System.Collections.Generic;
using TeldaRia.Core.DataAccess;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.Core.Services
{
    /// <summary>
    /// 问答记录管理服务
    /// </summary>
    public class QARecordService
    {
        private QARecordDao dao;
        private static QARecordService _instance;

        private QARecordService()
        {
            dao = new QARecordDao();//初始化数据库操作成员变量
        }

        public static QARecordService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new QARecordService();
                }
                return _instance;
            }
            private set
            {
                _instance = value;
            }
        }

        /// <summary>
        /// 插入一批学生作答记录（同一次提问的作答记录）
        /// </summary>
        /// <param name="models"></param>
        public void InsertAnswerRecordList(List<AnswerRecord> models)
        {
            // The whole list goes to the DAO in one call, and nothing here checks that the records
            // belong to a single question.
            dao.InsertAnswerRecordList(models);
        }

        /// <summary>
        /// 插入一条问题记录
        /// </summary>
        /// <param name="model"></param>
        public void InsertQuestionRecord(QuestionRecord model)
        {
            dao.InsertQuestionRecord(model);
        }

        /// <summary>
        /// 更新问题记录
        /// </summary>
        /// <param name="model"></param>
        public void UpdateQuestionRecord(QuestionRecord model)
        {
            dao.UpdateQuestionRecord(model);
        }
        /// <summary>
        /// 根据问题ID查询此问题是否已添加
        /// </summary>
        /// <param name="questioinID"></param>
        /// <returns></returns>
        public bool CheckQuestionRecordByID(int questioinID)
        {
            // The yes or no answer comes straight from the DAO query, and nothing is cached here.
            return dao.CheckQuestionRecordByID(questioinID);
        }

        /// <summary>
        /// 根据上课ID查询所有问题记录
        /// </summary>
        /// <param name="teachID"></param>
        /// <returns></returns>
        public List<QuestionRecord> GetQuestionRecordsByTeachID(int teachID)
        {
            return dao.GetQuestionRecordsByTeachID(teachID);
        }

        /// <summary>
        /// 根据问题记录列表查询作答记录列表
        /// </summary>
        /// <param name="questions"></param>
        /// <returns></returns>
        public List<AnswerRecord> GetAnswerReceordsByQuestions(List<QuestionRecord> questions)
        {
            // GetQuestionRecordsByTeachID returns the list type this method takes, so the two can
            // be chained to go from a lesson id to the answer records for all its questions.
            return dao.GetAnswerReceordsByQuestions(questions);
        }
    }
}
