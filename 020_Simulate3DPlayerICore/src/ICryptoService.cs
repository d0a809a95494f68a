/*
 * Decrypts a source file into a target path, taking any number of sign records.
 */
namespace Simulate3DPlayer.ICore
{
    public interface ICryptoService
    {
        void Decrypt2(string srcFilePath, string tarFilePath, params ISignInfo[] signInfo);
    }
}
