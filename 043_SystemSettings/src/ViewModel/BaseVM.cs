/*
 * Base for view models that store objects in the JSON store, addressed by a table name and a file
 * name used as the key.
 */
using SystemSettings.Common;
using System;

namespace SystemSettings.ViewModel
{
    public abstract class BaseVM
    {
        /// <summary>
        /// 保存
        /// </summary>
        protected virtual void SaveToJsonDb<T>(T obj, string tableName, string fileName)
        {
            try
            {
                JsonDB<T> jsonDb = new JsonDB<T>(tableName);
                jsonDb.SaveDataByKey(obj, fileName);
            }
            catch (Exception ex)
            {
                // Rethrowing hands the failure to the caller; SystemSettingsVM.SaveData catches
                // and logs it.
                throw ex;
            }
        }

        /// <summary>
        /// 获取
        /// </summary>
        protected virtual T GetDataByKey<T>(string tableName, string fileName)
        {
            try
            {
                JsonDB<T> jsonDb = new JsonDB<T>(tableName);
               return jsonDb.GetDataByKey(fileName);                
            }
            catch (Exception)
            {
                // Any exception yields default(T), which is null for class types, so callers see
                // null for both a failure and a missing record.
                return default(T);
            }
            
        }
    }
}
