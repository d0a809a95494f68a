/*
 * Empty service class with no members.
 */
using StateManager.Interface.Model;
using TeldaRia.App.StudentUpdate.Model;

namespace TeldaRia.App.StudentUpdate.Services
{
    public class MainService
    {
    }
}
