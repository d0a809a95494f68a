using System.Windows;

namespace TeldaRia.App.StudentUpdate
{
    /// <summary>
    /// Lists the names of the students still to update.
    /// </summary>
    public partial class StudentWindow : Window
    {
        public StudentWindow(string[] names)
        {
            InitializeComponent();
            listStudents.ItemsSource = names;
        }
    }
}
