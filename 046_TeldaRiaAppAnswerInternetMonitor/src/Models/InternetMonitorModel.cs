/*
 * Payload serialized with Newtonsoft.Json and sent to the monitoring web page: the class ID and
 * name, the student count as a string, and one AnswerModel per student. Property names become the
 * JSON keys the page reads, so renaming them changes the data it receives.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

using TeldaRia.App.AnswerDevice.Models;

namespace TeldaRia.App.AnswerInternetMonitor.Models
{
    public class InternetMonitorModel
    {
        /// <summary>
        /// 班级总人数
        /// </summary>
        public string SumStudents { get; set; }

        /// <summary>
        /// 存储学生列表的 集合
        /// </summary>
        public List<AnswerModel> StudentsList { get; set; }

        /// <summary>
        /// 班级名
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// Set from GlobalVariant.CurrentClass.class_id by both monitor forms.
        /// </summary>
        public string ClassId { get; set; }
    }
}
