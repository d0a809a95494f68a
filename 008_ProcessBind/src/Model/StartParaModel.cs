/*
 * Holds a main process id and a port as plain settable values.
 */
namespace ProcessBind.Model
{
    public class StartParaModel
    {
        public int MainProcessId { get; set; }

        public int Port { get; set; }
    }
}
