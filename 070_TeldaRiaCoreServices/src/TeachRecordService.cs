/*
 * Exposes lesson records through a lazily created shared instance that forwards each call to
 * TeachRecordDao and returns the DAO's result unchanged, without catching exceptions.
 */
using System.Collections.Generic;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.DataAccess;

namespace TeldaRia.Core.Services
{
    public class TeachRecordService : ITeachRecord
    {
        private static ITeachRecord _instance;

        public static ITeachRecord Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TeachRecordService();
                }
                return _instance;
            }
        }
        /// <summary>
        /// The field initializer creates the DAO when the singleton is constructed, before the
        /// empty constructor body runs.
        /// </summary>
        TeachRecordDao dao = new TeachRecordDao();
        private TeachRecordService()
        {

        }

        #region ITeachRecord 成员

        /// <summary>
        /// 删除一条上课记录
        /// </summary>
        public bool Delete(TeachRecord model)
        {
            return dao.Delete(model);
        }

        public TeachRecord GetModelByID(int teachID)
        {
            return null;
        }

        public List<TeachRecord> GetModelList(TeachRecord model)
        {
            return dao.GetList(model);
        }

        public int Insert(TeachRecord model)
        {
            // The int returned is whatever the DAO insert yields, passed back as is.
            return dao.Insert(model);
        }

        /// <summary>
        /// 结束一堂课
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool EndRecord(TeachRecord model)
        {
            // Ending a lesson is a plain DAO update of the passed record, and nothing here sets
            // any field, so the model is stored as the caller filled it.
            return dao.Update(model);
        }

        #endregion

        /// <summary>
        /// 获取最后一个记录：若没有最后一次上课，那么返回空
        /// </summary>
        /// <returns></returns>
        public TeachRecord GetLastClass()
        {
            return dao.GetLastClass();
        }
    }
}
