using TeldaRia.Core.Interface.Model.UserBehavior;

namespace TeldaRia.App.ScreenRecord.Model
{
    /// <summary>The recorder's start argument as 064 builds it.</summary>
    public class StartParameter
    {
        public string UserDir { get; set; }
        public bool UseMobileAudioInputDevice { get; set; }
        public string RemoteParameter { get; set; }
        public NetDevice netDevice { get; set; }
        public string skin { get; set; }
    }

    /// <summary>The capture area (RegEdit writes it for screen-capture-recorder).</summary>
    public class ScrConfig
    {
        public double Height { get; set; }
        public double Width { get; set; }
        public int Fps { get; set; } = 10;
        public int StartX { get; set; }
        public int StartY { get; set; }
    }

    /// <summary>A finished recording waiting to be copied to the save-as file.</summary>
    public class RecordScreenResult
    {
        public string path { get; set; }
    }

    /// <summary>A DirectShow device ffmpeg lists; DriverType 1 is audio.</summary>
    public class Driver
    {
        public int DriverType { get; set; }
        public string DriverName { get; set; }
    }
}
