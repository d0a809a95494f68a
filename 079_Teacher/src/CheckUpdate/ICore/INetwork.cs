using CheckUpdate.Model;

namespace CheckUpdate.ICore
{
    public interface INetwork
    {
        CheckUpdateResult GetUpdateInfo(string version, string productType, string projectType);
    }
}
