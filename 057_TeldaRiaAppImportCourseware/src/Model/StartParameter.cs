/*
 * Holds five settable string values used as start parameters and has no logic of its own.
 */
namespace TeldaRia.App.ImportCourseware.Model
{
    public class StartParameter
    {
        public string MainProcessId { get; set; }

        public string WhiteBoardFileFullName { get; set; }

        public string ImageSaveToDir { get; set; }

        public string UserDir { get; set; }
        public string Skin { get; set; }
    }
}
