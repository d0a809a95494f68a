/*
 * Declares a view model whose only member is an empty constructor.
 */
using SystemSettings.Models;

namespace SystemSettings.ViewModel
{
    public class AppVM
    {
        public AppVM()
        {

        }
    }
}
