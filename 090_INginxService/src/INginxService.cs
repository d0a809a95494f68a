namespace INginxService
{
    /// <summary>
    /// Starts and stops the nginx (rtmp) server that mobile teaching streams through.
    /// </summary>
    public interface INginxService
    {
        void Start(string exePath, string args);

        void Stop();
    }
}
