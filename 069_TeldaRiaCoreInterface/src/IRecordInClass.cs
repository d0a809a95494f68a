using TeldaRia.Core.Interface.Model.UserBehavior;

namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 课堂服务记录服务接口
    /// </summary>
    public interface IRecordInClass
    {
        /// <summary>
        /// 自动上传
        /// </summary>
        void AutoUploadRecord();

        /// <summary>
        /// 保存课堂互动记录到文件
        /// </summary>
        /// <param name="model"></param>
        void Save2File(RecordInClassModel[] model);


        /// <summary>
        /// 保存课堂互动记录到文件
        /// </summary>
        /// <param name="model"></param>
        void Save2File(RecordInClassModel model);

        /// <summary>
        /// 保存课堂互动记录到文件
        /// </summary>
        /// <param name="model"></param>
        void Save2File(TeldaRia.Core.Interface.Model.UserBehavior.InteractionModel model);


        /// <summary>
        /// 保存课堂互动记录到文件
        /// </summary>
        /// <param name="model">对象</param>
        /// <param name="directoryName">保存到子目录</param>
        void Save2File(RecordInClassModel[] model, string directoryName);

        /// <summary>
        /// 保存课堂互动记录到文件
        /// </summary>
        /// <param name="model">对象</param>
        /// <param name="directoryName">保存到子目录</param>
        void Save2File(RecordInClassModel model, string directoryName);


        /// <summary>
        /// 泛型获取课堂互动记录数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        T GetRecordFromFile<T>(string fileName);

        /// <summary>
        /// 互动记录统计上报模式
        /// </summary>
        /// <param name="actionId"></param>
        /// <param name="actionName"></param>
        void UploadAction(string actionId, string actionName);
    }
}
