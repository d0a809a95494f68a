namespace SystemSettings.Models
{
    public static partial class AppModel
    {
        /// <summary>
        /// Reads version$"path"$pid$skin; the path's quotes may come as ' after the elevation hop.
        /// </summary>
        public static void Load(string argument)
        {
            var parts = argument.Split('$');
            Version = parts[0];
            if (parts.Length > 1) MainAppPath = parts[1].Trim('"', '\'');
            int pid;
            if (parts.Length > 2 && int.TryParse(parts[2], out pid)) MainProcessId = pid;
        }
    }
}
