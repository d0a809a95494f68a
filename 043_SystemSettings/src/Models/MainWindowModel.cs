/*
 * Declares an empty model class with no members or behaviour.
 */
namespace SystemSettings.Models
{
    public class MainWindowModel
    {
    }
}
