// Stand-in for LiveStreamPlayer.exe, the player 036 starts on a phone's video cast with ffplay's
// options (-i rtmp://localhost:1935/live/valtetro -an -fflags nobuffer -fs): it plays the stream
// with Debian's ffplay and the same options, and ends with it.
using System.Diagnostics;

namespace LiveStreamPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var player = Process.Start(new ProcessStartInfo("ffplay", string.Join(" ", args)) { UseShellExecute = false }))
            {
                player.WaitForExit();
                return player.ExitCode;
            }
        }
    }
}
