/*
 * Stores each record of type T as a JSON file, named by its key with a .jdb extension, in a
 * per-table folder under the application's db directory. It also keeps an in-memory dictionary of
 * the records already read or saved. Reads fill that cache lazily from disk, and single saves
 * write through to the file. SaveAllData writes every cached record back out. The folder listing,
 * not the cache, decides which keys exist.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SystemSettings.Common
{
    /// <summary>
    /// Json类型数据,直接存储于文件
    /// </summary>
    public sealed class JsonDB<T>
    {
        private string _tableName;
        /// <summary>
        /// Root folder for all tables; each table gets its own subfolder named by tableName.
        /// </summary>
        private readonly string _dbPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db");

        /// <summary>
        /// Maps keys to records already loaded or saved; GetKey checks uniqueness against this
        /// cache only.
        /// </summary>
        private Dictionary<string, T> dataCache = new Dictionary<string, T>();

        private string filePath;
        private IEnumerable<string> DataKeys
        {
            get
            {
                // Lists every file in the table folder on each access and strips the extension, so
                // the keys come from disk rather than from the cache.
                return Directory.GetFiles(filePath).Select(d => Path.GetFileNameWithoutExtension(d));
            }
        }

        private string dbFile(string key)
        {
            return Path.Combine(filePath, key + ".jdb");
        }

        public JsonDB(string tableName)
        {
            _tableName = tableName;
            // Creating the folder up front keeps later listing, reading and writing from failing
            // on a missing directory.
            filePath = Path.Combine(_dbPath, tableName);
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);
        }

        /// <summary>
        /// 获取键(防重复)
        /// </summary>
        public string GetKey()
        {
            // Packs the time of day into an int as hours, minutes, seconds and milliseconds, then
            // formats it as eight lowercase hex digits; for example, 00:00:00.255 gives 255 and
            // the key 000000ff, and the same value recurs each day.
            var _key = Convert.ToInt32(DateTime.Now.ToString(@"HHmmssfff")).ToString("x8");
            // While the cache already holds the key, it calls itself again until the clock yields
            // an unused value.
            if (dataCache.ContainsKey(_key))
                _key = GetKey();
            return _key;
        }

        /// <summary>
        /// 通过键读取数据
        /// </summary>
        public T GetDataByKey(string key)
        {
            try
            {
                if (!dataCache.ContainsKey(key))
                {
                    // A key with no file in the folder returns default(T) without touching the
                    // cache.
                    if (DataKeys.Contains(key))
                    {
                        if (File.Exists(dbFile(key)))
                        {
                            // Reads the UTF-8 file, deserializes it and caches the result, so
                            // later calls for this key skip the disk.
                            dataCache.Add(key, JsonConvert.DeserializeObject<T>(File.ReadAllText(dbFile(key), Encoding.UTF8)));
                        }
                    }
                    else
                    {
                        return default(T);
                    }
                }
                return dataCache[key];
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 获取整个对象列表
        /// </summary>
        public List<T> GetAllData()
        {
            // Clearing the cache first makes every record be reread from disk, which drops any
            // in-memory edits not yet saved.
            dataCache.Clear();
            foreach (var item in DataKeys)
            {
                GetDataByKey(item);
            }
            return dataCache.Values.ToList();
        }

        /// <summary>
        /// 保存单个数据
        /// </summary>
        public void SaveDataByKey(T data, string key = null)
        {
            // A null key makes this an insert under a fresh time-based key.
            if (key == null)
            {
                key = GetKey();
            }
            // Both a newly generated key and a given key are stored in the cache here.
            dataCache[key] = data;
            try
            {
                File.WriteAllText(dbFile(key), JsonConvert.SerializeObject(data), Encoding.UTF8);
            }
            catch (Exception e)
            {
                // Removes the entry when the write fails, so the cache holds nothing for this key
                // that the file did not take.
                dataCache.Remove(key);
                throw e;
            }
        }

        /// <summary>
        /// 存储整个对象,会覆盖原先的数据
        /// </summary>
        public void SaveAllData()
        {
            try
            {
                var tasks = new List<Task>();
                foreach (var item in dataCache)
                {
                    // Each record is written to its file on its own task; all tasks are waited on,
                    // so their exceptions reach the caller.
                    tasks.Add(Task.Factory.StartNew(() =>
                    {
                        File.WriteAllText(dbFile(item.Key), JsonConvert.SerializeObject(item.Value), Encoding.UTF8);
                    }));
                }
                // Task.WaitAll wraps task failures in an AggregateException, which the catch then
                // rethrows.
                Task.WaitAll(tasks.ToArray());
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 通过键删除数据
        /// </summary>
        public void DelDataByKey(string key)
        {
            // Only the file is deleted; the dataCache entry stays until GetAllData clears the
            // cache.
            if (DataKeys.Contains(key))
            {
                File.Delete(dbFile(key));
            }
        }
    }
}
