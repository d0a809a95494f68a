/*
 * Lists seven named crypto versions that sign records and handlers can select between.
 */
namespace Simulate3DPlayer.ICore
{
    public enum CryptoVersion
    {
        v1_1,
        v1_2,
        v1_3,
        V2_1,
        V2_2,
        V3_1,
        V3_2
    }
}
