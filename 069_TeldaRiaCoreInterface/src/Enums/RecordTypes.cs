/*
 * Record kinds; the two Chinese-named members alias Picture (0) and Video (1) rather than adding
 * values.
 */
namespace TeldaRia.Core.Interface.Enums
{
    public enum RecordTypes
    {
        Picture = 0,
        Video = 1,
        Answer = 2,
        截图 = Picture,
        录像 = Video,
    }
}
