/*
 * Sign record that round-trips through bytes, validates itself, and carries version, ID, position
 * and length.
 */
namespace Simulate3DPlayer.ICore
{
    public interface ISignInfo
    {
       byte[] Serialize();

       void Deserialize(byte[] data);

       bool Validate();

       CryptoVersion CryptoVersion { get; set; }

       string ID { get; }

       int Position { get; set; }

       int Length { get; set; }
    }
}
