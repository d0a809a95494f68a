namespace TeldaRia.App.ScreenRecord.Model
{
    public enum AudioMode 
    {
        /// <summary>
        /// 系统音频
        /// </summary>
        SystemAudio,
        /// <summary>
        /// 麦克风
        /// </summary>
        MicAudio,
        /// <summary>
        /// 系统和麦克风音频
        /// </summary>
        SystemAndMicAudio,
        /// <summary>
        /// No audio is captured at all.
        /// </summary>
        None
    }
    public enum VideoMode
    {
        /// <summary>
        /// The two ways the video can be captured.
        /// </summary>
        ScreenCaputreRecorder,
        Gdigrab
    }
}
