using System;

namespace TeldaRia.Core.Interface.Model.UserBehavior
{
    public enum ActionType : int
    {
        /// <summary>
        /// Numeric values are fixed, 1 to 5, so stored or sent records stay meaningful.
        /// </summary>
        Ask=1, Answer=2, RandomName=3, Group=4, FaceIdentifyTest=5
    }

    public enum TopicType : int
    {
        /// <summary>
        /// Fixed numeric codes: 1 to 4 as the topicType comment lists them, ImageLink 5.
        /// </summary>
        Single = 1, Multiple = 2, TorF = 3, Subjective = 4, ImageLink = 5
    }

    /// <summary>
    /// Serializable, as is Interactionrecord, so the nested records also serialize.
    /// </summary>
    [Serializable]
    public class RecordInClassModel
    {
        public RecordInClassModel() { }

        /// <summary>
        /// 课堂互动类型
        /// 提问:1
        /// 回答:2
        /// 選人:3
        /// 分组:4
        /// </summary>
        public ActionType actionType { get; set; }

        public int choiceCount { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }

        public string correctAnswer { get; set; }

        public int correctCount { get; set; }

        public string gradeLevel { get; set; }

        public int gradeLevelId { get; set; }

        public string interactId { get; set; }

        /// <summary>
        /// May be null when no answers were collected.
        /// </summary>
        public Interactionrecord[] interactionRecords { get; set; }

        /// <summary>
        /// 作答时长(秒)
        /// </summary>
        public int limitTime { get; set; }

        public int maxSubmittime { get; set; }

        public int minSubmittime { get; set; }

        public int avgSubmittime { get; set; }

        public string sCreateTime { get; set; }

        public int sCreator { get; set; }

        public string sCreatorName { get; set; }

        public int subjectId { get; set; }

        public string subjectName { get; set; }

        public string topicContent { get; set; }

        public int topicContentType { get; set; }

        /// <summary>
        /// 课堂互动题目类型
        /// 单项选择:1
        /// 多项选择:2
        /// 对错选择:3
        /// 主观题:4
        /// </summary>
        public TopicType topicType { get; set; }

    }

    [Serializable]
    public class Interactionrecord
    {
        public string answer { get; set; }

        public int answerTime { get; set; }

        public string evaluate { get; set; }

        public string interactId { get; set; }

        public int score { get; set; }

        public int submitStatus { get; set; }

        public int userId { get; set; }

        public string userName { get; set; }
    }
}
