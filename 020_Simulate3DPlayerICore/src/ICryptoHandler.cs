/*
 * Declares stream encryption and decryption, each returning a Stream, plus an explicit Dispose.
 */
using System.IO;

namespace Simulate3DPlayer.ICore
{
    public interface ICryptoHandler
    {
        void Dispose();
        Stream Decrypt(Stream inputMemory);
        Stream Encrypt(Stream inputMemory);
    }
}
