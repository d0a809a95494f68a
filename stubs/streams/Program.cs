// Stand-in for the Windows streams tool (streams64.exe) that 084's UnlockService runs on NTFS
// drives to remove the downloaded-file mark: these machines have no NTFS alternate streams, so it
// only reports the folder it was given.
using System;

namespace Streams
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("streams: " + string.Join(" ", args));
            return 0;
        }
    }
}
