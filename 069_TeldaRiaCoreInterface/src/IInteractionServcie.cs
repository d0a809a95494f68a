/*
 * Declares one call that reports an interaction by its action id and name.
 */
namespace TeldaRia.Core.Interface
{
    public interface IInteractionServcie
    {
        void UploadAction(string actionId, string actionName);
    }
}
