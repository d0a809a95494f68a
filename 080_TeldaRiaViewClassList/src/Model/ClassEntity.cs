using System.IO;
using Newtonsoft.Json;

namespace TeldaRia.View.ClassList.Model
{
    /// <summary>
    /// 班级信息文件
    /// </summary>
    public class ClassEntity
    {
        public void Save(ClassEntityModel classEntity, string fileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            File.WriteAllText(fileName, JsonConvert.SerializeObject(classEntity));
        }

        /// <summary>
        /// Null when the file is not given or does not exist.
        /// </summary>
        public ClassEntityModel GetClass(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return null;
            return JsonConvert.DeserializeObject<ClassEntityModel>(File.ReadAllText(fileName));
        }
    }
}
