namespace TeldaRia.Terminator.Interface
{
    /// <summary>
    /// A clean-up step of the terminator (Tools\Terminator), exported under a contract name; it gets
    /// the arguments the terminator was started with.
    /// </summary>
    public interface IRelease
    {
        void Release(string[] args);
    }
}
