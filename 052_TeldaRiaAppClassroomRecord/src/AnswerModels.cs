using System.Windows;

namespace TeldaRia.App.ClassroomRecord
{
    /// <summary>
    /// One bar of the option chart: how many students chose the option.
    /// </summary>
    public class AnswerChartModel
    {
        public string Option { get; set; }
        public int PersonNum { get; set; }
        public string Color { get; set; }
        public double Height { get; set; }
        public Thickness Margin { get; set; }
    }

    /// <summary>
    /// One student tile: the name, the answer shown and its colour.
    /// </summary>
    public class AnswerStudentModel
    {
        public string studentName { get; set; }
        public string answers { get; set; }
        public string color { get; set; }
    }
}
