/*
 * Declares an empty view model class with no fields or methods.
 */
namespace TeldaRia.App.ClassManage.ViewModel
{
    public class StudentViewModel
    {
    }
}
