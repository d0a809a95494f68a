/*
 * Per-student update records holding a name, an id, an integer version and an update address, plus
 * a holder that wraps an array of them.
 */
namespace TeldaRia.App.StudentUpdate.Model
{
    public class StudentUpdateInfos
    {
        public StudentUpdateInfo[] infos { get; set; }
    }

    public class StudentUpdateInfo
    {
        public string uname { get; set; }

        public string uid { get; set; }

        public int version { get; set; }

        public string updateUrl { get; set; }
    }
}
