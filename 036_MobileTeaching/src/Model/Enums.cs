/*
 * Enumerations of change scope and of forward or backward direction.
 */
namespace MobileTeaching.Model
{
    public enum ChangedEnum
    {
        inPage,
        page,
        document
    }
 
    internal enum DirectionEnum
    {
        forward,
        backward
    }
}
